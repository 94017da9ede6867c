/* Stand-in for the Windows DLL uxtheme.dll under Mono: only the functions the code calls.
   There are no visual style themes here, so no theme handle is valid and theme text drawing fails
   with E_HANDLE (the code draws glass text only while composition is on, which dwmapi reports off). */
typedef void *HANDLE;
#define E_INVALIDARG ((int)0x80070057)
#define E_HANDLE ((int)0x80070006)

int DrawThemeTextEx(HANDLE hTheme, HANDLE hdc, int iPartId, int iStateId, const void *pszText,
                    int cchText, int dwTextFlags, void *pRect, const void *pOptions)
{
    if (!pszText || !pRect) return E_INVALIDARG;
    return E_HANDLE;
}
