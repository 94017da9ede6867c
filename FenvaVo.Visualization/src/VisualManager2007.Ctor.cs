using System.Collections.Generic;
using FenvaVo.Shared;

namespace FenvaVo.Visualization
{
	public partial class VisualManager2007
	{
		/// <summary>
		/// Creates the manager for one Office 2007 colour scheme. The style is read from its style
		/// assembly when OnUpdateSystemColors runs.
		/// </summary>
		public VisualManager2007(Office2007Style style)
			: this()
		{
			// The chained constructor has already created every renderer when the style is stored.
			m_Office2007Style = style;
		}

		/// <summary>
		/// Creates every renderer and image list up front: Dispose releases them without null checks.
		/// </summary>
		public VisualManager2007()
		{
			// Nothing is loaded here; each renderer and image list starts empty until
			// OnUpdateSystemColors fills it. A renderer or image list added to the class must also
			// be created here, or Dispose meets a null.
			CtrlMainBorder = new ControlRenderer();
			CtrlMainBorderCaption = new ControlRenderer();
			CtrlPopupBorder = new ControlRenderer();
			CtrlMdiBorder = new ControlRenderer();
			CtrlPopupResizeBar = new ControlRenderer();
			PopupResizeBar_HV = new ImageListEx();
			PopupResizeBar_HVT = new ImageListEx();
			PopupResizeBar_V = new ImageListEx();
			CtrlSysBtnBack_Normal = new ControlRenderer();
			CtrlSysBtnBack_Small = new ControlRenderer();
			SysBtnClose_Normal = new ImageListEx();
			SysBtnClose_Small = new ImageListEx();
			SysBtnRestore_Normal = new ImageListEx();
			SysBtnRestore_Small = new ImageListEx();
			SysBtnMaximize_Normal = new ImageListEx();
			SysBtnMaximize_Small = new ImageListEx();
			SysBtnMinimize_Normal = new ImageListEx();
			SysBtnMinimize_Small = new ImageListEx();
			CtrlComboBoxBtn = new ControlRenderer();
			CtrlMenuBarBtn = new ControlRenderer();
			CtrlMenuItemBack = new ControlRenderer();
			MenuItemMarkerC = new ImageListEx();
			MenuItemMarkerR = new ImageListEx();
			CtrlMenuItemShowAll = new ControlRenderer();
			CtrlMenuHighlighted_0 = new ControlRenderer();
			CtrlMenuHighlighted_1 = new ControlRenderer();
			ToolbarGripper = new ImageListEx();
			ToolbarTear = new ImageListEx();
			CtrlToolbarBorder = new ControlRenderer();
			CtrlToolbarBtn = new ControlRenderer();
			CtrlStatusBarBack = new ControlRenderer();
			CtrlStatusBarBack_Ext = new ControlRenderer();
			StatusBarPaneBorder = new ImageListEx();
			StatusBarSizeBox = new ImageListEx();
			CtrlRibbonBtnStatusPane = new ControlRenderer();
			CtrlTrackBarThumb = new ControlRenderer();
			CtrlTrackBarThumb_H = new ControlRenderer();
			CtrlTrackBarThumb_T = new ControlRenderer();
			CtrlTrackBarThumb_R = new ControlRenderer();
			CtrlTrackBarThumb_V = new ControlRenderer();
			CtrlTrackBarThumb_L = new ControlRenderer();
			CtrlTrackBarPlus = new ControlRenderer();
			CtrlTrackBarMinus = new ControlRenderer();
			CtrlOutlookPageBtn = new ControlRenderer();
			CtrlOutlookBar = new ControlRenderer();
			CtrlRibbonComboBoxBtn = new ControlRenderer();
			CtrlRibbonBtnMain = new ControlRenderer();
			CtrlRibbonCategoryBack = new ControlRenderer();
			CtrlRibbonCategoryTab = new ControlRenderer();
			CtrlRibbonCategoryTabSep = new ControlRenderer();
			CtrlRibbonCategoryBtnScroll_L = new ControlRenderer();
			CtrlRibbonCategoryBtnScroll_R = new ControlRenderer();
			CtrlRibbonPanelBack_T = new ControlRenderer();
			CtrlRibbonPanelBack_B = new ControlRenderer();
			CtrlContextRibbonPanelBack_T = new ControlRenderer();
			CtrlContextRibbonPanelBack_B = new ControlRenderer();
			CtrlContextSeparator = new ControlRenderer();
			// Keyed by colour, so each context category colour has at most one set of renderers;
			// it starts empty.
			ContextCategoryRendererCollection = new Dictionary<RibbonContextCategoryColor, ContexCategoryRenderers>();
			CtrlRibbonBtnLaunch = new ControlRenderer();
			RibbonBtnLaunchIcon = new ImageListEx();
			RibbonPanelSeparator = new ImageListEx();
			CtrlRibbonPanelQAT = new ControlRenderer();
			CtrlRibbonBtnGroup_F = new ControlRenderer();
			CtrlRibbonBtnGroup_M = new ControlRenderer();
			CtrlRibbonBtnGroup_L = new ControlRenderer();
			CtrlRibbonBtnGroup_S = new ControlRenderer();
			CtrlRibbonBtnGroupMenu_F_C = new ControlRenderer();
			CtrlRibbonBtnGroupMenu_F_M = new ControlRenderer();
			CtrlRibbonBtnGroupMenu_M_C = new ControlRenderer();
			CtrlRibbonBtnGroupMenu_M_M = new ControlRenderer();
			CtrlRibbonBtnGroupMenu_L_C = new ControlRenderer();
			CtrlRibbonBtnGroupMenu_L_M = new ControlRenderer();
			CtrlRibbonBtn_S = new ControlRenderer();
			CtrlRibbonBtn_B = new ControlRenderer();
			CtrlRibbonBtnDefault = new ControlRenderer();
			CtrlRibbonBtnDefaultIcon = new ControlRenderer();
			CtrlRibbonBtnDefaultQAT = new ControlRenderer();
			CtrlRibbonBtnDefaultQATIcon = new ControlRenderer();
			CtrlRibbonBtnMenuH_C = new ControlRenderer();
			CtrlRibbonBtnMenuH_M = new ControlRenderer();
			CtrlRibbonBtnMenuV_C = new ControlRenderer();
			CtrlRibbonBtnMenuV_M = new ControlRenderer();
			CtrlRibbonBtnCheck = new ControlRenderer();
			CtrlRibbonBtnGallery_T = new ControlRenderer();
			CtrlRibbonBtnGallery_M = new ControlRenderer();
			CtrlRibbonBtnGallery_B = new ControlRenderer();
			CtrlRibbonMainPanel = new ControlRenderer();
			CtrlRibbonMainPanelBorder = new ControlRenderer();
			CtrlRibbonBtnMainPanel = new ControlRenderer();
			CtrlRibbonCaptionQAT = new ControlRenderer();
			CtrlRibbonCaptionQATGlass = new ControlRenderer();
			CtrlRibbonBorder_QAT = new ControlRenderer();
			CtrlRibbonBorder_Floaty = new ControlRenderer();
			CtrlRibbonBorder_Panel = new ControlRenderer();
			CtrlProgressBack = new ControlRenderer();
			CtrlProgressNormal = new ControlRenderer();
			CtrlProgressNormalExt = new ControlRenderer();
			CtrlProgressInfinity = new ControlRenderer();
			CtrlRibbonKeyTip = new ControlRenderer();
			CtrlTasksPaneBtn = new ControlRenderer();
		}
	}
}
