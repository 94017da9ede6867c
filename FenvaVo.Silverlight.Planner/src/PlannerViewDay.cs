/*
 * Lays out and draws a single-day planner view. The view has an optional strip of all-day items at
 * the top, a grid of time rows covering 24 hours, and optional hour-label and duration columns at
 * the left. AdjustLayout derives the row height, timebar width and the single view rectangle from
 * text metrics and the available height, then calls AdjustItems. AdjustItems turns each queried
 * item into rectangles in _itemRectsHeader (all-day and multi-day items) or _itemRectsView (timed
 * items) and spreads overlapping ones apart. The UpdateUI and AddUI methods read those rectangles
 * and the shared row height and timebar width to emit Silverlight shapes, and the hit-test methods
 * map points back to times or items through the same values. Layout therefore has to run after the
 * size or items change, before drawing or hit testing, for results to match what is shown.
 */
namespace FenvaVo.Silverlight.Planner
{
    using System;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using FenvaVo.Silverlight.Common;

    #region class PlannerViewDay

    internal class PlannerViewDay : PlannerViewBase
    {
        #region Construction/Destruction

        public PlannerViewDay(DORVANEXPlanner planner)
            : base(planner)
        {
            // The view's span is one second short of 24 hours, so it ends on the same calendar
            // date it starts on.
            this._duration = new TimeSpan(0, 23, 59, 59);
            // Holds the rectangles of all-day and multi-day items, filled by AdjustItems and read
            // by GetItemFromPosition and AddUIHeaderItems.
            this._itemRectsHeader = new ItemRectDictionary();
        }

        #endregion Construction/Destruction

        #region Methods

        protected override PlannerViewItemStyle GetItemStyle()
        {
            return PlannerViewItemStyle.Normal;
        }

        public override DateTime GetDateFromPosition(Point position)
        {
            // DateTime.MinValue is the not-found result for points in the header, outside any
            // control, or that fail to convert.
            DateTime date = DateTime.MinValue;

            var control = this._planner.GetControlFromPosition(position);
            // PositionToControlPosition rewrites position in place into the found control's own
            // coordinates, which the row arithmetic below relies on.
            if (control == null || control == this._planner._header || !this._planner.PositionToControlPosition(control, ref position))
            {
                return date;
            }

            var options = this.GetOptions() as PlannerOptionsViewDay;
            if (options != null)
            {
                // Row index times minutes per row, with integer division snapping every point
                // inside a row to that row's start. Example: Y = 95, a 20-pixel row and a
                // 30-minute scale give 95 / 20 = 4 and 4 * 30 = 120 minutes.
                int minuts =
                    (int)position.Y
                    /
                    this._heightRow
                    *
                    PlannerOptionsViewDay.GetTimeScaleInMinuts(options.TimeScale);
                // Minutes are split into hours and remaining minutes for the TimeSpan, so 120
                // becomes 2 hours and 0 minutes after DateStart.
                date = this.DateStart + new TimeSpan(0, minuts / 60, minuts % 60, 0);
            }

            return date;
        }

        public override PlannerItemClone GetItemFromPosition(Point position)
        {
            var control = this._planner.GetControlFromPosition(position);
            // Only the header needs its own hit test, because header rectangles live in
            // _itemRectsHeader; every other control goes to the base implementation.
            if (control != this._planner._header)
            {
                return base.GetItemFromPosition(position);
            }
            
            if (control == null || !this._planner.PositionToControlPosition(control, ref position))
            {
                return null;
            }

            PlannerItemClone itemFound = null;

            // Items are checked in queried order and the first whose header rectangle contains the
            // point wins, so where header rectangles overlap the earlier item is returned.
            foreach (var item in this._planner.GetQueriedItems())
            {
                ItemRectCollection rects = null;
                this._itemRectsHeader.TryGetValue(item, out rects);
                if (rects != null)
                {
                    foreach (var rect in rects)
                    {
                        if (rect.Rect.Contains(position))
                        {
                            itemFound = item;
                            break;
                        }
                    }

                    if (itemFound != null)
                    {
                        break;
                    }
                }
            }

            return itemFound;
        }

        public override void OnActivate(PlannerViewBase oldView)
        {
            base.OnActivate(oldView);
        }

