using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FenvaVo.ControlBars.Design;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// A button that opens a popup menu of its PopupMenuButtons (a top level menu of a menu
	/// bar, a drop-down button of a toolbar, a submenu item); in a popup menu it draws itself
	/// as a menu item with image area, text, shortcut and submenu arrow.
	/// </summary>
	[Serializable]
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	[Designer(typeof(DORVANEXToolbarMenuButtonDesigner))]
	[DesignerSerializer(typeof(DORVANEXToolbarMenuButtonSerializer), typeof(CodeDomSerializer))]
	public class ToolbarMenuButton : ToolbarButton
	{
		protected ToolbarButtonCollection m_popupMenuButtons;
		private bool m_localMenuBar;

		public ToolbarMenuButton()
		{
			ObjectName.ToolbarMenuButtonName = typeof(ToolbarMenuButton).Name;
			m_popupMenuButtons = new ToolbarButtonCollection(null);
		}

		/// <summary>
		/// Creates a menu button with its text and command ID.
		/// </summary>
		public ToolbarMenuButton(string text, int id) : this()
		{
			Text = text;
			ID = id;
		}

		protected ToolbarMenuButton(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			ObjectName.ToolbarMenuButtonName = typeof(ToolbarMenuButton).Name;
			m_popupMenuButtons = new ToolbarButtonCollection(null);
			try
			{
				int count = info.GetInt32("PopupMenuButtonCount");
				for (int i = 0; i < count; i++)
				{
					ToolbarButton button = info.GetValue("PopupMenuButton" + i.ToString(), typeof(ToolbarButton)) as ToolbarButton;
					if (button != null)
					{
						m_popupMenuButtons.Add(button);
					}
				}
			}
			catch (SerializationException)
			{
				// Streams written without the menu items keep an empty menu.
			}
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("PopupMenuButtonCount", m_popupMenuButtons.Count);
			for (int i = 0; i < m_popupMenuButtons.Count; i++)
			{
				info.AddValue("PopupMenuButton" + i.ToString(), m_popupMenuButtons[i], typeof(ToolbarButton));
			}
		}

		/// <summary>
		/// Gets or sets whether the menu always opens below the button (also on a vertical bar or
		/// in a menu).
		/// </summary>
		[Category("FenvaVo")]
		[DefaultValue(false)]
		public bool MenuAlwaysBelow
		{
			get { return m_menuAlwaysBelow; }
			set { m_menuAlwaysBelow = value; }
		}

		private bool m_menuAlwaysBelow;

		/// <summary>
		/// Gets the items of the button's popup menu.
		/// </summary>
		[Category("FenvaVo")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor(typeof(FenvaVo.ControlBars.Design.DORVANEXToolbarMenuButtonCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public ToolbarButtonCollection PopupMenuButtons
		{
			get { return m_popupMenuButtons; }
		}

		public override bool CanShowPopupMenu
		{
			get { return m_popupMenuButtons.Count > 0; }
		}

		/// <summary>
		/// Gets whether the button shows its menu (items or a popup that fills itself).
		/// </summary>
		protected bool HasPopupMenu
		{
			get { return m_popupMenuButtons.Count > 0 || Popup || CanShowPopupMenu; }
		}

		#region Popup menu

		/// <summary>
		/// Creates the (empty) popup menu bar of the button.
		/// </summary>
		public virtual PopupMenuBar CreatePopupMenu()
		{
			return new PopupMenuBar(ParentCommandBar, this);
		}

		/// <summary>
		/// Puts the button's menu items into its popup menu bar.
		/// </summary>
		protected virtual void AddButtonsToPopupMenuBar()
		{
			PopupMenuBar popup = m_popupMenuBar;
			if (popup == null)
			{
				return;
			}
			for (int i = 0; i < m_popupMenuButtons.Count; i++)
			{
				popup.InsertButton(-1, m_popupMenuButtons[i]);
			}
		}

		/// <summary>
		/// Marks the open menu as this button's own, so it is forgotten when it closes.
		/// </summary>
		protected void SetLocalMenuBar(bool set)
		{
			m_localMenuBar = set;
			if (set && m_popupMenuBar != null)
			{
				m_popupMenuBar.Closed -= new EventHandler(OnPopupMenuBarClosed);
				m_popupMenuBar.Closed += new EventHandler(OnPopupMenuBarClosed);
			}
		}

		private void OnPopupMenuBarClosed(object sender, EventArgs e)
		{
			PopupMenuBar popup = sender as PopupMenuBar;
			if (popup != null)
			{
				popup.Closed -= new EventHandler(OnPopupMenuBarClosed);
				// The items go back to the button: they are not disposed with the menu.
				popup.ItemCollection.DisableEvents = true;
				popup.ItemCollection.DisposeElementsOnClear = false;
				popup.ItemCollection.Clear();
				popup.ItemCollection.DisableEvents = false;
				for (int i = 0; i < m_popupMenuButtons.Count; i++)
				{
					if (m_popupMenuButtons[i].ParentCommandBar == popup)
					{
						m_popupMenuButtons[i].ParentCommandBar = null;
					}
					m_popupMenuButtons[i].Highlighted = false;
					m_popupMenuButtons[i].Pressed = false;
				}
			}
			if (popup == m_popupMenuBar && m_localMenuBar)
			{
				m_popupMenuBar = null;
				m_localMenuBar = false;
			}
			Highlighted = false;
			Pressed = false;
			Redraw();
		}

		/// <summary>
		/// Opens the popup menu of the button beside it (below a horizontal bar, right of a menu
		/// item) and gives it the input. Returns the menu, or null when there is nothing to show
		/// or a BeforeShowPopupMenu handler cancelled it.
		/// </summary>
		public virtual PopupMenuBar ShowPopupMenu()
		{
			// Goes through the overload with a location, so a button that overrides it (the
			// ribbon's main button) decides for both.
			return ShowPopupMenu(s_besideButton);
		}

		/// <summary>
		/// Opens the popup menu with its top left corner at the screen point.
		/// </summary>
		public virtual PopupMenuBar ShowPopupMenu(Point location)
		{
			return ShowPopupMenuAt(location == s_besideButton ? null : (object)location);
		}

		// The location that stands for "beside the button" (the no-argument ShowPopupMenu).
		internal static readonly Point s_besideButton = new Point(int.MinValue, int.MinValue);

		private PopupMenuBar ShowPopupMenuAt(object location)
		{
			if (!HasPopupMenu || (m_popupMenuButtons.Count == 0 && !Popup && !CanShowPopupMenu))
			{
				return null;
			}
			PopupMenuBar old = m_popupMenuBar;
			if (old != null && !old.IsDisposed && old.Visible)
			{
				old.CloseChain(ParentCommandBar, false);
			}

			m_popupMenuBar = CreatePopupMenu();
			ToolbarButtonCollection popupButtons = (ToolbarButtonCollection)m_popupMenuBar.ItemCollection;
			popupButtons.DisableEvents = true;
			AddButtonsToPopupMenuBar();

			CommandBarManager manager = CmdBarManager;
			if (manager == null && ParentCommandBar != null)
			{
				manager = ParentCommandBar.ParentCommandBarManager;
			}
			ShowPopupMenuEventArgs showArgs = new ShowPopupMenuEventArgs(m_popupMenuBar, this);
			if (manager != null)
			{
				manager.OnBeforeShowPopupMenu(showArgs);
				if (showArgs.Cancel)
				{
					popupButtons.DisableEvents = false;
					ReleasePopupItems(m_popupMenuBar);
					m_popupMenuBar.Dispose();
					m_popupMenuBar = null;
					return null;
				}
			}
			popupButtons.DisableEvents = false;
			m_popupMenuBar.QuickCustomizeMode = QuickCustomizeMode;
			m_popupMenuBar.ShowAllCommands = !MenuBar.UseMRUCommands || (ParentCommandBar != null && ParentCommandBar.ShowAllCommands && ParentCommandBar is PopupMenuBar);
			m_popupMenuBar.ParentCommandBarManager = manager;
			m_popupMenuBar.AdjustLayout();

			Point screen = location != null ? (Point)location : CalcPopupMenuLocation(Rectangle.Empty);
			Control owner = ParentCommandBar == null ? null : (ParentCommandBar.IsComponentMode ? ParentCommandBar.VisibleContainer : ParentCommandBar);
			m_popupMenuBar.ShowAsPopup(screen, owner, manager);

			if (manager != null)
			{
				manager.OnAfterShowPopupMenu(showArgs);
			}
			SetLocalMenuBar(true);
			Redraw();
			return m_popupMenuBar;
		}

		private static void ReleasePopupItems(PopupMenuBar popup)
		{
			popup.ItemCollection.DisableEvents = true;
			popup.ItemCollection.DisposeElementsOnClear = false;
			popup.ItemCollection.Clear();
			popup.ItemCollection.DisableEvents = false;
		}

		/// <summary>
		/// Gets the screen point the popup menu opens at: below the button on a horizontal bar,
		/// right of it on a vertical bar or in a menu, moved to stay on the screen.
		/// </summary>
		protected virtual Point CalcPopupMenuLocation(Rectangle rectRelativeBounds)
		{
			CommandBar bar = ParentCommandBar;
			Rectangle bounds = Bounds;
			Size popupSize = m_popupMenuBar != null ? m_popupMenuBar.Size : Size.Empty;
			if (bar == null)
			{
				return Control.MousePosition;
			}
			Control container = bar.IsComponentMode ? bar.VisibleContainer : bar;
			if (container == null)
			{
				return Control.MousePosition;
			}
			Rectangle screen = container.RectangleToScreen(bounds);
			bool below = m_menuAlwaysBelow || (bar.IsHorizontal && !(bar is PopupMenuBar && !bar.IsRegularToolbarMode));
			Point location = below ? new Point(screen.Left, screen.Bottom) : new Point(screen.Right, screen.Top);
			Rectangle wanted = new Rectangle(location, popupSize);
			Rectangle work = Screen.FromPoint(location).WorkingArea;
			if (!below && wanted.Right > work.Right)
			{
				wanted.X = screen.Left - popupSize.Width;
			}
			if (below && wanted.Bottom > work.Bottom && screen.Top - popupSize.Height >= work.Top)
			{
				wanted.Y = screen.Top - popupSize.Height;
			}
			wanted = GlobalUtils.AdjustRectToWorkingArea(wanted);
			return wanted.Location;
		}

		#endregion

		#region Drawing

		public override void OnDraw(Graphics graphics, Rectangle rect)
		{
			if (!Visible)
			{
				return;
			}
			ToolBarButtonMode mode = ButtonMode;
			if (mode == ToolBarButtonMode.Menu && !IsSeparator)
			{
				DrawMenuItem(graphics, rect, DisplayImage);
				return;
			}
			base.OnDraw(graphics, rect);
			if (IsDrawArrow() && !IsSeparator && mode != ToolBarButtonMode.MenuBar)
			{
				Size arrow = InternalImages.GetSize(true);
				Rectangle arrowArea = IsHorizontal ?
					new Rectangle(rect.Right - GetExtraWidth(), rect.Top, GetExtraWidth(), rect.Height) :
					new Rectangle(rect.Left, rect.Bottom - GetExtraWidth(), rect.Width, GetExtraWidth());
				m_arrowRect = CanExecuteDefaultCommand ? arrowArea : Rectangle.Empty;
				Point pt = new Point(arrowArea.Left + (arrowArea.Width - arrow.Width) / 2, arrowArea.Top + (arrowArea.Height - arrow.Height) / 2);
				InternalImages.Draw(graphics, IMAGES_IDS.IdArrowDown, pt, GetDropDownArrowState(graphics, rect), true);
			}
		}

		/// <summary>
		/// The look's state for the drop-down arrow drawn on the button: from the button's text
		/// colour in its own state (highlighted, pressed, disabled).
		/// </summary>
		protected IMAGE_STATE GetDropDownArrowState(Graphics graphics, Rectangle rect)
		{
			DrawButtonDef def = new DrawButtonDef(graphics, rect, this);
			OnFillDrawButtonDef(def);
			def.Highlighted = Highlighted;
			def.Pressed = Pressed;
			return (IMAGE_STATE)VisualManager.GetInstance().GetCascadeMenuArrowState(VisualManager.GetInstance().GetToolbarButtonTextColor(def), Highlighted, Pressed, !Enabled);
		}

		/// <summary>
		/// Draws the button as a menu item: the highlight, the image (or the check mark) in the
		/// image area, the text, the shortcut and the submenu arrow.
		/// </summary>
		public virtual void DrawMenuItem(Graphics graphics, Rectangle rect, Image image)
		{
			VisualManager manager = VisualManager.GetInstance();
			DrawButtonDef def = new DrawButtonDef(graphics, rect, this);
			OnFillDrawButtonDef(def);
			def.Highlighted = Highlighted;
			def.Pressed = Pressed;
			def.IsDisabled = !Enabled;
			def.ButtonMode = ToolBarButtonMode.Menu;

			Size imageSize = GlobalVisualSettings.GetImageSize(Size.Empty, true, false);
			int imageArea = IgnoreImageArea ? 0 : Math.Max(imageSize.Width, image == null ? 0 : image.Width) + 2 * m_smallImageMargin + manager.GetMenuImageMargin();
			bool quick = InQuickCustomizeList;
			Rectangle rectCheck = new Rectangle(rect.Left, rect.Top, imageArea, rect.Height);
			Rectangle rectImage = new Rectangle(quick ? rectCheck.Right : rect.Left, rect.Top, imageArea, rect.Height);

			Color textColor = manager.GetMenuItemTextColor(def);
			if (Highlighted && !GlobalSettings.DesignMode || Highlighted && IsDesignMode())
			{
				manager.OnHighlightMenuItem(def, ref textColor);
			}
			if (!IgnoreImageArea)
			{
				DrawButtonDef imageDef = new DrawButtonDef(graphics, rectImage, this);
				OnFillDrawButtonDef(imageDef);
				imageDef.ButtonMode = ToolBarButtonMode.Menu;
				manager.OnFillMenuButtonImageArea(imageDef);
			}

			if (image != null && ShowImage && !IgnoreImageArea)
			{
				Size size = GlobalVisualSettings.Scale(image.Size);
				int x = rectImage.Left + (rectImage.Width - size.Width) / 2;
				int y = rectImage.Top + (rectImage.Height - size.Height) / 2;
				if (Checked && !quick)
				{
					DrawButtonDef checkDef = new DrawButtonDef(graphics, new Rectangle(x - 2, y - 2, size.Width + 4, size.Height + 4), this);
					checkDef.Checked = true;
					checkDef.ButtonParent = ParentCommandBar;
					checkDef.ButtonMode = ToolBarButtonMode.Menu;
					manager.OnFillButtonInterior(checkDef);
					manager.OnDrawButtonBorder(checkDef);
				}
				DrawButtonImage(graphics, x, y, image, false, false, !Enabled, false);
			}
			if (Checked && !IgnoreImageArea && (quick || image == null || !ShowImage))
			{
				Size check = InternalImages.GetSize(true);
				Rectangle checkRect = new Rectangle(rectCheck.Left + (rectCheck.Width - check.Width - 6) / 2, rectCheck.Top + (rectCheck.Height - check.Height - 6) / 2, check.Width + 6, check.Height + 6);
				DrawButtonDef checkDef = new DrawButtonDef(graphics, checkRect, this);
				checkDef.Checked = true;
				checkDef.ButtonParent = ParentCommandBar;
				checkDef.ButtonMode = ToolBarButtonMode.Menu;
				manager.OnFillButtonInterior(checkDef);
				manager.OnDrawButtonBorder(checkDef);
				checkDef.IsDisabled = !Enabled;
				manager.OnDrawMenuCheck(checkDef, new Point(checkRect.Left + 3, checkRect.Top + 3), IMAGES_IDS.MENUCHECK_R);
			}

			int textLeft = rectImage.Right + m_textMargin + (IgnoreImageArea ? m_textMargin : 0);
			Rectangle rectText = new Rectangle(textLeft, rect.Top, rect.Right - textLeft, rect.Height);
			Font font = manager.VisualData.FontRegular;
			TextFormatFlags flags = TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis;
			TextRenderer.DrawText(graphics, GetDisplayText(), font, rectText, textColor, flags | TextFormatFlags.Left);
			// Where the label ends: the editor of an edit box, spin or combo item starts past it.
			m_endLabelOffset = textLeft + TextRenderer.MeasureText(graphics, GetDisplayText(), font, rectText.Size, flags).Width;

			string shortcut = GetShortcutText();
			if (shortcut.Length > 0)
			{
				Rectangle rectShortcut = new Rectangle(rectText.Left, rect.Top, rectText.Width - InternalImages.GetSize(true).Width - 3 * m_textMargin, rect.Height);
				TextRenderer.DrawText(graphics, shortcut, font, rectShortcut, textColor, flags | TextFormatFlags.Right);
			}

			if (HasPopupMenu)
			{
				Size arrow = InternalImages.GetSize(true);
				Point pt = new Point(rect.Right - arrow.Width - 2 * m_textMargin, rect.Top + (rect.Height - arrow.Height) / 2);
				InternalImages.Draw(graphics, IMAGES_IDS.IdArrowRight, pt,
					(IMAGE_STATE)manager.GetCascadeMenuArrowState(textColor, Highlighted, Pressed, !Enabled), true);
			}
		}

		protected override bool IsDrawArrow()
		{
			ToolBarButtonMode mode = ButtonMode;
			return HasPopupMenu && mode != ToolBarButtonMode.MenuBar && mode != ToolBarButtonMode.Menu;
		}

		public override int GetExtraWidth()
		{
			if (IsDrawArrow())
			{
				return InternalImages.GetSize(true).Width + 2 * m_textMargin;
			}
			return base.GetExtraWidth();
		}

		#endregion

		#region Related forms and copies

		/// <summary>
		/// Shows the menu items related to the form (or its type) and hides the others; items
		/// without related forms stay shown.
		/// </summary>
		public void SetRelatedMenuButtons(Form form, Type formType)
		{
			for (int i = 0; i < m_popupMenuButtons.Count; i++)
			{
				ToolbarButton button = m_popupMenuButtons[i];
				button.Visible = !(button.RelatedForms != null && button.RelatedForms.Count > 0 &&
					!button.RelatedForms.Contains(form) && !button.RelatedForms.Contains(formType));
				ToolbarMenuButton menuButton = button as ToolbarMenuButton;
				if (menuButton != null)
				{
					menuButton.SetRelatedMenuButtons(form, formType);
				}
			}
		}

		/// <summary>
		/// Finds the button with the ID among the menu items and their submenus.
		/// </summary>
		public ToolbarButton FindButtonByID(int id, bool withExecuteHandler)
		{
			for (int i = 0; i < m_popupMenuButtons.Count; i++)
			{
				ToolbarButton found = m_popupMenuButtons[i].ButtonFromID(id, withExecuteHandler);
				if (found != null)
				{
					return found;
				}
				ToolbarMenuButton menuButton = m_popupMenuButtons[i] as ToolbarMenuButton;
				if (menuButton != null)
				{
					found = menuButton.FindButtonByID(id, withExecuteHandler);
					if (found != null)
					{
						return found;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Gives the manager to the items of the menu too, so their commands (shortcuts included)
		/// are known before the menu is first opened.
		/// </summary>
		protected override void OnCommandBarManagerChanged()
		{
			base.OnCommandBarManagerChanged();
			Toolbar.AttachManager(m_popupMenuButtons, CmdBarManager);
		}

		public override ToolbarButton ButtonFromID(int id, bool withExecuteHandler)
		{
			ToolbarButton found = base.ButtonFromID(id, withExecuteHandler);
			return found;
		}

		/// <summary>
		/// Copies the button and clones of its menu items.
		/// </summary>
		public override void CopyFrom(ToolbarButton srcButton)
		{
			base.CopyFrom(srcButton);
			ToolbarMenuButton source = srcButton as ToolbarMenuButton;
			if (source != null && source != this && source.m_popupMenuButtons != m_popupMenuButtons)
			{
				m_popupMenuButtons.DisableEvents = true;
				m_popupMenuButtons.DisposeElementsOnClear = false;
				m_popupMenuButtons.Clear();
				for (int i = 0; i < source.m_popupMenuButtons.Count; i++)
				{
					m_popupMenuButtons.Add(source.m_popupMenuButtons[i].Clone());
				}
				m_popupMenuButtons.DisableEvents = false;
			}
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				PopupMenuBar popup = m_popupMenuBar;
				if (popup != null && !popup.IsDisposed && m_localMenuBar)
				{
					popup.Closed -= new EventHandler(OnPopupMenuBarClosed);
				}
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// The chevron at the end of a toolbar: opens a menu of the buttons that do not fit on the
	/// toolbar and the quick customize list of all its buttons, where a button is shown or
	/// hidden by clicking it.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class CustomizeButton : QuickCustomizeButton
	{
		/// <summary>
		/// The command ID of the quick customize item that shows all buttons again.
		/// </summary>
		public const int ResetToolbarID = 57345;

		private ArrayList m_hiddenButtons = new ArrayList();

		public CustomizeButton()
		{
			ObjectName.CustomizeButtonName = typeof(CustomizeButton).Name;
			Popup = true;
			ShowAlways = true;
		}

		/// <summary>
		/// Gets or sets whether the chevron is shown also when all buttons fit.
		/// </summary>
		public bool ShowAlways { get; set; }

		/// <summary>
		/// Gets or sets the buttons of the toolbar that did not fit.
		/// </summary>
		public ArrayList HiddenButtons
		{
			get { return m_hiddenButtons; }
			set { m_hiddenButtons = value == null ? new ArrayList() : value; }
		}

		public override bool CanShowPopupMenu
		{
			get { return true; }
		}

		/// <summary>
		/// The chevron has no command of its own: a click anywhere on it opens its menu.
		/// </summary>
		public override bool CanExecuteDefaultCommand
		{
			get { return false; }
		}

		public override bool CanGetFocus()
		{
			return true;
		}

		public override Size OnCalculateSize(Size sizeDefault)
		{
			Size arrow = InternalImages.GetSize(true);
			return new Size(arrow.Width + 2 * m_textMargin + 2, Math.Max(sizeDefault.Height, arrow.Height + 2 * m_textMargin));
		}

		protected override bool IsDrawArrow()
		{
			return false;
		}

		public override void OnDraw(Graphics graphics, Rectangle rect)
		{
			if (!Visible || Hidden)
			{
				return;
			}
			DrawButtonDef def = new DrawButtonDef(graphics, rect, this);
			OnFillDrawButtonDef(def);
			def.Highlighted = Highlighted;
			def.Pressed = Pressed || IsDroppedDown();
			VisualManager.GetInstance().OnFillButtonInterior(def);
			if (Highlighted || IsDroppedDown())
			{
				VisualManager.GetInstance().OnDrawButtonBorder(def);
			}
			Size arrow = InternalImages.GetSize(true);
			Point pt = IsHorizontal ?
				new Point(rect.Left + (rect.Width - arrow.Width) / 2, rect.Bottom - arrow.Height - 3) :
				new Point(rect.Right - arrow.Width - 3, rect.Top + (rect.Height - arrow.Height) / 2);
			IMAGE_STATE state = (IMAGE_STATE)VisualManager.GetInstance().GetCascadeMenuArrowState(VisualManager.GetInstance().GetToolbarButtonTextColor(def), Highlighted, def.Pressed, false);
			InternalImages.Draw(graphics, IsHorizontal ? IMAGES_IDS.IdArrowDown : IMAGES_IDS.IdArrowRight, pt, state, true);
			if (m_hiddenButtons.Count > 0)
			{
				Point more = IsHorizontal ? new Point(pt.X, rect.Top + 3) : new Point(rect.Left + 3, pt.Y);
				InternalImages.Draw(graphics, IMAGES_IDS.IMAGE_DOUBLEARROW, more, state, true);
			}
		}

		/// <summary>
		/// Fills the popup with the hidden buttons, then the quick customize submenu.
		/// </summary>
		public override PopupMenuBar CreatePopupMenu()
		{
			PopupMenuButtons.DisableEvents = true;
			PopupMenuButtons.DisposeElementsOnClear = true;
			ArrayList old = new ArrayList(PopupMenuButtons);
			PopupMenuButtons.DisposeElementsOnClear = false;
			PopupMenuButtons.Clear();
			for (int i = 0; i < old.Count; i++)
			{
				((ToolbarButton)old[i]).Dispose();
			}

			for (int i = 0; i < m_hiddenButtons.Count; i++)
			{
				ToolbarButton hidden = (ToolbarButton)m_hiddenButtons[i];
				ToolbarMenuButton item = new HiddenButtonProxy(hidden);
				PopupMenuButtons.Add(item);
			}

			Toolbar toolbar = QuickCustomizeToolbar;
			if (toolbar != null && toolbar.ParentCommandBarManager != null && toolbar.ParentCommandBarManager.AllowCustomize)
			{
				if (PopupMenuButtons.Count > 0)
				{
					ToolbarMenuButton separator = new ToolbarMenuButton();
					separator.HashedCommand = false;
					separator.IsSeparator = true;
					PopupMenuButtons.Add(separator);
				}
				QuickCustomizeButton quick = new QuickCustomizeButton();
				quick.HashedCommand = false;
				quick.Text = "Add or Remove Buttons";
				quick.QuickCustomizeMode = true;
				quick.QuickCustomizeToolbar = toolbar;
				for (int i = 0; i < toolbar.ItemCollection.Count; i++)
				{
					ToolbarButton button = (ToolbarButton)toolbar.ItemCollection[i];
					if (button == this || button.IsSeparator || !button.CanAddToCustomizeList)
					{
						continue;
					}
					ToolbarMenuButton entry = new ToolbarMenuButton();
					entry.HashedCommand = false;
					entry.ID = button.ID == 0 ? -2 : button.ID;
					entry.Text = button.Text;
					entry.CustomImage = button.DisplayImage;
					entry.Checked = button.Visible;
					entry.UserData = button;
					entry.ClosePopupMenuOnClick = false;
					quick.PopupMenuButtons.Add(entry);
				}
				ToolbarMenuButton reset = new ToolbarMenuButton();
				reset.HashedCommand = false;
				reset.IsSeparator = true;
				quick.PopupMenuButtons.Add(reset);
				ToolbarMenuButton resetItem = new ToolbarMenuButton();
				resetItem.HashedCommand = false;
				resetItem.ID = ResetToolbarID;
				resetItem.Text = "Reset Toolbar";
				quick.PopupMenuButtons.Add(resetItem);
				PopupMenuButtons.Add(quick);
			}
			PopupMenuButtons.DisableEvents = false;
			return base.CreatePopupMenu();
		}

		public override PopupMenuBar ShowPopupMenu()
		{
			PopupMenuBar popup = base.ShowPopupMenu();
			Toolbar.m_lastCustPopupMenu = popup;
			return popup;
		}
	}

	/// <summary>
	/// A menu item that stands for a toolbar button hidden behind the chevron: it shows the
	/// button's text and image and runs the button when clicked.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	internal class HiddenButtonProxy : ToolbarMenuButton
	{
		private readonly ToolbarButton m_button;

		public HiddenButtonProxy()
		{
		}

		public HiddenButtonProxy(ToolbarButton button)
		{
			m_button = button;
			HashedCommand = false;
			ID = button.ID;
			Text = button.Text;
			ToolTipText = button.ToolTipText;
			Enabled = button.Enabled;
			Checked = button.Checked;
			if (button.DisplayImage != null)
			{
				CustomImage = button.DisplayImage;
			}
			ToolbarMenuButton menuButton = button as ToolbarMenuButton;
			if (menuButton != null)
			{
				for (int i = 0; i < menuButton.PopupMenuButtons.Count; i++)
				{
					PopupMenuButtons.Add(menuButton.PopupMenuButtons[i]);
				}
			}
			CanExecuteDefaultCommand = true;
			ExecuteCommand += new ExecuteCommandEventHandler(OnProxyExecuteCommand);
		}

		private void OnProxyExecuteCommand(object sender, ExecuteCommandEventArgs e)
		{
			if (m_button == null)
			{
				return;
			}
			if (m_button is ToolbarCheckBoxButton)
			{
				m_button.Checked = !m_button.Checked;
			}
			m_button.Fire_ExecuteCommand(e);
		}

		/// <summary>
		/// Gets the toolbar button the item stands for.
		/// </summary>
		public ToolbarButton Button
		{
			get { return m_button; }
		}

		public override object Clone()
		{
			return new HiddenButtonProxy(m_button);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The items of the hidden menu button belong to it, not to this stand-in.
				PopupMenuButtons.DisableEvents = true;
				PopupMenuButtons.DisposeElementsOnClear = false;
				PopupMenuButtons.Clear();
			}
			base.Dispose(disposing);
		}
	}
}
