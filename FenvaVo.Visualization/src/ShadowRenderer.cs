/*
 * Paints a drop shadow from a small square mask bitmap generated at run time instead of loaded
 * from a resource. Create builds the mask from a depth, a base colour and a brightness range. It
 * then fills m_params with a square image whose corners and sides all equal the depth and whose
 * interior is one pixel. Draw places that interior near the bottom-right of the target. DrawFrame
 * paints only the right and bottom strips and three corners, leaving the left edge, top edge and
 * top-left corner unpainted. Create must succeed before Draw, since both read m_params and
 * m_nDepth.
 */
using FenvaVo.Shared;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenvaVo.Visualization {
    public class ShadowRenderer : ControlRenderer {
        private int m_nDepth;
        private Color m_clrBase;
        private int m_iMinBrightness;
        private int m_iMaxBrightness;

        /// <summary>
        /// Until Create stores real values, depth is 0 and brightness spans 0 to 100.
        /// </summary>
        public ShadowRenderer() { m_nDepth = 0; m_clrBase = Color.Empty; m_iMinBrightness = 0; m_iMaxBrightness = 100; }

        /// <summary>
        /// Always returns false, which blocks resource-based creation. The single-argument base
        /// Create calls this override, so that path fails too.
        /// </summary>
        public override bool Create(ControlRendererParams @params, bool flipvert) { return false; }

        /// <summary>
        /// Releases any previous bitmap, then returns false when the depth or maximum brightness is
        /// zero or when no mask handle comes back. An empty base colour is replaced by the
        /// VisualManager instance's bar face colour when an instance exists.
        /// </summary>
        public virtual bool Create(int nDepth, Color clrBase, int iMinBrightness, int iMaxBrightness, bool bCanMirror) {
            CleanUp();
            if(nDepth == 0 || iMaxBrightness == 0)
                return false;
            m_nDepth = nDepth;
            m_clrBase = clrBase;
            m_iMinBrightness = iMinBrightness;
            m_iMaxBrightness = iMaxBrightness;
            if(m_clrBase == Color.Empty) {
                VisualManager visualManager = VisualManager.GetInstance();
                if(visualManager != null) {
                    m_clrBase = visualManager.VisualData.ClrBarFace;
                }
            }
            // The mask is built from m_clrBase, so the fallback colour above reaches it.
            IntPtr bitmap = DrawManager.PrepareShadowMaskEx(nDepth, m_clrBase, iMinBrightness, iMaxBrightness);
            if(bitmap == IntPtr.Zero)
                { GC.KeepAlive(this); return false; }

            m_params = new ControlRendererParams();
            // Geometry uses a depth of at least 3, while m_nDepth keeps the value passed in. For
            // nDepth 5 the image is 11x11 with 5-pixel corners and sides; for nDepth 2 it is 7x7
            // with 3-pixel ones.
            int depth = nDepth < 3 ? 3 : nDepth;
            Rectangle rectImage;
            Rectangle rectInterior;
            { int rectImageDim = depth * 2 + 1;
                rectImage = new Rectangle(0, 0, rectImageDim, rectImageDim);
            }
            m_params.RectImage = rectImage;
            m_params.Corners = new Padding(depth, depth, depth, depth);
            m_params.Sides = m_params.Corners;
            { int rectInteriorHeightFirst = m_params.RectImage.Height - m_params.Corners.Top;
                int rectInteriorWidthFirst = m_params.RectImage.Width - m_params.Corners.Left;
                int rectInteriorHeight     = rectInteriorHeightFirst - m_params.Corners.Bottom;
                int rectInteriorWidth      = rectInteriorWidthFirst  - m_params.Corners.Right;
                rectInterior = new Rectangle(m_params.Corners.Left, m_params.Corners.Top, rectInteriorWidth, rectInteriorHeight);
            }
            m_params.RectInterior = rectInterior;

            m_images.ImageSize = m_params.RectImage.Size;
            // A GDI+ image is created from the mask handle, and the handle itself is also stored
            // on the image list.
            m_images.Image = Image.FromHbitmap(bitmap);
            m_images.HBitmap = bitmap;
            m_images.UseSDKDraw = true;
            GC.KeepAlive(this); return true;
        }

        /// <summary>
        /// Shrinks the outer rect by Corners as the base class does, but paints only the right
        /// strip, the bottom strip and the top-right, bottom-left and bottom-right corners. It uses
        /// the same source slices and mirroring rules as ControlRenderer.DrawFrame. With depth 5
        /// and rect (0, 0, 100, 50), the inner span is (5, 5, 90, 40), so the right strip lands at
        /// (95, 5, 5, 40).
        /// </summary>
        public override void DrawFrame(Graphics grph, Rectangle rectInterior, int index, byte alphaSrc) {
            XHVTypes[] xhvOuter = new XHVTypes[4];
            XHVTypes[] xhvInner = new XHVTypes[4];
            xhvOuter[0] = new XHVTypes(ImageAlignHorz.Left, ImageAlignVert.Top);
            xhvOuter[1] = new XHVTypes(ImageAlignHorz.Right, ImageAlignVert.Top);
            xhvOuter[2] = new XHVTypes(ImageAlignHorz.Left, ImageAlignVert.Bottom);
            xhvOuter[3] = new XHVTypes(ImageAlignHorz.Right, ImageAlignVert.Bottom);
            xhvInner[0] = new XHVTypes(ImageAlignHorz.Left, ImageAlignVert.Stretch);
            xhvInner[1] = new XHVTypes(ImageAlignHorz.Right, ImageAlignVert.Stretch);
            xhvInner[2] = new XHVTypes(ImageAlignHorz.Stretch, ImageAlignVert.Top);
            xhvInner[3] = new XHVTypes(ImageAlignHorz.Stretch, ImageAlignVert.Bottom);

            Rectangle rectImage = m_params.RectImage;
            Rectangle rectDestInterior = rectInterior;
            rectDestInterior.X = m_params.Corners.Left + rectDestInterior.X;
            rectDestInterior.Y = m_params.Corners.Top + rectDestInterior.Y;
            { int rectDestInteriorWFirst = rectDestInterior.Width - m_params.Corners.Left;
                int rectDestInteriorHFirst = rectDestInterior.Height - m_params.Corners.Top;
                int rectDestInteriorH      = rectDestInteriorHFirst - m_params.Corners.Bottom;
                int rectDestInteriorW      = rectDestInteriorWFirst - m_params.Corners.Right;
                rectDestInterior.Width = rectDestInteriorW;
                rectDestInterior.Height = rectDestInteriorH;
            }

            if(rectDestInterior.Width > 0 || rectDestInterior.Height > 0) {
                if(rectDestInterior.Height > 0) {
                    if(m_params.Sides.Right > 0) {
                        { Rectangle rectDest = rectDestInterior;
                            rectDest.X = rectInterior.Right - m_params.Sides.Right;
                            rectDest.Width = m_params.Sides.Right;
                            Rectangle rectSrc;
                            if(m_mirror)
                                { int rectSrcY = m_params.Corners.Top + rectImage.Y;
                                    int rectSrcHeight = (rectImage.Height - m_params.Corners.Bottom) - m_params.Corners.Top;
                                    Rectangle rectSrc_a = new Rectangle(rectImage.X, rectSrcY, m_params.Sides.Right, rectSrcHeight);
                                    rectSrc = rectSrc_a;
                                }
                            else
                                { int rectSrcY = m_params.Corners.Top + rectImage.Y;
                                    int rectSrcHeight = (rectImage.Height - m_params.Corners.Bottom) - m_params.Corners.Top;
                                    Rectangle rectSrc_b = new Rectangle(rectImage.Right - m_params.Sides.Right, rectSrcY, m_params.Sides.Right, rectSrcHeight);
                                    rectSrc = rectSrc_b;
                                }

                            { XHVTypes xhv = xhvInner[1];
                                m_images.Draw(grph, rectDest, index, xhv.horz, xhv.vert, rectSrc, alphaSrc);
                            }
                        }
                    }
                }
                if(rectDestInterior.Width > 0) {
                    if(m_params.Sides.Bottom > 0) {
                        { Rectangle rectDest = rectDestInterior;
                            // In the same example the bottom strip lands at (5, 45, 90, 5).
                            rectDest.Y = rectInterior.Bottom - m_params.Sides.Bottom;
                            rectDest.Height = m_params.Sides.Bottom;
                            Rectangle rectSrc;
                            if(m_mirror)
                                { int rectSrcX = m_params.Corners.Right + rectImage.Left;
                                    int rectSrcY = rectImage.Bottom - m_params.Sides.Bottom;
                                    int rectSrcWidth = (rectImage.Width - m_params.Corners.Left) - m_params.Corners.Right;
                                    Rectangle rectSrc_a = new Rectangle(rectSrcX, rectSrcY, rectSrcWidth, m_params.Sides.Bottom);
                                    rectSrc = rectSrc_a;
                                }
                            else
                                { int rectSrcX = m_params.Corners.Left + rectImage.Left;
                                    int rectSrcY = rectImage.Bottom - m_params.Sides.Bottom;
                                    int rectSrcWidth = (rectImage.Width - m_params.Corners.Right) - m_params.Corners.Left;
                                    Rectangle rectSrc_b = new Rectangle(rectSrcX, rectSrcY, rectSrcWidth, m_params.Sides.Bottom);
                                    rectSrc = rectSrc_b;
                                }

                            { XHVTypes xhv = xhvInner[3];
                                m_images.Draw(grph, rectDest, index, xhv.horz, xhv.vert, rectSrc, alphaSrc);
                            }
                        }
                    }
                }
                // Corners still need both dimensions positive. Create sets every corner to at
                // least 3, so all three are drawn once the inner span is non-empty.
                if(m_params.Corners.Right > 0 && m_params.Corners.Top > 0) {
                    Rectangle rectSrc;
                    if(m_mirror)
                        { Rectangle rectSrc_a = new Rectangle(rectImage.Left, rectImage.Top, m_params.Corners.Right, m_params.Corners.Top);
                            rectSrc = rectSrc_a;
                        }
                    else
                        { Rectangle rectSrc_b = new Rectangle(rectImage.Right - m_params.Corners.Right, rectImage.Top, m_params.Corners.Right, m_params.Corners.Top);
                            rectSrc = rectSrc_b;
                        }

                    { XHVTypes xhv = xhvOuter[1];
                        m_images.Draw(grph, rectInterior, index, xhv.horz, xhv.vert, rectSrc, alphaSrc);
                }}

                if(m_params.Corners.Left > 0 && m_params.Corners.Bottom > 0) {
                    Rectangle rectSrc;
                    if(m_mirror)
                        { Rectangle rectSrc_a = new Rectangle(rectImage.Right - m_params.Corners.Left, rectImage.Bottom - m_params.Corners.Bottom, m_params.Corners.Left, m_params.Corners.Bottom);
                            rectSrc = rectSrc_a;
                        }
                    else
                        { Rectangle rectSrc_b = new Rectangle(rectImage.Left, rectImage.Bottom - m_params.Corners.Bottom, m_params.Corners.Left, m_params.Corners.Bottom);
                            rectSrc = rectSrc_b;
                        }

                    { XHVTypes xhv = xhvOuter[2];
                        m_images.Draw(grph, rectInterior, index, xhv.horz, xhv.vert, rectSrc, alphaSrc);
                }}

                if(m_params.Corners.Right > 0 && m_params.Corners.Bottom > 0) {
                    Rectangle rectSrc;
                    if(m_mirror)
                        { Rectangle rectSrc_a = new Rectangle(rectImage.Left, rectImage.Bottom - m_params.Corners.Bottom, m_params.Corners.Right, m_params.Corners.Bottom);
                            rectSrc = rectSrc_a;
                        }
                    else
                        { Rectangle rectSrc_b = new Rectangle(rectImage.Right - m_params.Corners.Right, rectImage.Bottom - m_params.Corners.Bottom, m_params.Corners.Right, m_params.Corners.Bottom);
                            rectSrc = rectSrc_b;
                        }

                    { XHVTypes xhv = xhvOuter[3];
                        m_images.Draw(grph, rectInterior, index, xhv.horz, xhv.vert, rectSrc, alphaSrc);
                }}
            }

            GC.KeepAlive(this); return ; 
        }

        /// <summary>
        /// The interior is a Sides.Right by Sides.Bottom block pulled in from the bottom-right
        /// corner by half the depth, using integer division. For rect (0, 0, 100, 50) with nDepth 5
        /// this gives X = 100 - 2 - 5 = 93, Y = 50 - 2 - 5 = 43 and a 5x5 size. The one-pixel
        /// interior slice is stretched over that block before the frame is drawn on top.
        /// </summary>
        public override void Draw(Graphics grph, Rectangle rect, int index, byte alphaSrc) {
            Rectangle rectInterior = rect;
            rectInterior.X = rect.Right - m_nDepth / 2 - m_params.Sides.Right;
            rectInterior.Y = rect.Bottom - m_nDepth / 2 - m_params.Sides.Bottom;

            rectInterior.Width = m_params.Sides.Right;
            rectInterior.Height = m_params.Sides.Bottom;
            FillInterior(grph, rectInterior, index, alphaSrc);
            DrawFrame(grph, rect, index, alphaSrc);
        }

        /// <summary>
        /// Adds nothing to the base disposal.
        /// </summary>
        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
        }
    }
}
