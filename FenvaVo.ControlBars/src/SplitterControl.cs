using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// The thin bar between two docked panes (or beside an auto hide pane) that the user drags to
	/// resize them. While it is dragged a reversible line follows the mouse inside the range its
	/// IResizeTarget allows; on release SplitterMoved tells how far it moved.
	/// </summary>
	[Serializable]
	[ToolboxItem(false)]
	public class SplitterControl : Control, ISerializable
	{
		/// <summary>
		/// Thickness of every splitter.
		/// </summary>
		public static int SplitterSize = 4;

		private bool m_horizontal;
		private IResizeTarget m_target;
		private bool m_autoHideMode;
		private DockEdge m_dockEdge = DockEdge.None;

		private bool m_dragging;
		private int m_dragStart;
		private int m_dragCurrent;
		private Point m_dragBounds;
		private Rectangle m_lastLine = Rectangle.Empty;

		public event SplitterControlMovedEventHandler SplitterMoved;

		public SplitterControl()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.Selectable, false);
			TabStop = false;
			Size = new Size(SplitterSize, SplitterSize);
			Visible = false;
		}

		protected SplitterControl(SerializationInfo info, StreamingContext context) : this()
		{
			m_horizontal = info.GetBoolean("Horizontal");
			m_autoHideMode = info.GetBoolean("AutoHideMode");
			EnumConverter converter = new EnumConverter(typeof(DockEdge));
			m_dockEdge = (DockEdge)converter.ConvertFromString(null, GlobalSettings.SerializationCulture, info.GetString("DockEdge"));
			RectangleConverter rc = new RectangleConverter();
			Bounds = (Rectangle)rc.ConvertFromString(null, GlobalSettings.SerializationCulture, info.GetString("Bounds"));
			m_target = info.GetValue("Target", typeof(object)) as IResizeTarget;
			UpdateCursor();
		}

		/// <summary>
		/// Sets the direction of the splitter (horizontal: a wide bar moved up and down) and the
		/// object it resizes.
		/// </summary>
		public void Initialize(bool horizontal, IResizeTarget target)
		{
			m_horizontal = horizontal;
			m_target = target;
			UpdateCursor();
		}

		[Browsable(false)]
		public bool IsHorizontal
		{
			get { return m_horizontal; }
		}

		[Browsable(false)]
		public IResizeTarget ResizeTarget
		{
			get { return m_target; }
		}

		[Browsable(false)]
		public bool AutoHideMode
		{
			get { return m_autoHideMode; }
		}

		[Browsable(false)]
		public DockEdge DockEdge
		{
			get { return m_dockEdge; }
		}

		/// <summary>
		/// Marks the splitter as the one beside an auto hide pane (drawn with a border).
		/// </summary>
		public void SetAutoHideMode(bool autoHide)
		{
			m_autoHideMode = autoHide;
			Invalidate();
		}

		/// <summary>
		/// Sets the edge the resized pane is docked to; it decides on which side the border is drawn.
		/// </summary>
		public void SetDockEdge(DockEdge edge)
		{
			m_dockEdge = edge;
			Invalidate();
		}

		private void UpdateCursor()
		{
			Cursor = m_horizontal ? Cursors.HSplit : Cursors.VSplit;
		}

		private int AxisOf(Point screen)
		{
			return m_horizontal ? screen.Y : screen.X;
		}

		/// <summary>
		/// The line drawn while dragging, in screen coordinates, at the given axis position.
		/// </summary>
		private Rectangle LineAt(int axis)
		{
			Rectangle screen = Parent != null ? Parent.RectangleToScreen(Bounds) : Bounds;
			int offset = axis - m_dragStart;
			if (m_horizontal)
			{
				screen.Offset(0, offset);
			}
			else
			{
				screen.Offset(offset, 0);
			}
			return screen;
		}

		private void DrawLine(Rectangle rect)
		{
			if (!rect.IsEmpty)
			{
				ControlPaint.FillReversibleRectangle(rect, Color.Black);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button != MouseButtons.Left || m_target == null)
			{
				return;
			}
			m_dragBounds = m_target.GetDragBounds(this);
			m_dragStart = AxisOf(PointToScreen(e.Location));
			m_dragCurrent = m_dragStart;
			m_dragging = true;
			Capture = true;
			m_lastLine = LineAt(m_dragCurrent);
			DrawLine(m_lastLine);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (!m_dragging)
			{
				return;
			}
			int axis = ClampToBounds(AxisOf(PointToScreen(e.Location)));
			if (axis == m_dragCurrent)
			{
				return;
			}
			DrawLine(m_lastLine);
			m_dragCurrent = axis;
			m_lastLine = LineAt(axis);
			DrawLine(m_lastLine);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (!m_dragging)
			{
				return;
			}
			int axis = ClampToBounds(AxisOf(PointToScreen(e.Location)));
			EndDrag();
			int delta = axis - m_dragStart;
			if (delta != 0)
			{
				OnSplitterMoved(new SplitterControlMovedEventArgs(delta));
			}
		}

		protected override void OnMouseCaptureChanged(EventArgs e)
		{
			base.OnMouseCaptureChanged(e);
			if (!Capture && m_dragging)
			{
				EndDrag();
			}
		}

		private void EndDrag()
		{
			m_dragging = false;
			DrawLine(m_lastLine);
			m_lastLine = Rectangle.Empty;
			if (Capture)
			{
				Capture = false;
			}
		}

		/// <summary>
		/// Keeps the splitter inside the range of the target; the range is the allowed positions
		/// of the splitter's near edge, so the far edge may go SplitterSize further.
		/// </summary>
		private int ClampToBounds(int axis)
		{
			int min = m_dragBounds.X;
			int max = m_dragBounds.Y;
			if (max < min)
			{
				return m_dragStart;
			}
			Rectangle screen = Parent != null ? Parent.RectangleToScreen(Bounds) : Bounds;
			int near = m_horizontal ? screen.Top : screen.Left;
			int grab = m_dragStart - near;
			int pos = axis - grab;
			if (pos < min)
			{
				pos = min;
			}
			if (pos > max)
			{
				pos = max;
			}
			return pos + grab;
		}

		protected virtual void OnSplitterMoved(SplitterControlMovedEventArgs e)
		{
			SplitterControlMovedEventHandler handler = SplitterMoved;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			DrawSplitterControlDef def = new DrawSplitterControlDef(e.Graphics, ClientRectangle, this);
			def.Edge = m_dockEdge;
			def.AutoHideMode = m_autoHideMode;
			VisualManager.GetInstance().OnDrawSplitterControl(def);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Horizontal", m_horizontal);
			info.AddValue("AutoHideMode", m_autoHideMode);
			EnumConverter converter = new EnumConverter(typeof(DockEdge));
			info.AddValue("DockEdge", converter.ConvertToString(null, GlobalSettings.SerializationCulture, m_dockEdge));
			RectangleConverter rc = new RectangleConverter();
			info.AddValue("Bounds", rc.ConvertToString(null, GlobalSettings.SerializationCulture, Bounds));
			// Only a serializable target (an auto hide button) is kept; others are set again when
			// the layout is rebuilt.
			object target = m_target != null && m_target.GetType().IsSerializable ? m_target : null;
			info.AddValue("Target", target, typeof(object));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && m_dragging)
			{
				EndDrag();
			}
			m_target = null;
			base.Dispose(disposing);
		}
	}
}
