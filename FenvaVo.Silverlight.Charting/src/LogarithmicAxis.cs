/*
 * Computes the value range and units of a logarithmic axis. CalcMinMaxValues takes the smallest
 * positive minimum and the largest maximum of the visible series shown on this axis.
 * OnAfterCalcMinMaxValues then applies any fixed limits, with positive fallbacks.
 * CalcMajorMinorUnits picks the major unit, either a fixed value or the log base raised to a whole
 * power that leaves room for labels. It then calls CalcMinMaxDisplayedValues to round the range
 * out to powers of that unit.
 */
using System;

namespace FenvaVo.Silverlight.Charting
{
	/// <summary>
	/// Represents logarithmic axis
	/// </summary>
    internal class LogarithmicAxis : BaseAxis
    {
        #region Public Properties

		/// <summary>
		/// Gets if it is log scale
		/// </summary>
        public override bool IsLogScale
        {
            get
            {
                return true;
            }
        }

		/// <summary>
		/// Gets AxisType
		/// </summary>
        public override AxisType AxisType
        {
            get
            {
                return AxisType.Logarithmic;
            }
        }

        #endregion


        #region Public Methods

		/// <summary>
        /// Calculates min and max values
		/// </summary>
        public override void CalcMinMaxValues()
        {
            // Starting at positive infinity and the smallest positive double lets any real series
            // value replace them. If the chart or its series are missing, these start values
            // remain and the fixed limits are not applied.
            _minValue = double.PositiveInfinity;
            _maxValue = Double.Epsilon;

            if (RelatedAxisControl == null ||
                RelatedAxisControl.ParentChart == null ||
                RelatedAxisControl.ParentChart.Series == null)
                return;

            double dblMinA;
            double dblMaxA;
            foreach (DataSeries ds in RelatedAxisControl.ParentChart.VisibleSeries)
            {
                dblMinA = 0;
                dblMaxA = 0;

                if (RelatedAxisControl.IsSeriesDisplayedOnAxis(ds))
                {
                    dblMinA = ds.ChartSeries.GetMinValue(RelatedAxisControl.ComponentIndex);
                    dblMaxA = ds.ChartSeries.GetMaxValue(RelatedAxisControl.ComponentIndex);

                    // Zero, negative and NaN minimums are skipped because they have no logarithm.
                    if (dblMinA > 0 && !double.IsNaN(dblMinA))
                    {
                        _minValue = Math.Min(_minValue, dblMinA);
                    }

                    if (!double.IsNaN(dblMaxA))
                    {
                        _maxValue = Math.Max(_maxValue, dblMaxA);
                    }
                }
            }

			// With no positive minimum, or no maximum above the start value, the range falls back
			// to Epsilon up to 1.
			if (double.IsInfinity(_minValue))
			{
				_minValue = Double.Epsilon;
			}
			if (_maxValue == Double.Epsilon)
            {
                _maxValue = 1;
            }

            OnAfterCalcMinMaxValues();
        }

        #endregion


        #region Protected Members

        /// <summary>
        /// Override of OnAfterCalcMinMaxValues
        /// </summary>
        protected override void OnAfterCalcMinMaxValues()
        {
            // Fixed limits replace the computed ones, but a non-positive fixed minimum becomes
            // Epsilon and a non-positive fixed maximum becomes 1.
            if (RelatedAxisControl.IsFixedMinimumDisplayValue)
            {
                _minValue = RelatedAxisControl.FixedMinimumDisplayValue;
                if (_minValue <= 0)
                {
                    _minValue = Double.Epsilon;
                }
            }
            
            if (RelatedAxisControl.IsFixedMaximumDisplayValue)
            {
                _maxValue = RelatedAxisControl.FixedMaximumDisplayValue;
                if (_maxValue <= 0)
                {
                    _maxValue = 1;
                }
            }
        }

		/// <summary>
		/// Calculates values displayed on axis based on axis length
		/// </summary>
		/// <param name="bCalcMinDisplayedValue">Are min value is calculated here.</param>
		protected override void CalcMinMaxDisplayedValues(bool bCalcMinDisplayedValue, double approximation)
		{
			// The top is the major unit raised to the ceiling of CalcLog of the maximum. The
			// bottom uses the floor of CalcLog of the minimum minus one, so the axis always
			// extends one extra power below the data.
			double dblDisplayedValue = Math.Ceiling(CalcLog(_maxValue));
			_maxDisplayedValue = Math.Pow(_majorUnit, dblDisplayedValue);

			if (_minValue <= 0)
			{
				_minDisplayedValue = Double.Epsilon;
                return;
			}

			dblDisplayedValue = Math.Floor(CalcLog(_minValue));
			dblDisplayedValue--;
			_minDisplayedValue = Math.Pow(_majorUnit, dblDisplayedValue);
		}

		/// <summary>
		/// Calculates major and minor units based on axis length
		/// </summary>
		/// <param name="unitsToDisplay">Units to display</param>
		protected override void CalcMajorMinorUnits(int unitsToDisplay)
		{
			if (_length == 0 ||
                _minValue == _maxValue && _maxValue == 0)
				return;

			_displayedLines = GetNumberOfUnitsToDisplay(unitsToDisplay);
			if (_displayedLines == 0)
				return;

			if (RelatedAxisControl.IsFixedMajorUnit)
			{
				_majorUnit = RelatedAxisControl.FixedMajorUnit;
				CalcMinMaxDisplayedValues(true, STANDARD_APPROXIMATION);
			}
			else
			{
				// By default both units equal the log base, and the minor line count is the base
				// minus one, truncated; a base of 10 gives 9.
				_majorUnit = RelatedAxisControl.LogScaleBase;
                _minorUnit = RelatedAxisControl.LogScaleBase;
                RelatedAxisControl.MinorUnitCount = (int)(RelatedAxisControl.LogScaleBase - 1);
				CalcMinMaxDisplayedValues(true, STANDARD_APPROXIMATION);

				CalcMaxLabelSize();
				// Each label is given 1.2 times its height or width. dblMul is how many log units
				// one label needs on the available length; rounding it up and raising the base to
				// it spaces the labels so they fit. With a 24 pixel label, a log range of 4 and
				// 400 pixels, dblMul is 0.24 and the unit stays the base. At 60 pixels dblMul is
				// 1.6 and the unit becomes the base squared.
				double dblLabelSize = IsVertical() ? _maxLabelSize.Height * 1.2 : _maxLabelSize.Width * 1.2;
				if (dblLabelSize > 0)
				{
                    double dblLength = IsVertical() ? _length - _maxLabelSize.Height / 2 : _length - _maxLabelSize.Width;
					if (dblLength < 0)
						dblLength = 1;

					double dblLogRange = CalcLog(_maxDisplayedValue) - CalcLog(_minDisplayedValue);
					double dblMul = dblLabelSize * dblLogRange / dblLength;

                    _minorUnit = _majorUnit = Math.Pow(_majorUnit, Math.Ceiling(dblMul));
				}
			}
		}

        #endregion


        #region Constructor

        public LogarithmicAxis()
        { }

        #endregion
    }
}
