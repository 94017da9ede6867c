using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using FenvaVo.Silverlight.Common;
using System.Collections.ObjectModel;

namespace FenvaVo.Silverlight.Planner
{
	class CalendarView
	{
		protected int _heightRow;

		protected DateTime _dateStart;
		protected TimeSpan _duration;
		
		internal ViewRectCollection _viewRects;
		
		protected DORVANEXCalendar _calendar;
		
		// Constants
		internal readonly int _textPaddingHorz = 2;
		internal readonly int _textPaddingVert = 1;

		public CalendarView(DORVANEXCalendar calendar)
		{
			_calendar = calendar;
			
			_viewRects = new ViewRectCollection();
			// The span is 34 days plus 23:59:59, so TotalDays is 35, which is five rows of 7.
			// DateEnd then lands on the last second of the 35th day.
			_duration = new TimeSpan(
				((int)(7 * 5)) /* days per week * weeks per screen */ - 1 /* day overlapped */,
				23, 59, 59);
		}

		public virtual void OnActivate(CalendarView oldView)
		{
			// A view that replaces another keeps the current selection. The first view opened
			// starts at today.
			DateTime date = oldView != null ? this.SelectedDate : DateTime.Today;
			this.AdjustDateRange(date.Date, true);
		}

		// Removing any references between CalendarView's hierarchy and other objects; 
		// doing something like a "destructor"; not using C# "destructor" syntax because
		// the real destructor call would be some time late and the references would
		// prevent shared objects from being freed at proper time
		public virtual void OnDeactivate()
		{
		}

		// Queried properties

		public DateTime DateStart { get { return _dateStart; } }
		public DateTime DateEnd { get { return _dateStart + _duration; } }
		public TimeSpan Duration { get { return _duration; } }

		/// <summary>
		/// The span's whole days plus one. 34 days 23:59:59 gives 35, and 41 days 23:59:59 gives
		/// 42.
		/// </summary>
		public int TotalDays { get { return ((int)(_duration.TotalDays) + 1); } }

		// Just for convienence
		protected DateTime SelectedDate { get { return _calendar.SelectedDate; } }

		// Getting / Setting position/date/duration

		public virtual DateTime GetDateFromPosition(Point position)
		{
			DateTime retValue = DateTime.MinValue;
			Int32 index = 0;

			foreach (Rect rect in _viewRects)
			{
				if (rect.Contains(position))
				{
					// The index of the hit cell is its day offset from DateStart. If no cell
					// contains the point, the result stays DateTime.MinValue.
					retValue = DateStart + new TimeSpan(index, 0, 0, 0);
					break;
				}
				
				++index;
			}

			return retValue;
		}

		// Layout / Painting

		protected CalendarColors GetColors()
		{
			return _calendar == null ? null : _calendar.Colors;
		}

		protected virtual DORVANEXControlFont GetFont()
		{
			return _calendar == null ? null : DORVANEXControlFont.CreateFont(_calendar);
		}

		public virtual Size AdjustLayout()
		{
			_viewRects.Clear();

			if (_calendar == null)
			{
				return new Size(0.0, 0.0);
			}

			Size sizeSrc = _calendar.GetViewSize();

			Size sizeText = CalendarInternals.CalculateTextSize("0", GetFont());
			// Adding 0.5 before the cast rounds the text height to the nearest pixel. The vertical
			// padding is then added on both sides.
			_heightRow = (int)(sizeText.Height + 0.5) +
				_textPaddingVert * 2;
			const Int32 countColumns = 7;
			// This is 5 or 6 rows, because TotalDays is always 35 or 42 here.
			Int32 countRows = TotalDays / countColumns;

			Rect rectLastViewItemSrc = new Rect(
				0.0, 0.0,
				sizeSrc.Width, sizeSrc.Height);
			// Create rect
			rectLastViewItemSrc = rectLastViewItemSrc.dorvanex_inflate_rect(-1.0, -1.0);

			// Calculate width & height map...
			if (_calendar.IsDayOfWeekNamesVisible)		// Does rectSrc contain header of week?
			{
				// The header needs one row plus one pixel for its separator line.
				if (rectLastViewItemSrc.Height < _heightRow + 1)
				{
					// No place for layout
					return sizeSrc;
				}
				// Move src rect down to height of header of week...
				rectLastViewItemSrc.Y += _heightRow + 1;
				rectLastViewItemSrc.Height -= _heightRow + 1;
			}

			// Each column steps by widthFirstX but is drawn one pixel narrower, leaving room for
			// the grid line. The last column absorbs the rounding. For example, a width of 298
			// gives a step of 42, cells of 41 and a last cell of 298 - 252 = 46.
			Int32 widthFirstX = (Int32)(rectLastViewItemSrc.Width / countColumns);
			Int32 widthX = widthFirstX - 1;
			Int32 widthLastX = (Int32)(rectLastViewItemSrc.Width -
				widthFirstX * (countColumns - 1));

			// Too narrow for even zero-width cells. _viewRects stays empty, and drawing then does
			// nothing.
			if (widthX < 0)
			{
				// No place for layout
				return sizeSrc;
			}

			// Rows follow the same scheme as columns: a one-pixel gap, and the last row takes the
			// remainder.
			Int32 heightFirstY = (Int32)(rectLastViewItemSrc.Height / countRows);
			Int32 heightY = heightFirstY - 1;
			Int32 heightLastY = (Int32)(rectLastViewItemSrc.Height -
				heightFirstY * (countRows - 1));

			if (heightY < 0)
			{
				// No place for layout
				return sizeSrc;
			}

			// Create cell rect
			Rect rectItem = rectLastViewItemSrc;
		
			rectItem.Width = widthX;
			rectItem.Height = heightY;

			// Enumerate rows
			for (Int32 y = 0; y < countRows; y++)
			{
				if (y == countRows - 1)
				{
					rectItem.Height = heightLastY;
				}
			
				// Left
                rectItem.X = rectLastViewItemSrc.Left;

				// Day of week - left
				rectItem.Width = widthX;

				// Enumerate columns
				for (Int32 x = 0; x < countColumns; x++)
				{
					// Last column takes the remaining width
					if (x == countColumns - 1)
					{
						rectItem.Width = widthLastX;
					}
					
					// The cells are stored row by row, 7 per row. Position lookup and drawing both
					// depend on this order, with cell index = row * 7 + column.
					_viewRects.Add(rectItem);

					// Next column
					rectItem.X += widthFirstX;
				}		// for x

				// Next line
				rectItem.Y += heightFirstY;
			}     // for y

			return sizeSrc;
		}

