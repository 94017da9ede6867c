using System.Diagnostics.CodeAnalysis;
using System;
using System.Reflection;
using System.Resources;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using FenvaVo.Shared;
using FenvaVo.Shared.Extensions;
using FenvaVo.Shared.Localization;
using FenvaVo.Shared.LicManager;
using FenvaVo.Visualization;
using FenvaVo.Controls.Shared;
using FenvaVo.Controls.Shared.UI;
using FenvaVo.Controls.Grid.Formatters;
using FenvaVo.Controls.Grid.UI;
using FenvaVo.Controls.Grid.Design;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Windows.Forms.Layout;
using Design = FenvaVo.Controls.Grid.Design;

namespace FenvaVo.Controls.Grid
{
	public partial class GridControl : Control, ISupportInitialize, ISerializable, IToolTipInfoProvider
	{
		public void RedrawCell(Cell cell, Rectangle clipBounds)
		{
			Rectangle bounds = cell.FullBounds;
			// Invalidate followed by Update makes the cell repaint at once instead of waiting for
			// the next paint message.
			this.Invalidate(bounds);
			this.Update();
		}

		public void AlignScrollBars(bool forceAlign)
		{
			int bw;
			int bh;

			bool bShowHorz = forceAlign || m_horzScroll != null && m_horzScroll.Visible;
			bool bShowVert = forceAlign || m_vertScroll != null && m_vertScroll.Visible;

			if (bShowVert)
			{
				m_vertScroll.Location = new Point(this.ClientRectangle.Right - m_vertScroll.Width, this.ClientRectangle.Top);
				// The vertical bar stops above the horizontal one so they don't overlap in the
				// corner. Example: client height 300 with a 17 pixel bar gives 283.
				bh = (bShowHorz) ? this.ClientRectangle.Height - m_horzScroll.Height : this.ClientRectangle.Height;
				m_vertScroll.Height = bh;
				m_vertScroll.Anchor = AnchorStyles.Right;
			}
			else
			{
				// With no vertical bar there is nothing to scroll, so the first shown row goes
				// back to 0.
				m_rowIndex = 0;
			}

			if (bShowHorz)
			{
				m_horzScroll.Location = new Point(this.ClientRectangle.Left, this.ClientRectangle.Bottom - m_horzScroll.Height);
				bw = (bShowVert) ? this.ClientRectangle.Width - m_vertScroll.Width : this.ClientRectangle.Width;
				m_horzScroll.Width = bw;
				m_horzScroll.Anchor = AnchorStyles.Bottom;
			}

			// Keeps this control reachable until the method ends.
			GC.KeepAlive(this);
		}

		//returns a reference to the supporting column
		//If all columns use the cell color to indicate sorting status, the last one
		//will be returned
		public GridColumn FindColumnIndicatingSortStatusByCellBackColor()
		{
			// Returns the first column with the flag set; null when no column has it or there are
			// no columns.
			int i = 0;
			if (i < m_columns.Count)
			{
				do
				{
					GridColumn column = m_columns[i];
					if (column.IndicateSortStatusByCellBkColor)
					{
						return column;
					}
					i++;
				}
				while (i < m_columns.Count);
			}

			GC.KeepAlive(this);
			return null;
		}

		//fill free header area with vertical lines
		public bool FillExtraHeaders()
		{
			return (FillExtraSpaceMode == GridFillExtraSpaceMode.All
					|| FillExtraSpaceMode == GridFillExtraSpaceMode.Headers);
		}

		//fill free grid area with vertical lines
		public bool FillExtraGridArea()
		{
			return (FillExtraSpaceMode == GridFillExtraSpaceMode.All
					|| FillExtraSpaceMode == GridFillExtraSpaceMode.GridArea);
		}

