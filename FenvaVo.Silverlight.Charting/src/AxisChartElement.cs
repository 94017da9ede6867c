using System.Windows;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Controls;

namespace FenvaVo.Silverlight.Charting
{
	/// <summary>
	/// The visual element class, represents a axis. i.e. the gridlines, the interlaces, labels, and axis itself.
	/// </summary>
	public class AxisChartElement : BaseChartElement
	{
        #region Dependency Properties
        /// <summary>
        /// Used for implementing MajorGridlineStroke property, the major gridline stroke of the axis.
        /// </summary>
        public static readonly DependencyProperty MajorGridlineStrokeProperty;
        /// <summary>
        /// Used for implementing MajorGridlineStrokeThickness property, the major gridline stroke thickness of the axis.
        /// </summary>
        public static readonly DependencyProperty MajorGridlineStrokeThicknessProperty;
        /// <summary>
        /// Used for implementing InterlaceBandFill property, the interlace band fill of the axis.
        /// </summary>
        public static readonly DependencyProperty InterlaceBandFillProperty;

        /// <summary>
        /// Used for implementing AxisNameFontFamily property, the font family of the axis name of the axis.
        /// </summary>
        public static readonly DependencyProperty AxisNameFontFamilyProperty;
        /// <summary>
        /// Used for implementing AxisNameFontSize property, the font size of the axis name of the axis.
        /// </summary>
        public static readonly DependencyProperty AxisNameFontSizeProperty;
        /// <summary>
        /// Used for implementing AxisNameFontStretch property, the font stretch of the axis name of the axis.
        /// </summary>
        public static readonly DependencyProperty AxisNameFontStretchProperty;
        /// <summary>
        /// Used for implementing AxisNameFontStyle property, the font style of the axis name of the axis.
        /// </summary>
        public static readonly DependencyProperty AxisNameFontStyleProperty;
        /// <summary>
        /// Used for implementing AxisNameFontWeight property, the font weight of the axis name of the axis.
        /// </summary>
        public static readonly DependencyProperty AxisNameFontWeightProperty;
        /// <summary>
        /// Used for implementing AxisNameForeground property, the foreground of the axis name of the axis.
        /// </summary>
        public static readonly DependencyProperty AxisNameForegroundProperty;

