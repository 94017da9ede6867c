namespace FenvaVo.Silverlight.Planner
{
    /// <summary>
    /// Действия при нажатии стрелок перехода к следующим/предыдущим периодам выбранного календаря.
    /// </summary>
    public enum CalendarIntervalOffset
    {
        /// <summary>
        /// Фиксированный интервал, зависящий от типа календаря.
        /// </summary>
        Default = 0,

        /// <summary>
        /// Переход к периоду, который по продолжительности равен дню.
        /// </summary>
        /// <remarks>
        /// Опция уместна, если <see cref="DORVANEXDateTimePicker.CalendarType"/>="<see cref="CalendarType.Day"/>.
        /// </remarks>
        Day = 1,

        /// <summary>
        /// Переход к периоду, который по продолжительности равен неделе.
        /// </summary>
        /// <remarks>
        /// Опция уместна, если <see cref="DORVANEXDateTimePicker.CalendarType"/>="<see cref="CalendarType.Week"/>".
        /// </remarks>
        Week = 2,

        /// <summary>
        /// Переход к периоду, который по продолжительности равен месяцу.
        /// </summary>
        /// <remarks>
        /// Опция уместна, если <see cref="DORVANEXDateTimePicker.CalendarType"/>="<see cref="CalendarType.Month"/>".
        /// </remarks>
        Month = 3,

        /// <summary>
        /// Переход к периоду, который по продолжительности равен году.
        /// </summary>
        /// <remarks>
        /// Опция уместна, если <see cref="DORVANEXDateTimePicker.CalendarType"/>="<see cref="CalendarType.Year"/>".
        /// </remarks>
        Year = 4
    }
}