		//apply control bar colors when created
		public void ApplyControlBarsColors()
		{

			if (!UseControlBarsColors)
			{
				return;
			}

			if (VisualManager.CurrentVisualStyle == VisualStyle.Office2003
				|| VisualManager.CurrentVisualStyle == VisualStyle.OfficeXP
				|| VisualManager.CurrentVisualStyle == VisualStyle.Office2007_Obsidian
				|| VisualManager.CurrentVisualStyle == VisualStyle.Office2007_Aqua)
			{
				GlobalVisualData gvd = VisualManager.GetInstance().VisualData;
				// OfficeXp gets a flat header face, the other styles a gradient from highlight to
				// face.
				if (VisualManager.CurrentVisualStyle != VisualStyle.OfficeXP)
				{
					HeaderVisualStyle.BackColor.StartColor = gvd.ClrBarHilite;
					HeaderVisualStyle.BackColor.EndColor = gvd.ClrBarFace;
				}
				else
				{
					HeaderVisualStyle.BackColor.StartColor = gvd.ClrBarFace;
					HeaderVisualStyle.BackColor.EndColor = gvd.ClrBarFace;
				}

				MarginVisualStyle.BackColor.StartColor = gvd.ClrBarFace;
				MarginVisualStyle.BackColor.EndColor = gvd.ClrBarFace;

				SelectAllVisualStyle.Back = gvd.ClrBarFace;
				SelectAllVisualStyle.TriangleStartGradient = gvd.ClrBarHilite;
				SelectAllVisualStyle.TriangleEndGradient = gvd.ClrBarHilite;
				SelectAllVisualStyle.LeftTopLine = gvd.ClrBarHilite;
				SelectAllVisualStyle.RightBottomLine = gvd.ClrBarFace;
			}

			GC.KeepAlive(this);
		}

		//Handle grid areas and capture and draw tooltip if grid cell text is too long
		public virtual void HandleTooltips(GridTooltipEventArgs e, bool forceReshow)
		{
			if (e.Text == null)
			{
				// Null text becomes empty so CompareTo below always has an instance to call on.
				e.Text = "";
			}

			string sCurrText = ToolTipControl.GetToolTip(this);
			bool bForceReshow = false;

			//If tooltip was showing a long cell text and now we hover on another cell
			//that fits to the cell (whose tooltip normally doesn't show up), 
			//we need to hide the tooltip. Furthermore sometimes hiding tooltip is slower
			//than moving mouse off/on grid control. So to fix this problem, we always
			//keep track with cell where tooltip appears and if it changes, we hide the 
			//tooltip
			if (m_toolTipCell == null || !m_toolTipCell.Equals(e.GridCell))
			{
				m_toolTipCell = e.GridCell;
				bForceReshow = true;
			}

			// Tooltip settings are rebuilt only when the text changed, none is set, or the hovered
			// cell changed.
			if (sCurrText == null || e.Text.CompareTo(sCurrText) != 0 || bForceReshow)
			{
				//When the 3rd or more tooltip appears, and we don't mouse down/up
				//tooltip can disappear and reapper in a few sec if we don't reset
				//ToolTip.ShowAlways. 
				ToolTipControl.ShowAlways = true;

				//we need to reset reshow delay, RemoveAll Hide tooltip whenever
				//we hover mouse from one cell whie tooltip is visible to another
				//cell whre tooltip doesn't appear(most likely the cell whose text 
				//fits the cell area
				if ((TooltipReshowDelay <= 0 && forceReshow) || TooltipReshowDelay > 0)
				{
					ToolTipControl.ReshowDelay = (forceReshow) ? 400 : TooltipReshowDelay;
					ToolTipControl.RemoveAll();
					ToolTipControl.Hide(this);
				}

				// When the control has no params of its own yet, they start as a copy of the
				// shared Options.
				ToolTipParams tp = ToolTipControl.GetToolTipParams(this);
				if (tp == null)
				{
					tp = new ToolTipParams();
					tp.CopyFrom(ToolTipControl.Options);
				}

				//If tooltip displays descriptin text, then bold its header--
				//caption text
				tp.BoldLabel = (e.Description != null && e.Description.Length > 0);

				ToolTipControl.SetToolTipParams(this, tp);
				ToolTipControl.SetToolTipDescription(this, e.Description);
				ToolTipControl.SetToolTipImage(this, e.Image);

				//If reshow delay is specified, we need to clear text of tool tip
				//when grid area is different to prevent showing of the toltip whose
				//text corresponds the cell text that fits to grid cell area
				if (TooltipReshowDelay > 0)
				{
					ToolTipControl.SetToolTip(this, "");
				}

				//finally set new tooltip
				ToolTipControl.SetToolTip(this, e.Text);
			}
			GC.KeepAlive(this);
		}

