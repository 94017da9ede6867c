using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FenvaVo.Shared;

namespace FenvaVo.Controls.Grid
{
	/// <summary>
	/// Layout, scrolling and hit testing of GridControl.
	/// </summary>
	public partial class GridControl
	{
		private bool m_settingScroll;

		#region Layout

		public void AdjustLayout()
		{
			AdjustLayout(true, true, true, true);
		}

		/// <summary>
		/// Recomputes the areas (group box, header, margin, cells), the scroll bars and the cells
		/// of the displayed page; the flags choose which cached totals are dropped first.
		/// </summary>
		public void AdjustLayout(bool resetRows, bool resetColumns, bool recalcScrollBars, bool recalcCells)
		{
			if (resetRows)
			{
				ResetTotalRowHeight();
				ResetRowPageCount();
				ResetTotalVisibleRowCount();
			}
			if (resetColumns)
			{
				ResetTotalColumnWidth();
				ResetColumnPageCount();
				ResetTotalVisibleColumnCount();
			}
			if (GridControlData == null)
				return;

			Rectangle client = ClientRectangle;
			client.Inflate(-1, -1);
			int groupHeight = GroupAreaHeight();
			int headerHeight = HeaderHeight;
			m_rectGroupArea = new Rectangle(client.X, client.Y, client.Width, groupHeight);

			m_totalVisibleColumns = GetVisibleColumnCount();
			int visibleRows = GridControlData.VisibleRowCount;
			m_totalVisibleRows = visibleRows;
			int totalHeight = IsVirtualMode ? GridControlData.RowCount * DefaultRowHeight : GetTotalRowHeight(-1, -1);
			m_totalRowHeight = totalHeight;

			bool vert = false, horz = false;
			int areaWidth = 0, areaHeight = 0;
			for (int pass = 0; pass < 3; pass++)
			{
				areaWidth = client.Width - MarginWidth - (vert ? m_vertScroll.Width : 0);
				areaHeight = client.Height - groupHeight - headerHeight - (horz ? m_horzScroll.Height : 0);
				if (AutoSizeColumnMode == GridAutoSizeColumnMode.Fill && pass == 0)
				{
					m_rectHeader = new Rectangle(client.X + MarginWidth, 0, areaWidth, headerHeight);
					ResizeColumnsFill(ResizeColumnsFillMode.InitialPlacement, null);
				}
				int totalWidth = GetTotalColumnWidth(-1, -1);
				m_totalColumWidth = totalWidth;
				vert = totalHeight > areaHeight && visibleRows > 0;
				horz = totalWidth > areaWidth && m_visibleColumns.Count > 0 && AutoSizeColumnMode != GridAutoSizeColumnMode.Fill;
			}

			int top = m_rectGroupArea.Bottom;
			m_rectSelectAllArea = new Rectangle(client.X, top, MarginWidth, headerHeight);
			m_rectHeader = new Rectangle(client.X + MarginWidth, top, Math.Max(0, areaWidth), headerHeight);
			m_rectLeftMargin = new Rectangle(client.X, top + headerHeight, MarginWidth, Math.Max(0, areaHeight));
			m_rectGridArea = new Rectangle(client.X + MarginWidth, top + headerHeight, Math.Max(0, areaWidth), Math.Max(0, areaHeight));
			LayoutGroupColumns();

			if (recalcScrollBars && !DisableRecalcScroll)
				UpdateScrollBars(vert, horz, visibleRows, client);

			if (recalcCells)
				RecalcCellRects();
		}