        public override Size AdjustLayout()
        {
            // The view rectangle list is rebuilt on each layout; when the method returns before
            // adding one, AdjustItems and the drawing methods see an empty list and do nothing.
            this._viewRects.Clear();

            if (this._planner == null)
            {
                return new Size();
            }

            PlannerItemCloneCollection items = this._planner.GetQueriedItems();
            PlannerOptionsViewDay options = this.GetOptions() as PlannerOptionsViewDay;

            //------------------------
            // Check "SelectedDate":
            //------------------------
            if (options.TimeScale == PlannerTimeScale.TimeScale60)
            {
                // At the sixty-minute scale, a selection that is not on the hour is moved back
                // to the top of its hour.
                if (SelectedDate.Minute != 0)
                {
                    this._planner.SetSelectedDate(SelectedDate.Date + new TimeSpan(0, SelectedDate.Hour, 0, 0), false, true);
                }
            }

            //-----------------
            // Calc row size:
            //-----------------
            Size sizeActual = this._planner.GetActualSize();

            // Candidate labels for measuring the timeline: "00:00" always, plus midnight and noon
            // in the "h tt" pattern when the clock is not 24-hour. In 24-hour mode the empty slots
            // end the measuring loop after the first label.
            string[] strTimes = { "00:00", string.Empty, string.Empty };
            if (!CalendarHelpers.Is24Hours())
            {
                DateTime now = this.DateStart.Date;
                strTimes[1] = CalendarHelpers.DateToString(now, "h tt");
                strTimes[2] = CalendarHelpers.DateToString(now + new TimeSpan(0, 12, 0, 0), "h tt");
            }

            DORVANEXControlFont font = this.GetFont();
            Size sizeMaxText = CalendarInternals.CalculateTextSize(strTimes[0], font);

            // Keeps the largest width and the largest height over the candidates, so both the
            // timebar and the rows fit the widest and tallest label.
            for (int iTime = 1; iTime < 3; ++iTime)
            {
                if (strTimes[iTime] == string.Empty)
                {
                    break;
                }

                Size sizeTextCur = CalendarInternals.CalculateTextSize(strTimes[iTime], font);

                if (sizeMaxText.Width < sizeTextCur.Width)
                {
                    sizeMaxText.Width = sizeTextCur.Width;
                }
                if (sizeMaxText.Height < sizeTextCur.Height)
                {
                    sizeMaxText.Height = sizeTextCur.Height;
                }
            }

            // A row is at least the label text height, rounded to the nearest pixel, plus vertical
            // padding above and below; it may grow further to fill the control.
            this._heightRow = (int)(sizeMaxText.Height + 0.5) + this._textPaddingVert * 2;
            this._heightHeader = 0;

            // Without day options only the row height is set and no view rectangle is added, so
            // nothing is drawn.
            if (options == null)
            {
                return sizeActual;
            }

            this._timebarWidth = 0;
            if (options.IsTimelineVisible)
            {
                // Widest label plus horizontal padding on both sides plus one pixel for the
                // separator line drawn at the timebar's right edge.
                this._timebarWidth = (int)(sizeMaxText.Width + 0.5) + this._textPaddingHorz * 2 + 1;
                // When the control is narrower than twice the timebar, the timeline is dropped, so
                // it never takes more than half the width.
                if (sizeActual.Width < this._timebarWidth * 2)
                {
                    this._timebarWidth = 0;
                }
            }

            // Counts every queried all-day or multi-day item, without filtering by date, to
            // reserve header space.
            int countForDay = 0;

            foreach (var item in items)
            {
                if (item.IsAllDay || item.IsMultiDay)
                {
                    ++countForDay;
                }
            }

            // Number of time rows in a day: 1440 minutes divided by minutes per row, for example
            // 48 at a 30-minute scale.
            int heightOtherBlocks = 1440 / PlannerOptionsViewDay.GetTimeScaleInMinuts(this._planner.ViewDayOptions.TimeScale);
            // The available height loses one pixel per header item and one more before it is
            // shared out.
            double actualAreaHeight = sizeActual.Height - countForDay - 1.0;

            int atLeastOneBlockHeght = options.IsDayCaptionVisible || countForDay > 0 ? 1 : 0;

            // Height of one unit if the control were shared out evenly: the caption counts as one
            // unit, each header item as two, each time row as one. Example: a 1000-pixel control
            // with no header items and no caption at a 30-minute scale gives (1000 - 0 - 1) / 48 =
            // 20 after truncation.
            int unitHeight =
                (int)(
                        (actualAreaHeight - atLeastOneBlockHeght)
                        /
                        (
                            (options.IsDayCaptionVisible ? 1 : 0)
                            +
                            2 * countForDay
                            +
                            heightOtherBlocks
                        )
                    );

            // Rows grow to fill the control but never shrink below the text height, so on a short
            // control the returned height exceeds the actual height.
            if (this._heightRow < unitHeight)
            {
                this._heightRow= unitHeight;
            }

            if (options.IsDayCaptionVisible)
            {
                this._heightHeader = this._heightRow;
            }

            // Each header item gets a row plus two pixels, the same step AdjustItems uses when it
            // stacks header items.
            this._heightHeader += (this._heightRow + 2) * countForDay;

            // A non-empty header gets one extra pixel.
            if (this._heightHeader > 0)
            {
                ++this._heightHeader;
            }

            int heightOtherItems = this._heightRow * heightOtherBlocks;

            // The returned height is the header, all time rows and one more pixel; the width stays
            // the actual width.
            sizeActual.Height = this._heightHeader + heightOtherItems + 1.0;

            // The view rectangle starts one pixel right of the timebar and one pixel down, spans
            // all time rows, and records whether any items were queried; UpdateUIHeader uses that
            // flag to bold the caption.
            this._viewRects.Add(
                new ViewRect(
                    new Rect(
                        1.0 + this._timebarWidth,
                        1.0,
                        Math.Max(sizeActual.Width - this._timebarWidth - 2.0, 0.0),
                        heightOtherItems),
                    items.Count > 0));
            // Item rectangles are laid out only when there is width to place them in; otherwise
            // the rectangle dictionaries keep their previous contents.
            if (sizeActual.Width > 0)
            {
                this.AdjustItems();
            }

            return sizeActual;
        }

