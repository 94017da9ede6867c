/*
 * Runs the Windows Forms design-surface side of a RibbonControl. It intercepts mouse messages on
 * the ribbon and hit-tests them into ribbon parts: main button, context groups, tabs, category
 * panels, category items, item groups and buttons. It turns each hit into a designer selection, a
 * context menu or an edit. Menu handlers either create components through IDesignerHost and put
 * them into the ribbon's collections, or pass the work to the designers of child components. State
 * set by a click is read by the menu command that follows: m_SelectedGroup names the target item
 * group, m_currrentButtonGroup the enclosing ItemsGroup, and a static insert-before flag is shared
 * by every instance. Component-removal events keep the ribbon's collections consistent, and
 * removing the ribbon destroys everything it owns.
 */
using System;
using System.Collections;
using System.Data;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Reflection;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

using FenvaVo.ControlBars;
using FenvaVo.ControlBars.Design;
using FenvaVo.ControlBars.Ribbon;
using FenvaVo.Design;
using FenvaVo.Visualization;
using FenvaVo.Shared;
using FenvaVo.Controls.Shared;
using FenvaVo.Controls.BackstageView;
namespace FenvaVo.ControlBars.Ribbon
{
	///<Summary>
	/// ControlDesigner
	/// Supports designer verbs to add panels and buttons.
	///</Summary>
	public class RibbonControlDesigner : ControlDesigner, IWindowsFormsEditorService, IServiceProviderEx
	{
		/// <summary>
		/// Win32 message identifiers and the Delete virtual-key code. WndProc compares them with
		/// Message.Msg and Message.WParam to decide how mouse and keyboard input on the design
		/// surface is routed.
		/// </summary>
		private const int WM_KEYDOWN = 0x0100;
		private const int WM_MOUSEMOVE = 0x0200;
		private const int WM_LBUTTONDOWN = 0x0201;
		private const int WM_LBUTTONUP = 0x0202;
		private const int WM_LBUTTONDBLCLK = 0x0203;
		private const int WM_RBUTTONDOWN = 0x0204;
		private const int WM_RBUTTONUP = 0x0205;
		private const int WM_MOUSELEAVE = 0x02A3;
		private const int VK_DELETE = 0x2E;

		/// <summary>
		/// Static counters behind default category captions, shared by every designer instance in
		/// the process. AddCategory pre-increments m_categoryCount, so starting from 1 the first
		/// added tab is captioned Category2 and the next Category3. AddDefaultCategory
		/// pre-increments m_defaultCategoryCount from 0, giving Category1. Nothing in this class
		/// resets either counter, so numbering continues across forms opened in the same process.
		/// </summary>
		static int m_categoryCount = 1;
		static int m_defaultCategoryCount = 0;

		/// <summary>
		/// Rebuilt from scratch on each read of Verbs and holds the collection most recently
		/// returned.
		/// </summary>
		DesignerVerbCollection m_Verbs = null;
		/// <summary>
		/// Timer started by Initialize with a 200 ms interval. OnTimer disables it once the host is
		/// available, so the ribbon's selection, layout and visual-style check run after Initialize
		/// has returned rather than inside it.
		/// </summary>
		private Timer m_timer = null;
		RibbonControl m_ribbon = null;
		bool m_addedManager = true;
		bool m_ribbomRemoving = false;
		/// <summary>
		/// Set by OnSelectionChanging when the primary selection that is about to be replaced is a
		/// RibbonContextCategoryGroup. OnSelectionChanged then repaints the ribbon.
		/// </summary>
		bool m_contextGroupSelected = false;
		Image m_defaultIcon = null;
		/// <summary>
		/// Guard read by OnComonentRemoving. While it is false, removing this ribbon's own
		/// MainRibbonButton throws. The ribbon-removal cascade sets it to true just before it
		/// destroys the main button.
		/// </summary>
		bool m_removeMainButton = false;
		/// <summary>
		/// Item group targeted by the add-item menu contextMenuStrip1. WndProc sets it when the
		/// right hot spot of a group, or an empty group, is clicked. Each Add...Item_Click handler,
		/// AddItemToGroup and EditButtonsOrder read it later. It is never cleared, so it keeps
		/// pointing at the last group chosen this way.
		/// </summary>
		protected CategoryItemGroup m_SelectedGroup = null;
		/// <summary>
		/// Add-item menu for a CategoryItemGroup, built by CreateContextGroupMenu and shown by
		/// WndProc at the mouse position.
		/// </summary>
		protected ContextMenuStrip contextMenuStrip1;
		protected ToolStripMenuItem addButtonToolStripMenuItem;
		protected ToolStripMenuItem addGalleryToolStripMenuItem;
		protected ToolStripMenuItem addButtonGroupToolStripMenuItem;
		protected ToolStripMenuItem addCheckBoxToolStripMenuItem;
		protected ToolStripMenuItem addComboBoxToolStripMenuItem;
		protected ToolStripMenuItem addFontComboBoxToolStripMenuItem;
		protected ToolStripMenuItem addEditBoxToolStripMenuItem;
		protected ToolStripMenuItem addLabelButtonToolStripMenuItem;
		protected ToolStripMenuItem addColorButtonToolStripMenuItem;
		protected ToolStripMenuItem addMenuButtonToolStripMenuItem;
		protected ToolStripMenuItem addSplitButtonToolStripMenuItem;
		protected ToolStripMenuItem addSeparatorToolStripMenuItem;
		protected ToolStripMenuItem addLinkLabelToolStripMenuItem;
		protected ToolStripMenuItem addSpinButtonToolStripMenuItem;
		protected ToolStripMenuItem addDateTimeToolStripMenuItem;
		protected ToolStripMenuItem addUndoButtonToolStripMenuItem;
		protected ToolStripMenuItem addSmartTrackBarButtonToolStripMenuItem;
		protected ToolStripMenuItem addSmartProgressBarButtonToolStripMenuItem;
		protected ToolStripSeparator separatorItem;
		protected ToolStripMenuItem advancedDialogMenuItem;
		protected ToolStripSeparator separatorItemOrder;
		protected ToolStripMenuItem editButtonsOrderMenuItem;
		/// <summary>
		/// Button menu with View Code, the Insert Item submenu, Add To QAT, Edit Parent, Edit
		/// Buttons Order, Delete and Properties, built by CreateButtonContextMenu.
		/// </summary>
		protected ContextMenuStrip contextMenuStrip2;
		protected ToolStripMenuItem viewCodeMenuItem;
		protected ToolStripSeparator separatorItem1;
		protected ToolStripMenuItem insertMenuItem;
		protected ToolStripMenuItem addToQATMenuItem;
		protected ToolStripMenuItem editParentMenuItem;
		protected ToolStripMenuItem deleteMenuItem;
		protected ToolStripSeparator separatorItem2;
		protected ToolStripMenuItem propertiesMenuItem;
		protected ToolStripMenuItem editOrderMenuItem;
		protected ToolStripSeparator separatorLevel2MenuItem1;
		protected ToolStripMenuItem insertBeforeFlagMenuItem;
		/// <summary>
		/// Decides where the Insert Item commands place a new item relative to the selected button:
		/// true inserts it before, false after. Because the field is static, toggling it in one
		/// designer affects insertions in every designer in the process. insertBeforeFlagMenuItem
		/// copies its value as a check mark when the menu is created and again on each toggle.
		/// </summary>
		static bool m_bInsertBefore = true;
		protected ToolStripMenuItem popupInsertButtonMenuItem;
		protected ToolStripMenuItem popupInsertMenuButtonMenuItem;
		protected ToolStripMenuItem popupInsertSplitButtonMenuItem;
		protected ToolStripMenuItem popupInsertGalleryMenuItem;
		protected ToolStripMenuItem popupInsertCheckBoxMenuItem;
		protected ToolStripMenuItem popupInsertComboBoxMenuItem;
		protected ToolStripMenuItem popupInsertFontComboBoxMenuItem;
		protected ToolStripMenuItem popupInsertEditBoxMenuItem;
		protected ToolStripMenuItem popupInsertColorButtonMenuItem;
		protected ToolStripMenuItem popupInsertSeparatorMenuItem;
		protected ToolStripMenuItem popupInsertItemsGroupMenuItem;
		protected ToolStripSeparator popupSeparatorItem;
		protected ToolStripMenuItem popupAdvancedDialogMenuItem;
		protected ToolStripMenuItem popupInsertLinkButtonMenuItem;
		protected ToolStripMenuItem popupInsertSmartSpinButtonMenuItem;
		protected ToolStripMenuItem popupInsertDateTimeButtonMenuItem;
		protected ToolStripMenuItem popupInsertUndoButtonMenuItem;
		protected ToolStripMenuItem popupInsertSmartTrackBarButtonMenuItem;
		protected ToolStripMenuItem popupInsertSmartProgressBarButtonMenuItem;
		/// <summary>
		/// Ribbon-level menu, built by CreateRibbonContextMenu. Its commands call the same handlers
		/// as the designer verbs.
		/// </summary>
		protected ContextMenuStrip contextMenuRibbon;
		protected ToolStripMenuItem viewCodeRibbonMenuItem;
		protected ToolStripSeparator separatorRibbonItem1;
		protected ToolStripMenuItem addCategoryRibbonMenuItem;
		protected ToolStripMenuItem addContextGroupRibbonMenuItem;
		protected ToolStripMenuItem editGroupsRibbonMenuItem;
		protected ToolStripMenuItem editQATRibbonMenuItem;
		protected ToolStripMenuItem editStandAloneItemsRibbonMenuItem;
		protected ToolStripMenuItem addTabButtonRibbonMenuItem;
		protected ToolStripMenuItem addTabMenuButtonRibbonMenuItem;
		protected ToolStripMenuItem deleteRibbonMenuItem;
		protected ToolStripSeparator separatorRibbonItem2;
		protected ToolStripMenuItem propertiesRibbonMenuItem;
		/// <summary>
		/// Menu for a CategoryPanel (a tab page), built by CreateCategoryPanelContextMenu.
		/// </summary>
		protected ContextMenuStrip contextPanelMenuStrip;
		protected ToolStripMenuItem viewCodePanelMenuItem;
		protected ToolStripSeparator separatorPanelItem1;
		protected ToolStripMenuItem addCategoryItemPanelMenuItem;
		protected ToolStripMenuItem deletePanelMenuItem;
		protected ToolStripSeparator separatorPanelItem2;
		protected ToolStripMenuItem propertiesPanelMenuItem;
		protected ToolStripMenuItem createBackstageViewMenuItem;
		/// <summary>
		/// Menu for a CategoryItem, with the add-group and launch-button commands.
		/// </summary>
		protected ContextMenuStrip contextCategoryItemMenuStrip;
		protected ToolStripMenuItem viewCodeCategoryItemMenuItem;
		protected ToolStripSeparator separatorCategoryItemItem1;
		protected ToolStripMenuItem addVertGroupCategoryItemMenuItem;
		protected ToolStripMenuItem addHorzGroupCategoryItemMenuItem;
		protected ToolStripMenuItem addLauchButtonMenuItem;
		protected ToolStripMenuItem removeLauchButtonMenuItem;
		protected ToolStripMenuItem deleteCategoryItemMenuItem;
		protected ToolStripSeparator separatorCategoryItemItem2;
		protected ToolStripMenuItem propertiesCategoryItemMenuItem;
		/// <summary>
		/// Menu for the MainRibbonButton. OnOpeningMainButtonMenu rearranges its entries each time
		/// it opens.
		/// </summary>
		protected ContextMenuStrip contextMainButttonMenuStrip;
		protected ToolStripMenuItem viewCodeMainButttonMenuItem;
		protected ToolStripSeparator separatorMainButttonItem1;
		protected ToolStripMenuItem addOptionsButtonMenuItem;
		protected ToolStripMenuItem deleteButtonMenuMenuItem;
		protected ToolStripSeparator separatorMainButttonItem2;
		protected ToolStripMenuItem propertiesMainButttonMenuItem;
		protected ToolStripMenuItem createBackstageMainMenuItem;
		/// <summary>
		/// Menu for a RibbonOptionButton.
		/// </summary>
		protected ContextMenuStrip contextOptionButtonMenuStrip;
		protected ToolStripMenuItem viewCodeOptionButtonItem;
		protected ToolStripSeparator separatorOptionButtonItem1;
		protected ToolStripMenuItem deleteOptionButtonItem;
		protected ToolStripSeparator separatorOptionButtonItem2;
		protected ToolStripMenuItem propertiesOptionButtonItem;
		/// <summary>
		/// The ToolbarButtonGroup (ItemsGroup) that encloses the button last right-clicked, or
		/// null. WndProc clears it on every right-button message and then sets it through
		/// GetButtonGroup. The Insert Item handlers use it to choose between
		/// InsertItemToButtonGroup and InsertItemToCategoryItemGroup.
		/// </summary>
		public FenvaVo.ControlBars.ToolbarButtonGroup m_currrentButtonGroup = null;
		/// <summary>
		/// Attaches the designer to the design host. It turns on GlobalSettings.DesignMode, starts
		/// the deferred timer, and subscribes to host load and activation, component add and
		/// remove, and selection events. It then links the ribbon to the root form and to the first
		/// CommandBarManager in the container. All seven context menus are built here, and WndProc
		/// and the Show...ContextMenu methods expect them to exist. The code expects the host and
		/// the component-change service to be present and the component to be a RibbonControl.
		/// </summary>
		public override void Initialize(IComponent iComponent)
		{
			base.Initialize(iComponent);
			// A process-wide flag, so setting it affects every component that reads
			// GlobalSettings.DesignMode, not just this ribbon.
			FenvaVo.Shared.GlobalSettings.DesignMode = true;


			// OnTimer sets Enabled to false once the host is available, so under normal conditions
			// the tick does its work once.
			m_timer = new Timer();
			m_timer.Interval = 200;
			m_timer.Enabled = true;
			m_timer.Tick += new EventHandler(OnTimer);

			// The load and activation events drive tab activation and popup closing; see
			// OnLoadComplete, OnActivateHost and OnDeactivateHost.
			IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
			host.LoadComplete += new EventHandler(OnLoadComplete);
			host.Activated += new EventHandler(OnActivateHost);
			host.Deactivated += new EventHandler(OnDeactivateHost);

			// ComponentRemoving is where the ribbon's collections are kept consistent and where
			// the ribbon-removal cascade runs. ComponentRemoved picks a new active category
			// afterwards.
			IComponentChangeService componentChangeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
			componentChangeService.ComponentRemoving += new ComponentEventHandler(OnComonentRemoving);
			componentChangeService.ComponentRemoved += new ComponentEventHandler(OnComonentRemoved);
			componentChangeService.ComponentAdding += new ComponentEventHandler(ComponentAdding);
			

			// SelectionChanging records whether a context group was the primary selection.
			// SelectionChanged redirects selection of internal parts to their owners and closes
			// popups.
			ISelectionService selectionService = (ISelectionService)GetService(typeof(ISelectionService));
			if (selectionService != null)
			{
				selectionService.SelectionChanging += new EventHandler(OnSelectionChanging);
				selectionService.SelectionChanged += new EventHandler(OnSelectionChanged);
			}

			// The parent form is the host's root component when a Form is being designed. For any
			// other root type, ParentContainer becomes null.
			RibbonControl ribbon = Control as RibbonControl;
			Form parentForm = host.RootComponent as Form;
			ribbon.ParentContainer = parentForm;
			// Takes the first CommandBarManager in the container and ignores any later ones.
			// OnTimer repeats this search and also enforces a supported visual style.
			for (int i = 0; i < host.Container.Components.Count; i++)
			{
				FenvaVo.ControlBars.CommandBarManager manager = host.Container.Components[i] as FenvaVo.ControlBars.CommandBarManager;
				if (manager != null)
				{
					ribbon.ParentCommandBarManager = manager;
					break;
				}
			}


			ribbon.AdjustLayout();
			ribbon.Invalidate();

			// The order among the menus does not matter. They must all exist before WndProc or any
			// Show...ContextMenu method runs.
			CreateContextGroupMenu();
			CreateButtonContextMenu();
			CreateRibbonContextMenu();
			CreateCategoryPanelContextMenu();
			CreateCategoryItemContextMenu();
			CreateMainButtonContextMenu();
			CreateOptionButtonContextMenu();

			// Images come from the embedded Images resource set of this assembly, the same lookup
			// each Create...Menu method performs.
			Assembly execAssembly = Assembly.GetExecutingAssembly();
			if (execAssembly == null)
			{
				// GC.KeepAlive(this), used throughout this class, only keeps the designer
				// reachable up to that call and changes no state.
				GC.KeepAlive(this);
				return;
			}
			System.Resources.ResourceManager buttonImageManager = new System.Resources.ResourceManager("FenvaVo.ControlBars.Ribbon.Images", execAssembly);
			// If default_32 is missing or is not a Bitmap, the as-cast leaves this field null.
			m_defaultIcon = buttonImageManager.GetObject("default_32") as Bitmap;

			// Registered after the menus and the icon, so the early return above also leaves out
			// the layout refresh that OnCategoryCollectionChanged performs when a category is
			// added.
			ribbon.CategoryCollection.CollectionChanged += new CollectionChangedHandler(OnCategoryCollectionChanged);
			m_removeMainButton = false;
		}

        /// <summary>
        /// Called when the ribbon is newly created on the design surface, not when it is reloaded
        /// from serialized code. After the base defaults are applied it lays out and repaints the
        /// ribbon.
        /// </summary>
        public override void InitializeNewComponent(IDictionary defaultValues)
        {
            base.InitializeNewComponent(defaultValues);

            RibbonControl ribbon = Control as RibbonControl;

            ribbon.AdjustLayout();
            ribbon.Invalidate();
			GC.KeepAlive(this);
        }
		public RibbonControlDesigner() : base()
		{
		}
		public override void OnSetComponentDefaults()
		{
		}
		// Provide Panel verbs in the context menu in the VS Forms designer
		public override DesignerVerbCollection Verbs
		{
			// Creates a new collection and new DesignerVerb objects on every read, each bound to a
			// handler on this designer. The seven verbs match the ribbon context menu's commands,
			// leaving out View Code and Properties.
			get
			{
				// Verbs for Panel Designer
				m_Verbs = new DesignerVerbCollection();

				m_Verbs.Add(new DesignerVerb("Add Tab (Category)", new EventHandler(AddCategory)));
				m_Verbs.Add(new DesignerVerb("Add ContextGroup", new EventHandler(AddContextGroup)));
				m_Verbs.Add(new DesignerVerb("Add TabButton", new EventHandler(AddTabButton)));
				m_Verbs.Add(new DesignerVerb("Add TabMenuButton", new EventHandler(AddTabMenuButton)));
				m_Verbs.Add(new DesignerVerb("Edit Groups", new EventHandler(EditGroups)));
				m_Verbs.Add(new DesignerVerb("Edit QAT", new EventHandler(EditQAT)));
				m_Verbs.Add(new DesignerVerb("Edit StandAloneButtons", new EventHandler(EditStandAloneButtons)));

				GC.KeepAlive(this);
				return m_Verbs;
			}
		}

		/// <summary>
		/// SelectionRules.None means the design surface shows no move or resize grab handles for
		/// the ribbon, and the ribbon cannot be dragged or sized with the mouse.
		/// </summary>
		public override SelectionRules SelectionRules
		{
			get { return SelectionRules.None; }
		}

