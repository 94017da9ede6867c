/*
 * Holds one LED segment as a polygon of points in template units. Bounds gives the box that
 * encloses those points, and CreateFigure turns them into a closed, filled path figure at a given
 * scale.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace FenvaVo.Silverlight.Gauges
{
    internal class LedIndicatorSegment
    {
        private PointCollection _points;

        public LedIndicatorSegment()
        {
            _points = new PointCollection();
        }

        public PointCollection Points
        {
            get { return _points; }
            set { _points = value; }
        }

        /// <summary>
        /// Starts from the first point as a zero-size box and widens it to take in each later
        /// point; for (2,1) then (0,3) it gives X 0, Y 1, width 2, height 2. With no points it
        /// returns an empty box at the origin.
        /// </summary>
        public Rect Bounds
        {
            get
            {
                Rect bounds = new Rect(0, 0, 0, 0);

                Int32 nCount = _points.Count;
                if (nCount > 0)
                {
                    Point pt = _points[0];

                    bounds.X = pt.X;
                    bounds.Y = _points[0].Y;

                    for (Int32 i = 1; i < nCount; ++i)
                    {
                        Point ptCurPoint = _points[i];

                        if (bounds.Left > ptCurPoint.X)
                        {
                            Double dOffset = bounds.Left - ptCurPoint.X;

                            bounds.X = ptCurPoint.X;
                            // Moving the left edge left must widen the box by the same amount, so
                            // the right edge stays where it was.
                            bounds.Width += dOffset;
                        }
                        if (bounds.Top > ptCurPoint.Y)
                        {
                            Double dOffset = bounds.Top - ptCurPoint.Y;

                            bounds.Y = ptCurPoint.Y;
                            bounds.Height += dOffset;
                        }

                        if (bounds.Right < ptCurPoint.X)
                        {
                            bounds.Width += ptCurPoint.X - bounds.Right;
                        }
                        if (bounds.Bottom < ptCurPoint.Y)
                        {
                            bounds.Height += ptCurPoint.Y - bounds.Bottom;
                        }
                    }
                }

                return bounds;
            }
        }

        /// <summary>
        /// Multiplies each coordinate by scale. The first point becomes the start and each later
        /// point becomes a line to it, and the figure is closed back to the start. An empty point
        /// list gives a figure with no segments.
        /// </summary>
        internal PathFigure CreateFigure(Double scale)
        {
            PathFigure figure = new PathFigure { IsClosed = true, IsFilled = true };

            Int32 count = _points.Count;
            if (count > 0)
            {
                figure.StartPoint = new Point(_points[0].X * scale, _points[0].Y * scale);

                for (Int32 i = 1; i < count; ++i)
                {
                    PathSegmentCollection segments = figure.Segments;
                    LineSegment segment = new LineSegment { Point = new Point(_points[i].X * scale, _points[i].Y * scale) };

                    segments.Add(segment);
                }
            }

            return figure;
        }
    }
}
