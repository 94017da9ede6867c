/*
 * Paints three looks (Light, Dark and Blue) for docking panes, toolbars, menus, the ribbon, the
 * status bar and the window frame, by overriding the drawing hooks of VisualManagerVS2008. Colours
 * flow one way: ModifyGlobalColors writes the chosen look's bar colours into m_visualData;
 * OnUpdateSystemColors runs the base update and then SetupColors, derives accent shades and solid
 * brushes from the results, and picks glyph image states last; the drawing hooks then read those
 * cached fields. The accent and frame colours are static, so every instance shares them, and their
 * setters rerun OnUpdateSystemColors on the active VisualManager.m_VisManager when it is of this
 * type. Many hooks branch on the stored look, and many hand the work to the base class when
 * GlobalSettings.BitsPerPixel is 8 or less. Many paint hooks return the text colour the caller
 * should use on the background they have just filled.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.ExceptionServices;
using FenvaVo.Shared;
using FenvaVo.Shared.Win32;

namespace FenvaVo.Visualization
{
    /// <summary>
    /// Each instance keeps its look in m_VS2013Style, which the style constructor sets; most hooks
    /// branch on it and IsDarkTheme reports the Dark look. A few hooks test the process-wide
    /// VisualManager.CurrentVisualStyle instead. Derived managers also get the accent and frame
    /// refresh, because the setters cast the active manager with as.
    /// </summary>
    public class VisualManagerVS2013 : VisualManagerVS2008
    {
        #region Static elements

        /// <summary>
        /// Shared accent colour read by every instance. SetupColors recomputes it from
        /// CurrentAccentColor each time it runs. A value written straight into this field therefore
        /// lasts only while CurrentAccentColor holds the custom marker -1, which SetAccentColorRGB
        /// stores.
        /// </summary>
        public static Color ColorAccent = new Color();
        /// <summary>
        /// new Color() equals Color.Empty, and that equality is the "no frame colour chosen" test
        /// in OnUpdateSystemColors, OnNcPaint and OnDrawFrameCaptionButton; SetFrameColor is what
        /// changes it in this class.
        /// </summary>
        public static Color ColorFrame = new Color();
        /// <summary>
        /// Frame caption text colours. While ColorFrame is still empty, each colour update copies
        /// the look's ColorNcTextActive and ColorNcTextInactive into them. OnNcPaint (outside Dark)
        /// and OnDrawRibbonCaptionText draw with them.
        /// </summary>
        public static Color ColorFrameTextActive = new Color();
        public static Color ColorFrameTextInactive = new Color();

        #endregion

        #region Public Elements

        /// <summary>
        /// Set to ColorMenuLight on each colour update; the Blue popup-menu branch of
        /// OnFillBarBackground uses it as the second end of its vertical gradient.
        /// </summary>
        public Color ColorMenuLightGradient;
        public Color ColorMenuSeparator;
        public Color ColorReportGroupText;

        /// <summary>
        /// Document tab colours. SetupColors writes them all and InitDefaultTabStripColors reads
        /// them. ColorTabsBorder is set equal to ColorTabs, so tab frames draw in the strip's own
        /// background colour.
        /// </summary>
        public Color ColorTabs;
        public Color ColorActiveTabs;
        public Color ColorHighlightedTabs;
        public Color ColorInactiveTabsText;
        public Color ColorActiveTabsText;
        public Color ColorHighlightedTabsText;
        public Color ColorTabsBorder;

        /// <summary>
        /// Glyph colour variants passed to InternalImages.Draw. The six declared from
        /// ImageStateFrameCaptionButton on are chosen per look by OnUpdateCaptionButtonColors and
        /// read by OnDrawInternalImageButtonIcon and OnDrawFrameCaptionButton.
        /// </summary>
        public IMAGE_STATE          ImageStateInactiveTabCloseButton;
        public IMAGE_STATE          ImageStateActiveTabCloseButton;
        public IMAGE_STATE          ImageStateFrameCaptionButton;
        public IMAGE_STATE          ImageStateButton;
        public IMAGE_STATE          ImageStateHighlgihtedButton;
        public IMAGE_STATE          ImageStateActiveButton;
        public IMAGE_STATE          ImageStatePressedButton;
        public IMAGE_STATE          ImageStateDisabledButton;

        /// <summary>
        /// Solid brush of ColorTabs, rebuilt on every colour update. It backs the auto-hide bar,
        /// auto-hide buttons, OnFillBackground and the Light and Blue splitters, so in Blue those
        /// areas take the dark ClrBarText shade that SetupColors gives ColorTabs.
        /// </summary>
        public Brush                BrushTabs;

        /// <summary>
        /// SetupColors sets all three to ColorHighlight, so the four-colour gradient of an active
        /// Blue control bar caption comes out as one solid highlight.
        /// </summary>
        public Color                ColorMenuItemGradient1;
        public Color                ColorMenuItemGradient2;
        public Color                ColorMenuItemGradientDark;

        public Color                ColorMenuGutter;
        public Brush                BrushMenuGutter;

        public Brush                BrushStatusBar;

        public Color                ColorMenuBarGradient1;
        public Color                ColorMenuBarGradient2;

        public Color                ColorHighlightedTabGradient1;
        public Color                ColorHighlightedTabGradient2;

        /// <summary>
        /// Both border colours come from ClrBarShadow; OnUpdateSystemColors sets the disabled one.
        /// OnDrawEditBorder and OnDrawComboBorder choose between them by the disabled flag alone.
        /// </summary>
        public Color ColorEditBoxBorder;
        public Color ColorEditBoxBorderDisabled;
        public Color ColorCombo;
        public Color ColorComboDisabled;
        public Brush BrushComboDisabled;

        public Brush BrushWhite;

        /// <summary>
        /// SetupColors gives Gradient2 the same value as Gradient1, so every gradient drawn between
        /// them is a flat fill: ClrBarShadow in Light and Dark, ClrBarText in Blue.
        /// </summary>
        public Color ColorInactiveCaptionGradient1;
        public Color ColorInactiveCaptionGradient2;

        /// <summary>
        /// Brush of ColorDlgBackground (ClrBarLight), rebuilt on each colour update; Blue toolbox
        /// group captions fill with it.
        /// </summary>
        public Brush BrushDlgBackground;
        public Brush BrushGripperHorz;
        public Brush BrushGripperVert;

        /// <summary>
        /// The enum value behind ColorAccent. The value -1 matches no named case and marks a custom
        /// RGB accent that SetupColors must not overwrite.
        /// </summary>
        public static AccentColor   CurrentAccentColor;

        /// <summary>
        /// Accent brushes, rebuilt on every colour update with the old ones disposed first. They
        /// fill status bars, the active caption outside Blue, backstage areas, the ribbon main
        /// button and checked toolbox items.
        /// </summary>
        public Brush BrushAccent;
        public Brush BrushAccentHighlight;
        public Brush BrushFrame;

        /// <summary>
        /// Pale accent from ColorMakePale(ColorAccent, 0.9). It is the text colour
        /// OnFillRibbonMainButton returns and the Dark look's ribbon tab text.
        /// </summary>
        public Color ColorAccentLight;
        /// <summary>
        /// Lighter accent (factor 0.2) behind BrushAccentHighlight; it colours hovered accent
        /// surfaces and the backstage separator.
        /// </summary>
        public Color ColorAccentHilight;
        /// <summary>
        /// Darker accent (factor 0.1). It is used for highlighted auto-hide text, ribbon tab text
        /// outside Dark, the active frame border, and the pressed or checked fills of accent
        /// surfaces.
        /// </summary>
        public Color ColorAccentText;
        /// <summary>
        /// Copy of ClrGrayedText; GetStatusBarPaneTextColor returns it for disabled panes.
        /// </summary>
        public Color ColorTextDisabled;

        /// <summary>
        /// The bar face, used as the hatch foreground colour in OnDrawBarGripper and laid over the
        /// gripper colour.
        /// </summary>
        public Color ColorGripperBk;

        public Color ColorRibbonTabs;
        public Color ColorTabsBackground;
        public Color ColorHighlighDownText;
        /// <summary>
        /// Ribbon category panel colour, ClrBarLight, with BrushRibbonCategoryFill built from it.
        /// Active ribbon tabs fill with the same brush, so a tab and its panel read as one surface.
        /// </summary>
        public Color ColorRibbonCategoryFill;
        public Brush BrushRibbonCategoryFill;
        /// <summary>
        /// Comes from ClrBarHilite in SetupColors, and OnUpdateSystemColors builds BrushControl
        /// from it afterwards; toolbox group captions outside Blue fill with it.
        /// </summary>
        public Color ColorControl;
        public Brush BrushControl;
        public Color ColorDlgBackground;
        public Color ColorEditPrompt;
        public Color ColorButtonsArea;
        /// <summary>
        /// The look's caption text colours. They seed ColorFrameTextActive and
        /// ColorFrameTextInactive until a frame colour is set.
        /// </summary>
        public Color ColorNcTextActive;
        public Color ColorNcTextInactive;
        /// <summary>
        /// Inactive frame border while ColorFrame is empty; OnNcPaint uses ColorFrame instead once
        /// SetFrameColor has given one.
        /// </summary>
        public Color ColorNcBorder;
        public Color ColorFace;
        public Color ColorComboHighlighted;
        /// <summary>
        /// Fill of the 6-pixel strip on auto-hide buttons: the accent when highlighted,
        /// ClrBarDkShadow otherwise.
        /// </summary>
        public Color ColorAutohideBarInactive;
        public Color ColorAutohideBarActive;
        /// <summary>
        /// Separate copies of ColorHighlight and ColorHighlightDn as they stood when SetupColors
        /// ran, each with its own brush. Dark uses them for caption and ribbon launch buttons, and
        /// every look uses them for hovered frame caption buttons.
        /// </summary>
        public Color ColorHighlightNC;
        public Brush BrushHighlightNC;
        public Color ColorHighlightDnNC;
        public Brush BrushHighlightDnNC;
        public Color ColorMenuImage;
        public Color ColorSeparator;

        #endregion

        #region Constructor and destructor

        /// <summary>
        /// Stores the look, switches system fonts off before the fonts are reset, then refreshes
        /// the system colours. If any step throws, the finally block runs base.Dispose(true), so
        /// the partly built base is released before the exception leaves the constructor.
        /// </summary>
        public VisualManagerVS2013(VisualStudio2013Style style)
        {
            bool constructed = false;

            try
            {
                m_VS2013Style = style;

                m_visualData.UseSystemFonts = false;
                m_visualData.ResetFonts();
                m_visualData.UpdateSysColors();

                // Keeps this instance reachable until the setup calls above have returned, just
                // before the flag records success.
                GC.KeepAlive(this);
                constructed = true;
            }
            finally
            {
                // constructed is still false only when a step above threw. Disposing here releases
                // what the base set up, since the caller never receives a reference it could
                // dispose.
                if (!constructed)
                    base.Dispose(true);
            }
        }

        /// <summary>
        /// Leaves the look at its field default and neither resets fonts nor updates colours, so
        /// the instance holds whatever the base constructor produced.
        /// </summary>
        public VisualManagerVS2013()
        {
        }

        /// <summary>
        /// On the finalizer path (disposing false) only the base runs. On an explicit Dispose,
        /// DisposeManaged runs first and base.Dispose(true) runs in the finally block, so the base
        /// is released even if DisposeManaged throws.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if (!disposing)
            {
                base.Dispose(disposing);
                return;
            }

            try
            {
                DisposeManaged();
            }
            finally
            {
                base.Dispose(true);
            }
        }

        private void DisposeManaged()
        {
        }

        #endregion

        #region Accent color functions

        /// <summary>
        /// Stores the named accent, maps it to RGB and refreshes the active manager. Example:
        /// VS2012_Teal stores (0, 171, 169), and SetupColors then recomputes the same value from
        /// CurrentAccentColor. If the active manager is of another type, only the statics change;
        /// they take effect at the next colour update of a manager of this type.
        /// </summary>
        public static void SetAccentColor(AccentColor color)
        {
            CurrentAccentColor = color;
            ColorAccent = AccentColorToRGB(color);

            // as yields null both for a manager of another type and for a null m_VisManager, so
            // neither case refreshes anything.
            VisualManagerVS2013 visManager = (VisualManager.m_VisManager as VisualManagerVS2013);

            if (visManager != null)
            {
                visManager.OnUpdateSystemColors();
            }
        }

        /// <summary>
        /// Stores an arbitrary accent. CurrentAccentColor becomes -1 so that SetupColors, which
        /// otherwise rebuilds ColorAccent from the enum, keeps this RGB value; GetAccentColor then
        /// reports -1.
        /// </summary>
        public static void SetAccentColorRGB(Color color)
        {
            CurrentAccentColor = (AccentColor)(-1);
            ColorAccent = color;

            VisualManagerVS2013 visManager = (VisualManager.m_VisManager as VisualManagerVS2013);

            if (visManager != null)
            {
                visManager.OnUpdateSystemColors();
            }
        }

        public static Color GetAccentColorRGB()
        {
            return ColorAccent;
        }

        public static AccentColor GetAccentColor()
        {
            return CurrentAccentColor;
        }

        /// <summary>
        /// Sets the frame fill and the caption text colours together. Nothing happens, not even a
        /// refresh, when all three equal the stored ones, so repeating a call with the same values
        /// costs nothing. Once ColorFrame is not empty, colour updates stop replacing the text
        /// colours with the look's, OnNcPaint uses it for the inactive border, and Blue frame
        /// caption buttons drop their outline.
        /// </summary>
        public static void SetFrameColor(Color colorFill, Color clrTextActive, Color clrTextInactive, [MarshalAs(UnmanagedType.U1)] bool bRedraw)
        {
            if (ColorFrame != colorFill || ColorFrameTextActive != clrTextActive || ColorFrameTextInactive != clrTextInactive)
            {
                ColorFrame = colorFill;
                ColorFrameTextActive = clrTextActive;
                ColorFrameTextInactive = clrTextInactive;
                VisualManagerVS2013 visManager = (VisualManager.m_VisManager as VisualManagerVS2013);

                if (visManager != null)
                {
                    visManager.OnUpdateSystemColors();
                }
            }
        }

        public static Color GetFrameColor()
        {
            return ColorFrame;
        }

        public static Color GetFrameTextColor([MarshalAs(UnmanagedType.U1)] bool bActive)
        {
            if (bActive)
                return ColorFrameTextActive;
            return ColorFrameTextInactive;
        }

        /// <summary>
        /// Maps a named accent to RGB. The default label shares the VS2012_Blue case, so any value
        /// outside the named cases, including the -1 custom marker, yields (0, 122, 204). That is
        /// why SetupColors skips this call for -1.
        /// </summary>
        public static Color AccentColorToRGB(AccentColor color)
        {
            switch (color)
            {
                default:
                case AccentColor.VS2012_Blue:
                    return Color.FromArgb(0, 122, 204);

                case AccentColor.VS2012_Brown:
                    return Color.FromArgb(160, 80, 0);

                case AccentColor.VS2012_Green:
                    return Color.FromArgb(51, 153, 51);

                case AccentColor.VS2012_Lime:
                    return Color.FromArgb(137, 164, 48);

                case AccentColor.VS2012_Magenta:
                    return Color.FromArgb(216, 0, 115);

                case AccentColor.VS2012_Orange:
                    return Color.FromArgb(240, 150, 9);

                case AccentColor.VS2012_Pink:
                    return Color.FromArgb(230, 113, 184);

                case AccentColor.VS2012_Purple:
                    return Color.FromArgb(162, 0, 255);

                case AccentColor.VS2012_Red:
                    return Color.FromArgb(229, 20, 0);

                case AccentColor.VS2012_Teal:
                    return Color.FromArgb(0, 171, 169);
            }
        }

        #endregion

        #region Global colors

        /// <summary>
        /// The order matters. The base update runs first, then SetupColors, and only then the
        /// brushes, because BrushTabs, BrushControl and BrushDlgBackground are built from colours
        /// that SetupColors writes; built earlier, they would keep the previous look's colours. The
        /// caption button image states are chosen last.
        /// </summary>
        protected override void OnUpdateSystemColors()
        {
            base.OnUpdateSystemColors();
            SetupColors();

            // The colours and brushes that every look of this manager and of the Office 2013 and
            // 2016 managers reads, from the colours SetupColors has just set.
            ColorAccentText = DrawManager.ColorMakeDarker(ColorAccent, 0.1);
            ColorAccentHilight = DrawManager.ColorMakeLighter(ColorAccent, 0.2);
            // The strip colours for auto-hide buttons: accent when highlighted, dark shadow
            // otherwise (see OnFillAutoHideButtonBackground).
            ColorAutohideBarActive = ColorAccent;
            ColorAutohideBarInactive = m_visualData.ClrBarDkShadow;
            ColorEditBoxBorderDisabled = m_visualData.ClrBarShadow;
            ColorSeparator = m_visualData.ClrBarShadow;
            ColorGripperBk = m_visualData.ClrBarFace;
            ColorMenuLightGradient = ColorMenuLight;
            ColorTextDisabled = m_visualData.ClrGrayedText;
            // Each brush is disposed before its replacement is assigned. The ?. operator covers
            // the first update, when the field is still null.
            BrushAccent?.Dispose();
            BrushAccent = new SolidBrush(ColorAccent);
            BrushAccentHighlight?.Dispose();
            BrushAccentHighlight = new SolidBrush(ColorAccentHilight);
            BrushTabs?.Dispose();
            BrushTabs = new SolidBrush(ColorTabs);
            BrushControl?.Dispose();
            BrushControl = new SolidBrush(ColorControl);
            BrushDlgBackground?.Dispose();
            BrushDlgBackground = new SolidBrush(ColorDlgBackground);

            // Until SetFrameColor gives the frame colours of the user's, the frame and ribbon
            // caption texts take the look's.
            if (ColorFrame == Color.Empty)
            {
                // This runs only while no frame colour is set; otherwise the text colours given by
                // SetFrameColor stay untouched across look changes.
                ColorFrameTextActive = ColorNcTextActive;
                ColorFrameTextInactive = ColorNcTextInactive;
            }

            // Last step, so an override of this hook sees every colour above already updated.
            OnUpdateCaptionButtonColors();
        }

        /// <summary>
        /// Sets the colours of the three looks from the accent and from the bar colours that
        /// ModifyGlobalColors has set, as VisualManager2013.SetupColors does for Office 2013.
        /// </summary>
        public virtual void SetupColors()
        {
            // A custom RGB accent (-1) keeps its colour.
            if (CurrentAccentColor != (AccentColor)(-1))
            {
                // Recomputed on every update, so a look change keeps the accent named by
                // CurrentAccentColor.
                ColorAccent = AccentColorToRGB(CurrentAccentColor);
            }

            ColorAccentLight = DrawManager.ColorMakePale(ColorAccent, 0.9);
            ColorMenuSeparator = m_visualData.ClrBarShadow;
            ColorEditBoxBorder = m_visualData.ClrBarShadow;
            ColorNcBorder = m_visualData.ClrBarDkShadow;
            ColorNcTextActive = m_visualData.ClrBarText;
            ColorNcTextInactive = m_visualData.ClrBarDkShadow;
            // ColorControl and ColorDlgBackground must be set here because OnUpdateSystemColors
            // builds their brushes only after this method returns.
            ColorControl = m_visualData.ClrBarHilite;
            ColorDlgBackground = m_visualData.ClrBarLight;
            ColorRibbonCategoryFill = m_visualData.ClrBarLight;
            // The old brush is disposed before the new one replaces it; the field is null on the
            // first call.
            BrushRibbonCategoryFill?.Dispose();
            BrushRibbonCategoryFill = new SolidBrush(ColorRibbonCategoryFill);
            // Copies whatever ColorHighlight holds at this point. The NC colours and brushes keep
            // that value until SetupColors runs again.
            ColorHighlightNC = ColorHighlight;
            BrushHighlightNC?.Dispose();
            BrushHighlightNC = new SolidBrush(ColorHighlightNC);
            ColorHighlightDnNC = ColorHighlightDn;
            BrushHighlightDnNC?.Dispose();
            BrushHighlightDnNC = new SolidBrush(ColorHighlightDnNC);

            // The document tabs and the auto-hide bars stand on the bar face, the active tab on
            // the accent. Blue stands them and its inactive captions on its dark text colour,
            // under white text.
            ColorTabs = m_visualData.ClrBarFace;
            ColorInactiveTabsText = m_visualData.ClrBarText;
            ColorInactiveCaptionGradient1 = m_visualData.ClrBarShadow;

            if (m_VS2013Style == VisualStudio2013Style.Blue)
            {
                ColorTabs = m_visualData.ClrBarText;
                ColorInactiveTabsText = Color.White;
                ColorInactiveCaptionGradient1 = m_visualData.ClrBarText;
            }

            // Tab borders drawn in the strip's background colour leave inactive tabs looking
            // borderless, so the active tab stands out only by its accent fill.
            ColorTabsBorder = ColorTabs;
            ColorActiveTabs = ColorAccent;
            ColorActiveTabsText = Color.White;
            // The same 0.2 lightening as ColorAccentHilight, so a hovered tab matches the other
            // hovered accent surfaces.
            ColorHighlightedTabs = DrawManager.ColorMakeLighter(ColorAccent, 0.2);
            ColorHighlightedTabsText = Color.White;
            ColorInactiveCaptionGradient2 = ColorInactiveCaptionGradient1;
            ColorMenuItemGradient1 = ColorHighlight;
            ColorMenuItemGradient2 = ColorHighlight;
            ColorMenuItemGradientDark = ColorHighlight;
        }

        /// <summary>
        /// At 8 bits per pixel or fewer the base colours stay. Otherwise each look writes six bar
        /// colours into m_visualData; Dark also lightens the hot-item and button text. A style
        /// value not listed falls into the Blue branch through the shared default label.
        /// BrushBarFace is then rebuilt so that fills through it match the new ClrBarFace.
        /// </summary>
        protected override void ModifyGlobalColors()
        {
            if (GlobalSettings.BitsPerPixel <= 8)
            {
                base.ModifyGlobalColors();
                return;
            }

            switch (m_VS2013Style)
            {
                case VisualStudio2013Style.Light:
                    m_visualData.ClrBarFace     = Color.FromArgb(239, 239, 242);
                    m_visualData.ClrBarText     = Color.FromArgb(30, 30, 30);
                    m_visualData.ClrBarShadow   = Color.FromArgb(204, 206, 219);
                    m_visualData.ClrBarHilite   = Color.FromArgb(255, 255, 255);
                    m_visualData.ClrBarDkShadow = Color.FromArgb(162, 164, 165);
                    m_visualData.ClrBarLight    = Color.FromArgb(254, 254, 254);
                    break;

                case VisualStudio2013Style.Dark:
                    m_visualData.ClrBarFace     = Color.FromArgb(45, 45, 48);
                    m_visualData.ClrBarText     = Color.FromArgb(241, 241, 241); 
                    m_visualData.ClrBarShadow   = Color.FromArgb(120, 120, 120); 
                    m_visualData.ClrBarHilite   = Color.FromArgb(104, 104, 104);
                    m_visualData.ClrBarDkShadow = Color.FromArgb(190, 190, 190);
                    m_visualData.ClrBarLight    = Color.FromArgb(70, 70, 75);
                    // Light text on Dark's dark faces; Light and Blue leave these two colours as
                    // the base set them.
                    m_visualData.ClrHotText     = Color.FromArgb(241, 241, 241);
                    m_visualData.ClrBtnText     = Color.FromArgb(241, 241, 241);
                    break;

                case VisualStudio2013Style.Blue:
                default:
                    m_visualData.ClrBarFace     = Color.FromArgb(214, 219, 233);
                    m_visualData.ClrBarText     = Color.FromArgb(27, 41, 62);
                    m_visualData.ClrBarShadow   = Color.FromArgb(190, 195, 203);
                    m_visualData.ClrBarHilite   = Color.FromArgb(252, 252, 252);
                    m_visualData.ClrBarDkShadow = Color.FromArgb(133, 145, 162);
                    m_visualData.ClrBarLight    = Color.FromArgb(220, 224, 236);
                    break;
            }

            // The previous face brush is disposed only if one exists, then replaced. Code holding
            // an earlier BrushBarFace reference must read the field again after an update.
            Brush brush = m_visualData.BrushBarFace;

            if (brush != null)
            {
                brush.Dispose();
            }

            m_visualData.BrushBarFace = new SolidBrush(m_visualData.ClrBarFace);
        }

        #endregion

        #region Virtual functions

        /// <summary>
        /// Order matters. The defaults are set first, the Blue block then overrides four of them,
        /// and the switch applies last. In Light, pressed ends up ImageWhite; in Dark, the
        /// normal, highlighted and frame states end up ImageWhite.
        /// </summary>
        public virtual void OnUpdateCaptionButtonColors()
        {
            ImageStateButton        = IMAGE_STATE.ImageBlack;
            ImageStateHighlgihtedButton = IMAGE_STATE.ImageBlack;
            ImageStatePressedButton     = IMAGE_STATE.ImageWhite;
            ImageStateDisabledButton    = IMAGE_STATE.ImageGray;
            ImageStateActiveButton      = IMAGE_STATE.ImageWhite;
            ImageStateFrameCaptionButton = IMAGE_STATE.ImageBlack;

            if (m_VS2013Style == VisualStudio2013Style.Blue)
            {
                ImageStateHighlgihtedButton = IMAGE_STATE.ImageBlack;
                ImageStateActiveButton = IMAGE_STATE.ImageBlack;
                ImageStatePressedButton = IMAGE_STATE.ImageBlack;
                ImageStateButton = IMAGE_STATE.ImageWhite;
            }

            // Final states. Blue: normal White; highlighted, active, pressed and frame Black;
            // disabled Gray. Light keeps the defaults. Dark: everything White except disabled,
            // which stays Gray.
            switch (m_VS2013Style)
            {
                case VisualStudio2013Style.Light:
                    ImageStatePressedButton = IMAGE_STATE.ImageWhite;
                    break;

                case VisualStudio2013Style.Dark:
                    ImageStateButton            = IMAGE_STATE.ImageWhite;
                    ImageStateHighlgihtedButton = IMAGE_STATE.ImageWhite;
                    ImageStateFrameCaptionButton = IMAGE_STATE.ImageWhite;
                    break;
            }
        }

        /// <summary>
        /// Tests this instance's look. Several hooks instead compare the global
        /// VisualManager.CurrentVisualStyle with VisualStudio2013_Dark, which answers for the
        /// current style rather than for this instance.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsDarkTheme()
        {
            return m_VS2013Style == VisualStudio2013Style.Dark;
        }

        /// <summary>
        /// The dark look's arrows are white on its dark bars and menus, as its glyphs; on a
        /// highlight, or disabled, they take the base state.
        /// </summary>
        public override int GetCascadeMenuArrowState(Color clrText, bool hightlight, bool pressed, bool disabled)
        {
            // The pressed flag plays no part in the Dark override: a pressed, unhighlighted,
            // enabled arrow is still white.
            if (IsDarkTheme() && !hightlight && !disabled)
                return (int)IMAGE_STATE.ImageWhite;
            return base.GetCascadeMenuArrowState(clrText, hightlight, pressed, disabled);
        }

        public override Color GetGalleryCaptionTextColor()
        {
            // The dark look's gallery captions and entries lie on its dark bar and menu faces.
            return m_VS2013Style == VisualStudio2013Style.Dark ? m_visualData.ClrBarText : base.GetGalleryCaptionTextColor();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsAutoGrayscaleImages()
        {
            return true;
        }

        /// <summary>
        /// Paints the whole button with BrushTabs, then a 6-pixel strip along the docked edge,
        /// shortened by 3 pixels at each end. Example: a Left-docked button at (0, 0, 20, 100) gets
        /// the strip (0, 3, 6, 94); a Bottom-docked one at (0, 0, 100, 20) gets (3, 14, 94, 6). A
        /// DockSide outside the four cases leaves the strip as the whole button.
        /// </summary>
        public override void OnFillAutoHideButtonBackground(AutoHideButtonVisualDef vd)
        {
            DockEdge edge = vd.DockSide;
            Rectangle rect = vd.RectArea;

            switch (edge)
            {
                case DockEdge.Top:
                    rect.Height = 6;
                    rect.Inflate(-3, 0);
                    break;

                case DockEdge.Bottom:
                    rect.Y = rect.Bottom - 6;
                    rect.Height = 6;
                    rect.Inflate(-3, 0);
                    break;

                // Right and Bottom anchor the strip at the far edge by moving X or Y to Right or
                // Bottom minus 6 before setting the size.
                case DockEdge.Right:
                    rect.X = rect.Right - 6;
                    rect.Width = 6;
                    rect.Inflate(0, -3);
                    break;

                case DockEdge.Left:
                    rect.Width = 6;
                    rect.Inflate(0, -3);
                    break;
            }

            // The untouched button area, filled first so the strip lands on top of it.
            Rectangle backRect = vd.RectArea;

            vd.Graphics.FillRectangle(BrushTabs, backRect);

            using (SolidBrush brush = new SolidBrush((vd.Highlighted) ? ColorAutohideBarActive : ColorAutohideBarInactive))
            {
                vd.Graphics.FillRectangle(brush, rect);
            }
        }

        public override Rectangle OnDrawAutoHideButtonBorder(AutoHideButtonVisualDef vd)
        {
            Rectangle rect = vd.RectArea;

            return rect;
        }

        /// <summary>
        /// Draws the auto-hide button caption centred in the whole button, on one line with
        /// word-ellipsis trimming; vertical buttons draw the text rotated. The text is
        /// ColorAccentText when highlighted and ClrBarText otherwise, but Blue always uses white,
        /// since its buttons sit on the dark ClrBarText fill.
        /// </summary>
        public override void OnDrawAutoHideButtonText(AutoHideButtonVisualDef vd)
        {
            Rectangle rect = vd.RectArea;

            Font font = m_visualData.FontRegular;

            using (StringFormat format = new StringFormat(StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap))
            {
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                format.Trimming = StringTrimming.EllipsisWord;

                if (!vd.IsHorizontal)
                {
                    // Assigning FormatFlags replaces the whole set, so FitBlackBox and NoWrap are
                    // listed again beside DirectionVertical.
                    format.FormatFlags = StringFormatFlags.DirectionVertical | StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap;

                    int t = rect.X;
                    rect.X = t;
                }
                else
                {
                    int t = rect.Y;
                    rect.Y = t;

                    int height = rect.Height;
                    rect.Height = height;
                }

                Color colorText;

                if (vd.Highlighted)
                {
                    colorText = ColorAccentText;
                }
                else
                {
                    colorText = m_visualData.ClrBarText;
                }

                if (m_VS2013Style == VisualStudio2013Style.Blue)
                {
                    colorText = Color.FromArgb(255, 255, 255);
                }

                using (SolidBrush brushText = new SolidBrush(colorText))
                {
                    vd.Graphics.DrawString(vd.Text, font, brushText, rect, format);
                }
            }
        }

        public override Rectangle OnDrawAutoHideButtonImage(AutoHideButtonVisualDef vd)
        {
            Rectangle rect = vd.RectArea;

            return rect;
        }

        /// <summary>
        /// The auto-hide bar shares BrushTabs with its buttons, so the empty stretches between
        /// buttons match the button background.
        /// </summary>
        public override void OnFillAutoHideBarBackground(ControlVisualDef vd)
        {
            Rectangle rectBounds = vd.RectArea;

            vd.Graphics.FillRectangle(BrushTabs, rectBounds);
        }

        public override void OnFillPopupWindowBackground(VisualizationDefBase vd)
        {
            Rectangle rectBounds = vd.RectArea;

            vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rectBounds);
        }

        /// <summary>
        /// Fills with BrushTabs. OnFillBarBackground calls it only for Blue auto-hide panels, so an
        /// override changes that case there.
        /// </summary>
        public virtual void OnFillBackground(ControlVisualDef vd)
        {
            Rectangle rectBounds = vd.RectArea;

            vd.Graphics.FillRectangle(BrushTabs, rectBounds);
        }

        /// <summary>
        /// Two paths. Ordinary bars get one solid fill chosen by bar kind. Menu-like bars get the
        /// bar face; unless FillAsRegularControlBar is set, the image column width is then worked
        /// out. Menu-like bars are popup menus, outlook menus, menu renderers, colour galleries
        /// outside regular toolbar mode, and any bar in popup mode.
        /// </summary>
        public override void OnFillBarBackground(ControlVisualDef vd)
        {
            Rectangle rectBounds;

            // A colour gallery counts as an ordinary bar only in regular toolbar mode, and
            // PopupMenuMode sends any bar down the menu path.
            if (!vd.IsInstanceOfType(ObjectName.PopupMenuBarName, false)
                && !vd.IsInstanceOfType(ObjectName.OutlookMenuBarName, false)
                && !vd.IsInstanceOfType(ObjectName.MenuRendererName, false)
                && (!vd.IsInstanceOfType(ObjectName.ColorGalleryButtonName, false) || vd.IsRegularToolbarMode)
                && !vd.PopupMenuMode)
            {
                if (vd.IsInstanceOfType(ObjectName.StatusBarName, false))
                {
                    rectBounds = vd.RectArea;

                    using (SolidBrush brush = new SolidBrush(WINXPBLUE_MENU_GUTTER))
                    {
                        vd.Graphics.FillRectangle(brush, rectBounds);
                    }
                }

                // Ribbon controls, dialog controls and Blue auto-hide panels are tested in that
                // order, and the first match decides the fill.
                if (vd.IsInstanceOfType(ObjectName.RibbonControlName, false))
                {
                    rectBounds = vd.RectArea;

                    vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rectBounds);
                }
                else if (vd.IsInstanceOfType(ObjectName.PopupMenuBarName, false))
                {
                    if (m_VS2013Style == VisualStudio2013Style.Blue)
                    {
                        using (DrawManager dm = new DrawManager(vd.Graphics))
                        {
                            Rectangle rect = vd.RectArea;

                            dm.FillGradient(rect, ColorMenuLight, ColorMenuLightGradient, true);
                        }
                    }
                }
                else if (vd.IsDialogControl)
                {
                    // Bars hosted in dialogs take the button face rather than the bar face.
                    rectBounds = vd.RectArea;
                    vd.Graphics.FillRectangle(m_visualData.BrushBtnFace, rectBounds);
                }
                else if (m_VS2013Style == VisualStudio2013Style.Blue && vd.IsInstanceOfType(ObjectName.AutoHidePanelName, false))
                {
                    OnFillBackground(vd);
                }
                else
                {
                    // A toolbar gets ColorToolBarGradientLight only when that colour differs from
                    // the bar face. Menu bars, including ones that are also toolbars, and all
                    // other bars take BrushBarFace.
                    bool bIsMenuBar = vd.IsInstanceOfType(ObjectName.MenuBarName, false);
                    bool bIsToolbar = vd.IsInstanceOfType(ObjectName.ToolBarName, false);

                    // Toobar only
                    if (!bIsMenuBar && bIsToolbar && ColorToolBarGradientLight != m_visualData.ClrBarFace)
                    {
                        using (SolidBrush brush = new SolidBrush(ColorToolBarGradientLight))
                        {
                            rectBounds = vd.RectArea;
                            vd.Graphics.FillRectangle(brush, rectBounds);
                        }
                    }
                    else
                    {
                        rectBounds = vd.RectArea;
                        vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rectBounds);
                    }
                }
            }
            else
            {
                Rectangle rectItems = vd.RectArea;
                rectBounds = vd.RectArea;
                vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rectBounds);

                // FillAsRegularControlBar stops after the plain face fill, with no image-column
                // work.
                if (vd.FillAsRegularControlBar)
                {
                    return;
                }

                Rectangle rectImages = rectItems;

                // In smart mode the image column is limited to RegularItemsArea. With no overlap,
                // Intersect leaves an empty rectangle and the method returns.
                if (vd.SmartMode)
                {
                    rectImages.Intersect(vd.RegularItemsArea);
                }

                if (rectImages.IsEmpty)
                {
                    return;
                }

                // SmartMode is cleared for the width query and restored right after, so the
                // descriptor ends in the mode it came with.
                bool bIsSmartMode = vd.SmartMode;
                vd.SmartMode = false;

                rectImages.Width = GetPopupMenuImageAreaWidth(vd);
                vd.SmartMode = bIsSmartMode;

                using (SolidBrush brush = new SolidBrush(WINXPBLUE_MENU_GUTTER))
                {
                }
            }
        }

        /// <summary>
        /// Fills a highlight by comparing the brush argument, by reference, with the three shared
        /// highlight brushes. Any other brush, such as BrushBarBkgnd from a dropped-down button,
        /// paints nothing here. Status bar items always take the accent highlight, and items of a
        /// popup menu bar outside regular toolbar mode remap each highlight brush one step before
        /// filling. Below 9 bits per pixel the base does the work.
        /// </summary>
        protected override void OnFillHighlightedArea(Graphics graphics, Rectangle rect, Brush brush, VisualizationDefBase vd)
        {
            if (GlobalSettings.BitsPerPixel <= 8)
            {
                base.OnFillHighlightedArea(graphics, rect, brush, vd);
                return;
            }

            int bIsMainMenuItem = 0;

            DrawButtonDef pButton = vd as DrawButtonDef;

            bool bIsChecked = false;

            if (pButton != null)
            {
                // A main-menu item is one whose parent is a popup menu bar and which is not in
                // regular toolbar mode.
                if (pButton.ButtonParent != null && GlobalUtils.IsInstanceOfType(pButton.ButtonParent, ObjectName.PopupMenuBarName, false) && !pButton.RegularToolbarMode)
                {
                    bIsMainMenuItem = 1;
                }

                bool bIsStatusBarItem = (pButton.ButtonParent != null && GlobalUtils.IsInstanceOfType(pButton.ButtonParent, ObjectName.StatusBarName, false));

                // bIsChecked holds the Highlighted flag. The Dark checked case below draws an
                // outline instead of a fill only when it is false.
                bIsChecked = pButton.Highlighted;

                if (bIsStatusBarItem)
                {
                    vd.Graphics.FillRectangle(BrushAccentHighlight, rect);
                    return;
                }

                if (bIsMainMenuItem != 0)
                {
                    // Main-menu remap: hover fills with ColorHighlightMenuItem through a temporary
                    // brush, pressed fills with the plain hover brush, and checked stays checked.
                    // Each case returns at once.
                    if (brush == BrushHighlight)
                    {
                        using (SolidBrush brushHighlight = new SolidBrush(ColorHighlightMenuItem))
                        {
                            vd.Graphics.FillRectangle(brushHighlight, rect);
                        }
                        return;
                    }
                    else if (brush == BrushHighlightDn)
                    {
                        vd.Graphics.FillRectangle(BrushHighlight, rect);
                        return;
                    }
                    else if (brush == BrushHighlightChecked)
                    {
                        vd.Graphics.FillRectangle(BrushHighlightChecked, rect);
                        return;
                    }
                }

                if (pButton.Checked)
                {
                    // Checked buttons are inset by one pixel: (10, 10, 40, 20) becomes (11, 11,
                    // 38, 18).
                    rect.Inflate(-1, -1);
                }
            }

            using (DrawManager dm = new DrawManager(vd.Graphics))
            {
                if (brush == BrushHighlight)
                {
                    vd.Graphics.FillRectangle(BrushHighlight, rect);
                }
                else if (brush == BrushHighlightDn)
                {
                    vd.Graphics.FillRectangle(BrushHighlightDn, rect);
                }
                else if (brush == BrushHighlightChecked)
                {
                    // In Dark, a checked button that is not hovered gets a one-pixel accent
                    // outline instead of the checked fill.
                    if (IsDarkTheme() && !bIsChecked)
                    {
                        using (Pen accentPen = new Pen(ColorAccent))
                        {
                            vd.Graphics.DrawRectangle(accentPen, rect);
                        }
                    }
                    else
                    {
                        vd.Graphics.FillRectangle(BrushHighlightChecked, rect);
                    }
                }
            }
        }

        /// <summary>
        /// Fills an edit box interior. The Dark test reads the global CurrentVisualStyle, and the
        /// bar face comes from VisualManager.GetInstance(), not from this instance. Other styles
        /// fill enabled boxes with ClrWindow; disabled ones get ClrBarFace plus a one-pixel
        /// ClrBarHilite outline from Draw3dRect with equal colours.
        /// </summary>
        public override void OnFillEditBoxInterior(DrawEditDef vd)
        {
            if (GlobalSettings.BitsPerPixel <= 8)
            {
                base.OnFillEditBoxInterior(vd);
                return;
            }

            VisualManager vm = VisualManager.GetInstance();

            if (VisualManager.CurrentVisualStyle == VisualStyle.VisualStudio2013_Dark)
            {
                using (SolidBrush brush = new SolidBrush(vm.VisualData.ClrBarFace))
                {
                    Rectangle rect = vd.RectArea;
                    vd.Graphics.FillRectangle(brush, rect);
                }

            }
            else
            {
                Color color = vd.Disabled ? m_visualData.ClrBarFace : m_visualData.ClrWindow;

                using (SolidBrush brush = new SolidBrush(color))
                {
                    Rectangle rect = vd.RectArea;

                    vd.Graphics.FillRectangle(brush, rect);

                    // Enabled boxes stop after the fill; the outline is drawn only for disabled
                    // ones.
                    if (!vd.Disabled)
                        return;

                    using (DrawManager dm = new DrawManager(vd.Graphics))
                    {
                        rect = vd.RectArea;
                        GlobalVisualData visData = m_visualData;

                        dm.Draw3dRect(rect, visData.ClrBarHilite, visData.ClrBarHilite);
                    }
                }
            }
        }

        /// <summary>
        /// Disabled items get only a one-pixel ColorMenuSeparator outline, inset a pixel left and
        /// right, and clrText stays as the caller passed it. Enabled items are filled through
        /// OnFillHighlightedArea on a rectangle inset two pixels left and right, and clrText is
        /// replaced by GetHighlightedMenuItemTextColor.
        /// </summary>
        public override void OnHighlightMenuItem(DrawButtonDef vd, ref Color clrText)
        {
            if (GlobalSettings.BitsPerPixel <= 8)
            {
                base.OnHighlightMenuItem(vd, ref clrText);
                return;
            }

            if (vd.IsDisabled && GlobalSettings.BitsPerPixel > 8)
            {
                Rectangle rect = vd.RectArea;

                rect.Inflate(-1, 0);

                using (DrawManager dm = new DrawManager(vd.Graphics))
                {
                    dm.Draw3dRect(rect, ColorMenuSeparator, ColorMenuSeparator);
                }
            }
            else
            {
                Brush brushHighlight = (vd.IsDisabled) ? BrushMenuLight : BrushHighlight;

                Rectangle rMenuItem = vd.RectArea;

                rMenuItem.Inflate(-2, 0);

                // Going through OnFillHighlightedArea applies its main-menu remap and checked
                // inset to menu items as well.
                OnFillHighlightedArea(vd.Graphics, rMenuItem, brushHighlight, vd);

                Color colorText = GetHighlightedMenuItemTextColor(vd);

                clrText = colorText;
            }
        }

        /// <summary>
        /// Light and Dark at more than 8 bits per pixel fill the image column of rarely used items
        /// with the hover brush, starting one pixel left of the area. The width is twice the image
        /// margin plus the image area width plus 2: a margin of 2 and an image area of 16 give 22
        /// pixels. Blue and low colour depths use the base.
        /// </summary>
        public override void OnHighlightRarelyUsedMenuItems(ControlVisualDef vd)
        {
            if (GlobalSettings.BitsPerPixel > 8 && m_VS2013Style != VisualStudio2013Style.Blue)
            {
                Rectangle rectImages = vd.RectArea;

                int t = rectImages.X - 1;
                rectImages.X = t;

                rectImages.Width = GetMenuImageMargin() * 2 + GetPopupMenuImageAreaWidth(vd) + 2;

                vd.Graphics.FillRectangle(BrushHighlight, rectImages);
            }
            else
            {
                base.OnHighlightRarelyUsedMenuItems(vd);
            }
        }

        /// <summary>
        /// The line OnDrawBarBorder draws where a popup meets its parent button uses the bar face,
        /// so the join takes the bar face colour.
        /// </summary>
        protected override Color GetMenuConnectionColor()
        {
            return m_visualData.ClrBarFace;
        }

        /// <summary>
        /// Fills a toolbar button interior. Plain buttons draw nothing unless dropped down; at run
        /// time in customize mode, only checked or dropped-down buttons draw. The brush is then
        /// chosen by rules applied in order, later ones winning: pressed, dropped-down menu button,
        /// dropped down, checked, disabled menu button. The rectangle is inset one pixel, and
        /// design mode draws a dotted outline where run time fills.
        /// </summary>
        public override void OnFillButtonInterior(DrawButtonDef vd)
        {
            if (!vd.Pressed && !vd.Highlighted && !vd.Checked)
            {
                if (!vd.CustomizeMode || GlobalSettings.DesignMode)
                {
                    if (!vd.IsDroppedDown)
                        return;
                }
            }

            // In run-time customize mode even hovered or pressed buttons draw nothing unless they
            // are checked or dropped down.
            if (vd.CustomizeMode && !GlobalSettings.DesignMode && !vd.Checked && !vd.IsDroppedDown)
            {
                return;
            }

            Rectangle rDestRect = vd.RectArea;
            Brush brush = BrushHighlight;

            bool bMenuButtonMode = vd.IsInstanceOfType(ObjectName.ToolbarMenuButtonName, false);
            // A menu button counts as a main-menu one when its parent is a popup menu bar that is
            // not a palette popup menu bar.
            bool bMenuBtnMainMenuMode = (bMenuButtonMode && GlobalUtils.IsInstanceOfType(vd.ButtonParent, ObjectName.PopupMenuBarName, false)) && !GlobalUtils.IsInstanceOfType(vd.ButtonParent, ObjectName.PalettePopupMenuBarName, false);

            // With EnableToolbarButtonFill at 0, only main-menu menu buttons are filled. A
            // main-menu menu button in Menu mode grows one pixel upward with its bottom edge
            // fixed: (0, 5, 40, 20) becomes (0, 4, 40, 21).
            if ((!bMenuBtnMainMenuMode && EnableToolbarButtonFill == 0))
            {
                return;
            }
            else if (bMenuBtnMainMenuMode && vd.ButtonMode == ToolBarButtonMode.Menu)
            {
                int t = rDestRect.Y - 1;
                rDestRect.Y = t;

                int t2 = rDestRect.Height + 1;
                rDestRect.Height = t2;
            }

            if (vd.Pressed && !bMenuBtnMainMenuMode)
            {
                brush = BrushHighlightDn;
            }

            // A dropped-down menu button outside the main menu is extended by ExtendMenuButton
            // before the background brush is picked.
            if (bMenuButtonMode && !bMenuBtnMainMenuMode && vd.IsDroppedDown)
            {
                ExtendMenuButton(vd, ref rDestRect);
                brush = BrushBarBkgnd;
            }

            if (vd.IsDroppedDown)
            {
                brush = BrushBarBkgnd;
            }

            // Checked overrides the pressed and dropped-down choices. A hovered checked main-menu
            // button gets the checked brush, other hovered checked buttons get the hover brush,
            // and checked buttons that are not hovered get the pressed brush.
            if (vd.Checked)
            {
                if (bMenuButtonMode && bMenuBtnMainMenuMode && vd.Highlighted)
                {
                    brush = BrushHighlightChecked;
                }
                else
                {
                    brush = vd.Highlighted ? BrushHighlight : BrushHighlightDn;
                }
            }

            // A disabled menu button takes BrushMenuLight, whatever brush was chosen above.
            if (bMenuButtonMode && vd.IsDisabled)
            {
                brush = BrushMenuLight;
            }

            rDestRect.Inflate(-1, -1);

            // Design mode draws a dotted ClrBarText outline. Main-menu buttons first widen back by
            // a pixel on each side and grow a pixel taller. Menu buttons outside the main menu
            // draw only when dropped down, filled through OnFillHighlightedArea after one more
            // pixel of inset.
            if (GlobalSettings.DesignMode && !vd.IgnoreDesignMode)
            {
                using (Pen pen = new Pen(m_visualData.ClrBarText))
                {
                    pen.DashStyle = DashStyle.Dot;

                    if (bMenuBtnMainMenuMode)
                    {
                        rDestRect.Inflate(1, 0);

                        int t = rDestRect.Height + 1;
                        rDestRect.Height = t;
                    }

                    if (!bMenuButtonMode || bMenuBtnMainMenuMode)
                    {
                        vd.Graphics.DrawRectangle(pen, rDestRect);
                    }
                    else if (vd.IsDroppedDown)
                    {
                        rDestRect.Inflate(-1, -1);
                        OnFillHighlightedArea(vd.Graphics, rDestRect, brush, vd);
                    }
                }
            }
            else if (vd.Highlighted || vd.Pressed || vd.Checked)
            {
                // Outside design mode the fill runs only for hovered, pressed or checked buttons;
                // a button that got this far only by being dropped down is not filled.
                OnFillHighlightedArea(vd.Graphics, rDestRect, brush, vd);
            }
        }

        /// <summary>
        /// Only menu-type bars outside regular toolbar mode get a border here: a one-pixel
        /// ColorMenuBorder outline and, when connected to a parent button and not customizing, a
        /// line in GetMenuConnectionColor over the edge shared with the button. Every other bar is
        /// left without a border.
        /// </summary>
        public override void OnDrawBarBorder(DrawBarBorderDef vd)
        {
            using (DrawManager dm = new DrawManager(vd.Graphics))
            {
                bool bCustomize = vd.IsCustomizeMode;

                Rectangle rect = vd.RectArea;

                // IgnoreCustomizeMode lets the connecting line be drawn during customization.
                if (bCustomize && vd.IgnoreCustomizeMode)
                {
                    bCustomize = false;
                }

                if (vd.IsInstanceOfType(ObjectName.PopupMenuBarName, false)
                    || vd.IsInstanceOfType(ObjectName.OutlookMenuBarName, false) || vd.IsInstanceOfType(ObjectName.MenuRendererName, false))
                {
                    if (!vd.IsRegularToolbarMode)
                    {
                        dm.Draw3dRect(rect, ColorMenuBorder, ColorMenuBorder);

                        Point pt1 = new Point();
                        Point pt2 = new Point();

                        // The shared edge is found by comparing the button's edges with the
                        // popup's, for a popup below, left of, right of or above the button.
                        if (!bCustomize && vd.ConnectMenuToParent)
                        {
                            Rectangle rectMenuButton = vd.RectParentMenuButton;

                            // Popup below the button: the line runs along the popup's top from one
                            // pixel inside the button's left edge to two pixels inside its right
                            // edge. A button at (100, 0, 60, 22) over a popup whose top is 22
                            // gives (101, 22) to (158, 22).
                            if (rectMenuButton.Bottom == rect.Top)
                            {
                                Point t = new Point(rectMenuButton.Left + 1, rect.Top);
                                pt1 = t;

                                Point t2 = new Point(rectMenuButton.Right - 2, rect.Top);
                                pt2 = t2;
                            }
                            else if (rectMenuButton.Left == rect.Right)
                            {
                                // Popup left of the button: a vertical line one pixel left of the
                                // button, trimmed by one pixel at the top and two at the bottom.
                                Point t = new Point(rectMenuButton.Left - 1, rectMenuButton.Top + 1);
                                pt1 = t;

                                Point t2 = new Point(rectMenuButton.Left - 1, rectMenuButton.Bottom - 2);
                                pt2 = t2;
                            }
                            else if (rectMenuButton.Right == rect.Left)
                            {
                                Point t = new Point(rectMenuButton.Right, rectMenuButton.Top + 1);
                                pt1 = t;

                                Point t2 = new Point(rectMenuButton.Right, rectMenuButton.Bottom - 2);
                                pt2 = t2;
                            }
                            else if (rectMenuButton.Top == rect.Bottom)
                            {
                                Point t = new Point(rectMenuButton.Left + 1, rectMenuButton.Top - 1);
                                pt1 = t;

                                Point t2 = new Point(rectMenuButton.Right - 2, rectMenuButton.Top - 1);
                                pt2 = t2;
                            }

                            using (Pen pen = new Pen(GetMenuConnectionColor()))
                            {
                                vd.Graphics.DrawLine(pen, pt1, pt2);
                            }
                        }

                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the toolbar button text colour through ordered overrides. Dark buttons in
        /// dialogs, hovered checked Blue buttons and Light checkbox buttons are black; pressed
        /// Light buttons are white; the edit part of Dark edit, combo and spin buttons is LightGray
        /// when disabled and White otherwise. Everything else uses the base. Button kinds are
        /// matched by a substring of the UI object's type FullName, so any type whose name contains
        /// the text matches.
        /// </summary>
        public override Color GetToolbarButtonTextColor(DrawButtonDef vd)
        {
            Type vType;

            if (m_VS2013Style == VisualStudio2013Style.Dark && vd.IsParentDialogControl)
            {
                return Color.Black;
            }

            if (m_VS2013Style == VisualStudio2013Style.Blue && vd.Checked && vd.Highlighted)
            {
                return Color.Black;
            }

            if (m_VS2013Style == VisualStudio2013Style.Light && vd.UIObject.GetType().FullName.IndexOf("ToolbarCheckBoxButton") != -1)
            {
                return Color.Black;
            }

            switch (m_VS2013Style)
            {
                default:
                    return base.GetToolbarButtonTextColor(vd);

                case VisualStudio2013Style.Light:
                    if (vd.Pressed)
                    {
                        return Color.White;
                    }
                    break;

                case VisualStudio2013Style.Dark:
                    vType = vd.UIObject.GetType();

                    if (vType.FullName.IndexOf("ToolbarEditBoxButton") != -1 
                        || vType.FullName.IndexOf("ToolbarComboBoxButton") != -1
                        || vType.FullName.IndexOf("ToolbarSpinButton") != -1)
                    {
                        // Only a query for the edit part gets the override; other parts of these
                        // buttons use the base colour.
                        if (vd.QueryColorForEditPart)
                        {
                            if (vd.IsDisabled)
                            {
                                return Color.LightGray;
                            }
                            else
                            {
                                return Color.White;
                            }
                        }
                    }

                    return base.GetToolbarButtonTextColor(vd);
            }

            return base.GetToolbarButtonTextColor(vd);
        }

        /// <summary>
        /// Fills a docked bar caption and returns its text colour. Blue lays down its flat
        /// inactive-caption colour, then either the solid highlight (active) or the same inactive
        /// colour again; active text is ClrBarText and inactive text is white. Other looks fill
        /// active captions with the accent and white text, and inactive ones with the bar face and
        /// ClrBarText.
        /// </summary>
        public override Color OnDrawControlBarCaption(DrawControlBarCaptionDef vd)
        {
            Rectangle rBounds = vd.RectArea;

            if (m_VS2013Style == VisualStudio2013Style.Blue)
            {
                Color clrCaption;

                using (DrawManager dm = new DrawManager(vd.Graphics))
                {
                    dm.FillGradient(rBounds, ColorInactiveCaptionGradient1, ColorInactiveCaptionGradient2, true);

                    if (vd.Active)
                    {
                        dm.Fill4ColorsGradient(rBounds, ColorMenuItemGradient1, ColorMenuItemGradient2, ColorMenuItemGradientDark, ColorMenuItemGradientDark, true, 50);
                    }
                    else
                    {
                        dm.FillGradient(rBounds, ColorInactiveCaptionGradient1, ColorInactiveCaptionGradient2, true);
                    }

                    clrCaption = (vd.Active) ? m_visualData.ClrBarText : Color.FromArgb(255, 255, 255);
                }

                return clrCaption;
            }

            if (vd.Active)
            {
                vd.Graphics.FillRectangle(BrushAccent, rBounds);

                return Color.FromArgb(255, 255, 255);
            }

            vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rBounds);

            return m_visualData.ClrBarText;
        }

        /// <summary>
        /// Pressed caption buttons fill with ColorAccentText in Light, BrushHighlightDnNC in Dark
        /// and the fixed colour (255, 218, 89) in Blue. Hovered enabled ones fill with
        /// BrushHighlightNC in Dark and BrushHighlight otherwise. Pressed wins over hovered, and a
        /// disabled hovered button gets no fill. The glyph is drawn afterwards in every case.
        /// </summary>
        public override void OnDrawCaptionButton(DrawButtonDef vd)
        {
            Rectangle rBounds = vd.RectArea;

            bool bHighlighted = (vd.Highlighted && !vd.IsDisabled);

            if (vd.Pressed)
            {
                if (m_VS2013Style == VisualStudio2013Style.Light)
                {
                    using (SolidBrush brush = new SolidBrush(ColorAccentText))
                    {
                        vd.Graphics.FillRectangle(brush, rBounds);
                    }
                }
                else
                {
                    using (SolidBrush brError = new SolidBrush(Color.FromArgb(255, 218, 89)))
                    {
                        Brush brushBk = (IsDarkTheme()) ? BrushHighlightDnNC : brError;
                        vd.Graphics.FillRectangle(brushBk, rBounds);
                    }
                }
            }
            else if (bHighlighted)
            {
                Brush brushBk = (IsDarkTheme()) ? BrushHighlightNC : BrushHighlight;
                vd.Graphics.FillRectangle(brushBk, rBounds);
            }

            OnDrawInternalImageButton(vd);
        }

        /// <summary>
        /// Chooses the glyph state in priority order: disabled, pressed, hovered, parent active
        /// (read from vd.ParentActive), then normal. The states come from
        /// OnUpdateCaptionButtonColors; for example, an idle Blue button with an inactive parent
        /// draws ImageWhite.
        /// </summary>
        public override void OnDrawInternalImageButtonIcon(DrawButtonDef vd, [MarshalAs(UnmanagedType.U1)] bool parentActive, Point ptImage)
        {
            if (vd.IsDisabled)
            {
                InternalImages.Draw(vd.Graphics, vd.ImageID, ptImage, ImageStateDisabledButton, true);
                return;
            }

            if (vd.Pressed)
            {
                InternalImages.Draw(vd.Graphics, vd.ImageID, ptImage, ImageStatePressedButton, true);
            }
            else if (vd.Highlighted)
            {
                InternalImages.Draw(vd.Graphics, vd.ImageID, ptImage, ImageStateHighlgihtedButton, true);
            }
            else if (vd.ParentActive)
            {
                InternalImages.Draw(vd.Graphics, vd.ImageID, ptImage, ImageStateActiveButton, true);
            }
            else
            {
                InternalImages.Draw(vd.Graphics, vd.ImageID, ptImage, ImageStateButton, true);
            }
        }

        /// <summary>
        /// Fills a floating bar caption and returns its text colour. Blue uses the flat
        /// inactive-caption colour with white text. Light and Dark fill with the bar face; the text
        /// is ClrBarText in Light and white in Dark, whose face is dark.
        /// </summary>
        public override Color OnFillFloatingBarCaption(DrawControlBarCaptionDef vd)
        {
            if (GlobalSettings.BitsPerPixel <= 8)
            {
                return base.OnFillFloatingBarCaption(vd);
            }

            Rectangle rOuter = vd.RectArea;

            switch (m_VS2013Style)
            {
                case VisualStudio2013Style.Blue:
                    using (DrawManager dm = new DrawManager(vd.Graphics))
                    {
                        dm.FillGradient(rOuter, ColorInactiveCaptionGradient1, ColorInactiveCaptionGradient2, true);
                    }

                    return Color.FromArgb(255, 255, 255);

                case VisualStudio2013Style.Dark:
                    vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rOuter);
                    break;

                case VisualStudio2013Style.Light:
                default:
                    vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rOuter);
                    break;
            }

            return (m_VS2013Style == VisualStudio2013Style.Light) ? m_visualData.ClrBarText : Color.FromArgb(255, 255, 255);
        }

        /// <summary>
        /// Paints the frame of a floating bar as four strips in ColorInactiveCaptionGradient1 (both
        /// gradient ends equal, so solid) and leaves the interior untouched. Example: area (0, 0,
        /// 200, 150), caption height 20, border (4, 4) give the caption (0, 0, 200, 20), left (0,
        /// 20, 4, 126), right (196, 20, 4, 126) and bottom (0, 146, 200, 4).
        /// </summary>
        public override void OnDrawFloatingBarBorder(DrawControlBarBorderDef vd)
        {
            using (DrawManager dm = new DrawManager(vd.Graphics))
            {
                Rectangle rInner = vd.RectArea;

                Rectangle rc;

                rc = rInner;
                rc.Height = vd.CaptionRect.Height;
                dm.FillGradient(rc, ColorInactiveCaptionGradient1, ColorInactiveCaptionGradient1, true);

                // rInner now starts below the caption strip. The side strips stop one border
                // height short of its bottom, and the bottom strip fills that gap.
                rInner.Y = vd.CaptionRect.Height + rInner.Y;
                rInner.Height = rInner.Height - vd.CaptionRect.Height;

                rc = rInner;
                rc.Width = vd.BorderSize.Width;
                rc.Height = rc.Height - vd.BorderSize.Height;
                dm.FillGradient(rc, ColorInactiveCaptionGradient1, ColorInactiveCaptionGradient1, true);

                rc = rInner;
                rc.X = rc.Right - vd.BorderSize.Width;
                rc.Height = rc.Height - vd.BorderSize.Height;
                rc.Width = vd.BorderSize.Width;
                dm.FillGradient(rc, ColorInactiveCaptionGradient1, ColorInactiveCaptionGradient1, true);

                // rc.Bottom here is the right strip's bottom, which becomes the top of the bottom
                // strip.
                rInner.Y = rc.Bottom;
                rInner.Height = vd.BorderSize.Height;
                dm.FillGradient(rInner, ColorInactiveCaptionGradient1, ColorInactiveCaptionGradient1, true);
            }
        }

        /// <summary>
        /// Disabled items use ClrGrayedText. Otherwise the text is black when every channel of
        /// ColorHighlight exceeds 100, and white if any channel is 100 or less: (51, 153, 255)
        /// gives white. OnFillCommandsListBackground uses 128 for the same choice, so a highlight
        /// of (110, 200, 200) gets black text here and white there.
        /// </summary>
        public virtual Color GetHighlightedMenuItemTextColor(DrawButtonDef vd)
        {
            if (vd.IsDisabled)
            {
                return m_visualData.ClrGrayedText;
            }

            if (ColorHighlight.R > 100 && ColorHighlight.G > 100 && ColorHighlight.B > 100)
            {
                return Color.FromArgb(0, 0, 0);
            }

            return Color.FromArgb(255, 255, 255);
        }

        public override Color GetDateTimeButtonTextColor()
        {
            if (VisualManager.CurrentVisualStyle == VisualStyle.VisualStudio2013_Dark)
            {
                return Color.White;
            }

            return base.GetDateTimeButtonTextColor();
        }

        #endregion
        /// <summary>
        /// Draws the gripper as a 75% hatch on the rectangle inset one pixel on each side and one
        /// more pixel off the height: (0, 0, 10, 40) becomes (1, 1, 8, 37). Low colour depths use
        /// the base.
        /// </summary>
        public override void OnDrawBarGripper(ControlVisualDef vd)
        {
            if (GlobalSettings.BitsPerPixel <= 8)
            {
                base.OnDrawBarGripper(vd);
                return;
            }

            Graphics graphics = vd.Graphics;

            Rectangle rect = vd.RectArea;

            rect.Inflate(-1, -1);

            rect.Height = rect.Height - 1;

            if (vd.IsDialogControl)
            {
                // Dialog controls: the foreground is Color.Empty, whose alpha is 0, so only the
                // ColorGripper background part paints and the dialog shows through the rest.
                using (HatchBrush brush = new HatchBrush(HatchStyle.Percent75, Color.Empty, ColorGripper))
                {
                    graphics.FillRectangle(brush, rect);
                }

                return;
            }

            Color color;

            if (IsDarkTheme())
            {
                color = Color.FromArgb(90, 91, 93);
            }
            else
            {
                color = ColorGripper;
            }

            // Other bars: ColorGripperBk as the foreground over a background in the gripper
            // colour, which Dark replaces with (90, 91, 93).
            using (HatchBrush brushHatch = new HatchBrush(HatchStyle.Percent75, ColorGripperBk, color))
            {
                graphics.FillRectangle(brushHatch, rect);
            }
        }

        public override void OnDrawMenuItemArrowRect(DrawButtonDef vd)
        {
        }

        /// <summary>
        /// Docking panes get a border only in Light, with (211, 211, 211) inside and out; Dark and
        /// Blue panes get none. Every other object gets (41, 58, 86) inside and out in all looks.
        /// The base draws both.
        /// </summary>
        public override void OnDrawObjectBorder(DrawObjectBorderDef vd)
        {
            if (vd.IsInstanceOfType(ObjectName.DockingPaneName, false))
            {
                if (m_VS2013Style == VisualStudio2013Style.Light)
                {
                    Color color = Color.FromArgb(211, 211, 211);

                    vd.BorderColorOuter = color;
                    vd.BorderColorInner = vd.BorderColorOuter;

                    base.OnDrawObjectBorder(vd);
                }
            }
            else
            {
                Color clrColorBorder = Color.FromArgb(41, 58, 86);

                vd.BorderColorOuter = clrColorBorder;
                vd.BorderColorInner = vd.BorderColorOuter;

                base.OnDrawObjectBorder(vd);
            }
        }

        public override Rectangle OnDrawMdiClientAreaBorder(DrawObjectBorderDef vd, MdiClientBorderStyle style)
        {
            return base.OnDrawMdiClientAreaBorder(vd, style);
        }

        /// <summary>
        /// Auto-hide splitters use the base. Dark fills with BrushBarFace, while Light and Blue
        /// fill with BrushTabs, which in Light is also the bar face and in Blue the dark
        /// ClrBarText.
        /// </summary>
        public override void OnDrawSplitterControl(DrawSplitterControlDef vd)
        {
            if (!vd.AutoHideMode)
            {
                if (m_VS2013Style == VisualStudio2013Style.Dark)
                {
                    Rectangle rect = vd.RectArea;

                    vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rect);
                }
                else
                {
                    Rectangle rectFill = vd.RectArea;

                    vd.Graphics.FillRectangle(BrushTabs, rectFill);
                }
            }
            else
            {
                base.OnDrawSplitterControl(vd);
            }
        }

        #region TabStrip

        /// <summary>
        /// Builds the default tab strip colours from the fields SetupColors wrote, reading them at
        /// call time, so it reflects the current look only when it runs after a colour update.
        /// Inactive tabs: ColorTabs background, ColorInactiveTabsText, ColorTabsBorder frames.
        /// Selected tabs: the accent with white text. Highlighted tabs: the lighter accent.
        /// </summary>
        public override void InitDefaultTabStripColors()
        {
            m_tabStripColorsDefault = new  TabStripColorDef();

            TabBackColorDef tabsBackColors = new TabBackColorDef(ColorTabs);

            m_tabStripColorsDefault.BackColors = tabsBackColors;

            TabItemColorDef inactiveTabColors = new TabItemColorDef();

            TabBackColorDef inactiveBackColors = new TabBackColorDef(ColorTabs);

            inactiveTabColors.BackColors = inactiveBackColors;
            inactiveTabColors.ForeColor = ColorInactiveTabsText;

            TabItemFrameColorDef inactiveInnerFrameColors = new TabItemFrameColorDef(ColorTabsBorder, ColorTabsBorder);

            inactiveTabColors.InnerFrameColors = inactiveInnerFrameColors;

            TabItemFrameColorDef inactiveOuterFrameColors = new TabItemFrameColorDef(ColorTabsBorder, ColorTabsBorder);

            inactiveTabColors.OuterFrameColors = inactiveOuterFrameColors;

            // The inactive entry is built from inactiveTabColors before that object's background
            // and text colours are switched to the selected ones below. The selected entry is
            // built afterwards, so both carry the same frame colours.
            TabItemColorDef selectedTabColors = new TabItemColorDef(inactiveTabColors);

            m_tabStripColorsDefault.InactiveTabColors = selectedTabColors;

            TabBackColorDef selectedBackColors = new TabBackColorDef(ColorActiveTabs);

            inactiveTabColors.BackColors = selectedBackColors;
            inactiveTabColors.ForeColor = ColorActiveTabsText;

            TabItemColorDef tabItemSelectedColors = new TabItemColorDef(inactiveTabColors);

            m_tabStripColorsDefault.SelectedTabColors = tabItemSelectedColors;

            TabItemColorDef highlightedTabColors = new TabItemColorDef();
            TabBackColorDef highlightedBackColors = new TabBackColorDef(ColorHighlightedTabs);

            highlightedTabColors.BackColors = highlightedBackColors;
            highlightedTabColors.ForeColor = ColorHighlightedTabsText;

            TabItemFrameColorDef highlightedInnerFrameColors = new TabItemFrameColorDef(ColorTabsBorder, ColorTabsBorder);

            highlightedTabColors.InnerFrameColors = highlightedInnerFrameColors;

            TabItemFrameColorDef highlightedOuterFrameColors = new TabItemFrameColorDef(ColorTabsBorder, ColorTabsBorder);

            highlightedTabColors.OuterFrameColors = highlightedOuterFrameColors;

            TabItemColorDef selectedHighlightedColors = new TabItemColorDef(highlightedTabColors);

            m_tabStripColorsDefault.HighlightedTabColors = selectedHighlightedColors;
        }

        /// <summary>
        /// The VS2005, Excel and Flat sets each rerun InitDefaultTabStripColors and are built from
        /// the fresh default set, so all four share one look; each call also rebuilds
        /// m_tabStripColorsDefault.
        /// </summary>
        public override void InitVS2005TabStripColors()
        {
            InitDefaultTabStripColors();

            m_tabStripColorsVS2005 = new TabStripColorDef(m_tabStripColorsDefault);
        }

        public override void InitExcelTabStripColors()
        {
            InitDefaultTabStripColors();

            m_tabStripColorsExcel = new TabStripColorDef(m_tabStripColorsDefault);
        }

        /// <summary>
        /// Starts from the default set, then replaces inactive and highlighted tabs with the
        /// inactive caption colour, black text and frames from the bar colours (face and shadow
        /// inside, hilite and text outside). Only Dark also replaces the selected tabs with these
        /// colours; Light and Blue keep the default set's accent-filled selected tab.
        /// </summary>
        public override void InitWinXPButtonsTabStripColors()
        {
            InitDefaultTabStripColors();

            m_tabStripColorsWinXPButtons = new TabStripColorDef(m_tabStripColorsDefault);

            TabItemColorDef inactiveTabColors = new TabItemColorDef();

            TabBackColorDef inactiveBackColors = new TabBackColorDef(ColorInactiveCaptionGradient1);

            inactiveTabColors.BackColors = inactiveBackColors;
            Color inactiveTextColor = Color.FromArgb(0, 0, 0);

            inactiveTabColors.ForeColor = inactiveTextColor;

            TabItemFrameColorDef inactiveInnerFrameColors = new TabItemFrameColorDef(m_visualData.ClrBarFace,  m_visualData.ClrBarShadow);

            inactiveTabColors.InnerFrameColors = inactiveInnerFrameColors;

            TabItemFrameColorDef inactiveOuterFrameColors = new TabItemFrameColorDef(m_visualData.ClrBarHilite, m_visualData.ClrBarText);

            inactiveTabColors.OuterFrameColors = inactiveOuterFrameColors;

            TabItemColorDef selectedTabColors = new TabItemColorDef(inactiveTabColors);

            m_tabStripColorsWinXPButtons.InactiveTabColors = selectedTabColors;

            // The Dark assignments set black, which the object already holds, so the Dark
            // highlighted and selected entries carry the same colours as the inactive one.
            if (m_VS2013Style == VisualStudio2013Style.Dark)
            {
                Color colorInactiveText = Color.Black;

                inactiveTabColors.ForeColor = colorInactiveText;
            }

            TabItemColorDef highlightedTabColors = new TabItemColorDef(inactiveTabColors);

            m_tabStripColorsWinXPButtons.HighlightedTabColors = highlightedTabColors;

            if (m_VS2013Style == VisualStudio2013Style.Dark)
            {
                Color colorSelectedColor = Color.FromArgb(0, 0, 0);

                inactiveTabColors.ForeColor = colorSelectedColor;

                TabItemColorDef selectedColors = new TabItemColorDef(inactiveTabColors);

                m_tabStripColorsWinXPButtons.SelectedTabColors = selectedColors;
            }
        }

        public override void InitFlatTabStripColors()
        {
            InitDefaultTabStripColors();

            m_tabStripColorsFlat = new TabStripColorDef(m_tabStripColorsDefault);
        }

        #endregion TabStrip

        #region Status bar

        /// <summary>
        /// Fills the status bar, and the frame border under it, with the accent. The height grows
        /// by the border height plus one. IsSmallSystemBorders returns true here, so the border is
        /// taken as 3 by 3 and a 22-pixel bar fills 26 pixels.
        /// </summary>
        public override void OnFillStatusBarBackground(ControlVisualDef vd)
        {
            Size size = GlobalUtils.GetBorderSize((vd.UIObject as Control).Parent as Form, false);

            if (IsSmallSystemBorders())
            {
                size = new Size(3, 3);
            }

            Rectangle rectBoundsWithBorders = vd.RectArea;
            rectBoundsWithBorders.Height = size.Height + rectBoundsWithBorders.Height + 1;

            vd.Graphics.FillRectangle(BrushAccent, rectBoundsWithBorders);
        }

        /// <summary>
        /// Text colour for a status bar pane, in order: the base at low colour depth,
        /// ColorTextDisabled when disabled, the pane's own ClrText when set, otherwise black when
        /// every accent channel exceeds 128 and white if not. The default Blue accent (0, 122, 204)
        /// gives white; (240, 240, 200) gives black.
        /// </summary>
        public override Color GetStatusBarPaneTextColor(DrawStatusBarPaneDef vd)
        {
            if (GlobalSettings.BitsPerPixel <= 8)
            {
                return base.GetStatusBarPaneTextColor(vd);
            }

            if (vd.PaneData.Disabled)
            {
                return ColorTextDisabled;
            }

            if (vd.PaneData.ClrText != Color.Empty)
            {
                return vd.PaneData.ClrText;
            }

            if (ColorAccent.R > 128 && ColorAccent.G > 128 && ColorAccent.B > 128)
            {
                return Color.FromArgb(0, 0, 0);
            }

            return Color.FromArgb(255, 255, 255);
        }

        #endregion

        #region Edit

        /// <summary>
        /// A hovered disabled edit box draws its border two pixels shorter at top and bottom; the
        /// colour depends only on the disabled flag.
        /// </summary>
        public override void OnDrawEditBorder(DrawEditDef vd)
        {
            Rectangle rectBorder = vd.RectArea;

            if (vd.Highlighted && vd.Disabled)
            {
                rectBorder.Inflate(0, -2);
            }

            Color clrBorder = vd.Disabled ? ColorEditBoxBorderDisabled : ColorEditBoxBorder;

            using (Pen pen = new Pen(clrBorder))
            {
                vd.Graphics.DrawRectangle(pen, rectBorder);
            }
        }

        /// <summary>
        /// The border rectangle is one pixel narrower in both paths. A hovered enabled combo stores
        /// that rectangle back into the descriptor and lets the base draw; any other combo gets a
        /// one-pixel outline in the edit border colour here.
        /// </summary>
        public override void OnDrawComboBorder(DrawButtonDef vd)
        {
            Rectangle rectBorder = vd.RectArea;

            bool bDisabled = vd.IsDisabled;

            Color clrBorder = bDisabled ? ColorEditBoxBorderDisabled : ColorEditBoxBorder;

            if (vd.Highlighted && !bDisabled)
            {
                rectBorder.Width = rectBorder.Width - 1;

                vd.ModifyRectArea(rectBorder);

                base.OnDrawComboBorder(vd);
            }
            else
            {
                rectBorder.Width = rectBorder.Width - 1;

                using (DrawManager dm = new DrawManager(vd.Graphics))
                {
                    dm.Draw3dRect(rectBorder, clrBorder, clrBorder);
                }
            }
        }

        #endregion

        /// <summary>
        /// On Windows 11 with rounded or small rounded window corners, popup menus are not
        /// connected to their parent button; every other case connects them.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsConnectPopupMenuBarToParentButton([MarshalAs(UnmanagedType.U1)]bool horz, [MarshalAs(UnmanagedType.U1)]bool smartMode)
        {
            if (GlobalSettings.IsWindows11)
            {
                if (GlobalSettings.WindowCornersType == CornersType.Rounded || GlobalSettings.WindowCornersType == CornersType.RoundedSmall)
                {
                    return false;
                }
            }

            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsTopLevelMenuItemUpperCase()
        {
            return true;
        }

        #region Border and caption

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsOwnerDrawNcArea()
        {
            return true;
        }

        /// <summary>
        /// Paints the whole non-client area of a form and returns true; in design mode, or for
        /// anything that is not a Form, it returns false without painting. Coordinates are made
        /// window-relative. The top band (border plus caption, or the ribbon's caption height) is
        /// filled with the bar face and gets icon, caption buttons and text. A clip then limits the
        /// next fill and outline to the side and bottom borders, and accent strips mark status bars
        /// last.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool OnNcPaint(NcPaintDef vd)
        {
            if (GlobalSettings.DesignMode)
            {
                return false;
            }

            Form pFrame = vd.UIObject as Form;

            if (pFrame == null)
            {
                return false;
            }

            Rectangle rcBounds, rWindow = vd.RectArea;

            // Window-relative and one pixel smaller, because DrawRectangle strokes the right and
            // bottom edges at x + width and y + height: (300, 200, 800, 600) becomes (0, 0, 799,
            // 599).
            rWindow.Offset(-rWindow.Left, -rWindow.Top);

            rWindow.Width = rWindow.Width - 1;
            rWindow.Height = rWindow.Height - 1;

            rcBounds = rWindow;

            Size borders = vd.Borders;

            IsSmallSystemBorders();

            rcBounds.Height = borders.Height;

            bool bIsActive = vd.Active;
            Rectangle rectCaption = Rectangle.Empty;

            Color clrBorderActive;

            // Active frames get a border in the darker accent. Inactive ones use the frame colour
            // set by SetFrameColor, or the look's ColorNcBorder while none is set.
            if (bIsActive)
            {
                clrBorderActive = ColorAccentText;
            }
            else
            {
                clrBorderActive = (ColorFrame != Color.Empty) ? ColorFrame : ColorNcBorder;
            }

            using (Pen pen = new Pen(clrBorderActive))
            {
                // Without a ribbon, this method draws the caption itself. With one, it paints only
                // the band and leaves the caption content to the ribbon hooks.
                if (!vd.RibbonPresent)
                {
                    rcBounds.Height = rcBounds.Height + vd.CaptionHeight;
                    rectCaption = rcBounds;

                    vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rcBounds);
                    vd.Graphics.DrawRectangle(pen, rcBounds);
                    Rectangle rectIcon = rcBounds;

                    // The icon area is inset by the border width at the sides and starts below the
                    // top border.
                    rectIcon.Inflate(-borders.Width, 0);

                    rectIcon.Y = rectIcon.Y + borders.Height;
                    rectIcon.Height = rectIcon.Height - borders.Height;

                    if (vd.HasSysMenu)
                    {
                        Icon icon = pFrame.Icon;

                        if (icon != null && pFrame.ShowIcon)
                        {
                            rectIcon.Size = vd.IconSize;

                            using (Icon iconShow = new Icon(icon, vd.IconSize))
                            {
                                // Centres the icon vertically: a 30-pixel band and a 16-pixel icon
                                // give an offset of 7.
                                int t2 = (rcBounds.Height - rectIcon.Height) / 2;
                                rectIcon.Y = rcBounds.Top + t2;

                                vd.Graphics.DrawIcon(iconShow, rectIcon);
                                // The caption text starts at the icon's right edge.
                                rectCaption.X = rectIcon.Right;
                                rectCaption.Width = rectCaption.Width - rectIcon.Right;
                            }
                        }
                    }

                    FrameCaptionButtonDef[] buttons = vd.SysButtons;

                    if (buttons != null)
                    {
                        for (int i = 0; i < vd.SysButtons.Length; i++)
                        {
                            FrameCaptionButtonDef currSysButtonap = vd.SysButtons[i];

                            OnDrawFrameCaptionButton(currSysButtonap);

                            Rectangle rectButton = currSysButtonap.RectArea;
                            // Each caption button's width is taken off the text area, so the
                            // ellipsis stops before the buttons.
                            rectCaption.Width = rectCaption.Width - rectButton.Width;
                        }
                    }

                    // No text is drawn for a null or empty caption, or when the icon and buttons
                    // leave an empty text area.
                    if (!rectCaption.IsEmpty && vd.CaptionText != null && vd.CaptionText.Length > 0)
                    {
                        Font fontCaption;

                        if (vd.IsSmallCaption)
                        {
                            fontCaption = SystemFonts.SmallCaptionFont; // system dependent
                        }
                        else
                        {
                            fontCaption = SystemFonts.CaptionFont; // system dependent
                        }

                        // Dark, tested against the global style, draws white text for an active
                        // caption and LightGray for an inactive one; other looks use the frame
                        // text colours.
                        if (VisualManager.CurrentVisualStyle == VisualStyle.VisualStudio2013_Dark)
                        {
                            Color colorTextWindowCaption = (bIsActive) ? Color.White : Color.LightGray;

                            TextRenderer.DrawText(vd.Graphics, vd.CaptionText, fontCaption, 
                                rectCaption, 
                                colorTextWindowCaption, 
                                TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping);
                        }
                        else
                        {
                            Color colorActiveText = bIsActive ? ColorFrameTextActive : ColorFrameTextInactive;
                            TextRenderer.DrawText(vd.Graphics, vd.CaptionText, fontCaption, rectCaption, colorActiveText, TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping);
                        }
                    }
                }
                else
                {
                    // With a ribbon, the top band spans the border plus the form's caption height
                    // adjusted by CaptionHeightDelta, and rWindow moves below it for the border
                    // painting.
                    int captionHeight = GlobalUtils.GetCaptionHeight(pFrame) + vd.CaptionHeightDelta;
                    rcBounds.Height = rcBounds.Height + captionHeight;
                    vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rcBounds);

                    rWindow.Y = rWindow.Y + captionHeight;
                    rWindow.Height = rWindow.Height - captionHeight;

                    vd.Graphics.DrawRectangle(pen, rcBounds);
                }

                // The clip region is changed and then assigned back through the Clip setter.
                // Excluding the top band and the client interior (inset by the borders) leaves
                // mainly the side and bottom borders for the fill and outline that follow.
                Region rgnClip = vd.Graphics.Clip;

                Rectangle rectNonClient = rWindow;

                rectNonClient.Height = borders.Height + vd.CaptionHeight;

                rgnClip.Exclude(rectNonClient);

                rectNonClient = rWindow;

                rectNonClient.Y = rectNonClient.Y + vd.CaptionHeight;
                rectNonClient.Height = rectNonClient.Height - vd.CaptionHeight;

                rectNonClient.Inflate(-borders.Width, -borders.Height);
                rgnClip.Exclude(rectNonClient);

                vd.Graphics.Clip = rgnClip;

                vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rWindow);
                vd.Graphics.DrawRectangle(pen, rWindow);

                if (vd.StatusBarPresent)
                {
                    // The status strip ends at the window bottom. With a bottom of 599, a scaled
                    // offset of 4 and a 22-pixel status bar, it starts at 573 and is 26 pixels
                    // tall.
                    int offset = GlobalVisualSettings.ScaleY(4);

                    int t3 = rWindow.Bottom - offset;
                    rWindow.Y = t3 - vd.StatusBarHeight;

                    rWindow.Height = vd.StatusBarHeight + offset;

                    vd.Graphics.FillRectangle(BrushAccent, rWindow);
                }

                // The ribbon status strip is skipped in backstage mode.
                if (vd.RibbonStatusBarPresent && !GlobalSettings.IsBackStageMode)
                {
                    int offset = GlobalVisualSettings.ScaleY(4);

                    int t4 = rWindow.Bottom - offset;
                    rWindow.Y = t4 - vd.RibbonStatusBarHeight;

                    rWindow.Height = vd.RibbonStatusBarHeight + offset;

                    vd.Graphics.FillRectangle(BrushAccent, rWindow);
                }

                // ResetClip removes every clip on the Graphics, including any the caller had set
                // before this call.
                vd.Graphics.ResetClip();
            }

            return true;
        }

        /// <summary>
        /// Gives a restored form a region. A null form returns false, and a maximized form has its
        /// region removed and returns false. The region is a rectangle one pixel larger than
        /// regionSize each way; MDI children combine it with a rectangle from y = 9 down, using
        /// CombineRgn mode 2. The managed Region is made from the handle and the handle is released
        /// afterwards; the temporary handle is deleted right after combining.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool OnSetWindowRegion(Form form, Size regionSize)
        {
            if (form == null)
            {
                return false;
            }

            if (form.WindowState == FormWindowState.Maximized)
            {
                form.Region = null;
                return false;
            }

            // Only round.Height is read, as the top of the MDI child rectangle.
            Size round = new Size(9, 9);

            IntPtr regionTmp;
            IntPtr region = Win32API.CreateRectRgn(0, 0, regionSize.Width + 1, regionSize.Height + 1);

            if (form.IsMdiChild)
            {
                regionTmp = Win32API.CreateRectRgn(0, round.Height, regionSize.Width, regionSize.Height);
                Win32API.CombineRgn(region, regionTmp, region, 2);
                Win32API.DeleteObject(regionTmp);
            }

            Region region2 = Region.FromHrgn(region);
            form.Region = region2;

            region2.ReleaseHrgn(region);

            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsDWMCaptionSupported()
        {
            return false;
        }

        /// <summary>
        /// Returning true makes OnFillStatusBarBackground and OnFillRibbonStatusBarBackground use a
        /// fixed 3 by 3 border instead of the form's measured one.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsSmallSystemBorders()
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsStatusBarCoversFrame()
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsAutoHideBarExtraSpace()
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsDockingPaneCaptionExtraSpace()
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsRibbonStatusBarDark()
        {
            return true;
        }

        #endregion

        public override int GetDockingBarCaptionExtraHeight()
        {
            return 22;
        }

        public override int GetToolBarCustomizeButtonMargin()
        {
            return 1;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsDisabledMenuItemEbmoss()
        {
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsToolStripMenuCheckPainting()
        {
            return false;
        }

        /// <summary>
        /// Fills a commands list row and returns its text colour. A selected row gets the highlight
        /// and a one-pixel ColorMenuItemBorder outline, with black text when every highlight
        /// channel exceeds 128 and white otherwise. Unselected rows fill with BrushBarBkgnd; their
        /// text is ClrBarText, black in Dark, and Yellow under Windows high contrast, which
        /// overrides both.
        /// </summary>
        public override Color OnFillCommandsListBackground(VisualizationDefBase vd, [MarshalAs(UnmanagedType.U1)] bool selected, int imageWidth, [MarshalAs(UnmanagedType.U1)] bool ribbonApplication)
        {
            Rectangle rect = vd.RectArea;

            GetMenuImageMargin();

            if (selected)
            {
                // The selected rectangle starts at x = 1 and is Left + Width - 2 wide: (5, 0, 100,
                // 20) becomes (1, 0, 103, 20), ending one pixel before the row's right edge.
                int t = rect.Width - 2;

                rect.Width = rect.Left + t;
                rect.X = 1;

                OnFillHighlightedArea(vd.Graphics, rect, BrushHighlight, vd);

                using (DrawManager dm = new DrawManager(vd.Graphics))
                {
                    dm.Draw3dRect(rect, ColorMenuItemBorder, ColorMenuItemBorder);
                }

                if (ColorHighlight.R > 128 && ColorHighlight.G > 128 && ColorHighlight.B > 128)
                {
                    return Color.FromArgb(0, 0, 0);
                }

                return Color.FromArgb(255, 255, 255);
            }

            vd.Graphics.FillRectangle(BrushBarBkgnd, rect);

            Color clrText = m_visualData.ClrBarText;

            if (m_VS2013Style == VisualStudio2013Style.Dark)
            {
                clrText = Color.FromArgb(0, 0, 0);
            }

            if (SystemInformation.HighContrast)
            {
                clrText = Color.Yellow;
            }

            return clrText;
        }

        /// <summary>
        /// The width is system metric 54 plus 8 pixels and the height is system metric 55; the same
        /// size comes back whether bSmall is true or false.
        /// </summary>
        public override Size GetFrameCaptionButtonSize([MarshalAs(UnmanagedType.U1)] bool bSmall)
        {
            Size dimmensions = new Size(Win32API.GetSystemMetrics(54) + 8, Win32API.GetSystemMetrics(55));
            return dimmensions;
        }

        /// <summary>
        /// Paints a frame caption button with BrushHighlightDn when pressed and BrushHighlightNC
        /// when hovered. ID 8 takes the close glyph, 9 maximize or restore depending on whether the
        /// parent form is maximized, and 20 minimize; any other ID returns after the background,
        /// with no glyph. In Blue with no frame colour set, pressed or hovered buttons also get a
        /// ColorMenuItemBorder outline.
        /// </summary>
        public override void OnDrawFrameCaptionButton(FrameCaptionButtonDef vd)
        {
            if (vd.Pressed)
            {
                Rectangle rc = vd.RectArea;

                vd.Graphics.FillRectangle(BrushHighlightDn, rc);
            }
            else if (vd.Highlighted)
            {
                Rectangle rc = vd.RectArea;

                vd.Graphics.FillRectangle(BrushHighlightNC, rc);
            }

            Form pFrame = vd.ParentForm;
            // A null parent form counts as not maximized, so ID 9 then draws the maximize glyph.
            bool bZoomed = (pFrame != null && pFrame.WindowState == FormWindowState.Maximized);

            IMAGES_IDS imageID;

            switch (vd.ID)
            {
                default:
                    return;

                case 8:
                    imageID = IMAGES_IDS.ImageMdiClose;
                    break;

                case 9:
                    if (bZoomed)
                    {
                        imageID = IMAGES_IDS.ImageMdiRestore;
                    }
                    else
                    {
                        imageID = IMAGES_IDS.ImageMdiMaximize;
                    }
                    break;

                case 20:
                    imageID = IMAGES_IDS.ImageMdiMinimize;
                    break;
            }

            Rectangle rectGlyph = vd.RectArea;

            if (ColorFrame == Color.Empty && m_VS2013Style == VisualStudio2013Style.Blue)
            {
                if (vd.Pressed || vd.Highlighted)
                {
                    using (DrawManager dm = new DrawManager(vd.Graphics))
                    {
                        dm.Draw3dRect(rectGlyph, ColorMenuItemBorder, ColorMenuItemBorder);
                    }
                }
            }

            Size sizeImageNC = InternalImages.GetSize(true);

            // Centres the glyph: a 34 by 22 button with a 10 by 10 glyph gives dx 12 and dy 6.
            // Integer division puts an odd leftover pixel on the right or at the bottom.
            int dy = (rectGlyph.Height - sizeImageNC.Height) / 2;
            int dx = (rectGlyph.Width - sizeImageNC.Width) / 2;
            Point point = new Point((rectGlyph.Left + dx), rectGlyph.Top + dy);

            if (vd.Pressed)
            {
                InternalImages.Draw(vd.Graphics, imageID, point, ImageStatePressedButton, true);
            }
            else if (vd.Highlighted)
            {
                InternalImages.Draw(vd.Graphics, imageID, point, ImageStateHighlgihtedButton, true);
            }
            else
            {
                InternalImages.Draw(vd.Graphics, imageID, point, ImageStateFrameCaptionButton, true);
            }
        }

        /// <summary>
        /// Caption buttons sit 3 pixels from the top, whatever the form and border size.
        /// </summary>
        public override int GetCaptionButtonTopOffset(Form form, Size borderSize)
        {
            return 3;
        }

        public override void OnDrawStatusBarPaneBorder(DrawStatusBarPaneDef vd)
        {
        }

        /// <summary>
        /// The toolbox background is ClrBarHilite in every look, painted through a temporary brush.
        /// </summary>
        public override void OnFillToolboxBackground(ControlVisualDef vd)
        {
            using (SolidBrush brush = new SolidBrush(m_visualData.ClrBarHilite))
            {
                Rectangle rect = vd.RectArea;

                vd.Graphics.FillRectangle(brush, rect);
            }
        }

        public override void OnDrawToolboxItemBorder(DrawButtonDef vd)
        {
        }

        /// <summary>
        /// Blue fills group captions with BrushDlgBackground, other looks with BrushControl.
        /// Inactive groups in the .NET 2003 look fill the full rectangle and get a ClrBarHilite
        /// outline; every other case fills the rectangle inset one pixel, with no outline.
        /// </summary>
        public override void OnDrawToolboxGroupCaption(DrawToolboxGroupDef vd)
        {
            if (vd.IsDotNet2003Look && !vd.IsActive)
            {
                Rectangle r = vd.RectArea;

                Brush brush = (m_VS2013Style == VisualStudio2013Style.Blue) ? BrushDlgBackground : BrushControl;

                vd.Graphics.FillRectangle(brush, r);

                using (Pen pen = new Pen(m_visualData.ClrBarHilite))
                {
                    vd.Graphics.DrawRectangle(pen, r);
                }
            }
            else
            {
                Rectangle r = vd.RectArea;
                r.Inflate(-1, -1);

                Brush brush = (m_VS2013Style == VisualStudio2013Style.Blue) ? BrushDlgBackground : BrushControl;
                vd.Graphics.FillRectangle(brush, r);
            }
        }

        /// <summary>
        /// For collapsible groups only, draws a 9 by 9 expand box 6 pixels from the left of the
        /// inset rectangle. Its top sits at half the height minus 5, so a 24-pixel row puts it at 7
        /// and centres it; the box shows minus while the group is expanded.
        /// </summary>
        public override void OnDrawToolboxGroupCaptionButton(DrawToolboxGroupDef vd)
        {
            Graphics graphics = vd.Graphics;

            Rectangle rc = vd.RectArea;
            rc.Inflate(-1, -1);

            using (SolidBrush brush = new SolidBrush(m_visualData.ClrBarShadow))
            {
                if (vd.bCanCollapse)
                {
                    Rectangle rExp = rc;

                    rExp.X = rExp.X + 6;
                    rExp.Width = 9;

                    int offset = rExp.Height / 2 - 5;
                    rExp.Y = rExp.Y + offset;
                    rExp.Height = 9;

                    DrawExpandingBoxDef dt = new DrawExpandingBoxDef(graphics, rExp, vd.UIObject);

                    dt.IsOpened = vd.IsCollapsed ? false : true;

                    dt.BoxColor = m_visualData.ClrBarText;

                    OnDrawExpandingBox(dt);
                }
            }
        }

        /// <summary>
        /// Checked items fill with the accent, and checked wins over hover. Unchecked hovered items
        /// take BrushHighlight; others stay unfilled.
        /// </summary>
        public override void OnFillToolboxItemInterior(DrawButtonDef vd)
        {
            using (DrawManager dm = new DrawManager(vd.Graphics))
            {
                if (vd.Checked)
                {
                    Rectangle rect = vd.RectArea;

                    vd.Graphics.FillRectangle(BrushAccent, rect);
                }
                else if (vd.Highlighted)
                {
                    Rectangle rect = vd.RectArea;

                    vd.Graphics.FillRectangle(BrushHighlight, rect);
                }
            }
        }

        /// <summary>
        /// Minus when opened and plus otherwise, both grey and drawn at the rectangle's top-left
        /// corner.
        /// </summary>
        public override void OnDrawExpandingBox(DrawExpandingBoxDef vd)
        {
            Rectangle rBounds = vd.RectArea;

            if (vd.IsOpened)
            {
                Point ptImage = new Point(rBounds.Left, rBounds.Top);

                InternalImages.Draw(vd.Graphics, IMAGES_IDS.IDI_EXPANDING_BOX_MINUS, ptImage, IMAGE_STATE.ImageGray, true);
            }
            else
            {
                Point ptImage = new Point(rBounds.Left, rBounds.Top);

                InternalImages.Draw(vd.Graphics, IMAGES_IDS.IDI_EXPANDING_BOX_PLUS, ptImage, IMAGE_STATE.ImageGray, true);
            }
        }

        #region Ribbon

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsMainRibbonButtonColored()
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsRibbonBackstageSupport()
        {
            return true;
        }

        /// <summary>
        /// Widens the caption rectangle by the border width on each side and extends it up by the
        /// border height, so the fill covers the top frame. Dark in backstage mode fills white;
        /// every other case fills the bar face.
        /// </summary>
        public override void OnDrawRibbonCaption(NcPaintDef vd)
        {
            Rectangle r = vd.RectArea;

            r.Inflate(vd.Borders.Width, 0);

            r.Y = r.Y - vd.Borders.Height;
            r.Height = vd.Borders.Height + r.Height;

            if (m_VS2013Style == VisualStudio2013Style.Dark && GlobalSettings.IsBackStageMode)
            {
                vd.Graphics.FillRectangle(Brushes.White, r);
            }
            else
            {
                vd.Graphics.FillRectangle(m_visualData.BrushBarFace, r);
            }
        }

        /// <summary>
        /// Caption text is centred outside backstage mode. In backstage mode it is left-aligned and
        /// starts no further left than x = 176. The colour is the active or inactive frame text
        /// colour.
        /// </summary>
        public override void OnDrawRibbonCaptionText(NcPaintDef vd)
        {
            Rectangle r = vd.RectArea;

            TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping;

            if (!GlobalSettings.IsBackStageMode)
            {
                flags = TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping;
            }
            else if(r.X < 176)
            {
                r.X = 176;
            }

            Font font = SystemFonts.CaptionFont;

            Color clrText;

            if (vd.Active)
            {
                clrText = ColorFrameTextActive;
            }
            else
            {
                clrText = ColorFrameTextInactive;
            }

            TextRenderer.DrawText(vd.Graphics, vd.CaptionText, font, r, clrText, flags);
        }

        public override void OnDrawRibbonQATBackground(DrawRibbonQATBackDef vd)
        {
            Rectangle r = vd.RectArea;

            vd.Graphics.FillRectangle(m_visualData.BrushBarFace, r);
        }

        /// <summary>
        /// Fills the category panel, then outlines it with PenSeparator, leaving the top edge open
        /// over the selected tab so tab and panel join. Example: a panel at (0, 30, 500, 90) and a
        /// tab at (60, 8, 70, 22) give top lines from (0, 30) to (61, 30) and from (128, 30) to
        /// (499, 30).
        /// </summary>
        public override void OnDrawRibbonCategory(DrawRibbonCategoryDef vd)
        {
            Rectangle r = vd.RectArea;

            vd.Graphics.FillRectangle(BrushRibbonCategoryFill, r);

            r = vd.RectCategoryTab;
            Rectangle rCategory = vd.RectArea;

            Point p1 = new Point(r.Left + 1, rCategory.Top);
            Point p2 = rCategory.Location;
            vd.Graphics.DrawLine(PenSeparator, p2, p1);

            Point p3 = new Point(rCategory.Right - 1, rCategory.Top);
            Point p4 = new Point(r.Right - 2, rCategory.Top);
            vd.Graphics.DrawLine(PenSeparator, p4, p3);

            Point p5 = new Point(rCategory.Right - 1, rCategory.Bottom - 1);
            Point p6 = new Point(rCategory.Right - 1, rCategory.Top);
            vd.Graphics.DrawLine(PenSeparator, p6, p5);

            Point p7 = new Point(rCategory.Left, rCategory.Bottom - 1);
            Point p8 = new Point(rCategory.Right - 1, rCategory.Bottom - 1);

            vd.Graphics.DrawLine(PenSeparator, p8, p7);

            Point p9 = new Point(rCategory.Left, rCategory.Top);
            Point p10 = new Point(rCategory.Left, rCategory.Bottom - 1);
            vd.Graphics.DrawLine(PenSeparator, p10, p9);
        }

        /// <summary>
        /// Draws a ribbon tab and returns its text colour. A tab counts as active when it is active
        /// and the ribbon shows its elements, or when it is dropped down; hover is ignored while
        /// dropped down. Inactive tabs draw no frame and return accent text when hovered,
        /// ClrBarText otherwise. Active tabs fill with the panel brush unless pressed, get left,
        /// top and right separator lines, and return the category colour darkened by 0.4, or the
        /// accent text colour.
        /// </summary>
        public override Color OnDrawRibbonCategoryTab(DrawRibbonCategoryTabDef vd)
        {
            bool bActive = vd.Active && (vd.RibbonHideElements == false || vd.IsDroppedDown);

            bool bPressed = vd.Pressed;
            bool bHighlighted = vd.Highlighted && !vd.IsDroppedDown;

            using (DrawManager dm = new DrawManager(vd.Graphics))
            {
                Rectangle rectTab = vd.RectArea;
                DrawRibbonCategoryTabDef visDef = vd;
                Pen penBorder = PenSeparator;

                // A truncated tab gets a one-pixel line at its right edge. The value passed to
                // DrawManager.PixelAlpha is min(150, ratio/2 + 50) over ClrBarText in Dark, and
                // max(10, 100 - ratio/2) over ClrBarFace otherwise. A ratio of 60 gives 80 in Dark
                // and 70 elsewhere; a ratio of 200 gives 150 and 10.
                int bright = visDef.TruncateRatio;

                if (bright > 0)
                {
                    if (m_VS2013Style == VisualStudio2013Style.Dark)
                    {
                        bright = Math.Min(150, (bright / 2) + 50);
                    }
                    else
                    {
                        bright = Math.Max(10, 100 - (bright / 2));
                    }

                    using (Pen pen = new Pen(DrawManager.PixelAlpha((m_VS2013Style == VisualStudio2013Style.Dark) ? m_visualData.ClrBarText : m_visualData.ClrBarFace, bright)))
                    {
                        vd.Graphics.DrawLine(pen,
                            new Point(rectTab.Right - 1, rectTab.Top),
                            new Point(rectTab.Right - 1, rectTab.Bottom));
                    }
                }

                // The dark look's tab texts take the pale accent, which reads on its dark tabs.
                Color clrAccentText = (m_VS2013Style == VisualStudio2013Style.Dark) ? ColorAccentLight : ColorAccentText;

                if (!bActive)
                {
                    // No-frame, text only
                    GC.KeepAlive(this);

                    if (bHighlighted)
                    {
                        return clrAccentText;
                    }

                    return m_visualData.ClrBarText;
                }

                // Two pixels narrower, so the right line drawn at rectTab.Right falls inside the
                // tab's original area.
                rectTab.Width = rectTab.Width - 2;

                Color clrColoredText = clrAccentText;

                // Contextual categories return their own colour darkened by 0.4; Color.Empty means
                // the tab has none and keeps the accent text.
                Color color = RibbonCategoryColorToStandardColor(vd.CategoryColor);

                if (color != Color.Empty)
                {
                    clrColoredText = DrawManager.ColorMakeDarker(color, 0.4);
                }

                if (!bPressed)
                {
                    vd.Graphics.FillRectangle(BrushRibbonCategoryFill, rectTab);
                }

                // No bottom line is drawn, so an active tab opens into the panel below it.
                Point ptBottom = new Point(rectTab.Left, rectTab.Top);
                Point ptTop = new Point(rectTab.Left, rectTab.Bottom);
                vd.Graphics.DrawLine(penBorder, ptTop, ptBottom);

                Point ptBottomRight = new Point(rectTab.Right, rectTab.Top);
                Point ptTopRight = new Point(rectTab.Left, rectTab.Top);

                vd.Graphics.DrawLine(penBorder, ptTopRight, ptBottomRight);

                Point ptBottomRightCorner = new Point(rectTab.Right, rectTab.Bottom);
                Point ptTopRightCorner = new Point(rectTab.Right, rectTab.Top);
                vd.Graphics.DrawLine(penBorder, ptTopRightCorner, ptBottomRightCorner);
                GC.KeepAlive(this);

                return clrColoredText;
            }
        }

        /// <summary>
        /// Popup groups: Dark fills the bar face first, then every look outlines the rectangle
        /// inset one pixel. Groups in the ribbon get only a separator at their right edge.
        /// ClrBarText is returned in both cases.
        /// </summary>
        public override Color OnDrawRibbonCategoryItem(DrawRibbonCategoryItemDef vd)
        {
            if (vd.IsPopup)
            {
                if (IsDarkTheme())
                {
                    Rectangle rFillPopup = vd.RectArea;
                    vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rFillPopup);
                }

                Rectangle r = vd.RectArea;

                r.Inflate(-1, -1);

                vd.Graphics.DrawRectangle(PenSeparator, r);

                return m_visualData.ClrBarText;
            }

            Rectangle r2 = vd.RectArea;

            Point ptBottom = new Point(r2.Right - 1, r2.Bottom);
            Point ptTop = new Point(r2.Right - 1, r2.Top);

            vd.Graphics.DrawLine(PenSeparator, ptTop, ptBottom);

            return m_visualData.ClrBarText;
        }

        /// <summary>
        /// A collapsed group button gets a separator on its right edge. Then, inset 3 by 2, it is
        /// filled with (230, 230, 230) when hovered and not dropped down, or (224, 224, 224) when
        /// dropped down; Dark uses (120, 120, 120) for both. Idle buttons get no fill.
        /// </summary>
        public override void OnDrawDefaultCategoryButton(DrawButtonDef vd)
        {
            Rectangle r = vd.RectArea;

            Point pt1 = new Point(r.Right, r.Bottom);
            Point pt2 = new Point(r.Right, r.Top);
            vd.Graphics.DrawLine(PenSeparator, pt2, pt1);

            r.Inflate(-3, -2);

            Color color = Color.FromArgb(224, 224, 224);
            Color color2 = Color.FromArgb(230, 230, 230);

            if (IsDarkTheme())
            {
                color  = Color.FromArgb(120, 120, 120);
                color2 = Color.FromArgb(120, 120, 120);
            }

            if (vd.Highlighted && !vd.IsDroppedDown)
            {
                using (SolidBrush brush = new SolidBrush(color2))
                {
                    vd.Graphics.FillRectangle(brush, r);
                    return;
                }
            }

            if (vd.IsDroppedDown)
            {
                using (SolidBrush brush2 = new SolidBrush(color))
                {
                    vd.Graphics.FillRectangle(brush2, r);
                }
            }
        }

        public override void OnFillPopupBarBkInRibbonMinimizeMode(VisualizationDefBase vd)
        {
            base.OnFillPopupBarBkInRibbonMinimizeMode(vd);
        }

        /// <summary>
        /// Fills like a toolbar button, then adds a one-pixel accent outline to enabled buttons
        /// that are hovered or pressed. Returns Color.Empty rather than a text colour.
        /// </summary>
        public override Color OnFillRibbonButton(DrawButtonDef vd)
        {
            OnFillButtonInterior(vd);

            if(vd.Highlighted || vd.Pressed)
            {
                if (!vd.IsDisabled)
                {
                    Rectangle rect = vd.RectArea;

                    using (DrawManager dm = new DrawManager(vd.Graphics))
                    {
                        dm.Draw3dRect(rect, ColorAccent, ColorAccent);
                    }
                }
            }

            GC.KeepAlive(this);

            return Color.Empty;
        }

        public override void OnDrawRibbonSeparator(VisualizationDefBase vd)
        {
            Rectangle rect = vd.RectArea;

            using (Pen pen = new Pen(ColorMenuSeparator))
            {
                Point p1 = new Point(rect.Left, rect.Bottom);
                Point p2 = rect.Location;
                vd.Graphics.DrawLine(pen, p2, p1);
            }
        }

        /// <summary>
        /// Fills the application button and always returns ColorAccentLight for its text. Hovered
        /// or dropped down, it uses the lighter accent; idle, the accent. An idle button is left
        /// unfilled only when IsMainRibbonButtonColored returns false, which in this class it does
        /// not.
        /// </summary>
        public override Color OnFillRibbonMainButton(DrawButtonDef vd)
        {
            bool bChecked = vd.Highlighted;

            if (vd.IsDroppedDown)
            {
                bChecked = true;
            }
            else if (!bChecked && !IsMainRibbonButtonColored())
            {
                return ColorAccentLight;
            }

            Rectangle rect = vd.RectArea;

            Brush brush = bChecked ? BrushAccentHighlight : BrushAccent;

            vd.Graphics.FillRectangle(brush, rect);

            return ColorAccentLight;
        }

        public override void OnDrawRibbonMainButtonBorder(DrawButtonDef vd)
        {
        }

        public override Color OnFillKeyTip(KeyTipDrawDef vd)
        {
            Color color;

            using (SolidBrush brush = new SolidBrush(Color.FromArgb(82, 82, 82)))
            {
                Rectangle rect = vd.RectArea;
                vd.Graphics.FillRectangle(brush, rect);

                color = Color.FromArgb(255, 255, 255);
            }

            return color;
        }

        /// <summary>
        /// Fills the bar face and draws two ColorMenuBorder outlines, the second one pixel narrower
        /// and shorter. They share the left and top lines, so the right and bottom edges come out
        /// two pixels thick.
        /// </summary>
        public override void OnDrawRibbonMainPanelFrame(VisualizationDefBase vd)
        {
            Rectangle rectMenu = vd.RectArea;
            vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rectMenu);

            using (Pen pen = new Pen(ColorMenuBorder))
            {
                Rectangle rect = vd.RectArea;

                vd.Graphics.DrawRectangle(pen, rect);

                rect = vd.RectArea;
                rect.Width = rect.Width - 1;
                rect.Height = rect.Height - 1;

                vd.Graphics.DrawRectangle(pen, rect);
            }
        }

        public override void OnDrawRibbonMainPanelBorder(VisualizationDefBase vd)
        {
        }

        public override void OnDrawRibbonRecentFilesFrame(VisualizationDefBase vd)
        {
            Rectangle rectMenu = vd.RectArea;
            vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rectMenu);
        }

        /// <summary>
        /// Pressed and hovered together take the pressed brush; either one alone takes the hover
        /// brush, and Dark swaps in the NC brushes. Pressed counts even when disabled, but hover
        /// does not. The glyph is centred as for frame caption buttons, grey when idle and dark
        /// grey otherwise.
        /// </summary>
        public override void OnDrawRibbonLaunchButton(DrawButtonDef vd)
        {
            bool bHighlighted = (vd.Highlighted && !vd.IsDisabled);

            bool pressed = vd.Pressed;

            Rectangle rBounds = vd.RectArea;

            if (pressed && bHighlighted)
            {
                Brush brush = IsDarkTheme() ? BrushHighlightDnNC : BrushHighlightDn;

                vd.Graphics.FillRectangle(brush, rBounds);
            }
            else if (pressed || bHighlighted)
            {
                Brush brush = IsDarkTheme() ? BrushHighlightNC : BrushHighlight;

                vd.Graphics.FillRectangle(brush, rBounds);
            }

            Size sizeImageNC = InternalImages.GetSize(true);

            int dy = (rBounds.Height - sizeImageNC.Height) / 2;
            int dx = (rBounds.Width - sizeImageNC.Width) / 2;
            Point point = new Point(rBounds.Left + dx, rBounds.Top + dy);

            if (!bHighlighted && !vd.Pressed)
            {
                InternalImages.Draw(vd.Graphics, IMAGES_IDS.IDI_RIBBON_LAUNCH_BUTTON, point, IMAGE_STATE.ImageGray, true);
            }
            else
            {
                InternalImages.Draw(vd.Graphics, IMAGES_IDS.IDI_RIBBON_LAUNCH_BUTTON, point, IMAGE_STATE.ImageDkGray, true);
            }
        }

        public override void OnDrawButtonGroupBorder(VisualizationDefBase vd)
        {
        }

        /// <summary>
        /// Widens the fill by the border width on each side and extends it down by the border
        /// height, so the accent covers the frame: with the fixed 3 by 3 border, (0, 0, 800, 24)
        /// becomes (-3, 0, 806, 27).
        /// </summary>
        public override void OnFillRibbonStatusBarBackground(DrawRibbonStatusBarDef vd)
        {
            Size size = GlobalUtils.GetBorderSize((vd.UIObject as Control).Parent as Form, false);

            if (IsSmallSystemBorders())
            {
                size = new Size(3, 3);
            }

            Rectangle rectBkBounds = vd.RectArea;
            rectBkBounds.Inflate(size.Width, 0);
            rectBkBounds.Height = rectBkBounds.Height + size.Height;

            vd.Graphics.FillRectangle(BrushAccent, rectBkBounds);
        }

        /// <summary>
        /// Hovered and pressed takes the darker accent, hovered alone the lighter accent, and
        /// checked but not hovered the darker accent; other panes stay unfilled. The text is always
        /// white.
        /// </summary>
        public override Color OnFillRibbonStatusBarPane(DrawButtonDef vd, [MarshalAs(UnmanagedType.U1)] bool isExtended)
        {
            Rectangle rectRibbonStatusBar = vd.RectArea;

            if (vd.Highlighted)
            {
                if (vd.Pressed)
                {
                    using (SolidBrush brushSelected = new SolidBrush(ColorAccentText))
                    {
                        vd.Graphics.FillRectangle(brushSelected, rectRibbonStatusBar);
                    }
                }
                else
                {
                    vd.Graphics.FillRectangle(BrushAccentHighlight, rectRibbonStatusBar);
                }
            }
            else if (vd.Checked)
            {
                using (SolidBrush brushSelected = new SolidBrush(ColorAccentText))
                {
                    vd.Graphics.FillRectangle(brushSelected, rectRibbonStatusBar);
                }
            }

            Color colorText = Color.FromArgb(255, 255, 255);

            return colorText;
        }

        /// <summary>
        /// A single line along the top edge in the lighter accent.
        /// </summary>
        public override void OnDrawBackstageSeparator(VisualizationDefBase vd, [MarshalAs(UnmanagedType.U1)] bool horz)
        {
            using (Pen pen = new Pen(ColorAccentHilight))
            {
                Rectangle rect = vd.RectArea;

                Point p1 = new Point(rect.Right, rect.Top);
                Point p2 = rect.Location;
                vd.Graphics.DrawLine(pen, p2, p1);
            }
        }

        public override void OnFillRibbonBackstageCloseButton(DrawButtonDef vd)
        {
            Rectangle rect = vd.RectArea;

            if (vd.Highlighted)
            {
                vd.Graphics.FillRectangle(BrushAccentHighlight, rect);
            }
            else
            {
                vd.Graphics.FillRectangle(BrushAccent, rect);
            }
        }

        public override void OnFillBackstageViewCommandsArea(VisualizationDefBase vd)
        {
            Rectangle rect = vd.RectArea;

            vd.Graphics.FillRectangle(BrushAccent, rect);
        }

        /// <summary>
        /// Hovered tabs take the lighter accent and checked tabs that are not hovered take the
        /// darker accent. ForeColor is set to white in every case, idle tabs included.
        /// </summary>
        public override void OnDrawBackstageTabItem(DrawButtonDef vd, [MarshalAs(UnmanagedType.U1)] bool isCommand)
        {
            if (vd.Highlighted)
            {
                Rectangle rect = vd.RectArea;

                vd.Graphics.FillRectangle(BrushAccentHighlight, rect);
            }

            if (vd.Checked && !vd.Highlighted)
            {
                using (SolidBrush brush = new SolidBrush(ColorAccentText))
                {
                    Rectangle rect = vd.RectArea;

                    vd.Graphics.FillRectangle(brush, rect);
                }
            }

            Color clrText = Color.FromArgb(255, 255, 255);
            vd.ForeColor = clrText;
        }

        /// <summary>
        /// Three exclusive cases, each with a one-pixel ColorMenuBorder outline: hovered and not
        /// pressed fills with the hover brush, pressed with the checked highlight brush, and idle
        /// with white.
        /// </summary>
        public override void OnDrawBackstagePushButton(DrawButtonDef vd)
        {
            Rectangle rect = vd.RectArea;
            Color color = ColorMenuBorder;

            using (DrawManager dm = new DrawManager(vd.Graphics))
            {
                if (vd.Highlighted && !vd.Pressed)
                {
                    vd.Graphics.FillRectangle(BrushHighlight, rect);
                    dm.Draw3dRect(rect, color, color);

                    GC.KeepAlive(this);
                    return;
                }

                if (vd.Pressed)
                {
                    using (SolidBrush brush2 = new SolidBrush(ColorAccentText))
                    {
                        vd.Graphics.FillRectangle(BrushHighlightChecked, rect);
                        dm.Draw3dRect(rect, color, color);

                        GC.KeepAlive(this);

                        return;
                    }
                }

                using (SolidBrush brush = new SolidBrush(Color.FromArgb(255, 255, 255)))
                {
                    vd.Graphics.FillRectangle(brush, rect);
                    dm.Draw3dRect(rect, color, color);

                    GC.KeepAlive(this);

                    return;
                }
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsRibbonBackstageHideTabs()
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsRibbonBackstageHighCommands()
        {
            return true;
        }

        /// <summary>
        /// The same three cases as OnDrawBackstagePushButton, on a rectangle one pixel shorter at
        /// top and bottom.
        /// </summary>
        public override void OnFillBackstagePageButton(DrawButtonDef vd)
        {
            Rectangle rect = vd.RectArea;
            rect.Inflate(0, -1);
            Color color = ColorMenuBorder;

            using (DrawManager dm = new DrawManager(vd.Graphics))
            {
                if (vd.Highlighted && !vd.Pressed)
                {
                    vd.Graphics.FillRectangle(BrushHighlight, rect);
                    dm.Draw3dRect(rect, color, color);

                    GC.KeepAlive(this);
                    return;
                }

                if (vd.Pressed)
                {
                    using (SolidBrush brush2 = new SolidBrush(ColorAccentText))
                    {
                        vd.Graphics.FillRectangle(BrushHighlightChecked, rect);
                        dm.Draw3dRect(rect, color, color);

                        GC.KeepAlive(this);

                        return;
                    }
                }

                using (SolidBrush brush = new SolidBrush(Color.FromArgb(255, 255, 255)))
                {
                    vd.Graphics.FillRectangle(brush, rect);
                    dm.Draw3dRect(rect, color, color);

                    GC.KeepAlive(this);

                    return;
                }
            }
        }

        #endregion

        #region TitleScreen

        public override Color GetPlaceMarkerFormColor()
        {
            return Color.FromArgb(145, 177, 223);
        }

        #endregion

        #region Tooltip

        /// <summary>
        /// Fixed tooltip layout: bold label, description up to 200 pixels wide, square corners, a
        /// 90-degree gradient, no separator, image shown. Light and Blue use black text, a white
        /// back colour, the bar face as gradient colour and a (190, 195, 203) border; Dark replaces
        /// all five colours.
        /// </summary>
        public override void GetToolTipColors(ToolTipColorsDef colors)
        {
            colors.BoldLabel = true;
            colors.DrawDescription = true;
            colors.MaxDescriptionWidth = 200;
            colors.RoundedCorners = false;
            colors.GradientAngle = 90.0f;
            colors.DrawSeparator = false;
            colors.DrawImage = true;

            colors.ForeColor = Color.Black;
            colors.DescriptionForeColor = Color.Black;
            colors.BorderColor = Color.FromArgb(190, 195, 203);
            colors.BackColor = Color.White;
            colors.GradientColor = m_visualData.ClrBarFace;

            if (m_VS2013Style == VisualStudio2013Style.Dark)
            {
                colors.ForeColor = Color.White;
                colors.DescriptionForeColor = Color.White;
                colors.BorderColor = Color.Black;
                colors.BackColor = Color.FromArgb(140, 141, 144);
                colors.GradientColor = Color.FromArgb(91, 92, 96);
            }
        }

        #endregion

        #region PropList

        public override Color GetPropListDescriptionColor()
        {
            if (m_VS2013Style == VisualStudio2013Style.Dark)
            {
                return Color.White;
            }

            return base.GetPropListDescriptionColor();
        }

        public override Color GetPropListItemTextColor()
        {
            if (m_VS2013Style == VisualStudio2013Style.Dark)
            {
                return Color.White;
            }

            return base.GetPropListItemTextColor();
        }

        /// <summary>
        /// White, or (40, 40, 43) in Dark; the brush colour is changed in place before the single
        /// fill.
        /// </summary>
        public override void OnFillPropListBackground(ControlVisualDef vd)
        {
            using (SolidBrush brush = new SolidBrush(Color.White))
            {
                if (m_VS2013Style == VisualStudio2013Style.Dark)
                {
                    Color color = Color.FromArgb(40, 40, 43);
                    brush.Color = color;
                }

                Rectangle rect = vd.RectArea;

                vd.Graphics.FillRectangle(brush, rect);
            }
        }

        public override Color GetPropListGroupColor([MarshalAs(UnmanagedType.U1)] bool useControlBarColors)
        {
            if (m_VS2013Style == VisualStudio2013Style.Dark)
            {
                return m_visualData.ClrBarLight;
            }

            return base.GetPropListGroupColor(useControlBarColors);
        }

        /// <summary>
        /// Black outside Dark, whatever useControlBarColors says; the base is not consulted.
        /// </summary>
        public override Color GetPropListGroupTextColor([MarshalAs(UnmanagedType.U1)] bool useControlBarColors)
        {
            if (m_VS2013Style == VisualStudio2013Style.Dark)
            {
                return Color.White;
            }

            return Color.Black;
        }

        public override Color GetOutlookBarItemtextColor()
        {
            if (VisualManager.CurrentVisualStyle  == VisualStyle.VisualStudio2013_Dark)
            {
                return Color.White;
            }

            return base.GetOutlookBarItemtextColor();
        }

        public override void OnDrawOutlookButtonBorder(DrawObjectBorderDef vd)
        {
            using (DrawManager dm = new DrawManager(vd.Graphics))
            {
                Rectangle rect = vd.RectArea;
                Color color = ColorMenuSeparator;

                dm.Draw3dRect(rect, color, color);
            }
        }

        #endregion

        #region Calendar

        /// <summary>
        /// Dark, tested against the global style, fills with (40, 40, 43); other looks fill with
        /// the window brush.
        /// </summary>
        public override void OnFillCalendarBackground(VisualizationDefBase vd)
        {
            if (VisualManager.CurrentVisualStyle == VisualStyle.VisualStudio2013_Dark)
            {
                using (SolidBrush brushCtrlBkgnd = new SolidBrush(Color.FromArgb(40, 40, 43)))
                {
                    Rectangle rect = vd.RectArea;

                    vd.Graphics.FillRectangle(brushCtrlBkgnd, rect);
                }

                return;
            }

            Rectangle rect2 = vd.RectArea;

            vd.Graphics.FillRectangle(m_visualData.BrushWindow, rect2);
        }

        /// <summary>
        /// The base fills every colour first; only ColorText is then replaced, with white in Dark
        /// and grey otherwise.
        /// </summary>
        public override void GetCalendarColors(CalendarColorDef colors)
        {
            base.GetCalendarColors(colors);

            if (VisualManager.CurrentVisualStyle == VisualStyle.VisualStudio2013_Dark)
            {
                Color clrText = Color.White;
                colors.ColorText = clrText;
            }
            else
            {
                Color clrText = Color.Gray;
                colors.ColorText = clrText;
            }
        }

        #endregion

        #region Link

        /// <summary>
        /// Ribbon status bars get light link colours for the accent fill, unless the global style
        /// is Office2016_Colorful, and the base is not called for them. Otherwise Dark sets blue
        /// links first and the base runs after those assignments, so anything the base writes to
        /// the same members takes effect.
        /// </summary>
        public override void GetLinkColors(LinkColorDef colors, [MarshalAs(UnmanagedType.U1)]bool isRibbonStatusBar)
        {
            if (isRibbonStatusBar && VisualManager.CurrentVisualStyle != VisualStyle.Office2016_Colorful)
            {
                Color clrLink = Color.White;
                colors.LinkColor = clrLink;

                Color clrActiveRibbon = Color.WhiteSmoke;
                colors.ActiveLinkColor = clrActiveRibbon;

                Color clrVisitedPtr = Color.FromArgb(19, 170, 224);
                colors.VisitedLinkColor = clrVisitedPtr;

                Color clrcostom = Color.White;
                colors.CustomizableLinkColor = clrcostom;
            }
            else
            {
                if (VisualManager.CurrentVisualStyle == VisualStyle.VisualStudio2013_Dark)
                {
                    Color visitedPtr = Color.FromArgb(0, 170, 255);
                    colors.LinkColor = visitedPtr;

                    Color color = Color.FromArgb(0, 122, 204);
                    colors.ActiveLinkColor = color;

                    Color visitedLinkColor = Color.FromArgb(19, 170, 224);
                    colors.VisitedLinkColor = visitedLinkColor;

                    Color customizableLinkColor = Color.White;
                    colors.CustomizableLinkColor = customizableLinkColor;
                }

                base.GetLinkColors(colors, isRibbonStatusBar);
            }
        }

        #endregion

        /// <summary>
        /// Dark draws a white outline, inset one pixel on every side when the area is taller than 2
        /// pixels: (10, 10, 50, 20) becomes (11, 11, 48, 18). Other looks use the base selection
        /// drawing.
        /// </summary>
        public override void OnDrawDesignButtonSelection(VisualizationDefBase vd)
        {
            if (IsDarkTheme())
            {
                using (Pen selPen = new Pen(Color.White))
                {
                    Rectangle rectSel = vd.RectArea;

                    if (rectSel.Height > 2)
                    {
                        int t2 = rectSel.Y + 1;
                        rectSel.Y = t2;

                        rectSel.Height = rectSel.Height - 2;
                        rectSel.Inflate(-1, 0);
                    }

                    vd.Graphics.DrawRectangle(selPen, rectSel);
                }

                return;
            }

            base.OnDrawDesignSelection(vd);
        }

        public override void OnDrawRibbonDefaultIcon(VisualizationDefBase vd)
        {

        }

        /// <summary>
        /// Dark edit controls use the bar face; other looks use the base colour.
        /// </summary>
        public override Color GetEditControlBkColor()
        {
            if (IsDarkTheme())
            {
                return m_visualData.ClrBarFace;
            }

            return base.GetEditControlBkColor();
        }

        /// <summary>
        /// Draws two concentric discs centred in the area. The 1 by 1 centre rectangle, inflated by
        /// the scaled 6, becomes 13 by 13 at unit scale, and the inner disc is 11 by 11. quarterX,
        /// half the height, offsets Y, and quarterY, half the width, offsets X: a 32 by 32 area at
        /// (0, 0) gives the outer disc (10, 10, 13, 13).
        /// </summary>
        public override void OnDrawDefaultRibbonImage(DrawButtonDef vd)
        {
            Rectangle rect = vd.RectArea;

            int quarterX = rect.Height / 2;

            int quarterY = rect.Width / 2;

            rect = new Rectangle(rect.X + quarterY, rect.Y + quarterX, 1, 1);

            int t = GlobalVisualSettings.ScaleX(6);
            rect.Inflate(t, t);

            Color color = Color.FromArgb(207, 224, 219);
            Color color2 = Color.FromArgb(244, 248, 246);

            using (SolidBrush brushBorder = new SolidBrush(color))
            {
                vd.Graphics.FillEllipse(brushBorder, rect);

                rect.Inflate(-1, -1);

                using (SolidBrush brush = new SolidBrush(color2))
                {
                    vd.Graphics.FillEllipse(brush, rect);
                }
            }
        }

        /// <summary>
        /// Draws a status bar progress bar and, optionally, its percentage. A zero TotalProgress
        /// returns at once, which also guards both divisions. The filled width multiplies before
        /// dividing: a width of 200, current 37 and total 120 give 7400 / 120 = 61. The colour is
        /// ClrProgress, or ClrHilite when that is empty, drawn as a gradient toward ClrProgressDest
        /// when one is set and the filled part is not empty.
        /// </summary>
        public override void OnDrawStatusBarProgress(DrawStatusBarPaneDef vd)
        {
            StatusBarPaneData data = vd.PaneData;

            if (data.TotalProgress == 0)
            {
                return;
            }

            Rectangle r = vd.RectArea;

            int width = r.Width * data.CurrProgress;
            r.Width = width / data.TotalProgress;

            Color color;

            if (data.ClrProgress == Color.Empty)
            {
                color = m_visualData.ClrHilite;
            }
            else
            {
                color = data.ClrProgress;
            }

            // A zero-sized rectangle goes to the solid fill, because a LinearGradientBrush cannot
            // be built on one.
            if (!(data.ClrProgressDest == Color.Empty) && r.Width != 0 && r.Height != 0)
            {
                using (LinearGradientBrush brush = new LinearGradientBrush(r, color, data.ClrProgressDest, 0.0f, false))
                {
                    vd.Graphics.FillRectangle(brush, r);
                }
            }
            else
            {
                using (SolidBrush brush2 = new SolidBrush(color))
                {
                    vd.Graphics.FillRectangle(brush2, r);
                }
            }

            // The text is drawn twice over the whole pane: once in the empty colour, then clipped
            // to the filled part in the fill's text colour, so each character changes colour where
            // the bar passes under it. Current 37 of 120 prints 30%.
            if (data.ProgressText)
            {
                int currProgress = data.CurrProgress * 100 / data.TotalProgress;
                string value = currProgress.ToString();
                value = value + "%";

                Color clrTextEmpty = m_visualData.ClrBarText;

                // Office2016_Colorful and Office2016_DarkGray keep ClrBarText for the unfilled
                // part; other styles use ClrProgressText, or white when it is empty.
                if (VisualManager.CurrentVisualStyle != VisualStyle.Office2016_Colorful && VisualManager.CurrentVisualStyle != VisualStyle.Office2016_DarkGray)
                {
                    Color clrEmpty = (data.ClrProgressText == Color.Empty) ? Color.White : data.ClrProgressText;
                    clrTextEmpty = clrEmpty;
                }

                using (SolidBrush brushText = new SolidBrush(clrTextEmpty))
                {
                    // A clone, so the alignment changes leave the pane's own TextFormat untouched;
                    // the clone is disposed at the end.
                    StringFormat format = data.TextFormat.Clone() as StringFormat;
                    format.Alignment = StringAlignment.Center;
                    format.LineAlignment = StringAlignment.Center;

                    RectangleF rf = vd.RectArea;

                    vd.Graphics.DrawString(value, vd.StatusBarFont, brushText, rf, format);

                    vd.Graphics.IntersectClip((Rectangle)r);

                    Color clrTextHilite = (data.ClrProgressText == Color.Empty) ? m_visualData.ClrTextHilite : data.ClrProgressText;

                    using (SolidBrush brushClipText = new SolidBrush(clrTextHilite))
                    {
                        rf = vd.RectArea;

                        vd.Graphics.DrawString(value, vd.StatusBarFont, brushClipText, rf, format);

                        // ResetClip removes every clip on the Graphics, not only the one set
                        // above.
                        vd.Graphics.ResetClip();

                        if (format != null)
                        {
                            format.Dispose();
                        }
                    }
                }
            }
        }
    }
}
