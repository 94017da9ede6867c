using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

// WPF looks up the default style of the legend in themes/generic.xaml of this assembly.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    /// Chart control: a title above a plot area that draws the visible data series on the primary X and Y axes in
    /// the colours of a colour theme. A DORVANEXLegend bound to Legend lists the series.
    /// </summary>
    public class DORVANEXChart : ContentControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Identifies the Legend dependency property.
        /// </summary>
        public static readonly DependencyProperty LegendProperty = DependencyProperty.Register("Legend",
            typeof(DORVANEXLegend), typeof(DORVANEXChart), new PropertyMetadata(null, OnLegendChanged));

        private readonly DataSeriesCollection _series = new DataSeriesCollection();
        private readonly AxesCollection _axes = new AxesCollection();
        private readonly AnimationManager _animationManager = new AnimationManager();
        private readonly ColorTheme _colorTheme = new ColorTheme();
        private readonly Rectangle _plotShape = new Rectangle();
        private readonly PlotArea _plotArea = new PlotArea();
        private readonly Grid _layoutRoot = new Grid();
        private readonly Border _chartBack = new Border();
        private TextBlock _title;
        private ChartCategory _defaultCategory = ChartCategory.Line;
        private ChartStackType _defaultStackType = ChartStackType.Normal;
        private ColorThemeDefinition _customThemeColors;
        private double _seriesThemeOpacity = 1.0;
        private double _axisInterlaceBandOpacity = 0.5;

        /// <summary>
        /// Creates a chart with the primary X and Y axes and the default colour theme.
        /// </summary>
        public DORVANEXChart()
        {
            _series.CollectionChanged += OnSeriesCollectionChanged;

            _axes.Add(new PrimaryXAxis());
            _axes.Add(new PrimaryYAxis());
            foreach (ChartAxis axis in _axes)
            {
                axis.SetParentChart(this);
            }

            // Row 0 holds the title, row 1 the plot area.
            _layoutRoot.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            _layoutRoot.RowDefinitions.Add(new RowDefinition());
            _plotArea.SetParentChart(this);
            InsertElementToLayout(_layoutRoot, _plotArea, 1, 0, -1, -1);
            _chartBack.Child = _layoutRoot;
            Content = _chartBack;

            _colorTheme.parentChart = this;
            _colorTheme.LoadTheme(ColorThemeType.Default);

            // The plot area is built once the chart is loaded and again when it is shown after being hidden;
            // later changes rebuild it.
            Loaded += (sender, e) => AdjustLayout(true);
            IsVisibleChanged += (sender, e) => AdjustLayout(false);
        }

        #region Events

        /// <summary>
        /// Occurs when a chart property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Occurs when a property of a series or of one of its data points changes.
        /// </summary>
        public event EventHandler<ChartElementPropertyChangedEventArgs> ChartElementChanged;

        /// <summary>
        /// Occurs when a property of a data point changes.
        /// </summary>
        public event EventHandler<DataPointPropertyChangedEventArgs> DataPointPropertyChanged;

        /// <summary>
        /// Occurs when data points are added to or removed from a series.
        /// </summary>
        public event EventHandler<DataPointCollectionChangedEventArgs> DataPointCollectionChanged;

        /// <summary>
        /// Occurs when the theme colours have been applied to the chart.
        /// </summary>
        public event EventHandler<EventArgs> ColorThemeUpdated;

        /// <summary>
        /// Occurs when the plot area has been built (after its animation, if any).
        /// </summary>
        public event EventHandler<EventArgs> LayoutCompleted;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        internal void OnRaiseDataPointPropertyChanged(DataPointPropertyChangedEventArgs e)
        {
            if (DataPointPropertyChanged != null)
            {
                DataPointPropertyChanged(this, e);
            }
        }

        internal void OnRaiseDataPointCollectionChanged(DataPointCollectionChangedEventArgs e)
        {
            if (DataPointCollectionChanged != null)
            {
                DataPointCollectionChanged(this, e);
            }
        }

        internal void RaiseLayoutCompleted(EventArgs e)
        {
            if (LayoutCompleted != null)
            {
                LayoutCompleted(this, e);
            }
        }

        #endregion

        #region Series and axes

        /// <summary>
        /// Gets the data series of the chart.
        /// </summary>
        public DataSeriesCollection Series
        {
            get { return _series; }
        }

        /// <summary>
        /// Gets the axes of the chart: the primary X axis (ID 1) and the primary Y axis (ID 2).
        /// </summary>
        public AxesCollection Axes
        {
            get { return _axes; }
        }

        /// <summary>
        /// Gets the series whose Visible is set, in the order of Series.
        /// </summary>
        internal Collection<DataSeries> VisibleSeries
        {
            get
            {
                Collection<DataSeries> visible = new Collection<DataSeries>();
                foreach (DataSeries series in _series)
                {
                    if (series.Visible)
                    {
                        visible.Add(series);
                    }
                }
                return visible;
            }
        }

        /// <summary>
        /// Returns the axis with the given ID, or null.
        /// </summary>
        internal ChartAxis GetChartAxis(int axisID)
        {
            foreach (ChartAxis axis in _axes)
            {
                if (axis.ID == axisID)
                {
                    return axis;
                }
            }
            return null;
        }

        /// <summary>
        /// Counts the visible series of the given category (a SeriesCategory value) shown on the axis; columns of
        /// such series share each category slot.
        /// </summary>
        internal int GetVisibleSeriesCountOnAxis(ChartAxis axis, int category)
        {
            int count = 0;
            foreach (DataSeries series in VisibleSeries)
            {
                if ((int)series.ActualCategory == category && axis.IsSeriesDisplayedOnAxis(series))
                {
                    count++;
                }
            }
            return count;
        }

        private void OnSeriesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (DataSeries series in e.OldItems)
                {
                    series.ChartElementPropertyChanged -= OnSeriesElementChanged;
                    series.SetParentChart(null);
                }
            }
            if (e.NewItems != null)
            {
                foreach (DataSeries series in e.NewItems)
                {
                    series.SetParentChart(this);
                    series.ChartElementPropertyChanged += OnSeriesElementChanged;
                }
            }
            AdjustLayout(true);
        }

        private void OnSeriesElementChanged(object sender, ChartElementPropertyChangedEventArgs e)
        {
            switch (e.Effect)
            {
                case PropertyChangedEffectType.Appearance:
                    ApplyColorTheme();
                    break;
                case PropertyChangedEffectType.Layout:
                    AdjustLayout(false);
                    break;
                default:
                    AdjustLayout(true);
                    break;
            }

            if (ChartElementChanged != null)
            {
                ChartElementChanged(this, e);
            }
        }

        /// <summary>
        /// Rebuilds the plot area after the current UI pass, first recalculating the value ranges of every series
        /// when recalcMinMax is set.
        /// </summary>
        internal void AdjustLayout(bool recalcMinMax)
        {
            if (recalcMinMax)
            {
                foreach (DataSeries series in _series)
                {
                    series.RecalcMinMaxValues();
                }
            }
            _plotArea.InvokeAdjustLayout();
        }

        /// <summary>
        /// A hidden chart is not laid out; its plot area is rebuilt when it is shown again.
        /// </summary>
        internal bool IsUpdateLayoutDisabled()
        {
            return Visibility != Visibility.Visible;
        }

        #endregion

        #region Chart settings

        /// <summary>
        /// Gets or sets the category of the series and axes left at Default.
        /// </summary>
        public ChartCategory DefaultCategory
        {
            get { return _defaultCategory; }
            set
            {
                if (_defaultCategory != value)
                {
                    _defaultCategory = value;
                    OnPropertyChanged("DefaultCategory");
                    AdjustLayout(true);
                }
            }
        }

        /// <summary>
        /// Gets or sets the stacking of the series whose StackType is Default.
        /// </summary>
        public ChartStackType DefaultStackType
        {
            get { return _defaultStackType; }
            set
            {
                if (_defaultStackType != value)
                {
                    _defaultStackType = value;
                    OnPropertyChanged("DefaultStackType");
                    AdjustLayout(true);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the series are animated when the chart is shown the first time.
        /// </summary>
        public bool AnimateSeriesOnLoad { get; set; } = true;

        /// <summary>
        /// Gets or sets whether the series are animated one after another rather than together.
        /// </summary>
        public bool AnimateSeriesOneByOne { get; set; }

        internal AnimationManager AnimationManager
        {
            get { return _animationManager; }
        }

        /// <summary>
        /// Gets or sets the title shown above the plot area.
        /// </summary>
        public TextBlock Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    RemoveElementFromLayout(_layoutRoot, _title);
                    _title = value;
                    InsertElementToLayout(_layoutRoot, _title, 0, 0, -1, -1);
                    ApplyColorTheme();
                }
            }
        }

        /// <summary>
        /// Gets or sets the legend that lists the series of this chart.
        /// </summary>
        public DORVANEXLegend Legend
        {
            get { return (DORVANEXLegend)GetValue(LegendProperty); }
            set { SetValue(LegendProperty, value); }
        }

        private static void OnLegendChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DORVANEXChart chart = (DORVANEXChart)d;
            if (e.OldValue != null)
            {
                ((DORVANEXLegend)e.OldValue).RemoveRelatedChart(chart);
            }
            if (e.NewValue != null)
            {
                ((DORVANEXLegend)e.NewValue).AddRelatedChart(chart);
            }
        }

        /// <summary>
        /// Gets the rectangle drawn behind the plotted series.
        /// </summary>
        internal Rectangle PlotShape
        {
            get { return _plotShape; }
        }

        #endregion

        #region Colours

        /// <summary>
        /// Gets the colours of the loaded colour theme.
        /// </summary>
        public ColorTheme CurrentThemeColors
        {
            get { return _colorTheme; }
        }

        /// <summary>
        /// Gets or sets colours that override those of the theme (null keeps the theme's).
        /// </summary>
        public ColorThemeDefinition CustomThemeColors
        {
            get { return _customThemeColors; }
            set
            {
                _customThemeColors = value;
                OnThemeSettingChanged();
            }
        }

        /// <summary>
        /// Gets or sets the opacity of the series colours made from the theme.
        /// </summary>
        public double SeriesThemeOpacity
        {
            get { return _seriesThemeOpacity; }
            set
            {
                _seriesThemeOpacity = value;
                OnThemeSettingChanged();
            }
        }

        /// <summary>
        /// Gets or sets the opacity of the interlace bands when the theme gives no interlace fill.
        /// </summary>
        public double AxisInterlaceBandOpacity
        {
            get { return _axisInterlaceBandOpacity; }
            set
            {
                _axisInterlaceBandOpacity = value;
                OnThemeSettingChanged();
            }
        }

        private void OnThemeSettingChanged()
        {
            _colorTheme.CreateChartColors();
            AdjustLayout(false);
        }

        /// <summary>
        /// Applies the theme colours to the chart, its axes and series, and reports it with ColorThemeUpdated.
        /// </summary>
        internal void ApplyColorTheme()
        {
            _colorTheme.ApplyColorTheme();
            if (ColorThemeUpdated != null)
            {
                ColorThemeUpdated(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The chart background and border: the chart's own Background and BorderBrush, or the theme's.
        /// </summary>
        internal void ApplyChartAreaColors()
        {
            _chartBack.Background = Background ?? _colorTheme.ChartFill;
            _chartBack.BorderBrush = BorderBrush ?? _colorTheme.ChartStroke;
            _chartBack.BorderThickness = BorderThickness;
        }

        internal void ApplyPlotAreaColors()
        {
            _plotShape.Fill = _colorTheme.PlotFill;
            _plotShape.Stroke = _colorTheme.PlotStroke;
        }

        /// <summary>
        /// Background of a legend that has none of its own.
        /// </summary>
        internal Brush GetLegendFillColor()
        {
            return _colorTheme.ChartFill;
        }

        /// <summary>
        /// Border of a legend that has none of its own.
        /// </summary>
        internal Brush GetLegendBorderColor()
        {
            return _colorTheme.PlotStroke;
        }

        #endregion

        #region Layout helpers

        /// <summary>
        /// Adds the element to the grid at the given row and column; a span below 1 leaves the span unset.
        /// Nothing happens without a grid or an element.
        /// </summary>
        internal static void InsertElementToLayout(Grid layout, UIElement element, int row, int column, int rowSpan, int columnSpan)
        {
            if (layout == null || element == null)
            {
                return;
            }
            layout.Children.Add(element);
            Grid.SetRow(element, row);
            Grid.SetColumn(element, column);
            if (rowSpan > 0)
            {
                Grid.SetRowSpan(element, rowSpan);
            }
            if (columnSpan > 0)
            {
                Grid.SetColumnSpan(element, columnSpan);
            }
        }

        /// <summary>
        /// Removes the element from the grid when it is there.
        /// </summary>
        internal static void RemoveElementFromLayout(Grid layout, UIElement element)
        {
            if (layout != null && element != null && layout.Children.Contains(element))
            {
                layout.Children.Remove(element);
            }
        }

        #endregion
    }
}
