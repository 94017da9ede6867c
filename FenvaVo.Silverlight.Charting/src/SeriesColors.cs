using System.Windows.Media;

namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    /// Colours of one series (or data point) generated from a colour theme by ColorTheme.GenerateSeriesColors.
    /// OriginalFill and OriginalGradientColor stay transparent black unless the theme fill is a solid colour.
    /// </summary>
    public class SeriesColors
    {
        public Color OriginalFill { get; set; }
        public Color OriginalGradientColor { get; set; }
        public Brush Fill { get; set; }
        public Brush Stroke { get; set; }
        public Brush MarkerFill { get; set; }
        public Brush MarkerStroke { get; set; }
        public Brush DataLabelFill { get; set; }
        public Brush DataLabelStroke { get; set; }
        public Brush DataLabelForeground { get; set; }
        public Brush AlternativeFill { get; set; }
        public Brush AlternativeStroke { get; set; }
    }
}