		//upadte column data indexes when column is added or removed
		public void UpdateColumnDataIndexes(bool addColumn, int dataIndex)
		{
			// Events are held off while indexes shift, so listeners never see the indexes half
			// updated.
			m_columns.DisableEvents = true;

			int i = 0;
			if (i < m_columns.Count)
			{
				GridColumn column;
				do
				{
					column = m_columns[i];
					// ">=" also shifts the column sitting at dataIndex. Example: adding at 2 turns
					// indexes 2 and 3 into 3 and 4, and 0 and 1 stay.
					if (column.DataIndex >= dataIndex)
					{
						column.DataIndex = (addColumn) ? (column.DataIndex + 1) : (column.DataIndex - 1);
					}
					i++;
				}
				while (i < m_columns.Count);
			}

			m_columns.DisableEvents = false;
			GC.KeepAlive(this);
		}

		//update merged cells info by row deletion/addition
		public void UpdateMergedCells(GridDataRow row, bool addRow)
		{
			GridDataItem mergedCell;
			int i;
			int j;
			// The row's index at removal time is used for both adding and removing; all merge
			// bounds below are compared against it.
			int row_index = row.IndexOnRemove;

			int index = 0;
			if (index < m_mergedCells.Count)
			{
				do
				{
					mergedCell = (GridDataItem)m_mergedCells[index];

					//when the last row of a merged cell is removed--adjust merge info
					if (row_index == mergedCell.CellMergeInfo.LeftTop.Y
						&& mergedCell.CellMergeInfo.RightBottom.Y > row_index
						&& !addRow)
					{
						mergedCell.CellMergeInfo.RightBottom.Y--;
						mergedCell.CellMergeInfo.CellSize.Height -= this.GetRowHeight(row);

						//We need to re-assing new cells to previously inserted 
						//ItemCollection. In other words, master cells can't
						//be assigned to all merged cells, hence, we need to 
						//clone that master cell, setup cloned cell as a master
						//and assign this master to rest of cells
						GridDataRow mergedRow = GridControlData.GetRow(mergedCell.CellMergeInfo.LeftTop.Y, null);
						// The clone replaces the master both in the row's cells and at the same
						// position in m_mergedCells, so the loop index still points at it.
						GridDataItem newMasterCell = (GridDataItem)mergedCell.Clone();
						mergedRow.ItemCollection[mergedCell.CellMergeInfo.LeftTop.X] = newMasterCell;
						m_mergedCells.Remove(mergedCell);
						m_mergedCells.Insert(index, newMasterCell);
						mergedCell = newMasterCell;
					}
					//Shift all merged cells whose cell merge info are in the range
					//where row is inserted
					else if (row_index > mergedCell.CellMergeInfo.LeftTop.Y && row_index <= mergedCell.CellMergeInfo.RightBottom.Y)
					{
						if (addRow)
						{
							mergedCell.CellMergeInfo.RightBottom.Y++;
							mergedCell.CellMergeInfo.CellSize.Height += this.GetRowHeight(row);
						}
						else
						{
							mergedCell.CellMergeInfo.RightBottom.Y--;
							mergedCell.CellMergeInfo.CellSize.Height -= this.GetRowHeight(row);
						}
					}
					else if (row_index <= mergedCell.CellMergeInfo.LeftTop.Y)
					{
						if (addRow)
						{
							mergedCell.CellMergeInfo.LeftTop.Y++;
							mergedCell.CellMergeInfo.RightBottom.Y++;
						}
						else
						{
							mergedCell.CellMergeInfo.LeftTop.Y--;
							mergedCell.CellMergeInfo.RightBottom.Y--;
						}
					}

					//We need to remove such merged cell info because it become normal cell
					if (mergedCell.CellMergeInfo.LeftTop == mergedCell.CellMergeInfo.RightBottom)
					{
						mergedCell.CellMergeInfo.MergeType = GridCellMergeType.None;
						m_mergedCells.Remove(mergedCell);
						// Steps back once to make up for the removal, so the cell that slid into
						// this slot is not skipped by the following index++.
						index--;
					}
					else
					{
						//update the rest of non-master cells with the same 
						//merge info as master cell
						for (j = mergedCell.CellMergeInfo.LeftTop.Y; j <= mergedCell.CellMergeInfo.RightBottom.Y; j++)
						{
							GridDataRow gridRow = GridControlData.GetRow(j, null);
							for (i = mergedCell.CellMergeInfo.LeftTop.X; i <= mergedCell.CellMergeInfo.RightBottom.X; i++)
							{
								GridDataItem dataItem = gridRow.ItemCollection[i];
								if (dataItem != mergedCell)
								{
									dataItem.CellMergeInfo.LeftTop = mergedCell.CellMergeInfo.LeftTop;
									dataItem.CellMergeInfo.RightBottom = mergedCell.CellMergeInfo.RightBottom;
								}
							}
						}
					}
					index++;
				}
				while (index < m_mergedCells.Count);
			}
			GC.KeepAlive(this);
		}

