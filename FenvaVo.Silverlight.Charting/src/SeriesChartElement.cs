using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    /// The visual settings of a series or a data point: shape, marker, data label, label connector and legend entry.
    /// A data point setting left unset (null, NaN, or the default size) falls back to the one of its series.
    /// Brush changes report an Appearance change, all others a Layout change.
    /// </summary>
    public class SeriesChartElement : BaseChartElement
    {
        /// <summary>
        /// Default data label font size and family; a data point keeping them follows its series.
        /// </summary>
        public const double DATA_LABEL_FONT_SIZE = 14;
        /// <summary>
        /// Default of DataLabelFontFamily and LegendLabelFontFamily. This one instance is shared by
        /// every element.
        /// </summary>
        public static readonly FontFamily DEFAULT_FONT_FAMILY = new FontFamily("Segoe WP");

        /// <summary>
        /// A true last argument makes a change report Appearance; false reports Layout.
        /// </summary>
        public static readonly DependencyProperty AlternativeFillProperty = Register("AlternativeFill", typeof(Brush), null, true);
        public static readonly DependencyProperty AlternativeStrokeProperty = Register("AlternativeStroke", typeof(Brush), null, true);
        public static readonly DependencyProperty MarkerFillProperty = Register("MarkerFill", typeof(Brush), null, true);
        public static readonly DependencyProperty MarkerStrokeProperty = Register("MarkerStroke", typeof(Brush), null, true);
        /// <summary>
        /// The default must be a double literal such as 1.0, not 1. A dependency property default
        /// has to match the registered type exactly, and a boxed int would fail.
        /// </summary>
        public static readonly DependencyProperty MarkerStrokeThicknessProperty = Register("MarkerStrokeThickness", typeof(double), 1.0, false);
        public static readonly DependencyProperty MarkerTemplateProperty = Register("MarkerTemplate", typeof(DataTemplate), null, false);
        /// <summary>
        /// This bool is registered with the Appearance callback, so changing it reports Appearance
        /// like the brushes do.
        /// </summary>
        public static readonly DependencyProperty MarkerOverrideTemplateSettingsProperty = Register("MarkerOverrideTemplateSettings", typeof(bool), false, true);
        public static readonly DependencyProperty DataLabelFillProperty = Register("DataLabelFill", typeof(Brush), null, true);
        public static readonly DependencyProperty DataLabelStrokeProperty = Register("DataLabelStroke", typeof(Brush), null, true);
        public static readonly DependencyProperty DataLabelForegroundProperty = Register("DataLabelForeground", typeof(Brush), null, true);
        /// <summary>
        /// Null until set. The change reports Layout, because the formatted text can change the
        /// label's size.
        /// </summary>
        public static readonly DependencyProperty DataLabelFormatProperty = Register("DataLabelFormat", typeof(string), null, false);
        public static readonly DependencyProperty DataLabelTemplateProperty = Register("DataLabelTemplate", typeof(DataTemplate), null, false);
        public static readonly DependencyProperty DataLabelFontFamilyProperty = Register("DataLabelFontFamily", typeof(FontFamily), DEFAULT_FONT_FAMILY, false);
        /// <summary>
        /// Data label and legend label sizes both default to DATA_LABEL_FONT_SIZE, 14, so changing
        /// the constant moves both defaults.
        /// </summary>
        public static readonly DependencyProperty DataLabelFontSizeProperty = Register("DataLabelFontSize", typeof(double), DATA_LABEL_FONT_SIZE, false);
        /// <summary>
        /// FontStretch, FontStyle and FontWeight are structs. Each default is boxed once here and
        /// shared by all instances.
        /// </summary>
        public static readonly DependencyProperty DataLabelFontStretchProperty = Register("DataLabelFontStretch", typeof(FontStretch), FontStretches.Normal, false);
        public static readonly DependencyProperty DataLabelFontStyleProperty = Register("DataLabelFontStyle", typeof(FontStyle), FontStyles.Normal, false);
        public static readonly DependencyProperty DataLabelFontWeightProperty = Register("DataLabelFontWeight", typeof(FontWeight), FontWeights.Normal, false);
        public static readonly DependencyProperty DataLabelConnectorTemplateProperty = Register("DataLabelConnectorTemplate", typeof(DataTemplate), null, false);
        public static readonly DependencyProperty DataLabelConnectorStrokeThicknessProperty = Register("DataLabelConnectorStrokeThickness", typeof(double), 1.0, false);
        /// <summary>
        /// Null by default. Only a non-null value is a custom text.
        /// </summary>
        public static readonly DependencyProperty LegendLabelCustomTextProperty = Register("LegendLabelCustomText", typeof(string), null, false);
        public static readonly DependencyProperty LegendLabelFormatProperty = Register("LegendLabelFormat", typeof(string), null, false);
        public static readonly DependencyProperty LegendLabelForegroundProperty = Register("LegendLabelForeground", typeof(Brush), null, true);
        public static readonly DependencyProperty LegendLabelDataTemplateProperty = Register("LegendLabelDataTemplate", typeof(DataTemplate), null, false);
        public static readonly DependencyProperty LegendItemDataTemplateProperty = Register("LegendItemDataTemplate", typeof(DataTemplate), null, false);
        public static readonly DependencyProperty LegendLabelFontFamilyProperty = Register("LegendLabelFontFamily", typeof(FontFamily), DEFAULT_FONT_FAMILY, false);
        public static readonly DependencyProperty LegendLabelFontSizeProperty = Register("LegendLabelFontSize", typeof(double), DATA_LABEL_FONT_SIZE, false);
        public static readonly DependencyProperty LegendLabelFontStretchProperty = Register("LegendLabelFontStretch", typeof(FontStretch), FontStretches.Normal, false);
        public static readonly DependencyProperty LegendLabelFontStyleProperty = Register("LegendLabelFontStyle", typeof(FontStyle), FontStyles.Normal, false);
        public static readonly DependencyProperty LegendLabelFontWeightProperty = Register("LegendLabelFontWeight", typeof(FontWeight), FontWeights.Normal, false);

        /// <summary>
        /// Registers a property owned by SeriesChartElement. The callback runs only when the
        /// effective value changes, not when the same value is set again.
        /// </summary>
        private static DependencyProperty Register(string name, Type type, object defaultValue, bool isAppearance)
        {
            // The explicit delegate gives the conditional a type. Two bare method groups would
            // have none and would not compile.
            return DependencyProperty.Register(name, type, typeof(SeriesChartElement),
                new PropertyMetadata(defaultValue, isAppearance ? new PropertyChangedCallback(OnVisualChanged) : OnLayoutChanged));
        }

        /// <summary>
        /// Passes the element itself as the changed element, so a data point reports its own change
        /// rather than its series'.
        /// </summary>
        private static void OnVisualChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast cannot fail, because every property is registered with SeriesChartElement
            // as owner.
            SeriesChartElement element = (SeriesChartElement)d;
            element.OnChartElementPropertyChanged(element, PropertyChangedEffectType.Appearance);
        }

        private static void OnLayoutChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SeriesChartElement element = (SeriesChartElement)d;
            element.OnChartElementPropertyChanged(element, PropertyChangedEffectType.Layout);
        }

        /// <summary>Fill of falling stock data points (close below open).</summary>
        [Category("Visual Settings")]
        public Brush AlternativeFill { get { return (Brush)GetValue(AlternativeFillProperty); } set { SetValue(AlternativeFillProperty, value); } }

        /// <summary>Stroke of falling stock data points (close below open).</summary>
        [Category("Visual Settings")]
        public Brush AlternativeStroke { get { return (Brush)GetValue(AlternativeStrokeProperty); } set { SetValue(AlternativeStrokeProperty, value); } }

        [Category("Marker Settings")]
        public Brush MarkerFill { get { return (Brush)GetValue(MarkerFillProperty); } set { SetValue(MarkerFillProperty, value); } }

        [Category("Marker Settings")]
        public Brush MarkerStroke { get { return (Brush)GetValue(MarkerStrokeProperty); } set { SetValue(MarkerStrokeProperty, value); } }

        [Category("Marker Settings")]
        public double MarkerStrokeThickness { get { return (double)GetValue(MarkerStrokeThicknessProperty); } set { SetValue(MarkerStrokeThicknessProperty, value); } }

        /// <summary>Template of the marker, used instead of the MarkerType shape; its shape is named PART_ElementShape.</summary>
        [Category("Marker Settings")]
        public DataTemplate MarkerTemplate { get { return (DataTemplate)GetValue(MarkerTemplateProperty); } set { SetValue(MarkerTemplateProperty, value); } }

        /// <summary>Whether the theme colours are applied to a templated marker too.</summary>
        [Category("Marker Settings")]
        public bool MarkerOverrideTemplateSettings { get { return (bool)GetValue(MarkerOverrideTemplateSettingsProperty); } set { SetValue(MarkerOverrideTemplateSettingsProperty, value); } }

        [Category("Data Label Settings")]
        public Brush DataLabelFill { get { return (Brush)GetValue(DataLabelFillProperty); } set { SetValue(DataLabelFillProperty, value); } }

        [Category("Data Label Settings")]
        public Brush DataLabelStroke { get { return (Brush)GetValue(DataLabelStrokeProperty); } set { SetValue(DataLabelStrokeProperty, value); } }

        [Category("Data Label Settings")]
        public Brush DataLabelForeground { get { return (Brush)GetValue(DataLabelForegroundProperty); } set { SetValue(DataLabelForegroundProperty, value); } }

        /// <summary>.NET format string of the data label value.</summary>
        [Category("Data Label Settings")]
        public string DataLabelFormat { get { return (string)GetValue(DataLabelFormatProperty); } set { SetValue(DataLabelFormatProperty, value); } }

        [Category("Data Label Settings")]
        public DataTemplate DataLabelTemplate { get { return (DataTemplate)GetValue(DataLabelTemplateProperty); } set { SetValue(DataLabelTemplateProperty, value); } }

        [Category("Data Label Settings")]
        public FontFamily DataLabelFontFamily { get { return (FontFamily)GetValue(DataLabelFontFamilyProperty); } set { SetValue(DataLabelFontFamilyProperty, value); } }

        [Category("Data Label Settings")]
        public double DataLabelFontSize { get { return (double)GetValue(DataLabelFontSizeProperty); } set { SetValue(DataLabelFontSizeProperty, value); } }

        [Category("Data Label Settings")]
        public FontStretch DataLabelFontStretch { get { return (FontStretch)GetValue(DataLabelFontStretchProperty); } set { SetValue(DataLabelFontStretchProperty, value); } }

        [Category("Data Label Settings")]
        public FontStyle DataLabelFontStyle { get { return (FontStyle)GetValue(DataLabelFontStyleProperty); } set { SetValue(DataLabelFontStyleProperty, value); } }

        [Category("Data Label Settings")]
        public FontWeight DataLabelFontWeight { get { return (FontWeight)GetValue(DataLabelFontWeightProperty); } set { SetValue(DataLabelFontWeightProperty, value); } }

        [Category("Data Label Settings")]
        public DataTemplate DataLabelConnectorTemplate { get { return (DataTemplate)GetValue(DataLabelConnectorTemplateProperty); } set { SetValue(DataLabelConnectorTemplateProperty, value); } }

        [Category("Data Label Settings")]
        public double DataLabelConnectorStrokeThickness { get { return (double)GetValue(DataLabelConnectorStrokeThicknessProperty); } set { SetValue(DataLabelConnectorStrokeThicknessProperty, value); } }

        /// <summary>Legend text used instead of the generated one.</summary>
        [Category("Legend Settings")]
        public string LegendLabelCustomText { get { return (string)GetValue(LegendLabelCustomTextProperty); } set { SetValue(LegendLabelCustomTextProperty, value); } }

        /// <summary>.NET format string of a data point value in the legend.</summary>
        [Category("Legend Settings")]
        public string LegendLabelFormat { get { return (string)GetValue(LegendLabelFormatProperty); } set { SetValue(LegendLabelFormatProperty, value); } }

        [Category("Legend Settings")]
        public Brush LegendLabelForeground { get { return (Brush)GetValue(LegendLabelForegroundProperty); } set { SetValue(LegendLabelForegroundProperty, value); } }

        [Category("Legend Settings")]
        public DataTemplate LegendLabelDataTemplate { get { return (DataTemplate)GetValue(LegendLabelDataTemplateProperty); } set { SetValue(LegendLabelDataTemplateProperty, value); } }

        [Category("Legend Settings")]
        public DataTemplate LegendItemDataTemplate { get { return (DataTemplate)GetValue(LegendItemDataTemplateProperty); } set { SetValue(LegendItemDataTemplateProperty, value); } }

        [Category("Legend Settings")]
        public FontFamily LegendLabelFontFamily { get { return (FontFamily)GetValue(LegendLabelFontFamilyProperty); } set { SetValue(LegendLabelFontFamilyProperty, value); } }

        [Category("Legend Settings")]
        public double LegendLabelFontSize { get { return (double)GetValue(LegendLabelFontSizeProperty); } set { SetValue(LegendLabelFontSizeProperty, value); } }

        [Category("Legend Settings")]
        public FontStretch LegendLabelFontStretch { get { return (FontStretch)GetValue(LegendLabelFontStretchProperty); } set { SetValue(LegendLabelFontStretchProperty, value); } }

        [Category("Legend Settings")]
        public FontStyle LegendLabelFontStyle { get { return (FontStyle)GetValue(LegendLabelFontStyleProperty); } set { SetValue(LegendLabelFontStyleProperty, value); } }

        [Category("Legend Settings")]
        public FontWeight LegendLabelFontWeight { get { return (FontWeight)GetValue(LegendLabelFontWeightProperty); } set { SetValue(LegendLabelFontWeightProperty, value); } }

        /// <summary>
        /// Copies the legend label font onto the text block; other TextBlockType values leave it unchanged.
        /// </summary>
        public void ApplyFontToTextBlock(ref TextBlock tb, TextBlockType type)
        {
            // Only LegendLabel copies fonts; data label fonts are never applied here. ref only
            // makes callers pass a variable, because tb is never replaced.
            if (type == TextBlockType.LegendLabel)
            {
                // All five values are assigned even when they equal the defaults, which overwrites
                // any local values already on tb.
                tb.FontFamily = LegendLabelFontFamily;
                tb.FontSize = LegendLabelFontSize;
                tb.FontStyle = LegendLabelFontStyle;
                tb.FontWeight = LegendLabelFontWeight;
                tb.FontStretch = LegendLabelFontStretch;
            }
        }
    }
}
