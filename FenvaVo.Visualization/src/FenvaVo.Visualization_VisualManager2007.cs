/*
 * Holds the theme state for an Office 2007 style visual manager built on VisualManager2003. The
 * state is a large set of colors, pens, brushes, control renderers and image lists for window
 * frames, menus, toolbars, status bars, track bars, Outlook bars, ribbon parts, progress bars and
 * task panes. The readonly renderer and image-list fields can only be assigned in a constructor or
 * initializer. OnFillHighlightedArea replaces the base flat highlight fill with a two-color
 * gradient when images can be drawn, and picks the colors from which highlight brush it was given.
 * CleanUp clears the loaded flag, resets the black image state and disposes the group background
 * brush, and _onDispose forwards to it.
 */
namespace FenvaVo.Visualization
{
	using System;
	using System.Drawing;
	using System.Reflection;
	using System.Collections.Generic;
	
	using FenvaVo.Shared;

	/// <summary>
	/// Provides methods in support of the Office 2007 visual manager classes.
	/// </summary>
	public partial class VisualManager2007 : VisualManager2003
	{				
		/// <summary>
		/// Loaded flag for the theme; CleanUp sets it back to false.
		/// </summary>
		protected bool m_loaded;
		
		protected Assembly m_currentStyleAssembly;							
					
		protected Color ColorSeparator1;
			
		protected Color ColorSeparator2;
		
		protected Pen PenSeparator2;

		protected Pen PenSeparatorDark;	
		
		protected Color ColorMenuText;
			
		protected Color ColorMenuTextHighlighted;
			
		protected Color ColorMenuTextDisabled;
			
		protected Color ColorToolBarBtnText;
			
        protected Color ColorToolBarBtnTextHighlighted;
			
		protected Color ColorToolBarBtnTextDisabled;					
		
		protected Color ColorMenuBarGradientLight;
				
		protected Color ColorMenuBarGradientDark;
				
		protected Color ColorMenuBarGradientVertLight;
				
		protected Color ColorMenuBarGradientVertDark;
				
		protected Color ColorMenuBarBtnText;
				
		protected Color ColorMenuBarBtnTextHighlighted;
				
		protected Color ColorMenuBarBtnTextDisabled;
		
		protected Color ColorMainClientArea;
		
		protected Color DesktopAlertGradientFillDark;
				
		protected Color DesktopAlertGradientFillLight;	
				
		protected readonly ControlRenderer CtrlMainBorder;
		
		protected readonly ControlRenderer CtrlMainBorderCaption;
		
		protected readonly ControlRenderer CtrlPopupBorder;
		
		protected readonly ControlRenderer CtrlMdiBorder;
		
		protected readonly ControlRenderer CtrlPopupResizeBar;
								
		protected readonly ImageListEx PopupResizeBar_HV;
		
		protected readonly ImageListEx PopupResizeBar_HVT;
								
		protected readonly ImageListEx PopupResizeBar_V;
				
		protected readonly ControlRenderer CtrlSysBtnBack_Normal;
				
		protected readonly ControlRenderer CtrlSysBtnBack_Small;
		
		protected Size szNcButtonNormal;
		
		protected Size szNcButtonSmall;
		
		/// <summary>
		/// Each system button glyph list comes as a _Normal and a _Small variant, matching the
		/// sizes kept in szNcButtonNormal and szNcButtonSmall.
		/// </summary>
		protected readonly ImageListEx SysBtnClose_Normal;
			
		protected readonly ImageListEx SysBtnClose_Small;
			
		protected readonly ImageListEx SysBtnRestore_Normal;
			
		protected readonly ImageListEx SysBtnRestore_Small;
			
		protected readonly ImageListEx SysBtnMaximize_Normal;
			
		protected readonly ImageListEx SysBtnMaximize_Small;
			
		protected readonly ImageListEx SysBtnMinimize_Normal;
			
