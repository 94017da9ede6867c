/*
 * Holds the circular gauge's scales and centre cap and builds the dial outline path from them.
 * RebuildShape draws one of two outlines. One is a near-full circle. The other, used when
 * tick-area shaping is on and IsShapeAllowed agrees, is an arc over the scales' angles, widened
 * for the cap and closed through a small arc around a point behind the centre. Size, frame and
 * centre come from the GaugeImpl base, and GetRadius, GetCenter and the cap rectangle feed the
 * geometry. AdjustFillBrush keeps the fill transform in step with whichever outline was built, and
 * pointer changes are passed to the hosting control, which raises them as its event.
 */
#region Usings
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Collections.ObjectModel;
using FenvaVo.Silverlight.Common;
using System.Collections.Specialized;
#endregion

namespace FenvaVo.Silverlight.Gauges
{
    /// <summary>
    /// Circular gauge logic behind DORVANEXCircularGauge: builds the dial outline from the scales, owns
    /// the centre cap and forwards pointer changes to the control.
    /// </summary>
    class CircularGaugeImpl : GaugeImpl
    {
        /// <summary>
        /// Public so DORVANEXCircularGauge.Scales can return this same instance; any add or remove goes
        /// through _scales_CollectionChanged.
        /// </summary>
        public ObservableCollection<CircularScale> _scales;




        
        /// <summary>
        /// Cap drawn at the centre: a rectangle whose corner radii are half its side, so it renders
        /// as a circle, and whose width is read back as the cap size.
        /// </summary>
        protected Rectangle _rectCap;
        /// <summary>
        /// When true, RebuildShape tries the tick-area outline instead of the full circle.
        /// </summary>
        protected bool _shapeByTicksArea;

        /// <summary>
        /// Owning control; OnPointerValueChanged forwards to it and does nothing when it is null.
        /// </summary>
        internal DORVANEXCircularGauge _control;

        #region Construction

        public CircularGaugeImpl( DORVANEXCircularGauge control )
        {
            _control = control;

            _scales = new ObservableCollection<CircularScale>();
            _scales.CollectionChanged += new NotifyCollectionChangedEventHandler(_scales_CollectionChanged);




            // The flag is cleared before SetCapSize, so the initial size of 25 only sizes the cap
            // and does not run RebuildShape.
            _shapeByTicksArea = false;

            _rectCap = new Rectangle();
            SetCapSize( 25 );
        }

        #endregion

        /// <summary>
        /// Tells whether the tick-area outline may be used. No scale may be closed, and the span
        /// between the smallest and largest AngleFrom/AngleTo over all non-null scales must lie
        /// strictly between 20 and 300 degrees. For example, scales at 225 and -45 give a span of
        /// 270, which is allowed.
        /// </summary>
        internal bool IsShapeAllowed()
        {
            if( HasClosedScale() )   // not allways has it effect, so we have no right to apply this shape in this condition
                return false;

            // With no non-null scales these stay at their extremes, the difference below overflows
            // to infinity, and the method returns false.
            double fMaxTickAngle = double.MinValue;
            double fMinTickAngle = double.MaxValue;

            for (int i = 0; i < _scales.Count; ++i)
            {
                CircularScale CS = _scales[i];
                if (CS != null)
                {
                    fMaxTickAngle = Math.Max(fMaxTickAngle, Math.Max(CS.AngleFrom, CS.AngleTo));
                    fMinTickAngle = Math.Min(fMinTickAngle, Math.Min(CS.AngleFrom, CS.AngleTo));
                }
            }

            // We can't apply this shape for very narrow and dense gauges (when a difference between minimal and maximal angle < 20 degrees)
            // or for very wide differences ( > 300 degrees)
            double fScaleSize = Math.Abs(fMaxTickAngle - fMinTickAngle);
            return (fScaleSize > 20) && (fScaleSize < 300);
        }
        #region Shape related