		//update merged cells by column removal or addition
		public void UpdateMergedCells(GridColumn column, bool addColumn)
		{
			GridDataItem mergedCell;
			int i;

			//we need to check whether column has been already added to
			//column collection or it is going to be added
			int colIndex = m_columns.IndexOf(column);

			// IndexOf gives -1 for a column not yet in the collection; its DataIndex then stands
			// in as the position.
			if (colIndex == -1)
			{
				colIndex = column.DataIndex;
			}

			i = 0;
			if (i < m_mergedCells.Count)
			{
				do
				{
					mergedCell = (GridDataItem)m_mergedCells[i];
					//when first column of a merged cell is removed--adjust merge info
					if (colIndex == mergedCell.CellMergeInfo.LeftTop.X
						&& mergedCell.CellMergeInfo.RightBottom.X > colIndex
						&& !addColumn)
					{
						mergedCell.CellMergeInfo.RightBottom.X--;
						mergedCell.CellMergeInfo.CellSize.Width -= column.Width;

						//We need to re-assing new cells to previously inserted 
						//ItemCollection. In other words, master cells can't
						//be assigned to all merged cells, hence, we need to 
						//clone that master cell, setup cloned cell as a master
						//and assign this master to rest of cells
						GridDataRow mergedRow = GridControlData.GetRow(mergedCell.CellMergeInfo.LeftTop.Y, null);
						GridDataItem newMasterCell = (GridDataItem)mergedCell.Clone();
						// The clone is written at colIndex + 1, the column to the right of the
						// removed first one.
						mergedRow.ItemCollection[colIndex + 1] = newMasterCell;
						m_mergedCells.Remove(mergedCell);
						m_mergedCells.Insert(i, newMasterCell);
						mergedCell = newMasterCell;
					}
					else if (colIndex > mergedCell.CellMergeInfo.LeftTop.X && colIndex <= mergedCell.CellMergeInfo.RightBottom.X)
					{
						//Although column already been added(new column), still 
						//we need to do modifications, because we need to adjust
						//other columns with cell merge info
						if (addColumn)
						{
							mergedCell.CellMergeInfo.RightBottom.X++;
							mergedCell.CellMergeInfo.CellSize.Width += column.Width;
							//We need to assign(copy) all cell merge info to a new cell
							//We need to make sure that there are cells in that colIndex
							//position as well
							int j;
							for (j = mergedCell.CellMergeInfo.LeftTop.Y; j <= mergedCell.CellMergeInfo.RightBottom.Y; j++)
							{
								GridDataRow gridRow = GridControlData.GetRow(j, null);
								GridDataItem gridCell = gridRow.ItemCollection[colIndex];

								// Rows may have no cell at the new column yet, so an empty one is
								// created before merge info is copied into it.
								if (gridCell == null)
								{
									gridCell = new GridDataItem();
									gridRow.ItemCollection[colIndex] = gridCell;
								}
								// Because colIndex > LeftTop.X here, the left neighbour lies
								// inside the merged span and carries its current merge info.
								GridDataItem mergedDataCell = gridRow.ItemCollection[colIndex - 1];

								gridCell.CellMergeInfo.CopyFrom(mergedDataCell.CellMergeInfo);
								gridCell.CellMergeInfo.MergeType = GridCellMergeType.Child;

							}
						}
						else
						{
							//when column is just removed--we need to adjust 
							//columns with cell merge info
							mergedCell.CellMergeInfo.RightBottom.X--;
							mergedCell.CellMergeInfo.CellSize.Width -= column.Width;
						}
					}
					else if (colIndex <= mergedCell.CellMergeInfo.LeftTop.X)
					{
						if (addColumn)
						{
							mergedCell.CellMergeInfo.LeftTop.X++;
							mergedCell.CellMergeInfo.RightBottom.X++;
						}
						else
						{
							mergedCell.CellMergeInfo.LeftTop.X--;
							mergedCell.CellMergeInfo.RightBottom.X--;
						}
					}

					//We need to remove such merged cell info because it become normal cell
					if (mergedCell.CellMergeInfo.LeftTop == mergedCell.CellMergeInfo.RightBottom)
					{
						mergedCell.CellMergeInfo.MergeType = GridCellMergeType.None;
						m_mergedCells.Remove(mergedCell);
						// Same step back as above, so the next merged cell is not skipped after a
						// removal.
						i--;
					}

					i++;
				}
				while (i < m_mergedCells.Count);
			}

			GC.KeepAlive(this);
		}

