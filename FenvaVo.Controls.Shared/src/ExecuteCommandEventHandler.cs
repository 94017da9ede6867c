using System;

namespace FenvaVo.Controls.Shared
{
	/// <summary>
	/// Represents the method that will handle the
	/// <see cref="CommandPanel.ExecuteCommand"/> event.
	/// </summary>
	/// <param name="sender">The <see cref="System.Object"/> that is raised the event.</param>
	/// <param name="e"> The <see cref="FenvaVo.Controls.Shared.ExecuteCommandEventArgs"/> that contained event's data.</param>
	public delegate void ExecuteCommandEventHandler(object sender, ExecuteCommandEventArgs e);
}