		private void UpdateScrollBars(bool vert, bool horz, int visibleRows, Rectangle client)
		{
			m_settingScroll = true;
			try
			{
				int rowCount = GridControlData.GetRowCount();
				if (m_rowIndex >= rowCount)
					m_rowIndex = Math.Max(0, rowCount - 1);
				if (!vert)
					m_rowIndex = IsVirtualMode ? 0 : GridControlData.RowIndexFromVisibleRowIndex(0);
				if (!horz || m_columnIndex >= m_columns.Count || (m_columnIndex >= 0 && m_columnIndex < m_columns.Count && !m_columns[m_columnIndex].Visible))
					m_columnIndex = Math.Max(0, GetNextVisibleColumnIndex(-1, true));

				m_vertScroll.Visible = vert;
				if (vert)
				{
					m_vertScroll.Bounds = new Rectangle(client.Right - m_vertScroll.Width, m_rectHeader.Top,
						m_vertScroll.Width, m_rectGridArea.Height + m_rectHeader.Height);
					int pageRows = Math.Max(1, m_rectGridArea.Height / Math.Max(1, DefaultRowHeight));
					// Rows have their own heights (group rows are taller): a page is as many rows as fit from
					// the last row up, so the last row can be scrolled fully into view.
					if (!IsVirtualMode)
						pageRows = visibleRows - RowVisibleIndex(FirstRowFitting(GridControlData.RowIndexFromVisibleRowIndex(visibleRows - 1)));
					m_vertScroll.Minimum = 0;
					m_vertScroll.Maximum = Math.Max(0, visibleRows - 1);
					m_vertScroll.LargeChange = pageRows;
					m_vertScroll.SmallChange = 1;
					int value = IsVirtualMode ? m_rowIndex : RowVisibleIndex(m_rowIndex);
					int maxValue = Math.Max(0, m_vertScroll.Maximum - m_vertScroll.LargeChange + 1);
					if (value > maxValue)
					{
						value = maxValue;
						m_rowIndex = IsVirtualMode ? value : GridControlData.RowIndexFromVisibleRowIndex(value);
					}
					m_vertScroll.Value = Math.Max(0, value);
				}

				m_horzScroll.Visible = horz;
				if (horz)
				{
					m_horzScroll.Bounds = new Rectangle(m_rectGridArea.Left, client.Bottom - m_horzScroll.Height,
						m_rectGridArea.Width, m_horzScroll.Height);
					m_horzScroll.Minimum = 0;
					m_horzScroll.Maximum = Math.Max(0, m_visibleColumns.Count - 1);
					m_horzScroll.LargeChange = 1;
					m_horzScroll.SmallChange = 1;
					m_horzScroll.Value = Math.Min(m_columns[m_columnIndex].VisibleIndex, m_horzScroll.Maximum);
				}
			}
			finally
			{
				m_settingScroll = false;
			}
		}

		private int RowVisibleIndex(int rowIndex)
		{
			GridDataRow row = GridControlData.GetRow(rowIndex, m_sortedColumn);
			return (row != null && row.Visible) ? row.VisibleIndex : 0;
		}

		private void VertScrollValueChanged(object sender, EventArgs e)
		{
			if (m_settingScroll || GridControlData == null)
				return;
			if (m_editedCell != null)
				OnEndEdit(m_editedCell);
			m_rowIndex = IsVirtualMode ? m_vertScroll.Value : GridControlData.RowIndexFromVisibleRowIndex(m_vertScroll.Value);
			RecalcCellRects();
			Invalidate();
		}

		private void HorzScrollValueChanged(object sender, EventArgs e)
		{
			if (m_settingScroll || m_visibleColumns.Count == 0)
				return;
			if (m_editedCell != null)
				OnEndEdit(m_editedCell);
			m_columnIndex = (int)m_visibleColumns[Math.Min(m_horzScroll.Value, m_visibleColumns.Count - 1)];
			RecalcCellRects();
			Invalidate();
		}