		//reset row height
		public void ResetTotalRowHeight()
		{
			// -1 marks the cached total as unset.
			m_totalRowHeight = -1;
		}

		//reset pages count
		public void ResetRowPageCount()
		{
			m_rowPageCount = -1;
		}

		//reset total visible rows count
		public void ResetTotalVisibleRowCount()
		{
			m_totalVisibleRows = -1;
		}

		//reset column width
		public void ResetTotalColumnWidth()
		{
			m_totalColumWidth = -1;
		}

		//reset column page count
		public void ResetColumnPageCount()
		{
			m_columnPageCount = -1;
		}

		//reset total visible columns count
		public void ResetTotalVisibleColumnCount()
		{
			m_totalVisibleColumns = -1;
		}

		//reset header height
		public void ResetHeaderHeight()
		{
			m_headerHeight = -1;
		}

		//set initialized flag
		public void SetInitializedFlag(bool value)
		{
			m_initialized = value;
		}

		//end of dragging, restore all, update and reset flags
		public virtual void EndDragColumn(GridColumn column, Point point)
		{
			int xLeft = 0;

			// Drag arrows are hidden first, so they vanish even when no column is being dragged.
			m_upArrow.Visible = false;
			m_downArrow.Visible = false;

			if (column == null)
			{
				GC.KeepAlive(this);
				return;
			}

			GridColumn destColumn;
			CellPart cellPart = CellPart.None;
			destColumn = this.ColumnFromPoint(point, ref cellPart, ref xLeft, false);

			//we don't want to do anything if source and destination columns are the same
			if (column != destColumn)
			{
				//if we are in drag group mode and dropped column is outside group area
				//remove column from grouping
				if (m_dragHeaderMode == HeaderDragMode.DragGroup
					&& !m_rectGroupArea.Contains(point))
				{
					DragDropColumnEventArgs ddcaArgs = new DragDropColumnEventArgs(column, point);
					this.raise_DropGroupColumnOutsideGroupArea(this, ddcaArgs);
					if (!ddcaArgs.Cancel)
					{
						this.RemoveGroupByColumn(column, false);
					}
				}

				//column has been dropped within group area
				if (this.ShowGroupBox && m_rectGroupArea.Contains(point))
				{
					DragDropColumnEventArgs ddcaArgs = new DragDropColumnEventArgs(column, point);
					this.raise_DropColumnOnGroupArea(this, ddcaArgs);
					if (ddcaArgs.Cancel)
					{
						GC.KeepAlive(this);
						return;
					}

					//if user swaps column within group area, remove all previously assigned
					//data mambers, and add a new ones
					if (column.CanGroupBy == true)
					{
						m_groupColumns.Remove(column);
						// The insertion point inside the group box comes from the drop X position.
						GridColumn insColumn = this.FindGroupColumn(point.X);

						//insert group data member accordingly
						if (this.InsertGroupByColumn(column, insColumn, false))
						{
							//make sure that new column is sorted because it is required
							column.SetSortStatus(column.SortedAZ);
						}
					}
					else
					{
						GC.KeepAlive(this);
						return;
					}
				}
				else if (m_rectHeader.Contains(point))
				{
					//allow user to cancel column changes
					DragDropColumnEventArgs ddcaArgs = new DragDropColumnEventArgs(column, point);
					this.raise_DropColumnOnHeader(this, ddcaArgs);
					if (ddcaArgs.Cancel)
					{
						GC.KeepAlive(this);
						return;
					}

					//swap column positions
					m_columns.DisableEvents = true;

					// The column is removed before the destination index is taken, so IndexOf
					// reflects the list without it.
					m_columns.Remove(column);
					if (destColumn != null)
					{
						Rectangle destRect = destColumn.Bounds;
						int xCenter = destColumn.Width / 2 + destRect.Left;

						// Dropping on the left half inserts before the target, the right half
						// after. Example: left 100, width 80 gives a center at 140; a drop at 130
						// goes before, one at 150 after.
						int step = (point.X < xCenter) ? 0 : 1;

						int destIndex = m_columns.IndexOf(destColumn) + step;

						m_columns.Insert(destIndex, column);
					}
					else
					{
						// A drop past the last column appends at the end.
						m_columns.Add(column);
					}

					m_columns.DisableEvents = false;

					column.Visible = true;
				}
				else if (m_dragHeaderMode == HeaderDragMode.DragHeader)
				{
					//allow user to cancel column changes
					DragDropColumnEventArgs ddcaArgs = new DragDropColumnEventArgs(column, point);
					this.raise_DropColumnOutsideGroupAndHeader(this, ddcaArgs);
					if (!ddcaArgs.Cancel)
					{
						//we need to hide column from header
						column.Visible = false;
					}
				}

				// The visible column count is recomputed before layout, since the drop may have
				// shown or hidden a column.
				m_totalVisibleColumns = GetVisibleColumnCount();
				AdjustLayout();
				Refresh();
			}
		}

