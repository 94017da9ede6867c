/*
 * Provides design-time support for a ToolboxItem. It hides a fixed set of properties from the
 * property grid and offers a single "Select Group" verb, which moves the designer's selection from
 * the item to the group that owns it.
 */
using System;
using System.Drawing.Design;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms.Design;

namespace FenvaVo.Controls.Toolbox
{
	/// <summary>
	/// Internal class
	/// </summary>
	public class ToolboxItemDesigner : ComponentDesigner
	{
		private DesignerVerbCollection m_Verbs;

		/// <summary>
		/// Overrides designer verbs
		/// </summary>
		public override DesignerVerbCollection Verbs
		{
			get
			{
				// A new verb collection is built on every read.
				m_Verbs = new DesignerVerbCollection();
				m_Verbs.Add(new DesignerVerb("Select Group", new EventHandler(SelectGroupHandler)));
				return m_Verbs;
			}
		}

		protected void ClearProperty(System.Collections.IDictionary properties, string propName)
		{
			if (properties.Contains(propName))
			{
				properties.Remove(propName);
			}
		}

		protected override void PostFilterProperties(System.Collections.IDictionary properties)
		{
			base.PostFilterProperties(properties);

			// Removes the same property names as the group designer except IsSeparator, which
			// therefore stays visible for items.
			ClearProperty(properties, "InternalImageID");
			ClearProperty(properties, "Margin");
			ClearProperty(properties, "TextImagePosition");
			ClearProperty(properties, "VisualState");
			ClearProperty(properties, "VisualStyle");
			ClearProperty(properties, "Checked");			
			ClearProperty(properties, "Enabled");			
			ClearProperty(properties, "ShowImage");			
			ClearProperty(properties, "ShowText");			
			ClearProperty(properties, "Pressed");
			ClearProperty(properties, "Visible");
			ClearProperty(properties, "IsHorizontal");
		}

		protected void SelectGroupHandler(object sender, EventArgs e)
		{
			ToolboxItem toolItem = this.Component as ToolboxItem;
			if (toolItem != null)
			{
				ToolboxGroup toolGroup = toolItem.BaseGroup;
				// An item with no BaseGroup has nothing to select, so the verb does nothing.
				if (toolGroup == null)
					return;

				ISelectionService selectionService = this.GetService(typeof(ISelectionService)) as ISelectionService;
				if (selectionService != null)
				{
					ArrayList list = new ArrayList();
					list.Add(toolGroup);
					// The selection becomes the owning group alone, and the item's toolbox, if it
					// has one, is then repainted with Refresh.
					selectionService.SetSelectedComponents(list);
					if (toolItem.Toolbox != null)
					{
						toolItem.Toolbox.Refresh();
					}
				}
				
			}
		}	
	}	
}
