/*
 * Draws an Office 2010 look for the ribbon, its tabs, context categories, backstage view, window
 * caption buttons, separators and tooltips, with images and colours taken from XML style data in a
 * separately loaded style assembly. OnUpdateSystemColors loads the style: it clears the colourized
 * renderers, runs the inherited update, then walks the style XML and fills the renderer,
 * image-list and colour fields. The draw overrides then read those fields. They pick an image
 * frame index from the button state, and most fall back to the inherited drawing when CanDrawImage
 * is false. Context-category renderers live in two dictionaries keyed by
 * RibbonContextCategoryColor. Recoloured copies of the main and backstage renderers are built
 * lazily while MainButtonColor is set, and are discarded whenever that colour changes or the style
 * is reloaded.
 */
namespace FenvaVo.Visualization
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Resources;
	using System.Windows.Forms;
	using System.Xml;
	using FenvaVo.Shared;

	public partial class VisualManager2010 : VisualManager2007
	{
		#region Private Members

		// ContextCategoryRendererCollection - Extended
		protected readonly System.Collections.Generic.Dictionary<RibbonContextCategoryColor, ContexCategoryRenderersEx> ContextCategoryRendererCollectionEx;
        /// <summary>
        /// Two-frame icon for the ribbon minimize button, filled from BUTTON_MINIMIZE_ICON; frame 1
        /// is drawn while the ribbon is minimized and frame 0 otherwise.
        /// </summary>
        protected readonly ImageListEx RibbonBtnMinimizeIcon;
        /// <summary>
        /// Strip drawn along the bottom of the ribbon area by OnPreDrawRibbon when tabs are
        /// transparent; its image height fixes the strip height.
        /// </summary>
        protected readonly ControlRenderer CtrlRibbonCategoryTabFrame;

        /// <summary>
        /// Category panel background: frame 0 for normal and frame 1 for highlighted, chosen in
        /// OnDrawRibbonCategoryItem.
        /// </summary>
        protected readonly ControlRenderer CtrlRibbonPanelBack;

        /// <summary>
        /// Single-frame image that OnDrawRibbonGroupSeparator stretches over the whole given
        /// rectangle.
        /// </summary>
        protected readonly ControlRenderer CtrlRibbonBtnGroupSeparator;

        /// <summary>
        /// Backstage command-item renderer: frame 1 when pressed and frame 0 when highlighted; a
        /// plain or disabled item draws nothing.
        /// </summary>
        protected readonly ControlRenderer CtrlRibbonBtnBsNormal;
        /// <summary>
        /// Backstage view-tab renderer, used in place of the command renderer for non-command
        /// items; a checked, enabled tab uses frame 1.
        /// </summary>
        protected readonly ControlRenderer CtrlRibbonBtnBsView;
        /// <summary>
        /// Drawn right-aligned, with 0 as the last draw argument, over a checked backstage view
        /// tab.
        /// </summary>
        protected readonly ImageListEx RibbonBtnBsViewIcon;
        /// <summary>
        /// Drawn right-aligned, with 255 as the last draw argument, over a checked backstage page
        /// button.
        /// </summary>
        protected readonly ImageListEx RibbonBtnBsListIcon;
        /// <summary>
        /// Loaded from SEPARATOR_HORZ and SEPARATOR_VERT on each reload and disposed with the
        /// manager.
        /// </summary>
        protected readonly ImageListEx RibbonBsSeparatorHorz;
        protected readonly ImageListEx RibbonBsSeparatorVert;
        /// <summary>
        /// Background for the backstage commands area; OnFillBackstageViewCommandsArea draws
        /// nothing unless this renderer is valid.
        /// </summary>
        protected readonly ControlRenderer CtrlRibbonBsPanelBack;
        /// <summary>
        /// Backstage text colours are not read from XML; each reload copies them from the toolbar
        /// button colours, and the active colour reuses the highlighted one.
        /// </summary>
        protected Color ColorRibbonBsTextNormal;
        protected Color ColorRibbonBsTextHighlighted;
        protected Color ColorRibbonBsTextActive;
        protected Color ColorRibbonBsTextDisabled;
        /// <summary>
        /// Backstage push-button renderer with frames 0 to 6; OnDrawBackstagePushButton maps the
        /// state onto them.
        /// </summary>
        protected readonly ControlRenderer CtrlRibbonBsBtnPush;
        /// <summary>
        /// Copy of CtrlRibbonBtnMain recoloured toward MainButtonColor. It is created on the first
        /// draw while that colour is set and cleaned on every reload and colour change, so IsValid
        /// being false means it must be rebuilt.
        /// </summary>
        protected readonly ControlRenderer CtrlRibbonBtnMainColorized;
		/// <summary>
		/// Recoloured copies of the backstage command and view renderers, built and invalidated by
		/// the same rules as the main-button copy.
		/// </summary>
		protected readonly ControlRenderer CtrlRibbonBtnBsNormalColorized;
        protected readonly ControlRenderer CtrlRibbonBtnBsViewColorized;
        // Ribbon system buttons
        protected readonly ControlRenderer CtrlSysBtnBackClose_Normal;
        /// <summary>
        /// Close-button backgrounds for small and normal captions; they replace the shared caption
        /// background only for the close button.
        /// </summary>
        protected readonly ControlRenderer CtrlSysBtnBackClose_Small;

		#endregion Private Members

		#region Protected Members

		// Ribbon buttons
		protected readonly ControlRenderer CtrlRibbonBtnRadio;
		/// <summary>
		/// Loaded from BUTTON_RADIO, BUTTON_PUSH and BUTTON_GROUP in the panel buttons node, and
		/// disposed by this class.
		/// </summary>
		protected readonly ControlRenderer CtrlRibbonBtnPush;
		protected readonly ControlRenderer CtrlRibbonBtnGroup;
		// Main button color
		protected Color m_mainButtonColor;
		/// <summary>
		/// Pen colours for backstage separators, copied from the general separator colours on each
		/// reload and replaced by fixed greys for the Black style.
		/// </summary>
		protected Color ColorBsSeparator1;
		protected Color ColorBsSeparator2;

		#endregion Protected Members

		#region Private Methods

			/// <summary>
			/// Cleans the three recoloured renderers, so that the next draw made while
			/// MainButtonColor is set rebuilds them from the freshly loaded renderers.
			/// </summary>
			[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
			private void CleanUp(
		 )
			//------------------------------------------------------------------------
		{
            CtrlRibbonBtnBsNormalColorized.CleanUp();
			CtrlRibbonBtnBsViewColorized.CleanUp();
			CtrlRibbonBtnMainColorized.CleanUp();
			
		}

		/// <summary>
		/// Has no body; Dispose(true) calls it before the chain of renderer disposals.
		/// </summary>
		private void ReleaseResources(
		 )
		//------------------------------------------------------------------------
		{
		}

		#endregion Private Methods

		/// <summary>
		/// Reloads every style-dependent renderer and colour; the order of the steps below matters
		/// because later reads use earlier values as their defaults.
		/// </summary>
		protected override void OnUpdateSystemColors(
		 )
		//-----------------------------------------------------
		{
			// Without this, the recoloured copies would stay valid and keep drawing the images of
			// the previous style.
			this.CleanUp();
			// Runs first so that the separator, menu-bar, toolbar and edit colours read below as
			// defaults already hold this style's values.
			base.OnUpdateSystemColors();

			this.ColorBsSeparator1 = this.ColorSeparator1;
			this.ColorBsSeparator2 = this.ColorSeparator2;
            // The Black style ignores the general separator colours and uses two fixed greys,
            // darker first.
            if (m_Office2010Style == Office2010Style.Black)
            {
                this.ColorBsSeparator1 = Color.FromArgb(79, 79, 79);
                this.ColorBsSeparator2 = Color.FromArgb(124, 124, 124);
            }

			// m_currentStyleAssembly is passed to every resource lookup below, so the style
			// assembly has to be loaded before any of them.
			LoadStyleAssembly();

			// The StyleXml entry holds the whole XML description that the rest of this method
			// walks.
			String strResource = (String)new ResourceManager(this.BuildResourceName("Style"), this.m_currentStyleAssembly).GetObject("StyleXml");

			// Every renderer below pairs an XML node and attribute name with one of these resource
			// sets and an image name inside it.
			String buttonsResource = this.BuildResourceName("RibbonButtons");
			String categoryResource = this.BuildResourceName("RibbonControl");
			String contextResource = this.BuildResourceName("RibbonContext");
			String comboboxResource = this.BuildResourceName("ComboBox");
			String trackbarResource = this.BuildResourceName("TrackBar");
			String progressResource = this.BuildResourceName("ProgressBar");
			String mainwndResource = this.BuildResourceName("MainWnd");
			String appcaptionResource = this.BuildResourceName("AppCaption");

			XmlDocument doc = new XmlDocument();
			doc.LoadXml(strResource);

			// If the document has no root element or the root has no children, nothing below is
			// created or read.
			XmlElement root = doc.DocumentElement;
			if (null != root)
			{
				XmlNode n = root.FirstChild;

				if (null != n)
				{
					// Walks the root's children in document order. Only MAINWND and RIBBON are
					// acted on, and a repeated node overwrites what an earlier one set.
					do
					{
						String nodeName = n.Name;

						if (nodeName == "MAINWND")
						{
							// The XmlNode indexer returns null for a missing child, so MAINWND
							// must contain CAPTION, or the second lookup runs on null.
							XmlNode data_MAINWND_CAPTION_BUTTONS = n["CAPTION"]["BUTTONS"];

							this.CtrlSysBtnBackClose_Normal.Create(GlobalUtils.ConstructControlRendererParams(data_MAINWND_CAPTION_BUTTONS, "NORMAL", this.m_currentStyleAssembly, appcaptionResource, "SysBtn_Back_C"));
							this.CtrlSysBtnBackClose_Small.Create(GlobalUtils.ConstructControlRendererParams(data_MAINWND_CAPTION_BUTTONS, "SMALL", this.m_currentStyleAssembly, appcaptionResource, "SysBtn_Back_C"));
						}
						else if (nodeName == "RIBBON")
						{
							// Any of these may be null when the node is absent; CATEGORY, CONTEXT,
							// PANEL and STATUS are indexed further below, so they must exist.
							XmlNode data_RIBBON_CATEGORY = n["CATEGORY"];
							XmlNode data_RIBBON_PANEL = n["PANEL"];
							XmlElement data_RIBBON_CONTEXT = (XmlElement)n["CONTEXT"];
							XmlNode data_RIBBON_MAIN = n["MAIN"];
							XmlNode data_RIBBON_CAPTION = n["CAPTION"];
							XmlNode data_RIBBON_STATUS = n["STATUS"];
							XmlNode data_RIBBON_BORDERS = n["BORDERS"];
							XmlNode data_RIBBON_KEYTIP = n["KEYTIP"];
							XmlNode data_RIBBON_BACKSTAGE = n["BACKSTAGE"];

							// Ribbon category
							this.CtrlRibbonCategoryBack.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_CATEGORY, "BACK", this.m_currentStyleAssembly, categoryResource, "Category_Back"));

							XmlNode data_RIBBON_CATEGORY_TAB = data_RIBBON_CATEGORY["TAB"];
							this.CtrlRibbonCategoryTab.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_CATEGORY_TAB, "BUTTON", this.m_currentStyleAssembly, categoryResource, "Category_Tab"));
							// Tab text colours fall back to the menu-bar button colours; the
							// active colour falls back to the highlighted one, not to the normal
							// one.
							this.ColorRibbonCategoryText = GlobalUtils.ReadColorValue(data_RIBBON_CATEGORY_TAB, "TextNormal", ColorMenuBarBtnText);
							this.ColorRibbonCategoryTextHighlighted = GlobalUtils.ReadColorValue(data_RIBBON_CATEGORY_TAB, "TextHighlighted", ColorMenuBarBtnTextHighlighted);
							this.ColorRibbonCategoryTextActive = GlobalUtils.ReadColorValue(data_RIBBON_CATEGORY_TAB, "TextActive", ColorMenuBarBtnTextHighlighted);
							this.ColorRibbonCategoryTextDisabled = GlobalUtils.ReadColorValue(data_RIBBON_CATEGORY_TAB, "TextDisabled", ColorMenuBarBtnTextDisabled);

							// The tab separator and frame images come from CATEGORY itself, not
							// from its TAB child.
							this.CtrlRibbonCategoryTabSep.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_CATEGORY, "TAB_SEPARATOR", this.m_currentStyleAssembly, categoryResource, "Category_Tab_Sep"));
							this.CtrlRibbonCategoryTabFrame.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_CATEGORY, "TAB_FRAME", this.m_currentStyleAssembly, categoryResource, "Category_Tab_Frame"));

							// The tab scroll buttons take their images from the buttons resource
							// set, although their XML lives under CATEGORY.
							this.CtrlRibbonCategoryBtnScroll_L.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_CATEGORY, "BUTTON_PAGE_L", this.m_currentStyleAssembly, buttonsResource, "Page_L"));
							this.CtrlRibbonCategoryBtnScroll_R.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_CATEGORY, "BUTTON_PAGE_R", this.m_currentStyleAssembly, buttonsResource, "Page_R"));

							// Ribbon Context category
							// Look for every RibbonContextCategoryColor's style names
							string[] strCategoryColorArray = Enum.GetNames(typeof(RibbonContextCategoryColor));
							// GetNames and GetValues sort members the same way, so index iItem
							// names the same member in both arrays.
							Array arrCategoryColorArray = Enum.GetValues(typeof(RibbonContextCategoryColor));
							XmlNode data_RIBBON_CONTEXT_CATEGORY = data_RIBBON_CONTEXT["CATEGORY"];
							XmlNode data_RIBBON_CONTEXT_CATEGORY_TAB = data_RIBBON_CONTEXT_CATEGORY["TAB"];
							XmlNode data_RIBBON_CONTEXT_CATEGORY_CAPTION = data_RIBBON_CONTEXT_CATEGORY["CAPTION"];
							// The loop starts at 1, so the member at index 0 gets no renderers.
							// The drawing methods look up only colours other than
							// RibbonContextCategoryColor.None, so every other member must be
							// registered here, or the later dictionary lookup throws
							// KeyNotFoundException.
							for (int iItem = 1; iItem < strCategoryColorArray.Length; iItem++)
							{
								// Each colour gets its own resource set, named "RibbonContext"
								// followed by the member name, while all colours share the same
								// XML nodes.
								string ctxResource = this.BuildResourceName(string.Concat("RibbonContext", strCategoryColorArray[iItem]));
								ContexCategoryRenderers ctxCategoryRenderers = new ContexCategoryRenderers();
								ContexCategoryRenderersEx ctxCategoryRendersEx = new ContexCategoryRenderersEx();

								ctxCategoryRenderers.ContextColor = (RibbonContextCategoryColor)arrCategoryColorArray.GetValue(iItem);
								ctxCategoryRendersEx.ContextColor = (RibbonContextCategoryColor)arrCategoryColorArray.GetValue(iItem);
								
								ctxCategoryRenderers.CtrlPanelBack.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_CONTEXT_CATEGORY, "BACK", this.m_currentStyleAssembly, ctxResource, "Back"));
								ctxCategoryRenderers.CtrlTab.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_CONTEXT_CATEGORY_TAB, "BUTTON", this.m_currentStyleAssembly, ctxResource, "Tab"));
								ctxCategoryRendersEx.CtrlTabGlow.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_CONTEXT_CATEGORY_TAB, "GLOW", this.m_currentStyleAssembly, ctxResource, "Tab_Glow"));

								// Context tab colours default to the regular category tab colours
								// read above, so those must be read first.
								ctxCategoryRenderers.ColorTabTextNormal = GlobalUtils.ReadColorValue(data_RIBBON_CONTEXT_CATEGORY_TAB, "TextNormal", this.ColorRibbonCategoryText);
								ctxCategoryRenderers.ColorTabTextHighlighted = GlobalUtils.ReadColorValue(data_RIBBON_CONTEXT_CATEGORY_TAB, "TextHighlighted", this.ColorRibbonCategoryTextHighlighted);
								ctxCategoryRenderers.ColorTabTextActive = GlobalUtils.ReadColorValue(data_RIBBON_CONTEXT_CATEGORY_TAB, "TextActive", this.ColorRibbonCategoryTextHighlighted);

								ctxCategoryRenderers.CtrlCaption.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_CONTEXT_CATEGORY_CAPTION, "BACK", this.m_currentStyleAssembly, ctxResource, "Caption"));
								ctxCategoryRenderers.ColorCaptionText = GlobalUtils.ReadColorValue(data_RIBBON_CONTEXT_CATEGORY_CAPTION, "TextNormal", this.ColorRibbonCategoryText);

								ctxCategoryRenderers.CtrlDefaultButton.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_CONTEXT_CATEGORY, "BUTTON_DEFAULT", this.m_currentStyleAssembly, ctxResource, "Default"));

								// Do not forget to do the following to add any Context Category Colour style
								if (!this.ContextCategoryRendererCollection.ContainsKey(ctxCategoryRenderers.ContextColor))
								{
									this.ContextCategoryRendererCollection.Add(ctxCategoryRenderers.ContextColor, ctxCategoryRenderers);
								}

								ctxCategoryRendersEx.CtrlSeparator.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_CONTEXT_CATEGORY, "SEPARATOR", this.m_currentStyleAssembly, ctxResource, "Separator"));
								ctxCategoryRendersEx.CtrlPanelBack.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_CONTEXT_CATEGORY, "PANEL", this.m_currentStyleAssembly, ctxResource, "Panel"));

								// Do not forget to do the following to add any Context Category Colour style
								this.ContextCategoryRendererCollectionEx[ctxCategoryRendersEx.ContextColor] = ctxCategoryRendersEx;
							}

							// Ribbon panel
							XmlNode data_RIBBON_PANEL_BACK = data_RIBBON_PANEL["BACK"];
							// Panel back images come from PANEL/BACK's FULL attribute in the
							// category resource set.
							this.CtrlRibbonPanelBack.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_PANEL_BACK, "FULL", this.m_currentStyleAssembly, categoryResource, "Panel_Back"));

							XmlNode data_RIBBON_PANEL_BUTTONS_CAPTION = data_RIBBON_PANEL["CAPTION"];
							this.CtrlRibbonBtnLaunch.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_PANEL_BUTTONS_CAPTION, "LAUNCH_BTN", this.m_currentStyleAssembly, buttonsResource, "Launch"));
							GlobalUtils.ReadImageListEx(data_RIBBON_PANEL_BUTTONS_CAPTION, "LAUNCH_ICON", this.RibbonBtnLaunchIcon, this.m_currentStyleAssembly, buttonsResource, "Launch_Icon");

							// Missing panel text colours become Color.Empty, and the caption
							// colours then default to these values.
							this.ColorRibbonPanelText = GlobalUtils.ReadColorValue(data_RIBBON_PANEL, "TextNormal", Color.Empty);
							this.ColorRibbonPanelTextHighlighted = GlobalUtils.ReadColorValue(data_RIBBON_PANEL, "TextHighlighted", Color.Empty);

							this.ColorRibbonPanelCaptionText = GlobalUtils.ReadColorValue(data_RIBBON_PANEL_BUTTONS_CAPTION, "TextNormal", this.ColorRibbonPanelText);
							this.ColorRibbonPanelCaptionTextHighlighted = GlobalUtils.ReadColorValue(data_RIBBON_PANEL_BUTTONS_CAPTION, "TextHighlighted", this.ColorRibbonPanelTextHighlighted);

							GlobalUtils.ReadImageListEx(data_RIBBON_PANEL, "SEPARATOR", this.RibbonPanelSeparator, this.m_currentStyleAssembly, categoryResource, "Separator");

							this.CtrlRibbonPanelQAT.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_PANEL, "QAT", this.m_currentStyleAssembly, categoryResource, "Panel_QAT"));

							XmlNode data_RIBBON_PANEL_BUTTONS = data_RIBBON_PANEL["BUTTONS"];

							this.CtrlRibbonBtnGroup_S.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_PANEL_BUTTONS, "BUTTON_GROUP_S", this.m_currentStyleAssembly, buttonsResource, "Group_S"));
							this.CtrlRibbonBtnGroupMenu_F_C.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_PANEL_BUTTONS, "BUTTON_GROUPMENU_F_C", this.m_currentStyleAssembly, buttonsResource, "GroupMenu_F_C"));
							this.CtrlRibbonBtnGroupMenu_F_M.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_PANEL_BUTTONS, "BUTTON_GROUPMENU_F_M", this.m_currentStyleAssembly, buttonsResource, "GroupMenu_F_M"));
							this.CtrlRibbonBtnGroupMenu_M_C.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_PANEL_BUTTONS, "BUTTON_GROUPMENU_M_C", this.m_currentStyleAssembly, buttonsResource, "GroupMenu_M_C"));
							this.CtrlRibbonBtnGroupMenu_M_M.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_PANEL_BUTTONS, "BUTTON_GROUPMENU_M_M", this.m_currentStyleAssembly, buttonsResource, "GroupMenu_M_M"));
							this.CtrlRibbonBtnGroupMenu_L_C.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_PANEL_BUTTONS, "BUTTON_GROUPMENU_L_C", this.m_currentStyleAssembly, buttonsResource, "GroupMenu_L_C"));
							this.CtrlRibbonBtnGroupMenu_L_M.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_PANEL_BUTTONS, "BUTTON_GROUPMENU_L_M", this.m_currentStyleAssembly, buttonsResource, "GroupMenu_L_M"));
							this.CtrlRibbonBtn_S.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_PANEL_BUTTONS, "BUTTON_NORMAL_S", this.m_currentStyleAssembly, buttonsResource, "Normal_S"));
							this.CtrlRibbonBtn_B.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_PANEL_BUTTONS, "BUTTON_NORMAL_B", this.m_currentStyleAssembly, buttonsResource, "Normal_B"));
							this.CtrlRibbonBtnDefault.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_PANEL_BUTTONS, "BUTTON_DEFAULT", this.m_currentStyleAssembly, buttonsResource, "Default"));
							this.CtrlRibbonBtnDefaultIcon.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_PANEL_BUTTONS, "BUTTON_DEFAULT_ICON", this.m_currentStyleAssembly, buttonsResource, "Default_Icon"));
							this.CtrlRibbonBtnDefaultQAT.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_PANEL_BUTTONS, "BUTTON_DEFAULT_QAT", this.m_currentStyleAssembly, buttonsResource, "Default_QAT"));
							// The QAT icon is read only when no BUTTON_DEFAULT_QAT image could be
							// created.
							if (!this.CtrlRibbonBtnDefaultQAT.IsValid)
							{
								this.CtrlRibbonBtnDefaultQATIcon.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_PANEL_BUTTONS, "BUTTON_DEFAULT_QAT_ICON", this.m_currentStyleAssembly, buttonsResource, "Default_QAT_Icon"));
							}
							this.CtrlRibbonBtnMenuH_C.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_PANEL_BUTTONS, "BUTTON_MENU_H_C", this.m_currentStyleAssembly, buttonsResource, "Menu_H_C"));
							this.CtrlRibbonBtnMenuH_M.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_PANEL_BUTTONS, "BUTTON_MENU_H_M", this.m_currentStyleAssembly, buttonsResource, "Menu_H_M"));
							this.CtrlRibbonBtnMenuV_C.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_PANEL_BUTTONS, "BUTTON_MENU_V_C", this.m_currentStyleAssembly, buttonsResource, "Menu_V_C"));
							this.CtrlRibbonBtnMenuV_M.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_PANEL_BUTTONS, "BUTTON_MENU_V_M", this.m_currentStyleAssembly, buttonsResource, "Menu_V_M"));
							this.CtrlRibbonBtnCheck.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_PANEL_BUTTONS, "BUTTON_CHECK", this.m_currentStyleAssembly, buttonsResource, "Check"));
							this.CtrlRibbonBtnRadio.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_PANEL_BUTTONS, "BUTTON_RADIO", this.m_currentStyleAssembly, buttonsResource, "Radio"));
							this.CtrlRibbonBtnPush.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_PANEL_BUTTONS, "BUTTON_PUSH", this.m_currentStyleAssembly, buttonsResource, "Push"));
							this.CtrlRibbonBtnGroup.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_PANEL_BUTTONS, "BUTTON_GROUP", this.m_currentStyleAssembly, buttonsResource, "Group"));
							this.CtrlRibbonBtnGallery_T.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_PANEL_BUTTONS, "BUTTON_PNL_T", this.m_currentStyleAssembly, buttonsResource, "Palette_T"));
							this.CtrlRibbonBtnGallery_M.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_PANEL_BUTTONS, "BUTTON_PNL_M", this.m_currentStyleAssembly, buttonsResource, "Palette_M"));
							this.CtrlRibbonBtnGallery_B.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_PANEL_BUTTONS, "BUTTON_PNL_B", this.m_currentStyleAssembly, buttonsResource, "Palette_B"));
							GlobalUtils.ReadImageListEx(data_RIBBON_PANEL_BUTTONS, "BUTTON_MINIMIZE_ICON", this.RibbonBtnMinimizeIcon, this.m_currentStyleAssembly, buttonsResource, "Minimize_Icon");
							this.CtrlRibbonBtnGroupSeparator.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_PANEL_BUTTONS, "BUTTON_GROUP_SEPARATOR", this.m_currentStyleAssembly, buttonsResource, "GroupSeparator"));

							XmlNode data_RIBBON_PANEL_EDIT = data_RIBBON_PANEL["EDIT"];
							// The edit fill colours come from XML with Color.Empty as the default,
							// while the border and selection colours are copied from the general
							// edit colours.
							this.ColorRibbonEdit = GlobalUtils.ReadColorValue(data_RIBBON_PANEL_EDIT, "Normal", Color.Empty);
							this.ColorRibbonEditHighlighted = GlobalUtils.ReadColorValue(data_RIBBON_PANEL_EDIT, "Highlighted", Color.Empty);
							this.ColorRibbonEditDisabled = GlobalUtils.ReadColorValue(data_RIBBON_PANEL_EDIT, "Disabled", Color.Empty);
							this.ColorRibbonEditPressed = GlobalUtils.ReadColorValue(data_RIBBON_PANEL_EDIT, "Pressed", Color.Empty);

							this.ColorRibbonEditBorder = this.ColorEditBorder;
							this.ColorRibbonEditBorderHighlighted = this.ColorEditBorderHighlighted;
							this.ColorRibbonEditBorderDisabled = this.ColorEditBorderDisabled;
							this.ColorRibbonEditSelection = this.ColorEditSelection;

							XmlNode data_RIBBON_PANEL_EDIT_BUTTON = data_RIBBON_PANEL_EDIT["BUTTON"];
							this.ColorRibbonComboBtnStart = GlobalUtils.ReadColorValue(data_RIBBON_PANEL_EDIT_BUTTON, "GradientStartNormal", Color.Empty);
							this.ColorRibbonComboBtnFinish = GlobalUtils.ReadColorValue(data_RIBBON_PANEL_EDIT_BUTTON, "GradientFinishNormal", Color.Empty);
							this.ColorRibbonComboBtnBorder = GlobalUtils.ReadColorValue(data_RIBBON_PANEL_EDIT_BUTTON, "BtnBorderNormal", Color.Empty);

							this.CtrlRibbonComboBoxBtn.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_PANEL_EDIT_BUTTON, "IMAGE", this.m_currentStyleAssembly, comboboxResource, "Btn"));

							// The highlighted, disabled and pressed gradient and border colours
							// are read only when the combo button has no image.
							if (!this.CtrlRibbonComboBoxBtn.IsValid)
							{
								this.ColorRibbonComboBtnHighlightedStart = GlobalUtils.ReadColorValue(data_RIBBON_PANEL_EDIT_BUTTON, "GradientStartHighlighted", Color.Empty);
								this.ColorRibbonComboBtnHighlightedFinish = GlobalUtils.ReadColorValue(data_RIBBON_PANEL_EDIT_BUTTON, "GradientFinishHighlighted", Color.Empty);
								this.ColorRibbonComboBtnDisabledStart = GlobalUtils.ReadColorValue(data_RIBBON_PANEL_EDIT_BUTTON, "GradientStartDisabled", Color.Empty);
								this.ColorRibbonComboBtnDisabledFinish = GlobalUtils.ReadColorValue(data_RIBBON_PANEL_EDIT_BUTTON, "GradientFinishDisabled", Color.Empty);
								this.ColorRibbonComboBtnPressedStart = GlobalUtils.ReadColorValue(data_RIBBON_PANEL_EDIT_BUTTON, "GradientStartPressed", Color.Empty);
								this.ColorRibbonComboBtnPressedFinish = GlobalUtils.ReadColorValue(data_RIBBON_PANEL_EDIT_BUTTON, "GradientFinishPressed", Color.Empty);

								this.ColorRibbonComboBtnBorderHighlighted = GlobalUtils.ReadColorValue(data_RIBBON_PANEL_EDIT_BUTTON, "BtnBorderHighlighted", Color.Empty);
								this.ColorRibbonComboBtnBorderDisabled = GlobalUtils.ReadColorValue(data_RIBBON_PANEL_EDIT_BUTTON, "BtnBorderDisabled", Color.Empty);
								this.ColorRibbonComboBtnBorderPressed = this.ColorRibbonComboBtnBorderHighlighted;
								this.ColorRibbonComboBtnBorderPressed = GlobalUtils.ReadColorValue(data_RIBBON_PANEL_EDIT_BUTTON, "BtnBorderPressed", this.ColorRibbonComboBtnBorderHighlighted);
							}

							// Ribbon main button
							this.CtrlRibbonBtnMain.Create(GlobalUtils.ConstructControlRendererParams(n, "MAIN_BUTTON", this.m_currentStyleAssembly, buttonsResource, "Main"));

							this.CtrlRibbonMainPanel.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_MAIN, "BACK", this.m_currentStyleAssembly, categoryResource, "Panel_Main"));

							this.CtrlRibbonMainPanelBorder.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_MAIN, "BORDER", this.m_currentStyleAssembly, categoryResource, "Panel_Main_Border"));

							this.CtrlRibbonBtnMainPanel.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_MAIN, "BUTTON", this.m_currentStyleAssembly, buttonsResource, "Main_Panel"));

							// Ribbon caption
							this.CtrlRibbonCaptionQAT.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_CAPTION, "QA", this.m_currentStyleAssembly, categoryResource, "Caption_QA"));
							this.CtrlRibbonCaptionQATGlass.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_CAPTION, "QA", this.m_currentStyleAssembly, categoryResource, "Caption_QA_Glass"));

							// Ribbon backstage
							this.CtrlRibbonBsBtnPush.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_BACKSTAGE, "BUTTON_PUSH", this.m_currentStyleAssembly, buttonsResource, "BS_Push"));
							this.CtrlRibbonBsPanelBack.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_BACKSTAGE, "PANEL_BACK", this.m_currentStyleAssembly, categoryResource, "Panel_BS"));
							this.CtrlRibbonBtnBsNormal.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_BACKSTAGE, "BUTTON_NORMAL", this.m_currentStyleAssembly, buttonsResource, "BS_Normal"));
							this.CtrlRibbonBtnBsView.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_BACKSTAGE, "BUTTON_VIEW", this.m_currentStyleAssembly, buttonsResource, "BS_View"));
							GlobalUtils.ReadImageListEx(data_RIBBON_BACKSTAGE, "BUTTON_VIEW_ICON", this.RibbonBtnBsViewIcon, this.m_currentStyleAssembly, buttonsResource, "BS_View_Icon");
							GlobalUtils.ReadImageListEx(data_RIBBON_BACKSTAGE, "BUTTON_LIST_ICON", this.RibbonBtnBsListIcon, this.m_currentStyleAssembly, buttonsResource, "BS_List_Icon");
							GlobalUtils.ReadImageListEx(data_RIBBON_BACKSTAGE, "SEPARATOR_HORZ", this.RibbonBsSeparatorHorz, this.m_currentStyleAssembly, buttonsResource, "BS_Separator_H");
							GlobalUtils.ReadImageListEx(data_RIBBON_BACKSTAGE, "SEPARATOR_VERT", this.RibbonBsSeparatorVert, this.m_currentStyleAssembly, buttonsResource, "BS_Separator_V");
							this.ColorRibbonBsTextNormal = this.ColorToolBarBtnText;
							this.ColorRibbonBsTextHighlighted = this.ColorToolBarBtnTextHighlighted;
							this.ColorRibbonBsTextActive = this.ColorRibbonBsTextHighlighted;
							this.ColorRibbonBsTextDisabled = this.ColorToolBarBtnTextDisabled;

							// Ribbon status bar
							this.CtrlRibbonBtnStatusPane.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_STATUS, "PANE_BUTTON", this.m_currentStyleAssembly, buttonsResource, "StatusPane"));

							XmlNode data_RIBBON_STATUS_SLIDER = data_RIBBON_STATUS["SLIDER"];
							this.CtrlTrackBarThumb.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_STATUS_SLIDER, "THUMB", this.m_currentStyleAssembly, trackbarResource, "Thumb"));
							this.CtrlTrackBarThumb_H.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_STATUS_SLIDER, "THUMB_H", this.m_currentStyleAssembly, trackbarResource, "Thumb_H"));
							this.CtrlTrackBarThumb_T.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_STATUS_SLIDER, "THUMB_T", this.m_currentStyleAssembly, trackbarResource, "Thumb_T"));
							this.CtrlTrackBarThumb_R.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_STATUS_SLIDER, "THUMB_R", this.m_currentStyleAssembly, trackbarResource, "Thumb_R"));
							this.CtrlTrackBarThumb_V.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_STATUS_SLIDER, "THUMB_V", this.m_currentStyleAssembly, trackbarResource, "Thumb_V"));
							this.CtrlTrackBarThumb_L.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_STATUS_SLIDER, "THUMB_L", this.m_currentStyleAssembly, trackbarResource, "Thumb_L"));
							this.CtrlTrackBarPlus.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_STATUS_SLIDER, "PLUS", this.m_currentStyleAssembly, trackbarResource, "Plus"));
							this.CtrlTrackBarMinus.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_STATUS_SLIDER, "MINUS", this.m_currentStyleAssembly, trackbarResource, "Minus"));

							XmlNode data_RIBBON_STATUS_PROGRESS = data_RIBBON_STATUS["PROGRESS"];
							this.CtrlProgressBack.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_STATUS_PROGRESS, "BACK", this.m_currentStyleAssembly, progressResource, "Back"));
							this.CtrlProgressNormal.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_STATUS_PROGRESS, "NORMAL", this.m_currentStyleAssembly, progressResource, "Normal"));
							this.CtrlProgressNormalExt.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_STATUS_PROGRESS, "NORMAL_EXT", this.m_currentStyleAssembly, progressResource, "Normal_Ext"));
							this.CtrlProgressInfinity.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_STATUS_PROGRESS, "INFINITY", this.m_currentStyleAssembly, progressResource, "Infinity"));

							// Ribbon borders
							this.CtrlRibbonBorder_QAT.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_BORDERS, "QAT", this.m_currentStyleAssembly, categoryResource, "Border_QAT"));
							this.CtrlRibbonBorder_Floaty.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_BORDERS, "FLOATY", this.m_currentStyleAssembly, categoryResource, "Border_Floaty"));
							this.CtrlRibbonBorder_Panel.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_BORDERS, "PANEL", this.m_currentStyleAssembly, categoryResource, "Border_Panel"));

							// Ribbon keytips
							this.CtrlRibbonKeyTip.Create(GlobalUtils.ConstructControlRendererParams(data_RIBBON_KEYTIP, "BACK", this.m_currentStyleAssembly, categoryResource, "KeyTip"));
							// A missing keytip text colour becomes SystemColors.InfoText, and the
							// fix flag records that this default was used.
							this.ColorRibbonKeyTipTextNormal = GlobalUtils.ReadColorValue(data_RIBBON_KEYTIP, "TextNormal", Color.Empty);

							bool fix = false;
							if (this.ColorRibbonKeyTipTextNormal == Color.Empty)
							{
								this.ColorRibbonKeyTipTextNormal = SystemColors.InfoText;
								fix = true;
							}

							// A missing disabled colour is the system grayed-text colour when the
							// normal colour was defaulted; otherwise it is the normal colour
							// blended toward the window colour by PixelAlpha with 50.
							this.ColorRibbonKeyTipTextDisabled = GlobalUtils.ReadColorValue(data_RIBBON_KEYTIP, "TextDisabled", Color.Empty);
							if (this.ColorRibbonKeyTipTextDisabled == Color.Empty)
							{
								if (fix)
								{
									this.ColorRibbonKeyTipTextDisabled = this.m_visualData.ClrGrayedText;
								}
								else
								{
									this.ColorRibbonKeyTipTextDisabled = DrawManager.PixelAlpha(this.ColorRibbonKeyTipTextNormal, this.m_visualData.ClrWindow, 50);
								}
							}
						}

						n = n.NextSibling;
					} while (null != n);
				}
			}

			// Keeps this instance reachable until the loading has finished; most draw methods
			// below end the same way.
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Returns a full assembly display name for the Blue, Black and Silver styles; any other
		/// value gets only the short Blue name, with no version, culture or token.
		/// </summary>
		public override string GetFullStyleAssemblyName(
		  )
		//----------------------------------------------------
		{
			switch (this.m_Office2010Style)
			{
				case Office2010Style.Blue:
					return "FenvaVo.Visualization.Style2010.Blue,Version=7.1.10000.0,Culture=neutral,PublicKeyToken=0721cd1a7b48d605";

				case Office2010Style.Black:
					return "FenvaVo.Visualization.Style2010.Black,Version=7.1.10000.0,Culture=neutral,PublicKeyToken=4bdf0f1971c9b2a0";

				case Office2010Style.Silver:
					return "FenvaVo.Visualization.Style2010.Silver,Version=7.1.10000.0,Culture=neutral,PublicKeyToken=28545cd50eb5f7d1";

				default:
					return "FenvaVo.Visualization.Style2010.Blue";
			}
		}

		/// <summary>
		/// Short-name counterpart of GetFullStyleAssemblyName, with the same fallback to Blue.
		/// </summary>
		public override string GetStyleAssemblyName(
		  )
		//------------------------------------------
		{
			switch (this.m_Office2010Style)
			{
				case Office2010Style.Blue:
					return "FenvaVo.Visualization.Style2010.Blue";

				case Office2010Style.Black:
					return "FenvaVo.Visualization.Style2010.Black";

				case Office2010Style.Silver:
					return "FenvaVo.Visualization.Style2010.Silver";

				default:
					return "FenvaVo.Visualization.Style2010.Blue";
			}
		}

		public override void OnFillBarBackground(ControlVisualDef vd)
		{
			base.OnFillBarBackground(vd);
		}

		/// <summary>
		/// Draws a split button as a body part and an arrow part, each with its own frame. In the
		/// idle state (not pressed, highlighted, dropped down or checked) nothing is drawn.
		/// </summary>
		public override void OnFillSplitButton(DrawButtonDef vd)
		{
			if (!this.CanDrawImage())
			{
				base.OnFillSplitButton(vd);
				return;
			}

			if ((vd.Pressed) || (vd.Highlighted) || (vd.IsDroppedDown) || vd.Checked)
			{
				Rectangle rect = vd.RectArea;
				Rectangle rectArrow = vd.ArrowBounds;

				// In large mode the arrow sits below the body, so its height is taken off the
				// body; otherwise the arrow sits to the right and its width is taken off.
				Rectangle rectLeft = rect;
				if (vd.LargeMode)
				{
					rectLeft.Height -= rectArrow.Height;
				}
				else
				{
					rectLeft.Width -= rectArrow.Width;
				}

				int indexArrow = -1;
				int indexLeft = -1;

				// Dropped down takes priority over pressed, and pressed over highlighted. For
				// example, highlighted with the mouse over the arrow gives body 0 and arrow 5.
				if (vd.IsDroppedDown)
				{
					indexLeft = 2;
					indexArrow = 1;
				}
				else
                {
					if (vd.Pressed)
					{
						if (vd.ArrowPressed)
						{
							indexLeft = 5;
							indexArrow = 5;
						}
						else
						{
							indexLeft = 5;
							indexArrow = vd.MouseOverArrow ? 5 : 1;
						}
					}
                    else
					{
						if (vd.Highlighted)
						{
							if (vd.MouseOverArrow)
							{
								indexLeft = 0;
								indexArrow = 5;
							}
							else
							{
								indexLeft = 5;
								indexArrow = 0;
							}
						}
					}
                }

				// A checked button recomputes both indices and discards the ones chosen above. For
				// example, checked with no other state gives 2 and 2, and checked and highlighted
				// away from the arrow gives body 4 and arrow 3.
				if (vd.Checked)
				{
					bool bHighlighted = vd.Highlighted;

					if (!bHighlighted && !vd.Pressed && !vd.IsDroppedDown)
                    {
						indexArrow = 2;
						indexLeft = 2;
					}
					else if (vd.IsDroppedDown)
					{
						indexArrow = 5;
						indexLeft = 2;
					}
					else if (vd.Pressed)
					{
						if (vd.ArrowPressed)
						{
							indexLeft = vd.MouseOverArrow ? 1 : 2;
							indexArrow = 2;
						}
						else
						{
							if (vd.MouseOverArrow)
							{
								indexLeft = 2;
								indexArrow = 2;
							}
							else
							{
								indexLeft = 4;
								indexArrow = 1;
							}
						}
					}
					else if (bHighlighted)
					{
						if (vd.MouseOverArrow)
						{
							indexLeft = 0;
							indexArrow = 2;
						}
						else
						{
							indexLeft = 4;
							indexArrow = 3;
						}
					}
				}

				// Large buttons use the vertical menu renderers and small ones the horizontal
				// ones.
				ControlRenderer ctrlBorder = vd.LargeMode ? CtrlRibbonBtnMenuV_C : CtrlRibbonBtnMenuH_C;
				ControlRenderer ctrlBack = vd.LargeMode ? CtrlRibbonBtnMenuV_M : CtrlRibbonBtnMenuH_M;

				if (indexArrow != -1)
				{
					ctrlBorder.Draw(vd.Graphics, rectLeft, indexArrow);
				}

				if (indexLeft != -1)
				{
					ctrlBack.Draw(vd.Graphics, rectArrow, indexLeft);
				}

				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Fills a category panel with frame 1 and returns the highlighted panel text colour when
		/// highlighted; otherwise it uses frame 0 and the normal panel text colour.
		/// </summary>
		public override Color OnDrawRibbonCategoryItem(DrawRibbonCategoryItemDef vd)
		{
			if (!this.CanDrawImage())
				return base.OnDrawRibbonCategoryItem(vd);

			Color clrText = this.ColorRibbonPanelText;

			int index;

			if (vd.Highlighted)
			{
				clrText = this.ColorRibbonPanelTextHighlighted;
				index = 1;
			}
			else
			{
				index = 0;
			}

			Rectangle rect = vd.RectArea;

			this.CtrlRibbonPanelBack.Draw(vd.Graphics, rect, index);

			GC.KeepAlive(this);

			return clrText;
		}

		/// <summary>
		/// The tag holds the context colour's enum name as a string. A null tag or None draws
		/// nothing, a non-string tag fails the cast, and a name that is not a member makes the
		/// conversion throw.
		/// </summary>
		public override void OnDrawRibbonContextSeparator(VisualizationDefBase vd)
		{
			if (!this.CanDrawImage())
			{
				base.OnDrawRibbonContextSeparator(vd);
				return;
			}

			Object tag = vd.Tag;
			if (null != tag)
			{
				TypeConverter conv = new EnumConverter(typeof(RibbonContextCategoryColor));
				RibbonContextCategoryColor ctxColor = (RibbonContextCategoryColor)conv.ConvertFromString((String)tag);
				if (ctxColor != RibbonContextCategoryColor.None)
				{
					ContexCategoryRenderersEx ctxRenders = this.ContextCategoryRendererCollectionEx[ctxColor];
					Rectangle rect = vd.RectArea;

					ctxRenders.CtrlSeparator.Draw(vd.Graphics, rect, 0);
				}
			}
		}

		/// <summary>
		/// Draws a category tab and returns the colour its text should use; context-coloured tabs
		/// swap in their own renderers and colours.
		/// </summary>
		public override Color OnDrawRibbonCategoryTab(DrawRibbonCategoryTabDef vd)
		{
			if (!this.CanDrawImage())
				return base.OnDrawRibbonCategoryTab(vd);

			// highlight marks the active tab while the ribbon shows its elements or is dropped
			// down; hover counts only while the tab is not dropped down.
			bool highlight = ((vd.Active) && (!vd.RibbonHideElements || vd.IsDroppedDown));
			bool hovered = (vd.Highlighted && !vd.IsDroppedDown);
			bool pressed = vd.Pressed;

			Rectangle rectTab = vd.RectArea;
			// Extends the tab one pixel downward before drawing.
			rectTab.Height = rectTab.Height + 1;

			int separatorRatio = 0;
			if (this.CtrlRibbonCategoryTabSep.IsValid)
			{
				// A positive TruncateRatio shifts the tab one pixel right and narrows it by one
				// pixel, leaving room for the separator drawn at its right edge.
				separatorRatio = vd.TruncateRatio;
				if (separatorRatio > 0)
				{
					rectTab.X += 1;
					rectTab.Width -= 1;
				}
			}

			ControlRenderer ctrlTab = this.CtrlRibbonCategoryTab;
			ControlRenderer ctrlGlow = null;
			Color clrText = this.ColorRibbonCategoryText;
			Color clrFocus = this.ColorRibbonCategoryTextHighlighted;
			Color clrActive = this.ColorRibbonCategoryTextActive;
			RibbonContextCategoryColor ctxColor = vd.CategoryColor;
			// A context colour replaces the tab renderer and all three text colours with that
			// colour's entries.
			if (ctxColor != RibbonContextCategoryColor.None)
			{
				ContexCategoryRenderers ctxRenders = this.ContextCategoryRendererCollection[ctxColor];
				ctrlTab = ctxRenders.CtrlTab;
				clrText = ctxRenders.ColorTabTextNormal;
				clrFocus = ctxRenders.ColorTabTextHighlighted;
				clrActive = ctxRenders.ColorTabTextActive;
				// The glow is used only for a highlighted tab whose colour has a valid glow image.
				if (highlight)
				{
					ContexCategoryRenderersEx ctxRendersEx = this.ContextCategoryRendererCollectionEx[vd.CategoryColor];
					if (ctxRendersEx.CtrlTabGlow.IsValid)
					{
						ctrlGlow = ctxRendersEx.CtrlTabGlow;
					}
				}
			}

			if (highlight || pressed || hovered)
			{
				if (null != ctrlGlow)
				{
					// A tab wider than the glow centres the glow: tab width 100 and glow width 60
					// give X + 20 and width 60. A narrower tab keeps its own width.
					Rectangle newRect = rectTab;
					Rectangle rectGlow = ctrlGlow.Params.RectImage;
					if (newRect.Width > rectGlow.Width)
					{
						int iWidth = (newRect.Width - rectGlow.Width) / 2;
						newRect.X += iWidth;
						newRect.Width = rectGlow.Width;
					}

					// Moves up by half the glow height and takes the glow's height, so the glow
					// straddles the tab's top edge.
					newRect.Offset(0, rectGlow.Height / -2);
					newRect.Height = rectGlow.Height;

					ctrlGlow.Draw(vd.Graphics, newRect, 0);
				}

				// Frame 1 is used for a highlighted tab; pressed or hovered tabs use frame 0, and
				// tabs with none of these states draw no tab image.
				int iButtonState = 0;
				if (highlight)
				{
					iButtonState = 1;
				}

				ctrlTab.Draw(vd.Graphics, rectTab, iButtonState);
			}

			if (separatorRatio > 0)
			{
				Rectangle rect = rectTab;

				// The separator starts at the tab's right edge, takes the image width and is one
				// pixel shorter than the tab.
				rect.X = rect.Right;

				Rectangle rectImage = this.CtrlRibbonCategoryTabSep.Params.RectImage;
				rect.Width = rectImage.Width;
				int height = rect.Height - 1;
				rect.Height = height;

				// The ratio is treated as a percentage of 255 alpha: 40 gives 40 * 255 / 100 =
				// 102, and anything above 100 (120 gives 306) is capped at 255.
				this.CtrlRibbonCategoryTabSep.Draw(vd.Graphics, rect, 0, (byte)Math.Min((separatorRatio * 255 / 100), 255));
			}

			// With no active colour, the text uses two states (highlighted or normal); otherwise
			// it uses three: active, hovered or normal.
			if (clrActive == Color.Empty)
			{
				GC.KeepAlive(this);
				return highlight ? clrFocus : clrText;
			}
			else
			{
				Color clrTop = highlight ? clrActive : (hovered ? clrFocus : clrText);
				return clrTop;
			}
		}

		/// <summary>
		/// Draws a group button. With an arrow, the body uses GroupMenu_F_C and the arrow uses
		/// GroupMenu_L_M, each with its own frame; without one, only Group_S is drawn over the
		/// body.
		/// </summary>
		public override void OnFillGroupButton(DrawButtonDef vd)
		{
			if (!this.CanDrawImage())
			{
				base.OnFillGroupButton(vd);
				return;
			}

			int hasArrow = (vd.ArrowBounds.IsEmpty) ? 0 : 1;

			int indexLeft = -1;
			int indexRight = -1;

			Rectangle rectLeft = vd.RectArea;
			Rectangle rectArrow = vd.ArrowBounds;

			// An empty ArrowBounds has zero width, so a button without an arrow keeps its full
			// width here.
			rectLeft.Width = rectLeft.Width - rectArrow.Width;

			ControlRenderer ctrlBorder = null;
			ControlRenderer ctrlBack = null;

			if (hasArrow != 0)
			{
				if (!vd.Pressed && !vd.Checked && !vd.Highlighted && !vd.IsDroppedDown)
				{
					indexLeft = 0;
					indexRight = 0;
				}
				else
                {
					// Not checked: dropped down gives 3 and 3; pressed on the arrow gives body 6
					// and arrow 5, or 2 while the mouse is over the arrow.
					if (!vd.Checked)
					{
						if (vd.IsDroppedDown)
						{
							indexRight = 3;
							indexLeft = 3;
						}
						else if (vd.Pressed)
						{
							if (vd.ArrowPressed)
							{
								indexRight = vd.MouseOverArrow ? 2 : 5;
								indexLeft = 6;
							}
							else
							{
								indexRight = 6;
								indexLeft = vd.MouseOverArrow ? 6 : 2;
							}
						}
						else if (vd.Highlighted)
						{
							if (vd.MouseOverArrow)
							{
								indexRight = 1;
								indexLeft = 6;
							}
							else
							{
								indexRight = 6;
								indexLeft = 1;
							}
						}
					}
					else
					{
						// Checked: idle gives body 3 and arrow 0; pressed away from the arrow with
						// the mouse elsewhere gives body 2 and arrow 5.
						bool bHighlighted = vd.Highlighted;

						if (!bHighlighted && !vd.Pressed && !vd.IsDroppedDown)
						{
							indexLeft = 3;
							indexRight = 0;
						}
						else if (vd.IsDroppedDown)
						{
							indexLeft = 6;
							indexRight = 3;
						}
						else if (vd.Pressed)
						{
							if (vd.ArrowPressed)
							{
								indexRight = vd.MouseOverArrow ? 2 : 0;
								indexLeft = 3;
							}
							else if (vd.MouseOverArrow)
							{
								indexRight = 0;
								indexLeft = 3;
							}
							else
							{
								indexRight = 5;
								indexLeft = 2;
							}
						}
						else if (bHighlighted)
						{
							if (vd.MouseOverArrow)
							{
								indexRight = 1;
								indexLeft = 3;
							}
							else
							{
								indexRight = 6;
								indexLeft = 4;
							}
						}
					}
				}

				ctrlBorder = this.CtrlRibbonBtnGroupMenu_L_M;
				ctrlBack = this.CtrlRibbonBtnGroupMenu_F_C;
			}
			else
			{
				// Without an arrow, only the body index is set; indexRight stays -1, so no arrow
				// is drawn.
				if (!vd.Pressed && !vd.Checked && !vd.Highlighted && !vd.IsDroppedDown)
				{
					indexLeft = 0;
				}
				else if (vd.IsDroppedDown)
				{
					indexLeft = 3;
				}
				else if (vd.Checked && !vd.Pressed)
				{
					indexLeft = 3;
					if (vd.Highlighted)
					{
						indexLeft = 4;
					}
				}
				else if (vd.Pressed)
				{
					indexLeft = 2;
				}
				else if (vd.Highlighted)
				{
					indexLeft = 1;
				}

				ctrlBack = this.CtrlRibbonBtnGroup_S;
			}

			if (indexLeft != -1 && null != ctrlBack)
			{
				ctrlBack.Draw(vd.Graphics, rectLeft, indexLeft);
			}

			if (indexRight != -1 && null != ctrlBorder)
			{
				ctrlBorder.Draw(vd.Graphics, rectArrow, indexRight);
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Only when tabs are transparent, draws the tab frame along the bottom of the area, as
		/// tall as its image. A bottom of 150 and an image height of 24 give Y 126 and height 24.
		/// </summary>
		public override void OnPreDrawRibbon(VisualizationDefBase vd, bool transparentTabs)
		{
			if (this.CanDrawImage() && transparentTabs)
			{
				Rectangle rect = vd.RectArea;
				Rectangle frameRect = this.CtrlRibbonCategoryTabFrame.Params.RectImage;

				rect.Y = rect.Bottom - frameRect.Height;

				Rectangle rectImage = this.CtrlRibbonCategoryTabFrame.Params.RectImage;
				rect.Height = rectImage.Height;

				this.CtrlRibbonCategoryTabFrame.Draw(vd.Graphics, rect, 0);
			}
		}

		/// <summary>
		/// Draws nothing when images cannot be drawn, with no fallback.
		/// </summary>
		public override void OnDrawRibbonMinimizeButtonImage(VisualizationDefBase vd, bool bMinimized)
		{
			if (!this.CanDrawImage())
				return;

			int index = bMinimized ? 1 : 0;
			Rectangle rect = vd.RectArea;

			this.RibbonBtnMinimizeIcon.Draw(vd.Graphics,
							   rect,
							   index,
							   ImageAlignHorz.Center,
							   ImageAlignVert.Center,
							   System.Drawing.Rectangle.Empty,
							   0);
		}

		/// <summary>
		/// Fills the application button and returns its text colour: highlighted text when
		/// highlighted, otherwise disabled or normal menu text.
		/// </summary>
		public override Color OnFillRibbonMainButton(DrawButtonDef vd)
		{
			if (!this.CanDrawImage())
			{
				return base.OnFillRibbonMainButton(vd);
			}

			bool highlighted = vd.Highlighted;
			Color clrText;
			if (highlighted)
			{
				clrText = this.ColorMenuTextHighlighted;
			}
			else
			{
				clrText = vd.IsDisabled ? this.ColorMenuTextDisabled : this.ColorMenuText;
            }

            // Frame 2 is used when pressed or dropped down, frame 1 when only highlighted, and
            // frame 0 otherwise.
            int indexCtrlBtnMain = 0;
            if (!vd.Pressed && !vd.IsDroppedDown)
            {
                if (highlighted)
                {
                    indexCtrlBtnMain = 1;
                }
            }
            else
            {
                indexCtrlBtnMain = 2;
            }

			this.CtrlRibbonBtnMain.Images.UseSDKDraw = false;

            // A set MainButtonColor draws the recoloured copy, which is built from the main
            // renderer's params when it is not yet valid.
            if (this.MainButtonColor != Color.Empty)
            {
				if (!this.CtrlRibbonBtnMainColorized.IsValid)
				{
					this.CtrlRibbonBtnMainColorized.Create(this.CtrlRibbonBtnMain.Params);

					this.CtrlRibbonBtnMainColorized.Images.AdaptColors(Color.FromArgb(0, 0, 192), this.MainButtonColor, this.m_visualData.ClrBtnFace);
				}

				Rectangle rectArea = vd.RectArea;

				this.CtrlRibbonBtnMainColorized.Draw(vd.Graphics, rectArea, indexCtrlBtnMain);
            }
            else
			{
				Rectangle rectArea = vd.RectArea;

                this.CtrlRibbonBtnMain.Draw(vd.Graphics, rectArea, indexCtrlBtnMain);
            }

			GC.KeepAlive(this);

			return clrText;
		}

		/// <summary>
		/// Draws nothing when images cannot be drawn; otherwise draws frame 0 of the group
		/// separator.
		/// </summary>
		public override void OnDrawRibbonGroupSeparator(VisualizationDefBase vd)
        {
			if (!this.CanDrawImage())
			{
				return;
			}

			Rectangle rect = vd.RectArea;

			this.CtrlRibbonBtnGroupSeparator.Draw(vd.Graphics, rect, 0);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draws the minimize, maximize and close caption buttons, IDs 8, 9 and 20; any other ID
		/// returns before anything is drawn.
		/// </summary>
		public override void OnDrawFrameCaptionButton(FrameCaptionButtonDef vd)
			//------------------------------------------------------------------------
		{
			int imageIndex;
			int indexBack = -1;
			ImageListEx ctrlSys;

			Rectangle rectButton = vd.RectArea;
			bool bIsMaximized;
			bool bIsMinimized;
			ControlRenderer ctrlBack;

			// Without a parent form the window counts as neither maximized nor minimized, so the
			// minimize and maximize glyphs are drawn.
			Form parentForm = vd.ParentForm;
			if (null != parentForm)
			{
				bIsMaximized = (parentForm.WindowState == FormWindowState.Maximized);
			}
			else
			{
				bIsMaximized = false;
			}

			parentForm = vd.ParentForm;
			if (null != parentForm)
			{
				bIsMinimized = (parentForm.WindowState == FormWindowState.Minimized);
			}
			else
			{
				bIsMinimized = false;
			}

			if (vd.IsSmallCaption)
			{
				ctrlBack = this.CtrlSysBtnBack_Small;
			}
			else
			{
				ctrlBack = this.CtrlSysBtnBack_Normal;
			}

			imageIndex = 0;
			indexBack = -1;

			// Fills the glyph frame and background frame from the button state; a background index
			// of -1 means no background is drawn.
			this.ButtonIndexFromState(vd, vd.IsActiveCaption, ref imageIndex, ref indexBack);

			switch (vd.ID)
			{
				case 8:
					// Minimize button
					if (bIsMinimized)
					{
						// Draw restore button
						ctrlSys = vd.IsSmallCaption ? this.SysBtnRestore_Small : this.SysBtnRestore_Normal;
						// A normal-size image larger than the button in either dimension switches
						// to the small image, whatever the caption size.
						if (this.SysBtnRestore_Normal.ImageSize.Height > rectButton.Height || this.SysBtnRestore_Normal.ImageSize.Width > rectButton.Width)
						{
							ctrlSys = this.SysBtnRestore_Small;
						}

					}
					else
					{
						// Draw minimize button
						ctrlSys = vd.IsSmallCaption ? this.SysBtnMinimize_Small : this.SysBtnMinimize_Normal;
						if (this.SysBtnMinimize_Normal.ImageSize.Height > rectButton.Height || this.SysBtnMinimize_Normal.ImageSize.Width > rectButton.Width)
						{
							ctrlSys = this.SysBtnMinimize_Small;
						}
					}
					break;

				case 9:
					// Maximize button
					if (bIsMaximized)
					{
						// Draw restore button
						ctrlSys = vd.IsSmallCaption ? this.SysBtnRestore_Small : this.SysBtnRestore_Normal;
						if (this.SysBtnRestore_Normal.ImageSize.Height > rectButton.Height || this.SysBtnRestore_Normal.ImageSize.Width > rectButton.Width)
						{
							ctrlSys = this.SysBtnRestore_Small;
						}
					}
					else
					{
						// Draw maximize button
						ctrlSys = vd.IsSmallCaption ? this.SysBtnMaximize_Small : this.SysBtnMaximize_Normal;
						if (this.SysBtnMaximize_Normal.ImageSize.Height > rectButton.Height || this.SysBtnMaximize_Normal.ImageSize.Width > rectButton.Width)
						{
							ctrlSys = this.SysBtnMaximize_Small;
						}
					}

					break;

				case 20:
					// Close button
					ctrlSys = vd.IsSmallCaption ? this.SysBtnClose_Small : this.SysBtnClose_Normal;
					if (this.SysBtnClose_Normal.ImageSize.Height > rectButton.Height || this.SysBtnClose_Normal.ImageSize.Width > rectButton.Width)
					{
						ctrlSys = this.SysBtnClose_Small;
					}

					// The close button's own background replaces the shared one only when a
					// background will actually be drawn.
					if (-1 != indexBack)
					{
						ctrlBack = vd.IsSmallCaption ? this.CtrlSysBtnBackClose_Small : this.CtrlSysBtnBackClose_Normal;
					}

					break;

				default:
					return;
			}

			// Draw button background
			if (-1 != indexBack)
			{
				ctrlBack.Draw(vd.Graphics, rectButton, indexBack);
			}

			// Draw button image
			if (null != ctrlSys)
			{
				ctrlSys.Draw(vd.Graphics,
								  rectButton,
								  imageIndex,
								  ImageAlignHorz.Center,
								  ImageAlignVert.Center,
								  System.Drawing.Rectangle.Empty,
								  255);
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Both branches end in the inherited interior fill.
		/// </summary>
		public override void OnFillEditBoxInterior(
		 DrawEditDef vd)
		 //----------------------
		{
			if (!this.CanDrawImage())
			{
				base.OnFillEditBoxInterior(vd);
				return;
			}

			base.OnFillEditBoxInterior(vd);
		}

		/// <summary>
		/// In smart mode with images, only a highlighted item is drawn, with frame 0 when dropped
		/// down and frame 5 otherwise; other cases use the inherited drawing.
		/// </summary>
		public override void OnDrawMenuItemArrowRect(DrawButtonDef vd)
		{
			if (vd.SmartMode && this.CanDrawImage())
			{
				if (vd.Highlighted)
				{
					int iImageIndex = vd.IsDroppedDown ? 0 : 5;

					Rectangle rect = vd.RectArea;

					this.CtrlRibbonBtnMenuH_M.Draw(vd.Graphics, rect, iImageIndex);

					GC.KeepAlive(this);
				}
			}
			else
			{
				base.OnDrawMenuItemArrowRect(vd);
			}
		}

		/// <summary>
		/// A highlighted smart-mode item gets frame 0 and a text colour of grayed or bar text; when
		/// not highlighted, clrText is left unchanged.
		/// </summary>
		public override void OnHighlightSplitMenuItem(DrawButtonDef vd, ref Color clrText)
		{
			if (vd.SmartMode && this.CanDrawImage())
			{
				if (vd.Highlighted)
				{
					Rectangle rect = vd.RectArea;

					this.CtrlRibbonBtnMenuH_C.Draw(vd.Graphics, rect, 0);

					clrText = vd.IsDisabled ? this.m_visualData.ClrGrayedText : this.m_visualData.ClrBarText;
				}
			}
			else
			{
				base.OnHighlightSplitMenuItem(vd, ref clrText);
			}
		}

		/// <summary>
		/// The Black style draws a highlighted internal icon in the ImageBlack2 state; every other
		/// case uses the inherited drawing.
		/// </summary>
		public override void OnDrawInternalImageButtonIcon(DrawButtonDef vd, bool parentActive, Point ptImage)
		{
			if (vd.Highlighted)
			{
				if (this.m_Office2010Style == Office2010Style.Black)
				{
					InternalImages.Draw(vd.Graphics, vd.ImageID, ptImage, IMAGE_STATE.ImageBlack2, vd.IgnoreLargeIconsMode);

					GC.KeepAlive(this);
					return;
				}
			}

			base.OnDrawInternalImageButtonIcon(vd, parentActive, ptImage);
		}

		/// <summary>
		/// Fixed height reported for the backstage top line.
		/// </summary>
		public override int GetRibbonBackstageTopLineHeight()
		{
			return 3;
		}

		public override void OnDrawRibbonBackstageTopLine(Graphics graphics, Rectangle rectLine)
		{
			if (this.CanDrawImage())
			{
                using (DrawManager dm = new DrawManager(graphics))
                {
					// Fills a gradient from the main button colour, or from a fixed colour when
					// none is set, to the light menu colour, then draws a dark-shadow line along
					// the top edge.
					dm.FillGradient(rectLine, (this.MainButtonColor == Color.Empty) ? Color.FromArgb(0, 0, 192) : this.MainButtonColor, this.ColorMenuLight, false);
					graphics.DrawLine(new Pen(this.m_visualData.ClrBtnDkShadow), rectLine.Left, rectLine.Top, rectLine.Right, rectLine.Top);
				}
            }
		}

		/// <summary>
		/// Draws nothing unless images can be drawn and the push renderer is valid.
		/// </summary>
		public override void OnDrawBackstagePushButton(DrawButtonDef vd)
        {
            if (!this.CanDrawImage() || !this.CtrlRibbonBsBtnPush.IsValid)
            {
                return;
            }

            // draw borders
            Rectangle rect = vd.RectArea;
            Graphics graphics = vd.Graphics;
            int iIndex = 0;

            bool pressed = vd.Pressed;
            bool bChecked = vd.Checked;
            bool bHighlighted = vd.Highlighted;

            // Disabled uses frame 6. Checked starts at 3, pressed and highlighted uses 2, and
            // highlighted alone adds 1 (1 when unchecked, 4 when checked); pressed without
            // highlight keeps 0 or 3.
            if (vd.IsDisabled)
            {
                iIndex = 6;
            }
            else
            {
                if (bChecked)
                {
                    iIndex = 3;
                }

                if (pressed)
                {
                    if (bHighlighted)
                    {
                        iIndex = 2;
                    }
                }
                else if (bHighlighted)
                {
                    iIndex = iIndex + 1;
                }
            }

            this.CtrlRibbonBsBtnPush.Draw(graphics, rect, iIndex);

			GC.KeepAlive(this);
        }

        public override void OnFillBackstageViewCommandsArea(VisualizationDefBase vd)
        {
            if (!this.CanDrawImage() || !this.CtrlRibbonBsPanelBack.IsValid)
            {
                return;
            }

            Rectangle rectViewArea = vd.RectArea;
            this.CtrlRibbonBsPanelBack.Draw(vd.Graphics, rectViewArea, 0);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draws a backstage item and sets its text colour. Commands use the normal renderer and
		/// views use the view renderer, both recoloured while MainButtonColor is set; an index of
		/// -1 draws no background.
		/// </summary>
		public override void OnDrawBackstageTabItem(DrawButtonDef vd, bool isCommand)
        {
            Rectangle rect = vd.RectArea;
            Graphics graphics = vd.Graphics;
            bool bDisabled = vd.IsDisabled;
            bool pressed = vd.Pressed;
            bool bChecked = vd.Checked;
            bool bHighlighted = vd.Highlighted;

            bool bFixTextColor = false;

            ControlRenderer ctrlToDraw = this.CtrlRibbonBtnBsNormal;

            if (this.MainButtonColor != Color.Empty)
            {
				if (!this.CtrlRibbonBtnBsNormalColorized.IsValid)
				{
					this.CtrlRibbonBtnBsNormalColorized.Create(this.CtrlRibbonBtnBsNormal.Params);

					this.CtrlRibbonBtnBsNormalColorized.Images.AdaptColors(Color.FromArgb(0, 0, 192), this.MainButtonColor, this.m_visualData.ClrBarFace);
				}
                ctrlToDraw = this.CtrlRibbonBtnBsNormalColorized;
            }

            int iIndex = -1;

            // Disabled items keep -1 and draw nothing; pressed uses frame 1 and highlighted frame
            // 0.
            if (!bDisabled)
            {
                if (pressed)
                {
                    iIndex = 1;
                }
                else if (bHighlighted)
                {
                    iIndex = 0;
                }
            }

            if (!isCommand)
            {
                ctrlToDraw = this.CtrlRibbonBtnBsView;

                if (this.MainButtonColor != Color.Empty)
                {
                    if (!this.CtrlRibbonBtnBsViewColorized.IsValid)
                    {
                        this.CtrlRibbonBtnBsViewColorized.Create(this.CtrlRibbonBtnBsView.Params);
                        this.CtrlRibbonBtnBsViewColorized.Images.AdaptColors(Color.FromArgb(0, 0, 192), this.MainButtonColor, this.m_visualData.ClrBarFace);
                    }
                    ctrlToDraw = this.CtrlRibbonBtnBsViewColorized;
                }
                // A checked, enabled view tab always uses frame 1 and also gets the view icon at
                // its right edge.
                if ((!bDisabled) && (bChecked))
                {
                    iIndex = 1;
                    bFixTextColor = true;
                }
            }

            if (iIndex != -1)
            {
                ctrlToDraw.Draw(graphics, rect, iIndex);
                if (bFixTextColor)
                {
                    RibbonBtnBsViewIcon.Draw(graphics,
                                            rect,
                                            0,
                                            ImageAlignHorz.Right,
                                            ImageAlignVert.Center,
                                            System.Drawing.Rectangle.Empty,
                                            0);
                }
            }

            // Text is black unless the item is checked or the global visual style is
            // Office2010_Black, which checks VisualManager.CurrentVisualStyle rather than this
            // manager's own style.
            if ((!bChecked) && (VisualManager.CurrentVisualStyle != VisualStyle.Office2010_Black))
            {
                vd.ForeColor = Color.Black;
            }
            else
            {
                vd.ForeColor = Color.White;
            }

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Uses this manager's button-interior fill, then adds the list icon at the right edge of
		/// checked page buttons.
		/// </summary>
		public override void OnFillBackstagePageButton(DrawButtonDef vd)
        {
            this.OnFillButtonInterior(vd);

            if (vd.Checked)
            {
                Rectangle rect = vd.RectArea;

                this.RibbonBtnBsListIcon.Draw(vd.Graphics,
                                            rect,
                                            0,
                                            ImageAlignHorz.Right,
                                            ImageAlignVert.Center,
                                            System.Drawing.Rectangle.Empty,
                                            255);
			}

			GC.KeepAlive(this);
        }

		public override void OnDrawBackstageSeparator(VisualizationDefBase vd, bool horz)
        {
			if (!this.CanDrawImage())
			{
				return;
			}

			Rectangle rect = vd.RectArea;
			Graphics graphics = vd.Graphics;

			// Both pens are disposed as soon as the separator has been drawn.
			using (Pen dark = new Pen(this.ColorBsSeparator1), highlight = new Pen(this.ColorBsSeparator2))
			{
				this.DrawSeparator(graphics, rect, dark, highlight, horz);
			}
		}

		public override bool AllowBackstageWatermark()
        {
            return true;
        }

		/// <summary>
		/// Fills the mini panel with plain white whatever the style.
		/// </summary>
		public override void OnFillBackstageMiniPanel(VisualizationDefBase vd)
		{
			using (SolidBrush br = new SolidBrush(Color.White))
			{
				Rectangle rect = vd.RectArea;
				vd.Graphics.FillRectangle(br, rect);
			}
			GC.KeepAlive(this);
		}

		public override void OnFillBackstageHeadlineBackground(VisualizationDefBase vd)
        {
            Rectangle rect = vd.RectArea;

            vd.Graphics.FillRectangle(Brushes.White, rect);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draws through the current VisualManager instance rather than through this one, so the
		/// active manager's fill and border apply.
		/// </summary>
		public override void OnDrawBackstageGalleryButton(DrawButtonDef vd)
		{
			VisualManager.GetInstance().OnFillButtonInterior(vd);
			VisualManager.GetInstance().OnDrawButtonBorder(vd);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Fills the label with the group brush when there is one, else the bar background, then
		/// draws a one-pixel separator on its bottom row, one pixel narrower. Y 10 and height 20
		/// put the line at Y 29.
		/// </summary>
		public override void OnDrawMenuLabel(VisualizationDefBase vd)
		{
			Rectangle rect = vd.RectArea;
			Brush back;

			Brush brGroup = BrushGroupBackground;
			if (brGroup != null)
			{
				back = brGroup;
			}
			else
			{
				back = BrushBarBkgnd;
			}

			vd.Graphics.FillRectangle(back, rect);

			rect.Y = rect.Bottom - 1;
			rect.Height = 1;
			int width = rect.Width - 1;
			rect.Width = width;

			this.OnDrawSeparatorByRect(vd.Graphics, rect, true);
		}

		public override void OnDrawComboBorder(DrawButtonDef vd)
		{
			base.OnDrawComboBorder(vd);
		}

		/// <summary>
		/// Dialog controls, missing images and large-icon delimiters use the inherited separator.
		/// </summary>
		public override void OnDrawSeparator(
		 ControlVisualDef vd)
		 //----------------------
		{
			if (!this.CanDrawImage() || vd.IsDialogControl)
			{
				base.OnDrawSeparator(vd);
			}
			else
			{
				Rectangle rect = vd.RectArea;

				if (vd.LargeIconDelimiter)
				{
					base.OnDrawSeparator(vd);
				}
				else
				{
					// A popup menu bar that is not a palette popup draws vertical separators with
					// DrawSeparator2; other bars use the inherited separator.
					int bPopup = (vd.IsInstanceOfType(ObjectName.PopupMenuBarName, false) && !vd.IsInstanceOfType(ObjectName.PalettePopupMenuBarName, false)) ? 1 : 0;

					if (!vd.IsInstanceOfType(ObjectName.ColorGalleryButtonName, false) && !vd.IsInstanceOfType(ObjectName.MenuRendererName, false))
					{
						if (bPopup != 0 && !vd.IsHorizontal)
						{
							this.DrawSeparator2(vd);
						}
						else
						{
							base.OnDrawSeparator(vd);
						}
					}
					else
					{
						// Colour gallery buttons and menu renderers draw directly, passing true
						// when the control is not horizontal.
						byte bHorz = vd.IsHorizontal ? (byte)0 : (byte)1;

						this.DrawSeparator(vd.Graphics, rect, bHorz != 0);
					}
				}
			}
		}

		public override bool IsRibbonBackstageSupport()
		{
			return true;
		}

		/// <summary>
		/// Fixed colour for the place-marker form, the same for every style.
		/// </summary>
		public override Color GetPlaceMarkerFormColor()
		{
			Color clr = Color.FromArgb(145, 177, 223);

			GC.KeepAlive(this);

			return clr;
		}

		public override void GetCalendarColors(CalendarColorDef colors)
		{
			base.GetCalendarColors(colors);

			// After the inherited colours are applied, the Black style changes only the
			// selected-text colour.
			if (this.m_Office2010Style == Office2010Style.Black)
			{
				colors.ColorSelectedText = Color.DimGray;
			}

			GC.KeepAlive(this);
		}

		public override bool DoesRibbonExtendCaptionToTabsArea()
		{
			return true;
		}

		public override bool IsDrawRibbonGroupSeparator()
		{
			return true;
		}

		public override bool CanUse2007ContextPanel()
		{
			return false;
		}

		/// <summary>
		/// Colour used to recolour the main and backstage renderers; Color.Empty means the
		/// unrecoloured images are drawn.
		/// </summary>
		public override Color MainButtonColor
		{
            get
            {
				return this.m_mainButtonColor;
            }
            set
            {
				// Only a real change cleans the recoloured copies so the next draw rebuilds them.
				// Color equality also compares names, so a named colour and an ARGB colour with
				// equal components count as a change.
				if (this.m_mainButtonColor != value)
				{
					this.m_mainButtonColor = value;

					this.CtrlRibbonBtnMainColorized.CleanUp();
					this.CtrlRibbonBtnBsNormalColorized.CleanUp();
					this.CtrlRibbonBtnBsViewColorized.CleanUp();
				}

				GC.KeepAlive(this);
			}
        }

		/// <summary>
		/// Tooltip colours are fixed except the gradient colour, which follows the bar face colour.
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

			colors.ForeColor = Color.DimGray;
			colors.DescriptionForeColor = Color.DimGray;
			colors.BorderColor = Color.FromArgb(118, 118, 118);
			colors.BackColor = Color.White;

			colors.GradientColor = this.m_visualData.ClrBarFace;

			GC.KeepAlive(this);
		}

		#region Disposing / IDisposable Members

		/// <summary>
		/// With disposing true, runs ReleaseResources, then base.Dispose(true), then each renderer
		/// and image list in turn. Each step sits in a finally, so a throwing disposal does not
		/// stop the rest.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
		protected override void Dispose(
		  bool disposing
			)
			//---------------------
		{
			if (disposing)
			{
				try
				{
					this.ReleaseResources();
					// This return makes the method leave after the finally chain, so
					// base.Dispose(false) below is not reached on this path.
					return;
				}
				finally
				{
					try
					{
						base.Dispose(true);
					}
					finally
					{
						try
						{
							CtrlRibbonBtnGroup.Dispose();
						}
						finally
						{
							try
							{
								CtrlRibbonBtnPush.Dispose();
							}
							finally
							{
								try
								{
									CtrlRibbonBtnRadio.Dispose();
								}
								finally
								{
									try
									{
										CtrlSysBtnBackClose_Small.Dispose();
									}
									finally
									{
										try
										{
											CtrlSysBtnBackClose_Normal.Dispose();
										}
										finally
										{
											try
											{
												CtrlRibbonBtnBsViewColorized.Dispose();
											}
											finally
											{
												try
												{
													CtrlRibbonBtnBsNormalColorized.Dispose();
												}
												finally
												{
													try
													{
														CtrlRibbonBtnMainColorized.Dispose();
													}
													finally
													{
														try
														{
															CtrlRibbonBsBtnPush.Dispose();
														}
														finally
														{
															try
															{
																CtrlRibbonBsPanelBack.Dispose();
															}
															finally
															{
																try
																{
																	RibbonBsSeparatorVert.Dispose();
																}
																finally
																{
																	try
																	{
																		RibbonBsSeparatorHorz.Dispose();
																	}
																	finally
																	{
																		try
																		{
																			RibbonBtnBsListIcon.Dispose();
																		}
																		finally
																		{
																			try
																			{
																				RibbonBtnBsViewIcon.Dispose();
																			}
																			finally
																			{
																				try
																				{
																					CtrlRibbonBtnBsView.Dispose();
																				}
																				finally
																				{
																					try
																					{
																						CtrlRibbonBtnBsNormal.Dispose();
																					}
																					finally
																					{
																						try
																						{
																							CtrlRibbonBtnGroupSeparator.Dispose();
																						}
																						finally
																						{
																							try
																							{
																								CtrlRibbonPanelBack.Dispose();
																							}
																							finally
																							{
																								try
																								{
																									CtrlRibbonCategoryTabFrame.Dispose();
																								}
																								finally
																								{
                                                                                                    RibbonBtnMinimizeIcon.Dispose();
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
            // Reached only when disposing is false.
            base.Dispose(false);
		}

		#endregion Disposing / IDisposable Members
	}
}