		//set filter
		public void SetFilter(GridColumn column, GridSelectionRange range, bool adjustLayout)
		{
			if (column == null)
			{
				return;
			}

			int i;
			GridDataItem dataItem;
			GridDataRow gridRow;
			int totalRows;
			int startRow;
			Point p;

			int dataIndex = column.DataIndex;

			// An index outside this range ends the call without filtering anything.
			if (dataIndex < 0 || GridControlData.RowCollection.Count == 0 || dataIndex >= GridControlData.RowCollection[0].ItemCollection.Count)
			{
				GC.KeepAlive(this);
				return;
			}

			//if we specify range, start from row index from the range
			if (range != null)
			{
				range.Normalize();
			}
			// A column range, like no range, filters every row; only a row or cell range limits
			// the rows.
			startRow = (range != null && !range.IsColumnRange) ? range.StartN.Y : 0;

			//if we specify range, start filtering from range start point, otherwise
			//we filter all rows in grid
			totalRows = (range != null && !range.IsColumnRange) ? range.EndN.Y : GridControlData.RowCollection.Count - 1;

			// Row events stay off through the loop and the merged size update, and are turned on
			// again only after both.
			GridControlData.RowCollection.DisableEvents = true;
			for (i = startRow; i <= totalRows; i++)
			{
				gridRow = GridControlData.IsGroupMode && (range == null || range.IsColumnRange) ? GridControlData.RowCollection[i] : GridControlData.GetRow(i, m_sortedColumn);
				dataItem = gridRow.ItemCollection[dataIndex];

				GridFilterEventArgs filterArgs = new GridFilterEventArgs(dataIndex, i, dataItem, gridRow.Filtered);
				OnFilter(filterArgs);

				//assign filter info
				if (GridControlData.SingleFilterMode)
				{
					gridRow.Filtered = filterArgs.Filtered;
				}
				else if (dataItem != null)
				{
					dataItem.Filtered = filterArgs.Filtered;
				}
			}

			//update filter sort status
			column.FilterSortStatus |= FilterAndSortStatus.Filtered;

			// A point of (-1, -1) is passed here rather than a single cell.
			p = new Point(-1, -1);
			//UpdateMergedCellSize method will not be appliable
			//to the grid without merged cells
			UpdateMergedCellSize(p, true, false, true);

			GridControlData.RowCollection.DisableEvents = false;

			if (adjustLayout)
			{
				GridControlData.RaiseGridLayoutChanged(this, false, true);
			}
		}

		//set filter for the grid
		public void SetFilter(GridColumn column, bool adjustLayout)
		{
			SetFilter(column, null, adjustLayout);
		}

