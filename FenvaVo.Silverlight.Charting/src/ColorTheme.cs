using System;
using System.Linq;
using System.Windows.Media;
using System.Windows;
using System.Windows.Markup;
using System.IO;
using FenvaVo.Silverlight.Common;

namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    /// Represents color theme for a chart.
    /// </summary>
    public class ColorTheme : DependencyObject
    {
        private Brush _chartFill;//Fill color of the chart background
        private Brush _chartStroke;//Border of the chart
        private Brush _plotFill;//Background of the plot
        private Brush _plotStroke;//Border of the plot
        private Brush _axisStroke;//Axes and tics color
        private Brush _axisMajorGridLineStroke;//Color of the grid
        private Brush _axisMinorGridLineStroke;//Color of extra grid
        private Brush _axisInterlaceFill;//Interlace color
        private Brush _axisLabelForeground;//Axis labels color
        private Brush _axisNameForeground;//Axis names color
        private Brush _titleForeground;//Title foreground color
        private Brush _legendEntryForeground;//Legend entry labels foreground

        /// <summary>
        /// The definition last loaded successfully; CreateChartColors falls back to it when called
        /// without an argument, so it must be set before that call.
        /// </summary>
        private ColorThemeDefinition _currentThemeDef;
        /// <summary>
        /// The loaded theme merged with the chart's custom colors; every brush and every series
        /// color is derived from this, not from _currentThemeDef.
        /// </summary>
        private ColorThemeDefinition _mergedThemeDef;
        private ColorThemeType _themeType;//Current type of the theme
        /// <summary>
        /// Cache of per-series colors, filled lazily by the indexer and emptied whenever the chart
        /// colors are rebuilt.
        /// </summary>
        private SeriesColorsCollection _seriesColors;//Colors for each series

        /// <summary>
        /// Creates a new instance of the ColorTheme.
        /// </summary>
        public ColorTheme()
        {
            _seriesColors = new SeriesColorsCollection();
        }

        internal DORVANEXChart parentChart;//Reference to its parent chart

        ///<summary>Gets the Fill brush of the chart area.</summary>
        public Brush ChartFill { get { return _chartFill; } }
        ///<summary>Gets the Stroke brush of the chart area.</summary>
        public Brush ChartStroke { get { return _chartStroke; } }
        ///<summary>Gets the Fill brush of the plot area.</summary>
        public Brush PlotFill { get { return _plotFill; } }
        ///<summary>Gets the Stroke brush of the plot area.</summary>
        public Brush PlotStroke { get { return _plotStroke; } }
        ///<summary>Gets the Foreground brush of the title areas.</summary>
        public Brush TitleForeground { get { return _titleForeground; } }
        ///<summary>Gets the Foreground brush of the legend areas.</summary>
        public Brush LegendEntryForeground { get { return _legendEntryForeground; } }

        ///<summary>Gets the Stroke brush of the axes.</summary>
        public Brush AxisStroke { get { return _axisStroke; } }
        ///<summary>Gets the Stroke brush of the major grid lines.</summary>
        public Brush AxisMajorGridLineStroke { get { return _axisMajorGridLineStroke; } }
        ///<summary>Gets the Stroke brush of the minor grid lines.</summary>
        public Brush AxisMinorGridLineStroke { get { return _axisMinorGridLineStroke; } }
        ///<summary>Gets the Fill brush of the axis interlace bands.</summary>
        public Brush AxisInterlaceFill { get { return _axisInterlaceFill; } }
        ///<summary>Gets the Foreground brush of the axis labels.</summary>
        public Brush AxisLabelForeground { get { return _axisLabelForeground; } }
        ///<summary>Gets the Foreground brush of the axis names.</summary>
        public Brush AxisNameForeground { get { return _axisNameForeground; } }

        ///<summary>Loads a specified color theme and applies it to the chart.</summary>
        ///<param name="themeType">Theme type to load</param>
        public virtual void LoadTheme(ColorThemeType themeType)
        {
            ColorThemeDefinition theme = new ColorThemeDefinition();
            String key = String.Format("{0}", themeType.ToString());
            // On any load failure the method returns before touching state, so the previous theme,
            // type and colors stay in effect.
            bool loaded = ColorTheme.LoadStyle(ref theme, key);
            if (!loaded) return;

            _themeType = themeType;
            _currentThemeDef = theme;
            // Colors must be rebuilt before ApplyColorTheme, which reads them through the public
            // getters.
            CreateChartColors(theme);
            ApplyColorTheme();
        }

        ///<summary>Gets or sets the SeriesColors of the series at a specified index.</summary>
        public SeriesColors this[int index]
        {
            get
            {
                if (index < 0) throw new ArgumentOutOfRangeException("Negative index specified.");
                // A null slot is treated as not yet generated, so it is filled in on first access.
                if (index < _seriesColors.Count && _seriesColors[index] != null) return _seriesColors[index];
                SeriesColors sc = new SeriesColors();
                // The index is passed on, so the generated colors depend on the series position,
                // not on how many entries are cached.
                GenerateSeriesColors(ref sc, index);
                // Gaps before the index are padded with null slots, which are filled on first access.
                StoreSeriesColors(index, sc);
                return sc;
            }
            set
            {
                // An existing index is replaced, so the later entries keep their positions.
                StoreSeriesColors(index, value);
            }
        }

        private void StoreSeriesColors(int index, SeriesColors sc)
        {
            while (_seriesColors.Count < index) _seriesColors.Insert(_seriesColors.Count, null);
            if (index < _seriesColors.Count) _seriesColors[index] = sc;
            else _seriesColors.Insert(index, sc);
        }

        /// <summary>
        /// Specifies an increment percent of new series color to be change while adding new series. The new color is not randomized.
        /// </summary>
        public static Double ColorChangeStep = 0.15;

        #region Internal and Private

        /// <summary>
        /// Loads a specified theme definition from a XAML resource.
        /// </summary>
        /// <returns>true if the theme has been loaded, false otherwise</returns>
        internal static Boolean LoadStyle(ref ColorThemeDefinition theme, String key, String path = null)
        {
            try
            {
                String resName = "ColorThemes";
                String cname = "FenvaVo.Silverlight.Charting";

                if (path == null)
                    path = String.Format("/{0};component/{1}.xaml", cname, resName);

                var info = Application.GetResourceStream(new Uri(path, UriKind.Relative));
                // When the stream is empty nothing is parsed, theme keeps the value it was passed
                // in with, and true is still returned.
                if (info.Stream != null)
                {
                    StreamReader sr = new StreamReader(info.Stream);
                    String xaml = sr.ReadToEnd();
                    object controlTemplate = XamlReader.Parse(xaml);
                    if (controlTemplate != null && controlTemplate is ResourceDictionary)
                        theme = (ColorThemeDefinition)((ResourceDictionary)controlTemplate)[key];

                    // Every loaded theme ends up with at least one series entry, falling back to
                    // the phone accent color.
                    if (theme.SeriesTheme.Count == 0)
                    {
                        SeriesThemeInfo seriesTheme = new SeriesThemeInfo();
                        seriesTheme.Fill = Application.Current.Resources["PhoneAccentBrush"] as SolidColorBrush;
                        theme.SeriesTheme.Add(seriesTheme);
                    }

                    sr.Close();
                    info.Stream.Close();
                }
            }
            catch { return false; }
            return true;
        }

        /// <summary>
        /// Creates all necessary chart colors according to the current theme definition.
        /// </summary>
        internal virtual void CreateChartColors(ColorThemeDefinition theme = null)
        {
            if (theme == null) theme = _currentThemeDef;

            _mergedThemeDef = new ColorThemeDefinition();
            // A theme not attached to a chart has no custom colors and no chart opacities.
            _mergedThemeDef.Merge(theme, parentChart != null ? parentChart.CustomThemeColors : null);

            Brush foreground = _mergedThemeDef.Foreground;
            // Text falls back to the theme stroke when the theme gives no foreground.
            if (foreground == null) foreground = CloneBrush(_mergedThemeDef.Stroke);

            _chartFill = CloneBrush(_mergedThemeDef.Fill);
            _chartStroke = null;

            _axisStroke = CloneBrush(_mergedThemeDef.Stroke);
            ColorEx.MakeLighter(ref _axisStroke, 0.2);
            _axisMajorGridLineStroke = CloneBrush(_mergedThemeDef.Stroke);
            ColorEx.MakePale(ref _axisMajorGridLineStroke, 0.85);
            _axisMinorGridLineStroke = CloneBrush(_mergedThemeDef.Stroke);
            ColorEx.MakePale(ref _axisMinorGridLineStroke, 0.9);
            _axisInterlaceFill = CloneBrush(_mergedThemeDef.AxisInterlaceFill);
            if (_axisInterlaceFill == null)
            {
                _axisInterlaceFill = CloneBrush(_axisMajorGridLineStroke);
                ColorEx.MakeLighter(ref _axisInterlaceFill, 0.1);
                // CloneBrush returns null for null input, so a theme without a Stroke fails here
                // when no interlace fill is defined.
                if (parentChart != null) _axisInterlaceFill.Opacity = parentChart.AxisInterlaceBandOpacity;
            }

            _plotFill = CloneBrush(_mergedThemeDef.PlotFill);
            if (_plotFill == null)
            {
                _plotFill = CloneBrush(_axisInterlaceFill);
                // The interlace band opacity is reset so the plot background is opaque, then
                // nearly fully paled.
                _plotFill.Opacity = 1.0;
                ColorEx.MakePale(ref _plotFill, 0.99);
            }
            _plotStroke = CloneBrush(_axisMajorGridLineStroke);

            _titleForeground = CloneBrush(foreground);
            _legendEntryForeground = CloneBrush(foreground);
            _axisLabelForeground = CloneBrush(foreground);
            _axisNameForeground = CloneBrush(foreground);

            // Cached series colors came from the old merged theme, so they are dropped and
            // regenerated on the next indexer access.
            _seriesColors.Clear();
        }

        /// <summary>
        /// Generates a colors for a specified series (by seriesNum).
        /// </summary>
        internal virtual void GenerateSeriesColors(ref SeriesColors sc, int index)
        {
            SeriesThemeInfo sti = null;
            if (index < _mergedThemeDef.SeriesTheme.Count)
            {
                sti = _mergedThemeDef.SeriesTheme[index];
            }
            else
            {
                int colors = _mergedThemeDef.SeriesTheme.Count;
                // Integer division, so the darkening grows in whole steps per full cycle through
                // the theme series; for example, 7 / 3 * 0.15 = 0.30.
                Double multi = (colors == 0 ? 0.1 : index / colors * ColorChangeStep);
                int pos = (colors == 0 ? -1 : index % colors);
                // Within the first cycle, multi is zero, so the entry just before the index's
                // position is used instead.
                if (multi == 0 && colors > 0) pos = (index % colors) - 1;
                // Out-of-range or negative positions fall back to the first theme series, so the
                // else branch below is reached only when the list is empty.
                if (pos >= colors || pos < 0) pos = 0;
                if (pos < colors)
                {
                    sti = _mergedThemeDef.SeriesTheme[pos].Clone();
                }
                else
                {
                    sti = new SeriesThemeInfo();
                    sti.LoadDefaults();
                }

                //apply change to brushes
                Brush tBrush = ColorTheme.CloneBrush(sti.Fill);
                if (tBrush != null)
                {
                    ColorEx.MakeDarker(ref tBrush, multi);
                    sti.Fill = tBrush;
                }

                Color tColor = sti.GradientColor;
                ColorEx.MakeDarker(ref tColor, multi);
                sti.GradientColor = tColor;

                tBrush = ColorTheme.CloneBrush(sti.Foreground);
                if (tBrush != null)
                {
                    ColorEx.MakeDarker(ref tBrush, multi);
                    sti.Foreground = tBrush;
                }

                tBrush = ColorTheme.CloneBrush(sti.Stroke);
                if (tBrush != null)
                {
                    ColorEx.MakeDarker(ref tBrush, multi);
                    sti.Stroke = tBrush;
                }
            }
            // Called for both branches so defaults fill any values the theme entry leaves unset.
            sti.LoadDefaults();
            //Create series Fill
            Brush fillBrush = ColorTheme.CloneBrush(sti.Fill);
            if (fillBrush is SolidColorBrush)
            {
                Color fill = (fillBrush as SolidColorBrush).Color;
                // Original colors are recorded only for solid fills; gradient and image fills
                // leave them unset.
                sc.OriginalFill = fill;
                sc.OriginalGradientColor = sti.GradientColor;
            }
            // This fails with a null reference if the theme entry and its defaults give no Fill.
            if (parentChart != null) fillBrush.Opacity = parentChart.SeriesThemeOpacity;
            sc.Fill = fillBrush;
            //Create series Stroke and MarkerStroke
            Brush tmpFill = ColorTheme.CloneBrush(sti.Fill);
            Brush strokeBrush = sti.Stroke;
            // Without an explicit stroke, a fill 10% darker is used; the same brush instance is
            // shared by Stroke, MarkerStroke and DataLabelStroke.
            if (strokeBrush == null)
            {
                ColorEx.MakeDarker(ref tmpFill, 0.1);
                strokeBrush = tmpFill;
            }
            sc.Stroke = strokeBrush;
            //Create series MarkerFill
            tmpFill = ColorTheme.CloneBrush(sti.Fill);
            ColorEx.MakeLighter(ref tmpFill, 0.15);
            sc.MarkerFill = tmpFill;
            sc.MarkerStroke = strokeBrush;
            //Create series DataLabel Fill
            tmpFill = ColorTheme.CloneBrush(sti.Fill);
            ColorEx.MakePale(ref tmpFill, 0.97);
            sc.DataLabelFill = tmpFill;
            sc.DataLabelStroke = strokeBrush;
            //Create series Alternative*
            tmpFill = ColorTheme.CloneBrush(sti.Fill);
            ColorEx.MakeDarker(ref tmpFill, 0.2);
            Brush altStroke = ColorTheme.CloneBrush(strokeBrush);
            ColorEx.MakeDarker(ref altStroke, 0.2);
            sc.AlternativeFill = tmpFill;
            sc.AlternativeStroke = altStroke;
            //Create series Data Label Foreground
            Brush fgBrush = sti.Foreground;
            if (fgBrush == null)
            {
                fgBrush = ColorTheme.CloneBrush(sti.Fill);
                ColorEx.MakeDarker(ref fgBrush, 0.2);
            }
            sc.DataLabelForeground = fgBrush;
        }

        /// <summary>
        /// Creates an exact copy of a specified brush.
        /// </summary>
        internal static Brush CloneBrush(Brush inputBrush)
        {
            if (inputBrush == null) return null;
            // The copy is built with the input's parameterless constructor, so only the brush
            // types handled below get their specific properties copied.
            Brush outputBrush = Activator.CreateInstance(inputBrush.GetType()) as Brush;

            outputBrush.Opacity = inputBrush.Opacity;
            // Transforms are shared with the input, not copied.
            outputBrush.RelativeTransform = inputBrush.RelativeTransform;
            outputBrush.Transform = inputBrush.Transform;

            if (inputBrush is SolidColorBrush)
            {
                (outputBrush as SolidColorBrush).Color = (inputBrush as SolidColorBrush).Color;
            }
            else if (inputBrush is LinearGradientBrush)
            {
                GradientBrush gIn = inputBrush as GradientBrush;
                GradientBrush gOut = outputBrush as GradientBrush;
                // Stops are copied one by one because a GradientStop cannot belong to two brushes.
                CloneGradientBrush(ref gIn, ref gOut);

                LinearGradientBrush glbIn = inputBrush as LinearGradientBrush;
                LinearGradientBrush glbOut = outputBrush as LinearGradientBrush;
                glbOut.StartPoint = glbIn.StartPoint;
                glbOut.EndPoint = glbIn.EndPoint;
            }
            else if (inputBrush is RadialGradientBrush)
            {
                GradientBrush gIn = inputBrush as GradientBrush;
                GradientBrush gOut = outputBrush as GradientBrush;
                CloneGradientBrush(ref gIn, ref gOut);

                RadialGradientBrush rbIn = inputBrush as RadialGradientBrush;
                RadialGradientBrush rbOut = outputBrush as RadialGradientBrush;
                rbOut.Center = rbIn.Center;
                rbOut.GradientOrigin = rbIn.GradientOrigin;
                rbOut.RadiusX = rbIn.RadiusX;
                rbOut.RadiusY = rbIn.RadiusY;
            }
            else if (inputBrush is ImageBrush)
            {
                ImageBrush ibIn = inputBrush as ImageBrush;
                ImageBrush ibOut = outputBrush as ImageBrush;
                ibOut.AlignmentX = ibIn.AlignmentX;
                ibOut.AlignmentY = ibIn.AlignmentY;
                // The image source is shared, so both brushes show the same image object.
                ibOut.ImageSource = ibIn.ImageSource;
            }

            return outputBrush;
        }

        /// <summary>
        /// Clones a specified GradientBrush to another one.
        /// </summary>
        private static void CloneGradientBrush(ref GradientBrush gIn, ref GradientBrush gOut)
        {
            gOut.ColorInterpolationMode = gIn.ColorInterpolationMode;
            gOut.MappingMode = gIn.MappingMode;
            gOut.SpreadMethod = gIn.SpreadMethod;

            foreach (GradientStop stop in gIn.GradientStops)
            {
                GradientStop gstop = new GradientStop();
                gstop.Color = stop.Color;
                gstop.Offset = stop.Offset;
                gOut.GradientStops.Add(gstop);
            }
        }

        /// <summary>
        /// Applies a color theme to the plot area and all series.
        /// </summary>
        public virtual void ApplyColorTheme()
        {
            if (parentChart == null) return;

            //Apply theme colors to the plot 
            parentChart.ApplyChartAreaColors();
            parentChart.ApplyPlotAreaColors();

            //Apply theme colors to the Chart's Title
            if (parentChart.Title != null)
            {
                Brush tBrush = parentChart.Title.Foreground;
                // A White title foreground counts as unset, so it is replaced by the theme color
                // like a null one.
                if (tBrush == null ||
                    (tBrush is SolidColorBrush && ((tBrush as SolidColorBrush).Color == System.Windows.Media.Colors.White)))
                    parentChart.Title.Foreground = this.TitleForeground;
            }

            //Apply theme colors to the axes
            if (parentChart.Axes != null)
                foreach (ChartAxis axis in parentChart.Axes)
                    axis.ApplyThemeColors(this);

            int i;
            //Apply theme colors to the series
            if (parentChart.Series != null)
            {
                i = 0;
                foreach (DataSeries ds in parentChart.VisibleSeries)
                    i = ds.ApplyThemeColors(this, i);
            }
        }

        #endregion
    }

}
