namespace FenvaVo.Silverlight.Gauges
{
    /// <summary>
    /// Shape of a tick mark, as Scale.BuildTickMark draws it.
    /// </summary>
    public enum TickMarkStyle
    {
        Line,
        Circle,
        Triangle,
        Box
    }

    /// <summary>
    /// The brushes of a gauge, one per ColorThemeData property.
    /// </summary>
    public enum ColorField
    {
        Fill,
        Frame,
        Text,
        TickMarkMajor,
        TickMarkMajorFill,
        TickMarkMinor,
        TickMarkMinorFill,
        Pointer,
        PointerOutline,
        Cap,
        CapOutline
    }

    /// <summary>
    /// The colour themes ColorThemeData.ApplyTheme knows; System takes the phone's theme brushes.
    /// </summary>
    public enum ColorThemes
    {
        System,
        Black,
        White,
        Silver,
        Blue,
        Gold,
        Green
    }
}