		/// <summary>
		/// Builds the cells, column header bounds and margin cells of the displayed page.
		/// </summary>
		public void RecalcCellRects()
		{
			for (int i = 0; i < m_marginCells.Count; i++)
				((Cell)m_marginCells[i]).Dispose();
			m_marginCells.Clear();

			int x = m_rectGridArea.Left;
			for (int i = 0; i < m_columns.Count; i++)
			{
				GridColumn column = m_columns[i];
				if (i < m_columnIndex || !column.Visible || x >= m_rectGridArea.Right)
				{
					column.Bounds = Rectangle.Empty;
					continue;
				}
				column.Bounds = new Rectangle(x, m_rectHeader.Top, column.Width, m_rectHeader.Height);
				x += column.Width;
			}
			m_rightGridAreaBound = Math.Min(x, m_rectGridArea.Right);

			if (GridControlData == null || m_columns.Count == 0 || GridControlData.GetRowCount() == 0 ||
				GetNextVisibleColumnIndex(-1, true) == -1)
			{
				for (int i = 0; i < m_cells.Count; i++)
					((Cell)m_cells[i]).Dispose();
				m_cells.Clear();
				m_bottomGridAreaBound = m_rectGridArea.Top;
				return;
			}

			int lastRow = m_rowIndex;
			int lastColumn = m_columnIndex;
			GetLastRowAndColumnOnPage(ref lastRow, ref lastColumn);
			GridSelectionRange range = new GridSelectionRange();
			range.Start = new Point(m_columnIndex, m_rowIndex);
			range.End = new Point(lastColumn, lastRow);
			CalcCellRects(m_rectGridArea, range, m_cells);
			// Each cell has its style from the start, so editing and measuring work before the next paint.
			for (int i = 0; i < m_cells.Count; i++)
			{
				Cell cell = (Cell)m_cells[i];
				cell.Style = RetrieveCellVisualStyle(cell);
			}

			int y = m_rectGridArea.Top;
			for (int j = m_rowIndex; j <= lastRow; j++)
			{
				GridDataRow row = GridControlData.GetRow(j, m_sortedColumn);
				if (row == null || !row.Visible)
					continue;
				int height = GetRowHeight(row);
				Cell marginCell = new Cell(this, -1, j);
				marginCell.Row = row;
				marginCell.Bounds = new Rectangle(m_rectLeftMargin.Left, y, m_rectLeftMargin.Width, height);
				marginCell.FullBounds = marginCell.Bounds;
				m_marginCells.Add(marginCell);
				y += height;
				if (y > m_rectGridArea.Bottom)
					break;
			}
			m_bottomGridAreaBound = Math.Min(y, m_rectGridArea.Bottom);
		}

		/// <summary>
		/// From the given first row and column, finds the last row and column that still show
		/// (partly) in the grid area.
		/// </summary>
		public void GetLastRowAndColumnOnPage(ref int lastRow, ref int lastColumn)
		{
			int height = 0;
			int last = lastRow;
			int rowCount = GridControlData.GetRowCount();
			for (int j = lastRow; j < rowCount; j++)
			{
				GridDataRow row = GridControlData.GetRow(j, m_sortedColumn);
				if (row == null || !row.Visible)
					continue;
				last = j;
				height += GetRowHeight(row);
				if (height >= m_rectGridArea.Height)
					break;
			}
			lastRow = last;

			int width = 0;
			last = lastColumn;
			for (int i = lastColumn; i < m_columns.Count; i++)
			{
				if (!m_columns[i].Visible)
					continue;
				last = i;
				width += m_columns[i].Width;
				if (width >= m_rectGridArea.Width)
					break;
			}
			lastColumn = last;
		}

		private int HeaderHeight
		{
			get
			{
				if (m_headerHeight < 0)
				{
					GridCellVisualStyle style = HeaderVisualStyle;
					Font font = style.Font ?? Font;
					int height = TextRenderer.MeasureText("Wg", font).Height + style.Padding.Vertical + 4;
					for (int i = 0; i < m_columns.Count; i++)
					{
						GridColumn column = m_columns[i];
						if (column.Visible && column.ShowImage && column.ColumnImage != null)
							height = Math.Max(height, column.ColumnImage.Height + style.Padding.Vertical + 4);
					}
					m_headerHeight = Math.Max(height, style.Height);
				}
				return m_headerHeight;
			}
		}

		private int DefaultRowHeight
		{
			get { return RowVisualStyle.Height > 0 ? RowVisualStyle.Height : Font.Height + 7; }
		}

		private int GroupItemHeight
		{
			get
			{
				if (m_groupItemHeight < 0)
				{
					Font font = GroupNodeVisualStyle.Font ?? Font;
					int height = Math.Max(font.Height + 8, GroupCell.ExpandBoxOffset.Y + 15);
					m_groupItemHeight = Math.Max(height, GroupNodeVisualStyle.Height);
				}
				return m_groupItemHeight;
			}
		}

