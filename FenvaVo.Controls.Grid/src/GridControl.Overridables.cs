/*
 * Holds the grid's overridable hooks: painting the grid area, starting and ending cell edits,
 * drawing focus and selection borders, creating cells by data type, and raising events.
 * OnDrawGridArea paints in a fixed order: background and grid lines, then state, style and regular
 * selection for each cell in m_cells, backgrounds, data and preview, borders, alpha-blended
 * selection, focus and selection outlines, and finally it grows row content heights. Most drawing
 * hooks first raise a public event; a handler that sets Handled replaces the default drawing.
 * Styles fetched in the first cell pass stay on the cells until the second pass and the
 * focused-row step have used them.
 */
using System;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FenvaVo.Shared;
using FenvaVo.Shared.Win32;
using FenvaVo.Shared.Listbox;
using FenvaVo.Visualization;
using FenvaVo.Controls.Shared;

namespace FenvaVo.Controls.Grid
{
	/// <summary>
	/// Displays a Grid Control.
	/// </summary>
	public partial class GridControl : System.Windows.Forms.Control, ISupportInitialize, ISerializable, IToolTipInfoProvider
	{
		#region Grid Area Drawing

		/// <summary>
		/// Paints the visible cells within bounds limited by clip. Every cell's State and Style are
		/// set in the first pass, and later passes read them.
		/// </summary>
		protected virtual void OnDrawGridArea(Graphics grph, Rectangle bounds, Rectangle clip)
		{
			// An empty clip means the whole bounds are repainted.
			if (clip.IsEmpty)
				clip = bounds;

			grph.Clip = new Region(Rectangle.Intersect(bounds, clip));
			FillGridBkArea(grph, bounds);

			// In the designer, or with no data, only the background is painted, and the clip is
			// reset before returning.
			if (DesignMode || GridControlData == null)
			{
				grph.ResetClip();
				return;
			}

			using (Pen penGridLine = new Pen(GridLineColor))
			{
				// The y of the last horizontal line is kept so vertical lines stop at the last
				// drawn row and don't run into empty space.
				int bottomLine = OnDrawGridHorzLines(grph, penGridLine, bounds);

				int lastRow = m_rowIndex;
				int lastColumn = m_columnIndex;
				GetLastRowAndColumnOnPage(ref lastRow, ref lastColumn);

				// bottomLine starts at bounds.Top - 1, so it is greater than Top only after the
				// horizontal pass has added rows.
				if (DrawVertLines && bottomLine > bounds.Top)
					OnDrawGridVertLines(grph, penGridLine, bounds, lastColumn, bottomLine);

				bool fillFocusedItem = (FocusedItemAppearance & GridFocusedItemAppearance.NoSelectionFill) == 0;

				// PendingContentHeight is zeroed here so the data drawing can record the height
				// each row needs; the final loop reads it back.
				for (int index = 0; index < m_cells.Count; index++)
				{
					Cell cell = (Cell)m_cells[index];
					cell.State = GetCellState(cell);
					cell.Row.PendingContentHeight = 0;
					cell.DontDrawLeftBorder = false;
					cell.DontDrawRightBorder = false;

					bool isGroupCell = cell is GroupCell;
					cell.Style = RetrieveCellVisualStyle(cell);

					// Regular selection fill is drawn here, before backgrounds and data. The
					// alpha-blended fill waits for the second pass so it lies over them. The
					// edited cell gets no selection fill.
					if (fillFocusedItem || (cell.State & CellState.Focused) == 0 || isGroupCell)
					{
						if (SelectionFillStyle == GridSelectionFillStyle.Regular &&
							(cell.State & CellState.Selected) != 0 && cell != m_editedCell)
						{
							OnDrawGridCellSelection(grph, cell);
						}
					}
				}

				// FillCellsBackground's result is the seed value passed to CalculatePreviewRects,
				// which fills in both preview rectangles.
				int previewTop = FillCellsBackground(grph, m_rectGridArea, m_cells);

				Rectangle rectFocused = Rectangle.Empty;
				Rectangle rectPreviewText = new Rectangle(previewTop, 0, 0, 0);
				Rectangle rectPreviewBack = rectPreviewText;
				CalculatePreviewRects(m_rectGridArea, m_columnIndex, previewTop, ref rectPreviewText, ref rectPreviewBack);

				DrawCellsData(grph, m_rectGridArea, m_cells, rectPreviewText, rectPreviewBack);

				// Borders are drawn for every cell after all content, so content can't paint over
				// them.
				for (int index = 0; index < m_cells.Count; index++)
					OnDrawGridCellBorders(grph, (Cell)m_cells[index]);

				Cell focusedCell = null;
				// In this second pass the focused cell is found, alpha-blended selection is drawn
				// and cell styles are disposed.
				for (int index = 0; index < m_cells.Count; index++)
				{
					Cell cell = (Cell)m_cells[index];
					if ((cell.State & CellState.Focused) != 0)
					{
						rectFocused = cell.FullBounds;
						focusedCell = cell;

						// When focused items get no selection fill, a focused data cell gets no
						// alpha overlay; group cells are still filled.
						if (!fillFocusedItem && !(cell is GroupCell))
						{
							if (cell.Style != null)
								((IDisposable)cell.Style).Dispose();
							continue;
						}
					}

					if (SelectionFillStyle == GridSelectionFillStyle.AlphaBlended &&
						(cell.State & CellState.Selected) != 0 && cell != m_editedCell)
					{
						OnDrawGridCellSelection(grph, cell);
					}

					if (cell.Style != null)
						((IDisposable)cell.Style).Dispose();
				}

				// With several selection ranges, the focused cell only gets a border when
				// BorderInMultiSelectionMode is set; otherwise the current selection is outlined.
				if (m_selectionRanges.Count > 0 && !rectFocused.IsEmpty)
				{
					if ((FocusedItemAppearance & GridFocusedItemAppearance.BorderInMultiSelectionMode) != 0)
						OnDrawFocusedItemBorder(grph, focusedCell);
				}
				else if (CurrentSelection != null && m_cells.Count > 0)
				{
					// Unless the selection is one cell that is also a full range, the outline
					// covers the visible part of the range, widened one pixel to the left.
					// Otherwise it keeps the focused cell's FullBounds, which is empty when no
					// cell is focused.
					if (!CurrentSelection.IsSingleCell || !CurrentSelection.IsFullRange)
					{
						rectFocused = GetVisibleRangeRect(CurrentSelection);
						rectFocused.X = rectFocused.X - 1;
						rectFocused.Width = rectFocused.Width + 1;
					}
					OnDrawSelectionBorder(grph, rectFocused);
				}

				if ((FocusedItemAppearance & GridFocusedItemAppearance.BorderAlways) != 0)
					OnDrawFocusedItemBorder(grph, focusedCell);

				// The row focus rectangle spans from the grid's left edge to m_rightGridAreaBound
				// and starts one pixel below the cell's top.
				if (DrawFocusedRowRect && SelectionType == GridSelectionType.Row && focusedCell != null)
				{
					Rectangle rectRow = new Rectangle(m_rectGridArea.Left, focusedCell.Bounds.Top + 1,
						m_rightGridAreaBound - m_rectGridArea.Left, focusedCell.Bounds.Height - 1);

					if (GridControlData.IsGroupMode && focusedCell.Row != null)
					{
						// Indentation only applies when the first visible column is on screen.
						// Example: Level 2 and LevelOffset 16 give 32, plus ExtraOffsetInGroupMode
						// for a data row.
						if (m_columnIndex == 0 || !m_horzScroll.Visible || m_columnIndex == GetNextVisibleColumnIndex(-1, true))
						{
							int offset = focusedCell.Row.Level * LevelOffset;
							if (!(focusedCell is GroupCell))
								offset += ExtraOffsetInGroupMode;

							rectRow.X += offset;
							rectRow.Width -= offset;
						}
					}

					ControlPaint.DrawFocusRectangle(grph, rectRow);
				}

				if (focusedCell != null && focusedCell.Style != null)
					((IDisposable)focusedCell.Style).Dispose();

				grph.ResetClip();

				// Row-collection events are off while the heights below are written; one layout
				// change is raised afterwards instead.
				GridControlData.RowCollection.DisableEvents = true;

				bool contentHeightChanged = false;
				if (m_cells.Count > 0)
				{
					for (int index = 0; index < m_cells.Count; index++)
					{
						Cell cell = (Cell)m_cells[index];
						// Content heights only grow. A row at 18 with a pending 24 becomes 24; a
						// pending 0 leaves it unchanged.
						if (cell.Row.ContentHeight < cell.Row.PendingContentHeight)
						{
							cell.Row.ContentHeight = cell.Row.PendingContentHeight;
							contentHeightChanged = true;
						}
					}

					if (contentHeightChanged)
						GridControlData.RaiseGridLayoutChanged(this, false, true);
				}

				GridControlData.RowCollection.DisableEvents = false;
			}
		}

