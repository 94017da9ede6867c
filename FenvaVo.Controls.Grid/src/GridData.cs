using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Drawing;

namespace FenvaVo.Controls.Grid
{
	#region GridData

	/// <summary>
	/// Stores and manages data to be displayed in one or more Grid controls.
	/// </summary>
	/// <remarks>
	/// NOTE: Before adding items, make sure the Columns for which you want 
	/// to create items are already added to your Grid.
	/// </remarks>
	[ToolboxBitmap(typeof(GridData)), Description("Stores and manages data to be displayed in one or more Grid controls")]
	public class GridData : Component
	{
		#region Member Variables
		private RowCollection m_rows = null;
		private readonly ArrayList m_sortedRows = null;
		private int m_sortedColumnIndex = -1;
		private FenvaVo.Shared.CollectionWithEvents m_groupIndex = null;
		private FenvaVo.Shared.CollectionWithEvents m_groupDataIndexes = null;
		private readonly ArrayList m_rootNodes = null;
		private readonly ArrayList m_visibleRows = null;
		private int m_maxLevel = 0;
		private readonly GridDataRow m_virtualRow = null;
		private bool m_disableAutoFitRowContent = false;
		private EventHandler m_groupCollectionChanged = null;
		private DataItemChangeEventHandler m_itemDataChanged = null;
		private GridCompareElementsEventHandler m_gridCompareElements = null;
		private GridLayoutChangedEventHandler m_gridLayoutChanged = null;
		#endregion

		#region Events

		#region GroupCollectionChanged.
		/// <summary>
		/// Occurs when the data container's group data objects have been changed
		/// </summary>
		public event EventHandler GroupCollectionChanged
		{
			// The accessors are synchronized on the instance, so concurrent subscribe and
			// unsubscribe calls do not lose handlers.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_groupCollectionChanged = (EventHandler)System.Delegate.Combine(this.m_groupCollectionChanged, value);
				GC.KeepAlive(this);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_groupCollectionChanged = (EventHandler)System.Delegate.Remove(this.m_groupCollectionChanged, value);
				GC.KeepAlive(this);
			}
		}

		protected void raise_GroupCollectionChanged(object value0, System.EventArgs value1)
		{
			// The delegate is copied to a local so that a handler removed during the call cannot
			// null it between the check and the invocation.
			EventHandler handler0 = this.m_groupCollectionChanged;
			if (handler0 != null)
			{
				handler0(value0, value1);
			}
		}
		#endregion

