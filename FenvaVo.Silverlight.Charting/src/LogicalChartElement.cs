using System.ComponentModel;
using System.Windows;

namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    /// Chart element with property notifications and a visibility (series, data points and axes).
    /// </summary>
    public abstract class LogicalChartElement : BaseLogicalChartElement, INotifyPropertyChanged
    {
        private bool _visible = true;

        /// <summary>
        /// Gets or sets whether the element is shown; a hidden series takes no part in the ranges and the layout.
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    OnPropertyChanged("Visible");
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                }
            }
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Axis element of the chart engine: its look is kept in an AxisChartElement, whose changes are reported as
    /// changes of the axis.
    /// </summary>
    public abstract class LogicalAxisChartElement : LogicalChartElement
    {
        /// <summary>
        /// The element to be controlled/modified
        /// </summary>
        public static readonly DependencyProperty ElementFormatProperty =
            DependencyProperty.Register("ElementFormat", typeof(AxisChartElement), typeof(LogicalAxisChartElement),
                new PropertyMetadata(null, OnElementFormatChanged));

        protected LogicalAxisChartElement()
        {
            ElementFormat = new AxisChartElement();
        }

        private static void OnElementFormatChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            LogicalAxisChartElement lce = (LogicalAxisChartElement)sender;
            if (e.OldValue != null)
            {
                ((AxisChartElement)e.OldValue).ChartElementPropertyChanged -= lce.OnChartElementChanged;
            }
            if (e.NewValue != null)
            {
                ((AxisChartElement)e.NewValue).ChartElementPropertyChanged += lce.OnChartElementChanged;
            }
            lce.OnChartElementPropertyChanged(lce, PropertyChangedEffectType.Layout);
        }

        private void OnChartElementChanged(object sender, ChartElementPropertyChangedEventArgs e)
        {
            OnChartElementPropertyChanged(this, e.Effect);
        }

        /// <summary>
        /// Gets or sets the look of the axis.
        /// </summary>
        public AxisChartElement ElementFormat
        {
            get { return (AxisChartElement)GetValue(ElementFormatProperty); }
            set { SetValue(ElementFormatProperty, value); }
        }
    }
}
