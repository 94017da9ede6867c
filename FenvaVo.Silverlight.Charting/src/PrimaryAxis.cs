using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace FenvaVo.Silverlight.Charting
{
	/// <summary>
	/// The horizontal primary axis of a chart.
	/// </summary>
	public class PrimaryXAxis : ChartAxis
	{
		/// <summary>
		/// Initializes a new instance of the PrimaryXAxis class.
		/// </summary>
		public PrimaryXAxis()
		{
			// CommonInit runs first so that the id, orientation and component index set below are
			// not replaced by its shared defaults.
			CommonInit();
			_id = 1;
			_isVertical = false;
			_componentIndex = AxisComponentIndex.X;
		}

		internal override AxisComponentIndex DefaultComponentIndex
		{
			get
			{
				return AxisComponentIndex.X;
			}
		}

	}

	/// <summary>
	/// The vertical primary axis of a chart.
	/// </summary>
	public class PrimaryYAxis : ChartAxis
	{
		/// <summary>
		/// Initializes a new instance of the PrimaryYAxis class.
		/// </summary>
		public PrimaryYAxis()
		{
			CommonInit();
			_id = 2;
			// Orientation and component index must agree with DefaultComponentIndex, which also
			// returns Y.
			_isVertical = true;
			// Interlace bands are turned on only for the vertical axis; the horizontal axis keeps
			// the shared default.
			ShowInterlaceBands = true;
			_componentIndex = AxisComponentIndex.Y;
		}

		internal override AxisComponentIndex DefaultComponentIndex
		{
			get
			{
				return AxisComponentIndex.Y;
			}
		}
	}
}
