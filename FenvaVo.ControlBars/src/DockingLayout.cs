using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars.TabbedControlBars
{
	/// <summary>
	/// A row or column of docked panes: the children (panes or nested tables) share the table's
	/// length by their Percent, with a SplitterControl between each two visible children that
	/// moves the space between them.
	/// </summary>
	[Serializable]
	public class DockingTable : BaseDockingObject, IResizeTarget
	{
		/// <summary>
		/// Smallest length a child is dragged down to.
		/// </summary>
		public static int MinimumItemSize = 24;

		private readonly ArrayList m_items = new ArrayList();
		private readonly bool m_vertical;
		[NonSerialized]
		private ArrayList m_splitters = new ArrayList();
		[NonSerialized]
		private DockingSite m_site;

		/// <summary>
		/// Creates a table; a vertical one stacks its children from top to bottom.
		/// </summary>
		public DockingTable(BaseDockingObject parent, bool vertical) : base(parent)
		{
			m_vertical = vertical;
		}

		protected DockingTable(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			m_vertical = info.GetBoolean("Vertical");
			int count = info.GetInt32("Count");
			for (int i = 0; i < count; i++)
			{
				BaseDockingObject item = info.GetValue("Item" + i.ToString(System.Globalization.CultureInfo.InvariantCulture), typeof(BaseDockingObject)) as BaseDockingObject;
				if (item != null)
				{
					m_items.Add(item);
				}
			}
			m_splitters = new ArrayList();
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("Vertical", m_vertical);
			info.AddValue("Count", m_items.Count);
			for (int i = 0; i < m_items.Count; i++)
			{
				info.AddValue("Item" + i.ToString(System.Globalization.CultureInfo.InvariantCulture), m_items[i], typeof(BaseDockingObject));
			}
		}

		/// <summary>
		/// Gets the children of the table.
		/// </summary>
		public ArrayList Items
		{
			get { return m_items; }
		}

		/// <summary>
		/// Gets or sets the control the table's panes and splitters are placed on (set on the root
		/// table only).
		/// </summary>
		public DockingSite Site
		{
			get
			{
				if (m_site != null)
				{
					return m_site;
				}
				DockingTable parent = ParentObject as DockingTable;
				return parent == null ? null : parent.Site;
			}
			set { m_site = value; }
		}

		public override bool IsVertical
		{
			get { return m_vertical; }
		}

		public override bool Visible
		{
			get { return NumberOfVisibleObjects() > 0; }
		}

		public override bool IsEmpty
		{
			get { return m_items.Count == 0; }
		}

		public override int NumberOfVisibleObjects()
		{
			int count = 0;
			for (int i = 0; i < m_items.Count; i++)
			{
				if (((BaseDockingObject)m_items[i]).Visible)
				{
					count++;
				}
			}
			return count;
		}

		private ArrayList VisibleItems
		{
			get
			{
				ArrayList list = new ArrayList();
				for (int i = 0; i < m_items.Count; i++)
				{
					if (((BaseDockingObject)m_items[i]).Visible)
					{
						list.Add(m_items[i]);
					}
				}
				return list;
			}
		}

		public int IndexOf(BaseDockingObject item)
		{
			return m_items.IndexOf(item);
		}

		/// <summary>
		/// Inserts a child at index (clamped to the ends).
		/// </summary>
		public void Insert(int index, BaseDockingObject item)
		{
			if (index < 0 || index > m_items.Count)
			{
				index = m_items.Count;
			}
			item.ParentObject = this;
			m_items.Insert(index, item);
		}

		public void Remove(BaseDockingObject item)
		{
			m_items.Remove(item);
			if (item.ParentObject == this)
			{
				item.ParentObject = null;
			}
		}

		/// <summary>
		/// Puts newItem in the place (and share) of oldItem.
		/// </summary>
		public void Replace(BaseDockingObject oldItem, BaseDockingObject newItem)
		{
			int index = m_items.IndexOf(oldItem);
			if (index < 0)
			{
				return;
			}
			newItem.Percent = oldItem.Percent;
			newItem.ParentObject = this;
			m_items[index] = newItem;
			if (oldItem.ParentObject == this)
			{
				oldItem.ParentObject = null;
			}
		}

		/// <summary>
		/// Finds the cell of a pane in this table or its nested tables.
		/// </summary>
		public DockingCell FindCell(DockingPane pane)
		{
			for (int i = 0; i < m_items.Count; i++)
			{
				DockingCell cell = m_items[i] as DockingCell;
				if (cell != null && cell.Pane == pane)
				{
					return cell;
				}
				DockingTable table = m_items[i] as DockingTable;
				if (table != null)
				{
					cell = table.FindCell(pane);
					if (cell != null)
					{
						return cell;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Removes empty nested tables and replaces a nested table with a single child by that
		/// child.
		/// </summary>
		public void Normalize()
		{
			for (int i = m_items.Count - 1; i >= 0; i--)
			{
				DockingTable table = m_items[i] as DockingTable;
				if (table == null)
				{
					continue;
				}
				table.Normalize();
				if (table.IsEmpty)
				{
					Remove(table);
					table.Dispose();
				}
				else if (table.m_items.Count == 1)
				{
					BaseDockingObject child = (BaseDockingObject)table.m_items[0];
					table.m_items.Clear();
					Replace(table, child);
					table.Dispose();
				}
			}
			// Children of the same direction as this table are merged into it.
			for (int i = m_items.Count - 1; i >= 0; i--)
			{
				DockingTable table = m_items[i] as DockingTable;
				if (table != null && table.m_vertical == m_vertical)
				{
					double share = table.Percent;
					double sum = 0;
					for (int j = 0; j < table.m_items.Count; j++)
					{
						sum += ((BaseDockingObject)table.m_items[j]).Percent;
					}
					m_items.RemoveAt(i);
					for (int j = table.m_items.Count - 1; j >= 0; j--)
					{
						BaseDockingObject child = (BaseDockingObject)table.m_items[j];
						child.Percent = sum > 0 ? share * child.Percent / sum : share / table.m_items.Count;
						child.ParentObject = this;
						m_items.Insert(i, child);
					}
					table.m_items.Clear();
					table.Dispose();
				}
			}
		}

		/// <summary>
		/// Lays the visible children out in rect by their shares; the last one takes what is left.
		/// </summary>
		public override void Resize(Rectangle rect)
		{
			InitBounds(rect);
			ArrayList visible = VisibleItems;
			int count = visible.Count;
			if (count == 0)
			{
				return;
			}
			int splitter = SplitterControl.SplitterSize;
			int length = m_vertical ? rect.Height : rect.Width;
			int total = Math.Max(0, length - (count - 1) * splitter);
			double sum = 0;
			for (int i = 0; i < count; i++)
			{
				sum += Math.Max(0, ((BaseDockingObject)visible[i]).Percent);
			}
			int pos = m_vertical ? rect.Top : rect.Left;
			int end = m_vertical ? rect.Bottom : rect.Right;
			for (int i = 0; i < count; i++)
			{
				BaseDockingObject item = (BaseDockingObject)visible[i];
				int size;
				if (i == count - 1)
				{
					size = Math.Max(0, end - pos);
				}
				else if (sum > 0)
				{
					size = (int)Math.Round(total * Math.Max(0, item.Percent) / sum);
				}
				else
				{
					size = total / count;
				}
				Rectangle itemRect = m_vertical
					? new Rectangle(rect.Left, pos, rect.Width, size)
					: new Rectangle(pos, rect.Top, size, rect.Height);
				item.Resize(itemRect);
				pos += size + splitter;
			}
		}

		/// <summary>
		/// Moves the panes to their computed bounds and places the splitters between them.
		/// </summary>
		public override void CommitBounds()
		{
			ArrayList visible = VisibleItems;
			int needed = Math.Max(0, visible.Count - 1);
			DockingSite site = Site;
			while (m_splitters.Count > needed)
			{
				SplitterControl old = (SplitterControl)m_splitters[m_splitters.Count - 1];
				m_splitters.RemoveAt(m_splitters.Count - 1);
				old.SplitterMoved -= new SplitterControlMovedEventHandler(OnSplitterMoved);
				old.Dispose();
			}
			while (m_splitters.Count < needed)
			{
				SplitterControl created = new SplitterControl();
				created.Initialize(m_vertical, this);
				created.SplitterMoved += new SplitterControlMovedEventHandler(OnSplitterMoved);
				m_splitters.Add(created);
			}
			for (int i = 0; i < visible.Count; i++)
			{
				BaseDockingObject item = (BaseDockingObject)visible[i];
				item.CommitBounds();
				if (i < needed)
				{
					SplitterControl splitter = (SplitterControl)m_splitters[i];
					Rectangle b = item.Bounds;
					splitter.Bounds = m_vertical
						? new Rectangle(b.Left, b.Bottom, b.Width, SplitterControl.SplitterSize)
						: new Rectangle(b.Right, b.Top, SplitterControl.SplitterSize, b.Height);
					if (site != null && splitter.Parent != site)
					{
						splitter.Parent = site;
					}
					splitter.Visible = true;
					splitter.BringToFront();
				}
			}
		}

		/// <summary>
		/// Computes each visible child's share from its current length.
		/// </summary>
		public void CalcChildrenPercent()
		{
			ArrayList visible = VisibleItems;
			int total = 0;
			for (int i = 0; i < visible.Count; i++)
			{
				Rectangle b = ((BaseDockingObject)visible[i]).Bounds;
				total += m_vertical ? b.Height : b.Width;
			}
			if (total <= 0)
			{
				return;
			}
			for (int i = 0; i < visible.Count; i++)
			{
				BaseDockingObject item = (BaseDockingObject)visible[i];
				Rectangle b = item.Bounds;
				item.Percent = 100.0 * (m_vertical ? b.Height : b.Width) / total;
			}
		}

		public override bool CheckSplitterVisibility()
		{
			return NumberOfVisibleObjects() > 1;
		}

		public override void GetBarsAndSplitters(ArrayList lstBars, ArrayList lstSplitters, int startCell, int endCell)
		{
			int last = endCell < 0 || endCell >= m_items.Count ? m_items.Count - 1 : endCell;
			for (int i = Math.Max(0, startCell); i <= last; i++)
			{
				((BaseDockingObject)m_items[i]).GetBarsAndSplitters(lstBars, lstSplitters, 0, -1);
			}
			if (lstSplitters != null)
			{
				lstSplitters.AddRange(m_splitters);
			}
		}

		public override void RemoveDuplicate(Control control)
		{
			for (int i = m_items.Count - 1; i >= 0; i--)
			{
				BaseDockingObject item = (BaseDockingObject)m_items[i];
				if (item.Equals(control))
				{
					Remove(item);
				}
				else
				{
					item.RemoveDuplicate(control);
				}
			}
		}

		/// <summary>
		/// After LoadState: puts the live panes in place of the saved ones and drops what cannot
		/// be restored.
		/// </summary>
		public override void FixUpDockingInfo(DockManager manager)
		{
			m_splitters = new ArrayList();
			for (int i = m_items.Count - 1; i >= 0; i--)
			{
				BaseDockingObject item = (BaseDockingObject)m_items[i];
				item.ParentObject = this;
				item.FixUpDockingInfo(manager);
				if (item.IsEmpty)
				{
					m_items.RemoveAt(i);
				}
			}
		}

		public Point GetDragBounds(object receiver)
		{
			int index = m_splitters.IndexOf(receiver);
			ArrayList visible = VisibleItems;
			DockingSite site = Site;
			if (index < 0 || index + 1 >= visible.Count || site == null)
			{
				return new Point(1, 0);
			}
			Rectangle before = site.RectangleToScreen(((BaseDockingObject)visible[index]).Bounds);
			Rectangle after = site.RectangleToScreen(((BaseDockingObject)visible[index + 1]).Bounds);
			if (m_vertical)
			{
				return new Point(before.Top + MinimumItemSize, after.Bottom - MinimumItemSize - SplitterControl.SplitterSize);
			}
			return new Point(before.Left + MinimumItemSize, after.Right - MinimumItemSize - SplitterControl.SplitterSize);
		}

		private void OnSplitterMoved(object sender, SplitterControlMovedEventArgs e)
		{
			int index = m_splitters.IndexOf(sender);
			ArrayList visible = VisibleItems;
			if (index < 0 || index + 1 >= visible.Count)
			{
				return;
			}
			BaseDockingObject before = (BaseDockingObject)visible[index];
			BaseDockingObject after = (BaseDockingObject)visible[index + 1];
			int sizeBefore = (m_vertical ? before.Height : before.Width) + e.Value;
			int sizeAfter = (m_vertical ? after.Height : after.Width) - e.Value;
			if (sizeBefore < 0 || sizeAfter < 0 || sizeBefore + sizeAfter <= 0)
			{
				return;
			}
			double share = before.Percent + after.Percent;
			before.Percent = share * sizeBefore / (sizeBefore + sizeAfter);
			after.Percent = share - before.Percent;
			Resize(Bounds);
			CommitBounds();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				for (int i = 0; i < m_splitters.Count; i++)
				{
					((SplitterControl)m_splitters[i]).Dispose();
				}
				m_splitters.Clear();
				for (int i = 0; i < m_items.Count; i++)
				{
					((BaseDockingObject)m_items[i]).Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// A place of one docking pane in a DockingTable.
	/// </summary>
	[Serializable]
	public class DockingCell : BaseDockingObject
	{
		private DockingPane m_pane;

		public DockingCell(BaseDockingObject parent, DockingPane pane) : base(parent)
		{
			m_pane = pane;
		}

		protected DockingCell(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			m_pane = info.GetValue("Pane", typeof(DockingPane)) as DockingPane;
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("Pane", m_pane, typeof(DockingPane));
		}

		public DockingPane Pane
		{
			get { return m_pane; }
			set { m_pane = value; }
		}

		/// <summary>
		/// Gets the table the cell is in.
		/// </summary>
		public DockingTable Table
		{
			get { return ParentObject as DockingTable; }
		}

		public override bool Visible
		{
			get { return m_pane != null && !m_pane.IsDisposed; }
		}

		public override bool IsEmpty
		{
			get { return m_pane == null; }
		}

		public override Control Parent
		{
			get { return m_pane == null ? null : m_pane.Parent; }
			set
			{
				if (m_pane != null)
				{
					m_pane.Parent = value;
				}
			}
		}

		public override bool Equals(Control value)
		{
			return value != null && value == m_pane;
		}

		public override void Resize(Rectangle rectNew)
		{
			InitBounds(rectNew);
		}

		public override void CommitBounds()
		{
			if (m_pane == null || m_pane.IsDisposed)
			{
				return;
			}
			DockingTable table = Table;
			DockingSite site = table == null ? null : table.Site;
			if (site != null && m_pane.Parent != site)
			{
				m_pane.Parent = site;
			}
			m_pane.Dock = DockStyle.None;
			m_pane.Bounds = Bounds;
			if (!m_pane.Visible)
			{
				m_pane.Visible = true;
			}
		}

		public override void GetBarsAndSplitters(ArrayList lstBars, ArrayList lstSplitters, int startCell, int endCell)
		{
			if (lstBars != null && m_pane != null)
			{
				lstBars.Add(m_pane);
			}
		}

		public override void FixUpDockingInfo(DockManager manager)
		{
			DockingPane saved = m_pane;
			m_pane = manager.RestorePane(saved);
			if (saved != null && saved != m_pane)
			{
				saved.Dispose();
			}
		}
	}

	/// <summary>
	/// The control docked panes are placed on: at an edge of the form (with a splitter on its
	/// inner side that sets its width or height) or filling a floating MiniFrame.
	/// </summary>
	[ToolboxItem(false)]
	public class DockingSite : Panel, IResizeTarget
	{
		/// <summary>
		/// Smallest width or height a site is dragged down to.
		/// </summary>
		public static int MinimumThickness = 30;

		private readonly DockManager m_manager;
		private readonly DockEdge m_edge;
		private DockingTable m_root;
		private readonly SplitterControl m_splitter;

		public DockingSite(DockManager manager, DockEdge edge)
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.DoubleBuffer, true);
			m_manager = manager;
			m_edge = edge;
			Dock = edge == DockEdge.None ? DockStyle.Fill : GlobalUtils.DockStyleFromDockEdge(edge);
			Root = new DockingTable(null, edge != DockEdge.Top && edge != DockEdge.Bottom);
			if (edge != DockEdge.None)
			{
				m_splitter = new SplitterControl();
				m_splitter.Initialize(IsHorizontal, this);
				m_splitter.Dock = Dock;
				m_splitter.SetDockEdge(edge);
				m_splitter.SplitterMoved += new SplitterControlMovedEventHandler(OnSplitterMoved);
			}
		}

		public DockManager Manager
		{
			get { return m_manager; }
		}

		public DockEdge Edge
		{
			get { return m_edge; }
		}

		/// <summary>
		/// Gets whether the site lies along the top or bottom edge.
		/// </summary>
		public bool IsHorizontal
		{
			get { return m_edge == DockEdge.Top || m_edge == DockEdge.Bottom; }
		}

		/// <summary>
		/// Gets the splitter on the inner side of an edge site (null for a floating site).
		/// </summary>
		public SplitterControl Splitter
		{
			get { return m_splitter; }
		}

		/// <summary>
		/// Gets or sets the table of the site's panes.
		/// </summary>
		public DockingTable Root
		{
			get { return m_root; }
			set
			{
				if (m_root != null && m_root != value)
				{
					m_root.Site = null;
				}
				m_root = value;
				if (value != null)
				{
					value.ParentObject = null;
					value.Site = this;
				}
			}
		}

		/// <summary>
		/// Gets or sets the width (left/right sites) or height (top/bottom sites).
		/// </summary>
		public int Thickness
		{
			get { return IsHorizontal ? Height : Width; }
			set
			{
				if (IsHorizontal)
				{
					Height = value;
				}
				else
				{
					Width = value;
				}
			}
		}

		/// <summary>
		/// Gets whether no pane is shown on the site.
		/// </summary>
		public bool IsEmpty
		{
			get { return m_root == null || m_root.NumberOfVisibleObjects() == 0; }
		}

		/// <summary>
		/// Gets the panes of the site.
		/// </summary>
		public ArrayList Panes
		{
			get
			{
				ArrayList panes = new ArrayList();
				if (m_root != null)
				{
					m_root.GetBarsAndSplitters(panes, null, 0, -1);
				}
				return panes;
			}
		}

		/// <summary>
		/// Lays the panes out again.
		/// </summary>
		public void AdjustLayout()
		{
			if (m_root == null || IsDisposed)
			{
				return;
			}
			m_root.Normalize();
			m_root.Resize(ClientRectangle);
			m_root.CommitBounds();
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			AdjustLayout();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.FillRectangle(VisualManager.GetInstance().VisualData.BrushBarFace, ClientRectangle);
		}

		public Point GetDragBounds(object receiver)
		{
			if (m_splitter == null || receiver != m_splitter || Parent == null)
			{
				return new Point(1, 0);
			}
			Rectangle site = Parent.RectangleToScreen(Bounds);
			Rectangle inner = Parent.RectangleToScreen(m_manager.InnerDockingBounds);
			int room = IsHorizontal ? inner.Height : inner.Width;
			int s = SplitterControl.SplitterSize;
			switch (m_edge)
			{
				case DockEdge.Left:
					return new Point(site.Left + MinimumThickness, site.Right + room - MinimumThickness);
				case DockEdge.Right:
					return new Point(site.Left - s - room + MinimumThickness, site.Right - s - MinimumThickness);
				case DockEdge.Top:
					return new Point(site.Top + MinimumThickness, site.Bottom + room - MinimumThickness);
				default:
					return new Point(site.Top - s - room + MinimumThickness, site.Bottom - s - MinimumThickness);
			}
		}

		private void OnSplitterMoved(object sender, SplitterControlMovedEventArgs e)
		{
			switch (m_edge)
			{
				case DockEdge.Left:
				case DockEdge.Top:
					Thickness = Math.Max(MinimumThickness, Thickness + e.Value);
					break;
				default:
					Thickness = Math.Max(MinimumThickness, Thickness - e.Value);
					break;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_splitter != null)
				{
					m_splitter.SplitterMoved -= new SplitterControlMovedEventHandler(OnSplitterMoved);
					m_splitter.Dispose();
				}
				if (m_root != null)
				{
					// The panes stay alive: they belong to the manager.
					ArrayList panes = Panes;
					for (int i = 0; i < panes.Count; i++)
					{
						Control pane = (Control)panes[i];
						if (pane.Parent == this)
						{
							Controls.Remove(pane);
						}
					}
					m_root.Dispose();
					m_root = null;
				}
			}
			base.Dispose(disposing);
		}
	}
}
