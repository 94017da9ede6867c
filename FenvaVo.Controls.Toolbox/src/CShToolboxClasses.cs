namespace FenvaVo.Controls.Toolbox
{
	/// <summary>
	/// The values are stated explicitly, so renumbering them would change what existing code reads.
	/// </summary>
	public enum ToolboxMode
	{
		VSDotNet2003Mode = 0,
		VS2005Mode = 1
	}

	public enum ToolboxGroupMode
	{
		StandardMode = 0,
		PaletteMode = 1
	}

	// Item has been clicked delegate handler
	public delegate void ToolboxItemClickHandler(object sender, ToolboxItemClickEventArgs e);


}