		/// <summary>
		/// Draws an L-shaped connector: down from the box's bottom edge at Right minus the
		/// horizontal offset, then right along the bottom of that drop.
		/// </summary>
		protected virtual void OnDrawGroupBoxConnector(Graphics grph, Rectangle bounds, Color lineColor)
		{
			using (Pen pen = new Pen(lineColor))
			{
				int x = bounds.Right - DefaultGroupBoxConnectLineHorzOffset;
				int y = bounds.Bottom + DefaultGroupBoxVertConnectLineHeight;

				grph.DrawLine(pen, x, bounds.Bottom, x, y);
				grph.DrawLine(pen, x, y, x + DefaultGroupBoxHorzConnectLineWidth, y);
			}
		}

		protected virtual void OnDrawGridCellSelection(DrawGridCellEventArgs e)
		{
			DrawGridCellSelection?.Invoke(this, e);
		}

		/// <summary>
		/// DrawGridCellSelection is raised for Custom-type cells, or for every cell when
		/// RaiseDrawCellEventForCustomDataTypeOnly is false. A handled event skips the default
		/// fill.
		/// </summary>
		protected virtual void OnDrawGridCellSelection(Graphics grph, Cell cell)
		{
			if ((cell.DataItem != null && cell.DataItem.DataType == GridDataType.Custom) || !RaiseDrawCellEventForCustomDataTypeOnly)
			{
				DrawGridCellEventArgs args = new DrawGridCellEventArgs(this, grph, cell);
				OnDrawGridCellSelection(args);
				if (args.Handled)
					return;
			}

			DrawCellSelection(grph, cell.FullBounds, cell.Style);
		}

