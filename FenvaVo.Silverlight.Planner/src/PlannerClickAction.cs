namespace FenvaVo.Silverlight.Planner
{
    /// <summary>
    /// Действие при щелчке мыши по элементу <see cref="PlannerView"/>.
    /// </summary>
    public enum PlannerClickAction
    {
        /// <summary>
        /// Ничего не делать.
        /// </summary>
        Nothing = 0,

        /// <summary>
        /// Выбирать элемент.
        /// </summary>
        SelectItem,

        /// <summary>
        /// Выбирать дату.
        /// </summary>
        SelectDate,
        
        /// <summary>
        /// Выбирать элемент или дату.
        /// </summary>
        SelectItemOrDate,

        /// <summary>
        /// Выбирать одновременно элемент и дату.
        /// </summary>
        SelectItemAndDate
    }
}
