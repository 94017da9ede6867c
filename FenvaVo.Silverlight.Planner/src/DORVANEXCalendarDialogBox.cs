/*
 * Shows a calendar picker in a popup window and reports the chosen date. The static Show creates
 * the dialog with an initial date and display flags, CreateContent builds the picker from them,
 * and clicking any date closes the popup with OK. OnPopupClosed then copies the picker's date into
 * Date before calling the base close handling. After closing, Date holds the picked day, or
 * DateTime.MinValue when the popup closed without OK.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace FenvaVo.Silverlight.Planner
{
  public class DORVANEXCalendarDialogBox : DORVANEXPopup
  {
    /// <summary>
    /// Serves as input, the day the picker opens on, and after closing as the result.
    /// </summary>
    public DateTime Date { get; protected internal set; }
    public DORVANEXCalendarDialogBoxFlags Parameters { get; protected internal set; }
    /// <summary>
    /// Инициализирует новый экземпляр класса DORVANEXCalendarDialogBox.
    /// </summary>
    protected DORVANEXCalendarDialogBox()
      : base(null, true)
    {
      // Defaults only; Show's object initializer overwrites both values.
      this.Parameters = DORVANEXCalendarDialogBoxFlags.All;
      this.Date = DateTime.Today;
    }
    /// <inheritdoc/>
    protected override FrameworkElement CreateContent()
    {
      DORVANEXCalendarPicker picker = new DORVANEXCalendarPicker();
      picker.Background = Application.Current.Resources["PhoneChromeBrush"] as Brush;
      picker.Date = this.Date;
      // Uses the smaller host dimension so the picker fits whether the host is wider or taller.
      picker.Height = Math.Min(Application.Current.Host.Content.ActualWidth, Application.Current.Host.Content.ActualHeight);
      picker.VerticalAlignment = VerticalAlignment.Top;
      // Each button, and the day-of-week row below, is shown only when its flag bit is set in
      // Parameters.
      picker.ButtonPrevVisibility = ((Parameters & DORVANEXCalendarDialogBoxFlags.ShowButtonPrev) == DORVANEXCalendarDialogBoxFlags.ShowButtonPrev) ? Visibility.Visible : Visibility.Collapsed;
      picker.ButtonNextVisibility = ((Parameters & DORVANEXCalendarDialogBoxFlags.ShowButtonNext) == DORVANEXCalendarDialogBoxFlags.ShowButtonNext) ? Visibility.Visible : Visibility.Collapsed;
      picker.ButtonTodayVisibility = ((Parameters & DORVANEXCalendarDialogBoxFlags.ShowButtonToday) == DORVANEXCalendarDialogBoxFlags.ShowButtonToday) ? Visibility.Visible : Visibility.Collapsed;
      picker.IsDayOfWeekNamesVisible = (Parameters & DORVANEXCalendarDialogBoxFlags.ShowDayOfWeek) == DORVANEXCalendarDialogBoxFlags.ShowDayOfWeek;
      // This subscription is removed again in OnPopupClosed.
      picker.DateClicked += OnSelectedDateClicked;
      return picker;
    }
    /// <inheritdoc/>
    protected override void OnPopupClosed(Object sender, EventArgs e)
    {
      // Reset first, so any close other than OK leaves MinValue instead of the initial date.
      this.Date = DateTime.MinValue;
      var picker = this.Content as DORVANEXCalendarPicker;
      if (picker != null)
      {
        // Unsubscribing lets the picker stop referring to this dialog.
        picker.DateClicked -= OnSelectedDateClicked;
        if (ModalResult == MessageBoxResult.OK)
          this.Date = picker.Date;
      }
      base.OnPopupClosed(sender, e);
    }
    internal void OnSelectedDateClicked(Object sender, SelectedDateClickedEventArgs e)
    {
      // Any date click counts as acceptance; the clicked date itself is read from the picker when
      // the popup closes.
      Close(MessageBoxResult.OK);
    }
    public static void Show(DateTime date, DORVANEXCalendarDialogBoxFlags parameters = DORVANEXCalendarDialogBoxFlags.All, EventHandler closed = null)
    {
      var dialog = new DORVANEXCalendarDialogBox() { Date = date, Parameters = parameters };
      if (closed != null) 
        dialog.Closed += closed;
      // The right-to-left window style is used only when the active language is Arab.
      dialog.Show((CultureUtils.ActiveLanguage == RightToLeftLanguages.Arab) ? DORVANEXPopupStyle.WindowRTL : DORVANEXPopupStyle.Window);
    }
  }
}
