using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FenvaVo.Shared;
using FenvaVo.Visualization;
using FenvaVo.ControlBars.TabbedControlBars;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// The small window a floating docking pane lives in. It has no caption of its own (the
	/// panes show theirs) and is resized by its thin border; panes can be docked beside or into
	/// each other inside it.
	/// </summary>
	[ToolboxItem(false)]
	public class MiniFrame : Form
	{
		/// <summary>
		/// Width of the sizing border.
		/// </summary>
		public static int FrameBorder = 4;

		private readonly DockManager m_manager;
		private readonly DockingSite m_site;

		public MiniFrame(DockManager manager)
		{
			m_manager = manager;
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			KeyPreview = false;
			Padding = new Padding(FrameBorder);
			MinimumSize = new Size(60, 40);
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.DoubleBuffer | ControlStyles.ResizeRedraw, true);
			m_site = new DockingSite(manager, DockEdge.None);
			Controls.Add(m_site);
		}

		public DockManager Manager
		{
			get { return m_manager; }
		}

		/// <summary>
		/// Gets the control the frame's panes are placed on.
		/// </summary>
		public DockingSite DockingSite
		{
			get { return m_site; }
		}

		/// <summary>
		/// Gets the first pane of the frame (the one a pane dropped on the frame docks to).
		/// </summary>
		public DockingPane EmbeddedControl
		{
			get
			{
				ArrayList panes = m_site.Panes;
				return panes.Count > 0 ? (DockingPane)panes[0] : null;
			}
		}

		/// <summary>
		/// Gets the panes of the frame.
		/// </summary>
		public ArrayList Panes
		{
			get { return m_site.Panes; }
		}

		/// <summary>
		/// Gets or sets the size of the frame's client area for the panes.
		/// </summary>
		public Size PaneAreaSize
		{
			get { return new Size(Width - 2 * FrameBorder, Height - 2 * FrameBorder); }
			set { Size = new Size(value.Width + 2 * FrameBorder, value.Height + 2 * FrameBorder); }
		}

		protected override void WndProc(ref Message m)
		{
			const int WM_NCHITTEST = 0x84;
			base.WndProc(ref m);
			if (m.Msg == WM_NCHITTEST && WindowState == FormWindowState.Normal)
			{
				int lParam = unchecked((int)(long)m.LParam);
				Point screen = new Point((short)(lParam & 0xFFFF), (short)((lParam >> 16) & 0xFFFF));
				int hit = SizingHitTest(PointToClient(screen));
				if (hit != 0)
				{
					m.Result = (IntPtr)hit;
				}
			}
		}

		/// <summary>
		/// Gives the Windows sizing hit test code for a client point on the border (0 elsewhere).
		/// </summary>
		private int SizingHitTest(Point pt)
		{
			const int HTLEFT = 10, HTRIGHT = 11, HTTOP = 12, HTTOPLEFT = 13, HTTOPRIGHT = 14,
				HTBOTTOM = 15, HTBOTTOMLEFT = 16, HTBOTTOMRIGHT = 17;
			int corner = FrameBorder * 3;
			bool left = pt.X < FrameBorder;
			bool right = pt.X >= Width - FrameBorder;
			bool top = pt.Y < FrameBorder;
			bool bottom = pt.Y >= Height - FrameBorder;
			if (!(left || right || top || bottom))
			{
				return 0;
			}
			if ((top && pt.X < corner) || (left && pt.Y < corner))
			{
				return HTTOPLEFT;
			}
			if ((top && pt.X >= Width - corner) || (right && pt.Y < corner))
			{
				return HTTOPRIGHT;
			}
			if ((bottom && pt.X < corner) || (left && pt.Y >= Height - corner))
			{
				return HTBOTTOMLEFT;
			}
			if ((bottom && pt.X >= Width - corner) || (right && pt.Y >= Height - corner))
			{
				return HTBOTTOMRIGHT;
			}
			if (left)
			{
				return HTLEFT;
			}
			if (right)
			{
				return HTRIGHT;
			}
			return top ? HTTOP : HTBOTTOM;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			VisualManager manager = VisualManager.GetInstance();
			Rectangle rect = ClientRectangle;
			e.Graphics.FillRectangle(manager.VisualData.BrushBarFace, rect);
			DrawObjectBorderDef border = new DrawObjectBorderDef(e.Graphics, rect, this);
			border.BorderSize = new Padding(1);
			manager.OnDrawObjectBorder(border);
		}

		protected override void OnResizeEnd(EventArgs e)
		{
			base.OnResizeEnd(e);
			StoreRecentRect();
		}

		protected override void OnMove(EventArgs e)
		{
			base.OnMove(e);
			if (Visible)
			{
				StoreRecentRect();
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			if (Visible)
			{
				StoreRecentRect();
			}
		}

		private void StoreRecentRect()
		{
			ArrayList panes = Panes;
			for (int i = 0; i < panes.Count; i++)
			{
				((DockingPane)panes[i]).SetRecentRectangle(Bounds);
			}
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			if (e.CloseReason == CloseReason.UserClosing && m_manager != null && !m_manager.IsClosingFrame(this))
			{
				// Alt+F4 on the frame closes its panes; the manager closes the frame when it is empty.
				e.Cancel = true;
				ArrayList panes = Panes;
				for (int i = 0; i < panes.Count; i++)
				{
					((DockingPane)panes[i]).Close();
				}
			}
		}
	}
}

namespace FenvaVo.ControlBars.TabbedFloatingWindows
{
	/// <summary>
	/// The saved state of a floating window: where it was and the layout of its panes.
	/// </summary>
	[Serializable]
	public class FloatingWindowState : ISerializable
	{
		private Rectangle m_bounds;
		private DockingTable m_layout;

		public FloatingWindowState(MiniFrame frame)
		{
			m_bounds = frame.Bounds;
			m_layout = frame.DockingSite.Root;
			ArrayList panes = frame.Panes;
			for (int i = 0; i < panes.Count; i++)
			{
				((DockingPane)panes[i]).UpdateCommonState();
			}
		}

		protected FloatingWindowState(SerializationInfo info, StreamingContext context)
		{
			RectangleConverter rc = new RectangleConverter();
			m_bounds = (Rectangle)rc.ConvertFromString(null, GlobalSettings.SerializationCulture, info.GetString("Bounds"));
			m_layout = info.GetValue("Layout", typeof(DockingTable)) as DockingTable;
		}

		public Rectangle Bounds
		{
			get { return m_bounds; }
		}

		public DockingTable Layout
		{
			get { return m_layout; }
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			RectangleConverter rc = new RectangleConverter();
			info.AddValue("Bounds", rc.ConvertToString(null, GlobalSettings.SerializationCulture, m_bounds));
			info.AddValue("Layout", m_layout, typeof(DockingTable));
		}
	}
}
