using System;
using System.Runtime.InteropServices;

namespace FenvaVo.Shared.Win32
{
	/// <summary>
	/// The Windows API functions the library calls (user32, gdi32, msimg32, uxtheme, dwmapi).
	/// </summary>
	public class Win32API
	{
		/// <summary>
		/// The only BlendOp value AlphaBlend accepts.
		/// </summary>
		public const int AC_SRC_OVER = 0x00;
		/// <summary>
		/// Goes in AlphaFormat. The source bitmap must then carry premultiplied per-pixel alpha.
		/// </summary>
		public const int AC_SRC_ALPHA = 0x01;

		/// <summary>
		/// Window messages sent with SendMessage.
		/// </summary>
		public enum WMessages
		{
			/// <summary>
			/// A nonzero wParam draws the caption as active; zero draws it as inactive.
			/// </summary>
			WM_NCACTIVATE = 0x0086
		}

		// user32
		[DllImport("user32.dll")]
		public static extern IntPtr WindowFromPoint(POINT pt);
		/// <summary>
		/// Queues the message and returns without waiting for it to be handled. A nonzero result
		/// only means it was posted.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern int PostMessage(IntPtr hWnd, int msg, int wParam, int lParam);
		[DllImport("user32.dll")]
		public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);
		/// <summary>
		/// Pointer-sized overload of the same entry point, for messages whose wParam or lParam
		/// holds a handle or pointer that an int would truncate in a 64-bit process.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "SendMessage")]
		public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
		[DllImport("user32.dll")]
		public static extern int RedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, uint flags);
		[DllImport("user32.dll")]
		public static extern int IsClipboardFormatAvailable(int format);
		[DllImport("user32.dll")]
		public static extern int GetWindowLong(IntPtr hWnd, GWLIndex nIndex);
		[DllImport("user32.dll")]
		public static extern int GetSystemMetrics(int nIndex);
		/// <summary>
		/// Pass bRevert 0 to get the window's menu for editing. A nonzero value restores the
		/// default menu instead of returning one.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern IntPtr GetSystemMenu(IntPtr hWnd, int bRevert);
		[DllImport("user32.dll")]
		public static extern int SetMenuDefaultItem(IntPtr hMenu, uint uItem, uint fByPos);
		[DllImport("user32.dll")]
		public static extern int TrackPopupMenu(IntPtr hMenu, int uFlags, int x, int y, int nReserved, IntPtr hWnd, IntPtr prcRect);
		/// <summary>
		/// A DC from GetDC must go back through ReleaseDC with the same window, never through
		/// DeleteDC.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern IntPtr GetDC(IntPtr hWnd);
		[DllImport("user32.dll")]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
		[DllImport("user32.dll")]
		public static extern IntPtr GetDesktopWindow();
		/// <summary>
		/// Once this succeeds the system owns hRgn, so the caller must neither use nor delete it
		/// afterwards.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern int SetWindowRgn(IntPtr hWnd, IntPtr hRgn, int bRedraw);
		[DllImport("user32.dll")]
		public static extern int SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, int uFlags);
		/// <summary>
		/// Same entry point, taking SetWindowPosFlags cast to uint.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "SetWindowPos")]
		public static extern int SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);
		[DllImport("user32.dll")]
		public static extern int InvertRect(IntPtr hDC, IntPtr lprc);
		[DllImport("user32.dll")]
		public static extern IntPtr GetFocus();
		[DllImport("user32.dll")]
		public static extern int EnableWindow(IntPtr hWnd, int bEnable);

		// gdi32
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateDIBSection(IntPtr hdc, IntPtr pbmi, int iUsage, IntPtr ppvBits, IntPtr hSection, int dwOffset);
		/// <summary>
		/// Free with DeleteDC. Select objects back out of the DC before calling DeleteObject on
		/// them.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleDC(IntPtr hdc);
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int cx, int cy);
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateBitmap(int nWidth, int nHeight, int nPlanes, int nBitCount, IntPtr lpBits);
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreatePatternBrush(IntPtr hbm);
		/// <summary>
		/// A negative cHeight asks for character height. For example, -(pt * LOGPIXELSY / 72) gives
		/// -12 for 9 pt at 96 dpi.
		/// </summary>
		[DllImport("gdi32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr CreateFont(int cHeight, int cWidth, int cEscapement, int cOrientation, int cWeight,
			uint bItalic, uint bUnderline, uint bStrikeOut, uint iCharSet, uint iOutPrecision, uint iClipPrecision,
			uint iQuality, uint iPitchAndFamily, IntPtr pszFaceName);
		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hdc, IntPtr h);
		[DllImport("gdi32.dll")]
		public static extern int DeleteObject(IntPtr ho);
		[DllImport("gdi32.dll")]
		public static extern int DeleteDC(IntPtr hdc);
		[DllImport("gdi32.dll")]
		public static extern int GetDeviceCaps(IntPtr hdc, int index);
		/// <summary>
		/// The mode affects later StretchBlt calls on that DC.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern int SetStretchBltMode(IntPtr hdc, int mode);
		[DllImport("gdi32.dll")]
		public static extern int BitBlt(IntPtr hdc, int x, int y, int cx, int cy, IntPtr hdcSrc, int x1, int y1, int rop);
		[DllImport("gdi32.dll")]
		public static extern int StretchBlt(IntPtr hdcDest, int xDest, int yDest, int wDest, int hDest,
			IntPtr hdcSrc, int xSrc, int ySrc, int wSrc, int hSrc, int rop);
		[DllImport("gdi32.dll")]
		public static extern int PatBlt(IntPtr hdc, int x, int y, int w, int h, int rop);
		/// <summary>
		/// Right and bottom are exclusive. Free with DeleteObject unless the region is handed to
		/// SetWindowRgn.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateRectRgn(int x1, int y1, int x2, int y2);
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateRoundRectRgn(int x1, int y1, int x2, int y2, int w, int h);
		[DllImport("gdi32.dll")]
		public static extern int CombineRgn(IntPtr hrgnDst, IntPtr hrgnSrc1, IntPtr hrgnSrc2, int iMode);
		[DllImport("gdi32.dll")]
		public static extern int SelectClipRgn(IntPtr hdc, IntPtr hrgn);

		// msimg32
		[DllImport("msimg32.dll")]
		public static extern int AlphaBlend(IntPtr hdcDest, int xDest, int yDest, int wDest, int hDest,
			IntPtr hdcSrc, int xSrc, int ySrc, int wSrc, int hSrc, BLENDFUNCTION ftn);

		// uxtheme
		[DllImport("uxtheme.dll")]
		public static extern int DrawThemeTextEx(IntPtr hTheme, IntPtr hdc, int iPartId, int iStateId, IntPtr pszText,
			int cchText, int dwTextFlags, IntPtr pRect, IntPtr pOptions);

		// dwmapi
		[DllImport("dwmapi.dll")]
		public static extern int DwmIsCompositionEnabled(ref bool pfEnabled);
		/// <summary>
		/// pMarInset points to a MARGINS. Negative margins extend the frame over the whole client
		/// area.
		/// </summary>
		[DllImport("dwmapi.dll")]
		public static extern int DwmExtendFrameIntoClientArea(IntPtr hWnd, IntPtr pMarInset);
		/// <summary>
		/// cbAttribute is the byte size of what pvAttribute points to, e.g. 4 for an int such as a
		/// DwmV1WindowAttribute value.
		/// </summary>
		[DllImport("dwmapi.dll")]
		public static extern int DwmSetWindowAttribute(IntPtr hwnd, int dwAttribute, IntPtr pvAttribute, int cbAttribute);
	}
}
