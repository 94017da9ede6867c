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
    /// Implements a Display control which is a part of the Calculator. It's designed to show the value and state information
    /// </summary>
    public class Display : ContentControl
    {
        /// <summary>
        /// Constructor. Initializes a new instance of the <see cref="Display"/> class
        /// </summary>
        public Display()
        {
            // Subclasses replace this key in their own constructors, which run after this one. A
            // subclass that does not replace it uses the Display template.
            this.DefaultStyleKey = typeof(Display);
        }

        /// <summary>
        /// Defines the property which gets or sets the string which is shown in calculator to indicate the error
        /// </summary>
        public static readonly DependencyProperty ErrorStringProperty =
            DependencyProperty.Register("ErrorString", typeof(string), typeof(Display), new PropertyMetadata("Error", OnSomePropertyChanged));

        /// <summary>
        /// Defines the property which gets or sets the memory string which is shown in calculator to indicate that memory contains the value
        /// </summary>
        public static readonly DependencyProperty MemoryStringProperty =
            DependencyProperty.Register("MemoryString", typeof(string), typeof(Display), new PropertyMetadata("M", OnIsMemoryUsedPropertyChanged));

        /// <summary>
        /// Defines the property which indicates if memory contains the value
        /// </summary>
        public static readonly DependencyProperty IsMemoryUsedProperty =
            DependencyProperty.Register("IsMemoryUsed", typeof(bool), typeof(Display), new PropertyMetadata(false, OnIsMemoryUsedPropertyChanged));

        /// <summary>
        /// Defines the property which indicates if go to Error state
        /// </summary>
        public static readonly DependencyProperty IsErrorProperty =
            DependencyProperty.Register("IsError", typeof(bool), typeof(Display), new PropertyMetadata(false, OnSomePropertyChanged));

        /// <summary>
        /// Defines the property which gets or sets the internal border margins of the control
        /// </summary>
        public static readonly DependencyProperty BorderMarginProperty =
            DependencyProperty.Register("BorderMargin", typeof(Thickness), typeof(Display), new PropertyMetadata(new Thickness(10)));

        /// <summary>
        /// Defines the property which gets or sets the value which is shown in display
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(string), typeof(Display), new PropertyMetadata("", OnValuePropertyChanged));

        /// <summary>
        /// Defines the property which gets or sets the value which is shown in display
        /// </summary>
        public static readonly DependencyProperty DisplayTextProperty =
            DependencyProperty.Register("DisplayText", typeof(string), typeof(Display), new PropertyMetadata(""));

        /// <summary>
        /// Defines the property which gets or sets the text which is shown in the memory box
        /// </summary>
        public static readonly DependencyProperty MemoryTextProperty =
            DependencyProperty.Register("MemoryText", typeof(string), typeof(Display), new PropertyMetadata(""));

        #region Properties

        /// <summary>
        /// Gets or sets the string which is shown in calculator to note an error.
        /// </summary>
        [Category("Display")]
        [Description("The string which is shown in calculator when error occures")]
        public string ErrorString
        {
            get
            {
                return (string)GetValue(ErrorStringProperty);
            }

            set
            {
                SetValue(ErrorStringProperty, value);
            }
        }

         /// <summary>
        /// Gets or sets the string which is shown in calculator to note that calculator's memory is used.
        /// </summary>
        [Category("Display")]
        [Description("The string which is shown in calculator when calculator's memory contains value")]
        public string MemoryString
        {
            get
            {
                return (string)GetValue(MemoryStringProperty);
            }

            set
            {
                SetValue(MemoryStringProperty, value);
            }
        }


         /// <summary>
        /// Gets or sets whether calculator's memory contains a value.
        /// </summary>
        [Category("Display")]
        [Description("Specifies if calculator's memory contains value")]
        public bool IsMemoryUsed
        {
            get
            {
                return (bool)GetValue(IsMemoryUsedProperty);
            }

            set
            {
                SetValue(IsMemoryUsedProperty, value);
            }
        }

        /// <summary>
        /// OnIsMemoryUsedPropertyChanged event handler
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        private static void OnIsMemoryUsedPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Both IsMemoryUsed and MemoryString route here, so args.NewValue may be a bool or a
            // string. The flag is therefore read from the object. For example, with IsMemoryUsed
            // true, changing MemoryString from "M" to "Mem" makes MemoryText "Mem" at once. While
            // it is false, MemoryText stays "".
            if ((bool)obj.GetValue(IsMemoryUsedProperty))
            {                
                (obj as Display).MemoryText = (string)obj.GetValue(MemoryStringProperty);
            }
            else
            {
                (obj as Display).MemoryText = "";
            }
            (obj as Display).OnDisplayChanged();
        }
  
        /// <summary>
        /// Gets or sets whether calculator go to Error state.
        /// </summary>
        [Category("Display")]
        [Description("Specifies if error occures in calculator")]
        public bool IsError
        {
            get
            {
                return (bool)GetValue(IsErrorProperty);
            }

            set
            {
                SetValue(IsErrorProperty, value);
            }
        }

        /// <summary>
        /// OnSomeProperty event handler
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        private static void OnSomePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as Display).OnDisplayChanged();
        }

        /// <summary>
        /// Gets or sets the internal margin of the control. By default is the same as in system texbox.
        /// </summary>
        [Description("The internal margin of the control. By default is the same as in system texbox.")]
        public Thickness BorderMargin
        {
            get
            {
                return (Thickness)GetValue(BorderMarginProperty);
            }

            set
            {
                SetValue(BorderMarginProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the string which is shown in calculator.
        /// </summary>
        [Category("Display")]
        [Description("The value string which is shown in calculator")]
        public string Value
        {
            get
            {
                return (string)GetValue(ValueProperty);
            }

            set
            {
                SetValue(ValueProperty, value);
            }
        }

        /// <summary>
        /// OnValueProperty event handler
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        private static void OnValuePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as Display).OnDisplayChanged();
        }

        /// <summary>
        /// Gets or sets the string which is shown in calculator.
        /// </summary>
        [Category("Display")]
        [Description("The value string which is shown in calculator")]
        public string DisplayText
        {
            get
            {
                return (string)GetValue(DisplayTextProperty);
            }

            // Only OnDisplayChanged sets this, from IsError, ErrorString and Value. Any other
            // value would be overwritten on the next change of those.
            protected set
            {
                SetValue(DisplayTextProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets the string which is shown MemoryBox in calculator.
        /// </summary>
        [Category("Display")]
        [Description("The string which is shown in MemoryBox of calculator")]
        public string MemoryText
        {
            get
            {
                return (string) GetValue(MemoryTextProperty);
            }

            // Only the memory callback sets this: MemoryString while IsMemoryUsed is true,
            // otherwise "".
            protected set
            {
                SetValue(MemoryTextProperty, value);
            }
        }
        #endregion Properties

        /// <summary>
        /// This function is called when some property is changed. It cal be ovveriden in child class 
        /// </summary>
        protected virtual void OnDisplayChanged()
        {
            // The error state takes priority over Value without clearing it. When IsError goes
            // back to false, the last Value is shown again. ErrorString changes also refresh this
            // because they share the same callback.
            if ((bool)GetValue(IsErrorProperty))
            {
                DisplayText = (string)GetValue(ErrorStringProperty);
            }
            else
            {
                DisplayText = (string)GetValue(ValueProperty);
            }
            // This builds the template's visual tree if it is not built yet. In HistoryDisplay
            // this runs before the template part fields are read, so they can be filled on the
            // first update.
            base.ApplyTemplate();
        }


        /// <summary>
        /// Updates the control and the properties according to changes in Calculator
        /// </summary>
        /// <param name="calcImpl"> reference to the CalculatorImpl that contains the data</param>
        public virtual void UpdateDisplay(ref CalculatorImpl calcImpl)
        {
            // Each of these setters triggers OnDisplayChanged only when its value actually
            // differs, so one update may refresh the text up to three times, or not at all.
            // IsError is set before Value, so DisplayText ends on the right text either way.
            IsError = calcImpl.IsError();
            IsMemoryUsed = calcImpl.IsMemoryUsed();
            Value = calcImpl.ToString();
        }
    }
}
