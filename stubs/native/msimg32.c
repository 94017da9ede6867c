/* Stand-in for the Windows DLL msimg32.dll under Mono: only the functions the code calls.
   As in Windows, AlphaBlend is done by gdi32's GdiAlphaBlend, here the gdi32 stand-in beside
   this file. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <string.h>

typedef void *HANDLE;
typedef struct { unsigned char op, flags, alpha, format; } BLENDFUNCTION;

int AlphaBlend(HANDLE hdcDest, int xDest, int yDest, int wDest, int hDest,
               HANDLE hdcSrc, int xSrc, int ySrc, int wSrc, int hSrc, BLENDFUNCTION bf)
{
    static int (*blend)(HANDLE, int, int, int, int, HANDLE, int, int, int, int, BLENDFUNCTION);
    if (!blend) {
        Dl_info info;
        char path[4096];
        char *slash;
        void *lib;
        if (!dladdr((void *)&AlphaBlend, &info) || strlen(info.dli_fname) >= sizeof path - 16) return 0;
        strcpy(path, info.dli_fname);
        slash = strrchr(path, '/');
        strcpy(slash ? slash + 1 : path, "libgdi32.so");
        lib = dlopen(path, RTLD_LAZY);
        blend = lib ? dlsym(lib, "GdiAlphaBlend") : 0;
        if (!blend) return 0;
    }
    return blend(hdcDest, xDest, yDest, wDest, hDest, hdcSrc, xSrc, ySrc, wSrc, hSrc, bf);
}
