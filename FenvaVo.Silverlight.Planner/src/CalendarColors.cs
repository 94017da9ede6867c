using System.Windows.Media;

namespace FenvaVo.Silverlight.Planner
{
    /// <summary>
    /// Brushes of a calendar grid. The views set the state flags for each day before they ask for
    /// its brushes and call ResetState when done; the defaults draw a plain light calendar.
    /// </summary>
    public class CalendarColors
    {
        /// <summary>
        /// Per-day state set by the views. The getters read it, so every brush answer reflects the
        /// flags last set.
        /// </summary>
        internal bool _isWeekend;
        internal bool _isToday;
        internal bool _isNonMonth;
        internal bool _isSelected;

        /// <summary>
        /// Each instance creates its own brushes, so replacing a brush on one set does not affect
        /// another.
        /// </summary>
        public CalendarColors()
        {
            Grid = new SolidColorBrush(Colors.Gray);
            GridToday = new SolidColorBrush(Colors.Orange);
            HeaderBackground = new SolidColorBrush(Colors.LightGray);
            HeaderForeground = new SolidColorBrush(Colors.Black);
            DayBackground = new SolidColorBrush(Colors.White);
            WeekendBackground = new SolidColorBrush(Color.FromArgb(0xFF, 0xF0, 0xF0, 0xF0));
            NonMonthBackground = new SolidColorBrush(Color.FromArgb(0xFF, 0xE0, 0xE0, 0xE0));
            DayForeground = new SolidColorBrush(Colors.Black);
            NonMonthForeground = new SolidColorBrush(Colors.Gray);
            DayCaptionBackground = new SolidColorBrush(Colors.LightGray);
            TodayCaptionBackground = new SolidColorBrush(Colors.Orange);
            DayCaptionForeground = new SolidColorBrush(Colors.Black);
            // Alpha 0x60 is 96/255, about 38% opaque. The brush replaces the day background rather
            // than painting over it.
            Selection = new SolidColorBrush(Color.FromArgb(0x60, 0x00, 0x00, 0xFF));
        }

        public Brush Grid { get; set; }
        public Brush GridToday { get; set; }
        public Brush HeaderBackground { get; set; }
        public Brush HeaderForeground { get; set; }
        public Brush DayBackground { get; set; }
        public Brush WeekendBackground { get; set; }
        public Brush NonMonthBackground { get; set; }
        public Brush DayForeground { get; set; }
        public Brush NonMonthForeground { get; set; }
        public Brush DayCaptionBackground { get; set; }
        public Brush TodayCaptionBackground { get; set; }
        public Brush DayCaptionForeground { get; set; }
        public Brush Selection { get; set; }

        /// <summary>
        /// Flags not set again for the next day keep their old values unless this runs in between.
        /// </summary>
        public void ResetState()
        {
            _isWeekend = _isToday = _isNonMonth = _isSelected = false;
        }

        public Brush GetGrid() { return Grid; }
        public Brush GetGridToday() { return GridToday; }
        public Brush GetHeaderBackground() { return HeaderBackground; }
        public Brush GetHeaderForeground() { return HeaderForeground; }
        public Brush GetSelection() { return Selection; }
        public Brush GetDayCaptionForeground() { return DayCaptionForeground; }

        public Brush GetDayCaptionBackground()
        {
            return _isToday ? TodayCaptionBackground : DayCaptionBackground;
        }

        /// <summary>
        /// Selection wins over out-of-month, which wins over weekend. A selected weekend day
        /// outside the month gets Selection.
        /// </summary>
        public Brush GetDayBackground()
        {
            if (_isSelected)
                return Selection;
            if (_isNonMonth)
                return NonMonthBackground;
            return _isWeekend ? WeekendBackground : DayBackground;
        }

        public Brush GetDayForeground()
        {
            // Selection, weekend and today do not change the foreground.
            return _isNonMonth ? NonMonthForeground : DayForeground;
        }
    }

    /// <summary>
    /// Brushes of the planner's month view.
    /// </summary>
    public class PlannerColorsViewMonth : CalendarColors
    {
    }

    /// <summary>
    /// Brushes of the planner's week view.
    /// </summary>
    public class PlannerColorsViewWeek : CalendarColors
    {
    }

    /// <summary>
    /// Brushes of the planner's day view: besides the calendar brushes, the time bar, the duration
    /// bar and the hour rows, which are shaded outside working hours.
    /// </summary>
    public class PlannerColorsViewDay : CalendarColors
    {
        /// <summary>
        /// The base constructor runs first, so the calendar brushes are set as well.
        /// </summary>
        public PlannerColorsViewDay()
        {
            TimelineBackground = new SolidColorBrush(Colors.LightGray);
            TimelineForeground = new SolidColorBrush(Colors.Black);
            DurationBackground = new SolidColorBrush(Colors.White);
            HourBackground = new SolidColorBrush(Colors.White);
            NonWorkingHourBackground = new SolidColorBrush(Color.FromArgb(0xFF, 0xF0, 0xF0, 0xF0));
        }

        public Brush TimelineBackground { get; set; }
        public Brush TimelineForeground { get; set; }
        public Brush DurationBackground { get; set; }
        public Brush HourBackground { get; set; }
        public Brush NonWorkingHourBackground { get; set; }

        public Brush GetTimelineBackground() { return TimelineBackground; }
        public Brush GetTimelineForeground() { return TimelineForeground; }
        public Brush GetDurationBackground() { return DurationBackground; }

        /// <summary>
        /// isNonWorking is passed for each hour rather than stored, so ResetState does not affect
        /// it.
        /// </summary>
        public Brush GetHourBackground(bool isNonWorking)
        {
            return isNonWorking ? NonWorkingHourBackground : HourBackground;
        }
    }

    /// <summary>
    /// Brushes of the planner items: the block, its text and border, and the duration mark.
    /// </summary>
    public class PlannerColorsItem
    {
        public PlannerColorsItem()
        {
            Background = new SolidColorBrush(Colors.White);
            Foreground = new SolidColorBrush(Colors.Black);
            BorderBrush = new SolidColorBrush(Colors.Gray);
            DurationBrush = new SolidColorBrush(Colors.Blue);
        }

        public Brush Background { get; set; }
        public Brush Foreground { get; set; }
        public Brush BorderBrush { get; set; }
        public Brush DurationBrush { get; set; }
    }
}
