using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace FenvaVo.Silverlight.Planner
{
    /// <summary>
    /// Observable collection that also reports a property change of any item it holds, as a Reset
    /// of the collection, so an owner listening to CollectionChanged queries its items again.
    /// </summary>
    public class DORVANEXObservableCollection<T> : ObservableCollection<T>
    {
        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            Attach(item, true);
        }

        protected override void SetItem(int index, T item)
        {
            Attach(this[index], false);
            base.SetItem(index, item);
            Attach(item, true);
        }

        protected override void RemoveItem(int index)
        {
            Attach(this[index], false);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (T item in this)
                Attach(item, false);
            base.ClearItems();
        }

        private void Attach(T item, bool attach)
        {
            var notify = item as INotifyPropertyChanged;
            if (notify == null)
                return;
            if (attach)
                notify.PropertyChanged += OnItemPropertyChanged;
            else
                notify.PropertyChanged -= OnItemPropertyChanged;
        }

        private void OnItemPropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }

    /// <summary>
    /// Dates of the occurrences of a recurrence rule.
    /// </summary>
    internal class DateCollection : Collection<DateTime>
    {
    }

    /// <summary>
    /// Special days as queried for a date range, one clone per date.
    /// </summary>
    public class CalendarSpecialDayCloneCollection : Collection<CalendarSpecialDayClone>
    {
    }
}