		protected readonly ImageListEx SysBtnMinimize_Small;
		
		protected Color ColorActiveTitleText;
		
		protected Color ColorInactiveTitleText;
		
		protected bool CenterText;
		
		protected readonly ControlRenderer CtrlComboBoxBtn;
		
		protected readonly ControlRenderer CtrlMenuBarBtn;
		
		protected readonly ControlRenderer CtrlMenuItemBack;
		
		protected readonly ImageListEx MenuItemMarkerC;
		
		protected readonly ImageListEx MenuItemMarkerR;
		
		protected readonly ControlRenderer CtrlMenuItemShowAll;
		
		protected readonly ControlRenderer CtrlMenuHighlighted_0;
		
		protected readonly ControlRenderer CtrlMenuHighlighted_1;
		
		protected readonly ImageListEx ToolbarGripper;
				
		protected readonly ImageListEx ToolbarTear;
				
		protected readonly ControlRenderer CtrlToolbarBorder;
				
		protected readonly ControlRenderer CtrlToolbarBtn;
		
		protected Color ColorStatusBarText;
				
		protected Color ColorStatusBarTextDisabled;
				
		protected Color ColorExtendedStatusBarTextDisabled;
				
		protected Color ColorEditBorder;
				
		protected Color ColorEditBorderDisabled;
				
		protected Color ColorEditBorderHighlighted;
				
		protected Color ColorEditSelection;
				
		protected Color ColorComboBorder;
				
		protected Color ColorComboBorderDisabled;
				
		protected Color ColorComboBorderPressed;
				
		protected Color ColorComboBorderHighlighted;
				
		protected Color ColorComboBtnBorder;
				
		protected Color ColorComboBtnBorderDisabled;
				
		protected Color ColorComboBtnBorderPressed;
				
		protected Color ColorComboBtnBorderHighlighted;
				
		/// <summary>
		/// Combo button gradients are kept as Start/Finish pairs, one pair for each of the normal,
		/// disabled, pressed and highlighted states.
		/// </summary>
		protected Color ColorComboBtnStart;
				
		protected Color ColorComboBtnFinish;
				
		protected Color ColorComboBtnDisabledStart;
				
		protected Color ColorComboBtnDisabledFinish;
				
		protected Color ColorComboBtnPressedStart;
				
		protected Color ColorComboBtnPressedFinish;
				
		protected Color ColorComboBtnHighlightedStart;
				
		protected Color ColorComboBtnHighlightedFinish;
				
		protected Color ColorComboSelection;

		protected readonly ControlRenderer CtrlStatusBarBack;
		
		protected readonly ControlRenderer CtrlStatusBarBack_Ext;
								
		protected readonly ImageListEx StatusBarPaneBorder;
				
		protected readonly ImageListEx StatusBarSizeBox;
				
		protected readonly ControlRenderer CtrlRibbonBtnStatusPane;
				
		protected readonly ControlRenderer CtrlTrackBarThumb;
				
		protected readonly ControlRenderer CtrlTrackBarThumb_H;
				
		protected readonly ControlRenderer CtrlTrackBarThumb_T;
				
		protected readonly ControlRenderer CtrlTrackBarThumb_R;
				
		protected readonly ControlRenderer CtrlTrackBarThumb_V;
				
		protected readonly ControlRenderer CtrlTrackBarThumb_L;
				
		protected readonly ControlRenderer CtrlTrackBarPlus;
				
		protected readonly ControlRenderer CtrlTrackBarMinus;
		
		protected Color ColorCaptionBarGradientLight;
		
		protected Color ColorCaptionBarGradientDark;
		
		protected Color ColorCaptionBarText;
		
		protected Color ColorOutlookPageTextNormal;
		
		protected Color ColorOutlookPageTextHighlighted;
		
		protected Color ColorOutlookPageTextPressed;
		
		protected Color ColorOutlookCaptionTextNormal;
		
