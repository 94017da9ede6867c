namespace FenvaVo.Silverlight.Planner
{
    /// <summary>
    /// Варианты цвета темы для DORVANEXDateTimePicker и PlannerView.
    /// </summary>
    public enum ColorThemes
    {
        /// <summary>
        /// Цветовая схема равна цветовой схеме системы.
        /// </summary>
        System,

        /// <summary>
        /// Цветовая схема классического (синего) календаря.
        /// </summary>
        Classic,

        /// <summary>
        /// Цветовая схема голубого календаря.
        /// </summary>
        Blue,

        /// <summary>
        /// Цветовая схема черного календаря.
        /// </summary>
        Black,

        /// <summary>
        /// Цветовая схема синего стеклянного календаря.
        /// </summary>
        GlassBlue,

        /// <summary>
        /// Цветовая схема черного стеклянного календаря.
        /// </summary>
        GlassBlack,

        /// <summary>
        /// Цветовая схема простого календаря.
        /// </summary>
        Simple,

        /// <summary>
        /// Цветовая схема календаря без особых цветов.
        /// </summary>
        Empty
    }
}
