using System;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// The popup window a PopupMenuBar is shown in: a top level window without caption that is
	/// placed in screen coordinates, never takes the activation from the form and draws a
	/// shadow along its right and bottom edges.
	/// </summary>
	[System.ComponentModel.ToolboxItem(false)]
	public class PopupMenu : Control
	{
		private const int WS_POPUP = unchecked((int)0x80000000);
		private const int WS_CLIPCHILDREN = 0x02000000;
		private const int WS_EX_TOOLWINDOW = 0x00000080;
		private const int WS_EX_TOPMOST = 0x00000008;
		private const int WS_EX_NOACTIVATE = 0x08000000;
		private const int WM_MOUSEACTIVATE = 0x0021;
		private const int MA_NOACTIVATE = 3;

		/// <summary>
		/// Width of the shadow along the right and bottom edges.
		/// </summary>
		public static int ShadowSize = 4;

		private bool m_disableDrawShadow;
		private bool m_hasShadow;

		public PopupMenu()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.Selectable, false);
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				cp.Style = WS_POPUP | WS_CLIPCHILDREN;
				cp.ExStyle |= WS_EX_TOOLWINDOW | WS_EX_TOPMOST | WS_EX_NOACTIVATE;
				cp.Parent = IntPtr.Zero;
				return cp;
			}
		}

		/// <summary>
		/// Gets or sets whether the shadow is left out (while the menu is being resized).
		/// </summary>
		public bool DisableDrawShadow
		{
			get { return m_disableDrawShadow; }
			set
			{
				m_disableDrawShadow = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets whether the window draws a shadow.
		/// </summary>
		public bool HasShadow
		{
			get { return m_hasShadow; }
		}

		/// <summary>
		/// Makes room for the shadow around the menu bar shown in the window (the window grows by
		/// the shadow size) unless the menu asks for no shadow.
		/// </summary>
		public void InitShadow()
		{
			PopupMenuBar menu = Controls.Count > 0 ? Controls[0] as PopupMenuBar : null;
			bool shadow = !m_disableDrawShadow && (menu == null || !menu.DisableMenuShadow);
			if (menu != null)
			{
				Size size = menu.Size;
				if (shadow)
				{
					size.Width += ShadowSize;
					size.Height += ShadowSize;
				}
				Size = size;
			}
			m_hasShadow = shadow;
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle client = ClientRectangle;
			using (SolidBrush background = new SolidBrush(SystemColors.ControlDark))
			{
				if (m_hasShadow && !m_disableDrawShadow)
				{
					Color baseColor = VisualManager.GetInstance().GetColorMenuShadowBase();
					if (baseColor.IsEmpty)
					{
						baseColor = SystemColors.ControlDark;
					}
					using (SolidBrush shadow = new SolidBrush(Color.FromArgb(255, baseColor)))
					{
						g.FillRectangle(shadow, new Rectangle(client.Right - ShadowSize, client.Top + ShadowSize, ShadowSize, client.Height - ShadowSize));
						g.FillRectangle(shadow, new Rectangle(client.Left + ShadowSize, client.Bottom - ShadowSize, client.Width - ShadowSize, ShadowSize));
					}
				}
			}
		}

		/// <summary>
		/// Brings the window to the front when it shows: with its Parent set to the form (as
		/// TrackPopupMenu and the mini toolbar set it), Mono makes it a child control at the back of
		/// the form's controls.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (Visible)
			{
				BringToFront();
			}
		}

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_MOUSEACTIVATE)
			{
				m.Result = (IntPtr)MA_NOACTIVATE;
				return;
			}
			base.WndProc(ref m);
		}
	}
}
