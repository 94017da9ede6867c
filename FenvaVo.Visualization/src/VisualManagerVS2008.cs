/*
 * Paints menus, menu-bar buttons, auto-hide buttons, control bar captions and tab strips on top of
 * the VisualManagerVS2005 behaviour. OnUpdateSystemColors decides from the OS major version and
 * visual style support whether OS colors are used. It stores that choice in m_OSColors, lets the
 * base rebuild its colors, and may then overwrite toolbar and bar colors with theme values. The
 * drawing overrides read m_OSColors, the color depth and the current standard Windows XP theme.
 * When their conditions don't hold, such as 8 bits per pixel or less, they fall back to the base
 * painting.
 */
namespace FenvaVo.Visualization
{
	using System;
	using System.Windows.Forms;
	using System.Windows.Forms.VisualStyles;
	using System.Drawing;

	using FenvaVo.Shared;

	public class VisualManagerVS2008 : VisualManagerVS2005
	{
		/// <summary>
		/// Fixed palette used by the overrides when the standard theme reports luna. Each override
		/// adds its own further conditions before using these colors.
		/// </summary>
		public static Color WINXPBLUE_MENU_GUTTER = Color.FromArgb(241, 241, 241);
		public static Color WINXPBLUE_MENU_GUTTER_DARK = Color.FromArgb(225, 225, 225);
		public static Color WINXPBLUE_GRADIENT_DARK = Color.FromArgb(193, 210, 238);
		public static Color WINXPBLUE_GRADIENT_LIGHT = Color.FromArgb(239, 243, 250);
		public static Color WINXPBLUE_MENUITEM_BORDER = Color.FromArgb(152, 181, 226);

		/// <summary>
		/// Written only by OnUpdateSystemColors and false until that first runs. When true, the
		/// overrides take their OS-color branches.
		/// </summary>
		private bool m_OSColors;

		public VisualManagerVS2008()
		{
		}

		private void ReleaseResources()
		{
		}

		/// <summary>
		/// m_OSColors is set before the base call, and the theme colors are applied after it, so
		/// they replace whatever the base computed. Each brush and pen is disposed before it is
		/// replaced, so the previous GDI object is not left open.
		/// </summary>
		protected override void OnUpdateSystemColors()
		{
			// Needs major version 6 or higher and either OS visual style support or a color depth
			// below the visual style minimum. For example, version 6.1 with styles supported gives
			// true, while version 5.1 gives false whatever the other checks say.
			bool OSColors = (int)Environment.OSVersion.Version.Major >= 6 && (VisualStyleInformation.IsSupportedByOS || GlobalSettings.BitsPerPixel < VisualStyleInformation.MinimumColorDepth);

			m_OSColors = OSColors;

			base.OnUpdateSystemColors();

			// When this returns early, m_OSColors keeps the value set above even though none of
			// the theme colors were applied.
			if (!m_OSColors || !VisualStyleRenderer.IsSupported)
			{
				GC.KeepAlive(this);
				return;
			}

			ColorMenuLight = m_pThemeMananger.GetSysColor(4);

			if (BrushMenuLight != null)
			{
				BrushMenuLight.Dispose();
			}
			BrushMenuLight = new SolidBrush(ColorMenuLight);

			m_pThemeMananger.WinXPGetThemeColor(FenvaVo.Shared.WinXPTheme.Toolbar, 0, 0, 3805, ref ColorToolBarGradientLight);
			m_pThemeMananger.WinXPGetThemeColor(FenvaVo.Shared.WinXPTheme.Toolbar, 0, 0, 3811, ref ColorToolBarGradientDark);

			// The bar, vertical toolbar, customize button, disabled and bottom line colors below
			// are all derived from the two toolbar gradient colors just read from the theme.
			ColorBarGradientDark = DrawManager.SmartMixColors(ColorToolBarGradientDark, ColorToolBarGradientLight, 1d, 2, 1);

			ColorBarGradientLight = ColorToolBarGradientLight;
			ColorToolBarGradientVertLight = ColorToolBarGradientLight;

			ColorToolBarGradientVertDark = DrawManager.PixelAlpha(ColorToolBarGradientDark, 98);

			ColorCustomizeButtonGradientLight = ColorToolBarGradientDark;
			ColorCustomizeButtonGradientDark = ColorBarGradientDark;

			ColorToolBarBottomLine = DrawManager.PixelAlpha(ColorToolBarGradientDark, 85);

			if (BrushTabBack != null)
			{
				BrushTabBack.Dispose();
			}
			BrushTabBack = new SolidBrush(ColorToolBarGradientLight);

			if (BrushFace != null)
			{
				BrushFace.Dispose();
			}
			BrushFace = new SolidBrush(ColorToolBarGradientLight);

			ColorToolbarDisabled = FenvaVo.Shared.DrawManager.SmartMixColors(ColorToolBarGradientDark, ColorToolBarGradientLight, 0.92, 1, 1);

			if (PenBottomLine != null)
			{
				PenBottomLine.Dispose();
			}
			PenBottomLine = new Pen(ColorToolBarBottomLine);
		}