        /// <summary>
        /// Used for implementing AxisLabelFontFamily property, the font family of the axis label of the axis.
        /// </summary>
        public static readonly DependencyProperty AxisLabelFontFamilyProperty;
        /// <summary>
        /// Used for implementing AxisLabelFontSize property, the font size of the axis label of the axis.
        /// </summary>
        public static readonly DependencyProperty AxisLabelFontSizeProperty;
        /// <summary>
        /// Used for implementing AxisLabelFontStretch property, the font stretch of the axis label of the axis.
        /// </summary>
        public static readonly DependencyProperty AxisLabelFontStretchProperty;
        /// <summary>
        /// Used for implementing AxisLabelFontStyle property, the font style of the axis label of the axis.
        /// </summary>
        public static readonly DependencyProperty AxisLabelFontStyleProperty;
        /// <summary>
        /// Used for implementing AxisLabelFontWeight property, the font weight of the axis label of the axis.
        /// </summary>
        public static readonly DependencyProperty AxisLabelFontWeightProperty;
        /// <summary>
        /// Used for implementing AxisLabelForeground property, the foreground of the axis label of the axis.
        /// </summary>
        public static readonly DependencyProperty AxisLabelForegroundProperty;
        #endregion
        /// <summary>
        /// Reads the phone theme resources once, when the type is first used, so the defaults
        /// follow the theme active at that moment and do not change if the theme changes later.
        /// </summary>
        static AxisChartElement()
        {
            // A missing foreground resource leaves this null; it is read here but not used in any
            // default below.
            Brush foreground = Application.Current.Resources["PhoneForegroundBrush"] as Brush;
            FontFamily fontFamily = Application.Current.Resources["PhoneFontFamilyNormal"] as FontFamily;
            double fontSize;
            // Any failure to read the size (missing key or a value that is not a double) falls
            // back to 16.
            try
            {
                fontSize = (double)Application.Current.Resources["PhoneFontSizeSmall"];
            }
            catch
            {
                fontSize = 16;
            }
            // An empty family name counts as missing, so the fallback font is used.
            if (fontFamily == null || fontFamily.Source == "")
            {
                fontFamily = new FontFamily("Segoe WP");
            }
            // The gridline and interlace brushes default to null, so nothing is drawn for them
            // until a brush is set.
            MajorGridlineStrokeProperty = DependencyProperty.Register("MajorGridlineStroke", typeof(Brush), typeof(AxisChartElement), new PropertyMetadata(null, OnVisualChanged));
            MajorGridlineStrokeThicknessProperty = DependencyProperty.Register("MajorGridlineStrokeThickness", typeof(double), typeof(AxisChartElement), new PropertyMetadata(1.0, OnLayoutChanged));
            InterlaceBandFillProperty = DependencyProperty.Register("InterlaceBandFill", typeof(Brush), typeof(AxisChartElement), new PropertyMetadata(null, OnVisualChanged));

            // Axis names and axis labels start from the same theme font family and size but can be
            // changed independently.
            AxisNameFontFamilyProperty = DependencyProperty.Register("AxisNameFontFamily", typeof(FontFamily), typeof(AxisChartElement), new PropertyMetadata(fontFamily, OnLayoutChanged));
            AxisNameFontSizeProperty = DependencyProperty.Register("AxisNameFontSize", typeof(double), typeof(AxisChartElement), new PropertyMetadata(fontSize, OnLayoutChanged));
            // Stretch, style and weight pass no default value, so they take the default of their
            // value type.
            AxisNameFontStretchProperty = DependencyProperty.Register("AxisNameFontStretch", typeof(FontStretch), typeof(AxisChartElement), new PropertyMetadata(OnLayoutChanged));
            AxisNameFontStyleProperty = DependencyProperty.Register("AxisNameFontStyle", typeof(FontStyle), typeof(AxisChartElement), new PropertyMetadata(OnLayoutChanged));
            AxisNameFontWeightProperty = DependencyProperty.Register("AxisNameFontWeight", typeof(FontWeight), typeof(AxisChartElement), new PropertyMetadata(OnLayoutChanged));
            AxisNameForegroundProperty = DependencyProperty.Register("AxisNameForeground", typeof(Brush), typeof(AxisChartElement), new PropertyMetadata(null, OnVisualChanged));

            AxisLabelFontFamilyProperty = DependencyProperty.Register("AxisLabelFontFamily", typeof(FontFamily), typeof(AxisChartElement), new PropertyMetadata(fontFamily, OnLayoutChanged));
            AxisLabelFontSizeProperty = DependencyProperty.Register("AxisLabelFontSize", typeof(double), typeof(AxisChartElement), new PropertyMetadata(fontSize, OnLayoutChanged));
            AxisLabelFontStretchProperty = DependencyProperty.Register("AxisLabelFontStretch", typeof(FontStretch), typeof(AxisChartElement), new PropertyMetadata(OnLayoutChanged));
            AxisLabelFontStyleProperty = DependencyProperty.Register("AxisLabelFontStyle", typeof(FontStyle), typeof(AxisChartElement), new PropertyMetadata(OnLayoutChanged));
            AxisLabelFontWeightProperty = DependencyProperty.Register("AxisLabelFontWeight", typeof(FontWeight), typeof(AxisChartElement), new PropertyMetadata(OnLayoutChanged));
            AxisLabelForegroundProperty = DependencyProperty.Register("AxisLabelForeground", typeof(Brush), typeof(AxisChartElement), new PropertyMetadata(null, OnVisualChanged));
        }

        /// <summary>
        /// Unlike the base class callbacks, these only raise the change and do not call
        /// ApplyProperties, since the axis settings are read when the axis is drawn rather than
        /// pushed onto a shape.
        /// </summary>
        private static void OnVisualChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// The cast assumes the owner is an AxisChartElement; otherwise ie is null and the next
			// line throws.
			AxisChartElement ie = d as AxisChartElement;
			ie.OnChartElementPropertyChanged(ie, PropertyChangedEffectType.Appearance);
		}

