/*
 * Shows the cell's text with a small button at the right edge, labelled "..." unless ButtonText is
 * changed. DrawContent narrows the bounds by the button width and paints the text part through
 * PushButtonCell. It then calls the base again for the button with m_drawButtonText set, so
 * GetButtonForeColor can choose the label colour. CalcButtonRect sizes the button to the measured
 * label, and the inherited hit test uses that rectangle.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.Grid
{
    public class CommandButtonCell : PushButtonCell
    {
        private Rectangle m_rectButton;
        private string m_strButton;

        public CommandButtonCell (GridControl grid, int column, int row) : base (grid, column, row)
        {
            m_editableText = false;
            m_strButton = "...";
            CanOverfloat = false;
        }

        public override Size DrawContent(Graphics grph, Rectangle bounds, string strData)
        {
            Rectangle rectBtn = CalcButtonRect();

            // The text part gives up exactly the button's width.
            bounds.Width -= rectBtn.Width;

            Size sz = base.DrawContent(grph, bounds, strData);

            // The flag is set only for the button pass and is cleared again straight after.
            m_drawButtonText = true;
            base.DrawContent(grph, rectBtn, ButtonText);
            m_drawButtonText = false;

            return sz;
        }

        public override Rectangle CalcButtonRect()
        {
            Rectangle rectContent = base.CalcContentRect();

            // Also stores the label size in m_textSize, which OnDrawText reads for its truncation
            // check.
            m_textSize = TextRenderer.MeasureText (ButtonText, GetFont ());
            Size sz = m_textSize;

            sz.Width = Math.Min(sz.Width, rectContent.Width);
            sz.Height = Math.Min(sz.Height, rectContent.Height);

            // Starts at the bottom-right corner. Example: content 0,0,100x20 with a 20x15 label
            // gives X 80 and Y 5.
            Rectangle rectBtn = new Rectangle(rectContent.Right - sz.Width, rectContent.Bottom - sz.Height, sz.Width, sz.Height);

            GridContentAlignmentFlags alignFlags;
            if (Style == null)
            {
                alignFlags = GridContentAlignmentFlags.VerticalCenter;
            }
            else
            {
                alignFlags = Style.ContentAlignment;
            }

            // A value of 8 moves the button to the content top, 16 centres it vertically, and any
            // other value keeps it at the bottom.
            int nAlign = (int)alignFlags & 56;
            if (nAlign == 8)
            {
                rectBtn.Y = rectContent.Top;
            }
            else if (nAlign == 16)
            {
                int dy = (rectContent.Height - rectBtn.Height) / 2;
                rectBtn.Y = rectContent.Y + dy;
            }

            return rectBtn;
        }

        public string ButtonText
        {
            get
            {
                return m_strButton;
            }

            set
            {
                m_strButton = value;
            }
        }
    }
} // Namespace FenvaVo.Controls.Grid
