/*
 * Supplies a dark "Carbon" look on top of VisualManager2007. OnUpdateSystemColors first lets the
 * base load the Obsidian Black style while m_loadingObsidian routes the assembly-name overrides to
 * the base names. It then loads the Carbon style assembly and walks the top-level nodes of its
 * StyleXml resource, filling colors, brushes, pens, image lists and ControlRenderer objects. Those
 * fields feed the drawing overrides further down, and most of them fall back to the base drawing
 * when CanDrawImage() is false. The tab strip color sets are built from the loaded colors after
 * the XML pass, and Dispose releases the renderers this class creates.
 */
using System;
using System.Xml;
using System.Resources;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using FenvaVo.Shared;

namespace FenvaVo.Visualization
{
	/// <summary>
	/// Holds the extra colors and renderers of the Carbon style; OnUpdateSystemColors fills them
	/// and the drawing overrides read them, so a drawing call made before the first style update
	/// sees defaults.
	/// </summary>
	public class VisualManagerCarbon : VisualManager2007
	{
		#region Data Members
		/// <summary>
		/// Set to true just around the base.OnUpdateSystemColors call, so GetFullStyleAssemblyName
		/// and GetStyleAssemblyName give the base names during that call and the Carbon names at
		/// every other time.
		/// </summary>
		private bool m_loadingObsidian = false;

		/// <summary>
		/// Read from the MENU node (GutterLight); used as the light end of the popup-menu image
		/// column gradient and of the status bar background in OnFillBarBackground.
		/// </summary>
		protected Color ColorMenuGutterLight;
		/// <summary>
		/// Read from the MENU node (GutterDark); the dark end of the same two gradients.
		/// </summary>
		protected Color ColorMenuGutterDark;
		/// <summary>
		/// Loaded from MINIWND/CAPTION/BUTTONS; OnDrawCaptionButton draws it with index 0–2 for
		/// normal, highlighted and pressed, plus 3 for the close button.
		/// </summary>
		protected readonly ControlRenderer CtrlMiniSysBtn = new ControlRenderer();
		/// <summary>
		/// Loaded from MINIWND/CAPTION/BORDER; OnFillFloatingBarCaption stretches it over the
		/// caption and the side borders.
		/// </summary>
		protected readonly ControlRenderer CtrlMiniBorderCaption = new ControlRenderer();
		/// <summary>
		/// Loaded from MINIWND/BORDER_TB; a strip whose image height sets how tall it is drawn:
		/// index 0 under the caption, index 1 above the bottom border.
		/// </summary>
		protected readonly ControlRenderer CtrlMiniBorderTB = new ControlRenderer();
		/// <summary>
		/// Loaded from MINIWND/BORDER; draws the bottom border of a floating bar.
		/// </summary>
		protected readonly ControlRenderer CtrlMiniBorder = new ControlRenderer();
		/// <summary>
		/// Left main-window border (MAINWND/BORDER_L), drawn as the left side of a floating bar
		/// border.
		/// </summary>
		protected readonly ControlRenderer CtrlMainBorderL = new ControlRenderer();
		/// <summary>
		/// Right main-window border (MAINWND/BORDER_R), drawn as the right side of a floating bar
		/// border.
		/// </summary>
		protected readonly ControlRenderer CtrlMainBorderR = new ControlRenderer();
		/// <summary>
		/// Loaded from MAINWND/BORDER_TB with the "borderTB" image.
		/// </summary>
		protected readonly ControlRenderer CtrlMainBorderTB = new ControlRenderer();
		/// <summary>
		/// Loaded from the CLOSE caption button node with the "SysBtn_Back_C" image; its image size
		/// gives the width of the close caption button in GetCaptionButtonSize.
		/// </summary>
		protected readonly ControlRenderer CtrlSysBtnBackClose_Normal = new ControlRenderer();
		/// <summary>
		/// Loaded from the CLOSE caption button node with the "SysBtn_Back_C_H" image.
		/// </summary>
		protected readonly ControlRenderer CtrlSysBtnClose_Normal = new ControlRenderer();
		/// <summary>
		/// Loaded from the NORMAL caption button node with the "SysBtn_Back_H" image.
		/// </summary>
		protected readonly ControlRenderer CtrlSysBtn_Normal = new ControlRenderer();
		protected Color ColorFloatToolBarBorder;

		// Link and tab colors:
		protected Color ColorLinkText;
		/// <summary>
		/// Falls back to the caption text color when GLOBALS has no LinkHotText entry.
		/// </summary>
		protected Color ColorLinkHotText;
		/// <summary>
		/// Falls back to the caption text color when GLOBALS has no ActionText entry.
		/// </summary>
		protected Color ColorActionText;

		/// <summary>
		/// The TABS/THREE_D colors: Face becomes the selected tab's outer frame and the outer color
		/// of object borders.
		/// </summary>
		protected Color ColorTab3DFace;
		protected Color ColorTab3DBlack;
		protected Color ColorTab3DDark;
		/// <summary>
		/// Outer frame of inactive and highlighted tabs in InitDefaultTabStripColors.
		/// </summary>
		protected Color ColorTab3DDarkShadow;
		protected Color ColorTab3DLight;
		protected Color ColorTab3DHighlight;
		#endregion

		#region Construction/Destruction
		private void ReleaseResources()
		{
		}
		#endregion Construction/Destruction