		public virtual void AdjustDateRange(DateTime date, bool activate, bool notifySelectionChanged = true)
		{
			TimeSpan durationOld = _duration;

			// Drops back to five weeks on activation or when the view was showing six, so each
			// month checks again whether it really needs the sixth row.
			if (activate || this.TotalDays == 42)
			{
				// The six-week span replaces the five-week one. Start is recomputed from the same
				// first-of-month, which gives the same start date.
				_duration = new TimeSpan(
					((int)(7 * 5)) /* days per week * weeks per screen */ - 1 /* day overlapped */,
					23, 59, 59);
			}

			DateTime dateStartOld = _dateStart;

			// Current start date
			DateTime dateStart = new DateTime(date.Year, date.Month, 1);

			// Then calculate (adjusted to fill week) start/end dates
			_dateStart = CalculateStart(dateStart);
			
			// Importantly also recalculate end date
			DateTime dateEnd = _dateStart + _duration;

			// If we went into, for example, from last day of last month in trailing week...
			if ((dateEnd.Month - _dateStart.Month + 12) % 12 == 1 &&
				_dateStart.Day != 1 &&
				dateEnd.Day < DateTime.DaysInMonth(dateEnd.Year, dateEnd.Month))
			{
				// We need to cover 42 days (7 columns x 6 rows), not 35 days (7 columns x 5 rows) :/
				_duration = new TimeSpan(
					((int)(7 * 6)) /* days per week * weeks per screen */ - 1 /* day overlapped */,
					23, 59, 59);
				_dateStart = CalculateStart(dateStart);
			}

			// Special days are fetched for DateStart..DateEnd, so they are fetched again only when
			// the start moves.
			if (dateStartOld != _dateStart)
			{
				QuerySpecialDays();
			}
			// AdjustLayout derives the row count from TotalDays, so the cells must be rebuilt
			// whenever the span changes between 35 and 42 days.
			if (durationOld != _duration)
			{
				_calendar.AdjustLayout();
			}

			// Runs last, so the selection is set against the new range and the cells already
			// built.
			_calendar.SetSelectedDate(date, false, notifySelectionChanged);
		}

		protected virtual void GetDateFormats(Collection<String> arFmt)
		{
			arFmt.Clear();
			arFmt.Add("dddd");
			arFmt.Add("ddd");
		}

		protected virtual Int32 GetFirstDayOfWeek()
		{
			if (_calendar == null) return (int)DayOfWeek.Sunday;
			else
			{
				if (_calendar.WeekStart == CalendarWeekStart.System)
				{
					return (int)System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;	//0-6
				}
				return ((int)_calendar.WeekStart);	//0-6
			}
		}

		protected virtual DateTime CalculateStart(DateTime date)
		{
			DateTime vStart = date.Date;
			// Steps back to the first day of the week that contains date. For example, with a
			// Wednesday (3) and a Monday week start (1), (3 - 1 + 7) % 7 = 2, so the start is two
			// days earlier. Adding 7 keeps the left operand of % non-negative.
			vStart = vStart.Add(new TimeSpan(-(((((int)(vStart.DayOfWeek)) - GetFirstDayOfWeek()) + 7) % 7), 0, 0, 0));

			return vStart;
		}

