/*
 * A control that cannot take focus and paints its whole client area flat grey. Its paint styles
 * are set in OnCreateControl, and CreateParams adds tool-window and no-activate extended styles
 * before the window handle is made.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace FenvaVo.ControlBars
{
    [ToolboxItem(false)]
    public class TrackControl : System.Windows.Forms.Control
    {
        public TrackControl()
            : base()
        {
        }
        protected override void Dispose(bool disposing)
        {
            // The private cleanup hook runs only on explicit disposal, and the finally block still
            // runs base disposal if that hook throws.
            if (disposing)
            {
                try
                {
                    dispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
                base.Dispose(false);
        }
        private void dispose()
        {
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // Each repaint fills the full client rectangle with opaque RGB 160,160,160, and the
            // brush is released after every paint.
            using (SolidBrush brush = new SolidBrush(System.Drawing.Color.FromArgb(160, 160, 160)))
                e.Graphics.FillRectangle(brush, this.ClientRectangle);
        }
        protected override void OnCreateControl()
        {
            // With AllPaintingInWmPaint and DoubleBuffer, painting skips the separate background
            // erase and draws off-screen to cut flicker.
            this.SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true);
            this.SetStyle(System.Windows.Forms.ControlStyles.DoubleBuffer, true);
            this.SetStyle(System.Windows.Forms.ControlStyles.FixedHeight, false);
            this.SetStyle(System.Windows.Forms.ControlStyles.FixedWidth, false);
            this.SetStyle(System.Windows.Forms.ControlStyles.Selectable, false);
        }
        protected override CreateParams CreateParams
        {
            get
            {
                const int WS_EX_TOOLWINDOW = 0x00000080;
                const int WS_EX_NOACTIVATE = 0x08000000;
                CreateParams parms = base.CreateParams;
                // WS_EX_TOOLWINDOW keeps a top-level window out of the taskbar.
                parms.ExStyle |= WS_EX_TOOLWINDOW;
                parms.ExStyle |= WS_EX_NOACTIVATE; // To avoid focus problems.
                return parms;
            }
        }
    }
}
