/*
 * A child control that scrolls its owning toolbox while held down. A press scrolls one step at
 * once and starts an 80 ms timer. The timer keeps scrolling until the mouse is released or leaves,
 * or until the toolbox reports it can scroll no further that way. Pressed and Highlighted are
 * plain flags set by the mouse handlers and read when painting. Painting goes through the
 * toolbox's visual manager plus an arrow from InternalImages. OnDraw repeats the painting for
 * callers that draw with Bounds instead of the client rectangle.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.Toolbox
{
	[ToolboxItem(false)]
	public class ToolboxScrollButton : Control
	{
		/// <summary>
		/// If setup throws, the base control is disposed before the exception escapes. The Tick
		/// handler is wired once here; the timer starts disabled and only OnMouseDown switches it
		/// on.
		/// </summary>
		public ToolboxScrollButton(ToolboxControl toolbox, [MarshalAs(UnmanagedType.U1)] bool upButton)
		{
			bool num = false;
			try
			{
				m_bPressed = false;
				m_bHighlighted = false;
				m_toolbox = toolbox;
				m_bUpButton = upButton;
				m_tmScroll = new Timer();
				m_tmScroll.Interval = 80;
				m_tmScroll.Enabled = false;
				m_tmScroll.Tick += OnTimerScrolling;
				GC.KeepAlive(this);
				num = true;
			}
			finally
			{
				if (!num)
					base.Dispose(true);
			}
		}

		/// <summary>
		/// Leaves the toolbox and timer null, yet painting and the mouse handlers dereference both.
		/// </summary>
		public ToolboxScrollButton()
		{
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			var visualManager = m_toolbox.GetVisualManager();
			var clientRectangle = ClientRectangle;
			e.Graphics.FillRectangle(visualManager.VisualData.BrushBarFace, clientRectangle);
			GC.KeepAlive(this);
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			var visualManager = m_toolbox.GetVisualManager();
			var rect = ClientRectangle;
			var drawButtonDef = new DrawButtonDef(e.Graphics, rect, this);
			drawButtonDef.Pressed = Pressed;
			drawButtonDef.Highlighted = Highlighted;
			visualManager.OnDrawToolboxScrollButton(drawButtonDef);
			// Both coordinates are offset by half the rectangle's width, then pulled back by half
			// the image width. For a button at (0, 0) that is 20 pixels wide, with an 8-pixel
			// image, the arrow lands at (6, 6).
			var num = rect.Width / 2;
			var num2 = rect.Width / 2;
			var point = new System.Drawing.Point(rect.X + num2, rect.Y + num);
			var focalPoint = point;
			const byte value = 0;
			byte b;
			if (Enabled == false)
			{
				b = 1;
			}
			else
			{
				b = value;
			}
			// The manager derives the arrow's image state from highlight, pressed and whether the
			// control is disabled.
			var menuDownArrowState = (IMAGE_STATE) visualManager.GetMenuDownArrowState(Highlighted, Pressed, b != 0);
			if (IsUpButton)
			{
				var size = InternalImages.GetSize(true);
				var value2 = size.Width/2;
				focalPoint.X -= value2;
				var value3 = size.Width/2;
				focalPoint.Y -= value3;
				InternalImages.Draw(e.Graphics, IMAGES_IDS.IdArrowRight, focalPoint, menuDownArrowState, true);
			}
			else
			{
				var size2 = InternalImages.GetSize(true);
				var value4 = size2.Width/2;
				focalPoint.X -= value4;
				var value5 = size2.Width/2;
				focalPoint.Y -= value5;
				InternalImages.Draw(e.Graphics, IMAGES_IDS.IdArrowLeft, focalPoint, menuDownArrowState, true);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Leaving stops any repeat scrolling and clears both flags.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			m_tmScroll.Enabled = false;
			Highlighted = false;
			Pressed = false;
			Refresh();
		}

		
		/// <summary>
		/// Highlight is set only while the button is enabled and not pressed; leaving or reaching
		/// the scroll limit clears it.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (Enabled && Pressed == false)
			{
				Highlighted = true;
			}
			Refresh();
		}
		
		/// <summary>
		/// Scrolls one step immediately, then enables the timer for repeats; a disabled button
		/// ignores the press but still repaints.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			var mousePosition = MousePosition;
			m_toolbox.PointToClient(mousePosition);
			if (Enabled)
			{
				Pressed = true;

				if (IsUpButton)
				{
					m_toolbox.ScrollUp();
					m_tmScroll.Enabled= true;
				}
				else
				{
					m_toolbox.ScrollDown();
					m_tmScroll.Enabled = true;
				}
			}
			Refresh();
		}
		
		/// <summary>
		/// Release stops repeats but keeps Highlighted, so the button still shows hover.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			m_tmScroll.Enabled = false;
			m_tmScroll.Stop();
			Pressed = false;
			Refresh();
		}

		/// <summary>
		/// Each tick scrolls one more step. Once the toolbox reports no further scrolling in that
		/// direction, the repeat stops and the button returns to its idle look, even while the
		/// mouse is still down.
		/// </summary>
		protected void OnTimerScrolling(object sender, EventArgs e)
		{
			if (IsUpButton)
			{
				m_toolbox.ScrollUp();
				if (m_toolbox.CanScrollUp == false)
				{
					Highlighted = false;
					Pressed = false;
					m_tmScroll.Enabled = false;
					Refresh();
				}
			}
			else
			{
				m_toolbox.ScrollDown();
				if (m_toolbox.CanScrollDown == false)
				{
					Highlighted = false;
					Pressed = false;
					m_tmScroll.Enabled = false;
					Refresh();
				}
			}
		}

		
		public int DefaultHeight
		{
			get
			{
				var height = m_toolbox.CalcGroupButtonHeight();
				GC.KeepAlive(this);
				return height;
			}
		}

		
		public bool Pressed
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return m_bPressed;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				m_bPressed = value;
			}
		}
		
		public bool Highlighted
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return m_bHighlighted;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				m_bHighlighted = value;
			}
		}
		
		public bool IsUpButton
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return m_bUpButton;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				m_bUpButton = value;
			}
		}
		
		/// <summary>
		/// Set when the handle is created: full user painting with double buffering, no focus, and
		/// no standard click or double-click, so the raw mouse handlers above drive the behaviour.
		/// </summary>
		protected override void OnCreateControl()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.Selectable, false);
			SetStyle(ControlStyles.StandardClick, false);
			SetStyle(ControlStyles.UserMouse, false);
			SetStyle(ControlStyles.StandardDoubleClick, false);
			base.OnCreateControl();
		}

		
		/// <summary>
		/// Same painting as OnPaint, but placed by Bounds in the parent's coordinates and drawn
		/// through the given manager.
		/// </summary>
		public virtual void OnDraw(System.Drawing.Graphics graphics, Rectangle rect, VisualManager manager)
		{
			var bounds = Bounds;
			var drawButtonDef = new DrawButtonDef(graphics, bounds, this);
			
			drawButtonDef.Pressed = Pressed;
			drawButtonDef.Highlighted = Highlighted;
			manager.OnDrawToolboxScrollButton(drawButtonDef);
			
			const byte value = 0;
			byte b;
			if (Enabled == false)
			{
				b = 1;
			}
			else
			{
				b = value;
			}
			var menuDownArrowState = (IMAGE_STATE) manager.GetMenuDownArrowState(Highlighted, Pressed, b != 0);
			
			var bounds2 = Bounds;
			var bounds3 = Bounds;
			var bounds4 = Bounds;
			var bounds5 = Bounds;
			var value2 = bounds5.Width / 2;
			var value3 = bounds4.Width / 2;
			var point = new System.Drawing.Point(bounds3.X + value3, bounds2.Y + value2);
			var focalPoint = point;
			if (IsUpButton)
			{
				var size = InternalImages.GetSize(true);
				var value4 = size.Width/2;
				focalPoint.X -= value4;
				var value5 = size.Width/2;
				focalPoint.Y -= value5;
				InternalImages.Draw(graphics, IMAGES_IDS.IdArrowRight, focalPoint, menuDownArrowState, true);
			}
			else
			{
				var size2 = InternalImages.GetSize(true);
				var value6 = size2.Width/2;
				focalPoint.X -= value6;
				var value7 = size2.Width/2;
				focalPoint.Y -= value7;
				InternalImages.Draw(graphics, IMAGES_IDS.IdArrowLeft, focalPoint, menuDownArrowState, true);
			}
			GC.KeepAlive(this);
		}
		
		/// <summary>
		/// Expects a point in the parent's coordinates, since Bounds is relative to the parent.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsPointInBounds(System.Drawing.Point pt)
		{
			var contains = Bounds.Contains(pt);
			GC.KeepAlive(this);
			return contains;
		}
		#region Class Member Declarations
		private bool m_bUpButton;
		private Timer m_tmScroll;
		private ToolboxControl m_toolbox;
		
		private bool m_bPressed;
		private bool m_bHighlighted;
		#endregion
	}
}
