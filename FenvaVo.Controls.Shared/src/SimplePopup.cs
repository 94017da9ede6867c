/*
 * A bare popup form kept off the taskbar, with auto-sizing and auto-scaling turned off. Its window
 * style is replaced outright by one constant rather than adjusted, and it switches on user
 * painting with double buffering when its control is created.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace FenvaVo.Controls.Shared
{
	/// <summary>
	/// Windows class
	/// </summary>
	public class SimplePopup : Form
	{
        #region Constructors

        public SimplePopup()
        {
            // If the body throws, the finally block disposes the form before the exception
            // propagates.
            bool fDisposeBuffer = true;
		
            try
            {
                this.ShowInTaskbar = false;
                this.AutoSize = false;
                this.AutoScale = false;

                fDisposeBuffer = false;
            }
            finally
            {
                if (fDisposeBuffer)
                {
                    base.Dispose(true);
                }
            }	
		}


        #endregion

        private void removeEventHandlers()
        {
        }

        #region overrides

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Assigns rather than combines, so every style bit set by the base form is
                // discarded.
                cp.Style = unchecked((int)0x80000000);
                return cp;
            }
        }

        protected override void OnCreateControl()
        {
            // These styles are set before base.OnCreateControl runs.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            
            base.OnCreateControl();
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.removeEventHandlers();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        #endregion
    }
}
