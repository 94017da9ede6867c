/*
 * Wraps a caller's Graphics to paint 3D edges, rotated images, soft drop shadows, highlights,
 * gradient fills and gradient rings. Its static helpers build shadow masks and faded, disabled,
 * grayscale and recoloured copies of bitmaps, and convert colours among RGB, HSL and HSV. The
 * shadow, highlight and ring methods read the pixels already on the target through
 * BitmapFromGraphics, change them with GetPixel and SetPixel, and draw the result back at the same
 * place, so the background must be painted first. Colour helpers such as ColorMakeLighter and
 * AdaptColors go through RGBtoHSL and HLStoRGB_ONE. Drag rectangles are inverted straight on a
 * device context with one pattern brush cached in static state.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using FenvaVo.Shared.Win32;

namespace FenvaVo.Shared
{
    /// <summary>
    /// Holds a Graphics it did not create, and the Dispose shown here never disposes it, so the
    /// caller keeps ownership. Subclasses release their own resources by overriding Dispose(bool).
    /// </summary>
    public class DrawManager : IDisposable
    {
        /// <summary>
        /// Target of every instance drawing method; the static methods take their own Graphics or
        /// bitmap instead.
        /// </summary>
        protected Graphics m_graphics;

        public DrawManager(Graphics graphics)
        {
            m_graphics = graphics;
        }

        public void Dispose()
        {
            Dispose(true);
            // No finalizer is declared in this class; the call keeps the usual dispose pattern for
            // subclasses that add one.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Hook for subclasses; the base class has nothing to release.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
        }

        #region Operation
        /// <summary>
        /// Draws a one-pixel frame whose top and left edges use colorTopLeft and whose right and
        /// bottom edges use colorBottomRight. Both pens are disposed in nested finally blocks even
        /// if a DrawLine throws.
        /// </summary>
        public void Draw3dRect(Rectangle rect, Color colorTopLeft, Color colorBottomRight)
        {
            Pen penTopLeft = new Pen(colorTopLeft, 1);
            try
            {
                Pen penBottomRight = new Pen(colorBottomRight, 1);
                try
                {
                    // Right and Bottom lie one past the last pixel, so shrinking by one keeps the
                    // frame inside rect. For (0, 0, 10, 5) the lines run on columns 0 and 9 and
                    // rows 0 and 4.
                    rect.Width = rect.Width - 1;
                    rect.Height = rect.Height - 1;

                    m_graphics.DrawLine(penTopLeft, rect.Left, rect.Top, rect.Left, rect.Bottom);
                    m_graphics.DrawLine(penTopLeft, rect.Left, rect.Top, rect.Right, rect.Top);

                    // The top-right and bottom-left corner pixels are each covered by one line of
                    // each pen. These two lines are drawn second, so those corners end up in
                    // colorBottomRight.
                    m_graphics.DrawLine(penBottomRight, rect.Right, rect.Top, rect.Right, rect.Bottom);
                    m_graphics.DrawLine(penBottomRight, rect.Left, rect.Bottom, rect.Right, rect.Bottom);
                }
                finally
                {
                    if (penBottomRight != null) ((IDisposable)penBottomRight).Dispose();
                }
            }
            finally
            {
                if (penTopLeft != null) ((IDisposable)penTopLeft).Dispose();
            }
        }
        /// <summary>
        /// Draws image turned a quarter turn into rectDst, pixel by pixel. The source's columns
        /// become rows, so image must be at least rectDst.Height wide and rectDst.Width tall.
        /// </summary>
        public void DrawImageRotated(Rectangle rectDst, Bitmap image, [MarshalAs(UnmanagedType.U1)]bool clockwise)
        {
            int x;
            int y;
            // Scratch bitmap exactly the size of rectDst, so DrawImage below copies it without
            // scaling; it is disposed in the finally block.
            Bitmap bitmap = new Bitmap(rectDst.Width, rectDst.Height);
            try
            {
                for (y = 0; y < rectDst.Height; ++y)
                {
                    for (x = 0; x < rectDst.Width; ++x)
                    {
                        int x3;
                        int y3 = y;
                        if (clockwise)
                        {
                            x3 = rectDst.Width - 1 - x;
                        }
                        else
                        {
                            x3 = x;
                            // Counter-clockwise reads source column rectDst.Height - 1 - y, row x.
                            // Example: with rectDst 3 wide and 2 tall, destination (0, 0) reads
                            // source column 1, row 0.
                            y3 = rectDst.Height - 1 - y;
                        }
                        // Destination (x, y) takes source column y3, row x3. Example: with rectDst
                        // 3 wide and clockwise, x 0 reads source row 2.
                        bitmap.SetPixel(x, y, image.GetPixel(y3, x3));
                    }
                }
                m_graphics.DrawImage(bitmap, rectDst);
            }
            finally
            {
                if (bitmap != null) ((IDisposable)bitmap).Dispose();
            }
        }
        /// <summary>
        /// Returns true whether or not anything was drawn. Both strips are captured from the screen
        /// before either is drawn, so the corner square where they overlap is not darkened twice;
        /// the bottom strip is drawn last and decides that square.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool DrawShadow(Rectangle rect, int nDepth, int iMinBrightness, int iMaxBrightness, Color colorBase)
        {
            if (nDepth != 0 && !rect.IsEmpty)
            {
                // With horz false, PrepareShadowBitmap builds the strip along the right edge, at
                // (Right - 1, Top) and nDepth + 1 by Height + nDepth in size. The strip built with
                // horz true runs along the bottom edge.
                Bitmap horzRight = PrepareShadowBitmap(m_graphics, nDepth, rect, false, iMinBrightness, iMaxBrightness, colorBase);
                Bitmap vertBottom;
                vertBottom = PrepareShadowBitmap(m_graphics, nDepth, rect, true, iMinBrightness, iMaxBrightness, colorBase);
                // Each strip goes back exactly where it was captured, so only its blended pixels
                // change what was on screen.
                Rectangle rectHorz = new Rectangle(rect.Right - 1, rect.Top, horzRight.Width, horzRight.Height);
                m_graphics.DrawImage(horzRight, rectHorz);
                Rectangle rectVert = new Rectangle(rect.Left, rect.Bottom - 1, vertBottom.Width, vertBottom.Height);
                m_graphics.DrawImage(vertBottom, rectVert);
                if (horzRight != null)
                    ((IDisposable)horzRight).Dispose();
                if (vertBottom != null)
                    ((IDisposable)vertBottom).Dispose();
                return true;
            }
            return true;
        }
        /// <summary>
        /// Captures the screen pixels under one shadow strip and blends them toward colorBase with
        /// a round falloff kernel. Returns null when nDepth is 0, rect is empty or the capture
        /// gives null; otherwise the caller owns and must dispose the bitmap.
        /// </summary>
        public static Bitmap PrepareShadowBitmap(Graphics grph, int nDepth, Rectangle rect, [MarshalAs(UnmanagedType.U1)]bool horz, int iMinBrightness, int iMaxBrightness, Color colorBase)
        {
            if (nDepth == 0 || rect.IsEmpty)
            {
                return null;
            }

            Rectangle rectBitmap = default(Rectangle);
            if (horz)
            {
                // Bottom strip: it starts at rect.Left, one row above Bottom, and reaches nDepth
                // pixels past Right. With rect 100 by 40 and nDepth 4 it is 104 by 5.
                rectBitmap = new Rectangle(rect.Left, rect.Bottom - 1, rect.Width + nDepth, nDepth + 1);
            }
            else
            {
                // Right strip: it starts one column left of Right and reaches nDepth rows below
                // Bottom. With rect 100 by 40 and nDepth 4 it is 5 by 44.
                rectBitmap = new Rectangle(rect.Right - 1, rect.Top, nDepth + 1, rect.Height + nDepth);
            }

            Bitmap bitmap = BitmapFromGraphics(grph, rectBitmap);
            if (bitmap == null)
            {
                return null;
            }
            // The kernel side is 2·min(nDepth, 3) + 1. Depth 1 gives 3, depth 2 gives 5, and any
            // depth of 3 or more gives 7, so the radius stays at 3 or less.
            int nSize = ((nDepth >= 3)
                        ? 3
                        : nDepth) * 2 + 1; // matrix size
            int nCount = nSize * nSize;
            double[] pData = new double[nCount];
            // Brightness percentages become blend weights by subtracting them from 100. Brightness
            // 100 means weight 0 (pixel kept) and brightness 0 means weight 1 (pixel replaced by
            // colorBase).
            double max = (double)(100 - iMaxBrightness) / 100;
            double min = (double)(100 - iMinBrightness) / 100;
            double dblBrightnessDiff = max - min;

            const double dblLogLimit_2 = 0.75;
            int nRadius = nSize / 2;
            // Only cells whose squared distance from the kernel centre is at most nCount / 4 get a
            // weight; the rest stay 0 and leave their pixels untouched. For a 7×7 kernel the limit
            // is 12.25, so (3, 1) at 10 is kept and (3, 2) at 13 is not.
            double dblLog_2 = ((double)(nCount)) / 4; // Log limit 2
            int nOffs = 0;
            for (int y = -nRadius; y <= nRadius; y++)
            {
                double d2 = y * y;
                for (int x = -nRadius; x <= nRadius; x++)
                {
                    double sum2 = x * x + d2;
                    if (sum2 <= dblLog_2)
                    {
                        // The weight falls off as exp(-2·d² / (limit·0.75)), scaled from min
                        // toward max, then clamped by Math.Max with min and Math.Min with max.
                        // Example: iMinBrightness 100 and iMaxBrightness 75 give min 0 and max
                        // 0.25; the centre gets 0.25 and a cell at the limit about 0.017.
                        double data = Math.Exp(sum2 / dblLog_2 / dblLogLimit_2 * -2) * dblBrightnessDiff + min;
                        // Stored row-major: kernel cell (x, y) lands at (y + nRadius)·nSize + x +
                        // nRadius.
                        pData[nOffs + x + nRadius] = Math.Min(max, Math.Max(data, min));
                    }
                }
                nOffs += nSize;
            }

            int iWidth = bitmap.Width;
            int iHeight = bitmap.Height;
            // Each blend below computes pixel·(1 − a) + a·colorBase per channel and truncates. a =
            // 0 keeps the pixel and a = 1 gives colorBase. FromArgb with three arguments makes
            // every written pixel opaque.
            int nR = colorBase.R;
            int nG = colorBase.G;
            int nB = colorBase.B;
            double dblR = nR;
            double dblG = nG;
            double dblB = nB;

            if (horz)
            {
                // The first nDepth columns are never touched, which moves the shadow to the right
                // of rect.Left. Columns nDepth to nDepth + nRadius − 1 take the kernel's left
                // columns, and the last nRadius columns take its right columns, counted in from
                // the edge. Every column between takes the kernel's centre column.
                int nCenterBeg = nDepth + nRadius;
                int nCenterEnd = iWidth - nRadius;
                if (0 < nRadius)
                { // bottom rows
                    // Works upward from the last row using the kernel's bottom rows. Example:
                    // nDepth 4 gives nRadius 3 and a 5-row strip, so rows 4, 3 and 2 use kernel
                    // rows 6, 5 and 4.
                    int nRow = iHeight - 1;
                    int nRowOffs = (nSize - 1) * nSize;
                    for (int nStep = 0; nStep < nRadius; nStep++)
                    {
                        for (int i = 0; i < nRadius; i++)
                        {
                            double dblAlpha = pData[nRowOffs + i];
                            Color clrPix = bitmap.GetPixel(nDepth + i, nRow);
                            bitmap.SetPixel(nDepth + i, nRow, System.Drawing.Color.FromArgb(
                                (int)(clrPix.R * (1 - dblAlpha) + dblAlpha * dblR),
                                (int)(clrPix.G * (1 - dblAlpha) + dblAlpha * dblG),
                                (int)(clrPix.B * (1 - dblAlpha) + dblAlpha * dblB)));

                            dblAlpha = pData[nRowOffs + nSize - 1 - i];
                            clrPix = bitmap.GetPixel(iWidth - 1 - i, nRow);
                            bitmap.SetPixel(iWidth - 1 - i, nRow, System.Drawing.Color.FromArgb(
                                (int)(clrPix.R * (1 - dblAlpha) + dblAlpha * dblR),
                                (int)(clrPix.G * (1 - dblAlpha) + dblAlpha * dblG),
                                (int)(clrPix.B * (1 - dblAlpha) + dblAlpha * dblB)));
                        }

                        double dblCenter = pData[nRowOffs + nRadius];
                        for (int nX = nCenterBeg; nX < nCenterEnd; nX++)
                        {
                            Color clrPix = bitmap.GetPixel(nX, nRow);
                            bitmap.SetPixel(nX, nRow, System.Drawing.Color.FromArgb(
                                (int)(clrPix.R * (1 - dblCenter) + dblCenter * dblR),
                                (int)(clrPix.G * (1 - dblCenter) + dblCenter * dblG),
                                (int)(clrPix.B * (1 - dblCenter) + dblCenter * dblB)));
                        }

                        nRow--;
                        nRowOffs -= nSize;
                    }
                }

                int nCenterHeight;
                // Rows above the faded bottom band all use the kernel's middle row; in the example
                // above, rows 0 and 1 get kernel row 3.
                nCenterHeight = iHeight - nRadius;

                if (nCenterHeight > 0)
                { // Center rows:
                    int nRowOffs = nRadius * nSize;
                    for (int nRow = 0; nRow < nCenterHeight; nRow++)
                    {
                        for (int i = 0; i < nRadius; i++)
                        {
                            double dblAlpha = pData[nRowOffs + i];
                            Color clrPix = bitmap.GetPixel(nDepth + i, nRow);
                            bitmap.SetPixel(nDepth + i, nRow, System.Drawing.Color.FromArgb(
                                (int)(clrPix.R * (1 - dblAlpha) + dblAlpha * dblR),
                                (int)(clrPix.G * (1 - dblAlpha) + dblAlpha * dblG),
                                (int)(clrPix.B * (1 - dblAlpha) + dblAlpha * dblB)));

                            dblAlpha = pData[nRowOffs + nSize - 1 - i];
                            clrPix = bitmap.GetPixel(iWidth - 1 - i, nRow);
                            bitmap.SetPixel(iWidth - 1 - i, nRow, System.Drawing.Color.FromArgb(
                                (int)(clrPix.R * (1 - dblAlpha) + dblAlpha * dblR),
                                (int)(clrPix.G * (1 - dblAlpha) + dblAlpha * dblG),
                                (int)(clrPix.B * (1 - dblAlpha) + dblAlpha * dblB)));
                        }

                        double dblCenter = pData[nRowOffs + nRadius];
                        for (int nX = nCenterBeg; nX < nCenterEnd; nX++)
                        {
                            Color clrPix = bitmap.GetPixel(nX, nRow);
                            bitmap.SetPixel(nX, nRow, System.Drawing.Color.FromArgb(
                                (int)(clrPix.R * (1 - dblCenter) + dblCenter * dblR),
                                (int)(clrPix.G * (1 - dblCenter) + dblCenter * dblG),
                                (int)(clrPix.B * (1 - dblCenter) + dblCenter * dblB)));
                        }
                    }
                }
            }
            else
            {
                if (0 < nRadius)
                { // top and bottom corners on the right side
                    // In the right strip the first nDepth rows are never touched, which pushes the
                    // shadow below rect.Top. Here the top and bottom nRadius rows of the rightmost
                    // nRadius columns fade with the kernel's upper and lower corners.
                    int nTop = nDepth;
                    int nBottom = iHeight - 1;
                    int nTopOffs = 0;
                    int nBottomOffs = (nSize - 1) * nSize;
                    // Each step moves the top row down and the bottom row up together, walking
                    // kernel rows 0, 1, 2 from the top and the last rows back from the bottom.
                    // Kernel columns are read from the right edge inward, matching the pixel
                    // columns.
                    for (int nStep = 0; nStep < nRadius; nStep++)
                    {
                        for (int i = 0; i < nRadius; i++)
                        {
                            int nX = iWidth - 1 - i;

                            double dblAlpha = pData[nTopOffs + nSize - 1 - i];
                            Color clrPix = bitmap.GetPixel(nX, nTop);
                            bitmap.SetPixel(nX, nTop, System.Drawing.Color.FromArgb(
                                (int)(clrPix.R * (1 - dblAlpha) + dblAlpha * dblR),
                                (int)(clrPix.G * (1 - dblAlpha) + dblAlpha * dblG),
                                (int)(clrPix.B * (1 - dblAlpha) + dblAlpha * dblB)));

                            dblAlpha = pData[nBottomOffs + nSize - 1 - i];
                            clrPix = bitmap.GetPixel(nX, nBottom);
                            bitmap.SetPixel(nX, nBottom, System.Drawing.Color.FromArgb(
                                (int)(clrPix.R * (1 - dblAlpha) + dblAlpha * dblR),
                                (int)(clrPix.G * (1 - dblAlpha) + dblAlpha * dblG),
                                (int)(clrPix.B * (1 - dblAlpha) + dblAlpha * dblB)));
                        }

                        nTop++;
                        nBottom--;
                        nTopOffs += nSize;
                        nBottomOffs -= nSize;
                    }
                }

                // Rows between the two corner bands: their rightmost nRadius columns use the
                // kernel's middle row, read from its right end. nStillToDo is the first row of the
                // bottom band.
                int nStillToDo = iHeight - nRadius;
                int nCenterOffs = nRadius * nSize;
                for (int nRow = nDepth + nRadius; nRow < nStillToDo; nRow++)
                {
                    for (int i = 0; i < nRadius; i++)
                    {
                        int nX = iWidth - 1 - i;
                        double dblAlpha = pData[nCenterOffs + nSize - 1 - i];
                        Color clrPix = bitmap.GetPixel(nX, nRow);
                        bitmap.SetPixel(nX, nRow, System.Drawing.Color.FromArgb(
                            (int)(clrPix.R * (1 - dblAlpha) + dblAlpha * dblR),
                            (int)(clrPix.G * (1 - dblAlpha) + dblAlpha * dblG),
                            (int)(clrPix.B * (1 - dblAlpha) + dblAlpha * dblB)));
                    }
                }

                // Columns left of the fading right edge get the kernel's centre column. Example:
                // nDepth 4 gives a 5-wide strip and nRadius 3, so columns 0 and 1 use the centre
                // column while columns 4, 3 and 2 take kernel columns 6, 5 and 4.
                int nColumns = iWidth - nRadius;
                if (0 < nColumns)
                {
                    if (0 < nRadius)
                    { // top and bottom rows, left of the corners
                        int nTop = nDepth;
                        int nBottom = iHeight - 1;
                        // Offsets start at the middle cell of the kernel's first and last rows,
                        // then step one row inward per pass.
                        int nTopOffs = nRadius;
                        int nBottomOffs = (nSize - 1) * nSize + nRadius;
                        for (int nStep = 0; nStep < nRadius; nStep++)
                        {
                            double dblTop = pData[nTopOffs];
                            double dblBottom = pData[nBottomOffs];
                            for (int nX = nColumns - 1; nX >= 0; nX--)
                            {
                                Color clrPix = bitmap.GetPixel(nX, nTop);
                                bitmap.SetPixel(nX, nTop, System.Drawing.Color.FromArgb(
                                    (int)(clrPix.R * (1 - dblTop) + dblTop * dblR),
                                    (int)(clrPix.G * (1 - dblTop) + dblTop * dblG),
                                    (int)(clrPix.B * (1 - dblTop) + dblTop * dblB)));

                                clrPix = bitmap.GetPixel(nX, nBottom);
                                bitmap.SetPixel(nX, nBottom, System.Drawing.Color.FromArgb(
                                    (int)(clrPix.R * (1 - dblBottom) + dblBottom * dblR),
                                    (int)(clrPix.G * (1 - dblBottom) + dblBottom * dblG),
                                    (int)(clrPix.B * (1 - dblBottom) + dblBottom * dblB)));
                            }

                            nTop++;
                            nBottom--;
                            nTopOffs += nSize;
                            nBottomOffs -= nSize;
                        }
                    }

                    // (nSize + 1)·nRadius is the index of the kernel's centre cell; its weight
                    // covers the whole middle block of the strip.
                    double dblCenter = pData[(nSize + 1) * nRadius];
                    for (int nRow = nRadius + nDepth; nRow < nStillToDo; nRow++)
                    {
                        for (int nX = nColumns - 1; nX >= 0; nX--)
                        {
                            Color clrPix = bitmap.GetPixel(nX, nRow);
                            bitmap.SetPixel(nX, nRow, System.Drawing.Color.FromArgb(
                                (int)(clrPix.R * (1 - dblCenter) + dblCenter * dblR),
                                (int)(clrPix.G * (1 - dblCenter) + dblCenter * dblG),
                                (int)(clrPix.B * (1 - dblCenter) + dblCenter * dblB)));
                        }
                    }
                }
            }

            // The blended pixels stay in the bitmap; DrawShadow draws it back at the strip's
            // position.
            return bitmap;
        }

        /// <summary>
        /// Builds a square 32-bit mask with a radial falloff: alpha holds the weight, and the
        /// colour channels hold a quarter of clrBase scaled by that weight. Returns null when
        /// nDepth is 0 or when creation or locking fails; the caller owns the bitmap.
        /// </summary>
        public static Bitmap PrepareShadowMask(int nDepth, Color clrBase, int iMinBrightness, int iMaxBrightness)
        {
            if (nDepth == 0)
            {
                return null;
            }

            Bitmap bitmap;
            // Here the side is 2·max(nDepth, 3) + 1, so it is never below 7: depth 2 gives 7 and
            // depth 5 gives 11.
            int nSize = ((nDepth >= 3)
                        ? nDepth
                        : 3) * 2 + 1; // matrix size
            double dblBrightness;
            int nCount = nSize * nSize;
            int nBufSize = nCount;
            IntPtr pBuf;
            int nAddrCounter;
            BitmapData data;
            const int nBytesPerPix = 4; // 32 BPP
            int nBytesInMatrix = nBufSize << 2;
            pBuf = GlobalUtils.CreateBitmap_32(new Size(nSize, nSize), IntPtr.Zero);

            if (pBuf == IntPtr.Zero)
            { // Failed to allocate mem.
                return null;
            }
            IntPtr pBits;

            // The GDI handle is deleted as soon as the Bitmap has been built from it.
            bitmap = System.Drawing.Image.FromHbitmap(pBuf);
            Win32API.DeleteObject(pBuf);
            if (bitmap == null)
            {
                return null;
            }
            Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            data = bitmap.LockBits(rect, ImageLockMode.ReadWrite, bitmap.PixelFormat);
            if (data == null)
            {
                return null;
            }
            double[] pData = new double[nBufSize];
            double min, max;
            // Unlike PrepareShadowBitmap, the percentages are used directly as weights, and the
            // falloff has no 0.75 factor: exp(-2·d² / limit).
            min = (double)iMinBrightness / 100;
            max = (double)iMaxBrightness / 100;
            double dblBrightnessDiff = max - min;

            int r = nSize / 2;
            // For depth 3 (49 cells) the limit is 12.25. With iMinBrightness 0 and iMaxBrightness
            // 100, the centre weight is 1 and a cell right at the limit gets exp(-2), about 0.135.
            // Cells outside the limit stay 0, so their alpha byte is 0.
            double dblLimit = nCount * 0.25;
            nAddrCounter = 0;
            for (int j = -r; j <= r; ++j)
            {
                double dblSquareJ = j * j;
                for (int i = -r; i <= r; ++i)
                {
                    double dblBufTemp = i * i + dblSquareJ; // temporary buffer
                    dblBrightness = 0;
                    if (dblBufTemp <= dblLimit)
                    {
                        dblBrightness = Math.Min(max, Math.Max(Math.Exp(dblBufTemp / dblLimit * -2) * dblBrightnessDiff + min, min));
                    }

                    pData[nAddrCounter++] = dblBrightness;
                }
            }

            // Each base channel is cut to a quarter, so a full-weight pixel of base (200, 100, 40)
            // becomes bytes B 10, G 25, R 50 and alpha 255.
            double dblRed = clrBase.R * 0.25;
            double dblGreen = clrBase.G * 0.25;
            double dblBlue = clrBase.B * 0.25;

            byte[] pBytes = new byte[nBytesInMatrix];
            nAddrCounter = 0;
            for (int d = 0; d < nBufSize; d++)
            {
                // Each pixel takes four bytes, written blue, green, red, alpha; & 0xFF keeps the
                // low byte of the truncated value.
                pBytes[nAddrCounter] = (byte)((uint)(pData[d] * dblBlue) & 0xFF);
                pBytes[nAddrCounter + 1] = (byte)((uint)(pData[d] * dblGreen) & 0xFF);
                pBytes[nAddrCounter + 2] = (byte)((uint)(pData[d] * dblRed) & 0xFF);
                pBytes[nAddrCounter + 3] = (byte)((uint)(pData[d] * 255) & 0xFF);
                nAddrCounter += nBytesPerPix;
            }
            pBits = data.Scan0;

            // A 32-bit row needs no padding, so the rows are contiguous at nSize·4 bytes each and
            // the whole matrix can be copied in one block starting at Scan0.
            Marshal.Copy(pBytes, 0, pBits, nBytesInMatrix);
            bitmap.UnlockBits(data);

            return bitmap;
        }
        /// <summary>
        /// Builds the same mask as PrepareShadowMask, written into a DIB section and returned as a
        /// GDI bitmap handle, which the caller must delete. Returns IntPtr.Zero for nDepth 0.
        /// </summary>
        public static IntPtr PrepareShadowMaskEx(int nDepth, Color clrBase, int iMinBrightness, int iMaxBrightness)
        {
            if (nDepth == 0)
            {
                return IntPtr.Zero;
            }

            int nSize = ((nDepth >= 3)
                         ? nDepth
                         : 3) * 2 + 1;  // matrix size
            double dblBrightness;
            int nCount = nSize * nSize;
            int nBufSize = nCount;
            const int nBytesPerPix = 4;
            byte[] pData;
            int nAddrCounter;
            int nBytesInMatrix = nBufSize << 2;
            IntPtr pBits;
            BITMAPINFOHEADER m_biBitmapInfoHeader = default(BITMAPINFOHEADER);
            Size sizeImage = new Size(nSize, nSize);
            Size size = sizeImage;
            // 40 is the size of BITMAPINFOHEADER. A positive height makes a bottom-up DIB, but the
            // kernel is symmetric, so row order does not matter.
            m_biBitmapInfoHeader.biSize = 40;
            m_biBitmapInfoHeader.biWidth = size.Width;
            m_biBitmapInfoHeader.biHeight = size.Height;
            m_biBitmapInfoHeader.biPlanes = 1;
            m_biBitmapInfoHeader.biBitCount = 8 * nBytesPerPix;
            m_biBitmapInfoHeader.biCompression = 0;

            IntPtr pbmi;
            pbmi = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(BITMAPINFOHEADER)));
            Marshal.StructureToPtr(m_biBitmapInfoHeader, pbmi, true);
            IntPtr ppvBits;
            // Unmanaged cell that CreateDIBSection fills with the address of the pixel memory; it
            // is read back with ReadIntPtr and freed before returning.
            ppvBits = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
            IntPtr phSection;
            phSection = IntPtr.Zero;
            IntPtr retHandle;
            retHandle = Win32API.CreateDIBSection(IntPtr.Zero, pbmi, 0, ppvBits, phSection, 0);

            double dblMin;
            double dblMax;
            double[] pBuf = new double[nBufSize];
            dblMin = (double)iMinBrightness / 100;
            dblMax = (double)iMaxBrightness / 100;
            double dblBrightnessDiff = dblMax - dblMin;

            int r = nSize / 2;
            double dblLimit = nCount * 0.25;
            nAddrCounter = 0;
            for (int j = -r; j <= r; ++j)
            {
                double dblSquareJ = j * j;
                for (int i = -r; i <= r; ++i)
                {
                    double dblBufTemp = i * i + dblSquareJ; // temporary buffer
                    dblBrightness = 0;
                    if (dblBufTemp <= dblLimit)
                    {
                        dblBrightness = Math.Min(dblMax, Math.Max(Math.Exp(dblBufTemp / dblLimit * -2) * dblBrightnessDiff + dblMin, dblMin));
                    }
                    pBuf[nAddrCounter++] = dblBrightness;
                }
            }

            double dblRed = clrBase.R * 0.25;
            double dblGreen = clrBase.G * 0.25;
            double dblBlue = clrBase.B * 0.25;
            pData = new byte[nBytesInMatrix];
            pBits = Marshal.ReadIntPtr(ppvBits, 0);
            Marshal.Copy(pBits, pData, 0, nBytesInMatrix);

            nAddrCounter = 0;
            for (int d = 0; d < nBufSize; d++)
            {
                pData[nAddrCounter] = (byte)((uint)(pBuf[d] * dblBlue) & 0xFF);
                pData[nAddrCounter + 1] = (byte)((uint)(pBuf[d] * dblGreen) & 0xFF);
                pData[nAddrCounter + 2] = (byte)((uint)(pBuf[d] * dblRed) & 0xFF);
                pData[nAddrCounter + 3] = (byte)((uint)(pBuf[d] * 255) & 0xFF);
                nAddrCounter += nBytesPerPix;
            }
            // Writes straight into the DIB section's memory, which belongs to the returned handle.
            // The two HGlobal blocks are only scratch and are freed here.
            Marshal.Copy(pData, 0, pBits, nBytesInMatrix);
            Marshal.FreeHGlobal(ppvBits);
            Marshal.FreeHGlobal(pbmi);
            return retHandle;
        }
        /// <summary>
        /// Draws an octagon whose corners are cut diagonally by ellipseSize, not rounded with arcs.
        /// Example: rect (0, 0, 20, 10) with ellipseSize (3, 2) gives (3,0), (16,0), (19,2),
        /// (19,7), (16,9), (3,9), (0,7), (0,2).
        /// </summary>
        public static void DrawRoundedRect(Graphics grph, Pen pen, Rectangle rect, Size ellipseSize)
        {
            Point[] pts = new Point[8];
            int yoffs0;
            yoffs0 = rect.Left + ellipseSize.Width;
            Point ptX1Y0 = new Point(yoffs0, rect.Top);
            pts[0] = ptX1Y0;
            int Xoffs;
            // The right and bottom edges sit on Right − 1 and Bottom − 1, so the outline stays
            // inside rect.
            Xoffs = -1 - ellipseSize.Width;
            Point ptX2Y0 = new Point(rect.Right + Xoffs, rect.Top);
            pts[1] = ptX2Y0;
            int yoffs;
            yoffs = rect.Top + ellipseSize.Height;
            Point ptX3Y1 = new Point(rect.Right - 1, yoffs);
            pts[2] = ptX3Y1;
            int offset_y;
            offset_y = -1 - ellipseSize.Height;
            Point ptX3Y0 = new Point(rect.Right - 1, rect.Bottom + offset_y);
            pts[3] = ptX3Y0;
            int Diff;
            Diff = -1 - ellipseSize.Width;
            Point ptX2Yn = new Point(rect.Right + Diff, rect.Bottom - 1);
            pts[4] = ptX2Yn;
            Point ptX1Yn = new Point(rect.Left + ellipseSize.Width, rect.Bottom - 1);
            pts[5] = ptX1Yn;
            int offset_y0;
            offset_y0 = -1 - ellipseSize.Height;
            Point ptX0Yn = new Point(rect.Left, rect.Bottom + offset_y0);
            pts[6] = ptX0Yn;
            Point ptX0Y1 = new Point(rect.Left, rect.Top + ellipseSize.Height);
            pts[7] = ptX0Y1;

            grph.DrawPolygon(pen, pts);
        }
        /// <summary>
        /// Lightens, darkens or scales the pixels already painted in rect. Returns true without
        /// drawing when nPercentage is 100, when rect has no area, or when
        /// GlobalSettings.BitsPerPixel is 8 or less. Returns false only when the capture gives
        /// null.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool HighlightRect(Rectangle rect, int nPercentage, Color clrTransparent, Color clrBtnHighlight)
        {
            if (nPercentage == 100)
            {
                return true;
            }
            if ((rect.Height > 0) && (rect.Width > 0))
            {
                if (GlobalSettings.BitsPerPixel <= 8)
                {
                    return true;
                }

                int iColumn;
                int iRow;
                Bitmap bitmap;
                Color clrSrc;
                double dblAlphaRed;

                bitmap = BitmapFromGraphics(m_graphics, rect);
                if (bitmap == null)
                {
                    return false;
                }
                iColumn = 0;
                if (0 < rect.Width)
                {
                    do
                    {
                        iRow = 0;
                        if (0 < rect.Height)
                        {
                            Color clr;
                            do
                            {
                                clrSrc = bitmap.GetPixel(iColumn, iRow);
                                clr = clrSrc;
                                // Pixels equal to clrTransparent keep their value, so a keyed
                                // background is not tinted.
                                if (clrSrc != clrTransparent)
                                {
                                    if (nPercentage == -1)
                                    { // Lighten or darken
                                        // Moves each channel halfway toward clrBtnHighlight using
                                        // integer division: a pixel channel of 100 moving toward
                                        // 255 gains 77 and becomes 177.
                                        int nRed = (clrBtnHighlight.R - clr.R) / 2;
                                        int nGreen = (clrBtnHighlight.G - clr.G) / 2;
                                        int nBlue = (clrBtnHighlight.B - clr.B) / 2;

                                        clr = System.Drawing.Color.FromArgb(
                                            System.Math.Min(255, clr.R + nRed),
                                            System.Math.Min(255, clr.G + nGreen),
                                            System.Math.Min(255, clr.B + nBlue));
                                    }
                                    else
                                    {
                                        // Any other percentage scales the channels. At 120, a
                                        // channel of 100 becomes 120 and a channel of 0 becomes
                                        // 51, because PixelAlpha lifts zero channels when the
                                        // factor exceeds 1.
                                        dblAlphaRed = nPercentage * 0.01;
                                        clr = PixelAlpha(clr, dblAlphaRed,
                                                                    dblAlphaRed,
                                                                        dblAlphaRed);
                                    }
                                    bitmap.SetPixel(iColumn, iRow, clr);
                                }
                                iRow++;
                            } while (iRow < rect.Height);
                        }
                        iColumn++;
                    } while (iColumn < rect.Width);
                }

                // The capture has the same size as rect, so the result lands exactly on the pixels
                // it came from.
                Rectangle rectHighlighted = new Rectangle(rect.X, rect.Y, bitmap.Width, bitmap.Height);
                m_graphics.DrawImage(bitmap, rectHighlighted);
                ((IDisposable)bitmap).Dispose();
                return true;
            }
            return true;
        }
        /// <summary>
        /// Fills region within the current clip and puts the old clip back afterwards. A copy of
        /// the region is clipped, so the caller's region object (a tab's hit region) stays whole.
        /// </summary>
        public void FillGradient(Region region, Color colorStart, Color colorFinish, [MarshalAs(UnmanagedType.U1)]bool bHorz)
        {
            if (region != null)
            {
                Region oldRegion;
                // The current clip is saved so it can be restored after the fill. The clone is
                // intersected with it, so the fill stays inside the clip that was already set.
                oldRegion = m_graphics.Clip;
                region = region.Clone();
                region.Intersect(oldRegion);
                m_graphics.Clip = region;
                if (colorStart == colorFinish)
                {
                    SolidBrush solidBrush = new SolidBrush(colorStart);
                    try
                    {
                        m_graphics.FillRegion(solidBrush, region);
                    }
                    finally
                    {
                        if (solidBrush != null) ((IDisposable)solidBrush).Dispose();
                    }
                }
                else
                {
                    Rectangle rect;
                    // A gradient is laid over the region's bounds and the clip trims it to the
                    // region's shape. Rectangle.Ceiling rounds X, Y, width and height each up, so
                    // (2.3, 4.6, 10.2, 3.1) becomes (3, 5, 11, 4).
                    rect = Rectangle.Ceiling(region.GetBounds(m_graphics));
                    FillGradient(rect, colorStart, colorFinish, bHorz);
                }

                m_graphics.Clip = oldRegion;
                region.Dispose();
            }
        }
        // bHorz - gradient direction
        public void FillGradient(Rectangle rect, Color colorStart, Color colorFinish, [MarshalAs(UnmanagedType.U1)]bool bHorz, int startFlatPercentage, int endFlatPercentage)
        {
            // Adds flat bands before the gradient. startFlatPercentage and endFlatPercentage are
            // shares of the height when bHorz is true and of the width otherwise. With both at
            // zero, the plain overload does all the work.
            if (startFlatPercentage == 0 && endFlatPercentage == 0)
            {
                FillGradient(rect, colorStart, colorFinish, bHorz);
                return;
            }

            int nFlatOffsetStart;
            int nFlatOffsetEnd;

            // Equal colours give one solid fill of the whole rect; the band percentages play no
            // part then.
            if (colorStart == colorFinish)
            {
                SolidBrush br2 = new SolidBrush(colorStart);
                try
                {
                    m_graphics.FillRectangle(br2, rect);
                }
                finally
                {
                    if (br2 != null) ((IDisposable)br2).Dispose();
                }
            }
            else
            {
                if (rect.Width <= 0 || rect.Height <= 0)
                {
                    return;
                }

                nFlatOffsetStart = 0;
                nFlatOffsetEnd = 0;
                // Negative percentages count as 0. Integer division truncates: 33 percent of a
                // height of 10 is 3.
                if (startFlatPercentage > 0)
                {
                    nFlatOffsetStart = bHorz
                                                ? rect.Height * startFlatPercentage / 100
                                                : rect.Width * startFlatPercentage / 100;
                }
                if (endFlatPercentage > 0)
                {
                    nFlatOffsetEnd = bHorz ? rect.Height * endFlatPercentage / 100 : rect.Width * endFlatPercentage / 100;
                }

                // If the two bands together are longer than the rect, nothing at all is drawn.
                if (nFlatOffsetStart + nFlatOffsetEnd > rect.Width && !bHorz ||
                    nFlatOffsetStart + nFlatOffsetEnd > rect.Height && bHorz != false)
                {
                    return;
                }
                if (nFlatOffsetStart > 0)
                {
                    // Example with bHorz, height 100, start 10 and end 20: rows 0–9 are filled
                    // flat with colorFinish and the last 20 rows with colorStart. The 70 rows
                    // between get the gradient from colorFinish at the top to colorStart at the
                    // bottom.
                    Rectangle rectFlat = rect;
                    if (!bHorz)
                    {
                        rectFlat.Width = nFlatOffsetStart;

                        rect.X = rect.X + nFlatOffsetStart;
                        rect.Width = rect.Width - nFlatOffsetStart;
                    }
                    else
                    {
                        rectFlat.Height = nFlatOffsetStart;

                        rect.Y = rect.Y + nFlatOffsetStart;
                        rect.Height = rect.Height - nFlatOffsetStart;
                    }
                    // Each band takes the color of the gradient end it joins; see the swap below.
                    SolidBrush br3 = new SolidBrush(bHorz ? colorFinish : colorStart);
                    try
                    {
                        m_graphics.FillRectangle(br3, rectFlat);
                    }
                    finally
                    {
                        if (br3 != null) ((IDisposable)br3).Dispose();
                    }
                }

                if (nFlatOffsetEnd > 0)
                {
                    Rectangle rectFlat = rect;
                    if (!bHorz)
                    {
                        rectFlat.X = rect.Right - nFlatOffsetEnd;
                        rectFlat.Width = nFlatOffsetEnd;

                        rect.Width = rect.Width - nFlatOffsetEnd;
                    }
                    else
                    {
                        rectFlat.Y = rect.Bottom - nFlatOffsetEnd;
                        rectFlat.Height = nFlatOffsetEnd;

                        rect.Height = rect.Height - nFlatOffsetEnd;
                    }

                    SolidBrush br = new SolidBrush(bHorz ? colorStart : colorFinish);
                    try
                    {
                        m_graphics.FillRectangle(br, rectFlat);
                    }
                    finally
                    {
                        if (br != null) ((IDisposable)br).Dispose();
                    }
                }
                // Bands that exactly fill the rect leave it empty, and the brush would throw.
                if (rect.Width <= 0 || rect.Height <= 0)
                {
                    return;
                }

                // bHorz true gives a vertical run from colorFinish at the top to colorStart at the
                // bottom; bHorz false runs left to right from colorStart to colorFinish.
                LinearGradientMode mode;
                Color colorFrom = colorStart;
                Color colorTo = colorFinish;
                if (!bHorz)
                {
                    mode = LinearGradientMode.Horizontal;
                }
                else
                {
                    mode = LinearGradientMode.Vertical;
                    colorFrom = colorFinish;
                    colorTo = colorStart;
                }

                LinearGradientBrush brush = new LinearGradientBrush(rect, colorFrom, colorTo, mode);
                try
                {
                    m_graphics.FillRectangle(brush, rect);
                }
                finally
                {
                    if (brush != null) ((IDisposable)brush).Dispose();
                }
            }
        }

        /// <summary>
        /// Uses the same colour mapping as above, without flat bands. Equal colours are filled
        /// solid even when rect is empty, but a gradient is skipped for a rect with no area because
        /// LinearGradientBrush cannot be built from it.
        /// </summary>
        public void FillGradient(Rectangle rect, Color colorStart, Color colorFinish, [MarshalAs(UnmanagedType.U1)]bool bHorz)
        {
            if (colorStart == colorFinish)
            {
                SolidBrush br = new SolidBrush(colorStart);
                try
                {
                    m_graphics.FillRectangle(br, rect);
                }
                finally
                {
                    if (br != null) ((IDisposable)br).Dispose();
                }
            }
            else
            {
                if (rect.Width <= 0 || rect.Height <= 0)
                {
                    return;
                }

                LinearGradientMode mode;
                Color colorFrom = colorStart;
                Color colorTo = colorFinish;
                if (!bHorz)
                {
                    mode = LinearGradientMode.Horizontal;
                }
                else
                {
                    mode = LinearGradientMode.Vertical;
                    colorFrom = colorFinish;
                    colorTo = colorStart;
                }

                LinearGradientBrush brush = new LinearGradientBrush(rect, colorFrom, colorTo, mode);
                try
                {
                    m_graphics.FillRectangle(brush, rect);
                }
                finally
                {
                    if (brush != null) ((IDisposable)brush).Dispose();
                }
            }
        }

        /// <summary>
        /// The angle is handed to LinearGradientBrush unchanged, and the colours are not swapped as
        /// in FillGradient.
        /// </summary>
        public void FillGradient2(Rectangle rect, Color colorStart, Color colorFinish, float nAngle)
        {
            if (rect.Width <= 0 || rect.Height <= 0)
            {
                return;
            }

            LinearGradientBrush brush = new LinearGradientBrush(rect, colorStart, colorFinish, nAngle);
            try
            {
                m_graphics.FillRectangle(brush, rect);
            }
            finally
            {
                if (brush != null) ((IDisposable)brush).Dispose();
            }
        }

        /// <summary>
        /// Splits rect at percentage of its width (horz false) or height (horz true) and fills each
        /// part with its own two-colour gradient through FillGradient.
        /// </summary>
        public void Fill4ColorsGradient(Rectangle rect,
                        Color colorStart1, Color colorFinish1,
                        Color colorStart2, Color colorFinish2,
                        [MarshalAs(UnmanagedType.U1)]bool horz, int percentage)
        {
            Rectangle rect1;

            rect1 = rect;
            Rectangle rect2;
            rect2 = rect;

            if (!horz)
            {
                // Example: width 200 at 30 percent makes rect2 start 60 pixels in and be 140 wide,
                // while rect1 is widened to 61.
                rect1.Width = rect1.Width * percentage / 100;
                rect2.X = rect1.Right;
                rect2.Width = rect.Width - rect1.Width;

                int iW;
                iW = rect1.Width + 1;
                rect1.Width = iW;
            }
            else
            {
                rect1.Height = rect1.Height * percentage / 100;
                rect2.Y = rect1.Bottom;
                rect2.Height = rect.Height - rect1.Height;

                int iH;
                iH = rect1.Height + 1;
                rect1.Height = iH;
            }

            // rect1 is drawn last and one pixel larger, so it covers the seam and leaves no gap
            // between the parts.
            FillGradient(rect2, colorStart2, colorFinish2, horz);
            FillGradient(rect1, colorStart1, colorFinish1, horz);
        }

        /// <summary>
        /// Public and writable; DrawGradientRing reads it for every angle it computes.
        /// </summary>
        public static double PI = 3.1415926;

        /// <summary>
        /// Draws nWidth concentric one-pixel rings inside rect, or stadium outlines when rect is
        /// not square. The shading runs from colorStart at nAngle degrees to colorFinish on the
        /// opposite side and back. Returns false when either side is 4 or less or the capture
        /// fails.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool DrawGradientRing(Rectangle rect, Color colorStart, Color colorFinish,
                                    Color colorBorder, int nAngle, int nWidth, Color clrFace)
        {
            int w = rect.Width, h = rect.Height;
            if (w > 4 && h > 4)
            {
                // One degree in radians; the arc walks in one-degree steps.
                double RADIAN = PI * 2 / 360.0;
                const int ARC = 360;

                SolidBrush br = null;
                int xOrigin = rect.X, yOrigin = rect.Y;
                System.Drawing.Bitmap bitmap = null;
                int cx = rect.X + rect.Width / 2;
                int cy = rect.Y + rect.Height / 2;
                double start = PI * nAngle / 180.0;
                double end = start + PI * 2;
                // Per-step change of each channel; the 0.5 and the factor 2 make the colour reach
                // colorFinish after 180 steps. Example: R from 0 to 180 changes by 180.5 / 180 per
                // step, so step 90 gives 90.
                double dtr = (int)colorFinish.R + 0.5;
                double dr = (dtr - (int)colorStart.R) / ARC * 2;
                double dtg = (int)colorFinish.G + 0.5;
                double dg = (dtg - (int)colorStart.G) / ARC * 2;
                double dtb = (int)colorFinish.B + 0.5;
                double db = (dtb - (int)colorStart.B) / ARC * 2;
                for (int n = 0; n < nWidth; n++)
                {
                    int nSteps = 0;
                    // r is the radius of the round ends, and w2 is how much longer the width is
                    // than the height. Both sides shrink by 2 each pass, so w2 stays the same.
                    int r = Math.Min(rect.Width, rect.Height) / 2;
                    int w2 = rect.Width - rect.Height;
                    // Before the first ring, clrFace (when not Color.Empty) fills the inside. Only
                    // then is the area captured, so the face is part of the bitmap the rings are
                    // set into.
                    if (n == 0)
                    {
                        if (clrFace != Color.Empty)
                        {
                            br = new SolidBrush(clrFace);
                            try
                            {
                                if (w2 == 0)
                                {
                                    m_graphics.FillEllipse(br, rect);
                                }
                                else if (w2 > 0)
                                {
                                    // Wide case: a circle one height across at each end, plus a
                                    // rectangle joining their centres. Example: rect (0, 0, 30,
                                    // 10) gives circles at x 0 and 20 and a rectangle at (5, 1) of
                                    // 19 by 8.
                                    m_graphics.FillEllipse(br, rect.Left,
                                        rect.Top, rect.Height - 1, rect.Height - 1);
                                    m_graphics.FillEllipse(br, rect.Right - rect.Height, rect.Top, rect.Height - 1,
                                                     rect.Height - 1);
                                    int i3;
                                    i3 = rect.Height / 2;
                                    int i4;
                                    i4 = rect.Top + 1;
                                    int i5;
                                    i5 = w2 - 1;
                                    int i6;
                                    i6 = rect.Height - 2;

                                    {
                                        int r1;
                                        int l;
                                        r1 = i5;
                                        l = i6;
                                        m_graphics.FillRectangle(br, rect.Left + i3, i4, r1, l);
                                    }
                                }
                                else
                                {
                                    // The tall case mirrors the wide one, with the circles at the
                                    // top and bottom and the joining rectangle between them.
                                    m_graphics.FillEllipse(br, rect.Left,
                                        rect.Top, rect.Width - 1, rect.Width - 1);
                                    m_graphics.FillEllipse(br, rect.Left, rect.Bottom - rect.Width, rect.Width - 1,
                                                     rect.Width - 1);
                                    int i3;
                                    i3 = rect.Width / 2;
                                    int i4;
                                    i4 = rect.Left + 1;
                                    int i5;
                                    i5 = rect.Width - 2;
                                    int i6;
                                    i6 = -1 - w2;

                                    {
                                        int nTop;
                                        nTop = rect.Top + i3;
                                        m_graphics.FillRectangle(br, i4, nTop, i5, i6);
                                    }
                                }
                            }
                            finally
                            {
                                if (br != null) ((IDisposable)br).Dispose();
                            }
                        }
                        bitmap = BitmapFromGraphics(m_graphics, rect);
                        if (bitmap == null)
                        {
                            return false;
                        }
                    }
                    int Cx1, Cy1;
                    Cx1 = -1; Cy1 = -1;
                    // draw arc
                    double c = start;
                    // The loop runs one step past a full turn so the last point meets the first,
                    // giving about 361 points per ring.
                    double end1 = end + RADIAN;
                    if (start < end1)
                    {
                        double mid = (end + start) * 0.5;
                        double x = r;
                        int jmax = ARC;
                        do
                        {
                            // Before mid, the colour index counts up from 0; after mid it is jmax,
                            // which counts down from 360 minus the steps taken. The colours
                            // therefore run back toward colorStart, and the ring closes on the
                            // starting colour.
                            double j = (c > mid) ? jmax : nSteps;
                            int cR = (int)Math.Max(0, Math.Min(255,
                                (int)colorStart.R + (j * dr + 0.5)));
                            int cG = (int)Math.Max(0, Math.Min(255,
                                (int)colorStart.G + (j * dg + 0.5)));
                            int cB = (int)Math.Max(0, Math.Min(255,
                                (int)colorStart.B + (j * db + 0.5)));
                            Color clr;
                            // With colorBorder set, the outermost ring takes that colour instead
                            // of the gradient.
                            if (n == 0 && colorBorder != Color.Empty)
                            {
                                clr = colorBorder;
                            }
                            else
                            {
                                clr = System.Drawing.Color.FromArgb(cR, cG, cB);
                            }

                            // Points are in Graphics coordinates. Subtracting xOrigin and yOrigin
                            // maps them into the bitmap captured at the outer rect, which the
                            // inner rings still fit into.
                            int x2 = (int)(Math.Cos(c) * x) + cx;
                            int y2 = (int)(Math.Sin(c) * x) + cy;

                            // Wide rect: the right half of the circle is pushed right and the left
                            // half left, each by half of w2. When two consecutive points fall on
                            // opposite sides of cx, the run between them is filled, so the top and
                            // bottom edges become straight lines.
                            if (w2 > 0)
                            {
                                if (x2 > cx)
                                    x2 = (int)(w2 * 0.5) + x2;
                                else
                                    x2 = (int)(w2 * -0.5) + x2;
                                if (Cx1 != -1)
                                {
                                    if ((Cx1 > cx) != (x2 > cx))
                                    { // straight part between the two half circles
                                        int xx1 = Math.Min(x2, Cx1);
                                        if (xx1 < Math.Max(x2, Cx1))
                                        {
                                            int yy = y2 - yOrigin;
                                            int xx = xx1 - xOrigin;
                                            do
                                            {
                                                bitmap.SetPixel(xx, yy, clr);
                                                ++xx1;
                                                ++xx;
                                            } while (xx1 < Math.Max(x2, Cx1));
                                        }
                                    }
                                }
                            }
                            else if (w2 < 0)
                            {
                                // Tall rect: same as the wide case but along y, joining the two
                                // half circles with vertical runs.
                                if (y2 > cy)
                                    y2 = (int)(w2 * -0.5) + y2;
                                else
                                    y2 = (int)(w2 * 0.5) + y2;

                                if (Cy1 != -1)
                                {
                                    if ((Cy1 > cy) != (y2 > cy))
                                    { // straight part between the two half circles
                                        int yy1 = Math.Min(y2, Cy1);
                                        if (yy1 < Math.Max(y2, Cy1))
                                        {
                                            int xx = x2 - xOrigin;
                                            int yy = yy1 - yOrigin;
                                            do
                                            {
                                                bitmap.SetPixel(xx, yy, clr);
                                                ++yy1;
                                                ++yy;
                                            } while (yy1 < Math.Max(y2, Cy1));
                                        }
                                    }
                                }
                            }

                            bitmap.SetPixel(x2 - xOrigin, y2 - yOrigin, clr);
                            // Previous point, used to detect the jump across the centre line.
                            Cx1 = x2;
                            Cy1 = y2;
                            c += RADIAN;
                            nSteps++;
                            jmax--;

                        } while (c < end1);
                    }

                    // The next ring is one pixel inside the last and is drawn into the same
                    // bitmap.
                    rect.Inflate(-1, -1);
                }
                // With nWidth 0 or less no pass ran, so nothing was captured or drawn.
                if (bitmap != null)
                {
                    // Drawn back at the outer rect's origin, at the bitmap's own size.
                    Rectangle rectCombo = new Rectangle(xOrigin, yOrigin, bitmap.Width, bitmap.Height);
                    m_graphics.DrawImage(bitmap, rectCombo);
                    ((IDisposable)bitmap).Dispose();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a brightened, opaque copy that the caller owns. Every pixel except fully
        /// transparent black (A, R, G and B all 0) has each channel multiplied by 1.3 and rounded,
        /// capped at 255, and its alpha dropped.
        /// </summary>
        public static Bitmap CreateFadedImage(System.Drawing.Bitmap srcBitmap)
        {
            System.Drawing.Bitmap resultBitmap;
            resultBitmap = srcBitmap.Clone() as Bitmap;

            int i = 0;
            if (0 < resultBitmap.Width)
            {
                do
                {
                    int ii;
                    ii = 0;
                    if (0 < resultBitmap.Height)
                    {
                        do
                        {
                            Color clrSrc;
                            clrSrc = resultBitmap.GetPixel(i, ii);
                            if (!(
                        (((((clrSrc.R == 0) && (clrSrc.G == 0)) && (clrSrc.B == 0)) && (clrSrc.A == 0))))) /* empty color */
                            {
                                int newRed;
                                int newGreen;
                                int newBlue;
                                Color newColor;
                                int blue;

                                int red;
                                int green;
                                Color clr;

                                clr = clrSrc;
                                blue = clr.B;
                                newBlue = (int)(blue * 1.3 /* dblFadeRatio*/ + 0.5);
                                // A zero channel cannot grow by scaling, so it is set to 77.
                                // Example: (100, 0, 200) becomes (130, 77, 255).
                                if ((int)blue == 0)
                                {
                                    newBlue = 77; /* GRAYED_MINCOLOUR; */
                                }
                                newBlue = Math.Min(newBlue, 255);

                                green = clr.G;
                                newGreen = (int)(green * 1.3 /* dblFadeRatio*/ + 0.5);
                                if ((int)(green) == 0)
                                {
                                    newGreen = 77; /* GRAYED_MINCOLOUR; */
                                }
                                newGreen = Math.Min(newGreen, 255);

                                red = clr.R;
                                newRed = (int)(red * 1.3 /* dblFadeRatio*/ + 0.5);
                                if ((int)(red) == 0)
                                {
                                    newRed = 77; /* GRAYED_MINCOLOUR; */
                                }
                                newColor = System.Drawing.Color.FromArgb(
                                                 Math.Min(newRed, 255),
                                                          newGreen, newBlue);
                                resultBitmap.SetPixel(i, ii, newColor);
                            }
                            ii++;
                        } while (ii < resultBitmap.Height);
                    }
                    i++;
                } while (i < resultBitmap.Width);
            }
            return resultBitmap;
        }


        /// <summary>
        /// Returns a copy in which every pixel except fully transparent black is replaced by
        /// clrBarShadow, giving a flat silhouette in that colour. The alpha of clrBarShadow is
        /// written as it is.
        /// </summary>
        public static Bitmap CreateShadowImage(Bitmap srcBitmap,
                                        Color clrBarShadow)
        {
            Bitmap resultBitmap;
            resultBitmap = srcBitmap.Clone() as Bitmap;
            int i = 0;

            if (0 < resultBitmap.Width)
            {
                do
                {
                    int iR;
                    iR = 0;
                    if (0 < resultBitmap.Height)
                    {
                        do
                        {
                            Color clrSrc;
                            clrSrc = resultBitmap.GetPixel(i, iR);
                            if (!(
                        (((((clrSrc.R == 0) && (clrSrc.G == 0)) && (clrSrc.B == 0)) && (clrSrc.A == 0)))))  // empty color
                            {
                                resultBitmap.SetPixel(i, iR, clrBarShadow);
                            }
                            iR++;
                        } while (iR < resultBitmap.Height);
                    }
                    i++;
                } while (i < resultBitmap.Width);
            }
            return resultBitmap;
        }

        /// <summary>
        /// Returns a gray copy: each pixel is reduced to its HSL lightness, then pulled halfway
        /// toward clrDisabled or scaled by grayPercentage. clrDisabled falls back to clrBtnHilite
        /// when it is empty. Unless ignoreTransparency is set, pixels of transparencyKey are made
        /// transparent at the end.
        /// </summary>
        public static Bitmap CreateDisabledImage(System.Drawing.Bitmap srcBitmap,
                    int grayPercentage,
                    System.Drawing.Color transparencyKey,
                    [MarshalAs(UnmanagedType.U1)]bool ignoreTransparency,
                    Color clrDisabled, Color clrBtnHilite)
        {
            System.Drawing.Bitmap bitmap;
            double dblSat = 0, dblLum = 0, dblHue = 0;
            bitmap = srcBitmap.Clone() as Bitmap;

            if (clrDisabled.IsEmpty)
                clrDisabled = clrBtnHilite;

            int i, ic;
            Color clrDest;
            Color clrPixel, clrOpaque;
            double dblAlpha;
            int cx, cy;

            cx = bitmap.Width;
            cy = bitmap.Height;
            ic = 0;

            if (0 < cx)
            {
                do
                {
                    i = 0;

                    if (0 < cy)
                    {
                        do
                        {
                            clrPixel = bitmap.GetPixel(ic, i);
                            if (!(
                        (((((clrPixel.R == 0) && (clrPixel.G == 0)) && (clrPixel.B == 0)) && (clrPixel.A == 0)))))  // empty color
                            {
                                // Keyed pixels are skipped. The index is advanced here because
                                // continue in a do-while jumps straight to the condition and would
                                // otherwise test the same pixel forever.
                                if (clrPixel == transparencyKey)
                                {// full transparent pixel
                                    i++;
                                    continue;
                                }
                                RGBtoHSL(clrPixel, ref dblHue, ref dblSat, ref dblLum);
                                // Saturation 0 makes HLStoRGB_ONE return a gray of the pixel's
                                // lightness: (200, 100, 0) has lightness about 0.39 and becomes a
                                // gray near 100.
                                clrOpaque = HLStoRGB_ONE(dblHue, dblLum, 0);
                                clrDest = clrOpaque;
                                if (grayPercentage == -1)
                                { // Lighten or darken
                                    // Moves halfway toward clrDisabled: a gray of 100 moving
                                    // toward a channel of 255 becomes 177.
                                    int nRed = (clrDisabled.R - clrDest.R) / 2;
                                    int nGreen = (clrDisabled.G - clrDest.G) / 2;
                                    int nBlue = (clrDisabled.B - clrDest.B) / 2;

                                    clrDest = Color.FromArgb(
                                              Math.Min(255, clrDest.R + nRed),
                                              Math.Min(255, clrDest.G + nGreen),
                                              Math.Min(255, clrDest.B + nBlue));
                                }
                                else
                                {
                                    // Scales the gray by the percentage: at 50, a gray of 100
                                    // becomes 50.
                                    dblAlpha = grayPercentage * 0.01;
                                    clrDest = PixelAlpha(clrOpaque, dblAlpha,
                                                                dblAlpha,
                                                                dblAlpha);
                                }
                                bitmap.SetPixel(ic, i, clrDest);
                            }
                            i++;
                        } while (i < cy);
                    }
                    ic++;
                } while (ic < cx);
            }
            // MakeTransparent runs on the finished copy, so pixels still equal to transparencyKey
            // become fully transparent.
            if (!ignoreTransparency)
            {
                bitmap.MakeTransparent(transparencyKey);
            }
            return bitmap;
        }

        /// <summary>
        /// Returns null for null input. Otherwise it draws the source through a colour matrix onto
        /// a clone of itself and returns the clone.
        /// </summary>
        public static Bitmap CreateGrayscaleImage(System.Drawing.Bitmap srcBitmap)
        {
            if (srcBitmap == null)
            {
                return null;
            }
            System.Drawing.Bitmap resultBitmap;
            resultBitmap = srcBitmap.Clone() as Bitmap;
            Graphics graphics;
            graphics = Graphics.FromImage(resultBitmap);

            float[][] matrixItems;
            // Rows are the input red, green, blue, alpha and offset; columns are the outputs. Each
            // output channel is about 0.32·R + 0.61·G + 0.12·B (0.600 for green), and alpha is
            // kept. Pure red 200 gives about 64 in every channel, and white stays at the cap of
            // 255 because the weights add up to more than 1.
            matrixItems = new float[][] {
                                                 new float[] {0.321f, 0.321f, 0.321f, 0, 0},
                                                 new float[] {0.610f, 0.600f, 0.610f, 0, 0},
                                                 new float[] {0.120f, 0.120f, 0.120f, 0, 0},
                                                 new float[] {0, 0, 0, 1, 0},
                                                 new float[] {0, 0, 0, 0, 1}};

            ColorMatrix colorMatrix = new System.Drawing.Imaging.ColorMatrix(matrixItems);
            ImageAttributes attributes = new ImageAttributes();
            attributes.SetColorMatrix(colorMatrix);
            Rectangle rect = new Rectangle(0, 0, srcBitmap.Width, srcBitmap.Height);
            graphics.DrawImage(srcBitmap, rect, 0, 0, srcBitmap.Width,
            srcBitmap.Height,
            System.Drawing.GraphicsUnit.Pixel, attributes);
            return resultBitmap;
        }

        /// <summary>
        /// Mixes two colours: percent of srcPixel plus (100 − percent) of dstPixel, using integer
        /// division. Example: 200 and 100 at 25 percent give (5000 + 7500) / 100 = 125. The result
        /// is opaque.
        /// </summary>
        public static System.Drawing.Color PixelAlpha(Color srcPixel,
                Color dstPixel, int percent)
        {
            int nPercent2;
            nPercent2 = 100 - percent;
            int dstBlue;
            int dstGreen;
            int dstRed;
            dstBlue = dstPixel.B * nPercent2;
            dstGreen = dstPixel.G * nPercent2;
            dstRed = dstPixel.R * nPercent2;

            return System.Drawing.Color.FromArgb(
                (srcPixel.R * percent + dstRed) / 100,
                (srcPixel.G * percent + dstGreen) / 100,
                (srcPixel.B * percent + dstBlue) / 100
                );
        }

        /// <summary>
        /// Multiplies each channel by its own factor with rounding and caps the result at 255. A 0
        /// channel with a factor above 1 is set to (factor − 1)·255 instead, so black can lighten:
        /// factor 1.2 turns 0 into 51.
        /// </summary>
        public static Color PixelAlpha(Color srcPixel,
                      double percentR, double percentG, double percentB)
        {
            int dblRed;
            int dblGreen;
            int dblBlue;

            dblBlue = (int)(srcPixel.B * percentB + 0.5);
            if (srcPixel.B == 0 && percentB > 1)
            {
                dblBlue = (int)((percentB - 1) * 255 + 0.5);
            }
            dblGreen = (int)(srcPixel.G * percentG + 0.5);
            if (srcPixel.G == 0 && percentG > 1)
            {
                dblGreen = (int)((percentG - 1) * 255 + 0.5);
            }
            dblRed = (int)(srcPixel.R * percentR + 0.5);
            if (srcPixel.R == 0 && percentR > 1)
            {
                dblRed = (int)((percentR - 1) * 255 + 0.5);
            }
            return Color.FromArgb(
                        Math.Min(dblRed, 255),
                                 Math.Min(dblGreen, 255),
                                 Math.Min(dblBlue, 255));
        }
        /// <summary>
        /// Scales all channels by percent / 100 with truncation, capped at 255: 150 percent turns
        /// 200 into 255 and 100 into 150.
        /// </summary>
        public static Color PixelAlpha(Color srcPixel, int percent)
        {
            return System.Drawing.Color.FromArgb(
                Math.Min(255, srcPixel.R * percent / 100),
                Math.Min(255, srcPixel.G * percent / 100),
                Math.Min(255, srcPixel.B * percent / 100)
                );
        }
        /// <summary>
        /// Scales one pixel by percent. With a non-empty colorBase, the result is then mixed three
        /// parts pixel to one part base. Example: 200 at 50 percent gives 100, and with base 40
        /// that becomes (40 + 300) / 4 = 85.
        /// </summary>
        public static void SetAlphaPixel(System.Drawing.Bitmap bitmap,
            int x, int y, int percent, int iShadowSize, Color colorBase)
        {
            Color clr;

            clr = PixelAlpha(bitmap.GetPixel(x, y), percent);
            if (!colorBase.IsEmpty)
            {
                int dblGreen;
                int dblRed;
                int dblBlue;
                dblBlue = clr.B * 3;
                dblGreen = clr.G * 3;
                dblRed = clr.R * 3;

                clr = System.Drawing.Color.FromArgb(
                Math.Min(255, (colorBase.R + dblRed) / 4),
                Math.Min(255, (colorBase.G + dblGreen) / 4),
                Math.Min(255, (colorBase.B + dblBlue) / 4)
                );
            }
            bitmap.SetPixel(x, y, clr);
        }
        public static void SetPixel(System.ValueType pBits, int cx, int cy, int x, int y,
                System.Drawing.Color color)
        {
        }
        /// <summary>
        /// Hue helper for HLStoRGB_ONE, with h as a fraction of a turn, wrapped once into 0..1. The
        /// value climbs from m1 to m2 in the first sixth, holds m2 until one half, falls back to m1
        /// by two thirds and stays there. Example: m1 0, m2 1 and h 0.1 give 0.6.
        /// </summary>
        public static double HuetoRGB(double m1, double m2, double h)
        {
            if (h < 0)
            {
                h += 1.0;
            }
            if (h > 1)
            {
                h -= 1.0;
            }
            if (6.0 * h < 1)
            {
                return (m1 + (m2 - m1) * h * 6.0);
            }
            if (2.0 * h < 1)
            {
                return m2;
            }
            if (3.0 * h < 2.0)
            {
                return (m1 + (m2 - m1) *
                ((2.0 / 3.0) - h) * 6.0);
            }
            return m1;
        }
        /// <summary>
        /// Degree version used by HLStoRGB_TWO. It wraps once into 0..360, rises over 0–60, holds
        /// rm2 until 180, falls until 240 and keeps rm1 after, then scales to 0..255 with
        /// truncation.
        /// </summary>
        public static short HueToRGB(float rm1, float rm2, float rh)
        {
            if (rh > 360.0f)
            {
                rh -= 360.0f;
            }
            else if (rh < 0.0f)
            {
                rh += 360.0f;
            }

            if (rh < 60.0f)
            {
                rm1 = (float)(rm1 + (rm2 - rm1) * rh / 60.0);
            }
            else if (rh < 180.0f)
            {
                rm1 = (float)(rm2);
            }
            else if (rh < 240.0f)
            {
                rm1 = (float)(rm1 + (rm2 - rm1) *
                         (240.0f - rh) / 60.0);
            }

            return (short)(rm1 * 255);
        }
        /// <summary>
        /// Takes H, L and S as fractions in 0..1, in the order H, L, S, unlike RGBtoHSL's H, S, L.
        /// S 0 gives a gray of L, and channels are truncated, not rounded. Example: H 0, L 0.5, S 1
        /// give m2 1 and m1 0, and so red (255, 0, 0).
        /// </summary>
        public static Color HLStoRGB_ONE(double H, double L, double S)
        {
            double m1;
            double m2;
            double r;
            double g;
            double b;
            if (S == 0)
            {
                r = L;
                g = L;
                b = L;
            }
            else
            {
                if (L <= 0.5)
                {
                    m2 = (L + L * S);
                }
                else
                {
                    m2 = (L + S - L * S);
                }

                m1 = (2.0 * L - m2);
                r = (HuetoRGB(m1, m2, (H +
                    (1.0 / 3.0))));
                g = (HuetoRGB(m1, m2, H));
                b = (HuetoRGB(m1, m2, (H -
                    (1.0 / 3.0))));
            }

            return System.Drawing.Color.FromArgb(
                (short)(r * 255),
                (short)(g * 255),
                (short)(b * 255)
                 );
        }

        /// <summary>
        /// Takes H in degrees. The value for H + 120 goes into the red argument of FromArgb and the
        /// one for H − 120 into blue. Example: H 0, L 0.5, S 1 give red 255 with green and blue 0.
        /// </summary>
        public static Color HLStoRGB_TWO(double H, double L, double S)
        {
            float M1;
            float M2;
            short rr, gg, bb;

            if (S == 0)
            {
                // With no saturation, the gray is L·255 truncated to its low byte.
                rr = (short)((uint)(L * 255) & 0xFF);
                bb = rr;
                gg = rr;
            }
            else
            {
                if (L <= 0.5)
                {
                    M2 = (float)(L * S + L);
                }
                else
                {
                    M2 = (float)(L + S - L * S);
                }

                M1 = (float)(2.0 * L - M2);
                bb = HueToRGB(M1, M2, (float)(H + 120.0));
                gg = HueToRGB(M1, M2, (float)(H));
                rr = HueToRGB(M1, M2, (float)(H - 120.0));
            }

            return Color.FromArgb(
                (int)bb,
                       (int)gg,
                    (int)rr
                 );
        }

        /// <summary>
        /// Outputs H as a fraction of a turn in 0..1, and S and L in 0..1. Grays, black and white
        /// included, get H and S of 0. Example: (255, 0, 0) gives H 0, S 1, L 0.5; (0, 0, 255)
        /// gives H 4/6, about 0.667.
        /// </summary>
        public static void RGBtoHSL(Color rgb, ref double H, ref double S, ref double L)
        {
            double delta;
            double max;
            double min;
            double r = rgb.R / 255.0;
            double g = rgb.G / 255.0;
            double b = rgb.B / 255.0;

            max = Math.Max(r, Math.Max(g, b));
            min = Math.Min(r, Math.Min(g, b));

            double l;
            l = (max + min) / 2;


            if (max == min)
            {
                S = 0;
                H = 0;
            }
            else
            {
                double s;
                // Saturation divides by max + min in the dark half and by 2 − max − min in the
                // light half, so it stays within 0..1.
                if (l < 0.5)
                {
                    delta = (max - min);
                    s = (delta / (max + min));
                }
                else
                {
                    delta = (max - min);
                    s = (delta / (2 - max - min));
                }
                S = s;

                double delta2;
                delta2 = delta;
                double hue;
                if (r == max)
                {
                    hue = ((g - b) / delta2);
                }
                else if (g == max)
                {
                    hue = ((b - r) / delta2) + 2.0;
                }
                else
                {
                    hue = ((r - g) / delta2) + 4.0;
                }

                hue = hue / 6.0;
                H = hue;
                if (hue < 0.0)
                {
                    H = hue + 1.0;
                }
            }
            L = l;
        }
        /// <summary>
        /// Outputs H in degrees (0..360), and S and V in 0..1. Black gives S 0 and H −1. Any other
        /// gray gives S 0 and, through the H = 1.0 branch scaled by 60, H 60.
        /// </summary>
        public static void RGBtoHSV(Color rgb, ref double H, ref double S, ref double V)
        {
            double delta;
            double min;
            double max;

            double r = rgb.R / 255.0;
            double g = rgb.G / 255.0;
            double b = rgb.B / 255.0;

            min = Math.Min(r, Math.Min(g, b));
            max = Math.Max(r, Math.Max(g, b));
            V = max;
            delta = max - min;

            if (max != 0)
            {
                S = delta / max;

                if (delta == 0)
                {
                    H = 1.0;
                }
                else
                {
                    if (r == max)
                    {
                        H = ((g - b) / delta);
                    }
                    else if (g == max)
                    {
                        H = ((b - r) / delta) + 2.0;
                    }
                    else
                    {
                        H = ((r - g) / delta) + 4.0;
                    }
                }

                double elem;
                elem = H * 60.0;
                H = elem;
                if (elem < 0.0)
                {
                    H = elem + 360.0;
                }
            }
            else
            {
                S = 0;
                H = -1.0;
            }
        }
        /// <summary>
        /// H in degrees is split into a 60-degree sector and a fraction f. Example: H 90, S 1, V 1
        /// give sector 1 and f 0.5, so (q, V, p) = (0.5, 1, 0) and the colour is (128, 255, 0).
        /// Sector 5 and anything out of range, such as 360 or a negative hue, fall to the default
        /// case.
        /// </summary>
        public static Color HSVtoRGB(double H, double S, double V)
        {
            double r;
            double g;
            double b;
            if (S == 0)
            {
                b = V;
                g = V;
                r = V;
            }
            else
            {
                int i;
                H = H / 60;
                i = (int)(Math.Floor(H));

                double f;
                double p;
                double q;
                double t;
                f = H - i;
                p = (1.0 - S) * V;
                q = (1.0 - f * S) * V;
                t = (1.0 - (1.0 - f) * S) * V;

                switch (i)
                {
                    case 0:
                        r = V;
                        g = t;
                        b = p;
                        break;

                    case 1:
                        r = q;
                        g = V;
                        b = p;
                        break;

                    case 2:
                        r = p;
                        g = V;
                        b = t;
                        break;

                    case 3:
                        r = p;
                        g = q;
                        b = V;
                        break;

                    case 4:
                        r = t;
                        g = p;
                        b = V;
                        break;

                    default:
                        r = V;
                        g = p;
                        b = q;
                        break;
                }
            }

            return Color.FromArgb(
                (int)(r * 255 + 0.5),
                     (int)(g * 255 + 0.5),
                 (int)(b * 255 + 0.5)
              );
        }
        /// <summary>
        /// Wraps a hue fraction into 0..1: 1.25 gives 0.25, −0.25 gives 0.75 and 2.0 gives 0.
        /// </summary>
        public static double MakeHue_ONE(double H)
        {
            H = H - (int)(H);

            if (H < 0)
            {
                H++;
            }
            return H;
        }
        /// <summary>
        /// Blends color1 and color2 by the weights k1 and k2, and returns black when the weights
        /// sum to 0. Hue comes from the weighted RGB mix and brightness V from color2 alone.
        /// Saturation is the weighted average of color2's (weight k2) and the mix's (weight k1). A
        /// lightness ratio other than 1 then scales HSL lightness, capped at 1.
        /// </summary>
        public static Color SmartMixColors(Color color1, Color color2,
                                     double dblLumRatio, int k1, int k2)
        {
            int blue;
            int green;
            int red;
            double dblS = 0;
            double dblH = 0;
            double dblH1 = 0;
            double dblS1 = 0;
            double dblV = 0;
            double dblV1 = 0;

            if (k2 + k1 == 0)
            {
                return System.Drawing.Color.FromArgb(0, 0, 0);
            }

            blue = color1.B * k1;
            green = color1.G * k1;
            red = color1.R * k1;

            // Integer weighted average per channel: with k1 1 and k2 3, channels of 0 and 200 give
            // 150.
            RGBtoHSV(Color.FromArgb(
                            (color2.R * k2 + red) / (k2 + k1),
                            (color2.G * k2 + green) / (k2 + k1),
                            (color2.B * k2 + blue) / (k2 + k1)), ref dblH, ref dblS, ref dblV1);
            RGBtoHSV(color2, ref dblH1, ref dblS1, ref dblV);
            dblS = (k2 * dblS1 + k1 * dblS) / (k2 + k1);
            Color clrStandard;
            clrStandard = HSVtoRGB(dblH, dblS, dblV);

            Color clrRes = clrStandard;
            if (dblLumRatio != 1.0)
            {
                double dblLum = 0;
                double dblHue = 0;
                double dblSatur = 0;
                RGBtoHSL(clrStandard, ref dblHue, ref dblSatur, ref dblLum);
                clrRes = HLStoRGB_ONE(dblHue, Math.Min(1.0, dblLum * dblLumRatio), dblSatur);
            }

            return clrRes;
        }
        /// <summary>
        /// Pure black counts as dark outright. Any other colour is dark when its HSL lightness is
        /// below 0.30; (100, 50, 50) is about 0.29.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool IsDarkColor(Color clr)
        {
            double dblLum = 0;
            Color clrBlack = Color.FromArgb(0, 0, 0);
            if (clr == clrBlack)
            {
                return true;
            }

            double dblHue = 0;
            double dblSatur = 0;
            RGBtoHSL(clr, ref dblHue, ref dblSatur, ref dblLum);
            return dblLum < 0.30;
        }
        /// <summary>
        /// Light means HSL lightness of 0.70 or more; black returns false early.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool IsLightColor(Color clr)
        {
            double dblLum = 0;
            Color clrBlack = Color.FromArgb(0, 0, 0);
            if (clr == clrBlack)
            {
                return false;
            }

            double dblHue = 0;
            double dblSatur = 0;
            RGBtoHSL(clr, ref dblHue, ref dblSatur, ref dblLum);
            return dblLum >= 0.70;
        }
        /// <summary>
        /// Pale uses the stricter bound of 0.90: (240, 230, 230), at about 0.92, qualifies.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool IsPaleColor(Color clr)
        {
            double dblLum = 0;
            Color clrBlack = Color.FromArgb(0, 0, 0);
            if (clr == clrBlack)
            {
                return false;
            }

            double dblHue = 0;
            double dblSatur = 0;
            RGBtoHSL(clr, ref dblHue, ref dblSatur, ref dblLum);
            return dblLum >= 0.90;
        }
        /// <summary>
        /// Near black (hue, saturation and lightness all under 0.01) has nothing to scale, so it
        /// becomes a gray of dblRatio·255 rounded by DORVANEXMath.Round; ratio 0.2 gives 51.
        /// Otherwise lightness and saturation are multiplied by 1 + dblRatio and capped at 1: (100,
        /// 50, 50) with 0.1 goes from lightness about 0.29 to 0.32.
        /// </summary>
        public static Color ColorMakeLighter(Color clr, double dblRatio)
        {
            double dblLum = 0;
            double dblSat = 0;
            double dblHue = 0;

            RGBtoHSL(clr, ref dblHue, ref dblSat, ref dblLum);

            if (dblHue < 0.01 && dblSat < 0.01 && dblLum < 0.01)
            {
                int iRes;
                iRes = DORVANEXMath.Round(dblRatio * 255.0);
                return System.Drawing.Color.FromArgb(iRes, iRes, iRes);
            }

            dblRatio++;
            return HLStoRGB_ONE(dblHue,
                Math.Min(1.0, dblLum * dblRatio),
                Math.Min(1.0, dblSat * dblRatio)
                );
        }
        /// <summary>
        /// Scales lightness and saturation by 1 − dblRatio, floored at 0: 0.02 multiplies both by
        /// 0.98, and 1 or more gives black.
        /// </summary>
        public static Color ColorMakeDarker(Color clr, double dblRatio)
        {
            dblRatio = Math.Max(0, 1.0 - dblRatio);

            double dblLum = 0;
            double dblSat = 0;
            double dblHue = 0;

            RGBtoHSL(clr, ref dblHue, ref dblSat, ref dblLum);

            return HLStoRGB_ONE(dblHue,
                        Math.Min(1.0, dblLum * dblRatio),
                        Math.Min(1.0, dblSat * dblRatio)
                        );
        }
        /// <summary>
        /// Keeps hue and saturation and sets lightness to dblLum outright, ignoring the source
        /// lightness.
        /// </summary>
        public static Color ColorMakePale(Color clr, double dblLum)
        {
            Color mkLum;
            double dblSat = 0;
            double dblHue = 0;
            double dblLumSrc = 0;

            RGBtoHSL(clr, ref dblHue, ref dblSat, ref dblLumSrc);
            mkLum = HLStoRGB_ONE(dblHue, dblLum, dblSat);
            return mkLum;
        }
        /// <summary>
        /// Very light colours (lightness 0.9 or more) are darkened by 2 percent; everything else,
        /// black included, is lightened by 10 percent.
        /// </summary>
        public static Color GetInterlaceColor(System.Drawing.Color clr)
        {
            Color clrBlack = Color.FromArgb(0, 0, 0);
            if (clr != clrBlack)
            {
                double dblSat = 0;
                double dblHue = 0;
                double dblLum = 0;
                RGBtoHSL(clr, ref dblHue, ref dblSat, ref dblLum);
                if (dblLum >= 0.9)
                {
                    return ColorMakeDarker(clr, 0.02);
                }
            }

            return ColorMakeLighter(clr, 0.1);
        }

        /// <summary>
        /// Inverts the pattern over rect on the whole-screen device context, obtained with GetDC of
        /// a zero handle, so rect is in screen coordinates. Drawing the same rect twice restores
        /// the screen. Throws ArgumentOutOfRangeException when no DC is returned.
        /// </summary>
        public static void DrawDragRect(Rectangle rect)
        {
            IntPtr dc;
            IntPtr h = IntPtr.Zero;
            dc = (IntPtr)(Win32API.GetDC(h));
            if (dc == IntPtr.Zero)
            {
                throw new ArgumentOutOfRangeException();
            }
            DrawDragRect(dc, rect);
            Win32API.ReleaseDC(h, dc);
        }
        /// <summary>
        /// Frame variant: any exception from the drawing is caught and dropped, so the screen DC is
        /// still released afterwards.
        /// </summary>
        public static void DrawDragRect(Rectangle rect, int width)
        {
            IntPtr dc;
            IntPtr h = IntPtr.Zero;
            dc = (IntPtr)(Win32API.GetDC(h));
            IntPtr h2;
            h2 = dc;
            if (dc == IntPtr.Zero)
            {
                throw new ArgumentOutOfRangeException();
            }
            try
            {
                DrawDragRect(dc, rect, width);
            }
            catch (System.Exception)
            {
            }

            Win32API.ReleaseDC(h, h2);
        }
        /// <summary>
        /// Selects the shared pattern brush, inverts the full rect with it and puts the previous
        /// brush back; the cached brush itself is not deleted.
        /// </summary>
        public static void DrawDragRect(IntPtr hdc, Rectangle rect)
        {
            IntPtr pOld;
            IntPtr h = PatternBrush;
            pOld = Win32API.SelectObject(hdc, h);
            Win32API.PatBlt(hdc, rect.X, rect.Y, rect.Width,
                                rect.Height, 0x005A0049 /* PATINVERT */);
            Win32API.SelectObject(hdc, pOld);
        }
        /// <summary>
        /// Inverts only a band of the given width along the inside of rect. Example: rect (10, 10,
        /// 100, 50) with width 3 gives an inner rect of (13, 13, 94, 44).
        /// </summary>
        public static void DrawDragRect(IntPtr hdc, Rectangle rect, int width)
        {
            System.IntPtr oldHandle;
            System.IntPtr h = PatternBrush;
            oldHandle = Win32API.SelectObject(hdc, h);

            Rectangle newRect;
            Size Diff;
            int neg;
            neg = -width;
            Diff = new Size(neg, neg);
            newRect = rect;
            newRect.Inflate(Diff);

            System.IntPtr outerRgn;
            System.IntPtr innerRgn;
            System.IntPtr rgn;
            outerRgn = (System.IntPtr)(Win32API.CreateRectRgn(rect.X, rect.Y,
                rect.X + rect.Width, rect.Y + rect.Height));
            innerRgn = (System.IntPtr)(Win32API.CreateRectRgn(newRect.X,
                    newRect.Y, newRect.X + newRect.Width, newRect.Y + newRect.Height));

            // The two regions are combined into outerRgn, which then becomes the clip, so the
            // PatBlt over the whole rect changes only what that region lets through.
            Win32API.CombineRgn(outerRgn, outerRgn, innerRgn, 3);

            rgn = (System.IntPtr)(Win32API.SelectClipRgn(hdc, outerRgn));

            Win32API.PatBlt(hdc, rect.X, rect.Y, rect.Width, rect.Height,
                                0x005A0049 /* PATINVERT */);
            Win32API.SelectClipRgn(hdc, rgn);
            Win32API.SelectObject(hdc, oldHandle);
            // SelectClipRgn works from a copy of the region, so both region handles can be deleted
            // once the clip is restored.
            Win32API.DeleteObject(outerRgn);
            Win32API.DeleteObject(innerRgn);
        }
        /// <summary>
        /// Built on first use and cached in m_PatternBrush for later calls; nothing in this class
        /// deletes it.
        /// </summary>
        public static IntPtr PatternBrush
        {
            get
            {
                if (m_PatternBrush != IntPtr.Zero)
                {
                    return m_PatternBrush;
                }
                IntPtr pPattern;

                const int NUM_PATTERN_BITS = 8;
                const int NUM_PATTERN_BYTES = NUM_PATTERN_BITS * 2;

                int i;
                pPattern = Marshal.AllocHGlobal(NUM_PATTERN_BYTES);
                i = 0;
                do
                {
                    // Rows of a monochrome bitmap are word-aligned, so each of the 8 rows is
                    // written as a 16-bit value, alternating 0x55 and 0xAA.
                    if ((i & 1) == 0)
                    {
                        Marshal.WriteInt16(pPattern,
                               Marshal.SizeOf(typeof(System.Int16)) * i, (short)0x55);
                    }
                    else
                    {
                        Marshal.WriteInt16(pPattern,
                                Marshal.SizeOf(typeof(System.Int16)) * i, (short)0xAA);
                    }
                    i++;
                } while (i < NUM_PATTERN_BITS);
                IntPtr bmp;
                bmp = Win32API.CreateBitmap(NUM_PATTERN_BITS,
                           NUM_PATTERN_BITS,
                            1,
                            1,
                            pPattern);
                Marshal.FreeHGlobal(pPattern);
                m_PatternBrush = Win32API.CreatePatternBrush(bmp);
                // Once the brush exists, the bitmap it was made from is deleted.
                Win32API.DeleteObject(bmp);
                return m_PatternBrush;
            }
        }
        protected static IntPtr m_PatternBrush = IntPtr.Zero;

        /// <summary>
        /// Copies the pixels of rect from the Graphics' device context into a new Bitmap that the
        /// caller owns. rect is taken in the DC's own pixel coordinates. The DC and bitmap made
        /// here are deleted before returning, and the HDC goes back through ReleaseHdc so the
        /// Graphics can be drawn on again.
        /// </summary>
        public static Bitmap BitmapFromGraphics(Graphics grph, Rectangle rect)
        {
            IntPtr srcDC;
            srcDC = grph.GetHdc();
            IntPtr dstDC;
            dstDC = Win32API.CreateCompatibleDC(srcDC);

            IntPtr outputBmp;
            outputBmp = Win32API.CreateCompatibleBitmap(srcDC, rect.Width,
             rect.Height);

            Win32API.SelectObject(dstDC, outputBmp);
            // SRCCOPY copies the area as it is; the source offset is rect's top-left corner and
            // the destination starts at 0, 0.
            Win32API.BitBlt(dstDC, 0, 0, rect.Width, rect.Height, srcDC,
                                rect.Left, rect.Top, 0x00CC0020 /* SRCCOPY*/);
            Bitmap bitmap;
            bitmap = Image.FromHbitmap(outputBmp);

            Win32API.DeleteDC(dstDC);
            Win32API.DeleteObject(outputBmp);
            grph.ReleaseHdc(srcDC);

            return bitmap;
        }
        /// <summary>
        /// Returns a copy recoloured from colorBase toward colorTone: pixels whose hue lies within
        /// 0.2 of the base hue get the hue, saturation and lightness differences added. Pixels
        /// equal to transparentColor, or to colorBtnFace when transparentColor is Color.Empty, are
        /// left alone.
        /// </summary>
        public static Bitmap AdaptColors(System.Drawing.Bitmap bitmap,
                        Color colorBase, Color colorTone,
                        Color colorBtnFace,
                        Color transparentColor)
        {
            Bitmap retBitmap;
            retBitmap = bitmap.Clone() as Bitmap;

            double dblHueBase = 0, dblSatBase = 0, dblLumBase = 0;
            double dblHueTone = 0, dblSatTone = 0, dblLumTone = 0;
            int iHeight;
            int iWidth;

            RGBtoHSL(colorBase, ref dblHueBase, ref dblSatBase, ref dblLumBase);
            RGBtoHSL(colorTone, ref dblHueTone, ref dblSatTone, ref dblLumTone);
            double dblHueDiff = dblHueTone - dblHueBase;
            double dblLumDiff = dblLumTone - dblLumBase;
            double dblSatDiff = dblSatTone - dblSatBase;

            // When the tone's hue is above 0.5, adapted pixels keep their own lightness instead of
            // the shifted one.
            bool bLightConst = dblHueTone > 0.5;

            Color wtColor;
            if (transparentColor == Color.Empty)
            {
                wtColor = colorBtnFace;
            }
            else
            {
                wtColor = transparentColor;
            }
            iWidth = retBitmap.Width;
            iHeight = retBitmap.Height;
            int i = 0;

            if (0 < iWidth)
            {
                do
                {
                    int ii = 0;
                    if (0 < iHeight)
                    {
                        do
                        {
                            Color clr = retBitmap.GetPixel(i, ii);
                            byte bAlpha = clr.A;
                            if (!clr.Equals(wtColor))
                            {
                                double dblHue = 0, dblSat = 0, dblLum = 0;
                                RGBtoHSL(clr, ref dblHue, ref dblSat, ref dblLum);
                                Color newColor = clr;
                                // The hue distance is not wrapped around the circle: hue 0.95
                                // against a base of 0.05 differs by 0.9, so the pixel is left as
                                // it is.
                                if (System.Math.Abs(dblHueBase - dblHue) < 0.2)
                                {
                                    // The shifted hue is wrapped into 0..1. Example: base 0.6,
                                    // tone 0.1 and pixel 0.55 give 0.05.
                                    double dblNewHue = dblHue + dblHueDiff;
                                    dblNewHue = dblNewHue - (int)(dblNewHue);
                                    if (dblNewHue < 0)
                                        dblNewHue++;
                                    // The saturation and lightness shifts are clamped to 0..1.
                                    double dblNewSat = Math.Max(0, Math.Min(1, dblSat + dblSatDiff));
                                    double dblNewLum = Math.Max(0, Math.Min(1, dblLum + dblLumDiff));

                                    newColor = HLStoRGB_ONE(
                                        dblNewHue,
                                        bLightConst ? dblLum : dblNewLum,
                                        dblNewSat);
                                }

                                // The pixel's own alpha is put back, since HLStoRGB_ONE returns an
                                // opaque colour.
                                Color clr2 = Color.FromArgb(
                                    bAlpha,
                                    newColor.R,
                                    newColor.G,
                                    newColor.B);
                                retBitmap.SetPixel(i, ii, clr2);
                            }
                            ii++;
                        } while (ii < iHeight);
                    }
                    i++;
                } while (i < iWidth);
            }
            return retBitmap;
        }
        /// <summary>
        /// Returns a two-level copy. Pixels with HSL lightness of 0.87 or more become fully
        /// transparent (0, 0, 0, 0). Every other pixel gets its own alpha in all four components,
        /// so an opaque pixel becomes opaque white and one with alpha 128 becomes (128, 128, 128)
        /// at alpha 128.
        /// </summary>
        public static Bitmap SimplifyBitmap(System.Drawing.Bitmap bitmap) {
            System.Drawing.Bitmap resultBitmap;
            resultBitmap = bitmap.Clone() as Bitmap;

            Color resultPixel;
            byte bAlpha;
            double dblRed;

            double dblGreen;
            double dblBlue;
            double dblMin;
            double dblMax;
            double dblLum;
            int i = 0;
            int cx, cy;

            cx = resultBitmap.Width;
            cy = resultBitmap.Height;
            if (0 < cx)
            {
                do
                {
                    int ii = 0;
                    if (0 < cy)
                    {
                        do
                        {
                            Color clr = resultBitmap.GetPixel(i, ii);
                            bAlpha = clr.A;
                            Color clr2 = clr;
                            dblRed = clr2.R / 255.0;
                            dblGreen = clr2.G / 255.0;
                            dblBlue = clr2.B / 255.0;
                            dblMax = Math.Max(dblRed, Math.Max(dblGreen, dblBlue));
                            dblMin = Math.Min(dblRed, Math.Min(dblGreen, dblBlue));
                            // Lightness is (max + min) / 2 of the channels: (230, 225, 220) gives
                            // about 0.88, at or above the 0.87 threshold.
                            dblLum = (dblMin + dblMax) / 2.0;

                            const double GRAY_LIMU = 0.87;
                            if (dblLum >= GRAY_LIMU)
                            {
                                resultPixel = System.Drawing.Color.FromArgb(0, 0, 0, 0); // transparent
                            }
                            else
                            {
                                resultPixel = System.Drawing.Color.FromArgb( // gray 
                                                (int)(bAlpha), (int)(bAlpha),
                                                (int)(bAlpha), (int)(bAlpha));
                            }
                            resultBitmap.SetPixel(i, ii, resultPixel);

                            ii++;
                        } while (ii < cy);
                    }
                    i++;
                } while (i < cx);

            }
            return resultBitmap;
        }

        #endregion Operation
    }
}
