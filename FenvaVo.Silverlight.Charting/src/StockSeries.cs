/*
 * Draws a data series as stock price marks, one Path per displayed data point, in one of six
 * styles: an open-high-low-close bar, a candlestick, or a line through the open, high, low or
 * close values. ArrangeUIElements maps each point's values to pixels along both axes and builds
 * that point's geometry with one of the OnBuild methods. Line styles carry the previous point's
 * pixel position across loop iterations, so points must be processed in index order. GetFill and
 * GetStroke pick rising or falling brushes by comparing the point's open and close.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Collections.ObjectModel;

namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    /// Implements the stock chart series.
    /// </summary>
    internal class StockSeries : BaseSeries<ChartDataPointStock>
    {
        #region Constructors

        public StockSeries(DataSeries dataSeries)
            : base(dataSeries)
        {
            _chartDataPoints = new Collection<ChartDataPointStock>();

        }
        #endregion

        #region Methods

        /// <summary>
        /// On the Y axis a point spans Low to High, so the value range covers the whole wick rather
        /// than only open and close; any other axis component uses XValue as both bounds.
        /// </summary>
        protected override bool OnCalcMinMaxDataPointValues(
            DataPoint dp, AxisComponentIndex index, int dpIndex, ref double minDPValue, ref double maxDPValue)
        {
            if (index == AxisComponentIndex.Y)
            {
                minDPValue = dp.Low;
                maxDPValue = dp.High;
                return true;
            }
            minDPValue = maxDPValue = dp.XValue;
            return true;
        }

        public override void ArrangeUIElements(Rect rectFinal)
        {
            if (!CanArrangeUiElements()) return;

            int displayCount = CalcNumberOfDataPointsToDisplay();

            if (displayCount == 0) return;

            ChartAxis chartAxisX = _dataSeries.XAxis;
            ChartAxis chartAxisY = _dataSeries.YAxis;

            // The displayed index range is clamped to the valid data point indices before it is
            // used to index DataPoints.
            int firstIndex = Math.Max(0, _minDisplayedDataPointIndex);
            int lastIndex = Math.Min(_maxDisplayedDataPointIndex, _dataSeries.DataPoints.Count - 1);

            CreateChartDataPoints(displayCount, rectFinal);
            SetRelatedDataPoints(firstIndex, lastIndex);

            double unitSize = chartAxisX.Axis.GetUnitSize();

            if (chartAxisX.IsFixedIntervalWidth)
            {
                // With a fixed interval width, the width of one value step is the interval width
                // divided by the gaps between its values, e.g. 100 pixels with 5 values per
                // interval gives 100 / 4 = 25.
                unitSize = chartAxisX.FixedIntervalWidth / (chartAxisX.FixedValuesPerInterval - 1);
            }
            else
            {
                unitSize *= chartAxisX.Axis.GetMajorUnit();
            }

            double prevX = double.NaN;
            double prevClose = double.NaN;
            // Half the mark width, since shapes extend this far to each side of x; e.g. unitSize
            // 40 with 50 percent gives 40 * 50 / 100 / 2 = 10, a 20 pixel wide body.
            double stockWidth = unitSize * _dataSeries.OpenCloseBarSizePercent / 100.0 / 2;
            PathGeometry gPath;

            for (int i = firstIndex; i <= lastIndex; i++)
            {
                // Chart elements are indexed from zero at firstIndex, so the collection must hold
                // one entry per point from firstIndex to lastIndex.
                ChartDataPointStock el = _chartDataPoints[i - firstIndex];
                DataPoint dp = _dataSeries.DataPoints[i];

                // Categorical axes place points by their one-based position in the series, other
                // axes by the point's XValue.
                double x = chartAxisX.ActualAxisType == AxisType.Categorical ?
                            chartAxisX.Axis.PointFromValue(i + 1, false, true) :
                            chartAxisX.Axis.PointFromValue(dp.XValue, false, true);

                double open = chartAxisY.Axis.PointFromValue(dp.Open, false, true);
                double high = chartAxisY.Axis.PointFromValue(dp.High, false, true);
                double low = chartAxisY.Axis.PointFromValue(dp.Low, false, true);
                double close = chartAxisY.Axis.PointFromValue(dp.Close, false, true);

                Path p = el.ElementShape as Path;

                // Description: Create the needed geometry.

                gPath = new PathGeometry();

                switch (_dataSeries.StockSeriesType)
                {
                    case StockSeriesType.Bar:

                        OnBuildBarShape(ref gPath, stockWidth, x, open, high, low, close);
                        break;

                    case StockSeriesType.CandleStick:

                        OnBuildCandleShape(ref gPath, stockWidth, x, open, high, low, close);
                        break;

                    // For line styles prevClose holds the previous point's pixel value of the
                    // chosen field, not its close; each point's path is the segment from the
                    // previous point to this one.
                    case StockSeriesType.LineOpen:

                        OnBuildLineShape(ref gPath, x, open, prevX, prevClose);
                        prevClose = open;
                        break;

                    case StockSeriesType.LineHigh:
                        OnBuildLineShape(ref gPath, x, high, prevX, prevClose);
                        prevClose = high;
                        break;

                    case StockSeriesType.LineLow:

                        OnBuildLineShape(ref gPath, x, low, prevX, prevClose);
                        prevClose = low;
                        break;

                    case StockSeriesType.LineClose:

                        OnBuildLineShape(ref gPath, x, close, prevX, prevClose);
                        prevClose = close;
                        break;
                }
                // Draw the shape.

                prevX = x;
                // If the element's shape is not a Path, the built geometry is dropped.
                if (p != null) p.Data = gPath;
            }
        }

        /// <summary>
        /// Adds nothing for the first point, whose prevX is still NaN, so that point's path stays
        /// empty.
        /// </summary>
        protected virtual void OnBuildLineShape(ref PathGeometry gPath, double x, double close, double prevX, double prevClose)
        {
            if (double.IsNaN(prevX)) return;

            PathFigure pfLine = new PathFigure();
            pfLine.StartPoint = new Point(prevX, prevClose);

            LineSegment lineSegment = new LineSegment();
            lineSegment.Point = new Point(x, close);

            pfLine.IsClosed = false;
            pfLine.Segments.Add(lineSegment);

            gPath.Figures.Add(pfLine);
        }

        /// <summary>
        /// Builds three figures: a wick from high to the body, the body, and a wick from the body
        /// to low; _min and _max are the smaller and larger of the open and close pixel values,
        /// whichever of the two is higher in price.
        /// </summary>
        protected virtual void OnBuildCandleShape(
            ref PathGeometry gPath, double elementWidth, double x, double open, double high, double low, double close)
        {
            double _min = open < close ? open : close;
            double _max = open < close ? close : open;

            PathFigure pfLine1 = new PathFigure();
            pfLine1.StartPoint = new Point(x, high);
            LineSegment lineSegment = new LineSegment();
            pfLine1.Segments.Add(lineSegment);
            lineSegment.Point = new Point(x, _min);
            pfLine1.IsClosed = false;
            gPath.Figures.Add(pfLine1);

            PathFigure pfPoly = new PathFigure();

            // When open and close differ the body is a closed rectangle 2 * elementWidth wide;
            // e.g. x 50, width 10, open 120, close 80 gives corners (40,80), (60,80), (60,120),
            // (40,120).
            if (_min != _max)
            {
                PolyLineSegment polyLineSegment = new PolyLineSegment();
                polyLineSegment.Points.Add(new Point(x + elementWidth, _min));
                polyLineSegment.Points.Add(new Point(x + elementWidth, _max));
                polyLineSegment.Points.Add(new Point(x - elementWidth, _max));

                pfPoly.StartPoint = new Point(x - elementWidth, _min);
                pfPoly.IsClosed = true;
                pfPoly.Segments.Add(polyLineSegment);
            }
            else
            {
                pfPoly.StartPoint = new Point(x - elementWidth, _min);
                lineSegment = new LineSegment();
                lineSegment.Point = new Point(x + elementWidth, _min);
                pfPoly.Segments.Add(lineSegment);
            }

            gPath.Figures.Add(pfPoly);

            pfLine1 = new PathFigure();
            pfLine1.StartPoint = new Point(x, _max);
            lineSegment = new LineSegment();
            pfLine1.Segments.Add(lineSegment);
            lineSegment.Point = new Point(x, low);
            pfLine1.IsClosed = false;
            gPath.Figures.Add(pfLine1);
        }

        /// <summary>
        /// Draws the classic bar: a vertical line from high to low, a tick to the left at the open
        /// and a tick to the right at the close; IsFilled is false so the fill brush does not paint
        /// these open figures.
        /// </summary>
        protected virtual void OnBuildBarShape(
            ref PathGeometry gPath, double elementWidth, double x, double open, double high, double low, double close)
        {
            PathFigure pfLine1 = new PathFigure();
            pfLine1.StartPoint = new Point(x, high);
            LineSegment lineSegment = new LineSegment();
            lineSegment.Point = new Point(x, low);
            pfLine1.Segments.Add(lineSegment);
            pfLine1.IsClosed = false;
            pfLine1.IsFilled = false;
            gPath.Figures.Add(pfLine1);

            pfLine1 = new PathFigure();
            pfLine1.StartPoint = new Point(x - elementWidth, open);
            lineSegment = new LineSegment();
            lineSegment.Point = new Point(x, open);
            pfLine1.Segments.Add(lineSegment);
            pfLine1.IsClosed = false;
            pfLine1.IsFilled = false;
            gPath.Figures.Add(pfLine1);

            pfLine1 = new PathFigure();
            pfLine1.StartPoint = new Point(x + elementWidth, close);
            lineSegment = new LineSegment();
            lineSegment.Point = new Point(x, close);
            pfLine1.Segments.Add(lineSegment);
            pfLine1.IsClosed = false;
            pfLine1.IsFilled = false;
            gPath.Figures.Add(pfLine1);
        }

        /// <summary>
        /// A rising point (open below close, in data values) takes the first Fill set on the point,
        /// then on the series, then from the theme colors; falling or unchanged points walk the
        /// same chain for AlternativeFill.
        /// </summary>
        protected override Brush GetFill(DataPoint dp, SeriesColors si, int dpIndex)
        {
            double open = dp.Open;
            double close = dp.Close;

            if (open < close)
            {
                if (dp.ElementFormat.Fill != null)
                {
                    return dp.ElementFormat.Fill;
                }
                else if (_dataSeries.ElementFormat.Fill != null)
                {
                    return _dataSeries.ElementFormat.Fill;
                }
                else
                {
                    return si.Fill;
                }
            }

            if (dp.ElementFormat.AlternativeFill != null)
            {
                return dp.ElementFormat.AlternativeFill;
            }
            else if (_dataSeries.ElementFormat.AlternativeFill != null)
            {
                return _dataSeries.ElementFormat.AlternativeFill;
            }
            else
            {
                return si.AlternativeFill;
            }
        }

        /// <summary>
        /// Chooses the stroke the same way as GetFill: Stroke for rising points and
        /// AlternativeStroke otherwise, point first, then series, then theme colors.
        /// </summary>
        protected override Brush GetStroke(DataPoint dp, SeriesColors si, int dpIndex)
        {
            double open = dp.Open;
            double close = dp.Close;

            if (open < close)
            {
                if (dp.ElementFormat.Stroke != null)
                {
                    return dp.ElementFormat.Stroke;
                }
                else if (_dataSeries.ElementFormat.Stroke != null)
                {
                    return _dataSeries.ElementFormat.Stroke;
                }
                else
                {
                    return si.Stroke;
                }
            }

            if (dp.ElementFormat.AlternativeStroke != null)
            {
                return dp.ElementFormat.AlternativeStroke;
            }
            else if (_dataSeries.ElementFormat.AlternativeStroke != null)
            {
                return _dataSeries.ElementFormat.AlternativeStroke;
            }
            else
            {
                return si.AlternativeStroke;
            }
        }

        /// <summary>
        /// The legend shows a rectangle whatever the StockSeriesType.
        /// </summary>
        public override FrameworkElement CreateLegendItem(int seriesIndex, int dpIndex)
        {
            Grid legendItem = CreateLegendItemGrid();
            legendItem.Children.Add(CreateLegendItemShape(seriesIndex, dpIndex, ShapeType.Rectangle));
            return legendItem;
        }

        protected override ChartDataPointStock CreateDPInstance()
        {
            return new ChartDataPointStock();
        }

        /// <summary>
        /// The index counts from the first displayed point, matching the layout in
        /// ArrangeUIElements; an index outside the collection throws.
        /// </summary>
        public override TemplatedUIElement GetChartDataPoint(int index)
        {
            return _chartDataPoints[index];
        }
        #endregion
    }
}
