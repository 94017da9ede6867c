/*
 * Paints toolbars, menus, docking bars, status bars, task panes, the toolbox, tab strips and popup
 * windows with gradient fills, on top of the behaviour inherited from VisualManagerXP. Many
 * drawing overrides use the gradient path only when GlobalSettings.BitsPerPixel is above 8, or
 * only when VisualManager.CanUseVisualStyle() is true, and otherwise hand the same arguments to
 * the base class. Colours come from the protected Color fields and from the shared m_visualData.
 * ModifyGlobalColors derives the bar face and its four shade colours from the theme manager, then
 * rebuilds BrushBarFace to match. Each drawing method wraps the supplied Graphics in a DrawManager
 * and disposes it in a finally block. Dispose(true) releases the theme manager before the base
 * class cleans up.
 */
using System;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using FenvaVo.Shared;

namespace FenvaVo.Visualization
{
	public partial class VisualManager2003 : VisualManagerXP
	{
		/// <summary>
		/// Bar gradient pair used by dock bars, the toolbox, popup windows, floating QAT fills,
		/// unchecked page buttons, and non-toolbar bars in OnFillBarBackground.
		/// </summary>
		protected Color ColorBarGradientDark;
		protected Color ColorBarGradientLight;
		/// <summary>
		/// Gradient pair for horizontal toolbars, menu image columns, inactive control-bar captions
		/// and the default tab-strip background.
		/// </summary>
		protected Color ColorToolBarGradientDark;
		protected Color ColorToolBarGradientLight;
		/// <summary>
		/// Vertical toolbars use this pair instead: VertLight is passed as the first gradient
		/// colour and VertDark as the second.
		/// </summary>
		protected Color ColorToolBarGradientVertLight;
		protected Color ColorToolBarGradientVertDark;
		protected Color ColorCustomizeButtonGradientDark;
		protected Color ColorCustomizeButtonGradientLight;
		/// <summary>
		/// Colour of the one-pixel line drawn along the bottom of a horizontal docked toolbar, or
		/// along the right edge of a vertical one.
		/// </summary>
		protected Color ColorToolBarBottomLine;
		/// <summary>
		/// Colour of the three-sided frame (left, bottom, right) drawn around stand-alone toolbars.
		/// </summary>
		protected Color ColorStandaloneToolBarBorder;
		protected Color ColorToolBarCornerTop;
		protected Color ColorToolBarCornerBottom;
		/// <summary>
		/// When not Color.Empty, highlighted menu items are filled solid with this colour instead
		/// of the highlight gradient. When it is empty, callers fall back to the gradient or to
		/// ColorHighlight.
		/// </summary>
		protected Color ColorHighlightMenuItem;
		/// <summary>
		/// Gradient pair for hovered items. It is also used for active auto-hide buttons and for
		/// active control-bar captions.
		/// </summary>
		protected Color ColorHighlightGradientLight;
		protected Color ColorHighlightGradientDark;
		/// <summary>
		/// Gradient pair for pressed items. In popup mode only the Light colour is used, so the
		/// fill is solid.
		/// </summary>
		protected Color ColorHighlightDnGradientLight;
		protected Color ColorHighlightDnGradientDark;
		/// <summary>
		/// Gradient pair for checked items. The Dark colour also fills the highlighted arrow box in
		/// OnDrawMenuItemArrowRect.
		/// </summary>
		protected Color ColorHighlightCheckedGradientLight;
		protected Color ColorHighlightCheckedGradientDark;
		/// <summary>
		/// Second separator pen, drawn one pixel right of and below PenSeparator to give the
		/// separator a raised edge.
		/// </summary>
		protected Pen PenSeparatorLight;
		protected Pen PenBottomLine;
		/// <summary>
		/// Fill colour of the 2x2 gripper dots. It is also the dark side of the 3-D borders on page
		/// buttons and toolbox items.
		/// </summary>
		protected Color ColorGripper;
		protected Color ColorToolbarDisabled;
		/// <summary>
		/// Gradient pair behind splitters, bar captions and popup window captions. Text drawn over
		/// it uses ClrBarHilite.
		/// </summary>
		protected Color ColorCaptionGradientLight;
		protected Color ColorCaptionGradientDark;
		protected Brush BrushTearOffCaption;
		protected Brush BrushFace;
		/// <summary>
		/// Background gradient of the selected tab in the default tab-strip colours.
		/// </summary>
		protected Color ColorTabItemStart;
		protected Color ColorTabItemFinish;
		/// <summary>
		/// Task pane colours. The Spec variants apply to groups whose IsSpecial flag is set.
		/// </summary>
		protected Color ColorTaskPaneGradientDark;
		protected Color ColorTaskPaneGradientLight;
		protected Color ColorTaskPaneGroupCaptionDark;
		protected Color ColorTaskPaneGroupCaptionLight;
		protected Color ColorTaskPaneGroupCaptionSpecDark;
		protected Color ColorTaskPaneGroupCaptionSpecLight;
		protected Color ColorTaskPaneGroupAreaLight;
		protected Color ColorTaskPaneGroupAreaDark;
		protected Color ColorTaskPaneGroupAreaSpecLight;
		protected Color ColorTaskPaneGroupAreaSpecDark;
		protected Color ColorTaskPaneGroupBorder;

		/// <summary>
		/// Source of theme system colours for ModifyGlobalColors and GetBaseThemeColor.
		/// Dispose(true) disposes it through ReleaseThemeManager.
		/// </summary>
		protected WinXPThemeManager m_pThemeMananger;
		/// <summary>
		/// Together with BitsPerPixel &gt; 8, this flag selects the mixed-colour and gradient paths
		/// in ModifyGlobalColors, OnFillHighlightedArea and GetCalendarColors.
		/// </summary>
		protected bool m_bIsStandardWinXPTheme;
		/// <summary>
		/// Chooses which branch of ModifyGlobalColors mixes the bar face colour.
		/// </summary>
		protected WinXpColorTheme m_WinXPTheme;


		/// <summary>
		/// Recomputes the bar face and its four shade colours, then replaces BrushBarFace. The face
		/// has to be set first, because each shade is derived from it.
		/// </summary>
		protected virtual void ModifyGlobalColors()
		{
			// Low-colour displays and non-standard themes skip all mixing and read the toolbar
			// theme's 3-D system colours directly.
			if (GlobalSettings.BitsPerPixel > 8 && m_bIsStandardWinXPTheme)
			{
				// GetBaseThemeColor returns theme colour index 29 when the manager exists, and the
				// current ClrBarFace otherwise.
				Color clrBase = GetBaseThemeColor();

				switch (m_WinXPTheme)
				{
					// Two mixes are chained here: the base colour is mixed with the menu colour,
					// then the alpha-adjusted base colour is mixed with that result.
					case WinXpColorTheme.homeStead:
						Color clrStripOpacity = DrawManager.PixelAlpha(clrBase, 120);
						Color clrBaseMenu = m_pThemeMananger.WinXPGetThemeSysColor(WinXPTheme.Default, 5);
						Color mixedMenu = DrawManager.SmartMixColors(clrBase, clrBaseMenu, 1.0, 2, 1);
						Color mix1 = DrawManager.SmartMixColors(clrStripOpacity, mixedMenu, 1.0, 2, 1);
						m_visualData.ClrBarFace = mix1;
						break;

					// Mixes the base colour with two other theme colours, one at factor 0.75 and
					// one at 1.03, and applies PixelAlpha with 95 to the blend of the two results.
					case WinXpColorTheme.metallic:
						Color clrMediumBlue = m_pThemeMananger.WinXPGetThemeSysColor(WinXPTheme.Default, 15);
						Color mix3 = DrawManager.SmartMixColors(clrBase, clrMediumBlue, 0.75, 2, 1);
						Color menuStartColor = m_pThemeMananger.WinXPGetThemeSysColor(WinXPTheme.Default, 5);
						Color mix2 = DrawManager.SmartMixColors(clrBase, menuStartColor, 1.03, 1, 1);
						Color res = DrawManager.PixelAlpha(DrawManager.SmartMixColors(mix3, mix2, 1.0, 1, 1), 95);
						m_visualData.ClrBarFace = res;
						break;

					default:
						Color clrMenuBkgnd = m_pThemeMananger.WinXPGetThemeSysColor(WinXPTheme.Default, 5);
						Color clr = DrawManager.SmartMixColors(m_pThemeMananger.WinXPGetThemeSysColor(WinXPTheme.Default, 29),
							clrMenuBkgnd, 1.0, 1, 1);
						m_visualData.ClrBarFace = clr;
						break;
				}

				// Every shade is computed from the freshly assigned ClrBarFace, using PixelAlpha
				// factors 70, 130, 50 and 110 for shadow, hilite, dark shadow and light.
				Color clrFrameShadow25 = DrawManager.PixelAlpha(m_visualData.ClrBarFace, 70);
				m_visualData.ClrBarShadow = clrFrameShadow25;

				Color clrFrameShadow75 = DrawManager.PixelAlpha(m_visualData.ClrBarFace, 130);
				m_visualData.ClrBarHilite = clrFrameShadow75;

				Color clrFrameShadowDk = DrawManager.PixelAlpha(m_visualData.ClrBarFace, 50);
				m_visualData.ClrBarDkShadow = clrFrameShadowDk;

				Color clrFrameShadowLt = DrawManager.PixelAlpha(m_visualData.ClrBarFace, 110);
				m_visualData.ClrBarLight = clrFrameShadowLt;
			}
			else
			{
				m_visualData.ClrBarFace = m_pThemeMananger.WinXPGetThemeSysColor(WinXPTheme.Toolbar, (int) SysColor.COLOR_3DFACE);
				m_visualData.ClrBarShadow = m_pThemeMananger.WinXPGetThemeSysColor(WinXPTheme.Toolbar, (int) SysColor.COLOR_3DSHADOW);
				m_visualData.ClrBarHilite = m_pThemeMananger.WinXPGetThemeSysColor(WinXPTheme.Toolbar, (int) SysColor.COLOR_3DHIGHLIGHT);
				m_visualData.ClrBarDkShadow = m_pThemeMananger.WinXPGetThemeSysColor(WinXPTheme.Toolbar, (int) SysColor.COLOR_3DDKSHADOW);
				m_visualData.ClrBarLight = m_pThemeMananger.WinXPGetThemeSysColor(WinXPTheme.Toolbar, (int) SysColor.COLOR_3DLIGHT);
			}

			// Disposes the old brush before replacing it, so only one face brush stays alive. Code
			// still holding the old BrushBarFace reference must not use it after this call.
			Brush prevBrush = m_visualData.BrushBarFace;
			if (prevBrush != null)
			{
				prevBrush.Dispose();
			}

			m_visualData.BrushBarFace = new SolidBrush(m_visualData.ClrBarFace);
		}

