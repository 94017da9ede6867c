/*
 * A TextBox whose Time dependency property is edited by clicking on its text instead of typing.
 * HitTest maps a click position to hours, minutes, seconds or the AM/PM designator, using
 * character rectangles and the lengths of the stored text pieces. A click on the designator shifts
 * the time by 12 hours at once, while a click on the other parts opens a TimePickerPopup whose
 * value OnPopupClosed writes back into Time. Changes to Time or ShowSeconds call PrepareData, and
 * a real change to Time raises TimeChanged.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using FenvaVo.Silverlight.Planner.Properties;

using FenvaVo.Silverlight.Common;

namespace FenvaVo.Silverlight.Planner
{
  public partial class DORVANEXTimePicker : TextBox
  {
    /// <summary>
    /// Определяет части значения даты и времени.
    /// </summary>
    protected enum Part
    {
      /// <summary>
      /// Ни одна из доступных частей не выбрана.
      /// </summary>
      None, 
      /// <summary>
      /// Выбрана часть даты "Часы".
      /// </summary>
      Hours, 
      /// <summary>
      /// Выбрана часть даты "Минуты".
      /// </summary>
      Minutes, 
      /// <summary>
      /// Выбрана часть даты "Секунды".
      /// </summary>
      Seconds, 
      /// <summary>
      /// Выбрана часть даты "Am/PM".
      /// </summary>
      Designator, 
    }

    /// <summary>
    /// Возникает, когда выбранное значение времени изменилось.
    /// </summary>
    public event EventHandler<DateChangedEventArgs> TimeChanged;

    /// <summary>
    /// Defaults to CalendarGlobals.DateMinValue, which the range check in the change callback
    /// rejects as a set value; the designer swaps it for today.
    /// </summary>
    public static readonly DependencyProperty TimeProperty = DependencyProperty.Register(
      "Time", typeof(DateTime), typeof(DORVANEXTimePicker), new PropertyMetadata(CalendarGlobals.DateMinValue, OnTimePropertyChanged));
    private static void OnTimePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var picker = d as DORVANEXTimePicker;

      var oldValue = (DateTime)e.OldValue;
      var newValue = (DateTime)e.NewValue;

      // Only in a design tool is the default replaced with today, so a designer shows a usable
      // time; SetValue re-enters this callback with the new value.
      if (DesignerProperties.IsInDesignTool && (newValue == CalendarGlobals.DateMinValue))
      {
        newValue = DateTime.Today;
        picker.SetValue(TimeProperty, newValue);
      }

      // A value on or beyond either bound is rolled back to the old value before the exception is
      // thrown, so Time keeps its last accepted value.
      if ((newValue <= CalendarGlobals.DateMinValue) || (CalendarGlobals.DateMaxValue <= newValue))
      {
        picker.SetValue(TimeProperty, oldValue);
        throw new ArgumentOutOfRangeException("Time", "The value must be greater than DateTime.MinValue.Year and less than DateTime.MaxValue.Year.");
      }

      picker.OnTimeChanged(oldValue, newValue);
    }
    [TypeConverter(typeof(DORVANEXTimeConverter))]
    public DateTime Time
    {
      get { return (DateTime)GetValue(TimeProperty); }
      set { SetValue(TimeProperty, value); }
    }

    public static readonly DependencyProperty ShowSecondsProperty = DependencyProperty.Register(
      "ShowSeconds", typeof(Boolean), typeof(DORVANEXTimePicker), new PropertyMetadata(false, OnShowSecondsPropertyChanged));
    private static void OnShowSecondsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var picker = d as DORVANEXTimePicker;
      picker.PrepareData();
    }
    public Boolean ShowSeconds
    {
      get { return (Boolean)GetValue(ShowSecondsProperty); }
      set { SetValue(ShowSecondsProperty, value); }
    }

    /// <summary>
    /// Records which part opened the popup; OnPopupClosed reads it and then resets it.
    /// </summary>
    private Part _partClicked = Part.None;
    /// <summary>
    /// Pieces of the displayed text: HitTest uses their lengths, taken in the order hours,
    /// separator, minutes, separator, seconds, to turn a character index into a part.
    /// </summary>
    private String TextDesignator;
    private String TextHours;
    private String TextSeparatorHM;
    private String TextSeparatorMS;
    private String TextMinutes;
    private String TextSeconds;
    /// <summary>
    /// Инициализирует новый экземпляр класса DORVANEXTimePicker.
    /// </summary>
    public DORVANEXTimePicker()
      : base()
    {
      // Setting Time here already runs the change callback when the value differs from the
      // default.
      this.Time = DateTime.Today;
      this.IsHitTestVisible = true;
      // Keeps the control out of tab navigation; editing happens only through mouse clicks.
      this.IsTabStop = false;
      PrepareData();
    }

    internal virtual void OnTimeChanged(DateTime oldValue, DateTime newValue)
    {
      // Equal values return early, so neither PrepareData nor TimeChanged runs.
      if (oldValue == newValue)
        return;
      PrepareData();
      if (this.TimeChanged != null)
        this.TimeChanged(this, new DateChangedEventArgs(oldValue, newValue));
    }
    private Part HitTest(Point pt)
    {
      // Each character spans from its own left edge to the left edge of the next character.
      for (int i = 0; i < this.Text.Length; ++i)
      {
        // The last character has no next one, so when a designator is shown its span runs from its
        // leading to its trailing edge.
        if ((i == (this.Text.Length - 1)) && (TextDesignator != ""))
        {
          if (MathUtils.dorvanex_in_range(pt.X, this.GetRectFromCharacterIndex(i).Left, this.GetRectFromCharacterIndex(i, true).Left))
            return Part.Designator;
          break;
        }
        double left = this.GetRectFromCharacterIndex(i).Left;
        double right = this.GetRectFromCharacterIndex(i + 1).Left;

        if (MathUtils.dorvanex_in_range(pt.X, left, right))
        {
          // The hour/minute separator counts as minutes: with "10" and ":" and "30", indexes 0 and
          // 1 are hours and indexes 2 to 4 are minutes.
          if (i < TextHours.Length)
            return Part.Hours;
          if (i < (TextHours.Length + TextMinutes.Length + TextSeparatorHM.Length))
            return Part.Minutes;
          if (ShowSeconds && (i < (TextHours.Length + TextMinutes.Length + TextSeparatorHM.Length + TextSeconds.Length + TextSeparatorMS.Length)))
            return Part.Seconds;
          // Any other character past the time digits maps to the designator when one is displayed.
          if (TextDesignator != "")
            return Part.Designator;
          break;
        }
      }
      return Part.None;
    }
    /// <inheritdoc/>
    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
      if (this.IsReadOnly)
        return;

      // Capturing the mouse makes the button-up event reach this control even when the button is
      // released outside it.
      this.CaptureMouse();
    }
    /// <inheritdoc/>
    protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
    {
      if (this.IsReadOnly)
        return;
      Point pt = e.GetPosition(this);

      // The part is decided only by where the button goes up.
      OnClickPart(HitTest(pt), pt);
    }
    private void OnClickPart(Part part, Point pt)
    {
      if (part == Part.None)
        return;
      if (part == Part.Designator)
      {
        // Shifts by 12 hours within the same day: 09:15 becomes 21:15 and 21:15 becomes 09:15.
        this.Time += new TimeSpan(0, (this.Time.Hour < 12) ? 12 : -12, 0, 0);
        return;
      }

      // The popup opens with the clicked component's current value, and IsHour is true only for
      // hours.
      TimePickerPopup popup = new TimePickerPopup(this, pt);
      popup.IsHour = false;
      if (part == Part.Hours)
      {
        popup.IsHour = true;
        popup.Value = Time.Hour;
      }
      else if (part == Part.Minutes)
        popup.Value = Time.Minute;
      else
        popup.Value = Time.Second;
      popup.Closed += OnPopupClosed;
      _partClicked = part;
      popup.Show(DORVANEXPopupStyle.Popup);
    }
    internal virtual void OnPopupClosed(Object sender, EventArgs e)
    {
      // The state is read and cleared before any check, so a cancelled popup leaves no part
      // recorded.
      var part = _partClicked;
      _partClicked = Part.None;
      var popup = sender as TimePickerPopup;
      if (popup == null)
        return;
      popup.Closed -= OnPopupClosed;
      if (popup.ModalResult != MessageBoxResult.OK)
        return;

      // Only the clicked component is replaced: at 14:35:20, a minutes popup returning 5 gives
      // 14:05:20, and the date part is kept.
      var ts = Time.TimeOfDay;
      var value = popup.Value;
      if (part == Part.Hours)
        ts = new TimeSpan(0, value, ts.Minutes, ts.Seconds);
      else if (part == Part.Minutes)
        ts = new TimeSpan(0, ts.Hours, value, ts.Seconds);
      else
        ts = new TimeSpan(0, ts.Hours, ts.Minutes, value);

      this.Time = this.Time.Date + ts;
    }
  }
}
