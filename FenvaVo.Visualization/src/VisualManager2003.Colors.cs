using System.Drawing;
using FenvaVo.Shared;

namespace FenvaVo.Visualization
{
	public partial class VisualManager2003
	{
		/// <summary>
		/// The Office 2003 palette. ModifyGlobalColors sets the bar face first (the theme's base
		/// colour on a standard Windows XP theme, else the toolbar face; derived styles put their
		/// own bar palette there), the XP base colours follow from it, and the bar, toolbar,
		/// highlight and task pane gradients are derived from both.
		/// </summary>
		protected override void OnUpdateSystemColors()
		{
			if (m_pThemeMananger == null)
			{
				m_pThemeMananger = new WinXPThemeManager();
			}

			m_WinXPTheme = m_pThemeMananger.GetStandardWinXPTheme(false);
			m_bIsStandardWinXPTheme = DefaultWinXPColors && (m_WinXPTheme == WinXpColorTheme.luna
				|| m_WinXPTheme == WinXpColorTheme.homeStead || m_WinXPTheme == WinXpColorTheme.metallic);

			ModifyGlobalColors();
			base.OnUpdateSystemColors();

			Color face = m_visualData.ClrBarFace;

			// Bars and toolbars run from a lighter face to a darker one; vertical bars use the same ends.
			ColorBarGradientLight = DrawManager.PixelAlpha(face, 108);
			ColorBarGradientDark = DrawManager.PixelAlpha(face, 96);
			ColorToolBarGradientLight = DrawManager.PixelAlpha(face, 115);
			ColorToolBarGradientDark = DrawManager.PixelAlpha(face, 90);
			ColorToolBarGradientVertLight = ColorToolBarGradientLight;
			ColorToolBarGradientVertDark = ColorToolBarGradientDark;
			ColorCustomizeButtonGradientLight = ColorToolBarGradientDark;
			ColorCustomizeButtonGradientDark = DrawManager.PixelAlpha(face, 75);
			ColorToolBarBottomLine = DrawManager.PixelAlpha(face, 80);
			ColorStandaloneToolBarBorder = m_visualData.ClrBarShadow;
			ColorToolBarCornerTop = ColorToolBarGradientLight;
			ColorToolBarCornerBottom = ColorToolBarBottomLine;
			ColorToolbarDisabled = DrawManager.SmartMixColors(ColorToolBarGradientDark, ColorToolBarGradientLight, 0.92, 1, 1);
			ColorGripper = m_visualData.ClrBarShadow;
			ColorCaptionGradientLight = m_visualData.ClrBarShadow;
			ColorCaptionGradientDark = m_visualData.ClrBarDkShadow;

			// Highlights take the XP highlight colours, a little lighter at the top.
			ColorHighlightMenuItem = ColorHighlight;
			ColorHighlightGradientLight = DrawManager.PixelAlpha(ColorHighlight, 105);
			ColorHighlightGradientDark = ColorHighlight;
			ColorHighlightDnGradientLight = DrawManager.PixelAlpha(ColorHighlightDn, 105);
			ColorHighlightDnGradientDark = ColorHighlightDn;
			ColorHighlightCheckedGradientLight = DrawManager.PixelAlpha(ColorHighlightChecked, 105);
			ColorHighlightCheckedGradientDark = ColorHighlightChecked;

			PenSeparatorLight?.Dispose();
			PenSeparatorLight = new Pen(m_visualData.ClrBarHilite);
			PenBottomLine?.Dispose();
			PenBottomLine = new Pen(ColorToolBarBottomLine);
			BrushFace?.Dispose();
			BrushFace = new SolidBrush(ColorToolBarGradientLight);
			BrushTearOffCaption?.Dispose();
			BrushTearOffCaption = new SolidBrush(m_visualData.ClrBarShadow);

			// The same derivation as the Office 2007 managers use for tab items.
			ColorTabItemStart = DrawManager.PixelAlpha(ColorToolBarGradientLight, 105);
			ColorTabItemFinish = DrawManager.PixelAlpha(ColorTabItemStart, 120);

			ColorTaskPaneGradientDark = ColorBarGradientDark;
			ColorTaskPaneGradientLight = ColorToolBarGradientLight;
			ColorTaskPaneGroupCaptionDark = ColorBarGradientDark;
			ColorTaskPaneGroupCaptionLight = ColorToolBarGradientLight;
			ColorTaskPaneGroupCaptionSpecDark = m_visualData.ClrHilite;
			ColorTaskPaneGroupCaptionSpecLight = DrawManager.PixelAlpha(m_visualData.ClrHilite, 130);
			ColorTaskPaneGroupAreaLight = ColorToolBarGradientLight;
			ColorTaskPaneGroupAreaDark = ColorToolBarGradientLight;
			ColorTaskPaneGroupAreaSpecLight = ColorToolBarGradientLight;
			ColorTaskPaneGroupAreaSpecDark = ColorToolBarGradientLight;
			ColorTaskPaneGroupBorder = m_visualData.ClrHilite;
		}
	}
}