		public virtual DateTime CorrectSelectedDate(DateTime date)
		{
			return date.Date;
		}
		
		protected String ConstructDateFormat(DORVANEXControlFont font)
		{
			String retValue = string.Empty;

			Collection<String> arFmt = new Collection<string>();
			this.GetDateFormats(arFmt);
			
			if (arFmt.Count > 0)
			{
				// Not present, just to have some reference point
				TextBlock tb = CalendarInternals.CreateTextBlock(new Rect(0.0, 0.0, 1.0, 1.0),
					string.Empty, /* strText */ 
					font, /* font */
					TextAlignment.Left, /* alignment */
					false /* fEnabled */);
				
				// Let's update tb in cycle by loop

				TimeSpan dtsOneDay = new TimeSpan(1, 0, 0, 0);
			
				// Enumerate input date formats
				foreach (String strFmt in arFmt)
				{
					// We must fit one week into width...

					Boolean fAbort = false;
					DateTime vTestDate = _dateStart;

					Int32 indexWeek = 0;

					// Only the first week of cells is measured, so every weekday name is tried
					// once.
					foreach (Rect rect in _viewRects)
					{
						tb.Text = vTestDate.ToString(strFmt);
						tb.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
						tb.Arrange(new Rect(tb.DesiredSize));
						vTestDate += dtsOneDay;

						// Measure code like following
						if (rect.Width < tb.ActualWidth + _textPaddingHorz * 2)
						{
							fAbort = true;
							break;
						}
					
						// Stops after the seventh cell (index 6).
						if (indexWeek == 6)
						{
							break;
						}
					
						// Change index in cycle
						++indexWeek;
					}
				
					// The first format in list order that fits every column wins. GetDateFormats
					// lists the longer form first.
					if (!fAbort)
					{
						// Fit

						// Found
						retValue = strFmt;
						break;
					}
				}			//foreach

				// If nothing fits, the last format in the list is used anyway.
				if (retValue == string.Empty)
				{
					// Default by config
					retValue = arFmt[arFmt.Count - 1];
				}
			}

			return retValue;
		}

		public virtual void UpdateUIElements(UIElementCollection uiView)
		{
			if (uiView == null) return;

			// Day of week view
			UpdateUIView(uiView);
			// Month view
			AddUIViewItems(uiView);
		}
		
