/*
 * Typed view over an event-raising collection of MDI containers, with disposal routed through an
 * overridable Dispose(bool) that does nothing here.
 */
using System;
using System.Windows.Forms;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// Summary description for MDIContainerCollection.
	/// </summary>
	public class MDIContainerCollection : FenvaVo.Shared.CollectionWithEvents, System.IDisposable
	{
		public MDIContainerCollection()
		{
		}

		new public virtual MDIContainer this[int index] 
		{
			get 
			{
				// The as cast makes this return null rather than throw when the entry at index is
				// not an MDIContainer.
				return base.List[index] as MDIContainer;			
			}
		}

		protected virtual void Dispose(bool A_0)
		{
		}

		public sealed override void Dispose()
		{
			this.Dispose((bool) true);
			System.GC.SuppressFinalize(this);
		}
	}
}
