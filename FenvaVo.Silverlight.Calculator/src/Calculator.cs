/*
 * Holds the calculator control's theme state and its public surface. ColorThemeData turns a
 * ColorThemes value into seven brushes and then asks its attached CalculatorImpl to rebuild
 * colors. GeometryThemeData stores a button theme and asks the engine to rebuild templates.
 * DORVANEXCalculator creates its engine after InitializeComponent, sends button clicks to it as
 * commands, and mirrors the engine's number through the Value dependency property. A flag stops
 * the control's own writes to Value from flowing back into the engine. Both theme objects do
 * nothing visible until SetImpl has attached an engine.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace FenvaVo.Silverlight.Calculator
{
    using FenvaVo.Silverlight.Common;

    // theme's data
    public class ColorThemeData : DependencyObject
    {
        /// <summary>
        /// Starts detached, with Blue recorded as the theme; every brush stays null until
        /// ApplyTheme runs with an engine attached.
        /// </summary>
        public ColorThemeData()
        {
            _impl = null;
            _theme = ColorThemes.Blue;
        }

        /// <summary>
        /// Attaching the engine does not apply the stored theme, so the brushes are built only by a
        /// later Theme assignment or ApplyTheme call.
        /// </summary>
        public void SetImpl(CalculatorImpl impl)
        {
            _impl = impl;
        }

        /// <summary>
        /// The setter stores the value even while detached; ApplyTheme then returns early, so the
        /// choice is remembered but produces no brushes yet.
        /// </summary>
        public ColorThemes Theme
        {
            get
            {
                return _theme;
            }
            set
            {
                _theme = value;
                ApplyTheme(value);
            }
        }

        public void ApplyTheme(ColorThemes theme)
        {
            // When detached, the early return skips both the brush assignments and the rebuild
            // request.
            if (_impl == null)
            {
                return;
            }

            _theme = theme;
            // Each listed case replaces all seven brushes, so nothing from the previous theme
            // survives; a value outside the listed cases keeps the old brushes but still triggers
            // a rebuild.
            switch (theme)
            {
                case ColorThemes.System:
                    // System and Black leave the outer fill null, so the calculator body gets no
                    // brush from the theme.
                    _fill = null;
                    _displayText = ColorEx.CreateBrush(ColorsEx.DarkSlateGray);
                    _displayFill = ColorEx.CreateBrush(ColorsEx.DarkKhaki, ColorsEx.PaleGoldenrod);
                    _displayBorder = ColorEx.CreateBrush(ColorsEx.DarkGray, ColorsEx.LightGray);

                    // In the System theme the button brushes come from application resources by
                    // key, and the casts require each of those resources to be a Brush.
                    _buttonText = (Brush)Application.Current.Resources["PhoneForegroundBrush"];
                    _buttonFill = (Brush)Application.Current.Resources["PhoneBackgroundBrush"];
                    _buttonBorder = (Brush)Application.Current.Resources["PhoneBorderBrush"];

                    break;

                case ColorThemes.Black:
                    _fill = null;
                    _displayText = ColorEx.CreateBrush(System.Windows.Media.Colors.White);
                    _displayFill = ColorEx.CreateBrush(ColorsEx.DarkSlateGray);
                    _displayBorder = ColorEx.CreateBrush(ColorsEx.DarkGray, ColorsEx.LightGray);

                    _buttonText = ColorEx.CreateBrush(ColorsEx.AntiqueWhite);
                    _buttonFill = ColorEx.CreateBrush(Colors.Black);
                    _buttonBorder = ColorEx.CreateBrush(ColorsEx.Black, ColorsEx.LightGray);
                    break;

                case ColorThemes.White:
                    _fill = ColorEx.CreateBrush(ColorsEx.WhiteSmoke);
                    _displayText = ColorEx.CreateBrush(Colors.White);
                    _displayFill = ColorEx.CreateBrush(ColorsEx.CadetBlue);
                    _displayBorder = ColorEx.CreateBrush(ColorsEx.DimGray, ColorsEx.White);

                    _buttonText = ColorEx.CreateBrush(ColorsEx.Black);
                    _buttonFill = ColorEx.CreateBrush(ColorsEx.FloralWhite);
                    _buttonBorder = ColorEx.CreateBrush(ColorsEx.Black);
                    break;

                case ColorThemes.Silver:
                    _fill = ColorEx.CreateBrush(ColorsEx.DarkGray);
                    _displayText = ColorEx.CreateBrush(Colors.White);
                    _displayFill = ColorEx.CreateBrush(ColorsEx.DimGray);
                    _displayBorder = ColorEx.CreateBrush(ColorsEx.DimGray, ColorsEx.White);

                    _buttonText = ColorEx.CreateBrush(ColorsEx.Gray, ColorsEx.Black, GradientType.ToLeft);
                    _buttonFill = ColorEx.CreateBrush(ColorsEx.Silver);
                    _buttonBorder = ColorEx.CreateBrush(ColorsEx.DimGray, ColorsEx.White);
                    break;

                case ColorThemes.Gold:
                    _fill = ColorEx.CreateBrush(ColorsEx.Wheat);
                    _displayText = ColorEx.CreateBrush(ColorsEx.DarkSlateGray);
                    _displayFill = ColorEx.CreateBrush(ColorsEx.BurlyWood, ColorsEx.PaleGoldenrod);
                    _displayBorder = ColorEx.CreateBrush(ColorsEx.Peru);

                    _buttonText = ColorEx.CreateBrush(ColorsEx.White);
                    _buttonFill = ColorEx.CreateBrush(ColorEx.color_from_hex(0x00FF7800));
                    _buttonBorder = ColorEx.CreateBrush(ColorsEx.Peru, ColorsEx.LightGoldenrodYellow);
                    break;

                case ColorThemes.Blue:
                    _fill = ColorEx.CreateBrush(ColorsEx.CornflowerBlue, ColorsEx.LightSteelBlue, GradientType.ToLeft);
                    _displayText = ColorEx.CreateBrush(Colors.White);
                    _displayFill = ColorEx.CreateBrush(ColorsEx.RoyalBlue, ColorsEx.SteelBlue, GradientType.ToRight);
                    _displayBorder = ColorEx.CreateBrush(ColorsEx.SlateGray, ColorsEx.White);

                    _buttonText = ColorEx.CreateBrush(System.Windows.Media.Colors.White);
                    _buttonFill = ColorEx.CreateBrush(ColorsEx.CornflowerBlue);
                    _buttonBorder = ColorEx.CreateBrush(ColorEx.color_from_hex(0x00183D7C));
                    break;

                case ColorThemes.Green:
                    _fill = ColorEx.CreateBrush(ColorsEx.PaleGreen, ColorsEx.DarkSeaGreen);
                    _displayText = ColorEx.CreateBrush(Colors.White);
                    _displayFill = ColorEx.CreateBrush(ColorsEx.DarkGreen);
                    _displayBorder = ColorEx.CreateBrush(ColorsEx.DarkOliveGreen, ColorsEx.White);

                    _buttonText = ColorEx.CreateBrush(ColorsEx.White);
                    _buttonFill = ColorEx.CreateBrush(ColorsEx.PaleGreen);
                    _buttonBorder = ColorEx.CreateBrush(ColorsEx.DarkGreen);
                    break;

                default:
                    break;
            }

            // This runs for every theme, including the default branch, so the engine always
            // re-reads the current brushes.
            OnChangeColors();
        }

        // Update Fills
        protected void OnChangeColors()
        {
            // Detached instances ignore changes; once attached, every change causes a full
            // RebuildColors.
            if (_impl != null)
            {
                _impl.RebuildColors();
            }
        }

        /// <summary>
        /// Each brush setter triggers its own rebuild, so assigning several brushes one after
        /// another rebuilds the colors once per assignment.
        /// </summary>
        public Brush Fill
        {
            get
            {
                return _fill;
            }
            set
            {
                _fill = value;
                OnChangeColors();
            }
        }

        public Brush ButtonText
        {
            get
            {
                return _buttonText;
            }
            set
            {
                _buttonText = value;
                OnChangeColors();
            }
        }

        public Brush ButtonFill
        {
            get
            {
                return _buttonFill;
            }
            set
            {
                _buttonFill = value;
                OnChangeColors();
            }
        }

        public Brush ButtonBorder
        {
            get
            {
                return _buttonBorder;
            }
            set
            {
                _buttonBorder = value;
                OnChangeColors();
            }
        }

        public Brush DisplayText
        {
            get
            {
                return _displayText;
            }
            set
            {
                _displayText = value;
                OnChangeColors();
            }
        }

        public Brush DisplayFill
        {
            get
            {
                return _displayFill;
            }
            set
            {
                _displayFill = value;
                OnChangeColors();
            }
        }

        public Brush DisplayBorder
        {
            get
            {
                return _displayBorder;
            }
            set
            {
                _displayBorder = value;
                OnChangeColors();
            }
        }

        // protected
        protected CalculatorImpl _impl;
        protected ColorThemes _theme;
        // internal (not DependencyProperty)
        internal Brush _fill;
        internal Brush _displayText;
        internal Brush _displayFill;
        internal Brush _displayBorder;
        internal Brush _buttonText;
        internal Brush _buttonFill;
        internal Brush _buttonBorder;
    }

    // buttons theme's data
    public class GeometryThemeData : DependencyObject
    {
        /// <summary>
        /// Starts detached with System as the button theme; nothing is rebuilt until an engine is
        /// attached and a theme is applied.
        /// </summary>
        public GeometryThemeData()
        {
            _impl = null;
            _theme = ButtonThemes.System;
        }

        public void SetImpl(CalculatorImpl impl)
        {
            _impl = impl;
        }

        public ButtonThemes Theme
        {
            get
            {
                return _theme;
            }
            set
            {
                _theme = value;
                ApplyTheme(value);
            }
        }

        public void ApplyTheme(ButtonThemes theme)
        {
            if (_impl == null)
            {
                return;
            }

            _theme = theme;
            // No case does any per-theme work, and Neon and Plain fall to the default branch, so
            // every value only records _theme and requests RebuildTemplates.
            switch (theme)
            {
                case ButtonThemes.System:
                    break;

                case ButtonThemes.Rect:
                    break;

                case ButtonThemes.Rounded:
                    break;

                case ButtonThemes.Ellipse:
                    break;

                default:
                    break;
            }

            OnChangeSettings();
        }

        // Update Geometry
        protected void OnChangeSettings()
        {
            if (_impl != null)
            {
                _impl.RebuildTemplates();
            }
        }

        internal CalculatorImpl _impl;
        internal ButtonThemes   _theme;
    }

    public enum ColorThemes
    {
        System = 0,
        Blue,
        Silver,
        Gold,
        Black,
        White,
        Green
    }

    public enum ButtonThemes
    {
        System = 0,
        Rect,
        Rounded,
        Ellipse,
        Neon,
        Plain
    }

    public enum CalculatorCommands
    {
        /// <summary>
        /// Zero means a button carries no built-in command, and btn_Click skips such buttons.
        /// </summary>
        idCommandNone = 0,

        idCommandValue,

        /// <summary>
        /// The digits run 1 to 9 and then 0, so the values are not the digits: idCommandNum1 is 2,
        /// idCommandNum9 is 10 and idCommandNum0 is 11.
        /// </summary>
        idCommandNum1,
        idCommandNum2,
        idCommandNum3,
        idCommandNum4,
        idCommandNum5,
        idCommandNum6,
        idCommandNum7,
        idCommandNum8,
        idCommandNum9,
        idCommandNum0,
        idCommandDot,

        idCommandBackspace,
        idCommandReset,
        idCommandClear,

        idCommandMemClear,
        idCommandMemRead,
        idCommandMemAdd,

        idCommandSign,

        idCommandAdd,
        idCommandSub,
        idCommandMult,
        idCommandDiv,

        idCommandRev,
        idCommandPercent,
        idCommandX2,
        idCommandSqrt,

        idCommandResult,

        idCommandMore,
    }

    public enum DisplayTypes
    {
        SimpleDisplayType = 0,
        LedIndicatorType = 1,
        HistoryType = 2,
    }

    public enum Orientations
    {
        Auto = 0,
        Vertical = 1,
        Horizontal = 2,
    }

    public partial class DORVANEXCalculator : ContentControl
    {
        /// <summary>
        /// The default of 0 matches an engine that has not been set yet, and every change goes
        /// through OnValuePropertyChanged.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(DORVANEXCalculator), new PropertyMetadata((double)0, OnValuePropertyChanged));
        /// <summary>
        /// The callback fires only on an actual change, so the default Blue is never pushed to the
        /// engine through this property.
        /// </summary>
        public static readonly DependencyProperty ColorThemeProperty = DependencyProperty.Register("ColorTheme", typeof(ColorThemes), typeof(DORVANEXCalculator), new PropertyMetadata(ColorThemes.Blue, OnColorThemePropertyChanged));

        /// <summary>
        /// The engine is created after InitializeComponent, so a Value set from markup during
        /// initialization finds _impl null and is not forwarded.
        /// </summary>
        public DORVANEXCalculator()
        {
            InitializeComponent();

            _bSettingText = false;
            _impl = new CalculatorImpl(this);
        }

        [Category("Calculator"), Description("The value of calculator")]
        public double Value
        {
            get
            {
                return (double)GetValue(ValueProperty);
            }

            set
            {
                SetValue(ValueProperty, value);
            }
        }

        private static void OnValuePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // The flag is true while UpdateDisplay writes the engine's own number back into Value,
            // and this check keeps that write from re-entering the engine.
            if (((DORVANEXCalculator)obj)._bSettingText)
            {
                return;
            }

            if (((DORVANEXCalculator)obj)._impl == null)
            {
                return;
            }

            double v = (double)obj.GetValue(ValueProperty);
            // The double is only pushed into the engine when it differs from the engine's own
            // value, so setting the same number again neither rebuilds the display nor raises
            // ValueChanged. NaN, infinities and magnitudes beyond the decimal range cannot be
            // converted, so Value is reset to the engine's own value instead.
            if (!v.Equals(((DORVANEXCalculator)obj)._impl.GetValue()))
            {
                // Example: with the engine at 0, setting Value to 2.5 converts it to 2.5m and
                // stores it in the engine. The display is then refreshed, which writes 2.5 back
                // under the flag, and ValueChanged is raised once.
                decimal d;
                try
                {
                    d = (decimal)v;
                }
                catch (OverflowException)
                {
                    ((DORVANEXCalculator)obj).UpdateDisplay();
                    return;
                }
                ((DORVANEXCalculator)obj)._impl.SetValue(d);
                ((DORVANEXCalculator)obj).UpdateDisplay();

                // The event is raised only after the engine and the display hold the new number,
                // so handlers read a consistent Value.
                if (((DORVANEXCalculator)obj).ValueChanged != null)
                {
                    ((DORVANEXCalculator)obj).ValueChanged(((DORVANEXCalculator)obj), EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Copies the engine's state into Value and the display. Value is written under the flag,
        /// so this method itself never raises ValueChanged or calls SetValue on the engine.
        /// </summary>
        public void UpdateDisplay()
        {
            _bSettingText = true;

            // The decimal-to-double conversion can round, so Value after a refresh may differ
            // slightly from the double a caller assigned.
            Value = (double)_impl.GetValue();

            display.IsError = _impl.IsError();
            display.IsMemoryUsed = _impl.IsMemoryUsed();

            display.UpdateDisplay(ref _impl);

            _bSettingText = false;
        }

        [Category("Calculator"), Description("Predefined color theme specifies coloring of calculator elements")]
        public ColorThemes ColorTheme
        {
            get
            {
                return (ColorThemes)GetValue(ColorThemeProperty);
            }
            set
            {
                SetValue(ColorThemeProperty, value);
            }
        }

        /// <summary>
        /// Forwards only changes; the engine picks its theme up from here after the first
        /// assignment that differs from the current value.
        /// </summary>
        private static void OnColorThemePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ((DORVANEXCalculator)obj)._impl.SetColorTheme(((DORVANEXCalculator)obj).ColorTheme);
        }

        protected void btn_Click(object sender, RoutedEventArgs e)
        {
            // Clicks from anything other than a CalculatorButton are ignored.
            if (sender is CalculatorButton)
            {
                CalculatorButton btn = sender as CalculatorButton;
                // A nonzero UserCommand takes priority over the built-in Command, and a button
                // with neither does nothing.
                if (btn.UserCommand != 0)
                {
                    _impl.CalculatorUserCommand(btn.UserCommand);
                }
                else if (btn.Command != CalculatorCommands.idCommandNone)
                {
                    _impl.CalculatorCommand(btn.Command);
                }
            }
        }

        private void gridRoot_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The clip is rebuilt at every resize so the rounded corners of radius 12 follow the
            // grid's current size.
            RectangleGeometry rect = new RectangleGeometry();
            rect.Rect = new Rect(0, 0, gridRoot.ActualWidth, gridRoot.ActualHeight);
            rect.RadiusX = 12;
            rect.RadiusY = 12;
            gridRoot.Clip = rect;

            // Backspace is sized to match the memory-read button's height as it was laid out at
            // the time of this resize.
            btnBackspace.Height = btnMemRead.ActualHeight;

            App.Finalize(gridRoot.Children);
        }

        public event EventHandler<EventArgs> ValueChanged;

        /// <summary>
        /// True only while UpdateDisplay runs, so that OnValuePropertyChanged can tell the
        /// control's own writes from external ones.
        /// </summary>
        private bool _bSettingText;
        protected CalculatorImpl _impl;
    }
}