		protected virtual void OnDrawGridCellData(DrawGridCellEventArgs e)
		{
			DrawGridCellData?.Invoke(this, e);
		}

		/// <summary>
		/// Returns the size the cell's content needs. OnDrawGridArea collects these sizes into
		/// PendingContentHeight. With calcOnly, the cell being edited is still measured.
		/// </summary>
		protected virtual Size OnDrawGridCellData(Graphics grph, Cell cell, bool calcOnly)
		{
			// For group rows DrawGroupRowData is raised first. Unless it is handled, only the
			// leftmost column goes on to normal drawing; the other columns return the handler's
			// ContentSize.
			if (cell.Row != null && cell.Row is GroupNode)
			{
				DrawGridCellEventArgs groupArgs = new DrawGridCellEventArgs(this, grph, cell);
				OnDrawGroupRowData(groupArgs);
				if (groupArgs.Handled || !cell.IsLeftMostColumn)
					return groupArgs.ContentSize;
			}

			if ((cell.DataItem != null && cell.DataItem.DataType == GridDataType.Custom) || !RaiseDrawCellEventForCustomDataTypeOnly)
			{
				DrawGridCellEventArgs args = new DrawGridCellEventArgs(this, grph, cell);
				OnDrawGridCellData(args);
				if (args.Handled)
					return args.ContentSize;
			}

			Rectangle rectContent = cell.CalcContentRect();

			// The edited cell, matched by bounds, isn't painted while drawing, and the size of its
			// content rectangle is returned.
			if (cell != null && m_editedCell != null && cell.Bounds == m_editedCell.Bounds && !calcOnly)
				return rectContent.Size;

			return cell.DrawContent(grph, rectContent);
		}

		protected virtual void OnDrawGridCellBorders(DrawGridCellEventArgs e)
		{
			DrawGridCellBorders?.Invoke(this, e);
		}

		/// <summary>
		/// The same event gating as the selection fill applies; unhandled cells get DrawCellBorders
		/// with their state and style.
		/// </summary>
		protected virtual void OnDrawGridCellBorders(Graphics grph, Cell cell)
		{
			if ((cell.DataItem != null && cell.DataItem.DataType == GridDataType.Custom) || !RaiseDrawCellEventForCustomDataTypeOnly)
			{
				DrawGridCellEventArgs args = new DrawGridCellEventArgs(this, grph, cell);
				OnDrawGridCellBorders(args);
				if (args.Handled)
					return;
			}

			DrawCellBorders(grph, cell.FullBounds, cell.State, cell.Style, cell);
		}

