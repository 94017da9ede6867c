namespace FenvaVo.Silverlight.Planner
{
    /// <summary>
    /// Масштабирование <see cref="PlannerView"/>.
    /// </summary>
    public enum PlannerTimeScale
    {
        /// <summary>
        /// Шаг деления 60 минут.
        /// </summary>
        TimeScale60 = 0,

        /// <summary>
        /// Шаг деления 30 минут.
        /// </summary>
        TimeScale30
    }
}
