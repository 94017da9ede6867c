/*
 * Recurs on day Day of every Span-th month from DateStart, and uses the month's last day when Day
 * is longer than the month. CorrectStart moves DateStart to the first month in which that day is
 * not earlier than the start. GetNextEventDay jumps Span months ahead, using Day again each time
 * instead of the previous occurrence's day.
 */
using System;

using FenvaVo.Silverlight.Planner.Properties;

namespace FenvaVo.Silverlight.Planner
{
  internal class RecurrencyRuleMonthly : RecurrencyRuleBase
  {
    public RecurrencyRuleMonthly()
      : base()
    {
      this.Day = 1;
      this.Span = 1;
    }
    public Int32 Day { get; set; }
    public Int32 Span { get; set; }

    /// <summary>
    /// Day 15 with a start on the 20th moves to the 15th of the next month; day 31 with a start on
    /// 10 February stays in February and is cut to its last day.
    /// </summary>
    protected override void CorrectStart()
    {
      var date = DateStart;
      var year = date.Year;
      var month = date.Month;
      var day = GetPossibleDay(year, month);

      if (day < date.Day)
      {
        month++;
        // December rolls over to January of the next year.
        if (month == 13)
        {
          month = 1;
          year++;
        }
        day = GetPossibleDay(year, month);
      }

      var days = DateTime.DaysInMonth(year, month);
      date = new DateTime(year, month, (days < day) ? days : day);
      if (date != DateStart)
        DateStart = date;
    }
    protected override DateTime GetNextEventDay(DateTime date)
    {
      if (date < DateStart)
        return DateTime.MinValue;

      var span = this.Span;
      var next = date;
      var year = date.Year;
      var month = date.Month;
      var days = 0;
      next = new DateTime(year, month, 1);
      // Only the month and year move in this loop, and days ends up holding the length of the
      // target month.
      for (Int32 i = 0; i < span; i++)
      {
        month++;
        if (month == 13)
        {
          month = 1;
          year++;
        }
        days = DateTime.DaysInMonth(year, month);
      }
      var day = GetPossibleDay(year, month);
      // Day 31 from 31 January gives the last day of February, then 31 March, because each step
      // starts again from Day.
      next = new DateTime(year, month, (days < day) ? days : day);

      if (this.Limit == RecurrencyRuleLimit.Count)
      {
        // Occurrence number = months since DateStart divided by span, plus one: with a January
        // start and Span 2, July gives (6+2)/2 = 4 (January, March, May, July). It is rejected
        // when it exceeds LimitCount.
        int count = ((next.Year - DateStart.Year) * 12 + (next.Month - DateStart.Month + span)) / span;
        if (LimitCount < count)
          next = DateTime.MinValue;
      }
      else if ((this.Limit == RecurrencyRuleLimit.Date) && (this.LimitDate < next))
        next = DateTime.MinValue;

      return next;
    }
    /// <summary>
    /// Returns Day for every year and month; the callers apply the cut to the month's length.
    /// </summary>
    internal Int32 GetPossibleDay(Int32 year, Int32 month)
    {
      return this.Day;
    }
  }
}
