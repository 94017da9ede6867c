/*
 * Pairs one tick value with a newly created, empty Path shape for its gridline; both are fixed at
 * construction and are exposed read-only.
 */
using System.Windows.Shapes;

namespace FenvaVo.Silverlight.Charting
{
	/// <summary>
	/// Gridline for one tick.
	/// </summary>
	public class AxisGridLine
	{
		private double _value;
		private Shape _shape;

		public AxisGridLine(double val)
		{
			_value = val;
			_shape = new Path();
		}

		public Shape GridLineShape
		{
			get { return _shape; }
		}

		public double Value
		{
			get { return _value; }
		}
	}
}
