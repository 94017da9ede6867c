namespace FenvaVo.Controls.Grid
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using System.Collections;
	using System.ComponentModel.Design;
	using System.Diagnostics;
	using System.Drawing;
	using System.Runtime.CompilerServices;
	using System.Runtime.Serialization;
	using System.Security;
	using System.Windows.Forms;
	using FenvaVo.Controls.Grid.Design;
	using FenvaVo.Controls.Shared;
	using FenvaVo.Visualization;
	using FenvaVo.Visualization.Style;
	using FenvaVo.Shared;
	using FenvaVo.Shared.FeedbackFramework;
	using FenvaVo.Shared.UndoFramework;
	using FenvaVo.Shared.TreeList;
    using SerializationHelp;

	/// <summary>
	/// 	<para>The GridControl class represents a control area 
	///    that displays tabular or hierarchical data.</para>
	/// </summary>
	public partial class GridControl : Control, 
										   ISupportInitialize, ISerializable, IToolTipInfoProvider
	{
		/// <summary>
		/// Calculates the cell rectangles.
		/// </summary>
		/// <param name="bounds">The bounds.</param>
		/// <param name="range">The range.</param>
		/// <returns></returns>
		public void CalcCellRects(Rectangle bounds, 
			GridSelectionRange range, 
			ArrayList cells) {
			// Layout needs both the data source and its row collection; when either is missing the
			// list of cells is left untouched.
			if (GridControlData == null || GridControlData.RowCollection == null)
				return;

			// release cell resources
			for(int count = 0; count < cells.Count; count++) {
				// The list is reused between layouts, so cells from the last pass are disposed
				// here before the list is cleared.
				if (cells[count] is IDisposable)
					((IDisposable)cells[count]).Dispose();
			}
			cells.Clear();

			int width, height, x, y, leftOffset;
			int cellMergeLeftOffset, cellMergeTopOffset;
			int i, j;
			int totalWidth;// total width of the cells in a row
			Rectangle rectCell;
			GridDataRow row;
			GridDataItem dataItem;
			GridColumn column;
			GridCellVisualStyle rowStyle;

			int rowHeight;

			y = bounds.Top;

			ArrayList lstItems = new ArrayList();
		
			bool isGroupMode = GridControlData.IsGroupMode;

			// calc the width of the row (reduce loops cycles due to performance
			// issues in the group mode)
			totalWidth = 0;
			// The sum is capped at the view width and the loop stops there. Group node cells span
			// this width, so they never reach past the visible area.
			for(i = range.StartN.X; i <= range.EndN.X; i++) {
				column = m_columns[i];
				if (!column.Visible)
					continue;

				// remaining width should be not less than 0
				totalWidth +=  column.Width;
				if (totalWidth > bounds.Width) {
					totalWidth = bounds.Width;

					// if not all columns
					// are visible in the view - break the 
					// cycle
					break;
				}
			}

			for(j = range.StartN.Y; j <= range.EndN.Y; j++) {
				row = GridControlData.GetRow(j, m_sortedColumn);
				if (row == null || !row.Visible)
					continue;

				// calc height of the row
				rowHeight = GetRowHeight(row);

				byte blueColor;
				if (j % 2 != 0)	// only // rows have non-white color
					blueColor = 1;
				else
					blueColor = 0;

				// extra height - if greater than zero this value specifies
				// the offset from the top of the cell to the position where
				// the cell contents should be painted
				int extraHeight = GetRowExtraHeight(row, (blueColor > 0)? true: false);

				// Rows that do not fit are dropped, but the first row of the range is always laid
				// out, even when it is taller than the bounds.
				if (y + rowHeight > bounds.Bottom && 
					j != range.StartN.Y)
					break;

				x = bounds.Left;
				bool leftMostColumn = true;

				leftOffset = 0;

				// The return value is discarded; the call runs only for what it does inside.
				GetNextVisibleColumnIndex(-1, true);

				GroupNode groupNode = row as GroupNode;
				// In group mode only the first column page is indented. Each level adds
				// LevelOffset, and data rows get ExtraOffsetInGroupMode on top so they sit past
				// the group node's own indent.
				if (isGroupMode && range.StartN.X == 0) {
				
					leftOffset = row.Level * GridControl.LevelOffset;
					if (groupNode == null)
						leftOffset += ExtraOffsetInGroupMode;
				}

				for(i = range.StartN.X; i <= range.EndN.X; i++) {
					column = m_columns[i];
					if (!column.Visible || column.DataIndex == -1)
						continue;

					// remaining width should be not less than 0
					if (x + column.Width > bounds.Right &&
						i != range.StartN.X)
						break;

					// skip merged cells
					dataItem = null;

					// In virtual mode cell data comes from the CellValueNeeded handler. A value
					// that is not a GridDataItem is wrapped in a new item, and a null value leaves
					// the cell with no data item.
					if (IsVirtualMode) {
						GridCellValueEventArgs e = new GridCellValueEventArgs(
							new Point(column.DataIndex, j), null);
						OnCellValueNeeded(e);
						if (e.Value != null) {
							dataItem = e.Value as GridDataItem;
							if (dataItem == null) {
								dataItem = new GridDataItem();
								dataItem.ItemData = e.Value;
							}
						}
					}
					else
						dataItem = (column.DataIndex < row.ItemCollection.Count)? row.ItemCollection[column.DataIndex]: null;

					rectCell = new Rectangle();

					bool mergedCell = false;

					cellMergeTopOffset = 0;
					cellMergeLeftOffset = 0;

					if (dataItem != null) {
						// A child of a merged block points to its parent through LeftTop. The
						// parent is the item that gets drawn, with its full merged size.
						if (dataItem.CellMergeInfo.MergeType == GridCellMergeType.Child) {
							// retrieve parent item
							GridDataRow mergedItemRow = GridControlData.GetRow(dataItem.CellMergeInfo.LeftTop.Y, null);
							GridColumn mergedItemColumn = m_columns[dataItem.CellMergeInfo.LeftTop.X];
							GridDataItem mergedItem = mergedItemRow.ItemCollection[mergedItemColumn.DataIndex];

							// The parent was already laid out through an earlier child or the
							// parent itself. The column is skipped, but x still moves so later
							// cells line up.
							if (lstItems.Contains(mergedItem)) {
								x += column.Width;
								continue;
							}
							else {
								// calc cell merge offsets
								int k;
								// When the merged block starts above or left of the visible range,
								// the parent's rectangle is shifted back by the heights of the
								// hidden rows and widths of the hidden columns. For example, with
								// LeftTop.Y = 3, StartY = 5 and rows 3 and 4 at 20 px each, the
								// cell is drawn 40 px above the current y.
								for(k = range.StartY - 1; k >= dataItem.CellMergeInfo.LeftTop.Y; k--) {
									cellMergeTopOffset += GetRowHeight(k);
								}

								for(k = range.StartX - 1; k >= dataItem.CellMergeInfo.LeftTop.X; k--) {
									cellMergeLeftOffset += m_columns[k].Width;
								}

								// use the merged item as a source item
								dataItem = mergedItem;

								mergedCell = true;
							}
						}
						else if (dataItem.CellMergeInfo.MergeType == GridCellMergeType.Parent) {
							mergedCell = true;
						}

						// calc cell bounds
						if (mergedCell && dataItem != null) {
							rectCell.Size = dataItem.CellMergeInfo.CellSize;

							rectCell.Y = y - cellMergeTopOffset;
							rectCell.X = x - cellMergeLeftOffset;

							// Remembering the parent stops later children of the same block from
							// adding a second cell.
							lstItems.Add(dataItem);

							// In the top visible row the cell grows up by one pixel, so its top
							// border lines up with the grid edge.
							if (y == bounds.Top)
							{
								rectCell.Y--;
								rectCell.Height++;
							}
						}
						else {
							rectCell = new Rectangle(x, y, column.Width, rowHeight);
						}
					}
					else
						rectCell = new Rectangle(x, y, column.Width, rowHeight);

					// Only the first laid-out cell of a row takes the group indent. The width
					// shrinks by the same amount, so the right edge stays where it was.
					if (leftMostColumn) {
						rectCell.X += leftOffset;
						rectCell.Width -= leftOffset;

					}

					GridDataRow currentRow;
					int currentIndex, currentColumnIndex;
					GridColumn currentColumn;
					// A merged cell reports the location and row of its parent item, not of the
					// visible slot it was found in. Selection and focus then match the parent.
					if (mergedCell && dataItem != null) {
						currentRow = dataItem.Row;
						currentColumnIndex = dataItem.CellMergeInfo.LeftTop.X;
						currentIndex = dataItem.CellMergeInfo.LeftTop.Y;
						currentColumn = m_columns[currentColumnIndex];
					}
					else {
						currentRow = row;
						currentColumn = column;
						currentColumnIndex = i;
						currentIndex = j;
					}

					// create cell
					bool groupNodeSpanned = false;
					Cell cell;

					// A group node row becomes a single cell as wide as all visible columns, minus
					// the indent. The loop ends after it because groupNodeSpanned is set.
					if (groupNode != null) {
						// first cell of the group node
						groupNodeSpanned = true;
						currentColumnIndex = groupNode.DataIndex;
						currentColumn = ColumnFromDataIndex(currentColumnIndex);
						cell = CreateGroupCell(this, 
							m_columns.IndexOf(currentColumn), currentIndex);
						rectCell.Width = totalWidth - leftOffset;

						if (y == bounds.Top)
						{
							rectCell.Y--;
							rectCell.Height++;
						}
					}
					else
						cell = CreateCell(currentColumn, currentRow, dataItem, 
							currentColumnIndex, currentIndex);

					cell.Bounds = rectCell;							
					cell.Merged = mergedCell;			
					cell.IsLeftMostColumn = leftMostColumn;
					cell.ExtraHeight = extraHeight;

					// FullBounds is one pixel wider on the left than Bounds, so it takes in the
					// shared grid line.
					rectCell.X--;
					rectCell.Width++;

					cell.FullBounds = rectCell;

					cell.DataItem = dataItem;
					cell.Row = currentRow;
					cell.Column = currentColumn;

					x += column.Width;

					cells.Add(cell);

					leftMostColumn = false;

					// A cell that passes the right edge is kept, so a partly visible column is
					// still drawn, and no more columns are laid out after it.
					if (x > bounds.Right || groupNodeSpanned)
						break;
				}

				y += rowHeight;

				if (y > bounds.Bottom)
					break;
			}	
		}

		/// <summary>
		/// Passing -1 for both ends sums every visible row and also writes each row's Offset as its
		/// running top position. Any other call only sums the rows and leaves offsets as they are;
		/// an end past the last row is clamped.
		/// </summary>
		public int GetTotalRowHeight(int start, int end) {
			if (GridControlData == null)
				return 0;

			int val = 0;

			if (start == -1 &&
				end == -1) {
				start = 0;
				end = GridControlData.GetRowCount() - 1;

				for(int i = start; i <= end; i++) {
					GridDataRow row = GridControlData.GetRow(i, m_sortedColumn);
					if (row.Visible) {
						row.Offset = val;
						val += GetRowHeight(row);
					}
				}
			}
			else {
				if (start == -1)
					start = 0;

				if (end == -1 || end >= GridControlData.GetRowCount())
					end = GridControlData.GetRowCount() - 1;

				for(int i = start; i <= end; i++) {
					GridDataRow row = GridControlData.GetRow(i, m_sortedColumn);
					if (row.Visible)
						val += GetRowHeight(row);
				}
			}

			return val;
		}

		/// <summary>
		/// Like GetTotalRowHeight: -1, -1 sums all visible columns and stores each column's Offset.
		/// Other calls only sum the width.
		/// </summary>
		public int GetTotalColumnWidth(int start, int end) {
			GridColumnCollection columns = m_columns;
			if (columns == null)
				return 0;

			int val = 0;
			int i;

			if (start == -1 &&
				end == -1) {
				start = 0;
				end = m_columns.Count - 1;

				for(i = start; i <= end; i++) {
					GridColumn column = m_columns[i];
					if (column.Visible) {
						column.Offset = val;
						val += column.Width;
					}
				}
			}
			else {
				if (start == -1)
					start = 0;

				if (end == -1 || end >= columns.Count)
					end = m_columns.Count - 1;

				for(i = start; i <= end; i++) {
					if (m_columns[i].Visible)
						val += m_columns[i].Width;
				}
			}

			return val;
		}

		/// <summary>
		/// Returns column index by a coordinate, supported by the client area.
		/// </summary>
		/// <param name="offset">The offset.</param>
		/// <returns></returns>
		public int ColumnIndexFromOffset(int currentVisibleIndex, 
			int offset, bool forward) {
			if (m_columns == null ||
				m_visibleColumns.Count == 0)
				return 0;

			int result = 0;

			int i = currentVisibleIndex;
			while(true) {
				if (forward && i >= m_visibleColumns.Count)
					break;
				if (!forward && i < 0)
					break;

				result = (int)m_visibleColumns[i];
				GridColumn column = m_columns[result];
				if (column.Visible &&
					offset >= column.Offset &&
					offset <= column.Width + column.Offset)
					break;

				if (forward)
					i++;
				else
					i--;
			}

			return result;
		}

		/// <summary>
		/// This rebuilds m_visibleColumns and each column's VisibleIndex, so it must run after any
		/// change to column visibility and before ColumnIndexFromOffset.
		/// </summary>
		public int GetVisibleColumnCount() {
			int visibleCount = 0;
			m_visibleColumns.Clear();

			for(int i = 0; i < m_columns.Count; i++) {
				GridColumn column = m_columns[i];
				if (column.Visible) {
					column.VisibleIndex = visibleCount;
					m_visibleColumns.Add(i);
					visibleCount++;
				}
			}

			return visibleCount;
		}

		/// <summary>
		/// A column that would overflow the grid area starts a new page. A column wider than the
		/// area takes a page of its own. Offsets are written as a side effect.
		/// </summary>
		public int GetColumnPageCount() {
			GridColumn column;
			
			int width = 0;
			int pageCount = 1;
			int offset = 0;

			for(int i = 0; i < m_columns.Count; i++) {
				column = m_columns[i];
				if (column.Visible) {
					width += column.Width;
					if (width > m_rectGridArea.Width) {
						pageCount ++;
						width = column.Width;
					}
					column.Offset = offset;
					offset += column.Width;
				}
			}

			return pageCount;
		}

		public int GetRowPageCount() {
			GridDataRow row;
			int height = 0;
			int pageCount = 1;
			int offset = 0;

			int rowCount = GridControlData.GetRowCount();
			if (GridControlData.VirtualMode) {
				// In virtual mode the result is the row count divided by the default row height,
				// rounded down. This can be 0, unlike the non-virtual path, which returns at least
				// 1.
				int count = rowCount / RowVisualStyle.Height;
				return count;
			}

			for(int i = 0; i < rowCount; i++) {
				row = GridControlData.GetRow(i, m_sortedColumn);
				if (row != null && 
					row.Visible) {
					int rowHeight = GetRowHeight(row);
					height += rowHeight;
					// The overflow carries over into the next page. For example, with a 100 px
					// area and rows of 60 px, pages break at 120 and 180 with 20 and 80 left over.
					if (height > m_rectGridArea.Height) {
						pageCount ++;
						height -= m_rectGridArea.Height;
					}

					row.Offset = offset;
					offset += rowHeight;
				}
			}

			return pageCount;
		}

		/// <summary>
		/// Sets the focused item.
		/// </summary>
		/// <param name="location">The location.</param>
		/// <param name="item">The item.</param>
		/// <param name="clearSelection">if set to <c>true</c> [clear selection].</param>
		/// <param name="redraw">if set to <c>true</c> [redraw].</param>
		public void SetFocusedItem(Point location, GridDataItem item,
			bool clearSelection, bool redraw) {
			// Setting the same location again does nothing, even when clearSelection or redraw is
			// set.
			if (FocusedItemLocation == location)
				return;

			if (clearSelection)
				ClearSelection();

			FocusedItemLocation = new Point(location.X, location.Y);

			if (clearSelection) {
				GridSelectionRange range = new GridSelectionRange(this);
				// Focusing a merged item selects its whole merged block.
				if (item != null && 
					item.CellMergeInfo.MergeType != GridCellMergeType.None) {
					range.Start = item.CellMergeInfo.LeftTop;
					range.End = item.CellMergeInfo.RightBottom;
				}
				else {
					range.Start = FocusedItemLocation;
					range.End = FocusedItemLocation;
				}

				bool isGroupNode = false;
				if (GridControlData.IsGroupMode) {
					GridDataRow row = GridControlData.GetRow(location.Y, null);
					if (row != null &&
						typeof(GroupNode).IsInstanceOfType(row))
						isGroupNode = true; // to select a row of this group node
				}

				if (SelectionType == GridSelectionType.Row ||
					isGroupNode)
					range.IsRowRange = true;

				CurrentSelection = range;
			}

			if (redraw) {
				Refresh();
			}
		}

		/// <summary>
		/// Adjusts the text box size.
		/// </summary>
		public void AdjustTextBoxSize() {
			if (m_editedCell == null ||
				m_editedCell.Style == null)
				return;

			if (EditControlOverfloatsOtherCells) {
				string text = m_editedCell.GetCurrentEditData();
				int width = m_editedCell.Column.Width;
				// Very long text is not measured; the editor keeps its current size.
				if (text.Length > 10000)
					return;

				Graphics gr = CreateGraphics();

				bool widthChanged = false;
				try {
					if (m_editedCell.Style.WrapMode == GridTextWrapMode.Overfloat) {
						SizeF stringSize = gr.MeasureString(text, 
							m_editedCell.EditControl.Font);				

						// position text box left or right to adjust the 
						// text box size
						bool alignLeft = (m_editedCell.Style.ContentAlignment &
							GridContentAlignmentFlags.Left) != 0;
						bool alignRight = (m_editedCell.Style.ContentAlignment &
							GridContentAlignmentFlags.Right) != 0;
						bool alignCenter = (m_editedCell.Style.ContentAlignment &
							GridContentAlignmentFlags.HorizontalCenter) != 0;
						if (alignLeft || alignCenter) {
							// resize text box to the right
							if (stringSize.Width > m_editedCell.EditControl.Size.Width) {
								// make the string visible

								// find out the right most column that fits the string
								GridColumn column = m_editedCell.Column;
								int totalWidth = column.Width;
								// The editor grows to the right one visible column at a time until
								// the text fits. If it runs out of columns, the editor is clamped
								// to the grid area instead.
								while(totalWidth < stringSize.Width) {
									column = GetNextVisibleColumn(column, true);
									if (column == null)
									{
										widthChanged = true;
										break;
									}

									totalWidth += column.Width;
								}

								if (ClientRectangle.Width > totalWidth + m_editedCell.EditControl.Left &&
									!widthChanged) {
									// change text box size
									m_editedCell.EditControl.Width = totalWidth - 1;
								}
								else {
									// fit text box into the grid area
									int margin = m_rightGridAreaBound - m_editedCell.EditControl.Left;
									m_editedCell.EditControl.Width = margin - m_vertScroll.Width;

									if (m_editedCell.EditControl is RichTextBox)
										((RichTextBox)m_editedCell.EditControl).RightMargin = 
											m_editedCell.EditControl.Width;

									widthChanged = true;
								}
							}
						}
						else if (alignRight) {
							// resize text box to the left
							if (stringSize.Width > m_editedCell.EditControl.Size.Width) {
								// make the string visible

								// find out the left most column that fits the string
								GridColumn column = m_editedCell.Column;
								int totalWidth = column.Width;
								// The loop ends once the collected width covers the text, or when
								// no further column exists on the left.
								while(totalWidth < stringSize.Width) {
									column = GetNextVisibleColumn(column, false);
									if (column == null)
									{
										widthChanged = true;
										break;
									}

									totalWidth += column.Width;
								}

								if (m_editedCell.EditControl.Right - totalWidth >
									ClientRectangle.Left && !widthChanged) {
									// change text box left position
									m_editedCell.EditControl.Width = totalWidth - 1;
									m_editedCell.EditControl.Left = column.Bounds.X;
								}
								else {
									if (m_editedCell.EditControl is RichTextBox)
										((RichTextBox)m_editedCell.EditControl).RightMargin = 
											m_editedCell.EditControl.Width;

									widthChanged = true;
								}
							}
						}

						if (widthChanged && m_editedCell.EditControl is RichTextBox)
							((RichTextBox)m_editedCell.EditControl).Multiline = true;
					}

					// cut text if it's size greater than normal cell's height / width
					if (m_editedCell.Style.WrapMode == GridTextWrapMode.Wrap ||
						widthChanged) {
						// Measuring uses the editor width and a height of 32767 (the largest
						// Int16) as a near-unbounded bound, so the text wraps only by width.
						SizeF textControlSize = new SizeF(m_editedCell.EditControl.Width, 32767);
						SizeF stringSize = gr.MeasureString(text, m_editedCell.EditControl.Font,
							textControlSize);

						if (stringSize.Height > m_editedCell.EditControl.Height) {
							int size = 0;
							// The editor grows down by whole visible rows, starting at the edited
							// row, until it is as tall as the wrapped text. It stays unchanged if
							// the result would pass the client area.
							for(int i = m_editedCell.RowIndex;
								i < GridControlData.GetRowCount() && size < stringSize.Height;
								i++) {
								GridDataRow row = GridControlData.GetRow(i, m_sortedColumn);
								if (!row.Visible)
									continue;

								int rowHeight = GetRowHeight(row);
								size += rowHeight;
							}

							if (size + m_editedCell.EditControl.Top < ClientRectangle.Height)
								m_editedCell.EditControl.Height = (size - 1);
						}
					}

					// The steps below keep the editor inside the grid area. The top and left are
					// moved before the bottom and right are cut, so the cut uses the final
					// position.
					if (m_editedCell.EditControl.Top < m_rectGridArea.Top) {
						Rectangle rect = m_editedCell.EditControl.Bounds;
						rect.Y = m_rectGridArea.Top;
						m_editedCell.EditControl.Bounds = rect;
					}

					if (m_editedCell.EditControl.Bottom > m_bottomGridAreaBound)
						m_editedCell.EditControl.Height = m_bottomGridAreaBound - 
							m_editedCell.EditControl.Top;

					if (m_editedCell.EditControl.Left < m_rectGridArea.Left)
					{
						Rectangle rect = m_editedCell.EditControl.Bounds;
						rect.X = m_rectGridArea.Left;
						m_editedCell.EditControl.Bounds = rect;
					}

					if (m_editedCell.EditControl.Right > m_rightGridAreaBound)
						m_editedCell.EditControl.Width = m_rightGridAreaBound - 
							m_editedCell.EditControl.Left;
				} 
				catch(Exception ex)	{
					Debug.WriteLine(ex.Message);
				}
				finally {
					if (gr != null)
						gr.Dispose();
				}
			}
		}

		/// <summary>
		/// Gets the columns in range.
		/// </summary>
		/// <param name="range">The range.</param>
		/// <param name="lst">The LST.</param>
		/// <param name="columnRangeOnly">if set to <c>true</c> [column range only].</param>
		public void GetColumnsInRange(GridSelectionRange range,
			ArrayList lst, bool columnRangeOnly) {
			if (range == null) {
				return;
			}
			// When columnRangeOnly is set, only a range that is a column range adds columns.
			if (!range.IsColumnRange &&
				columnRangeOnly)
				return;

			for(int i = range.StartN.X; i <= range.EndN.X; i++) {
				GridColumn column = (GridColumn)ColumnCollection[i];
				if (column.Visible)
					lst.Add(column);
			}
		}

		/// <summary>
		/// Clears the selected data.
		/// </summary>
		/// <param name="ignoreInvisible">if set to <c>true</c> [ignore invisible].</param>
		public void ClearSelectedData(bool ignoreInvisible) {
			if (this.BeginEditType == BeginEditType.ReadOnly)
				// this grid is read-only
				// the grid user cannot delete grid cells data
				return;

			// iterate through the selections and clear the 
			// grid content
			ArrayList lst = Selection;
			for(int i = 0; i < lst.Count; i++) {
				GridSelectionRange range = (GridSelectionRange)lst[i];
				Point start = Point.Empty, end = Point.Empty;
				SelectionRangeToPoints(range, ref start, ref end);
				GridSelectionRange normalRange = new GridSelectionRange(this);
				normalRange.Start = start;
				normalRange.End = end;
				normalRange.Normalize();

				ClearDataInRange(normalRange, ignoreInvisible);
			}

			(lst as IDisposable)?.Dispose();
		}

		/// <summary>
		/// Deletes the selected rows.
		/// </summary>
		/// <param name="ignoreInvisible">if set to <c>true</c> [ignore invisible].</param>
		/// <param name="adjustLayout">if set to <c>true</c> [adjust layout].</param>
		public void DeleteSelectedRows(bool ignoreInvisible,
			bool adjustLayout) {
			if (this.BeginEditType == BeginEditType.ReadOnly)
				// this grid is read-only
				// the grid user cannot delete grid cells data
				return;

			// iterate through the selections and clear the 
			// grid content
			ArrayList lst = Selection;
			for(int i = 0; i < lst.Count; i++) {
				GridSelectionRange range = (GridSelectionRange)lst[i];
				Point start = Point.Empty, end = Point.Empty;
				SelectionRangeToPoints(range, ref start, ref end);
				GridSelectionRange normalRange = new GridSelectionRange(this);
				normalRange.Start = start;
				normalRange.End = end;
				normalRange.Normalize();

				DeleteRowsInSelectionRange(normalRange, ignoreInvisible);
			}

			(lst as IDisposable)?.Dispose();

			if (adjustLayout)
				GridControlData.RaiseGridLayoutChanged(null, false, true);
		}

		public void DeleteRowsInSelectionRange(GridSelectionRange range,
			bool ignoreInvisible) {
			// Rows are collected before any of them is deleted, because removing rows changes the
			// indexes GetRow resolves.
			ArrayList rows = new ArrayList();
			for(int j = range.StartY; j <= range.EndY; j++) {
				rows.Add(GridControlData.GetRow(j, m_sortedColumn));
			}

			for(int j = 0; j < rows.Count; j++) {
				GridDataRow row = (GridDataRow)rows[j];
				if (row == null)
					continue;

				// The new-row placeholder is never deleted; UserDeletingRow can cancel each other
				// row.
				if (row.IsNewRow)
					// row is new; do not delete
					continue;

				GridRowEventArgs e = new GridRowEventArgs(row);
				OnUserDeletingRow(e);
				if (e.Cancel)
					continue;

				if (typeof(GroupNode).IsInstanceOfType(row)) {
					GridControlData.RemoveGroupNode((GroupNode)row, true, true);
				}
				else {
					GridControlData.RowCollection.Remove(row);
					if (row.DataBoundRow != null)
						row.DataBoundRow.Delete();
				}

				GridRowEventArgs e2 = new GridRowEventArgs(row);
				OnUserDeletedRow(e2);
			}
		}

		public void ClearDataInRange(GridSelectionRange range, bool ignoreInvisible) {
			if (this.BeginEditType == BeginEditType.ReadOnly)
				// this grid is read-only
				// the grid user cannot delete grid cells data
				return;

			for(int i = range.StartN.Y; i <= range.EndN.Y; i++) {
				GridDataRow row;
				if (OperationMode == ContentOperationMode.Normal)
					row = GridControlData.GetRow(i, null);
				else
					row = GridControlData.GetSortedRow(i);
				// In Normal operation mode rows are looked up by raw index, otherwise by sorted
				// position, so the same range can clear different rows.
				if (!row.Visible &&
					ignoreInvisible)
					continue;

				if (row.ReadOnly)
					continue;

				for(int j = range.StartN.X; j <= range.EndN.X; j++) {
					GridColumn column = m_columns[j];
					if (!column.Visible &&
						ignoreInvisible)
						continue;

					if (column.ReadOnly)
						continue;

					GridDataItem dataItem = row.ItemCollection[column.DataIndex];
					// Read-only rows, columns and items all keep their data; clearing sets
					// ItemData to null.
					if (!dataItem.ReadOnly)
						dataItem.ItemData = null;
				}
			}
		}

		public void RangeToFullRange(GridSelectionRange range) {
			if (range.IsFullRange)
				// nothing to do
				return;

			if (range.IsColumnRange) {
				range.StartY = 0;
				range.EndY = GridControlData.GetRowCount() - 1;
			}

			if (range.IsRowRange) {
				range.StartX = 0;
				range.EndX = m_columns.Count - 1;
			}
		}

		/// <summary>
		/// Extends the range on merged cells.
		/// </summary>
		/// <param name="range">The range.</param>
		public bool ExtendRangeOnMergedCells(GridSelectionRange range) {
			Rectangle rect = range.ToRectangle();
			Rectangle initialRect = rect;
			Rectangle rectPrevious;
			// Each pass joins every merged block that touches the rectangle. Passes repeat until
			// nothing grows, since a newly joined block can reach further blocks.
			do {
				rectPrevious = rect;	

				// find out the merged cell's selection rectangle and join it 
				// to the original one, then repeat the procedure
				for(int i = 0; i < m_mergedCells.Count; i++) {
					GridDataItem dataItem = (GridDataItem)m_mergedCells[i];
					MergeInfo info = dataItem.CellMergeInfo;

					Rectangle rectCell = info.ToRectangle();
					if (rectCell.IntersectsWith(rect))
						rect = Rectangle.Union(rectCell, rect);
				}
			} while(rectPrevious != rect);

			if (initialRect != rect) {
				Point newStart = rect.Location;
				range.Start = newStart;

				// The inclusive end cell is the rectangle's location plus its size minus one. For
				// example, X = 2 and Width = 3 give EndX = 4.
				int startX = rect.X - 1;
				int startY = rect.Y - 1;

				// build normal range
				Point end = new Point(rect.Width + startX, rect.Height + startY);
				range.End = end;

				return true;
			}

			return false;
		}

		/// <summary>
		/// Gets the state of the cell.
		/// </summary>
		/// <param name="cell">The cell.</param>
		/// <returns></returns>
		public CellState GetCellState(Cell cell) {
			if (cell == null)
				return CellState.Normal;

			// if the cell is in the highlighted mode
			// set the highlighted attribute
			CellState state = CellState.Normal;
			// Highlight shows only for cells that redraw on state change.
			if (cell.Highlighted && cell.RedrawContentOnStateChange)
				state = CellState.Highlighted;

			Point cellLocation = new Point(cell.ColumnIndex, cell.RowIndex);
			if (FocusedItemLocation == cellLocation)
				state |= CellState.Focused;

			if (cell.DataItem != null &&
				cell.DataItem.Disabled)
				state |= CellState.Disabled;

			if (cell.DataItem != null &&
				cell.DataItem.Selected)
				state |= CellState.Selected;

			Point point = new Point(cell.ColumnIndex, cell.RowIndex);
			// A selected row marks the cell selected without checking the ranges.
			if (cell.Row.Selected)
				return state | CellState.Selected;

			// Saved ranges and the current selection in progress are both checked. A merged cell
			// counts as selected when its whole block meets a range.
			ArrayList selectionRanges = new ArrayList();
			selectionRanges.AddRange(m_selectionRanges);
			if (CurrentSelection != null)
				selectionRanges.Add(CurrentSelection);

			for(int i = 0; i < selectionRanges.Count; i++) {
				GridSelectionRange range = (GridSelectionRange)selectionRanges[i];
				if (cell.Merged) {
					if (IsMergedCellInRange(range, cell.DataItem))
						state |= CellState.Selected;
				}
				else {
					if (range.Contains(point)) {
						state |= CellState.Selected;
						break;
					}
				}
			}

			return state;
		}

		/// <summary>
		/// Updates the height of the content.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="style">The style.</param>
		public void UpdateContentHeight(GridDataRow row, GridCellVisualStyle style)
		{
			if (style.Font == null)
				return;

			Padding padding = style.Padding;
			// The height of a sample string plus vertical padding gives the least content height.
			// Row.ContentHeight only grows here, never shrinks.
			Size sz = TextRenderer.MeasureText("WWW", style.Font);
			int m = padding.Top + sz.Height;
			int rowHeight = padding.Bottom + m;
			row.ContentHeight = Math.Max(rowHeight, row.ContentHeight);
		}

		/// <summary>
		/// Retrieves the cell visual style for the specified cell.
		/// </summary>
		/// <param name="cell">The cell.</param>
		/// <returns></returns>
		public GridCellVisualStyle RetrieveCellVisualStyle(Cell cell)
		{
			if (typeof(GroupCell).IsInstanceOfType(cell))
			{
				// The group node style is cloned so that per-item overrides do not change the
				// shared GroupNodeVisualStyle.
				GridCellVisualStyle groupNodeStyle =
					(GridCellVisualStyle)GroupNodeVisualStyle.Clone();
				if (cell != null &&
					cell.DataItem != null &&
					cell.DataItem.VisualStyle != null)
					cell.DataItem.VisualStyle.Update(groupNodeStyle);

				return groupNodeStyle;
			}

			byte blueColor;
			// Odd rows take the alternate row style.
			if (cell.RowIndex % 2 != 0)	// only // rows have non-white color
				blueColor = 1;
			else
				blueColor = 0;

			GridCellVisualStyle style = GetDataItemVisualStyle(cell.Row,
				cell.Column, cell.DataItem, (blueColor > 0)? true: false);

			return style;
		}
	}
}
