#region Using Directives
using System;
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
    /// Show all lines entered by user and the result
    /// </summary>
    [TemplatePart(Name = HistoryDisplay.PART_memoryBox, Type = typeof(Control))]
    [TemplatePart(Name = HistoryDisplay.PART_result, Type = typeof(Control))]
    [TemplatePart(Name = HistoryDisplay.PART_operand1, Type = typeof(Control))]
    [TemplatePart(Name = HistoryDisplay.PART_operand2, Type = typeof(Control))]
    [TemplatePart(Name = HistoryDisplay.PART_operationSymbol, Type = typeof(Control))]
    [TemplatePart(Name = HistoryDisplay.PART_resultSymbol, Type = typeof(Control))]
    [TemplatePart(Name = HistoryDisplay.PART_resultLine, Type = typeof(UIElement))]
    public class HistoryDisplay : Display
    {
        /// <summary>
        /// Constructor. Initializes a new instance of the <see cref="HistoryDisplay"/> class
        /// </summary>
        public HistoryDisplay()
        {
            // This replaces the key set by the Display constructor, which runs first, so the
            // HistoryDisplay template is used.
            this.DefaultStyleKey = typeof(HistoryDisplay);
        }

        /// <summary>
        /// Defines the property which gets or sets the result string
        /// </summary>
        public static readonly DependencyProperty ResultProperty =
            DependencyProperty.Register("Result", typeof(string), typeof(HistoryDisplay), new PropertyMetadata(""));

        /// <summary>
        /// Defines the property which gets or sets the operand1
        /// </summary>
        public static readonly DependencyProperty Operand1Property =
            DependencyProperty.Register("Operand1", typeof(string), typeof(HistoryDisplay), new PropertyMetadata(""));

        /// <summary>
        /// Defines the property which gets or sets the operand2
        /// </summary>
        public static readonly DependencyProperty Operand2Property =
            DependencyProperty.Register("Operand2", typeof(string), typeof(HistoryDisplay), new PropertyMetadata(""));

        /// <summary>
        /// Defines the property which gets or sets the operation
        /// </summary>
        public static readonly DependencyProperty OperationSymbolProperty =
            DependencyProperty.Register("OperationSymbol", typeof(string), typeof(HistoryDisplay), new PropertyMetadata(""));

        /// <summary>
        /// Defines the property which gets or sets the result symbol '='
        /// </summary>
        public static readonly DependencyProperty ResultSymbolProperty =
            DependencyProperty.Register("ResultSymbol", typeof(string), typeof(HistoryDisplay), new PropertyMetadata("="));

        #region Properties
        /// <summary>
        /// Gets or sets the result
        /// </summary>
        [Category("Display")]
        [Description("The result string")]
        public string Result
        {
            // Result, Operand1, Operand2, OperationSymbol and ResultSymbol have no change
            // callbacks. Setting them directly does not refresh part visibility until
            // OnDisplayChanged runs for another reason.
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
        /// Gets or sets the Operand1
        /// </summary>
        [Category("Display")]
        [Description("The string of the first operand")]
        public string Operand1
        {
            get
            {
                return (string)GetValue(Operand1Property);
            }

            set
            {
                SetValue(Operand1Property, value);
            }
        }

        /// <summary>
        /// Gets or sets the Operand2
        /// </summary>
        [Category("Display")]
        [Description("The string of the second operand")]
        public string Operand2
        {
            get
            {
                return (string)GetValue(Operand2Property);
            }

            set
            {
                SetValue(Operand2Property, value);
            }
        }

        /// <summary>
        /// Gets or sets the operation
        /// </summary>
        [Category("Display")]
        [Description("The string represents the operation")]
        public string OperationSymbol
        {
            get
            {
                return (string)GetValue(OperationSymbolProperty);
            }

            set
            {
                SetValue(OperationSymbolProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the result symbol (usually '=' sign)
        /// </summary>
        [Category("Display")]
        [Description("The '=' symbol overby the result string")]
        public string ResultSymbol
        {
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

        /// <summary>
        /// OnDisplayChanged. Called when the change of the properties causes changes in the display.
        /// </summary>
        protected override void OnDisplayChanged()
        {
            // The base runs first: it sets DisplayText and may apply the template, which fills the
            // part fields checked below.
            base.OnDisplayChanged();
            // Every part is optional. A template may omit it or give it another type, leaving the
            // field null, so each one is checked separately.
            if (_memoryBox != null)
            {
                // Opacity keeps the memory box's layout slot, so the other parts do not shift when
                // memory is set or cleared.
                _memoryBox.Opacity = IsMemoryUsed ? 1 : 0;
            }

            // Hide additional info when second operand is missed
            bool is2operandVisible = Operand2.Length > 0;
            // An empty Operand2 collapses the part, freeing its space. Operand1 is never hidden
            // here.
            if (_operand2 != null)
            {
                _operand2.Visibility = is2operandVisible ? Visibility.Visible : Visibility.Collapsed;
            }

            bool isOperationVisible = OperationSymbol.Length > 0;
            if(_operationSymbol != null)
            {
                _operationSymbol.Visibility = isOperationVisible ? Visibility.Visible : Visibility.Collapsed;
            }

            // Hide additional info when result is missed
            bool isResultVisible = Result.Length > 0;           
            // The result, its line and its symbol share one flag so they appear together. The "="
            // default is hidden while Result is "".
            if (_result!= null)
            {
                _result.Visibility = isResultVisible ? Visibility.Visible : Visibility.Collapsed;
            }
            if (_resultLine != null)
            {
                _resultLine.Visibility = isResultVisible ? Visibility.Visible : Visibility.Collapsed;
            }
            if (_resultSymbol != null)
            {
                _resultSymbol.Visibility = isResultVisible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// This function is called when some property is changed. Change all properties and visual representation in accordance with Calculator state.
        /// </summary>
        /// <param name="calcImpl">reference to the CalculatorImpl that contains the data</param>
        public override void UpdateDisplay(ref CalculatorImpl calcImpl)
        {
            IsError = calcImpl.IsError();
            IsMemoryUsed = calcImpl.IsMemoryUsed();
            Value = calcImpl.ToString();
            Result = calcImpl.GetResult();
            Operand1 = calcImpl.GetOperand1();
            Operand2 = calcImpl.GetOperand2();
            OperationSymbol = calcImpl.GetLastOperation();
            // This call is needed because the five properties set above have no callbacks. Without
            // it, visibility would follow them only when IsError, IsMemoryUsed or Value also
            // changed.
            OnDisplayChanged();
        }

        /// <summary>
        /// Called when the template changed
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // "as" yields null for a missing part or one of another type. The null checks in
            // OnDisplayChanged then skip it.
            _memoryBox = GetTemplateChild(PART_memoryBox) as Control;
            _result = GetTemplateChild(PART_result) as Control;

            _operand1 = GetTemplateChild(PART_operand1) as Control;
            _operand2 = GetTemplateChild(PART_operand2) as Control;

            _operationSymbol = GetTemplateChild(PART_operationSymbol) as Control;
            _resultSymbol = GetTemplateChild(PART_resultSymbol) as Control;

            _resultLine = GetTemplateChild(PART_resultLine) as UIElement;

            // Properties set before the template existed could not reach the parts, so the current
            // state is applied to them now.
            OnDisplayChanged();
        }

        /// <summary>
        /// These names must match x:Name in the control template and are also listed in the
        /// TemplatePart attributes on the class.
        /// </summary>
        internal const string PART_memoryBox = "theMemoryBox";
        internal const string PART_result = "theResult";
        internal const string PART_operand1 = "theOperand1";
        internal const string PART_operand2 = "theOperand2";
        internal const string PART_operationSymbol = "theOperationSymbol";
        internal const string PART_resultSymbol = "theResultSymbol";
        internal const string PART_resultLine = "theResultLine";

        internal Control _memoryBox;
        internal Control _operand1;
        internal Control _operand2;
        internal Control _result;
        internal Control _operationSymbol;
        internal Control _resultSymbol;
        /// <summary>
        /// This is typed as UIElement rather than Control, so the result line can be a shape.
        /// </summary>
        internal UIElement _resultLine;
      }
}
