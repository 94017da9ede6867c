/*
 * Lays out and paints a grid cell that shows an image and text together, taking both from a
 * GridImageTextItem held as the cell's item data. CalcImageAndTextRect sizes one combined block
 * from the image size, the measured TextSize and ImageTextSpacing, then aligns that block inside
 * the content rectangle. CalcImageRect and CalcTextRect place each part at opposite ends of that
 * block, as the TextImageRelation directs. DrawContent clips to the cell, draws the image itself
 * and hands the text rectangle to the base TextCell for rendering. When the item data is missing
 * or of another type, the rectangle helpers return Rectangle.Empty, GetImage returns null and
 * GetText returns an empty string.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FenvaVo.Controls.Grid
{
	/// <summary>
	/// Summary description for ImageTextCell.
	/// </summary>
	public class ImageTextCell : TextCell
	{
		/// <summary>
		/// Initializes a new instance of the ImageTextCell class.
		/// </summary>
		/// <param name="grid">Grid</param>
		/// <param name="column">Column</param>
		/// <param name="row">Row</param>
		public ImageTextCell(GridControl grid, int column, int row)
			: base(grid, column, row)
		{
			// bGoAhead stays false if setting the properties throws, so the finally block disposes
			// the half-built cell before the exception leaves the constructor.
			bool bGoAhead = false;
			try
			{
				// image text cells currently do not support overfloat
				// otherwise the drawing will look wonky
				CanOverfloat = false;

				bGoAhead = true;
			}
			finally
			{
				if (!bGoAhead)
					Dispose(true);
			}
		}

		/// <summary>
		/// Calculates Image rectangle.
		/// </summary>
		/// <returns>Bounding rectangle</returns>
		public virtual Rectangle CalcImageRect()
		{
			// Places the image inside the block from CalcImageAndTextRect. On the cross axis it is
			// centred unless it is the larger part. On the main axis it is pinned to the block end
			// named by Relation. Example: ImageBeforeText with a 16x16 image, 50x12 text and
			// spacing 4, in a block at (10,20) sized 70x16. The image is taller, so Y is 20, and X
			// is the block's left, 10.
			if (DataItem != null && DataItem.ItemData != null)
			{
				GridImageTextItem dataItem = DataItem.ItemData as GridImageTextItem;

				if (dataItem == null)
				{
					GC.KeepAlive(this);
					return Rectangle.Empty;
				}

				Rectangle rectImageAndText = CalcImageAndTextRect();

				// A hidden text or hidden image counts as zero size, so the visible part alone
				// decides the centring.
				Size sizeText = (dataItem.ShowText) ? TextSize : Size.Empty;
				Size sizeImage = Size.Empty;

				Image img = dataItem.ImageData;

				if (img != null && dataItem.ShowImage)
					sizeImage = img.Size;

				// Overlay puts image and text over the same area, so the whole block is returned.
				if (dataItem.Relation == TextImageRelation.Overlay)
				{
					GC.KeepAlive(this);
					return rectImageAndText;
				}

				Rectangle rectImage = new Rectangle();

				if (dataItem.Relation == TextImageRelation.ImageBeforeText ||
					dataItem.Relation == TextImageRelation.TextBeforeImage)
				{
					if (sizeImage.Height > sizeText.Height)
						rectImage.Y = rectImageAndText.Top;
					else
					{
						// Centres the image vertically when the text is at least as tall. The
						// division truncates: a block height of 16 and an image of 9 give an
						// offset of 3.
						int showImageY = (rectImageAndText.Height - sizeImage.Height) / 2;
						rectImage.Y = rectImageAndText.Top + showImageY;
					}
				}

				if (dataItem.Relation == TextImageRelation.ImageAboveText ||
					dataItem.Relation == TextImageRelation.TextAboveImage)
				{
					if (sizeImage.Width > sizeText.Width)
						rectImage.X = rectImageAndText.Left;
					else
					{
						int showImageX = (rectImageAndText.Width - sizeImage.Width) / 2;
						rectImage.X = rectImageAndText.Left + showImageX;
					}
				}

				switch (dataItem.Relation)
				{
				case TextImageRelation.ImageAboveText:
					rectImage.Y = rectImageAndText.Top;
					break;

				case TextImageRelation.TextAboveImage:
					// Bottom minus the image height puts the image below the text, leaving the
					// text and the spacing above it inside the block.
					rectImage.Y = rectImageAndText.Bottom - sizeImage.Height;
					break;

				case TextImageRelation.ImageBeforeText:
					rectImage.X = rectImageAndText.Left;
					break;

				case TextImageRelation.TextBeforeImage:
					// Right minus the image width puts the image after the text and spacing inside
					// the block.
					rectImage.X = rectImageAndText.Right - sizeImage.Width;
					break;
				}

				rectImage.Size = sizeImage;

				GC.KeepAlive(this);
				return rectImage;
			}

			GC.KeepAlive(this);
			return Rectangle.Empty;
		}

		/// <summary>
		/// Calculates text rectangle.
		/// </summary>
		/// <returns>Bounding rectangle</returns>
		public virtual Rectangle CalcTextRect()
		{
			// Mirrors CalcImageRect with the roles of image and text swapped, so the two
			// rectangles land at opposite ends of the same block. In the 16x16 image, 50x12 text
			// example the text is shorter, so its Y is 20 + (16 - 12) / 2 = 22.
			if (DataItem != null && DataItem.ItemData != null)
			{
				GridImageTextItem dataItem = DataItem.ItemData as GridImageTextItem;

				if (dataItem == null)
				{
					GC.KeepAlive(this);
					return Rectangle.Empty;
				}

				Rectangle rectImageAndText = CalcImageAndTextRect();

				if (dataItem.Relation == TextImageRelation.Overlay)
					return rectImageAndText;

				Image img = GetImage();
				Size sizeImg = (img != null && dataItem.ShowImage) ? img.Size : Size.Empty;

				Size sizeText = TextSize;

				if (!dataItem.ShowText)
					sizeText = Size.Empty;

				Rectangle rectText = new Rectangle();

				if (dataItem.Relation == TextImageRelation.ImageBeforeText || 
					dataItem.Relation == TextImageRelation.TextBeforeImage)
				{
					if (sizeText.Height > sizeImg.Height)
						rectText.Y = rectImageAndText.Top;
					else
					{
						int showTextY = (rectImageAndText.Height - sizeText.Height) / 2;
						rectText.Y = rectImageAndText.Top + showTextY;
					}
				}

				if (dataItem.Relation == TextImageRelation.ImageAboveText ||
					dataItem.Relation == TextImageRelation.TextAboveImage)
				{
					if (sizeText.Width > sizeImg.Width)
						rectText.X = rectImageAndText.Left;
					else
					{
						int showTextX = (rectImageAndText.Width - sizeText.Width) / 2;
						rectText.X = rectImageAndText.Left + showTextX;
					}
				}

				switch (dataItem.Relation)
				{
				case TextImageRelation.ImageAboveText:
					rectText.Y = rectImageAndText.Bottom - sizeText.Height;
					break;

				case TextImageRelation.TextAboveImage:
					rectText.Y = rectImageAndText.Top;
					break;

				case TextImageRelation.ImageBeforeText:
					// Text starts after the image and the gap: 10 + 16 + 4 = 30 in the example.
					// This equals the block's right edge minus the text width.
					int nImageRight = rectImageAndText.Left + sizeImg.Width;
					rectText.X = dataItem.ImageTextSpacing + nImageRight;
					break;

				case TextImageRelation.TextBeforeImage:
					rectText.X = rectImageAndText.Left;
					break;
				}

				rectText.Size = sizeText;

				GC.KeepAlive(this);
				return rectText;
			}

			GC.KeepAlive(this);
			return Rectangle.Empty;
		}

		/// <summary>
		/// Calculates text layout size.
		/// </summary>
		/// <returns>Text layout size</returns>
		public override Size CalcTextLayoutSize()
		{
			// Gives the area left for text layout: the content rectangle minus the image and
			// ImageTextSpacing along the stacking axis. Overlay keeps the full size. Example: a
			// 100x20 content area, a 16-wide image and spacing 4 beside the text leave 80x20. The
			// deduction happens whenever ImageData is set, even if ShowImage is off.
			Rectangle rcContent = base.CalcContentRect();

			if (DataItem != null && DataItem.ItemData != null)
			{
				GridImageTextItem dataItem = DataItem.ItemData as GridImageTextItem;

				if (dataItem == null)
				{
					GC.KeepAlive(this);
					return rcContent.Size;
				}

				Image img = dataItem.ImageData;

				// no image do not adjust text layout
				if (img == null)
				{
					GC.KeepAlive(this);
					return rcContent.Size;
				}

				switch (dataItem.Relation)
				{
				case TextImageRelation.TextAboveImage:
				case TextImageRelation.ImageAboveText:
					rcContent.Height = (rcContent.Height - img.Height) - dataItem.ImageTextSpacing;
					break;

				case TextImageRelation.ImageBeforeText:
				case TextImageRelation.TextBeforeImage:
					rcContent.Width = (rcContent.Width - img.Width) - dataItem.ImageTextSpacing;
					break;
				}

				GC.KeepAlive(this);
				return rcContent.Size;
			}

			GC.KeepAlive(this);
			return rcContent.Size;
		}

		/// <summary>
		/// Draws cell content.
		/// </summary>
		/// <param name="grph">Graphics used to render cell content.</param>
		/// <param name="bounds">Cell bounds.</param>
		/// <param name="strData">The text to show. If it is null, the text 
		/// cell is drawn from property value.</param>
		/// <returns>Size of content.</returns>
		public override Size DrawContent(Graphics grph, Rectangle bounds, string strData)
		{
			// Cells smaller than 2x2, and data that is not a GridImageTextItem, draw nothing but
			// still report bounds.Size.
			if (DataItem != null && DataItem.ItemData != null && bounds.Height >= 2 && bounds.Width >= 2)
			{
				GridImageTextItem dataItem = DataItem.ItemData as GridImageTextItem;

				if (dataItem == null)
				{
					GC.KeepAlive(this);
					return bounds.Size;
				}

				// Clipping to the cell bounds keeps both the stretched Overlay image and the text
				// painting inside this cell.
				Region region = new Region(bounds);
				grph.Clip = region;

				// Calculate rectangle for the image
				Rectangle imageRect = CalcImageRect();

				Image img = GetImage();

				if (img != null && dataItem.ShowImage)
				{
					if (dataItem.Relation == TextImageRelation.Overlay)
					{
						// stretch the image to the whole cell content..
						grph.DrawImage(img, bounds);
					}
					else
					{
						// ..otherwise don't stretch it, just display it..
						grph.DrawImageUnscaledAndClipped(img, imageRect);
					}
				}

				// Calculate rectangle for the text
				string text = GetText();

				// The text is passed to the base explicitly, so TextCell.DrawContent draws it
				// without calling FormatData. CanOverfloat, cleared in the constructor, keeps the
				// text from spilling into neighbouring columns.
				if (text != null && dataItem.ShowText)
				{
					Rectangle textRect = CalcTextRect();
					// One extra pixel in each direction makes the rectangle exceed the measured
					// TextSize it was built from.
					textRect.Width = textRect.Width + 1;
					textRect.Height = textRect.Height + 1;

					// "Render" the text
					base.DrawContent(grph, textRect, text);
				}

				// ResetClip removes clipping entirely rather than restoring any clip the caller
				// had set.
				grph.ResetClip();
				GC.KeepAlive(this);
				return bounds.Size;
			}

			GC.KeepAlive(this);
			return bounds.Size;
		}

		/// <summary>
		/// Calculates Image and text rectangle.
		/// </summary>
		/// <returns>Bounding rectangle</returns>
		public virtual Rectangle CalcImageAndTextRect()
		{
			if (DataItem != null && DataItem.ItemData != null)
			{
				GridImageTextItem dataItem = DataItem.ItemData as GridImageTextItem;

				if (dataItem == null)
				{
					GC.KeepAlive(this);
					return Rectangle.Empty;
				}

				Image img = dataItem.ImageData;
				Size sizeImg = (img != null && dataItem.ShowImage) ? img.Size : Size.Empty;
				// Builds the block size from both parts plus ImageTextSpacing, then positions the
				// block within this content rectangle.
				Rectangle rcResult = CalcContentRect();

				Rectangle rcContent = rcResult;

				if (dataItem.Relation == TextImageRelation.Overlay)
					return rcResult;

				GridContentAlignmentFlags align = Style.ContentAlignment;

				Size sizeText = TextSize;

				if (!dataItem.ShowText)
					sizeText = Size.Empty;

				// An unset alignment is treated as bottom-left when placing the combined image and
				// text block.
				if (align == GridContentAlignmentFlags.NotSet)
					align = GridContentAlignmentFlags.BottomLeft;

				Size recSize = new Size();

				switch (dataItem.Relation)
				{
					case TextImageRelation.ImageAboveText:
					case TextImageRelation.TextAboveImage:
					{
						// Stacked parts add their heights and take the wider width, while
						// side-by-side parts add their widths and take the taller height. The
						// spacing is added even when one part is hidden and has zero size.
						int nHeight = sizeImg.Height + sizeText.Height;
						recSize.Height = dataItem.ImageTextSpacing + nHeight;
						recSize.Width = Math.Max(sizeImg.Width, sizeText.Width);
						break;
					}

					case TextImageRelation.ImageBeforeText:
					case TextImageRelation.TextBeforeImage:
					{
						int nWidth = sizeImg.Width + sizeText.Width;
						recSize.Width = dataItem.ImageTextSpacing + nWidth;
						recSize.Height = Math.Max(sizeImg.Height, sizeText.Height);
						break;
					}
				}

				// Each alignment bit is tested on its own, so if several are set the later check
				// wins. An axis with no bit set keeps the content rectangle's origin. Example: a
				// 70x16 block centred both ways in a 100x40 content area at (0,0) lands at
				// (15,12).
				if ((align & GridContentAlignmentFlags.Top) != 0)
					rcResult.Y = rcContent.Y;

				if ((align & GridContentAlignmentFlags.VerticalCenter) != 0)
				{
					int nTop = (rcContent.Height - recSize.Height) / 2;
					rcResult.Y = rcContent.Y + nTop;
				}

				if ((align & GridContentAlignmentFlags.Bottom) != 0)
					rcResult.Y = rcContent.Bottom - recSize.Height;

				if ((align & GridContentAlignmentFlags.Left) != 0)
					rcResult.X = rcContent.X;

				if ((align & GridContentAlignmentFlags.HorizontalCenter) != 0)
				{
					int nLeft = (rcContent.Width - recSize.Width) / 2;
					rcResult.X = rcContent.X + nLeft;
				}

				if ((align & GridContentAlignmentFlags.Right) != 0)
					rcResult.X = rcContent.Right - recSize.Width;

				rcResult.Size = recSize;

				GC.KeepAlive(this);
				return rcResult;
			}

			GC.KeepAlive(this);
			return Rectangle.Empty;
		}

		/// <summary>
		/// Returns cell data.
		/// </summary>
		/// <returns>Object</returns>
		public override object GetEditData()
		{
			// Without an active editor, the raw item data is returned unchanged.
			if (m_editControl == null)
			{
				if (DataItem == null)
				{
					GC.KeepAlive(this);
					return null;
				}

				object obj = DataItem.ItemData;

				GC.KeepAlive(this);
				return obj;
			}

			GridImageTextItem str;

			// An existing GridImageTextItem is updated in place, so its image and other settings
			// survive and only ItemText takes the editor's text. Data of another type is replaced
			// by a new item.
			if (DataItem != null && DataItem.ItemData != null)
				str = DataItem.ItemData as GridImageTextItem ?? new GridImageTextItem();
			else
				str = new GridImageTextItem();

			str.ItemText = m_editControl.Text;

			if (DataItem != null)
				DataItem.Updated = true;

			GC.KeepAlive(this);
			return str;
		}

		/// <summary>
		/// Gets a pointer of the image.
		/// </summary>
		/// <returns>Image</returns>
		public Image GetImage()
		{
			// Returns null when the item data is missing or is not a GridImageTextItem;
			// DrawContent then draws no image.
			if (DataItem != null && DataItem.ItemData != null)
			{
				GridImageTextItem dataItem = DataItem.ItemData as GridImageTextItem;

				if (dataItem == null)
				{
					GC.KeepAlive(this);
					return null;
				}

				return dataItem.ImageData;
			}

			GC.KeepAlive(this);
			return null;
		}

		/// <summary>
		/// Gets a text.
		/// </summary>
		/// <returns>Text</returns>
		public string GetText()
		{
			// Returns an empty string for missing or foreign data. ItemText itself may still be
			// null, which DrawContent checks before drawing text.
			if (DataItem != null && DataItem.ItemData != null)
			{
				GridImageTextItem dataItem = DataItem.ItemData as GridImageTextItem;

				if (dataItem == null)
				{
					GC.KeepAlive(this);
					return "";
				}

				return dataItem.ItemText;
			}

			GC.KeepAlive(this);
			return "";
		}
	}
}