        public override void AdjustDateRange(DateTime date, bool activate, bool notifySelectionChanged = true)
        {
            // Only the date part becomes the view start; items and special days are re-queried
            // only when the day changes, so moving within the same day does not query again.
            DateTime dateStartOld = this._dateStart;

            this._dateStart = date.Date;
            if (dateStartOld != this._dateStart)
            {
                this.QueryItems();
                this.QuerySpecialDays();
            }

            if (activate)
            {
                //-----------------------------------------------
                // Activate - set selected date to the center of the day:
                //-----------------------------------------------
                this._planner.SetSelectedDate(date.Date + new TimeSpan(0, 12, 0, 0), false, notifySelectionChanged);
            }
            else
            {
                //-----------------------------
                // Leave selected date as is:
                //-----------------------------
                this._planner.SetSelectedDate(date, false, notifySelectionChanged);
            }
        }

        public override DateTime CorrectSelectedDate(DateTime date)
        {
            // Drops seconds and smaller units while keeping hour and minute, so 14:37:52 becomes
            // 14:37:00; no snapping to the time scale happens here.
            return
                date.Date
                +
                new TimeSpan(0, date.Hour, date.Minute, 0);
        }

        protected override void GetDateFormats(Collection<string> arFmt)
        {
            // The list is rebuilt on each call with day-of-month patterns ordered from the longest
            // to the shortest.
            arFmt.Clear();
            arFmt.Add("d dddd");
            arFmt.Add("d ddd");
            arFmt.Add("%d");
        }

        protected override void UpdateUIHeader(UIElementCollection uiElements)
        {
            base.UpdateUIHeader(uiElements);

            // Nothing beyond the base header is drawn until AdjustLayout has produced a view
            // rectangle, and only when the header has a size, day options and day colors.
            if (this._viewRects.Count == 0)
            {
                return;
            }

            Size sizeHeader = this._planner.GetHeaderSize();
            if (sizeHeader.Width <= 0.0 || sizeHeader.Height <= 0.0)
            {
                return;
            }

            PlannerOptionsViewDay options = this.GetOptions() as PlannerOptionsViewDay;
            if (options == null)
            {
                return;
            }

            PlannerColorsViewDay colors = this.GetColors().ViewDay;
            if (colors == null)
            {
                return;
            }

            //-----------------
            // View Background:
            //-----------------
            Rect rectInner = new Rect(0.0, 0.0, sizeHeader.Width, sizeHeader.Height);

            Rectangle rect = CalendarInternals.CreateRectangle(rectInner);
            // A fully transparent fill with the grid stroke gives only an outline; the inner
            // rectangle is then shrunk by one pixel on each side to stay inside it.
            rect.Fill = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
            rect.Stroke = colors.GetGrid();
            uiElements.Add(rect);

            rectInner = rectInner.dorvanex_inflate_rect(-1, -1);

            // The header's timebar column has the same width as the time labels in the grid, with
            // its separator line at the timebar's right edge; the remaining header area then
            // starts right of it.
            if (this._timebarWidth > 0)
            {
                rect = CalendarInternals.CreateRectangle(
                    new Rect(
                        rectInner.Left,
                        rectInner.Top,
                        this._timebarWidth - 1,
                        rectInner.Height));
                rect.Fill = colors.GetTimelineBackground();
                uiElements.Add(rect);

                uiElements.Add(
                    CalendarInternals.CreateVertLine2(
                        new Point(rectInner.Left + this._timebarWidth, rectInner.Top),
                        rectInner.Height,
                        colors.GetGrid()));

                rectInner.X += this._timebarWidth;
                rectInner.Width -= this._timebarWidth;
            }

            bool isToday = this.DateStart.Date == DateTime.Today;
            // The today outline is inflated back by one pixel, so it is drawn over the border line
            // instead of inside it.
            if (isToday && colors.GetGridToday() != null)
            {
                rect = CalendarInternals.CreateRectangle(rectInner.dorvanex_inflate_rect(1, 1));
                rect.Stroke = colors.GetGridToday();
                uiElements.Add(rect);
            }

            if (colors.GetHeaderBackground() != null)
            {
                rect = CalendarInternals.CreateRectangle(rectInner);
                rect.Fill = colors.GetHeaderBackground();
                uiElements.Add(rect);
            }

            if (options.IsDayCaptionVisible)
            {
                // The today flag on the colors object is set before the caption brushes are read,
                // and ResetState is called once drawing ends, so caption drawing has to stay
                // between the two.
                colors._isToday = isToday;

                //------------
                // Day name:
                //------------
                DORVANEXControlFont font = this.GetFont();

                string strFormat = this.ConstructDateFormat(font);

                Rect rectCaption = rectInner;
                // The caption is one row tall, or the whole header area if that is shorter.
                rectCaption.Height = rectInner.Height < this._heightRow ? rectInner.Height : this._heightRow;
                
                rect = CalendarInternals.CreateRectangle(rectCaption);
                rect.Fill = colors.GetDayCaptionBackground();
                uiElements.Add(rect);

                rectCaption = rectCaption.dorvanex_inflate_rect(-this._textPaddingHorz, -this._textPaddingVert);

                // The font is switched to bold only while the caption text block is built and
                // restored straight after, so a day with queried items gets a bold caption without
                // leaving the font bold for later text.
                FontWeight fontWeightOld = font.FontWeight;

                if (this._viewRects[0].HasItems)
                {
                    font.FontWeight = FontWeights.Bold;
                }

                TextBlock block = CalendarInternals.CreateTextBlock(rectCaption,
                    CalendarHelpers.DateToString(this._dateStart, strFormat),
                    font,
                    options.DayCaptionAlignment,
                    true);

                font.FontWeight = fontWeightOld;

                block.Foreground = colors.GetDayCaptionForeground();
                uiElements.Add(block);
            }

            colors.ResetState();
        }

