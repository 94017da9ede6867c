using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared;

namespace FenvaVo.ControlBars.Design
{
	/// <summary>
	/// A Windows hook procedure (WH_MOUSE and others).
	/// </summary>
	public delegate int HookProc(int nCode, IntPtr wParam, IntPtr lParam);

	/// <summary>
	/// The mouse hook procedure the command bar designer installs while menus are designed.
	/// </summary>
	public delegate int MouseHook(int nCode, IntPtr wParam, IntPtr lParam);

	/// <summary>
	/// The "type here" entries of menus and toolbars in the designer. The root entry opens a
	/// list of item kinds; clicking a kind creates a component of that kind in front of the
	/// root entry (in the menu holding it, or in the toolbar).
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class DesignMenuButton : ToolbarMenuButton
	{
		public const int IdButton = 1;
		public const int IdMenuButton = 3;
		public const int IdTextBox = 6;
		public const int IdComboBox = 8;
		public const int IdRoot = 14;
		public const int IdSeparator = 15;
		public const int IdLabel = 16;
		public const int IdGallery = 17;

		private ToolbarButton m_root;

		public DesignMenuButton()
		{
			HashedCommand = false;
			CanAddToCustomizeList = false;
			ExecuteCommand += new ExecuteCommandEventHandler(OnDesignCommand);
		}

		/// <summary>
		/// Gets or sets the root entry the new items are put in front of.
		/// </summary>
		[Browsable(false)]
		public ToolbarButton RootButton
		{
			get { return m_root; }
			set { m_root = value; }
		}

		/// <summary>
		/// Gets the kind of component an entry with the ID creates (null for the root entries).
		/// </summary>
		public static Type TypeFromID(int id)
		{
			switch (id)
			{
				case IdButton:
					return typeof(ToolbarButton);
				case IdMenuButton:
				case IdSeparator:
					return typeof(ToolbarMenuButton);
				case IdTextBox:
					return typeof(ToolbarEditBoxButton);
				case IdComboBox:
					return typeof(ToolbarComboBoxButton);
				case IdLabel:
					return typeof(ToolbarLabelButton);
				case IdGallery:
					return typeof(ToolbarGalleryButton);
			}
			return null;
		}

		/// <summary>
		/// Adds an entry creating components of the ID's kind.
		/// </summary>
		public DesignMenuButton AddKind(int id, string text)
		{
			DesignMenuButton kind = new DesignMenuButton();
			kind.ID = id;
			kind.Text = text;
			kind.ClosePopupMenuOnClick = true;
			kind.CmdBarManager = CmdBarManager;
			kind.RootButton = this;
			PopupMenuButtons.Add(kind);
			return kind;
		}

		private void OnDesignCommand(object sender, ExecuteCommandEventArgs e)
		{
			Type type = TypeFromID(ID);
			ToolbarButton root = m_root ?? this;
			if (type == null)
			{
				return;
			}
			DORVANEXCommandbarManagerDesigner.AddItem(root, type, ID == IdSeparator);
		}
	}

	/// <summary>
	/// The "Add Button" entry at the end of a toolbar in the designer: it drops the kinds of
	/// buttons that can be added to the toolbar.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class DORVANEXToolbarDesignButton : DesignMenuButton
	{
		private readonly Type m_toolbarType;

		public DORVANEXToolbarDesignButton(Type toolbarType, CommandBarManager manager)
		{
			m_toolbarType = toolbarType;
			CmdBarManager = manager;
			ID = IdRoot;
			Text = "Add Button";
			bool menuBar = toolbarType != null && typeof(MenuBar).IsAssignableFrom(toolbarType);
			if (!menuBar)
			{
				AddKind(IdButton, "Button");
			}
			AddKind(IdMenuButton, "MenuButton");
			if (!menuBar)
			{
				AddKind(IdSeparator, "Separator");
				AddKind(IdTextBox, "TextBox");
				AddKind(IdComboBox, "ComboBox");
				AddKind(IdLabel, "LabelButton");
				AddKind(IdGallery, "GalleryButton");
			}
		}

		/// <summary>
		/// Gets the type of the toolbar the entry belongs to.
		/// </summary>
		public Type ToolbarType
		{
			get { return m_toolbarType; }
		}
	}

	/// <summary>
	/// Designer of CommandBarManager: gives the designer host to the command bar editors,
	/// makes the "type here" entries of menus, adds the designed items, edits the ExecuteCommand
	/// handlers of buttons and shows the design context menus.
	/// </summary>
	public class DORVANEXCommandbarManagerDesigner : ComponentDesigner
	{
		private const int WH_MOUSE = 7;
		private const int WM_LBUTTONDOWN = 0x201;
		private const int WM_RBUTTONDOWN = 0x204;

		private static IDesignerHost s_host;

		private MouseHook m_hookProc;
		private int m_hook;

		[DllImport("user32.dll")]
		private static extern int UnhookWindowsHookEx(int hHook);