		/// <summary>
		/// Fills the hover, pressed or checked background of a button or menu item. It chooses a
		/// solid fill, a two-colour gradient, or the base implementation, depending on the item
		/// kind and which of the standard highlight brushes was passed.
		/// </summary>
		protected override void OnFillHighlightedArea(Graphics graphics, Rectangle rect, Brush brush, VisualizationDefBase vd)
		{
			if (m_bIsStandardWinXPTheme && GlobalSettings.BitsPerPixel > 8)
			{
				bool horz = true;
				bool popupMode = false;
				Color colorLight = Color.Empty;
				Color colorDark = Color.Empty;

				DrawButtonDef buttonDef = vd as DrawButtonDef;
				// Menu-like items take their gradient direction from the button's orientation.
				// When ColorHighlightMenuItem is set, a plain highlight is filled solid and the
				// method returns.
				if (vd.IsInstanceOfType(ObjectName.OutlookMenuItemName, false)
					|| vd.IsInstanceOfType(ObjectName.MenuRendererName, false)
					|| vd.IsInstanceOfType(ObjectName.ColorGalleryButtonName, false))
				{
					horz = buttonDef.IsHorizontal;

					if (brush == BrushHighlight && ColorHighlightMenuItem != Color.Empty)
					{
						Brush brushHgltMenu = new SolidBrush(ColorHighlightMenuItem);
						try
						{
							graphics.FillRectangle(brushHgltMenu, rect);
							GC.KeepAlive(this);
						}
						finally
						{
							brushHgltMenu.Dispose();
						}

						return;
					}
				}

				if (vd.IsInstanceOfType(ObjectName.ToolbarButtonName, false) && buttonDef != null)
				{
					horz = buttonDef.IsHorizontal;
					bool isToolbarMenuButton = buttonDef.IsInstanceOfType(ObjectName.ToolbarMenuButtonName, false);

					// Popup mode means the toolbar button sits inside a popup menu bar that is not
					// running in regular toolbar mode.
					popupMode = (buttonDef.ButtonParent != null && GlobalUtils.IsInstanceOfType(buttonDef.ButtonParent, ObjectName.PopupMenuBarName, false))
								&& !buttonDef.RegularToolbarMode;

					if (popupMode && brush == BrushHighlight && ColorHighlightMenuItem != Color.Empty)
					{
						Brush brushHgltMenu = new SolidBrush(ColorHighlightMenuItem);
						try
						{
							graphics.FillRectangle(brushHgltMenu, rect);
							GC.KeepAlive(this);
						}
						finally
						{
							brushHgltMenu.Dispose();
						}

						return;
					}
					else if (isToolbarMenuButton && !popupMode && buttonDef.IsDroppedDown)
					{
						colorDark = ColorToolBarGradientDark;
						colorLight = ColorToolBarGradientLight;
					}
				}

				// In popup mode each gradient collapses to one colour: Dark for highlight, Light
				// for pressed and checked.
				if (brush == BrushHighlight)
				{
					colorDark = ColorHighlightGradientDark;
					colorLight = popupMode ? colorDark : ColorHighlightGradientLight;
				}
				else if (brush == BrushHighlightDn)
				{
					colorDark = popupMode ? ColorHighlightDnGradientLight : ColorHighlightDnGradientDark;
					colorLight = ColorHighlightDnGradientLight;
				}
				else if (brush == BrushHighlightChecked)
				{
					colorDark = popupMode ? ColorHighlightCheckedGradientLight : ColorHighlightCheckedGradientDark;
					colorLight = ColorHighlightCheckedGradientLight;
				}

				// The colours stay empty when the brush matches none of the three highlight
				// brushes and no dropped-down toolbar colours were chosen. In that case the base
				// class fills the area.
				if (colorDark != Color.Empty && colorLight != Color.Empty)
				{
					DrawManager drawManager = new DrawManager(graphics);
					try
					{
						drawManager.FillGradient(rect, colorDark, colorLight, horz);
						GC.KeepAlive(this);
					}
					finally
					{
						drawManager.Dispose();
					}
				}
				else
				{
					base.OnFillHighlightedArea(graphics, rect, brush, vd);
				}
			}
			else
			{
				base.OnFillHighlightedArea(graphics, rect, brush, vd);
			}
		}

		/// <summary>
		/// Popup menu bars join their parent button using the light menu colour.
		/// </summary>
		protected override Color GetMenuConnectionColor()
		{
			return ColorMenuLight;
		}

