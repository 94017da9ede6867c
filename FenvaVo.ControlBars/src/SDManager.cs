using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// One docking marker of the smart docking style: a small topmost window with an arrow (or
	/// a tab glyph for the centre) that the user drops a dragged pane on.
	/// </summary>
	[ToolboxItem(false)]
	public class SDMarker : Form
	{
		/// <summary>
		/// Width and height of a marker.
		/// </summary>
		public static int MarkerSize = 29;

		private readonly SDMarkerType m_markerType;
		private SDMarkerState m_markerState = SDMarkerState.Normal;

		public SDMarker(SDMarkerType type)
		{
			m_markerType = type;
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			TopMost = true;
			Size = new Size(MarkerSize, MarkerSize);
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.DoubleBuffer, true);
		}

		public SDMarkerType MarkerType
		{
			get { return m_markerType; }
		}

		/// <summary>
		/// Gets or sets whether the marker is highlighted (the mouse is over it).
		/// </summary>
		public SDMarkerState MarkerState
		{
			get { return m_markerState; }
			set
			{
				if (m_markerState != value)
				{
					m_markerState = value;
					Invalidate();
				}
			}
		}

		protected override bool ShowWithoutActivation
		{
			get { return true; }
		}

		protected override CreateParams CreateParams
		{
			get
			{
				const int WS_EX_TOOLWINDOW = 0x80;
				const int WS_EX_TOPMOST = 0x8;
				const int WS_EX_NOACTIVATE = 0x08000000;
				CreateParams cp = base.CreateParams;
				cp.ExStyle |= WS_EX_TOOLWINDOW | WS_EX_TOPMOST | WS_EX_NOACTIVATE;
				return cp;
			}
		}

		protected override void WndProc(ref Message m)
		{
			const int WM_MOUSEACTIVATE = 0x21;
			const int MA_NOACTIVATE = 3;
			if (m.Msg == WM_MOUSEACTIVATE)
			{
				m.Result = (IntPtr)MA_NOACTIVATE;
				return;
			}
			base.WndProc(ref m);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.SmoothingMode = SmoothingMode.AntiAlias;
			Rectangle rect = new Rectangle(0, 0, Width - 1, Height - 1);
			Color accent = VisualManager.GetInstance().GetPlaceMarkerFormColor();
			if (accent.IsEmpty || accent.A == 0)
			{
				accent = SystemColors.Highlight;
			}
			bool highlighted = m_markerState == SDMarkerState.Highlighted;
			using (SolidBrush back = new SolidBrush(highlighted ? ControlPaint.LightLight(accent) : SystemColors.Window))
			{
				g.FillRectangle(back, rect);
			}
			using (Pen border = new Pen(ControlPaint.Dark(accent)))
			{
				g.DrawRectangle(border, rect);
			}

			Rectangle glyph = Rectangle.Inflate(rect, -6, -6);
			using (SolidBrush brush = new SolidBrush(accent))
			using (Pen pen = new Pen(ControlPaint.Dark(accent)))
			{
				DockStyle style = SDManager.SDMarkerTypeToDockStyle(m_markerType);
				if (style == DockStyle.Fill)
				{
					g.DrawRectangle(pen, glyph);
					Rectangle tab = new Rectangle(glyph.Left, glyph.Bottom - 4, glyph.Width / 2, 4);
					g.FillRectangle(brush, tab);
					g.FillRectangle(brush, new Rectangle(glyph.Left, glyph.Top, glyph.Width, 3));
					return;
				}
				Point c = new Point(glyph.Left + glyph.Width / 2, glyph.Top + glyph.Height / 2);
				int a = glyph.Width / 2;
				Point[] arrow;
				switch (style)
				{
					case DockStyle.Left:
						arrow = new Point[] { new Point(c.X - a, c.Y), new Point(c.X, c.Y - a), new Point(c.X, c.Y + a) };
						break;
					case DockStyle.Right:
						arrow = new Point[] { new Point(c.X + a, c.Y), new Point(c.X, c.Y - a), new Point(c.X, c.Y + a) };
						break;
					case DockStyle.Top:
						arrow = new Point[] { new Point(c.X, c.Y - a), new Point(c.X - a, c.Y), new Point(c.X + a, c.Y) };
						break;
					default:
						arrow = new Point[] { new Point(c.X, c.Y + a), new Point(c.X - a, c.Y), new Point(c.X + a, c.Y) };
						break;
				}
				g.FillPolygon(brush, arrow);
				g.DrawPolygon(pen, arrow);
			}
		}
	}

	/// <summary>
	/// Shows and hides the markers of the smart docking style while a pane is dragged: four at
	/// the edges of the docking area (dock at the outer edge of the form) and a cross around the
	/// pane under the mouse (dock beside it, or as a tab in the centre).
	/// </summary>
	public class SDManager
	{
		private static SDManager s_instance;

		private readonly ArrayList m_markers = new ArrayList();
		private Rectangle m_lastOuter = Rectangle.Empty;
		private Rectangle m_lastTarget = Rectangle.Empty;
		private bool m_shown;

		private SDManager()
		{
		}

		public static SDManager GetInstance()
		{
			if (s_instance == null)
			{
				s_instance = new SDManager();
			}
			return s_instance;
		}

		/// <summary>
		/// Gets the markers (created the first time they are needed).
		/// </summary>
		public ArrayList Markers
		{
			get
			{
				if (m_markers.Count == 0)
				{
					foreach (SDMarkerType type in Enum.GetValues(typeof(SDMarkerType)))
					{
						m_markers.Add(new SDMarker(type));
					}
				}
				return m_markers;
			}
		}

		public SDMarker GetMarker(SDMarkerType type)
		{
			ArrayList markers = Markers;
			for (int i = 0; i < markers.Count; i++)
			{
				SDMarker marker = (SDMarker)markers[i];
				if (marker.MarkerType == type)
				{
					return marker;
				}
			}
			return null;
		}

		/// <summary>
		/// Shows the outer markers at the middle of each edge of outer and the cross in the
		/// middle of target (screen rectangles). Returns true when the markers were moved or
		/// shown, false when they already stood there.
		/// </summary>
		public bool ShowMarkers(Rectangle outer, Rectangle target)
		{
			if (m_shown && outer == m_lastOuter && target == m_lastTarget)
			{
				return false;
			}
			m_lastOuter = outer;
			m_lastTarget = target;
			int size = SDMarker.MarkerSize;
			int gap = 4;
			Point center = new Point(target.Left + target.Width / 2, target.Top + target.Height / 2);
			ArrayList markers = Markers;
			for (int i = 0; i < markers.Count; i++)
			{
				SDMarker marker = (SDMarker)markers[i];
				Point location;
				switch (marker.MarkerType)
				{
					case SDMarkerType.OuterLeft:
						location = new Point(outer.Left + gap, outer.Top + (outer.Height - size) / 2);
						break;
					case SDMarkerType.OuterRight:
						location = new Point(outer.Right - size - gap, outer.Top + (outer.Height - size) / 2);
						break;
					case SDMarkerType.OuterTop:
						location = new Point(outer.Left + (outer.Width - size) / 2, outer.Top + gap);
						break;
					case SDMarkerType.OuterBottom:
						location = new Point(outer.Left + (outer.Width - size) / 2, outer.Bottom - size - gap);
						break;
					case SDMarkerType.CentralLeft:
						location = new Point(center.X - size / 2 - size, center.Y - size / 2);
						break;
					case SDMarkerType.CentralRight:
						location = new Point(center.X + size / 2, center.Y - size / 2);
						break;
					case SDMarkerType.CentralTop:
						location = new Point(center.X - size / 2, center.Y - size / 2 - size);
						break;
					case SDMarkerType.CentralBottom:
						location = new Point(center.X - size / 2, center.Y + size / 2);
						break;
					default:
						location = new Point(center.X - size / 2, center.Y - size / 2);
						break;
				}
				marker.MarkerState = SDMarkerState.Normal;
				marker.Location = location;
				if (!marker.Visible)
				{
					marker.Show();
				}
			}
			m_shown = true;
			return true;
		}

		/// <summary>
		/// Hides the markers that do not apply: the outer ones over a floating window
		/// (targetIsFloating), and the centre one when the pane cannot become a tab there
		/// (disableCentralTab).
		/// </summary>
		public void SetMarkersState(bool targetIsFloating, bool disableCentralTab)
		{
			ArrayList markers = Markers;
			for (int i = 0; i < markers.Count; i++)
			{
				SDMarker marker = (SDMarker)markers[i];
				bool visible = true;
				if (IsOuterEdgeMarkerType(marker.MarkerType))
				{
					visible = !targetIsFloating;
				}
				else if (marker.MarkerType == SDMarkerType.CentralTab)
				{
					visible = !disableCentralTab;
				}
				if (marker.Visible != visible)
				{
					if (visible)
					{
						marker.Show();
					}
					else
					{
						marker.Hide();
					}
				}
			}
		}

		public void HideMarkers()
		{
			for (int i = 0; i < m_markers.Count; i++)
			{
				SDMarker marker = (SDMarker)m_markers[i];
				marker.MarkerState = SDMarkerState.Normal;
				if (marker.Visible)
				{
					marker.Hide();
				}
			}
			m_shown = false;
			m_lastOuter = Rectangle.Empty;
			m_lastTarget = Rectangle.Empty;
		}

		/// <summary>
		/// Gets the shown marker under a screen point, or null.
		/// </summary>
		public SDMarker MarkerFromPoint(Point screen)
		{
			for (int i = 0; i < m_markers.Count; i++)
			{
				SDMarker marker = (SDMarker)m_markers[i];
				if (marker.Visible && marker.Bounds.Contains(screen))
				{
					return marker;
				}
			}
			return null;
		}

		public static DockStyle SDMarkerTypeToDockStyle(SDMarkerType type)
		{
			switch (type)
			{
				case SDMarkerType.OuterLeft:
				case SDMarkerType.CentralLeft:
					return DockStyle.Left;
				case SDMarkerType.OuterTop:
				case SDMarkerType.CentralTop:
					return DockStyle.Top;
				case SDMarkerType.OuterRight:
				case SDMarkerType.CentralRight:
					return DockStyle.Right;
				case SDMarkerType.OuterBottom:
				case SDMarkerType.CentralBottom:
					return DockStyle.Bottom;
				default:
					return DockStyle.Fill;
			}
		}

		public static bool IsOuterEdgeMarkerType(SDMarkerType type)
		{
			return type == SDMarkerType.OuterLeft || type == SDMarkerType.OuterTop
				|| type == SDMarkerType.OuterRight || type == SDMarkerType.OuterBottom;
		}
	}
}
