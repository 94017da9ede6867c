using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using FenvaVo.Silverlight.Common;

namespace FenvaVo.Silverlight.Charting
{
    internal class AreaSeries : BaseSeries<ChartDataPointArea>
    {
        #region Constructor
        public AreaSeries(DataSeries dataSeries)
            : base(dataSeries)
        {
            _chartDataPoints = new System.Collections.ObjectModel.Collection<ChartDataPointArea>();
        }
        #endregion

        #region Overridden properties
        /// <summary>
        /// An area needs at least two points to enclose a region.
        /// </summary>
        protected override int MinAllowedDataPoints
        {
            get
            {
                return 2;
            }
        }
        #endregion

        #region UI Build and Layout
        /// <summary>
        /// Mesaures and positions series elements, creates a figure and sets its path in a path geometry and a path shape
        /// </summary>
        /// <param name="rectFinal"></param>
        public override void ArrangeUIElements(Rect rectFinal)
        {
            if (!CanArrangeUiElements())
                return;

            int dpCount = CalcNumberOfDataPointsToDisplay();
            if (dpCount == 0)
                return;

            // check if the axis is Radar or Polar for rendering special conditions
            bool isPolar = _dataSeries.XAxis.ActualAxisType == AxisType.Polar || _dataSeries.XAxis.ActualAxisType == AxisType.Radar;

            // the first point that forms the left edge of series
            int minIndex = System.Math.Max(0, _minDisplayedDataPointIndex - 1);
            // the last point that forms the right edge of series
            int maxIndex = System.Math.Min(_maxDisplayedDataPointIndex, _dataSeries.DataPoints.Count - 1);
            
            // The whole area is a single chart data point holding one Path, which is why only
            // index 0 is used below.
            CreateChartDataPoints(1, rectFinal);
            SetRelatedDataPoints(0, 0);
            CreateMarkesAndLabels(minIndex, maxIndex, rectFinal);

            ChartDataPointArea cdp = _chartDataPoints[0];
            Path path = cdp.ElementShape as Path;
            PathGeometry pg = new PathGeometry();
            // Stacked series with a stack type not recognized by IsStackedSeries get an empty
            // geometry.
            if (_dataSeries.ActualStackType == ChartStackType.Normal)
            {
                CollectAreaPointsSimple(ref pg, minIndex, maxIndex, isPolar);
            }
            else if (IsStackedSeries)
            {
                CollectAreaPointsStacked(ref pg, minIndex, maxIndex, isPolar);
            }
            path.Data = pg;
            ArrangeMarkers(minIndex, maxIndex, _dataSeries.XAxis, _dataSeries.YAxis);
            ArrangeDataLabels(rectFinal, minIndex, maxIndex, _dataSeries.XAxis, _dataSeries.YAxis);
        }

        /// <summary>
        /// Connect points in simple order (inc or desc) and finalize figure
        /// </summary>
        protected void CollectAreaPointsSimple(ref PathGeometry pg, int minIndex, int maxIndex, bool isPolar)
        {
            PathFigure figure = new PathFigure();
            figure.IsClosed = true;

            // In polar form the closed figure joins the last point back to the first, so no
            // baseline edges are drawn.
            if (isPolar)
            {
                figure.StartPoint = ChartAxis.PointFromDataPoint(_dataSeries.DataPoints[minIndex], minIndex, _dataSeries.XAxis, _dataSeries.YAxis, GetValueMode.RealValue, double.NaN);
                // The first segment repeats the start point, giving a zero-length segment.
                AddSegments(ref figure, minIndex, maxIndex, false, GetValueMode.RealValue, isPolar);
            }
            else
            {
                // draw a line that forms the left edge of series from the bottom to the top
                Point p = new Point();
                // A temporary point with Y = 0 gives the baseline position at the same X as the
                // edge data point.
                DataPoint dp = new DataPoint();
                dp.XValue = _dataSeries.DataPoints[minIndex].XValue;
                dp.YValue = 0;

                p = ChartAxis.PointFromDataPoint(dp, 0, _dataSeries.XAxis, _dataSeries.YAxis, GetValueMode.RealValue, double.NaN);
                figure.StartPoint = p;
                LineSegment ls = new LineSegment();
                ls.Point = ChartAxis.PointFromDataPoint(_dataSeries.DataPoints[minIndex], minIndex, _dataSeries.XAxis, _dataSeries.YAxis, GetValueMode.RealValue, double.NaN);
                figure.Segments.Add(ls);

                // loop through all points and connect them
                AddSegments(ref figure, minIndex, maxIndex, false, GetValueMode.RealValue, isPolar);

                // draw a line that forms the right edge of series from the top to the bottom
                dp.XValue = _dataSeries.DataPoints[maxIndex].XValue;
                dp.YValue = 0;
                ls = new LineSegment();
                ls.Point = ChartAxis.PointFromDataPoint(dp, maxIndex, _dataSeries.XAxis, _dataSeries.YAxis, GetValueMode.RealValue, double.NaN);
                figure.Segments.Add(ls);
            }

            pg.Figures.Add(figure);
        }
        #endregion

