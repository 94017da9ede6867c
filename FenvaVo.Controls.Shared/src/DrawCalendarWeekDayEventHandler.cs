using System;

namespace FenvaVo.Controls.Shared
{
	/// <summary>
	/// Represents the method that will handle the <see cref="ControlPanelCalendar.DrawWeekDay"/> event.
	/// </summary>
	/// <param name="sender">The <see cref="System.Object"/> that triggers this event.</param>
	/// <param name="e"> The <see cref="System.EventArgs"/> that contains this event data.</param>
	public delegate void DrawCalendarWeekDayEventHandler(object sender, DrawCalendarElementEventArgs e);
}
