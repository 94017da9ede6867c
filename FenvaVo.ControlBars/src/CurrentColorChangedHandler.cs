namespace FenvaVo.ControlBars
{
	/// <summary>
	/// Represents a method that will handle events when the current color is changed.
	/// </summary>
	public delegate void CurrentColorChangedHandler(object sender, CurrentColorChangedEventArgs e);
}
