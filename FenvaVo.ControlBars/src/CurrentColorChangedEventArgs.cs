/*
 * Event data that carries a color through the settable NewColor property. It implements the
 * standard dispose pattern around an empty Cleanup.
 */
using System;
using System.Drawing;

namespace FenvaVo.ControlBars
{
	public class CurrentColorChangedEventArgs : EventArgs, IDisposable
	{		
		private System.Drawing.Color m_NewColor;

		#region Ctor/Dtor
		public CurrentColorChangedEventArgs()
		{
		}

		private void Cleanup()
		{
		}
		#endregion

		#region Public member
		public System.Drawing.Color NewColor 
		{
			set{ m_NewColor = value;}
			get {return m_NewColor;}
		}
		#endregion

		#region IDisposable Members
        /// <summary>
        /// Cleanup runs only on explicit disposal, not when disposing is false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Cleanup();
            }
        }
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
