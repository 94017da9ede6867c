/*
 * Design-time designer for ColorGalleryButton that trims the Properties grid and keeps the
 * gallery's layout current while the button is edited. Initialize subscribes to the button's
 * PropertyChanged, so a PopupMode change re-lays out the parent command bar and the gallery.
 * PostFilterProperties removes a fixed set of property names from the grid every time. It also
 * removes the collapse-state and key-tip properties when no direct child control of the root form
 * is a ribbon. ClearProperty is the shared helper that removes a name only when it is present, so
 * names the component does not expose are ignored.
 */
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using FenvaVo.Shared;

namespace FenvaVo.ControlBars
{
	public class ColorGalleryButtonDesigner : System.ComponentModel.Design.ComponentDesigner
	{
		public ColorGalleryButtonDesigner()
		{
		}

		/// <summary>
		/// The base class runs first so that Component is set before the handler, which reads
		/// this.Component, can fire. A component that is not a ColorGalleryButton gets no handler.
		/// </summary>
		public override void Initialize(IComponent iComponent)
		{
			base.Initialize(iComponent);

			ColorGalleryButton buttonIcon = iComponent as ColorGalleryButton;
			if (buttonIcon != null)
			{
				buttonIcon.PropertyChanged += new PropertyChangedEventHandler(OnColorButtonPropertyChanged);
			}
		}

		protected override void PostFilterProperties(IDictionary properties) 
		{
			base.PostFilterProperties(properties);

			bool bFoundRibbon = false;
			// Only the top-level Controls of the designer host's root form are scanned, so a
			// ribbon nested inside another container is not found. If the root component is not a
			// Form, oForm is null, the loop does not run and the ribbon properties are removed.
			Form oForm = (this.GetService(typeof(IDesignerHost)) as IDesignerHost).RootComponent as Form;
			
			for(int i = 0; oForm != null && i < oForm.Controls.Count; ++ i)
			{
				if (GlobalUtils.IsInstanceOfType(oForm.Controls[i], ObjectName.RibbonControlName, false))
				{
					bFoundRibbon = true;
					break;
				}
			}
			
            if (bFoundRibbon == false)
            {
                ClearProperty(properties, "CollapseState");
                ClearProperty(properties, "MaxAllowedCollapseState");
                ClearProperty(properties, "MinAllowedCollapseState");
                ClearProperty(properties, "KeyTip");
                ClearProperty(properties, "KeyTipSplit");
            }

			ClearProperty(properties, "ExtraTextToControlSpacing");

			ClearProperty(properties, "ControlText");

			ClearProperty(properties, "HorzOnly");

			ClearProperty(properties, "ExecuteCommandOnLostFocus");

			ClearProperty(properties, "MenuAlwaysBelow");

			ClearProperty(properties, "Width");

			ClearProperty(properties, "WidthOnPopupMenu");

			ClearProperty(properties, "DrawCheckBox");

			ClearProperty(properties, "DrawMenuMargin");

			ClearProperty(properties, "MaxCompactGalleryColumns");

			ClearProperty(properties, "MaxPopupGalleryColumns");

			ClearProperty(properties, "MinCompactGalleryColumns");

			ClearProperty(properties, "MinPopupGalleryColumns");

			ClearProperty(properties, "PopupGalleryColumns");

			ClearProperty(properties, "ShowCheckedState");

			ClearProperty(properties, "ShowPressedState");

			ClearProperty(properties, "IgnoreLargeIconsMode");

			ClearProperty(properties, "InitialHeight");

			ClearProperty(properties, "RightMargin");

			ClearProperty(properties, "LargeImageMode");

			ClearProperty(properties, "InternalImageID");	

			ClearProperty(properties, "ItemMargin");	

			ClearProperty(properties, "BorederImageSpacing");	

			ClearProperty(properties, "ImageAreaTextSpacing");	

			ClearProperty(properties, "ImageTextSpacing");	

			ClearProperty(properties, "PopupMenuButtons");	
		
			ClearProperty(properties, "GalleryGroupItems");

			ClearProperty(properties, "SelectedItemIndex");

			ClearProperty(properties, "SerializeItemList");

			ClearProperty(properties, "MaxItemListDisplayedItems");

			ClearProperty(properties, "MaxItemListItems");

			ClearProperty(properties, "NumberItemList");

			ClearProperty(properties, "IsSeparator");

			ClearProperty(properties, "IsItemList");

			ClearProperty(properties, "IsWindowPositionMenu");

			ClearProperty(properties, "ResizeType");

			ClearProperty(properties, "IsGalleryMenuMode");
			ClearProperty(properties, "IgnoreImageArea");
		}

		/// <summary>
		/// The key is checked before removal, so names missing from the dictionary are skipped
		/// without touching it.
		/// </summary>
		protected void ClearProperty(IDictionary properties, string propName)
		{
			if(properties.Contains(propName))
			{
				properties.Remove(propName);
			}
		}

		/// <summary>
		/// The handler acts only on PopupMode changes, and only while the button sits in a command
		/// bar. It adjusts the bar layout first, then the gallery layout, and then invalidates the
		/// gallery so it repaints.
		/// </summary>
		protected void OnColorButtonPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "PopupMode")
			{
				ColorGalleryButton oBtn = this.Component as ColorGalleryButton;
				if (oBtn.ParentCommandBar != null)
				{
					oBtn.ParentCommandBar.AdjustLayout();
					oBtn.Gallery.AdjustLayout();
					oBtn.Gallery.Invalidate();
				}
			}
		}
	}
}