		/// <summary>
		/// The custom painting runs only above 8 bits per pixel, on the luna theme, without OS
		/// colors. It also applies only to popup menus, Outlook menu bars, menu renderers, color
		/// gallery buttons outside regular toolbar mode, or anything in popup menu mode. All other
		/// cases are handed to the base.
		/// </summary>
		public override void OnFillBarBackground(ControlVisualDef vd)
		{
			WinXpColorTheme theme = m_pThemeMananger.GetStandardWinXPTheme(true);

			if (GlobalSettings.BitsPerPixel <= 8 || theme != WinXpColorTheme.luna || m_OSColors)
			{
				base.OnFillBarBackground(vd);
				return;
			}

			if (!vd.IsInstanceOfType(ObjectName.PopupMenuBarName, false) && !vd.IsInstanceOfType(ObjectName.OutlookMenuBarName, false) && !vd.IsInstanceOfType(ObjectName.MenuRendererName, false) && (!vd.IsInstanceOfType(ObjectName.ColorGalleryButtonName, false) || vd.IsRegularToolbarMode) && !vd.PopupMenuMode)
			{
				base.OnFillBarBackground(vd);
				return;
			}

			Rectangle rectMenu = vd.RectArea;

			// draw menu background
			vd.Graphics.FillRectangle(BrushMenuLight, rectMenu);

			// A bar filled as a regular control bar gets only the plain background and no image
			// gutter.
			if (vd.FillAsRegularControlBar)
			{
				GC.KeepAlive(this);
				return;
			}

			// draw separator
			Rectangle rectImages = rectMenu;
			// In smart mode the gutter is limited to the regular items area. If there is no
			// overlap, the rectangle is empty and nothing more is drawn.
			if (vd.SmartMode)
			{
				rectImages.Intersect(vd.RegularItemsArea);
			}

			if (rectImages.IsEmpty)
			{
				GC.KeepAlive(this);
				return;
			}

			// SmartMode is cleared only while the image column width is measured, then restored so
			// the caller's state is unchanged.
			bool smartMode = vd.SmartMode;
			vd.SmartMode = false;
			rectImages.Width = GetPopupMenuImageAreaWidth(vd);
			vd.SmartMode = smartMode;

			using (SolidBrush brush = new SolidBrush(WINXPBLUE_MENU_GUTTER))
			{
				vd.Graphics.FillRectangle(brush, rectImages);
			
				// Separator line along the right edge of the gutter, drawn with the inherited
				// PenSeparator.
				vd.Graphics.DrawLine(PenSeparator, rectImages.Right, rectImages.Top, rectImages.Right, rectImages.Bottom);
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Unlike OnFillBarBackground, this does not check m_OSColors. It fills the image column of
		/// a rarely used item with the darker gutter color, starting one pixel left of the item and
		/// one pixel narrower than the image area width. For example, X=10 with an image width of
		/// 24 fills from x=9 with width 23.
		/// </summary>
		public override void OnHighlightRarelyUsedMenuItems(ControlVisualDef vd)
		{				
			WinXpColorTheme theme = m_pThemeMananger.GetStandardWinXPTheme(true);
		
			if (GlobalSettings.BitsPerPixel <= 8 || theme != WinXpColorTheme.luna)
			{
				base.OnHighlightRarelyUsedMenuItems(vd);
				return;
			}

			Rectangle rect = vd.RectArea;

			using (DrawManager dm = new DrawManager(vd.Graphics))
			{
				int num = rect.X - 1;
				rect.X = num;
				rect.Width = GetPopupMenuImageAreaWidth(vd) - 1;

				using (SolidBrush brush = new SolidBrush(WINXPBLUE_MENU_GUTTER_DARK))
				{
					vd.Graphics.FillRectangle(brush, rect);
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// For menu-bar buttons the height is trimmed by two pixels, and a dropped-down item gets a
		/// one-color 3D frame in ColorMenuItemBorder. Every other button goes to the base, which
		/// receives vd and not the trimmed rectangle.
		/// </summary>
		public override void OnDrawButtonBorder(DrawButtonDef vd)
		{
			Rectangle rect = vd.RectArea;
			bool menuBar = GlobalUtils.IsInstanceOfType(vd.ButtonParent, ObjectName.MenuBarName, false);

			if (menuBar)
			{
				rect.Height = rect.Height - 2;

				if (vd.IsDroppedDown)
				{
					using (DrawManager dm = new DrawManager(vd.Graphics))
					{
						Color clr = ColorMenuItemBorder;

						dm.Draw3dRect(rect, clr, clr);
					}

					GC.KeepAlive(this);
					return;
				}
			}
			
			base.OnDrawButtonBorder(vd);
		}

		/// <summary>
		/// A dropped-down menu-bar button is filled in one of two ways. With OS colors it gets a
		/// gradient from ColorHighlight, passed through PixelAlpha 85, to white. Otherwise it gets
		/// OnFillHighlightedArea with BrushBarBkgnd. Other buttons use the base.
		/// </summary>
		public override void OnFillButtonInterior(DrawButtonDef vd)
		{
			Rectangle rect = vd.RectArea;
			bool menuBar = GlobalUtils.IsInstanceOfType(vd.ButtonParent, ObjectName.MenuBarName, false);

			if (menuBar)
			{
				rect.Height = rect.Height - 2;

				if (vd.IsDroppedDown)
				{
					if (m_OSColors)
					{
						Color colorLight = FenvaVo.Shared.DrawManager.PixelAlpha(ColorHighlight, 85);
						Color colorDark = Color.FromArgb(255, 255, 255);

						using (DrawManager dm = new DrawManager(vd.Graphics))
						{
							dm.FillGradient(rect, colorLight, colorDark, true);
						}

						GC.KeepAlive(this);
						return;
					}

					OnFillHighlightedArea(vd.Graphics, rect, BrushBarBkgnd, vd);
					return;
				}
			}
			
			base.OnFillButtonInterior(vd);
		}

		/// <summary>
		/// Gradient and border colors come from the luna palette or the highlight gradient colors,
		/// and OS colors override both. The rectangle loses a pixel on each side unless the item is
		/// a customize button, grows one pixel at top and bottom, then loses one pixel of height.
		/// For example, 100x20 at (0,0) becomes x=1, y=-1, 98x21.
		/// </summary>
		public override void OnHighlightMenuItem(DrawButtonDef vd, ref Color clrText)
		{
			if (GlobalSettings.BitsPerPixel <= 8)
			{
				base.OnHighlightMenuItem(vd, ref clrText);
				return;
			}

			WinXpColorTheme theme = m_pThemeMananger.GetStandardWinXPTheme(true);
			bool winXPBlue = theme == WinXpColorTheme.luna;
			Color clrDark = winXPBlue ? WINXPBLUE_GRADIENT_DARK : ColorHighlightGradientDark;
			Color clrLight = winXPBlue ? WINXPBLUE_GRADIENT_LIGHT : ColorHighlightGradientLight;
			Color clrBorder = winXPBlue ? WINXPBLUE_MENUITEM_BORDER : ColorHighlightGradientDark;

			if (m_OSColors)
			{
				clrDark = ColorHighlight;
				clrLight = Color.FromArgb(255, 255, 255);
				clrBorder = ColorHighlightDn;
			}

			Rectangle rect = vd.RectArea;

			if (!vd.IsInstanceOfType(ObjectName.CustomizeButtonName, false))
			{
				rect.Inflate(-1, 0);
			}

			rect.Inflate(0, 1);

			int num = rect.Height - 1;
			rect.Height = num;

			// The rounded region starts one pixel in from the left and top, so the gradient fill
			// is clipped to rounded corners inside the rectangle.
			IntPtr hrgn = FenvaVo.Shared.Win32.Win32API.CreateRoundRectRgn(rect.Left + 1, rect.Top + 1, rect.Right, rect.Bottom, 2, 2);

			System.Drawing.Region rgn = System.Drawing.Region.FromHrgn(hrgn);

			System.Drawing.Region oldClip = vd.Graphics.Clip;

			vd.Graphics.Clip = rgn;

			using (DrawManager dm = new DrawManager(vd.Graphics))
			{
				dm.FillGradient(rect, clrDark, clrLight, true);

				// The old clip is restored straight after the fill, so the rounded border below is
				// drawn without the region clip.
				vd.Graphics.Clip = oldClip;
				rgn.ReleaseHrgn(hrgn);

				using (Pen pen = new Pen(clrBorder))
				{
					Size sz = new Size(2, 2);
					DrawManager.DrawRoundedRect(vd.Graphics, pen, rect, sz);

					// Text color: disabled items use the grayed text color. Otherwise the text is
					// black when every channel of ColorHighlight is above 128, and white in all
					// other cases. For example, (51,153,255) has R at 51, so the text is white.
					if (vd.IsDisabled)
					{
						clrText = m_visualData.ClrGrayedText;
					}
					else if (ColorHighlight.R > 128 && ColorHighlight.G > 128 && ColorHighlight.B > 128)
					{
						clrText = Color.FromArgb(0, 0, 0);
					}
					else
					{
						clrText = Color.FromArgb(255, 255, 255);
					}
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Menus are drawn without the connection to their parent before the base paints the
		/// border.
		/// </summary>
		public override void OnDrawBarBorder(DrawBarBorderDef vd)
		{
			vd.ConnectMenuToParent = false;
			base.OnDrawBarBorder(vd);
		}

		/// <summary>
		/// Falls back to the base and returns the unchanged rectangle at 8 bits per pixel or less,
		/// without visual styles, or for an empty rectangle. Otherwise a tab item, in its hot state
		/// when highlighted, is drawn into an off-screen bitmap and copied into the rectangle.
		/// </summary>
		public override Rectangle OnDrawAutoHideButtonBorder(AutoHideButtonVisualDef vd)
		{
			Rectangle rect = vd.RectArea;

			if (GlobalSettings.BitsPerPixel <= 8 || !VisualStyleInformation.IsSupportedByOS || rect.IsEmpty || !VisualStyleRenderer.IsSupported)
			{
				base.OnDrawAutoHideButtonBorder(vd);
				return rect;
			}

			using (DrawManager dm = new DrawManager(vd.Graphics))
			{
				VisualStyleElement vsStyle = vd.Highlighted ? VisualStyleElement.Tab.TabItem.Hot : VisualStyleElement.Tab.TabItem.Normal;

				VisualStyleRenderer vsr = new VisualStyleRenderer(vsStyle);

				switch (vd.DockSide)
				{
					// Left and right use a bitmap the same size as the rectangle. For Right the
					// bitmap is rotated 180 degrees before drawing.
					case DockEdge.Left:
					case DockEdge.Right:
					{
						Rectangle rectV = new Rectangle(0, 0, rect.Width, rect.Height);

						using (Bitmap bmpVert = new Bitmap(rect.Width, rect.Height))
						{
							Graphics g = Graphics.FromImage(bmpVert);

							vsr.DrawBackground(g, rectV);

							if (vd.DockSide == DockEdge.Right)
							{
								bmpVert.RotateFlip(RotateFlipType.Rotate180FlipNone);
							}

							vd.Graphics.DrawImage(bmpVert, rect);

							if (g != null)
							{
								g.Dispose();
							}
						}
					}
					break;
					// Top and bottom use a bitmap with width and height swapped, so an 80x20
					// rectangle gives a 20x80 bitmap. DrawImageRotated then turns it back, with
					// the direction chosen by whether the side is Top.
					case DockEdge.Top:
					case DockEdge.Bottom:
					{
						Rectangle rectH = new Rectangle(0, 0, rect.Height, rect.Width);

						using (Bitmap bmpHorz = new Bitmap(rect.Height, rect.Width))
						{
							Graphics g = Graphics.FromImage(bmpHorz);

							vsr.DrawBackground(g, rectH);

							dm.DrawImageRotated(rect, bmpHorz, vd.DockSide == DockEdge.Top);

							if (g != null)
							{
								g.Dispose();
							}
						}
					}
					break;
				}
				
				GC.KeepAlive(this);
			}

			return rect;
		}

		/// <summary>
		/// Only with OS colors is the caption painted here, as a gradient between the active or
		/// inactive caption colors from m_visualData. The matching caption text color is returned
		/// for the caller to draw with.
		/// </summary>
		public override Color OnDrawControlBarCaption(DrawControlBarCaptionDef vd)
		{
			if (!m_OSColors)
			{
				return base.OnDrawControlBarCaption(vd);
			}

			Rectangle rect = vd.RectArea;

			Color clrText;

			using (DrawManager dm = new DrawManager(vd.Graphics))
			{
				Color clrCaption;
				Color clrCaptionGradient;

				bool active = vd.Active;

				if (active)
				{
					GlobalVisualData visualData = m_visualData;
					clrCaption = visualData.ClrActiveCaption;
				}
				else
				{
					GlobalVisualData visualData = m_visualData;
					clrCaption = visualData.ClrInactiveCaption;
				}

				if (active)
				{
					GlobalVisualData visualData = m_visualData;
					clrCaptionGradient = visualData.ClrActiveCaptionGradient;
				}
				else
				{
					clrCaptionGradient = m_visualData.ClrInactiveCaptionGradient;
				}

				dm.FillGradient(rect, clrCaptionGradient, clrCaption, true);

				GC.KeepAlive(this);

				if (vd.Active)
				{
					clrText = m_visualData.ClrCaptionText;
				}
				else
				{
					clrText = m_visualData.ClrInactiveCaptionText;
				}
			}

			return clrText;
		}

		/// <summary>
		/// Starts from the default tab strip colors with ColorBarGradientDark as the strip
		/// background. A single scratch TabItemColorDef is edited in turn, and a new
		/// TabItemColorDef built from it is stored for the inactive, selected and highlighted tabs.
		/// Settings carry forward, so selected keeps the white inner frame and highlighted keeps
		/// selected's outer frame, changing only its back colors.
		/// </summary>
		public override void InitVS2005TabStripColors()
		{
			InitDefaultTabStripColors();

			m_tabStripColorsVS2005 = new TabStripColorDef(m_tabStripColorsDefault);

			TabItemColorDef inactiveTabColors = new TabItemColorDef();

			TabBackColorDef backColors0 = new TabBackColorDef(ColorBarGradientDark);
			m_tabStripColorsVS2005.BackColors = backColors0;

			TabItemColorDef currentInactiveTabColors = null;
			currentInactiveTabColors = m_tabStripColorsVS2005.InactiveTabColors;
			inactiveTabColors.op_Assign(currentInactiveTabColors);

			WinXpColorTheme tm = m_pThemeMananger.GetStandardWinXPTheme(true);

			// On the luna, homeStead and metallic themes, inactive tabs get a back gradient from
			// the theme menu color to its PixelAlpha 120 variant.
			if (tm == WinXpColorTheme.luna || tm == WinXpColorTheme.homeStead || tm == WinXpColorTheme.metallic)
			{
				Color clr = m_pThemeMananger.WinXPGetThemeSysColor(WinXPTheme.menu, 2);
				Color clrLight = DrawManager.PixelAlpha(clr, 120);

				TabBackColorDef backColors = new TabBackColorDef(clr, clrLight, true);
				inactiveTabColors.BackColors = backColors;
			}

			inactiveTabColors.ForeColor = m_visualData.ClrBarText;

			Color clrBorder = Color.FromArgb(255, 255, 255);

			TabItemFrameColorDef innerFrameColors = new TabItemFrameColorDef(clrBorder, Color.Empty, clrBorder, Color.Empty);
			inactiveTabColors.InnerFrameColors = innerFrameColors;

			TabItemColorDef inactiveTabColors0 = new TabItemColorDef(inactiveTabColors);
			m_tabStripColorsVS2005.InactiveTabColors = inactiveTabColors0;

			// Selected tab
			TabItemFrameColorDef outerFrameColors = new TabItemFrameColorDef(Color.FromArgb(145, 150, 162));
			inactiveTabColors.OuterFrameColors = outerFrameColors;

			Color clrDark = ColorHighlight;
			Color clrDarkLight = FenvaVo.Shared.DrawManager.PixelAlpha(clrDark, 120);

			TabBackColorDef backColors1 = new TabBackColorDef(clrDark, clrDarkLight, true);
			inactiveTabColors.BackColors = backColors1;

			TabItemFrameColorDef outerFrameColors0 = new TabItemFrameColorDef(Color.FromArgb(105, 161, 191));
			inactiveTabColors.OuterFrameColors = outerFrameColors0;

			inactiveTabColors.ForeColor = m_visualData.ClrBarText;

			TabItemColorDef inactiveTabColors1 = new TabItemColorDef(inactiveTabColors);
			m_tabStripColorsVS2005.SelectedTabColors = inactiveTabColors1;

			// Highlighted tab
			Color clrDarkLight0 = ColorHighlightDn;
			Color clrLight0 = FenvaVo.Shared.DrawManager.PixelAlpha(clrDarkLight0, 120);

			TabBackColorDef backColors2 = new TabBackColorDef(clrDarkLight0, clrLight0, true);
			inactiveTabColors.BackColors = backColors2;

			TabItemColorDef inactiveTabColors2 = new TabItemColorDef(inactiveTabColors);
			m_tabStripColorsVS2005.HighlightedTabColors = inactiveTabColors2;

			GC.KeepAlive(this);
		}

		public override void GetToolTipColors(ToolTipColorsDef colors)
		{
			base.GetToolTipColors(colors);
		}

		/// <summary>
		/// ReleaseResources runs first. The base is disposed in finally, so it still runs if
		/// ReleaseResources throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					ReleaseResources();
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
