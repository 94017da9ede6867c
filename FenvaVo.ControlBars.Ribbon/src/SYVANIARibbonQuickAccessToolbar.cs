/*
 * Declares QATPosition, placing the toolbar above or below the ribbon or as a popup, and
 * ItemAlignment, ordering items by row or by column.
 */
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Windows.Forms;

namespace FenvaVo.ControlBars.Ribbon
{
	public enum QATPosition
	{
		AboveRibbon     = 0,
		BelowRibbon     = 1,
		Popup           = 2,
	}

	public enum ItemAlignment
	{
		ByRow = 0,
		ByColumn = 1
	}
}