		protected readonly ControlRenderer CtrlOutlookPageBtn;
		
		protected readonly ControlRenderer CtrlOutlookBar;
		
		protected Color ColorRibbonEdit;
			
		protected Color ColorRibbonEditHighlighted;
			
		protected Color ColorRibbonEditDisabled;
			
		protected Color ColorRibbonEditPressed;
			
		protected Color ColorRibbonEditBorder;
			
		protected Color ColorRibbonEditBorderHighlighted;
			
		protected Color ColorRibbonEditBorderDisabled;
			
		protected Color ColorRibbonEditBorderPressed;

		protected Color ColorRibbonEditSelection;
		
		protected readonly ControlRenderer CtrlRibbonComboBoxBtn;
				
		/// <summary>
		/// The ribbon combo button repeats the Start/Finish gradient scheme and adds a border color
		/// for each state.
		/// </summary>
		protected Color ColorRibbonComboBtnStart;
				
		protected Color ColorRibbonComboBtnFinish;

		protected Color ColorRibbonComboBtnBorder;
				
		protected Color ColorRibbonComboBtnDisabledStart;
				
		protected Color ColorRibbonComboBtnDisabledFinish;
		
		protected Color ColorRibbonComboBtnBorderDisabled;
				
		protected Color ColorRibbonComboBtnPressedStart;
				
		protected Color ColorRibbonComboBtnPressedFinish;

		protected Color ColorRibbonComboBtnBorderPressed;
				
		protected Color ColorRibbonComboBtnHighlightedStart;
				
		protected Color ColorRibbonComboBtnHighlightedFinish;

		protected Color ColorRibbonComboBtnBorderHighlighted;

		protected readonly ControlRenderer CtrlRibbonBtnMain;
		
		protected readonly ControlRenderer CtrlRibbonCategoryBack;
		
		protected readonly ControlRenderer CtrlRibbonCategoryTab;
		
		protected readonly ControlRenderer CtrlRibbonCategoryTabSep;
		
		protected Color ColorRibbonCategoryText;
		
		protected Color ColorRibbonCategoryTextHighlighted;
		
		protected Color ColorRibbonCategoryTextActive;
		
		protected Color ColorRibbonCategoryTextDisabled;
		
		protected readonly ControlRenderer CtrlRibbonCategoryBtnScroll_L;
		
		protected readonly ControlRenderer CtrlRibbonCategoryBtnScroll_R;
		
		protected readonly ControlRenderer CtrlRibbonPanelBack_T;
		
		protected readonly ControlRenderer CtrlRibbonPanelBack_B;
		
		protected readonly ControlRenderer CtrlContextRibbonPanelBack_T;
		
		protected readonly ControlRenderer CtrlContextRibbonPanelBack_B;
		
		protected readonly ControlRenderer CtrlContextSeparator;
		
		/// <summary>
		/// Holds one ContexCategoryRenderers entry per RibbonContextCategoryColor; readonly fixes
		/// only the dictionary reference, so its entries can still be added or replaced later.
		/// </summary>
		protected readonly Dictionary<RibbonContextCategoryColor, ContexCategoryRenderers> ContextCategoryRendererCollection;
		
		protected readonly ControlRenderer CtrlRibbonBtnLaunch;
				
		protected readonly ImageListEx RibbonBtnLaunchIcon;
		
		protected Color ColorRibbonPanelCaptionText;
		
		protected Color ColorRibbonPanelCaptionTextHighlighted;

		protected readonly ImageListEx RibbonPanelSeparator;
				
		protected readonly ControlRenderer CtrlRibbonPanelQAT;
		
		protected readonly ControlRenderer CtrlRibbonBtnGroup_F;
		
		protected readonly ControlRenderer CtrlRibbonBtnGroup_M;
		
		protected readonly ControlRenderer CtrlRibbonBtnGroup_L;
		
		protected readonly ControlRenderer CtrlRibbonBtnGroup_S;
		
