using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace FenvaVo.Controls.Grid
{
	/// <summary>
	/// Sorting, grouping, selection, keyboard, editing and printing of GridControl.
	/// </summary>
	public partial class GridControl
	{
		#region Sorting and grouping

		/// <summary>
		/// Sorts the rows by column; the previously sorted column loses its sort mark unless it
		/// groups the rows.
		/// </summary>
		public void Sort(GridColumn column, bool ascending)
		{
			if (column == null || GridControlData == null)
				return;
			ExitEditMode();
			if (m_sortedColumn != null && m_sortedColumn != column && !m_groupColumns.Contains(m_sortedColumn))
				m_sortedColumn.ClearSortStatus();
			m_sortedColumn = column;
			column.SetSortStatus(ascending);
			GridControlData.Sort(column.DataIndex, ascending);
			AdjustLayout();
			Invalidate();
		}

		public bool AddGroupByColumn(GridColumn column, bool adjustLayout)
		{
			return InsertGroupByColumn(column, null, adjustLayout);
		}

		/// <summary>
		/// Groups the rows by column as well, placing it before beforeColumn among the grouping
		/// columns (last when null). The groups follow the column's sort direction; an unsorted
		/// column is sorted ascending. False when the column cannot group or already does.
		/// </summary>
		public bool InsertGroupByColumn(GridColumn column, GridColumn beforeColumn, bool adjustLayout)
		{
			if (column == null || !column.CanGroupBy || m_groupColumns.Contains(column) || GridControlData == null)
				return false;
			ExitEditMode();
			int position = beforeColumn != null ? m_groupColumns.IndexOf(beforeColumn) : -1;
			if (position < 0)
				position = m_groupColumns.Count;
			m_groupColumns.Insert(position, column);
			column.SetSortStatus(!column.Sorted || column.SortedAZ);
			RebuildGroups(adjustLayout);
			return true;
		}

		public bool RemoveGroupByColumn(GridColumn column, bool adjustLayout)
		{
			if (column == null || !m_groupColumns.Contains(column))
				return false;
			ExitEditMode();
			m_groupColumns.Remove(column);
			if (column != m_sortedColumn)
				column.ClearSortStatus();
			RebuildGroups(adjustLayout);
			return true;
		}

		private void RebuildGroups(bool adjustLayout)
		{
			GridControlData.ClearGroups();
			for (int i = 0; i < m_groupColumns.Count; i++)
			{
				GridColumn column = (GridColumn)m_groupColumns[i];
				GridControlData.AddGroup(column.DataIndex, column.SortedAZ, true);
			}
			if (m_sortedColumn != null)
				GridControlData.Sort(m_sortedColumn.DataIndex, m_sortedColumn.SortedAZ);
			ClearSelection();
			m_rowIndex = 0;
			m_focusedItemLocation = new Point(-1, -1);
			m_groupItemHeight = -1;
			ResetTotalRowHeight();
			ResetRowPageCount();
			ResetTotalVisibleRowCount();
			if (adjustLayout)
			{
				AdjustLayout();
				Invalidate();
			}
		}

		#endregion

		#region Rows

		/// <summary>
		/// Appends the new-row placeholder unless the rows already end with one.
		/// </summary>
		public void AddNewRow()
		{
			if (GridControlData == null || GridControlData.RowCollection.IsNewRowPresent())
				return;
			GridDataRow row = new GridDataRow();
			row.IsNewRow = true;
			GridControlData.RowCollection.Add(row);
		}

		#endregion

		#region Selection

		public void ClearSelection()
		{
			for (int i = 0; i < m_selectionRanges.Count; i++)
				(m_selectionRanges[i] as IDisposable)?.Dispose();
			m_selectionRanges.Clear();
			CurrentSelection = null;
		}

		public void SelectAll()
		{
			if (GridControlData == null || m_columns.Count == 0)
				return;
			bool enabled = m_enableSelectionChangedEvent;
			m_enableSelectionChangedEvent = false;
			ClearSelection();
			GridSelectionRange range = new GridSelectionRange(this);
			range.Start = new Point(0, 0);
			range.End = new Point(m_columns.Count - 1, Math.Max(0, GridControlData.GetRowCount() - 1));
			CurrentSelection = range;
			m_enableSelectionChangedEvent = enabled;
			OnSelectionChanged(EventArgs.Empty);
			Refresh();
		}

		/// <summary>
		/// True when an equal range is among the saved selection ranges.
		/// </summary>
		public bool IsRangeSelected(GridSelectionRange range)
		{
			for (int i = 0; i < m_selectionRanges.Count; i++)
			{
				if (GridSelectionRange.Compare((GridSelectionRange)m_selectionRanges[i], range) == 0)
					return true;
			}
			return false;
		}

		/// <summary>
		/// The corner cells of range; a column range spans every row, a row range every column.
		/// </summary>
		public void SelectionRangeToPoints(GridSelectionRange range, ref Point start, ref Point end)
		{
			start = range.StartN;
			end = range.EndN;
			if (range.IsColumnRange)
			{
				start.Y = 0;
				end.Y = GridControlData.GetRowCount() - 1;
			}
			else if (range.IsRowRange)
			{
				start.X = 0;
				end.X = m_columns.Count - 1;
			}
		}

		public bool IsMergedCellInRange(GridSelectionRange range, GridDataItem item)
		{
			if (range == null || item == null || range.IsEmpty)
				return false;
			Point start = Point.Empty, end = Point.Empty;
			SelectionRangeToPoints(range, ref start, ref end);
			Rectangle rect = new Rectangle(start.X, start.Y, end.X - start.X + 1, end.Y - start.Y + 1);
			return rect.IntersectsWith(item.CellMergeInfo.ToRectangle());
		}

		public void RaiseSelectionChangedEvent(GridSelectionRange range)
		{
			if (range != null && (range == m_currentSelection || m_selectionRanges.Contains(range)))
				OnSelectionChanged(EventArgs.Empty);
		}

		#endregion

		#region Keyboard

		/// <summary>
		/// Handles a navigation or editing key; shift extends the selection. True when handled.
		/// </summary>
		public bool ProcessKey(Keys key, bool shift, bool redraw)
		{
			if (GridControlData == null || GridControlData.GetRowCount() == 0 || GetNextVisibleColumnIndex(-1, true) == -1)
				return false;

			Point focus = FocusedItemLocation;
			if (focus.X < 0 || focus.Y < 0 || focus.X >= m_columns.Count || focus.Y >= GridControlData.GetRowCount())
				focus = new Point(GetNextVisibleColumnIndex(-1, true), FirstVisibleRowIndex());
			Point from = (shift && CurrentSelection != null && !SingleRowSelection) ? CurrentSelection.End : focus;

			switch (key & Keys.KeyCode)
			{
				case Keys.Up:
					return MoveFocus(new Point(from.X, NextVisibleRowIndex(from.Y, false, 1)), shift, redraw);
				case Keys.Down:
					return MoveFocus(new Point(from.X, NextVisibleRowIndex(from.Y, true, 1)), shift, redraw);
				case Keys.PageUp:
					return MoveFocus(new Point(from.X, NextVisibleRowIndex(from.Y, false, PageRows(from.Y, false))), shift, redraw);
				case Keys.PageDown:
					return MoveFocus(new Point(from.X, NextVisibleRowIndex(from.Y, true, PageRows(from.Y, true))), shift, redraw);
				case Keys.Left:
					return MoveFocus(new Point(GetNextVisibleColumnIndex(from.X, false), from.Y), shift, redraw);
				case Keys.Right:
					return MoveFocus(new Point(GetNextVisibleColumnIndex(from.X, true), from.Y), shift, redraw);
				case Keys.Tab:
					return MoveFocus(new Point(GetNextVisibleColumnIndex(focus.X, !shift), focus.Y), false, redraw);
				case Keys.Home:
					return MoveFocus(new Point(GetNextVisibleColumnIndex(-1, true), from.Y), shift, redraw);
				case Keys.End:
					return MoveFocus(new Point(GetNextVisibleColumnIndex(m_columns.Count, false), from.Y), shift, redraw);
				case Keys.F2:
					return BeginEditFocusedCell();
				case Keys.Enter:
					switch (EnterHandlerType)
					{
						case EnterKeyHandlerType.BeginEdit:
							return BeginEditFocusedCell();
						case EnterKeyHandlerType.MoveSelectionRight:
							return MoveFocus(new Point(GetNextVisibleColumnIndex(focus.X, true), focus.Y), false, redraw);
						case EnterKeyHandlerType.MoveSelectionDown:
							// Enter goes to the next row shown that holds data, past any group rows;
							// with none below, the focus stays.
							int next = NextVisibleRowIndex(focus.Y, true, 1);
							while (next != focus.Y && GridControlData.GetRow(next, m_sortedColumn) is GroupNode)
							{
								int after = NextVisibleRowIndex(next, true, 1);
								next = after == next ? focus.Y : after;
							}
							return MoveFocus(new Point(focus.X, next), false, redraw);
					}
					return false;
				case Keys.Delete:
					switch (DeleteHandlerType)
					{
						case DeleteKeyHandlerType.BeginEdit:
							return BeginEditFocusedCell();
						case DeleteKeyHandlerType.ClearData:
							ClearSelectedData(true);
							Refresh();
							return true;
						case DeleteKeyHandlerType.DeleteRow:
							DeleteSelectedRows(true, true);
							Refresh();
							return true;
					}
					return false;
			}
			return false;
		}

		private int FirstVisibleRowIndex()
		{
			if (IsVirtualMode)
				return 0;
			if (GridControlData.VisibleRowCount == 0)
				return 0;
			return GridControlData.RowIndexFromVisibleRowIndex(0);
		}

		/// <summary>
		/// The rows a page key moves from rowIndex: as many as fit in the grid area with it, by their own
		/// heights (group rows are taller), so rowIndex stays in view; virtual mode counts DefaultRowHeight rows.
		/// </summary>
		private int PageRows(int rowIndex, bool forward)
		{
			if (IsVirtualMode)
				return Math.Max(1, m_rectGridArea.Height / Math.Max(1, DefaultRowHeight) - 1);
			if (!forward)
				return Math.Max(1, RowVisibleIndex(rowIndex) - RowVisibleIndex(FirstRowFitting(rowIndex)));
			// The last row on a page from rowIndex, or the one before it when it shows only in part.
			int last = rowIndex, lastColumn = m_columnIndex;
			GetLastRowAndColumnOnPage(ref last, ref lastColumn);
			if (RowVisibleIndex(FirstRowFitting(last)) > RowVisibleIndex(rowIndex))
				last = NextVisibleRowIndex(last, false, 1);
			return Math.Max(1, RowVisibleIndex(last) - RowVisibleIndex(rowIndex));
		}

		/// <summary>
		/// The row index count visible rows after (or before) rowIndex, stopping at the ends.
		/// </summary>
		private int NextVisibleRowIndex(int rowIndex, bool forward, int count)
		{
			if (IsVirtualMode)
				return Math.Max(0, Math.Min(GridControlData.RowCount - 1, rowIndex + (forward ? count : -count)));
			int visibleCount = GridControlData.VisibleRowCount;
			if (visibleCount == 0)
				return rowIndex;
			GridDataRow row = GridControlData.GetRow(rowIndex, m_sortedColumn);
			int visibleIndex = (row != null && row.Visible) ? row.VisibleIndex : 0;
			visibleIndex = Math.Max(0, Math.Min(visibleCount - 1, visibleIndex + (forward ? count : -count)));
			return GridControlData.RowIndexFromVisibleRowIndex(visibleIndex);
		}

		private bool MoveFocus(Point location, bool shift, bool redraw)
		{
			if (m_editedCell != null && !OnEndEdit(m_editedCell))
				return true;
			if (shift && CurrentSelection != null && !SingleRowSelection && SelectionType != GridSelectionType.None)
			{
				CurrentSelection.End = location;
			}
			else
			{
				GridDataRow row = GridControlData.GetRow(location.Y, m_sortedColumn);
				GridColumn column = location.X >= 0 && location.X < m_columns.Count ? m_columns[location.X] : null;
				GridDataItem item = (row != null && column != null) ? row.ItemCollection[column.DataIndex] : null;
				if (SelectionType == GridSelectionType.None)
					FocusedItemLocation = location;
				else
					SetFocusedItem(location, item, true, false);
			}
			EnsureVisible(location);
			if (redraw)
				Refresh();
			return true;
		}

		/// <summary>
		/// Gets the first row from which the rows down to rowIndex, by their own heights, fit in the
		/// grid area (rowIndex itself when it alone does not).
		/// </summary>
		private int FirstRowFitting(int rowIndex)
		{
			int height = GetRowHeight(rowIndex);
			int top = rowIndex;
			while (true)
			{
				int previous = NextVisibleRowIndex(top, false, 1);
				if (previous == top)
					break;
				int h = GetRowHeight(previous);
				if (height + h > m_rectGridArea.Height)
					break;
				height += h;
				top = previous;
			}
			return top;
		}

		/// <summary>
		/// Scrolls so that the cell at location shows in the grid area.
		/// </summary>
		public void EnsureVisible(Point location)
		{
			if (GridControlData == null)
				return;
			int lastRow = m_rowIndex, lastColumn = m_columnIndex;
			GetLastRowAndColumnOnPage(ref lastRow, ref lastColumn);
			bool changed = false;

			GridDataRow row = GridControlData.GetRow(location.Y, m_sortedColumn);
			if (row != null && row.Visible)
			{
				int first = RowVisibleIndex(m_rowIndex);
				if (IsVirtualMode ? location.Y < m_rowIndex : row.VisibleIndex < first)
				{
					m_rowIndex = location.Y;
					changed = true;
				}
				else if (location.Y != m_rowIndex && (IsVirtualMode ? location.Y >= lastRow : row.VisibleIndex >= RowVisibleIndex(lastRow)))
				{
					// The target becomes the last row that fits completely.
					m_rowIndex = FirstRowFitting(location.Y);
					changed = true;
				}
			}

			if (location.X >= 0 && location.X < m_columns.Count)
			{
				if (location.X < m_columnIndex)
				{
					m_columnIndex = location.X;
					changed = true;
				}
				else if (location.X > m_columnIndex && location.X >= lastColumn)
				{
					int width = m_columns[location.X].Width;
					int left = location.X;
					while (true)
					{
						int previous = GetNextVisibleColumnIndex(left, false);
						if (previous == left || width + m_columns[previous].Width > m_rectGridArea.Width)
							break;
						width += m_columns[previous].Width;
						left = previous;
					}
					m_columnIndex = left;
					changed = true;
				}
			}

			if (changed)
				AdjustLayout(false, false, true, true);
		}

		/// <summary>
		/// While a cell is edited, Enter commits the edit (and moves as EnterHandlerType says)
		/// and Escape drops it.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (m_editedCell != null)
			{
				if (keyData == Keys.Enter)
				{
					Cell cell = m_editedCell;
					if (OnEndEdit(cell))
					{
						Focus();
						if (EnterHandlerType == EnterKeyHandlerType.MoveSelectionDown || EnterHandlerType == EnterKeyHandlerType.MoveSelectionRight)
							ProcessKey(Keys.Enter, false, true);
						else
							Refresh();
					}
					return true;
				}
				if (keyData == Keys.Escape)
				{
					ExitEditMode();
					Refresh();
					return true;
				}
			}
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Enter from an editor that takes the key itself, handled as ProcessDialogKey handles it.
		/// </summary>
		internal bool ProcessEditorEnter()
		{
			return ProcessDialogKey(Keys.Enter);
		}

		#endregion

		#region Editing

		private bool BeginEditFocusedCell()
		{
			if (BeginEditType == BeginEditType.ReadOnly)
				return false;
			EnsureVisible(FocusedItemLocation);
			for (int i = 0; i < m_cells.Count; i++)
			{
				Cell cell = (Cell)m_cells[i];
				if (cell.ColumnIndex == FocusedItemLocation.X && cell.RowIndex == FocusedItemLocation.Y)
					return OnBeginEdit(cell);
			}
			return false;
		}

		/// <summary>
		/// Commits the edit of cell (a toggle for cells that edit without an editor).
		/// </summary>
		public void EndEditCell(Cell cell)
		{
			if (OnEndEdit(cell))
				Refresh();
		}

		/// <summary>
		/// Closes the editor without storing its value.
		/// </summary>
		public void ExitEditMode()
		{
			m_beginEditTimer.Enabled = false;
			m_cellToEditWithDelay = null;
			Cell cell = m_editedCell;
			if (cell == null)
				return;
			m_editedCell = null;
			bool hadFocus = cell.EditControl != null && cell.EditControl.ContainsFocus;
			cell.OnEndEdit();
			OnCellEndEdit(new GridEditCellEventArgs(cell));
			if (hadFocus)
				Focus();
		}

		/// <summary>
		/// Stores edited data in item: text of a standard cell is converted to the item's (or
		/// bound column's) type, other data is stored as is. The data's owner is notified, and an
		/// edited new row becomes a real row.
		/// </summary>
		public bool UpdateDataItem(GridDataItem item, object data, GridColumn column)
		{
			if (item == null)
				return false;
			GridDataRow row = item.Row;
			GridDataType type = item.DataType;
			if (type == GridDataType.NotSet && row != null)
				type = row.DataType;
			if (type == GridDataType.NotSet && column != null)
				type = column.DataType;

			string text = data as string;
			if (text == null || (type != GridDataType.NotSet && type != GridDataType.Standard) || column == null ||
				!item.SetDataFromString(text, column))
				item.ItemData = data;

			if (row != null && row.IsNewRow && AllowUserToAddRows && item.ItemData != null && item.ItemData.ToString().Length > 0)
			{
				row.IsNewRow = false;
				OnUserAddedRow(new GridRowEventArgs(row));
				AddNewRow();
			}
			return true;
		}

		private void BeginEditTimerTick(object sender, EventArgs e)
		{
			m_beginEditTimer.Enabled = false;
			Cell cell = m_cellToEditWithDelay;
			m_cellToEditWithDelay = null;
			Point mouse = Control.MousePosition;
			if (cell != null && m_cells.Contains(cell) &&
				Math.Abs(mouse.X - m_editHotPoint.X) <= SystemInformation.DragSize.Width &&
				Math.Abs(mouse.Y - m_editHotPoint.Y) <= SystemInformation.DragSize.Height)
				OnBeginEdit(cell);
		}

		#endregion

		#region Mouse helpers

		public bool RaiseMouseDownEvent(Cell cell, MouseEventArgs e, ref MouseOverContentFlag flag)
		{
			return RaiseCellMouseEvent(OnCellMouseDown, cell, e, ref flag);
		}

		public bool RaiseMouseUpEvent(Cell cell, MouseEventArgs e, ref MouseOverContentFlag flag)
		{
			return RaiseCellMouseEvent(OnCellMouseUp, cell, e, ref flag);
		}

		public bool RaiseMouseMoveEvent(Cell cell, MouseEventArgs e, ref MouseOverContentFlag flag)
		{
			return RaiseCellMouseEvent(OnCellMouseMove, cell, e, ref flag);
		}

		public bool RaiseMouseDoubleClickEvent(Cell cell, MouseEventArgs e, ref MouseOverContentFlag flag)
		{
			return RaiseCellMouseEvent(OnCellMouseDoubleClick, cell, e, ref flag);
		}

		// Raises a cell mouse event; tells what the handlers found under the mouse and whether they handled it.
		private static bool RaiseCellMouseEvent(Action<GridCellMouseEventArgs> raise, Cell cell, MouseEventArgs e, ref MouseOverContentFlag flag)
		{
			GridCellMouseEventArgs args = new GridCellMouseEventArgs(cell, e.Button, e.Clicks, e.X, e.Y, e.Delta);
			raise(args);
			flag = args.MouseOverContent;
			return args.Handled;
		}

		public void RaiseCellEditControlMouseDown(Cell cell, MouseEventArgs e)
		{
			OnCellEditControlMouseDown(new GridCellMouseEventArgs(cell, e.Button, e.Clicks, e.X, e.Y, e.Delta));
		}

		public void RaiseCellEditControlMouseUp(Cell cell, MouseEventArgs e)
		{
			OnCellEditControlMouseUp(new GridCellMouseEventArgs(cell, e.Button, e.Clicks, e.X, e.Y, e.Delta));
		}

		public bool RaiseCellEditControlMouseWheel(Cell cell, MouseEventArgs e)
		{
			GridCellMouseEventArgs args = new GridCellMouseEventArgs(cell, e.Button, e.Clicks, e.X, e.Y, e.Delta);
			OnCellEditControlMouseWheel(args);
			return args.Handled;
		}

		public void RaiseCalcExpandBoxRectEvent(GridCalcExpandBoxRectEventArgs e)
		{
			OnCalcExpandBoxRect(e);
		}

		public void SetPressedCell(Cell cell)
		{
			if (cell == m_pressedCell)
				return;
			if (m_pressedCell != null)
				m_pressedCell.Pressed = false;
			m_pressedCell = cell;
			if (cell != null)
				cell.Pressed = true;
		}

		public void SetHighlightedCell(Cell cell)
		{
			if (cell == m_highlightedCell)
				return;
			if (m_highlightedCell != null)
			{
				m_highlightedCell.Highlighted = false;
				CellEventArgs leave = new CellEventArgs(m_highlightedCell);
				m_highlightedCell.OnCellMouseLeave(leave);
				OnCellMouseLeave(leave);
			}
			m_highlightedCell = cell;
			if (cell != null)
			{
				cell.Highlighted = true;
				CellEventArgs enter = new CellEventArgs(cell);
				cell.OnCellMouseEnter(enter);
				OnCellMouseEnter(enter);
			}
		}

		public void SetHighlightedColumn(GridColumn column, CellPart part)
		{
			if (m_highlightedColumn != null && m_highlightedColumn != column)
			{
				m_highlightedColumn.Highlighted = false;
				m_highlightedColumn.HighlightedFilterBox = false;
			}
			m_highlightedColumn = column;
			if (column != null)
			{
				column.Highlighted = part == CellPart.Interior;
				column.HighlightedFilterBox = part == CellPart.FilterBox;
			}
		}

		public void SetHighlightedMarginCell(Cell cell)
		{
			int oldRow = m_highlightedMarginCell != null ? m_highlightedMarginCell.RowIndex : -1;
			int newRow = cell != null ? cell.RowIndex : -1;
			m_highlightedMarginCell = cell;
			if (oldRow != newRow)
				Invalidate(m_rectLeftMargin);
		}

		/// <summary>
		/// Shows the menu a ContextMenuNeeded handler supplies, else the grid's ContextMenuStrip.
		/// </summary>
		public void ShowContextMenu(MouseEventArgs e)
		{
			CellPart part = CellPart.None;
			Cell cell = null;
			GridColumn column = null;
			int index = 0;
			if (m_rectHeader.Contains(e.Location) || m_rectGroupArea.Contains(e.Location))
				column = ColumnFromPoint(e.Location, ref part, ref index, false);
			else if (m_rectGridArea.Contains(e.Location))
			{
				cell = CellFromPoint(e.Location, ref part);
				column = cell != null ? cell.Column : null;
			}
			GridContextMenuNeededEventArgs args = new GridContextMenuNeededEventArgs(cell, part, column, e.Button, e.Clicks, e.X, e.Y, e.Delta);
			OnContextMenuNeeded(args);
			ContextMenuStrip menu = args.ContextMenuStrip ?? ContextMenuStrip;
			if (!args.Handled && menu != null)
				menu.Show(this, e.Location);
		}

		/// <summary>
		/// While a selection is dragged past the grid area, scrolls one row or column toward the mouse.
		/// </summary>
		private void ScrollTimerTick(object sender, EventArgs e)
		{
			if (!Capture || GridControlData == null)
			{
				m_scrollTimer.Enabled = false;
				return;
			}
			Point point = PointToClient(Control.MousePosition);
			if (point.Y > m_rectGridArea.Bottom)
				m_rowIndex = NextVisibleRowIndex(m_rowIndex, true, 1);
			else if (point.Y < m_rectGridArea.Top)
				m_rowIndex = NextVisibleRowIndex(m_rowIndex, false, 1);
			if (point.X > m_rectGridArea.Right)
				m_columnIndex = GetNextVisibleColumnIndex(m_columnIndex, true);
			else if (point.X < m_rectGridArea.Left)
				m_columnIndex = Math.Max(0, GetNextVisibleColumnIndex(m_columnIndex, false));
			AdjustLayout(false, false, true, true);
			Refresh();
		}

		#endregion

		#region Styles and merged cells

		/// <summary>
		/// A new style for a cell: the row style (alternate or new-row style when they apply),
		/// overridden by the column's style and then by the item's.
		/// </summary>
		public GridCellVisualStyle GetDataItemVisualStyle(GridDataRow row, GridColumn column, GridDataItem item, bool alternate)
		{
			GridCellVisualStyle style = (GridCellVisualStyle)RowVisualStyle.Clone();
			if (alternate && UseAlternateVisualStyle)
				style.Merge(AlternateRowVisualStyle);
			if (row != null && row.IsNewRow)
				style.Merge(NewRowVisualStyle);
			if (column != null && column.VisualStyle != null)
				style.Merge(column.VisualStyle);
			if (column != null && column.IndicateSortStatusByCellBkColor && column.Sorted &&
				!GridVisualStyle.SortedColumnBackColor.IsEmpty)
				style.BackColor = NewElementColor(GridVisualStyle.SortedColumnBackColor, Color.Empty);
			if (item != null && item.VisualStyle != null)
				style.Merge(item.VisualStyle);
			if (style.BackColor == null)
				style.BackColor = new GridElementColor();
			return style;
		}

		/// <summary>
		/// Makes every item covered by a merged block a child pointing at its parent.
		/// </summary>
		public void UpdateChildCells()
		{
			for (int index = 0; index < m_mergedCells.Count; index++)
			{
				GridDataItem parent = (GridDataItem)m_mergedCells[index];
				MergeInfo info = parent.CellMergeInfo;
				for (int j = info.LeftTop.Y; j <= info.RightBottom.Y; j++)
				{
					GridDataRow row = GridControlData.GetRow(j, null);
					for (int i = info.LeftTop.X; row != null && i <= info.RightBottom.X && i < m_columns.Count; i++)
					{
						GridDataItem item = row.ItemCollection[m_columns[i].DataIndex];
						if (item == null || item == parent)
							continue;
						item.CellMergeInfo.CopyFrom(info);
						item.CellMergeInfo.MergeType = GridCellMergeType.Child;
					}
				}
			}
		}

		/// <summary>
		/// Recomputes the pixel size of the merged blocks from their columns and rows.
		/// </summary>
		public void UpdateMergedCellSize(Point changedPoint, bool all, bool columnChanged, bool rowChanged)
		{
			for (int index = 0; index < m_mergedCells.Count; index++)
			{
				GridDataItem parent = (GridDataItem)m_mergedCells[index];
				MergeInfo info = parent.CellMergeInfo;
				if (all || columnChanged)
				{
					int width = 0;
					for (int i = info.LeftTop.X; i <= info.RightBottom.X && i < m_columns.Count; i++)
						width += m_columns[i].Visible ? m_columns[i].Width : 0;
					info.CellSize.Width = width;
				}
				if (all || rowChanged)
				{
					int height = 0;
					for (int j = info.LeftTop.Y; j <= info.RightBottom.Y; j++)
						height += GetRowHeight(j);
					info.CellSize.Height = height;
				}
			}
		}

		#endregion

		#region Printing

		/// <summary>
		/// Prints as many columns and rows of the print range as fit on the page, column bands
		/// first; every page repeats the column headers.
		/// </summary>
		private void GridPrintPage(object sender, PrintPageEventArgs e)
		{
			Rectangle bounds = e.MarginBounds;
			GridSelectionRange range = m_currentPrintRange;
			int headerHeight = HeaderHeight;

			int width = 0;
			int lastColumn = m_leftMostPrintColumn;
			for (int i = m_leftMostPrintColumn; i <= range.EndN.X && i < m_columns.Count; i++)
			{
				if (!m_columns[i].Visible)
					continue;
				if (width > 0 && width + m_columns[i].Width > bounds.Width)
					break;
				width += m_columns[i].Width;
				lastColumn = i;
			}

			int height = headerHeight;
			int lastRow = range.StartN.Y;
			for (int j = range.StartN.Y; j <= range.EndN.Y; j++)
			{
				GridDataRow row = GridControlData.GetRow(j, m_sortedColumn);
				if (row != null && row.Visible)
				{
					int rowHeight = GetRowHeight(row);
					if (height > headerHeight && height + rowHeight > bounds.Height)
						break;
					height += rowHeight;
				}
				lastRow = j;
			}

			GridSelectionRange pageRange = new GridSelectionRange();
			pageRange.Start = new Point(m_leftMostPrintColumn, range.StartN.Y);
			pageRange.End = new Point(lastColumn, lastRow);
			GridPrintPageEventArgs args = new GridPrintPageEventArgs(e, pageRange, bounds);
			OnBeforePrintPage(args);
			if (!args.Handled)
				PrintCellsOfPage(e.Graphics, args.Bounds, pageRange, headerHeight);
			OnAfterPrintPage(args);

			int nextColumn = GetNextVisibleColumnIndex(lastColumn, true);
			if (nextColumn != lastColumn && nextColumn <= range.EndN.X)
			{
				m_leftMostPrintColumn = nextColumn;
				e.HasMorePages = true;
			}
			else
			{
				m_leftMostPrintColumn = range.StartN.X;
				e.HasMorePages = lastRow < range.EndN.Y;
				if (e.HasMorePages)
					range.StartY = lastRow + 1;
			}
		}

		private void PrintCellsOfPage(Graphics g, Rectangle bounds, GridSelectionRange pageRange, int headerHeight)
		{
			int x = bounds.Left;
			for (int i = pageRange.StartN.X; i <= pageRange.EndN.X; i++)
			{
				GridColumn column = m_columns[i];
				if (!column.Visible)
					continue;
				Rectangle rect = new Rectangle(x, bounds.Top, column.Width, headerHeight);
				DrawColumnHeader(g, rect, column.ShowText ? column.ColumnName : null, column.ShowImage ? column.ColumnImage : null,
					HeaderVisualStyle, false, false, false, true, column.SortImage, false, column, true);
				x += column.Width;
			}

			Rectangle area = new Rectangle(bounds.Left, bounds.Top + headerHeight, bounds.Width, bounds.Height - headerHeight);
			CalcCellRects(area, pageRange, m_printCells);
			Rectangle printed = new Rectangle(bounds.Left, bounds.Top, x - bounds.Left, headerHeight);
			for (int i = 0; i < m_printCells.Count; i++)
			{
				Cell cell = (Cell)m_printCells[i];
				cell.State = CellState.Normal;
				cell.Style = RetrieveCellVisualStyle(cell);
				FillCellBackground(g, cell.Bounds, CellState.Normal, cell.Style, false);
				OnDrawGridCellData(g, cell, false);
				g.DrawRectangle(PrintGridLinesPen, cell.Bounds.X, cell.Bounds.Y, cell.Bounds.Width - 1, cell.Bounds.Height - 1);
				printed = Rectangle.Union(printed, cell.Bounds);
				cell.Style.Dispose();
			}
			g.DrawRectangle(PrintGridBordersPen, printed.X, printed.Y, printed.Width - 1, printed.Height - 1);
		}

		private void GridEndPrint(object sender, PrintEventArgs e)
		{
			IsPrintMode = false;
			for (int i = 0; i < m_printCells.Count; i++)
				((Cell)m_printCells[i]).Dispose();
			m_printCells.Clear();
		}

		#endregion
	}
}
