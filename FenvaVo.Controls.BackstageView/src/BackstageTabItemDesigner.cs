/*
 * Designer for backstage tab items that hides a list of inherited toolbar-button properties from
 * design-time editing. It extends the toolbar button designer and overrides only the property
 * filtering step.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Media;
using System.Collections;
using System.Drawing.Design;
using System.Drawing.Drawing2D;


using FenvaVo.Controls.Shared;
using FenvaVo.Visualization;
using FenvaVo.ControlBars;
using FenvaVo.ControlBars.Design;

using System.ComponentModel.Design;


using System.ComponentModel.Design.Serialization;

namespace FenvaVo.Controls.BackstageView
{
	public class BackstageTabItemDesigner : DORVANEXToolbarButtonDesigner
	{
		protected override void PostFilterProperties(IDictionary properties)
		{
			// Base filtering runs first, so the names below are cleared from the set it has
			// already produced.
			base.PostFilterProperties(properties);

			ClearProperty(properties, "CanStretch");
			// Checked is hidden here; the drawn checked state comes from IsSelected instead.
			ClearProperty(properties, "Checked");
			ClearProperty(properties, "CollapseState");
			ClearProperty(properties, "DisabledLargeImage");
			ClearProperty(properties, "Exclusive");
			ClearProperty(properties, "IgnoreImageArea");
			ClearProperty(properties, "IsItemList");
			ClearProperty(properties, "IsWindowPositionMenu");
			ClearProperty(properties, "MaxAllowedCollapseState");
			ClearProperty(properties, "MinAllowedCollapseState");
			ClearProperty(properties, "MenuImage");
			ClearProperty(properties, "SerializeItemList");
			ClearProperty(properties, "ShowImage");
			ClearProperty(properties, "ShowText");
			ClearProperty(properties, "ReplaceDefaultCommand");
			ClearProperty(properties, "TooltipText");
			ClearProperty(properties, "Visible");
			ClearProperty(properties, "VisualState");
			ClearProperty(properties, "Wrap");
			ClearProperty(properties, "IsSeparator");
			ClearProperty(properties, "LargeImage");
			ClearProperty(properties, "IgnoreLargeIconsMode");
			ClearProperty(properties, "InternalImageID");
			ClearProperty(properties, "LargeImageMode");
		}
		
	}
}