		/// <summary>
		/// Adds up the heights of visible rows from the first displayed row and returns the y of
		/// the last line. Lines fall on each row's bottom pixel: Top 0 with heights 20 and 20 gives
		/// lines at 19 and 39.
		/// </summary>
		protected virtual int OnDrawGridHorzLines(Graphics grph, Pen penGridLine, Rectangle bounds)
		{
			int bottomLine = bounds.Top - 1;

			// Lines stop at the right edge of the last column unless FillExtraGridArea returns
			// true. bounds is a copy, so the caller's rectangle is unchanged.
			if (bounds.Right > m_rightGridAreaBound && !FillExtraGridArea())
				bounds.Width = m_rightGridAreaBound - bounds.Left;

			for (int rowIndex = m_rowIndex; rowIndex < GridControlData.GetRowCount(); rowIndex++)
			{
				GridDataRow row = GridControlData.GetRow(rowIndex, m_sortedColumn);
				if (row != null && row.Visible)
				{
					bottomLine += GetRowHeight(row);

					if (DrawHorzLines)
						grph.DrawLine(penGridLine, new Point(bounds.Left, bottomLine), new Point(bounds.Right - 1, bottomLine));

					// The row that crosses the bottom is still counted and drawn, and then the
					// loop stops.
					if (bottomLine > bounds.Bottom)
						break;
				}
			}

			return bottomLine;
		}

		/// <summary>
		/// Draws a line on the last pixel column of each visible column, from m_columnIndex up to
		/// but not including lastColumn. Left 0 with widths 50 and 80 gives x 49 and 129.
		/// </summary>
		protected virtual void OnDrawGridVertLines(Graphics grph, Pen penGridLine, Rectangle bounds, int lastColumn, int bottomLine)
		{
			int x = bounds.Left;

			for (int columnIndex = m_columnIndex; columnIndex < lastColumn; columnIndex++)
			{
				GridColumn column = m_columns[columnIndex];
				if (column.Visible)
				{
					x += column.Width;
					grph.DrawLine(penGridLine, new Point(x - 1, bounds.Top), new Point(x - 1, bottomLine));
				}
			}
		}

		/// <summary>
		/// Out-of-range indexes and columns with empty bounds are ignored; otherwise the overload
		/// that takes bounds gets the column's Bounds.
		/// </summary>
		protected virtual void OnDrawColumnHeader(Graphics grph, int columnIndex, bool firstVisibleColumn)
		{
			if (columnIndex < 0 || columnIndex >= m_columns.Count)
				return;

			GridColumn column = m_columns[columnIndex];
			if (column.Bounds.IsEmpty)
				return;

			OnDrawColumnHeader(grph, columnIndex, firstVisibleColumn, column.Bounds);
		}

		protected virtual void OnDrawGroupRowData(DrawGridCellEventArgs e)
		{
			DrawGroupRowData?.Invoke(this, e);
		}

		protected virtual void OnDrawPreviewPane(DrawPreviewPaneEventArgs e)
		{
			DrawGridPreviewPane?.Invoke(this, e);
		}

		/// <summary>
		/// A null row draws nothing. Unhandled rows get PreviewData's text in the text rectangle
		/// over the back rectangle.
		/// </summary>
		protected virtual void OnDrawPreviewPane(Graphics grph, GridDataRow row, Rectangle boundsText, Rectangle boundsBack, GridCellVisualStyle visualStyle)
		{
			if (row == null)
				return;

			DrawPreviewPaneEventArgs args = new DrawPreviewPaneEventArgs(grph, boundsText, boundsBack, row, visualStyle);
			OnDrawPreviewPane(args);
			if (args.Handled)
				return;

			DrawPreviewPane(grph, boundsText, boundsBack, visualStyle, row.PreviewData.ToString());
		}

		#endregion Grid Area Drawing

		#region Editing

