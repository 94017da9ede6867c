/*
 * Slices one bitmap into a nine-part frame of four corners, four side strips and an interior, and
 * paints those parts into any destination rectangle through an ImageListEx. Create fills m_params
 * and m_images from a resource and must succeed before drawing. Draw shrinks the target by Sides
 * and calls FillInterior first and DrawFrame second, so frame pieces are painted over the fill.
 * Corners, Sides, RectImage and RectInterior in m_params are read by all the drawing methods. When
 * m_mirror is set, every frame piece is read from the horizontally opposite edge of the bitmap.
 */
using FenvaVo.Shared;
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace FenvaVo.Visualization {
    public class ControlRenderer : IDisposable {
        /// <summary>
        /// Holds the source bitmap and slice size that every draw call reads from.
        /// </summary>
        protected readonly ImageListEx m_images = new ImageListEx();
        protected ControlRendererParams m_params;
        /// <summary>
        /// When set, each frame piece's source is taken from the opposite left or right edge of
        /// RectImage; Create does not change it.
        /// </summary>
        protected bool m_mirror;
        /// <summary>
        /// Checks only the image count, not whether m_params has been set.
        /// </summary>
        public bool IsValid { get { bool isValid_result = m_images.Count > 0; GC.KeepAlive(this); return isValid_result; } }
        public ControlRendererParams Params { get { return m_params; } }
        public ImageListEx Images { get { return m_images; } }
        /// <summary>
        /// Returns false when params is null or the resource name is null or empty. CleanUp runs
        /// first, so a failed call also leaves the renderer without a bitmap. With an empty
        /// resource name, m_params has already been replaced by the new parameters before
        /// returning. On success it loads the bitmap, fills in defaults for Sides and RectInterior,
        /// and optionally flips everything vertically.
        /// </summary>
        public virtual bool Create(ControlRendererParams @params, bool flipvert) {
            CleanUp();
            if(@params == null)
                return false;
            m_params = @params;
            if(m_params.ResourceName == null || m_params.ResourceName.Length == 0)
                {GC.KeepAlive(this); return false;}
            // The object is cast with as, so a missing resource or a non-bitmap resource leaves
            // Image null.
            ResourceManager rm = new ResourceManager(m_params.ResourceName, m_params.ResourceAssembly);
            m_images.Image = rm.GetObject(m_params.ResourceObjectName) as Bitmap;
            m_images.ImageSize = m_params.RectImage.Size;
            // Color.Empty means no transparent key, so only an explicit colour is passed on.
            if(@params.TransparentColor != Color.Empty)
                m_images.TransparentColor = @params.TransparentColor;
            // The vertical flip is applied to the loaded bitmap itself, so it must run after the
            // image is assigned and before any slicing rectangles are used.
            if(flipvert)
                m_images.Image.RotateFlip(RotateFlipType.RotateNoneFlipY);

            // Padding.Empty means all four values are zero, so unset sides fall back to the corner
            // sizes. Sides that differ from the corners must be set explicitly.
            if(m_params.Sides == Padding.Empty)
                m_params.Sides = m_params.Corners;

            // With no explicit interior, RectInterior is RectImage shrunk by Corners, relative to
            // RectImage's own origin. For example, a 20x20 RectImage with 4-pixel corners gives
            // (4, 4, 12, 12). FillInterior later offsets this by RectImage's position.
            if(m_params.RectInterior.IsEmpty)
                { Rectangle rectInterior_a = m_params.RectImage;
                    Rectangle rectInterior_b = m_params.RectImage;
                    Rectangle rectInterior_c = new Rectangle(0, 0, rectInterior_b.Width, rectInterior_a.Height);
                    rectInterior_c.X = m_params.Corners.Left + rectInterior_c.X;
                    rectInterior_c.Y = m_params.Corners.Top + rectInterior_c.Y;
                    rectInterior_c.Width = rectInterior_c.Width - m_params.Corners.Left - m_params.Corners.Right;
                    rectInterior_c.Height = rectInterior_c.Height - m_params.Corners.Top - m_params.Corners.Bottom;
                  m_params.RectInterior = rectInterior_c;
                }
            // Swaps top and bottom values on local copies of Corners, Sides and RectInterior; the
            // copies are then written back to m_params.
            if(flipvert)
                {   int tempCorner;

                    Padding corners = m_params.Corners;
                    tempCorner = corners.Top; corners.Top = corners.Bottom; corners.Bottom = tempCorner;
                    Padding sides = m_params.Sides;
                    tempCorner = sides.Top; sides.Top = sides.Bottom; sides.Bottom = tempCorner;

                    Rectangle rectInterior_d = m_params.RectInterior;
                    // Mirrors the interior about the image's horizontal centre and keeps its
                    // height. With a RectImage height of 20 and an interior at Y 3 with height 12
                    // (bottom 15), the new Y is 20 - 15 = 5.
                    rectInterior_d.Y = m_params.RectImage.Height - m_params.RectInterior.Bottom;
                    m_params.Corners = corners;
                    m_params.Sides = sides;
                    m_params.RectInterior = rectInterior_d;
                }
            m_images.UseSDKDraw = true;
            GC.KeepAlive(this); return true;
        }
        /// <summary>
        /// Same as Create without the vertical flip.
        /// </summary>
        public virtual bool Create(ControlRendererParams @params) { return Create(@params, false); }
        /// <summary>
        /// The interior is rect shrunk by Sides, not by Corners: rect (0, 0, 100, 40) with 4-pixel
        /// sides fills (4, 4, 92, 32). A rect smaller than the sides yields a negative interior
        /// size, which is passed on unchanged. The fill is drawn before the frame, so the frame
        /// covers it wherever they overlap.
        /// </summary>
        public virtual void Draw(Graphics grph, Rectangle rect, int index, byte alphaSrc) {
            Rectangle rectInterior = rect;
            rectInterior.X = rect.X + m_params.Sides.Left; rectInterior.Y = rect.Y + m_params.Sides.Top;
            rectInterior.Width = rectInterior.Width - m_params.Sides.Left - m_params.Sides.Right;
            rectInterior.Height = rectInterior.Height - m_params.Sides.Top - m_params.Sides.Bottom;
            FillInterior(grph, rectInterior, index, alphaSrc);
            DrawFrame(grph, rect, index, alphaSrc);
        }
        /// <summary>
        /// Draws fully opaque with an alpha of 255.
        /// </summary>
        public virtual void Draw(Graphics grph, Rectangle rect, int index) { Draw(grph, rect, index, 255); }
        /// <summary>
        /// Does nothing when RectInterior is empty; otherwise it copies the RectInterior slice of
        /// the bitmap into rectInterior using the given alignments.
        /// </summary>
        public void FillInterior(Graphics grph, Rectangle rectInterior, ImageAlignHorz horzAlign, ImageAlignVert vertAlign, int index, byte alphaSrc) {
            Rectangle rectImageInterior;
            Rectangle rectImage;
            if(m_params.RectInterior.IsEmpty)
                { GC.KeepAlive(this); return ; }
            rectImageInterior = m_params.RectInterior; 
            rectImage = m_params.RectImage;
            // Offsetting converts the interior from RectImage-relative to bitmap coordinates. For
            // example, interior (4, 4, 12, 12) in a RectImage at (40, 0) reads bitmap area (44, 4,
            // 12, 12).
            rectImageInterior.Offset(rectImage.Left, rectImage.Top);
            m_images.Draw(grph, rectInterior, index, horzAlign, vertAlign, rectImageInterior, alphaSrc);
            GC.KeepAlive(this); return; 
        }
        /// <summary>
        /// Stretches the interior slice in both directions to fill the target.
        /// </summary>
        public virtual void FillInterior(Graphics grph, Rectangle rectInterior, int index, byte alphaSrc) { FillInterior(grph, rectInterior, ImageAlignHorz.Stretch, ImageAlignVert.Stretch, index, alphaSrc); }
        /// <summary>
        /// The parameter is the outer rectangle being framed, since Draw passes its whole rect
        /// here. Each corner piece is drawn with its Left/Right and Top/Bottom alignment pair
        /// across that whole rectangle. Each side strip is pinned to its edge and stretched along
        /// it. Nothing is drawn, corners included, when the span between the corners has neither
        /// positive width nor positive height.
        /// </summary>
        public virtual void DrawFrame(Graphics grph, Rectangle rectInterior, int index, byte alphaSrc) { XHVTypes[] xhvOuter = new XHVTypes[4];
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
            // rectDestInterior is the outer rect minus Corners, which is the span the side strips
            // cover: rect (10, 10, 100, 40) with 4-pixel corners gives (14, 14, 92, 32).
            Rectangle rectDestInterior = rectInterior;
            rectDestInterior.X = m_params.Corners.Left + rectDestInterior.X;
            rectDestInterior.Y = m_params.Corners.Top + rectDestInterior.Y;
            rectDestInterior.Width = rectDestInterior.Width - m_params.Corners.Left - m_params.Corners.Right;
            rectDestInterior.Height = rectDestInterior.Height - m_params.Corners.Top - m_params.Corners.Bottom;

            if(rectDestInterior.Width > 0 || rectDestInterior.Height > 0) {
                // Left and right strips need vertical room between the corners; the top and bottom
                // strips further down need horizontal room.
                if(rectDestInterior.Height > 0) {
                    if(m_params.Sides.Left > 0) {
                        { Rectangle rectDest = rectDestInterior;
                            rectDest.X = rectInterior.X;
                            rectDest.Width = m_params.Sides.Left;

                            Rectangle rectSrc;
                            // The source is the bitmap column between the top and bottom corners,
                            // and mirroring takes it from RectImage's right edge instead. For a
                            // 20x20 RectImage at the origin with 4-pixel corners and sides, the
                            // unmirrored source is (0, 4, 4, 12).
                            if(m_mirror)
                                { Rectangle rectSrc_a = new Rectangle(rectImage.Right - m_params.Sides.Left, m_params.Corners.Top + rectImage.Top, m_params.Sides.Left, (rectImage.Height - m_params.Corners.Bottom) - m_params.Corners.Top);
                                    rectSrc = rectSrc_a;
                                }
                            else
                                { Rectangle rectSrc_b = new Rectangle(rectImage.Left, m_params.Corners.Top + rectImage.Top, m_params.Sides.Left, (rectImage.Height - m_params.Corners.Bottom) - m_params.Corners.Top);
                                    rectSrc = rectSrc_b;
                                }

                            { XHVTypes xhv = xhvInner[0];
                                m_images.Draw(grph, rectDest, index,xhv.horz, xhv.vert, rectSrc, alphaSrc);
                            }
                        }
                    }
                    if(m_params.Sides.Right > 0) {
                        { Rectangle rectDest = rectDestInterior;
                            // The right strip ends at the rect's right edge: 110 - 4 = 106 in the
                            // example.
                            rectDest.X = rectInterior.Right - m_params.Sides.Right; rectDest.Width = m_params.Sides.Right;

                            Rectangle rectSrc;
                            if(m_mirror)
                                { Rectangle rectSrc_a = new Rectangle(rectImage.X, m_params.Corners.Top + rectImage.Y, m_params.Sides.Right, (rectImage.Height - m_params.Corners.Bottom) - m_params.Corners.Top);
                                    rectSrc = rectSrc_a;
                                }
                            else
                                { Rectangle rectSrc_b = new Rectangle(rectImage.Right - m_params.Sides.Right, m_params.Corners.Top + rectImage.Y, m_params.Sides.Right, (rectImage.Height - m_params.Corners.Bottom) - m_params.Corners.Top);
                                    rectSrc = rectSrc_b;
                                }

                            { XHVTypes xhv = xhvInner[1];
                                m_images.Draw(grph, rectDest, index, xhv.horz, xhv.vert, rectSrc, alphaSrc);
                            }
                        }
                    }
                }
                if(rectDestInterior.Width > 0) {
                    if(m_params.Sides.Top > 0) {
                        { Rectangle rectDest = rectDestInterior;
                            rectDest.Y = rectInterior.Top; rectDest.Height = m_params.Sides.Top;

                            Rectangle rectSrc;
                            // With mirroring, the top strip's source starts after Corners.Right
                            // instead of Corners.Left. In both cases its width is the span between
                            // the two corners.
                            if(m_mirror)
                                { Rectangle rectSrc_a = new Rectangle(m_params.Corners.Right + rectImage.X, rectImage.Y, (rectImage.Width - m_params.Corners.Left) - m_params.Corners.Right, m_params.Sides.Top);
                                    rectSrc = rectSrc_a;
                                }
                            else
                                { Rectangle rectSrc_b = new Rectangle(m_params.Corners.Left + rectImage.X, rectImage.Top, (rectImage.Width - m_params.Corners.Right) - m_params.Corners.Left, m_params.Sides.Top);
                                    rectSrc = rectSrc_b;
                                }

                            { XHVTypes xhv = xhvInner[2];
                                m_images.Draw(grph, rectDest, index, xhv.horz, xhv.vert, rectSrc, alphaSrc);
                            }
                        }
                    }
                    if(m_params.Sides.Bottom > 0) {
                        { Rectangle rectDest = rectDestInterior;
                            // The bottom strip sits against the rect's bottom edge and reads the
                            // lowest Sides.Bottom rows of RectImage.
                            rectDest.Y = rectInterior.Bottom - m_params.Sides.Bottom; rectDest.Height = m_params.Sides.Bottom;

                            Rectangle rectSrc;
                            if(m_mirror)
                                { Rectangle rectSrc_a = new Rectangle(m_params.Corners.Right + rectImage.Left, rectImage.Bottom - m_params.Sides.Bottom, (rectImage.Width - m_params.Corners.Left) - m_params.Corners.Right, m_params.Sides.Bottom);
                                    rectSrc = rectSrc_a;
                                }
                            else
                                { Rectangle rectSrc_b = new Rectangle(m_params.Corners.Left + rectImage.Left, rectImage.Bottom - m_params.Sides.Bottom, (rectImage.Width - m_params.Corners.Right) - m_params.Corners.Left, m_params.Sides.Bottom);
                                    rectSrc = rectSrc_b;
                                }

                            { XHVTypes xhv = xhvInner[3];
                                m_images.Draw(grph, rectDest, index, xhv.horz, xhv.vert, rectSrc, alphaSrc);
                            }
                        }
                    }
                }
                // Each corner is drawn only when both of its dimensions are positive. It reads a
                // Corners-sized block from the matching bitmap corner, or from the horizontally
                // opposite one when mirroring.
                if(m_params.Corners.Left > 0 && m_params.Corners.Top > 0) {
                    Rectangle rectSrc;
                    if(m_mirror)
                        { Rectangle rectSrc_a = new Rectangle(rectImage.Right - m_params.Corners.Left, rectImage.Top, m_params.Corners.Left, m_params.Corners.Top);
                            rectSrc = rectSrc_a;
                        }
                    else
                        { Rectangle rectSrc_b = new Rectangle(rectImage.Left, rectImage.Top, m_params.Corners.Left, m_params.Corners.Top);
                            rectSrc = rectSrc_b;
                        }
                    { XHVTypes xhv = xhvOuter[0];
                        m_images.Draw(grph, rectInterior, index, xhv.horz, xhv.vert, rectSrc, alphaSrc);
                    }
                }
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
                        m_images.Draw(grph, rectInterior, index, xhv.horz,  xhv.vert, rectSrc, alphaSrc);
                    }
                }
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
                    }
                }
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
                    }
                }
            }
            GC.KeepAlive(this); return ; 
        }

        /// <summary>
        /// Drops the image list's bitmap so that a later Create starts from nothing; m_params is
        /// left as it was.
        /// </summary>
        public virtual void CleanUp() {
            if(m_images.Image != null)
                m_images.Image = null;
            GC.KeepAlive(this); return; 
        }

        /// <summary>
        /// Only explicit disposal releases anything. The finally block disposes the image list even
        /// if CleanUp throws.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if(disposing){
                try{
                    CleanUp();
                }finally{((IDisposable)(m_images)).Dispose();}
            }
        }
        /// <summary>
        /// Finalization is suppressed because disposal has already run.
        /// </summary>
        public void Dispose() {Dispose(true); GC.SuppressFinalize(this); GC.KeepAlive(this);}
    }
}