		protected readonly ControlRenderer CtrlRibbonBtnGroupMenu_F_C;
		
		protected readonly ControlRenderer CtrlRibbonBtnGroupMenu_F_M;
		
		protected readonly ControlRenderer CtrlRibbonBtnGroupMenu_M_C;
		
		protected readonly ControlRenderer CtrlRibbonBtnGroupMenu_M_M;
		
		protected readonly ControlRenderer CtrlRibbonBtnGroupMenu_L_C;
		
		protected readonly ControlRenderer CtrlRibbonBtnGroupMenu_L_M;
		
		protected readonly ControlRenderer CtrlRibbonBtn_S;
		
		protected readonly ControlRenderer CtrlRibbonBtn_B;
		
		protected readonly ControlRenderer CtrlRibbonBtnDefault;
		
		protected readonly ControlRenderer CtrlRibbonBtnDefaultIcon;
		
		protected readonly ControlRenderer CtrlRibbonBtnDefaultQAT;
		
		protected readonly ControlRenderer CtrlRibbonBtnDefaultQATIcon;
		
		protected readonly ControlRenderer CtrlRibbonBtnMenuH_C;
		
		protected readonly ControlRenderer CtrlRibbonBtnMenuH_M;
		
		protected readonly ControlRenderer CtrlRibbonBtnMenuV_C;
		
		protected readonly ControlRenderer CtrlRibbonBtnMenuV_M;
		
		protected readonly ControlRenderer CtrlRibbonBtnCheck;
		
		protected readonly ControlRenderer CtrlRibbonBtnGallery_T;
		
		protected readonly ControlRenderer CtrlRibbonBtnGallery_M;
		
		protected readonly ControlRenderer CtrlRibbonBtnGallery_B;
				
		protected Color ColorRibbonPanelText;
				
		protected Color ColorRibbonPanelTextHighlighted;
				
		protected readonly ControlRenderer CtrlRibbonMainPanel;
				
		protected readonly ControlRenderer CtrlRibbonMainPanelBorder;
				
		protected readonly ControlRenderer CtrlRibbonBtnMainPanel;
				
		protected readonly ControlRenderer CtrlRibbonCaptionQAT;
					
		protected readonly ControlRenderer CtrlRibbonCaptionQATGlass;
						
		protected readonly ControlRenderer CtrlRibbonBorder_QAT;
						
		protected readonly ControlRenderer CtrlRibbonBorder_Floaty;
						
		protected readonly ControlRenderer CtrlRibbonBorder_Panel;
						
		protected readonly ControlRenderer CtrlProgressBack;
						
		protected readonly ControlRenderer CtrlProgressNormal;
						
		protected readonly ControlRenderer CtrlProgressNormalExt;
						
		protected readonly ControlRenderer CtrlProgressInfinity;
						
		protected readonly ControlRenderer CtrlRibbonKeyTip;
				
		protected Color ColorRibbonKeyTipTextNormal;
		
		protected Color ColorRibbonKeyTipTextDisabled;

		protected Color ColorTaskPaneGroupCaptionHighDark;
				
		protected Color ColorTaskPaneGroupCaptionHighLight;
				
		protected Color ColorTaskPaneGroupCaptionHighSpecDark;

		protected Color ColorTaskPaneGroupCaptionHighSpecLight;
				
		protected Color ColorTaskPaneGroupCaptionTextSpec;
				
		protected Color ColorTaskPaneGroupCaptionTextHighSpec;
				
		protected Color ColorTaskPaneGroupCaptionText;
		
		protected Color ColorTaskPaneGroupCaptionTextHigh;
		
		protected readonly ControlRenderer CtrlTasksPaneBtn;
				
		protected Color ColorGroupBack;
				
		/// <summary>
		/// CleanUp disposes this brush but leaves the field pointing at it, so any painting that
		/// uses it after CleanUp needs a freshly assigned brush.
		/// </summary>
		protected Brush BrushGroupBackground;

