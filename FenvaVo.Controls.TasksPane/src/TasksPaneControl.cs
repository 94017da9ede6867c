/*
 * A tabbed task pane: a WinForms control that holds a collection of TasksPanePage children and
 * shows one of them below a docked toolbar. The toolbar has Back, Forward and Home buttons and a
 * stretching title button that shows the active page's name, and CreatePopupMenu and
 * CreateHistoryPopupMenu build popup menus of pages and history. Every page switch goes through
 * the TasksActivePage setter. The toolbar handler and the menu click handlers keep a browser-style
 * history list, and the enabled state of Back and Forward, in step with it. Layout metrics come
 * from the visual manager unless CustomMargins is on; then stored values override them, and the
 * ShouldSerialize methods write them out. EndInit must run after pages are loaded, because it
 * seeds the history and the Home target with the active page.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Resources;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using System.Xml.Serialization;

using FenvaVo.Shared;
using FenvaVo.Shared.Localization;
using FenvaVo.Visualization;
using FenvaVo.Controls.Shared;

namespace FenvaVo.Controls.TasksPane
{
	#region TaskPane Control implementation

	[Designer(typeof(TasksPaneControlDesigner))]
	[LicenseProvider(typeof(DORVANEXLicenseProvider))]
	[ToolboxBitmap(typeof(TasksPaneControl))]
	[Description("Provides FenvaVo TasksPaneControl and other user interface elements")]
	public class TasksPaneControl : Control, IVisualizationProvider, ISupportInitialize, IMessageFilter
	{
		#region constructors
		/// <summary>
		/// If Init throws, the finally block disposes the partly built control before the exception
		/// propagates. Calling base.Dispose directly bypasses this class's override and its
		/// InternalDispose step.
		/// </summary>
		public TasksPaneControl()
		{
			bool bSuccess = false;
			try
			{
				Init();
				bSuccess = true;
			}
			finally
			{
				if (!bSuccess)
				{
					base.Dispose(true);
				}
			}
		}
		#endregion constructors
		#region dispose
	    /// <summary>
	    /// The try/finally disposes the base control even when unregistering from the message
	    /// filter throws. The finalizer path (disposing false) touches no other managed object and
	    /// goes straight to the base.
	    /// </summary>
	    [HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					InternalDispose();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
		/// <summary>
		/// Mirrors the registration in Init: both are skipped in global design mode, so
		/// registration and removal stay paired.
		/// </summary>
		private void InternalDispose()
		{
			if (!GlobalSettings.DesignMode)
			{
				MessageFilter.GetInstance().UnRegisterObject(this);
			}
		}
		#endregion dispose
		#region common implementation

		/// <summary>
		/// Tag payload for history menu items. It holds the page to activate, its index in the
		/// history list, and whether the item came from the Back (true) or the Forward menu;
		/// TasksPagesHistoryMenuItemClick reads all three.
		/// </summary>
		public class TasksPageInfo
		{
			private TasksPanePage m_TaskPage;
			private int m_PageIndex;
			public bool BackHistory;

			public TasksPanePage TaskPage
			{
				get
				{
					return m_TaskPage;
				}
				set
				{
					m_TaskPage = value;
				}

			}

			public int PageIndex
			{
				get
				{
					return m_PageIndex;
				}
				set
				{
					m_PageIndex = value;
				}
			}
		};

		/// <summary>
		/// Builds the control's children and defaults; the constructor calls it first, so every
		/// other member can rely on the toolbar, page collection and history list. License
		/// validation runs before anything else, so a failed LicenseManager.Validate aborts
		/// construction with an exception.
		/// </summary>
		public void Init()
		{		
			//init license
			m_license = LicenseManager.Validate(typeof(TasksPaneControl), this);

			//add to message filter		
			if (!GlobalSettings.DesignMode)
			{
				MessageFilter.GetInstance().RegisterObject(this);
			}

			//create collection
			m_items = new TasksPanePagesCollection(this);
			m_acvivePage = null;
			
			//init toolbar
			m_toolbar = new TasksPaneToolBar();
			// Parenting makes the toolbar a child of the pane. With Dock set to Top further down,
			// it fills the strip that AdjustLayout subtracts from the page bounds.
			m_toolbar.Parent = this;
			m_toolbar.ExecuteCommand += new ExecuteCommandEventHandler(OnToolbarButtonClick);
			m_items.CollectionChanged += new CollectionChangedHandler(OnItemCollectionChanged);

			// Init Buttons
			m_popupMenu = null;
			
			// Load embedded toolbar icons:
			Assembly myAssembly = Assembly.GetExecutingAssembly();
			// Everything after this check is initialised only inside this block: the toolbar
			// buttons, the history list and the default settings.
			if (myAssembly != null)
			{
				ResourceManager infragisticsResources = new ResourceManager("FenvaVo.Controls.TasksPane.Images", myAssembly);
				m_StandardBackImage = infragisticsResources.GetObject("Back") as Bitmap;
				// The RGB 192,192,192 key is both the initial TransparentColor and the value
				// ShouldSerializeTransparentColor treats as the default. Its pixels are cleared
				// from each standard image right after loading.
				m_transparentColor = Color.FromArgb(192, 192, 192); 
				Color colorTransparent = Color.FromArgb(192, 192, 192);
				m_StandardBackImage.MakeTransparent(colorTransparent);
				
				m_StandardForwardImage = infragisticsResources.GetObject("Forward") as Bitmap;
				m_StandardForwardImage.MakeTransparent(colorTransparent);
				
				m_StandardHomeImage = infragisticsResources.GetObject("Home") as Bitmap;
				m_StandardHomeImage.MakeTransparent(colorTransparent);
				
				Bitmap bitmapClose = infragisticsResources.GetObject("Close") as Bitmap;
				bitmapClose.MakeTransparent(colorTransparent);
				
				// Init ToolBar buttons
				buttonBack = new TasksPaneToolbarButton(); 
				buttonBack.ID = COMMAND_BACK;
				buttonBack.Enabled = false;
				buttonBack.Text="Back";
				
				buttonForward = new TasksPaneToolbarButton();
				buttonForward.ID = COMMAND_FORWARD;
				buttonForward.Enabled = false;
				buttonForward.Text ="Forward";

				buttonHome = new TasksPaneToolbarButton();
				buttonHome.ID = COMMAND_HOME;
				buttonHome.Text ="Home";
				
				// Buttons get clones, so the standard bitmaps stay untouched originals.
				// UseCustomImages and the image setters clone them again when they restore the
				// defaults.
				buttonBack.HiColorImage = (Bitmap)m_StandardBackImage.Clone();
				buttonForward.HiColorImage = (Bitmap)m_StandardForwardImage.Clone();
				buttonHome.HiColorImage = (Bitmap)m_StandardHomeImage.Clone();

				TasksPaneToolbarButton buttonS1 = new TasksPaneToolbarButton();
				buttonS1.IsSeparator = true;

				// Stretching title button; the TasksActivePage setter replaces this placeholder
				// text with the active page's Text.
				buttonMenu = new TasksPaneToolbarButton(); 
				buttonMenu.ID = COMMAND_MENU;
				buttonMenu.CanStretch=true;
				buttonMenu.Text="TasksPane";

				// CreatePopupMenu and OnMenuSizeChanged apply this fixed popup width. AdjustLayout
				// subtracts the toolbar height from the page area when the toolbar is shown.
				nPopupMenuWidth = 150;
				nToolbarHeight = 24;

				// The order of addition is the toolbar's left-to-right order: Back, Forward, Home,
				// separator, then the title button.
				m_toolbar.ItemCollection.Add(buttonBack);
				m_toolbar.ItemCollection.Add(buttonForward);
				m_toolbar.ItemCollection.Add(buttonHome);
				m_toolbar.ItemCollection.Add(buttonS1);
				m_toolbar.ItemCollection.Add(buttonMenu);

				m_toolbar.AdjustLayout();	

				m_toolbar.Dock = DockStyle.Top;
				m_toolbar.Height = nToolbarHeight;

				// History
				m_historyList = new ArrayList();
				m_nMaxHistorySize = 10;
				m_indexCurrent = -1;
				
				// Init
				m_BackImage = null;
				m_ForwardImage = null;
				m_HomeImage = null;
				
				m_useCustomMargins = false;
				m_useCustomImages = false;
				m_bHistoryMenuButtons = false;

				// -1 marks a layout value as never set. CustomMargins fills such values from the
				// visual manager when custom mode is switched on, and the ShouldSerialize methods
				// skip them.
				m_nVertMargin = -1;
				m_nHorzMargin = -1;

				m_nGroupCaptionHeight = -1;
				m_nGroupCaptionVertOffset = -1;
				m_nGroupCaptionHorzOffset = -1;

				m_nGroupVertOffset = -1;
				// Unlike its neighbours this starts at 1, matching the fixed value the
				// GroupIconHorzOffset getter returns outside custom mode.
				m_nGroupIconHorzOffset = 1;

				m_nTasksHorzOffset = -1;
				m_nTasksIconHorzOffset = -1;
				m_nTasksIconVertOffset = -1;
		
				m_bShowToolbar = true;
				m_toolTips = true;

				m_bCanCollapse = true;
				m_bUseAnimation = false;
				m_bUseScrollButtons = false;
				// Stays false until EndInit; while false, the layout setters skip their half-width
				// check.
				m_binitComplete = false;
			}
		}
		#endregion common implementation
		/// <summary>
		/// Re-runs scroll and layout on every page, visible or hidden, so a hidden page is already
		/// sized for the current settings when it is shown. bUpdate then repaints only the active
		/// page; passing false, as OnCreateControl does, recalculates without forcing a repaint.
		/// </summary>
		protected void AdjustInternal(bool bUpdate)
		{
			for (int i = 0; i < m_items.Count; ++i)
			{
				TasksPanePage panePage = m_items[i];
				panePage.AdjustScroll();
				panePage.AdjustLayout();
			}
	
			// Refresh content:
			if (bUpdate && TasksActivePage != null)
			{
				TasksActivePage.Refresh();
			}
		}

		#region Members variables
		/// <summary>
		/// Command IDs given to the toolbar buttons in Init and matched against
		/// ExecuteCommandEventArgs.CommandID in OnToolbarButtonClick.
		/// </summary>
		private const int COMMAND_BACK = 1;
		private const int COMMAND_FORWARD = 2;
		private const int COMMAND_HOME = 3;
		private const int COMMAND_MENU = 4;

		private License m_license = null;
		private TasksPanePagesCollection m_items = null;
		/// <summary>
		/// The page currently shown; only the TasksActivePage setter changes it.
		/// </summary>
		private TasksPanePage m_acvivePage = null;
		// local VS usage values
		private VisualStyle m_visualStyle;
		private bool m_useGlobalVisualManager;
		private bool m_useCustomImages = false;
		private TasksPaneToolBar m_toolbar = null;
		/// <summary>
		/// Holds the menu built most recently by CreatePopupMenu or CreateHistoryPopupMenu;
		/// ShowPagePopupMenu, ClosePopup and OnMenuSizeChanged act on it.
		/// </summary>
		public ContextMenuStrip m_popupMenu = null;
		private bool m_bShowToolbar;
		private bool m_toolTips;
		// history
		public TasksPaneToolbarButton buttonBack = null;
		public TasksPaneToolbarButton buttonForward = null;
		public TasksPaneToolbarButton buttonMenu = null;
		public TasksPaneToolbarButton buttonHome = null;

		public ArrayList m_historyList = null;
		public int m_nMaxHistorySize;
		public int m_indexCurrent;

		private System.Drawing.Bitmap m_StandardBackImage;
		private System.Drawing.Bitmap m_StandardForwardImage;
		private System.Drawing.Bitmap m_StandardHomeImage;	
			
		private System.Drawing.Bitmap m_BackImage;
		private System.Drawing.Bitmap m_ForwardImage;
		private System.Drawing.Bitmap m_HomeImage;		
		private System.Drawing.Color m_transparentColor;
		private int nPopupMenuWidth;
		private int nToolbarHeight;
		private bool m_useCustomMargins;
		private bool m_bHistoryMenuButtons;
		private int m_nHorzMargin;
		private int m_nVertMargin;
		private int m_nGroupCaptionHeight;
		private int m_nGroupCaptionVertOffset;
		private int m_nGroupCaptionHorzOffset;
		private int m_nGroupVertOffset;
		private int m_nGroupIconHorzOffset;
		private int m_nTasksHorzOffset;
		private int m_nTasksIconHorzOffset;
		private int m_nTasksIconVertOffset;
		private bool m_bCanCollapse;
		private bool m_bUseAnimation;
		private bool m_bUseScrollButtons;
		private bool m_binitComplete;
		#endregion Members variables
		#region Control Methods and Properties

		[Browsable(false)]
		public TasksPaneToolBar Toolbar
		{
			get
			{
				return m_toolbar;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TasksPanePagesCollection ItemsCollection
		{
			get
			{
				return m_items;
			}
			set
			{
				m_items = value;
			}
		}

		public TasksPanePage TasksActivePage
		{
			get
			{
				return m_acvivePage;
			}
			// Null and the already-active page are ignored, so selecting the same page again
			// causes no relayout or designer selection change. Otherwise the setter hides the old
			// page, shows the new one, copies its Text to the title button and checks its menu
			// item. It then hides every other page in the collection. History is left alone:
			// callers that navigate record it themselves.
			set
			{
				if (value == null)
				{
					return;
				}

				TasksPanePage lastPage = m_acvivePage;
				if (lastPage != null && lastPage.Equals(value))
				{
					return;
				}

				TasksPanePage oldActivePage = m_acvivePage;
				if (oldActivePage != null)
				{
					oldActivePage.Visible = false;
				}

				m_acvivePage = value;
				buttonMenu.Text = value.Text;

				m_acvivePage.Visible = true;
				if (m_acvivePage.MenuItem != null)
				{
					m_acvivePage.MenuItem.Checked = true;
				}

				for (int i = 0; i < m_items.Count; ++i)
				{
					TasksPanePage panePage = m_items[i];
					if (panePage != null && !panePage.Equals(m_acvivePage))
					{
						panePage.Visible = false;
					}
				}

				// The control's layout runs first, so the active page already has its new bounds
				// when its own AdjustLayout runs.
				AdjustLayout();

				TasksPanePage activePage = m_acvivePage;
				if (activePage != null)
				{
					activePage.AdjustLayout();
				}

				// In the designer, selecting the page lets the selection and property grid follow
				// the page switch.
				if (DesignMode)
				{
					// *** notify designer on change
					ISelectionService isSel = GetService(typeof (ISelectionService)) as ISelectionService;
					if (isSel != null)
					{
						ArrayList selection = new ArrayList();
						selection.Add(m_acvivePage);
						isSel.SetSelectedComponents(selection);
					}
				}
			}
		}
		#endregion
		#region Settings Properties

		// common settings properties
		[Category("Behavior")]
		[DefaultValue(true)]
		public bool ShowToolbar
		{
			get
			{
				return m_bShowToolbar;
			}
			// The setter also relayouts, because AdjustLayout moves the page below the toolbar
			// only while ShowToolbar is true.
			set
			{
				m_bShowToolbar = value;
				Toolbar.Visible = value;
				AdjustLayout();
			}
		}
		[Category("Behavior")]
		[DefaultValue(true)]
		public bool ShowToolbarToolTips
		{
			get
			{
				return m_toolTips;
			}
			set
			{
				m_toolTips = value;
			}
		}
		
		[Category("Behavior")]
		[DefaultValue(true)]
		public bool CanCollapse
		{
			get
			{
				return m_bCanCollapse;
			}
			// Pushes the flag into each page in the collection before the relayout, so every page
			// recalculates with the new value.
			set
			{
				m_bCanCollapse = value;
				for (int i = 0; i < m_items.Count; ++i)
				{
					m_items[i].CanCollapse = value;
				}

				AdjustInternal(true);
			}
		}
		[Category("Behavior")]
		[DefaultValue(false)]
		public bool UseAnimation
		{
			get
			{
				return m_bUseAnimation;
			}
			set
			{
				m_bUseAnimation = value;

				AdjustInternal(true);
			}
		}

		[DefaultValue(false)]
		public bool UseScrollButtons
		{
			get
			{
				return m_bUseScrollButtons;
			}
			set
			{
				m_bUseScrollButtons = value;
				for (int i = 0; i < m_items.Count; ++i)
				{
					m_items[i].UseScrollButtons = value;
				}

				AdjustInternal(true);
				Invalidate();
			}
		}

		#endregion
		#region History Properties

		[Category("Behavior")]
		[DefaultValue(10)]
		public int MaxHistory
		{
			get
			{
				return m_nMaxHistorySize;
			}
			// Values below 5 are ignored silently: setting 3 keeps the previous maximum. The
			// history handlers trim only when the count exceeds this value and then append, so
			// with 10 the list settles at 11 entries.
			set
			{
				if (value >= 5)
				{
					m_nMaxHistorySize = value;
				}
			}
		}
		[Category("Behavior")]
		[DefaultValue(false)]
		public bool HistoryMenuButtons
		{
			get
			{
				return m_bHistoryMenuButtons;
			}
			set
			{
				m_bHistoryMenuButtons = value;
				if (Toolbar != null)
				{
					Toolbar.AdjustLayout();
					Toolbar.Refresh();
				}
			}
		}

		#endregion
		#region Visualozation Properties

		public VisualStyle VisualStyle
		{
			// While the global manager is in use, the global style wins and the stored style is
			// not consulted.
			get
			{
				if (UseGlobalVisualManager)
				{
					return VisualManager.CurrentVisualStyle;
				}
				else
				{
					return m_visualStyle;
				}
			}
			// Ignored while the global manager is in use; it repaints only on an actual change of
			// style.
			set
			{
				if (!UseGlobalVisualManager)
				{
					if (value != m_visualStyle)
					{
						m_visualStyle = value;
						
						Refresh();
					}
				}
			}
		}

		public bool UseGlobalVisualManager
		{
			get
			{
				return m_useGlobalVisualManager;
			}
			set
			{
				// Switching on copies the global style into m_visualStyle, so a later switch back
				// to local styling starts from the same look.
				m_useGlobalVisualManager = value;
				if (value)
				{
					m_visualStyle = VisualManager.CurrentVisualStyle;
				}

				TasksPanePage activePage = m_acvivePage;
				if (activePage != null)
				{
					activePage.Refresh();
				}

				Refresh();
			}
		}
		
		[DefaultValue(false)]
		[Category("Custom Toolbar Images")]
		public bool UseCustomImages
		{
			get
			{
				return m_useCustomImages;
			}
			// On true, each custom image that is set replaces the matching button image, and an
			// unset one leaves that button as it is. On false, all three buttons get fresh clones
			// of the standard images.
			set
			{
				if (value)
				{
					m_useCustomImages = true;

					if (m_BackImage != null)
					{
						buttonBack.HiColorImage = m_BackImage.Clone() as Bitmap;
					}
					if (m_ForwardImage != null)
					{
						buttonForward.HiColorImage = m_ForwardImage.Clone() as Bitmap;
					}
					if (m_HomeImage != null)
					{
						buttonHome.HiColorImage = m_HomeImage.Clone() as Bitmap;
					}
				}
				else
				{
					m_useCustomImages = false;

					buttonBack.HiColorImage = m_StandardBackImage.Clone() as Bitmap;
					buttonForward.HiColorImage = m_StandardForwardImage.Clone() as Bitmap;
					buttonHome.HiColorImage = m_StandardHomeImage.Clone() as Bitmap;
				}

				if (Toolbar != null)
				{
					Toolbar.Refresh();
				}
			}
		}
		[Category("Custom Toolbar Images")]
		public virtual Color TransparentColor
		{
			get
			{
				return m_transparentColor;
			}
			// Only the stored custom bitmaps are reprocessed. Images already on the buttons are
			// separate clones and change only when a setter or UseCustomImages assigns a new
			// clone. MakeTransparent clears only pixels of the new color, so pixels cleared for an
			// earlier key stay transparent.
			set
			{
				if (value != m_transparentColor)
				{
					m_transparentColor = value;
					
					MakeTransparentImage(m_BackImage);
					MakeTransparentImage(m_ForwardImage);
					MakeTransparentImage(m_HomeImage);
				}
			}
		}

		[Category("Custom Toolbar Images")]
		public virtual System.Drawing.Bitmap BackImage
		{
			get
			{
				return m_BackImage;
			}
			// The stored bitmap is a clone, so the caller keeps its own object, and the control
			// disposes only its copy when that copy is replaced. With custom images on, the button
			// gets yet another clone. With them off, clearing with null puts the standard image
			// back on the button.
			set
			{
				if (value != m_BackImage)
				{
					if (m_BackImage != null)
					{
						m_BackImage.Dispose();
						m_BackImage = null;
					}
					if (value != null)
					{
						Bitmap bmp = value.Clone() as Bitmap;
						m_BackImage = bmp;

						MakeTransparentImage(bmp);

						if (m_useCustomImages)
						{
							buttonBack.HiColorImage = m_BackImage.Clone() as Bitmap;	
						}
					}
					else
					{
						if (!m_useCustomImages)
						{
							buttonBack.HiColorImage = m_StandardBackImage.Clone() as Bitmap;	
						}
						Toolbar.Refresh();
					}
				}
			}
		}
		[Category("Custom Toolbar Images")]
		public virtual System.Drawing.Bitmap ForwardImage
		{
			get
			{
				return m_ForwardImage;
			}
			// Same ownership rules as BackImage; the toolbar is refreshed after both the set and
			// the clear branch.
			set
			{
				if (value != m_ForwardImage)
				{
					if (m_ForwardImage != null)
					{
						m_ForwardImage.Dispose();
						m_ForwardImage = null;
					}
					if (value != null)
					{
						Bitmap bmp = value.Clone() as Bitmap;
						m_ForwardImage = bmp;

						MakeTransparentImage(bmp);

						if (m_useCustomImages)
						{
							buttonForward.HiColorImage = m_ForwardImage.Clone() as Bitmap;	
						}
					}
					else
					{
						if (!m_useCustomImages)
						{
							buttonForward.HiColorImage = m_StandardForwardImage.Clone() as Bitmap;
						}
					}
					Toolbar.Refresh();
				}
			}
		}
		[Category("Custom Toolbar Images")]
		public virtual System.Drawing.Bitmap HomeImage
		{
			get
			{
				return m_HomeImage;
			}
			// Clearing with null restores the standard Home image whether or not custom images are
			// on. The toolbar is invalidated here rather than refreshed.
			set
			{
				if (value != m_HomeImage)
				{
					if (m_HomeImage != null)
					{
						m_HomeImage.Dispose();
						m_HomeImage = null;
					}
					if (value != null)
					{
						Bitmap bmp = value.Clone() as Bitmap;
						m_HomeImage = bmp;

						MakeTransparentImage(bmp);

						if (m_useCustomImages)
						{
							buttonHome.HiColorImage = m_HomeImage.Clone() as Bitmap;	
						}		
					}
					else
					{
						buttonHome.HiColorImage = m_StandardHomeImage.Clone() as Bitmap;
					}
					if (Toolbar != null)
					{
						Toolbar.Invalidate();
					}
				}
			}
		}
		
		/// <summary>
		/// Color.Empty means no transparency key. Null images are skipped, so the image setters and
		/// TransparentColor can pass their fields without checking them.
		/// </summary>
		public void MakeTransparentImage(Bitmap image)
		{
			if (image != null && m_transparentColor != Color.Empty)
			{
				image.MakeTransparent(m_transparentColor);
			}
		}
		#endregion
		#region Layout Properties

		[DefaultValue(false)]
		[Category("Layout")]
		public bool CustomMargins
		{
			get
			{
				return m_useCustomMargins;
			}
			// Acts only on an actual change. Switching on seeds every value still at -1 from the
			// current visual manager, so custom mode starts from the style's own metrics: if the
			// style reports a vertical margin of 6, VertMargin becomes 6 instead of -1. Values set
			// earlier are kept. Switching off keeps the stored values, but the getters stop
			// reading them.
			set
			{
				if (m_useCustomMargins != value)
				{
					m_useCustomMargins = value;

					if (value)
					{
						if (m_nVertMargin == -1)
						{
							m_nVertMargin = GetVisualManager().GetTasksPaneVertMargin();
						}

						if (m_nHorzMargin == -1)
						{
							m_nHorzMargin = GetVisualManager().GetTasksPaneHorzMargin();
						}

						if (m_nGroupCaptionHeight == -1)
						{
							m_nGroupCaptionHeight = GetVisualManager().GetTasksPaneGroupCaptionHeight();
						}

						if (m_nGroupCaptionVertOffset == -1)
						{
							m_nGroupCaptionVertOffset = GetVisualManager().GetTasksPaneGroupCaptionVertOffset();
						}

						if (m_nGroupCaptionHorzOffset == -1)
						{
							m_nGroupCaptionHorzOffset = GetVisualManager().GetTasksPaneGroupCaptionHorzOffset();
						}

						if (m_nGroupVertOffset == -1)
						{
							m_nGroupVertOffset = GetVisualManager().GetTasksPaneGroupVertOffset();
						}

						if (m_nTasksHorzOffset == -1)
						{
							m_nTasksHorzOffset = GetVisualManager().GetTasksPaneTaskHorzOffset();
						}

						if (m_nTasksIconHorzOffset == -1)
						{
							m_nTasksIconHorzOffset = GetVisualManager().GetTasksPaneIconHorzOffset();
						}

						if (m_nTasksIconVertOffset == -1)
						{
							m_nTasksIconVertOffset = GetVisualManager().GetTasksPaneIconVertOffset();
						}
					}

					AdjustInternal(true);
				}
			}
		}
		
		[DefaultValue(-1)]
		[Category("Layout")]
		public int HorzMargin
		{
			// Outside custom mode the value always comes live from the visual manager, so a style
			// change moves it without any stored state.
			get
			{
				if (!CustomMargins)
				{
					return GetVisualManager().GetTasksPaneHorzMargin();
				}
				else
				{
					return m_nHorzMargin;
				}
			}
			// Outside custom mode, once EndInit has run, a value above half the client width
			// returns early (for example 120 on a 200-pixel-wide pane). In every case a value is
			// stored only in custom mode and only when it is non-negative. So -1 can never reset
			// the sentinel, and assignments outside custom mode have no effect.
			set
			{
				if (!CustomMargins && m_binitComplete)
				{
					Rectangle rect = ClientRectangle;

					if (value > rect.Width/2)
					{
						return;
					}
				}

				if (CustomMargins && value >= 0)
				{
					m_nHorzMargin = value;
					AdjustInternal(true);
				}
			}
		}

		[DefaultValue(-1)]
		[Category("Layout")]
		public int VertMargin
		{
			get
			{
				if (!CustomMargins)
				{
					return GetVisualManager().GetTasksPaneVertMargin();
				}
				else
				{
					return m_nVertMargin;
				}
			}
			// Same storing rule as HorzMargin: kept only in custom mode and when non-negative,
			// followed by a relayout of all pages.
			set
			{
				if (!CustomMargins && m_binitComplete)
				{
					Rectangle rect = ClientRectangle;

					if (value > rect.Width/2)
					{
						return;
					}
				}

				if (CustomMargins && value >= 0)
				{
					m_nVertMargin = value;
					AdjustInternal(true);
				}
			}
		}

		[Category("Layout")]
		[DefaultValue(-1)]
		public int GroupCaptionHeight
		{
			get
			{
				if (!CustomMargins)
				{
					return GetVisualManager().GetTasksPaneGroupCaptionHeight();
				}
				else
				{
					return m_nGroupCaptionHeight;
				}
			}
			// Setting this is meaningful only with CustomMargins on; the getter otherwise returns
			// the style's caption height.
			set
			{
				if (!CustomMargins && m_binitComplete)
				{
					Rectangle rect = ClientRectangle;

					if (value > rect.Width/2)
					{
						return;
					}
				}

				if (CustomMargins && value >= 0)
				{
					m_nGroupCaptionHeight = value;
					AdjustInternal(true);
				}
			}
		}
		
		[Category("Layout")]
		[DefaultValue(-1)]
		public int GroupCaptionVertOffset
		{
			get
			{
				if (!CustomMargins)
				{
					return GetVisualManager().GetTasksPaneGroupCaptionVertOffset();
				}
				else
				{
					return m_nGroupCaptionVertOffset;
				}
			}
			set
			{
				if (!CustomMargins && m_binitComplete)
				{
					Rectangle rect = ClientRectangle;

					if (value > rect.Width/2)
					{
						return;
					}
				}

				if (CustomMargins && value >= 0)
				{
					m_nGroupCaptionVertOffset = value;
					AdjustInternal(true);
				}
			}
		}
		
		[Category("Layout")]
		[DefaultValue(-1)]
		public int GroupCaptionHorzOffset
		{
			get
			{
				if (!CustomMargins)
				{
					return GetVisualManager().GetTasksPaneGroupCaptionHorzOffset();
				}
				else
				{
					return m_nGroupCaptionHorzOffset;
				}
			}
			set
			{
				if (!CustomMargins && m_binitComplete)
				{
					Rectangle rect = ClientRectangle;

					if (value > rect.Width/2)
					{
						return;
					}
				}

				if (CustomMargins && value >= 0)
				{
					m_nGroupCaptionHorzOffset = value;
					AdjustInternal(true);
				}
			}
		}

		[DefaultValue(-1)]
		[Category("Layout")]
		public int GroupVertOffset
		{
			get
			{
				if (!CustomMargins)
				{
					return GetVisualManager().GetTasksPaneGroupVertOffset();
				}
				else
				{
					return m_nGroupVertOffset;
				}
			}
			set
			{
				if (!CustomMargins && m_binitComplete)
				{
					Rectangle rect = ClientRectangle;

					if (value > rect.Width/2)
					{
						return;
					}
				}

				if (CustomMargins && value >= 0)
				{
					m_nGroupVertOffset= value;
					AdjustInternal(true);
				}
			}
		}
		
		[Category("Layout")]
		[DefaultValue(1)]
		public int GroupIconHorzOffset
		{
			// Outside custom mode this returns a fixed 1 instead of asking the visual manager.
			get
			{
				if (!CustomMargins)
				{
					return 1;
				}
				else
				{
					return m_nGroupIconHorzOffset;
				}
			}
			set
			{
				if (!CustomMargins && m_binitComplete)
				{
					Rectangle rect = ClientRectangle;

					if (value > rect.Width/2)
					{
						return;
					}
				}

				if (CustomMargins && value >= 0)
				{
					m_nGroupIconHorzOffset= value;
					AdjustInternal(true);
				}
			}
		}
		
		[Category("Layout")]
		[DefaultValue(-1)]
		public int TasksHorzOffset
		{
			get
			{
				if (!CustomMargins)
				{
					return GetVisualManager().GetTasksPaneTaskHorzOffset();
				}
				else
				{
					return m_nTasksHorzOffset;
				}
			}
			set
			{
				if (!CustomMargins && m_binitComplete)
				{
					Rectangle rect = ClientRectangle;

					if (value > rect.Width/2)
					{
						return;
					}
				}

				if (CustomMargins && value >= 0)
				{
					m_nTasksHorzOffset = value;
					AdjustInternal(true);
				}
			}
		}
		
		[Category("Layout")]
		[DefaultValue(-1)]
		public int TasksIconHorzOffset
		{
			get
			{
				if (!CustomMargins)
				{
					return GetVisualManager().GetTasksPaneIconHorzOffset();
				}
				else
				{
					return m_nTasksIconHorzOffset;
				}
			}
			set
			{
				if (!CustomMargins && m_binitComplete)
				{
					Rectangle rect = ClientRectangle;

					if (value > rect.Width/2)
					{
						return;
					}
				}

				if (CustomMargins && value >= 0)
				{
					m_nTasksIconHorzOffset = value;
					AdjustInternal(true);
				}
			}
		}
		
		[Category("Layout")]
		[DefaultValue(-1)]
		public int TasksIconVertOffset
		{
			get
			{
				if (!CustomMargins)
				{
					return GetVisualManager().GetTasksPaneIconVertOffset();
				}
				else
				{
					return m_nTasksIconVertOffset;
				}
			}
			set
			{
				if (!CustomMargins && m_binitComplete)
				{
					Rectangle rect = ClientRectangle;

					if (value > rect.Width/2)
					{
						return;
					}
				}

				if (CustomMargins && value >= 0)
				{
					m_nTasksIconVertOffset= value;
					AdjustInternal(true);
				}
			}
		}
	
		#endregion
		#region Init/Adjuc methods:

		public virtual void AdjustLayout()
		{
			// The stretching title button of the toolbar follows the pane's width.
			Toolbar.AdjustLayout();

			// Resize selected TasksPanePage:
			if (TasksActivePage != null)
			{
				// Example: a 200×400 client area with a 24-pixel toolbar shown gives page bounds
				// (0, 24, 200, 376); with the toolbar hidden the page gets the whole area.
				Rectangle rectPage = ClientRectangle;

				if (ShowToolbar)
				{
					rectPage.Y += Toolbar.Height;
					rectPage.Height -= Toolbar.Height;
				}

				if (TasksActivePage.Bounds != rectPage)
				{
					TasksActivePage.Bounds = rectPage;
				}
			}
		}

		/// <summary>
		/// Adds the page, then relayouts. The first page added to an empty pane becomes active;
		/// later pages leave the active page unchanged.
		/// </summary>
		public virtual void AddPage(TasksPanePage page)
		{
			m_items.Add(page);

			AdjustLayout();
			if (m_acvivePage == null)
			{
				TasksActivePage = page;
			}
		}
		#endregion
		#region Message handling methods:

		/// <summary>
		/// The three branches test distinct command IDs, so one click runs at most one of them;
		/// COMMAND_MENU is not handled here.
		/// </summary>
		protected void OnToolbarButtonClick(object sender, ExecuteCommandEventArgs e)
		{
			if ((e.CommandID == COMMAND_HOME) && (m_items.Count > 0))
			{
				// The Home target is the page EndInit stored in the button's Tag. Without one (no
				// active page at EndInit), Home just activates the first page and records nothing
				// in the history.
				TasksPanePage newPage = buttonHome.Tag as TasksPanePage;
				if (newPage != null)
				{
					if (TasksActivePage != null && newPage.Equals(TasksActivePage))
					{
						return;
					}

					TasksActivePage = newPage;

					// Moving to a new page drops the forward part of the history, trims the oldest
					// entry when over the limit, then appends. Example: history [A,B,C,D] with
					// current index 1 (B) gives nSizeToEnd = 4-1-1 = 2, so C and D are removed and
					// Home's page is appended at index 2.
					int nSavedCurrent = m_indexCurrent;
					int nSizeToEnd = m_historyList.Count - nSavedCurrent - 1;

					if (nSizeToEnd > 0)
					{
						m_historyList.RemoveRange(nSavedCurrent + 1, nSizeToEnd);
					}

					if (m_historyList.Count > m_nMaxHistorySize)
					{
						m_historyList.RemoveAt(0);
					}

					// ArrayList.Add returns the new entry's index, so the current index points at
					// the page just added even after RemoveAt(0) shifted the list.
					m_indexCurrent = m_historyList.Add(newPage);

					buttonBack.Enabled = true;
					buttonForward.Enabled = false;

					Toolbar.Invalidate();
				}
				else if (m_items.Count > 0)
				{
					// set first page as active
					TasksPanePage firstItem = m_items[0] as TasksPanePage;;

					TasksActivePage = firstItem;
				}
			}
			if ((e.CommandID == COMMAND_BACK) && (m_items.Count > 0))
			{
				// Example: index 2 moves to 1 and Forward turns on; reaching index 0 turns Back
				// off because no older entry remains.
				int nNewCurrent = m_indexCurrent - 1;
				if (nNewCurrent >= 0)
				{
					TasksPanePage newPage = m_historyList[nNewCurrent] as TasksPanePage;

					TasksActivePage = newPage;

					m_indexCurrent = nNewCurrent;
					buttonForward.Enabled = true;
					
					if (nNewCurrent == 0)
					{
						buttonBack.Enabled = false;
					}

					Toolbar.Invalidate();
				}
			}
			// Forward mirrors Back: in a three-entry list, index 1 moves to 2, which is the last
			// entry, so Forward turns off.
			if (e.CommandID == COMMAND_FORWARD)
			{
				int nNewCurrent = m_indexCurrent + 1;
				if (nNewCurrent < m_historyList.Count)
				{
					TasksPanePage newPage = m_historyList[nNewCurrent] as TasksPanePage;

					TasksActivePage = newPage;

					m_indexCurrent = nNewCurrent;
					buttonBack.Enabled = true;
					
					if (nNewCurrent == m_historyList.Count - 1)
					{
						buttonForward.Enabled = false;
					}

					Toolbar.Invalidate();
				}
			}
		}

		protected void OnItemCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
		}
		
		/// <summary>
		/// Click handler for CreatePopupMenu items, whose Tag is the page. Choosing the active page
		/// does nothing. Any other page is pushed onto the history with the same truncate, trim and
		/// append steps as Home.
		/// </summary>
		protected void TasksPagesMenuItemClick(Object sender, System.EventArgs e)
		{
			ToolStripMenuItem menu = sender as ToolStripMenuItem;
			TasksPanePage newPage = menu.Tag as TasksPanePage;
			if (TasksActivePage != null && newPage.Equals(TasksActivePage))
			{
				return;
			}

			TasksActivePage = newPage;

			int nSavedCurrent2 = m_indexCurrent;
			int nSizeToEnd2 = m_historyList.Count - nSavedCurrent2 - 1;

			if (nSizeToEnd2 > 0)
			{
				m_historyList.RemoveRange(nSavedCurrent2 + 1, nSizeToEnd2);
			}

			if (m_historyList.Count > m_nMaxHistorySize)
			{
				m_historyList.RemoveAt(0);
			}

			m_indexCurrent = m_historyList.Add(newPage);

			buttonBack.Enabled = true;
			buttonForward.Enabled = false;

			Toolbar.Invalidate();
		}
		
		/// <summary>
		/// Jumps straight to an entry from a back or forward history menu without altering the
		/// list, so entries beyond the target stay reachable. From the Back menu, Forward turns on,
		/// and Back turns off at index 0. From the Forward menu, Back turns on, and the loop counts
		/// entries from the target to the end: with 5 entries and target index 4 the count is 1, so
		/// Forward turns off.
		/// </summary>
		protected void TasksPagesHistoryMenuItemClick(Object sender, System.EventArgs e)
		{
			ToolStripMenuItem menu = sender as ToolStripMenuItem;
			TasksPageInfo pageInfo = menu.Tag as TasksPageInfo;
			TasksPanePage newPage = pageInfo.TaskPage;
			m_indexCurrent = pageInfo.PageIndex ;

			TasksActivePage = newPage;
			
			if (pageInfo.BackHistory)
			{
				buttonForward.Enabled = true;
				if (m_indexCurrent == 0)
				{
					buttonBack.Enabled = false;
				}
			}
			else
			{
				buttonBack.Enabled = true;
				int nNextCount = 0;
				for (int i = m_indexCurrent; i < m_historyList.Count; i++)
				{
					nNextCount++;
				}
				if (nNextCount <= 1)
				{
					buttonForward.Enabled = false;
				}
			}

			Toolbar.Invalidate();
		}
		
		#endregion
		#region Common overrides

		/// <summary>
		/// The visual manager fills the whole client area, and the base background painting is not
		/// called, so the style's fill is the only background.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			if (e != null && e.Graphics != null)
			{	
				// Draw background:
				VisualManager visualMgr = GetVisualManager();
				ControlVisualDef backgroundVisDef;
				backgroundVisDef = new ControlVisualDef(e.Graphics, ClientRectangle, this);
				visualMgr.OnFillTasksPaneBackground(backgroundVisDef);
			}
		}
	
		/// <summary>
		/// The pane takes no focus from clicks. All painting, background included, happens in the
		/// paint message into a double buffer.
		/// </summary>
		protected override void OnCreateControl()
		{
			// Control styles:
			SetStyle(System.Windows.Forms.ControlStyles.Selectable, false);
			SetStyle(System.Windows.Forms.ControlStyles.StandardClick, true);
			SetStyle(System.Windows.Forms.ControlStyles.UserMouse, true);
			SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.DoubleBuffer, true);
			
			// Init
			AdjustLayout();
		
			// Passing false recalculates all pages without a refresh. The active page is then
			// rescrolled and laid out again with its final bounds, and a single Invalidate
			// repaints.
			AdjustInternal(false);

			if (TasksActivePage != null)
			{
				TasksActivePage.AdjustScroll();
				TasksActivePage.AdjustLayout();
			}

			Invalidate();
		}
		
		protected override void OnSizeChanged(EventArgs e)
		{
			// The base call runs first so SizeChanged subscribers are notified; then the active
			// page is refitted to the new client area.
			base.OnSizeChanged(e);

			AdjustLayout();

			Invalidate();
		}

		/// <summary>
		/// Keeps every item as wide as the menu is made (nPopupMenuWidth), because items have AutoSize
		/// turned off. Not the menu's current width: a menu that sizes itself from its items' widths
		/// (Mono's) would grow at each layout, and open at the screen's left edge.
		/// </summary>
		protected void OnMenuSizeChanged (object @object, EventArgs e)
		{
			// The cast assumes every item is a ToolStripMenuItem, which holds for both menus built
			// in this class.
			if (m_popupMenu != null)
			{
				for (int i = 0; i < m_popupMenu.Items.Count; i++)
				{
					((ToolStripMenuItem)m_popupMenu.Items[i]).Width = nPopupMenuWidth;
				}
			}
		}
		#endregion
		#region Windows message handling methods:

		/// <summary>
		/// Places the menu's top-right corner at the toolbar's bottom-right corner. Example: with a
		/// toolbar 300 wide and 24 high and a menu 150 wide, the client point (150, 24) is
		/// converted to screen coordinates. The conversion uses the pane's origin, which matches
		/// the toolbar docked at the top. The local width reads the menu's current size, and
		/// m_popupMenu must already have been built.
		/// </summary>
		public void ShowPagePopupMenu(Point pt)
		{
			Size popupSize = m_popupMenu.Size;
			int nPopupMenuWidth = popupSize.Width;

			Rectangle rectTB = Toolbar.ClientRectangle;
			Rectangle rectClient = Toolbar.ClientRectangle;

			Point point = new Point(rectClient.Right - nPopupMenuWidth, rectTB.Bottom);

			pt = point;
			pt = PointToScreen(point);

			m_popupMenu.Show(pt);
		}

		/// <summary>
		/// Closes only the menu built most recently, since each build replaces m_popupMenu.
		/// </summary>
		public void ClosePopup()
		{
			if (m_popupMenu != null)
			{
				m_popupMenu.Close();
			}
		}
		#endregion
		#region ISupportInitialize implementation (for VS)

		/// <summary>
		/// Designer-generated code calls BeginInit before setting properties and EndInit after, so
		/// the half-width checks in the layout setters are off while properties are loaded.
		/// </summary>
		public virtual void BeginInit()
		{
			m_binitComplete = false;
		}

		/// <summary>
		/// The page active at this point becomes both the Home target and history entry 0. With no
		/// active page, the history stays empty at index -1 and Home falls back to the first page.
		/// </summary>
		public virtual void EndInit()
		{
			if (TasksActivePage != null)
			{
				buttonHome.Tag = TasksActivePage;
				m_historyList.Add(TasksActivePage);
				m_indexCurrent = 0;

				TasksActivePage.AdjustScroll();
				TasksActivePage.AdjustLayout();
			}

			m_binitComplete = true;
		}
		#endregion
		#region IMessageFilter implementation (for VS)

		/// <summary>
		/// Always returns false, so every message continues to its normal target and the filter
		/// only observes. Message 256 carrying Escape in WParam passes false to the toolbar's
		/// SetPopupState.
		/// </summary>
		public virtual bool PreFilterMessage(ref Message m)
		{
			if (GlobalSettings.DesignMode)
			{
				return false;
			}
			else
			{
				if (m.Msg == 256 && m.WParam == (IntPtr)Keys.Escape)
				{
					if (m_toolbar != null)
					{
						m_toolbar.SetPopupState(false);
					}
				}
			}

			return false;
		}
		#endregion
		#region Visualization

		/// <summary>
		/// Returns the shared manager when the global manager is in use and exists. Otherwise a
		/// temporary manager is created for this control's VisualStyle when that style differs from
		/// the global one or no shared instance exists. When the styles match, the shared instance
		/// is reused.
		/// </summary>
		public virtual VisualManager GetVisualManager()
		{
			VisualManager visualMgr = VisualManager.GetInstance();
			if (!UseGlobalVisualManager || visualMgr == null)
			{
				if (VisualManager.CurrentVisualStyle != VisualStyle || visualMgr == null)
				{
					visualMgr = VisualManager.CreateTemporary(VisualStyle);
				}
			}

			return visualMgr;
		}
		#endregion
		#region MenuStrip

		/// <summary>
		/// Rebuilds the page menu from the collection on every call and makes it the current
		/// m_popupMenu. Each item is tagged with its page and stored in the page's MenuItem, which
		/// is how the TasksActivePage setter later checks it; the active page starts checked.
		/// AutoSize is switched off after the item is added, the height comes from the global menu
		/// button size, and OnMenuSizeChanged forces the width.
		/// </summary>
		public ContextMenuStrip CreatePopupMenu()
		{
            ContextMenuStrip menu = new ButtonPoupMenuStrip();
            menu.SizeChanged +=
                new System.EventHandler(OnMenuSizeChanged);

			MenuStripRendererEx renderer = new MenuStripRendererEx();
			renderer.VisualProvider = this;
			menu.Renderer = renderer;

            if (menu != null)
            {
                // Reading Handle creates the menu's native window, so the corner style can be
                // applied before the menu is shown.
                GlobalUtils.EnableWindowRoundedCorners(
                    menu.Handle, GlobalSettings.WindowCornersType);
            }
            
            m_popupMenu = menu;
			
			for (int i = 0; i < m_items.Count; ++i)
			{
				TasksPanePage panePage = m_items[i];
				if (panePage != null)
				{
					ToolStripMenuItem newMenu = new ToolStripMenuItem();
					newMenu.Text = panePage.Text;
					newMenu.Click += new EventHandler(TasksPagesMenuItemClick) ;
					newMenu.Tag = panePage;
					panePage.MenuItem = newMenu;
					if (panePage.Equals(TasksActivePage))
					{
						newMenu.Checked = true;
					}

					menu.Items.Add(newMenu);
					newMenu.AutoSize = false;

					Size itemSize = newMenu.Size;
					CommandObjectParams gsCommObjectParms = new CommandObjectParams();
					itemSize.Height = GlobalVisualSettings.GetMenuButtonSize(gsCommObjectParms).Height;
					newMenu.Size = itemSize;			
				}
			}

			// A width change raises SizeChanged, which OnMenuSizeChanged uses to set
			// nPopupMenuWidth on every item.
			menu.Width = nPopupMenuWidth;

			return menu;
		}

        [ToolboxItem(false)]
        [DesignTimeVisible(false)]
        public class ButtonPoupMenuStrip : ContextMenuStrip
        {
            #region Constructor
	
            public ButtonPoupMenuStrip()
            {
            }

            #endregion

            /// <summary>
            /// Right-button releases never reach ContextMenuStrip's own mouse-up handling, so a
            /// right click does not act on an item through it.
            /// </summary>
            protected override void OnMouseUp(MouseEventArgs args)
            {
                if (args.Button != MouseButtons.Right)
                {
                    base.OnMouseUp(args);
                }
            }
        }
		
		/// <summary>
		/// With bBack true the menu lists entries from just before the current one down to index 0,
		/// newest first; with false it lists the entries after the current one in order. Example:
		/// history [A,B,C,D] at index 2 gives B then A for Back, and D for Forward. Each item
		/// carries a TasksPageInfo with its history index, and the page's MenuItem now points at
		/// that item.
		/// </summary>
		public ContextMenuStrip CreateHistoryPopupMenu(bool bBack)
		{
	        ContextMenuStrip menu = new ButtonPoupMenuStrip();
			menu.SizeChanged += new EventHandler(OnMenuSizeChanged);
			
			MenuStripRendererEx renderer = new MenuStripRendererEx();
			renderer.VisualProvider = this;
			menu.Renderer = renderer;

            if (menu != null)
            {
                GlobalUtils.EnableWindowRoundedCorners(
                    menu.Handle, GlobalSettings.WindowCornersType);
            }
            
            m_popupMenu = menu;

			if (bBack)
			{
				// Starting at the current index and skipping it keeps the shown page out of its
				// own Back menu.
				for (int i = m_indexCurrent; i >= 0; --i)
				{
					if (i == m_indexCurrent)
					{
						continue;
					}
					TasksPanePage panePage = m_historyList[i] as TasksPanePage;

					if (panePage == null)
					{
						continue;
					}

					ToolStripMenuItem newMenu = new ToolStripMenuItem();
					newMenu.Text = panePage.Text;
					newMenu.AutoSize = false;

					Size itemSize = newMenu.Size;
					CommandObjectParams gsCommObjectParms = new CommandObjectParams();
					itemSize.Height = GlobalVisualSettings.GetMenuButtonSize(gsCommObjectParms).Height;
					newMenu.Size = itemSize;

					newMenu.Click += new EventHandler(TasksPagesHistoryMenuItemClick) ;
					TasksPageInfo pi = new TasksPageInfo();
					pi.TaskPage = panePage;
					pi.PageIndex = i;
					pi.BackHistory = bBack;
					newMenu.Tag = pi;

					panePage.MenuItem = newMenu;

					menu.Items.Add(newMenu);
				}

			}
			else
			{
				// Same skip of the current entry as the Back branch, so the Forward menu lists
				// only later pages.
				for (int i = m_indexCurrent; i < m_historyList.Count; ++i)
				{
					TasksPanePage panePage = m_historyList[i] as TasksPanePage;

					if (panePage == null || i == m_indexCurrent)
					{
						continue;
					}

					ToolStripMenuItem newMenu = new ToolStripMenuItem();
					newMenu.Text = panePage.Text;
					newMenu.AutoSize = false;

					Size itemSize = newMenu.Size;
					CommandObjectParams gsCommObjectParms = new CommandObjectParams();
					itemSize.Height = GlobalVisualSettings.GetMenuButtonSize(gsCommObjectParms).Height;
					newMenu.Size = itemSize;

					newMenu.Click += new EventHandler(TasksPagesHistoryMenuItemClick) ;
					TasksPageInfo pi = new TasksPageInfo();
					pi.TaskPage = panePage;
					pi.PageIndex = i;
					pi.BackHistory = bBack;
					newMenu.Tag = pi;

					panePage.MenuItem = newMenu;

					menu.Items.Add(newMenu);
				}

			}

			return menu;
		}
		#endregion

		#region BitmapSerialization and Reset routines //property settings serialization

		/// <summary>
		/// The default key matches the one set in Init, so only a changed color is written to
		/// designer code.
		/// </summary>
		public bool ShouldSerializeTransparentColor()
		{
			if (m_transparentColor != Color.FromArgb(192, 192, 192))
			{
				return true;
			}

			return false;
		}
		
		/// <summary>
		/// A custom image is written only once one is stored; the standard images come from
		/// resources and are never serialized.
		/// </summary>
		public bool ShouldSerializeBackImage()
		{
			if (m_BackImage != null)
			{
				return true;
			}

			return false;
		}
		public bool ShouldSerializeForwardImage()
		{
			if (m_ForwardImage != null)
			{
				return true;
			}

			return false;
		}

		public bool ShouldSerializeHomeImage()
		{
			if (m_HomeImage != null)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Written only when true, the non-default value.
		/// </summary>
		public bool ShouldSerializeUseCustomImages()
		{
			return m_useCustomImages;
		}
		
		/// <summary>
		/// Layout values are written only in custom mode and only once set. The -1 sentinel is
		/// never serialized, and outside custom mode the getters ignore stored values anyway.
		/// </summary>
		public bool ShouldSerializeVertMargin()
		{
			if (!CustomMargins)
			{
				return false;
			}

			if (m_nVertMargin == -1)
			{
				return false;
			}

			return true;
		}

		public bool ShouldSerializeHorzMargin()
		{
			if (!CustomMargins)
			{
				return false;
			}

			if (m_nHorzMargin == -1)
			{
				return false;
			}

			return true;
		}

		public bool ShouldSerializeGroupCaptionHeight()
		{
			if (!CustomMargins)
			{
				return false;
			}

			if (m_nGroupCaptionHeight == -1)
			{
				return false;
			}

			return true;
		}
		
		public bool ShouldSerializeGroupCaptionVertOffset()
		{
			if (!CustomMargins)
			{
				return false;
			}

			if (m_nGroupCaptionVertOffset == -1)
			{
				return false;
			}

			return true;
		}
		
		public bool ShouldSerializeGroupCaptionHorzOffset()
		{
			if (!CustomMargins)
			{
				return false;
			}
			if (m_nGroupCaptionHorzOffset == -1)
			{
				return false;
			}

			return true;
		}

		public bool ShouldSerializeGroupVertOffset()
		{
			if (!CustomMargins)
			{
				return false;
			}

			if (m_nGroupVertOffset == -1)
			{
				return false;
			}

			return true;
		}
		
		public bool ShouldSerializeTasksHorzOffset()
		{
			if (!CustomMargins)
			{
				return false;
			}

			if (m_nTasksHorzOffset == -1)
			{
				return false;
			}

			return true;
		}
		
		public bool ShouldSerializeTasksIconHorzOffset()
		{
			if (!CustomMargins)
			{
				return false;
			}

			if (m_nTasksIconHorzOffset == -1)
			{
				return false;
			}

			return true;
		}
		
		public bool ShouldSerializeTasksIconVertOffset()
		{
			if (!CustomMargins)
			{
				return false;
			}

			if (m_nTasksIconVertOffset == -1)
			{
				return false;
			}

			return true;
		}

		#endregion //BitmapSerialization and Reset routines
	}
	#endregion
}
