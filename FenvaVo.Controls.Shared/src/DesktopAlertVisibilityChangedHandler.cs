namespace FenvaVo.Controls.Shared
{
	/// <summary>
	/// Represents the method that will handle the <see cref="FenvaVo.Controls.Shared.DesktopAlert.VisibleChanged"/> event.
	/// </summary>
	/// <param name="sender">The <see cref="System.Object"/> that triggers this event.</param>
	/// <param name="e"> The <see cref="System.EventArgs"/> that contains this event data.</param>
	public delegate void DesktopAlertVisibilityChangedHandler(object sender, System.EventArgs e);
}
