using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Runtime.InteropServices;

namespace FenvaVo.Shared
{
	/// <summary>
	/// GlobalVisualData class.
	/// Contains all consistant Visual Data, which can be accessed 
	/// at any time from whatever class. Specially styles properties.
	/// </summary>
	public class GlobalVisualData : IDisposable
	{
		/// <summary>
		/// Ribbon Font name for Office 2007 style
		/// </summary>
		public static string Office2007FontName = "Segoe UI";

		/// <summary>
		/// Indicates whether the fonts have been initialized
		/// </summary>
		private bool m_fontsInitialized;

		public Brush BrushBtnHilite;
		public Brush BrushBtnShadow;
		public Brush BrushWindow;

		/// <summary>
		/// Button face color.
		/// </summary>
		public Color ClrBtnFace;
		/// <summary>
		/// Button shadow color.
		/// </summary>
		public Color ClrBtnShadow;
		/// <summary>
		/// Button hilite (highlight) color.
		/// </summary>
		public Color ClrBtnHilite;
		/// <summary>
		/// Button text color.
		/// </summary>
		public Color ClrBtnText;
		/// <summary>
		/// Window frame color.
		/// </summary>
		public Color ClrWindowFrame;
		/// <summary>
		/// Button dark shadow color.
		/// </summary>
		public Color ClrBtnDkShadow;
		/// <summary>
		/// Button light color.
		/// </summary>
		public Color ClrBtnLight;
		/// <summary>
		/// Grayed text color.
		/// </summary>
		public Color ClrGrayedText;
		/// <summary>
		/// Hilite (highlight) color.
		/// </summary>
		public Color ClrHilite;
		/// <summary>
		/// Text hilite (highlight) color.
		/// </summary>
		public Color ClrTextHilite;
		/// <summary>
		/// Hot text color.
		/// </summary>
		public Color ClrHotText;
		/// <summary>
		/// Toolbar and menu icons background color
		/// </summary>
		public Color ClrBarWindow;
		/// <summary>
		/// Toolbar and menu icons face color.
		/// </summary>
		public Color ClrBarFace;
		/// <summary>
		/// Toolbar and menu icons shadow color.
		/// </summary>
		public Color ClrBarShadow;
		/// <summary>
		/// Toolbar and menu icons highlight color.
		/// </summary>
		public Color ClrBarHilite;
		/// <summary>
		/// Toolbar and menu icons dark shadow color.
		/// </summary>
		public Color ClrBarDkShadow;
		/// <summary>
		/// Toolbar and menu icons light color.
		/// </summary>
		public Color ClrBarLight;
		/// <summary>
		/// Toolbar and menu icons text color.
		/// </summary>
		public Color ClrBarText;
		/// <summary>
		/// Window color.
		/// </summary>
		public Color ClrWindow;
		/// <summary>
		/// Window text color.
		/// </summary>
		public Color ClrWindowText;
		/// <summary>
		/// Caption text color.
		/// </summary>
		public Color ClrCaptionText;
		/// <summary>
		/// MenuBar text color.
		/// </summary>
		public Color ClrMenuText;
		/// <summary>
		/// Active caption color.
		/// </summary>
		public Color ClrActiveCaption;
		/// <summary>
		/// Inactive caption color.
		/// </summary>
		public Color ClrInactiveCaption;
		/// <summary>
		/// Active caption gradient color.
		/// </summary>
		public Color ClrActiveCaptionGradient;
		/// <summary>
		/// Inactive caption gradient color.
		/// </summary>
		public Color ClrInactiveCaptionGradient;
		/// <summary>
		/// Inactive caption text color.
		/// </summary>
		public Color ClrInactiveCaptionText;
		/// <summary>
		/// Active border color.
		/// </summary>
		public Color ClrActiveBorder;
		/// <summary>
		/// Inactive border color.
		/// </summary>
		public Color ClrInactiveBorder;
		/// <summary>
		/// Button brush.
		/// </summary>
		public Brush BrushBtnFace;
		/// <summary>
		/// Button text brush.
		/// </summary>
		public Brush BrushBtnText;
		/// <summary>
		/// Button hilite (highlight) brush.
		/// </summary>
		public Brush BrushHilite;
		/// <summary>
		/// Button light brush.
		/// </summary>
		public Brush BrushLight;
		/// <summary>
		/// Black brush.
		/// </summary>
		public Brush BrushBlack;
		/// <summary>
		/// Active caption brush.
		/// </summary>
		public SolidBrush BrushActiveCaption;
		/// <summary>
		/// Inactive caption brush.
		/// </summary>
		public SolidBrush BrushInactiveCaption;
		/// <summary>
		/// Toolbar and menu icons face brush.
		/// </summary>
		public Brush BrushBarFace;