		[StructLayout(LayoutKind.Sequential)]
		private struct MOUSEHOOKSTRUCT
		{
			public int X;
			public int Y;
			public IntPtr Hwnd;
			public int HitTestCode;
			public IntPtr ExtraInfo;
		}

		/// <summary>
		/// Gets the designer host of the last designed command bar manager.
		/// </summary>
		public static IDesignerHost GetDesignerHost()
		{
			return s_host;
		}

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			GlobalSettings.DesignMode = true;
			s_host = GetService(typeof(IDesignerHost)) as IDesignerHost;
			CommandBarManager manager = component as CommandBarManager;
			Form form = s_host == null ? null : s_host.RootComponent as Form;
			if (manager != null && form != null && manager.ParentForm == null)
			{
				manager.ParentForm = form;
			}
			InstallMouseHook();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				RemoveMouseHook();
			}
			base.Dispose(disposing);
		}

		public override DesignerVerbCollection Verbs
		{
			get
			{
				DesignerVerbCollection verbs = new DesignerVerbCollection();
				verbs.Add(new DesignerVerb("Add Toolbar", new EventHandler(OnAddToolbar)));
				verbs.Add(new DesignerVerb("Add MenuBar", new EventHandler(OnAddMenuBar)));
				verbs.Add(new DesignerVerb("Edit Buttons...", new EventHandler(OnEditButtons)));
				return verbs;
			}
		}

		#region Design menu buttons

		/// <summary>
		/// Makes the "type here" entry of a menu with all kinds of items.
		/// </summary>
		public static DesignMenuButton CreateDesignMenuButton()
		{
			DesignMenuButton root = CreateRoot();
			root.AddKind(DesignMenuButton.IdMenuButton, "MenuButton");
			root.AddKind(DesignMenuButton.IdSeparator, "Separator");
			root.AddKind(DesignMenuButton.IdLabel, "LabelButton");
			root.AddKind(DesignMenuButton.IdGallery, "GalleryButton");
			root.AddKind(DesignMenuButton.IdTextBox, "TextBox");
			root.AddKind(DesignMenuButton.IdComboBox, "ComboBox");
			return root;
		}

		/// <summary>
		/// Makes the "type here" entry of a light menu (the ribbon's main menu): menu buttons and
		/// separators.
		/// </summary>
		public static DesignMenuButton CreateLightDesignMenuButton()
		{
			DesignMenuButton root = CreateRoot();
			root.AddKind(DesignMenuButton.IdMenuButton, "MenuButton");
			root.AddKind(DesignMenuButton.IdSeparator, "Separator");
			return root;
		}

		/// <summary>
		/// Makes the "type here" entry of a backstage menu: menu buttons only.
		/// </summary>
		public static DesignMenuButton CreateBackstageDesignMenuButton()
		{
			DesignMenuButton root = CreateRoot();
			root.AddKind(DesignMenuButton.IdMenuButton, "MenuButton");
			return root;
		}

		private static DesignMenuButton CreateRoot()
		{
			DesignMenuButton root = new DesignMenuButton();
			root.Text = "";
			root.ID = DesignMenuButton.IdRoot;
			root.CanExecuteDefaultCommand = true;
			root.ClosePopupMenuOnClick = false;
			return root;
		}

		/// <summary>
		/// Creates a component of the type in front of a "type here" entry: in the menu holding
		/// the entry, or in the toolbar holding it.
		/// </summary>
		public static ToolbarButton AddItem(ToolbarButton root, Type type, bool separator)
		{
			IDesignerHost host = s_host;
			if (host == null || root == null || type == null)
			{
				return null;
			}
			IComponentChangeService changes = host.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			DesignerTransaction transaction = host.CreateTransaction("Add " + type.Name);
			ToolbarButton button = null;
			try
			{
				button = host.CreateComponent(type) as ToolbarButton;
				if (button == null)
				{
					return null;
				}
				if (separator)
				{
					button.IsSeparator = true;
				}
				ToolbarMenuButton menu = button as ToolbarMenuButton;
				if (menu != null && !separator && type == typeof(ToolbarMenuButton))
				{
					menu.PopupMenuButtons.Add(CreateDesignMenuButton());
				}

				PopupMenuBar popup = root.ParentCommandBar as PopupMenuBar;
				ToolbarMenuButton owner = popup == null ? null : popup.FindParentMenuButton();
				if (owner != null)
				{
					PropertyDescriptor items = TypeDescriptor.GetProperties(owner)["PopupMenuButtons"];
					if (changes != null)
					{
						changes.OnComponentChanging(owner, items);
					}
					button.CmdBarManager = owner.CmdBarManager;
					int index = owner.PopupMenuButtons.IndexOf(root);
					owner.PopupMenuButtons.Insert(index < 0 ? owner.PopupMenuButtons.Count : index, button);
					if (changes != null)
					{
						changes.OnComponentChanged(owner, items, null, null);
					}
				}
				else
				{
					CommandBar bar = root.ParentCommandBar;
					if (bar != null)
					{
						if (changes != null)
						{
							changes.OnComponentChanging(bar, null);
						}
						button.CmdBarManager = bar.ParentCommandBarManager;
						bar.InsertButton(bar.ItemCollection.IndexOf(root), button);
						if (changes != null)
						{
							changes.OnComponentChanged(bar, null, null, null);
						}
						bar.AdjustLayout();
						bar.Invalidate();
					}
				}
				transaction.Commit();
			}
			finally
			{
				if (!transaction.Committed && !transaction.Canceled)
				{
					transaction.Cancel();
				}
			}
			if (Toolbar.m_currentOpenedPopupMenu != null)
			{
				Toolbar.m_currentOpenedPopupMenu.CloseChain(null, false);
			}
			ISelectionService selection = host.GetService(typeof(ISelectionService)) as ISelectionService;
			if (selection != null && button != null)
			{
				selection.SetSelectedComponents(new object[] { button }, SelectionTypes.Replace);
			}
			return button;
		}

		#endregion

		#region Event handlers of buttons

		/// <summary>
		/// Removes the ExecuteCommand handler bound to a button in the designed code.
		/// </summary>
		public void RemoveEventHandler(ToolbarButton button)
		{
			IEventBindingService binding = GetService(typeof(IEventBindingService)) as IEventBindingService;
			PropertyDescriptor property = GetExecuteCommandProperty(binding, button);
			if (property != null)
			{
				property.SetValue(button, null);
			}
		}

		/// <summary>
		/// Moves the ExecuteCommand handler of a button to another component (the one that now
		/// stands for the button).
		/// </summary>
		public void ChangeEventHandler(ToolbarButton button, IComponent component)
		{
			IEventBindingService binding = GetService(typeof(IEventBindingService)) as IEventBindingService;
			PropertyDescriptor from = GetExecuteCommandProperty(binding, button);
			PropertyDescriptor to = GetExecuteCommandProperty(binding, component);
			if (from == null || to == null)
			{
				return;
			}
			object handler = from.GetValue(button);
			from.SetValue(button, null);
			to.SetValue(component, handler);
		}

		private static PropertyDescriptor GetExecuteCommandProperty(IEventBindingService binding, object component)
		{
			if (binding == null || component == null)
			{
				return null;
			}
			EventDescriptor ev = TypeDescriptor.GetEvents(component)["ExecuteCommand"];
			return ev == null ? null : binding.GetEventProperty(ev);
		}

		#endregion

		#region Context menus

		/// <summary>
		/// Shows the design context menu of the button selected in a popup menu.
		/// </summary>
		public void ShowPopupButtonContextMenu(Point screen, Control source)
		{
			ISelectionService selection = GetService(typeof(ISelectionService)) as ISelectionService;
			ToolbarButton button = selection == null ? null : selection.PrimarySelection as ToolbarButton;
			if (button == null)
			{
				return;
			}
			ContextMenuStrip menu = new ContextMenuStrip();
			menu.Items.Add("Add ExecuteCommand handler", null, delegate
			{
				IEventBindingService binding = GetService(typeof(IEventBindingService)) as IEventBindingService;
				if (binding != null)
				{
					DORVANEXToolBarDesigner.AddOnExecuteCmdHandler(binding, button);
				}
			});
			menu.Items.Add("Delete", null, delegate { DeleteComponent(button); });
			menu.Closed += delegate { menu.Dispose(); };
			menu.Show(screen);
		}

		/// <summary>
		/// Shows the design context menu of a button group of the ribbon.
		/// </summary>
		public void ShowButtonGroupContextMenu(Point screen)
		{
			ISelectionService selection = GetService(typeof(ISelectionService)) as ISelectionService;
			IComponent selected = selection == null ? null : selection.PrimarySelection as IComponent;
			if (selected == null)
			{
				return;
			}
			ContextMenuStrip menu = new ContextMenuStrip();
			menu.Items.Add("Delete", null, delegate { DeleteComponent(selected); });
			menu.Closed += delegate { menu.Dispose(); };
			menu.Show(screen);
		}

		private void DeleteComponent(IComponent component)
		{
			IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (host == null || component == null)
			{
				return;
			}
			if (Toolbar.m_currentOpenedPopupMenu != null)
			{
				Toolbar.m_currentOpenedPopupMenu.CloseChain(null, false);
			}
			DesignerTransaction transaction = host.CreateTransaction("Delete " + component.Site?.Name);
			try
			{
				ToolbarButton button = component as ToolbarButton;
				if (button != null && button.ParentCommandBar != null)
				{
					button.ParentCommandBar.RemoveButton(button);
				}
				host.DestroyComponent(component);
				transaction.Commit();
			}
			finally
			{
				if (!transaction.Committed && !transaction.Canceled)
				{
					transaction.Cancel();
				}
			}
		}

		#endregion

		#region Verbs

		private void OnAddToolbar(object sender, EventArgs e)
		{
			AddBar(typeof(Toolbar));
		}

		private void OnAddMenuBar(object sender, EventArgs e)
		{
			AddBar(typeof(MenuBar));
		}

		private void AddBar(Type type)
		{
			CommandBarManager manager = Component as CommandBarManager;
			IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (manager == null || host == null)
			{
				return;
			}
			DesignerTransaction transaction = host.CreateTransaction("Add " + type.Name);
			try
			{
				CommandBar bar = host.CreateComponent(type) as CommandBar;
				if (bar != null)
				{
					manager.CommandBars.Add(bar);
					manager.DockCommandBar(bar, DockEdge.Top, false);
				}
				transaction.Commit();
			}
			finally
			{
				if (!transaction.Committed && !transaction.Canceled)
				{
					transaction.Cancel();
				}
			}
		}

		private void OnEditButtons(object sender, EventArgs e)
		{
			CommandBarManager manager = Component as CommandBarManager;
			IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (manager == null || host == null)
			{
				return;
			}
			using (DORVANEXButtonsEditorForm form = new DORVANEXButtonsEditorForm(host, manager))
			{
				IUIService ui = GetService(typeof(IUIService)) as IUIService;
				if (ui != null)
				{
					ui.ShowDialog(form);
				}
				else
				{
					form.ShowDialog();
				}
			}
		}

		#endregion

		#region Mouse hook

		/// <summary>
		/// While menus are designed, a click outside the open design menu closes it.
		/// </summary>
		private void InstallMouseHook()
		{
			if (m_hook != 0)
			{
				return;
			}
			try
			{
				m_hookProc = new MouseHook(OnMouseHook);
				m_hook = Module.SetWindowsHookEx(WH_MOUSE, m_hookProc, IntPtr.Zero, AppDomain.GetCurrentThreadId());
			}
			catch (Exception)
			{
				// No hooks on this system: menus then close the usual way only.
				m_hook = 0;
			}
		}

		private void RemoveMouseHook()
		{
			if (m_hook != 0)
			{
				try
				{
					UnhookWindowsHookEx(m_hook);
				}
				catch (Exception)
				{
				}
				m_hook = 0;
			}
			m_hookProc = null;
		}

		private int OnMouseHook(int nCode, IntPtr wParam, IntPtr lParam)
		{
			if (nCode >= 0)
			{
				int message = wParam.ToInt32();
				PopupMenuBar open = Toolbar.m_currentOpenedPopupMenu;
				if ((message == WM_LBUTTONDOWN || message == WM_RBUTTONDOWN) && open != null && !open.IsDisposed && lParam != IntPtr.Zero)
				{
					MOUSEHOOKSTRUCT data = (MOUSEHOOKSTRUCT)Marshal.PtrToStructure(lParam, typeof(MOUSEHOOKSTRUCT));
					Control target = Control.FromHandle(data.Hwnd);
					if (!(target is CommandBar))
					{
						open.CloseChain(null, false);
					}
				}
			}
			return Module.CallNextHookEx(m_hook, nCode, wParam, lParam);
		}

		#endregion
	}

	/// <summary>
	/// Designer of toolbars: verbs to add buttons and menu buttons, and the helper that binds
	/// a button's ExecuteCommand event to a handler in the designed code.
	/// </summary>
	public class DORVANEXToolBarDesigner : ControlDesigner
	{
		/// <summary>
		/// Creates (if needed) and shows the ExecuteCommand handler of a component.
		/// </summary>
		public static void AddOnExecuteCmdHandler(IEventBindingService eventBinding, IComponent component)
		{
			if (eventBinding == null || component == null)
			{
				return;
			}
			EventDescriptor ev = TypeDescriptor.GetEvents(component)["ExecuteCommand"];
			if (ev == null)
			{
				return;
			}
			PropertyDescriptor property = eventBinding.GetEventProperty(ev);
			string name = property.GetValue(component) as string;
			if (string.IsNullOrEmpty(name))
			{
				name = eventBinding.CreateUniqueMethodName(component, ev);
				property.SetValue(component, name);
			}
			eventBinding.ShowCode(component, ev);
		}

		public override DesignerVerbCollection Verbs
		{
			get
			{
				DesignerVerbCollection verbs = new DesignerVerbCollection();
				verbs.Add(new DesignerVerb("Add Button", new EventHandler(AddButtonHandler)));
				verbs.Add(new DesignerVerb("Add MenuButton", new EventHandler(AddMenuButtonHandler)));
				return verbs;
			}
		}

		/// <summary>
		/// Adds a button at the end of the toolbar.
		/// </summary>
		public void AddButtonHandler(object sender, EventArgs e)
		{
			AddButton(typeof(ToolbarButton));
		}

		/// <summary>
		/// Adds a menu button (with an empty menu) at the end of the toolbar.
		/// </summary>
		public void AddMenuButtonHandler(object sender, EventArgs e)
		{
			AddButton(typeof(ToolbarMenuButton));
		}

		private void AddButton(Type type)
		{
			Toolbar bar = Control as Toolbar;
			if (bar == null)
			{
				return;
			}
			ToolbarButton root = null;
			for (int i = 0; i < bar.ItemCollection.Count; i++)
			{
				if (bar.ItemCollection[i] is DORVANEXToolbarDesignButton)
				{
					root = (ToolbarButton)bar.ItemCollection[i];
					break;
				}
			}
			if (root == null)
			{
				root = new DORVANEXToolbarDesignButton(bar.GetType(), bar.ParentCommandBarManager);
				bar.InsertButton(-1, root);
			}
			DORVANEXCommandbarManagerDesigner.AddItem(root, type, false);
		}
	}

	/// <summary>
	/// The ITypeDescriptorContext the designers give to the editors they open themselves.
	/// </summary>
	public class DORVANEXTypeDescriptorContext : ITypeDescriptorContext
	{
		private readonly ComponentDesigner m_designer;
		private readonly PropertyDescriptor m_property;

		public DORVANEXTypeDescriptorContext(ComponentDesigner designer, PropertyDescriptor property)
		{
			m_designer = designer;
			m_property = property;
		}

		public IContainer Container
		{
			get
			{
				ISite site = m_designer.Component == null ? null : m_designer.Component.Site;
				return site == null ? null : site.Container;
			}
		}

		public object Instance
		{
			get { return m_designer.Component; }
		}

		public PropertyDescriptor PropertyDescriptor
		{
			get { return m_property; }
		}

		private IComponentChangeService ChangeService
		{
			get { return GetService(typeof(IComponentChangeService)) as IComponentChangeService; }
		}

		public bool OnComponentChanging()
		{
			IComponentChangeService changes = ChangeService;
			if (changes != null)
			{
				try
				{
					changes.OnComponentChanging(m_designer.Component, m_property);
				}
				catch (CheckoutException)
				{
					return false;
				}
			}
			return true;
		}

		public void OnComponentChanged()
		{
			IComponentChangeService changes = ChangeService;
			if (changes != null)
			{
				changes.OnComponentChanged(m_designer.Component, m_property, null, null);
			}
		}

		public object GetService(Type serviceType)
		{
			ISite site = m_designer.Component == null ? null : m_designer.Component.Site;
			return site == null ? null : site.GetService(serviceType);
		}
	}

	/// <summary>
	/// The smart tag of ContextMenuManager: edits its popup menus and shows them on the form.
	/// </summary>
	public class DORVANEXContextMenuManagerActionList : DesignerActionList
	{
		private readonly ContextMenuManager m_manager;
		private readonly DORVANEXContextMenuManagerDesigner m_designer;

		public DORVANEXContextMenuManagerActionList(DORVANEXContextMenuManagerDesigner designer)
			: base(designer.Component)
		{
			m_designer = designer;
			m_manager = designer.Component as ContextMenuManager;
		}

		public ContextMenuManager ContextMenuManager
		{
			get { return m_manager; }
		}

		[Editor(typeof(ContextMenuButtonCollectionEditor), typeof(UITypeEditor))]
		public ToolbarButtonCollection PopupMenuItems
		{
			get { return m_manager == null ? null : m_manager.PopupMenuItems; }
		}

		/// <summary>
		/// Shows or hides the design bar of the popup menus on the form.
		/// </summary>
		public void ToggleDesignToolbar()
		{
			m_designer.ShowDesignToolbar(!m_designer.DesignToolbar.Visible);
		}

		public override DesignerActionItemCollection GetSortedActionItems()
		{
			DesignerActionItemCollection items = new DesignerActionItemCollection();
			items.Add(new DesignerActionPropertyItem("PopupMenuItems", "Popup menus", "Menus"));
			items.Add(new DesignerActionMethodItem(this, "ToggleDesignToolbar", "Show/hide menus on the form", "Menus", true));
			return items;
		}
	}

	/// <summary>
	/// Designer of ContextMenuManager: a design bar on the form shows the manager's popup menus
	/// so that they can be opened and edited like menus of a menu bar.
	/// </summary>
	public class DORVANEXContextMenuManagerDesigner : ComponentDesigner
	{
		private DORVANEXDesignToolbar m_designToolbar;
		private DesignerActionListCollection m_actionLists;

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			GlobalSettings.DesignMode = true;
			ISelectionService selection = GetService(typeof(ISelectionService)) as ISelectionService;
			if (selection != null)
			{
				selection.SelectionChanged += new EventHandler(OnSelectionChanged);
			}
		}

		/// <summary>
		/// Gets the design bar holding the manager's popup menus.
		/// </summary>
		public DORVANEXDesignToolbar DesignToolbar
		{
			get
			{
				if (m_designToolbar == null || m_designToolbar.IsDisposed)
				{
					m_designToolbar = new DORVANEXDesignToolbar();
					m_designToolbar.Text = "Context menus";
					m_designToolbar.Visible = false;
					m_designToolbar.Dock = DockStyle.Top;
					ContextMenuManager manager = Component as ContextMenuManager;
					if (manager != null)
					{
						for (int i = 0; i < manager.PopupMenuItems.Count; i++)
						{
							ToolbarButton button = manager.PopupMenuItems[i] as ToolbarButton;
							if (button != null)
							{
								m_designToolbar.InsertButton(-1, button);
								button.ParentCommandBar = m_designToolbar;
							}
						}
					}
				}
				return m_designToolbar;
			}
		}

		/// <summary>
		/// Shows or hides the design bar on the designed form.
		/// </summary>
		public void ShowDesignToolbar(bool show)
		{
			DORVANEXDesignToolbar bar = DesignToolbar;
			IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
			Form form = host == null ? null : host.RootComponent as Form;
			if (show && form != null && bar.Parent != form)
			{
				form.Controls.Add(bar);
			}
			bar.Visible = show && bar.Parent != null;
			if (bar.Visible)
			{
				bar.BringToFront();
				bar.AdjustLayout();
			}
		}

		private void OnSelectionChanged(object sender, EventArgs e)
		{
			ISelectionService selection = sender as ISelectionService;
			if (selection == null)
			{
				return;
			}
			object primary = selection.PrimarySelection;
			bool ours = primary == Component;
			ToolbarButton button = primary as ToolbarButton;
			if (!ours && button != null && m_designToolbar != null)
			{
				ours = button.ParentCommandBar == m_designToolbar || (button.ParentCommandBar is PopupMenuBar);
			}
			if (m_designToolbar != null || ours)
			{
				ShowDesignToolbar(ours);
			}
		}

		public override DesignerActionListCollection ActionLists
		{
			get
			{
				if (m_actionLists == null)
				{
					m_actionLists = new DesignerActionListCollection();
					m_actionLists.Add(new DORVANEXContextMenuManagerActionList(this));
				}
				return m_actionLists;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				ISelectionService selection = GetService(typeof(ISelectionService)) as ISelectionService;
				if (selection != null)
				{
					selection.SelectionChanged -= new EventHandler(OnSelectionChanged);
				}
				if (m_designToolbar != null)
				{
					for (int i = m_designToolbar.ItemCollection.Count - 1; i >= 0; i--)
					{
						m_designToolbar.RemoveButton(i);
					}
					m_designToolbar.Dispose();
					m_designToolbar = null;
				}
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// Designer of StatusBarControl: verbs to add a pane and to edit the panes.
	/// </summary>
	public class DORVANEXStatusBarDesigner : ControlDesigner
	{
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			GlobalSettings.DesignMode = true;
		}

		public override DesignerVerbCollection Verbs
		{
			get
			{
				DesignerVerbCollection verbs = new DesignerVerbCollection();
				verbs.Add(new DesignerVerb("Add Pane", new EventHandler(OnAddPane)));
				return verbs;
			}
		}

		private void OnAddPane(object sender, EventArgs e)
		{
			StatusBarControl bar = Control as StatusBarControl;
			IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (bar == null || host == null)
			{
				return;
			}
			IComponentChangeService changes = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			AddComponent(host, changes, bar, "Panels", typeof(StatusBarPaneInfo), "Add Pane",
				delegate(IComponent pane) { bar.Panels.Add(pane as StatusBarPaneInfo); });
			bar.Invalidate();
		}

		/// <summary>
		/// Creates a component of the type in a designer transaction and hands it to add, between
		/// the change notifications of the owner's property.
		/// </summary>
		internal static void AddComponent(IDesignerHost host, IComponentChangeService changes, object owner, string property,
			Type type, string description, Action<IComponent> add)
		{
			PropertyDescriptor descriptor = TypeDescriptor.GetProperties(owner)[property];
			DesignerTransaction transaction = host.CreateTransaction(description);
			try
			{
				IComponent component = host.CreateComponent(type);
				if (changes != null)
				{
					changes.OnComponentChanging(owner, descriptor);
				}
				add(component);
				if (changes != null)
				{
					changes.OnComponentChanged(owner, descriptor, null, null);
				}
				transaction.Commit();
			}
			finally
			{
				if (!transaction.Committed && !transaction.Canceled)
				{
					transaction.Cancel();
				}
			}
		}
	}

	/// <summary>
	/// Designer of ToolbarButtonGroup: a verb adds a button to the group.
	/// </summary>
	public class ToolbarButtonGroupDesigner : ComponentDesigner
	{
		public override DesignerVerbCollection Verbs
		{
			get
			{
				DesignerVerbCollection verbs = new DesignerVerbCollection();
				verbs.Add(new DesignerVerb("Add Button", new EventHandler(OnAddButton)));
				return verbs;
			}
		}

		private void OnAddButton(object sender, EventArgs e)
		{
			ToolbarButtonGroup group = Component as ToolbarButtonGroup;
			IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (group == null || host == null)
			{
				return;
			}
			IComponentChangeService changes = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			DORVANEXStatusBarDesigner.AddComponent(host, changes, group, "Items", typeof(ToolbarButton), "Add Button",
				delegate(IComponent component)
				{
					ToolbarButton button = component as ToolbarButton;
					button.CmdBarManager = group.CmdBarManager;
					group.Items.Add(button);
				});
		}
	}

	/// <summary>
	/// Edits the command bars of a CommandBarManager: toolbars and menu bars are created through
	/// the designer host so they are sited.
	/// </summary>
	public class DORVANEXCommandBarsCollectionEditor : CollectionEditor
	{
		public DORVANEXCommandBarsCollectionEditor(Type type) : base(type)
		{
		}

		protected override Type CreateCollectionItemType()
		{
			return typeof(CommandBar);
		}

		protected override Type[] CreateNewItemTypes()
		{
			return new Type[] { typeof(Toolbar), typeof(MenuBar) };
		}

		protected override object CreateInstance(Type itemType)
		{
			IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
			object bar = host != null ? host.CreateComponent(itemType) : Activator.CreateInstance(itemType);
			CommandBarManager manager = Context == null ? null : Context.Instance as CommandBarManager;
			CommandBar commandBar = bar as CommandBar;
			if (manager != null && commandBar != null)
			{
				commandBar.ParentCommandBarManager = manager;
			}
			return bar;
		}
	}

	/// <summary>
	/// Drops the list of the command groups (customize categories) already used by the
	/// manager's commands; a new name can still be typed in the property grid.
	/// </summary>
	public class DORVANEXGroupPropertyEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService service = provider == null ? null : provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			ToolbarButton button = context == null ? null : context.Instance as ToolbarButton;
			if (service == null || button == null)
			{
				return value;
			}
			ListBox list = new ListBox();
			list.BorderStyle = BorderStyle.None;
			list.Sorted = true;
			CommandBarManager manager = button.CmdBarManager;
			if (manager != null)
			{
				foreach (DictionaryEntry entry in manager.CmdManager.AllCommands)
				{
					CommandEntry command = entry.Value as CommandEntry;
					if (command != null && !string.IsNullOrEmpty(command.Group) && !list.Items.Contains(command.Group))
					{
						list.Items.Add(command.Group);
					}
				}
			}
			if (value != null && list.Items.Contains(value))
			{
				list.SelectedItem = value;
			}
			list.Click += delegate { service.CloseDropDown(); };
			service.DropDownControl(list);
			object result = list.SelectedItem ?? value;
			list.Dispose();
			return result;
		}
	}

	/// <summary>
	/// Edits a button's command (texts, images, shortcuts, group) in a property grid dialog.
	/// </summary>
	public class DORVANEXCommandEntryEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			CommandEntry entry = value as CommandEntry;
			if (entry == null)
			{
				ToolbarButton button = context == null ? null : context.Instance as ToolbarButton;
				entry = button == null ? null : button.CommandEntry;
			}
			if (entry == null)
			{
				return value;
			}
			Form form = new Form();
			form.Text = "Command " + entry.CommandText;
			form.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			form.StartPosition = FormStartPosition.CenterScreen;
			form.ShowInTaskbar = false;
			form.Size = new Size(360, 480);
			PropertyGrid grid = new PropertyGrid();
			grid.Dock = DockStyle.Fill;
			grid.SelectedObject = entry;
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.Dock = DockStyle.Bottom;
			form.Controls.Add(grid);
			form.Controls.Add(ok);
			form.AcceptButton = ok;
			return ShowModal(context, provider, form, value);
		}

		/// <summary>
		/// Shows an editor's form through the designer's editor service (or on its own), disposes
		/// it and tells the designer the component changed.
		/// </summary>
		internal static object ShowModal(ITypeDescriptorContext context, IServiceProvider provider, Form form, object value)
		{
			using (form)
			{
				IWindowsFormsEditorService service = provider == null ? null : provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
				if (service != null)
				{
					service.ShowDialog(form);
				}
				else
				{
					form.ShowDialog();
				}
			}
			if (context != null)
			{
				context.OnComponentChanged();
			}
			return value;
		}
	}

	/// <summary>
	/// Edits the shortcuts of a button (or a command) with DORVANEXShortcutsEditorForm.
	/// </summary>
	public class DORVANEXShortcutsCollectionEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			object instance = context == null ? null : context.Instance;
			DORVANEXShortcutsEditorForm form;
			if (instance is ToolbarButton)
			{
				form = new DORVANEXShortcutsEditorForm((ToolbarButton)instance);
			}
			else if (instance is CommandEntry)
			{
				form = new DORVANEXShortcutsEditorForm((CommandEntry)instance);
			}
			else
			{
				return value;
			}
			return DORVANEXCommandEntryEditor.ShowModal(context, provider, form, value);
		}
	}

	/// <summary>
	/// Drops a small picture of the four edges of a frame to choose a DockEdge.
	/// </summary>
	public class DORVANEXDockEdgeEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService service = provider == null ? null : provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (service == null)
			{
				return value;
			}
			DockEdgePicker picker = new DockEdgePicker(service, value is DockEdge ? (DockEdge)value : DockEdge.None);
			service.DropDownControl(picker);
			object result = picker.Chosen == DockEdge.None ? value : (object)picker.Chosen;
			picker.Dispose();
			return result;
		}

		private class DockEdgePicker : Control
		{
			private readonly IWindowsFormsEditorService m_service;
			private DockEdge m_chosen = DockEdge.None;
			private readonly DockEdge m_current;

			public DockEdgePicker(IWindowsFormsEditorService service, DockEdge current)
			{
				m_service = service;
				m_current = current;
				Size = new Size(120, 90);
				SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.DoubleBuffer, true);
			}

			public DockEdge Chosen
			{
				get { return m_chosen; }
			}

			private Rectangle EdgeRect(DockEdge edge)
			{
				Rectangle r = ClientRectangle;
				r.Inflate(-4, -4);
				int t = 18;
				switch (edge)
				{
					case DockEdge.Top:
						return new Rectangle(r.Left, r.Top, r.Width, t);
					case DockEdge.Bottom:
						return new Rectangle(r.Left, r.Bottom - t, r.Width, t);
					case DockEdge.Left:
						return new Rectangle(r.Left, r.Top + t + 2, t, r.Height - 2 * t - 4);
					default:
						return new Rectangle(r.Right - t, r.Top + t + 2, t, r.Height - 2 * t - 4);
				}
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				e.Graphics.Clear(SystemColors.Window);
				DockEdge[] edges = new DockEdge[] { DockEdge.Top, DockEdge.Bottom, DockEdge.Left, DockEdge.Right };
				for (int i = 0; i < edges.Length; i++)
				{
					Rectangle r = EdgeRect(edges[i]);
					e.Graphics.FillRectangle(edges[i] == m_current ? SystemBrushes.Highlight : SystemBrushes.Control, r);
					e.Graphics.DrawRectangle(SystemPens.ControlDark, r);
				}
			}

			protected override void OnMouseUp(MouseEventArgs e)
			{
				base.OnMouseUp(e);
				DockEdge[] edges = new DockEdge[] { DockEdge.Top, DockEdge.Bottom, DockEdge.Left, DockEdge.Right };
				for (int i = 0; i < edges.Length; i++)
				{
					if (EdgeRect(edges[i]).Contains(e.Location))
					{
						m_chosen = edges[i];
						m_service.CloseDropDown();
						return;
					}
				}
			}
		}
	}

	/// <summary>
	/// Edits the items of a menu button's popup; the menu's "type here" entry is kept out of the
	/// list and put back afterwards. CancelEditor tells the menu designer the edit was cancelled.
	/// </summary>
	public class DORVANEXToolbarMenuButtonCollectionEditor : DORVANEXToolbarButtonCollectionEditor
	{
		/// <summary>
		/// Set when the user cancels the editor; the menu designer then checks the menu still has
		/// its "type here" entry.
		/// </summary>
		public static bool CancelEditor;

		public DORVANEXToolbarMenuButtonCollectionEditor(Type type) : base(type)
		{
		}

		protected override Type[] CreateNewItemTypes()
		{
			if (Context != null && Context.Instance is MenuBar)
			{
				return new Type[] { typeof(ToolbarMenuButton) };
			}
			return new Type[]
			{
				typeof(ToolbarMenuButton), typeof(ToolbarCheckBoxButton), typeof(ToolbarLabelButton),
				typeof(ToolbarComboBoxButton), typeof(ToolbarEditBoxButton)
			};
		}

		protected override object[] GetItems(object editValue)
		{
			ICollection items = editValue as ICollection;
			if (items == null)
			{
				return base.GetItems(editValue);
			}
			ArrayList list = new ArrayList();
			foreach (object item in items)
			{
				if (!(item is DesignMenuButton))
				{
					list.Add(item);
				}
			}
			return list.ToArray();
		}

		protected override object SetItems(object editValue, object[] value)
		{
			ToolbarButtonCollection collection = editValue as ToolbarButtonCollection;
			if (collection == null)
			{
				return base.SetItems(editValue, value);
			}
			DesignMenuButton placeholder = null;
			for (int i = 0; i < collection.Count; i++)
			{
				if (collection[i] is DesignMenuButton)
				{
					placeholder = (DesignMenuButton)collection[i];
					break;
				}
			}
			collection.Clear();
			for (int i = 0; i < value.Length; i++)
			{
				collection.Add(value[i]);
			}
			if (Context != null && Context.Instance is ToolbarMenuButton)
			{
				collection.Add(placeholder ?? DORVANEXCommandbarManagerDesigner.CreateDesignMenuButton());
			}
			return collection;
		}

		protected override void CancelChanges()
		{
			CancelEditor = true;
			base.CancelChanges();
		}
	}
}
