/*
 * Draws bars, menus, buttons, grippers, status bars, captions, separators and combo and edit
 * borders in an image-based style chosen by m_Office2007Style, by overriding the drawing hooks of
 * VisualManager2003. Nearly every override first checks CanDrawImage(), and often the object type,
 * dialog state or smart mode carried by its vd argument; when that check fails the base class
 * draws instead. Most drawing goes through image renderers (the Ctrl* members and image lists),
 * each given a state index worked out from vd's flags such as Pressed, Highlighted, Checked,
 * IsDisabled and IsDroppedDown. Two name methods map the current style to an assembly name, and
 * BuildResourceName builds on the short one. Many paths end with GC.KeepAlive(this), which keeps
 * the manager reachable until drawing has finished.
 */
namespace FenvaVo.Visualization {
    using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using FenvaVo.Shared;
    
    
    public partial class VisualManager2007 : VisualManager2003 {
        
        /// <summary>
        /// Returns a fully qualified assembly name (name, version, culture and public key token)
        /// for each of the four known styles. Any other style value falls back to the short Luna
        /// name with no version or token, so the default differs in form from the four named cases.
        /// </summary>
        public virtual string GetFullStyleAssemblyName() {
            switch (m_Office2007Style) {
                case Office2007Style.LunaBlue:
                    return "FenvaVo.Visualization.Style.Luna,Version=7.1.10000.0,Culture=neutral,PublicKeyToken=14c5" +
                        "acc2bc42d838";
                case Office2007Style.ObsidianBlack:
                    return "FenvaVo.Visualization.Style.Obsidian,Version=7.1.10000.0,Culture=neutral,PublicKeyToken" +
                        "=f039a9359231c6d9";
                case Office2007Style.Aqua:
                    return "FenvaVo.Visualization.Style.Aqua,Version=7.1.10000.0,Culture=neutral,PublicKeyToken=960" +
                        "b4f67dab8dd1f";
                case Office2007Style.Silver:
                    return "FenvaVo.Visualization.Style.Silver,Version=7.1.10000.0,Culture=neutral,PublicKeyToken=e2" +
                        "11fbaba56c29f1";
                default:
                    return "FenvaVo.Visualization.Style.Luna";
            }
        }
        
        /// <summary>
        /// Returns only the simple assembly name for the current style, with Luna for any style not
        /// listed. BuildResourceName uses this value as its prefix, so overriding this method also
        /// changes every resource name built from it.
        /// </summary>
        public virtual string GetStyleAssemblyName() {
            switch (m_Office2007Style) {
                case Office2007Style.LunaBlue:
                    return "FenvaVo.Visualization.Style.Luna";
                case Office2007Style.ObsidianBlack:
                    return "FenvaVo.Visualization.Style.Obsidian";
                case Office2007Style.Aqua:
                    return "FenvaVo.Visualization.Style.Aqua";
                case Office2007Style.Silver:
                    return "FenvaVo.Visualization.Style.Silver";
                default:
                    return "FenvaVo.Visualization.Style.Luna";
            }
        }
        
        /// <summary>
        /// The resource name is the style assembly name, a dot, and then the resource, for example
        /// "FenvaVo.Visualization.Style.Luna.x" for "x".
        /// </summary>
        public virtual string BuildResourceName(string strResource) {
            // The prefix is read on each call rather than cached, so a change to m_Office2007Style
            // takes effect on the next call.
            string strAssemblyName = this.GetStyleAssemblyName();
string strRes = (strAssemblyName + ("." + strResource));
GC.KeepAlive(this);
return strRes;
        }
        
