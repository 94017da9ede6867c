namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    /// Scale kind of an axis. Default follows the chart category and the axis direction (ChartAxis.ActualAxisType).
    /// </summary>
    public enum AxisType { Default, NoAxis, Categorical, Value, Logarithmic, DateTime, Polar, Radar }

    /// <summary>
    /// Direction an axis measures; the values index the X, Y and Z ranges of a series.
    /// </summary>
    public enum AxisComponentIndex { X, Y, Z }

    /// <summary>
    /// Value of a data point read by an axis; same order as AxisComponentIndex.
    /// </summary>
    public enum DataPointComponentIndex { X, Y, Z }

    /// <summary>
    /// Meaning of an axis cross value. The axes keep it but no layout reads it.
    /// </summary>
    public enum AxisCrossValuePosition { }

    /// <summary>
    /// Which part of a data point value is read: the value itself, or the bottom or top of its (stacked) extent.
    /// </summary>
    public enum GetValueMode { RealValue, MinValue, MaxValue }

    /// <summary>
    /// How BaseAxis.ValueFromPoint rounds to whole major units.
    /// </summary>
    public enum RoundType { Exact, Floor, RoundUp }

    /// <summary>
    /// Default category of a chart, used by every series and axis left at Default.
    /// </summary>
    public enum ChartCategory { Line, SplineLine, Area, SplineArea, Column, Bar, Pie, Doughnut, Pyramid, Pyramid3D, Funnel, Funnel3D, Stock, Scatter, Polar, Radar }

    /// <summary>
    /// Category of a series; Default takes the chart's category.
    /// </summary>
    public enum SeriesCategory { Default, Line, SplineLine, Area, SplineArea, Column, Bar, Pie, Doughnut, Pyramid, Pyramid3D, Funnel, Funnel3D, Stock, Scatter }

    /// <summary>
    /// Stacking of the series in a group.
    /// </summary>
    public enum ChartStackType { Normal, Stacked, FullStacked, Ranged }

    /// <summary>
    /// Stacking of one series: Default, then the ChartStackType members in their order (DataSeries.ActualStackType maps by position).
    /// </summary>
    public enum SeriesStackType { Default, Normal, Stacked, FullStacked, Ranged }

    /// <summary>
    /// Gradient of one series: Default, then the GradientType members in their order (DataSeries.ActualSeriesGradient maps by position).
    /// </summary>
    public enum SeriesGradientType { Default, NoGradient, HorizontalRectGradient, VerticalRectGradient, VerticalCylinderGradient, RadialRectGradient, PieDoughnutGradient, BottomToTop }

    /// <summary>
    /// Animator used for a series; Default takes the one of the series kind.
    /// </summary>
    public enum SeriesAnimationType { Default, ScaleAtOnce, ScaleOneByOne, Point, Opacity, Clip }

    /// <summary>
    /// Whether each data point gets its own theme colour; Default does so for pie, doughnut, pyramid and funnel series.
    /// </summary>
    public enum ColorEachDataPointType { Default, ColorEach, NotColorEach }

    /// <summary>
    /// Whether the legend lists the data points of a series; Default does so for pie, doughnut, pyramid and funnel series.
    /// </summary>
    public enum IncludeDataPointsInLegendType { Default, Include, NotInclude }

    /// <summary>
    /// Data label visibility. Default (series) resolves by category; UseElementSetting (data point) follows the series.
    /// </summary>
    public enum DataLabelVisibility { Default, UseElementSetting, Visible, Collapsed }

    /// <summary>
    /// Data label border visibility. AccordingToType (series) resolves by category; UseElementSetting (data point) follows the series.
    /// </summary>
    public enum DataLabelBorderVisibility { AccordingToType, UseElementSetting, Visible, Hidden }

    /// <summary>
    /// Marker visibility of a data point; UseElementSetting follows the series' ShowDataMarkers.
    /// </summary>
    public enum DataMarkerVisibility { UseElementSetting, Visible, Collapsed }

    /// <summary>
    /// Line from the previous data point. None leaves it to the series kind: drawn by line series, not by scatter series.
    /// </summary>
    public enum LineVisibility { None, Visible, Hidden }

    /// <summary>
    /// Side of a pyramid or funnel where the data label stands; Default (data point) follows the series.
    /// </summary>
    public enum DataLabelPyramidOrFunnelPosition { Default, Left, Center, Right }

    /// <summary>
    /// Whether the funnel neck height is a percentage of the funnel or a data value.
    /// </summary>
    public enum FunnelNeckHeightType { Percent, Value }

    /// <summary>
    /// Shape of a data marker; Default (data point) follows the series and draws a rectangle.
    /// </summary>
    public enum MarkerType { Default, Rectangle, Circle, Triangle, Diamond }

    /// <summary>
    /// Drawing of a stock series: open-high-low-close bars, candles, or a line through one of the four values.
    /// </summary>
    public enum StockSeriesType { Bar, CandleStick, LineOpen, LineHigh, LineLow, LineClose }

    /// <summary>
    /// Colour themes; the name is the key of the theme in ColorThemes.xaml.
    /// </summary>
    public enum ColorThemeType { Default }

    /// <summary>
    /// Text font set applied by AxisChartElement or SeriesChartElement.ApplyFontToTextBlock.
    /// </summary>
    public enum TextBlockType { AxisLabel, AxisName, LegendLabel }

    /// <summary>
    /// Whether IUIProvider.UpdateUI adds or removes the elements.
    /// </summary>
    public enum UIUpdateMode { Add, Remove }

    /// <summary>
    /// What a changed property affects: colours only, the layout, the layout after the series ranges are recalculated, or the data.
    /// </summary>
    public enum PropertyChangedEffectType { Appearance, Layout, LayoutRecalcMinMax, Data }
}
