/*
 * Wraps one chart axis: it holds the settings users edit, picks a concrete BaseAxis implementation
 * for the axis type, and hands measuring, arranging, clipping, UI updates and theming to that
 * object. The concrete axis is built by OnCreateAxis. That happens when AxisType is set, or when
 * SetParentChart (which may run only once) attaches the axis to a chart while the type is Default.
 * When the chart's DefaultCategory later changes, a Default-typed axis re-resolves its type and
 * may be rebuilt. ID may be set only once; for the four standard axes it also fixes whether the
 * axis reads X or Y data values. Almost every setter ends in OnChartElementPropertyChanged, which
 * asks the parent chart to redo its layout or reapply its color theme.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using System.Collections.Specialized;

namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    /// This class implements axis control
    /// </summary>
    public class ChartAxis : LogicalAxisChartElement, IUIProvider
    {
        /// <summary>
        /// Shared by every axis. It is static but neither const nor readonly, so changing it at run
        /// time affects all instances at once.
        /// </summary>
        internal static int AXIS_LABEL_TO_TICKMARK_SPACING = 4;


        /// The standard axis IDs
        public const int AXIS_PRIMARY_X = 1;
        public const int AXIS_PRIMARY_Y = 2;
        public const int AXIS_SECONDARY_X = 3;
        public const int AXIS_SECONDARY_Y = 4;
        /// <summary>
        /// IDs at or below this value count as standard axes. The DefaultComponentIndex setter
        /// refuses to change them, and PerpendicularAxis pairs them up automatically.
        /// </summary>
        internal const int AXIS_LAST_STANDARD_AXIS_ID = AXIS_SECONDARY_Y;

        #region Common initializer

        /// <summary>
        /// Initializes ChartAxis class instance
        /// </summary>
        public ChartAxis()
        {
            // Both constructors run the same field setup, so an axis built either way starts with
            // an unset ID, a Default type and an empty category collection.
            CommonInit();
        }

        /// <summary>
        /// Initializes ChartAxis class instance
        /// </summary>
        /// <param name="axisID">An axis ID</param>
        public ChartAxis(int axisID)
        {
            // CommonInit must run first: it sets the ID to -1, and the ID setter accepts a value
            // only while the ID is still -1.
            CommonInit();
            ID = axisID;
        }

        /// <summary>
        /// Resets the axis to its unattached defaults: type Default, ID -1 (unset), log base 10 and
        /// a new category collection. It subscribes to that collection's changes so that editing
        /// the categories re-lays out the parent chart.
        /// </summary>
        internal void CommonInit()
        {
            _axisType = AxisType.Default;
            _id = -1;
            // Default insignificant values
            _logScaleBase = 10.0;

            // A fresh collection is created here so that Categories is never null; its setter also
            // rejects null later.
            _categories = new CategoryItemCollection();
            _categories.CollectionChanged += OnCategoriesChanged;
        }

        /// <summary>
        /// Applies color theme colors
        /// </summary>
        /// <param name="theme">Color theme object</param>
        public virtual void ApplyThemeColors(ColorTheme theme)
        {
            // Without a concrete axis there are no shapes or labels to color, so theming does
            // nothing until OnCreateAxis has produced one.
            if (_axis == null)
            {
                return;
            }

            // Colors set explicitly on ElementFormat win over the theme. The theme brush is used
            // only where the format value is null, and the same rule applies to labels, grid
            // lines, bands and the axis name below.
            Brush axisBrush = ElementFormat.Stroke;
            if (axisBrush == null)
            {
                axisBrush = theme.AxisStroke;
            }

            if (_axis.GetAxisShape() != null)
            {
                _axis.GetAxisShape().Stroke = axisBrush;
                // Stroke thickness always comes from ElementFormat; the theme supplies colors
                // only.
                _axis.GetAxisShape().StrokeThickness = ElementFormat.StrokeThickness;
            }

            // The tick marks share the axis line's brush and thickness, so the line and its ticks
            // always look the same.
            foreach (AxisTickMark tickMark in _axis.GetTickMarks(null))
            {
                if (tickMark.TickMarkShape != null)
                {
                    tickMark.TickMarkShape.Stroke = axisBrush;
                    tickMark.TickMarkShape.StrokeThickness = ElementFormat.StrokeThickness;
                }
            }

            foreach (AxisLabel label in _axis.GetLabels(null))
            {
                if (label.LabelText != null)
                {
                    label.LabelText.Foreground = ElementFormat.AxisLabelForeground ?? theme.AxisLabelForeground;
                }
            }

            // Only major grid lines are recolored here; the minor ones are left alone.
            foreach (AxisGridLine majorGridLine in _axis.GetMajorGridLines())
            {
                if (majorGridLine.GridLineShape != null)
                {
                    majorGridLine.GridLineShape.Stroke = ElementFormat.MajorGridlineStroke ?? theme.AxisMajorGridLineStroke;
                }
            }

            foreach (AxisInterlaceBand interlaceBand in _axis.GetInterlaceBands())
            {
                if (interlaceBand.InterlaceBandShape != null)
                {
                    interlaceBand.InterlaceBandShape.Fill = ElementFormat.InterlaceBandFill ?? theme.AxisInterlaceFill; 
                }
            }

            // The name element may not exist, for example before the axis has been laid out, so it
            // is checked before its foreground is set.
            if (_axis.GetAxisName() != null)
            {
                if (ElementFormat.AxisNameForeground == null)
                {
                    _axis.GetAxisName().Foreground = theme.AxisNameForeground;
                }
                else
                {
                    _axis.GetAxisName().Foreground = ElementFormat.AxisNameForeground;
                }
            }
        }

        /// <summary>
        /// Attaches the axis to its chart; this may happen only once. A second call throws even
        /// with the same chart, which catches one axis instance being shared by several charts.
        /// After subscribing to chart property changes, a Default-typed axis immediately resolves
        /// its real type from the chart category and builds the matching concrete axis.
        /// </summary>
        internal void SetParentChart(DORVANEXChart chart)
        {
            if (_parentChart != null)
            {
                throw new InvalidOperationException("Parent chart has already been set. If this axis is shared from resource, ensure that it is not assigned to more than one chart.");
            }

            // The first call unsubscribes from the previous chart and the second subscribes to the
            // new one; SubscribeToChartEvents ignores a null chart.
            SubscribeToChartEvents(_parentChart, false);
            _parentChart = chart;
            SubscribeToChartEvents(_parentChart, true);

            if (_parentChart != null)
            {
                // An explicitly chosen type already has its axis, built by the AxisType setter, so
                // only Default needs resolving once the chart is known.
                if (_axisType == AxisType.Default)
                {
                    // OnCreateAxis assigns the axis field itself, so its return value does not
                    // need to be stored here.
                    OnCreateAxis(ActualAxisType);
                }
            }

        }

        /// <summary>
        /// Adds or removes the chart PropertyChanged handler. It does nothing for a null chart, so
        /// callers can pass an unset parent without checking.
        /// </summary>
        private void SubscribeToChartEvents(DORVANEXChart chart, bool subscribe)
        {
            if (chart != null)
            {
                if (subscribe)
                {
                    chart.PropertyChanged += OnChartPropertyChanged;
                }
                else
                {
                    chart.PropertyChanged -= OnChartPropertyChanged;
                }
            }
        }

        private void OnChartPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The handler expects a named property and checks this only in debug builds.
            System.Diagnostics.Debug.Assert(e.PropertyName != null);
            // Only a category change on a Default-typed axis matters. For example, switching the
            // chart from Line to Stock turns a Default X axis from Categorical into DateTime. Axes
            // with an explicit type keep their type whatever the category.
            if (e.PropertyName == "DefaultCategory" && _axisType == AxisType.Default)
            {
                OnCreateAxis(ActualAxisType);
            }
        }

        private DORVANEXChart _parentChart;

        internal DORVANEXChart ParentChart { get { return _parentChart; } }

        #endregion

        #region ID

        /// <summary>
        /// -1 means unset; the ID setter uses that as its single-assignment guard.
        /// </summary>
        internal int _id;

        /// <summary>
        /// Gets the axis ID. Axis with ID 1 ... 4 are created automatically 
        /// by the chart AxisCollection<ChartAxis> and can't be removed. 
        /// Any other axes are user-created. They can be placed at specific side of a chart.
        /// </summary>
        public int ID
        {
            get
            {
                return _id;
            }
            // Setting the ID has an effect only the first time; later assignments are silently
            // ignored. IDs 1 and 3 make the axis read X data values and IDs 2 and 4 make it read
            // Y. Any other ID leaves the component index as it is, and the DefaultComponentIndex
            // setter can then change it.
            internal set
            {
                if (_id != -1) // immutable
                {
                    return;
                }

                _id = value;
                if (_id == AXIS_PRIMARY_X || _id == AXIS_SECONDARY_X)
                {
                    _componentIndex = AxisComponentIndex.X;
                }
                else if (_id == AXIS_PRIMARY_Y || _id == AXIS_SECONDARY_Y)
                {
                    _componentIndex = AxisComponentIndex.Y;
                }

                OnPropertyChanged("ID");
                // A new ID changes which series map to this axis, so the chart layout is redone.
                OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
            }
        }

        #endregion

        #region Axis type

        /// <summary>
        /// Holds the type the user asked for; Default means "derive it", and ActualAxisType does
        /// that.
        /// </summary>
        private AxisType _axisType;

        /// <summary>
        /// Gets or sets an axis type. Y axes can't be of Polar or Radar types.
        /// </summary>
        public AxisType AxisType
        {
            get
            {
                return _axisType;
            }
            set
            {
                // The block also runs when no concrete axis exists yet, so assigning the current
                // type again can still build the missing axis.
                if ((_axisType != value) || (_axis == null))
                {
                    AxisComponentIndex componentIndex = DefaultComponentIndex;
                    // Y axes may not be Radar or Polar. Inside the designer such a value throws.
                    // At run time it is quietly replaced with Value, so setting Polar on a Y axis
                    // stores Value.
                    if (componentIndex == AxisComponentIndex.Y)
                    {
                        if (value == AxisType.Radar || value == AxisType.Polar)
                        {
                            if (System.ComponentModel.DesignerProperties.IsInDesignTool)
                            {
                                throw new ArgumentOutOfRangeException("Y axis can't be of Polar or Radar types.");
                            }
                            value = AxisType.Value;
                        }
                    }
                    _axisType = value;

                    //create axis ..
                    _axis = OnCreateAxis(this.ActualAxisType);

                    // A type change can replace the concrete axis and its sizes, so the chart
                    // re-lays out before listeners hear about the property change.
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                    OnPropertyChanged("AxisType");
                }
            }
        }

        /// <summary>
        /// Gets an actual axis type. If AxisType property is Default this axis type will
        /// be determined from the chart type and component index.
        /// </summary>
        public AxisType ActualAxisType
        {
            get
            {
                // An explicit type always wins; chart category and component index are looked at
                // only for Default.
                if (_axisType != AxisType.Default)
                {
                    return _axisType;
                }

                AxisComponentIndex componentIndex = DefaultComponentIndex;
                // With no chart yet, X and Z axes become Categorical and Y axes become Value, so
                // an unattached axis still has a usable type.
                if (_parentChart == null)
                {
                    if (componentIndex == AxisComponentIndex.X || componentIndex == AxisComponentIndex.Z)
                    {
                        return (AxisType.Categorical);
                    }
                    else
                    {
                        return (AxisType.Value);
                    }
                }
                else
                {
                    AxisType axisType;

                    // With a chart, the category decides. Line, area, column and bar charts get
                    // categorical X with value Y. Polar and radar charts get a matching angular X.
                    // Stock charts get DateTime X. Scatter uses Value on every axis. Anything else
                    // gives NoAxis, so OnCreateAxis builds no concrete axis.
                    switch (_parentChart.DefaultCategory)
                    {
                        case ChartCategory.Line:
                        case ChartCategory.SplineLine:
                        case ChartCategory.Area:
                        case ChartCategory.SplineArea:
                        case ChartCategory.Column:
                        case ChartCategory.Bar:
                            // Only Y is tested here, so a Z component index also falls into the
                            // non-Y branch and gets the X-style type.
                            if (componentIndex == AxisComponentIndex.Y)
                            {
                                axisType = AxisType.Value;
                            }
                            else
                            {
                                axisType = AxisType.Categorical;
                            }
                            break;

                        case ChartCategory.Polar:
                            if (componentIndex == AxisComponentIndex.Y)
                            {
                                axisType = AxisType.Value;
                            }
                            else
                            {
                                axisType = AxisType.Polar;
                            }
                            break;

                        case ChartCategory.Radar:
                            if (componentIndex == AxisComponentIndex.Y)
                            {
                                axisType = AxisType.Value;
                            }
                            else
                            {
                                axisType = AxisType.Radar;
                            }
                            break;

                        case ChartCategory.Stock:
                            if (componentIndex == AxisComponentIndex.Y)
                            {
                                axisType = AxisType.Value;
                            }
                            else
                            {
                                axisType = AxisType.DateTime;
                            }
                            break;

                        case ChartCategory.Scatter:
                            // Both scatter coordinates are numeric, so the component index does
                            // not matter here.
                            axisType = AxisType.Value; 
                            break;

                        default:
                            // NoAxis leaves the axis field null, and most members below then
                            // return zero, empty sizes or false.
                            axisType = AxisType.NoAxis;
                            break;
                    }

                    return axisType;
                }
            }
        }

        /// <summary>
        /// The concrete axis that does the measuring and drawing. It is null until a type resolves,
        /// and stays null for NoAxis.
        /// </summary>
        private BaseAxis _axis;
        internal BaseAxis Axis
        {
            get
            {
                return _axis;
            }
        }
        #endregion

        #region Orientation

        /// <summary>
        /// Set only through SetVertical. PointFromDataPoint reads it to decide whether the X values
        /// run down the screen.
        /// </summary>
        internal bool _isVertical;

        /// <summary>
        /// Indicates whether axis is vertical or horizontal.
        /// </summary>
        public bool IsVertical
        {
            get
            {
                return _isVertical;
            }
        }

        #endregion

        #region Tickmark lengths

        /// <summary>
        /// Identifies the MajorTickMarkLen dependency property.
        /// </summary>
        public static readonly DependencyProperty MajorTickMarkLenProperty =
            DependencyProperty.Register("MajorTickMarkLen",
                                         typeof(double),
                                         typeof(ChartAxis),
                                         new PropertyMetadata(6.0,
                                         new PropertyChangedCallback(OnTickMarkLenChanged)));

        /// <summary>
        /// Identifies the MinorTickMarkLen dependency property.
        /// </summary>
        public static readonly DependencyProperty MinorTickMarkLenProperty =
            DependencyProperty.Register("MinorTickMarkLen",
                                         typeof(double),
                                         typeof(ChartAxis),
                                         new PropertyMetadata(3.0,
                                         new PropertyChangedCallback(OnTickMarkLenChanged)));

        /// <summary>
        /// One callback serves both tick lengths. The layout refresh is the same for both, and
        /// e.Property picks which property name to report.
        /// </summary>
        private static void OnTickMarkLenChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ChartAxis axis = sender as ChartAxis;

            axis.OnChartElementPropertyChanged(axis, PropertyChangedEffectType.Layout);

            if (e.Property == MajorTickMarkLenProperty)
            {
                axis.OnPropertyChanged("MajorTickMarkLen");
            }
            else
            {
                axis.OnPropertyChanged("MinorTickMarkLen");
            }
        }

        /// <summary>
        /// Gets or sets a length in pixels of the axis major tick marks.
        /// </summary>
        public double MajorTickMarkLen
        {
            get { return (double)GetValue(MajorTickMarkLenProperty); }
            set { SetValue(MajorTickMarkLenProperty, value); }
        }

        /// <summary>
        /// Gets or sets a length in pixels of the axis minor tick marks.
        /// </summary>
        public double MinorTickMarkLen
        {
            get { return (double)GetValue(MinorTickMarkLenProperty); }
            set { SetValue(MinorTickMarkLenProperty, value); }
        }

        #endregion

        #region Component Index

        /// <summary>
        /// Set through the ID setter for standard axes and through DefaultComponentIndex for custom
        /// axes.
        /// </summary>
        internal AxisComponentIndex _componentIndex;
        internal virtual AxisComponentIndex DefaultComponentIndex
        {
            get
            {
                return _componentIndex;
            }

            // The setter is ignored for any ID up to 4. That covers the standard axes, whose index
            // comes from their ID, and also unset (-1) or zero IDs. So a custom axis needs its ID
            // before its component index.
            set
            {
                if (ID <= AXIS_LAST_STANDARD_AXIS_ID)
                {
                    return;
                }
                
                // Z is not kept for the logical axis; it is stored as Y. An assignment of Z
                // therefore reads back as Y.
                if (value == AxisComponentIndex.Z)
                {
                    _componentIndex = AxisComponentIndex.Y;
                }
                else
                {
                    _componentIndex = value;
                }
                    
                OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                OnPropertyChanged("DefaultComponentIndex");
            }
        }

        /// <summary>
        /// Turns the axis component index into the data point component that PointFromDataPoint
        /// reads from each point.
        /// </summary>
        internal DataPointComponentIndex ComponentIndex
        {
            get
            {
                switch (_componentIndex)
                {
                    case AxisComponentIndex.X:
                        return DataPointComponentIndex.X;
                    case AxisComponentIndex.Y:
                        return DataPointComponentIndex.Y;
                    case AxisComponentIndex.Z:
                        return DataPointComponentIndex.Z;
                }

                // Any index outside the three known members reads the Y component.
                return DataPointComponentIndex.Y;
            }
        }

        #endregion

        #region Labels

        private string _axisLabelFormatString;
        /// <summary>
        /// Gets or sets a label format string (.NET).
        /// </summary>
        /// <see cref="IFormattable"/>
        /// <see cref="NumberFormatInfo"/>
        /// <see cref="DateTimeFormatInfo"/>
        public string AxisLabelFormatString
        {
            get
            {
                return _axisLabelFormatString;
            }
            set
            {
                // The format string affects label widths, so a real change triggers a layout pass
                // and an identical string does nothing.
                if (_axisLabelFormatString != value)
                {
                    _axisLabelFormatString = value;
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                    OnPropertyChanged("AxisLabelFormatString");
                }
            }
        }

        /// <summary>
        /// Gets or sets an object that provides culture-specific information for 
        /// formatting and parsing axis display labels.
        /// </summary>
        /// <remarks>If this property is NULL, default formatter will be used.</remarks>
        public IFormatProvider AxisLabelFormatProvider { get; set; }

        #endregion

        #region Caterogories

        private CategoryItemCollection _categories;
        /// <summary>
        /// Gets or sets a collection of custom category labels for categorical axis.
        /// </summary>
        public CategoryItemCollection Categories
        {
            get
            {
                return _categories;
            }
            // Replacing the collection moves the change subscription to the new one and subscribes
            // to every item already in it. Later edits to the collection or to any of its items
            // then redo the chart layout. A null collection is rejected with an exception.
            set
            {
                if (_categories != value)
                {
                    if (value == null)
                    {
                        throw new InvalidOperationException("Categories collection can't be null.");
                    }

                    if (_categories != value)
                    {
                        _categories.CollectionChanged -= OnCategoriesChanged;
                    }

                    _categories = value;
                    _categories.CollectionChanged += OnCategoriesChanged;

                    // Items added before the collection was assigned raise no CollectionChanged
                    // event, so their item handlers are attached here by hand.
                    if (_categories != null && _categories.Count > 0)
                    {
                        foreach (CategoryItem item in _categories)
                        {
                            item.PropertyChanged += OnCategoryItemPropertyChanged;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the item subscriptions in step with the collection: removed items are unsubscribed
        /// and added items subscribed, so only current items can trigger layout. The layout refresh
        /// then runs on every collection change.
        /// </summary>
        private void OnCategoriesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (CategoryItem item in e.OldItems)
                {
                    item.PropertyChanged -= OnCategoryItemPropertyChanged;
                }
            }

            if (e.NewItems != null)
            {
                foreach (CategoryItem item in e.NewItems)
                {
                    item.PropertyChanged += OnCategoryItemPropertyChanged;
                }
            }

            if (_parentChart != null)
            {
                // This calls the chart directly instead of going through
                // OnChartElementPropertyChanged, so no PropertyChanged event is raised for
                // Categories.
                _parentChart.AdjustLayout(false);
            }
        }

        /// <summary>
        /// Any property change on a category item, such as its label text, redoes the parent chart
        /// layout.
        /// </summary>
        private void OnCategoryItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_parentChart != null)
            {
                _parentChart.AdjustLayout(false);
            }
        }

        #endregion

        #region Create axis ...

        /// <summary>
        /// Builds the concrete axis for a resolved type and stores it in the axis field as well as
        /// returning it. If the current axis already has that type it is kept, so resolving the
        /// same type twice does not rebuild it. NoAxis with no axis returns null at once. NoAxis
        /// with an existing axis clears the field. Types not listed throw NotSupportedException.
        /// </summary>
        internal virtual BaseAxis OnCreateAxis(AxisType axisType)
        {
            // Reusing the existing object keeps its state, such as the between-tick-marks flag
            // stored on it.
            if (
                    ((_axis != null) && (_axis.AxisType == axisType)) ||
                    ((_axis == null) && (axisType == AxisType.NoAxis))
               )
            {
                return _axis;
            }

            switch (axisType)
            {
                case AxisType.Categorical:
                    _axis = new CategoricalAxis();
                    break;

                case AxisType.Value:
                    _axis = new ValueAxis();
                    break;

                case AxisType.Logarithmic:
                    _axis = new LogarithmicAxis();
                    break;

                case AxisType.DateTime:
                    _axis = new DateTimeAxis();
                    break;

                case AxisType.Polar:
                    _axis = new PolarAxis();
                    break;

                case AxisType.Radar:
                    _axis = new RadarAxis();
                    break;

                case AxisType.NoAxis:
                    _axis = null;
                    break;

                default:
                    throw new NotSupportedException();
            }

            if (_axis != null)
            {
                // The new concrete axis gets a reference back to this control, so it can reach
                // settings such as steps, formats and fixed ranges.
                _axis.RelatedAxisControl = this;
            }

            return _axis;
        }

        #endregion

        #region Get rid of

        /// <summary>
        /// Checks whether a specified series DP are referencing this axis.
        /// </summary>
        /// <param name="series">A series to check</param>
        /// <returns>True when series points are referencing this axis</returns>
        public virtual bool IsSeriesDisplayedOnAxis(DataSeries series)
        {
            // Null and hidden series never count as shown, whatever their axis IDs are.
            if (series == null || !series.Visible)
            {
                return (false);
            }

            int axisID = -1;
            // An X axis matches the series XAxisID and a Y axis matches its YAxisID. A Z axis
            // never matches, because series carry no Z axis ID here.
            switch (DefaultComponentIndex)
            {
                case AxisComponentIndex.X:
                    axisID = series.XAxisID;
                    break;

                case AxisComponentIndex.Y:
                    axisID = series.YAxisID;
                    break;

                case AxisComponentIndex.Z:
                    return (false);
            }

            return (axisID == _id);
        }

        #endregion

        #region Measuring and calculation ...

        /// <summary>
        /// Asks the concrete axis how much room it needs. With no axis, for example NoAxis, it
        /// takes no space at all.
        /// </summary>
        internal Size CalcDesiredSize(Size availableSize)
        {
            Size desiredSize;
            if (_axis != null)
            {
                desiredSize = _axis.CalcDesiredSize(availableSize);
            }
            else
            {
                desiredSize = new Size(0, 0);
            }

            return (desiredSize);
        }

        /// <summary>
        /// The concrete axis may shrink or move the plot rectangle to make room for itself; without
        /// one the rectangle comes back unchanged.
        /// </summary>
        internal Rect UpdatePlotAreaRect(Rect rectDiagram, Rect rectPlot)
        {
            if (_axis != null)
            {
                rectPlot = _axis.UpdatePlotAreaRect(rectDiagram, rectPlot);
            }

            return (rectPlot);
        }
        #endregion 

        #region Calculate point from data point
        /// <summary>
        /// Maps a data point to a pixel position using an X/Y axis pair. Cartesian axes convert
        /// each coordinate on its own axis; polar and radar X axes turn Y into a distance and X
        /// into an angle around the axis start. With either axis or its concrete axis missing, the
        /// result is (0,0).
        /// </summary>
        public static Point PointFromDataPoint(DataPoint dp, int dpIndex, ChartAxis xAxis, ChartAxis yAxis, GetValueMode mode, double zeroValue = double.NaN)
        {
            Point point = new Point(0, 0);
            if (xAxis == null || yAxis == null || xAxis.Axis == null || yAxis.Axis == null)
            {
                return (point);
            }

            // The X value is always read as the real value; the mode argument applies only to Y.
            double dpXValue = dp.GetValueByIndex(xAxis.ComponentIndex, GetValueMode.RealValue);
            double dpYValue = dp.GetValueByIndex(yAxis.ComponentIndex, mode);
            // A missing Y value is plotted as 0 rather than being propagated as NaN.
            if (double.IsNaN(dpYValue))
            {
                dpYValue = 0.0;
            }
            // Passing zeroValue replaces the point's Y entirely. Every point then lands on the
            // same baseline, for example a series animated from a base line.
            if (!double.IsNaN(zeroValue))
            {
                dpYValue = zeroValue;
            }

            // Categorical and radar X axes place points by position, not by value, and positions
            // are 1-based: the point at index 0 sits at category 1 and index 4 at category 5.
            if (xAxis.ActualAxisType == AxisType.Categorical || xAxis.ActualAxisType == AxisType.Radar)
            {
                dpXValue = dpIndex + 1;
            }
            if (yAxis.ActualAxisType == AxisType.Categorical)
            {
                dpYValue = dpIndex + 1;
            }

            // Y is converted to pixels first because both the polar branch and the Cartesian
            // branch below use the pixel value.
            dpYValue = yAxis.Axis.PointFromValue(dpYValue, false, true);
            if (xAxis.ActualAxisType == AxisType.Polar || xAxis.ActualAxisType == AxisType.Radar)
            {
                // The polar distance is measured from the Y axis start in pixels, and the angle
                // comes from the X value.
                double distance = yAxis.Axis.GetOffsetFromStart(dpYValue);
                double angle = xAxis.Axis.GetAngleFromValue(dpXValue);

                yAxis.Axis.GetAxisStart(ref point);
                point.X += distance * Math.Sin(angle);
                // Angle 0 points straight up from the start, because screen Y decreases, and
                // Math.Sin and Math.Cos take radians. For a distance of 50, an angle of 0 gives
                // (start.X, start.Y − 50) and an angle of π/2 gives (start.X + 50, start.Y).
                point.Y -= distance * Math.Cos(angle);
            }
            else
            {
                dpXValue = xAxis.Axis.PointFromValue(dpXValue, false, true);
                // A vertical X axis, as in bar-style layouts, swaps the roles: X pixels become the
                // vertical coordinate and Y pixels the horizontal one.
                if (xAxis.IsVertical)
                {
                    point.Y = dpXValue;
                    point.X = dpYValue;
                }
                else
                {
                    point.X = dpXValue;
                    point.Y = dpYValue;
                }
            }

            return (point);
        }
        #endregion

        /// <summary>
        /// Invoked to label for displayed value.
        /// </summary>
        /// <param name="axisValue">An axis value being displayed.</param>
        /// <param name="label">Display label to use.</param>
        /// <returns>True when user provided own label and no standard 
        /// implementation needed</returns>
        public virtual bool OnGetDisplayedLabel(double axisValue, ref string label)
        {
            // The label is cleared first, so a caller never sees a label left over from an earlier
            // value.
            label = null;
            ProvideAxisDisplayLabelEventArgs ev = new ProvideAxisDisplayLabelEventArgs(axisValue);
            OnRaiseProvideAxisDisplayLabelEvent(ev);

            // The label comes from whatever a ProvideAxisDisplayLabelEventHandler subscriber put
            // into the event arguments. The result is the Handled flag, which tells the caller
            // whether to skip its standard formatting.
            label = ev.AxisDisplayLabel;
            return (ev.Handled);
        }


        /// <summary>
        /// Gets a minimum value being displayed on the axis.
        /// </summary>
        public double MinDisplayedValue
        {
            get
            {
                // With no concrete axis the displayed range reads as 0. The maximum getter below
                // does the same.
                if (_axis == null)
                {
                    return (0.0);
                }

                return (_axis.GetMinDisplayedValue());
            }
        }

        /// <summary>
        /// Gets maximum value being displayed on the axis.
        /// </summary>
        public double MaxDisplayedValue
        {
            get
            {
                if (_axis == null)
                {
                    return (0.0);
                }

                return (_axis.GetMaxDisplayedValue());
            }
        }

        #region Minor unit count (step)
        public static readonly DependencyProperty MinorUnitCountProperty =
            DependencyProperty.Register("MinorUnitCount",
                                         typeof(int),
                                         typeof(ChartAxis),
                                         new PropertyMetadata(2,
                                         new PropertyChangedCallback(OnMinorUnitCountChanged)));

        /// <summary>
        /// Values below 1 are replaced with 1. That assignment re-enters this callback with a valid
        /// value, which raises the notifications, so the outer call returns early to avoid raising
        /// them twice. Setting 0 or -3 therefore ends as 1 with one layout refresh.
        /// </summary>
        private static void OnMinorUnitCountChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ChartAxis axis = sender as ChartAxis;

            if ((int)(e.NewValue) < 1)
            {
                axis.MinorUnitCount = 1;
                return;
            }

            axis.OnChartElementPropertyChanged(axis, PropertyChangedEffectType.Layout);
            axis.OnPropertyChanged("MinorUnitCount");
        }

        /// <summary>
        /// Gets or sets a minor units count on the axis.
        /// MinorUnitCount units generate 
        /// (MinorUnitCount - 1) tick marks and grid lines between each major tick, major grid line pair.
        /// </summary>
        public int MinorUnitCount
        {
            get { return ((int)GetValue(MinorUnitCountProperty)); }
            set { SetValue(MinorUnitCountProperty, value); }
        }
        #endregion

        #region Min major unit handling

        /// <summary>
        /// Zero means no lower bound; the setter clamps negative input to this value.
        /// </summary>
        private double _minAllowedMajorUnit;
        /// <summary>
        /// Gets or sets a miminum allowed major unit.
        /// </summary>
        public double MinAllowedMajorUnit
        {
            get
            {
                return (_minAllowedMajorUnit);
            }
            set
            {
                // Negative input becomes 0. Notifications are raised on every assignment, even
                // when the stored value does not change.
                if (value < 0)
                {
                    _minAllowedMajorUnit = 0;
                }
                else
                {
                    _minAllowedMajorUnit = value;
                }

                OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                OnPropertyChanged("MinAllowedMajorUnit");
            }
        }
        #endregion

        #region Display labels between ticks ...

        /// <summary>
        /// Gets or sets a flag indicating whether to display data between tick marks.
        /// </summary>
        public bool IsDisplayDataBetweenTickMarks
        {
            get
            {
                // This flag lives on the concrete axis, not on this control. With no axis the
                // getter reports false and the setter is ignored, so the setting is lost if it is
                // assigned before a type resolves.
                if (_axis == null)
                {
                    return false;
                }

                return (_axis.IsDisplayDataBetweenTickMarks);
            }

            set
            {
                if (_axis != null)
                {
                    bool oldIsDisplayDataBetweenTickMarks = _axis.IsDisplayDataBetweenTickMarks;
                    _axis.IsDisplayDataBetweenTickMarks = value;

                    // The value is read back from the concrete axis after being set, and the
                    // notifications fire only if the stored flag really changed.
                    if (oldIsDisplayDataBetweenTickMarks != _axis.IsDisplayDataBetweenTickMarks)
                    {
                        OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                        OnPropertyChanged("IsDisplayDataBetweenTickMarks");
                    }
                }
            }
        }

        private bool _isDisplayLabelsBetweenTickMarks;
        /// <summary>
        /// Gets or sets a flag indicating whether to display label between tick marks.
        /// </summary>
        public bool IsDisplayLabelsBetweenTickMarks
        {
            get
            {
                return _isDisplayLabelsBetweenTickMarks;
            }
            set
            {
                if (_isDisplayLabelsBetweenTickMarks != value)
                {
                    _isDisplayLabelsBetweenTickMarks = value;
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                    OnPropertyChanged("IsDisplayLabelsBetweenTickMarks");
                }
            }
        }


        /// <summary>
        /// Gets or sets a cross-meaning of the cross value.
        /// </summary>
        internal AxisCrossValuePosition CrossValueType
        {
            get
            {
                return (_axis.CrossValueType);
            }
            set
            {
                _axis.CrossValueType = value;
            }
        }

        /// <summary>
        /// Gets or sets a cross value.
        /// </summary>
        internal double CrossValue
        {
            get
            {
                return (_axis.CrossValue);
            }
            set
            {
                _axis.CrossValue = value;
            }
        }

        #endregion

        #region Fixed axis range handling ...


        #region All
        public bool IsFixedIntervalWidth
        {
            get
            {
                // Fixed interval width applies only when both parts are set: a positive pixel
                // width and more than one value per interval. For example, width 40 with 1 value
                // per interval does not count as fixed.
                return ((_fixedIntervalWidth > 0) && (_fixedValuesPerInterval > 1));
            }
        }

        public bool IsFixedUnitCount
        {
            get
            {
                return (_fixedUnitCount > 0);
            }
        }

        #endregion

        #region Min/Max fixed displayed values

        public bool IsFixedMinimumDisplayValue
        {
            get
            {
                // A fixed minimum counts only when it is a number and differs from the maximum. If
                // the maximum is NaN the comparison still succeeds, so min 0 with max NaN counts
                // as fixed. Equal bounds such as 5 and 5 make neither of them count.
                return (!double.IsNaN(FixedMinimumDisplayValue) && (FixedMaximumDisplayValue != FixedMinimumDisplayValue));
            }
        }

        public bool IsFixedMaximumDisplayValue
        {
            get
            {
                return (!double.IsNaN(FixedMaximumDisplayValue) && (FixedMaximumDisplayValue != FixedMinimumDisplayValue));
            }
        }

        #endregion

        #region Fixed interval width
        private int _fixedIntervalWidth;
        /// <summary>
        /// Gets or sets a fixed interval width in pixels.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Fixed Interval Handling")]
        public int FixedIntervalWidth
        {
            get
            {
                return (_fixedIntervalWidth);
            }
            set
            {
                // Negative widths are stored as 0. The change test runs before clamping, so
                // setting -5 while already 0 still raises the notifications.
                if (_fixedIntervalWidth != value)
                {
                    if (value < 0)
                    {
                        value = 0;
                    }

                    if (_fixedIntervalWidth != value)
                    {
                        _fixedIntervalWidth = value;
                    }

                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                    OnPropertyChanged("FixedIntervalWidth");
                }
            }
        }

        private int _fixedValuesPerInterval;
        /// <summary>
        /// Gets or sets a fixed number of values to be displayed per interval.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Fixed Interval Handling")]
        public int FixedValuesPerInterval
        {
            get
            {
                return (_fixedValuesPerInterval);
            }
            set
            {
                // Zero and negative counts are both stored as 0, which leaves fixed interval width
                // switched off.
                if (value <= 0)
                {
                    value = 0;
                }

                if (_fixedValuesPerInterval != value)
                {
                    _fixedValuesPerInterval = value;
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                    OnPropertyChanged("FixedValuesPerInterval");
                }
            }
        }


        #endregion

        #region Min/Max fixed display values

        private int _fixedUnitCount;
        /// <summary>
        /// Gets or sets a fixed number of units axis should occupy.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Display Range Handling")]
        public int FixedUnitCount
        {
            get
            {
                return (_fixedUnitCount);
            }
            set
            {
                // Negative counts become their absolute value: -3 is stored as 3. Math.Abs throws
                // OverflowException for Int32.MinValue. Notifications fire on every assignment,
                // changed or not.
                if (value < 0)
                {
                    value = Math.Abs(value);
                }

                if (_fixedUnitCount != value)
                {
                    _fixedUnitCount = value;
                }

                OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                OnPropertyChanged("FixedUnitCount");
            }
        }

        /// <summary>
        /// Identifies the FixedMinimumDisplayValue dependency property.
        /// </summary>
        public static readonly DependencyProperty FixedMinimumDisplayValueProperty =
            DependencyProperty.Register("FixedMinimumDisplayValue",
                                         typeof(double),
                                         typeof(ChartAxis),
                                         new PropertyMetadata(double.NaN,
                                         new PropertyChangedCallback(OnFixedMinimumDisplayValueChanged)));

        /// <summary>
        /// NaN means "not fixed", so range checks and ordering are skipped for it, but the layout
        /// refresh and notification still happen.
        /// </summary>
        private static void OnFixedMinimumDisplayValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ChartAxis axis = sender as ChartAxis;
            double newDisplayMin = Convert.ToDouble(e.NewValue);
            if (!double.IsNaN(newDisplayMin))
            {
                axis.HandleNewFixedMinimumDisplayValue(newDisplayMin);
            }
            axis.OnChartElementPropertyChanged(axis, PropertyChangedEffectType.Layout);
            axis.OnPropertyChanged("FixedMinimumDisplayValue");
        }

        /// <summary>
        /// Keeps a new fixed minimum within limits and ordered against the maximum. On a
        /// categorical axis the value must stay within ±Int32.MaxValue/2, which is ±1073741823. In
        /// the designer an out-of-range value resets the property to NaN and throws. At run time it
        /// is clamped to ±1073741822, and the ordering check below compares that clamped value.
        /// </summary>
        private void HandleNewFixedMinimumDisplayValue(double value)
        {
            if (ActualAxisType == AxisType.Categorical)
            {
                if (value > Int32.MaxValue / 2 || value < -(Int32.MaxValue / 2))
                {
                    if (DesignerProperties.IsInDesignTool)
                    {
                        this.FixedMinimumDisplayValue = double.NaN;
                        throw new ArgumentOutOfRangeException("FixedMinimumDisplayValue", "Specified value is too large for Categorical axis.");
                    }

                    if (value > Int32.MaxValue / 2)
                    {
                        value = Int32.MaxValue / 2 - 1;
                    }
                    else
                    {
                        value = -(Int32.MaxValue / 2 - 1);
                    };
                }
            }

            // If a fixed maximum exists and the new minimum is above it, the bounds are swapped.
            // With max 10, setting min 20 gives min 10 and max 20. The first assignment makes both
            // bounds 10, so the re-entered callbacks find nothing fixed to swap and do not loop.
            if (IsFixedMaximumDisplayValue)
            {
                if (value > FixedMaximumDisplayValue)
                {
                    FixedMinimumDisplayValue = FixedMaximumDisplayValue;
                    FixedMaximumDisplayValue = value;
                }
            }
        }

        /// <summary>
        /// Identifies the FixedMaximumDisplayValue dependency property.
        /// </summary>
        public static readonly DependencyProperty FixedMaximumDisplayValueProperty =
            DependencyProperty.Register("FixedMaximumDisplayValue",
                                         typeof(double),
                                         typeof(ChartAxis),
                                         new PropertyMetadata(double.NaN,
                                         new PropertyChangedCallback(OnFixedMaximimDisplayValueChanged)));

        /// <summary>
        /// Gets or sets a fixed minimum axis value.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Display Range Handling")]
        public double FixedMinimumDisplayValue
        {
            get { return (double)GetValue(FixedMinimumDisplayValueProperty); }
            set { SetValue(FixedMinimumDisplayValueProperty, value); }
        }

        private static void OnFixedMaximimDisplayValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ChartAxis axis = sender as ChartAxis;
            double newDisplayMax = Convert.ToDouble(e.NewValue);
            if (!double.IsNaN(newDisplayMax))
            {
                axis.HandleNewFixedMaximimDisplayValue(newDisplayMax);
            }
            axis.OnChartElementPropertyChanged(axis, PropertyChangedEffectType.Layout);
            axis.OnPropertyChanged("FixedMaximumDisplayValue");
        }

        /// <summary>
        /// The same range rules as for the minimum apply, the other way round. A new maximum below
        /// the fixed minimum swaps the two: with min 10, setting max 5 gives min 5 and max 10. The
        /// re-entered callbacks see either equal bounds or correct order, so they stop there.
        /// </summary>
        private void HandleNewFixedMaximimDisplayValue(double value)
        {
            if (ActualAxisType == AxisType.Categorical)
            {
                if (value > Int32.MaxValue / 2 || value < -(Int32.MaxValue / 2))
                {
                    if (DesignerProperties.IsInDesignTool)
                    {
                        this.FixedMaximumDisplayValue = double.NaN;
                        throw new ArgumentOutOfRangeException("FixedMaximumDisplayValue", "Specified value is too large for Categorical axis.");
                    }

                    if (value > Int32.MaxValue / 2)
                    {
                        value = Int32.MaxValue / 2 - 1;
                    }
                    else
                    {
                        value = -(Int32.MaxValue / 2 - 1);
                    };
                }
            }

            if (IsFixedMaximumDisplayValue)
            {
                if (value < FixedMinimumDisplayValue)
                {
                    FixedMaximumDisplayValue = FixedMinimumDisplayValue;
                    FixedMinimumDisplayValue = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a fixed maximum axis value.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Display Range Handling")]
        public double FixedMaximumDisplayValue
        {
            get { return (double)GetValue(FixedMaximumDisplayValueProperty); }
            set { SetValue(FixedMaximumDisplayValueProperty, value); }
        }
        #endregion

        #region Fixed major unit
        /// <summary>
        /// Zero means the major unit is chosen automatically; IsFixedMajorUnit reports true only
        /// for positive values.
        /// </summary>
        private double _fixedMajorUnit;
        /// <summary>
        /// Gets or sets a fixed major unit.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Display Range Handling")]
        public double FixedMajorUnit
        {
            get
            {
                return (_fixedMajorUnit);
            }
            set
            {
                if (_fixedMajorUnit != value)
                {
                    // Zero and negative units are stored as 0. The change test runs before
                    // clamping, so setting -1 while already 0 still raises notifications.
                    if (value <= 0)
                    {
                        _fixedMajorUnit = 0;
                    }
                    else
                    {
                        _fixedMajorUnit = value;
                    }

                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                    OnPropertyChanged("FixedMajorUnit");
                }
            }
        }

        /// <summary>
        /// Gets a flag indicating whether the major unit is fixed.
        /// </summary>
        public bool IsFixedMajorUnit
        {
            get
            {
                return (_fixedMajorUnit > 0);
            }
        }

        #endregion
        #endregion 

        #region Axis name

        private string _axisName;
        private Visibility _axisNameVisibility;

        /// <summary>
        /// Gets or sets axis name.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Axis Name Text")]
        public string AxisName
        {
            get
            {
                return (_axisName);
            }
            set
            {
                if (_axisName != value)
                {
                    // Null is stored as an empty string. A second check after the conversion stops
                    // null from raising notifications when the name is already empty.
                    if (value == null)
                    {
                        value = "";
                    }

                    if (_axisName != value)
                    {
                        _axisName = value;
                        OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                        OnPropertyChanged("AxisName");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a visibility of the axis name when it is displayed.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Axis Name Text")]
        public Visibility AxisNameVisibility
        {
            get
            {
                return (_axisNameVisibility);
            }
            set
            {
                if (_axisNameVisibility != value)
                {
                    _axisNameVisibility = value;
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                    OnPropertyChanged("AxisNameVisibility");
                }
            }
        }

        #endregion

        #region Layout

        #region Step settings

        /// <summary>
        /// Steps are counted in axis units. Zero is the floor the setter enforces for negative
        /// input.
        /// </summary>
        private int _labelStep;

        /// <summary>
        /// Gets or sets a step (number of units) in axis units between axis labels and ticks. 
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Step Settings")]
        public int LabelStep
        {
            get
            {
                return (_labelStep);
            }
            set
            {
                if (_labelStep != value)
                {
                    _labelStep = value;
                    // Negative steps throw in the designer. At run time they are stored as 0.
                    if (_labelStep < 0)
                    {
                        if (DesignerProperties.IsInDesignTool)
                        {
                            throw new ArgumentOutOfRangeException("Tick mark step can't be negative.");
                        }

                        _labelStep = 0;
                    }

                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                    OnPropertyChanged("LabelStep");
                }
            }
        }

        private int _tickMarkStep;

        /// <summary>
        /// Gets or sets a step (number of units) in axis units for axis ticks. 
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Step Settings")]
        public int TickMarkStep
        {
            get
            {
                return (_tickMarkStep);
            }
            set
            {
                if (_tickMarkStep != value)
                {
                    _tickMarkStep = value;
                    // The same handling as for LabelStep: designer input throws, and at run time
                    // negative values are stored as 0.
                    if (_tickMarkStep < 0)
                    {
                        if (DesignerProperties.IsInDesignTool)
                        {
                            throw new ArgumentOutOfRangeException("Tick mark step can't be negative.");
                        }

                        _tickMarkStep = 0;

                    }

                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                    OnPropertyChanged("TickMarkStep");
                }
            }
        }
        #endregion

        #region Label layout

        private int _labelInterlaceCount;

        /// <summary>
        /// Gets or sets a label interlace count.
        /// Label interlacing rotates labels and layouts them in a zig-zag manner.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Step Settings")]
        public int LabelInterlaceCount
        {
            get
            {
                return (_labelInterlaceCount);
            }
            set
            {
                if (_labelInterlaceCount != value)
                {
                    // Unlike the step properties, out-of-range values throw at run time as well;
                    // only 0 through 3 are accepted.
                    if (value < 0 || value > 3)
                    {
                        throw new ArgumentOutOfRangeException("LabelInterlaceCount", "Label interlace count must be in range [0, 3]");
                    }

                    _labelInterlaceCount = value;
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                    OnPropertyChanged("LabelInterlaceCount");
                }
            }
        }

        private double _labelRotation;

        /// <summary>
        /// Gets or sets a label rotation angle (in degrees).
        /// Best used when most of lables are too long to fit into the axis space.
        /// </summary>
        public double LabelRotation
        {
            get
            {
                return (_labelRotation);
            }
            set
            {
                // The angle is stored as given, with no normalization, so 370 and 10 count as
                // different values and both trigger a layout.
                if (_labelRotation != value)
                {
                    _labelRotation = value;
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                    OnPropertyChanged("LabelRotation");
                }
            }
        }

        #endregion

        #region Interlace band handling
        private bool _showInterlaceBands;

        /// <summary>
        /// Gets or sets a flag indicating whether interlace bands are to be displayed.
        /// </summary>
        public bool ShowInterlaceBands
        {
            get
            {
                return _showInterlaceBands;
            }
            set
            {
                if (_showInterlaceBands != value)
                {
                    _showInterlaceBands = value;
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                    OnPropertyChanged("ShowInterlaceBands");
                }
            }
        }

        #endregion

        #region Major gridlines
        /// <summary>
        /// Major grid lines, minor grid lines and labels are all shown by default.
        /// </summary>
        private bool _showMajorGridLines = true;

        /// <summary>
        /// Gets or sets a flag indicating whether to show major gridlines.
        /// </summary>
        public bool ShowMajorGridLines
        {
            get
            {
                return _showMajorGridLines;
            }
            set
            {
                if (_showMajorGridLines != value)
                {
                    _showMajorGridLines = value;
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                    OnPropertyChanged("ShowMajorGridLines");
                }
            }
        }
        #endregion

        #region Minor gridlines
        private bool _showMinorGridLines = true;

        /// <summary>
        /// Gets or sets a flag indicating whether to show minor gridlines.
        /// </summary>
        public bool ShowMinorGridLines
        {
            get
            {
                return _showMinorGridLines;
            }
            set
            {
                if (_showMinorGridLines != value)
                {
                    _showMinorGridLines = value;
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                    OnPropertyChanged("ShowMinorGridLines");
                }
            }
        }
        #endregion

        #region Label visibility
        private bool _showLabels = true;

        /// <summary>
        /// Gets or sets a flag indicating whether to show axis labels.
        /// </summary>
        public bool ShowLabels
        {
            get
            {
                return _showLabels;
            }
            set
            {
                if (_showLabels != value)
                {
                    _showLabels = value;
                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                    OnPropertyChanged("ShowLabels");
                }
            }
        }
        #endregion

        #region Log axis log scale base
        /// <summary>
        /// Holds values from 2 to 1000 only. CommonInit sets it to 10 directly, without raising any
        /// notification.
        /// </summary>
        private double _logScaleBase;

        /// <summary>
        /// Gets or sets a log scale base for the logariphmic axis scale.
        /// </summary>
        public double LogScaleBase
        {
            get
            {
                return _logScaleBase;
            }
            set
            {
                if (_logScaleBase != value)
                {
                    // Out-of-range bases are clamped, not rejected: 1.5 becomes 2 and 5000 becomes
                    // 1000.
                    if (value < 2)
                    {
                        _logScaleBase = 2;
                    }
                    else if (value > 1000)
                    {
                        _logScaleBase = 1000;
                    }
                    else
                    {
                        _logScaleBase = value;
                    }

                    OnChartElementPropertyChanged(this, PropertyChangedEffectType.Layout);
                    OnPropertyChanged("LogScaleBase");
                }
            }
        }
        #endregion

        #region Use approximation

        /// <summary>
        /// Gets or sets a flag indicating whether axis is to perform approximation calculations to simplify 
        /// scale display. This value is initialized internally based on the chart category.
        /// </summary>
        internal bool UseApproximation { get; set; }

        #endregion

        #region Find perpendicular axis
        private ChartAxis _perpendicularAxis;

        /// <summary>
        /// The standard axes pair up through the parent chart, 1 with 2 and 3 with 4. Other IDs
        /// return whatever was assigned to the setter. Without a parent chart the result is always
        /// null, even for custom axes.
        /// </summary>
        internal ChartAxis PerpendicularAxis
        {
            get 
            {
                if (_parentChart == null)
                {
                    return (null);
                }

                switch (_id)
                {
                    case ChartAxis.AXIS_PRIMARY_X:
                        return _parentChart.GetChartAxis(ChartAxis.AXIS_PRIMARY_Y);

                    case ChartAxis.AXIS_PRIMARY_Y:
                        return _parentChart.GetChartAxis(ChartAxis.AXIS_PRIMARY_X);

                    case ChartAxis.AXIS_SECONDARY_X:
                        return _parentChart.GetChartAxis(ChartAxis.AXIS_SECONDARY_Y);

                    case ChartAxis.AXIS_SECONDARY_Y:
                        return _parentChart.GetChartAxis(ChartAxis.AXIS_SECONDARY_X);

                    default:
                        return (_perpendicularAxis);
                }
            }
            // The stored value is used only for non-standard IDs; standard axes ignore it and
            // always look up their partner in the chart.
            set { _perpendicularAxis = value; }
        }
        #endregion

        #endregion

        #region Interface implementation

        #region Axis related methods
        /// <summary>
        /// Sets vertical or horizontal orientation on the axis.
        /// </summary>
        /// <param name="isVertical">A value to set.</param>
        public void SetVertical(bool isVertical)
        {
            // Stores the orientation only. No layout pass or notification follows, so callers set
            // it as part of layout rather than as a user setting.
            _isVertical = isVertical;
        }

        /// <summary>
        /// Gets a size (length or height) of the axis.
        /// </summary>
        /// <returns>Axis size in pixels or 0 when not defined.</returns>
        public double GetAxisSize()
        {
            // Zero length stands for "no concrete axis".
            if (_axis == null)
            {
                return (0);
            }

            return (_axis.GetAxisSize());
        }

        /// <summary>
        /// Gets a largest size of the axis label.
        /// </summary>
        /// <returns>A largest label size.</returns>
        internal Size GetMaxLabelSize()
        {
            // An axis with no concrete implementation reports no label space.
            if (_axis != null)
            {
                return (_axis.GetMaxLabelSize());
            }
            else
            {
                return (new Size(0, 0));
            }
        }
        #endregion

        #region Provide display label

        /// <summary>
        /// This event is fired when users should provide value to be displayed.
        /// </summary>
        public event EventHandler<ProvideAxisDisplayLabelEventArgs> ProvideAxisDisplayLabelEventHandler;

        internal virtual void OnRaiseProvideAxisDisplayLabelEvent(ProvideAxisDisplayLabelEventArgs e)
        {
            // With no subscribers the event arguments keep their defaults, and OnGetDisplayedLabel
            // returns their Handled value.
            if (ProvideAxisDisplayLabelEventHandler != null)
            {
                ProvideAxisDisplayLabelEventHandler(this, e);
            }
        }
        #endregion 

        /// <summary>
        /// Passes the final layout rectangle to the concrete axis; it does nothing when there is
        /// none.
        /// </summary>
        internal void CalcFinalSize(Rect rectFinal)
        {
            if (_axis == null)
            {
                return;
            }

            _axis.CalcFinalSize(rectFinal);
        }

        /// <summary>
        /// Updates UI to match the axis state.
        /// </summary>
        /// <param name="uiElements">UI element collection to update.</param>
        /// <param name="mode">An update mode.</param>
        public void UpdateUI(UIElementCollection uiElements, UIUpdateMode mode)
        {
            // Hidden axes and axes without an implementation leave the UI collection unchanged.
            if (_axis == null || !Visible)
            {
                return;
            }

            _axis.UpdateUI(uiElements, mode);
        }


        /// <summary>
        /// Arranges (translate or move) UI elements to the destination rect.
        /// </summary>
        /// <param name="rectFinal">Destination rect.</param>
        public void ArrangeUIElements(Rect rectFinal)
        {
            if (_axis == null)
            {
                return;
            }

            _axis.ArrangeAxisElements(rectFinal);
        }

        /// <summary>
        /// Applies clip to UI elements based on the clipping rect provided.
        /// </summary>
        /// <param name="rectClip">A rectangle to use for clipping.</param>
        public void ClipUIElements(Rect rectClip)
        {
            if (_axis == null)
            {
                return;
            }

            _axis.ClipUIElements(rectClip);
        }

        /// <summary>
        /// Gets a value indicating where in the UI layers collection
        /// block should be placed.
        /// </summary>
        /// <returns></returns>
        public int GetZIndex()
        {
            // Every axis is placed on the plot area's axis shape layer, whatever its type.
            return (PlotArea.AXIS_SHAPE_LAYER);
        }
        
        #endregion

        #region Notifications ...
        /// <summary>
        /// Invokes when visual properties of the axis changes.
        /// </summary>
        /// <param name="orgElement">An element which caused the change.</param>
        /// <param name="effect">Affects to be applied.</param>
        protected override void OnChartElementPropertyChanged(BaseLogicalChartElement orgElement, PropertyChangedEffectType effect)
        {
            // The base handler runs first; the parent chart is then asked to react according to
            // the effect. Data changes call AdjustLayout with true and layout changes call it with
            // false. Appearance changes only reapply the color theme, which reaches
            // ApplyThemeColors. Nothing happens before the axis has a parent chart.
            base.OnChartElementPropertyChanged(orgElement, effect);

            if (ParentChart != null)
            {
                if (effect == PropertyChangedEffectType.Data)
                {
                    ParentChart.AdjustLayout(true);
                }
                else if (effect == PropertyChangedEffectType.Layout)
                {
                    ParentChart.AdjustLayout(false);
                }
                else if (effect == PropertyChangedEffectType.Appearance)
                {
                    ParentChart.ApplyColorTheme();
                }
            }
        }
        #endregion
    }
}
