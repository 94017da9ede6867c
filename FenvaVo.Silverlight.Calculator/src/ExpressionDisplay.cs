#region Using Directives
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using FenvaVo.Silverlight.Common;
using System.ComponentModel;
using System.Resources;
using FenvaVo.Silverlight.Gauges.Resources;
#endregion

namespace FenvaVo.Silverlight.Calculator
{
    /// <summary>
    /// ExpressionDisplay. Shows the expression which is needed to be calculated
    /// </summary>
    public class ExpressionDisplay : Display
    {
         /// <summary>
        /// Constructor. Initializes a new instance of the <see cref="ExpressionDisplay"/> class
        /// </summary>    
        public ExpressionDisplay()
        { }

        /// <summary>
        /// Defines the property which gets or sets the result of calculation
        /// </summary>
        public static readonly DependencyProperty ResultProperty =
            DependencyProperty.Register("Result", typeof(string), typeof(ExpressionDisplay), new PropertyMetadata(""));

        /// <summary>
        /// Defines the property which gets or sets the expression which is shown in Display
        /// </summary>
        public static readonly DependencyProperty ExpressionProperty =
            DependencyProperty.Register("Expression", typeof(string), typeof(ExpressionDisplay), new PropertyMetadata(""));

        /// <summary>
        /// Defines the property which gets or sets the result symbol ('=')
        /// </summary>
        public static readonly DependencyProperty ResultSymbolProperty =
            DependencyProperty.Register("ResultSymbol", typeof(string), typeof(ExpressionDisplay), new PropertyMetadata("="));

        #region Properties

        /// <summary>
        /// Gets or sets the result of calculation
        /// </summary>
        [Category("Display")]
        [Description("The result string")]
        public string Result
        {
            // Neither Result nor Expression has a change callback, so setting them does not call
            // OnDisplayChanged. The inherited UpdateDisplay never fills them either, so they hold
            // only what is set on them directly, with "" as the default.
            get
            {
                return (string)GetValue(ResultProperty);
            }

            set
            {
                SetValue(ResultProperty, value);
            }
        }


        /// <summary>
        /// Gets or sets the expression which is shown in Display
        /// </summary>
        [Category("Display")]
        [Description("The expresion to be calculated")]
        public string Expression
        {
            get
            {
                return (string)GetValue(ExpressionProperty);
            }

            set
            {
                SetValue(ExpressionProperty, value);
            }
        }


        /// <summary>
        /// Gets or sets the result symbol (usually '=' sign)
        /// </summary>
        [Category("Display")]
        [Description("The '=' symbol overby the result string")]
        public string ResultSymbol
        {
            // The default is "=". Nothing in this class hides it when Result is empty.
            get
            {
                return (string)GetValue(ResultSymbolProperty);
            }

            set
            {
                SetValue(ResultSymbolProperty, value);
            }
        }
  
        #endregion Properties
    }
}
