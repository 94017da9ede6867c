using System;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;
using FenvaVo.Silverlight.Common;

namespace FenvaVo.Silverlight.Planner
{
    /// <summary>
    /// Класс - описание "Особых дней" для DORVANEXDateTimePicker и PlannerView.
    /// </summary>
    public class CalendarSpecialDay : DORVANEXDependencyObject
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="CalendarSpecialDay"/>.
        /// </summary>
        public CalendarSpecialDay()
        {
            // The parameterless constructor sets Date to today, so a new instance doesn't keep the
            // registered default CalendarGlobals.DateMinValue, which IsValid would reject.
            Date = DateTime.Today;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="CalendarSpecialDay"/>.
        /// </summary>
        /// <param name="date">
        /// Дата.
        /// </param>
        /// <param name="recurringRule">
        /// Правило повторения.
        /// </param>
        public CalendarSpecialDay(DateTime date, CalendarRecurrencyRule recurringRule = CalendarRecurrencyRule.Never)
        {
            // Date is set before RecurrencyRule, so any Date change notification is raised while
            // the rule still holds its default Never.
            Date = date;
            RecurrencyRule = recurringRule;
        }

        /// <summary>
        /// Создает клон для указанной дате.
        /// </summary>
        /// <param name="date">
        /// Дата, для которой требуется создать скопированный объект.
        /// </param>
        /// <returns>
        /// Копия даты.
        /// </returns>
        public virtual CalendarSpecialDayClone CreateClone(DateTime date)
        {
            // The clone keeps a reference to this instance rather than copying its properties, so
            // later changes to the original's Background or RecurrencyRule are seen through
            // Original.
            return new CalendarSpecialDayClone(this, date);
        }

        #region Date

        /// <summary>
        /// Дата (<see cref="DependencyProperty"/>).
        /// </summary>
        public static readonly DependencyProperty DateProperty =
            DependencyProperty.Register("Date",
                                        typeof(DateTime),
                                        typeof(CalendarSpecialDay),
                                        new PropertyMetadata(CalendarGlobals.DateMinValue, OnDatePropertyChanged));

        /// <summary>
        /// PropertyChanged-обработчик зависимости <see cref="DateProperty"/>.
        /// </summary>
        /// <param name="d">
        /// Объект.
        /// </param>
        /// <param name="e">
        /// Аргументы события.
        /// </param>
        private static void OnDatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as CalendarSpecialDay).OnDateChanged((DateTime)e.OldValue, (DateTime)e.NewValue);
        }

        /// <summary>
        /// Дата.
        /// </summary>
        [TypeConverter(typeof(DORVANEXDateConverter))]
        public DateTime Date
        {
            // The value is stored already truncated by the setter, so reads always return
            // midnight.
            get { return (DateTime)GetValue(DateProperty); }
            // The time part is dropped before storing, so 14:30 on a given day and 00:00 of the
            // same day hold the same value and raise no change notification between them.
            set { SetValue(DateProperty, value.Date); }
        }

        #endregion //Date

        #region RecurringRule

        /// <summary>
        /// Правило повторения (<see cref="DependencyProperty"/>).
        /// </summary>
        public static readonly DependencyProperty RecurrencyRuleProperty =
            DependencyProperty.Register("RecurrencyRule",
                                        typeof(CalendarRecurrencyRule),
                                        typeof(CalendarSpecialDay),
                                        new PropertyMetadata(CalendarRecurrencyRule.Never, OnRecurrencyRulePropertyChanged));

        /// <summary>
        /// PropertyChanged-обработчик зависимости <see cref="RecurrencyRuleProperty"/>.
        /// </summary>
        /// <param name="d">
        /// Объект.
        /// </param>
        /// <param name="e">
        /// Аргументы события.
        /// </param>
        private static void OnRecurrencyRulePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as CalendarSpecialDay).OnRecurrencyRuleChanged((CalendarRecurrencyRule)e.OldValue, (CalendarRecurrencyRule)e.NewValue);
        }

        /// <summary>
        /// Правило повторения.
        /// </summary>
        public CalendarRecurrencyRule RecurrencyRule
        {
            // Any integer cast to CalendarRecurrencyRule is stored as is; the setter does no range
            // check.
            get { return (CalendarRecurrencyRule)GetValue(RecurrencyRuleProperty); }
            set { SetValue(RecurrencyRuleProperty, value); }
        }

        #endregion //RecurringRule

        #region Background

        /// <summary>
        /// Фон.
        /// </summary>
        private static readonly Brush _background = ColorEx.CreateBrush(ColorsEx.Lime);

        /// <summary>
        /// Фон (<see cref="DependencyProperty"/>).
        /// </summary>
        public static readonly DependencyProperty BackgroundProperty =
            DependencyProperty.Register("Background",
                                        typeof(Brush),
                                        typeof(CalendarSpecialDay),
                                        new PropertyMetadata(_background, OnBackgroundPropertyChanged));

        /// <summary>
        /// PropertyChanged-обработчик зависимости <see cref="BackgroundProperty"/>.
        /// </summary>
        /// <param name="d">
        /// Объект.
        /// </param>
        /// <param name="e">
        /// Аргументы события.
        /// </param>
        private static void OnBackgroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as CalendarSpecialDay).OnBackgroundChanged((Brush)e.OldValue, (Brush)e.NewValue);
        }

        /// <summary>
        /// Фон.
        /// </summary>
        public Brush Background
        {
            // Instances that never set Background all share the one static lime brush from the
            // metadata default, so changing that brush in place affects every such day.
            get { return (Brush)GetValue(BackgroundProperty); }
            set { SetValue(BackgroundProperty, value); }
        }

        #endregion //Background

        /// <summary>
        /// Правильная ли дата объекта.
        /// </summary>
        public bool IsValid
        {
            // Both bounds are exclusive, so a day exactly on CalendarGlobals.DateMinValue (the
            // registered default) or DateMaxValue counts as invalid.
            get { return CalendarGlobals.DateMinValue < Date && Date < CalendarGlobals.DateMaxValue; }
        }

        /// <summary>
        /// Выполняет действия при изменении даты объекта.
        /// </summary>
        /// <param name="oldValue">
        /// Старое значение даты.
        /// </param>
        /// <param name="newValue">
        /// Новое значение даты.
        /// </param>
        protected virtual void OnDateChanged(DateTime oldValue, DateTime newValue)
        {
            // The notification fires only through the dependency property callback, which runs
            // only when the stored value actually changes.
            NotifyPropertyChanged("Date");
        }

        /// <summary>
        /// Выполняет действия при изменении правила повторения объекта.
        /// </summary>
        /// <param name="oldValue">
        /// Старое значение правила повторения.
        /// </param>
        /// <param name="newValue">
        /// Новое значение правила повторения.
        /// </param>
        protected virtual void OnRecurrencyRuleChanged(CalendarRecurrencyRule oldValue, CalendarRecurrencyRule newValue)
        {
            NotifyPropertyChanged("RecurrencyRule");
        }

        /// <summary>
        /// Выполняет действия при изменении фона объекта.
        /// </summary>
        /// <param name="oldValue">
        /// Старое значение фона.
        /// </param>
        /// <param name="newValue">
        /// Новое значение фона.
        /// </param>
        protected virtual void OnBackgroundChanged(Brush oldValue, Brush newValue)
        {
            NotifyPropertyChanged("Background");
        }
    }

    /// <summary>
    /// Класс - описание копии "Особого дня".
    /// </summary>
    public sealed class CalendarSpecialDayClone
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="CalendarSpecialDayClone"/>.
        /// </summary>
        /// <param name="original">
        /// Оригинальный объект, копия которого будет создана.
        /// </param>
        /// <param name="date">
        /// Дата, для которой копируется объект.
        /// </param>
        public CalendarSpecialDayClone(CalendarSpecialDay original, DateTime date)
        {
            _original = original;
            // The clone's date is also truncated to midnight, matching how CalendarSpecialDay
            // stores Date.
            Date = date.Date;
        }

        /// <summary>
        /// Оригинальный объект.
        /// </summary>
        public CalendarSpecialDay Original
        {
            get { return _original; }
        }
        /// <summary>
        /// The reference is fixed at construction; a clone always points to the special day it was
        /// made from.
        /// </summary>
        private readonly CalendarSpecialDay _original;

        /// <summary>
        /// Дата.
        /// </summary>
        [TypeConverter(typeof(DORVANEXDateConverter))]
        public DateTime Date { get; internal set; }
    }
}
