using System;
using System.Collections;
using System.ComponentModel;
using System.Data;

namespace FenvaVo.Controls.Grid
{
	/// <summary>
	/// A row of a GridData: its data items (one per column data index) and its layout state.
	/// </summary>
	public class GridDataRow : INotifyPropertyChanged, IComparable, IDisposable
	{
		private readonly GridDataItemCollection m_items;
		private DataRow m_dataBoundRow;
		private bool m_visible = true;
		private bool m_filtered;
		private bool m_isNewRow;
		private bool m_autoFitContent = true;
		private int m_height = -1;
		private int m_contentHeight = -1;
		private object m_previewData;

		public GridDataRow()
		{
			m_items = new GridDataItemCollection(this);
		}

		/// <summary>
		/// A row bound to a DataRow; edits are written back to it by DBGrid.
		/// </summary>
		public GridDataRow(DataRow dataRow) : this()
		{
			m_dataBoundRow = dataRow;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string name)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}

		public GridDataItemCollection ItemCollection
		{
			get { return m_items; }
		}

		/// <summary>
		/// The GridData whose RowCollection or group hierarchy holds the row.
		/// </summary>
		[Browsable(false)]
		public GridData ParentData { get; set; }

		public DataRow DataBoundRow
		{
			get { return m_dataBoundRow; }
			set { m_dataBoundRow = value; }
		}

		public bool AutoExpandItemCollection
		{
			get { return ParentData != null && ParentData.AutoExpandItemCollection; }
		}

		/// <summary>
		/// False when the row was hidden, when a group above it is collapsed, or when it is
		/// filtered out and the data hides filtered rows.
		/// </summary>
		public bool Visible
		{
			get
			{
				if (!m_visible || IsParentCollapsed)
					return false;
				return !(Filtered && (ParentData == null || ParentData.HideFilteredRows));
			}
			set
			{
				if (value != m_visible)
				{
					m_visible = value;
					OnPropertyChanged("Visible");
				}
			}
		}

		/// <summary>
		/// True when the row itself is filtered out, or (multiple filter mode) one of its items is.
		/// </summary>
		public bool Filtered
		{
			get
			{
				if (m_filtered)
					return true;
				for (int i = 0; i < m_items.Count; i++)
				{
					GridDataItem item = m_items[i];
					if (item != null && item.Filtered)
						return true;
				}
				return false;
			}
			set
			{
				if (value != m_filtered)
				{
					m_filtered = value;
					OnPropertyChanged("Filtered");
				}
			}
		}

		/// <summary>
		/// The placeholder row at the end that takes the user's new record.
		/// </summary>
		public bool IsNewRow
		{
			get { return m_isNewRow; }
			set
			{
				if (value != m_isNewRow)
				{
					m_isNewRow = value;
					OnPropertyChanged("IsNewRow");
				}
			}
		}

		/// <summary>
		/// -1 means the grid's default row height.
		/// </summary>
		public int Height
		{
			get { return m_height; }
			set
			{
				if (value != m_height)
				{
					m_height = value;
					OnPropertyChanged("Height");
				}
			}
		}

		public bool AutoFitContent
		{
			get { return m_autoFitContent; }
			set
			{
				if (value != m_autoFitContent)
				{
					m_autoFitContent = value;
					OnPropertyChanged("AutoFitContent");
				}
			}
		}

		/// <summary>
		/// Height the content needs, measured while drawing; -1 until measured.
		/// </summary>
		public int ContentHeight
		{
			get { return m_contentHeight; }
			set
			{
				if (value != m_contentHeight)
				{
					m_contentHeight = value;
					OnPropertyChanged("ContentHeight");
				}
			}
		}

		/// <summary>
		/// Content height found during the current paint, applied to ContentHeight after it.
		/// </summary>
		public int PendingContentHeight { get; set; }

		public object PreviewData
		{
			get { return m_previewData; }
			set
			{
				if (value != m_previewData)
				{
					m_previewData = value;
					OnPropertyChanged("PreviewData");
				}
			}
		}

		public GridDataType DataType { get; set; }
		public bool ReadOnly { get; set; }
		public bool Selected { get; set; }
		public bool EnableRedrawCellContentOnStateChange { get; set; }

		public GroupNode ParentNode { get; set; }
		public int Level { get; set; }
		public int Offset { get; set; }
		public int VisibleIndex { get; set; }

		/// <summary>
		/// Position in the RowCollection when the row was last inserted or removed.
		/// </summary>
		public int IndexOnRemove { get; set; }

