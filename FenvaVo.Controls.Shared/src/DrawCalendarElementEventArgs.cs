/*
 * Describes one calendar element to paint: the target Graphics, bounds, font, colors, focus state
 * and text, plus free Value and Tag slots for handlers. The four constructors differ only in how
 * many of these they take; any color not passed is Color.Empty, which the drawing helpers treat as
 * not set. DrawBackground fills the bounds with the highlight color or the back color, and
 * DrawBounds outlines them in the border color, both on the supplied Graphics.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace FenvaVo.Controls.Shared
{
    public class DrawCalendarElementEventArgs : EventArgs
	{
        public DrawCalendarElementEventArgs(
            System.Drawing.Graphics graphics,
            System.Drawing.Rectangle bounds,
            Font font,
            Color backColor,
            Color foreColor,
            Color borderColor,
            Color highlightedColor,
            [MarshalAs(UnmanagedType.U1)] bool hasFocus,
            string text)
        {
            m_graphics = graphics;
            m_bounds = bounds;
            m_backColor = backColor;
            m_foreColor = foreColor;
            m_font = font;
            m_borderColor = borderColor;
            m_highlightedColor = highlightedColor;
            m_hasFocus = hasFocus;
            m_text = text;
            m_value = null;
        }
        
		/// <summary>
		/// Leaves the border and highlight colors empty, so DrawBounds draws nothing and
		/// DrawBackground always uses BackColor.
		/// </summary>
		public DrawCalendarElementEventArgs(
            Graphics graphics,
            Rectangle bounds,
            System.Drawing.Font font,
            Color backColor,
            Color foreColor,
            string text)
        {
            m_graphics = graphics;
            m_bounds = bounds;
            m_backColor = backColor;
            m_foreColor = foreColor;
            m_font = font;
            m_borderColor = Color.Empty;
            m_highlightedColor = Color.Empty;
            m_hasFocus = false;
            m_text = text;
            m_value = null;
        }

		/// <summary>
		/// No back color is taken, so BackColor stays Color.Empty unless a handler sets it before
		/// calling DrawBackground.
		/// </summary>
		public DrawCalendarElementEventArgs(
            Graphics graphics,
            Rectangle bounds,
            System.Drawing.Font font,
            Color foreColor,
            string text)
        {
            m_graphics = graphics;
            m_bounds = bounds;
            m_foreColor = foreColor;
            m_font = font;
            m_borderColor = Color.Empty;
            m_backColor = Color.Empty;
            m_highlightedColor = Color.Empty;
            m_hasFocus = false;
            m_text = text;
            m_value = null;
        }

		/// <summary>
		/// Background-only form: the font is null and the text is the empty string, so a handler
		/// that draws text must supply a font first.
		/// </summary>
		public DrawCalendarElementEventArgs(
            Graphics graphics,
            Rectangle bounds,
            Color backColor)
        {
            m_graphics = graphics;
            m_bounds = bounds;
            m_foreColor = Color.Empty;
            m_font = null;
            m_borderColor = Color.Empty;
            m_backColor = backColor;
            m_highlightedColor = Color.Empty;
            m_hasFocus = false;
            m_text = System.String.Empty;
            m_value = null;
        }
        
        public Rectangle Bounds
		{
			get
			{
				return m_bounds;
			}
			set
			{
				m_bounds = value;
			}
		}

		public Color BackColor
		{
			get
			{
				return m_backColor;
			}
			set
			{
				m_backColor = value;
			}
		}

		public Color BorderColor
		{
			get
			{
				return m_borderColor;
			}
			set
			{
				m_borderColor = value;
			}
		}

		public Color HighlightedColor
		{
			get
			{
				return m_highlightedColor;
			}
			set
			{
				m_highlightedColor = value;
			}
		}

		public Color ForeColor
		{
			get
			{
				return m_foreColor;
			}
			set
			{
				m_foreColor = value;
			}
		}

		public Graphics Graphics
		{
			get
			{
				return m_graphics;
			}
			set
			{
				m_graphics = value;
			}
		}

		/// <summary>
		/// Only the first constructor sets this; together with HighlightedColor it decides which
		/// fill DrawBackground picks.
		/// </summary>
		public bool HasFocus
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return m_hasFocus;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				m_hasFocus = value;
			}
		}

		public Font Font
		{
			get
			{
				return m_font;
			}
			set
			{
				m_font = value;
			}
		}

		/// <summary>
		/// No constructor fills Value or Tag; both start as null and exist for handlers to pass
		/// data along.
		/// </summary>
		public object Value
		{
			get
			{
				return m_value;
			}
			set
			{
				m_value = value;
			}
		}

		public object Tag
		{
			get
			{
				return m_tag;
			}
			set
			{
				m_tag = value;
			}
		}

		public string Text
		{
			get
			{
				return m_text;
			}
			set
			{
				m_text = value;
			}
		}

		public void DrawBackground()
		{
            Color backColor;
			// Both conditions are needed: with focus but no highlight color, the plain back color
			// is used.
			if (m_hasFocus && m_highlightedColor != Color.Empty)
			{
				backColor = m_highlightedColor;
			}
			else
			{
				backColor = m_backColor;
			}
			m_graphics.FillRectangle(new System.Drawing.SolidBrush(backColor), m_bounds);
            GC.KeepAlive(this);
        }

		/// <summary>
		/// Outlines Bounds with a pen of the given width in BorderColor; an empty border color
		/// makes it return without drawing.
		/// </summary>
		public void DrawBounds(int width)
		{
			if (m_borderColor == Color.Empty)
			{
				GC.KeepAlive(this);
				return;
			}
			m_graphics.DrawRectangle(new System.Drawing.Pen(m_borderColor, width), m_bounds);
			GC.KeepAlive(this);
		}
        
		private Rectangle m_bounds;

		private Color m_backColor;

		private Color m_borderColor;

		private Color m_highlightedColor;

		private Color m_foreColor;

		private System.Drawing.Graphics m_graphics;

		private bool m_hasFocus;

		private Font m_font;

		private object m_value;

		private object m_tag;

		private string m_text;
	}
}
