/*
 * Declares shared property list types: item feature flags, the area of an item a click hit, and
 * handler delegates for validation, selection change and tooltip text requests.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Resources;
using System.Drawing.Drawing2D;
using System.Drawing.Design;

namespace FenvaVo.Controls.PropertyList
{
	/// <summary>
	/// Values are distinct bits, so they combine: PropHasList | PropHasButton is 3.
	/// </summary>
	[Flags]
	public enum PropertyFlags
	{
		PropNoFlags = 0,
		PropHasList = 1,
		PropHasButton = 2,
		PropHasSpin = 4,
		PropHasCustomPopup = 8,
	}

	public enum ItemClickArea
	{
		ClickExpandBox = 0,
		ClickName = 1,
		ClickValue = 2
	}

	public delegate void ValidatePropertyHandler(object sender, ValidatePropertyEventArgs e);
	public delegate void SelectionChangedHandler(object sender, SelectionChangeEventArgs e);
	public delegate void NeedTipTextHandler(object sender, NeedTipTextEventArgs e);
}
