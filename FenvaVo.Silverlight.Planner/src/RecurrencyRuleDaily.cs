/*
 * Recurs every Span days from DateStart, and can stop after LimitCount occurrences or after
 * LimitDate.
 */
using System;

namespace FenvaVo.Silverlight.Planner
{
  internal class RecurrencyRuleDaily : RecurrencyRuleBase
  {
    public RecurrencyRuleDaily()
      : base()
    {
      this.Day = 1;
      this.Span = 1;
    }
    public Int32 Day { get; set; }
    public Int32 Span { get; set; }

    protected override void CorrectStart()
    { }
    protected override DateTime GetNextEventDay(DateTime date)
    {
      // A day before DateStart ends the series.
      if (date < DateStart)
        return DateTime.MinValue;

      var next = date;
      next += new TimeSpan(this.Span, 0, 0, 0);

      if (this.Limit == RecurrencyRuleLimit.Count)
      {
        // With Span 7 and LimitCount 10, the tenth occurrence falls at DateStart plus 63 days and
        // the next one, at plus 70, is rejected, which gives exactly 10.
        if (DateStart + new TimeSpan(this.Span * LimitCount, 0, 0, 0) <= next)
          next = DateTime.MinValue;
      }
      else if ((this.Limit == RecurrencyRuleLimit.Date) && (this.LimitDate < next))
        next = DateTime.MinValue;

      return next;
    }
  }
}
