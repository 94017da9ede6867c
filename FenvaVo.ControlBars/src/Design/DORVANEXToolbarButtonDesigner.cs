/*
 * Supplies design-time behavior for a single toolbar button component. It trims the property grid
 * according to the button's kind, offers verbs to select the parent bar or delete the button, and
 * keeps menu structures consistent when menu buttons are removed. Initialize caches the designer
 * host and selection service and subscribes to component removal, so it must run before any verb
 * or filter uses them. The designer also serves as its own IWindowsFormsEditorService, letting the
 * type editors it opens show modal dialogs through it.
 */
using System;
using FenvaVo.Shared;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel.Design;
using FenvaVo.Design;

namespace FenvaVo.ControlBars.Design
{
	public class DORVANEXToolbarButtonDesigner:
		ComponentDesigner, IWindowsFormsEditorService, IServiceProviderEx
	{
		public DORVANEXToolbarButtonDesigner()
		{
		}

		protected DesignerVerbCollection m_Verbs;

		protected IDesignerHost m_DesignerHost;
		protected ISelectionService m_selService;


		/// <summary>
		/// This field is static, so it applies to every button designer at once; when false, Verbs
		/// returns null and no verbs appear.
		/// </summary>
		public static bool VerbsVisible = true;
		public override void Initialize(IComponent  iComponent)
		{
			base.Initialize(iComponent);
			m_DesignerHost = GetService(typeof(IDesignerHost)) as IDesignerHost;
			m_selService = GetService(typeof(ISelectionService)) as ISelectionService;
			IComponentChangeService changeSvc;
			changeSvc = GetService(typeof(IComponentChangeService)) as IComponentChangeService;

			// ComponentRemoving fires for every component removed from the host, not just this
			// designer's button, so every button designer's handler runs on each removal.
			changeSvc.ComponentRemoving += new ComponentEventHandler(OnComonentRemoving);
			changeSvc.ComponentRemoved += new ComponentEventHandler(OnComonentRemoved);
			GC.KeepAlive(this);
		}

		protected override void PostFilterProperties(IDictionary properties)
		{
			base.PostFilterProperties(properties);
			int i;
			ToolbarLabelButton pLabel;
			Control pForm;
			ToolbarEditBoxButton pEditBox;
			ToolbarComboBoxButton pComboBox;

			// Set when any direct child of the root is a ribbon; only then do the collapse-state
			// properties stay visible.
			bool bRibbons = false;

			// The root component may be any control, such as a form or a user control. A root that
			// is not a control leaves pForm null, and the search is skipped.
			pForm = this.m_DesignerHost.RootComponent as System.Windows.Forms.Control;
			for (i = 0; pForm != null && i < pForm.Controls.Count; i++)
			{
				if (GlobalUtils.IsInstanceOfType(pForm.Controls[i],
					ObjectName.RibbonControlName, false))
				{
					bRibbons = true;
					break;
				}
			}
			
			// These six properties are hidden for every button kind.
			this.ClearProperty(properties,"Bounds");
			this.ClearProperty(properties,"ButtonMode");
			this.ClearProperty(properties,"CanShowPopupMenu");
			this.ClearProperty(properties,"IsHorizontal");
			this.ClearProperty(properties,"HostCommandBar");
			this.ClearProperty(properties,"Pressed");
			
			if (!bRibbons)
			{
				this.ClearProperty(properties,"CollapseState");
				this.ClearProperty(properties,"MinAllowedCollapseState");
				this.ClearProperty(properties,"MaxAllowedCollapseState");
			}

			ToolbarCheckBoxButton pCheckBox = this.Component as ToolbarCheckBoxButton;
			pLabel = this.Component as ToolbarLabelButton;

			// Check boxes and labels never show a popup list. Labels also lose their command,
			// image and state properties; for example, a label on a form without a ribbon ends up
			// with neither its command settings nor its collapse states in the grid.
			if (null != pCheckBox || null != pLabel)
			{
				this.ClearProperty(properties,"PopupMenuButtons");

				if (null != pLabel)
				{
					this.ClearProperty(properties,"BasicCommand");
					this.ClearProperty(properties,"CanAddToCustomizeList");
					this.ClearProperty(properties,"CanStretch");
					this.ClearProperty(properties,"CanUpdateCommandUI");
					this.ClearProperty(properties,"CommandDescription");
					this.ClearProperty(properties,"CommandIndexInCommandList");
					this.ClearProperty(properties,"CommandName");
					this.ClearProperty(properties,"CommandText");
					this.ClearProperty(properties,"DisabledImage");
					this.ClearProperty(properties,"DisabledLargeImage");
					this.ClearProperty(properties,"Enabled");
					this.ClearProperty(properties,"Exclusive");
					this.ClearProperty(properties,"Group");
					this.ClearProperty(properties,"GroupIndexInCategoryList");
					this.ClearProperty(properties,"HiColorImage");
					this.ClearProperty(properties,"IgnoreImageArea");
					this.ClearProperty(properties,"ReplaceDefaultCommand");
					this.ClearProperty(properties,"SerializeItemList");
					this.ClearProperty(properties,"ShortcutsCollection");
					this.ClearProperty(properties,"ShowImage");
					this.ClearProperty(properties,"ShowText");
					this.ClearProperty(properties,"ToolTipText");
					this.ClearProperty(properties,"VisualState");
					this.ClearProperty(properties,"TransparentColor");
					this.ClearProperty(properties,"ClosePopupMenuOnClick");
					this.ClearProperty(properties,"FixedPopupMenuTop");
					this.ClearProperty(properties,"LargeImageMode");
					this.ClearProperty(properties,"MenuAlwaysBelow");

					this.ClearProperty(properties,"DisplayHDPIImage");
					this.ClearProperty(properties,"HDPIDisabledImage");
					this.ClearProperty(properties,"HDPIHiColorImage");
					this.ClearProperty(properties,"HdpiImageMode");
				}
			}

			pComboBox = this.Component as ToolbarComboBoxButton;

			// Labels pass this test too, so they also lose the menu and extra image properties.
			// Repeated names such as PopupMenuButtons are harmless, because ClearProperty skips
			// keys that were already removed.
			if ((pEditBox = this.Component as ToolbarEditBoxButton) != null 
				|| pComboBox != null
				|| this.Component as ToolbarTrackBarButton != null
				|| (null != pLabel))
			{
				this.ClearProperty(properties, "PopupMenuButtons");
				this.ClearProperty(properties, "DisabledMenuImage");

				this.ClearProperty(properties, "HDPIDisabledMenuImage");
				this.ClearProperty(properties, "ColdImage");
				this.ClearProperty(properties, "HDPIColdImage");
				this.ClearProperty(properties, "LargeImage");
				this.ClearProperty(properties, "HDPILargeImage");
				this.ClearProperty(properties, "DisabledLargeImage");
				this.ClearProperty(properties, "HDPIDisabledLargeImage");
				this.ClearProperty(properties, "LowColorImage");
				this.ClearProperty(properties,"IsSeparator");
				this.ClearProperty(properties,"MenuImage");

				this.ClearProperty(properties, "HDPIMenuImage");
				
				this.ClearProperty(properties,"TextImagePosition");
				
				this.ClearProperty(properties,"Checked");
				this.ClearProperty(properties,"IsItemList");
				this.ClearProperty(properties,"IsWindowPositionMenu");
				this.ClearProperty(properties,"MaxItemListDisplayedItems");
				this.ClearProperty(properties,"MaxItemListItems");
				this.ClearProperty(properties,"NumberItemList");
			}

			// Edit and combo boxes lose a further set of menu-related properties; Exclusive is
			// hidden only for edit boxes.
			if (pEditBox != null || pComboBox != null)
			{
				if (pEditBox != null)
					this.ClearProperty(properties,"Exclusive");
				this.ClearProperty(properties,"NumberItemList");
				this.ClearProperty(properties,"ReplaceDefaultCommand");
				this.ClearProperty(properties,"ExtraTextToControlSpacing");
				this.ClearProperty(properties,"MenuAlwaysBelow");
				this.ClearProperty(properties,"ClosePopupMenuOnClick");
			}

			// Link labels hide all high-DPI image settings, regardless of the checks above.
			if (null != this.Component as ToolbarLinkLabel)
			{
				this.ClearProperty(properties, "HDPIColdImage");
				this.ClearProperty(properties, "HDPIDisabledImage");
				this.ClearProperty(properties, "HDPIDisabledLargeImage");
				this.ClearProperty(properties, "HDPIDisabledMenuImage");
				this.ClearProperty(properties, "HDPIHiColorImage");
				this.ClearProperty(properties, "HdpiImageMode");
				this.ClearProperty(properties, "HDPILargeImage");
				this.ClearProperty(properties, "HDPIMenuImage");
				this.ClearProperty(properties, "DisplayHDPIImage");
			}
		}


		/// <summary>
		/// Tears down a menu button and its submenus depth-first: nested menu buttons are destroyed
		/// from last to first, then the list is cleared and the button itself is destroyed. Popup
		/// items that are not menu buttons are only dropped from the list by Clear, not destroyed
		/// through the host.
		/// </summary>
		public void RemoveButtonCollection(ToolbarMenuButton button)
		{
			if (button.PopupMenuButtons.Count == 0)
			{
				if (button != null)
				{
					this.m_DesignerHost.DestroyComponent(button);
				}
				GC.KeepAlive(this);
				return;
			}
			int i;
			// Walking backwards keeps the indexes valid when destroying a nested button removes it
			// from this list through the removal handler.
			for (i=button.PopupMenuButtons.Count-1;i>=0;i--)
			{
				ToolbarMenuButton pMenu = button.PopupMenuButtons[i] as ToolbarMenuButton;
				if (pMenu != null)
				{
					this.RemoveButtonCollection(pMenu);
				}

			}
			button.PopupMenuButtons.Clear();
			if (button.PopupMenuButtons.Count == 0)
			{
				if (button != null)
				{
					this.m_DesignerHost.DestroyComponent(button);
				}
				GC.KeepAlive(this);
			}
		}
	
		public void FilterProperties()
		{
			ToolbarButton _tolbarButton = this.Component as ToolbarButton;
			if (_tolbarButton != null)
			{
				// The descriptors are copied into a new collection so that the removals act on the
				// copy rather than on the collection TypeDescriptor returned.
				// PropertyDescriptorCollection implements IDictionary keyed by property name,
				// which ClearProperty relies on.
				PropertyDescriptorCollection _ButtonPropertyDescriptors= TypeDescriptor.GetProperties(_tolbarButton);
				PropertyDescriptor[] _descriptors = new PropertyDescriptor[_ButtonPropertyDescriptors.Count];
				_ButtonPropertyDescriptors.CopyTo(_descriptors, 0);
				this.PostFilterProperties((System.Collections.IDictionary) new PropertyDescriptorCollection(_descriptors));
			}
		}
		
		public override System.ComponentModel.Design.DesignerVerbCollection  Verbs
		{
			get
			{
				if (VerbsVisible == false)
					return null;
			
				// A new collection is built on every read, holding only the Edit Parent and Delete
				// Button verbs.
				m_Verbs = new DesignerVerbCollection();

				m_Verbs.Add(new DesignerVerb("Edit Parent", new EventHandler(EditParentVerb)));
				m_Verbs.Add(new DesignerVerb("Delete Button", new EventHandler(DeleteButtonVerb)));

				GC.KeepAlive(this);
				return m_Verbs;
			}
		}

		public void EditCommandVerb( object sender, System.EventArgs e)
		{
			ToolbarButton _ToolbarButton = this.Component as ToolbarButton;
		
			PropertyDescriptor    propertyDesc;
			propertyDesc = TypeDescriptor.GetProperties(_ToolbarButton)["CommandEntry"];

			// Opens whichever UITypeEditor is registered for the CommandEntry property's type. It
			// passes a context for that property and a provider built around this designer, whose
			// GetServiceEx supplies the designer as the editor service.
			UITypeEditor  editor = TypeDescriptor.GetEditor( propertyDesc.PropertyType,
				typeof (UITypeEditor)) as UITypeEditor;
			IServiceProvider pServiceProvider = new DORVANEXServiceProvider(this);
			if (pServiceProvider == null)
				throw new System.Exception();

			editor.EditValue(
				new DORVANEXTypeDescriptorContext( this, propertyDesc ), 
				pServiceProvider, 
				propertyDesc.GetValue(_ToolbarButton));

			GC.KeepAlive(this);
		}

		public void EditParentVerb( object sender, System.EventArgs e)
		{
			ToolbarButton _ToolbarButton = this.Component as ToolbarButton;

			CommandBar hostCommandBar = _ToolbarButton.ParentCommandBar;

			// A button inside a ButtonGroupPanel selects the panel's parent group rather than the
			// panel. When that group is null, nothing is selected and the method returns without
			// falling back to the panel.
			ButtonGroupPanel	_ParentPanel = hostCommandBar as ButtonGroupPanel;
			if (_ParentPanel != null)
			{
				if (_ParentPanel.ParentGroup != null)
				{
					ArrayList lstComponent = new ArrayList();
					lstComponent.Add(_ParentPanel.ParentGroup);
					ISelectionService serviceSelection = this.m_selService;
					if (serviceSelection != null)
						serviceSelection.SetSelectedComponents(lstComponent);
				}
				GC.KeepAlive(this);
				return;
			}
			if (hostCommandBar != null)
			{
				ArrayList lstComponent = new ArrayList();
				lstComponent.Add(hostCommandBar);
				ISelectionService serviceSelection = this.m_selService;
				if (serviceSelection != null)
					serviceSelection.SetSelectedComponents(lstComponent);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Destroying the button through the host removes it from the container and raises
		/// ComponentRemoving, so a menu button's popup list is then cleaned by OnComonentRemoving.
		/// </summary>
		public void DeleteButtonVerb( object sender, System.EventArgs e)
		{
			ToolbarButton _ToolbarButton = this.Component as ToolbarButton;
			if (_ToolbarButton != null)
				this.m_DesignerHost.DestroyComponent(_ToolbarButton);
			GC.KeepAlive(this);
		}

		public void AddNextButtonVerb( object sender, System.EventArgs e)
		{
			ToolbarMenuButton _ToolbarMenuButton = this.Component as ToolbarMenuButton;
			if (_ToolbarMenuButton != null)
			{
				// add it to the bottom of the same parent menu 
				PopupMenuBar	_ParentMenu = _ToolbarMenuButton.ParentCommandBar as PopupMenuBar ;
				if (_ParentMenu != null)
				{
					// get the parent menu button
					ToolbarMenuButton _ParentMenuButton = _ParentMenu.FindParentMenuButton();
					
					// create and set a the new empty menu
					DesignMenuButton pEmptyDesignMenuBffDefault = DORVANEXCommandbarManagerDesigner.CreateDesignMenuButton();
					ToolbarMenuButton _NewToolbarMenuButton=(ToolbarMenuButton) (this.m_DesignerHost.CreateComponent(typeof(ToolbarMenuButton)));
						
					ArrayList lstNewButtons = new ArrayList();
					lstNewButtons.Add(_NewToolbarMenuButton);
					ISelectionService serviceSelection = this.m_selService;
					if (serviceSelection != null)
						serviceSelection.SetSelectedComponents(lstNewButtons);
					
					// This count is taken before anything is inserted. Both inserts place the new
					// button one slot before the end: with three popup entries in the parent
					// button, it goes in at index 2, ahead of the last entry, and the same applies
					// to the menu's visible items.
					int nVisibleButtonCountInMenu = _ParentMenu.ItemCollection.Count;
					
					// add the default end menu button, insert the new one before it, then insert it into our menu
					_NewToolbarMenuButton.PopupMenuButtons.Add(pEmptyDesignMenuBffDefault);
					
					int nPopupItemsInParentMenu = _ParentMenuButton.PopupMenuButtons.Count;
					_ParentMenuButton.PopupMenuButtons.Insert(nPopupItemsInParentMenu-1, _NewToolbarMenuButton);
					_ParentMenu.InsertButton(nVisibleButtonCountInMenu-1, _NewToolbarMenuButton);
					_ParentMenu.Invalidate();
				}
				else
				{
					// Outside a popup menu, a menu button on a toolbar hands the work to that
					// toolbar's designer, which adds a menu button there. Plain buttons below do
					// the same through AddButtonHandler.
					Toolbar _ParentToolbar = _ToolbarMenuButton.ParentCommandBar as Toolbar;
					if (_ParentToolbar != null)
					{
						DORVANEXToolBarDesigner _ToolbarDesigner = m_DesignerHost.GetDesigner( _ParentToolbar) as DORVANEXToolBarDesigner;
						if (_ToolbarDesigner != null)
						{
							_ToolbarDesigner.AddMenuButtonHandler(this,new System.EventArgs());
						}
					}
				}
			}
			else
			{
				ToolbarButton _ToolbarButton = this.Component as ToolbarButton;
				if (_ToolbarButton != null)
				{
					Toolbar _ParentToolbar = _ToolbarButton.ParentCommandBar as Toolbar;
					if (_ParentToolbar != null)
					{
						DORVANEXToolBarDesigner _ToolbarDesigner = m_DesignerHost.GetDesigner( _ParentToolbar) as DORVANEXToolBarDesigner;
						if (_ToolbarDesigner != null)
						{
							_ToolbarDesigner.AddButtonHandler(this,new System.EventArgs());
						}
					}

				}
			}
		}


		public void OnComonentRemoving(object sender, ComponentEventArgs e)
		{
			if (e.Component is ToolbarMenuButton)
			{
				ToolbarMenuButton deletedButton = e.Component as ToolbarMenuButton;
				if( deletedButton.PopupMenuBar != null)
					deletedButton.PopupMenuBar.Close(false) ;
				int i;
				// Every menu button in the container is scanned, so the removed button is unlinked
				// from any parent popup list that holds it, whichever designer handles the event.
				for (i=0;i<this.m_DesignerHost.Container.Components.Count;i++)
				{
					if (this.m_DesignerHost.Container.Components[i] is ToolbarMenuButton)
					{
						ToolbarMenuButton pParentButton = this.m_DesignerHost.Container.Components[i] as ToolbarMenuButton;
						if (pParentButton.PopupMenuButtons.Contains(deletedButton))
						{
							pParentButton.PopupMenuButtons.Remove(deletedButton);
						}
					}
				}

				if (deletedButton.PopupMenuButtons.Count > 0)
				{
					int j;
					// Each pass handles the first remaining popup item. Design-mode items are
					// destroyed through the host, which raises this handler again for nested menu
					// buttons. Other items are taken out of both the popup list and the open popup
					// bar, and the bar is closed.
					for (j= 0; j < deletedButton.PopupMenuButtons.Count;j++)
					{
						ToolbarButton buttonOnMenu = deletedButton.PopupMenuButtons[0];
						if (buttonOnMenu != null)
						{
							if (buttonOnMenu.DesignMode)
							{
								this.m_DesignerHost.DestroyComponent(buttonOnMenu);
							}
							else
							{
								deletedButton.PopupMenuButtons.Remove(buttonOnMenu);
								if (deletedButton.PopupMenuBar != null)
								{
									deletedButton.PopupMenuBar.ItemCollection.Remove(buttonOnMenu);
									deletedButton.PopupMenuBar.Close(true);
								}
							}
						}
					}

				}
			}
			GC.KeepAlive(this);
		}

		public void OnComonentRemoved(object sender, ComponentEventArgs e)
		{
		}



	/// <summary>
	/// Returns this designer as the editor service when
	/// IWindowsFormsEditorService is requested; otherwise
	/// delegates the query to the designer's own service lookup.
	/// </summary>
	public virtual object GetServiceEx(System.Type serviceType) 
	{
		if (serviceType == typeof(System.Windows.Forms.Design.IWindowsFormsEditorService))
		{
			GC.KeepAlive(this);
			return this;
		}
		return GetService(serviceType);
	}

		#region Utilities
		/// <summary>
		/// Removes the entry keyed by propName when it is present; a missing name is not an error.
		/// </summary>
		public void ClearProperty(IDictionary properties, string propName)
		{
			if (properties.Contains(propName))
			{
				properties.Remove(propName);
			}
			GC.KeepAlive(this);
		}

		#region IWindowsFormsEditorService Members

	
		public virtual DialogResult ShowDialog(Form dialog)
		{
			// Shows the editor's form modally, with no owner window, and returns its result to the
			// caller.
			DialogResult pResult = dialog.ShowDialog();
			GC.KeepAlive(this);
			return pResult;
		}

		/// <summary>
		/// Drop-down style editors get no drop-down from this service; this call and CloseDropDown
		/// do nothing.
		/// </summary>
		public virtual void DropDownControl(Control control)
		{
		}

		public virtual void CloseDropDown()
		{
		}

		#endregion

		#endregion


	}
}
