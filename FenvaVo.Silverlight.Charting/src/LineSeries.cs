/*
 * Draws a data series as a polyline: each pair of neighbouring points gets its own line segment,
 * an optional closing segment joins the last point back to the first, and an optional filled
 * polygon (_additionalShape) sits behind them. ArrangeUIElements rebuilds everything on each pass:
 * it discards the old fill, picks the index range, creates the segment objects, then calls
 * OnBuildShape to compute their geometry. The other overrides (UpdateUI, ClipUIElements,
 * ApplyTransform, ApplyThemeColors) pass the series state on to _additionalShape as well as to the
 * segments. SplineLineSeries replaces the segments with a single Bezier path once three or more
 * points are drawn.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace FenvaVo.Silverlight.Charting
{
    internal class LineSeries : BaseSeries<ChartDataPointLine>
    {
        /// <summary>
        /// Filled polygon under the lines; only set by the straight-line OnBuildShape when
        /// IsFilledShape is true, and null again at the start of every ArrangeUIElements and after
        /// ClearAllUIElements.
        /// </summary>
        protected Shape _additionalShape;

        public LineSeries(DataSeries dataSeries)
            : base(dataSeries)
        {
            _chartDataPoints = new Collection<ChartDataPointLine>();
        }

        /// <summary>
        /// A line needs two points to draw even one segment.
        /// </summary>
        protected override int MinAllowedDataPoints
        {
            get { return 2; }
        }

        public override void UpdateUI(UIElementCollection uiElements, UIUpdateMode mode)
        {
            // The fill is added before the base adds the segments, and it takes the same Z index.
            if (_additionalShape != null && !uiElements.Contains(_additionalShape))
            {
                uiElements.Add(_additionalShape);
                Canvas.SetZIndex(_additionalShape, GetZIndex());
            }

            base.UpdateUI(uiElements, mode);
        }

        public override void GetAdditionalUIElements(ref Collection<UIElement> elements)
        {
            base.GetAdditionalUIElements(ref elements);
            if ((_additionalShape != null) && (_additionalShape.Visibility == Visibility.Visible))
            {
                elements.Add(_additionalShape);
            }
        }

        public override void ClipUIElements(Rect rectClip)
        {
            if (_additionalShape != null)
            {
                RectangleGeometry rc = new RectangleGeometry();
                rc.Rect = rectClip;
                _additionalShape.Clip = rc;
            }

            base.ClipUIElements(rectClip);
        }

        public override void ClearAllUIElements()
        {
            base.ClearAllUIElements();

            _additionalShape = null;
        }

        public override void ApplyTransform(Transform transform)
        {
            if (_additionalShape != null)
            {
                _additionalShape.RenderTransform = transform;
            }

            base.ApplyTransform(transform);
        }

        public override int ApplyThemeColors(ColorTheme theme, int seriesIndex, bool colorEachDataPoint)
        {
            if (_additionalShape != null)
            {
                // The fill has one colour, taken from the first data point; the shape only exists
                // after arranging points, so index 0 is present here.
                DataPoint dp = _dataSeries.DataPoints[0];
                SeriesColors si = theme[seriesIndex];

                _additionalShape.Fill = GetFill(dp, si, 0);
            }
            return base.ApplyThemeColors(theme, seriesIndex, colorEachDataPoint);
        }

        protected override int CalcNumberOfDataPointsToDisplay()
        {
            // A fill or a closing segment spans the whole series, so the visible window is ignored
            // and every point is counted.
            if (_dataSeries.IsFilledShape || _dataSeries.IsClosed)
            {
                return _dataSeries.DataPoints.Count;
            }
            else
            {
                return base.CalcNumberOfDataPointsToDisplay();
            }
        }

        public override void ArrangeUIElements(Rect rectFinal)
        {
            // Cleared first so that an early return leaves no fill from an earlier layout.
            _additionalShape = null;

            if (!CanArrangeUiElements())
            {
                return;
            }

            int nToDisplay = CalcNumberOfDataPointsToDisplay();
            if (nToDisplay == 0)
            {
                return;
            }

            ChartAxis xAxisElement = _dataSeries.XAxis;
            ChartAxis yAxisElement = _dataSeries.YAxis;

            // One point before the visible window is included so the segment that enters the view
            // is drawn. Example: points 5..9 visible out of 20 gives the range 4..9, six points
            // and five segments.
            int iMinIndex = Math.Max(0, _minDisplayedDataPointIndex - 1);
            int iMaxIndex = Math.Min(_maxDisplayedDataPointIndex, _dataSeries.DataPoints.Count - 1);

            if (_dataSeries.IsFilledShape || _dataSeries.IsClosed)
            {
                iMinIndex = 0;
                iMaxIndex = _dataSeries.DataPoints.Count - 1;
            }


            // Creates the ChartDataPointLine objects that OnBuildShape indexes as
            // _chartDataPoints[i]. This has to run before the shape is built.
            CreateChartDataPoints(nToDisplay, rectFinal);

            SetRelatedDataPoints(iMinIndex, iMaxIndex);

            CreateMarkesAndLabels(iMinIndex, iMaxIndex, rectFinal);

            OnBuildShape(iMinIndex, iMaxIndex, xAxisElement, yAxisElement);

            ArrangeMarkers(iMinIndex, iMaxIndex, xAxisElement, yAxisElement);
            ArrangeDataLabels(rectFinal, iMinIndex, iMaxIndex, _dataSeries.XAxis, _dataSeries.YAxis);
        }

        /// <summary>
        /// Called by the object after ArrangeUIElements, allows derived objects to build the output shape
        /// </summary>
        protected virtual void OnBuildShape(int minIndex, int maxIndex, ChartAxis xAxisElement, ChartAxis yAxisElement)
        {
            // Screen positions are built with the relative index i - minIndex, so datapoints[0] is
            // the point at minIndex.
            Collection<Point> datapoints = new Collection<Point>();

            for (int i = minIndex; i <= maxIndex; ++i)
            {
                DataPoint dp = _dataSeries.DataPoints[i];
                Point pt = ChartAxis.PointFromDataPoint(dp, i, xAxisElement, yAxisElement, GetValueMode.MaxValue, double.NaN);
                datapoints.Add(pt);
            }

            if (_dataSeries.IsFilledShape)
            {
                #region Create shape

                _additionalShape = new Path();

                PathGeometry path = new PathGeometry();
                PathFigure f = new PathFigure();
                path.Figures.Add(f);

                // The first point is the StartPoint, so segments start at index 1. IsClosed adds
                // the edge back to the start.
                for (int i = 1; i < datapoints.Count; i++)
                {
                    LineSegment sg = new LineSegment();
                    sg.Point = datapoints[i];
                    f.Segments.Add(sg);
                }

                f.StartPoint = datapoints[0];
                f.IsClosed = true;
                (_additionalShape as Path).Data = path;

                #endregion
            }

            #region Create lines

            // Segment i runs from point i to point i+1 and is stored in _chartDataPoints[i]. n
            // points give n-1 segments.
            for (int i = 0; i < datapoints.Count - 1; i++)
            {
                Point ptFirst = datapoints[i];
                Point ptSecond = datapoints[i + 1];

                ChartDataPointLine dp = _chartDataPoints[i];
                CreateLinePath(ref dp, ptFirst, ptSecond);
            }


            // The closing segment is appended as an extra element, after the n-1 regular ones.
            if (_dataSeries.IsClosed)
            {
                ChartDataPointLine dpNew = new ChartDataPointLine();
                _chartDataPoints.Add(dpNew);

                Point ptFirst = datapoints[datapoints.Count - 1];
                Point ptSecond = datapoints[0];
                CreateLinePath(ref dpNew, ptFirst, ptSecond);
            }
            #endregion
        }

        /// <summary>
        /// Replaces the Data of the element's existing Path with a one-segment open figure from pt1
        /// to pt2. The ElementShape is expected to be a Path.
        /// </summary>
        protected void CreateLinePath(ref ChartDataPointLine dpScreen, Point pt1, Point pt2)
        {
            Path p = dpScreen.ElementShape as Path;
            PathGeometry objPath = new PathGeometry();
            PathFigure f = new PathFigure();
            LineSegment sg = new LineSegment();
            sg.Point = pt2;
            f.Segments.Add(sg);

            objPath.Figures.Add(f);

            f.StartPoint = pt1;
            f.IsClosed = false;
            p.Data = objPath;
        }

        // Overrides BaseSeries
        protected override Brush GetStroke(DataPoint dp, SeriesColors si, int dpIndex)
        {
            if (dp != null)
            {
                // A null stroke leaves that point's segment invisible while its marker and label
                // stay.
                if (dp.LineVisibility == LineVisibility.Hidden)
                {
                    return null;
                }
            }
            return base.GetStroke(dp, si, dpIndex);
        }

        #region LengendItems

        public override FrameworkElement CreateLegendItem(int seriesIndex, int dpIndex)
        {
            // Legend items are only produced for this legend type; any other legend gets null.
            DORVANEXLegend legend = _dataSeries.GetParentChart().Legend as DORVANEXLegend;
            if (legend == null)
            {
                return null;
            }

            Size sizeLegend = legend.LegendItemSize;
            Grid objLayoutRoot = CreateLegendItemGrid();

            Line ln = new Line();
            ln.HorizontalAlignment = HorizontalAlignment.Left;
            ln.VerticalAlignment = VerticalAlignment.Center;

            // The per-point theme colour is used only for a real point index under ColorEach.
            // Example: dpIndex -1 (the series entry) always takes seriesIndex.
            int styleIndex = (dpIndex == -1 || _dataSeries.ActualColorEachDataPointType != ColorEachDataPointType.ColorEach) ? seriesIndex : dpIndex;
            SeriesColors si = _dataSeries.GetParentChart().CurrentThemeColors[styleIndex];

            DataPoint dp = null;
            if ((dpIndex >= 0) && (dpIndex < _dataSeries.DataPoints.Count))
            {
                dp = _dataSeries.DataPoints[dpIndex];
            }

            ln.Stroke = GetStroke(dp, si, dpIndex);
            ApplyStrokeProperties(ln, dpIndex);

            // A horizontal line across the full item width; the grid's vertical centering places
            // it mid-height.
            ln.X1 = 0;
            ln.X2 = sizeLegend.Width;
            ln.Y1 = 0;
            ln.Y2 = 0;
            objLayoutRoot.Children.Add(ln);


            // Marker size is half the smaller legend dimension. Example: a 20x10 item gives 5,
            // centred at (10, 5).
            double len = Math.Min(sizeLegend.Width / 2, sizeLegend.Height / 2);

            // An explicit Visible on the point wins. UseElementSetting falls back to ShowDataMarkers, and
            // the series entry (null dp) uses ShowDataMarkers alone.
            if ((dp != null && ((dp.DataMarkerVisibility == DataMarkerVisibility.Visible) ||
                ((dp.DataMarkerVisibility == DataMarkerVisibility.UseElementSetting) && (_dataSeries.ShowDataMarkers) ))) ||
                ((dp == null && _dataSeries.ShowDataMarkers == true))) // Create marker
            {
                DataMarkerUIElement du = new DataMarkerUIElement();
                SetupMarker(ref du, dp, _dataSeries, new Point(sizeLegend.Width / 2, sizeLegend.Height / 2), len);
                Shape shp = du.ElementShape;
                if (shp != null)
                {
                    // Marker colours from the series logic apply to untemplated markers, or to
                    // templated ones only when the point or series format asks to override the
                    // template.
                    if (!du.IsTemplated || ((dp != null && dp.ElementFormat.MarkerOverrideTemplateSettings) || 
                        (_dataSeries.ElementFormat.MarkerOverrideTemplateSettings)))
                        {
                        shp.Fill = GetMarkerFill(dp, si, dpIndex);
                        shp.Stroke = GetMarkerStroke(dp, si, dpIndex);
                        shp.StrokeThickness = GetMarkerStrokeThickness(dpIndex);
                    }
                    objLayoutRoot.Children.Add(du.LayoutRoot);
                }
            }
            return objLayoutRoot;
        }

        protected override ChartDataPointLine CreateDPInstance()
        {
            return new ChartDataPointLine();
        }

        public override TemplatedUIElement GetChartDataPoint(int index)
        {
            return _chartDataPoints[index];
        }
        #endregion

        public override SeriesAnimationType GetActualAnimationType()
        {
            return SeriesAnimationType.Point;
        }
    }

    /// <summary>
    /// Draws the series as one smooth Bezier path instead of per-segment lines, falling back to
    /// straight segments below three points.
    /// </summary>
    internal class SplineLineSeries : LineSeries
    {
        public SplineLineSeries(DataSeries dataSeries)
            : base(dataSeries)
        {
        } 

        protected override void CreateChartDataPoints(int numDataPointToDisplay, Rect rectClip)
        {
            // Under three points, one element per segment is created as for straight lines.
            // Otherwise a single element holds the whole curve.
            if (numDataPointToDisplay < 3)
            {
                base.CreateChartDataPoints( numDataPointToDisplay, rectClip );
                // Math.Max keeps the upper index at 0 when no points are displayed.
                this.SetRelatedDataPoints(0, Math.Max(0, numDataPointToDisplay - 1));
            }
            else
            {
                base.CreateChartDataPoints(1, rectClip);
                this.SetRelatedDataPoints(0, 0);
            }
        }


        /// <summary>
        /// Called by the object after ArrangeUIElements, allows derived objects to build the output shape
        /// </summary>
        protected override void OnBuildShape(int minIndex, int maxIndex, ChartAxis xAxisElement, ChartAxis yAxisElement)
        {
            Collection<Point> datapoints = new Collection<Point>();

            for (int i = minIndex; i <= maxIndex; ++i)
            {
                DataPoint dp = _dataSeries.DataPoints[i];
                Point pt = ChartAxis.PointFromDataPoint(dp, i, xAxisElement, yAxisElement, GetValueMode.MaxValue, double.NaN);
                datapoints.Add(pt);
            }

            // The base method recomputes the points itself and draws straight segments.
            if (datapoints.Count < 3)
            {
                base.OnBuildShape(minIndex, maxIndex, xAxisElement, yAxisElement);
                return;
            }

            Collection<Point> pts = new Collection<Point>();

            // Turns the screen points into Bezier control points in pts, closing the curve when
            // IsClosed is set.
            FenvaVo.Silverlight.Common.MathUtils.CreateSplinePoints(datapoints, ref pts, _dataSeries.IsClosed, _dataSeries.SplineType,
                0.0, 0.0, 0.0);

            Common.PathFigureEx fEx = new FenvaVo.Silverlight.Common.PathFigureEx(_dataSeries.IsClosed);
            fEx.AddBezierSegments(pts);

            fEx.Get().StartPoint = pts[0];

            // Filling is done by this same figure, so _additionalShape stays null for splines.
            fEx.Get().IsFilled = _dataSeries.IsFilledShape;
            // The whole curve goes into the single element created in CreateChartDataPoints.
            Path pnt = _chartDataPoints[0].ElementShape as Path;

            PathGeometry objPath = new PathGeometry();
            objPath.Figures.Add(fEx.Get());

            pnt.Data = objPath;
        }

        protected override Brush GetStroke(DataPoint dp, SeriesColors si, int dpIndex)
        {
            // The precedence is point format, then series format, then theme. Unlike the base,
            // LineVisibility is not checked, since one path carries every point.
            if ( (dp != null) && (dp.ElementFormat.Stroke != null) )
            {
                return dp.ElementFormat.Stroke;
            }

            if (_dataSeries.ElementFormat.Stroke != null)
            {
                return _dataSeries.ElementFormat.Stroke;
            }

            return si.Stroke;
        }

        public override SeriesAnimationType GetActualAnimationType()
        {
            // A single path cannot be revealed point by point, so the animation reveals it through
            // clipping.
            return SeriesAnimationType.Clip;
        }
    }
}
