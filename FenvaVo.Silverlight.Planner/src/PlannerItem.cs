using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using FenvaVo.Silverlight.Common;

namespace FenvaVo.Silverlight.Planner
{
    /// <summary>
    /// Элемент планировщика: событие с началом, концом и темой.
    /// </summary>
    public class PlannerItem : DORVANEXDependencyObject
    {
        private DateTime _start = DateTime.Today;
        private DateTime _finish = DateTime.Today;
        private String _subject = String.Empty;
        private bool _isAllDay;

        [TypeConverter(typeof(DORVANEXDateTimeConverter))]
        public DateTime Start
        {
            get { return _start; }
            set { _start = value; NotifyPropertyChanged("Start"); }
        }

        [TypeConverter(typeof(DORVANEXDateTimeConverter))]
        public DateTime Finish
        {
            get { return _finish; }
            set { _finish = value; NotifyPropertyChanged("Finish"); }
        }

        public String Subject
        {
            get { return _subject; }
            set { _subject = value; NotifyPropertyChanged("Subject"); }
        }

        /// <summary>
        /// An all-day item is shown in the day view's header instead of the hour rows.
        /// </summary>
        public bool IsAllDay
        {
            get { return _isAllDay; }
            set { _isAllDay = value; NotifyPropertyChanged("IsAllDay"); }
        }
    }

    /// <summary>
    /// A planner item as queried for the shown dates; it draws with the item brushes of the
    /// planner's colour theme.
    /// </summary>
    public sealed class PlannerItemClone
    {
        private readonly PlannerColorsItem _colors;

        public PlannerItemClone(PlannerItem original, PlannerColorsItem colors)
        {
            Original = original;
            Start = original.Start;
            Finish = original.Finish;
            _colors = colors;
        }

        public PlannerItem Original { get; private set; }
        public DateTime Start { get; private set; }
        public DateTime Finish { get; private set; }

        public bool IsAllDay
        {
            get { return Original.IsAllDay; }
        }

        public bool IsMultiDay
        {
            get { return CalendarHelpers.IsMultiDay(Start, Finish); }
        }

        public Brush DurationBrush
        {
            get { return _colors.DurationBrush; }
        }

        public Brush BorderBrush
        {
            get { return _colors.BorderBrush; }
        }

        public bool IsDurationVisible
        {
            get { return DurationBrush != null; }
        }

        /// <summary>
        /// True when the item takes up part of the day of date; an item of no length counts on its
        /// start day, and one that ends at midnight does not reach the next day.
        /// </summary>
        public bool IsInDate(DateTime date)
        {
            var day = date.Date;
            return Start < day.AddDays(1) && (day < Finish || day == Start.Date);
        }

        /// <summary>
        /// Adds the item block with its subject, clipped to rect.
        /// </summary>
        internal void CreateShape(UIElementCollection uiElements, Rect rect, DORVANEXControlFont font)
        {
            Rectangle block = CalendarInternals.CreateRectangle(rect);
            block.Fill = _colors.Background;
            block.Stroke = _colors.BorderBrush;
            uiElements.Add(block);

            Rect rectText = rect.dorvanex_inflate_rect(-2, -1);
            if (rectText.dorvanex_rect_is_empty())
                return;
            TextBlock text = CalendarInternals.CreateTextBlock(rectText, Original.Subject, font, TextAlignment.Left, false);
            text.Foreground = _colors.Foreground;
            uiElements.Add(text);
        }
    }

    /// <summary>
    /// Planner items as queried for the shown dates.
    /// </summary>
    public class PlannerItemCloneCollection : Collection<PlannerItemClone>
    {
        public PlannerItemCloneCollection()
        {
        }

        public PlannerItemCloneCollection(IEnumerable<PlannerItemClone> items)
        {
            foreach (var item in items)
                Add(item);
        }
    }
}
