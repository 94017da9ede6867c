namespace FenvaVo.ControlBars.Ribbon
{
	#region Using directives
	using FenvaVo.ControlBars;
	using FenvaVo.Shared;
	using FenvaVo.Shared.Localization;
	using FenvaVo.Shared.Win32;
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	#endregion

	#region RibbonMiniToolbar
	/// <summary>
	/// Floating toolbar built from ribbon commands; Items holds MiniToolbarButtonState entries
	/// whose IDs are resolved through the ribbon's command manager each time it is shown.
	/// </summary>
	[ToolboxBitmap(typeof(RibbonMiniToolbar)), Designer(typeof(RibbonMiniToolbarDesigner)), Description("Provides RibbonMiniToolbar Control")]
	public class RibbonMiniToolbar : Component, ISupportInitialize
	{
		#region Private fields
		private CollectionWithEvents m_popupMenuButtons;
		private RibbonControl m_ribbon;
		private PopupMenuBar m_popupMenuBar;
		private ContextMenuButton m_menu;
		private bool m_bContextMenuMode;
		private Point m_location;
		#endregion

		#region Constructor
		public RibbonMiniToolbar()
		{
			bool bInitialized = false;
			try
			{
				m_popupMenuButtons = new CollectionWithEvents();
				m_bContextMenuMode = false;
				bInitialized = true;
			}
			finally
			{
				if (!bInitialized)
				{
					base.Dispose(true);
				}
			}
		}
		#endregion

		#region RUNTIME PROPERTIES AND METHODS

		#region Collection of buttons
		/// <summary>
		/// The collection of buttons
		/// </summary>
		[Category("FenvaVo")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor(typeof(MiniToolbarItemsCollectionEditor), typeof(UITypeEditor))]
		public CollectionWithEvents Items
		{
			get
			{
				// Recreates the collection if it was cleared to null, so callers always get a
				// non-null list.
				if (m_popupMenuButtons == null)
				{
					m_popupMenuButtons = new CollectionWithEvents();
				}
				return m_popupMenuButtons;
			}
		}
		#endregion

		#region Ribbon property
		public RibbonControl Ribbon
		{
			get
			{
				return m_ribbon;
			}
			set
			{
				m_ribbon = value;
			}
		}
		#endregion

		#region ContextMenu

		/// <summary>
		/// Gets or sets reference to the popup menu connected to this MiniToolbar.
		/// </summary>
		public ContextMenuButton ContextMenu
		{
			get
			{
				return m_menu;
			}
			set
			{
				m_menu = value;
			}
		}
		#endregion

		#region IsContextmenuMode
		/// <summary>
		/// Gets or sets IsContextmenuMode of this MiniToolbar.
		/// </summary>
		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsContextmenuMode
		{
			get
			{
				return m_bContextMenuMode;
			}
			// Assignment sets context-menu mode to the given value.
			set
			{
				m_bContextMenuMode = value;
			}
		}
		#endregion

		#region Location
		/// <summary>
		/// Gets or sets location of this MiniToolbar.
		/// </summary>
		[Browsable(false)]
		public Point Location
		{
			get
			{
				return m_location;
			}
			set
			{
				m_location = value;
			}
		}
		#endregion

		#region Protected methods
		/// <summary>
		/// Calculate popup menu bounds
		/// </summary>
		/// <param name="rectRelativeBounds">Target area</param>
		/// <returns>Point of popup menu</returns>
		protected virtual Point CalcPopupMenuLocation(Rectangle rectRelativeBounds)
		{

			// Returns the stored Location as it is; the rectangle argument is not used in this
			// class.
			Point pointPopup = new Point(Location.X, Location.Y);

			GC.KeepAlive(this);
			return pointPopup;
		}
		/// <summary>
		/// Fill popup menu with buttons
		/// </summary>
		protected virtual void AddButtonsToPopupMenuBar()
		{
			ToolbarButton tempButton;
			MiniToolbarButtonState buttonState;
			// Must run after CreatePopupMenu, which ShowPopupMenu calls first; otherwise this
			// throws.
			if (m_popupMenuBar == null)
			{
				throw new ApplicationException("Popup menu bar has not been created");
			}
			ToolbarButtonCollection listButtons = (ToolbarButtonCollection)m_popupMenuBar.ItemCollection;
			listButtons.DisableEvents = true;
			for (int i = 0; i < m_popupMenuButtons.Count; i++)
			{
				// Commands with no registered objects are skipped, so the toolbar can hold fewer
				// buttons than Items.
				buttonState = m_popupMenuButtons[i] as MiniToolbarButtonState;
				ArrayList objectsList = m_ribbon.ParentCommandBarManager.CmdManager.ObjectsFromCommand(buttonState.ID);
				if (objectsList == null || objectsList.Count == 0)
				{
					continue;
				}
				// Clones the first ribbon object for the command so that forcing BigText layout
				// and width here leaves the ribbon button itself unchanged.
				tempButton = (objectsList[0] as ToolbarButton).Clone() as ToolbarButton;
				tempButton.MinAllowedCollapseState = ToolbarButtonCollapseState.BigText;
				tempButton.MaxAllowedCollapseState = ToolbarButtonCollapseState.BigText;
				tempButton.CollapseState = ToolbarButtonCollapseState.BigText;
				tempButton.Wrap = buttonState.RowStart;
				SmartFontComboBoxButton fontCombo = tempButton as SmartFontComboBoxButton;
				// A font combo with no gallery items is filled here; without it the cloned combo
				// would open empty.
				if (fontCombo != null && fontCombo.GalleryGroupItems.Count == 0)
				{
					//fill font-combobox funct,sizes
					fontCombo.InitComplete();
				}
				// A width of 0 or less, such as the -1 used by AddRibbonButton, keeps the button's
				// default width.
				if( buttonState.Width > 0)
				{
					ToolbarBaseControlButton controlButton = tempButton as ToolbarBaseControlButton;
					if (controlButton != null && controlButton.CanSupportCustomWidthOnMiniToolbar())
					{
						controlButton.WidthOnMiniToolbar = buttonState.Width;
					}
				}
				ToolbarGalleryButton galleryButton = tempButton as ToolbarGalleryButton;
				if (galleryButton != null)
				{
					galleryButton.PopupMode = true;
				}
				listButtons.Add(tempButton);
			}
			listButtons.DisableEvents = false;
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Skips menus already joined to the mini-toolbar, either directly or through their
		/// top-level bar; other drop-downs from it close the mini menu and switch to
		/// drop-down-panel mode until OnClosedDropDownPanel runs.
		/// </summary>
		protected void OnBeforeShowPopupMenu(object sender, ShowPopupMenuEventArgs e)
		{
			PopupMenuBar sendPopupBar = e.PopupBar;

			// we need 'connected menu' behavior for 'menus' opened from RibbonMiniToolbar
			// menu of 'ribbon context menu' can be 'customized' in similar way
			if (sendPopupBar.IsMiniToolbarConnectedMenu)
			{
				GC.KeepAlive(this);
				return;
			}

			// checking popup owner - it's a Toolbar Button?
			PopupMenuBar topLevelBar = sendPopupBar.TopLevelBar as PopupMenuBar;
			if (topLevelBar != null && topLevelBar.IsMiniToolbarConnectedMenu)
			{
				GC.KeepAlive(this);
				return;
			}

			// this trick is needed to obtain 'connected' menu effect
			MiniToolbarPopupBar popupBar = sendPopupBar.TopLevelBar as MiniToolbarPopupBar;
			if (popupBar != null)
			{
				popupBar.CloseMiniMenu();
				popupBar.DropDownPanel = true;
				sendPopupBar.Closed += new EventHandler(this.OnClosedDropDownPanel);
			}
		}

		protected void OnClosedDropDownPanel(object sender, EventArgs e)
		{
			PopupMenuBar m_popupMenuBar = this.m_popupMenuBar;
			if (m_popupMenuBar != null)
			{
				(m_popupMenuBar as MiniToolbarPopupBar).DropDownPanel = false;
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Vertical gap in pixels kept between the mini-toolbar and the context menu below it; e.g.
		/// with the context menu at Y=300 and a 40 px bar, the bar top goes to 245.
		/// </summary>
		protected static int m_menuOffset = 15; //this offset needed for popup menus, opened from miniToolbar

		#endregion

		#region Public methods
		public virtual PopupMenuBar CreatePopupMenu()
		{
			PopupMenuBar popupBar = new MiniToolbarPopupBar(this);
			popupBar.MinHeight = 0;
			popupBar.MinWidth = 0;
			popupBar.TreatMinSizeAsFixedSize = false;
			popupBar.SmartMode = true;
			GC.KeepAlive(this);
			return popupBar;
		}

		/// <summary>
		/// Show a popup menu, related to this MiniToolbar (only in design-time).
		/// </summary>
		/// <remarks>Use it for design-time MiniToolbars to render similar toolbar-buttons with their adjacent popups in one line.</remarks>
		/// <param name="location">Popup location on the screen.</param>
		/// <returns>Reference to created popup.</returns>
		public PopupMenuBar ShowWithContextMenu(Point location)
		{
			// Sets the mode before ShowPopupMenu so the MiniToolbarPopup picks it up.
			m_bContextMenuMode = true;
			this.Location = location;

			// show miniMenu
			PopupMenuBar mainBar = ShowPopupMenu();
			PopupMenuBar contextBar = null;

			if (ContextMenu != null)
			{
				ContextMenu.IsMiniToolbarConnected = true;
				contextBar = ContextMenu.ShowPopupMenu(new Point(Location.X, Location.Y)); //render popup after miniMenu
				contextBar.IsMiniToolbarConnectedMenu = true;
			}

			//adjust widthes of popupBars/toolbars
			if (mainBar != null && contextBar != null && contextBar.Width < mainBar.Width)
			{
				contextBar.MinWidth = mainBar.Width;
				contextBar.AdjustLayout();
				// The menu's frame takes the bar's new size.
				((PopupMenu)contextBar.Parent).InitShadow();
			}

			if (mainBar != null && contextBar != null && mainBar.Parent != null)
			{
				Rectangle mainBarRect = mainBar.Parent.Bounds;
				Rectangle contextBarRect = contextBar.Parent.Bounds;
				IntPtr before = IntPtr.Zero;
				// Moves the toolbar's host window above the context menu, keeping its z-order and
				// without taking focus.
				int flags = 0x0010 | 0x0004; // SWP_NOACTIVATE | SWP_NOZORDER
				int top = contextBarRect.Y - mainBarRect.Height;
				Win32API.SetWindowPos(mainBar.Parent.Handle, before, contextBarRect.X, top - m_menuOffset, mainBarRect.Width, mainBarRect.Height, flags);
				// Where SetWindowPos reaches no window (under Mono), the bounds place it, in its parent's
				// client coordinates when it has a parent, inside its client area (below the menu
				// where there is no room above it).
				Point point = new Point(contextBarRect.X, top - m_menuOffset);
				if (mainBar.Parent.Parent != null)
				{
					if (mainBar.Parent.Parent.PointToClient(point).Y < 0)
					{
						point.Y += mainBarRect.Height + contextBarRect.Height + 2 * m_menuOffset;
					}
					point = GlobalUtils.AdjustPointToClientArea(mainBar.Parent.Parent, point, mainBarRect.Size);
				}
				mainBar.Parent.Bounds = new Rectangle(point, mainBarRect.Size);
			}
			GC.KeepAlive(this);
			return contextBar;
		}
		/// <summary>
		/// Show a mini-toolbar at context-menu location.
		/// </summary>
		/// <returns>Reference to popup which displays the mini-toolbar</returns>
		public PopupMenuBar ShowPopupMenu()
		{
			// Nothing to show without buttons.
			if (Items.Count == 0)
			{
				GC.KeepAlive(this);
				return null;
			}

			if (Toolbar.CurrentPopupMenu != null)
			{
				Toolbar.CurrentPopupMenu.CloseChain(null, false);
			}

			if (Toolbar.m_currentMiniToolbar != null)
			{
				Toolbar.m_currentMiniToolbar.Close(false);
			}

			if (m_popupMenuBar != null)
			{
				m_popupMenuBar.CloseChain(null, false);
			}

			// create popup bar
			m_popupMenuBar = CreatePopupMenu(); //after this m_popupMenuBar=MiniToolbarPopupBar
			m_popupMenuBar.SmartMode = true;
			//adjust command bar
			ToolbarButtonCollection listButtons = (ToolbarButtonCollection)m_popupMenuBar.ItemCollection;
			// Stops collection events while buttons are added in bulk; AddButtonsToPopupMenuBar
			// also toggles this, so it is false again when the adding ends.
			listButtons.DisableEvents = true;
			AddButtonsToPopupMenuBar();
			listButtons.DisableEvents = false;
			m_popupMenuBar.ShowAllCommands = true;
			m_popupMenuBar.AdjustLayout();
			m_popupMenuBar.ParentCommandBarManager = m_ribbon.ParentCommandBarManager;

			MiniToolbarPopup popup = new MiniToolbarPopup();
			popup.IsContextmenuMode = m_bContextMenuMode;
			popup.Parent = m_ribbon.TopLevelControl; // Parent

			// Set size of popup as requested
			popup.Size = m_popupMenuBar.Size;
			// The popup is built hidden at its final size so its rectangle can be fitted to the
			// screen before it is shown.
			Point point = CalcPopupMenuLocation(Rectangle.Empty);
			popup.Location = point;
			popup.Visible = false;
			popup.CreateControl();

			m_popupMenuBar.ParentCommandBarManager = m_ribbon.ParentCommandBarManager;
			m_popupMenuBar.Parent = popup;   // prepare for layout
			Point initLocation = new Point(0, 0);
			m_popupMenuBar.Location = initLocation;
			m_popupMenuBar.IgnoreCustomizeMode = true;

			// Adjust the popup window to make sure it displays fully
			Rectangle popupRect = new Rectangle(Location, popup.Bounds.Size);
			// Moves the rectangle into the working area and writes the result back to Location, so
			// later placement uses the corrected point.
			Rectangle rectTmp = GlobalUtils.AdjustRectToWorkingArea(popupRect);
			this.Location = rectTmp.Location;

			Point currLocation = rectTmp.Location;
			// With the form as its parent the popup is a child control (Mono), placed in the
			// form's client coordinates and kept inside its client area, which clips it.
			if (popup.Parent != null)
			{
				currLocation = GlobalUtils.AdjustPointToClientArea(popup.Parent, currLocation, popup.Size);
			}
			popup.Location = currLocation;
			// Shadow must created after SetDimensions because the shadow is sized
			// to the bounding rect of the control and the rectangles passed to it
			popup.InitShadow();

			// Display the popup window
			m_popupMenuBar.Visible = true;
			popup.Visible = true;
			m_popupMenuBar.TakeInput();
			// Assign a reference to the created popup
			Toolbar.IsMiniToolbarActive = true;
			Toolbar.m_currentMiniToolbar = m_popupMenuBar;

			return m_popupMenuBar;
		}

		/// <summary>
		/// Show a mini-toolbar bounded to given popup location.
		/// </summary>
		/// <param name="location">Relative coordinates of mitoolbar location.</param>
		/// <returns>Reference to popup which displays the mini-toolbar</returns>
		public PopupMenuBar ShowPopupMenu(Point location)
		{
			// Positioned calls always leave context-menu mode.
			m_bContextMenuMode = false;
			this.Location = location;

			return ShowPopupMenu();
		}
		/// <summary>
		/// Insert into popup associated ribbon button.
		/// </summary>
		/// <param name="id">button Id.</param>
		public void AddRibbonButton(int id)
		{
			// Does nothing without a ribbon or when the command has no objects, so Items holds
			// only IDs that resolved when they were added.
			if (m_ribbon != null)
			{
				ArrayList buttonsList = m_ribbon.ParentCommandBarManager.CmdManager.ObjectsFromCommand(id);
				if (buttonsList == null || buttonsList.Count == 0)
				{
					GC.KeepAlive(this);
					return;
				}
				m_popupMenuButtons.Add(new MiniToolbarButtonState(id, false, -1));
				GC.KeepAlive(this);
			}
		}
		/// <summary>
		/// Remove from popup button with assigned ribbon command id.
		/// </summary>
		/// <param name="id">button Id.</param>
		public void RemoveRibbonButton(int id)
		{
			// Removes only the first entry with the ID; events stay off while it does.
			m_popupMenuButtons.DisableEvents = true;
			for (int i = 0; i < m_popupMenuButtons.Count; i++)
			{
				MiniToolbarButtonState buttonState = m_popupMenuButtons[i] as MiniToolbarButtonState;
				if (buttonState.ID != id)
				{
					continue;
				}
				m_popupMenuButtons.Remove(buttonState);
				GC.KeepAlive(this);
				break;
			}
			m_popupMenuButtons.DisableEvents = false;
			GC.KeepAlive(this);
		}
		#endregion

		#endregion

		#region ISupportInitialize Members

		public virtual void BeginInit()
		{
		}

		public virtual void EndInit()
		{
			// Subscribes to the manager's popup event only at run time and only when Ribbon is set
			// before EndInit.
			if (GlobalSettings.DesignMode)
				return;
			if (this.Ribbon != null)
			{
				//subscribe on event
				m_ribbon.ParentCommandBarManager.BeforeShowPopupMenu += new ShowPopupMenuHandler(OnBeforeShowPopupMenu);
			}
		}

		#endregion
	}
	#endregion
}
