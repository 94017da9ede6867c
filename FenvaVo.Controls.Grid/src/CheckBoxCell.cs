/*
 * Shows a boolean value as a check box centred in the cell and flips it on a left-button release.
 * The constructor measures the check glyph once: from the theme when visual styles are usable, or
 * as a fixed 16 by 16 otherwise. CalcContentRect centres that size inside the base content area,
 * and CheckMouseOverContentState uses the same rectangle for hit testing. DrawContent picks a
 * checked or unchecked element in its normal, hot or pressed form, or hands drawing to the
 * VisualManager. OnMouseUp asks the grid to end the edit, and GetEditData returns the inverse of
 * the stored value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.Grid
{
    public class CheckBoxCell : Cell
    {
        /// <summary>
        /// Glyph size measured once in the constructor and used for the rest of the cell's life;
        /// CalcContentRect centres this size.
        /// </summary>
        private Size m_checkSize;

        public CheckBoxCell (GridControl grid, int column, int row) : base (grid, column, row)
        {
            // The glyph changes between normal, hot and pressed looks, so content is redrawn
            // whenever the cell state changes.
            m_redrawContentOnStateChange = true;

            if (VisualManager.CanUseVisualStyle())
            {
                System.Windows.Forms.VisualStyles.VisualStyleRenderer renderer = new System.Windows.Forms.VisualStyles.VisualStyleRenderer(System.Windows.Forms.VisualStyles.VisualStyleElement.Button.CheckBox.CheckedNormal);
                using (Graphics grph = m_grid.CreateGraphics())
                {
                    // ThemeSizeType.True asks the theme for the part's natural size, taken from
                    // the checked-normal element.
                    m_checkSize = renderer.GetPartSize(grph, System.Windows.Forms.VisualStyles.ThemeSizeType.True);
                }
            }
            else
            {
                using (CheckBox cb = new CheckBox())
                {
                    // Without visual styles the glyph is a fixed 16 by 16.
                    m_checkSize = new Size(16, 16);
                }
            }
        }

        public override Size DrawContent(Graphics grph, Rectangle bounds)
        {
            // Nothing is drawn unless the passed bounds are strictly smaller than the cell's own
            // Bounds in both width and height and data is present; the size is returned either
            // way.
            if (bounds.Height < Bounds.Height && bounds.Width < Bounds.Width && DataItem != null && DataItem.ItemData != null)
            {
                bool bChecked = false;
                // DBNull counts as unchecked. Any other value must be a bool, or the cast throws
                // InvalidCastException.
                if (!DataItem.IsDBNull)
                {
                    bChecked = (bool)DataItem.ItemData;
                }

                // In print mode no glyph is drawn at all.
                if (!m_grid.IsPrintMode)
                {
                    if (VisualManager.CanUseVisualStyle())
                    {
                        System.Windows.Forms.VisualStyles.VisualStyleElement element = System.Windows.Forms.VisualStyles.VisualStyleElement.Button.CheckBox.UncheckedNormal;

                        // The pressed look needs both m_pressed and Highlighted, so dragging off
                        // the cell while pressed shows the normal element instead.
                        if (m_pressed && Highlighted)
                        {
                            if (bChecked)
                            {
                                element = System.Windows.Forms.VisualStyles.VisualStyleElement.Button.CheckBox.CheckedPressed;
                            }
                            else
                            {
                                element = System.Windows.Forms.VisualStyles.VisualStyleElement.Button.CheckBox.UncheckedPressed;
                            }
                        }
                        else if (Highlighted)
                        {
                            if (bChecked)
                            {
                                element = System.Windows.Forms.VisualStyles.VisualStyleElement.Button.CheckBox.CheckedHot;
                            }
                            else
                            {
                                element = System.Windows.Forms.VisualStyles.VisualStyleElement.Button.CheckBox.UncheckedHot;
                            }
                        }
                        else
                        {
                            if (bChecked)
                            {
                                element = System.Windows.Forms.VisualStyles.VisualStyleElement.Button.CheckBox.CheckedNormal;
                            }
                            else
                            {
                                element = System.Windows.Forms.VisualStyles.VisualStyleElement.Button.CheckBox.UncheckedNormal;
                            }
                        }

                        System.Windows.Forms.VisualStyles.VisualStyleRenderer renderer = new System.Windows.Forms.VisualStyles.VisualStyleRenderer(element);
                        renderer.DrawBackground(grph, bounds);
                    }
                    else
                    {
                        // Classic drawing goes through the VisualManager singleton, with the
                        // checked state carried in a DrawButtonDef.
                        DrawButtonDef bd = new DrawButtonDef(grph, bounds, this);
                        bd.Checked = bChecked;

                        VisualManager.GetInstance().OnDrawCheckBox (bd);
                    }
                }
            }

            // The full bounds size is returned whether or not anything was drawn.
            return bounds.Size;
        }

        public override Rectangle CalcContentRect()
        {
            Rectangle rect = base.CalcContentRect();
            // Example: a 40x20 content area with a 13x13 glyph gives dx = 13 and dy = 3. Integer
            // division drops the odd pixel. If the area is smaller than the glyph, the offsets are
            // negative.
            int dy = (rect.Height - m_checkSize.Height) / 2;
            int dx = (rect.Width - m_checkSize.Width) / 2;
            return new Rectangle(rect.X + dx, rect.Y + dy, m_checkSize.Width, m_checkSize.Height);
        }

        protected override bool CheckMouseOverContentState(MouseEventArgs e, MouseEventType type, ref bool handled)
        {
            // When the base marks the event handled, its result is used unchanged.
            bool isMouseOver = base.CheckMouseOverContentState (e, type, ref handled);

            if (handled)
            {
                return isMouseOver;
            }

            // Move and up events without the left button never count as over the content, so hover
            // alone gives no hot state here. Down events are not filtered.
            if ((type == MouseEventType.MouseMove || type == MouseEventType.MouseUp) && (e.Button != MouseButtons.Left))
            {
                return false;
            }

            Point point = e.Location;
            Rectangle rect = CalcContentRect ();
            return rect.Contains(point);
        }

        public override bool OnMouseUp(MouseEventArgs e, ref bool handled)
        {
            // Refreshes the mouse-over state. The returned value is not used.
            CheckMouseOverContentState(e, MouseEventType.MouseUp, ref handled);

            // Only a left-button release on an editable cell ends the edit. The method returns
            // true in every case.
            if (!ReadOnly && e.Button == MouseButtons.Left)
            {
                m_grid.EndEditCell(this);
            }

            return true;
        }

        public override object GetEditData()
        {
            if (DataItem != null && DataItem.ItemData != null)
            {
                bool bChecked = false;
                if (!DataItem.IsDBNull)
                {
                    bChecked = (bool)DataItem.ItemData;
                }

                // Returns the inverse: true becomes false, and false or DBNull becomes true. Null
                // is returned when there is no data.
                return (bChecked == false);
            }

            return null;
        }
    }
} // Namespace FenvaVo.Controls.Grid