		/// <summary>
		/// The success flag is set only after every default has been assigned. If any assignment
		/// throws, the finally block disposes the base resources before the exception leaves the
		/// constructor.
		/// </summary>
		public VisualManager2003()
		{
			bool disposing = false;
			try
			{
				ShadowHighlightedImage = false;
				FadeInactiveImage = false;
				MenuShadowDepth = 4;
		
				// This setting is global, so constructing this manager turns off low-colour images
				// for the whole process.
				GlobalSettings.UseLowColorImages = false;
				SetToolbarRoundedCorners = true;
		
				// Docking panes get a one-pixel border on every side, and embedded controls get
				// one pixel at the top only.
				DockingPaneBorders = new Padding(1);
				DockingPaneEmbeddedControlBorders = new Padding(0, 1, 0, 0);
				GC.KeepAlive(this);
				disposing = true;
			}
			finally
			{
				if (!disposing)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// Disposes the theme manager if one exists. Dispose(true) calls this before the base class
		/// is disposed.
		/// </summary>
		private void ReleaseThemeManager()
		{
			WinXPThemeManager prevMgr = m_pThemeMananger;
			if (prevMgr != null)
			{
				prevMgr.Dispose();
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Active auto-hide buttons use the highlight gradient and inactive ones the bar gradient,
		/// oriented like the button.
		/// </summary>
		public override void OnFillAutoHideButtonBackground(AutoHideButtonVisualDef vd)
		{
			if (GlobalSettings.BitsPerPixel <= 8)
			{
				base.OnFillAutoHideButtonBackground(vd);
			}
			else
			{
				DrawManager drawManager = new DrawManager(vd.Graphics);
				try
				{
					if (vd.ActiveInGroup)
					{
						Rectangle rectFill = vd.RectArea;
						drawManager.FillGradient(rectFill, ColorHighlightGradientLight, ColorHighlightGradientDark, vd.IsHorizontal);
					}
					else
					{
						Rectangle rectFill = vd.RectArea;
						drawManager.FillGradient(rectFill, ColorBarGradientLight, ColorBarGradientDark, vd.IsHorizontal);
					}
				}
				finally
				{
					drawManager.Dispose();
				}

				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Builds an eight-point polygon whose corners are cut off, used as the clip for docked
		/// toolbars. For a horizontal rect (0,0,100,24) the points are
		/// (1,0),(0,1),(0,21),(2,23),(98,23),(100,21),(100,2),(98,0).
		/// </summary>
		public override Region CreateObjectRegion(ControlVisualDef vd)
		{
			Point[] points = new Point[8];
            using (GraphicsPath gpPath = new GraphicsPath())
			{
				{
					Rectangle rect = vd.RectArea;

					if (vd.IsHorizontal)
					{
						points[0] = new Point(rect.Left + 1, rect.Top);
						points[1] = new Point(rect.Left, rect.Top + 1);
						points[2] = new Point(rect.Left, rect.Bottom - 3);
						points[3] = new Point(rect.Left + 2, rect.Bottom - 1);
						points[4] = new Point(rect.Right - 2, rect.Bottom - 1);
						points[5] = new Point(rect.Right, rect.Bottom - 3);
						points[6] = new Point(rect.Right, rect.Top + 2);
						points[7] = new Point(rect.Right - 2, rect.Top);
					}
					else
					{
						points[0] = new Point(rect.Left + 1, rect.Top);
						points[1] = new Point(rect.Left, rect.Top + 1);
						points[2] = new Point(rect.Left, rect.Bottom - 3);
						points[3] = new Point(rect.Left + 3, rect.Bottom);
						points[4] = new Point(rect.Right - 3, rect.Bottom);
						points[5] = new Point(rect.Right - 1, rect.Bottom - 3);
						points[6] = new Point(rect.Right - 1, rect.Top + 1);
						points[7] = new Point(rect.Right - 2, rect.Top);
					}

					gpPath.AddPolygon(points);
					gpPath.CloseFigure();

					GC.KeepAlive(this);
					// The caller owns the returned Region and must dispose it. The GraphicsPath
					// itself is disposed when the using block ends.
					return new Region(gpPath);
				}
			}
		}

		/// <summary>
		/// Paints the image column of a menu-mode button that is in smart mode, not highlighted and
		/// not large. Any other button gets no drawing, and Rectangle.Empty is returned.
		/// </summary>
		public override Rectangle OnFillMenuButtonImageArea(DrawButtonDef vd)
		{
			if (vd.SmartMode && vd.ButtonMode == ToolBarButtonMode.Menu && !vd.Highlighted && !vd.LargeMode)
			{
				Rectangle rectArea = vd.RectArea;

				Size szImage = GlobalVisualSettings.GetMenuImageSize(
					new CommandObjectParams(vd.SmartMode, false, m_visualData.GetTextHeight()));
				// The column width is the menu image width plus the margin on both sides. For
				// example, a 16-pixel image with a margin of 3 gives a width of 22.
				int margin = GetMenuImageMargin() * 2;

				rectArea.Width = szImage.Width + margin;

				DrawManager drawManager = new DrawManager(vd.Graphics);
				try
				{
					drawManager.FillGradient(rectArea, ColorToolBarGradientLight, ColorToolBarGradientDark, false);
					GC.KeepAlive(this);
					return rectArea;
				}
				finally
				{
					drawManager.Dispose();
				}
			}

			return Rectangle.Empty;
		}

		/// <summary>
		/// Paints bar backgrounds for more than 8 bits per pixel and non-dialog controls, in one of
		/// three ways. Popup menus get a light fill with a gradient image column. Docked toolbars
		/// get a clipped, rounded gradient over the parent's backdrop. All other bars get a plain
		/// gradient.
		/// </summary>
		public override void OnFillBarBackground(ControlVisualDef vd)
		{
			if (GlobalSettings.BitsPerPixel > 8 && !vd.IsDialogControl)
			{
				Color clrDark;
				Color clrLight;

				Rectangle rectFill = vd.RectArea;
				bool horz;

				DrawManager drawManager = new DrawManager(vd.Graphics);
				try
				{
					bool popupMenu = false;
					// Menu-like objects count as popup menus unless they are in regular toolbar
					// mode. The PopupMenuMode flag forces popup handling on its own.
					if (vd.IsInstanceOfType(ObjectName.PopupMenuBarName, false)
						|| vd.IsInstanceOfType(ObjectName.OutlookMenuBarName, false)
						|| vd.IsInstanceOfType(ObjectName.MenuRendererName, false)
						|| vd.IsInstanceOfType(ObjectName.ColorGalleryButtonName, false))
					{
						if (!vd.IsRegularToolbarMode)
						{
							popupMenu = true;
						}
					}

					if (vd.PopupMenuMode)
					{
						popupMenu = true;
					}

					if (popupMenu)
					{
						vd.Graphics.FillRectangle(BrushMenuLight, rectFill);

						if (!vd.FillAsRegularControlBar)
						{
							// In smart mode the image column is limited to the regular-items area.
							// If that intersection is empty, no column is drawn.
							Rectangle rectImage = rectFill;
							if (vd.SmartMode)
							{
								rectImage.Intersect(vd.RegularItemsArea);
							}

							if (!rectImage.IsEmpty)
							{
								// SmartMode is switched off only while the column width is
								// measured, and is then restored.
								bool smartMode = vd.SmartMode;
								vd.SmartMode = false;
								rectImage.Width = GetPopupMenuImageAreaWidth(vd);
								vd.SmartMode = smartMode;
								// Moves the image column one pixel right of the menu's left edge.
								rectImage.X++;

								if (rectImage.Width > 0)
								{
									drawManager.FillGradient(rectImage, ColorToolBarGradientLight, ColorToolBarGradientDark, false);
								}
							}
						}

						GC.KeepAlive(this);
						return;
					}

					horz = vd.IsHorizontal;
					clrDark = horz ? ColorToolBarGradientDark : ColorToolBarGradientVertLight;
					clrLight = horz ? ColorToolBarGradientLight : ColorToolBarGradientVertDark;

					Color clrBtnFaceDark = ColorBarGradientDark;
					Color clrBtnFaceLight = ColorBarGradientLight;

					bool imenu = vd.IsInstanceOfType(ObjectName.MenuBarName, false);
					bool outlook;
					bool outlookCaption;
					bool tasksPane;
					// Bars that are not toolbar kinds, and menu bars even though they match, use a
					// vertical bar gradient in place of the toolbar colours.
					if (!(vd.IsInstanceOfType(ObjectName.ToolBarName, false)
						 || vd.IsInstanceOfType(ObjectName.OutlookToolBarName, false)
						|| vd.IsInstanceOfType(ObjectName.TasksPaneToolBarName, false)
						|| vd.IsInstanceOfType(ObjectName.OutlookBarCaptionName, false))
						|| imenu)
					{
						horz = false;
						clrDark = ColorBarGradientDark;
						clrLight = ColorBarGradientLight;

						//-------------------
						// Fill entire color:
						//-------------------
						Rectangle rectVirtual = SystemInformation.VirtualScreen;
						// Stretches the fill to the left offset plus the virtual screen's right
						// edge plus 10. With Left 0 and a virtual screen right of 1920, the width
						// becomes 1930.
						rectFill.Width = rectFill.Left + rectVirtual.Right + 10;
						//-------------------
					}

					outlook = vd.IsInstanceOfType(ObjectName.OutlookToolBarName, false);
					outlookCaption = vd.IsInstanceOfType(ObjectName.OutlookBarCaptionName, false);

					tasksPane = vd.IsInstanceOfType(ObjectName.TasksPaneToolBarName, false);

					if (vd.IsInstanceOfType(ObjectName.ToolBarName, false)
						 && !imenu
						&& !vd.IsFloating && !vd.IsStandAloneMode
						&& !outlook
						&& !outlookCaption
						&& !tasksPane
						)
					{
						// Docked toolbars first paint the parent's whole client area, extended to
						// the right as above, so the gradient behind the rounded toolbar lines up
						// with the parent bar.
						Control ctrlToolBar = vd.UIObject as Control;
						Control parent = ctrlToolBar.Parent;

						Rectangle rectClipToolBar = parent.ClientRectangle;
						rectClipToolBar = parent.RectangleToScreen(rectClipToolBar);
						Rectangle rectVirtual = SystemInformation.VirtualScreen;
						rectClipToolBar.Width = rectClipToolBar.Left + rectVirtual.Right + 10;
						// Maps the parent's client area from screen coordinates back into the
						// toolbar's client coordinates, because the Graphics draws in toolbar
						// coordinates.
						rectClipToolBar = ctrlToolBar.RectangleToClient(rectClipToolBar);

						drawManager.FillGradient(rectClipToolBar, clrBtnFaceDark, clrBtnFaceLight, false);

						// Clips to the cut-corner polygon so the toolbar's own gradient leaves the
						// corners showing the parent's backdrop.
						Region region = CreateObjectRegion(vd);
						vd.Graphics.Clip = region;

						if (!horz)
						{
							// For vertical toolbars the fill temporarily gains one pixel of
							// height, which is removed again below so the bottom line stays on the
							// original rectangle.
							rectFill.Height += 1;
						}

						Rectangle rectInner = rectFill;
						// The interior is filled one pixel in from each side, and the two
						// one-pixel side strips are filled separately.
						rectInner.Inflate(-1, 0);
						drawManager.FillGradient(rectInner, clrDark, clrLight, horz);

						Rectangle rectLeftSide = rectFill;
						rectLeftSide.Y += 1;
						rectLeftSide.Width = 1;

						drawManager.FillGradient(rectLeftSide, clrDark, clrLight, horz);

						Rectangle rectRightSide = rectFill;
						rectRightSide.X = rectRightSide.Right - 1;

						drawManager.FillGradient(rectRightSide, clrDark, clrLight, horz);

						if (!horz)
						{
							rectFill.Height -= 1;
						}

						// The clip has to be reset before the bottom line is drawn, because that
						// line lies on the edge of the clipped shape.
						vd.Graphics.ResetClip();

						if (!vd.IsStandAloneMode)
						{
							using (Pen pen = new Pen(ColorToolBarBottomLine))
							{
								Rectangle rect = rectFill;
								if (horz)
								{
									// Horizontal toolbars get a line on the bottom row, inset 2
									// pixels on the left and 3 on the right. Vertical toolbars get
									// the same line on the right column.
									vd.Graphics.DrawLine(pen,
										rectFill.Left + 2,
										rectFill.Bottom - 1,
										rectFill.Right - 3,
										rectFill.Bottom - 1);

									rect.X = rect.Right - 1;
									rect.Inflate(0, -1);
								}
								else
								{
									vd.Graphics.DrawLine(pen,
										rectFill.Right - 1,
										rectFill.Top + 2,
										rectFill.Right - 1,
										rectFill.Bottom - 3);

									rect.Y = rect.Bottom + 1;
									rect.Inflate(-1, 0);
								}
							}
						}
					}
					else
					{
						drawManager.FillGradient(rectFill, clrDark, clrLight, horz);

						// Stand-alone bars get left, bottom and right border lines. The top edge
						// is left open.
						if (vd.IsStandAloneMode)
						{
							using (Pen penBorder = new Pen(ColorStandaloneToolBarBorder))
							{
								//----------------------
								// Draw frame completely:
								//----------------------
								vd.Graphics.DrawLine(penBorder,
									rectFill.Left,
									rectFill.Top,
									rectFill.Left,
									rectFill.Bottom - 1);

								vd.Graphics.DrawLine(penBorder,
									rectFill.Left,
									rectFill.Bottom - 1,
									rectFill.Right - 1,
									rectFill.Bottom - 1);

								vd.Graphics.DrawLine(penBorder,
									rectFill.Right - 1,
									rectFill.Bottom - 1,
									rectFill.Right - 1,
									rectFill.Top);
							}
						}
					}

					GC.KeepAlive(this);
				}
				finally
				{
					drawManager.Dispose();
				}
			}
			else
			{
				base.OnFillBarBackground(vd);
			}
		}

		/// <summary>
		/// Fills with the horizontal toolbar gradient without checking the colour depth.
		/// </summary>
		public override void OnFillPopupBarBkInRibbonMinimizeMode(VisualizationDefBase vd)
		{
			DrawManager drawManager = new DrawManager(vd.Graphics);
			try
			{
				Rectangle rectFill = vd.RectArea;

				Color clrDark = ColorToolBarGradientDark;
				Color clrLight = ColorToolBarGradientLight;

				drawManager.FillGradient(rectFill, clrDark, clrLight, true);
				GC.KeepAlive(this);
			}
			finally
			{
				drawManager.Dispose();
			}
		}

		/// <summary>
		/// Positions the dock bar gradient against the top-level window's client area, widened as
		/// in OnFillBarBackground, so neighbouring bars in one window share one continuous
		/// gradient.
		/// </summary>
		public override void OnFillDockBarBackground(VisualizationDefBase vd)
		{
			if (GlobalSettings.BitsPerPixel <= 8)
			{
				base.OnFillDockBarBackground(vd);
			}
			else
			{
				//-------------------
				// Fill entire color:
				//-------------------
				Rectangle rectVirtual = SystemInformation.VirtualScreen;

				Control ctrlDockingBar = vd.UIObject as Control;
				Control parent = null;
				if (ctrlDockingBar != null)
				{
					parent = ctrlDockingBar.TopLevelControl;
				}

				Rectangle rectFill = vd.RectArea;

				// Without a top-level control the bar's own RectArea is filled.
				if (parent != null)
				{
					rectFill = parent.ClientRectangle;
					rectFill.Width = rectVirtual.Right + rectFill.Left + 10;
					rectFill = parent.RectangleToScreen(rectFill);
					rectFill = ctrlDockingBar.RectangleToClient(rectFill);
				}

				//--------------------
				// Color gradient fill:
				//--------------------
				DrawManager drawManager = new DrawManager(vd.Graphics);
				try
				{
					drawManager.FillGradient(rectFill, ColorBarGradientDark, ColorBarGradientLight, false);
					GC.KeepAlive(this);
				}
				finally
				{
					drawManager.Dispose();
				}
			}
		}

		/// <summary>
		/// Draws a column (horizontal bar) or row (vertical bar) of shadowed dots in the last four
		/// pixels of the bar.
		/// </summary>
		public override void OnDrawBarGripper(ControlVisualDef vd)
		{
			Graphics graphics = vd.Graphics;

			bool horz = vd.IsHorizontal;

			Rectangle rect = vd.RectArea;

			if (!vd.IsDialogControl && GlobalSettings.BitsPerPixel > 8)
			{
				//-------------------
				// Fill entire color:
				//-------------------

				if (horz)
				{
					rect.X = rect.Right - 4;
				}
				else
				{
					rect.Y = rect.Bottom - 4;
				}

				if (vd.IsInstanceOfType(ObjectName.ToolBarName, false))
				{
					if (horz)
					{
						// Toolbar grippers are inset by half the gap between button and image
						// size. With a button height of 22 and an image height of 16, offs is 3
						// and the gripper loses 6 pixels of height.
						int offs = Math.Max(0, (vd.ButtonSize.Height - vd.ImageSize.Height) / 2);

						rect.Inflate(0, -offs);
					}
					else
					{
						int offs = Math.Max(0, (vd.ButtonSize.Width - vd.ImageSize.Width) / 2);

						rect.Inflate(-offs, 0);
					}
				}

				// One dot is drawn per four pixels after a 2-pixel start. With a height of 18, num
				// is 4 and the dots sit at offsets 2, 6, 10 and 14.
				int num = horz ? (rect.Height - 2) / 4 : (rect.Width - 2) / 4;
				for (int i = 2; num > 0; num--)
				{
					int x, y;
					if (horz)
					{
						x = rect.Left;
						y = rect.Top + i;
					}
					else
					{
						x = rect.Left + i;
						y = rect.Top;
					}

					using (SolidBrush brushGripper = new SolidBrush(ColorGripper))
					{
						// The highlight square is drawn one pixel down and right first, and the
						// gripper square on top, which leaves a light edge below and to the right.
						graphics.FillRectangle(m_visualData.BrushBtnHilite, x + 1, y + 1, 2, 2);

						graphics.FillRectangle(brushGripper, x, y, 2, 2);
					}

					i += 4;
				}

				GC.KeepAlive(this);
			}
			else
			{
				base.OnDrawBarGripper(vd);
			}
		}

		public override Color OnDrawControlBarCaption(DrawControlBarCaptionDef vd)
		{
			if (GlobalSettings.BitsPerPixel <= 8)
			{
				return base.OnDrawControlBarCaption(vd);
			}

			DrawManager drawManager = new DrawManager(vd.Graphics);
			try
			{
				Rectangle rectFill = vd.RectArea;

				// One extra row is filled so the gradient covers the caption's bottom pixel. The
				// method returns ClrBarText for the caption text.
				rectFill.Height += 1;

				if (!vd.Active)
				{
					drawManager.FillGradient(rectFill, ColorToolBarGradientDark, ColorToolBarGradientLight, true);
				}
				else
				{
					drawManager.FillGradient(rectFill, ColorHighlightGradientDark, ColorHighlightGradientLight, true);
				}

				GC.KeepAlive(this);
				return m_visualData.ClrBarText;
			}
			finally
			{
				drawManager.Dispose();
			}
		}

		public override void OnDrawSeparator(ControlVisualDef vd)
		{
			Rectangle rect = vd.RectArea;

			// Non-menu, non-dialog objects with a UI object get a shortened two-line separator.
			// Everything else, including 8-bit displays, uses the base separator.
			if (vd.UIObject != null
				&& !vd.IsDialogControl
				&& !vd.IsInstanceOfType(ObjectName.PopupMenuBarName, false)
				&& !vd.IsInstanceOfType(ObjectName.MenuRendererName, false)
				&& !vd.IsInstanceOfType(ObjectName.ColorGalleryButtonName, false)
				&& GlobalSettings.BitsPerPixel > 8)
			{
				if (vd.IsHorizontal)
				{
					// The separator is shortened by a fifth of its length at each end. With a
					// height of 25 the margin is 5, so the line runs 15 pixels at the centre
					// column minus one.
					int margin = (rect.Height / 5);

					rect.Y += margin;
					rect.Height -= margin * 2;

					int x = rect.Left + (rect.Width / 2) - 1;

					vd.Graphics.DrawLine(PenSeparator, x, rect.Top, x, rect.Bottom - 1);
					vd.Graphics.DrawLine(PenSeparatorLight, x + 1, rect.Top + 1, x + 1, rect.Bottom);
				}
				else
				{
					int margin = (rect.Width / 5);

					rect.X += margin;
					rect.Width -= margin * 2;

					int y = rect.Top + (rect.Height / 2) - 1;
					vd.Graphics.DrawLine(PenSeparator, rect.Left, y, rect.Right - 1, y);
					vd.Graphics.DrawLine(PenSeparatorLight, rect.Left + 1, y + 1, rect.Right, y + 1);
				}

				GC.KeepAlive(this);
			}
			else
			{
				base.OnDrawSeparator(vd);
			}
		}

		/// <summary>
		/// The strip starts one pixel left of the area and is one pixel narrower than the image
		/// column. Nothing is drawn when that width is zero or less.
		/// </summary>
		public override void OnHighlightRarelyUsedMenuItems(ControlVisualDef vd)
		{
			Rectangle rectFill = vd.RectArea;
			rectFill.X--;

			rectFill.Width = GetPopupMenuImageAreaWidth(vd) - 1;

			if (rectFill.Width <= 0)
			{
				return;
			}

			DrawManager drawManager = new DrawManager(vd.Graphics);
			try
			{
				// A solid fill is laid down first and the gradient drawn over it.
				vd.Graphics.FillRectangle(BrushMenuRarelyUsed, rectFill);
				drawManager.FillGradient(rectFill, ColorMenuRarelyUsed, ColorToolBarGradientDark, false);
				GC.KeepAlive(this);
			}
			finally
			{
				drawManager.Dispose();
			}
		}

		public override void OnFillStatusBarBackground(ControlVisualDef vd)
		{
			// Without visual styles this falls back to the base bar background, not to a
			// status-bar specific fill.
			if (!VisualManager.CanUseVisualStyle())
			{
				base.OnFillBarBackground(vd);
				return;
			}

			VisualStyleRenderer renderer = new VisualStyleRenderer(VisualStyleElement.Status.Bar.Normal);

			Rectangle rect = vd.RectArea;
			renderer.DrawBackground(vd.Graphics, rect);

			GC.KeepAlive(this);
		}

		public override void OnDrawStatusBarSizeBox(DrawStatusBarPaneDef vd)
		{
			if (!VisualManager.CanUseVisualStyle())
			{
				base.OnDrawStatusBarSizeBox(vd);
				return;
			}

			Rectangle rect = vd.RectArea;

			VisualStyleRenderer renderer = null;
					renderer = new VisualStyleRenderer(VisualStyleElement.Status.Gripper.Normal);
			// The gripper is drawn at its true theme size, right-aligned. With a right edge of 500
			// and a part width of 16, it covers x 484 to 500.
			Size size = renderer.GetPartSize(vd.Graphics, rect, ThemeSizeType.True);

			rect.X = rect.Right - size.Width;
			rect.Width = size.Width;
			renderer.DrawBackground(vd.Graphics, rect);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Fills in the menu border colour only when the caller left the outer colour empty, so an
		/// explicit colour is kept. The change is written back into vd.
		/// </summary>
		public override void OnDrawObjectBorder(DrawObjectBorderDef vd)
		{
			if (vd.BorderColorOuter == Color.Empty)
			{
				vd.BorderColorOuter = ColorMenuBorder;
			}

			base.OnDrawObjectBorder(vd);
		}

		/// <summary>
		/// Defaults the outer border to the menu border colour and the inner border to ClrBarLight,
		/// each only if it is empty, before the base class draws.
		/// </summary>
		public override Rectangle OnDrawMdiClientAreaBorder(DrawObjectBorderDef vd, MdiClientBorderStyle style)
		{
			if (vd.BorderColorOuter == Color.Empty)
			{
				vd.BorderColorOuter = ColorMenuBorder;
			}

			if (vd.BorderColorInner == Color.Empty)
			{
				vd.BorderColorInner = m_visualData.ClrBarLight;
			}

			return base.OnDrawMdiClientAreaBorder(vd, style);
		}

		/// <summary>
		/// Draws a small internal image centred in the button, with an active or inactive look.
		/// </summary>
		public override void OnDrawInternalImageButton(DrawButtonDef vd)
		{
			bool parentActive = vd.ParentActive;

			Rectangle rect = vd.RectArea;
			bool pressed = vd.Pressed;

			bool disabled = vd.IsDisabled;
            bool ignoreLargeIconsMode = vd.IgnoreLargeIconsMode;

			// Pressed and highlighted on an enabled button forces the active look. Any other
			// pressed or highlighted state, including a disabled one, forces the inactive look.
			// Idle buttons keep ParentActive.
			if (pressed && vd.Highlighted && !disabled)
			{
				parentActive = true;
			}
			else if (pressed || vd.Highlighted)
			{
				parentActive = false;
			}

			// Centres the image. For example, a 20x20 rect and a 9x9 image give offsets of 5 on
			// each axis, because integer division drops the remainder.
			Size size = InternalImages.GetSize(ignoreLargeIconsMode);
			int offs = rect.Height - size.Height;
			int iTop = offs / 2;
			offs = rect.Width - size.Width;
			int iLeft = offs / 2;
			Point pt = new Point(rect.Left + iLeft, rect.Top + iTop);

			OnDrawInternalImageButtonIcon(vd, parentActive, pt);
		}

		/// <summary>
		/// Customize buttons get no border above 8 bits per pixel. All other buttons use the base
		/// border.
		/// </summary>
		public override void OnDrawButtonBorder(DrawButtonDef vd)
		{
			if (!vd.IsInstanceOfType(ObjectName.CustomizeButtonName,false)
				|| GlobalSettings.BitsPerPixel <= 8)
			{
				base.OnDrawButtonBorder(vd);
			}
		}

		public override void OnDrawShowAllMenuItems(DrawButtonDef vd)
		{
			Rectangle rect = vd.RectArea;

			if (GlobalSettings.BitsPerPixel > 8)
			{
				// Builds a square of side 2×radius centred horizontally. For rect X 0, width 100,
				// height 16, it becomes X 42, width 16.
				int centerX = rect.Width / 2;
				rect.X += centerX;

				int radius = rect.Height / 2;
				rect.X -= radius;
				rect.Width = radius << 1;

				DrawManager drawManager = new DrawManager(vd.Graphics);
				try
				{
					// The ring is drawn before the base call, so whatever the base draws lands on
					// top of it.
					drawManager.DrawGradientRing(rect, ColorToolBarGradientDark, ColorMenuLight, Color.Empty, 45, radius - 1, Color.Empty);
				}
				finally
				{
					drawManager.Dispose();
				}
			}

			base.OnDrawShowAllMenuItems(vd);
		}

		public override void OnDrawMenuItemArrowRect(DrawButtonDef vd)
		{
			Rectangle rect = vd.RectArea;

			// A one-pixel vertical divider is drawn at the left edge. Only highlighted items also
			// get the inner box filled with the checked dark colour.
			Color clrBorder = (vd.Highlighted) ? ColorMenuBorder : m_visualData.ClrBarDkShadow;

			using (Pen pen = new Pen(clrBorder))
			{
				vd.Graphics.DrawLine(pen, rect.X, rect.Top + 1, rect.X, rect.Bottom - 2);

				if (!vd.Highlighted)
				{
					return;
				}
				else
				{
					rect.Inflate(-2, 0);
					rect.Y++;
					rect.Height -= 2;

					using (Brush brush = new SolidBrush(ColorHighlightCheckedGradientDark))
					{
						vd.Graphics.FillRectangle(brush, rect);
					}
				}
			}
			GC.KeepAlive(this);
		}

		public override void OnFillTasksPaneBackground(ControlVisualDef vd)
		{
			if (GlobalSettings.BitsPerPixel <= 8)
			{
				base.OnFillTasksPaneBackground(vd);
			}
			else
			{
				DrawManager drawManager = new DrawManager(vd.Graphics);
				try
				{
					Rectangle rect = vd.RectArea;

					drawManager.FillGradient(rect, ColorTaskPaneGradientDark, ColorTaskPaneGradientLight, true);
				}
				finally
				{
					drawManager.Dispose();
				}

				GC.KeepAlive(this);
			}
		}

		public override void OnDrawComboBorder(DrawButtonDef vd)
		{
			if (GlobalSettings.BitsPerPixel > 8 && !vd.CustomizeDialog)
			{
				// Above 8 bits per pixel, only highlighted, dropped-down, disabled or menu-mode
				// combos get a border. Otherwise nothing is drawn. Disabled combos use the button
				// shadow colour.
				if (vd.Highlighted || vd.IsDroppedDown || vd.IsDisabled ||
					vd.ButtonMode == ToolBarButtonMode.Menu)
				{
					DrawManager drawManager = new DrawManager(vd.Graphics);
					try
					{
						Rectangle rect = vd.RectArea;

						Color border = vd.IsDisabled ?
							m_visualData.ClrBtnShadow : ColorMenuItemBorder;

						drawManager.Draw3dRect(rect, border, border);
					}
					finally
					{
						drawManager.Dispose();
					}
				}

				GC.KeepAlive(this);
			}
			else
			{
				base.OnDrawComboBorder(vd);
			}
		}

		/// <summary>
		/// Draws the tree-view open or closed glyph from the current visual style, or the base box
		/// when styles are unavailable.
		/// </summary>
		public override void OnDrawExpandingBox(DrawExpandingBoxDef vd)
		{
			if (!VisualManager.CanUseVisualStyle())
			{
				base.OnDrawExpandingBox(vd);
				return;
			}

			VisualStyleElement element;
			if (vd.IsOpened)
			{
				element = VisualStyleElement.TreeView.Glyph.Opened;
			}
			else
			{
				element = VisualStyleElement.TreeView.Glyph.Closed;
			}

			VisualStyleRenderer renderer = new VisualStyleRenderer(element);

			Rectangle rect = vd.RectArea;

			renderer.DrawBackground(vd.Graphics, rect);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Paints one command-list row and returns the colour the caller should use for its text.
		/// </summary>
		public override Color OnFillCommandsListBackground(VisualizationDefBase vd, bool selected, int imageWidth, bool ribbonApplication)
		{
			Graphics graphics = vd.Graphics;

			Rectangle rect = vd.RectArea;

			DrawManager drawManager = new DrawManager(graphics);
			try
			{
				Color textColor = default(Color);

				// A selected row in a ribbon application gets no drawing here, only the bar text
				// colour.
				if (ribbonApplication && selected)
				{
					GC.KeepAlive(this);
					return m_visualData.ClrBarText;
				}

				imageWidth += GetMenuImageMargin() * 2;

				if (selected)
				{

					// Moves the left edge to x 1 and keeps the right edge one pixel inside the
					// original. For example, X 5 with width 100 becomes X 1 with width 103, ending
					// at 104.
					rect.Width = rect.Left + rect.Width - 2;
					rect.X = 1;
					Color clrBackground = (ColorHighlightMenuItem == Color.Empty) ?
						ColorHighlight : ColorHighlightMenuItem;

					using (Brush brush = new SolidBrush(clrBackground))
					{
						graphics.FillRectangle(brush, rect);

						drawManager.Draw3dRect(rect, ColorMenuItemBorder, ColorMenuItemBorder);

						// Choose the best text color depending from contrast:
						if (clrBackground.R > 128 && clrBackground.G > 128 && clrBackground.B > 128)
						{
							textColor = Color.FromArgb(0, 0, 0); // Black
						}
						else
						{
							textColor = Color.FromArgb(255, 255, 255); // White
						}
					}
				}
				else
				{
					if (ribbonApplication)
					{
						graphics.FillRectangle(SystemBrushes.Window, rect);
					}
					else
					{
						graphics.FillRectangle(BrushMenuLight, rect);
					}

					Rectangle rectImage = rect;
					rectImage.Width = imageWidth;

					if (ribbonApplication)
					{
						Color clrLight = SystemColors.Window;
						// Builds a barely different second colour so the gradient is nearly flat.
						// Blue 255 becomes 254, while blue 1 becomes 2 and blue 0 becomes 1.
						int blue = (clrLight.B > 1) ? clrLight.B - 1 : clrLight.B + 1;
						Color clrDark = Color.FromArgb(clrLight.R, clrLight.G, blue);

						drawManager.FillGradient(rectImage, clrLight, clrDark, false);
					}
					else
					{
						drawManager.FillGradient(rectImage, ColorToolBarGradientLight, ColorToolBarGradientDark, false);
					}

					textColor = m_visualData.ClrBarText;
				}

				return textColor;
			}
			finally
			{
				drawManager.Dispose();
			}
		}

		public override void OnDrawDesignButtonSelection(VisualizationDefBase vd)
		{
			using (Pen penHilite = new Pen(m_designData.ItemSelectionColor))
			{
				Rectangle rect = vd.RectArea;
				// Rects of height 2 or less are outlined as given. Taller ones shrink by one pixel
				// at the top, bottom, left and right.
				if (rect.Height > 2)
				{
					rect.Y++;
					rect.Height -= 2;
					rect.Inflate(-1, 0);
				}

				vd.Graphics.DrawRectangle(penHilite, rect);
			}

			GC.KeepAlive(this);
		}

		public override void OnDrawDesignSelection(VisualizationDefBase vd)
		{
			using (Pen penHilite = new Pen(m_designData.ItemSelectionColor))
			{
				Rectangle rect = vd.RectArea;
				// Draws the design-time selection outline two pixels inside the area.
				rect.Inflate(-2, -2);

				vd.Graphics.DrawRectangle(penHilite, rect);
			}

			GC.KeepAlive(this);
		}

		public override Color GetPropListGroupColor(bool useControlBarColors)
		{
			return base.GetPropListGroupColor(useControlBarColors);
		}

		public override Color GetPropListGroupTextColor(bool useControlBarColors)
		{
			return base.GetPropListGroupTextColor(useControlBarColors);
		}

		public override void OnDrawOutlookBarSplitter(VisualizationDefBase vd)
		{
			Graphics graphics = vd.Graphics;

			Rectangle rectSplitter = new Rectangle();
			rectSplitter = vd.RectArea;

			DrawManager drawManager = new DrawManager(vd.Graphics);
			try
			{
				drawManager.FillGradient(rectSplitter, ColorCaptionGradientDark, ColorCaptionGradientLight, true);

				// Ten dots are spaced innerSize apart, each half that size, around half of the
				// rect's Right. With a height of 10, innerSize is 7 and the dots are 3 pixels
				// across, spanning 70 pixels from 35 left of that point.
				int innerSize = rectSplitter.Height - 3;

				Point pt = new Point(rectSplitter.Right / 2, rectSplitter.Height / 2);

				int left = pt.X - (innerSize * 10 / 2);

				int top = rectSplitter.Y + 2;

				int updown = top + 1;

				int size = innerSize / 2;

				for (uint n = 10; n > 0; n--)
				{
					using (SolidBrush brushHilite = new SolidBrush(m_visualData.ClrBtnHilite))
					using (SolidBrush brushGripper = new SolidBrush(ColorGripper))
					{
						// Each highlight square is offset one pixel right and down from its
						// gripper square.
						graphics.FillRectangle(brushHilite, left + 1, updown, size, size);

						graphics.FillRectangle(brushGripper, left, top, size, size);
					}

					left += innerSize;
				}
				GC.KeepAlive(this);
			}
			finally
			{
				drawManager.Dispose();
			}
		}

		public override void OnDrawOutlookBarCaption(DrawOutlookCaptionDef vd)
		{
			Graphics graphics = vd.Graphics;

			Rectangle rect = new Rectangle();
			rect = vd.RectArea;

			string caption = vd.Text;

			// The face brush fills first, and then the caption gradient is drawn over it.
			graphics.FillRectangle(m_visualData.BrushBtnFace, rect);

			DrawManager drawManager = new DrawManager(vd.Graphics);
			try
			{
				drawManager.FillGradient(rect, ColorCaptionGradientDark, ColorCaptionGradientLight, true);

				// The caption text is inset 5 pixels, drawn bold and near-aligned, and does not
				// wrap.
				rect.Inflate(-5, -5);

				using (SolidBrush text = new SolidBrush(m_visualData.ClrBarHilite))
				using (StringFormat format = new StringFormat())
				{
					format.Alignment = StringAlignment.Near;
					format.FormatFlags = StringFormatFlags.NoWrap;

					Font font = m_visualData.FontBold;
					RectangleF rectfCaption = rect;

					graphics.DrawString(caption, font, text, rectfCaption, format);
				}
				GC.KeepAlive(this);
			}
			finally
			{
				drawManager.Dispose();
			}
		}

		public override void OnFillOutlookPageButton(DrawButtonDef vd)
		{
			DrawManager drawManager = new DrawManager(vd.Graphics);
			try
			{
				Rectangle rect = new Rectangle();

				rect = vd.RectArea;

				// The button's text colour is set here, as a side effect, before any fill.
				vd.ForeColor = m_visualData.ClrBarText;

				// Checked buttons reverse the pressed gradient's direction when highlighted.
				// Unchecked buttons choose pressed, highlighted or bar colours from ButtonState.
				if (vd.Checked)
				{
					if (vd.Highlighted)
					{
						drawManager.FillGradient(rect, ColorHighlightDnGradientDark, ColorHighlightDnGradientLight, true);
					}
					else
					{
						drawManager.FillGradient(rect, ColorHighlightDnGradientLight, ColorHighlightDnGradientDark, true);
					}

					GC.KeepAlive(this);
				}
				else
				{
					if (vd.ButtonState == FenvaVo.Shared.ButtonState.Pressed)
					{
						drawManager.FillGradient(rect, ColorHighlightDnGradientDark, ColorHighlightDnGradientLight, true);
					}
					else if (vd.ButtonState == FenvaVo.Shared.ButtonState.Highlighted)
					{
						drawManager.FillGradient(rect, ColorHighlightGradientDark, ColorHighlightGradientLight, true);
					}
					else
					{
						drawManager.FillGradient(rect, ColorBarGradientDark, ColorBarGradientLight, true);
					}

					GC.KeepAlive(this);
				}
			}
			finally
			{
				drawManager.Dispose();
			}
		}

		public override void OnDrawOutlookPageButtonBorder(DrawButtonDef vd)
		{
			DrawManager drawManager = new DrawManager(vd.Graphics);
			try
			{
				Rectangle rect = new Rectangle();

				rect = vd.RectArea;

				// Drawn as a raised frame: button hilite on the top and left, gripper colour on
				// the bottom and right.
				drawManager.Draw3dRect(rect, m_visualData.ClrBtnHilite, ColorGripper);

				GC.KeepAlive(this);
			}
			finally
			{
				drawManager.Dispose();
			}
		}

		public override void OnDrawOutlookGripper(VisualizationDefBase vd)
		{
			Rectangle rect = new Rectangle();

			rect = vd.RectArea;

			Graphics graphics = vd.Graphics;

			// The dot column sits 8 pixels left of the rect's width.
			rect.X = rect.Width - 8;
			// The column is vertically centred. With a height of 40, innerSize is 8 dots and
			// offset is 4, so dots start at Y+5 and step by 4.
			int innerSize = (rect.Height - 8) / 4;
			int offset = (rect.Height - (innerSize << 2)) / 2;

			if (0 < innerSize)
			{
				Rectangle rectGripper;

				int count = innerSize;
				do
				{
					int x = rect.X;
					int y = offset + rect.Y + 1;

					rectGripper = new Rectangle(x + 1, y + 1, 2, 2);
					graphics.FillRectangle(m_visualData.BrushBtnHilite, rectGripper);

					using (SolidBrush brushGripper = new SolidBrush(ColorGripper))
					{
						rectGripper = new Rectangle(x, y, 2, 2);
						graphics.FillRectangle(brushGripper, rectGripper);
					}

					offset += 4;
					count--;
				} while (0 < count);
			}

			GC.KeepAlive(this);
		}

		public override void OnFillTasksGroupInterior(DrawTasksGroupDef vd)
		{
			DrawManager drawManager = new DrawManager(vd.Graphics);
			try
			{
				Rectangle rect = new Rectangle();

				rect = vd.RectArea;

				// Special groups are filled with the special caption colours and return
				// immediately. The finally block still disposes the DrawManager.
				if (vd.IsSpecial)
				{
					drawManager.FillGradient(rect, ColorTaskPaneGroupCaptionSpecDark, ColorTaskPaneGroupCaptionSpecLight, true);

					return;
				}

				drawManager.FillGradient(rect, ColorTaskPaneGroupAreaDark, ColorTaskPaneGroupAreaLight, true);

				GC.KeepAlive(this);

			}
			finally
			{
				drawManager.Dispose();
			}
		}

		public override void OnDrawTasksGroupCaption(DrawTasksGroupDef vd)
		{
			Rectangle rect = vd.RectArea;

			// The outline cuts only the top-left corner, stepping 4 pixels along each edge, so the
			// caption's left top corner is rounded while the right side stays square.
			using (GraphicsPath gpPath = new GraphicsPath())
			{
				gpPath.AddLine(
					rect.Left, rect.Bottom,
					rect.Left, rect.Top + 4);
				gpPath.AddLine(
					rect.Left, rect.Top + 4,
					rect.Left + 1, rect.Top + 2);
				gpPath.AddLine(
					rect.Left + 1, rect.Top + 2,
					rect.Left + 2, rect.Top + 1);
				gpPath.AddLine(
					rect.Left + 2, rect.Top + 1,
					rect.Left + 4, rect.Top);
				gpPath.AddLine(
					rect.Left + 4, rect.Top,
					rect.Right, rect.Top);
				gpPath.AddLine(
					rect.Right, rect.Top,
					rect.Right, rect.Bottom);
				gpPath.CloseFigure();

				Region rgn = new Region(gpPath);

				vd.Graphics.Clip = rgn;

				DrawManager drawManager = new DrawManager(vd.Graphics);
				try
				{
					if (vd.IsSpecial)
					{
						drawManager.FillGradient(rect, ColorTaskPaneGroupCaptionSpecDark, ColorTaskPaneGroupCaptionSpecLight, false);
					}
					else
					{
						drawManager.FillGradient(rect, ColorTaskPaneGroupCaptionLight, ColorTaskPaneGroupCaptionDark, false);
					}

					// The clip is reset inside the try block so the rest of the drawing is
					// unclipped.
					vd.Graphics.ResetClip();
				}
				finally
				{
					drawManager.Dispose();
				}

				GC.KeepAlive(this);
			}
		}

		public override void OnDrawTasksGroupAreaBorder(DrawTasksGroupDef vd)
		{
			Rectangle rect = vd.RectArea;

			Graphics graphics = vd.Graphics;

			using (Pen pen = new Pen(ColorTaskPaneGroupBorder))
			{
				// Shrinking by one keeps the right and bottom lines inside the area. For width 100
				// the right line falls at X+99.
				rect.Width--;
				rect.Height--;

				graphics.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Top);
				graphics.DrawLine(pen, rect.Right, rect.Top, rect.Right, rect.Bottom);
				graphics.DrawLine(pen, rect.Right, rect.Bottom, rect.Left, rect.Bottom);
				graphics.DrawLine(pen, rect.Left, rect.Bottom, rect.Left, rect.Top);
			}

			GC.KeepAlive(this);
		}

		public override void OnDrawTaskPaneScrollButtons(DrawButtonDef vd)
		{
			Graphics graphics = vd.Graphics;

			Rectangle rectFill;

			Rectangle rect = vd.RectArea;

			rectFill = rect;

			// The background fill starts one pixel above the button rect. The hover border uses
			// the unshifted rect.
			rectFill.Y--;

			GlobalVisualData localData = m_visualData;

			graphics.FillRectangle(localData.BrushBtnFace, rectFill);

			DrawManager drawManager = new DrawManager(vd.Graphics);
			try
			{
				if (vd.Highlighted)
				{
					using (SolidBrush brushHighlight = new SolidBrush(ColorHighlightMenuItem))
					{
						graphics.FillRectangle(brushHighlight, rectFill);

						drawManager.Draw3dRect(rect, ColorMenuItemBorder, ColorMenuItemBorder);
					}
				}

				Point pt = rect.Location;
				// The up arrow is always drawn at the rect's top-left.
				InternalImages.Draw(graphics, IMAGES_IDS.IdSmallArrowUp, pt,
					IMAGE_STATE.ImageBlack, true);

				GC.KeepAlive(this);
			}
			finally
			{
				drawManager.Dispose();
			}
		}

		public override void OnFillToolboxBackground(ControlVisualDef vd)
		{
			if (GlobalSettings.BitsPerPixel <= 8)
			{
				base.OnFillToolboxBackground(vd);
			}
			else
			{
				Color clrLight = ColorBarGradientLight;
				Color clrDark = ColorBarGradientDark;

				Rectangle rect = new Rectangle();

				DrawManager drawManager = new DrawManager(vd.Graphics);
				try
				{
					rect = vd.RectArea;
					drawManager.FillGradient(rect, clrLight, clrDark, false);
					GC.KeepAlive(this);
				}
				finally
				{
					drawManager.Dispose();
				}
			}
		}

		public override void OnDrawToolboxGroupCaption(DrawToolboxGroupDef vd)
		{
			// The non-2003 look gets a flat gradient derived from the toolbar dark colour and a
			// one-pixel line on the bottom row. The 2003 look gets a state-dependent gradient with
			// a raised frame.
			if (!vd.IsDotNet2003Look)
			{
				Rectangle rect = vd.RectArea;
				Graphics graphics = vd.Graphics;

				rect = vd.RectArea;
				rect.Inflate(-1, -1);
				rect.Height--;

				DrawManager drawManager = new DrawManager(vd.Graphics);
				try
				{
					// The two ends differ only by their PixelAlpha factors, 105 and 120. The
					// bottom line uses the darker factor, 120.
					Color clrLight = DrawManager.PixelAlpha(ColorToolBarGradientDark, 105);
					Color clrDark = DrawManager.PixelAlpha(ColorToolBarGradientDark, 120);

					drawManager.FillGradient(rect, clrLight, clrDark, true);

					using (SolidBrush brushLine = new SolidBrush(
						DrawManager.PixelAlpha(ColorToolBarGradientDark, 120)))
					{
						rect = vd.RectArea;
						rect.Inflate(-1, 0);
						rect.Y = rect.Bottom - 1;
						rect.Height = 1;
						graphics.FillRectangle(brushLine, rect);
					}
				}
				finally
				{
					drawManager.Dispose();
				}
			}
			else
			{
				DrawManager drawManager = new DrawManager(vd.Graphics);
				try
				{
					Rectangle rect = new Rectangle();

					rect = vd.RectArea;

					if (vd.bIsSelected)
					{
						drawManager.FillGradient(rect, ColorHighlightDnGradientDark, ColorHighlightDnGradientLight, true);
					}
					else if (vd.IsHighlighted)
					{
						drawManager.FillGradient(rect, ColorHighlightGradientDark, ColorHighlightGradientLight, true);
					}
					else
					{
						drawManager.FillGradient(rect, ColorBarGradientDark, ColorBarGradientLight, true);
					}

					GlobalVisualData localData = m_visualData;
					drawManager.Draw3dRect(rect, localData.ClrBtnHilite, ColorGripper);
					GC.KeepAlive(this);
				}
				finally
				{
					drawManager.Dispose();
				}
			}
		}

		public override void OnFillToolboxItemInterior(DrawButtonDef vd)
		{
			DrawManager drawManager = new DrawManager(vd.Graphics);
			try
			{
				Rectangle rect = new Rectangle();
				Rectangle rectFill = new Rectangle();

				rectFill = vd.RectArea;
				rect = vd.RectArea;

				// Only pressed and highlighted items are filled. Other states leave the interior
				// untouched.
				if (vd.ButtonState == FenvaVo.Shared.ButtonState.Pressed)
				{
					drawManager.FillGradient(rect,
						ColorHighlightDnGradientLight, ColorHighlightGradientDark, true);

					GC.KeepAlive(this);
				}
				else if (vd.ButtonState == FenvaVo.Shared.ButtonState.Highlighted)
				{
					drawManager.FillGradient(rect,
						ColorHighlightGradientDark, ColorHighlightGradientLight, true);

					GC.KeepAlive(this);
				}
			}
			finally
			{
				drawManager.Dispose();
			}
		}

		public override void OnDrawToolboxItemBorder(DrawButtonDef vd)
		{
			Rectangle rect = vd.RectArea;

			// Only pressed and highlighted toolbox items get the menu-item border.
			if (vd.ButtonState == FenvaVo.Shared.ButtonState.Highlighted
				|| vd.ButtonState == FenvaVo.Shared.ButtonState.Pressed)
			{
				DrawManager drawManager = new DrawManager(vd.Graphics);
				try
				{
					drawManager.Draw3dRect(rect, ColorMenuItemBorder,
						ColorMenuItemBorder);
				}
				finally
				{
					drawManager.Dispose();
				}
			}
			GC.KeepAlive(this);
		}

		public override void OnDrawToolboxScrollButton(DrawButtonDef vd)
		{
			DrawManager drawManager = new DrawManager(vd.Graphics);
			try
			{
				Rectangle rect = new Rectangle();

				rect = vd.RectArea;
				// Pressed takes priority over highlighted. Both fall back to the bar gradient, and
				// all three states get the same raised frame.
				if (vd.Pressed)
				{
					drawManager.FillGradient(rect,
						ColorHighlightDnGradientDark,
						ColorHighlightDnGradientLight, true);
				}
				else if (vd.Highlighted)
				{
					drawManager.FillGradient(rect,
						ColorHighlightGradientDark,
						ColorHighlightGradientLight, true);
				}
				else
				{
					drawManager.FillGradient(rect, ColorBarGradientDark, ColorBarGradientLight, true);
				}

				GlobalVisualData localData = m_visualData;
				drawManager.Draw3dRect(rect, localData.ClrBtnHilite, ColorGripper);
				GC.KeepAlive(this);
			}
			finally
			{
				drawManager.Dispose();
			}
		}

		public override Color GetToolboxGroupCaptionTextColor(bool bDotNet2003Look)
		{
			return m_visualData.ClrBarText;
		}

		public override void GetCalendarColors(CalendarColorDef colors)
		{
			// The low-colour image setting also sends calendars to the base colours, even at more
			// than 8 bits per pixel.
			if (GlobalSettings.BitsPerPixel > 8 && !GlobalSettings.UseLowColorImages)
			{
				colors.ColorCaption = ColorBarGradientDark;
				colors.ColorCaptionText = m_visualData.ClrBarText;

				// Standard themes use a fixed selection colour. Otherwise the menu highlight is
				// used if set, and then the system highlight.
				if (m_bIsStandardWinXPTheme)
				{
					Color mixColor = Color.FromArgb(251, 230, 148);
					colors.ColorSelected = mixColor;
				}
				else if (ColorHighlightMenuItem != Color.Empty)
				{
					colors.ColorSelected = ColorHighlightMenuItem;
				}
				else
				{
					colors.ColorSelected = ColorHighlight;
				}

				colors.ColorSelectedText = m_visualData.ClrBarText;

				Color colorBorder = Color.FromArgb(187, 85, 3);
				colors.ColorTodayBorder = colorBorder;
				GC.KeepAlive(this);
			}
			else
			{
				base.GetCalendarColors(colors);
			}
		}

		/// <summary>
		/// Builds the inactive, selected and highlighted tab colours by reusing one
		/// TabItemColorDef. A new item def is constructed from it after each change, so each stage
		/// keeps the state it had when its constructor ran.
		/// </summary>
		public override void InitDefaultTabStripColors()
		{
			m_tabStripColorsDefault = new TabStripColorDef();

			TabBackColorDef clrBackDef = new TabBackColorDef(ColorToolBarGradientLight, ColorToolBarGradientDark, true);
			m_tabStripColorsDefault.BackColors = clrBackDef;

			TabItemColorDef clrItemDef = new TabItemColorDef();

			clrBackDef = new TabBackColorDef(ColorToolBarGradientLight, ColorToolBarGradientDark, true);
			clrItemDef.BackColors = clrBackDef;

			clrItemDef.ForeColor = m_visualData.ClrBarText;

			TabItemFrameColorDef clrFrameDef = new TabItemFrameColorDef(
				Color.Empty);
			// The inner frame is given Color.Empty, and the outer frame uses the dark shadow
			// colour.
			clrItemDef.InnerFrameColors = clrFrameDef;

			clrFrameDef = new TabItemFrameColorDef(
				m_visualData.ClrBarDkShadow);
			clrItemDef.OuterFrameColors = clrFrameDef;

			m_tabStripColorsDefault.InactiveTabColors = new TabItemColorDef(clrItemDef);

			// Only the background changes for the selected tab. Its frame and text settings are
			// those of the inactive stage.
			TabBackColorDef clrBackDef1 = new TabBackColorDef(ColorTabItemStart, ColorTabItemFinish, true);
			clrItemDef.BackColors = clrBackDef1;

			clrFrameDef = new TabItemFrameColorDef(
				m_visualData.ClrBarDkShadow);
			clrItemDef.OuterFrameColors = clrFrameDef;

			m_tabStripColorsDefault.SelectedTabColors = new TabItemColorDef(clrItemDef);

			// The highlighted tab uses a single bar-face colour, keeping the selected stage's
			// frames and text colour.
			TabBackColorDef clrBackDef2 = new TabBackColorDef(m_visualData.ClrBarFace);
			clrItemDef.BackColors = clrBackDef2;

			m_tabStripColorsDefault.HighlightedTabColors = new TabItemColorDef(clrItemDef);

			GC.KeepAlive(this);
		}

		public override void InitExcelTabStripColors()
		{
			// Rebuilds the default colours first, because this set is constructed from
			// m_tabStripColorsDefault.
			InitDefaultTabStripColors();

			m_tabStripColorsExcel = new TabStripColorDef(m_tabStripColorsDefault);
		}

		public override void InitVS2005TabStripColors()
		{
			// Takes the default set and replaces only the strip background with the toolbar dark
			// colour.
			InitDefaultTabStripColors();

			m_tabStripColorsVS2005 = new TabStripColorDef(m_tabStripColorsDefault);

			TabBackColorDef clrBackDef = new TabBackColorDef(ColorToolBarGradientDark);
			m_tabStripColorsVS2005.BackColors = clrBackDef;
			GC.KeepAlive(this);
		}

		public override void OnDrawButtonGroupBorder(VisualizationDefBase vd)
		{
			using (Pen pen = new Pen(ColorToolBarGradientDark))
			{
				Size size = new Size(1, 1);

				Rectangle rect = vd.RectArea;

				// Outlines the group with 1x1 rounded corners in the toolbar dark colour.
				DrawManager.DrawRoundedRect(vd.Graphics, pen, rect, size);
			}
			GC.KeepAlive(this);
		}

		public override void OnDrawFloatingQATBorder(VisualizationDefBase vd)
		{
			DrawManager drawManager = new DrawManager(vd.Graphics);
			try
			{
				// Fills the whole area with the vertical bar gradient; no separate border line is
				// drawn.
				Rectangle rect = vd.RectArea;

				drawManager.FillGradient(rect,
					ColorBarGradientDark, ColorBarGradientLight, true);
			}
			finally
			{
				drawManager.Dispose();
			}

			GC.KeepAlive(this);
		}

		public override void OnDrawProgressBar(ProgressBarDef vd)
		{
			if (!VisualManager.CanUseVisualStyle())
			{
				base.OnDrawProgressBar(vd);
				return;
			}

			VisualStyleRenderer renderer = new VisualStyleRenderer(VisualStyleElement.ProgressBar.Bar.Normal);

			Rectangle rect = vd.RectArea;

			renderer.DrawBackground(vd.Graphics, rect);

			// The chunk is inset from vd.Chunk. (0,0,100,20) becomes (2,1,96,18) after Inflate and
			// then (2,2,96,17).
			rect = vd.Chunk;
			rect.Inflate(-2, -1);
			rect.Y++;
			rect.Height--;

			renderer = new VisualStyleRenderer(VisualStyleElement.ProgressBar.Chunk.Normal);
			renderer.DrawBackground(vd.Graphics, rect);
			GC.KeepAlive(this);
		}

		public override void OnFillPopupWindowBackground(VisualizationDefBase vd)
		{
			if (GlobalSettings.BitsPerPixel > 8 && !GlobalSettings.UseLowColorImages)
			{
				DrawManager drawManager = new DrawManager(vd.Graphics);
				try
				{
					Rectangle rect = vd.RectArea;

					drawManager.FillGradient(rect,
						ColorBarGradientDark, ColorBarGradientLight, true);

					GC.KeepAlive(this);
				}
				finally
				{
					drawManager.Dispose();
				}
			}
			else
			{
				base.OnFillPopupWindowBackground(vd);
			}
		}

		public override void OnDrawPopupWindowBorder(VisualizationDefBase vd)
		{
			DrawManager drawManager = new DrawManager(vd.Graphics);
			try
			{
				Rectangle rect = vd.RectArea;

				drawManager.Draw3dRect(rect, ColorMenuItemBorder, ColorMenuItemBorder);

				GC.KeepAlive(this);
			}
			finally
			{
				drawManager.Dispose();
			}
		}

		public override Color OnDrawPopupWindowCaption(ControlVisualDef vd)
		{
			if (GlobalSettings.BitsPerPixel > 8 && !GlobalSettings.UseLowColorImages)
			{
				DrawManager drawManager = new DrawManager(vd.Graphics);
				try
				{
					Rectangle rect = vd.RectArea;

					drawManager.FillGradient(rect, ColorCaptionGradientDark, ColorCaptionGradientLight, true);
					GC.KeepAlive(this);

					// Returns the bar hilite colour for the caption text drawn over the gradient.
					return m_visualData.ClrBarHilite;
				}
				finally
				{
					drawManager.Dispose();
				}
			}

			return base.OnDrawPopupWindowCaption(vd);
		}

		public override void OnDrawPopupWindowButtonBorder(
			DrawButtonDef vd, bool mode)
		{
			DrawManager drawManager = new DrawManager(vd.Graphics);
			try
			{
				Rectangle rect = vd.RectArea;

				// Without highlight, press or mode, the method returns before drawing. The finally
				// block still disposes the DrawManager.
				if (!vd.Highlighted && !vd.Pressed && !mode)
				{
					return;
				}

				rect = vd.RectArea;

				drawManager.Draw3dRect(rect, ColorMenuItemBorder, ColorMenuItemBorder);
				GC.KeepAlive(this);
			}
			finally
			{
				drawManager.Dispose();
			}
		}

		public override void OnErasePopupWindowButton(DrawButtonDef vd, bool mode)
		{
			if (GlobalSettings.BitsPerPixel > 8 && !GlobalSettings.UseLowColorImages)
			{
				Rectangle rect = new Rectangle();

				// Pressed takes priority over highlighted. When neither applies, a true mode
				// repaints the popup background, and otherwise nothing is drawn.
				if (vd.Pressed)
				{
					using (Brush brush = new SolidBrush(
						(Color.Black == ColorHighlightDnGradientDark) ? ColorHighlightDnGradientDark
						: ColorHighlightDnGradientLight))
					{
						rect = vd.RectArea;
						vd.Graphics.FillRectangle(brush, rect);
						GC.KeepAlive(this);
					}
				}
				else if (vd.Highlighted)
				{
					// When the menu highlight equals Color.Black, the shared ClrHilite is used in
					// its place.
					Color clrHilite = (Color.Black == ColorHighlightMenuItem) ? m_visualData.ClrHilite :
						(ColorHighlightMenuItem);

					using (Brush brush = new SolidBrush(clrHilite))
					{
						rect = vd.RectArea;

						vd.Graphics.FillRectangle(brush, rect);
						GC.KeepAlive(this);
					}
				}
				else if (mode)
				{
					OnFillPopupWindowBackground(vd);
				}
			}
			else
			{
				base.OnErasePopupWindowButton(vd, mode);
			}
		}

		public override void GetToolTipColors(ToolTipColorsDef colors)
		{
			// Every tooltip gets these fixed settings: bold label, description up to 200 pixels
			// wide, square corners, a 75-degree gradient, no separator, and an image.
			colors.BoldLabel = true;
			colors.DrawDescription = true;
			colors.MaxDescriptionWidth = 200;
			colors.RoundedCorners = false;
			colors.GradientAngle = 75;
			colors.DrawSeparator = false;
			colors.DrawImage = true;

			colors.ForeColor = Color.Black;
			colors.DescriptionForeColor = Color.Black;
			colors.BorderColor = Color.FromArgb(169, 219, 254);
			colors.BackColor = Color.White;
			colors.GradientColor = Color.FromArgb(206, 231, 255);
			GC.KeepAlive(this);
		}

		public override bool IsToolbarCustomizeButtonFullSize()
		{
			return true;
		}

		public override bool IsConnectPopupMenuBarToParentButton(bool horz, bool smartMode)
		{
			// When GlobalSettings.IsWindows11 is set and window corners are Rounded or
			// RoundedSmall, popups are never connected to their button. Otherwise only horizontal
			// parents connect, and smartMode has no effect.
			if (GlobalSettings.IsWindows11)
			{
				if (GlobalSettings.WindowCornersType == CornersType.Rounded
					|| GlobalSettings.WindowCornersType == CornersType.RoundedSmall)
				{
					return false;
				}
			}

			return horz ? true : false;
		}

		public override int GetShowAllMenuItemsHeight(Graphics graphics,
			ref Size sizeDefault)
		{
			// Adds 4 pixels to the base height of the show-all row.
			return base.GetShowAllMenuItemsHeight(graphics, ref sizeDefault) + 4;
		}

		public override bool ShouldFillInterior()
		{
			return false;
		}

		public override Color GetToolbarDisabledColor()
		{
			return ColorToolbarDisabled;
		}

		public override int GetGrayPercentage()
		{
			// Returns -1 instead of a percentage.
			return -1;
		}

		/// <summary>
		/// These statics are shared by every instance, so setting DefaultWinXPColors affects all
		/// managers.
		/// </summary>
		protected static bool m_defaultWinXPColors = true;
		protected static bool m_bUseGlobalTheme = true;

		public static bool DefaultWinXPColors
		{
			get
			{
				return m_defaultWinXPColors;
			}

			set
			{
				m_defaultWinXPColors = value;
			}
		}
		/// <summary>
		/// Gives standard themes theme colour 29 when a theme manager exists. In every other case
		/// the current bar face is returned.
		/// </summary>
		public virtual Color GetBaseThemeColor()
		{
			if (m_bIsStandardWinXPTheme)
			{
				if (m_pThemeMananger != null)
				{
					return m_pThemeMananger.WinXPGetThemeSysColor(WinXPTheme.Default, 29);
				}
			}
			return m_visualData.ClrBarFace;
		}

		/// <summary>
		/// Special groups use the group border colour for caption text, and the rest use ClrHilite.
		/// </summary>
		public override Color GetTasksGroupCaptionTextColor(DrawTasksGroupDef vd)
		{
			if (vd.IsSpecial)
			{
				return ColorTaskPaneGroupBorder;
			}
			else
			{
				return m_visualData.ClrHilite;
			}
		}

		/// <summary>
		/// The task pane layout values below are fixed pixel sizes that do not depend on theme or
		/// colour depth.
		/// </summary>
		public override int GetTasksPaneVertMargin()
		{
			return 8;
		}

		public override int GetTasksPaneHorzMargin()
		{
			return 8;
		}

		public override int GetTasksPaneGroupVertOffset()
		{
			return 15;
		}

		public override int GetTasksPaneGroupCaptionHeight()
		{
			return 18;
		}

		public override int GetTasksPaneGroupCaptionHorzOffset()
		{
			return 3;
		}

		public override int GetTasksPaneGroupCaptionVertOffset()
		{
			return 3;
		}

		public override int GetTasksPaneTaskHorzOffset()
		{
			return 8;
		}

		public override int GetTasksPaneIconHorzOffset()
		{
			return 5;
		}

		public override int GetTasksPaneIconVertOffset()
		{
			return 4;
		}

		public override int GetCustButtonFullSizeOffset()
		{
			return 0;
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			// The theme manager is released first. The finally block makes sure the base class is
			// disposed even if that release throws.
			if (disposing)
			{
				try
				{
					ReleaseThemeManager();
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
}
