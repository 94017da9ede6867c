/*
 * Draws the angular axis of a polar or radar chart around the circle defined by the perpendicular
 * axis, whose start point is the centre and whose size is the radius. Grid lines, tick marks and
 * labels walk angles from 0 up to, but not including, 360 degrees in increments of step, measured
 * clockwise from straight up. Each angle gets one element: a spoke, a short outward stroke or a
 * positioned text block. Interlace bands instead advance through the parent axis' CalcNextValue
 * and become pie wedges. UpdatePlotAreaRect shrinks the plot area beforehand so labels placed
 * outside the circle still fit.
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
    internal class PolarAxisImpl
    {
        /// <summary>
        /// Gap, added to the tick mark length, between the circle and the nearest edge of a label.
        /// </summary>
        private static int LABEL_DISTANCE = 3;
        /// <summary>
        /// Extra horizontal margin that UpdatePlotAreaRect reserves on top of the label width.
        /// </summary>
        private static int EXTRA_SPACE = 10;

        private BaseAxis _parentAxis = null;

        public PolarAxisImpl(BaseAxis parentAxis)
        {
            _parentAxis = parentAxis;
        }

        /// <summary>
        /// Returns the plot rectangle left after reserving room for labels outside the circle. With
        /// a visible axis, each side is reduced by the largest label plus tick length plus
        /// LABEL_DISTANCE, with EXTRA_SPACE more horizontally. For example, labels of 40 by 12 and
        /// a tick length of 5 take 58 from left and right and 20 from top and bottom.
        /// </summary>
        public Rect UpdatePlotAreaRect(Rect rectPlot, Size maxLabelSize)
        {
            double tickMarkLen = _parentAxis.RelatedAxisControl.MajorTickMarkLen;
            double dDistance = LABEL_DISTANCE + tickMarkLen;

            // axis invisible
            if (!_parentAxis.RelatedAxisControl.Visible)
            {
                // A hidden axis trims only half a perpendicular-axis label height from top and
                // bottom.
                Size size = _parentAxis.RelatedAxisControl.PerpendicularAxis.GetMaxLabelSize();
                return MathUtils.dorvanex_inflate_rect(rectPlot, 0, -size.Height / 2);
            }

            Rect rect = MathUtils.dorvanex_inflate_rect(rectPlot, -(maxLabelSize.Width + dDistance + EXTRA_SPACE), -(maxLabelSize.Height + dDistance));

            // check if axis title is visible
            Size dAxisSize = _parentAxis.CalcNameSize();
            // The axis title takes its height from the left for a vertical axis and from the
            // bottom otherwise; width and height never drop below 1.
            if (_parentAxis.RelatedAxisControl.IsVertical)
            {
                rect.X += dAxisSize.Height;
                rect.Width = Math.Max(1, rect.Width - dAxisSize.Height);
            }
            else
            {
                rect.Height = Math.Max(1, rect.Height - dAxisSize.Height);
            }

            return rect;
        }

        /// <summary>
        /// Replaces shape with a circle centred on the perpendicular axis start, with the
        /// perpendicular axis size as radius; shape is left untouched when either axis is missing.
        /// </summary>
        public void ArrangeAxisShape(Rect rectFinal, ref System.Windows.Shapes.Shape shape)
        {
            if ((_parentAxis.RelatedAxisControl == null) || (_parentAxis.RelatedAxisControl.PerpendicularAxis == null))
            {
                return;
            }

            ChartAxis perpAxis = _parentAxis.RelatedAxisControl.PerpendicularAxis;
            BaseAxis perpAxisImpl = perpAxis.Axis;

            if (perpAxisImpl == null)
            {
                return;
            }

            Path shapePath = new Path();
            EllipseGeometry ellipse = new EllipseGeometry();

            Point pAxisStart = new Point();
            perpAxisImpl.GetAxisStart(ref pAxisStart);

            double dAxisSize = perpAxisImpl.GetAxisSize();

            ellipse.Center = pAxisStart;

            ellipse.RadiusX = ellipse.RadiusY = dAxisSize;
            shapePath.Data = ellipse;

            shape = shapePath;
        }

        /// <summary>
        /// The collection is cleared first, so hidden grid lines or missing axes leave it empty
        /// rather than stale.
        /// </summary>
        public void ArrangeGridLines(ref Collection<AxisGridLine> gridLines, double step)
        {
            gridLines.Clear();

            // return if axis invisible
            if ((_parentAxis.RelatedAxisControl == null) || (_parentAxis.RelatedAxisControl.PerpendicularAxis == null) || !_parentAxis.RelatedAxisControl.ShowMajorGridLines)
            {
                return;
            }

            ChartAxis perpAxis = _parentAxis.RelatedAxisControl.PerpendicularAxis;
            BaseAxis perpAxisImpl = perpAxis.Axis;

            if (perpAxisImpl == null)
            {
                return;
            }

            Point pAxisStart = new Point();
            perpAxisImpl.GetAxisStart(ref pAxisStart);

            double dAxisSize = perpAxisImpl.GetAxisSize();

            // angle in deg
            double angle = 0.0;

            // max angle = 360
            double maxAngle = 360.0;

            int i = 0;

            // One spoke per angle in [0, 360), so step 90 gives spokes at 0, 90, 180 and 270. Sine
            // drives X and minus cosine drives Y, so 0 degrees points straight up and angles grow
            // clockwise on a Y-down screen. At 90 degrees the spoke ends at (centre.X + radius,
            // centre.Y).
            while (angle < maxAngle)
            {
                double angleRad = MathUtils.dorvanex_deg2rad(angle);

                AxisGridLine gridLine = new AxisGridLine(angle);
                gridLines.Add(gridLine);

                Path path = gridLine.GridLineShape as Path;

                PathGeometry lineGeometry = new PathGeometry();
                PathFigure pathFigure = new PathFigure();

                lineGeometry.Figures.Add(pathFigure);

                pathFigure.StartPoint = pAxisStart;

                LineSegment lineSegment = new LineSegment();
                lineSegment.Point = new Point(pAxisStart.X + dAxisSize * Math.Sin(angleRad), pAxisStart.Y - dAxisSize * Math.Cos(angleRad));
                pathFigure.Segments.Add(lineSegment);
                path.Data = lineGeometry;

                // set new angle
                angle += step;
                ++i;
            }
        }

        /// <summary>
        /// Builds one tick per angle, running from the circle outward by MajorTickMarkLen in the
        /// same direction as the grid spokes.
        /// </summary>
        public void ArrangeTickMarks(ref Collection<AxisTickMark> tickMarks, double step)
        {
            tickMarks.Clear();

            if ((this._parentAxis.RelatedAxisControl == null) || (_parentAxis.RelatedAxisControl.PerpendicularAxis == null))
            {
                return;
            }

            ChartAxis perpAxis = _parentAxis.RelatedAxisControl.PerpendicularAxis;
            BaseAxis perpAxisImpl = perpAxis.Axis;

            if (perpAxisImpl == null)
            {
                return;
            }

            Point pAxisStart = new Point();
            perpAxisImpl.GetAxisStart(ref pAxisStart);

            double dAxisSize = perpAxisImpl.GetAxisSize();

            // angle in deg
            double angle = 0.0;

            // max angle = 360
            double maxAngle = 360.0;

            double tickMarkLen = _parentAxis.RelatedAxisControl.MajorTickMarkLen;

            int i = 0;

            while (angle < maxAngle)
            {
                // Radar axes tag ticks with their zero-based position; other polar axes use the
                // angle in degrees.
                double dValue = (this._parentAxis.AxisType == AxisType.Radar) ? i : angle;

                AxisTickMark tickMark = new AxisTickMark(dValue);
                tickMarks.Add(tickMark);

                Line line = tickMark.TickMarkShape as Line;

                Point p = pAxisStart;
                double angleRad = MathUtils.dorvanex_deg2rad(angle);

                line.X1 = p.X + dAxisSize * Math.Sin(angleRad);
                line.Y1 = p.Y - dAxisSize * Math.Cos(angleRad);

                line.X2 = p.X + (dAxisSize + tickMarkLen) * Math.Sin(angleRad);
                line.Y2 = p.Y - (dAxisSize + tickMarkLen) * Math.Cos(angleRad);

                // set new angle
                angle += step;
                ++i;
            }
        }

        /// <summary>
        /// Places a text label beyond each tick. The label centre lies at the radius plus half the
        /// label width for X, or half its height for Y, plus dDistance. Side labels therefore clear
        /// the circle by their width, and top or bottom labels by their height.
        /// </summary>
        public void ArrangeLabels(Rect rectFinal, ref Collection<AxisLabel> labels, double step, Size maxLabelSize)
        {
            labels.Clear();

            if ((_parentAxis.RelatedAxisControl == null) || (_parentAxis.RelatedAxisControl.PerpendicularAxis == null) || !_parentAxis.RelatedAxisControl.ShowLabels)
            {
                return;
            }

            ChartAxis perpAxis = _parentAxis.RelatedAxisControl.PerpendicularAxis;
            BaseAxis perpAxisImpl = perpAxis.Axis;

            if (perpAxisImpl == null)
            {
                return;
            }

            Point pAxisStart = new Point();
            perpAxisImpl.GetAxisStart(ref pAxisStart);

            double dAxisSize = perpAxisImpl.GetAxisSize();

            // angle in deg
            double angle = 0.0;

            // max angle = 360
            double maxAngle = 360.0;

            double tickMarkLen = _parentAxis.RelatedAxisControl.MajorTickMarkLen;
            double dDistance = LABEL_DISTANCE + tickMarkLen;

            int i = 0;
            while (angle < maxAngle)
            {
                // Radar labels use one-based positions (i + 1), unlike the zero-based tick values;
                // other axes use the angle in degrees, and GetDisplayedLabel formats the value.
                double dValue = (this._parentAxis.AxisType == AxisType.Radar) ? (i + 1) : angle;

                string text = _parentAxis.GetDisplayedLabel(dValue);

                AxisLabel axisLabel = new AxisLabel(dValue);
                labels.Add(axisLabel);

                TextBlock tbLabel = axisLabel.LabelText;
                tbLabel.Text = text;

                // setup font of the text block
                _parentAxis.RelatedAxisControl.ElementFormat.ApplyFontToTextBlock(ref tbLabel, TextBlockType.AxisLabel);

                Point p = pAxisStart;
                double angleRad = MathUtils.dorvanex_deg2rad(angle);

                double lblWidth = tbLabel.ActualWidth;
                double lblHeight = tbLabel.ActualHeight;

                double dX = dAxisSize + lblWidth / 2 + dDistance;
                double dY = dAxisSize + lblHeight / 2 + dDistance;

                p.X += dX * Math.Sin(angleRad);
                p.Y -= dY * Math.Cos(angleRad);

                Rect r = new Rect(p, new Size(0, 0));
                r = MathUtils.dorvanex_inflate_rect(r, tbLabel.ActualWidth / 2, tbLabel.ActualHeight / 2);

                // Positions are set as Canvas attached properties, which take effect only when the
                // text blocks are hosted in a Canvas.
                Canvas.SetLeft(tbLabel, r.Left);
                Canvas.SetTop(tbLabel, r.Top);
                // set new angle
                angle += step;

                ++i;
            }
        }

        /// <summary>
        /// Builds pie-wedge bands. Each runs from the centre to the circle at its start angle,
        /// follows the circle clockwise to the end angle from CalcNextValue, and closes back to the
        /// centre.
        /// </summary>
        public void ArrangeInterlaceBands(ref Collection<AxisInterlaceBand> interlaceBands, double step)
        {
            BaseAxis perpAxisImpl = _parentAxis.RelatedAxisControl.PerpendicularAxis.Axis;

            if ((perpAxisImpl == null) || !_parentAxis.RelatedAxisControl.ShowInterlaceBands)
            {
                return;
            }

            Point pAxisStart = new Point();
            perpAxisImpl.GetAxisStart(ref pAxisStart);

            int valuePosition = 0;
            double dAxisSize = perpAxisImpl.GetAxisSize();

            double angle = 0.0;
            double maxAngle = 360.0;

            // Advances through CalcNextValue twice per band: once for the band's end and once,
            // from that end, for the next band's start.
            while (angle < maxAngle)
            {
                // find the end value of the curent interlace band
                double endValue = _parentAxis.CalcNextValue(angle, valuePosition, 1, step);

                AxisInterlaceBand interlaceBand = new AxisInterlaceBand(angle, endValue);
                interlaceBands.Add(interlaceBand);

                Path shape = interlaceBand.InterlaceBandShape as Path;

                double angleRad = MathUtils.dorvanex_deg2rad(angle);
                double angleRadNext = MathUtils.dorvanex_deg2rad(endValue);

                PathGeometry geometry = new PathGeometry();
                PathFigure figure = new PathFigure();
                geometry.Figures.Add(figure);

                figure.StartPoint = pAxisStart;

                LineSegment segment1 = new LineSegment();
                segment1.Point = new Point(pAxisStart.X + Math.Sin(angleRad) * dAxisSize, pAxisStart.Y - Math.Cos(angleRad) * dAxisSize);
                figure.Segments.Add(segment1);

                ArcSegment segment2 = new ArcSegment();
                segment2.Size = new Size(dAxisSize, dAxisSize);
                segment2.Point = new Point(pAxisStart.X + Math.Sin(angleRadNext) * dAxisSize, pAxisStart.Y - Math.Cos(angleRadNext) * dAxisSize);
                // Start and end lie on the circle, so an arc of radius dAxisSize follows it while
                // the clockwise span stays under 180 degrees.
                segment2.IsLargeArc = false;
                segment2.SweepDirection = SweepDirection.Clockwise;
                figure.Segments.Add(segment2);

                figure.IsClosed = true;
                figure.IsFilled = true;

                shape.Data = geometry;

                // calc start angle of the next interlace band
                angle = _parentAxis.CalcNextValue(endValue, valuePosition, 1, step);
            }
        }
    }
}