		#region updating
		/// <summary>
		/// Rebuilds the whole Carbon palette: base Obsidian colors first, then the Carbon XML on
		/// top of them, then the default tab strip colors. The order matters, because each XML
		/// value is read with the color already in the field as its fallback.
		/// </summary>
		protected override void OnUpdateSystemColors()
		{
			// Obsidian style is mostly for white system color theme.
			// base current style name
			m_Office2007Style = Office2007Style.ObsidianBlack;

			// some code in base code (e.g. LoadStyleAssembly) may base on Office2007Style property
			// so why we should provide extra condition m_loadingObsidian = true to decide
			// to use base method and variable member.
			m_loadingObsidian = true;
			// Runs with m_loadingObsidian true, so any assembly name the base asks for comes from
			// the base overrides.
			base.OnUpdateSystemColors();
			m_loadingObsidian = false;

			// Called after the flag is cleared, so assembly names it obtains through the overrides
			// are the Carbon ones; m_currentStyleAssembly, used by every resource lookup below, is
			// the assembly it loads.
			LoadStyleAssembly();

			// Load the style
			string strStyleXml = (string)new ResourceManager(
				BuildResourceName("Style"),
				m_currentStyleAssembly).GetObject("StyleXml");
			// Base names of the resource sets that the renderer and image-list loaders below read
			// images from; they are built once and shared by all the node handlers.
			string strMiniWndResName = BuildResourceName("PopupBar");
			string strToolBarResName = BuildResourceName("Toolbar");
			string strMenuBarResName = BuildResourceName("MenuBar");
			string strStatusBarResName = BuildResourceName("StatusBar");
			string strMainWndResName = BuildResourceName("MainWnd");
			string strAppCaptionResName = BuildResourceName("AppCaption");
			string strComboResName = BuildResourceName("ComboBox");
			string strRibbonButtonsResName = BuildResourceName("RibbonButtons");
			string strRibbonControlResName = BuildResourceName("RibbonControl");
			string strOutlookWndResName = BuildResourceName("OutlookWnd");
			string strTrackBarResName = BuildResourceName("TrackBar");
			string strProgressBarResName = BuildResourceName("ProgressBar");
			string strTrackPaneResName = BuildResourceName("TrackPane");
			string strRibbonContextResName = BuildResourceName("RibbonContext");


			// LoadXml throws an XmlException if the StyleXml resource is not well-formed XML,
			// which ends the update before any node is read.
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(strStyleXml);
			XmlElement element = xmlDoc.DocumentElement;

			// A document with no root or no child nodes skips the loop, leaving the base Obsidian
			// values in place before the tab strip colors are built.
			if (element != null)
			{
				XmlNode firstChild = element.FirstChild;

				if (firstChild != null)
				{
					// Becomes true once an OUTLOOK node has been read, so later nodes no longer
					// reset the Outlook text colors to the caption bar text.
					bool outlookRead = false;
					// Visits each top-level node in document order and dispatches on its name;
					// nodes with other names still run the Outlook defaults and renderer clean-up
					// steps further down.
					do
					{
						string nodeName = firstChild.Name;

						if (nodeName == "GLOBALS")
						{
							Color defaultSystemColor;

							// GLOBALS
							{
								// Each read passes the field's current value as the fallback
								// argument, so an entry missing from GLOBALS goes with the
								// Obsidian color the base loaded.
								m_visualData.ClrBarText = GlobalUtils.ReadColorValue(firstChild, "BarText", m_visualData.ClrBarText);

								m_visualData.ClrBarFace = GlobalUtils.ReadColorValue(firstChild, "BarFace", m_visualData.ClrBarFace);
								// The brush is rebuilt right after its color so that fills and
								// color lookups stay in step.
								m_visualData.BrushBarFace = new SolidBrush(m_visualData.ClrBarFace);

								m_visualData.ClrActiveCaption = GlobalUtils.ReadColorValue(firstChild, "ActiveCaption", m_visualData.ClrActiveCaption);
								m_visualData.BrushActiveCaption = new SolidBrush(m_visualData.ClrActiveCaption);

								m_visualData.ClrCaptionText = GlobalUtils.ReadColorValue(firstChild, "CaptionText", m_visualData.ClrCaptionText);
								// Seeds the inactive caption text with the active one, so the
								// InactiveCaptionText read two steps later falls back to the
								// active caption text.
								m_visualData.ClrInactiveCaptionText = m_visualData.ClrCaptionText;

								m_visualData.ClrInactiveCaption = GlobalUtils.ReadColorValue(firstChild, "InactiveCaption", m_visualData.ClrInactiveCaption);
								m_visualData.BrushInactiveCaption = new SolidBrush(m_visualData.ClrInactiveCaption);

								m_visualData.ClrInactiveCaptionText = GlobalUtils.ReadColorValue(firstChild, "InactiveCaptionText", m_visualData.ClrInactiveCaptionText);

								m_visualData.ClrBarShadow = GlobalUtils.ReadColorValue(firstChild, "BarShadow", m_visualData.ClrBarShadow);
								m_visualData.ClrBarDkShadow = GlobalUtils.ReadColorValue(firstChild, "BarDkShadow", m_visualData.ClrBarDkShadow);
								m_visualData.ClrBarLight = GlobalUtils.ReadColorValue(firstChild, "BarLight", m_visualData.ClrBarLight);

								// On a first update BrushFloatToolBarBorder may still be null;
								// Color.Empty is then the fallback.
								defaultSystemColor = (BrushFloatToolBarBorder != null) ? BrushFloatToolBarBorder.Color : Color.Empty;
								Color clrFloatToolBarBorder = GlobalUtils.ReadColorValue(firstChild, "FloatToolBarBorder", defaultSystemColor);
								BrushFloatToolBarBorder = new SolidBrush(clrFloatToolBarBorder);

								ColorHighlightGradientDark = GlobalUtils.ReadColorValue(firstChild, "HighlightGradientDark", ColorHighlightGradientDark);
								ColorHighlightGradientLight = GlobalUtils.ReadColorValue(firstChild, "HighlightGradientLight", ColorHighlightGradientLight);

								ColorHighlightDnGradientDark = GlobalUtils.ReadColorValue(firstChild, "HighlightDnGradientDark", ColorHighlightDnGradientDark);
								ColorHighlightDnGradientLight = GlobalUtils.ReadColorValue(firstChild, "HighlightDnGradientLight", ColorHighlightDnGradientLight);

								ColorHighlightCheckedGradientDark = GlobalUtils.ReadColorValue(firstChild, "HighlightCheckedGradientDark", ColorHighlightCheckedGradientDark);
								ColorHighlightCheckedGradientLight = GlobalUtils.ReadColorValue(firstChild, "HighlightCheckedGradientLight", ColorHighlightCheckedGradientLight);

								ColorPressedButtonBorder = GlobalUtils.ReadColorValue(firstChild, "PressedButtonBorder", ColorPressedButtonBorder);

								// The menu border starts as the floating toolbar border; a MENU
								// node later in the document can replace it with its own Border
								// entry.
								Color clrMenuBdr = BrushFloatToolBarBorder.Color;
								ColorMenuBorder = clrMenuBdr;

								m_visualData.ClrHilite = GlobalUtils.ReadColorValue(firstChild, "Highlight", m_visualData.ClrHilite);
								m_visualData.BrushHilite = new SolidBrush(m_visualData.ClrHilite);

								m_visualData.ClrTextHilite = GlobalUtils.ReadColorValue(firstChild, "HighlightText", m_visualData.ClrTextHilite);

								Color defClrMenuShadowBase = Color.Black;
								// With no MenuShadowColor entry the shadow base is plain black.
								Color clrMenuShadow = GlobalUtils.ReadColorValue(firstChild, "MenuShadowColor", defClrMenuShadowBase);
								ColorMenuShadowBase = clrMenuShadow;

								// carefully, these colors affect calendar, outlook bar.
								ColorLinkText = GlobalUtils.ReadColorValue(firstChild, "LinkText", m_visualData.ClrInactiveCaptionText);
								// The hot link color falls back to the caption text, while the
								// normal link color above falls back to the inactive caption text.
								ColorLinkHotText = GlobalUtils.ReadColorValue(firstChild, "LinkHotText", m_visualData.ClrCaptionText);
								ColorActionText = GlobalUtils.ReadColorValue(firstChild, "ActionText", m_visualData.ClrCaptionText);
							}
						}
						else if (nodeName == "MAINWND")
						{
							// MAINWND
							{
								// captionNode is null when MAINWND has no CAPTION child; the
								// indexing of it further down then throws a
								// NullReferenceException.
								XmlNode captionNode = firstChild["CAPTION"];

								CtrlMainBorderCaption.Create(
									GlobalUtils.ConstructControlRendererParams(captionNode, "BORDER",
									m_currentStyleAssembly, strMainWndResName, "borderCaption"));

								CtrlMainBorder.Create(
								GlobalUtils.ConstructControlRendererParams(firstChild, "BORDER",
									m_currentStyleAssembly, strMainWndResName, "border"));

								CtrlMdiBorder.Create(
								GlobalUtils.ConstructControlRendererParams(firstChild, "BORDER_MDICHILD",
									m_currentStyleAssembly, strMainWndResName, "borderMDIChild"));

								// MainClientArea falls back to Color.Empty, not to an earlier
								// value.
								ColorMainClientArea = GlobalUtils.ReadColorValue(firstChild, "MainClientArea", Color.Empty);

								CtrlMainBorderL.Create(
									GlobalUtils.ConstructControlRendererParams(firstChild, "BORDER_L",
									m_currentStyleAssembly, strMainWndResName, "borderL"));
								CtrlMainBorderR.Create(
								GlobalUtils.ConstructControlRendererParams(firstChild, "BORDER_R",
									m_currentStyleAssembly, strMainWndResName, "borderR"));
								CtrlMainBorderTB.Create(
								GlobalUtils.ConstructControlRendererParams(firstChild, "BORDER_TB",
									m_currentStyleAssembly, strMainWndResName, "borderTB"));

								// The NORMAL and CLOSE caption button nodes supply both icon sizes
								// and renderer parameters; each must have an IconSize child with a
								// text value, or the reads below throw.
								XmlNode buttonsNode = captionNode["BUTTONS"];
								System.Xml.XmlElement sysBtnNormalNode = buttonsNode["NORMAL"];
								XmlNode sysCloseBtnNode = buttonsNode["CLOSE"];
								ResourceManager rm = new ResourceManager(strAppCaptionResName, m_currentStyleAssembly);

								// The restore, maximize and minimize icons take the NORMAL size
								// and the close icon takes the CLOSE size, so a wider close button
								// can be styled.
								Size iconSize = GlobalUtils.StringToSize(sysBtnNormalNode["IconSize"].FirstChild.Value);
								Size imageSize = GlobalUtils.StringToSize(sysCloseBtnNode["IconSize"].FirstChild.Value);

								SysBtnClose_Normal.ImageSize = imageSize;
								SysBtnRestore_Normal.ImageSize = iconSize;
								SysBtnMaximize_Normal.ImageSize = iconSize;
								SysBtnMinimize_Normal.ImageSize = iconSize;

								// The "as" casts leave an image null when the resource is missing
								// or is not a Bitmap.
								SysBtnClose_Normal.Image = rm.GetObject("SysBtn_Close") as Bitmap;
								SysBtnRestore_Normal.Image = rm.GetObject("SysBtn_Restore") as Bitmap;
								SysBtnMaximize_Normal.Image = rm.GetObject("SysBtn_Maximize") as Bitmap;
								SysBtnMinimize_Normal.Image = rm.GetObject("SysBtn_Minimize") as Bitmap;

								// Four caption button backgrounds: NORMAL with "SysBtn_Back" and
								// "SysBtn_Back_H", then CLOSE with "SysBtn_Back_C" and
								// "SysBtn_Back_C_H".
								CtrlSysBtnBack_Normal.Create(
								GlobalUtils.ConstructControlRendererParams(buttonsNode, "NORMAL",
									m_currentStyleAssembly, strAppCaptionResName, "SysBtn_Back"));
								CtrlSysBtn_Normal.Create(
								GlobalUtils.ConstructControlRendererParams(buttonsNode, "NORMAL",
									m_currentStyleAssembly, strAppCaptionResName, "SysBtn_Back_H"));
								CtrlSysBtnBackClose_Normal.Create(
								GlobalUtils.ConstructControlRendererParams(buttonsNode, "CLOSE",
									m_currentStyleAssembly, strAppCaptionResName, "SysBtn_Back_C"));
								CtrlSysBtnClose_Normal.Create(
								GlobalUtils.ConstructControlRendererParams(buttonsNode, "CLOSE",
									m_currentStyleAssembly, strAppCaptionResName, "SysBtn_Back_C_H"));

								// Title text colors fall back to the GLOBALS caption colors, so
								// GLOBALS should come before MAINWND in the document.
								ColorActiveTitleText = GlobalUtils.ReadColorValue(captionNode, "ActiveTitleText", m_visualData.ClrCaptionText);
								ColorInactiveTitleText = GlobalUtils.ReadColorValue(captionNode, "InactiveTitleText", m_visualData.ClrInactiveCaptionText);

								// Caption text is centered unless TextCenter says otherwise.
								CenterText = GlobalUtils.ReadBoolValue(captionNode, "TextCenter", true);
							}
						}
						else if (nodeName == "MINIWND")
						{
							// MINIWND
							{
								// Floating (mini) window renderers; the border images come from
								// the MainWnd resource set, while the buttons come from PopupBar.
								XmlNode captionNode = firstChild["CAPTION"];

								CtrlMiniSysBtn.Create(
									GlobalUtils.ConstructControlRendererParams(captionNode, "BUTTONS",
									m_currentStyleAssembly, strMiniWndResName, "btnCaption"));

								CtrlMiniBorderCaption.Create(
								GlobalUtils.ConstructControlRendererParams(captionNode, "BORDER",
									m_currentStyleAssembly, strMainWndResName, "borderMiniCaption"));

								CtrlMiniBorder.Create(
								GlobalUtils.ConstructControlRendererParams(firstChild, "BORDER",
									m_currentStyleAssembly, strMainWndResName, "borderMini"));

								CtrlMiniBorderTB.Create(
								GlobalUtils.ConstructControlRendererParams(firstChild, "BORDER_TB",
									m_currentStyleAssembly, strMainWndResName, "borderMiniTB"));

							}
						}
						else if (nodeName == "MENU")
						{
							// Menu
							{
								// MENU node: menu face, gutter, separators, item back, check and
								// radio markers, text colors and the tint of the internal images.
								ColorMenuLight = GlobalUtils.ReadColorValue(firstChild, "Light", ColorMenuLight);
								BrushMenuLight = new SolidBrush(ColorMenuLight);
								ColorMenuGutterLight = GlobalUtils.ReadColorValue(firstChild, "GutterLight", ColorMenuGutterLight);
								ColorMenuGutterDark = GlobalUtils.ReadColorValue(firstChild, "GutterDark", ColorMenuGutterDark);

								Color defaultClr = Color.Black;
								// Black is the fallback for Rarely, whatever the base loaded.
								ColorMenuRarelyUsed = defaultClr;
								ColorMenuRarelyUsed = GlobalUtils.ReadColorValue(firstChild, "Rarely", ColorMenuRarelyUsed);
								BrushMenuRarelyUsed = new SolidBrush(ColorMenuRarelyUsed);

								ColorMenuBorder = GlobalUtils.ReadColorValue(firstChild, "Border", ColorMenuBorder);

								ColorSeparator1 = GlobalUtils.ReadColorValue(firstChild, "Separator1", ColorSeparator1);
								// Pens are rebuilt from the freshly read separator colors.
								PenSeparator = new Pen(ColorSeparator1);

								ColorSeparator2 = GlobalUtils.ReadColorValue(firstChild, "Separator2", ColorSeparator2);
								PenSeparator2 = new Pen(ColorSeparator2);

								ColorMenuItemBorder = GlobalUtils.ReadColorValue(firstChild, "ItemBorder", ColorMenuItemBorder);

								CtrlMenuItemBack.Create(
								GlobalUtils.ConstructControlRendererParams(firstChild, "ItemBack",
									m_currentStyleAssembly, strMiniWndResName, "Item_Back"));

								GlobalUtils.ReadImageListEx(firstChild, "ItemCheck", MenuItemMarkerC, 
									m_currentStyleAssembly, strMiniWndResName, "Item_Marker_C");

								GlobalUtils.ReadImageListEx(firstChild, "ItemRadio", MenuItemMarkerR, 
									m_currentStyleAssembly, strMiniWndResName, "Item_Marker_R");

								ColorMenuText = GlobalUtils.ReadColorValue(firstChild, "TextNormal", ColorMenuText);
								ColorMenuTextHighlighted = GlobalUtils.ReadColorValue(firstChild, "TextHighlighted", ColorMenuTextHighlighted);
								ColorMenuTextDisabled = GlobalUtils.ReadColorValue(firstChild, "TextDisabled", ColorMenuTextDisabled);

								// The image tints form a chain: each read falls back to the color
								// before it. With Black=white and Gray absent, Gray becomes white
								// as well; Black2 is not applied to any image state and only
								// serves as a fallback for Gray.
								Color clrImagesStandard = ColorMenuText;

								XmlNode colorsNode = firstChild["COLORS"];

								if (colorsNode != null)
								{
									clrImagesStandard = GlobalUtils.ReadColorValue(colorsNode, "Black", clrImagesStandard);
									FenvaVo.Shared.InternalImages.SetColor(IMAGE_STATE.ImageBlack, clrImagesStandard);

									clrImagesStandard = GlobalUtils.ReadColorValue(colorsNode, "Black2", clrImagesStandard);
									clrImagesStandard = GlobalUtils.ReadColorValue(colorsNode, "Gray", clrImagesStandard);
									FenvaVo.Shared.InternalImages.SetColor(IMAGE_STATE.ImageGray, clrImagesStandard);

									clrImagesStandard = GlobalUtils.ReadColorValue(colorsNode, "LtGray", clrImagesStandard);
									FenvaVo.Shared.InternalImages.SetColor(IMAGE_STATE.ImageLtGray, clrImagesStandard);

									clrImagesStandard = GlobalUtils.ReadColorValue(colorsNode, "White", clrImagesStandard);
									FenvaVo.Shared.InternalImages.SetColor(IMAGE_STATE.ImageWhite, clrImagesStandard);

									clrImagesStandard = GlobalUtils.ReadColorValue(colorsNode, "DkGray", clrImagesStandard);
									FenvaVo.Shared.InternalImages.SetColor(IMAGE_STATE.ImageDkGray, clrImagesStandard);
								}
								else
								{
									// Without a COLORS child only the black image state is tinted,
									// from ImagesColor or from the menu text color.
									clrImagesStandard = GlobalUtils.ReadColorValue(firstChild, "ImagesColor", clrImagesStandard);
									FenvaVo.Shared.InternalImages.SetColor(IMAGE_STATE.ImageBlack, clrImagesStandard);
								}
							}
						}
						else if (nodeName == "BARS")
						{
							// Bars
							{
								// BARS holds DEFAULT, TOOLBAR, MENUBAR, POPUPBAR, CAPTIONBAR and
								// STATUSBAR children, and values flow down in that order: toolbar
								// from default, menu bar from toolbar, status bar text from menu
								// bar.
								XmlNode barsNode = firstChild["DEFAULT"];
								Color defaultClr = Color.Black;
								// Both bar colors fall back to black rather than to the base
								// values.
								ColorBarBkgnd = GlobalUtils.ReadColorValue(barsNode, "Bkgnd", defaultClr);

								defaultClr = Color.Black;
								ColorBarGradientLight = GlobalUtils.ReadColorValue(barsNode, "GradientLight", defaultClr);
								// With no GradientDark entry the bar gradient is a single color.
								ColorBarGradientDark = ColorBarGradientLight;
								ColorBarGradientDark = GlobalUtils.ReadColorValue(barsNode, "GradientDark", ColorBarGradientDark);

								XmlNode toolbarNode = firstChild["TOOLBAR"];

								ColorToolBarGradientLight = ColorBarGradientLight;
								ColorToolBarGradientDark = ColorBarGradientDark;

								// The disabled toolbar color is mixed before the TOOLBAR overrides
								// below are read, so it depends only on the DEFAULT gradient.
								ColorToolbarDisabled = DrawManager.SmartMixColors(ColorToolBarGradientDark, ColorToolBarGradientLight, 1.0, 1, 1);

								ColorToolBarGradientLight = GlobalUtils.ReadColorValue(toolbarNode, "GradientLight", ColorToolBarGradientLight);
								ColorToolBarGradientDark = GlobalUtils.ReadColorValue(toolbarNode, "GradientDark", ColorToolBarGradientDark);

								// Vertical gradients copy the horizontal ones unless the node
								// gives their own values.
								ColorToolBarGradientVertLight = ColorToolBarGradientLight;
								ColorToolBarGradientVertDark = ColorToolBarGradientDark;

								ColorToolBarGradientVertLight = GlobalUtils.ReadColorValue(toolbarNode, "GradientVertLight", ColorToolBarGradientVertLight);
								ColorToolBarGradientVertDark = GlobalUtils.ReadColorValue(toolbarNode, "GradientVertDark", ColorToolBarGradientVertDark);

								ColorCustomizeButtonGradientLight = GlobalUtils.ReadColorValue(toolbarNode, "CustomizeButtonGradientLight", ColorCustomizeButtonGradientLight);
								ColorCustomizeButtonGradientDark = GlobalUtils.ReadColorValue(toolbarNode, "CustomizeButtonGradientDark", ColorCustomizeButtonGradientDark);

								GlobalUtils.ReadImageListEx(toolbarNode, "GRIPPER", ToolbarGripper, 
									m_currentStyleAssembly, strMiniWndResName, "Gripper");

								GlobalUtils.ReadImageListEx(toolbarNode, "TEAR", ToolbarTear,
									m_currentStyleAssembly, strMiniWndResName, "Tear");

								CtrlToolbarBtn.Create(
									GlobalUtils.ConstructControlRendererParams(toolbarNode, "BUTTON",
									m_currentStyleAssembly, strToolBarResName, "Btn"));

								// Toolbar button text starts as the GLOBALS bar text, and
								// highlighted text starts as the normal text.
								ColorToolBarBtnText = m_visualData.ClrBarText;
								ColorToolBarBtnTextHighlighted = ColorToolBarBtnText;

								ColorToolBarBtnText = GlobalUtils.ReadColorValue(toolbarNode, "TextNormal", ColorToolBarBtnText);
								ColorToolBarBtnTextHighlighted = GlobalUtils.ReadColorValue(toolbarNode, "TextHighlighted", ColorToolBarBtnTextHighlighted);
								ColorToolBarBtnTextDisabled = GlobalUtils.ReadColorValue(toolbarNode, "TextDisabled", ColorToolBarBtnTextDisabled);

								ColorToolBarBottomLine = GlobalUtils.ReadColorValue(toolbarNode, "BottomLineColor", ColorToolBarBottomLine);

								// Dark red line, is unseparable from ColorToolBarBottomLine
								Color clrLineBrush;
								clrLineBrush = Color.Empty;
								clrLineBrush = GlobalUtils.ReadColorValue(toolbarNode, "SeparatorDark", clrLineBrush);
								// With no SeparatorDark entry the dark separator is derived from
								// the bottom line color and white through DrawManager.PixelAlpha,
								// with 95 as the factor.
								if (clrLineBrush.IsEmpty)
								{
									clrLineBrush = DrawManager.PixelAlpha(ColorToolBarBottomLine, Color.White, 95);
								}

								// bright red line, is unseperable from ColorToolBarGradientLight on top of tootbar.
								Color clrLineBrushLight;
								clrLineBrushLight = Color.Empty;
								clrLineBrushLight = GlobalUtils.ReadColorValue(toolbarNode, "SeparatorLight", clrLineBrushLight);
								// With no SeparatorLight entry the light separator is white.
								if (clrLineBrushLight.IsEmpty)
								{
									clrLineBrushLight = Color.White;
								}

								PenSeparatorDark = new Pen(clrLineBrush);
								PenSeparatorLight = new Pen(clrLineBrushLight);

								// MENUBAR
								XmlNode menuBarNode = firstChild["MENUBAR"];

								// The menu bar inherits the toolbar gradients and text colors and
								// then applies its own MENUBAR entries.
								ColorMenuBarGradientLight = ColorToolBarGradientLight;
								ColorMenuBarGradientDark = ColorToolBarGradientDark;

								ColorMenuBarGradientLight = GlobalUtils.ReadColorValue(menuBarNode, "GradientLight", ColorMenuBarGradientLight);
								ColorMenuBarGradientDark = GlobalUtils.ReadColorValue(menuBarNode, "GradientDark", ColorMenuBarGradientDark);

								ColorMenuBarGradientVertLight = ColorMenuBarGradientLight;
								ColorMenuBarGradientVertDark = ColorMenuBarGradientDark;

								ColorMenuBarGradientVertLight = GlobalUtils.ReadColorValue(menuBarNode, "GradientVertLight", ColorMenuBarGradientVertLight);
								ColorMenuBarGradientVertDark = GlobalUtils.ReadColorValue(menuBarNode, "GradientVertDark", ColorMenuBarGradientVertDark);

								ColorMenuBarBtnText = ColorToolBarBtnText;
								ColorMenuBarBtnTextHighlighted = ColorToolBarBtnTextHighlighted;
								ColorMenuBarBtnTextDisabled = ColorToolBarBtnTextDisabled;

								ColorMenuBarBtnText = GlobalUtils.ReadColorValue(menuBarNode, "TextNormal", ColorMenuBarBtnText);
								ColorMenuBarBtnTextHighlighted = GlobalUtils.ReadColorValue(menuBarNode, "TextHighlighted", ColorMenuBarBtnTextHighlighted);
								ColorMenuBarBtnTextDisabled = GlobalUtils.ReadColorValue(menuBarNode, "TextDisabled", ColorMenuBarBtnTextDisabled);

								CtrlMenuBarBtn.Create(
									GlobalUtils.ConstructControlRendererParams(menuBarNode, "BUTTON",
									m_currentStyleAssembly, strMenuBarResName, "Btn"));

								// POPUPBAR
								XmlNode popupNode = firstChild["POPUPBAR"];

								CtrlPopupBorder.Create(
									GlobalUtils.ConstructControlRendererParams(popupNode, "BORDER", 
									m_currentStyleAssembly, strMiniWndResName, "Border"));

								XmlNode captionBarNode = firstChild["CAPTIONBAR"];

								// These caption bar colors also seed the Outlook text colors after
								// the node dispatch.
								ColorCaptionBarGradientLight = GlobalUtils.ReadColorValue(captionBarNode, "GradientLight", ColorCaptionBarGradientLight);
								ColorCaptionBarGradientDark = GlobalUtils.ReadColorValue(captionBarNode, "GradientDark", ColorCaptionBarGradientDark);
								ColorCaptionBarText = GlobalUtils.ReadColorValue(captionBarNode, "TextNormal", ColorCaptionBarText);

								// STATUSBAR
								XmlNode statusBarNode = firstChild["STATUSBAR"];

								CtrlStatusBarBack.Create(
									GlobalUtils.ConstructControlRendererParams(statusBarNode, "BACK", 
									m_currentStyleAssembly, strStatusBarResName, "Back"));
								CtrlStatusBarBack_Ext.Create(
									GlobalUtils.ConstructControlRendererParams(statusBarNode, "BACK_EXT", 
									m_currentStyleAssembly, strStatusBarResName, "Back_Ext"));

								GlobalUtils.ReadImageListEx(statusBarNode, "PANEBORDER", StatusBarPaneBorder, 							
									m_currentStyleAssembly, strStatusBarResName, "PaneBorder");

								GlobalUtils.ReadImageListEx(statusBarNode, "SIZEBOX",StatusBarSizeBox, 
									m_currentStyleAssembly, strStatusBarResName, "SizeGrip");

								// Status bar text falls back to the menu bar text colors set just
								// above.
								ColorStatusBarText = GlobalUtils.ReadColorValue(statusBarNode, "TextNormal", ColorMenuBarBtnText);

								ColorStatusBarTextDisabled = GlobalUtils.ReadColorValue(statusBarNode, "TextDisabled", ColorMenuBarBtnTextDisabled);
								// Extended disabled text falls back to the status bar's disabled
								// color.
								ColorExtendedStatusBarTextDisabled = GlobalUtils.ReadColorValue(statusBarNode, "TextExtendedDisabled", ColorStatusBarTextDisabled);
							}
						}

						// They should go in 'ON INITIAL' instead of TABS section. But for
						// the sake of the polymorpsim of css style
						if (!outlookRead)
						{
							// Until an OUTLOOK node is read, every pass copies the caption bar
							// text into all Outlook text colors, so they follow CAPTIONBAR even
							// when BARS comes after other nodes.
							ColorOutlookCaptionTextNormal = ColorCaptionBarText;

							ColorOutlookPageTextNormal = ColorOutlookCaptionTextNormal;
							ColorOutlookPageTextHighlighted = ColorOutlookPageTextNormal;
							ColorOutlookPageTextPressed = ColorOutlookPageTextNormal;
						}

						// Obsidian style dynamic update. For now, it is generated outlook bar and page button renderers.
						CtrlOutlookBar.CleanUp();
						CtrlOutlookPageBtn.CleanUp();

						// Obsidian style
						if (nodeName == "OUTLOOK")
						{
							// OUTLOOK
							{
								// OUTLOOK node: the caption and page button text colors, each
								// falling back to the value the defaults above gave.
								XmlNode captionNode = firstChild["CAPTION"];

								ColorOutlookCaptionTextNormal = GlobalUtils.ReadColorValue(captionNode, "TextNormal", ColorOutlookCaptionTextNormal);
							}

							// PAGEBUTTON
							XmlNode pageButtonNode = firstChild["PAGEBUTTON"];

							ColorOutlookPageTextNormal = GlobalUtils.ReadColorValue(pageButtonNode, "TextNormal", ColorOutlookPageTextNormal);
							ColorOutlookPageTextHighlighted = GlobalUtils.ReadColorValue(pageButtonNode, "TextHighlighted", ColorOutlookPageTextHighlighted);
							ColorOutlookPageTextPressed = GlobalUtils.ReadColorValue(pageButtonNode, "TextPressed", ColorOutlookPageTextPressed);
							// Locks in the Outlook colors against the default copy made on later
							// passes.
							outlookRead = true;
						}

						// TABS
						if (nodeName == "TABS")
						{
							// 3D
							XmlNode tabsNode = firstChild["THREE_D"];

							// TABS/THREE_D colors, used by InitDefaultTabStripColors, which runs
							// after the loop so these values are in place.
							ColorTab3DFace = GlobalUtils.ReadColorValue(tabsNode, "Face", ColorTab3DFace);
							ColorTab3DBlack = GlobalUtils.ReadColorValue(tabsNode, "Black", ColorTab3DBlack);
							ColorTab3DDark = GlobalUtils.ReadColorValue(tabsNode, "Dark", ColorTab3DDark);
							ColorTab3DDarkShadow = GlobalUtils.ReadColorValue(tabsNode, "DarkShadow", ColorTab3DDarkShadow);
							ColorTab3DLight = GlobalUtils.ReadColorValue(tabsNode, "Light", ColorTab3DLight);
							ColorTab3DHighlight = GlobalUtils.ReadColorValue(tabsNode, "Highlight", ColorTab3DHighlight);
						}

						// Moves to the next top-level node; the loop ends after the last sibling.
						firstChild = firstChild.NextSibling; // <_style> sibling
					} while (firstChild != null);
				}
			}

			// Initalize tab stripe color values that rely on system colors ...
			InitDefaultTabStripColors();
		}
		#endregion updating
		
