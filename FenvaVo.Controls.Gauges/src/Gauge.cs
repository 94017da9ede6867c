using System;
using System.ComponentModel;
using System.Windows.Forms;
namespace FenvaVo.Controls.Gauges
{
	/// <summary>
	/// The control a Scale lies on. The scale is laid out in its client area; pointers ask it to
	/// repaint and tell its CustomColors when their colours change.
	/// </summary>
	[ToolboxItem(false)]
	public class Gauge : Control
	{
		private readonly GaugeColors _customColors = new GaugeColors();
		public GaugeColors CustomColors
		{
			get
			{
				return _customColors;
			}
		}
	}
	/// <summary>
	/// The colours set on the gauge's parts. OnChangeColors tells listeners that one changed.
	/// </summary>
	public class GaugeColors
	{
		public event EventHandler ColorsChanged;
		public void OnChangeColors()
		{
			if(ColorsChanged != null)
				ColorsChanged(this, EventArgs.Empty);
		}
	}
}
