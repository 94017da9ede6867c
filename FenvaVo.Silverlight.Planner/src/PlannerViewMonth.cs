/*
 * Shows a month as a grid of five or six week rows, with one rectangle per day in date order.
 * AdjustDateRange derives the start and duration from a target month, requeries items and special
 * days when the start moves, and has the planner lay out again when the duration changes.
 * AdjustLayout fills _viewRects with seven entries per row, and UpdateUIView indexes those
 * rectangles to draw the grid, captions and highlights, so layout must run before drawing. The
 * interval methods step by targeting a date a week outside the current range and then carry the
 * selection along.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using FenvaVo.Silverlight.Common;

namespace FenvaVo.Silverlight.Planner
{
	internal class PlannerViewMonth : PlannerViewBase
	{
		/// <summary>
		/// A duration of 34 days 23:59:59 spans five whole weeks, so a new view starts with five
		/// rows.
		/// </summary>
		public PlannerViewMonth(DORVANEXPlanner planner) : base(planner)
		{
			_duration = new TimeSpan(34, 23, 59, 59);
		}

		/// <summary>
		/// Falls back to Normal when the options object is missing or is not month options.
		/// </summary>
		protected override PlannerViewItemStyle GetItemStyle()
		{
			PlannerOptionsViewMonth options = GetOptions() as PlannerOptionsViewMonth;
			if (options != null)
			{
				return options.ItemStyle;
			}
			else
			{
				return PlannerViewItemStyle.Normal;
			}
		}

		public override void OnActivate(PlannerViewBase oldView)
		{
			base.OnActivate(oldView);

		}

		/// <summary>
		/// With the weekend compressed, a Sunday start (0) becomes Monday (1), so Saturday and
		/// Sunday are adjacent and can share one split cell.
		/// </summary>
		protected override int GetFirstDayOfWeek()
		{
			int firstDayOfWeek = base.GetFirstDayOfWeek();

			if (firstDayOfWeek == 0 && (GetOptions() as PlannerOptionsViewMonth).Style == PlannerViewMonthStyle.CompressWeekend)
				firstDayOfWeek = 1;

			return firstDayOfWeek;
		}

		/// <summary>
		/// Sets the range for the month containing date: five weeks by default, six when five would
		/// end short of the month.
		/// </summary>
		public override void AdjustDateRange(DateTime date, bool activate, bool notifySelectionChanged = true)
		{
			TimeSpan old_dt_duration = _duration;

			// On activation, or when the range currently covers six weeks (TotalDays 42), the
			// duration falls back to five weeks, so each month re-decides whether it needs a sixth
			// row.
			if (activate || TotalDays == 42)
			{
				_duration = new TimeSpan(34, 23, 59, 59);
			}

			DateTime old_dateStart = _dateStart;
			_dateStart = CalculateStart(new DateTime(date.Year, date.Month, 1));
			DateTime dtEnd = _dateStart + _duration;
			// A sixth week is added when the end falls in the month after the start's month, the
			// start is not a 1st, and the end is short of its month's last day. For example, a
			// start of 27 July gives an end of 30 August 23:59:59: August is one month on, 27 is
			// not 1 and 30 is below 31, so the duration becomes 41 days 23:59:59. Adding 12 before
			// the modulo keeps a December start with a January end at 1.
			if ((dtEnd.Month - _dateStart.Month + 12) % 12 == 1
				&& _dateStart.Day != 1
				&& dtEnd.Day < DateTime.DaysInMonth(dtEnd.Year, dtEnd.Month))
			{
				_duration = new TimeSpan(41, 23, 59, 59);
				_dateStart = CalculateStart(new DateTime(date.Year, date.Month, 1));
			}


			  // Items and special days are refetched only when the start moved, so picking another
			  // date in the same month costs no query.
			  if (old_dateStart != _dateStart)
            {
                QueryItems();
                QuerySpecialDays();
            }

			// A changed duration means a different number of week rows, so the planner lays out
			// again.
			if (old_dt_duration != _duration)
			{
				_planner.AdjustLayout();
			}

           // notifySelectionChanged is passed through so the interval methods can suppress the
           // event and raise it themselves.
           _planner.SetSelectedDate(date, false, notifySelectionChanged);
		}

		/// <summary>
		/// Moves to the previous month by targeting the date a week before the current start, then
		/// shifts the old selection by how far the start moved plus how much the duration changed.
		/// </summary>
		public override void PreviousInterval()
		{
			TimeSpan dt_duration = _duration;
			DateTime dt_dateStart = DateStart;

			DateTime dt_prevSelectedDate = SelectedDate;
			// Notification is off here because the selection that AdjustDateRange sets is replaced
			// just below.
			AdjustDateRange(DateStart.Date - new TimeSpan(7, 0, 0, 0), false, false);

			// For example, if the start moves back 35 days and the range shrinks from six weeks to
			// five, the selection moves back 35 + 7 = 42 days.
			DateTime dt_newSelectedDate = dt_prevSelectedDate + (DateStart - dt_dateStart) + (_duration - dt_duration);
			// If the computed date is already the planner's selection, the change event is raised
			// directly from the pre-move selection, since the AdjustDateRange call above ran with
			// notification off.
			if (_planner.SelectedDate != dt_newSelectedDate)
			{
				_planner.SetSelectedDate(dt_newSelectedDate, false, true);
			}
			else
			{
				_planner.OnSelectedDateChanged(dt_prevSelectedDate, _planner.SelectedDate);
			}

			_planner.AdjustLayout();
		}

		/// <summary>
		/// Mirrors PreviousInterval but targets the date a week past the current end, so the range
		/// moves to the month containing that date.
		/// </summary>
		public override void NextInterval()
		{
			TimeSpan dt_duration = this._duration;
			DateTime dt_dateStart = this.DateStart;

			DateTime dt_prevSelectedDate = this.SelectedDate;
			AdjustDateRange(this.DateEnd.Date + new TimeSpan(7, 0, 0, 0), false, false);

			DateTime dt_newSelectedDate = dt_prevSelectedDate + (DateStart - dt_dateStart) + (_duration - dt_duration);
			if (_planner.SelectedDate != dt_newSelectedDate)
			{
				_planner.SetSelectedDate(dt_newSelectedDate, false, true);
			}
			else
			{
				_planner.OnSelectedDateChanged(dt_prevSelectedDate, _planner.SelectedDate);
			}

			_planner.AdjustLayout();
		}

		/// <summary>
		/// Supplies the header weekday formats, full name first and abbreviated second, to the base
		/// ConstructDateFormat that UpdateUIView uses for the header.
		/// </summary>
		protected override void GetDateFormats(Collection<string> arFmt)
		{
			arFmt.Clear();
			arFmt.Add("dddd");
			arFmt.Add("ddd");
		}

		/// <summary>
		/// Rebuilds _viewRects with one rectangle per day and returns the size the view needs,
		/// which may exceed the planner's actual size.
		/// </summary>
		public override Size AdjustLayout()
		{
			_viewRects.Clear();
			if (_planner == null)
			{
				return new Size(0, 0);
			}

			PlannerOptionsViewMonth options = GetOptions() as PlannerOptionsViewMonth;

			Size szView = _planner.GetActualSize();
			Size szText = CalendarInternals.CalculateTextSize("0", GetFont());

			// Row height is the rounded height of a digit plus top and bottom padding; it sizes
			// day captions and the weekday header strip.
			_heightRow = (int)(szText.Height + 0.5) + _textPaddingVert * 2;

			// The view is never narrower than eight rows plus 2 pixels, or shorter than the header
			// plus eleven rows with their 1-pixel separators.
			szView.Width = Math.Max(szView.Width, 8 * _heightRow + 2);
			szView.Height = Math.Max(szView.Height, _heightHeader + (_heightRow + 1) * 11 + 2);

			// Without month options only the minimum size is reported and no rectangles are built,
			// so UpdateUIView draws nothing.
			if (options == null)
			{
				return szView;
			}

			// Six columns when Saturday and Sunday share one, otherwise seven; rows are TotalDays
			// / 7, so 35 days give five and 42 give six.
			int numHorzCells = options.Style == PlannerViewMonthStyle.CompressWeekend ? 6 : 7;
			int numVertCells = TotalDays / 7;

			// Background
			Rect rcClient = new Rect(0, 0, szView.Width, szView.Height);

			// A 1-pixel border is kept on every side for the outer frame.
			rcClient = MathUtils.dorvanex_inflate_rect(rcClient, -1, -1);
			int nAdditionalPadding = 0;
			// The weekday header takes one row plus a separator from the top of the grid.
			if (options.IsDayOfWeekNamesVisible)
			{
				nAdditionalPadding = _heightRow + 1;
				rcClient.Y += nAdditionalPadding;
				rcClient.Height -= nAdditionalPadding;
			}

			// Cells advance by the floored width but are one pixel narrower, leaving a gap for
			// grid lines, and the last column takes the remainder. For example, a client width of
			// 698 with seven columns gives a width of 99, cells of 98 and a last column of 698 -
			// 99 * 6 = 104.
			int width = (int)(rcClient.Width / numHorzCells);
			int widthNarrow = width - 1;
			int extraColumnWidth = (int)(rcClient.Width - width * (numHorzCells - 1));

			// Rows follow the same rule, with the last row absorbing what the floor division
			// leaves.
			int height = (int)(rcClient.Height / numVertCells);
			int heightNarrow = height - 1;
			int extraRowHeight = (int)(rcClient.Height - height * (numVertCells - 1));

			int nWeekStart = GetFirstDayOfWeek();
			

			Rect rc = rcClient;
			rc.Width = widthNarrow;
			rc.Height = heightNarrow;

			for (int i = 0; i < numVertCells; i++)
			{
				if (i == numVertCells - 1)
				{
					rc.Height = extraRowHeight;
				}

				rc.X = rcClient.Left;
				rc.Width = widthNarrow;

				for (int j = 0; j < numHorzCells; j++)
				{
					if (j == numHorzCells - 1)
					{
						rc.Width = extraColumnWidth;
					}

					// Split cell in two for compressed Weekend
					if (options.Style == PlannerViewMonthStyle.CompressWeekend && nWeekStart == numHorzCells - j)
					{
						// Column j holds weekday (nWeekStart + j) mod 7, so the match j = 6 -
						// nWeekStart is Saturday's column; with a Monday start (1) that is column
						// 5. Splitting it keeps seven rectangles per row, Saturday above Sunday,
						// which the j * 7 + i indexing in UpdateUIView needs.
						Rect rcNew = rc;
						// The upper half is half the cell less one separator pixel, but never
						// shorter than a caption row; the lower half takes the rest below the gap.
						rcNew.Height = Math.Max((int)(rcNew.Height / 2.0) - 1, _heightRow);
						_viewRects.Add(new ViewRect(rcNew, false));

						rcNew.Y += rcNew.Height + 1;
						rcNew.Height = rc.Height - rcNew.Height - 1;
						_viewRects.Add(new ViewRect(rcNew, false));
					}
					else
					{
						_viewRects.Add(new ViewRect(rc, false));
					}

					// Advancing by the full width places the next cell after the 1-pixel gap.
					rc.X += width;
				}

				rc.Y += height;
			}

			if (szView.Width > 0)
			{
				UpdateViewRects();
				AdjustItems();
			}

			return szView;
		}

		/// <summary>
		/// Draws the month onto uiElements from _viewRects: outer frame, optional weekday header,
		/// grid lines, and then for each day the today border, background, special-day fill,
		/// selection, caption bar and date text.
		/// </summary>
		protected override void UpdateUIView(System.Windows.Controls.UIElementCollection uiElements)
		{
			base.UpdateUIView(uiElements);

			// Drawing stops early when there are no rectangles, no visible size, no month options
			// or no month colors.
			if (_viewRects.Count == 0)
			{
				return;
			}

			Size szView = _planner.GetViewSize();
			if (szView.Width <= 0 || szView.Height <= 0)
			{
				return;
			}

			PlannerOptionsViewMonth options = (GetOptions() as PlannerOptionsViewMonth);
			if (options == null)
			{
				return;
			}

			PlannerColorsViewMonth colors = GetColors().ViewMonth;
			if (colors == null)
			{
				return;
			}

			CalendarSpecialDayCloneCollection arSpecialDays = _planner.GetQueriedSpecialDays();

			Rect rcClient = new Rect(0, 0, szView.Width, szView.Height);

			// A fully transparent fill with the grid stroke draws only the outer frame.
			System.Windows.Shapes.Rectangle rectBackground = CalendarInternals.CreateRectangle(rcClient);
			rectBackground.Fill = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 0, 0, 0));
			rectBackground.Stroke = colors.GetGrid();
			uiElements.Add(rectBackground);

			DateTime dt = DateStart;
			// The start is saved because the header loop advances dt, and the day loop must begin
			// from it again.
			DateTime dtSelBegin = dt;

			TimeSpan dt_duration = new TimeSpan(1, 0, 0, 0);

			DateTime dtToday = DateTime.Today;
			DORVANEXControlFont font = GetFont();
			string strFmt = ConstructDateFormat(font);
			bool fDayBeforeMonth = CalendarHelpers.IsDateBeforeMonth();

			int numHorzCells = options.Style == PlannerViewMonthStyle.CompressWeekend ? 6 : 7;
			int numVertCells = TotalDays / 7;

			int i = 0;

			// Day of week names
			if (options.IsDayOfWeekNamesVisible)
			{
				int j = 0;

				// i counts header columns while j counts first-row rectangles; a compressed
				// weekend column consumes two rectangles and two days.
				for (i = 0; i < numHorzCells; i++, j++)
				{
					string strDayOfWeek = string.Empty;

					if (options.Style == PlannerViewMonthStyle.CompressWeekend && dt.DayOfWeek == DayOfWeek.Saturday)
					{
						// Saturday's header joins the shortest names of Saturday and the next day
						// with a slash, and dt and j step past the extra day.
						strDayOfWeek = (string)(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortestDayNames[(int)dt.DayOfWeek]) + "/" + (string)(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortestDayNames[(int)(dt + dt_duration).DayOfWeek]);
						dt += dt_duration;
						j++;
					}
					else
					{
						strDayOfWeek = CalendarHelpers.DateToString(dt, strFmt);
					}

					ViewRect viewRect = _viewRects[j];
					Rect rc = viewRect.Rect;

					// The header keeps the column's x and width from the first week row and sits
					// in the strip reserved above the grid.
					rc.Y = 1;
					rc.Height = _heightRow;

					System.Windows.Shapes.Rectangle rectDayOfWeekBk = CalendarInternals.CreateRectangle(rc);
					rectDayOfWeekBk.Fill = colors.GetHeaderBackground();
					uiElements.Add(rectDayOfWeekBk);

					rc = MathUtils.dorvanex_inflate_rect(rc, -_textPaddingHorz, -_textPaddingVert);

					TextBlock tb_day = CalendarInternals.CreateTextBlock(rc, strDayOfWeek, font, TextAlignment.Center, true);
					tb_day.Foreground = colors.GetHeaderForeground();

					uiElements.Add(tb_day);

					dt += dt_duration;
				}
			}

			dt = dtSelBegin;

			// Grid
			for (i = 0; i < 7; i++)
			{
				// Rectangles are walked by column index over all rows; a line is drawn above each
				// one except in the first row when no header sits above it. The lower weekend half
				// has its own index, so it also gets a line separating it from Saturday.
				for (int j = 0; j < numVertCells; j++)
				{
					ViewRect viewRect = _viewRects[j * 7 + i];

					Rect rcView = viewRect.Rect;

					if (j > 0 || options.IsDayOfWeekNamesVisible)
					{
						uiElements.Add(CalendarInternals.CreateHorzLine1(new Point(rcView.Left, rcView.Top - 1), rcView.Width, colors.GetGrid(), 1.0));
					}
				}

				if (i < 6)
				{
					// Vertical grid
					ViewRect viewRectLast = _viewRects[i];
					Rect rcViewLast = viewRectLast.Rect;

					// Vertical lines are taken from the first row and span the full client height;
					// the two stacked weekend halves share a right edge, so no line is drawn
					// between them.
					if (rcViewLast.Right < _viewRects[i + 1].Rect.Right)
					{
						uiElements.Add(CalendarInternals.CreateVertLine2(new Point(rcViewLast.Right + 1, rcClient.Top + 1), rcClient.Height - 2, colors.GetGrid(), 1.0));
					}
				}
			}

			// Days
			for (i = 0; i < numVertCells; i++)
			{
				// Rectangles are consumed seven per row, one day each, in the order AdjustLayout
				// added them.
				for (int j = 0; j < 7; j++)
				{
					bool is_same_day = (dt.Date == dtToday);
					bool is_selected_day = (dt.Date == SelectedDate.Date);

					// The per-day flags on the colors object are set before any of its getters are
					// called here, and ResetState clears them at the end.
					colors._isWeekend = CalendarHelpers.IsWeekend(dt);
					colors._isToday = is_same_day;
					// Non-month days are judged against the selected date's month, not against the
					// range start.
					colors._isNonMonth = dt.Month != SelectedDate.Month;

					ViewRect viewRect = _viewRects[i * 7 + j];
					Rect rcView = viewRect.Rect;

					if (is_same_day && colors.GetGridToday() != null)
					{
						// The today border is inflated by one pixel so it lies over the
						// surrounding grid gap.
						System.Windows.Shapes.Rectangle rectTodayBorder = CalendarInternals.CreateRectangle(MathUtils.dorvanex_inflate_rect(rcView, 1, 1));
						rectTodayBorder.Stroke = colors.GetGridToday();
						uiElements.Add(rectTodayBorder);
					}

					System.Windows.Shapes.Rectangle rectDayBorder = CalendarInternals.CreateRectangle(rcView);
					rectDayBorder.Fill = colors.GetDayBackground();
					uiElements.Add(rectDayBorder);

					// Only the first special day on this date that has a background is painted,
					// because the loop breaks after it; null entries are skipped.
					foreach (CalendarSpecialDayClone specialDay in arSpecialDays)
					{
						if (specialDay == null)
						{
							continue;
						}

						if (dt.Date == specialDay.Date)
						{
							if (specialDay.Original.Background != null)
							{
								System.Windows.Shapes.Rectangle rectSpecialDayBk = CalendarInternals.CreateRectangle(rcView);
								rectSpecialDayBk.Fill = specialDay.Original.Background;
								uiElements.Add(rectSpecialDayBk);
								break;
							}
						}
					}

					if (is_selected_day && colors.GetSelection() != null)
					{
						// Selection fills the cell below the caption row, leaving the caption bar
						// to be painted over the top.
						Rect rcDaySelect = rcView;
						rcDaySelect.Y += _heightRow;
						rcDaySelect.Height -= _heightRow;

						System.Windows.Shapes.Rectangle rectSelectionBk = CalendarInternals.CreateRectangle(rcDaySelect);
						rectSelectionBk.Fill = colors.GetSelection();
						uiElements.Add(rectSelectionBk);
					}

					rcView.Height = _heightRow;
					System.Windows.Shapes.Rectangle rectDayCapBk = CalendarInternals.CreateRectangle(rcView);
					rectDayCapBk.Fill = colors.GetDayCaptionBackground();
					uiElements.Add(rectDayCapBk);

					// Day number
					strFmt = "%d";
					// The default '%d' shows the plain day number as a custom specifier; the first
					// cell and each 1st add the abbreviated month, ordered by the culture check,
					// and 1 January also adds a two-digit year.
					if ((i == 0 && j == 0) || dt.Day == 1)
					{
						strFmt = fDayBeforeMonth ? "d MMM" : "MMM d";

						if (dt.Day == 1 && dt.Month == 1)
						{
							// For January 1st append a year
							strFmt += " yy";
						}
					}

					rcView = MathUtils.dorvanex_inflate_rect(rcView, -_textPaddingHorz, -_textPaddingVert);
					// Bold marks days whose rectangle has items; the font's weight is restored
					// right after so only this caption is bold.
					FontWeight old_fw = font.FontWeight;
					if (viewRect.HasItems)
					{
						font.FontWeight = FontWeights.Bold;
					}
					TextBlock tb_day = CalendarInternals.CreateTextBlock(rcView, CalendarHelpers.DateToString(dt, strFmt), font, options.DayCaptionAlignment, true);
					font.FontWeight = old_fw;
					tb_day.Foreground = colors.GetDayCaptionForeground();

					uiElements.Add(tb_day);

					dt += dt_duration;
				}
			}

			// Clears the per-day flags set on the colors object.
			colors.ResetState();
		}
	}
}
