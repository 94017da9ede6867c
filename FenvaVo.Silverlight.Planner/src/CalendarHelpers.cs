/*
 * Static helpers for calendar display: they turn a theme value into its name, read time and date
 * conventions from a culture's format patterns, compare dates, and step a date backwards or
 * forwards by a day, week, month or year. The methods that read a culture fall back to
 * CultureInfo.CurrentCulture when none is passed. Month and year steps clamp the day to the length
 * of the target month, so a step from a long month lands on the last day of a shorter one instead
 * of throwing. GetFirstWeekDay builds on GetFirstDayOfWeek to find the start of the week that
 * contains a date. No state is kept, so the methods can be called in any order.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;


namespace FenvaVo.Silverlight.Planner
{
    class CalendarHelpers
    {
        /// <summary>
        /// Returns the theme's name as text; a value outside the eight listed cases yields an empty
        /// string.
        /// </summary>
        public static string GetColorThemeName(ColorThemes theme)
        {
            string colorThemeName = string.Empty;

            switch (theme)
            {
                case ColorThemes.System:
                    colorThemeName = ("System");
                    break;

                case ColorThemes.Classic:
                    colorThemeName = ("Classic");
                    break;

                case ColorThemes.Blue:
                    colorThemeName = ("Blue");
                    break;

                case ColorThemes.Black:
                    colorThemeName = ("Black");
                    break;

                case ColorThemes.GlassBlue:
                    colorThemeName = ("GlassBlue");
                    break;

                case ColorThemes.GlassBlack:
                    colorThemeName = ("GlassBlack");
                    break;

                case ColorThemes.Simple:
                    colorThemeName = ("Simple");
                    break;

                case ColorThemes.Empty:
                    colorThemeName = ("Empty");
                    break;
            }

            return colorThemeName;
        }

        public static bool Is24Hours(CultureInfo info = null)
        {
            string pattern = string.Empty;

            if (info == null)
                pattern = CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
            else
                pattern = info.DateTimeFormat.LongTimePattern;

            // LongTimePattern uses "t" for the AM/PM designator, so a pattern without it counts as
            // 24-hour: "h:mm:ss tt" gives false and "HH:mm:ss" gives true.
            return !pattern.Contains("t");
        }


        public static bool IsDateBeforeMonth(CultureInfo info = null)
        {
            string fmt = string.Empty;

            if (info == null)
                fmt = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            else
                fmt = info.DateTimeFormat.ShortDatePattern;

            // Compares the first positions of the day and month specifiers: "dd/MM/yyyy" gives 0 <
            // 3, so true, while "M/d/yyyy" gives 2 < 0, so false. A missing specifier yields -1
            // and therefore counts as coming first.
            return fmt.IndexOf('d')
                        < fmt.IndexOf('M');
        }

        public static bool IsWeekend(DateTime date, CultureInfo info = null)
        {
            return (date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday);
        }

        public static string DateToString(DateTime date, string format, CultureInfo info = null)
        {
            if (info == null)
                info = CultureInfo.CurrentCulture;

            return date.ToString(format, info);
        }

        public static bool IsOneDay(DateTime date1, DateTime date2)
        {
            // Matches on year and day of year, so the time of day is ignored: 1 March at 09:00 and
            // 1 March at 23:00 are the same day.
            return (date1.Year == date2.Year && date1.DayOfYear == date2.DayOfYear);
        }

        public static bool IsMultiDay(DateTime date1, DateTime date2)
        {
            // Expects date2 to be the later date; a reversed pair gives a negative span and
            // returns false. Because it measures elapsed hours, 23:00 to 01:00 the next day is not
            // multi-day even though it touches two dates.
            return (date2 - date1).TotalHours >= 24;
        }

        /// <summary>
        /// Default returns the date unchanged. Day and week steps subtract a TimeSpan and keep the
        /// time of day.
        /// </summary>
        public static DateTime PreviousInterval(DateTime date, CalendarIntervalOffset offset)
        {
            switch (offset)
            {
                case CalendarIntervalOffset.Default: break;
                case CalendarIntervalOffset.Day: date -= new TimeSpan(1, 0, 0, 0); break;
                case CalendarIntervalOffset.Week: date -= new TimeSpan(7, 0, 0, 0); break;
                case CalendarIntervalOffset.Month:
                    {
                        int Day = date.Day;
                        int Year = date.Year;
                        int Month = date.Month - 1;
                        // January steps back to December of the previous year.
                        if (Month == 0)
                        {
                            Month = 12;
                            Year--;
                        }
                        // Clamps the day: 31 March 2024 becomes 29 February 2024, and 31 March
                        // 2023 becomes 28 February 2023. Building a new DateTime from year, month
                        // and day resets the time to midnight, unlike the day and week steps.
                        date = new DateTime(Year, Month, Math.Min(Day, DateTime.DaysInMonth(Year, Month)));
                        break;
                    }
                case CalendarIntervalOffset.Year:
                    {
                        int Day = date.Day;
                        int Month = date.Month;
                        int Year = date.Year - 1;
                        // A leap day has no match a year earlier: 29 February 2024 becomes 28
                        // February 2023.
                        date = new DateTime(Year, Month, Math.Min(Day, DateTime.DaysInMonth(Year, Month)));
                        break;
                    }
            }

            return date;
        }


        /// <summary>
        /// Mirrors PreviousInterval, with the same clamping and the same midnight reset for month
        /// and year steps.
        /// </summary>
        public static DateTime NextInterval(DateTime date, CalendarIntervalOffset offset)
        {
            switch (offset)
            {
                case CalendarIntervalOffset.Default: break;
                case CalendarIntervalOffset.Day: date += new TimeSpan(1, 0, 0, 0); break;
                case CalendarIntervalOffset.Week: date += new TimeSpan(7, 0, 0, 0); break;
                case CalendarIntervalOffset.Month:
                    {
                        int Day = date.Day;
                        int Year = date.Year;
                        int Month = date.Month + 1;
                        // December steps forward to January of the next year.
                        if (Month == 13)
                        {
                            Month = 1;
                            Year++;
                        }
                        // For example, 31 January 2023 becomes 28 February 2023.
                        date = new DateTime(Year, Month, Math.Min(Day, DateTime.DaysInMonth(Year, Month)));
                        break;
                    }
                case CalendarIntervalOffset.Year:
                    {
                        int Day = date.Day;
                        int Month = date.Month;
                        int Year = date.Year + 1;
                        // For example, 29 February 2024 becomes 28 February 2025.
                        date = new DateTime(Year, Month, Math.Min(Day, DateTime.DaysInMonth(Year, Month)));
                        break;
                    }
            }

            return date;
        }

        /// <summary>
        /// Returns a day number in DayOfWeek order (Sunday 0 to Saturday 6). For any choice other
        /// than System, the enum's own number is returned as it is, and GetFirstWeekDay compares
        /// that number with DayOfWeek values.
        /// </summary>
        public static int GetFirstDayOfWeek(CalendarWeekStart weekStart, CultureInfo info)
        {
            if (weekStart == CalendarWeekStart.System)
            {
                if (info == null)
                    return (int)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
                else
                    return (int)info.DateTimeFormat.FirstDayOfWeek;
            }
            else
                return (int)weekStart;
        }


        public static DateTime GetFirstWeekDay(DateTime date, CalendarWeekStart weekStart, CultureInfo info)
        {
            // Taking Date drops the time of day, so the result is always at midnight.
            DateTime tmp = date.Date;
            // Steps back (dayOfWeek - firstDay + 7) % 7 days, where the +7 keeps the operand
            // non-negative because C# % keeps the sign. Wednesday (3) with a Monday start (1)
            // gives 2 days back; Sunday (0) with a Monday start gives 6 days back.
            return tmp.AddDays(-((int)tmp.DayOfWeek - GetFirstDayOfWeek(weekStart, info) + 7) % 7);
        }
    }
}