		/// <summary>
		/// Tool's icon
		/// </summary>
		public Icon IconTool;

		/// <summary>
		/// Name of the Marlett symbol font
		/// </summary>
		public String MarlettFontName;
		/// <summary>
		/// Indicates if the system fonts should be used
		/// </summary>
		public bool UseSystemFonts;

		/// <summary>
		/// Indicates if the High Contrast is White
		/// </summary>
		public bool IsWhiteHighContrast;
		/// <summary>
		/// Indicates if the High Contrast is Black
		/// </summary>
		public bool IsBlackHighContrast;

		/// <summary>
		/// These are static, so every instance shares one value.
		/// </summary>
		public static double m_dblRibbonImageScaleX;
		public static double m_dblRibbonImageScaleY;

		private void UpdateSystemColors()
		{
			// Each bar colour copies the matching button colour straight after it is read, so bar
			// and button colours are always equal after an update.
			ClrBtnFace = SystemColors.Control;
			this.ClrBarFace = this.ClrBtnFace;
			ClrBtnShadow = SystemColors.ControlDark;
			this.ClrBarShadow = this.ClrBtnShadow;
			ClrBtnDkShadow = SystemColors.ControlDarkDark;
			this.ClrBarDkShadow = this.ClrBtnDkShadow;
			ClrBtnLight = SystemColors.ControlLight;
			this.ClrBarLight = this.ClrBtnLight;
			ClrBtnHilite = SystemColors.ControlLightLight;
			this.ClrBarHilite = this.ClrBtnHilite;
			ClrBtnText = SystemColors.ControlText;
			this.ClrBarText = this.ClrBtnText;
			ClrGrayedText = SystemColors.GrayText;
			ClrWindowFrame = SystemColors.WindowFrame;
			ClrHilite = SystemColors.Highlight;
			ClrTextHilite = SystemColors.HighlightText;
			ClrWindow = SystemColors.Window;
			this.ClrBarWindow = this.ClrWindow;
			ClrWindowText = SystemColors.WindowText;
			ClrCaptionText = SystemColors.ActiveCaptionText;

			ClrMenuText = SystemColors.MenuText;

			ClrActiveCaption = SystemColors.ActiveCaption;
			ClrInactiveCaption = SystemColors.InactiveCaption;
			ClrActiveCaptionGradient = SystemColors.GradientActiveCaption;
			ClrInactiveCaptionGradient = SystemColors.GradientInactiveCaption;
			ClrActiveBorder = SystemColors.ActiveBorder;
			ClrInactiveBorder = SystemColors.InactiveBorder;
			ClrInactiveCaptionText = SystemColors.InactiveCaptionText;

			ClrHotText = SystemColors.HotTrack;

			// Brushes capture the colour values at creation, so they are built only after every
			// colour above has been read. Each call replaces the references with new brush
			// objects.
			BrushBtnHilite = new SolidBrush(ClrBtnHilite);
			BrushBtnShadow = new SolidBrush(ClrBtnShadow);
			BrushBtnHilite = new SolidBrush(ClrBtnHilite);

			BrushWindow = new SolidBrush(ClrWindow);

			BrushBtnFace = new SolidBrush(ClrBtnFace);
			BrushBtnText = new SolidBrush(ClrBtnText);

			BrushBarFace = new SolidBrush(ClrBarFace);

			BrushActiveCaption = new SolidBrush(ClrActiveCaption);
			BrushInactiveCaption = new SolidBrush(ClrInactiveCaption);

			BrushHilite = new SolidBrush(ClrHilite);

			// Despite its name, this brush paints the dark shadow system colour.
			BrushBlack = new SolidBrush(ClrBtnDkShadow);

			// Create extra brushes:
			int nDiffBlue = (ClrBtnHilite.B - ClrBtnFace.B) / 2;
			int nDiffGreen = (ClrBtnHilite.G - ClrBtnFace.G) / 2;
			int nDiffRed = (ClrBtnHilite.R - ClrBtnFace.R) / 2;

			// Each channel lands halfway between face and highlight, so it always stays within
			// 0..255 even when the highlight is darker. For example, face 240 and highlight 255
			// give a difference of 7 (integer halving) and a channel of 247.
			Color colLight = Color.FromArgb(
				ClrBtnFace.R + nDiffRed, ClrBtnFace.G + nDiffGreen, ClrBtnFace.B + nDiffBlue);
			BrushLight = new SolidBrush(colLight);
		}

