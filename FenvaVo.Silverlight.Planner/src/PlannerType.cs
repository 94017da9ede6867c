namespace FenvaVo.Silverlight.Planner
{
    /// <summary>
    /// Тип планировщика
    /// </summary>
    public enum PlannerType
    {
        /// <summary>
        /// Дневной вид с временными интервалами
        /// </summary>
        Day = 0,

        /// <summary>
        /// Недельный вид с временными интервалами
        /// </summary>
        Week,

        /// <summary>
        /// Вид по месяцам в виде календаря
        /// </summary>
        Month
    }
}
