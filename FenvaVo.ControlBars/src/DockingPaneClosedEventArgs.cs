/*
 * Carries the pane that a DockingPaneClosed event reports, set once in the constructor and exposed
 * read-only, plus a dispose pattern whose cleanup hook is empty.
 */
using System;

namespace FenvaVo.ControlBars
{
	/// <summary>
	///Represents DockingPaneClosedEventArgs.
	/// </summary>
	public class DockingPaneClosedEventArgs : EventArgs, System.IDisposable
	{
		private DockingPane m_pane;

		public DockingPaneClosedEventArgs(DockingPane pane)
		{
			m_pane = pane;
		}



		public DockingPane Pane
		{
			get
			{
				return m_pane;
			}		
		}


        /// <summary>
        /// Empty here, so disposing releases nothing unless a subclass overrides this hook.
        /// </summary>
        protected virtual void Dispose (System.Boolean disposing)
    {
    }


    public void Dispose ()
    {
        Dispose (true);
        // Tells the runtime not to finalize this object, because cleanup already ran through
        // Dispose(true).
        System.GC.SuppressFinalize (this);
    }
    }
}
