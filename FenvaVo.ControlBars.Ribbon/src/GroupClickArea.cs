/*
 * Lists where a click can land: nowhere, either hot spot, or the group.
 */
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;

namespace FenvaVo.ControlBars.Ribbon
{
	public enum GroupClickArea
	{
		None,
		LeftHotSpot,
		RightHotSpot,
		Group,
	}
}
