/*
 * Maps category indices onto equal slices of a full circle for a radar chart. All drawing of the
 * axis shape, tick marks, grid lines, interlace bands and labels goes to a shared polar helper,
 * with an angle step of 360 divided by the largest data point count found in CalcMinMaxValues.
 */
using System.Collections.ObjectModel;
using System.Windows;
using FenvaVo.Silverlight.Common;

namespace FenvaVo.Silverlight.Charting
{
    internal class RadarAxis : CategoricalAxis
    {
        PolarAxisImpl _polarAxisImpl;

        public RadarAxis()
            : base()
        {
            _polarAxisImpl = new PolarAxisImpl(this);
        }

        public override AxisType AxisType
        {
            get
            {
                return AxisType.Radar;
            }
        }

        public override double GetAngleFromValue(double value)
        {
            if (_maxDataPointCount == 0)
                return 0;
            // Category values start at 1, so value 1 sits at angle 0. With 4 points, value 3 gives
            // (360/4)*2 = 180 degrees, returned in radians.
            return MathUtils.dorvanex_deg2rad((360.0 / _maxDataPointCount) * (value - 1));
        }

        protected override void CalcMinMaxDisplayedValues(bool bCalcMinDisplayedValue, double approximation)
        {
            // Both arguments are ignored, and the displayed range always runs from 0 to count
            // minus 1.
            _minDisplayedValue = 0;
            _maxDisplayedValue = _maxDataPointCount - 1;
        }

        public override Rect UpdatePlotAreaRect(Rect rectDiagram, Rect rectPlot)
        {
            // Keeps the diagram rect and lets the polar helper size the plot rect from the largest
            // label size.
            _rectDiagram = rectDiagram;
            return _polarAxisImpl.UpdatePlotAreaRect(rectPlot, _maxLabelSize);
        }

        protected override void ArrangeAxisShape(Rect rectFinal)
        {
            _polarAxisImpl.ArrangeAxisShape(rectFinal, ref _shape);
        }

        protected override void ArrangeTickMarks()
        {
            _polarAxisImpl.ArrangeTickMarks(ref _tickMarks, 360.0 / _maxDataPointCount);
        }

        protected override void ArrangeGridlines(ref Collection<AxisGridLine> gridLines)
        {
            gridLines.Clear();
            // With no data points no angle step can be derived, so the cleared collection stays
            // empty.
            if (_maxDataPointCount == 0)
                return;
            _polarAxisImpl.ArrangeGridLines(ref gridLines, 360.0 / _maxDataPointCount);
        }

        protected override void ArrangeInterlaceBands(ref Collection<AxisInterlaceBand> interlaceBands)
        {
            interlaceBands.Clear();
            // Bands are cleared first, so an axis with a zero major unit or with bands turned off
            // ends up with none.
            if (_majorUnit == 0 || !RelatedAxisControl.ShowInterlaceBands)
                return;

            _polarAxisImpl.ArrangeInterlaceBands(ref interlaceBands, 360.0 / _maxDataPointCount);
        }

        protected override void ArrangeLabels(Rect rectFinal)
        {
            _polarAxisImpl.ArrangeLabels(rectFinal, ref _labels, 360.0 / _maxDataPointCount, _maxLabelSize);
        }
    }
}
