namespace FenvaVo.ControlBars
{
	/// <summary>
	/// Represents a method that will handle events when a dock bar row visible is changed.
	/// </summary>
	public delegate void DockBarRowVisibleChangedEventHandler(object sender, DockBarRowVisibleChangedEventArgs e);
}
