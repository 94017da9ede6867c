/* Stand-in for the Windows DLL gdi32.dll under Mono: only the functions the code calls.
   Mono's System.Drawing treats GDI handles as libgdiplus objects (Graphics.GetHdc gives the
   GpGraphics, Image.FromHbitmap takes a GpBitmap, Region.FromHrgn a GpRegion, Font.FromHfont a
   GpFont), so this stand-in makes its bitmaps, regions and fonts with libgdiplus too and draws
   with it. A memory DC (CreateCompatibleDC) is a small record holding the selected bitmap and the
   graphics on it; any other DC is taken to be a GpGraphics. Mono maps "gdi32.dll" to libgdiplus
   itself, so FenvaVo.Shared.dll.config maps it to this library. */
#include <dlfcn.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef void *HANDLE;
typedef struct { int x, y, w, h; } GpRect;
typedef struct { unsigned int w, h; int stride; int format; void *scan0; uintptr_t reserved; char priv[256]; } BitmapData;
typedef struct { unsigned char op, flags, alpha, format; } BLENDFUNCTION;

#define PF_32RGB   0x00022009
#define PF_32ARGB  0x0026200A
#define PF_32PARGB 0x000E200B
#define SRCCOPY    0x00CC0020
#define PATINVERT  0x005A0049