		#region Overrides
		/// <summary>
		/// Carbon style assembly name.
		/// </summary>
		public override string GetFullStyleAssemblyName()
		{
			// when loading style
			if (m_loadingObsidian)
			{
				// During the base style load the base assembly is the one to load.
				return base.GetFullStyleAssemblyName();
			}
			else
			{
				// Strong name of the Carbon style assembly, given whenever the base load is not
				// running.
				return "FenvaVo.Visualization.Style.Carbon,Version=7.1.10000.0,Culture=neutral,PublicKeyToken=85057c2c7845b4e8";
			}
		}

		/// <summary>
		/// Short-name counterpart of GetFullStyleAssemblyName, switched by the same flag.
		/// </summary>
		public override string GetStyleAssemblyName()
		{
			// when loading style
			if (m_loadingObsidian)
			{
				return base.GetStyleAssemblyName();
			}
			else
			{
				return "FenvaVo.Visualization.Style.Carbon";
			}
		}

		/// <summary>
		/// Paints bar backgrounds: popup-like bars get the menu face and, for real popup menus, a
		/// gutter with a separator; status bars get the gutter gradient; everything else, and all
		/// bars when images can't be drawn or in dialogs, goes to the base.
		/// </summary>
		public override void OnFillBarBackground(ControlVisualDef vd)
		{
			if (!CanDrawImage() || vd.IsDialogControl)
			{
				base.OnFillBarBackground(vd);
				return;
			}

			// Popup mode or any of the popup menu, Outlook menu, menu renderer and color gallery
			// types shares the menu-face fill.
			if (vd.PopupMenuMode ||
				vd.IsInstanceOfType(ObjectName.PopupMenuBarName, false) ||
				vd.IsInstanceOfType(ObjectName.OutlookMenuBarName, false) ||
				vd.IsInstanceOfType(ObjectName.MenuRendererName, false) ||
				vd.IsInstanceOfType(ObjectName.ColorGalleryButtonName, false))
			{
				// ignore 1 pixels
				Rectangle rectRealEntire = vd.RectArea;
				// Shrinks by one pixel on each side so the frame stays unpainted, e.g. a 100×20
				// area is filled as 98×18 starting one pixel in.
				rectRealEntire.Inflate(-1, -1);

				vd.Graphics.FillRectangle(BrushMenuLight, rectRealEntire);

				// Bars filled as regular control bars get the face only, without gutter or
				// separator.
				if (vd.FillAsRegularControlBar)
				{
					// nothing more to draw
				}
				else
				{
					if (vd.IsInstanceOfType(ObjectName.PopupMenuBarName, false))
					{
						Rectangle rect = vd.RectArea;

						// In smart mode the gutter is limited to the regular items area; an empty
						// intersection, as for a separator, draws nothing.
						if (vd.SmartMode)
						{
							// there should be no gap in drawning popup background
							rect.Intersect(vd.RegularItemsArea);
						}

						if (rect.IsEmpty)
						{
							// ignore region that does not need draw: like case menu separator
						}
						else
						{
							// NOTICE: this is real popupbar checked by instance of PopupMenuBarName
							// not SBarPopupBar which can force using popup menu area by PopupMenuMode

							Rectangle rectText;
							bool bSmartModeNew;
							int cx;
							Rectangle rectSep;

							// use fixed width for popup menu image area
							bSmartModeNew = vd.SmartMode;
							// SmartMode is cleared just for the width query so that
							// GetPopupMenuImageAreaWidth gives the fixed image column width, and
							// is restored right after.
							vd.SmartMode = false;

							rect.Width = GetPopupMenuImageAreaWidth(vd);

							vd.SmartMode = bSmartModeNew;

							// recover rect boundary
							cx = ++rect.X;

							// The rect was moved one pixel right above, so the gutter starts
							// inside the popup's left frame and runs over the image column width.
							using (DrawManager dm = new DrawManager(vd.Graphics))
							{
								dm.FillGradient(rect, ColorMenuGutterLight, ColorMenuGutterDark, false);

								// draw left boundary of popupbar
								rectSep = rect;
								// A two-pixel separator sits just past the gutter's right edge.
								rectSep.X = rect.Right;
								rectSep.Width = 2;

								DrawSeparator(vd.Graphics, rectSep, false);
							}
						}
					}
				}
				return;
			}

			// Status bars get the same gradient as the popup menu gutter, over their whole area.
			if (vd.IsInstanceOfType(ObjectName.StatusBarName, false))
			{
				using (DrawManager dm = new DrawManager(vd.Graphics))
				{
					dm.FillGradient(vd.RectArea, ColorMenuGutterLight, ColorMenuGutterDark, false);
				}
				return;
			}

			base.OnFillBarBackground(vd);
		}

