namespace FenvaVo.Silverlight.Charting
{
	using System.Collections.ObjectModel;
	using System.Windows;
	using FenvaVo.Silverlight.Charting;
	using FenvaVo.Silverlight.Common;

	/// <summary>
	/// Represents the axis that displays polar coordinates.
	/// </summary>
	internal class PolarAxis : ValueAxis
	{
		private PolarAxisImpl _polarAxisImpl;

		/// <summary>
		/// Initializes the new instance of <see cref="PolarAxis"/> class.
		/// </summary>
		public PolarAxis()
		{
			this._polarAxisImpl = new PolarAxisImpl(this);
		}
		
		/// <summary>
		/// Gets the type of the axis.
		/// </summary>
		/// <value>The type of the axis.</value>
		public override AxisType AxisType
		{
			get { return FenvaVo.Silverlight.Charting.AxisType.Polar; }
		}

		/// <summary>
		/// Returns the angle of the value taking into account the settings of the polar axis.
		/// </summary>
		/// <param name="value">The value of coordinate.</param>
		/// <returns></returns>
		public override double GetAngleFromValue(double value)
		{
			// Axis values are degrees and are returned as radians.
			return MathUtils.dorvanex_deg2rad(value);
		}
		
		/// <summary>
		/// Updates the plot area rect if needed.
		/// </summary>
		/// <param name="rectDiagram">The diagram rect.</param>
		/// <param name="rectPlot">The plot area rect.</param>
		/// <returns></returns>
		public override Rect UpdatePlotAreaRect(Rect rectDiagram, Rect rectPlot)
		{
			this._rectDiagram = rectDiagram;
			return this._polarAxisImpl.UpdatePlotAreaRect(rectPlot, this._maxLabelSize);
		}

		/// <summary>
		/// Calculates the major and minor units.
		/// </summary>
		/// <param name="unitsToDisplay">Current estimate of the number of units to display.</param>
		protected override void CalcMajorMinorUnits(int unitsToDisplay)
		{
			// RelatedAxisControl may not be set yet, so it is checked here as well as below.
			this._majorUnit = (this.RelatedAxisControl != null && this.RelatedAxisControl.IsFixedMajorUnit) ? this.RelatedAxisControl.FixedMajorUnit : 30;

			if (this.RelatedAxisControl != null)
			{
				// A fixed or default 30 degree unit with 3 minor units gives 10 degree minor
				// ticks.
				this._minorUnit = this._majorUnit / this.RelatedAxisControl.MinorUnitCount;
			}
			else //RelatedAxisControl==null
			{
				this._minorUnit = this._majorUnit / 2;
			}

			// The arguments are ignored; the range is always 0 to 360 degrees.
			this.CalcMinMaxDisplayedValues(true, 1);
		}

		/// <summary>
		/// Calculates the minimum and maximum axis values to display in the plot area.
		/// </summary>
		/// <param name="bCalcMinDisplayedValue">false for max value calculation; otherwise, true.</param>
		/// <param name="approximation">The approximation.</param>
		protected override void CalcMinMaxDisplayedValues(bool bCalcMinDisplayedValue, double approximation)
		{
			this._minDisplayedValue = 0;
			this._maxDisplayedValue = 360;
		}
		
		/// <summary>
		/// Arranges the axis shape.
		/// </summary>
		/// <param name="rectFinal">The rect final.</param>
		protected override void ArrangeAxisShape(Rect rectFinal)
		{
			this._polarAxisImpl.ArrangeAxisShape(rectFinal, ref this._shape);
		}
		
		/// <summary>
		/// Arranges the tick marks.
		/// </summary>
		protected override void ArrangeTickMarks()
		{
			if (this._majorUnit == 0)
			{
				return;
			}

			this._polarAxisImpl.ArrangeTickMarks(ref this._tickMarks, this._majorUnit);
		}

		/// <summary>
		/// Arranges the gridlines.
		/// </summary>
		/// <param name="gridLines">The grid lines.</param>
		protected override void ArrangeGridlines(ref Collection<AxisGridLine> gridLines)
		{
			// A zero unit would make the spacing loop endless or divide by zero.
			if (this._majorUnit == 0)
			{
				return;
			}

			this._polarAxisImpl.ArrangeGridLines(ref gridLines, this._majorUnit);
		}

		/// <summary>
		/// Arranges the interlace bands.
		/// </summary>
		/// <param name="interlaceBands">The interlace bands.</param>
		protected override void ArrangeInterlaceBands(ref Collection<AxisInterlaceBand> interlaceBands)
		{
			// Cleared first so bands from an earlier arrange do not remain when they are turned
			// off.
			interlaceBands.Clear();

			if (this._majorUnit == 0 || !this.RelatedAxisControl.ShowInterlaceBands)
			{
				return;
			}

			this._polarAxisImpl.ArrangeInterlaceBands(ref interlaceBands, this._majorUnit);
		}
		
		/// <summary>
		/// Arranges the labels.
		/// </summary>
		/// <param name="rectFinal">The rect final.</param>
		protected override void ArrangeLabels(Rect rectFinal)
		{
			if (this._majorUnit == 0)
			{
				return;
			}

			this._polarAxisImpl.ArrangeLabels(rectFinal, ref this._labels, this._majorUnit, this._maxLabelSize);
		}
	}
}
