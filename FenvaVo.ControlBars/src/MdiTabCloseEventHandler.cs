namespace FenvaVo.ControlBars
{
    /// <summary>
    /// Represents a method that will handle events after closing MDI tab.
    /// </summary>
	public delegate void MdiTabCloseEventHandler( object sender, MdiTabCloseEventArgs e );
}
