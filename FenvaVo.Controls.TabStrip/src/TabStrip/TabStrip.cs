/*
 * Lays out, paints and handles mouse input for a row of tabs docked along one edge, with optional
 * per-tab close buttons, a trailing new-tab item, drag reordering, drag-out tracking and a command
 * panel for close and scroll buttons. The tab collection reports changes to two handlers here,
 * which keep the active tab in step and call AdjustLayout. AdjustLayout measures each visible tab
 * with CalcTabItemSize and stores its rectangle, close button bounds and region. It also sizes the
 * control and the command panel, and painting and every mouse handler read those stored values.
 * Most property setters end with AdjustLayout followed by Invalidate.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

using System.Windows.Forms;
using FenvaVo.Controls.Shared;
using FenvaVo.Controls.Design;
using FenvaVo.Shared.Win32;
using FenvaVo.Shared;

using FenvaVo.Visualization;

using System.Runtime.ExceptionServices;

namespace FenvaVo.Controls.TabStrip
{
	[ToolboxItem(false)]
	[Designer(typeof(FenvaVo.Controls.Design.TabStripDesigner))]
	public class TabStrip : System.Windows.Forms.Control , ISupportInitialize
	{
		private TabStripStyle		m_style;
		/// <summary>
		/// Selects how tab sizes are derived: FitSize shrinks tabs to fit the display area, Fixed
		/// forces m_fixedItemSize along the strip, and Compressed measures the label and right
		/// image only for the selected tab.
		/// </summary>
		private TabStripLayout		m_layout;
		private int					m_fixedItemSize;
		/// <summary>
		/// Taken from the global VisualManager at construction; OnPaint builds a temporary manager
		/// for it when it differs from the global style or when UseGlobalVisualManager is false.
		/// </summary>
		private VisualStyle			m_visualStyle;
		private bool				m_useGlobalVisualManager;
		private TabItemCollection	m_tabs;
		private DockStyle			m_dockAlignment;
		private bool				m_activeTabBold;
		private bool				m_alwaysCalcSizeForBoldFont;
		/// <summary>
		/// The active tab, or null. The "Selected"/"Unselected" notifications, EndInit,
		/// SetSelectedIndex and OnRemoveTabItem keep it in step, and SelectedTabItem returns it
		/// directly.
		/// </summary>
		private TabItem				m_actveTabItem;
        public event EventHandler TabStripLayoutChanged;
        /// <summary>
        /// The delegate is copied to a local before the null check, so a handler unsubscribing on
        /// another thread between the check and the call cannot cause a null dereference; every
        /// raise_ method here follows this pattern.
        /// </summary>
        protected void raise_TabStripLayoutChanged(object value0, EventArgs value1) {
            EventHandler e = TabStripLayoutChanged;
            if (e != null) {
                e.Invoke(value0, value1);
            }
        }
		/// <summary>
		/// Tab last highlighted under the cursor; OnMouseMove clears its highlight on every move
		/// before choosing again, and OnMouseLeave clears it when the cursor leaves.
		/// </summary>
		private TabItem				m_hotTabItem;
		/// <summary>
		/// Tab whose close button, or the new-tab item itself, took the left press; OnMouseUp
		/// completes a close or a new-tab click only when the release lands on this same tab.
		/// </summary>
		private TabItem				m_pressedTabItem;
        public event EventHandler TabStripStyleChanged;
        protected void raise_TabStripStyleChanged(object value0, EventArgs value1) {
            EventHandler e = TabStripStyleChanged;
            if (e != null) {
                e.Invoke(value0, value1);
            }
        }
		private TabDrawManager		m_drawManager;
		private Padding				m_tabAreaPadding;
		private Padding				m_tabItemPadding;
		private int					m_textMargin;
		private int					m_rightImageMargin;
		/// <summary>
		/// Overlap values computed at the end of each AdjustLayout pass from the tab thickness. The
		/// overlap getters return them for some VS2005 styles, so each pass positions tabs with the
		/// value left by the previous pass.
		/// </summary>
		private int					m_currentLeftOverlappingOffset;
		private int					m_currentRightOverlappingOffset;
		private int					m_commandPanelMargin;
		/// <summary>
		/// Space reserved along the text axis for a tab's close button: the button size plus 2, so
		/// 15 with the default 13-pixel button.
		/// </summary>
		private int					m_tabCloseButtonOffset;
		private int					m_tabCloseButtonVertMargin;
		private int					m_tabCloseButtonSize;
		/// <summary>
		/// Pixels by which tabs are shifted back along the strip axis; the ScrollOffset setter
		/// keeps it at zero or above.
		/// </summary>
		private int					m_scrollOffset;
		private bool				m_tabSwap;
		/// <summary>
		/// Bold variant of Font used to measure bold labels; OnFontChanged replaces it and disposes
		/// the old one.
		/// </summary>
		private Font				m_fontBold;
        public event EventHandler SelectedTabItemChanged;
        protected void raise_SelectedTabItemChanged(object value0, EventArgs value1) {
            EventHandler e = SelectedTabItemChanged;
            if (e != null) {
                e.Invoke(value0, value1);
            }
        }
        public event EventHandler TabStripEmpty;
        protected void raise_TabStripEmpty(object value0, EventArgs value1) {
            EventHandler e = TabStripEmpty;
            if (e != null) {
                e.Invoke(value0, value1);
            }
        }
        public event EventHandler DockAlignmentChanged;
        protected void raise_DockAlignmentChanged(object value0, EventArgs value1) {
            EventHandler e = DockAlignmentChanged;
            if (e != null) {
                e.Invoke(value0, value1);
            }
        }
        public event CancelEventHandler BeforeCloseActiveTab;
        protected void raise_BeforeCloseActiveTab(object value0, CancelEventArgs value1) {
            CancelEventHandler e = BeforeCloseActiveTab;
            if (e != null) {
                e.Invoke(value0, value1);
            }
        }
        public event BeforeTabItemChangedEventHandler BeforeActiveTabChanged;
        protected void raise_BeforeActiveTabChanged(object value0, BeforeTabItemChangedEventArgs value1) {
            BeforeTabItemChangedEventHandler e = BeforeActiveTabChanged;
            if (e != null) {
                e.Invoke(value0, value1);
            }
        }
        public event TrackTabItemHandler TrackTabItem;

        protected void raise_TrackTabItem(object value0, TrackTabItemEventArgs value1) {
            TrackTabItemHandler e = TrackTabItem;
            if (e != null) {
                e.Invoke(value0, value1);
            }
        }
        public event NewTabClickedEventHandler NewTabClicked;

        protected void raise_NewTabClicked(object value0, NewTabClickedEventArgs value1) {
            NewTabClickedEventHandler e = NewTabClicked;
            if (e != null) {
                e.Invoke(value0, value1);
            }
        }
        public event BeforeCloseTabItemEventHandler BeforeCloseTab;

        protected void raise_BeforeCloseTab(object value0, BeforeCloseTabEventArgs value1) {
            BeforeCloseTabItemEventHandler e = BeforeCloseTab;
            if (e != null) {
                e.Invoke(value0, value1);
            }
        }
		/// <summary>
		/// Tab pressed with the primary button while swapping or detaching is allowed; set together
		/// with mouse capture and cleared when capture ends.
		/// </summary>
		private TabItem				m_capturedTabItem;
		/// <summary>
		/// Mouse coordinate along the strip axis at the press or at the last swap; OnMouseMove
		/// measures drag distance from it.
		/// </summary>
		private int					m_swapBound;
		/// <summary>
		/// True between the Begin and the End or Cancel TrackTabItem notifications of a drag-out.
		/// </summary>
		private bool				m_trackStarted;
		/// <summary>
		/// Screen position of a design-time press; the first move compares against it and drops
		/// capture if that point lies outside the client area.
		/// </summary>
		private Point				m_hotPointClickScreen;
		private bool				m_firstMove;
		private bool				m_horzTextAlways;
		private TextFormatFlags		m_textFormatFlags;
		/// <summary>
		/// Palette cycled by GetTabBackColor for tabs that have no back color of their own.
		/// </summary>
		private ArrayList			m_arAutoColors;
		private bool				m_bIsAutoColor;
		/// <summary>
		/// When true, InitAutoColors refills m_arAutoColors with the built-in palette; a non-empty
		/// list given to AutoColors clears it.
		/// </summary>
		private bool				m_bIsDefaultAutoColor;
		private bool				m_tabCloseButton;
		private bool				m_newTabEnabled;
		/// <summary>
		/// Single reusable item acting as the new-tab button; created on first enable and kept at
		/// the end of the collection by AdjustNewTabItemPosition.
		/// </summary>
		private TabItem				m_newTabItem;
		private bool				m_newTabContentAlways;
		private bool				m_activeTabCloseButton;
		private bool				m_activateTabOnRightClick;
		public static Padding		DefaultTabItemVS2005RoundedPadding = new Padding( 3,5,5,1 );
		private bool				m_showLeftImages;
		private bool				m_showRightImages;
		private bool				m_scrollToActive;
		private int					m_scrollStep;
		private bool				m_centerItemContentIfExtraSize;
		private TabStripCommandPanel m_commandPanel;
		private bool				m_handleCloseCommand;
		/// <summary>
		/// Set between BeginInit and EndInit and reported by IsInitProcess.
		/// </summary>
		private bool				m_initializing;
		/// <summary>
		/// Creates an empty strip docked at the top: its tab collection, whose changes it follows,
		/// the paddings and margins the layout reads, and the defaults its properties declare.
		/// </summary>
		public TabStrip()
		{
			// If any step below throws, the finally block disposes the base control, so the partly
			// built instance releases what the base holds before the exception leaves the
			// constructor.
			bool constructed = false;
			try
			{
				m_tabs = new TabItemCollection();
				// These two subscriptions keep layout and the active tab in step with the
				// collection; without them rectangles and m_actveTabItem would go stale.
				m_tabs.CollectionChanged += new CollectionChangedHandler(OnTabItemCollectionChanged);
				m_tabs.ItemPropertyChanged += new PropertyChangedHandler(OnTabItemCollectionItemPropertyChanged);

				m_dockAlignment				= DockStyle.Top;
				m_visualStyle				= VisualManager.CurrentVisualStyle;
				// The default area padding 0,2,0,1 (left, top, right, bottom) is stored in
				// top-dock form; TransformPadding maps it to the current edge each time it is
				// used.
				m_tabAreaPadding			= new Padding(0, 2, 0, 1);
				m_tabItemPadding			= new Padding(4, 2, 4, 2);
				m_textMargin				= 3;
				m_rightImageMargin			= 3;
				m_commandPanelMargin		= 2;
				m_tabCloseButtonSize		= 13;
				// Derived from the button size, so the default 13-pixel button takes 15 pixels
				// along the text axis.
				m_tabCloseButtonOffset		= m_tabCloseButtonSize + 2;
				m_tabCloseButtonVertMargin	= 2;
				m_scrollStep				= 20;
				m_scrollToActive			= true;
				m_textFormatFlags			= TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix;
				m_activateTabOnRightClick	= true;
				m_handleCloseCommand		= true;
				m_showLeftImages			= true;
				m_showRightImages			= true;
				m_bIsDefaultAutoColor		= true;
				// Built from the font current at construction; OnCreateControl later changes Font,
				// and OnFontChanged rebuilds this one.
				m_fontBold					= new Font(this.Font, FontStyle.Bold);

				// Repaints the whole control on every resize, including the resizes AdjustLayout
				// causes when it sets Height or Width.
				SetStyle(ControlStyles.ResizeRedraw, true);
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					base.Dispose(true);
				}
			}
		}
		/// <summary>
		/// Disposes every non-null item and then empties the collection; Dispose calls it before
		/// the base control is torn down.
		/// </summary>
		private void ReleaseItems()
		{
			int iItem;
			for (iItem = 0; iItem < m_tabs.Count; ++iItem)
    		{
    			TabItem pTabItem = m_tabs[iItem];
    			if( pTabItem != null )
    			{
    				pTabItem.Dispose();
    			}
    		}
			m_tabs.Clear();
			GC.KeepAlive(this);
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)] 
		public TabItemCollection TabCollection
		{
			get
			{
				return m_tabs;
			}
		}
		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] 
		public int SelectedIndex
		{
			get
			{
				int retVal = m_tabs.SelectedIndex;
GC.KeepAlive(this);
return retVal;
			}
			set
			{
				// -1 clears the selection by deselecting the active tab; if the tab reports
				// "Unselected", the item handler then clears m_actveTabItem. Any other value goes
				// to the collection, which decides how out-of-range values are handled.
				if( -1 == value )
				{
					// to clear selection
					TabItem t = m_actveTabItem;
					if (t != null)
						t.Selected = false;
				}
				else
				{
					m_tabs.SelectedIndex = value;
				}
				GC.KeepAlive(this);
			}
		}
		
		public TabItem SelectedTabItem
		{
			get
			{
				return m_actveTabItem;
			}
		}
		
		public TabStripStyle Style
		{
			get
			{
				return m_style;
			}
			set
			{
				// A change runs the protected hook first, then re-lays out, because overlap
				// offsets, spacing and region use all depend on the style.
				if( m_style != value )
				{
					m_style = value;
					OnTabStripStyleChanged( new System.EventArgs() );

					AdjustLayout();
					Invalidate();
				}

			}
		}

		public VisualStyle VisualStyle
		{
			get
			{
				return m_visualStyle;
			}
			set
			{
				if( value != m_visualStyle )
				{
					m_visualStyle    = value;

					AdjustLayout();
					Invalidate();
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
				// Uses Refresh rather than Invalidate, so the strip repaints at once with the
				// newly chosen manager.
				if( m_useGlobalVisualManager != value )
				{
					m_useGlobalVisualManager = value;
					AdjustLayout();
					Refresh();
				}
			}
		}
		
		public TabStripLayout Layout
		{
			get
			{
				return m_layout;
			}
			set
			{
				if( m_layout != value )
				{
					m_layout = value;
					OnTabStripLayoutChanged( new System.EventArgs() );

					AdjustLayout();
					Invalidate();
				}
			}
		}

		public int FixedItemSize
		{
			get
			{
				return m_fixedItemSize;
			}
			set
			{
				if( value != m_fixedItemSize )
				{
					m_fixedItemSize = value;

					AdjustLayout();
					Invalidate();
				}
			}
		}
		
		/// <summary>
		/// Read by OnSelectedTabItemChanged to decide whether a newly active tab is scrolled into
		/// view.
		/// </summary>
		public bool ScrollToActive
		{
			get
			{
				return m_scrollToActive;
			}
			set
			{
				m_scrollToActive = value;
			}
		}
		
		public int ScrollOffset
		{
			get
			{
				return m_scrollOffset;
			}
			set
			{
				// The comparison uses the raw value before clamping, so assigning -5 while the
				// offset is already 0 still runs a layout pass. AdjustLayout can assign this
				// property itself, and the change check ends that recursion once the offset
				// settles.
				if( m_scrollOffset != value )
				{
					m_scrollOffset = value;
					if( value < 0 )
					{
						m_scrollOffset = 0;
					}
					AdjustLayout();
					Invalidate();
				}
			}
		}

		public int ScrollStep
		{
			get
			{
				return m_scrollStep;
			}
			set
			{
				m_scrollStep = value;
			}
		}
		
		public Padding TabAreaPadding
		{
			get
			{
				return m_tabAreaPadding;
			}
			set
			{
				// There is no change check, so every assignment re-lays out; AdjustLayout may
				// later enlarge Bottom itself when the command panel is taller than the tab row.
				m_tabAreaPadding	= value;
				AdjustLayout();
				Invalidate();
			}
		}
		
		public Padding TabItemPadding
		{
			get
			{
				return m_tabItemPadding;
			}
			set
			{
				m_tabItemPadding			= value;
				AdjustLayout();
				Invalidate();
			}
		}

		public DockStyle DockAlignment
		{
			get
			{
				return m_dockAlignment;
			}
			set
			{
				DockStyle oldAlignment = m_dockAlignment;
				// Fill and None are ignored, which leaves the alignment unchanged, so
				// m_dockAlignment only ever holds Top, Bottom, Left or Right.
				if( oldAlignment != value &&
					value != DockStyle.Fill &&
				    value != DockStyle.None )
				{
					int nTemp;
				    // Moving between a horizontal and a vertical edge swaps Width and Height so
				    // the strip keeps its thickness; e.g. a 400x24 top strip becomes 24x400 when
				    // moved to the left.
				    if( ( oldAlignment == DockStyle.Top ||
						  oldAlignment == DockStyle.Bottom ) &&
						( value == DockStyle.Left || value == DockStyle.Right ) )
				    {
					    nTemp = this.Height;
					    this.Height = this.Width;
					    this.Width = nTemp;
				    }
				    else if( ( value == DockStyle.Top ||
							   value == DockStyle.Bottom ) &&
						     ( oldAlignment == DockStyle.Left || 
							   oldAlignment == DockStyle.Right ) )
				    {
					    nTemp = this.Width;
					    this.Width = this.Height;
					    this.Height = nTemp;
				    }
					m_dockAlignment	= value;
					// Dock is updated only when the control is already docked, so an undocked
					// strip keeps Dock None and only changes orientation.
					if (Dock != DockStyle.None)
						Dock = m_dockAlignment; 
					AdjustLayout();
					Invalidate();
 					// Raised last, after layout, so handlers see the final size and rectangles.
 					OnDockAlignmentChanged( new System.EventArgs() );
				}
			}
		}
		
		public bool ActiveTabBold
		{
			get
			{
				return m_activeTabBold;
			}
			set
			{
				if( m_activeTabBold != value )
				{
					m_activeTabBold = value;
					AdjustLayout();
					Invalidate();
				}
			}
		}

		[Description("Set this property to true if you wish to center item content within tab item when an intem is not active, but its size was calculated for bold font")]
		public bool CenterItemContentIfExtraSize
		{
			get
			{
				return m_centerItemContentIfExtraSize;
			}
			set
			{
				m_centerItemContentIfExtraSize = value;
			}
		}

		public bool AlwaysCalcSizeForBoldFont
		{
			get
			{
				return m_alwaysCalcSizeForBoldFont;
			}
			set
			{
				if( value != m_alwaysCalcSizeForBoldFont )
				{
					m_alwaysCalcSizeForBoldFont = value;
					AdjustLayout();
					Invalidate();
				}
			}
		}
		
		public int TextMargin
		{
			get
			{
				return m_textMargin;
			}
			set
			{
				if( value != m_textMargin )
				{
					m_textMargin = value;
					AdjustLayout();
					Invalidate();
				}
			}
		}
		
		public int RightImageMargin
		{
			get
			{
				return m_rightImageMargin;
			}
			set
			{
				if( value != m_rightImageMargin )
				{
					m_rightImageMargin = value;
					AdjustLayout();
					Invalidate();
				}
			}
		}

		public int LeftOverlappingOffset
		{
			get
			{
				// Each style has a fixed value here except VS2005 and VS2005Framed, which return
				// the value computed by the last AdjustLayout (tab thickness minus 3). Other
				// styles overlap nothing.
				switch( m_style )
				{
					case TabStripStyle.MicrosoftVisualStudio2003:
						return (7);
					case TabStripStyle.MicrosoftVisualStudio2005:
					case TabStripStyle.MicrosoftVisualStudio2005Framed:
						return (m_currentLeftOverlappingOffset);

					case TabStripStyle.MicrosoftVisualStudio2005Rounded:
						return (3);
				}

				return 0;
			}
		}

		public int RightOverlappingOffset
		{
			get
			{
				// Rounded returns the last computed tab thickness, the other VS styles return
				// fixed values, and all remaining styles return 0.
				switch( m_style )
				{
					case TabStripStyle.MicrosoftVisualStudio2003:
						return (7);
					case TabStripStyle.MicrosoftVisualStudio2005:
						return (2);
					case TabStripStyle.MicrosoftVisualStudio2005Framed:
						return (2);

					case TabStripStyle.MicrosoftVisualStudio2005Rounded:
						return (m_currentRightOverlappingOffset);
				}

				return 0;
			}
		}
		
		public int TabItemSpacing
		{
			get
			{
				// Gap between neighbouring tabs along the strip; for the three VS2005 styles,
				// vertical docking with horizontal text shrinks it to 1.
				switch( m_style )
				{
					case TabStripStyle.MicrosoftVisualStudio2003:
						return 6;
					case TabStripStyle.MicrosoftVisualStudio2005:
						if( HorizontalTextAlways &&
							( DockAlignment == DockStyle.Left || DockAlignment == DockStyle.Right ) )
						{
							return (1);
						}
						return(4);
					case TabStripStyle.MicrosoftVisualStudio2005Framed:
						if( HorizontalTextAlways &&
							( DockAlignment == DockStyle.Left || DockAlignment == DockStyle.Right ) )
						{
							return (1);
						}
						return(6);
					case TabStripStyle.MicrosoftVisualStudio2005Rounded:
						if( HorizontalTextAlways &&
							( DockAlignment == DockStyle.Left || DockAlignment == DockStyle.Right ) )
						{
							return (1);
						}

						return (6);
				}
				return 0;
			}
		}
		
		public bool EnableTabSwap
		{
			get
			{
				return m_tabSwap;
			}
			set
			{
				m_tabSwap = value;
			}
		}

		[Browsable(false)]  
		public virtual bool UseRegion
		{
			get
			{
				// True for the four VS styles; hit testing and layout then build and use each
				// tab's TabItemRegion instead of its rectangle.
				return(
						TabStripStyle.MicrosoftVisualStudio2003        == m_style ||
						TabStripStyle.MicrosoftVisualStudio2005        == m_style ||
						TabStripStyle.MicrosoftVisualStudio2005Framed  == m_style ||
						TabStripStyle.MicrosoftVisualStudio2005Rounded == m_style
					  );
			}
		}
		
		[Browsable(false)]  
		public Font FontBold
		{
			get
			{
				return m_fontBold;
			}
		}
		
		[Browsable(false)]  
		public bool IsHorizontal
		{
			get
			{
				// Because the DockAlignment setter rejects Fill and None, false here means Left or
				// Right.
				return ( DockStyle.Top == m_dockAlignment || DockStyle.Bottom == m_dockAlignment );
			}
		}
		
		[DefaultValue(false),]
		public bool HorizontalTextAlways
		{
			get
			{
				return(m_horzTextAlways);
			}
			set
			{
				m_horzTextAlways   = value;
			}
		}
		
		[Browsable(false)]  
		public virtual Padding TabItemPaddingTransformed
		{
			get
			{
				Padding padding = this.TabItemPadding;
				// Item padding is stored in top-dock form and rotated to the current edge by
				// TransformPadding.
				return(TransformPadding(padding) );
			}
		}

		public Padding TabAreaPaddingTransformed
		{
			get
			{
				return(TransformPadding( m_tabAreaPadding ) );
			}
		}
		
		public bool HandleCloseCommand
		{
			get
			{
				return m_handleCloseCommand;
			}
			set
			{
				m_handleCloseCommand = value;
			}
		}
		
		[Browsable(false)]  
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] 
		public virtual TabDrawManager TabStripDrawManager 
		{
			get
			{
				// Falls back to the shared TabDrawManager instance while none has been assigned.
				if(null == m_drawManager)
				{
					TabDrawManager retVal = TabDrawManager.GetInstance();
GC.KeepAlive(this);
return retVal;
				}
				GC.KeepAlive(this);
return (m_drawManager);
			}
			set
			{
				if(m_drawManager != value)
				{
					m_drawManager	= value;
					Invalidate();
				}
			}
		}
		
		public bool EnableCloseButton
		{
			get
			{
				// Reading does not create the command panel, but the setter goes through
				// CommandPanel and so creates it even when assigning false; once it exists,
				// CalcTabDisplayArea subtracts its size from the tab area.
				bool retVal = m_commandPanel != null && m_commandPanel.HasCloseButton;
GC.KeepAlive(this);
return retVal;
			}
			set
			{
				CommandPanel.HasCloseButton = value;
				GC.KeepAlive(this);
			}
		}
		
		public bool EnableScrollButtons
		{
			get
			{
				bool retVal = m_commandPanel != null && m_commandPanel.HasScrollButtons;
GC.KeepAlive(this);
return retVal;
			}
			set
			{
				CommandPanel.HasScrollButtons = value;
				GC.KeepAlive(this);
			}
		}
		
		public virtual TabStripCommandPanel CommandPanel
		{
			get
			{
				// Created lazily on first access and wired to OnCommandPanelExecuteCommand; layout
				// and painting test m_commandPanel directly so they do not create it.
				if( null == m_commandPanel)
				{
					m_commandPanel = new TabStripCommandPanel();
					m_commandPanel.ParentContainer = this;
					m_commandPanel.ExecuteCommand += new ExecuteCommandEventHandler(this.OnCommandPanelExecuteCommand);
					m_commandPanel.HighlightMode = CommandPanelHighlightMode.HighBeak;
				}
				GC.KeepAlive(this);
				return (m_commandPanel);
			}
		}
		
		public bool EnableTabCloseButton
		{
			get
			{
				return m_tabCloseButton;
			}
			set
			{
				// No change check; each assignment re-lays out because CalcTabItemSize reserves
				// close button space.
				m_tabCloseButton = value;
				AdjustLayout();
				Invalidate();
			}
		}
		
		[DefaultValue(false)]
		public bool ActiveTabCloseButton
		{
			get
			{
				return m_activeTabCloseButton;
			}
			set
			{
				m_activeTabCloseButton = value;
				AdjustLayout();
				Invalidate();
			}
		}
		[DefaultValue(true)]
		public bool ActivateTabOnRightClick
		{
			get
			{
				return m_activateTabOnRightClick;
			}
			set
			{
				m_activateTabOnRightClick = value;
				AdjustLayout();
				Invalidate();
			}
		}
		
		[DefaultValue(false)]
		public bool EnableNewTab
		{
			get
			{
				return m_newTabEnabled;
			}
			set
			{
				// The same m_newTabItem is added and removed across toggles. DisableEvents is set
				// around the change so the collection handlers, whose removal path disposes items
				// through OnRemoveTabItem, do not run for it; layout is run explicitly afterwards.
				if( value != m_newTabEnabled )
				{
					m_newTabEnabled = value;
					if (value)
					{
						if( null == m_newTabItem )
						{
							m_newTabItem	   = new TabItem();
							m_newTabItem.IsNewTab		= true;
							m_newTabItem.Detachable     = false;
						}
						
						TabCollection.DisableEvents = true;
						m_tabs.Add(m_newTabItem);
						TabCollection.DisableEvents = false;
					}
					else
					{
						if( null != m_newTabItem 
							&& m_tabs.Contains( m_newTabItem ) )
						{
							TabCollection.DisableEvents = true;
							m_tabs.Remove(m_newTabItem);
							TabCollection.DisableEvents = false;
						}
					}
					AdjustLayout();
					Invalidate();
				}
			}
		}
		
		[DefaultValue(false)]
		public bool AlwaysShowNewTabContent
		{
			get
			{
				return m_newTabContentAlways;
			}
			set
			{
				m_newTabContentAlways = value;
				this.Invalidate();
			}
		}
		
		public int CommandPanelMargin
		{
			get
			{
				return m_commandPanelMargin;
			}
			set
			{
				if (value != m_commandPanelMargin)
				{
					m_commandPanelMargin = value;
					AdjustLayout();
					Invalidate();			
				}
			}
		}

		[Browsable(false)]      
		public TextFormatFlags LabelFormatFlags 
		{
			get 
			{
				return m_textFormatFlags;
			}
			set
			{
				if (value != m_textFormatFlags )
				{
					m_textFormatFlags = value;
					AdjustLayout();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Recomputes, in order, every visible tab's rectangle, close button bounds and region,
		/// then the strip thickness, the overlap offsets and the command panel bounds; painting and
		/// hit tests only read what it stores. It may assign ScrollOffset, whose setter calls back
		/// into it.
		/// </summary>
		public virtual void AdjustLayout()
		{
			if(!IsDisposed && !Disposing)
			{
				
				int iTabSize			= 0;//tab height(for horizontal tabs) or tab width(for vertical tabs)
				int iTotalTabSize		= 0;
				// The Graphics is only needed to measure label text in CalcTabItemSize.
				using(Graphics grph = base.CreateGraphics())
				{
					
					bool bHorizontal = IsHorizontal;
					int iTabLocation;//tab x position for horizontal tab(or y for vertical) 
					
					// With no visible tab nothing is recomputed: the rectangles, the control size
					// and the command panel all stay as they were.
					if(m_tabs.GetNumberOfVisibleItems() == 0)
					{
						GC.KeepAlive(this);
						return;
					}
					
					Padding area			= TransformPadding(this.m_tabAreaPadding);
					TabItem tabItem;
					
					Size sizeCommandPanel = new Size(0, 0);
					if( null != m_commandPanel)
					{
						sizeCommandPanel = m_commandPanel.Size;
					}
					

					//Content client area of tab strip, without space which is taken by command panel or scroll buttons
					Rectangle rectNew		= CalcTabDisplayArea();

					// Tabs start at the display area's origin, pulled back by ScrollOffset and
					// pushed forward by the left overlap; e.g. origin 0, offset 20 and the VS2003
					// overlap of 7 put the first tab at -13. iTabLocation keeps that start for the
					// FitSize re-pack.
					Rectangle rectItem		= rectNew;
					if (bHorizontal)
					{
						rectItem.X = rectItem.X - ScrollOffset;
						rectItem.Y = rectItem.Y + area.Top;
						rectItem.X += LeftOverlappingOffset;
						iTabLocation		= rectItem.X;
					}
					else
					{
						rectItem.Y = rectItem.Y - ScrollOffset;
						rectItem.X = rectItem.X + area.Left;
						rectItem.Y += LeftOverlappingOffset;
						iTabLocation		= rectItem.Y;
					}
					
					Padding itemPadding	= TabItemPaddingTransformed;
					
					for(int i = 0; i < m_tabs.Count; ++i)
					{
						tabItem = m_tabs[i];
						if( tabItem.Visible )
						{
							// Content size from CalcTabItemSize plus padding on both sides; e.g.
							// 64x18 content with the default 4,2,4,2 padding becomes 72x22.
							Size itemSize = CalcTabItemSize( grph, tabItem );
							
							itemSize.Width	= itemPadding.Left + itemSize.Width + itemPadding.Right;
							itemSize.Height = itemPadding.Top  + itemSize.Height + itemPadding.Bottom;
							
							rectItem.Size	= itemSize;
							Rectangle tabRect = rectItem;
							//Adjust size for bold tab item (selected item for some styles will be higher than unselected)
							if( TabStripStyle.MicrosoftVisualStudio2005Rounded == m_style &&
								!tabItem.Selected )
							{
								//tabRect.Size is targeted for bold item above. tabRect.Y stays
								//the same since non-active item is aligned with active by bottom
								//tab border and not by top border(for top tabs)
								tabRect.Height = tabRect.Height - 5;
								
								//but we also want to align it by bottom border for top tabs
								tabRect.Y = tabRect.Y + 5;
							}
							//Save rect of a tab item
							tabItem.TabItemRect	= tabRect;
							
							// The running position advances by the tab's size plus spacing.
							// iTabSize keeps the thickest tab, which is later applied to every
							// tab, and iTotalTabSize sums size plus spacing for the FitSize check.
							if (bHorizontal)
							{
								rectItem.X		= rectItem.X + itemSize.Width	+ TabItemSpacing;
								iTabSize = Math.Max( iTabSize, rectItem.Height );
								iTotalTabSize	= TabItemSpacing + rectItem.Width + iTotalTabSize;
							}
							else
							{
								rectItem.Y		= rectItem.Y + itemSize.Height + TabItemSpacing;
								iTabSize = Math.Max( iTabSize, rectItem.Width );
								iTotalTabSize	= TabItemSpacing + rectItem.Height + iTotalTabSize;
							}
						}
					}

					//Adjust all tabs sizes if control size is less than all tabs size
					if( TabStripLayout.FitSize == m_layout )
					{
						// FitSize shrinks tabs only when the summed tab sizes exceed the display
						// length; otherwise tabs keep their measured size.
						int iTabDisplaySize;
						if( bHorizontal )
						{
							iTabDisplaySize = rectNew.Width;
						}
						else
						{
							iTabDisplaySize = rectNew.Height;
						}
						if( iTabDisplaySize < iTotalTabSize )
						{
							//Determine number of visible items
							int iNumberOfVisibleItems = m_tabs.GetNumberOfVisibleItems();

							//Max size of single item
							int iMaxItemSize = (iTabDisplaySize - TabItemSpacing *
													( iNumberOfVisibleItems - 1 ) - 
													LeftOverlappingOffset - RightOverlappingOffset) / iNumberOfVisibleItems - 1;
							
							// The target is the display length minus all gaps and both overlaps,
							// split evenly, then minus 1; e.g. 300 pixels, 4 tabs, spacing 6 and
							// VS2003 overlaps of 7 and 7 give (300-18-14)/4-1 = 66. The early
							// return above guarantees a visible tab, so the division is never by
							// zero.
							int iExtraSizeForFitSizeStyle = 0;
							int iItemSize;
							
							for(int i = 0; i < m_tabs.Count; ++i)
							{
								tabItem = m_tabs[i];
								if( tabItem.Visible )
								{
									if( bHorizontal )
									{
										iItemSize = tabItem.TabItemRect.Width + TabItemSpacing;
									}
									else
									{
										iItemSize = tabItem.TabItemRect.Height + TabItemSpacing;
									}
									//For this tab in is greater than target size
									if( iItemSize < iMaxItemSize )
									{
										//Exctra size is space we save by resizing this tab
										iExtraSizeForFitSizeStyle = (iMaxItemSize - iItemSize) + iExtraSizeForFitSizeStyle;

										// A tab already smaller than the target donates the
										// difference and drops out of the count; e.g. a 40-pixel
										// tab with spacing 6 gives 46 < 66 and donates 20.
										--iNumberOfVisibleItems;
									}
								}

							}
							
							//Space which we save by resize greater items is subdivided between the rest of big items
							if( iNumberOfVisibleItems > 0)
							{
								// Donated space is shared among the larger tabs: 20 donated over 3
								// tabs raises the cap to 20/3 + 66 = 72. Only tabs longer than the
								// cap shrink, and every visible tab is then repacked from
								// iTabLocation so the gaps close.
								iItemSize = iExtraSizeForFitSizeStyle / iNumberOfVisibleItems + iMaxItemSize;
								
								//Now resize tabs which are greater than target size
								for(int i = 0; i < m_tabs.Count; ++i)
								{
									tabItem = m_tabs[i];
									if( tabItem.Visible )
									{
										rectItem = tabItem.TabItemRect;
										if( bHorizontal )
										{
											//resize
											if( rectItem.Width > iItemSize )
												rectItem.Width	= iItemSize;

											//move
											rectItem.X		= iTabLocation;
											iTabLocation	= rectItem.Width + TabItemSpacing + iTabLocation;
										}
										else
										{
											//resize
											if( rectItem.Height > iItemSize )
												rectItem.Height	= iItemSize;
											
											//move
											rectItem.Y		= iTabLocation;
											iTabLocation	= rectItem.Height + TabItemSpacing + iTabLocation;

										}
										tabItem.TabItemRect = rectItem;
									}
								}
							}
						}
					}
					
					//adjust close buttons
					for(int i = 0; i < m_tabs.Count; ++i)
					{
						tabItem = m_tabs[i];
						if( tabItem.Visible && EnableTabCloseButton && !tabItem.IsNewTab )
						{
							// The button is a 13-pixel square inside the tab minus its
							// untransformed padding. For horizontal text it sits 15 pixels in from
							// the right, 2 pixels from the top for Top dock and otherwise from the
							// bottom; for vertical text the same rule runs along the bottom. E.g.
							// tab X 100, width 80 and padding 4/4 give X 161.
							Rectangle rectTab			= tabItem.TabItemRect;
							Rectangle rectExclTabPadd	= this.ExcludeTabItemPadding(rectTab);
							
							if (!bHorizontal && !this.HorizontalTextAlways )
							{
								rectExclTabPadd.Y	= rectExclTabPadd.Bottom;//x - Left, y - Bottom
								rectExclTabPadd.Y	= rectExclTabPadd.Y - m_tabCloseButtonOffset;
								//
								if (this.DockAlignment == DockStyle.Left)
								{
									rectExclTabPadd.X	= (rectExclTabPadd.X + this.m_tabCloseButtonVertMargin);
								}
								else
								{
									rectExclTabPadd.X	= rectExclTabPadd.Right;//x - Right, y - bottom
									rectExclTabPadd.X	= (rectExclTabPadd.X - this.m_tabCloseButtonSize);
									rectExclTabPadd.X	= (rectExclTabPadd.X - this.m_tabCloseButtonVertMargin);
								}
							}
							else
							{
								rectExclTabPadd.X	= rectExclTabPadd.Right;//x - Right, y - Bottom
								rectExclTabPadd.X	= rectExclTabPadd.X - this.m_tabCloseButtonOffset;
								//
								if (this.DockAlignment == DockStyle.Top)
								{
									rectExclTabPadd.Y	= rectExclTabPadd.Y + this.m_tabCloseButtonVertMargin;
								}
								else
								{
									rectExclTabPadd.Y	= rectExclTabPadd.Bottom;//x - Right, y - bottom
									rectExclTabPadd.Y	= rectExclTabPadd.Y - this.m_tabCloseButtonSize;
									rectExclTabPadd.Y	= rectExclTabPadd.Y - this.m_tabCloseButtonVertMargin;
								}
							}
							rectExclTabPadd.Height		= this.m_tabCloseButtonSize;
							rectExclTabPadd.Width		= this.m_tabCloseButtonSize;
							
							tabItem.CloseButton.Bounds	= rectExclTabPadd;
							
							// With ActiveTabCloseButton set, inactive tabs get empty bounds, so
							// the Contains checks in the mouse handlers never match them.
							if (this.ActiveTabCloseButton && !tabItem.Selected)
							{
								tabItem.CloseButton.Bounds = Rectangle.Empty;
							}
						}
					}
					
					// After this loop rectItemOld holds the last visible tab's final rectangle,
					// which the scroll checks below treat as the far end of the tab row.
					Rectangle rectItemOld = new Rectangle();
					bool bUseRegion = UseRegion;
					//Adjust tab items height or width and set region if required
					for(int i = 0; i < m_tabs.Count; ++i)
					{
						tabItem = m_tabs[i];
						if( tabItem.Visible )
						{
							//Make all tabs the same size
							rectItemOld = tabItem.TabItemRect;
							// Every visible tab gets the thickness of the thickest one.
							if (bHorizontal)
								rectItemOld.Height = iTabSize;
							else
								rectItemOld.Width = iTabSize;
							tabItem.TabItemRect = rectItemOld;
							
							//Set region for this tab item
							if( bUseRegion )
							{
								// The region is built after the thickness is equalised, so it
								// matches the final rectangle; SetTabStrip first points the shared
								// draw manager at this strip.
								TabDrawManager.GetInstance().SetTabStrip( this );
								Rectangle rect = tabItem.TabItemRect;

								tabItem.TabItemRegion = TabDrawManager.GetInstance().BuildTabItemRegion( m_style, rect, DockAlignment, tabItem.Selected, LeftOverlappingOffset, RightOverlappingOffset);
							}
						}
					}
					
					if( this.IsHorizontal )
					{
						// While scrolled, a gap at the far end is taken back: e.g. display right
						// 300, last tab right 250 and offset 100 give iOffset = 250-300+3 = -47,
						// so the offset becomes 53. The setter re-runs layout, the last tab then
						// ends at 297, iOffset is 0, and the unchanged offset stops the recursion.
						if( rectItemOld.Right - 3 < rectNew.Right && ScrollOffset > 0)
						{
							int iOffset = 3 - rectNew.Right + rectItemOld.Right;
							ScrollOffset = ScrollOffset + iOffset; 
						}
					}
					else
					{
						if( rectItemOld.Bottom - 3 < rectNew.Bottom && ScrollOffset > 0 )
						{
							int iOffset = 3 - rectNew.Bottom + rectItemOld.Bottom;
							ScrollOffset = ScrollOffset + iOffset;
						}
					}

					// These overlaps serve the next layout pass and painting. VS2005 styles let
					// tabs overlap by the thickness minus 3, or 0 for vertical strips with
					// horizontal text. Rounded overlaps by the full thickness on the right, and
					// other styles reset both to 0.
					switch (m_style)
					{
						case TabStripStyle.MicrosoftVisualStudio2005:
						case TabStripStyle.MicrosoftVisualStudio2005Framed:
							//For non-active item we can overlap active item - so that we have empty
							//space in the right
							m_currentLeftOverlappingOffset = iTabSize - 3;
							if( this.DockAlignment == DockStyle.Left || this.DockAlignment == DockStyle.Right )
							{
								if (this.HorizontalTextAlways)
								{
									m_currentLeftOverlappingOffset = 0;
								}
							}
							
							break;

						case TabStripStyle.MicrosoftVisualStudio2005Rounded:
							m_currentRightOverlappingOffset = iTabSize;
							break;

						default:
							m_currentLeftOverlappingOffset = 0;
							m_currentRightOverlappingOffset = 0;
							break;
					}
					//Adjust rect of client area and size and position of scroll buttons(if needed)
					int iTotalTabSizeDock = m_tabAreaPadding.Bottom + iTabSize;
					Point loc = new Point(0,0);
					Rectangle newRectCommPanel = new Rectangle(loc, sizeCommandPanel);
					if (bHorizontal)
					{
						// Strip thickness is the tab thickness plus transformed area padding on
						// both sides; e.g. default padding in Top dock (top 1, bottom 2) and
						// 20-pixel tabs give a height of 23.
						this.Height = area.Bottom + (iTabSize + area.Top);
						
						if (null != m_commandPanel)
						{
							// If the panel is taller than the row, the stored bottom padding grows
							// so the next pass fits it; e.g. panel 20, bottom 1 and tabs 15 give
							// 20+1+1-16 = 6, and the next pass sees a 21-pixel row. The height set
							// above still uses the old padding until that pass.
							if (m_commandPanel.Height > iTotalTabSizeDock -1)//the height of scroll command panel must be <= height of a row with tabs
							{
								m_tabAreaPadding.Bottom = m_commandPanel.Height + m_tabAreaPadding.Bottom + 1 - iTotalTabSizeDock;
							}
							
							if (null != m_commandPanel)
							{
								if (m_dockAlignment == DockStyle.Top)
								{
									// The panel is centred across the row, with Bottom dock also
									// adding the top padding plus 1, and placed at the far end,
									// CommandPanelMargin pixels from the edge.
									newRectCommPanel.Y = this.ClientRectangle.Top + iTotalTabSizeDock/2 - m_commandPanel.Height/2;
								}
								else
								{
									newRectCommPanel.Y = this.ClientRectangle.Top + iTotalTabSizeDock/2 - m_commandPanel.Height/2 + m_tabAreaPadding.Top + 1;
								}
								newRectCommPanel.X = this.ClientRectangle.Right - sizeCommandPanel.Width - CommandPanelMargin;
							}
						}
					}
					else
					{
						this.Width = area.Right + (iTabSize + area.Left);
						
						if (null != m_commandPanel)
						{
							if (m_commandPanel.Width > iTotalTabSizeDock - 1)//the width of scroll command panel must be <= width of a row with tabs
							{
								// Vertical strips apply the same rule to the panel's width, again
								// growing the stored Bottom padding.
								m_tabAreaPadding.Bottom = m_commandPanel.Width + m_tabAreaPadding.Bottom + 1 - iTotalTabSizeDock;
							}
							
							if (null != m_commandPanel)
							{
								if (m_dockAlignment == DockStyle.Left)
								{
									newRectCommPanel.X = this.ClientRectangle.Left + iTotalTabSizeDock/2 - m_commandPanel.Width/2;
								}
								else
								{
									newRectCommPanel.X = this.ClientRectangle.Left + iTotalTabSizeDock/2 - m_commandPanel.Width/2 + m_tabAreaPadding.Top + 1;
								}
								newRectCommPanel.Y = this.ClientRectangle.Bottom - sizeCommandPanel.Height - CommandPanelMargin;
							}
						}
					}
					
					if (null != m_commandPanel)
					{
						// ScrollBack is enabled only while scrolled, and ScrollForward only while
						// the last tab reaches past the display area's far edge.
						if (ScrollOffset > 0)
						{
							m_commandPanel.EnableButton(TabStripCommand.ScrollBack, true);
						}
						else
						{
							m_commandPanel.EnableButton(TabStripCommand.ScrollBack, false);
						}
						if(bHorizontal)
						{
							if (rectItemOld.Right <= rectNew.Right - 1)
							{
								m_commandPanel.EnableButton(TabStripCommand.ScrollForward, false);
							}
							else
							{
								m_commandPanel.EnableButton(TabStripCommand.ScrollForward, true);
							}
						}
						else
						{
							if (rectItemOld.Bottom < rectNew.Bottom - 1)
							{
								m_commandPanel.EnableButton(TabStripCommand.ScrollForward, false);
							}
							else
							{
								m_commandPanel.EnableButton(TabStripCommand.ScrollForward, true);
							}
						}
					}
					
					if (null != m_commandPanel)
					{
						// Bounds are assigned before the panel lays out its own buttons inside
						// them.
						m_commandPanel.Bounds = newRectCommPanel;
						m_commandPanel.AdjustLayout();
					}
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Maps a padding written for a top-docked strip onto the current edge. Padding takes left,
		/// top, right, bottom, so for Top the result swaps the source's top and bottom; Bottom
		/// returns the source as is, and Left and Right rotate it. E.g. 0,2,0,1 becomes 0,1,0,2 for
		/// Top, 1,0,2,0 for Left and 2,0,1,0 for Right.
		/// </summary>
		private Padding TransformPadding( Padding src )
		{
			int iLeft	= 0;
			int iRight	= 0;
			int iBottom	= 0;
			int iTop	= 0;

			switch( m_dockAlignment )
			{
				case DockStyle.Top:
					iLeft	= src.Left;
					iRight	= src.Right;
					iBottom	= src.Bottom;
					iTop	= src.Top;
					break;
				case DockStyle.Bottom:
					return(src);
				case DockStyle.Left:
					iLeft	= src.Bottom;
					iRight	= src.Top;
					iBottom	= src.Left;
					iTop	= src.Right;
					break;
				case DockStyle.Right:
					iLeft	= src.Top;
					iRight	= src.Bottom;
					iBottom = src.Left;
					iTop	= src.Right;
					break;
			}

			Padding newPadding = new Padding(iLeft, iBottom, iRight, iTop);
			Padding retVal = newPadding;
GC.KeepAlive(this);
return retVal;
		}
		
		/// <summary>
		/// Returns a tab's content size without TabItemPadding: text, then images and margins, then
		/// the frame, then Fixed sizing, then close button space; it also sets the item's
		/// ExtraMargin. E.g. horizontal, a 40x15 label, a 16x16 left image and frame 2 give 41+16+3
		/// = 60 by 16, then 64x18 with the frame, and 79 wide with a close button.
		/// </summary>
		private Size CalcTabItemSize(Graphics grph, TabItem tabItem)
		{
			Size szTabItem			= new Size(0,0);
			bool		bText			= false;
			int			iOffset;
			
			Image image				= tabItem.ImageLeft;
			Image image2			= tabItem.ImageRight;

			if(null != tabItem.Label && tabItem.Label.Length > 0)
			{
				//Show text only for selected tab item for compressed mode
				if( m_layout != TabStripLayout.Compressed ||
					( m_layout == TabStripLayout.Compressed && tabItem.Selected) )
				{
					// In Compressed layout only the selected tab measures its label; inactive ones
					// are sized from images and frame alone.
					Size sizeText,szTextBold;

					// Vertical text is measured with GDI+ MeasureString in vertical direction, and
					// all other cases use TextRenderer with LabelFormatFlags. Both measure the
					// regular and the bold font within a 1024-pixel limit.
					if (!this.IsHorizontal && !HorizontalTextAlways)
					{
						StringFormat strFmt;

						StringFormatFlags strFlags;
						if( this.IsHorizontal )
						{
							strFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap;
						}
						else
						{
							strFlags = StringFormatFlags.DirectionVertical | StringFormatFlags.NoWrap;
						}
						using( strFmt = new StringFormat(strFlags) )
						{
							strFmt.LineAlignment	= StringAlignment.Center;
							strFmt.Alignment		= StringAlignment.Near;
							strFmt.Trimming			= StringTrimming.EllipsisCharacter;
					
							sizeText = (grph.MeasureString(tabItem.Label, this.Font, 1024, strFmt)).ToSize();
							szTextBold = (grph.MeasureString(tabItem.Label, m_fontBold, 1024, strFmt)).ToSize();
						}
					}
					else
					{
						TextFormatFlags flags = LabelFormatFlags;
						
						Size sizeProp = new System.Drawing.Size(1024, 1024);
						sizeText = System.Windows.Forms.TextRenderer.MeasureText(grph, tabItem.Label, this.Font, sizeProp, flags);
						
						Size sizeBold = new System.Drawing.Size(1024, 1024);
						szTextBold = System.Windows.Forms.TextRenderer.MeasureText(grph, tabItem.Label, m_fontBold, sizeBold, flags);
					}

					// The bold size is used for the active tab when ActiveTabBold is set, or for
					// every tab when AlwaysCalcSizeForBoldFont is set. An inactive tab sized that
					// way records in ExtraMargin how much longer its bold text is than the regular
					// text along the text axis.
					tabItem.ExtraMargin = 0;
					if( ( m_activeTabBold && tabItem.Selected ) ||
						( m_alwaysCalcSizeForBoldFont )
					  )
					{
						szTabItem = szTextBold;
						if (!tabItem.Selected)
						{
							if (!IsHorizontal && !HorizontalTextAlways )
							{
								tabItem.ExtraMargin = szTextBold.Height - sizeText.Height;
							}
							else
							{
								tabItem.ExtraMargin = szTextBold.Width - sizeText.Width;
							}
						}
					}
					else
					{
						szTabItem = sizeText;
					}

					if (!IsHorizontal && !HorizontalTextAlways )
					{
						++szTabItem.Height;
					}
					else
					{
						++szTabItem.Width;
					}
					
					bText	= true;
				}
			}

			image   = tabItem.ImageLeft;
			image2  = tabItem.ImageRight;

			// Images stack along the text axis, with TextMargin after the left image and
			// RightImageMargin before the right one, and the cross dimension takes the largest.
			// The right image is skipped for inactive tabs in Compressed layout.
			if( !IsHorizontal && !HorizontalTextAlways )
			{
				if(image != null)
				{
					szTabItem.Height	= image.Height + szTabItem.Height;
					szTabItem.Width		= Math.Max(szTabItem.Width, image.Width);
				}
				if(bText && image != null)
				{
					szTabItem.Height	= szTabItem.Height + m_textMargin;
				}
				if(image2 != null && 
					( ( m_layout == TabStripLayout.Compressed &&
					  tabItem.Selected ) ||
					  m_layout != TabStripLayout.Compressed) )
				{
					szTabItem.Height	= image2.Height + szTabItem.Height;
					
					if(bText || image != null)
					{
						szTabItem.Height= szTabItem.Height + m_rightImageMargin;
					}
					szTabItem.Width		= Math.Max(szTabItem.Width, image2.Width);
				}
			}
			else
			{
				if(image != null)
				{
					szTabItem.Width		= image.Width + szTabItem.Width;
					szTabItem.Height	= Math.Max(szTabItem.Height, image.Height);
				}
				if(bText && image != null)
				{
					szTabItem.Width		= szTabItem.Width + m_textMargin;
				}
				if(image2 != null)
				{
					if( ( m_layout == TabStripLayout.Compressed &&
						  tabItem.Selected ) ||
						  m_layout != TabStripLayout.Compressed)
					{
						szTabItem.Width		= image2.Width + szTabItem.Width;
						
						if(bText || image != null)
						{
							szTabItem.Width	= szTabItem.Width + m_rightImageMargin;
						}
						szTabItem.Height	= Math.Max(szTabItem.Height, image2.Height);
					}
				}
				// Horizontal text only: the close button raises the tab to at least 13 pixels
				// across, and FitSize also adds the button size along the strip, on top of the
				// offset added at the end.
				if(EnableTabCloseButton)
				{
					int closeButtonSize = this.m_tabCloseButtonSize;
					szTabItem.Height	= Math.Max(szTabItem.Height, closeButtonSize);
					if (TabStripLayout.FitSize == m_layout)
					{
						szTabItem.Width	= (szTabItem.Width + this.m_tabCloseButtonSize);
					}
				}
			}

			// The frame is added twice along the text axis and once across it.
			iOffset = TabDrawManager.GetInstance().GetTabFrameSize(m_style, m_visualStyle);

			if (!IsHorizontal && !HorizontalTextAlways )
			{
				szTabItem.Height	= iOffset * 2 + szTabItem.Height;
				szTabItem.Width		= szTabItem.Width + iOffset;
			}
			else
			{
				szTabItem.Width		= iOffset * 2 + szTabItem.Width;
				szTabItem.Height	= szTabItem.Height + iOffset;
			}
			
			// Fixed layout replaces the length along the text axis with FixedItemSize, whether the
			// content is shorter or longer. When shorter, ExtraMargin is overwritten with the
			// shortfall; e.g. 60 measured and 100 fixed give 40. Close button space is added
			// afterwards, so it is not part of the fixed size.
			if( TabStripLayout.Fixed == m_layout )
			{
				if( !IsHorizontal && !HorizontalTextAlways )
				{
					if( szTabItem.Height < m_fixedItemSize )
					{
						tabItem.ExtraMargin = m_fixedItemSize - szTabItem.Height;
					}
					szTabItem.Height	= m_fixedItemSize;
				}
				else
				{
					if( szTabItem.Width < m_fixedItemSize )
					{
						tabItem.ExtraMargin = m_fixedItemSize - szTabItem.Width;
					}
					szTabItem.Width  	= m_fixedItemSize;
				}
			}
			
			// Inactive tabs in Compressed layout, inactive tabs under ActiveTabCloseButton and the
			// new-tab item get no close button space. Other tabs gain 15 pixels along the text
			// axis, plus 1 when a right image is present with horizontal text.
			if( m_tabCloseButton &&
				!tabItem.IsNewTab )
			{
				if( TabStripLayout.Compressed == m_layout &&
					!tabItem.Selected )
				{
					GC.KeepAlive(this);
					return szTabItem;
				}
				if( ActiveTabCloseButton &&
					!tabItem.Selected )
				{
					GC.KeepAlive(this);
					return szTabItem;
				}
				if( !IsHorizontal && !HorizontalTextAlways )
				{
					szTabItem.Height	= szTabItem.Height + m_tabCloseButtonOffset;
				}
				else
				{
					szTabItem.Width		= szTabItem.Width  + m_tabCloseButtonOffset;
					if(null != image2)
					{
						szTabItem.Width = szTabItem.Width + 1;
					}
				}
			}
			GC.KeepAlive(this);
			return szTabItem;	
		}

		/// <summary>
		/// Appends a tab with the given label; the collection's change notification already runs
		/// layout, and the explicit call runs it again.
		/// </summary>
		public void AddTab(string label)
		{
			TabItem tabItem = new TabItem();
			tabItem.Label = label;
			m_tabs.Add(tabItem);
			AdjustLayout();
		}

		/// <summary>
		/// Shrinks a rectangle by the stored, untransformed TabItemPadding on all sides; e.g. X 100
		/// and width 80 with left and right padding of 4 give X 104 and width 72.
		/// </summary>
		private Rectangle ExcludeTabItemPadding(Rectangle rect)
		{
			Rectangle ret		= rect;
			ret.X				= m_tabItemPadding.Left + ret.X;
			int iTotalWidth		= ret.Width - m_tabItemPadding.Left;
			ret.Width			= iTotalWidth - m_tabItemPadding.Right;
			ret.Y				= m_tabItemPadding.Top + ret.Y;
			int iTotalHeight	= ret.Height - m_tabItemPadding.Top;
			ret.Height			= iTotalHeight - m_tabItemPadding.Bottom;
			GC.KeepAlive(this);
			return ret;
		}
		
		/// <summary>
		/// Dispatches on the name of the changed tab property. Selection changes keep a single
		/// active tab, visibility changes reselect and re-lay out, and image and label changes
		/// re-lay out. A color change only repaints, and a disposal removes the tab.
		/// </summary>
		private void OnTabItemCollectionItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// A "Selected" change keeps exactly one active tab. The new tab becomes active before
			// the previous one is deselected, so that tab's "Unselected" leaves it in place.
			if(e.PropertyName == "Selected")
			{
				TabItem actveTabItem = m_actveTabItem;

				//Set new active tab
				m_actveTabItem	= sender as TabItem;

				//Clear active tab
				if(actveTabItem != null && actveTabItem != sender )
				{
					actveTabItem.Selected = false;
				}
				// Raises SelectedTabItemChanged and, through OnSelectedTabItemChanged, scrolls to
				// the new tab and re-lays out.
				this.OnSelectedTabItemChanged(new System.EventArgs());
			}
			else if(e.PropertyName == "Unselected")
			{
				//Active tab deselected
				if(sender == m_actveTabItem)
				{
					m_actveTabItem = null;
					this.OnSelectedTabItemChanged(new System.EventArgs());
				}
			}
			else if(e.PropertyName == "Visible")
			{
				TabItem tabItem	     = sender as TabItem;
				// Hiding the active tab deselects it and selects the next visible one, wrapping to
				// the start; that selection runs its own layout pass, hence the early return. With
				// no other visible tab, the code falls through to layout.
				if(!tabItem.Visible)
				{
					//active tab hided
					TabItem tabActive = m_actveTabItem;
					if(tabItem == tabActive)
					{
						tabActive.Selected = false;
						TabItem tabNext = FindNextVisibleTab(tabActive);
						if(tabNext != null)
						{
							tabNext.Selected = true;
							GC.KeepAlive(this);
							return;
                        }
					}
				}

				AdjustLayout();
				Invalidate();
			}
			else if(e.PropertyName == "TransparentColor")
			{
				Invalidate();
			}
			else if(e.PropertyName == "ImageLeft")
			{
				AdjustLayout();
				Invalidate();				
			}
			else if(e.PropertyName == "ImageRight")
			{
				AdjustLayout();
				Invalidate();				
			}
			else if(e.PropertyName == "Label")
			{
				AdjustLayout();
				Invalidate();
			}
			else if(e.PropertyName == "Disposed")
			{
				TabItem item = sender as TabItem;
				if(m_tabs.Contains(item))
				{
					// Removing it raises the collection's change notification, so OnRemoveTabItem
					// runs for it and picks a new active tab if needed.
					m_tabs.Remove(item);
				}
			}
			GC.KeepAlive(this);
        }
		
		/// <summary>
		/// Runs for each collection change that DisableEvents does not suppress: it updates the
		/// Close command, handles removals, keeps the new-tab item last and re-lays out.
		/// </summary>
		private void OnTabItemCollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
		{
			if (!this.IsDisposed && !this.Disposing)
			{
				if (null != m_commandPanel)
				{
					// Close is enabled only when a tab can be closed. A visible new-tab item
					// counts among the visible items, so more than one is then required; e.g. one
					// real tab plus the new-tab item gives 2, which enables Close.
					bool bEnableClose;
					int iCountVisible = this.m_tabs.GetNumberOfVisibleItems();
					if (EnableNewTab)
					{
						bEnableClose = iCountVisible > 1;
					}
					else
					{
						bEnableClose = iCountVisible > 0;
					}
					m_commandPanel.EnableButton(TabStripCommand.Close, bEnableClose);
				}
				
				if( CollectionChangeAction.Remove == e.Action )
				{
					TabItem item = e.Element as TabItem;
					if( null != item )
					{
						// The removed tab's related control is undocked before OnRemoveTabItem,
						// which may select another tab and dispose this one.
						if( null != item.RelatedControl )
						{
							item.RelatedControl.Dock = DockStyle.None;
						}
					}
					OnRemoveTabItem(item);
				}

                // Any change to a real tab moves the new-tab item back to the end; changes whose
                // element is not a TabItem, or is the new-tab item, leave it in place.
                if (EnableNewTab) {
                    TabItem src = e.Element as TabItem;
                    if (null != src &&
                        !src.IsNewTab) {
                        AdjustNewTabItemPosition();
                    }
                }

				AdjustLayout();
				Invalidate();
			}
		}
		
		/// <summary>
		/// Routes command panel buttons to the matching handler; unknown IDs are ignored.
		/// </summary>
		private void OnCommandPanelExecuteCommand(object sender, ExecuteCommandEventArgs e)
		{
			switch((TabStripCommand)e.CommandID)
			{
				case TabStripCommand.Close:
					OnClose();
					break;
				case TabStripCommand.ScrollBack:
					OnScrollBack();
					break;
				case TabStripCommand.ScrollForward:
					OnScrollForward();
					break;
				case TabStripCommand.ScrollFirst:
					OnScrollFirst();
					break;
				case TabStripCommand.ScrollLast:
					OnScrollLast();
					break;
			}
		}

		public virtual void BeginInit()
		{
			m_initializing = true;
		}

		/// <summary>
		/// Enforces single selection once designer-loaded tabs are in place. The first selected tab
		/// becomes active and later selected ones are deselected, which leaves m_actveTabItem alone
		/// because they are not it. With none selected, index 0 is selected even if hidden, and
		/// then the new-tab item is moved last.
		/// </summary>
		public virtual void EndInit()
		{
			int nTabsSelected = 0;
			for( int n = 0; n < m_tabs.Count; ++n )
			{
				TabItem pTabItem = m_tabs[ n ];

				if( pTabItem.Selected )
				{
					++nTabsSelected;

					if( nTabsSelected > 1 )
					{
						pTabItem.Selected = false;
					}
					else
					{
						m_actveTabItem = pTabItem;
					}
				}
			}

			if( 0 == nTabsSelected && m_tabs.Count > 0 )
			{
				m_tabs[ 0 ].Selected = true;
			}

			if( this.EnableNewTab ) {
				this.AdjustNewTabItemPosition();
			}

			m_initializing = false;
		}
		
		/// <summary>
		/// Moves each tab's related control under the given parent; tabs without one are skipped.
		/// </summary>
		public void ReparentControls(Control parent)
		{
			for(int i = 0;i < m_tabs.Count; ++i)
			{
				if( m_tabs[i].RelatedControl != null )
				{
					m_tabs[i].RelatedControl.Parent = parent;
				}
			}
			GC.KeepAlive(this);
		}
		
		/// <summary>
		/// Forwards raw message numbers from elsewhere: 513 goes to OnMouseDown, 514 to OnMouseUp
		/// and 512 to OnMouseMove, and any other value is ignored.
		/// </summary>
		public void HandleMouseEvent( MouseEventArgs e, int msg )
		{
			if( 513 == msg )
			{
				OnMouseDown(e);
			}
			else if( 514 == msg )
			{
				OnMouseUp(e);
			}
			else if( 512 == msg )
			{
				OnMouseMove(e);
			}
		}
		
		/// <summary>
		/// The selected tab is tested first because with region styles neighbours overlap and the
		/// active tab is painted on top, so a point in an overlap returns the active tab. The other
		/// visible tabs are then tested in collection order, by region or by rectangle, and the
		/// result is null when none contains the point.
		/// </summary>
		public TabItem TabItemFromPoint( Point point )
		{
			bool bUseRegion = UseRegion;

			if( null != SelectedTabItem &&
				UseRegion &&
				SelectedTabItem.TabItemRegion.IsVisible( point ) )
			{
				GC.KeepAlive(this);
				return SelectedTabItem;
			}
			for(int i = 0; i < m_tabs.Count; ++i)
			{
				TabItem item = m_tabs[i];
				if(item.Visible)
				{
					if(bUseRegion)
					{
						if(item.TabItemRegion.IsVisible(point))
						{
							return(item);
						}
					}
					else
					{
						Rectangle rect = item.TabItemRect;
						if(rect.Contains(point))
						{
							GC.KeepAlive(this);
							return(item);
						}
					}
				}
			}
			GC.KeepAlive(this);
			return(null);
		}
		
		/// <summary>
		/// Returns the first visible tab at or after indexFrom, or null when indexFrom is past the
		/// end or no later tab is visible.
		/// </summary>
		public TabItem FindNextVisibleTab(int indexFrom)
		{
			int i = indexFrom;
			if(indexFrom < m_tabs.Count)
			{
				do 
				{
					TabItem item = m_tabs[i];
					if(item.Visible)
					{
						GC.KeepAlive(this);
						return(item);
					}
					++i;
				}while(i < m_tabs.Count);
			}
			GC.KeepAlive(this);
			return(null);
		}


		/// <summary>
		/// Searches after the given tab, then wraps from index 0, and returns null when the only
		/// visible tab found is the tab itself. E.g. with A visible, B hidden and C visible,
		/// starting at C wraps to A, and starting at A returns C. A tab not in the collection gives
		/// index -1, so the search starts at 0.
		/// </summary>
		public TabItem FindNextVisibleTab(TabItem item)
		{
			TabItem retVal;
int i = m_tabs.IndexOf(item);
			retVal = FindNextVisibleTab(i+1);
			if(null == retVal)
			{
				retVal = FindNextVisibleTab(0);
			}
			if(retVal == item)
			{
				//The only element in collection
				return(null);
			}
			return retVal;
		}

		/// <summary>
		/// Called only while EnableNewTab is set, so m_newTabItem exists. Remove and Add run with
		/// DisableEvents set, so the move is not handled as a removal that would dispose the item.
		/// </summary>
		public void AdjustNewTabItemPosition()
		{
			//New tab item is always the last one
			if( m_tabs.IndexOf(m_newTabItem) != m_tabs.Count - 1 )
			{
				TabCollection.DisableEvents = true;
				m_tabs.Remove(m_newTabItem);
				m_tabs.Add(m_newTabItem);
				TabCollection.DisableEvents = false;
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Switches to double-buffered user painting once the control is created, then adopts the
		/// visual manager's regular font, which makes OnFontChanged rebuild the bold font.
		/// </summary>
		protected override void OnCreateControl()
		{
			base.OnCreateControl();

			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);

			Font = VisualManager.GetInstance().VisualData.FontRegular;
			GC.KeepAlive(this);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			VisualManager vm = VisualManager.GetInstance();
			
			// The global manager is used unless UseGlobalVisualManager is false and this strip's
			// style differs from the global one, or no global manager exists; then a temporary
			// manager for VisualStyle is created. vsOld ends up as the style handed to the command
			// buttons.
			VisualStyle vsOld = VisualManager.CurrentVisualStyle;
			
			if( !m_useGlobalVisualManager || null == vm )
			{
				if( this.VisualStyle != vsOld || null == vm )
				{
					vm = VisualManager.CreateTemporary( VisualStyle );
					vsOld = VisualStyle;
				}
			}
			
			// Binds the shared draw manager to this Graphics, manager and strip; every draw call
			// below uses that context until ReleaseDrawContext.
			TabDrawManager.GetInstance().InitDrawContext( e.Graphics, vm, this );
			
			TabDrawManager.GetInstance().OnFillTabStripArea( null );
			
			Padding area	 = TransformPadding( m_tabAreaPadding );
			TabItem tabItem;
			
			Rectangle rectArea = CalcTabDisplayArea();
			// Tabs are clipped to the display area, so tabs scrolled past either end do not paint
			// over the command panel; the original clip is kept for restoring.
			Region regNew = e.Graphics.Clip;
			e.Graphics.Clip = new Region(rectArea);
			
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			
			int iIndexActive = -1;
			// Inactive tabs are drawn from last to first, so where they overlap a lower index
			// paints on top. The active tab is drawn after all of them, which matches
			// TabItemFromPoint testing it first.
			for(int i = m_tabs.Count - 1; i > -1 ; --i)
			{
				tabItem = m_tabs[i];
				if(tabItem.Visible)
				{
					if(tabItem.Selected)
					{
						iIndexActive = i;
					}
					else
					{
						TabDrawManager.GetInstance().OnFillTabItemInterior(i);
						TabDrawManager.GetInstance().OnDrawTabItemFrame(i);
						TabDrawManager.GetInstance().OnDrawItemContent(i);
					}
				}
			}
			
			if(iIndexActive != -1)
			{
				TabDrawManager.GetInstance().OnFillTabItemInterior(iIndexActive);
				TabDrawManager.GetInstance().OnDrawTabItemFrame(iIndexActive);
				TabDrawManager.GetInstance().OnDrawItemContent(iIndexActive);
			}

			TabDrawManager.GetInstance().ReleaseDrawContext(false);
			
			//Restore clip region
			e.Graphics.Clip = regNew;
			
			//Paint command panel
			if( null != m_commandPanel)
			{
				// The clip is already restored, so the panel outside the display area is drawn,
				// and its buttons take the style chosen above.
				for(int i = 0; i < m_commandPanel.ItemCollection.Count; ++i)
				{
					((CommandButton)m_commandPanel.ItemCollection[i]).VisualStyle = vsOld;
				}
				
				Rectangle bounds = m_commandPanel.Bounds;
				m_commandPanel.OnDraw(e.Graphics, bounds);
			}
			GC.KeepAlive(this);
		}
		
		/// <summary>
		/// Rebuilds the bold font from the new Font and disposes the old one; sizes measured with
		/// the new fonts apply from the next AdjustLayout.
		/// </summary>
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged (e);
			if(m_fontBold != null)
			{
				m_fontBold.Dispose();
			}
			m_fontBold		= new Font(this.Font, FontStyle.Bold);
		}

		/// <summary>
		/// Handles a press by choosing between pressing the new-tab item, pressing a close button
		/// and activating a tab. It then moves focus into the active tab's control and starts
		/// capture for swapping or dragging out.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);
			
			// Presses on the command panel belong to the panel, and right presses are ignored
			// entirely when ActivateTabOnRightClick is false.
			if((m_commandPanel != null && m_commandPanel.Bounds.Contains(new Point(e.X, e.Y))) ||
				(!ActivateTabOnRightClick && e.Button == MouseButtons.Right))
			{
				GC.KeepAlive(this);
				return;
			}
			
			TabItem item;
			
			if(null != m_pressedTabItem)
			{
				m_pressedTabItem.CloseButton.Pressed = false;
				Rectangle rect = m_pressedTabItem.TabItemRect;
				Invalidate(rect);
			}
			
			//track new tab button
			if(this.EnableNewTab && e.Button == MouseButtons.Left)
			{
				// A left press on the new-tab item is only recorded here, and OnMouseUp completes
				// it if the release lands on the same item. In customize mode the press is
				// dropped.
				if( GlobalSettings.IsCustomizeMode )
				{
					m_pressedTabItem = null;
					GC.KeepAlive(this);
					return;
				}
				item = TabItemFromPoint(new Point(e.X, e.Y));
				if( null != item && item.IsNewTab)
				{
					m_pressedTabItem = item;
					GC.KeepAlive(this);
					return;
				}
				else
				{
					m_pressedTabItem = null;
				}
			}

			item = TabItemFromPoint(new Point(e.X, e.Y));
			bool bSelChanged = false;
			if( null != item && !item.IsNewTab )
			{
                int iToBool;
                // In Compressed layout an inactive tab's close button is not shown, so a press
                // there activates the tab instead of pressing its button.
                if (m_layout == TabStripLayout.Compressed &&
                    !item.Selected && 
                    !GlobalSettings.IsCustomizeMode ) {
                    //Tab item would be accitvated first when it's closing as for compressed style
                    //inactive tab doesn't provide display for close button
                    iToBool = 1;
                }
                else {
                    iToBool = 0;
                }
                if( EnableTabCloseButton &&
                    0 == iToBool &&
					e.Button == MouseButtons.Left &&
					item.CloseButton.Bounds.Contains(new Point(e.X, e.Y)) )
				{
					// A close button press marks the tab pressed without activating it; OnMouseUp
					// closes the tab only if the release is over this same button.
					TabItem item2;
					item2 = m_pressedTabItem;
					if( null != item2 )
					{
						item2.CloseButton.Pressed = false;
					}

					m_pressedTabItem = item;

					item.CloseButton.Pressed = true;
					Rectangle rect = m_pressedTabItem.TabItemRect;
					Invalidate(rect);
				
					GC.KeepAlive(this);
					return;
				}
				if(item != SelectedTabItem)
				{
					// A BeforeActiveTabChanged handler can cancel the change; it receives the
					// current and the target index.
					BeforeTabItemChangedEventArgs e2 = new BeforeTabItemChangedEventArgs( 
															this.SelectedIndex, 
															this.m_tabs.IndexOf(item)
															);
					OnBeforeActiveTabChanged(e2);
					if(e2.Cancel)
					{
						GC.KeepAlive(this);
						return;
					}
				}
                int iToBool2;
                if (!item.Selected) {
                    iToBool2 = 1;
                }
                else {
                    iToBool2 = 0;
                }
                // bSelChanged is true only when this press actually changes the selection.
                bSelChanged = 0 != iToBool2;

				item.Selected = true;

				// In design mode the tab's related control is handed to the designer's selection
				// service, if the control provides one.
				if(GlobalSettings.DesignMode && item.RelatedControl != null)
				{
					//Simulate selection in MDI application
					Control parent = item.RelatedControl;
					if(null != parent)
					{
						IServiceProvider servProv = parent as IServiceProvider;
						if(null != servProv)
						{
							ISelectionService selectionService = servProv.GetService(typeof(ISelectionService)) as ISelectionService;
							if(selectionService != null )
							{
								ArrayList objects = new ArrayList();
								objects.Add(parent);
								selectionService.SetSelectedComponents(objects);
							}
						}
						
					}
				}
			}
			
			// A left press that did not change the selection, including one on empty strip space,
			// moves focus into the active tab's control when it lacks focus. A Form is focused and
			// sent WM_ACTIVATE; other controls are selected.
			if(e.Button == MouseButtons.Left && !bSelChanged)
			{
				TabItem tabItem = this.SelectedTabItem;
				if( null != tabItem &&
					null != tabItem.RelatedControl &&
					!tabItem.RelatedControl.ContainsFocus)
				{
					Form frm = tabItem.RelatedControl as Form;
					if(null != frm)
					{
						frm.Focus();
						Win32API.SendMessage(frm.Handle, 6 /* WM_ACTIVATE */, 1, 0);
					}
					else
					{
						tabItem.RelatedControl.Select();
					}
				}
			}

			if(null != item)
			{
				// Only the primary button, allowing for swapped buttons, starts capture, and only
				// when swapping is enabled or the tab is detachable; m_swapBound records the press
				// along the strip axis.
				if( ( e.Button == MouseButtons.Left  && !SystemInformation.MouseButtonsSwapped) ||
					( e.Button == MouseButtons.Right && SystemInformation.MouseButtonsSwapped ) )
				{
					if(m_tabSwap || item.Detachable)
					{
						Capture = true;
						m_capturedTabItem = item;
						if(IsHorizontal)
						{
							m_swapBound = e.X;
						}
						else
						{
							m_swapBound = e.Y;
						}

						if(GlobalSettings.DesignMode)
						{
							m_hotPointClickScreen = Control.MousePosition;
							m_firstMove = true;
						}
					}
				}
			}
			// Layout runs after every press that reaches this point, since selection or pressed
			// state may have changed.
			AdjustLayout();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove (e);
			
			// At design time, a first move that still sits at the press point drops capture if
			// that point is outside the client area; later moves skip this check.
			if(GlobalSettings.DesignMode && Control.MousePosition == m_hotPointClickScreen && m_firstMove)
			{
				Point screenPoint = this.PointToClient(m_hotPointClickScreen);
				if(!ClientRectangle.Contains(screenPoint))
				{
					Capture = false;
					m_trackStarted = false;
					m_capturedTabItem = null;
					return;
				}
				else
				{
					m_firstMove = false;
				}
			}

			if( GlobalSettings.IsCustomizeMode )
			{
				GC.KeepAlive(this);
				return;
			}

			//Move cursor from Close button forget about it 
			if(EnableTabCloseButton && null != m_pressedTabItem)
			{
				// A pressed close button is released when the cursor is over another tab, or over
				// its own tab but outside the button; over no tab at all the press is kept.
				TabItem item1 = TabItemFromPoint(new Point(e.X, e.Y));
				if(null != item1)
				{
					if(!item1.CloseButton.Bounds.Contains(new Point(e.X, e.Y))  
						|| m_pressedTabItem != item1 )
					{
						m_pressedTabItem.CloseButton.Pressed = false;
						Rectangle rect = m_pressedTabItem.TabItemRect;
						Invalidate(rect);
						m_pressedTabItem = null;
					}
				}
			}
			
			Point location			= new Point(e.X, e.Y);
			
			// While a drag-out is tracked, each move is first reported as Continue.
			if(m_trackStarted)
			{
				OnTrackTabItem( new TrackTabItemEventArgs( location, m_capturedTabItem, TrackTabItemState.Continue));
			}

			TabItem item			= TabItemFromPoint(location);
			TabItem oldHot			= m_hotTabItem;
			
			// The previously hot tab loses its highlight on every move; it is highlighted again
			// below if the cursor is still over it and it is not selected.
			if(null != oldHot)
			{
				oldHot.Highlighted	= false;
				if(EnableTabCloseButton)
				{
					m_hotTabItem.CloseButton.Highlighted = false;
				}
				Rectangle rect		= m_hotTabItem.TabItemRect;
				Invalidate(rect);
			}
			
			if(null != item)
			{
				if(EnableTabCloseButton)
				{
					bool bHighl				= item.CloseButton.Bounds.Contains(location);
					item.CloseButton.Highlighted = bHighl;
					
					//Don't highlight close button if new tab panel clashes with command panel
					if (null != CommandPanel)
					{
						// Reading CommandPanel creates the panel if none exists yet. A cursor over
						// the panel suppresses the close button highlight.
						Point commPanelPoint = CommandPanel.PointToClient( Control.MousePosition);
						if( CommandPanel.ClientRectangle.Contains(commPanelPoint))
							item.CloseButton.Highlighted = false;
					}
					
					//if Selected then we don't want it to be highlighted
					if(!item.Selected)
					{
						//reset previous Selected
						if(null != SelectedTabItem)
						{
							// Hovering an inactive tab clears the active tab's close button
							// highlight.
							SelectedTabItem.CloseButton.Highlighted = false;
							Rectangle rect		= SelectedTabItem.TabItemRect;
							Invalidate(rect);
						}
					}
				}
				if( !item.Selected ||
					item.IsNewTab)
				{
					// Selected tabs are not hover-highlighted, except the new-tab item.
					item.Highlighted	= true;
					this.m_hotTabItem	= item;
					Rectangle rect		= item.TabItemRect;
					Invalidate(rect);
				}
			}

			if(Capture && null != m_capturedTabItem)
			{
				Rectangle rect			= CalcTabDisplayArea();
				
				
				int iSwap;
				if(IsHorizontal)
				{
					// iSwap is how far the cursor has moved toward lower coordinates since
					// m_swapBound; a negative value means movement toward higher ones.
					iSwap = m_swapBound - e.X;
				}
				else
				{
					iSwap = m_swapBound - e.Y;
				}
				
				int iIndex1				= TabCollection.IndexOf(m_capturedTabItem);
				int iIndex2				= TabCollection.IndexOf(item);
				
				if(m_tabSwap && 
					rect.Contains(location) && 
					m_capturedTabItem != item && 
					item != null && 
					!item.IsNewTab && 
					Math.Abs(iSwap) > 3)
				{
					// A swap needs more than 3 pixels of movement toward the hovered tab. E.g.
					// bound 100 and cursor 90 give iSwap 10, so with the cursor over tab 2 the
					// captured tab at index 3 moves to index 2 and the bound resets to 90.
					if( (iSwap > 0 && iIndex1 > iIndex2) ||
						(iSwap < 0 && iIndex1 < iIndex2) )
					{
						RepositionTabItem(iIndex1, iIndex2);
						
						if(IsHorizontal)
						{
							m_swapBound = e.X;
						}
						else
						{
							m_swapBound = e.Y;
						}
						Invalidate();
						return;
					}
				}

				// Leaving the display area with a detachable captured tab starts a drag-out and
				// reports Begin once.
				if(m_capturedTabItem != null &&
					!rect.Contains(location) &&
					m_capturedTabItem.Detachable &&
					!m_trackStarted)
				{
					m_trackStarted = true;
					OnTrackTabItem( new TrackTabItemEventArgs( location, m_capturedTabItem, TrackTabItemState.Begin));
				}
			}
			Invalidate();
		}

		/// <summary>
		/// Completes what OnMouseDown started: a new-tab click, a close button click, the end of a
		/// drag-out and the release of capture.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);
			if(this.EnableNewTab && e.Button == MouseButtons.Left)
			{
				TabItem item = this.TabItemFromPoint(new Point(e.X, e.Y));
				if( null != item && item.IsNewTab )
				{
					TabItem itemPressed;
					itemPressed		= this.m_pressedTabItem;
					if( itemPressed != null && itemPressed.IsNewTab )
					{
						// At design time the click is swallowed.
						if(GlobalSettings.DesignMode)
						{
							GC.KeepAlive(this);
							return;
						}

						// A fresh "New Tab" item goes to NewTabClicked handlers, which may replace
						// it, choose its index, cancel, or decide selection and scrolling.
						// AddNewTabItem rejects an out-of-range index, and then nothing is added.
						TabItem newTab = new TabItem();
						newTab.Label = "New Tab";
						
						NewTabClickedEventArgs args	= new NewTabClickedEventArgs(newTab);
						OnNewTabClicked(args);
						if(!args.Cancel && this.AddNewTabItem(args.NewTabItem, args.TabIndex) )
						{
							if( args.Selected )
							{
								args.NewTabItem.Selected	= true;
							}
							if( args.ScrollToNewTab )
							{
								// Scrolls either to the added tab or to the new-tab item, so the
								// chosen one stays visible.
								this.ScrollToItem(args.NewTabItem, true);
							}
							else
							{
								this.ScrollToItem(item, true);
							}
							
							m_pressedTabItem		= null;
							this.AdjustLayout();
							this.Invalidate();
							
							GC.KeepAlive(this);
							return;
						}
						GC.KeepAlive(this);
						return;
					}
				}
			}
			if( EnableTabCloseButton && e.Button == MouseButtons.Left )
			{
				// At design time the release ends here.
				if(GlobalSettings.DesignMode)
				{
					GC.KeepAlive(this);
					return;
				}

				TabItem item = TabItemFromPoint(new Point(e.X, e.Y));

                int iToBool;
                if (m_layout == TabStripLayout.Compressed &&
                    null != item &&
                    !item.Selected) {
                    iToBool = 1;
                }
                else {
                    iToBool = 0;
                }
                // IsPointInCloseButton is true only for the button of m_pressedTabItem, so that
                // field is non-null below; inactive tabs in Compressed layout never close here.
                if( IsPointInCloseButton(new Point(e.X, e.Y)) &&
                    0 == iToBool) {
					m_pressedTabItem.CloseButton.Pressed = false;
					Rectangle rect = m_pressedTabItem.TabItemRect;
					Invalidate(rect);
					
					m_pressedTabItem = null;
					// Pressed state is cleared before OnCloseTab, since closing may dispose the
					// tab.
					OnCloseTab(item);
					
					GC.KeepAlive(this);
					return;
				}
				else
				{
					if(null != m_pressedTabItem)
					{
						m_pressedTabItem.CloseButton.Pressed = false;
						Rectangle rect = m_pressedTabItem.TabItemRect;
						Invalidate(rect);
						m_pressedTabItem = null;
					}
				}
			}
			// End is reported and the flag cleared before capture is released, so
			// OnMouseCaptureChanged does not also report Cancel.
			if(m_trackStarted)
			{
				Point location = new Point(e.X, e.Y);
				
				OnTrackTabItem( new TrackTabItemEventArgs( location, m_capturedTabItem, TrackTabItemState.End));
				m_trackStarted = false;
			}
			if(this.Capture)
			{
				Capture = false;
				m_capturedTabItem = null;
			}
		}
		
		/// <summary>
		/// Losing capture during a drag-out, other than through the release in OnMouseUp, reports
		/// Cancel at the current cursor position in client coordinates. The captured tab is
		/// forgotten on every capture change.
		/// </summary>
		protected override void OnMouseCaptureChanged(EventArgs e)
		{
			base.OnMouseCaptureChanged (e);
			if( false == Capture )
			{
				if(m_trackStarted)
				{
					Point ptScreen;
					Point pt = Control.MousePosition;

					ptScreen = PointToClient( pt );
					OnTrackTabItem( new TrackTabItemEventArgs( ptScreen, m_capturedTabItem, TrackTabItemState.Cancel));
					m_trackStarted = false;
				}
			}
			m_capturedTabItem = null;
		}

		/// <summary>
		/// On leaving, clears the hot tab's highlight and, with close buttons enabled, every tab's
		/// button highlight, then repaints.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if(null != m_hotTabItem)
			{
				m_hotTabItem.Highlighted = false;
				
				if(EnableTabCloseButton)//we need to Reset the state of close button independent from m_hotTabItem.Highlighted
				{
					m_hotTabItem.CloseButton.Highlighted = false;
					if (null != SelectedTabItem)
					{
						SelectedTabItem.CloseButton.Highlighted = false;
						Rectangle selectedRect = SelectedTabItem.TabItemRect;
						Invalidate(selectedRect);
					}
				}
				
				Rectangle rect	= m_hotTabItem.TabItemRect;
				Invalidate(rect);

				if( null != m_hotTabItem.TabItemRegion )
				{
					Invalidate( m_hotTabItem.TabItemRegion );
				}
			}
			if(EnableTabCloseButton)
			{
				for(int i = 0; i < m_tabs.Count; ++i)
				{
					m_tabs[i].CloseButton.Highlighted = false;
				}
				Invalidate();
			}
		}
		
		/// <summary>
		/// Deselects every tab and selects the one at index while DisableEvents is set, then sets
		/// m_actveTabItem directly instead of through the selection notifications. Any index
		/// outside 0 to Count-1, including -1, throws ArgumentOutOfRangeException.
		/// </summary>
		public void SetSelectedIndex(int index, bool adjustLayout)
		{
			if(index >= 0 && index < m_tabs.Count )
			{
				m_tabs.DisableEvents = true;
				for(int i = 0; i < m_tabs.Count; ++i)
				{
					m_tabs[i].Selected = false;
				}
				m_tabs[index].Selected = true;
				m_actveTabItem = m_tabs[index];
				m_tabs.DisableEvents = false;
				if(adjustLayout)
				{
					AdjustLayout();
					Invalidate();
				}
			}
			else
			{
				throw new ArgumentOutOfRangeException();
			}
		}
		
		protected virtual void OnTabStripStyleChanged(System.EventArgs e)
		{
		}

		protected virtual void OnTabStripLayoutChanged(System.EventArgs e)
		{
		}

		/// <summary>
		/// Raises the public event first, then scrolls without a layout pass of its own, so one
		/// AdjustLayout covers both.
		/// </summary>
		protected virtual void OnSelectedTabItemChanged(System.EventArgs e)
		{
			this.raise_SelectedTabItemChanged(this, e);
			
			//Scroll to active tab(to ensure that it allways visible) if ScrollToActive == true
			if(null != m_actveTabItem && m_scrollToActive )
			{
				this.ScrollToItem(m_actveTabItem, false);
			}
			AdjustLayout();
			Invalidate();
		}
		
		protected virtual void OnTabStripEmpty(System.EventArgs e)
		{
			this.raise_TabStripEmpty(this, e);
		}
		protected virtual void OnDockAlignmentChanged(System.EventArgs e)
		{
			this.raise_DockAlignmentChanged(this, e);
		}
		
		protected virtual void OnTrackTabItem(TrackTabItemEventArgs e)
		{
			this.raise_TrackTabItem(this, e);
		}
		
		protected virtual void OnBeforeActiveTabChanged(BeforeTabItemChangedEventArgs e)
		{
			this.raise_BeforeActiveTabChanged(this, e);
		}
		
		protected virtual void OnBeforeCloseActiveTab(System.ComponentModel.CancelEventArgs e)
		{
			this.raise_BeforeCloseActiveTab(this, e);
		}
		
		protected virtual void OnBeforeCloseTab(BeforeCloseTabEventArgs e)
		{
			this.raise_BeforeCloseTab(this, e);
		}
		
		protected virtual void OnNewTabClicked(NewTabClickedEventArgs e)
		{
			this.raise_NewTabClicked(this, e);
		}

		protected virtual void OnRemoveTabItem(TabItem item)
		{
			if( null != item )
			{
				//Activate next visible tab if active one was removed
				if( m_actveTabItem == item )
				{
					TabItem tabNext = FindNextVisibleTab(item);
					// Not while the next tab's document is being disposed, or the control holding it
					// (the documents' MdiClient disposing them all): showing it then fails.
					Control nextControl = null != tabNext ? tabNext.RelatedControl : null;
					if( null != tabNext && ( null == nextControl || !nextControl.Disposing && ( null == nextControl.Parent || !nextControl.Parent.Disposing ) ) )
					{
						tabNext.Selected = true;
					}
					else
					{
						m_actveTabItem = null;
					}
				}

				// At design time a Panel serving as the tab's related control is destroyed through
				// the designer host, and the strip's parent becomes the selected component.
				if( item.IsDesignMode() &&
					item.RelatedControl != null &&
					item.RelatedControl is Panel )
				{
					IDesignerHost designerHost = item.GetService(typeof(IDesignerHost)) as IDesignerHost;
					if( null != designerHost )
					{
						designerHost.DestroyComponent(item.RelatedControl);
					}

					ISelectionService selectionService = item.GetService(typeof(ISelectionService)) as ISelectionService;
					if( null != selectionService && null != Parent )
					{
						ArrayList objects = new ArrayList();
						objects.Add(Parent);
						selectionService.SetSelectedComponents(objects);
					}
				}

				// Outside design mode, removal disposes the tab.
				if( !item.IsDesignMode() )
				{
					item.Dispose();
				}

				// TabStripEmpty fires when no visible tab remains; a visible new-tab item counts,
				// so while it is shown this does not fire.
				if( m_tabs.GetNumberOfVisibleItems() == 0 )
				{
					OnTabStripEmpty(new System.EventArgs());
				}
			}
		}

		/// <summary>
		/// Moves a tab with DisableEvents set, so the collection does not report a removal that
		/// would dispose the tab through OnRemoveTabItem. itemDest is an index after the removal;
		/// e.g. moving 3 to 1 removes index 3 and inserts that tab at 1.
		/// </summary>
		public void RepositionTabItem(int itemOrg, int itemDest)
		{
			TabItem org = this.TabCollection[itemOrg];
			TabCollection.DisableEvents = true;
			TabCollection.Remove(org);
			TabCollection.Insert(itemDest, org);
			TabCollection.DisableEvents = false;
			
			AdjustLayout();
			Invalidate();
		}
		
		/// <summary>
		/// Refills the palette with the 16 built-in colors only while the default palette is in
		/// use; a custom list set through AutoColors is left untouched.
		/// </summary>
		protected virtual void InitAutoColors()
		{
			if(m_bIsDefaultAutoColor)
			{
				if(null == m_arAutoColors)
				{
					m_arAutoColors = new ArrayList();
				}
				m_arAutoColors.Clear();

				Color clr = Color.FromArgb(197, 212, 242);
				m_arAutoColors.Add(clr);//light blue
				clr = Color.FromArgb(255, 220, 120);
				m_arAutoColors.Add(clr);//light yellow
				clr = Color.FromArgb(190, 206, 161);
				m_arAutoColors.Add(clr);//light green
				clr = Color.FromArgb(240, 160, 161);
				m_arAutoColors.Add(clr);//light red
				clr = Color.FromArgb(188, 168, 225);
				m_arAutoColors.Add(clr);//light purple
				clr = Color.FromArgb(156, 193, 182);
				m_arAutoColors.Add(clr);//light pea green
				clr = Color.FromArgb(247, 184, 134);
				m_arAutoColors.Add(clr);//light orange
				clr = Color.FromArgb(217, 173, 194);
				m_arAutoColors.Add(clr);//light magenta
				clr = Color.FromArgb(165, 194, 215);
				m_arAutoColors.Add(clr);//faded light blue
				clr = Color.FromArgb(179, 166, 190);
				m_arAutoColors.Add(clr);//faded light purple
				clr = Color.FromArgb(234, 214, 163);
				m_arAutoColors.Add(clr);//faded light orange
				clr = Color.FromArgb(246, 250, 125);
				m_arAutoColors.Add(clr);//bright yellow
				clr = Color.FromArgb(181, 233, 157);
				m_arAutoColors.Add(clr);//bright green
				clr = Color.FromArgb(95, 195, 207);
				m_arAutoColors.Add(clr);//bright light blue
				clr = Color.FromArgb(193, 131, 131);
				m_arAutoColors.Add(clr);//brick red
				clr = Color.FromArgb(202, 202, 213);
				m_arAutoColors.Add(clr);//Grey
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Returns the tab's own back color if one is set. In auto-color mode it otherwise picks
		/// palette entry index modulo palette size and stores it on the tab, so the color stays
		/// with the tab after reordering; e.g. index 17 with 16 colors takes entry 1. Out-of-range
		/// indexes and null items return Color.Empty.
		/// </summary>
		public System.Drawing.Color GetTabBackColor(int index)
		{
			if(index >= 0 && index < m_tabs.Count)
			{
				TabItem item = m_tabs[index];
				if(null == item)
				{
					GC.KeepAlive(this);
					return Color.Empty;
				}
				Color color = item.ColorBack;
				
				if(Color.Empty == color && m_bIsAutoColor)
				{
					color = (Color)m_arAutoColors[index % m_arAutoColors.Count];
					item.ColorBack = color;
				}
				GC.KeepAlive(this);
				return color;
			}

			GC.KeepAlive(this);
			return (Color.Empty);
		}

		/// <summary>
		/// Stores the color on the tab at index; returns false for an index outside the collection
		/// or a null entry.
		/// </summary>
		public bool SetTabBackColor(int index, System.Drawing.Color color)
		{
			if(index >= 0 && index < m_tabs.Count)
			{
				TabItem item = m_tabs[index];
				if(null == item)
				{
					GC.KeepAlive(this);
					return false;
				}
				item.ColorBack = color;
				GC.KeepAlive(this);
				return true;
			}
			GC.KeepAlive(this);
			return(false);
		}
		
		public bool IsInitProcess()
		{
			return(m_initializing);
		}

		/// <summary>
		/// Tab items are released first, then the base control, then the collection. Each later
		/// step sits in a finally, so it still runs when an earlier one throws; with disposing
		/// false only the base is disposed.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.ReleaseItems();
				}
				finally
				{
					try
					{
						base.Dispose(true);
					}
					finally
					{
						m_tabs.Dispose();
					}
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
		
		/// <summary>
		/// -1 inserts just before the new-tab item. An index from 0 to Count inserts there, and the
		/// collection change handler moves the new-tab item back to the end if needed. The inserted
		/// tab is selected, and any other index returns false and adds nothing.
		/// </summary>
		protected virtual bool AddNewTabItem(TabItem item, int index)
		{
			if(index == -1)
			{
				//add it near New tab panel
				int i = m_tabs.IndexOf(m_newTabItem);
				m_tabs.Insert(i, item);
				
				item.Selected = true;
				GC.KeepAlive(this);
				return true;
			}
			else if(index >= 0 && index <= m_tabs.Count)
			{
				m_tabs.Insert(index, item);
				
				item.Selected = true;
				GC.KeepAlive(this);
				return true;
			}
			return false;
		}

		public TabItem GetNewTabItem()
		{
			return(this.m_newTabItem);
		}
		
		public int GetTabCloseButtonOffset()
		{
			return(this.m_tabCloseButtonOffset);
		}

		/// <summary>
		/// True only when the point lies on a tab's close button and that tab is the one whose
		/// button was pressed.
		/// </summary>
		public bool IsPointInCloseButton(Point point)
		{
			TabItem item = TabItemFromPoint(point);
			if (item != null)
			{
				Rectangle rect = item.CloseButton.Bounds;
				if (rect.Contains(point) && m_pressedTabItem == item)
					return true;
			}
			return false;
		}
		
		/// <summary>
		/// Closes the active tab only when HandleCloseCommand is set and BeforeCloseActiveTab
		/// allows it. A tab with a related control is closed by disposing that control; one without
		/// is removed from the collection, which disposes it through OnRemoveTabItem outside design
		/// mode.
		/// </summary>
		protected void OnClose()
		{
			if(!HandleCloseCommand )
			{
				return;
			}

			System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs(false);
			OnBeforeCloseActiveTab(e);
			if(e.Cancel)
			{
				GC.KeepAlive(this);
				return;
			}
			TabItem tabItem = m_actveTabItem;
			if(null != tabItem)
			{
				if(null != tabItem.RelatedControl)
				{
					Control ctrl = m_actveTabItem.RelatedControl;
					if( null != ctrl )
					{
						ctrl.Dispose();
					}
				}
				else
				{
					m_tabs.Remove(m_actveTabItem);
				}
			}
			GC.KeepAlive(this);
		}
		protected void OnScrollBack()
		{
			// The ScrollOffset setter clamps the result at 0 and re-lays out.
			ScrollOffset = ScrollOffset - m_scrollStep;
		}
		protected void OnScrollForward()
		{
			ScrollOffset = ScrollOffset + m_scrollStep;
		}
		protected void OnScrollFirst()
		{
			ScrollOffset = 0;
		}
		protected void OnScrollLast()
		{
		}
		/// <summary>
		/// The active tab goes through BeforeCloseActiveTab and any other tab through
		/// BeforeCloseTab, and either can cancel; closing then works as in OnClose.
		/// </summary>
		protected void OnCloseTab(TabItem item)
		{
			if(!HandleCloseCommand )
			{
				return;
			}

			if(item.Selected)
			{
				System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs(false);
				OnBeforeCloseActiveTab(e);
				if(e.Cancel)
				{
					GC.KeepAlive(this);
					return;
				}
			}
			else
			{
				BeforeCloseTabEventArgs e = new BeforeCloseTabEventArgs(item);
				OnBeforeCloseTab(e);
				if(e.Cancel)
				{
					GC.KeepAlive(this);
					return;
				}
			}
			if(null != item)
			{
				if(null != item.RelatedControl)
				{
					Control ctrl = item.RelatedControl;
					if( null != ctrl )
					{
						ctrl.Dispose();
					}
				}
				else
				{
					m_tabs.Remove(item);
				}
			}
			GC.KeepAlive(this);
		}
		/// <summary>
		/// Returns the area along the strip where tabs may be drawn: the client rectangle minus
		/// transformed area padding at both ends, the right overlap, and the command panel plus its
		/// margin. The cross axis keeps the full client size. E.g. width 400, no padding, the
		/// VS2003 overlap of 7 and a 40-pixel panel with margin 2 give 351.
		/// </summary>
		public virtual Rectangle CalcTabDisplayArea()
		{
			Rectangle rectNew		= ClientRectangle;
			Padding area			= TransformPadding(m_tabAreaPadding);
			
			Size sizeCommandPanel	= new Size(0,0);

			if( null != m_commandPanel)
			{
				sizeCommandPanel	= m_commandPanel.Size;
				
				//space between command panel and points where standard size is aggregated
				sizeCommandPanel.Width = CommandPanelMargin + sizeCommandPanel.Width;
				sizeCommandPanel.Height = CommandPanelMargin + sizeCommandPanel.Height;
			}

			if(IsHorizontal)
			{
				rectNew.X			= area.Left + rectNew.X;
				int iTotalWidth		= rectNew.Width - area.Left - area.Right;
				rectNew.Width		= iTotalWidth - RightOverlappingOffset;
			
				rectNew.Width		= rectNew.Width - sizeCommandPanel.Width;
			}
			else
			{
				rectNew.Y			= area.Top + rectNew.Y;
				int iTotalHeight	= rectNew.Height - area.Top - area.Bottom;
				rectNew.Height		= iTotalHeight - RightOverlappingOffset;
			
				rectNew.Height		= rectNew.Height - sizeCommandPanel.Height;
			}
			
			GC.KeepAlive(this);

			return rectNew;
		}
		
		/// <summary>
		/// Adjusts ScrollOffset so a tab that starts before or ends after the display area moves
		/// toward it, judged from its current TabItemRect, so layout must be current. E.g. offset
		/// 100, tab left -30, display left 0 and overlap 7 give 63. The setter already re-lays out
		/// on change, and adjustLayout adds another pass and a repaint.
		/// </summary>
		public void ScrollToItem(TabItem item, bool adjustLayout)
		{
			
			Rectangle rectDispl = CalcTabDisplayArea();
			if (IsHorizontal)
			{
				if(item.TabItemRect.Left < rectDispl.Left)
				{
					ScrollOffset = ScrollOffset - Math.Abs(item.TabItemRect.Left) - rectDispl.Left - LeftOverlappingOffset;
				}
				else
				{
					if(item.TabItemRect.Right > rectDispl.Right)
					{
						ScrollOffset = rectDispl.Left + ScrollOffset - item.TabItemRect.Width + LeftOverlappingOffset + item.TabItemRect.Left;
					}
				}
			}
			else
			{
				if(item.TabItemRect.Top < rectDispl.Top)
				{
					ScrollOffset = ScrollOffset - Math.Abs(item.TabItemRect.Top) - rectDispl.Top - LeftOverlappingOffset;
				}
				else
				{
					if(item.TabItemRect.Bottom > rectDispl.Bottom)
					{
						ScrollOffset = rectDispl.Top + ScrollOffset - item.TabItemRect.Height + LeftOverlappingOffset + item.TabItemRect.Top;
					}
				}
			}
			if(adjustLayout)
			{
				AdjustLayout();
				Invalidate();
			}
		}
		public bool IsAutoColor
		{
			get
			{
				return m_bIsAutoColor;
			}
			// Turning auto color off clears the back color of every tab, including colors set
			// explicitly, since both are stored in the same place; the palette is then rebuilt if
			// the default is in use.
			set
			{
				if(m_bIsAutoColor && !value)
				{
					for(int i = 0; i < m_tabs.Count; ++i)
					{
						TabItem pItem = m_tabs[i];
						if(pItem != null)
							pItem.ColorBack = Color.Empty;
					}
				}

				m_bIsAutoColor = value;
				InitAutoColors();
				if(this.Visible)
				{
					this.Invalidate();
				}
			}
		}

		[Browsable(false)]
		public ArrayList AutoColors 
		{
			get
			{
				return m_arAutoColors;
			}
			// Null is ignored. Every tab's color is cleared so auto mode reassigns from the new
			// list. An empty list restores the built-in palette; otherwise the entries are copied,
			// so later changes to the caller's list do not affect the strip.
			set
			{
				if(null != value)
				{
					for(int i = 0; i < m_tabs.Count; ++i)
					{
						TabItem pItem = m_tabs[i];
						if(pItem != null)
							pItem.ColorBack = Color.Empty;
					}

					if(null == m_arAutoColors)
					{
						m_arAutoColors = new ArrayList();
					}
					m_arAutoColors.Clear();
					if(value.Count == 0)
					{
						m_bIsDefaultAutoColor = true;
						InitAutoColors();
					}
					else
					{
						m_bIsDefaultAutoColor = false;
						for(int i = 0; i < value.Count; ++i)
						{
							m_arAutoColors.Add(value[i]);
						}
					}
					if(this.Visible)
					{
						this.Invalidate();
					}
				}
			}
		}

		/// <summary>
		/// Calls GetTabBackColor, which in auto-color mode assigns palette colors as it goes, so
		/// with auto color on and a non-empty palette the first tab gets a color and this returns
		/// true.
		/// </summary>
		public bool IsColored
		{
			get
			{
				for(int i = 0; i < m_tabs.Count; ++i)
				{
					Color clr = GetTabBackColor(i);
					if( Color.Empty != clr)
					{
						//Tabs colored - UseGlobalVisualManager to false in order to see colors
						GC.KeepAlive(this);
						return(true);
					}
				}
				GC.KeepAlive(this);
return(false);
			}
		}
		
		public bool ShowLeftImages
		{
			get
			{
				return this.m_showLeftImages;
			}
			set
			{
				m_showLeftImages = value;
			}
		}
		public bool ShowRightImages
		{
			get
			{
				return this.m_showRightImages;
			}
			set
			{
				m_showRightImages = value;
			}
		}
	}
}
