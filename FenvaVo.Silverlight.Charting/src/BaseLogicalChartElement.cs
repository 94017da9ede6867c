using System;
using System.Windows;
using System.Windows.Controls;

namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    /// Base class for all elements in the charting control both UIElements and non-UIElements
    /// </summary>
    public abstract class BaseLogicalChartElement : DependencyObject
    {
        /// <summary>
        /// Event that is raised when a property has been changed inside the chart element
        /// </summary>
        public event EventHandler<ChartElementPropertyChangedEventArgs> ChartElementPropertyChanged;

        /// <summary>
        /// Event wrapper
        /// </summary>
        /// <param name="e"></param>
        private void OnRaiseChartElementPropertyChangedEvent( ChartElementPropertyChangedEventArgs e )
        {
            // The event is null when nothing is subscribed.
            if( this.ChartElementPropertyChanged != null)
            {
                this.ChartElementPropertyChanged(this, e);
            }
        }

        /// <summary>
        /// Callable by all derived objects when a property of the object has been changed
        /// </summary>
        /// <param name="orgElement">Original element (if the element has been copied)</param>
        /// <param name="effect">Property change effect</param>
        protected virtual void OnChartElementPropertyChanged(BaseLogicalChartElement orgElement, PropertyChangedEffectType effect)
        {
            this.OnRaiseChartElementPropertyChangedEvent(new ChartElementPropertyChangedEventArgs(orgElement, effect));
        }
    }

    /// <summary>
    /// Series element of the chart engine (UI aggregation or other non-UI udjustable properties)
    /// </summary>
    public abstract class LogicalSeriesChartElement : LogicalChartElement
    {
        /// <summary>
        /// The element to be controlled/modified
        /// </summary>
        public static readonly DependencyProperty ElementFormatProperty =
            DependencyProperty.Register("ElementFormat", typeof(SeriesChartElement), typeof(LogicalSeriesChartElement),
                new PropertyMetadata(null, OnElementFormatChanged));

        /// <summary>
        /// Each series and data point gets its own format object; a default value of the property would be one
        /// object shared by all of them.
        /// </summary>
        protected LogicalSeriesChartElement()
        {
            ElementFormat = new SeriesChartElement();
        }

        /// <summary>
        /// Dependency property change callback for the element
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnElementFormatChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            LogicalSeriesChartElement lce = sender as LogicalSeriesChartElement;
            // The handler moves from the old format object to the new one, so changes to a
            // replaced format stop reaching this element.
            if (e.OldValue != null)
            {
                SeriesChartElement oldElement = e.OldValue as SeriesChartElement;
                oldElement.ChartElementPropertyChanged -= lce.OnChartElementChanged;
            }
            if (e.NewValue != null)
            {
                SeriesChartElement newElement = e.NewValue as SeriesChartElement;
                newElement.ChartElementPropertyChanged += lce.OnChartElementChanged;
            }
            // Any replacement of the format is reported as a Layout change.
            lce.OnChartElementPropertyChanged(lce, PropertyChangedEffectType.Layout);
        }

        /// <summary>
        /// Event handler if the element has been changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnChartElementChanged(object sender, ChartElementPropertyChangedEventArgs e)
        {
            // This element reports itself as the source, in place of the inner format object, and
            // keeps the effect from the inner event.
            this.OnChartElementPropertyChanged(this, e.Effect);
        }

        /// <summary>
        /// Accessor to the element itself
        /// </summary>
        public SeriesChartElement ElementFormat
        {
            get { return (SeriesChartElement)GetValue(ElementFormatProperty); }
            set { SetValue(ElementFormatProperty, value); }
        }

    }
}
