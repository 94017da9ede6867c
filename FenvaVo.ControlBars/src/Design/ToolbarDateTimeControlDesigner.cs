/*
 * Trims the design-time property list for a date-time toolbar item by deleting named entries after
 * the base designer has handled it. PostFilterProperties removes a fixed set of names, then checks
 * the designer host's root form for a ribbon control and removes two more names only when one is
 * found, and ends with a last fixed set. ClearProperty does every removal, so a name that is
 * absent is skipped.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace FenvaVo.ControlBars.Design
{
    public class ToolbarDateTimeControlDesigner : System.ComponentModel.Design.ComponentDesigner
    {
        public ToolbarDateTimeControlDesigner()
        {
        }

        protected override void PostFilterProperties(IDictionary properties)
        {
            // Lets the base designer finish its own filtering before any entries are removed.
            base.PostFilterProperties (properties);

            ClearProperty(properties, "Pressed");
            ClearProperty(properties, "Checked");
            ClearProperty(properties, "IsItemList");
            ClearProperty(properties, "Exclusive");
            ClearProperty(properties, "IsSeparator");
            ClearProperty(properties, "IsWindowPositionMenu");
            ClearProperty(properties, "PopupMenuButtons");
            ClearProperty(properties, "SerializeItemList");
            ClearProperty(properties, "ShortcutsCollection");
            ClearProperty(properties, "ShowTextWithDescription");
            //remove item-list properties
            ClearProperty(properties, "MaxItemListDisplayedItems");
            ClearProperty(properties, "MaxItemListItems");
            ClearProperty(properties, "NumberItemList");

            // A designer root that is not a Form has no controls to scan, so the loop is skipped.
            Form form = DORVANEXCommandbarManagerDesigner.GetDesignerHost().RootComponent as Form;
            for (int i = 0; form != null && i < form.Controls.Count; i++)
            {
                // Only the form's direct child controls are tested, so a ribbon nested inside
                // another container is not found here.
                if (FenvaVo.Shared.GlobalUtils.IsInstanceOfType(form.Controls[i], FenvaVo.Shared.ObjectName.RibbonControlName))
                {
                    ClearProperty(properties, "VisualState");
                    ClearProperty(properties, "CanAddToCustomizeList");
                    // One ribbon is enough, so the scan stops at the first match.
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
            if (properties.Contains( propName ))
                properties.Remove( propName );
        }
    }
}
