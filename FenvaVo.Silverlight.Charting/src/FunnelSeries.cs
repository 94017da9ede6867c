/*
 * Draws a funnel series as a pyramid variant: each segment is a slice of a shape that widens
 * linearly upward from a fixed-width neck, and below the neck it runs straight down at the neck
 * width. OnProcessSortedDataPoints runs first: it sizes the neck and gives each sorted point its
 * vertical offset. OnCreateShapes then passes the stored neck size to CreateFunnel, which outlines
 * one segment between Y1 and Y2 and, when depth is drawn, adds an ellipse for the segment's top
 * face. GetMarkerPoints repeats the same geometry through GetFunnelPoints to find a segment's left
 * and right boundary at its mid-height.
 */
namespace FenvaVo.Silverlight.Charting
{
    using System;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using System.Collections.ObjectModel;
    using FenvaVo.Silverlight.Common;
    internal class FunnelSeries : PyramidSeries
    {
        /// <summary>
        /// Neck size in pixels. OnProcessSortedDataPoints recomputes it, and OnCreateShapes and
        /// GetMarkerPoints read it, so they give stale results if called before that processing.
        /// </summary>
        protected Size _neckSize;
        public FunnelSeries(DataSeries dataSeries)
            : base(dataSeries)
        {
            this._neckSize = new Size();
        }
        protected override void OnProcessSortedDataPoints(Rect rectFinal)
        {
            // In value mode the neck height starts at zero and is built from segment heights in
            // the loop below; otherwise it is a percentage of the plot height.
            bool isTypeValue = (_dataSeries.FunnelNeckHeightType == FunnelNeckHeightType.Value);
            this._neckSize.Width = 0;
            this._neckSize.Height = 0;
            // Percent mode example: a 300-pixel-tall rectangle with a neck height percent of 20
            // gives a 60-pixel neck.
            this._neckSize.Height = isTypeValue ? 0 : rectFinal.Height * _dataSeries.FunnelNeckHeightPercent / 100;
            // The percent applies to half the plot width, with a floor of 10 pixels: width 200 and
            // percent 30 give 100 * 30 / 100 = 30.
            this._neckSize.Width = Math.Max(10, rectFinal.Width / 2 * _dataSeries.FunnelNeckWidthPercent / 100);
            double dblOffset = 0;
            // Walks the sorted points from last to first, so the last point gets offset 0 and each
            // earlier point starts after the previous one's height plus the gap; heights 50 then
            // 30 with gap 2 give offsets 0 and 52.
            for (int i = this._dpSorted.Count - 1; i >= 0; i--)
            {
                ChartDataPointPyramid dp = this._dpSorted[i];
                dp.GetData().Offset = dblOffset;
                if (isTypeValue)
                {
                    double dblValue = Math.Abs(dp.GetRelatedDataPoint().YValue);
                    // In value mode, each segment whose absolute Y value is below the configured
                    // neck height value (in data space) is folded into the neck.
                    if (dblValue < _dataSeries.FunnelNeckHeightValue)
                    {
                        // Every qualifying segment adds its height and one gap, wherever it sits
                        // in the order.
                        this._neckSize.Height += dp.GetData().Height;
                        this._neckSize.Height += this._allowedGap;
                    }
                }
                dblOffset += dp.GetData().Height + this._allowedGap;
            }
        }
        protected override Collection<Path> OnCreateShapes(
            Rect rectFinal,
            double depth,
            double centerOffset,
            double topOffset,
            double bottomOffset,
            bool isCircularBase)
        {
            return CreateFunnel(
                rectFinal,
                depth,
                this._neckSize.Height,
                this._neckSize.Width,
                topOffset,
                bottomOffset);
        }
        protected Collection<Path> CreateFunnel(
            Rect rectFunnel,
            double dblDepth,
            double dblNeckHeight,
            double dblNeckWidth,
            double Y1,
            double Y2)
        {
            // A rectangle of one pixel or less in either direction yields null rather than an
            // empty collection, so callers must handle null.
            if ((rectFunnel.Width <= 1) || (rectFunnel.Height <= 1))
            {
                return null;
            }
            PathFigureEx pathFigure = new PathFigureEx(true);
            EllipseGeometry ellBase = null;

            Rect rectAdjustedFunnel = rectFunnel;
            // Clamps the neck so it never exceeds the rectangle it is drawn in.
            dblNeckWidth = Math.Min(dblNeckWidth, rectAdjustedFunnel.Width);
            dblNeckHeight = Math.Min(dblNeckHeight, rectAdjustedFunnel.Height);
            // These minimum arc heights only matter when depth is drawn; the flat branches never
            // read them.
            double dblBaseArcHeightTop = 5;
            double dblBaseArcHeightBottom = 5;
            if (dblDepth >= 1)
            {
                double dblDepthAdjusted = dblDepth / 2;
                double dblAdjustedHeight = rectAdjustedFunnel.Height;
                // Depth takes vertical room, so the rectangle shrinks and the neck height and both
                // Y values are scaled by the same ratio to keep their proportions; if a 200-pixel
                // height becomes 180, the scale is 0.9 and a Y1 of 100 becomes 90.
                rectAdjustedFunnel = MathUtils.dorvanex_inflate_rect(rectAdjustedFunnel, 0, -dblDepthAdjusted);
                double dblScale = rectAdjustedFunnel.Height / dblAdjustedHeight;
                dblNeckHeight *= dblScale;
                Y1 *= dblScale;
                Y2 *= dblScale;
                dblAdjustedHeight = rectAdjustedFunnel.Height;
                // Arc height grows with how far down the edge lies, never below 5: with half depth
                // 10 and adjusted height 180, a Y2 of 180 gives an arc height of 10, and a Y1 of
                // 90 gives 5.
                dblBaseArcHeightTop = Math.Max(dblBaseArcHeightTop,
                    dblDepthAdjusted * Y1 / dblAdjustedHeight);
                dblBaseArcHeightBottom = Math.Max(dblBaseArcHeightBottom,
                    dblDepthAdjusted * Y2 / dblAdjustedHeight);
            }
            // Y1 and Y2 arrive relative to the rectangle top and become absolute coordinates here.
            Y1 += rectAdjustedFunnel.Top;
            Y2 += rectAdjustedFunnel.Top;
            double dblMidX = (rectAdjustedFunnel.Left + rectAdjustedFunnel.Right) / 2;
            // After this subtraction the rectangle's bottom is the top of the neck, where the
            // taper ends.
            rectAdjustedFunnel.Height -= dblNeckHeight;

            // A segment starting at or below the neck top lies wholly in the neck and is drawn as
            // a straight band of neck width.
            if (Y1 >= rectAdjustedFunnel.Bottom)
            {
                // pure rectangle
                double dblNeckHalf = dblNeckWidth / 2;
                if (dblDepth < 1)
                {
                    pathFigure.SetStart(dblMidX - dblNeckHalf, Y1);
                    // left > right
                    pathFigure.AddLine(dblMidX + dblNeckHalf, Y1);
                    // right > right
                    pathFigure.AddLine(dblMidX + dblNeckHalf, Y2);
                    // right > left
                    pathFigure.AddLine(dblMidX - dblNeckHalf, Y2);
                }
                else
                {
                    Size szArcTop = new Size(dblNeckHalf, dblBaseArcHeightTop);
                    Size szArcBottom = new Size(dblNeckHalf, dblBaseArcHeightBottom);
                    double dblOffset = 2;
                    pathFigure.SetStart(dblMidX - dblNeckHalf, Y1 + dblOffset);
                    // left > right
                    pathFigure.AddArc(dblMidX + dblNeckHalf, Y1, szArcTop.Width, szArcTop.Height,
                        SweepDirection.Counterclockwise, false);
                    // right > right
                    pathFigure.AddLine(dblMidX + dblNeckHalf, Y2);
                    // right > left
                    pathFigure.AddArc(dblMidX - dblNeckHalf, Y2, szArcBottom.Width, szArcBottom.Height,
                        SweepDirection.Clockwise, false);

                    // The top face is a separate ellipse whose radii match the top arc, drawn as a
                    // second path.
                    ellBase = new EllipseGeometry();
                    ellBase.Center = new Point(dblMidX, Y1 + 1);
                    ellBase.RadiusX = szArcTop.Width;
                    ellBase.RadiusY = szArcTop.Height;
                }
            }
            else
            {
                // truncated triangle
                double dblNeckHalf = dblNeckWidth / 2;
                // The angle comes from the horizontal drop between the rectangle's half width and
                // the neck half width over the tapering height, so every segment shares one slope.
                double dblThetaAngle = MathUtils.dorvanex_angle(rectAdjustedFunnel.Width / 2 - dblNeckHalf, rectAdjustedFunnel.Height);
                // A segment reaching past the neck top is cut there for the tapered part; its
                // remainder is drawn straight down in the branch below.
                double dblBottom = Y2 > rectAdjustedFunnel.Bottom ? rectAdjustedFunnel.Bottom : Y2;
                double dblHeightBase = dblBottom - Y1;
                double dblWidthDeltaHalf = dblHeightBase / Math.Tan(dblThetaAngle);
                double dblGapToBottom = Y2 > rectAdjustedFunnel.Bottom ? 0 : rectAdjustedFunnel.Bottom - Y2;
                // Since dblWidthDeltaHalf / dblHeightBase is 1 / tan(theta), this is neckHalf +
                // gap / tan(theta): the half width grows linearly with the distance above the neck
                // top, and dblWidthHalf1 adds the segment's own height on top of that.
                double dblOffsetHalf = dblNeckHalf + dblWidthDeltaHalf * dblGapToBottom / dblHeightBase;
                double dblWidthHalf1 = dblOffsetHalf + dblWidthDeltaHalf;
                // The points named Left lie at dblMidX plus the half width and those named Right
                // at dblMidX minus it.
                Point ptLeftTop = new Point(dblMidX + dblWidthHalf1, Y1);
                Point ptLeftBottom = new Point(dblMidX + dblOffsetHalf, dblBottom);
                Point ptRightTop = new Point(dblMidX - dblWidthHalf1, Y1);
                Point ptRightBottom = new Point(dblMidX - dblOffsetHalf, dblBottom);

                // Here dblGapToBottom is 0, so dblOffsetHalf equals the neck half width and the
                // sides continue vertically from the neck top down to Y2.
                if (Y2 > rectAdjustedFunnel.Bottom)
                {
                    Point ptLeftNeck = new Point(dblMidX + dblOffsetHalf, Y2);
                    Point ptRightNeck = new Point(dblMidX - dblOffsetHalf, Y2);
                    if (dblDepth < 1)
                    {
                        pathFigure.SetStart(ptLeftTop);
                        // left > left bottom
                        pathFigure.AddLine(ptLeftBottom);
                        // to neck left
                        pathFigure.AddLine(ptLeftNeck);
                        // to neck right
                        pathFigure.AddLine(ptRightNeck);
                        // right > right bottom
                        pathFigure.AddLine(ptRightBottom);
                        // right > left
                        pathFigure.AddLine(ptRightTop);
                    }
                    else
                    {
                        // With depth, the outline starts at the neck, arcs across the bottom,
                        // climbs the right edge, arcs across the top, and ends at the left taper
                        // point, which leaves the left neck side as the closing edge.
                        pathFigure.SetStart(ptLeftNeck);
                        // to neck right
                        pathFigure.AddArc(ptRightNeck, new Size(Math.Abs(dblMidX - ptLeftBottom.X), dblBaseArcHeightBottom),
                            SweepDirection.Clockwise, false);
                        // neck right to right bottom
                        pathFigure.AddLine(ptRightBottom);
                        // right bottom to right top
                        pathFigure.AddLine(ptRightTop);
                        pathFigure.AddArc(ptLeftTop, new Size(Math.Abs(dblMidX - ptLeftTop.X), dblBaseArcHeightTop),
                            SweepDirection.Counterclockwise, false);
                        // to left bottom
                        pathFigure.AddLine(ptLeftBottom);

                        ellBase = new EllipseGeometry();
                        ellBase.Center = new Point(dblMidX, ptLeftTop.Y + 1);
                        ellBase.RadiusX = Math.Abs(dblMidX - ptLeftTop.X);
                        ellBase.RadiusY = dblBaseArcHeightTop;
                    }
                }
                else
                {
                    if (dblDepth < 1)
                    {
                        pathFigure.SetStart(ptLeftTop);
                        // left > left bottom
                        pathFigure.AddLine(ptLeftBottom);
                        // left bottom > right bottom
                        pathFigure.AddLine(ptRightBottom);
                        // right bottom > right top
                        pathFigure.AddLine(ptRightTop);
                    }
                    else
                    {
                        // Same order as the neck case but without the neck: bottom arc, right
                        // edge, top arc, with the left edge as the closing side.
                        pathFigure.SetStart(ptLeftBottom);
                        // to right bottom
                        pathFigure.AddArc(ptRightBottom, new Size(Math.Abs(dblMidX - ptLeftBottom.X), dblBaseArcHeightBottom),
                            SweepDirection.Clockwise, false);
                        // right bottom to right top
                        pathFigure.AddLine(ptRightTop);
                        pathFigure.AddArc(ptLeftTop, new Size(Math.Abs(dblMidX - ptLeftTop.X), dblBaseArcHeightTop),
                            SweepDirection.Counterclockwise, false);

                        ellBase = new EllipseGeometry();
                        ellBase.Center = new Point(dblMidX, ptLeftTop.Y + 1);
                        ellBase.RadiusX = Math.Abs(dblMidX - ptLeftTop.X);
                        ellBase.RadiusY = dblBaseArcHeightTop;
                    }
                }
            }
            // The result holds the segment body first and, only when depth is drawn, the top-face
            // ellipse second.
            Collection<Path> paths = new Collection<Path>();
            Path pathGraph = new Path();
            pathGraph.Data = new PathGeometry();
            ((PathGeometry)pathGraph.Data).Figures = new PathFigureCollection();
            ((PathGeometry)pathGraph.Data).Figures.Add(pathFigure.Get());
            paths.Add(pathGraph);
            if (ellBase != null)
            {
                Path pathBase = new Path();
                pathBase.Data = ellBase;
                paths.Add(pathBase);
            }
            return paths;
        }
        protected override void GetMarkerPoints(double Y1, double Y2, ref Point pointLeft, ref Point pointRight)
        {
            // Uses the stored shape rectangle, depth and neck size so marker points match the
            // geometry CreateFunnel drew.
            GetFunnelPoints(this._rectShape, this._depth, this._neckSize, Y1, Y2,
                ref pointLeft, ref pointRight);
        }

