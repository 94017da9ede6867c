/*
 * Computes one chart axis's value range, tick spacing, label sizes and screen position, and builds
 * the line, tick marks, labels, gridlines and interlace bands that draw it. Layout runs in stages
 * that share instance state: CalcDesiredSize measures against an available size,
 * UpdatePlotAreaRect shrinks the plot rectangle so labels and the axis name fit, CalcFinalSize
 * fixes the start and end points from the final rectangle and recomputes range and units, and
 * ArrangeAxisElements then rebuilds every visual. PointFromValue and ValueFromPoint convert
 * between data values and pixels from _startPos, _length and the displayed range, so they give
 * meaningful results only after those stages have run. UpdateUI and ClipUIElements hand the built
 * shapes to a panel, and virtual members let derived axes change the scale, spacing and shapes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using FenvaVo.Silverlight.Common;

namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    /// Default axis implementation bound to one ChartAxis through RelatedAxisControl; most members
    /// dereference that control without a null check, so it must be assigned before CalcFinalSize,
    /// UpdatePlotAreaRect or any arrange call.
    /// </summary>
    internal class BaseAxis
    {
        public BaseAxis()
        {
            _labels = new Collection<AxisLabel>();
            _tickMarks = new Collection<AxisTickMark>();
            _minorGridLines = new Collection<AxisGridLine>();
            _majorGridLines = new Collection<AxisGridLine>();
            _interlaceBands = new Collection<AxisInterlaceBand>();
            // One TextBlock serves as the axis name for the whole lifetime of the axis;
            // CalcNameSize rewrites its text and font on each call, and UpdateUI adds this same
            // instance to the panel.
            _axisName = new TextBlock { VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            _crossValue = 0;
        }

        /// <summary>
        /// Base axes report AxisType.Default; the type only changes when a derived axis overrides
        /// this property.
        /// </summary>
        public virtual AxisType AxisType
        {
            get { return AxisType.Default; }
        }

        /// <summary>
        /// The base getter is always false and the setter discards the value, so the half-unit
        /// shifts in PointFromValue and ArrangeLabels only happen on a derived axis that overrides
        /// this property.
        /// </summary>
        public virtual bool IsDisplayDataBetweenTickMarks
        {
            get { return false; }
            set { }
        }

        protected bool IsVertical()
        {
            return RelatedAxisControl.IsVertical;
        }

        /// <summary>
        /// Measure pass: with no related control it returns availableSize unchanged. Otherwise it
        /// refreshes the pixel length, recomputes the data range, units, label sizes and name size,
        /// and builds the thickness across the axis from the stroke, tick length and label band,
        /// and the extent along it from the length minus two label sizes. The result is stored in
        /// _desiredSize and is later read through MeasuredSize by UpdatePlotAreaRect.
        /// </summary>
        public virtual Size CalcDesiredSize(Size availableSize)
        {
            if (RelatedAxisControl == null)
            {
                return availableSize;
            }

            UpdateAxisLen(availableSize);

            var desiredSize = new Size();

            CalcMinMaxValues();

            // Passing -1 lets GetNumberOfUnitsToDisplay derive the number of intervals from the
            // pixel length instead of forcing a count.
            CalcMajorMinorUnits(-1);
            CalcMaxLabelSize();
            Size nameSize = CalcNameSize();

            double width = 0;
            double height = 0;
            double strokeThickness = RelatedAxisControl.ElementFormat.StrokeThickness;

            if (IsVertical())
            {
                // Labels are staggered over LabelInterlaceCount + 1 columns, so the band is that
                // many label widths wide; _maxLabelSize.Width already includes the label-to-tick
                // spacing for a vertical axis. Example: stroke 1, tick length 5, label width 30,
                // interlace 0 gives 36 before the name is added.
                width = strokeThickness + RelatedAxisControl.MajorTickMarkLen + _maxLabelSize.Width * (RelatedAxisControl.LabelInterlaceCount + 1);
                height = _length - _maxLabelSize.Height * 2;
                // The name's height, not its width, is added because ArrangeAxisName turns a
                // vertical axis name by 270 degrees, so its height becomes horizontal extent.
                width += nameSize.Height + HORZ_AXIS_NAME_OFFSET;
            }
            else
            {
                width = _length - _maxLabelSize.Width * 2;
                height = strokeThickness + RelatedAxisControl.MajorTickMarkLen + _maxLabelSize.Height * (RelatedAxisControl.LabelInterlaceCount + 1);
                height += nameSize.Height;
            }

            // Long labels on a short axis can make the along-axis size negative; clamping keeps
            // the returned Size valid.
            desiredSize.Width = Math.Max(0, width);
            desiredSize.Height = Math.Max(0, height);
            _desiredSize = desiredSize;
            return desiredSize;
        }

        /// <summary>
        /// Arrange pass: after UpdateAxisPos sets the real endpoints and length, the range, units
        /// and label sizes are recomputed so they match the final pixel length rather than the
        /// measured one.
        /// </summary>
        public virtual void CalcFinalSize(Rect rectPlot)
        {
            UpdateAxisPos(rectPlot);
            CalcMinMaxValues();
            CalcMajorMinorUnits(-1);
            CalcMaxLabelSize();
        }

        /// <summary>
        /// Returns rectPlot shrunk so this axis's labels and name fit inside rectDiagram, and
        /// stores rectDiagram for ArrangeAxisName. A hidden axis leaves the rectangle untouched,
        /// and an axis next to a polar or radar axis reserves only room for its name, because its
        /// labels lie inside the circle.
        /// </summary>
        public virtual Rect UpdatePlotAreaRect(Rect rectDiagram, Rect rectPlot)
        {
            _rectDiagram = rectDiagram;

            if (!RelatedAxisControl.Visible)
            {
                return rectPlot;
            }

            if (IsDependentAxisPolar())
            {
                // On a polar layout a vertical axis gives up width on the left for its turned
                // name, and a horizontal axis gives up height at the bottom.
                Size sizeName = CalcNameSize();

                if (IsVertical())
                {
                    rectPlot.X += sizeName.Height;
                    rectPlot.Width = Math.Max(1, rectPlot.Width - (sizeName.Height));
                }
                else
                {
                    rectPlot.Height = Math.Max(1, rectPlot.Height - (sizeName.Height));
                }

                return rectPlot;
            }

            double delta;
            double halfLeftWidth;
            double halfRightWidth;
            double halfHeight;
            if (IsVertical())
            {
                // The plot's left edge must lie at least the measured axis width from the
                // diagram's left. Example: measured width 58 and rectPlot.X 10 give delta 48, so X
                // becomes 58 and the width shrinks by 48.
                Size measureSize = MeasuredSize;
                delta = measureSize.Width - rectPlot.X;
                if (delta > 0)
                {
                    rectPlot.X += delta;
                    rectPlot.Width = Math.Max(0, rectPlot.Width - delta);
                }
                // _rightLabelSize belongs to the label at the highest value, which sits at the top
                // of a vertical axis, so half of its height must fit above the plot; when there is
                // no such label the bottom label's height is used instead.
                if (_rightLabelSize.Height > 0)
                {
                    delta = _rightLabelSize.Height - rectPlot.Y;
                }
                else
                {
                    delta = _leftLabelSize.Height - rectPlot.Y;
                }
                if (delta > 0)
                {
                    rectPlot.Y += delta;
                    rectPlot.Height = Math.Max(0, rectPlot.Height - delta);
                }

                // The lowest label straddles the plot's bottom edge, so the height is reduced
                // until that label's height still fits inside the diagram.
                if (rectPlot.Bottom + _leftLabelSize.Height > rectDiagram.Bottom)
                {
                    delta = rectPlot.Bottom + _leftLabelSize.Height - rectDiagram.Bottom;
                    rectPlot.Height = Math.Max(1, rectPlot.Height - delta);
                }
            }
            else
            {
                halfLeftWidth = 0;
                halfRightWidth = 0;
                // When labels and data both sit between tick marks, the end labels are centred
                // half an interval inward, so only a quarter of their width overhangs the plot
                // ends instead of half.
                if (RelatedAxisControl.IsDisplayLabelsBetweenTickMarks && RelatedAxisControl.IsDisplayDataBetweenTickMarks)
                {
                    halfLeftWidth = (_leftLabelSize.Width) / 4;
                    halfRightWidth = (_rightLabelSize.Width) / 4;
                }
                else
                {
                    halfLeftWidth = (_leftLabelSize.Width) / 2;
                    halfRightWidth = (_rightLabelSize.Width) / 2;
                }
                delta = halfLeftWidth - rectPlot.X;
                if (delta > 0)
                {
                    rectPlot.X += delta;
                    rectPlot.Width = Math.Max(1, rectPlot.Width - delta);
                }
                if (rectPlot.Right + halfRightWidth > rectDiagram.Right)
                {
                    delta = rectPlot.Right + halfRightWidth - rectDiagram.Right;
                    rectPlot.Width = Math.Max(0, rectPlot.Width - delta);
                }
                // The measured height of a horizontal axis (ticks, label rows and name) must fit
                // between the plot bottom and the diagram bottom.
                halfHeight = MeasuredSize.Height;
                if (rectPlot.Bottom + halfHeight > rectDiagram.Bottom)
                {
                    delta = rectPlot.Bottom + halfHeight - rectDiagram.Bottom;
                    rectPlot.Height = Math.Max(0, rectPlot.Height - delta);
                }
            }

            return rectPlot;
        }

        /// <summary>
        /// Converts a data value to a screen coordinate along the axis: Y for a vertical axis,
        /// growing upward from _startPos.Y, or X for a horizontal one, growing rightward. Example:
        /// displayed range 0..100, length 200, start (50, 300) and value 25 give Y 250 on a
        /// vertical axis or X 100 on a horizontal one.
        /// </summary>
        public double PointFromValue(double val, bool forceValueOnTickMark, bool logValue = true)
        {
            double minVal = _minDisplayedValue;
            double maxVal = _maxDisplayedValue;
            // NaN values are drawn at zero instead of producing a NaN coordinate.
            if (double.IsNaN(val))
            {
                val = 0;
            }
            // A log scale cannot take the logarithm of 0, so a displayed minimum of 0 is treated
            // as 1.
            if (minVal == 0 && IsLogScale)
            {
                minVal = 1;
            }
            double valRange = maxVal - minVal;
            // A zero-width range would divide by zero below, so every value maps to the axis
            // start.
            if (valRange == 0)
            {
                return IsVertical() ? _startPos.Y : _startPos.X; //handle this gracefully
            }
            double point = 0;

            // With data between tick marks, a value is moved half a base unit forward so it lands
            // in the middle of its interval; tick marks, gridlines and bands pass
            // forceValueOnTickMark = true to stay on the value itself.
            if (IsDisplayDataBetweenTickMarks && !forceValueOnTickMark)
            {
                val += GetBaseUnitSize() / 2;
            }
            // On a log scale the value, minimum and range are converted to logarithms in base
            // _majorUnit. A non-positive value with logValue true skips the whole conversion and
            // goes through the linear formula, while logValue false means the caller already
            // passes a logarithm, so only the bounds are converted.
            if (IsLogScale)
            {
                if (val > 0 || !logValue)
                {
                    if (logValue)
                    {
                        val = CalcLog(val);
                    }

                    valRange = CalcLog(maxVal) - CalcLog(minVal);
                    minVal = CalcLog(minVal);
                }
            }

            if (IsVertical())
            {
                point = _startPos.Y - ((val - minVal) * _length) / valRange;
            }
            else
            {
                point = _startPos.X + ((val - minVal) * _length) / valRange;
            }

            return point;
        }

        /// <summary>
        /// Linear inverse of PointFromValue that also removes the half-unit data offset. Floor
        /// snaps to the displayed minimum plus a whole number of major units, and any other
        /// RoundType moves to the next such step. Example: minimum 0, unit 20 and raw value 47 give
        /// 40 for Floor and 60 otherwise; an exact 40 with round-up still becomes 60, because one
        /// unit is always added.
        /// </summary>
        public double ValueFromPoint(Point point, RoundType roundType = RoundType.Exact)
        {
            double max_min = _maxDisplayedValue - _minDisplayedValue;

            if (max_min == 0)
            {
                return 0;
            }

            double offset = IsVertical() ? (_startPos.Y - point.Y) : (point.X - _startPos.X);

            double val = GetMinDisplayedValue() + (max_min / _length) * offset;

            // This reads the control's IsDisplayDataBetweenTickMarks, not the overridable property
            // of this class that PointFromValue uses.
            if (RelatedAxisControl.IsDisplayDataBetweenTickMarks)
            {
                val -= GetBaseUnitSize() / 2;
            }

            if (roundType == RoundType.Exact)
            {
                return val;
            }

            if (roundType == RoundType.Floor)
            {

                // The int cast truncates toward zero, so a raw value below the displayed minimum
                // floors up to the minimum rather than down.
                val = GetMinDisplayedValue() + (int)((val - GetMinDisplayedValue()) / _majorUnit) * _majorUnit;
            }
            else //if round up
            {
                val = GetMinDisplayedValue() + ((int)((val - GetMinDisplayedValue()) / _majorUnit) + 1) * _majorUnit;
            }

            return val;
        }

        /// <summary>
        /// Signed distance in pixels from the axis start, positive toward the axis end for both
        /// orientations, because the vertical case is measured upward.
        /// </summary>
        public double GetOffsetFromStart(double position)
        {
            if (!IsVertical())
            {
                return position - _startPos.X;
            }
            else
            {
                return (_startPos.Y - position);
            }
        }
        public void GetAxisStart(ref Point point)
        {
            point.X = _startPos.X;
            point.Y = _startPos.Y;
        }

        /// <summary>
        /// Width of one data slot in value units; the half-unit shifts for data between tick marks
        /// are taken from it, so an axis with wider slots overrides it.
        /// </summary>
        public virtual double GetBaseUnitSize()
        {
            return 1;
        }

        /// <summary>
        /// Pixels per displayed interval, or 0 before any interval count exists. Example: length
        /// 200 and 4 intervals give 50.
        /// </summary>
        public virtual double GetUnitSize()
        {
            if (_displayedLines == 0)
            {
                return 0;
            }
            return _length / _displayedLines;
        }

        public AxisCrossValuePosition CrossValueType
        {
            get { return _crossValuePos; }
            set { _crossValuePos = value; }
        }

        public double CrossValue
        {
            get { return _crossValue; }
            set { _crossValue = value; }
        }

        /// <summary>
        /// Last result of CalcDesiredSize; it stays at its default until that method has run.
        /// </summary>
        public Size MeasuredSize
        {
            get { return _desiredSize; }
        }

        /// <summary>
        /// The length comes from the distance between the endpoints; before UpdateAxisPos has set
        /// them both endpoints are equal, so the available width or height is used instead.
        /// </summary>
        protected void UpdateAxisLen(Size availableSize)
        {
            if (_relatedAxis.IsVertical)
            {
                _length = Math.Abs(_startPos.Y - _endPos.Y);
            }
            else
            {
                _length = Math.Abs(_startPos.X - _endPos.X);
            }

            if (_length == 0)
            {
                if (_relatedAxis.IsVertical)
                {
                    _length = availableSize.Height;
                }
                else
                {
                    _length = availableSize.Width;
                }
            }
        }

        /// <summary>
        /// Places the axis endpoints. Next to a polar or radar axis the axis starts at the
        /// rectangle centre and runs one radius up (vertical) or right (horizontal); otherwise a
        /// vertical axis runs up the left edge and a horizontal one along the bottom edge. Example:
        /// rect (10, 20, 200, 100) on polar gives centre (110, 70), radius 50, and a vertical end
        /// at Y 20.
        /// </summary>
        protected virtual void UpdateAxisPos(Rect rectFinal)
        {
            bool bIsPolar = IsDependentAxisPolar();
            Point center = new Point(rectFinal.Left + rectFinal.Width / 2, rectFinal.Top + rectFinal.Height / 2);
            double radius = Math.Min(rectFinal.Width, rectFinal.Height) / 2;

            if (_relatedAxis.IsVertical)
            {
                if (bIsPolar)
                {
                    _startPos.X = _endPos.X = center.X;
                    _startPos.Y = center.Y;
                    _endPos.Y = center.Y - radius;
                }
                else
                {
                    _startPos.X = _endPos.X = rectFinal.Left;
                    _startPos.Y = rectFinal.Bottom;
                    _endPos.Y = rectFinal.Top;
                }
            }
            else
            {
                if (bIsPolar)
                {
                    _startPos.Y = _endPos.Y = center.Y;
                    _startPos.X = center.X;
                    _endPos.X = center.X + radius;
                }
                else
                {
                    _startPos.Y = _endPos.Y = rectFinal.Bottom;
                    _startPos.X = rectFinal.Left;
                    _endPos.X = rectFinal.Right;
                }
            }
            // The length is recomputed from the new endpoints; the rectangle size is only a
            // fallback for a zero-length axis.
            UpdateAxisLen(new Size(rectFinal.Width, rectFinal.Height));
        }

        protected bool IsFixedDisplayRange()
        {
            return RelatedAxisControl.IsFixedMinimumDisplayValue && RelatedAxisControl.IsFixedMaximumDisplayValue;
        }

        protected bool IsFixedUnitCount()
        {
            if (RelatedAxisControl == null)
            {
                return false;
            }
            return RelatedAxisControl.IsFixedUnitCount;
        }

        /// <summary>
        /// Without a related control a count of 10 is assumed.
        /// </summary>
        protected int GetFixedUnitCount()
        {
            if (RelatedAxisControl == null)
            {
                return 10;
            }
            return RelatedAxisControl.FixedUnitCount;
        }

        /// <summary>
        /// Number of intervals to lay out: a fixed count wins; a fixed interval width gives whole
        /// intervals times (values per interval - 1), e.g. 300 px at 50 px with 3 values gives 12.
        /// Otherwise the caller's count is used, or the length divided by 1.1 label sizes, e.g. 300
        /// px with 40 px labels gives 6. The result is capped at _maxTotalLines and raised to at
        /// least 1.
        /// </summary>
        protected virtual int GetNumberOfUnitsToDisplay(int unitsToDisplay)
        {
            if (IsFixedUnitCount())
            {
                return GetFixedUnitCount();
            }

            if (_maxLabelSize.Width == 0)
            {
                // Before any label has been measured a 16 by 16 label is assumed so the division
                // below is not by zero; this value stays in _maxLabelSize until CalcMaxLabelSize
                // resets it.
                _maxLabelSize.Width = 16;
                _maxLabelSize.Height = 16;
            }

            double pixels = _length;

            if (RelatedAxisControl.IsFixedIntervalWidth)
            {
                int count = (int)(pixels / RelatedAxisControl.FixedIntervalWidth) * (RelatedAxisControl.FixedValuesPerInterval - 1);
                return count;
            }

            double nLabelSize = IsVertical() ? _maxLabelSize.Height * 1.1 : _maxLabelSize.Width * 1.1;

            int n = unitsToDisplay == -1 ? (int)(pixels / nLabelSize) : unitsToDisplay;

            if (n > _maxTotalLines)
            {
                n = _maxTotalLines;
            }

            if (n < 1)
            {
                n = 1;
            }

            return n;
        }

        /// <summary>
        /// Sets the displayed range from the data range, _majorUnit and _displayedLines. Fixed ends
        /// are copied and the other end is placed whole units away; otherwise values are rounded
        /// outward with ApproximateValue. When bCalcMinDisplayedValue is false the range is
        /// anchored at zero: [0, rounded max] for positive data, or [-rounded |min|, 0] otherwise,
        /// leaving fixed ends unchanged.
        /// </summary>
        protected virtual void CalcMinMaxDisplayedValues(bool bCalcMinDisplayedValue, double approximation)
        {
            // In case the axis range is fixed, we don't need any calculations at all.
            //
            if (IsFixedDisplayRange())
            {
                _minDisplayedValue = _minValue;
                _maxDisplayedValue = _maxValue;

                return;
            }
            //
            // If the axis maximum is fixed, we don't need to calculate the maximum displayed value,
            // just the minimum based on the major unit.
            //
            if (RelatedAxisControl.IsFixedMaximumDisplayValue)
            {
                _maxDisplayedValue = _maxValue;
                _minDisplayedValue = _maxDisplayedValue - _displayedLines * _majorUnit;
                return;
            }
            //
            // If the axis minimum is fixed, we don't need to calculate the minimum displayed value,
            // but just the maximum based on the major unit.
            //
            if (RelatedAxisControl.IsFixedMinimumDisplayValue)
            {
                _minDisplayedValue = _minValue;
                _maxDisplayedValue = _minDisplayedValue + _displayedLines * _majorUnit;
                return;
            }

            // With fewer than 4 intervals the headroom factor drops to 1.01, so the caller's
            // approximation is ignored and an extra unit is added only when the rounded end is
            // within 1% of the data.
            if (_displayedLines < 4)
            {
                approximation = 1.01;
            }

            if (bCalcMinDisplayedValue)
            {
                // A fixed major unit pads one unit beyond each data end before rounding, so
                // neither extreme sits on the axis edge.
                if (RelatedAxisControl.IsFixedMajorUnit)
                {
                    _minDisplayedValue = ApproximateValue(_minValue - _majorUnit, _majorUnit, approximation);
                    _maxDisplayedValue = ApproximateValue(_maxValue + _majorUnit, _majorUnit, approximation);
                    return;
                }

                // Data spanning zero: the maximum is rounded up and the minimum is placed
                // (_displayedLines + 1) units below it, then moved up one unit while it would
                // still lie below the data minimum scaled by the approximation factor.
                if (_maxValue > 0 && _minValue < 0)
                {
                    double val = ApproximateValue(_maxValue, _majorUnit, approximation);
                    //
                    // We need to set up the _maxDisplayedValue only if the axis maximum isn't fixed.
                    //
                    if (!RelatedAxisControl.IsFixedMaximumDisplayValue)
                    {
                        _maxDisplayedValue = val;
                    }

                    _minDisplayedValue = _maxDisplayedValue - (_displayedLines + 1) * _majorUnit;
                    // A very large unit can push the subtraction to negative infinity;
                    // double.MinValue keeps the range finite.
                    if (double.IsNegativeInfinity(_minDisplayedValue))
                    {
                        _minDisplayedValue = double.MinValue;
                    }

                    if (_minDisplayedValue + _majorUnit < _minValue*approximation)
                    {
                        _minDisplayedValue += _majorUnit;
                    }

                    if (double.IsNegativeInfinity(_minDisplayedValue))
                    {
                        _minDisplayedValue = double.MinValue;
                    }
                }
                else
                {
                    // Data on one side of zero: the larger magnitude is rounded and the range
                    // covers _displayedLines + 2 units (one fewer below 3 intervals), extending
                    // down from the rounded maximum or up from the negated rounded minimum.
                    double div = (_maxValue > 0) ? _maxValue : Math.Abs(_minValue);
                    double val = ApproximateValue(div, _majorUnit, approximation);
                    int delta = _displayedLines + 2;
                    if (_displayedLines < 3)
                    {
                        delta--;
                    }

                    if (_maxValue > 0)
                    {
                        //
                        // We need to set up the _maxDisplayedValue only if the axis maximum isn't fixed.
                        //
                        if (!RelatedAxisControl.IsFixedMaximumDisplayValue)
                        {
                            _maxDisplayedValue = val;
                        }

                        _minDisplayedValue = _maxDisplayedValue - delta * _majorUnit;
                    }
                    else
                    {
                        _minDisplayedValue = -val;
                        //
                        // We need to set up the _maxDisplayedValue only if the axis maximum isn't fixed.
                        //
                        if (!RelatedAxisControl.IsFixedMaximumDisplayValue)
                        {
                            _maxDisplayedValue = _minDisplayedValue + delta * _majorUnit;
                        }
                    }
                }
            }
            else
            {
                double div = (_maxValue > 0) ? _maxValue : Math.Abs(_minValue);
                double val = ApproximateValue(div, _majorUnit, approximation);

                if (_maxValue > 0)
                {
                    if (!RelatedAxisControl.IsFixedMaximumDisplayValue)
                    {
                        _maxDisplayedValue = val;
                    }
                    if (!RelatedAxisControl.IsFixedMinimumDisplayValue)
                    {
                        _minDisplayedValue = 0;
                    }
                    return;
                }

                if (!RelatedAxisControl.IsFixedMaximumDisplayValue)
                {
                    _maxDisplayedValue = 0;
                }
                if (!RelatedAxisControl.IsFixedMinimumDisplayValue)
                {
                    _minDisplayedValue = -val;
                }
            }
        }

        /// <summary>
        /// Chooses _displayedLines, _majorUnit and _minorUnit, then the displayed range and label
        /// sizes. Zero length, or a range where both ends are zero, leaves all of them unchanged.
        /// unitsToDisplay -1 means derive the count from pixels, and any other value forces that
        /// count, which the crowding loop at the end uses to retry.
        /// </summary>
        protected virtual void CalcMajorMinorUnits(int unitsToDisplay)
        {
            if (_length == 0 || (_minValue == _maxValue && _maxValue == 0))
            {
                return;
            }

            _displayedLines = GetNumberOfUnitsToDisplay(unitsToDisplay);

            if (_displayedLines == 0)
            {
                return;
            }

            //
            // If the major unit is fixed, we don't need any calculation.
            //
            if (RelatedAxisControl.IsFixedMajorUnit)
            {
                _majorUnit = RelatedAxisControl.FixedMajorUnit;
                CalcMinMaxDisplayedValues(true, STANDARD_APPROXIMATION);
                return;
            }

            double range = 0;
            double dMax = 0;
            bool stopIt = false;
            // True when all data lies on one side of zero (non-negative with a positive max, or
            // negative with a non-positive max).
            bool bCalcMinDisplayedValue = 
                (_maxValue > 0 && _minValue >= 0) ||
                (_maxValue <= 0 && _minValue < 0);

            // One-sided data first sizes a unit from the largest magnitude over 10 intervals; if
            // that unit already covers the whole spread, the spread is used instead and the range
            // is rounded without the zero anchor.
            if (bCalcMinDisplayedValue && !IsFixedDisplayRange())
            {
                dMax = (_maxValue > 0) ? _maxValue : Math.Abs(_minValue);
                range = CalcMajorUnit(10, dMax, STANDARD_OFFSET);

                if (range >= Math.Abs(_maxValue - _minValue) && Math.Abs(_maxValue - _minValue) > 0)
                {
                    dMax = Math.Abs(_maxValue - _minValue);
                    stopIt = true;
                }
            }
            else
            {
                // Mixed-sign data, or a fixed range, sizes the unit from the spread itself; an
                // infinite spread is replaced by double.MaxValue so the logarithms stay finite.
                dMax = Math.Abs(_maxValue - _minValue);
                stopIt = true;
                if (double.IsInfinity(dMax))
                {
                    dMax = double.MaxValue;
                }
            }

            // Example: a span of 95 over 5 intervals needs a unit of at least 95 * 1.05 / 5 =
            // 19.95, so CalcMajorUnit returns 20.
            _majorUnit = CalcMajorUnit(_displayedLines, dMax, STANDARD_OFFSET);
            if (_majorUnit > dMax && IsFixedDisplayRange() && _displayedLines <= 2)
            {
                _majorUnit = dMax;
            }

            // The loop lowers the interval count to the smallest count that still yields the same
            // unit. Example: span 95 and 7 intervals give unit 20; 6 and 5 also give 20 but 4
            // gives 50, so _displayedLines becomes 5.
            if (!RelatedAxisControl.IsFixedIntervalWidth)
            {
                int i = _displayedLines;

                if (_displayedLines > 2)
                {
                    double tempUnit = _majorUnit;

                    do
                    {
                        i--;
                        if (i < 0)
                        {
                            break;
                        }

                        tempUnit = CalcMajorUnit(i, dMax, STANDARD_OFFSET);
                    } while (tempUnit == _majorUnit);

                    i++;
                }

                _displayedLines = i;
            }

            if (_majorUnit < RelatedAxisControl.MinAllowedMajorUnit)
            {
                _majorUnit = RelatedAxisControl.MinAllowedMajorUnit;
            }

            if (_majorUnit < double.Epsilon && !IsLogScale)
            {
                _majorUnit = double.Epsilon; //2016-08-02, prevent DIVIDE_BY_ZERO
            }

            // Example: major unit 20 and MinorUnitCount 4 give a minor unit of 5.
            _minorUnit = _majorUnit / RelatedAxisControl.MinorUnitCount;

            if (RelatedAxisControl.IsFixedMinimumDisplayValue)
            {
                stopIt = false;
            }

            CalcMinMaxDisplayedValues(stopIt, STANDARD_APPROXIMATION);

            // An infinite span would make every pixel conversion NaN, so the range is replaced by
            // plus and minus half of double.MaxValue.
            if (double.IsInfinity(_maxDisplayedValue - _minDisplayedValue))
            {
                _minDisplayedValue = -double.MaxValue / 2;
                _maxDisplayedValue = double.MaxValue / 2;
            }

            CalcMaxLabelSize();

            // When labels at 1.2 times their size no longer fit the length minus one label, units
            // are recomputed with one interval fewer until they fit or the count stops changing.
            // The recursive call passes an explicit count, so it never re-enters this block.
            // Example: 300 px with 50 px labels gives 250 px available; 5 intervals need 299, 4
            // need 240, which fits.
            if (_displayedLines > 3 && unitsToDisplay == -1 && !RelatedAxisControl.IsFixedIntervalWidth)
            {
                double sizLabel = IsVertical() ? _maxLabelSize.Height * 1.2 : _maxLabelSize.Width * 1.2;
                double sizAvail = IsVertical() ? _length - _maxLabelSize.Height :
                    _length - _maxLabelSize.Width;
                double length = sizLabel * _displayedLines - 1;

                if (length > sizAvail)
                {
                    int prevLinesCount = _displayedLines - 1;

                    do
                    {
                        prevLinesCount = _displayedLines;
                        CalcMajorMinorUnits(_displayedLines - 1);
                        sizLabel = IsVertical() ? _maxLabelSize.Height * 1.2 : _maxLabelSize.Width * 1.2;
                        sizAvail = IsVertical() ? _length - _maxLabelSize.Height :
                            _length - _maxLabelSize.Width;

                        length = sizLabel * _displayedLines;
                        if (length < sizAvail)
                        {
                            return;
                        }
                    } while (prevLinesCount != _displayedLines);
                }
            }
        }

        /// <summary>
        /// Returns the smallest unit from 0.1, 0.2, 0.5, 1, 2, 5 and 10 times 10^floor(log10 range)
        /// for which range * offset still fits in nMaxLines units, by comparing the fractional part
        /// of log10(range) with the logarithm of each threshold. Returns 1 for a non-positive range
        /// or zero offset. Example: range 95, 5 lines and offset 1.05 give 20.
        /// </summary>
        private double CalcMajorUnit(int nMaxLines, double range, double offset)
        {
            if (offset == 0 || range <= 0)
            {
                return 1;
            }

            double dd = range;
            double powerOfTen = Math.Log10(dd);
            double recommendedUnit = 0;
            double nln = (nMaxLines / (double)(offset));

            double divHalf = (nMaxLines) / 2.0 / offset;
            double divDec = (nMaxLines) / 10.0 / offset;
            double divFifth = (nMaxLines) / 5.0 / offset;
            double mulDouble = (nMaxLines) * 2.0 / offset;
            double mulFive = (nMaxLines) * 5.0 / offset;
            double logDec = Math.Log10(divDec);
            double logFifth = Math.Log10(divFifth);
            double logHalf = Math.Log10(divHalf);
            double logNln = Math.Log10(nln);
            double logMulDouble = Math.Log10(mulDouble);
            double logMulFive = Math.Log10(mulFive);
            double decimalPart = 0;
            double decimalMultiply = 0;

            //How many zeros are in left side of decimal point (negative is right side)
            decimalPart = powerOfTen - Math.Floor(powerOfTen);
            double nPowerOfTen = powerOfTen - decimalPart;
            decimalMultiply = Math.Pow(10, nPowerOfTen);
            //We need something little bigger
            if (decimalPart <= logDec)
            {
                recommendedUnit = 0.1 * decimalMultiply;
            }
            else if (decimalPart > logDec && decimalPart <= logFifth)
            {
                recommendedUnit = 0.2 * decimalMultiply;
            }
            else if (decimalPart > logFifth && decimalPart <= logHalf)
            {
                recommendedUnit = 0.5 * decimalMultiply;
            }
            else if (decimalPart > logHalf && decimalPart <= logNln)
            {
                recommendedUnit = 1 * decimalMultiply;
            }
            else if (decimalPart > logNln && decimalPart <= logMulDouble)
            {
                recommendedUnit = 2 * decimalMultiply;
            }
            else if (decimalPart > logMulDouble && decimalPart <= logMulFive)
            {
                recommendedUnit = 5 * decimalMultiply;
            }
            else
            {
                recommendedUnit = 10 * decimalMultiply;
            }
            return recommendedUnit;
        }

        /// <summary>
        /// Rounds val up to the next multiple of unit strictly above val, and one multiple further
        /// when that is below val * approximation. Log scales return val unchanged. Example: 95,
        /// unit 20, approximation 1.06 give 100, and since 100 &lt; 101 the result is 120.
        /// </summary>
        private double ApproximateValue(double val, double unit, double approximation)
        {
            if (IsLogScale)
            {
                return val;
            }
            const int pow10Limit = 19;
            double decimalPart = unit - Math.Floor(unit);
            long lVal;
            // A fractional unit is scaled to integers by a power of ten before rounding. Example:
            // unit 0.5 gives divider 10, unit 5 and value 33 for 3.3; the multiple above 33 is 35,
            // which is not below 34.98, so 3.5 is returned.
            if (decimalPart != 0)
            {
                //  Calculate how many decimal numbers there are in 'unit'
                decimalPart = Math.Abs(Math.Log10(decimalPart)) + 1;
                //  Create divider to convert unit & values to long (apply 0.5 rounding)
                double divider = Math.Pow(10, (int)(decimalPart));
                long l_unit = Convert.ToInt64((unit * divider));
                long lmin = Convert.ToInt64((val * divider));
                //  Calculate delta between 'val' and closest 'unit' valid interval
                lVal = Convert.ToInt64((lmin / l_unit)) * l_unit;
                while (lVal <= lmin)
                {
                    lVal += l_unit;
                }
                if (lVal - lmin * approximation < 0)
                {
                    lVal += l_unit;
                }
                //  Convert numbers value back to double for further calculations, return 'double' value
                return (lVal / divider);
            }
            else
            {
                // Magnitudes above 10^19 do not fit in a long, so the value is only stepped one
                // unit away from zero.
                if (Math.Log10(Math.Abs(val)) > pow10Limit || Math.Log10(Math.Abs(unit)) > pow10Limit)
                {
                    if (val >= 0)
                        return val + unit;
                    else
                        return val - unit;
                }
                // Convert.ToInt64 rounds to the nearest integer (ties to even) rather than
                // truncating, so the starting multiple may lie above val; the while loop only
                // moves it up when it does not.
                lVal = Convert.ToInt64(Convert.ToInt64(val / unit) * unit);
                while (lVal <= Convert.ToInt64(val))
                {
                    lVal += Convert.ToInt64(unit);
                }
                if (lVal - Convert.ToInt64(val * approximation + 0.5) < 0)
                {
                    lVal += Convert.ToInt64(unit);
                }
                return lVal;
            }
        }

        /// <summary>
        /// Measures every label that ArrangeLabels will show, walking the same value sequence from
        /// GetStartValue, to record the largest label and the labels at the displayed minimum and
        /// maximum. All three sizes are reset to zero first and stay zero when there is no unit or
        /// labels are hidden. Rotation widens the sizes, and the label-to-tick spacing is added on
        /// the side facing the axis.
        /// </summary>
        protected void CalcMaxLabelSize()
        {
            _maxLabelSize.Width = _maxLabelSize.Height = 0;
            _leftLabelSize.Width = _leftLabelSize.Height = 0;
            _rightLabelSize.Width  = _rightLabelSize.Height = 0;

            if (_majorUnit == 0 || !RelatedAxisControl.ShowLabels)
            {
                return;
            }

            double canvasRange = CalcUnitCountInInterval();
            double minV = GetStartValue();
            double dLog = CalcLog(minV);
            double dTestVal = minV;

            // Linear axes step by CalcUnitCountInInterval; log axes step through successive powers
            // of _majorUnit.
            while (dTestVal <= _maxDisplayedValue)
            {
                TextBlock text = new TextBlock();
                text.Text = GetDisplayedLabel(dTestVal);
                RelatedAxisControl.ElementFormat.ApplyFontToTextBlock(ref text, TextBlockType.AxisLabel);
                _maxLabelSize.Width = Math.Max(text.ActualWidth, _maxLabelSize.Width);
                _maxLabelSize.Height = Math.Max(text.ActualHeight, _maxLabelSize.Height);
                if (dTestVal == _minDisplayedValue)
                {
                    _leftLabelSize = new Size(text.ActualWidth, text.ActualHeight);
                }
                // The last value whose next major step would pass the maximum becomes the
                // right-end label; the test uses _majorUnit even when the loop steps by a fixed
                // interval width.
                if (dTestVal + _majorUnit > _maxDisplayedValue)
                {
                    _rightLabelSize = new Size(text.ActualWidth, text.ActualHeight);
                }

                if (IsLogScale)
                {
                    dLog++;
                    dTestVal = Math.Pow(_majorUnit, dLog);
                }
                else
                {
                    dTestVal += canvasRange;
                }
            }

            // For rotated labels the box is approximated from the angle's sine and cosine.
            // Example: a 40 by 12 label at 60 degrees becomes max(12, 20) = 20 wide and max(12,
            // 34.6) = 34.6 high.
            if (RelatedAxisControl.LabelRotation != 0)
            {
                double theta = MathUtils.dorvanex_deg2rad(RelatedAxisControl.LabelRotation);
                double cos = Math.Abs(Math.Cos(theta));
                double sin = Math.Abs(Math.Sin(theta));

                double dTemp = _maxLabelSize.Width;
                _maxLabelSize.Width = Math.Max(_maxLabelSize.Height, cos * _maxLabelSize.Width);
                _maxLabelSize.Height = Math.Max(_maxLabelSize.Height, sin * dTemp);

                dTemp = _leftLabelSize.Width;
                _leftLabelSize.Width = Math.Max(_leftLabelSize.Height, cos * _leftLabelSize.Width);
                _leftLabelSize.Height = Math.Max(_leftLabelSize.Height, sin * dTemp);

                dTemp = _rightLabelSize.Width;
                _rightLabelSize.Width = Math.Max(_rightLabelSize.Height, cos * _rightLabelSize.Width);
                _rightLabelSize.Height = Math.Max(_rightLabelSize.Height, sin * dTemp);
            }

            if (IsVertical())
            {
                _maxLabelSize.Width += ChartAxis.AXIS_LABEL_TO_TICKMARK_SPACING;
            }
            else
            {
                _maxLabelSize.Height += ChartAxis.AXIS_LABEL_TO_TICKMARK_SPACING;
            }
        }

        /// <summary>
        /// Returns a zero size when there is no related control, the name is null or empty, or it
        /// is collapsed; otherwise it measures the shared _axisName with the name font and adds the
        /// name-to-label distance to its height.
        /// </summary>
        public Size CalcNameSize()
        {
            Size nameSize = new Size(0, 0);

            if (_relatedAxis == null || _relatedAxis.AxisName == null || _relatedAxis.AxisName.Length == 0 
                || _relatedAxis.AxisNameVisibility == Visibility.Collapsed)
            {
                return nameSize;
            }

            _axisName.Text = _relatedAxis.AxisName;
            _relatedAxis.ElementFormat.ApplyFontToTextBlock(ref _axisName, TextBlockType.AxisName);

            nameSize.Width = _axisName.ActualWidth;
            nameSize.Height = _axisName.ActualHeight;
            nameSize.Height += HORZ_AXIS_NAME_LABEL_DISTANCE;

            return nameSize;
        }

        /// <summary>
        /// Collects the data range from every visible series shown on this axis for its
        /// ComponentIndex, skipping NaN extremes. The early returns leave the range at positive and
        /// negative infinity and skip OnAfterCalcMinMaxValues. When no series contributes, each end
        /// falls back to 0, and fixed display bounds then replace the data ends.
        /// </summary>
        public virtual void CalcMinMaxValues()
        {
            _minValue = double.PositiveInfinity;
            _maxValue = double.NegativeInfinity;

            if (RelatedAxisControl == null)
            {
                return;
            }

            if (RelatedAxisControl.ParentChart == null)
            {
                return;
            }

            if (RelatedAxisControl.ParentChart.Series == null)
            {
                return;
            }

            double minComponentIndexVal;
            double maxComponentIndexVal;

            foreach (DataSeries ser in RelatedAxisControl.ParentChart.VisibleSeries)
            {
                minComponentIndexVal = 0;
                maxComponentIndexVal = 0;
                if (RelatedAxisControl.IsSeriesDisplayedOnAxis(ser))
                {
                    minComponentIndexVal = ser.ChartSeries.GetMinValue(RelatedAxisControl.ComponentIndex);
                    maxComponentIndexVal = ser.ChartSeries.GetMaxValue(RelatedAxisControl.ComponentIndex);
                    if (!double.IsNaN(minComponentIndexVal))
                    {
                        _minValue = Math.Min(_minValue, minComponentIndexVal);
                    }
                    if (!double.IsNaN(maxComponentIndexVal))
                    {
                        _maxValue = Math.Max(_maxValue, maxComponentIndexVal);
                    }
                }
            }

            if (double.IsInfinity(_minValue))
            {
                _minValue = 0;
            }
            if (double.IsInfinity(_maxValue))
            {
                _maxValue = 0;
            }

            OnAfterCalcMinMaxValues();
        }

        /// <summary>
        /// Fixed display bounds overwrite the data range, so every later step treats them as the
        /// data extremes.
        /// </summary>
        protected virtual void OnAfterCalcMinMaxValues()
        {
            if (RelatedAxisControl.IsFixedMinimumDisplayValue)
            {
                _minValue = RelatedAxisControl.FixedMinimumDisplayValue;
            }
            if (RelatedAxisControl.IsFixedMaximumDisplayValue)
            {
                _maxValue = RelatedAxisControl.FixedMaximumDisplayValue;
            }
        }

        /// <summary>
        /// The setter ignores null and the current value, so once assigned the related control can
        /// be replaced but never cleared.
        /// </summary>
        public ChartAxis RelatedAxisControl
        {
            get { return _relatedAxis; }
            set
            {

                if (value != _relatedAxis && value != null)
                {
                    _relatedAxis = value;
                }
            }
        }

        /// <summary>
        /// Logarithm in base _majorUnit; non-positive values are taken as 1 and give 0. Example:
        /// unit 10 and value 1000 give 3.
        /// </summary>
        protected double CalcLog(double val)
        {
            if (val <= 0)
            {
                val = 1;
            }
            return Math.Log(val) / Math.Log(_majorUnit);
        }

        public virtual bool IsLogScale
        {
            get { return false; }
        }

        /// <summary>
        /// Text for one label: a non-null text from the control's OnGetDisplayedLabel hook wins;
        /// otherwise the value is formatted with the axis format string and provider, the format
        /// string alone, or DEFAULT_FORMAT.
        /// </summary>
        public virtual string GetDisplayedLabel(double val)
        {
            string result = null;

            if (RelatedAxisControl.OnGetDisplayedLabel(val, ref result))
            {
                if (result != null)
                {
                    return result;
                }
            }

            double dTemp = Math.Log10(Math.Abs(val));
            double dTemp1 = Math.Log10(Math.Abs(_majorUnit));

            // When both the value and the unit are below 1 and the value is more than two orders
            // of magnitude smaller than the unit, it prints as 0. Example: unit 0.1 and value
            // 2e-17 differ by about 15.7 orders, so the label reads 0.
            if (dTemp < 0 && dTemp1 < 0)
            {
                if (dTemp1 - dTemp > 2)
                {
                    val = 0;
                }
            }

            try
            {
                if (RelatedAxisControl.AxisLabelFormatString != null && RelatedAxisControl.AxisLabelFormatProvider != null)
                {
                    result = val.ToString(RelatedAxisControl.AxisLabelFormatString, RelatedAxisControl.AxisLabelFormatProvider);
                }
                else if (RelatedAxisControl.AxisLabelFormatString != null)
                {
                    result = val.ToString(RelatedAxisControl.AxisLabelFormatString);
                }
                else
                {
                    result = val.ToString(DEFAULT_FORMAT);
                }
            }
            catch //Never cause runtime exception
            {
                result = val.ToString();
            }

            return result;
        }

        public Shape GetAxisShape()
        {
            return _shape;
        }

        public TextBlock GetAxisName()
        {
            return _axisName;
        }

        /// <summary>
        /// The collection getters hand out the live collections; each arrange pass clears and
        /// refills them in place, so a held reference sees the rebuilt contents.
        /// </summary>
        public Collection<AxisGridLine> GetMajorGridLines()
        {
            return _majorGridLines;
        }

        public Collection<AxisGridLine> GetMinorGridLines()
        {
            return _minorGridLines;
        }

        public Collection<AxisTickMark> GetTickMarks(IList<AxisTickMark> tickMarks)
        {
            return _tickMarks;
        }

        public Collection<AxisLabel> GetLabels(IList<AxisLabel> labels)
        {
            return _labels;
        }

        public Collection<AxisInterlaceBand> GetInterlaceBands()
        {
            return _interlaceBands;
        }

        public double GetMajorUnit()
        {
            return _majorUnit;
        }
        public double GetMinDisplayedValue()
        {
            return _minDisplayedValue;
        }

        public double GetMaxDisplayedValue()
        {
            return _maxDisplayedValue;
        }

        public virtual double GetAxisSize()
        {
            return _length;
        }

        /// <summary>
        /// Add mode puts the axis name (only when visible and non-empty), labels, tick marks, axis
        /// line, major gridlines and interlace bands on the panel, each only if it is not already
        /// there and each on its PlotArea layer. Remove mode takes off only the axis line; since
        /// ArrangeAxisShape creates a new Line on every call, the previous line has to be removed
        /// before rearranging or it stays on the panel.
        /// </summary>
        public void UpdateUI(UIElementCollection uiElements, UIUpdateMode mode)
        {
            if (mode == UIUpdateMode.Add)
            {
                if (_relatedAxis != null && _relatedAxis.AxisName != null && _relatedAxis.AxisName.Length != 0 
                    && _relatedAxis.AxisNameVisibility == Visibility.Visible && !uiElements.Contains(_axisName))
                {
                    uiElements.Add(_axisName);
                }

                foreach (var lbl in _labels)
                {
                    if (!uiElements.Contains(lbl.LabelText))
                    {
                        var ui = lbl.LabelText;
                        uiElements.Add(ui);
                        Canvas.SetZIndex(ui, PlotArea.AXIS_LABEL_LAYER);
                    }
                }

                foreach (var tickMark in _tickMarks)
                {
                    if (!uiElements.Contains(tickMark.TickMarkShape))
                    {
                        var ui = tickMark.TickMarkShape;
                        uiElements.Add(ui);
                        Canvas.SetZIndex(ui, PlotArea.AXIS_SHAPE_LAYER);
                    }
                }

                if (!uiElements.Contains(_shape))
                {
                    uiElements.Add(_shape);
                    Canvas.SetZIndex(_shape, PlotArea.AXIS_SHAPE_LAYER);
                }

                foreach (var gl in _majorGridLines)
                {
                    var ui = gl.GridLineShape;
                    if (!uiElements.Contains(ui))
                    {
                        uiElements.Add(ui);
                        Canvas.SetZIndex(ui, PlotArea.AXIS_GRID_LAYER);
                    }
                }

                foreach (var interlaceBand in _interlaceBands)
                {
                    var ui = interlaceBand.InterlaceBandShape;
                    if (!uiElements.Contains(ui))
                    {
                        uiElements.Add(ui);
                        Canvas.SetZIndex(ui, PlotArea.AXIS_INTERLACE_LAYER);
                    }
                }
            }

            else if (mode == UIUpdateMode.Remove)
            {
                if (uiElements.Contains(_shape))
                {
                    uiElements.Remove(_shape);
                }
            }
        }

        /// <summary>
        /// Each interlace band gets its own new RectangleGeometry clip set to rectClip; no other
        /// axis element is clipped.
        /// </summary>
        public void ClipUIElements(Rect rectClip)
        {
            foreach (var interlaceBand in _interlaceBands)
            {
                var clip = new RectangleGeometry();
                clip.Rect = rectClip;

                var ui = interlaceBand.InterlaceBandShape;
                ui.Clip = clip;
            }
        }

        /// <summary>
        /// Rebuilds every axis visual in a fixed order from the state left by CalcFinalSize. Any
        /// exception is swallowed, so a failing step silently skips the steps after it and leaves
        /// their collections as they were.
        /// </summary>
        public void ArrangeAxisElements(Rect rectFinal)
        {
            try
            {
                ArrangeAxisShape(rectFinal);
                ArrangeTickMarks();
                ArrangeLabels(rectFinal);
                ArrangeAxisName(rectFinal);

                ArrangeGridlines(ref _majorGridLines);
                ArrangeInterlaceBands(ref _interlaceBands);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Creates a new Line on each call and keeps it in _shape, drawn from the start point to
        /// the end point.
        /// </summary>
        protected virtual void ArrangeAxisShape(Rect rectFinal)
        {
            Line shape = new Line();
            _shape = shape;
            shape.X1 = _startPos.X;
            shape.X2 = _endPos.X;
            shape.Y1 = _startPos.Y;
            shape.Y2 = _endPos.Y;
        }

        /// <summary>
        /// True only when a perpendicular axis with an Axis exists and its actual type is Polar or
        /// Radar; this switches placement, gridlines and bands to circles around the plot centre.
        /// </summary>
        protected virtual bool IsDependentAxisPolar()
        {
            if (RelatedAxisControl == null)
            {
                return false;
            }
            if (RelatedAxisControl.PerpendicularAxis == null)
            {
                return false;
            }
            if (RelatedAxisControl.PerpendicularAxis.Axis == null)
            {
                return false;
            }

            AxisType perptype = RelatedAxisControl.PerpendicularAxis.ActualAxisType;

            return (perptype == AxisType.Polar || perptype == AxisType.Radar);
        }

        /// <summary>
        /// Rebuilds the tick marks: one at every TickMarkStep-th value from GetStartValue up to the
        /// displayed maximum, with 0 meaning every value. Example: step 2 emits at counters 0,
        /// skips 1, then wraps to 0. Vertical ticks extend left of the axis and horizontal ticks
        /// downward, each placed on its value, not shifted half a unit.
        /// </summary>
        protected virtual void ArrangeTickMarks()
        {
            _tickMarks.Clear();

            if (_majorUnit == 0)
            {
                return;
            }

            double dRange = CalcUnitCountInInterval();
            int stepTick = 0;
            int desiredStepTick = RelatedAxisControl.TickMarkStep;

            // now gradually add unit intervals
            double dVal = GetStartValue();
            // On a log scale the next value is _majorUnit raised to the next integer power after
            // the minimum's logarithm. Example: unit 10 and minimum 1 give 10, 100, 1000.
            double dLog = CalcLog(GetMinDisplayedValue());
            while (dVal <= _maxDisplayedValue)
            {
                if (stepTick == 0 || desiredStepTick == 0)
                {
                    AxisTickMark tickMark = new AxisTickMark(dVal);
                    _tickMarks.Add(tickMark);
                    var tick = tickMark.TickMarkShape as Line;
                    if (IsVertical())
                    {
                        tick.X1 = _startPos.X;
                        tick.X2 = _startPos.X - RelatedAxisControl.MajorTickMarkLen;
                        tick.Y1 = tick.Y2 = PointFromValue(dVal, true);
                    }
                    else //horizontal
                    {
                        tick.Y1 = _startPos.Y;
                        tick.Y2 = _startPos.Y + RelatedAxisControl.MajorTickMarkLen;
                        tick.X1 = tick.X2 = PointFromValue(dVal, true);
                    }
                }

                if (IsLogScale)
                {
                    dLog++;
                    dVal = Math.Pow(_majorUnit, dLog);
                }
                else
                {
                    dVal += dRange;
                }

                stepTick++;

                if (stepTick >= desiredStepTick)
                {
                    stepTick = 0;
                }
            }
        }

        /// <summary>
        /// Rebuilds the labels using LabelStep. Vertical labels end at the tick tip plus spacing
        /// and are centred on their value; horizontal labels are centred under it. Successive
        /// labels move one label size further out, cycling over LabelInterlaceCount + 1 rows or
        /// columns: with a count of 1 they alternate between two rows. Each label is rotated about
        /// its own centre.
        /// </summary>
        protected virtual void ArrangeLabels(Rect rectFinal)
        {
            _labels.Clear();
            if (_majorUnit == 0 || !RelatedAxisControl.ShowLabels)
            {
                return;
            }

            double maxValue = _maxDisplayedValue;
            // When both data and labels sit between tick marks, the last value is left out, since
            // each label marks the interval that starts at its value and no interval starts at the
            // maximum.
            if (IsDisplayDataBetweenTickMarks && RelatedAxisControl.IsDisplayLabelsBetweenTickMarks)
            {
                maxValue--;
            }

            double dRange = CalcUnitCountInInterval();

            // now gradually add unit intervals
            double dVal = GetStartValue();
            double dLog = CalcLog(GetMinDisplayedValue());
            int stepTick = 0;
            int desiredStepTick = RelatedAxisControl.LabelStep;
            int nInterlace = 0;
            while (dVal <= maxValue)
            {
                if (stepTick == 0 || desiredStepTick == 0)
                {
                    AxisLabel label = new AxisLabel(dVal);
                    _labels.Add(label);

                    var text = label.LabelText;
                    text.Text = GetDisplayedLabel(dVal);
                    RelatedAxisControl.ElementFormat.ApplyFontToTextBlock(ref text, TextBlockType.AxisLabel);

                    double left, top, bottom, middle;
                    if (IsVertical())
                    {
                        left = _startPos.X - RelatedAxisControl.MajorTickMarkLen - text.ActualWidth - ChartAxis.AXIS_LABEL_TO_TICKMARK_SPACING;
                        // Labels between tick marks pass false so PointFromValue moves them half a
                        // unit into their interval; otherwise they sit on the tick.
                        top = PointFromValue(dVal, !RelatedAxisControl.IsDisplayLabelsBetweenTickMarks) - text.ActualHeight / 2;
                        left -= nInterlace * _maxLabelSize.Width;

                        // The rotation terms move the label so its rotated box stays next to the
                        // axis instead of overlapping the tick marks.
                        if (RelatedAxisControl.LabelRotation != 0)
                        {
                            top -= Math.Abs(Math.Sin(MathUtils.dorvanex_deg2rad(RelatedAxisControl.LabelRotation))) * text.ActualWidth / 2;
                            left += Math.Abs(Math.Sin(MathUtils.dorvanex_deg2rad(RelatedAxisControl.LabelRotation))) * text.ActualWidth / 2 -
                                Math.Max(0, RelatedAxisControl.MajorTickMarkLen) - ChartAxis.AXIS_LABEL_TO_TICKMARK_SPACING;
                        }

                        Canvas.SetLeft(text, left);
                        Canvas.SetTop(text, top);
                    }
                    else //horizontal
                    {
                        bottom = _startPos.Y + Math.Max(0, RelatedAxisControl.MajorTickMarkLen) + ChartAxis.AXIS_LABEL_TO_TICKMARK_SPACING;
                        middle = PointFromValue(dVal, !RelatedAxisControl.IsDisplayLabelsBetweenTickMarks) - text.ActualWidth / 2;
                        bottom += nInterlace * _maxLabelSize.Height;

                        if (RelatedAxisControl.LabelRotation != 0)
                        {
                            bottom += Math.Abs(Math.Sin(MathUtils.dorvanex_deg2rad(RelatedAxisControl.LabelRotation))) * text.ActualWidth / 2
                                - text.ActualHeight + Math.Max(0, RelatedAxisControl.MajorTickMarkLen) + ChartAxis.AXIS_LABEL_TO_TICKMARK_SPACING;
                            middle += Math.Cos(MathUtils.dorvanex_deg2rad(RelatedAxisControl.LabelRotation)) * text.ActualWidth / 2;
                        }

                        Canvas.SetLeft(text, middle);
                        Canvas.SetTop(text, bottom);
                    }

                    RotateTransform rotation = new RotateTransform();
                    rotation.Angle = RelatedAxisControl.LabelRotation;
                    rotation.CenterX = text.ActualWidth / 2;
                    rotation.CenterY = text.ActualHeight / 2;
                    text.RenderTransform = rotation;

                    nInterlace++;
                    if (nInterlace > RelatedAxisControl.LabelInterlaceCount)
                    {
                        nInterlace = 0;
                    }
                }

                if (IsLogScale)
                {
                    dLog++;
                    dVal = Math.Pow(_majorUnit, dLog);
                }
                else
                {
                    dVal += dRange;
                }

                stepTick++;

                if (stepTick >= desiredStepTick)
                {
                    stepTick = 0;
                }
            }
        }

        /// <summary>
        /// Rebuilds only major gridlines, one at every TickMarkStep-th value so they line up with
        /// the tick marks, each reaching across the perpendicular axis's length. They are skipped
        /// when there is no unit, gridlines are hidden, or the perpendicular axis is missing or has
        /// a zero unit; next to a polar axis they become circles.
        /// </summary>
        protected virtual void ArrangeGridlines(ref Collection<AxisGridLine> gridLines)
        {
            gridLines.Clear();

            if (_majorUnit == 0)
            {
                return;
            }

            if (!RelatedAxisControl.ShowMajorGridLines)
            {
                return;
            }

            //
            // Only major gridlines are drawn for an axis; they span the size
            // of the perpendicular axis.
            //
            ChartAxis perpend = RelatedAxisControl.PerpendicularAxis;
            if (perpend == null || perpend.Axis.GetMajorUnit() == 0)
            {
                return;
            }

            double perpAxisSize = perpend.GetAxisSize();
            double dRange = CalcUnitCountInInterval();
            int stepTick = 0;
            int desiredStepTick = RelatedAxisControl.TickMarkStep;

            // now gradually add unit intervals
            double dVal = GetStartValue();
            double dLog = CalcLog(GetMinDisplayedValue());
            bool bIsPolar = IsDependentAxisPolar();

            while (dVal <= _maxDisplayedValue)
            {
                if (stepTick == 0)
                {
                    AxisGridLine gridLine = new AxisGridLine(dVal);
                    gridLines.Add(gridLine);
                    var path = gridLine.GridLineShape as Path;
                    path.StrokeThickness = RelatedAxisControl.ElementFormat.MajorGridlineStrokeThickness;
                    double screenVal = PointFromValue(dVal, true);
                    CreateGridLineShape(screenVal, perpAxisSize, bIsPolar, true, ref path);
                }

                if (IsLogScale)
                {
                    dLog++;
                    dVal = Math.Pow(_majorUnit, dLog);
                }
                else
                {
                    dVal += dRange;
                }

                stepTick++;

                if (stepTick >= desiredStepTick)
                {
                    stepTick = 0;
                }
            }
        }

        /// <summary>
        /// Rebuilds alternating bands between gridline values; none are built on a log scale, with
        /// no unit, when bands are hidden, or without a perpendicular axis. Each band covers one
        /// step and the next step is skipped. Example: start 0, unit 10, step 1 and maximum 50 give
        /// bands 0..10, 20..30 and 40..50.
        /// </summary>
        protected virtual void ArrangeInterlaceBands(ref Collection<AxisInterlaceBand> interlaceBands)
        {
            interlaceBands.Clear();

            if (_majorUnit == 0 || !RelatedAxisControl.ShowInterlaceBands || IsLogScale)
            {
                return;
            }

            //
            // InterlaceBand use grid line as its boundaries, So we have to get start Position from 'PerpendicularAxis' also.
            //
            ChartAxis perpend = RelatedAxisControl.PerpendicularAxis;
            if (perpend == null)
            {
                return;
            }
            double perpAxisSize = perpend.GetAxisSize();
            bool bIsPolar = IsDependentAxisPolar();

            double dRange = CalcUnitCountInInterval();
            //
            // Calculate InterlaceBand (Polar Grid line = Circle, Back Grid Line = Ractangler Range)
            //
            int stepTick = (bIsPolar) ? 0 : RelatedAxisControl.TickMarkStep;
            double dVal = GetStartValue();
            double dLog = CalcLog(GetMinDisplayedValue());

            while (dVal < _maxDisplayedValue)
            {
                double dNextVal = CalcNextValue(dVal, stepTick, dLog, dRange);
                if (dNextVal > _maxDisplayedValue) break;

                AxisInterlaceBand interlaceBand = new AxisInterlaceBand(dVal, dNextVal);
                interlaceBands.Add(interlaceBand);
                var path = interlaceBand.InterlaceBandShape as Path;
                double screenValStart = PointFromValue(dVal, true);
                double screenValEnd = PointFromValue(dNextVal, true);
                CreateInetrlaceBandShape(screenValStart, screenValEnd, perpAxisSize, bIsPolar, true, ref path);
                dVal = CalcNextValue(dNextVal, stepTick, dLog, dRange);
            }
        }

        /// <summary>
        /// Advances tickMarkStep intervals from startValue, treating 0 as 1: linear axes add
        /// unitsInInterval each time, and log axes take successive integer powers of _majorUnit
        /// after unitStep. Example: 20 with step 2 and interval 10 gives 40.
        /// </summary>
        internal double CalcNextValue(double startValue, int tickMarkStep, double unitStep, double unitsInInterval)
        {
            if (tickMarkStep == 0)
            {
                tickMarkStep = 1;
            }

            for (int i = 0; i < tickMarkStep; i++)
            {
                if (IsLogScale)
                {
                    unitStep++;
                    startValue = Math.Pow(_majorUnit, unitStep);
                }
                else
                {
                    startValue += unitsInInterval;
                }
            }

            return startValue;
        }

        /// <summary>
        /// Polar gridlines are circles centred on the axis start whose radius is the pixel distance
        /// of the value from that start. Otherwise a vertical axis gets a horizontal line running
        /// right by perpAxisSize, and a horizontal axis a vertical line running up by perpAxisSize.
        /// </summary>
        protected virtual void CreateGridLineShape(double screenValue, double perpAxisSize, bool isPolar, bool isCircularGrid, ref Path path)
        {
            if (isPolar) //circle or elipse
            {
                EllipseGeometry geometry = new EllipseGeometry();
                geometry.Center = _startPos;

                if (IsVertical())
                {
                    geometry.RadiusX = geometry.RadiusY = (_startPos.Y - screenValue);
                }
                else
                {
                    geometry.RadiusX = geometry.RadiusY = (screenValue - _startPos.X);
                }

                path.Data = geometry;
            }
            else//line
            {
                PathGeometry geometry = new PathGeometry();
                PathFigure figure = new PathFigure();
                geometry.Figures.Add(figure);
                LineSegment lineSegment = new LineSegment();
                figure.Segments.Add(lineSegment);

                if (IsVertical())
                {
                    figure.StartPoint = new Point(_startPos.X, screenValue);
                    lineSegment.Point = new Point(_startPos.X + perpAxisSize, screenValue);
                }
                else
                {
                    figure.StartPoint = new Point(screenValue, _startPos.Y);
                    lineSegment.Point = new Point(screenValue, _startPos.Y - perpAxisSize);
                }

                path.Data = geometry;
            }
        }

        protected virtual void CreateInetrlaceBandShape(double screenValueStart, double screenValueEnd, double perpAxisSize, bool isPolar, bool isCircularGrid, ref Path path)
        {
            if (isPolar) //circle or elipse
            {
                // The two circles share one GeometryGroup, whose default even-odd fill leaves only
                // the ring between the two radii filled.
                GeometryGroup geometryGroup = new GeometryGroup();
                EllipseGeometry geometryOuter = new EllipseGeometry();
                EllipseGeometry geometryInner = new EllipseGeometry();

                geometryGroup.Children.Add(geometryOuter);
                geometryGroup.Children.Add(geometryInner);
                geometryOuter.Center = _startPos;
                geometryInner.Center = _startPos;

                if (IsVertical())
                {
                    geometryOuter.RadiusX = geometryOuter.RadiusY = Math.Abs(screenValueStart - _startPos.Y);
                    geometryInner.RadiusX = geometryInner.RadiusY = Math.Abs(screenValueEnd - _startPos.Y);
                }
                else
                {
                    geometryOuter.RadiusX = geometryOuter.RadiusY = Math.Abs(screenValueStart - _startPos.X);
                    geometryInner.RadiusX = geometryInner.RadiusY = Math.Abs(screenValueEnd - _startPos.X);
                }

                path.Data = geometryGroup;
            }
            else
            {
                RectangleGeometry geometryRect = new RectangleGeometry();
                if (IsVertical())
                {
                    // On a vertical axis the higher value has the smaller Y, so the rectangle
                    // starts at screenValueEnd and is screenValueStart - screenValueEnd pixels
                    // tall.
                    geometryRect.Rect = new Rect(_startPos.X, screenValueEnd, perpAxisSize, screenValueStart - screenValueEnd);
                }
                else
                {
                    geometryRect.Rect = new Rect(screenValueStart, _startPos.Y - perpAxisSize, screenValueEnd - screenValueStart, perpAxisSize);
                }

                path.Data = geometryRect;
            }
        }

        /// <summary>
        /// A vertical axis name is rotated 270 degrees about its centre; since rotation swaps its
        /// extents, shifting the left by half the height minus half the width puts the rotated text
        /// against the diagram's left edge. Its top is set to the axis midpoint. A horizontal name
        /// has its rotation reset and is centred under the axis, at the diagram bottom less its
        /// height and offset.
        /// </summary>
        protected virtual void ArrangeAxisName(Rect rectFinal)
        {
            if (IsVertical())
            {
                Canvas.SetLeft(_axisName, _rectDiagram.Left + _axisName.ActualHeight / 2 - _axisName.ActualWidth / 2);
                Canvas.SetTop(_axisName, GetAxisCenter().Y);

                RotateTransform rotation = new RotateTransform();
                rotation.Angle = 270;
                rotation.CenterX = _axisName.ActualWidth / 2;
                rotation.CenterY = _axisName.ActualHeight / 2;
                _axisName.RenderTransform = rotation;
            }
            else
            {
                RotateTransform rotation = new RotateTransform();
                rotation.Angle = 0;
                _axisName.RenderTransform = rotation;

                Canvas.SetLeft(_axisName, GetAxisCenter().X - _axisName.ActualWidth / 2);
                Canvas.SetTop(_axisName, _rectDiagram.Bottom - _axisName.ActualHeight - HORZ_AXIS_NAME_OFFSET);
            }
        }

        /// <summary>
        /// Next to a polar axis the start point is the plot centre; otherwise the midpoint between
        /// start and end is returned.
        /// </summary>
        protected virtual Point GetAxisCenter()
        {
            if (IsDependentAxisPolar())
            {
                return _startPos;
            }

            if (IsVertical())
            {
                return new Point(_startPos.X, _startPos.Y - _length / 2);
            }
            else
            {
                return new Point(_startPos.X + _length / 2, _startPos.Y);
            }
        }

        /// <summary>
        /// With approximation on, a linear scale and a free minimum, labels start at the multiple
        /// of the unit one step below the rounded-up minimum. Example: minimum 3.3 and unit 0.5
        /// round up to 3.5, so the first value is 3.0.
        /// </summary>
        protected virtual double GetStartValue()
        {
            double dVal = GetMinDisplayedValue();
            if (RelatedAxisControl.UseApproximation && !IsLogScale && !RelatedAxisControl.IsFixedMinimumDisplayValue)
            {
                dVal = ApproximateValue(dVal, _majorUnit, 1) - _majorUnit;
            }

            return dVal;
        }

        /// <summary>
        /// Value step between successive ticks, labels and gridlines. With a fixed interval width
        /// it is the value spanned by that many pixels from the axis start, truncated to an
        /// integer; otherwise it is the major unit. Example: 50 px on a 200 px axis showing 0..100
        /// gives 25. A result of zero or less becomes 1.
        /// </summary>
        protected double CalcUnitCountInInterval()
        {
            Point screenPoint = new Point(RelatedAxisControl.FixedIntervalWidth, RelatedAxisControl.FixedIntervalWidth);

            if (IsVertical())
            {
                screenPoint.Y = _startPos.Y - screenPoint.Y;
            }
            else
            {
                screenPoint.X += _startPos.X;
            }

            double dRange = RelatedAxisControl.IsFixedIntervalWidth ? 
                (int)(ValueFromPoint(screenPoint, RoundType.Exact) - GetMinDisplayedValue())
                : _majorUnit;

            if (dRange <= 0)
            {
                dRange = 1;
            }

            return dRange;
        }

        // Return Radian Value
        public virtual double GetAngleFromValue(double value)
        { 
            return value;
        }

        internal Size GetMaxLabelSize()
        {
            return _maxLabelSize;
        }

        /// <summary>
        /// Headroom factor for CalcMajorUnit: the span times 1.05 must fit within the chosen number
        /// of units.
        /// </summary>
        internal const double STANDARD_OFFSET = 1.05;
        /// <summary>
        /// Headroom factor for ApproximateValue: a rounded end within 6% of the data value is
        /// pushed one more unit outward.
        /// </summary>
        internal const double STANDARD_APPROXIMATION = 1.06;
        /// <summary>
        /// Shared by every axis and publicly writable; "G6" formats with up to six significant
        /// digits when the axis has no format string.
        /// </summary>
        public static string DEFAULT_FORMAT = "G6";

        protected Collection<AxisLabel> _labels;
        protected Collection<AxisTickMark> _tickMarks;
        private Collection<AxisGridLine> _majorGridLines;
        private Collection<AxisGridLine> _minorGridLines;
        private Collection<AxisInterlaceBand> _interlaceBands;
        private TextBlock _axisName;
        protected Shape _shape;

        private ChartAxis _relatedAxis;
        /// <summary>
        /// Pixel length of the axis between its endpoints, or the available size before the
        /// endpoints are placed.
        /// </summary>
        protected double _length;
        /// <summary>
        /// _startPos is the end of the minimum displayed value (bottom or left, or the centre on
        /// polar), and _endPos the end of the maximum.
        /// </summary>
        private Point _startPos;
        private Point _endPos;
        /// <summary>
        /// Largest measured label including the spacing to the tick marks; the left and right sizes
        /// belong to the labels at the minimum and maximum ends.
        /// </summary>
        protected Size _maxLabelSize;
        private Size _leftLabelSize;
        private Size _rightLabelSize;

        private Size _desiredSize;

        /// <summary>
        /// _minValue and _maxValue hold the data range after fixed bounds; the displayed values are
        /// that range rounded outward to whole units.
        /// </summary>
        protected double _minValue;
        protected double _maxValue;
        protected double _minDisplayedValue;
        protected double _maxDisplayedValue;
        /// <summary>
        /// Number of intervals chosen by CalcMajorMinorUnits; _maxTotalLines caps the count
        /// GetNumberOfUnitsToDisplay returns.
        /// </summary>
        protected int _displayedLines;
        protected double _majorUnit;
        protected double _minorUnit;
        protected int _maxTotalLines;

        internal double HORZ_AXIS_NAME_OFFSET = 4;
        internal double HORZ_AXIS_NAME_LABEL_DISTANCE = 4;

        private AxisCrossValuePosition _crossValuePos;
        private double _crossValue;
        /// <summary>
        /// Set by UpdatePlotAreaRect and read by ArrangeAxisName to place the name against the
        /// diagram edge.
        /// </summary>
        protected Rect _rectDiagram;
    }
}
