/*
 * Renders menus, toolbars, captions, tabs, status panes, task panes and other bar elements in a
 * flat, Windows XP-like look by overriding the VisualManager drawing hooks. OnUpdateSystemColors
 * derives a palette from the system colors held in m_visualData and builds the shared brushes and
 * pen stored in the protected fields. The drawing methods paint with those fields, so the fields
 * have to be filled before drawing starts. Each drawing method receives a descriptor that carries
 * the Graphics, the target rectangle and state flags. It fills or outlines with the shared brushes
 * and hands the cases this style doesn't change to the base class. Dispose releases the shared
 * brushes and pen.
 */
using System;
using FenvaVo.Shared;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace FenvaVo.Visualization
{
    /// <summary>
    /// An implementation of the VisualManager class that provides the Windows XP-like visualization.
    /// </summary>
    /// <seealso cref="VisualManager">VisualManager</seealso>
    public class VisualManagerXP : VisualManager
    {
        /// <summary>
        /// Sets the XP style switches, then initializes fonts and system colors. If any step
        /// throws, the finally block releases the base resources before the exception propagates.
        /// </summary>
        public VisualManagerXP()
        {
            bool doDispose = false;

            try
            {
                ConnectMenuToParent = true;
                MenuFlatLook = true;
                ShadowHighlightedImage = true;
                EmbossDisabledImage = false;
                FadeInactiveImage = true;
                MenuShadowDepth = 4;

                m_visualData.UpdateFonts();  // Default fonts initialization
                m_visualData.UpdateSysColors();  // Default colors initialization

                // Reached only when nothing above threw; a true value here tells the finally block
                // to leave the object alive.
                doDispose = true;
            }
            finally
            {
                if (!doDispose)
                {
                    base.Dispose(true);
                }
            }
        }

        #region Operation

        /// <summary>
        /// This method releases all visual manager's resources.
        /// </summary>
        protected override void Dispose(
            [MarshalAs(UnmanagedType.U1)]
            bool A_0)
        {
            // A true argument means managed disposal. Each brush and the pen is null-checked
            // because they stay null until OnUpdateSystemColors has run.
            if (A_0)
            {
                try
                {
                    if (this.BrushBarBkgnd != null)
                    {
                        this.BrushBarBkgnd.Dispose();
                    }
                    if (this.BrushMenuLight != null)
                    {
                        this.BrushMenuLight.Dispose();
                    }
                    if (this.BrushMenuRarelyUsed != null)
                    {
                        this.BrushMenuRarelyUsed.Dispose();
                    }
                    if (this.BrushHighlight != null)
                    {
                        this.BrushHighlight.Dispose();
                    }
                    if (this.BrushHighlightDn != null)
                    {
                        this.BrushHighlightDn.Dispose();
                    }
                    if (this.BrushHighlightChecked != null)
                    {
                        this.BrushHighlightChecked.Dispose();
                    }
                    if (this.BrushTabBack != null)
                    {
                        this.BrushTabBack.Dispose();
                    }
                    if (this.PenSeparator != null)
                    {
                        this.PenSeparator.Dispose();
                    }
                }
                finally
                {
                    // Runs in finally so the base resources are released even if one of the
                    // Dispose calls above throws.
                    base.Dispose(true);
                }

                // Returning here keeps the base class from being disposed a second time by the
                // call below.
                return;
            }

            // Finalizer path: only the base class is asked to release its resources.
            base.Dispose(false);
        }

        /// <summary>
        /// This visualization method displays a border of a control.
        /// </summary>
        public override void OnDrawObjectBorder(DrawObjectBorderDef vd)
        {
            base.OnDrawObjectBorder(vd);
        }

        /// <summary>
        /// This method is called internally to display a border of a MDI child window.
        /// </summary>
        public override Rectangle OnDrawMdiClientAreaBorder(DrawObjectBorderDef vd, MdiClientBorderStyle style)
        {
            // Descriptor colors left as Color.Empty get this style's defaults: the outer border
            // takes the bar shadow and the inner border takes the bar background. Colors supplied
            // by the caller are kept.
            if (vd.BorderColorOuter == Color.Empty)
            {
                vd.BorderColorOuter = m_visualData.ClrBarShadow;
            }
            if (vd.BorderColorInner == Color.Empty)
            {
                vd.BorderColorInner = this.ColorBarBkgnd;
            }

            // The base draws the border with the completed colors, and its rectangle is passed
            // back unchanged.
            Rectangle result = base.OnDrawMdiClientAreaBorder(vd, style);

            return result;
        }

        /// <summary>
        /// This visualization method fills an image background of the menu item.
        /// </summary>
        public override Rectangle OnFillMenuButtonImageArea(DrawButtonDef vd)
        {
            // Only a non-highlighted, normal-size, menu-mode button in smart mode gets its image
            // column painted. Every other combination returns Rectangle.Empty to signal that
            // nothing was filled.
            if (vd.SmartMode && vd.ButtonMode == ToolBarButtonMode.Menu && !vd.Highlighted && !vd.LargeMode)
            {
                Rectangle rc = vd.RectArea;

                GlobalVisualData visualdata = m_visualData;
                CommandObjectParams descriptor = new CommandObjectParams(vd.SmartMode, false, visualdata.GetTextHeight());

                Size sizeImage = GlobalVisualSettings.GetMenuImageSize(descriptor);

                // The column spans the menu image plus a margin on each side. With
                // GetMenuImageMargin returning 4 and a 16-pixel image, the width is 16 + 8 = 24,
                // starting at the button's left edge.
                rc.Width = sizeImage.Width + this.GetMenuImageMargin() * 2;

                vd.Graphics.FillRectangle(this.BrushBarBkgnd, rc);

                // Returning the painted rectangle tells the caller how far the image column
                // extends.
                return rc;
            }

            return Rectangle.Empty;
        }

        /// <summary>
        /// This visualization method fills a control bar background.
        /// </summary>
        public override void OnFillBarBackground(ControlVisualDef vd)
        {
            // Menu bars keep the base background.
            if (vd.IsInstanceOfType(ObjectName.MenuBarName, false))
            {
                base.OnFillBarBackground(vd);

                return;
            }

            Rectangle recCaption = vd.RectArea;

            // The first branch covers everything that isn't a popup menu or color gallery. It also
            // takes those two when they are shown as a regular toolbar outside popup menu mode.
            // The else branch paints real popup menus.
            if (!(vd.IsInstanceOfType(ObjectName.PopupMenuBarName, false) ||
                     vd.IsInstanceOfType(ObjectName.ColorGalleryButtonName, false)) ||
                 (vd.IsRegularToolbarMode && !vd.PopupMenuMode))
            {
                if (vd.IsInstanceOfType(ObjectName.ToolBarName, false))
                {
                    // Toolbars hosted in dialogs keep the base background; all other toolbars get
                    // the flat bar background.
                    if (!vd.IsDialogControl)
                    {
                        vd.Graphics.FillRectangle(this.BrushBarBkgnd, recCaption);
                    }
                    else
                    {
                        base.OnFillBarBackground(vd);
                    }
                }
                else if (vd.IsInstanceOfType(ObjectName.AutoHidePanelName, true))
                {
                    // Auto-hide panels take the tab strip back color.
                    vd.Graphics.FillRectangle(this.BrushTabBack, recCaption);
                }
                else
                {
                    base.OnFillBarBackground(vd);
                }
            }
            else
            {
                // Popup menu: the whole area gets the light menu color first. The image column is
                // then painted over it, unless the bar is to be filled like a regular control bar.
                vd.Graphics.FillRectangle(this.BrushMenuLight, recCaption);

                if (!vd.FillAsRegularControlBar)
                {
                    // The image column width comes from GetPopupMenuImageAreaWidth, so it is 0 for
                    // palette popups and doubled in quick customize mode. The column is offset one
                    // pixel right of the area's left edge.
                    recCaption.Width = GetPopupMenuImageAreaWidth(vd);
                    int num = recCaption.X + 1;
                    recCaption.X = num;
                    vd.Graphics.FillRectangle(this.BrushBarBkgnd, recCaption);
                }
            }
        }

        /// <summary>
        /// This visualization method displays a border of a control bar.
        /// Note, if menu item doesn't belong to menu than the width of this border is equhal zero
        /// and method doesn't fill anything.
        /// </summary>
        public override void OnDrawBarBorder(DrawBarBorderDef vd)
        {
            // The DrawManager is disposed by hand on each return path below.
            DrawManager dm = new DrawManager(vd.Graphics);
            
            Rectangle rect = vd.RectArea;

            bool customize = vd.IsCustomizeMode;

            // Customize mode counts only when the descriptor doesn't ask to ignore it; the
            // expression reduces to !IgnoreCustomizeMode.
            if (customize)
            {
                customize = (vd.IgnoreCustomizeMode ? 0 : 1) != 0;
            }

            // Only popup menus, Outlook menu bars and menu renderers get a border here. Other bars
            // draw nothing, and so do these menus in regular toolbar mode.
            if
                (!vd.IsInstanceOfType(ObjectName.PopupMenuBarName, false) &&
                !vd.IsInstanceOfType(ObjectName.OutlookMenuBarName, false) &&
                !vd.IsInstanceOfType(ObjectName.MenuRendererName, false))
            {
                dm.Dispose();

                return;
            }

            if (vd.IsRegularToolbarMode)
            {
                dm.Dispose();

                return;
            }

            // A one-pixel outer frame in ColorMenuBorder on all four sides. The same color for
            // both 3D edges makes it look flat.
            dm.Draw3dRect(rect, this.ColorMenuBorder, this.ColorMenuBorder);

            using (Pen pen = new Pen(this.ColorMenuLight))
            {
                // Inner lines in the light menu color sit just inside the frame at the top and
                // bottom.
                vd.Graphics.DrawLine(pen, rect.X + 1, rect.Bottom - 2, rect.Right - 2, rect.Bottom - 2);
                vd.Graphics.DrawLine(pen, rect.X + 1, rect.Top + 1, rect.Right - 2, rect.Top + 1);

                // The connection line is skipped in customize mode or when the descriptor turns it
                // off.
                if (!customize && vd.ConnectMenuToParent)
                {
                    Rectangle recParentMenuButton = vd.RectParentMenuButton;

                    Point pt1 = new Point(0, 0);
                    Point pt2 = new Point(0, 0);

                    // Finds which side of the menu touches the parent button by comparing edges. A
                    // menu opened below the button has the button's Bottom equal to the menu's
                    // Top. It gets a horizontal line on the menu's top row, from the button's Left
                    // + 1 to Right - 2.
                    if (recParentMenuButton.Bottom == rect.Top)
                    {
                        pt1 = new Point(recParentMenuButton.Left + 1, rect.Top);
                        pt2 = new Point(recParentMenuButton.Right - 2, rect.Top);
                    }
                    else if (recParentMenuButton.Left == rect.Right)
                    {
                        // Menu to the left of the button: Left - 1 equals the menu's Right - 1, so
                        // the vertical line lies on the menu's right frame column.
                        pt1 = new Point(recParentMenuButton.Left - 1, recParentMenuButton.Top + 1);
                        pt2 = new Point(recParentMenuButton.Left - 1, recParentMenuButton.Bottom - 2);
                    }
                    else if (recParentMenuButton.Right == rect.Left)
                    {
                        // Menu to the right of the button: the button's Right equals the menu's
                        // Left, so the line lies on the menu's left frame column.
                        pt1 = new Point(recParentMenuButton.Right, recParentMenuButton.Top + 1);
                        pt2 = new Point(recParentMenuButton.Right, recParentMenuButton.Bottom - 2);
                    }
                    else if (recParentMenuButton.Top == rect.Bottom)
                    {
                        // Menu above the button: Top - 1 equals the menu's Bottom - 1, which is
                        // the menu's bottom frame row.
                        pt1 = new Point(recParentMenuButton.Left + 1, recParentMenuButton.Top - 1);
                        pt2 = new Point(recParentMenuButton.Right - 2, recParentMenuButton.Top - 1);
                    }

                    // The line overdraws that stretch of the frame in the connection color. If no
                    // edge matched, both points stay at the origin.
                    using (Pen pen2 = new Pen(this.GetMenuConnectionColor()))
                    {
                        vd.Graphics.DrawLine(pen2, pt1, pt2);
                    }
                }
            }

            dm.Dispose();
        }

        /// <summary>
        /// This visualization method displays a gripper.
        /// </summary>
        public override void OnDrawBarGripper(ControlVisualDef vd)
        {
            // Bars hosted in dialogs keep the base gripper.
            if (vd.IsDialogControl)
            {
                base.OnDrawBarGripper(vd);

                return;
            }

            Rectangle rectGripper = vd.RectArea;

            int num;
            int num2;

            // A horizontal bar gets a vertical 3-pixel strip centered across its width. For
            // example, X 0 and Width 9 give a center of (0 + 9) / 2 = 4, so the strip covers X 3
            // to 5. The strip then loses 5 pixels at the top and 5 at the bottom.
            if (vd.IsHorizontal)
            {
                num2 = (rectGripper.Left + rectGripper.Right) / 2;
                rectGripper.X = num2 - 1;
                rectGripper.Width = 3;
                rectGripper.Inflate(0, -5);
            }
            else
            {
                // A vertical bar gets a horizontal 3-pixel strip centered in its height, shortened
                // by 5 pixels at each end.
                num = (rectGripper.Top + rectGripper.Bottom) / 2;
                rectGripper.Y = num - 1;
                rectGripper.Height = 3;
                rectGripper.Inflate(-5, 0);
            }

            HatchStyle hatchStyle;

            // The hatch lines run across the strip's short side, so the gripper shows as a row of
            // short dashes.
            if (vd.IsHorizontal)
            {
                hatchStyle = HatchStyle.NarrowHorizontal;
            }
            else
            {
                hatchStyle = HatchStyle.NarrowVertical;
            }

            // bg is the hatch line color and ColorBarBkgnd is the gap color; OnUpdateSystemColors
            // sets both.
            using (HatchBrush hb = new HatchBrush(
                                                       hatchStyle,
                                                       this.bg,
                                                       this.ColorBarBkgnd))
            {
                vd.Graphics.FillRectangle(hb, rectGripper);
            }
        }

        /// <summary>
        /// This visualization method highlights rarely used menu items.
        /// </summary>
        public override void OnHighlightRarelyUsedMenuItems(ControlVisualDef vd)
        {
            // Rarely used items are marked by tinting only the image column. The tinted area
            // starts one pixel left of RectArea and is one pixel narrower than
            // GetPopupMenuImageAreaWidth.
            Rectangle rect = vd.RectArea;

            int num = rect.X - 1;
            rect.X = num;

            rect.Width = GetPopupMenuImageAreaWidth(vd) - 1;

            vd.Graphics.FillRectangle(this.BrushMenuRarelyUsed, rect);
        }

        /// <summary>
        /// This visualization method displays a control bar (main toolbar, menu, etc.) caption.
        /// </summary>
        public override Color OnDrawControlBarCaption(DrawControlBarCaptionDef vd)
        {
            // Active and inactive captions differ in fill, outline and returned text color. Only
            // the inactive case draws with the border pen.
            Color borderColor;

            if (vd.Active)
            {
                borderColor = m_visualData.ClrBarLight;
            }
            else
            {
                borderColor = m_visualData.ClrBarShadow;
            }

            using (Pen borderPen = new Pen(borderColor, 1f))
            {
                Color captionColor;

                if (vd.Active)
                {
                    captionColor = m_visualData.ClrActiveCaption;
                }
                else
                {
                    captionColor = m_visualData.ClrBarFace;
                }

                using (SolidBrush captionBrush = new SolidBrush(captionColor))
                {
                    Rectangle recCaption = vd.RectArea;

                    Graphics graphics = vd.Graphics;
                    // Inactive captions lose one pixel of width before the fill. The right
                    // outline, drawn at recCaption.Right, then lands on the last pixel of the
                    // original area.
                    if (!vd.Active)
                    {
                        int num = recCaption.Width - 1;
                        recCaption.Width = num;
                    }

                    graphics.FillRectangle(captionBrush, recCaption);

                    if (!vd.Active)
                    {
                        // The outline is drawn on a rectangle two pixels shorter. Each of its four
                        // lines stops one pixel short of the corners, so the corner pixels are
                        // left unpainted.
                        recCaption.Height = recCaption.Height - 2;

                        Point point = new Point(recCaption.Left + 1, recCaption.Top);
                        Point point2 = new Point(recCaption.Right - 1, recCaption.Top);
                        graphics.DrawLine(borderPen, point, point2);

                        point = new Point(recCaption.Right, recCaption.Top + 1);
                        point2 = new Point(recCaption.Right, recCaption.Bottom - 1);
                        graphics.DrawLine(borderPen, point, point2);

                        point = new Point(recCaption.Right - 1, recCaption.Bottom);
                        point2 = new Point(recCaption.Left + 1, recCaption.Bottom);
                        graphics.DrawLine(borderPen, point, point2);

                        point = new Point(recCaption.Left, recCaption.Top + 1);
                        point2 = new Point(recCaption.Left, recCaption.Bottom - 1);
                        graphics.DrawLine(borderPen, point, point2);

                        recCaption.Inflate(-1, -1);
                    }

                    Color result;

                    // The returned color is what the caller should use for caption text on this
                    // background.
                    if (vd.Active)
                    {
                        result = m_visualData.ClrCaptionText;
                    }
                    else
                    {
                        result = m_visualData.ClrBarText;
                    }

                    return result;
                }
            }
        }

        /// <summary>
        /// This visualization method displays a pressed internal button.
        /// </summary>
        public override void OnDrawInternalImageButton(DrawButtonDef vd)
        {
            Rectangle rect = vd.RectArea;

            bool parentActive = vd.ParentActive;
            bool ignoreLargeIconsMode = vd.IgnoreLargeIconsMode;

            // Docking pane buttons keep the base look.
            if (vd.IsInstanceOfType(ObjectName.DockingPaneName, false))
            {
                base.OnDrawInternalImageButton(vd);
            }
            else
            {
                // The image is centered with integer division, so any odd leftover pixel goes to
                // the right or bottom. A 20x18 area with a 10x9 image gives offsets of 5 across
                // and 4 down.
                Size size = InternalImages.GetSize(ignoreLargeIconsMode);

                int num = (rect.Height - size.Height) / 2;
                int num2 = (rect.Width - size.Width) / 2;

                Point pt = new Point(rect.Left + num2, rect.Top + num);

                // ParentActive, which OnDrawCaptionButton may have set, is passed on to choose the
                // icon state.
                OnDrawInternalImageButtonIcon(vd, parentActive, pt);
            }
        }

        /// <summary>
        /// This visualization method displays a caption (like a minimize or restore down button)
        /// buttons.
        /// Windows XP visualization style implementation through object VisualManagerXP.
        /// </summary>
        public override void OnDrawCaptionButton(DrawButtonDef vd)
        {
            // An enabled button that is pressed and also highlighted or dropped down gets the
            // darker pressed fill and an active icon. filledPressed then keeps the lighter fill
            // below from painting over it.
            bool presseddown = vd.Pressed;
            bool filledPressed = false;

            if (presseddown)
            {
                if (vd.Highlighted || vd.IsDroppedDown)
                {
                    if (!vd.IsDisabled)
                    {
                        Rectangle rcbutton = vd.RectArea;

                        OnFillHighlightedArea(vd.Graphics, rcbutton, this.BrushHighlightDn, vd);

                        // Set before OnDrawInternalImageButton runs, because that method reads
                        // ParentActive to pick the icon state.
                        vd.ParentActive = true;

                        filledPressed = true;
                    }
                }
            }

            if (!filledPressed)
            {
                // Any other pressed, hovered or dropped state gets the normal highlight fill.
                // ParentActive is cleared even for disabled buttons, which get no fill.
                if (presseddown || vd.Highlighted || vd.IsDroppedDown)
                {
                    if (!vd.IsDisabled)
                    {
                        Rectangle rcbutton = vd.RectArea;

                        OnFillHighlightedArea(vd.Graphics, rcbutton, this.BrushHighlight, vd);
                    }

                    vd.ParentActive = false;
                }
            }

            // The icon is drawn after the fill and before the frame, so the frame stays on top of
            // both.
            OnDrawInternalImageButton(vd);

            // Every enabled button in a pressed, hovered or dropped state gets a frame in the dark
            // shadow color.
            if (vd.Pressed || vd.Highlighted || vd.IsDroppedDown)
            {
                if (!vd.IsDisabled)
                {
                    using (DrawManager dm = new DrawManager(vd.Graphics))
                    {
                        Rectangle rcbutton = vd.RectArea;

                        dm.Draw3dRect(rcbutton, m_visualData.ClrBarDkShadow, m_visualData.ClrBarDkShadow);
                    }
                }
            }
        }

        /// <summary>
        /// This visualization method fills a control bar caption.
        /// </summary>
        public override Color OnFillFloatingBarCaption(DrawControlBarCaptionDef vd)
        {
            Graphics graphics = vd.Graphics;

            Rectangle recCaption = vd.RectArea;
            
            bool active = vd.Active;

            // Floating toolbars fill all but the last row with the float border brush. They return
            // ColorFloatToolbarText, which OnUpdateSystemColors leaves holding the caption text
            // color.
            if (vd.IsInstanceOfType(ObjectName.ToolBarName, false))
            {
                int num = recCaption.Height - 1;
                recCaption.Height = num;
                graphics.FillRectangle(this.BrushFloatToolBarBorder, recCaption);

                return this.ColorFloatToolbarText;
            }

            SolidBrush brush;

            // Other floating bars use the system active or inactive caption brush, and the text
            // color is the caption text color in both cases.
            if (active)
            {
                brush = m_visualData.BrushActiveCaption;
            }
            else
            {
                brush = m_visualData.BrushInactiveCaption;
            }

            graphics.FillRectangle(brush, recCaption);

            return this.m_visualData.ClrCaptionText;
        }

        /// <summary>
        /// This visualization method displays border of a floating toolbar.
        /// </summary>
        public override void OnDrawFloatingBarBorder(DrawControlBarBorderDef vd)
        {
            Graphics graphics = vd.Graphics;

            Rectangle rectFloat = vd.RectArea;
            Size borderSize = vd.BorderSize;

            // Four outer strips, each as thick as BorderSize, paint the whole border ring in the
            // float border color.
            graphics.FillRectangle(this.BrushFloatToolBarBorder, rectFloat.X, rectFloat.Y, borderSize.Width, rectFloat.Height);
            graphics.FillRectangle(this.BrushFloatToolBarBorder, rectFloat.X, rectFloat.Y, rectFloat.Width, borderSize.Height);
            graphics.FillRectangle(this.BrushFloatToolBarBorder, rectFloat.Right - borderSize.Width, rectFloat.Y, borderSize.Width, rectFloat.Height);
            graphics.FillRectangle(this.BrushFloatToolBarBorder, rectFloat.X, rectFloat.Bottom - borderSize.Height, rectFloat.Width, borderSize.Height);
            // The inner ring starts two pixels in and is two pixels thinner. With a 4x4
            // BorderSize, the outer 2 pixels keep the border color and the next 2 become bar face.
            borderSize.Width -= 2;
            borderSize.Height -= 2;
            rectFloat.Inflate(-2, -2);
            // Each inner strip is shortened by one pixel at both ends, so the inner ring's corner
            // pixels keep the border color.
            graphics.FillRectangle(m_visualData.BrushBarFace, rectFloat.X, rectFloat.Y + 1, borderSize.Width, rectFloat.Height - 2);
            graphics.FillRectangle(m_visualData.BrushBarFace, rectFloat.X + 1, rectFloat.Y, rectFloat.Width - 2, borderSize.Height);
            graphics.FillRectangle(m_visualData.BrushBarFace, rectFloat.Right - borderSize.Width, rectFloat.Y + 1, borderSize.Width, rectFloat.Height - 2);
            graphics.FillRectangle(m_visualData.BrushBarFace, rectFloat.X + 1, rectFloat.Bottom - borderSize.Height, rectFloat.Width - 2, borderSize.Height);
        }

        /// <summary>
        /// This visualization method fills the button's interior.
        /// </summary>
        public override void OnFillButtonInterior(DrawButtonDef vd)
        {
            // A button that is not pressed, highlighted, checked or dropped down returns here. The
            // exception is customize mode outside the designer, which falls through to the next
            // check.
            if (!vd.Pressed && !vd.Highlighted && !vd.Checked)
            {
                if (!vd.CustomizeMode || GlobalSettings.DesignMode)
                {
                    if (!vd.IsDroppedDown)
                    {
                        return;
                    }
                }
            }

            // In customize mode outside the designer only checked or dropped-down buttons are
            // filled, so hovering or pressing there shows nothing.
            if (vd.CustomizeMode && !GlobalSettings.DesignMode && !vd.Checked && !vd.IsDroppedDown)
            {
                return;
            }

            Rectangle rct = vd.RectArea;

            // flag marks a toolbar menu button. flag2 narrows that to one inside a popup menu that
            // isn't a palette popup, so flag2 implies flag.
            bool flag = vd.IsInstanceOfType(ObjectName.ToolbarMenuButtonName, false);
            bool flag2 = flag && GlobalUtils.IsInstanceOfType(vd.ButtonParent, ObjectName.PopupMenuBarName, false) && !GlobalUtils.IsInstanceOfType(vd.ButtonParent, ObjectName.PalettePopupMenuBarName, false);


            // Plain toolbar buttons are filled only when EnableToolbarButtonFill is nonzero, while
            // items in popup menus always go on.
            if (flag2||EnableToolbarButtonFill != 0)
            {
                // Menu-mode items in a popup grow one pixel upward and keep their bottom edge.
                if (flag2 && vd.ButtonMode == ToolBarButtonMode.Menu)
                {
                    --rct.Y;
                    ++rct.Height;
                }
                Brush bkGndBrush;

                // The brush is picked by a chain of checks, each later one overriding the earlier.
                // Pressed outside a popup picks the dark highlight, and dropped down picks the bar
                // background. Checked picks the dark highlight when also hovered, or the checked
                // brush otherwise. A disabled menu button always ends with the light menu brush.
                if (vd.Pressed && !flag2)
                {
                    bkGndBrush = BrushHighlightDn;
                }
                else
                {
                    bkGndBrush = BrushHighlight;
                }

                if (flag && !flag2 && vd.IsDroppedDown)
                {
                    // A dropped-down toolbar menu button outside a popup is stretched by
                    // ExtendMenuButton toward the side where its menu opens.
                    ExtendMenuButton(vd, ref rct);
                    bkGndBrush = BrushBarBkgnd;
                }
                if (vd.IsDroppedDown)
                {
                    bkGndBrush = BrushBarBkgnd;
                }
                if (vd.Checked)
                {
                    if (flag && flag2 && vd.Highlighted)
                    {
                        bkGndBrush = this.BrushHighlightDn;
                    }
                    else
                    {
                        if (vd.Highlighted)
                        {
                            bkGndBrush = BrushHighlightDn;
                        }
                        else
                        {
                            bkGndBrush = BrushHighlightChecked;
                        }
                    }
                }
                if (flag && vd.IsDisabled)
                {
                    bkGndBrush = BrushMenuLight;
                }

                // The fill is inset by one pixel on every side.
                rct.Inflate(-1, -1);

                // In the designer a dotted outline in the bar text color replaces the fill.
                // Toolbar menu buttons outside popups are the exception: they are filled, inset
                // one more pixel, but only when dropped down.
                if (GlobalSettings.DesignMode && !vd.IgnoreDesignMode)
                {
                    using (Pen pen = new Pen(m_visualData.ClrBarText))
                    {
                        pen.DashStyle = DashStyle.Dot;

                        if (flag && !flag2)
                        {
                            if (vd.IsDroppedDown)
                            {
                                rct.Inflate(-1, -1);
                                OnFillHighlightedArea(vd.Graphics, rct, bkGndBrush, vd);
                            }
                        }
                        else
                        {
                            // Items inside popup menus widen the outline by one pixel on each side
                            // and one pixel downward.
                            if (flag2)
                            {
                                rct.Inflate(1, 0);
                                ++rct.Height;
                            }

                            vd.Graphics.DrawRectangle(pen, rct);
                        }
                    }
                }
                else if (vd.Highlighted || vd.Pressed || vd.Checked)
                {
                    // Outside the designer only highlighted, pressed or checked buttons are
                    // filled, so a button that is only dropped down gets no fill here.
                    OnFillHighlightedArea(vd.Graphics, rct, bkGndBrush, vd);
                }
            }
        }

        /// <summary>
        /// This visualization method displays a single part of menu item.
        /// </summary>
        public override void OnHighlightMenuItem(DrawButtonDef vd, ref Color clrText)
        {
            // In the designer the item is drawn through OnFillButtonInterior in a forced
            // highlighted state, which outlines it with dots. The caller's descriptor is also
            // marked highlighted.
            if (GlobalSettings.DesignMode && !vd.IgnoreDesignMode)
            {
                vd.Highlighted = true;

                Rectangle rectButton = vd.RectArea;
                // The copy is one pixel shorter than the item.
                rectButton.Height = rectButton.Height - 1;

                // The new descriptor is given only the graphics, rectangle, button state and
                // checked flag; vd's other flags are not copied onto it.
                DrawButtonDef descriptor = new DrawButtonDef(vd.Graphics, rectButton, this);
                descriptor.ButtonState = vd.ButtonState;
                descriptor.Highlighted = true;
                descriptor.Checked = vd.Checked;
                descriptor.IgnoreDesignMode = false;
                OnFillButtonInterior(descriptor);

                clrText = m_visualData.ClrBarText;
            }
            else
            {
                // Outside the designer the highlight starts one pixel above the item and keeps the
                // same bottom edge.
                Rectangle recMargin = vd.RectArea;

                int num = recMargin.Y - 1;
                recMargin.Y = num;

                int num2 = recMargin.Height + 1;
                recMargin.Height = num2;

                using (DrawManager dm = new DrawManager(vd.Graphics))
                {
                    // Disabled items are filled with the light menu color and others with the
                    // highlight brush. Both then get a frame in ColorMenuItemBorder.
                    OnFillHighlightedArea(
                                             vd.Graphics,
                                             recMargin,
                                             vd.IsDisabled ? this.BrushMenuLight : this.BrushHighlight,
                                             vd);

                    dm.Draw3dRect(recMargin, this.ColorMenuItemBorder, this.ColorMenuItemBorder);

                    if (vd.IsDisabled)
                    {
                        clrText = m_visualData.ClrGrayedText;
                        return;
                    }
                    // Text contrast rule: black when every channel of ColorHighlight is above 128,
                    // white otherwise. For example, (200, 210, 230) gives black, while (49, 106,
                    // 197) gives white because its red is 49.
                    if (this.ColorHighlight.R > 128u && this.ColorHighlight.G > 128u && this.ColorHighlight.B > 128u)
                    {
                        Color color = Color.FromArgb(0, 0, 0);
                        clrText = color;
                        return;
                    }
                    Color color2 = Color.FromArgb(255, 255, 255);
                    clrText = color2;
                }
            }
        }

        /// <summary>
        /// This visualization method displays arrow rectangle in the dropped down menu buttons.
        /// </summary>
        public override void OnDrawMenuItemArrowRect(DrawButtonDef vd)
        {
            Rectangle recArrow = vd.RectArea;

            // Hovered items draw the divider in the menu border color and others in the dark
            // shadow color.
            Color color = vd.Highlighted ? this.ColorMenuBorder : m_visualData.ClrBarDkShadow;

            using (Pen pen = new Pen(color))
            {
                // A vertical divider runs on the arrow area's left edge, inset one pixel at the
                // top and two at the bottom.
                vd.Graphics.DrawLine(pen, recArrow.X, recArrow.Top + 1, recArrow.X, recArrow.Bottom - 2);

                if (vd.Highlighted)
                {
                    // When hovered, the area is inset 2 pixels left and right and 1 at top and
                    // bottom, then filled with the checked highlight brush.
                    recArrow.Inflate(-2, 0);
                    int num = recArrow.Y + 1;
                    recArrow.Y = num;
                    recArrow.Height = recArrow.Height - 2;
                    vd.Graphics.FillRectangle(this.BrushHighlightChecked, recArrow);
                }
            }
        }

        /// <summary>
        /// This visualization method displays a border of a button associated with edit field.
        /// </summary>
        public override void OnDrawEditBorder(DrawEditDef vd)
        {
            // Non-flat edits keep the base border.
            if (!vd.Flat)
            {
                base.OnDrawEditBorder(vd);
                return;
            }

            // Flat edits get a frame only while hovered or in menu mode; otherwise no border is
            // drawn.
            if (vd.Highlighted || vd.ButtonMode == ToolBarButtonMode.Menu)
            {
                using (DrawManager dm = new DrawManager(vd.Graphics))
                {
                    Rectangle rcButton = vd.RectArea;

                    dm.Draw3dRect(rcButton, this.ColorMenuItemBorder, this.ColorMenuItemBorder);
                }
            }
        }

        /// <summary>
        /// This visualization method displays a border of a status bar pane.
        /// </summary>
        public override void OnDrawStatusBarPaneBorder(DrawStatusBarPaneDef vd)
        {
            StatusBarPaneData data = vd.PaneData;

            // Panes without borders are left untouched.
            if (!data.HasBorders)
            {
                return;
            }

            using (DrawManager dm = new DrawManager(vd.Graphics))
            {
                // A pop-out pane gets a highlight frame first, and the flat border is then drawn
                // over the same rectangle.
                if (data.Popout)
                {
                    dm.HighlightRect(
                                        data.Rect,
                                        -1,
                                        Color.Empty,
                                        m_visualData.ClrBtnHilite);
                }

                dm.Draw3dRect(
                                  data.Rect,
                                  this.ColorPaneBorder,
                                  this.ColorPaneBorder);
            }
        }

        /// <summary>
        /// This visualization method displays a border of a combobox button.
        /// </summary>
        public override void OnDrawComboBorder(DrawButtonDef vd)
        {
            Rectangle rcBorder = vd.RectArea;

            using (DrawManager dm = new DrawManager(vd.Graphics))
            {
                // Idle combos outside menu mode draw a frame only in the customize dialog, using
                // the bar face color. Hovered, dropped-down or menu-mode combos get the menu item
                // border.
                if (!vd.Highlighted && !vd.IsDroppedDown && vd.ButtonMode != ToolBarButtonMode.Menu)
                {
                    if (vd.CustomizeDialog)
                    {
                        GlobalVisualData data = m_visualData;

                        dm.Draw3dRect(rcBorder, data.ClrBarFace, data.ClrBarFace);
                    }
                }
                else
                {
                    dm.Draw3dRect(rcBorder, this.ColorMenuItemBorder, this.ColorMenuItemBorder);
                }
            }
        }

        /// <summary>
        /// This visualization method displays outlook gripper.
        /// </summary>
        public override void OnDrawOutlookGripper(VisualizationDefBase vd)
        {
            Rectangle rect = vd.RectArea;

            // The area first loses 6 pixels at the top and bottom, so the gripper starts 6 pixels
            // below the top.
            rect.Inflate(0, -6);

            // X becomes Left + Right - 7. For an area at Left 0 with Width 100 that is 93, giving
            // a 3x10 strip whose last column leaves 4 pixels before the right edge.
            int num = rect.Left - 7;
            rect.X = rect.Right + num;
            rect.Width = 3;
            rect.Height = 10;

            Graphics graphics = vd.Graphics;
            
            using (HatchBrush hb = new HatchBrush(HatchStyle.NarrowHorizontal, this.bg, this.ColorBarBkgnd))
            {
                graphics.FillRectangle(hb, rect);
            }
        }

        /// <summary>
        /// This method is called internally to fill an outlook pane background rectangle.
        /// </summary>
        public override void OnFillOutlookPaneBackground(ControlVisualDef vd)
        {
            // Outlook panes reuse the bar background logic, where the descriptor's type decides
            // the fill.
            OnFillBarBackground(vd);
        }

        /// <summary>
        /// This method is called internally to fill an outlook item interior.
        /// </summary>
        public override void OnFillOutlookItemInterior(DrawButtonDef vd)
        {
            Rectangle rectFill = new Rectangle();

            rectFill = vd.RectArea;

            Brush brush;

            // Only hot or checked items are filled. Checked overrides the state brush: it takes
            // the checked brush when hovered and the pressed color otherwise, even at rest.
            if (vd.ButtonState == ButtonState.Highlighted || vd.ButtonState == ButtonState.Pressed ||
                vd.Checked)
            {
                Brush brushHighlight;
                if (vd.ButtonState == ButtonState.Pressed)
                {
                    brushHighlight = this.BrushHighlightDn;
                }
                else
                {
                    brushHighlight = this.BrushHighlight;
                }

                brush = brushHighlight;
                if (vd.Checked)
                {
                    Brush brushHighlight2;

                    if (vd.ButtonState == ButtonState.Highlighted)
                    {
                        brushHighlight2 = this.BrushHighlightChecked;
                    }
                    else
                    {
                        brushHighlight2 = this.BrushHighlightDn;
                    }

                    brush = brushHighlight2;
                }

                // The fill is inset one pixel on every side.
                rectFill.Inflate(-1, -1);
                OnFillHighlightedArea(vd.Graphics, rectFill, brush, vd);
            }
        }

        /// <summary>
        /// This method fills the calendar colors.
        /// </summary>
        public override void GetCalendarColors(CalendarColorDef colors)
        {
            // Only the selected-day color differs from the base.
            base.GetCalendarColors(colors);

            colors.ColorSelected = this.ColorHighlight;
        }

        /// <summary>
        /// This visualization method fills a tasks pane background.
        /// </summary>
        public override void OnFillTasksPaneBackground(ControlVisualDef vd)
        {
            Rectangle rect = vd.RectArea;

            // The tasks pane background is the system window color.
            vd.Graphics.FillRectangle(m_visualData.BrushWindow, rect);
        }

        /// <summary>
        /// This visualization method fills a tasks group interior.
        /// </summary>
        public override void OnFillTasksGroupInterior(DrawTasksGroupDef vd)
        {
            Rectangle rect = vd.RectArea;

            Graphics graphics = vd.Graphics;

            // A group interior is marked only by a one-pixel line in the bar shadow color across
            // its top; the rest keeps the pane background.
            using (Pen pen = new Pen(m_visualData.ClrBarShadow))
            {
                graphics.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Top);
            }
        }

        /// <summary>
        /// This visualization method displays a tasks group caption.
        /// </summary>
        public override void OnDrawTasksGroupCaption(DrawTasksGroupDef vd)
        {
        }

        /// <summary>
        /// This visualization method displays a tasks group area border.
        /// </summary>
        public override void OnDrawTasksGroupAreaBorder(DrawTasksGroupDef vd)
        {
        }

        /// <summary>
        /// This visualization method displays the task pane scroll buttons.
        /// </summary>
        public override void OnDrawTaskPaneScrollButtons(DrawButtonDef vd)
        {
            Rectangle rect = vd.RectArea;

            Graphics graphics = vd.Graphics;

            Rectangle rectFill = rect;
            // The fill moves up one pixel with its height unchanged. It covers the row above the
            // button and leaves the button's bottom row unpainted.
            rectFill.Y = rectFill.Y - 1;

            graphics.FillRectangle(m_visualData.BrushWindow, rectFill);

            if (vd.Highlighted)
            {
                // Hover paints the highlight over the window fill, while the frame uses the
                // unshifted rectangle.
                graphics.FillRectangle(m_visualData.BrushHilite, rectFill);

                using (DrawManager dm = new DrawManager(vd.Graphics))
                {
                    dm.Draw3dRect(rect, this.ColorMenuItemBorder, this.ColorMenuItemBorder);
                }
            }
        }

        /// <summary>
        /// This method returns the property list group color.
        /// </summary>
        public override Color GetPropListGroupColor(bool useControlBarColors)
        {
            Color color;

            // Control bars use the bar face color and other owners the button face color;
            // PixelAlpha then derives the group background from it with a factor of 94.
            if (useControlBarColors)
            {
                color = m_visualData.ClrBarFace;
            }
            else
            {
                color = m_visualData.ClrBtnFace;
            }

            return DrawManager.PixelAlpha(color, 94);
        }

        /// <summary>
        /// This method returns the property list group text color.
        /// </summary>
        public override Color GetPropListGroupTextColor(bool useControlBarColors)
        {
            Color color;

            // The group text uses the shadow color from the same family as the group background.
            if (useControlBarColors)
            {
                color = m_visualData.ClrBarShadow;
            }
            else
            {
                color = m_visualData.ClrBtnShadow;
            }

            return color;
        }

        /// <summary>
        /// This method initializes the default tab strip colors.
        /// </summary>
        public override void InitDefaultTabStripColors()
        {
            m_tabStripColorsDefault = new TabStripColorDef();

            // The strip background and the inactive tabs share ColorTabBack.
            m_tabStripColorsDefault.BackColors = new TabBackColorDef(this.ColorTabBack);

            // One itemColors object serves three tab states. Each state is taken from it before
            // the next changes are made, so fields that are not reset carry over to the next
            // state.
            TabItemColorDef itemColors = new TabItemColorDef();

            itemColors.BackColors = new TabBackColorDef(this.ColorTabBack);
            itemColors.ForeColor = this.ColorInactiveTabText;
            // Inactive tabs: no inner frame, an outer frame in the bar shadow and text in
            // ColorInactiveTabText.
            itemColors.InnerFrameColors = new TabItemFrameColorDef(Color.Empty);
            itemColors.OuterFrameColors = new TabItemFrameColorDef(m_visualData.ClrBarShadow);

            m_tabStripColorsDefault.InactiveTabColors = new TabItemColorDef(itemColors);

            itemColors.BackColors = new TabBackColorDef(m_visualData.ClrBarFace);
            itemColors.ForeColor = m_visualData.ClrBarText;
            itemColors.InnerFrameColors = new TabItemFrameColorDef(Color.Empty);

            GlobalVisualData visualdata = m_visualData;
            // Selected tab: bar face background, bar text, and an outer frame in the bar highlight
            // and bar text colors.
            itemColors.OuterFrameColors = new TabItemFrameColorDef(visualdata.ClrBarHilite, visualdata.ClrBarText);

            m_tabStripColorsDefault.SelectedTabColors = new TabItemColorDef(itemColors);

            // Highlighted tabs take the values left in itemColors from the selected state; the
            // back color set here is the same bar face color.
            itemColors.BackColors = new TabBackColorDef(m_visualData.ClrBarFace);

            m_tabStripColorsDefault.HighlightedTabColors = new TabItemColorDef(itemColors);
        }

        /// <summary>
        /// This visualization method fills a commands list background and returns the text color.
        /// </summary>
        public override Color OnFillCommandsListBackground(VisualizationDefBase vd, bool selected, int imageWidth, bool ribbonApplication)
        {
            Rectangle rect = vd.RectArea;

            // imageWidth is widened by a margin on each side, so with a margin of 4 a 16-pixel
            // image becomes 24.
            imageWidth = this.GetMenuImageMargin() * 2 + imageWidth;

            Color clrText;

            if (selected)
            {
                // Selected rows: the width becomes Left + Width - 2 and X is set to 1. For Left 0
                // and Width 200, the highlight spans pixels 1 through 198.
                int width = rect.Width - 2;
                rect.Width = rect.Left + width;
                rect.X = 1;

                OnFillHighlightedArea(vd.Graphics, rect, this.BrushHighlight, vd);

                using (DrawManager dm = new DrawManager(vd.Graphics))
                {
                    dm.Draw3dRect(rect, this.ColorMenuItemBorder, this.ColorMenuItemBorder);

                    // The same contrast rule as OnHighlightMenuItem applies: black text on a light
                    // highlight, white text otherwise.
                    if (this.ColorHighlight.R > 128u && this.ColorHighlight.G > 128u && this.ColorHighlight.B > 128u)
                    {
                        clrText = Color.FromArgb(0, 0, 0);
                    }
                    else
                    {
                        clrText = Color.FromArgb(255, 255, 255);
                    }
                }
            }
            else
            {
                // Unselected rows are painted like a popup menu: a light menu fill with the image
                // column in the bar background.
                vd.Graphics.FillRectangle(this.BrushMenuLight, rect);

                rect.Width = imageWidth;

                vd.Graphics.FillRectangle(this.BrushBarBkgnd, rect);

                clrText = m_visualData.ClrBarText;
            }

            return clrText;
        }

        /// <summary>
        /// This visualization method displays the frame of the ribbon recent files list.
        /// </summary>
        public override void OnDrawRibbonRecentFilesFrame(VisualizationDefBase vd)
        {
            Rectangle rectFill = vd.RectArea;

            vd.Graphics.FillRectangle(this.BrushBarBkgnd, rectFill);

            // A 2-pixel column at the left edge gets a 3D line in the button shadow and button
            // highlight colors.
            Rectangle rectSeparator = vd.RectArea;
            rectSeparator.Width = 2;

            using (DrawManager dm = new DrawManager(vd.Graphics))
            {
                GlobalVisualData visualdata = m_visualData;

                dm.Draw3dRect(rectSeparator, visualdata.ClrBtnShadow, visualdata.ClrBtnHilite);
            }
        }

        /// <summary>
        /// This visualization method displays the popup menu resize area.
        /// </summary>
        public override void OnDrawPopupMenuResizeArea(VisualizationDefBase vd, PopupMenuResizeType resizeType)
        {
            // This hatch uses the bar shadow for its lines, while the gripper methods above use
            // bg.
            using (HatchBrush hb = new HatchBrush(HatchStyle.NarrowHorizontal, m_visualData.ClrBarShadow, this.ColorBarBkgnd))
            {
                Rectangle rect = vd.RectArea;

                vd.Graphics.FillRectangle(this.BrushMenuLight, rect);

                // A one-pixel band of the light menu color stays around the bar background fill.
                rect.Inflate(-1, -1);

                OnFillHighlightedArea(vd.Graphics, rect, this.BrushBarBkgnd, vd);

                Rectangle rectGripper;

                // The gripper is a square as tall as the area. Left-side resize types center it
                // horizontally; a 100x8 area gives an offset of (100 - 8) / 2 = 46. The other
                // types align it to the right edge.
                if (resizeType == PopupMenuResizeType.ResizeLB || resizeType == PopupMenuResizeType.ResizeLT)
                {
                    int offset = (rect.Width - rect.Height) / 2;
                    rectGripper = new Rectangle(rect.X + offset, rect.Top, rect.Height, rect.Height);
                }
                else
                {
                    rectGripper = new Rectangle(rect.Right - rect.Height, rect.Top, rect.Height, rect.Height);
                }

                vd.Graphics.FillRectangle(hb, rectGripper);
            }
        }

        /// <summary>
        /// The margin on each side of menu images, used in every image column width in this class.
        /// </summary>
        public override int GetMenuImageMargin()
        {
            return 4;
        }

        public override int GetTextMargin()
        {
            return 4;
        }

        public override bool IsOffsetPressedButton()
        {
            return false;
        }

        public override bool HighlightWholeMenuItem()
        {
            return true;
        }

        /// <summary>
        /// Popup menu separators are 2 pixels wide and other separators 4.
        /// </summary>
        public override int GetSeparatorWidth(bool popupMenu)
        {
            int width;

            if (popupMenu)
            {
                width = 2;
            }
            else
            {
                width = 4;
            }

            return width;
        }

        public override Color GetColorMenuShadowBase()
        {
            return ColorMenuShadowBase;
        }

        public override int GetCustButtonFullSizeOffset()
        {
            return 1;
        }

        /// <summary>
        /// This method returns the text color of a toolbar button.
        /// </summary>
        public override Color GetToolbarButtonTextColor(DrawButtonDef vd)
        {
            // Only a highlighted button that is also pressed or checked, and isn't the quick
            // customize button, gets the highlight text color. All other cases use the base color.
            if (vd.ButtonState == ButtonState.Highlighted)
            {
                if (vd.Pressed || vd.Checked)
                {
                    if (!vd.IsQuickCustomizeButton)
                    {
                        return m_visualData.ClrTextHilite;
                    }
                }
            }

            return base.GetToolbarButtonTextColor(vd);
        }

        /// <summary>
        /// This method fills the tooltip colors.
        /// </summary>
        public override void GetToolTipColors(ToolTipColorsDef colors)
        {
            // Tooltips here have square corners, a bold label, a description capped at 200 pixels
            // wide and no separator.
            colors.BoldLabel = true;
            colors.DrawDescription = true;
            colors.MaxDescriptionWidth = 200;
            colors.RoundedCorners = false;
            // The background is a 90-degree gradient from the white BackColor to GradientColor.
            colors.GradientAngle = 90f;
            colors.DrawSeparator = false;
            colors.DrawImage = true;

            colors.ForeColor = Color.FromArgb(87, 87, 87);
            colors.DescriptionForeColor = Color.FromArgb(87, 87, 87);
            colors.BorderColor = Color.FromArgb(100, 100, 100);
            colors.BackColor = Color.White;
            colors.GradientColor = Color.FromArgb(228, 229, 240);
        }

        #endregion Operation


        #region Attributes

        /// <summary>
        /// The bar background color, used for the image column, toolbars and the menu connection
        /// line. This and the other color and brush pairs below are set by OnUpdateSystemColors.
        /// </summary>
        protected Color ColorBarBkgnd;
        protected Brush BrushBarBkgnd;

        /// <summary>
        /// The body color of popup menus, also used to fill highlights of disabled menu items.
        /// </summary>
        protected Color ColorMenuLight;
        protected Brush BrushMenuLight;

        /// <summary>
        /// The tint for the image column of rarely used menu items.
        /// </summary>
        protected Color ColorMenuRarelyUsed;
        protected Brush BrushMenuRarelyUsed;

        protected Color ColorInactiveTabText;

        /// <summary>
        /// The tab strip back color, which also fills auto-hide panels.
        /// </summary>
        protected Brush BrushTabBack;
        protected Color ColorTabBack;

        /// <summary>
        /// The hover highlight; its channels also decide whether text over it is black or white.
        /// </summary>
        protected Color ColorHighlight;
        protected Brush BrushHighlight;

        /// <summary>
        /// The darker highlight for pressed buttons and for checked items that are hovered.
        /// </summary>
        protected Color ColorHighlightDn;
        protected Brush BrushHighlightDn;

        /// <summary>
        /// The fill for checked buttons at rest and for hovered menu arrow areas.
        /// </summary>
        protected Color ColorHighlightChecked;
        protected Brush BrushHighlightChecked;

        /// <summary>
        /// The line color of the hatched grippers.
        /// </summary>
        protected Color bg;
        /// <summary>
        /// Built from the separator color in OnUpdateSystemColors and released in Dispose.
        /// </summary>
        protected Pen PenSeparator;

        /// <summary>
        /// Frame colors for status bar panes, popup menus, hovered menu items and pressed buttons.
        /// </summary>
        protected Color ColorPaneBorder;
        protected Color ColorMenuBorder;
        protected Color ColorMenuItemBorder;
        protected Color ColorPressedButtonBorder;

        /// <summary>
        /// Fills floating toolbar captions and borders. It is built from the derived shadow color
        /// before ColorFloatToolbarText is switched to the caption text color.
        /// </summary>
        protected SolidBrush BrushFloatToolBarBorder;
        protected Color ColorFloatToolbarText;

        /// <summary>
        /// Set to true by the constructor.
        /// </summary>
        protected bool ConnectMenuToParent;

        #endregion Attributes

        protected override void OnUpdateSystemColors()
        {
            double h = 0;
            double s = 0;
            double l = 0;
            Color clrHilite;
            Color clrSeparator;
            // Above 8 bits per pixel the palette is blended from system colors; at 8 bits or less
            // the system colors are used directly.
            if (GlobalSettings.BitsPerPixel > 8)
            {

                GlobalVisualData visualdata = m_visualData;

                Color clrMenu = visualdata.ClrBarWindow;
                Color clrFace = visualdata.ClrBarFace;

                // ColorMenuLight mixes 219/255 of the menu window color with 36/255 of the bar
                // face, truncated. Window 255 and face 212 give (255*219 + 212*36) / 255 = 63477 /
                // 255 = 248.
                double x = ((double)clrMenu.R * 219.0 + (double)clrFace.R * 36.0);
                double x2 = ((double)clrMenu.G * 219.0 + (double)clrFace.G * 36.0);
                double x3 = ((double)clrMenu.B * 219.0 + (double)clrFace.B * 36.0);
                int red = (int)(x / 255.0);
                int green = (int)(x2 / 255.0);
                int blue = (int)(x3 / 255.0);

                Color menuLight = Color.FromArgb(red, green, blue);
                this.ColorMenuLight = menuLight;

                // h, s and l are reused: here they hold the bar face in HSL, and later the system
                // highlight color.
                DrawManager.RGBtoHSL(clrFace, ref h, ref s, ref l);
                double num;
                double num2;
                double num3;

                // The tab back keeps the face hue and moves lightness halfway toward 1, so 0.8
                // becomes 0.9. A near-gray face keeps zero saturation if it is exactly gray, or
                // gains 0.1 otherwise. A colored face has its saturation doubled, capped at 1.
                if (s < 0.1)
                {
                    num2 = System.Math.Min(1.0, (1.0 - l) * 0.5 + l);

                    if (s == 0.0)
                    {
                        num = 0.0;
                    }
                    else
                    {
                        num = System.Math.Min(1.0, s + 0.1);
                    }

                    num3 = num;
                }
                else
                {
                    num2 = System.Math.Min(1.0, l * 0.5 + 0.5);
                    num3 = System.Math.Min(1.0, s * 2.0);
                }
                Color clrTabBack = DrawManager.HLStoRGB_ONE(h, num2, num3);
                this.ColorTabBack = clrTabBack;

                // ColorBarBkgnd is mostly bar face: 40/255 window plus 215/255 face. Window 255
                // and face 212 give (10200 + 45580) / 255 = 218.
                x = ((double)(int)m_visualData.ClrBarWindow.R * 40.0 + (double)clrFace.R * 215.0);
                x2 = ((double)(int)m_visualData.ClrBarWindow.G * 40.0 + (double)clrFace.G * 215.0);
                x3 = ((double)(int)m_visualData.ClrBarWindow.B * 40.0 + (double)clrFace.B * 215.0);
                red = (int)(x / 255.0);
                green = (int)(x2 / 255.0);
                blue = (int)(x3 / 255.0);

                Color clrbkgnd = Color.FromArgb(red, green, blue);
                this.ColorBarBkgnd = clrbkgnd;

                Color clrshadow = DrawManager.PixelAlpha(this.ColorBarBkgnd, 94);
                this.ColorMenuRarelyUsed = clrshadow;

                Color inactiveTab = DrawManager.PixelAlpha(clrFace, 55);
                this.ColorInactiveTabText = inactiveTab;

                // From here on, l is the lightness of the system highlight color.
                clrHilite = m_visualData.ClrHilite;
                DrawManager.RGBtoHSL(clrHilite, ref h, ref s, ref l);

                // The base highlight blends 77/255 of the system highlight with 178/255 of
                // ColorMenuLight. Reds of 49 and 248 give (3773 + 44144) / 255 = 187.
                x = (double)clrHilite.R * 77.0 + (double)this.ColorMenuLight.R * 178.0;
                x2 = (double)clrHilite.G * 77.0 + (double)this.ColorMenuLight.G * 178.0;
                x3 = (double)clrHilite.B * 77.0 + (double)this.ColorMenuLight.B * 178.0;
                red = (int)(x / 255.0);
                green = (int)(x2 / 255.0);
                blue = (int)(x3 / 255.0);
                Color highlight = Color.FromArgb(red, green, blue);

                // A very light system highlight, with lightness above 0.8, takes different
                // PixelAlpha factors and a derived item border. Otherwise the item border is the
                // system highlight itself.
                if (l > 0.8)
                {
                    Color hg = DrawManager.PixelAlpha(highlight, 91);
                    this.ColorHighlight = hg;

                    Color hgdn = DrawManager.PixelAlpha(highlight, 98);
                    this.ColorHighlightDn = hgdn;

                    Color hgchk = DrawManager.PixelAlpha(m_visualData.ClrHilite, 84);
                    this.ColorMenuItemBorder = hgchk;
                }
                else
                {
                    Color hgbor = DrawManager.PixelAlpha(highlight, 102);
                    this.ColorHighlight = hgbor;

                    Color hgcor = DrawManager.PixelAlpha(this.ColorHighlight, 87);
                    this.ColorHighlightDn = hgcor;
                    this.ColorMenuItemBorder = m_visualData.ClrHilite;
                }

                // The checked color is one part highlight to five parts ColorMenuLight. Reds of 49
                // and 248 give (49 + 1240) / 6 = 214.
                x = (double)clrHilite.R + (double)this.ColorMenuLight.R * 5.0;
                x2 = (double)clrHilite.G + (double)this.ColorMenuLight.G * 5.0;
                x3 = (double)clrHilite.B + (double)this.ColorMenuLight.B * 5.0;
                red = (int)(x / 6.0);
                green = (int)(x2 / 6.0);
                blue = (int)(x3 / 6.0);

                Color hgchk2 = DrawManager.PixelAlpha(Color.FromArgb(red, green, blue), 100);
                this.ColorHighlightChecked = hgchk2;

                clrSeparator = DrawManager.PixelAlpha(m_visualData.ClrBarFace, 0.86, 0.86, 0.86);
                this.ColorPaneBorder = m_visualData.ClrBarShadow;

                this.ColorMenuBorder = DrawManager.PixelAlpha(clrFace, 55);
                this.ColorFloatToolbarText = DrawManager.PixelAlpha(m_visualData.ClrBarShadow, 0.85, 0.85, 0.85);

                this.bg = DrawManager.PixelAlpha(this.m_visualData.ClrBarShadow, 110);
            }
            else
            {
                // Low color depth: each color maps straight to a system color.
                this.ColorMenuLight = m_visualData.ClrWindow;
                this.ColorBarBkgnd = m_visualData.ClrBtnFace;
                this.ColorMenuRarelyUsed = m_visualData.ClrBarLight;
                this.ColorHighlight = m_visualData.ClrBtnFace;
                this.ColorHighlightDn = m_visualData.ClrBtnFace;
                this.ColorHighlightChecked = m_visualData.ClrWindow;
                this.ColorTabBack = m_visualData.ClrBtnFace;
                this.ColorInactiveTabText = m_visualData.ClrBtnDkShadow;
                GlobalVisualData visualdata = m_visualData;
                clrSeparator = visualdata.ClrBtnShadow;
                this.bg = visualdata.ClrBtnShadow;
                this.ColorPaneBorder = m_visualData.ClrBtnShadow;
                this.ColorMenuBorder = m_visualData.ClrBtnDkShadow;
                this.ColorMenuItemBorder = m_visualData.ClrHilite;
                this.ColorFloatToolbarText = m_visualData.ClrBtnShadow;
            }

            // The brushes and the pen are built from whichever colors the branch above chose, and
            // Dispose releases them.
            this.BrushBarBkgnd = new SolidBrush(this.ColorBarBkgnd);
            this.BrushMenuLight = new SolidBrush(this.ColorMenuLight);
            this.BrushMenuRarelyUsed = new SolidBrush(this.ColorMenuRarelyUsed);

            this.BrushHighlight = new SolidBrush(this.ColorHighlight);
            this.BrushHighlightDn = new SolidBrush(this.ColorHighlightDn);
            this.BrushHighlightChecked = new SolidBrush(this.ColorHighlightChecked);

            this.BrushTabBack = new SolidBrush(this.ColorTabBack);

            this.PenSeparator = new Pen(clrSeparator);

            // ColorMenuItemBorder ends as the system highlight color whichever branch ran above.
            this.ColorMenuItemBorder = m_visualData.ClrHilite;
            this.ColorPressedButtonBorder = Color.Empty;
            // The float border brush takes the derived color before the field is switched to the
            // caption text color. Floating toolbar borders and caption text therefore end up with
            // different colors.
            this.BrushFloatToolBarBorder = new SolidBrush(this.ColorFloatToolbarText);
            this.ColorFloatToolbarText = m_visualData.ClrCaptionText;
        }

        protected virtual int GetPopupMenuImageAreaWidth(ControlVisualDef vd)
        {
            int result;

            // The width is the menu image width plus a margin on each side.
            int imageMargin = this.GetMenuImageMargin() * 2;

            GlobalVisualData visualdata = m_visualData;
            CommandObjectParams descriptor = new CommandObjectParams(vd.SmartMode, false, visualdata.GetTextHeight());

            Size sizeImage = GlobalVisualSettings.GetMenuImageSize(descriptor);

            result = sizeImage.Width + imageMargin;

            // Bars hosted in dialogs get the plain width before any other check runs.
            if (vd.IsDialogControl)
            {
                return result;
            }
            // Palette popups have no image column.
            if (vd.IsInstanceOfType(ObjectName.PalettePopupMenuBarName, false))
            {
                return 0;
            }
            // Popups in quick customize mode, unless in regular toolbar mode, get a double-width
            // column; a 16-pixel image gives 24, doubled to 48.
            if (vd.IsInstanceOfType(ObjectName.PopupMenuBarName, true) && vd.IsQuickCustomizeMode && !vd.IsRegularToolbarMode)
            {
                result <<= 1;
            }

            return result;
        }

        /// <summary>
        /// The highlight fills for menu items, buttons, outlook items and the resize area pass
        /// through this virtual hook, so a derived style can change their shape. Here it is a plain
        /// rectangle fill.
        /// </summary>
        protected virtual void OnFillHighlightedArea(Graphics graphics, Rectangle rect, Brush brush, VisualizationDefBase vd)
        {
            graphics.FillRectangle(brush, rect);
        }

        /// <summary>
        /// The color of the line that joins a popup menu to its parent button, matching the bar
        /// background of the image column.
        /// </summary>
        protected virtual Color GetMenuConnectionColor()
        {
            return this.ColorBarBkgnd;
        }

        protected void ExtendMenuButton(DrawButtonDef vd, ref Rectangle rect)
        {
            int num;

            // The button grows 4 pixels when it connects to its popup menu and 1 pixel otherwise.
            if (vd.ConnectToPopupMenu)
            {
                num = 4;
            }
            else
            {
                num = 1;
            }

            if (vd.IsDroppedDown)
            {
                // Growth goes toward the side named by MenuToButtonAlignment. Top moves the top
                // edge up, so Y 10 and Height 20 become Y 6 and Height 24 with a growth of 4.
                // Bottom and Right only add to the size, and other DockStyle values leave the
                // rectangle unchanged.
                switch (vd.MenuToButtonAlignment)
                {
                    case System.Windows.Forms.DockStyle.Top:
                        rect.Y = rect.Y - num;
                        rect.Height = rect.Height + num;
                        break;
                    case System.Windows.Forms.DockStyle.Bottom:
                        rect.Height = rect.Height + num;
                        break;
                    case System.Windows.Forms.DockStyle.Left:
                        rect.X = rect.X - num;
                        rect.Width = rect.Width + num;
                        break;
                    case System.Windows.Forms.DockStyle.Right:
                        rect.Width = rect.Width + num;
                        break;
                }
            }
        }
    }
}
