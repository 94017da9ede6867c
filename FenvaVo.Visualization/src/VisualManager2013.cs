/*
 * Supplies the colours, brushes and drawing routines for a light Office 2013–style theme in three
 * tints: white, light gray and dark gray. ModifyGlobalColors picks the base bar colours for the
 * current tint. SetupColors then derives the accent, highlight, tab, separator, glyph and
 * backstage colours from that tint and the current accent colour. The many On… and Get… overrides
 * paint ribbon, menu, toolbar, backstage, gallery, track bar, Outlook bar and docking elements
 * from those shared fields, so SetupColors must run before any painting. The small boolean and
 * integer overrides fix layout choices such as caption extension, small borders and extra caption
 * height.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using FenvaVo.Shared;
using FenvaVo.Shared.Win32;

namespace FenvaVo.Visualization
{
	public class VisualManager2013 : VisualManagerVS2013
	{
		/// <summary>
		/// Border colour for ribbon galleries and idle gallery scroll buttons. SetupColors sets it
		/// to ColorMenuBorder lightened by 10%.
		/// </summary>
		public Color ColorRibbonGalleryBorder;

		/// <summary>
		/// Fill for hovered backstage push buttons and page buttons. SetupColors sets it equal to
		/// ColorAccentLight; the checked page-button fill is this colour darkened by 12%.
		/// </summary>
		public Color ColorAccentBackstageHilight;

		/// <summary>
		/// Fill for pressed backstage buttons. SetupColors makes it ColorAccentLight darkened by
		/// 10%.
		/// </summary>
		public Color ColorAccentBackstagePressed;

		/// <summary>
		/// Outline for hovered backstage push buttons. SetupColors makes it ColorAccentLight
		/// darkened by 20%.
		/// </summary>
		public Color ColorAccentBackstageBorderHilight;

		/// <summary>
		/// Outline for pressed backstage push buttons. SetupColors makes it ColorAccentLight
		/// darkened by 30%, the darkest of the four backstage shades.
		/// </summary>
		public Color ColorAccentBackstageBorderPressed;

		/// <summary>
		/// Glyph tint for frame caption buttons (minimize, maximize/restore, close) when the window
		/// caption is not active. OnUpdateCaptionButtonColors sets it, and OnDrawFrameCaptionButton
		/// reads it.
		/// </summary>
		public IMAGE_STATE ImageStateInactiveFrameCaptionButton;

		/// <summary>
		/// Stores the tint, then makes the shared visual data use its own fonts rather than system
		/// fonts and reloads fonts and system colours. If any step throws, the partly built object
		/// is disposed before the exception is rethrown, so no half-initialised manager is left
		/// holding resources.
		/// </summary>
		public VisualManager2013(Office2013Style style)
		{
			try
			{
				m_Office2013Style = style;
				m_visualData.UseSystemFonts = false;
				m_visualData.ResetFonts();
				m_visualData.UpdateSysColors();
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}

		/// <summary>
		/// Runs only the base construction. The tint field and the font settings keep whatever the
		/// base leaves in them.
		/// </summary>
		public VisualManager2013()
		{
		}

		/// <summary>
		/// Sets the six base bar colours that most other members derive from: face, text, shadow,
		/// hilite, dark shadow and light. At 8 bits per pixel or less the base palette is kept
		/// unchanged. Otherwise White and LightGray have their own sets, and every other tint,
		/// DarkGray included, falls to the default set.
		/// </summary>
		protected override void ModifyGlobalColors()
		{
			if (GlobalSettings.BitsPerPixel <= 8)
			{
				base.ModifyGlobalColors();
				return;
			}
			switch (m_Office2013Style)
			{
				case Office2013Style.White:
					m_visualData.ClrBarFace = Color.FromArgb(255, 255, 255);
					m_visualData.ClrBarText = Color.FromArgb(59, 59, 59);
					m_visualData.ClrBarShadow = Color.FromArgb(238, 238, 238);
					m_visualData.ClrBarHilite = Color.FromArgb(255, 255, 255);
					m_visualData.ClrBarDkShadow = Color.FromArgb(162, 162, 162);
					m_visualData.ClrBarLight = Color.FromArgb(255, 255, 255);
					break;
				case Office2013Style.LightGray:
					m_visualData.ClrBarFace = Color.FromArgb(241, 241, 241);
					m_visualData.ClrBarText = Color.FromArgb(30, 30, 30);
					m_visualData.ClrBarShadow = Color.FromArgb(230, 230, 230);
					m_visualData.ClrBarHilite = Color.FromArgb(255, 255, 255);
					m_visualData.ClrBarDkShadow = Color.FromArgb(198, 198, 198);
					m_visualData.ClrBarLight = Color.FromArgb(250, 250, 250);
					break;
				default:
					m_visualData.ClrBarFace = Color.FromArgb(229, 229, 229);
					m_visualData.ClrBarText = Color.FromArgb(30, 30, 30);
					m_visualData.ClrBarShadow = Color.FromArgb(224, 224, 224);
					m_visualData.ClrBarHilite = Color.FromArgb(255, 255, 255);
					m_visualData.ClrBarDkShadow = Color.FromArgb(171, 171, 171);
					m_visualData.ClrBarLight = Color.FromArgb(243, 243, 243);
					break;
			}
			// The old face brush is disposed before a new one is built from the new face colour.
			// Many fill routines below use BrushBarFace directly, so it must match ClrBarFace
			// after every colour change.
			m_visualData.BrushBarFace?.Dispose();
			m_visualData.BrushBarFace = new SolidBrush(m_visualData.ClrBarFace);
		}

		/// <summary>
		/// The base refresh runs first. SetupColors then reads m_visualData bar colours such as
		/// ClrBarFace and ClrBarDkShadow, so it builds the theme colours on top of the refreshed
		/// values.
		/// </summary>
		protected override void OnUpdateSystemColors()
		{
			base.OnUpdateSystemColors();
			SetupColors();
		}

		/// <summary>
		/// Derives every theme colour from two inputs: the current accent colour and the tint. Most
		/// derived values chain from ColorAccentLight, so changing the accent or the pale factor
		/// shifts highlights, tabs, caption-button backgrounds and backstage buttons together.
		/// Brushes and pens built here are disposed and replaced, so it may be called again
		/// whenever colours change.
		/// </summary>
		public override void SetupColors()
		{
			// Only the listed accent colours set ColorAccent. Any other value leaves ColorAccent
			// as it was, and the derived colours below are then computed from that older value.
			switch (CurrentAccentColor)
			{
				case AccentColor.VS2012_Blue:
					ColorAccent = Color.FromArgb(43, 87, 154);
					break;
				case AccentColor.VS2012_Brown:
					ColorAccent = Color.FromArgb(164, 55, 58);
					break;
				case AccentColor.VS2012_Green:
					ColorAccent = Color.FromArgb(33, 115, 70);
					break;
				case AccentColor.VS2012_Lime:
					ColorAccent = Color.FromArgb(137, 164, 48);
					break;
				case AccentColor.VS2012_Magenta:
					ColorAccent = Color.FromArgb(216, 0, 115);
					break;
				case AccentColor.VS2012_Orange:
					ColorAccent = Color.FromArgb(210, 71, 38);
					break;
				case AccentColor.VS2012_Pink:
					ColorAccent = Color.FromArgb(230, 113, 184);
					break;
				case AccentColor.VS2012_Purple:
					ColorAccent = Color.FromArgb(128, 57, 123);
					break;
				case AccentColor.VS2012_Red:
					ColorAccent = Color.FromArgb(229, 20, 0);
					break;
				case AccentColor.VS2012_Teal:
					ColorAccent = Color.FromArgb(7, 117, 104);
					break;
			}
			Color colorMenuLight = Color.FromArgb(255, 255, 255);
			ColorMenuLight = colorMenuLight;
			// ColorAccentLight is the accent made very pale (factor 0.9). Hover highlights use it
			// as is; the pressed shade is 14% darker and the checked shade 5% darker. Pressed
			// therefore reads as the strongest state, then checked, then hover.
			Color colorAccentLight = DrawManager.ColorMakePale(ColorAccent, 0.9);
			ColorAccentLight = colorAccentLight;
			Color colorAccentLight2 = ColorAccentLight;
			ColorHighlight = colorAccentLight2;
			Color colorAccentLight3 = ColorAccentLight;
			ColorHighlightMenuItem = colorAccentLight3;
			Color colorHighlightDn = DrawManager.ColorMakeDarker(ColorAccentLight, 0.14);
			ColorHighlightDn = colorHighlightDn;
			Color colorHighlightChecked = DrawManager.ColorMakeDarker(ColorAccentLight, 0.05);
			ColorHighlightChecked = colorHighlightChecked;
			// BrushHighlight is rebuilt from the new ColorHighlight, with the old brush disposed
			// first. The frame caption, launch and Outlook page buttons, and the commands list,
			// fill from it.
			BrushHighlight?.Dispose();
			BrushHighlight = new SolidBrush(ColorHighlight);
			if (!(BrushHighlightDn == null))
			{
				BrushHighlightDn = new SolidBrush(ColorHighlightDn);
			}
			if (!(BrushHighlightChecked == null))
			{
				BrushHighlightChecked = new SolidBrush(ColorHighlightChecked);
			}
			// Gradients collapse to flat fills: the light and dark ends of the hover gradient are
			// both ColorAccentLight, and both ends of the pressed gradient are ColorHighlightDn.
			Color colorAccentLight4 = ColorAccentLight;
			ColorHighlightGradientLight = colorAccentLight4;
			Color colorAccentLight5 = ColorAccentLight;
			ColorHighlightGradientDark = colorAccentLight5;
			Color colorHighlightDn2 = ColorHighlightDn;
			ColorHighlightDnGradientDark = colorHighlightDn2;
			Color colorHighlightDn3 = ColorHighlightDn;
			ColorHighlightDnGradientLight = colorHighlightDn3;
			Color colorEditBoxBorder = Color.FromArgb(171, 171, 171);
			ColorEditBoxBorder = colorEditBoxBorder;
			Color colorMenuSeparator = default(Color);
			// The menu separator shade depends on the tint. The local copy is kept because
			// PenSeparator is built from it further down.
			switch (m_Office2013Style)
			{
				case Office2013Style.White:
					colorMenuSeparator = Color.FromArgb(212, 212, 212);
					ColorMenuSeparator = colorMenuSeparator;
					break;
				case Office2013Style.LightGray:
					colorMenuSeparator = Color.FromArgb(198, 198, 198);
					ColorMenuSeparator = colorMenuSeparator;
					break;
				case Office2013Style.DarkGray:
					colorMenuSeparator = Color.FromArgb(171, 171, 171);
					ColorMenuSeparator = colorMenuSeparator;
					break;
			}
			// Tab colours are set for the light tints first. DarkGray then overrides the tab fill,
			// the inactive tab text and the tab border in the block below, so these assignments
			// act as defaults.
			Color colorInactiveTabsText = Color.FromArgb(68, 68, 68);
			ColorInactiveTabsText = colorInactiveTabsText;
			Color colorTabsBorder = Color.FromArgb(171, 171, 171);
			ColorTabsBorder = colorTabsBorder;
			Color colorHighlightedTabs = DrawManager.ColorMakeDarker(ColorAccentLight, 0.1);
			ColorHighlightedTabs = colorHighlightedTabs;
			Color colorActiveTabs = Color.White;
			ColorActiveTabs = colorActiveTabs;
			Color colorHighlightedTabsText = Color.FromArgb(38, 38, 38);
			ColorHighlightedTabsText = colorHighlightedTabsText;
			// Close buttons on inactive tabs use the dark-gray glyph state. Its actual colour is
			// set further down through InternalImages.SetColor.
			ImageStateInactiveTabCloseButton = IMAGE_STATE.ImageDkGray;
			if (m_Office2013Style == Office2013Style.White)
			{
				Color colorTabs = Color.FromArgb(246, 246, 246);
				ColorTabs = colorTabs;
			}
			if (m_Office2013Style == Office2013Style.LightGray)
			{
				Color colorTabs2 = Color.FromArgb(241, 241, 241);
				ColorTabs = colorTabs2;
			}
			if (m_Office2013Style == Office2013Style.DarkGray)
			{
				Color colorTabs3 = Color.FromArgb(222, 222, 222);
				ColorTabs = colorTabs3;
				Color colorInactiveTabsText2 = Color.FromArgb(38, 38, 38);
				ColorInactiveTabsText = colorInactiveTabsText2;
				Color colorTabsBorder2 = Color.FromArgb(153, 153, 153);
				ColorTabsBorder = colorTabsBorder2;
			}
			// Text on the active tab uses the accent colour, matching ColorActiveTabs (white) as
			// its background.
			ColorActiveTabsText = ColorAccent;
			PenSeparator?.Dispose();
			// PenSeparator outlines ribbon categories, category items, default category buttons
			// and active category tabs. It is disposed and rebuilt so it follows the tint.
			PenSeparator = new Pen(colorMenuSeparator);
			Color color = Color.FromArgb(119, 119, 119);
			// These calls recolour the shared glyph states. ImageGray, ImageDkGray and ImageWhite
			// get fixed shades; ImageDkGray is lighter under DarkGray. ImageBlack2 becomes the
			// accent colour, so any glyph drawn in that state, such as a hovered caption button,
			// takes the accent.
			InternalImages.SetColor(IMAGE_STATE.ImageGray, color);
			Color clr = ((m_Office2013Style != Office2013Style.DarkGray) ? Color.FromArgb(113, 113, 113) : Color.FromArgb(153, 153, 153));
			InternalImages.SetColor(IMAGE_STATE.ImageDkGray, clr);
			InternalImages.SetColor(IMAGE_STATE.ImageBlack2, ColorAccent);
			Color colorWhite = Color.FromArgb(255, 255, 255);
			InternalImages.SetColor(IMAGE_STATE.ImageWhite, colorWhite);
			Color colorRibbonTabs = Color.FromArgb(102, 102, 102);
			ColorRibbonTabs = colorRibbonTabs;
			// Menu borders, tab backgrounds, gripper dots, group text, ribbon category fill,
			// combo, control and dialog colours all take their values from the bar colours chosen
			// in ModifyGlobalColors, so they follow the tint.
			Color colorMenuBorder = DrawManager.ColorMakeLighter(m_visualData.ClrBarDkShadow, 0.0);
			ColorMenuBorder = colorMenuBorder;
			Color colorTabsBackground = m_visualData.ClrBarFace;
			ColorTabsBackground = colorTabsBackground;
			Color colorGripper = m_visualData.ClrBarDkShadow;
			ColorGripper = colorGripper;
			Color colorReportGroupText = m_visualData.ClrBarText;
			ColorReportGroupText = colorReportGroupText;
			Color colorHighlighDownText = m_visualData.ClrBarText;
			ColorHighlighDownText = colorHighlighDownText;
			Color colorRibbonCategoryFill2 = m_visualData.ClrBarLight;
			ColorRibbonCategoryFill = colorRibbonCategoryFill2;
			// The category fill brush is rebuilt from the category colour, with the old brush
			// disposed first. OnDrawRibbonCategory and the active branch of
			// OnDrawRibbonCategoryTab fill with it.
			BrushRibbonCategoryFill?.Dispose();
			BrushRibbonCategoryFill = new SolidBrush(ColorRibbonCategoryFill);
			Color colorCombo = m_visualData.ClrBarHilite;
			ColorCombo = colorCombo;
			Color colorControl = m_visualData.ClrBarHilite;
			ColorControl = colorControl;
			Color colorDlgBackground = m_visualData.ClrBarLight;
			ColorDlgBackground = colorDlgBackground;
			// These are the non-client caption text and border colours. Only DarkGray changes the
			// inactive text shade.
			Color colorNcTextActive = Color.FromArgb(68, 68, 68);
			ColorNcTextActive = colorNcTextActive;
			Color colorNcTextInactive = Color.FromArgb(177, 177, 177);
			ColorNcTextInactive = colorNcTextInactive;
			Color colorNcBorder = Color.FromArgb(131, 131, 131);
			ColorNcBorder = colorNcBorder;
			if (m_Office2013Style == Office2013Style.DarkGray)
			{
				Color colorNcTextInactive2 = Color.FromArgb(128, 128, 128);
				ColorNcTextInactive = colorNcTextInactive2;
			}
			// The buttons area and ColorFace are the dialog background darkened by 2%, just off
			// the dialog colour.
			Color colorButtonsArea = DrawManager.ColorMakeDarker(ColorDlgBackground, 0.02);
			ColorButtonsArea = colorButtonsArea;
			Color colorFace = ColorButtonsArea;
			ColorFace = colorFace;
			// The non-client highlight brushes copy the client highlight colours. Dark-theme
			// branches elsewhere choose them, and IsDarkTheme returns false in this class.
			Color colorHighlightNC = ColorHighlight;
			ColorHighlightNC = colorHighlightNC;
			BrushHighlightNC?.Dispose();
			BrushHighlightNC = new SolidBrush(ColorHighlightNC);
			Color colorHighlightDnNC = ColorHighlightDn;
			ColorHighlightDnNC = colorHighlightDnNC;
			BrushHighlightDnNC?.Dispose();
			BrushHighlightDnNC = new SolidBrush(ColorHighlightDnNC);
			// Backstage shades, from lightest to darkest: hover fill = ColorAccentLight; pressed
			// fill = 10% darker; hover border = 20% darker; pressed border = 30% darker.
			Color colorRibbonGalleryBorder = DrawManager.ColorMakeLighter(ColorMenuBorder, 0.1);
			ColorRibbonGalleryBorder = colorRibbonGalleryBorder;
			Color colorAccentBackstageHilight = ColorAccentLight;
			ColorAccentBackstageHilight = colorAccentBackstageHilight;
			Color colorAccentBackstagePressed = DrawManager.ColorMakeDarker(ColorAccentLight, 0.1);
			ColorAccentBackstagePressed = colorAccentBackstagePressed;
			Color colorAccentBackstageBorderHilight = DrawManager.ColorMakeDarker(ColorAccentLight, 0.2);
			ColorAccentBackstageBorderHilight = colorAccentBackstageBorderHilight;
			Color colorAccentBackstageBorderPressed = DrawManager.ColorMakeDarker(ColorAccentLight, 0.3);
			ColorAccentBackstageBorderPressed = colorAccentBackstageBorderPressed;
			// The inactive caption gradient starts from the bar face, so an inactive caption
			// blends with the bar background.
			ColorInactiveCaptionGradient1 = m_visualData.ClrBarFace;
		}

		/// <summary>
		/// After the base setup, this picks glyph states for caption buttons. Hovered and pressed
		/// buttons use ImageBlack2, which SetupColors tints with the accent. Disabled buttons and
		/// caption buttons of an inactive window use the light-gray state.
		/// </summary>
		public override void OnUpdateCaptionButtonColors()
		{
			base.OnUpdateCaptionButtonColors();
			ImageStateButton = IMAGE_STATE.ImageDkGray;
			ImageStateHighlgihtedButton = IMAGE_STATE.ImageBlack2;
			ImageStatePressedButton = IMAGE_STATE.ImageBlack2;
			ImageStateDisabledButton = IMAGE_STATE.ImageLtGray;
			ImageStateActiveButton = IMAGE_STATE.ImageDkGray;
			ImageStateFrameCaptionButton = IMAGE_STATE.ImageGray;
			ImageStateInactiveFrameCaptionButton = IMAGE_STATE.ImageLtGray;
		}

		/// <summary>
		/// Returning false makes every IsDarkTheme() branch in this class take its light path. The
		/// dark paths only run in a subclass that overrides this.
		/// </summary>
		public override bool IsDarkTheme()
		{
			return false;
		}

		public override bool IsAutoGrayscaleImages()
		{
			return false;
		}

		public override bool DoesRibbonExtendCaptionToTabsArea()
		{
			return true;
		}

		public override bool IsDockingPaneCaptionExtraSpace()
		{
			return true;
		}

		/// <summary>
		/// Extra height in pixels added to docking bar captions. It is a fixed value, independent
		/// of tint or DPI.
		/// </summary>
		public override int GetDockingBarCaptionExtraHeight()
		{
			return 35;
		}

		public override bool IsDWMCaptionSupported()
		{
			return false;
		}

		public override bool IsSmallSystemBorders()
		{
			return true;
		}

		/// <summary>
		/// The status bar is drawn over the frame. OnFillRibbonStatusBarBackground grows its fill
		/// into the border area to match this.
		/// </summary>
		public override bool IsStatusBarCoversFrame()
		{
			return true;
		}

		/// <summary>
		/// On Windows 11, when window corners are set to DoNotRound or Rounded, a popup menu is
		/// never visually joined to its parent button. In every other case it is joined only when
		/// smart mode is off.
		/// </summary>
		public override bool IsConnectPopupMenuBarToParentButton(bool horz, bool smartMode)
		{
			if (GlobalSettings.IsWindows11)
			{
				if (GlobalSettings.WindowCornersType == CornersType.DoNotRound || GlobalSettings.WindowCornersType == CornersType.Rounded)
				{
					return false;
				}
			}
			return !smartMode;
		}

		public override void OnDrawRibbonCaption(NcPaintDef vd)
		{
			// Grows the caption fill to cover the side and top window borders. Example: borders
			// 8×8 and area (10,30,200,20) give (2,22,216,28). The bottom edge stays at 50 because
			// Y moves up by 8 and Height grows by 8.
			Rectangle rectArea = vd.RectArea;
			rectArea.Inflate(vd.Borders.Width, 0);
			rectArea.Y -= vd.Borders.Height;
			rectArea.Height = vd.Borders.Height + rectArea.Height;
			// In DarkGray backstage mode the caption is filled white; all other cases use the bar
			// face.
			if (m_Office2013Style == Office2013Style.DarkGray && GlobalSettings.IsBackStageMode)
			{
				vd.Graphics.FillRectangle(Brushes.White, rectArea);
			}
			else
			{
				vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rectArea);
			}
		}

		public override void OnDrawRibbonCaptionText(NcPaintDef vd)
		{
			Rectangle rectArea = vd.RectArea;
			// In backstage mode the title is left-aligned and its left edge is pushed to at least
			// x = 176. Otherwise it is centred horizontally. Both cases end with an ellipsis and
			// are vertically centred.
			TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping;
			if (!GlobalSettings.IsBackStageMode)
			{
				flags = TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping;
			}
			else if (rectArea.X < 176)
			{
				rectArea.X = 176;
			}
			Font captionFont = SystemFonts.CaptionFont;
			Color color = ((!vd.Active) ? ColorFrameTextInactive : ColorFrameTextActive);
			TextRenderer.DrawText(vd.Graphics, vd.CaptionText, captionFont, rectArea, color, flags);
		}

		public override void OnDrawRibbonQATBackground(DrawRibbonQATBackDef vd)
		{
			Rectangle rectArea = vd.RectArea;
			vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rectArea);
		}

		/// <summary>
		/// Fills the category panel and outlines it with PenSeparator. The top edge has a gap under
		/// the selected tab: one segment runs from the left corner to the tab's left edge + 1, and
		/// another from the tab's right edge − 2 to the right corner. The panel therefore looks
		/// joined to its tab.
		/// </summary>
		public override void OnDrawRibbonCategory(DrawRibbonCategoryDef vd)
		{
			Rectangle rectArea = vd.RectArea;
			vd.Graphics.FillRectangle(BrushRibbonCategoryFill, rectArea);
			Rectangle rectCategoryTab = vd.RectCategoryTab;
			Rectangle rectArea2 = vd.RectArea;
			Point pt = new Point(rectCategoryTab.Left + 1, rectArea2.Top);
			Point location = rectArea2.Location;
			vd.Graphics.DrawLine(PenSeparator, location, pt);
			Point pt2 = new Point(rectArea2.Right - 1, rectArea2.Top);
			Point pt3 = new Point(rectCategoryTab.Right - 2, rectArea2.Top);
			vd.Graphics.DrawLine(PenSeparator, pt3, pt2);
			Point pt4 = new Point(rectArea2.Right - 1, rectArea2.Bottom - 1);
			Point pt5 = new Point(rectArea2.Right - 1, rectArea2.Top);
			vd.Graphics.DrawLine(PenSeparator, pt5, pt4);
			Point pt6 = new Point(rectArea2.Left, rectArea2.Bottom - 1);
			Point pt7 = new Point(rectArea2.Right - 1, rectArea2.Bottom - 1);
			vd.Graphics.DrawLine(PenSeparator, pt7, pt6);
			Point pt8 = new Point(rectArea2.Left, rectArea2.Top);
			Point pt9 = new Point(rectArea2.Left, rectArea2.Bottom - 1);
			vd.Graphics.DrawLine(PenSeparator, pt9, pt8);
		}

		public override Color OnDrawRibbonCategoryTab(DrawRibbonCategoryTabDef vd)
		{
			// flag is true when the tab should look selected: it is active and the ribbon is
			// either showing its elements or dropped down. flag2 is true when it is hovered and
			// not dropped down; it only chooses the text colour for unselected tabs.
			bool flag = vd.Active && (!vd.RibbonHideElements || vd.IsDroppedDown);
			bool flag2 = vd.Highlighted && !vd.IsDroppedDown;
			using DrawManager drawManager = new DrawManager(vd.Graphics);
			Rectangle rectArea = vd.RectArea;
			Pen penSeparator = PenSeparator;
			int tRatio = vd.TruncateRatio;
			// A truncated tab gets a separator line on its right edge. Its alpha-like level passed
			// to PixelAlpha depends on TruncateRatio: for a ratio of 40, the light style gives
			// max(10, 100 − 20) = 80 and the dark style gives min(150, 20 + 50) = 70.
			if (tRatio > 0)
			{
				int num = ((m_VS2013Style == VisualStudio2013Style.Dark) ? Math.Min(150, tRatio / 2 + 50) : Math.Max(10, 100 - tRatio / 2));
				Color color = ((m_VS2013Style == VisualStudio2013Style.Dark) ? m_visualData.ClrBarText : m_visualData.ClrBarFace);
				using Pen pen = new Pen(DrawManager.PixelAlpha(color, num));
				Point pt = new Point(rectArea.Right - 1, rectArea.Bottom);
				Point pt2 = new Point(rectArea.Right - 1, rectArea.Top);
				vd.Graphics.DrawLine(pen, pt2, pt);
			}
			// Tabs of a contextual category use a text colour 40% darker than the category's
			// standard colour. Ordinary tabs keep ColorAccentText.
			Color color2 = RibbonCategoryColorToStandardColor(vd.CategoryColor);
			bool flag3 = color2 != Color.Empty;
			Color colorAccentText = ColorAccentText;
			if (flag3)
			{
				colorAccentText = DrawManager.ColorMakeDarker(color2, 0.4);
			}
			// An unselected contextual tab gets a pale wash of its category colour: lightened 10%
			// (darkened in dark themes), then lightened 60%. This is the same wash
			// OnDrawRibbonContextCategoryGroup uses. Hovered tabs return the accent text colour,
			// the others the bar text colour.
			if (!flag)
			{
				if (flag3)
				{
					Color color3 = RibbonContextCategoryColorToRGB(vd.CategoryColor);
					Color color4 = ((!IsDarkTheme()) ? DrawManager.ColorMakeLighter(color3, 0.1) : DrawManager.ColorMakeDarker(color3, 0.1));
					using SolidBrush brush = new SolidBrush(DrawManager.ColorMakeLighter(color4, 0.6));
					vd.Graphics.FillRectangle(brush, rectArea);
				}
				return flag2 ? colorAccentText : m_visualData.ClrBarText;
			}
			// The selected tab loses 2 pixels of width. It is drawn with the category fill and
			// outlined on the left, top and right only. The open bottom merges it with the
			// category panel below, whose top edge leaves a gap under the tab.
			rectArea.Width -= 2;
			vd.Graphics.FillRectangle(BrushRibbonCategoryFill, rectArea);
			vd.Graphics.DrawLine(penSeparator, new Point(rectArea.Left, rectArea.Bottom), new Point(rectArea.Left, rectArea.Top));
			vd.Graphics.DrawLine(penSeparator, new Point(rectArea.Left, rectArea.Top), new Point(rectArea.Right, rectArea.Top));
			vd.Graphics.DrawLine(penSeparator, new Point(rectArea.Right, rectArea.Top), new Point(rectArea.Right, rectArea.Bottom));
			return colorAccentText;
		}

		public override Color OnDrawRibbonCategoryItem(DrawRibbonCategoryItemDef vd)
		{
			// A popup category item is shrunk by one pixel in each direction so DrawRectangle's
			// outline, which spans Width + 1 pixels, stays inside the area. A docked item only
			// gets a separator line on its right edge.
			if (vd.IsPopup)
			{
				Rectangle rectArea = vd.RectArea;
				int width = rectArea.Width - 1;
				rectArea.Width = width;
				int height = rectArea.Height - 1;
				rectArea.Height = height;
				if (IsDarkTheme())
				{
					using SolidBrush brush = new SolidBrush(ColorMenuLight);
					vd.Graphics.FillRectangle(brush, rectArea);
				}
				vd.Graphics.DrawRectangle(PenSeparator, rectArea);
			}
			else
			{
				Rectangle rectArea2 = vd.RectArea;
				Point pt = new Point(rectArea2.Right - 1, rectArea2.Bottom);
				Point pt2 = new Point(rectArea2.Right - 1, rectArea2.Top);
				vd.Graphics.DrawLine(PenSeparator, pt2, pt);
			}
			return m_visualData.ClrBarText;
		}

		/// <summary>
		/// Draws a separator on the right edge, then shrinks the area by 3 horizontally and 2
		/// vertically for the state fill. Hover without drop-down uses the darker of the two fixed
		/// fills; dropped down uses the lighter one; idle draws no fill.
		/// </summary>
		public override void OnDrawDefaultCategoryButton(DrawButtonDef vd)
		{
			Rectangle rectArea = vd.RectArea;
			Point point = new Point(rectArea.Right, rectArea.Bottom);
			Point pt = new Point(rectArea.Right, rectArea.Top);
			vd.Graphics.DrawLine(PenSeparator, pt, point);
			rectArea.Inflate(-3, -2);
			Color color = Color.FromArgb(240, 240, 240);
			Color color2 = Color.FromArgb(230, 230, 230);
			if (vd.Highlighted && !vd.IsDroppedDown)
			{
				using SolidBrush brush = new SolidBrush(color2);
				vd.Graphics.FillRectangle(brush, rectArea);
			}
			else if (vd.IsDroppedDown)
			{
				using SolidBrush brush2 = new SolidBrush(color);
				vd.Graphics.FillRectangle(brush2, rectArea);
			}
		}

		public override void OnFillPopupBarBkInRibbonMinimizeMode(VisualizationDefBase vd)
		{
			base.OnFillPopupBarBkInRibbonMinimizeMode(vd);
		}

		/// <summary>
		/// Reuses the normal button interior fill, then adds a one-pixel accent outline for hovered
		/// or pressed enabled buttons. Color.Empty is returned as the text colour.
		/// </summary>
		public override Color OnFillRibbonButton(DrawButtonDef vd)
		{
			OnFillButtonInterior(vd);
			if (vd.Highlighted || vd.Pressed)
			{
				if (!vd.IsDisabled)
				{
					Rectangle rectArea = vd.RectArea;
					using DrawManager drawManager = new DrawManager(vd.Graphics);
					drawManager.Draw3dRect(rectArea, ColorAccent, ColorAccent);
				}
			}
			return Color.Empty;
		}

		public override void OnDrawRibbonSeparator(VisualizationDefBase vd)
		{
			Rectangle rectArea = vd.RectArea;
			using Pen pen = new Pen(ColorMenuSeparator);
			Point p = new Point(rectArea.Left, rectArea.Bottom);
			Point location = rectArea.Location;
			vd.Graphics.DrawLine(pen, location, p);
		}

		public override Color OnFillRibbonMainButton(DrawButtonDef vd)
		{
			// The main button uses the accent brush, or the accent-highlight brush when hovered or
			// dropped down. ColorAccentLight is returned for its text.
			Brush brush = (((vd.Highlighted || vd.IsDroppedDown) ? BrushAccentHighlight : BrushAccent));
			Rectangle rectArea = vd.RectArea;
			vd.Graphics.FillRectangle(brush, rectArea);
			return ColorAccentLight;
		}

		public override void OnDrawRibbonMainButtonBorder(DrawButtonDef vd)
		{
		}

		/// <summary>
		/// Key tips are a dark-gray box with white text. The brush lives only for this call.
		/// </summary>
		public override Color OnFillKeyTip(KeyTipDrawDef vd)
		{
			using (SolidBrush solidBrush = new SolidBrush(Color.FromArgb(82, 82, 82)))
			{
				Rectangle rectArea = vd.RectArea;
				vd.Graphics.FillRectangle(solidBrush, rectArea);
				return Color.FromArgb(255, 255, 255);
			}
		}

		/// <summary>
		/// Fills with the bar face and draws the border twice. DrawRectangle covers Width + 1 by
		/// Height + 1 pixels, so the first outline's right and bottom edges fall one pixel outside
		/// the area. The second, one pixel smaller, keeps a visible right and bottom edge inside
		/// it.
		/// </summary>
		public override void OnDrawRibbonMainPanelFrame(VisualizationDefBase vd)
		{
			Rectangle rectArea = vd.RectArea;
			vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rectArea);
			using Pen pen = new Pen(ColorMenuBorder);
			Rectangle rectArea2 = vd.RectArea;
			vd.Graphics.DrawRectangle(pen, rectArea2);
			rectArea2 = vd.RectArea;
			int width = rectArea2.Width - 1;
			rectArea2.Width = width;
			int height = rectArea2.Height - 1;
			rectArea2.Height = height;
			vd.Graphics.DrawRectangle(pen, rectArea2);
		}

		public override void OnDrawRibbonMainPanelBorder(VisualizationDefBase vd)
		{
			using Pen pen = new Pen(ColorMenuSeparator);
			Rectangle rectArea = vd.RectArea;
			vd.Graphics.DrawRectangle(pen, rectArea);
		}

		public override void OnDrawRibbonRecentFilesFrame(VisualizationDefBase vd)
		{
			Rectangle rectArea = vd.RectArea;
			vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rectArea);
			Rectangle rectLine = vd.RectArea;
			// The recent-files frame gets a one-pixel separator down its left edge, drawn as a
			// filled 1-pixel-wide rectangle.
			rectLine.Width = 1;
			using SolidBrush brush = new SolidBrush(ColorMenuSeparator);
			vd.Graphics.FillRectangle(brush, rectLine);
		}

		public override void OnDrawRibbonMainPanelRecentFilesSeparator(VisualizationDefBase vd)
		{
			Rectangle rectArea = vd.RectArea;
			using Pen pen = new Pen(ColorMenuSeparator);
			vd.Graphics.DrawLine(pen, rectArea.X, rectArea.Bottom, rectArea.X + rectArea.Width, rectArea.Bottom);
		}

		public override void OnDrawRibbonContextSeparator(VisualizationDefBase vd)
		{
		}

		/// <summary>
		/// Returns the bar text colour at once when the category has no colour. Otherwise it fills
		/// the group with the pale wash, paints a 6-pixel band of the stronger colour across the
		/// top, and returns the category colour darkened 40% for the group's text.
		/// </summary>
		public override Color OnDrawRibbonContextCategoryGroup(DrawRibbonCategoryDef vd)
		{
			Color argb = RibbonContextCategoryColorToRGB(vd.CategoryColor);
			Rectangle rectArea = vd.RectArea;
			if (argb.IsEmpty)
			{
				return m_visualData.ClrBarText;
			}
			Color color = ((!IsDarkTheme()) ? DrawManager.ColorMakeLighter(argb, 0.1) : DrawManager.ColorMakeDarker(argb, 0.1));
			using (SolidBrush brush = new SolidBrush(DrawManager.ColorMakeLighter(color, 0.6)))
			{
				vd.Graphics.FillRectangle(brush, rectArea);
				rectArea.Height = 6;
				using SolidBrush brush2 = new SolidBrush(color);
				vd.Graphics.FillRectangle(brush2, rectArea);
				return DrawManager.ColorMakeDarker(argb, 0.4);
			}
		}

		/// <summary>
		/// Caption backgrounds are the plain bar face; the returned accent text colour is the
		/// colour the caller uses for the caption.
		/// </summary>
		public override Color OnDrawControlBarCaption(DrawControlBarCaptionDef vd)
		{
			Rectangle rectArea = vd.RectArea;
			vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rectArea);
			return ColorAccentText;
		}

		/// <summary>
		/// Caption text uses a new 16-point Calibri font each call, disposed at the end. The text
		/// is accent-coloured when the bar is active and bar-coloured otherwise, on one line with
		/// an ellipsis.
		/// </summary>
		public override void OnDrawControlBarCaptionText(DrawControlBarCaptionDef vd)
		{
			using Font font = new Font("Calibri", 16f, FontStyle.Regular);
			Color color = ((!vd.Active) ? m_visualData.ClrBarText : ColorAccentText);
			Rectangle rectArea2 = vd.RectArea;
			TextRenderer.DrawText(vd.Graphics, vd.CaptionText, font, rectArea2, color, TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping);
		}

		/// <summary>
		/// Auto-hide splitters keep the base look. Other splitters are filled with the bar face
		/// plus one vertical border line along their left edge.
		/// </summary>
		public override void OnDrawSplitterControl(DrawSplitterControlDef vd)
		{
			if (vd.AutoHideMode)
			{
				base.OnDrawSplitterControl(vd);
				return;
			}
			Rectangle rectArea = vd.RectArea;
			vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rectArea);
			using Pen pen = new Pen(ColorMenuBorder);
			Point location = vd.RectArea.Location;
			Rectangle rectArea2 = vd.RectArea;
			Point pt = new Point(rectArea2.X, vd.RectArea.Bottom);
			vd.Graphics.DrawLine(pen, location, pt);
		}

		/// <summary>
		/// Draws a column or row of 2×2 dots near the trailing edge: 4 pixels from the right for
		/// horizontal bars, 4 from the bottom for vertical ones. Dots start 2 pixels in and step
		/// every 4 pixels.
		/// </summary>
		public override void OnDrawBarGripper(ControlVisualDef vd)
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
			int num;
			// On toolbars the gripper is inset so its dots line up with button images. Example:
			// button height 24 and image height 16 give (24 − 16)/2 = 4 pixels off the top and
			// bottom. Max keeps the inset from going negative.
			if (vd.IsInstanceOfType(ObjectName.ToolBarName, false))
			{
				if (isHorizontal)
				{
					int num2 = Math.Max(0, (vd.ButtonSize.Height - vd.ImageSize.Height) / 2);
					rectArea.Inflate(0, -num2);
				}
				else
				{
					int num3 = Math.Max(0, (vd.ButtonSize.Width - vd.ImageSize.Width) / 2);
					rectArea.Inflate(-num3, 0);
				}
			}
			// Dot count = (length − 2) / 4. A 22-pixel-tall horizontal gripper gets 5 dots at
			// offsets 2, 6, 10, 14 and 18. A length of 5 or less gives zero dots, and the loop is
			// skipped.
			num = ((!isHorizontal) ? ((rectArea.Width - 2) / 4) : ((rectArea.Height - 2) / 4));
			int num4 = 2;
			if (0 < num)
			{
				int num5 = num;
				do
				{
					int x;
					int y;
					if (isHorizontal)
					{
						x = rectArea.Left;
						y = rectArea.Top + num4;
					}
					else
					{
						x = rectArea.Left + num4;
						y = rectArea.Top;
					}
					using SolidBrush brush = new SolidBrush(ColorGripper);
					graphics.FillRectangle(brush, x, y, 2, 2);
					num4 += 4;
					num5--;
				}
				while (num5 > 0);
			}
		}

		public override void OnFillBarBackground(ControlVisualDef vd)
		{
			// Only the DarkGray tint changes bar backgrounds. Popup menus, palette popups, the
			// ribbon control in backstage mode, Outlook menus, menu renderers, colour gallery
			// buttons outside regular toolbar mode, and anything in popup-menu mode are filled
			// white. Everything else goes to the base fill.
			if (m_Office2013Style == Office2013Style.DarkGray && (vd.IsInstanceOfType(ObjectName.PopupMenuBarName, false) || vd.IsInstanceOfType(ObjectName.PalettePopupMenuBarName, false) || (vd.IsInstanceOfType(ObjectName.RibbonControlName, false) && GlobalSettings.IsBackStageMode)))
			{
				Rectangle rectArea = vd.RectArea;
				vd.Graphics.FillRectangle(Brushes.White, rectArea);
			}
			else if (m_Office2013Style == Office2013Style.DarkGray && (vd.IsInstanceOfType(ObjectName.OutlookMenuBarName, false) || vd.IsInstanceOfType(ObjectName.PopupMenuBarName, false) || vd.IsInstanceOfType(ObjectName.MenuRendererName, false) || (vd.IsInstanceOfType(ObjectName.ColorGalleryButtonName, false) && !vd.IsRegularToolbarMode) || vd.PopupMenuMode))
			{
				Rectangle rectArea2 = vd.RectArea;
				vd.Graphics.FillRectangle(Brushes.White, rectArea2);
			}
			else
			{
				base.OnFillBarBackground(vd);
			}
		}

		public override void OnDrawEditBorder(DrawEditDef vd)
		{
			Rectangle rectArea = vd.RectArea;
			Color color = ((!vd.Disabled) ? ColorEditBoxBorder : ColorEditBoxBorderDisabled);
			using DrawManager drawManager = new DrawManager(vd.Graphics);
			drawManager.Draw3dRect(rectArea, color, color);
		}

		/// <summary>
		/// The combo outline uses the edit border colour, the disabled border when disabled, or the
		/// accent when hovered and enabled. Outside smart mode the width shrinks by one pixel
		/// before the outline is drawn.
		/// </summary>
		public override void OnDrawComboBorder(DrawButtonDef vd)
		{
			Rectangle rectArea = vd.RectArea;
			bool isDisabled = vd.IsDisabled;
			Color color = ((!isDisabled) ? ColorEditBoxBorder : ColorEditBoxBorderDisabled);
			if (vd.Highlighted && !isDisabled)
			{
				color = ColorAccent;
			}
			if (!vd.SmartMode)
			{
				rectArea.Width -= 1;
			}
			using DrawManager drawManager = new DrawManager(vd.Graphics);
			drawManager.Draw3dRect(rectArea, color, color);
		}

		/// <summary>
		/// Paints the state background first: the pressed shade when pressed and hovered, the hover
		/// shade when only one of them applies. It then draws the glyph centred in the area. An
		/// unknown button ID returns after the background, so no glyph is drawn.
		/// </summary>
		public override void OnDrawFrameCaptionButton(FrameCaptionButtonDef vd)
		{
			Rectangle rectArea = vd.RectArea;
			bool flag = vd.Highlighted && !vd.Disabled;
			if (vd.Pressed && flag)
			{
				Brush brush = ((!IsDarkTheme()) ? BrushHighlightDn : BrushHighlightDnNC);
				vd.Graphics.FillRectangle(brush, rectArea);
			}
			else if (vd.Pressed || flag)
			{
				Brush brush2 = ((!IsDarkTheme()) ? BrushHighlight : BrushHighlightNC);
				vd.Graphics.FillRectangle(brush2, rectArea);
			}
			Form parentForm = vd.ParentForm;
			bool isMaximized = parentForm != null && parentForm.WindowState == FormWindowState.Maximized;
			IMAGES_IDS imageId;
			// ID 8 draws minimize, 9 draws restore when the parent form is maximized and maximize
			// otherwise, and 20 draws close.
			switch (vd.ID)
			{
				case 8:
					imageId = IMAGES_IDS.ImageMdiMinimize;
					break;
				case 9:
					imageId = (isMaximized ? IMAGES_IDS.ImageMdiRestore : IMAGES_IDS.ImageMdiMaximize);
					break;
				case 20:
					imageId = IMAGES_IDS.ImageMdiClose;
					break;
				default:
					return;
			}
			// Centres the glyph. Example: a 46×30 area with a 16×16 glyph gives offsets (46 −
			// 16)/2 = 15 and (30 − 16)/2 = 7.
			Size size = InternalImages.GetSize(true);
			int num6 = (rectArea.Height - size.Height) / 2;
			int num7 = (rectArea.Width - size.Width) / 2;
			Point pt = new Point(rectArea.Left + num7, rectArea.Top + num6);
			// Glyph state order: an inactive caption uses the inactive state even when pressed or
			// hovered. After that, pressed wins over hovered, and hovered over normal.
			if (!vd.IsActiveCaption)
			{
				InternalImages.Draw(vd.Graphics, imageId, pt, ImageStateInactiveFrameCaptionButton, true);
			}
			else if (vd.Pressed)
			{
				InternalImages.Draw(vd.Graphics, imageId, pt, ImageStatePressedButton, true);
			}
			else if (vd.Highlighted)
			{
				InternalImages.Draw(vd.Graphics, imageId, pt, ImageStateHighlgihtedButton, true);
			}
			else
			{
				InternalImages.Draw(vd.Graphics, imageId, pt, ImageStateFrameCaptionButton, true);
			}
		}

		public override void OnDrawRibbonLaunchButton(DrawButtonDef vd)
		{
			Rectangle rectArea = vd.RectArea;
			bool flag = vd.Highlighted && !vd.IsDisabled;
			if (vd.Pressed && flag)
			{
				Brush brush = ((!IsDarkTheme()) ? BrushHighlightDn : BrushHighlightDnNC);
				vd.Graphics.FillRectangle(brush, rectArea);
			}
			else if (vd.Pressed || flag)
			{
				Brush brush2 = ((!IsDarkTheme()) ? BrushHighlight : BrushHighlightNC);
				vd.Graphics.FillRectangle(brush2, rectArea);
			}
			Size size = InternalImages.GetSize(true);
			int num2 = (rectArea.Height - size.Height) / 2;
			int num3 = (rectArea.Width - size.Width) / 2;
			Point location = new Point(rectArea.Left + num3, rectArea.Top + num2);
			// The launch glyph is black when idle, dark gray when disabled, and ImageBlack2
			// (accent-tinted by SetupColors) when hovered or pressed. Disabled wins over the hover
			// and pressed states.
			IMAGE_STATE imageState = IMAGE_STATE.ImageBlack;
			if (vd.IsDisabled)
			{
				imageState = IMAGE_STATE.ImageDkGray;
			}
			else if (flag || vd.Pressed)
			{
				imageState = IMAGE_STATE.ImageBlack2;
			}
			InternalImages.Draw(vd.Graphics, IMAGES_IDS.IDI_RIBBON_LAUNCH_BUTTON, location, imageState, true);
		}

		public override void OnDrawButtonGroupBorder(VisualizationDefBase vd)
		{
		}

		public override void OnFillRibbonStatusBarBackground(DrawRibbonStatusBarDef vd)
		{
			// The parent form's border size is measured, but IsSmallSystemBorders returns true in
			// this class, so it is replaced by 3×3 unless a subclass overrides that. The accent
			// fill then grows 3 pixels to each side and 3 pixels downward, into the frame.
			Size borderSize = GlobalUtils.GetBorderSize((vd.UIObject as Control).Parent as Form, false);
			if (IsSmallSystemBorders())
			{
				borderSize = new Size(3, 3);
			}
			Rectangle rectArea = vd.RectArea;
			rectArea.Inflate(borderSize.Width, 0);
			rectArea.Height += borderSize.Height;
			vd.Graphics.FillRectangle(BrushAccent, rectArea);
		}

		/// <summary>
		/// Pressed-and-hovered and checked panes are filled with the accent text colour; hovered
		/// panes use the accent-highlight brush. White is returned as the text colour in every
		/// state.
		/// </summary>
		public override Color OnFillRibbonStatusBarPane(DrawButtonDef vd, bool isExtended)
		{
			Rectangle rectArea = vd.RectArea;
			if (vd.Highlighted)
			{
				if (vd.Pressed)
				{
					using SolidBrush solidBrush = new SolidBrush(ColorAccentText);
					vd.Graphics.FillRectangle(solidBrush, rectArea);
				}
				else
				{
					vd.Graphics.FillRectangle(BrushAccentHighlight, rectArea);
				}
			}
			else if (vd.Checked)
			{
				using SolidBrush brush = new SolidBrush(ColorAccentText);
				vd.Graphics.FillRectangle(brush, rectArea);
			}
			return Color.FromArgb(255, 255, 255);
		}

		/// <summary>
		/// A null form or a maximized form returns false, and a maximized form also has its region
		/// cleared. Otherwise the form gets a rectangular region one pixel larger than regionSize,
		/// and the method returns true.
		/// </summary>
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
			Size size = new Size(9, 9);
			IntPtr intPtr = (IntPtr)Win32API.CreateRectRgn(0, 0, regionSize.Width + 1, regionSize.Height + 1);
			// For MDI children the base region is combined (mode 2) with a second rectangle that
			// starts size.Height (9) pixels down. The temporary second handle is deleted after
			// combining.
			if (form.IsMdiChild)
			{
				IntPtr intPtr2 = (IntPtr)Win32API.CreateRectRgn(0, size.Height, regionSize.Width, regionSize.Height);
				Win32API.CombineRgn(intPtr, intPtr2, intPtr, 2);
				Win32API.DeleteObject(intPtr2);
			}
			// The managed Region is built from the handle, then ReleaseHrgn releases that GDI
			// handle. The form keeps only the managed region.
			Region region = Region.FromHrgn(intPtr);
			form.Region = region;
			region.ReleaseHrgn(intPtr);
			return true;
		}

		/// <summary>
		/// Smart-mode buttons and buttons with no pressed, hovered or checked state get no border.
		/// Of the rest, only a dropped-down toolbar menu button that is also pressed or hovered
		/// gets an outline, in the menu border colour, after its area is extended by
		/// ExtendMenuButton.
		/// </summary>
		public override void OnDrawButtonBorder(DrawButtonDef vd)
		{
			if (vd.SmartMode)
			{
				return;
			}
			Graphics graphics = vd.Graphics;
			Rectangle rectArea = vd.RectArea;
			if (!vd.Pressed && !vd.Highlighted && !vd.Checked)
			{
				return;
			}
			bool flag = vd.IsInstanceOfType(ObjectName.ToolbarMenuButtonName, false);
			if (flag && vd.IsDroppedDown)
			{
				Color color = ColorMenuBorder;
				ExtendMenuButton(vd, ref rectArea);
				if (vd.Pressed || vd.Highlighted)
				{
					using DrawManager drawManager = new DrawManager(graphics);
					drawManager.Draw3dRect(rectArea, color, color);
				}
			}
		}

		public override void OnFillButtonInterior(DrawButtonDef vd)
		{
			// The first check skips buttons with no visible state. A button counts as having a
			// state when it is pressed, hovered, checked or dropped down, or when it is in
			// customize mode outside design mode. The second check then skips customize-mode
			// buttons outside design mode unless they are checked or dropped down, so customize
			// mode alone never paints.
			if (!vd.Pressed && !vd.Highlighted && !vd.Checked && (!vd.CustomizeMode || GlobalSettings.DesignMode) && !vd.IsDroppedDown)
			{
				return;
			}
			if (vd.CustomizeMode && !GlobalSettings.DesignMode && !vd.Checked && !vd.IsDroppedDown)
			{
				return;
			}
			Rectangle rectArea = vd.RectArea;
			bool flag = vd.IsInstanceOfType(ObjectName.ToolbarMenuButtonName, false);
			bool isMenuItem = flag && GlobalUtils.IsInstanceOfType(vd.ButtonParent, ObjectName.PopupMenuBarName, false) && !GlobalUtils.IsInstanceOfType(vd.ButtonParent, ObjectName.PalettePopupMenuBarName, false);
			// isInstanceOfType is true when the button's parent is the quick access toolbar. The
			// Office 2016 Colorful branch below uses it.
			bool isInstanceOfType = GlobalUtils.IsInstanceOfType(vd.ButtonParent, ObjectName.RibbonQATName, false);
			// A real popup-menu item is a menu button whose parent is a popup menu bar but not a
			// palette popup. Menu-mode items there are grown upward by one pixel.
			if (isMenuItem)
			{
				if (vd.ButtonMode == ToolBarButtonMode.Menu)
				{
					rectArea.Y--;
					rectArea.Height++;
				}
			}
			else if (EnableToolbarButtonFill == 0)
			{
				return;
			}
			// The starting brush is the pressed shade for pressed buttons outside popup menus and
			// the hover shade otherwise. Menu items therefore never show the pressed shade here.
			Brush brush = ((vd.Pressed && !isMenuItem) ? BrushHighlightDn : BrushHighlight);
			if (flag && !isMenuItem)
			{
				if (vd.IsDroppedDown)
				{
					ExtendMenuButton(vd, ref rectArea);
					brush = BrushBarBkgnd;
				}
				// A hovered, unpressed toolbar menu button that is not dropped down, and is not in
				// a QAT above the ribbon, gets a special fill and then the method returns. Outside
				// large mode the fill excludes the arrow's width. An outline in the same colour,
				// inset one pixel horizontally, is drawn over the full area.
				if (!vd.IsDroppedDown && (!isInstanceOfType || !GlobalSettings.IsQATAboveRibbon) && vd.Highlighted && !vd.Pressed)
				{
					Rectangle rectangle = rectArea;
					rectangle.Width -= vd.ArrowBounds.Width;
					SolidBrush solidBrush = (SolidBrush)brush;
					vd.Graphics.FillRectangle(solidBrush, vd.LargeMode ? rectArea : rectangle);
					using Pen penRemote = new Pen(solidBrush.Color);
					rectArea.Inflate(-1, 0);
					vd.Graphics.DrawRectangle(penRemote, rectArea);
					return;
				}
			}
			// Office 2016 Colorful only. Pressed or dropped-down QAT menu buttons get a fixed
			// light-gray fill when the QAT is below the ribbon or the button sits in a ribbon
			// popup bar. Otherwise, with the QAT above the ribbon, they get the accent darkened
			// 10%.
			if (VisualManager.CurrentVisualStyle == VisualStyle.Office2016_Colorful)
			{
				bool isInPopupBar = false;
				object buttonParent = vd.ButtonParent;
				if (buttonParent != null)
				{
					Control control = (Control)buttonParent;
					if (control.Parent != null)
					{
						isInPopupBar = GlobalUtils.IsInstanceOfType(control.Parent, ObjectName.RibbonPopupBarName, false);
					}
				}
				if (flag && !isMenuItem && isInstanceOfType)
				{
					if ((isInPopupBar || !GlobalSettings.IsQATAboveRibbon) && (vd.Pressed || vd.IsDroppedDown))
					{
						using SolidBrush solidBrush2 = new SolidBrush(Color.FromArgb(214, 214, 214));
						vd.Graphics.FillRectangle(solidBrush2, rectArea);
						return;
					}
					if (GlobalSettings.IsQATAboveRibbon && (vd.Pressed || vd.IsDroppedDown))
					{
						using SolidBrush solidBrush3 = new SolidBrush(DrawManager.ColorMakeDarker(ColorAccent, 0.1));
						vd.Graphics.FillRectangle(solidBrush3, rectArea);
						return;
					}
				}
			}
			// A dropped-down toolbar menu button outside popup menus is filled with the pressed
			// shade, and the method returns. Other dropped-down buttons switch to the bar
			// background brush and continue.
			if (vd.IsDroppedDown)
			{
				brush = BrushBarBkgnd;
				if (flag && !isMenuItem)
				{
					vd.Graphics.FillRectangle(BrushHighlightDn, rectArea);
					return;
				}
			}
			if (vd.Checked)
			{
				// Checked brush choice: a hovered checked item in a popup menu keeps the checked
				// shade; any other hovered checked button gets the pressed shade; an unhovered
				// checked button gets the checked shade. A disabled menu button then overrides all
				// of this with BrushMenuLight.
				brush = ((flag && isMenuItem && vd.Highlighted) ? BrushHighlightChecked : (vd.Highlighted ? BrushHighlightDn : BrushHighlightChecked));
			}
			if (flag && vd.IsDisabled)
			{
				brush = BrushMenuLight;
			}
			// The fill is inset one pixel on each side. In design mode, unless the button ignores
			// design mode, the fill is replaced by a dotted outline in the bar text colour. Menu
			// items widen theirs back by one pixel horizontally and grow one pixel taller.
			// Dropped-down toolbar menu buttons instead get a fill two pixels in from the edge.
			rectArea.Inflate(-1, -1);
			if (GlobalSettings.DesignMode && !vd.IgnoreDesignMode)
			{
				using Pen pen = new Pen(m_visualData.ClrBarText);
				pen.DashStyle = DashStyle.Dot;
				if (isMenuItem)
				{
					rectArea.Inflate(1, 0);
					rectArea.Height++;
					vd.Graphics.DrawRectangle(pen, rectArea);
				}
				else if (flag)
				{
					if (vd.IsDroppedDown)
					{
						rectArea.Inflate(-1, -1);
						OnFillHighlightedArea(vd.Graphics, rectArea, brush, vd);
					}
				}
				else
				{
					vd.Graphics.DrawRectangle(pen, rectArea);
				}
			}
			else if (vd.Highlighted || vd.Pressed || vd.Checked)
			{
				OnFillHighlightedArea(vd.Graphics, rectArea, brush, vd);
			}
		}

		public override void OnDrawProgressBar(ProgressBarDef vd)
		{
			// Without visual styles the base draws the bar. Otherwise the themed progress-bar
			// background is drawn, and the chunk is filled with the accent. Example: chunk
			// (0,0,50,14) becomes (2,1,46,12) after the inset, then (2,2,46,11) after the
			// one-pixel downward shift and height cut.
			if (!VisualManager.CanUseVisualStyle())
			{
				base.OnDrawProgressBar(vd);
				return;
			}
			VisualStyleRenderer visualStyleRenderer = new VisualStyleRenderer(VisualStyleElement.ProgressBar.Bar.Normal);
			Rectangle rectArea = vd.RectArea;
			visualStyleRenderer.DrawBackground(vd.Graphics, rectArea);
			Rectangle rect = vd.Chunk;
			rect.Inflate(-2, -1);
			int num = rect.Y + 1;
			rect.Y = num;
			int num2 = rect.Height - 1;
			rect.Height = num2;
			vd.Graphics.FillRectangle(BrushAccent, rect);
		}

		public override Color OnFillCommandsListBackground(VisualizationDefBase vd, bool selected, int imageWidth, bool ribbonApplication)
		{
			Rectangle rectArea = vd.RectArea;
			Color result = Color.FromArgb(0, 0, 0);
			GetMenuImageMargin();
			// A selected row is stretched left to x = 0, keeping its right edge, so the highlight
			// also covers the image margin. Example: Left 24 and Width 100 become X 0 and Width
			// 124. Black is returned as the text colour either way.
			if (selected)
			{
				rectArea.Width += rectArea.Left;
				rectArea.X = 0;
				vd.Graphics.FillRectangle(BrushHighlight, rectArea);
			}
			else
			{
				vd.Graphics.FillRectangle(BrushBarBkgnd, rectArea);
			}
			return result;
		}

		public override Color GetRibbonCommandsListFocusedTextColor()
		{
			return Color.FromArgb(0, 0, 0);
		}

		public override Color GetRibbonCommandsListBkgColor()
		{
			return SystemColors.Control;
		}

		public override void OnDrawGalleryBorder(VisualizationDefBase vd, bool compactMode)
		{
			Rectangle rectArea = vd.RectArea;
			using Pen penRemote = new Pen(ColorRibbonGalleryBorder);
			vd.Graphics.DrawRectangle(penRemote, rectArea);
		}

		/// <summary>
		/// The button loses one pixel of width, and one of height in the hovered or pressed
		/// branches, so the DrawRectangle outline stays inside the area. Hovered or pressed buttons
		/// get a backstage accent fill with a matching border. Idle buttons only get the gallery
		/// border.
		/// </summary>
		public override void OnDrawGalleryScrollButton(DrawButtonDef vd)
		{
			Rectangle rectArea = vd.RectArea;
			int width = rectArea.Width - 1;
			rectArea.Width = width;
			bool flag = vd.Highlighted && !vd.IsDisabled;
			if (vd.Pressed && flag)
			{
				int height = rectArea.Height - 1;
				rectArea.Height = height;
				using SolidBrush solidBrush = new SolidBrush(ColorAccentBackstageHilight);
				vd.Graphics.FillRectangle(solidBrush, rectArea);
				using Pen penRemote = new Pen(ColorAccentBackstageBorderHilight);
				vd.Graphics.DrawRectangle(penRemote, rectArea);
			}
			else if (vd.Pressed || flag)
			{
				int height = rectArea.Height - 1;
				rectArea.Height = height;
				using SolidBrush solidBrush2 = new SolidBrush(ColorAccentBackstagePressed);
				vd.Graphics.FillRectangle(solidBrush2, rectArea);
				using Pen penRemote3 = new Pen(ColorAccentBackstageBorderPressed);
				vd.Graphics.DrawRectangle(penRemote3, rectArea);
			}
			else
			{
				using Pen penRemote2 = new Pen(ColorRibbonGalleryBorder);
				vd.Graphics.DrawRectangle(penRemote2, rectArea);
			}
		}

		public override void OnFillGalleryBackground(VisualizationDefBase vd)
		{
			Rectangle rectArea = vd.RectArea;
			using SolidBrush brush = new SolidBrush(Color.White);
			vd.Graphics.FillRectangle(brush, rectArea);
		}

		/// <summary>
		/// Fills the grip area, then draws dots in the menu border colour. Bottom-left and top-left
		/// grips draw seven 2×2 dots centred in the area, stepping 5 pixels: offsets 0, 5, …, 30
		/// fill the 32-pixel strip exactly.
		/// </summary>
		public override void OnDrawPopupMenuResizeArea(VisualizationDefBase vd, PopupMenuResizeType resizeType)
		{
			Rectangle rectArea = vd.RectArea;
			if (IsDarkTheme())
			{
				vd.Graphics.FillRectangle(m_visualData.BrushBtnFace, rectArea);
			}
			else
			{
				vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rectArea);
			}
			Rectangle rect = vd.RectArea;
			rect.Size = new Size(32, 2);
			using SolidBrush solidBrush = new SolidBrush(ColorMenuBorder);
			if (IsDarkTheme())
			{
				solidBrush.Color = ColorSeparator;
			}
			switch (resizeType)
			{
				case PopupMenuResizeType.ResizeLB:
				case PopupMenuResizeType.ResizeLT:
				{
					Rectangle rectArea4 = vd.RectArea;
					int num5 = (rectArea4.Width - rect.Width) / 2;
					rect.X = rectArea4.X + num5;
					Rectangle rectArea6 = vd.RectArea;
					int num6 = (rectArea6.Height - rect.Height) / 2;
					rect.Y = rectArea6.Y + num6;
					Rectangle rect3 = rect;
					rect3.Size = new Size(2, 2);
					uint num7 = 7u;
					do
					{
						vd.Graphics.FillRectangle(solidBrush, rect3);
						rect3.X = rect3.Width + rect3.X + 3;
					}
					while (--num7 > 0);
					break;
				}
				// The top-right grip draws three 2×2 dots in the area's top-right 10×10 corner,
				// starting 2 pixels down: at (X, Y), (X + 4, Y) and (X + 4, Y + 4). The step is
				// the dot width plus a 2-pixel gap.
				case PopupMenuResizeType.ResizeRT:
				{
					rect.Size = new Size(10, 10);
					Rectangle rectArea2 = vd.RectArea;
					rect.X = rectArea2.Right - rect.Width;
					Rectangle rectArea3 = vd.RectArea;
					rect.Y = rectArea3.Top + 2;
					Rectangle rect2 = rect;
					rect2.Size = new Size(2, 2);
					vd.Graphics.FillRectangle(solidBrush, rect2);
					rect2.X = rect2.Width + rect2.X + 2;
					vd.Graphics.FillRectangle(solidBrush, rect2);
					rect2.Y = rect2.Width + rect2.Y + 2;
					vd.Graphics.FillRectangle(solidBrush, rect2);
					break;
				}
				// The bottom-right grip uses the bottom-right 10×10 corner and draws dots at (X +
				// 4, Y), (X + 4, Y + 4) and (X, Y + 4). Together they form the mirror of the
				// top-right pattern.
				case PopupMenuResizeType.ResizeRB:
				{
					rect.Size = new Size(10, 10);
					Rectangle rectArea8 = vd.RectArea;
					rect.X = rectArea8.Right - rect.Width;
					Rectangle rectArea9 = vd.RectArea;
					rect.Y = rectArea9.Bottom - rect.Height;
					Rectangle rect4 = rect;
					rect4.Size = new Size(2, 2);
					rect4.X = rect4.Width + rect4.X + 2;
					vd.Graphics.FillRectangle(solidBrush, rect4);
					rect4.Y = rect4.Width + rect4.Y + 2;
					vd.Graphics.FillRectangle(solidBrush, rect4);
					rect4.X = rect.X;
					vd.Graphics.FillRectangle(solidBrush, rect4);
					break;
				}
			}
		}

		/// <summary>
		/// Returning an empty rectangle means no separate image-column fill is drawn behind menu
		/// button images.
		/// </summary>
		public override Rectangle OnFillMenuButtonImageArea(DrawButtonDef vd)
		{
			return Rectangle.Empty;
		}

		public override Color GetMenuItemTextColor(DrawButtonDef vd)
		{
			return vd.IsDisabled ? ColorTextDisabled : m_visualData.ClrBarText;
		}

		public override void OnDrawMenuLabel(VisualizationDefBase vd)
		{
			Rectangle rectArea = vd.RectArea;
			using SolidBrush brush = new SolidBrush(m_visualData.ClrBarShadow);
			vd.Graphics.FillRectangle(brush, rectArea);
		}

		public override Color GetToolbarButtonTextColor(DrawButtonDef vd)
		{
			return vd.IsDisabled ? ColorTextDisabled : m_visualData.ClrBarText;
		}

		public override Color OnFillFloatingBarCaption(DrawControlBarCaptionDef vd)
		{
			Rectangle rectArea = vd.RectArea;
			vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rectArea);
			return m_visualData.ClrMenuText;
		}

		/// <summary>
		/// The area is shrunk by one pixel before filling and outlining, so the outline's right and
		/// bottom edges, which DrawRectangle places at Width and Height, land inside the original
		/// area.
		/// </summary>
		public override void OnDrawFloatingBarBorder(DrawControlBarBorderDef vd)
		{
			Rectangle rect = vd.RectArea;
			rect.Width--;
			rect.Height--;
			vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rect);
			using Pen pen = new Pen(ColorMenuSeparator);
			vd.Graphics.DrawRectangle(pen, rect);
		}

		public override void OnFillPopupWindowBackground(VisualizationDefBase vd)
		{
			Rectangle rectArea = vd.RectArea;
			vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rectArea);
		}

		public override Color OnDrawPopupWindowCaption(ControlVisualDef vd)
		{
			Rectangle rectArea = vd.RectArea;
			vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rectArea);
			return Color.Black;
		}

		public override void OnDrawPopupWindowBorder(VisualizationDefBase vd)
		{
			using DrawManager drawManager = new DrawManager(vd.Graphics);
			Rectangle rectArea = vd.RectArea;
			drawManager.Draw3dRect(rectArea, ColorAccent, ColorAccent);
		}

		/// <summary>
		/// The accent outline is drawn only for hovered or pressed buttons, or when mode is true.
		/// Dark themes skip it entirely.
		/// </summary>
		public override void OnDrawPopupWindowButtonBorder(DrawButtonDef vd, bool mode)
		{
			using DrawManager drawManager = new DrawManager(vd.Graphics);
			if (IsDarkTheme())
			{
				return;
			}
			if (!vd.Highlighted && !vd.Pressed && !mode)
			{
				return;
			}
			Rectangle rectArea = vd.RectArea;
			drawManager.Draw3dRect(rectArea, ColorAccent, ColorAccent);
		}

		public override void OnDrawBackstageSeparator(VisualizationDefBase vd, bool horz)
		{
			Rectangle rectArea = vd.RectArea;
			using Pen pen = new Pen(ColorAccentHilight);
			if (IsDarkTheme())
			{
				pen.Color = ColorSeparator;
			}
			Point p = new Point(rectArea.Right, rectArea.Top);
			Point location = rectArea.Location;
			vd.Graphics.DrawLine(pen, location, p);
		}

		public override void OnFillRibbonBackstageCloseButton(DrawButtonDef vd)
		{
			Rectangle rectArea = vd.RectArea;
			vd.Graphics.FillRectangle(BrushAccent, rectArea);
		}

		public override void OnFillBackstageViewCommandsArea(VisualizationDefBase vd)
		{
			Rectangle rectArea = vd.RectArea;
			vd.Graphics.FillRectangle(BrushAccent, rectArea);
		}

		/// <summary>
		/// Hover fills with the accent text colour; checked without hover uses the accent-highlight
		/// brush. ForeColor is set to white in every state, so item text is white over the accent
		/// backstage command area.
		/// </summary>
		public override void OnDrawBackstageTabItem(DrawButtonDef vd, bool isCommand)
		{
			if (vd.Highlighted)
			{
				using SolidBrush solidBrush = new SolidBrush(ColorAccentText);
				Rectangle rectArea = vd.RectArea;
				vd.Graphics.FillRectangle(solidBrush, rectArea);
			}
			if (vd.Checked && !vd.Highlighted)
			{
				Rectangle rectArea2 = vd.RectArea;
				vd.Graphics.FillRectangle(BrushAccentHighlight, rectArea2);
			}
			Color foreColor = Color.FromArgb(255, 255, 255);
			vd.ForeColor = foreColor;
		}

		/// <summary>
		/// The push button has three exclusive looks, each a fill plus a matching outline: hovered
		/// but not pressed, pressed, or idle. The idle look is white with the menu border, or a
		/// fixed gray in dark themes.
		/// </summary>
		public override void OnDrawBackstagePushButton(DrawButtonDef vd)
		{
			Rectangle rectArea = vd.RectArea;
			using DrawManager drawManager = new DrawManager(vd.Graphics);
			Color colorMenuBorder = ColorMenuBorder;
			if (vd.Highlighted && !vd.Pressed)
			{
				using (SolidBrush solidBrush = new SolidBrush(ColorAccentBackstageHilight))
				{
					vd.Graphics.FillRectangle(solidBrush, rectArea);
					drawManager.Draw3dRect(rectArea, ColorAccentBackstageBorderHilight, ColorAccentBackstageBorderHilight);
					return;
				}
			}
			if (vd.Pressed)
			{
				using (SolidBrush solidBrush2 = new SolidBrush(ColorAccentBackstagePressed))
				{
					vd.Graphics.FillRectangle(solidBrush2, rectArea);
					drawManager.Draw3dRect(rectArea, ColorAccentBackstageBorderPressed, ColorAccentBackstageBorderPressed);
					return;
				}
			}
			using SolidBrush solidBrush3 = ((!IsDarkTheme()) ? new SolidBrush(Color.FromArgb(255, 255, 255)) : new SolidBrush(Color.FromArgb(212, 212, 212)));
			vd.Graphics.FillRectangle(solidBrush3, rectArea);
			drawManager.Draw3dRect(rectArea, colorMenuBorder, colorMenuBorder);
		}

		public override void OnDrawBackstageGalleryButton(DrawButtonDef vd)
		{
			Rectangle rectArea = vd.RectArea;
			if (vd.Highlighted && !vd.Pressed)
			{
				using SolidBrush solidBrush = new SolidBrush(ColorHighlight);
				vd.Graphics.FillRectangle(solidBrush, rectArea);
			}
			else if (vd.Pressed || vd.Checked)
			{
				using SolidBrush solidBrush2 = new SolidBrush(ColorHighlightDn);
				vd.Graphics.FillRectangle(solidBrush2, rectArea);
			}
		}

		public override bool IsRibbonBackstageHideTabs()
		{
			return true;
		}

		public override bool IsRibbonBackstageHighCommands()
		{
			return true;
		}

		/// <summary>
		/// Hover gives the backstage hover fill. Checked and not pressed gives that fill darkened
		/// 12%. Pressed gives the pressed fill. An idle, unchecked page button is left unpainted.
		/// </summary>
		public override void OnFillBackstagePageButton(DrawButtonDef vd)
		{
			Rectangle rectArea = vd.RectArea;
			using DrawManager drawManager = new DrawManager(vd.Graphics);
			if (vd.Highlighted && !vd.Pressed)
			{
				using (SolidBrush solidBrush = new SolidBrush(ColorAccentBackstageHilight))
				{
					vd.Graphics.FillRectangle(solidBrush, rectArea);
					return;
				}
			}
			if (vd.Checked && !vd.Pressed)
			{
				using (SolidBrush solidBrush2 = new SolidBrush(DrawManager.ColorMakeDarker(ColorAccentBackstageHilight, 0.12)))
				{
					vd.Graphics.FillRectangle(solidBrush2, rectArea);
					return;
				}
			}
			if (vd.Pressed)
			{
				using SolidBrush solidBrush3 = new SolidBrush(ColorAccentBackstagePressed);
				vd.Graphics.FillRectangle(solidBrush3, rectArea);
			}
		}

		public override int GetRibbonBackstageTopLineHeight()
		{
			return 0;
		}

		public override void OnFillBackstageMiniPanel(VisualizationDefBase vd)
		{
			Rectangle rectArea = vd.RectArea;
			vd.Graphics.FillRectangle(Brushes.White, rectArea);
		}

		public override Color GetBackstageHeadlineTextColor()
		{
			return Color.DimGray;
		}

		public override void OnFillBackstageHeadlineBackground(VisualizationDefBase vd)
		{
			Rectangle rectArea = vd.RectArea;
			vd.Graphics.FillRectangle(Brushes.White, rectArea);
		}

		public override bool AllowBackstageWatermark()
		{
			return false;
		}

		public override Color GetBackstageTabButtonTextColor()
		{
			return ColorAccent;
		}

		public override void OnDrawTrackBarChannel(TrackBarVisualDef vd)
		{
			Rectangle rectArea = vd.RectArea;
			GlobalVisualData visualData;
			using DrawManager drawManager = new DrawManager(vd.Graphics);
			visualData = m_visualData;
			drawManager.Draw3dRect(rectArea, visualData.ClrBarShadow, visualData.ClrBarShadow);
		}

		/// <summary>
		/// Enabled thumbs are bar face with a dark-shadow border. Disabled thumbs swap to a
		/// dark-shadow fill with a shadow border. Hovered or pressed enabled thumbs take the pale
		/// accent fill and an accent-based border.
		/// </summary>
		public override void OnDrawTrackBarThumb(TrackBarButtonVisualDef vd)
		{
			bool isDisabled = vd.IsDisabled;
			GlobalVisualData visualData = m_visualData;
			Color color = ((!isDisabled) ? visualData.ClrBarDkShadow : visualData.ClrBarShadow);
			Color color2 = (isDisabled ? visualData.ClrBarDkShadow : visualData.ClrBarFace);
			if (!isDisabled && (vd.Pressed || vd.Highlighted))
			{
				color2 = ColorAccentLight;
				color = ((m_VS2013Style != 0) ? ColorHighlightDn : ColorAccent);
			}
			Rectangle rectArea = vd.RectArea;
			int num = rectArea.Height / 2;
			int num2 = rectArea.Width / 2;
			Point point = new Point(rectArea.X + num2, rectArea.Y + num);
			Point point2 = point;
			if (!vd.IsHorizontal)
			{
				rectArea.Inflate(-2, -1);
				Size size = new Size(rectArea.Height, 4);
				Point location = new Point(point2.X - rectArea.Height, point2.Y - 2);
				rectArea = new Rectangle(location, size);
			}
			else
			{
				rectArea.Inflate(-1, -2);
				Size size2 = new Size(4, rectArea.Width * 2 - 2);
				int num3 = 1 - rectArea.Width;
				Point location2 = new Point(point2.X - 2, point2.Y + num3);
				rectArea = new Rectangle(location2, size2);
			}
			using SolidBrush brush = new SolidBrush(color2);
			vd.Graphics.FillRectangle(brush, rectArea);
			using DrawManager drawManager = new DrawManager(vd.Graphics);
			drawManager.Draw3dRect(rectArea, color, color);
		}

		public override void OnDrawTrackBarButton(TrackBarButtonVisualDef vd)
		{
			Rectangle rectArea = vd.RectArea;
			// The colour is chosen in rising priority: bar text, then white on a dark ribbon
			// status bar, then a fixed gray for the Office 2013 DarkGray style, then the dark
			// shadow when hovered or pressed in the VS2013 dark style.
			Color color = m_visualData.ClrBarText;
			if (IsRibbonStatusBarDark())
			{
				color = Color.FromArgb(255, 255, 255);
			}
			if (VisualManager.CurrentVisualStyle == VisualStyle.Office2013_DarkGray)
			{
				color = Color.FromArgb(171, 171, 171);
			}
			if ((vd.Highlighted || vd.Pressed) && m_VS2013Style == VisualStudio2013Style.Dark)
			{
				color = m_visualData.ClrBarDkShadow;
			}
			int num = rectArea.Height / 2;
			int num2 = rectArea.Width / 2;
			Point point = new Point(rectArea.X + num2, rectArea.Y + num);
			Point point2 = point;
			// Draws a 7×7 glyph centred on the area: a horizontal stroke always, plus a vertical
			// stroke unless this is the left button. The left button shows a minus sign and the
			// other a plus sign.
			Size size = new Size(7, 7);
			Point location = new Point(point2.X - 3, point2.Y - 3);
			Rectangle rectangle = new Rectangle(location, size);
			using Pen pen = new Pen(color);
			Point p = new Point(rectangle.Right, point2.Y);
			Point p2 = new Point(rectangle.X, point2.Y);
			vd.Graphics.DrawLine(pen, p2, p);
			if (!vd.LeftButton)
			{
				Point p3 = new Point(point2.X, rectangle.Bottom);
				Point p4 = new Point(point2.X, rectangle.Top);
				vd.Graphics.DrawLine(pen, p4, p3);
			}
		}

		/// <summary>
		/// Fills in only the colours the caller left empty, so explicitly set line and fill colours
		/// are kept. An empty line colour becomes the bar text colour, or white on a dark ribbon
		/// status bar.
		/// </summary>
		public override void GetTrackBarColors(TrackBarButtonVisualDef vd)
		{
			if (vd.LineColor.IsEmpty)
			{
				vd.LineColor = m_visualData.ClrBarText;
				if (IsRibbonStatusBarDark())
				{
					Color lineColor = Color.FromArgb(255, 255, 255);
					vd.LineColor = lineColor;
				}
			}
			if (vd.FillColor.IsEmpty)
			{
				vd.FillColor = m_visualData.ClrBarFace;
			}
		}

		/// <summary>
		/// The task pane, its group interiors and its group captions are all plain white, and group
		/// area borders are not drawn, so groups blend into the pane.
		/// </summary>
		public override void OnFillTasksPaneBackground(ControlVisualDef vd)
		{
			Rectangle rectArea = vd.RectArea;
			vd.Graphics.FillRectangle(Brushes.White, rectArea);
		}

		public override void OnFillTasksGroupInterior(DrawTasksGroupDef vd)
		{
			Rectangle rectArea = vd.RectArea;
			vd.Graphics.FillRectangle(Brushes.White, rectArea);
		}

		public override void OnDrawTasksGroupCaption(DrawTasksGroupDef vd)
		{
			Rectangle rectArea = vd.RectArea;
			vd.Graphics.FillRectangle(Brushes.White, rectArea);
		}

		public override void OnDrawTasksGroupAreaBorder(DrawTasksGroupDef vd)
		{
		}

		public override Color GetTasksGroupCaptionTextColor(DrawTasksGroupDef vd)
		{
			return m_visualData.ClrBarText;
		}

		public override int GetTasksPaneTaskHorzOffset()
		{
			return 0;
		}

		public override int GetTasksPaneGroupCaptionHorzOffset()
		{
			return 10;
		}

		public override int GetTasksPaneHorzMargin()
		{
			return 10;
		}

		public override int GetTasksPaneGroupVertOffset()
		{
			return 2;
		}

		/// <summary>
		/// Only collapsible groups get an expand box. It is 9×9, sits 6 pixels in from the left
		/// edge of the one-pixel-inset area, and is moved down by half the height minus 5. Example:
		/// a 20-pixel inner height gives a 5-pixel offset, centring the box.
		/// </summary>
		public override void OnDrawToolboxGroupCaptionButton(DrawToolboxGroupDef vd)
		{
			Graphics graphics = vd.Graphics;
			Rectangle rectArea = vd.RectArea;
			rectArea.Inflate(-1, -1);
			using SolidBrush solidBrush = new SolidBrush(m_visualData.ClrBarShadow);
			if (vd.bCanCollapse)
			{
				rectArea.X += 6;
				rectArea.Width = 9;
				int num = rectArea.Height / 2 - 5;
				rectArea.Y += num;
				rectArea.Height = 9;
				DrawExpandingBoxDef drawExpandingBoxDef = new DrawExpandingBoxDef(graphics, rectArea, vd.UIObject);
				drawExpandingBoxDef.IsOpened = !vd.IsCollapsed;
				drawExpandingBoxDef.BoxColor = m_visualData.ClrBarText;
				OnDrawExpandingBox(drawExpandingBoxDef);
			}
		}

		public override void OnDrawToolboxGroupCaption(DrawToolboxGroupDef vd)
		{
			// Only the .NET 2003 look keeps the base caption; in every other look no caption
			// background is drawn here.
			if (vd.IsDotNet2003Look)
			{
				base.OnDrawToolboxGroupCaption(vd);
			}
		}

		public override Color GetPropListGridColor(bool vsDotNetLook)
		{
			return Color.Empty;
		}

		public override Color GetPropListGroupTextColor(bool useControlBarColors)
		{
			return m_visualData.ClrBarText;
		}

		public override Color GetPropListGroupColor(bool useControlBarColors)
		{
			return ColorDlgBackground;
		}

		/// <summary>
		/// The box is the area inset 6 pixels on each side. It is filled with the window colour, or
		/// the bar face when disabled, then overlaid with the bar face when hovered or a fixed gray
		/// when pressed. The pressed overlay comes last, so it wins when both states are set.
		/// </summary>
		public override void OnDrawCheckBox(DrawButtonDef vd)
		{
			using DrawManager drawManager = new DrawManager(vd.Graphics);
			Rectangle rectArea = vd.RectArea;
			rectArea.Inflate(-6, -6);
			Color clrWindow = (vd.IsDisabled ? m_visualData.ClrBarFace : m_visualData.ClrWindow);
			using (SolidBrush brush = new SolidBrush(clrWindow))
			{
				if (IsDarkTheme())
				{
					Color lightGray = Color.LightGray;
					brush.Color = lightGray;
				}
				vd.Graphics.FillRectangle(brush, rectArea);
			}
			if (vd.Highlighted && !vd.IsDisabled)
			{
				using SolidBrush brushHighlighted = new SolidBrush(m_visualData.ClrBarFace);
				vd.Graphics.FillRectangle(brushHighlighted, rectArea);
			}
			if (vd.Pressed && !vd.IsDisabled)
			{
				using SolidBrush brushPressed = new SolidBrush(Color.FromArgb(197, 197, 197));
				vd.Graphics.FillRectangle(brushPressed, rectArea);
			}
			Color color = (IsDarkTheme() ? m_visualData.ClrBtnText : ColorMenuSeparator);
			using (Pen pen = new Pen(color))
			{
				if (IsDarkTheme() && vd.IsDisabled)
				{
					Color gray = Color.Gray;
					pen.Color = gray;
				}
				vd.Graphics.DrawRectangle(pen, rectArea);
				// The check glyph is centred in the box. It is dark gray by default and disabled,
				// accent-tinted (ImageBlack2) when hovered and enabled, and black in dark themes.
				// The disabled check runs after the dark-theme check, so disabled wins over dark.
				if (vd.Checked)
				{
					IMAGE_STATE imageState = IMAGE_STATE.ImageDkGray;
					if (IsDarkTheme())
					{
						imageState = IMAGE_STATE.ImageBlack;
					}
					bool isDisabled = vd.IsDisabled;
					if (isDisabled)
					{
						imageState = IMAGE_STATE.ImageDkGray;
					}
					if (vd.Highlighted && !isDisabled)
					{
						imageState = IMAGE_STATE.ImageBlack2;
					}
					Size size = InternalImages.GetSize(true);
					int num = size.Height / 2;
					int num2 = rectArea.Height / 2 - num;
					int num3 = size.Width / 2;
					int num4 = rectArea.Width / 2 - num3;
					Point location = new Point(rectArea.X + num4, rectArea.Y + num2);
					InternalImages.Draw(vd.Graphics, IMAGES_IDS.IDI_VISUAL_MANAGER_CHECK_BOX, location, imageState, true);
				}
			}
		}

		public override void OnFillOutlookPaneBackground(ControlVisualDef vd)
		{
			base.OnFillOutlookPaneBackground(vd);
		}

		/// <summary>
		/// The caption text is drawn left-aligned without wrapping, in a 16-point Calibri font
		/// created and disposed per call, over a bar-face fill.
		/// </summary>
		public override void OnDrawOutlookBarCaption(DrawOutlookCaptionDef vd)
		{
			Graphics graphics = vd.Graphics;
			Rectangle rectangle = vd.RectArea;
			string text = vd.Text;
			graphics.FillRectangle(m_visualData.BrushBarFace, rectangle);
			using SolidBrush brush = new SolidBrush(m_visualData.ClrBarText);
			using StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Near;
			format.FormatFlags = StringFormatFlags.NoWrap;
			using Font font = new Font("Calibri", 16f, FontStyle.Regular);
			graphics.DrawString(text, font, brush, rectangle, format);
		}

		public override void OnDrawOutlookPageButtonBorder(DrawButtonDef vd)
		{
		}

		public override void OnDrawOutlookItemBorder(DrawButtonDef vd)
		{
		}

		/// <summary>
		/// The whole button is first filled with the bar face. The state shade is laid over it:
		/// pressed-and-hovered uses the pressed brush, pressed or hovered alone the hover brush,
		/// and checked the checked brush.
		/// </summary>
		public override void OnFillOutlookPageButton(DrawButtonDef vd)
		{
			using DrawManager drawManager = new DrawManager(vd.Graphics);
			Rectangle rect = vd.RectArea;
			vd.ForeColor = m_visualData.ClrBarText;
			Rectangle rectArea = vd.RectArea;
			vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rect);
			bool flag = vd.Highlighted && !vd.IsDisabled;
			if (vd.Pressed && flag)
			{
				Brush brush = ((!IsDarkTheme()) ? BrushHighlightDn : BrushHighlightDnNC);
				vd.Graphics.FillRectangle(brush, rectArea);
			}
			else if (vd.Pressed || flag)
			{
				Brush brush2 = ((!IsDarkTheme()) ? BrushHighlight : BrushHighlightNC);
				vd.Graphics.FillRectangle(brush2, rectArea);
			}
			else if (vd.Checked)
			{
				vd.Graphics.FillRectangle(BrushHighlightChecked, rectArea);
			}
		}

		/// <summary>
		/// Draws ten square dots centred around x = Right / 2. Each has a highlight copy offset one
		/// pixel right and down, with the gripper dot drawn over it. With height 9: step = 6, dot =
		/// 3, the row starts 30 pixels left of centre and spans 60 pixels.
		/// </summary>
		public override void OnDrawOutlookBarSplitter(VisualizationDefBase vd)
		{
			Rectangle rectArea = vd.RectArea;
			vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rectArea);
			Rectangle rectArea2 = vd.RectArea;
			Graphics graphics = vd.Graphics;
			int height = rectArea2.Height - 3;
			int num = new Point(rectArea2.Right / 2, rectArea2.Height / 2).X - height * 10 / 2;
			int num2 = rectArea2.Y + 2;
			int y = num2 + 1;
			int num3 = height / 2;
			uint num4 = 10u;
			do
			{
				using SolidBrush brush = new SolidBrush(m_visualData.ClrBtnHilite);
				using SolidBrush brush2 = new SolidBrush(ColorGripper);
				graphics.FillRectangle(brush, num + 1, y, num3, num3);
				graphics.FillRectangle(brush2, num, num2, num3, num3);
				num = height + num;
				num4--;
			}
			while (num4 > 0);
		}

		public override void OnDrawOutlookButtonBorder(DrawObjectBorderDef vd)
		{
		}

		public override void OnDrawOutlookToolbarBorder(DrawObjectBorderDef vd)
		{
		}

		public override void OnFillSplitContainerBackground(VisualizationDefBase vd)
		{
			Rectangle rectArea = vd.RectArea;
			vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rectArea);
		}

		public override void OnDrawSplitControlCellBorders(DrawObjectBorderDef vd)
		{
			using Pen pen = new Pen(ColorMenuSeparator);
			Rectangle rectArea = vd.RectArea;
			vd.Graphics.DrawRectangle(pen, rectArea);
		}

		public override void GetToolTipColors(ToolTipColorsDef colors)
		{
			colors.BoldLabel = true;
			colors.DrawDescription = true;
			colors.MaxDescriptionWidth = 200;
			colors.RoundedCorners = false;
			colors.GradientAngle = 90f;
			colors.DrawSeparator = false;
			colors.DrawImage = true;
			colors.ForeColor = Color.Gray;
			colors.DescriptionForeColor = Color.Gray;
			colors.BorderColor = Color.FromArgb(162, 162, 162);
			colors.BackColor = Color.White;
			colors.GradientColor = m_visualData.ClrBarFace;
		}

		public override void GetCalendarColors(CalendarColorDef colors)
		{
			base.GetCalendarColors(colors);
			colors.ColorText = m_visualData.ClrWindowText;
		}

		public override void OnDrawObjectBorder(DrawObjectBorderDef vd)
		{
			// A docking pane gets a border only when the tint is White and its Tag holds true, and
			// then in a fixed light gray. Every other object is bordered in a fixed dark
			// blue-gray. Both cases set inner and outer colours to the same value before the base
			// draws.
			if (vd.IsInstanceOfType(ObjectName.DockingPaneName, false))
			{
				bool flag = false;
				object tag = vd.Tag;
				if (tag != null && (bool)tag)
				{
					flag = true;
				}
				if (m_Office2013Style == Office2013Style.White && flag)
				{
					vd.BorderColorOuter = Color.FromArgb(211, 211, 211);
					vd.BorderColorInner = vd.BorderColorOuter;
					base.OnDrawObjectBorder(vd);
				}
			}
			else
			{
				vd.BorderColorOuter = Color.FromArgb(41, 58, 86);
				vd.BorderColorInner = vd.BorderColorOuter;
				base.OnDrawObjectBorder(vd);
			}
		}

		public override void OnFillAutoHideBarBackground(ControlVisualDef vd)
		{
			Rectangle rectArea = vd.RectArea;
			vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rectArea);
		}

		public override void OnFillAutoHideButtonBackground(AutoHideButtonVisualDef vd)
		{
			// Builds a 6-pixel indicator strip along the docked edge (top, bottom, left or right),
			// inset 3 pixels at each end. The whole button is filled with the bar face first. The
			// strip then uses the active colour when hovered and the inactive one otherwise.
			DockEdge dockSide = vd.DockSide;
			Rectangle rectArea = vd.RectArea;
			switch (dockSide)
			{
				case DockEdge.Top:
					rectArea.Height = 6;
					rectArea.Inflate(-3, 0);
					break;
				case DockEdge.Bottom:
					rectArea.Y = rectArea.Bottom - 6;
					rectArea.Height = 6;
					rectArea.Inflate(-3, 0);
					break;
				case DockEdge.Left:
					rectArea.Width = 6;
					rectArea.Inflate(0, -3);
					break;
				case DockEdge.Right:
					rectArea.X = rectArea.Right - 6;
					rectArea.Width = 6;
					rectArea.Inflate(0, -3);
					break;
			}
			Rectangle rectArea2 = vd.RectArea;
			vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rectArea2);
			Color color = ((!vd.Highlighted) ? ColorAutohideBarInactive : ColorAutohideBarActive);
			using SolidBrush brush = new SolidBrush(color);
			vd.Graphics.FillRectangle(brush, rectArea);
		}

		public override void OnDrawAutoHideButtonText(AutoHideButtonVisualDef vd)
		{
			Rectangle rectArea = vd.RectArea;
			Font fontRegular = m_visualData.FontRegular;
			// Text is centred both ways, trimmed at a word with an ellipsis, and kept on one line.
			// Buttons that are not horizontal switch to vertical text direction while keeping the
			// same flags.
			using (StringFormat format = new StringFormat(StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap))
			{
				format.Alignment = StringAlignment.Center;
				format.LineAlignment = StringAlignment.Center;
				format.Trimming = StringTrimming.EllipsisWord;
				if (!vd.IsHorizontal)
				{
					format.FormatFlags = StringFormatFlags.DirectionVertical | StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap;
				}
				using SolidBrush brush = new SolidBrush(m_visualData.ClrBarText);
				RectangleF layoutRectangle = rectArea;
				vd.Graphics.DrawString(vd.Text, fontRegular, brush, layoutRectangle, format);
			}
		}
	}
}