		/// <summary>
		/// Forces the active look because the main window status bar is drawn as active whatever
		/// its parent's state.
		/// </summary>
		public override void OnFillStatusBarBackground(ControlVisualDef vd)
		{
			// status bar at main window is always active.
			vd.IsParentActive = true;

			base.OnFillStatusBarBackground(vd);
		}

		/// <summary>
		/// Only changes the "show all" button inside a popup menu: when hovered or pressed it takes
		/// the menu item highlight; every other button goes to the base fill.
		/// </summary>
		public override void OnFillButtonInterior(DrawButtonDef vd)
		{
			if (CanDrawImage())
			{
				bool bTypePopupMenuMode;
				bool bTypeShowAllButton;
				bool bSeperatorNotAlwaysShow;

				bool bPressed = vd.Pressed;
				bool bHighlighted = vd.Highlighted;

				// Toolbar menu buttons and buttons forced into popup menu mode count as popup-menu
				// buttons.
				if (vd.IsInstanceOfType(ObjectName.ToolbarMenuButtonName, false)
					 || vd.ForcePopupMenuButtonMode)
				{
					// enable popup menu button mode
					bTypePopupMenuMode = true;
				}
				else
				{
					bTypePopupMenuMode = false;
				}

				if (vd.IsInstanceOfType(ObjectName.ShowAllButtonName, false))
				{
					bTypeShowAllButton = true;
				}
				else
				{
					bTypeShowAllButton = false;
				}

				// True for popup-menu buttons whose parent is a popup menu bar but not a palette
				// popup; otherwise it follows ForcePopupMenuButtonMode.
				if (bTypePopupMenuMode && GlobalUtils.IsInstanceOfType(vd.ButtonParent, ObjectName.PopupMenuBarName, false) &&
					!(GlobalUtils.IsInstanceOfType(vd.ButtonParent, ObjectName.PalettePopupMenuBarName, false)))
				{
					bSeperatorNotAlwaysShow = true;
				}
				else
				{
					bSeperatorNotAlwaysShow = vd.ForcePopupMenuButtonMode;
				}
				

				// The base highlight is called directly, skipping this class's OnHighlightMenuItem
				// and its disabled/customize checks; the returned text color is discarded.
				if (bSeperatorNotAlwaysShow && bTypeShowAllButton && (bPressed || bHighlighted))
				{
					// mimic from OnHighlightMenuItem()
					Color clrIgnore = Color.Empty;
					base.OnHighlightMenuItem(vd, ref clrIgnore);
					return;
				}
			}

			base.OnFillButtonInterior(vd);
		}

