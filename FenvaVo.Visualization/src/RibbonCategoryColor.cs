namespace FenvaVo.Visualization
{
    /// <summary>
    /// Specifies the contextual categories colors
    /// </summary>
    public enum RibbonCategoryColor
    {
        /// <summary>
        /// Values are explicit; keep them, since persisted or cast integers depend on them.
        /// </summary>
        Violet = 7,
        Indigo = 6,
        Blue = 5,
        Green = 4,
        Yellow = 3,
        Orange = 2,
        Red = 1,
        /// <summary>
        /// Zero is the default, so an unset colour means no highlight.
        /// </summary>
        None = 0
    }
}
