namespace FenvaVo.Silverlight.Planner
{
    /// <summary>
    /// Формат вывода даты-времени.
    /// </summary>
    public enum DateTimeFormat
    {
        /// <summary>
        /// Дата-время.
        /// </summary>
        Full = 0,

        /// <summary>
        /// Только дата.
        /// </summary>
        Date,

        /// <summary>
        /// Только время.
        /// </summary>
        Time,

        /// <summary>
        /// Дата-время без секунд.
        /// </summary>
        FullWithoutSeconds,

        /// <summary>
        /// Только время без секунд.
        /// </summary>
        TimeWithoutSeconds
    }
}