		/// <summary>
		/// Draws enabled caption buttons of floating windows with the CtrlMiniSysBtn background
		/// plus a centered internal image; disabled buttons, or all buttons when images can't be
		/// drawn, go to the base.
		/// </summary>
		public override void OnDrawCaptionButton(DrawButtonDef vd)
		{
			if (CanDrawImage() && !vd.IsDisabled)
			{
				bool bBigIcon;
				int ID;
				Point ptImage;
				int nLenWidth, nLenHeight;
				int nGapBtnImgWidthPix;
				Size szImage;
				bool bPressed, bDropDown;
				IMAGE_STATE state;

				// offset sysmenu button.
				Rectangle rect = vd.RectArea;
				// Trims one pixel from the top and the bottom of the button area.
				rect.Inflate(0, -1);

				// support draw CtrlSysBtn_Normal ...
				bPressed = vd.Pressed;
				bDropDown = vd.IsDroppedDown;
				// Renderer index: 0 normal, 1 highlighted, 2 pressed or dropped down; pressed wins
				// over highlighted.
				ID = 0; // normal

				if (bPressed || bDropDown)
				{
					ID = 2; // dropdown
				}
				else if (vd.Highlighted)
				{
					ID = 1; // highlighted
				}

				if (vd.ImageID == IMAGES_IDS.ImageMdiClose)
				{
					// Close buttons use the second set of three images, e.g. a highlighted close
					// button draws index 4.
					ID = ID + 3; // close button offset;
				}

				CtrlMiniSysBtn.Draw(vd.Graphics, rect, ID);

				// support draw caption icon state ...
				state = IMAGE_STATE.ImageWhite;

				// An idle button that asks for gray inactive images is drawn gray instead of
				// white.
				if (!vd.Highlighted && !bPressed && !bDropDown && vd.GrayInactiveImage)
				{
					state = IMAGE_STATE.ImageGray;
				}

				bBigIcon = vd.IgnoreLargeIconsMode;
				szImage = FenvaVo.Shared.InternalImages.GetSize(bBigIcon);
				// Centers the image and adds the odd pixel on the left, e.g. width 21 with a
				// 16-wide image gives a gap of 2 plus 1, so the image starts 3 pixels in; height
				// 18 gives a 1-pixel top gap.
				nLenWidth = (rect.Width - szImage.Width);
				nLenHeight = (rect.Height - szImage.Height) / 2;
				nGapBtnImgWidthPix = (rect.Width - szImage.Width) / 2;
				ptImage = new Point(rect.Left + nGapBtnImgWidthPix + nLenWidth % 2, rect.Top + nLenHeight);

				FenvaVo.Shared.InternalImages.Draw(vd.Graphics, vd.ImageID, ptImage, state, bBigIcon);
			}
			else
			{
				base.OnDrawCaptionButton(vd);
			}
		}

