using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    /// Holds chart's series data (Children collection) and contains UI representation of axes and other dynamically changing parts of chart
    /// except chart title and legend that are owned by containing chart control and located inside a chart's content control
    /// </summary>
    public class PlotArea : Canvas
    {
        #region Consts
        /// <summary>
        /// Lower layer numbers sit beneath higher ones, so interlace bands lie under gridlines,
        /// axis shapes and series, with data labels on top.
        /// </summary>
        public static int AXIS_INTERLACE_LAYER = 0;
        public static int AXIS_GRID_LAYER = 1;
        public static int SERIES_SHAPE_LAYER = 3;
        public static int AXIS_SHAPE_LAYER = 2;
        public static int AXIS_LABEL_LAYER = 4;
        public static int DATA_MARKER_LAYER = 5;
        public static int DATA_LABEL_CONNECTOR_LAYER = 6;
        public static int DATA_LABEL_LAYER = 7;
        #endregion

        #region Vars
        private DORVANEXChart _chart;
        private Rect _plotRect;
        #endregion

        #region UI Construction and Layout
        public PlotArea()
            : base()
        {
            // Every size change triggers a full rebuild of the plot area's children.
            this.SizeChanged += OnPlotAreaSizeChanged;
        }

        void OnPlotAreaSizeChanged(object sender, SizeChangedEventArgs e)
        {
            RebuildUIElements(e.NewSize);
        }

        public void InvokeAdjustLayout()
        {
            // Queued on the dispatcher so the layout is rebuilt after the current UI pass, using
            // the ActualWidth and ActualHeight at that later time.
            Dispatcher.BeginInvoke(new Action(AdjustLayout));
        }

        public void AdjustLayout()
        {
            RebuildUIElements(new Size(ActualWidth, ActualHeight));
        }

        internal void SetParentChart(DORVANEXChart chart)
        {
            _chart = chart;
        }

        public Rect PlotRect
        {
            get
            {
                return _plotRect;
            }
        }

        /// <summary>
        /// Calculates rectangle that will act as a plotting area where all series are located
        /// </summary>
        /// <param name="size"></param>
        private void RebuildUIElements(Size size)
        {
            // Nothing is built until the chart is attached, loaded and has updates enabled; a
            // skipped rebuild is not queued.
            if (_chart == null || !_chart.IsLoaded || _chart.IsUpdateLayoutDisabled())
                return;

            // Rebuilding now would clear the shapes that the running animation is changing.
            if (_chart.AnimationManager.IsAnimationInProgress)
            {
                // postpone rebuilding till after current animation is finished
                ScheduleRebuild();
                return;
            }

            // save plot panel
            Rectangle plot = _chart.PlotShape;
            // and remove all children before rebuilding
            Children.Clear();
            // remove all series specific shapes, markers, labels and stuff
            foreach (DataSeries series in _chart.Series)
                series.ClearAllUIElements();
            // A series with a single-series category takes over the whole plot area; when it is
            // found, the loop stops and axes are neither sized into the rectangle nor drawn.
            DataSeries singleSeriesShapeUsage = null;
            bool isSingleSeriesCategory = false;
            bool isPolarOrRadar = false;
            ChartAxis xAxis;
            ChartAxis yAxis;
            foreach (DataSeries series in _chart.VisibleSeries)
            {
                if (series.GetParentChart() == null)
                    // if series's parent chart is null it means the chart is being garbage collected
                    return;

                xAxis = series.XAxis;
                yAxis = series.YAxis;
                if (series.IsSingleSeriesCategory && series.Visible)
                {
                    isSingleSeriesCategory = true;
                    singleSeriesShapeUsage = series;
                    break;
                }

                if (!isPolarOrRadar && xAxis.ActualAxisType == AxisType.Polar || xAxis.ActualAxisType == AxisType.Radar)
                    isPolarOrRadar = true;

                // Orientation is reset for every visible series before the bar pass, so a previous
                // bar layout does not leave axes swapped.
                xAxis.SetVertical(false);
                yAxis.SetVertical(true);
            }

            foreach (DataSeries series in _chart.VisibleSeries)
            {
                xAxis = series.XAxis;
                yAxis = series.YAxis;
                // Runs after every axis has been reset, so one bar series turns its axes
                // vertical-for-X even if other series share them.
                if (series.ActualCategory == SeriesCategory.Bar && series.Visible)
                {
                    xAxis.SetVertical(true);
                    yAxis.SetVertical(false);
                }
            }

            Rect plotRect = new Rect(0, 0, size.Width, size.Height);
            Rect axisRect = new Rect(0, 0, size.Width, size.Height);

            // Every axis measures itself before any of them reduces the plot rectangle, so each
            // reduction can use all desired sizes.
            foreach (ChartAxis axis in _chart.Axes)
                axis.CalcDesiredSize(size);

            if (!isSingleSeriesCategory)
                foreach (ChartAxis axis in _chart.Axes)
                    plotRect = axis.UpdatePlotAreaRect(axisRect, plotRect);

            // Padding is taken from inside the axis-reduced rectangle; width and height never drop
            // below 1, e.g. 100 wide with padding 60 and 50 gives 1, not -10.
            plotRect.X = plotRect.X + _chart.Padding.Left;
            plotRect.Y = plotRect.Y + _chart.Padding.Top;
            plotRect.Width = Math.Max(1, plotRect.Width - (_chart.Padding.Left + _chart.Padding.Right));
            plotRect.Height = Math.Max(1, plotRect.Height - (_chart.Padding.Top + _chart.Padding.Bottom));
            _plotRect = plotRect;
            // The plot shape was removed by Children.Clear above and is added back first, so it
            // sits under axes and series.
            Children.Add(plot);
            SetLeft(plot, plotRect.Left);
            SetTop(plot, plotRect.Top);
            plot.Width = plotRect.Width;
            plot.Height = plotRect.Height;

            // Axes must be sized to the final rectangle before their elements are arranged and
            // added.
            if (!isSingleSeriesCategory)
                foreach (ChartAxis axis in _chart.Axes)
                    axis.CalcFinalSize(plotRect);
            
            if (!isSingleSeriesCategory)
                foreach (ChartAxis axis in _chart.Axes)
                    axis.ArrangeUIElements(plotRect);

            if (!isSingleSeriesCategory)
            {
                foreach (ChartAxis axis in _chart.Axes)
                {
                    axis.UpdateUI(Children, UIUpdateMode.Add);
                    // Clipping follows adding, so the axis elements already exist when clipped to
                    // the plot rectangle.
                    axis.ClipUIElements(plotRect);
                }
            }

            if (singleSeriesShapeUsage != null)
                singleSeriesShapeUsage.ArrangeUIElements(plotRect);
            else
                foreach (DataSeries series in _chart.VisibleSeries)
                    series.ArrangeUIElements(plotRect);

            // need to reassign theme colors
            _chart.ApplyColorTheme();

            AnimationManager animManager = _chart.AnimationManager;
            // animate on load must be in affect only the first time the chart's plot area is drawn
            bool isAnimation = !animManager.WasAnimatedOnLoad && _chart.AnimateSeriesOnLoad;
            if (isAnimation)
                animManager.PrepareAnimation(_chart.VisibleSeries, plotRect);

            if (singleSeriesShapeUsage != null)
            {
                singleSeriesShapeUsage.UpdateUI(Children, UIUpdateMode.Add);
                // Series with a clip animation are clipped by that animation, so only other
                // animation types are clipped here, and only while animating.
                if (singleSeriesShapeUsage.ActualSeriesAnimationType != SeriesAnimationType.Clip)
                    if (isAnimation)
                        singleSeriesShapeUsage.ClipUIElements(plotRect);
            }
            else
                foreach (DataSeries series in _chart.VisibleSeries)
                {
                    series.UpdateUI(Children, UIUpdateMode.Add);
                    if (series.ActualSeriesAnimationType != SeriesAnimationType.Clip)
                        if (isAnimation)
                            series.ClipUIElements(plotRect);
                }

            if (isAnimation)
            {
                // this will fire 'after rebuild actions' when current animation would stop
                SchedulePostAnimationActions();
                animManager.ScheduleAnimation(_chart.AnimateSeriesOneByOne);
                animManager.WasAnimatedOnLoad = true;
            }
            else
                OnAfterBuild();

            // Warning shown when the chart's default is a pie-like type but all visible series use
            // XY categories; it is drawn at the top-left of the plot rectangle.
            if (singleSeriesShapeUsage == null && _chart.VisibleSeries.Count > 0)
                if (_chart.DefaultCategory == ChartCategory.Pie || _chart.DefaultCategory == ChartCategory.Pyramid
                    || _chart.DefaultCategory == ChartCategory.Doughnut || _chart.DefaultCategory == ChartCategory.Funnel
                    || _chart.DefaultCategory == ChartCategory.Pyramid3D || _chart.DefaultCategory == ChartCategory.Funnel3D)
                {
                    TextBlock tb = new TextBlock();
                    tb.Text = string.Format("Default Chart category is set to {0}, but all DataSeries have their categories set to XY chart types.", _chart.DefaultCategory);
                    tb.TextWrapping = TextWrapping.Wrap;
                    tb.HorizontalAlignment = HorizontalAlignment.Left;
                    tb.Width = _plotRect.Width;
                    tb.Foreground = _chart.CurrentThemeColors.AxisLabelForeground;
                    Canvas.SetLeft(tb, _plotRect.Left);
                    Canvas.SetTop(tb, _plotRect.Top);
                    Children.Add(tb);
                }
            // finalize any string resources contained in plot area
            FenvaVo.Silverlight.Common.App.Finalize(Children);
        }

        /// <summary>
        /// Delegate rebuilding to the completed event of current animation
        /// </summary>
        private void ScheduleRebuild()
        {
            AnimationManager animManager = _chart.AnimationManager;
            // The handler detaches itself on completion, so each postponed rebuild runs only once.
            animManager.Completed += OnCurrentAnimationCompleted;
        }

        void OnCurrentAnimationCompleted(object sender, EventArgs e)
        {
            AnimationManager animManager = sender as AnimationManager;
            // Detach before rebuilding, so a rebuild that starts a new animation does not run this
            // handler again.
            animManager.Completed -= OnCurrentAnimationCompleted;
            AdjustLayout();
        }

        /// <summary>
        /// Wait for all series animation to complete first so that after rebuild actions can be carried out
        /// </summary>
        private void SchedulePostAnimationActions()
        {
            AnimationManager animManager = _chart.AnimationManager;
            animManager.Completed += OnRebuildAnimationCompleted;
        }

        void OnRebuildAnimationCompleted(object sender, EventArgs e)
        {
            AnimationManager animManager = sender as AnimationManager;
            animManager.Completed -= OnRebuildAnimationCompleted;

            OnAfterBuild();
        }

        /// <summary>
        /// Labels are added after series shapes and clipped again so they stay inside the plot
        /// rectangle.
        /// </summary>
        private void OnAfterBuild()
        {
            // all series data labels
            foreach (DataSeries series in _chart.VisibleSeries)
            {
                series.AddDataLabels(Children);
                series.ClipUIElements(_plotRect);
            }
            _chart.RaiseLayoutCompleted(new EventArgs());
        }

        /// <summary>
        /// Removes all shapes and children from parent collection
        /// </summary>
        /// <param name="type"></param>
        private void RemoveObjectsOfTypeFromChildren(Type type)
        {
            int pos = FindIndexOfType(type, true);

            // Removes only the contiguous run of that exact type starting at its first occurrence;
            // matches later in the list stay.
            if (pos != -1)
                while (Children.Count > pos && Children[pos].GetType().Equals(type))
                    Children.RemoveAt(pos);
        }

        /// <summary>
        /// Finds index of the first occurrence of object of specific type in collection, or the end of the run of such objects
        /// </summary>
        /// <param name="type"></param>
        /// <param name="isFirst"></param>
        /// <returns></returns>
        private int FindIndexOfType(Type type, bool isFirst)
        {
            int pos = -1;

            for (int i = 0; i < Children.Count; i++)
            {
                if (Children[i].GetType().Equals(type))
                {
                    pos = i;
                    break;
                }
            }

            if (pos == -1 || isFirst)
                return pos;

            // With isFirst false the result is the index of the last element in the first run of
            // the type, e.g. types A,B,B,C give 2 for B.
            pos++;       // start looking for the last position in collection

            if (pos == Children.Count)
            {
                pos--;
                return pos;
            }

            while (Children[pos].GetType().Equals(type))
            {
                // if this is a last element
                if (++pos == Children.Count)
                {
                    pos--;
                    break;
                }
            }

            return pos;
        }
        #endregion
    }
}
