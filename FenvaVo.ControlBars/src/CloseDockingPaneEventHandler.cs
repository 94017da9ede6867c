namespace FenvaVo.ControlBars
{
	/// <summary>
	/// Represents a method that will handle events when a docking pane is closed.
	/// </summary>
	public delegate void CloseDockingPaneEventHandler(object sender, CloseDockingPaneEventArgs e);
}