        // give two boundary points of the segment at the certain height 
        protected void GetFunnelPoints(
            Rect rectFunnel,
            double dblDepth,
            Size szNeckSize,
            double Y1,
            double Y2,
            ref Point ptLeft,
            ref Point ptRight)
        {
            // Repeats CreateFunnel's depth shrink and scaling, but only the neck height is scaled,
            // and the neck width is not clamped here.
            Rect rectAdjustedFunnel = rectFunnel;
            Size szNecSize = szNeckSize;
            if (dblDepth >= 1)
            {
                double dblDepthAdjusted = dblDepth / 2;
                double dblAdjustedHeight = rectAdjustedFunnel.Height;
                rectAdjustedFunnel = MathUtils.dorvanex_inflate_rect(rectAdjustedFunnel, 0, -dblDepthAdjusted);
                double dblScale = rectAdjustedFunnel.Height / dblAdjustedHeight;
                szNecSize.Height *= dblScale;
                Y1 *= dblScale;
                Y2 *= dblScale;
            }
            Y1 += rectAdjustedFunnel.Top;
            Y2 += rectAdjustedFunnel.Top;
            rectAdjustedFunnel.Height -= szNecSize.Height;
            // Boundary points are taken at the segment's vertical middle.
            double dblMidY = (Y1 + Y2) / 2;
            Point ptFunnelCenter = new Point(
                rectAdjustedFunnel.Left + rectAdjustedFunnel.Width / 2,
                rectAdjustedFunnel.Top + rectAdjustedFunnel.Height / 2);

            // A midpoint inside the neck gives the neck edges at that height.
            if (dblMidY >= rectAdjustedFunnel.Bottom)
            {
                // pure rectangle
                ptLeft.X = ptFunnelCenter.X - szNecSize.Width / 2;
                ptLeft.Y = dblMidY;
                ptRight.X = ptFunnelCenter.X + szNecSize.Width / 2;
                ptRight.Y = dblMidY;
            }
            else
            {
                // A segment that straddles the neck top reports the neck edges at the neck top
                // instead of at its midpoint.
                if (Y2 > rectAdjustedFunnel.Bottom)
                {
                    ptLeft.X = ptFunnelCenter.X - szNecSize.Width / 2;
                    ptLeft.Y = rectAdjustedFunnel.Bottom;
                    ptRight.X = ptFunnelCenter.X + szNecSize.Width / 2;
                    ptRight.Y = rectAdjustedFunnel.Bottom;
                    return;
                }
                // truncated triangle
                double dblNeckHalf = szNecSize.Width / 2;
                double dblThetaAngle = MathUtils.dorvanex_angle(rectAdjustedFunnel.Width / 2 - dblNeckHalf, rectAdjustedFunnel.Height);
                double dblBottom = Y2;
                double dblHeightBase = dblBottom - Y1;
                double dblWidthDeltaHalf = dblHeightBase / Math.Tan(dblThetaAngle);
                double dblGapToBottom = rectAdjustedFunnel.Bottom - Y2;
                double dblOffsetHalf = dblNeckHalf + dblWidthDeltaHalf * dblGapToBottom / dblHeightBase;
                double dblWidthHalf1 = dblOffsetHalf + dblWidthDeltaHalf;
                // Because the taper is linear, the average of the top and bottom half widths is
                // the half width at dblMidY.
                double dblHalf = (dblWidthHalf1 + dblOffsetHalf) / 2;
                ptLeft.X = ptFunnelCenter.X - dblHalf;
                ptLeft.Y = dblMidY;
                ptRight.X = ptFunnelCenter.X + dblHalf;
                ptRight.Y = dblMidY;
            }
        }
    }
}
