/*
 * Reads Windows colors for theming: system colors by numeric index, visual-style colors by theme,
 * part, state and property, and a classification of the active visual style. WinXPGetThemeColor
 * maps a WinXPTheme value to a visual-style class name and reads one color through
 * VisualStyleRenderer. WinXPGetThemeSysColor takes its color from the index alone and forwards to
 * GetSysColor. GetStandardWinXPTheme inspects the current visual style and color scheme and stores
 * its verdict in m_cachedTheme, so a later call with cached true returns that verdict without
 * querying the system again.
 */
using System;
using System.Drawing;
using System.Windows.Forms.VisualStyles;
using Microsoft.Win32;
using FenvaVo.Shared;

namespace FenvaVo.Visualization;

public class WinXPThemeManager : IDisposable
{
	/// <summary>
	/// Last result of a non-cached GetStandardWinXPTheme call; it is read back only when cached is
	/// true.
	/// </summary>
	private WinXpColorTheme m_cachedTheme;

	public WinXPThemeManager()
	{
		// Starting at error means a cached read made before any detection reports failure rather
		// than a supported theme.
		m_cachedTheme = WinXpColorTheme.error;
	}

	private void ReleaseResources()
	{
	}

    /// <summary>
    /// The result depends only on WindowsColorIndex; for example, 15 yields SystemColors.Control
    /// whatever theme is passed.
    /// </summary>
    public Color WinXPGetThemeSysColor(WinXPTheme theme, int WindowsColorIndex)
    {
        return GetSysColor(WindowsColorIndex);
        
    }

