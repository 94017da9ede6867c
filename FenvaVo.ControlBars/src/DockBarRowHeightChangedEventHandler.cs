namespace FenvaVo.ControlBars
{
	/// <summary>
	/// Represents a method that will handle events when a dock bar row height is changed .
	/// </summary>
	public delegate void DockBarRowHeightChangedEventHandler(object sender, DockBarRowHeightChangedEventArgs e);
}
