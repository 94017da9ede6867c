/*
 * Hides properties from the design-time property list of a spin-button toolbar item.
 * PostFilterProperties removes a fixed set of names, then looks through the designer host's root
 * form for a ribbon control. If one is there, it also removes VisualState and
 * CanAddToCustomizeList before removing a last fixed set. Every removal goes through
 * ClearProperty, which skips names that are not present.
 */
using System;
using System.Collections;

namespace FenvaVo.ControlBars.Design
{
	public class ToolbarSpinButtonDesigner : System.ComponentModel.Design.ComponentDesigner
	{
		public ToolbarSpinButtonDesigner()
		{
		}

		protected override void PostFilterProperties(IDictionary properties)
		{
			// The base filtering runs before any entry is removed.
			base.PostFilterProperties (properties);

			ClearProperty(properties, "Checked");
			ClearProperty(properties, "Pressed");
			ClearProperty(properties, "Popup");
			ClearProperty(properties, "Exclusive");
			ClearProperty(properties, "IsItemList");
			ClearProperty(properties, "IsSeparator");
			ClearProperty(properties, "IsWindowPositionMenu");
			ClearProperty(properties, "PopupMenuButtons");
			ClearProperty(properties, "ReplaceDefaultCommand");
			ClearProperty(properties, "SerializeItemList");
			ClearProperty(properties, "ShortcutsCollection");
			ClearProperty(properties, "MaxItemListDisplayedItems");
			ClearProperty(properties, "MaxItemListItems");
			ClearProperty(properties, "NumberItemList");
			ClearProperty(properties, "ArrowRect");
			ClearProperty(properties, "LargeIconArea");

			// A designer root that is not a Form is not searched for a ribbon, so the
			// loop is skipped.
			System.Windows.Forms.Form form = DORVANEXCommandbarManagerDesigner.GetDesignerHost().RootComponent as System.Windows.Forms.Form;
			for (int i = 0; form != null && i < form.Controls.Count; i++)
			{
				// Only direct children of the root form are checked, and the first ribbon found
				// ends the scan because the two removals only need doing once.
				if (FenvaVo.Shared.GlobalUtils.IsInstanceOfType(form.Controls[i], FenvaVo.Shared.ObjectName.RibbonControlName))
				{
					ClearProperty(properties, "VisualState");
					ClearProperty(properties, "CanAddToCustomizeList");
					break;
				}
			}

			ClearProperty(properties, "KeyTip");
			ClearProperty(properties, "KeyTipSplit");
			ClearProperty(properties, "CollapseState");
			ClearProperty(properties, "MaxAllowedCollapseState");
			ClearProperty(properties, "MinAllowedCollapseState");
		}

		protected void ClearProperty(IDictionary properties, string propName)
		{
			if (properties.Contains(propName))
				properties.Remove(propName);
		}
	}
}
