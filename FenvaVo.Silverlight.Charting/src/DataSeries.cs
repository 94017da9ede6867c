using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using FenvaVo.Silverlight.Common;
using AnimationType = FenvaVo.Silverlight.Common.AnimationStyle;

namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    /// Series consists of a collection of DataPoints
    /// </summary>
    public class DataSeries : LogicalSeriesChartElement, IUIProvider
    {

        #region member data
        private DORVANEXChart                  _parentChart;//Chart instance that contains the series
        private IChartSeries              _series;     // Underlying series corresponding to _category
        private SeriesCategory            _category;   // Series type that determines which type of InternalSeries class to create
        private SeriesStackType           _stackType;  // if _category==SeriesCategory::STACK, _stackType decides the details of the stacking. ignored otherwise
        private int                       _groupID;    // used in bar and column charts to determine series that should be grouped together. zero default
        private double _DoughnutHolePercent = 30.0;
        private double _depthPercent        = 20.0;     // for 3d charts, determines rectangle depth as a percentage of width
        private double _pyramidRotation     = 20.0;     // Pyramid rotation value (angle from 2D model or front face to viewer direction)
        private double _gap                 = 10.0;     // Gap between pyramid and funnel blocks
        private DataPointCollection       _dataPoints; // collection of datapoints
        private ColorEachDataPointType    _colorEachDataPoint; // whether to color each datapoints with a different color
        private IncludeDataPointsInLegendType _includeDataPointsInLegend;   // whether datapoints of the series show up in the legend as well
        private DataLabelVisibility       _dataLabelVisibility;   // whether datapoints are labeled with their values
        private MarkerType                _markerType; // Marker type
        private double                    _markerSize; // Size of the arker
        private double                    _dataLabelAngle; // angle of inclination of the label text
        private DataLabelBorderVisibility _dataLabelBorderVisibility; // whether we show a small border between the label and the corresponding data point
        private bool                      _isClosed;   // used in plotting line and spline charts (I think this close the first and the last point together)
        private bool                      _isFilled;   // whether line and spline chart will be a filled shape like a donut
        private SplineType                _splineType; // type of spline interpolation to use for a spline chart
        private double                    _explosion;  // used in pie and doughnut charts
        private double                    _initialAngle; // used in pie and doughnut charts
        private bool                      _fitToPlotArea; // used in pie and doughnut charts
        private double _openCloseBarSizePercent = 40.0;
        private StockSeriesType _stockSeriesType;
        private double _funnelNeckHeightPercent = 50.0;
        private double _funnelNeckWidthPercent = 50.0;
        private double _funnelNeckHeightValue;
        private FunnelNeckHeightType _funnelNeckHeightType;
        private bool _isCircularBase;
        private DataLabelPyramidOrFunnelPosition _pyramidOrFunnelLabelPos = DataLabelPyramidOrFunnelPosition.Right;

        private int     _xAxisID;    //id of the x-axis with which daa is scaled
        private int     _yAxisID;    //id of the y-axis with which data is scaled

        private SeriesGradientType _seriesGradient;
        private double _animationOneByOneOverlapRatio;
        #endregion


        #region Constructor
        /// <summary>
        /// Constructor 
        /// </summary>
        public DataSeries()
        {
            _dataPoints = new DataPointCollection();
            _dataPoints.CollectionChanged += 
                new NotifyCollectionChangedEventHandler(OnDataPointCollectionChanged);
            _category           = SeriesCategory.Default;
            _stackType          = SeriesStackType.Default;
            _groupID            = 0;
            DisplayOnPrimaryAxes(true);

        }
        #endregion
        
        #region Properties

        /// <summary>
        /// AnimationType dependency property: 
        /// Allows property setter and getter to use  SetValue and GetValue so that animation works
        /// </summary>
        public static readonly DependencyProperty SeriesAnimationTypeProperty =
            DependencyProperty.Register(
            "SeriesAnimationType",
            typeof(SeriesAnimationType),
            typeof(DataSeries),
            new PropertyMetadata(SeriesAnimationType.Default));

        /// <summary>
        /// Get/Set AnimationType
        /// </summary>
        [Category("Animation")]
        public SeriesAnimationType SeriesAnimationType
        {
            set { SetValue(SeriesAnimationTypeProperty, value); }
            get { return (SeriesAnimationType)GetValue(SeriesAnimationTypeProperty); }
        }

        /// <summary>
        /// AnimationType dependency property: 
        /// Allows property setter and getter to use  SetValue and GetValue so that animation works
        /// </summary>
        public static readonly DependencyProperty AnimationTypeProperty =
            DependencyProperty.Register(
            "AnimationType",
            typeof(AnimationType),
            typeof(DataSeries),
            new PropertyMetadata(AnimationType.Simple));

        /// <summary>
        /// Get/Set AnimationType
        /// </summary>
        [Category("Animation")]
        public AnimationType AnimationType
        {
            set { SetValue(AnimationTypeProperty, value); }
            get { return (AnimationType)GetValue(AnimationTypeProperty); }
        }


        /// <summary>
        /// AnimationDuration dependency property: 
        /// Allows property setter and getter to use  SetValue and GetValue so that animation works
        /// </summary>
        public static readonly DependencyProperty AnimationDurationProperty =
            DependencyProperty.Register(
            "AnimationDuration",
            typeof(double),
            typeof(DataSeries),
            new PropertyMetadata(0.5, OnAnimationDurationChanged));

        /// <summary>
        /// Get/Set AnimationDuration
        /// </summary>
        [Category("Animation")]
        public double AnimationDuration
        {
            set { SetValue(AnimationDurationProperty, value); }
            get { return (double)GetValue(AnimationDurationProperty); }
        }

        private static void OnAnimationDurationChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            double duration = System.Convert.ToDouble(e.NewValue);
            // An out-of-range duration throws only in the designer. At runtime it is reset to the
            // 0.5 default. Writing that value back re-enters this callback, and 0.5 passes the
            // check, so the recursion stops.
            if (duration < 0.0 || duration > 10.0)
            {
                if (DesignerProperties.IsInDesignTool)
                    throw new ArgumentOutOfRangeException("Animation duration must be in range [0, 10] seconds.");
                (sender as DataSeries).AnimationDuration = 0.5;
            }
        }

        /// <summary>
        /// Get/Set AnimationOneByOneOverlapRatio
        /// </summary>
        [Category("Animation")]
        public double AnimationOneByOneOverlapRatio
        {
            set 
            {
                // Outside [0, 1] this throws in the designer. At runtime it stores 0, which makes
                // points animate in sequence with no overlap.
                if (value < 0.0 || value > 1.0)
                {
                    if (DesignerProperties.IsInDesignTool) 
                        throw new ArgumentOutOfRangeException("Animation overlap ratio must be in range [0, 1].");
                    else 
                        value = 0.0;
                }
                _animationOneByOneOverlapRatio = value; 
            }
            get { return _animationOneByOneOverlapRatio; }
        }
        
        /// <summary>
        /// [readonly] animation type to use for the series as a whole
        /// </summary>
        public SeriesAnimationType ActualSeriesAnimationType
        {
            get
            {
                if (SeriesAnimationType != SeriesAnimationType.Default)
                    return SeriesAnimationType;
                
                // This dereferences _series without a null check, so it needs a renderer to exist,
                // which happens once a category is set, the series is attached, or points are
                // added.
                return _series.GetActualAnimationType();
            }
        }
        /// <summary>
        /// [readonly] effective ratio of overlap between the animation of successive datapoints
        /// </summary>
        public double ActualAnimationOneByOneRatio
        {
            get 
            {
                // NaN and out-of-range values are treated as unset. The default then depends on
                // the category: 0.5 overlap for single-series kinds such as pie and funnel, and 0
                // otherwise.
                if (Double.IsNaN(_animationOneByOneOverlapRatio) || 
                        _animationOneByOneOverlapRatio < 0.0 || _animationOneByOneOverlapRatio > 1.0)
                {
                    if(IsSingleSeriesCategory) return 0.5;
                    else return 0.0;
                }
                return _animationOneByOneOverlapRatio; 
            }
        }
        [Category("Common Properties")]
        internal bool UseRangeForMinMax { get { return true; }}
        /// <summary>
        /// When ColorEach is specified, each Datapoints is given a different color
        /// </summary>
        [Category("Common Properties")]
        public ColorEachDataPointType ColorEachDataPoint
        {
            set
            {
                if (_colorEachDataPoint != value)
                {
                    _colorEachDataPoint = value;
                    OnPropertyChanged("ColorEachDataPoint");
                    OnChartElementPropertyChanged(this,PropertyChangedEffectType.Layout);
                }
            }
            get
            {
                return _colorEachDataPoint;
            }
        }

        /// <summary>
        /// showDataMarkers dependency property: 
        /// Allows property setter and getter to use  SetValue and GetValue so that animation works
        /// </summary>
        public static readonly DependencyProperty ShowDataMarkersProperty =
            DependencyProperty.Register(
            "ShowDataMarkers",
            typeof(bool),
            typeof(DataSeries),
            new PropertyMetadata(true, OnShowDataMarkersChanged));

        /// <summary>
        /// Get/Set ShowDataMarkers
        /// </summary>
        [Category("Common Properties")]
        public bool ShowDataMarkers
        {
            set { SetValue(ShowDataMarkersProperty, value); }
            get { return (bool)GetValue(ShowDataMarkersProperty); }
        }
        private static void OnShowDataMarkersChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DataSeries ds = sender as DataSeries;
			// When this change this affact the appearance in chart only.
            ds.OnPropertyChanged("ShowDataMarkers");
            ds.OnChartElementPropertyChanged(ds, PropertyChangedEffectType.Layout);
        }

        /// <summary>
        /// whether data points in the series show up with labels
        /// </summary>
        [Category("Common Properties")]
        public DataLabelVisibility DataLabelVisibility
        {
            set
            {
                if(_dataLabelVisibility        != value)
                {
                    _dataLabelVisibility        = value;
                    OnPropertyChanged("DataLabelVisibility");
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                }
            }
            get
            {
                return _dataLabelVisibility;
            }
        }

        /// <summary>
        /// whether datapoints in the series show up in the legend
        /// </summary>
        [Category("Common Properties")]
        public IncludeDataPointsInLegendType IncludeDataPointsInLegend
        {
            set
            {
                if (_includeDataPointsInLegend != value)
                {
                    _includeDataPointsInLegend = value;
                    OnPropertyChanged("IncludeDataPointsInLegend");
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                }
            }
            get
            {
                return _includeDataPointsInLegend;
            }
        }
        /// <summary>
        /// [readonly] value that takes into account automatic decision of whether to Include in legend based on IncludeDataPointsInLegendType::DEFAULT
        /// </summary>
        public bool ActualIncludeDataPointsInLegend
        {
            get
            {
                switch (_includeDataPointsInLegend)
                {
                    case IncludeDataPointsInLegendType.Include: return true;
                    case IncludeDataPointsInLegendType.NotInclude: return false;
                    // With Default, only single-series kinds such as pie, doughnut, pyramid and
                    // funnel list each point in the legend.
                    default: return IsSingleSeriesCategory;
                }
            }
        }

        /// <summary>
        /// What type of shape the marker is: Circle, Cross, Diamond etc...
        /// </summary>
        [Category("Common Properties")]
        public MarkerType MarkerType
        {
            set
            {
                if(_markerType != value)
                {
                    _markerType = value;
                    OnPropertyChanged("MarkerType");
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                }
            }
            get
            {
                return _markerType;
            }
        }

        /// <summary>
        /// Size of the data point marker
        /// </summary>
        [Category("Common Properties")]
        public double MarkerSize
        {
            set
            {
                if(_markerSize != value)
                {
                    // A negative size throws at runtime too, unlike the percentage properties,
                    // which fall back to a default.
                    if(value < 0.0)
                    {
                        throw new ArgumentOutOfRangeException("MarkerSize", "Marker size can't be negative.");
                    }
                    _markerSize = value;
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                    OnPropertyChanged("MarkerSize");
                }
            }
            get
            {
                return _markerSize;
            }
        }

        /// <summary>
        /// whether we use small border to jionthe data label with its corresponding data point
        /// </summary>
        [Category("Common Properties")]
        public DataLabelBorderVisibility DataLabelBorderVisibility
        {
            set
            {
                if(value != _dataLabelBorderVisibility)
                {
                    _dataLabelBorderVisibility = value;
                    OnChartElementPropertyChanged(this,PropertyChangedEffectType.Layout);
                    OnPropertyChanged("DataLabelBorderVisibility");
                }
            }
            get
            {
                return _dataLabelBorderVisibility;
            }
        }

        /// <summary>
        /// [readonly]value that determines the actual visibility of the label configured witht he DataLabelBorderVisibility in combination with the Category
        /// </summary>
        public DataLabelBorderVisibility ActualDataLabelBorderVisibility
        {
            get
            {
                // AccordingToType resolves to Visible for single-series kinds and to Hidden
                // otherwise.
                if (DataLabelBorderVisibility != DataLabelBorderVisibility.AccordingToType) return _dataLabelBorderVisibility;

                if (IsSingleSeriesCategory) return DataLabelBorderVisibility.Visible;

                return DataLabelBorderVisibility.Hidden;
            }
        }

        /// <summary>
        /// How far away the data label is from the marker
        /// </summary>
        public static readonly DependencyProperty DataLabelDistanceToMarkerProperty =
            DependencyProperty.Register(
            "DataLabelDistanceToMarker",
            typeof(double),
            typeof(DataSeries),
            new PropertyMetadata(20.0, OnDataLabelDistanceToMarkerChanged));
        /// <summary>
        /// How far away the data label is from the marker
        /// </summary>
        [Category("Common Properties")]
        public double DataLabelDistanceToMarker
        {
            set
            {
                SetValue(DataLabelDistanceToMarkerProperty, value);
            }
            get
            {
                return (double)GetValue(DataLabelDistanceToMarkerProperty);
            }
        }

        private static void OnDataLabelDistanceToMarkerChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            DataSeries ds = sender as DataSeries;
            ds.OnChartElementPropertyChanged(ds,PropertyChangedEffectType.Layout);
            ds.OnPropertyChanged("DataLabelDistanceToMarker");
        }
        /// <summary>
        /// angle of the Data Label. Useful when megalabels are stacked over another along the x = axis
        /// and there is insufficent space to display them horizontally
        /// </summary>
        [Category("Common Properties")]
        public double DataLabelAngle
        {
            set
            {
                if(_dataLabelAngle != value)
                {
                    _dataLabelAngle    = value;
                    OnChartElementPropertyChanged(this,PropertyChangedEffectType.Layout);
                    OnPropertyChanged("DataLabelAngle");
                }
            }
            get
            {
                return _dataLabelAngle;
            }
        }

        /// <summary>
        /// User-specified (overriding the default) gradient effect for series that have gradient rendered option (rather than SOLIDFILL)
        /// </summary>
        public SeriesGradientType SeriesGradient
        {
            set
            {
                if (_seriesGradient != value)
                {
                    _seriesGradient = value;
                    OnPropertyChanged("SeriesGradient");
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Appearance);
                }
            }
            get
            {
                return _seriesGradient;
            }
        }
        /// <summary>
        /// [readonly] user-desired gradienttype for the Series
        /// </summary>

        public GradientType ActualSeriesGradient
        {
            get
            {
                int type8;

                // check if user specified any gradient type.Use it if yes.
                if (SeriesGradient != SeriesGradientType.Default)
                {
                    // SeriesGradientType keeps Default as its first member, so subtracting one
                    // maps the rest onto GradientType by position. Inserting or reordering members
                    // in either enum breaks this mapping.
                    type8 = System.Convert.ToInt32(SeriesGradient) - 1; //null out default enum
                    return (GradientType)type8;
                }

                // user did not specify a gradient type. Figure out based on the type of series
                SeriesCategory catUsed = ActualCategory;
                switch (catUsed)
                {
                    case SeriesCategory.Pie:
                    case SeriesCategory.Doughnut:
                        return GradientType.PieDoughnutGradient;

                    case SeriesCategory.Column:
                    case SeriesCategory.Funnel:
                    case SeriesCategory.Funnel3D:
                        return GradientType.HorizontalRectGradient;

                    case SeriesCategory.Bar:
                        return GradientType.VerticalRectGradient;

                    case SeriesCategory.Area:
                    case SeriesCategory.SplineArea:
                        return GradientType.RadialRectGradient;

                    // A 3D pyramid with a circular base uses the horizontal gradient. A
                    // rectangular base falls through to the cylinder gradient.
                    case SeriesCategory.Pyramid3D:
                        if (IsCircularBase)
                            return GradientType.HorizontalRectGradient;
                        break;

                    case SeriesCategory.Line:
                    case SeriesCategory.SplineLine:
                        // A line is drawn with the area's radial gradient only when it is both
                        // closed and filled.
                        if (IsClosed && IsFilledShape)
                            return GradientType.RadialRectGradient;
                        break;
                }
                return GradientType.VerticalCylinderGradient;
            }
        }

        public ColorEachDataPointType ActualColorEachDataPointType
        {
            get
            {
                // With Default, single-series kinds color each point and all other kinds use one
                // color per series.
                if (ColorEachDataPoint != ColorEachDataPointType.Default) return _colorEachDataPoint;

                if (IsSingleSeriesCategory) return ColorEachDataPointType.ColorEach;

                return ColorEachDataPointType.NotColorEach;
            }
        }

        /// <summary>
        /// [readonly] Actual decision of whether we display data labels, by takign into account theDataLabelVisibilityType::DEFAULT
        /// </summary>
        public DataLabelVisibility ActualDataLabelVisibility
        {
            get
            {
                SeriesCategory actualCategory = ActualCategory;

                // Stock series never show data labels, whatever DataLabelVisibility holds.
                if (actualCategory == SeriesCategory.Stock)
                    return DataLabelVisibility.Collapsed;

                if (_dataLabelVisibility != DataLabelVisibility.Default)  return _dataLabelVisibility;

                if(IsSingleSeriesCategory) return DataLabelVisibility.Visible;

                return DataLabelVisibility.Collapsed;
            }
        }

        /// <summary>
        /// Property that is used with line and spline charts to close the first and the last point together
        /// </summary>
        [Category("Curve Properties")]
        public bool IsClosed
        {
            set
            {
                if (_isClosed != value)
                {
                    _isClosed = value;
                    OnPropertyChanged("IsClosed");
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                }
            }
            get
            {
                return _isClosed;
            }
        }

        /// <summary>
        /// whether Line and Spline charts will be a filled shape like a donut..useful when IsClosed==true
        /// </summary>
        [Category("Curve Properties")]
        public bool IsFilledShape
        {
            set
            {
                if (_isFilled != value)
                {
                    _isFilled = value;
                    OnPropertyChanged("IsFilledShape");
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                }
            }
            get
            {
                return _isFilled;
            }
        }

        /// <summary>
        /// type of spline interpolation to use for a spline chart
        /// </summary>
        [Category("Curve Properties")]
        public SplineType SplineType
        {
            set
            {
                if (_splineType != value)
                {
                    _splineType = value;
                    OnPropertyChanged("SplineType");
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                }
            }
            get
            {
                return _splineType;
            }
        }

        /// <summary>
        /// One Slice of a a pei or doughnut chart is separated from the others and made prominent in the graph
        /// </summary>
        [Category("Pie and Doughnut Properties")]
        public double Explosion
        {
            set
            {
                if (_explosion!=value)
                {
                    //clamp value
                    value = MathUtils.dorvanex_clamp(value, 0, 150);
                    _explosion = value;
                    OnPropertyChanged("Explosion");
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                }
            }
            get
            {
                return _explosion;
            }
        }

        /// <summary>
        /// Angle between the x-axis and the point marking the center of the first slice in a polar chart
        /// </summary>
        [Category("Pie and Doughnut Properties")]
        public double InitialAngle
        {
            set
            {
                if (_initialAngle != value)
                {
                    _initialAngle = value;
                    OnPropertyChanged("InitialAngle");
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                }
            }
            get
            {
                return _initialAngle;
            }
        }

        /// <summary>
        /// whether a polar chart is always fit to the available plot area
        /// </summary>
        [Category("Pie and Doughnut Properties")]
        public bool FitToPlotArea
        {
            set
            {
                if (_fitToPlotArea != value)
                {
                    _fitToPlotArea = value;
                    OnPropertyChanged("FitToPlotArea");
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                }
            }
            get
            {
                return _fitToPlotArea;
            }
        }

        /// <summary>
        /// Doughnut Hole as a percent of doughnut radius
        /// </summary>
        [Category("Pie and Doughnut Properties")]
        public double DoughnutHolePercent
        {
            set
            {
                if (_DoughnutHolePercent != value)
                {
                    // At runtime an out-of-range value sets the hole to 0 with no change
                    // notification, so the chart keeps its old layout until something else
                    // triggers one.
                    if (value < 0.0 || value > 100.0)
                    {
                        if(DesignerProperties.IsInDesignTool) 
                            throw new ArgumentOutOfRangeException("DoughnutHolePercent must be in range [0, 100]");
                        else 
                            _DoughnutHolePercent = 0.0;
                    }
                    else
                    {
                        _DoughnutHolePercent = value;
                        OnPropertyChanged("DoughnutHolePercent");
                        OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                    }
                }
            }
            get
            {
                return _DoughnutHolePercent;
            }
        }

        /// <summary>
        /// Stacking depth of a 3D pyramid as a percentage of the height of the Pyramid
        /// </summary>
        [Category("Pyramid and Funnel Properties")]
        public double DepthPercent
        {
            set
            {
                // Out-of-range input becomes 30 and then the result is clamped to [25, 50]. For
                // example, 10 becomes 25 and 150 becomes 30. The field's initial value of 20 lies
                // outside that clamp range.
                if (value < 0.0 || value > 100.0)
                {
                    value = 30.0f; // Use default value if value is not valid
                }
                // Depth percent of pyramid and funnel is range from 25 to 50
                value = MathUtils.dorvanex_clamp(value, 25, 50);
                if (value != _depthPercent)
                {
                    _depthPercent = value;
                    OnPropertyChanged("DepthPercent");
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                }
            }

            get
            {
                return _depthPercent;
            }
        }

        /// <summary>
        /// Whether we use circular base rather than rectangular for 3D pyramid and funnel
        /// </summary>
        [Category("Pyramid and Funnel Properties")]
        public bool IsCircularBase
        {
            set
            {
                if (value != _isCircularBase)
                {
                    _isCircularBase = value;
                    OnPropertyChanged("IsCircularBase");
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                }
            }
            get
            {
                return _isCircularBase;
            }
        }

        /// <summary>
        /// Pyramid rotation angle in degrees. Default pyramid rotation angle is 20 degrees (default in PowerPoint as well).
        /// </summary>
        [Category("Pyramid and Funnel Properties")]
        public double PyramidRotation
        {
            set
            {
                // Out of range becomes 0 at runtime. Values beyond ±75 snap to ±90. For example,
                // 80 is stored as 90, and -76 as -90.
                if (value < -90 || value > 90)
                {
                    if (DesignerProperties.IsInDesignTool)
                        throw new ArgumentOutOfRangeException("Pyramid rotation should be in range [-90, 90] degrees.");
                    else
                        value = 0;
                }
                // Align to 4 directions (left, right, up and down) to fireworks can be generated
                if (value < -75) value = -90;
                if (value > 75) value = 90;
                if (value != _pyramidRotation)
                {
                    _pyramidRotation = value;
                    OnPropertyChanged("PyramidRotation");
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                }
            }
            get
            {
                return _pyramidRotation;
            }
        }

        /// <summary>
        /// Gap between pyramid and funnel blocks. 0-100 means 0%-100% of the size of (trianlge) block
        /// </summary>
        [Category("Pyramid and Funnel Properties")]
        public double Gap
        {
            set
            {
                // Outside [0, 100] this throws in the designer and falls back to 0 at runtime.
                if (value < 0 || value > 100)
                {
                    if (DesignerProperties.IsInDesignTool)
                        throw new ArgumentOutOfRangeException("Gap between pyramid and funnel blocks should be in range [0, 100].");
                    else
                        value = 0;
                }
                if (value != _gap)
                {
                    _gap = value;
                    OnPropertyChanged("Gap");
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                }
            }
            get
            {
                return _gap;
            }
        }

        /// <summary>
        /// Height of the Funnel Neck in data space. Alternatively we can specify this as a percentage
        /// </summary>
        [Category("Pyramid and Funnel Properties")]
        public double FunnelNeckHeightValue
        {
            set {
                if(_funnelNeckHeightValue != value)
                {
                    _funnelNeckHeightValue = value;
                    OnPropertyChanged("FunnelNeckHeightValue");
                    OnChartElementPropertyChanged(this,PropertyChangedEffectType.Layout);
                }
            }
            get { return _funnelNeckHeightValue; }
        }
        
        /// <summary>
        /// Height of the Funnel Neck in percentage of the entire pyramid or funnel height
        /// </summary>
        [Category("Pyramid and Funnel Properties")]
        public double FunnelNeckHeightPercent
        {
            set
            {
                if(_funnelNeckHeightPercent != value)
                {
                    // Values outside [10, 100] fall back to 50. The check runs only after the
                    // inequality test, so an invalid value stores 50 and raises a notification
                    // even when 50 is already stored.
                    if(value < 10.0 || value > 100)
                    {
                        value = 50.0f; // Use default value if value is not valid
                    }
                    _funnelNeckHeightPercent = value;
                    OnPropertyChanged("FunnelNeckHeightPercent");
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                }
            }
            get { return _funnelNeckHeightPercent; }
        }
        


        /// <summary>
        /// Denotes the type in prperty FunnelNeckHeight specifies its value in (absolute value or percentage)
        /// </summary>
        [Category("Pyramid and Funnel Properties")]
        public FunnelNeckHeightType FunnelNeckHeightType
        {
            set 
            {
                if(_funnelNeckHeightType != value)
                {
                    _funnelNeckHeightType = value;
                    OnPropertyChanged("FunnelNeckHeightType");
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                }
            }
            get { return _funnelNeckHeightType; }
        }

        /// <summary>
        /// Width of the funnel neck given in terms of the width of the lowest block in the pyramid/funnel
        /// </summary>
        [Category("Pyramid and Funnel Properties")]
        public double FunnelNeckWidthPercent
        {
            set
            {
                if(_funnelNeckWidthPercent != value)
                {
                    // Values outside [10, 100] fall back to 50, as in FunnelNeckHeightPercent.
                    if(value < 10.0 || value > 100)
                    {
                        value = 50.0; // Use default value if value is not valid
                    }
                    _funnelNeckWidthPercent = value;
                    OnPropertyChanged("FunnelNeckWidthPercent");
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                }
            }
            get { return _funnelNeckWidthPercent; }
        }

        /// <summary>
        /// whether the data labels are joined to the Data Points or by themselves on the left or right side
        /// </summary>
        [Category("Pyramid and Funnel Properties")]
        public DataLabelPyramidOrFunnelPosition PyramidOrFunnelLabelPos 
        {
            set 
            {
              if(_pyramidOrFunnelLabelPos != value)
              {
                _pyramidOrFunnelLabelPos = value;
                OnPropertyChanged("PyramidOrFunnelLabelPos");
                OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
              }
            }
            get{ return _pyramidOrFunnelLabelPos; }
        }

        /// <summary>
        /// Width of the Open/Close marker of vertical lines in a Stock Chart as a percentage of the total bar size
        /// </summary>
        [Category("Stock Properties")]
        public double OpenCloseBarSizePercent
        {
            set
            {
                if (_openCloseBarSizePercent != value)
                {
                    // Outside [0, 100] this throws in the designer and falls back to 40 at
                    // runtime.
                    if (value < 0.0 || value > 100.0)
                    {
                        if (DesignerProperties.IsInDesignTool) 
                            throw new ArgumentOutOfRangeException("OpenCloseBarSizePercent must be in range [0, 100]");
                        value = 40.0;
                    }
                    _openCloseBarSizePercent = value;
                    OnPropertyChanged("OpenCloseBarSizePercent");
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                }
            }
            get
            {
                return _openCloseBarSizePercent;
            }
        }


        /// <summary>
        /// Specify whether we want OHLC or Volume type of a Stock Chart
        /// </summary>
        [Category("Stock Properties")]
        public StockSeriesType StockSeriesType
        {
            set
            {
                if (_stockSeriesType != value)
                {
                    _stockSeriesType = value;
                    OnPropertyChanged("StockSeriesType");
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                }
            }
            get
            {
                return _stockSeriesType;
            }
        }

        public int UIDataPointCount
        {
            get
            {
                if (_series == null) return 0;
                else
                    return _series.GetUIDataPointCount();
            }
        }
        
        /// <summary>
        /// [readonly] whether the series category is one of the pyramid, funnel or pie/doughnut types
        /// </summary>
        public bool IsSingleSeriesCategory
        {
            get
            {
                SeriesCategory actualCategory = ActualCategory;
                return actualCategory == SeriesCategory.Pie ||
                        actualCategory == SeriesCategory.Doughnut ||
                        actualCategory == SeriesCategory.Pyramid ||
                        actualCategory == SeriesCategory.Pyramid3D ||
                        actualCategory == SeriesCategory.Funnel ||
                        actualCategory == SeriesCategory.Funnel3D;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Subscribe to the event for the individual datapoint
        /// </summary>
        /// <param name="dataPoints"></param>
        internal void SubscribeToDataPointEvents(IList dataPoints = null)
        {
            if (dataPoints == null) dataPoints = _dataPoints;

            // The check is made against the field and not against the argument, so an explicit
            // list is ignored when the series currently has no collection.
            if (_dataPoints != null)
            {
                foreach (DataPoint curr in dataPoints)
                {
                    curr.ChartElementPropertyChanged += OnChartElementPropertyChanged;
                    curr.PropertyChanged += OnDataPointPropertyChanged;
                }
            }
        }

        private void OnDataPointPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
           if(_parentChart != null) 
             _parentChart.OnRaiseDataPointPropertyChanged( new DataPointPropertyChangedEventArgs(this, sender as DataPoint, e.PropertyName));
        }

        /// <summary>
        /// unsubscribe to the event for the given chart point
        /// </summary>
        /// <param name="dataPoints"></param>
        internal void UnsubscribeFromDataPointEvents(IList dataPoints = null)
        {
            // Like SubscribeToDataPointEvents, this does nothing when the series currently holds
            // no collection, even if a list is passed.
            if (dataPoints == null) dataPoints = _dataPoints;

            if (_dataPoints != null)
            {
                foreach (DataPoint curr in dataPoints)
                {
                    curr.ChartElementPropertyChanged -= OnChartElementPropertyChanged;
                    curr.PropertyChanged -= OnDataPointPropertyChanged;
                }
            }
        }
        /// <summary>
        /// If one of our datapoints were changed, just force re-rendering everything
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnChartElementPropertyChanged(object sender, ChartElementPropertyChangedEventArgs e)
        {
            OnChartElementPropertyChanged(e.Element, e.Effect);
        }
        /// <summary>
        /// if our data point collection changes, we should update so that the other stuff gets to know and
        /// mark that series data has changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDataPointCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A renderer is created lazily on the first collection change, so adding points to a
            // series whose Category was never set still gives it a series object.
            if (_series == null)
            {
                _series = OnCreateSeries(_category);
            }
            // Unsubscribe removed points before subscribing new ones, so a Replace that puts back
            // the same point still ends with exactly one handler.
            if (e.OldItems != null)
            {
                if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Replace)
                {
                    UnsubscribeFromDataPointEvents(e.OldItems);
                }
            }

            if (e.NewItems != null)
            {
                if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
                {
                    SubscribeToDataPointEvents(e.NewItems);
                }
            }
            // A Reset carries no OldItems, so earlier points cannot be unsubscribed here. The
            // handler resubscribes every current point, and a point that stays in the collection
            // through a Reset can end up with two handlers.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                SubscribeToDataPointEvents();
            }

            if (_parentChart != null)
            {
                // Listeners are told of the change before the layout is rebuilt. With no parent
                // chart only the subscriptions are updated.
                _parentChart.OnRaiseDataPointCollectionChanged(new DataPointCollectionChangedEventArgs(this, sender as DataPointCollection, e));
                _parentChart.AdjustLayout(true);
            }
        }
        /// <summary>
        /// internal function that allows series to notify the parent that it has chanded
        /// </summary>
        /// <param name="parent"></param>
        internal void SetParentChart(DORVANEXChart parent)         
        {
            // Unsubscribe from the previous chart before replacing it, otherwise the old chart
            // keeps calling OnChartPropertyChanged on this series. A null parent is allowed, and
            // SubscribeToChartEvents ignores it.
            SubscribeToChartEvents(_parentChart,false);
            _parentChart    = parent;
            SubscribeToChartEvents(_parentChart,true);

            // A series left at Default follows the chart's DefaultCategory, so attaching to a
            // chart rebuilds the renderer from that category. A series created before attachment
            // has a Line renderer, or none at all.
            if (_parentChart != null && _category == SeriesCategory.Default)
            {
                OnCategoryChanged(_category);
            }
        }

        /// <summary>
        /// get the chart this series belongs to
        /// </summary>
        /// <returns></returns>
        public DORVANEXChart GetParentChart()
        {
            return _parentChart;
        }

        /// <summary>
        /// re-calc min-max values for the series..when user increments data values for example
        /// then we need to recompte min-max
        /// </summary>
        public void RecalcMinMaxValues()
        {
            if (_series != null) _series.RecalcMinMaxValues();
        }

        /// <summary>
        /// apply a color theme color to each series in the chart
        /// </summary>
        public virtual int ApplyThemeColors(ColorTheme theme, int seriesIndex)
        {
            // This needs an existing renderer. The returned int comes from the renderer's
            // ApplyThemeColors.
            return _series.ApplyThemeColors(theme, seriesIndex, ActualColorEachDataPointType == ColorEachDataPointType.ColorEach);
        }

        #region IPlotAreaAndLegendProvider

        /// <summary>
        /// underlying series that renders this data series
        /// </summary>
        internal IChartSeries ChartSeries
        {
            get { return _series; }
        }

        /// <summary>
        /// default category type to use for all series that has category type SeriesCategory::DEFAULT
        /// </summary>
        public SeriesCategory Category
        {
            set
            {
                if (_category != value)
                {
                    _category = value;
                    OnCategoryChanged(value);
                    OnPropertyChanged("Category");
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                }
            }
            get
            {
                return _category;
            }
        }

        /// <summary>
        /// [readonly] category actually used by the series, resolving SeriesCategory::DEFAULT through the parent chart
        /// </summary>
        public SeriesCategory ActualCategory
        {
            get
            {
                // With no chart to take a default from, a Default series resolves to Line, which
                // matches OnCreateSeries.
                if (_parentChart == null && _category == SeriesCategory.Default) return SeriesCategory.Line;

                if (_category == SeriesCategory.Default)
                    return SeriesCategoryFromChartCategory(_parentChart.DefaultCategory);

                return _category;
            }
        }

        /// <summary>
        /// maps the chart's default category to the corresponding series category
        /// </summary>
        internal SeriesCategory SeriesCategoryFromChartCategory(ChartCategory category)
        {
            // Chart categories that are not listed, including Polar and Radar, resolve to Line.
            SeriesCategory seriesCategory = SeriesCategory.Line;
            switch (category)
            {
                case ChartCategory.Line:
                case ChartCategory.Polar:
                case ChartCategory.Radar:
                    seriesCategory = SeriesCategory.Line;
                    break;
                case ChartCategory.SplineLine:
                    seriesCategory = SeriesCategory.SplineLine;
                    break;
                case ChartCategory.Area:
                    seriesCategory = SeriesCategory.Area;
                    break;
                case ChartCategory.SplineArea:
                    seriesCategory = SeriesCategory.SplineArea;
                    break;
                case ChartCategory.Column:
                    seriesCategory = SeriesCategory.Column;
                    break;
                case ChartCategory.Bar:
                    seriesCategory = SeriesCategory.Bar;
                    break;
                case ChartCategory.Pie:
                    seriesCategory = SeriesCategory.Pie;
                    break;
                case ChartCategory.Doughnut:
                    seriesCategory = SeriesCategory.Doughnut;
                    break;
                case ChartCategory.Pyramid:
                    seriesCategory = SeriesCategory.Pyramid;
                    break;
                case ChartCategory.Pyramid3D:
                    seriesCategory = SeriesCategory.Pyramid3D;
                    break;
                case ChartCategory.Funnel:
                    seriesCategory = SeriesCategory.Funnel;
                    break;
                case ChartCategory.Funnel3D:
                    seriesCategory = SeriesCategory.Funnel3D;
                    break;
                case ChartCategory.Stock:
                    seriesCategory = SeriesCategory.Stock;
                    break;
                case ChartCategory.Scatter:
                    seriesCategory = SeriesCategory.Scatter;
                    break;
            }
            return seriesCategory;
        }

        virtual internal IChartSeries OnCreateSeries(SeriesCategory newCategory)
        {
            if(newCategory==SeriesCategory.Default)
            {
                if (_parentChart != null)
                    newCategory = SeriesCategoryFromChartCategory(_parentChart.DefaultCategory);
                else
                    newCategory = SeriesCategory.Line;
            }
            switch (newCategory)
            {

                case SeriesCategory.Line:
                    _series = new LineSeries(this);
                    break;
                case SeriesCategory.SplineLine:
                    _series = new SplineLineSeries(this);
                    break;
                
                case SeriesCategory.Area:
                    _series = new AreaSeries(this);
                    break;
                case SeriesCategory.SplineArea:
                    _series = new SplineAreaSeries(this);
                    break;

                case SeriesCategory.Column:
                    _series = new ColumnSeries(this);
                    break;
                // Bar uses the same renderer as Column. ActualCategory still reports Bar, which
                // selects the vertical gradient.
                case SeriesCategory.Bar:
                    _series = new ColumnSeries(this);
                    break;

                case SeriesCategory.Pie:
                    _series = new PieSeries(this);
                    break;
                case SeriesCategory.Doughnut:
                    _series = new DoughnutSeries(this);
                    break;

                case SeriesCategory.Pyramid:
                    _series = new PyramidSeries(this);
                    break;
                case SeriesCategory.Pyramid3D:
                    _series = new Pyramid3DSeries(this);
                    break;

                case SeriesCategory.Funnel:
                    _series = new FunnelSeries(this);
                    break;
                case SeriesCategory.Funnel3D:
                    _series = new Funnel3DSeries(this);
                    break;

                case SeriesCategory.Stock:
                    _series = new StockSeries(this);
                    break;
                case SeriesCategory.Scatter:
                    _series = new ScatterSeries(this);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Invalid Category type.");
            }
            return _series;
        }

        virtual internal object OnCategoryChanged(SeriesCategory newCategory)
        {
            // Any previous renderer is replaced without ClearAllUIElements being called on it.
            IChartSeries r = OnCreateSeries(newCategory);
            if(_parentChart != null)
              _parentChart.AdjustLayout(true); // Layout need re-calc
            return r;
        }
        
        /// <summary>
        /// stacking details to use when at least one second in a group has "StackType":"STACK"
        /// (overriding the default used in the parent chart)
        /// </summary>
        public SeriesStackType StackType
        {
            set
            {
                if (_stackType != value)
                {
                    // Notifications are raised only when attached to a chart. Without a parent the
                    // value is stored silently and takes effect at the next layout.
                    _stackType = value; // Stacktype is series propety. don't adjust layout.
                    if (_parentChart != null)
                    {
                        OnPropertyChanged("StackType");
                        OnChartElementPropertyChanged(this, PropertyChangedEffectType.LayoutRecalcMinMax);
                    }
                }
            }
            get
            {
                return _stackType;
            }
        }
        /// <summary>
        /// [readonly] obtain actual type of stacking for the series by taking into account the value of the StackType 
        /// and the default stacking type for parent chart
        /// </summary>
        public ChartStackType ActualStackType
        {
            get
            {
                // SeriesStackType keeps Default ahead of the ChartStackType members, so
                // subtracting one aligns them by position. Both enums must keep the same order
                // after Default.
                if (_stackType != SeriesStackType.Default) return (ChartStackType)(Convert.ToInt32(_stackType) - 1);

                if (_parentChart == null) return ChartStackType.Normal;

                return _parentChart.DefaultStackType;
            }
        }

        /// <summary>
        /// used in bar and column charts to determine whether two seires, should be grouped together into one category
        /// </summary>
        public int GroupID
        {
            set
            {
                if (_groupID != value)
                {
                    _groupID = value;
                    OnPropertyChanged("GroupID");
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.LayoutRecalcMinMax);
                }
            }
            get
            {
                return _groupID;
            }
        }

        /// <summary>
        /// datapoints in the series
        /// </summary>
        public DataPointCollection DataPoints
        {
            set
            {
                if (_dataPoints != value)
                {
                    // Detach from the old collection, both its CollectionChanged and each point's
                    // events, before switching, so edits to the old collection no longer reach
                    // this series.
                    if (_dataPoints != null)
                    {
                        _dataPoints.CollectionChanged -=
                            new NotifyCollectionChangedEventHandler(OnDataPointCollectionChanged);
                        UnsubscribeFromDataPointEvents(_dataPoints);
                    }

                    // now make the changes
                    _dataPoints = value;
                    // The existing points of the new collection are subscribed here, because
                    // CollectionChanged reports only later changes. A null collection is accepted
                    // and leaves the series with no points.
                    SubscribeToDataPointEvents(_dataPoints);

                    if (_dataPoints != null)
                    {
                        _dataPoints.CollectionChanged +=
                            new NotifyCollectionChangedEventHandler(OnDataPointCollectionChanged);

                    }

                    if (_parentChart != null)
                    {
                        _parentChart.AdjustLayout(true); // Layout need re-calc
                    }
                }
            }
            get { return _dataPoints; }
        }

        /// <summary>
        /// minimum distance between data points for this data series. For example, for a column chart with two columns 3.0 and 6.0 apart,
        /// then the min distance is 3,0. This is used for the case where multiple charts series are included an a bar/column chart to
        /// determine best column size
        /// </summary>
        internal double MinDataPointDistance
        {
            get
            {
                // With no renderer, MaxValue is returned so this series never narrows the minimum
                // distance taken across series.
                if (_series == null) return double.MaxValue;
                return _series.GetMinDataPointDistance();
            }
        }
        #endregion

        #region AxisSpecifier Interface

        /// <summary>
        /// maps the series to the primary or the secondary pair of axes
        /// </summary>
        internal void DisplayOnPrimaryAxes(bool isPrimary)
        {
            // The primary pair uses axis ids 1 and 2 and the secondary pair uses 3 and 4. This
            // runs in the constructor, where _parentChart is still null.
            if (isPrimary)
            {
                YAxisID = 2;
                XAxisID = 1;
                return;
            }
            YAxisID = 4;
            XAxisID = 3;
        }

        /// <summary>
        /// [readonly] x-axis object that maps to one of the axes in Chart and may line on the top, bottom or at y=0 in a chart
        /// </summary>
        public ChartAxis XAxis
        {
            get
            {
                if (_parentChart == null) return null;

                return _parentChart.GetChartAxis(_xAxisID);
            }
        }
        /// <summary>
        /// [readonly] y-axis object that maps to one of the axes in Chart and may line on the top, bottom or at y=0 in a chart
        /// </summary>
        public ChartAxis YAxis
        {
            get
            {
                if (_parentChart == null) return null;

                return _parentChart.GetChartAxis(_yAxisID);
            }
        }

        /// <summary>
        /// The old axis is looked up by the current _xAxisID, and CalcMinMaxValues runs on it
        /// after _xAxisID changes.
        /// </summary>
        public int XAxisID
        {
            set
            {
                if (_xAxisID != value)
                {
                    // Tell the old axis that it is unmapping so that it can recompute its min max
                    ChartAxis oldChartAxis = _parentChart != null ? _parentChart.GetChartAxis(_xAxisID) : null;
                    _xAxisID = value;
                    if (oldChartAxis != null && oldChartAxis.Axis != null)
                        oldChartAxis.Axis.CalcMinMaxValues();
                    OnPropertyChanged("XAxisID");
                    OnChartElementPropertyChanged(this,PropertyChangedEffectType.Layout);
                }
            }
            get
            {
                return _xAxisID;
            }
        }
        /// <summary>
        /// The old axis is looked up by the current _yAxisID, and CalcMinMaxValues runs on it
        /// after _yAxisID changes.
        /// </summary>
        public int YAxisID
        {
            set
            {
                if (_yAxisID != value)
                {
                    // Tell the old axis that it is unmapping so that it can recompute its min max
                    ChartAxis oldChartAxis = _parentChart != null ? _parentChart.GetChartAxis(_yAxisID) : null;
                    _yAxisID = value;
                    if (oldChartAxis != null && oldChartAxis.Axis != null)
                        oldChartAxis.Axis.CalcMinMaxValues();
                    OnPropertyChanged("YAxisID");
                    OnChartElementPropertyChanged(this,PropertyChangedEffectType.Layout);
                }
            }
            get
            {
                return _yAxisID;
            }
        }

        #endregion
        #region Init
        /// <summary>
        /// subscribe to events in DORVANEXChart
        /// </summary>
        /// <param name="bool subscribe:"></param>
        private void SubscribeToChartEvents(DORVANEXChart chart, bool subscribe)
        {
            if (chart != null)
            {
                if (subscribe)
                    chart.PropertyChanged += OnChartPropertyChanged;
                else
                    chart.PropertyChanged -= OnChartPropertyChanged;
            }
        }
        /// <summary>
        /// handle events from Chart
        /// </summary>
        /// <param name="sender:"></param>
        /// <param name="e:"></param>
        private void OnChartPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // recreate the series if we change the default category
            if (e.PropertyName == "DefaultCategory" && _category == SeriesCategory.Default)
            {
                // The renderer is rebuilt only for Default series, because an explicit Category
                // does not depend on the chart. Min and max are then recomputed, since the new
                // renderer starts without them.
                OnCreateSeries(_category);
                RecalcMinMaxValues();
            }
        }
        #endregion Init
        #region IUIElements
        /// <summary>
        /// apply the transform to our shape...well see what this does ...there isn't a transform enforced yet!
        /// </summary>
        /// <param name="transform"></param>
        public void ApplyTransform(Transform transform)
        {
            // This needs an existing renderer, and there is no null check, unlike the GetUI
            // methods below.
            _series.ApplyTransform(transform);
        }

        public virtual FrameworkElement CreateLegendItem(int seriesIndex, int dataPointIndex)
        {
            if (_series == null || !Visible  || _parentChart == null) return null;

            // The legend index is the count of legend entries before this series among the visible
            // series. A color-each series adds one entry per point, others add one. For example, a
            // 4-point color-each series followed by a plain one puts this series at 5.
            int legendIndex = 0;
            Collection<DataSeries> series = _parentChart.VisibleSeries;
            // IndexOf is evaluated on every pass, and it returns -1 when this series is not
            // visible, which skips the loop.
            for(int index = 0; index < series.IndexOf(this); index++)
            {
                DataSeries s = series[index];
                if (s.ActualColorEachDataPointType == ColorEachDataPointType.ColorEach) 
                    legendIndex += s.DataPoints.Count;
                else legendIndex++;
            }

            return _series.CreateLegendItem(legendIndex, dataPointIndex);
        }

        public virtual string GetLegendLabelText(int seriesIndex, int dataPointIndex)
        {
            string text = null;
            // -1 asks for the series entry. The fallback label is 1-based, so seriesIndex 0
            // becomes "Series 1".
            if (dataPointIndex == -1)
            {
                text = ElementFormat.LegendLabelCustomText;
                if(text == null) text = "Series " + (seriesIndex + 1);
            }
            else 
            {   
                // The index must be a valid position in the current collection. No bounds check is
                // made here.
                DataPoint dataPoint = _dataPoints[dataPointIndex];
                text = dataPoint.ElementFormat.LegendLabelCustomText;
                string format = dataPoint.ElementFormat.LegendLabelFormat;
                // The format is taken from the point first, then from the series, then "G2", so
                // for example 1234.5 is shown as "1.2E+03".
                if (format == null) format = ElementFormat.LegendLabelFormat;
                if (format == null) format = "G2";
                if (text == null) text = dataPoint.YValue.ToString(format);
            }

            return text;
        }

        /// <summary>
        /// get the UI datapoints from the supporting classes
        /// </summary>
        /// <param name="ref List<TemplatedUIElement> dataPoints:"></param>
        public void GetUIDataPoints(ref Collection<TemplatedUIElement> dataPoints)
        {
            if (_series != null)
                _series.GetUIDataPoints(ref dataPoints);
        }
        /// <summary>
        /// get the UI datapoints from the supporting classes
        /// </summary>
        /// <param name="ref List<TemplatedUIElement> dataPoints:"></param>
        public void GetUIDataMarkers(ref Collection<TemplatedUIElement> dataMarkers)
        {
            if (_series != null)
                _series.GetUIDataMarkers(ref dataMarkers);
        }
        public void GetUIDataLabels(ref Collection<TemplatedUIElement> dataLabels)
        {
            if (_series != null)
                _series.GetUIDataLabels(ref dataLabels);
        }
        public void GetUIDataLabelConnectors(ref Collection<TemplatedUIElement> dataLabelConnectors)
        {
            if (_series != null)
                _series.GetUIDataLabelConnectors(ref dataLabelConnectors);
        }
        /// <summary>
        /// get the UI additional elements from the supporting classes that the supporting class created
        /// </summary>
        /// <param name="ref List<UIElement> elements:"></param>
        public void GetAdditionalUIElements(ref Collection<UIElement> elements)
        {
            if (_series != null)
                _series.GetAdditionalUIElements(ref elements);
        }
        public void ClearAllUIElements()
        {
            if (_series != null)
                _series.ClearAllUIElements();
        }
        public void UpdateUI(UIElementCollection uiElements, UIUpdateMode mode)
        {
            // A renderer that does not implement IUIProvider, or a missing one, turns these calls
            // into no-ops.
            IUIProvider ModelUIProvider = _series as IUIProvider;
            if (ModelUIProvider != null)
                ModelUIProvider.UpdateUI(uiElements, mode);
        }
        
        public void ArrangeUIElements(Rect rectFinal)
        {
            IUIProvider ModelUIProvider = _series as IUIProvider;
            if (ModelUIProvider != null)
                ModelUIProvider.ArrangeUIElements(rectFinal);
        }
        public void ClipUIElements(Rect rectClip)
        {
            IUIProvider ModelUIProvider = _series as IUIProvider;
            if (ModelUIProvider != null)
                ModelUIProvider.ClipUIElements(rectClip);
        }
        public int GetZIndex()
        {
            return PlotArea.SERIES_SHAPE_LAYER;
        }


        public void AddDataLabels(UIElementCollection uiElements)
        {
            if (_series != null) _series.AddDataLabels(uiElements);
        }
        #endregion
        #endregion// public methods
    }
}
