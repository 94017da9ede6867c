using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using FenvaVo.Silverlight.Planner;
using Xunit;

namespace FenvaVo.Tests
{
    // The recurrence rules, the calendar's interval steps and the date-time converters run without
    // WPF; the rules and CalendarHelpers are internal, so they are reached by reflection. The
    // controls, the planner views and CalendarStorageSpecialDays (its days carry a Brush) need
    // PresentationCore/PresentationFramework, which Mono lacks.
    public class SilverlightPlannerTests
    {
        static readonly Assembly Planner = typeof(DORVANEXDateTimeConverter).Assembly;

        // Builds the internal rule typeName with the given properties and returns what
        // Query(from, to) puts into its DateCollection.
        static List<DateTime> Occurrences(string typeName, DateTime from, DateTime to, params object[] properties)
        {
            Type type = Planner.GetType("FenvaVo.Silverlight.Planner." + typeName, true);
            object rule = Activator.CreateInstance(type, true);
            for (int i = 0; i < properties.Length; i += 2)
            {
                PropertyInfo property = type.GetProperty((string)properties[i]);
                object value = properties[i + 1];
                if (property.PropertyType.IsEnum)
                    value = Enum.Parse(property.PropertyType, (string)value);
                property.SetValue(rule, value, null);
            }

            object dates = Activator.CreateInstance(Planner.GetType("FenvaVo.Silverlight.Planner.DateCollection", true), true);
            object[] args = { from, to, dates };
            type.GetMethod("Query").Invoke(rule, args);

            List<DateTime> result = new List<DateTime>();
            foreach (DateTime date in (IEnumerable)args[2])
                result.Add(date);
            return result;
        }

        static DateTime D(int year, int month, int day)
        {
            return new DateTime(year, month, day);
        }

        static DateTime Step(string method, DateTime date, CalendarIntervalOffset offset)
        {
            Type helpers = Planner.GetType("FenvaVo.Silverlight.Planner.CalendarHelpers", true);
            return (DateTime)helpers.GetMethod(method).Invoke(null, new object[] { date, offset });
        }

        [Fact]
        public void DailyAndMonthlyRulesGiveTheOccurrencesInTheRange()
        {
            // Weekly is the daily rule stepping 7 days, as CalendarStorageSpecialDays builds it.
            Assert.Equal(new[] { D(2024, 1, 3), D(2024, 1, 10), D(2024, 1, 17), D(2024, 1, 24), D(2024, 1, 31) },
                Occurrences("RecurrencyRuleDaily", D(2024, 1, 1), D(2024, 2, 1), "DateStart", D(2024, 1, 3), "Span", 7));

            // A range that starts after DateStart begins at the first occurrence inside it.
            Assert.Equal(new[] { D(2024, 1, 7), D(2024, 1, 10), D(2024, 1, 13) },
                Occurrences("RecurrencyRuleDaily", D(2024, 1, 5), D(2024, 1, 14), "DateStart", D(2024, 1, 1), "Span", 3));

            // Day 31 falls back to the last day of shorter months and comes back to the 31st.
            Assert.Equal(new[] { D(2024, 1, 31), D(2024, 2, 29), D(2024, 3, 31), D(2024, 4, 30), D(2024, 5, 31) },
                Occurrences("RecurrencyRuleMonthly", D(2024, 1, 1), D(2024, 5, 31), "DateStart", D(2024, 1, 31), "Day", 31));
        }

        [Fact]
        public void RuleLimitsEndTheSeries()
        {
            // LimitCount counts DateStart as the first occurrence; LimitDate is the last day allowed.
            Assert.Equal(new[] { D(2024, 1, 1), D(2024, 1, 2), D(2024, 1, 3) },
                Occurrences("RecurrencyRuleDaily", D(2024, 1, 1), D(2024, 12, 31), "DateStart", D(2024, 1, 1), "Limit", "Count", "LimitCount", 3));
            Assert.Equal(new[] { D(2024, 1, 1), D(2024, 1, 3), D(2024, 1, 5) },
                Occurrences("RecurrencyRuleDaily", D(2024, 1, 1), D(2024, 12, 31), "DateStart", D(2024, 1, 1), "Span", 2, "Limit", "Date", "LimitDate", D(2024, 1, 5)));
            Assert.Equal(new[] { D(2024, 1, 31), D(2024, 3, 31), D(2024, 5, 31) },
                Occurrences("RecurrencyRuleMonthly", D(2024, 1, 1), D(2025, 12, 31), "DateStart", D(2024, 1, 31), "Day", 31, "Span", 2, "Limit", "Count", "LimitCount", 3));

            // A series that starts after the range has nothing in it.
            Assert.Empty(Occurrences("RecurrencyRuleMonthly", D(2024, 1, 1), D(2024, 1, 31), "DateStart", D(2024, 2, 10), "Day", 10));
        }

