using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace FenvaVo.Silverlight.Charting
{
    #region Event args
    /// <summary>
    /// Event args for handable events
    /// </summary>
    public class HandledEventArgs : EventArgs
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public HandledEventArgs()
        {
            // Events start unhandled, and a handler sets this to take over the default behaviour.
            this.Handled = false;
        }

        /// <summary>
        /// Property that alters whether the object or the control handles the event
        /// </summary>
        public bool Handled
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Event args for the ProvideAxisDisplayLabel event
    /// </summary>
    public class ProvideAxisDisplayLabelEventArgs : HandledEventArgs
    {
        private double _val;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="val">The value to be processed if the Axis is bound otherwise this field is not valid</param>
        public ProvideAxisDisplayLabelEventArgs(double val)
            : base()
        {
            _val = val;
        }

        /// <summary>
        /// Value interested if the axis is bound to a set of values
        /// </summary>
        public double AxisValue { get { return _val;}}

        /// <summary>
        /// The string to be set, that should appear on the axis for the AxisValue
        /// </summary>
        public string AxisDisplayLabel
        {
            get;
            set;
        }
    }


    /// <summary>
    /// Event args for the ChartElementPropertyChanged event
    /// </summary>
    public class ChartElementPropertyChangedEventArgs : EventArgs
    {
        private BaseLogicalChartElement _element;
        private PropertyChangedEffectType _effect;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="originalElement">The original element from that object was a copy derived</param>
        /// <param name="effect">Type of the performed change</param>
        public ChartElementPropertyChangedEventArgs( BaseLogicalChartElement originalElement, 
            PropertyChangedEffectType effect )
            : base()
        {
            _effect = effect;
            _element = originalElement;
        }


        /// <summary>
        /// Returns the originator of the event
        /// </summary>
        public BaseLogicalChartElement Element
        {
            get { return _element; }
        }


        /// <summary>
        /// Returns the type of the modification
        /// </summary>
        public PropertyChangedEffectType Effect
        {
            get { return _effect; }
        }
    }

 

    /// <summary>
    /// Event args for the DataSeriesPropertyChanged event
    /// </summary>
    public class DataPointPropertyChangedEventArgs : EventArgs
    {
        private string _propName;
        private DataPoint _dp;
        private DataSeries _series;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="series">The DataSeries from which this message has been generated</param>
        /// <param name="dp">The actual DataPoint of the message</param>
        /// <param name="propName">The name of the property that has been modified</param>
        public DataPointPropertyChangedEventArgs( DataSeries series, DataPoint dp, string propName )
            : base()
        {
            _dp = dp;
            _propName = propName;
            _series = series;
       }

        /// <summary>
        /// Returns the DataSeries of the event
        /// </summary>
        public DataSeries Series
        {
            get { return _series; }
        }

        /// <summary>
        /// Returns The actual DataPoint of the message
        /// </summary>
        public DataPoint DataPoint
        {
            get { return _dp; }
        }

        /// <summary>
        /// Returns the name of the property that has been modified
        /// </summary>
        public string PropertyName
        {
            get { return _propName; }
        }
    }

    /// <summary>
    /// Event args for the DataPointsChanged event
    /// </summary>
    public class DataPointCollectionChangedEventArgs : EventArgs
    {
        private DataSeries _series;
        private DataPointCollection _dataPoints;
        private NotifyCollectionChangedEventArgs _eventData;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="series">The DataSeries from which this message has been generated</param>
        /// <param name="dataPoints">Collection of all associated DataPoints</param>
        /// <param name="eventData">The event data of the DataPoints collection</param>
        public DataPointCollectionChangedEventArgs( DataSeries series, DataPointCollection dataPoints, NotifyCollectionChangedEventArgs eventData )
            : base()
        {
            _series = series;
            _dataPoints = dataPoints;
            _eventData = eventData;
        }

        /// <summary>
        /// Returns the DataSeries of the event
        /// </summary>
        public DataSeries Series
        {
            get { return _series; }
        }

        /// <summary>
        /// Returns the actual DataPoints associated with the DataSeries
        /// </summary>
        public DataPointCollection DataPoints
        {
            get { return _dataPoints; }
        }
        public NotifyCollectionChangedEventArgs EventData
        {
            get { return _eventData; }
        }

    }
    #endregion
}
