using System.Windows;
using System.Windows.Controls;

namespace FenvaVo.Silverlight.Calculator
{
    /// <summary>
    /// The calculator's engine: computes the keys' commands, refreshes the calculator after each
    /// one and paints the calculator's parts in the colour theme's brushes.
    /// </summary>
    public class CalculatorImpl : CalculatorEngine
    {
        public CalculatorImpl(DORVANEXCalculator calculator)
        {
            _calculator = calculator;
            _colors = new ColorThemeData();
            _colors.SetImpl(this);

            // The calculator's ColorTheme callback runs only on a change, so its initial theme is applied here.
            _colors.ApplyTheme(calculator.ColorTheme);
            CalculatorImpl impl = this;
            calculator.display.UpdateDisplay(ref impl);
        }

        public void CalculatorCommand(CalculatorCommands command)
        {
            Execute(command);
            _calculator.UpdateDisplay();
        }

        /// <summary>
        /// A button's user command is the number of a calculator command.
        /// </summary>
        public void CalculatorUserCommand(int command)
        {
            CalculatorCommand((CalculatorCommands)command);
        }

        public void SetColorTheme(ColorThemes theme)
        {
            _colors.Theme = theme;
        }

        /// <summary>
        /// Paints the calculator, its display and its keys in the brushes of the colour theme.
        /// </summary>
        public void RebuildColors()
        {
            _calculator.gridRoot.Background = _colors._fill;

            _calculator.display.Foreground = _colors._displayText;
            _calculator.display.Background = _colors._displayFill;
            _calculator.display.BorderBrush = _colors._displayBorder;

            foreach (UIElement element in _calculator.gridRoot.Children)
            {
                CalculatorButton button = element as CalculatorButton;
                if (button != null)
                {
                    button.Foreground = _colors._buttonText;
                    button.Background = _colors._buttonFill;
                    button.BorderBrush = _colors._buttonBorder;
                }
            }
        }

        /// <summary>
        /// Builds the keys' visual trees again from their templates.
        /// </summary>
        public void RebuildTemplates()
        {
            foreach (UIElement element in _calculator.gridRoot.Children)
            {
                CalculatorButton button = element as CalculatorButton;
                if (button != null)
                {
                    ControlTemplate template = button.Template;
                    button.Template = null;
                    button.Template = template;
                }
            }
        }

        private readonly DORVANEXCalculator _calculator;
        private readonly ColorThemeData _colors;
    }
}
