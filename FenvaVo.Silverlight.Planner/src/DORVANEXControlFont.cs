/*
 * Holds the five font settings (family, size, stretch, style and weight) as dependency properties,
 * so they can be bound; each property-change callback calls NotifyPropertyChanged with the
 * property's name. CopyFrom reads the settings from a Control or a TextBlock, and CopyTo writes
 * them back to the same two kinds of element; other element types are not touched by CopyTo.
 * CreateFont is shorthand for building an instance and calling CopyFrom, as TimePickerPopup does,
 * and CalendarInternals.CreateTextBlock applies the values to the text blocks it builds. When the
 * source is null or of another kind, CopyFrom falls back to the phone theme's normal family and
 * size resources.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace FenvaVo.Silverlight.Planner
{
    class DORVANEXControlFont : DORVANEXDependencyObject
    {
        #region DepedencyProperty

        /// <summary>
        /// The default family is null; it is filled in only by CopyFrom or a caller.
        /// </summary>
        public static readonly DependencyProperty FontFamilyProperty =
            DependencyProperty.Register("FontFamily", typeof(FontFamily), typeof(DORVANEXControlFont),
            new PropertyMetadata(null, OnFontFamilyPropertyChanged));

        /// <summary>
        /// The callback is registered only on this type's property, so the as-cast yields the font
        /// whose value changed.
        /// </summary>
        private static void OnFontFamilyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as DORVANEXControlFont).NotifyPropertyChanged("FontFamily");
        }

        public FontFamily FontFamily
        {
            get { return (FontFamily)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }

        /// <summary>
        /// The default size is 0, so a font that was never filled in describes text of zero size.
        /// </summary>
        public static readonly DependencyProperty FontSizeProperty =
            DependencyProperty.Register("FontSize", typeof(double), typeof(DORVANEXControlFont),
            new PropertyMetadata((double)0, OnFontSizePropertyChanged));

        private static void OnFontSizePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as DORVANEXControlFont).NotifyPropertyChanged("FontSize");
        }

        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public static readonly DependencyProperty FontStretchProperty =
            DependencyProperty.Register("FontStretch", typeof(FontStretch), typeof(DORVANEXControlFont),
            new PropertyMetadata(FontStretches.Normal, OnFontStretchPropertyChanged));

        private static void OnFontStretchPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as DORVANEXControlFont).NotifyPropertyChanged("FontStretch");
        }

        public FontStretch FontStretch
        {
            get { return (FontStretch)GetValue(FontStretchProperty); }
            set { SetValue(FontStretchProperty, value); }
        }

        public static readonly DependencyProperty FontStyleProperty =
            DependencyProperty.Register("FontStyle", typeof(FontStyle), typeof(DORVANEXControlFont),
            new PropertyMetadata(FontStyles.Normal, OnFontStylePropertyChanged));

        private static void OnFontStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as DORVANEXControlFont).NotifyPropertyChanged("FontStyle");
        }

        public FontStyle FontStyle
        {
            get { return (FontStyle)GetValue(FontStyleProperty); }
            set { SetValue(FontStyleProperty, value); }
        }

        public static readonly DependencyProperty FontWeightProperty =
            DependencyProperty.Register("FontWeight", typeof(FontWeight), typeof(DORVANEXControlFont),
            new PropertyMetadata(FontWeights.Normal, OnFontWeightPropertyChanged));

        private static void OnFontWeightPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as DORVANEXControlFont).NotifyPropertyChanged("FontWeight");
        }

        public FontWeight FontWeight
        {
            get { return (FontWeight)GetValue(FontWeightProperty); }
            set { SetValue(FontWeightProperty, value); }
        }

        #endregion DepedencyProperty

        #region Constructors

        public DORVANEXControlFont()
        {
        }

        /// <summary>
        /// Creates a font and fills it from the element in a single call.
        /// </summary>
        public static DORVANEXControlFont CreateFont(FrameworkElement element)
        {
            DORVANEXControlFont font = new DORVANEXControlFont();

            font.CopyFrom(element);

            return font;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Control is checked before TextBlock, and the method returns after the first match, so
        /// the fallback below runs only for a null element or one of neither kind.
        /// </summary>
        public void CopyFrom(FrameworkElement element)
        {
            if (element != null)
            {
                Control control = element as Control;
                if (control != null)
                {
                    FontFamily = control.FontFamily;
                    FontSize = control.FontSize;
                    FontStretch = control.FontStretch;
                    FontStyle = control.FontStyle;
                    FontWeight = control.FontWeight;
                    return;
                }

                TextBlock textblock = element as TextBlock;
                if (textblock != null)
                {
                    FontFamily = textblock.FontFamily;
                    FontSize = textblock.FontSize;
                    FontStretch = textblock.FontStretch;
                    FontStyle = textblock.FontStyle;
                    FontWeight = textblock.FontWeight;
                    return;
                }
            }

            // Any failure to read or cast these resources is swallowed. Because the family is
            // assigned first, a failure on the size still leaves the new family in place.
            try
            {
                FontFamily = (FontFamily)Application.Current.Resources["PhoneFontFamilyNormal"];
                FontSize = (double)Application.Current.Resources["PhoneFontSizeNormal"];
            }
            catch { }
        }

        /// <summary>
        /// A null element, or one that is neither a Control nor a TextBlock, is left unchanged.
        /// </summary>
        public void CopyTo(FrameworkElement element)
        {
            if (element == null)
                return;

            Control control = element as Control;
            if (control != null)
            {
                control.FontFamily = this.FontFamily;
                control.FontSize = this.FontSize;
                control.FontStretch = this.FontStretch;
                control.FontStyle = this.FontStyle;
                control.FontWeight = this.FontWeight;
                return;
            }
            
            TextBlock textblock = element as TextBlock;
            if (textblock != null)
            {
                textblock.FontFamily = this.FontFamily;
                textblock.FontSize = this.FontSize;
                textblock.FontStretch = this.FontStretch;
                textblock.FontStyle = this.FontStyle;
                textblock.FontWeight = this.FontWeight;
            }
        }
        #endregion Methods
    }
}
