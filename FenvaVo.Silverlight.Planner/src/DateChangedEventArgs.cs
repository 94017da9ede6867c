using System;

namespace FenvaVo.Silverlight.Planner
{
    /// <summary>
    /// Carries the old and the new date of a date or time that has changed.
    /// </summary>
    public class DateChangedEventArgs : EventArgs
    {
        public DateChangedEventArgs(DateTime oldValue, DateTime newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public DateTime OldValue { get; private set; }

        public DateTime NewValue { get; private set; }
    }

    /// <summary>
    /// Carries the old and the new selected date of a calendar or planner.
    /// </summary>
    public class SelectedDateChangedEventArgs : DateChangedEventArgs
    {
        public SelectedDateChangedEventArgs(DateTime oldValue, DateTime newValue)
            : base(oldValue, newValue)
        {
        }
    }

    /// <summary>
    /// Carries the date of a calendar day that was clicked.
    /// </summary>
    public class SelectedDateClickedEventArgs : EventArgs
    {
        public SelectedDateClickedEventArgs(DateTime value)
        {
            Value = value;
        }

        public DateTime Value { get; private set; }
    }
}
