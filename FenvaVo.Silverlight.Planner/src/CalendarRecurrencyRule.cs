namespace FenvaVo.Silverlight.Planner
{
    /// <summary>
    /// Правило повторения элементов планировщика.
    /// </summary>
    public enum CalendarRecurrencyRule
    {
        /// <summary>
        /// Не повторять.
        /// </summary>
        Never = 0,

        /// <summary>
        /// Повторять ежедневно.
        /// </summary>
        Daily,

        /// <summary>
        /// Повторять еженедельно.
        /// </summary>
        Weekly,

        /// <summary>
        /// Повторять ежемесячно.
        /// </summary>
        Monthly,

        /// <summary>
        /// Повторять ежегодно.
        /// </summary>
        Yearly,
    }

    /// <summary>
    /// Ограничения правил повторения элементов планировщика.
    /// </summary>
    internal enum RecurrencyRuleLimit
    {
        /// <summary>
        /// Без ограничений.
        /// </summary>
        None = 0,

        /// <summary>
        /// Ограничить по количеству.
        /// </summary>
        Count,

        /// <summary>
        /// Ограничить по дате.
        /// </summary>
        Date
    }
}