        /// <summary>
        /// Fills the background of a bar in one of three ways. Menu bars get a four-colour
        /// gradient. Popup-menu-like bars get a light fill plus an image column and separator.
        /// Other non-dialog bars use the Outlook toolbar image or gradient, or the base drawing.
        /// Dialog controls, and any case where images can't be drawn, go straight to the base
        /// class.
        /// </summary>
        public override void OnFillBarBackground(ControlVisualDef vd) {
            if ((this.CanDrawImage() && (vd.IsDialogControl == false))) {
                if (vd.IsInstanceOfType(ObjectName.MenuBarName, false)) {
                    Color clr;
                    Color clrLight;
                    // Horizontal bars use the dark then light gradient pair, and vertical bars use
                    // the vertical light then dark pair. The colours are passed as outer, inner,
                    // inner, outer.
                    if(vd.IsHorizontal) {
                        clr = this.ColorMenuBarGradientDark;
                        clrLight = this.ColorMenuBarGradientLight;
                    } else {
                        clr = this.ColorMenuBarGradientVertLight;
                        clrLight = this.ColorMenuBarGradientVertDark;
                    }
                    using(DrawManager dm = new DrawManager(vd.Graphics)) {
                        // The orientation flag is true for vertical bars, so the gradient runs
                        // across the bar's thickness.
                        dm.Fill4ColorsGradient(vd.RectArea, clr, clrLight, clrLight, clr, (vd.IsHorizontal == false), 50);
                    }
                    GC.KeepAlive(this);
                } else {
                    // This branch draws the toolbar-like look. It is taken only when the def is
                    // not in popup-menu mode and the object is none of the popup menu bar, Outlook
                    // menu bar, menu renderer or colour gallery button types. Those types fall to
                    // the else branch, which draws a popup menu background.
                    if ((((((vd.PopupMenuMode == false) 
                        && (vd.IsInstanceOfType(ObjectName.PopupMenuBarName, false) == false)) 
                        && (vd.IsInstanceOfType(ObjectName.OutlookMenuBarName, false) == false)) 
                        && (vd.IsInstanceOfType(ObjectName.MenuRendererName, false) == false)) 
                        && (vd.IsInstanceOfType(ObjectName.ColorGalleryButtonName, false) == false))) {
                        
                        if (vd.IsInstanceOfType(ObjectName.OutlookToolBarName, false)) {
                            // When the Outlook bar image renderer is not valid, a vertical
                            // two-colour toolbar gradient is drawn instead.
                            if (this.CtrlOutlookBar.IsValid) {
                                this.CtrlOutlookBar.Draw(vd.Graphics, vd.RectArea, 0);
                            } else {
                                using(DrawManager dm = new DrawManager(vd.Graphics)) {
                                    dm.FillGradient(vd.RectArea, this.ColorToolBarGradientDark, this.ColorToolBarGradientLight, true);
                                }
                            }
                            GC.KeepAlive(this);
                        } else {
                            base.OnFillBarBackground(vd);
                        }
                    } else {
                        // The menu background is inset by one pixel on each side, so a 200x100
                        // area is filled as 198x98 starting at (1,1) relative to the area.
                        Rectangle rectBkgny = vd.RectArea;
                        rectBkgny.Inflate(-1, -1);
                        vd.Graphics.FillRectangle(this.BrushMenuLight, rectBkgny);

                        // Bars that ask to be filled as a regular control bar get only the plain
                        // light fill, with no image column and no separator.
                        if (vd.FillAsRegularControlBar) {
                            GC.KeepAlive(this);
                            return;
                        }
                        
                        Rectangle rectImages = vd.RectArea;
                        if (vd.SmartMode) {
                            // In smart mode the image column is limited to the regular items area.
                            // If the two rectangles don't overlap, the column is empty and nothing
                            // more is drawn.
                            rectImages.Intersect(vd.RegularItemsArea);
                        }
                        
                        if (rectImages.IsEmpty) {
                            GC.KeepAlive(this);
                            return;
                        }
                        
                        // SmartMode is turned off only while the image area width is measured, so
                        // the width is always the non-smart width. It is then restored because vd
                        // is used again by the caller.
                        bool bSmartMode = vd.SmartMode;
                        vd.SmartMode = false;
                        rectImages.Width = this.GetPopupMenuImageAreaWidth(vd);
                        vd.SmartMode = bSmartMode;
                        
                        // The column is moved right by one pixel to match the one-pixel inset of
                        // the background fill. The two-pixel separator then starts at the column's
                        // right edge.
                        rectImages.X += 1;
                        vd.Graphics.FillRectangle(this.BrushBarBkgnd, rectImages);
                        
                        Rectangle rectSeparator = rectImages;
                        rectSeparator.X = rectImages.Right;
                        rectSeparator.Width = 2;
                        DrawSeparator(vd.Graphics, rectSeparator, this.PenSeparator, this.PenSeparator2, false);
                    }
                }
            } else {
                base.OnFillBarBackground(vd);
            }
        }
        
        /// <summary>
        /// Draws the status bar background from the status bar image renderer, using state index 0
        /// when the parent is active and 1 when it is inactive. A separate renderer draws the
        /// extended area if there is one. When ExcludeBorder is set, the rectangles are grown by
        /// the parent form's system border sizes so the image also covers the frame border.
        /// </summary>
        public override void OnFillStatusBarBackground(ControlVisualDef vd) {
            if ((this.CanDrawImage() && (vd.IsDialogControl == false))) {
                Form frame = ((vd.UIObject as Control).Parent as Form);
                Size szBorder;
                if (vd.ExcludeBorder) {
                    szBorder = this.GetSystemBorders(frame, false);
                } else {
                    szBorder = Size.Empty;
                }
                
                Rectangle rectMain = vd.RectArea;
                Rectangle rectExt = vd.StatusBarExtArea;
                // The main image is widened by the extended area's width, so the main background
                // also runs under the extended area.
                rectMain.Width += rectExt.Width;
                
                bool bIsActive = vd.IsParentActive;
                
                // Inflate grows both left and right by the border width, while the height grows
                // only downward. With a 4x4 border, an area at (0,0,300,22) becomes (-4,0,308,26).
                rectMain.Inflate(szBorder.Width, 0);
                rectMain.Height += szBorder.Height;

                this.CtrlStatusBarBack.Draw(vd.Graphics, rectMain, (bIsActive ? 0 : 1));
                
                if ((rectExt.IsEmpty == false)) {
                    rectExt.Width += szBorder.Width;
                    rectExt.Height += szBorder.Height;
                    // The extended area is moved left and widened by the extension renderer's left
                    // corner width, so its left corner overlaps the main background. With a corner
                    // of 6, an area at X=300 and width 100 (after the border is added) becomes
                    // X=294 and width 106.
                    rectExt.X -= this.CtrlStatusBarBack_Ext.Params.Corners.Left;
                    rectExt.Width += this.CtrlStatusBarBack_Ext.Params.Corners.Left;
                    this.CtrlStatusBarBack_Ext.Draw(vd.Graphics, rectExt, (bIsActive ? 0 : 1));	
                }
                
                GC.KeepAlive(this);
            } else {
                base.OnFillStatusBarBackground(vd);
            }
        }
        
