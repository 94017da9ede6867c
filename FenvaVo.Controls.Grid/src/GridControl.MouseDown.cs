/*
 * Handles a mouse press on the grid by testing the grid's regions in a fixed order. An active edit
 * must end first, and a content cell may consume the press. After that the select-all corner, the
 * group area, the column header, the row margin and finally the grid cells are tried. Header
 * presses start column dragging, column selection or column resizing; margin presses start row
 * resizing or row selection; cell presses update the current range and the list of extra ranges
 * and may begin editing. Selection-changed events are held off while ranges are rebuilt, then
 * raised once only if the selection differs from a snapshot taken before the change.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;

using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using FenvaVo.Visualization;
using FenvaVo.Shared.Localization;

namespace FenvaVo.Controls.Grid
{
	/// <summary>
	/// Represents a grid control that allows users data representation via
	/// a flat(raw) or hierarchical views.
	/// </summary>
	public partial class GridControl : Control, ISupportInitialize, ISerializable, IToolTipInfoProvider
	{
		#region protected:methods

		/// <summary>
		/// Occurs when the mouse pointer is over a control and a mouse button is pressed.
		/// </summary>
		/// <param name="e">MouseEventArgs that contains the event data.</param>
		protected override void OnMouseDown(MouseEventArgs e)
		// --- In  :
		// --- Out :
		// --- Returns :
		// --- Effect : Occurs when the mouse pointer is over a control and a
		//          mouse button is pressed.
		{
			// The base call raises MouseDown to subscribers before any grid logic runs; Focus
			// makes later keyboard handling apply to this grid.
			base.OnMouseDown(e);
			Focus();

			Cell cell;
			CellPart cellPart;
			Rectangle r;

			bool bShift, bControl;
			GridSelectionRange oldSelectionRange;

			// A cell being edited must be committed first; if OnEndEdit refuses, the press is
			// dropped so focus and selection stay on that cell.
			if (m_editedCell != null && !OnEndEdit(m_editedCell))
			{
				return; // Do not change selection if a current cell cannot be left
			}

			// While a header or group drag is already under way, a further press starts nothing
			// new.
			if (m_dragHeaderMode != HeaderDragMode.None)
			{
				return ;
			}

			// The hit area is the grid area resized to end at the right and bottom grid bounds,
			// joined with the header, left margin, select-all corner and group area. A press
			// outside all of them releases capture and does nothing.
			r = m_rectGridArea;
			r.Width = m_rightGridAreaBound - r.Left;
			r.Height = m_bottomGridAreaBound - r.Top;

			r = Rectangle.Union(r, m_rectHeader);
			r = Rectangle.Union(r, m_rectLeftMargin);
			r = Rectangle.Union(r, m_rectSelectAllArea);
			r = Rectangle.Union(r, m_rectGroupArea);

			if (!r.Contains(e.Location))
			{
				Capture = false;
				return ;
			}

			bool onMouseDown = false;
			// Only presses on a cell's content part are offered to the cell. Its result,
			// onMouseDown, is also required later before editing can begin.
			if (m_rectGridArea.Contains(e.Location))
			{
				cellPart = CellPart.None;
				cell = CellFromPoint(e.Location, ref cellPart);

				Debug.Assert((cell != null && cellPart != CellPart.None) || (
							 cell == null && cellPart == CellPart.None));

				if (cellPart == CellPart.Content)
				{
					bool needSkip = false;
					// The cell can set needSkip to stop the grid's own handling, which includes
					// selection changes.
					onMouseDown = cell.OnMouseDown(e, ref needSkip);
					if (onMouseDown)
					{
						SetPressedCell(cell);
					}

					if (needSkip)
					{
						return; // Cell operations takes precedence of GridControl
					}
				}
			}

			// The menu is shown here, but processing goes on, so a right press can still change
			// the selection below.
			if (ShowContextMenuOnMouseDown && e.Button == MouseButtons.Right)
			{
				ShowContextMenu(e); // Allows to display context menu immediately on right mouse button event
			}

			// A press in the select-all corner while it is disabled or selection is off is not
			// consumed here and falls to the branches below.
			if (m_rectSelectAllArea.Contains(e.Location) && EnableSelectAllArea
						&& SelectionType != GridSelectionType.None)
			{
				SelectAll();
			}
			else if (m_rectGroupArea.Contains(e.Location))
			{
				// Only the left button can start dragging a column out of the group area.
				if (e.Button != MouseButtons.Left)
				{
					Capture = false;
					return ;
				}

				CellPart part = CellPart.None;
				int index = 0;

				// A hit on a column enters DragGroup mode and stores the column and press point as
				// the drag origin; a miss changes nothing.
				GridColumn column = ColumnFromPoint(e.Location, ref part, ref index, false);
				if (column != null)
				{
					m_dragHeaderMode = HeaderDragMode.DragGroup;
					m_selectedColumn = column;
					m_dragHeaderHotPoint = e.Location;
				}
				GC.KeepAlive(this);
			}
			else
			{
				bool doRefresh = false;
				// With SingleRowSelection both modifiers are ignored, so every click replaces the
				// selection.
				bControl = (ModifierKeys & Keys.Control) != 0;
				bShift = (ModifierKeys & Keys.Shift) != 0;
				if (SingleRowSelection)
				{
					bControl = false;
					bShift = false;
				}

				CellPart partHeader = CellPart.None;
				if (m_rectHeader.Contains(e.Location))
				{
					int index = 0;
					Debug.Assert(m_visibleColumns.Count > 0);

					// index receives the position of the hit column and is used below for column
					// ranges and resize tracking.
					GridColumn column = ColumnFromPoint(e.Location, ref partHeader, ref index, false);

					if (column == null)
					{
						GC.KeepAlive(this);
						return ;
					}

					// A right press always counts as an interior press, so borders and the filter
					// box act only on other buttons.
					if (e.Button == MouseButtons.Right)
					{
						partHeader = CellPart.Interior;
					}
					else if (partHeader == CellPart.FilterBox)
					{
						// The FilterMenuNeeded handler supplies the menu. It is shown in screen
						// coordinates below the header, FilterButtonWidth to the left of the
						// column's right edge.
						GridFilterMenuNeededEventArgs args = new GridFilterMenuNeededEventArgs(column);
						OnFilterMenuNeeded(args);

						ContextMenuStrip strip = args.FilterMenu;
						if (strip != null)
						{
							if (strip.Handle != IntPtr.Zero)
							{
								GlobalUtils.EnableWindowRoundedCorners(args.FilterMenu.Handle, GlobalSettings.WindowCornersType);
							}

							r = column.Bounds;
							Rectangle rectScreen = RectangleToScreen(r);

							Point pt = new Point(rectScreen.Right - FilterButtonWidth, rectScreen.Bottom);
							args.FilterMenu.Show(pt);
						}
						GC.KeepAlive(this);
						return;
					}

					// Border parts leave the switch to start resizing below; interior and content
					// parts select or drag and return; every other part returns.
					switch (partHeader)
					{
						case CellPart.LeftBorder: // Resize the column to the left
						case CellPart.RightBorder: // Resize the column to the right
							break ;

						case CellPart.Interior:
						case CellPart.Content: // Left rect of the column header
							// In SortOrDrag mode a left press marks the column selected and enters
							// DragHeader mode, while a right press just releases capture.
							if (HeaderClickAction == GridColumnHeaderClickAction.SortOrDrag)
							{
								if (e.Button == MouseButtons.Right)
								{
									Capture = false ;
									return ;
								}
								column.Selected = true ;
								m_selectedColumn = column ;
								m_dragHeaderHotPoint = e.Location;
								m_dragHeaderMode = HeaderDragMode.DragHeader ;
								Refresh(); // draw focus indicator
								return ;
							}

							// Snapshot of the selection, compared after the rebuild to decide
							// whether to raise SelectionChanged.
							oldSelectionRange = new GridSelectionRange(this,
												CurrentSelection);

							m_enableSelectionChangedEvent = false ;

							if (!bControl && !bShift)
							{
								ClearSelection() ;
								doRefresh = true ;
							}

							// The selection was already cleared above; the change events are
							// turned back on before this path returns.
							if (SelectionType == GridSelectionType.None)
							{
								m_enableSelectionChangedEvent = true ;
								return ;
							}

							// Only with HeaderClickAction None does a header click select columns.
							// Ctrl alone stores the current range in m_selectionRanges and starts
							// a new one; Shift keeps StartX and moves EndX. For example, click
							// column 2 and then shift-click column 5 to get StartX 2 and EndX 5.
							if (HeaderClickAction == GridColumnHeaderClickAction.None)
							{
								if (bControl && !bShift && CurrentSelection != null
										&& !IsRangeSelected(CurrentSelection))
								{
									m_selectionRanges.Add(CurrentSelection);
									CurrentSelection = null;
								}

								if (CurrentSelection == null)
								{
									CurrentSelection = new GridSelectionRange(this) ;
									CurrentSelection.StartX = index;
									FocusedItemLocation = new Point(index, m_rowIndex);
								}

								CurrentSelection.IsColumnRange = true;
								CurrentSelection.EndX = index;
								// Capture keeps mouse messages coming to the grid after the
								// pointer leaves it, with m_hotPoint as the origin.
								if (e.Button != MouseButtons.Right)
								{
									Capture = true ;
									m_hotPoint = e.Location;
								}

								doRefresh = true;
							}

							m_enableSelectionChangedEvent = true ;
							if (GridSelectionRange.Compare(CurrentSelection, oldSelectionRange)
												!= 0)
							{
								OnSelectionChanged(new EventArgs());
							}

							if (doRefresh)
							{
								Refresh(); // may be optimized...
							}

							return ;

						default:
							return ;
					} // switch

					// Resize tracking starts here; DisableRecalcScroll is set before the
					// left-border check can return.
					m_trackColumnSize = true;
					DisableRecalcScroll = true;
					m_trackedColumnIndex = index;
					column = m_columns[index];
					// A left-border press resizes the column returned by GetNextVisibleColumn with
					// false; if there is none, nothing is tracked.
					if (partHeader == CellPart.LeftBorder)
					{
						column = GetNextVisibleColumn(column, false);
						if (column == null)
						{
							return ;
						}
						m_trackedColumnIndex = m_columns.IndexOf(column);
					}

					Capture = true;
					m_hotPoint = e.Location;
					m_trackColumnHeader = HeaderTrackState.Pressed ;

					// Without live resizing, two 1-pixel vertical lines mark the column's left and
					// right edges over the grid height.
					if (!ResizeColumnsWithContext)
					{
						Rectangle rectCol = column.Bounds;

						m_leftColumnLimit = new Rectangle(rectCol.Left - 1, rectCol.Bottom,
										1, m_rectGridArea.Height);
						m_rightColumnLimit = new Rectangle(rectCol.Right - 1, rectCol.Bottom,
										1, m_rectGridArea.Height);

						rectCol = column.Bounds;
						int gridColWidth = m_rectGridArea.Width - rectCol.X;
						// Maximum width is the margin width plus the grid width to the right of
						// the column's X. For example, a margin of 40, a grid width of 800 and X
						// of 300 give 540.
						m_maxColumnTrackedWidth = (m_rectLeftMargin.Width + gridColWidth);

						// In Fill mode, visible columns to the right keep room: fixed ones at full
						// width and others at MinWidth, plus 1 pixel per column, visible or not.
						// For example, right-hand columns of fixed 100 and minimum 50 with 6
						// columns give 540 - 150 - 6 = 384.
						if (AutoSizeColumnMode == GridAutoSizeColumnMode.Fill)
						{
							int lockedWidth = 0;
							for (int i = m_trackedColumnIndex + 1; i < m_columns.Count; ++i)
							{
								GridColumn lockCol = m_columns[i];
								if (lockCol.Visible)
								{
									if (lockCol.IsFixedSize)
									{
										lockedWidth = lockedWidth + lockCol.Width;
									}
									else
									{
										lockedWidth = lockedWidth + lockCol.MinWidth;
									}
								}
							}

							m_maxColumnTrackedWidth = m_maxColumnTrackedWidth - lockedWidth - 1*m_columns.Count;
						}

						// GetHdc locks the Graphics, so ReleaseHdc must run before the Graphics is
						// disposed.
						using (Graphics g = CreateGraphics())
						using (DrawManager dm = new DrawManager(g))
						{
							IntPtr hdc = g.GetHdc();
							DrawManager.DrawDragRect(hdc, m_leftColumnLimit);
							DrawManager.DrawDragRect(hdc, m_rightColumnLimit);
							g.ReleaseHdc(hdc);
						}
					}
				}
				else
				{
					if (m_rectLeftMargin.Contains(e.Location))
					{
						Cell marginCell = MarginCellFromPoint(e.Location, ref partHeader);

						if (marginCell == null)
						{
							GC.KeepAlive(this);
							return;
						}

						// A right press is treated as an interior press and gives up capture, so
						// it never starts a row resize.
						Capture = true;
						if (e.Button == MouseButtons.Right)
						{
							partHeader = CellPart.Interior;
							Capture = false;
						}
						m_hotPoint = e.Location;
						switch (partHeader)
						{
							// A top-border press resizes the row above, which is the previous
							// entry in m_marginCells.
							case CellPart.TopBorder:
							case CellPart.BottomBorder:
								m_trackedMarginCell = marginCell;
								int marginCellIndex = m_marginCells.IndexOf(marginCell);
								if (partHeader == CellPart.TopBorder)
								{
									m_trackedMarginCell = (Cell)m_marginCells[marginCellIndex - 1];
								}

								if (!ResizeRowsWithContext)
								{
									Rectangle rectRow = m_trackedMarginCell.Bounds;

									// Without live resizing, horizontal 1-pixel lines at the row's
									// top and bottom start at the margin cell's right edge and
									// span the grid width.
									m_topRowLimit = new Rectangle(rectRow.Right, rectRow.Top,
													m_rectGridArea.Width, 1);
									m_bottomRowLimit = new Rectangle(rectRow.Right, rectRow.Bottom,
													m_rectGridArea.Width, 1);

									rectRow = m_trackedMarginCell.Bounds;

									// Maximum height is the header height plus the grid and group
									// heights below the row's Y.
									int gridRowHeight = m_rectGridArea.Height - rectRow.Y + m_rectGroupArea.Height;
									m_maxRowTrackedHeight = (m_rectHeader.Height + gridRowHeight);

									using (Graphics g = CreateGraphics())
									using (DrawManager dm = new DrawManager(g))
									{
										IntPtr hdc = g.GetHdc();
										DrawManager.DrawDragRect(hdc, m_topRowLimit);
										DrawManager.DrawDragRect(hdc, m_bottomRowLimit);
										g.ReleaseHdc(hdc);
									}
								}

								m_trackRowSize = true;

								return ;

							case CellPart.Interior: // Left rect of the row header
							case CellPart.Content: // Row header cell
								if (SelectionType == GridSelectionType.None)
								{
									return ;
								}

								Debug.Assert(m_marginCells.Count > 0 && SelectionType != GridSelectionType.None);
								GridSelectionRange oldRange = new GridSelectionRange(this,
																CurrentSelection);

								m_enableSelectionChangedEvent = false;

								// Plain click clears the selection; Ctrl alone keeps the current
								// range as an extra one; Shift keeps StartY and only moves EndY.
								if (!bControl)
								{
									if (!bShift)
									{
										ClearSelection();
									}
								}
								else
								{
									if (!bShift && CurrentSelection != null
												&& !IsRangeSelected(CurrentSelection))
									{
										m_selectionRanges.Add(CurrentSelection);
										CurrentSelection = null;
									}
								}

								if (CurrentSelection == null)
								{
									CurrentSelection = new GridSelectionRange(this) ;
									CurrentSelection.StartY = marginCell.RowIndex;
									FocusedItemLocation = new Point(m_columnIndex, marginCell.RowIndex);
								}

								CurrentSelection.IsRowRange = true;
								CurrentSelection.EndY = marginCell.RowIndex;

								m_enableSelectionChangedEvent = true;
								if (GridSelectionRange.Compare(CurrentSelection, oldRange)
													!= 0)
								{
									OnSelectionChanged(new EventArgs());
								}

								Refresh();

								return ;
						} // switch
					}

					// Remaining presses hit-test the grid cells; cell is null over empty space.
					cellPart = CellPart.None;
					cell = CellFromPoint(e.Location, ref cellPart);

					// A left press on an expand box toggles that group's collapsed state, focuses
					// the cell and relays out without touching the selection.
					if (IsExpandBoxClicked(cell, e.Location)
							&& e.Button == MouseButtons.Left)
					{
						GroupNode node = (GroupNode)cell.Row;
						SetFocusedItem(new Point(cell.ColumnIndex, cell.RowIndex), cell.DataItem, true, false);
						GridControlData.Collapse(node, !node.Collapsed, false);
						AdjustLayout();
						Refresh();
						return ;
					}

					oldSelectionRange = new GridSelectionRange(this, CurrentSelection);

					m_enableSelectionChangedEvent = false ;
					// focusUnchanged is true when the press lands on the already focused cell,
					// which FirstClickOnActive editing requires; (-1, -1) stands for no cell.
					Point newFocus = (cell != null) ?
                        new Point(cell.ColumnIndex, cell.RowIndex) : new Point(-1, -1);
					bool focusUnchanged = (newFocus == FocusedItemLocation);

					if (SelectionType != GridSelectionType.None)
					{
						// Shift extends from the focused item, or turns the existing range into a
						// full range, up to the clicked cell and returns before any editing. With
						// no cell nothing changes.
						if (bShift)
						{
							if (cell != null)
							{
								if (CurrentSelection == null)
								{
									CurrentSelection = new GridSelectionRange(this);
									CurrentSelection.Start = FocusedItemLocation;
								}
								else
								{
									CurrentSelection.IsFullRange = true;
								}
								CurrentSelection.End = new Point(cell.ColumnIndex, cell.RowIndex);
								if (SelectionType == GridSelectionType.Row)
								{
									CurrentSelection.IsRowRange = true;
								}
								Refresh();
								m_enableSelectionChangedEvent = true;
								if (GridSelectionRange.Compare(CurrentSelection, oldSelectionRange) != 0)
								{
									OnSelectionChanged(new EventArgs());
								}
								return;
							}
						}
						else
						{
							if (!bControl)
							{
								if (m_rectGridArea.Contains(e.Location))
								{
									// A right press on an already selected cell keeps the whole
									// selection and releases capture.
									if ((e.Button == MouseButtons.Right) && (cell != null)
											&& CellState.Selected == (GetCellState(cell) & CellState.Selected))
									{
										Capture = false;
										return;
									}

									// A plain click inside the grid area disposes and drops all
									// extra ranges; CurrentSelection is replaced only if a cell
									// was hit.
									for (int k = 0; k < m_selectionRanges.Count; k++)
									{
										var obj2 = m_selectionRanges[k] as IDisposable;
										if (obj2 != null)
										{
											obj2.Dispose();
										}
									}
									m_selectionRanges.Clear();
								}
							}
							else if ((CurrentSelection != null) && !IsRangeSelected(CurrentSelection))
							{
								m_selectionRanges.Add(CurrentSelection);
								CurrentSelection = null;
							}

							if (cell != null)
							{
								FocusedItemLocation = new Point(cell.ColumnIndex, cell.RowIndex);
								GridSelectionRange range = new GridSelectionRange(this);
								// A merged cell selects its whole merge rectangle instead of a
								// single point.
								if (cell.Merged)
								{
									range.Start = cell.DataItem.CellMergeInfo.LeftTop;
									range.End = cell.DataItem.CellMergeInfo.RightBottom;
								}
								else
								{
									range.Start = FocusedItemLocation;
									range.End = FocusedItemLocation;
								}
								if (SelectionType == GridSelectionType.Row)
								{
									range.IsRowRange = true;
								}
								CurrentSelection = range;
							}
							doRefresh = true;
						}
					}

					// Editing needs a writable cell that accepted the press and a button other
					// than the right one. FirstClickOnActive edits at once on a second click,
					// releasing capture if editing begins. FirstClick defers editing through
					// m_beginEditTimer and records the screen position of the press.
					if (((cell != null) && !cell.ReadOnly) && (onMouseDown && (e.Button != MouseButtons.Right)))
					{
						if (focusUnchanged && (BeginEditType == BeginEditType.FirstClickOnActive))
						{
							if (OnBeginEdit(cell))
							{
								Capture = false;
							}
						}
						else if (BeginEditType == BeginEditType.FirstClick)
						{
							m_cellToEditWithDelay = cell;
							m_beginEditTimer.Enabled = true;
							m_editHotPoint = Control.MousePosition;
						}
					}
					// Events are turned back on and raised at most once for the whole change.
					m_enableSelectionChangedEvent = true;
					if (GridSelectionRange.Compare(CurrentSelection, oldSelectionRange) != 0)
					{
						OnSelectionChanged(new EventArgs());
					}

					if (doRefresh)
					{
						Refresh();
					}
				}
				
			} // !m_rectSelectAll.Contains(point)
            
        }

		#endregion
	}
}
