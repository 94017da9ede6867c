/*
 * Supplies a visual manager that recolors and redraws docking, caption, tab strip, task pane,
 * toolbox and tooltip elements on top of VisualManager2003. OnUpdateSystemColors is the hub. It
 * lets the base class compute its palette, then adjusts many inherited colors for the current
 * Windows XP color theme and the screen color depth, and builds the brushes and pens the drawing
 * overrides use. The tab strip initializers and drawing methods read these fields later, so their
 * output follows whatever palette the latest color update left. Several draw overrides handle one
 * narrow case themselves and defer to the base implementation for everything else.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Security.Permissions;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;
using FenvaVo.Shared;

namespace FenvaVo.Visualization
{
    #region VisualManagerVS2005

    /// <summary>
    /// Inherits the VisualManager2003 palette and drawing, and overrides the color setup plus a set
    /// of paint hooks to change their look.
    /// </summary>
    public class VisualManagerVS2005 : VisualManager2003
    {
        /// <summary>
        /// Outer frame color of the selected tab in the VS2005 tab strip; set by
        /// OnUpdateSystemColors from the visual style renderer when one is available, and read by
        /// InitVS2005TabStripColors.
        /// </summary>
        protected Color ColorActiveTabBorder;
        /// <summary>
        /// Fill used by OnFillHighlightedArea for a dropped-down toolbar menu button;
        /// OnUpdateSystemColors disposes and recreates it on every color update, so this class owns
        /// it.
        /// </summary>
        protected SolidBrush BrushMenuButtonDroppedDown;
        /// <summary>
        /// Fill used by OnFillHighlightedArea for a checked popup menu item; like the dropped-down
        /// brush, it is disposed and rebuilt on every color update.
        /// </summary>
        protected SolidBrush BrushMenuItemCheckedHighlight;
        /// <summary>
        /// Applies global settings when the manager is created; a failure runs base cleanup before
        /// the exception leaves the constructor.
        /// </summary>
        public VisualManagerVS2005()
        {
            bool bSuccessful;
            bSuccessful = false;

            // There is no catch, so the exception still propagates; bSuccessful only tells the
            // finally block whether cleanup is needed.
            try
            {
                GlobalSettings.UseLowColorImages = false;
                OverlapAHButtons = false;

                bSuccessful = true;
            }
            finally
            {
                if (!bSuccessful)
                {
                    base.Dispose(true);
                    // This call ensures that disposeable member variables are disposed properly.
                }
            };
        }

        private void SAFE()
        {
        }

        /// <summary>
        /// Rebuilds every color this class derives. The order matters: the base palette must exist
        /// before it is adjusted, and the theme-specific changes must come before the task pane and
        /// separator values that read them.
        /// </summary>
        protected override void OnUpdateSystemColors()
        {
            // The theme manager is created on first use because every later step in this method,
            // and the draw overrides, query it.
            if (m_pThemeMananger == null)
            {
                m_pThemeMananger = new WinXPThemeManager();
            }

            WinXpColorTheme theme;
            bool bOldDefaultWinXPMode;
            // DefaultWinXPColors is switched off only while the base class computes its colors for
            // non-metallic themes, and is restored near the end of this method so callers see its
            // original value.
            bOldDefaultWinXPMode = VisualManager2003.DefaultWinXPColors;
            theme = m_pThemeMananger.GetStandardWinXPTheme(false);
            // Cleared before the base runs; it gets a real value only in the deep-color branch
            // below, so at 8 bits per pixel or less it stays empty.
            ColorPressedButtonBorder = Color.Empty;
            if (theme != WinXpColorTheme.metallic)
            {
                DefaultWinXPColors = false;
            }

            base.OnUpdateSystemColors();

            Color clrBarBkgnd;
            Color clrHighlightDn;
            // These snapshots of the base colors become the two menu brushes further down unless
            // the deep-color branch replaces them.
            clrBarBkgnd = ColorBarBkgnd;
            clrHighlightDn = ColorHighlightDn;

            // With visual styles, the selected tab border borrows the hot combo box drop-down
            // button border color; otherwise it falls back to the menu item border.
            if (VisualManager.CanUseVisualStyle())
            {
                VisualStyleRenderer renderer;
                Color clrBorder;

                renderer = new VisualStyleRenderer(VisualStyleElement.ComboBox.DropDownButton.Hot);
                clrBorder = renderer.GetColor(ColorProperty.BorderColor);

                ColorActiveTabBorder = clrBorder;
            }
            else
            {
                ColorActiveTabBorder = ColorMenuItemBorder;
            }

            // All palette adjustments in this block are skipped at 8 bits per pixel or less, where
            // the base colors are used as computed.
            if (GlobalSettings.BitsPerPixel > 8)
            {
                Color clrInactiveTabText;
                Color clrGradientDark;
                Color clrToolBarBottomLine;
                Color clrColor;
                Color clrToolBarGradientLight;
                Color clrPressedButtonBorder;

                // Derived from the dark gradient before the luna and homeStead branches below
                // change it further, so moving this line changes their input.
                ColorCustomizeButtonGradientLight = DrawManager.SmartMixColors(
                    ColorCustomizeButtonGradientDark, m_visualData.ClrBarFace, 1.5, 1, 1);

                // Luna and homeStead share a retuned toolbar gradient. Its light end mixes the
                // base theme color with a theme system color.
                if (theme == WinXpColorTheme.luna ||
                    theme == WinXpColorTheme.homeStead)
                {
                    Color clrBar;

                    clrGradientDark = DrawManager.PixelAlpha(ColorToolBarGradientDark, 83);
                    ColorToolBarGradientDark = clrGradientDark;

                    clrBar = m_pThemeMananger.WinXPGetThemeSysColor(WinXPTheme.Default, 5);

                    clrToolBarGradientLight = DrawManager.SmartMixColors(
                        GetBaseThemeColor(), clrBar, 1, 3, 2);

                    ColorToolBarGradientLight = clrToolBarGradientLight;
                }

                if (theme == WinXpColorTheme.luna)
                {
                    ColorCustomizeButtonGradientDark =
                        DrawManager.PixelAlpha(ColorCustomizeButtonGradientDark, 90);
                    ColorCustomizeButtonGradientLight =
                        DrawManager.PixelAlpha(ColorCustomizeButtonGradientLight, 115);
                    clrToolBarBottomLine =
                        DrawManager.PixelAlpha(ColorToolBarBottomLine, 85);
                    ColorToolBarBottomLine = clrToolBarBottomLine;

                }
                else if (theme == WinXpColorTheme.homeStead)
                {
                    Color color;
                    color = DrawManager.PixelAlpha(ColorToolBarBottomLine, 110);
                    ColorToolBarBottomLine = color;
                    ColorCustomizeButtonGradientDark = ColorToolBarBottomLine;
                    color = DrawManager.PixelAlpha(ColorCustomizeButtonGradientLight, 120);
                    ColorCustomizeButtonGradientLight = color;

                    ColorHighlightDn = m_visualData.ClrHilite;
                    color = DrawManager.PixelAlpha(ColorHighlightDn, 124);
                    ColorHighlight = color;
                    color = DrawManager.PixelAlpha(m_pThemeMananger.WinXPGetThemeSysColor(
                        WinXPTheme.Default, 27), 98);
                    ColorHighlightChecked = color;

                    BrushHighlight?.Dispose();
                    BrushHighlightDn?.Dispose();
                    BrushHighlightChecked?.Dispose();

                    BrushHighlight = new SolidBrush(ColorHighlight);
                    BrushHighlightDn = new SolidBrush(ColorHighlightDn);
                    BrushHighlightChecked = new SolidBrush(ColorHighlightChecked);
                }
                else if (theme != WinXpColorTheme.metallic)
                {
                    // Another color theme
                    ColorToolBarBottomLine = ColorToolBarGradientDark;
                }

                // Replaces the snapshots taken after the base call; they are used only for the two
                // menu brushes created after this block.
                clrBarBkgnd = DrawManager.PixelAlpha(ColorBarBkgnd, 107);
                clrColor = m_pThemeMananger.WinXPGetThemeSysColor(WinXPTheme.Default, 13);
                clrHighlightDn = clrColor;

                if (theme == WinXpColorTheme.luna ||
                    theme == WinXpColorTheme.homeStead)
                {
                    Color clrColorGradientLight;
                    Color clrColorGradientDark;

                    clrColorGradientLight = DrawManager.PixelAlpha(ColorToolBarGradientLight, 95);
                    ColorBarGradientLight = clrColorGradientLight;

                    clrColorGradientDark = DrawManager.PixelAlpha(ColorBarGradientDark, 97);
                    ColorBarGradientDark = clrColorGradientDark;
                }

                // Reads the toolbar gradient after the theme branches above may have changed it,
                // so it must stay below them.
                clrInactiveTabText = DrawManager.SmartMixColors(
                    ColorToolBarGradientDark, ColorToolBarGradientLight, 0.92, 1, 2);
                ColorToolbarDisabled = clrInactiveTabText;

                clrPressedButtonBorder = DrawManager.SmartMixColors(
                    ColorMenuItemBorder, m_visualData.ClrBarDkShadow, 0.8, 1, 2);
                ColorPressedButtonBorder = clrPressedButtonBorder;
            }

            // Old brushes are disposed before replacement because this method runs again on every
            // color update.
            BrushMenuButtonDroppedDown?.Dispose();
            BrushMenuButtonDroppedDown = new SolidBrush(clrBarBkgnd);

            BrushMenuItemCheckedHighlight?.Dispose();
            BrushMenuItemCheckedHighlight = new SolidBrush(clrHighlightDn);

            DefaultWinXPColors = bOldDefaultWinXPMode;

            // InitDefaultTabStripColors uses this as the inactive tab text color, so tab strips
            // built afterwards pick up the value set here.
            ColorInactiveTabText = m_visualData.ClrBtnDkShadow;


            // The separator pen is replaced only in deep-color mode; otherwise the pen the base
            // class set up is kept.
            if (GlobalSettings.BitsPerPixel > 8)
            {
                PenSeparator?.Dispose();
                Color clrSeparator;
                clrSeparator = DrawManager.PixelAlpha(m_visualData.ClrBarFace, 84);
                PenSeparator = new Pen(clrSeparator);
            }

            // The task pane reuses the toolbar and bar gradients, so it follows any theme
            // adjustment made above.
            ColorTaskPaneGradientDark = ColorBarGradientDark;
            ColorTaskPaneGradientLight = ColorToolBarGradientLight;
            ColorTaskPaneGroupCaptionDark = ColorBarGradientDark;
            ColorTaskPaneGroupCaptionLight = ColorToolBarGradientLight;

            Color clrDark;
            clrDark = DrawManager.PixelAlpha(m_visualData.ClrBarShadow, 75);

            double dblLightK;
            // This reads the m_WinXPTheme field rather than the local theme. For luna the factor
            // 1.61 goes into the mix below; every other theme passes 1.0.
            if (m_WinXPTheme == WinXpColorTheme.luna)
                dblLightK = 1.61;
            else
                dblLightK = 1.0;

            Color clrColorTaskPaneGroupCaptionSpecDark;
            clrColorTaskPaneGroupCaptionSpecDark = DrawManager.SmartMixColors(
                ColorCustomizeButtonGradientDark, clrDark, dblLightK, 3, 1);
            ColorTaskPaneGroupCaptionSpecDark = clrColorTaskPaneGroupCaptionSpecDark;

            ColorTaskPaneGroupCaptionSpecLight = ColorCustomizeButtonGradientLight;
            ColorTaskPaneGroupAreaLight = ColorToolBarGradientLight;
            ColorTaskPaneGroupAreaDark = ColorToolBarGradientLight;
            ColorTaskPaneGroupAreaSpecLight = ColorToolBarGradientLight;
            ColorTaskPaneGroupAreaSpecDark = ColorToolBarGradientLight;
            ColorTaskPaneGroupBorder = ColorToolBarGradientLight;
        }

        /// <summary>
        /// Paints the auto-hide button with the dock bar background of its parent container, so the
        /// button blends with the bar around it. vd.UIObject must be a Control with a parent, or
        /// the dereferences below throw.
        /// </summary>
        public override void OnFillAutoHideButtonBackground(AutoHideButtonVisualDef vd)
        {
            Control control = vd.UIObject as Control;
            Control container;
            Rectangle containerArea;
            VisualizationDefBase vdBkgnd;
            container = control.Parent;
            containerArea = container.ClientRectangle;

            // The background is laid out over the container's whole client area, so gradients line
            // up with the rest of the bar, and is then clipped to the button.
            vdBkgnd = new VisualizationDefBase(vd.Graphics, containerArea, container);

            Rectangle buttonArea;
            buttonArea = vd.RectArea;
            vd.Graphics.Clip = new Region(buttonArea);
            base.OnFillDockBarBackground(vdBkgnd);
            // ResetClip leaves the Graphics unclipped; it does not bring back a clip that was set
            // before this call.
            vd.Graphics.ResetClip();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Draws a border of GlobalVisualSettings.AutoHideBorderWidth around the button, with
        /// 2-pixel cut corners. One side is left open depending on the dock edge: top for Left,
        /// bottom for Top, left for Right, right for Bottom. Returns the area inside the border.
        /// </summary>
        public override Rectangle OnDrawAutoHideButtonBorder(AutoHideButtonVisualDef vd)
        {
            Rectangle rectAround;
            Graphics graphics;
            int nBorderWidth;
            nBorderWidth = GlobalVisualSettings.AutoHideBorderWidth;
            rectAround = vd.RectArea;
            graphics = vd.Graphics;
            Pen pen;
            Rectangle retVal;
            pen = new Pen(m_visualData.ClrBarShadow, nBorderWidth);
            {
                switch (vd.DockSide)
                {
                    case DockEdge.Left:
                        {
                            graphics.DrawLine(pen, rectAround.Left, rectAround.Top,
                                rectAround.Left, rectAround.Bottom - 3);
                            graphics.DrawLine(pen, rectAround.Left, rectAround.Bottom - 3,
                                rectAround.Left + 2, rectAround.Bottom - 1);
                            graphics.DrawLine(pen, rectAround.Left + 2, rectAround.Bottom - 1,
                                rectAround.Right - 3, rectAround.Bottom - 1);
                            graphics.DrawLine(pen, rectAround.Right - 3, rectAround.Bottom - 1,
                                rectAround.Right - 1, rectAround.Bottom - 3);
                            graphics.DrawLine(pen, rectAround.Right - 1, rectAround.Bottom - 3,
                                rectAround.Right - 1, rectAround.Top);
                        }
                        break;
                    case DockEdge.Top:
                        {
                            graphics.DrawLine(pen, rectAround.Left, rectAround.Bottom,
                                rectAround.Left, rectAround.Top + 2);
                            graphics.DrawLine(pen, rectAround.Left, rectAround.Top + 2,
                                rectAround.Left + 2, rectAround.Top);
                            graphics.DrawLine(pen, rectAround.Left + 2, rectAround.Top,
                                rectAround.Right - 3, rectAround.Top);
                            graphics.DrawLine(pen, rectAround.Right - 3, rectAround.Top,
                                rectAround.Right - 1, rectAround.Top + 2);
                            graphics.DrawLine(pen, rectAround.Right - 1, rectAround.Top + 2,
                                rectAround.Right - 1, rectAround.Bottom);
                        }
                        break;

                    case DockEdge.Right:
                        {
                            graphics.DrawLine(pen, rectAround.Left, rectAround.Top,
                                rectAround.Right - 3, rectAround.Top);
                            graphics.DrawLine(pen, rectAround.Right - 3, rectAround.Top,
                                rectAround.Right - 1, rectAround.Top + 2);
                            graphics.DrawLine(pen, rectAround.Right - 1, rectAround.Top + 2,
                                rectAround.Right - 1, rectAround.Bottom - 3);
                            graphics.DrawLine(pen, rectAround.Right - 1, rectAround.Bottom - 3,
                                rectAround.Right - 3, rectAround.Bottom - 1);
                            graphics.DrawLine(pen, rectAround.Right - 3, rectAround.Bottom - 1,
                                rectAround.Left, rectAround.Bottom - 1);
                        }
                        break;
                    case DockEdge.Bottom:
                        {
                            graphics.DrawLine(pen, rectAround.Right - 1, rectAround.Top,
                                rectAround.Left + 2, rectAround.Top);
                            graphics.DrawLine(pen, rectAround.Left + 2, rectAround.Top,
                                rectAround.Left, rectAround.Top + 2);
                            graphics.DrawLine(pen, rectAround.Left, rectAround.Top + 2,
                                rectAround.Left, rectAround.Bottom - 3);
                            graphics.DrawLine(pen, rectAround.Left, rectAround.Bottom - 3,
                                rectAround.Left + 2, rectAround.Bottom - 1);
                            graphics.DrawLine(pen, rectAround.Left + 2, rectAround.Bottom - 1,
                                rectAround.Right - 1, rectAround.Bottom - 1);
                        }
                        break;
                }
                int negativeBorder;
                negativeBorder = -nBorderWidth;
                // Shrinks the rectangle by the border width on each side. For example, a 40×20
                // area at (0,0) with width 1 becomes 38×18 at (1,1), which callers get as the
                // inner area.
                rectAround.Inflate(negativeBorder, negativeBorder);
                GC.KeepAlive(this);
                retVal = rectAround;
            };
            pen.Dispose();
            return retVal;
        }

        /// <summary>
        /// Supplies the bar shadow color as the default outer border when the caller left it empty;
        /// an explicit color passes through to the base unchanged.
        /// </summary>
        public override void OnDrawObjectBorder(DrawObjectBorderDef vd)
        {
            if (vd.BorderColorOuter == Color.Empty)
            {
                vd.BorderColorOuter = m_visualData.ClrBarShadow;
            }

            base.OnDrawObjectBorder(vd);
        }

        /// <summary>
        /// Fills in default outer and inner MDI border colors only where the caller gave none, then
        /// lets the base draw.
        /// </summary>
        public override Rectangle OnDrawMdiClientAreaBorder(DrawObjectBorderDef vd, MdiClientBorderStyle style)
        {
            if (vd.BorderColorOuter == Color.Empty)
            {
                vd.BorderColorOuter = m_visualData.ClrBarShadow;
            }
            if (vd.BorderColorInner == Color.Empty)
            {
                vd.BorderColorInner = m_visualData.ClrBarFace;
            }
            return base.OnDrawMdiClientAreaBorder(vd, style);
        }

        /// <summary>
        /// Paints a docking bar caption and returns the text color to draw on it. Low color depth
        /// uses the base look.
        /// </summary>
        public override Color OnDrawControlBarCaption(DrawControlBarCaptionDef vd)
        {
            if (GlobalSettings.BitsPerPixel <= 8)
            {
                return base.OnDrawControlBarCaption(vd);
            }

            Rectangle rectCaption;
            WinXpColorTheme theme;
            theme = m_pThemeMananger.GetStandardWinXPTheme(true);

            rectCaption = vd.RectArea;
            // VS2005 use 1px higher captions
            rectCaption.Height += 1;
            Color clrBack;
            clrBack = new Color();

            DrawManager dm;
            using (dm = new DrawManager(vd.Graphics))
            {
                if (!vd.Active)
                {
                    // The inactive text color is chosen from the painted background. If any of R,
                    // G or B is above 192, the text is black; otherwise it is white. For example,
                    // (200,100,50) gives black and (150,150,150) gives white.
                    clrBack = DrawManager.PixelAlpha(ColorBarGradientDark, 87);

                    SolidBrush brush;
                    brush = new SolidBrush(clrBack);
                    vd.Graphics.FillRectangle(brush, rectCaption);
                    brush.Dispose();

                    if (clrBack.R > 192)
                    {
                        Color retVal;
                        retVal = Color.Black;
                        return retVal;
                    }
                    if (clrBack.G > 192)
                    {
                        Color retVal;
                        retVal = Color.Black;
                        return retVal;
                    }
                    if (clrBack.B > 192)
                    {
                        Color retVal;
                        retVal = Color.Black;
                        return retVal;
                    }

                    {
                        Color retVal;
                        retVal = Color.White;
                        return retVal;
                    };
                }

                // Active caption
                if (theme != WinXpColorTheme.luna &&
                    theme != WinXpColorTheme.homeStead &&
                    theme != WinXpColorTheme.metallic)
                {
                    vd.Graphics.FillRectangle(m_visualData.BrushActiveCaption, rectCaption);
                    GC.KeepAlive(this);
                    Color retVal;
                    retVal = m_visualData.ClrCaptionText;
                    return retVal;
                }

                {
                    Color clrBackAccent;
                    clrBackAccent = DrawManager.PixelAlpha(m_visualData.ClrHilite, 130);
                    dm.FillGradient(rectCaption, m_visualData.ClrHilite, clrBackAccent, true);
                    GC.KeepAlive(this);
                    Color retVal;
                    retVal = m_visualData.ClrTextHilite;
                    return retVal;
                };
            }
        }

        /// <summary>
        /// An active parent gets the base caption button. For an inactive parent, the button is
        /// drawn here with a flat face and a dark border when pressed, dropped down or hot.
        /// </summary>
        public override void OnDrawCaptionButton(DrawButtonDef vd)
        {
            if (vd.ParentActive)
            {
                base.OnDrawCaptionButton(vd);
                return;
            }

            // Draw inactive caption button
            if (vd.Pressed || vd.IsDroppedDown || vd.Highlighted)
            {
                if (!vd.IsDisabled)
                {
                    Rectangle rect;
                    rect = vd.RectArea;
                    // The face is filled before the image is drawn, so the glyph stays on top; the
                    // border follows the image for the same reason.
                    vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rect);
                }
            }
            OnDrawInternalImageButton(vd);

            if (vd.Pressed || vd.IsDroppedDown || vd.Highlighted)
            {
                if (!vd.IsDisabled)
                {
                    DrawManager dm;
                    Rectangle rectImage;
                    GlobalVisualData vdata;
                    using (dm = new DrawManager(vd.Graphics))
                    {
                        rectImage = vd.RectArea;
                        vdata = m_visualData;
                        dm.Draw3dRect(rectImage, vdata.ClrBarDkShadow, vdata.ClrBarDkShadow);
                    }
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Chooses the glyph color for a caption button. Disabled gives gray; otherwise pressed
        /// gives white and anything else gives black. The IgnoreLargeIconsMode value is passed as
        /// the large-icon flag.
        /// </summary>
        public override void OnDrawInternalImageButtonIcon(DrawButtonDef vd, Boolean parentActive, Point ptImage)
        {
            bool useLargeIcons;
            IMAGE_STATE imageState;
            useLargeIcons = vd.IgnoreLargeIconsMode;

            if (vd.IsDisabled)
            {
                imageState = IMAGE_STATE.ImageGray;
            }
            else
            {
                imageState = IMAGE_STATE.ImageBlack;
                if (vd.Pressed)
                {
                    imageState = IMAGE_STATE.ImageWhite;
                }
            }

            InternalImages.Draw(vd.Graphics, vd.ImageID, ptImage,
                imageState, useLargeIcons);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Toolbar separators, but not those inside popup menu bars, are shortened to the image
        /// height (or width when vertical) before the base draws them.
        /// </summary>
        public override void OnDrawSeparator(ControlVisualDef vd)
        {
            if (!vd.IsInstanceOfType(ObjectName.PopupMenuBarName, false))
            {
                if (vd.IsInstanceOfType(ObjectName.ToolBarName, false))
                {
                    int diff;
                    Rectangle rectTnSpec;
                    rectTnSpec = vd.RectArea;
                    // Making this separator the same as in VS2005
                    if (vd.IsHorizontal)
                    {
                        // Example: a 22-pixel button with a 16-pixel image gives diff 3, so the
                        // separator starts 3 pixels lower and is 6 pixels shorter. When the image
                        // is larger than the button, Math.Max keeps diff at 0 and the rectangle is
                        // unchanged.
                        diff = (vd.ButtonSize.Height - vd.ImageSize.Height) / 2;
                        diff = Math.Max(0, diff);
                        rectTnSpec.Y += diff;
                        rectTnSpec.Height -= diff * 2;
                    }
                    else
                    {
                        diff = (vd.ButtonSize.Width - vd.ImageSize.Width) / 2;
                        diff = Math.Max(0, diff);
                        rectTnSpec.X += diff;
                        rectTnSpec.Width -= diff * 2;
                    }
                    vd.ModifyRectArea(rectTnSpec);
                }
            }

            base.OnDrawSeparator(vd);
        }

        /// <summary>
        /// Builds the default tab strip colors by editing one TabItemColorDef, colorActive, step by
        /// step and creating the inactive, selected and highlighted entries from it at different
        /// points. The order of assignments decides which values each tab state receives.
        /// </summary>
        public override void InitDefaultTabStripColors()
        {
            m_tabStripColorsDefault = new TabStripColorDef();

            TabBackColorDef backColors;
            backColors = new TabBackColorDef(ColorBarGradientDark, ColorBarGradientLight, false);
            m_tabStripColorsDefault.BackColors = backColors;
            m_tabStripColorsDefault.UseParentGradient = true;

            TabItemColorDef colorActive;
            colorActive = new TabItemColorDef();

            TabBackColorDef colorActiveBack;
            colorActiveBack = new TabBackColorDef(m_visualData.ClrBtnFace);
            colorActive.BackColors = colorActiveBack;

            colorActive.ForeColor = m_visualData.ClrBarText;

            TabItemFrameColorDef tiFColor2;
            tiFColor2 = new TabItemFrameColorDef(Color.Empty);
            colorActive.InnerFrameColors = tiFColor2;

            TabItemFrameColorDef colorFrame;
            colorFrame = new TabItemFrameColorDef(m_visualData.ClrBarShadow);
            colorActive.OuterFrameColors = colorFrame;

            colorActive.ForeColor = ColorInactiveTabText;
            TabItemColorDef colorInactive; // Inactive tab colors
            // Taken at this point, the inactive entry has the button face background, an empty
            // inner frame, a bar shadow outer frame and ColorInactiveTabText.
            colorInactive = new TabItemColorDef(colorActive);
            m_tabStripColorsDefault.InactiveTabColors = colorInactive;

            colorActive.ForeColor = m_visualData.ClrBarText; // Selected tab
            TabBackColorDef colorSelBack;
            colorSelBack = new TabBackColorDef(m_visualData.ClrBarWindow);
            colorActive.BackColors = colorSelBack;
            TabItemColorDef colorSelected;
            // The selected entry keeps the frames set above, but uses bar text on the bar window
            // background.
            colorSelected = new TabItemColorDef(colorActive);
            m_tabStripColorsDefault.SelectedTabColors = colorSelected;

            TabBackColorDef backColorsHot;
            backColorsHot = new TabBackColorDef(m_visualData.ClrBarFace);
            colorActive.BackColors = backColorsHot;
            TabItemColorDef colorHot;
            // The highlighted entry differs from the selected one only in its bar face background.
            colorHot = new TabItemColorDef(colorActive);
            m_tabStripColorsDefault.HighlightedTabColors = colorHot;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Builds the VS2005 tab strip colors starting from the default set, so
        /// InitDefaultTabStripColors must run first, which the next call ensures.
        /// </summary>
        public override void InitVS2005TabStripColors()
        {
            TabItemColorDef colorActive;

            InitDefaultTabStripColors(); // Default VS2003 colors

            m_tabStripColorsVS2005 = new TabStripColorDef(m_tabStripColorsDefault);

            TabBackColorDef backColors;
            backColors = new TabBackColorDef(ColorBarGradientDark);
            m_tabStripColorsVS2005.BackColors = backColors;

            // Setup VS2005 tabstrip colors:
            colorActive = new TabItemColorDef();
            TabItemColorDef tmp = null;
            tmp = m_tabStripColorsVS2005.InactiveTabColors;
            // colorActive starts from the inactive tab colors copied from the default set and is
            // then adjusted for VS2005.
            colorActive.op_Assign(tmp);
            WinXpColorTheme theme;
            theme = m_pThemeMananger.GetStandardWinXPTheme(true);
            // Only the three standard XP schemes get the ColorTabItemStart to ColorTabItemFinish
            // gradient; any other theme keeps the background taken from the default inactive
            // colors.
            switch (theme)
            {
                case WinXpColorTheme.luna:
                case WinXpColorTheme.homeStead:
                case WinXpColorTheme.metallic:
                    {
                        TabBackColorDef colorActiveBack;
                        colorActiveBack = new TabBackColorDef(ColorTabItemStart, ColorTabItemFinish, true);
                        colorActive.BackColors = colorActiveBack;
                    }
                    break;
            }

            colorActive.ForeColor = m_visualData.ClrBarText;

            Color clrBarFace;
            clrBarFace = Color.FromArgb(236, 233, 216);

            TabItemFrameColorDef colorFrame;
            colorFrame = new TabItemFrameColorDef(m_visualData.ClrBarWindow, Color.Empty, clrBarFace, Color.Empty);
            colorActive.InnerFrameColors = colorFrame;

            TabItemColorDef colorInactive;
            colorInactive = new TabItemColorDef(colorActive);
            m_tabStripColorsVS2005.InactiveTabColors = colorInactive;


            TabBackColorDef colorSelBack;
            colorSelBack = new TabBackColorDef(m_visualData.ClrBarWindow);
            colorActive.BackColors = colorSelBack;
            TabItemFrameColorDef colorSelFrame;
            // The selected tab uses the border color found by OnUpdateSystemColors, so that method
            // must have run for this color to be set.
            colorSelFrame = new TabItemFrameColorDef(ColorActiveTabBorder);
            colorActive.OuterFrameColors = colorSelFrame;
            colorActive.ForeColor = m_visualData.ClrBarText;

            TabItemColorDef colorSelected;
            colorSelected = new TabItemColorDef(colorActive);
            // HighlightedTabColors is not reassigned, so it stays as m_tabStripColorsVS2005
            // received it from the default set.
            m_tabStripColorsVS2005.SelectedTabColors = colorSelected;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// At more than 8 bits per pixel the task pane gets a gradient from the colors set in
        /// OnUpdateSystemColors; otherwise the base fill is used.
        /// </summary>
        public override void OnFillTasksPaneBackground(ControlVisualDef vd)
        {
            if (GlobalSettings.BitsPerPixel <= 8)
            {
                base.OnFillTasksPaneBackground(vd);
                return;
            }

            DrawManager dm;
            using (dm = new DrawManager(vd.Graphics))
            {
                Rectangle rect;
                rect = vd.RectArea;
                dm.FillGradient(rect, ColorTaskPaneGradientDark, ColorTaskPaneGradientLight, true);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Clips to a path with a stepped, rounded top-left corner and square other corners, then
        /// fills the caption gradient inside it.
        /// </summary>
        public override void OnDrawTasksGroupCaption(DrawTasksGroupDef vd)
        {
            Rectangle rect;
            GraphicsPath path;
            rect = vd.RectArea;
            using (path = new GraphicsPath())
            {
                path.AddLine(rect.Left, rect.Bottom, rect.Left, rect.Top + 4);
                path.AddLine(rect.Left, rect.Top + 4, rect.Left + 1, rect.Top + 2);
                path.AddLine(rect.Left + 1, rect.Top + 2, rect.Left + 2, rect.Top + 1);
                path.AddLine(rect.Left + 2, rect.Top + 1, rect.Left + 4, rect.Top);
                path.AddLine(rect.Left + 4, rect.Top, rect.Right, rect.Top);
                path.AddLine(rect.Right, rect.Top, rect.Right, rect.Bottom);
                path.CloseFigure();

                Region rgn;
                rgn = new Region(path);
                vd.Graphics.Clip = rgn;

                DrawManager dm;
                using (dm = new DrawManager(vd.Graphics))
                {
                    // Special groups run from the special dark to light colors; ordinary groups
                    // run light to dark.
                    if (vd.IsSpecial)
                    {
                        dm.FillGradient(rect, ColorTaskPaneGroupCaptionSpecDark,
                            ColorTaskPaneGroupCaptionSpecLight, false);
                    }
                    else
                    {
                        dm.FillGradient(rect, ColorTaskPaneGroupCaptionLight,
                            ColorTaskPaneGroupCaptionDark, false);
                    }
                    vd.Graphics.ResetClip();
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Checked toolbox items get the checked highlight brush and hot items get the plain
        /// highlight brush. Any other state paints nothing here.
        /// </summary>
        public override void OnFillToolboxItemInterior(DrawButtonDef vd)
        {
            Rectangle rect;
            rect = vd.RectArea;
            DrawManager dm;
            using (dm = new DrawManager(vd.Graphics))
            {
                switch (vd.ButtonState)
                {
                    case FenvaVo.Shared.ButtonState.Checked:
                        vd.Graphics.FillRectangle(BrushHighlightChecked, rect);
                        break;

                    case FenvaVo.Shared.ButtonState.Highlighted:
                        vd.Graphics.FillRectangle(BrushHighlight, rect);
                        break;
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// An active group caption outside the 2003 look is drawn as a checked-highlight box with a
        /// menu item border; every other case uses the base.
        /// </summary>
        public override void OnDrawToolboxGroupCaption(DrawToolboxGroupDef vd)
        {
            if (!vd.IsDotNet2003Look && vd.IsActive)
            {
                Rectangle rect;
                rect = vd.RectArea;
                vd.Graphics.FillRectangle(BrushHighlightChecked, rect);

                DrawManager dm;
                using (dm = new DrawManager(vd.Graphics))
                {
                    dm.Draw3dRect(rect, ColorMenuItemBorder, ColorMenuItemBorder);
                }
                GC.KeepAlive(this);
            }
            else
            {
                base.OnDrawToolboxGroupCaption(vd);
            }
        }

        /// <summary>
        /// With the default XP colors the base chooses; otherwise the bar or button light color is
        /// used, depending on the flag.
        /// </summary>
        public override Color GetPropListGroupColor(Boolean useControlBarColors)
        {
            if (DefaultWinXPColors)
            {
                GC.KeepAlive(this);
                return base.GetPropListGroupColor(useControlBarColors);
            }

            Color retVal;

            retVal = useControlBarColors ? m_visualData.ClrBarLight :
                m_visualData.ClrBtnLight;
            return retVal;
        }

        public override int GetMaxShadowBrightness()
        {
            return 25;
        }

        /// <summary>
        /// Sets fixed tooltip colors and layout that do not depend on the theme; GradientAngle
        /// evaluates to 75.
        /// </summary>
        public override void GetToolTipColors(ToolTipColorsDef colors)
        {
            colors.BoldLabel = true;
            colors.DrawDescription = true;
            colors.MaxDescriptionWidth = 200;
            colors.RoundedCorners = false;
            colors.GradientAngle = 0.75f * 100;
            colors.DrawSeparator = false;
            colors.DrawImage = true;

            colors.ForeColor = Color.Black;
            colors.DescriptionForeColor = Color.Black;
            colors.BorderColor = Color.FromArgb(160, 160, 160);
            colors.BackColor = Color.FromArgb(254, 254, 254);
            colors.GradientColor = Color.FromArgb(240, 240, 240);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Handles two cases only under luna or homeStead: a checked item in a popup menu bar, and
        /// a dropped-down toolbar menu button outside one. Each gets its own brush from
        /// OnUpdateSystemColors, and every other case goes to the base.
        /// </summary>
        protected override void OnFillHighlightedArea(Graphics graphics, Rectangle rect,
            Brush brush, VisualizationDefBase vd)
        {
            WinXpColorTheme theme;
            theme = m_pThemeMananger.GetStandardWinXPTheme(true);

            DrawButtonDef vdButton;
            vdButton = vd as DrawButtonDef;
            if (vdButton != null)
            {
                if (vd.UIObject != null)
                {
                    if (theme == WinXpColorTheme.luna ||
                        theme == WinXpColorTheme.homeStead)
                    {
                        bool isMenuParent;
                        isMenuParent = vdButton.IsInstanceOfType(ObjectName.ToolbarMenuButtonName, false);
                        bool isMenuButton;
                        // A button counts as a menu item only when its parent is a popup menu bar
                        // and it is not drawn in regular toolbar mode.
                        if (vdButton.ButtonParent != null
                            && GlobalUtils.IsInstanceOfType(vdButton.ButtonParent, ObjectName.PopupMenuBarName, false)
                            && !vdButton.RegularToolbarMode)
                        {
                            isMenuButton = true;
                        }
                        else
                        {
                            isMenuButton = false;
                        }

                        // The brush test compares references, so it matches only the
                        // BrushHighlightDn instance currently held; after homeStead rebuilds that
                        // brush, only the new one matches.
                        if (isMenuButton && vdButton.Checked && brush == BrushHighlightDn)
                        {
                            vd.Graphics.FillRectangle(BrushMenuItemCheckedHighlight, rect);
                            GC.KeepAlive(this);
                            return;
                        }

                        if (isMenuParent && !isMenuButton && vdButton.IsDroppedDown)
                        {
                            vd.Graphics.FillRectangle(BrushMenuButtonDroppedDown, rect);
                            GC.KeepAlive(this);
                            return;
                        }
                    }
                }
            }

            base.OnFillHighlightedArea(graphics, rect, brush, vd);
        }

        /// <summary>
        /// When disposing, base cleanup runs in a finally block, so it happens even if the call
        /// before it throws; the finalizer path goes straight to the base.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    SAFE();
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
    }
    #endregion
}
