namespace FenvaVo.Silverlight.Planner
{
    /// <summary>
    /// Действие при щелчке мыши по дню в календаре.
    /// </summary>
    public enum CalendarClickAction
    {
        /// <summary>
        /// Ничего не делать.
        /// </summary>
        Nothing = 0,

        /// <summary>
        /// Выбирать дату.
        /// </summary>
        SelectDate
    }
}