        /// <summary>
        /// Only calls the base class; this style adds nothing for the minimized-ribbon popup bar
        /// background.
        /// </summary>
        public override void OnFillPopupBarBkInRibbonMinimizeMode(VisualizationDefBase vd) {
            base.OnFillPopupBarBkInRibbonMinimizeMode(vd);
        }
        
        /// <summary>
        /// Fills the image column of a menu-mode button in smart mode and returns the area it
        /// covered. It draws only when the button is not highlighted and not in large mode. In
        /// every other case it draws nothing and returns Rectangle.Empty, which callers can test to
        /// see whether anything was drawn.
        /// </summary>
        public override System.Drawing.Rectangle OnFillMenuButtonImageArea(DrawButtonDef vd) {
            if ((((vd.SmartMode && (vd.ButtonMode == ToolBarButtonMode.Menu)) 
                        && (vd.Highlighted == false)) 
                        && (vd.LargeMode == false))) {
                
                Rectangle rectArea = vd.RectArea;
                rectArea.X += 1;
                rectArea.Width -= 1;
                // The width of the column is the regular menu image width plus twice the image
                // margin. A 16 pixel image with a margin of 2 gives 20. This width replaces the
                // width that was just reduced by one.
                CommandObjectParams cmdParams = new CommandObjectParams(false, false, this.m_visualData.GetTextHeight());
                Size szRegular = GlobalVisualSettings.GetMenuImageSize(cmdParams);
                int nMargin = (this.GetMenuImageMargin() * 2);
                rectArea.Width = (szRegular.Width + nMargin);
                vd.Graphics.FillRectangle(this.BrushBarBkgnd, rectArea);
                
                Rectangle rectAll = rectArea;
                Rectangle rectSeparator = rectArea;
                rectSeparator.X = rectArea.Right;
                rectSeparator.Width = 2;
                // The separator is two pixels wide and one pixel shorter than the column. The
                // union returned below therefore covers the column plus separator: 22 pixels wide
                // in the example above.
                rectSeparator.Height -= 1;
                DrawSeparator(vd.Graphics, rectSeparator, this.PenSeparator, this.PenSeparator2, false);
				rectAll = Rectangle.Union(rectAll, rectSeparator);
                GC.KeepAlive(this);
                return rectAll;
            }
            
            return Rectangle.Empty;
        }
        
        /// <summary>
        /// Draws the highlight of a menu item with one of two image renderers: _1 for disabled
        /// items and _0 for enabled ones. The rectangle is extended one pixel upward so the
        /// highlight covers the line just above the item.
        /// </summary>
        public override void OnHighlightMenuItem(DrawButtonDef vd, ref Color clrText) {
            if ((this.CanDrawImage() == false)) {
                base.OnHighlightMenuItem(vd, ref clrText);
            } else {
                Rectangle rect = vd.RectArea;
                rect.Y -= 1;
                rect.Height += 1;
                if (vd.IsDisabled) {
                    this.CtrlMenuHighlighted_1.Draw(vd.Graphics, rect, 0);
                } else {
                    this.CtrlMenuHighlighted_0.Draw(vd.Graphics, rect, 0);
                }
                
                GC.KeepAlive(this);
            }
        }
        
        /// <summary>
        /// When images can be drawn, rarely used menu items get no special background at all. Only
        /// the base look highlights them.
        /// </summary>
        public override void OnHighlightRarelyUsedMenuItems(ControlVisualDef vd) {
            if ((this.CanDrawImage() == false)) {
                base.OnHighlightRarelyUsedMenuItems(vd);
            }
        }
        
