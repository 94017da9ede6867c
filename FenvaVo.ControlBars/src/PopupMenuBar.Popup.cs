using System;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Shared;

namespace FenvaVo.ControlBars
{
	public partial class PopupMenuBar
	{
		/// <summary>
		/// Creates an empty popup menu; its timers show all items after a rest on the double
		/// arrow and scroll a menu taller than the screen.
		/// </summary>
		public PopupMenuBar()
		{
			m_timerShowAll = new Timer();
			m_timerScrollDown = new Timer();
			m_timerScrollUp = new Timer();
			m_showAllButton = new ShowAllButton();
			HasCustomizeButton = false;
			Visible = false;
			Init();
		}

		/// <summary>
		/// Creates the menu of a menu button that stands on topLevelCommandBar.
		/// </summary>
		public PopupMenuBar(CommandBar topLevelCommandBar, ToolbarMenuButton parentMenuButton) : this()
		{
			TopLevelBar = topLevelCommandBar;
			ParentMenuButton = parentMenuButton;
			if (parentMenuButton != null)
			{
				VisualStyle = parentMenuButton.VisualStyle;
			}
			if (topLevelCommandBar != null)
			{
				SmartMode = topLevelCommandBar.SmartMode && topLevelCommandBar is PopupMenuBar;
			}
		}

		/// <summary>
		/// Shows the menu (already filled and laid out) in a new popup window at a screen point,
		/// kept on the screen, without closing the open menus: this is how a submenu or a
		/// button's menu opens. The menu takes the input.
		/// </summary>
		public void ShowAsPopup(Point location, Control owner, CommandBarManager manager)
		{
			UpdateButtonParent();
			if (manager != null && ParentCommandBarManager != manager)
			{
				ParentCommandBarManager = manager;
			}
			AdjustLayout();

			PopupMenu frame = new PopupMenu();
			frame.Size = Size;
			frame.Visible = false;
			frame.CreateControl();
			if (!frame.IsHandleCreated)
			{
				// A window without a parent gets no handle from CreateControl on every platform
				// (Mono); asking for the handle creates it.
				IntPtr handle = frame.Handle;
			}
			Parent = frame;
			Location = Point.Empty;
			IgnoreCustomizeMode = true;

			Rectangle rect = GlobalUtils.AdjustRectToWorkingArea(new Rectangle(location, Size));
			frame.Location = rect.Location;
			frame.InitShadow();
			Visible = true;
			frame.Visible = true;
			// Its handle came before it was shown: only now is it created, with the controls on the menu.
			frame.CreateControl();
			TakeInput();
			Refresh();
		}
	}
}
