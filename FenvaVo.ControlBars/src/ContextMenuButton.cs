using System.ComponentModel;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// A toolbar menu button meant to be used as a popup menu.
	/// </summary>
	public class ContextMenuButton : ToolbarMenuButton
	{
		private CommandBarManager m_manager;
		private bool              m_menuMode = false;
		private bool              m_miniToolbarConnected = false;

		/// <summary>
		/// Default constructor. Creates a new instance of this class.
		/// </summary>
		public ContextMenuButton(): base()
		{}

		/// <summary>
		/// Gets or sets the manager which allow the button to retrieve
		/// help information, ID string information and to send the
		/// command notifications.
		/// </summary>
		public CommandBarManager CommandBarManager
		{
			get
			{   
				return m_manager;
			}
			set
			{    
				m_manager = value;
			}
		}

		/// <summary>
		/// Indicates if Mini-Toolbar is connected with the popup menu. For internal use.
		/// </summary>
		/// <remarks>
		/// WARNING - The internal use implies that you should not be using this member in your
		/// derived code.
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsMiniToolbarConnected
		{
			get
			{
				return m_miniToolbarConnected;
			}
			set
			{
				m_miniToolbarConnected = value;
			}
		}

		/// <summary>
		/// A function designed to be overridden. For internal use.
		/// </summary>
		/// <remarks>
		/// WARNING - You should not be using this member in your
		/// derived code.
		/// </remarks>
		/// <returns>True if it is possible to show a popup menu in design-time, false otherwise</returns>
		protected virtual bool ToolbarPopupInDesignMode()
		{
			return true;
		}

		/// <summary>
		/// Displays the popup menu at the specified location.
		/// </summary>
		/// <param name="location">X and Y coordinate of the popup menu in parent coordinates</param>
		/// <remarks>
		/// WARNING - The internal use implies that you should not be using this member in your
		/// derived code.
		/// </remarks>
		/// <returns><see cref="PopupMenuBar"/></returns>
		public override PopupMenuBar ShowPopupMenu(System.Drawing.Point location)
		{   
			Location = location;
			return ShowPopupMenu();
		}

		/// <summary>
		/// Displays the popup menu at the calculated position.
		/// </summary>
		/// <remarks>
		/// WARNING - The internal use implies that you should not be using this member in your
		/// derived code.
		/// </remarks>
		/// <returns>PopupMenuBar</returns>
		public override PopupMenuBar ShowPopupMenu()
		{   
			// In design mode the menu is shown through the base class at its own computed
			// location, skipping the manager events, the Ribbon check and the screen clamping
			// below.
			if (DesignMode && ToolbarPopupInDesignMode())
			{
				System.Drawing.Point designPopupLocation = base.CalcPopupMenuLocation(System.Drawing.Rectangle.Empty);
				return base.ShowPopupMenu(designPopupLocation);
			}

			// Nothing to show: no buttons and the button is not a popup, so callers must handle a
			// null result.
			if (PopupMenuButtons.Count == 0 && !Popup)
			{
				return null;
			}

			// Only one popup per button may be open, so any previous chain is closed before a new
			// bar replaces it.
			PopupMenuBar oldPopup = m_popupMenuBar;
			if (oldPopup != null)
			{
				oldPopup.CloseChain(null, false);
			}

			m_popupMenuBar = CreatePopupMenu();
			m_popupMenuBar.IsMiniToolbarConnectedMenu = IsMiniToolbarConnected;
			System.Windows.Forms.Form form = CommandBarManager != null ? CommandBarManager.ParentForm : null;
			if (form != null)
			{
				for (int i = 0; i < form.Controls.Count; i++)
				{
					// SmartMode is set if any top-level control on the manager's form is a Ribbon;
					// the loop stops at the first match.
					if (Shared.GlobalUtils.IsInstanceOfType(form.Controls[i], Shared.ObjectName.RibbonControlName, false))
					{
						m_popupMenuBar.SmartMode = true;
						break;
					}
				}
			}

			ToolbarButtonCollection popupButtons = (ToolbarButtonCollection)m_popupMenuBar.ItemCollection;
			// Events stay off while buttons are added so the collection does not react to each
			// insert; they are turned back on only if the show is not cancelled.
			popupButtons.DisableEvents = true;

			AddButtonsToPopupMenuBar();

			ShowPopupMenuEventArgs showArgs = new ShowPopupMenuEventArgs(m_popupMenuBar, this);

			if (CommandBarManager != null)
			{   
				CommandBarManager.OnBeforeShowPopupMenu(showArgs);
				// A handler cancelled the show: the new bar is disposed and null is returned,
				// leaving m_popupMenuBar pointing at the disposed bar.
				if (showArgs.Cancel)
				{
					if (m_popupMenuBar != null)
					{
						m_popupMenuBar.Dispose();
					}

					System.GC.KeepAlive(this);
					return null;
				}
			}

			popupButtons.DisableEvents = false;
			m_popupMenuBar.QuickCustomizeMode = QuickCustomizeMode;
			m_popupMenuBar.ShowAllCommands = true;
			m_popupMenuBar.AdjustLayout();

			PopupMenu popupMenu = new PopupMenu();
			// The host window is parented to the desktop so the menu is not clipped by the form
			// and can extend past it.
			System.Windows.Forms.Control deskTop = System.Windows.Forms.Control.FromHandle(Shared.Win32.Win32API.GetDesktopWindow());
			popupMenu.Parent = deskTop;
			popupMenu.Size = m_popupMenuBar.Size;
			popupMenu.Visible = false;
			// The handle must exist before the bar is parented to it and before ShowWindow is
			// called on popupMenu.Handle.
			popupMenu.CreateControl();
			m_popupMenuBar.ParentCommandBarManager = CommandBarManager;
			m_popupMenuBar.Parent = popupMenu;
			System.Drawing.Point workPoint = new System.Drawing.Point(0, 0);
			// The bar fills the host window from its top-left corner; the host, not the bar,
			// carries the screen position.
			m_popupMenuBar.Location = workPoint;
			m_popupMenuBar.IgnoreCustomizeMode = true;

			// Called after AdjustLayout so the bar's final size is used when clamping to the
			// working area.
			System.Drawing.Point popupLocation = CalcPopupMenuLocation(System.Drawing.Rectangle.Empty);
			popupMenu.Location = popupLocation;

			popupMenu.InitShadow();
			m_popupMenuBar.Visible = true;

			// Shows the window without activating it, so the form that owns the focus keeps it
			// while the menu takes input.
			Module.ShowWindow(popupMenu.Handle, 8); //SW_SHOWNA
			popupMenu.Visible = true;
			m_popupMenuBar.TakeInput();

			if (CommandBarManager != null)
			{   
				CommandBarManager.OnAfterShowPopupMenu(showArgs);
			}

			Redraw();
			SetLocalMenuBar(true);
			return m_popupMenuBar;
		}

		/// <summary>
		/// Checks size and location of the popup and passes it through the check of screen boundaries triggering, if neccesary, reposition of the popup within such.
		/// </summary>
		/// <param name="rectRelativeBounds">Rectangle structure containing offsets for bounding rectangle calculations.</param>
		/// <remarks>
		/// WARNING - The internal use implies that you should not be using this member in your
		/// derived code.
		/// </remarks>
		/// <returns>Point object that contains calculated x- and y-coordinates of the replositioned popup.</returns>
		
		protected override System.Drawing.Point CalcPopupMenuLocation(System.Drawing.Rectangle rectRelativeBounds)
		{
			// With no bar yet there is no size to clamp against, so the stored Location is
			// returned unchanged.
			PopupMenuBar popup = m_popupMenuBar;
			if (popup == null)
			{
				System.GC.KeepAlive(this);
				return new System.Drawing.Point(Location.X, Location.Y);
			}

			System.Drawing.Size popupSize = popup.Bounds.Size;
			
			// Example: a 200x300 popup at (1800, 900) on a 1920x1040 working area is moved back so
			// its edges fit inside.
			System.Drawing.Rectangle rectToAdjust = new System.Drawing.Rectangle(Location, popupSize);
			
			System.Drawing.Rectangle adjustedRect = Shared.GlobalUtils.AdjustRectToWorkingArea(rectToAdjust);
			
			// Location is overwritten with the clamped point, so later calls start from the
			// adjusted position.
			Location = adjustedRect.Location;
			System.Drawing.Point wp = new System.Drawing.Point(Location.X, Location.Y);
			System.GC.KeepAlive(this);
			return wp;
		}
	}
}