		/// <summary>
		/// Starts with the system fonts and the Marlett symbol font, the border size of the system,
		/// and the ribbon image scale of the screen resolution (1.0 at 96 dpi).
		/// </summary>
		public GlobalVisualData()
		{
			this.UseSystemFonts = true;
			this.MarlettFontName = "Marlett";
			this.CXBorder = SystemInformation.BorderSize.Width;
			this.CYBorder = SystemInformation.BorderSize.Height;

			using (Graphics grph = Graphics.FromHwnd(IntPtr.Zero))
			{
				GlobalVisualData.m_dblRibbonImageScaleX = grph.DpiX / 96.0;
				GlobalVisualData.m_dblRibbonImageScaleY = grph.DpiY / 96.0;
			}
		}

		private void ReleaseResources()
		{
		}
		/// <summary>
		/// public member function
		///     UpdateSysColors
		///
		/// ABSTRACT
		///     Updates the system colors being used by the application.
		///
		/// DETAILS
		///     If the system colors have changed since the last update,
		///     the colors used by the application are updated to reflect
		///     the new system colors.
		/// </summary>
		public void UpdateSysColors()
		{
			// update the system colors
			this.UpdateSystemColors();
		}

		/// <summary>
		/// public member function
		///     UpdateFonts
		///
		/// ABSTRACT
		///     Updates the system fonts being used by the application.
		///
		/// DETAILS
		///     If the system fonts have changed since the last update,
		///     the fonts used by the application are updated to reflect
		///     the new system fonts.
		/// </summary>
		public void UpdateFonts()
		{
			// Fonts are built only once. Later calls do nothing until ResetFonts clears the flag,
			// so a system font change is not picked up by calling this again.
			if (!this.m_fontsInitialized)
			{
				Font fontVert;
				Font fontMenu;

				fontMenu = SystemInformation.MenuFont;

				bool bUseMenuFont = true;

				// The system menu font is copied directly only when scaling is not needed and
				// either system fonts are requested or the menu font is not Segoe UI. Every other
				// path falls through to the Segoe UI branch below.
				if (this.UseSystemFonts || fontMenu.Name != "Segoe UI")
				{
					if (!GlobalVisualSettings.NeedScale())
					{
						this.FontRegular = new Font(SystemInformation.MenuFont, SystemInformation.MenuFont.Style);
						bUseMenuFont = false;
					}
				}
				if (bUseMenuFont)
				{
					// The point size is truncated to a whole number, so 9.75 becomes 9.
					int iSize = (int)fontMenu.SizeInPoints;
					this.FontRegular = GlobalUtils.CreateClearTypeFont(null, "Segoe UI", iSize, true);
				}

				// The tooltip font always follows the system menu font, whichever branch chose
				// FontRegular.
				this.FontTooltip = SystemInformation.MenuFont;

				// The underline, bold and vertical fonts are all derived from FontRegular, so they
				// must be created after it is assigned.
				this.FontUnderline = new Font(
					this.FontRegular,
					FontStyle.Underline);

				this.FontBold = new Font(
					this.FontRegular,
					FontStyle.Bold);

				// The final argument requests a GDI vertical font. Every other attribute is copied
				// from FontRegular so that both orientations match.
				fontVert = new Font(
					this.FontRegular.Name,
					this.FontRegular.Size,
					this.FontRegular.Style,
					this.FontRegular.Unit,
					this.FontRegular.GdiCharSet,
					true);

				this.FontVert = fontVert;

				this.FontVertCaption = new Font(fontVert, FontStyle.Bold);

				// The symbol font size comes from the menu check mark height less one and is
				// interpreted in points. For example, a height of 15 gives 14 pt.
				int height = SystemInformation.MenuCheckSize.Height - 1;

				this.FontMarlett = new Font(this.MarlettFontName, (float)height, FontStyle.Bold);
								
				// This needs FontRegular and FontVert to be set already, because it reads their
				// heights.
				this.UpdateTextMetrics();

				// The flag is set last, so an exception earlier in this block leaves it false and
				// the next call tries again.
				this.m_fontsInitialized = true;
			}
		}

		/// <summary>
		/// public member function
		///     ResetFonts
		///
		/// ABSTRACT
		///     Resets and Updates the system fonts being used by the application.
		///
		/// DETAILS
		///     This resets the fonts being used by the application and then
		///     calls the standard UpdateFonts() method.
		/// </summary>
		public void ResetFonts()
		{
			// Clearing the flag forces UpdateFonts to rebuild every font and recalculate the
			// metrics.
			this.m_fontsInitialized = false;

			this.UpdateFonts();
		}

