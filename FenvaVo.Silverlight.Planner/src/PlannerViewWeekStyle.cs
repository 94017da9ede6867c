namespace FenvaVo.Silverlight.Planner
{
    /// <summary>
    /// Стиль отображения строк в недельном календаре.
    /// </summary>
    public enum PlannerViewWeekStyle
    {
        /// <summary>
        /// Вывод временных интервалов: первая строка выводится единичный шаг, остальные по <see cref="PlannerView.VisibleHourCount"/>.
        /// </summary>
        SingleFirst,

        /// <summary>
        /// Вывод временных интервалов: первая строка сжимается по <see cref="PlannerView.VisibleHourCount"/>, остальные по <see cref="PlannerView.VisibleHourCount"/>.
        /// </summary>
        CompressFirst,

        /// <summary>
        /// Вывод временных интервалов: первая строка выводится единичный шаг, остальные по <see cref="PlannerView.VisibleHourCount"/>.
        /// </summary>
        /// <remarks>
        /// В отличии от остальных вариантов вывод идет с конца.
        /// </remarks>
        SingleLast,

        /// <summary>
        /// Вывод временных интервалов: последняя строка сжимается по <see cref="PlannerView.VisibleHourCount"/>, остальные по <see cref="PlannerView.VisibleHourCount"/>.
        /// </summary>
        /// <remarks>
        /// В отличии от остальных вариантов вывод идет с конца.
        /// </remarks>
        CompressLast,

        /// <summary>
        /// Вывод временных интервалов: первая строка сжимается по <see cref="PlannerView.VisibleHourCount"/> и последняя строка сжимается по <see cref="PlannerView.VisibleHourCount"/>, остальные по <see cref="PlannerView.VisibleHourCount"/>.
        /// </summary>
        CompressWeekend,
    }
}