		/// <summary>
		/// Handles the dropdown and spin "show" buttons itself and passes every other image ID to
		/// the base.
		/// </summary>
		public override void OnDrawInternalImageButton(DrawButtonDef vd)
		{
			IMAGES_IDS id;
			bool ignoreLargeIconsMode;

			bool grayButton;
			Point ptImage;
			int nLenHeight, nGapBtnImgWidthPix;
			Size szImage;
			Rectangle rect = vd.RectArea;

			id = vd.ImageID;
			switch (id)
			{
				case IMAGES_IDS.ShowButtonFromCalendarBar:
				case IMAGES_IDS.ShowButtonToTrackBarRight:
				case IMAGES_IDS.ShowButtonFromComboBox:
				case IMAGES_IDS.ShowButtonFromEditCtrl:
				case IMAGES_IDS.ShowButtonFromOutLookPane:
				case IMAGES_IDS.ShowButtonFromPopup:
				case IMAGES_IDS.ShowMenuSpin:
					// Idle buttons are gray; highlighted or pressed ones are not.
					if (!vd.Highlighted && !vd.Pressed)
					{
						grayButton = true;
					}
					else
					{
						grayButton = false;
					}

					ignoreLargeIconsMode = vd.IgnoreLargeIconsMode;
					szImage = InternalImages.GetSize(ignoreLargeIconsMode);

					// Centers the image without the odd-pixel adjustment used for caption buttons.
					nLenHeight = (rect.Height - szImage.Height) / 2;

					nGapBtnImgWidthPix = (rect.Width - szImage.Width) / 2;
					ptImage = new Point(rect.Left + nGapBtnImgWidthPix, rect.Top + nLenHeight);

					// drawing grip mark of calendar control with light update icon.
					if (vd.UIObject != null
						 && vd.UIObject.GetType().FullName.IndexOf("CalendarBar") != -1
						 && !vd.Highlighted)
					{
						InternalImages.Draw(vd.Graphics, vd.ImageID,
							 ptImage, IMAGE_STATE.ImageBlack, ignoreLargeIconsMode);
					}
					else
					{
						OnDrawInternalImageButtonIcon(vd, grayButton, ptImage);
					}

					break;

				default:
					base.OnDrawInternalImageButton(vd);
					break;
			}

		}

		/// <summary>
		/// Draws a floating bar caption from the mini border images and returns the caption text
		/// color for the active or inactive state.
		/// </summary>
		public override Color OnFillFloatingBarCaption(DrawControlBarCaptionDef vd)
		{
			if (!CanDrawImage())
			{
				return base.OnFillFloatingBarCaption(vd);
			}

			Rectangle rect = vd.RectArea;

			// Grows out over the border and then drops one border height, e.g. area (10,10,100,20)
			// with a 4×4 border becomes (6,6,108,28) and then 24 high, keeping the bottom border
			// off the caption.
			rect.Inflate(vd.BorderSize);
			rect.Height -= vd.BorderSize.Height;
			CtrlMiniBorderCaption.Draw(vd.Graphics, rect, 0);

			// The TB strip is one pixel narrower on each side and sits at the bottom of the
			// caption area, as tall as its image.
			rect.Inflate(-1, 0);

			Rectangle rectImage;
			rectImage = CtrlMiniBorderTB.Params.RectImage;
			rect.Y = rect.Bottom - rectImage.Height;

			rectImage = CtrlMiniBorderTB.Params.RectImage;
			rect.Height = rectImage.Height;
			CtrlMiniBorderTB.Draw(vd.Graphics, rect, 0);

			return vd.Active ? m_visualData.ClrCaptionText : m_visualData.ClrInactiveCaptionText;
		}

		/// <summary>
		/// Draws the side and bottom borders of a floating bar below its caption, using the main
		/// window side borders and the mini bottom border and strip.
		/// </summary>
		public override void OnDrawFloatingBarBorder(DrawControlBarBorderDef vd)
		{
			if (!CanDrawImage())
			{
				base.OnDrawFloatingBarBorder(vd);
				return;
			}

			Graphics g = vd.Graphics;
			Rectangle rect = vd.RectArea;

			// Skips the top border and caption, e.g. with a height of 200, a 4-pixel border and a
			// 20-pixel caption the area starts 24 lower and is 176 high.
			int cy = vd.BorderSize.Height + vd.CaptionRect.Height;

			// move to within boundary of border normal (no border)
			rect.Y += cy;
			rect.Height -= vd.BorderSize.Height;
			rect.Height -= vd.CaptionRect.Height;

			Rectangle rectTemp = rect;
			// The left strip is one border wide and stops above the bottom border so the corners
			// don't overlap.
			rectTemp.Width = vd.BorderSize.Width;
			rectTemp.Height -= vd.BorderSize.Height;
			CtrlMainBorderL.Draw(g, rectTemp, 0);

			rectTemp = rect;
			rectTemp.X = rectTemp.Right - vd.BorderSize.Width;
			rectTemp.Height -= vd.BorderSize.Height; // exclude overlap on bottom
			rectTemp.Width = vd.BorderSize.Width;
			CtrlMainBorderR.Draw(g, rectTemp, 0);

			// begin draw bottom border
			rect.Y = rectTemp.Bottom;
			// The bottom border starts where the right strip ends.
			rect.Height = vd.BorderSize.Height;
			CtrlMiniBorder.Draw(g, rect, 0);

			// begin draw TB border highlight
			rect.Inflate(-vd.BorderSize.Width, 0);
			// Shrinks by the border width and then widens by 2 on each side, so with a 4-pixel
			// border the strip is 2 pixels in from each edge.
			rect.Inflate(2, 0);

			Rectangle rectImage = CtrlMiniBorderTB.Params.RectImage;
			rect.Height = rectImage.Height;
			// Index 1 is the bottom variant of the strip; the caption uses index 0.
			CtrlMiniBorderTB.Draw(g, rect, 1);
		}


		/// <summary>
		/// Disabled items and items in customize mode get no highlight, and clrText is left as the
		/// caller passed it.
		/// </summary>
		public override void OnHighlightMenuItem(DrawButtonDef vd, ref System.Drawing.Color clrText)
		{
			if (!vd.IsDisabled && !vd.CustomizeMode)
			{
				base.OnHighlightMenuItem(vd, ref clrText);
			}
		}


		public override Color GetToolbarButtonTextColor(DrawButtonDef vd)
		{
			// A null UIObject throws here. Edit, combo and spin toolbar buttons draw their edit
			// part with the window text color, or gray when disabled.
			string name = vd.UIObject.GetType().FullName;

			if (name.IndexOf("ToolbarEditBoxButton") != -1
				|| name.IndexOf("ToolbarComboBoxButton") != -1
				|| name.IndexOf("ToolbarSpinButton") != -1)
			{
				// Only the edit part asks for this color: gray when disabled, the window text
				// otherwise; the other parts use the base color.
				if (vd.QueryColorForEditPart != false)
				{
					return vd.IsDisabled ? Color.Gray : m_visualData.ClrWindowText;
				}
			}

			return base.GetToolbarButtonTextColor(vd);
		}

		public override Color OnFillRibbonStatusBarPane(DrawButtonDef vd, bool isExtended)
		{
			// The status bar's face is light, where the toolbar's highlighted text (white on the
			// dark bars) doesn't read: a hovered pane keeps the status bar text.
			Color clrText = base.OnFillRibbonStatusBarPane(vd, isExtended);
			// Disabled panes keep the base color, so only enabled panes are switched to the status
			// bar text.
			return vd.IsDisabled ? clrText : ColorStatusBarText;
		}

		public override Color GetMenuItemTextColor(DrawButtonDef vd)
		{
			if (vd.IsDisabled)
			{
				// Disabled items use a fixed dark gray, whatever the style's TextDisabled entry
				// is.
				return Color.DarkGray;
			}
			else if (vd.Highlighted && vd.UIObject.GetType().Name == "ToolboxItem")
			{
				// A hovered toolbox item lies on the light highlight gradient, not on the menu's face.
				return m_visualData.ClrTextHilite;
			}
			else
			{
				// Customize mode shows the normal text even on a highlighted item.
				return vd.Highlighted && !vd.CustomizeMode ? ColorMenuTextHighlighted : ColorMenuText;
			}
		}

		public override Color GetGalleryCaptionTextColor()
		{
			// The gallery's captions and entries lie on the dark bar and menu faces.
			return m_visualData.ClrBarText;
		}

		public override void OnDrawMenuCheck(DrawButtonDef vd, Point pointCheck, IMAGES_IDS checkType)
		{
			// The check mark lies on the dark menu face, as the cascade arrows do: it takes their state.
			InternalImages.Draw(vd.Graphics, checkType, pointCheck,
				(IMAGE_STATE)GetCascadeMenuArrowState(ColorMenuText, vd.Highlighted, vd.Pressed, vd.IsDisabled), true);
		}

		/// <summary>
		/// Maps the arrow state: disabled gives gray, otherwise highlighted gives black (on the
		/// light highlight), otherwise white; clrText and pressed don't change the result, which is
		/// returned as an int for callers to cast back to IMAGE_STATE.
		/// </summary>
		public override int GetCascadeMenuArrowState(Color clrText,
			 [MarshalAs(UnmanagedType.U1)]bool hightlight,
			 [MarshalAs(UnmanagedType.U1)]bool pressed,
			 [MarshalAs(UnmanagedType.U1)]bool disabled)
		{
			IMAGE_STATE state = IMAGE_STATE.ImageWhite;

			if (disabled)
			{
				state = IMAGE_STATE.ImageGray;
			}
			else if (hightlight)
			{
				state = IMAGE_STATE.ImageBlack;
			}

			return (int)state;
		}