		/// <summary>
		/// Data indexes that CompareTo sorts by, set by GridSort before each comparison.
		/// </summary>
		public ArrayList SortIndexes { get; set; }

		public bool IsParentCollapsed
		{
			get
			{
				for (GroupNode node = ParentNode; node != null; node = node.ParentNode)
				{
					if (node.Collapsed)
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Compares the items at SortIndexes, in order; the first difference decides.
		/// </summary>
		public virtual int CompareTo(object obj)
		{
			GridDataRow other = obj as GridDataRow;
			if (other == null || SortIndexes == null)
				return 0;
			for (int i = 0; i < SortIndexes.Count; i++)
			{
				int index = (int)SortIndexes[i];
				int result = SortableItem.CompareData(m_items[index], other.ItemCollection[index]);
				if (result != 0)
					return result;
			}
			return 0;
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
				m_items.Dispose();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>
	/// The rows of a GridData.
	/// </summary>
	public class RowCollection : FenvaVo.Shared.CollectionWithEvents
	{
		private readonly GridData m_data;

		public RowCollection(GridData data)
		{
			m_data = data;
		}

		public new GridDataRow this[int index]
		{
			get { return (GridDataRow)List[index]; }
			set { List[index] = value; }
		}

		/// <summary>
		/// True when the last row is the new-row placeholder.
		/// </summary>
		public bool IsNewRowPresent()
		{
			return Count > 0 && this[Count - 1].IsNewRow;
		}

		protected override void OnInsertComplete(int index, object value)
		{
			GridDataRow row = value as GridDataRow;
			if (row != null)
			{
				row.ParentData = m_data;
				row.IndexOnRemove = index;
			}
			base.OnInsertComplete(index, value);
		}

		protected override void OnRemove(int index, object value)
		{
			GridDataRow row = value as GridDataRow;
			if (row != null)
				row.IndexOnRemove = index;
			base.OnRemove(index, value);
		}
	}

	/// <summary>
	/// A group row: the rows (or subgroups) whose item at DataIndex equals DataItem's value.
	/// </summary>
	public class GroupNode : GridDataRow
	{
		private readonly ArrayList m_children = new ArrayList();
		private bool m_collapsed;

		public GroupNode(int dataIndex, GroupNode parent, int level, GridDataItem dataItem)
		{
			DataIndex = dataIndex;
			ParentNode = parent;
			Level = level;
			DataItem = dataItem;
		}

		public int DataIndex { get; set; }

		/// <summary>
		/// The item whose value the group shares; its row is the first row of the group.
		/// </summary>
		public GridDataItem DataItem { get; set; }

		public ArrayList ChildrenList
		{
			get { return m_children; }
		}

		public bool Collapsed
		{
			get { return m_collapsed; }
			set
			{
				if (value != m_collapsed)
				{
					m_collapsed = value;
					OnPropertyChanged("Collapsed");
				}
			}
		}

		/// <summary>
		/// Sibling groups order by their shared value.
		/// </summary>
		public override int CompareTo(object obj)
		{
			GroupNode other = obj as GroupNode;
			if (other == null)
				return base.CompareTo(obj);
			return SortableItem.CompareData(DataItem, other.DataItem);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				m_children.Clear();
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// A row paired with the item it is sorted or grouped by.
	/// </summary>
	public class SortableItem : IComparable, IDisposable
	{
		public SortableItem(GridDataItem dataItem, GridDataRow row)
		{
			DataItem = dataItem;
			Row = row;
		}

		public GridDataItem DataItem { get; private set; }
		public GridDataRow Row { get; private set; }

		public int CompareTo(object obj)
		{
			SortableItem other = obj as SortableItem;
			return CompareData(DataItem, other != null ? other.DataItem : null);
		}

		/// <summary>
		/// Empty items (null, no data or DBNull) come first; values of one comparable type compare
		/// with CompareTo, others by their text.
		/// </summary>
		public static int CompareData(GridDataItem x, GridDataItem y)
		{
			object a = (x == null || x.IsDBNull) ? null : x.ItemData;
			object b = (y == null || y.IsDBNull) ? null : y.ItemData;
			if (a == null)
				return b == null ? 0 : -1;
			if (b == null)
				return 1;
			if (a.GetType() == b.GetType() && a is IComparable)
				return ((IComparable)a).CompareTo(b);
			return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture);
		}

		public void Dispose()
		{
			DataItem = null;
			Row = null;
		}
	}
}
