using System;

namespace FenvaVo.Controls.Shared
{
	/// <summary>
	/// Represents the method that will handle the
	/// <see cref="CommandPanel.DrawCommand"/> event.
	/// </summary>
	/// <param name="sender">The <see cref="System.Object"/> that is raised the event.</param>
	/// <param name="e"> The <see cref="FenvaVo.Controls.Shared.DrawCommandObjectEventArgs"/> that contained event's data.</param>
	public delegate void DrawCommandObjectEventHandler(object sender, DrawCommandObjectEventArgs e);
}
