using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FenvaVo.Silverlight.Planner
{
  /// <summary>
  /// Date field: shows Date as a short date; a tap opens DORVANEXCalendarDialogBox and a day chosen
  /// there becomes the new Date.
  /// </summary>
  public class DORVANEXDatePicker : TextBox
  {
    public static readonly DependencyProperty DateProperty = DependencyProperty.Register(
      "Date", typeof(DateTime), typeof(DORVANEXDatePicker), new PropertyMetadata(CalendarGlobals.DateMinValue, OnDatePropertyChanged));
    private static void OnDatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var picker = d as DORVANEXDatePicker;
      // Text is written only here, so it always follows Date, as a short date in the current
      // culture.
      picker.Text = ((DateTime)e.NewValue).ToString("d", CultureInfo.CurrentCulture);
    }
    [TypeConverter(typeof(DORVANEXDateConverter))]
    public DateTime Date
    {
      get { return (DateTime)GetValue(DateProperty); }
      // The time part is dropped here; a binding calls SetValue directly and bypasses this.
      set { SetValue(DateProperty, value.Date); }
    }

    public DORVANEXDatePicker()
      : base()
    {
      this.Date = DateTime.Today;
      this.IsTabStop = false;
    }
    /// <inheritdoc/>
    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
      if (this.IsReadOnly)
        return;
      // Capturing makes the button-up arrive here even if the pointer leaves the field.
      this.CaptureMouse();
    }
    /// <inheritdoc/>
    protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
    {
      // Released before the read-only test, so a capture never outlives the tap.
      this.ReleaseMouseCapture();
      if (this.IsReadOnly)
        return;
      DORVANEXCalendarDialogBox.Show(this.Date, DORVANEXCalendarDialogBoxFlags.All, OnDialogClosed);
    }
    private void OnDialogClosed(Object sender, EventArgs e)
    {
      // The dialog leaves MinValue when it was cancelled.
      var dialog = sender as DORVANEXCalendarDialogBox;
      if ((dialog != null) && (dialog.Date != DateTime.MinValue))
        this.Date = dialog.Date;
    }
  }
}
