/*
 * Holds one strip bitmap of equally sized images laid end to end, and draws the image at an index
 * by offsetting the source rectangle by index times the cell width or height. Setting Image or
 * TransparentColor applies transparency, rebuilds the GDI bitmap handle used by the SDK drawing
 * path and re-detects orientation. Setting ImageSize re-detects orientation too. The Draw
 * overloads choose between Graphics.DrawImage and GlobalUtils.SDKDrawImage2 by UseSDKDraw.
 * AdaptColors recolors a copy of the strip in HSL space and installs it through the Image setter.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Resources;
using FenvaVo.Shared.Localization;
using FenvaVo.Shared.Win32;

namespace FenvaVo.Shared
{
	/// <summary>
	/// This is a best-in-class image list, providing transparency and easy image
	/// splitting using an integer index. Unlike ImageList, this image list is oriented
	/// to just pre-splitted long-format bitmaps (either the bitmap's width=image's width,
	/// or bitmap's height=image's height), where the images are written sequentially,
	/// using index to return them. This provides a lot of convenience and ease for building
	/// cool applications with images.
	/// </summary>
    public class ImageListEx : IDisposable
    {
        #region Constants

		/// <summary>
		/// Largest distance allowed between a pixel's hue and the base color's hue for
		/// CreateAdaptedImage to recolor it. It is static, so it is shared by every instance.
		/// </summary>
		public static double ColorTolerance = 0.20;

        #endregion

        #region Member Variables

		private Bitmap m_bitmap;
		/// <summary>
		/// GDI handle built from m_bitmap. The instance deletes whatever handle it holds when the
		/// image is replaced and on Dispose.
		/// </summary>
		private IntPtr m_hBitmap;
		private Color m_transparentColor;
		/// <summary>
		/// Size of one cell in the strip. Count, orientation detection and every source offset are
		/// derived from it.
		/// </summary>
		private Size m_imageSize;
		/// <summary>
		/// True when cells are stacked top to bottom, so index offsets move along Y instead of X.
		/// </summary>
		private bool m_vertical;
		/// <summary>
		/// Selects GlobalUtils.SDKDrawImage2 on m_hBitmap instead of Graphics.DrawImage on
		/// m_bitmap.
		/// </summary>
		private bool m_useSDKDraw;

        #endregion

        #region Construction

		public ImageListEx()
		{
            // Cells default to 16x16 until ImageSize is set.
            Size size = new Size(16, 16);
			this.m_imageSize = size;
		}

        #endregion

        #region Destruction

		/// <summary>
		/// Resources are released only when called with true; a false call does nothing.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
            if (disposing)
            {
                DisposeMe();
            }
		}

		private void DisposeMe()
		{
			IDisposable disposable = this.m_bitmap;
			if (disposable != null)
			{
				disposable.Dispose();
			}
			Win32API.DeleteObject(this.m_hBitmap);
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

        #endregion

        #region Properties

		public Bitmap Image
		{
			get
			{
				return this.m_bitmap;
			}
			set
			{
				// Assigning the current bitmap again is a no-op. Otherwise the previous bitmap is
				// disposed, so the caller hands ownership of the new one to this list.
				Bitmap bmp = this.m_bitmap;
				if (!ReferenceEquals(value, bmp))
				{
					IDisposable disposable3 = bmp;
					if (disposable3 != null)
					{
						disposable3.Dispose();
					}
					Win32API.DeleteObject(this.m_hBitmap);
					this.m_hBitmap = IntPtr.Zero;
					this.m_bitmap = value;
					if (value != null)
					{
						// Transparency is applied before the handle is created, so the SDK path
						// sees it too.
						if (!this.m_transparentColor.IsEmpty)
						{
							this.m_bitmap.MakeTransparent(this.m_transparentColor);
						}
						this.m_hBitmap = GlobalUtils.CreateHBitmap(this.m_bitmap);
						CheckOrientation();
					}
				}
			}
		}

		public Color TransparentColor
		{
			get
			{
				return this.m_transparentColor;
			}
			set
			{
				// MakeTransparent changes the bitmap in place. Pixels made transparent by an
				// earlier color stay transparent.
				this.m_transparentColor = value;
				Bitmap bmp = this.m_bitmap;
				if (bmp != null)
				{
					bmp.MakeTransparent(value);
					Win32API.DeleteObject(this.m_hBitmap);
					this.m_hBitmap = GlobalUtils.CreateHBitmap(bmp);
					CheckOrientation();
				}
			}
		}

		/// <summary>
		/// Uses integer division, so a partial trailing cell is ignored. For example, a
		/// 100-pixel-wide strip with 16-pixel cells gives 6.
		/// </summary>
		public int Count
		{
			get
			{
				Bitmap bmp = this.m_bitmap;
				if (bmp == null)
				{
					return 0;
				}
				if (this.m_vertical)
				{
					return (bmp.Height / this.m_imageSize.Height);                    
				}
				return (bmp.Width / this.m_imageSize.Width);
			}
		}

		public Size ImageSize
		{
			get
			{
				return this.m_imageSize;
			}
			set
			{
				if (value != this.m_imageSize)
				{
					this.m_imageSize = value;
					CheckOrientation();
				}
			}
		}

		/// <summary>
		/// Replacing the handle here does not delete the old one. The new handle becomes owned by
		/// this instance and is deleted on Dispose.
		/// </summary>
		public IntPtr HBitmap
		{
			get
			{
				return this.m_hBitmap;
			}
			set
			{
				this.m_hBitmap = value;
			}
		}

		/// <summary>
		/// A manual value is overwritten by CheckOrientation whenever Image, TransparentColor or
		/// ImageSize changes while a bitmap is present.
		/// </summary>
		public bool Vertical
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.m_vertical;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.m_vertical = value;
			}
		}

		public bool UseSDKDraw
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.m_useSDKDraw;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.m_useSDKDraw = value;
			}
		}

        #endregion

        #region Methods

		/// <summary>
		/// Aligns a cell, or part of one, inside destRect without scaling along an aligned axis,
		/// cropping the source when it is larger. An empty srcRect means the whole cell, relative
		/// to the cell at index. Any alignment value other than the three handled leaves that axis
		/// at destRect's extent, so the image is stretched along it.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Draw(Graphics grph, Rectangle destRect, int index, ImageAlignHorz horzAlignment
             , ImageAlignVert vertAlignment, Rectangle srcRect, byte alphaSrc)
		{
			Rectangle rectangle;
			int num;
			int num2;
			int num3;
			int num4;
			Rectangle rectangle2;
			Rectangle rectangle3;
			bool aligned;
			if (srcRect.IsEmpty)
			{
                Size size2;
                Size size = this.m_imageSize;
                size2 = this.m_imageSize;
				Rectangle rectangle4 = new Rectangle(0, 0, size2.Width, size.Height);
				srcRect = rectangle4;
			}
			if (srcRect.IsEmpty)
			{
				return false;
			}
			rectangle = destRect;
			aligned = true;
			switch (horzAlignment)
			{
			case ImageAlignHorz.Left:
				rectangle.Width = srcRect.Width;
				break;

			case ImageAlignHorz.Right:
				rectangle.X = rectangle.Right - srcRect.Width;
				rectangle.Width = srcRect.Width;
				break;

			// Example: destRect (10,0,20,20) with a 32-wide source gives num = -6, so the
			// rectangle becomes X=4, Width=32 before clipping.
			case ImageAlignHorz.Center:
				num = (rectangle.Width - srcRect.Width) / 2;
				rectangle.X += num;
				rectangle.Width = srcRect.Width;
				break;

			default:
				aligned = false;
				break;
			}
			if (aligned)
			{
				rectangle2 = rectangle;
				// Clipping to destRect shifts the source window by the amount cut off. Continuing
				// the example, the clip gives X=10, Width=20, then num3 = 0-4 = -4, so srcRect.X =
				// 6 and Width = 20, which keeps the centre of the image.
				rectangle.Intersect(destRect);
                if ((rectangle.Width > 0) && (rectangle.Width != srcRect.Width))
                {
				    num3 = srcRect.X - rectangle2.X;
				    srcRect.X = rectangle.X + num3;
				    srcRect.Width = Math.Min(rectangle.Width, srcRect.Width);
			    }
			}

			aligned = true;
			switch (vertAlignment)
			{
			case ImageAlignVert.Top:
				rectangle.Height = srcRect.Height;
				break;

			case ImageAlignVert.Bottom:
				rectangle.Y = rectangle.Bottom - srcRect.Height;
				rectangle.Height = srcRect.Height;
				break;

			case ImageAlignVert.Center:
				num2 = (rectangle.Height - srcRect.Height) / 2;
				rectangle.Y += num2;
				rectangle.Height = srcRect.Height;
				break;

			default:
				aligned = false;
				break;
			}
			if (aligned)
			{
				rectangle3 = rectangle;
				rectangle.Intersect(destRect);
	            if ((rectangle.Height > 0) && (rectangle.Height != srcRect.Height))
	            {
					num4 = srcRect.Y - rectangle3.Y;
					srcRect.Y = rectangle.Y + num4;
					srcRect.Height = Math.Min(rectangle.Height, srcRect.Height);
				}
			}
			// The final destination and the cell-relative part are passed to the part overload,
			// which adds the index offset.
			if (!srcRect.IsEmpty && !rectangle.IsEmpty)
			{
				this.Draw(grph, index, rectangle, srcRect);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Scales the whole cell at index into destRect. The index is not range-checked. For
		/// example, index 3 with 16-pixel horizontal cells reads x 48 to 64.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Draw(Graphics grph, int index, Rectangle destRect)
		{
			Rectangle rectangle;
			Size size;
			Rectangle rectangle2;
            Size size5;
			if (this.m_vertical)
			{
				if (this.m_useSDKDraw)
				{
					size = this.m_bitmap.Size;
					Rectangle rectangle3 = new Rectangle(0, this.m_imageSize.Height * index, this.m_imageSize.Width, this.m_imageSize.Height);
					rectangle2 = rectangle3;
					// The SDK path passes full opacity (0xff), the strip's size and whether its
					// pixel format carries alpha.
					GlobalUtils.SDKDrawImage2(grph, this.m_hBitmap, destRect, rectangle2, 0xff, size, System.Drawing.Image.IsAlphaPixelFormat(this.m_bitmap.PixelFormat));
				}
				else
				{
                    int offset = m_imageSize.Height * index;
                    grph.DrawImage(m_bitmap
                        , destRect
                        , 0, offset
                        , m_imageSize.Width, m_imageSize.Height
                        , GraphicsUnit.Pixel);
				}
			}
			else if (this.m_useSDKDraw)
			{
				size5 = this.m_bitmap.Size;
                Rectangle rectangle4 = new Rectangle(this.m_imageSize.Width * index, 0, this.m_imageSize.Width, this.m_imageSize.Height);
				rectangle = rectangle4;
				GlobalUtils.SDKDrawImage2(grph, this.m_hBitmap, destRect, rectangle, 0xff, size5, System.Drawing.Image.IsAlphaPixelFormat(this.m_bitmap.PixelFormat));
			}
			else
			{
                int offset = m_imageSize.Width * index;
                  
				grph.DrawImage(m_bitmap
                    , destRect
                    , offset, 0
                    , m_imageSize.Width, this.m_imageSize.Height
                    , GraphicsUnit.Pixel);
			}
			return true;
		}

		/// <summary>
		/// rectPart is relative to the cell, and the cell offset is added to it. For example, index
		/// 2 in a horizontal strip of 16-wide cells with rectPart (4,0,8,16) reads source x 36.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Draw(Graphics grph, int index, Rectangle destRect, Rectangle rectPart)
		{
			int num;
			Rectangle rectangle2;
		    Rectangle rectangle;
			int num3;
			Size size;
			Size size2;
			if (this.m_vertical)
			{
				if (this.m_useSDKDraw)
				{
					size = this.m_bitmap.Size;
					num3 = this.m_imageSize.Height * index;
					rectangle = new Rectangle(rectPart.Left, rectPart.Top + num3, rectPart.Width, rectPart.Height);
					GlobalUtils.SDKDrawImage2(grph, this.m_hBitmap, destRect, rectangle, 0xff, size, System.Drawing.Image.IsAlphaPixelFormat(this.m_bitmap.PixelFormat));
				}
				else
				{
                    int offset = m_imageSize.Height * index;
                    grph.DrawImage(m_bitmap
                        , destRect
                        , rectPart.Left, offset + rectPart.Top
                        , rectPart.Width, rectPart.Height
                        , GraphicsUnit.Pixel);

				}
			}
			else if (this.m_useSDKDraw)
			{
				size2 = this.m_bitmap.Size;
				num = this.m_imageSize.Width * index;
				rectangle2 = new Rectangle(rectPart.Left + num, rectPart.Top, rectPart.Width, rectPart.Height);
				GlobalUtils.SDKDrawImage2(grph, this.m_hBitmap, destRect, rectangle2, 0xff, size2, System.Drawing.Image.IsAlphaPixelFormat(this.m_bitmap.PixelFormat));
			}
			else
			{
                int offset = index * this.m_imageSize.Width;
                grph.DrawImage(this.m_bitmap
                    , destRect
                    , rectPart.Left + offset
                    , rectPart.Top
                    , rectPart.Width
                    , rectPart.Height
                    , GraphicsUnit.Pixel);
			}
			return true;
		}

		/// <summary>
		/// Routing the result through the Image setter disposes the old strip, reapplies the
		/// transparent color and rebuilds the handle.
		/// </summary>
		public void AdaptColors(Color colorBase, Color colorTone, Color colorBtnFace)
		{
            Bitmap value;
			value = this.CreateAdaptedImage(colorBase, colorTone, colorBtnFace);
			this.Image = value;
		}

		/// <summary>
		/// Returns a new recolored copy that the caller owns, and requires a loaded bitmap. Each
		/// pixel whose hue lies within ColorTolerance of colorBase's hue is shifted by the hue,
		/// saturation and lightness differences between colorTone and colorBase. Pixels equal in
		/// ARGB to the key color are left untouched.
		/// </summary>
		public Bitmap CreateAdaptedImage(Color colorBase, Color colorTone, Color colorBtnFace)
		{
			int num;
			int num2;
            Bitmap bitmap = this.m_bitmap.Clone() as Bitmap;
			double num3 = 0.0;
			double num4 = 0.0;
			double num5 = 0.0;
			double num6 = 0.0;
			double num7 = 0.0;
			double num8 = 0.0;
			double num9 = 0.0;
            // The outputs are hue, saturation and lightness, in that order. num6, num5 and num4
            // receive colorTone's values.
            DrawManager.RGBtoHSL(colorBase, ref num9, ref num8, ref num7);
			DrawManager.RGBtoHSL(colorTone, ref num6, ref num5, ref num4);
			double num10 = num6 - num9;
			double num11 = num4 - num7;
			double num12 = num5 - num8;
			// When the tone's hue is above 0.5, a recolored pixel keeps its own lightness;
			// otherwise the lightness delta is applied.
			bool flag = num6 > 0.5 ? true : false;
			// The key color is the transparent color, or colorBtnFace when none has been set.
			Color color = (this.m_transparentColor == Color.Empty) ? colorBtnFace : this.m_transparentColor;
			int width = bitmap.Width;
			int height = bitmap.Height;
			for (num = 0; num < width; num++)
			{
				for (num2 = 0; num2 < height; num2++)
				{
					Color pixel = bitmap.GetPixel(num, num2);
					byte a = pixel.A;
					if (pixel.ToArgb() != color.ToArgb())
					{
						// This overwrites num5 and num4 with the pixel's values. The deltas were
						// captured before the loop, so the loop depends on them only through num12
						// and num11.
						DrawManager.RGBtoHSL(pixel, ref num3, ref num5, ref num4);
                        Color colorNew = pixel;
						if (Math.Abs((double)(num9 - num3)) < ImageListEx.ColorTolerance)
						{
							// The shifted hue is wrapped by MakeHue_ONE, while saturation and
							// lightness are clamped to the range 0 to 1.
							double num13 = DrawManager.MakeHue_ONE(num3 + num10);
							double num14 = Math.Max(0.0, Math.Min(1.0, (double)(num5 + num12)));
							double num15 = Math.Max(0.0, Math.Min(1.0, (double)(num4 + num11)));
                            double num16;
							if (flag)
							{
								num16 = num4;
							}
							else
							{
								num16 = num15;
							}
							colorNew = DrawManager.HLStoRGB_ONE(num13, num16, num14);
						}
                        // The HSL conversion drops alpha, so the pixel's original alpha is
                        // reattached. Pixels outside the tolerance are written back with their own
                        // color.
                        Color color3 = System.Drawing.Color.FromArgb((int)a, colorNew.R, colorNew.G, colorNew.B);
                        colorNew = color3;
						bitmap.SetPixel(num, num2, color3);
					}
				}
			}
			return bitmap;
		}
	
		/// <summary>
		/// Treats the strip as vertical exactly when the bitmap's width equals the cell width. For
		/// example, 16x64 with 16x16 cells is vertical with Count 4, and 64x16 is horizontal. A
		/// single 16x16 image counts as vertical. Nothing changes while there is no bitmap.
		/// </summary>
		private void CheckOrientation()
		{
                if (this.m_bitmap != null)
                {
                    byte value = (byte)((this.m_bitmap.Width == this.m_imageSize.Width) ? 1 : 0);
                    this.m_vertical = value != 0;
                }
		}

        #endregion
    }
}
