using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using FenvaVo.ControlBars;
using FenvaVo.Controls.BackstageView;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using FenvaVo.Shared.Localization;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars.Ribbon
{
	/// <summary>
	/// The ribbon: docked at the top of its form, it shows the quick access toolbar and the form's
	/// title in its caption row, the main button, the category tabs (the contextual ones under
	/// their coloured group caption) and its tab row buttons, and the active category
	/// (CategoryPanel) under the tabs. Clicking a tab makes its category active; a minimized ribbon
	/// shows the category in a popup. The main button opens its menu, or in the 2010 look the
	/// backstage view.
	/// </summary>
	[ToolboxItem(false)]
	[Designer(typeof(RibbonControlDesigner))]
	[DesignerSerializer(typeof(RibbonControlSerializer), typeof(CodeDomSerializer))]
	public class RibbonControl : Toolbar
	{
		#region Command IDs of the ribbon's own menus

		public const int AddToQATCommandID = 0xEF01;
		public const int RemoveFromQATCommandID = 0xEF02;
		public const int AddGroupToQATCommandID = 0xEF03;
		public const int CustomizeQATCommandID = 0xEF04;
		public const int MoreCommandsCommandID = 0xEF05;
		public const int QATPositionCommandID = 0xEF06;
		public const int MinimizeRibbonCommandID = 0xEF07;

		private const int SC_MINIMIZE = 0xF020;
		private const int SC_MAXIMIZE = 0xF030;
		private const int SC_CLOSE = 0xF060;
		private const int SC_RESTORE = 0xF120;

		#endregion

		private readonly CollectionWithEvents m_categories;
		private readonly CollectionWithEvents m_contextGroups;
		private readonly CollectionWithEvents m_tabElements;
		private readonly CollectionWithEvents m_qatInitialState;
		private readonly QuickAccessToolbar m_qat;
		private readonly MinimizeRibbonButton m_minimizeButton;
		private readonly RibbonBackstageCloseButton m_backstageCloseButton;
		private readonly KeyTipManager m_keyTipManager;
		private MainRibbonButton m_mainButton;
		private CategoryPanel m_activeCategory;
		private BackstageViewControl m_backstageView;
		private RibbonGroupManager m_cmdGroupManager;
		private Control m_parentForm;
		private NativeParent m_nativeParent;
		private PopupMenuBar m_minimizedPopup;
		private ToolbarButton m_contextButton;
		private CategoryItem m_contextItem;
		private bool m_minimized;
		private bool m_hideRibbon;
		private bool m_qatAboveRibbon = true;
		private bool m_active = true;
		private bool m_inLayout;
		private Rectangle m_rectCaption;
		private Rectangle m_rectTabs;

		public RibbonControl()
		{
			ObjectName.RibbonControlName = typeof(RibbonControl).Name;
			IsStandAloneMode = true;
			HasCustomizeButton = false;
			CanTrack = false;
			SmartMode = true;
			LeftBorder = 0;
			TopBorder = 0;
			RightBorder = 0;
			BottomBorder = 0;
			Dock = DockStyle.Top;

			m_categories = new CollectionWithEvents();
			m_categories.DisposeElementsOnClear = false;
			m_categories.CollectionChanged += new CollectionChangedHandler(OnCategoriesChanged);
			m_contextGroups = new CollectionWithEvents();
			m_contextGroups.DisposeElementsOnClear = false;
			m_contextGroups.CollectionChanged += new CollectionChangedHandler(OnContextGroupsChanged);
			m_tabElements = new CollectionWithEvents();
			m_tabElements.DisposeElementsOnClear = false;
			m_tabElements.CollectionChanged += new CollectionChangedHandler(OnTabElementsChanged);
			m_qatInitialState = new CollectionWithEvents();

			m_qat = new QuickAccessToolbar();
			m_qat.ParentContainer = this;
			// The quick access toolbar is a child control but stays invisible; the ribbon draws it
			// itself in OnDraw.
			Controls.Add(m_qat);
			m_qat.Visible = false;

			m_minimizeButton = new MinimizeRibbonButton();
			// The minimize button goes in first and stays last, because tabs and tab row buttons
			// are inserted before it.
			ItemCollection.Add(m_minimizeButton);
			m_backstageCloseButton = new RibbonBackstageCloseButton();
			m_backstageCloseButton.Image = CreateCloseImage();
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			m_backstageCloseButton.ToolTipText = LocalizeManager.GetResourceString("ID_RIBBON_CLOSEBUTTON_TOOLTIP", culture);
			// The close button stays hidden until the backstage view shows; LayoutRibbon switches
			// it with the minimize button.
			m_backstageCloseButton.Hidden = true;
			ItemCollection.Add(m_backstageCloseButton);

			// The key tip manager must stay the last part made. AdjustLayout returns while it is
			// null, so the layouts that Dock and the other settings above start are skipped.
			m_keyTipManager = new KeyTipManager(this);
			// The setting is shared by every ribbon; each new ribbon resets it to match its own
			// default of true.
			GlobalSettings.IsQATAboveRibbon = true;
		}

		#region Properties

		/// <summary>The categories (CategoryPanel), one tab each.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("FenvaVo")]
		public CollectionWithEvents CategoryCollection
		{
			get { return m_categories; }
		}

		/// <summary>The groups of contextual categories (RibbonContextCategoryGroup).</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("FenvaVo")]
		public CollectionWithEvents ContextCategoryGroupCollection
		{
			get { return m_contextGroups; }
		}

		/// <summary>Buttons shown at the right end of the tab row.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("FenvaVo")]
		public CollectionWithEvents TabElementCollection
		{
			get { return m_tabElements; }
		}

		/// <summary>The commands (ToolbarButtonState) the quick access toolbar starts with.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("FenvaVo")]
		public CollectionWithEvents QATInitialStateCollection
		{
			get { return m_qatInitialState; }
		}

		/// <summary>The quick access toolbar.</summary>
		[Browsable(false)]
		public QuickAccessToolbar QAT
		{
			get { return m_qat; }
		}

		/// <summary>The button that leaves the backstage view.</summary>
		[Browsable(false)]
		public RibbonBackstageCloseButton BackstageCloseButton
		{
			get { return m_backstageCloseButton; }
		}

		/// <summary>The button that minimizes the ribbon.</summary>
		[Browsable(false)]
		public MinimizeRibbonButton MminimizeButton
		{
			get { return m_minimizeButton; }
		}

		[Browsable(false)]
		public KeyTipManager KeyTipManager
		{
			get { return m_keyTipManager; }
		}

		/// <summary>The main (application) button at the left of the ribbon.</summary>
		[Category("FenvaVo")]
		public MainRibbonButton MainButton
		{
			get { return m_mainButton; }
			set
			{
				if (m_mainButton == value)
				{
					return;
				}
				if (m_mainButton != null)
				{
					ItemCollection.Remove(m_mainButton);
				}
				m_mainButton = value;
				if (value != null)
				{
					// The main button always takes the first place in ItemCollection.
					ItemCollection.Insert(0, value);
					value.ParentCommandBar = this;
				}
				RelayoutRibbon();
			}
		}

		/// <summary>The category shown under the tabs.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CategoryPanel ActiveCategory
		{
			get { return m_activeCategory; }
			set
			{
				if (m_activeCategory != value)
				{
					// An open popup is closed before the switch. OnMinimizedPopupClosed, hooked to
					// its Closed event, gives the panel it holds back to the ribbon.
					if (m_minimizedPopup != null)
					{
						m_minimizedPopup.CloseChain(null, false);
					}
					if (m_activeCategory != null)
					{
						m_activeCategory.Hidden = true;
						if (m_activeCategory.RelatedTabCommandObject != null)
						{
							m_activeCategory.RelatedTabCommandObject.Active = false;
						}
					}
					m_activeCategory = value;
					if (value != null && value.RelatedTabCommandObject != null)
					{
						value.RelatedTabCommandObject.Active = true;
					}
					RelayoutRibbon();
				}
				// A minimized ribbon shows the chosen category in a popup.
				if (value != null && m_minimized && !GlobalSettings.DesignMode && IsHandleCreated && Visible &&
					m_minimizedPopup == null && value.RelatedTabCommandObject != null)
				{
					// This runs even when the category did not change, so choosing the current
					// category on a minimized ribbon reopens its popup. Requiring no open popup
					// keeps a second one from opening. Nothing opens in design mode, before the
					// handle exists, or while the ribbon is hidden.
					ShowPopupMenu(value.RelatedTabCommandObject, false, false);
				}
			}
		}

		/// <summary>Whether only the tabs are shown; a category opens in a popup when its tab is clicked.</summary>
		[Category("FenvaVo")]
		[DefaultValue(false)]
		public bool Minimized
		{
			get { return m_minimized; }
			set
			{
				if (m_minimized != value)
				{
					// The popup closes on both minimizing and expanding; after expanding, the
					// category must stand under the tabs again.
					m_minimized = value;
					if (m_minimizedPopup != null)
					{
						m_minimizedPopup.CloseChain(null, false);
					}
					RelayoutRibbon();
				}
			}
		}

		/// <summary>Whether the whole ribbon but its caption row is hidden.</summary>
		[Category("FenvaVo")]
		[DefaultValue(false)]
		public bool HideRibbon
		{
			get { return m_hideRibbon; }
			set
			{
				if (m_hideRibbon != value)
				{
					m_hideRibbon = value;
					RelayoutRibbon();
				}
			}
		}

		/// <summary>Whether the quick access toolbar stands above the ribbon (else below it).</summary>
		[Category("FenvaVo")]
		[DefaultValue(true)]
		public bool IsQATAboveRibbon
		{
			get { return m_qatAboveRibbon; }
			set
			{
				if (m_qatAboveRibbon != value)
				{
					m_qatAboveRibbon = value;
					// The shared setting follows this ribbon's latest change.
					GlobalSettings.IsQATAboveRibbon = value;
					RelayoutRibbon();
				}
			}
		}

		/// <summary>Whether the visual style draws the ribbon in the 2010 look, with the backstage view.</summary>
		[Browsable(false)]
		public bool IsLook2010
		{
			get { return VisualManager.GetInstance().IsRibbonBackstageSupport(); }
		}

		/// <summary>The backstage view the main button opens in the 2010 look.</summary>
		[Category("FenvaVo")]
		[Editor(typeof(BackstageViewPropertyEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public BackstageViewControl BackStageView
		{
			get { return m_backstageView; }
			set
			{
				if (m_backstageView == value)
				{
					return;
				}
				// The old view lets go of this ribbon, so its Escape no longer leaves backstage mode.
				if (m_backstageView != null)
				{
					m_backstageView.ParentRibbon = null;
				}
				m_backstageView = value;
				if (value != null)
				{
					// Outside design mode, the view starts hidden and joins the ribbon's parent,
					// so it can cover the parent's client area under the tabs. When the ribbon has
					// no parent yet, OnParentChanged adds it later.
					value.ParentRibbon = this;
					if (!GlobalSettings.DesignMode)
					{
						value.Visible = false;
						if (value.Parent == null && Parent != null)
						{
							Parent.Controls.Add(value);
						}
					}
				}
			}
		}

		/// <summary>The groups of commands offered in the customize dialog.</summary>
		[Category("FenvaVo")]
		public RibbonGroupManager CmdGroupManager
		{
			get { return m_cmdGroupManager; }
			set { m_cmdGroupManager = value; }
		}

		/// <summary>The form the ribbon belongs to (the ribbon itself is never drawn into it as a component).</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Control ParentContainer
		{
			get { return m_parentForm; }
			set { m_parentForm = value; }
		}

		[Browsable(false)]
		public override CommandBarManager ParentCommandBarManager
		{
			get { return base.ParentCommandBarManager; }
			set
			{
				base.ParentCommandBarManager = value;
				// A stand-alone bar does not pass its manager on, so the ribbon does.
				for (int i = 0; value != null && i < ItemCollection.Count; i++)
				{
					ToolbarButton button = (ToolbarButton)ItemCollection[i];
					// Buttons that already have a manager keep it.
					if (button.CmdBarManager == null)
					{
						button.CmdBarManager = value;
					}
				}
				m_qat.ParentCommandBarManager = value;
				for (int i = 0; i < m_categories.Count; i++)
				{
					SetPanelManager((CategoryPanel)m_categories[i]);
				}
				for (int i = 0; i < m_contextGroups.Count; i++)
				{
					CollectionWithEvents panels = ((RibbonContextCategoryGroup)m_contextGroups[i]).ContextCategories;
					for (int j = 0; j < panels.Count; j++)
					{
						SetPanelManager((CategoryPanel)panels[j]);
					}
				}
				if (m_backstageView != null)
				{
					m_backstageView.ParentRibbon = this;
				}
			}
		}

		/// <summary>Whether a minimized ribbon shows a category in a popup.</summary>
		[Browsable(false)]
		public bool IsMinimizedPopupOpened
		{
			get { return m_minimizedPopup != null; }
		}

		#endregion

		#region State

		/// <summary>Whether the ribbon's form is the active window.</summary>
		public bool IsActive()
		{
			return m_active;
		}

		public void SetActive(bool active)
		{
			if (m_active != active)
			{
				m_active = active;
				Invalidate();
			}
		}

		/// <summary>Whether the tabs are drawn on the glass of the window frame.</summary>
		public bool IsTransparentTabs()
		{
			return IsLook2010 && GlobalUtils.IsCompositionEnabled() && VisualManager.GetInstance().DoesRibbonExtendCaptionToTabsArea() &&
				!GlobalSettings.DesignMode;
		}

		public override Rectangle GetTabAreaRect()
		{
			return m_rectTabs;
		}

		/// <summary>The area the backstage view covers: the parent's client area under the tab row.</summary>
		public Rectangle CalcBackstageRect()
		{
			Control parent = Parent;
			Size size = parent != null ? parent.ClientSize : ClientSize;
			// Top converts the tab row bottom into the parent's coordinates. A ribbon at Top 0
			// with tabs ending at 50, in a parent 600 high, gives y 50 and height 550. The height
			// never goes below zero.
			int top = Top + m_rectTabs.Bottom;
			return new Rectangle(0, top, size.Width, Math.Max(0, size.Height - top));
		}

		public override void ExitBackstageMode()
		{
			if (m_backstageView != null && m_backstageView.Visible)
			{
				if (m_mainButton != null)
				{
					m_mainButton.ShowFormControls();
				}
				m_backstageView.Visible = false;
			}
			// The flag is cleared even when no view was visible. The relayout brings back the
			// minimize button, the tab row buttons and the category.
			GlobalSettings.IsBackStageMode = false;
			RelayoutRibbon();
		}

		#endregion

		#region Categories

		/// <summary>Takes a category into the ribbon (a tab for it, drawn under the tabs when active).</summary>
		public void AttachCategory(CategoryPanel panel)
		{
			if (panel == null)
			{
				return;
			}
			if (panel.Parent != this)
			{
				Controls.Add(panel);
			}
			panel.ParentContainer = this;
			panel.CanTrack = false;
			// Every category starts hidden; layout shows only the active one.
			panel.Hidden = true;
			SetPanelManager(panel);
			// The tab object is made once per panel and reused when the panel is attached again.
			if (panel.RelatedTabCommandObject == null)
			{
				panel.RelatedTabCommandObject = new TabCommandObject(panel);
			}
			TabCommandObject tab = panel.RelatedTabCommandObject;
			tab.Text = panel.Text;
			if (!ItemCollection.Contains(tab))
			{
				// Tabs are inserted before the minimize button, or before an earlier tab row
				// button. So all tabs stay ahead of those buttons in ItemCollection: with [main,
				// tab, element, minimize], the index is 2.
				int index = ItemCollection.IndexOf(m_minimizeButton);
				for (int i = 0; i < m_tabElements.Count; i++)
				{
					int elementIndex = ItemCollection.IndexOf(m_tabElements[i]);
					if (elementIndex >= 0 && elementIndex < index)
					{
						index = elementIndex;
					}
				}
				ItemCollection.Insert(index, tab);
			}
			// A contextual category never becomes active on attach; only the first ordinary one
			// does.
			if (m_activeCategory == null && !panel.IsContextCategory)
			{
				ActiveCategory = panel;
			}
			RelayoutRibbon();
		}

		/// <summary>Takes a category out of the ribbon.</summary>
		public void DetachCategory(CategoryPanel panel)
		{
			if (panel == null)
			{
				return;
			}
			if (panel.RelatedTabCommandObject != null)
			{
				ItemCollection.Remove(panel.RelatedTabCommandObject);
			}
			if (panel.ParentContainer == this)
			{
				panel.ParentContainer = null;
			}
			if (panel.Parent == this)
			{
				Controls.Remove(panel);
			}
			if (m_activeCategory == panel)
			{
				// The field is cleared without the setter, so the setter does not touch the
				// detached panel or its removed tab. Only ordinary categories are candidates to
				// follow it.
				m_activeCategory = null;
				CategoryPanel first = FirstVisibleCategory();
				if (first != null)
				{
					ActiveCategory = first;
				}
			}
			RelayoutRibbon();
		}

		private void SetPanelManager(CategoryPanel panel)
		{
			CommandBarManager manager = ParentCommandBarManager;
			// Without a manager the panel is left as it is. Setting ParentCommandBarManager later
			// runs this again for every panel.
			if (manager == null)
			{
				return;
			}
			panel.ParentCommandBarManager = manager;
			for (int i = 0; i < panel.CategoryItems.Count; i++)
			{
				CategoryItem item = panel.CategoryItems[i] as CategoryItem;
				if (item != null && item.ParentCommandBarManager == null)
				{
					item.ParentCommandBarManager = manager;
				}
			}
		}

		private CategoryPanel FirstVisibleCategory()
		{
			for (int i = 0; i < m_categories.Count; i++)
			{
				CategoryPanel panel = (CategoryPanel)m_categories[i];
				if (panel.IsVisible)
				{
					return panel;
				}
			}
			return null;
		}

		private bool IsTabShown(CategoryPanel panel)
		{
			if (!panel.IsVisible)
			{
				return false;
			}
			RibbonContextCategoryGroup group = panel.ContextCategoryGroup;
			// A contextual tab shows only while its group is visible and belongs to this ribbon.
			return group == null || (group.Visible && m_contextGroups.Contains(group));
		}

		/// <summary>A click on a tab: its category becomes the active one.</summary>
		public void OnTabClick(TabCommandObject tab)
		{
			CategoryPanel panel = tab.GetRelatedCategory();
			if (panel == null)
			{
				return;
			}
			// A second click on the active tab of a minimized ribbon opens its popup straight
			// away.
			if (m_minimized && m_activeCategory == panel && m_minimizedPopup == null)
			{
				ShowPopupMenu(tab, false, false);
				return;
			}
			ActiveCategory = panel;
		}

		/// <summary>Moves a category into the popup of a minimized ribbon until the popup closes.</summary>
		public void ShowCategoryInPopup(CategoryPanel panel, PopupMenuBar popup)
		{
			m_minimizedPopup = popup;
			popup.Closed += new EventHandler(OnMinimizedPopupClosed);
			popup.AddInternalControl(panel);
			panel.ParentContainer = popup;
			panel.Hidden = false;
			// The panel in the popup is as wide as the ribbon, at the popup's origin.
			panel.Bounds = new Rectangle(0, 0, Width, panel.GetHeight());
			panel.AdjustLayout();
			Invalidate();
		}

		private void OnMinimizedPopupClosed(object sender, EventArgs e)
		{
			PopupMenuBar popup = (PopupMenuBar)sender;
			popup.Closed -= new EventHandler(OnMinimizedPopupClosed);
			CategoryPanel panel = popup.GetInternalControl() as CategoryPanel;
			// Only the popup that is still current clears the field, so closing an older popup
			// leaves a newer one tracked.
			if (popup == m_minimizedPopup)
			{
				m_minimizedPopup = null;
			}
			// After disposal the panel is not taken back. Otherwise it returns to the ribbon
			// hidden, and layout decides whether to show it.
			if (panel != null && !IsDisposed)
			{
				popup.AddInternalControl(null);
				panel.Hidden = true;
				Controls.Add(panel);
				panel.ParentContainer = this;
				RelayoutRibbon();
			}
		}

		private void OnCategoriesChanged(object sender, CollectionChangeEventArgs e)
		{
			CategoryPanel panel = e.Element as CategoryPanel;
			if (e.Action == CollectionChangeAction.Add)
			{
				AttachCategory(panel);
			}
			else if (e.Action == CollectionChangeAction.Remove)
			{
				DetachCategory(panel);
			}
		}

		private void OnContextGroupsChanged(object sender, CollectionChangeEventArgs e)
		{
			RibbonContextCategoryGroup group = e.Element as RibbonContextCategoryGroup;
			if (group == null)
			{
				return;
			}
			if (e.Action == CollectionChangeAction.Add)
			{
				group.ContainerRibbon = this;
			}
			else if (e.Action == CollectionChangeAction.Remove)
			{
				// Removing a group detaches each of its categories.
				for (int i = 0; i < group.ContextCategories.Count; i++)
				{
					DetachCategory(group.ContextCategories[i] as CategoryPanel);
				}
			}
			RelayoutRibbon();
		}

		private void OnTabElementsChanged(object sender, CollectionChangeEventArgs e)
		{
			ToolbarButton button = e.Element as ToolbarButton;
			if (button == null)
			{
				return;
			}
			if (e.Action == CollectionChangeAction.Add)
			{
				if (!ItemCollection.Contains(button))
				{
					// New tab row buttons go just before the minimize button. Their places on
					// screen still follow the order of TabElementCollection.
					ItemCollection.Insert(ItemCollection.IndexOf(m_minimizeButton), button);
				}
			}
			else if (e.Action == CollectionChangeAction.Remove)
			{
				ItemCollection.Remove(button);
			}
			RelayoutRibbon();
		}

		#endregion

		#region Layout

		private void RelayoutRibbon()
		{
			AdjustLayout();
			Invalidate();
		}

		/// <summary>Lays the ribbon out again and sets its height.</summary>
		public void AdjustBounds()
		{
			RelayoutRibbon();
		}

		public override void Stretch(int newSize, bool horz, bool strict)
		{
			AdjustLayout();
		}

		public override void AdjustLayout()
		{
			// Nothing is laid out before the constructor has made all the parts.
			if (m_inLayout || m_keyTipManager == null)
			{
				return;
			}
			m_inLayout = true;
			// Item events stay off while layout changes Hidden and Bounds. The finally block turns
			// them back on even if layout throws.
			ItemCollection.DisableEvents = true;
			try
			{
				LayoutRibbon();
			}
			finally
			{
				ItemCollection.DisableEvents = false;
				m_inLayout = false;
			}
		}

		private void LayoutRibbon()
		{
			int width = ClientSize.Width;
			int textHeight = VisualManager.GetInstance().VisualData.GetTextHeight();
			int tabHeight = GlobalVisualSettings.GetRibbonTabHeight(textHeight);
			bool look2010 = IsLook2010;
			bool backstage = GlobalSettings.IsBackStageMode && m_backstageView != null && m_backstageView.Visible;

			// Caption row: the quick access toolbar above the ribbon and the title.
			m_qat.Hidden = false;
			m_qat.Location = new Point(0, 0);
			if (m_qatAboveRibbon)
			{
				// Above the ribbon, the quick access toolbar gets at most half the width.
				m_qat.Stretch(Math.Max(0, width / 2));
			}
			// The caption row fits the text plus 8 or the quick access toolbar, whichever is
			// taller. Text 15 high and a toolbar 26 high give 26.
			int captionHeight = Math.Max(textHeight + 8, m_qatAboveRibbon ? m_qat.Height : 0);
			m_rectCaption = new Rectangle(0, 0, width, captionHeight);

			// Tab row: the main button, the tabs, the tab row buttons and the minimize button.
			int tabTop = captionHeight;
			int rowHeight = tabHeight;
			int x = 2;
			if (m_mainButton != null)
			{
				Size size = GlobalVisualSettings.Scale(look2010 ? MainRibbonButton.MainButtonSize2010 : MainRibbonButton.MainButtonSize);
				if (look2010)
				{
					rowHeight = Math.Max(rowHeight, size.Height);
					m_mainButton.Bounds = new Rectangle(0, tabTop, size.Width, rowHeight);
					x = size.Width + 2;
				}
				else
				{
					// The round 2007 button stands over the caption and tab rows.
					m_mainButton.Bounds = new Rectangle(3, Math.Max(0, tabTop + tabHeight - size.Height - 2), size.Width, size.Height);
					x = m_mainButton.Bounds.Right + 6;
				}
				m_mainButton.Hidden = false;
			}
			m_rectTabs = new Rectangle(0, tabTop, width, rowHeight);

			int right = width - 2;
			Size minimizeSize = m_minimizeButton.OnCalculateSize(Size.Empty);
			right -= minimizeSize.Width;
			// The minimize button's space is kept even in backstage mode, where the button is
			// hidden.
			m_minimizeButton.Bounds = new Rectangle(right, tabTop + (rowHeight - minimizeSize.Height) / 2, minimizeSize.Width, minimizeSize.Height);
			m_minimizeButton.Hidden = backstage;
			// In the backstage view the close button stands at the right end of the tab row, in
			// place of the minimize button.
			m_backstageCloseButton.Hidden = !backstage;
			if (backstage)
			{
				Rectangle close = new Rectangle(width - 2 - rowHeight, tabTop, rowHeight, rowHeight);
				m_backstageCloseButton.Bounds = close;
				// The 16 x 16 image is centred in the square; a row 30 high puts it 7 pixels in.
				m_backstageCloseButton.RectCommand = new Rectangle(close.Left + (close.Width - 16) / 2, close.Top + (close.Height - 16) / 2, 16, 16);
			}
			Size elementDefault = new Size(tabHeight, tabHeight);
			// Buttons are placed from the last leftwards, so the last entry stands next to the
			// minimize button. Invisible buttons take no space.
			for (int i = m_tabElements.Count - 1; i >= 0; i--)
			{
				ToolbarButton button = (ToolbarButton)m_tabElements[i];
				if (!button.Visible)
				{
					continue;
				}
				Size size = button.OnCalculateSize(elementDefault);
				right -= size.Width;
				button.Bounds = new Rectangle(right, tabTop + (rowHeight - size.Height) / 2, size.Width, Math.Min(size.Height, rowHeight));
				button.Hidden = backstage;
			}

			ArrayList tabs = new ArrayList();
			for (int i = 0; i < m_categories.Count; i++)
			{
				tabs.Add(m_categories[i]);
			}
			for (int i = 0; i < m_contextGroups.Count; i++)
			{
				CollectionWithEvents panels = ((RibbonContextCategoryGroup)m_contextGroups[i]).ContextCategories;
				for (int j = 0; j < panels.Count; j++)
				{
					tabs.Add(panels[j]);
				}
			}
			int total = 0;
			ArrayList shown = new ArrayList();
			foreach (CategoryPanel panel in tabs)
			{
				TabCommandObject tab = panel.RelatedTabCommandObject;
				if (tab == null)
				{
					continue;
				}
				// In the backstage view, tabs disappear only when the visual style asks for it.
				bool show = IsTabShown(panel) && !(backstage && VisualManager.GetInstance().IsRibbonBackstageHideTabs());
				tab.Hidden = !show;
				if (show)
				{
					shown.Add(tab);
					total += tab.OnCalculateSize(Size.Empty).Width;
				}
			}
			// Four pixels are kept free before the right-hand buttons.
			int available = Math.Max(0, right - 4 - x);
			foreach (TabCommandObject tab in shown)
			{
				int w = tab.OnCalculateSize(Size.Empty).Width;
				if (total > available && total > 0)
				{
					// Too many tabs: all of them get narrower in the same ratio.
					w = Math.Max(GlobalVisualSettings.ScaleX(20), w * available / total);
				}
				// Tabs sit at the bottom of the row, which the 2010 main button can make taller
				// than a tab.
				tab.Bounds = new Rectangle(x, tabTop + rowHeight - tabHeight, w, tabHeight);
				x += w;
			}

			// The active category under the tabs.
			int y = tabTop + rowHeight;
			// The active category's tab can vanish when the category is hidden or its contextual
			// group is hidden or removed. It is then replaced by the first visible ordinary
			// category. The fields are set directly, so no relayout or popup starts from inside
			// layout.
			if (m_activeCategory != null && !IsTabShown(m_activeCategory))
			{
				m_activeCategory.Hidden = true;
				if (m_activeCategory.RelatedTabCommandObject != null)
				{
					m_activeCategory.RelatedTabCommandObject.Active = false;
				}
				m_activeCategory = null;
				CategoryPanel first = FirstVisibleCategory();
				if (first != null)
				{
					m_activeCategory = first;
					if (first.RelatedTabCommandObject != null)
					{
						first.RelatedTabCommandObject.Active = true;
					}
				}
			}
			// While a category sits in the minimized popup, its ParentContainer is the popup, so
			// layout neither moves nor hides it.
			bool showPanel = m_activeCategory != null && !m_minimized && !m_hideRibbon && !backstage &&
				m_activeCategory.ParentContainer == this;
			for (int i = 0; i < tabs.Count; i++)
			{
				CategoryPanel panel = (CategoryPanel)tabs[i];
				if (panel.ParentContainer == this)
				{
					panel.Hidden = !(showPanel && panel == m_activeCategory);
				}
			}
			if (showPanel)
			{
				int height = m_activeCategory.GetHeight();
				m_activeCategory.Bounds = new Rectangle(0, y, width, height);
				m_activeCategory.AdjustLayout();
				y += height;
			}
			// A hidden ribbon shrinks to its caption row and hides every item, the tabs and main
			// button included.
			if (m_hideRibbon)
			{
				y = captionHeight;
				for (int i = 0; i < ItemCollection.Count; i++)
				{
					((ToolbarButton)ItemCollection[i]).Hidden = true;
				}
			}

			// The quick access toolbar below the ribbon.
			if (!m_qatAboveRibbon)
			{
				m_qat.Location = new Point(0, y);
				m_qat.Stretch(width);
				y += m_qat.Height;
			}
			// The quick access toolbar stays visible above a hidden ribbon.
			m_qat.Hidden = m_hideRibbon && !m_qatAboveRibbon;

			// A height of 0 is never set, and an unchanged height is not set again.
			if (Height != y && y > 0)
			{
				Height = y;
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// The size change caused by layout's own Height assignment does not start another
			// layout.
			if (!m_inLayout)
			{
				RelayoutRibbon();
			}
		}

		#endregion

		#region Drawing

		public override void OnDraw(Graphics grph, Rectangle clipRect)
		{
			OnDrawBackground(grph);
			VisualManager.GetInstance().OnPreDrawRibbon(new VisualizationDefBase(grph, new Rectangle(0, 0, Width, m_rectTabs.Bottom), this), IsTransparentTabs());

			// The title of the form in the caption row.
			Form form = FindForm();
			if (form != null && !string.IsNullOrEmpty(form.Text))
			{
				// The title stands right of the quick access toolbar and the contextual group captions.
				int left = m_qatAboveRibbon ? m_qat.Bounds.Right : 0;
				for (int i = 0; i < m_contextGroups.Count; i++)
				{
					left = Math.Max(left, GetContextGroupRect((RibbonContextCategoryGroup)m_contextGroups[i]).Right);
				}
				left += 8;
				NcPaintDef def = new NcPaintDef(grph, new Rectangle(left, m_rectCaption.Top, Math.Max(0, m_rectCaption.Width - left), m_rectCaption.Height), this);
				def.CaptionText = form.Text;
				def.Active = m_active;
				VisualManager.GetInstance().OnDrawRibbonCaptionText(def);
			}

			DrawContextGroups(grph);
			if (m_activeCategory != null && !m_activeCategory.Hidden && m_activeCategory.ParentContainer == this)
			{
				m_activeCategory.OnDraw(grph, m_activeCategory.Bounds);
			}
			for (int i = 0; i < ItemCollection.Count; i++)
			{
				ToolbarButton button = (ToolbarButton)ItemCollection[i];
				if (button.Visible && !button.Hidden && button.Bounds.IntersectsWith(clipRect))
				{
					button.OnDraw(grph, button.Bounds);
				}
			}
			if (!m_qat.Hidden)
			{
				m_qat.OnDraw(grph, m_qat.Bounds);
			}
		}

		/// <summary>Draws the coloured caption of each shown group of contextual categories over its tabs.</summary>
		private void DrawContextGroups(Graphics grph)
		{
			for (int i = 0; i < m_contextGroups.Count; i++)
			{
				RibbonContextCategoryGroup group = (RibbonContextCategoryGroup)m_contextGroups[i];
				Rectangle rect = GetContextGroupRect(group);
				if (rect.IsEmpty)
				{
					continue;
				}
				DrawRibbonCategoryDef def = new DrawRibbonCategoryDef(grph, rect, group);
				def.CategoryColor = group.Color;
				Color textColor = VisualManager.GetInstance().OnDrawRibbonContextCategoryGroup(def);
				TextRenderer.DrawText(grph, group.Text, VisualManager.GetInstance().VisualData.FontRegular, rect, textColor,
					TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
				VisualManager.GetInstance().OnDrawRibbonContextSeparator(new VisualizationDefBase(grph,
					new Rectangle(rect.Left, rect.Top, rect.Width, m_rectTabs.Bottom - rect.Top), group));
			}
		}

		/// <summary>The caption area over the tabs of a group of contextual categories, or empty when none is shown.</summary>
		public Rectangle GetContextGroupRect(RibbonContextCategoryGroup group)
		{
			Rectangle rect = Rectangle.Empty;
			for (int j = 0; j < group.ContextCategories.Count; j++)
			{
				CategoryPanel panel = group.ContextCategories[j] as CategoryPanel;
				TabCommandObject tab = panel == null ? null : panel.RelatedTabCommandObject;
				if (tab != null && !tab.Hidden && IsTabShown(panel))
				{
					// The caption spans the group's shown tabs over the caption row. Tabs from x
					// 200 to 280 and 280 to 350 give x 200, width 150.
					rect = rect.IsEmpty ? tab.Bounds : Rectangle.Union(rect, tab.Bounds);
				}
			}
			if (rect.IsEmpty)
			{
				return rect;
			}
			return new Rectangle(rect.Left, m_rectCaption.Top, rect.Width, m_rectCaption.Height);
		}

		#endregion

		/// <summary>The image of the backstage close button: an arrow pointing back.</summary>
		private static Bitmap CreateCloseImage()
		{
			// 16 x 16 matches the image rectangle LayoutRibbon gives the close button.
			Bitmap bitmap = new Bitmap(16, 16);
			using (Graphics g = Graphics.FromImage(bitmap))
			using (Pen pen = new Pen(SystemColors.ControlText, 2))
			{
				g.Clear(Color.Transparent);
				g.DrawLine(pen, 3, 8, 13, 8);
				g.DrawLine(pen, 3, 8, 7, 4);
				g.DrawLine(pen, 3, 8, 7, 12);
			}
			return bitmap;
		}

		#region Hit testing and mouse

		/// <summary>Finds the part of the ribbon under a point (in the ribbon's client coordinates).</summary>
		public object RibbonObjectFromPoint(Point point, ref RibbonObjectType type)
		{
			type = RibbonObjectType.None;
			// Hit testing runs in a fixed order: quick access toolbar, items, contextual captions,
			// active category, caption. Group captions lie inside the caption row, so they must be
			// tested before it.
			if (!m_qat.Hidden && m_qat.Bounds.Contains(point))
			{
				type = RibbonObjectType.QuickAccessToolbar;
				object button = m_qat.ObjectFromPoint(point);
				return button ?? m_qat;
			}
			ICommandObject obj = ObjectFromPoint(point);
			if (obj != null)
			{
				// Every item but the main button counts as a tab, the minimize and tab row buttons
				// included.
				type = obj is MainRibbonButton ? RibbonObjectType.MainButton : RibbonObjectType.Tab;
				return obj;
			}
			for (int i = 0; i < m_contextGroups.Count; i++)
			{
				RibbonContextCategoryGroup group = (RibbonContextCategoryGroup)m_contextGroups[i];
				if (GetContextGroupRect(group).Contains(point))
				{
					type = RibbonObjectType.ContextCategoryGroup;
					return group;
				}
			}
			if (m_activeCategory != null && !m_activeCategory.Hidden && m_activeCategory.Bounds.Contains(point))
			{
				return m_activeCategory.RibbonObjectFromPoint(point, ref type);
			}
			if (m_rectCaption.Contains(point))
			{
				type = RibbonObjectType.Caption;
				return this;
			}
			return null;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right && !GlobalSettings.DesignMode)
			{
				ShowContextMenu(e.Location);
				// Outside design mode, a right click never reaches the base class.
				return;
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			// A double click on a tab minimizes or expands the ribbon.
			RibbonObjectType type = RibbonObjectType.None;
			if (e.Button == MouseButtons.Left && RibbonObjectFromPoint(e.Location, ref type) is TabCommandObject)
			{
				Minimized = !Minimized;
				return;
			}
			base.OnMouseDoubleClick(e);
		}

		#endregion

		#region Context menu and quick access toolbar

		/// <summary>Shows the ribbon's context menu for the command under a point.</summary>
		public void ShowContextMenu(Point point)
		{
			RibbonObjectType type = RibbonObjectType.None;
			object obj = RibbonObjectFromPoint(point, ref type);
			m_contextButton = obj as ToolbarButton;
			m_contextItem = obj as CategoryItem;
			// Tabs, the main button and the minimize button get no quick access toolbar command.
			if (m_contextButton is TabCommandObject || m_contextButton is MainRibbonButton || m_contextButton is MinimizeRibbonButton)
			{
				m_contextButton = null;
			}
			CollapsedCategoryItemButton collapsed = m_contextButton as CollapsedCategoryItemButton;
			// In the ribbon, a collapsed group's button stands for its group. On the quick access
			// toolbar it stays a button, so it can be removed.
			if (collapsed != null && type != RibbonObjectType.QuickAccessToolbar)
			{
				m_contextItem = collapsed.RelatedCategoryItem;
				m_contextButton = null;
			}

			ContextPopupMenuBar menu = new ContextPopupMenuBar();
			menu.ParentRibbonControl = this;
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			if (type == RibbonObjectType.QuickAccessToolbar && m_contextButton != null && !(m_contextButton is QATCustomizeButton))
			{
				AddMenuCommand(menu, LocalizeManager.GetResourceString("ID_RIBBON_REMOVE_FROM_QAT_TXT", culture), RemoveFromQATCommandID, false);
			}
			else if (m_contextButton != null && !m_contextButton.IsSeparator && !(m_contextButton is QATCustomizeButton))
			{
				ToolbarMenuButton menuButton = m_contextButton as ToolbarMenuButton;
				string text = menuButton != null && menuButton.PopupMenuButtons.Count > 0 ? "ID_RIBBON_ADD_MENU_TO_QAT_TXT" : "ID_RIBBON_ADD_TO_QAT_TXT";
				// The entry is disabled when the command cannot be customized or is already on the
				// toolbar.
				AddMenuCommand(menu, LocalizeManager.GetResourceString(text, culture), AddToQATCommandID, false).Enabled =
					m_contextButton.CanAddToCustomizeList && FindQATButton(m_contextButton) == null;
			}
			else if (m_contextItem != null)
			{
				AddMenuCommand(menu, LocalizeManager.GetResourceString("ID_RIBBON_ADD_GROUP_TO_QAT_TXT", culture), AddGroupToQATCommandID, false).Enabled =
					!m_qat.ContainsCategoryItem(m_contextItem);
			}
			AddStandardCustomizeCommands(menu, true);
			// The button or group under the click is kept until ProcessContextMenuCommand runs,
			// which clears it.
			menu.TrackPopupMenu(PointToScreen(point), this, ParentCommandBarManager);
		}

		private static ToolbarMenuButton AddMenuCommand(PopupMenuBar popup, string text, int id, bool separatorBefore)
		{
			// A separator is added only after other entries, so a menu never starts with one.
			if (separatorBefore && popup.ItemCollection.Count > 0)
			{
				ToolbarMenuButton separator = new ToolbarMenuButton();
				separator.IsSeparator = true;
				separator.ExplicitDispose = true;
				popup.ItemCollection.Add(separator);
			}
			ToolbarMenuButton button = new ToolbarMenuButton();
			button.ExplicitDispose = true;
			button.Text = text;
			button.ID = id;
			button.Popup = false;
			popup.ItemCollection.Add(button);
			return button;
		}

		/// <summary>
		/// Adds the ribbon's own commands to a menu: more commands, the position of the quick
		/// access toolbar and minimizing the ribbon (the context menu shows the long texts).
		/// </summary>
		public void AddStandardCustomizeCommands(PopupMenuBar popup, bool contextMenu)
		{
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			// The text names the opposite place, because the command moves the toolbar there.
			string position = m_qatAboveRibbon ?
				(contextMenu ? "ID_RIBBON_QAT_BELOW_LONG_TXT" : "ID_RIBBON_QAT_BELOW_SHORT_TXT") :
				(contextMenu ? "ID_RIBBON_QAT_ABOVE_LONG_TXT" : "ID_RIBBON_QAT_ABOVE_SHORT_TXT");
			if (contextMenu)
			{
				AddMenuCommand(popup, LocalizeManager.GetResourceString(position, culture), QATPositionCommandID, true);
				AddMenuCommand(popup, LocalizeManager.GetResourceString("ID_RIBBON_CUSTOMIZE_QAT_TXT", culture) + "...", CustomizeQATCommandID, false);
			}
			else
			{
				AddMenuCommand(popup, LocalizeManager.GetResourceString("ID_RIBBON_MORE_COMMANDS_TXT", culture), MoreCommandsCommandID, true);
				AddMenuCommand(popup, LocalizeManager.GetResourceString(position, culture), QATPositionCommandID, false);
			}
			AddMenuCommand(popup, LocalizeManager.GetResourceString("ID_RIBBON_MINIMIZE_RIBBON_TXT", culture), MinimizeRibbonCommandID, true).Checked = m_minimized;
		}

		/// <summary>Runs a command of the ribbon's own menus.</summary>
		public void ProcessContextMenuCommand(int commandId)
		{
			switch (commandId)
			{
				case AddToQATCommandID:
					if (m_contextButton != null)
					{
						AddButtonToQAT(m_contextButton);
					}
					break;
				case RemoveFromQATCommandID:
					if (m_contextButton != null)
					{
						RemoveButtonFromQAT(m_contextButton);
					}
					break;
				case AddGroupToQATCommandID:
					if (m_contextItem != null && !m_qat.ContainsCategoryItem(m_contextItem))
					{
						AddButtonToQAT(m_contextItem.DefaultButton);
					}
					break;
				case QATPositionCommandID:
					IsQATAboveRibbon = !IsQATAboveRibbon;
					break;
				case MinimizeRibbonCommandID:
					Minimized = !Minimized;
					break;
				case CustomizeQATCommandID:
				case MoreCommandsCommandID:
					ShowCustomizeDialog();
					break;
			}
			// The context is cleared after any command, unknown IDs included.
			m_contextButton = null;
			m_contextItem = null;
		}

		/// <summary>Opens the options dialog on its customize page.</summary>
		public DialogResult ShowCustomizeDialog()
		{
			using (RibbonOptionsDialog dialog = new RibbonOptionsDialog())
			using (RibbonCustomizeForm page = new RibbonCustomizeForm(this))
			{
				dialog.ParentRibbon = this;
				dialog.AddForm(page);
				return dialog.ShowDialog(FindForm());
			}
		}

		/// <summary>The commands of one category, or of all when category is null: one button per command ID.</summary>
		public ArrayList GetCommandButtons(CategoryPanel category)
		{
			ArrayList buttons = new ArrayList();
			for (int i = 0; i < m_categories.Count; i++)
			{
				CategoryPanel panel = (CategoryPanel)m_categories[i];
				if (category == null || category == panel)
				{
					panel.GetItems(buttons);
				}
			}
			ArrayList result = new ArrayList();
			// Commands are de-duplicated by ID, and the first in category order wins. IDs of 0 or
			// below and contextual categories are left out.
			Hashtable ids = new Hashtable();
			foreach (object obj in buttons)
			{
				ToolbarButton button = obj as ToolbarButton;
				if (button == null || button.IsSeparator || !button.CanAddToCustomizeList || button.ID <= 0 || ids.Contains(button.ID))
				{
					continue;
				}
				ids[button.ID] = button;
				result.Add(button);
			}
			return result;
		}

		/// <summary>Puts a copy of a command on the quick access toolbar (once per command ID).</summary>
		public void AddButtonToQAT(ToolbarButton button)
		{
			if (button == null || FindQATButton(button) != null)
			{
				return;
			}
			ToolbarButton copy = button.Clone() as ToolbarButton;
			copy.Visible = true;
			copy.Hidden = false;
			// On the toolbar the copy is always visible and large.
			copy.MinAllowedCollapseState = ToolbarButtonCollapseState.Large;
			copy.MaxAllowedCollapseState = ToolbarButtonCollapseState.Large;
			copy.CollapseState = ToolbarButtonCollapseState.Large;
			ToolbarGalleryButton gallery = copy as ToolbarGalleryButton;
			if (gallery != null)
			{
				gallery.PopupMode = true;
			}
			m_qat.ItemCollection.Add(copy);
			RelayoutRibbon();
		}

		/// <summary>Takes a command off the quick access toolbar.</summary>
		public void RemoveButtonFromQAT(ToolbarButton button)
		{
			ToolbarButton qatButton = FindQATButton(button);
			if (qatButton != null)
			{
				m_qat.ItemCollection.Remove(qatButton);
				RelayoutRibbon();
			}
		}

		/// <summary>The button of the quick access toolbar for the same command (the same object, ID or group), or null.</summary>
		private ToolbarButton FindQATButton(ToolbarButton button)
		{
			CollapsedCategoryItemButton collapsed = button as CollapsedCategoryItemButton;
			for (int i = 0; i < m_qat.ItemCollection.Count; i++)
			{
				ToolbarButton qatButton = (ToolbarButton)m_qat.ItemCollection[i];
				CollapsedCategoryItemButton qatCollapsed = qatButton as CollapsedCategoryItemButton;
				if (qatButton == button ||
					(collapsed != null && qatCollapsed != null && qatCollapsed.RelatedCategoryItem == collapsed.RelatedCategoryItem) ||
					(collapsed == null && qatCollapsed == null && button.ID > 0 && qatButton.ID == button.ID))
				{
					return qatButton;
				}
			}
			return null;
		}

		#endregion

		#region Commands and lifetime

		protected override bool OnExecuteCommand(CommandBarManager manager, ToolbarButton button)
		{
			ToolbarSysMenuButton sysButton = button as ToolbarSysMenuButton;
			if (sysButton != null)
			{
				// The window buttons on the quick access toolbar act on the active MDI child, or on
				// the form.
				Form form = FindForm();
				// An active MDI child takes the window commands before the form does.
				Form target = form != null && form.ActiveMdiChild != null ? form.ActiveMdiChild : form;
				if (target != null)
				{
					switch (sysButton.ID)
					{
						case SC_MINIMIZE:
							target.WindowState = FormWindowState.Minimized;
							break;
						case SC_MAXIMIZE:
							target.WindowState = FormWindowState.Maximized;
							break;
						case SC_RESTORE:
							target.WindowState = FormWindowState.Normal;
							break;
						case SC_CLOSE:
							target.Close();
							break;
					}
				}
				// System buttons always count as handled, even without a form or with another ID.
				return true;
			}
			return base.OnExecuteCommand(manager, button);
		}

		public override void OnInitComplete()
		{
			for (int i = 0; i < m_categories.Count; i++)
			{
				InitPanel((CategoryPanel)m_categories[i]);
			}
			for (int i = 0; i < m_contextGroups.Count; i++)
			{
				CollectionWithEvents panels = ((RibbonContextCategoryGroup)m_contextGroups[i]).ContextCategories;
				for (int j = 0; j < panels.Count; j++)
				{
					InitPanel((CategoryPanel)panels[j]);
				}
			}
			m_qat.OnInitComplete();
			RelayoutRibbon();
		}

		private static void InitPanel(CategoryPanel panel)
		{
			for (int i = 0; i < panel.CategoryItems.Count; i++)
			{
				CategoryItem item = panel.CategoryItems[i] as CategoryItem;
				if (item != null)
				{
					// Items learn their panel before the panel's own initialization runs.
					item.RelatedPanel = panel;
				}
			}
			panel.OnInitComplete();
		}

		public override void OnUserPreferenceChanged()
		{
			for (int i = 0; i < m_categories.Count; i++)
			{
				((CategoryPanel)m_categories[i]).OnUserPreferenceChanged();
			}
			m_qat.OnUserPreferenceChanged();
			RelayoutRibbon();
		}

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			if (m_backstageView != null && m_backstageView.Parent == null && Parent != null && !GlobalSettings.DesignMode)
			{
				Parent.Controls.Add(m_backstageView);
			}
			// Both parent and handle changes hook the form, since either can come first.
			HookParentForm();
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			HookParentForm();
			RelayoutRibbon();
		}

		/// <summary>Follows the activation of the form (NativeParent) so the ribbon draws active or inactive.</summary>
		private void HookParentForm()
		{
			Form form = Parent as Form;
			// Only a Form parent with a handle is followed, and never in design mode.
			if (form == null || GlobalSettings.DesignMode || !form.IsHandleCreated)
			{
				return;
			}
			if (m_nativeParent == null)
			{
				m_nativeParent = new NativeParent(this);
			}
			// The window is hooked again only when the form's handle changed, releasing the old
			// one first.
			if (m_nativeParent.Handle != form.Handle)
			{
				if (m_nativeParent.Handle != IntPtr.Zero)
				{
					m_nativeParent.ReleaseHandle();
				}
				m_nativeParent.AssignHandle(form.Handle);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The form's window is released so its messages no longer reach the disposed
				// ribbon.
				if (m_nativeParent != null && m_nativeParent.Handle != IntPtr.Zero)
				{
					m_nativeParent.ReleaseHandle();
				}
				m_keyTipManager.Dispose();
				m_categories.CollectionChanged -= new CollectionChangedHandler(OnCategoriesChanged);
				m_contextGroups.CollectionChanged -= new CollectionChangedHandler(OnContextGroupsChanged);
				m_tabElements.CollectionChanged -= new CollectionChangedHandler(OnTabElementsChanged);
			}
			base.Dispose(disposing);
		}

		#endregion
	}
}
