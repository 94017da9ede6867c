/*
 * Builds the 2007 visual theme from a single style XML string stored as a resource in the current
 * style assembly. OnUpdateSystemColors first clears state and lets the base class set defaults,
 * then loads the style assembly. It walks the XML's top-level elements in document order. Each
 * recognised section fills colours, brushes, pens, image lists and control renderers on this class
 * and on m_visualData. Most colour reads pass a fallback: the field's current value, a colour
 * resolved earlier in the same pass, or Color.Empty. That makes the order of sections, and of
 * reads within a section, decide which value wins. After the walk, tab colours are derived,
 * default tab strip colours are set up and m_loaded is set.
 */
using FenvaVo.Shared;
using System;
using System.Drawing;
using System.Resources;
using System.Xml;

namespace FenvaVo.Visualization
{
    public partial class VisualManager2007 : VisualManager2003
    {

        /// <summary>
        /// Rebuilds every theme colour, brush, pen, image and renderer from the embedded style XML.
        /// Fallback values come from whatever the base class set or an earlier element already
        /// read.
        /// </summary>
        protected override void OnUpdateSystemColors()
        {
            // CleanUp runs before the base refresh so the base and the loop below start from a
            // cleared state.
            CleanUp();

            // The base class fills the defaults that nearly every ReadColorValue call below falls
            // back to, so it must run before the XML is read.
            base.OnUpdateSystemColors();

            // Set after the base call so this value replaces any depth the base class assigned.
            MenuShadowDepth = 4;

            // The style assembly must be loaded first, because every ResourceManager and renderer
            // below reads from m_currentStyleAssembly.
            LoadStyleAssembly();

            // The base name given to ResourceManager must match how the style resources were
            // embedded in m_currentStyleAssembly. If no resource set exists under that name,
            // ResourceManager.GetObject throws MissingManifestResourceException instead of
            // returning null.
            ResourceManager manager = new ResourceManager(
                BuildResourceName(GlobalUtils.ResourceName_Style), m_currentStyleAssembly);

            // The whole theme comes from this single XML string; every image resource name below
            // is built relative to the same style.
            string xml = (string)manager.GetObject("StyleXml");
            // Every resource base name is built once, before parsing. A branch then only picks the
            // base name it needs, and several branches can share one name. Each is passed to
            // ConstructControlRendererParams or ReadImageListEx together with a specific image
            // resource name.
            string resourceName_PopupBar = BuildResourceName(GlobalUtils.ResourceName_PopupBar);
            string resourceName_Toolbar = BuildResourceName(GlobalUtils.ResourceName_Toolbar);
            string resourceName_MenuBar = BuildResourceName(GlobalUtils.ResourceName_MenuBar);
            // Used only inside BARS, for the status bar background, its extended background, the
            // pane border images and the size grip images.
            string resourceName_StatusBar = BuildResourceName(GlobalUtils.ResourceName_StatusBar);
            // Used by the three MAINWND border renderers: the caption border, the main border and
            // the MDI child border.
            string resourceName_MainWnd = BuildResourceName(GlobalUtils.ResourceName_MainWnd);
            // Used only in MAINWND, both as the base name of managerCaption and as the base name
            // given to the two SysBtn_Back renderers.
            string resourceName_AppCaption = BuildResourceName(GlobalUtils.ResourceName_AppCaption);
            // Shared by the COMBO branch and the RIBBON branch. Both build a combo button renderer
            // with ResourceName_ComboBoxBtn, each from its own XML node.
            string resourceName_ComboBox = BuildResourceName(GlobalUtils.ResourceName_ComboBox);
            // Base name for most ribbon buttons: scroll, launch, group, menu, check, gallery, main
            // and status pane buttons. Panels, borders and backgrounds use
            // resourceName_Ribbon_Ctrl instead.
            string resourceName_Ribbon_Btn = BuildResourceName(GlobalUtils.ResourceName_RibbonButtons);
            string resourceName_Ribbon_Ctrl = BuildResourceName(GlobalUtils.ResourceName_RibbonControl);
            // Used only in the OUTLOOK branch, for the page button and bar backgrounds.
            string resourceName_Outlook = BuildResourceName(GlobalUtils.ResourceName_OutlookWnd);
            // Used only in RIBBON, for the slider thumb, plus and minus renderers under the STATUS
            // node.
            string resourceName_TrackBar = BuildResourceName(GlobalUtils.ResourceName_TrackBar);
            string resourceName_ProgressBar = BuildResourceName(GlobalUtils.ResourceName_ProgressBar);
            // Built from GlobalUtils.ResourceName_TrackPane. Only the TASK branch uses it, for its
            // scroll button renderer.
            string resourceName_TaskPane = BuildResourceName(GlobalUtils.ResourceName_TrackPane);
            // Used for the context panel backgrounds and the context separator. Each context
            // colour builds its own resource name inside the loop, from
            // ResourceName_RibbonContext, instead of using this one.
            string resourceName_RibbonContextPanel = BuildResourceName(GlobalUtils.ResourceName_RibbonContext);

            // LoadXml parses the whole string at once; malformed XML raises XmlException out of
            // this method. CleanUp and the base refresh have already run by then, so no section of
            // the new style is applied.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            // DocumentElement is the single root element; each theme section is one of its direct
            // children.
            XmlElement root = doc.DocumentElement;

            // An XML document with no root element loads nothing, and m_loaded stays unset.
            if (root == null)
            {
                // Returning here also skips the tab colour derivation and
                // InitDefaultTabStripColors at the end. The object keeps whatever CleanUp and the
                // base call left.
                return;
            }

            // Top-level elements are handled in document order. A section that reads colours from
            // an earlier section only sees them if that section appears first in the XML;
            // otherwise it sees the base defaults.
            XmlNode node = root.FirstChild;

            // Only direct children of the root are visited; each branch looks up its own nested
            // elements. Comment and text nodes are visited too, but their names, such as #comment,
            // match no branch, so nothing is done for them.
            while (node != null)
            {
                // Branches compare this name with == against constants and literals, so the match
                // is ordinal and case-sensitive.
                string name = node.Name;

                if (name == GlobalUtils.XmlElement_GLOBALS)
                {
                    // Each read keeps the current value when the XML element is absent, so a
                    // partial GLOBALS section only overrides what it names.
                    m_visualData.ClrBarText = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_BarText, m_visualData.ClrBarText);

                    // The bar face colour feeds BrushBarFace right after this. A style that omits
                    // the face colour still gets a fresh brush in the current colour.
                    m_visualData.ClrBarFace = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_BarFace, m_visualData.ClrBarFace);
                    // A new brush is made after each colour read so the brush always matches the
                    // colour just loaded.
                    m_visualData.BrushBarFace = new SolidBrush(m_visualData.ClrBarFace);

                    // Active caption colour and brush are read together, like the bar face, so the
                    // brush never lags behind the colour.
                    m_visualData.ClrActiveCaption = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_ActiveCaption, m_visualData.ClrActiveCaption);
                    m_visualData.BrushActiveCaption = new SolidBrush(m_visualData.ClrActiveCaption);

                    // CaptionText later also serves as the fallback for the active title text in
                    // MAINWND. It is read here before the inactive caption text is seeded from it.
                    m_visualData.ClrCaptionText = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_CaptionText, m_visualData.ClrCaptionText);
                    // Seeds the inactive caption text from the active one. The read below then
                    // only replaces it when the XML names an inactive colour.
                    m_visualData.ClrInactiveCaptionText = m_visualData.ClrCaptionText;