        [Fact]
        public void MonthlyRuleStartsOnItsDay()
        {
            // DateStart on the 15th with Day 20 first moves to the 20th, not the 15th.
            Assert.Equal(new[] { D(2024, 1, 20), D(2024, 2, 20) },
                Occurrences("RecurrencyRuleMonthly", D(2024, 1, 1), D(2024, 2, 29), "DateStart", D(2024, 1, 15), "Day", 20));
            // Past the day in the start month it begins in the next one.
            Assert.Equal(new[] { D(2024, 2, 10), D(2024, 3, 10) },
                Occurrences("RecurrencyRuleMonthly", D(2024, 1, 1), D(2024, 3, 31), "DateStart", D(2024, 1, 15), "Day", 10));
        }

        [Fact]
        public void CalendarStepsClampToTheMonthAndYear()
        {
            // The calendar picker's previous and next buttons step a month at a time.
            Assert.Equal(D(2024, 2, 29), Step("NextInterval", D(2024, 1, 31), CalendarIntervalOffset.Month));
            Assert.Equal(D(2024, 2, 29), Step("PreviousInterval", D(2024, 3, 31), CalendarIntervalOffset.Month));
            Assert.Equal(D(2023, 12, 15), Step("PreviousInterval", D(2024, 1, 15), CalendarIntervalOffset.Month));
            Assert.Equal(D(2025, 1, 15), Step("NextInterval", D(2024, 12, 15), CalendarIntervalOffset.Month));
            Assert.Equal(D(2025, 2, 28), Step("NextInterval", D(2024, 2, 29), CalendarIntervalOffset.Year));
            Assert.Equal(D(2024, 1, 8), Step("NextInterval", D(2024, 1, 1), CalendarIntervalOffset.Week));
            Assert.Equal(D(2024, 1, 1), Step("PreviousInterval", D(2024, 1, 1), CalendarIntervalOffset.Default));
        }

        [Fact]
        public void DateTimeConvertersReadAndWriteTheInvariantFormats()
        {
            DORVANEXDateTimeConverter full = new DORVANEXDateTimeConverter();
            Assert.Equal(new DateTime(2012, 3, 7, 14, 5, 9), full.ConvertFrom(null, CultureInfo.InvariantCulture, "3/7/2012 14:05:09"));
            Assert.Equal(new DateTime(2012, 3, 7, 14, 5, 0), full.ConvertFrom(null, CultureInfo.InvariantCulture, "3/7/2012 2:05 PM"));
            Assert.Equal(DateTime.Today + new TimeSpan(9, 30, 0), full.ConvertFrom(null, CultureInfo.InvariantCulture, "9:30"));
            Assert.Equal("3/7/2012 14:05:09", full.ConvertTo(null, CultureInfo.InvariantCulture, new DateTime(2012, 3, 7, 14, 5, 9), typeof(string)));

            DORVANEXDateConverter date = new DORVANEXDateConverter();
            Assert.Equal(new DateTime(2012, 3, 7), date.ConvertFrom(null, CultureInfo.InvariantCulture, "3/7/2012 14:05"));
            Assert.Equal("3/7/2012", date.ConvertTo(null, CultureInfo.InvariantCulture, new DateTime(2012, 3, 7, 14, 5, 9), typeof(string)));

            DORVANEXDateTimeWithoutSecondsConverter noSeconds = new DORVANEXDateTimeWithoutSecondsConverter();
            Assert.Equal(new DateTime(2012, 3, 7, 14, 5, 0), noSeconds.ConvertFrom(null, CultureInfo.InvariantCulture, "3/7/2012 14:05:59"));
            Assert.Equal("3/7/2012 14:05", noSeconds.ConvertTo(null, CultureInfo.InvariantCulture, new DateTime(2012, 3, 7, 14, 5, 59), typeof(string)));

            Assert.Equal("14:05:09", new DORVANEXTimeConverter().ConvertTo(null, CultureInfo.InvariantCulture, new DateTime(2012, 3, 7, 14, 5, 9), typeof(string)));
        }

        [Fact]
        public void TemplateConverterPassesNullAndCompatibleValues()
        {
            DORVANEXDateTimeConverter converter = new DORVANEXDateTimeConverter();
            Assert.True(converter.CanConvertFrom(typeof(string)));
            Assert.False(converter.CanConvertFrom(typeof(DateTime)));
            Assert.True(converter.CanConvertTo(typeof(object)));
            Assert.False(converter.CanConvertTo(typeof(int)));
            Assert.Throws<ArgumentNullException>(() => converter.CanConvertFrom(null, null));

            Assert.Null(converter.ConvertFrom(null, CultureInfo.InvariantCulture, null));
            Assert.Equal("", converter.ConvertTo(null, CultureInfo.InvariantCulture, null, typeof(string)));
            Assert.Null(converter.ConvertTo(null, CultureInfo.InvariantCulture, null, typeof(object)));
            DateTime value = new DateTime(2012, 3, 7);
            Assert.Equal(value, converter.ConvertTo(null, CultureInfo.InvariantCulture, value, typeof(DateTime)));
        }
    }
}