        /// <summary>
        /// Fills a button's background. Customize mode draws a dotted design-time frame. Otherwise
        /// the code picks an image renderer and a state index from the button kind and its flags,
        /// and defers to the base class only when no renderer was chosen. Several combinations
        /// return without drawing anything, leaving the background untouched.
        /// </summary>
        public override void OnFillButtonInterior(DrawButtonDef vd) {
            if (((this.CanDrawImage() == false) || vd.IsQuickCustomizeButton)) {
                base.OnFillButtonInterior(vd);
                return;
            }
            
            // This is the design-time customize path for editable, unchecked buttons. It draws
            // only when GlobalSettings.DesignMode is on, IgnoreDesignMode is off and the button is
            // highlighted. In all other customize cases the method returns without drawing.
            if ((((vd.CustomizeMode && (vd.AltCustomizeMode == false)) 
                        && vd.Editable) 
                        && (vd.Checked == false))) {
                
                if ((((GlobalSettings.DesignMode == false) 
                            || vd.IgnoreDesignMode) 
                            || (vd.Highlighted == false))) {
                    return;
                }
                
                Rectangle rect = vd.RectArea;
                rect.Inflate(-1, -1);
                bool bIsToolbarMenuButton = vd.IsInstanceOfType(ObjectName.ToolbarMenuButtonName, false);
                // A toolbar menu button counts as a menu item only when its parent is a popup menu
                // bar and not a palette popup menu bar.
                bool bIsMenuItem = (bIsToolbarMenuButton 
                            && (GlobalUtils.IsInstanceOfType(vd.ButtonParent, ObjectName.PopupMenuBarName, false) 
                            && (GlobalUtils.IsInstanceOfType(vd.ButtonParent, ObjectName.PalettePopupMenuBarName, false) == false)));
                using(Pen pen = new Pen(this.m_visualData.ClrBarText)) {
                    pen.DashStyle = DashStyle.Dot;
                    
                    if (bIsMenuItem) {
                        rect.Inflate(1, 0);
                        rect.Height += 1;
                    }
                    
                    // Toolbar menu buttons that are not menu items get no dotted frame. They are
                    // filled only when dropped down, and then inset one more pixel.
                    if ((bIsMenuItem || (bIsToolbarMenuButton == false))) {
                        vd.Graphics.DrawRectangle(pen, rect);
                    }
                    
                    Brush brFill;
                    // The pressed brush is used only for non-menu items. Because the fill below
                    // runs only for non-menu items, the choice matters only there.
                    if ((vd.Pressed && (bIsMenuItem == false))) {
                        brFill = this.BrushHighlightDn;
                    } else {
                        brFill = this.BrushHighlight;
                    }

                    if (((bIsToolbarMenuButton && (bIsMenuItem == false)) 
                                && vd.IsDroppedDown)) {
                        rect.Inflate(-1, -1);
                        this.OnFillHighlightedArea(vd.Graphics, rect, brFill, vd);
                    }
                }
                
                return;
            }
            
            Rectangle rectArea = vd.RectArea;
            ControlRenderer rendr = null;
            int nButtonAnchors = 0;
            
            // nButtonAnchors is used twice as a temporary flag. First it records whether the
            // button is a toolbar menu button (or forced into popup menu mode). Then it records
            // whether that button sits in a non-palette popup menu, or is forced into popup menu
            // mode.
            if ((vd.IsInstanceOfType(ObjectName.ToolbarMenuButtonName, false) || vd.ForcePopupMenuButtonMode)) {
                nButtonAnchors = 1;
            } else {
                nButtonAnchors = 0;
            }
            
            bool bIsToolBarMenuButton = (nButtonAnchors != 0);
            
            bool bMenuOrToolbarMenuButton;
            if (((bIsToolBarMenuButton && GlobalUtils.IsInstanceOfType(vd.ButtonParent, ObjectName.PopupMenuBarName, false)) 
                        && (GlobalUtils.IsInstanceOfType(vd.ButtonParent, ObjectName.PalettePopupMenuBarName, false) == false))) {
                nButtonAnchors = 1;
            } else {
                if (vd.ForcePopupMenuButtonMode) {
                    nButtonAnchors = 1;
                } else {
                    nButtonAnchors = 0;
                }
            }

            bMenuOrToolbarMenuButton = (nButtonAnchors != 0);
            
            bool bIsMenuBarButton = (vd.ButtonMode == ToolBarButtonMode.MenuBar);
            int nIndex = 0;
            
            bool bWasSmartMode = vd.SmartMode;
            // A toolbar menu button on a menu bar is drawn only while pressed or highlighted. It
            // uses index 1 when dropped down and 0 otherwise.
            if ((bIsToolBarMenuButton && bIsMenuBarButton)) {
                if (((vd.Pressed == false) && (vd.Highlighted == false))) {
                    return;
                }
                if (vd.IsDroppedDown) {
                    nIndex = 1;
                }
                rendr = this.CtrlMenuBarBtn;
            } else {
                // Inside a popup menu, a checked item uses the menu item background (index 1 if
                // disabled). An unchecked item is drawn only while pressed or highlighted, using
                // the disabled or enabled highlight renderer.
                if ((bIsToolBarMenuButton && bMenuOrToolbarMenuButton)) {
                    if (vd.Checked) {
                        rendr = this.CtrlMenuItemBack;
                        if (vd.IsDisabled) {
                            nIndex = 1;
                        }
                    } else {
                        if (((vd.Pressed == false) && (vd.Highlighted == false))) {
                            return;
                        }
                        if (vd.IsDisabled) {
                            rendr = this.CtrlMenuHighlighted_1;
                        } else {
                            rendr = this.CtrlMenuHighlighted_0;
                        }
                    }
                } else {
                    // Smart-mode (ribbon) buttons never get a background when disabled. Index 1
                    // means pressed and not dropped down. Index 0 means hover only. Index 3 means
                    // checked and highlighted. Index 2 means checked, or dropped down without
                    // being checked or highlighted. A button that is neither pressed, highlighted,
                    // checked nor dropped down returns without drawing.
                    if (bWasSmartMode) {
                        if (vd.IsDisabled) {
                            return;
                        }
                        
                        if ((vd.Pressed && (vd.IsDroppedDown == false))) {
                            nIndex = 1;
                        } else {
                            if (((vd.Highlighted && (vd.Pressed == false)) && (vd.Checked == false))) {
                                nIndex = 0;
                            } else {
                                if (vd.Checked) {
                                    if (vd.Highlighted) {
                                        nIndex = 3;
                                    } else {
                                        nIndex = 2;
                                    }
                                } else {
                                    if ((vd.IsDroppedDown == false)) {
                                        return;
                                    }
                                    nIndex = 2;
                                }
                            }
                        }
                        
                        // Large-mode ribbon buttons use the big button images and the others use
                        // the small ones, with the same index meanings.
                        if (vd.LargeMode) {
                            rendr = this.CtrlRibbonBtn_B;
                        } else {
                            rendr = this.CtrlRibbonBtn_S;
                        }
                    } else {
                        // The regular toolbar index starts at -1, meaning "draw nothing". For
                        // checked buttons the later checks win: index 3, then 0 if disabled, 4 if
                        // highlighted, and 2 if pressed. So a checked, disabled and highlighted
                        // button ends at 4.
                        nIndex = -1;
                        if (vd.Checked) {
                            nIndex = 3;
                            if (vd.IsDisabled) {
                                nIndex = 0;
                            }
                            if (vd.Highlighted) {
                                nIndex = 4;
                            }
                            if (vd.Pressed) {
                                nIndex = 2;
                            }
                        }
                        // For unchecked, enabled buttons, pressed gives 2 and hover gives -1 → 0 →
                        // 1. An unchecked button that is disabled, or enabled but idle, stays at
                        // -1 and the method returns.
                        if (((vd.IsDisabled == false) && (vd.Checked == false))) {
                            if (vd.Pressed) {
                                nIndex = 2;
                            } else {
                                if (vd.Highlighted) {
                                    if (nIndex == -1) {
                                        nIndex = 0;
                                    }
                                    nIndex = (nIndex + 1);
                                }
                            }
                        }
                        
                        if ((nIndex == -1)) {
                            return;
                        }
                        rendr = this.CtrlToolbarBtn;
                    }
                }
            }
            
            if ((rendr != null)) {
                rendr.Draw(vd.Graphics, rectArea, nIndex);
                GC.KeepAlive(this);
            } else {
                base.OnFillButtonInterior(vd);
            }
        }
        