		/// <summary>
		/// Creates a CategoryPanel through the host, so it gets a site, a generated name and code
		/// serialization. It captions the panel from the static counter, appends it to
		/// CategoryCollection and gives it the ribbon's CommandBarManager. It then makes the panel
		/// the active tab, lays out both levels and selects the panel. Any exception, for example
		/// from a missing host or selection service, is shown in a message box instead of reaching
		/// the designer.
		/// </summary>
		public void AddCategory(object sender, EventArgs e)
		{
			try
			{
				RibbonControl ribbon = Control as RibbonControl;
				IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;

				CategoryPanel cp = host.CreateComponent(typeof(CategoryPanel)) as CategoryPanel;
				
				// Pre-increment: with m_categoryCount at 1, the caption becomes Category2 and the
				// counter stays at 2 for the next call.
				cp.Text = String.Format("Category{0}", ++m_categoryCount);

				ribbon.CategoryCollection.Add(cp);
				cp.ParentCommandBarManager = ribbon.ParentCommandBarManager;
				ribbon.ActiveCategory = cp;
				ribbon.AdjustLayout();
				cp.AdjustLayout();
				cp.Refresh();
				// Selecting the new panel makes the Properties window show it right away.
				ISelectionService selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
				ArrayList list = new ArrayList();
				list.Add(cp);
				selectionService.SetSelectedComponents(list);
				ribbon.Invalidate();
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Creates a RibbonContextCategoryGroup and one CategoryPanel inside it, both through the
		/// host. The group is captioned from its site name, linked back to the ribbon through
		/// ContainerRibbon and registered in ContextCategoryGroupCollection. The panel goes into
		/// the group's ContextCategories, not into the ribbon's CategoryCollection. The panel is
		/// activated after layout, and the selection is left as it was.
		/// </summary>
		public void AddContextGroup(object sender, EventArgs e)
		{
			try
			{
				RibbonControl ribbon = Control as RibbonControl;
				IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;

				RibbonContextCategoryGroup group = host.CreateComponent(typeof(RibbonContextCategoryGroup)) as RibbonContextCategoryGroup;

				// Both replacements are ordinal and case-sensitive. A site name such as
				// ribbonContextGroup1 becomes ContextGroup1 and then Context1. A name containing
				// neither substring is used unchanged.
				string name = group.Site.Name;
				name = name.Replace("ribbon", "");
				name = name.Replace("Group", "");

				group.Text = name;
				group.ContainerRibbon = ribbon;
				ribbon.ContextCategoryGroupCollection.Add(group);

				CategoryPanel cp = host.CreateComponent(typeof(CategoryPanel)) as CategoryPanel;
				
				// The panel's caption is simply its generated site name.
				cp.Text = cp.Site.Name;
                cp.ParentCommandBarManager = ribbon.ParentCommandBarManager;

				group.ContextCategories.Add(cp);

				ribbon.AdjustLayout();
				ribbon.Invalidate();
				// The context panel is activated last, so its tab is the one shown once layout has
				// run.
				ribbon.ActiveCategory = cp;
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Opens the modal RibbonCommandsEditor for this ribbon and host. No layout or repaint is
		/// triggered here after it closes.
		/// </summary>
		public void EditGroups(object sender, EventArgs e)
		{
			IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
			RibbonControl ribbon = Control as RibbonControl;
			new RibbonCommandsEditor(host, ribbon).ShowDialog();
		}

		/// <summary>
		/// Opens the modal QuickAccessToolbarEditor. The message shown by AddToQATVerb points users
		/// to this command.
		/// </summary>
		public void EditQAT(object sender, EventArgs e)
		{
            IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
			RibbonControl ribbon = Control as RibbonControl;
			new QuickAccessToolbarEditor(host, ribbon).ShowDialog();
		}

		/// <summary>
		/// Creates a ToolbarButton through the host, makes the ribbon itself its ParentCommandBar
		/// and adds it to TabElementCollection. OnComonentRemoving takes it out of that collection
		/// again when the button is destroyed.
		/// </summary>
		public void AddTabButton(object sender, EventArgs e)
		{
			try
			{
				RibbonControl ribbon = Control as RibbonControl;
				IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;

				ToolbarButton button = host.CreateComponent(typeof(ToolbarButton)) as ToolbarButton;
				button.ParentCommandBar = ribbon;
				ribbon.TabElementCollection.Add(button);
				
				// Selection is set before layout, so the Properties window switches to the new
				// button.
				SetComponentSelected(button);
				ribbon.AdjustLayout();
				ribbon.Invalidate();
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Works like AddTabButton but creates a ToolbarMenuButton. Unlike the Insert Item path, no
		/// DesignMenuButton placeholder is added to its popup.
		/// </summary>
		public void AddTabMenuButton(object sender, EventArgs e)
		{
			try
			{
				RibbonControl ribbon = Control as RibbonControl;
				IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;

				ToolbarMenuButton button = host.CreateComponent(typeof(ToolbarMenuButton)) as ToolbarMenuButton;
				button.ParentCommandBar = ribbon;
				ribbon.TabElementCollection.Add(button);
				
				SetComponentSelected(button);
				ribbon.AdjustLayout();
				ribbon.Invalidate();
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Opens the modal StandAloneButtonsEditor for this ribbon and host.
		/// </summary>
		public void EditStandAloneButtons(object sender, EventArgs e)
		{
			IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
			RibbonControl ribbon = Control as RibbonControl;
			new StandAloneButtonsEditor(host, ribbon).ShowDialog();
		}

		/// <summary>
		/// Builds a minimal, populated tab: a CategoryPanel, one hidden stand-alone CategoryItem in
		/// smart mode with a fresh command ID, one CategoryItemGroup in that item, and one button
		/// added through the group's own designer. The ribbon must already have a
		/// ParentCommandBarManager. Without one, the NextButtonID access throws and the message box
		/// reports it, after the panel has already been added.
		/// </summary>
		public void AddDefaultCategory()
		{
			try
			{
				RibbonControl ribbon = Control as RibbonControl;
				IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;

				CategoryPanel cp = host.CreateComponent(typeof(CategoryPanel)) as CategoryPanel;
				
				// Uses its own counter starting at 0, so the first default tab is Category1
				// however many tabs AddCategory has named.
				cp.Text = String.Format("Category{0}", ++m_defaultCategoryCount);

				ribbon.CategoryCollection.Add(cp);
				cp.ParentCommandBarManager = ribbon.ParentCommandBarManager;
				ribbon.ActiveCategory = cp;

				CategoryItem item = host.CreateComponent(typeof(CategoryItem)) as CategoryItem;
				// The item is set up in stand-alone smart mode and hidden. Both its caption and
				// its DefaultButton's command text are its site name.
				item.SmartMode = true;
				item.IsStandAloneMode = true;
				item.Visible = false;
				// The item and its DefaultButton share one ID taken from the manager, and the
				// manager's counter is then advanced. Example: with NextButtonID at 5, both get ID
				// 5 and NextButtonID becomes 6.
				item.ID = ribbon.ParentCommandBarManager.NextButtonID;
				item.Text = item.Site.Name;
				item.DefaultButton.ID = item.ID;
				item.DefaultButton.CommandText = item.Site.Name;
				int id = ribbon.ParentCommandBarManager.NextButtonID;
				ribbon.ParentCommandBarManager.NextButtonID = ++id;

				cp.CategoryItems.Add(item);

				CategoryItemGroup group = host.CreateComponent(typeof(CategoryItemGroup)) as CategoryItemGroup;
				// The group is linked to its item in both directions: CategoryItemParent here and
				// ItemGroups.Add just below.
				group.CategoryItemParent = item;
				item.ItemGroups.Add(group);

				// Adds the first button through CategoryItemGroupDesigner.AddButton, the same call
				// AddButtonItem_Click makes. The cast expects the group's designer to be of that
				// type.
				CategoryItemGroupDesigner designer = host.GetDesigner(group) as CategoryItemGroupDesigner;
				designer.AddButton(this, new EventArgs());
				
				// Layout runs from the innermost container outward: item toolbar size, then item,
				// then panel, then ribbon.
				item.UpdateToolbarSize();
				item.Refresh();
				cp.AdjustLayout();
				cp.Refresh();
				ribbon.AdjustLayout();
				ribbon.Invalidate();
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Matches by command ID, not by reference, so any ToolbarButtonState in
		/// QATInitialStateCollection with the button's ID counts. Two buttons sharing an ID both
		/// report true. Entries that are not ToolbarButtonState are skipped, and a control that is
		/// not a RibbonControl gives false. The button menu uses the result to disable Add To QAT.
		/// </summary>
		public bool IsButtonOnQAT(ToolbarButton button)
		{
			RibbonControl ribbon = Control as RibbonControl;
			if (ribbon == null)
				return false;

			for(int i = 0; i < ribbon.QATInitialStateCollection.Count; i++) 
			{
				ToolbarButtonState state = ribbon.QATInitialStateCollection[i] as ToolbarButtonState;
				if(state != null && state.ID == button.ID)
				{
					GC.KeepAlive(this);
					return true;
				}
			}
			GC.KeepAlive(this);
			return false;
		}

		/// <summary>
		/// Lists the visual styles the ribbon accepts from its CommandBarManager: 13 Office 2007,
		/// 2010 and 2013, VS2012 and Metro styles return true. OnTimer switches a manager with any
		/// other style to VS2012_Light.
		/// </summary>
		public bool IsOfficeStyleEnabled(VisualStyle style)
		{
			switch (style)
			{
			case VisualStyle.Office2007_LunaBlue:
			case VisualStyle.Office2007_ObsidianBlack:
			case VisualStyle.Office2007_Aqua:
			case VisualStyle.Office2007_Silver:
			case VisualStyle.Office2010_Black:
			case VisualStyle.Office2010_Blue:
			case VisualStyle.Office2010_Silver:
			case VisualStyle.Office2013_White:
			case VisualStyle.Office2013_LightGray:
			case VisualStyle.Office2013_DarkGray:
			case VisualStyle.VS2012_Light:
			case VisualStyle.VS2012_Dark:
			case VisualStyle.Metro:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Builds contextMenuStrip1, the add-item menu for a CategoryItemGroup. It has eighteen add
		/// entries plus Edit Buttons Order and Advanced..., each wired to a handler that works on
		/// m_SelectedGroup. Bitmaps come from the Images resource set with magenta made
		/// transparent. Every image named here must exist, because a missing one is null and the
		/// MakeTransparent call on it throws.
		/// </summary>
		public void CreateContextGroupMenu()
		{
			this.contextMenuStrip1 = new ContextMenuStrip();
			this.addButtonToolStripMenuItem	= new ToolStripMenuItem();
			this.addGalleryToolStripMenuItem	= new ToolStripMenuItem();
			this.addButtonGroupToolStripMenuItem	= new ToolStripMenuItem();
			this.addCheckBoxToolStripMenuItem = new ToolStripMenuItem();
			this.addComboBoxToolStripMenuItem = new ToolStripMenuItem();
			this.addFontComboBoxToolStripMenuItem = new ToolStripMenuItem();
			this.addEditBoxToolStripMenuItem = new ToolStripMenuItem();
			this.addColorButtonToolStripMenuItem = new ToolStripMenuItem();
			this.addMenuButtonToolStripMenuItem = new ToolStripMenuItem();
			this.addSplitButtonToolStripMenuItem = new ToolStripMenuItem();
			this.addSeparatorToolStripMenuItem = new ToolStripMenuItem();
			this.separatorItem = new ToolStripSeparator();
			this.advancedDialogMenuItem = new ToolStripMenuItem();
			this.addLabelButtonToolStripMenuItem = new ToolStripMenuItem();
			this.addLinkLabelToolStripMenuItem = new ToolStripMenuItem();
			this.addSpinButtonToolStripMenuItem = new ToolStripMenuItem();
			this.addDateTimeToolStripMenuItem = new ToolStripMenuItem();
			this.addUndoButtonToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addSmartTrackBarButtonToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addSmartProgressBarButtonToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.separatorItemOrder = new ToolStripSeparator();
			this.editButtonsOrderMenuItem = new ToolStripMenuItem();
			// The order of this array, not the order of construction above, decides the order the
			// user sees.
			this.contextMenuStrip1.Items.AddRange(new ToolStripItem[]	
					{
						this.addButtonToolStripMenuItem,			
						this.addMenuButtonToolStripMenuItem,			
						this.addSplitButtonToolStripMenuItem,			
						this.addGalleryToolStripMenuItem,				
						this.addCheckBoxToolStripMenuItem,				
						this.addLabelButtonToolStripMenuItem,			
						this.addComboBoxToolStripMenuItem,				
						this.addFontComboBoxToolStripMenuItem,			
						this.addEditBoxToolStripMenuItem,				
						this.addColorButtonToolStripMenuItem,			
						this.addButtonGroupToolStripMenuItem,			
						this.addSeparatorToolStripMenuItem,				
						this.addLinkLabelToolStripMenuItem,				
						this.addSpinButtonToolStripMenuItem,			
						this.addDateTimeToolStripMenuItem,				
						this.addUndoButtonToolStripMenuItem,			
						this.addSmartTrackBarButtonToolStripMenuItem,	
						this.addSmartProgressBarButtonToolStripMenuItem	
					});	
			// After the add entries come a separator, Edit Buttons Order, a second separator and
			// Advanced....
			this.contextMenuStrip1.Items.Add(this.separatorItemOrder);
			this.contextMenuStrip1.Items.Add(this.editButtonsOrderMenuItem);
			this.contextMenuStrip1.Items.Add(this.separatorItem);
			this.contextMenuStrip1.Items.Add(this.advancedDialogMenuItem);
			this.contextMenuStrip1.Name = "contextMenuStrip1";		
			this.contextMenuStrip1.Size = new Size(169, 246);
			// Each Create...Menu method repeats this resource lookup and loads its own bitmaps.
			Assembly imageAssembly = Assembly.GetExecutingAssembly();
			if (imageAssembly == null)
			{
				GC.KeepAlive(this);
				return;
			}
			System.Resources.ResourceManager buttonImageManager = new System.Resources.ResourceManager("FenvaVo.ControlBars.Ribbon.Images", imageAssembly);
			Bitmap mainBtn = buttonImageManager.GetObject("view_code") as Bitmap;
			Bitmap optionsBtn = buttonImageManager.GetObject("properties") as Bitmap;
			Bitmap deleteBtn = buttonImageManager.GetObject("delete") as Bitmap;
			deleteBtn.MakeTransparent(Color.Magenta);
			Bitmap imageQATButton = buttonImageManager.GetObject("Control_ToolBar") as Bitmap;
			imageQATButton.MakeTransparent(Color.Magenta);
			Bitmap imageSimpleButton = buttonImageManager.GetObject("Control_Button") as Bitmap;
			imageSimpleButton.MakeTransparent(Color.Magenta);
			Bitmap imageMenuButton = buttonImageManager.GetObject("Control_MenuStrip") as Bitmap;
			imageMenuButton.MakeTransparent(Color.Magenta);
			Bitmap imageSplitButton = buttonImageManager.GetObject("Control_SplitButton") as Bitmap;
			imageSplitButton.MakeTransparent(Color.Magenta);
			Bitmap imageGalleryButton = buttonImageManager.GetObject("Control_Gallery") as Bitmap;
			imageGalleryButton.MakeTransparent(Color.Magenta);
			Bitmap imageCheckBox = buttonImageManager.GetObject("Control_Checkbox") as Bitmap;
			imageCheckBox.MakeTransparent(Color.Magenta);
			Bitmap imageComboBox = buttonImageManager.GetObject("Control_ComboBox") as Bitmap;
			imageComboBox.MakeTransparent(Color.Magenta);
			Bitmap imageFontComboBox = buttonImageManager.GetObject("Control_FontDialog") as Bitmap;
			imageFontComboBox.MakeTransparent(Color.Magenta);
			Bitmap imageEditBox = buttonImageManager.GetObject("Control_TextBox") as Bitmap;
			imageEditBox.MakeTransparent(Color.Magenta);
			Bitmap imageColorButton = buttonImageManager.GetObject("Control_ColorButton") as Bitmap;
			imageColorButton.MakeTransparent(Color.Magenta);
			Bitmap separatorBtn = buttonImageManager.GetObject("Control_Separator") as Bitmap;
			separatorBtn.MakeTransparent(Color.Magenta);
			Bitmap imageGroupButton = buttonImageManager.GetObject("Control_GroupBox") as Bitmap;
			imageGroupButton.MakeTransparent(Color.Magenta);
			Bitmap imageLabelButton = buttonImageManager.GetObject("Control_Label") as Bitmap;
			imageLabelButton.MakeTransparent(Color.Magenta);
			Bitmap imageLinkLabelButton = buttonImageManager.GetObject("Control_LinkLabel") as Bitmap;
			imageLinkLabelButton.MakeTransparent(Color.Magenta);
			Bitmap imageSpinButton = buttonImageManager.GetObject("Control_NumericUpDown") as Bitmap;
			imageSpinButton.MakeTransparent(Color.Magenta);
			Bitmap imageDateTimeButton = buttonImageManager.GetObject("Control_DateTimePicker") as Bitmap;
			imageDateTimeButton.MakeTransparent(Color.Magenta);
			Bitmap imageUndoButton = buttonImageManager.GetObject("Control_Undo") as Bitmap;
			imageUndoButton.MakeTransparent(Color.Magenta);
			Bitmap imageProgressButton = buttonImageManager.GetObject("Control_ProgressBar") as Bitmap;
			imageProgressButton.MakeTransparent(Color.Magenta);
			Bitmap imageTrackButton = buttonImageManager.GetObject("Control_TrackBarEx") as Bitmap;
			imageTrackButton.MakeTransparent(Color.Magenta);
			this.addButtonToolStripMenuItem.Name = "addButtonToolStripMenuItem";	
			this.addButtonToolStripMenuItem.Size = new Size(168, 22);
			this.addButtonToolStripMenuItem.Text = "Button";	
			this.addButtonToolStripMenuItem.Image = imageSimpleButton;	
			this.addButtonToolStripMenuItem.Click += new System.EventHandler(this.AddButtonItem_Click);
			this.addGalleryToolStripMenuItem.Name = "addGalleryToolStripMenuItem";	
			this.addGalleryToolStripMenuItem.Size = new Size(168, 22);
			this.addGalleryToolStripMenuItem.Text = "Gallery";	
			this.addGalleryToolStripMenuItem.Image = imageGalleryButton;	
			this.addGalleryToolStripMenuItem.Click += new System.EventHandler(this.AddGalleryItem_Click);
			this.addButtonGroupToolStripMenuItem.Name = "addButtonGroupToolStripMenuItem";	
			this.addButtonGroupToolStripMenuItem.Size = new Size(168, 22);
			this.addButtonGroupToolStripMenuItem.Text = "ItemsGroup";	
			this.addButtonGroupToolStripMenuItem.Image = imageGroupButton;	
			this.addButtonGroupToolStripMenuItem.Click += new System.EventHandler(this.AddButtonGroupItem_Click);
			this.addCheckBoxToolStripMenuItem.Name = "addCheckBoxToolStripMenuItem";	
			this.addCheckBoxToolStripMenuItem.Size = new Size(168, 22);
			this.addCheckBoxToolStripMenuItem.Text = "CheckBox";	
			this.addCheckBoxToolStripMenuItem.Image = imageCheckBox;	
			this.addCheckBoxToolStripMenuItem.Click += new System.EventHandler(this.AddCheckBoxItem_Click);
			this.addLabelButtonToolStripMenuItem.Name = "addLabelButtonToolStripMenuItem";	
			this.addLabelButtonToolStripMenuItem.Size = new Size(168, 22);
			this.addLabelButtonToolStripMenuItem.Text = "LabelButton";	
			this.addLabelButtonToolStripMenuItem.Image = imageLabelButton;	
			this.addLabelButtonToolStripMenuItem.Click += new System.EventHandler(this.AddLabelButtonItem_Click);
			this.addComboBoxToolStripMenuItem.Name = "addComboBoxToolStripMenuItem";	
			this.addComboBoxToolStripMenuItem.Size = new Size(168, 22);
			this.addComboBoxToolStripMenuItem.Text = "ComboBox";	
			this.addComboBoxToolStripMenuItem.Image = imageComboBox;	
			this.addComboBoxToolStripMenuItem.Click += new System.EventHandler(this.AddComboBoxItem_Click);
			this.addFontComboBoxToolStripMenuItem.Name = "addFontComboBoxToolStripMenuItem";	
			this.addFontComboBoxToolStripMenuItem.Size = new Size(168, 22);
			this.addFontComboBoxToolStripMenuItem.Text = "Font ComboBox";	
			this.addFontComboBoxToolStripMenuItem.Image = imageFontComboBox;	
			this.addFontComboBoxToolStripMenuItem.Click += new System.EventHandler(this.AddFontComboBoxItem_Click);
			this.addEditBoxToolStripMenuItem.Name = "addEditBoxToolStripMenuItem";	
			this.addEditBoxToolStripMenuItem.Size = new Size(168, 22);
			this.addEditBoxToolStripMenuItem.Text = "EditBox";	
			this.addEditBoxToolStripMenuItem.Image = imageEditBox;	
			this.addEditBoxToolStripMenuItem.Click += new System.EventHandler(this.AddEditBoxItem_Click);
			this.addColorButtonToolStripMenuItem.Name = "addColorButtonToolStripMenuItem";	
			this.addColorButtonToolStripMenuItem.Size = new Size(168, 22);
			this.addColorButtonToolStripMenuItem.Text = "ColorButton";	
			this.addColorButtonToolStripMenuItem.Image = imageColorButton;	
			this.addColorButtonToolStripMenuItem.Click += new System.EventHandler(this.AddColorButtonItem_Click);
			this.addMenuButtonToolStripMenuItem.Name = "addMenuButtonToolStripMenuItem";	
			this.addMenuButtonToolStripMenuItem.Size = new Size(168, 22);
			this.addMenuButtonToolStripMenuItem.Text = "MenuButton";	
			this.addMenuButtonToolStripMenuItem.Image = imageMenuButton;	
			this.addMenuButtonToolStripMenuItem.Click += new System.EventHandler(this.AddMenuButtonItem_Click);
			this.addSplitButtonToolStripMenuItem.Name = "addSplitButtonToolStripMenuItem";	
			this.addSplitButtonToolStripMenuItem.Size = new Size(168, 22);
			this.addSplitButtonToolStripMenuItem.Text = "SplitButton";	
			this.addSplitButtonToolStripMenuItem.Image = imageSplitButton;	
			this.addSplitButtonToolStripMenuItem.Click += new System.EventHandler(this.AddSplitButtonItem_Click);
			this.addSeparatorToolStripMenuItem.Name = "addSeparatorToolStripMenuItem";	
			this.addSeparatorToolStripMenuItem.Size = new Size(168, 22);
			this.addSeparatorToolStripMenuItem.Text = "Separator";	
			this.addSeparatorToolStripMenuItem.Image = separatorBtn;	
			this.addSeparatorToolStripMenuItem.Click += new System.EventHandler(this.AddSeparatorItem_Click);
			// Starts disabled. WndProc enables it each time it opens this menu for a group, and
			// disables it again when the group is aligned ByRow.
			this.addSeparatorToolStripMenuItem.Enabled = false;
			this.addLinkLabelToolStripMenuItem.Name = "addLinkLabelToolStripMenuItem";	
			this.addLinkLabelToolStripMenuItem.Size = new Size(168, 22);
			this.addLinkLabelToolStripMenuItem.Text = "LinkLabel";	
			this.addLinkLabelToolStripMenuItem.Image =	imageLinkLabelButton;	
			this.addLinkLabelToolStripMenuItem.Click += new System.EventHandler(this.AddLinkLabelItem_Click);
			this.addSpinButtonToolStripMenuItem.Name = "addSpinButtonToolStripMenuItem";	
			this.addSpinButtonToolStripMenuItem.Size = new Size(168, 22);
			this.addSpinButtonToolStripMenuItem.Text = "SpinButton";	
			this.addSpinButtonToolStripMenuItem.Image =	imageSpinButton;	
			this.addSpinButtonToolStripMenuItem.Click += new System.EventHandler(this.AddSpinButtonItem_Click);
			this.addDateTimeToolStripMenuItem.Name = "addDateTimeToolStripMenuItem";	
			this.addDateTimeToolStripMenuItem.Size = new Size(168, 22);
			this.addDateTimeToolStripMenuItem.Text = "DateTimeButton";	
			this.addDateTimeToolStripMenuItem.Image =	imageDateTimeButton;	
			this.addDateTimeToolStripMenuItem.Click += new System.EventHandler(this.AddDateTimeItem_Click);
			this.addUndoButtonToolStripMenuItem.Name = "addUndoButtonToolStripMenuItem";
			this.addUndoButtonToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
			this.addUndoButtonToolStripMenuItem.Text = "UndoButton";
			this.addUndoButtonToolStripMenuItem.Image = imageUndoButton;
			this.addUndoButtonToolStripMenuItem.Click += new System.EventHandler(this.AddUndoItem_Click);
			this.addSmartTrackBarButtonToolStripMenuItem.Name = "addSmartTrackBarButtonToolStripMenuItem";
			this.addSmartTrackBarButtonToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
			this.addSmartTrackBarButtonToolStripMenuItem.Text = "TrackBar";
			this.addSmartTrackBarButtonToolStripMenuItem.Image = imageTrackButton;
			this.addSmartTrackBarButtonToolStripMenuItem.Click += new System.EventHandler(this.AddTrackBarItem_Click);
			this.addSmartProgressBarButtonToolStripMenuItem.Name = "addSmartProgressBarButtonToolStripMenuItem";
			this.addSmartProgressBarButtonToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
			this.addSmartProgressBarButtonToolStripMenuItem.Text = "ProgressBar";
			this.addSmartProgressBarButtonToolStripMenuItem.Image = imageProgressButton;
			this.addSmartProgressBarButtonToolStripMenuItem.Click += new System.EventHandler(this.AddProgressBarItem_Click);

			//
			//	separatorItemOrder
			//
			this.separatorItemOrder.Name = "separatorItemOrder";		
			this.editButtonsOrderMenuItem.Size = new Size(168, 22);
			//
			//	editButtonsOrderMenuItem
			//
			this.editButtonsOrderMenuItem.Name = "editButtonsOrderMenuItem";
			this.editButtonsOrderMenuItem.Size = new System.Drawing.Size(168, 22);
			this.editButtonsOrderMenuItem.Text = "Edit Buttons Order";
			this.editButtonsOrderMenuItem.Click += new System.EventHandler(this.EditButtonsOrder);
			//
			//	separatorItem
			//
			this.separatorItem.Name = "separatorToolStripMenuItem1";		
			this.advancedDialogMenuItem.Size = new Size(168, 22);
			//
			//	advancedDialogMenuItem
			//
			this.advancedDialogMenuItem.Name = "advancedDialogToolStripMenuItem";
			this.advancedDialogMenuItem.Size = new System.Drawing.Size(168, 22);
			this.advancedDialogMenuItem.Text = "Advanced...";
			// Advanced... is shared with the Insert Item submenu's Advanced... entry, and both
			// open AddItemsForm.
			this.advancedDialogMenuItem.Click += new System.EventHandler(this.AdvancedDialogItem_Click);
			GC.KeepAlive(this);
			
		}



		/// <summary>
		/// Builds contextMenuStrip2, the menu for a button on the design surface. Its Insert Item
		/// submenu holds seventeen insert entries, the Insert Before toggle and Advanced.... The
		/// insert handlers place the new item next to the selected button inside whichever group
		/// holds it. WndProc and ShowButtonContextMenu change the Enabled state of several entries
		/// before each show.
		/// </summary>
		public void CreateButtonContextMenu()
		{
			this.contextMenuStrip2 = new ContextMenuStrip();
			this.viewCodeMenuItem = new ToolStripMenuItem();
			this.separatorItem1 = new ToolStripSeparator();
			this.insertMenuItem = new ToolStripMenuItem();
			this.addToQATMenuItem = new ToolStripMenuItem();
			this.editParentMenuItem = new ToolStripMenuItem();
			this.deleteMenuItem = new ToolStripMenuItem();
			this.insertBeforeFlagMenuItem = new ToolStripMenuItem();
			this.separatorItem2 = new ToolStripSeparator();
			this.propertiesMenuItem = new ToolStripMenuItem();
			this.editOrderMenuItem = new ToolStripMenuItem();

			this.separatorLevel2MenuItem1 = new ToolStripSeparator();
			this.popupInsertButtonMenuItem = new ToolStripMenuItem();
			this.popupInsertMenuButtonMenuItem = new ToolStripMenuItem();
			this.popupInsertSplitButtonMenuItem = new ToolStripMenuItem();
			this.popupInsertGalleryMenuItem = new ToolStripMenuItem();
			this.popupInsertCheckBoxMenuItem = new ToolStripMenuItem();
			this.popupInsertComboBoxMenuItem = new ToolStripMenuItem();
			this.popupInsertFontComboBoxMenuItem = new ToolStripMenuItem();
			this.popupInsertEditBoxMenuItem = new ToolStripMenuItem();
			this.popupInsertColorButtonMenuItem = new ToolStripMenuItem();
			this.popupInsertSeparatorMenuItem = new ToolStripMenuItem();
			this.popupInsertItemsGroupMenuItem = new ToolStripMenuItem();
			this.popupSeparatorItem = new ToolStripSeparator();
			this.popupAdvancedDialogMenuItem = new ToolStripMenuItem();
			this.popupInsertLinkButtonMenuItem = new ToolStripMenuItem();
			this.popupInsertSmartSpinButtonMenuItem = new ToolStripMenuItem();
			this.popupInsertDateTimeButtonMenuItem = new ToolStripMenuItem();
			this.popupInsertUndoButtonMenuItem = new ToolStripMenuItem();
			this.popupInsertSmartTrackBarButtonMenuItem = new ToolStripMenuItem();
			this.popupInsertSmartProgressBarButtonMenuItem = new ToolStripMenuItem();
			this.contextMenuStrip2.Items.AddRange(new ToolStripItem[]	
					{
						this.viewCodeMenuItem,		
						this.separatorItem1,		
						this.insertMenuItem,		
						this.addToQATMenuItem,		
						this.editParentMenuItem,		
						this.editOrderMenuItem,		
						this.deleteMenuItem,		
						this.separatorItem2,		
						this.propertiesMenuItem	
					});	
			this.contextMenuStrip2.Name = "contextMenuStrip2";		
			this.contextMenuStrip2.Size = new Size(169, 246);
			Assembly imageAssembly = Assembly.GetExecutingAssembly();
			if (imageAssembly == null)
			{
				GC.KeepAlive(this);
				return;
			}
			System.Resources.ResourceManager buttonImageManager = new System.Resources.ResourceManager("FenvaVo.ControlBars.Ribbon.Images", imageAssembly);
			Bitmap mainBtn = buttonImageManager.GetObject("view_code") as Bitmap;
			Bitmap optionsBtn = buttonImageManager.GetObject("properties") as Bitmap;
			Bitmap deleteBtn = buttonImageManager.GetObject("delete") as Bitmap;
			deleteBtn.MakeTransparent(Color.Magenta);
			Bitmap imageQATButton = buttonImageManager.GetObject("Control_ToolBar") as Bitmap;
			imageQATButton.MakeTransparent(Color.Magenta);
			Bitmap imageSimpleButton = buttonImageManager.GetObject("Control_Button") as Bitmap;
			imageSimpleButton.MakeTransparent(Color.Magenta);
			Bitmap imageMenuButton = buttonImageManager.GetObject("Control_MenuStrip") as Bitmap;
			imageMenuButton.MakeTransparent(Color.Magenta);
			Bitmap imageSplitButton = buttonImageManager.GetObject("Control_SplitButton") as Bitmap;
			imageSplitButton.MakeTransparent(Color.Magenta);
			Bitmap imageGalleryButton = buttonImageManager.GetObject("Control_Gallery") as Bitmap;
			imageGalleryButton.MakeTransparent(Color.Magenta);
			Bitmap imageCheckBox = buttonImageManager.GetObject("Control_Checkbox") as Bitmap;
			imageCheckBox.MakeTransparent(Color.Magenta);
			Bitmap imageComboBox = buttonImageManager.GetObject("Control_ComboBox") as Bitmap;
			imageComboBox.MakeTransparent(Color.Magenta);
			Bitmap imageFontComboBox = buttonImageManager.GetObject("Control_FontDialog") as Bitmap;
			imageFontComboBox.MakeTransparent(Color.Magenta);
			Bitmap imageEditBox = buttonImageManager.GetObject("Control_TextBox") as Bitmap;
			imageEditBox.MakeTransparent(Color.Magenta);
			Bitmap imageColorButton = buttonImageManager.GetObject("Control_ColorButton") as Bitmap;
			imageColorButton.MakeTransparent(Color.Magenta);
			Bitmap separatorBtn = buttonImageManager.GetObject("Control_Separator") as Bitmap;
			separatorBtn.MakeTransparent(Color.Magenta);
			Bitmap imageGroupButton = buttonImageManager.GetObject("Control_GroupBox") as Bitmap;
			imageGroupButton.MakeTransparent(Color.Magenta);
			Bitmap imageLinkLabelButton = buttonImageManager.GetObject("Control_LinkLabel") as Bitmap;
			imageLinkLabelButton.MakeTransparent(Color.Magenta);
			Bitmap imageSpinButton = buttonImageManager.GetObject("Control_NumericUpDown") as Bitmap;
			imageSpinButton.MakeTransparent(Color.Magenta);
			Bitmap imageDateTimeButton = buttonImageManager.GetObject("Control_DateTimePicker") as Bitmap;
			imageDateTimeButton.MakeTransparent(Color.Magenta);
			Bitmap imageUndoButton = buttonImageManager.GetObject("Control_Undo") as Bitmap;
			imageUndoButton.MakeTransparent(Color.Magenta);
			Bitmap imageProgressButton = buttonImageManager.GetObject("Control_ProgressBar") as Bitmap;
			imageProgressButton.MakeTransparent(Color.Magenta);
			Bitmap imageTrackButton = buttonImageManager.GetObject("Control_TrackBarEx") as Bitmap;
			imageTrackButton.MakeTransparent(Color.Magenta);
			this.viewCodeMenuItem.Name = "viewCodeMenuItem";	
			this.viewCodeMenuItem.Size = new Size(168, 22);
			this.viewCodeMenuItem.Text = "View Code";	
			this.viewCodeMenuItem.Image = mainBtn;	
			this.viewCodeMenuItem.Click += new System.EventHandler(this.ViewCode_Click);
			this.separatorItem1.Name = "separatorMenuItem1";	
			this.insertMenuItem.Name = "insertMenuItem";	
			this.insertMenuItem.Size = new Size(168, 22);
			this.insertMenuItem.Text = "Insert Item";	
			this.insertMenuItem.DropDownItems.Add(this.popupInsertButtonMenuItem);		
			this.insertMenuItem.DropDownItems.Add(this.popupInsertMenuButtonMenuItem);		
			this.insertMenuItem.DropDownItems.Add(this.popupInsertSplitButtonMenuItem);		
			this.insertMenuItem.DropDownItems.Add(this.popupInsertGalleryMenuItem);		
			this.insertMenuItem.DropDownItems.Add(this.popupInsertCheckBoxMenuItem);		
			this.insertMenuItem.DropDownItems.Add(this.popupInsertComboBoxMenuItem);		
			this.insertMenuItem.DropDownItems.Add(this.popupInsertFontComboBoxMenuItem);	
			this.insertMenuItem.DropDownItems.Add(this.popupInsertEditBoxMenuItem);		
			this.insertMenuItem.DropDownItems.Add(this.popupInsertColorButtonMenuItem);	
			this.insertMenuItem.DropDownItems.Add(this.popupInsertSeparatorMenuItem);		
			this.insertMenuItem.DropDownItems.Add(this.popupInsertItemsGroupMenuItem);		
			this.insertMenuItem.DropDownItems.Add(this.popupInsertLinkButtonMenuItem);		
			this.insertMenuItem.DropDownItems.Add(this.popupInsertSmartSpinButtonMenuItem);	
			this.insertMenuItem.DropDownItems.Add(this.popupInsertDateTimeButtonMenuItem);	
			this.insertMenuItem.DropDownItems.Add(this.popupInsertUndoButtonMenuItem);		
			this.insertMenuItem.DropDownItems.Add(this.popupInsertSmartTrackBarButtonMenuItem);			
			this.insertMenuItem.DropDownItems.Add(this.popupInsertSmartProgressBarButtonMenuItem);			
			this.insertMenuItem.DropDownItems.Add(this.separatorLevel2MenuItem1);
			this.insertMenuItem.DropDownItems.Add(this.insertBeforeFlagMenuItem);
			this.insertMenuItem.DropDownItems.Add(this.popupSeparatorItem);		
			this.insertMenuItem.DropDownItems.Add(this.popupAdvancedDialogMenuItem);	
			this.popupInsertButtonMenuItem.Name = "popupInsertButtonMenuItem";		
			this.popupInsertButtonMenuItem.Size = new Size(168, 22);
			this.popupInsertButtonMenuItem.Text = "Button";		
			this.popupInsertButtonMenuItem.Image = imageSimpleButton;		
			this.popupInsertButtonMenuItem.Click += new System.EventHandler(this.InsertItemButton);
			this.popupInsertMenuButtonMenuItem.Name = "popupInsertMenuButtonMenuItem";		
			this.popupInsertMenuButtonMenuItem.Size = new Size(168, 22);
			this.popupInsertMenuButtonMenuItem.Text = "MenuButton";		
			this.popupInsertMenuButtonMenuItem.Image = imageMenuButton;		
			this.popupInsertMenuButtonMenuItem.Click += new System.EventHandler(this.Insert_ItemMenuButton);
			this.popupInsertSplitButtonMenuItem.Name = "popupInsertSplitButtonMenuItem";		
			this.popupInsertSplitButtonMenuItem.Size = new Size(168, 22);
			this.popupInsertSplitButtonMenuItem.Text = "SplitButton";		
			this.popupInsertSplitButtonMenuItem.Image = imageSplitButton;		
			this.popupInsertSplitButtonMenuItem.Click += new System.EventHandler(this.InsertItem_SplitButton);
			this.popupInsertGalleryMenuItem.Name = "popupInsertGalleryMenuItem";		
			this.popupInsertGalleryMenuItem.Size = new Size(168, 22);
			this.popupInsertGalleryMenuItem.Text = "Gallery";		
			this.popupInsertGalleryMenuItem.Image = imageGalleryButton;		
			this.popupInsertGalleryMenuItem.Click += new System.EventHandler(this.InsertItem_Gallery);
			this.popupInsertCheckBoxMenuItem.Name = "popupInsertCheckBoxMenuItem";		
			this.popupInsertCheckBoxMenuItem.Size = new Size(168, 22);
			this.popupInsertCheckBoxMenuItem.Text = "CheckBox";		
			this.popupInsertCheckBoxMenuItem.Image = imageCheckBox;		
			this.popupInsertCheckBoxMenuItem.Click += new System.EventHandler(this.InsertItem_CheckBox);
			this.popupInsertComboBoxMenuItem.Name = "popupInsertComboBoxMenuItem";		
			this.popupInsertComboBoxMenuItem.Size = new Size(168, 22);
			this.popupInsertComboBoxMenuItem.Text = "ComboBox";		
			this.popupInsertComboBoxMenuItem.Image = imageComboBox;		
			this.popupInsertComboBoxMenuItem.Click += new System.EventHandler(this.InsertItem_ComboBox);
			this.popupInsertFontComboBoxMenuItem.Name = "popupInsertFontComboBoxMenuItem";		
			this.popupInsertFontComboBoxMenuItem.Size = new Size(168, 22);
			this.popupInsertFontComboBoxMenuItem.Text = "Font ComboBox";		
			this.popupInsertFontComboBoxMenuItem.Image = imageFontComboBox;		
			this.popupInsertFontComboBoxMenuItem.Click += new System.EventHandler(this.InsertItem_FontComboBox);
			this.popupInsertEditBoxMenuItem.Name = "popupInsertEditBoxMenuItem";		
			this.popupInsertEditBoxMenuItem.Size = new Size(168, 22);
			this.popupInsertEditBoxMenuItem.Text = "EditBox";		
			this.popupInsertEditBoxMenuItem.Image = imageEditBox;		
			this.popupInsertEditBoxMenuItem.Click += new System.EventHandler(this.InsertItem_EditBox);
			this.popupInsertColorButtonMenuItem.Name = "popupInsertColorButtonMenuItem";		
			this.popupInsertColorButtonMenuItem.Size = new Size(168, 22);
			this.popupInsertColorButtonMenuItem.Text = "ColorButton";		
			this.popupInsertColorButtonMenuItem.Image = imageColorButton;		
			this.popupInsertColorButtonMenuItem.Click += new System.EventHandler(this.InsertItem_ColorButton);
			this.popupInsertSeparatorMenuItem.Name = "popupInsertSeparatorMenuItem";		
			this.popupInsertSeparatorMenuItem.Size = new Size(168, 22);
			this.popupInsertSeparatorMenuItem.Text = "Separator";		
			this.popupInsertSeparatorMenuItem.Image = separatorBtn;		
			this.popupInsertSeparatorMenuItem.Click += new System.EventHandler(this.InsertItem_Separator);
			this.popupInsertItemsGroupMenuItem.Name = "popupInsertItemsGroupMenuItem";		
			this.popupInsertItemsGroupMenuItem.Size = new Size(168, 22);
			this.popupInsertItemsGroupMenuItem.Text = "ItemsGroup";		
			this.popupInsertItemsGroupMenuItem.Image = imageGroupButton;		
			this.popupInsertItemsGroupMenuItem.Click += new System.EventHandler(this.InsertItem_ItemsGroup);
			this.popupInsertLinkButtonMenuItem.Name = "popupInsertLinkButtonMenuItem";		
			this.popupInsertLinkButtonMenuItem.Size = new Size(168, 22);
			this.popupInsertLinkButtonMenuItem.Text = "LinkButton";		
			this.popupInsertLinkButtonMenuItem.Image = imageLinkLabelButton;		
			this.popupInsertLinkButtonMenuItem.Click += new System.EventHandler(this.InsertItem_LinkButton);
			this.popupInsertSmartSpinButtonMenuItem.Name = "popupInsertSmartSpinButtonMenuItem";		
			this.popupInsertSmartSpinButtonMenuItem.Size = new Size(168, 22);
			this.popupInsertSmartSpinButtonMenuItem.Text = "SpinButton";		
			this.popupInsertSmartSpinButtonMenuItem.Image = imageSpinButton;		
			this.popupInsertSmartSpinButtonMenuItem.Click += new System.EventHandler(this.InsertItem_SpinButton);
			this.popupInsertDateTimeButtonMenuItem.Name = "popupInsertDateTimeButtonMenuItem";		
			this.popupInsertDateTimeButtonMenuItem.Size = new Size(168, 22);
			this.popupInsertDateTimeButtonMenuItem.Text = "DateTimeButton";		
			this.popupInsertDateTimeButtonMenuItem.Image = imageDateTimeButton;		
			this.popupInsertDateTimeButtonMenuItem.Click += new System.EventHandler(this.InsertItem_DateTimeButton);
			this.popupInsertUndoButtonMenuItem.Name = "popupInsertUndoButtonMenuItem";		
			this.popupInsertUndoButtonMenuItem.Size = new Size(168, 22);
			this.popupInsertUndoButtonMenuItem.Text = "UndoButton";		
			this.popupInsertUndoButtonMenuItem.Image = imageUndoButton;		
			this.popupInsertUndoButtonMenuItem.Click += new System.EventHandler(this.InsertItem_UndoButton);
			this.popupInsertSmartTrackBarButtonMenuItem.Name = "popupInsertSmartTrackBarButtonMenuItem";			
			this.popupInsertSmartTrackBarButtonMenuItem.Size = new Size(168, 22);
			this.popupInsertSmartTrackBarButtonMenuItem.Text = "TrackBar";			
			this.popupInsertSmartTrackBarButtonMenuItem.Image = imageTrackButton;			
			this.popupInsertSmartTrackBarButtonMenuItem.Click += new System.EventHandler(this.InsertItem_TrackBar);
			this.popupInsertSmartProgressBarButtonMenuItem.Name = "popupInsertSmartProgressBarButtonMenuItem";			
			this.popupInsertSmartProgressBarButtonMenuItem.Size = new Size(168, 22);
			this.popupInsertSmartProgressBarButtonMenuItem.Text = "ProgressBar";			
			this.popupInsertSmartProgressBarButtonMenuItem.Image = imageProgressButton;			
			this.popupInsertSmartProgressBarButtonMenuItem.Click += new System.EventHandler(this.InsertItem_ProgressBar);
	
			this.separatorLevel2MenuItem1.Name = "separatorLevel2MenuItem1";	
			this.addToQATMenuItem.Name = "addToQATMenuItem";	
			this.addToQATMenuItem.Size = new Size(168, 22);
			this.addToQATMenuItem.Text = "Add To QAT";	
			this.addToQATMenuItem.Image = imageQATButton;	
			this.addToQATMenuItem.Click += new System.EventHandler(this.AddToQATVerb);
			this.editOrderMenuItem.Name = "editOrderMenuItem";		
			this.editOrderMenuItem.Size = new Size(168, 22);
			this.editOrderMenuItem.Text = "Edit Buttons Order";		
			this.editOrderMenuItem.Click += new System.EventHandler(this.EditButtonsOrder_Click);
			this.editParentMenuItem.Name = "editParentMenuItem";	
			this.editParentMenuItem.Size = new Size(168, 22);
			this.editParentMenuItem.Text = "Edit Parent";	
			this.editParentMenuItem.Click += new System.EventHandler(this.EditParent_Click);
			this.deleteMenuItem.Name = "deleteMenuItem";	
			this.deleteMenuItem.Size = new Size(168, 22);
			this.deleteMenuItem.Text = "Delete";
			this.deleteMenuItem.Image = deleteBtn;
			this.deleteMenuItem.Click += new System.EventHandler(this.DeleteButton_Click);
			this.insertBeforeFlagMenuItem.Name = "insertBeforeFlagMenuItem";
			this.insertBeforeFlagMenuItem.Size = new Size(168, 22);
			this.insertBeforeFlagMenuItem.Text = "Insert Before";
			// The initial check state copies the static flag, so a designer created after a toggle
			// starts with the toggled value.
			this.insertBeforeFlagMenuItem.Checked = m_bInsertBefore;
			this.insertBeforeFlagMenuItem.Click += new System.EventHandler(this.InsertBeforeFlag_Click);
			
			this.popupSeparatorItem.Name = "popupSeparatorItem";	
			this.popupAdvancedDialogMenuItem.Name = "popupAdvancedDialogMenuItem";		
			this.popupAdvancedDialogMenuItem.Size = new Size(168, 22);
			this.popupAdvancedDialogMenuItem.Text = "Advanced...";		
			this.popupAdvancedDialogMenuItem.Click += new System.EventHandler(this.AdvancedDialogItem_Click);
			this.separatorItem2.Name = "separatorMenuItem2";	
			this.propertiesMenuItem.Name = "propertiesMenuItem";	
			this.propertiesMenuItem.Size = new Size(168, 22);
			this.propertiesMenuItem.Text = "Properties";	
			this.propertiesMenuItem.Image = optionsBtn;	
			this.propertiesMenuItem.Click += new System.EventHandler(this.Properties_Click);
			GC.KeepAlive(this);
		}


		/// <summary>
		/// Builds contextMenuRibbon. WndProc shows it for the ribbon body, for QAT buttons and for
		/// points that match no more specific part. Apart from View Code and Properties, its
		/// commands are the handlers the designer verbs use.
		/// </summary>
		public void CreateRibbonContextMenu()
		{
			this.contextMenuRibbon = new ContextMenuStrip();
			this.viewCodeRibbonMenuItem = new ToolStripMenuItem();
			this.separatorRibbonItem1 = new ToolStripSeparator();
			this.addCategoryRibbonMenuItem = new ToolStripMenuItem();
			this.addContextGroupRibbonMenuItem = new ToolStripMenuItem();
			this.editGroupsRibbonMenuItem = new ToolStripMenuItem();
			this.editQATRibbonMenuItem = new ToolStripMenuItem();
			this.editStandAloneItemsRibbonMenuItem = new ToolStripMenuItem();
			this.addTabButtonRibbonMenuItem = new ToolStripMenuItem();
			this.addTabMenuButtonRibbonMenuItem = new ToolStripMenuItem();
			this.separatorRibbonItem2 = new ToolStripSeparator();
			this.propertiesRibbonMenuItem = new ToolStripMenuItem();
			this.contextMenuRibbon.Items.AddRange(new ToolStripItem[]	
						{
						this.viewCodeRibbonMenuItem,
						this.separatorRibbonItem1,
						this.addCategoryRibbonMenuItem,
						this.addContextGroupRibbonMenuItem,					
						this.editGroupsRibbonMenuItem,	
						this.editQATRibbonMenuItem,						
						this.editStandAloneItemsRibbonMenuItem,			
						this.addTabButtonRibbonMenuItem,					
						this.addTabMenuButtonRibbonMenuItem,				
						this.separatorRibbonItem2,	
						this.propertiesRibbonMenuItem
						});	
			this.contextMenuRibbon.Name = "contextMenuRibbon";			
			this.contextMenuRibbon.Size = new Size(169, 246);
			Assembly imageAssembly = Assembly.GetExecutingAssembly();
			if (imageAssembly == null)
			{
				GC.KeepAlive(this);
				return;
			}
			System.Resources.ResourceManager buttonImageManager = new System.Resources.ResourceManager("FenvaVo.ControlBars.Ribbon.Images", imageAssembly);
			Bitmap mainBtn = buttonImageManager.GetObject("view_code") as Bitmap;
			Bitmap optionsBtn = buttonImageManager.GetObject("properties") as Bitmap;
			Bitmap deleteBtn = buttonImageManager.GetObject("delete") as Bitmap;
			deleteBtn.MakeTransparent(Color.Magenta);
			this.viewCodeRibbonMenuItem.Name = "viewCodeRibbonMenuItem";	
			this.viewCodeRibbonMenuItem.Size = new Size(168, 22);
			this.viewCodeRibbonMenuItem.Text = "View Code";	
			this.viewCodeRibbonMenuItem.Image = mainBtn;	
			this.viewCodeRibbonMenuItem.Click += new System.EventHandler(this.ViewCode_Click);
			this.separatorRibbonItem1.Name = "separatorMenuItem1";	
			this.addCategoryRibbonMenuItem.Name = "addCategoryRibbonMenuItem";	
			this.addCategoryRibbonMenuItem.Size = new Size(168, 22);
			this.addCategoryRibbonMenuItem.Text = "Add Tab (Category)";	
			this.addCategoryRibbonMenuItem.Click += new System.EventHandler(this.AddCategory);
			this.addContextGroupRibbonMenuItem.Name = "addContextGroupRibbonMenuItem";	
			this.addContextGroupRibbonMenuItem.Size = new Size(168, 22);
			this.addContextGroupRibbonMenuItem.Text = "Add ContextGroup";	
			this.addContextGroupRibbonMenuItem.Click += new System.EventHandler(this.AddContextGroup);
			this.editGroupsRibbonMenuItem.Name = "editGroupsRibbonMenuItem";	
			this.editGroupsRibbonMenuItem.Size = new Size(168, 22);
			this.editGroupsRibbonMenuItem.Text = "Edit Groups";	
			this.editGroupsRibbonMenuItem.Click += new System.EventHandler(this.EditGroups);
			this.editQATRibbonMenuItem.Name = "editQATRibbonMenuItem";	
			this.editQATRibbonMenuItem.Size = new Size(168, 22);
			this.editQATRibbonMenuItem.Text = "Edit QAT";
			this.editQATRibbonMenuItem.Click += new System.EventHandler(this.EditQAT);
			this.editStandAloneItemsRibbonMenuItem.Name = "editStandAloneItemsRibbonMenuItem";	
			this.editStandAloneItemsRibbonMenuItem.Size = new Size(168, 22);
			this.editStandAloneItemsRibbonMenuItem.Text = "Edit StandAloneItems";	
			this.editStandAloneItemsRibbonMenuItem.Click += new System.EventHandler(this.EditStandAloneButtons);
			this.addTabButtonRibbonMenuItem.Name = "addTabButtonRibbonMenuItem";	
			this.addTabButtonRibbonMenuItem.Size = new Size(168, 22);
			this.addTabButtonRibbonMenuItem.Text = "Add TabButton";	
			this.addTabButtonRibbonMenuItem.Click += new System.EventHandler(this.AddTabButton);
			this.addTabMenuButtonRibbonMenuItem.Name = "addTabMenuButtonRibbonMenuItem";	
			this.addTabMenuButtonRibbonMenuItem.Size = new Size(168, 22);
			this.addTabMenuButtonRibbonMenuItem.Text = "Add TabMenuButton";	
			this.addTabMenuButtonRibbonMenuItem.Click += new System.EventHandler(this.AddTabMenuButton);
			this.separatorRibbonItem2.Name = "separatorMenuItem2";	
			this.propertiesRibbonMenuItem.Name = "propertiesRibbonMenuItem";	
			this.propertiesRibbonMenuItem.Size = new Size(168, 22);
			this.propertiesRibbonMenuItem.Text = "Properties";	
			this.propertiesRibbonMenuItem.Image = optionsBtn;	
			this.propertiesRibbonMenuItem.Click += new System.EventHandler(this.Properties_Click);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Builds contextPanelMenuStrip for a CategoryPanel, with View Code, Add CategoryItem,
		/// Create BackstageView, Delete and Properties. Delete goes through DeleteSelected, which
		/// runs the host's standard Delete command inside a transaction.
		/// </summary>
		public void CreateCategoryPanelContextMenu()
		{
			this.contextPanelMenuStrip = new ContextMenuStrip();
			this.viewCodePanelMenuItem = new ToolStripMenuItem();
			this.separatorPanelItem1 = new ToolStripSeparator();
			this.addCategoryItemPanelMenuItem = new ToolStripMenuItem();
			this.deletePanelMenuItem = new ToolStripMenuItem();
			this.separatorPanelItem2 = new ToolStripSeparator();
			this.propertiesPanelMenuItem = new ToolStripMenuItem();
			this.createBackstageViewMenuItem = new ToolStripMenuItem();
			this.contextPanelMenuStrip.Items.AddRange(new ToolStripItem[]	
						{
						this.viewCodePanelMenuItem,
						this.separatorPanelItem1,
						this.addCategoryItemPanelMenuItem,
						this.createBackstageViewMenuItem,
						this.deletePanelMenuItem,							
						this.separatorPanelItem2,	
						this.propertiesPanelMenuItem
						});	
			// The Opening handler removes the Create BackstageView entry before the menu appears,
			// and nothing in this class adds it back.
			this.contextPanelMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.OnOpeningCategoryMenu);
			this.contextPanelMenuStrip.Name = "contextPanelMenuStrip";			
			this.contextPanelMenuStrip.Size = new Size(169, 246);
			Assembly imageAssembly = Assembly.GetExecutingAssembly();
			if (imageAssembly == null)
			{
				GC.KeepAlive(this);
				return;
			}
			System.Resources.ResourceManager buttonImageManager = new System.Resources.ResourceManager("FenvaVo.ControlBars.Ribbon.Images", imageAssembly);
			Bitmap mainBtn = buttonImageManager.GetObject("view_code") as Bitmap;
			Bitmap optionsBtn = buttonImageManager.GetObject("properties") as Bitmap;
			Bitmap deleteBtn = buttonImageManager.GetObject("delete") as Bitmap;
			deleteBtn.MakeTransparent(Color.Magenta);
			this.viewCodePanelMenuItem.Name = "viewCodePanelMenuItem";	
			this.viewCodePanelMenuItem.Size = new Size(168, 22);
			this.viewCodePanelMenuItem.Text = "View Code";	
			this.viewCodePanelMenuItem.Image = mainBtn;	
			this.viewCodePanelMenuItem.Click += new System.EventHandler(this.ViewCode_Click);
			this.separatorPanelItem1.Name = "separatorPanelItem1";	
			this.addCategoryItemPanelMenuItem.Name = "addCategoryItemPanelMenuItem";	
			this.addCategoryItemPanelMenuItem.Size = new Size(168, 22);
			this.addCategoryItemPanelMenuItem.Text = "Add CategoryItem";	
			this.addCategoryItemPanelMenuItem.Click += new System.EventHandler(this.AddCategoryItem_Click);
			this.createBackstageViewMenuItem.Name = "createBackstageViewMenuItem";	
			this.createBackstageViewMenuItem.Size = new Size(168, 22);
			this.createBackstageViewMenuItem.Text = "Create BackstageView";	
			this.createBackstageViewMenuItem.Click += new System.EventHandler(this.CreateBackstage_Click);
			this.deletePanelMenuItem.Name = "deletePanelMenuItem";	
			this.deletePanelMenuItem.Size = new Size(168, 22);
			this.deletePanelMenuItem.Text = "Delete";
			this.deletePanelMenuItem.Image = deleteBtn;
			this.deletePanelMenuItem.Click += new System.EventHandler(this.DeleteSelected);
			this.separatorPanelItem2.Name = "separatorPanelItem2";	
			this.propertiesPanelMenuItem.Name = "propertiesPanelMenuItem";	
			this.propertiesPanelMenuItem.Size = new Size(168, 22);
			this.propertiesPanelMenuItem.Text = "Properties";	
			this.propertiesPanelMenuItem.Image = optionsBtn;	
			this.propertiesPanelMenuItem.Click += new System.EventHandler(this.Properties_Click);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Builds contextCategoryItemMenuStrip for a CategoryItem. Before each show, WndProc sets
		/// the add and remove launch-button entries from the item's LaunchButton, so just one of
		/// the two is enabled.
		/// </summary>
		public void CreateCategoryItemContextMenu()
		{
			this.contextCategoryItemMenuStrip = new ContextMenuStrip();
			this.viewCodeCategoryItemMenuItem = new ToolStripMenuItem();
			this.separatorCategoryItemItem1 = new ToolStripSeparator();
			this.addVertGroupCategoryItemMenuItem = new ToolStripMenuItem();
			this.addHorzGroupCategoryItemMenuItem = new ToolStripMenuItem();
			this.addLauchButtonMenuItem = new ToolStripMenuItem();
			this.removeLauchButtonMenuItem = new ToolStripMenuItem();
			this.deleteCategoryItemMenuItem = new ToolStripMenuItem();
			this.separatorCategoryItemItem2 = new ToolStripSeparator();
			this.propertiesCategoryItemMenuItem = new ToolStripMenuItem();
			this.contextCategoryItemMenuStrip.Items.AddRange(new ToolStripItem[]	
						{	
						this.viewCodeCategoryItemMenuItem,
						this.separatorCategoryItemItem1,								
						this.addVertGroupCategoryItemMenuItem,
						this.addHorzGroupCategoryItemMenuItem,
						this.addLauchButtonMenuItem,
						this.removeLauchButtonMenuItem,
						this.deleteCategoryItemMenuItem,							
						this.separatorCategoryItemItem2,	
						this.propertiesCategoryItemMenuItem
						});	
			this.contextCategoryItemMenuStrip.Name = "contextCategoryItemMenuStrip";		
			this.contextCategoryItemMenuStrip.Size = new Size(169, 246);
			Assembly imageAssembly = Assembly.GetExecutingAssembly();
			if (imageAssembly == null)
			{
				GC.KeepAlive(this);
				return;
			}
			System.Resources.ResourceManager buttonImageManager = new System.Resources.ResourceManager("FenvaVo.ControlBars.Ribbon.Images", imageAssembly);
			Bitmap mainBtn = buttonImageManager.GetObject("view_code") as Bitmap;
			Bitmap optionsBtn = buttonImageManager.GetObject("properties") as Bitmap;
			Bitmap deleteBtn = buttonImageManager.GetObject("delete") as Bitmap;
			deleteBtn.MakeTransparent(Color.Magenta);
			this.viewCodeCategoryItemMenuItem.Name = "viewCodeCategoryItemMenuItem";
			this.viewCodeCategoryItemMenuItem.Size = new Size(168, 22);
			this.viewCodeCategoryItemMenuItem.Text = "View Code";	
			this.viewCodeCategoryItemMenuItem.Image = mainBtn;	
			this.viewCodeCategoryItemMenuItem.Click += new System.EventHandler(this.ViewCode_Click);
			this.separatorCategoryItemItem1.Name = "separatorCategoryItemItem1";	
			this.addVertGroupCategoryItemMenuItem.Name = "addVertGroupCategoryItemMenuItem";	
			this.addVertGroupCategoryItemMenuItem.Size = new Size(168, 22);
			this.addVertGroupCategoryItemMenuItem.Text = "Add Vertical Group";	
			this.addVertGroupCategoryItemMenuItem.Click += new System.EventHandler(this.AddVertGroup_CategoryItem);
			this.addHorzGroupCategoryItemMenuItem.Name = "addHorzGroupCategoryItemMenuItem";	
			this.addHorzGroupCategoryItemMenuItem.Size = new Size(168, 22);
			this.addHorzGroupCategoryItemMenuItem.Text = "Add Horizontal Group";	
			this.addHorzGroupCategoryItemMenuItem.Click += new System.EventHandler(this.AddHorzGroup_CategoryItem);
			this.addLauchButtonMenuItem.Name = "addLauchButtonMenuItem";	
			this.addLauchButtonMenuItem.Size = new Size(168, 22);
			this.addLauchButtonMenuItem.Text = "Add LauchButton";	
			this.addLauchButtonMenuItem.Click += new System.EventHandler(this.AddLaunchBtn_CategoryItem);
			this.removeLauchButtonMenuItem.Name = "removeLauchButtonMenuItem";	
			this.removeLauchButtonMenuItem.Size = new Size(168, 22);
			this.removeLauchButtonMenuItem.Text = "Remove LauchButton";	
			this.removeLauchButtonMenuItem.Click += new System.EventHandler(this.RemoveLaunchBtn_CategoryItem);
			this.deleteCategoryItemMenuItem.Name = "deleteCategoryItemMenuItem";	
			this.deleteCategoryItemMenuItem.Size = new Size(168, 22);
			this.deleteCategoryItemMenuItem.Text = "Delete";
			this.deleteCategoryItemMenuItem.Image = deleteBtn;
			this.deleteCategoryItemMenuItem.Click += new System.EventHandler(this.DeleteSelected);
			this.separatorCategoryItemItem2.Name = "separatorCategoryItemItem2";	
			this.propertiesCategoryItemMenuItem.Name = "propertiesCategoryItemMenuItem";	
			this.propertiesCategoryItemMenuItem.Size = new Size(168, 22);
			this.propertiesCategoryItemMenuItem.Text = "Properties";	
			this.propertiesCategoryItemMenuItem.Image = optionsBtn;	
			this.propertiesCategoryItemMenuItem.Click += new System.EventHandler(this.Properties_Click);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Builds contextMainButttonMenuStrip for the MainRibbonButton. The initial order is View
		/// Code, separator, Add OptionButton, Create BackstageView, separator, Properties.
		/// OnOpeningMainButtonMenu rearranges it on every opening according to the ribbon look and
		/// whether a backstage view exists. There is no Delete entry, and OnComonentRemoving
		/// refuses to remove the main button by itself.
		/// </summary>
		public void CreateMainButtonContextMenu()
		{
			this.contextMainButttonMenuStrip = new ContextMenuStrip();
			this.viewCodeMainButttonMenuItem = new ToolStripMenuItem();
			this.separatorMainButttonItem1 = new ToolStripSeparator();
			this.addOptionsButtonMenuItem = new ToolStripMenuItem();
			this.separatorMainButttonItem2 = new ToolStripSeparator();
			this.propertiesMainButttonMenuItem = new ToolStripMenuItem();
			this.createBackstageMainMenuItem = new ToolStripMenuItem();
			this.contextMainButttonMenuStrip.Items.AddRange(new ToolStripItem[]	
						{	
						this.viewCodeMainButttonMenuItem,
						this.separatorMainButttonItem1,
						this.addOptionsButtonMenuItem,
						this.createBackstageMainMenuItem,
						this.separatorMainButttonItem2,	
						this.propertiesMainButttonMenuItem
						});	
			this.contextMainButttonMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.OnOpeningMainButtonMenu);
			this.contextMainButttonMenuStrip.Name = "contextMainButttonMenuStrip";			
			this.contextMainButttonMenuStrip.Size = new Size(169, 246);
			Assembly imageAssembly = Assembly.GetExecutingAssembly();
			if (imageAssembly == null)
			{
				GC.KeepAlive(this);
				return;
			}
			System.Resources.ResourceManager buttonImageManager = new System.Resources.ResourceManager("FenvaVo.ControlBars.Ribbon.Images", imageAssembly);
			Bitmap mainBtn = buttonImageManager.GetObject("view_code") as Bitmap;
			Bitmap optionsBtn = buttonImageManager.GetObject("properties") as Bitmap;
			this.viewCodeMainButttonMenuItem.Name = "viewCodeMainButttonMenuItem";	
			this.viewCodeMainButttonMenuItem.Size = new Size(168, 22);
			this.viewCodeMainButttonMenuItem.Text = "View Code";	
			this.viewCodeMainButttonMenuItem.Image = mainBtn;	
			this.viewCodeMainButttonMenuItem.Click += new System.EventHandler(this.ViewCode_Click);
			this.separatorMainButttonItem1.Name = "separatorMainButttonItem1";	
			this.addOptionsButtonMenuItem.Name = "addOptionsButtonMenuItem";	
			this.addOptionsButtonMenuItem.Size = new Size(168, 22);
			this.addOptionsButtonMenuItem.Text = "Add OptionButton";	
			this.addOptionsButtonMenuItem.Click += new System.EventHandler(this.AddOptionButton);
			this.separatorMainButttonItem2.Name = "separatorMainButttonItem2";	
			this.propertiesMainButttonMenuItem.Name = "propertiesMainButttonMenuItem";	
			this.propertiesMainButttonMenuItem.Size = new Size(168, 22);
			this.propertiesMainButttonMenuItem.Text = "Properties";	
			this.propertiesMainButttonMenuItem.Image = optionsBtn;	
			this.propertiesMainButttonMenuItem.Click += new System.EventHandler(this.Properties_Click);
			
			this.createBackstageMainMenuItem.Name = "createBackstageMainMenuItem";	
			this.createBackstageMainMenuItem.Size = new Size(168, 22);
			this.createBackstageMainMenuItem.Text = "Create BackstageView";	
			this.createBackstageMainMenuItem.Click += new System.EventHandler(this.CreateBackstage_Click);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Builds contextOptionButtonMenuStrip for a RibbonOptionButton, with View Code, Delete and
		/// Properties.
		/// </summary>
		public void CreateOptionButtonContextMenu()
		{
			this.contextOptionButtonMenuStrip = new ContextMenuStrip();
			this.viewCodeOptionButtonItem = new ToolStripMenuItem();
			this.separatorOptionButtonItem1 = new ToolStripSeparator();
			this.deleteOptionButtonItem = new ToolStripMenuItem();
			this.separatorOptionButtonItem2 = new ToolStripSeparator();
			this.propertiesOptionButtonItem = new ToolStripMenuItem();
			this.contextOptionButtonMenuStrip.Items.AddRange(new ToolStripItem[]	
						{	
						this.viewCodeOptionButtonItem,
						this.separatorOptionButtonItem1,								
						this.deleteOptionButtonItem,							
						this.separatorOptionButtonItem2,	
						this.propertiesOptionButtonItem
						});	
			this.contextOptionButtonMenuStrip.Name = "contextOptionButtonMenuStrip";		
			this.contextOptionButtonMenuStrip.Size = new Size(169, 246);
			Assembly imageAssembly = Assembly.GetExecutingAssembly();
			if (imageAssembly == null)
			{
				GC.KeepAlive(this);
				return;
			}
			System.Resources.ResourceManager buttonImageManager = new System.Resources.ResourceManager("FenvaVo.ControlBars.Ribbon.Images", imageAssembly);
			Bitmap mainBtn = buttonImageManager.GetObject("view_code") as Bitmap;
			Bitmap optionsBtn = buttonImageManager.GetObject("properties") as Bitmap;
			Bitmap deleteBtn = buttonImageManager.GetObject("delete") as Bitmap;
			deleteBtn.MakeTransparent(Color.Magenta);
			this.viewCodeOptionButtonItem.Name = "viewCodeOptionButtonItem";
			this.viewCodeOptionButtonItem.Size = new Size(168, 22);
			this.viewCodeOptionButtonItem.Text = "View Code";	
			this.viewCodeOptionButtonItem.Image = mainBtn;	
			this.viewCodeOptionButtonItem.Click += new System.EventHandler(this.ViewCode_Click);
			this.separatorOptionButtonItem1.Name = "separatorOptionButtonItem1";	
			this.deleteOptionButtonItem.Name = "deleteOptionButtonItem";	
			this.deleteOptionButtonItem.Size = new Size(168, 22);
			this.deleteOptionButtonItem.Text = "Delete";
			this.deleteOptionButtonItem.Image = deleteBtn;
			this.deleteOptionButtonItem.Click += new System.EventHandler(this.DeleteSelected);
			this.separatorOptionButtonItem2.Name = "separatorOptionButtonItem2";	
			this.propertiesOptionButtonItem.Name = "propertiesOptionButtonItem";	
			this.propertiesOptionButtonItem.Size = new Size(168, 22);
			this.propertiesOptionButtonItem.Text = "Properties";	
			this.propertiesOptionButtonItem.Image = optionsBtn;	
			this.propertiesOptionButtonItem.Click += new System.EventHandler(this.Properties_Click);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Shows the option-button menu at screen point pt. Setting Capture on the strip directs
		/// the following mouse input to the menu.
		/// </summary>
		public void ShowOptionButtonContextMenu(Point pt)
		{
			this.contextOptionButtonMenuStrip.Show(pt);
			this.contextOptionButtonMenuStrip.Capture = true;
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Makes the main button the primary selection, unless it already is, before showing its
		/// menu, because the menu's handlers act on the primary selection. Does nothing when the
		/// control is not a RibbonControl or there is no selection service.
		/// </summary>
		public void ShowMainButtonContextMenu(Point pt)
		{
			RibbonControl ribbon = Control as RibbonControl;
			if (ribbon != null)
			{
				ISelectionService selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
				if (selectionService == null)
				{
					GC.KeepAlive(this);
					return;
				}

				if (!(selectionService.PrimarySelection is MainRibbonButton))
				{
					ArrayList list = new ArrayList();
					list.Add(ribbon.MainButton);
					selectionService.SetSelectedComponents(list);
				}

				this.contextMainButttonMenuStrip.Show(pt);
				this.contextMainButttonMenuStrip.Capture = true;
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Disables Add To QAT when the button's ID is already on the QAT. It always disables
		/// Insert Item and Insert Before, since this path does not set m_currrentButtonGroup.
		/// WndProc re-enables these entries on the next right-button message.
		/// </summary>
		public void ShowButtonContextMenu(Point pt, ToolbarButton button)
		{
			if (IsButtonOnQAT(button))
			{
				this.addToQATMenuItem.Enabled = false;
			}
			this.insertMenuItem.Enabled = false;
			this.insertBeforeFlagMenuItem.Enabled = false;
			this.contextMenuStrip2.Show(pt);
			this.contextMenuStrip2.Capture = true;
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Finds the ToolbarButtonGroup that holds button. It searches only the CategoryItem of the
		/// active category that lies under pt. Returns null when there is no active category, no
		/// item under the point, or no group in that item holds the button, which includes a button
		/// sitting directly in a CategoryItemGroup. Example: right-clicking the second button of an
		/// ItemsGroup returns that ItemsGroup, and WndProc stores it in m_currrentButtonGroup.
		/// </summary>
		public ToolbarButtonGroup GetButtonGroup(RibbonControl ribbon, ToolbarButton button, Point pt)
		{
			CategoryPanel panel = ribbon.ActiveCategory;
			CategoryItem item = null;
			if (panel != null)
			{
				for (int j = 0; j < panel.CategoryItems.Count; j++)
				{
					CategoryItem categoriItem = panel.CategoryItems[j] as CategoryItem;
					// ObjectFromPoint serves as a hit test here: any non-null result marks this
					// item as the one under the point, and the search stops.
					if (categoriItem.ObjectFromPoint(pt) != null)
					{
						item = categoriItem;
						break;
					}
				}
			}
			if (item == null)
			{
				GC.KeepAlive(this);
				return null;
			}

			for (int i = 0; i < item.ItemGroups.Count; i++)
			{
				// A direct cast, so an entry in ItemGroups that is not a CategoryItemGroup throws
				// here.
				CategoryItemGroup group = (CategoryItemGroup)item.ItemGroups[i];
				if (group != null)
				{
					for (int k = 0; k < group.Items.Count; k++)
					{
						ToolbarButtonGroup btnGroup = group.Items[k] as ToolbarButtonGroup;
						if (btnGroup != null)
						{
							if (btnGroup.Items.Contains(button))
							{
								return btnGroup;
							}
						}
					}
				}
			}
			GC.KeepAlive(this);
			return null;

		}

		/// <summary>
		/// Creates a component of the given type through the host and places it next to the primary
		/// selected button inside m_currrentButtonGroup, before or after it according to
		/// m_bInsertBefore. It then selects the new item and lays out the group's parent bar.
		/// Returns the new button, or null when no group is set, there is no selection service, the
		/// selection is not a ToolbarButton in that group, or an exception was shown. Example:
		/// group [A, B, C] with B selected (index 1) becomes [A, new, B, C] before, or [A, B, new,
		/// C] after.
		/// </summary>
		public ToolbarButton InsertItemToButtonGroup(System.Type type)
		{
			// Without an enclosing button group the caller should use the category path, so this
			// returns null at once.
			if (m_currrentButtonGroup == null)
				return null;
			try
			{
				ISelectionService selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
				if (selectionService == null)
				{
					return null;
				}

				ToolbarButton selectedBtn = selectionService.PrimarySelection as ToolbarButton;
				if (selectedBtn != null)
				{
					if (m_currrentButtonGroup.Items.Contains(selectedBtn))
					{
						ToolbarButton btn = (GetService(typeof(IDesignerHost)) as IDesignerHost).CreateComponent(type) as ToolbarButton;
						int ind = m_currrentButtonGroup.Items.IndexOf(selectedBtn);
						if (m_bInsertBefore)
						{
							// With a single item, inserting before is done by removing and
							// re-adding, giving [new, A], the same order as inserting at index 0.
							if (m_currrentButtonGroup.Items.Count == 1)
							{
								ToolbarButton btnTemp = (ToolbarButton)m_currrentButtonGroup.Items[0];
								m_currrentButtonGroup.Items.Remove(btnTemp);
								m_currrentButtonGroup.Items.Add(btn);
								m_currrentButtonGroup.Items.Add(btnTemp);
							}
							else
							{
								m_currrentButtonGroup.Items.Insert(ind, btn);
							}
						}
						else
						{
							// Moves the index past the selected button, so the new item lands
							// right after it.
							ind++;
							m_currrentButtonGroup.Items.Insert(ind, btn);
						}
						// Selecting the new button makes the Properties window show it at once.
						ArrayList list = new ArrayList();
						list.Add(btn);
						selectionService.SetSelectedComponents(list);
						// Only the group's parent bar is laid out again; the category panel and
						// the ribbon are not.
						if (m_currrentButtonGroup.ParentCommandBar != null)
						{
							m_currrentButtonGroup.ParentCommandBar.AdjustLayout();
							m_currrentButtonGroup.ParentCommandBar.Invalidate();
						}
						return btn;
					}
				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			GC.KeepAlive(this);
			return null;
		}

		/// <summary>
		/// Returns the CategoryItemGroup that holds button inside its parent CategoryItem. Returns
		/// null when the control is not a ribbon, the button's parent bar is not a CategoryItem, or
		/// no group holds the button. WndProc uses it to disable separator insertion in ByRow
		/// groups.
		/// </summary>
		public CategoryItemGroup GetButtonCategoryGroup(ToolbarButton button)
		{

			if (!(Control is RibbonControl))
			{
				return null;
			}
			CategoryItem item = button.ParentCommandBar as CategoryItem;

			if (item == null)
			{
				GC.KeepAlive(this);
				return null;
			}
			for (int i = 0; i < item.ItemGroups.Count; i++)
			{
				CategoryItemGroup group = item.ItemGroups[i] as CategoryItemGroup;
				if (group != null)
				{
					if (group.Items.Contains(button))
					{
						return group;
					}

				}
			}
			GC.KeepAlive(this);
			return null;

		}

		/// <summary>
		/// Deferred setup that runs on the first tick with a host available. It selects the ribbon,
		/// lays it out and stops the timer. It then links the first CommandBarManager in the
		/// container and, if IsOfficeStyleEnabled rejects its VisualStyle, switches it to
		/// VS2012_Light. OnComponentChanged is raised for the manager so the designer records the
		/// change and writes it into the form's code. If the host is missing, the timer stays
		/// enabled and the next tick tries again.
		/// </summary>
		public void OnTimer(object sender, EventArgs e)
		{
			IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (host == null)
			{
				GC.KeepAlive(this);
				return;
			}

			Form parentForm = host.RootComponent as Form;
			RibbonControl ribbon = Control as RibbonControl;
			ISelectionService selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
			ArrayList list = new ArrayList();
			list.Add(ribbon);
			selectionService.SetSelectedComponents(list);
			ribbon.AdjustLayout();
			ribbon.Invalidate();
			m_ribbon = null;

			m_timer.Enabled = false;

			// Repeats the search made in Initialize, so a manager sited after Initialize is also
			// picked up here.
			for (int i = 0; i < host.Container.Components.Count; i++)
			{
				FenvaVo.ControlBars.CommandBarManager manager = host.Container.Components[i] as FenvaVo.ControlBars.CommandBarManager;
				if (manager != null)
				{
					ribbon.ParentCommandBarManager = manager;
					if (!IsOfficeStyleEnabled(ribbon.ParentCommandBarManager.VisualStyle))
					{
						ribbon.ParentCommandBarManager.VisualStyle = VisualStyle.VS2012_Light;
						IComponentChangeService componentChangeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
						componentChangeService.OnComponentChanged(manager, null, null, null);
					}
					break;
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Once the form has loaded, makes sure a tab is active. It marks the active category's tab
		/// object as active, or, when no category is active and categories exist, activates the
		/// first one. Any backstage view is closed so the design surface shows the ribbon itself.
		/// </summary>
		public void OnLoadComplete(object sender, EventArgs e)
		{
			IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (host == null)
			{
				GC.KeepAlive(this);
				return;
			}

			RibbonControl ribbon = Control as RibbonControl;
			if (ribbon != null)
			{
				if (ribbon.ActiveCategory != null)
				{
					ribbon.ActiveCategory.RelatedTabCommandObject.Active = true;
				}
				else if (ribbon.CategoryCollection.Count > 0)
				{
					ribbon.ActiveCategory = ribbon.CategoryCollection[0] as CategoryPanel;
				}

				

				if (ribbon.BackStageView != null)
				{
					ribbon.ExitBackstageMode();
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Marks the active category's tab as active again when the designer window is activated.
		/// Only the tab state is touched; no layout runs.
		/// </summary>
		public void OnActivateHost(object sender, EventArgs e)
		{
			RibbonControl ribbon = Control as RibbonControl;
			if (ribbon != null)
			{
				if (ribbon.ActiveCategory != null)
				{
					ribbon.ActiveCategory.RelatedTabCommandObject.Active = true;
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Closes the popup chain tracked in the static Toolbar.m_lastCustPopupMenu when the
		/// designer window loses activation, so no design-time popup stays open after switching
		/// away.
		/// </summary>
		public void OnDeactivateHost(object sender, EventArgs e)
		{

			if (Toolbar.m_lastCustPopupMenu != null)
			{
				Toolbar.m_lastCustPopupMenu.CloseChain(null, false);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Runs for every component the host is about to remove, not only this ribbon's parts, and
		/// handles each type in turn. A backstage view or Panel is unhooked from the ribbon, and a
		/// context group is detached along with the categories it owns, which are destroyed. A
		/// category or tab button is taken out of the ribbon's collections, and removing the ribbon
		/// itself destroys everything it owns. Each DestroyComponent call here raises this event
		/// again for that component, so components are detached first and the nested call finds
		/// nothing left to do.
		/// </summary>
		public void OnComonentRemoving(object sender, ComponentEventArgs e)
		{
			IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (host == null)
			{
				GC.KeepAlive(this);
				return;
			}
			// The view is forgotten only if it is this ribbon's backstage view.
			// GlobalSettings.IsBackStageMode is process-wide and is cleared along with it.
			BackstageViewControl backstage = e.Component as BackstageViewControl;
			if (backstage != null)
			{
				RibbonControl rib = Control as RibbonControl;
				if (rib != null)
				{
					if (backstage.Equals(rib.BackStageView))
					{
						rib.BackStageView = null;
						GlobalSettings.IsBackStageMode = false;
					}
				}
			}
			// An exception thrown from ComponentRemoving propagates to whatever started the
			// removal, so deleting the main button alone fails with this message. The
			// ribbon-removal cascade sets m_removeMainButton first, so its own DestroyComponent
			// call gets through.
			MainRibbonButton mainButton = e.Component as MainRibbonButton;
			if (mainButton != null)
			{
				if (!this.m_removeMainButton)
				{
					RibbonControl rib = Control as RibbonControl;
					if (rib != null)
					{
						if (rib.MainButton != null && mainButton.Equals(rib.MainButton))
						{
							throw new Exception("You can't remove MainRibbonButton. It's a part of RibbonControl");
						}
					}
				}
			}
			// The add-item menu is closed whenever any component is removed.
			ContextMenuStrip menu = contextMenuStrip1;
			if (menu != null)
			{
				menu.Close();
			}

			// When the open main-button popup shows this panel as its custom right panel, both
			// references to it are cleared.
			Panel panel = e.Component as Panel;
			if (panel != null)
			{
				RibbonControl rib = Control as RibbonControl;
				if (rib != null)
				{
					MainRibbonPanel mainPanel = FenvaVo.ControlBars.Toolbar.m_lastCustPopupMenu as MainRibbonPanel;
					if (mainPanel != null)
					{
						if (mainPanel.CustomPanel != null)
						{
							if (mainPanel.CustomPanel.Equals(panel))
							{
								mainPanel.CustomPanel = null;
								rib.MainButton.CustomRightPanel = null;
							}
						}
					}
				}
			}

			// Detaches the group from the ribbon and then empties its ContextCategories. Each pass
			// removes the first panel, drops it from CategoryCollection if it is there, and
			// destroys it. The count is taken once up front and the Count check guards every pass,
			// so the loop ends even if a nested removal has already emptied the list.
			RibbonContextCategoryGroup group = e.Component as RibbonContextCategoryGroup;
			if (group != null)
			{
				RibbonControl ribbon = Control as RibbonControl;
				if (ribbon != null)
				{
					if (ribbon.ContextCategoryGroupCollection.Contains(group))
					{
						ribbon.ContextCategoryGroupCollection.Remove(group);
					}
				}
				if (group.ContextCategories != null)
				{
					int count = group.ContextCategories.Count;
					if (count > 0)
					{
						do
						{
							if (group.ContextCategories.Count > 0)
							{
								CategoryPanel element = group.ContextCategories[0] as CategoryPanel;
								group.ContextCategories.Remove(element);
								if (ribbon.CategoryCollection.Contains(element))
								{
									ribbon.CategoryCollection.Remove(element);
								}
								IDesignerHost designerHost = (IDesignerHost)GetService(typeof(IDesignerHost));
								designerHost.DestroyComponent(element);
							}
							count--;
						}
						while (count > 0);
					}
				}
			}
			// Removes a tab page from CategoryCollection and lays the ribbon out again. When the
			// cascade below has already removed the panel, Contains is false and nothing happens.
			CategoryPanel cp = e.Component as CategoryPanel;
			if (cp != null)
			{
				RibbonControl ribbon = Control as RibbonControl;
				if (ribbon != null)
				{
					if (ribbon.CategoryCollection.Contains(cp))
					{
						ribbon.CategoryCollection.Remove(cp);
						ribbon.AdjustLayout();
						ribbon.Refresh();
					}
				}
			}

			// Buttons placed directly on the ribbon are taken out of TabElementCollection.
			ToolbarButton button = e.Component as ToolbarButton;
			if (button != null)
			{
				RibbonControl ribbon = Control as RibbonControl;
				if (ribbon != null)
				{
					if (ribbon.TabElementCollection.Contains(button))
					{
						ribbon.TabElementCollection.Remove(button);
						ribbon.AdjustLayout();
					}
				}
			}

			// Cascade for removing the whole ribbon, in this order: context groups with their
			// categories, ordinary categories, tab buttons, the main button's option buttons, the
			// main button, the command group manager, and the backstage view. Collection members
			// are detached before DestroyComponent, so the nested ComponentRemoving call for each
			// one skips its collection work.
			RibbonControl rib2 = e.Component as RibbonControl;
			if (rib2 != null)
			{
				m_ribbomRemoving = true;
				IDesignerHost designerHost = (IDesignerHost)GetService(typeof(IDesignerHost));
				if (designerHost == null)
				{
					GC.KeepAlive(this);
					return;
				}
				
				// cnt counts passes, and each pass removes exactly one group, always taken from
				// index 0.
				int cnt = rib2.ContextCategoryGroupCollection.Count;
				if (cnt > 0)
				{
					do
					{
						RibbonContextCategoryGroup cgroup = rib2.ContextCategoryGroupCollection[0] as RibbonContextCategoryGroup;
						// Categories of each context group are destroyed here and then detached
						// from the group.
						for (int k = cgroup.ContextCategories.Count - 1; k >= 0; k--)
						{
							CategoryPanel contextCategory = cgroup.ContextCategories[k] as CategoryPanel;
							if (contextCategory != null)
							{
								designerHost.DestroyComponent(contextCategory);
							}
						}
						// Clearing after the destroys leaves the group empty, so the nested
						// removal call for the group has no categories to drain.
						cgroup.ContextCategories.Clear();
						rib2.ContextCategoryGroupCollection.Remove(cgroup);
						designerHost.DestroyComponent(cgroup);
						cnt--;
					}
					while (cnt > 0);
				}

				// Removes and then destroys one category per pass from the front. The count is
				// fixed before the loop and Count is checked again on each pass.
				int countObj = rib2.CategoryCollection.Count;
				if (countObj > 0)
				{
					do
					{
						if (rib2.CategoryCollection.Count > 0)
						{
							CategoryPanel category = rib2.CategoryCollection[0] as CategoryPanel;
							rib2.CategoryCollection.Remove(category);
							designerHost.DestroyComponent(category);
						}
						countObj--;
					}
					while (countObj > 0);
				}

				// Tab buttons are drained the same way, front first, without the per-pass Count
				// check.
				int bcnt = rib2.TabElementCollection.Count;
				if (bcnt > 0)
				{
					do
					{
						ToolbarButton button2 = rib2.TabElementCollection[0] as ToolbarButton;
						rib2.TabElementCollection.Remove(button2);
						designerHost.DestroyComponent(button2);
						bcnt--;
					}
					while (bcnt > 0);
				}

				MainRibbonButton mainbButton2 = rib2.MainButton;
				if (mainbButton2 != null)
				{
					// The main button's option buttons are destroyed before the main button
					// itself.
					int cnt2 = mainbButton2.OptionButtonsCollection.Count;
					if (cnt2 > 0)
					{
						do
						{
							RibbonOptionButton optionButton = mainbButton2.OptionButtonsCollection[0] as RibbonOptionButton;
							mainbButton2.OptionButtonsCollection.Remove(optionButton);
							designerHost.DestroyComponent(optionButton);
							cnt2--;
						}
						while (cnt2 > 0);
					}
					// Set before the main button is destroyed so the MainRibbonButton guard above
					// lets this removal through. It is not reset afterwards.
					this.m_removeMainButton = true;
					designerHost.DestroyComponent(mainbButton2);
				}

				RibbonGroupManager grp = rib2.CmdGroupManager;
				if (grp != null)
				{
					designerHost.DestroyComponent(grp);
				}
				// Destroying the backstage view re-enters this handler, whose backstage branch
				// clears the ribbon's BackStageView and GlobalSettings.IsBackStageMode.
				BackstageViewControl backstageView = rib2.BackStageView;
				if (backstageView != null)
				{
					designerHost.DestroyComponent(backstageView);
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Runs after a removal has finished. Once a category is gone, it activates the first
		/// remaining category, if there is one, and lays the ribbon out again. Once a
		/// ToolbarMenuButton is gone, it closes the open popup chain when that popup is the
		/// main-button panel showing a custom panel.
		/// </summary>
		public void OnComonentRemoved(object sender, ComponentEventArgs e)
		{
			if (e.Component is CategoryPanel)
			{
				RibbonControl ribbon = Control as RibbonControl;
				if (ribbon != null)
				{
					if (ribbon.CategoryCollection.Count > 0)
					{
						// The first remaining category becomes active, whichever one was removed.
						ribbon.ActiveCategory = ribbon.CategoryCollection[0] as CategoryPanel;
					}
					ribbon.AdjustLayout();
					ribbon.Invalidate();
				}
			}

			if (e.Component is ToolbarMenuButton)
			{
				MainRibbonPanel mainPanel = FenvaVo.ControlBars.Toolbar.m_lastCustPopupMenu as MainRibbonPanel;
				if (mainPanel != null)
				{
					if (mainPanel.CustomPanel != null)
					{
						FenvaVo.ControlBars.Toolbar.m_lastCustPopupMenu.CloseChain(null, false);
					}
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Redirects selection of internal parts to their owners: a MainRibbonPanel or PopupMenu
		/// becomes the ribbon, and a ButtonGroupPanel becomes its ParentGroup. Setting the
		/// selection here raises SelectionChanged again, and this handler then runs with the new
		/// primary selection. Otherwise, unless a ToolbarMenuButton was selected, an open popup is
		/// closed when ShouldCloseOnSelectionChange says so. The main-button panel is left open
		/// while it shows a custom panel.
		/// </summary>
		public void OnSelectionChanged(object sender, EventArgs e)
		{
			ISelectionService selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
			if (selectionService == null)
			{
				GC.KeepAlive(this);
				return;
			}

			RibbonControl ribbon = Control as RibbonControl; 
			if (ribbon != null)
			{
                if (selectionService.PrimarySelection is MainRibbonPanel)
				{
					ArrayList list = new ArrayList();
					list.Add(ribbon);
					selectionService.SetSelectedComponents(list);
					GC.KeepAlive(this);
					return;
				}
				if (selectionService.PrimarySelection is FenvaVo.ControlBars.PopupMenu)
				{
					ArrayList list = new ArrayList();
					list.Add(ribbon);
					selectionService.SetSelectedComponents(list);
					GC.KeepAlive(this);
					return;
				}
				FenvaVo.ControlBars.ButtonGroupPanel panel = selectionService.PrimarySelection as FenvaVo.ControlBars.ButtonGroupPanel;
				if (panel != null)
				{
					// A ButtonGroupPanel without a ParentGroup stays selected as it is.
					if (panel.ParentGroup != null)
					{
						ArrayList list = new ArrayList();
						list.Add(panel.ParentGroup);
						selectionService.SetSelectedComponents(list);
						GC.KeepAlive(this);
						return;
					}
				}
				if (!(selectionService.PrimarySelection is FenvaVo.ControlBars.ToolbarMenuButton))
				{
					if (Toolbar.m_lastCustPopupMenu != null)
					{
						MainRibbonPanel mainPanel = FenvaVo.ControlBars.Toolbar.m_lastCustPopupMenu as MainRibbonPanel;
						if (mainPanel != null)
						{
							// While the main-button panel shows a custom panel, the method returns
							// here and also skips the repaint checks below.
							if (mainPanel.CustomPanel != null)
							{
								GC.KeepAlive(this);
								return;
							}
						}
						if (Toolbar.m_lastCustPopupMenu.ShouldCloseOnSelectionChange())
						{
							Toolbar.m_lastCustPopupMenu.CloseChain(null, false);
						}

					}

				}
				// Repaints when the ribbon is among the selected components, and when the previous
				// primary selection was a context group, as recorded by OnSelectionChanging.
				if (selectionService.GetComponentSelected(ribbon))
				{
					ribbon.Invalidate();
				}
				if (this.m_contextGroupSelected)
				{
					ribbon.Invalidate();
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// SelectionChanging fires before the selection changes, so PrimarySelection here is still
		/// the outgoing one. The flag therefore means the previous primary selection was a context
		/// group.
		/// </summary>
		public void OnSelectionChanging(object sender, EventArgs e)
		{
			ISelectionService selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
			if (selectionService == null)
			{
				GC.KeepAlive(this);
				return;
			}

			if (selectionService.PrimarySelection is RibbonContextCategoryGroup)
			{
				m_contextGroupSelected = true;
			}
			else
			{
				m_contextGroupSelected = false;
			}
		}

		/// <summary>
		/// Double-click support. It finds the component's ExecuteCommand event and, if no handler
		/// is bound yet, binds it to a name built from the button's CommandName. It then opens the
		/// code editor at that handler through the event binding service. Every &amp; and space is
		/// dropped: CommandName "&amp;Save As" gives SaveAs_OnExecuteCommand. An existing binding
		/// is kept and just shown. The component must be a ToolbarButton, or the cast throws and
		/// the message box reports it.
		/// </summary>
		public void AddOnExecuteCmdHandler(IEventBindingService enentService, IComponent component)
		{
			try
			{
				if (enentService != null)
				{
					PropertyDescriptor eventProp;
					EventDescriptorCollection events = TypeDescriptor.GetEvents(component);
					if (events != null && events.Count != 0)
					{
						EventDescriptor evtOnExecuteCommand = null;
						for (int i = 0; i < events.Count; i++)
						{
							EventDescriptor evenDesc = events[i];
							// Exact, case-sensitive name match; the first matching event wins.
							if (String.Compare(evenDesc.Name, "ExecuteCommand") == 0)
							{
								evtOnExecuteCommand = evenDesc;
								break;
							}
						}
						if (evtOnExecuteCommand != null)
						{
							eventProp = enentService.GetEventProperty(evtOnExecuteCommand);
							if (eventProp != null)
							{
								string evtHandlerName = ((ToolbarButton)component).CommandName + "_OnExecuteCommand";
								evtHandlerName = evtHandlerName.Replace("&", "");
								evtHandlerName = evtHandlerName.Replace(" ", "");
								if (eventProp.GetValue(component) == null)
								{
									eventProp.SetValue(component, evtHandlerName);
								}
								enentService.ShowCode(component, evtOnExecuteCommand);
							}
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			GC.KeepAlive(this);
		}

		public void ComponentAdding(object sender, ComponentEventArgs e)
		{

		}

		/// <summary>
		/// Reacts to additions of a CategoryPanel that is actually in the collection, and only when
		/// the host is not loading. Outside loading, each added tab triggers AdjustBounds and
		/// AdjustLayout. During form deserialization nothing happens here.
		/// </summary>
		public void OnCategoryCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			RibbonControl ribbon = Control as RibbonControl;
			if (ribbon != null)
			{
				if (e.Action == CollectionChangeAction.Add)
				{
					CategoryPanel panelAdded = e.Element as CategoryPanel;
					if (panelAdded == null)
					{
						GC.KeepAlive(this);
						return;
					}


					if (ribbon.CategoryCollection.Contains(panelAdded))
					{
						IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
						if (host != null && !host.Loading)
						{
							ribbon.AdjustBounds();
							ribbon.AdjustLayout();
							if (ribbon.ActiveCategory != null)
							{
								ribbon.AdjustLayout();
								ribbon.Refresh();
								ribbon.Invalidate();
							}
						}
					}
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Like each Add...Item_Click handler, it does nothing unless m_SelectedGroup was set by
		/// the click that opened the add-item menu. It passes creation to that group's
		/// CategoryItemGroupDesigner, and a designer of another type is ignored.
		/// </summary>
		public void AddButtonItem_Click(object sender, EventArgs e)
		{
			if (m_SelectedGroup != null)
			{
				IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
				CategoryItemGroupDesigner desig = host.GetDesigner(m_SelectedGroup) as CategoryItemGroupDesigner;
				if (desig != null)
				{
					desig.AddButton(this, new EventArgs());
				}

			}
		}

		/// <summary>
		/// Adds a gallery button through the group designer's AddGalleryButton.
		/// </summary>
		public void AddGalleryItem_Click(object sender, EventArgs e)
		{
			if (m_SelectedGroup != null)
			{
				IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
				CategoryItemGroupDesigner desig = host.GetDesigner(m_SelectedGroup) as CategoryItemGroupDesigner;
				if (desig != null)
				{
					desig.AddGalleryButton(this, new EventArgs());
				}

			}
		}

		/// <summary>
		/// Adds a nested ItemsGroup through the group designer's AddButtonGroup.
		/// </summary>
		public void AddButtonGroupItem_Click(object sender, EventArgs e)
		{
			if (m_SelectedGroup != null)
			{
				IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
				CategoryItemGroupDesigner desig = host.GetDesigner(m_SelectedGroup) as CategoryItemGroupDesigner;
				if (desig != null)
				{
					desig.AddButtonGroup(this, new EventArgs());
				}

			}
		}

		/// <summary>
		/// Adds a check box through the group designer's AddCheckBox.
		/// </summary>
		public void AddCheckBoxItem_Click(object sender, EventArgs e)
		{
			if (m_SelectedGroup != null)
			{
				IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
				CategoryItemGroupDesigner desig = host.GetDesigner(m_SelectedGroup) as CategoryItemGroupDesigner;
				if (desig != null)
				{
					desig.AddCheckBox(this, new EventArgs());
				}

			}
		}

		/// <summary>
		/// Adds a combo box through the group designer's AddComboBoxButton.
		/// </summary>
		public void AddComboBoxItem_Click(object sender, EventArgs e)
		{
			if (m_SelectedGroup != null)
			{
				IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
				CategoryItemGroupDesigner desig = host.GetDesigner(m_SelectedGroup) as CategoryItemGroupDesigner;
				if (desig != null)
				{
					desig.AddComboBoxButton(this, new EventArgs());
				}

			}
		}

		/// <summary>
		/// Adds a font combo box through the group designer's AddFontComboBoxButton.
		/// </summary>
		public void AddFontComboBoxItem_Click(object sender, EventArgs e)
		{
			if (m_SelectedGroup != null)
			{
				IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
				CategoryItemGroupDesigner desig = host.GetDesigner(m_SelectedGroup) as CategoryItemGroupDesigner;
				if (desig != null)
				{
					desig.AddFontComboBoxButton(this, new EventArgs());
				}

			}
		}

		/// <summary>
		/// Adds an edit box through the group designer's AddEditBoxButton.
		/// </summary>
		public void AddEditBoxItem_Click(object sender, EventArgs e)
		{
			if (m_SelectedGroup != null)
			{
				IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
				CategoryItemGroupDesigner desig = host.GetDesigner(m_SelectedGroup) as CategoryItemGroupDesigner;
				if (desig != null)
				{
					desig.AddEditBoxButton(this, new EventArgs());
				}

			}
		}

		/// <summary>
		/// The ColorButton entry maps to AddColorButton2007 on the group designer.
		/// </summary>
		public void AddColorButtonItem_Click(object sender, EventArgs e)
		{
			if (m_SelectedGroup != null)
			{
				IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
				CategoryItemGroupDesigner desig = host.GetDesigner(m_SelectedGroup) as CategoryItemGroupDesigner;
				if (desig != null)
				{
					desig.AddColorButton2007(this, new EventArgs());
				}
			}
		}

		/// <summary>
		/// Adds a menu button through the group designer's AddMenuButton.
		/// </summary>
		public void AddMenuButtonItem_Click(object sender, EventArgs e)
		{
			if (m_SelectedGroup != null)
			{
				IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
				CategoryItemGroupDesigner desig = host.GetDesigner(m_SelectedGroup) as CategoryItemGroupDesigner;
				if (desig != null)
				{
					desig.AddMenuButton(this, new EventArgs());
				}

			}
		}

		/// <summary>
		/// This handler and several below report exceptions in a message box instead of letting
		/// them reach the designer.
		/// </summary>
		public void AddSplitButtonItem_Click(object sender, EventArgs e)
		{
			try
			{
				if (m_SelectedGroup != null)
				{
					IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
					CategoryItemGroupDesigner desig = host.GetDesigner(m_SelectedGroup) as CategoryItemGroupDesigner;
					if (desig != null)
					{
						desig.AddSplitButton(this, new EventArgs());
					}

				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// The menu entry for this handler starts disabled, and WndProc disables it again for
		/// groups aligned ByRow.
		/// </summary>
		public void AddSeparatorItem_Click(object sender, EventArgs e)
		{
			try
			{
				if (m_SelectedGroup != null)
				{
					IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
					CategoryItemGroupDesigner desig = host.GetDesigner(m_SelectedGroup) as CategoryItemGroupDesigner;
					if (desig != null)
					{
						desig.AddSeparator(this, new EventArgs());
					}

				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Opens the modal AddItemsForm with the host and this designer. Nothing is laid out here
		/// after it closes.
		/// </summary>
		public void AdvancedDialogItem_Click(object sender, EventArgs e)
		{
			new AddItemsForm((IDesignerHost)GetService(typeof(IDesignerHost)), this).ShowDialog();
		}

		/// <summary>
		/// Adds a label button through the group designer's AddLabelButton.
		/// </summary>
		public void AddLabelButtonItem_Click(object sender, EventArgs e)
		{
			if (m_SelectedGroup != null)
			{
				IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
				CategoryItemGroupDesigner desig = host.GetDesigner(m_SelectedGroup) as CategoryItemGroupDesigner;
				if (desig != null)
				{
					desig.AddLabelButton(this, new EventArgs());
				}

			}
		}

		/// <summary>
		/// Opens the button-collection editor on the Items property of m_SelectedGroup. A
		/// DORVANEXTypeDescriptorContext and a DORVANEXServiceProvider built on this designer are
		/// passed to it. Afterwards the group's parent CategoryItem is resized, laid out and
		/// repainted to show any reordering.
		/// </summary>
		public void EditButtonsOrder(object sender, EventArgs e)
		{
			try
			{
				CategoryItemGroup group = m_SelectedGroup;
				if (group != null)
				{
						PropertyDescriptor props = TypeDescriptor.GetProperties(group)["Items"];
						DORVANEXToolbarButtonCollectionEditor buttonCollectionEditor = new DORVANEXToolbarButtonCollectionEditor(typeof(ToolbarButtonCollection));
						IServiceProvider provider = new DORVANEXServiceProvider(this);
						buttonCollectionEditor.EditValue(new DORVANEXTypeDescriptorContext(this, props),
										 provider,
										 props.GetValue(m_SelectedGroup));
						m_SelectedGroup.CategoryItemParent.UpdateToolbarSize();
						m_SelectedGroup.CategoryItemParent.AdjustLayout();
						m_SelectedGroup.CategoryItemParent.Invalidate();

				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Adds a link label through the group designer's AddLinkButton.
		/// </summary>
		public void AddLinkLabelItem_Click(object sender, EventArgs e)
		{
			try
			{
				if (m_SelectedGroup != null)
				{
					IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
					CategoryItemGroupDesigner desig = host.GetDesigner(m_SelectedGroup) as CategoryItemGroupDesigner;
					if (desig != null)
					{
						desig.AddLinkButton(this, new EventArgs());
					}

				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Adds a spin button through the group designer's AddSmartSpinButton.
		/// </summary>
		public void AddSpinButtonItem_Click(object sender, EventArgs e)
		{
			try
			{
				if (m_SelectedGroup != null)
				{
					IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
					CategoryItemGroupDesigner desig = host.GetDesigner(m_SelectedGroup) as CategoryItemGroupDesigner;
					if (desig != null)
					{
						desig.AddSmartSpinButton(this, new EventArgs());
					}

				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}

		}

		/// <summary>
		/// Adds a date-time button through the group designer's AddDateTimeButton.
		/// </summary>
		public void AddDateTimeItem_Click(object sender, EventArgs e)
		{
			try
			{
				if (m_SelectedGroup != null)
				{
					IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
					CategoryItemGroupDesigner desig = host.GetDesigner(m_SelectedGroup) as CategoryItemGroupDesigner;
					if (desig != null)
					{
						desig.AddDateTimeButton(this, new EventArgs());
					}

				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Adds an undo button through the group designer's AddUndoButton.
		/// </summary>
		public void AddUndoItem_Click(object sender, EventArgs e)
		{
			try
			{
				if (m_SelectedGroup != null)
				{
					IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
					CategoryItemGroupDesigner desig = host.GetDesigner(m_SelectedGroup) as CategoryItemGroupDesigner;
					if (desig != null)
					{
						desig.AddUndoButton(this, new EventArgs());
					}

				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Adds a track bar through the group designer's AddTrackBarButton.
		/// </summary>
		public void AddTrackBarItem_Click(object sender, EventArgs e)
		{
			try
			{
				if (m_SelectedGroup != null)
				{
					IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
					CategoryItemGroupDesigner desig = host.GetDesigner(m_SelectedGroup) as CategoryItemGroupDesigner;
					if (desig != null)
					{
						desig.AddTrackBarButton(this, new EventArgs());
					}

				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Adds a progress bar through the group designer's AddProgressBarButton.
		/// </summary>
		public void AddProgressBarItem_Click(object sender, EventArgs e)
		{
			try
			{
				if (m_SelectedGroup != null)
				{
					IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
					CategoryItemGroupDesigner desig = host.GetDesigner(m_SelectedGroup) as CategoryItemGroupDesigner;
					if (desig != null)
					{
						desig.AddProgressBarButton(this, new EventArgs());
					}
				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Hands an already created component to the selected group's designer. Does nothing when
		/// m_SelectedGroup is null or its designer is of another type.
		/// </summary>
		public void AddItemToGroup(IComponent component)
		{
			if (m_SelectedGroup != null)
			{
				IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
				CategoryItemGroupDesigner desig = host.GetDesigner(m_SelectedGroup) as CategoryItemGroupDesigner;
				if (desig != null)
				{
					desig.AddExistingComponent(component);
				}

			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// ShowCode without arguments opens the code view of the designed document, not a specific
		/// handler.
		/// </summary>
		public void ViewCode_Click(object sender, EventArgs e)
		{

			IEventBindingService eventBindingService = GetService(typeof(IEventBindingService)) as IEventBindingService;
			if (eventBindingService == null)
			{
				GC.KeepAlive(this);
				return;
			}

			eventBindingService.ShowCode();
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Moves the selection from the primary ToolbarButton to the bar that holds it, for example
		/// from a button to its CategoryItem.
		/// </summary>
		public void EditParent_Click(object sender, EventArgs e)
		{
			try
			{
				ISelectionService selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
				if (selectionService == null)
				{
					GC.KeepAlive(this);
					return;
				}

				ToolbarButton button = selectionService.PrimarySelection as ToolbarButton;

				if (button != null)
				{
					if (button.ParentCommandBar != null)
					{
						ArrayList list = new ArrayList();
						list.Add(button.ParentCommandBar);
						selectionService.SetSelectedComponents(list);
					}
				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Opens an order editor on whichever collection holds the primary selected button, checked
		/// in this order. First a CategoryItemGroup of its parent CategoryItem, then the
		/// ParentGroup of a ButtonGroupPanel parent. Last, for a button in the main-button popup
		/// panel, the MainRibbonButton's PopupMenuButtons. Only the first case resizes and repaints
		/// afterwards.
		/// </summary>
		public void EditButtonsOrder_Click(object sender, EventArgs e)
		{
			try
			{
				ISelectionService selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
				if (selectionService == null)
				{
					GC.KeepAlive(this);
					return;
				}

				ToolbarButton button = selectionService.PrimarySelection as ToolbarButton;

				if (button != null)
				{
					if (button.ParentCommandBar != null)
					{
						CategoryItemGroup group = null;
						ToolbarButtonGroup btnGroup = null;
						CategoryItem objParent = button.ParentCommandBar as CategoryItem;
						// The loop stops at the first group that contains the button.
						if( objParent != null)
						{
							for( int i = 0 ; i < objParent.ItemGroups.Count ; i++ )
							{
								CategoryItemGroup itemGroup = (CategoryItemGroup)objParent.ItemGroups[ i ];
								if( itemGroup != null )
								{
									if( itemGroup.Items.Contains( button ) )
									{
										group = itemGroup;
										break;
									}
								}
							}
						}
						if( group == null )
						{
							// The button is in no CategoryItemGroup, so check whether it sits in a
							// ButtonGroupPanel and take that panel's ToolbarButtonGroup.
							ButtonGroupPanel objParentG = button.ParentCommandBar as ButtonGroupPanel;
							if( objParentG != null )
							{
								btnGroup = objParentG.ParentGroup;
							}
						}
						else
						{
							if( group.Items.Contains( button ) )
							{
								PropertyDescriptor props = TypeDescriptor.GetProperties( group )["Items"];
								DORVANEXToolbarButtonCollectionEditor buttonCollectionEditor = new DORVANEXToolbarButtonCollectionEditor( typeof( ToolbarButtonCollection ) );
								IServiceProvider provider = new DORVANEXServiceProvider( this );
								buttonCollectionEditor.EditValue( new DORVANEXTypeDescriptorContext( this, props ),
									provider,
									props.GetValue( group ) );	
								// The method returns here, so the ItemsGroup and popup-panel
								// branches below are not reached in this case.
								group.CategoryItemParent.UpdateToolbarSize();
								((CategoryItem)group.CategoryItemParent).Invalidate();
							}
							
							return;
						}
						if( btnGroup != null )
						{
							if( btnGroup.Items.Contains( button ) )
							{
								PropertyDescriptor props = TypeDescriptor.GetProperties( btnGroup )["Items"];
								DORVANEXToolbarButtonCollectionEditor buttonCollectionEditor = new DORVANEXToolbarButtonCollectionEditor( typeof( ToolbarButtonCollection ) );
								IServiceProvider provider = new DORVANEXServiceProvider( this );
								buttonCollectionEditor.EditValue( new DORVANEXTypeDescriptorContext( this, props ),
									provider,
									props.GetValue( btnGroup ) );	
							}
						}
						else if (button.ParentCommandBar != null)
						{
							// A button in the main-button popup panel is reordered through the
							// MainRibbonButton's PopupMenuButtons property, using the menu-button
							// collection editor.
							MainRibbonPanel panel = button.ParentCommandBar as MainRibbonPanel;
							if (panel != null)
							{
								MainRibbonButton parentButton = panel.ParentMenuButton as MainRibbonButton;
								if (parentButton != null)
								{
									// The popup chain is closed before the modal editor opens.
									panel.CloseChain(null, false);
									PropertyDescriptor props = TypeDescriptor.GetProperties(parentButton)["PopupMenuButtons"];
									DORVANEXToolbarMenuButtonCollectionEditor buttonCollectionEditor = new DORVANEXToolbarMenuButtonCollectionEditor(typeof(ToolbarButtonCollection));
									IServiceProvider provider = new DORVANEXServiceProvider(this);
									buttonCollectionEditor.EditValue(new DORVANEXTypeDescriptorContext(this, props),
										provider,
										props.GetValue(parentButton));
								}
							}
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Destroys the primary selected button through the host. That raises ComponentRemoving,
		/// and OnComonentRemoving updates the ribbon's collections.
		/// </summary>
		public void DeleteButton_Click(object sender, EventArgs e)
		{
			try
			{
				ISelectionService selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
				if (selectionService == null)
				{
					GC.KeepAlive(this);
					return;
				}

				ToolbarButton button = selectionService.PrimarySelection as ToolbarButton;

				if (button != null)
				{
					IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
						host.DestroyComponent(button);
				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			GC.KeepAlive(this);

		}

		/// <summary>
		/// Brings up the Properties window through the global menu command; the current selection
		/// decides what it shows.
		/// </summary>
		public void Properties_Click(object sender, EventArgs e)
		{
			IMenuCommandService menuCS = GetService(typeof(IMenuCommandService)) as IMenuCommandService;
			if (menuCS == null)
			{
				GC.KeepAlive(this);
				return;
			}

			menuCS.GlobalInvoke(StandardCommands.PropertiesWindow);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Passes the work to the selected panel's CategoryPanelDesigner; the cast expects that
		/// designer type.
		/// </summary>
		public void AddCategoryItem_Click(object sender, EventArgs e)
		{
			ISelectionService selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
			if (selectionService == null)
			{
				GC.KeepAlive(this);
				return;
			}

			CategoryPanel panel = selectionService.PrimarySelection as CategoryPanel;
			if (panel != null)
			{
				IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
				CategoryPanelDesigner desig = host.GetDesigner(panel) as CategoryPanelDesigner;

				desig.AddCategoryItem(this, new EventArgs());
			}
		}

		/// <summary>
		/// Creates a BackstageViewControl only for the 2010 look and only when none exists yet, so
		/// repeated clicks do not create a second one.
		/// </summary>
		public void CreateBackstage_Click(object sender, EventArgs e)
		{
			RibbonControl ribbon = Control as RibbonControl;
			if (ribbon != null)
			{
				if (ribbon.IsLook2010 && ribbon.BackStageView == null)
				{
					IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
					BackstageViewControl backstage = host.CreateComponent(typeof(BackstageViewControl)) as BackstageViewControl;
					if (backstage != null)
					{
						ribbon.BackStageView = backstage;

					}
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Deletes the primary selection by invoking the host's standard Delete command. The call
		/// runs inside a transaction named Delete Selected Item and between OnComponentChanging and
		/// OnComponentChanged on that component, so it forms one undo step. Deleting the ribbon
		/// asks for confirmation first, and Cancel returns without changes.
		/// </summary>
		public void DeleteSelected(object sender, EventArgs e)
		{
			try
			{
				ISelectionService selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
				if (selectionService == null)
				{
					GC.KeepAlive(this);
					return;
				}
				IComponent component = selectionService.PrimarySelection as IComponent;
				// Confirmation is asked because deleting the ribbon destroys all its categories,
				// buttons and groups through the cascade in OnComonentRemoving.
				if (component is RibbonControl)
				{
					if (MessageBox.Show("Do you really want to delete RibbonControl and all it's buttons?", "Deleting Ribbon", MessageBoxButtons.OKCancel) == System.Windows.Forms.DialogResult.Cancel)
					{
						return;
					}
				}
				DesignerTransaction transaction = null;
				IComponentChangeService componentChangeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));

				IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
				transaction = host.CreateTransaction("Delete Selected Item");
				componentChangeService.OnComponentChanging(component, null);
				IMenuCommandService menuCS = GetService(typeof(IMenuCommandService)) as IMenuCommandService;
				if (menuCS == null)
				{
					return;
				}
				menuCS.GlobalInvoke(StandardCommands.Delete);
				componentChangeService.OnComponentChanged(component, null, null, null);
				transaction.Commit();
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Runs each time the panel menu opens. After the first opening the entry is already gone,
		/// so the Contains check makes this a no-op.
		/// </summary>
		public void OnOpeningCategoryMenu(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (this.contextPanelMenuStrip.Items.Contains(this.createBackstageViewMenuItem))
			{
				this.contextPanelMenuStrip.Items.Remove(this.createBackstageViewMenuItem);
			}			
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Rearranges the main-button menu each time it opens. Without the 2010 look, Create
		/// BackstageView is removed and Add OptionButton is put back at index 3 if it is missing.
		/// With the 2010 look and no backstage view, Create BackstageView is placed at index 1 if
		/// missing, and the first separator and Add OptionButton are removed. Example from the
		/// initial order: the first case removes just Create BackstageView, leaving View Code,
		/// separator, Add OptionButton, separator, Properties.
		/// </summary>
		public void OnOpeningMainButtonMenu(object sender, System.ComponentModel.CancelEventArgs e)
		{
			RibbonControl ribbon = Control as RibbonControl;
			if (ribbon != null)
			{
				if (ribbon.IsLook2010 && ribbon.BackStageView == null)
				{
					if (!this.contextMainButttonMenuStrip.Items.Contains(this.createBackstageMainMenuItem))
					{
						this.contextMainButttonMenuStrip.Items.Insert(1, this.createBackstageMainMenuItem);
					}
					if (this.contextMainButttonMenuStrip.Items.Contains(this.separatorMainButttonItem1))
					{
						this.contextMainButttonMenuStrip.Items.Remove(this.separatorMainButttonItem1);
					}
					if (this.contextMainButttonMenuStrip.Items.Contains(this.addOptionsButtonMenuItem))
					{
						this.contextMainButttonMenuStrip.Items.Remove(this.addOptionsButtonMenuItem);
					}
				}
				else
				{
					if (ribbon.IsLook2010 && ribbon.BackStageView != null)
					{
						// A 2010-look ribbon that already has a backstage view gets no main-button
						// menu at all.
						e.Cancel = true;
						GC.KeepAlive(this);
						return;
					}
					else
					{
						if (this.contextMainButttonMenuStrip.Items.Contains(this.createBackstageMainMenuItem))
						{
							this.contextMainButttonMenuStrip.Items.Remove(this.createBackstageMainMenuItem);
						}
						
						if (!this.contextMainButttonMenuStrip.Items.Contains(this.addOptionsButtonMenuItem))
						{
							this.contextMainButttonMenuStrip.Items.Insert(3, this.addOptionsButtonMenuItem);
						}
					}
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Adds a vertical group through the selected CategoryItem's CategoryItemDesigner; the cast
		/// expects that designer type.
		/// </summary>
		public void AddVertGroup_CategoryItem(object sender, EventArgs e)
		{
			ISelectionService selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
			if (selectionService == null)
			{
				GC.KeepAlive(this);
				return;
			}

			CategoryItem item = selectionService.PrimarySelection as CategoryItem;
			if (item != null)
			{
				IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
				CategoryItemDesigner desig = host.GetDesigner(item) as CategoryItemDesigner;
				desig.AddVertGroup(this, new EventArgs());
			}
		}

		/// <summary>
		/// Adds a horizontal group through the same CategoryItemDesigner.
		/// </summary>
		public void AddHorzGroup_CategoryItem(object sender, EventArgs e)
		{
			ISelectionService selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
			if (selectionService == null)
			{
				GC.KeepAlive(this);
				return;
			}

			CategoryItem item = selectionService.PrimarySelection as CategoryItem;
			if (item != null)
			{
				IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
				CategoryItemDesigner desig = host.GetDesigner(item) as CategoryItemDesigner;
				desig.AddHorzGroup(this, new EventArgs());
			}
		}

		/// <summary>
		/// Adds a launch button through the CategoryItemDesigner. WndProc enables this entry only
		/// when the item has no launch button.
		/// </summary>
		public void AddLaunchBtn_CategoryItem(object sender, EventArgs e)
		{
			ISelectionService selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
			if (selectionService == null)
			{
				GC.KeepAlive(this);
				return;
			}

			CategoryItem item = selectionService.PrimarySelection as CategoryItem;
			if (item != null)
			{
				IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
				CategoryItemDesigner desig = host.GetDesigner(item) as CategoryItemDesigner;
				desig.AddLaunchButton(this, new EventArgs());
			}
		}

		/// <summary>
		/// Removes the launch button through the CategoryItemDesigner. WndProc enables this entry
		/// only when the item has a launch button.
		/// </summary>
		public void RemoveLaunchBtn_CategoryItem(object sender, EventArgs e)
		{
			ISelectionService selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
			if (selectionService == null)
			{
				GC.KeepAlive(this);
				return;
			}

			CategoryItem item = selectionService.PrimarySelection as CategoryItem;
			if (item != null)
			{
				IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
				CategoryItemDesigner desig = host.GetDesigner(item) as CategoryItemDesigner;
				desig.RemoveLaunchButton(this, new EventArgs());
			}
		}

		/// <summary>
		/// Adds an option button through the MainRibbonButtonDesigner of the selected main button.
		/// The main-button menu makes that button the selection before it shows.
		/// </summary>
		public void AddOptionButton(object sender, EventArgs e)
		{
			ISelectionService selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
			if (selectionService == null)
			{
				GC.KeepAlive(this);
				return;
			}

			MainRibbonButton button = selectionService.PrimarySelection as MainRibbonButton;
			if (button != null)
			{
				IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
				MainRibbonButtonDesigner desig = host.GetDesigner(button) as MainRibbonButtonDesigner;
				if (desig != null)
				{
					desig.AddOptionButton(this, new EventArgs());
				}
			}
		}

		/// <summary>
		/// Appends a ToolbarButtonState built from the button's ID and true to
		/// QATInitialStateCollection, then tells the user where to edit the QAT. Duplicate entries
		/// are kept out because the Add To QAT menu entry is disabled whenever IsButtonOnQAT
		/// already finds the ID.
		/// </summary>
		public void AddToQATVerb(object sender, EventArgs e)
		{
			try
			{
				ISelectionService selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
				if (selectionService == null)
				{
					GC.KeepAlive(this);
					return;
				}
				ToolbarButton button = selectionService.PrimarySelection as ToolbarButton;
				if (button != null)
				{
					RibbonControl ribbon = Control as RibbonControl;
					if (ribbon != null)
					{
						ToolbarButtonState buttonState = new ToolbarButtonState(button.ID, true);
						ribbon.QATInitialStateCollection.Add(buttonState);
						MessageBox.Show("The button has been successfully added to QAT and will be visible at runtime.\r\nTo Edit QAT please select Ribbon and choose 'Edit QAT' command", "Ribbon button");
					}
				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Answers requests for IWindowsFormsEditorService with this designer itself and forwards
		/// every other type to the designer's GetService.
		/// </summary>
		public virtual object GetServiceEx(System.Type serviceType)
		{
			if (serviceType == typeof(IWindowsFormsEditorService))
			{
				GC.KeepAlive(this);
				return this;
			}

			return GetService(serviceType);
		}

		///<Summary>
		///Shows the Form as a Dialog. In this case, the Designer controls the interaction with the Component Designers.
		///</Summary>
		public virtual DialogResult ShowDialog(Form dialog)
		{
			// Shows the dialog modally without an explicit owner and returns its result.
			DialogResult result = dialog.ShowDialog();
			GC.KeepAlive(this);
			return result;
		}

		///<Summary>
		///IWindowsFormsEditorService.DropDownControl
		///Shows a common interface for editing (e.g MonthCalendar for a Date property)
		///</Summary>
		public virtual void DropDownControl(Control control)
		{
		}

		///<Summary>
		///IWindowsFormsEditorService.CloseDropDown
		///Closes a dropped down (normally via DropDownControl)
		///</Summary>
		public virtual void CloseDropDown()
		{
		}

		/// <summary>
		/// Inserts a new component of the given type next to the primary selected button, inside
		/// the CategoryItemGroup of that button's parent CategoryItem. It uses the same before and
		/// after rule as InsertItemToButtonGroup, then selects the new item and lays out the
		/// CategoryItem. Returns null when the selection is not a ToolbarButton held by a group of
		/// a CategoryItem, or when an exception was shown. The loop stops at the first group that
		/// holds the button.
		/// </summary>
		public ToolbarButton InsertItemToCategoryItemGroup(System.Type type)
		{
			try
			{
				ISelectionService selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
				if (selectionService == null)
				{
					return null;
				}

				ToolbarButton selectedBtn = selectionService.PrimarySelection as ToolbarButton;
				if (selectedBtn != null)
				{
					CategoryItem panel = selectedBtn.ParentCommandBar as CategoryItem;
					if (panel != null)
					{
						for (int i = 0; i < panel.ItemGroups.Count; i++)
						{
							CategoryItemGroup group = (CategoryItemGroup)panel.ItemGroups[i];
							if (group.Items.Contains(selectedBtn))
							{
								ToolbarButton btn = (GetService(typeof(IDesignerHost)) as IDesignerHost).CreateComponent(type) as ToolbarButton;
								ColorGalleryButton btnGal = btn as ColorGalleryButton;
								if (btnGal != null)
								{
									// ColorGalleryButton entries inserted this way are put into
									// popup mode; the ItemsGroup path does not do this.
									btnGal.PopupMode = true;
								}
								int ind = group.Items.IndexOf(selectedBtn);
								if (m_bInsertBefore)
								{
									if (group.Items.Count == 1)
									{
										ToolbarButton btnTemp = (ToolbarButton)group.Items[0];
										group.Items.Remove(btnTemp);
										group.Items.Add(btn);
										group.Items.Add(btnTemp);
									}
									else
									{
										group.Items.Insert(ind, btn);
									}
								}
								else
								{
									ind++;
									group.Items.Insert(ind, btn);
								}
								ArrayList list = new ArrayList();
								list.Add(btn);
								selectionService.SetSelectedComponents(list);
								panel.AdjustLayout();
								panel.Refresh();
								return btn;
							}
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			GC.KeepAlive(this);
			return null;
		}

		/// <summary>
		/// Flips the shared static flag and shows it as this designer's check mark. Check marks in
		/// other designers' menus are not updated.
		/// </summary>
		public void InsertBeforeFlag_Click(object sender, EventArgs e)
		{
			m_bInsertBefore = !m_bInsertBefore;
			this.insertBeforeFlagMenuItem.Checked = m_bInsertBefore;
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Routes by m_currrentButtonGroup, which WndProc sets on right-click when the button sits
		/// inside an ItemsGroup. The other InsertItem_ handlers route the same way.
		/// </summary>
		public void InsertItemButton(object sender, EventArgs e)
		{
			if (m_currrentButtonGroup != null)
			{
				InsertItemToButtonGroup(typeof(ToolbarButton));
				GC.KeepAlive(this);
				return;
			}
			else
			{
				InsertItemToCategoryItemGroup(typeof(ToolbarButton));
				GC.KeepAlive(this);
				return;
			}
		}

		/// <summary>
		/// Menu buttons get a DesignMenuButton placeholder in PopupMenuButtons. In the ItemsGroup
		/// path, the insertion steps of InsertItemToButtonGroup are repeated here so the
		/// placeholder is added before the button joins the group. In the category path, it is
		/// added after InsertItemToCategoryItemGroup returns.
		/// </summary>
		public void Insert_ItemMenuButton(object sender, EventArgs e)
		{
			try
			{
				if (m_currrentButtonGroup != null)
				{
					ISelectionService selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
					if (selectionService == null)
					{
						return;
					}

					ToolbarButton selectedBtn = selectionService.PrimarySelection as ToolbarButton;
					if (selectedBtn != null)
					{
						if (m_currrentButtonGroup.Items.Contains(selectedBtn))
						{
							ToolbarMenuButton btn = (GetService(typeof(IDesignerHost)) as IDesignerHost).CreateComponent(typeof(ToolbarMenuButton)) as ToolbarMenuButton;
							if (btn != null)
							{
								// CreateDesignMenuButton is a static factory on the
								// CommandBarManager designer class.
								DesignMenuButton treeBtn = DORVANEXCommandbarManagerDesigner.CreateDesignMenuButton();
								btn.PopupMenuButtons.Add(treeBtn);
							}
							int ind = m_currrentButtonGroup.Items.IndexOf(selectedBtn);
							if (m_bInsertBefore)
							{
								if (m_currrentButtonGroup.Items.Count == 1)
								{
									ToolbarButton btnTemp = (ToolbarButton)m_currrentButtonGroup.Items[0];
									m_currrentButtonGroup.Items.Remove(btnTemp);
									m_currrentButtonGroup.Items.Add(btn);
									m_currrentButtonGroup.Items.Add(btnTemp);
								}
								else
								{
									m_currrentButtonGroup.Items.Insert(ind, btn);
								}
							}
							else
							{
								ind++;
								m_currrentButtonGroup.Items.Insert(ind, btn);
							}
							ArrayList list = new ArrayList();
							list.Add(btn);
							selectionService.SetSelectedComponents(list);
							if (m_currrentButtonGroup.ParentCommandBar != null)
							{
								m_currrentButtonGroup.ParentCommandBar.AdjustLayout();
								m_currrentButtonGroup.ParentCommandBar.Invalidate();
							}
							return;
						}
					}
				}
				else
				{
					ToolbarMenuButton btn = InsertItemToCategoryItemGroup(typeof(ToolbarMenuButton)) as ToolbarMenuButton;
					if (btn != null)
					{
						DesignMenuButton treeBtn = DORVANEXCommandbarManagerDesigner.CreateDesignMenuButton();
						btn.PopupMenuButtons.Add(treeBtn);
					}
				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Same as Insert_ItemMenuButton, except CanExecuteDefaultCommand is set. In this class,
		/// that setting is the only difference between a split button and a plain menu button.
		/// </summary>
		public void InsertItem_SplitButton(object sender, EventArgs e)
		{
			try
			{
				if (m_currrentButtonGroup != null)
				{
					ISelectionService selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
					if (selectionService == null)
					{
						return;
					}

					ToolbarButton selectedBtn = selectionService.PrimarySelection as ToolbarButton;
					if (selectedBtn != null)
					{
						if (m_currrentButtonGroup.Items.Contains(selectedBtn))
						{
							ToolbarMenuButton btn = (GetService(typeof(IDesignerHost)) as IDesignerHost).CreateComponent(typeof(ToolbarMenuButton)) as ToolbarMenuButton;
							if (btn != null)
							{
								btn.CanExecuteDefaultCommand = true;
								DesignMenuButton treeBtn = DORVANEXCommandbarManagerDesigner.CreateDesignMenuButton();
								btn.PopupMenuButtons.Add(treeBtn);
							}
							int ind = m_currrentButtonGroup.Items.IndexOf(selectedBtn);
							if (m_bInsertBefore)
							{
								if (m_currrentButtonGroup.Items.Count == 1)
								{
									ToolbarButton btnTemp = (ToolbarButton)m_currrentButtonGroup.Items[0];
									m_currrentButtonGroup.Items.Remove(btnTemp);
									m_currrentButtonGroup.Items.Add(btn);
									m_currrentButtonGroup.Items.Add(btnTemp);
								}
								else
								{
									m_currrentButtonGroup.Items.Insert(ind, btn);
								}
							}
							else
							{
								ind++;
								m_currrentButtonGroup.Items.Insert(ind, btn);
							}
							ArrayList list = new ArrayList();
							list.Add(btn);
							selectionService.SetSelectedComponents(list);
							if (m_currrentButtonGroup.ParentCommandBar != null)
							{
								m_currrentButtonGroup.ParentCommandBar.AdjustLayout();
								m_currrentButtonGroup.ParentCommandBar.Invalidate();
							}
							return;
						}
					}
				}
				else
				{
					ToolbarMenuButton btn = InsertItemToCategoryItemGroup(typeof(ToolbarMenuButton)) as ToolbarMenuButton;
					if (btn != null)
					{
						btn.CanExecuteDefaultCommand = true;
						DesignMenuButton treeBtn = DORVANEXCommandbarManagerDesigner.CreateDesignMenuButton();
						btn.PopupMenuButtons.Add(treeBtn);
					}
				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Gallery buttons use the plain routing into the two insert helpers.
		/// </summary>
		public void InsertItem_Gallery(object sender, EventArgs e)
		{
			try
			{
				if (m_currrentButtonGroup != null)
				{
					InsertItemToButtonGroup(typeof(ToolbarGalleryButton));
					return;
				}
				else
				{
					InsertItemToCategoryItemGroup(typeof(ToolbarGalleryButton));

				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Check boxes use the same routing. WndProc disables this entry inside an ItemsGroup, so
		/// normally only the category path runs.
		/// </summary>
		public void InsertItem_CheckBox(object sender, EventArgs e)
		{
			try
			{
				if (m_currrentButtonGroup != null)
				{
					InsertItemToButtonGroup(typeof(ToolbarCheckBoxButton));
					return;
				}
				else
				{
					InsertItemToCategoryItemGroup(typeof(ToolbarCheckBoxButton));

				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Combo boxes are inserted as SmartComboBoxButton.
		/// </summary>
		public void InsertItem_ComboBox(object sender, EventArgs e)
		{
			try
			{
				if (m_currrentButtonGroup != null)
				{
					InsertItemToButtonGroup(typeof(SmartComboBoxButton));
					return;
				}
				else
				{
					InsertItemToCategoryItemGroup(typeof(SmartComboBoxButton));
				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Edit boxes are inserted as SmartEditBoxButton.
		/// </summary>
		public void InsertItem_EditBox(object sender, EventArgs e)
		{
			try
			{
				if (m_currrentButtonGroup != null)
				{
					InsertItemToButtonGroup(typeof(SmartEditBoxButton));
					return;
				}
				else
				{
					InsertItemToCategoryItemGroup(typeof(SmartEditBoxButton));

				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Color buttons are inserted as ColorGalleryButton; in the category path they also get
		/// PopupMode.
		/// </summary>
		public void InsertItem_ColorButton(object sender, EventArgs e)
		{
			try
			{
				if (m_currrentButtonGroup != null)
				{
					InsertItemToButtonGroup(typeof(ColorGalleryButton));
					return;
				}
				else
				{
					InsertItemToCategoryItemGroup(typeof(ColorGalleryButton));

				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Separators go only into CategoryItem groups. When m_currrentButtonGroup is set nothing
		/// happens, which matches the entry being disabled in that case.
		/// </summary>
		public void InsertItem_Separator(object sender, EventArgs e)
		{
			if (m_currrentButtonGroup == null)
			{
				try
				{
					ToolbarButton btn = InsertItemToCategoryItemGroup(typeof(ToolbarButton));
					if (btn != null)
					{
						// A separator is a plain ToolbarButton whose IsSeparator flag is set after
						// it has been inserted.
						btn.IsSeparator = true;
					}
				}
				catch (System.Exception ex)
				{
					MessageBox.Show(ex.Message);
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Inserts a ToolbarButtonGroup into the CategoryItem group, gives it one ToolbarButton,
		/// and lays out the containing item. Nothing happens when the click was inside an existing
		/// ItemsGroup.
		/// </summary>
		public void InsertItem_ItemsGroup(object sender, EventArgs e)
		{
			if (m_currrentButtonGroup == null)
			{
				try
				{
					ToolbarButtonGroup group = InsertItemToCategoryItemGroup(typeof(ToolbarButtonGroup)) as ToolbarButtonGroup;
					if (group != null)
					{
						// The first button is created through the host but added straight to the
						// group's Items, so it is not selected; the new group stays selected from
						// the insert.
						ToolbarButton btn2 = (GetService(typeof(IDesignerHost)) as IDesignerHost).CreateComponent(typeof(ToolbarButton)) as ToolbarButton;
						group.Items.Add(btn2);
						CategoryItem item = group.ParentCommandBar as CategoryItem;
						if (item != null)
						{
							item.AdjustLayout();
							item.Refresh();
						}
					}
				}
				catch (System.Exception ex)
				{
					MessageBox.Show(ex.Message);
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Font combo boxes are inserted as SmartFontComboBoxButton.
		/// </summary>
		public void InsertItem_FontComboBox(object sender, EventArgs e)
		{
			try
			{
				if (m_currrentButtonGroup != null)
				{
					InsertItemToButtonGroup(typeof(SmartFontComboBoxButton));
					return;
				}
				else
				{
					InsertItemToCategoryItemGroup(typeof(SmartFontComboBoxButton));
				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Link buttons are inserted as ToolbarLinkLabel.
		/// </summary>
		public void InsertItem_LinkButton(object sender, EventArgs e)
		{
			try
			{
				if (m_currrentButtonGroup != null)
				{
					InsertItemToButtonGroup(typeof(ToolbarLinkLabel));
					return;
				}
				else
				{
					InsertItemToCategoryItemGroup(typeof(ToolbarLinkLabel));

				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Spin buttons are inserted as ToolbarSpinButton.
		/// </summary>
		public void InsertItem_SpinButton(object sender, EventArgs e)
		{
			try
			{
				if (m_currrentButtonGroup != null)
				{
					InsertItemToButtonGroup(typeof(ToolbarSpinButton));
					return;
				}
				else
				{
					InsertItemToCategoryItemGroup(typeof(ToolbarSpinButton));
				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Date-time buttons are inserted as ToolbarDateTimeControl.
		/// </summary>
		public void InsertItem_DateTimeButton(object sender, EventArgs e)
		{
			try
			{
				if (m_currrentButtonGroup != null)
				{
					InsertItemToButtonGroup(typeof(ToolbarDateTimeControl));
					return;
				}
				else
				{
					InsertItemToCategoryItemGroup(typeof(ToolbarDateTimeControl));
				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Undo buttons are inserted as SmartUndoButton.
		/// </summary>
		public void InsertItem_UndoButton(object sender, EventArgs e)
		{
			try
			{
				if (m_currrentButtonGroup != null)
				{
					InsertItemToButtonGroup(typeof(SmartUndoButton));
					return;
				}
				else
				{
					InsertItemToCategoryItemGroup(typeof(SmartUndoButton));
				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Track bars are inserted as SmartTrackBarButton.
		/// </summary>
		public void InsertItem_TrackBar(object sender, EventArgs e)
		{
			try
			{
				if (m_currrentButtonGroup != null)
				{
					InsertItemToButtonGroup(typeof(SmartTrackBarButton));
					return;
				}
				else
				{
					InsertItemToCategoryItemGroup(typeof(SmartTrackBarButton));
				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Progress bars are inserted as SmartProgressBarButton.
		/// </summary>
		public void InsertItem_ProgressBar(object sender, EventArgs e)
		{
			try
			{
				if (m_currrentButtonGroup != null)
				{
					InsertItemToButtonGroup(typeof(SmartProgressBarButton));
					return;
				}
				else
				{
					InsertItemToCategoryItemGroup(typeof(SmartProgressBarButton));
				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			GC.KeepAlive(this);
		}


		#region overrides

		/// <summary>
		/// Turns raw mouse messages on the ribbon into designer actions. Left and right button
		/// messages hit-test the point with RibbonObjectFromPoint and select the part that was hit;
		/// right-button messages also open that part's context menu. Messages passed to DefWndProc
		/// reach the ribbon's own handling, and returning without that call swallows the message. A
		/// double-click binds and shows the ExecuteCommand handler, and other messages go to the
		/// base designer.
		/// </summary>
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			RibbonControl ribbon = this.Control as RibbonControl;

			if (m.Msg == WM_LBUTTONDOWN || m.Msg == WM_LBUTTONUP)
			{
				// LParam carries client coordinates: the low 16 bits are x and the high 16 bits
				// are y, both signed. Example: LParam 0x00320064 gives x 100 and y 50, and a low
				// word of 0xFFF6 gives x -10.
				short x16 = (short)unchecked((int)m.LParam.ToInt64());
				short y16 = (short)(unchecked((int)m.LParam.ToInt64()) >> 16);

				// The cursor is set to the arrow on every left-button message.
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Arrow;

				RibbonObjectType rwType = RibbonObjectType.None;
				// The hit test also fills rwType, and the Caption check below relies on it rather
				// than on obj.
				object obj = ribbon.RibbonObjectFromPoint(new Point(x16, y16), ref rwType);

				MainRibbonButton mainButton = obj as MainRibbonButton;
				// On the main button, button-down closes any open popup and selects the button.
				// Both down and up are then passed to the ribbon.
				if (mainButton != null)
				{
					if (m.Msg == WM_LBUTTONDOWN)
					{
						if (Toolbar.m_lastCustPopupMenu != null)
						{
							Toolbar.m_lastCustPopupMenu.CloseChain(null, false);
						}
						this.SetComponentSelected(mainButton);
					}
					DefWndProc(ref m);
					return;
				}
				RibbonContextCategoryGroup groupContext = obj as RibbonContextCategoryGroup;
				// Clicking a context group selects it and makes its first category the active tab.
				if (groupContext != null)
				{
					this.SetComponentSelected(groupContext);
					if (groupContext.ContextCategories.Count > 0)
					{
						CategoryPanel categiry = groupContext.ContextCategories[0] as CategoryPanel;
						ribbon.ActiveCategory = categiry;
						ribbon.Invalidate();
					}
					GC.KeepAlive(this);
					return;
				}
				// Caption clicks select the ribbon and are swallowed.
				if (rwType == RibbonObjectType.Caption)
				{
					this.SetComponentSelected(ribbon);
					return;
				}
				FenvaVo.ControlBars.ToolbarButtonGroup group = obj as FenvaVo.ControlBars.ToolbarButtonGroup;
				if (group != null)
				{
					// Selecting an ItemsGroup repaints its bar and the active category, and the
					// message is swallowed.
					SetComponentSelected(group);
					group.ParentCommandBar.Refresh();
					ribbon.ActiveCategory.Refresh();

					GC.KeepAlive(this);
					return;
				}
				FenvaVo.Controls.Shared.CommandButton buttonBar = obj as FenvaVo.Controls.Shared.CommandButton;
				// The active category's scroll buttons keep working at design time because their
				// messages pass through to the ribbon.
				if (buttonBar != null)
				{
					if (ribbon.ActiveCategory != null)
					{
						if (ribbon.ActiveCategory.RightScroll.Equals(buttonBar)
							|| ribbon.ActiveCategory.LeftScroll.Equals(buttonBar))
						{
							GC.KeepAlive(this);
							DefWndProc(ref m);
							return;
						}
					}
				}
				ToolbarButton button = obj as ToolbarButton;
				// For a design-mode button: a menu button other than a color gallery, combo box or
				// edit box is selected and its message passed on to the ribbon. Every other button
				// is selected and the message swallowed.
				if (button != null && button.IsDesignMode())
				{
					if (!(obj is ColorGalleryButton)
						&& !(obj is ToolbarComboBoxButton)
						&& !(obj is ToolbarEditBoxButton)
						&& obj is FenvaVo.ControlBars.ToolbarMenuButton)
					{
						SetComponentSelected(button);
						button.ParentCommandBar.Refresh();
						if (ribbon.ActiveCategory != null)
						{
							ribbon.ActiveCategory.Refresh();
						}
						GC.KeepAlive(this);
						DefWndProc(ref m);
					}
					else
					{
						SetComponentSelected(button);
						if (ribbon.ActiveCategory != null)
						{
							ribbon.ActiveCategory.Refresh();
						}
						ribbon.Refresh();
						GC.KeepAlive(this);
					}
					return;
				}
				CategoryItem catItem = obj as CategoryItem;
				if (catItem != null)
				{
					// Group click areas are checked per group in order. The left hot spot or the
					// group body selects the group. The right hot spot on button-down opens the
					// add-item menu and makes the group m_SelectedGroup. A click inside the item
					// but outside every group area selects the item itself.
					for (int i = 0; i < catItem.ItemGroups.Count; i++)
					{
						CategoryItemGroup catItemGroup = (CategoryItemGroup)catItem.ItemGroups[i];
						if (catItemGroup != null)
						{
							if (catItemGroup.GetGroupArea(new Point(x16, y16)) == GroupClickArea.LeftHotSpot)
							{
								SetComponentSelected(catItemGroup);
								catItem.Refresh();
								return;
							}
							if (catItemGroup.GetGroupArea(new Point(x16, y16)) == GroupClickArea.Group)
							{
								SetComponentSelected(catItemGroup);
								catItem.Refresh();
								return;
							}

							if (catItemGroup.GetGroupArea(new Point(x16, y16)) == GroupClickArea.RightHotSpot
								&& m.Msg == WM_LBUTTONDOWN)
							{
								// Separator entries are enabled before the menu is shown and
								// disabled again for groups aligned ByRow.
								popupInsertSeparatorMenuItem.Enabled = true;
								addSeparatorToolStripMenuItem.Enabled = true;
								this.m_SelectedGroup = catItemGroup;
								this.contextMenuStrip1.Show(System.Windows.Forms.Control.MousePosition);

								if (catItemGroup.Alignment == ItemAlignment.ByRow)
								{
									this.popupInsertSeparatorMenuItem.Enabled = false;
									this.addSeparatorToolStripMenuItem.Enabled = false;
								}
								return;
							}
						}

					}
					SetComponentSelected(catItem);
					catItem.Refresh();
					ribbon.Refresh();
					GC.KeepAlive(this);
					return;
				}
				CategoryPanel panelCat = obj as CategoryPanel;
				if (panelCat != null)
				{
					SetComponentSelected(panelCat);
					ribbon.Refresh();
					GC.KeepAlive(this);
					return;
				}
				// Tabs are found through ObjectFromPoint, not RibbonObjectFromPoint. Clicking one
				// activates its category, selects the panel and lays out both levels.
				TabCommandObject objTab = ribbon.ObjectFromPoint(new Point(x16, y16)) as TabCommandObject;
				if (objTab != null)
				{
					CategoryPanel panel1 = objTab.GetRelatedCategory();
					ribbon.ActiveCategory = panel1;
					SetComponentSelected(panel1);
					panel1.AdjustLayout();
					panel1.Refresh();
					ribbon.AdjustLayout();
					ribbon.Refresh();
					GC.KeepAlive(this);
					return;
				}
				// A click that matches no part selects the ribbon and passes the message on.
				this.SetComponentSelected(ribbon);
				DefWndProc(ref m);
			}
			else if (m.Msg == WM_MOUSEMOVE || m.Msg == WM_MOUSELEAVE)
			{
				// Mouse move and leave keep the arrow cursor and reach the ribbon. If the ribbon's
				// handling throws, the message goes to the base designer instead.
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Arrow;
				try
				{
					GC.KeepAlive(this);
					DefWndProc(ref m);
				}
				catch (System.Exception)
				{
					GC.KeepAlive(this);
					base.WndProc(ref m);
				}
			}
			else if (m.Msg == WM_LBUTTONDBLCLK)
			{
				short x16 = (short)unchecked((int)m.LParam.ToInt64());
				short y16 = (short)(unchecked((int)m.LParam.ToInt64()) >> 16);

				RibbonObjectType rwType = RibbonObjectType.None;
				ToolbarButton button = ribbon.RibbonObjectFromPoint(new Point(x16, y16), ref rwType) as ToolbarButton;
				// Buttons with ID -1 and separators are skipped. The main button passes through
				// without any handler being wired.
				if (button != null && button.ID != -1 && !button.IsSeparator)
				{
					if (button is MainRibbonButton)
					{
						GC.KeepAlive(this);
						DefWndProc(ref m);
						return;
					}
					IEventBindingService eventBindingService = GetService(typeof(IEventBindingService)) as IEventBindingService;
					// Binds and shows the handler; the double-click message still reaches the
					// ribbon afterwards.
					AddOnExecuteCmdHandler(eventBindingService, button);
				}
				DefWndProc(ref m);
			}
			else if (m.Msg == WM_RBUTTONDOWN || m.Msg == WM_RBUTTONUP)
			{
				short x16 = (short)unchecked((int)m.LParam.ToInt64());
				short y16 = (short)(unchecked((int)m.LParam.ToInt64()) >> 16);

				// Each right-button message first undoes menu state left by the previous one. The
				// insert entries, launch-button entries and Add To QAT are enabled again, and
				// m_currrentButtonGroup is cleared.
				this.insertMenuItem.Enabled = true;
				this.insertBeforeFlagMenuItem.Enabled = true;
				this.addLauchButtonMenuItem.Enabled = true;
				this.removeLauchButtonMenuItem.Enabled = true;
				m_currrentButtonGroup = null;
				this.popupInsertItemsGroupMenuItem.Enabled = true;
				this.popupInsertSeparatorMenuItem.Enabled = true;
				this.popupInsertCheckBoxMenuItem.Enabled = true;
				this.popupInsertSeparatorMenuItem.Enabled = true;
				this.addSeparatorToolStripMenuItem.Enabled = true;
				this.addToQATMenuItem.Enabled = true;

				RibbonObjectType rwType = RibbonObjectType.None;
				object obj = ribbon.RibbonObjectFromPoint(new Point(x16, y16), ref rwType);

				// The minimize button selects the ribbon and shows no menu.
				if (obj is MinimizeRibbonButton)
				{
					SetComponentSelected(ribbon);
					return;
				}

				MainRibbonButton mainButton = obj as MainRibbonButton;
				if (mainButton != null)
				{
					SetComponentSelected(mainButton);
					this.contextMainButttonMenuStrip.Show(System.Windows.Forms.Control.MousePosition);
					GC.KeepAlive(this);
					return;
				}

				FenvaVo.ControlBars.ToolbarButtonGroup group = obj as FenvaVo.ControlBars.ToolbarButtonGroup;
				// ItemsGroups get their menu from the CommandBarManager's designer. The cast
				// expects that designer type, and the ribbon must have a manager.
				if (group != null)
				{
					SetComponentSelected(group);
					group.ParentCommandBar.Refresh();
					ribbon.ActiveCategory.Refresh();
					IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
					if (host != null)
					{
						DORVANEXCommandbarManagerDesigner designer = host.GetDesigner(ribbon.ParentCommandBarManager) as DORVANEXCommandbarManagerDesigner;
						designer.ShowButtonGroupContextMenu(System.Windows.Forms.Control.MousePosition);
						GC.KeepAlive(this);
					}
					else
					{
						base.WndProc(ref m);
					}
					return;
				}

				if (obj is RibbonControl)
				{
					this.contextMenuRibbon.Show(System.Windows.Forms.Control.MousePosition);
					GC.KeepAlive(this);
					return;
				}

				TabCommandObject objTab = ribbon.ObjectFromPoint(new Point(x16, y16)) as TabCommandObject;
				if (objTab != null)
				{
					CategoryPanel panel1 = objTab.GetRelatedCategory();
					ribbon.ActiveCategory = panel1;
					SetComponentSelected(panel1);
					panel1.AdjustLayout();
					panel1.Refresh();
					ribbon.AdjustLayout();
					ribbon.Refresh();

					// Disables Insert Item and Insert Before in the button menu, then shows the
					// panel menu.
					this.insertMenuItem.Enabled = false;
					this.insertBeforeFlagMenuItem.Enabled = false;

					this.contextPanelMenuStrip.Show(System.Windows.Forms.Control.MousePosition);
					GC.KeepAlive(this);
					return;
				}

				ToolbarButton button = obj as ToolbarButton;

				if (button != null && button.IsDesignMode())
				{

					// Inside an ItemsGroup the insert target becomes that group, and ItemsGroup,
					// Separator and CheckBox insertion are disabled there.
					FenvaVo.ControlBars.ToolbarButtonGroup gr = GetButtonGroup(ribbon, button, new Point(x16, y16));
					if (gr != null)
					{
						m_currrentButtonGroup = gr;
						this.popupInsertItemsGroupMenuItem.Enabled = false;
						this.popupInsertSeparatorMenuItem.Enabled = false;
						this.popupInsertCheckBoxMenuItem.Enabled = false;
					}
					// Separator insertion is also disabled when the button's CategoryItemGroup is
					// aligned ByRow.
					CategoryItemGroup categoryGroup = GetButtonCategoryGroup(button);
					if (categoryGroup != null)
					{
						if (categoryGroup.Alignment == ItemAlignment.ByRow)
						{
							this.popupInsertSeparatorMenuItem.Enabled = false;
						}
					}
					ToolbarComboBoxButton btnCombo = obj as ToolbarComboBoxButton;
					ToolbarEditBoxButton btnEdit = obj as ToolbarEditBoxButton;
					ToolbarLaunchButton btnLaunch = obj as ToolbarLaunchButton;
					// Covers buttons on a bar other than the ribbon that are not launch buttons. A
					// QAT button selects the ribbon and shows the ribbon menu. Any other such
					// button is selected and gets the button menu, with Add To QAT disabled when
					// its ID is already on the QAT.
					if (button.ParentCommandBar != ribbon
						&& btnLaunch == null)
					{
						if (button.ParentCommandBar == ribbon.QAT)
						{
							this.SetComponentSelected(ribbon);

							this.contextMenuRibbon.Show(System.Windows.Forms.Control.MousePosition);
							GC.KeepAlive(this);
						}
						else if (btnCombo == null && btnEdit == null && obj is FenvaVo.ControlBars.ToolbarMenuButton)
						{
							this.SetComponentSelected(button);
							button.ParentCommandBar.Refresh();
							if (ribbon.ActiveCategory != null)
							{
								ribbon.ActiveCategory.Refresh();
							}

							if (this.IsButtonOnQAT(button))
							{
								this.addToQATMenuItem.Enabled = false;
							}

							this.contextMenuStrip2.Show(System.Windows.Forms.Control.MousePosition);
							GC.KeepAlive(this);
						}
						else
						{
							this.SetComponentSelected(button);
							button.ParentCommandBar.Refresh();
							ribbon.ActiveCategory.Refresh();
							ribbon.Refresh();

							if (this.IsButtonOnQAT(button))
							{
								this.addToQATMenuItem.Enabled = false;
							}

							this.contextMenuStrip2.Show(System.Windows.Forms.Control.MousePosition);
							GC.KeepAlive(this);
						}


					}
					else
					{

						// Tab buttons on the ribbon itself and launch buttons get the button menu
						// with Insert Item and Insert Before disabled.
						this.SetComponentSelected(button);

						this.insertMenuItem.Enabled = false;
						this.insertBeforeFlagMenuItem.Enabled = false;

						if (this.IsButtonOnQAT(button))
						{
							this.addToQATMenuItem.Enabled = false;
						}

						this.contextMenuStrip2.Show(System.Windows.Forms.Control.MousePosition);
						GC.KeepAlive(this);
					}
				}
				else
				{
					CategoryItem catItem = obj as CategoryItem;
					if (catItem != null)
					{

						// Same click-area rules as for the left button. The left hot spot or group
						// body opens the add-item menu only on button-down over an empty group,
						// and the right hot spot opens it on button-down.
						for (int i = 0; i < catItem.ItemGroups.Count; i++)
						{
							CategoryItemGroup catItemGroup = (CategoryItemGroup)catItem.ItemGroups[i];
							if (catItemGroup != null)
							{
								if (catItemGroup.GetGroupArea(new Point(x16, y16)) == GroupClickArea.LeftHotSpot
									|| catItemGroup.GetGroupArea(new Point(x16, y16)) == GroupClickArea.Group)
								{
									SetComponentSelected(catItemGroup);
									catItem.Refresh();
									if (m.Msg == WM_RBUTTONDOWN && catItemGroup.Items.Count == 0)
									{
										m_SelectedGroup = catItemGroup;

										this.contextMenuStrip1.Show(System.Windows.Forms.Control.MousePosition);

										if (catItemGroup.Alignment == ItemAlignment.ByRow)
										{
											this.popupInsertSeparatorMenuItem.Enabled = false;
											this.addSeparatorToolStripMenuItem.Enabled = false;
										}
									}
									return;
								}
								if (catItemGroup.GetGroupArea(new Point(x16, y16)) == GroupClickArea.RightHotSpot)
								{
									if (m.Msg == WM_RBUTTONDOWN)
									{
										m_SelectedGroup = catItemGroup;

										this.contextMenuStrip1.Show(System.Windows.Forms.Control.MousePosition);
										if (catItemGroup.Alignment == ItemAlignment.ByRow)
										{
											this.popupInsertSeparatorMenuItem.Enabled = false;
											this.addSeparatorToolStripMenuItem.Enabled = false;
										}
									}
									return;
								}
							}

						}
						SetComponentSelected(catItem);
						catItem.Refresh();
						ribbon.Refresh();
						// Just one of the two launch-button entries is enabled, depending on
						// whether the item already has a launch button.
						addLauchButtonMenuItem.Enabled = catItem.LaunchButton == null;
						removeLauchButtonMenuItem.Enabled = catItem.LaunchButton != null;
						this.contextCategoryItemMenuStrip.Show(System.Windows.Forms.Control.MousePosition);
						GC.KeepAlive(this);
					}
					else
					{
						CategoryPanel panelCat = obj as CategoryPanel;
						if (panelCat != null)
						{
							SetComponentSelected(panelCat);
							ribbon.Refresh();

							this.contextPanelMenuStrip.Show(System.Windows.Forms.Control.MousePosition);
							GC.KeepAlive(this);
						}
						else
						{
							// With nothing specific under the pointer the ribbon menu is shown and
							// the selection is left unchanged.
							this.contextMenuRibbon.Show(System.Windows.Forms.Control.MousePosition);
							GC.KeepAlive(this);
						}
					}

				}
			}
			else
			{
				if (m.Msg == WM_KEYDOWN && (int)m.WParam == VK_DELETE)
				{
					MessageBox.Show("del");
				}
				// Messages not handled above go to the base ControlDesigner.
				GC.KeepAlive(this);
				base.WndProc(ref m);
			}
		}

		/// <summary>
		/// Removes inherited docking, row-layout, scrolling, appearance and placement properties
		/// from the property set the design environment gets for the ribbon, so none of the listed
		/// names appear in the Properties window. Each name is removed only when present, so names
		/// the ribbon does not define are ignored.
		/// </summary>
		protected override void PostFilterProperties(IDictionary properties)
		{
			base.PostFilterProperties(properties);
		

			ClearProperty(properties, "HasCustomizeButton");
            ClearProperty(properties, "ExclusiveRow");
			ClearProperty(properties, "CurrentDockEdge");
			ClearProperty(properties, "CurrentDockRowIndex");
			ClearProperty(properties, "CanBeClosed");

			ClearProperty(properties, "CaptionButtonGap");
			ClearProperty(properties, "IgnoreRowHeight");
			ClearProperty(properties, "IsDialogControl");
			ClearProperty(properties, "InternalOffset");
			ClearProperty(properties, "LayoutInfo");


			ClearProperty(properties, "AlwaysContainerMode");
			ClearProperty(properties, "BorderStyle");
			ClearProperty(properties, "DefaultObjectPadding");
			ClearProperty(properties, "DisableMouseProcessing");
			ClearProperty(properties, "IsStandAloneMode");
			ClearProperty(properties, "ForceIgnoreRowHeight");
			ClearProperty(properties, "Location");
			ClearProperty(properties, "ObjectArea");
			ClearProperty(properties, "ObjectAreaPadding");
			ClearProperty(properties, "PreferredObjectSize");
			ClearProperty(properties, "SmartMode");
			ClearProperty(properties, "WrapButtonsOffset");
            
			ClearProperty(properties, "ScrollMaxOffset");
			ClearProperty(properties, "ScrollOffset");

			// Standard Control appearance and layout properties such as BackColor, Font, Dock,
			// Anchor and Size are hidden too.
			ClearProperty(properties, "BackColor");
			ClearProperty(properties, "BackgroundImage");
			ClearProperty(properties, "BackgroundImageLayout");
			ClearProperty(properties, "Cursor");
			ClearProperty(properties, "Font");
			ClearProperty(properties, "ForeColor");
			ClearProperty(properties, "ImeMode");
			ClearProperty(properties, "RightToLeft");
			ClearProperty(properties, "UseWaitCursor");
			
			ClearProperty(properties, "AllowDrop");
			ClearProperty(properties, "Dock");
			ClearProperty(properties, "IgnoreLargeIconsMode");
			ClearProperty(properties, "ShowAllCommands");
			ClearProperty(properties, "ContextMenuStrip");
			ClearProperty(properties, "Enabled");
			ClearProperty(properties, "ScrollChange");
			ClearProperty(properties, "Visible");
			
			ClearProperty(properties, "CausesValidation");
			ClearProperty(properties, "Anchor");
			ClearProperty(properties, "Margin");
			ClearProperty(properties, "MaximumSize");
			ClearProperty(properties, "MinimumSize");
			ClearProperty(properties, "Padding");
			ClearProperty(properties, "Size");

			ClearProperty(properties, "NeedUpdateCommonState");
			
			
			
		}
		#endregion


		/// <summary>
		/// Replaces the whole selection with this one component, which becomes the primary
		/// selection, and resets the cursor to the arrow. Expects the selection service to be
		/// present.
		/// </summary>
		protected void SetComponentSelected(System.ComponentModel.IComponent component)
		{
			System.ComponentModel.Design.ISelectionService selSvc = GetService(typeof(System.ComponentModel.Design.ISelectionService)) as System.ComponentModel.Design.ISelectionService;
			System.Collections.ArrayList components = new ArrayList();
			components.Add(component);
			selSvc.SetSelectedComponents(components);
			Cursor.Current = Cursors.Arrow;
			GC.KeepAlive(this);
		}

		/// <summary>
		/// A name that is not in the dictionary is skipped, so callers may list properties the
		/// component does not define.
		/// </summary>
		protected void ClearProperty(IDictionary properties, string propName)
		{
			if (properties.Contains(propName))
			{
				properties.Remove(propName);
			}
			GC.KeepAlive(this);
		}
	}
}
