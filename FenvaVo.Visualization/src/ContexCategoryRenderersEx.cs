/*
 * Keeps a RibbonContextCategoryColor value together with three ControlRenderer instances that it
 * creates and owns, and releases those renderers through the usual Dispose(bool) pattern.
 */
namespace FenvaVo.Visualization
{
    using FenvaVo.Shared;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    public class ContexCategoryRenderersEx : IDisposable
    {
        // Fields
        public RibbonContextCategoryColor ContextColor;
        public readonly ControlRenderer CtrlSeparator = new ControlRenderer();
        public readonly ControlRenderer CtrlPanelBack = new ControlRenderer();
        public readonly ControlRenderer CtrlTabGlow = new ControlRenderer();

        // Methods
        public void RebuildResources()
        {
        }

        [ HandleProcessCorruptedStateExceptions ]
        protected virtual void Dispose( [ MarshalAs( UnmanagedType.U1 ) ] bool disposing )
        {
            if ( disposing )
            {
                try
                {
                }
                finally
                {
                    // Released in the reverse of their declaration order; with disposing false
                    // nothing here runs.
                    this.CtrlTabGlow.Dispose();
                    this.CtrlPanelBack.Dispose();
                    this.CtrlSeparator.Dispose();
                }
            }
        }

        public void Dispose()
        {
            this.Dispose( true );
            // SuppressFinalize stops any finalizer from repeating the work, and KeepAlive keeps
            // this object reachable until those calls have returned.
            GC.SuppressFinalize( this );
            GC.KeepAlive( this );
        }
    }
}
