/*
 * Shows a small borderless popup that displays a key tip label for a related object, and the popup
 * never takes activation or focus. The constructor measures the text in the visual manager's
 * regular font to fix a preferred size once. It also dims the popup when the related object is a
 * disabled ToolbarButton. Callers then place the popup with SetLocation, which sizes it and rounds
 * its corners, and switch it on or off with Show. OnPaint lets the visual manager fill the
 * background, then draws the centred text in the colour that call returns.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using FenvaVo.ControlBars.Ribbon;
using FenvaVo.Visualization;
using System.Drawing.Imaging;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared.Win32;
using FenvaVo.Shared;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace FenvaVo.ControlBars.Ribbon
{
	public class KeyTipPanel : SimplePopup
	{
		private const int WS_EX_NOACTIVATE = 0x08000000;
		private const int WS_EX_TOOLWINDOW = 0x00000080;

		private object m_relatedObject;
		private string m_keyTipText;
		private Size m_prefSize;
		private bool m_enabled;
		/// <summary>
		/// Only stored and returned here; nothing in this class reads it to decide visibility.
		/// </summary>
		private bool m_hidden;

		public bool Hidden
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return m_hidden; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { m_hidden = value; }
		}

		/// <summary>
		/// Floor for the preferred size, so even a one-character tip gets a badge at least 16 by 15
		/// pixels.
		/// </summary>
		public static Size MinSize = new Size(16, 15);

		public object RelatedObject
		{
			get { return m_relatedObject; }
		}

		public string KeyTipText
		{
			get { return m_keyTipText; }
		}

		public KeyTipPanel(object relatedObject, string tipText)
		{
			try {
				this.Hidden = false;
				// Borderless, the form has no caption or least size of its own (under Mono) to cover the badge.
				this.FormBorderStyle = FormBorderStyle.None;
				m_relatedObject = relatedObject;
				m_keyTipText = tipText;
				Graphics g = this.CreateGraphics();
				if (GlobalSettings.IsFontSmoothingEnabled) {
					g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
				}
				// Measured once here, so later changes to the text font do not resize an existing
				// panel.
				m_prefSize = g.MeasureString(m_keyTipText, VisualManager.GetInstance().VisualData.FontRegular).ToSize();
				if (g != null) {
					((System.IDisposable)g).Dispose();
				}
				// Example: text measuring 9 by 13 becomes 11 wide, then both sides are raised to
				// the minimum, giving 16 by 15.
				m_prefSize.Width += 2;
				if (m_prefSize.Width < MinSize.Width) {
					m_prefSize.Width = MinSize.Width;
				}
				if (m_prefSize.Height < MinSize.Height) {
					m_prefSize.Height = MinSize.Height;
				}
				m_enabled = true;
				// Any object that is not a ToolbarButton counts as enabled.
				if (typeof(ToolbarButton).IsInstanceOfType(relatedObject)) {
					ToolbarButton btn = (ToolbarButton)relatedObject;
					m_enabled = btn.Enabled;
				}
				if (!m_enabled) {
					this.Opacity = 0.7;
				}
			}
			catch {
				// Releases the partly built form before rethrowing, so a failed construction
				// leaves no window handle behind.
				base.Dispose(true);
				throw;
			}
		}

		public Size PreferredSize
		{
			get { return m_prefSize; }
		}

		public bool CanFocus
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return false; }
		}

		public void SetLocation(Point loc)
		{
			IntPtr HWND_TOP = new IntPtr(-1);
			// Width and height come from the preferred size, so the popup is always exactly the
			// measured badge size.
			Win32API.SetWindowPos(this.Handle, HWND_TOP, loc.X, loc.Y, m_prefSize.Width, m_prefSize.Height, ((uint)(SetWindowPosFlags.SWP_NOACTIVATE)));
			// Where SetWindowPos reaches no window (under Mono), the bounds place it; otherwise they are already these.
			this.Bounds = new Rectangle(loc, m_prefSize);
			Size rr = new Size(2, 2);
			// The region is one pixel larger than the window on each axis, with a 2 by 2 corner
			// ellipse, which just clips the corners.
			IntPtr hRect = Win32API.CreateRoundRectRgn(0, 0, (int)(m_prefSize.Width + 1), (int)(m_prefSize.Height + 1), rr.Width, rr.Height);
			Region rect = Region.FromHrgn(hRect);
			this.Region = rect;
			// Releases the native region created above, now that the managed Region has been built
			// from it.
			rect.ReleaseHrgn(hRect);
			GC.KeepAlive(this);
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams res = base.CreateParams;
				// Replaces the inherited style bits with this one value instead of adding to them.
				res.Style = unchecked((int)(0x80000000));
				// These extended styles keep the popup from activating when clicked and keep it
				// off the taskbar.
				res.ExStyle |= WS_EX_NOACTIVATE | WS_EX_TOOLWINDOW;
				GC.KeepAlive(this);
				return res;
			}
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
		}

		public void SetRelatedObject(object relatedObject)
		{
			m_relatedObject = relatedObject;
			// For a non-button object the previous enabled state stays in place, and the opacity
			// is set again from it.
			if (typeof(ToolbarButton).IsInstanceOfType(relatedObject)) {
				ToolbarButton btn = (ToolbarButton)relatedObject;
				m_enabled = btn.Enabled;
			}
			if (!m_enabled) {
				this.Opacity = 0.7;
			}
			else {
				this.Opacity = 1.0;
			}
		}

		public void Show([MarshalAs(UnmanagedType.U1)] bool show)
		{
			if (show) {
				IntPtr HWND_TOP = IntPtr.Zero;
				// With no-move, no-size and no-z-order set, the coordinates of -1 and the
				// insert-after handle are ignored, so this call only shows the window.
				Win32API.SetWindowPos(this.Handle, HWND_TOP, -1, -1, -1, -1, ((uint)(SetWindowPosFlags.SWP_SHOWWINDOW | SetWindowPosFlags.SWP_NOACTIVATE | SetWindowPosFlags.SWP_NOZORDER | SetWindowPosFlags.SWP_NOMOVE | SetWindowPosFlags.SWP_NOSIZE)));
				// Where it shows nothing (under Mono), Visible shows it, disabled meanwhile so that the shown
				// form takes no focus.
				this.Enabled = false;
				this.Visible = true;
				this.Enabled = true;
			}
			else {
				this.Visible = false;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle rect = this.ClientRectangle;
			KeyTipDrawDef ctx = new KeyTipDrawDef(e.Graphics, rect, this);
			ctx.Enabled = m_enabled;
			// The visual manager paints the background and returns the text colour to use on it.
			Color foreColor = VisualManager.GetInstance().OnFillKeyTip(ctx);
			// Example: a 16 by 15 client area shrinks to (1,1,14,13), then moves to x = 2, leaving
			// a one-pixel inset with a further pixel of left padding.
			rect.Inflate(-1, -1);
			rect.X += 1;
			if (GlobalSettings.IsFontSmoothingEnabled) {
				e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
			}
			TextRenderer.DrawText(e.Graphics, m_keyTipText, VisualManager.GetInstance().VisualData.FontRegular, rect, foreColor,
				TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.HidePrefix);
			GC.KeepAlive(this);
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool isDisposing)
		{
			if (isDisposing) {
				// The finally block makes sure the base form is disposed even if Clean throws.
				try {
					Clean();
				}
				finally {
					base.Dispose(true);
				}
			}
			else {
				base.Dispose(false);
			}
		}

		private void Clean()
		{
		}
	}
}
