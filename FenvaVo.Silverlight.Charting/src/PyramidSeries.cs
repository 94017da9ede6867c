using System;
using System.Windows;
using System.Windows.Shapes;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows.Controls;

using FontWeight = System.Windows.FontWeight;
using HorizontalAlignment = System.Windows.HorizontalAlignment;

using FenvaVo.Silverlight.Common;

namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    /// Represents a 3-D pyramid series.
    /// </summary>
    internal class PyramidSeries : BaseSeries<ChartDataPointPyramid>
    {
        #region Attributes

        /// <summary>
        /// Keep bounding rectangle.
        /// </summary>
        protected Rect _rectShape = new Rect();

        /// <summary>
        /// Keep the gap size.
        /// </summary>
        protected double _allowedGap;

        /// <summary>
        /// The depth of the pyramid.
        /// </summary>
        protected double _depth;

        /// <summary>
        /// Center point.
        /// </summary>
        protected double _centerOffset;

        /// <summary>
        /// Keep sorted data points.
        /// </summary>
        protected Collection<ChartDataPointPyramid> _dpSorted;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="PyramidSeries"/> class.
        /// </summary>
        public PyramidSeries(DataSeries dataSeries)
            : base(dataSeries)
        {
            _chartDataPoints = new Collection<ChartDataPointPyramid>();
            _dpSorted = new Collection<ChartDataPointPyramid>();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Methods to update UI after the concrete <see cref="BaseSeries"/> instance has been arranged or rendered.
        /// </summary>
        /// <param name="uiElements"></param>
        /// <param name="mode"></param>
        public override void UpdateUI(UIElementCollection uiElements, UIUpdateMode mode)
        {
            // must start from the last one to the first one
            for (int i = _dpSorted.Count - 1; i >= 0; i--)
            {
                _dpSorted[i].UpdateUI(uiElements, mode);
            }

            // update UIElements: add all to ui
            for (int count = 0; count < _markers.Count; count++)
            {
                _markers[count].UpdateUI(uiElements, mode);
            }
        }

        protected override string GetDataPointText(int uiDataPointIndex, int dpIndex)
        {
            ChartDataPointPyramid chartDataPoint = _chartDataPoints[uiDataPointIndex] as ChartDataPointPyramid;
            // With no custom text, the label shows the share with two decimals, for example
            // "33.33%".
            if (chartDataPoint.GetData().CustomText == null)
            {
                return chartDataPoint.GetData().Percentage.ToString("F2") + "%";
            }

            return chartDataPoint.GetData().CustomText;
        }

        protected override void ArrangeDataLabels(Rect rectPlot, int minIndex, int maxIndex, ChartAxis xAxis, ChartAxis yAxis)
        {
            for (int i = 0; i < _chartDataPoints.Count; i++)
            {
                // update the markers' position and dimension
                ChartDataPointPyramid chartDataPoint = _chartDataPoints[i];
                DataLabelUIElement dataLabel = _labels[i];
                DataLabelConnectorUIElement dataLabelConnector = _connectors[i];

                // by default connector follows related data point definition
                DataLabelPyramidOrFunnelPosition position = chartDataPoint.GetRelatedDataPoint().PyramidOrFunnelLabelPos;
                // Default on the point defers to the series setting. If the series setting is also
                // Default, it is handled the same as Right.
                if (position == DataLabelPyramidOrFunnelPosition.Default)
                {
                    position = _dataSeries.PyramidOrFunnelLabelPos;
                }

                // get the data point left and right points
                Point leftPoint = new Point();
                Point rightPoint = new Point();
                GetMarkerPoints(chartDataPoint.GetData().Offset, chartDataPoint.GetData().Offset + chartDataPoint.GetData().Height, ref leftPoint, ref rightPoint);

                // Measured against the pyramid's rectangle, so a label is never given more room
                // than the shape has.
                dataLabel.LayoutRoot.Measure(new Size(_rectShape.Width, _rectShape.Height));
                Size sizeLabel = dataLabel.LayoutRoot.DesiredSize;
                Point? pointConnector = null;

                // attention: the sequence cannot be changed
                Rect rectDataLabel = new Rect();

                switch (position)
                {
                    // Centre labels sit over the pyramid's middle and get no connector, so
                    // pointConnector stays null only in this case.
                    case DataLabelPyramidOrFunnelPosition.Center:
                        rectDataLabel.Y = leftPoint.Y - sizeLabel.Height / 2;
                        rectDataLabel.X = _rectShape.X + _rectShape.Width / 2 - sizeLabel.Width / 2;
                        break;
                    case DataLabelPyramidOrFunnelPosition.Left:
                        rectDataLabel.Y = leftPoint.Y - sizeLabel.Height / 2;
                        rectDataLabel.X = rectPlot.X;
                        pointConnector = leftPoint;
                        break;
                    // Default still left after falling back to the series setting is drawn like
                    // Right.
                    case DataLabelPyramidOrFunnelPosition.Default:
                    case DataLabelPyramidOrFunnelPosition.Right:
                        rectDataLabel.Y = leftPoint.Y - sizeLabel.Height / 2;
                        rectDataLabel.X = rectPlot.Right - sizeLabel.Width;
                        pointConnector = rightPoint;
                        break;
                }

                rectDataLabel.Width = sizeLabel.Width;
                rectDataLabel.Height = sizeLabel.Height;

                dataLabel.ArrangeUIElements(rectDataLabel);

                // These are exactly the cases that set pointConnector, so reading .Value here
                // always finds a value.
                if (position == DataLabelPyramidOrFunnelPosition.Left ||
                    position == DataLabelPyramidOrFunnelPosition.Right ||
                    position == DataLabelPyramidOrFunnelPosition.Default)
                {
                    dataLabelConnector.ArrangeUIElements(rectDataLabel, pointConnector.Value);
                }
            }
        }
        #endregion

        /// <summary>
        /// Arranges an <see cref="BaseSeries"/> instance with position info.
        /// </summary>
        public override void ArrangeUIElements(Rect rectFinal)
        {
            // A copy of the full area taken before rectFinal is shrunk for labels, because labels
            // are placed against the whole plot and not against the pyramid's reduced rectangle.
            Rect rectOriginal = new Rect(rectFinal.Left, rectFinal.Top, rectFinal.Width, rectFinal.Height);
            _chartDataPoints.Clear();

            // only doc data points with values and non zero values
            int dpCount = _dataSeries.DataPoints.Count;
            double dataPointValue = 0;

            for (int i = 0; i < dpCount; i++)
            {
                // get the data point values
                double yValue = _dataSeries.DataPoints[i].YValue;
                // NaN and zero values are left out, so no slice ever has zero height. Negative
                // values are kept and counted by their magnitude.
                if (!double.IsNaN(yValue) && yValue != 0)
                {
                    dataPointValue += System.Math.Abs(yValue);
                    ChartDataPointPyramid chartDataPoint = CreateDPInstance();
                    chartDataPoint.SetRelatedDataPoint(_dataSeries.DataPoints[i], i);
                    chartDataPoint.GetData().CustomText = _dataSeries.DataPoints[i].DataLabelCustomText;
                    _chartDataPoints.Add(chartDataPoint);
                }
            }

            // Every value was NaN or zero, so there is nothing to share out and no shapes or
            // labels are created.
            if (dataPointValue == 0)
            {
                _chartDataPoints.Clear();
                _dpSorted.Clear();
                return;
            }

            // calculate each data point percentage value
            double Y1;
            foreach (ChartDataPointPyramid chartDataPoint in _chartDataPoints)
            {
                Y1 = chartDataPoint.GetRelatedDataPoint().YValue;
                if (Y1 < 0)
                {
                    Y1 = System.Math.Abs(Y1);
                }

                // Shares are taken of the sum of absolute values. For values 30 and -10 the total
                // is 40, giving 75% and 25%.
                chartDataPoint.GetData().Percentage = Y1 * 100.0f / dataPointValue;
            }

            // create the shapes and data labels
            CreateMarkesAndLabels(0, _chartDataPoints.Count - 1, rectFinal);

            // once a side has any data label, do not arrange the major part at that side, 
            // otherwise the data label can be overlapped with data point shape
            bool isSpaceNeeded = false;
            bool needLeftAdjustment = false;
            bool needRightAdjustment = false;

            double sidewayOffset = 0;
            _maxDataLabelSize.Width = 0;
            _maxDataLabelSize.Height = 0;

            // first get the max possible size each item can take
            int index = 0;
            foreach (ChartDataPointPyramid chartDataPoint in _chartDataPoints)
            {
                DataLabelPyramidOrFunnelPosition position = chartDataPoint.GetRelatedDataPoint().PyramidOrFunnelLabelPos;
                if (position == DataLabelPyramidOrFunnelPosition.Default)
                {
                    position = _dataSeries.PyramidOrFunnelLabelPos;
                }

                switch (position)
                {
                    case DataLabelPyramidOrFunnelPosition.Left:
                        needLeftAdjustment = true;
                        isSpaceNeeded = true;
                        break;
                    // Must match the label switch in ArrangeDataLabels, where Default is also
                    // drawn on the right. Otherwise space would be kept on the wrong side.
                    case DataLabelPyramidOrFunnelPosition.Default:
                    case DataLabelPyramidOrFunnelPosition.Right:
                        needRightAdjustment = true;
                        isSpaceNeeded = true;
                        break;
                }

                // _labels is indexed in the same order as _chartDataPoints, as
                // CreateMarkesAndLabels built them.
                DataLabelUIElement dataLabel = _labels[index];
                dataLabel.LayoutRoot.Measure(new Size(rectFinal.Width, rectFinal.Height));
                Size itemSize = dataLabel.LayoutRoot.DesiredSize;
                // Space is kept for the widest and tallest label, so every label fits on its side.
                _maxDataLabelSize.Width = System.Math.Max(_maxDataLabelSize.Width, itemSize.Width);
                _maxDataLabelSize.Height = System.Math.Max(_maxDataLabelSize.Height, itemSize.Height);

                index++;
            }

            double dblOffset = rectFinal.Width * 0.03;
            double verticalGap = rectFinal.Height * 0.05;

            if (isSpaceNeeded)
            {
                // With labels on both sides, each side shrinks by the widest label, which keeps
                // the pyramid centred.
                if (needRightAdjustment && needLeftAdjustment)
                {
                    // adjust the bounding rectangle for the left most and right most 
                    // item there is a data label assigned

                    // inflate the bounding rectangle
                    rectFinal = FenvaVo.Silverlight.Common.MathUtils.dorvanex_inflate_rect(rectFinal, -(_maxDataLabelSize.Width + sidewayOffset), -verticalGap);
                }
                else if (needLeftAdjustment)
                {
                    // only the left side has data labels
                    rectFinal = FenvaVo.Silverlight.Common.MathUtils.dorvanex_inflate_rect(rectFinal, -dblOffset, -verticalGap);

                    // giving horizontal offset, but no need to inflate it
                    rectFinal.X += _maxDataLabelSize.Width + sidewayOffset;
                    // Width is kept at 1 or more. CreatePyramid draws nothing for a rectangle of
                    // width 1 or less, so a chart too narrow for its labels loses its shapes but
                    // keeps a valid rectangle.
                    rectFinal.Width = System.Math.Max(1, rectFinal.Width - (_maxDataLabelSize.Width + sidewayOffset));
                }
                else
                {
                    // only the right side has data labels
                    rectFinal = FenvaVo.Silverlight.Common.MathUtils.dorvanex_inflate_rect(rectFinal, -dblOffset, -verticalGap);

                    // leave room for the labels at the right
                    rectFinal.Width = System.Math.Max(1, rectFinal.Width - (_maxDataLabelSize.Width + sidewayOffset));
                }
            }
            else
            {
                // no datalabel added
                rectFinal = FenvaVo.Silverlight.Common.MathUtils.dorvanex_inflate_rect(rectFinal, -dblOffset, -verticalGap);
            }

            // Kept so that label placement in GetMarkerPoints uses the same rectangle as the
            // shapes.
            _rectShape = new Rect(rectFinal.Left, rectFinal.Top, rectFinal.Width, rectFinal.Height);

            // get the allowed gaps
            double m_allowedGap = _dataSeries.Gap;
            {
                double m_totalHeight = rectFinal.Height;
                int allowedGap = (_chartDataPoints.Count - 1) * 2;

                // Height left for slices once every gap between them is taken out. For example, a
                // height of 200 with 5 slices and a gap of 10 leaves 200 - 4*10 = 160. With a
                // single slice no gap is subtracted, so this can never go negative in that case.
                double m_workingHeight = m_totalHeight - (_chartDataPoints.Count - 1) * m_allowedGap;
                if (m_workingHeight < 0)
                {
                    // gap cannot be used, adjust the gap
                    _allowedGap = (int)(m_totalHeight - allowedGap) / (_chartDataPoints.Count - 1);
                    m_workingHeight = m_totalHeight - (_chartDataPoints.Count - 1) * _allowedGap;
                }
                else
                {
                    _allowedGap = m_allowedGap;
                }

                // re-calculate height for each data point
                foreach (ChartDataPointPyramid chartDataPoint in _chartDataPoints)
                {
                    // Percentages add up to 100, so slice heights add up to the working height.
                    // For example, 75% of 160 is 120 and 25% of 160 is 40.
                    chartDataPoint.GetData().Height = chartDataPoint.GetData().Percentage * m_workingHeight / 100.0f;
                }

                // now sorted the data points and real drawing can be started
                SortDataPoints();

                // calculate the depth and the center offset
                this._depth = rectFinal.Height * GetDepthPercent() / 100.0f;
                this._centerOffset = GetCenterOffset(rectFinal);

                // give subclass a chance to pre-process the sorted dp
                OnProcessSortedDataPoints(rectFinal);

                // now data label can be updated as the position info are ready
                // create shapes and data labels for visual points
                for (int k = 0; k < _dpSorted.Count; k++)
                {
                    ChartDataPointPyramid chartDataPoint = _dpSorted[k] as ChartDataPointPyramid;

                    Collection<Path> paths = OnCreateShapes(rectFinal, _depth, _centerOffset, chartDataPoint.GetData().Offset, chartDataPoint.GetData().Offset + chartDataPoint.GetData().Height, IsCircularBase());
                    // CreatePyramid returns null when the rectangle is too small. In that case the
                    // point keeps no shapes.
                    if (paths != null)
                    {
                        foreach (Path path in paths)
                        {
                            chartDataPoint.Shapes.Add(path);
                        }
                    }
                }

                ArrangeDataLabels(rectOriginal, 0, _chartDataPoints.Count, null, null);
            }
        }

        /// <summary>
        /// Lets a derived series re-adjust the Y offset of the sorted data points.
        /// The default implementation is just adjust the Y offset.
        /// </summary>
        /// <param name="rectFinal"></param>
        protected virtual void OnProcessSortedDataPoints(Rect rectFinal)
        {
            // Offsets run down from the top of the drawing area, and each slice is followed by one
            // gap. With heights 20 and 50 and a gap of 5, the offsets are 0 and 25.
            double yOffset = 0;
            foreach (ChartDataPointPyramid chartDataPoint in _dpSorted)
            {
                chartDataPoint.GetData().Offset = yOffset;
                yOffset += chartDataPoint.GetData().Height + _allowedGap;
            }
        }

        /// <summary>
        /// Simple wrapper to provide shape custom rendering.
        /// </summary>
        protected virtual Collection<Path> OnCreateShapes(Rect rectFinal, double depth, double centerOffset, double topOffset, double bottomOffset, bool isCircularBase)
        {
            return CreatePyramid(rectFinal, depth, centerOffset, topOffset, bottomOffset, isCircularBase);
        }

        #region public functions

        /// <summary>
        /// Sorts all datapoint as comparison is needed.
        /// </summary>
        protected void SortDataPoints()
        {
            // make sure the dppSorted collection is empty
            _dpSorted.Clear();

            for (int count = 0; count < _chartDataPoints.Count; count++)
            {
                ChartDataPointPyramid chartDataPoint = _chartDataPoints[count] as ChartDataPointPyramid;
                bool bAdded = false;
                for (int j = 0; j < _dpSorted.Count; j++)
                {
                    // An insertion sort in ascending height, so the smallest slice comes first and
                    // is drawn at the top near the apex. A point is inserted before the first one
                    // of equal height, so among equal heights a later data point comes first.
                    if (chartDataPoint.GetData().Height <= _dpSorted[j].GetData().Height)
                    {
                        _dpSorted.Insert(j, chartDataPoint);
                        bAdded = true;
                        break;
                    }
                }

                if (!bAdded)
                {
                    _dpSorted.Add(chartDataPoint);
                }
            }
        }

        #endregion

        #region Functions to create UIElements

        /// <summary>
        /// Creates a complex data point shape.
        /// </summary>
        /// <param name="rectPyramid"></param>
        /// <param name="dblDepth"></param>
        /// <param name="dblXCenterOffset"></param>
        /// <param name="Y1"></param>
        /// <param name="Y2"></param>
        /// <param name="bIsCircularBase"></param>
        protected Collection<Path> CreatePyramid(Rect rectPyramid, double dblDepth, double dblXCenterOffset, double Y1, double Y2, bool bIsCircularBase)
        {
            // this situation ties to when user resizes the chart
            if (rectPyramid.Width <= 1 || rectPyramid.Height <= 1)
            {
                return null;
            }

            bool useDefinedEllipse = true;

            // Make a line drawing.
            Collection<Point> ptFrontSidePath = new Collection<Point>();
            Collection<Point> ptBackRightSidePath = new Collection<Point>();
            Collection<Point> ptBackLeftSidePath = new Collection<Point>();
            Collection<Point> ptHidenFacesPath = new Collection<Point>();

            // For a circular basic
            PathFigureEx topPathFigureEx = new PathFigureEx(true);
            EllipseGeometry ellipse1 = null, ellipse2 = null;

            // If depth is too large, make it a little smaller.
            dblDepth = System.Math.Min(dblDepth, rectPyramid.Height / 2 - 1);
            dblDepth = System.Math.Min(dblDepth, rectPyramid.Width / 2 - 1);

            // If depth is too small, make it 0.
            if (dblDepth <= 4)
            {
                dblDepth = 0;
            }

            // Give ourselves drawing room
            Rect rectDraw = rectPyramid;
            // Room is made for the depth: depth is taken off each side and once off the height.
            // GetPyramidPoints builds the same rectangle, so labels line up with the shapes.
            rectDraw.X += dblDepth;
            rectDraw.Width -= (2 * dblDepth);
            rectDraw.Height -= dblDepth;

            // Get offsets, points 1-4.
            double dblHalfWidth = rectDraw.Width / 2f;

            // See if the offset is greater than the width
            if (System.Math.Abs(dblXCenterOffset) > dblHalfWidth)
            {
                if (dblXCenterOffset < 0)
                {
                    dblXCenterOffset = -dblHalfWidth;
                }
                else
                {
                    dblXCenterOffset = dblHalfWidth;
                }
            }

            double dblCenterX = (rectDraw.Left + rectDraw.Right) / 2f;

            // Adjust the depth
            if (dblXCenterOffset != 0 && !bIsCircularBase)
            {
                // Adjust depth.
                double dblEffectiveWidth = rectDraw.Width / 2f;
                dblDepth *= (dblEffectiveWidth - System.Math.Abs(dblXCenterOffset)) / dblEffectiveWidth;
            }

            // Y1 at or below 0 means the slice starts at the apex. A negative Y2 means it runs to
            // the bottom of the drawing area.
            if (Y1 <= 0)
            {
                // This is a full pyramid (or maybe a truncated one).

                // Make room for the partial funnel and
                // don't let Y2 be too long.
                double Y3 = Y2 < 0 ? rectDraw.Bottom : rectDraw.Top + Y2;

                // Adjust Y1, Y2
                // Shrink the drawing rectangle.
                double dblYFraction = ((rectDraw.Bottom - Y3) / rectDraw.Height);

                // Adjust depth.
                dblDepth *= (1.0f - dblYFraction);

                // Adjust the offset.
                dblXCenterOffset *= (1.0f - dblYFraction);

                // Calculate the actual X offsets for corners 1-2
                double dblXOffset = 0.5f * dblYFraction * rectDraw.Width;

                // Generate the drawing points.

                // Four the top.
                Point point1 = new Point(dblCenterX, rectDraw.Top);

                // Four shadow sides.
                // right side
                Point point2 = new Point(dblCenterX + dblXCenterOffset, Y3);
                Point point3 = new Point(rectDraw.Left + dblXOffset, Y3 - 0.5f * dblDepth);
                Point point4 = new Point(rectDraw.Right - dblXOffset, Y3 - 0.5f * dblDepth);

                if (bIsCircularBase)
                {
                    // circular base
                    topPathFigureEx.SetStart(point1);
                    topPathFigureEx.AddLine(point3);

                    if (dblDepth > 0)
                    {
                        topPathFigureEx.AddArc(point4, new Size(System.Math.Abs(dblCenterX - point3.X), dblDepth / 2),
                            SweepDirection.Counterclockwise, false);
                    }
                    else
                    {
                        topPathFigureEx.AddLine(point4);
                    }

                    if (useDefinedEllipse)
                    {
                        ellipse2 = new EllipseGeometry();

                        // The half-unit shift and the smaller radii pull the ellipse just inside
                        // the outline's arc.
                        ellipse2.Center = new Point(dblCenterX, point3.Y + 0.5);
                        ellipse2.RadiusX = System.Math.Abs(dblCenterX - point3.X) - 0.5f;
                        ellipse2.RadiusY = dblDepth / 2f - 0.5f;
                    }
                }
                else
                {
                    // flat chart base
                    ptFrontSidePath.Add(point1);
                    ptFrontSidePath.Add(point3);
                    ptFrontSidePath.Add(point2);

                    ptBackRightSidePath.Add(point1);
                    ptBackRightSidePath.Add(point4);
                    ptBackRightSidePath.Add(point2);
                }

                // Get the hidden faces of the top and bottom bases
                if (useDefinedEllipse && bIsCircularBase == false)
                {
                    ptHidenFacesPath.Add(point3);
                    ptHidenFacesPath.Add(new Point(point1.X, Y3 - dblDepth));
                    ptHidenFacesPath.Add(point1);
                    ptHidenFacesPath.Add(point4);
                }
            }
            else
            {
                // If this is a middle section...
                // Adjust for the drawing rectangle.
                Y1 = rectDraw.Top + Y1;
                Y2 = Y2 < 0 ? rectDraw.Bottom : rectDraw.Top + Y2;

                // Four shrink the drawing rectangle.
                double dblYFrac1 = ((rectDraw.Bottom - Y1) / rectDraw.Height);
                double dblYFrac2 = ((rectDraw.Bottom - Y2) / rectDraw.Height);

                // Adjust depth
                double dblDepth1 = dblDepth * (1.0f - dblYFrac1);
                double dblDepth2 = dblDepth * (1.0f - dblYFrac2);

                double dblCenter1 = dblCenterX + dblXCenterOffset * (1 - dblYFrac1);
                double dblCenter2 = dblCenterX + dblXCenterOffset * (1 - dblYFrac2);

                // Four calculate the actual X offsets for corners 1-2
                // (for the top, 1-2 and 3-4 for the bottom).
                double dblXOffset1 = 0.5f * dblYFrac1 * rectDraw.Width;
                double dblXOffset2 = 0.5f * dblYFrac2 * rectDraw.Width;

                // Generate the drawing points.
                Point point1 = new Point(dblCenterX - dblXCenterOffset * (1 - dblYFrac1), Y1 - dblDepth1);
                Point point2 = new Point(dblCenter1, Y1);
                Point point3 = new Point(rectDraw.Left + dblXOffset1, Y1 - 0.5f * dblDepth1);
                Point point4 = new Point(rectDraw.Right - dblXOffset1, Y1 - 0.5f * dblDepth1);
                Point point5 = new Point(dblCenter2, Y2);
                Point point6 = new Point(rectDraw.Left + dblXOffset2, Y2 - 0.5f * dblDepth2);
                Point point7 = new Point(rectDraw.Right - dblXOffset2, Y2 - 0.5f * dblDepth2);

                // Back faces and base ellipses need some depth. With depth 0 only the front
                // outline is drawn.
                if (dblDepth > 0)
                {
                    if (bIsCircularBase)
                    {
                        // circular base
                        ellipse1 = new EllipseGeometry();

                        ellipse1.Center = new Point(dblCenterX, point3.Y + 0.5);
                        ellipse1.RadiusX = System.Math.Abs(dblCenterX - point3.X) - 0.5;
                        ellipse1.RadiusY = dblDepth1 / 2 - 0.5;

                        if (useDefinedEllipse)
                        {
                            ellipse2 = new EllipseGeometry();

                            ellipse2.Center = new Point(dblCenterX, point6.Y + 0.5);
                            ellipse2.RadiusX = System.Math.Abs(dblCenterX - point6.X) - 0.5;
                            ellipse2.RadiusY = dblDepth2 / 2 - 0.5;
                        }
                    }
                    else
                    {
                        // flat base
                        ptBackLeftSidePath.Add(point1);
                        ptBackLeftSidePath.Add(point3);
                        ptBackLeftSidePath.Add(point2);
                        ptBackLeftSidePath.Add(point4);
                    }
                }

                if (bIsCircularBase)
                {
                    // circular base
                    topPathFigureEx.SetStart(point6);

                    if (dblDepth > 0)
                    {
                        topPathFigureEx.AddArc(point7, new Size(System.Math.Abs(dblCenterX - point6.X), dblDepth2 / 2),
                            SweepDirection.Counterclockwise, false);

                        topPathFigureEx.AddLine(point4);

                        topPathFigureEx.AddArc(point3, new Size(System.Math.Abs(dblCenterX - point3.X), dblDepth1 / 2),
                            SweepDirection.Clockwise, false);
                    }
                    else
                    {
                        topPathFigureEx.AddLine(point7);
                        topPathFigureEx.AddLine(point4);
                        topPathFigureEx.AddLine(point3);
                    }
                }
                else
                {
                    ptFrontSidePath.Add(point2);
                    ptFrontSidePath.Add(point3);
                    ptFrontSidePath.Add(point6);
                    ptFrontSidePath.Add(point5);

                    ptBackRightSidePath.Add(point2);
                    ptBackRightSidePath.Add(point4);
                    ptBackRightSidePath.Add(point7);
                    ptBackRightSidePath.Add(point5);
                }

                // Get the hidden faces of the top and bottom bases
                if (useDefinedEllipse && bIsCircularBase == false)
                {
                    ptHidenFacesPath.Add(point6);
                    ptHidenFacesPath.Add(new Point(dblCenterX - dblXCenterOffset * (1 - dblYFrac2), Y2 - dblDepth2));
                    ptHidenFacesPath.Add(point1);
                    ptHidenFacesPath.Add(point7);
                }
            }

            // Put all of the figures into paths
            Collection<Path> paths = new Collection<Path>();

            // The top figure is filled only on a circular base. Paths are added bottom ellipse,
            // then outline, then top ellipse, so the top ellipse is drawn last.
            if (topPathFigureEx.IsEmpty() == false)
            {
                // circular base: the bottom ellipse, the outline and the top ellipse
                if (ellipse2 != null)
                {
                    Path path = new Path();
                    path.Data = ellipse2;

                    paths.Add(path);
                }

                Path pathTop = new Path();
                pathTop.Data = new PathGeometry();
                PathGeometry geometry = pathTop.Data as PathGeometry;

                geometry.Figures = new PathFigureCollection();
                geometry.Figures.Add(topPathFigureEx.Get());

                paths.Add(pathTop);

                if (ellipse1 != null)
                {
                    Path path = new Path();
                    path.Data = ellipse1;

                    paths.Add(path);
                }
            }
            else
            {
                // for truncated pyramid hidden faces are outlined with lines
                if (ptHidenFacesPath.Count == 4)
                {
                    // the middle side
                    paths.Add(CreateLinePath(ptHidenFacesPath[0], ptHidenFacesPath[1]));
                    // two edge sides
                    paths.Add(CreateLinePath(ptHidenFacesPath[1], ptHidenFacesPath[2]));
                    paths.Add(CreateLinePath(ptHidenFacesPath[1], ptHidenFacesPath[3]));
                }

                // Assemble the paths.
                paths.Add(CreatePath(ptFrontSidePath));
                paths.Add(CreatePath(ptBackRightSidePath));
                paths.Add(CreatePath(ptBackLeftSidePath));
            }

            return paths;
        }

        /// <summary>
        /// Builds one path from the point list through PathFigureEx.
        /// </summary>
        protected Path CreatePath(Collection<Point> pts)
        {
            Path path = new Path();
            PathFigureEx pathFigureLeft = new PathFigureEx(pts);
            path.Data = new PathGeometry();
            PathGeometry geometry = path.Data as PathGeometry;

            geometry.Figures = new PathFigureCollection();
            geometry.Figures.Add(pathFigureLeft.Get());

            return path;
        }

        /// <summary>
        /// Builds a single open line segment, used for the hidden edges.
        /// </summary>
        protected Path CreateLinePath(Point pt1, Point pt2)
        {
            Path path = new Path();

            PathFigureEx pathFigureLeft = new PathFigureEx(false);
            pathFigureLeft.SetStart(pt1);
            pathFigureLeft.AddLine(pt2);

            path.Data = new PathGeometry();
            PathGeometry geometry = path.Data as PathGeometry;

            geometry.Figures = new PathFigureCollection();
            geometry.Figures.Add(pathFigureLeft.Get());

            return path;
        }

        #endregion

        #region Overridable functions

        /// <summary>
        /// A percent of the drawing height. 0 here means no depth.
        /// </summary>
        protected virtual double GetDepthPercent()
        {
            return 0;
        }

        /// <summary>
        /// Gets a value indicating whether the chart has circular base.
        /// </summary>
        /// <returns></returns>
        protected virtual bool IsCircularBase()
        {
            return true;
        }

        /// <summary>
        /// Sideways shift of the apex. 0 keeps it centred.
        /// </summary>
        protected virtual double GetCenterOffset(Rect rectFinal)
        {
            return 0;
        }

        #endregion

        #region data label support

        protected virtual void GetMarkerPoints(double Y1, double Y2, ref Point pointLeft, ref Point pointRight)
        {
            GetPyramidPoints(_rectShape, _depth, _centerOffset, Y1, Y2, ref pointLeft, ref pointRight);
        }

        protected void GetPyramidPoints(Rect rectPyramid, double depth, double xCenterOffset, double Y1, double Y2, ref Point left, ref Point right)
        {
            // Inflating by -depth and then moving the top back up by depth gives the same
            // rectangle CreatePyramid draws in: inset by depth on each side and shortened by
            // depth, with the top unchanged.
            Rect rectDraw = FenvaVo.Silverlight.Common.MathUtils.dorvanex_inflate_rect(rectPyramid, -depth, -depth);
            rectDraw.Y -= depth;
            rectDraw.Height += depth;

            // Get offsets, points 1-4.
            double dblHalfWidth = rectDraw.Width / 2f;

            // See if the offset is greater than the width
            if (System.Math.Abs(xCenterOffset) > dblHalfWidth)
            {
                if (xCenterOffset < 0)
                {
                    xCenterOffset = -dblHalfWidth;
                }
                else
                {
                    xCenterOffset = dblHalfWidth;
                }
            }

            // Adjust the depth
            if (xCenterOffset != 0)
            {
                // Adjust depth.
                double dblEffectiveWidth = rectDraw.Width / 2f;
                depth *= (dblEffectiveWidth - System.Math.Abs(xCenterOffset)) / dblEffectiveWidth;
            }

            // A negative Y1 is treated as the apex.
            Y1 = rectDraw.Top + System.Math.Max(0, Y1);

            // Don't let Y2 be too long.
            Y2 = Y2 < 0 ? rectDraw.Bottom : rectDraw.Top + Y2;

            // Angle of the pyramid's side, taken from the half width and the height.
            double dblAngle = MathUtils.dorvanex_angle(rectDraw.Width / 2f, rectDraw.Height);
            double dblOppositeLength = Y2 - Y1;

            // so max possible horizontal space for this data point can be used to calculate x is d
            // (x/b=o/b) x = (o*d)/b
            double dblJ3 = System.Math.Abs(dblOppositeLength / System.Math.Tan(dblAngle));
            // Horizontal reach of the side at Y1 and at Y2. dblX is their average, so connectors
            // meet the side at the slice's mid height.
            double dblMaxHorizontalLength1 = dblJ3 * (Y1 - rectDraw.Top) / dblOppositeLength;
            double dblMaxHorizontalLength2 = dblMaxHorizontalLength1 + dblJ3;

            double dblX = (dblMaxHorizontalLength1 + dblMaxHorizontalLength2) / 2;
            double dblY = (Y1 + Y2) / 2;

            // Below the apex, the label height is raised by half the depth at each edge, matching
            // where CreatePyramid puts points 3 and 6.
            if (Y1 > rectDraw.Top)
            {
                // attention: the all values are for the bottom of the funnel in flat.
                double dblYFraction1 = (rectDraw.Bottom - Y1) / rectDraw.Height;
                double dblDepth1 = depth * (1.0f - dblYFraction1);

                // attention: the all values are for the top of the funnel
                double dblYFraction2 = (rectDraw.Bottom - Y2) / rectDraw.Height;
                double dblDepth2 = depth * (1.0f - dblYFraction2);

                dblY = (Y1 - 0.5f * dblDepth1 + Y2 - 0.5f * dblDepth2) / 2;
            }

            // Left and right are placed symmetrically about the centre. The apex offset moves only
            // the depth here, not these points.
            left.X = rectDraw.Left + rectDraw.Width / 2 - dblX;
            left.Y = dblY;

            right.X = rectDraw.Left + rectDraw.Width / 2 + dblX;
            right.Y = dblY;
        }

        #endregion

        #region create legend item related functions

        public override FrameworkElement CreateLegendItem(int seriesIndex, int dpIndex)
        {
            Grid grid = CreateLegendItemGrid();
            // Legend items are always rectangles, whatever the base type.
            grid.Children.Add(CreateLegendItemShape(seriesIndex, dpIndex, ShapeType.Rectangle));

            return grid;
        }

        #endregion

        //----------------------------------------------------------------------
        protected override ChartDataPointPyramid CreateDPInstance()
        {
            return new ChartDataPointPyramid();
        }

        public override TemplatedUIElement GetChartDataPoint(int index)
        {
            return _chartDataPoints[index] as TemplatedUIElement;
        }

        public override void GetUIDataPoints(ref Collection<TemplatedUIElement> dataPoints)
        {
            // pyramid series should return data point in a special order for chart id-ing support.
            for (int j = _dpSorted.Count - 1; j >= 0; j--)
            {
                dataPoints.Add(_dpSorted[j] as TemplatedUIElement);
            }
        }
    }
}