		/// <summary>
		/// Returns true when editing starts and m_editedCell is set. A handler that sets Handled
		/// decides alone: CancelEdit refuses the edit, and otherwise the cell is marked edited
		/// without calling cell.OnBeginEdit or AdjustTextBoxSize.
		/// </summary>
		protected virtual bool OnBeginEdit(Cell cell)
		{
			if (cell == null || !cell.IsEditableText || cell.ReadOnly)
				return false;

			GridEditCellEventArgs args = new GridEditCellEventArgs(cell);
			OnCellBeginEdit(args);

			if (args.Handled)
			{
				if (args.CancelEdit)
					return false;

				m_editedCell = cell;
				return true;
			}

			if (cell.OnBeginEdit())
			{
				m_editedCell = cell;
				AdjustTextBoxSize();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns false to keep the editor open; true means edit mode was left. A null cell just
		/// leaves edit mode.
		/// </summary>
		protected virtual bool OnEndEdit(Cell cell)
		{
			if (cell != null)
			{
				object editData = cell.GetEditData();

				// In virtual mode the value is pushed through CellValuePushed at
				// FocusedItemLocation, not the cell's own location, and the grid is laid out and
				// repainted.
				if (IsVirtualMode)
				{
					OnCellValuePushed(new GridCellValueEventArgs(FocusedItemLocation, editData));
					RecalcCellRects();
					Refresh();
				}
				else
				{
					GridDataRow row = cell.Row;
					GridColumn column = cell.Column;

					GridDataItem item = row.ItemCollection[column.DataIndex];
					// An empty data slot gets a new GridDataItem so the edited value has somewhere
					// to go.
					if (item == null)
					{
						item = new GridDataItem();
						row.ItemCollection[column.DataIndex] = item;
						cell.DataItem = item;
					}

					DataItemChangeEventArgs args = new DataItemChangeEventArgs(item, editData, column, item.Row);
					try
					{
						OnDataItemEndEdit(args);

						// A handler's Cancel skips UpdateDataItem but still ends the edit. A
						// failed update or ContinueEdit keeps the editor open.
						if (!args.Cancel && !UpdateDataItem(item, editData, column))
							return false;

						if (args.ContinueEdit)
							return false;
					}
					catch (Exception)
					{
						// Exceptions from the handler or the update are rethrown only when
						// PassExceptionUp is set; otherwise ContinueEdit decides whether editing
						// goes on.
						if (args.PassExceptionUp)
							throw;

						if (args.ContinueEdit)
							return false;
					}
				}
			}

			ExitEditMode();
			return true;
		}

		#endregion Editing

		#region Focus And Selection Drawing

		/// <summary>
		/// Draws a black frame 2 pixels inside the cell. The extra 1 is taken off because
		/// DrawRectangle covers width+1 pixels: FullBounds (0,0,100,20) gives a frame over x 2..97
		/// and y 2..17.
		/// </summary>
		protected virtual void OnDrawFocusedItemBorder(Graphics grph, Cell focusedCell)
		{
			if (focusedCell == null)
				return;

			Rectangle rect = focusedCell.FullBounds;
			using (Pen pen = new Pen(Color.FromArgb(255, 0, 0, 0)))
			{
				rect.Inflate(-2, -2);
				rect.Width = rect.Width - 1;
				rect.Height = rect.Height - 1;
				grph.DrawRectangle(pen, rect);
			}
		}

		protected virtual void OnDrawSelectionBorder(DrawGridSelectionBorderEventArgs e)
		{
			DrawSelectionBorder?.Invoke(this, e);
		}

		/// <summary>
		/// After the DrawSelectionBorder event, SelectionBorderAppearance picks the style; NoBorder
		/// draws nothing.
		/// </summary>
		protected virtual void OnDrawSelectionBorder(Graphics grph, Rectangle bounds)
		{
			DrawGridSelectionBorderEventArgs args = new DrawGridSelectionBorderEventArgs(grph, bounds);
			OnDrawSelectionBorder(args);
			if (args.Handled)
				return;

			if (SelectionBorderAppearance == GridSelectionBorderAppearance.NoBorder)
				return;

			if (SelectionBorderAppearance == GridSelectionBorderAppearance.Inverted)
			{
				// The clip region is limited to m_rectGridArea so the inversion stays inside the
				// cell area.
				IntPtr hrgnClip = (IntPtr)Win32API.CreateRectRgn(m_rectGridArea.X, m_rectGridArea.Y,
					m_rectGridArea.X + m_rectGridArea.Width, m_rectGridArea.Y + m_rectGridArea.Height);

				RECT rect = new RECT();
				rect.left = bounds.Left - 1;
				rect.top = bounds.Top - 1;
				rect.right = bounds.Right + 1;
				rect.bottom = bounds.Bottom + 2;

				// InvertRect takes a pointer, so the RECT is copied to unmanaged memory, reused
				// for both calls and freed at the end.
				IntPtr pRect = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RECT)));
				Marshal.StructureToPtr(rect, pRect, true);

				// The Graphics object can't be used while its HDC is held, so every GDI call sits
				// between GetHdc and ReleaseHdc.
				IntPtr hdc = grph.GetHdc();
				IntPtr hrgnOld = (IntPtr)Win32API.SelectClipRgn(hdc, hrgnClip);
				Win32API.InvertRect(hdc, pRect);

				// Inverting the inner rectangle again restores it and leaves a 3-pixel frame:
				// Left-1..Left+2 on the left, Right-2..Right+1 on the right, and likewise top and
				// bottom.
				rect.left = bounds.Left + 2;
				rect.top = bounds.Top + 2;
				rect.right = bounds.Right - 2;
				rect.bottom = bounds.Bottom - 1;
				Marshal.StructureToPtr(rect, pRect, true);
				Win32API.InvertRect(hdc, pRect);

				Win32API.SelectClipRgn(hdc, hrgnOld);
				Win32API.DeleteObject(hrgnClip);
				grph.ReleaseHdc(hdc);
				Marshal.FreeHGlobal(pRect);
			}
			else if (SelectionBorderAppearance == GridSelectionBorderAppearance.ThickLine)
			{
				using (Pen pen = new Pen(SelectionBorderColor, 3f))
				{
					// The width is reduced by one because DrawRectangle covers one pixel more than
					// the rectangle's width.
					bounds.Width = bounds.Width - 1;
					grph.DrawRectangle(pen, bounds);
				}
			}
			else if (SelectionBorderAppearance == GridSelectionBorderAppearance.SingleLine)
			{
				using (Pen pen = new Pen(SelectionBorderColor))
				{
					bounds.Width = bounds.Width - 1;
					grph.DrawRectangle(pen, bounds);
				}
			}
		}

