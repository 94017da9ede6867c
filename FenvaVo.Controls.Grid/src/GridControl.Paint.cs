using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FenvaVo.Shared;

namespace FenvaVo.Controls.Grid
{
	/// <summary>
	/// Painting of GridControl: the group box, headers, margin and the cell parts that
	/// OnDrawGridArea composes.
	/// </summary>
	public partial class GridControl
	{
		#region Control painting

		/// <summary>
		/// Paints the whole control in a fixed order: the control colour, then the group box,
		/// select-all cell, headers, margin and grid area, then the outer border.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			using (SolidBrush brush = new SolidBrush(SystemColors.Control))
				g.FillRectangle(brush, ClientRectangle);

			DrawGroupArea(g);
			DrawSelectAllCell(g);
			DrawHeaders(g);
			DrawMarginCells(g);
			OnDrawGridArea(g, m_rectGridArea, e.ClipRectangle);

			// The border is drawn last so that it stays on top of every area painted before it.
			using (Pen pen = new Pen(BorderColor.IsEmpty ? SystemColors.ControlDark : BorderColor))
				g.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
		}

		private void DrawGroupArea(Graphics g)
		{
			if (!ShowGroupBox || m_rectGroupArea.Height <= 0)
				return;
			Color back = GroupBoxBackColor.IsEmpty ? SystemColors.ControlDark : GroupBoxBackColor;
			using (SolidBrush brush = new SolidBrush(back))
				g.FillRectangle(brush, m_rectGroupArea);

			// With no group columns, the prompt text is drawn inside the padding instead of
			// headers.
			if (m_groupColumns.Count == 0)
			{
				Rectangle rect = m_rectGroupArea;
				rect.Inflate(-GridVisualStyle.GroupAreaPadding, -GridVisualStyle.GroupAreaPadding);
				TextRenderer.DrawText(g, DefaultGroupBoxText, GroupBoxFont, rect, GroupBoxTextColor,
					TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
				return;
			}

			for (int i = 0; i < m_groupColumns.Count; i++)
			{
				GridColumn column = (GridColumn)m_groupColumns[i];
				DrawColumnHeader(g, column.GroupModeBounds, column.ColumnName, null, HeaderVisualStyle,
					column.Selected, false, false, true, column.SortImage, false, column, true);
				// A connector links each group header to the next, so none follows the last one.
				if (i < m_groupColumns.Count - 1)
					OnDrawGroupBoxConnector(g, column.GroupModeBounds, GroupByBoxConnectionLineColor);
			}
		}

		private void DrawSelectAllCell(Graphics g)
		{
			Rectangle rect = m_rectSelectAllArea;
			if (rect.Width <= 0 || rect.Height <= 0)
				return;
			SelectAllCellVisualStyle style = SelectAllVisualStyle;
			using (SolidBrush brush = new SolidBrush(style.Back))
				g.FillRectangle(brush, rect);
			using (Pen pen = new Pen(style.LeftTopLine))
			{
				g.DrawLine(pen, rect.Left, rect.Top, rect.Right - 1, rect.Top);
				g.DrawLine(pen, rect.Left, rect.Top, rect.Left, rect.Bottom - 1);
			}
			using (Pen pen = new Pen(style.RightBottomLine))
			{
				g.DrawLine(pen, rect.Right - 1, rect.Top, rect.Right - 1, rect.Bottom - 1);
				g.DrawLine(pen, rect.Left, rect.Bottom - 1, rect.Right - 1, rect.Bottom - 1);
			}
			// The triangle's legs are half the cell's shorter side, 3 px in from the bottom-right
			// corner. For a 20x18 cell, size is 9, so the triangle spans 9 px from (Right-3,
			// Bottom-3).
			int size = Math.Min(rect.Width, rect.Height) / 2;
			Point[] triangle = new Point[] {
				new Point(rect.Right - 3, rect.Bottom - 3 - size),
				new Point(rect.Right - 3, rect.Bottom - 3),
				new Point(rect.Right - 3 - size, rect.Bottom - 3) };
			Rectangle triangleRect = new Rectangle(rect.Right - 3 - size, rect.Bottom - 3 - size, size + 1, size + 1);
			// The gradient rectangle is one pixel larger than the triangle in each direction so
			// that it covers the polygon's edge pixels.
			using (LinearGradientBrush brush = new LinearGradientBrush(triangleRect, style.TriangleStartGradient, style.TriangleEndGradient, 45f))
				g.FillPolygon(brush, triangle);
		}

		private void DrawHeaders(Graphics g)
		{
			if (m_rectHeader.Width <= 0 || m_rectHeader.Height <= 0)
				return;
			int firstVisible = GetNextVisibleColumnIndex(m_columnIndex - 1, true);
			for (int i = 0; i < m_columns.Count; i++)
			{
				// Columns with empty bounds are not laid out on screen and are skipped.
				if (!m_columns[i].Bounds.IsEmpty)
					OnDrawColumnHeader(g, i, i == firstVisible);
			}

			// The strip between the last column and the header's right edge gets an empty header
			// or the grid background.
			Rectangle extra = new Rectangle(m_rightGridAreaBound, m_rectHeader.Top,
				m_rectHeader.Right - m_rightGridAreaBound, m_rectHeader.Height);
			if (extra.Width > 0)
			{
				if (FillExtraHeaders())
					DrawColumnHeader(g, extra, null, null, HeaderVisualStyle, false, false, false, true,
						IMAGES_IDS.Undefined, false, null, false);
				else
					FillGridBkArea(g, extra);
			}
		}

		private void DrawMarginCells(Graphics g)
		{
			FillGridBkArea(g, m_rectLeftMargin);
			GridCellVisualStyle style = MarginVisualStyle;
			using (Pen pen = new Pen(GridLineColor))
			{
				for (int i = 0; i < m_marginCells.Count; i++)
				{
					Cell cell = (Cell)m_marginCells[i];
					Rectangle rect = cell.Bounds;
					// A partly shown last row is cut at the margin's bottom so that it never
					// paints below the margin.
					if (rect.Bottom > m_rectLeftMargin.Bottom)
						rect.Height = m_rectLeftMargin.Bottom - rect.Top;
					CellState state = CellState.Normal;
					if (m_highlightedMarginCell != null && m_highlightedMarginCell.RowIndex == cell.RowIndex)
						state |= CellState.Highlighted;
					if (IsRowSelected(cell.RowIndex))
						state |= CellState.Selected;
					FillCellBackground(g, rect, state, style, true);
					g.DrawLine(pen, rect.Right - 1, rect.Top, rect.Right - 1, rect.Bottom - 1);
					g.DrawLine(pen, rect.Left, rect.Bottom - 1, rect.Right - 1, rect.Bottom - 1);

					// The focused row shows a triangle, the new row a star.
					if (cell.Row != null && cell.Row.IsNewRow)
						TextRenderer.DrawText(g, "*", Font, rect, SystemColors.ControlText,
							TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
					else if (cell.RowIndex == m_focusedItemLocation.Y)
					{
						// Shifted 2 px left so that the 4 px wide arrow (cx to cx+4) is centred.
						// For a 20 px wide cell at x 0, the arrow spans x 8 to 12.
						int cx = rect.Left + rect.Width / 2 - 2;
						int cy = rect.Top + rect.Height / 2;
						g.FillPolygon(Brushes.Black, new Point[] {
							new Point(cx, cy - 4), new Point(cx + 4, cy), new Point(cx, cy + 4) });
					}
				}
			}
		}

		#endregion

		#region Cell parts

		public void FillGridBkArea(Graphics grph, Rectangle bounds)
		{
			using (SolidBrush brush = new SolidBrush(GridAreaBkColor.IsEmpty ? SystemColors.Window : GridAreaBkColor))
				grph.FillRectangle(brush, bounds);
		}

		/// <summary>
		/// Fills the cell backgrounds (leaving regular selections already filled) and the group
		/// indent gaps left of the rows. Returns the top of the preview area, which the preview
		/// rectangles take per row, so 0.
		/// </summary>
		public int FillCellsBackground(Graphics grph, Rectangle bounds, ArrayList cells)
		{
			bool groupMode = GridControlData.IsGroupMode;
			for (int i = 0; i < cells.Count; i++)
			{
				Cell cell = (Cell)cells[i];
				if (cell.Style == null)
					continue;
				Rectangle rect = new Rectangle(cell.Bounds.X, cell.Bounds.Y, cell.Bounds.Width - 1, cell.Bounds.Height - 1);
				// In the Regular fill style, selected cells are filled elsewhere, so they are
				// skipped here. The edited cell and group cells are not treated as
				// selection-filled.
				bool selectionFilled = SelectionFillStyle == GridSelectionFillStyle.Regular &&
					(cell.State & CellState.Selected) != 0 && cell != m_editedCell && !(cell is GroupCell);
				if (!selectionFilled && !(cell is GroupCell))
					FillCellBackground(grph, rect, cell.State & ~CellState.Selected, cell.Style, false);

				if (groupMode && cell.IsLeftMostColumn && cell.Bounds.Left > bounds.Left)
				{
					// The gap runs from the area's left edge to one pixel short of the indented
					// first cell, leaving its grid line. It exists only in group mode.
					Rectangle gap = new Rectangle(bounds.Left, cell.Bounds.Top, cell.Bounds.Left - bounds.Left - 1, cell.Bounds.Height - 1);
					if (gap.Width > 0)
						OnFillLeftGap(grph, cell, gap);
				}
			}
			// The preview rectangles take their top from each row, so this value is always 0.
			return 0;
		}

		/// <summary>
		/// Fills a cell with the style's colour for its state; without one, with the grid colour.
		/// </summary>
		public void FillCellBackground(Graphics grph, Rectangle bounds, CellState state, GridCellVisualStyle style, bool showSelectedState)
		{
			GridElementColor color = null;
			Color foreColor = Color.Empty;
			bool highlighted = (state & CellState.Highlighted) != 0;
			bool selected = showSelectedState && (state & CellState.Selected) != 0;
			if (style != null)
			{
				style.GetStateColors(ref color, ref foreColor, false, selected, highlighted);
				// When the style has no colour for the selected or highlighted state, its plain
				// back colour is used, so the cell is never left with no colour.
				if ((color == null || color.IsEmpty) && (selected || highlighted))
					color = style.BackColor;
			}
			if (color == null || color.IsEmpty || color.FillMode == GridElementFillMode.NoFill)
				FillGridBkArea(grph, bounds);
			else
				FillElement(grph, bounds, color);
		}

		private static void FillElement(Graphics grph, Rectangle bounds, GridElementColor color)
		{
			// LinearGradientBrush throws for a zero-width or zero-height rectangle, so empty
			// bounds are skipped before any brush is made.
			if (bounds.Width <= 0 || bounds.Height <= 0)
				return;
			// A missing end colour, or one equal to the start colour, means a solid fill.
			if (color.EndColor.IsEmpty || color.EndColor == color.StartColor)
			{
				using (SolidBrush brush = new SolidBrush(color.StartColor))
					grph.FillRectangle(brush, bounds);
			}
			else
			{
				using (LinearGradientBrush brush = new LinearGradientBrush(bounds, color.StartColor, color.EndColor, color.Angle))
					grph.FillRectangle(brush, bounds);
			}
		}

		/// <summary>
		/// Fills a selected cell: the style's selection colour, else the grid's regular (inactive
		/// when unfocused) or alpha selection colour.
		/// </summary>
		public void DrawCellSelection(Graphics grph, Rectangle bounds, GridCellVisualStyle style)
		{
			// Inset 1 px at left and right and 1 px at the bottom so that grid lines stay visible.
			// A 100x20 cell at x 0 gives x 1, width 98, height 19.
			Rectangle rect = new Rectangle(bounds.X + 1, bounds.Y, bounds.Width - 2, bounds.Height - 1);
			if (style != null && style.SelectionBackColor != null && !style.SelectionBackColor.IsEmpty)
			{
				FillElement(grph, rect, style.SelectionBackColor);
				return;
			}
			// The alpha-blended colour ignores focus. Only the regular style switches to the
			// inactive colour when the control lacks focus.
			Color color = SelectionFillStyle == GridSelectionFillStyle.AlphaBlended ? AlphaSelectionColor :
				(ContainsFocus ? RegularSelectionColor : InactiveSelectionColor);
			using (SolidBrush brush = new SolidBrush(color))
				grph.FillRectangle(brush, rect);
		}

		/// <summary>
		/// Draws the cell borders that the style defines, except the sides covered by overfloating text.
		/// </summary>
		public void DrawCellBorders(Graphics grph, Rectangle bounds, CellState state, GridCellVisualStyle style, Cell cell)
		{
			if (style == null)
				return;
			bool selected = (state & CellState.Selected) != 0;
			bool highlighted = (state & CellState.Highlighted) != 0;
			// Width and height are reduced by one so that the right and bottom lines fall on the
			// last pixel inside the bounds.
			Rectangle rect = new Rectangle(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
			CellBorderPosition[] positions = { CellBorderPosition.Left, CellBorderPosition.Top, CellBorderPosition.Right, CellBorderPosition.Bottom };
			for (int i = 0; i < positions.Length; i++)
			{
				if ((positions[i] == CellBorderPosition.Left && cell != null && cell.DontDrawLeftBorder) ||
					(positions[i] == CellBorderPosition.Right && cell != null && cell.DontDrawRightBorder))
					continue;
				BorderStyleInfo info = new BorderStyleInfo();
				if (!style.GetBorderStyleInfo(info, positions[i], style.SubstituteEmptyBorderStyle, false, selected, highlighted))
					continue;
				// Thin or zero border widths are raised to 1 so that a defined border is always
				// visible.
				using (Pen pen = new Pen(info.LineColor, Math.Max(1f, info.Width)))
				{
					switch (info.Style)
					{
						case CellBorderStyle.Dash: pen.DashStyle = DashStyle.Dash; break;
						case CellBorderStyle.DashDot: pen.DashStyle = DashStyle.DashDot; break;
						case CellBorderStyle.DashDotDot: pen.DashStyle = DashStyle.DashDotDot; break;
						case CellBorderStyle.Dot: pen.DashStyle = DashStyle.Dot; break;
						case CellBorderStyle.NotSet:
						// This continue skips the position in the for loop, not just the switch.
						// The using block still disposes the pen.
						case CellBorderStyle.None: continue;
					}
					switch (positions[i])
					{
						case CellBorderPosition.Left: grph.DrawLine(pen, rect.Left, rect.Top, rect.Left, rect.Bottom); break;
						case CellBorderPosition.Top: grph.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Top); break;
						case CellBorderPosition.Right: grph.DrawLine(pen, rect.Right, rect.Top, rect.Right, rect.Bottom); break;
						default: grph.DrawLine(pen, rect.Left, rect.Bottom, rect.Right, rect.Bottom); break;
					}
				}
			}
		}

		/// <summary>
		/// Draws the content of each cell, records the content height its row needs, and draws
		/// the preview pane under each row's first cell.
		/// </summary>
		public void DrawCellsData(Graphics grph, Rectangle bounds, ArrayList cells, Rectangle rectPreviewText, Rectangle rectPreviewBack)
		{
			for (int i = 0; i < cells.Count; i++)
			{
				Cell cell = (Cell)cells[i];
				if (cell.Style == null)
					continue;
				Size size = OnDrawGridCellData(grph, cell, false);
				// Content height only grows here. Merged cells are left out because their height
				// does not belong to one row.
				if (cell.Row != null && !cell.Merged && size.Height > cell.Row.PendingContentHeight)
					cell.Row.PendingContentHeight = size.Height;

				if (cell.ExtraHeight > 0 && cell.IsLeftMostColumn && cell.Row != null && cell.Row.PreviewData != null)
				{
					// The preview is the bottom ExtraHeight pixels of the row's first cell, less 1
					// px for the grid line. Only the horizontal extent comes from the passed
					// rectangles.
					int top = cell.Bounds.Bottom - cell.ExtraHeight;
					Rectangle text = new Rectangle(rectPreviewText.X, top, rectPreviewText.Width, cell.ExtraHeight - 1);
					Rectangle back = new Rectangle(rectPreviewBack.X, top, rectPreviewBack.Width, cell.ExtraHeight - 1);
					OnDrawPreviewPane(grph, cell.Row, text, back, PreviewPaneVisualStyle);
				}
			}
		}

		/// <summary>
		/// Horizontal extent of the preview panes: the text starts at the first visible column
		/// that may begin a preview and spans TotalPreviewWidth (or the visible columns).
		/// </summary>
		public void CalculatePreviewRects(Rectangle bounds, int columnIndex, int previewTop, ref Rectangle rectPreviewText, ref Rectangle rectPreviewBack)
		{
			// When no column can begin a preview, the text starts at the area's left edge.
			int x = bounds.Left;
			for (int i = Math.Max(0, columnIndex); i < m_columns.Count; i++)
			{
				GridColumn column = m_columns[i];
				if (column.Visible && column.CanBeginPreview && !column.Bounds.IsEmpty)
				{
					x = column.Bounds.Left;
					break;
				}
			}
			int width = TotalPreviewWidth > 0 ? TotalPreviewWidth : m_rightGridAreaBound - x;
			// The text is inset 2 px at each side, and Math.Max keeps widths from going negative.
			// With a column at x 40, a right bound of 300 and TotalPreviewWidth 0, the text is x
			// 42, width 256. Heights are 0 here because each row sets its own.
			rectPreviewText = new Rectangle(x + 2, previewTop, Math.Max(0, width - 4), 0);
			rectPreviewBack = new Rectangle(bounds.Left, previewTop, Math.Max(0, m_rightGridAreaBound - bounds.Left - 1), 0);
		}

		public void DrawPreviewPane(Graphics grph, Rectangle boundsText, Rectangle boundsBack, GridCellVisualStyle style, string text)
		{
			// Without a style back colour the background is left as already painted.
			if (style != null && style.BackColor != null && !style.BackColor.IsEmpty)
				FillElement(grph, boundsBack, style.BackColor);
			Color color = (style == null || style.ForeColor.IsEmpty) ? ForeColor : style.ForeColor;
			Font font = (style != null && style.Font != null) ? style.Font : Font;
			TextRenderer.DrawText(grph, text, font, boundsText, color,
				TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPadding);
		}

		/// <summary>
		/// The pixel rectangle that the displayed cells of range cover; empty when none shows.
		/// </summary>
		public Rectangle GetVisibleRangeRect(GridSelectionRange range)
		{
			Rectangle result = Rectangle.Empty;
			if (range == null)
				return result;
			// Only cells currently laid out in m_cells count, so rows scrolled out of view add
			// nothing.
			for (int i = 0; i < m_cells.Count; i++)
			{
				Cell cell = (Cell)m_cells[i];
				if (!range.Contains(new Point(cell.ColumnIndex, cell.RowIndex)))
					continue;
				Rectangle bounds = cell.Bounds;
				// Each cell's grid-line pixel is excluded before the union.
				bounds.Width--;
				bounds.Height--;
				result = result.IsEmpty ? bounds : Rectangle.Union(result, bounds);
			}
			return result;
		}

		#endregion

		#region Headers and expand boxes

		protected virtual void OnDrawColumnHeader(Graphics grph, int columnIndex, bool firstVisibleColumn, Rectangle bounds)
		{
			GridColumn column = m_columns[columnIndex];
			DrawGridColumnHeaderEventArgs args = new DrawGridColumnHeaderEventArgs(grph, column, bounds);
			OnDrawGridColumnHeader(args);
			// A handler that sets Handled replaces the default drawing completely.
			if (args.Handled)
				return;
			bool selected = column.Selected || IsColumnSelected(columnIndex);
			DrawColumnHeader(grph, bounds, column.ShowText ? column.ColumnName : null,
				column.ShowImage ? column.ColumnImage : null, HeaderVisualStyle, selected, column.Highlighted,
				column.HighlightedFilterBox, true, column.SortImage, column.IndicateSortStatusByCellBkColor, column, false);
		}

		/// <summary>
		/// Draws a column header: background for its state, image, text, sort glyph and, for a
		/// column with EnableFilter, the filter button. A drag image has no filter button.
		/// </summary>
		public void DrawColumnHeader(Graphics grph, Rectangle bounds, string text, Image image, GridCellVisualStyle style,
			bool selected, bool highlighted, bool highlightedFilterBox, bool drawBorder, IMAGES_IDS sortImageID,
			bool markedColumn, GridColumn column, bool dragImage)
		{
			if (bounds.Width <= 0 || bounds.Height <= 0)
				return;
			CellState state = CellState.Normal;
			if (selected)
				state |= CellState.Selected;
			if (highlighted)
				state |= CellState.Highlighted;
			FillCellBackground(grph, bounds, state, style, true);
			if (drawBorder)
			{
				using (Pen pen = new Pen(SystemColors.ControlDark))
				{
					grph.DrawLine(pen, bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom - 1);
					grph.DrawLine(pen, bounds.Left, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
				}
			}

			Padding padding = style != null ? style.Padding : Padding.Empty;
			Rectangle content = new Rectangle(bounds.X + padding.Left, bounds.Y + padding.Top,
				bounds.Width - padding.Horizontal, bounds.Height - padding.Vertical);

			// The filter button is taken from the right first, then the sort glyph's 12 px, then
			// the image from the left. The text gets what remains. The button is drawn only when
			// the content is wider than it.
			if (column != null && column.EnableFilter && !dragImage && content.Width > FilterButtonWidth)
			{
				Rectangle filterRect = new Rectangle(bounds.Right - FilterButtonWidth - 1, bounds.Top + 1, FilterButtonWidth, bounds.Height - 3);
				DrawFilterButtonEventArgs args = new DrawFilterButtonEventArgs(grph, column, filterRect);
				OnDrawColumnHeaderFilterButton(args);
				if (!args.Handled)
				{
					FilterButtonVisualStyle filterStyle = GridVisualStyle.FilterButtonStyle;
					if (highlightedFilterBox)
						FillElement(grph, filterRect, markedColumn ? filterStyle.HighlightedColorForMarkedColumn : filterStyle.HighlightedColor);
					Image filterImage = GetFilterImage(column);
					if (filterImage != null)
						grph.DrawImage(filterImage, filterRect.X + (filterRect.Width - filterImage.Width) / 2,
							filterRect.Y + (filterRect.Height - filterImage.Height) / 2, filterImage.Width, filterImage.Height);
				}
				content.Width -= FilterButtonWidth;
			}

			if (sortImageID != IMAGES_IDS.Undefined && content.Width > 12)
			{
				// With no column, the glyph points up, as for ascending order.
				bool ascending = column == null || column.SortedAZ;
				// The 8 px wide glyph is centred 5 px in from the content's right edge, inside the
				// 12 px reserved for it.
				int cx = content.Right - 5;
				int cy = content.Top + content.Height / 2;
				Point[] glyph = ascending ?
					new Point[] { new Point(cx - 4, cy + 2), new Point(cx + 4, cy + 2), new Point(cx, cy - 2) } :
					new Point[] { new Point(cx - 4, cy - 2), new Point(cx + 4, cy - 2), new Point(cx, cy + 2) };
				using (SolidBrush brush = new SolidBrush(SystemColors.ControlDarkDark))
					grph.FillPolygon(brush, glyph);
				content.Width -= 12;
			}

			if (image != null)
			{
				// The image is scaled to fit the content height while keeping its aspect ratio.
				// Math.Max(1, ...) guards against a zero-height image.
				int size = Math.Min(image.Height, content.Height);
				grph.DrawImage(image, content.X, content.Y + (content.Height - size) / 2, size * image.Width / Math.Max(1, image.Height), size);
				content.X += size + GridColumn.TextImageSpacing;
				content.Width -= size + GridColumn.TextImageSpacing;
			}

			if (!string.IsNullOrEmpty(text) && content.Width > 0)
			{
				Font font = (style != null && style.Font != null) ? style.Font : Font;
				Color color = (style == null || style.ForeColor.IsEmpty) ? SystemColors.ControlText : style.ForeColor;
				TextFormatFlags flags = FormatAlignmentFromGridContentAlignment(style != null ? style.ContentAlignment : GridContentAlignmentFlags.MiddleLeft)
					| TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPadding;
				TextRenderer.DrawText(grph, text, font, content, color, flags);
				// A drag image does not update the column's truncation flag.
				if (column != null && !dragImage)
					column.TextTruncated = TextRenderer.MeasureText(text, font).Width > content.Width;
			}
		}

		public void DrawColumnHeaderOnFieldChooser(Graphics grph, Rectangle bounds, string text, bool selected, bool dragImage)
		{
			DrawColumnHeader(grph, bounds, text, null, HeaderVisualStyle, selected, false, false, true,
				IMAGES_IDS.Undefined, false, null, dragImage);
		}

		/// <summary>
		/// Draws the expand box of a group node: a minus when expanded, a plus when collapsed.
		/// </summary>
		public void DrawExpandingBox(Graphics grph, Cell cell, Rectangle bounds, bool expanded)
		{
			DrawGridExpandBoxEventArgs args = new DrawGridExpandBoxEventArgs(grph, cell, bounds, expanded);
			OnDrawExpandBox(args);
			if (args.Handled)
				return;

			ExpandBoxVisualStyle style = GridVisualStyle.ExpandBoxStyle;
			// Reduced by one so that the right and bottom border lines stay inside the bounds.
			Rectangle rect = new Rectangle(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
			if (style.InteriorColor != null && !style.InteriorColor.IsEmpty)
				FillElement(grph, rect, style.InteriorColor);
			using (Pen pen = new Pen(style.LeftTopBorderColor.IsEmpty ? Color.Gray : style.LeftTopBorderColor))
			{
				grph.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Top);
				grph.DrawLine(pen, rect.Left, rect.Top, rect.Left, rect.Bottom);
			}
			using (Pen pen = new Pen(style.RightBottomBorderColor.IsEmpty ? Color.Gray : style.RightBottomBorderColor))
			{
				grph.DrawLine(pen, rect.Right, rect.Top, rect.Right, rect.Bottom);
				grph.DrawLine(pen, rect.Left, rect.Bottom, rect.Right, rect.Bottom);
			}
			Color signColor = expanded ? style.CollapseSignColor : style.ExpandSignColor;
			using (Pen pen = new Pen(signColor.IsEmpty ? Color.Black : signColor))
			{
				int cx = rect.Left + rect.Width / 2;
				int cy = rect.Top + rect.Height / 2;
				grph.DrawLine(pen, rect.Left + 2, cy, rect.Right - 2, cy);
				// The vertical stroke turns the minus into a plus, so it is drawn only when the
				// box is collapsed.
				if (!expanded)
					grph.DrawLine(pen, cx, rect.Top + 2, cx, rect.Bottom - 2);
			}
		}

		#endregion

		#region Alignment

		public TextFormatFlags FormatAlignmentFromGridContentAlignment(GridContentAlignmentFlags alignment)
		{
			TextFormatFlags flags = TextFormatFlags.Default;
			// Centre wins over Right when both bits are set, and neither bit gives left alignment.
			// The vertical bits follow the same rule with Bottom.
			if ((alignment & GridContentAlignmentFlags.HorizontalCenter) != 0)
				flags |= TextFormatFlags.HorizontalCenter;
			else if ((alignment & GridContentAlignmentFlags.Right) != 0)
				flags |= TextFormatFlags.Right;
			if ((alignment & GridContentAlignmentFlags.VerticalCenter) != 0)
				flags |= TextFormatFlags.VerticalCenter;
			else if ((alignment & GridContentAlignmentFlags.Bottom) != 0)
				flags |= TextFormatFlags.Bottom;
			return flags;
		}

		public HorizontalAlignment HorzAlignmentFromGridContentAlignment(GridContentAlignmentFlags alignment)
		{
			if ((alignment & GridContentAlignmentFlags.HorizontalCenter) != 0)
				return HorizontalAlignment.Center;
			if ((alignment & GridContentAlignmentFlags.Right) != 0)
				return HorizontalAlignment.Right;
			return HorizontalAlignment.Left;
		}

		#endregion
	}
}