		/// <summary>
		/// Arguments:
		///  None.
		///
		/// Return value:
		///  Current horizontal text height.
		///
		/// Description:
		///  This function returns the text height for the horizontal fonts used by the current theme.
		/// </summary>
		public int GetTextHeight()
		{
			// This stays 0 until the fonts have been built, because only UpdateTextMetrics assigns
			// it.
			return this.m_nTextHeightHorz;
		}

		/// <summary>
		/// Arguments:
		///  bHorz - if true, horizontal font height will be returned,
		///           vertical font height otherwise.
		///
		/// Return value:
		///  Current horizontal or vertical text height.
		///
		/// Description:
		///  This function returns the text height for the horizontal or vertical fonts used by the current theme.
		/// </summary>
		public int GetTextHeight([MarshalAs(UnmanagedType.U1)] bool bHorz)
		{
			return bHorz ? this.m_nTextHeightHorz : this.m_nTextHeightVert;
		}

		/// <summary>
		/// Arguments:
		///  None.
		///
		/// Return value:
		///  Current FontCellDescent.
		///
		/// Description:
		///  This function returns the FontCellDescent for the horizontal fonts used by the current theme.
		/// </summary>
		public int GetFontCellDescent()
		{
			return this.m_nFontCellDescent;
		}

		/// <summary>
		/// Color for hot text.
		/// </summary>
		public Color HotTextColor
		{
			get
			{
				// Color.Empty means no hot text colour has been set, so the button text colour is
				// used. Assigning Color.Empty restores that fallback.
				return this.m_hotTextColor == Color.Empty ? this.ClrBtnText : this.m_hotTextColor;
		    }
			set
			{
				this.m_hotTextColor = value;
			}
		}

		/// <summary>
		/// Regular text font
		/// </summary>
		public Font FontRegular;
		/// <summary>
		/// Tooltip text font
		/// </summary>
		public Font FontTooltip;
		/// <summary>
		/// Text font for bold text
		/// </summary>
		public Font FontBold;
		/// <summary>
		/// Text font for underlined text
		/// </summary>
		public Font FontUnderline;
		/// <summary>
		/// Text font for vertical text
		/// </summary>
		public Font FontVert;
		/// <summary>
		/// Text font for vertical caption text
		/// </summary>
		public Font FontVertCaption;
		/// <summary>
		/// Marlett symbol font
		/// </summary>
		public Font FontMarlett;
		/// <summary>
		/// Border width
		/// </summary>
		public int CXBorder;
		/// <summary>
		/// Border height
		/// </summary>
		public int CYBorder;

		/// <summary>
		/// Text height for the horizontal font
		/// </summary>
		protected int m_nTextHeightHorz;
		/// <summary>
		/// Text height for the vertical font
		/// </summary>
		protected int m_nTextHeightVert;
		/// <summary>
		/// FontCellDescent
		/// </summary>
		protected int m_nFontCellDescent;

		/// <summary>
		/// Color for the Hot Text. If not defined ClrBtnText used instead
		/// </summary>
		protected Color m_hotTextColor = Color.Empty;
	
		/// <summary>
		/// Releases the resources used by the object
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// When disposing is false, nothing is released.
			if (disposing)
				ReleaseResources();
		}

		/// <summary>
		/// Calculates all default fonts heights
		/// </summary>
		protected void UpdateTextMetrics()
		{
			// Assuming these fontsare static, there is no need in recalculating their metrics:
			this.m_nTextHeightHorz = this.FontRegular.Height;
			this.m_nTextHeightVert = this.FontVert.Height;

			FontFamily ff = this.FontRegular.FontFamily;

			// Multiplying before dividing keeps the integer maths from truncating early, because
			// descent divided by em height alone would round to 0. For example, descent 500, em
			// 2048 and height 16 give 8000 / 2048 = 3, minus 1 = 2 pixels.
			int descentPixel = ff.GetCellDescent(FontStyle.Regular) * this.m_nTextHeightHorz;
			this.m_nFontCellDescent = descentPixel / ff.GetEmHeight(FontStyle.Regular) - 1;
		}

		/// <summary>
		/// Standard dispose emthod
		/// </summary>
		public void Dispose()
		{
			// memory recycler function
			this.Dispose(true);
			// Finalization is suppressed because Dispose(true) has already run.
			GC.SuppressFinalize(this);
		}
	}
}
