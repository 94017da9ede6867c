/*
 * Pairs one tick value with the TextBlock that displays it; both are created in the constructor
 * and exposed read-only.
 */
using System.Windows.Controls;

namespace FenvaVo.Silverlight.Charting
{
	/// <summary>
	/// Axis label for one tick.
	/// </summary>
	public class AxisLabel
	{
		private TextBlock _text;
		private double _value;

		public AxisLabel(double val)
		{
			_text = new TextBlock();
			// Top-left alignment keeps the text block's position anchored at its top-left corner
			// rather than stretched or centred.
			_text.VerticalAlignment = System.Windows.VerticalAlignment.Top;
			_text.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
			_value = val;
		}

		public System.Windows.Controls.TextBlock LabelText
		{
			get { return _text; }
		}

		public double Value
		{
			get { return _value; }
		}
	}
	
}
