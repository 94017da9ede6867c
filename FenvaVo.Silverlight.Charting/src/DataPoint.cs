using System;
using System.ComponentModel;

namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    /// One value of a DataSeries: X and Y values (Open, High, Low and Close for stock series) and the settings that
    /// override those of the series for this point. A value change reports a Data change, which recalculates the
    /// ranges; the other settings report a Layout change.
    /// </summary>
    public class DataPoint : LogicalSeriesChartElement
    {
        private double _xValue;
        private double _yValue;
        private double _open;
        private double _high;
        private double _low;
        private double _close;
        private double _minYValue = double.NaN;
        private double _maxYValue = double.NaN;
        private double _explosion;
        private double _markerSize = double.NaN;
        private MarkerType _markerType;
        private DataMarkerVisibility _dataMarkerVisibility;
        private LineVisibility _lineVisibility;
        private string _dataLabelCustomText;
        private DataLabelVisibility _dataLabelVisibility = DataLabelVisibility.UseElementSetting;
        private DataLabelBorderVisibility _dataLabelBorderVisibility = DataLabelBorderVisibility.UseElementSetting;
        private double _dataLabelDistanceToMarker = double.NaN;
        private double _dataLabelAngle = double.NaN;
        private DataLabelPyramidOrFunnelPosition _pyramidOrFunnelLabelPos;

        [Category("Values")]
        public double XValue { get { return _xValue; } set { Set(ref _xValue, value, "XValue", PropertyChangedEffectType.Data); } }

        [Category("Values")]
        public double YValue { get { return _yValue; } set { Set(ref _yValue, value, "YValue", PropertyChangedEffectType.Data); } }

        [Category("Stock Values")]
        public double Open { get { return _open; } set { Set(ref _open, value, "Open", PropertyChangedEffectType.Data); } }

        [Category("Stock Values")]
        public double High { get { return _high; } set { Set(ref _high, value, "High", PropertyChangedEffectType.Data); } }

        [Category("Stock Values")]
        public double Low { get { return _low; } set { Set(ref _low, value, "Low", PropertyChangedEffectType.Data); } }

        [Category("Stock Values")]
        public double Close { get { return _close; } set { Set(ref _close, value, "Close", PropertyChangedEffectType.Data); } }

        /// <summary>
        /// Distance by which the pie or doughnut slice of this point is moved out of the centre.
        /// </summary>
        [Category("Pie and Doughnut Properties")]
        public double Explosion { get { return _explosion; } set { Set(ref _explosion, value, "Explosion", PropertyChangedEffectType.Layout); } }

        /// <summary>
        /// Marker size; NaN takes the series' MarkerSize.
        /// </summary>
        [Category("Common Properties")]
        public double MarkerSize { get { return _markerSize; } set { Set(ref _markerSize, value, "MarkerSize", PropertyChangedEffectType.Layout); } }

        /// <summary>
        /// Marker shape; Default takes the series' MarkerType.
        /// </summary>
        [Category("Common Properties")]
        public MarkerType MarkerType { get { return _markerType; } set { Set(ref _markerType, value, "MarkerType", PropertyChangedEffectType.Layout); } }

        [Category("Common Properties")]
        public DataMarkerVisibility DataMarkerVisibility { get { return _dataMarkerVisibility; } set { Set(ref _dataMarkerVisibility, value, "DataMarkerVisibility", PropertyChangedEffectType.Layout); } }

        /// <summary>
        /// Line from the previous data point in line and scatter series.
        /// </summary>
        [Category("Common Properties")]
        public LineVisibility LineVisibility { get { return _lineVisibility; } set { Set(ref _lineVisibility, value, "LineVisibility", PropertyChangedEffectType.Layout); } }

        /// <summary>
        /// Data label text used instead of the formatted value.
        /// </summary>
        [Category("Data Label Settings")]
        public string DataLabelCustomText { get { return _dataLabelCustomText; } set { Set(ref _dataLabelCustomText, value, "DataLabelCustomText", PropertyChangedEffectType.Layout); } }

        [Category("Data Label Settings")]
        public DataLabelVisibility DataLabelVisibility { get { return _dataLabelVisibility; } set { Set(ref _dataLabelVisibility, value, "DataLabelVisibility", PropertyChangedEffectType.Layout); } }

        [Category("Data Label Settings")]
        public DataLabelBorderVisibility DataLabelBorderVisibility { get { return _dataLabelBorderVisibility; } set { Set(ref _dataLabelBorderVisibility, value, "DataLabelBorderVisibility", PropertyChangedEffectType.Layout); } }

        /// <summary>
        /// Distance of the data label from the marker; NaN takes the series' setting.
        /// </summary>
        [Category("Data Label Settings")]
        public double DataLabelDistanceToMarker { get { return _dataLabelDistanceToMarker; } set { Set(ref _dataLabelDistanceToMarker, value, "DataLabelDistanceToMarker", PropertyChangedEffectType.Layout); } }

        /// <summary>
        /// Direction of the data label from the marker in degrees clockwise from the top; NaN takes the series' setting.
        /// </summary>
        [Category("Data Label Settings")]
        public double DataLabelAngle { get { return _dataLabelAngle; } set { Set(ref _dataLabelAngle, value, "DataLabelAngle", PropertyChangedEffectType.Layout); } }

        [Category("Pyramid and Funnel Properties")]
        public DataLabelPyramidOrFunnelPosition PyramidOrFunnelLabelPos { get { return _pyramidOrFunnelLabelPos; } set { Set(ref _pyramidOrFunnelLabelPos, value, "PyramidOrFunnelLabelPos", PropertyChangedEffectType.Layout); } }

        /// <summary>
        /// Returns the X value, or the Y value: as given (RealValue) or the bottom or top of its extent as the series
        /// ranges last set it (stacked series stack on the points before them). A point has no Z value (NaN).
        /// </summary>
        public double GetValueByIndex(DataPointComponentIndex index, GetValueMode mode)
        {
            switch (index)
            {
                case DataPointComponentIndex.X:
                    return _xValue;
                case DataPointComponentIndex.Y:
                    if (mode == GetValueMode.MinValue)
                    {
                        return _minYValue;
                    }
                    return mode == GetValueMode.MaxValue ? _maxYValue : _yValue;
                default:
                    return double.NaN;
            }
        }

        internal void SetMinYValue(double value)
        {
            _minYValue = value;
        }

        internal void SetMaxYValue(double value)
        {
            _maxYValue = value;
        }

        private void Set<T>(ref T field, T value, string propertyName, PropertyChangedEffectType effect)
        {
            if (Equals(field, value))
            {
                return;
            }
            field = value;
            OnPropertyChanged(propertyName);
            OnChartElementPropertyChanged(this, effect);
        }
    }
}
