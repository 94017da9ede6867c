/*
 * A disposable type with no state. Dispose calls Dispose(true), which runs the empty DoDispose,
 * and then suppresses finalization. Derived classes can override Dispose(bool).
 */
namespace FenvaVo.ControlBars.Ribbon
{
	#region Using directives
	using FenvaVo.ControlBars;
	using FenvaVo.Shared;
	using System;
	using System.ComponentModel.Design;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	#endregion
	#region RibbonCategory

	public class RibbonCategory : IDisposable
	{
		public RibbonCategory()
		{
		}

		#region Dispose
		private void DoDispose()
		{
		}
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				DoDispose();
			}
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}

	#endregion
}