        protected override void UpdateUIView(UIElementCollection uiElements)
        {
            // As in the header, drawing stops early when there is no view rectangle, no size, no
            // day options or no day colors.
            base.UpdateUIView(uiElements);

            if (this._viewRects.Count == 0)
            {
                return;
            }

            Size sizeView = this._planner.GetViewSize();
            if (sizeView.Width <= 0.0 || sizeView.Height <= 0.0)
            {
                return;
            }

            PlannerOptionsViewDay options = this.GetOptions() as PlannerOptionsViewDay;
            if (options == null)
            {
                return;
            }

            PlannerColorsViewDay colors = this.GetColors().ViewDay;
            if (colors == null)
            {
                return;
            }

            //-----------------
            // View Background:
            //-----------------
            Rect rectInner = new Rect(0.0, 0.0, sizeView.Width, sizeView.Height);

            Rectangle rect = CalendarInternals.CreateRectangle(rectInner);
            rect.Fill = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
            rect.Stroke = colors.GetGrid();
            uiElements.Add(rect);

            // The stored view rectangle excludes the timebar, so it is widened back to the left to
            // draw the timebar column as well.
            Rect rectView = this._viewRects[0].Rect;
            rectView.X -= this._timebarWidth;
            rectView.Width += this._timebarWidth;

            if (rectView.Width < 2 || rectView.Height < 2)
            {
                return;
            }

            //-------------
            // Draw lines:
            //-------------
            DORVANEXControlFont fontText = this.GetFont();

            int timeScale = PlannerOptionsViewDay.GetTimeScaleInMinuts(options.TimeScale);
            // div is rows per hour: 60 minutes per row gives 1, 30 gives 2, 15 gives 4. countUnits
            // is then the number of rows in a day and height their total pixel height.
            int div = 60 / timeScale;

            int countUnits = 24 * div;
            double height = this._heightRow * countUnits;

            if (this._timebarWidth > 0)
            {
                //-----------
                // Timebar:
                //-----------
                double heightUnit = this._heightRow * div;
                // Each hour cell is div rows tall, one pixel short to leave room for the line
                // drawn above the next hour.
                Rect rectUnit = rectView;
                rectUnit.Width = this._timebarWidth - 1;
                rectUnit.Height = heightUnit - 1;

                bool is24Hours = CalendarHelpers.Is24Hours();

                uiElements.Add(
                    CalendarInternals.CreateVertLine2(
                        new Point(rectUnit.Right + 1, rectUnit.Top),
                        height - 1,
                        colors.GetGrid()));

                for (int hour = 0; hour < 24; ++hour)
                {
                    // A line is drawn one pixel above every hour cell except the first.
                    if (hour != 0)
                    {
                        //--------------------
                        // Create top border:
                        //--------------------
                        uiElements.Add(
                            CalendarInternals.CreateHorzLine1(
                                new Point(rectUnit.Left, rectUnit.Top - 1),
                                rectUnit.Width,
                                colors.GetGrid()));
                    }

                    rect = CalendarInternals.CreateRectangle(rectUnit);
                    rect.Fill = colors.GetTimelineBackground();
                    uiElements.Add(rect);


                    Rect rectText = rectUnit;
                    // The label occupies only the first row of its hour cell, inset by the text
                    // padding, and is right-aligned toward the separator.
                    rectText.Height = this._heightRow;
                    rectText = rectText.dorvanex_inflate_rect(-this._textPaddingHorz, -this._textPaddingVert);

                    string strTime = string.Empty;

                    // In 12-hour mode midnight and noon use the "h tt" pattern and other hours
                    // show the hour modulo 12, so hour 15 reads "3:00"; in 24-hour mode it reads
                    // "15:00".
                    if (!is24Hours)
                    {
                        if (hour == 0 || hour == 12)
                        {
                            DateTime now = DateTime.Today + new TimeSpan(0, hour, 0, 0, 0);
                            strTime = CalendarHelpers.DateToString(now, "h tt");
                        }
                        else
                        {
                            strTime = (hour % 12).ToString() + ":00";
                        }
                    }
                    else
                    {
                        strTime = hour.ToString() + ":00";
                    }

                    TextBlock block = CalendarInternals.CreateTextBlock(rectText,
                        strTime,
                        fontText,
                        TextAlignment.Right,
                        true);

                    block.Foreground = colors.GetTimelineForeground();
                    uiElements.Add(block);

                    // The next hour cell starts a full div rows lower.
                    rectUnit.Y += heightUnit;
                }

                // The grid of time rows begins right of the timebar.
                rectView.X += this._timebarWidth;
                rectView.Width -= this._timebarWidth;
            }

            // The duration column is drawn only when the remaining width exceeds it; it spans all
            // rows and pushes the grid further right.
            if (options.IsDurationVisible && rectView.Width > this._durationbarWidth)
            {
                //---------------
                // Durationbar:
                //---------------
                Rect rectUnit = rectView;
                rectUnit.Width = this._durationbarWidth - 1;
                rectUnit.Height = height - 1;

                uiElements.Add(
                    CalendarInternals.CreateVertLine2(
                        new Point(rectUnit.Right + 1, rectUnit.Top),
                        height - 1,
                        colors.GetGrid()));

                rect = CalendarInternals.CreateRectangle(rectUnit);
                rect.Fill = colors.GetDurationBackground();
                uiElements.Add(rect);

                rectView.X += this._durationbarWidth;
                rectView.Width -= this._durationbarWidth;
            }

            Rect rectUnitInner = rectView;
            rectUnitInner.Height = this._heightRow - 1;


            // These values are overwritten by GetWorkingPeriod, which writes 10:00 to 18:00
            // whatever day is passed.
            int firstHour = 10;
            int firstMinute = 0;
            int lastHour = 18;
            int lastMinute = 0;

            this.GetWorkingPeriod(this._dateStart, ref firstHour, ref firstMinute, ref lastHour, ref lastMinute);

            // Working hours converted to row indices: at a 30-minute scale 10:00 is row 20 and
            // 18:00 is row 36, so rows 20 through 35 count as working.
            int iunitFirst = firstHour * div + firstMinute / timeScale;
            int iunitLast = lastHour * div + lastMinute / timeScale;

            // Kept false here, so whether a row is working depends only on the working-row range.
            bool is24HoursView = false;

            for (int iUnit = 0; iUnit < countUnits; ++iUnit)
            {
                //-------------------
                // Set unit colors:
                //-------------------
                //----------------------------------
                // Is this view item selected date?
                //----------------------------------
                bool isInWorkingHours = !is24HoursView && (iunitFirst <= iUnit && iUnit < iunitLast);
                // The caret row is the selected time's row: 14:45 at a 30-minute scale is 14 * 2 +
                // 45 / 30 = 29.
                bool isCurrentUnit = this.SelectedDate.Hour * div + this.SelectedDate.Minute / timeScale == iUnit;

                if (iUnit != 0)
                {
                    uiElements.Add(
                        CalendarInternals.CreateHorzLine1(
                            new Point(rectUnitInner.Left, rectUnitInner.Top - 1),
                            rectUnitInner.Width,
                            colors.GetGrid()));
                }

                rect = CalendarInternals.CreateRectangle(rectUnitInner);
                // GetHourBackground receives true for rows outside working hours.
                rect.Fill = colors.GetHourBackground(!isInWorkingHours);
                uiElements.Add(rect);

                if (isCurrentUnit)
                {
                    //----------
                    // Caret:
                    //----------
                    Rectangle rectCaret = CalendarInternals.CreateRectangle(rectUnitInner);
                    rectCaret.Fill = colors.GetSelection();
                    uiElements.Add(rectCaret);
                }

                // Rows are stacked by full row height, and each rectangle is one pixel shorter so
                // the next row's line sits in the gap.
                rectUnitInner.Y += this._heightRow;
            }

            colors.ResetState();
        }