		#region ItemDataChanged.
		/// <summary>
		/// Occurs when the underlying data object of a data item is changed
		/// </summary>
		/// <remarks>
		/// This event is raised when:\n
		/// 1. The Value property is changed.\n
		/// 2. The ItemData property is changed.\n
		/// </remarks>
		public event DataItemChangeEventHandler ItemDataChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_itemDataChanged = (DataItemChangeEventHandler)System.Delegate.Combine(this.m_itemDataChanged, value);
				GC.KeepAlive(this);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_itemDataChanged = (DataItemChangeEventHandler)System.Delegate.Remove(this.m_itemDataChanged, value);
				GC.KeepAlive(this);
			}
		}

		protected void raise_ItemDataChanged(object value0, DataItemChangeEventArgs value1)
		{
			DataItemChangeEventHandler handler0 = this.m_itemDataChanged;
			if (handler0 != null)
			{
				handler0(value0, value1);
			}
		}
		#endregion

		#region GridCompareElements.
		/// <summary>
		/// Occurs when a grid need a custom compare element routine
		/// </summary>
		public event GridCompareElementsEventHandler GridCompareElements
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_gridCompareElements = (GridCompareElementsEventHandler)System.Delegate.Combine(this.m_gridCompareElements, value);
				GC.KeepAlive(this);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_gridCompareElements = (GridCompareElementsEventHandler)System.Delegate.Remove(this.m_gridCompareElements, value);
				GC.KeepAlive(this);
			}
		}

		protected void raise_GridCompareElements(object value0, GridCompareElementsEventArgs value1)
		{
			GridCompareElementsEventHandler handler0 = this.m_gridCompareElements;
			if (handler0 != null)
			{
				handler0(value0, value1);
			}
		}
		#endregion

		#region GridLayoutChanged.
		/// <summary>
		/// Occurs when the collapsed status or row visibility change
		/// </summary>
		public event GridLayoutChangedEventHandler GridLayoutChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_gridLayoutChanged = (GridLayoutChangedEventHandler)System.Delegate.Combine(this.m_gridLayoutChanged, value);
				GC.KeepAlive(this);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_gridLayoutChanged = (GridLayoutChangedEventHandler)System.Delegate.Remove(this.m_gridLayoutChanged, value);
				GC.KeepAlive(this);
			}
		}

		protected void raise_GridLayoutChanged(object value0, GridLayoutChangedEventArgs value1)
		{
			GridLayoutChangedEventHandler handler0 = this.m_gridLayoutChanged;
			if (handler0 != null)
			{
				handler0(value0, value1);
			}
		}
		#endregion

		#endregion

		#region Constructors/Destructors

		/// <summary>
		/// Creates an empty container; rows added to RowCollection join the sort cache and groups.
		/// </summary>
		public GridData()
		{
			m_rows = new RowCollection(this);
			m_sortedRows = new ArrayList();
			m_groupIndex = new FenvaVo.Shared.CollectionWithEvents();
			m_groupDataIndexes = new FenvaVo.Shared.CollectionWithEvents();
			m_rootNodes = new ArrayList();
			m_visibleRows = new ArrayList();
			m_virtualRow = new GridDataRow();
			HideFilteredRows = true;
			SingleFilterMode = true;

			m_rows.CollectionChanged += new FenvaVo.Shared.CollectionChangedHandler(this.RowCollectionChanged);
			m_rows.ItemPropertyChanged += new FenvaVo.Shared.PropertyChangedHandler(this.RowPropertyChanged);
			m_groupDataIndexes.CollectionChanged += new FenvaVo.Shared.CollectionChangedHandler(this.GroupDataIndexesCollectionChanged);
		}

		private void destructor()
		{
			this.m_rows.CollectionChanged -= new FenvaVo.Shared.CollectionChangedHandler(this.RowCollectionChanged);
			this.m_rows.ItemPropertyChanged -= new FenvaVo.Shared.PropertyChangedHandler(this.RowPropertyChanged);
			this.Clear();
		}

		/// <summary>
		/// Clears all the data from the container.
		/// </summary>
		public void Clear()
		{
			// Groups and the sort cache are cleared first because they hold references to the rows
			// that are disposed next.
			this.ClearGroups();
			this.ClearSort();
			
			this.m_visibleRows.Clear();
			for (int i = 0; i < m_rows.Count; i++)
			{
				GridDataRow row = m_rows[i];
				if (row != null)
				{
					row.Dispose();
				}
			}

			this.m_rows.Clear();
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Clears the sorted row cache.
		/// </summary>
		public void ClearSort()
		{
			for (int i = 0; i < m_sortedRows.Count; i++)
			{
				IDisposable disposableObj = m_sortedRows[i] as IDisposable;
				if (disposableObj != null)
				{
					disposableObj.Dispose();
				}
			}

			this.m_sortedRows.Clear();
			// A value of -1 stops RowCollectionChanged from maintaining the sort cache for rows
			// added later.
			this.m_sortedColumnIndex = -1;
		}

		/// <summary>
		/// Clears the group data structures.
		/// </summary>
		public void ClearGroups()
		{
			// The reset loop changes row properties. Events are suppressed while it runs and are
			// restored in the finally block even if a Dispose call throws.
			m_rows.DisableEvents = true; ;
			m_groupIndex.DisableEvents = true; ;
			
			try
			{
				for (int i = 0; i < m_groupIndex.Count; i++)
				{
					GroupNode node = m_groupIndex[i] as GroupNode;
					if (node != null)
					{
						node.Dispose();
					}
					else
					{
						// Rows leave grouping at level 0 and visible, so they are not left hidden
						// under a disposed node.
						GridDataRow row = m_groupIndex[i] as GridDataRow;
						row.ParentNode = null;
						row.Level = 0;
						row.Visible = true;
					}
				}
			}
			finally
			{
				m_rows.DisableEvents = false; ;
				m_groupIndex.DisableEvents = false; ;
			}

			m_groupIndex.Clear();
			m_rootNodes.Clear();
			m_groupDataIndexes.Clear();
			// After this, IsGroupMode is false because m_groupDataIndexes is empty.
			m_maxLevel = 0;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets the collection of data rows
		/// </summary>
		[Browsable(false)]
		public RowCollection RowCollection
		{
			get { return m_rows; }
		}

		/// <summary>
		/// Gets the collection of group structures, containing a 
		/// GroupNode-GridDataRow hierarchy
		/// </summary>
		[Browsable(false)]
		public FenvaVo.Shared.CollectionWithEvents GroupIndexCollection
		{
			get { return m_groupIndex; }
		}

		/// <summary>
		/// Gets the collection of data indexes used to build the group structure
		/// </summary>
		[Browsable(false)]
		public FenvaVo.Shared.CollectionWithEvents GroupDataIndexes
		{
			get { return m_groupDataIndexes; }
		}

		/// <summary>
		/// Gets the collection of visible indexes grom m_rows collection or m_groupIndex collection
		/// if the group mode is active.
		/// </summary>
		[Browsable(false)]
		public ArrayList VisibleRows
		{
			get { return this.m_visibleRows; }
		}

		/// <summary>
		/// Gets a collection of root nodes.
		/// </summary>
		[Browsable(false), Description("Gets a collection of root nodes.")]
		public ArrayList RootNodes
		{
			get { return m_rootNodes; }
		}

		/// <summary>
		/// Gets a value that indicates whether the GridData works in group mode.
		/// </summary>
		[Description("Gets a value that indicates whether GridData works in group mode.")]
		public bool IsGroupMode
		{
			get 
			{
				bool retVal = (m_groupDataIndexes.Count > 0);
				GC.KeepAlive(this);
				return retVal;
			}
		}

		/// <summary>
		/// Gets or sets a value that enables or disables "auto for row content" feature
		/// </summary>
		[Description("Gets or sets a value that enables or disables \"auto for row content\" feature. ")]
		[DefaultValue(true)]
		public bool DisableAutoFitRowContent
		{
			get
			{
				return m_disableAutoFitRowContent;
			}
			set
			{
				if (value != m_disableAutoFitRowContent)
				{
					m_disableAutoFitRowContent = value;
					// The property is the inverse of each row's AutoFitContent. Per-row events are
					// suppressed and a single layout change is raised at the end.
					RowCollection.DisableEvents = true;
					for (int i = 0; i < RowCollection.Count; i++)
					{
						RowCollection[i].AutoFitContent = m_disableAutoFitRowContent == false ? true : false;
					}
					RowCollection.DisableEvents = false;
					this.RaiseGridLayoutChanged(null, false, true); 
				}
			}
		}

		/// <summary>
		/// Gets maximal group level.
		/// </summary>
		[Browsable(false), Description("Gets maximal group level.")]
		public int MaxGroupLevel
		{
			get { return m_maxLevel; }
		}

		/// <summary>
		/// Get the number of visible rows.
		/// </summary>
		[Browsable(false), Description("Get the number of visible rows.")]
		public int VisibleRowCount
		{
			get
			{
				if (this.VirtualMode) return this.RowCount;

				// This getter is not a pure read. It rebuilds m_visibleRows and stamps
				// VisibleIndex on every visible row. RowIndexFromOffset,
				// RowIndexFromVisibleRowIndex and GetNextVisibleRowIndex read m_visibleRows only,
				// so this property has to be read after any change to visibility, grouping or
				// sorting and before those methods are called.
				int count = 0;
				m_visibleRows.Clear();
				if (this.IsGroupMode)
				{
					m_visibleRows.Capacity = m_groupIndex.Count;
					for (int i = 0; i < m_groupIndex.Count; i++)
					{
						GridDataRow row = m_groupIndex[i] as GridDataRow;
						if (row.Visible)
						{
							row.VisibleIndex = count;
							m_visibleRows.Add(i);
							count++;
						}
					}

					// The new row is never part of the group hierarchy. It is mapped to the
					// position just past the group index, m_groupIndex.Count, and GetSortedRow and
					// GetRow translate that position back to the last entry of m_rows.
					if (m_rows.IsNewRowPresent())
					{
						GridDataRow row = m_rows[m_rows.Count - 1];
						m_visibleRows.Add(m_groupIndex.Count);
						row.VisibleIndex = count;
						count++;
					}
				}
				else
				{
					m_visibleRows.Capacity = m_rows.Count;
					for (int i = 0; i < m_rows.Count; i++)
					{
						GridDataRow row;
						// Outside group mode the entries are positions in the sorted order when a
						// sort cache exists, and positions in m_rows otherwise.
						if (m_sortedRows.Count > 0 && AccessRealDataOnly == false)
						{
							row = this.GetSortedRow(i);
						}
						else
						{
							row = m_rows[i];
						}

						if (row.Visible)
						{
							row.VisibleIndex = count;
							m_visibleRows.Add(i);
							count++;
						}
					}
				}

				GC.KeepAlive(this);
				return count;
			}
		}

		/// <summary>
		/// Gets or sets a value that indicates whether to hide or show filtered out rows
		/// </summary>
		[Description("Gets or sets a value that indicates whether filtered out rows should be hidden or their height should be set to 0."), DefaultValue(true)]
		public bool HideFilteredRows { get; set; }

		/// <summary>
		/// Gets or sets a value that switches between single and multiple filter modes
		/// </summary>
		[Description("Gets or sets a value that switches between single and multiple filter modes."), DefaultValue(true)]
		public bool SingleFilterMode { get; set; }
        
		/// <summary>
		/// Gets or sets a value that indicates whether to expand GridDataRow.ItemCollection
		/// automatically if some external code tries to access data at an index that
		/// exceeds collection count
		/// </summary>
		[Description("Gets or sets a value that indicates whether to expand GridDataRow.ItemCollection automatically if some external code tries to access data at an index that exceeds collection count."), DefaultValue(false)]
		public bool AutoExpandItemCollection { get; set; }

		/// <summary>
		/// Gets or sets a value that enables or disables custom sort
		/// </summary>
		[Description("Gets or sets a value that enables or disables custom sort."), DefaultValue(false)]
		public bool EnableCustomSort { get; set; }

		/// <summary>
		/// Gets or sets a value that specifies the row count in Virtual Mode
		/// </summary>
		[Description("Gets or sets the number of rows in Virtual Mode.")]
		public int RowCount { get; set; }

		/// <summary>
		/// Gets or sets a value that puts the GridData in Virtual Mode
		/// </summary>
		[Description("Gets or sets a value that puts the GridData in Virtual Mode.")]
		public bool VirtualMode { get; set; }


		/// <summary>
		/// Gets or sets a value that indicates whether the GridData operates the 
		/// real data for sort operations, or creates a sort index 
		/// </summary>
		[Description("Gets or sets a value that indicates whether the GridData operates the real data for sort operations, or creates a sort index."), DefaultValue(false)]
		public bool AccessRealDataOnly { get; set; }

		/// <summary>
		/// Gets a logical value that indicates whether all nodes are collapsed
		/// </summary>
		[Browsable(false)]
		public bool AllTopLevelNodesCollapsed
		{
			get
			{
				for (int i = 0; i < m_rootNodes.Count; i++)
				{
					if (!((GroupNode)(m_rootNodes[i])).Collapsed)
					{
						return false;
					}
				}

				GC.KeepAlive(this);
				return true;
			}
		}
		#endregion

		#region Sort Methods
		/// <summary>
		/// Sorts the rows by the item at dataIndex without moving data: the order goes to the sort
		/// cache that GetSortedRow reads. In group mode the groups and their rows are sorted instead.
		/// The new row stays last.
		/// </summary>
		public void Sort(int dataIndex, bool ascending)
		{
			if (IsGroupMode)
			{
				GroupNode root = new GroupNode(-1, null, -1, null);
				root.ChildrenList.AddRange(m_rootNodes);
				SortGroupNode(root, dataIndex, ascending);
				m_rootNodes.Clear();
				m_rootNodes.AddRange(root.ChildrenList);
				root.ChildrenList.Clear();
				RebuildIndex();
				return;
			}

			ClearSort();
			GridDataRow newRow = null;
			for (int i = 0; i < m_rows.Count; i++)
			{
				GridDataRow row = m_rows[i];
				if (row.IsNewRow)
					newRow = row;
				else
					m_sortedRows.Add(new SortableItem(row.ItemCollection[dataIndex], row));
			}

			using (GridSort gridSort = new GridSort(this, m_sortedRows, ascending))
			{
				gridSort.Sort();
			}

			if (newRow != null)
				m_sortedRows.Add(new SortableItem(null, newRow));
			m_sortedColumnIndex = dataIndex;
		}

		/// <summary>
		/// Sorts the specified group.
		/// </summary>
		/// <param name="node">The group node.</param>
		/// <param name="columnIndex">The column to be sorted with.</param>
		/// <param name="ascending">Ascending or not.</param>
		public void SortGroupNode(GroupNode node, int columnIndex, bool ascending)
		{
			// When the first child is a group keyed on columnIndex, the sibling groups themselves
			// are reordered. When it is a group on another column, the call recurses into each
			// subgroup. Leaf rows are sorted by the column.
			if (node.ChildrenList.Count > 0)
			{
				GroupNode childNode = node.ChildrenList[0] as GroupNode;

				if (childNode != null)
				{
					if (childNode.DataIndex == columnIndex)
					{
						using (GridSort gridSort = new GridSort(this, node.ChildrenList, ascending))
						{
							gridSort.Sort();
						}
					}
					else
					{
						for (int i = 0; i < node.ChildrenList.Count; i++)
						{
							GroupNode childGroup = node.ChildrenList[i] as GroupNode;
							SortGroupNode(childGroup, columnIndex, ascending);
						}
					}
				}
				else
				{
					ArrayList lst = new ArrayList();
					lst.Add(columnIndex);
					using (GridSort gridSort = new GridSort(this, node.ChildrenList, ascending, lst))
					{
						gridSort.Sort();
					}
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Sorts the GridData rows using the specified column as criterium
		/// </summary>
		/// <param name="columnIndex">Starting index in GridDataItemCollection of the column to use for criterium</param>
		/// <param name="ascending">Ascending or descending</param>
		/// <param name="endColumnRangeIndex">The last column to be included in swap</param>
		/// <param name="startIndex">Starting row index</param>
		/// <param name="endIndex">Ending row index</param>
		public void SortData(int columnIndex, bool ascending, int endColumnRangeIndex, int startIndex, int endIndex)
		{
			if (IsGroupMode)
			{
				throw new InvalidOperationException("Can't sort data in Group By mode. Use GridData::Sort instead.");
			}

			// A value of -1 means a default: the whole range for start and end, and only the key
			// column itself for endColumnRangeIndex. A reversed range is swapped and an end past
			// the data is clamped, so start 5 with end 2 sorts rows 2 to 5.
			ArrayList srtRows = new ArrayList();
			if (startIndex == -1)
			{
				startIndex = 0;
			}

			if (endIndex == -1)
			{
				endIndex = m_rows.Count - 1;
			}

			if (endColumnRangeIndex == -1)
			{
				endColumnRangeIndex = columnIndex;
			}

			if (m_rows.Count == 0)
			{
				GC.KeepAlive(this);
				return;
			}

			if (startIndex > endIndex)
			{
				int tmp = startIndex;
				startIndex = endIndex;
				endIndex = tmp;
			}

			if (endIndex >= m_rows.Count)
			{
				endIndex = m_rows.Count - 1;
			}

			srtRows.Capacity = endIndex - startIndex + 1;
			for (int i = startIndex; i <= endIndex; i++)
			{
				GridDataRow row = m_rows[i];
				SortableItem lstItem = new SortableItem(row.ItemCollection[columnIndex], row);
				srtRows.Add(lstItem);
			}

			// Sorted cells are written back into the same row positions. Columns after
			// columnIndex, up to endColumnRangeIndex, are exchanged with the row the sorted cell
			// came from, so those cells move together with it.
			using (GridSort gridSort = new GridSort(this, srtRows, ascending))
			{
				gridSort.Sort();

				for (int i = 0; i < srtRows.Count; i++)
				{
					SortableItem item = (SortableItem)srtRows[i];

					GridDataRow row = m_rows[i + startIndex];
					GridDataItem currData = row.ItemCollection[columnIndex];

					GridDataItem newData = item.DataItem;
					if (newData != null)
					{
						GridDataRow srcRow = newData.Row;
						row.ItemCollection[columnIndex] = item.DataItem;

						// "mirror" operations for the specified column range if needed
						// For example, A1:C1 data range should be treated as a complex structure - a complex number
						if (endColumnRangeIndex > columnIndex && i < srtRows.Count / 2)
						{
							for (int currColIndex = columnIndex + 1; currColIndex <= endColumnRangeIndex; currColIndex++)
							{
								GridDataItem tmpData = row.ItemCollection[currColIndex];
								row.ItemCollection[currColIndex] = srcRow.ItemCollection[currColIndex];
								srcRow.ItemCollection[currColIndex] = tmpData;
							}
						}
					}
						
					if (i + startIndex > endIndex)
					{
						break;
					}
				}

				for (int i = 0; i < srtRows.Count; i++)
				{
					IDisposable disposableItem = srtRows[i] as IDisposable;
					if (disposableItem != null)
					{
						disposableItem.Dispose();
					}
				}
			}
			
			GC.KeepAlive(this);
		}
		#endregion

		#region Access Methods
		/// <summary>
		/// Gets the sorted row.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns></returns>
		public GridDataRow GetSortedRow(int index)
		{
			// The checks run in priority order: virtual mode, then group mode, then real data,
			// then the sort cache. Indexes that are out of range give null rather than an
			// exception.
			if (this.VirtualMode)
			{
				return this.GetVirtualRow(index);
			}
			else if (this.IsGroupMode)
			{
				if (index >= 0 && index < this.m_groupIndex.Count)
				{
					GridDataRow retVal = (GridDataRow)this.m_groupIndex[index];
					GC.KeepAlive(this);
					return retVal;
				}
				else if (index == this.m_groupIndex.Count && this.m_rows.IsNewRowPresent())
				{
					GridDataRow retVal = this.m_rows[this.m_rows.Count - 1];
					GC.KeepAlive(this);
					return retVal;
				}
				else
				{
					GC.KeepAlive(this);
					return null;
				}
			}
			else if (AccessRealDataOnly)
			{
				if (index < m_rows.Count && index >= 0)
				{
					GridDataRow retVal = m_rows[index];
					GC.KeepAlive(this);
					return retVal;
				}
				else
				{
					GC.KeepAlive(this);
					return null;
				}
			}
			else if ((index >= m_sortedRows.Count && m_sortedRows.Count > 0) || index < 0)
			{
				GC.KeepAlive(this);
				return null;
			}
			else
			{
				// With no sort cache, the sorted order is the natural order of m_rows.
				if (m_sortedRows.Count == 0)
				{
					if (index >= m_rows.Count)
					{
						GC.KeepAlive(this);
						return null;
					}

					GridDataRow retVal = m_rows[index];
					GC.KeepAlive(this);
					return retVal;
				}

				SortableItem item = m_sortedRows[index] as SortableItem;
				GC.KeepAlive(this);
				return item.Row;
			}
		}

		/// <summary>
		/// Gets the row.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="column">The column.</param>
		/// <returns></returns>
		public GridDataRow GetRow(int index, GridColumn column)
		{
			if (this.VirtualMode)
			{
				return this.GetVirtualRow(index);
			}
			else if (this.IsGroupMode)
			{
				if (index >= 0 && index < m_groupIndex.Count)
				{
					GridDataRow retVal = (GridDataRow)m_groupIndex[index];
					GC.KeepAlive(this);
					return retVal;
				}
				else if (index == m_groupIndex.Count && m_rows.IsNewRowPresent())
				{
					GridDataRow retVal = m_rows[m_rows.Count - 1];
					GC.KeepAlive(this);
					return retVal;
				}
				else
				{
					GC.KeepAlive(this);
					return null;
				}
			}
			else
			{
				// Unlike GetSortedRow, this clamps the index into range, so any index returns a
				// row when rows exist. A null column returns the unsorted row.
				if (m_rows != null && m_rows.Count > 0)
				{
					if (index >= m_rows.Count)
					{
						index = m_rows.Count - 1;
					}

					if (index < 0)
					{
						index = 0;
					}

					if (AccessRealDataOnly)
					{
						GridDataRow retVal = m_rows[index];
						GC.KeepAlive(this);
						return retVal;
					}
					else
					{
						GridDataRow retVal;
						if (column != null)
						{
							retVal = GetSortedRow(index);
						}
						else
						{
							retVal = m_rows[index];
						}
						GC.KeepAlive(this);
						return retVal;
					}
				}

				GC.KeepAlive(this);
				return null;
			}
		}

		/// <summary>
		/// Gets the virtual row.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns></returns>
		public GridDataRow GetVirtualRow(int index)
		{
			// Every index returns the same shared row instance.
			return this.m_virtualRow;
		}

		/// <summary>
		/// Gets the index of the row.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="needSortedIndex">Index of the need sorted.</param>
		/// <param name="startIndex">Start index.</param>
		/// <param name="endIndex">End index.</param>
		/// <returns></returns>
		public int GetRowIndex(GridDataRow row, bool needSortedIndex, int startIndex, int endIndex)
		{
			if (this.IsGroupMode)
			{
				int visibleCount = 0;
				for (int i = 0; i < this.m_groupIndex.Count; i++)
				{
					GridDataRow data = (GridDataRow)m_groupIndex[i];
					if (m_groupIndex[i] == row)
					{
						return visibleCount;
					}

					if (data.Visible)
					{
						visibleCount++;
					}
				}

				if (this.RowCollection.IsNewRowPresent() && this.RowCollection[this.RowCollection.Count - 1] == row)
				{
					GC.KeepAlive(this);
					return visibleCount;
				}

				return -1;
			}
			else
			{
				if (AccessRealDataOnly)
				{
					int retVal = m_rows.IndexOf(row);
					GC.KeepAlive(this);
					return retVal;
				}
				else if (needSortedIndex)
				{
					if (startIndex < 0)
					{
						startIndex = 0;
					}


					// endIndex is exclusive. A value of -1 or anything past the cache searches to
					// its end.
					if (endIndex == -1 || endIndex >= m_sortedRows.Count)
					{
						endIndex = m_sortedRows.Count;
					}

					if (startIndex > endIndex)
					{
						int tmp = startIndex;
						startIndex = endIndex;
						endIndex = tmp;
					}

					for (int i = startIndex; startIndex < endIndex && i < endIndex; i++)
					{
						if ((m_sortedRows[i] as SortableItem).Row == row)
						{
							GC.KeepAlive(this);
							return i;
						}
					}

					return -1;
				}
				else
				{
					int retVal = m_rows.IndexOf(row);
					GC.KeepAlive(this);
					return retVal;
				}
			}
		}

		/// <summary>
		/// Gets the index of the row.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <param name="needSortedIndex">Index of the need sorted.</param>
		/// <param name="startIndex">Start index.</param>
		/// <param name="endIndex">End index.</param>
		/// <returns></returns>
		public int GetRowIndex(GridDataItem item, bool needSortedIndex, int startIndex, int endIndex)
		{
			if (item == null)
			{
				return -1;
			}

			GridDataRow row = item.Row;
			GC.KeepAlive(this);
			return this.GetRowIndex(row, needSortedIndex, startIndex, endIndex);
		}

		/// <summary>
		/// Gets the index of the row.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <param name="needSortedIndex">Index of the need sorted.</param>
		/// <returns></returns>
		public int GetRowIndex(GridDataItem item, bool needSortedIndex)
		{
			return GetRowIndex(item, needSortedIndex, -1, -1);
		}
		#endregion

		#region Row geometry
		/// <summary>
		/// Gets the row index at the specified visible index and from the specified direction.
		/// </summary>
		/// <param name="visibleIndex">The starting visible index</param>
		/// <param name="pageOffset">The page offset to be searched for</param>
		/// <param name="forward">The direction to search to (forward or backwards)</param>
		/// <param name="defaultRowHeight">The default row height</param>
		/// <returns>The index of the row at r.Offset == pageOffset or -1 if there is no such row</returns>
		public int RowIndexFromOffset(int visibleIndex, int pageOffset, bool forward, int defaultRowHeight)
		{
			// This relies on m_visibleRows being built by VisibleRowCount. It returns 0 when that
			// list is empty.
			if (this.m_visibleRows.Count == 0)
			{
				GC.KeepAlive(this);
				return 0;
			}

			int retVal = 0;
			int i = visibleIndex;
			while (true)
			{
				if (forward)
				{
					if (i >= m_visibleRows.Count)
					{
						break;
					}
				}
				else if (i < 0)
				{
					break;
				}

				// When no row contains the offset, the last index examined is returned.
				retVal = (int)m_visibleRows[i];
				GridDataRow row;
				if (this.IsGroupMode)
				{
					row = this.GetSortedRow(retVal);
				}
				else if (m_sortedRows.Count > 0 && AccessRealDataOnly == false)
				{
					row = this.GetSortedRow(retVal);
				}
				else
				{
					row = m_rows[retVal];
				}

				if (row.Visible)
				{
					int height = GetRowHeight(row, defaultRowHeight);
					if (pageOffset >= row.Offset && pageOffset <= (row.Offset + height))
					{
						break;
					}
				}

				if (forward)
				{
					i++;
				}
				else
				{
					i--;
				}
			}

			GC.KeepAlive(this);
			return retVal;
		}

		/// <summary>
		/// Gets the row index from the visible row index.
		/// </summary>
		/// <param name="visibleIndex">The starting visible index</param>
		/// <returns></returns>
		public int RowIndexFromVisibleRowIndex(int visibleIndex)
		{
			if (m_visibleRows.Count == 0)
			{
				GC.KeepAlive(this);
				return 0;
			}

			if (visibleIndex >= m_visibleRows.Count)
			{
				visibleIndex = m_visibleRows.Count - 1;
			}

			if (visibleIndex < 0)
			{
				visibleIndex = 0;
			}

			int retVal = (int)m_visibleRows[visibleIndex];
			GC.KeepAlive(this);
			return retVal;
		}

		/// <summary>
		/// Gets the next visible row index.
		/// </summary>
		/// <param name="start">The starting visible index</param>
		/// <param name="forward">The direction</param>
		/// <returns>The next visible row index</returns>
		public int GetNextVisibleRowIndex(int start, bool forward)
		{
			if (m_visibleRows.Count == 0)
			{
				GC.KeepAlive(this);
				return 0;
			}

			if (forward)
			{
				start++;
			}
			else
			{
				start--;
			}

			// The result is clamped to the first and last visible rows. For example, with 10
			// visible rows, start 9 going forward stays at the last row.
			if (start < 0)
			{
				start = 0;
			}

			if (start >= m_visibleRows.Count)
			{
				start = m_visibleRows.Count - 1;
			}

			int retVal = (int)m_visibleRows[start];
			GC.KeepAlive(this);
			return retVal;
		}

		/// <summary>
		/// Gets the row height.
		/// It returns 0 if filtered out rows are not to be hidden and the row is filtered out
		/// </summary>
		/// <param name="row">The row</param>
		/// <param name="defaultRowHeight">The default row height</param>
		public int GetRowHeight(GridDataRow row, int defaultRowHeight)
		{
			// A filtered row stays in the layout with zero height when HideFilteredRows is false,
			// so its offset collapses onto the next row.
			if (!this.HideFilteredRows && row != null && row.Filtered)
			{
				GC.KeepAlive(this);
				return 0;
			}
			else
			{
				// Rows with AutoFitContent never come out shorter than the default. A Height of -1
				// means "use the default". For example, with a default of 20, an auto-fit row of
				// height 12 gives 20, an auto-fit row of 30 gives 30, and a non-auto-fit row of 12
				// keeps 12.
				if (row != null && (row.AutoFitContent == false || row.Height >= defaultRowHeight))
				{
					int height = row.Height;
					return height == -1 ? defaultRowHeight : height;
				}
				else
				{
					GC.KeepAlive(this);
					return defaultRowHeight;
				}
			}
		}

		/// <summary>
		/// Gets the total height of all the rows in the container (sum of height of all rows).
		/// </summary>
		/// <param name="defaultRowHeight">The default row height</param>
		/// <returns>The total height of all row</returns>
		public int GetTotalRowHeight(int defaultRowHeight)
		{
			int height = 0;
			if (this.IsGroupMode)
			{
				// Only visible rows count. Group nodes contribute their own row height, and the
				// new row is added once at the end.
				for (int i = 0; i < m_groupIndex.Count; i++)
				{
					GridDataRow item = m_groupIndex[i] as GridDataRow;
					if (item.Visible)
					{
						height += this.GetRowHeight(item, defaultRowHeight);
					}
				}

				if (this.RowCollection.IsNewRowPresent())
				{
					GridDataRow newRow = this.RowCollection[this.RowCollection.Count - 1];
					height += this.GetRowHeight(newRow, defaultRowHeight);
				}
			}
			else
			{
				// The sort order does not change the total, so m_rows is summed directly.
				for (int iter = 0; iter < m_rows.Count; ++iter)
				{
					GridDataRow row = m_rows[iter];
					if (row.Visible)
					{
						height += this.GetRowHeight(row, defaultRowHeight);
					}
				}
			}

			return height;
		}
		#endregion

		#region Group Indexing Methods
		/// <summary>
		/// Creates a group based on the specified column value.
		/// </summary>
		/// <param name="dataIndex">Ther column index.</param>
		/// <param name="ascending">Ascending or descending.</param>
		/// <param name="createIndex">if set to <c>true</c>, creates the group index collection.</param>
		public void CreateGroup(int dataIndex, bool ascending, bool createIndex)
		{
			this.ClearGroups();

			ArrayList lst = new ArrayList();
			for (int iter = 0; iter < m_rows.Count; iter++)
			{
				GridDataRow row = m_rows[iter];
				// The new row is left out of grouping. Lookups place it after the group index.
				if (!row.IsNewRow)
				{
					SortableItem item = new SortableItem(row.ItemCollection[dataIndex], row);
					lst.Add(item);
				}
			}

			GridSort sortData = new GridSort(this, lst, ascending);
			using(GridSort tmpSortData = sortData)
			{
				tmpSortData.Sort();

				SortableItem currItem = null;
				GroupNode currNode = null;

				// The list is sorted, so equal keys are adjacent. Each change of key opens a new
				// root GroupNode. The index is laid out depth-first, with each node followed by
				// its rows. For example, keys A, A, B give [nodeA, r1, r2, nodeB, r3].
				for (int iter = 0; iter < lst.Count; iter++)
				{
					SortableItem item = (SortableItem)lst[iter];
					if (currItem == null || item.CompareTo(currItem) != 0)
					{
						GroupNode node = new GroupNode(dataIndex, null, 0, item.DataItem);
						node.ParentData = this;
						m_rootNodes.Add(node);
						currNode = node;
						currItem = item;
						if (createIndex)
						{
							m_groupIndex.Add(node);
						}
					}

					if (currNode != null)
					{
						currNode.ChildrenList.Add(item.Row);
						if (createIndex)
						{
							m_groupIndex.Add(item.Row);
						}

						item.Row.ParentNode = currNode;
						item.Row.Level = currNode.Level;
					}
				}

				for (int i = 0; i < lst.Count; i++)
				{
					IDisposable disposableItem = lst[i] as IDisposable;
					if (disposableItem != null)
					{
						disposableItem.Dispose();
					}
				}

				m_groupDataIndexes.Add(dataIndex);
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Creates a group based on the specified column value.
		/// </summary>
		/// <param name="dataIndex">Ther column index.</param>
		/// <param name="ascending">Ascending or descending.</param>
		public void CreateGroup(int dataIndex, bool ascending)
		{
			CreateGroup(dataIndex, ascending, true);
		}

		/// <summary>
		/// Adds a serie of groups to this instance.
		/// </summary>
		/// <param name="dataIndexes">The data index collection.</param>
		/// <param name="clearData">if set to <c>true</c>, clears the data.</param>
		public void AddGroups(ArrayList dataIndexes, bool clearData)
		{
			if (clearData)
			{
				ClearGroups();
			}

			// Every level is rebuilt with ascending set to false. Only the last level asks for the
			// index to be written, because each AddGroup call beyond the first clears m_groupIndex
			// and the final pass has to record the complete hierarchy.
			for (int i = 0; i < dataIndexes.Count; i++)
			{
				bool createIndex = false;

				if (i == dataIndexes.Count - 1)
				{
					createIndex = true;
				}

				AddGroup((int)dataIndexes[i], false, createIndex);
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Adds a group to the group index.
		/// </summary>
		/// <param name="dataIndex">Ther column index.</param>
		/// <param name="ascending">Ascending or descending.</param>
		/// <param name="createIndex">if set to <c>true</c>, creates the group index.</param>
		/// <returns>True if the group was added, false otherwise</returns>
		public bool AddGroup(int dataIndex, bool ascending, bool createIndex)
		{
			// 1. Verify if the column is already there. If it is, return false.
			for (int i = 0; i < m_groupDataIndexes.Count; i++)
			{
				// A column already used as a grouping level is rejected, so each data index
				// appears at most once in m_groupDataIndexes.
				if ((int)m_groupDataIndexes[i] == dataIndex)
				{
					return false;
				}
			}

			// 2. If no index has been defined until now, dataIndex should become root node criteria.
			// Call CreateGroup and return true.
			if (m_groupDataIndexes.Count == 0)
			{
				CreateGroup(dataIndex, ascending, createIndex);
				return true;
			}
			else
			{
				// 3. Recursively parse all root nodes and call AddSubNode 
				// for each of them.
				// The evil part - dump all the items in the group index collection then rebuild it.
				// Call AddSubNode for each root node.
				m_groupIndex.Clear();
				// Root nodes are re-added first, and AddSubNode then appends the descendants,
				// which keeps the index in depth-first order.
				for (int iter = 0; iter < m_rootNodes.Count; iter++)
				{
					GroupNode node = (GroupNode)m_rootNodes[iter];
					if (createIndex)
					{
						m_groupIndex.Add(node);
					}

					AddSubNode(node, dataIndex, ascending, createIndex);
				}

				// Add the columnIndex to the m_groupDataIndexes collection.
				m_groupDataIndexes.Add(dataIndex);
				GC.KeepAlive(this);
				return true;
			}
		}

		/// <summary>
		/// Adds a group to the group index.
		/// </summary>
		/// <param name="dataIndex">Ther column index.</param>
		/// <param name="ascending">Ascending or descending.</param>
		/// <returns>True if the group was added, false otherwise</returns>
		public bool AddGroup(int dataIndex, bool ascending)
		{
			return this.AddGroup(dataIndex, ascending, true);
		}

		/// <summary>
		/// Adds a subnode to the node hierarchy.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="dataIndex">Ther column index.</param>
		/// <param name="ascending">Ascending or descending.</param>
		/// <param name="createIndex">if set to <c>true</c>, creates the group index.</param>
		public void AddSubNode(GroupNode node, int dataIndex, bool ascending, bool createIndex)
		{
			ArrayList lst = new ArrayList();
			bool canSort = true;
			for (int i = 0; i < node.ChildrenList.Count; i++)
			{
				GridDataRow row = (GridDataRow)node.ChildrenList[i];
				GroupNode nodeInner = node.ChildrenList[i] as GroupNode;

				// Recursion descends until it reaches nodes whose children are rows. Only those
				// children are split into new subgroups, so nodes that contain groups are never
				// re-sorted.
				if (nodeInner != null)
				{
					if (createIndex)
					{
						this.m_groupIndex.Add(nodeInner);
					}

					AddSubNode(nodeInner, dataIndex, ascending, createIndex);
					canSort = false;
				}
				else
				{
					SortableItem item = new SortableItem(row.ItemCollection[dataIndex], row);
					lst.Add(item);
				}
			}

			if (!canSort)
			{
				GC.KeepAlive(this);
				return;
			}

			GridSort sortData = new GridSort(this, lst, ascending);
			using (GridSort tmpSortData = sortData)
			{
				tmpSortData.Sort();

				SortableItem currItem = null;
				GroupNode currNode = null;
				// The rows are removed as direct children and re-attached under new subnodes one
				// level deeper. m_maxLevel tracks the deepest level created.
				node.ChildrenList.Clear();

				for (int iter = 0; iter < lst.Count; iter++)
				{
					SortableItem item = (SortableItem)lst[iter];
					if (currItem == null || item.CompareTo(currItem) != 0)
					{
						GroupNode nd = new GroupNode(dataIndex, node, node.Level + 1, item.DataItem);
						nd.ParentData = this;
						node.ChildrenList.Add(nd);
						currNode = nd;
						currItem = item;
						if (createIndex)
						{
							m_groupIndex.Add(nd);
						}

						this.m_maxLevel = Math.Max(m_maxLevel, node.Level + 1);
					}

					if (currNode != null)
					{
						currNode.ChildrenList.Add(item.Row);
						if (createIndex)
						{
							m_groupIndex.Add(item.Row);
						}

						item.Row.ParentNode = currNode;
						item.Row.Level = currNode.Level;
					}
				}

				for (int iter = 0; iter < lst.Count; iter++)
				{
					IDisposable disposable = lst[iter] as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Adds a row to a group, which results in a rebuild of the group structure.
		/// </summary>
		/// <param name="row">The grid row.</param>
		public virtual void AddRowToGroup(GridDataRow row)
		{
			if (m_groupDataIndexes.Count == 0)
			{
				GC.KeepAlive(this);
				return;
			}

			// Events are suppressed so that the clear-and-rebuild raises no collection
			// notifications for every intermediate change. The grouping columns are copied first
			// because AddGroups clears the live collection.
			this.m_rows.DisableEvents = true;
			this.m_groupIndex.DisableEvents = true;
			this.m_groupDataIndexes.DisableEvents = true;

			ArrayList oldGroups = new ArrayList();
			// A full rebuild is used rather than an insert, so the row lands in the correct group
			// for every level.
			oldGroups.AddRange(m_groupDataIndexes);
			AddGroups(oldGroups, true);

			this.m_rows.DisableEvents = false;
			this.m_groupIndex.DisableEvents = false;
			this.m_groupDataIndexes.DisableEvents = false;

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Removes a group from the index.
		/// </summary>
		/// <param name="dataIndex">The column index</param>
		/// <returns>True if the group was removed, false otherwise.</returns>
		public bool RemoveGroupByColumn(int dataIndex)
		{
			int index = m_groupDataIndexes.IndexOf(dataIndex);
			if (index == -1)
			{
				GC.KeepAlive(this);
				return false;
			}

			// Otherwise the level is removed and the hierarchy is rebuilt from the remaining
			// columns, in their original order.
			if (index > 0 && m_groupDataIndexes.Count == 1)
			{
				ClearGroups();
				return true;
			}
			else
			{
				m_groupDataIndexes.RemoveAt(index);
				ArrayList newDataIndexes = new ArrayList();
				newDataIndexes.AddRange(m_groupDataIndexes);
				AddGroups(newDataIndexes, true);
				return true;
			}
		}

		/// <summary>
		/// Removes a grid row from a group. Also rebuilds the index if requested.
		/// Creates a single level group which shouldn't pe treated as an actual group.
		/// This method remove the row only from all GridData internalstructures, not from
		/// RowCollection nor from DataTable, if the row was added to the grid using
		/// as an unbound row of by using ItemDataSource property.
		/// </summary>
		/// <param name="row">The grid row.</param>
		/// <param name="rebuildIndex">if set to <c>true</c>, rebuild index.</param>
		public void RemoveRowFromGroup(GridDataRow row, bool rebuildIndex)
		{
			if (row.ParentNode != null)
			{
				GroupNode grNode = row.ParentNode as GroupNode;
				if (grNode != null && grNode.ChildrenList.Contains(row))
				{
					grNode.ChildrenList.Remove(row);
					if (grNode.ChildrenList.Count == 0)
					{
						this.RemoveRowFromGroup(grNode, false);
					}
				}
			}
			else if (m_rootNodes.Contains(row))
			{
				m_rootNodes.Remove(row);
			}

			// The raw position in m_groupIndex is used, not the visible position that GetRowIndex
			// returns in group mode.
			int index = m_groupIndex.IndexOf(row);
			if (index != -1)
			{
				m_groupIndex.RemoveAt(index);
			}

			// Force the index to rebuilt to sync with the new collection types
			if (rebuildIndex)
			{
				this.RebuildIndex();
			}
		}

		/// <summary>
		/// Removes the group node from the GridData's internal structures.
		/// You can control removing the rows belonging to that group node
		/// from the RowCollection or from the DataTable (even DataView) 
		/// by specifying affecting the removeRowsFromRowCollections and markRowsForDelete 
		/// parameters.
		/// If the rows were added from the ItemDataSource (in this case they are not
		/// part of the RowCollection) just pass the needed parameters as if these rows
		/// are not part of the DataTable in the ItemDataSource.
		/// NOTE: REMEMBER THAT IN ORDER TO COMMIT THE DELETE ON THE UNDERLYING
		/// TABLE, YOU NEED TO CALL Update AFTER YOU HAVE REMOVE SOME ROWS,
		/// TO UPDATE THE DATATABLE, FILL OR REFILL THE DataView IN ORDER TO 
		/// SEE THE CHANGES IN THE GRID.
		/// </summary>
		/// <param name="groupNode">The group node.</param>
		/// <param name="removeRowsFromRowCollections">if set to <c>true</c> remove rows from row collections.</param>
		/// <param name="markRowsForDelete">if set to <c>true</c> mark rows for delete.</param>
		public void RemoveGroupNode(GroupNode groupNode, bool removeRowsFromRowCollections, bool markRowsForDelete)
		{
			// Rows are collected before the node is detached, because the detach empties the path
			// back to them.
			ArrayList rows = new ArrayList();
			this.GetRowsInGroup(groupNode, rows, false);

			if (removeRowsFromRowCollections)
			{
				// Row events are off here, so RowCollectionChanged does not also run its own group
				// removal for each row.
				m_rows.DisableEvents = true;

				for (int i = 0; i < rows.Count; i++)
				{
					GridDataRow row = rows[i] as GridDataRow;
					m_rows.Remove(row);
					if (markRowsForDelete && row.DataBoundRow != null)
					{
						row.DataBoundRow.Delete();
					}
				}

				this.m_rows.DisableEvents = false;
			}

			this.RemoveRowFromGroup(groupNode, false);

			this.RebuildIndex();
			this.RaiseGridLayoutChanged(null, false, true);
		}

		/// <summary>
		/// Gets the rows in group.
		/// </summary>
		/// <param name="groupNode">The group node.</param>
		/// <param name="lst">The lst.</param>
		/// <param name="includeGroupNodes">if set to <c>true</c>, includes groups from group nodes.</param>
		public void GetRowsInGroup(GroupNode groupNode, ArrayList lst, bool includeGroupNodes)
		{
			for (int i = 0; i < groupNode.ChildrenList.Count; i++)
			{
				GridDataRow row = groupNode.ChildrenList[i] as GridDataRow;

				GroupNode subGr = row as GroupNode;
				if (subGr != null)
				{
					GetRowsInGroup(subGr, lst, includeGroupNodes);
					if (includeGroupNodes)
					{
						lst.Add(subGr);
					}
				}
				else
				{
					lst.Add(row);
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Rebuilds the group index.
		/// </summary>
		public void RebuildIndex()
		{
			this.m_groupIndex.Clear();
			for (int iter = 0; iter < m_rootNodes.Count; iter++)
			{
				GroupNode node = m_rootNodes[iter] as GroupNode;
				this.m_groupIndex.Add(node);
				RebuildSubNodeIndex(node);
			}
		}

		/// <summary>
		/// Rebuilds the sub node index.
		/// </summary>
		/// <param name="node">The node.</param>
		public void RebuildSubNodeIndex(GroupNode node)
		{
			for (int i = 0; i < node.ChildrenList.Count; i++)
			{
				GroupNode subNode = node.ChildrenList[i] as GroupNode;

				if (subNode != null)
				{
					m_groupIndex.Add(subNode);
					RebuildSubNodeIndex(subNode);
				}
				else
				{
					GridDataRow row = node.ChildrenList[i] as GridDataRow;
					m_groupIndex.Add(row);
					row.ParentNode = node;
					row.Level = node.Level;

					// The node's collapsed flag is taken from its rows. When rows disagree, the
					// last row visited decides.
					node.Collapsed = row.IsParentCollapsed;
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Collapses all nodes
		/// </summary>
		/// <param name="collapse">Collapse or expand</param>
		/// <param name="raiseLayoutChanged">Raise layout changed grid event or not</param>
		public void CollapseAll(bool collapse, bool raiseLayoutChanged)
		{
			for (int iter = 0; iter < m_rootNodes.Count; iter++)
			{
				GroupNode node = (GroupNode)m_rootNodes[iter];
				this.Collapse(node, collapse, true, false);
			}

			if (raiseLayoutChanged)
			{
				// Each node is collapsed without its own notification, so a single layout change
				// covers the whole pass.
				this.OnGridLayoutChanged(new GridLayoutChangedEventArgs(null, false, true));
			}
		}

		/// <summary>
		/// Collapses the specified node.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="collapse">if set to <c>true</c> [collapse].</param>
		/// <param name="withSubNodes">if set to <c>true</c> [with sub nodes].</param>
		/// <param name="raiseLayoutChanged">if set to <c>true</c> [raise layout changed].</param>
		public void Collapse(GroupNode node, bool collapse, bool withSubNodes, bool raiseLayoutChanged)
		{
			node.Collapsed = collapse;
			this.RowCollection.DisableEvents = true;
			this.m_groupIndex.DisableEvents = true;

			for (int i = 0; i < node.ChildrenList.Count; i++)
			{
				GroupNode subnode = node.ChildrenList[i] as GroupNode;

				if (subnode != null)
				{
					// With withSubNodes set, the new state cascades to every descendant. Without
					// it, only subgroups that are themselves expanded are shown or hidden, and
					// collapsed subgroups keep their rows hidden.
					if (withSubNodes)
					{
						this.ShowGroup(subnode, !collapse, true);
					}
					else
					{
						if (collapse)
						{
							if (!subnode.Collapsed)
							{
								this.ShowGroup(subnode, false, false);
							}
						}
						else
						{
							if (!subnode.Collapsed)
							{
								this.ShowGroup(subnode, true, false);
							}
						}
					}
				}
			}

			this.m_groupIndex.DisableEvents = false;
			this.RowCollection.DisableEvents = false;

			if (raiseLayoutChanged)
			{
				this.OnGridLayoutChanged(new GridLayoutChangedEventArgs(null, false, true));
			}
		}

		/// <summary>
		/// Collapses the specified node.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="collapse">if set to <c>true</c>, collapses.</param>
		/// <param name="withSubNodes">if set to <c>true</c>, recurses.</param>
		public void Collapse(GroupNode node, bool collapse, bool withSubNodes)
		{
			this.Collapse(node, collapse, withSubNodes, true);
		}

		/// <summary>
		/// Shows the group node.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="show">if set to <c>true</c>, shows the node.</param>
		/// <param name="changeCollapseStatus">if set to <c>true</c>, automatically change the collapse status.</param>
		public void ShowGroup(GroupNode node, bool show, bool changeCollapseStatus)
		{
			if (changeCollapseStatus)
			{
				node.Collapsed = !show;
			}

			for (int iter = 0; iter < node.ChildrenList.Count; iter++)
			{
				GroupNode subnode = node.ChildrenList[iter] as GroupNode;

				if (subnode != null)
				{
					if (changeCollapseStatus)
					{
						this.ShowGroup(subnode, show, true);
					}
					else
					{
						// When changeCollapseStatus is false, a collapsed subgroup is left
						// untouched. Its state survives when its parent is shown again.
						if (!show)
						{
							if (!subnode.Collapsed)
							{
								this.ShowGroup(subnode, false, false);
							}
						}
						else
						{
							if (!subnode.Collapsed)
							{
								this.ShowGroup(subnode, true, false);
							}
						}
					}
				}
			}
		}
		#endregion

		#region Miscellaneous
		/// <summary>
		/// Gets the row count.
		/// </summary>
		/// <returns></returns>
		public int GetRowCount()
		{
			if (VirtualMode)
			{
				return this.RowCount;
			}

			if (IsGroupMode)
			{
				int extraCount = 0;
				if (this.RowCollection.IsNewRowPresent())
				{
					extraCount = 1;
				}

				// In group mode the count includes group node rows as well as data rows, plus one
				// for the new row.
				int retVal = extraCount + m_groupIndex.Count;
				GC.KeepAlive(this);
				return retVal;
			}
			else
			{
				int retVal = m_rows.Count;
				GC.KeepAlive(this);
				return retVal;
			}
		}

		/// <summary>
		/// Synchronizes GridDataItems and GridColumns. 
		/// </summary>
		/// <param name="dataIndex">The data index.</param>
		/// <param name="add">if set to <c>true</c>, adds.</param>
		public virtual void SyncWithColumns(int dataIndex, bool add)
		{
			// Inserting or removing a cell shifts data indexes, so the groups built on those
			// indexes are dropped first.
			this.ClearGroups();

			for (int i = 0; i < m_rows.Count; i++)
			{
				GridDataRow currRow = m_rows[i];
				if (add)
				{
					currRow.ItemCollection.Insert(dataIndex, new GridDataItem());
				}
				else
				{
					currRow.ItemCollection.RemoveAt(dataIndex);
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Notifies the item data changed.
		/// </summary>
		/// <param name="item">The item.</param>
		public virtual void NotifyItemDataChanged(GridDataItem item)
		{
			DataItemChangeEventArgs e = new DataItemChangeEventArgs(item, item.ItemData, null, item.Row); ;
			this.OnItemDataChanged(e);
		}

		/// <summary>
		/// Uses GridDataItem.CompareData method to compare two data items
		/// </summary>
		/// <param name="obj1">The data object of the first data item to be compared with</param>
		/// <param name="obj2">The data object of the second data item to use for comparison</param>
		/// <param name="result">Used to hold the result of the comparison. It will be 1 if obj2 is greater than obj1, 0 if the are equal, and 2 if the second is lesser than the first</param>
		/// <returns>True if the comparison was done, false otherwise. This is done to allow external code to do the comparison, if the GridData does not want to.</returns>
		public virtual bool CompareElements(object obj1, object obj2, ref int result)
		{
			// A Handled value of false tells the caller that no handler compared the items and
			// that it should compare them itself. Result is meaningful only when Handled is true.
			GridCompareElementsEventArgs e = new GridCompareElementsEventArgs(obj1, obj2); ;
			this.OnGridCompareElements(e);
			result = e.Result;
			bool retVal = e.Handled;
			GC.KeepAlive(this);
			return retVal;
		}

		/// <summary>
		/// Raises the grid layout changed.
		/// </summary>
		/// <param name="grid">The grid.</param>
		/// <param name="refreshOnly">if set to <c>true</c>, will execute recalc of the layout.</param>
		/// <param name="resetRowCachedData">if set to <c>true</c>, Will reset the cached data of the row (used in recalcs and painting).</param>
		public virtual void RaiseGridLayoutChanged(GridControl grid, bool refreshOnly, bool resetRowCachedData)
		{
			OnGridLayoutChanged(new GridLayoutChangedEventArgs(grid, refreshOnly, resetRowCachedData));
		}

		/// <summary>
		/// Raises the GridLayoutChanged event.
		/// </summary>
		/// <param name="e">A GridLayoutChangedEventArgs that contains the event data.</param>
		protected virtual void OnGridLayoutChanged(GridLayoutChangedEventArgs e)
		{
			this.raise_GridLayoutChanged(this, e);
		}

		/// <summary>
		/// Raises the ItemDataChanged event.
		/// </summary>
		/// <param name="e">A DataItemChangeEventArgs that contains the event data.</param>
		protected virtual void OnItemDataChanged(DataItemChangeEventArgs e)
		{
			this.raise_ItemDataChanged(this, e);
		}

		/// <summary>
		/// Raises the GridCompareElements event.
		/// </summary>
		/// <param name="e">A GridCompareElementsEventArgs that contains the event data.</param>
		protected virtual void OnGridCompareElements(GridCompareElementsEventArgs e)
		{
			this.raise_GridCompareElements(this, e);
		}
		#endregion

		#region Event Handlers
		private void GroupDataIndexesCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			this.raise_GroupCollectionChanged(this, new System.EventArgs());
		}

		/// <summary>
		/// Rows the collection changed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.ComponentModel.CollectionChangeEventArgs"/> instance containing the event data.</param>
		private void RowCollectionChanged(object sender, CollectionChangeEventArgs e) 
		{
			GridDataRow row = e.Element as GridDataRow;
			// While a sort column is active, appended rows are added to the end of the sort cache.
			// The new row gets a null key.
			if (e.Action == CollectionChangeAction.Add && m_sortedColumnIndex != -1 && AccessRealDataOnly == false)
			{
				if (row.IsNewRow)
				{
					this.m_sortedRows.Add(new SortableItem(null, row));
				}
				else
				{
					int columnIndex = m_sortedColumnIndex;
					if (columnIndex != -1)
					{
						this.m_sortedRows.Add(new SortableItem(row.ItemCollection[columnIndex], row));
					}
				}
			}

			if (e.Action == CollectionChangeAction.Remove)
			{
				if (m_sortedColumnIndex != -1 && AccessRealDataOnly == false)
				{
					int idx = GetRowIndex(row, true, -1, -1);
					if (idx >= 0 && idx < m_sortedRows.Count)
					{
						m_sortedRows.RemoveAt(idx);
					}
				}

				if (this.IsGroupMode)
				{
					this.RemoveRowFromGroup(row, false);
				}
			}
		}

		/// <summary>
		/// Rows the property changed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
		private void RowPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A row that stops being the new row has to join the groups, because new rows are kept
			// out of grouping.
			if (e.PropertyName == "IsNewRow" && IsGroupMode)
			{
				AddRowToGroup((GridDataRow)sender);
			}
		}
		#endregion

		#region IDisposable.
		/// <summary>
		/// Disposes of the resources (other than memory) used by the Component. 
		/// </summary>
		/// <param name="disposing">
		/// true: Releases all resources owned by the component.
		/// false: Releases only the resources not owned by the component.
		/// </param>
		/// <remarks>
		/// Clears all the data contained in this class, then calls Component.Dispose(bool)
		/// and disposes the virtual row.
		/// </remarks>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.destructor();
				}
				finally
				{
					// The nested finally blocks make sure the virtual row is disposed even if
					// clearing the data or the base Dispose throws.
					try
					{
						base.Dispose(true);
					}
					finally
					{
						this.m_virtualRow.Dispose();
					}
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
		#endregion
	}
	#endregion
}
