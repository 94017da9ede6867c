/*
 * A borderless, topmost window that shows a picture of a column header and follows the mouse while
 * a header is dragged. The constructor only stores what painting and placing need. The native
 * window is created at zero size off-screen. OnCreateControl then sizes it to the given bounds,
 * places it under the cursor through Move and shows it. OnPaint draws through the owning grid,
 * with its field-chooser or header drawing according to where the drag started, and Move also has
 * the grid show its insertion mark at the cursor.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FenvaVo.Shared;
using FenvaVo.Shared.Win32;

namespace FenvaVo.Controls.Grid
{
	public class DragHeaderWnd : Form
	{		
		/// <summary>
		/// Extended window style that keeps the window above non-topmost windows, so the drag image
		/// stays in front of the grid's form.
		/// </summary>
		private const int WS_EX_TOPMOST = 0x00000008;

		// Specifies the offset from the mouse pointer position to the bottom of the drag image
		public static int MouseBottomOffset = 1;
		private string m_name;
		private Rectangle m_bounds;
		private GridControl m_grid;
        private IMAGES_IDS m_sortImageID;
		private bool m_dragFromFieldChooser;
		private Image m_image;
		private GridColumn m_column;

		public DragHeaderWnd(GridControl grid, string name, Image image, Rectangle bounds, IMAGES_IDS sortImageID, [MarshalAs(UnmanagedType.U1)] bool dragFromFieldChooser, GridColumn column)
		{
			// Stays false if anything before its assignment throws, and the finally block then
			// disposes the partly built form.
			bool isOk = false;
			try
			{
				this.m_name = name;
				this.m_image = image;
				this.m_bounds = bounds;
				this.m_grid = grid;
				this.m_sortImageID = sortImageID;
				this.m_dragFromFieldChooser = dragFromFieldChooser;
				this.m_column = column;
				// Set before the handle exists: set once the window is shown, it makes the form
				// recreate its handle.
				this.ShowInTaskbar = false;
				isOk = true;
			} 
			finally
			{
				if (!isOk)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// The getter always returns 10 by 10, whatever is assigned to the property.
		/// </summary>
		public override Size MinimumSize
		{
			get
			{
                Size min = new Size(10, 10);
                Size ret = min;
                GC.KeepAlive(this);
                return ret;
            }
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				// Removes caption, frame, system menu and sizing border, so only the painted
				// header is seen.
				cp.Style = cp.Style & ~((int) ( 
					WindowStyleFlags.WS_CAPTION   | 
					WindowStyleFlags.WS_OVERLAPPED | 
					WindowStyleFlags.WS_DLGFRAME  | 
					WindowStyleFlags.WS_SYSMENU   | 
					WindowStyleFlags.WS_SIZEBOX
					)
					);
				cp.ExStyle = cp.ExStyle | WS_EX_TOPMOST;

				// The window is created with no size at -100, -100; OnCreateControl later gives it
				// the size of m_bounds and moves it under the cursor.
				cp.Width = 0;
				cp.Height = 0;
				cp.X = - 100;
				cp.Y = - 100;

                GC.KeepAlive(this);
                return cp;
			}
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl ();
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.FixedHeight, false);
			this.SetStyle(ControlStyles.FixedWidth, false);
			this.SetStyle(ControlStyles.Selectable, false);

			this.Bounds = this.m_bounds;

			// With SWP_NOMOVE the -1 coordinates are ignored: the call applies only the width and
			// height of m_bounds, without activating the window or changing its Z order.
			Win32API.SetWindowPos(this.Handle,
								  (IntPtr)0,
								  -1,
								  -1,
								  this.m_bounds.Width,
								  this.m_bounds.Height,
								  unchecked ((uint) (SetWindowPosFlags.SWP_NOZORDER | SetWindowPosFlags.SWP_NOMOVE | SetWindowPosFlags.SWP_NOACTIVATE)));

			// Placed under the cursor before Visible is set, so it is first shown where the mouse
			// is.
			this.Move();
			this.Visible = true;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle rect = this.ClientRectangle;
			if (this.m_dragFromFieldChooser)
			{
				this.m_grid.DrawColumnHeaderOnFieldChooser(g, rect, this.m_name, false, true);
			}
			else
			{
                // The header is drawn one pixel further right and one pixel narrower: for a
                // 100-pixel-wide client area it starts at x 1 with width 99.
                ++rect.X;
				--rect.Width;
				this.m_grid.DrawColumnHeader(g, 
											 rect, 
											 this.m_name, 
											 this.m_image, 
											 this.m_grid.HeaderVisualStyle, 
											 false, 
											 false, 
											 false, 
											 true, 
											 this.m_sortImageID, 
											 false, 
											 this.m_column,
											 true);
            }
            GC.KeepAlive(this);
        }

		/// <summary>
		/// Centers the window horizontally on the cursor and puts its bottom edge MouseBottomOffset
		/// pixels below the cursor, keeping the current size. With the cursor at (300, 200), an 80
		/// by 20 window and an offset of 1, the window goes to (260, 181), so its bottom edge lies
		/// at 201. Then the grid redraws its insertion mark for the same cursor position.
		/// </summary>
		public void Move()
		{
			Rectangle clientRect = this.ClientRectangle;
			Rectangle windowRect = this.RectangleToScreen(clientRect);

            Win32API.SetWindowPos(this.Handle,
								  IntPtr.Zero,
								  Cursor.Position.X - windowRect.Width / 2,
								  Cursor.Position.Y - windowRect.Height + MouseBottomOffset,
                                  windowRect.Width,
								  windowRect.Height,
								  unchecked((uint) (SetWindowPosFlags.SWP_NOACTIVATE | SetWindowPosFlags.SWP_NOZORDER)));
			this.m_grid.DisplayInsertionMark(Cursor.Position);
            GC.KeepAlive(this);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