        #region Helpers
        protected virtual void AddSegments(ref PathFigure pf, int startIndex, int endIndex, bool reverse, GetValueMode mode, bool isPolar)
        {
            for (int i = startIndex; i <= endIndex; i++)
            {
                // With reverse, the index walks from endIndex down to startIndex, so the reversed
                // run covers the same indices as the forward run.
                int index = reverse ? startIndex + endIndex - i : i;
                LineSegment ls = new LineSegment();
                ls.Point = ChartAxis.PointFromDataPoint(_dataSeries.DataPoints[index], index, _dataSeries.XAxis, _dataSeries.YAxis, mode, double.NaN);
                pf.Segments.Add(ls);
            }
        }

        /// <summary>
        /// Connect points from top to bottom and start a new figure to a close a figure/closed shape
        /// </summary>
        protected void CollectAreaPointsStacked(ref PathGeometry pg, int minIndex, int maxIndex, bool isPolar)
        {
            DataPoint dp = _dataSeries.DataPoints[minIndex];
            if (isPolar)
            {
                // As our ChartAxis is designed to have top value at the bottom of the chart and the bottom value at the top, we need to reverse direction of y values % and the y positions
                // draw a top arc
                PathFigure pf = new PathFigure();
                pf.IsClosed = true;
                pf.StartPoint = ChartAxis.PointFromDataPoint(dp, minIndex, _dataSeries.XAxis, _dataSeries.YAxis, GetValueMode.MaxValue, double.NaN);
                AddSegments(ref pf, minIndex, maxIndex, false, GetValueMode.MaxValue, isPolar);
                pg.Figures.Add(pf);
                // and the bottom arc
                pf = new PathFigure();
                pf.IsClosed = true;
                pf.StartPoint = ChartAxis.PointFromDataPoint(dp, minIndex, _dataSeries.XAxis, _dataSeries.YAxis, GetValueMode.MinValue, double.NaN);
                AddSegments(ref pf, minIndex, maxIndex, true, GetValueMode.MinValue, isPolar);
                pg.Figures.Add(pf);
            }
            else
            {
                // draw a top line
                PathFigure pf = new PathFigure();
                pf.IsClosed = true;
                pf.StartPoint = ChartAxis.PointFromDataPoint(dp, minIndex, _dataSeries.XAxis, _dataSeries.YAxis, GetValueMode.MaxValue, double.NaN);
                AddSegments(ref pf, minIndex, maxIndex, false, GetValueMode.MaxValue, isPolar);
                // draw a line on the right between top value and bottom value of the last data point
                dp = _dataSeries.DataPoints[maxIndex];
                LineSegment ls = new LineSegment();
                ls.Point = ChartAxis.PointFromDataPoint(dp, maxIndex, _dataSeries.XAxis, _dataSeries.YAxis, GetValueMode.MinValue, double.NaN);
                pf.Segments.Add(ls);
                // and a bottom line in the reverse order of data points
                AddSegments(ref pf, minIndex, maxIndex, true, GetValueMode.MinValue, isPolar);
                // close the figure
                ls = new LineSegment();
                // Ends at the start point explicitly, though IsClosed also closes the figure.
                ls.Point = pf.StartPoint;
                pf.Segments.Add(ls);
                pg.Figures.Add(pf);
            }
        }

        #endregion

        #region Virtual members overriden
        public override FrameworkElement CreateLegendItem(int seriesIndex, int dpIndex)
        {
            Grid g = CreateLegendItemGrid();
            // The legend shows an area series as a filled rectangle.
            g.Children.Add(CreateLegendItemShape(seriesIndex, dpIndex, ShapeType.Rectangle));
            return g;
        }

        /// <summary>
        /// Cretae an instance of chart data point
        /// </summary>
        /// <returns></returns>
        protected override ChartDataPointArea CreateDPInstance()
        {
            return new ChartDataPointArea();
        }

        /// <summary>
        /// Returns chart data point for the particular data point index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override TemplatedUIElement GetChartDataPoint(int index)
        {
            if (index >= 0 && index < _chartDataPoints.Count)
                return _chartDataPoints[index] as TemplatedUIElement;

            return null;
        }
        #endregion
    }
}