                    // Only the inactive caption background is read here. Its text colour is read
                    // separately below, after the seed from the active text.
                    m_visualData.ClrInactiveCaption = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_InactiveCaption, m_visualData.ClrInactiveCaption);
                    m_visualData.BrushInactiveCaption = new SolidBrush(m_visualData.ClrInactiveCaption);

                    // Example: a GLOBALS section that names CaptionText but no InactiveCaptionText
                    // ends with both text colours equal. The seed above made the fallback the
                    // active value.
                    m_visualData.ClrInactiveCaptionText = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_InactiveCaptionText, m_visualData.ClrInactiveCaptionText);

                    // The shadow, dark shadow and light colours are stored without a matching
                    // brush or pen here. Code that draws with them builds its own objects from
                    // these fields.
                    m_visualData.ClrBarShadow = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_BarShadow, m_visualData.ClrBarShadow);
                    m_visualData.ClrBarDkShadow = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_BarDkShadow, m_visualData.ClrBarDkShadow);
                    m_visualData.ClrBarLight = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_BarLight, m_visualData.ClrBarLight);

                    // The fallback is the previous brush colour, or Color.Empty on first load when
                    // no brush exists yet.
                    BrushFloatToolBarBorder = new SolidBrush(
                        GlobalUtils.ReadColorValue(node, GlobalUtils.XmlElement_FloatToolBarBorder, BrushFloatToolBarBorder != null ? BrushFloatToolBarBorder.Color : Color.Empty));
                    // The highlight gradient pairs each fall back only to their own previous
                    // value. No pair is derived from another, so a style that names one pair
                    // leaves the other pairs as they were.
                    ColorHighlightGradientDark = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_HighlightGradientDark, ColorHighlightGradientDark);
                    ColorHighlightGradientLight = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_HighlightGradientLight, ColorHighlightGradientLight);
                    // The down-state pair is read separately from the hover pair, with the same
                    // fallback rule.
                    ColorHighlightDnGradientDark = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_HighlightDnGradientDark, ColorHighlightDnGradientDark);
                    ColorHighlightDnGradientLight = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_HighlightDnGradientLight, ColorHighlightDnGradientLight);
                    // The checked-state pair follows the same rule as the two pairs above.
                    ColorHighlightCheckedGradientDark = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_HighlightCheckedGradientDark, ColorHighlightCheckedGradientDark);
                    ColorHighlightCheckedGradientLight = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_HighlightCheckedGradientLight, ColorHighlightCheckedGradientLight);
                    // Pressed button border, read with its own previous value as fallback; nothing
                    // else in this method reads it.
                    ColorPressedButtonBorder = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_PressedButtonBorder, ColorPressedButtonBorder);

                    // The menu border has no XML entry of its own and always follows the floating
                    // toolbar border read above. This line must stay after that read.
                    ColorMenuBorder = BrushFloatToolBarBorder.Color;

                    // ClrHilite read here also serves later as the fallback for ColorEditSelection
                    // in EDIT and for the combo button gradient in COMBO, when those sections come
                    // after GLOBALS.
                    m_visualData.ClrHilite = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_Highlight, m_visualData.ClrHilite);
                    // BrushHilite is rebuilt from the colour just read, so highlight painting uses
                    // the style's colour.
                    m_visualData.BrushHilite = new SolidBrush(m_visualData.ClrHilite);
                    // Highlight text has no brush here; only the colour is stored.
                    m_visualData.ClrTextHilite = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_HighlightText, m_visualData.ClrTextHilite);

                    // Falls back to black rather than to the previous value, so a missing entry
                    // resets the shadow colour on every load.
                    ColorMenuShadowBase = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_MenuShadowColor, Color.Black);
                }
                else if (name == "MAINWND")
                {
                    // The MAINWND branch indexes the caption and its Buttons, Normal and Small
                    // children without null checks. A style missing any of them throws here.
                    XmlNode nodeMainCaption = node[GlobalUtils.Style_MAINWND_Caption];
                    // The caption border is read from the caption node, while the main and MDI
                    // borders below are read from the MAINWND node itself. The same Style_Border
                    // element name therefore yields two different renderers.
                    CtrlMainBorderCaption.Create(
                        GlobalUtils.ConstructControlRendererParams(
                        nodeMainCaption,
                        GlobalUtils.Style_Border,
                        m_currentStyleAssembly,
                        resourceName_MainWnd,
                        GlobalUtils.ResourceName_MainWnd_BorderCaption));

                    // Same element name and resource base as the caption border above, but one
                    // level up in the XML and with a different image resource,
                    // ResourceName_MainWnd_Border.
                    CtrlMainBorder.Create(
                        GlobalUtils.ConstructControlRendererParams(
                        node,
                        GlobalUtils.Style_Border,
                        m_currentStyleAssembly,
                        resourceName_MainWnd,
                        GlobalUtils.ResourceName_MainWnd_Border));

                    // The MDI child border uses its own element, Style_BorderMDIChild, under
                    // MAINWND, together with its own image resource.
                    CtrlMdiBorder.Create(
                        GlobalUtils.ConstructControlRendererParams(
                        node,
                        GlobalUtils.Style_BorderMDIChild,
                        m_currentStyleAssembly,
                        resourceName_MainWnd,
                        GlobalUtils.ResourceName_MainWnd_BorderMDIChild));

                    // The fallback is Color.Empty, not the previous value, so a style without a
                    // client-area colour clears it on every load.
                    ColorMainClientArea = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.Style_MainClientArea, Color.Empty);

                    // The Buttons node under the caption holds both the normal and the small
                    // system button descriptions; both size nodes below are taken from it.
                    XmlNode closestButtons = nodeMainCaption[GlobalUtils.Style_MAINWND_Buttons];

                    // The normal-size node supplies the nonclient button size here and the icon
                    // size further down.
                    XmlNode buttonNormalSize = closestButtons[GlobalUtils.Style_MAINWND_ButtonsNormal];
                    // FirstChild.Value assumes the size element holds a text node.
                    this.szNcButtonNormal = GlobalUtils.StringToSize(
                        buttonNormalSize[GlobalUtils.XmlElement_ConstSize].FirstChild.Value);

                    // The small-size node is looked up now, but its icon size is only read after
                    // the normal buttons are fully set.
                    XmlNode buttonSmallSize = closestButtons[GlobalUtils.Style_MAINWND_ButtonsSmall];
                    // StringToSize converts the element's text into a Size; the text format is
                    // whatever that helper accepts.
                    this.szNcButtonSmall = GlobalUtils.StringToSize(
                        buttonSmallSize[GlobalUtils.XmlElement_ConstSize].FirstChild.Value);

                    // A separate ResourceManager over the app caption resources. The eight system
                    // button bitmaps below are fetched from it by name.
                    ResourceManager managerCaption = new ResourceManager(resourceName_AppCaption, m_currentStyleAssembly);

                    // This icon size becomes the ImageSize of all four normal buttons. It is read
                    // before the images are assigned.
                    Size sbIconSize = GlobalUtils.StringToSize(
                        buttonNormalSize[GlobalUtils.XmlElement_IconSize].FirstChild.Value);

                    // All four normal-size system buttons share one orientation, one image size
                    // and one backing resource manager.
                    SysBtnClose_Normal.Vertical =
                        SysBtnRestore_Normal.Vertical =
                        SysBtnMaximize_Normal.Vertical =
                        SysBtnMinimize_Normal.Vertical = true;


                    // A chained assignment: the value of the rightmost expression is copied into
                    // all four ImageSize properties.
                    SysBtnClose_Normal.ImageSize =
                        SysBtnRestore_Normal.ImageSize =
                        SysBtnMaximize_Normal.ImageSize =
                        SysBtnMinimize_Normal.ImageSize = sbIconSize;

                    // The "as Bitmap" casts leave the image null when the resource is missing or
                    // is not a bitmap.
                    SysBtnClose_Normal.Image = managerCaption.GetObject("SysBtn_Close") as Bitmap;
                    // Restore, maximize and minimize use the same resource manager and the same
                    // "as Bitmap" rule as the close button.
                    SysBtnRestore_Normal.Image = managerCaption.GetObject("SysBtn_Restore") as Bitmap;
                    SysBtnMaximize_Normal.Image = managerCaption.GetObject("SysBtn_Maximize") as Bitmap;
                    SysBtnMinimize_Normal.Image = managerCaption.GetObject("SysBtn_Minimize") as Bitmap;

                    // The normal and small backgrounds use the same "SysBtn_Back" resource and
                    // differ only in the XML element that describes them.
                    CtrlSysBtnBack_Normal.Create(
                        GlobalUtils.ConstructControlRendererParams(
                        closestButtons,
                        GlobalUtils.Style_MAINWND_ButtonsNormal,
                        m_currentStyleAssembly,
                        resourceName_AppCaption,
                        "SysBtn_Back"));

                    // sbIconSize is reused: from here on it holds the small icon size, so the
                    // normal buttons must be fully set above this line.
                    sbIconSize = GlobalUtils.StringToSize(
                        buttonSmallSize[GlobalUtils.XmlElement_IconSize].FirstChild.Value);

                    // The four small buttons receive the small icon size now held in sbIconSize.
                    SysBtnClose_Small.ImageSize =
                        SysBtnRestore_Small.ImageSize =
                        SysBtnMaximize_Small.ImageSize =
                        SysBtnMinimize_Small.ImageSize = sbIconSize;

                    // Like the normal buttons, the small ones are marked vertical in a single
                    // chained assignment.
                    SysBtnClose_Small.Vertical =
                        SysBtnRestore_Small.Vertical =
                        SysBtnMaximize_Small.Vertical =
                        SysBtnMinimize_Small.Vertical = true;

                    // Small button images use the same names as the normal ones with an "_S"
                    // suffix, looked up in the same caption resource manager.
                    SysBtnClose_Small.Image = managerCaption.GetObject("SysBtn_Close_S") as Bitmap;
                    SysBtnRestore_Small.Image = managerCaption.GetObject("SysBtn_Restore_S") as Bitmap;
                    SysBtnMaximize_Small.Image = managerCaption.GetObject("SysBtn_Maximize_S") as Bitmap;
                    SysBtnMinimize_Small.Image = managerCaption.GetObject("SysBtn_Minimize_S") as Bitmap;

                    // Same "SysBtn_Back" resource as the normal background, but the parameters
                    // come from the small-size element.
                    CtrlSysBtnBack_Small.Create(
                        GlobalUtils.ConstructControlRendererParams(
                        closestButtons,
                        GlobalUtils.Style_MAINWND_ButtonsSmall,
                        m_currentStyleAssembly,
                        resourceName_AppCaption,
                        "SysBtn_Back"));

                    // Title text falls back to the caption text colours read in GLOBALS.
                    ColorActiveTitleText = GlobalUtils.ReadColorValue(
                        nodeMainCaption, GlobalUtils.XmlElement_ActiveTitleText, m_visualData.ClrCaptionText);
                    // Inactive title text falls back to ClrInactiveCaptionText. After GLOBALS,
                    // that is either the style's inactive text or the copy of the active caption
                    // text.
                    ColorInactiveTitleText = GlobalUtils.ReadColorValue(
                        nodeMainCaption, GlobalUtils.XmlElement_InactiveTitleText, m_visualData.ClrInactiveCaptionText);
                    // Centred caption text is on by default; a style has to name the element to
                    // turn it off.
                    CenterText = GlobalUtils.ReadBoolValue(nodeMainCaption, GlobalUtils.XmlElement_TextCenter, true);
                }
                else if (name == "MENU")
                {
                    // ColorMenuLight is read first, because the rarely-used colour below falls
                    // back to it.
                    ColorMenuLight = GlobalUtils.ReadColorValue(node, GlobalUtils.XmlElement_Light, ColorMenuLight);
                    // The menu light brush is rebuilt from the colour just read.
                    BrushMenuLight = new SolidBrush(ColorMenuLight);

                    // Falls back to the menu light colour just read, not to the previous
                    // rarely-used colour.
                    ColorMenuRarelyUsed = GlobalUtils.ReadColorValue(node, GlobalUtils.XmlElement_Rarely, ColorMenuLight);
                    // Example: a MENU section with Light but no Rarely gives both brushes the same
                    // colour.
                    BrushMenuRarelyUsed = new SolidBrush(ColorMenuRarelyUsed);

                    // Each separator colour gets its own pen right after it is read, so the pens
                    // match the current style.
                    ColorSeparator1 = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_Separator1, ColorSeparator1);
                    PenSeparator = new Pen(ColorSeparator1);

                    // The second separator colour and PenSeparator2 follow the same rule as the
                    // first.
                    ColorSeparator2 = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_Separator2, ColorSeparator2);
                    PenSeparator2 = new Pen(ColorSeparator2);

                    // The group background colour and its brush are read as a pair, with the
                    // previous colour as fallback.
                    ColorGroupBack = GlobalUtils.ReadColorValue(node, GlobalUtils.XmlElement_GroupBackground, ColorGroupBack);
                    BrushGroupBackground = new SolidBrush(ColorGroupBack);

                    // ColorMenuItemBorder later becomes the fallback for the highlighted edit
                    // border, when EDIT comes after MENU.
                    ColorMenuItemBorder = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_ItemBorder, ColorMenuItemBorder);

                    // The item background renderer uses the popup bar resources, not a separate
                    // menu resource set.
                    CtrlMenuItemBack.Create(
                        GlobalUtils.ConstructControlRendererParams(
                        node,
                        GlobalUtils.XmlElement_ItemBack,
                        m_currentStyleAssembly,
                        resourceName_PopupBar, 
                        GlobalUtils.ResourceName_PopupBar_ItemBack));

                    // The check marker images are loaded into MenuItemMarkerC from the element and
                    // image name given here.
                    GlobalUtils.ReadImageListEx(
                        node,
                        GlobalUtils.XmlElement_ItemCheck,
                        MenuItemMarkerC,
                        m_currentStyleAssembly,
                        resourceName_PopupBar, 
                        GlobalUtils.ResourceName_PopupBar_ItemMarker_C);

                    // The radio marker images go into MenuItemMarkerR, using the same popup bar
                    // resource base as the check markers.
                    GlobalUtils.ReadImageListEx(
                        node,
                        GlobalUtils.XmlElement_ItemRadio,
                        MenuItemMarkerR,
                        m_currentStyleAssembly,
                        resourceName_PopupBar, 
                        GlobalUtils.ResourceName_PopupBar_ItemMarker_R);



                    // The show-all item renderer also comes from the popup bar resources.
                    CtrlMenuItemShowAll.Create(
                        GlobalUtils.ConstructControlRendererParams(
                        node,
                        GlobalUtils.XmlElement_ItemShowAll,
                        m_currentStyleAssembly,
                        resourceName_PopupBar, 
                        GlobalUtils.ResourceName_PopupBar_ItemShowAll));

                    // Two highlight renderers, one for enabled and one for disabled items, each
                    // with its own element and image resource.
                    CtrlMenuHighlighted_0.Create(
                        GlobalUtils.ConstructControlRendererParams(
                        node,
                        GlobalUtils.XmlElement_Highlighted,
                        m_currentStyleAssembly,
                        resourceName_PopupBar, 
                        GlobalUtils.ResourceName_PopupBar_MenuHighlight));

                    // The disabled-item highlight uses HighlightedDisabled, which is separate from
                    // the enabled highlight element.
                    CtrlMenuHighlighted_1.Create(
                        GlobalUtils.ConstructControlRendererParams(
                        node,
                        GlobalUtils.XmlElement_HighlightedDisabled,
                        m_currentStyleAssembly,
                        resourceName_PopupBar, 
                        GlobalUtils.ResourceName_PopupBar_MenuHighlightDisabled));


                    // The normal menu text is read first because both the highlighted text and the
                    // image tint fall back to it.
                    ColorMenuText = GlobalUtils.ReadColorValue(node, GlobalUtils.XmlElement_TextNormal, ColorMenuText);
                    // The highlighted text falls back to the normal menu text read on the line
                    // above, so the order of these two reads matters.
                    ColorMenuTextHighlighted = GlobalUtils.ReadColorValue(node, GlobalUtils.XmlElement_TextHighlighted, ColorMenuText);
                    // Disabled menu text falls back to its own previous value, not to the normal
                    // text.
                    ColorMenuTextDisabled = GlobalUtils.ReadColorValue(node, GlobalUtils.XmlElement_TextDisabled, ColorMenuTextDisabled);



                    // The internal images are tinted with the menu text colour unless the XML
                    // names a separate images colour.
                    Color img_color = ColorMenuText;

                    // Example: with TextNormal present and ImagesColor absent, the internal images
                    // are tinted with the menu text colour.
                    img_color = GlobalUtils.ReadColorValue(node, GlobalUtils.XmlElement_ImagesColor, img_color);
                    // Only the ImageBlack state of InternalImages is recoloured here.
                    InternalImages.SetColor(IMAGE_STATE.ImageBlack, img_color);
                }
                else if (name == GlobalUtils.XmlElement_BARS)
                {
                    // The DEFAULT bar block is optional; without it the bar background and
                    // gradients keep their earlier values.
                    XmlNode nodeDefault = node[GlobalUtils.XmlElement_DEFAULT];

                    // Only the bar background and gradient reads are guarded by this null check.
                    // The TOOLBAR, MENUBAR, POPUPBAR, STATUSBAR and CAPTIONBAR nodes below are
                    // used without one.
                    if (nodeDefault != null)
                    {
                        // BrushBarBkgnd is rebuilt right after, so it follows this colour.
                        ColorBarBkgnd = GlobalUtils.ReadColorValue(
                            nodeDefault, GlobalUtils.XmlElement_Bkgnd, ColorBarBkgnd);
                        BrushBarBkgnd = new SolidBrush(ColorBarBkgnd);

                        // The general bar gradient read here seeds the toolbar gradient below, and
                        // through it the menu bar gradient.
                        ColorBarGradientLight = GlobalUtils.ReadColorValue(
                            nodeDefault, GlobalUtils.XmlElement_GradientLight, ColorBarGradientLight);
                        ColorBarGradientDark = GlobalUtils.ReadColorValue(
                            nodeDefault, GlobalUtils.XmlElement_GradientDark, ColorBarGradientDark);
                    }

                    // The toolbar node supplies the gradients, the customize button colours, the
                    // gripper and tear images, the button and border renderers and the text
                    // colours below.
                    XmlNode nodeToolbar = node[GlobalUtils.XmlElement_TOOLBAR];

                    // The toolbar gradient starts from the general bar gradient, and the toolbar
                    // node only overrides it.
                    ColorToolBarGradientLight = ColorBarGradientLight;
                    // Both toolbar colours must be seeded before the colour mix on the next step,
                    // which reads them.
                    ColorToolBarGradientDark = ColorBarGradientDark;

                    // The disabled colour is mixed from the general bar gradient before the
                    // toolbar-specific overrides below are applied, so it ignores them.
                    ColorToolbarDisabled = DrawManager.SmartMixColors(ColorToolBarGradientDark, ColorToolBarGradientLight, 1.0, 1, 1);

                    // From here the toolbar gradient may differ from the general bar gradient, but
                    // ColorToolbarDisabled keeps the mix made above.
                    ColorToolBarGradientLight = GlobalUtils.ReadColorValue(
                        nodeToolbar, GlobalUtils.XmlElement_GradientLight, ColorToolBarGradientLight);
                    ColorToolBarGradientDark = GlobalUtils.ReadColorValue(
                        nodeToolbar, GlobalUtils.XmlElement_GradientDark, ColorToolBarGradientDark);

                    // The vertical gradient falls back to the horizontal toolbar gradient just
                    // resolved.
                    ColorToolBarGradientVertLight = GlobalUtils.ReadColorValue(
                        nodeToolbar, GlobalUtils.XmlElement_GradientVertLight, ColorToolBarGradientLight);
                    // Example: a TOOLBAR node with GradientDark but no GradientVertDark gives the
                    // same dark colour to both directions.
                    ColorToolBarGradientVertDark = GlobalUtils.ReadColorValue(
                        nodeToolbar, GlobalUtils.XmlElement_GradientVertDark, ColorToolBarGradientDark);

                    // The customize button gradient falls back only to its own previous values and
                    // is not tied to the toolbar gradient.
                    ColorCustomizeButtonGradientLight = GlobalUtils.ReadColorValue(
                        nodeToolbar, GlobalUtils.XmlElement_CustomizeButtonGradientLight, ColorCustomizeButtonGradientLight);
                    ColorCustomizeButtonGradientDark = GlobalUtils.ReadColorValue(
                        nodeToolbar, GlobalUtils.XmlElement_CustomizeButtonGradientDark, ColorCustomizeButtonGradientDark);

                    // The gripper and tear images come from the popup bar resources, although they
                    // are read from the toolbar node.
                    GlobalUtils.ReadImageListEx(
                        nodeToolbar,
                        GlobalUtils.XmlElement_GRIPPER,
                        ToolbarGripper,
                        m_currentStyleAssembly,
                        resourceName_PopupBar,
                        GlobalUtils.ResourceName_PopupBar_ToolbarGripper);

                    // The tear images are loaded into ToolbarTear with the same resource base as
                    // the gripper.
                    GlobalUtils.ReadImageListEx(
                        nodeToolbar,
                        GlobalUtils.XmlElement_TEAR,
                        ToolbarTear,
                        m_currentStyleAssembly,
                        resourceName_PopupBar,
                        GlobalUtils.ResourceName_PopupBar_ToolbarTear);



                    // The toolbar button and border renderers use resourceName_Toolbar rather than
                    // the popup bar resources.
                    CtrlToolbarBtn.Create(
                        GlobalUtils.ConstructControlRendererParams(
                        nodeToolbar,
                        GlobalUtils.XmlElement_Button,
                        m_currentStyleAssembly,
                        resourceName_Toolbar,
                        GlobalUtils.ResourceName_ToolBarBtn));

                    // The toolbar border renderer is read from the Border element under the
                    // toolbar node.
                    CtrlToolbarBorder.Create(
                        GlobalUtils.ConstructControlRendererParams(
                        nodeToolbar,
                        GlobalUtils.XmlElement_Border,
                        m_currentStyleAssembly,
                        resourceName_Toolbar,
                        GlobalUtils.ResourceName_Toolbar_Border));


                    // Toolbar text starts from the global bar text. The highlighted and disabled
                    // colours then fall back to the resolved normal toolbar text.
                    ColorToolBarBtnText = m_visualData.ClrBarText;
                    // The normal toolbar text set here also seeds the menu bar text below, and
                    // through it the status bar and ribbon category text.
                    ColorToolBarBtnText = GlobalUtils.ReadColorValue(
                        nodeToolbar, GlobalUtils.XmlElement_TextNormal, ColorToolBarBtnText);
                    // Highlighted and disabled toolbar text are each resolved from the normal
                    // text. Example: no TextDisabled in TOOLBAR gives disabled text equal to the
                    // normal text.
                    ColorToolBarBtnTextHighlighted = GlobalUtils.ReadColorValue(
                        nodeToolbar, GlobalUtils.XmlElement_TextHighlighted, ColorToolBarBtnText);
                    ColorToolBarBtnTextDisabled = GlobalUtils.ReadColorValue(
                        nodeToolbar, GlobalUtils.XmlElement_TextDisabled, ColorToolBarBtnText);

                    // The bottom line colour drives three pens: the bottom line pen and the dark
                    // separator pen built from it below.
                    ColorToolBarBottomLine = GlobalUtils.ReadColorValue(
                        nodeToolbar, GlobalUtils.XmlElement_BottomLineColor, ColorToolBarBottomLine);

                    // The bottom line pen is rebuilt from the colour just read.
                    PenBottomLine = new Pen(ColorToolBarBottomLine);
                    // The dark separator is derived from the bottom line colour, mixed with white
                    // through PixelAlpha with 95; the light separator is always plain white.
                    PenSeparatorDark = new Pen(DrawManager.PixelAlpha(ColorToolBarBottomLine, Color.White, 95));
                    // Unlike the dark separator, the light separator ignores the style.
                    PenSeparatorLight = new Pen(Color.White);


                    // MENUBAR is read after TOOLBAR in this branch, so its fallbacks are this
                    // load's toolbar values.
                    XmlNode nodeMenu = node[GlobalUtils.XmlElement_MENUBAR];

                    // Each menu bar colour falls back to the matching toolbar colour resolved
                    // above, so the TOOLBAR reads must come first.
                    ColorMenuBarGradientLight = GlobalUtils.ReadColorValue(
                        nodeMenu, GlobalUtils.XmlElement_GradientLight, ColorToolBarGradientLight);
                    // The dark gradient follows the same rule as the light one: the toolbar value
                    // unless MENUBAR names its own.
                    ColorMenuBarGradientDark = GlobalUtils.ReadColorValue(
                        nodeMenu, GlobalUtils.XmlElement_GradientDark, ColorToolBarGradientDark);

                    // The vertical menu bar gradient falls back to the menu bar's own horizontal
                    // colours just resolved, not to the toolbar's vertical ones.
                    ColorMenuBarGradientVertLight = GlobalUtils.ReadColorValue(
                        nodeMenu, GlobalUtils.XmlElement_GradientVertLight, ColorMenuBarGradientLight);
                    ColorMenuBarGradientVertDark = GlobalUtils.ReadColorValue(
                        nodeMenu, GlobalUtils.XmlElement_GradientVertDark, ColorMenuBarGradientDark);

                    // Example: a MENUBAR without TextNormal gets ColorToolBarBtnText, which itself
                    // may be the global bar text.
                    ColorMenuBarBtnText = GlobalUtils.ReadColorValue(
                        nodeMenu, GlobalUtils.XmlElement_TextNormal, ColorToolBarBtnText);
                    // The highlighted and disabled menu bar text fall back to the matching toolbar
                    // text colours resolved above.
                    ColorMenuBarBtnTextHighlighted = GlobalUtils.ReadColorValue(
                        nodeMenu, GlobalUtils.XmlElement_TextHighlighted, ColorToolBarBtnTextHighlighted);
                    ColorMenuBarBtnTextDisabled = GlobalUtils.ReadColorValue(
                        nodeMenu, GlobalUtils.XmlElement_TextDisabled, ColorToolBarBtnTextDisabled);


                    // The menu bar button renderer reads the Button element under MENUBAR with the
                    // menu bar resources.
                    CtrlMenuBarBtn.Create(
                        GlobalUtils.ConstructControlRendererParams(
                        nodeMenu,
                        GlobalUtils.XmlElement_Button,
                        m_currentStyleAssembly,
                        resourceName_MenuBar,
                        GlobalUtils.ResourceName_MenuBarBtn));



                    // The popup bar node supplies the popup border and the resize bar.
                    XmlNode nodePopup = node[GlobalUtils.XmlElement_POPUPBAR];

                    // The popup border reads the same Style_Border element name as the MAINWND
                    // borders, but under POPUPBAR and with the popup bar resources.
                    CtrlPopupBorder.Create(
                        GlobalUtils.ConstructControlRendererParams(
                        nodePopup,
                        GlobalUtils.Style_Border,
                        m_currentStyleAssembly,
                        resourceName_PopupBar, 
                        GlobalUtils.ResourceName_PopupBar_Popup_Border));

                    // Reading the resize bar uses nodePopup without a null check, so POPUPBAR must
                    // exist inside BARS.
                    XmlNode nodeResizeBar = nodePopup[GlobalUtils.Style_ResizeBar];
                    // The resize bar background reads Style_Back under the resize bar node.
                    CtrlPopupResizeBar.Create(
                        GlobalUtils.ConstructControlRendererParams(
                        nodeResizeBar,
                        GlobalUtils.Style_Back,
                        m_currentStyleAssembly,
                        resourceName_PopupBar,
                        GlobalUtils.ResourceName_PopupBar_ResizeBar));

                    // Three resize bar icon lists are loaded from the same node, each from its own
                    // element into its own image list.
                    GlobalUtils.ReadImageListEx(
                        nodeResizeBar,
                        GlobalUtils.Style_ICON_HV,
                        this.PopupResizeBar_HV,
                        m_currentStyleAssembly,
                        resourceName_PopupBar, 
                        GlobalUtils.ResourceName_PopupBar_ResizeBar_HV);

                    // The HVT icons go into PopupResizeBar_HVT, with the same node and resource
                    // base as the HV icons.
                    GlobalUtils.ReadImageListEx(
                        nodeResizeBar,
                        GlobalUtils.Style_ICON_HVT,
                        this.PopupResizeBar_HVT,
                        m_currentStyleAssembly,
                        resourceName_PopupBar, 
                        GlobalUtils.ResourceName_PopupBar_ResizeBar_HVT);

                    // The V icons go into PopupResizeBar_V, completing the three resize bar image
                    // lists.
                    GlobalUtils.ReadImageListEx(
                        nodeResizeBar,
                        GlobalUtils.Style_ICON_V,
                        this.PopupResizeBar_V,
                        m_currentStyleAssembly,
                        resourceName_PopupBar, 
                        GlobalUtils.ResourceName_PopupBar_ResizeBar_V);



                    // The status bar node supplies two background renderers, two image lists and
                    // three text colours.
                    XmlNode nodeStatusBar = node[GlobalUtils.XmlElement_STATUSBAR];

                    // The plain and extended status bar backgrounds read Style_Back and
                    // Style_BackExt under the same node.
                    CtrlStatusBarBack.Create(
                        GlobalUtils.ConstructControlRendererParams(
                        nodeStatusBar,
                        GlobalUtils.Style_Back,
                        m_currentStyleAssembly,
                        resourceName_StatusBar, 
                        GlobalUtils.ResourceName_StatusBarBack));

                    // The extended background uses its own image resource,
                    // ResourceName_StatusBarBack_Ext.
                    CtrlStatusBarBack_Ext.Create(
                        GlobalUtils.ConstructControlRendererParams(
                        nodeStatusBar,
                        GlobalUtils.Style_BackExt,
                        m_currentStyleAssembly,
                        resourceName_StatusBar, 
                        GlobalUtils.ResourceName_StatusBarBack_Ext));

                    // Pane border images are loaded into StatusBarPaneBorder.
                    GlobalUtils.ReadImageListEx(
                        nodeStatusBar,
                        GlobalUtils.XmlElement_PANEBORDER,
                        StatusBarPaneBorder,
                        m_currentStyleAssembly,
                        resourceName_StatusBar, 
                        GlobalUtils.ResourceName_StatusBar_PaneBorder);

                    // The size box images use the literal resource name "SizeGrip", not a
                    // GlobalUtils constant.
                    GlobalUtils.ReadImageListEx(
                        nodeStatusBar,
                        GlobalUtils.XmlElement_SIZEBOX,
                        StatusBarSizeBox,
                        m_currentStyleAssembly,
                        resourceName_StatusBar, 
                        "SizeGrip");

                    // Status bar text falls back to the menu bar colours from this same BARS
                    // element.
                    ColorStatusBarText = GlobalUtils.ReadColorValue(
                        nodeStatusBar, GlobalUtils.XmlElement_TextNormal, ColorMenuBarBtnText);

                    // Disabled status text falls back to the disabled menu bar text, which itself
                    // may come from the toolbar.
                    ColorStatusBarTextDisabled = GlobalUtils.ReadColorValue(
                        nodeStatusBar, GlobalUtils.XmlElement_TextDisabled, ColorMenuBarBtnTextDisabled);

                    // The extended disabled text falls back to the ordinary disabled status text
                    // read just above.
                    ColorExtendedStatusBarTextDisabled = GlobalUtils.ReadColorValue(
                        nodeStatusBar, GlobalUtils.XmlElement_TextExtendedDisabled, ColorStatusBarTextDisabled);

                    // The caption bar colours are read last in BARS, and each falls back to its
                    // own previous value.
                    XmlNode nodeCaptionBar = node[GlobalUtils.XmlElement_CAPTIONBAR];

                    // The light and dark caption bar gradients are independent; neither falls back
                    // to the other.
                    ColorCaptionBarGradientLight = GlobalUtils.ReadColorValue(
                        nodeCaptionBar, GlobalUtils.XmlElement_GradientLight, ColorCaptionBarGradientLight);
                    ColorCaptionBarGradientDark = GlobalUtils.ReadColorValue(
                        nodeCaptionBar, GlobalUtils.XmlElement_GradientDark, ColorCaptionBarGradientDark);
                    // Caption bar text falls back to its previous value, not to the bar or menu
                    // text colours.
                    ColorCaptionBarText = GlobalUtils.ReadColorValue(
                        nodeCaptionBar, GlobalUtils.XmlElement_TextNormal, ColorCaptionBarText);
                }
                else if (name == GlobalUtils.XmlElement_EDIT)
                {
                    // Edit borders fall back to the system window colour, to the menu item border
                    // from MENU, and to the button shadow colour.
                    ColorEditBorder = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_BorderNormal, m_visualData.ClrWindow);
                    // The highlighted edit border uses ColorMenuItemBorder, which only holds this
                    // load's value when MENU precedes EDIT.
                    ColorEditBorderHighlighted = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_BorderHighlighted, ColorMenuItemBorder);
                    // ClrWindow and ClrBtnShadow are not read from the XML in this method, so they
                    // hold whatever m_visualData had after the base call.
                    ColorEditBorderDisabled = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_BorderDisabled, m_visualData.ClrBtnShadow);

                    // Edit selection falls back to ClrHilite, so a style that gives only the
                    // GLOBALS highlight also colours edit selections.
                    ColorEditSelection = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_Selection, m_visualData.ClrHilite);
                }
                else if (name == "COMBO")
                {
                    // Combo colours fall back to the edit colours. These are only this load's
                    // values when EDIT precedes COMBO in the XML.
                    ColorComboBorder = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_BorderNormal, ColorEditBorder);
                    // Disabled and highlighted combo borders follow the matching edit borders in
                    // the same way as the normal border.
                    ColorComboBorderDisabled = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_BorderDisabled, ColorEditBorderDisabled);
                    // The highlighted combo border is resolved before the pressed border, which
                    // falls back to it.
                    ColorComboBorderHighlighted = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_BorderHighlighted, ColorEditBorderHighlighted);

                    // The pressed border falls back to the highlighted border resolved just above.
                    ColorComboBorderPressed = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_BorderPressed, ColorComboBorderHighlighted);

                    // Combo selection falls back to the edit selection, which in turn may be
                    // ClrHilite.
                    ColorComboSelection = GlobalUtils.ReadColorValue(
                        node, GlobalUtils.XmlElement_Selection, ColorEditSelection);

                    // The combo BUTTON child supplies the button border, the gradients and the
                    // button image renderer.
                    XmlNode nodeBtn = node[GlobalUtils.XmlElement_BUTTON];

                    // Example: with no BtnBorderNormal in BUTTON and no BorderNormal in COMBO, the
                    // button border becomes the edit border, or ClrWindow if EDIT gave none.
                    ColorComboBtnBorder = GlobalUtils.ReadColorValue(
                        nodeBtn, GlobalUtils.XmlElement_BtnBorderNormal, ColorComboBorder);

                    // The normal button gradient falls back to ClrHilite for both ends, so an
                    // absent gradient draws in the highlight colour.
                    ColorComboBtnStart = GlobalUtils.ReadColorValue(
                        nodeBtn, GlobalUtils.XmlElement_GradientStartNormal, m_visualData.ClrHilite);
                    ColorComboBtnFinish = GlobalUtils.ReadColorValue(
                        nodeBtn, GlobalUtils.XmlElement_GradientFinishNormal, m_visualData.ClrHilite);

                    // The highlighted, pressed and disabled button borders fall back to the
                    // matching combo borders resolved above.
                    ColorComboBtnBorderHighlighted = GlobalUtils.ReadColorValue(
                        nodeBtn, GlobalUtils.XmlElement_BtnBorderHighlighted, ColorComboBorderHighlighted);

                    // The pressed button border falls back to the pressed combo border, which may
                    // itself be the highlighted border.
                    ColorComboBtnBorderPressed = GlobalUtils.ReadColorValue(
                        nodeBtn, GlobalUtils.XmlElement_BtnBorderPressed, ColorComboBorderPressed);

                    // The disabled button border falls back to the disabled combo border.
                    ColorComboBtnBorderDisabled = GlobalUtils.ReadColorValue(
                        nodeBtn, GlobalUtils.XmlElement_BtnBorderDisabled, ColorComboBorderDisabled);

                    // The disabled, pressed and highlighted button gradients each fall back to the
                    // normal start and finish colours.
                    ColorComboBtnDisabledStart = GlobalUtils.ReadColorValue(
                        nodeBtn, GlobalUtils.XmlElement_GradientStartDisabled, ColorComboBtnStart);
                    // Disabled gradient finish falls back to the normal finish; the start above
                    // falls back to the normal start.
                    ColorComboBtnDisabledFinish = GlobalUtils.ReadColorValue(
                        nodeBtn, GlobalUtils.XmlElement_GradientFinishDisabled, ColorComboBtnFinish);

                    // The pressed gradient follows the same pattern as the disabled one.
                    ColorComboBtnPressedStart = GlobalUtils.ReadColorValue(
                        nodeBtn, GlobalUtils.XmlElement_GradientStartPressed, ColorComboBtnStart);
                    ColorComboBtnPressedFinish = GlobalUtils.ReadColorValue(
                        nodeBtn, GlobalUtils.XmlElement_GradientFinishPressed, ColorComboBtnFinish);

                    // The highlighted gradient also falls back to the normal start and finish
                    // colours.
                    ColorComboBtnHighlightedStart = GlobalUtils.ReadColorValue(
                        nodeBtn, GlobalUtils.XmlElement_GradientStartHighlighted, ColorComboBtnStart);
                    ColorComboBtnHighlightedFinish = GlobalUtils.ReadColorValue(
                        nodeBtn, GlobalUtils.XmlElement_GradientFinishHighlighted, ColorComboBtnFinish);

                    // The combo button image uses the combo resources. The RIBBON branch builds
                    // its own combo button renderer with the same resource names.
                    CtrlComboBoxBtn.Create(
                        GlobalUtils.ConstructControlRendererParams(
                        nodeBtn,
                        GlobalUtils.XmlElement_IMAGE,
                        m_currentStyleAssembly,
                        resourceName_ComboBox,
                        GlobalUtils.ResourceName_ComboBoxBtn));
                }
                else if (name != "TABS" && name != "HEADER")
                {

                    // Reaching this test means the name was neither TABS nor HEADER; those two
                    // elements are passed over without any work.
                    if (name == "RIBBON")
                    {
                        // All the ribbon child nodes are fetched up front. Several, such as MAIN,
                        // CAPTION and KEYTIP, are passed straight to
                        // ConstructControlRendererParams without a null test.
                        XmlNode nodeCategory = node[GlobalUtils.XmlElement_CATEGORY];
                        XmlNode nodePanel = node[GlobalUtils.XmlElement_PANEL];
                        XmlNode nodeContext = node[GlobalUtils.XmlElement_CONTEXT];
                        XmlNode nodeMain = node[GlobalUtils.XmlElement_MAIN];
                        XmlNode nodeCaption = node[GlobalUtils.XmlElement_CAPTION];
                        XmlNode nodeStatus = node[GlobalUtils.XmlElement_STATUS];
                        XmlNode nodeKeyTip = node[GlobalUtils.XmlElement_KEYTIP];


                        // The category background reads Style_Back under CATEGORY with the ribbon
                        // control resources.
                        CtrlRibbonCategoryBack.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeCategory,
                            GlobalUtils.Style_Back,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Ctrl, 
                            GlobalUtils.ResourceName_Ribbon_Category_Back));

                        // The RIBBON branch indexes most child elements without null checks;
                        // missing CATEGORY, PANEL, CONTEXT, STATUS or their children throw.
                        XmlNode nodeTab = nodeCategory[GlobalUtils.XmlElement_TAB];

                        // The category tab renderer uses the Button element under the TAB node.
                        CtrlRibbonCategoryTab.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeTab,
                            GlobalUtils.XmlElement_Button,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Ctrl, 
                            GlobalUtils.ResourceName_Ribbon_Category_Tab));

                        // Category text falls back to menu bar colours from BARS, so BARS must
                        // come before RIBBON for this load's values to be used.
                        ColorRibbonCategoryText = GlobalUtils.ReadColorValue(
                            nodeTab, GlobalUtils.XmlElement_TextNormal, ColorMenuBarBtnText);
                        ColorRibbonCategoryTextHighlighted = GlobalUtils.ReadColorValue(
                            nodeTab, GlobalUtils.XmlElement_TextHighlighted, ColorMenuBarBtnTextHighlighted);

                        // The tab separator is read from CATEGORY, beside the TAB node rather than
                        // inside it.
                        CtrlRibbonCategoryTabSep.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeCategory,
                            GlobalUtils.XmlElement_TAB_SEPARATOR,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Ctrl,
                            GlobalUtils.ResourceName_Ribbon_Category_TabSeparator));

                        // The left and right scroll buttons use the ribbon button resources, not
                        // the control resources used for the background and tabs.
                        CtrlRibbonCategoryBtnScroll_L.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeCategory,
                            GlobalUtils.XmlElement_BUTTON_PAGE_L,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Btn, 
                            GlobalUtils.ResourceName_Ribbon_BtnPage_L));

                        // The right scroll button mirrors the left one with its own element and
                        // image resource.
                        CtrlRibbonCategoryBtnScroll_R.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeCategory,
                            GlobalUtils.XmlElement_BUTTON_PAGE_R,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Btn, 
                            GlobalUtils.ResourceName_Ribbon_BtnPage_R));

                        // The context panel backgrounds are loaded only when
                        // CanUse2007ContextPanel allows it; otherwise those two renderers are not
                        // created in this pass.
                        if (this.CanUse2007ContextPanel())
                        {
                            // PANEL and BACK are looked up in one chain under CONTEXT, so this
                            // line expects both to exist.
                            XmlNode nodeContextPanel = nodeContext[GlobalUtils.XmlElement_PANEL][GlobalUtils.XmlElement_BACK];

                            // The top and bottom context panel backgrounds read TOP and BOTTOM
                            // under the same BACK node.
                            CtrlContextRibbonPanelBack_T.Create(
                                GlobalUtils.ConstructControlRendererParams(
                                nodeContextPanel,
                                GlobalUtils.XmlElement_TOP,
                                m_currentStyleAssembly,
                                resourceName_RibbonContextPanel,
                                GlobalUtils.ResourceName_Ribbon_Context_Panel_Back_T));

                            // The bottom background uses the same node and resource base as the
                            // top one, with its own element and image name.
                            CtrlContextRibbonPanelBack_B.Create(
                                GlobalUtils.ConstructControlRendererParams(
                                nodeContextPanel,
                                GlobalUtils.XmlElement_BOTTOM,
                                m_currentStyleAssembly,
                                resourceName_RibbonContextPanel,
                                GlobalUtils.ResourceName_Ribbon_Context_Panel_Back_B));
                        }

                        // The context separator is created whether or not the context panel
                        // backgrounds were.
                        CtrlContextSeparator.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeContext,
                            GlobalUtils.XmlElement_SEPARATOR,
                            m_currentStyleAssembly,
                            resourceName_RibbonContextPanel,
                            GlobalUtils.ResourceName_Ribbon_Context_Separator));

                        // Enum.GetNames and Enum.GetValues return entries in the same order, so
                        // index i names and values the same member.
                        string[] colorNames = System.Enum.GetNames(typeof(RibbonContextCategoryColor));
                        // colors is the untyped Array from Enum.GetValues, so each element must be
                        // cast back to the enum below.
                        Array colors = System.Enum.GetValues(typeof(RibbonContextCategoryColor));

                        // The context category, its TAB and its CAPTION nodes are fetched once and
                        // reused for every colour in the loop.
                        XmlNode nodeContextCategory = nodeContext[GlobalUtils.XmlElement_CATEGORY];
                        XmlNode nodeContextTabNode = nodeContextCategory[GlobalUtils.XmlElement_TAB];
                        XmlNode nodeContextCaptionNode = nodeContextCategory[GlobalUtils.XmlElement_CAPTION];

                        // Starts at 1, so the first enum member gets no context renderers.
                        for (int i = 1; i < colorNames.Length; i++)
                        {
                            // Each context colour has its own resource set, named by appending the
                            // enum member name to the context resource name.
                            string context_resourceName = BuildResourceName(String.Concat(GlobalUtils.ResourceName_RibbonContext, colorNames[i]));
                            // A new renderer set is made for every colour on each load, so no
                            // renderer from an earlier load is reused.
                            ContexCategoryRenderers contextRenderers = new ContexCategoryRenderers();

                            // GetValue(i) returns the boxed enum value, and the cast restores it;
                            // this colour is also the collection key below.
                            contextRenderers.ContextColor = (RibbonContextCategoryColor)colors.GetValue(i);

                            // The per-colour background uses the literal image name "Back" inside
                            // that colour's resource set.
                            contextRenderers.CtrlPanelBack.Create(
                                GlobalUtils.ConstructControlRendererParams(
                                nodeContextCategory,
                                GlobalUtils.Style_Back,
                                m_currentStyleAssembly,
                                context_resourceName,
                                "Back"));

                            // The context tab renderer reads the Button element under the context
                            // TAB node, with the colour's own resources.
                            contextRenderers.CtrlTab.Create(
                                GlobalUtils.ConstructControlRendererParams(
                                nodeContextTabNode,
                                GlobalUtils.XmlElement_Button,
                                m_currentStyleAssembly,
                                context_resourceName,
                                GlobalUtils.ResourceName_Ribbon_Context_Tab));

                            // Context tab and caption text fall back to the ribbon category text
                            // colours read earlier in this branch.
                            contextRenderers.ColorTabTextNormal = GlobalUtils.ReadColorValue(
                                nodeContextTabNode, GlobalUtils.XmlElement_TextNormal, this.ColorRibbonCategoryText);

                            // Highlighted context tab text falls back to the highlighted category
                            // text.
                            contextRenderers.ColorTabTextHighlighted = GlobalUtils.ReadColorValue(
                                nodeContextTabNode, GlobalUtils.XmlElement_TextHighlighted, this.ColorRibbonCategoryTextHighlighted);

                            // The caption renderer reads Style_Back under the context caption
                            // node, with the colour's own resources.
                            contextRenderers.CtrlCaption.Create(
                                GlobalUtils.ConstructControlRendererParams(
                                nodeContextCaptionNode,
                                GlobalUtils.Style_Back,
                                m_currentStyleAssembly,
                                context_resourceName,
                                GlobalUtils.ResourceName_Ribbon_CategoryCaption));

                            // The context caption text falls back to the normal category text, the
                            // same as the normal tab text.
                            contextRenderers.ColorCaptionText = GlobalUtils.ReadColorValue(
                                nodeContextCaptionNode, GlobalUtils.XmlElement_TextNormal, this.ColorRibbonCategoryText);

                            // The per-colour default button uses Style_Button_Default under the
                            // context category.
                            contextRenderers.CtrlDefaultButton.Create(
                                GlobalUtils.ConstructControlRendererParams(
                                nodeContextCategory,
                                GlobalUtils.Style_Button_Default,
                                m_currentStyleAssembly,
                                context_resourceName,
                                GlobalUtils.ResourceName_Ribbon_Context_Default));

                            // The set built in this pass replaces any entry of an earlier load.
                            ContextCategoryRendererCollection[contextRenderers.ContextColor] = contextRenderers;
                        }


                        // The normal panel BACK node supplies the top and bottom panel
                        // backgrounds, like the context panel path above.
                        XmlNode nodePanelBack = nodePanel[GlobalUtils.XmlElement_BACK];


                        // The top panel background reads TOP under the panel BACK node with the
                        // ribbon control resources.
                        CtrlRibbonPanelBack_T.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodePanelBack,
                            GlobalUtils.XmlElement_TOP,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Ctrl, 
                            GlobalUtils.ResourceName_Ribbon_Panel_Back_T));

                        // The bottom panel background reads BOTTOM under the same BACK node.
                        CtrlRibbonPanelBack_B.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodePanelBack,
                            GlobalUtils.XmlElement_BOTTOM,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Ctrl, 
                            GlobalUtils.ResourceName_Ribbon_Panel_Back_B));

                        // The panel CAPTION node supplies the launch button, the launch icon and
                        // the caption text colours.
                        XmlNode nodePanelCaption = nodePanel[GlobalUtils.XmlElement_CAPTION];

                        // The launch button and its icon both come from the ribbon button
                        // resources, with the names "Launch" and "Launch_Icon".
                        CtrlRibbonBtnLaunch.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodePanelCaption,
                            GlobalUtils.XmlElement_LAUNCH_BTN,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Btn, 
                            "Launch"));



                        // The launch icon images are loaded into RibbonBtnLaunchIcon from the
                        // LAUNCH_ICON element under the panel caption.
                        GlobalUtils.ReadImageListEx(
                            nodePanelCaption,
                            GlobalUtils.XmlElement_LAUNCH_ICON,
                            RibbonBtnLaunchIcon,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Btn, 
                            "Launch_Icon");

                        // Panel text defaults to Color.Empty, and caption text falls back to it,
                        // so an absent entry yields Color.Empty, not an earlier value.
                        ColorRibbonPanelText = GlobalUtils.ReadColorValue(
                            nodePanel, GlobalUtils.XmlElement_TextNormal, Color.Empty);
                        // Highlighted panel text also falls back to Color.Empty.
                        ColorRibbonPanelTextHighlighted = GlobalUtils.ReadColorValue(
                            nodePanel, GlobalUtils.XmlElement_TextHighlighted, Color.Empty);

                        // Example: neither PANEL nor its CAPTION gives TextNormal, so the panel
                        // caption text is Color.Empty too.
                        ColorRibbonPanelCaptionText = GlobalUtils.ReadColorValue(
                            nodePanelCaption, GlobalUtils.XmlElement_TextNormal, ColorRibbonPanelText);
                        // The highlighted caption text follows the highlighted panel text in the
                        // same way.
                        ColorRibbonPanelCaptionTextHighlighted = GlobalUtils.ReadColorValue(
                            nodePanelCaption, GlobalUtils.XmlElement_TextHighlighted, ColorRibbonPanelTextHighlighted);


                        // Panel separator images are loaded into RibbonPanelSeparator under the
                        // literal name "Separator".
                        GlobalUtils.ReadImageListEx(
                            nodePanel,
                            GlobalUtils.XmlElement_SEPARATOR,
                            RibbonPanelSeparator,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Ctrl, 
                            "Separator");

                        // The QAT panel renderer reads the QAT element under PANEL.
                        CtrlRibbonPanelQAT.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodePanel,
                            GlobalUtils.XmlElement_QAT,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Ctrl, 
                            GlobalUtils.ResourceName_Ribbon_Panel_QAT));

                        // The BUTTONS node under PANEL supplies every ribbon button renderer that
                        // follows, up to the galleries.
                        XmlNode nodeButtons = nodePanel[GlobalUtils.XmlElement_BUTTONS];

                        // The four group button renderers differ only in the XML element and the
                        // image name; they share the node and the resource base.
                        CtrlRibbonBtnGroup_F.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeButtons,
                            GlobalUtils.XmlElement_BUTTON_GROUP_F,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Btn, 
                            "Group_F"));

                        CtrlRibbonBtnGroup_M.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeButtons,
                            GlobalUtils.XmlElement_BUTTON_GROUP_M,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Btn, 
                            "Group_M"));

                        CtrlRibbonBtnGroup_L.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeButtons,
                            GlobalUtils.XmlElement_BUTTON_GROUP_L,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Btn, 
                            "Group_L"));

                        CtrlRibbonBtnGroup_S.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeButtons,
                            GlobalUtils.XmlElement_BUTTON_GROUP_S,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Btn, 
                            "Group_S"));

                        // The six group menu renderers follow the same pattern, each with its own
                        // element and matching image name.
                        CtrlRibbonBtnGroupMenu_F_C.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeButtons,
                            GlobalUtils.XmlElement_BUTTON_GROUPMENU_F_C,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Btn, 
                            "GroupMenu_F_C"));

                        CtrlRibbonBtnGroupMenu_F_M.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeButtons,
                            GlobalUtils.XmlElement_BUTTON_GROUPMENU_F_M,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Btn, 
                            "GroupMenu_F_M"));

                        // The next pair of group menu renderers uses the same node and resource
                        // base as the first pair.
                        CtrlRibbonBtnGroupMenu_M_C.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeButtons,
                            GlobalUtils.XmlElement_BUTTON_GROUPMENU_M_C,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Btn, 
                            "GroupMenu_M_C"));

                        CtrlRibbonBtnGroupMenu_M_M.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeButtons,
                            GlobalUtils.XmlElement_BUTTON_GROUPMENU_M_M,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Btn, 
                            "GroupMenu_M_M"));

                        // The last pair of group menu renderers completes the set of six.
                        CtrlRibbonBtnGroupMenu_L_C.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeButtons,
                            GlobalUtils.XmlElement_BUTTON_GROUPMENU_L_C,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Btn, 
                            "GroupMenu_L_C"));

                        CtrlRibbonBtnGroupMenu_L_M.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeButtons,
                            GlobalUtils.XmlElement_BUTTON_GROUPMENU_L_M,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Btn, 
                            "GroupMenu_L_M"));

                        // The two normal button renderers read their own elements under BUTTONS.
                        CtrlRibbonBtn_S.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeButtons,
                            GlobalUtils.XmlElement_BUTTON_NORMAL_S,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Btn, 
                            "Normal_S"));

                        CtrlRibbonBtn_B.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeButtons,
                            GlobalUtils.XmlElement_BUTTON_NORMAL_B,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Btn, 
                            "Normal_B"));

                        // The default button and its icon renderer are always created, unlike the
                        // QAT icon below.
                        CtrlRibbonBtnDefault.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeButtons,
                            GlobalUtils.XmlElement_BUTTON_DEFAULT,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Btn, 
                            "Default"));

                        CtrlRibbonBtnDefaultIcon.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeButtons,
                            GlobalUtils.XmlElement_BUTTON_DEFAULT_ICON,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Btn, 
                            "Default_Icon"));

                        // IsValid on this renderer is tested next to decide whether the QAT icon
                        // renderer is created.
                        CtrlRibbonBtnDefaultQAT.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeButtons,
                            GlobalUtils.XmlElement_BUTTON_DEFAULT_QAT,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Btn, 
                            "Default_QAT"));

                        // The QAT icon renderer is created only when the default QAT renderer
                        // failed to load.
                        if (!this.CtrlRibbonBtnDefaultQAT.IsValid)
                        {
                            CtrlRibbonBtnDefaultQATIcon.Create(
                                GlobalUtils.ConstructControlRendererParams(
                                nodeButtons,
                                GlobalUtils.XmlElement_BUTTON_DEFAULT_QAT_ICON,
                                m_currentStyleAssembly,
                                resourceName_Ribbon_Btn, 
                                GlobalUtils.ResourceName_Ribbon_CommandDefaultQATIcon));
                        }

                        // The horizontal menu button renderers, a pair with distinct elements and
                        // images.
                        CtrlRibbonBtnMenuH_C.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeButtons,
                            GlobalUtils.XmlElement_BUTTON_MENU_H_C,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Btn, 
                            "Menu_H_C"));

                        CtrlRibbonBtnMenuH_M.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeButtons,
                            GlobalUtils.XmlElement_BUTTON_MENU_H_M,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Btn, 
                            "Menu_H_M"));

                        // The vertical menu button renderers follow the same pattern as the
                        // horizontal ones.
                        CtrlRibbonBtnMenuV_C.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeButtons,
                            GlobalUtils.XmlElement_BUTTON_MENU_V_C,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Btn, 
                            "Menu_V_C"));

                        CtrlRibbonBtnMenuV_M.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeButtons,
                            GlobalUtils.XmlElement_BUTTON_MENU_V_M,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Btn, 
                            "Menu_V_M"));

                        // The check button renderer reads its element under BUTTONS.
                        CtrlRibbonBtnCheck.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeButtons,
                            GlobalUtils.XmlElement_BUTTON_CHECK,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Btn, 
                            "Check"));

                        // The three gallery renderers use image names starting with "Palette_".
                        CtrlRibbonBtnGallery_T.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeButtons,
                            GlobalUtils.XmlElement_BUTTON_PNL_T,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Btn, 
                            "Palette_T"));

                        CtrlRibbonBtnGallery_M.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeButtons,
                            GlobalUtils.XmlElement_BUTTON_PNL_M,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Btn, 
                            "Palette_M"));

                        CtrlRibbonBtnGallery_B.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeButtons,
                            GlobalUtils.XmlElement_BUTTON_PNL_B,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Btn, 
                            "Palette_B"));

                        // This EDIT node sits under PANEL inside RIBBON and is separate from the
                        // top-level EDIT section.
                        XmlNode nodeEdit = nodePanel[GlobalUtils.XmlElement_EDIT];

                        // Every ribbon edit colour falls back to Color.Empty. Unlike the top-level
                        // EDIT section, it never borrows from system or menu colours, so any
                        // colour the style omits is cleared on each load.
                        ColorRibbonEdit = GlobalUtils.ReadColorValue(
                            nodeEdit, GlobalUtils.XmlElement_Normal, Color.Empty);

                        ColorRibbonEditHighlighted = GlobalUtils.ReadColorValue(
                            nodeEdit, GlobalUtils.XmlElement_Highlighted, Color.Empty);

                        ColorRibbonEditDisabled = GlobalUtils.ReadColorValue(
                            nodeEdit, GlobalUtils.XmlElement_Disabled, Color.Empty);

                        ColorRibbonEditPressed = GlobalUtils.ReadColorValue(
                            nodeEdit, GlobalUtils.XmlElement_Pressed, Color.Empty);

                        ColorRibbonEditBorder = GlobalUtils.ReadColorValue(
                            nodeEdit, GlobalUtils.XmlElement_BorderNormal, Color.Empty);

                        ColorRibbonEditBorderHighlighted = GlobalUtils.ReadColorValue(
                            nodeEdit, GlobalUtils.XmlElement_BorderHighlighted, Color.Empty);

                        ColorRibbonEditBorderDisabled = GlobalUtils.ReadColorValue(
                            nodeEdit, GlobalUtils.XmlElement_BorderDisabled, Color.Empty);

                        ColorRibbonEditBorderPressed = GlobalUtils.ReadColorValue(
                            nodeEdit, GlobalUtils.XmlElement_BorderPressed, Color.Empty);

                        ColorRibbonEditSelection = GlobalUtils.ReadColorValue(
                            nodeEdit, GlobalUtils.XmlElement_Selection, Color.Empty);

                        // The combo BUTTON node is taken from the ribbon's edit node.
                        XmlNode nodeComboBtn = nodeEdit[GlobalUtils.XmlElement_BUTTON];

                        // The normal combo button gradient and border are always read, whether or
                        // not an image renderer loads below.
                        ColorRibbonComboBtnStart = GlobalUtils.ReadColorValue(
                            nodeComboBtn, GlobalUtils.XmlElement_GradientStartNormal, Color.Empty);
                        ColorRibbonComboBtnFinish = GlobalUtils.ReadColorValue(
                            nodeComboBtn, GlobalUtils.XmlElement_GradientFinishNormal, Color.Empty);
                        ColorRibbonComboBtnBorder = GlobalUtils.ReadColorValue(
                            nodeComboBtn, GlobalUtils.XmlElement_BtnBorderNormal, Color.Empty);

                        // Same resource base and image name as the COMBO branch, but driven by the
                        // ribbon's own XML node.
                        CtrlRibbonComboBoxBtn.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeComboBtn,
                            GlobalUtils.XmlElement_IMAGE,
                            m_currentStyleAssembly,
                            resourceName_ComboBox,
                            GlobalUtils.ResourceName_ComboBoxBtn));

                        // The extra combo button colours are read only when no combo button image
                        // is available. With an image they keep their earlier values.
                        if (!this.CtrlRibbonComboBoxBtn.IsValid)
                        {
                            // Each of these falls back to Color.Empty, so in the no-image case an
                            // omitted entry clears the colour.
                            ColorRibbonComboBtnHighlightedStart = GlobalUtils.ReadColorValue(
                                nodeComboBtn, GlobalUtils.XmlElement_GradientStartHighlighted, Color.Empty);
                            ColorRibbonComboBtnHighlightedFinish = GlobalUtils.ReadColorValue(
                                nodeComboBtn, GlobalUtils.XmlElement_GradientFinishHighlighted, Color.Empty);

                            // The disabled gradient pair, read only in the no-image case, with
                            // Color.Empty as fallback.
                            ColorRibbonComboBtnDisabledStart = GlobalUtils.ReadColorValue(
                                nodeComboBtn, GlobalUtils.XmlElement_GradientStartDisabled, Color.Empty);
                            ColorRibbonComboBtnDisabledFinish = GlobalUtils.ReadColorValue(
                                nodeComboBtn, GlobalUtils.XmlElement_GradientFinishDisabled, Color.Empty);

                            // The pressed gradient pair follows the same rule as the disabled
                            // pair.
                            ColorRibbonComboBtnPressedStart = GlobalUtils.ReadColorValue(
                                nodeComboBtn, GlobalUtils.XmlElement_GradientStartPressed, Color.Empty);
                            ColorRibbonComboBtnPressedFinish = GlobalUtils.ReadColorValue(
                                nodeComboBtn, GlobalUtils.XmlElement_GradientFinishPressed, Color.Empty);

                            // The highlighted border is read before the pressed border, which uses
                            // it as fallback.
                            ColorRibbonComboBtnBorderHighlighted = GlobalUtils.ReadColorValue(
                                nodeComboBtn, GlobalUtils.XmlElement_BtnBorderHighlighted, Color.Empty);
                            ColorRibbonComboBtnBorderDisabled = GlobalUtils.ReadColorValue(
                                nodeComboBtn, GlobalUtils.XmlElement_BtnBorderDisabled, Color.Empty);
                            // The pressed border falls back to the highlighted border read on the
                            // line above.
                            ColorRibbonComboBtnBorderPressed = GlobalUtils.ReadColorValue(
                                nodeComboBtn, GlobalUtils.XmlElement_BtnBorderPressed, ColorRibbonComboBtnBorderHighlighted);
                        }

                        // The main button is read from the RIBBON node itself, not from one of the
                        // child nodes fetched above.
                        CtrlRibbonBtnMain.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            node,
                            GlobalUtils.XmlElement_MAIN_BUTTON,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Btn, 
                            "Main"));

                        // The main panel background, its border and its button all come from the
                        // MAIN node.
                        CtrlRibbonMainPanel.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeMain,
                            GlobalUtils.XmlElement_BACK,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Ctrl, 
                            "Panel_Main"));

                        // The main panel border reads BORDER under MAIN with the ribbon control
                        // resources.
                        CtrlRibbonMainPanelBorder.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeMain,
                            GlobalUtils.XmlElement_BORDER,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Ctrl, 
                            "Panel_Main_Border"));

                        // The main panel button uses the ribbon button resources, unlike its
                        // background and border.
                        CtrlRibbonBtnMainPanel.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeMain,
                            GlobalUtils.XmlElement_BUTTON,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Btn, 
                            "Main_Panel"));

                        // The caption QAT renderer reads the QA element under the ribbon CAPTION
                        // node.
                        CtrlRibbonCaptionQAT.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeCaption,
                            GlobalUtils.XmlElement_QA,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Ctrl,
                            "Caption_QA"));

                        // Both caption QAT renderers read the same XML element and differ only in
                        // the image resource.
                        CtrlRibbonCaptionQATGlass.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeCaption,
                            GlobalUtils.XmlElement_QA,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Ctrl,
                            "Caption_QA_Glass"));

                        // The status pane button is read from the STATUS node, which also holds
                        // the slider and progress nodes.
                        CtrlRibbonBtnStatusPane.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeStatus,
                            GlobalUtils.XmlElement_PANE_BUTTON,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Btn, 
                            "StatusPane"));

                        // The slider node supplies the track bar renderers, under the track bar
                        // resource base.
                        XmlNode nodeSlider = nodeStatus[GlobalUtils.XmlElement_SLIDER];

                        // Thumb, plus and minus each read their own element under the slider.
                        CtrlTrackBarThumb.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeSlider,
                            GlobalUtils.XmlElement_THUMB,
                            m_currentStyleAssembly,
                            resourceName_TrackBar, 
                            GlobalUtils.ResourceName_TrackBar_Thumb));

                        // The plus button uses ResourceName_TrackBar_Plus under the track bar
                        // resources.
                        CtrlTrackBarPlus.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeSlider,
                            GlobalUtils.XmlElement_PLUS,
                            m_currentStyleAssembly,
                            resourceName_TrackBar, 
                            GlobalUtils.ResourceName_TrackBar_Plus));

                        // The minus button mirrors the plus button with its own element and image.
                        CtrlTrackBarMinus.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeSlider,
                            GlobalUtils.XmlElement_MINUS,
                            m_currentStyleAssembly,
                            resourceName_TrackBar, 
                            GlobalUtils.ResourceName_TrackBar_Minus));

                        // The progress node under STATUS supplies the four progress bar renderers.
                        XmlNode nodeProgress = nodeStatus[GlobalUtils.XmlElement_PROGRESS];

                        // The background and the normal, extended and infinity fills all use the
                        // progress bar resources.
                        CtrlProgressBack.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeProgress,
                            GlobalUtils.XmlElement_BACK,
                            m_currentStyleAssembly,
                            resourceName_ProgressBar, 
                            GlobalUtils.ResourceName_ProgressBar_Back));

                        CtrlProgressNormal.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeProgress,
                            GlobalUtils.XmlElement_NORMAL,
                            m_currentStyleAssembly,
                            resourceName_ProgressBar, 
                            GlobalUtils.ResourceName_ProgressBar_Normal));

                        // The extended normal fill uses NORMAL_EXT and its own image resource.
                        CtrlProgressNormalExt.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeProgress,
                            GlobalUtils.XmlElement_NORMAL_EXT,
                            m_currentStyleAssembly,
                            resourceName_ProgressBar, 
                            GlobalUtils.ResourceName_ProgressBar_Normal_Ext));

                        // The infinity fill reads the INFINITY element.
                        CtrlProgressInfinity.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeProgress,
                            GlobalUtils.XmlElement_INFINITY,
                            m_currentStyleAssembly,
                            resourceName_ProgressBar, 
                            GlobalUtils.ResourceName_ProgressBar_Inifinity));

                        // The BORDERS node supplies the QAT and floaty borders.
                        XmlNode nodeBorders = node[GlobalUtils.XmlElement_BORDERS];

                        // The QAT border uses the literal image name "Border_QAT".
                        CtrlRibbonBorder_QAT.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeBorders,
                            GlobalUtils.XmlElement_QAT,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Ctrl, 
                            "Border_QAT"));

                        // The floaty border uses the literal image name "Border_Floaty".
                        CtrlRibbonBorder_Floaty.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeBorders,
                            GlobalUtils.XmlElement_FLOATY,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Ctrl, 
                            "Border_Floaty"));

                        // The key tip background reads BACK under KEYTIP.
                        CtrlRibbonKeyTip.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeKeyTip,
                            GlobalUtils.XmlElement_BACK,
                            m_currentStyleAssembly,
                            resourceName_Ribbon_Ctrl, 
                            "KeyTip"));


                        // KeyTip text colours come from system colours, not from the XML.
                        ColorRibbonKeyTipTextNormal = SystemColors.InfoText;
                        // Disabled key tip text uses ClrGrayedText as it stands in m_visualData;
                        // GLOBALS does not read it in this method.
                        ColorRibbonKeyTipTextDisabled = m_visualData.ClrGrayedText;
                    }
                    else if (name == GlobalUtils.XmlElement_OUTLOOK)
                    {
                        // The caption text is read from the CAPTION child, looked up inline, with
                        // the previous value as fallback.
                        ColorOutlookCaptionTextNormal = GlobalUtils.ReadColorValue(
                            node[GlobalUtils.XmlElement_CAPTION], GlobalUtils.XmlElement_TextNormal, ColorOutlookCaptionTextNormal);

                        // The page button node supplies one renderer and three text colours.
                        XmlNode nodePageBtn = node[GlobalUtils.XmlElement_PAGEBUTTON];

                        // The page button background reads BACK under the page button node with
                        // the Outlook resources.
                        CtrlOutlookPageBtn.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodePageBtn,
                            GlobalUtils.XmlElement_BACK,
                            m_currentStyleAssembly,
                            resourceName_Outlook, 
                            "BtnPage"));

                        // The normal, highlighted and pressed page text colours each fall back
                        // only to their own previous value.
                        ColorOutlookPageTextNormal = GlobalUtils.ReadColorValue(
                            nodePageBtn, GlobalUtils.XmlElement_TextNormal, ColorOutlookPageTextNormal);

                        ColorOutlookPageTextHighlighted = GlobalUtils.ReadColorValue(
                            nodePageBtn, GlobalUtils.XmlElement_TextHighlighted, ColorOutlookPageTextHighlighted);

                        ColorOutlookPageTextPressed = GlobalUtils.ReadColorValue(
                            nodePageBtn, GlobalUtils.XmlElement_TextPressed, ColorOutlookPageTextPressed);

                        // The BAR node supplies the Outlook bar background.
                        XmlNode nodeBar = node[GlobalUtils.XmlElement_BAR];

                        // The bar background reads BACK under BAR and uses the image name
                        // "BarBack".
                        CtrlOutlookBar.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeBar,
                            GlobalUtils.XmlElement_BACK,
                            m_currentStyleAssembly,
                            resourceName_Outlook, 
                            "BarBack"));
                    }
                    else if (name == GlobalUtils.XmlElement_TASK)
                    {
                        // The task pane gradient pair is read straight from the TASK node.
                        ColorTaskPaneGradientDark = GlobalUtils.ReadColorValue(
                            node, GlobalUtils.XmlElement_GradientDark, ColorTaskPaneGradientDark);
                        ColorTaskPaneGradientLight = GlobalUtils.ReadColorValue(
                            node, GlobalUtils.XmlElement_GradientLight, ColorTaskPaneGradientLight);

                        // The Group node holds a normal state and a special state, each with a
                        // caption and an area, plus the group border.
                        XmlNode nodeGroup = node[GlobalUtils.XmlElement_Group];

                        // The normal state's caption gives six colours: two gradient pairs and two
                        // text colours.
                        XmlNode nodeNormal = nodeGroup[GlobalUtils.Style_Group_States_Normal];
                        XmlNode nodeNormalCaption = nodeNormal[GlobalUtils.Style_Group_Caption];
                        ColorTaskPaneGroupCaptionDark = GlobalUtils.ReadColorValue(
                            nodeNormalCaption, GlobalUtils.XmlElement_DarkNormal, ColorTaskPaneGroupCaptionDark);
                        ColorTaskPaneGroupCaptionLight = GlobalUtils.ReadColorValue(
                            nodeNormalCaption, GlobalUtils.XmlElement_LightNormal, ColorTaskPaneGroupCaptionLight);
                        ColorTaskPaneGroupCaptionHighDark = GlobalUtils.ReadColorValue(
                            nodeNormalCaption, GlobalUtils.XmlElement_DarkHighlighted, ColorTaskPaneGroupCaptionHighDark);
                        ColorTaskPaneGroupCaptionHighLight = GlobalUtils.ReadColorValue(
                            nodeNormalCaption, GlobalUtils.XmlElement_LightHighlighted, ColorTaskPaneGroupCaptionHighLight);
                        ColorTaskPaneGroupCaptionText = GlobalUtils.ReadColorValue(
                            nodeNormalCaption, GlobalUtils.XmlElement_TextNormal, ColorTaskPaneGroupCaptionText);
                        ColorTaskPaneGroupCaptionTextHigh = GlobalUtils.ReadColorValue(
                            nodeNormalCaption, GlobalUtils.XmlElement_TextHighlighted, ColorTaskPaneGroupCaptionTextHigh);

                        // The normal area gradient comes from the Area child of the normal state.
                        XmlNode nodeNormalArea = nodeNormal[GlobalUtils.Style_Area];
                        ColorTaskPaneGroupAreaDark = GlobalUtils.ReadColorValue(
                            nodeNormalArea, GlobalUtils.XmlElement_DarkNormal, ColorTaskPaneGroupAreaDark);
                        ColorTaskPaneGroupAreaLight = GlobalUtils.ReadColorValue(
                            nodeNormalArea, GlobalUtils.XmlElement_LightNormal, ColorTaskPaneGroupAreaLight);


                        // The special state mirrors the normal state, with the same element names
                        // read into the Spec fields.
                        XmlNode nodeSpecial = nodeGroup[GlobalUtils.Style_Group_States_Spec];

                        // The special caption gives the same six colours as the normal caption.
                        XmlNode nodeSpecialCaption = nodeSpecial[GlobalUtils.Style_Group_Caption];
                        ColorTaskPaneGroupCaptionSpecDark = GlobalUtils.ReadColorValue(
                            nodeSpecialCaption, GlobalUtils.XmlElement_DarkNormal, ColorTaskPaneGroupCaptionSpecDark);
                        ColorTaskPaneGroupCaptionSpecLight = GlobalUtils.ReadColorValue(
                            nodeSpecialCaption, GlobalUtils.XmlElement_LightNormal, ColorTaskPaneGroupCaptionSpecLight);
                        ColorTaskPaneGroupCaptionHighSpecDark = GlobalUtils.ReadColorValue(
                            nodeSpecialCaption, GlobalUtils.XmlElement_DarkHighlighted, ColorTaskPaneGroupCaptionHighSpecDark);
                        ColorTaskPaneGroupCaptionHighSpecLight = GlobalUtils.ReadColorValue(
                            nodeSpecialCaption, GlobalUtils.XmlElement_LightHighlighted, ColorTaskPaneGroupCaptionHighSpecLight);
                        ColorTaskPaneGroupCaptionTextSpec = GlobalUtils.ReadColorValue(
                            nodeSpecialCaption, GlobalUtils.XmlElement_TextNormal, ColorTaskPaneGroupCaptionTextSpec);
                        ColorTaskPaneGroupCaptionTextHighSpec = GlobalUtils.ReadColorValue(
                            nodeSpecialCaption, GlobalUtils.XmlElement_TextHighlighted, ColorTaskPaneGroupCaptionTextHighSpec);

                        // The special area gradient comes from the Area child of the special
                        // state.
                        XmlNode nodeSpecArea = nodeSpecial[GlobalUtils.Style_Area];
                        ColorTaskPaneGroupAreaSpecDark = GlobalUtils.ReadColorValue(
                            nodeSpecArea, GlobalUtils.XmlElement_DarkNormal, ColorTaskPaneGroupAreaSpecDark);
                        ColorTaskPaneGroupAreaSpecLight = GlobalUtils.ReadColorValue(
                            nodeSpecArea, GlobalUtils.XmlElement_LightNormal, ColorTaskPaneGroupAreaSpecLight);

                        // The group border is read from the Group node itself, not from either
                        // state.
                        ColorTaskPaneGroupBorder = GlobalUtils.ReadColorValue(
                            nodeGroup, GlobalUtils.XmlElement_BORDER, ColorTaskPaneGroupBorder);

                        // The scroll button renderer is given this node and then the same element
                        // name again, so it expects a nested element of that name.
                        XmlNode nodeTasksPaneScrollBtn = node[GlobalUtils.XmlElement_TASK_SCROLL_BUTTON];

                        CtrlTasksPaneBtn.Create(
                            GlobalUtils.ConstructControlRendererParams(
                            nodeTasksPaneScrollBtn,
                            GlobalUtils.XmlElement_TASK_SCROLL_BUTTON,
                            m_currentStyleAssembly,
                            resourceName_TaskPane, 
                            "ScrollBtn"));
                    }
                    else if (name == GlobalUtils.XmlElement_POPUP)
                    {
                        // The desktop alert gradient pair falls back to its previous values when
                        // POPUP omits an entry.
                        DesktopAlertGradientFillDark = GlobalUtils.ReadColorValue(node, GlobalUtils.XmlElement_GradientFillDark, DesktopAlertGradientFillDark);
                        DesktopAlertGradientFillLight = GlobalUtils.ReadColorValue(node, GlobalUtils.XmlElement_GradientFillLight, DesktopAlertGradientFillLight);
                    }
                }

                // Advancing by NextSibling visits the root's children in document order; this
                // order is what the cross-section fallbacks depend on.
                node = node.NextSibling;
            }

            // Tab colours are derived after the loop from the final toolbar light colour: the
            // start is PixelAlpha of it with 105, and the finish applies 120 to the start.
            ColorTabItemStart = DrawManager.PixelAlpha(ColorToolBarGradientLight, 105);
            // The finish colour is derived from the start colour just computed, so the two lines
            // must stay in this order.
            ColorTabItemFinish = DrawManager.PixelAlpha(ColorTabItemStart, 120);

            // Default tab strip colours are set up only after every XML section has been applied.
            InitDefaultTabStripColors();
            // Set only when the whole load finishes. An early return or any exception leaves
            // m_loaded unchanged.
            m_loaded = true;
        }


    }
}
