using System;
using System.Globalization;

namespace FenvaVo.Silverlight.Planner
{
  public partial class DORVANEXTimePicker
  {
    /// <summary>
    /// Writes Time into Text in the current culture and keeps its parts for HitTest: hours, the
    /// separator and minutes, then seconds when ShowSeconds is set, then " AM"/" PM" in 12-hour
    /// cultures.
    /// </summary>
    internal virtual void PrepareData()
    {
      var culture = CultureInfo.CurrentCulture;
      var time = this.Time;
      var is24Hours = CalendarHelpers.Is24Hours(culture);
      var separator = culture.DateTimeFormat.TimeSeparator;

      TextHours = time.ToString(is24Hours ? "HH" : "%h", culture);
      TextSeparatorHM = separator;
      TextMinutes = time.ToString("mm", culture);
      TextSeparatorMS = ShowSeconds ? separator : String.Empty;
      TextSeconds = ShowSeconds ? time.ToString("ss", culture) : String.Empty;
      TextDesignator = is24Hours ? String.Empty : " " + time.ToString("tt", culture);
      this.Text = TextHours + TextSeparatorHM + TextMinutes + TextSeparatorMS + TextSeconds + TextDesignator;
    }
  }
}
