/*
 * Lays out and draws a straight gauge scale and the rectangular gauge body that holds it.
 * LinearScale maps values to points along a rectangle from GetRect, horizontal or vertical
 * according to the impl's _isVertical flag. It uses that mapping to build tick marks, text labels,
 * colored range shapes and pointer positions, and runs it in reverse for hit testing. Its methods
 * first fetch the LinearGaugeImpl through GetImpl and do nothing, or return a sentinel, when the
 * scale is not attached to one. LinearGaugeImpl owns the scale collection and the host control,
 * draws the outer rectangle, positions its fill brush and forwards pointer value changes to the
 * control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

using FenvaVo.Silverlight.Common;

namespace FenvaVo.Silverlight.Gauges
{
    public class LinearScale : Scale
    {
        /// <summary>
        /// When set on any scale of the gauge, GetRect of every scale reserves extra room. On this
        /// scale it also narrows range shapes to the major tick size and adds arc ends.
        /// </summary>
        protected bool _ThermometerStyle;
        protected double _marginStart;
        protected double _marginFinish;

        public LinearScale() : base()
        {
        }

        /// <summary>
        /// Computes the band along which values are laid out. Frame size and OffsetFromFrame move
        /// it inward across the scale. Half the largest label moves it inward along the scale, and
        /// the margins and thermometer reserve shorten it further. Example, horizontal 200x100
        /// gauge, frame 5, offset 10, max label 20x12, no margins or thermometer: left 16, top 15,
        /// width 200-32-10 = 158, height 100-30 = 70.
        /// </summary>
        internal Rect GetRect()
        {
            LinearGaugeImpl impl = GetImpl();
            if (impl == null) return new Rect();

            double left = 0, top = 0;
            double ofs = 0;

            // The thermometer reserve is the largest among all scales of the gauge, so every scale
            // is shortened by the same amount.
            foreach (LinearScale scale in impl._scales)
            {
                if (scale._ThermometerStyle)
                    ofs = Math.Max(ofs, 2 * scale.MajorTickMarkSize);
            }

            double widthOfs = 0, heightOfs = 0;
            double widthOfs2 = 0, heightOfs2 = 0;

            // Vertical scales put the thermometer reserve below the rectangle, at the end where
            // ValueFrom lies. Horizontal ones put it on the left, also the ValueFrom end.
            if (impl._isVertical)
            {
                left = OffsetFromFrame + impl.GetFrameSize();
                top = _sizeMaxLabel.Height / 2 + impl.GetFrameSize() + 1;
                heightOfs = ofs + _marginFinish;
                heightOfs2 = _sizeMaxLabel.Height / 2 + _marginStart;
            }
            else
            {
                left = _sizeMaxLabel.Width / 2 + impl.GetFrameSize() + 1;
                top = OffsetFromFrame + impl.GetFrameSize();
                widthOfs2 = ofs + _marginStart;
                widthOfs = _sizeMaxLabel.Width / 2 + _marginFinish;
            }

            // Width and height never fall below 1, which keeps the division in HitTestValue away
            // from zero.
            return new Rect(left + widthOfs2,
                            top + heightOfs2,
                            Math.Max(1, impl.GetSize().Width - 2 * left - widthOfs2 - widthOfs),
                            Math.Max(1, impl.GetSize().Height - 2 * top - heightOfs - heightOfs2));
        }

        /// <summary>
        /// Reverses ValueToPoint by scaling the distance from the rectangle's value start (bottom
        /// edge when vertical, left edge otherwise) to the value span. It returns double.MinValue
        /// without an impl or, when bInsideGauge is set, for a point outside the rectangle.
        /// Example: rect Left 16, width 158, values 0..100, point X 95 gives 0 + 79*100/158 = 50.
        /// </summary>
        public override double HitTestValue(Point pt, bool bInsideGauge = true)
        {
            LinearGaugeImpl impl = GetImpl();
            if (impl == null)
                return double.MinValue;

            Rect rect = GetRect();
            if (bInsideGauge && !rect.dorvanex_pt_in_rect(pt))
                return double.MinValue;

            double dblResult = 0;

            if (impl._isVertical)
            {
                double dblHeight = rect.Height;
                dblResult = ValueFrom + (rect.Bottom - pt.Y) * (ValueTo - ValueFrom) / dblHeight;
            }
            else
            {
                double dblWidth = rect.Width;
                dblResult = ValueFrom + (pt.X - rect.Left) * (ValueTo - ValueFrom) / dblWidth;
            }

            // dorvanex_clamp gets the lower and upper ends, so a reversed scale (ValueFrom >
            // ValueTo) is handled the same way.
            dblResult = dblResult.dorvanex_clamp(Math.Min(ValueFrom, ValueTo), Math.Max(ValueFrom, ValueTo));
            return dblResult;
        }

        internal override bool IsPointInside(Point pt)
        {
            return true;
        }

        /// <summary>
        /// Fills shape with a closed outline from the start value to the finish value, shifted
        /// across the scale by the offset, with separate widths at each end. With bWholeScale, the
        /// offset is reduced by this scale's OffsetFromFrame and the thermometer narrowing and arcs
        /// are skipped. Otherwise the offset is reduced by the frame size minus 1. Returns false
        /// without an impl or when an end cannot be mapped.
        /// </summary>
        internal override bool CreateRangeShape(PathFigure shape,
            double dblStartValueIn, double dblFinishValueIn,
            double dblStartWidth, double dblFinishWidth,
            double dblOffsetFromFrame, bool bWholeScale)
        {
            LinearGaugeImpl impl = GetImpl();
            if (impl == null)
                return false;

            // Both ends go through dorvanex_clamp against the scale ends before mapping, since
            // ValueToPoint returns (-1, -1) for any value outside them.
            double dblStartValue = dblStartValueIn.dorvanex_clamp(Math.Min(ValueFrom, ValueTo), Math.Max(ValueFrom, ValueTo));
            double dblFinishValue = dblFinishValueIn.dorvanex_clamp(Math.Min(ValueFrom, ValueTo), Math.Max(ValueFrom, ValueTo));

            if (bWholeScale)
            {
                dblOffsetFromFrame -= OffsetFromFrame;
            }
            else
            {
                dblOffsetFromFrame -= impl.GetFrameSize() - 1;
            }

            Point ptStart = ValueToPoint(dblStartValue);
            // (-1, -1) is ValueToPoint's result for no impl, a value outside the scale or a
            // zero-length scale.
            if (ptStart.X == -1 && ptStart.Y == -1)
                return false;

            Point ptFinish = ValueToPoint(dblFinishValue);
            if (ptFinish.X == -1 && ptFinish.Y == -1)
                return false;

            // Zero widths at both ends mean a band as wide as a major tick mark.
            if (dblStartWidth == 0 && dblFinishWidth == 0)
            {
                dblStartWidth = MajorTickMarkSize;
                dblFinishWidth = dblStartWidth;
            }

            // In thermometer style each end is capped at MajorTickMarkSize. Example: widths 12 and
            // 4 with major size 8 become 8 and 4.
            if (_ThermometerStyle && !bWholeScale)
            {
                dblStartWidth = Math.Min(dblStartWidth, MajorTickMarkSize);
                dblFinishWidth = Math.Min(dblFinishWidth, MajorTickMarkSize);
            }

            // Vertical outline: up the scale line from start to finish, across by the finish
            // width, back to start plus the start width, then closed. Every point is shifted right
            // by the offset.
            if (impl._isVertical)
            {
                shape.StartPoint = new Point(ptStart.X + dblOffsetFromFrame, ptStart.Y);

                LineSegment line1 = new LineSegment();
                line1.Point = new Point(ptFinish.X + dblOffsetFromFrame, ptFinish.Y);
                shape.Segments.Add(line1);

                Point ptFinish1 = new Point(ptFinish.X + dblOffsetFromFrame + dblFinishWidth, ptFinish.Y);

                // At the ValueTo end, a vertical thermometer band is capped by a semicircle whose
                // radius is half the finish width, instead of a straight line.
                if (_ThermometerStyle && dblFinishValue == ValueTo && !bWholeScale)
                {
                    double dbl1 = dblFinishWidth / 2.0;
                    ArcSegment arc = new ArcSegment();
                    arc.Point = ptFinish1;
                    arc.IsLargeArc = false;
                    arc.Size = new Size(dbl1, dbl1);
                    arc.SweepDirection = SweepDirection.Clockwise;
                    shape.Segments.Add(arc);
                }
                else
                {
                    LineSegment line3 = new LineSegment();
                    line3.Point = ptFinish1;
                    shape.Segments.Add(line3);
                }

                LineSegment line4 = new LineSegment();
                line4.Point = new Point(ptStart.X + dblOffsetFromFrame + dblStartWidth, ptStart.Y);
                shape.Segments.Add(line4);
            }
            else
            {
                // Horizontal outline: the same four corners, with the offset and widths applied
                // along Y.
                shape.StartPoint = new Point(ptStart.X, ptStart.Y + dblOffsetFromFrame);

                LineSegment line1 = new LineSegment();
                line1.Point = new Point(ptFinish.X, ptFinish.Y + dblOffsetFromFrame);
                shape.Segments.Add(line1);

                LineSegment line2 = new LineSegment();
                line2.Point = new Point(ptFinish.X, ptFinish.Y + dblOffsetFromFrame + dblFinishWidth);
                shape.Segments.Add(line2);

                LineSegment line4 = new LineSegment();
                line4.Point = new Point(ptStart.X, ptStart.Y + dblOffsetFromFrame + dblStartWidth);
                shape.Segments.Add(line4);
            }

            // At the ValueFrom end, a thermometer band closes with a large clockwise arc back to
            // the start point. The arc's radius is 1.25 times the start width, so it bulges wider
            // than the band. Example: width 8 gives radius 10 over a chord of 8.
            if (_ThermometerStyle && dblStartValue == ValueFrom && !bWholeScale)
            {
                double dbl1 = dblStartWidth * 1.25;
                ArcSegment arc = new ArcSegment();
                arc.Point = shape.StartPoint;
                arc.IsLargeArc = true;
                arc.Size = new Size(dbl1, dbl1);
                arc.SweepDirection = SweepDirection.Clockwise;
                shape.Segments.Add(arc);
            }

            shape.IsClosed = true;
            return true;
        }

        /// <summary>
        /// Builds the pointer shape at the ValueFrom position, then lets MovePointer translate it
        /// to the current value. Symbol size is the largest of the major tick size, twice the minor
        /// tick size, and 4. When Length is positive, that size is scaled by Length as a
        /// percentage. Example: major 10, minor 3, Length 50 gives max(10, 6, 4) = 10, then 5.
        /// </summary>
        internal override void ReposPointer(Pointer pointer)
        {
            LinearGaugeImpl impl = GetImpl();
            if (impl == null) return;

            double dblSymbolSize = Math.Max(MajorTickMarkSize, 2 * MinorTickMarkSize);
            dblSymbolSize = Math.Max(dblSymbolSize, 4);

            if (pointer.Length > 0)
            {
                dblSymbolSize *= pointer.Length / 100;
            }

            Point ptPos = ValueToPoint(ValueFrom);
            double dblRotation = (impl._isVertical ? 0 : -Math.PI / 2);
            pointer.CreateShape(ptPos, pointer.Width, dblSymbolSize, dblRotation);

            MovePointer(pointer);
        }

        /// <summary>
        /// Moves the pointer by a TranslateTransform equal to the distance from the ValueFrom point
        /// to the value's point, matching the position where ReposPointer built the shape. The main
        /// polygon and the shadow get the same offset. A null polygon ends the loop, so a null main
        /// polygon also skips the shadow.
        /// </summary>
        internal override void MovePointer(Pointer pointer, bool useAnimation = false)
        {
            LinearGaugeImpl impl = GetImpl();
            if (impl == null) return;

            Point startPos = ValueToPoint(ValueFrom);
            Point endPos = ValueToPoint(pointer.Value);

            for (int index = 0; index < 2; index++)
            {
                Polygon polygon1 = (index == 0 ? pointer._geometry : pointer._geometryShadow);
                if(polygon1 == null)
                    break;

                TranslateTransform oldTranform = polygon1.RenderTransform as TranslateTransform;
                // A new transform replaces the old one when none exists yet, when animation is not
                // requested, or when the pointer's style is NoAnimation. Otherwise the existing
                // transform is animated from its current offset to the new one.
                if (oldTranform == null || !useAnimation || pointer.AnimationStyle == AnimationStyle.NoAnimation)
                {
                    TranslateTransform transform = new TranslateTransform();

                    if (impl._isVertical)
                    {
                        transform.Y = endPos.Y - startPos.Y;
                    }
                    else
                    {
                        transform.X = endPos.X - startPos.X;
                    }

                    polygon1.RenderTransform = transform;
                }
                else if (impl._isVertical)
                {
                    pointer.ShowAnimation(oldTranform.Y, endPos.Y - startPos.Y,
                        oldTranform, TranslateTransform.YProperty);
                }
                else
                {
                    pointer.ShowAnimation(oldTranform.X, endPos.X - startPos.X,
                        oldTranform, TranslateTransform.XProperty);
                }
            }

            // The control is notified in every case, including when an animation has only been
            // started.
            impl.OnPointerValueChanged(pointer);
        }

        /// <summary>
        /// Appends tick marks and labels from ValueFrom to ValueTo in steps of StepValue, in either
        /// direction. Tick paths go into the gauge's element list, and each path, label and value
        /// is recorded in the scale's major, minor and label lists. CalcTextLabelMaxSize runs
        /// first, so _sizeMaxLabel is current for GetRect and ValueToPoint.
        /// </summary>
        internal override void RebuildTickMarksAndLabels(int iTextLabelIndex)
        {
            LinearGaugeImpl impl = GetImpl();
            if (impl == null) return;

            CalcTextLabelMaxSize(impl._control);

            int nCount = 0;
            // The step takes the sign of the scale direction so that the loop condition works for
            // reversed scales.
            double step = ValueTo > ValueFrom ? StepValue : -StepValue;
            double dblRotation = (impl._isVertical ? 0 : Math.PI / 2);

            for (double val = ValueFrom;
                (step > 0 && val <= ValueTo) || (step < 0 && val >= ValueTo);
                val += step)
            {
                // val is passed by reference, so whatever AdjustDouble changes also carries into
                // the next val += step.
                MathUtils.AdjustDouble(ref val, 4);
                // True only for the last tick of an increasing scale; on a decreasing scale it
                // stays false.
                bool bShowText = ValueTo > ValueFrom && val + step > ValueTo;

                bool bMajor = false;
                // Every MajorTickMarkStep-th tick, after dorvanex_round, is major; with step 5
                // that is ticks 0, 5, 10 and so on. The first tick, and the last one flagged by
                // bShowText, are made major as well.
                if (MajorTickMarkStep != 0)
                {
                    bMajor = (nCount % MajorTickMarkStep.dorvanex_round() == 0);
                }

                if (bMajor == false && (nCount == 0 || bShowText))
                {
                    bMajor = true;
                }

                double dblTickMarkSize = bMajor ? MajorTickMarkSize : MinorTickMarkSize;
                // A zero tick size hides the mark, but a major tick can still get its label.
                bool bHideTickMark = dblTickMarkSize == 0;

                Point ptTick = ValueToPoint(val);

                if (ptTick.X != -1 || ptTick.Y != -1)
                {
                    Point ptTick1 = new Point(ptTick.X, ptTick.Y);

                    // With DrawTextBeforeTicks, the tick base moves outward by the larger tick
                    // size and the mark is drawn back toward the scale, so major and minor marks
                    // end on the same line. Otherwise each mark extends outward from the scale
                    // line by its own size.
                    if (DrawTextBeforeTicks)
                    {
                        if (impl._isVertical)
                        {
                            ptTick.X += Math.Max(MajorTickMarkSize, MinorTickMarkSize);
                            ptTick1.X = ptTick.X - dblTickMarkSize;
                        }
                        else
                        {
                            ptTick.Y += Math.Max(MajorTickMarkSize, MinorTickMarkSize);
                            ptTick1.Y = ptTick.Y - dblTickMarkSize;
                        }
                    }
                    else
                    {
                        if (impl._isVertical)
                        {
                            ptTick1.X += dblTickMarkSize;
                        }
                        else
                        {
                            ptTick1.Y += dblTickMarkSize;
                        }
                    }

                    if (!bHideTickMark)
                    {
                        PathFigure tickMark = new PathFigure();
                        BuildTickMark(tickMark, bMajor ? _majorTickMarkStyle : _minorTickMarkStyle, ptTick, ptTick1, dblRotation, dblTickMarkSize, bMajor);

                        Path tickMarkPath = new Path();
                        tickMarkPath.Data = new PathGeometry();
                        ((PathGeometry)tickMarkPath.Data).Figures.Add(tickMark);

                        if (bMajor)
                        {
                            _arTickMarksMajor.Add(tickMarkPath);
                            _arTickMarksMajorValues.Add(val);
                        }
                        else
                        {
                            _arTickMarksMinor.Add(tickMarkPath);
                            _arTickMarksMinorValues.Add(val);
                        }

                        // Tick paths are added to the gauge's shared element list through _impl.
                        _impl._uiElements.Add(tickMarkPath);
                    }

                    if (bMajor && DrawTextLabels == true)
                    {
                        TextBlock tb = new TextBlock();
                        tb.FontSize = impl._control.FontSize;
                        tb.FontFamily = impl._control.FontFamily;
                        tb.FontWeight = impl._control.FontWeight;
                        tb.Text = GetTextLabel(val);
                        tb.HorizontalAlignment = HorizontalAlignment.Left;
                        tb.VerticalAlignment = VerticalAlignment.Top;
                        tb.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

						// With no major tick marks, labels are pushed out by _maxRangeSize
						// instead.
						double dblOfs = 0;
						if (MajorTickMarkSize == 0)
						{
							dblOfs = _maxRangeSize;
						}

						double dblLeft = ptTick1.X;
                        double dblTop = ptTick1.Y;

                        // Vertical labels sit 4 units to one side of ptTick1 and are centred on it
                        // vertically. Horizontal labels are centred on the tick and, when drawn
                        // before ticks, are lifted by the tallest label's height.
                        if (impl._isVertical)
                        {
							dblLeft += dblOfs;
							if (DrawTextBeforeTicks)
							{
								dblLeft -= tb.DesiredSize.Width + 4;
							}
							else
							{
								dblLeft += 4;
							}

                            dblTop -= tb.DesiredSize.Height / 2 + 1;
                        }
                        else
                        {
                            dblLeft -= tb.DesiredSize.Width / 2;
							dblTop += dblOfs;

							if (DrawTextBeforeTicks)
							{
								dblTop -= _sizeMaxLabel.Height;
							}
						}                       

                        tb.Margin = new Thickness(dblLeft, dblTop, 0, 0);

                        // A label brush set on the scale takes precedence over the gauge's Text
                        // colour.
                        tb.Foreground = _text == null ? _impl.GetColor(ColorField.Text) : _text;

                        // With _dontAddLabels, labels are still created and recorded but are not
                        // placed in the element list. A non-negative iTextLabelIndex inserts each
                        // label after the ones already in _textLabels, so they keep their order
                        // from that index.
                        if (!_dontAddLabels)
                        {
                            if (iTextLabelIndex >= 0)
                                _impl._uiElements.Insert(iTextLabelIndex + _textLabels.Count, tb);
                            else
                                _impl._uiElements.Add(tb);
                        }

                        _textLabels.Add(tb);
                        _textValues.Add(val);
                    }
                }

                nCount++;
            }
        }

        /// <summary>
        /// Maps a value to its point on the scale line: the left edge when vertical, the top edge
        /// when horizontal, moved along the scale by the value's share of the span. Example:
        /// horizontal rect Left 16, width 158, values 0..100, value 50 gives X = 16 + 79 = 95. With
        /// ValueFrom 100 and ValueTo 0, value 25 lies 158*75/100 = 118.5 from the left.
        /// </summary>
        internal Point ValueToPoint(double dblValue)
        {
            Point ptResult = new Point(-1, -1);

            LinearGaugeImpl impl = GetImpl();
            if (impl == null)
                return ptResult;

            double dblFrom = Math.Min(ValueFrom, ValueTo);
            double dblTo = Math.Max(ValueFrom, ValueTo);

            if (dblValue < dblFrom || dblValue > dblTo)
                return ptResult;

            if (ValueTo == ValueFrom)
                return ptResult;

            Rect rect = GetRect();

            double dblSize = impl._isVertical ? rect.Height : rect.Width;
            // Absolute values make the distance always run from ValueFrom, whichever end is
            // larger.
            double dblPos = dblSize * Math.Abs(dblValue - ValueFrom) / Math.Abs(ValueTo - ValueFrom);

            ptResult.X = impl._isVertical ? rect.Left : rect.Left + dblPos;
            ptResult.Y = impl._isVertical ? rect.Bottom - dblPos : rect.Top;

            // Labels drawn before ticks take the first strip of the rectangle, so the scale line
            // moves past the widest (vertical) or tallest (horizontal) label.
            if (DrawTextBeforeTicks)
            {
                if (impl._isVertical)
                {
                    ptResult.X += _sizeMaxLabel.Width;
                }
                else
                {
                    ptResult.Y += _sizeMaxLabel.Height;
                }
            }

            return ptResult;
        }

        /// <summary>
        /// Null when the scale has no impl or its impl is not a LinearGaugeImpl.
        /// </summary>
        internal LinearGaugeImpl GetImpl()
        {
            if (_impl == null) return null;
            LinearGaugeImpl impl = _impl as LinearGaugeImpl;
            return impl;
        }

        /// <summary>
        /// Changing this calls AdjustLayout, since GetRect of every scale in the gauge reads this
        /// flag.
        /// </summary>
        public bool ThermometerStyle
        {
            get { return _ThermometerStyle; }
            set
            {
                _ThermometerStyle = value;
                AdjustLayout();
            }
        }

        public double MarginStart
        {
            get { return _marginStart; }
            set
            {
                // Negative margins throw before the field changes.
                if (value < 0)
                    throw new ArgumentOutOfRangeException();

                _marginStart = value;

                AdjustLayout();
            }
        }

        public double MarginFinish
        {
            get { return _marginFinish; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException();

                _marginFinish = value;

                AdjustLayout();
            }
        }

        /// <summary>
        /// A linear scale has no pointer centre, so it returns the origin.
        /// </summary>
        internal override Point GetPointerCenter(Pointer pointer)
        {
            return new Point();
        }
    }

    /// <summary>
    /// Gauge body for linear scales. It serves GetScaleCount and GetScale from _scales and reports
    /// itself as not circular.
    /// </summary>
    internal class LinearGaugeImpl : GaugeImpl
    {
        /// <summary>
        /// Read directly by LinearScale to choose between vertical and horizontal layout.
        /// </summary>
        public bool _isVertical;
        public System.Collections.ObjectModel.ObservableCollection<LinearScale> _scales;
        public DORVANEXLinearGauge _control;

        public LinearGaugeImpl(DORVANEXLinearGauge control)
            : base()
        {
            _control = control;

            _scales = new System.Collections.ObjectModel.ObservableCollection<LinearScale>();
            _scales.CollectionChanged += _scales_CollectionChanged;

            _isVertical = false;
        }

        public override void RebuildShape()
        {
            // A frame of half the width or height or more leaves no room inside, so the outline is
            // left unchanged.
            if (_frameSize >= _size.Width / 2 || _frameSize >= _size.Height / 2)
                return;

            // Existing figures are cleared so that repeated rebuilds do not stack outlines.
            if (((PathGeometry)_shape.Data).Figures == null)
                ((PathGeometry)_shape.Data).Figures = new PathFigureCollection();
            else ((PathGeometry)_shape.Data).Figures.Clear();

            // The outline covers the full 0..size rectangle; the frame is not subtracted here.
            PathFigure shape = new PathFigure();
            shape.StartPoint = new Point(0, 0);

            LineSegment line1 = new LineSegment();
            line1.Point = new Point(_size.Width, 0);
            shape.Segments.Add(line1);

            LineSegment line2 = new LineSegment();
            line2.Point = new Point(_size.Width, _size.Height);
            shape.Segments.Add(line2);

            LineSegment line3 = new LineSegment();
            line3.Point = new Point(0, _size.Height);
            shape.Segments.Add(line3);

            shape.IsClosed = true;

            ((PathGeometry)_shape.Data).Figures.Add(shape);

            // The brush transform depends on _size, so it is refreshed after every reshape.
            AdjustFillBrush();
        }

        public void OnPointerValueChanged(Pointer pointer)
        {
            if (_control != null)
            {
                _control.OnPointerValueChanged(pointer);
            }
        }

        protected override int GetScaleCount()
        {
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
            return false;
        }

        /// <summary>
        /// Scales the fill brush by 2 and offsets it by minus half the gauge size; a 200x100 gauge
        /// gives offsets of -100 and -50. Does nothing without a shape or a fill.
        /// </summary>
        protected void AdjustFillBrush()
        {
            if (_shape == null || _shape.Fill == null)
                return;

            MatrixTransform brushTransform = new MatrixTransform();
            Matrix matr = new Matrix(2, 0, 0, 2, -_size.Width / 2, -_size.Height / 2);
            brushTransform.Matrix = matr;
            _shape.Fill.Transform = brushTransform;
        }

        /// <summary>
        /// The transform lives on the Fill brush, so it is set again after the base recolor.
        /// </summary>
        public override void RebuildColors()
        {
            base.RebuildColors();
            AdjustFillBrush();
        }

        public override void RebuildUIElements()
        {
            // Without an element list there is nothing to rebuild, and App.Finalize is not called.
            if (_uiElements == null)
                return;

            base.RebuildUIElements();

            App.Finalize(_uiElements);
        }
    };
}
