/* Stand-in for the Windows DLL dwmapi.dll under Mono: only the functions the code calls.
   There is no desktop window manager composition here, so composition is reported off and the
   calls that need it fail with DWM_E_COMPOSITIONDISABLED. */
typedef void *HANDLE;
#define S_OK 0
#define E_INVALIDARG ((int)0x80070057)
#define DWM_E_COMPOSITIONDISABLED ((int)0x80263001)

int DwmIsCompositionEnabled(int *pfEnabled)
{
    if (!pfEnabled) return E_INVALIDARG;
    *pfEnabled = 0;
    return S_OK;
}

int DwmExtendFrameIntoClientArea(HANDLE hWnd, const void *pMarInset)
{
    return pMarInset ? DWM_E_COMPOSITIONDISABLED : E_INVALIDARG;
}

int DwmSetWindowAttribute(HANDLE hwnd, int dwAttribute, const void *pvAttribute, int cbAttribute)
{
    if (!pvAttribute || cbAttribute < 4) return E_INVALIDARG;
    return DWM_E_COMPOSITIONDISABLED;
}