		private int GroupBoxItemHeight
		{
			get { return GroupBoxFont.Height + 8; }
		}

		private int GroupAreaHeight()
		{
			if (!ShowGroupBox)
				return 0;
			int itemHeight = GroupBoxItemHeight;
			int count = Math.Max(1, m_groupColumns.Count);
			return GridVisualStyle.GroupAreaPadding * 2 + itemHeight +
				(count - 1) * (itemHeight / 2 + DefaultGroupBoxVertConnectLineHeight);
		}

		/// <summary>
		/// Places the grouped columns in the group box as a staircase, each one starting where the
		/// connector from the previous one ends.
		/// </summary>
		private void LayoutGroupColumns()
		{
			int itemHeight = GroupBoxItemHeight;
			int x = m_rectGroupArea.Left + GridVisualStyle.GroupAreaPadding;
			int y = m_rectGroupArea.Top + GridVisualStyle.GroupAreaPadding;
			for (int i = 0; i < m_groupColumns.Count; i++)
			{
				GridColumn column = (GridColumn)m_groupColumns[i];
				int width = TextRenderer.MeasureText(column.ColumnName ?? "", GroupBoxFont).Width + 28;
				column.GroupModeBounds = new Rectangle(x, y, width, itemHeight);
				x += width;
				y += itemHeight / 2 + DefaultGroupBoxVertConnectLineHeight;
			}
		}

		public int GetRowHeight(int rowIndex)
		{
			return GetRowHeight(GridControlData.GetRow(rowIndex, m_sortedColumn));
		}

		/// <summary>
		/// Height of a row on screen: the group node height, the row style height (identical
		/// mode), or the row's own height grown to its content, plus the preview pane.
		/// </summary>
		public int GetRowHeight(GridDataRow row)
		{
			if (row == null || GridControlData == null)
				return 0;
			if (IsVirtualMode)
				return DefaultRowHeight;
			if (!GridControlData.HideFilteredRows && row.Filtered)
				return 0;

			int height;
			if (row is GroupNode)
				height = GroupItemHeight;
			else if (RowHeightMode == RowHeightType.Identical)
				height = DefaultRowHeight;
			else
			{
				height = GridControlData.GetRowHeight(row, DefaultRowHeight);
				if (row.AutoFitContent && !GridControlData.DisableAutoFitRowContent && row.ContentHeight > height)
					height = row.ContentHeight;
			}
			return height + GetRowExtraHeight(row, false);
		}

		/// <summary>
		/// Height of the preview pane under the cells of a row; 0 without preview data.
		/// </summary>
		public int GetRowExtraHeight(GridDataRow row, bool alternate)
		{
			if (!EnablePreviewPane || row == null || row is GroupNode || row.PreviewData == null ||
				row.PreviewData.ToString().Length == 0)
				return 0;
			if (m_previewHeight < 0)
				m_previewHeight = (PreviewPaneVisualStyle.Font ?? Font).Height + 4;
			return m_previewHeight;
		}

		public void ResetRowPreviewHeight()
		{
			m_previewHeight = -1;
		}

		/// <summary>
		/// Spreads the header width over the visible columns by their Weight; fixed-size columns
		/// keep their width.
		/// </summary>
		public void ResizeColumnsFill(ResizeColumnsFillMode mode, GridColumn changedColumn)
		{
			m_autoResizingColumns++;
			try
			{
				int fixedWidth = 0;
				for (int i = 0; i < m_columns.Count; i++)
				{
					if (m_columns[i].Visible && m_columns[i].IsFixedSize)
						fixedWidth += m_columns[i].Width;
				}
				m_nonFillColumnWidth = fixedWidth;
				int space = m_rectHeader.Width - fixedWidth;
				if (space <= 0)
					return;
				// Weights are fractions of the fill space scaled to ushort.MaxValue, as the Width
				// and Weight handlers of ColumnPropertyChanged keep them.
				float totalWeight = 0;
				for (int i = 0; i < m_columns.Count; i++)
				{
					GridColumn column = m_columns[i];
					if (!column.Visible || column.IsFixedSize)
						continue;
					if (column.Weight <= 0)
						column.Weight = (float)column.Width * ushort.MaxValue / space;
					totalWeight += column.Weight;
				}
				if (totalWeight <= 0)
					return;
				for (int i = 0; i < m_columns.Count; i++)
				{
					GridColumn column = m_columns[i];
					if (column.Visible && !column.IsFixedSize)
						column.Width = Math.Max(column.MinWidth, (int)(space * column.Weight / totalWeight));
				}
			}
			finally
			{
				m_autoResizingColumns--;
			}
		}

