/*
 * Hides a fixed list of properties from the design-time property list of a progress-bar toolbar
 * item. PostFilterProperties lets the base designer filter first, then removes each listed name
 * through ClearProperty, which checks the key first so a name the component lacks is ignored.
 * Unlike the date-time and spin designers, the removals here do not depend on what the designer
 * host contains.
 */
using System;
using System.Collections;

namespace FenvaVo.ControlBars.Design
{
	public class ToolbarProgressBarButtonDesigner : System.ComponentModel.Design.ComponentDesigner
	{
		public ToolbarProgressBarButtonDesigner()
		{
		}

		protected override void PostFilterProperties(IDictionary properties)
		{
			// Lets the base designer finish its own filtering before any entries are removed.
			base.PostFilterProperties (properties);

			ClearProperty(properties, "Pressed");
			ClearProperty(properties, "CanExecuteDefaultCommand");
			ClearProperty(properties, "ClosePopupMenuOnClick");
			ClearProperty(properties, "CollapseState");
			ClearProperty(properties, "FirstInGroup");
			ClearProperty(properties, "FixedPopupMenuTop");
			ClearProperty(properties, "GroupIndexInCategoryList");
			ClearProperty(properties, "HorzOnly");
			ClearProperty(properties, "IgnoreLargeIconsMode");
			ClearProperty(properties, "InternalImageID");
			ClearProperty(properties, "LargeImageMode");
			ClearProperty(properties, "LastInGroup");
			ClearProperty(properties, "Margin");
			ClearProperty(properties, "MaxAllowedCollapseState");
			ClearProperty(properties, "MenuAlwaysBelow");
			ClearProperty(properties, "MinAllowedCollapseState");
			ClearProperty(properties, "MinHeightPopupMenu");
			ClearProperty(properties, "MinWidthPopupMenu");
			ClearProperty(properties, "ReplaceDefaultCommand");
			ClearProperty(properties, "ResizeType");
			ClearProperty(properties, "TransparentColor");
			ClearProperty(properties, "VisualState");
			ClearProperty(properties, "Width");
			ClearProperty(properties, "WidthOnPopupMenu");
			ClearProperty(properties, "DesignHotSpot");
			ClearProperty(properties, "PopupMenuButtons");
			ClearProperty(properties, "KeyTip");
			ClearProperty(properties, "ShortcutsCollection");
			ClearProperty(properties, "KeyTipSplit");
			ClearProperty(properties, "ExtraTextToControlSpacing");
		}

		/// <summary>
		/// Removes propName only when the dictionary holds it, so repeated or absent names cause no
		/// error.
		/// </summary>
		protected void ClearProperty(IDictionary properties, string propName)
		{
			if (properties.Contains( propName ))
				properties.Remove( propName );
		}
	}
}
