using System;
using System.Windows;

namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    /// This class encapsulates functionality of Category axis.
    /// Category series spans to the left by one unit (category).
    /// The code uses the next approach - value = index + 1 so that existing nD chart logic works as fixed_range_value + 1
    /// </summary>
    internal class CategoricalAxis : BaseAxis
    {
        #region Vars
        protected bool _isDisplayDataBetweenTickMarks;
        protected int _maxDataPointCount;
        #endregion

        #region Constructor
        public CategoricalAxis()
            : base()
        {
            // Starts at 1 so the fixed-range rule below can detect that no count has been set yet.
            _maxTotalLines = 1;
            _isDisplayDataBetweenTickMarks = true;
        }
        #endregion

        #region Overridden functions
        public override void CalcMinMaxValues()
        {
            _minValue = 0;
            _maxValue = 0;

            if (RelatedAxisControl == null || RelatedAxisControl.ParentChart == null || RelatedAxisControl.ParentChart.Series == null)
                return;

            // When the range is not fixed, min and max start at 1 because category values are
            // index + 1.
            if (!IsFixedDisplayRange()) // we don't need any valid values for minVal & maxVal, only minTotalLines and maxTotalLines
            {
                _minValue = 1;
                _maxValue = 1;
            }

            _maxDataPointCount = 0;
            _maxTotalLines = 1;
            int visibleSeriesCount = 0;

            foreach (DataSeries ds in RelatedAxisControl.ParentChart.VisibleSeries)
            {
                if (RelatedAxisControl.IsSeriesDisplayedOnAxis(ds))
                {
                    visibleSeriesCount++;
                    _maxDataPointCount = Math.Max(_maxDataPointCount, ds.DataPoints.Count);

                    if (!IsFixedDisplayRange())
                    {
                        // Max becomes the largest point count of the series displayed on this
                        // axis, e.g. series of 3 and 5 points give 5.
                        _maxValue = _maxDataPointCount;
                        _maxTotalLines = Math.Max(_maxTotalLines, _maxDataPointCount);
                    }
                    else if (_maxTotalLines == 1)
                        _maxTotalLines = 65534; // the maximum index of array (or typeof(short)) cannot be as max of total lines because it requires at least one other item that stores the length value (2 bytes) that yields 65536
                }
            }

            // Drawing data between tick marks needs one more slot, so 5 categories span values up
            // to 6.
            if (IsDisplayDataBetweenTickMarks)
            {
                _maxTotalLines++;
                _maxValue = Math.Max(_maxValue, _maxDataPointCount + 1);
            }
            else
                _maxValue = Math.Max(_maxValue, _maxDataPointCount);

            OnAfterCalcMinMaxValues();
        }

        protected override void CalcMajorMinorUnits(int unitsToDisplay)
        {
            CalcMaxLabelSize();
            _majorUnit = 1; // for graphical purposes
            _minDisplayedValue = _minValue;
            _maxDisplayedValue = _maxValue;

            try
            {
                // The number of lines is the displayed span, e.g. 1 to 6 gives 5.
                _displayedLines = Math.Abs(Convert.ToInt32(_maxDisplayedValue - _minDisplayedValue));
            }
            catch
            {
                _displayedLines = Convert.ToInt32(_length / 10); // normally we have a 5% padding (so the first and the last lines are not displayed) and 5% is labels area, so _length / 10 is like a percentage
            }

            // avoid more units to display than the axis can reasonably display
            if (_displayedLines > Convert.ToInt32(_length) && _length > 0)
                _majorUnit = Convert.ToInt32(_displayedLines / (_length / 10));

            _minorUnit = _majorUnit / RelatedAxisControl.MinorUnitCount;
        }

        public override string GetDisplayedLabel(double val)
        {
            string tempStr = null;

            if (RelatedAxisControl.OnGetDisplayedLabel(val, ref tempStr) && tempStr != null)
                return tempStr;

            // Values are 1-based, so value 1 shows the first category; values outside the list
            // fall back to the base label.
            int i = Convert.ToInt32(val) - 1;
            if (i >= 0 && i < RelatedAxisControl.Categories.Count)
                return RelatedAxisControl.Categories[i].Item;
            else
                return base.GetDisplayedLabel(val);
        }
        #endregion

        #region Props
        public override bool IsDisplayDataBetweenTickMarks
        {
            get { return _isDisplayDataBetweenTickMarks; }
            set { _isDisplayDataBetweenTickMarks = value; }
        }
        #endregion
    }
}