    /// <summary>
    /// The color comes back through the ref parameter. It is cleared to Color.Empty first, so an
    /// unmapped theme or any exception leaves the caller with Empty rather than its previous value.
    /// For example, menu selects the "WINDOW" class, and iPropId is cast directly to ColorProperty.
    /// </summary>
    public void WinXPGetThemeColor(WinXPTheme theme, int iPartId, int iStateId, int iPropId, ref Color color)
	{
		color = Color.Empty;
		// VisualStyleRenderer throws when visual styles are not enabled or when the class, part
		// and state combination is not defined by the current style. Those exceptions are
		// swallowed here, so color stays Empty.
		try
		{
		    string className;
		    switch (theme)
		    {
		        case WinXPTheme.menu:
                    className = "WINDOW";
		            break;

                case WinXPTheme.tabLight:
                    className = "BUTTON";
                    break;

                case WinXPTheme.outlook:
                    className = "EXPLORERBAR";
                    break;

                // Any theme value without a class name returns at once, before a renderer is
                // built.
                default:
		            return;
		    }

            VisualStyleRenderer renderer = new VisualStyleRenderer(className, iPartId, iStateId);
            Color color2 = renderer.GetColor((ColorProperty)iPropId);
            color = color2;
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Get the system window colors
	/// </summary>
	/// <returns>
	/// the color for the index, or Color.Empty if the index is not mapped
	/// </returns>
	public Color GetSysColor(int WindowsColorIndex)
	{
	    // Only the listed indexes map to a color: 1, 25 and anything outside 0–30 fall through to
	    // Color.Empty. Indexes 13 and 29 both return SystemColors.Highlight.
	    switch(WindowsColorIndex)
	    {
            case 0:
                {
                    Color result = SystemColors.ScrollBar;
                    // Keeps this instance reachable until after the SystemColors read; it does not
                    // change the returned color.
                    GC.KeepAlive(this);
                    return result;
                }
            case 2:
                {
                    Color result = SystemColors.ActiveCaption;
                    GC.KeepAlive(this);
                    return result;
                }
            case 3:
                {
                    Color result = SystemColors.InactiveCaption;
                    GC.KeepAlive(this);
                    return result;
                }
            case 4:
                {
                    Color result = SystemColors.Menu;
                    GC.KeepAlive(this);
                    return result;
                }
            case 5:
                {
                    Color result = SystemColors.Window;
                    GC.KeepAlive(this);
                    return result;
                }
            case 6:
                {
                    Color result = SystemColors.WindowFrame;
                    GC.KeepAlive(this);
                    return result;
                }
            case 7:
                {
                    Color result = SystemColors.MenuText;
                    GC.KeepAlive(this);
                    return result;
                }
            case 8:
                {
                    Color result = SystemColors.WindowText;
                    GC.KeepAlive(this);
                    return result;
                }
            case 9:
                {
                    Color result = SystemColors.ActiveCaptionText;
                    GC.KeepAlive(this);
                    return result;
                }
            case 10:
                {
                    Color result = SystemColors.ActiveBorder;
                    GC.KeepAlive(this);
                    return result;
                }
            case 11:
                {
                    Color result = SystemColors.InactiveBorder;
                    GC.KeepAlive(this);
                    return result;
                }
            case 12:
                {
                    Color result = SystemColors.AppWorkspace;
                    GC.KeepAlive(this);
                    return result;
                }
            case 13:
                {
                    Color result = SystemColors.Highlight;
                    GC.KeepAlive(this);
                    return result;
                }
            case 14:
                {
                    Color result = SystemColors.HighlightText;
                    GC.KeepAlive(this);
                    return result;
                }
            case 15:
                {
                    Color result = SystemColors.Control;
                    GC.KeepAlive(this);
                    return result;
                }
            case 16:
                {
                    Color result = SystemColors.ControlDark;
                    GC.KeepAlive(this);
                    return result;
                }
            case 17:
                {
                    Color result = SystemColors.GrayText;
                    GC.KeepAlive(this);
                    return result;
                }
            case 18:
                {
                    Color result = SystemColors.ControlText;
                    GC.KeepAlive(this);
                    return result;
                }
            case 19:
                {
                    Color result = SystemColors.InactiveCaptionText;
                    GC.KeepAlive(this);
                    return result;
                }
            case 20:
                {
                    Color result = SystemColors.ControlLightLight;
                    GC.KeepAlive(this);
                    return result;
                }
            case 21:
                {
                    Color result = SystemColors.ControlDarkDark;
                    GC.KeepAlive(this);
                    return result;
                }
            case 22:
                {
                    Color result = SystemColors.ControlLight;
                    GC.KeepAlive(this);
                    return result;
                }
            case 23:
                {
                    Color result = SystemColors.InfoText;
                    GC.KeepAlive(this);
                    return result;
                }
            case 24:
                {
                    Color result = SystemColors.Info;
                    GC.KeepAlive(this);
                    return result;
                }

            case 26:
                {
                    Color result = SystemColors.HotTrack;
                    GC.KeepAlive(this);
                    return result;
                }
            case 27:
                {
                    Color result = SystemColors.GradientActiveCaption;
                    GC.KeepAlive(this);
                    return result;
                }
            case 28:
                {
                    Color result = SystemColors.GradientInactiveCaption;
                    GC.KeepAlive(this);
                    return result;
                }
            case 29:
                {
                    Color result = SystemColors.Highlight;
                    GC.KeepAlive(this);
                    return result;
                }
            case 30:
                {
                    Color result = SystemColors.MenuBar;
                    GC.KeepAlive(this);
                    return result;
                }
        }
        return Color.Empty;
    }

	/// <summary>
	/// With cached true, the stored value is returned without checking the system, so the answer is
	/// only current if a call with false has run first. For example, display name "Aero style" with
	/// scheme "NormalColor" classifies as luna.
	/// </summary>
	public WinXpColorTheme GetStandardWinXPTheme(bool cached)
	{
		if (cached)
		{
			return m_cachedTheme;
		}
		// Requires OS support for visual styles and a GlobalSettings.BitsPerPixel of at least the
		// style's minimum color depth; failing either check caches and returns error.
		if (VisualStyleInformation.IsSupportedByOS && GlobalSettings.BitsPerPixel >= VisualStyleInformation.MinimumColorDepth)
		{
			// Only these two display names pass; any other style name becomes unsupported before
			// the color scheme is checked. The comparisons are exact and case-sensitive.
			if (VisualStyleInformation.DisplayName != "Windows XP style" && VisualStyleInformation.DisplayName != "Aero style")
			{
				m_cachedTheme = WinXpColorTheme.unsupported;
				return WinXpColorTheme.unsupported;
			}
			if (VisualStyleInformation.ColorScheme == "NormalColor")
			{
				m_cachedTheme = WinXpColorTheme.luna;
				return WinXpColorTheme.luna;
			}
			if (VisualStyleInformation.ColorScheme == "Metallic")
			{
				m_cachedTheme = WinXpColorTheme.metallic;
				return WinXpColorTheme.metallic;
			}
			if (VisualStyleInformation.ColorScheme == "HomeStead")
			{
				m_cachedTheme = WinXpColorTheme.homeStead;
				return WinXpColorTheme.homeStead;
			}
			// A recognized display name with a scheme other than the three listed, such as a
			// custom scheme, is classified as unsupported.
			m_cachedTheme = WinXpColorTheme.unsupported;
			return WinXpColorTheme.unsupported;
		}
		m_cachedTheme = WinXpColorTheme.error;
		return WinXpColorTheme.error;
	}

    #region Dispose

    /// <summary>
    /// Follows the Dispose(bool) pattern: resources are released only when disposing is true, and
    /// with false nothing is done.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            ReleaseResources();
        }
	}

    public void Dispose()
	{
		Dispose(true);
		// Tells the runtime not to finalize this object once it has been disposed explicitly.
		GC.SuppressFinalize(this);
	}
	#endregion


}
