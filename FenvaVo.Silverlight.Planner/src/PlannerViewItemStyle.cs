namespace FenvaVo.Silverlight.Planner
{
    /// <summary>
    /// Стиль элемента, отображаемого в <see cref="PlannerView"/>.
    /// </summary>
    public enum PlannerViewItemStyle
    {
        /// <summary>
        /// Элементы отображаются в более старом варианте -- простой текст в квадрате.
        /// </summary>
        Normal = 0,

        /// <summary>
        /// Элементы отображаются в виде прямоугольников. 
        /// </summary>
        Duration,

        /// <summary>
        /// Элементы отображаются в виде прямоугольников. Не реагим на изменение размера
        /// </summary>
        DurationSquares,

        /// <summary>
        /// Элементы отображаются в виде прямоугольников.
        /// Детализируется как в <see cref="PlannerViewDay"/> и <see cref="PlannerViewWeek"/>
        /// </summary>
        DurationProportional
    }
}
