/*
 * Base for rules that list the days an event recurs on within a date range. Query first lets the
 * subclass adjust DateStart through CorrectStart, moves to the first occurrence at or after the
 * range start when the series began earlier, and then steps with GetNextEventDay until it passes
 * the range end. DateTime.MinValue is the shared marker for "no further occurrence".
 */
using System;

namespace FenvaVo.Silverlight.Planner
{
  internal abstract class RecurrencyRuleBase
  {
    public RecurrencyRuleBase()
    {
      this.Limit = RecurrencyRuleLimit.None;
      this.LimitCount = 10;
      this.TimeStart = new TimeSpan(0L);
      this.TimeFinish = this.TimeStart;
    }
    public DateTime DateStart { get; set; }
    public TimeSpan TimeStart { get; set; }
    public TimeSpan TimeFinish { get; set; }
    public RecurrencyRuleLimit Limit { get; set; }
    public Int32 LimitCount { get; set; }
    public DateTime LimitDate { get; set; }

    protected abstract void CorrectStart();
    protected abstract DateTime GetNextEventDay(DateTime date);

    protected virtual DateTime GetSiblingEventDay(DateTime date)
    {
      // Walks forward from DateStart: a weekly series starting on the 1st, asked for the 10th,
      // visits the 1st and the 8th and returns the 15th. A start later than date returns MinValue.
      var result = DateStart;
      if (result > date)
        result = DateTime.MinValue;
      else if (result < date)
      {
        while ((result != DateTime.MinValue) && (result < date))
          result = GetNextEventDay(result);
      }
      return result;
    }
    public void Query(DateTime dateStart, DateTime dateFinish, ref DateCollection collection)
    {
      // The collection is cleared, so it ends up holding only this query's dates.
      collection.Clear();
      CorrectStart();
      var date = DateStart;
      // A series that began on or before the range start skips ahead with GetSiblingEventDay;
      // otherwise it starts at DateStart, and if that lies after dateFinish the loop adds nothing.
      if ((date <= dateStart) && (date <= dateFinish))
        date = GetSiblingEventDay(dateStart);
      if (date == DateTime.MinValue)
        return;

      // The end bound is inclusive.
      while (date <= dateFinish)
      {
        collection.Add(date);
        date = GetNextEventDay(date);
        if (date == DateTime.MinValue)
          return;
      }
    }
  }
}
