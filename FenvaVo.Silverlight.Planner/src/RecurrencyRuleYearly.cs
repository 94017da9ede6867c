using System;

namespace FenvaVo.Silverlight.Planner
{
  /// <summary>
  /// Repeats every year on Day of Month; in a year whose month is shorter (29 February) the last
  /// day of the month is taken.
  /// </summary>
  internal class RecurrencyRuleYearly : RecurrencyRuleBase
  {
    public RecurrencyRuleYearly()
      : base()
    {
      this.Day = 1;
      this.Month = 1;
    }
    public Int32 Day { get; set; }
    public Int32 Month { get; set; }

    /// <summary>
    /// Moves DateStart to the first Day of Month on or after it.
    /// </summary>
    protected override void CorrectStart()
    {
      var date = GetDate(DateStart.Year);
      if (date < DateStart)
        date = GetDate(DateStart.Year + 1);
      if (date != DateStart)
        DateStart = date;
    }
    protected override DateTime GetNextEventDay(DateTime date)
    {
      if (date < DateStart)
        return DateTime.MinValue;

      var next = GetDate(date.Year + 1);
      if (this.Limit == RecurrencyRuleLimit.Count)
      {
        // DateStart is the first occurrence, so the next one is number (years since start + 1).
        if (LimitCount < next.Year - DateStart.Year + 1)
          next = DateTime.MinValue;
      }
      else if ((this.Limit == RecurrencyRuleLimit.Date) && (this.LimitDate < next))
        next = DateTime.MinValue;

      return next;
    }
    private DateTime GetDate(Int32 year)
    {
      return new DateTime(year, Month, Math.Min(Day, DateTime.DaysInMonth(year, Month)));
    }
  }
}
