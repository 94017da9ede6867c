/* Stand-in for the Windows DLL user32.dll under Mono: only the functions the code calls.
   Mono's Windows Forms keeps its windows to itself (X11 through XplatUI), so this library sees
   no windows or menus: calls on a window report that nothing was found or done, as user32 does for
   a handle it does not know. GetDC gives a memory DC of the screen size (made through the gdi32
   stand-in beside this file), and GetSystemMetrics answers from the X display and the standard
   96-dpi metrics. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdlib.h>
#include <string.h>

typedef void *HANDLE;
typedef struct { int x, y; } POINT;

static int screen_size(int index)
{
    static int w = -1, h = -1;
    if (w < 0) {
        void *x11 = dlopen("libX11.so.6", RTLD_LAZY);
        void *(*open)(const char *) = x11 ? dlsym(x11, "XOpenDisplay") : 0;
        void *dpy = open ? open(0) : 0;
        w = h = 0;
        if (dpy) {
            int (*def)(void *) = dlsym(x11, "XDefaultScreen");
            int (*dw)(void *, int) = dlsym(x11, "XDisplayWidth");
            int (*dh)(void *, int) = dlsym(x11, "XDisplayHeight");
            int (*close)(void *) = dlsym(x11, "XCloseDisplay");
            int s = def(dpy);
            w = dw(dpy, s); h = dh(dpy, s);
            close(dpy);
        }
    }
    return index == 0 ? w : h;
}

int GetSystemMetrics(int index)
{
    switch (index) {
    case 0: case 1: return screen_size(index); /* SM_CXSCREEN, SM_CYSCREEN */
    case 5: case 6: return 1;                  /* SM_CXBORDER, SM_CYBORDER */
    case 7: case 8: return 3;                  /* SM_CXFIXEDFRAME, SM_CYFIXEDFRAME */
    case 32: case 33: return 4;                /* SM_CXSIZEFRAME, SM_CYSIZEFRAME */
    case 54: case 55: return 19;               /* SM_CXMENUSIZE, SM_CYMENUSIZE */
    case 92: return 4;                         /* SM_CXPADDEDBORDER */
    }
    return 0;                                  /* unknown index, as in Windows */
}

HANDLE WindowFromPoint(POINT pt) { return 0; }                       /* no window known there */
int PostMessage(HANDLE hWnd, int msg, int wParam, int lParam) { return 0; } /* not delivered */
int SendMessage(HANDLE hWnd, int msg, int wParam, int lParam) { return 0; } /* no window answered */
int GetWindowLong(HANDLE hWnd, int index) { return 0; }              /* unknown window */
HANDLE GetSystemMenu(HANDLE hWnd, int bRevert) { return 0; }          /* no system menu */
int SetMenuDefaultItem(HANDLE hMenu, unsigned int item, unsigned int byPos) { return 0; }
int TrackPopupMenu(HANDLE hMenu, int flags, int x, int y, int reserved, HANDLE hWnd, const void *rect)
{
    return 0;                                  /* nothing chosen */
}
HANDLE GetDesktopWindow(void) { return 0; }    /* Graphics.FromHwnd(0) is the X root window */

/* The gdi32 stand-in in the same folder. */
static void *gdi(const char *name)
{
    static void *lib;
    if (!lib) {
        Dl_info info;
        char path[4096];
        char *slash;
        if (!dladdr((void *)&gdi, &info) || strlen(info.dli_fname) >= sizeof path - 16) return 0;
        strcpy(path, info.dli_fname);
        slash = strrchr(path, '/');
        strcpy(slash ? slash + 1 : path, "libgdi32.so");
        lib = dlopen(path, RTLD_LAZY);
    }
    return lib ? dlsym(lib, name) : 0;
}

typedef struct dcrec { HANDLE dc, bmp, old; struct dcrec *next; } dcrec;
static dcrec *dcs;

HANDLE GetDC(HANDLE hWnd)
{
    HANDLE (*createDC)(HANDLE) = gdi("CreateCompatibleDC");
    HANDLE (*createBmp)(HANDLE, int, int) = gdi("CreateCompatibleBitmap");
    HANDLE (*select)(HANDLE, HANDLE) = gdi("SelectObject");
    int (*deleteDC)(HANDLE) = gdi("DeleteDC");
    dcrec *r;
    if (!createDC || !createBmp || !select || !deleteDC) return 0;
    r = calloc(1, sizeof(dcrec));
    r->dc = createDC(0);
    r->bmp = createBmp(r->dc, GetSystemMetrics(0), GetSystemMetrics(1));
    if (!r->dc || !r->bmp) { if (r->dc) deleteDC(r->dc); free(r); return 0; }
    r->old = select(r->dc, r->bmp);
    r->next = dcs; dcs = r;
    return r->dc;
}

int ReleaseDC(HANDLE hWnd, HANDLE hDC)
{
    dcrec **p;
    HANDLE (*select)(HANDLE, HANDLE) = gdi("SelectObject");
    int (*deleteObject)(HANDLE) = gdi("DeleteObject");
    int (*deleteDC)(HANDLE) = gdi("DeleteDC");
    for (p = &dcs; *p; p = &(*p)->next)
        if ((*p)->dc == hDC) {
            dcrec *r = *p;
            *p = r->next;
            select(r->dc, r->old);
            deleteObject(r->bmp);
            deleteDC(r->dc);
            free(r);
            return 1;
        }
    return 0;
}

/* Inverting a rectangle needs a device context and a rectangle; nothing is drawn here. */
int InvertRect(void *hDC, const void *lprc)
{
    return hDC != NULL && lprc != NULL;
}

/* ToolTipEx: the window is not one of this library's, so no region is set and nothing is moved. */
int SetWindowRgn(HANDLE hWnd, HANDLE hRgn, int bRedraw) { return 0; }
int SetWindowPos(HANDLE hWnd, HANDLE hWndInsertAfter, int x, int y, int cx, int cy, unsigned int flags) { return 0; }

/* PropertyListItem: the caret of a read-only editor is Mono's own, not known here, so none is hidden. */
int HideCaret(HANDLE hWnd) { return 0; }

/* Command bars and docking (FenvaVo.ControlBars): the windows are Mono's, not known here, so none
   is redrawn or shown by these calls (the callers also set Visible); there is no clipboard format
   and no focus window known here; hooks are not installed (0 = failed) and passing one on does
   nothing; the double-click time is Windows' default of 500 ms. */
int RedrawWindow(HANDLE hWnd, const void *lprcUpdate, HANDLE hrgnUpdate, unsigned int flags) { return 0; }
int IsClipboardFormatAvailable(int format) { return 0; }
int ShowWindow(HANDLE hWnd, int nCmdShow) { return 0; }
int GetFocus(void) { return 0; }
int GetDoubleClickTime(void) { return 500; }
int SetWindowsHookEx(int idHook, void *lpfn, HANDLE hInstance, int threadId) { return 0; }
int UnhookWindowsHookEx(int hHook) { return 0; }
int CallNextHookEx(int hHook, int nCode, HANDLE wParam, HANDLE lParam) { return 0; }

/* Ribbon (FenvaVo.ControlBars.Ribbon): the quick access toolbar's window is Mono's, not known here,
   so none is enabled or disabled; the result says it was not disabled before. */
int EnableWindow(HANDLE hWnd, int bEnable) { return 0; }
