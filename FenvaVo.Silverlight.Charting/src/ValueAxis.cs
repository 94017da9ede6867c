using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;


namespace FenvaVo.Silverlight.Charting
{
	/// <summary>
	/// Implements logic for managing the value axis.
	/// </summary>
	internal class ValueAxis : BaseAxis
	{
		/// <summary>
		/// Initializes a new instance of the ValueAxis class.
		/// </summary>
		public ValueAxis()
		{
			// At most nine grid lines are shown on a value axis; the base class reads this limit.
			_maxTotalLines = 9;
		}

        /// <summary>
        /// Gets the Axis type.
        /// </summary>
        public override AxisType AxisType
        {
            get
            {
                // Reports the axis as a numeric value axis; its range comes from the base
                // calculation, unchanged.
                return AxisType.Value;
            }
        }

		/// <summary>
		/// Calculates the minimum and maximum values for a value axis.
		/// </summary>
		public override void CalcMinMaxValues()
		{
			// No special calculation is required. Calls the base class.
			base.CalcMinMaxValues();
		}
	}

}