		/// <summary>
		/// Paints a commands list row: a selected row gets the highlight gradient and border and
		/// returns the highlighted menu text; any other row gets the window face with a
		/// toolbar-gradient image column and returns the window text.
		/// </summary>
		public override Color OnFillCommandsListBackground(VisualizationDefBase vd, bool selected, int imageWidth, bool ribbonApplication)
		{
			Rectangle rect = vd.RectArea;

			// 25430, wrongfully draw image background width
			imageWidth = GetMenuImageMargin() * 2 + imageWidth;

			if (selected)
			{
				int cx = rect.Width - 2;

				rect.Width = rect.Left + cx;
				rect.X = 1;

				Color clrDark = ColorHighlightGradientDark;
				Color clrLight = ColorHighlightGradientLight;
				Color clrBorder = ColorPressedButtonBorder;

				using (DrawManager dm = new DrawManager(vd.Graphics))
				{
					// draw selection circle
					dm.FillGradient(rect, clrDark, clrLight, true);
					dm.Draw3dRect(rect, clrBorder, clrBorder);

					return ColorMenuTextHighlighted;
				}
			}

			// Unselected rows start from the window brush over the whole row before the image
			// column is painted.
			vd.Graphics.FillRectangle(m_visualData.BrushWindow, rect);

			{
				Size sizeImage = GlobalVisualSettings.GetMenuImageSize(ribbonApplication);
				int nExtraRoom; // add a space for image to fill correctly box.
				nExtraRoom = (imageWidth - (GetMenuImageMargin() + sizeImage.Width));

				Rectangle rectImage;
				Color clrWindowText;

				// Fill image area

				rectImage = rect;
				// The image column is the left part of the row, imageWidth wide, in the toolbar
				// gradient colors.
				rectImage.Width = imageWidth;

				using (DrawManager dm = new DrawManager(vd.Graphics))
				{
					dm.FillGradient(rectImage, ColorToolBarGradientLight, ColorToolBarGradientDark, false);

					// Fill text rectangle
					clrWindowText = m_visualData.ClrWindowText;

					return clrWindowText;
				}
			}
		}

		/// <summary>
		/// Caption button size comes from the background image size: tool windows use the small
		/// back renderer, other windows the normal one, or the close one for the close button.
		/// </summary>
		public override Size GetCaptionButtonSize(Form form, FenvaVo.Shared.Win32.HitTest htButton)
		{
			Size szBorder = new Size(1, 1);

			switch (form.FormBorderStyle)
			{
				case FormBorderStyle.SizableToolWindow:
				case FormBorderStyle.FixedToolWindow:
					szBorder = CtrlSysBtnBack_Small.Images.ImageSize;

					break;

				default:
					{
						if (htButton != FenvaVo.Shared.Win32.HitTest.CloseHoverButton)
						{
							szBorder = CtrlSysBtnBack_Normal.Images.ImageSize;
						}
						else
						{
							szBorder = CtrlSysBtnBackClose_Normal.Images.ImageSize;
						}

						break;
					}
			}

			return szBorder;
		}

		/// <summary>
		/// Tool window buttons are pushed down by the border height; all other forms use one pixel.
		/// </summary>
		public override int GetCaptionButtonTopOffset(Form form, Size borderSize)
		{
			switch (form.FormBorderStyle)
			{
				case FormBorderStyle.SizableToolWindow:
				case FormBorderStyle.FixedToolWindow:
					int nWidth = (borderSize.Height);
					return nWidth;

				default:
					return 1;
			}
		}

		/// <summary>
		/// Page buttons get a two-tone frame, toolbar light and bottom line colors, when idle and a
		/// single menu item border color when highlighted; without images the base draws it.
		/// </summary>
		public override void OnDrawOutlookPageButtonBorder(DrawButtonDef vd)
		{
			if (!CanDrawImage())
			{
				base.OnDrawOutlookPageButtonBorder(vd);
			}
			else
			{
				Rectangle rect;

				using (DrawManager dm = new DrawManager(vd.Graphics))
				{
					// no highlight
					if (!vd.Highlighted)
					{
						rect = vd.RectArea;

						dm.Draw3dRect(rect, ColorToolBarGradientLight, ColorToolBarBottomLine);
					}
					else
					{
						rect = vd.RectArea;

						dm.Draw3dRect(rect, ColorMenuItemBorder, ColorMenuItemBorder);
					}
				}
			}
		}

		/// <summary>
		/// Outlook bar items use white text, as they lie on the dark bars.
		/// </summary>
		public override Color GetOutlookBarItemtextColor()
		{
			return Color.White;
		}

		/// <summary>
		/// After the base caption, draws a frame in the bottom line color one pixel taller, so its
		/// bottom edge falls just below the caption as a separator.
		/// </summary>
		public override void OnDrawTasksGroupCaption(DrawTasksGroupDef vd)
		{
			Rectangle rect;

			base.OnDrawTasksGroupCaption(vd);

			// bottom separator

			rect = vd.RectArea;

			using (DrawManager dm = new DrawManager(vd.Graphics))
			{
				rect.Height += 1;
				dm.Draw3dRect(rect, ColorToolBarBottomLine, ColorToolBarBottomLine);
			}
		}

		public override System.Drawing.Color GetPropListGroupTextColor([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]bool useControlBarColors)
		{
			// Group text is black unless control bar colors are in use, when it takes the bar
			// text.
			if (!useControlBarColors)
			{
				return Color.Black;
			}
			else
			{
				return m_visualData.ClrBarText;
			}
		}

		public override System.Drawing.Color GetPropListDescriptionColor()
		{
			// Property list descriptions are drawn in white.
			return Color.White;
		}

		// created for initializing the tab strip colors after loading style
		public override void InitDefaultTabStripColors()
		{
			// Builds three tab item color sets on one scratch object: inactive gets the toolbar
			// gradient, bar text and Tab3DDarkShadow outer frame; selected then swaps in the
			// caption bar dark back and Tab3DFace frame; highlighted swaps in the bar face and
			// Tab3DDarkShadow frame, keeping the inactive fore and inner colors.
			m_tabStripColorsDefault = new TabStripColorDef();

			// Tab Stip Colors and fonts
			TabBackColorDef backColor = new TabBackColorDef(ColorToolBarGradientLight, ColorToolBarGradientDark, true);

			m_tabStripColorsDefault.BackColors = backColor;

			// Inactive tab item:
			TabItemColorDef inactiveTabItemColors = new TabItemColorDef();
			TabBackColorDef backTabItemColors = new TabBackColorDef(ColorToolBarGradientLight, ColorToolBarGradientDark, true);

			inactiveTabItemColors.BackColors = backTabItemColors;
			inactiveTabItemColors.ForeColor = m_visualData.ClrBarText;

			TabItemFrameColorDef tabItemFrameColorInner = new TabItemFrameColorDef(Color.Empty);
			inactiveTabItemColors.InnerFrameColors = tabItemFrameColorInner;

			TabItemFrameColorDef tabItemFrameColorOuter = new TabItemFrameColorDef(ColorTab3DDarkShadow);
			inactiveTabItemColors.OuterFrameColors = tabItemFrameColorOuter;

			m_tabStripColorsDefault.InactiveTabColors = new TabItemColorDef(inactiveTabItemColors);

			// Selected tab item:
			TabBackColorDef backColorSel = new TabBackColorDef(ColorCaptionBarGradientDark);
			inactiveTabItemColors.BackColors = backColorSel;

			TabItemFrameColorDef tabItemFrameColorOuter3D = new TabItemFrameColorDef(ColorTab3DFace);
			inactiveTabItemColors.OuterFrameColors = tabItemFrameColorOuter3D;

			m_tabStripColorsDefault.SelectedTabColors = new TabItemColorDef(inactiveTabItemColors);


			// Highlighted tab item:
			TabBackColorDef backColorHighlighted = new TabBackColorDef(m_visualData.ClrBarFace);
			inactiveTabItemColors.BackColors = backColorHighlighted;

			TabItemFrameColorDef tabItemFrameColorOuter3D2 = new TabItemFrameColorDef(ColorTab3DDarkShadow);
			inactiveTabItemColors.OuterFrameColors = tabItemFrameColorOuter3D2;

			m_tabStripColorsDefault.HighlightedTabColors = new TabItemColorDef(inactiveTabItemColors);
		}

		public override void InitWinXPButtonsTabStripColors()
		{
			// Rebuilds the defaults first so the XP set starts from the current palette.
			InitDefaultTabStripColors();

			// this m_tabStripColorsDefault is now a copy of data memb variable
			m_tabStripColorsWinXPButtons = new TabStripColorDef(m_tabStripColorsDefault);

			// Without visual styles the XP set keeps the default text colors.
			if (!VisualStyleRenderer.IsSupported)
			{
				return;
			}

			// Takes the text colors of the system tab item in its normal, hot and pressed states
			// for the inactive, highlighted and selected tabs.
			VisualStyleRenderer renderer = new VisualStyleRenderer(VisualStyleElement.Tab.TabItem.Normal);
			Color clrInactiveText = renderer.GetColor(ColorProperty.TextColor);

			renderer = new VisualStyleRenderer(VisualStyleElement.Tab.TabItem.Hot);
			Color clrHotText = renderer.GetColor(ColorProperty.TextColor);

			renderer = new VisualStyleRenderer(VisualStyleElement.Tab.TabItem.Pressed);
			Color clrSelText = renderer.GetColor(ColorProperty.TextColor);

			TabItemColorDef tabItemColors = new TabItemColorDef();
			TabItemColorDef inactiveTabItemColors = null, highlightedTabItemColors = null, selectedTabItemColors = null;

			// Inactive tabe item:

			inactiveTabItemColors = m_tabStripColorsWinXPButtons.InactiveTabColors;
			// One scratch set is loaded from each state, given its new text color and passed to a
			// new TabItemColorDef before being stored back.
			tabItemColors.op_Assign(inactiveTabItemColors);
			tabItemColors.ForeColor = clrInactiveText;

			inactiveTabItemColors = new TabItemColorDef(tabItemColors);
			m_tabStripColorsWinXPButtons.InactiveTabColors = inactiveTabItemColors;

			// Highlighted tab item
			highlightedTabItemColors = m_tabStripColorsWinXPButtons.HighlightedTabColors;
			tabItemColors.op_Assign(highlightedTabItemColors);
			tabItemColors.ForeColor = clrHotText;

			highlightedTabItemColors = new TabItemColorDef(tabItemColors);
			m_tabStripColorsWinXPButtons.HighlightedTabColors = highlightedTabItemColors;


			// Selected tab item
			selectedTabItemColors = m_tabStripColorsWinXPButtons.SelectedTabColors;
			tabItemColors.op_Assign(selectedTabItemColors);
			tabItemColors.ForeColor = clrSelText;

			selectedTabItemColors = new TabItemColorDef(tabItemColors);
			m_tabStripColorsWinXPButtons.SelectedTabColors = selectedTabItemColors;

		}

