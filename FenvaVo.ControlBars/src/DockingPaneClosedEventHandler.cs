namespace FenvaVo.ControlBars
{
	/// <summary>
	/// Represents a method that will handle the DockingPaneClosed event.
	/// </summary>
	public delegate void DockingPaneClosedEventHandler(object sender, DockingPaneClosedEventArgs e);

}