        /// <summary>
        /// Draws a menu check mark from one of two marker image lists, using index 1 for disabled
        /// items. The image is placed at the given point moved up two pixels. If images can't be
        /// drawn or the chosen list is empty, the base class draws the mark instead.
        /// </summary>
        public override void OnDrawMenuCheck(DrawButtonDef vd, System.Drawing.Point pointCheck, IMAGES_IDS checkType) {
            ImageListEx images = ((checkType == IMAGES_IDS.MENUCHECK_R) ? this.MenuItemMarkerC : this.MenuItemMarkerR);
            if ((this.CanDrawImage() && (images.Count != 0))) {
                Size sz = images.ImageSize;
                int nIndex = 0;
                if (vd.IsDisabled) {
                    nIndex = 1;
                }
                Rectangle rectDest = new Rectangle(pointCheck.X, (pointCheck.Y - 2), sz.Width, sz.Height);
                images.Draw(vd.Graphics, rectDest, nIndex, ImageAlignHorz.Center, ImageAlignVert.Center, Rectangle.Empty, ((byte)(255)));
                GC.KeepAlive(this);
            } else {
                base.OnDrawMenuCheck(vd, pointCheck, checkType);
            }
        }
        
        /// <summary>
        /// Draws the "show all items" image centred in the area, using index 1 when highlighted and
        /// 0 otherwise. It needs a valid renderer; otherwise the base class draws.
        /// </summary>
        public override void OnDrawShowAllMenuItems(DrawButtonDef vd) {
            if ((this.CanDrawImage() && this.CtrlMenuItemShowAll.IsValid)) {
                int nIndex;
                if (vd.Highlighted) {
                    nIndex = 1;
                } else {
                    nIndex = 0;
                }
                Rectangle rect = vd.RectArea;
                this.CtrlMenuItemShowAll.FillInterior(vd.Graphics, rect, ImageAlignHorz.Center, ImageAlignVert.Center, nIndex, ((byte)(255)));
                GC.KeepAlive(this);
            } else {
                base.OnDrawShowAllMenuItems(vd);
            }
        }
        