		/// <summary>
		/// Fills the highlighted area.
		/// </summary>
		protected override void OnFillHighlightedArea(Graphics graphics, Rectangle rect, Brush brush, VisualizationDefBase vd)
		{
			// Both colors start empty and are only set when a case below matches; the gradient
			// path needs both to be non-empty.
			Color begin, end;
			
			// Without image drawing, the base class fills with the given brush unchanged and no
			// gradient color is chosen.
			if(CanDrawImage() == false)
			{
				base.OnFillHighlightedArea(graphics, rect, brush, vd);
				return;
			}
			
			// Color.Empty stands for "no gradient chosen"; the IsEmpty test further down relies on
			// that.
			begin = Color.Empty;
			end = Color.Empty;
			
			// A dropped-down quick customize button gets the pressed gradient. The brush checks
			// that follow still run and overwrite it when the brush matches. Example: a
			// dropped-down quick customize button passed BrushHighlight ends with
			// ColorHighlightGradientDark and Light, not the pressed pair.
			DrawButtonDef button = vd as DrawButtonDef;
			if(button != null && 
			   button.IsQuickCustomizeButton == true && 
			   button.IsDroppedDown == true)
			{
				begin = ColorHighlightDnGradientDark;
				end = ColorHighlightDnGradientLight;
			}
										
			// Brushes are compared by reference, so only these exact brush instances select a
			// gradient; any other brush, even one of the same color, falls through to the base
			// fill.
			if(brush == BrushHighlight)
			{
				begin = ColorHighlightGradientDark;
				end = ColorHighlightGradientLight;
			}
			else if(brush == BrushHighlightDn)
			{
				begin = ColorHighlightDnGradientDark;
				end = ColorHighlightDnGradientLight;
			}
			else if(brush == BrushHighlightChecked)
			{
				begin = ColorHighlightCheckedGradientDark;
				end = ColorHighlightCheckedGradientLight;
			}
			
			// Reached with empty colors when the brush is none of the three highlight brushes and
			// the button case did not apply; control then goes to the base fill below.
			if(begin.IsEmpty == false && end.IsEmpty == false)
			{
				// The using block disposes the DrawManager before the early return, so no drawing
				// helper outlives the call.
				using(DrawManager dm = new DrawManager(graphics))
				{
					// The dark color goes first and the light color second, for every brush case
					// above.
					dm.FillGradient(rect, begin, end, true);
				}
				// Keeps this manager reachable until the gradient has been drawn.
				GC.KeepAlive(this);
				return;
			}
			
			// Fallback for unmatched brushes, for example a caller's own brush on a normal button:
			// the base class paints the rectangle with that brush.
			base.OnFillHighlightedArea(graphics, rect, brush, vd);
		}
	
		/// <summary>
		/// Disposal goes through CleanUp. Because CleanUp is virtual, a derived override changes
		/// what disposal does.
		/// </summary>
		private void _onDispose()
		{
			CleanUp();
		}

		/// <summary>
		/// Because it is virtual, an override replaces all the steps here unless it calls
		/// base.CleanUp.
		/// </summary>
		public virtual void CleanUp()
		{
			// Cleared first, so the manager counts as not loaded while the remaining resources are
			// released.
			m_loaded = false;
			
			// The black image state is reset to black here.
			Color clr = Color.Black;
			// Puts the ImageBlack state in InternalImages back to plain black, undoing any theme
			// color set for it.
			InternalImages.SetColor(IMAGE_STATE.ImageBlack, clr);
			
			// The local copy and the null check let CleanUp run when no group background brush was
			// ever created.
			Brush b = BrushGroupBackground;
			if(b != null)
			{
				b.Dispose();
			}
			// Keeps this manager alive until the brush has been disposed.
			GC.KeepAlive(this);
		}
	}
}
