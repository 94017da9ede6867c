/*
 * Converts DateTime values to and from invariant-culture strings for the template type converter
 * base, and _format decides how much of each value survives. Parsing tries time-only patterns
 * first and places the time on today's date, then date-plus-time combinations, then a date alone,
 * and each result is trimmed by PrepareDateTime. Formatting writes the pattern that matches
 * _format. The derived converters differ only in the _format value they set in their constructors.
 */
using System;
using System.Globalization;

namespace FenvaVo.Silverlight.Planner
{
  /// <summary>
  /// Преобразует даты и время между Silverlight и XML-представлением.
  /// </summary>
  public class DORVANEXDateTimeConverter : DORVANEXTemplateTypeConverter<DateTime>
  {
    /// <summary>
    /// Indexes 2 and 3 ("HH:mm" and "HH:mm:ss") are also used for output, so the order of this
    /// array matters.
    /// </summary>
    private static readonly String[] _timeFormats = { "h:mm tt", "h:mm:ss tt", "HH:mm", "HH:mm:ss", "H:mm", "H:mm:ss" };
    private static readonly String[] _dateFormats = { "M/d/yyyy" };
    /// <summary>
    /// Set by the derived constructors; the base class leaves it at the enum's default.
    /// </summary>
    internal DateTimeFormat _format;

    internal static DateTime PrepareDateTime(DateTime date, DateTimeFormat format)
    {
      // For 14:35:20 on some day, Date gives that day at 00:00, the two without-seconds formats
      // give 14:35:00, and every other format returns the value unchanged.
      if (format == DateTimeFormat.Date)
        return date.Date;
      if ((format == DateTimeFormat.TimeWithoutSeconds) || (format == DateTimeFormat.FullWithoutSeconds))
        return date.Date + new TimeSpan(0, date.Hour, date.Minute, 0);
      return date;
    }
    internal DateTime PrepareDateTime(DateTime date)
    {
      return PrepareDateTime(date, _format);
    }

    /// <inheritdoc/>
    internal override Object InternalConvertFrom(System.ComponentModel.ITypeDescriptorContext typeDescriptorContext, System.Globalization.CultureInfo cultureInfo, Object source)
    {
      var s = source as String;
      // A non-string source throws, while an empty string returns null, which the base ConvertFrom
      // turns into a FormatException.
      if (s == null)
        throw new InvalidCastException(GetInvalidConvertFromMessage(CultureInfo.CurrentCulture, source));
      if (String.IsNullOrEmpty(s))
        return null;

      DateTime date;
      // A bare time such as "14:30" matches "HH:mm" and becomes today at 14:30; the 12-hour
      // patterns come first in the array and are tried first.
      foreach (var timeFormat in _timeFormats)
        if (DateTime.TryParseExact(s, timeFormat, CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault, out date))
          return PrepareDateTime(DateTime.Today.Add(date.TimeOfDay));

      // Each date pattern is combined with each time pattern, e.g. "M/d/yyyy HH:mm", and the first
      // pattern that matches wins.
      foreach (var dateFormat in _dateFormats)
        foreach (var timeFormat in _timeFormats)
          if (DateTime.TryParseExact(s, String.Format(CultureInfo.InvariantCulture, "{0} {1}", dateFormat, timeFormat), CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            return PrepareDateTime(date);

      foreach (var dateFormat in _dateFormats)
        if (DateTime.TryParseExact(s, dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault, out date))
          return PrepareDateTime(date);

      // Null means nothing matched; the base ConvertFrom reports it as a FormatException.
      return null;
    }
    /// <inheritdoc/>
    internal override Object InternalConvertTo(System.ComponentModel.ITypeDescriptorContext typeDescriptorContext, System.Globalization.CultureInfo cultureInfo, Object value, Type destinationType)
    {
      // Only string output is produced here; for any other destination this returns null and the
      // base ConvertTo handles the value.
      if (destinationType == typeof(String))
      {
        if (value == null)
          return String.Empty;
        if (value is DateTime)
        {
          var date = (DateTime)value;
          // The pattern is picked by tracing _format: Date gives "M/d/yyyy", Time "HH:mm:ss",
          // TimeWithoutSeconds "HH:mm", FullWithoutSeconds "M/d/yyyy HH:mm", and any other value
          // "M/d/yyyy HH:mm:ss".
          var format = _dateFormats[0];
          if ((_format == DateTimeFormat.Time) || (_format == DateTimeFormat.TimeWithoutSeconds))
            format = _timeFormats[(_format == DateTimeFormat.TimeWithoutSeconds) ? 2 : 3];
          else if (_format != DateTimeFormat.Date)
            format += " " + _timeFormats[(_format == DateTimeFormat.FullWithoutSeconds) ? 2 : 3];
          // The invariant culture keeps the '/' separator and the 24-hour digits the same on every
          // machine, so the text parses back with the same patterns.
          return date.ToString(format, CultureInfo.InvariantCulture);
        }
      }
      return null;
    }
  }
  /// <summary>
  /// Преобразует даты и время между Silverlight и XML-представлением.
  /// </summary>
  public class DORVANEXDateConverter : DORVANEXDateTimeConverter
  {
    /// <summary>
    /// Инициализирует новый экземпляр класса FenvaVo.Silverlight.Planner.DORVANEXDateConverter.
    /// </summary>
    public DORVANEXDateConverter()
      : base()
    {
      // A date-only converter: parsing keeps just the date part, and output is "M/d/yyyy".
      _format = DateTimeFormat.Date;
    }
  }
  /// <summary>
  /// Преобразует даты и время между Silverlight и XML-представлением.
  /// </summary>
  public class DORVANEXTimeConverter : DORVANEXDateTimeConverter
  {
    /// <summary>
    /// Инициализирует новый экземпляр класса FenvaVo.Silverlight.Planner.DORVANEXTimeConverter.
    /// </summary>
    public DORVANEXTimeConverter()
      : base()
    {
      // Output is "HH:mm:ss"; parsed values keep their date, which is today when the text held
      // only a time.
      _format = DateTimeFormat.Time;
    }
  }
  /// <summary>
  /// Преобразует даты и время между Silverlight и XML-представлением.
  /// </summary>
  public class DORVANEXDateTimeWithoutSecondsConverter : DORVANEXDateTimeConverter
  {
    /// <summary>
    /// Инициализирует новый экземпляр класса FenvaVo.Silverlight.Planner.DORVANEXDateTimeWithoutSecondsConverter.
    /// </summary>
    public DORVANEXDateTimeWithoutSecondsConverter()
      : base()
    {
      // Output is "M/d/yyyy HH:mm", and parsed values are cut to whole minutes.
      _format = DateTimeFormat.FullWithoutSeconds;
    }
  }
}