        /// <summary>
        /// Only popup menu bars and menu renderers get the image frame, drawn fully opaque. All
        /// other bars use the base border.
        /// </summary>
        public override void OnDrawBarBorder(DrawBarBorderDef vd) {
            if ((this.CanDrawImage() 
                        && (vd.IsInstanceOfType(ObjectName.PopupMenuBarName, false) 
                        || vd.IsInstanceOfType(ObjectName.MenuRendererName, false)))) {
                Rectangle rect = vd.RectArea;
                this.CtrlPopupBorder.DrawFrame(vd.Graphics, rect, 0, ((byte)(255)));
                GC.KeepAlive(this);
            } else {
                base.OnDrawBarBorder(vd);
            }
        }
        
        /// <summary>
        /// Draws the toolbar gripper as a row of equal gripper images along the bar's trailing
        /// edge. It falls back to the base class for dialog controls, when images can't be drawn,
        /// or when the gripper list is empty. An empty gripper image size stops drawing without
        /// calling the base class.
        /// </summary>
        public override void OnDrawBarGripper(ControlVisualDef vd) {
            if (((this.CanDrawImage() && (vd.IsDialogControl == false)) 
                        && (0 < this.ToolbarGripper.Count))) {
                Size szGripper = this.ToolbarGripper.ImageSize;
                if (szGripper.IsEmpty) {
                    GC.KeepAlive(this);
                    return;
                }
                
                Rectangle rectClient = vd.RectArea;
                // The gripper strip takes the right edge of a horizontal bar and the bottom edge
                // of a vertical bar, one gripper image thick.
                if (vd.IsHorizontal) {
                    rectClient.X = (rectClient.Right - szGripper.Width);
                    rectClient.Width = szGripper.Width;
                } else {
                    rectClient.Y = (rectClient.Bottom - szGripper.Height);
                    rectClient.Height = szGripper.Height;
                }
                
                // For toolbars the strip is trimmed by half the gap between button size and image
                // size, floored at zero. A button height of 22 with an image height of 16 trims 3
                // pixels from the top and from the bottom.
                if (vd.IsInstanceOfType(ObjectName.ToolBarName, false)) {
                    if (vd.IsHorizontal) {
                        int nHSpace = Math.Max(0, ((vd.ButtonSize.Height - vd.ImageSize.Height) / 2));
                        rectClient.Inflate(0, -nHSpace);
                    } else {
                        int nVSpace = Math.Max(0, ((vd.ButtonSize.Width - vd.ImageSize.Width) / 2));
                        rectClient.Inflate(-nVSpace, 0);
                    }
                }
                
                int nImages;
                // The count leaves room for one image's worth of padding: a 20 pixel strip with 4
                // pixel images gives (20-4)/4 = 4 images. A strip shorter than two images gives 0
                // or less, and the loop then draws nothing.
                if (vd.IsHorizontal) {
                    nImages = ((rectClient.Height - szGripper.Height) / szGripper.Height);
                } else {
                    nImages = ((rectClient.Width - szGripper.Width) / szGripper.Width);
                }
                
                // The offset centres the images. With 4 images of 4 pixels in 20 pixels it is
                // (20-16)/2 = 2, so images are drawn at offsets 2, 6, 10 and 14.
                int nOffset;
                if (vd.IsHorizontal) {
                    int nTotalHeight = (szGripper.Height * nImages);
                    nOffset = ((rectClient.Height - nTotalHeight) / 2);
                } else {
                    int nTotalWidth = (szGripper.Width * nImages);
                    nOffset = ((rectClient.Width - nTotalWidth) / 2);
                }
                
                int n;
                for(n = nImages; (0 < n); n = (n - 1)) {
                    int nX;
                    if (vd.IsHorizontal) {
                        nX = rectClient.Left;
                    } else {
                        nX = (rectClient.Left + nOffset);
                    }
                    int nY;
                    if (vd.IsHorizontal) {
                        nY = (rectClient.Top + nOffset);
                    } else {
                        nY = rectClient.Top;
                    }
                    Rectangle rectImage = new Rectangle(nX, nY, szGripper.Width, szGripper.Height);
                    this.ToolbarGripper.Draw(vd.Graphics, 0, rectImage);
                    int nSize;
                    if (vd.IsHorizontal) {
                        nSize = szGripper.Height;
                    } else {
                        nSize = szGripper.Width;
                    }
                    nOffset = (nSize + nOffset);
                }
                
                GC.KeepAlive(this);
            } else {
                base.OnDrawBarGripper(vd);
            }
        }
        
        /// <summary>
        /// Separators drawn by rectangle use the same two separator pens as the menu separators
        /// drawn elsewhere in this class.
        /// </summary>
        public override void OnDrawSeparatorByRect(System.Drawing.Graphics grph, System.Drawing.Rectangle rect, [MarshalAs(UnmanagedType.U1)] bool horz) {
            DrawSeparator(grph, rect, this.PenSeparator, this.PenSeparator2, horz);
        }
        
