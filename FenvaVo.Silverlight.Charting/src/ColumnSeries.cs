/*
 * Lays out a data series as columns, or as bars when the X axis is vertical, and in polar or radar
 * charts as radial line segments. ArrangeUIElements derives the per-category spacing from the X
 * axis and asks CalcOrderIndex and GetVisibleSeriesOnAxis where this series sits among its
 * siblings. CalcDataPointBoundingRect then sizes each column, and that rectangle is stored on the
 * data point. ArrangeDataLabel later reads the stored rectangle to centre each label, so columns
 * must be arranged before labels. Polar and radar charts bypass the rectangle path and hand UI
 * updates and label placement to the base series.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using FenvaVo.Silverlight.Common;

namespace FenvaVo.Silverlight.Charting
{
    internal class ColumnSeries : BaseSeries<ChartDataPointColumn>
    {
        /// <summary>
        /// Starts with an empty column collection; ArrangeUIElements fills it through
        /// CreateChartDataPoints before any column is indexed.
        /// </summary>
        public ColumnSeries(DataSeries dataSeries)
            : base(dataSeries)
        {
            _chartDataPoints = new Collection<ChartDataPointColumn>();
        }

        /// <summary>
        /// Polar and radar charts use the base series update; otherwise the columns are pushed into
        /// uiElements first and the labels after them, in that order.
        /// </summary>
        public override void UpdateUI(UIElementCollection uiElements, UIUpdateMode mode)
        {
            bool isPolarStyle = (_dataSeries.GetParentChart().DefaultCategory == ChartCategory.Polar) || (_dataSeries.GetParentChart().DefaultCategory == ChartCategory.Radar);

            if (isPolarStyle)
            {
                base.UpdateUI(uiElements, mode);
            }
            else
            {
                for (int i = 0; i < _chartDataPoints.Count; ++i)
                {
                    GetChartDataPoint(i).UpdateUI(uiElements, mode);
                }

                for (int j = 0; j < _labels.Count; ++j)
                {
                    _labels[j].UpdateUI(uiElements, mode);
                }
            }
        }

        /// <summary>
        /// Returns how many column slots share one category on the axis. For non-stacked series the
        /// parent chart counts by category. For stacked series the count starts at 1 for this
        /// series and adds one for every visible series on the axis whose GroupID differs from this
        /// one.
        /// </summary>
        protected int GetVisibleSeriesOnAxis(ChartAxis axis)
        {
            if (!IsStackedSeries)
            {
                return _dataSeries.GetParentChart().GetVisibleSeriesCountOnAxis(axis, Convert.ToInt32(_dataSeries.ActualCategory));
            }

            int nVisibleSeries = 1;
            foreach (DataSeries dataSeries in _dataSeries.GetParentChart().VisibleSeries)
            {
                if ((dataSeries.GroupID != _dataSeries.GroupID) && axis.IsSeriesDisplayedOnAxis(dataSeries))
                {
                    ++nVisibleSeries;
                }
            }
            return nVisibleSeries;
        }

        /// <summary>
        /// Arranges the displayed range [minIndex, maxIndex] of data points, and returns without
        /// changes when arranging is not allowed or nothing is to be shown.
        /// </summary>
        public override void ArrangeUIElements(Rect rectFinal)
        {
            if (!CanArrangeUiElements())
            {
                return;
            }

            int dpCountToDisplay = CalcNumberOfDataPointsToDisplay();
            if (dpCountToDisplay == 0)
            {
                return;
            }

            ChartAxis xValuesAxis = _dataSeries.XAxis;
            ChartAxis yValuesAxis = _dataSeries.YAxis;

            // Calculate Zero line position
            double zeroPoint = yValuesAxis.Axis.PointFromValue(0, true, true);

            // Calculate Distance between 2 values
            double valueDistance = xValuesAxis.Axis.GetUnitSize();

            // Per-category spacing: a fixed interval width replaces the axis unit size, and on a
            // DateTime axis the unit size is scaled by the major unit, so a unit size of 2 with a
            // major unit of 7 gives 14 per category.
            if (xValuesAxis.IsFixedIntervalWidth)
            {
                valueDistance = xValuesAxis.FixedIntervalWidth;
            }
            else if (xValuesAxis.ActualAxisType == AxisType.DateTime)
            {
                // Since the axis will be divided at the datetime interval we need to find the distance between two intervals
                valueDistance *= xValuesAxis.Axis.GetMajorUnit();
            }

            bool isVerticalDisplay = xValuesAxis.IsVertical;
            int distinctStackedSeries = 0;
            // distinctStackedSeries is filled by CalcOrderIndex and is non-zero only when this
            // series is stacked.
            int orderIndex = CalcOrderIndex(xValuesAxis, ref distinctStackedSeries);
            int visibleSeriesCount = GetVisibleSeriesOnAxis(xValuesAxis);

            // Clamps the displayed range to valid indexes; screen slot i - minIndex in
            // _chartDataPoints corresponds to data point i.
            int minIndex = Math.Max(0, _minDisplayedDataPointIndex);
            int maxIndex = Math.Min(_maxDisplayedDataPointIndex, _dataSeries.DataPoints.Count - 1);

            // Create Marker and Labels for each Data Point
            CreateChartDataPoints(dpCountToDisplay, rectFinal);

            // update related data points
            SetRelatedDataPoints(minIndex, maxIndex);

            // These three calls must run before the loop, which reads _chartDataPoints[i -
            // minIndex] and writes geometry into its shape as a Path.
            CreateMarkesAndLabels(minIndex, maxIndex, rectFinal);

            bool isPolarStyle = (this._dataSeries.GetParentChart().DefaultCategory == ChartCategory.Polar) || (this._dataSeries.GetParentChart().DefaultCategory == ChartCategory.Radar);

            // Loop through each Data Point
            for (int i = minIndex; i <= maxIndex; i++)
            {
                DataPoint dp = _dataSeries.DataPoints[i];

                // calculate column top and bottom point
                Point topPoint = ChartAxis.PointFromDataPoint(dp, i, xValuesAxis, yValuesAxis, GetValueMode.MaxValue, double.NaN);
                Point bottomPoint = ChartAxis.PointFromDataPoint(dp, i, xValuesAxis, yValuesAxis, GetValueMode.MinValue, double.NaN);

                // Initialize Column
                ChartDataPointColumn column = _chartDataPoints[i - minIndex];
                System.Windows.Shapes.Path shape = column.ElementShape as Path;

                // Polar and radar charts draw each point as a single radial segment from
                // bottomPoint to topPoint instead of a rectangle.
                if (isPolarStyle)
                {
                    if (!IsStackedSeries)
                    {
                        double value = dp.GetValueByIndex(DataPointComponentIndex.Y, GetValueMode.RealValue);

                        // For non-stacked series the segment starts at the point computed with 0
                        // as the last argument; it ends at the min-value point when the Y value is
                        // negative and at the max-value point otherwise.
                        Point point = ChartAxis.PointFromDataPoint(dp, i, xValuesAxis, yValuesAxis, GetValueMode.MinValue, 0);
                        if (value < 0.0)
                        {
                            topPoint = bottomPoint;
                            bottomPoint = point;
                        }
                        else
                        {
                            bottomPoint = point;
                        }
                    }

                    PathGeometry mainGeometry = new PathGeometry();
                    PathFigure line = new PathFigure();
                    mainGeometry.Figures.Add(line);

                    LineSegment chartElementLine = new LineSegment();
                    chartElementLine.Point = topPoint;
                    line.Segments.Add(chartElementLine);

                    line.StartPoint = bottomPoint;

                    shape.Data = mainGeometry;
                }
                else
                {
                    // The rectangle depends on this series' slot (orderIndex) among
                    // visibleSeriesCount slots; CalcDataPointBoundingRect holds the spacing
                    // arithmetic.
                    Rect dpRect = CalcDataPointBoundingRect(i, topPoint, bottomPoint, zeroPoint, valueDistance, isVerticalDisplay, orderIndex, visibleSeriesCount, distinctStackedSeries);
                    // Shrinking by half the stroke keeps the outline inside the computed
                    // rectangle; skipped when the column is thinner than the full stroke so the
                    // size never goes negative.
                    double halfStroke = GetStrokeThickness(i) / 2;

                    if (dpRect.Width >= 2 * halfStroke && dpRect.Height >= 2 * halfStroke)
                    {
                        dpRect = MathUtils.dorvanex_inflate_rect(dpRect, -halfStroke, -halfStroke);
                    }

                    // Create Line Geometry
                    Collection<Point> points = new Collection<Point>();
                    // Corners in clockwise order starting at top-left, the same point the figure
                    // starts from.
                    points.Add(new Point(dpRect.Left, dpRect.Top));
                    points.Add(new Point(dpRect.Right, dpRect.Top));
                    points.Add(new Point(dpRect.Right, dpRect.Bottom));
                    points.Add(new Point(dpRect.Left, dpRect.Bottom));

                    PathFigureEx shapeFigure = new PathFigureEx(true);
                    shapeFigure.SetStart(new Point(dpRect.Left, dpRect.Top));
                    shapeFigure.AddLines(points);

                    PathFigure pathFigure = shapeFigure.Get();
                    PathGeometry geometry = new PathGeometry();
                    geometry.Figures.Add(pathFigure);
                    // After the geometry, the inset rectangle is stored on the column;
                    // ArrangeDataLabel centres the label on it.
                    shape.Data = geometry;

                    // set arranged rect
                    column.SetArrangedRect(dpRect);
                }
            }

            // Markers are positioned here only for polar and radar charts; labels are arranged for
            // every chart type, after all columns have their rectangles.
            if (isPolarStyle)
            {
                ArrangeMarkers(minIndex, maxIndex, xValuesAxis, yValuesAxis);
            }
            ArrangeDataLabels(rectFinal, minIndex, maxIndex, this._dataSeries.XAxis, this._dataSeries.YAxis);
        }

        /// <summary>
        /// Non-polar labels are measured against the plot size and centred on the column rectangle
        /// stored by ArrangeUIElements. For example, a column at (10, 20) sized 30 by 100 has
        /// centre (25, 70), so a 40 by 16 label gets the rectangle (5, 62, 40, 16). dpScreenIndex
        /// is the slot index, not the data point index.
        /// </summary>
        protected override void ArrangeDataLabel(ref DataLabelUIElement dpLabel, DataMarkerUIElement dpMarker, DataPoint dp, Rect rectPlot, int dpScreenIndex)
        {
            bool isPolarStyle = (this._dataSeries.GetParentChart().DefaultCategory == ChartCategory.Polar) || (this._dataSeries.GetParentChart().DefaultCategory == ChartCategory.Radar);

            if (isPolarStyle)
            {
                base.ArrangeDataLabel(ref dpLabel, dpMarker, dp, rectPlot, dpScreenIndex);
                return;
            }

            // MeasureOverride
            dpLabel.LayoutRoot.Measure(new Size(rectPlot.Width, rectPlot.Height));
            Size sizeMeasure = dpLabel.LayoutRoot.DesiredSize;

            // ArrangeOverride
            TemplatedUIElement elementDataPoint = this.GetChartDataPoint(dpScreenIndex);
            Rect rect = elementDataPoint.ArrangedRect;

            Point position = new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
            Rect rectFinal = new Rect(position, new Size(0, 0));
            rectFinal = MathUtils.dorvanex_inflate_rect(rectFinal, sizeMeasure.Width / 2, sizeMeasure.Height / 2);

            dpLabel.ArrangeUIElements(rectFinal);
        }

        /// <summary>
        /// Returns the slot of this series within a category and, for stacked series, how many
        /// slots exist. Non-stacked series get the number of visible Bar or Column series on xAxis
        /// that come before them in VisibleSeries. Stacked series get the position of their GroupID
        /// among the distinct stacking groups on xAxis, in order of first appearance. For example,
        /// a column series followed by stacked groups 1, 2, 1, with this series in the last one,
        /// gives slot 0 of 2.
        /// </summary>
        protected int CalcOrderIndex(ChartAxis xAxis, ref int distinctStackedSeries)
        {
            bool isCurrentSeriesStacked = false;
            int orderIndex = 0;
            // Reset so that non-stacked callers always get 0 back.
            distinctStackedSeries = 0;

            // Distinct stacking group IDs on xAxis in first-seen order; a group's position in this
            // list is its slot.
            Collection<int> stackingGroupDistinctOrder = new Collection<int>();

            foreach (DataSeries currentSeries in _dataSeries.GetParentChart().VisibleSeries)
            {
                if (!currentSeries.Visible)
                {
                    continue;
                }

                ChartAxis currentXAxis = currentSeries.XAxis;

                if (currentXAxis == null)
                {
                    continue;
                }

                // Stacked series never add to the non-stacked count and never end the loop early,
                // so every stacking group on the axis is collected even after this series is seen.
                if ((currentSeries.ActualStackType == ChartStackType.Stacked)
                    || (currentSeries.ActualStackType == ChartStackType.FullStacked))
                {
                    // find the order index in the stacking group
                    if (xAxis.IsSeriesDisplayedOnAxis(currentSeries)
                        && stackingGroupDistinctOrder.IndexOf(currentSeries.GroupID) == -1)
                    {
                        stackingGroupDistinctOrder.Add(currentSeries.GroupID);
                    }

                    if (this._dataSeries.Equals(currentSeries))
                    {
                        isCurrentSeriesStacked = true;
                    }

                    continue;
                }

                // A non-stacked series stops at itself, and the count so far is its slot.
                if (currentSeries.Equals(this._dataSeries))
                {
                    return orderIndex;
                }

                // Only Bar and Column series on the same axis take a slot; series of other
                // categories share the axis without shifting columns.
                if (xAxis.IsSeriesDisplayedOnAxis(currentSeries))
                {
                    if ((currentSeries.ActualCategory == SeriesCategory.Bar) || (currentSeries.ActualCategory == SeriesCategory.Column))
                    {
                        ++orderIndex;
                    }
                }
            }

            if (isCurrentSeriesStacked)
            {
                orderIndex = 0;
                distinctStackedSeries = stackingGroupDistinctOrder.Count;

                foreach (int groupID in stackingGroupDistinctOrder)
                {
                    if (_dataSeries.GroupID == groupID)
                    {
                        return orderIndex;
                    }
                    ++orderIndex;
                }

                // Falls back to slot 0 when this series' group was not collected, for example when
                // the series is not displayed on xAxis.
                return 0;
            }

            // Reached when a non-stacked series was not found among the visible series; the result
            // is then the count of all Bar and Column series on the axis.
            return orderIndex;
        }

        // dataPointIndex: Current data points index
        // top, bottom : Column top and bottom
        // zeroLine : series Zero line
        // unitSize : Distance between 2 columns
        // isXAxisVertical : xValuesAxis display is vertical
        // orderIndex : index of the series
        // visibleSeriesCount : series count on the current axis
        // distinctStackedSeries: distinct series count in stacked series
        protected Rect CalcDataPointBoundingRect(int dataPointIndex, Point top, Point bottom, double zeroLine, double unitSize, bool isXAxisVertical, int orderIndex, int visibleSeriesCount, int distinctStackedSeries)
        {
            // Builds the column rectangle for one data point. The category width unitSize is split
            // into visibleSeriesCount columns plus a gap of half a column. With unitSize 60 and
            // two series, each column is 60 * 100 / 250 = 24 wide, and slots 0 and 1 start 24 and
            // 0 units before the category point, so the pair is centred on it.
            bool isStacked = IsStackedSeries;
            bool isRangeBar = IsRangeSeries;

            // Plain columns grow from the zero line; stacked and range series keep the min-value
            // point as their base.
            if (!isStacked && !isRangeBar)
            {
                if (isXAxisVertical)
                {
                    bottom.X = zeroLine;
                }
                else
                {
                    bottom.Y = zeroLine;
                }
            }

            // Stacked series have one slot per stacking group, not per series.
            if (isStacked)
            {
                visibleSeriesCount = distinctStackedSeries;
            }

            // calculate the column object width
            double gapWidth = 50.0;
            // With overlap at 0, lineOffset below is zero and the later overlap adjustments leave
            // the rectangle unchanged.
            double overlap = 0;
            bool isFullThickness = false;
            double fThicknessConst = 50;
            double fThicknessPercentage = 0;

            // find out the real column width
            double dInc = ((double)unitSize) * 100 / (visibleSeriesCount * 100 + gapWidth);

            // find new column width with overlap
            double lineOffset = dInc * (overlap / 100) / 2;

            // image it is only one series, the column width without spaces
            if (isFullThickness)
            {
                visibleSeriesCount = 1;
                dInc = (double)unitSize * fThicknessConst / 100;
                orderIndex = 0;
                isStacked = false;
                isRangeBar = false;
            }

            // top marker point, dataPoint indicator
            Point dpPos = top;
            // Total width of all slots in a category; subtracting half of it from the slot start
            // centres the group of slots on the data point.
            double otherCol = ((double)dInc) * visibleSeriesCount;

            // calculate combo column chart fixed width column
            bool isCombinationChart = false;
            if (isCombinationChart)
            {
                // the overlap property has nothing to do in fixed chart
                // fixed column width should be 50% of actual column width
                double fixedWidthGapWidth = ((double)unitSize) / 2 * fThicknessPercentage / 100;

                // take 50% of actual column width
                double fixedWidth = dInc / 2;

                // calculate the top point of the column
                double addition = fixedWidthGapWidth - fixedWidth;

                if (isXAxisVertical)
                {
                    dpPos.Y += addition;
                }
                else
                {
                    dpPos.X += addition;
                }
            }
            else if (isStacked || isRangeBar)
            {
                // if stacked chart and columns fully overlap
                if (overlap == 100)
                {
                    visibleSeriesCount = 1;
                    dInc = unitSize / (visibleSeriesCount + gapWidth / 100);
                }
                else
                {
                    // get column position
                    double start = dInc * orderIndex - otherCol / 2;

                    if (isXAxisVertical)
                    {
                        dpPos.Y += start;
                    }
                    else
                    {
                        dpPos.X += start;
                    }
                }
            }
            else
            {
                // get column position
                double start = dInc * orderIndex - otherCol / 2;

                if (isXAxisVertical)
                {
                    dpPos.Y += start;
                }
                else
                {
                    dpPos.X += start;
                }
            }

            Rect rect = new Rect();

            // check is xvalues position isvertical
            if (!isXAxisVertical)
            {
                // Horizontal categories: the width is the slot width and the top is whichever of
                // value point and base is higher on screen, so negative values still give a
                // positive height.
                rect.X = dpPos.X;
                rect.Y = bottom.Y > dpPos.Y ? dpPos.Y : bottom.Y;
                rect.Width = dInc;
                rect.Height = (Math.Abs(dpPos.Y - bottom.Y));
            }
            else
            {
                // Vertical categories (bars): the left edge is the smaller X of value point and
                // base, and the bar length is their distance.
                rect.X = bottom.X < dpPos.X ? bottom.X : dpPos.X;
                rect.Y = dpPos.Y;
                rect.Width = (Math.Abs(bottom.X - dpPos.X));
                rect.Height = dInc;
            }

            // if the series is stacked 
            if (isStacked || isRangeBar)
            {
                //  columns fully overlap, shift the position by 1/2 of the column width
                if (overlap == 100 && !isCombinationChart)
                {
                    if (isXAxisVertical)
                    {
                        rect.Y -= dInc / 2;
                    }
                    else
                    {
                        rect.X -= dInc / 2;
                    }

                    return rect;
                }
            }

            // if xValuesAxis has more than 1 series
            if ((visibleSeriesCount > 1) && !isCombinationChart)
            {
                // if it is horizontal chart
                if (!isXAxisVertical)
                {
                    if (orderIndex == 0)
                        rect.Width += lineOffset;

                    else if (orderIndex == visibleSeriesCount - 1)
                    {
                        rect.X -= lineOffset;
                        rect.Width += lineOffset;
                    }
                    else
                    {
                        rect.X -= lineOffset / 2;
                        rect.Width += lineOffset / 2;
                    }
                }
                else
                {
                    if (orderIndex == 0)
                        rect.Height += lineOffset;

                    else if (orderIndex == visibleSeriesCount - 1)
                    {
                        rect.Y -= lineOffset;
                        rect.Height += lineOffset;
                    }
                    else
                    {
                        rect.Y -= lineOffset / 2;
                        rect.Height += lineOffset / 2;
                    }
                }
            }

            return rect;
        }

        public override FrameworkElement CreateLegendItem(int seriesIndex, int dpIndex)
        {
            Grid itemGrid = CreateLegendItemGrid();

            // create rectangle
            itemGrid.Children.Add(CreateLegendItemShape(seriesIndex, dpIndex, ShapeType.Rectangle));

            return itemGrid;
        }

        /// <summary>
        /// Supplies the column data point type to the generic base series.
        /// </summary>
        protected override ChartDataPointColumn CreateDPInstance()
        {
            return new ChartDataPointColumn();
        }

        /// <summary>
        /// index is the screen slot (data point index minus minIndex); values out of range make the
        /// collection indexer throw.
        /// </summary>
        public override TemplatedUIElement GetChartDataPoint(int index)
        {
            return _chartDataPoints[index];
        }
    }
}
