namespace FenvaVo.ControlBars
{
	using System.Windows.Forms;

	/// <summary>
	/// Represents a method that will handle events before dock operation.
	/// </summary>
	public delegate void DockEventHandler( object sender, DockEventArgs e );
}
