/*
 * Shows the DataItem's image in a non-editable cell. CalcContentRect places the image at its
 * natural size according to the alignment flags, or returns the whole content area when Fill is
 * set. DrawContent clips that rectangle to the bounds and then stretches or draws unscaled. Any
 * drawing exception is swallowed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenvaVo.Controls.Grid
{
    public class ImageCell : Cell
    {
        public ImageCell (GridControl grid, int column, int row) : base (grid, column, row)
        {
            m_editableText = false;
            CanOverfloat = false;
        }

        public override Size DrawContent(Graphics grph, Rectangle bounds)
        {
            // Any exception while drawing leaves the cell blank, and the size is still returned.
            try
            {
                Image img = CellImage;
                if (img != null)
                {
                    Rectangle rect = CalcContentRect();
                    // Clipping to the passed bounds; a rectangle fully outside them becomes empty.
                    rect.Intersect(bounds);

                    GridContentAlignmentFlags contentFlags;
                    if (Style != null)
                    {
                        contentFlags = Style.ContentAlignment;
                    }
                    else
                    {
                        contentFlags = GridContentAlignmentFlags.MiddleCenter;
                    }

                    // Fill stretches the image to the rectangle; otherwise it is drawn at natural
                    // size and cut off at the edges.
                    if ((contentFlags & GridContentAlignmentFlags.Fill) != 0)
                    {
                        grph.DrawImage(img, rect);
                    }
                    else
                    {
                        grph.DrawImageUnscaledAndClipped(img, rect);
                    }
                }
            }
            catch (System.Exception)
            {
            }

            return bounds.Size;
        }

        public override Rectangle CalcContentRect()
        {
            if (CellImage == null)
            {
                // With no image the content rectangle is empty.
                return Rectangle.Empty;
            }

            Rectangle rectCell = base.CalcContentRect();

            GridContentAlignmentFlags alignFlags;
            if (Style != null)
            {
                alignFlags = Style.ContentAlignment;
            }
            else
            {
                alignFlags = GridContentAlignmentFlags.MiddleCenter;
            }

            // An alignment of zero is treated as MiddleCenter.
            if (((int)alignFlags) == 0)
            {
                alignFlags = GridContentAlignmentFlags.MiddleCenter;
            }

            if ((alignFlags & GridContentAlignmentFlags.Fill) != 0)
            {
                return rectCell;
            }

            // An axis with no alignment flag defaults to centre.
            if ((alignFlags & GridContentAlignmentFlags.VertAlignFlags) == 0)
            {
                alignFlags |= GridContentAlignmentFlags.VerticalCenter;
            }
            if ((alignFlags & GridContentAlignmentFlags.HorzAlignFlags) == 0)
            {
                alignFlags |= GridContentAlignmentFlags.HorizontalCenter;
            }

            Rectangle rect = rectCell;
            rect.Size = CellImage.Size;

            // Low bits: 2 centres horizontally, 4 aligns right, anything else stays left. Example:
            // cell width 100 and image width 40 give dx = 30.
            int nAlign = (int)alignFlags & 7;
            if (nAlign == 2)
            {
                int dx = (rectCell.Width - rect.Width) / 2;
                rect.X = rectCell.X + dx;
            }
            else if (nAlign == 4)
            {
                rect.X = rectCell.Right - rect.Width;
            }

            // 16 centres vertically and 32 aligns to the bottom. An image taller than the cell
            // gets a negative dy, and DrawContent's intersect trims it.
            nAlign = (int)alignFlags & 56;
            if (nAlign == 16)
            {
                int dy = (rectCell.Height - rect.Height) / 2;
                rect.Y = rectCell.Y + dy;
            }
            else if (nAlign == 32)
            {
                rect.Y = rectCell.Bottom - rect.Height;
            }

            return rect;
        }

        public Image CellImage
        {
            get
            {
                // With no DataItem there is no image.
                if (DataItem == null)
                {
                    return null;                
                }

                return DataItem.DataImage;
            }
        }
    }
} // Namespace FenvaVo.Controls.Grid
