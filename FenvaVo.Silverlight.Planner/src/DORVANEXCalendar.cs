using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace FenvaVo.Silverlight.Planner
{
  /// <summary>
  /// Month calendar: CalendarView lays out five or six weeks around SelectedDate and draws them,
  /// with the special days marked; a tap on a day selects it.
  /// </summary>
  public class DORVANEXCalendar : UserControl
  {
    /// <summary>
    /// Changing this value rebuilds the layout at once, through AdjustLayout.
    /// </summary>
    public static readonly DependencyProperty IsDayOfWeekNamesVisibleProperty = DependencyProperty.Register(
      "IsDayOfWeekNamesVisible", typeof(bool), typeof(DORVANEXCalendar), new PropertyMetadata(true, OnIsDayOfWeekNamesVisiblePropertyChanged));
    private static void OnIsDayOfWeekNamesVisiblePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      (d as DORVANEXCalendar).AdjustLayout();
    }
    public bool IsDayOfWeekNamesVisible
    {
      get { return (bool)GetValue(IsDayOfWeekNamesVisibleProperty); }
      set { SetValue(IsDayOfWeekNamesVisibleProperty, value); }
    }

    public event EventHandler<SelectedDateChangedEventArgs> SelectedDateChanged;
    public event EventHandler<SelectedDateClickedEventArgs> SelectedDateClicked;

    private readonly Canvas _view;
    private readonly CalendarView _calendarView;
    private CalendarSpecialDayCloneCollection _queriedSpecialDays = new CalendarSpecialDayCloneCollection();
    private CalendarWeekStart _weekStart = CalendarWeekStart.System;
    private DateTime _selectedDate;

    public DORVANEXCalendar()
    {
      this.Colors = new CalendarColors();
      this.ClickAction = CalendarClickAction.SelectDate;
      this.SpecialDays = new CalendarStorageSpecialDays();
      // The handler reads _calendarView only when it runs, so the collection must not raise before
      // the view is created below.
      this.SpecialDays.CollectionChanged += (sender, e) => _calendarView.OnSpecialDayChanged();

      _view = new Canvas() { Background = new SolidColorBrush(System.Windows.Media.Colors.Transparent) };
      this.Content = _view;
      // Every resize makes the view rebuild its layout and redraw the day elements on the canvas.
      this.SizeChanged += (sender, e) => AdjustLayout();

      // The view is made last: it is handed this control after the canvas and the special-day
      // collection exist.
      _calendarView = new CalendarView(this);
      _calendarView.OnActivate(null);
    }

    public DateTime SelectedDate
    {
      get { return _selectedDate; }
      // A set from outside always moves the view to the date's month and reports the change.
      set { SetSelectedDate(value, true, true); }
    }

    public CalendarColors Colors { get; private set; }
    public CalendarClickAction ClickAction { get; set; }
    public CalendarStorageSpecialDays SpecialDays { get; private set; }

    public CalendarWeekStart WeekStart
    {
      get { return _weekStart; }
      set
      {
        _weekStart = value;
        // The view is activated again, then laid out, so weeks follow the new first day.
        _calendarView.OnActivate(_calendarView);
        AdjustLayout();
      }
    }

    /// <summary>
    /// With adjustDateRange the view first moves to the month of date and calls back without it;
    /// the call without it stores the date and reports the change when notify is set.
    /// </summary>
    internal void SetSelectedDate(DateTime date, bool adjustDateRange, bool notify)
    {
      // The date is corrected before either branch, so the stored value and the month shown agree.
      date = _calendarView.CorrectSelectedDate(date);
      if (adjustDateRange)
      {
        _calendarView.AdjustDateRange(date, false, notify);
        AdjustUI();
        // Returns without storing: _selectedDate is set only by the call back from the view.
        return;
      }

      var oldValue = _selectedDate;
      _selectedDate = date;
      // Raised only when the stored value actually changes; setting the same day again stays
      // silent.
      if (notify && (oldValue != date) && (SelectedDateChanged != null))
        SelectedDateChanged(this, new SelectedDateChangedEventArgs(oldValue, date));
    }

    public void PreviousInterval()
    {
      this.SelectedDate = CalendarHelpers.PreviousInterval(this.SelectedDate, CalendarIntervalOffset.Month);
    }

    public void NextInterval()
    {
      this.SelectedDate = CalendarHelpers.NextInterval(this.SelectedDate, CalendarIntervalOffset.Month);
    }

    public void Today()
    {
      this.SelectedDate = DateTime.Today;
    }

    internal Size GetViewSize()
    {
      return new Size(this.ActualWidth, this.ActualHeight);
    }

    internal void AdjustLayout()
    {
      _calendarView.AdjustLayout();
      AdjustUI();
    }

    internal void AdjustUI()
    {
      _calendarView.UpdateUIElements(_view.Children);
    }

    internal void QuerySpecialDays(DateTime dateStart, DateTime dateFinish)
    {
      // Query receives the field by ref and may replace the collection, so callers read it through
      // GetQueriedSpecialDays each time.
      this.SpecialDays.Query(dateStart, dateFinish, ref _queriedSpecialDays);
    }

    internal CalendarSpecialDayCloneCollection GetQueriedSpecialDays()
    {
      return _queriedSpecialDays;
    }

    /// <inheritdoc/>
    protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
    {
      base.OnMouseLeftButtonUp(e);
      // With Nothing, a tap neither selects a day nor raises SelectedDateClicked.
      if (this.ClickAction == CalendarClickAction.Nothing)
        return;
      var date = _calendarView.GetDateFromPosition(e.GetPosition(_view));
      // MinValue means the point lies on no day.
      if (date == DateTime.MinValue)
        return;
      // The setter runs first, so SelectedDateChanged comes before SelectedDateClicked; Clicked is
      // raised even when the day was already selected.
      this.SelectedDate = date;
      if (SelectedDateClicked != null)
        SelectedDateClicked(this, new SelectedDateClickedEventArgs(date));
    }
  }
}