		protected virtual void OnFillLeftGap(DrawGridCellGapEventArgs e)
		{
			DrawGridCellGap?.Invoke(this, e);
		}

		/// <summary>
		/// The default fill uses args.GapBounds, so a handler can change the gap rectangle without
		/// setting Handled. Print mode fills with LightGray instead of LeftGapColor.
		/// </summary>
		protected virtual void OnFillLeftGap(Graphics grph, Cell cell, Rectangle rectGap)
		{
			DrawGridCellGapEventArgs args = new DrawGridCellGapEventArgs(this, grph, cell, rectGap);
			OnFillLeftGap(args);
			if (args.Handled)
				return;

			Color colorGap = IsPrintMode ? Color.LightGray : LeftGapColor;
			using (SolidBrush brush = new SolidBrush(colorGap))
			{
				grph.FillRectangle(brush, args.GapBounds);
			}
		}

		#endregion Focus And Selection Drawing

		#region Drag And Drop

		protected override void OnDragOver(DragEventArgs e)
		{
		}

		protected override void OnDragDrop(DragEventArgs e)
		{
		}

		#endregion Drag And Drop

		#region Cell Creation

		/// <summary>
		/// The data type comes from the item, then the row, then the column: the first that isn't
		/// NotSet wins.
		/// </summary>
		protected virtual Cell CreateCell(GridColumn column, GridDataRow row, GridDataItem item, int columnIndex, int rowIndex)
		{
			Cell cell = null;
			GridDataType dataType = GridDataType.NotSet;

			if (item != null)
				dataType = item.DataType;

			if (dataType == GridDataType.NotSet && row != null)
				dataType = row.DataType;

			if (dataType == GridDataType.NotSet && column != null)
				dataType = column.DataType;

			if (DetectHyperlinks && item != null && item.ItemData is string && dataType != GridDataType.Hyperlink)
			{
				string text = item.ItemData as string;
				if (text.IndexOf("http") != -1 || text.IndexOf("mailto") != -1 || text.IndexOf("ftp") != -1)
					dataType = GridDataType.Hyperlink;
			}

			switch (dataType)
			{
				case GridDataType.CheckBox:
					cell = new CheckBoxCell(this, columnIndex, rowIndex);
					break;
				case GridDataType.PushButton:
					cell = new PushButtonCell(this, columnIndex, rowIndex);
					break;
				case GridDataType.CommandButton:
					cell = new CommandButtonCell(this, columnIndex, rowIndex);
					break;
				case GridDataType.Image:
					cell = new ImageCell(this, columnIndex, rowIndex);
					break;
				case GridDataType.ImageList:
					cell = new ImageListCell(this, columnIndex, rowIndex);
					break;
				case GridDataType.ComboBox:
					cell = new ComboBoxCell(this, columnIndex, rowIndex);
					break;
				case GridDataType.Hyperlink:
					cell = new HyperlinkCell(this, columnIndex, rowIndex);
					break;
				// The handler's cell is used only when Handled is set and the cell isn't null;
				// otherwise a TextCell is made.
				case GridDataType.Custom:
					GridCreateCustomCellEventArgs args = new GridCreateCustomCellEventArgs(column, row, item, columnIndex, rowIndex);
					OnCreateCustomCell(args);
					if (args.Handled)
						cell = args.Cell;
					if (!args.Handled || cell == null)
						cell = new TextCell(this, columnIndex, rowIndex);
					break;
				case GridDataType.Color:
					cell = new ColorCell(this, columnIndex, rowIndex);
					break;
				case GridDataType.Font:
					cell = new FontBrowserCell(this, columnIndex, rowIndex);
					break;
				case GridDataType.FolderPath:
					cell = new FolderBrowserCell(this, columnIndex, rowIndex);
					break;
				case GridDataType.FilePath:
					cell = new FileBrowserCell(this, columnIndex, rowIndex);
					break;
				case GridDataType.SpinButton:
					cell = new SpinButtonCell(this, columnIndex, rowIndex);
					break;
				case GridDataType.PasswordEdit:
					cell = new PasswordEditCell(this, columnIndex, rowIndex);
					break;
				case GridDataType.Date:
					cell = new DateTimeCell(this, columnIndex, rowIndex);
					break;
				case GridDataType.MaskEdit:
					cell = new MaskEditCell(this, columnIndex, rowIndex);
					break;
				case GridDataType.ImageAndText:
					cell = new ImageTextCell(this, columnIndex, rowIndex);
					break;
				// NotSet and any type without its own case become TextCell.
				default:
					cell = new TextCell(this, columnIndex, rowIndex);
					break;
			}

			return cell;
		}