		private static void OnLayoutChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AxisChartElement ie = d as AxisChartElement;
			ie.OnChartElementPropertyChanged(ie, PropertyChangedEffectType.Layout);
		}


        /// <summary>
        /// Gets or sets the major gridline stroke of the axis.
        /// </summary>
        [Category("Visual Settings")]
        public Brush MajorGridlineStroke
		{
			get { return (Brush)GetValue(MajorGridlineStrokeProperty); }
			set { SetValue(MajorGridlineStrokeProperty, value); }
		}

        /// <summary>
        /// Gets or sets the interlace band fill of the axis.
        /// </summary>
        [Category("Visual Settings")]
        public Brush InterlaceBandFill
		{
			get { return (Brush)GetValue(InterlaceBandFillProperty); }
			set { SetValue(InterlaceBandFillProperty, value); }
		}

        /// <summary>
        /// Gets or sets the major gridline stroke thickness of the axis.
        /// </summary>
        [Category("Visual Settings")]
        public double MajorGridlineStrokeThickness
		{
			get { return (double)GetValue(MajorGridlineStrokeThicknessProperty); }
			set { SetValue(MajorGridlineStrokeThicknessProperty, value); }
		}

        /// <summary>
        /// Gets or sets the font family of the axis name of the axis.
        /// </summary>
        [Category("Axis Name Text")]
        public FontFamily AxisNameFontFamily
		{
			get { return (FontFamily)GetValue(AxisNameFontFamilyProperty); }
			set { SetValue(AxisNameFontFamilyProperty, value); }
		}

        /// <summary>
        /// Gets or sets the font size of the axis name of the axis.
        /// </summary>
        [Category("Axis Name Text")]
        public double AxisNameFontSize
		{
			get { return (double)GetValue(AxisNameFontSizeProperty); }
			set { SetValue(AxisNameFontSizeProperty, value); }
		}

        /// <summary>
        /// Gets or sets the font stretch of the axis name of the axis.
        /// </summary>
        [Category("Axis Name Text")]
        public FontStretch AxisNameFontStretch
		{
			get { return (FontStretch)GetValue(AxisNameFontStretchProperty); }
			set { SetValue(AxisNameFontStretchProperty, value); }
		}

        /// <summary>
        /// Gets or sets the font style of the axis name of the axis.
        /// </summary>
        [Category("Axis Name Text")]
        public FontStyle AxisNameFontStyle
		{
			get { return (FontStyle)GetValue(AxisNameFontStyleProperty); }
			set { SetValue(AxisNameFontStyleProperty, value); }
		}

        /// <summary>
        /// Gets or sets the font weight of the axis name of the axis.
        /// </summary>
        [Category("Axis Name Text")]
        public FontWeight AxisNameFontWeight
		{
			get { return (FontWeight)GetValue(AxisNameFontWeightProperty); }
			set { SetValue(AxisNameFontWeightProperty, value); }
		}

        /// <summary>
        /// Gets or sets the foreground of the axis name of the axis.
        /// </summary>
        [Category("Axis Name Text")]
        public Brush AxisNameForeground
		{
			get { return (Brush)GetValue(AxisNameForegroundProperty); }
			set { SetValue(AxisNameForegroundProperty, value); }
		}

        /// <summary>
        /// Gets or sets the font family of the axis label of the axis.
        /// </summary>
        [Category("Axis Label Text")]
        public FontFamily AxisLabelFontFamily
		{
			get { return (FontFamily)GetValue(AxisLabelFontFamilyProperty); }
			set { SetValue(AxisLabelFontFamilyProperty, value); }
		}

        /// <summary>
        /// Gets or sets the font size of the axis label of the axis.
        /// </summary>
        [Category("Axis Label Text")]
        public double AxisLabelFontSize
		{
			get { return (double)GetValue(AxisLabelFontSizeProperty); }
			set { SetValue(AxisLabelFontSizeProperty, value); }
		}

        /// <summary>
        /// Gets or sets the font stretch of the axis label of the axis.
        /// </summary>
        [Category("Axis Label Text")]
        public FontStretch AxisLabelFontStretch
		{
			get { return (FontStretch)GetValue(AxisLabelFontStretchProperty); }
			set { SetValue(AxisLabelFontStretchProperty, value); }
		}

        /// <summary>
        /// Gets or sets the font style of the axis label of the axis.
        /// </summary>
        [Category("Axis Label Text")]
        public FontStyle AxisLabelFontStyle
		{
			get { return (FontStyle)GetValue(AxisLabelFontStyleProperty); }
			set { SetValue(AxisLabelFontStyleProperty, value); }
		}

        /// <summary>
        /// Gets or sets the font weight of the axis label of the axis.
        /// </summary>
        [Category("Axis Label Text")]
        public FontWeight AxisLabelFontWeight
		{
			get { return (FontWeight)GetValue(AxisLabelFontWeightProperty); }
			set { SetValue(AxisLabelFontWeightProperty, value); }
		}

        /// <summary>
        /// Gets or sets the foreground of the axis label of the axis.
        /// </summary>
        [Category("Axis Label Text")]
        public Brush AxisLabelForeground
		{
			get { return (Brush)GetValue(AxisLabelForegroundProperty); }
			set { SetValue(AxisLabelForegroundProperty, value); }
		}

		/// <summary>
		/// Copies family, size, style, weight and stretch onto the text block, but not the
		/// foreground. Any other TextBlockType leaves tb unchanged. The ref is not needed, since
		/// only the object's members are set.
		/// </summary>
		public void ApplyFontToTextBlock(ref TextBlock tb, TextBlockType type)
		{
			if (type == TextBlockType.AxisLabel)
			{
				tb.FontFamily = this.AxisLabelFontFamily;
				tb.FontSize = this.AxisLabelFontSize;
				tb.FontStyle = this.AxisLabelFontStyle;
				tb.FontWeight = this.AxisLabelFontWeight;
				tb.FontStretch = this.AxisLabelFontStretch;
			}
			else if (type == TextBlockType.AxisName)
			{
				tb.FontFamily = this.AxisNameFontFamily;
				tb.FontSize = this.AxisNameFontSize;
				tb.FontStyle = this.AxisNameFontStyle;
				tb.FontWeight = this.AxisNameFontWeight;
				tb.FontStretch = this.AxisNameFontStretch;
			}
			
		}
	}
}
