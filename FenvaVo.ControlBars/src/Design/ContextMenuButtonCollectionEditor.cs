/*
 * Provides the design-time collection editor for context menu buttons, and its only new item type
 * is ContextMenuButton. CreateInstance asks the designer host to create the component and finds
 * the owning ContextMenuManager through the edit context. It then links the button to the first
 * CommandBarManager in the container and gives it one design menu button. Finally it registers the
 * button in the manager's PopupMenuItems and on the manager designer's design toolbar.
 */
using System;
using System.ComponentModel.Design;
using System.ComponentModel;

namespace FenvaVo.ControlBars.Design
{
	public class ContextMenuButtonCollectionEditor : CollectionEditor
	{
		public ContextMenuButtonCollectionEditor(Type type) 
			: base(type)
		{
		}
		protected override System.Type[] CreateNewItemTypes()
		{
			return new Type[1] {typeof(ContextMenuButton)};
		}
		protected override object CreateInstance(Type itemType)
		{
			IDesignerHost iDesignerHost = DORVANEXCommandbarManagerDesigner.GetDesignerHost();
			object obj = iDesignerHost.CreateComponent(itemType);
			// The edited instance may be the manager itself or the smart-tag action list that
			// refers to it.
			ContextMenuManager manager = Context.Instance as ContextMenuManager;
			
			if (manager == null)
			{
				DORVANEXContextMenuManagerActionList actionList = Context.Instance as DORVANEXContextMenuManagerActionList;
				
				if (actionList != null)
				{
					manager = actionList.ContextMenuManager;
				}

				if (manager == null)
				{
					// With no manager there is no list to add the button to, so the editor
					// receives null.
					return null;
				}
			}

			ContextMenuButton button = (obj) as ContextMenuButton;

			if (button != null)
			{
				CommandBarManager cmdBarManager = null;
				int i = 0;
				int iCount = iDesignerHost.Container.Components.Count;

				// Walks the components in container order and stops at the first
				// CommandBarManager; if none exists, both manager properties stay unset.
				while (i < iCount)
				{
					cmdBarManager = iDesignerHost.Container.Components[i] as CommandBarManager;
					
					if (cmdBarManager != null)
					{
						break;
					}

					++i;
				}

				if (cmdBarManager != null)
				{
					button.CommandBarManager = cmdBarManager;
					button.CmdBarManager = cmdBarManager;
				}
				
				button.Text = "PopupMenu";
				button.ID = -1;
				button.VisualState = FenvaVo.Controls.Shared.CommandButtonVisualState.Default;
				DesignMenuButton dorvanexButton = DORVANEXCommandbarManagerDesigner.CreateDesignMenuButton();
				// Seeds the new popup with one design menu button from the command bar designer.
				button.PopupMenuButtons.Add(dorvanexButton);
				manager.PopupMenuItems.Add(button);

				DORVANEXContextMenuManagerDesigner designer = iDesignerHost.GetDesigner(manager) as DORVANEXContextMenuManagerDesigner;

				if (designer != null)
				{
					// The button goes to index 0 of the design toolbar, and layout is redone and
					// repainted so it shows at once. This runs only when the manager's designer is
					// the context menu designer.
					designer.DesignToolbar.InsertButton(0, button);
					button.ParentCommandBar = designer.DesignToolbar;
					designer.DesignToolbar.AdjustLayout();
					designer.DesignToolbar.Invalidate();
				}
			}

			return obj;
		}

		protected override Type CreateCollectionItemType()
		{
			return typeof(ContextMenuButton);
		}

		public Type CollectionType
		{
			get{return typeof(ContextMenuButton);}
		}

		public Type[] NewItemTypes
		{
			get{return new Type[1]{typeof(ContextMenuButton)};}
		}
	}
}
