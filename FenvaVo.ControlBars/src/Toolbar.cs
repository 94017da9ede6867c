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
	/// A command bar of buttons: lays its ToolbarButtons out in a row (a column when docked at
	/// a side, several rows when a floating bar is made narrow), hides what does not fit behind
	/// the chevron (CustomizeButton), highlights and presses buttons under the mouse, opens the
	/// popup menus of menu buttons, runs clicked buttons through the CommandBarManager and is
	/// driven by the keyboard in menu mode (arrows, Enter, Escape, mnemonics).
	/// </summary>
	[Serializable]
	[ToolboxItem(false)]
	[DesignerSerializer(typeof(DORVANEXToolBarSerializer), typeof(CodeDomSerializer))]
	[Designer(typeof(FenvaVo.ControlBars.Design.DORVANEXToolBarDesigner))]
	public class Toolbar : CommandBar, IMessageFilter
	{
		#region Static state

		private static PopupMenuBar s_currentPopupMenu;

		/// <summary>
		/// The popup menu that was opened last and is still open.
		/// </summary>
		public static PopupMenuBar m_currentOpenedPopupMenu;

		/// <summary>
		/// The mini toolbar that is shown, if any.
		/// </summary>
		public static PopupMenuBar m_currentMiniToolbar;

		/// <summary>
		/// The popup menu opened last by a customize button.
		/// </summary>
		public static PopupMenuBar m_lastCustPopupMenu;

		public static bool IsMiniToolbarActive;

		/// <summary>
		/// Set when a menu was closed by pressing Alt, so releasing Alt does not select the menu.
		/// </summary>
		public static bool m_MenuClosedByAlt;

		/// <summary>
		/// While set, popup menus ignore keys; only shortcuts are processed.
		/// </summary>
		public static bool m_ProcessShortcutsOnly;

		/// <summary>
		/// Gets or sets whether disabled images are drawn as greyscale copies when the visual
		/// manager asks for it.
		/// </summary>
		public static bool UseAutoGrayedImages = true;

		private static bool s_altCustomization;

		/// <summary>
		/// Gets or sets the popup menu that has the input (the innermost open one).
		/// </summary>
		public static PopupMenuBar CurrentPopupMenu
		{
			get
			{
				if (s_currentPopupMenu != null && s_currentPopupMenu.IsDisposed)
				{
					s_currentPopupMenu = null;
				}
				return s_currentPopupMenu;
			}
			set
			{
				s_currentPopupMenu = value;
				if (value != null)
				{
					m_currentOpenedPopupMenu = value;
				}
				else if (m_currentOpenedPopupMenu != null && (m_currentOpenedPopupMenu.IsDisposed || !m_currentOpenedPopupMenu.Visible))
				{
					m_currentOpenedPopupMenu = null;
				}
			}
		}

		/// <summary>
		/// Gets whether buttons are being moved by dragging them with Alt held (outside customize
		/// mode).
		/// </summary>
		public static bool IsAltCustomization()
		{
			return s_altCustomization;
		}

		#endregion

		#region Fields

		protected ToolbarButtonCollection m_buttons;
		protected ToolbarButton m_highlightedButton;
		protected ToolbarButton m_capturedButton;
		protected bool m_capturedHere;
		protected PopupMenuBar m_currentPopupMenuBar;
		protected bool m_processKeyDownWhenMousePressed;
		protected bool m_processMnemonic;
		protected bool m_subMenusWithDelay = true;
		protected bool m_bMenuMode;
		protected bool m_startTrackFromRegularButton;
		protected bool m_startTrackFromCustomizeButton;
		protected bool m_resizeInitiated;
		protected License m_license;

		private ToolbarMenuButton m_parentMenuButton;
		private bool m_isMiniToolbarConnectedMenu;
		private bool m_haltProcessingMouseMove;
		private bool m_closedByEscape;
		private bool m_wrap;
		private bool m_hasCustomizeButton = true;
		private bool m_removeHighlightingOverEmbeddedControl;
		private CustomizeButton m_customizeButton;
		private Timer m_subMenuTimer;
		private ToolbarButton m_subMenuButton;
		private bool m_mousePressed;
		private bool m_inLayout;
		private ToolbarButton m_dragButton;
		private ArrayList m_defaultVisibility;

		/// <summary>
		/// The buttons (and their visibility) the toolbar had when it was first laid out.
		/// </summary>
		protected ToolbarButtonCollection m_originalState;
		private ArrayList m_originalVisibility;

		/// <summary>
		/// The button a dragged button was last over (cleared when it is dropped).
		/// </summary>
		public static ToolbarButton m_lastButtonDragOver;

		/// <summary>
		/// Delay before the submenu of a highlighted menu item opens.
		/// </summary>
		public static int SubMenuDelay = 300;

		#endregion

		#region Construction

		public Toolbar()
		{
			InitToolbar();
		}

		protected Toolbar(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			InitToolbar();
		}

		private void InitToolbar()
		{
			ObjectName.ToolBarName = typeof(Toolbar).Name;
			m_buttons = new ToolbarButtonCollection(this);
			// The panel's own collection is the same one, so CommandBar's InsertButton and
			// RemoveButton (which use the panel's) work on the toolbar's buttons.
			base.ItemCollection = m_buttons;
			m_buttons.CollectionChanged += new CollectionChangedHandler(OnButtonsChanged);
			m_buttons.ItemPropertyChanged += new PropertyChangedHandler(OnButtonsPropertyChanged);
			DisableMouseProcessing = true;
			m_subMenuTimer = new Timer();
			m_subMenuTimer.Interval = SubMenuDelay;
			m_subMenuTimer.Tick += new EventHandler(OnSubMenuTimerTick);
			if (ID <= 0)
			{
				PreferredObjectSize = DefaultButtonSize;
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the buttons of the toolbar.
		/// </summary>
		[Category("FenvaVo")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor(typeof(FenvaVo.ControlBars.Design.DORVANEXToolbarButtonCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public override CollectionWithEvents ItemCollection
		{
			get { return m_buttons; }
		}

		/// <summary>
		/// Gets the buttons of the toolbar as their own collection type.
		/// </summary>
		[Browsable(false)]
		public ToolbarButtonCollection Buttons
		{
			get { return m_buttons; }
		}

		/// <summary>
		/// Gets or sets whether the toolbar ends with the chevron that lists the buttons that do
		/// not fit and lets the user show or hide buttons.
		/// </summary>
		[Category("FenvaVo")]
		[DefaultValue(true)]
		public override bool HasCustomizeButton
		{
			get { return m_hasCustomizeButton; }
			set
			{
				if (m_hasCustomizeButton != value)
				{
					m_hasCustomizeButton = value;
					UpdateCustomizeButton();
					AdjustLayout();
				}
			}
		}

		/// <summary>
		/// Gets the chevron button of the toolbar, or null.
		/// </summary>
		[Browsable(false)]
		public CustomizeButton CustomizeButton
		{
			get { return m_customizeButton; }
		}

		/// <summary>
		/// Gets or sets whether buttons wrap into more rows when the toolbar is narrower than a
		/// row of them (floating and stand alone toolbars).
		/// </summary>
		[Category("FenvaVo")]
		[DefaultValue(false)]
		public bool Wrap
		{
			get { return m_wrap; }
			set
			{
				m_wrap = value;
				AdjustLayout();
			}
		}

		/// <summary>
		/// Gets or sets the menu button whose popup menu this bar is.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ToolbarMenuButton ParentMenuButton
		{
			get { return m_parentMenuButton; }
			set { m_parentMenuButton = value; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsMiniToolbarConnectedMenu
		{
			get { return m_isMiniToolbarConnectedMenu; }
			set { m_isMiniToolbarConnectedMenu = value; }
		}

		/// <summary>
		/// Gets or sets whether mouse moves leave the highlight alone (while an embedded editor
		/// has the input).
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HaltProcessingMouseMove
		{
			get { return m_haltProcessingMouseMove; }
			set { m_haltProcessingMouseMove = value; }
		}

		/// <summary>
		/// Gets or sets whether the popup menu of the bar was closed by Escape (the bar then keeps
		/// the keyboard input).
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ClosedByEscape
		{
			get { return m_closedByEscape; }
			set { m_closedByEscape = value; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool RemoveHighlightingOverEmbeddedControl
		{
			get { return m_removeHighlightingOverEmbeddedControl; }
			set { m_removeHighlightingOverEmbeddedControl = value; }
		}

		/// <summary>
		/// Gets the highlighted button.
		/// </summary>
		[Browsable(false)]
		public ToolbarButton HighlightedButton
		{
			get { return m_highlightedButton; }
		}

		/// <summary>
		/// Gets the popup menu opened from a button of this bar, or null.
		/// </summary>
		[Browsable(false)]
		public PopupMenuBar OpenedPopupMenu
		{
			get { return IsPopupMenuOpened() ? m_currentPopupMenuBar : null; }
		}

		/// <summary>
		/// Gets the size a button is offered by the layout.
		/// </summary>
		protected Size DefaultButtonSize
		{
			get
			{
				CommandObjectParams parameters = new CommandObjectParams(IgnoreLargeIconsMode, VisualManager.GetInstance().VisualData.GetTextHeight());
				parameters.SmartMode = SmartMode;
				return GlobalVisualSettings.GetButtonSize(parameters);
			}
		}

		public override bool IsHorizontal
		{
			get
			{
				if (IsStandAloneMode)
				{
					return Dock != DockStyle.Left && Dock != DockStyle.Right;
				}
				return base.IsHorizontal;
			}
		}

		#endregion

		#region Buttons

		/// <summary>
		/// Removes and disposes the button with the ID.
		/// </summary>
		public void RemoveButtonByID(int id)
		{
			ToolbarButton button = ButtonFromID(id, false, false);
			if (button != null)
			{
				RemoveButton(button);
				button.Dispose();
			}
		}

		public override ToolbarButton ButtonFromID(int id, bool originalState, bool withExecuteHandler)
		{
			return ButtonFromID(id, originalState, withExecuteHandler, false);
		}

		/// <summary>
		/// Gets the button with the ID; with recursive set, the items of the buttons' menus are
		/// searched too.
		/// </summary>
		public override ToolbarButton ButtonFromID(int id, bool originalState, bool withExecuteHandler, bool recursive)
		{
			for (int i = 0; i < m_buttons.Count; i++)
			{
				ToolbarButton button = m_buttons[i];
				ToolbarButton found = button.ButtonFromID(id, withExecuteHandler);
				if (found != null)
				{
					return found;
				}
				ToolbarMenuButton menuButton = button as ToolbarMenuButton;
				if (recursive && menuButton != null)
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
		/// Gets the buttons the toolbar had when it was first laid out (what Reset goes back to).
		/// </summary>
		public ToolbarButtonCollection GetOriginalState()
		{
			// A toolbar that builds its first buttons itself (the quick access toolbar) fills the
			// collection, and Reset then shows them.
			if (m_originalState == null)
			{
				m_originalState = new ToolbarButtonCollection(null);
			}
			return m_originalState;
		}

		/// <summary>
		/// Gets how many visible buttons do not fit on the toolbar (they are under its chevron).
		/// </summary>
		public int GetHiddenButtonCount()
		{
			int count = 0;
			for (int i = 0; i < m_buttons.Count; i++)
			{
				ToolbarButton button = m_buttons[i];
				if (button != m_customizeButton && button.Visible && button.Hidden && !button.IsSeparator)
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Gets where a button dragged over the toolbar would be put (the index in the buttons)
		/// and how: before the button under the mouse, after it (its far half), on the dragged
		/// button itself, or at the end.
		/// </summary>
		public virtual int GetDropIndex(DragEventArgs e, ref DropState state)
		{
			Point pt = PointToClient(new Point(e.X, e.Y));
			ToolbarButton over = ClientRectangle.Contains(pt) ? ButtonFromPoint(pt) : null;
			m_lastButtonDragOver = over;
			int end = m_customizeButton != null && m_buttons.IndexOf(m_customizeButton) >= 0
				? m_buttons.IndexOf(m_customizeButton) : m_buttons.Count;
			if (over == null || over == m_customizeButton)
			{
				state = DropState.Default;
				return end;
			}
			ToolbarButton dragged = e.Data == null ? null : e.Data.GetData(typeof(ToolbarButton)) as ToolbarButton;
			int index = m_buttons.IndexOf(over);
			if (over == dragged)
			{
				state = DropState.DropOnSameButton;
				return index;
			}
			Rectangle bounds = over.Bounds;
			bool farHalf = IsHorizontal ? pt.X > bounds.Left + bounds.Width / 2 : pt.Y > bounds.Top + bounds.Height / 2;
			if (farHalf)
			{
				state = DropState.DropAfterTarget;
				return index + 1;
			}
			state = index == 0 ? DropState.DropAtStart : DropState.Default;
			return index;
		}

		/// <summary>
		/// Shows the buttons the toolbar had when it was first laid out, as they were then:
		/// buttons added since are taken off, removed ones are put back.
		/// </summary>
		public virtual void Reset()
		{
			if (m_originalState != null)
			{
				bool inLayout = m_inLayout;
				m_inLayout = true;
				try
				{
					for (int i = m_buttons.Count - 1; i >= 0; i--)
					{
						ToolbarButton button = m_buttons[i];
						if (button != m_customizeButton && !m_originalState.Contains(button))
						{
							RemoveButton(button);
						}
					}
					for (int i = 0; i < m_originalState.Count; i++)
					{
						ToolbarButton button = m_originalState[i];
						int index = m_buttons.IndexOf(button);
						if (index != i)
						{
							if (index >= 0)
							{
								m_buttons.Remove(button);
							}
							m_buttons.Insert(Math.Min(i, m_buttons.Count), button);
						}
					}
				}
				finally
				{
					m_inLayout = inLayout;
				}
				m_defaultVisibility = m_originalVisibility == null ? null : new ArrayList(m_originalVisibility);
				if (m_defaultVisibility == null)
				{
					// The visibility the original buttons were given.
					m_defaultVisibility = new ArrayList();
					for (int i = 0; i < m_originalState.Count; i++)
					{
						m_defaultVisibility.Add(m_originalState[i].Visible);
					}
				}
			}
			for (int i = 0; i < m_buttons.Count; i++)
			{
				ToolbarButton button = m_buttons[i];
				bool visible = m_defaultVisibility == null || i >= m_defaultVisibility.Count || (bool)m_defaultVisibility[i];
				button.Visible = visible;
			}
			UpdateToolbarSize();
		}

		/// <summary>
		/// Gives the buttons put on the bar before it had a manager the bar's manager (this
		/// registers their commands).
		/// </summary>
		protected override void OnCommandBarManagerChanged(EventArgs e)
		{
			base.OnCommandBarManagerChanged(e);
			AttachManager(ItemCollection, ParentCommandBarManager);
		}

		/// <summary>
		/// Sets the manager of the buttons (and of the items of their menus) that have none.
		/// </summary>
		internal static void AttachManager(System.Collections.IList buttons, CommandBarManager manager)
		{
			if (manager == null || buttons == null)
			{
				return;
			}
			for (int i = 0; i < buttons.Count; i++)
			{
				ToolbarButton button = buttons[i] as ToolbarButton;
				if (button != null && button.CmdBarManager == null)
				{
					// The menu button's setter passes the manager on to its own items.
					button.CmdBarManager = manager;
				}
			}
		}

		/// <summary>
		/// Lays the toolbar out again after a button changed its size: the bar is stretched to
		/// its buttons and its dock row or frame follows.
		/// </summary>
		public void UpdateToolbarSize()
		{
			if (CurrentDockRow != null)
			{
				CurrentDockRow.AdjustLayout();
			}
			else
			{
				Stretch(IsFloating ? Width : -1, true, IsFloating);
				if (IsFloating)
				{
					Size = CalcTotalSize().Size;
				}
			}
			Invalidate();
		}

		private void OnButtonsChanged(object sender, CollectionChangeEventArgs e)
		{
			if (e.Action == CollectionChangeAction.Add && m_customizeButton != null && e.Element != m_customizeButton)
			{
				// The chevron stays the last item.
				int index = m_buttons.IndexOf(m_customizeButton);
				if (index != m_buttons.Count - 1 && index != -1)
				{
					m_buttons.DisableEvents = true;
					m_buttons.Remove(m_customizeButton);
					m_buttons.Add(m_customizeButton);
					m_buttons.DisableEvents = false;
				}
			}
			if (e.Action == CollectionChangeAction.Remove && e.Element == m_highlightedButton)
			{
				m_highlightedButton = null;
			}
			if (e.Action == CollectionChangeAction.Remove && e.Element == m_capturedButton)
			{
				m_capturedButton = null;
			}
			m_defaultVisibility = null;
			if (!m_inLayout)
			{
				UpdateToolbarSize();
			}
			OnCollectionChanged(e);
		}

		/// <summary>
		/// Called after a button was added to or removed from the toolbar.
		/// </summary>
		protected virtual void OnCollectionChanged(CollectionChangeEventArgs e)
		{
		}

		private void OnButtonsPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			ToolbarButton button = sender as ToolbarButton;
			if (button != null)
			{
				OnButtonPropertyChanged(button, e);
			}
		}

		/// <summary>
		/// Repaints a button whose look changed, or lays the toolbar out again when its size may
		/// have changed.
		/// </summary>
		protected virtual void OnButtonPropertyChanged(ToolbarButton button, PropertyChangedEventArgs e)
		{
			if (m_inLayout)
			{
				return;
			}
			switch (e.PropertyName)
			{
				case "Highlighted":
				case "Pressed":
				case "Checked":
				case "Enabled":
					Rectangle rect = button.Bounds;
					rect.Inflate(1, 1);
					if (IsComponentMode)
					{
						if (VisibleContainer != null)
						{
							VisibleContainer.Invalidate(rect);
						}
					}
					else
					{
						Invalidate(rect);
					}
					break;
				default:
					UpdateToolbarSize();
					break;
			}
		}

		private void UpdateCustomizeButton()
		{
			bool wanted = m_hasCustomizeButton && !(this is PopupMenuBar);
			if (wanted && m_customizeButton == null)
			{
				m_customizeButton = new CustomizeButton();
				m_customizeButton.HashedCommand = false;
				m_customizeButton.Visible = false;
				m_customizeButton.QuickCustomizeToolbar = this;
				m_buttons.DisableEvents = true;
				m_buttons.Add(m_customizeButton);
				m_buttons.DisableEvents = false;
			}
			else if (!wanted && m_customizeButton != null)
			{
				m_buttons.DisableEvents = true;
				m_buttons.Remove(m_customizeButton);
				m_buttons.DisableEvents = false;
				m_customizeButton.Dispose();
				m_customizeButton = null;
			}
		}

		#endregion

		#region Layout

		public override void AdjustLayout()
		{
			if (m_inLayout)
			{
				return;
			}
			m_inLayout = true;
			try
			{
				base.AdjustLayout();
				ArrangeButtons(InternalClientRect, true);
			}
			finally
			{
				m_inLayout = false;
			}
			Invalidate();
		}

		/// <summary>
		/// Gets whether buttons that do not fit go behind the chevron (a docked bar) rather than
		/// into more rows.
		/// </summary>
		protected virtual bool OverflowToChevron
		{
			get { return !IsFloating && !IsStandAloneMode && !IsComponentMode && CurrentDockRow != null; }
		}

		/// <summary>
		/// Places the buttons in the area and returns the size they take. Buttons that do not fit
		/// are hidden behind the chevron, or start a new row when the bar wraps. With apply false
		/// nothing is changed.
		/// </summary>
		protected virtual Size ArrangeButtons(Rectangle area, bool apply)
		{
			if (m_buttons == null)
			{
				// Called by the base class while a saved bar is read, before the buttons exist.
				return Size.Empty;
			}
			bool horz = IsHorizontal;
			Size def = DefaultButtonSize;
			if (apply)
			{
				PreferredObjectSize = def;
				UpdateCustomizeButton();
				if (m_defaultVisibility == null && m_buttons.Count > 0)
				{
					m_defaultVisibility = new ArrayList();
					for (int i = 0; i < m_buttons.Count; i++)
					{
						m_defaultVisibility.Add(m_buttons[i].Visible);
					}
					if (m_originalState == null && !IsCustomizeMode() && !GlobalSettings.DesignMode)
					{
						m_originalState = new ToolbarButtonCollection(null);
						m_originalState.DisableEvents = true;
						for (int i = 0; i < m_buttons.Count; i++)
						{
							if (m_buttons[i] != m_customizeButton)
							{
								m_originalState.Add(m_buttons[i]);
							}
						}
						m_originalState.DisableEvents = false;
						m_originalVisibility = new ArrayList();
						for (int i = 0; i < m_originalState.Count; i++)
						{
							m_originalVisibility.Add(m_originalState[i].Visible);
						}
					}
				}
			}
			bool chevronMode = OverflowToChevron && m_customizeButton != null && CanDisplayCutsomizeButton();
			bool wrapMode = !OverflowToChevron && (m_wrap || IsFloating);
			int areaLength = horz ? area.Width : area.Height;
			Size chevronSize = Size.Empty;
			if (m_customizeButton != null)
			{
				chevronSize = m_customizeButton.OnCalculateSize(def);
				if (horz)
				{
					chevronSize.Height = def.Height;
				}
				else
				{
					chevronSize = new Size(def.Width, chevronSize.Width);
				}
			}

			ArrayList items = new ArrayList();
			ArrayList sizes = new ArrayList();
			int total = 0;
			for (int i = 0; i < m_buttons.Count; i++)
			{
				ToolbarButton button = m_buttons[i];
				if (button == m_customizeButton || !button.Visible)
				{
					continue;
				}
				Size size = button.OnCalculateSize(def);
				if (horz)
				{
					size.Height = Math.Max(size.Height, def.Height);
				}
				else
				{
					size.Width = Math.Max(size.Width, def.Width);
				}
				items.Add(button);
				sizes.Add(size);
				total += horz ? size.Width : size.Height;
			}

			// Separators at the start or the end of the bar are not shown.
			bool[] shown = new bool[items.Count];
			for (int i = 0; i < items.Count; i++)
			{
				shown[i] = true;
			}
			for (int i = 0; i < items.Count && ((ToolbarButton)items[i]).IsSeparator && !GlobalSettings.DesignMode; i++)
			{
				shown[i] = false;
			}
			for (int i = items.Count - 1; i >= 0 && ((ToolbarButton)items[i]).IsSeparator && !GlobalSettings.DesignMode; i--)
			{
				shown[i] = false;
			}

			// A chevron shown always takes its place whether or not buttons overflow.
			int chevronLength = horz ? chevronSize.Width : chevronSize.Height;
			bool overflow = chevronMode && areaLength > 0 && total > areaLength - (m_customizeButton.ShowAlways ? chevronLength : 0);
			int limit = areaLength - (overflow ? (horz ? chevronSize.Width : chevronSize.Height) : 0);
			int x = horz ? area.Left : area.Top;
			int y = horz ? area.Top : area.Left;
			int start = x;
			int line = 0;
			int maxAlong = 0;
			int used = 0;
			bool hiding = false;
			ArrayList hidden = new ArrayList();
			for (int i = 0; i < items.Count; i++)
			{
				ToolbarButton button = (ToolbarButton)items[i];
				Size size = (Size)sizes[i];
				int along = horz ? size.Width : size.Height;
				int across = horz ? size.Height : size.Width;
				if (!shown[i])
				{
					if (apply)
					{
						button.Hidden = true;
					}
					continue;
				}
				if (overflow && (hiding || x - start + along > limit))
				{
					hiding = true;
					if (!button.IsSeparator)
					{
						hidden.Add(button);
					}
					if (apply)
					{
						button.Hidden = true;
					}
					continue;
				}
				if (wrapMode && areaLength > 0 && x > start && x - start + along > areaLength)
				{
					y += line;
					line = 0;
					x = start;
				}
				if (apply)
				{
					button.Hidden = false;
					Rectangle rect = horz ? new Rectangle(x, y, along, across) : new Rectangle(y, x, across, along);
					button.SetRectangle(rect);
				}
				x += along;
				line = Math.Max(line, across);
				maxAlong = Math.Max(maxAlong, x - start);
				if (button.Wrap && horz && (wrapMode || !OverflowToChevron))
				{
					y += line;
					line = 0;
					x = start;
				}
			}
			// A trailing separator left by hiding the overflow is hidden too.
			if (apply && hiding)
			{
				for (int i = items.Count - 1; i >= 0; i--)
				{
					ToolbarButton button = (ToolbarButton)items[i];
					if (button.Hidden)
					{
						continue;
					}
					if (button.IsSeparator)
					{
						button.Hidden = true;
						continue;
					}
					break;
				}
			}
			used = y - (horz ? area.Top : area.Left) + line;
			if (line == 0 && used == 0)
			{
				used = horz ? def.Height : def.Width;
			}

			if (m_customizeButton != null)
			{
				bool showChevron = chevronMode && (overflow || m_customizeButton.ShowAlways);
				if (apply)
				{
					m_customizeButton.HiddenButtons = hidden;
					m_customizeButton.Visible = showChevron;
					m_customizeButton.Hidden = !showChevron;
					if (showChevron)
					{
						Rectangle rect;
						if (horz)
						{
							rect = new Rectangle(area.Right - chevronSize.Width, area.Top, chevronSize.Width, Math.Max(used, chevronSize.Height));
						}
						else
						{
							rect = new Rectangle(area.Left, area.Bottom - chevronSize.Height, Math.Max(used, chevronSize.Width), chevronSize.Height);
						}
						m_customizeButton.SetRectangle(rect);
					}
				}
				if (chevronMode && (overflow || m_customizeButton.ShowAlways))
				{
					maxAlong = Math.Min(areaLength > 0 ? areaLength : int.MaxValue, maxAlong + (horz ? chevronSize.Width : chevronSize.Height));
				}
			}
			return horz ? new Size(maxAlong, used) : new Size(used, maxAlong);
		}

		/// <summary>
		/// Gets the size the buttons need in one row (docked bars) or in rows as wide as the bar
		/// (floating bars).
		/// </summary>
		public override Rectangle CalcClientSize()
		{
			Rectangle unlimited = new Rectangle(0, 0, 0, 0);
			if (IsFloating && (m_wrap || Width > 0) && m_floatingLength > 0)
			{
				unlimited.Width = m_floatingLength;
			}
			Size size = ArrangeButtonsMeasure(unlimited);
			return new Rectangle(Point.Empty, size);
		}

		private int m_floatingLength;

		private Size ArrangeButtonsMeasure(Rectangle area)
		{
			bool inLayout = m_inLayout;
			m_inLayout = true;
			try
			{
				return ArrangeButtons(area, false);
			}
			finally
			{
				m_inLayout = inLayout;
			}
		}

		public override int GetTotalButtonSize(bool horz)
		{
			Size size = ArrangeButtonsMeasure(Rectangle.Empty);
			return horz ? size.Width : size.Height;
		}

		/// <summary>
		/// Gives the bar a length along its row (-1: the length all buttons need) and the
		/// thickness of its buttons, then lays the buttons out. Without strict the bar is never
		/// longer than its buttons need.
		/// </summary>
		public override void Stretch(int newSize, bool horz, bool strict)
		{
			base.Stretch(newSize, horz, strict);
			if (IsComponentMode || m_inLayout)
			{
				return;
			}
			bool horizontal = IsHorizontal;
			if (IsFloating)
			{
				if (newSize > 0)
				{
					m_floatingLength = Math.Max(MinWidth, ExcludeNCArea(newSize, true, true));
				}
				else if (!strict)
				{
					m_floatingLength = 0;
				}
				Size size = CalcTotalSize().Size;
				if (newSize > 0 && strict)
				{
					size.Width = Math.Max(size.Width, newSize);
				}
				SetBoundsInLayout(size);
				return;
			}
			Size natural = CalcTotalSize().Size;
			int naturalLength = horizontal ? natural.Width : natural.Height;
			int length = naturalLength;
			if (newSize > 0)
			{
				length = strict ? newSize : Math.Min(newSize, naturalLength);
			}
			length = Math.Max(length, MinWidth);
			Size result = horizontal ? new Size(length, natural.Height) : new Size(natural.Width, length);
			if (IsStandAloneMode && (Dock == DockStyle.Top || Dock == DockStyle.Bottom))
			{
				result.Width = Width;
			}
			SetBoundsInLayout(result);
		}

		private void SetBoundsInLayout(Size size)
		{
			if (Size != size)
			{
				Size = size;
			}
			AdjustLayout();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			if (!m_inLayout)
			{
				AdjustLayout();
			}
		}

		#endregion

		#region Drawing

		/// <summary>
		/// Draws the bar and then its buttons and caption buttons.
		/// </summary>
		public override void OnDraw(Graphics grph, Rectangle clipRect)
		{
			base.OnDraw(grph, clipRect);
			for (int i = 0; i < m_buttons.Count; i++)
			{
				ToolbarButton button = m_buttons[i];
				if (button.Visible && !button.Hidden && button.Bounds.IntersectsWith(clipRect))
				{
					button.OnDraw(grph, button.Bounds);
				}
			}
			if (m_captionButtons != null && IsFloating)
			{
				for (int i = 0; i < m_captionButtons.Count; i++)
				{
					CaptionCommandButton captionButton = m_captionButtons[i] as CaptionCommandButton;
					if (captionButton != null && captionButton.Visible)
					{
						captionButton.OnDraw(grph, captionButton.Bounds);
					}
				}
			}
		}

		/// <summary>
		/// Draws the scroll arrow of a popup menu into the area, if it is not empty.
		/// </summary>
		public virtual void OnDrawScrollButton(Graphics graphics, Rectangle rect, bool down)
		{
			if (rect.IsEmpty)
			{
				return;
			}
			ControlVisualDef def = new ControlVisualDef(graphics, rect, this);
			FillControlVisualDef(def);
			VisualManager.GetInstance().OnFillBarBackground(def);
			Size size = InternalImages.GetSize(true);
			Point pt = new Point(rect.Left + (rect.Width - size.Width) / 2, rect.Top + (rect.Height - size.Height) / 2);
			InternalImages.Draw(graphics, down ? IMAGES_IDS.IdArrowDown : IMAGES_IDS.IdArrowUp, pt, (IMAGE_STATE)VisualManager.GetInstance().GetMenuDownArrowState(false, false, false), true);
		}

		#endregion

		#region Highlight, capture and popup menus

		public override void ChangeHighlightedButton(ToolbarButton button)
		{
			if (button == m_highlightedButton)
			{
				return;
			}
			ToolbarButton old = m_highlightedButton;
			m_highlightedButton = button;
			if (old != null)
			{
				old.Highlighted = false;
			}
			if (button != null)
			{
				button.Highlighted = true;
			}
			if (!IsRegularToolbarMode || this is PopupMenuBar)
			{
				// In a menu, the submenu of the new item opens after a delay and an open submenu
				// of another item closes.
				m_subMenuTimer.Stop();
				m_subMenuButton = null;
				if (button != null && m_subMenusWithDelay && HasPopup(button) && !button.IsDroppedDown())
				{
					m_subMenuButton = button;
					m_subMenuTimer.Start();
				}
			}
		}

		public override void SetCapturedButton(ToolbarButton button)
		{
			m_capturedButton = button;
			m_capturedHere = button != null;
			ChangeHighlightedButton(button);
		}

		public override void ClearCaptureState()
		{
			if (m_capturedButton != null)
			{
				m_capturedButton.Pressed = false;
			}
			m_capturedButton = null;
			m_capturedHere = false;
			m_mousePressed = false;
			if (!IsPopupMenuOpened())
			{
				ChangeHighlightedButton(null);
			}
		}

		/// <summary>
		/// Gives the bar the keyboard input: arrows move the highlight, Enter runs the button.
		/// </summary>
		public virtual void TakeInput()
		{
			m_capturedHere = true;
			CommandBar.LastFocusedObject = this;
		}

		/// <summary>
		/// Removes the highlight from the bar's button.
		/// </summary>
		public virtual void RemoveHighlighting()
		{
			ChangeHighlightedButton(null);
		}

		/// <summary>
		/// Gets the control embedded in the bar (popup menus embed galleries and such), or null.
		/// </summary>
		public virtual Control GetInternalControl()
		{
			return null;
		}

		/// <summary>
		/// Gets whether a popup menu opened from a button of this bar is shown.
		/// </summary>
		public bool IsPopupMenuOpened()
		{
			PopupMenuBar popup = m_currentPopupMenuBar;
			return popup != null && !popup.IsDisposed && popup.Visible;
		}

		/// <summary>
		/// Forgets the popup menu opened from this bar (it was closed).
		/// </summary>
		public void ClearPopupMenuState()
		{
			m_currentPopupMenuBar = null;
			Invalidate();
		}

		/// <summary>
		/// Gets whether the button opens a popup menu.
		/// </summary>
		protected static bool HasPopup(ToolbarButton button)
		{
			ToolbarMenuButton menuButton = button as ToolbarMenuButton;
			if (menuButton == null || button.IsSeparator)
			{
				return false;
			}
			return menuButton.PopupMenuButtons.Count > 0 || menuButton.Popup || menuButton.CanShowPopupMenu;
		}

		/// <summary>
		/// Opens the popup menu of a menu button of this bar; from the keyboard the first item
		/// of the menu can be highlighted. Returns whether a menu is shown.
		/// </summary>
		public virtual bool ShowPopupMenu(ToolbarButton button, bool byKeyboard, bool selectFirst)
		{
			if (button == null || !button.Enabled || !HasPopup(button))
			{
				return false;
			}
			ToolbarMenuButton menuButton = (ToolbarMenuButton)button;
			PopupMenuBar current = m_currentPopupMenuBar;
			if (current != null && !current.IsDisposed && current.Visible)
			{
				if (current == menuButton.PopupMenuBar)
				{
					return true;
				}
				current.CloseChain(this, true);
			}
			m_currentPopupMenuBar = null;
			m_subMenuTimer.Stop();
			ChangeHighlightedButton(button);
			PopupMenuBar popup = menuButton.ShowPopupMenu();
			if (popup == null)
			{
				return false;
			}
			m_currentPopupMenuBar = popup;
			popup.Closed += new EventHandler(OnPopupMenuClosed);
			if (!IsRegularToolbarMode || this is MenuBar || this is PopupMenuBar)
			{
				m_bMenuMode = true;
			}
			if (byKeyboard)
			{
				popup.InitiatedByKeyboard = true;
				if (selectFirst)
				{
					ToolbarButton first = popup.FindNextVisibleButton(0, false) as ToolbarButton;
					if (first != null)
					{
						popup.ChangeHighlightedButton(first);
					}
				}
			}
			Invalidate();
			return true;
		}

		private void OnPopupMenuClosed(object sender, EventArgs e)
		{
			PopupMenuBar popup = sender as PopupMenuBar;
			if (popup != null)
			{
				popup.Closed -= new EventHandler(OnPopupMenuClosed);
			}
			if (popup == m_currentPopupMenuBar)
			{
				m_currentPopupMenuBar = null;
				m_bMenuMode = false;
				if (!m_capturedHere)
				{
					Point pt = PointToClient(Control.MousePosition);
					ChangeHighlightedButton(ClientRectangle.Contains(pt) ? ButtonFromPoint(pt) : null);
				}
				Invalidate();
			}
		}

		public override void Close(bool setCaptureToTopLevelBar)
		{
			PopupMenuBar popup = m_currentPopupMenuBar;
			m_currentPopupMenuBar = null;
			if (popup != null && !popup.IsDisposed)
			{
				popup.CloseChain(this, setCaptureToTopLevelBar);
			}
			if (!setCaptureToTopLevelBar)
			{
				ClearCaptureState();
			}
			m_bMenuMode = false;
			Invalidate();
		}

		public override void CloseChain(CommandBar barLast, bool setCaptureToTopLevelBar)
		{
			if (barLast != this)
			{
				Close(setCaptureToTopLevelBar);
			}
		}

		public override void HideChain(CommandBar barLast)
		{
			PopupMenuBar popup = m_currentPopupMenuBar;
			if (popup != null && !popup.IsDisposed && barLast != this)
			{
				popup.HideChain(this);
			}
		}

		/// <summary>
		/// Stops or starts the timer that opens the submenu of the highlighted item.
		/// </summary>
		public void EnableSubMenuTimer(bool enable)
		{
			if (enable && m_highlightedButton != null && HasPopup(m_highlightedButton))
			{
				m_subMenuButton = m_highlightedButton;
				m_subMenuTimer.Start();
			}
			else
			{
				m_subMenuTimer.Stop();
				m_subMenuButton = null;
			}
		}

		private void OnSubMenuTimerTick(object sender, EventArgs e)
		{
			m_subMenuTimer.Stop();
			ToolbarButton button = m_subMenuButton;
			m_subMenuButton = null;
			if (button != null && button == m_highlightedButton && !IsDisposed && Visible)
			{
				ShowPopupMenu(button, InitiatedByKeyboard, false);
			}
		}

		/// <summary>
		/// Closes the mini toolbar that is shown.
		/// </summary>
		public void CloseMiniMenu()
		{
			PopupMenuBar mini = m_currentMiniToolbar;
			if (mini != null && mini != this && !mini.IsDisposed)
			{
				mini.Close(false);
			}
			IsMiniToolbarActive = false;
			m_currentMiniToolbar = null;
		}

		/// <summary>
		/// Runs the button: a menu button opens its menu, a focusable button starts editing, any
		/// other enabled button executes its command.
		/// </summary>
		public virtual void ProcessButton(ToolbarButton button)
		{
			if (button == null || !button.Enabled || button.IsSeparator)
			{
				return;
			}
			CaptionProxyButton proxy = button as CaptionProxyButton;
			if (proxy != null)
			{
				proxy.CaptionButton.PerformClick();
				return;
			}
			if (HasPopup(button) && (button.Popup || !button.CanExecuteDefaultCommand || button.ClickArrow || (m_bMenuMode || this is MenuBar) && !(this is PopupMenuBar)))
			{
				ShowPopupMenu(button, InitiatedByKeyboard, InitiatedByKeyboard);
				return;
			}
			ToolbarFocusableButton focusable = button as ToolbarFocusableButton;
			if (focusable != null && !focusable.PopupMode)
			{
				focusable.BeginEdit(false);
				return;
			}
			CommandBarManager manager = ParentCommandBarManager;
			if (!IsRegularToolbarMode && this is PopupMenuBar && button.ClosePopupMenuOnClick)
			{
				CloseChain(null, false);
			}
			else if (!IsRegularToolbarMode || m_bMenuMode)
			{
				ClearCaptureState();
			}
			OnExecuteCommand(manager, button);
		}

		/// <summary>
		/// Moves the highlight to the next (or previous) button that can be selected, going
		/// round at the ends; in menu mode the menu of the new button opens when asked.
		/// </summary>
		public virtual bool HighlightNextButton(bool forward, bool showPopup)
		{
			int count = m_buttons.Count;
			if (count == 0)
			{
				return false;
			}
			int start = m_highlightedButton == null ? (forward ? -1 : count) : m_buttons.IndexOf(m_highlightedButton);
			for (int step = 1; step <= count; step++)
			{
				int index = ((start + (forward ? step : -step)) % count + count) % count;
				ToolbarButton button = m_buttons[index];
				if (button.Visible && !button.Hidden && !button.IsSeparator && button.CanGetFocus())
				{
					m_capturedHere = true;
					m_capturedButton = button;
					bool popupWasOpen = IsPopupMenuOpened();
					if (popupWasOpen)
					{
						m_currentPopupMenuBar.CloseChain(this, true);
						m_currentPopupMenuBar = null;
					}
					ChangeHighlightedButton(button);
					if ((showPopup || popupWasOpen) && HasPopup(button))
					{
						ShowPopupMenu(button, true, true);
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Runs the button whose text marks the character with &amp;; returns whether one did.
		/// </summary>
		public virtual bool ProcessMnemonic(char charCode)
		{
			if (!m_processMnemonic && IsRegularToolbarMode)
			{
				return false;
			}
			for (int i = 0; i < m_buttons.Count; i++)
			{
				ToolbarButton button = m_buttons[i];
				if (button.Visible && !button.Hidden && button.Enabled && !button.IsSeparator && Control.IsMnemonic(charCode, button.Text))
				{
					InitiatedByKeyboard = true;
					m_capturedHere = true;
					ChangeHighlightedButton(button);
					ProcessButton(button);
					return true;
				}
			}
			return false;
		}

		public bool ProcessKeyDownWhenMousePressed()
		{
			return m_processKeyDownWhenMousePressed;
		}

		protected bool _IsCustomizeMode()
		{
			return CommandBar.IsCustomizeMode() && !IgnoreCustomizeMode;
		}

		public bool IsDesignMode()
		{
			return DesignMode;
		}

		#endregion

		#region Mouse

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (_IsCustomizeMode() && e.Button == MouseButtons.Left && !GlobalSettings.DesignMode)
			{
				ToolbarButton dragged = ButtonFromPoint(e.Location);
				if (dragged != null && !(dragged is CustomizeButton) && !(dragged is CaptionProxyButton) && dragged.Editable)
				{
					m_dragButton = dragged;
					Capture = true;
					Cursor = Cursors.Hand;
					return;
				}
				base.OnMouseDown(e);
				return;
			}

			ToolbarButton button = ButtonFromPoint(e.Location);
			if (button == null || button.IsSeparator || e.Button != MouseButtons.Left)
			{
				if (!(this is PopupMenuBar) && IsPopupMenuOpened())
				{
					Close(false);
				}
				base.OnMouseDown(e);
				return;
			}
			if (button.OnMouseDown(e))
			{
				// A button that hosts a control: the press goes on to that control.
				RouteMouseDown(e);
				return;
			}
			if (!button.Enabled)
			{
				return;
			}
			m_capturedButton = button;
			button.ClickArrow = !button.ArrowRect.IsEmpty && button.ArrowRect.Contains(e.Location);
			if (HasPopup(button) && (button.Popup || !button.CanExecuteDefaultCommand || button.ClickArrow))
			{
				if (button.IsDroppedDown())
				{
					Close(false);
					ChangeHighlightedButton(button);
				}
				else
				{
					ShowPopupMenu(button, false, false);
				}
				return;
			}
			button.Pressed = true;
			m_mousePressed = true;
			// A bar drawn into its container (component mode) has no window of its own to
			// capture the mouse: the container passes the mouse on.
			Capture = !IsComponentMode;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (m_dragButton != null)
			{
				Cursor = FindToolbarAt(Control.MousePosition) != null ? Cursors.Hand : Cursors.No;
				return;
			}
			if (m_mousePressed && m_capturedButton != null)
			{
				bool over = ButtonFromPoint(e.Location) == m_capturedButton;
				if (m_capturedButton.Pressed != over)
				{
					m_capturedButton.Pressed = over;
				}
				m_capturedButton.OnMouseMove(e);
				return;
			}
			if (Capture && !m_capturedHere)
			{
				// The bar itself is being dragged or resized.
				base.OnMouseMove(e);
				return;
			}
			if (!m_haltProcessingMouseMove)
			{
				ToolbarButton button = (IsComponentMode ? Bounds : ClientRectangle).Contains(e.Location) ? ButtonFromPoint(e.Location) : null;
				if (button != null)
				{
					button.OnMouseMove(e);
				}
				if (button != null && button != m_highlightedButton && IsPopupMenuOpened() &&
					(this is MenuBar || m_bMenuMode) && !(this is PopupMenuBar))
				{
					// In menu mode the menus follow the mouse along the menu bar.
					if (HasPopup(button))
					{
						ShowPopupMenu(button, false, false);
					}
				}
				else if (button != null || !IsPopupMenuOpened() || this is PopupMenuBar)
				{
					if (button != null || !(this is PopupMenuBar) || m_subMenuButton == null)
					{
						if (!(button == null && this is PopupMenuBar && IsPopupMenuOpened()))
						{
							ChangeHighlightedButton(button != null && button.IsSeparator ? null : button);
						}
					}
				}
				HandleTooltip(button);
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (m_dragButton != null)
			{
				ToolbarButton dragged = m_dragButton;
				m_dragButton = null;
				Capture = false;
				Cursor = Cursors.Default;
				FinishCustomizeDrag(dragged, Control.MousePosition);
				return;
			}
			if (m_mousePressed && m_capturedButton != null)
			{
				ToolbarButton button = m_capturedButton;
				m_mousePressed = false;
				m_capturedButton = null;
				Capture = false;
				button.Pressed = false;
				if (e.Button == MouseButtons.Left && ButtonFromPoint(e.Location) == button && button.Enabled)
				{
					if (!button.OnMouseUp(e))
					{
						ProcessButton(button);
					}
				}
				return;
			}
			base.OnMouseUp(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			if (!IsPopupMenuOpened() && !m_capturedHere && !m_mousePressed)
			{
				ChangeHighlightedButton(null);
			}
			if (ToolTipControl != null)
			{
				ToolTipControl.RemoveAll();
			}
			base.OnMouseLeave(e);
		}

		protected override void OnMouseCaptureChanged(EventArgs e)
		{
			base.OnMouseCaptureChanged(e);
			if (!Capture && m_mousePressed && m_capturedButton != null)
			{
				m_capturedButton.Pressed = false;
				m_mousePressed = false;
				// A popup menu lets the capture go after a press and runs the item released on.
				if (!(this is PopupMenuBar))
				{
					m_capturedButton = null;
				}
			}
		}

		/// <summary>
		/// Ends dragging a button in customize mode: dropped on a toolbar the button moves there
		/// (before the button under the mouse); dropped elsewhere it is removed.
		/// </summary>
		protected virtual void FinishCustomizeDrag(ToolbarButton button, Point screen)
		{
			Toolbar target = FindToolbarAt(screen);
			if (target == null)
			{
				RemoveButton(button);
				UpdateToolbarSize();
				return;
			}
			Point client = target.PointToClient(screen);
			ToolbarButton over = target.ButtonFromPoint(client);
			int index = over == null || over is CustomizeButton ? -1 : target.ItemCollection.IndexOf(over);
			if (over == button)
			{
				return;
			}
			RemoveButton(button);
			if (target != this)
			{
				UpdateToolbarSize();
			}
			target.OnDrop(index, button);
		}

		/// <summary>
		/// Puts a dropped button into the bar at the index (-1: at the end).
		/// </summary>
		protected virtual void OnDrop(int idxTarget, ToolbarButton button)
		{
			if (idxTarget > m_buttons.Count)
			{
				idxTarget = -1;
			}
			InsertButton(idxTarget, button);
			UpdateToolbarSize();
		}

		/// <summary>
		/// Gets the toolbar of this bar's form that is under the screen point, or null.
		/// </summary>
		protected Toolbar FindToolbarAt(Point screen)
		{
			Form form = FindForm();
			CommandBarManager manager = ParentCommandBarManager;
			if (manager != null)
			{
				for (int i = 0; i < manager.CommandBars.Count; i++)
				{
					Toolbar bar = manager.CommandBars[i] as Toolbar;
					if (bar != null && !(bar is PopupMenuBar) && bar.Visible && bar.IsHandleCreated &&
						bar.RectangleToScreen(bar.ClientRectangle).Contains(screen))
					{
						return bar;
					}
				}
			}
			if (form != null && RectangleToScreen(ClientRectangle).Contains(screen))
			{
				return this;
			}
			return null;
		}

		#endregion

		#region Keyboard

		/// <summary>
		/// While the bar has the keyboard input, passes the keys to OnKeyDown; a click outside
		/// the bar ends the keyboard mode.
		/// </summary>
		public virtual bool PreFilterMessage(ref Message m)
		{
			const int WM_KEYDOWN = 0x0100;
			const int WM_SYSKEYDOWN = 0x0104;
			const int WM_LBUTTONDOWN = 0x0201;
			const int WM_RBUTTONDOWN = 0x0204;
			if (!m_capturedHere || !Visible || IsDisposed)
			{
				return false;
			}
			if ((m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN) && !IsPopupMenuOpened())
			{
				return ProcessKeyEventArgs(ref m);
			}
			if ((m.Msg == WM_LBUTTONDOWN || m.Msg == WM_RBUTTONDOWN) && m.HWnd != Handle && !IsPopupMenuOpened())
			{
				ClearCaptureState();
			}
			return false;
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (!m_capturedHere || m_highlightedButton == null)
			{
				base.OnKeyDown(e);
				return;
			}
			bool horz = IsHorizontal;
			switch (e.KeyCode)
			{
				case Keys.Left:
				case Keys.Up:
				case Keys.Right:
				case Keys.Down:
					// An arrow along the bar moves the highlight; across it, it opens the popup.
					if ((e.KeyCode == Keys.Left || e.KeyCode == Keys.Right) == horz)
					{
						InitiatedByKeyboard = true;
						HighlightNextButton(e.KeyCode == Keys.Right || e.KeyCode == Keys.Down, false);
						e.Handled = true;
					}
					else if (HasPopup(m_highlightedButton))
					{
						ShowPopupMenu(m_highlightedButton, true, true);
						e.Handled = true;
					}
					break;
				case Keys.Enter:
				case Keys.Space:
					InitiatedByKeyboard = true;
					ProcessButton(m_highlightedButton);
					e.Handled = true;
					break;
				case Keys.Escape:
					ClearCaptureState();
					e.Handled = true;
					break;
				default:
					if (!e.Control && ProcessMnemonic((char)e.KeyCode))
					{
						e.Handled = true;
					}
					break;
			}
			if (!e.Handled)
			{
				base.OnKeyDown(e);
			}
		}

		#endregion

		#region Handle and disposal

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			if (!GlobalSettings.DesignMode)
			{
				MessageFilter.GetInstance().RegisterObject(this);
			}
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			MessageFilter.GetInstance().UnRegisterObject(this);
			base.OnHandleDestroyed(e);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (!Visible && IsPopupMenuOpened() && !(this is PopupMenuBar))
			{
				Close(false);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				MessageFilter.GetInstance().UnRegisterObject(this);
				if (m_subMenuTimer != null)
				{
					m_subMenuTimer.Stop();
					m_subMenuTimer.Dispose();
				}
				if (m_buttons != null)
				{
					m_buttons.CollectionChanged -= new CollectionChangedHandler(OnButtonsChanged);
					m_buttons.ItemPropertyChanged -= new PropertyChangedHandler(OnButtonsPropertyChanged);
				}
				if (m_customizeButton != null)
				{
					m_customizeButton.Dispose();
					m_customizeButton = null;
				}
			}
			base.Dispose(disposing);
		}

		#endregion
	}
}