        public override void RebuildShape()
        {
            // When the frame uses up the whole radius the previous figures are left in place. For
            // a 20x20 control with frame 6 the radius is 10 - 6 = 4, so nothing is rebuilt.
            if (_frameSize >= GetRadius())	// Degenerated figure
                return;

            Point center = GetCenter();
            double radius = GetRadius();

            if (((PathGeometry)_shape.Data).Figures == null)	// We rewrite it, but it can be useful to save previous figures. Keep it in mind!!!
                ((PathGeometry)_shape.Data).Figures = new PathFigureCollection();
            else
                ((PathGeometry)_shape.Data).Figures.Clear();

            PathFigure pathFigure = new PathFigure();
            if (_shapeByTicksArea && IsShapeAllowed())
            {
                double fMaxTickAngle = double.MinValue;
                double fMinTickAngle = double.MaxValue;

                for (int i = 0; i < _scales.Count; ++i)
                {
                    CircularScale CS = _scales[i];
                    if (CS != null)
                    {
                        fMaxTickAngle = Math.Max(fMaxTickAngle, Math.Max(CS.AngleFrom, CS.AngleTo));
                        fMinTickAngle = Math.Min(fMinTickAngle, Math.Min(CS.AngleFrom, CS.AngleTo));
                    }
                }


                // Half the cap footprint plus half the frame, turned into the angle it spans on
                // the rim (arc length over radius). With cap 25, frame 6 and radius 100 this is
                // 25*2/3 + 3 = 19.67, about 11.3 degrees.
                double fCapHalfSize = GetCapSize() * 2.0 / 3.0 + GetFrameSize() / 2.0;
                double fCapHalfSizeAngle = MathUtils.dorvanex_rad2deg(fCapHalfSize / radius);

                // fScaleWithClosureMaxCoord holds the smaller and fScaleWithClosureMinCoord the
                // larger of the two extreme scale angles.
                double fScaleWithClosureMaxCoord = Math.Min(fMaxTickAngle, fMinTickAngle);
                double fScaleWithClosureMinCoord = Math.Max(fMaxTickAngle, fMinTickAngle);

                // Both ends of the outline are pushed out by the cap half-angle, so -45..225
                // becomes about -56.3..236.3.
                double fMinCoordAngle = fScaleWithClosureMaxCoord - fCapHalfSizeAngle;
                double fMaxCoordAngle = fScaleWithClosureMinCoord + fCapHalfSizeAngle;

                double fCoordAngle1 = MathUtils.dorvanex_deg2rad(fMinCoordAngle);
                double fCoordAngle2 = MathUtils.dorvanex_deg2rad(fMaxCoordAngle);

                double x1 = Math.Cos(fCoordAngle1);
                double y1 = Math.Sin(fCoordAngle1);
                double x2 = Math.Cos(fCoordAngle2);
                double y2 = Math.Sin(fCoordAngle2);

                // Cap draw support points

                double fCoordHoldCapPoint = MathUtils.dorvanex_deg2rad(fScaleWithClosureMinCoord + fScaleWithClosureMaxCoord) / 2.0;
                // The cap anchor lies on the bisector of the span, on the side opposite the
                // scales, at distance fCapHalfSize / sin(half span). For -45..225 the bisector is
                // 90 degrees and sin(135) = 0.707, so pCap sits about 1.41 x 19.67 = 27.8 below
                // the centre.
                double fCoordHoldCapScale = 1.0 / Math.Sin(MathUtils.dorvanex_deg2rad(fScaleWithClosureMinCoord) - fCoordHoldCapPoint);
                double xc1 = Math.Cos(fCoordHoldCapPoint) * fCoordHoldCapScale;
                double yc1 = Math.Sin(fCoordHoldCapPoint) * fCoordHoldCapScale;

                Point pCap = new Point(center.X - xc1 * fCapHalfSize,
                    center.Y + yc1 * fCapHalfSize);

                // Build shape

                double fCoordAngleDiff = Math.Abs(fMaxCoordAngle - fMinCoordAngle);
                // Spans over 175 degrees need the large-arc flag; the widened 292.5 in the example
                // does.
                bool bLargeArc = (fCoordAngleDiff > 175);

                pathFigure.StartPoint = new Point(center.X + x1 * radius, center.Y - y1 * radius);

                ArcSegment arcSegment = new ArcSegment();
                arcSegment.Point = new Point(center.X + x2 * radius, center.Y - y2 * radius);
                arcSegment.Size = new Size(radius, radius);
                arcSegment.IsLargeArc = bLargeArc;
                // With a non-negative cap half-angle, fMinCoordAngle is below fMaxCoordAngle, so
                // the Counterclockwise branch applies and the arc runs from the lower angle up
                // through the scales.
                arcSegment.SweepDirection = (fMinCoordAngle > fMaxCoordAngle) ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
                pathFigure.Segments.Add(arcSegment);

                // Only a widened span under 270 degrees is closed through the cap: a line in to
                // the cap circle at the end angle, then a small arc to it at the start angle.
                // Wider spans are closed by the straight chord that IsClosed adds.
                if (Math.Abs(fMaxCoordAngle - fMinCoordAngle) < 270)
                {
                    double fCapSize = GetCapSize();
                    Point p3 = new Point(pCap.X + x2 * fCapSize, pCap.Y - y2 * fCapSize); // point near (0)
                    Point p4 = new Point(pCap.X + x1 * fCapSize, pCap.Y - y1 * fCapSize); // last point

                    LineSegment lineSegment = new LineSegment();
                    lineSegment.Point = p3;
                    pathFigure.Segments.Add(lineSegment);

                    ArcSegment arcSegment2 = new ArcSegment();
                    arcSegment2.Point = p4;
                    arcSegment2.Size = new Size(1.25 * fCapSize, 1.25 * fCapSize);
                    arcSegment2.IsLargeArc = false;
                    arcSegment2.SweepDirection = (fMinCoordAngle > fMaxCoordAngle) ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
                    pathFigure.Segments.Add(arcSegment2);
                }
            }
            else
            {
                // An arc cannot end on its own start point, so the full dial ends one unit left of
                // the top and IsClosed bridges the gap.
                pathFigure.StartPoint = new Point(center.X, center.Y - radius);

                ArcSegment arcSegment = new ArcSegment();
                arcSegment.Point = new Point(center.X - 1, center.Y - radius);
                arcSegment.Size = new Size(radius, radius);
                arcSegment.IsLargeArc = true;
                arcSegment.SweepDirection = SweepDirection.Clockwise;
                pathFigure.Segments.Add(arcSegment);
            }

            pathFigure.IsClosed = true;
            ((PathGeometry)_shape.Data).Figures.Add(pathFigure);

            // Re-syncs the fill transform with the outline just built.
            AdjustFillBrush();
        }

