/*
 * Expands each valid special day in the collection into the concrete dates it falls on within a
 * range, and fills the caller's clone collection with one clone per date. Daily, weekly, monthly
 * and yearly items are turned into recurrency rules whose Query lists the occurrences, and any
 * other item contributes only its own date. When two items land on the same date, the item that
 * comes first in the collection keeps it.
 */
using System;

using FenvaVo.Silverlight.Planner.Properties;

namespace FenvaVo.Silverlight.Planner
{
  /// <summary>
  /// Определяет коллекцию особых дат в календаре.
  /// </summary>
  public sealed class CalendarStorageSpecialDays : DORVANEXObservableCollection<CalendarSpecialDay>
  {
    /// <summary>
    /// Инициализирует новый экземпляр класса FenvaVo.Silverlight.Planner.CalendarStorageSpecialDays.
    /// </summary>
    public CalendarStorageSpecialDays()
      : base()
    { }

    public void Query(DateTime dateStart, DateTime dateFinish, ref CalendarSpecialDayCloneCollection items)
    {
      // The caller's collection is emptied first, so after the call it holds only this query's
      // results.
      items.Clear();
      // Times are dropped so that both bounds compare whole days and both are inclusive, e.g. a
      // finish of 18:00 on some day becomes 00:00 of that day.
      dateStart = dateStart.Date;
      dateFinish = dateFinish.Date;
      // One DateCollection is reused for every item, and it is cleared before each item is
      // expanded.
      var dates = new DateCollection();
      foreach (var item in this.Items)
      {
        if ((item == null) || !item.IsValid)
          continue;

        dates.Clear();
        var date = item.Date;
        if (item.RecurrencyRule == CalendarRecurrencyRule.Daily)
        {
          RecurrencyRuleBase rule = new RecurrencyRuleDaily() { DateStart = date, Day = date.Day };
          rule.Query(dateStart, dateFinish, ref dates);
        }
        else if (item.RecurrencyRule == CalendarRecurrencyRule.Weekly)
        {
          // Weekly reuses the daily rule with a seven-day step, so a series starting on the 1st
          // yields the 1st, 8th, 15th and so on.
          RecurrencyRuleBase rule = new RecurrencyRuleDaily() { DateStart = date, Day = date.Day, Span = 7 };
          rule.Query(dateStart, dateFinish, ref dates);
        }
        else if (item.RecurrencyRule == CalendarRecurrencyRule.Monthly)
        {
          RecurrencyRuleBase rule = new RecurrencyRuleMonthly() { DateStart = date, Day = date.Day };
          rule.Query(dateStart, dateFinish, ref dates);
        }
        else if (item.RecurrencyRule == CalendarRecurrencyRule.Yearly)
        {
          RecurrencyRuleBase rule = new RecurrencyRuleYearly() { DateStart = date, Day = date.Day, Month = date.Month };
          rule.Query(dateStart, dateFinish, ref dates);
        }
        else
          dates.Add(date);

        foreach (var d in dates)
        {
          // A non-recurring date, or a series that starts after dateStart, can still fall outside
          // the range, so every date is checked against both inclusive bounds.
          if (d < dateStart || d > dateFinish)
            continue;

          // Linear search for a clone already on this date; if one exists, this item is skipped
          // for that date, so the earlier item in collection order wins.
          int index = -1;
          foreach (var i in items)
            if (i.Date == d)
            {
              index = items.IndexOf(i);
              break;
            }
          if (index == -1)
            items.Add(item.CreateClone(d));
        }
      }
    }
  }
}
