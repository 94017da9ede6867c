/*
 * Designs toolbar menu buttons: it offers the verbs, places a starting design button in the popup,
 * and filters properties by button type. Initialize subscribes to the host's LoadComplete and
 * TransactionClosed events. When loading ends, OnLoadComplete picks a light, backstage or plain
 * placeholder by parent and type name. After a committed outermost transaction, TransactionClosed
 * reads and clears the static CancelEditor flag on the collection editor. If the selected button
 * then has no design button, it rebuilds a default tree. The designer also serves as its own
 * IWindowsFormsEditorService, so the popup collection editor can show its dialog through
 * ShowDialog here.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using FenvaVo.Design;
using FenvaVo.Shared;

namespace FenvaVo.ControlBars.Design
{
	public class DORVANEXToolbarMenuButtonDesigner : DORVANEXToolbarButtonDesigner, IWindowsFormsEditorService, IServiceProviderEx
	{
		public DORVANEXToolbarMenuButtonDesigner()
		{
		}

		public override DesignerVerbCollection Verbs
		{
			get
			{
				// A new collection is built on every read and stored in m_Verbs, replacing the
				// previous one.
				m_Verbs = new DesignerVerbCollection();
				m_Verbs.Add(new DesignerVerb("Edit Parent",new EventHandler(EditParentVerb)));
				m_Verbs.Add(new DesignerVerb("Delete Button",new EventHandler(DeleteButtonVerb)));
				return m_Verbs;
			}
		}

		public override void Initialize(IComponent iComponent)
		{
			base.Initialize (iComponent);
			IDesignerHost iHost = GetService(typeof(IDesignerHost)) as IDesignerHost;
			// These handlers fire for host-wide events, not only for events about this component.
			iHost.LoadComplete += new EventHandler(OnLoadComplete);
			iHost.TransactionClosed += new DesignerTransactionCloseEventHandler(TransactionClosed);
		}

		// empty popup menu button
		public void OnLoadComplete(object sender, EventArgs e)
		{
			ToolbarMenuButton button = Component as ToolbarMenuButton;
			if (button != null)
			{
				bool bLightDesignButton = false;
				bool bBackstageButton = false;
				ToolbarMenuButton buttonParent = button.ParentButton as ToolbarMenuButton;

				if (buttonParent != null)
				{
					Type typeParent = buttonParent.GetType();

					// Type names are matched by substring, so any full name containing
					// "MainRibbonButton" selects the light placeholder.
					if (typeParent.FullName.IndexOf("MainRibbonButton") != -1)
					{
						bLightDesignButton = true;
					}
					
					// RibbonButton inside a backstage
					if (typeParent.FullName.IndexOf("BackstageMenuButtonWrapper") != -1)
					{
						// A large button under a backstage wrapper gets no placeholder, and
						// neither does a grandchild of a MainRibbonButton.
						if (button.CollapseState == ToolbarButtonCollapseState.Large)
						{
							return;
						}
					}

					if (buttonParent.ParentButton != null)
					{
						if (buttonParent.ParentButton.GetType().FullName.IndexOf("MainRibbonButton") != -1)
						{
							return;
						}
					}
				}
				
				if (button.GetType().FullName.IndexOf("BackstageMenuButtonWrapper") != -1)
				{
					bBackstageButton = true;
				}
				
				// add an empty popup menu button
				DesignMenuButton defaultButton = null;
				// If both flags are set, the light variant wins because it is checked first.
				if (bLightDesignButton)
				{
					defaultButton = DORVANEXCommandbarManagerDesigner.CreateLightDesignMenuButton();
				}
				else if (bBackstageButton)
				{
					defaultButton = DORVANEXCommandbarManagerDesigner.CreateBackstageDesignMenuButton();
				}
				else
				{
					defaultButton = DORVANEXCommandbarManagerDesigner.CreateDesignMenuButton();
				}
				// The placeholder shares the button's command bar manager.
				defaultButton.CmdBarManager = button.CmdBarManager;
				button.PopupMenuButtons.Add(defaultButton);
			}
		}

		// default popup menu button
		public void TransactionClosed(object sender, DesignerTransactionCloseEventArgs e)
		{
			// Acts once per committed outermost transaction, and only after the collection editor
			// has set CancelEditor.
			if (e.TransactionCommitted && e.LastTransaction)
			{
				if (DORVANEXToolbarMenuButtonCollectionEditor.CancelEditor)
				{
					ISelectionService selectionService = m_DesignerHost.GetService(typeof(ISelectionService)) as ISelectionService;
					// The primary selection is checked, not this designer's own Component.
					ToolbarMenuButton button = selectionService.PrimarySelection as ToolbarMenuButton;
					if (button != null)
					{
						DesignMenuButton dorvanexButton = null;
						int i = 0;
						int iCount = button.PopupMenuButtons.Count;
						
						// Finds the first DesignMenuButton in the popup; if there is one, nothing
						// is added.
						while (i < iCount)
						{
							dorvanexButton = button.PopupMenuButtons[i] as DesignMenuButton;
							if (dorvanexButton != null)
							{
								break;
							}
							++i;
						}
						
						if (dorvanexButton == null)
						{
							//empty menu
							MenuBar menuBar = button.ParentCommandBar as MenuBar;
							CommandBarManager cmdBarManager = button.CmdBarManager;

							// Builds one root design button. Under a MenuBar it holds only the
							// "MenuButton" child; otherwise it holds six children: menu,
							// separator, label, gallery, text box and combo. Each child shares the
							// button's manager.
							DesignMenuButton defaultButton = new DesignMenuButton();
							defaultButton.Text = "";
							defaultButton.ID = 14;
							defaultButton.CanExecuteDefaultCommand = true;
							defaultButton.ClosePopupMenuOnClick = false;

							//menu
							DesignMenuButton menu = new DesignMenuButton();
							menu.CmdBarManager = cmdBarManager;
							menu.Text = "MenuButton";
							menu.ID = 3;
							menu.ClosePopupMenuOnClick = false;
							defaultButton.PopupMenuButtons.Add(menu);

							if (menuBar == null)
							{
								//menu separator
								DesignMenuButton separator = new DesignMenuButton();
								separator.CmdBarManager = cmdBarManager;
								separator.Text = "Separator";
								separator.ID = 15;
								separator.ClosePopupMenuOnClick = false;
								defaultButton.PopupMenuButtons.Add(separator);

								//label
								DesignMenuButton label = new DesignMenuButton();
								label.CmdBarManager = cmdBarManager;
								label.Text = "LabelButton";
								label.ID = 16;
								label.ClosePopupMenuOnClick = false;
								defaultButton.PopupMenuButtons.Add(label);

								//gallery
								DesignMenuButton gallery = new DesignMenuButton();
								gallery.CmdBarManager = cmdBarManager;
								gallery.Text = "GalleryButton";
								gallery.ID = 17;
								gallery.ClosePopupMenuOnClick = false;
								defaultButton.PopupMenuButtons.Add(gallery);

								//text box
								DesignMenuButton textBox = new DesignMenuButton();
								textBox.CmdBarManager = cmdBarManager;
								textBox.Text = "TextBox";
								textBox.ID = 6;
								textBox.ClosePopupMenuOnClick = false;
								defaultButton.PopupMenuButtons.Add(textBox);

								//combo
								DesignMenuButton comboBox = new DesignMenuButton();
								comboBox.CmdBarManager = cmdBarManager;
								comboBox.Text = "ComboBox";
								comboBox.ID = 8;
								comboBox.ClosePopupMenuOnClick = false;
								defaultButton.PopupMenuButtons.Add(comboBox);
							}

							button.PopupMenuButtons.Add(defaultButton);
						}
					}

					// The flag is cleared even when the selection is not a menu button, so each
					// cancel triggers at most one rebuild.
					DORVANEXToolbarMenuButtonCollectionEditor.CancelEditor = false;
				}
			}
		}

		protected override void PostFilterProperties(IDictionary properties)
		{
			base.PostFilterProperties(properties);

			//keep ShowTextWithDescription only for RibbonControl
			bool bRibbonControl = false;
			// Only the root form's direct controls are searched, not nested ones.
			Form form = m_DesignerHost.RootComponent as Form;
			if (form != null)
			{
				for (int i = 0; i < form.Controls.Count; ++i)
				{
					if (GlobalUtils.IsInstanceOfType(form.Controls[i], ObjectName.RibbonControlName, false))
					{
						bRibbonControl = true;
						break;
					}
				}
			}

			if (!bRibbonControl)
			{
				// ShowTextWithDescription is hidden unless a RibbonControl sits directly on the
				// form.
				ClearProperty(properties, "ShowTextWithDescription");
			}

			// For MultiButtonControl
			SmartComboBoxButton dorvanexComboBoxButton = Component as SmartComboBoxButton;
			SmartFontComboBoxButton dorvanexFontComboBoxButton = Component as SmartFontComboBoxButton;
			if (dorvanexComboBoxButton == null && dorvanexFontComboBoxButton == null)
			{
				// ResizeType stays visible only for the two smart combo box button types.
				ClearProperty(properties, "ResizeType");
			}
			
			// For ColorButton
			if (Component as ColorButton != null)
			{
				// A ColorButton hides the popup menu and item list properties.
				ClearProperty(properties, "IsWindowPositionMenu");
				ClearProperty(properties, "PopupMenuButtons");
				ClearProperty(properties, "ReplaceDefaultCommand");
				ClearProperty(properties, "SerializeItemList");
				ClearProperty(properties, "MaxItemListDisplayedItems");
				ClearProperty(properties, "MaxItemListItems");
				ClearProperty(properties, "NumberItemList");
				ClearProperty(properties, "MenuAlwaysBelow");
			}
		}

		public void ClearProperty(IDictionary properties, string propName)
		{
			// Names that are absent are ignored, so callers can clear properties without checking
			// first.
			if(properties.Contains(propName))
			{
				properties.Remove(propName);
			}
		}

		public void EditItemsVerb(Object sender, EventArgs e)
		{
			PropertyDescriptor descriptor = TypeDescriptor.GetProperties(Component as ToolbarMenuButton)["PopupMenuButtons"];
			DORVANEXToolbarMenuButtonCollectionEditor editor = new DORVANEXToolbarMenuButtonCollectionEditor(typeof(ToolbarButtonCollection));
		
			IServiceProvider serProvider = new DORVANEXServiceProvider(this);
			// The service provider wraps this designer. Through GetServiceEx, the editor reaches
			// ShowDialog here to show its form.
			editor.EditValue(new DORVANEXTypeDescriptorContext(this,descriptor),serProvider, descriptor.GetValue(Component));
		}

		public override object GetServiceEx(Type serviceType)
		{
			if(serviceType == typeof(IWindowsFormsEditorService))
			{
				// Every other service request falls through to the ordinary GetService.
				return this;
			}
			else
			{
				return GetService(serviceType);
			}
		}

		public override DialogResult ShowDialog(Form dialog)
		{
			// The dialog is shown modally without an owner window.
			return(dialog.ShowDialog());
		}

		/// <summary>
		/// Drop-down editing shows nothing here, because both this method and CloseDropDown are
		/// empty.
		/// </summary>
		public override void DropDownControl(Control control)
		{
		}

		public override void CloseDropDown()
		{
		}
	}
}
