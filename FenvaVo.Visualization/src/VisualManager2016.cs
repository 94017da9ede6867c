using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace FenvaVo.Visualization
{
    /// <summary>
    /// The VisualManager2016 class implements the Office 2016 color themes:
    /// White, Colorful and Dark Gray.
    /// </summary>

    public class VisualManager2016 : VisualManager2013
    {
        /// <summary>
        /// Shadow base color of the active frame. Only OnUpdateSystemColors assigns it, and only
        /// for the DarkGray style.
        /// </summary>
        public Color ColorFrameShadowBaseActive;
        public System.Drawing.Brush BrushCaption;
        public System.Drawing.Brush BrushCloseButtonHighlighted;
        public System.Drawing.Brush BrushCloseButtonPressed;
        public FenvaVo.Shared.IMAGE_STATE ImageStatePressedFrameCaptionButton;
        public FenvaVo.Shared.IMAGE_STATE ImageStateHighlightedFrameCaptionButton;

        #region Constructor - Destructor
        /// <summary>
        /// Constructs a visual manager with the specified office color theme.
        /// </summary>
        /// <param name="style">a parameter specifying the office color theme</param>
        public VisualManager2016(Office2016Style style)
        {
            // The flag turns true only after every setup step has run. If any step throws, the
            // finally block releases what the base class already holds, and the exception still
            // propagates.
            bool disposing = false;
            try
            {
                // The style must be stored before the fonts and system colors are refreshed,
                // because the color overrides in this class read m_Office2016Style.
                m_Office2016Style = style;
                m_visualData.UseSystemFonts = false;
                m_visualData.ResetFonts();
                m_visualData.UpdateSysColors();           
                // Keeps this instance reachable until setup has finished and the flag is set.
                GC.KeepAlive(this);
                disposing = true;
            }
            finally
            {
                // The flag is still false only when a setup step threw.
                if (!disposing)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Constructs a visual manager with the default options.
        /// </summary>
        public VisualManager2016()
            : base()
        {
        }
        #endregion

        /// <summary>
        /// Has nothing of its own to release. All brushes used here are owned by the base classes.
        /// </summary>
        private void ReleaseManagedResources()
        {
        }

        /// <summary>
        /// The managed release runs inside try so that base.Dispose(true) always runs, even if the
        /// release throws. The return skips the unmanaged-only path below.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ReleaseManagedResources();
                    return;
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            // Reached only from a finalizer (disposing == false), where just the base class's
            // unmanaged cleanup runs.
            base.Dispose(false);
        }

        /// <summary>
        /// Occurs when a system color change event arises (OnSysColorChanged of the Form class).
        /// Updates the colors of common controls implemented by the visual manager when this event occurs.
        /// </summary>
        protected override void OnUpdateSystemColors()
        {
            // SetupColors runs before the base update, and the style-specific brushes are rebuilt
            // after it. Values set below override whatever the base update produced.
            SetupColors();
            base.OnUpdateSystemColors();
            // The caption and ribbon tab area: the accent in Colorful, the bar shadow in DarkGray
            // (as its captions), the bar face in White.
            BrushCaption?.Dispose();
            BrushCaption = new SolidBrush(m_Office2016Style == Office2016Style.Colorful ? VisualManagerVS2013.ColorAccent : m_Office2016Style == Office2016Style.DarkGray ? m_visualData.ClrBarShadow : m_visualData.ClrBarFace);
            // White keeps the status bar, dialog background and menu brushes that the base classes
            // produce.
            if (m_Office2016Style != Office2016Style.White)
            {
                // The old brush is disposed before it is replaced, so each refresh does not leak a
                // GDI+ brush.
                Brush statusBarBrush = BrushStatusBar;
                if (statusBarBrush != null)
                {
                    statusBarBrush.Dispose();
                }
                Color statusBarColor;
                // Within this branch the style is Colorful or DarkGray. DarkGray derives its
                // status bar color from the non-client highlight.
                if (m_Office2016Style != Office2016Style.Colorful)
                {
                    // Darkens ColorHighlightNC by a factor of 0.15.
                    statusBarColor = FenvaVo.Shared.DrawManager.ColorMakeDarker(ColorHighlightNC, 0.15);
                }
                else
                {
                    statusBarColor = m_visualData.ClrBarLight;
                }
                BrushStatusBar = new SolidBrush(statusBarColor);

                // The backstage accent colors for DarkGray are derived from ColorAccentLight.
                // Hover is lightened by 0.2 and pressed by 0.1, so pressed stays closer to the
                // accent than hover.
                if (m_Office2016Style == Office2016Style.DarkGray)
                {
                    ColorFrameShadowBaseActive = m_visualData.ClrBarShadow;

                    Color hilightColor;
                    hilightColor = FenvaVo.Shared.DrawManager.ColorMakeLighter(ColorAccentLight, 0.2);
                    ColorAccentBackstageHilight = hilightColor;
                    Color pressedColor;
                    pressedColor = FenvaVo.Shared.DrawManager.ColorMakeLighter(ColorAccentLight, 0.1);
                    ColorAccentBackstagePressed = pressedColor;
                    ColorAccentBackstageBorderHilight = ColorAccentLight;
                    ColorAccentBackstageBorderPressed = VisualManagerVS2013.ColorAccent;
                }

                // Rebuilt after the color setup above, so the brush matches the current
                // ColorDlgBackground.
                Brush dlgBackgroundBrush = BrushDlgBackground;
                if (dlgBackgroundBrush != null)
                {
                    dlgBackgroundBrush.Dispose();
                }
                BrushDlgBackground = new SolidBrush(ColorDlgBackground);

                if (BrushMenuLight != null)
                {
                    BrushMenuLight = new SolidBrush(ColorMenuLight);
                }
            }
        }

        /// <summary>
        /// Modifies the global colors. 
        /// </summary>
        protected override void ModifyGlobalColors()
        {
            // Every style first takes the base global colors. Colorful and DarkGray then overwrite
            // the bar palette.
            if (m_Office2016Style == Office2016Style.White)
            {
                base.ModifyGlobalColors();
            }
            else
            {
                base.ModifyGlobalColors();
                if (m_Office2016Style == Office2016Style.Colorful)
                {
                    // Colorful bar palette, a light neutral gray scale.
                    m_visualData.ClrBarFace = Color.FromArgb(230, 230, 230);
                    m_visualData.ClrBarText = Color.FromArgb(70, 70, 70);
                    m_visualData.ClrBarShadow = Color.FromArgb(205, 205, 205);
                    m_visualData.ClrBarHilite = Color.FromArgb(253, 253, 253);
                    m_visualData.ClrBarDkShadow = Color.FromArgb(171, 171, 171);
                    m_visualData.ClrBarLight = Color.FromArgb(241, 241, 241);
                }
                else if (m_Office2016Style == Office2016Style.DarkGray)
                {
                    // DarkGray bar palette. The bar text is near black because the bar face is mid
                    // gray.
                    m_visualData.ClrBarFace = Color.FromArgb(171, 171, 171);
                    m_visualData.ClrBarText = Color.FromArgb(38, 38, 38);
                    m_visualData.ClrBarShadow = Color.FromArgb(68, 68, 68);
                    m_visualData.ClrBarHilite = Color.FromArgb(212, 212, 212);
                    m_visualData.ClrBarDkShadow = Color.FromArgb(52, 52, 52);
                    m_visualData.ClrBarLight = Color.FromArgb(153, 153, 153);
                }
                // BrushBarFace is recreated from the new ClrBarFace. Without this it would keep
                // painting the base face color. The old brush is disposed first.
                Brush colorful = m_visualData.BrushBarFace;
                if (colorful != null)
                {
                    colorful.Dispose();
                }
                m_visualData.BrushBarFace = new SolidBrush(m_visualData.ClrBarFace);
            }
        }

        /// <summary>
        /// Sets caption button image states. Defaults come first, then per-style overrides, so the
        /// assignment order matters.
        /// </summary>
        public override void OnUpdateCaptionButtonColors()
        {
            // The state used for the normal button is ImageBlack2, and for highlighted and pressed
            // it is ImageWhite. Each visual state is drawn one step stronger than its name.
            ImageStateButton = FenvaVo.Shared.IMAGE_STATE.ImageBlack2;
            ImageStateHighlgihtedButton = FenvaVo.Shared.IMAGE_STATE.ImageWhite;
            ImageStatePressedButton = FenvaVo.Shared.IMAGE_STATE.ImageWhite;
            ImageStateDisabledButton = FenvaVo.Shared.IMAGE_STATE.ImageGray;
            ImageStateActiveButton = FenvaVo.Shared.IMAGE_STATE.ImageWhite;

            ImageStateFrameCaptionButton = FenvaVo.Shared.IMAGE_STATE.ImageDkGray;
            ImageStateInactiveFrameCaptionButton = FenvaVo.Shared.IMAGE_STATE.ImageGray;
            ImageStateHighlightedFrameCaptionButton = FenvaVo.Shared.IMAGE_STATE.ImageBlack2;
            ImageStatePressedFrameCaptionButton = FenvaVo.Shared.IMAGE_STATE.ImageBlack2;

            // Colorful draws active frame caption buttons in the ImageBlack image whether idle,
            // highlighted or pressed.
            if (m_Office2016Style == Office2016Style.Colorful)
            {
                ImageStateFrameCaptionButton = FenvaVo.Shared.IMAGE_STATE.ImageBlack;
                ImageStateHighlightedFrameCaptionButton = FenvaVo.Shared.IMAGE_STATE.ImageBlack;
                ImageStatePressedFrameCaptionButton = FenvaVo.Shared.IMAGE_STATE.ImageBlack;
            }

            // DarkGray also flattens the regular button states to ImageBlack. Inactive caption buttons
            // use the ImageBlack2 image.
            if (m_Office2016Style == Office2016Style.DarkGray)
            {
                ImageStateInactiveFrameCaptionButton = FenvaVo.Shared.IMAGE_STATE.ImageBlack2;
                ImageStateFrameCaptionButton = FenvaVo.Shared.IMAGE_STATE.ImageBlack;
                ImageStateHighlightedFrameCaptionButton = FenvaVo.Shared.IMAGE_STATE.ImageBlack;
                ImageStatePressedFrameCaptionButton = FenvaVo.Shared.IMAGE_STATE.ImageBlack;

                ImageStateHighlgihtedButton = FenvaVo.Shared.IMAGE_STATE.ImageBlack;
                ImageStatePressedButton = FenvaVo.Shared.IMAGE_STATE.ImageBlack;
                ImageStateButton = FenvaVo.Shared.IMAGE_STATE.ImageBlack;
            }

        }

        /// <summary>
        /// Check if the current theme is the dark theme. Returns True
        /// if the current theme is the dark theme.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsDarkTheme()
        {
            // DarkGray is the only style this class treats as dark. Many methods branch on this.
            return m_Office2016Style == Office2016Style.DarkGray;
        }

        /// <summary>
        /// Check if the top level menu item draws its text in uppercases. Returns True
        /// if the top level menu item draws its text in uppercases.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsTopLevelMenuItemUpperCase()
        {
            return false;
        }

        /// <summary>
        /// Retrieve the color of the frame border. Returns
        /// System.Drawing.Color
        /// </summary>
        /// <param name="bActive">A boolean if form is active</param>
        public virtual Color GetNCBorderColor([MarshalAs(UnmanagedType.U1)] bool bActive)
        {
            // Returns Color.Empty for White and Colorful, so callers must handle an empty color.
            Color result;
            if (m_Office2016Style != Office2016Style.DarkGray)
            {
                Color emptyColor = Color.Empty;
                return emptyColor;
            }

            // An active DarkGray frame uses the bar shadow color. An inactive one prefers the
            // shared frame color and falls back to ColorNcBorder when that is empty.
            if (bActive)
            {
                result = m_visualData.ClrBarShadow;
            }

            else
            {
                Color inactiveColor;
                if (VisualManagerVS2013.ColorFrame != Color.Empty)
                {
                    inactiveColor = VisualManagerVS2013.ColorFrame;
                }
                else
                {
                    inactiveColor = ColorNcBorder;
                }
                result = inactiveColor;
            }
            return result;
        }

        /// <summary>
        /// Draws the non-client area of the frame.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The NcPaintDef object containing information for drawing.
        /// </param>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool OnNcPaint(NcPaintDef vd)
        {
            // Returns false without painting in design mode or when the target is not a Form.
            // Returns true only after the frame has been painted.
            if (FenvaVo.Shared.GlobalSettings.DesignMode)
            {
                GC.KeepAlive(this);
                return false;
            }

            Form form = vd.UIObject as Form;
            if (form == null)
            {
                GC.KeepAlive(this);
                return false;
            }

            // A maximized frame gets a smaller extra border below the caption and ribbon.
            bool isMaximized = form.WindowState == FormWindowState.Maximized;

            Rectangle frameRect = vd.RectArea;
            // Moves the area to the origin, because the non-client graphics are window-relative.
            // The width and height shrink by 1 because DrawRectangle draws the right and bottom
            // edges on Right and Bottom. For example, (100,50,800,600) becomes (0,0,799,599).
            frameRect.Offset(-frameRect.Left, -frameRect.Top);
            frameRect.Width -= 1;
            frameRect.Height -= 1;
            Rectangle captionRect = frameRect;
            Size borders = vd.Borders;
            // The caption band starts as the top border height. Caption or ribbon height is added
            // below.
            captionRect.Height = borders.Height;
            Rectangle textRect = Rectangle.Empty;

            Color borderColor;
            // Active frames use the accent text color for the border. Inactive frames use the
            // shared frame color, or ColorNcBorder when that is empty.
            if (vd.Active)
            {
                borderColor = ColorAccentText;
            }
            else if (VisualManagerVS2013.ColorFrame != Color.Empty)
            {
                borderColor = VisualManagerVS2013.ColorFrame;
            }
            else
            {
                borderColor = ColorNcBorder;
            }

            using (Pen borderPen = new Pen(borderColor))
            {
                // Without a ribbon, the whole caption, including icon, buttons and text, is
                // painted here. With a ribbon, only the caption and tab area background is filled.
                if (!vd.RibbonPresent)
                {
                    // The text area starts as the full caption and is then narrowed by the icon
                    // and each system button.
                    captionRect.Height += vd.CaptionHeight;
                    textRect = captionRect;
                    using (SolidBrush shadowBrush = new SolidBrush(m_visualData.ClrBarShadow))
                    {
                        Brush captionBrush;
                        // DarkGray captions use the bar shadow color. The other styles use the
                        // accent brush.
                        if (IsDarkTheme())
                        {
                            captionBrush = shadowBrush;
                        }
                        else
                        {
                            captionBrush = BrushAccent;
                        }

                        vd.Graphics.FillRectangle(captionBrush, captionRect);
                        vd.Graphics.DrawRectangle(borderPen, captionRect);
                        Rectangle iconRect = captionRect;
                        // The icon box is inset horizontally by the side borders and starts below
                        // the top border.
                        iconRect.Inflate(-borders.Width, 0);
                        iconRect.Y += borders.Height;
                        iconRect.Height -= borders.Height;
                        if (vd.HasSysMenu)
                        {
                            Icon icon = form.Icon;
                            // The icon is drawn only if the form has one and shows it.
                            if (icon != null && form.ShowIcon)
                            {
                                iconRect.Size = vd.IconSize;
                                using (Icon captionIcon = new Icon(icon, vd.IconSize))
                                {
                                    // Centers the icon vertically in the caption. For example, a
                                    // 30 px caption and 16 px icon give an offset of 7.
                                    int offset = (captionRect.Height - iconRect.Height) / 2;
                                    iconRect.Y = captionRect.Y + offset;
                                    vd.Graphics.DrawIcon(captionIcon, iconRect);
                                    textRect.X = iconRect.Right;
                                    // Text starts right of the icon. The width shrinks by the
                                    // icon's right edge, measured from the caption's left, which
                                    // is 0 after the offset above.
                                    textRect.Width -= iconRect.Right;
                                }
                            }
                        }

                        if (vd.SysButtons != null)
                        {
                            // The White style without a ribbon temporarily draws caption buttons
                            // in the ImageBlack state. The previous state is restored afterwards, so
                            // other painting is unaffected.
                            FenvaVo.Shared.IMAGE_STATE savedState = ImageStateFrameCaptionButton;
                            if (!vd.RibbonPresent && m_Office2016Style == Office2016Style.White)
                            {
                                ImageStateFrameCaptionButton = FenvaVo.Shared.IMAGE_STATE.ImageBlack;
                            }

                            foreach (FrameCaptionButtonDef definition in vd.SysButtons)
                            {
                                OnDrawFrameCaptionButton(definition);
                                // Each system button's width is taken off the text area so the
                                // caption text does not run under the buttons.
                                textRect.Width -= definition.RectArea.Width;
                            }
                            ImageStateFrameCaptionButton = savedState;
                        }

                        // Skips drawing when the buttons and icon left no room or the caption is
                        // empty.
                        if (!textRect.IsEmpty && vd.CaptionText != null && vd.CaptionText.Length > 0)
                        {
                            Font captionFont;
                            if (vd.IsSmallCaption)
                            {
                                // Tool windows with a small caption use the small caption font.
                                captionFont = SystemFonts.SmallCaptionFont;
                            }
                            else
                            {
                                captionFont = SystemFonts.CaptionFont;
                            }
                            Color textColor;
                            if (vd.Active)
                            {
                                textColor = Color.White;
                            }
                            else
                            {
                                textColor = Color.LightGray;
                            }
                            // EndEllipsis truncates long titles. PreserveGraphicsClipping keeps
                            // the non-client clip in effect.
                            TextRenderer.DrawText(vd.Graphics, vd.CaptionText, captionFont, textRect, textColor, TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping);
                        }
                    }
                }
                else
                {
                    // The ribbon caption height comes from the form plus the ribbon's adjustment
                    // delta.
                    int captionHeight = FenvaVo.Shared.GlobalUtils.GetCaptionHeight(form) + vd.CaptionHeightDelta;
                    captionRect.Height += captionHeight;
                    Rectangle tabAreaRect = captionRect;
                    // The tab area covers the caption plus the ribbon tab strip. A maximized frame
                    // adds only half the top border height.
                    tabAreaRect.Height = vd.RibbonTabAreaRect.Height + tabAreaRect.Height;
                    if (isMaximized)
                    {
                        tabAreaRect.Height += borders.Height / 2;
                    }
                    else
                    {
                        tabAreaRect.Height += borders.Height;
                    }

                    using (SolidBrush faceBrush = new SolidBrush(m_visualData.ClrBarFace))
                    {
                        // White fills the tab area with the bar face. The other styles use the
                        // caption brush, or the face brush in backstage mode. DarkGray backstage
                        // uses the dialog background.
                        if (m_Office2016Style == Office2016Style.White)
                        {
                            vd.Graphics.FillRectangle(faceBrush, tabAreaRect);
                        }
                        else
                        {
                            Brush tabAreaBrush;
                            if (FenvaVo.Shared.GlobalSettings.IsBackStageMode)
                            {
                                tabAreaBrush = faceBrush;
                            }
                            else
                            {
                                tabAreaBrush = BrushCaption;
                            }
                            if (IsDarkTheme() && FenvaVo.Shared.GlobalSettings.IsBackStageMode)
                            {
                                tabAreaBrush = BrushDlgBackground;
                            }
                            vd.Graphics.FillRectangle(tabAreaBrush, tabAreaRect);
                        }

                        // In backstage mode, the left border strip and a 175 px wide top strip are
                        // painted in the backstage color.
                        if (FenvaVo.Shared.GlobalSettings.IsBackStageMode)
                        {
                            Color backstageColor;
                            if (IsDarkTheme())
                            {
                                backstageColor = ColorDlgBackground;
                            }
                            else
                            {
                                backstageColor = VisualManagerVS2013.ColorAccent;
                            }
                            using (SolidBrush backstageBrush = new SolidBrush(backstageColor))
                            {
                                Rectangle edgeRect = captionRect;
                                edgeRect.Width = borders.Width;
                                vd.Graphics.FillRectangle(backstageBrush, edgeRect);
                                edgeRect = captionRect;
                                edgeRect.Width = borders.Width + 175;
                                edgeRect.Height = borders.Width;
                                vd.Graphics.FillRectangle(backstageBrush, edgeRect);
                            }
                        }
                        // Shifts the frame below the caption, so the fills that follow start under
                        // it.
                        frameRect.Y += captionHeight;
                        frameRect.Height -= captionHeight;
                        if (IsDarkTheme())
                        {
                            using (Pen shadowPen = new Pen(m_visualData.ClrBarShadow))
                            {
                                vd.Graphics.DrawRectangle(shadowPen, captionRect);
                            }
                        }
                        else
                        {
                            vd.Graphics.DrawRectangle(borderPen, captionRect);
                        }
                    }
                }

                // Removes the caption band and the client interior from the clip. Only the border
                // ring is then filled, and the already painted caption is not overdrawn.
                Region clipRegion = vd.Graphics.Clip;
                Rectangle excludedRect = frameRect;
                excludedRect.Height = borders.Height + vd.CaptionHeight;
                clipRegion.Exclude(excludedRect);
                excludedRect = frameRect;
                excludedRect.Y += vd.CaptionHeight;
                excludedRect.Height -= vd.CaptionHeight;
                // The interior is the frame below the caption, inset by the border widths.
                excludedRect.Inflate(-borders.Width, -borders.Height);
                clipRegion.Exclude(excludedRect);
                vd.Graphics.Clip = clipRegion;
                if (IsDarkTheme() && FenvaVo.Shared.GlobalSettings.IsBackStageMode)
                {
                    vd.Graphics.FillRectangle(BrushDlgBackground, frameRect);
                }
                else
                {
                    vd.Graphics.FillRectangle(m_visualData.BrushBarFace, frameRect);
                }

                // The ribbon band spans the tab area's vertical range. It gains a border height
                // unless maximized, and is pulled up by a border when the QAT is not above the
                // ribbon.
                Rectangle ribbonRect = frameRect;
                ribbonRect.Y = vd.RibbonTabAreaRect.Y;
                ribbonRect.Height = vd.RibbonTabAreaRect.Height;
                int borderHeight;
                if (isMaximized)
                {
                    borderHeight = 0;
                }
                else
                {
                    borderHeight = borders.Height;
                }
                ribbonRect.Height += borderHeight;
                if (!FenvaVo.Shared.GlobalSettings.IsQATAboveRibbon)
                {
                    ribbonRect.Y -= borders.Height;
                    ribbonRect.Height += borders.Height;
                }

                using (SolidBrush ribbonFaceBrush = new SolidBrush(m_visualData.ClrBarFace))
                {
                    if (m_Office2016Style == Office2016Style.White)
                    {
                        vd.Graphics.FillRectangle(ribbonFaceBrush, ribbonRect);
                    }
                    else
                    {
                        Brush ribbonBrush;
                        if (FenvaVo.Shared.GlobalSettings.IsBackStageMode)
                        {
                            ribbonBrush = ribbonFaceBrush;
                        }
                        else
                        {
                            ribbonBrush = BrushCaption;
                        }
                        if (IsDarkTheme() && FenvaVo.Shared.GlobalSettings.IsBackStageMode)
                        {
                            ribbonBrush = BrushDlgBackground;
                        }
                        vd.Graphics.FillRectangle(ribbonBrush, ribbonRect);
                    }

                    if (FenvaVo.Shared.GlobalSettings.IsBackStageMode)
                    {
                        Color edgeColor;
                        if (IsDarkTheme())
                        {
                            edgeColor = ColorDlgBackground;
                        }
                        else
                        {
                            edgeColor = VisualManagerVS2013.ColorAccent;
                        }
                        using (SolidBrush edgeBrush = new SolidBrush(edgeColor))
                        {
                            // In backstage mode, the left border strip along both the frame and
                            // the ribbon band gets the backstage color, plus a strip at the
                            // bottom.
                            Rectangle edgeRect = frameRect;
                            edgeRect.Width = borders.Width;
                            vd.Graphics.FillRectangle(edgeBrush, edgeRect);
                            edgeRect = ribbonRect;
                            edgeRect.Width = borders.Width;
                            vd.Graphics.FillRectangle(edgeBrush, edgeRect);
                            Color bottomColor;
                            if (IsDarkTheme())
                            {
                                bottomColor = ColorDlgBackground;
                            }
                            else
                            {
                                bottomColor = VisualManagerVS2013.ColorAccent;
                            }
                            using (SolidBrush bottomBrush = new SolidBrush(bottomColor))
                            {
                                Rectangle bottomRect = frameRect;
                                // This strip sits one border height above the frame bottom. It is
                                // 175 px plus a border wide, and one border width tall.
                                bottomRect.Y = frameRect.Bottom - borders.Height;
                                bottomRect.Width = borders.Width + 175;
                                bottomRect.Height = borders.Width;
                                vd.Graphics.FillRectangle(bottomBrush, bottomRect);
                            }
                        }
                    }

                    // The status color defaults to the accent. Colorful uses the light bar color
                    // and DarkGray uses a fixed dark gray. The later assignment wins.
                    using (SolidBrush statusBrush = new SolidBrush(VisualManagerVS2013.ColorAccent))
                    {
                        if (m_Office2016Style == Office2016Style.Colorful)
                        {
                            statusBrush.Color = m_visualData.ClrBarLight;
                        }

                        if (IsDarkTheme())
                        {
                            statusBrush.Color = Color.FromArgb(85, 85, 85);
                        }

                        // The outline is copied before frameRect is moved to the status bar areas
                        // below, so it still covers the whole frame.
                        Rectangle outlineRect = frameRect;
                        if (vd.StatusBarPresent)
                        {
                            // The status band is extended 4 px, scaled for DPI, below the bar into
                            // the bottom border. For example, at 100% with a bottom of 600 and a
                            // height of 22, Y becomes 574 and the height 26. The band's bottom
                            // stays at 600, so the next block measures from the same bottom.
                            int margin = FenvaVo.Shared.GlobalVisualSettings.ScaleY(4);
                            int bottom = frameRect.Bottom - margin;
                            frameRect.Y = bottom - vd.StatusBarHeight;
                            frameRect.Height = vd.StatusBarHeight + margin;
                            vd.Graphics.FillRectangle(statusBrush, frameRect);
                        }
                        // The ribbon status bar is not painted while backstage is open.
                        if (vd.RibbonStatusBarPresent && !FenvaVo.Shared.GlobalSettings.IsBackStageMode)
                        {
                            int margin = FenvaVo.Shared.GlobalVisualSettings.ScaleY(4);
                            int bottom = frameRect.Bottom - margin;
                            frameRect.Y = bottom - vd.RibbonStatusBarHeight;
                            frameRect.Height = vd.RibbonStatusBarHeight + margin;
                            vd.Graphics.FillRectangle(statusBrush, frameRect);
                        }
                        if (IsDarkTheme())
                        {
                            using (Pen shadowPen = new Pen(m_visualData.ClrBarShadow))
                            {
                                vd.Graphics.DrawRectangle(shadowPen, outlineRect);
                            }
                        }
                        else
                        {
                            vd.Graphics.DrawRectangle(borderPen, outlineRect);
                        }

                        // Removes the frame clip so later painting on this Graphics is not
                        // restricted.
                        vd.Graphics.ResetClip();
                        GC.KeepAlive(this);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Occurs when the status bar is about to draw.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The ControlVisualDef object containing information for drawing.
        /// </param>
        public override void OnFillStatusBarFrame(ControlVisualDef vd)
        {
            // The same pattern is used throughout: the finally block disposes only when the flag
            // is still false, which means the body threw. On success, disposal happens after the
            // block, so each object is disposed exactly once.
            SolidBrush borderBrush = null;
            // White leaves the status bar frame unpainted.
            if (m_Office2016Style == Office2016Style.White)
            {
                return;
            }

            // The border color follows the parent form's activation.
            SolidBrush brush = new SolidBrush(GetNCBorderColor(vd.IsParentActive));
            bool disposing = false;
            try
            {
                borderBrush = brush;
                Rectangle rectArea = vd.RectArea;
                // The whole area is filled with the border color first. The inner area, inset by 1
                // px, is then filled with the status bar brush, which leaves a 1 px border.
                vd.Graphics.FillRectangle(borderBrush, rectArea);
                Rectangle rectangle = vd.RectArea;
                rectangle.Inflate(-1, -1);
                vd.Graphics.FillRectangle(BrushStatusBar, rectangle);
                disposing = true;
            }
            finally
            {
                if (!disposing)
                {
                    borderBrush.Dispose();
                }
            }
            borderBrush.Dispose();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Retrieves the text color of a status bar pane.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The DrawStatusBarPaneDef object containing information for drawing.
        /// </param>
        public override Color GetStatusBarPaneTextColor(DrawStatusBarPaneDef vd)
        {
            // White defers entirely to the base. Otherwise the order is: disabled, then the pane's
            // own non-empty color, then the style default.
            if (m_Office2016Style == Office2016Style.White)
            {
                return base.GetStatusBarPaneTextColor(vd);
            }

            if (vd.PaneData.Disabled)
            {               
                return ColorTextDisabled;
            }

            if (vd.PaneData.ClrText != Color.Empty)
            {
                GC.KeepAlive(this);
                return vd.PaneData.ClrText;
            }

            if (m_Office2016Style == Office2016Style.DarkGray)
            {
                Color result = Color.White;
                GC.KeepAlive(this);
                return result;
            }

            GC.KeepAlive(this);
            return m_visualData.ClrBtnText;
        }



        /// <summary>
        /// Occurs when a border of combo box button needs to be drawn.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The DrawButtonDef object containing information for drawing.
        /// </param>
        public override void OnDrawComboBorder(DrawButtonDef vd)
        {
            FenvaVo.Shared.DrawManager borderManager = null;
            FenvaVo.Shared.DrawManager highlightManager = null;
            Color clrBarHilite;
            Rectangle rectArea = vd.RectArea;
            // The width shrinks by 1 so the right edge of the 3D rect stays inside the button.
            rectArea.Width -= 1;
            FenvaVo.Shared.GlobalUtils.IsInstanceOfType(vd.ButtonParent, FenvaVo.Shared.ObjectName.RibbonQATName, false);                                    
            // A highlighted, enabled combo gets a border in the shadow color, or the light accent
            // in White. Otherwise it gets the edit box border color, or the disabled variant.
            if (vd.Highlighted && !vd.IsDisabled)
            {
                clrBarHilite = m_visualData.ClrBarShadow;

                if (m_Office2016Style == Office2016Style.White)
                {
                    clrBarHilite = ColorAccentLight;                   
                }

                FenvaVo.Shared.DrawManager drawManager = new FenvaVo.Shared.DrawManager(vd.Graphics);
                bool disposing = false;
                try
                {
                    highlightManager = drawManager;
                    highlightManager.Draw3dRect(rectArea, clrBarHilite, clrBarHilite);
                    disposing = true;
                }
                finally
                {
                    if (!disposing)
                    {
                        highlightManager.Dispose();
                    }
                }
                highlightManager.Dispose();
                GC.KeepAlive(this);
            }
            else
            {
                Color color;
                if (vd.IsDisabled)
                {
                    color = ColorEditBoxBorderDisabled;
                }
                else
                {
                    color = ColorEditBoxBorder;
                }
                FenvaVo.Shared.DrawManager drawManager = new FenvaVo.Shared.DrawManager(vd.Graphics);
                bool disposing = false;
                try
                {
                    borderManager = drawManager;
                    borderManager.Draw3dRect(rectArea, color, color);
                    GC.KeepAlive(this);
                    disposing = true;
                }
                finally
                {
                    if (!disposing)
                    {
                        borderManager.Dispose();
                    }
                }
                borderManager.Dispose();
            }
        }

        /// <summary>
        /// Occurs when the interior of a edit box needs to be drawn.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The DrawEditDef object containing information for drawing.
        /// </param>
        public override void OnFillEditBoxInterior(DrawEditDef vd)
        {
            SolidBrush fillBrush = null;
            FenvaVo.Shared.DrawManager borderManager = null;
            Color clrBarFace;
            // A disabled edit box uses the bar face, and an enabled one the bar highlight.
            // DarkGray replaces the enabled color with a fixed light gray.
            if (vd.Disabled)
            {
                clrBarFace = m_visualData.ClrBarFace;
            }

            else
            {
                clrBarFace = m_visualData.ClrBarHilite;
            }

            SolidBrush brush = new SolidBrush(clrBarFace);
            bool disposing = false;
            try
            {
                fillBrush = brush;
                if (IsDarkTheme())
                {
                    Color color;
                    if (vd.Disabled)
                    {
                        color = m_visualData.ClrBarFace;
                    }

                    else
                    {
                        color = Color.FromArgb(212, 212, 212);
                    }
                    fillBrush.Color = color;
                }

                Rectangle rectArea = vd.RectArea;
                // The fill is inset by 1 px so it does not cover the border.
                rectArea.Inflate(-1, -1);
                vd.Graphics.FillRectangle(fillBrush, rectArea);
                // Only disabled boxes get a border, drawn over the full area in the highlight
                // color.
                if (!vd.Disabled)
                {
                    disposing = true;
                }
                else
                {
                    FenvaVo.Shared.DrawManager drawManager = new FenvaVo.Shared.DrawManager(vd.Graphics);
                    bool disposing_1 = false;
                    try
                    {
                        borderManager = drawManager;
                        Rectangle rectArea2 = vd.RectArea;
                        FenvaVo.Shared.GlobalVisualData visualData = m_visualData;
                        borderManager.Draw3dRect(rectArea2, visualData.ClrBarHilite, visualData.ClrBarHilite);
                        disposing_1 = true;
                    }
                    finally
                    {
                        if (!disposing_1)
                        {
                            borderManager.Dispose();
                        }
                    }
                    borderManager.Dispose();
                    disposing = true;
                }
            }
            finally
            {
                if (!disposing)
                {
                    fillBrush.Dispose();
                }
            }

            fillBrush.Dispose();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Occurs when the status bar needs to be drawn.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The ControlVisualDef object containing information for drawing.
        /// </param>
        public override void OnFillStatusBarBackground(ControlVisualDef vd)
        {
            SolidBrush darkBrush = null;
            SolidBrush lightBrush = null;
            SolidBrush accentBrush = null;
            Rectangle rectArea = vd.RectArea;

            // The status bar background is the accent in White, the light bar color in Colorful,
            // and a fixed dark gray in DarkGray.
            if (m_Office2016Style == Office2016Style.White)
            {
                SolidBrush brush = new SolidBrush(VisualManagerVS2013.ColorAccent);
                bool disposing = false;
                try
                {
                    accentBrush = brush;
                    vd.Graphics.FillRectangle(accentBrush, rectArea);
                    GC.KeepAlive(this);
                    disposing = true;
                }
                finally
                {
                    if (!disposing)
                    {
                        accentBrush.Dispose();
                    }
                }
                accentBrush.Dispose();
                return;
            }

            if (!IsDarkTheme())
            {
                SolidBrush brush2 = new SolidBrush(m_visualData.ClrBarLight);
                bool disposing2 = false;
                try
                {
                    lightBrush = brush2;
                    vd.Graphics.FillRectangle(lightBrush, rectArea);
                    disposing2 = true;
                }
                finally
                {
                    if (!disposing2)
                    {
                        lightBrush.Dispose();
                    }
                }
                lightBrush.Dispose();

                GC.KeepAlive(this);
                return;
            }
            SolidBrush brush3 = new SolidBrush(Color.FromArgb(85, 85, 85));
            bool disposing3 = false;
            try
            {
                darkBrush = brush3;
                vd.Graphics.FillRectangle(darkBrush, rectArea);
                disposing3 = true;
            }
            finally
            {
                if (!disposing3)
                {
                    darkBrush.Dispose();
                }
            }
            darkBrush.Dispose();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Check if the ribbon main button is colored.
        /// Returns true if the ribbon main button is colored.
        /// </summary>
        ///
        /// <returns> true if the ribbon main button is colored. </returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsMainRibbonButtonColored()
        {
            // Only the White style reports a colored main ribbon button.
            return m_Office2016Style == Office2016Style.White;
        }

        /// <summary>
        /// Occurs when the ribbon main button needs to be drawn.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The DrawButtonDef object containing information for drawing.
        /// </param>
        ///
        /// <returns> The text color of a drawn button. </returns>
        public override Color OnFillRibbonMainButton(DrawButtonDef vd)
        {
            SolidBrush shadowBrush = null;
            bool highlighted = vd.Highlighted;
            // An open drop-down is drawn like a highlighted button.
            if (vd.IsDroppedDown)
            {
                highlighted = true;
            }

            Rectangle rectArea = vd.RectArea;
            // White and Colorful use the accent brushes. DarkGray uses the bar shadow color when
            // idle and the accent highlight on hover.
            if (m_Office2016Style != Office2016Style.DarkGray)
            {
                Brush fillBrush;
                if (highlighted)
                {
                    fillBrush = BrushAccentHighlight;
                }

                else
                {
                    fillBrush = BrushAccent;
                }

                vd.Graphics.FillRectangle(fillBrush, rectArea);
            }

            else
            {
                SolidBrush brush = new SolidBrush(m_visualData.ClrBarShadow);
                bool disposing = false;
                try
                {
                    shadowBrush = brush;
                    Brush fillBrush;
                    if (highlighted)
                    {
                        fillBrush = BrushAccentHighlight;
                    }

                    else
                    {
                        fillBrush = shadowBrush;
                    }
                    vd.Graphics.FillRectangle(fillBrush, rectArea);
                    disposing = true;
                }
                finally
                {
                    if (!disposing)
                    {
                        shadowBrush.Dispose();
                    }
                }
                shadowBrush.Dispose();
            }

            GC.KeepAlive(this);
            // The light accent is always returned as the text color, for every style and state.
            return ColorAccentLight;
        }

        #region MENUS

        /// <summary>
        /// Occurs when the background of a menu bar needs to be drawn.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The ControlVisualDef object containing information for drawing.
        /// </param>
        public override void OnFillBarBackground(ControlVisualDef vd)
        {
            SolidBrush menuBrush = null;
            SolidBrush shadowBrush = null;
            SolidBrush backstageBrush = null;

            // White falls back to the base. The check below applies only to Colorful and DarkGray,
            // which paint menu-like bars in ColorMenuLight.
            if (m_Office2016Style == Office2016Style.White)
            {
                base.OnFillBarBackground(vd);
                return;
            }

            // Popup and Outlook menu bars, menu renderers, color gallery buttons outside regular
            // toolbar mode, and any bar in popup menu mode count as menu-like.
            if ((m_Office2016Style == Office2016Style.DarkGray || m_Office2016Style == Office2016Style.Colorful) && (vd.IsInstanceOfType(FenvaVo.Shared.ObjectName.OutlookMenuBarName, false) || vd.IsInstanceOfType(FenvaVo.Shared.ObjectName.PopupMenuBarName, false) || vd.IsInstanceOfType(FenvaVo.Shared.ObjectName.MenuRendererName, false) || (vd.IsInstanceOfType(FenvaVo.Shared.ObjectName.ColorGalleryButtonName, false) && !vd.IsRegularToolbarMode) || vd.PopupMenuMode))
            {
                SolidBrush brush = new SolidBrush(ColorMenuLight);
                bool disposing = false;
                try
                {
                    menuBrush = brush;
                    vd.Graphics.FillRectangle(menuBrush, vd.RectArea);
                    GC.KeepAlive(this);
                    disposing = true;
                }
                finally
                {
                    if (!disposing)
                    {
                        menuBrush.Dispose();
                    }
                }
                menuBrush.Dispose();
                return;
            }

            if (vd.IsInstanceOfType(FenvaVo.Shared.ObjectName.RibbonControlName, false))
            {
                // The caption height is queried only when the ribbon control's parent is a Form.
                Form parentForm = ((Control)vd.UIObject).Parent as Form;
                if (parentForm != null)
                {
                    FenvaVo.Shared.GlobalUtils.GetCaptionHeight(parentForm);
                }
                // The backstage ribbon bar is white. Colorful uses a light gray and DarkGray the
                // dialog background.
                if (FenvaVo.Shared.GlobalSettings.IsBackStageMode)
                {
                    SolidBrush brush2 = new SolidBrush(Color.White);
                    bool disposing2 = false;
                    try
                    {
                        backstageBrush = brush2;
                        if (m_Office2016Style == Office2016Style.Colorful)
                        {
                            Color color = Color.FromArgb(241, 241, 241);
                            backstageBrush.Color = color;
                        }

                        if (m_Office2016Style == Office2016Style.DarkGray)
                        {
                            backstageBrush.Color = ColorDlgBackground;
                        }
                        Rectangle rectArea = vd.RectArea;
                        vd.Graphics.FillRectangle(backstageBrush, rectArea);
                        disposing2 = true;
                    }
                    finally
                    {
                        if (!disposing2)
                        {
                            backstageBrush.Dispose();
                        }
                    }
                    backstageBrush.Dispose();
                }

                else
                {
                    if (m_Office2016Style != Office2016Style.DarkGray)
                    {
                        // The base fill runs first. The caption brush is then painted over the
                        // whole area.
                        base.OnFillBarBackground(vd);
                        Rectangle get_RectArea = vd.RectArea;
                        vd.Graphics.FillRectangle(BrushCaption, get_RectArea);
                    }
                    else
                    {
                        SolidBrush brush3 = new SolidBrush(m_visualData.ClrBarShadow);
                        bool disposing3 = false;
                        try
                        {
                            shadowBrush = brush3;
                            Rectangle rectArea2 = vd.RectArea;
                            vd.Graphics.FillRectangle(shadowBrush, rectArea2);
                            disposing3 = true;
                        }
                        finally
                        {
                            if (!disposing3)
                            {
                                shadowBrush.Dispose();
                            }
                        }
                        shadowBrush.Dispose();
                    }
                }
                GC.KeepAlive(this);
                return;
            }

            // Bars that are neither menu-like nor a ribbon use the base fill.
            base.OnFillBarBackground(vd);
        }
        /// <summary>
        /// Occurs when the background of a multi-page frame needs to be drawn.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The ControlVisualDef object containing information for drawing.
        /// </param>
        public override void OnFillBackground(ControlVisualDef vd)
        {
            base.OnFillBackground(vd);
        }

        /// <summary>
        /// Occurs when the default category button needs to be drawn in Tasks view.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The DrawButtonDef object containing information of the current category button.
        /// </param>
        public override void OnDrawDefaultCategoryButton(DrawButtonDef vd)
        {
            Rectangle buttonRect = vd.RectArea;
            vd.Graphics.DrawLine(PenSeparator, new Point(buttonRect.Right, buttonRect.Top), new Point(buttonRect.Right, buttonRect.Bottom));
            // Highlight and pressed fills are inset 3 px horizontally and 2 px vertically, inside
            // the separator line drawn on the right edge.
            buttonRect.Inflate(-3, -2);
            Color pressedColor = Color.FromArgb(240, 240, 240);
            Color highlightColor = Color.FromArgb(230, 230, 230);
            if (m_Office2016Style == Office2016Style.Colorful)
            {
                pressedColor = Color.FromArgb(174, 174, 174);
            }

            if (IsDarkTheme())
            {
                highlightColor = Color.FromArgb(157, 157, 157);
                pressedColor = Color.FromArgb(153, 153, 153);
            }

            Rectangle rectArea = vd.RectArea;
            // A 26 px image box is centered horizontally and placed 3 px from the top. For
            // example, a width of 80 gives an X offset of 80/2-13 = 27.
            int num = rectArea.Width / 2 - 13;
            int num2 = rectArea.X + num;
            int num3 = rectArea.Y + 3;
            Rectangle imageRect = new Rectangle(num2, num3, 26, 26);
            using (SolidBrush imageBrush = new SolidBrush(m_visualData.ClrBarHilite))
            {
                // Hover gets the highlight fill only while not dropped down. The dropped-down
                // state gets the pressed fill. The image box is drawn in every state.
                if (vd.Highlighted && !vd.IsDroppedDown)
                {
                    using (SolidBrush highlightBrush = new SolidBrush(highlightColor))
                    {
                        vd.Graphics.FillRectangle(highlightBrush, buttonRect);
                        vd.Graphics.FillRectangle(imageBrush, imageRect);
                        vd.Graphics.DrawRectangle(PenSeparator, imageRect);
                    }
                }
                else
                {
                    if (vd.IsDroppedDown)
                    {
                        using (SolidBrush pressedBrush = new SolidBrush(pressedColor))
                        {
                            vd.Graphics.FillRectangle(pressedBrush, buttonRect);
                        }
                    }
                    vd.Graphics.FillRectangle(imageBrush, imageRect);
                    vd.Graphics.DrawRectangle(PenSeparator, imageRect);
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Occurs when a ribbon category tab needs to be drawn.
        /// Returns the text color of a ribbon tab.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The DrawRibbonCategoryTabDef object containing information for drawing.
        /// </param>
        ///
        /// <returns> The text color of a drawn ribbon tab. </returns>
        public override Color OnDrawRibbonCategoryTab(DrawRibbonCategoryTabDef vd)
        {
            // White returns the base result. Other styles also run the base painting first and
            // then paint over it.
            if (m_Office2016Style == Office2016Style.White)
            {
                Color result = base.OnDrawRibbonCategoryTab(vd);
                return result;
            }

            base.OnDrawRibbonCategoryTab(vd);
            // A tab counts as active when it is selected and the ribbon body is shown, or when it
            // is dropped down while the elements are hidden.
            bool isActive = vd.Active && (!vd.RibbonHideElements || vd.IsDroppedDown);
            bool isHighlighted = vd.Highlighted && !vd.IsDroppedDown;
            bool hasCategoryColor = vd.CategoryColor != FenvaVo.Shared.RibbonContextCategoryColor.None;
            // Pressed tabs get the category fill before the state-based painting below.
            if (vd.Pressed)
            {
                Rectangle pressedRect = vd.RectArea;
                vd.Graphics.FillRectangle(BrushRibbonCategoryFill, pressedRect);
            }

            Color textColor;
            using (FenvaVo.Shared.DrawManager drawManager = new FenvaVo.Shared.DrawManager(vd.Graphics))
            {
                if (isActive)
                {
                    textColor = ColorAccentText;
                    if (m_Office2016Style == Office2016Style.DarkGray)
                    {
                        textColor = Color.FromArgb(0, 0, 0);
                    }
                }
                else
                {
                    Rectangle rectArea = vd.RectArea;
                    // Contextual tabs, those with a page color, get a dark fill in DarkGray and a
                    // 0.1-darkened accent in the other styles.
                    if (hasCategoryColor)
                    {
                        Color categoryColor;
                        if (IsDarkTheme())
                        {
                            categoryColor = Color.FromArgb(54, 54, 54);
                        }
                        else
                        {
                            categoryColor = FenvaVo.Shared.DrawManager.ColorMakeDarker(VisualManagerVS2013.ColorAccent, 0.1);
                        }
                        using (SolidBrush categoryBrush = new SolidBrush(categoryColor))
                        {
                            vd.Graphics.FillRectangle(categoryBrush, rectArea);
                        }
                    }

                    if (isHighlighted)
                    {
                        vd.Graphics.FillRectangle(BrushAccentHighlight, rectArea);
                        if (m_Office2016Style == Office2016Style.DarkGray)
                        {
                            textColor = Color.FromArgb(255, 255, 255);
                        }
                        else
                        {
                            textColor = ColorAccentLight;
                        }
                    }
                    else if (vd.RibbonHideElements)
                    {
                        textColor = ColorAccentText;
                    }
                    else
                    {
                        textColor = Color.FromArgb(255, 255, 255);
                    }
                }
                GC.KeepAlive(this);
            }
            return textColor;
        }  

        /// <summary>
        /// Occurs when a visual manager have to know whether the current ribbon back stage has white background.
        /// Returns true if the current ribbon back stage has white background.
        /// </summary>
        ///
        /// <returns> True if the current ribbon back stage has white background, else returns false. </returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsRibbonBackstageWhiteBackground()
        {
            return false;
        }


        /// <summary>
        /// Occurs when a visual manager have to know whether the ribbon system icon needs to be drawn.
        /// Returns true if the ribbon system icon needs to be drawn.
        /// </summary>
        ///
        /// <returns> True if the ribbon system icon needs to be drawn, else returns false. </returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsDrawRibbonSystemIcon()
        {
            return false;
        }

        /// <summary>
        /// Occurs when a button created in a ribbon needs to be drawn.
        ///
        /// </summary>
        /// <param name="vd">
        ///  The DrawButtonDef object containing information for drawing.
        /// </param>
        /// <returns> The text color of a drawn button. </returns>
        public override Color OnFillRibbonButton(DrawButtonDef vd)
        {
            // The base interior is always drawn. An accent border is added only for enabled,
            // highlighted or pressed buttons that are not on the QAT.
            OnFillButtonInterior(vd);
            FenvaVo.Shared.DrawManager drawManager = null;

            if (vd.Highlighted || vd.Pressed)
            {
                if (!vd.IsDisabled && !FenvaVo.Shared.GlobalUtils.IsInstanceOfType(vd.ButtonParent, FenvaVo.Shared.ObjectName.RibbonQATName, false))
                {

                    Rectangle buttonRect = vd.RectArea;

                    FenvaVo.Shared.DrawManager drawManager2 = new FenvaVo.Shared.DrawManager(vd.Graphics);
                    bool disposing = false;
                    try
                    {
                        FenvaVo.Shared.DrawManager drawManager3 = drawManager2;
                        drawManager = drawManager2;
                        Rectangle rect = buttonRect;
                        Color color = VisualManagerVS2013.ColorAccent;
                        drawManager3.Draw3dRect(rect, color, color);
                        disposing = true;
                    }
                    finally
                    {
                        if (!disposing)
                        {
                            drawManager.Dispose();
                        }
                    }
                    drawManager.Dispose();
                }
            }
            GC.KeepAlive(this);
            // Returns Color.Empty for every state, so the caller must supply the text color.
            return Color.Empty;
        }

        #region Status bar
        /// <summary>
        /// Check if the ribbon status bar is dark. Returns True 
        /// if the ribbon status bar is dark.
        /// 
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsRibbonStatusBarDark()
        {
            // White and DarkGray report a dark ribbon status bar. Colorful does not.
            return m_Office2016Style != Office2016Style.Colorful;
        }

        /// <summary>
        /// Occurs when ribbon status bar needs to be drawn.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The DrawRibbonStatusBarDef object containing information for drawing.
        /// </param>
        public override void OnFillRibbonStatusBarBackground(DrawRibbonStatusBarDef vd)
        {
            Rectangle fillRect;
            SolidBrush darkBrush = null;
            SolidBrush lightBrush = null;
            SolidBrush accentBrush = null;
            Rectangle rectArea = vd.RectArea;
            fillRect = rectArea;
            if (m_Office2016Style == Office2016Style.Colorful)
            {
                // Colorful insets the fill 1 px on each side and 4 px at the bottom. For example,
                // (0,0,200,24) becomes (1,0,198,20).
                Rectangle rectangle = new Rectangle(rectArea.X + 1, rectArea.Y, rectArea.Width - 2, rectArea.Height - 4);
                fillRect = rectangle;
            }

            if (m_Office2016Style == Office2016Style.White)
            {
                SolidBrush brush = new SolidBrush(VisualManagerVS2013.ColorAccent);
                bool disposing = false;
                try
                {
                    accentBrush = brush;
                    vd.Graphics.FillRectangle(accentBrush, fillRect);
                    GC.KeepAlive(this);
                    disposing = true;
                }
                finally
                {
                    if (!disposing)
                    {
                        accentBrush.Dispose();
                    }
                }
                accentBrush.Dispose();
                return;
            }

            if (!IsDarkTheme())
            {
                SolidBrush brush2 = new SolidBrush(m_visualData.ClrBarLight);
                bool disposing2 = false;
                try
                {
                    lightBrush = brush2;
                    vd.Graphics.FillRectangle(lightBrush, fillRect);
                    disposing2 = true;
                }
                finally
                {
                    if (!disposing2)
                    {
                        lightBrush.Dispose();
                    }
                }
                lightBrush.Dispose();

                GC.KeepAlive(this);
            }
            else
            {
                SolidBrush brush3 = new SolidBrush(Color.FromArgb(85, 85, 85));
                bool disposing3 = false;
                try
                {
                    darkBrush = brush3;
                    vd.Graphics.FillRectangle(darkBrush, fillRect);
                    disposing3 = true;
                }
                finally
                {
                    if (!disposing3)
                    {
                        darkBrush.Dispose();
                    }
                }
                darkBrush.Dispose();
                GC.KeepAlive(this);
                return;
            }
        }

        /// <summary>
        /// Occurs when ribbon status bar pane needs to be drawn.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The DrawButtonDef object containing information for drawing.
        /// </param>
        /// <param name="isExtended">
        ///  A Boolean flag indicating if the pane is extended.
        /// </param>
        /// <returns> The text color of a drawn button. </returns>
        public override Color OnFillRibbonStatusBarPane(DrawButtonDef vd, [MarshalAs(UnmanagedType.U1)] bool isExtended)
        {
            SolidBrush checkedBrush = null;
            SolidBrush highlightBrush = null;
            SolidBrush pressedBrush = null;
            // White uses the base. For the others: pressed-hover gets the dark shadow, hover or
            // checked gets the shadow, and an idle pane gets no fill.
            if (m_Office2016Style == Office2016Style.White)
            {
                Color result = base.OnFillRibbonStatusBarPane(vd, isExtended);
                return result;
            }

            Rectangle rectArea = vd.RectArea;
            SolidBrush brush;
            SolidBrush brush2;
            SolidBrush brush3;
            if (vd.Highlighted)
            {
                if (vd.Pressed)
                {
                    brush = new SolidBrush(m_visualData.ClrBarDkShadow);
                    bool disposing = false;
                    try
                    {
                        pressedBrush = brush;
                        vd.Graphics.FillRectangle(pressedBrush, rectArea);
                        disposing = true;
                    }
                    finally
                    {
                        if (!disposing)
                        {
                            pressedBrush.Dispose();
                        }
                    }
                    pressedBrush.Dispose();
                }
                else
                {
                    brush2 = new SolidBrush(m_visualData.ClrBarShadow);
                    bool disposing2 = false;
                    try
                    {
                        highlightBrush = brush2;
                        vd.Graphics.FillRectangle(highlightBrush, rectArea);
                        disposing2 = true;
                    }
                    finally
                    {
                        if (!disposing2)
                        {
                            highlightBrush.Dispose();
                        }
                    }
                    highlightBrush.Dispose();
                }
            }
            else if (vd.Checked)
            {
                brush3 = new SolidBrush(m_visualData.ClrBarShadow);
                bool disposing3 = false;
                try
                {
                    checkedBrush = brush3;
                    vd.Graphics.FillRectangle(checkedBrush, rectArea);
                    disposing3 = true;
                }
                finally
                {
                    if (!disposing3)
                    {
                        checkedBrush.Dispose();
                    }
                }
                checkedBrush.Dispose();
            }

            GC.KeepAlive(this);
            Color textColor;
            // Colorful panes use the bar text color. White and DarkGray use the light menu color,
            // which matches their dark status bar.
            if (m_Office2016Style == Office2016Style.Colorful)
            {
                textColor = m_visualData.ClrBarText;
            }
            else
            {
                textColor = ColorMenuLight;
            }
            return (textColor);
        }
        #endregion Status bar

        #region Caption on ribbon
        /// <summary>
        /// Occurs when frame caption of a ribbon needs to be drawn.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The NcPaintDef object containing information for drawing.
        /// </param>
        public override void OnDrawRibbonCaption(NcPaintDef vd)
        {
            SolidBrush backstageBrush = null;
            SolidBrush shadowBrush = null;
            Rectangle rectArea = vd.RectArea;
            // Widens the area by the side borders and extends it up over the top border, so the
            // caption fill reaches the window edges.
            rectArea.Inflate(vd.Borders.Width, 0);
            rectArea.Y -= vd.Borders.Height;
            rectArea.Height += vd.Borders.Height;

            if (!FenvaVo.Shared.GlobalSettings.IsBackStageMode)
            {
                Office2016Style style = m_Office2016Style;
                if (style == Office2016Style.Colorful)
                {
                    vd.Graphics.FillRectangle(BrushCaption, rectArea);
                    GC.KeepAlive(this);
                    return;
                }

                if (style == Office2016Style.DarkGray)
                {
                    SolidBrush brush = new SolidBrush(m_visualData.ClrBarShadow);
                    bool disposing = false;
                    try
                    {
                        shadowBrush = brush;
                        vd.Graphics.FillRectangle(shadowBrush, rectArea);
                        GC.KeepAlive(this);
                        disposing = true;
                    }
                    finally
                    {
                        if (!disposing)
                        {
                            shadowBrush.Dispose();
                        }
                    }
                    shadowBrush.Dispose();
                    return;
                }

                // White outside backstage uses the base caption.
                base.OnDrawRibbonCaption(vd);
            }
            else
            {
                // The backstage caption is white. Colorful uses a light gray and DarkGray the
                // dialog background.
                Color white;
                SolidBrush brush2 = new SolidBrush(Color.White);
                bool disposing2 = false;
                try
                {
                    backstageBrush = brush2;
                    if (m_Office2016Style == Office2016Style.Colorful)
                    {
                        white = Color.FromArgb(241, 241, 241);
                        backstageBrush.Color = white;
                    }

                    if (m_Office2016Style == Office2016Style.DarkGray)
                    {
                        backstageBrush.Color = ColorDlgBackground;
                    }

                    vd.Graphics.FillRectangle(backstageBrush, rectArea);
                    GC.KeepAlive(this);
                    disposing2 = true;
                }
                finally
                {
                    if (!disposing2)
                    {
                        backstageBrush.Dispose();
                    }
                }
                backstageBrush.Dispose();
                return;
            }

        }

        /// <summary>
        /// Occurs when draws the frame caption text on the ribbon.
        /// </summary>
        /// <param name="vd">
        /// The NcPaintDef object containing information for drawing.
        /// </param>
        public override void OnDrawRibbonCaptionText(NcPaintDef vd)
        {
            Rectangle rectArea = vd.RectArea;

            TextFormatFlags format = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping;
            // Outside backstage the title is centered. In backstage it is left-aligned and starts
            // no further left than X = 176.
            if (!FenvaVo.Shared.GlobalSettings.IsBackStageMode)
            {
                format = TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping;
            }
            else if (rectArea.X < 176)
            {
                rectArea.X = 176;
            }

            Font captionFont = SystemFonts.CaptionFont;
            if (m_Office2016Style != Office2016Style.White)
            {
                // Colorful and DarkGray draw the title white on the colored caption, or light gray
                // when inactive. In backstage they use the frame text colors, except DarkGray,
                // which keeps white or light gray.
                if (!FenvaVo.Shared.GlobalSettings.IsBackStageMode)
                {

                    Color col;
                    if (vd.Active)
                    {
                        col = Color.White;
                    }

                    else
                    {
                        col = Color.LightGray;
                    }
                    TextRenderer.DrawText(vd.Graphics, vd.CaptionText, captionFont, rectArea, col, format);
                }

                else
                {
                    Color color;
                    if (vd.Active)
                    {
                        color = VisualManagerVS2013.ColorFrameTextActive;
                    }

                    else
                    {
                        color = VisualManagerVS2013.ColorFrameTextInactive;
                    }
                    Color cR2 = color;
                    if (IsDarkTheme())
                    {
                        Color color2;
                        if (vd.Active)
                        {
                            color2 = Color.White;
                        }

                        else
                        {
                            color2 = Color.LightGray;
                        }
                        cR2 = color2;
                    }


                    TextRenderer.DrawText(vd.Graphics, vd.CaptionText, captionFont, rectArea, cR2, format);
                }
                GC.KeepAlive(this);
            }
            else
            {
                Color color3;
                if (vd.Active)
                {
                    color3 = VisualManagerVS2013.ColorFrameTextActive;
                }

                else
                {
                    color3 = VisualManagerVS2013.ColorFrameTextInactive;
                }
                TextRenderer.DrawText(vd.Graphics, vd.CaptionText, captionFont, rectArea, color3, format);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Occurs when the QAT background on a ribbon needs to be drawn.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The DrawRibbonQATBackDef object containing information for drawing.
        /// </param>
        public override void OnDrawRibbonQATBackground(DrawRibbonQATBackDef vd)
        {

            // Fills the QAT band with the dialog background only when it sits below the ribbon in
            // Colorful or DarkGray. A band below an expanded ribbon is grown 2 px up and down.
            if (m_Office2016Style != Office2016Style.White && !vd.IsQATAboveRibbon)
            {
                Rectangle rectangle = vd.RectArea;
                if (!vd.IsRibbonMinimized)
                {
                    rectangle.Inflate(0, 2);
                }
                vd.Graphics.FillRectangle(BrushDlgBackground, rectangle);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Occurs when the minimize image needs to be drawn.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The VisualizationDefBase object containing information for drawing.
        /// </param>
        /// <param name="bMinimized">  
        /// Flag which determines whether ribbon is minimized.
        /// </param>
        public override void OnDrawRibbonMinimizeButtonImage(VisualizationDefBase vd, [MarshalAs(UnmanagedType.U1)] bool bMinimized)
        {
            if (m_Office2016Style == Office2016Style.White)
            {
                base.OnDrawRibbonMinimizeButtonImage(vd, bMinimized);
            }
            else
            {
                Rectangle rectArea = vd.RectArea;
                // Centers the internal image in the area. For example, a 24 px area with a 16 px
                // image gives an offset of 4 on each axis.
                Size sizeImage = FenvaVo.Shared.InternalImages.GetSize(true);

                int num = (rectArea.Height - sizeImage.Height) / 2;
                int num2 = (rectArea.Width - sizeImage.Width) / 2;
                Point point = new Point(rectArea.Left + num2, rectArea.Top + num);
                bool flag = false;
                object tag = vd.Tag;
                // When the Tag is set, it must be a boxed bool, or the cast throws. Only Colorful
                // uses it, to draw the ImageDkGray image.
                if (tag != null)
                {
                    flag = (bool)tag;
                }

                FenvaVo.Shared.IMAGE_STATE paneNormal = Shared.IMAGE_STATE.ImageBlack;
                if (flag && m_Office2016Style == Office2016Style.Colorful)
                {
                    paneNormal = Shared.IMAGE_STATE.ImageDkGray;
                }
                if (bMinimized)
                {
                    FenvaVo.Shared.InternalImages.Draw(vd.Graphics, FenvaVo.Shared.IMAGES_IDS.RB_MINIMIZE, point, paneNormal, true);
                }
                else
                {
                    FenvaVo.Shared.InternalImages.Draw(vd.Graphics, FenvaVo.Shared.IMAGES_IDS.RB_MAXIMIZE, point, paneNormal, true);
                }
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Occurs when the text color of a ribbon quick access toolbar button needs to be drawn.
        /// </summary>
        ///
        /// <param name="vd">
        /// The DrawButtonDef object containing information for drawing.
        /// </param>
        /// <param name="qatAboveRibbon">
        /// The value of the Quick Acess Toolbar position.
        /// </param>
        /// <param name="popupQAT">
        /// The value of the popup quick access toolbar flag.
        /// </param> 
        public override Color GetQATButtonTextColor(DrawButtonDef vd, [MarshalAs(UnmanagedType.U1)] bool qatAboveRibbon, [MarshalAs(UnmanagedType.U1)] bool popupQAT)
        {
            // A QAT on the caption, which is not the popup, uses white text on the colored
            // caption, or gray when disabled.
            if (qatAboveRibbon && !popupQAT && m_Office2016Style != Office2016Style.White)
            {
                if (vd.IsDisabled)
                {
                    Color ColorText = Color.Gray;
                    GC.KeepAlive(this);
                    return ColorText;
                }

                Color white = Color.White;
                GC.KeepAlive(this);
                return white;
            }

            // DarkGray uses white or gray text except in the popup QAT, which takes the toolbar
            // colors.
            if (IsDarkTheme())
            {
                if (popupQAT)
                {
                    return GetToolbarButtonTextColor(vd);
                }

                Color color;
                if (vd.IsDisabled)
                {
                    color = Color.Gray;
                }

                else
                {
                    color = Color.White;
                }
                GC.KeepAlive(this);
                return color;
            }
            GC.KeepAlive(this);
            return GetToolbarButtonTextColor(vd);
        }

        #endregion
        /// <summary>
        /// Occurs when the Keytip control interior needs to be drawn.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The KeyTipDrawDef object containing information for drawing.
        /// </param>
        public override Color OnFillKeyTip(KeyTipDrawDef vd)
        {
            SolidBrush grayBrush = null;
            SolidBrush yellowBrush = null;
            // DarkGray keytips are drawn in black on yellow. Other styles use white on dark gray.
            if (IsDarkTheme())
            {
                Color color = Color.FromArgb(0, 0, 0);
                SolidBrush brush = new SolidBrush(Color.FromArgb(255, 214, 51));
                bool disposing = false;
                try
                {
                    yellowBrush = brush;
                    Rectangle rectArea = vd.RectArea;
                    vd.Graphics.FillRectangle(yellowBrush, rectArea);
                    Color color2 = Color.FromArgb(0, 0, 0);
                    color = color2;
                    disposing = true;
                }
                finally
                {
                    if (!disposing)
                    {
                        yellowBrush.Dispose();
                    }
                }
                yellowBrush.Dispose();
                Color result = color;
                GC.KeepAlive(this);
                return result;
            }
            SolidBrush brush2 = new SolidBrush(Color.FromArgb(82, 82, 82));
            bool disposing2 = false;
            Color result2;
            try
            {
                grayBrush = brush2;
                Rectangle get_RectArea = vd.RectArea;
                vd.Graphics.FillRectangle(grayBrush, get_RectArea);
                result2 = Color.White;
                disposing2 = true;
            }
            finally
            {
                if (!disposing2)
                {
                    grayBrush.Dispose();
                }
            }
            grayBrush.Dispose();
            Color color3 = result2;
            GC.KeepAlive(this);
            return color3;
        }

        /// <summary>
        /// Occurs when the text color of a contextual category group needs to be drawn.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The DrawRibbonCategoryDef object containing information for drawing.
        /// </param>
        ///
        /// <returns> The text color of a drawn ribbon tab. </returns>
        public override Color OnDrawRibbonContextCategoryGroup(DrawRibbonCategoryDef vd)
        {
            SolidBrush groupBrush = null;
            Color result;

            Rectangle get_RectArea;

            // An empty color means the category has no context color. Only the returned text color
            // matters then, and nothing is filled.
            Color categoryColor = RibbonContextCategoryColorToRGB(vd.CategoryColor);
            get_RectArea = vd.RectArea;
            if (categoryColor.IsEmpty)
            {
                Color emptyTextColor;
                if (IsDarkTheme())
                {
                    Color color = Color.White;
                    GC.KeepAlive(this);
                    return color;
                }

                if (IsDarkTheme())
                {
                    Color color2 = Color.FromArgb(159, 159, 159);
                    emptyTextColor = color2;
                }

                else
                {
                    Color lighterColor = FenvaVo.Shared.DrawManager.ColorMakeLighter(VisualManagerVS2013.ColorAccent, 0.9);
                    emptyTextColor = lighterColor;
                }

                Color color3 = emptyTextColor;
                GC.KeepAlive(this);
                return color3;
            }

            // White with a context color uses the base painting.
            if (m_Office2016Style == Office2016Style.White)
            {
                result = base.OnDrawRibbonContextCategoryGroup(vd);
                return result;
            }

            Color fillColor;
            // Uses the same fill as contextual tabs in OnDrawRibbonCategoryTab, so the group and
            // its tabs match.
            if (IsDarkTheme())
            {
                Color color4 = Color.FromArgb(54, 54, 54);
                fillColor = color4;
            }

            else
            {
                Color darkerColor = FenvaVo.Shared.DrawManager.ColorMakeDarker(VisualManagerVS2013.ColorAccent, 0.1);
                fillColor = darkerColor;
            }

            Color color5 = fillColor;
            SolidBrush brush = new SolidBrush(color5);
            bool disposing = false;
            Color result2;
            try
            {
                groupBrush = brush;
                vd.Graphics.FillRectangle(groupBrush, get_RectArea);
                if (IsDarkTheme())
                {
                    result2 = Color.FromArgb(159, 159, 159);
                }

                else
                {
                    result2 = FenvaVo.Shared.DrawManager.ColorMakeLighter(VisualManagerVS2013.ColorAccent, 0.9);
                }

                disposing = true;
            }
            finally
            {
                if (!disposing)
                {
                    groupBrush.Dispose();
                }
            }
            groupBrush.Dispose();
            Color color7 = result2;
            GC.KeepAlive(this);
            return color7;
        }

        /// <summary>
        /// Occurs when a visual manager needs to draw a separator.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The VisualizationDefBase object containing information for drawing.
        /// </param>
        public override void OnDrawRibbonSeparator(VisualizationDefBase vd)
        {
            Pen separatorPen = null;
            Rectangle rectArea = vd.RectArea;
            Color separatorColor;
            if (IsDarkTheme())
            {
                separatorColor = ColorSeparator;
            }

            else
            {
                separatorColor = ColorMenuSeparator;
            }

            Pen pen = new Pen(separatorColor);
            bool disposing = false;
            try
            {
                separatorPen = pen;
                // A vertical line along the area's left edge.
                Point startPoint = rectArea.Location;
                Point point = new Point(rectArea.Left, rectArea.Bottom);
                vd.Graphics.DrawLine(separatorPen, startPoint, point);
                disposing = true;
            }
            finally
            {
                if (!disposing)
                {
                    separatorPen.Dispose();
                }
            }
            separatorPen.Dispose();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Occurs when fills the background on a backstage view command area.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The VisualizationDefBase object containing information for drawing.
        /// </param>
        public override void OnFillBackstageViewCommandsArea(VisualizationDefBase vd)
        {
            // Only DarkGray paints the command area and close button with the caption brush. Other
            // styles use the base.
            if (m_Office2016Style == Office2016Style.DarkGray)
            {
                Rectangle rectArea = vd.RectArea;
                vd.Graphics.FillRectangle(BrushCaption, rectArea);
                GC.KeepAlive(this);
            }
            else
            {
                base.OnFillBackstageViewCommandsArea(vd);
            }
        }

        /// <summary>
        /// Occurs when colors a BackStageView close button on ribbon page.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The DrawButtonDef object containing information for drawing.
        /// </param>
        public override void OnFillRibbonBackstageCloseButton(DrawButtonDef vd)
        {
            if (m_Office2016Style == Office2016Style.DarkGray)
            {
                Rectangle rectArea = vd.RectArea;
                vd.Graphics.FillRectangle(BrushCaption, rectArea);
                GC.KeepAlive(this);
            }
            else
            {
                base.OnFillRibbonBackstageCloseButton(vd);
            }
        }

        public override void OnFillBackstageMiniPanel(VisualizationDefBase vd)
        {
            SolidBrush panelBrush = null;
            SolidBrush brush = new SolidBrush(GetBackstageSmartPanelBackColor());
            bool disposing = false;
            try
            {
                panelBrush = brush;
                Rectangle rectArea = vd.RectArea;
                vd.Graphics.FillRectangle(panelBrush, rectArea);
                disposing = true;
            }
            finally
            {
                if (!disposing)
                {
                    panelBrush.Dispose();
                }
            }
            panelBrush.Dispose();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Retrieves the color of the text item in the headline.
        /// </summary>
        /// <returns> The text color of an item in the headline. </returns>
        public override Color GetBackstageHeadlineTextColor()
        {
            if (IsDarkTheme())
            {
                Color result = Color.White;
                GC.KeepAlive(this);
                return result;
            }

            Color dimGray = Color.DimGray;
            GC.KeepAlive(this);
            return dimGray;
        }

        /// <summary>
        /// Occurs when draws the background of the backstage headline text.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The VisualizationDefBase object containing information for drawing.
        /// </param>
        public override void OnFillBackstageHeadlineBackground(VisualizationDefBase vd)
        {
            SolidBrush headlineBrush = null;
            SolidBrush brush = new SolidBrush(GetBackstageSmartPanelBackColor());
            bool disposing = false;
            try
            {
                headlineBrush = brush;
                Rectangle rectArea = vd.RectArea;
                vd.Graphics.FillRectangle(headlineBrush, rectArea);
                disposing = true;
            }
            finally
            {
                if (!disposing)
                {
                    headlineBrush.Dispose();
                }
            }
            headlineBrush.Dispose();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Retrieves the button text color of the backstage page.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The DrawButtonDef object containing information for drawing.
        /// </param>
        /// <param name="isSeparator">
        ///  A Boolean flag indicating whether the button is a separator.
        /// </param>
        /// <returns> The button text color of the backstage page </returns>
        public override Color GetBackstagePageButtonTextColor(DrawButtonDef vd, [MarshalAs(UnmanagedType.U1)] bool isSeparator)
        {
            if (isSeparator)
            {
                return VisualManagerVS2013.ColorAccent;
            }

            // DarkGray page buttons have white text only when idle. Hover, pressed and checked
            // states take the base colors.
            if (IsDarkTheme() && !vd.Highlighted && !vd.Pressed && !vd.Checked)
            {
                Color result = Color.White;
                GC.KeepAlive(this);
                return result;
            }

            GC.KeepAlive(this);
            return base.GetBackstagePageButtonTextColor(vd, false);
        }

        /// <summary>
        /// Retrieves the color of the button text color in the backstage page.
        /// </summary>
        /// <returns> The color of the button text color in the backstage page. </returns>
        public override Color GetBackstageButtonTextColor()
        {
            Color result = Color.Black;
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Retrieves the description color of the button text color in the backstage page.
        /// </summary>
        /// <returns> The description color of the button text color in the backstage page. </returns>
        public override Color GetBackstageButtonDescriptionColor()
        {
            Color color;
            // DarkGray returns black here while most backstage text is white.
            if (IsDarkTheme())
            {
                color = Color.Black;
            }

            else
            {
                color = Color.FromArgb(111, 111, 111);
            }
            GC.KeepAlive(this);
            return color;
        }

        /// <summary>
        /// Retrieves the color of the backstage description.
        /// </summary>
        /// <returns>  The color of the backstage description. </returns>
        public override Color GetBackstageDescriptionColor()
        {
            if (IsDarkTheme())
            {
                Color result = Color.White;
                GC.KeepAlive(this);
                return result;
            }

            GC.KeepAlive(this);
            return m_visualData.ClrGrayedText;
        }

        #endregion

        #region COMMON CONTROLS Area
        /// <summary>
        /// Occurs when a gripper of a bar needs to be drawn.
        /// 
        /// </summary>
        /// 
        /// <param name="vd">  : The ControlVisualDef object containing information for drawing.</param>
        public override void OnDrawBarGripper(ControlVisualDef vd)
        {
            // DarkGray draws a 4 px gripper strip of 2x2 dots at the right edge, or at the bottom
            // edge when vertical.
            if (m_Office2016Style == Office2016Style.DarkGray)
            {
                Graphics graphics = vd.Graphics;
                bool isHorizontal = vd.IsHorizontal;
                Rectangle rectArea = vd.RectArea;
                if (isHorizontal)
                {
                    rectArea.X = rectArea.Right - 4;
                }

                else
                {
                    rectArea.Y = rectArea.Bottom - 4;
                }

                // Toolbar grippers are shortened to the image height within the button. The margin
                // is clamped at 0 when the image is larger than the button.
                if (vd.IsInstanceOfType(FenvaVo.Shared.ObjectName.ToolBarName, false))
                {
                    if (isHorizontal)
                    {
                        int verticalMargin = Math.Max(0, (vd.ButtonSize.Height - vd.ImageSize.Height) / 2);
                        rectArea.Inflate(0, -verticalMargin);
                    }

                    else
                    {
                        int horizontalMargin = Math.Max(0, (vd.ButtonSize.Width - vd.ImageSize.Width) / 2);
                        rectArea.Inflate(-horizontalMargin, 0);
                    }
                }

                int dotCount;
                if (isHorizontal)
                {
                    // One dot every 4 px starting at offset 2. For example, a height of 22 gives
                    // (22-2)/4 = 5 dots at offsets 2, 6, 10, 14 and 18.
                    dotCount = (rectArea.Height - 2) / 4;
                }
                
                else
                {
                    dotCount = (rectArea.Width - 2) / 4;
                }

                int offset = 2;
                for (int i = 0; i < dotCount; i++)
                {
                    int x;
                    int y;
                    if (isHorizontal)
                    {
                        x = rectArea.Left;
                        y = rectArea.Top + offset;
                    }
                    else
                    {
                        x = rectArea.Left + offset;
                        y = rectArea.Top;
                    }
                    using (SolidBrush gripperBrush = new SolidBrush(ColorGripper))
                    {
                        graphics.FillRectangle(gripperBrush, x, y, 2, 2);
                    }
                    offset += 4;
                }
                GC.KeepAlive(this);
            }
            else
            {
                base.OnDrawBarGripper(vd);
            }
        }


        /// <summary>
        /// Occurs when the background of a menu label needs to be drawn.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The VisualizationDefBase object containing information for drawing.
        /// </param>
        public override void OnDrawMenuLabel(VisualizationDefBase vd)
        {
            SolidBrush labelBrush = null;
            if (m_Office2016Style == Office2016Style.DarkGray)
            {
                Rectangle rectArea = vd.RectArea;
                SolidBrush brush = new SolidBrush(Color.FromArgb(224, 224, 224));
                bool disposing = false;
                try
                {
                    labelBrush = brush;
                    vd.Graphics.FillRectangle(labelBrush, rectArea);
                    disposing = true;
                }
                finally
                {
                    if (!disposing)
                    {
                        labelBrush.Dispose();
                    }
                }
                labelBrush.Dispose();
                GC.KeepAlive(this);
                return;
            }

            base.OnDrawMenuLabel(vd);
        }


        /// <summary>
        /// Occurs when a gallery needs to be drawn.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The VisualizationDefBase object containing information for drawing.
        /// </param>
        /// <param name="compactMode">
        /// A Boolean flag indicating compact mode.
        /// </param>
        public override void OnDrawGalleryBorder(VisualizationDefBase vd, [MarshalAs(UnmanagedType.U1)] bool compactMode)
        {
            object tag = vd.Tag;
            // The Tag must be a non-null boxed bool. Unboxing a null or another type throws. When
            // it is true, no border is drawn.
            bool bDotNet2003Look = (bool)tag;
            if (!bDotNet2003Look)
            {
                base.OnDrawGalleryBorder(vd, compactMode);
            }
        }

        /// <summary>
        /// Occurs when the check flag needs to be drawn in menu in classic mode.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The DrawButtonDef object containing information for drawing.
        /// </param>
        /// <param name="pointCheck">
        ///  The location where to draw the image
        /// </param>
        /// <param name="checkType">
        ///  The checkbox id.
        /// </param>
        public override void OnDrawMenuCheck(DrawButtonDef vd, Point pointCheck, FenvaVo.Shared.IMAGES_IDS checkType)
        {
            // Displays with 8 bits per pixel or fewer use the base check drawing.
            if (FenvaVo.Shared.GlobalSettings.BitsPerPixel <= 8)
            {
                base.OnDrawMenuCheck(vd, pointCheck, checkType);
            }
            else
            {
                // Enabled checks use the ImageDkGray image, highlighted ones ImageLtGray, and disabled
                // ones ImageGray.
                FenvaVo.Shared.IMAGE_STATE flat = FenvaVo.Shared.IMAGE_STATE.ImageDkGray;
                if (vd.IsDisabled)
                {
                    flat = FenvaVo.Shared.IMAGE_STATE.ImageGray;
                }
                else if (vd.Highlighted)
                {
                    flat = FenvaVo.Shared.IMAGE_STATE.ImageLtGray;
                }
                FenvaVo.Shared.InternalImages.Draw(vd.Graphics, checkType, pointCheck, flat, true);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Occurs when fills the background on a dropped down command list and returns the text color of the items.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The VisualizationDefBase object containing information for drawing.
        /// </param>
        /// <param name="selected">
        ///  A Boolean flag indicating whether the cursor is over the item.
        /// </param>
        /// <param name="imageWidth">
        ///  An integer defining the image width.
        /// </param>
        /// <param name="ribbonApplication">
        ///  A Boolean flag defining if it is a ribbon application.
        /// </param>
        /// <returns> the text color of the items on a dropped down command list </returns>
        public override Color OnFillCommandsListBackground(VisualizationDefBase vd, [MarshalAs(UnmanagedType.U1)] bool selected, int imageWidth, [MarshalAs(UnmanagedType.U1)] bool ribbonApplication)
        {
            SolidBrush selectedBrush = null;
            Rectangle itemRect = vd.RectArea;
            Color textColor = Color.FromArgb(0, 0, 0);
            GetMenuImageMargin();

            if (selected)
            {
                // A selected row is stretched to start at X = 0 while keeping its right edge. For
                // example, X 30 with width 100 becomes X 0 with width 130.
                itemRect.Width += itemRect.Left;
                itemRect.X = 0;
                SolidBrush brush = new SolidBrush(ColorAccentLight);
                bool disposing = false;
                try
                {
                    selectedBrush = brush;
                    vd.Graphics.FillRectangle(selectedBrush, itemRect);
                    disposing = true;
                }
                finally
                {
                    if (!disposing)
                    {
                        selectedBrush.Dispose();
                    }
                }
                selectedBrush.Dispose();
            }
            else
            {
                vd.Graphics.FillRectangle(BrushBarBkgnd, itemRect);
            }

            GC.KeepAlive(this);
            return textColor;
        }

        /// <summary>
        /// Check if the quick access toolbar uses simplified icons.
        /// </summary>
        ///
        /// <returns> True if the current theme uses the simplified QAT icons, else returns false. </returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsSimplifiedRibbonQATIcon(DrawButtonDef vd)
        {
            // White never uses simplified QAT icons. Colorful uses them only when the QAT is above
            // the ribbon, and DarkGray always does.
            if (m_Office2016Style == Office2016Style.White)
            {
                return false;
            }
            if (!FenvaVo.Shared.GlobalSettings.IsQATAboveRibbon && !IsDarkTheme())
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Occurs when the main panel frame needs to be drawn.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The VisualizationDefBase object containing information for drawing.
        /// </param>
        public override void OnDrawRibbonMainPanelFrame(VisualizationDefBase vd)
        {
            Pen framePen = null;
            Brush fillBrush;
            if (m_Office2016Style == Office2016Style.DarkGray)
            {
                fillBrush = m_visualData.BrushBtnFace;
            }

            else
            {
                fillBrush = m_visualData.BrushBarFace;
            }

            Rectangle rectArea = vd.RectArea;
            vd.Graphics.FillRectangle(fillBrush, rectArea);
            Color frameColor;
            if (m_Office2016Style == Office2016Style.DarkGray)
            {
                frameColor = ColorSeparator;
            }

            else
            {
                frameColor = ColorMenuSeparator;
            }
            Pen pen = new Pen(frameColor);
            bool disposing = false;
            try
            {
                framePen = pen;
                // The frame is drawn twice, once at full size and once 1 px smaller, which leaves
                // a doubled edge on the right and bottom.
                Rectangle outerRect = vd.RectArea;
                vd.Graphics.DrawRectangle(framePen, outerRect);
                Rectangle rectangle = vd.RectArea;
                rectangle.Width -= 1;
                rectangle.Height -= 1;
                vd.Graphics.DrawRectangle(framePen, rectangle);
                disposing = true;
            }
            finally
            {
                if (!disposing)
                {
                    framePen.Dispose();
                }
            }
            framePen.Dispose();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Occurs when the recent files area needs to be drawn.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The VisualizationDefBase object containing information for drawing.
        /// </param>
        public override void OnDrawRibbonRecentFilesFrame(VisualizationDefBase vd)
        {
            SolidBrush separatorBrush = null;
            Brush fillBrush;
            if (m_Office2016Style == Office2016Style.DarkGray)
            {
                fillBrush = m_visualData.BrushBtnFace;
            }

            else
            {
                fillBrush = m_visualData.BrushBarFace;
            }

            Rectangle rectArea = vd.RectArea;
            vd.Graphics.FillRectangle(fillBrush, rectArea);
            Rectangle rectangle = vd.RectArea;
            // A 1 px separator down the left edge of the recent files area.
            rectangle.Width = 1;
            Color separatorColor;
            if (m_Office2016Style == Office2016Style.DarkGray)
            {
                separatorColor = ColorSeparator;
            }

            else
            {
                separatorColor = ColorMenuSeparator;
            }
            SolidBrush brush = new SolidBrush(separatorColor);
            bool disposing = false;
            try
            {
                separatorBrush = brush;
                vd.Graphics.FillRectangle(separatorBrush, rectangle);
                disposing = true;
            }
            finally
            {
                if (!disposing)
                {
                    separatorBrush.Dispose();
                }
            }
            separatorBrush.Dispose();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Occurs when the main panel area frame needs to be drawn.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The VisualizationDefBase object containing information for drawing.
        /// </param>
        public override void OnDrawRibbonMainPanelBorder(VisualizationDefBase vd)
        {
            Pen borderPen = null;
            Color borderColor;
            if (m_Office2016Style == Office2016Style.DarkGray)
            {
                borderColor = ColorSeparator;
            }

            else
            {
                borderColor = ColorMenuSeparator;
            }


            Pen pen = new Pen(borderColor);
            bool disposing = false;
            try
            {
                borderPen = pen;
                Rectangle rectArea = vd.RectArea;
                vd.Graphics.DrawRectangle(borderPen, rectArea);
                disposing = true;
            }
            finally
            {
                if (!disposing)
                {
                    borderPen.Dispose();
                }
            }
            borderPen.Dispose();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Occurs when the separator of the recent files area needs to be drawn.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The VisualizationDefBase object containing information for drawing.
        /// </param>
        public override void OnDrawRibbonMainPanelRecentFilesSeparator(VisualizationDefBase vd)
        {
            Pen separatorPen = null;
            if (IsDarkTheme())
            {
                Rectangle rectArea = vd.RectArea;
                Pen pen = new Pen(ColorDlgBackground);
                bool disposing = false;
                try
                {
                    separatorPen = pen;
                    // DarkGray draws the separator along the bottom edge in the dialog background
                    // color.
                    vd.Graphics.DrawLine(separatorPen, rectArea.X, rectArea.Bottom, rectArea.X + rectArea.Width, rectArea.Bottom);
                    GC.KeepAlive(this);
                    disposing = true;
                }
                finally
                {
                    if (!disposing)
                    {
                        separatorPen.Dispose();
                    }
                }
                separatorPen.Dispose();
                return;
            }

            base.OnDrawRibbonMainPanelRecentFilesSeparator(vd);
        }

        #region FLOATMENU
        /// <summary>
        /// Occurs when the floating bar caption needs to be drawn.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The DrawControlBarCaptionDef object containing information for drawing.
        /// </param>
        ///
        /// <returns> The color of the floating bar caption text. </returns>
        public override Color OnFillFloatingBarCaption(DrawControlBarCaptionDef vd)
        {
            Rectangle rectArea = vd.RectArea;
            vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rectArea);
            GC.KeepAlive(this);
            return m_visualData.ClrMenuText;
        }

        /// <summary>
        /// Occurs when the floating bar border needs to be drawn.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The DrawControlBarBorderDef object containing information for drawing.
        /// </param>
        public override void OnDrawFloatingBarBorder(DrawControlBarBorderDef vd)
        {
            Pen borderPen = null;
            Rectangle borderRect = vd.RectArea;
            // Shrinks by 1 px so the outline's right and bottom edges fall inside the area.
            borderRect.Width -= 1;
            borderRect.Height -= 1;
            vd.Graphics.FillRectangle(m_visualData.BrushBarFace, borderRect);
            Pen pen = new Pen(ColorMenuSeparator);
            bool disposing = false;
            try
            {
                borderPen = pen;
                vd.Graphics.DrawRectangle(borderPen, borderRect);
                disposing = true;
            }
            finally
            {
                if (!disposing)
                {
                    borderPen.Dispose();
                }
            }
            borderPen.Dispose();
            GC.KeepAlive(this);
        }

        #endregion

        #region Gallery
        /// <summary>
        /// Occurs when a text of the gallery group item needs to be drawn and 
        /// returns the text color of a gallery group item.
        /// 
        /// </summary>
        /// <param name="vd">
        ///  The DrawButtonDef object containing information for drawing.
        /// </param>
        /// <returns> The text color of the gallery group item. </returns>
        public override Color GetGalleryCommandObjectTextColor(DrawButtonDef vd)
        {
            if (!IsDarkTheme())
            {
                Color result = Color.FromArgb(106, 106, 106);
                GC.KeepAlive(this);
                return result;
            }
            else
            {
                GC.KeepAlive(this);
                return base.GetGalleryCommandObjectTextColor(vd);
            }
        }

        /// <summary>
        /// Occurs when a gallery scroll button needs to be drawn.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The DrawButtonDef object containing information for drawing.
        /// </param>
        public override void OnDrawGalleryScrollButton(DrawButtonDef vd)
        {
            Pen borderPen = null;
            SolidBrush highlightBrush = null;
            Rectangle rectArea = vd.RectArea;

            // Shrinks by 1 px for the same reason. In DarkGray, hover or pressed adds a gray fill
            // and a dim gray border.
            rectArea.Width -= 1;
            rectArea.Height -= 1;
            if (IsDarkTheme())
            {
                Pen pen = new Pen(ColorRibbonGalleryBorder);
                bool disposing = false;
                try
                {
                    borderPen = pen;
                    if (vd.Pressed || vd.Highlighted)
                    {
                        Color color = Color.DimGray;
                        borderPen.Color = color;

                        SolidBrush brush = new SolidBrush(Color.FromArgb(150, 150, 150));
                        bool disposing1 = false;
                        try
                        {
                            highlightBrush = brush;
                            vd.Graphics.FillRectangle(highlightBrush, rectArea);
                            disposing1 = true;
                        }
                        finally
                        {
                            if (!disposing1)
                            {
                                highlightBrush.Dispose();
                            }
                        }
                        highlightBrush.Dispose();
                    }
                    vd.Graphics.DrawRectangle(borderPen, rectArea);
                    GC.KeepAlive(this);
                    disposing = true;
                }
                finally
                {
                    if (!disposing)
                    {
                        borderPen.Dispose();
                    }
                }
                borderPen.Dispose();
            }
            else
            {
                base.OnDrawGalleryScrollButton(vd);
            }
        }

        /// <summary>
        /// Occurs when a gallery background needs to be drawn.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The VisualizationDefBase object containing information for drawing.
        /// </param>
        public override void OnFillGalleryBackground(VisualizationDefBase vd)
        {
            SolidBrush fillBrush = null;
            if (IsDarkTheme())
            {
                Rectangle rectArea = vd.RectArea;
                SolidBrush brush = new SolidBrush(Color.FromArgb(210, 210, 210));
                bool disposing = false;
                try
                {
                    fillBrush = brush;
                    vd.Graphics.FillRectangle(fillBrush, rectArea);
                    GC.KeepAlive(this);
                    disposing = true;
                }
                finally
                {
                    if (!disposing)
                    {
                        fillBrush.Dispose();
                    }
                }
                fillBrush.Dispose();
                return;
            }

            base.OnFillGalleryBackground(vd);
        }
        #endregion

        #region Trackbar

        /// <summary>
        /// Occurs when the trackbar channel needs to be drawn.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The TrackBarVisualDef object containing information for drawing.
        /// </param>
        public override void OnDrawTrackBarChannel(TrackBarVisualDef vd)
        {
            FenvaVo.Shared.DrawManager channelManager = null;
            FenvaVo.Shared.DrawManager drawManager = new FenvaVo.Shared.DrawManager(vd.Graphics);
            bool disposing = false;
            try
            {
                channelManager = drawManager;
                if (IsDarkTheme())
                {
                    Color color = Color.FromArgb(122, 122, 122);
                    channelManager.Draw3dRect(vd.RectArea, color, color);
                }
                else
                {
                    Rectangle rectArea2 = vd.RectArea;

                    FenvaVo.Shared.GlobalVisualData visualData = m_visualData;
                    channelManager.Draw3dRect(rectArea2, visualData.ClrBarShadow, visualData.ClrBarShadow);
                }
                disposing = true;
            }
            finally
            {
                if (!disposing)
                {
                    channelManager.Dispose();
                }
            }
            channelManager.Dispose();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Occurs when the trackbar thumb needs to be drawn.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The TrackBarButtonVisualDef object containing information for drawing.
        /// </param>
        public override void OnDrawTrackBarThumb(TrackBarButtonVisualDef vd)
        {
            FenvaVo.Shared.DrawManager borderManager = null;
            SolidBrush thumbBrush = null;
            bool isDisabled = vd.IsDisabled;
            FenvaVo.Shared.GlobalVisualData visualData = m_visualData;
            Color borderColor;
            if (isDisabled)
            {
                // Disabled thumbs use the shadow border and dark shadow fill. Enabled thumbs use
                // the dark shadow border and face fill. DarkGray then uses one fixed gray for
                // both.
                borderColor = visualData.ClrBarShadow;
            }
            else
            {
                borderColor = visualData.ClrBarDkShadow;
            }
            Color colorBlack = borderColor;
            Color colorLight;
            if (isDisabled)
            {
                colorLight = visualData.ClrBarDkShadow;
            }
            else
            {
                colorLight = visualData.ClrBarFace;
            }
            Color fillColor = colorLight;
            if (IsDarkTheme())
            {
                fillColor = Color.FromArgb(122, 122, 122);
                colorBlack = fillColor;
            }

            // An enabled hovered or pressed thumb uses the light accent fill. Its border is the
            // accent in Colorful and ColorHighlightDn otherwise.
            if (!vd.IsDisabled)
            {
                if (vd.Pressed || vd.Highlighted)
                {
                    fillColor = ColorAccentLight;
                    Color highlightColor;
                    if (m_Office2016Style == Office2016Style.Colorful)
                    {
                        highlightColor = VisualManagerVS2013.ColorAccent;
                    }
                    else
                    {
                        highlightColor = ColorHighlightDn;
                    }
                    colorBlack = highlightColor;
                }
            }

            Rectangle rectangle = vd.RectArea;
            // The center is taken before the inset, so the bar below is centered on the original
            // area.
            Point center = new Point(rectangle.X + rectangle.Width / 2, rectangle.Y + rectangle.Height / 2);
            Rectangle rectangle2;
            if (!vd.IsHorizontal)
            {
                // Vertical case: a bar as wide as the inset height and 4 px tall. For example, a
                // 20x10 area at the origin gives a center of (10,5), an inset area of (2,1,16,8),
                // and a thumb of (2,3,8,4).
                rectangle.Inflate(-2, -1);
                Size size = new Size(rectangle.Height, 4);
                Point location = new Point(center.X - rectangle.Height, center.Y - 2);
                rectangle2 = new Rectangle(location, size);
            }

            else
            {
                // Horizontal case: a bar 4 px wide and 2*width-2 tall. For example, a 10x20 area
                // at the origin gives a center of (5,10), an inset width of 8, and a thumb of
                // (3,3,4,14).
                rectangle.Inflate(-1, -2);
                Size size2 = new Size(4, rectangle.Width * 2 - 2);
                int num3 = 1 - rectangle.Width;
                Point location2 = new Point(center.X - 2, center.Y + num3);
                rectangle2 = new Rectangle(location2, size2);
            }

            SolidBrush brush = new SolidBrush(fillColor);
            bool disposing = false;
            try
            {
                thumbBrush = brush;
                vd.Graphics.FillRectangle(thumbBrush, rectangle2);
                FenvaVo.Shared.DrawManager drawManager = new FenvaVo.Shared.DrawManager(vd.Graphics);
                bool disposing2 = false;
                try
                {
                    borderManager = drawManager;
                    borderManager.Draw3dRect(rectangle2, colorBlack, colorBlack);
                    disposing2 = true;
                }
                finally
                {
                    if (!disposing2)
                    {
                        borderManager.Dispose();
                    }
                }
                borderManager.Dispose();
                disposing = true;
            }
            finally
            {
                if (!disposing)
                {
                    thumbBrush.Dispose();
                }
            }
            thumbBrush.Dispose();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Occurs when the trackbar button flat thumb needs to be drawn.
        /// 
        /// </summary>
        /// <param name="vd">
        ///  The TrackBarButtonVisualDef object containing information for drawing.
        /// </param>
        public override void OnDrawTrackBarButton(TrackBarButtonVisualDef vd)
        {
            Pen signPen = null;
            Rectangle rectArea = vd.RectArea;
            // Later checks override earlier ones: dark status bar gives white, DarkGray gives
            // gray, and the global White style gives light gray. Hover or pressed then replaces
            // the color.
            Color signColor = ColorSeparator;
            if (IsRibbonStatusBarDark())
            {
                signColor = Color.FromArgb(255, 255, 255);
            }
            if (IsDarkTheme())
            {
                signColor = Color.FromArgb(122, 122, 122);
            }
            // Tests the global current style, not m_Office2016Style.
            if (VisualManager.CurrentVisualStyle == VisualStyle.Office2016_White)
            {
                signColor = Color.FromArgb(171, 171, 171);
            }
            if (vd.Highlighted || vd.Pressed)
            {
                signColor = Color.Gray;
                if (IsDarkTheme())
                {
                    signColor = ColorSeparator;
                }
            }

            int num = rectArea.Height / 2;
            int num2 = rectArea.Width / 2;
            Point location = new Point(rectArea.X + num2, rectArea.Y + num);

            // The sign fits a 7x7 box centered on the area. Each stroke is two 1 px lines, so it
            // is 2 px thick.
            Size size = new Size(7, 7);
            Point point = new Point(location.X - 3, location.Y - 3);
            Rectangle rectangle2 = new Rectangle(point, size);
            Pen pen = new Pen(signColor);
            bool disposing = false;
            try
            {
                signPen = pen;
                Point lineStart = new Point(rectangle2.X, location.Y);
                Point point2 = new Point(rectangle2.Right, location.Y);
                vd.Graphics.DrawLine(signPen, lineStart, point2);
                Point lineStart2 = new Point(rectangle2.X, location.Y + 1);
                Point point3 = new Point(rectangle2.Right, location.Y + 1);
                vd.Graphics.DrawLine(signPen, lineStart2, point3);
                // The left button draws only the horizontal stroke, a minus sign. The other button
                // adds the vertical stroke, a plus sign.
                if (!vd.LeftButton)
                {
                    Point lineStart3 = new Point(location.X, rectangle2.Top);
                    Point point4 = new Point(location.X, rectangle2.Bottom);
                    vd.Graphics.DrawLine(signPen, lineStart3, point4);
                    Point lineStart4 = new Point(location.X + 1, rectangle2.Top);
                    Point point5 = new Point(location.X + 1, rectangle2.Bottom);
                    vd.Graphics.DrawLine(signPen, lineStart4, point5);
                }
                disposing = true;
            }
            finally
            {
                if (!disposing)
                {
                    signPen.Dispose();
                }
            }
            signPen.Dispose();
            GC.KeepAlive(this);

        }

        /// <summary>
        /// Occurs when provides some information related to the trackbar button visual data.
        /// </summary>
        ///
        /// <param name="vd">
        ///  The TrackBarButtonVisualDef object containing information for drawing.
        /// </param>
        public override void GetTrackBarColors(TrackBarButtonVisualDef vd)
        {
            // Only empty colors are filled in, so colors the caller set are kept. A dark status
            // bar forces white lines.
            if (vd.LineColor.IsEmpty)
            {
                FenvaVo.Shared.GlobalVisualData visualData = m_visualData;
                vd.LineColor = visualData.ClrBarText;
                if (IsRibbonStatusBarDark())
                {
                    Color whiteColor = Color.FromArgb(255, 255, 255);
                    vd.LineColor = whiteColor;
                }
            }
            if (vd.FillColor.IsEmpty)
            {
                FenvaVo.Shared.GlobalVisualData visualData2 = m_visualData;
                vd.FillColor = visualData2.ClrBarFace;
            }
        }


        /// <summary>
        /// Occurs when the text color of a property list group needs to be drawn 
        /// and returns the text color of a property list.
        /// </summary>
        ///
        /// <param name="useControlBarColors">
        ///  A boolean value indicating whether the current control uses the controlbar color.
        /// </param>
        ///
        /// <returns> The text color of a property list </returns>
        public override Color GetPropListGroupColor([MarshalAs(UnmanagedType.U1)] bool useControlBarColors)
        {
            if (IsDarkTheme())
            {
                Color result = Color.FromArgb(184, 184, 184);
                GC.KeepAlive(this);
                return result;
            }
            else
            {
                GC.KeepAlive(this);
                return ColorDlgBackground;
            }
        }

        #endregion

        #endregion

        #region Misc OnDraw overriding
        /// <summary>
        /// Occurs when a bitmap needs to be simplified depending on the current environment.
        /// </summary>
        ///
        /// <param name="bitmap">
        ///  The bitmap object to be simplified.
        /// </param>
        ///
        /// <returns> A Bitmap object indicating the new simplified bitmap. </returns>
        public override Bitmap Simplify(Bitmap bitmap)
        {
            Bitmap result = FenvaVo.Shared.DrawManager.SimplifyBitmap(bitmap);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Occurs when provides some information about the colors that will be used to draw the tool tips.
        /// </summary>
        ///
        /// <param name="colors">
        ///  A ToolTipColorsDef object wich contains information about the tool tip.
        /// </param>
        public override void GetToolTipColors(ToolTipColorsDef colors)
        {
            // Tooltips are square, with a bold label, a description wrapped at 200 px, and no
            // separator.
            colors.BoldLabel = true;
            colors.DrawDescription = true;
            colors.MaxDescriptionWidth = 200;
            colors.RoundedCorners = false;
            colors.GradientAngle = 90f;
            colors.DrawSeparator = false;
            colors.DrawImage = true;

            Color ForFore = default(Color);
            if (IsDarkTheme())
            {
                ForFore = Color.Black;
            }
            else
            {
                ForFore = Color.Gray;
            }
            colors.ForeColor = ForFore;

            Color DForFore = default(Color);
            if (IsDarkTheme())
            {
                DForFore = Color.Black;
            }
            else
            {
                DForFore = Color.Gray;
            }
            colors.DescriptionForeColor = DForFore;

            Color color = Color.FromArgb(162, 162, 162);
            colors.BorderColor = color;

            Color color2 = Color.White;
            colors.BackColor = color2;

            Color color3 = Color.White;
            colors.GradientColor = color3;

            // The white back and gradient set above are replaced with light gray in DarkGray.
            // DarkGray text is black, and the other styles use gray.
            if (IsDarkTheme())
            {
                Color color6 = Color.FromArgb(240, 240, 240);
                colors.BackColor = color6;

                Color color7 = Color.FromArgb(240, 240, 240);
                colors.GradientColor = color7;
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Retrieves the background color of the backstage tab panel.
        /// </summary>
        ///
        /// <returns> The backstage tab panel BackColor. </returns>
        public override Color GetBackstageTabPanelBackColor()
        {
            return ColorDlgBackground;
        }

        /// <summary>
        /// Retrieves the background color of the backstage smart panel.
        /// </summary>
        /// <returns> The backstage smart panel BackColor. </returns>
        public override Color GetBackstageSmartPanelBackColor()
        {
            return ColorDlgBackground;
        }

        /// <summary>
        /// Retrieves the background color of the backstage gallery.
        /// </summary>
        ///
        /// <returns> The backstage gallery panel BackColor. </returns>
        public override Color GetBackstageGalleryBackColor()
        {
            return ColorDlgBackground;
        }

        /// <summary>
        /// Retrieves the background color of the backstage control panel.
        /// </summary>
        ///
        /// <returns> The backstage control panel BackColor. </returns>
        public override Color GetBackstageControlPanelBackColor()
        {
            return ColorDlgBackground;
        }

        /// <summary>
        /// Retrieves the background color of the backstage mini panel.
        /// </summary>
        ///
        /// <returns>  The backstage mini panel BackColor. </returns>
        public override Color GetBackstageMiniPanelBackColor()
        {
            return ColorDlgBackground;
        }

        /// <summary>
        /// Retrieves the color of the backstage mini panel title.
        /// </summary>
        /// <returns> The backstage mini panel title color. </returns>
        public override Color GetBackstageMiniPanelTitleColor()
        {
            if (IsDarkTheme())
            {
                Color result = Color.White;
                GC.KeepAlive(this);
                return result;
            }

            Color dimGray = Color.DimGray;
            GC.KeepAlive(this);
            return dimGray;
        }

        /// <summary>
        /// Retrieves the text color of the backstage text item.
        /// </summary>
        /// <returns> The backstage text item text color. </returns>
        public override Color GetBackstageTextItemTextColor()
        {
            if (IsDarkTheme())
            {
                Color result = Color.White;
                GC.KeepAlive(this);
                return result;
            }

            Color black = Color.Black;
            GC.KeepAlive(this);
            return black;
        }

        /// <summary>
        /// Retrieves the backstage tab button text color.
        /// </summary>
        ///
        /// <returns> The backstage tab button text color. </returns>
        public override Color GetBackstageTabButtonTextColor()
        {
            if (IsDarkTheme())
            {
                Color result = Color.White;
                GC.KeepAlive(this);
                return result;
            }

            GC.KeepAlive(this);
            return VisualManagerVS2013.ColorAccent;
        }

        /// <summary>
        /// Retrieves the text color of the item in the backstage tab panel.
        /// </summary>
        /// <returns> The text color of an item in the backstage tab panel. </returns>
        public override Color GetBackstageTabPanelTextColor()
        {
            if (IsDarkTheme())
            {
                Color result = Color.White;
                GC.KeepAlive(this);
                return result;
            }

            GC.KeepAlive(this);
            return base.GetBackstageTabPanelTextColor();
        }

        /// <summary>
        /// Retrieves the text color of the backstage smart panel.
        /// </summary>
        ///
        /// <returns> The text color of the backstage smart panel. </returns>
        public override Color GetBackstageSmartPanelTextColor()
        {
            if (IsDarkTheme())
            {
                Color result = Color.White;
                GC.KeepAlive(this);
                return result;
            }

            GC.KeepAlive(this);
            return base.GetBackstageSmartPanelTextColor();
        }

        /// <summary>
        /// Retrieves the text color of the item in the backstage gallery.
        /// </summary>
        ///
        /// <returns> The text color of an item in the backstage gallery. </returns>
        public override Color GetBackstageGalleryTextColor()
        {
            if (IsDarkTheme())
            {
                Color result = Color.White;
                GC.KeepAlive(this);
                return result;
            }

            GC.KeepAlive(this);
            return base.GetBackstageGalleryTextColor();
        }

        /// <summary>
        /// Retrieves the text color of the item in the backstage control panel.
        /// </summary>
        ///
        /// <returns> The text color of an item in the the backstage control panel. </returns>
        public override Color GetBackstageControlPanelTextColor()
        {
            if (IsDarkTheme())
            {
                Color result = Color.White;
                GC.KeepAlive(this);
                return result;
            }

            GC.KeepAlive(this);
            return base.GetBackstageControlPanelTextColor();
        }

        /// <summary>
        /// Retrieves the text color of the item in the backstage mini panel.
        /// </summary>
        ///
        /// <returns> The text color of an item in the backstage mini panel. </returns>
        public override Color GetBackstageMiniPanelTextColor()
        {
            if (IsDarkTheme())
            {
                Color result = Color.White;
                GC.KeepAlive(this);
                return result;
            }

            GC.KeepAlive(this);
            return base.GetBackstageMiniPanelTextColor();
        }

        /// <summary>
        /// Retrieves the text color of the backstage pin button.
        /// </summary>
        ///
        /// <returns> The text color of the backstage pin button. </returns>
        public override Color GetBackstagePinButtonTextColor()
        {
            if (IsDarkTheme())
            {
                Color result = Color.White;
                GC.KeepAlive(this);
                return result;
            }

            GC.KeepAlive(this);
            return base.GetBackstagePinButtonTextColor();
        }

        /// <summary>
        /// Retrieves the text color of the highlighted backstage pin button.
        /// </summary>
        ///
        /// <returns> The text color of the highlighted backstage pin button. </returns>
        public override Color GetBackstagePinHighlightedButtonTextColor()
        {
            if (IsDarkTheme())
            {
                Color result = Color.Black;
                GC.KeepAlive(this);
                return result;
            }

            GC.KeepAlive(this);
            return base.GetBackstagePinHighlightedButtonTextColor();
        }

        /// <summary>
        /// Retrieves the description color of the highlighted backstage pin button.
        /// </summary>
        ///
        /// <returns> The description color of the highlighted backstage pin button. </returns>
        public override Color GetBackstagePinHighlightedButtonDescriptionColor()
        {
            if (IsDarkTheme())
            {
                Color result = Color.Black;
                GC.KeepAlive(this);
                return result;
            }

            GC.KeepAlive(this);
            return base.GetBackstagePinHighlightedButtonDescriptionColor();
        }

        /// <summary>
        /// Retrieves a color of a modifying edit control.
        /// </summary>
        /// <returns> The background color of modifying edit control. </returns>
        public override Color GetEditControlBkColor()
        {
            if (IsDarkTheme())
            {
                Color color = Color.FromArgb(212, 212, 212);
                GC.KeepAlive(this);
                return color;
            }

            GC.KeepAlive(this);
            return base.GetEditControlBkColor();
        }


        /// <summary>
        /// Occurs when a toolbox group caption needs to be drawn.
        /// </summary>
        /// <param name="vd">
        ///  The DrawToolboxGroupDef object containing information for drawing.
        /// </param>
        public override void OnDrawToolboxGroupCaption(DrawToolboxGroupDef vd)
        {
            // Paints only in the .NET 2003 look. Selected, highlighted and idle states each use
            // their own vertical gradient.
            if (vd.IsDotNet2003Look)
            {
                using (FenvaVo.Shared.DrawManager drawManager = new FenvaVo.Shared.DrawManager(vd.Graphics))
                {
                    Rectangle rectangle = vd.RectArea;
                    if (vd.bIsSelected)
                    {
                        drawManager.FillGradient(rectangle, ColorHighlightDnGradientDark, ColorHighlightDnGradientLight, true);
                    }
                    else if (vd.IsHighlighted)
                    {
                        drawManager.FillGradient(rectangle, ColorHighlightGradientDark, ColorHighlightGradientLight, true);
                    }
                    else
                    {
                        drawManager.FillGradient(rectangle, ColorBarGradientDark, ColorBarGradientLight, true);
                    }

                    // White uses a fixed light gray for the top-left edge. Other styles use the
                    // button highlight color.
                    if (m_Office2016Style == Office2016Style.White)
                    {
                        Color color = Color.FromArgb(229, 229, 229);
                        drawManager.Draw3dRect(rectangle, color, ColorGripper);
                    }
                    else
                    {
                        FenvaVo.Shared.GlobalVisualData visualData = m_visualData;
                        drawManager.Draw3dRect(rectangle, visualData.ClrBtnHilite, ColorGripper);
                    }
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Occurs when a toolbox scroll button needs to be drawn.
        /// </summary>
        /// <param name="vd">
        ///  The DrawButtonDef object containing information for drawing.
        /// </param>
        public override void OnDrawToolboxScrollButton(DrawButtonDef vd)
        {
            using (FenvaVo.Shared.DrawManager drawManager = new FenvaVo.Shared.DrawManager(vd.Graphics))
            {
                Rectangle rectangle = vd.RectArea;
                if (vd.Pressed)
                {
                    drawManager.FillGradient(rectangle, ColorHighlightDnGradientDark, ColorHighlightDnGradientLight, true);
                }
                else if (vd.Highlighted)
                {
                    drawManager.FillGradient(rectangle, ColorHighlightGradientDark, ColorHighlightGradientLight, true);
                }
                else
                {
                    drawManager.FillGradient(rectangle, ColorBarGradientDark, ColorBarGradientLight, true);
                }

                if (m_Office2016Style == Office2016Style.White)
                {
                    Color color = Color.FromArgb(229, 229, 229);
                    drawManager.Draw3dRect(rectangle, color, ColorGripper);
                }
                else
                {
                    FenvaVo.Shared.GlobalVisualData visualData = m_visualData;
                    drawManager.Draw3dRect(rectangle, visualData.ClrBtnHilite, ColorGripper);
                }
            }
            GC.KeepAlive(this);
        }

        public override Color GetToolboxGroupCaptionTextColor([MarshalAs(UnmanagedType.U1)] bool bDotNet2003Look)
        {
            // Uses the bar text color unless the style is DarkGray and the .NET 2003 look is
            // active, in which case the text is white.
            Color result = m_visualData.ClrBarText;
            if (IsDarkTheme() && bDotNet2003Look)
            {
                Color white = Color.White;
                GC.KeepAlive(this);
                return white;
            }
            GC.KeepAlive(this);
            return result;
        }
        #endregion
    }
}
