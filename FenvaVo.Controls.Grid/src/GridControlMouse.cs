/*
 * Turns mouse and keyboard input into grid behaviour: hover highlights, cursors and tooltips, then
 * column and row resizing, header dragging, drag selection, sorting on header clicks, divider
 * double-clicks, group toggling, wheel scrolling and key handling. The move, up, double-click and
 * capture-changed handlers share tracking state kept on the control: m_trackColumnSize,
 * m_trackRowSize, m_trackColumnHeader, m_dragHeaderMode, m_dragHeaderWnd, the anchor point
 * m_hotPoint and the limit rectangles. The flags are expected to be set elsewhere in the control
 * while Capture is held. OnMouseMove reads them on each move to update the gesture, OnMouseUp
 * applies the result and clears them, and OnMouseCaptureChanged clears them if capture is lost
 * first.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Runtime.Serialization;
using FenvaVo.Shared;
using FenvaVo.Controls.Shared;
using FenvaVo.Controls.Grid.Design;

namespace FenvaVo.Controls.Grid
{
    public partial class GridControl : Control, System.ComponentModel.ISupportInitialize, ISerializable, IToolTipInfoProvider
    {
        /// <summary>
        /// Handles each move in three stages. First it updates the hovered cell and lets that cell
        /// react; if the cell's editor consumes the move, nothing else runs. While Capture is held
        /// it serves one gesture, tested in this order: an open header drag window, a right-button
        /// drag, a column resize, header tracking, a pending header drag, a row resize, and finally
        /// drag selection. Without capture it only sets cursors, highlights and tooltips for the
        /// header, the left margin or the cells under the pointer.
        /// </summary>
        protected override void OnMouseMove  (MouseEventArgs e)
        {
            // The base call runs first, so subscribers to MouseMove see the event before the grid
            // changes highlights, cursors or selection.
            base.OnMouseMove  (e);

            System.Drawing.Point ptGridPos = e.Location;
            Cell cellHighl = null;
            bool bEditorConsumed = false;

            // Only points inside m_rectGridArea can highlight a cell; anywhere else the highlight
            // is cleared.
            if (m_rectGridArea.Contains(ptGridPos))
            {
                CellPart part1 = CellPart.None;
                System.Drawing.Point ptMousePos_ = e.Location;

                cellHighl = CellFromPoint(ptMousePos_, ref part1);

                // A cell stays highlighted only if the pointer is on its Content part and its own
                // OnMouseMove returns true. A border hit, a null cell or a false return all result
                // in null, which clears the previous highlight.
                if ((cellHighl == null) || (part1 != CellPart.Content) ||
                    !cellHighl.OnMouseMove(e, ref bEditorConsumed))
                {
                    cellHighl = null;
                }
            }
            else
            {
                cellHighl = null;
            }

            // This runs on every move, with null as well as with a cell, so leaving a cell removes
            // its highlight even while a drag is running.
            SetHighlightedCell(cellHighl);

            // The flag is set only through the cell's OnMouseMove. Returning here skips all drag
            // tracking and hover handling below, but the highlight update above has already run.
            if (bEditorConsumed)
            {
                return;
            }
            
            if (Capture)
            {
                // While the drag window exists it gets every move, so none of the resize or
                // selection branches below run during a header drag.
                DragHeaderWnd wndDragHeader = m_dragHeaderWnd;

                if (wndDragHeader != null)
                {
                    wndDragHeader.Move();
                    // GC.KeepAlive keeps this control reachable until this point even if no later
                    // code uses it.
                    GC.KeepAlive(this);
                }
                else
                {
                        // A drag with the right button under capture changes nothing: no resize,
                        // header drag or selection step is taken.
                        if (e.Button == MouseButtons.Right)
                        {
                            GC.KeepAlive(this);
                        }
                        else
                        {
                            if (m_trackColumnSize)
                            {
                                Debug.Assert(m_trackedColumnIndex >= 0);

                                System.Drawing.Point point = e.Location;

                                // The shift is measured from the anchor in m_hotPoint and not from
                                // the previous move. For example, an anchor at X=200 and a pointer
                                // at X=212 give a shift of 12.
                                int nShift = point.X - m_hotPoint.X;

                                // m_trackedColumnIndex indexes m_columns directly. The assertion
                                // states it must hold a non-negative index whenever a column
                                // resize is being tracked.
                                GridColumn column = m_columns[m_trackedColumnIndex];
                                
                                if (ResizeColumnsWithContext)
                                {
                                    // The shift is added to the width without the extra part. With
                                    // no extra width, a width of 100 without extra and a shift of
                                    // 12 set Width to 112. No lower bound is checked in that
                                    // branch.
                                    int nColWidthNoExtra = column.GetWidthNoExtra();
                                    int nColWidth = column.Width;

                                    int idx = GetNextVisibleColumnIndex(-1, true);

                                    int nExtraWidth = column.ExtraWidth;
                                    if (nExtraWidth == 0)
                                    {
                                        column.Width = nColWidthNoExtra + nShift;
                                    }
                                    else
                                    {
                                        // For example, extra width 20, base width 100 and a shift
                                        // of -30 give 90. With a MinWidth of 50 the test is 90 >=
                                        // 70, so Width becomes 90. A shift of -70 gives 50, which
                                        // is below 70, and the width stays as it was.
                                        int full = nExtraWidth + nColWidthNoExtra + nShift;

                                        // With extra width present, a width below MinWidth plus
                                        // the extra is ignored rather than clamped, so the column
                                        // keeps its last valid width.
                                        if (full >= column.MinWidth + nExtraWidth)
                                        {
                                            column.Width = full;
                                        }
                                    }

                                    // m_hotPoint moves only when the width really changed. A drag
                                    // below the minimum therefore builds up shift against the old
                                    // anchor, and the edge does not move again until the pointer
                                    // comes back.
                                    if (nColWidth != column.Width)
                                    {
                                        System.Drawing.Point ptMousePos = e.Location;
                                        m_hotPoint = ptMousePos;
                                    }

                                    System.Drawing.Point ptMousePos1 = e.Location;

                                    // This branch only runs when ResizeColumnsWithContext is true,
                                    // so this test can never be met.
                                    if ((ptMousePos1.X > m_rectGridArea.Right) && !ResizeColumnsWithContext)
                                    {
                                        int nColumn = m_columns.IndexOf(column);
                                        if (nColumn != m_columnIndex)
                                        {
                                            m_horzScroll.Value = nColumn;
                                            m_columnIndex = m_horzScroll.Value;;
                                            if (m_columnIndex < 0)
                                            {
                                                m_columnIndex = 0;
                                            }

                                            AdjustLayout();
                                            Refresh();
                                        }
                                    }

                                    // During a live resize, an open editor in the resized column
                                    // is widened with it so that it stays aligned with the cell.
                                    Cell cellEdited = m_editedCell;
                                    // Only a visible editor is resized. A hidden editor in the
                                    // same column keeps its old width.
                                    if ((cellEdited != null) && cellEdited.EditControl.Visible)
                                    {
                                        System.Drawing.Point ptLocation = FocusedItemLocation;
                                        if (ptLocation.X == m_trackedColumnIndex)
                                        {
                                            // The editor gets the column's full Width, which in
                                            // this branch includes any extra width.
                                            m_editedCell.EditControl.Width = column.Width;
                                        }
                                    }
                                }
                                else
                                {
                                    // Without live resizing only a drag rectangle is moved; the
                                    // column width itself is applied once, on mouse-up, from the
                                    // distance between the left and right limits.
                                    Rectangle rectOld = m_rightColumnLimit;

                                    // The rectangle moves by the shift since the anchor. The
                                    // anchor moves only further down, when the clamped position
                                    // differs from the old one.
                                    m_rightColumnLimit.X = m_rightColumnLimit.X + nShift;

                                    // For example, with the left limit at X=100 and the right
                                    // limit moved to X=220, the width is 120. If MinWidth were
                                    // 150, the right limit would be put back to X=250.
                                    int nNewWidth = m_rightColumnLimit.X - m_leftColumnLimit.X;
                            
                                    // The new width is clamped to the range from the column's
                                    // MinWidth up to m_maxColumnTrackedWidth. The checks use the
                                    // unclamped width, so if MinWidth is above the maximum, the
                                    // maximum wins.
                                    if (nNewWidth < column.MinWidth)
                                    {
                                        m_rightColumnLimit.X = m_leftColumnLimit.X + column.MinWidth;
                                    }

                                    if (nNewWidth > m_maxColumnTrackedWidth)
                                    {
                                        m_rightColumnLimit.X = m_leftColumnLimit.X + m_maxColumnTrackedWidth;
                                    }

                                    // Nothing is redrawn and the anchor stays put when clamping
                                    // leaves the rectangle where it was. At a limit, extra pointer
                                    // travel is therefore measured against the old anchor.
                                    if (m_rightColumnLimit.X != rectOld.X)
                                    {
                                        System.Drawing.Point ptMousePos = e.Location;
                                        m_hotPoint = ptMousePos;
                                                                        
                                        // CreateGraphics draws straight onto the window outside
                                        // the normal paint cycle. Both the Graphics and the
                                        // DrawManager are disposed when the block ends.
                                        using (Graphics graphWin = CreateGraphics())
                                        {
                                            using (DrawManager dm = new DrawManager(graphWin))
                                            {
                                                // DrawDragRect is called on the rectangle's old
                                                // position and then on its new one. Drawing the old
                                                // one again is assumed to erase it, so the old
                                                // position has to be read before m_rightColumnLimit
                                                // changes, and this order must stay.
                                                IntPtr hdc = graphWin.GetHdc();
                                                
                                                DrawManager.DrawDragRect(hdc, rectOld);
                                                DrawManager.DrawDragRect(hdc, m_rightColumnLimit);
            
                                                // The device context taken with GetHdc must be
                                                // released before the Graphics object is used again
                                                // or disposed, so the release stays inside the using
                                                // block.
                                                graphWin.ReleaseHdc(hdc);
                                            }
                                        }
                                    }
                                }
                            }
                            else if (m_trackColumnHeader != HeaderTrackState.None)
                            {
                                // With any other header click action, moves during header tracking
                                // do nothing. With SortOrDrag the header is repainted on each
                                // move.
                                if (HeaderClickAction == GridColumnHeaderClickAction.SortOrDrag)
                                {
                                    CellPart part1 = CellPart.None;

                                    System.Drawing.Point ptMousePos = e.Location;

                                    int nIndex = 0;

                                    GridColumn column = ColumnFromPoint(ptMousePos, ref part1,
                                        ref nIndex, false);

                                    Refresh();
                                }
                            }
                            else if (m_dragHeaderMode != HeaderDragMode.None)
                            {
                                // Init drag mode:
                                System.Drawing.Point ptMousePos = e.Location;
                                
                                // A header drag begins only after the pointer has moved more than
                                // 5 pixels on either axis from the press point. Smaller movements
                                // stay a click, which can then sort on mouse-up.
                                if (Math.Abs(ptMousePos.X - m_dragHeaderHotPoint.X) > 5 || Math.Abs(ptMousePos.Y - m_dragHeaderHotPoint.Y) > 5)
                                {
                                    // If m_dragHeaderMode matches neither case below, the bounds
                                    // stay empty, the text stays the column name and there is no
                                    // image.
                                    Rectangle rect1 = new Rectangle();
                                    string text = m_selectedColumn.ColumnName;
                                    System.Drawing.Bitmap image = null;
                                    switch (m_dragHeaderMode)
                                    {
                                        case HeaderDragMode.DragHeader:
                                        {
                                            Rectangle rect2 = m_selectedColumn.Bounds;
                                            // The column bounds are in client coordinates. They
                                            // are converted to screen coordinates because the drag
                                            // window is placed on the screen and not inside this
                                            // control.
                                            rect1 = RectangleToScreen(rect2);
                                            // A dragged header shows its text and image only if
                                            // the column shows them. A group drag keeps the column
                                            // name and shows no image.
                                            text = m_selectedColumn.ShowText ? m_selectedColumn.ColumnName : null;
                                            image = m_selectedColumn.ShowImage ? m_selectedColumn.ColumnImage : null;
                                            break;
                                        }
                                        case HeaderDragMode.DragGroup:
                                        {
                                            Rectangle rect3 = m_selectedColumn.GroupModeBounds;
                                            rect1 = RectangleToScreen(rect3);
                                            break;
                                        }
                                    }

                                    GridColumn column1 = m_selectedColumn;
                                    // The drag window gets the column itself together with its
                                    // sort image, so the dragged header looks like the column
                                    // being moved.
                                    DragHeaderWnd wnd1 = new DragHeaderWnd(this, text,
                                        image, rect1, column1.SortImage, false, column1);
                                    // Storing the window here makes the next OnMouseMove take the
                                    // drag-window branch at the top, and lets OnMouseUp end the
                                    // drag.
                                    m_dragHeaderWnd = wnd1;
                                    wnd1.Show();
                                    // From here on the drag window owns the gesture. Later moves
                                    // go to DragHeaderWnd.Move, and mouse-up disposes the window
                                    // and calls EndDragColumn.
                                    Capture = true;
                                }
                            }
                            else if (m_trackRowSize && m_trackedMarginCell != null)
                            {
                                System.Drawing.Point point = e.Location;

                                // Row resizing measures the vertical shift from the same
                                // m_hotPoint anchor that column resizing uses.
                                int nShift = point.Y - m_hotPoint.Y;

                                GridDataRow row = m_trackedMarginCell.Row;

                                // A tracked margin cell is expected to have a row. If it has none,
                                // the move is ignored apart from the KeepAlive call.
                                Debug.Assert(row != null);

                                if (row != null)
                                {
                                    // Without live row resizing, only the bottom drag rectangle
                                    // moves. OnMouseUp applies the height from the distance
                                    // between m_topRowLimit and m_bottomRowLimit.
                                    if (!ResizeRowsWithContext)
                                    {
                                        Rectangle rectOld = m_bottomRowLimit;

                                        m_bottomRowLimit.Y = m_bottomRowLimit.Y + nShift;

                                        // For example, with the top limit at Y=300 and the bottom
                                        // limit moved to Y=322, the new height is 22.
                                        int nNewHeight = m_bottomRowLimit.Top - m_topRowLimit.Top;
                            
                                        int nMinHeight;

                                        // Rows with their own heights may be dragged down to zero.
                                        // With identical row heights, or in virtual mode, a shared
                                        // height is changed, so its floor is 5 pixels.
                                        if (RowHeightMode != RowHeightType.Identical && !IsVirtualMode)
                                        {
                                            nMinHeight = 0;
                                        }
                                        else
                                        {
                                            nMinHeight = 5;
                                        }

                                        // As with columns, both checks use the unclamped height,
                                        // so the maximum wins if it is below the floor. For
                                        // example, a floor of 5 and a height of 2 put the bottom
                                        // limit back to top plus 5.
                                        if (nNewHeight < nMinHeight)
                                        {
                                            m_bottomRowLimit.Y = m_topRowLimit.Y + nMinHeight;
                                        }

                                        if (nNewHeight > m_maxRowTrackedHeight)
                                        {
                                            m_bottomRowLimit.Y = m_topRowLimit.Y + m_maxRowTrackedHeight;
                                        }

                                        // The drag rectangle is redrawn with the same
                                        // erase-then-draw pair as the column rectangle above.
                                        // Nothing is redrawn and the anchor does not move when
                                        // clamping leaves the position unchanged.
                                        if (m_bottomRowLimit.Y != rectOld.Y)
                                        {
                                            System.Drawing.Point ptMousePos = e.Location;
                                            m_hotPoint = ptMousePos;

                                            using (Graphics graphWin = CreateGraphics())
                                            {
                                                using (DrawManager dm = new DrawManager(graphWin))
                                                {
                                                    IntPtr hdc = graphWin.GetHdc();

                                                    DrawManager.DrawDragRect(hdc, rectOld);
                                                    DrawManager.DrawDragRect(hdc, m_bottomRowLimit);

                                                    graphWin.ReleaseHdc(hdc);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (RowHeightMode != RowHeightType.Identical && !IsVirtualMode)
                                        {
                                            int nOldHeight = GetRowHeight(row);

                                            // An auto-fit row first gets its current measured
                                            // height stored explicitly, so the shift is added to
                                            // the height the user sees and not to a stale stored
                                            // value.
                                            if (row.AutoFitContent)
                                            {
                                                row.Height = nOldHeight;
                                            }

                                            int nRowHeight = GetRowHeight(row);

                                            // For example, a measured height of 20 and a shift of
                                            // 6 set Height to 26. If the resulting Height equals
                                            // the old height, the anchor stays, and later moves
                                            // keep measuring from it.
                                            row.Height = nRowHeight + nShift;

                                            if (nOldHeight != row.Height)
                                            {
                                                System.Drawing.Point ptMousePos = e.Location;
                                                m_hotPoint = ptMousePos;
                                            }
                                        }
                                        else
                                        {
                                            // In identical-height or virtual mode a resize changes
                                            // RowVisualStyle.Height, so every row changes size and
                                            // the full layout must be recalculated.
                                            RowVisualStyle.Height += nShift;

                                            // The shared height has a floor of 5. At the floor the
                                            // anchor is not moved, so for example a height of 7
                                            // with a shift of -4 gives 3, is raised to 5, and the
                                            // pointer must come back before the height grows
                                            // again.
                                            if (RowVisualStyle.Height < 5)
                                            {
                                                RowVisualStyle.Height = 5;
                                            }
                                            else
                                            {
                                                System.Drawing.Point ptMousePos = e.Location;
                                                m_hotPoint = ptMousePos;
                                            }

                                            // Unlike the per-row branch, every move here runs a
                                            // full layout pass and a repaint, because every row's
                                            // size depends on the shared height.
                                            AdjustLayout(true, true, true, true);
                                            Refresh();
                                        }
                                    }
                                }
                                // This KeepAlive call is reached after both the live and the
                                // rectangle-based row resize.
                                GC.KeepAlive(this);
                            }
                            else 
                            {
                                // Drag selection runs only when it is enabled and the selection
                                // type is not None. Otherwise a captured move with no active
                                // gesture does nothing.
                                if (EnableSelectionByDrag)
                                {
                                    if (SelectionType != GridSelectionType.None)
                                    {
                                        CellPart part1 = CellPart.None;

                                        Cell cell = null;
                                        Cell cellMargin = null;

                                        int nColumnIndex = 0;

                                        // The selection is copied before the update, and change
                                        // events are switched off while it is changed step by
                                        // step. SelectionChanged is raised at most once, and only
                                        // if the range really differs from the copy.
                                        GridSelectionRange selRangeOld = new GridSelectionRange(
                                            this, CurrentSelection);

                                        // Each way out of the block below must set this flag back
                                        // to true. The header and group-row early returns do so
                                        // themselves.
                                        m_enableSelectionChangedEvent = false;

                                        // The pointer is tested against three regions in order:
                                        // the left margin for margin cells, the header for column
                                        // ranges, and anything else for grid cells.
                                        if (m_rectLeftMargin.Contains(e.Location))
                                        {
                                            cellMargin = MarginCellFromPoint(e.Location, ref part1);
                                        }
                                        else if (m_rectHeader.Contains(e.Location))
                                        {
                                            // If the pointer is in the header but over no column,
                                            // both cellMargin and cell stay null, and the final
                                            // else below starts the scroll timer.
                                            if (ColumnFromPoint(e.Location, ref part1, ref nColumnIndex, false) != null)
                                            {
                                                // The scroll timer is stopped while the pointer is
                                                // over a real column, because no auto-scroll is
                                                // needed then.
                                                m_scrollTimer.Enabled = false;

                                                // A drag over the header extends a column range
                                                // only. If the current selection is of another kind
                                                // it is left as it is, but the method still returns
                                                // so that no cell selection is attempted.
                                                if (CurrentSelection == null || CurrentSelection.IsColumnRange)
                                                {
                                                    if (CurrentSelection == null)
                                                    {
                                                        GridSelectionRange selRange = new GridSelectionRange(
                                                            this);

                                                        System.Drawing.Point ptSelStart = new System.Drawing.Point(
                                                            nColumnIndex, m_rowIndex);

                                                        // FocusedItemLocation is assigned and then read
                                                        // back, so Start gets the value the property holds
                                                        // after the assignment and not just the raw point.
                                                        FocusedItemLocation = ptSelStart;

                                                        System.Drawing.Point ptLocation = FocusedItemLocation;
                                                        selRange.Start = ptLocation;
                                                        CurrentSelection = selRange;
                                                    }

                                                    // Row 0 is used as the end point because a column
                                                    // range covers every row.
                                                    System.Drawing.Point ptSelEnd = new System.Drawing.Point(
                                                        nColumnIndex, 0);
                                                    CurrentSelection.End = ptSelEnd;
                                        
                                                    // The flag is set back before the comparison, so
                                                    // OnSelectionChanged runs with change events already
                                                    // on again.
                                                    m_enableSelectionChangedEvent = true;
                                                    if (GridSelectionRange.Compare(CurrentSelection, selRangeOld) != 0)
                                                    {
                                                        OnSelectionChanged(new EventArgs());
                                                    }

                                                    Refresh();
                                                }

                                                m_enableSelectionChangedEvent = true;
                                                return;
                                            }
                                        }
                                        else
                                        {
                                            cell = CellFromPoint(e.Location, ref part1);
                                        }

                                        // A margin drag extends the selection only when there is
                                        // none yet or it is not a full range. With a full-range
                                        // selection the pointer is also not over a cell, so the
                                        // final else starts the scroll timer.
                                        if (cellMargin != null &&
                                            (CurrentSelection == null || !CurrentSelection.IsFullRange))
                                        {
                                            m_scrollTimer.Enabled = false;

                                            if (SelectionType != GridSelectionType.None)
                                            {
                                                if (CurrentSelection == null)
                                                {
                                                    GridSelectionRange selRange = new GridSelectionRange(
                                                        this);

                                                    // A new margin selection starts at m_columnIndex on
                                                    // the margin cell's row. The end then follows the
                                                    // margin cell under the pointer.
                                                    System.Drawing.Point ptSelStart = new System.Drawing.Point(
                                                        m_columnIndex, cellMargin.RowIndex);
                                                    FocusedItemLocation = ptSelStart;

                                                    System.Drawing.Point ptLocation = FocusedItemLocation;
                                                    selRange.Start = ptLocation;
                                                    CurrentSelection = selRange;
                                                }
                                                System.Drawing.Point ptSelEnd = new System.Drawing.Point(
                                                    cellMargin.ColumnIndex, cellMargin.RowIndex);
                                                // The existing selection keeps its start. Only its
                                                // end follows the margin cell under the pointer.
                                                CurrentSelection.End = ptSelEnd;
                                                Refresh();
                                            }
                                        }
                                        else if (cell != null)
                                        {
                                            // The scroll timer stops as soon as the pointer is
                                            // back over a cell.
                                            m_scrollTimer.Enabled = false;
                                    
                                            // With non-row selection, dragging over a group row
                                            // leaves the selection unchanged. The early return
                                            // also skips raising SelectionChanged, but turns its
                                            // events back on.
                                            if ((cell.Row is GroupNode) && SelectionType != GridSelectionType.Row)
                                            {
                                                m_enableSelectionChangedEvent = true;
                                                return;
                                            }

                                            if (SelectionType != GridSelectionType.None)
                                            {
                                                // The new range runs from FocusedItemLocation to the
                                                // cell under the pointer. It is built separately so
                                                // the merged-cell widening can run before
                                                // CurrentSelection is changed.
                                                GridSelectionRange selRange = new GridSelectionRange();
                                                
                                                System.Drawing.Point ptLocation = FocusedItemLocation;
                                                selRange.Start = ptLocation;
                                                
                                                System.Drawing.Point ptSelEnd = new System.Drawing.Point(
                                                    cell.ColumnIndex, cell.RowIndex);
                                                selRange.End = ptSelEnd;

                                                if (SelectionType == GridSelectionType.Row)
                                                {
                                                    // With row selection the range is marked as a row
                                                    // range, so the whole rows between the start and the
                                                    // end are covered.
                                                    selRange.IsRowRange = true;
                                                }
                                                
                                                // The range is widened to cover merged cells before
                                                // it is copied into CurrentSelection, so a selection
                                                // never splits a merged block.
                                                ExtendRangeOnMergedCells(selRange);

                                                // CurrentSelection must already exist here. A cell
                                                // drag copies into it and does not create it.
                                                CurrentSelection.CopyFrom(selRange);
                                                // The temporary range is disposed only if its type
                                                // implements IDisposable. The as-cast returns null
                                                // otherwise, and nothing happens.
                                                IDisposable d = selRange as IDisposable;
                                                if (d != null)
                                                {
                                                    d.Dispose();
                                                }

                                                Refresh();
                                            }
                                        }
                                        else
                                        {
                                            // The pointer is outside both the cells and the margin
                                            // while dragging, so the scroll timer is started to
                                            // auto-scroll the selection.
                                            m_scrollTimer.Enabled = true;
                                        }

                                        // This point is reached after margin drags, cell drags and
                                        // pointer positions outside both. The single comparison
                                        // with the copy decides whether SelectionChanged is raised
                                        // once for the whole move.
                                        m_enableSelectionChangedEvent = true;
                                        if (GridSelectionRange.Compare(CurrentSelection, selRangeOld) != 0)
                                        {
                                            OnSelectionChanged(new EventArgs());
                                        }
                                    }
                                }
                            }
                        }
                }
            }
            else
            {
                // Without capture, the move only updates feedback: cursor, highlights and
                // tooltips. Nothing about the data or the selection changes.
                CellPart part = CellPart.None;
 
                System.Drawing.Point ptMousePos = e.Location;
                if (m_rectHeader.Contains(ptMousePos))
                {
                    int nIdx = -1;

                    System.Drawing.Point ptMousePos_ = e.Location;
                    GridColumn column = ColumnFromPoint(ptMousePos_, ref part, ref nIdx, false);

                    // A border part shows the vertical split cursor and clears the column
                    // highlight. Any other part shows the custom down-arrow cursor when
                    // SelectColumn is set in CustomCursors, and the arrow otherwise.
                    switch (part)
                    {
                    case CellPart.LeftBorder:
                    case CellPart.RightBorder:
                        {
                            Cursor = Cursors.VSplit;
                            SetHighlightedColumn(null, part);
                            break;
                        }
                    default:
                        {
                            if ((CustomCursors & CustomCursorType.SelectColumn) != 0)
                            {
                                Cursor = m_downArrowCursor;
                            }
                            else
                            {
                                Cursor = Cursors.Arrow;
                            }
                            break;
                        }
                    }

                    // For parts other than Interior, FilterBox and the borders, the column
                    // highlight is not changed here and stays as it was.
                    if (part == CellPart.Interior || part == CellPart.FilterBox)   // Both Sorted and filterBox zone
                    {
                        SetHighlightedColumn(column, part);
                    }

                    // Do all Header OnMouseMove tooltips handling here
                    if (ShowTooltips && column != null && column.ShowTooltips)
                    {
                        // The arguments are filled with the column's own tooltip text, description
                        // and image before OnTooltipDataNeeded, so handlers can change them or set
                        // ForceHideTooltip.
                        GridTooltipEventArgs e2 = new GridTooltipEventArgs(null, null, column);

                        e2.Text = column.ToolTipText;
                        e2.Description = column.ToolTipDescription;
                        e2.Image = column.ToolTipImage;

                        OnTooltipDataNeeded(e2);
                        
                        if (e2.ForceHideTooltip)
                        {
                            ToolTipControl.RemoveAll();
                        }
                        else
                        {
                            // The header path passes true to HandleTooltips, while the margin and
                            // cell paths below pass false.
                            HandleTooltips(e2, true);
                        }
                    }
                    else
                    {
                        // When tooltips are off or the pointer is over no column, any tooltip on
                        // show is removed.
                        ToolTipControl?.RemoveAll();
                    }

                    // This KeepAlive call ends the header branch, whatever the column lookup
                    // returned.
                    GC.KeepAlive(this);
                }
                else 
                {
                    System.Drawing.Point ptMousePos_ = e.Location;

                    if (m_rectLeftMargin.Contains(ptMousePos_))
                    {
                        System.Drawing.Point ptMousePos__ = e.Location;
                        Cell cellMargin = MarginCellFromPoint(ptMousePos__, ref part);

                        // A top or bottom border shows the horizontal split cursor and clears the
                        // margin highlight. Any other part shows the custom right-arrow cursor
                        // when SelectRow is set in CustomCursors, and the arrow otherwise.
                        switch (part)
                        {
                        case CellPart.TopBorder:
                        case CellPart.BottomBorder:
                            {
                                Cursor = Cursors.HSplit;
                                SetHighlightedMarginCell(null);
                                break;
                            }
                        default:
                            {
                                if ((CustomCursors & CustomCursorType.SelectRow) != 0)
                                {
                                    Cursor = m_rightArrowCursor;
                                }
                                else
                                {
                                    Cursor = Cursors.Arrow;
                                }
                                break;
                            }
                        }

                        // Only the interior of a margin cell is highlighted. Border parts have
                        // already cleared the highlight above.
                        if (part == CellPart.Interior)
                        {
                            SetHighlightedMarginCell(cellMargin);
                        }
                        
                        // Do all OnMouseMove tooltips handling here
                        if (ShowTooltips && cellMargin != null)
                        {
                            GridTooltipEventArgs e2 = new GridTooltipEventArgs(null, cellMargin, null);

                            // This margin tooltip argument is never passed through
                            // OnTooltipDataNeeded, so its Handled and ForceHideTooltip keep their
                            // initial values.
                            if (!e2.ForceHideTooltip && e2.Handled)
                            {
                                HandleTooltips(e2, false);
                            }
                            else
                            {
                                ToolTipControl.RemoveAll();
                            }
                        }
                    }
                    else
                    {
                        // Over the cell area, or anywhere outside the header and the margin, both
                        // the column and the margin highlights are cleared before the cell is
                        // looked up.
                        SetHighlightedColumn(null, CellPart.None);
                        SetHighlightedMarginCell(null);

                        System.Drawing.Point ptMousePos__ = e.Location;
                        Cell curCell = CellFromPoint(ptMousePos__, ref part);

                        // Do _only_ Cell OnMouseMove tooltips handling here
                        if (ShowTooltips)
                        {
                            if (curCell != null && curCell.ShowTooltips)
                            {
                                GridTooltipEventArgs e2 = new GridTooltipEventArgs(curCell, null, null);

                                // The cell's tip text, description and image are the defaults.
                                // OnTooltipDataNeeded can replace them, or hide the tooltip with
                                // ForceHideTooltip.
                                e2.Text = curCell.GetTipText();
                                e2.Description = curCell.GetTipDescription();
                                e2.Image = curCell.GetTipImage();

                                OnTooltipDataNeeded(e2);
                                
                                if (e2.ForceHideTooltip)
                                {
                                    ToolTipControl.RemoveAll();
                                }
                                else
                                {
                                    HandleTooltips(e2, false);
                                }
                            }
                            else
                            {
                                // With tooltips on, any tooltip on show is removed when the
                                // pointer is over no cell or the cell has tooltips turned off.
                                ToolTipControl.RemoveAll();
                            }
                        }

                        // When m_userCursorSet is true, the cursor is left as it is over cells,
                        // although the header and margin branches above still set their own
                        // cursors.
                        if (!m_userCursorSet)
                        {
                            if (curCell != null)
                            {
                                // The I-beam needs all five conditions: editing allowed by
                                // BeginEditType, an editable text cell that is not read-only, the
                                // pointer on the Content part, and the IBeam flag in
                                // CustomCursors. Otherwise the custom select cursor is used if its
                                // flag is set, and the arrow if not.
                                if (BeginEditType != BeginEditType.ReadOnly &&
                                    curCell.IsEditableText && !curCell.ReadOnly && 
                                    part == CellPart.Content &&
                                    ((CustomCursors & CustomCursorType.IBeam) != 0))
                                {
                                    Cursor = Cursors.IBeam;
                                }
                                else if ((CustomCursors & CustomCursorType.SelectCell) != 0)
                                {
                                    Cursor = m_selectCursor;
                                }
                                else
                                {
                                    Cursor = Cursors.Arrow;
                                }
                            }
                            else
                            {
                                Cursor = Cursors.Arrow;
                            }
                        }
                        
                        GC.KeepAlive(this);
                    }
                }
            }
        }

        /// <summary>
        /// Ends the mouse gesture. First the cell under the pointer may run its command, and the
        /// context menu may open. Then exactly one active gesture is finished, in this order:
        /// header drag, column resize, header track, row resize, or a header click that may sort.
        /// Last, the header selection is cleared, capture is released, and with drag selection off
        /// a plain click may clear the selection.
        /// </summary>
        protected override void OnMouseUp (MouseEventArgs e)
        {
            // A non-left button released while a header drag, column resize, header track or row
            // resize is running must not end that operation, so capture is taken back and the rest
            // of the mouse-up handling is skipped.
            if ((e.Button != MouseButtons.Left) &&
                (m_dragHeaderWnd != null || m_trackColumnSize ||
                m_trackColumnHeader != HeaderTrackState.None ||
                m_trackRowSize))
            {
                Capture = true;
            }
            else
            {
                // The base call is made only in this branch, so a non-left release during a
                // running gesture raises no MouseUp event.
                base.OnMouseUp (e);

                System.Drawing.Point ptMousePos = e.Location;

                if (m_rectGridArea.Contains(ptMousePos))
                {
                    CellPart part1 = CellPart.None;

                    System.Drawing.Point ptMousePos_ = e.Location;

                    Cell cell = CellFromPoint(ptMousePos_, ref part1);

                    // A cell command runs only when the button is released on the content of the
                    // same cell that was pressed, so a press that is dragged off the cell cancels
                    // the command.
                    if (part1 == CellPart.Content && cell == m_pressedCell)
                    {
                        bool bEditorConsumed = false;
                        // When the cell's editor consumes the release, the method returns at once,
                        // and none of the steps below run for this release.
                        bool bRes = cell.OnMouseUp(e, ref bEditorConsumed);

                        if (bEditorConsumed)
                        {
                            GC.KeepAlive(this);
                            return;
                        }
                        
                        // OnCellExecuteCommand is raised only when the cell's OnMouseUp returns
                        // true.
                        if (bRes)
                        {
                            OnCellExecuteCommand(new CellEventArgs(cell));                            
                        }
                    }
                }

                // The context menu opens on release only when it is not set to open on press, and
                // only for the right button.
                if (!ShowContextMenuOnMouseDown && e.Button == MouseButtons.Right)
                {
                    ShowContextMenu(e);
                }

                // The pressed cell is cleared wherever the button is released, so the next release
                // starts with no pressed cell.
                SetPressedCell(null);
                DisableRecalcScroll = false;

                // Capture is read before it is cleared further down. It tells whether a press-drag
                // was going on, which decides whether a plain click clears the selection.
                bool bCapture = Capture;

                // The selected column is read before any branch clears it, because EndDragColumn
                // needs it after the drag window is gone.
                GridColumn column = m_selectedColumn;
                m_scrollTimer.Enabled = false;

                DragHeaderWnd wndDragHeader = m_dragHeaderWnd;
                if (wndDragHeader != null)
                {
                    // The window is hidden before it is disposed. m_dragHeaderWnd is then cleared,
                    // so later moves no longer go to a disposed window.
                    wndDragHeader.Visible = false;

                    DragHeaderWnd d = m_dragHeaderWnd;
                    if (d != null)
                    {
                        d.Dispose();
                    }

                    m_dragHeaderWnd = null;
                    
                    System.Drawing.Point point = e.Location;

                    // EndDragColumn receives the release point in client coordinates together with
                    // the dragged column. The drag mode is reset after it returns.
                    EndDragColumn(column, point);
                    m_dragHeaderMode = HeaderDragMode.None;
                }
                else 
                {
                    if (m_trackColumnSize)
                    {
                        if (!ResizeColumnsWithContext)
                        {
                            // Calculate and set column new width
                            int nIdx = m_trackedColumnIndex;
                            
                            Debug.Assert(nIdx >= 0);
                            
                            if (nIdx >= 0)
                            {
                                GridColumn column1 = m_columns[nIdx];

                                // The width is the distance between the limits that OnMouseMove
                                // kept clamped. In live mode the width was already applied during
                                // the moves, so nothing is applied here.
                                int nWidth = m_rightColumnLimit.X - m_leftColumnLimit.X;

                                if (AutoSizeColumnMode == GridAutoSizeColumnMode.Fill)
                                {
                                    // In Fill mode the width becomes a weight scaled to 65535 over
                                    // the space left after non-fill columns; for example 100
                                    // pixels out of 400 free pixels gives a weight of 16383. With
                                    // no free width left the weight is kept, as ResizeColumnsFill
                                    // then places no fill column.
                                    int sizeToFill = m_rectHeader.Width - m_nonFillColumnWidth;
                                    if (sizeToFill > 0)
                                    {
                                        column1.Weight = nWidth * 65535 / sizeToFill;
                                    }
                                }
                                else
                                {
                                    // Outside Fill mode the pixel width is applied directly to the
                                    // column.
                                    column1.Width = nWidth;
                                }
                            }
                        }

                        // The resize flag is cleared in both live and rectangle mode.
                        m_trackColumnSize = false;
                    }
                    else if (m_trackColumnHeader != HeaderTrackState.None)
                    {
                        m_trackColumnHeader = HeaderTrackState.None;
                    }
                    else if (m_trackRowSize)
                    {
                        if (!ResizeRowsWithContext && m_trackedMarginCell != null)
                        {
                            // As with columns, only rectangle mode applies a height here. Live
                            // mode already changed it during the moves.
                            int nRowHeight = m_bottomRowLimit.Top - m_topRowLimit.Top;

                            if (RowHeightMode != RowHeightType.Identical && !IsVirtualMode)
                            {
                                // Rows with their own heights get the new height themselves. In
                                // identical-height or virtual mode the shared RowVisualStyle
                                // height changes, so every row takes it.
                                m_trackedMarginCell.Row.Height = nRowHeight;
                            }
                            else
                            {
                                RowVisualStyle.Height = nRowHeight;
                            }

                            AdjustLayout(true, true, true, true);
                            Refresh();
                        }

                        // The flag and the margin cell are cleared even in live mode, where no
                        // height is applied here.
                        m_trackRowSize = false;
                        m_trackedMarginCell = null;
                    }
                    else if (m_selectedColumn != null &&
                        e.Button != MouseButtons.Right)
                    {
                        GridColumn column1 = m_selectedColumn;

                        if (HeaderClickAction == GridColumnHeaderClickAction.SortOrDrag && 
                            column1.IsSortable)
                        {
                            // The sort starts ascending unless the branches below find an existing
                            // sort state to reverse.
                            bool bAscending = true;
                    
                            GridColumn previousSortedColumn = m_sortedColumn;
                            if (previousSortedColumn != null)
                            {
                                // Clicking a different column clears the old sort, but only when
                                // the release is inside the header and the old column is not a
                                // grouping column. Grouping columns keep their sort.
                                if (previousSortedColumn != column1)
                                {
                                    System.Drawing.Point ptMousePos_ = e.Location;

                                    if (m_rectHeader.Contains(ptMousePos_))
                                    {
                                        if (!m_groupColumns.Contains(m_sortedColumn))
                                        {
                                            m_sortedColumn.ClearSortStatus();
                                        }
                                    }
                                    if (column1 != null && column1.Sorted)
                                    {
                                        // For example, a column that already carries a descending
                                        // sort state, with SortedAZ false, is sorted ascending on
                                        // this click.
                                        bAscending = !(column1.SortedAZ);
                                    }
                                }
                                else if (previousSortedColumn == column1)
                                {
                                    // Clicking the column that is already sorted reverses its
                                    // order. Any other column starts ascending unless it already
                                    // carries a sort state.
                                    bAscending = !(previousSortedColumn.SortedAZ);
                                }
                            }

                            System.Drawing.Point ptMousePos__ = e.Location;

                            // The back-colour sort indicator moves to the clicked column only when
                            // the release is inside the header. Sort below is called either way.
                            if (m_rectHeader.Contains(ptMousePos__))
                            {
                                GridColumn sortedColumnByBkColor = FindColumnIndicatingSortStatusByCellBackColor();
                                if (sortedColumnByBkColor != null &&
                                    sortedColumnByBkColor != column1)
                                {
                                    // The previous indicator column loses its back-colour flag.
                                    // Its sort state is cleared only if it is not a grouping
                                    // column.
                                    sortedColumnByBkColor.IndicateSortStatusByCellBkColor = false;

                                    if (!m_groupColumns.Contains(sortedColumnByBkColor))
                                    {
                                        sortedColumnByBkColor.ClearSortStatus();
                                    }
                                }

                                if (column1 != null)
                                {
                                    column1.IndicateSortStatusByCellBkColor = true;
                                }
                            }
                    
                            // Sort runs even when the button is released outside the header, as
                            // long as the press selected a sortable column.
                            Sort(column1, bAscending);
                            Refresh();
                        }
                    }

                    // Any selected header column is deselected after every release, whichever
                    // branch ran above.
                    GridColumn selectedColumn = m_selectedColumn;
                    if (selectedColumn != null)
                    {
                        selectedColumn.Selected = false;
                        m_selectedColumn = null;

                        Refresh();
                    }

                    // Releasing capture ends the gesture. When the control held capture, the
                    // release raises OnMouseCaptureChanged, which resets the remaining tracking
                    // state.
                    Capture = false;

                    if (!EnableSelectionByDrag)
                    {
                        // bCapture was read before capture was released. A release that ends a
                        // captured drag therefore never clears the selection.
                        if (!bCapture)
                        {
                            CellPart part1 = CellPart.None;

                            System.Drawing.Point ptLocation = e.Location;
                            Cell cell = CellFromPoint(ptLocation, ref part1);

                            // The flag starts true, so a click on no cell at all also clears the
                            // selection.
                            bool bGridControlCellCanBeSelected = true;
                            if (cell != null)
                            {
                                CellState state = GetCellState(cell);
                                // With drag selection off, a click clears the selection unless the
                                // clicked cell is already selected.
                                bGridControlCellCanBeSelected = (state & CellState.Selected) != CellState.Selected;
                            }
                            if (bGridControlCellCanBeSelected)
                            {
                                ClearSelection();
                                Refresh();
                            }
                        }
                    }
                }
            }  
        }
    
        /// <summary>
        /// Handles a left double-click. On a header divider it raises OnColumnDividerDoubleClick
        /// and may reset the column to its default width. On a margin divider it raises
        /// OnRowDividerDoubleClick and may fit the row height. On a cell it lets the cell react,
        /// then toggles a group row or starts editing. Afterwards any resize still being tracked is
        /// ended.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick (e);

            // The control takes focus for every double-click, including the ones that return early
            // for a non-left button.
            Focus();

            if (e.Button != MouseButtons.Left)
            {
                GC.KeepAlive(this);
                return;
            }

            int nIndex = 0;
            CellPart part1 = CellPart.None;

            System.Drawing.Point ptMousePos = e.Location;

            if (m_rectHeader.Contains(ptMousePos))
            {
                System.Drawing.Point ptMousePos_ = e.Location;
                // A double-click in the header but over no column does nothing further.
                GridColumn column = ColumnFromPoint(ptMousePos_, ref part1, ref nIndex, false);

                if (column == null)
                {
                    GC.KeepAlive(this);
                    return;
                }
                // A double-click on a left border belongs to the divider of the previous visible
                // column, so that column is the one resized to its default width.
                if (part1 == CellPart.LeftBorder)
                {
                    column = GetNextVisibleColumn(column, false);

                    if (column == null)
                    {
                        return;
                    }
                }

                // The event is raised for any part of the column, not only its borders, and a
                // handler that sets Handled stops the default width reset.
                GridColumnDividerDoubleClickEventArgs e1 = 
                    new GridColumnDividerDoubleClickEventArgs(
                    column, e.Button, e.Clicks, e.X, e.Y, e.Delta);

                OnColumnDividerDoubleClick(e1);
                if (e1.Handled)
                {
                    GC.KeepAlive(this);
                    return;
                }
                
                // The width is reset only for columns that are not fixed-size, and only when a
                // border was hit. A double-click on the header interior changes nothing here.
                if (EnableSetDefaultColumnWidthOnDoubleClick)
                {
                    if (!column.IsFixedSize && 
                        (part1 == CellPart.LeftBorder || 
                        part1 == CellPart.RightBorder))
                    {
                        column.Width = column.DefaultWidth;
                    }
                }
            }
            else
            {
                System.Drawing.Point ptMousePos_ = e.Location;
                if (m_rectLeftMargin.Contains(ptMousePos_))
                {
                    System.Drawing.Point ptMousePos__ = e.Location;
                    Cell cell1 = MarginCellFromPoint(ptMousePos__, ref part1);

                    if (cell1 == null)
                    {
                        GC.KeepAlive(this);
                        return;
                    }
                    // A double-click on a top border belongs to the row above. The first margin
                    // cell has no row above, so nothing happens.
                    if (part1 == CellPart.TopBorder)
                    {
                        // m_marginCells is in display order, so the cell at the index before this
                        // one is the row above.
                        int idx = m_marginCells.IndexOf(cell1);
                        if (idx == 0)
                        {
                            GC.KeepAlive(this);
                            return;
                        }
                        cell1 = (Cell)m_marginCells[idx - 1];
                    }

                    GridCellMouseEventArgs e1 = new GridCellMouseEventArgs(cell1, 
                        e.Button, e.Clicks, e.X, e.Y, e.Delta);

                    // As with columns, a handler that sets Handled stops the default height
                    // change.
                    OnRowDividerDoubleClick(e1);

                    if (e1.Handled)
                    {
                        return;
                    }

                    if (!EnableSetDefaultRowHeightOnDoubleClick)
                        return;

                    // Only a double-click on a top or bottom border changes the height. A
                    // double-click on the margin interior only raises the event.
                    if ((part1 == CellPart.TopBorder || part1 == CellPart.BottomBorder))
                    {
                        // When auto-fitting row content is disabled for the grid data, a border
                        // double-click changes nothing.
                        if (!GridControlData.DisableAutoFitRowContent)
                        {
                            int nHeight = cell1.Row.ContentHeight;

                            // A ContentHeight of -1 means no measured height; the row then falls
                            // back to the style height, using the alternate style on odd rows when
                            // alternate styles are enabled.
                            if (nHeight != -1)
                            {
                                // The height is assigned only when it differs from the measured
                                // content height.
                                if (cell1.Row.Height != nHeight)
                                {
                                    cell1.Row.Height = nHeight;
                                }
                            }
                            else 
                            {
                                // For example, with alternate styles on, RowIndex 3 is odd and
                                // takes AlternateRowVisualStyle.Height, while RowIndex 4 takes
                                // RowVisualStyle.Height.
                                if (UseAlternateVisualStyle && 
                                    cell1.RowIndex % 2 != 0)
                                {
                                    cell1.Row.Height = AlternateRowVisualStyle.Height;
                                }
                                else
                                {
                                    cell1.Row.Height = RowVisualStyle.Height;
                                }
                            }

                            // AutoFitContent is set in both cases, so the row is marked auto-fit
                            // whether it got a measured height or a style height.
                            cell1.Row.AutoFitContent = true;
                        }
                    }
                }
                else 
                {
                    System.Drawing.Point ptMousePos__ = e.Location;

                    if (m_rectGridArea.Contains(ptMousePos__))
                    {
                        System.Drawing.Point ptMousePos___ = e.Location;
                        Cell cell = CellFromPoint(ptMousePos___, ref part1);

                        if (cell != null)
                        {
                            bool bCancel = false;
                            // The cell can cancel the default handling through bCancel. Group
                            // toggling and editing are then skipped.
                            cell.OnMouseDoubleClick(e, ref bCancel);
                            if (bCancel)
                            {
                                GC.KeepAlive(this);
                                return;
                            }

                            GroupNode node = cell.Row as GroupNode;
                            
                            System.Drawing.Point ptMousePos____ = e.Location;
                            // A double-click on the expand box is left to the single-click
                            // handling, so the group is not toggled a second time.
                            if (IsExpandBoxClicked(cell, ptMousePos____))
                            {
                                GC.KeepAlive(this);
                                return;
                            }

                            if (node != null)
                            {
                                // Collapse gets the opposite of the node's current Collapsed
                                // state, so each double-click toggles the group. Layout and
                                // repaint follow because the set of visible rows changes.
                                GridControlData.Collapse(
                                    node, !node.Collapsed, false);

                                AdjustLayout();
                                Refresh();
                                return;
                            }
                            else
                            {
                                // Editing starts on a double-click only when BeginEditType is
                                // DoubleClick. Other begin-edit types are left to other input.
                                if (BeginEditType == BeginEditType.DoubleClick)
                                {
                                    OnBeginEdit(cell);
                                }
                            }
                        }
                    }
                }
            }

            // A double-click can arrive while a resize started by the first click is still
            // tracked. Tracking is ended here without applying the tracked size.
            if (Capture)
            {
                if (m_trackRowSize || m_trackColumnSize)
                {
                    Capture = false;
                    m_trackColumnSize = false;
                    m_trackRowSize = false;
                    m_trackedMarginCell = null;
                    // m_trackedColumnIndex goes back to -1, the value that fails the non-negative
                    // assertion used while a column resize is tracked.
                    m_trackedColumnIndex = -1;
                }
            }
        }
    
        /// <summary>
        /// Leaving the control resets the cursor to the arrow and clears the column, margin and
        /// cell highlights, so none of them stay lit after the pointer is gone.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave( e );

            Cursor = Cursors.Arrow;
            SetHighlightedColumn(null, CellPart.None);
            SetHighlightedMarginCell(null);
            SetHighlightedCell(null);
        }

        /// <summary>
        /// Capture can be lost at any time, not only on a mouse-up (for example when the window
        /// loses activation mid-drag), so every tracking flag, the drag mode, the arrow indicators
        /// and the header selection are reset here to the same idle state OnMouseUp leaves behind.
        /// </summary>
        protected override void OnMouseCaptureChanged(EventArgs e)
        {
            // Only the loss of capture resets state. Gaining capture does nothing here.
            if (!Capture)
            {
                // -----------------------------------------------------
                // This event may be called at unknown moment, e.g when 
                // user presses Alt-Tab. So we need to initialize GridControl many   
                // flags and reset all states as it would be after OnMouseUp.
                // -----------------------------------------------------
                m_scrollTimer.Enabled = false;
                m_trackRowSize = false;
                m_trackedMarginCell = null;
                m_trackColumnHeader = HeaderTrackState.None;
                m_trackColumnSize = false;
                m_dragHeaderMode = HeaderDragMode.None;
                m_upArrow.Visible = false;
                m_downArrow.Visible = false;
                GridColumn column = m_selectedColumn;
                
                if (column != null)
                {
                    column.Selected = false;
                    m_selectedColumn = null;
                }

                DisableRecalcScroll = false;
                
                // The repaint removes the deselected header state and the hidden up and down arrow
                // indicators from the screen.
                Refresh();
            }
        }
        
        /// <summary>
        /// Scrolls with the mouse wheel. Any open editor is closed and tooltips are removed, then a
        /// signed step count is worked out from the wheel delta. The vertical scroll bar is stepped
        /// when it is visible, and the horizontal one only when no vertical bar is shown. A full
        /// layout pass and repaint follow.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            // Without grid data there is nothing to scroll, so even the editor and tooltip
            // handling below is skipped.
            if (GridControlData == null)
            {
                return;
            }

            if (m_editedCell != null)
            {
                // Any open editor is closed before scrolling so that it does not stay at its old
                // position over moved cells.
                ExitEditMode();
            }

            if (ShowTooltips)
            {
                ToolTipControl.RemoveAll();
            }

            int nSide;
            
            // A negative delta, the wheel turned toward the user, gives a forward step of +1; a
            // zero or positive delta gives -1.
            if (e.Delta < 0)
            {
                nSide = 1;
            }
            else
            {
                nSide = -1;
            }

            int nSpeed;
            if (MouseWheelSpeed != 0)
            {
                // With a custom speed, rows scroll in proportion to the wheel delta. A delta of
                // -120 with speed 3 and a scroll delta of 120 gives +3 rows; a positive delta
                // scrolls back.
                nSpeed = -e.Delta * MouseWheelSpeed / SystemInformation.MouseWheelScrollDelta;
            }
            else
            {
                // Otherwise the system setting for lines per notch is used, with the direction
                // taken from the sign of the delta.
                nSpeed = SystemInformation.MouseWheelScrollLines * nSide;
            }
            // With neither scroll bar visible everything fits, so the wheel does nothing; the
            // editor and tooltips have already been closed.
            if (!m_vertScroll.Visible && !m_horzScroll.Visible)
            {
                GC.KeepAlive(this);
                return;
            }

            if (m_vertScroll.Visible)
            {
                // The row at the current top index in the current sort order is looked up first.
                // If there is no such row, the wheel does nothing.
                GridDataRow row = GridControlData.GetRow(m_rowIndex, m_sortedColumn);

                if (row == null) 
                {
                    GC.KeepAlive(this);
                    return;
                }

                if (GridControlData.VirtualMode)
                {
                    // In virtual mode the top row index moves directly and is clamped to the range
                    // from 0 to RowCount minus 1.
                    int n = m_rowIndex + nSpeed;

                    if (n < 0)
                    {
                        n = 0;
                    }

                    // For example, with m_rowIndex 98, nSpeed 3 and a RowCount of 100, n is 101
                    // and is clamped to 99.
                    if (n >= GridControlData.RowCount)
                    {
                        n = GridControlData.RowCount - 1;
                    }

                    m_rowIndex = n;

                    m_vertScroll.Value = n;
                }
                else
                {
                    int nRow = row.VisibleIndex;

                    int nNextIdx = nRow;

                    // Outside virtual mode the rows are stepped one visible row at a time, so
                    // hidden and collapsed rows are skipped.
                    for (int i = 0; i < Math.Abs(nSpeed); i ++)
                    {
                        // Each step asks for the next visible row after nRow, forward when nSpeed
                        // is positive and backward otherwise. That row's VisibleIndex then becomes
                        // the start of the next step.
                        nNextIdx = GridControlData.GetNextVisibleRowIndex(
                            nRow, nSpeed > 0);

                        row = GridControlData.GetRow(nNextIdx, m_sortedColumn);
                        nRow = row.VisibleIndex;
                    }

                    // m_rowIndex takes the index returned by the last GetNextVisibleRowIndex call,
                    // while the scroll bar takes the VisibleIndex of that row.
                    m_rowIndex = nNextIdx;
                    m_vertScroll.Value = nRow;
                }
            }
            else if (m_horzScroll.Visible)
            {
                // Horizontal wheel scrolling only happens when there is no vertical scroll bar,
                // and it moves by visible columns.
                if (m_visibleColumns.Count == 0) 
                {
                    GC.KeepAlive(this);
                    return;
                }
                
                // The loop starts from the VisibleIndex of the column at m_columnIndex and takes
                // one GetNextVisibleColumnIndex step per unit of nSpeed, in the direction of its
                // sign.
                int nCol = m_columns[m_columnIndex].VisibleIndex;

                for (int i = 0; i < Math.Abs(nSpeed); i ++)
                {
                    int nIdx = GetNextVisibleColumnIndex(nCol, nSpeed > 0);

                    nCol = m_columns[nIdx].VisibleIndex;
                }

                m_columnIndex = nCol;
                m_horzScroll.Value = nCol;
            }

            // Both scroll paths end with a full layout pass and a repaint.
            AdjustLayout(true, true, true, true);
            Refresh();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // The base call raises KeyDown for subscribers before ProcessKey runs. e.Handled then
            // reflects only ProcessKey's result, not anything a handler set.
            base.OnKeyDown (e);
            
            // The key value is passed without modifier flags and Shift is passed on its own, so
            // Ctrl and Alt do not reach ProcessKey.
            e.Handled = ProcessKey((Keys)e.KeyValue, e.Shift, true);

            GC.KeepAlive(this);
        }
    }
}