		/// <summary>
		/// Keeps the base flat tab colors but gives all three tab states the button text color.
		/// </summary>
		public override void InitFlatTabStripColors()
		{
			// tab stip

			base.InitFlatTabStripColors();

			// separator highlighted

			Color clrText = m_visualData.ClrBtnText;

			TabItemColorDef tabItemColors = new TabItemColorDef();
			TabItemColorDef inactiveTabItemColors = null, highlightedTabItemColors = null, selectedTabItemColors = null;

			// Inactive tabe item:

			inactiveTabItemColors = m_tabStripColorsFlat.InactiveTabColors;
			tabItemColors.op_Assign(inactiveTabItemColors);
			tabItemColors.ForeColor = clrText;

			inactiveTabItemColors = new TabItemColorDef(tabItemColors);
			m_tabStripColorsFlat.InactiveTabColors = inactiveTabItemColors;

			// Highlighted tab item
			highlightedTabItemColors = m_tabStripColorsFlat.HighlightedTabColors;
			tabItemColors.op_Assign(highlightedTabItemColors);
			tabItemColors.ForeColor = clrText;

			highlightedTabItemColors = new TabItemColorDef(tabItemColors);
			m_tabStripColorsFlat.HighlightedTabColors = highlightedTabItemColors;


			// Selected tab item
			selectedTabItemColors = m_tabStripColorsFlat.SelectedTabColors;
			tabItemColors.op_Assign(selectedTabItemColors);
			tabItemColors.ForeColor = clrText;

			selectedTabItemColors = new TabItemColorDef(tabItemColors);
			m_tabStripColorsFlat.SelectedTabColors = selectedTabItemColors;
		}

		/// <summary>
		/// Drops the bottom border, which tabs don't use, and draws the outer border in the tab
		/// face color.
		/// </summary>
		public override void OnDrawObjectBorder(DrawObjectBorderDef vd)
		{
			// tabs
			vd.BorderSize.Bottom = 0;

			vd.BorderColorOuter = ColorTab3DFace;

			base.OnDrawObjectBorder(vd);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsDisabledMenuItemEbmoss()
		{
			// Disabled menu items are not drawn embossed.
			return false;
		}

		/// <summary>
		/// Tooltips use a bold label with a description up to 200 wide, square corners and no
		/// separator, white text on a gray gradient with a black border.
		/// </summary>
		public override void GetToolTipColors(ToolTipColorsDef colors)
		{
			colors.BoldLabel = true;
			colors.DrawDescription = true;
			colors.MaxDescriptionWidth = 200;
			colors.RoundedCorners = false;
			colors.GradientAngle = 90.0F;
			colors.DrawSeparator = false;
			colors.DrawImage = true;

			Color foreColor = Color.White;
			colors.ForeColor = foreColor;

			Color descrColor = Color.White;
			colors.DescriptionForeColor = descrColor;

			Color borderColor = Color.Black;
			colors.BorderColor = borderColor;

			Color backColor = Color.FromArgb(140, 141, 144);
			colors.BackColor = backColor;

			Color gradientColor = Color.FromArgb(91, 92, 96);
			colors.GradientColor = gradientColor;
		}

		/// <summary>
		/// Draws combo and edit borders: the customize dialog gets a light gray frame; smart
		/// (ribbon) mode gets the ribbon edit border and returns; a standard combo gets a frame
		/// only when highlighted, dropped down, disabled or in menu mode.
		/// </summary>
		public override void OnDrawComboBorder(DrawButtonDef vd)
		{
			if (!CanDrawImage())
			{
				base.OnDrawComboBorder(vd);
				return;
			}

			Color clrBorder;
			Rectangle rect;

			// --------------------
			// Ribbon combo box
			// --------------------

			if (vd.CustomizeDialog)
			{
				using (DrawManager dm = new DrawManager(vd.Graphics))
				{
					Color clrLight = System.Drawing.Color.LightGray;
					Color clrDark = System.Drawing.Color.LightGray;

					rect = vd.RectArea;
					dm.Draw3dRect(rect, clrLight, clrDark);
				}
			}

			// Ribbon edit boxes, spin and combo
			if (vd.SmartMode)
			{
				rect = vd.RectArea;

				if (vd.IsDisabled)
				{
					clrBorder = ColorRibbonEditBorderDisabled;
				}
				else
				{
					clrBorder = ColorRibbonEditBorder;
				}

				using (DrawManager dm = new DrawManager(vd.Graphics))
				{
					dm.Draw3dRect(rect, clrBorder, clrBorder);
				}

				return;
			}

			// --------------------
			// Standard combo box
			// --------------------

			if (vd.Highlighted || vd.IsDroppedDown || vd.IsDisabled ||
				 vd.ButtonMode == ToolBarButtonMode.Menu)
			{
				rect = vd.RectArea;

				// Precedence: disabled, then dropped down (pressed color), then highlighted; the
				// menu item border is left only for an idle button in menu mode.
				clrBorder = ColorMenuItemBorder;

				if (vd.IsDisabled)
				{
					clrBorder = ColorComboBorderDisabled;
				}
				else if (vd.Highlighted || vd.IsDroppedDown)
				{
					clrBorder = vd.IsDroppedDown ?
						 ColorComboBorderPressed : ColorComboBorderHighlighted;
				}

				using (DrawManager dm = new DrawManager(vd.Graphics))
				{
					dm.Draw3dRect(rect, clrBorder, clrBorder);
				}
			}
		}
		#endregion Overrides

		#region Helper
		/// <summary>
		/// Maps a caption hit-test to an internal image: the help and maximize cases choose by
		/// window state, close maps to the MDI close image, and anything else gives Undefined.
		/// </summary>
		private IMAGES_IDS HitTestToImageID(FenvaVo.Shared.Win32.HitTest ht,
			 [MarshalAs(UnmanagedType.U1)]bool isMaximized,
			 [MarshalAs(UnmanagedType.U1)]bool isMinimized)
		{
			switch (ht)
			{
				case FenvaVo.Shared.Win32.HitTest.HelpHoverButton: // reserved for template

					if (isMinimized)
					{
						return IMAGES_IDS.ImageMdiMaximize;
					}
					else
					{
						return IMAGES_IDS.ImageMdiMinimize;
					}

				case FenvaVo.Shared.Win32.HitTest.MaximizeHoverButton:

					if (isMaximized)
					{
						return IMAGES_IDS.ImageMdiMaximize;
					}
					else
					{
						return IMAGES_IDS.ImageMdiRestore;
					}

				case FenvaVo.Shared.Win32.HitTest.CloseHoverButton:
					return IMAGES_IDS.ImageMdiClose;

				default:
					break;
			}

			// Unhandled hit tests give Undefined.
			return IMAGES_IDS.Undefined;

		}
		#endregion

		#region IDisposable Members
		/// <summary>
		/// The attribute lets this method's handlers see corrupted-state exceptions; the nested
		/// finally blocks make each later dispose step run even when an earlier one throws.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
		{
			if (disposing)
			{
				try
				{
					ReleaseResources();
				}
				finally
				{
					try
					{
						// The base is disposed before the renderers owned here, which follow in
						// reverse order of their declaration.
						base.Dispose(true);
					}
					finally
					{
						try
						{
							((IDisposable)(CtrlSysBtn_Normal)).Dispose();
						}
						finally
						{
							try
							{
								((IDisposable)(CtrlSysBtnClose_Normal)).Dispose();
							}
							finally
							{
								try
								{
									((IDisposable)(CtrlSysBtnBackClose_Normal)).Dispose();
								}
								finally
								{
									try
									{
										((IDisposable)(CtrlMainBorderTB)).Dispose();
									}
									finally
									{
										try
										{
											((IDisposable)(CtrlMainBorderR)).Dispose();
										}
										finally
										{
											try
											{
												((IDisposable)(CtrlMainBorderL)).Dispose();
											}
											finally
											{
												try
												{
													((IDisposable)(CtrlMiniBorder)).Dispose();
												}
												finally
												{
													try
													{
														((IDisposable)(CtrlMiniBorderTB)).Dispose();
													}
													finally
													{
														try
														{
															((IDisposable)(CtrlMiniBorderCaption)).Dispose();
														}
														finally
														{
															((IDisposable)(CtrlMiniSysBtn)).Dispose();
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			else
			{
				// On the finalizer path only the base runs; the managed renderers are not touched.
				base.Dispose(false);
			}
		}
		#endregion IDisposable
	}
}
