/*
 * Wraps a DORVANEXCalendar with previous, next and today buttons and a month-and-year caption, and
 * keeps the Date dependency property and the calendar's SelectedDate in step in both directions.
 * OnApplyTemplate pushes Date into the calendar. The calendar's SelectedDateChanged writes back
 * into Date, and OnDateChanged pushes outside changes of Date into the calendar. After each
 * change, PrepareData recomputes TextDate and the today button's enabled state from the calendar.
 * The buttons only call the calendar's navigation methods, and the calendar's change and click
 * events are re-raised with this control as sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Globalization;
using System.Threading;

namespace FenvaVo.Silverlight.Planner
{
  /// <summary>
  /// Every part is optional: each field is null-checked before use, so a template that lacks a part
  /// only loses that feature.
  /// </summary>
  [TemplatePart(Name = PART_buttonPrev, Type = typeof(ButtonBase))]
  [TemplatePart(Name = PART_buttonToday, Type = typeof(ButtonBase))]
  [TemplatePart(Name = PART_calendar, Type = typeof(DORVANEXCalendar))]
  [TemplatePart(Name = PART_textBlock, Type = typeof(TextBlock))]
  [TemplatePart(Name = PART_buttonNext, Type = typeof(ButtonBase))]
  public class DORVANEXCalendarPicker : Control
  {
    internal const string PART_buttonPrev = "PART_buttonPrev";
    internal const string PART_buttonNext = "PART_buttonNext";
    internal const string PART_buttonToday = "PART_buttonToday";
    internal const string PART_textBlock = "PART_textBlock";
    internal const string PART_calendar = "PART_calendar";

    /// <summary>
    /// Backing delegates for the DateChanged and DateClicked accessors below; they are read when
    /// the events are raised.
    /// </summary>
    private EventHandler<SelectedDateChangedEventArgs> dateChanged;
    private EventHandler<SelectedDateClickedEventArgs> dateClicked;

    /// <summary>
    /// Filled by OnApplyTemplate; null before a template is applied or when the template lacks the
    /// part.
    /// </summary>
    internal ButtonBase _buttonPrev;
    internal ButtonBase _buttonNext;
    internal ButtonBase _buttonToday;
    internal TextBlock _textBlock;
    internal DORVANEXCalendar _calendar;

    public DORVANEXCalendarPicker()
    {
      DefaultStyleKey = typeof(DORVANEXCalendarPicker);

      // The registered default is CalendarGlobals.DateMinValue, which lies outside the range
      // OnDatePropertyChanged accepts. Setting today here replaces it; OnDateChanged then returns
      // early because no calendar exists yet.
      Date = DateTime.Today;
    }

    private static void OnDatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var This = d as DORVANEXCalendarPicker;

      var oldValue = (DateTime)e.OldValue;
      var newValue = (DateTime)e.NewValue;

      // In the designer the unset default is swapped for today. The SetValue re-enters this
      // callback with today as the new value, and the outer call then continues with today as
      // well.
      if (DesignerProperties.IsInDesignTool
        && newValue == CalendarGlobals.DateMinValue)
      {
        newValue = DateTime.Today;
        This.SetValue(DateProperty, newValue);
      }

      // Both bounds are exclusive, so DateMinValue and DateMaxValue themselves are rejected. The
      // property is set back to the old value before throwing, and the exception reaches the
      // caller of the setter.
      if (!(CalendarGlobals.DateMinValue < newValue
        && newValue < CalendarGlobals.DateMaxValue))
      {
        This.SetValue(DateProperty, oldValue);
        throw new ArgumentOutOfRangeException("Date"
          , "The value must be greater than DateTime.MinValue.Year"
          + " and less than DateTime.MaxValue.Year.");
      }

      This.OnDateChanged(oldValue, newValue);
    }

    /// <summary>
    /// Default is DateMinValue, outside the accepted range; see the constructor.
    /// </summary>
    public static readonly DependencyProperty DateProperty =
      DependencyProperty.Register("Date", typeof(DateTime), typeof(DORVANEXCalendarPicker),
      new PropertyMetadata(CalendarGlobals.DateMinValue, new
      PropertyChangedCallback(OnDatePropertyChanged)));

    [TypeConverter(typeof(DORVANEXDateConverter))]
    public DateTime Date
    {
      get { return (DateTime)GetValue(DateProperty); }
      // Only this setter strips the time of day, so 14:30 on a given day is stored as midnight.
      // Values set through SetValue or a binding keep their time.
      set { SetValue(DateProperty, value.Date); }
    }

    public static readonly DependencyProperty TextDateProperty =
      DependencyProperty.Register("TextDate", typeof(string), typeof(DORVANEXCalendarPicker),
      new PropertyMetadata(string.Empty, null));

    /// <summary>
    /// Computed by PrepareData from the calendar's selected date; outside code can read it but not
    /// set it.
    /// </summary>
    public string TextDate
    {
      get { return (string)GetValue(TextDateProperty); }
      internal set { SetValue(TextDateProperty, value); }
    }

    /// <summary>
    /// No change callback: this class never reads the value; it takes effect only where the
    /// template binds it. The same holds for the next-button, today-button and day-name properties.
    /// </summary>
    public static readonly DependencyProperty ButtonPrevVisibilityProperty =
      DependencyProperty.Register("ButtonPrevVisibility", typeof(Visibility), typeof(DORVANEXCalendarPicker),
      new PropertyMetadata(Visibility.Visible, null));

    public Visibility ButtonPrevVisibility
    {
      get { return (Visibility)GetValue(ButtonPrevVisibilityProperty); }
      set { SetValue(ButtonPrevVisibilityProperty, value); }
    }

    public static readonly DependencyProperty ButtonNextVisibilityProperty =
      DependencyProperty.Register("ButtonNextVisibility", typeof(Visibility), typeof(DORVANEXCalendarPicker),
      new PropertyMetadata(Visibility.Visible, null));

    public Visibility ButtonNextVisibility
    {
      get { return (Visibility)GetValue(ButtonNextVisibilityProperty); }
      set { SetValue(ButtonNextVisibilityProperty, value); }
    }

    public static readonly DependencyProperty ButtonTodayVisibilityProperty =
      DependencyProperty.Register("ButtonTodayVisibility", typeof(Visibility), typeof(DORVANEXCalendarPicker),
      new PropertyMetadata(Visibility.Visible, null));

    public Visibility ButtonTodayVisibility
    {
      get { return (Visibility)GetValue(ButtonTodayVisibilityProperty); }
      set { SetValue(ButtonTodayVisibilityProperty, value); }
    }

    public static readonly DependencyProperty IsDayOfWeekNamesVisibleProperty =
      DependencyProperty.Register("IsDayOfWeekNamesVisible", typeof(bool), typeof(DORVANEXCalendarPicker),
      new PropertyMetadata(true, null));

    public bool IsDayOfWeekNamesVisible
    {
      get { return (bool)GetValue(IsDayOfWeekNamesVisibleProperty); }
      set { SetValue(IsDayOfWeekNamesVisibleProperty, value); }
    }

    /// <summary>
    /// Handlers are detached from the previous parts first, so a re-applied template leaves no old
    /// parts wired to this control and no part subscribed twice.
    /// </summary>
    public override void OnApplyTemplate()
    {
      if (_buttonPrev != null)
        _buttonPrev.Click -= OnClickPrev;

      if (_buttonNext != null)
        _buttonNext.Click -= OnClickNext;

      if (_buttonToday != null)
        _buttonToday.Click -= OnClickToday;

      if (_calendar != null)
      {
        _calendar.SelectedDateChanged -= OnSelectedDateChanged;
        _calendar.SelectedDateClicked -= OnSelectedDateClicked;
      }

      base.OnApplyTemplate();

      _buttonPrev = GetTemplateChild(PART_buttonPrev) as ButtonBase;
      if (_buttonPrev != null)
        _buttonPrev.Click += OnClickPrev;

      _buttonNext = GetTemplateChild(PART_buttonNext) as ButtonBase;
      if (_buttonNext != null)
        _buttonNext.Click += OnClickNext;

      _buttonToday = GetTemplateChild(PART_buttonToday) as ButtonBase;
      if (_buttonToday != null)
        _buttonToday.Click += OnClickToday;

      _textBlock = GetTemplateChild(PART_textBlock) as TextBlock;

      _calendar = GetTemplateChild(PART_calendar) as DORVANEXCalendar;

      if (_calendar != null)
      {
        // The date is pushed before subscribing, so this assignment cannot come back through
        // OnSelectedDateChanged.
        _calendar.SelectedDate = Date;
        _calendar.SelectedDateChanged += OnSelectedDateChanged;
        _calendar.SelectedDateClicked += OnSelectedDateClicked;
      }

      // Without a calendar part, PrepareData does nothing and TextDate keeps its previous value.
      PrepareData();
    }

    /// <summary>
    /// Before a template is applied the new date is only stored in the property; OnApplyTemplate
    /// hands it to the calendar later.
    /// </summary>
    internal virtual void OnDateChanged(DateTime oldValue, DateTime newValue)
    {
      if (oldValue == newValue)
        return;

      if (_calendar == null)
        return;

      // When the change came from the calendar itself through OnSelectedDateChanged, the calendar
      // already holds the value; skipping the assignment ends the round trip.
      if (_calendar.SelectedDate != newValue)
        _calendar.SelectedDate = newValue;

      PrepareData();
    }

    internal virtual void PrepareData()
    {
      if (_calendar == null)
        return;

      // The caption follows the calendar's selection, not the Date property.
      var date = _calendar.SelectedDate;

      var culture = CultureInfo.CurrentCulture;

      // Formatted with the culture current at call time; a March date under an English culture
      // gives "March" followed by the four-digit year.
      TextDate = date.ToString("MMMM yyyy", culture);

      if (_buttonToday != null)
        _buttonToday.IsEnabled = DateTime.Today != date.Date;
    }

    internal void OnClickPrev(object sender, RoutedEventArgs e)
    {
      if (_calendar != null)
        _calendar.PreviousInterval();
    }

    internal void OnClickNext(object sender, RoutedEventArgs e)
    {
      if (_calendar != null)
        _calendar.NextInterval();
    }

    internal void OnClickToday(object sender, RoutedEventArgs e)
    {
      if (_calendar != null)
        _calendar.Today();
    }

    internal void OnSelectedDateChanged(object sender, SelectedDateChangedEventArgs e)
    {
      // Goes through the Date setter, which truncates the time and runs OnDateChanged; there the
      // calendar already matches, so only PrepareData runs. If the range check throws, subscribers
      // are not notified.
      Date = e.NewValue;

      // Subscribers get this control as sender but the calendar's own event arguments.
      if (dateChanged != null)
        dateChanged(this, e);
    }

    internal void OnSelectedDateClicked(object sender, SelectedDateClickedEventArgs e)
    {
      if (dateClicked != null)
        dateClicked(this, e);
    }

    /// <summary>
    /// Lock-free add and remove: build a new combined delegate from the current one and install it
    /// with CompareExchange only if the field has not changed in the meantime, otherwise retry with
    /// the value another thread installed. Delegates are immutable, so a concurrent raise sees
    /// either the old list or the new one.
    /// </summary>
    public event EventHandler<SelectedDateChangedEventArgs> DateChanged
    {
      add
      {
        EventHandler<SelectedDateChangedEventArgs> oldev;
        EventHandler<SelectedDateChangedEventArgs> tempev = dateChanged;

        do
        {
          oldev = tempev;
          tempev = Interlocked.CompareExchange<EventHandler<SelectedDateChangedEventArgs>>(
            ref dateChanged, (EventHandler<SelectedDateChangedEventArgs>)Delegate.Combine(oldev, value), oldev);
        } while (tempev != oldev);
      }
      remove
      {
        EventHandler<SelectedDateChangedEventArgs> oldev;
        EventHandler<SelectedDateChangedEventArgs> tempev = dateChanged;

        do
        {
          oldev = tempev;
          tempev = Interlocked.CompareExchange<EventHandler<SelectedDateChangedEventArgs>>(
            ref dateChanged, (EventHandler<SelectedDateChangedEventArgs>)Delegate.Remove(oldev, value), oldev);
        } while (tempev != oldev);
      }
    }

    /// <summary>
    /// Same compare-and-swap pattern as DateChanged, for the click event.
    /// </summary>
    public event EventHandler<SelectedDateClickedEventArgs> DateClicked
    {
      add
      {
        EventHandler<SelectedDateClickedEventArgs> oldev;
        EventHandler<SelectedDateClickedEventArgs> tempev = dateClicked;

        do
        {
          oldev = tempev;
          tempev = Interlocked.CompareExchange<EventHandler<SelectedDateClickedEventArgs>>(
            ref dateClicked, (EventHandler<SelectedDateClickedEventArgs>)Delegate.Combine(oldev, value), oldev);
        } while (tempev != oldev);
      }
      remove
      {
        EventHandler<SelectedDateClickedEventArgs> oldev;
        EventHandler<SelectedDateClickedEventArgs> tempev = dateClicked;

        do
        {
          oldev = tempev;
          tempev = Interlocked.CompareExchange<EventHandler<SelectedDateClickedEventArgs>>(
            ref dateClicked, (EventHandler<SelectedDateClickedEventArgs>)Delegate.Remove(oldev, value), oldev);
        } while (tempev != oldev);
      }
    }
  }
}
