namespace FenvaVo.ControlBars
{
    /// <summary>
    /// Represents a method that will handle events before addding font.
    /// </summary>
	public delegate void BeforeAddFontEventHandler(object sender, BeforeAddFontEventArgs e);
}
