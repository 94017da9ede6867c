using System.Windows;
using System.Windows.Controls;

namespace FenvaVo.Silverlight.Calculator
{
    /// <summary>
    /// A key of the calculator: the command it gives, and the corner radius, inner margin and shadow
    /// offset of its template (themes/generic.xaml).
    /// </summary>
    public class CalculatorButton : Button
    {
        public CalculatorButton()
        {
            this.DefaultStyleKey = typeof(CalculatorButton);
        }

        // Registered on this class, so that XAML's Command attribute finds this property before ButtonBase's.
        public static readonly new DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(CalculatorCommands), typeof(CalculatorButton), new PropertyMetadata(CalculatorCommands.idCommandNone));

        public static readonly DependencyProperty UserCommandProperty =
            DependencyProperty.Register("UserCommand", typeof(int), typeof(CalculatorButton), new PropertyMetadata(0));

        public static readonly DependencyProperty BorderRadiusProperty =
            DependencyProperty.Register("BorderRadius", typeof(double), typeof(CalculatorButton), new PropertyMetadata(12.0));

        public static readonly DependencyProperty BorderMarginProperty =
            DependencyProperty.Register("BorderMargin", typeof(Thickness), typeof(CalculatorButton), new PropertyMetadata(new Thickness(10)));

        public static readonly DependencyProperty ShadowOffsetProperty =
            DependencyProperty.Register("ShadowOffset", typeof(Point), typeof(CalculatorButton), new PropertyMetadata(new Point(5, 5)));

        /// <summary>
        /// The calculator command of the key.
        /// </summary>
        public new CalculatorCommands Command
        {
            get { return (CalculatorCommands)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// The number of a calculator command; when nonzero it is given instead of Command.
        /// </summary>
        public int UserCommand
        {
            get { return (int)GetValue(UserCommandProperty); }
            set { SetValue(UserCommandProperty, value); }
        }

        public double BorderRadius
        {
            get { return (double)GetValue(BorderRadiusProperty); }
            set { SetValue(BorderRadiusProperty, value); }
        }

        public Thickness BorderMargin
        {
            get { return (Thickness)GetValue(BorderMarginProperty); }
            set { SetValue(BorderMarginProperty, value); }
        }

        public Point ShadowOffset
        {
            get { return (Point)GetValue(ShadowOffsetProperty); }
            set { SetValue(ShadowOffsetProperty, value); }
        }
    }
}