		//clear filter info, chances are that dataIndex may be invalid index,
		//because filter implicitely called in grid design mode--obviously
		//to clear filter, we need to reset all filter flags of the all rows
		public void ClearFilter(int dataIndex, GridSelectionRange range, bool adjustLayout)
		{
			int totalRows;
			int i;
			Point p;
			GridDataRow gridRow;

			//if we specify range, start from row index from the range
			if (range != null)
			{
				range.Normalize();
			}
			int startRow = (range != null && !range.IsColumnRange) ? range.StartN.Y : 0;

			//if we specify range, start filtering from range start point, otherwise
			//we filter all rows in grid
			totalRows = (range != null && !range.IsColumnRange) ? range.EndN.Y : GridControlData.RowCollection.Count - 1;

			GridControlData.RowCollection.DisableEvents = true;
			for (i = startRow; i <= totalRows; i++)
			{
				gridRow = GridControlData.IsGroupMode && (range == null || range.IsColumnRange) ? GridControlData.RowCollection[i] : GridControlData.GetRow(i, m_sortedColumn);

				//clear related data; a row with no item in the column has no filter to clear there, as SetFilter skips it
				if (GridControlData.SingleFilterMode == false
					&& dataIndex != -1)
				{
					if (gridRow.ItemCollection[dataIndex] != null)
						gridRow.ItemCollection[dataIndex].Filtered = false;
				}
				else
				{
					gridRow.Filtered = false;
				}
			}

			p = new Point(-1, -1);
			//UpdateMergedCellSize method will not applailabe
			//to the grid without merged cells
			UpdateMergedCellSize(p, true, false, true);

			GridControlData.RowCollection.DisableEvents = false;

			if (adjustLayout)
			{
				GridControlData.RaiseGridLayoutChanged(this, false, true);
			}
		}

		//clear filter info, chances are that dataIndex may be invalid index,
		//because filter implicitely called in grid design mode--obviously
		//to clear filter, we need to reset all filter flags of the all rows
		public void ClearFilter(int dataIndex, bool adjustLayout)
		{
			ClearFilter(dataIndex, null, adjustLayout);
		}

		//retrieve filter images based on filter sort status
		public virtual Image GetFilterImage(GridColumn column)
		{
			if (column == null)
			{
				return null;
			}

			if (column.FilterSortStatus == FilterAndSortStatus.None)
			{
				GC.KeepAlive(this);
				return NoSortAndFilter;
			}

			// Filtered is a flag bit, so it is tested by mask, not by equality.
			bool bFiltered = ((column.FilterSortStatus & FilterAndSortStatus.Filtered) != 0);

			if (bFiltered && !column.Sorted)
			{
				GC.KeepAlive(this);
				return FilteredNoSort;
			}

			if (column.Sorted)
			{
				if (column.SortedAZ)
				{
					GC.KeepAlive(this);
					return (bFiltered) ? FilteredSortedAZ : SortedAZ;
				}
				return (bFiltered) ? FilteredSortedZA : SortedZA;
			}

			// Reached when the status is not None but the column is neither filtered nor sorted.
			return null;
		}

		//returns true if specified column index lies within selection range
		public bool IsColumnInSelectionRange(int columnIndex)
		{
			if (CurrentSelection != null)
			{
				// A row range covers every column, so any column counts as in range.
				if (CurrentSelection.IsInRangeX(columnIndex) || CurrentSelection.IsRowRange)
				{
					GC.KeepAlive(this);
					return true;
				}
			}

			int i = 0;
			if (i < m_selectionRanges.Count)
			{
				do
				{
					GridSelectionRange range = (GridSelectionRange)m_selectionRanges[i];

					//when grid rows are selected from row area, we need to select all columns

					if (range.IsInRangeX(columnIndex) || range.IsRowRange)
					{
						return true;
					}

					i++;
				}
				while (i < m_selectionRanges.Count);
			}

			GC.KeepAlive(this);
			return false;
		}

		//returns true if specified column lies within selection range
		public bool IsColumnInSelectionRange(GridColumn column)
		{
			int columnIndex = this.m_columns.IndexOf(column);
			GC.KeepAlive(this);
			return IsColumnInSelectionRange(columnIndex);
		}