/* ---- libgdiplus entry points ---- */
static void *gp;
static void *sym(const char *name)
{
    if (!gp) {
        gp = dlopen("libgdiplus.so.0", RTLD_LAZY);
        if (!gp) gp = dlopen("libgdiplus.so", RTLD_LAZY);
        if (gp) {
            unsigned long token; struct { unsigned int v; void *cb; int a, b; } in = { 1, 0, 0, 0 };
            int (*startup)(unsigned long *, void *, void *) = dlsym(gp, "GdiplusStartup");
            if (startup) startup(&token, &in, 0);
        }
    }
    return gp ? dlsym(gp, name) : 0;
}
#define GP(ret, name, args) static ret (*p_##name) args; \
    static ret (*name##_fn(void)) args { if (!p_##name) p_##name = sym(#name); return p_##name; }
GP(int, GdipCreateBitmapFromScan0, (int, int, int, int, void *, HANDLE *))
GP(int, GdipGetImageGraphicsContext, (HANDLE, HANDLE *))
GP(int, GdipDeleteGraphics, (HANDLE))
GP(int, GdipDisposeImage, (HANDLE))
GP(int, GdipGetImageWidth, (HANDLE, unsigned int *))
GP(int, GdipGetImageHeight, (HANDLE, unsigned int *))
GP(int, GdipGetImageType, (HANDLE, int *))
GP(int, GdipBitmapLockBits, (HANDLE, GpRect *, unsigned int, int, BitmapData *))
GP(int, GdipBitmapUnlockBits, (HANDLE, BitmapData *))
GP(int, GdipDrawImageRectRectI, (HANDLE, HANDLE, int, int, int, int, int, int, int, int, int, HANDLE, void *, void *))
GP(int, GdipSetCompositingMode, (HANDLE, int))
GP(int, GdipGetCompositingMode, (HANDLE, int *))
GP(int, GdipGetInterpolationMode, (HANDLE, int *))
GP(int, GdipSetInterpolationMode, (HANDLE, int))
GP(int, GdipCreateImageAttributes, (HANDLE *))
GP(int, GdipSetImageAttributesColorMatrix, (HANDLE, int, int, float *, float *, int))
GP(int, GdipDisposeImageAttributes, (HANDLE))
GP(int, GdipFlush, (HANDLE, int))
GP(int, GdipGetDpiX, (HANDLE, float *))
GP(int, GdipGetDpiY, (HANDLE, float *))
GP(int, GdipCreateRegionRectI, (GpRect *, HANDLE *))
GP(int, GdipCreateRegionPath, (HANDLE, HANDLE *))
GP(int, GdipCloneRegion, (HANDLE, HANDLE *))
GP(int, GdipCombineRegionRegion, (HANDLE, HANDLE, int))
GP(int, GdipDeleteRegion, (HANDLE))
GP(int, GdipGetRegionScansCount, (HANDLE, unsigned int *, HANDLE))
GP(int, GdipCreateMatrix, (HANDLE *))
GP(int, GdipDeleteMatrix, (HANDLE))
GP(int, GdipCreatePath, (int, HANDLE *))
GP(int, GdipAddPathArcI, (HANDLE, int, int, int, int, float, float))
GP(int, GdipClosePathFigure, (HANDLE))
GP(int, GdipDeletePath, (HANDLE))
GP(int, GdipSetClipRegion, (HANDLE, HANDLE, int))
GP(int, GdipResetClip, (HANDLE))
GP(int, GdipCreateFontFamilyFromName, (const unsigned short *, HANDLE, HANDLE *))
GP(int, GdipGetGenericFontFamilySansSerif, (HANDLE *))
GP(int, GdipCreateFont, (HANDLE, float, int, int, HANDLE *))
GP(int, GdipDeleteFontFamily, (HANDLE))
GP(int, GdipDeleteFont, (HANDLE))
GP(int, BitBlt, (HANDLE, int, int, int, int, HANDLE, int, int, unsigned int))
GP(int, GdipGetDC, (HANDLE, HANDLE *))
GP(int, GdipReleaseDC, (HANDLE, HANDLE))
#define CALL(name) (name##_fn())

/* ---- the objects this library made: kind of each handle ---- */
enum { K_BITMAP = 1, K_REGION, K_FONT, K_BRUSH, K_DC };
typedef struct obj { HANDLE h; int kind; void *mem; struct obj *next; } obj;
static obj *objs;

static HANDLE add(HANDLE h, int kind, void *mem)
{
    obj *o;
    if (!h) return 0;
    o = calloc(1, sizeof(obj));
    o->h = h; o->kind = kind; o->mem = mem; o->next = objs; objs = o;
    return h;
}
static obj *find(HANDLE h)
{
    obj *o;
    for (o = objs; o; o = o->next) if (o->h == h) return o;
    return 0;
}
static void drop(HANDLE h)
{
    obj **p;
    for (p = &objs; *p; p = &(*p)->next)
        if ((*p)->h == h) { obj *o = *p; *p = o->next; free(o->mem); free(o); return; }
}
static int kind_of(HANDLE h) { obj *o = find(h); return o ? o->kind : 0; }
static int valid(HANDLE h) { return (uintptr_t)h >= 0x10000; }
static int wrap(int v, int n) { return ((v % n) + n) % n; }
int SelectClipRgn(HANDLE hdc, HANDLE hrgn);

typedef struct { int w, h; uint32_t *px; } brush;
typedef struct { HANDLE bitmap, stock, graphics, brush, font, clip; int stretch; } memdc;

/* DC state: a memory DC is a record; a foreign DC (a GpGraphics) keeps its state in a small table. */
typedef struct { HANDLE hdc; HANDLE brush; int stretch; } fstate;
static fstate foreign[64];
static int nextForeign;
static fstate *foreign_state(HANDLE hdc)
{
    int i;
    for (i = 0; i < 64; i++) if (foreign[i].hdc == hdc) return &foreign[i];
    i = nextForeign++ % 64;
    foreign[i].hdc = hdc; foreign[i].brush = 0; foreign[i].stretch = 1;
    return &foreign[i];
}
static memdc *as_memdc(HANDLE hdc) { obj *o = find(hdc); return (o && o->kind == K_DC) ? (memdc *)o->mem : 0; }
static HANDLE graphics_of(HANDLE hdc) { memdc *m = as_memdc(hdc); return m ? m->graphics : hdc; }

/* A GpGraphics handed out by Graphics.GetHdc refuses drawing until ReleaseHdc; the stand-in
   lends it back to drawing for one call and then takes the HDC again. */
static int lend(HANDLE g) { return !as_memdc(g) && CALL(GdipReleaseDC) && CALL(GdipReleaseDC)(g, g) == 0; }
static void take_back(HANDLE g, int lent) { HANDLE h; if (lent) CALL(GdipGetDC)(g, &h); }

static HANDLE new_bitmap(int w, int h, int format, void *bits, int stride, void *own)
{
    HANDLE b = 0;
    if (w <= 0 || h <= 0 || !CALL(GdipCreateBitmapFromScan0)) { free(own); return 0; }
    if (CALL(GdipCreateBitmapFromScan0)(w, h, stride, format, bits, &b) != 0) { free(own); return 0; }
    return add(b, K_BITMAP, own);
}

/* ---- bitmaps ---- */
HANDLE CreateDIBSection(HANDLE hdc, const void *pbmi, unsigned int usage, void **ppvBits, HANDLE hSection, unsigned int offset)
{
    const int32_t *hdr = pbmi;
    int w, h, top_down, stride;
    uint8_t *bits;
    HANDLE b;
    if (!pbmi || hSection || ((const int16_t *)pbmi)[7] != 32) return 0; /* only 32-bit sections */
    w = hdr[1]; h = hdr[2]; top_down = h < 0; if (top_down) h = -h;
    if (w <= 0 || h == 0) return 0;
    stride = w * 4;
    bits = calloc((size_t)h, (size_t)stride);
    if (!bits) return 0;
    /* a bottom-up section keeps its first row last in memory */
    b = top_down ? new_bitmap(w, h, PF_32PARGB, bits, stride, bits)
                 : new_bitmap(w, h, PF_32PARGB, bits + (size_t)(h - 1) * stride, -stride, bits);
    if (ppvBits) *ppvBits = b ? bits : 0;
    return b;
}

HANDLE CreateCompatibleBitmap(HANDLE hdc, int cx, int cy)
{
    return new_bitmap(cx, cy, PF_32RGB, 0, 0, 0);
}

HANDLE CreateBitmap(int w, int h, unsigned int planes, unsigned int bpp, const void *bits)
{
    uint32_t *px;
    int x, y;
    if (planes != 1 || (bpp != 1 && bpp != 32) || w <= 0 || h <= 0) return 0;
    px = calloc((size_t)w * h, 4);
    if (!px) return 0;
    for (y = 0; bits && y < h; y++)
        for (x = 0; x < w; x++) {
            if (bpp == 32) { px[y * w + x] = ((const uint32_t *)bits)[y * w + x]; continue; }
            /* monochrome rows are padded to 16 bits; a set bit is white, a clear bit black */
            const uint8_t *row = (const uint8_t *)bits + y * (((w + 15) / 16) * 2);
            px[y * w + x] = (row[x / 8] & (0x80 >> (x % 8))) ? 0xFFFFFFFF : 0xFF000000;
        }
    return new_bitmap(w, h, PF_32ARGB, px, w * 4, px);
}

static uint32_t *read_pixels(HANDLE bmp, int *w, int *h)
{
    unsigned int uw = 0, uh = 0;
    GpRect r;
    BitmapData d;
    uint32_t *px;
    int y;
    if (!bmp || CALL(GdipGetImageWidth)(bmp, &uw) || CALL(GdipGetImageHeight)(bmp, &uh) || !uw || !uh) return 0;
    r.x = 0; r.y = 0; r.w = uw; r.h = uh;
    memset(&d, 0, sizeof d);
    if (CALL(GdipBitmapLockBits)(bmp, &r, 1 /* read */, PF_32ARGB, &d)) return 0;
    px = malloc((size_t)uw * uh * 4);
    for (y = 0; px && y < (int)uh; y++) memcpy(px + y * uw, (uint8_t *)d.scan0 + y * d.stride, uw * 4);
    CALL(GdipBitmapUnlockBits)(bmp, &d);
    *w = uw; *h = uh;
    return px;
}

HANDLE CreatePatternBrush(HANDLE hbm)
{
    brush *b = calloc(1, sizeof(brush));
    b->px = read_pixels(hbm, &b->w, &b->h);
    if (!b->px) { free(b); return 0; }
    return add(b, K_BRUSH, 0);
}

/* ---- fonts ---- */
HANDLE CreateFont(int height, int width, int esc, int orient, int weight, unsigned int italic,
                  unsigned int underline, unsigned int strike, unsigned int charset, unsigned int outPrec,
                  unsigned int clipPrec, unsigned int quality, unsigned int pitch, const char *face)
{
    unsigned short name[64];
    int n = 0, style = 0;
    HANDLE family = 0, font = 0;
    const unsigned char *s = (const unsigned char *)(face ? face : "");
    while (*s && n < 63) { /* UTF-8 to UTF-16, enough for font names */
        unsigned int c = *s++;
        if (c >= 0xC0 && (*s & 0xC0) == 0x80) { c = ((c & 0x1F) << 6) | (*s++ & 0x3F); }
        name[n++] = (unsigned short)c;
    }
    name[n] = 0;
    if (weight >= 600) style |= 1;
    if (italic) style |= 2;
    if (underline) style |= 4;
    if (strike) style |= 8;
    if (!CALL(GdipCreateFontFamilyFromName) || CALL(GdipCreateFontFamilyFromName)(name, 0, &family) != 0)
        if (!CALL(GdipGetGenericFontFamilySansSerif) || CALL(GdipGetGenericFontFamilySansSerif)(&family) != 0) return 0;
    /* height < 0 is the character height in pixels, > 0 the cell height; 0 takes a default */
    if (CALL(GdipCreateFont)(family, height ? (float)abs(height) : 12.0f, style, 2 /* pixels */, &font) != 0) font = 0;
    CALL(GdipDeleteFontFamily)(family);
    return add(font, K_FONT, 0);
}

/* ---- regions ---- */
static int region_type(HANDLE rgn)
{
    HANDLE m = 0;
    unsigned int n = 0;
    if (!rgn) return 0;
    CALL(GdipCreateMatrix)(&m);
    if (CALL(GdipGetRegionScansCount)(rgn, &n, m) != 0) n = 2;
    CALL(GdipDeleteMatrix)(m);
    return n == 0 ? 1 /* NULLREGION */ : n == 1 ? 2 /* SIMPLEREGION */ : 3 /* COMPLEXREGION */;
}

HANDLE CreateRectRgn(int x1, int y1, int x2, int y2)
{
    GpRect r;
    HANDLE rgn = 0;
    if (x2 < x1) { int t = x1; x1 = x2; x2 = t; }
    if (y2 < y1) { int t = y1; y1 = y2; y2 = t; }
    r.x = x1; r.y = y1; r.w = x2 - x1; r.h = y2 - y1;
    if (!CALL(GdipCreateRegionRectI) || CALL(GdipCreateRegionRectI)(&r, &rgn) != 0) return 0;
    return add(rgn, K_REGION, 0);
}

HANDLE CreateRoundRectRgn(int x1, int y1, int x2, int y2, int w, int h)
{
    HANDLE path = 0, rgn = 0;
    int rw = x2 - x1, rh = y2 - y1;
    if (w > rw) w = rw;
    if (h > rh) h = rh;
    if (w <= 0 || h <= 0) return CreateRectRgn(x1, y1, x2, y2);
    if (!CALL(GdipCreatePath) || CALL(GdipCreatePath)(0, &path) != 0) return 0;
    CALL(GdipAddPathArcI)(path, x1, y1, w, h, 180, 90);
    CALL(GdipAddPathArcI)(path, x2 - w, y1, w, h, 270, 90);
    CALL(GdipAddPathArcI)(path, x2 - w, y2 - h, w, h, 0, 90);
    CALL(GdipAddPathArcI)(path, x1, y2 - h, w, h, 90, 90);
    CALL(GdipClosePathFigure)(path);
    if (CALL(GdipCreateRegionPath)(path, &rgn) != 0) rgn = 0;
    CALL(GdipDeletePath)(path);
    return add(rgn, K_REGION, 0);
}

int CombineRgn(HANDLE dst, HANDLE src1, HANDLE src2, int mode)
{
    HANDLE tmp = 0;
    /* RGN_AND, RGN_OR, RGN_XOR, RGN_DIFF have the numbers of the GDI+ combine modes; RGN_COPY copies */
    if (!valid(dst) || !valid(src1) || mode < 1 || mode > 5 || (mode != 5 && !valid(src2))) return 0;
    if (CALL(GdipCloneRegion)(src1, &tmp) != 0) return 0;
    if (mode != 5) CALL(GdipCombineRegionRegion)(tmp, src2, mode);
    CALL(GdipCombineRegionRegion)(dst, tmp, 0 /* replace */);
    CALL(GdipDeleteRegion)(tmp);
    return region_type(dst);
}

/* ---- device contexts ---- */
static void bind_graphics(memdc *m)
{
    if (m->graphics) CALL(GdipDeleteGraphics)(m->graphics);
    m->graphics = 0;
    if (CALL(GdipGetImageGraphicsContext)(m->bitmap, &m->graphics) != 0) m->graphics = 0;
    if (m->graphics && m->clip) CALL(GdipSetClipRegion)(m->graphics, m->clip, 0);
}

HANDLE CreateCompatibleDC(HANDLE hdc)
{
    memdc *m = calloc(1, sizeof(memdc));
    /* like GDI, a new memory DC holds a 1x1 bitmap until another one is selected */
    m->stock = m->bitmap = new_bitmap(1, 1, PF_32RGB, 0, 0, 0);
    m->stretch = 1;
    if (!m->bitmap) { free(m); return 0; }
    bind_graphics(m);
    return add(m, K_DC, m);
}

int DeleteDC(HANDLE hdc)
{
    memdc *m = as_memdc(hdc);
    if (!m) return 0;
    if (m->graphics) CALL(GdipDeleteGraphics)(m->graphics);
    if (m->clip) CALL(GdipDeleteRegion)(m->clip);
    if (kind_of(m->stock) == K_BITMAP) { CALL(GdipDisposeImage)(m->stock); drop(m->stock); }
    drop(hdc);
    return 1;
}

HANDLE SelectObject(HANDLE hdc, HANDLE h)
{
    memdc *m = as_memdc(hdc);
    HANDLE old;
    int k, type = 0;
    if (!valid(hdc) || !valid(h)) return 0;
    k = kind_of(h);
    if (k == 0 && CALL(GdipGetImageType) && CALL(GdipGetImageType)(h, &type) == 0 && type == 1) k = K_BITMAP;
    if (k == K_REGION) return (HANDLE)(intptr_t)SelectClipRgn(hdc, h);
    if (!m) { /* a foreign DC only keeps its brush */
        fstate *f = foreign_state(hdc);
        if (k != K_BRUSH) return 0;
        old = f->brush; f->brush = h;
        return old;
    }
    if (k == K_BITMAP) { old = m->bitmap; m->bitmap = h; bind_graphics(m); return old; }
    if (k == K_BRUSH) { old = m->brush; m->brush = h; return old; }
    old = m->font; m->font = h; /* fonts (including ones from Font.ToHfont) */
    return old;
}

int DeleteObject(HANDLE h)
{
    obj *o = find(h), *d;
    if (!o || o->kind == K_DC) return 0;
    for (d = objs; d; d = d->next) /* as in GDI, a bitmap selected into a DC is not deleted */
        if (d->kind == K_DC && ((memdc *)d->mem)->bitmap == h) return 0;
    if (o->kind == K_BITMAP) CALL(GdipDisposeImage)(h);
    else if (o->kind == K_REGION) CALL(GdipDeleteRegion)(h);
    else if (o->kind == K_FONT) CALL(GdipDeleteFont)(h);
    else if (o->kind == K_BRUSH) { free(((brush *)h)->px); free(h); }
    drop(h);
    return 1;
}

int GetDeviceCaps(HANDLE hdc, int index)
{
    float dpi = 96;
    HANDLE g = graphics_of(hdc);
    if (!valid(hdc)) return 0;
    switch (index) {
    case 12: return 32;                      /* BITSPIXEL */
    case 14: return 1;                       /* PLANES */
    case 88: case 90: { /* LOGPIXELSX, LOGPIXELSY */
        int lent = lend(g);
        if (index == 88) CALL(GdipGetDpiX)(g, &dpi); else CALL(GdipGetDpiY)(g, &dpi);
        take_back(g, lent);
        return (int)(dpi + 0.5f);
    }
    }
    return 0;
}

int SetStretchBltMode(HANDLE hdc, int mode)
{
    memdc *m = as_memdc(hdc);
    int *slot, old;
    if (!valid(hdc) || mode < 1 || mode > 4) return 0;
    slot = m ? &m->stretch : &foreign_state(hdc)->stretch;
    old = *slot; *slot = mode;
    return old;
}

int SelectClipRgn(HANDLE hdc, HANDLE hrgn)
{
    memdc *m = as_memdc(hdc);
    HANDLE g = graphics_of(hdc);
    int lent;
    if (!valid(hdc) || !g || (hrgn && !valid(hrgn))) return 0;
    if (m && m->clip) { CALL(GdipDeleteRegion)(m->clip); m->clip = 0; }
    lent = lend(g);
    if (!hrgn) CALL(GdipResetClip)(g);
    else {
        if (m) CALL(GdipCloneRegion)(hrgn, &m->clip);
        CALL(GdipSetClipRegion)(g, hrgn, 0);
    }
    take_back(g, lent);
    return hrgn ? region_type(hrgn) : 2; /* no clip: the whole DC, a SIMPLEREGION */
}

/* Copies w x h pixels at (x, y) of a DC into a new bitmap (the DC's own bitmap for a memory DC). */
static HANDLE source_image(HANDLE hdc, int x, int y, int w, int h, int *sx, int *sy, int *temp)
{
    memdc *m = as_memdc(hdc);
    HANDLE bmp = 0, g = 0;
    *temp = 0; *sx = x; *sy = y;
    if (m) { if (m->graphics) CALL(GdipFlush)(m->graphics, 1); return m->bitmap; }
    if (CALL(GdipCreateBitmapFromScan0)(w, h, 0, PF_32PARGB, 0, &bmp) != 0) return 0;
    CALL(GdipGetImageGraphicsContext)(bmp, &g);
    CALL(BitBlt)(g, 0, 0, w, h, hdc, x, y, SRCCOPY);
    CALL(GdipDeleteGraphics)(g);
    *temp = 1; *sx = 0; *sy = 0;
    return bmp;
}

static int blit(HANDLE dst, int x, int y, int w, int h, HANDLE src, int xs, int ys, int ws, int hs, int over, int alpha)
{
    HANDLE g = graphics_of(dst), img, attr = 0;
    memdc *m = as_memdc(dst);
    int temp, sx, sy, stretch, oldComp = 0, oldInterp = 0, lent;
    if (!valid(dst) || !valid(src) || !g || w == 0 || h == 0 || ws <= 0 || hs <= 0) return 0;
    img = source_image(src, xs, ys, ws, hs, &sx, &sy, &temp);
    if (!img) return 0;
    stretch = m ? m->stretch : foreign_state(dst)->stretch;
    lent = lend(g);
    CALL(GdipGetCompositingMode)(g, &oldComp);
    CALL(GdipGetInterpolationMode)(g, &oldInterp);
    CALL(GdipSetCompositingMode)(g, over ? 0 : 1 /* source over / source copy */);
    CALL(GdipSetInterpolationMode)(g, stretch == 4 ? 7 /* HALFTONE: high quality */ : 5 /* nearest */);
    if (alpha < 255) {
        float cm[25] = { 1,0,0,0,0, 0,1,0,0,0, 0,0,1,0,0, 0,0,0,alpha / 255.0f,0, 0,0,0,0,1 };
        CALL(GdipCreateImageAttributes)(&attr);
        CALL(GdipSetImageAttributesColorMatrix)(attr, 0, 1, cm, 0, 0);
    }
    CALL(GdipDrawImageRectRectI)(g, img, x, y, w, h, sx, sy, ws, hs, 2 /* pixels */, attr, 0, 0);
    CALL(GdipFlush)(g, 1);
    CALL(GdipSetCompositingMode)(g, oldComp);
    CALL(GdipSetInterpolationMode)(g, oldInterp);
    take_back(g, lent);
    if (attr) CALL(GdipDisposeImageAttributes)(attr);
    if (temp) CALL(GdipDisposeImage)(img);
    return 1;
}

int BitBlt(HANDLE hdc, int x, int y, int cx, int cy, HANDLE hdcSrc, int x1, int y1, unsigned int rop)
{
    return rop == SRCCOPY ? blit(hdc, x, y, cx, cy, hdcSrc, x1, y1, cx, cy, 0, 255) : 0;
}

int StretchBlt(HANDLE hdcDest, int xDest, int yDest, int wDest, int hDest,
               HANDLE hdcSrc, int xSrc, int ySrc, int wSrc, int hSrc, unsigned int rop)
{
    return rop == SRCCOPY ? blit(hdcDest, xDest, yDest, wDest, hDest, hdcSrc, xSrc, ySrc, wSrc, hSrc, 0, 255) : 0;
}

/* AlphaBlend of msimg32 is GdiAlphaBlend here, as in Windows. */
int GdiAlphaBlend(HANDLE hdcDest, int xDest, int yDest, int wDest, int hDest,
                  HANDLE hdcSrc, int xSrc, int ySrc, int wSrc, int hSrc, BLENDFUNCTION bf)
{
    if (bf.op != 0 /* AC_SRC_OVER */) return 0;
    return blit(hdcDest, xDest, yDest, wDest, hDest, hdcSrc, xSrc, ySrc, wSrc, hSrc, 1, bf.alpha);
}

/* PATINVERT: XORs the selected brush pattern (aligned to the DC origin) onto the rectangle. */
int PatBlt(HANDLE hdc, int x, int y, int w, int h, unsigned int rop)
{
    memdc *m = as_memdc(hdc);
    HANDLE g = graphics_of(hdc), bmp = 0;
    brush *b;
    BitmapData d;
    GpRect r;
    int i, j, temp, sx, sy;
    if (!valid(hdc) || !g || rop != PATINVERT) return 0;
    if (w < 0) { x += w; w = -w; }
    if (h < 0) { y += h; h = -h; }
    b = (brush *)(m ? m->brush : foreign_state(hdc)->brush);
    if (kind_of(b) != K_BRUSH) return 0;
    if (w == 0 || h == 0) return 1;
    bmp = source_image(hdc, x, y, w, h, &sx, &sy, &temp);
    if (!bmp) return 0;
    if (!temp) { /* a memory DC: work on a copy so the clip still applies when it is drawn back */
        HANDLE copy = 0, cg = 0;
        if (CALL(GdipCreateBitmapFromScan0)(w, h, 0, PF_32PARGB, 0, &copy) != 0) return 0;
        CALL(GdipGetImageGraphicsContext)(copy, &cg);
        CALL(GdipSetCompositingMode)(cg, 1);
        CALL(GdipDrawImageRectRectI)(cg, bmp, 0, 0, w, h, x, y, w, h, 2, 0, 0, 0);
        CALL(GdipDeleteGraphics)(cg);
        bmp = copy;
    }
    r.x = 0; r.y = 0; r.w = w; r.h = h;
    memset(&d, 0, sizeof d);
    if (CALL(GdipBitmapLockBits)(bmp, &r, 3 /* read and write */, PF_32ARGB, &d) == 0) {
        for (j = 0; j < h; j++)
            for (i = 0; i < w; i++) {
                uint32_t *p = (uint32_t *)((uint8_t *)d.scan0 + j * d.stride) + i;
                *p ^= b->px[wrap(y + j, b->h) * b->w + wrap(x + i, b->w)] & 0x00FFFFFF;
            }
        CALL(GdipBitmapUnlockBits)(bmp, &d);
    }
    {
        int oldComp = 0, lent = lend(g);
        CALL(GdipGetCompositingMode)(g, &oldComp);
        CALL(GdipSetCompositingMode)(g, 1);
        CALL(GdipDrawImageRectRectI)(g, bmp, x, y, w, h, 0, 0, w, h, 2, 0, 0, 0);
        CALL(GdipFlush)(g, 1);
        CALL(GdipSetCompositingMode)(g, oldComp);
        take_back(g, lent);
    }
    CALL(GdipDisposeImage)(bmp);
    return 1;
}