		/// <summary>
		/// Re-lays out the columns after a change of their order, visibility or freezing.
		/// </summary>
		public void AdjustGridColumns(bool resetTotals)
		{
			if (resetTotals)
			{
				ResetTotalColumnWidth();
				ResetColumnPageCount();
			}
			m_totalVisibleColumns = GetVisibleColumnCount();
			if (m_columnIndex >= m_columns.Count)
				m_columnIndex = Math.Max(0, GetNextVisibleColumnIndex(-1, true));
		}

		/// <summary>
		/// Index of the last frozen column among the leading frozen columns, or -1.
		/// </summary>
		public int FindLastFrozenColumnIndex()
		{
			int index = -1;
			for (int i = 0; i < m_columns.Count; i++)
			{
				if (!m_columns[i].IsFrozen)
					break;
				index = i;
			}
			return index;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (m_initialized)
				AdjustLayout(false, false, true, true);
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			if (m_initialized)
				AdjustLayout();
		}

		#endregion

		#region Columns

		public GridColumn ColumnFromDataIndex(int dataIndex)
		{
			for (int i = 0; i < m_columns.Count; i++)
			{
				if (m_columns[i].DataIndex == dataIndex)
					return m_columns[i];
			}
			return null;
		}

		/// <summary>
		/// Index of the next visible column after (or before) index; index itself when there is
		/// none. -1 starts from the first column.
		/// </summary>
		public int GetNextVisibleColumnIndex(int index, bool forward)
		{
			int i = index;
			while (true)
			{
				i += forward ? 1 : -1;
				if (i < 0 || i >= m_columns.Count)
					return index;
				if (m_columns[i].Visible)
					return i;
			}
		}

		/// <summary>
		/// The next visible column after (or before) column; null column starts at the first
		/// (or last). Null when there is none.
		/// </summary>
		public GridColumn GetNextVisibleColumn(GridColumn column, bool forward)
		{
			int i = column == null ? (forward ? -1 : m_columns.Count) : m_columns.IndexOf(column);
			while (true)
			{
				i += forward ? 1 : -1;
				if (i < 0 || i >= m_columns.Count)
					return null;
				if (m_columns[i].Visible)
					return m_columns[i];
			}
		}

		#endregion

		#region Hit testing

		/// <summary>
		/// The cell at point: part is Content inside the cell, Interior on its grid line.
		/// </summary>
		public Cell CellFromPoint(Point point, ref CellPart part)
		{
			part = CellPart.None;
			if (!m_rectGridArea.Contains(point))
				return null;
			for (int i = m_cells.Count - 1; i >= 0; i--)
			{
				Cell cell = (Cell)m_cells[i];
				if (cell.Bounds.Contains(point))
				{
					part = CellPart.Content;
					return cell;
				}
				if (cell.FullBounds.Contains(point))
				{
					part = CellPart.Interior;
					return cell;
				}
			}
			return null;
		}