        /// <summary>
        /// Ignores the day and the incoming values and writes 10:00 as the start and 18:00 as the
        /// end.
        /// </summary>
        protected void GetWorkingPeriod(DateTime day, ref int firstHour, ref int firstMinute, ref int lastHour, ref int lastMinute)
        {
            firstHour = 10;
            firstMinute = 0;

            lastHour = 18;
            lastMinute = 0;
        }

        public override void AdjustItems()
        {
            // Both dictionaries are emptied first, so even an early return leaves no rectangles
            // from an earlier layout.
            this._itemRectsHeader.Clear();
            this._itemRectsView.Clear();

            if (this._viewRects.Count == 0)
            {
                return;
            }

            PlannerOptionsViewDay options = this.GetOptions() as PlannerOptionsViewDay;
            if (options == null)
            {
                return;
            }

            PlannerItemCloneCollection items = this._planner.GetQueriedItems();
            DateTime date = this.DateStart;

            int timeScale = PlannerOptionsViewDay.GetTimeScaleInMinuts(options.TimeScale);

            PlannerItemCloneCollection itemsHeader = new PlannerItemCloneCollection();
            PlannerItemCloneCollection itemsView = new PlannerItemCloneCollection();

            Rect rectView = this._viewRects[0].Rect;
            // All header items start in the same slot: below the caption row when it is shown, one
            // pixel lower, one row tall; collision pass (3) later stacks them.
            Rect rectItem = rectView;

            if (options.IsDayCaptionVisible)
            {
                rectItem.Y += this._heightRow;
            }

            rectItem.Y += 1;
            rectItem.Height = this._heightRow;

            foreach (var item in items)
            {
                // Items that do not touch the shown day get no rectangle, so they are neither
                // hit-tested nor drawn.
                if (!item.IsInDate(date))
                {
                    continue;
                }

                if (item.IsAllDay || item.IsMultiDay)
                {
                    //------------------------
                    // Attach to header (1):
                    //------------------------
                    if (!itemsHeader.Contains(item))
                    {
                        itemsHeader.Add(item);
                        this._itemRectsHeader.AddItemRect(item, rectItem, date);
                    }
                }
                else
                {
                    DateTime start = item.Start;
                    DateTime finish = item.Finish;

                    // Start and finish as minutes past midnight of their own dates.
                    int iUnitStart = start.Hour * 60 + start.Minute;
                    int iUnitFinish = finish.Hour * 60 + finish.Minute;

                    Rect rect = rectView;
                    // The top edge is the start row, found by truncating minutes to whole rows,
                    // moved up one pixel; the width is reduced by the view padding.
                    rect.Y += this._heightRow * (iUnitStart / timeScale) - 1;
                    rect.Width -= this._itemPaddingViewHorz;

                    if (start != finish)
                    {
                        // For an item running past midnight, on its start day it extends to the
                        // end of the view at 1440 minutes; on a later day, when the finish is not
                        // at midnight, its top moves to the top of the view.
                        if (!CalendarHelpers.IsOneDay(start, finish))
                        {
                            bool isFirstDay = CalendarHelpers.IsOneDay(date, start);
                            if (isFirstDay)
                            {
                                iUnitFinish = 1440;
                            }

                            if (finish.Hour != 0 || finish.Minute != 0)
                            {
                                if (!isFirstDay)
                                {
                                    rect.Y = rectView.Y - 1;
                                }
                            }
                        }

                        // Height reaches the bottom of the finish row, rounding partial rows up.
                        // Example: 9:10 to 10:20 at 30 minutes, row 20, view top 1: 550 / 30 = 18
                        // gives Y = 1 + 360 - 1 = 360; 620 / 30 rounds up to 21, so height = 1 +
                        // 420 - 360 - 1 = 60, three rows.
                        rect.Height = rectView.Y + this._heightRow * (int)(Math.Ceiling((double)iUnitFinish / timeScale)) - rect.Y - 1;
                    }
                    else
                    {
                        // A zero-length item gets a single row.
                        rect.Height = this._heightRow;
                    }

                    // Any rectangle is at least one row tall.
                    if (rect.Height < this._heightRow)
                    {
                        rect.Height = this._heightRow;
                    }

                    //-----------------------
                    // Attach to view (1):
                    //-----------------------
                    this._itemRectsView.AddItemRect(item, rect, date);
                    itemsView.Add(item);
                }
            }

            int countItems = itemsView.Count;

            if (countItems > 1)
            {
                //--------------------------
                // Collision detection(1):
                //--------------------------
                Collection<PlannerItemCloneCollection> overlaps = new Collection<PlannerItemCloneCollection>();

                // Collision pass (1) sorts timed items into columns. Column 0 starts with every
                // item in queried order; each item that intersects the last item kept in its
                // column moves to the next column, and columns are added until one keeps all its
                // items.
                overlaps.Add(new PlannerItemCloneCollection(itemsView));

                // iDim = -1 ends the loop, set once a column produces no spillover.
                for (int iDim = 0; iDim != -1; )
                {
                    PlannerItemCloneCollection dim = overlaps[iDim];

                    PlannerItemClone item0 = dim[0];
                    // Only the first rectangle of each item is used, as AdjustItems gives each
                    // timed item one rectangle.
                    Rect rect0 = this._itemRectsView[item0][0].Rect;

                    PlannerItemCloneCollection dimNext = null;

                    int i = 1;
                    while (i < dim.Count)
                    {
                        PlannerItemClone itemOther = dim[i];
                        Rect rect = this._itemRectsView[itemOther][0].Rect;

                        Rect rectIntersect = rect0;
                        rectIntersect.Intersect(rect);

                        if (!rectIntersect.dorvanex_rect_is_empty())
                        {
                            //------------------------------
                            // They got a collision(1.1):
                            //------------------------------
                            if (dimNext == null)
                            {
                                dimNext = new PlannerItemCloneCollection();
                            }

                            dimNext.Add(itemOther);

                            // Removing at i without advancing leaves the index on the next item.
                            dim.RemoveAt(i);
                        }
                        else
                        {
                            //--------------------
                            // They got along(2):
                            //--------------------
                            rect0 = this._itemRectsView[itemOther][0].Rect;
                            ++i;
                        }
                    }

                    if (dimNext != null)
                    {
                        overlaps.Add(dimNext);
                        ++iDim;
                    }
                    else
                    {
                        iDim = -1;
                    }
                }

                countItems = overlaps.Count;
                if (countItems > 1)
                {
                    //--------------------------
                    // Adjust items' coords(2):
                    //--------------------------
                    int everyWidth = (int)(rectView.Width / countItems);
                    int offset = 0;

                    foreach (var dim in overlaps)
                    {
                        foreach (var item in dim)
                        {
                            var ir = this._itemRectsView[item][0];
                            Rect rect = ir.Rect;

                            rect.Width -= offset;
                            rect.X += offset;

                            ir.Rect = rect;
                        }

                        offset += everyWidth;
                    }

                    //---------------------
                    // Collision detection(2):
                    //---------------------
                    for (int iDim = 0; iDim < countItems; ++iDim)
                    {
                        // Collision pass (2): an item is cut to one column width only if it
                        // intersects some item in a later column; items with free space to their
                        // right keep extending to the right edge.
                        PlannerItemCloneCollection dim = overlaps[iDim];

                        foreach (var item in dim)
                        {
                            var ir0 = this._itemRectsView[item][0];
                            Rect rect0 = ir0.Rect;

                            for (int iOtherDim = iDim + 1; iOtherDim < countItems; ++iOtherDim)
                            {
                                PlannerItemCloneCollection dimOther = overlaps[iOtherDim];

                                foreach (var itemOther in dimOther)
                                {
                                    var ir = this._itemRectsView[itemOther][0];
                                    Rect rect = ir.Rect;

                                    Rect rectIntersect = rect0;
                                    rectIntersect.Intersect(rect);

                                    if (!rectIntersect.dorvanex_rect_is_empty())
                                    {
                                        //------------------------------
                                        // They got a collision(2.1):
                                        //------------------------------
                                        rect0.Width = everyWidth - this._itemPaddingViewHorz;
                                        ir0.Rect = rect0;
                                        // Once narrowed, further hits in later columns only set
                                        // the same width again.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                overlaps.Clear();
            }

            countItems = itemsHeader.Count;
            if (countItems > 1)
            {
                //--------------------------
                // Collision detection(3):
                //---------------------------
                for (int iItem = 1; iItem < countItems; ++iItem)
                {
                    PlannerItemClone item = itemsHeader[iItem];
                    var ir0 = this._itemRectsHeader[item][0];
                    Rect rect0 = ir0.Rect;

                    for (int iItemOther = 0; iItemOther < iItem; )
                    {
                        PlannerItemClone itemOther = itemsHeader[iItemOther];
                        var ir = this._itemRectsHeader[itemOther][0];
                        Rect rect = ir.Rect;

                        Rect rectIntersect = rect0;
                        rectIntersect.Intersect(rect);

                        if (!rectIntersect.dorvanex_rect_is_empty())
                        {
                            //------------------------------
                            // They got a collision(3.1):
                            //------------------------------
                            rect0.Y = rect.Y + this._heightRow + 2;
                            rect0.Height = ir.Rect.Height;
                            ir0.Rect = rect0;

                            // The scan restarts at 0 because the new position may now overlap an
                            // earlier item that was already checked.
                            iItemOther = 0;
                        }
                        else
                        {
                            //--------------------
                            // They got along(4):
                            //---------------------
                            ++iItemOther;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws header items in queried order, so later items are added on top of earlier ones.
        /// </summary>
        protected override void AddUIHeaderItems(UIElementCollection uiElements)
        {
            if (this._viewRects.Count == 0)
            {
                return;
            }

            if (this._itemRectsHeader.Count == 0)
            {
                return;
            }

            PlannerOptionsViewDay options = this.GetOptions() as PlannerOptionsViewDay;
            if (options == null)
            {
                return;
            }

            PlannerColorsItem colors = this.GetColors().Item;
            if (colors == null)
            {
                return;
            }

            PlannerItemCloneCollection items = this._planner.GetQueriedItems();

            DORVANEXControlFont font = this.GetFont();

            foreach (var item in items)
            {
                ItemRectCollection rects = null;
                this._itemRectsHeader.TryGetValue(item, out rects);

                if (rects == null || rects.Count == 0)
                {
                    continue;
                }

                ItemRect rect = rects[0];

                if (rect == null || !rect.IsVisible)
                {
                    continue;
                }

                Rect rectInner = rect.Rect;

                // Each side may lose _itemPaddingHorz, so a rectangle must be wider than twice
                // that to be drawn.
                if (rectInner.dorvanex_rect_is_empty() || rectInner.Width <= this._itemPaddingHorz * 2)
                {
                    continue;
                }

                // Padding is taken only on the sides where the item has its own start or finish
                // border.
                if (rect.HasBorderStart)
                {
                    rectInner.X += this._itemPaddingHorz;
                    rectInner.Width -= this._itemPaddingHorz;
                }

                if (rect.HasBorderFinish)
                {
                    rectInner.Width -= this._itemPaddingHorz;
                }

                item.CreateShape(uiElements, rectInner, font);
            }
        }

        protected override void AddUIViewItems(UIElementCollection uiElements)
        {
            if (this._viewRects.Count == 0)
            {
                return;
            }

            if (this._itemRectsView.Count == 0)
            {
                return;
            }

            PlannerOptionsViewDay options = this.GetOptions() as PlannerOptionsViewDay;
            if (options == null)
            {
                return;
            }

            PlannerColorsItem colors = this.GetColors().Item;
            if (colors == null)
            {
                return;
            }

            PlannerItemCloneCollection items = this._planner.GetQueriedItems();

            DORVANEXControlFont font = this.GetFont();

            foreach (var item in items)
            {
                ItemRectCollection rects = null;
                this._itemRectsView.TryGetValue(item, out rects);

                if (rects == null || rects.Count == 0)
                {
                    continue;
                }

                ItemRect rect = rects[0];

                if (rect == null || !rect.IsVisible)
                {
                    continue;
                }

                var start = item.Start;
                var finish = item.Finish;

                // single is true for zero-length items, which get a corner tag instead of a
                // duration bar.
                bool single = start == finish;

                Rect rectView = rect.Rect;
                Rect rectDuration = rectView;
                // The duration bar is a strip at the left edge of the item rectangle,
                // _durationbarWidth pixels wide, first spanning its full height.
                rectDuration.Width = this._durationbarWidth;

                // isOneDay holds true when start and finish are not on the same day. Then, when
                // the rectangle has only a start border, the finish is cut to the finish's
                // midnight; when it has only a finish border, the start becomes that midnight.
                bool isOneDay = !CalendarHelpers.IsOneDay(start, finish);
                if (isOneDay)
                {
                    if (rect.HasBorderStart  && !rect.HasBorderFinish)
                    {
                        finish = finish.Date;
                    }
                    else if (!rect.HasBorderStart && rect.HasBorderFinish)
                    {
                        start = finish.Date;
                    }
                }

                double timeScale = PlannerOptionsViewDay.GetTimeScaleInMinuts(options.TimeScale);
                // Fractional rows of start and finish; a finish on another day than the start
                // counts as the end of the day, 1440 minutes.
                double unitStart = (start.Hour*60.0 + start.Minute)/timeScale;
                double unitFinish = ((CalendarHelpers.IsOneDay(start, finish) ? finish.Hour*60.0 + finish.Minute : 1440)/timeScale);
                int iunitStart = (int)unitStart;
                int iunitFinish = (int)Math.Ceiling(unitFinish);

                if (!single)
                {
                    //-------------
                    // Fit date:
                    //-------------
                    double unit = rectDuration.Height/(iunitFinish - iunitStart);

                    double yOffsetStart = (int)((unitStart - iunitStart)*unit);
                    double heightFinish = rectDuration.Height - (int)((iunitFinish - unitFinish) * unit) - yOffsetStart;

                    rectDuration.Y += yOffsetStart;
                    // The bar height is held between zero and the item rectangle's height.
                    rectDuration.Height = FenvaVo.Silverlight.Common.MathUtils.dorvanex_clamp(heightFinish, 0, rectDuration.Height);
                }

                if (isOneDay)
                {
                    start = item.Start;
                    finish = item.Finish;

                    unitStart = (start.Hour*60.0 + start.Minute)/timeScale;
                    unitFinish = ((CalendarHelpers.IsOneDay(start, finish) ? finish.Hour*60.0 + finish.Minute : 1440)/timeScale);
                    iunitStart = (int)unitStart;
                    iunitFinish = (int)Math.Ceiling(unitFinish);
                }

                // The bar or tag is drawn only when the item asks for it and the rectangle is
                // wider than the bar.
                if (item.IsDurationVisible && rectView.Width > this._durationbarWidth)
                {
                    Shape rectTime = null;

                    // A zero-length item gets a triangular tag at the top of the strip, as tall as
                    // the strip is wide; the half-pixel offsets center its one-pixel edges on
                    // pixel rows.
                    if (single)
                    {
                        //--------------
                        // Append Tag:
                        //--------------
                        var figure = new PathFigureEx(new System.Windows.Point(rectView.X + 0.5, rectView.Y + 0.5), true);
                        
                        figure.AddLine(rectView.X + this._durationbarWidth - 0.5, rectView.Y + 0.5);
                        figure.AddLine(rectView.X + this._durationbarWidth - 0.5, rectView.Y + this._durationbarWidth - 0.5);

                        PathGeometry flag = new PathGeometry();
                        flag.Figures.Add(figure.Get());

                        Path path = new Path();
                        path.Data = flag;

                        rectTime = path;
                    }
                    else
                    {
                        // Very short bars are raised to _durationMinSize pixels.
                        if (rectDuration.Height < this._durationMinSize)
                        {
                            rectDuration.Height = this._durationMinSize;

                            if (rectView.Bottom < rectDuration.Bottom)
                            {
                                rectDuration.Y = rectDuration.Bottom - rectDuration.Height;
                            }
                        }

                        rectTime = CalendarInternals.CreateRectangle(rectDuration);
                    }

                    if (rectTime != null)
                    {
                        // The bar fill comes from the item's duration brush and its outline from
                        // the item's border brush.
                        rectTime.Fill = item.DurationBrush;
                        rectTime.Stroke = item.BorderBrush;

                        uiElements.Add(rectTime);
                    }

                    // The block starts one pixel before the bar's right edge, so the two share a
                    // border line.
                    rectView.X += this._durationbarWidth - 1;
                    rectView.Width -= this._durationbarWidth - 1;
                }

                // The block is drawn only when width remains after the bar.
                if (rectView.Width > 0)
                {
                    //---------------
                    // Draw Block:
                    //---------------
                    item.CreateShape(
                        uiElements,
                        rectView,
                        font);
                }
            }
        }

        #endregion Methods

        #region Internals

        /// <summary>
        /// Width in pixels of the duration column in the grid and of each item's duration strip.
        /// </summary>
        protected readonly int _durationbarWidth = 6;

        /// <summary>
        /// Header item rectangles, rebuilt by AdjustItems on each layout.
        /// </summary>
        protected ItemRectDictionary _itemRectsHeader;
        /// <summary>
        /// Timeline column width set by AdjustLayout; 0 when the timeline is hidden or the control
        /// is too narrow, which leaves out the timebar in both header and grid.
        /// </summary>
        protected int _timebarWidth;

        /// <summary>
        /// Subtracted from timed item widths in AdjustItems and from the column width in collision
        /// pass (2).
        /// </summary>
        protected readonly int _itemPaddingViewHorz;

        #endregion Internals
    }

    #endregion class PlannerViewDay
}
