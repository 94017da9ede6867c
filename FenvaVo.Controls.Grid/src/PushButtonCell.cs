/*
 * Draws a cell as a push button with a text label. The themed element follows m_pressed and
 * Highlighted, the classic path uses ControlPaint, and print mode skips the frame. The label goes
 * through TextCell inside a 4-pixel inset on each side. OnDrawText draws it in GetButtonForeColor
 * and records whether it was truncated. Hit testing uses CalcButtonRect, which derived cells such
 * as CommandButtonCell narrow to part of the cell.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Shared;
using FenvaVo.Visualization;
using ButtonState = System.Windows.Forms.ButtonState;

namespace FenvaVo.Controls.Grid
{
    public class PushButtonCell : TextCell
    {
        /// <summary>
        /// True only while a derived cell draws its button label.
        /// </summary>
        protected bool m_drawButtonText;

        public PushButtonCell (GridControl grid, int column, int row) : base (grid, column, row)
        {
            m_redrawContentOnStateChange = true;
            m_editableText = false;
            CanOverfloat = false;

            m_drawButtonText = false;
        }

        public virtual Color GetButtonForeColor()
        {
            // Only the button-label pass is forced to black under a dark theme; other text keeps
            // the cell fore colour.
            if (m_drawButtonText && VisualManager.GetInstance().IsDarkTheme ())
            {
                return Color.Black;
            }

            return GetForeColor();
        }

        public override Size DrawContent (Graphics grph, Rectangle bounds, string strData)
        {
            if (bounds.Height < 2)
            {
                return bounds.Size;
            }

            if (!m_grid.IsPrintMode)
            {
                if (VisualManager.CanUseVisualStyle ())
                {
                    System.Windows.Forms.VisualStyles.VisualStyleElement element = System.Windows.Forms.VisualStyles.VisualStyleElement.Button.PushButton.Normal;
                    // The pressed look needs the pointer still over the cell; otherwise the hot or
                    // normal look is used.
                    if (m_pressed && Highlighted)
                    {
                        element = System.Windows.Forms.VisualStyles.VisualStyleElement.Button.PushButton.Pressed;
                    }
                    else if (Highlighted)
                    {
                        element = System.Windows.Forms.VisualStyles.VisualStyleElement.Button.PushButton.Hot;
                    }
                    System.Windows.Forms.VisualStyles.VisualStyleRenderer renderer = new System.Windows.Forms.VisualStyles.VisualStyleRenderer(element);
                    renderer.DrawBackground(grph, bounds);
                }
                else
                {
                    ButtonState state = ButtonState.Normal;
                    // The classic path ignores Highlighted and shows only pushed or normal.
                    if (m_pressed)
                    {
                        state = ButtonState.Pushed;
                    }

                    ControlPaint.DrawButton(grph, bounds, state);
                }
            }

            // Example: bounds X 0, Width 100 become X 4, Width 92.
            bounds.X += 4;
            bounds.Width -= 4*2;

            return base.DrawContent(grph, bounds, strData);
        }

        public override void OnDrawText(Graphics grph, string strData, Rectangle rect, TextFormatFlags flags)
        {
            Color clrText = GetButtonForeColor();
            Font font = GetFont();

            if (m_grid.IsPrintMode)
            {
                using (StringFormat format = new StringFormat())
                {
                    GlobalUtils.TextFormatFlagsToStringFormat(flags, format);
                    RectangleF rectF = rect;
                    grph.DrawString(strData, font, new SolidBrush(clrText), rectF, format);
                }
            }
            else
            {
                TextRenderer.DrawText(grph, strData, font, rect, clrText, flags);
                // Truncation is recorded only on screen. It is true when the earlier measured
                // m_textSize exceeds the rectangle in either dimension.
                m_truncated = (m_textSize.Width <= rect.Width) && (m_textSize.Height <= rect.Height) ? false : true;
            }
        }

        public virtual Rectangle CalcButtonRect()
        {
            // By default the button covers the whole content area.
            return base.CalcContentRect();
        }

        protected override bool CheckMouseOverContentState(MouseEventArgs e, MouseEventType type, ref bool handled)
        {
            bool isMouseOver = base.CheckMouseOverContentState(e, type, ref handled);

            if (handled)
            {
                return isMouseOver;
            }

            // Move and up events without the left button never count as over the button; down
            // events are not filtered.
            if ((type == MouseEventType.MouseMove || type == MouseEventType.MouseUp) && (e.Button != MouseButtons.Left))
            {
                return false;
            }

            Point point = e.Location;
            Rectangle rect = CalcButtonRect();
            return rect.Contains(point);
        }
    }
} // Namespace FenvaVo.Controls.Grid