		protected virtual GroupCell CreateGroupCell(GridControl grid, int columnIndex, int rowIndex)
		{
			return new GroupCell(grid, columnIndex, rowIndex);
		}

		#endregion Cell Creation

		#region Input

		/// <summary>
		/// Returning true for every key makes all keys, arrows and Tab included, count as input
		/// keys for the control, so none is used for dialog navigation.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			return true;
		}

		#endregion Input

		#region Event Raisers

		/// <summary>
		/// Each raiser invokes its event only when handlers are attached; an override that doesn't
		/// call base stops the event.
		/// </summary>
		protected virtual void OnDrawExpandBox(DrawGridExpandBoxEventArgs e)
		{
			DrawExpandBox?.Invoke(this, e);
		}

		protected virtual void OnDrawGridColumnHeader(DrawGridColumnHeaderEventArgs e)
		{
			DrawGridColumnHeader?.Invoke(this, e);
		}

		protected virtual void OnDrawColumnHeaderFilterButton(DrawFilterButtonEventArgs e)
		{
			DrawColumnHeaderFilterButton?.Invoke(this, e);
		}

		protected virtual void OnCellExecuteCommand(CellEventArgs e)
		{
			CellExecuteCommand?.Invoke(this, e);
		}

		protected virtual void OnCellMouseEnter(CellEventArgs e)
		{
			CellMouseEnter?.Invoke(this, e);
		}

		protected virtual void OnCellMouseLeave(CellEventArgs e)
		{
			CellMouseLeave?.Invoke(this, e);
		}

		protected virtual void OnCellMouseDown(GridCellMouseEventArgs e)
		{
			CellMouseDown?.Invoke(this, e);
		}

		protected virtual void OnCellMouseMove(GridCellMouseEventArgs e)
		{
			CellMouseMove?.Invoke(this, e);
		}

		protected virtual void OnCellMouseUp(GridCellMouseEventArgs e)
		{
			CellMouseUp?.Invoke(this, e);
		}

		protected virtual void OnCellMouseDoubleClick(GridCellMouseEventArgs e)
		{
			CellMouseDoubleClick?.Invoke(this, e);
		}

		protected virtual void OnCellEditControlMouseWheel(GridCellMouseEventArgs e)
		{
			CellEditControlMouseWheel?.Invoke(this, e);
		}

		protected virtual void OnCellEditControlMouseDown(GridCellMouseEventArgs e)
		{
			CellEditControlMouseDown?.Invoke(this, e);
		}

		protected virtual void OnCellEditControlMouseUp(GridCellMouseEventArgs e)
		{
			CellEditControlMouseUp?.Invoke(this, e);
		}

		protected virtual void OnColumnDividerDoubleClick(GridColumnDividerDoubleClickEventArgs e)
		{
			ColumnDividerDoubleClick?.Invoke(this, e);
		}

		protected virtual void OnRowDividerDoubleClick(GridCellMouseEventArgs e)
		{
			RowDividerDoubleClick?.Invoke(this, e);
		}

		/// <summary>
		/// OnEndEdit reads Cancel, ContinueEdit and PassExceptionUp from these args after the
		/// handlers run.
		/// </summary>
		protected virtual void OnDataItemEndEdit(DataItemChangeEventArgs e)
		{
			DataItemEndEdit?.Invoke(this, e);
		}

		protected virtual void OnAllowUserToAddRowsChanged(EventArgs e)
		{
			AllowUserToAddRowsChanged?.Invoke(this, e);
		}

		protected virtual void OnUserAddedRow(GridRowEventArgs e)
		{
			UserAddedRow?.Invoke(this, e);
		}

		protected virtual void OnUserDeletingRow(GridRowEventArgs e)
		{
			UserDeletingRow?.Invoke(this, e);
		}

		protected virtual void OnUserDeletedRow(GridRowEventArgs e)
		{
			UserDeletedRow?.Invoke(this, e);
		}

		protected virtual void OnUpdateItemData(DataItemUpdatedEventArgs e)
		{
			DataItemUpdated?.Invoke(this, e);
		}

		protected virtual void OnAutoSizeColumnModeChanged(PropertyChangedEventArgs e)
		{
		}

		/// <summary>
		/// SelectionChanged is raised only while m_enableSelectionChangedEvent is true.
		/// </summary>
		protected virtual void OnSelectionChanged(EventArgs e)
		{
			if (m_enableSelectionChangedEvent)
				SelectionChanged?.Invoke(this, e);
		}

		/// <summary>
		/// OnEndEdit raises this in virtual mode to hand the edited value back to the owner.
		/// </summary>
		protected virtual void OnCellValuePushed(GridCellValueEventArgs e)
		{
			CellValuePushed?.Invoke(this, e);
		}

		protected virtual void OnCellValueNeeded(GridCellValueEventArgs e)
		{
			CellValueNeeded?.Invoke(this, e);
		}

		protected virtual void OnSortedColumnChanged(EventArgs e)
		{
			SortedColumnChanged?.Invoke(this, e);
		}

		protected virtual void OnFocusedItemChanged(EventArgs e)
		{
			FocusedItemChanged?.Invoke(this, e);
		}

		protected virtual void OnBeforePrintPage(GridPrintPageEventArgs e)
		{
			BeforePrintPage?.Invoke(this, e);
		}

		protected virtual void OnAfterPrintPage(GridPrintPageEventArgs e)
		{
			AfterPrintPage?.Invoke(this, e);
		}

		/// <summary>
		/// OnBeginEdit checks Handled and CancelEdit on these args after the handlers run.
		/// </summary>
		protected virtual void OnCellBeginEdit(GridEditCellEventArgs e)
		{
			CellBeginEdit?.Invoke(this, e);
		}

		protected virtual void OnCellEndEdit(GridEditCellEventArgs e)
		{
			CellEndEdit?.Invoke(this, e);
		}

		/// <summary>
		/// CreateCell raises this for Custom-type cells and uses args.Cell when it is Handled.
		/// </summary>
		protected virtual void OnCreateCustomCell(GridCreateCustomCellEventArgs e)
		{
			CreateCustomCell?.Invoke(this, e);
		}

		protected virtual void OnContextMenuNeeded(GridContextMenuNeededEventArgs e)
		{
			ContextMenuNeeded?.Invoke(this, e);
		}

		#endregion Event Raisers
	}
}
