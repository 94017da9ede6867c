/*
 * Releases what VisualManager2007 holds when it is disposed, extending the dispose logic of
 * VisualManager2003. On an explicit dispose it first calls _onDispose, then lets the base class
 * release its own state, then disposes each of its own renderer fields one after another. On the
 * non-disposing path only the base class is called. The order matters: _onDispose sees every
 * renderer still intact, and the base class finishes before any renderer of this class is
 * released.
 */
namespace FenvaVo.Visualization
{
    using FenvaVo.Shared;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing.Drawing2D;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    public partial class VisualManager2007 : VisualManager2003
    {
        // Methods

        [ HandleProcessCorruptedStateExceptions ]
        protected override void Dispose( [ MarshalAs( UnmanagedType.U1 ) ] bool disposing )
        {
            // disposing is true only on an explicit Dispose call; in the standard dispose pattern
            // only that path may touch other managed objects such as _onDispose and the renderer
            // fields.
            if ( disposing )
            {
                // The finally block makes sure the renderers below are still released when
                // _onDispose throws.
                try
                {
                    // _onDispose runs before the base class or any renderer is released, so it
                    // still finds them usable; if it throws, the finally block below runs first
                    // and the exception then propagates to the caller of Dispose.
                    this._onDispose();
                }
                finally
                {
                    // The base class is released before this class's renderers, with true because
                    // this is the disposing branch; anything the base reaches through this object
                    // during that call still finds the renderers undisposed.
                    base.Dispose( true );
                    // The remaining calls run one after another in a single finally block, so an
                    // exception from any of them skips all the calls after it; the order below
                    // decides which renderers are still released in that case.
                    this.CtrlTasksPaneBtn.Dispose();
                    this.CtrlRibbonKeyTip.Dispose();
                    this.CtrlProgressInfinity.Dispose();
                    this.CtrlProgressNormalExt.Dispose();
                    this.CtrlProgressNormal.Dispose();
                    this.CtrlProgressBack.Dispose();
                    this.CtrlRibbonBorder_Panel.Dispose();
                    this.CtrlRibbonBorder_Floaty.Dispose();
                    this.CtrlRibbonBorder_QAT.Dispose();
                    this.CtrlRibbonCaptionQATGlass.Dispose();
                    this.CtrlRibbonCaptionQAT.Dispose();
                    this.CtrlRibbonBtnMainPanel.Dispose();
                    this.CtrlRibbonMainPanelBorder.Dispose();
                    this.CtrlRibbonMainPanel.Dispose();
                    this.CtrlRibbonBtnGallery_B.Dispose();
                    this.CtrlRibbonBtnGallery_M.Dispose();
                    this.CtrlRibbonBtnGallery_T.Dispose();
                    this.CtrlRibbonBtnCheck.Dispose();
                    this.CtrlRibbonBtnMenuV_M.Dispose();
                    this.CtrlRibbonBtnMenuV_C.Dispose();
                    this.CtrlRibbonBtnMenuH_M.Dispose();
                    this.CtrlRibbonBtnMenuH_C.Dispose();
                    this.CtrlRibbonBtnDefaultQATIcon.Dispose();
                    this.CtrlRibbonBtnDefaultQAT.Dispose();
                    this.CtrlRibbonBtnDefaultIcon.Dispose();
                    this.CtrlRibbonBtnDefault.Dispose();
                    this.CtrlRibbonBtn_B.Dispose();
                    this.CtrlRibbonBtn_S.Dispose();
                    this.CtrlRibbonBtnGroupMenu_L_M.Dispose();
                    this.CtrlRibbonBtnGroupMenu_L_C.Dispose();
                    this.CtrlRibbonBtnGroupMenu_M_M.Dispose();
                    this.CtrlRibbonBtnGroupMenu_M_C.Dispose();
                    this.CtrlRibbonBtnGroupMenu_F_M.Dispose();
                    this.CtrlRibbonBtnGroupMenu_F_C.Dispose();
                    this.CtrlRibbonBtnGroup_S.Dispose();
                    this.CtrlRibbonBtnGroup_L.Dispose();
                    this.CtrlRibbonBtnGroup_M.Dispose();
                    this.CtrlRibbonBtnGroup_F.Dispose();
                    this.CtrlRibbonPanelQAT.Dispose();
                    this.RibbonPanelSeparator.Dispose();
                    this.RibbonBtnLaunchIcon.Dispose();
                    this.CtrlRibbonBtnLaunch.Dispose();
                    this.CtrlContextSeparator.Dispose();
                    this.CtrlContextRibbonPanelBack_B.Dispose();
                    this.CtrlContextRibbonPanelBack_T.Dispose();
                    this.CtrlRibbonPanelBack_B.Dispose();
                    this.CtrlRibbonPanelBack_T.Dispose();
                    this.CtrlRibbonCategoryBtnScroll_R.Dispose();
                    this.CtrlRibbonCategoryBtnScroll_L.Dispose();
                    this.CtrlRibbonCategoryTabSep.Dispose();
                    this.CtrlRibbonCategoryTab.Dispose();
                    this.CtrlRibbonCategoryBack.Dispose();
                    this.CtrlRibbonBtnMain.Dispose();
                    this.CtrlRibbonComboBoxBtn.Dispose();
                    // Past the ribbon fields, the list moves on to the outlook bar, trackbar,
                    // status bar, toolbar, menu and combo box renderers.
                    this.CtrlOutlookBar.Dispose();
                    this.CtrlOutlookPageBtn.Dispose();
                    this.CtrlTrackBarMinus.Dispose();
                    this.CtrlTrackBarPlus.Dispose();
                    this.CtrlTrackBarThumb_L.Dispose();
                    this.CtrlTrackBarThumb_V.Dispose();
                    this.CtrlTrackBarThumb_R.Dispose();
                    this.CtrlTrackBarThumb_T.Dispose();
                    this.CtrlTrackBarThumb_H.Dispose();
                    this.CtrlTrackBarThumb.Dispose();
                    this.CtrlRibbonBtnStatusPane.Dispose();
                    this.StatusBarSizeBox.Dispose();
                    this.StatusBarPaneBorder.Dispose();
                    this.CtrlStatusBarBack_Ext.Dispose();
                    this.CtrlStatusBarBack.Dispose();
                    this.CtrlToolbarBtn.Dispose();
                    this.CtrlToolbarBorder.Dispose();
                    this.ToolbarTear.Dispose();
                    this.ToolbarGripper.Dispose();
                    this.CtrlMenuHighlighted_1.Dispose();
                    this.CtrlMenuHighlighted_0.Dispose();
                    this.CtrlMenuItemShowAll.Dispose();
                    this.MenuItemMarkerR.Dispose();
                    this.MenuItemMarkerC.Dispose();
                    this.CtrlMenuItemBack.Dispose();
                    this.CtrlMenuBarBtn.Dispose();
                    this.CtrlComboBoxBtn.Dispose();
                    // System button renderers come in _Small and _Normal pairs, and both members
                    // of every pair are released.
                    this.SysBtnMinimize_Small.Dispose();
                    this.SysBtnMinimize_Normal.Dispose();
                    this.SysBtnMaximize_Small.Dispose();
                    this.SysBtnMaximize_Normal.Dispose();
                    this.SysBtnRestore_Small.Dispose();
                    this.SysBtnRestore_Normal.Dispose();
                    this.SysBtnClose_Small.Dispose();
                    this.SysBtnClose_Normal.Dispose();
                    this.CtrlSysBtnBack_Small.Dispose();
                    this.CtrlSysBtnBack_Normal.Dispose();
                    this.PopupResizeBar_V.Dispose();
                    this.PopupResizeBar_HVT.Dispose();
                    this.PopupResizeBar_HV.Dispose();
                    this.CtrlPopupResizeBar.Dispose();
                    // The border renderers close the list, so CtrlMainBorder is the last object
                    // this method releases.
                    this.CtrlMdiBorder.Dispose();
                    this.CtrlPopupBorder.Dispose();
                    this.CtrlMainBorderCaption.Dispose();
                    this.CtrlMainBorder.Dispose();
                }
            }
            else
            {
                // When disposing is false, _onDispose and the renderer fields are left alone and
                // only the base class is told, with false, to release whatever it handles on that
                // path.
                base.Dispose( false );
            }
        }
    }
}