		protected virtual void UpdateUIView(UIElementCollection uiElements)
		{
			uiElements.Clear();
			
			if (_viewRects.Count == 0)
			{
				return;
			}

			Size sizeOwn = _calendar.GetViewSize();
			if (sizeOwn.Width <= 0 || sizeOwn.Height <= 0)
			{
				return;
			}

			CalendarColors colors = this.GetColors();
			if (colors == null)
			{
				return;
			}

			CalendarSpecialDayCloneCollection spXsds = 
				_calendar.GetQueriedSpecialDays();		// Reduce WORK SET: prepare array before de facto painting

			Rect rectSrc = new Rect(
				0.0, 0.0,
				sizeOwn.Width, sizeOwn.Height);

			// The following should be created to have proper background
			// and borders when there is no day of week view and user day view
			Rectangle rectUI = CalendarInternals.CreateRectangle(rectSrc);
			// The fill is fully transparent, so only the grid-coloured border shows.
			rectUI.Fill = new SolidColorBrush(
				Color.FromArgb(0, 0, 0, 0));
			rectUI.Stroke = colors.GetGrid();
			uiElements.Add(rectUI);

			// Day of week view
			DateTime date = this.DateStart;

			DateTime date2 = date;
			TimeSpan dtsOneDay = new TimeSpan(1, 0, 0, 0);

			DateTime dtNow = DateTime.Today;

			DORVANEXControlFont font = GetFont();

			String strFmt = this.ConstructDateFormat(font);

			int index = 0;

			if (_calendar.IsDayOfWeekNamesVisible)
			{
				while (index < 7)
				{
					String strText =
						CalendarHelpers.DateToString(date2, strFmt,
							null);

					// Header cells borrow the X position and width of the first-row cells. They
					// are pinned to the top strip that AdjustLayout left above the grid.
					Rect rectCell = _viewRects[index];

					rectCell.Y = 1;
					rectCell.Height = _heightRow;

					Rectangle rectHeader = CalendarInternals.CreateRectangle(rectCell);
					rectHeader.Fill = colors.GetHeaderBackground();
					uiElements.Add(rectHeader);

					rectCell = rectCell.dorvanex_inflate_rect(-_textPaddingHorz,
						-_textPaddingVert);
					TextBlock tbHeader = CalendarInternals.CreateTextBlock(rectCell, strText,
						font, TextAlignment.Center, true);
					tbHeader.Foreground = colors.GetHeaderForeground();
					uiElements.Add(tbHeader);

					// Change date
					date2 += dtsOneDay;

					++index;
				}			//while
			}			//if (_calendar.IsDayOfWeekNamesVisible)

			CalendarHelpers.IsDateBeforeMonth(null);
			// This is the number of week rows: 5 or 6.
			int indexWeek = this.TotalDays / 7;

			// Enumerate input columns
			date2 = date;
			for (index = 0; index < 7; index++)
			{
				for (int indexWeek2 = 0; indexWeek2 < indexWeek; indexWeek2++)
				{
					Rect rectCell = _viewRects[indexWeek2 * 7 + index];

					// Horz. line 1
					if (indexWeek2 > 0 || _calendar.IsDayOfWeekNamesVisible)
					{
						uiElements.Add(CalendarInternals.CreateHorzLine1(new Point(
							rectCell.Left,
							rectCell.Top - 1),
							rectCell.Width, colors.GetGrid(), 1));
					}
				}		//indexWeek2
				
				// Vert. line 2
				if (index < 6)
				{
					// Each vertical divider sits in the one-pixel gap right of a first-row cell
					// and spans the full height. The last column gets none, because the border
					// covers it.
					Rect rectCell = _viewRects[index];
					uiElements.Add(CalendarInternals.CreateVertLine2(
						new Point(rectCell.Right + 1,
						rectSrc.Top + 1),
						rectSrc.Height - 2, colors.GetGrid(), 1));
				}
			}					//index

			// Now the day numbers
			index = 0;
			for (; index < indexWeek; index++)
			{
				for (int indexWeek2 = 0; indexWeek2 < 7; indexWeek2++)
				{
					Boolean fToday = ((date2.Date == dtNow));                 // Always current
					Boolean fSelected = ((date2.Date == this.SelectedDate.Date));    // Always current

					// These flags on the shared colors object decide what the Get* calls below
					// return for this cell. They are set again for every day.
					colors._isWeekend = CalendarHelpers.IsWeekend(date2, null);        // Set day type
					colors._isToday = fToday;                                           // Is today?
					// Days are greyed by comparing with the selected date's month, not the month
					// of DateStart.
					colors._isNonMonth = (date2.Month != this.SelectedDate.Month);   // In different month?
					// Selected date is displayed by normal way
					colors._isSelected = fSelected;

					Rect rectCell = _viewRects[index * 7 + indexWeek2];

					Rect rectCellBackground = rectCell;

					// Stroke
					if (fToday && colors.GetGridToday() != null)
					{
						Rectangle rectUI2 = CalendarInternals.CreateRectangle
							(rectCell.dorvanex_inflate_rect(1.0, 1.0));
						rectUI2.Stroke = colors.GetGridToday();
						uiElements.Add(rectUI2);
					}

					// Background
					Rectangle rectBackground =
						CalendarInternals.CreateRectangle(rectCellBackground);
					rectBackground.Fill = colors.GetDayBackground();
					uiElements.Add(rectBackground);

					// Only the first special day that matches this date and has a background is
					// painted. Later matches are ignored.
					foreach (CalendarSpecialDayClone xsd in spXsds)
					{
						if (xsd != null && date2.Date == xsd.Date &&
							xsd.Original.Background != null)
						{
							Rectangle rectUI2 =
								CalendarInternals.CreateRectangle(rectCellBackground);
							rectUI2.Fill = xsd.Original.Background;
							uiElements.Add(rectUI2);
							break;
						}
					}

					rectCell = rectCell.dorvanex_inflate_rect(-_textPaddingHorz,
						-_textPaddingVert);
					TextBlock tbDay = CalendarInternals.CreateTextBlock(
						rectCell,
						CalendarHelpers.DateToString(date2, "%d", null),
						font, TextAlignment.Center, true);
					tbDay.Foreground = colors.GetDayForeground();
					uiElements.Add(tbDay);

					// Change date
					date2 += dtsOneDay;
				}				// indexWeek2
			}			//index

			// Just to safe
			colors.ResetState();
		}

		public virtual void OnSpecialDayChanged()
		{
			if (_calendar == null)
			{
				return;
			}
			
			// Refresh array of special days
			this.QuerySpecialDays();
			// Recalculate UI
			_calendar.AdjustUI();
		}
		
		public void QuerySpecialDays()
		{
			if (_calendar != null)
			{
				_calendar.QuerySpecialDays(this.DateStart, this.DateEnd);
			}
		}

		// Post-filling functions
		protected virtual void AddUIViewItems(UIElementCollection uiElements)
		{
		}

		internal class ViewRectCollection : Collection<Rect>
		{
		}
	}
}
