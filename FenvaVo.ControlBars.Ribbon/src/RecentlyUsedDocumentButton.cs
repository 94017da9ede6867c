/*
 * A toolbar menu button that carries a RecentDocumentDef, exposed read-only and passed on by
 * CopyFrom. It reports itself as never addable to the customize list.
 */
using System;
using FenvaVo.Shared;

namespace FenvaVo.ControlBars.Ribbon
{
    public class RecentlyUsedDocumentButton : ToolbarMenuButton
    {
        RecentDocumentDef m_recentDocument;
        public RecentlyUsedDocumentButton()
            : base()
        {

        }
        public RecentlyUsedDocumentButton(RecentDocumentDef documentDef)
            : base()
        {
            // If storing the definition throws, the partly built button is disposed before the
            // exception is rethrown, so base resources are released.
            try
            {
                m_recentDocument = documentDef;
              
            }
            catch
            {
                Dispose();
                throw;
            }
        }
        public override bool CanAddToCustomizeList
        {
            get { return false;}
        }

        #region Properties
        public RecentDocumentDef RecentDocument
        {
            get { return m_recentDocument; }
        }
        #endregion

        #region Methods
        public override void CopyFrom(ToolbarButton button)
        {
            // The base state is copied first. The document reference is copied only when the
            // source is also a RecentlyUsedDocumentButton; otherwise the current one stays.
            base.CopyFrom(button);
            RecentlyUsedDocumentButton recentlyUsedBtn = button as RecentlyUsedDocumentButton;
            if (recentlyUsedBtn != null)
            {
                this.m_recentDocument = recentlyUsedBtn.RecentDocument;
            }
            GC.KeepAlive(this);
        }
		protected override void Dispose([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			// Both branches forward the same flag to the base, since this class holds nothing of
			// its own to release.
			if (disposing)
			{
				base.Dispose(true);
			}
			else
			{
				base.Dispose(false);
			}
		}

        #endregion
    }
}
