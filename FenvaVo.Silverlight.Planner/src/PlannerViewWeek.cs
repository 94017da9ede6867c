/*
 * Shows one week as seven day rectangles in two columns. Its styles give the first or last day a
 * full-width row, or split one slot into two half-height days. AdjustDateRange moves the start to
 * the week for a date, requeries items and special days when the start changes, and selects the
 * date. AdjustLayout builds _viewRects in day order, and UpdateUIView walks them in that order,
 * advancing one day per rectangle from the start; each style here produces seven rectangles.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using FenvaVo.Silverlight.Common;

namespace FenvaVo.Silverlight.Planner
{
	internal class PlannerViewWeek : PlannerViewBase
	{
		public PlannerViewWeek(DORVANEXPlanner planner) : base(planner)
		{
			// A duration of six days 23:59:59 makes the range one whole week.
			_duration = new TimeSpan(6, 23, 59, 59);
		}

		/// <summary>
		/// Falls back to Normal when week options are absent.
		/// </summary>
		protected override PlannerViewItemStyle GetItemStyle()
		{
			PlannerOptionsViewWeek options = GetOptions() as PlannerOptionsViewWeek;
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
		/// As in the month view, a Sunday start becomes Monday when the weekend is compressed, so
		/// Saturday and Sunday are consecutive slots.
		/// </summary>
		protected override int GetFirstDayOfWeek()
		{
			int firstDayOfWeek = base.GetFirstDayOfWeek();

			if (firstDayOfWeek == 0 && (GetOptions() as PlannerOptionsViewWeek).Style == PlannerViewWeekStyle.CompressWeekend)
				firstDayOfWeek = 1;

			return firstDayOfWeek;
		}

		/// <summary>
		/// The duration is fixed at one week, so no relayout is requested; only a moved start
		/// triggers new queries.
		/// </summary>
		public override void AdjustDateRange(DateTime date, bool activate, bool notifySelectionChanged = true)
		{
		    DateTime old_dateStart = _dateStart;
			_dateStart = CalculateStart(date.Date);

			if (old_dateStart != _dateStart)
			{
				QueryItems();
				QuerySpecialDays();
			}

			_planner.SetSelectedDate(date, false, notifySelectionChanged);
		}

		/// <summary>
		/// Caption formats run from longest to shortest: day number with full weekday, with
		/// abbreviated weekday, then the number alone. The base ConstructDateFormat turns them into
		/// the single format used for every caption.
		/// </summary>
		protected override void GetDateFormats(Collection<string> arFmt)
		{
			arFmt.Clear();
			arFmt.Add("d dddd");
			arFmt.Add("d ddd");
			arFmt.Add("%d");
		}

		/// <summary>
		/// Returns the size the view needs and fills _viewRects for the current style; the left
		/// column starts at x 1 and the right column at the midpoint, with 1-pixel gaps between
		/// cells.
		/// </summary>
		public override Size AdjustLayout()
		{
			_viewRects.Clear();
			if (_planner == null)
			{
				return new Size(0, 0);
			}

			PlannerOptionsViewWeek options = GetOptions() as PlannerOptionsViewWeek;

			Size szView = _planner.GetActualSize();
			System.Windows.Size szText = CalendarInternals.CalculateTextSize("0", GetFont());

			// Row height is the rounded digit height plus vertical padding on both sides, used for
			// caption bars.
			_heightRow = (int)(szText.Height + 0.5) + _textPaddingVert * 2;

			// Minimum size is two rows wide and the header plus six separated rows high.
			szView.Width = Math.Max((2 * _heightRow + 2), szView.Width);
			szView.Height = Math.Max(_heightHeader + ((_heightRow + 1) * 6 + 2), szView.Height);

			if (options == null)
			{
				return szView;
			}

			// Four slots per column for the single-day styles, three when one slot is split into
			// two days.
			int dayCount = 4;

			if (options.Style == PlannerViewWeekStyle.CompressFirst ||
				options.Style == PlannerViewWeekStyle.CompressLast ||
				options.Style == PlannerViewWeekStyle.CompressWeekend)
			{
				dayCount = 3;
			}

			// For example, a 402 by 402 view gives clientWidth 400 and halfClientWidth 200, left
			// cells 198 wide, right cells 201 wide from x 200, and with four slots a heightDay of
			// 100 and cells 99 high.
			int clientWidth = (int)szView.Width - 2;
			int halfClientWidth = (int)(clientWidth / 2.0);
			int widthS = halfClientWidth - 2;
			int widthL = (int)(szView.Width - halfClientWidth - 1);
			int clientHeight = (int)(szView.Height - 2);
			int heightDay = clientHeight / dayCount;
			int heightItemHours = heightDay - 1;
			int halfHeightItemHours = heightDay / 2;
			int yPos = 1;

		
			// Rectangles are added in day order; a style outside these five adds none, so
			// UpdateUIView draws nothing.
			switch (options.Style)
			{
			case PlannerViewWeekStyle.SingleFirst:
				// The first day spans both columns; the other six fill three rows left then right,
				// and the last row stretches to the bottom edge.
				_viewRects.Add(new ViewRect(new Rect(1, yPos, clientWidth, heightItemHours), false));
				yPos += heightDay;

				_viewRects.Add(new ViewRect(new Rect(1, yPos, widthS, heightItemHours), false));
				_viewRects.Add(new ViewRect(new Rect(halfClientWidth, yPos, widthL, heightItemHours), false));
				yPos += heightDay;
				_viewRects.Add(new ViewRect(new Rect(1, yPos, widthS, heightItemHours), false));
				_viewRects.Add(new ViewRect(new Rect(halfClientWidth, yPos, widthL, heightItemHours), false));
				yPos += heightDay;
				_viewRects.Add(new ViewRect(new Rect(1, yPos, widthS, szView.Height - yPos - 1), false));
				_viewRects.Add(new ViewRect(new Rect(halfClientWidth, yPos, widthL, szView.Height - yPos - 1), false));

				break;

			case PlannerViewWeekStyle.CompressFirst:
				// The first day's slot splits into two half-height days at the top of the left
				// column; two more days follow below, then the right column holds the last three.
				_viewRects.Add(new ViewRect(new Rect(1, yPos, widthS, halfHeightItemHours - 1), false));
				_viewRects.Add(new ViewRect(new Rect(1, yPos + halfHeightItemHours, widthS, heightDay - yPos - halfHeightItemHours), false));
				yPos += heightDay;
				_viewRects.Add(new ViewRect(new Rect(1, yPos, widthS, heightItemHours), false));
				yPos += heightDay;
				_viewRects.Add(new ViewRect(new Rect(1, yPos, widthS, szView.Height - yPos - 1), false));

				// yPos returns to the top for the right column.
				yPos = 1;
				_viewRects.Add(new ViewRect(new Rect(halfClientWidth, yPos, widthL, heightItemHours), false));
				yPos += heightDay;
				_viewRects.Add(new ViewRect(new Rect(halfClientWidth, yPos, widthL, heightItemHours), false));
				yPos += heightDay;
				_viewRects.Add(new ViewRect(new Rect(halfClientWidth, yPos, widthL, szView.Height - yPos - 1), false));

				break;

			case PlannerViewWeekStyle.SingleLast:
				// Six days fill three rows in left-right pairs, and the last day spans both
				// columns across the remaining height.
				_viewRects.Add(new ViewRect(new Rect(1, yPos, widthS, heightItemHours), false));
				_viewRects.Add(new ViewRect(new Rect(halfClientWidth, yPos, widthL, heightItemHours), false));
				yPos += heightDay;
				_viewRects.Add(new ViewRect(new Rect(1, yPos, widthS, heightItemHours), false));
				_viewRects.Add(new ViewRect(new Rect(halfClientWidth, yPos, widthL, heightItemHours), false));
				yPos += heightDay;
				_viewRects.Add(new ViewRect(new Rect(1, yPos, widthS, heightItemHours), false));
				_viewRects.Add(new ViewRect(new Rect(halfClientWidth, yPos, widthL, heightItemHours), false));
				yPos += heightDay;
				_viewRects.Add(new ViewRect(new Rect(1, yPos, clientWidth, szView.Height - yPos - 1), false));


				break;

			case PlannerViewWeekStyle.CompressLast:
				// The left column holds three days and the right column two, and the right
				// column's last slot splits into two half-height days.
				_viewRects.Add(new ViewRect(new Rect(1, yPos, widthS, heightItemHours), false));
				yPos += heightDay;
				_viewRects.Add(new ViewRect(new Rect(1, yPos, widthS, heightItemHours), false));
				yPos += heightDay;
				_viewRects.Add(new ViewRect(new Rect(1, yPos, widthS, szView.Height - yPos - 1), false));

				yPos = 1;
				_viewRects.Add(new ViewRect(new Rect(halfClientWidth, yPos, widthL, heightItemHours), false));
				yPos += heightDay;
				_viewRects.Add(new ViewRect(new Rect(halfClientWidth, yPos, widthL, heightItemHours), false));
				yPos += heightDay;
				_viewRects.Add(new ViewRect(new Rect(halfClientWidth, yPos, widthL, halfHeightItemHours - 1), false));
				_viewRects.Add(new ViewRect(new Rect(halfClientWidth, yPos + halfHeightItemHours, widthL, szView.Height - yPos - halfHeightItemHours - 1), false));

				break;

			case PlannerViewWeekStyle.CompressWeekend:
				int firstDayOfWeek = GetFirstDayOfWeek();
				if (firstDayOfWeek == 0)
				{
					firstDayOfWeek = 1;
				}
				
				// Six slots, three per column: slot 3 moves to the top of the right column, and
				// slots 2 and 5 stretch to the bottom edge.
				Rect rc = new Rect(1, 1, widthS, heightItemHours);

				for (int i = 0; i < 6; i++)
				{
					// weekDay is -1 exactly when firstDayOfWeek + i is 6, Saturday's slot, which
					// splits into Saturday above Sunday. A Monday start (1) gives i = 5, the
					// bottom of the right column; a Thursday start (4) gives i = 2, the bottom of
					// the left.
					int weekDay = firstDayOfWeek + i - 7;

					if (i == 2 || i == 5)
					{
						rc.Height = szView.Height - rc.Y - 1;
					}
					else if (i == 3)
					{
						rc.X = halfClientWidth;
						rc.Y = 1;
						rc.Width = widthL;
						rc.Height = heightItemHours;
					}

					if (weekDay == -1)
					{
						Rect rcNew = rc;
						// The upper half is halfHeightItemHours less one pixel; the lower half
						// starts halfHeightItemHours down and takes the rest of the slot.
						rcNew.Height = halfHeightItemHours - 1;
						_viewRects.Add(new ViewRect(rcNew, false));

						rcNew.Y += halfHeightItemHours;
						rcNew.Height = rc.Height - halfHeightItemHours;
						_viewRects.Add(new ViewRect(rcNew, false));
					}
					else
					{
						_viewRects.Add(new ViewRect(rc, false));
					}

					rc.Y += heightDay;
				}
				break;
			}

			if (szView.Width > 0)
			{
				UpdateViewRects();
				AdjustItems();
			}


			return szView;
		}

		/// <summary>
		/// Draws the week from _viewRects: outer frame, a column divider shaped by the style, row
		/// lines, and then for each day the today border, background, special-day fill, selection,
		/// caption bar and text.
		/// </summary>
		protected override void UpdateUIView(System.Windows.Controls.UIElementCollection uiElements)
		{
			base.UpdateUIView(uiElements);

			if (_viewRects.Count == 0)
			{
				return;
			}

			Size szView = _planner.GetViewSize();
			if (szView.Width <= 0 || szView.Height <= 0)
			{
				return;
			}

			PlannerOptionsViewWeek options = GetOptions() as PlannerOptionsViewWeek;
			if (options == null)
			{
				return;
			}

			PlannerColorsViewWeek colors = GetColors().ViewWeek;
			if (colors == null)
			{
				return;
			}

			CalendarSpecialDayCloneCollection arSpecialDays = _planner.GetQueriedSpecialDays();

			Rect rcClient = new Rect(0, 0, szView.Width, szView.Height);
			System.Windows.Shapes.Rectangle rectBackground = CalendarInternals.CreateRectangle(rcClient);
			rectBackground.Fill = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 0, 0, 0));
			rectBackground.Stroke = colors.GetGrid();
			uiElements.Add(rectBackground);

			DateTime dt = _dateStart;
			TimeSpan dt_duration = new TimeSpan(1, 0, 0, 0);
			DateTime dtToday = DateTime.Today;
			DORVANEXControlFont font = GetFont();
			string strFmt = ConstructDateFormat(font);

			// With SingleFirst the divider starts under the full-width first day, with SingleLast
			// it stops above the full-width last day, and otherwise it spans the full height, one
			// pixel right of the left column.
			if (options.Style == PlannerViewWeekStyle.SingleFirst)
			{
				uiElements.Add(CalendarInternals.CreateVertLine2(new Point(_viewRects[1].Rect.Right + 1, _viewRects[1].Rect.Top - 1), rcClient.Height - _viewRects[0].Rect.Height - 2, colors.GetGrid(), 1.0));
			}
			else if (options.Style == PlannerViewWeekStyle.SingleLast)
			{
					uiElements.Add(CalendarInternals.CreateVertLine2(new Point(_viewRects[0].Rect.Right + 1, rcClient.Top + 1), rcClient.Height - _viewRects[_viewRects.Count - 1].Rect.Height - 3, colors.GetGrid(), 1.0));
				}
			else
			{
					uiElements.Add(CalendarInternals.CreateVertLine2(new Point(_viewRects[0].Rect.Right + 1, rcClient.Top + 1), rcClient.Height - 2, colors.GetGrid(), 1.0));
				}

			foreach (ViewRect viewRect in _viewRects)
			{
				Rect rc = viewRect.Rect;

				// Rectangles starting at y 1 are top-row cells under the frame and need no line;
				// all others get one, including the lower half of a split slot.
				if (rc.Top != 1)
				{
					uiElements.Add(CalendarInternals.CreateHorzLine1(new Point(rc.Left, rc.Top - 1), rc.Width, colors.GetGrid(), 1.0));
				}
			}

			// One day per rectangle, starting at _dateStart, in the order AdjustLayout added them.
			foreach (ViewRect viewRect in _viewRects)
			{
				bool is_same_day = (dt.Date == dtToday);
				bool is_selected_day = (dt.Date == SelectedDate.Date);

				// Per-day flags are set before the colors getters are called; this view sets no
				// non-month flag.
				colors._isWeekend = CalendarHelpers.IsWeekend(dt);
				colors._isToday = is_same_day;

				Rect rectView = viewRect.Rect;

				// The today border is inflated by one pixel so it lies over the grid gap.
				if (is_same_day && colors.GetGridToday() != null)
				{
					System.Windows.Shapes.Rectangle rectTodayBorder = CalendarInternals.CreateRectangle(MathUtils.dorvanex_inflate_rect(rectView, 1, 1));
					rectTodayBorder.Stroke = colors.GetGridToday();
					uiElements.Add(rectTodayBorder);
				}

				System.Windows.Shapes.Rectangle rectBk = CalendarInternals.CreateRectangle(rectView);
				rectBk.Fill = colors.GetDayBackground();
				uiElements.Add(rectBk);

				// Only the first special day on this date that has a background is painted; null
				// entries are skipped.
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
							System.Windows.Shapes.Rectangle rectSpecialDayBk = CalendarInternals.CreateRectangle(rectView);
							rectSpecialDayBk.Fill = specialDay.Original.Background;
							uiElements.Add(rectSpecialDayBk);

							break;
						}
					}
				}

				// Selection covers the cell below the caption row.
				if (is_selected_day && colors.GetSelection() != null)
				{
					Rect rcDaySelect = rectView;
					rcDaySelect.Y += _heightRow;
					rcDaySelect.Height -= _heightRow;

					System.Windows.Shapes.Rectangle rectSelectionBk = CalendarInternals.CreateRectangle(rcDaySelect);
					rectSelectionBk.Fill = colors.GetSelection();
					uiElements.Add(rectSelectionBk);
				}

				rectView.Height = _heightRow;

				System.Windows.Shapes.Rectangle rectDayCapBk = CalendarInternals.CreateRectangle(rectView);
				rectDayCapBk.Fill = colors.GetDayCaptionBackground();
				uiElements.Add(rectDayCapBk);

				// Day number
				rectView = MathUtils.dorvanex_inflate_rect(rectView, -_textPaddingHorz, -_textPaddingVert);
		
				// Bold marks days with items, and the weight is restored right after so only this
				// caption is bold.
				FontWeight old_fw = font.FontWeight;
				if (viewRect.HasItems)
				{
					font.FontWeight = FontWeights.Bold;
				}
				TextBlock tb_day = CalendarInternals.CreateTextBlock(rectView, CalendarHelpers.DateToString(dt, strFmt), font, options.DayCaptionAlignment, true);
				font.FontWeight = old_fw;
				tb_day.Foreground = colors.GetDayCaptionForeground();

				uiElements.Add(tb_day);

				dt += dt_duration;
			}
			// Clears the per-day flags set on the colors object.
			colors.ResetState();
		}
	}
}