        /// <summary>
        /// True as soon as any scale has Closed set.
        /// </summary>
        public bool HasClosedScale()
        {
            for (int i = 0; i < _scales.Count; ++i)
                if (_scales[i].Closed)
                    return true;
            return false;
        }

        /// <summary>
        /// Resets the fill transform. Then, only for an allowed tick-area outline, it scales the
        /// fill by 2 about the control centre. For a 200x200 size a point p maps to 2p - 100, so
        /// (100,100) stays put and (50,50) moves to (0,0).
        /// </summary>
        protected void AdjustFillBrush()
        {
            if (_shape == null || _shape.Fill == null)
                return;			// non-consistent state, see RebuildShape

            _shape.Fill.Transform = null;	// fully clear transform (default code)

            if (!_shapeByTicksArea || !IsShapeAllowed())
                return;

            MatrixTransform matrixTransform = new MatrixTransform();
            Matrix matrix = new Matrix(2, 0, 0, 2, /*dx*/-_size.Width / 2, /*dy*/-_size.Height / 2);


            matrixTransform.Matrix = matrix;
            _shape.Fill.Transform = matrixTransform;
        }

        #endregion

        public bool IsShapeByTicksArea()
        {
            return _shapeByTicksArea;
        }

        /// <summary>
        /// Setting the flag always rebuilds the outline, which also refreshes the fill transform.
        /// </summary>
        public void SetShapeByTicksArea(bool bSet)
        {
            _shapeByTicksArea = bSet;
            RebuildShape();
        }

        #region Common settings

        public Point GetCenter()
        {
            return _center;
        }

        public double GetRadius()
        {
            // Radius inside the frame, taken from the shorter side: 200x150 with frame 6 gives 75
            // - 6 = 69.
            return Math.Min(_size.Width, _size.Height) / 2 - _frameSize;
        }


        public double GetCapSize()
        {
            return _rectCap.Width;
        }

        public void SetCapSize(double capSize)
        {
            _rectCap.Width = capSize;
            _rectCap.Height = capSize;

            _rectCap.RadiusX = capSize / 2.0;
            _rectCap.RadiusY = capSize / 2.0;

            // Only the tick-area outline depends on the cap size, so the full circle is not
            // rebuilt.
            if (_shapeByTicksArea)
                RebuildShape();
        }

        #endregion

        #region UI rebuilding

        public override void RebuildUIElements()
        {
            // Nothing is drawn until the control has handed over its grid's children.
            if (_uiElements == null)
                return;

            // Base elements go in first; the cap added next comes later in the children and is
            // drawn over them.
            base.RebuildUIElements();

            // Draw Cap
            _uiElements.Add(_rectCap);

            App.Finalize(_uiElements);
        }

        #endregion

        public override void RebuildColors()
        {
            base.RebuildColors();

            if (_rectCap != null)
            {
                _rectCap.Fill = GetColor(ColorField.Cap);
                _rectCap.Stroke = GetColor(ColorField.CapOutline);
            }

            // Runs after the colours are applied, so the transform is set on the fill the shape
            // holds at that point.
            AdjustFillBrush();
        }


        public void OnPointerValueChanged(Pointer pointer)
        {
            if (_control != null)
                _control.OnPointerValueChanged(pointer);
        }

        protected override int GetScaleCount()
        {
            // Returns 0 when the collection is null.
            if (_scales != null)
                return _scales.Count;
            return 0;
        }

        protected override Scale GetScale(int i)
        {
            return _scales[i];
        }

        protected override bool IsCircular()
        {
            return true;
        }
    }
}