        /// <summary>
        /// Draws a control bar caption as a frame line on the left, top and right, filled with the
        /// active or inactive caption brush. It returns the text colour that matches the fill, so
        /// the caller draws the caption text in a colour suited to the state.
        /// </summary>
        public override Color OnDrawControlBarCaption(DrawControlBarCaptionDef vd) {
            if ((this.CanDrawImage() == false)) {
                return base.OnDrawControlBarCaption(vd);
            }

            using(Pen clrBorderDark = new Pen(this.m_visualData.ClrBarFace)) {
                Rectangle rectBorder = vd.RectArea;
                // The frame is made two pixels taller and its bottom is left open. The fill is
                // inset one pixel at each side and starts below the top line, so it stays inside
                // the frame.
                rectBorder.Height += 2;
                vd.Graphics.DrawLine(clrBorderDark, rectBorder.X, rectBorder.Bottom, rectBorder.X, rectBorder.Top);
                vd.Graphics.DrawLine(clrBorderDark, (rectBorder.X + 1), rectBorder.Top, (rectBorder.Right - 1), rectBorder.Top);
                vd.Graphics.DrawLine(clrBorderDark, (rectBorder.Right - 1), (rectBorder.Top + 1), (rectBorder.Right - 1), rectBorder.Bottom);
                
                rectBorder.Inflate(-1, 0);
                rectBorder.Y += 1;
                rectBorder.Height -= 1;
                
                SolidBrush brFill;
                if (vd.Active) {
                    brFill = this.m_visualData.BrushActiveCaption;
                } else {
                    brFill = this.m_visualData.BrushInactiveCaption;
                }
                vd.Graphics.FillRectangle(brFill, rectBorder);
                GC.KeepAlive(this);
                
                if (vd.Active) {
                    return this.m_visualData.ClrCaptionText;
                }
                return this.m_visualData.ClrInactiveCaptionText;
            }
        }
        
        /// <summary>
        /// With images available, smart-mode buttons get no border from this method; their look
        /// comes from the background images. Quick-customize buttons and non-smart buttons keep the
        /// base border.
        /// </summary>
        public override void OnDrawButtonBorder(DrawButtonDef vd) {
            if (!this.CanDrawImage() || vd.IsQuickCustomizeButton || !vd.SmartMode) {
                base.OnDrawButtonBorder(vd);
            }
        }
        
        /// <summary>
        /// The separator is a single vertical line at the left of the area, trimmed two pixels at
        /// the top and at the bottom.
        /// </summary>
        public override void OnDrawButtonSeparator(DrawButtonDef vd) {
            if ((this.CanDrawImage() == false)) {
                base.OnDrawButtonSeparator(vd);
            } else {
                using(Pen clrBorder = new Pen(this.ColorMenuItemBorder)) {
                    Rectangle rect = vd.RectArea;
                    vd.Graphics.DrawLine(clrBorder, rect.X, (rect.Y + 2), rect.X, (rect.Bottom - 2));
                }
                GC.KeepAlive(this);
            }
        }
        
        /// <summary>
        /// In smart mode the arrow part of a menu item is drawn only while highlighted, using index
        /// 4, or 0 when dropped down. A non-highlighted item draws nothing and does not fall back
        /// to the base class.
        /// </summary>
        public override void OnDrawMenuItemArrowRect(DrawButtonDef vd) {
            if ((vd.SmartMode && this.CanDrawImage())) {
                if (vd.Highlighted) {
                    int nIndex = 4;
                    if (vd.IsDroppedDown) {
                        nIndex = 0;
                    }
                    Rectangle rect = vd.RectArea;
                    this.CtrlRibbonBtnMenuH_M.Draw(vd.Graphics, rect, nIndex);
                    GC.KeepAlive(this);
                }
            } else {
                base.OnDrawMenuItemArrowRect(vd);
            }
        }
        
        /// <summary>
        /// The pane border image is drawn aligned bottom-left and moved one pixel right. When the
        /// status bar has an extended area, stretched panes are skipped, so only their neighbours
        /// show a border.
        /// </summary>
        public override void OnDrawStatusBarPaneBorder(DrawStatusBarPaneDef vd) {
            if ((this.CanDrawImage() == false)) {
                base.OnDrawStatusBarPaneBorder(vd);
            } else {
                bool bIsStatusBarHasExtendedArea = vd.IsStatusBarHasExtendedArea;
                Rectangle rectBorder = vd.RectArea;
                if ((bIsStatusBarHasExtendedArea == false 
                            || vd.PaneData.Stretch == false)) {
                    rectBorder.Offset(1, 0);
                    this.StatusBarPaneBorder.Draw(vd.Graphics, rectBorder, 0, ImageAlignHorz.Left, ImageAlignVert.Bottom, Rectangle.Empty, ((byte)(255)));
                }
                GC.KeepAlive(this);
            }
        }
        
        /// <summary>
        /// The size grip is drawn top-left aligned from the first image of the size box list. It
        /// falls back to the base class when the list is empty.
        /// </summary>
        public override void OnDrawStatusBarSizeBox(DrawStatusBarPaneDef vd) {
            if ((this.CanDrawImage() && (0 < this.StatusBarSizeBox.Count))) {
                Rectangle rect = vd.RectArea;
                this.StatusBarSizeBox.Draw(vd.Graphics, rect, 0, ImageAlignHorz.Left, ImageAlignVert.Top, Rectangle.Empty, ((byte)(255)));
                GC.KeepAlive(this);
            } else {
                base.OnDrawStatusBarSizeBox(vd);
            }
        }
        
