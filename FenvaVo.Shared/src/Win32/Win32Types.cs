using System;
using System.Runtime.InteropServices;

namespace FenvaVo.Shared.Win32
{
	/// <summary>
	/// Results of WM_NCHITTEST for the caption buttons (HTMAXBUTTON, HTCLOSE, HTHELP).
	/// </summary>
	public enum HitTest
	{
		// HTNOWHERE, HTCLIENT, HTCAPTION.
		Nowhere = 0,
		Client = 1,
		Caption = 2,
		MaximizeHoverButton = 9,
		CloseHoverButton = 20,
		HelpHoverButton = 21,
		// Not a Windows code: over the tabs of a docking pane's tab group.
		CoverTabs = 0x100
	}

	/// <summary>
	/// Combine with |. For example, SWP_NOSIZE | SWP_NOMOVE | SWP_NOZORDER is 0x0007, which leaves
	/// position, size and Z order unchanged.
	/// </summary>
	[Flags]
	public enum SetWindowPosFlags : uint
	{
		SWP_NOSIZE = 0x0001,
		SWP_NOMOVE = 0x0002,
		SWP_NOZORDER = 0x0004,
		SWP_NOACTIVATE = 0x0010,
		SWP_SHOWWINDOW = 0x0040
	}

	[Flags]
	public enum WindowStyleFlags : uint
	{
		WS_OVERLAPPED = 0x00000000,
		WS_SIZEBOX = 0x00040000,
		WS_SYSMENU = 0x00080000,
		WS_DLGFRAME = 0x00400000,
		/// <summary>
		/// This holds two bits (0x00800000 | 0x00400000), so test it with (style &amp; WS_CAPTION)
		/// == WS_CAPTION.
		/// </summary>
		WS_CAPTION = 0x00C00000
	}

	public enum GWLIndex
	{
		GWL_STYLE = -16,
		/// <summary>
		/// Same value as GWL_STYLE, -16.
		/// </summary>
		Style = GWL_STYLE
	}

	public enum TernaryRasterOperations
	{
		SRCCOPY = 0x00CC0020
	}

	public enum DeviceCap
	{
		LOGPIXELSY = 90
	}

	public enum FontWeight
	{
		FW_NORMAL = 400,
		FW_BOLD = 700
	}

	public enum FontItalic { FALSE = 0, TRUE = 1 }

	public enum FontUnderline { FALSE = 0, TRUE = 1 }

	public enum FontStrikeout { FALSE = 0, TRUE = 1 }

	public enum FontCharSet
	{
		ANSI_CHARSET = 0
	}

	public enum OutputPrecision
	{
		OUT_DEFAULT_PRECIS = 0
	}

	public enum ClipPrecision
	{
		CLIP_DEFAULT_PRECIS = 0
	}

	public enum FontQuality
	{
		CLEARTYPE_QUALITY = 5
	}

	[Flags]
	public enum Font_Pitch_Family
	{
		/// <summary>
		/// Both members are 0, so combining them gives 0 and leaves the choice to the font mapper.
		/// </summary>
		DEFAULT_PITCH = 0,
		FF_DONTCARE = 0
	}

	public enum DwmWindowAttribute
	{
		DWMWA_NCRENDERING_POLICY = 2,
		DWMWA_WINDOW_CORNER_PREFERENCE = 33
	}

	/// <summary>
	/// Values of DWMWA_NCRENDERING_POLICY.
	/// </summary>
	public enum DwmV1WindowAttribute
	{
		DWMNCRP_DISABLED = 1,
		DWMNCRP_ENABLED = 2
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct POINT
	{
		public int x;
		public int y;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct RECT
	{
		/// <summary>
		/// Right and bottom are exclusive, so width is right - left.
		/// </summary>
		public int left;
		public int top;
		public int right;
		public int bottom;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct MARGINS
	{
		/// <summary>
		/// The field order left, right, top, bottom matches the native struct and differs from
		/// RECT.
		/// </summary>
		public int left;
		public int right;
		public int top;
		public int bottom;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct BITMAPINFOHEADER
	{
		/// <summary>
		/// Must be set to the struct size, 40 bytes. A negative biHeight makes a top-down bitmap.
		/// </summary>
		public int biSize;
		public int biWidth;
		public int biHeight;
		public short biPlanes;
		public short biBitCount;
		public int biCompression;
		public int biSizeImage;
		public int biXPelsPerMeter;
		public int biYPelsPerMeter;
		public int biClrUsed;
		public int biClrImportant;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct BLENDFUNCTION
	{
		public byte BlendOp;
		public byte BlendFlags;
		/// <summary>
		/// 255 leaves only per-pixel alpha; lower values fade the whole source further.
		/// </summary>
		public byte SourceConstantAlpha;
		public byte AlphaFormat;
	}

	/// <summary>
	/// Options of DrawThemeTextEx.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct DTTOPTS
	{
		/// <summary>
		/// Must be set to the struct size before the call.
		/// </summary>
		public int dwSize;
		public int dwFlags;
		public int crText;
		public int crBorder;
		public int crShadow;
		public int iTextShadowType;
		public POINT ptShadowOffset;
		public int iBorderSize;
		public int iFontPropId;
		public int iColorPropId;
		public int iStateId;
		public int fApplyOverlay;
		public int iGlowSize;
		public IntPtr pfnDrawTextCallback;
		public IntPtr lParam;
	}
}

namespace FenvaVo.Visualization.Native
{
	/// <summary>
	/// The modes of CombineRgn.
	/// </summary>
	public enum RegionCombineMode
	{
		RGN_OR = 2
	}
}
