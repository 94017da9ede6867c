using System;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace FenvaVo.ControlBars
{
	public partial class ToolbarSpinButton
	{
		/// <summary>
		/// Creates a spin button for values from 0 to 100 in steps of 1, starting at 0. Holding an
		/// arrow repeats the step every 200 ms, twice as fast after every 5 repeats.
		/// </summary>
		public ToolbarSpinButton()
		{
			m_pageTimer = new Timer();
			m_pageTimer.Interval = m_initialTimerInterval;
			m_pageTimer.Tick += new EventHandler(OnPageTimerTick);
			m_value = 0;
			m_increment = 1;
			m_minimum = 0;
			m_maximum = 100;
			m_measureUnits = "";
			m_accelerator = 2;
			m_acceleratorStep = 5;
			m_controlText = FormatValue();
		}

		/// <summary>
		/// Reads a saved spin button (the keys GetObjectData writes).
		/// </summary>
		protected ToolbarSpinButton(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			m_pageTimer = new Timer();
			m_pageTimer.Interval = m_initialTimerInterval;
			m_pageTimer.Tick += new EventHandler(OnPageTimerTick);
			m_accelerator = 2;
			m_acceleratorStep = 5;
			m_increment = info.GetDouble("Increment");
			m_minimum = info.GetDouble("Minimum");
			m_maximum = info.GetDouble("Maximum");
			m_measureUnits = info.GetString("MeasureUnits") ?? "";
			m_value = info.GetDouble("Value");
			m_controlText = FormatValue();
		}
	}
}
