#region Using directives
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
#endregion

namespace FenvaVo.Silverlight.Charting
{
	/// <summary>
	/// Represents a date axis that displays date time values.
	/// </summary>
	internal class DateTimeAxis : ValueAxis
	{
		protected double _minDataPointDistance;
		protected int _maxDataPointCount;

		/// <summary>
		/// Initializes the new instance of <see cref="DateTimeAxis"/> class.
		/// </summary>
		public DateTimeAxis()
		{
			// MaxValue means no distance between data points has been found yet.
			this._minDataPointDistance = double.MaxValue;
		}

		/// <summary>
		/// Gets the type of the axis.
		/// </summary>
		/// <value>The type of the axis.</value>
		public override AxisType AxisType
		{
			get { return FenvaVo.Silverlight.Charting.AxisType.DateTime; }
		}

		/// <summary>
		/// Returns the size of base unit.
		/// </summary>
		/// <returns></returns>
		public override double GetBaseUnitSize()
		{
			return this._majorUnit;
		}

		/// <summary>
		/// Returns the unit size.
		/// </summary>
		/// <returns></returns>
		public override double GetUnitSize()
		{
			if (this._displayedLines == 0)
			{
				return 0;
			}

			// Pixels per value unit, e.g. 300 px over 6 lines of 0.5 days gives 100 px per day.
			return this._length / this._displayedLines / this._majorUnit;
		}

		/// <summary>
		/// Return the label for the specified value.
		/// </summary>
		/// <param name="val">The value.</param>
		/// <returns></returns>
		public override string GetDisplayedLabel(double val)
		{
			string str = null;
			// A label from the control's handler takes priority over formatting.
			if (this.RelatedAxisControl.OnGetDisplayedLabel(val, ref str) && str != null)
			{
				return str;
			}

			try
			{
				// Values are OLE Automation dates, i.e. days since 30 Dec 1899; out-of-range
				// values throw and fall back to the raw number.
				DateTime date = DateTime.FromOADate(val);

				if (this.RelatedAxisControl.AxisLabelFormatString != null && this.RelatedAxisControl.AxisLabelFormatProvider != null)
				{
					str = date.ToString(this.RelatedAxisControl.AxisLabelFormatString, this.RelatedAxisControl.AxisLabelFormatProvider);
				}
				else if (this.RelatedAxisControl.AxisLabelFormatString != null)
				{
					str = date.ToString(this.RelatedAxisControl.AxisLabelFormatString);
				}
				else
				{
					// "t" is the short time pattern of the current culture.
					str = date.ToString("t");
				}
			}
			catch (Exception)
			{
				str = val.ToString();
			}

			return str;
		}

		

		/// <summary>
		/// Executed after calcMinMaxValues method executes.
		/// </summary>
		protected override void OnAfterCalcMinMaxValues()
		{
			base.OnAfterCalcMinMaxValues();

			// Reset first so that distances from series no longer shown do not carry over.
			this._minDataPointDistance = double.MaxValue;
			if (this.RelatedAxisControl != null && this.RelatedAxisControl.ParentChart != null && this.RelatedAxisControl.ParentChart.Series != null)
			{
				foreach (DataSeries ds in this.RelatedAxisControl.ParentChart.VisibleSeries)
				{
					if (this.RelatedAxisControl.IsSeriesDisplayedOnAxis(ds))
					{
						this._minDataPointDistance = Math.Min(this._minDataPointDistance, ds.MinDataPointDistance);
					}
				}
			}
		}

		/// <summary>
		/// Calculates the minimum and maximum values from all UI elements that are plotted on the axis.
		/// </summary>
		public override void CalcMinMaxValues()
		{
			// Must be set before the base call, which can lead to GetNumberOfUnitsToDisplay
			// reading it.
			this._maxDataPointCount = 0;
			foreach (DataSeries ds in this.RelatedAxisControl.ParentChart.VisibleSeries)
			{
				if (this.RelatedAxisControl.IsSeriesDisplayedOnAxis(ds))
				{
					this._maxDataPointCount = Math.Max(this._maxDataPointCount, ds.DataPoints.Count);
				}
			}

			base.CalcMinMaxValues();
		}

		/// <summary>
		/// Calculates the number of units to display.
		/// </summary>
		/// <param name="unitsToDisplay">Current estimate of the number of units to display.</param>
		/// <returns></returns>
		protected override int GetNumberOfUnitsToDisplay(int unitsToDisplay)
		{
			if (this.IsFixedUnitCount())
			{
				return this.GetFixedUnitCount();
			}
			else
			{
				int unitsToDisplay1 = base.GetNumberOfUnitsToDisplay(unitsToDisplay);
				// Raises the line count to the point count so a large major unit does not merge
				// neighbouring points.
				if (this.RelatedAxisControl != null &&
						!this.RelatedAxisControl.IsFixedMajorUnit && 
						!this.RelatedAxisControl.IsFixedIntervalWidth &&
						unitsToDisplay1 < this._maxDataPointCount)
				{ //this ie used in case if the MajorUnit is bigger than the distance beetween data points.
					unitsToDisplay1 = this._maxDataPointCount;
				}

				return unitsToDisplay1;
			}
		}

		/// <summary>
		/// Calculates the major and minor units.
		/// </summary>
		/// <param name="unitsToDisplay">Current estimate of the number of units to display.</param>
		protected override void CalcMajorMinorUnits(int unitsToDisplay)
		{
			// The base units are skipped only when no point distance is known and a fixed interval
			// width is set.
			if (double.MaxValue != this._minDataPointDistance || 
				this.RelatedAxisControl.IsFixedMajorUnit || 
				!this.RelatedAxisControl.IsFixedIntervalWidth)
			{
				base.CalcMajorMinorUnits(unitsToDisplay);
			}

			if (!this.RelatedAxisControl.IsFixedMajorUnit && !this.RelatedAxisControl.IsFixedIntervalWidth)
			{
				// A nonzero allowed minimum keeps the base result, including its display range.
				if (this.RelatedAxisControl.MinAllowedMajorUnit != 0)
				{
					return;
				}

				if (double.MaxValue != this._minDataPointDistance && this._minDataPointDistance != 0.0)
				{
					// The major unit becomes the smallest gap between points, so each point can
					// fall on its own line.
					this._majorUnit = this._minDataPointDistance;
					this._minorUnit = this._majorUnit / this.RelatedAxisControl.MinorUnitCount;
				}

				if (!this.RelatedAxisControl.IsFixedMinimumDisplayValue)
				{
					// One unit of padding on each side keeps the end points off the axis edges.
					this._minDisplayedValue = this._minValue - this._majorUnit;
				}

				if (!this.RelatedAxisControl.IsFixedMaximumDisplayValue)
				{
					this._maxDisplayedValue = this._maxValue + this._majorUnit;
				}

				if (double.MaxValue == this._minDataPointDistance || this._minDataPointDistance == 0.0)
				{
					this._displayedLines = this.GetNumberOfUnitsToDisplay(unitsToDisplay);
				}
				else
				{
					// E.g. range 0..10 padded to -1..11 with a unit of 1 gives 12 lines.
					this._displayedLines = Convert.ToInt32((this._maxDisplayedValue - this._minDisplayedValue) / this._majorUnit);
				}

				// At least 2 lines, so the unit size never has zero lines to divide by.
				if (this._displayedLines < 2)
					this._displayedLines = 2;
			}
		}
	}
}