		//returns true if specified row index lies within selection range
		public bool IsRowInSelectionRange(int rowIndex)
		{

			if (CurrentSelection != null)
			{
				// A column range covers every row.
				if (CurrentSelection.IsInRangeY(rowIndex) || CurrentSelection.IsColumnRange)
				{
					GC.KeepAlive(this);
					return true;
				}
			}

			int i = 0;
			if (i < m_selectionRanges.Count)
			{
				do
				{
					GridSelectionRange range = (GridSelectionRange)m_selectionRanges[i];

					//when grid columns are selected from column area, we need to select all rows
					if (range.IsInRangeY(rowIndex) || range.IsColumnRange)
					{
						return true;
					}

					i++;
				}
				while (i < m_selectionRanges.Count);
			}
			GC.KeepAlive(this);
			return false;
		}

		//returns true if specified row lies within selection range defined
		//as row range. This method is used when selecting rows from row area 
		//-- never from cell area
		public bool IsRowSelected(int rowIndex)
		{
			// Only ranges made from the row area count here; cell ranges crossing the row do not.
			if (CurrentSelection != null && CurrentSelection.IsRowRange)
			{
				if (CurrentSelection.IsInRangeY(rowIndex))
				{
					GC.KeepAlive(this);
					return true;
				}
			}

			int i = 0;
			if (i < m_selectionRanges.Count)
			{
				do
				{
					GridSelectionRange range = (GridSelectionRange)m_selectionRanges[i];
					if (range.IsRowRange)
					{
						if (range.IsInRangeY(rowIndex))
						{
							return true;
						}
					}

					i++;
				}
				while (i < m_selectionRanges.Count);
			}
			GC.KeepAlive(this);
			return false;
		}

		//returns true if specified column is selected, not just lies
		//within selection range
		public bool IsColumnSelected(GridColumn column)
		{
			if (column == null)
			{
				return false;
			}

			if (column.Selected)
			{
				GC.KeepAlive(this);
				return true;
			}
			else
			{
				int columnIndex = m_columns.IndexOf(column);
				GC.KeepAlive(this);
				// A column not marked Selected can still be inside a selected column range.
				// IndexOf gives -1 for a column not in the collection.
				return IsColumnSelected(columnIndex);
			}
		}

		//returns true if specified column index is selected, not just lies
		//within selection range
		public bool IsColumnSelected(int columnIndex)
		{
			if (CurrentSelection != null && CurrentSelection.IsColumnRange)
			{
				if (CurrentSelection.IsInRangeX(columnIndex))
				{
					GC.KeepAlive(this);
					return true;
				}
			}

			int i = 0;
			if (i < m_selectionRanges.Count)
			{
				do
				{
					GridSelectionRange range = (GridSelectionRange)m_selectionRanges[i];
					if (range.IsColumnRange && range.IsInRangeX(columnIndex))
					{
						return true;
					}

					i++;
				}
				while (i < m_selectionRanges.Count);
			}
			GC.KeepAlive(this);
			return false;
		}

		public void LoadDefaultFilterImages(bool overrideCurrent)
		{
			ResourceManager rm = new ResourceManager("FenvaVo.Controls.Grid.FilterImages", Assembly.GetExecutingAssembly());

			// Images already set are kept unless overrideCurrent is true. The "as" cast leaves the
			// field null when the resource is missing or is not an Image.
			if (NoSortAndFilter == null || overrideCurrent)
			{
				m_imageNoSortAndFilter = rm.GetObject("NoSortAndFilter") as Image;
			}
			if (FilteredNoSort == null || overrideCurrent)
			{
				m_imageFilteredNoSort = rm.GetObject("FilteredNoSort") as Image;
			}
			if (FilteredSortedAZ == null || overrideCurrent)
			{
				m_imageFilteredSortedAZ = rm.GetObject("FilteredSortedAZ") as Image;
			}
			if (FilteredSortedZA == null || overrideCurrent)
			{
				m_imageFilteredSortedZA = rm.GetObject("FilteredSortedZA") as Image;
			}
			if (SortedAZ == null || overrideCurrent)
			{
				m_imageSortedAZ = rm.GetObject("SortedAZ") as Image;
			}
			if (SortedZA == null || overrideCurrent)
			{
				m_imageSortedZA = rm.GetObject("SortedZA") as Image; ;
			}

			GC.KeepAlive(this);
		}
	}
}
