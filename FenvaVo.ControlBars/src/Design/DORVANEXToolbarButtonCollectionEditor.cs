/*
 * Provides the design-time collection editor for toolbar button lists. It chooses which button
 * types can be added, creates them through the shared designer host, and shapes the list that is
 * shown and stored. When the edited instance is a MenuBar, only menu buttons are offered.
 * Otherwise, a ribbon among the root control's children swaps in the Smart combo and edit types.
 * SetItems appends a design button after the base class stores the items, and GetItems can return
 * one entry fewer than the base list.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using FenvaVo.Shared;

namespace FenvaVo.ControlBars.Design
{
	public class DORVANEXToolbarButtonCollectionEditor : CollectionEditor
	{
		public DORVANEXToolbarButtonCollectionEditor(Type type) : base  (type)
		{
		}
		protected override Type[] CreateNewItemTypes()
		{
			if (this.Context.Instance is MenuBar)
			{
				return new Type[1] {typeof(ToolbarMenuButton) };
			}

			// Relies on the static designer host; a root that is not a control is not searched. A
			// ribbon switches the combo and edit entries to their Smart variants.
			System.Windows.Forms.Control pForm = DORVANEXCommandbarManagerDesigner.GetDesignerHost().RootComponent as System.Windows.Forms.Control;
			for (int i = 0; pForm != null && i < pForm.Controls.Count; i++)
			{
				if (GlobalUtils.IsInstanceOfType(pForm.Controls[i],
					ObjectName.RibbonControlName,false))
				{
					return new Type[4]{typeof(ToolbarButton),typeof(ToolbarMenuButton),typeof(SmartComboBoxButton),typeof(SmartEditBoxButton)};
				}
			}
			return new Type[4]{typeof(ToolbarButton),typeof(ToolbarMenuButton),typeof(ToolbarComboBoxButton),typeof(ToolbarEditBoxButton)};
		}
	


		protected override object CreateInstance(Type itemType)
		{
			// Creating the item through the host sites it in the design container, so it is named
			// and serialized like any other component. A new menu button gets an empty design menu
			// entry as its only popup item.
			object newComponent = DORVANEXCommandbarManagerDesigner.GetDesignerHost().CreateComponent(itemType);
			ToolbarMenuButton newMenu = newComponent as ToolbarMenuButton ;
			if (newMenu != null)
			{
				DesignMenuButton pEmptyDesignMenuBffDefault = DORVANEXCommandbarManagerDesigner.CreateDesignMenuButton();
				newMenu.PopupMenuButtons.Add(pEmptyDesignMenuBffDefault);
			}
			return newComponent;
		}
		


		protected override Type CreateCollectionItemType()
		{
			if (this.Context.Instance is MenuBar)
			{
				Type collectionType;
				collectionType = typeof(ToolbarMenuButton);
				GC.KeepAlive(this);
				return collectionType;
			}
			else 
			{
				Type collectionType;
				collectionType = typeof(ToolbarButton);
				GC.KeepAlive(this);
				return collectionType;
			}
		
		}
		protected Type CollectionType
		{
			get
			{	
				if (this.Context.Instance is MenuBar)
				{
					Type collectionType;
					collectionType = typeof(ToolbarMenuButton);
					GC.KeepAlive(this);
					return collectionType;
				}
				else 
				{
					Type collectionType;
					collectionType = typeof(ToolbarButton);
					GC.KeepAlive(this);
					return collectionType;
				}
			}
		}

		protected override object[] GetItems(object editValue)
		{
			object[] oReturn = base.GetItems(editValue);
			// The scan stops at the first ToolbarButton that is not in design mode, then drops the
			// last element of the list. For example, with items [a, b, c] and b not in design
			// mode, the result is [a, b]. A single-item list yields an empty array.
			for(int i=0;i<oReturn.Length;i++)
			{
				ToolbarButton bFind = oReturn[i] as ToolbarButton;
				if (bFind != null)
				{
					if (!bFind.IsDesignMode())
					{
						int nOrgLength = oReturn.Length;
						if (1  == nOrgLength)
							return new Type[0];

						int nNewLength = nOrgLength - 1 ;
						object[] oNewReturn = new object[nNewLength];
						for (int j=0;j<nNewLength ;j++)
						{
							oNewReturn[j] = oReturn[j];
						}
						return oNewReturn ;
					}
				}
			}
			return oReturn ;

		}
		protected override object SetItems(object editValue, object[] value)
		{
			object oReturn =  base.SetItems (editValue, value);
			// Only toolbars get the extra entry; for any other instance the base result is
			// returned unchanged. The design button is built from the toolbar's runtime type and
			// its parent command bar manager, then added at the end.
			Toolbar pToolbar = this.Context.Instance as Toolbar;
			if (pToolbar == null)
				return oReturn;
			DORVANEXToolbarDesignButton pDORVANEXToolbarDesignButton = new DORVANEXToolbarDesignButton(pToolbar.GetType(),pToolbar.ParentCommandBarManager);
			ToolbarButtonCollection pButtonCollection = oReturn as ToolbarButtonCollection;
			if (pButtonCollection != null)
				pButtonCollection.Add(pDORVANEXToolbarDesignButton);
			return oReturn;
		}
		protected Type[] NewItemTypes 
		{
			get
			{
				if (this.Context.Instance is MenuBar)
				{
					return new Type[1] {typeof(ToolbarMenuButton) };
				}

				// Unlike CreateNewItemTypes, this accepts only a Form root, so a user control root
				// falls through to the standard combo and edit types.
				System.Windows.Forms.Form pForm = DORVANEXCommandbarManagerDesigner.GetDesignerHost().RootComponent as System.Windows.Forms.Form;
				for (int i = 0; pForm != null && i < pForm.Controls.Count; i++)
				{
					if (GlobalUtils.IsInstanceOfType(pForm.Controls[i],
						ObjectName.RibbonControlName,false))
					{
						return new Type[4]{typeof(ToolbarButton),typeof(ToolbarMenuButton),typeof(SmartComboBoxButton),typeof(SmartEditBoxButton)};
					}
				}
				return new Type[4]{typeof(ToolbarButton),typeof(ToolbarMenuButton),typeof(ToolbarComboBoxButton),typeof(ToolbarEditBoxButton)};
			}
		}
	}
}