		/// <summary>
		/// The column header (or grouped column in the group box) at point. Near the header's
		/// edges the part is LeftBorder/RightBorder, on the filter button FilterBox.
		/// </summary>
		public GridColumn ColumnFromPoint(Point point, ref CellPart part, ref int index, bool fromFieldChooser)
		{
			part = CellPart.None;
			index = -1;
			if (m_rectGroupArea.Contains(point))
			{
				for (int i = 0; i < m_groupColumns.Count; i++)
				{
					GridColumn column = (GridColumn)m_groupColumns[i];
					if (column.GroupModeBounds.Contains(point))
					{
						part = CellPart.Interior;
						index = m_columns.IndexOf(column);
						return column;
					}
				}
				return null;
			}
			if (!m_rectHeader.Contains(point))
				return null;

			int firstVisible = GetNextVisibleColumnIndex(-1, true);
			for (int i = 0; i < m_columns.Count; i++)
			{
				GridColumn column = m_columns[i];
				Rectangle bounds = column.Bounds;
				if (bounds.IsEmpty || point.X < bounds.Left || point.X >= bounds.Right)
					continue;
				index = i;
				if (point.X < bounds.Left + 3 && i != firstVisible)
					part = CellPart.LeftBorder;
				else if (point.X >= bounds.Right - 3 && !column.IsFixedSize)
					part = CellPart.RightBorder;
				else if (column.EnableFilter && point.X >= bounds.Right - FilterButtonWidth)
					part = CellPart.FilterBox;
				else
					part = CellPart.Interior;
				return column;
			}
			return null;
		}

		/// <summary>
		/// The row header at point: TopBorder/BottomBorder near its edges (not above the first
		/// one), Interior elsewhere.
		/// </summary>
		public Cell MarginCellFromPoint(Point point, ref CellPart part)
		{
			part = CellPart.None;
			for (int i = 0; i < m_marginCells.Count; i++)
			{
				Cell cell = (Cell)m_marginCells[i];
				Rectangle bounds = cell.Bounds;
				if (!bounds.Contains(point))
					continue;
				if (point.Y < bounds.Top + 2 && i > 0)
					part = CellPart.TopBorder;
				else if (point.Y >= bounds.Bottom - 3)
					part = CellPart.BottomBorder;
				else
					part = CellPart.Interior;
				return cell;
			}
			return null;
		}

		/// <summary>
		/// True when point falls on the expand box of a group node cell.
		/// </summary>
		public bool IsExpandBoxClicked(Cell cell, Point point)
		{
			GroupCell groupCell = cell as GroupCell;
			if (groupCell == null || !(cell.Row is GroupNode))
				return false;
			Rectangle rect = groupCell.CalcExpandBoxRect(cell.CalcContentRect());
			GridCalcExpandBoxRectEventArgs e = new GridCalcExpandBoxRectEventArgs(cell, rect);
			RaiseCalcExpandBoxRectEvent(e);
			if (e.Handled)
				rect = e.ExpandBoxRect;
			rect.Inflate(2, 2);
			return rect.Contains(point);
		}

		/// <summary>
		/// The grouped column before which a column dropped at x goes; null appends.
		/// </summary>
		public GridColumn FindGroupColumn(int x)
		{
			for (int i = 0; i < m_groupColumns.Count; i++)
			{
				GridColumn column = (GridColumn)m_groupColumns[i];
				Rectangle bounds = column.GroupModeBounds;
				if (x < bounds.Left + bounds.Width / 2)
					return column;
			}
			return null;
		}

		/// <summary>
		/// Shows the arrows above and below the header where a dragged column would be dropped.
		/// </summary>
		public void DisplayInsertionMark(Point screenPoint)
		{
			Point point = PointToClient(screenPoint);
			CellPart part = CellPart.None;
			int index = 0;
			GridColumn column = m_rectHeader.Contains(point) ? ColumnFromPoint(point, ref part, ref index, false) : null;
			if (column == null)
			{
				m_upArrow.Visible = false;
				m_downArrow.Visible = false;
				return;
			}
			Rectangle bounds = column.Bounds;
			int x = point.X < bounds.Left + bounds.Width / 2 ? bounds.Left : bounds.Right;
			m_downArrow.Location = new Point(x - m_downArrow.Width / 2, bounds.Top - m_downArrow.Height);
			m_upArrow.Location = new Point(x - m_upArrow.Width / 2, bounds.Bottom);
			m_downArrow.Visible = true;
			m_upArrow.Visible = true;
			m_downArrow.BringToFront();
			m_upArrow.BringToFront();
		}

		#endregion
	}
}