        /// <summary>
        /// A disabled pane always gets the disabled colour, even if it has its own text colour.
        /// Otherwise Color.Empty in the pane data means "use the style's status bar text colour".
        /// </summary>
        public override System.Drawing.Color GetStatusBarPaneTextColor(DrawStatusBarPaneDef vd) {
            if ((this.CanDrawImage() == false)) {
                return base.GetStatusBarPaneTextColor(vd);
            }
            
            if (vd.PaneData.Disabled) {
                return this.ColorStatusBarTextDisabled;
            }
            
            Color clrText;
            if ((vd.PaneData.ClrText == Color.Empty)) {
                clrText = this.ColorStatusBarText;
            } else {
                clrText = vd.PaneData.ClrText;
            }
            
            return clrText;
        }
        
        /// <summary>
        /// In smart mode the combo border is always drawn, with the ribbon edit border colour
        /// (disabled or normal). Otherwise it is drawn only when highlighted, dropped down,
        /// disabled or in menu mode.
        /// </summary>
        public override void OnDrawComboBorder(DrawButtonDef vd) {
            if ((this.CanDrawImage() == false)) {
                base.OnDrawComboBorder(vd);
                return;
            }

            Color clr;
            if (vd.SmartMode) {
                Rectangle rectBorder = vd.RectArea;
                if (vd.IsDisabled) {
                    clr = this.ColorRibbonEditBorderDisabled;
                } else {
                    clr = this.ColorRibbonEditBorder;
                }
                using(DrawManager dm = new DrawManager(vd.Graphics)) {
                    dm.Draw3dRect(rectBorder, clr, clr);
                }
                GC.KeepAlive(this);
                return;
            }
            
            if ((((vd.Highlighted || vd.IsDroppedDown) || vd.IsDisabled) 
                        || (vd.ButtonMode == ToolBarButtonMode.Menu))) {
                Rectangle rectBorder = vd.RectArea;
                // Colour priority is disabled, then dropped down (pressed colour), then
                // highlighted. The menu item border colour is used only for a menu-mode combo with
                // none of these states.
                clr = this.ColorMenuItemBorder;
                if (vd.IsDisabled) {
                    clr = this.ColorComboBorderDisabled;
                } else {
                    if ((vd.Highlighted || vd.IsDroppedDown)) {
                        Color clrStart;
                        if (vd.IsDroppedDown) {
                            clrStart = this.ColorComboBorderPressed;
                        } else {
                            clrStart = this.ColorComboBorderHighlighted;
                        }
                        clr = clrStart;
                    }
                }
                
                using(DrawManager dm = new DrawManager(vd.Graphics)) {
                    dm.Draw3dRect(rectBorder, clr, clr);
                }
            }
            
            GC.KeepAlive(this);
        }
        
        /// <summary>
        /// When images can be drawn, the selection colour for combo boxes comes from the style
        /// instead of the base class.
        /// </summary>
        public override System.Drawing.Color GetComboSelectedBackColor() {
            if ((this.CanDrawImage() == false)) {
                return base.GetComboSelectedBackColor();
            }
            
            return this.ColorComboSelection;
        }
        
        public override System.Drawing.Color GetEditSelectedBackColor() {
            if ((this.CanDrawImage() == false)) {
                return base.GetEditSelectedBackColor();
            }
            
            return this.ColorEditSelection;
        }
        
        /// <summary>
        /// Edit borders follow the same rules as combo borders, without a dropped-down state. In
        /// smart mode the ribbon border colour is always drawn. Otherwise a border appears only
        /// when highlighted, disabled or in menu mode, with disabled taking priority over
        /// highlighted.
        /// </summary>
        public override void OnDrawEditBorder(DrawEditDef vd) {
            if ((this.CanDrawImage() == false)) {
                base.OnDrawEditBorder(vd);
                return;
            }

            Color clr;
            if (vd.SmartMode) {
                Rectangle rectBorder = vd.RectArea;
                if (vd.Disabled) {
                    clr = this.ColorRibbonEditBorderDisabled;
                } else {
                    clr = this.ColorRibbonEditBorder;
                }
                using(DrawManager dm = new DrawManager(vd.Graphics)) {
                    dm.Draw3dRect(rectBorder, clr, clr);
                }
                GC.KeepAlive(this);
                return;
            }
            
            if (((vd.Highlighted || vd.Disabled) || (vd.ButtonMode == ToolBarButtonMode.Menu))) {
                Rectangle rectBorder = vd.RectArea;
                clr = this.ColorMenuItemBorder;
                if (vd.Disabled) {
                    clr = this.ColorEditBorderDisabled;
                } else {
                    if (vd.Highlighted) {
                        clr = this.ColorEditBorderHighlighted;
                    }
                }
                
                using(DrawManager dm = new DrawManager(vd.Graphics)) {
                    dm.Draw3dRect(rectBorder, clr, clr);
                }
            }
            
            GC.KeepAlive(this);
        }
    }
}
