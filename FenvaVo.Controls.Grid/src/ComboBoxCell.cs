/*
 * Presents a GridDataItemOptionList as a combo box. While idle it paints a text-box frame, a
 * drop-down button and the selected text. During editing it fills a real ComboBox edit control
 * from the option list and opens the list if the mouse is over the button. CalcContentRect reduces
 * the cell to combo-box height, placed by the vertical alignment. That rectangle is also the
 * EditRect and the basis of the drop-down rectangle, so the edit placement and the open-on-click
 * test use one geometry. GetEditData writes the chosen index, and in DropDown style any typed
 * text, back into the same option list and marks the data item updated.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using FenvaVo.Shared;
using FenvaVo.Shared.Win32;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.Grid
{
    public class ComboBoxCell : TextCell
    {
        /// <summary>
        /// Only the Width is read, in CalcDropDownRect.
        /// </summary>
        protected Size m_dropDownSize;
        protected int m_selectedIndex;

        public ComboBoxCell (GridControl grid, int column, int row) : base (grid, column, row)
        {
            m_redrawContentOnStateChange = true;
            CanOverfloat = false;

            // Windows 7 and systems without visual styles skip theme measurement and use the
            // scaled 13-pixel fallback.
            if (VisualManager.CanUseVisualStyle() && !GlobalSettings.IsWindows7)
            {
                System.Windows.Forms.VisualStyles.VisualStyleRenderer renderer = new System.Windows.Forms.VisualStyles.VisualStyleRenderer(System.Windows.Forms.VisualStyles.VisualStyleElement.ComboBox.DropDownButton.Normal);
                using (Graphics grph = m_grid.CreateGraphics())
                {
                    m_dropDownSize = renderer.GetPartSize(grph, System.Windows.Forms.VisualStyles.ThemeSizeType.True);
                    // Only the width is passed through DPI scaling; the themed height is left as
                    // measured.
                    m_dropDownSize.Width = GlobalVisualSettings.ScaleX (m_dropDownSize.Width);
                }
            }
            else
            {
                // A 13-pixel width, scaled. The zero height is never read.
                m_dropDownSize = GlobalVisualSettings.Scale(new Size(13, 0));
            }
        }

        public override Rectangle EditRect
        {
            get
            {
                // The edit control is placed in the combo-height rectangle, not the full cell.
                return CalcContentRect();
            }
        }

        public override bool OnBeginEdit()
        {
            // After the base call, m_editControl must be a ComboBox; a null combo makes the Handle
            // access below throw.
            base.OnBeginEdit ();

            GridDataItemOptionList item = DataItem.ItemData as GridDataItemOptionList;
            // Data that is not an option list gets a bare edit control with no items, and editing
            // still proceeds.
            if (item == null)
            {
                return true;
            }

            ComboBox combo = m_editControl as ComboBox;

            Rectangle rectControlArea = CalcContentRect();

            // Sends message 339 to the native combo with -1 and the content height less 6; a
            // 23-pixel content rectangle sends 17.
            Win32API.SendMessage(combo.Handle, 339, -1, rectControlArea.Height - 6);

            SetComboStyle(combo, item);

            combo.Font = GetFont();

            // Items are added in list order, so combo indexes match option-list indexes and
            // SelectionIndex can be copied directly in both directions.
            for (int i = 0; i < item.ItemCollection.Count; ++i)
            {
                combo.Items.Add(item.GetTextAt(i));
            }

            combo.SelectedIndex = item.SelectionIndex;

            // The mouse position is in screen coordinates and is converted to grid client
            // coordinates. If it is over the drop-down button, the list opens at once, so one
            // click both starts the edit and drops the list.
            Point ptMouse = System.Windows.Forms.Control.MousePosition;
            Point ptClient = m_grid.PointToClient(ptMouse);
            Rectangle rectDropDown = CalcDropDownRect();

            if (rectDropDown.Contains(ptClient))
            {
                combo.DroppedDown = true;
            }

            return true;
        }

        public override Control CreateEditControl()
        {
            return new ComboBox();
        }

        public override Size DrawContent(Graphics grph, Rectangle bounds)
        {
            // Bounds under 2 pixels high are not painted.
            if (bounds.Height >= 2)
            {
                if (DataItem != null && DataItem.ItemData != null)
                {
                    // ItemData of another type leaves dataItem null. The frame and button are
                    // still drawn, and the text comes from FormatData.
                    GridDataItemOptionList dataItem = DataItem.ItemData as GridDataItemOptionList;

                    Font font = GetFont();
                    string formattedData = FormatData();
                    Rectangle rectContent = bounds;
                    Rectangle rectDropDown = CalcDropDownRect(bounds);
                    Color clrText = GetForeColor();

                    // The frame and button are skipped in print mode or when the option list asks
                    // to hide the button.
                    if (!m_grid.IsPrintMode && (dataItem == null || !dataItem.HideDropDownButton))
                    {
                        if (VisualManager.CanUseVisualStyle())
                        {
                            System.Windows.Forms.VisualStyles.VisualStyleRenderer renderer = new System.Windows.Forms.VisualStyles.VisualStyleRenderer(System.Windows.Forms.VisualStyles.VisualStyleElement.TextBox.TextEdit.Normal);
                            renderer.DrawBackground(grph, rectContent);

                            // The themed text-box text colour replaces the cell fore colour.
                            clrText = renderer.GetColor(System.Windows.Forms.VisualStyles.ColorProperty.TextColor);

                            renderer = new System.Windows.Forms.VisualStyles.VisualStyleRenderer(System.Windows.Forms.VisualStyles.VisualStyleElement.ComboBox.DropDownButton.Normal);
                            renderer.DrawBackground(grph, rectDropDown);
                        }
                        else
                        {
                            ControlPaint.DrawBorder3D(grph, rectContent);
                            ControlPaint.DrawComboButton(grph, rectDropDown, System.Windows.Forms.ButtonState.Normal);
                        }
                    }

                    // The text rectangle gives up the button width plus one pixel and moves one
                    // pixel right. This happens even when the button is hidden.
                    rectContent.Width += (-1 - rectDropDown.Width);
                    ++rectContent.X;
                    TextFormatFlags flags = m_grid.FormatAlignmentFromGridContentAlignment(Style.ContentAlignment) | (TextFormatFlags.SingleLine | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.NoPadding);

                    // Print mode draws with GDI+ DrawString, using a StringFormat built from the
                    // same flags; the screen uses TextRenderer.
                    if (m_grid.IsPrintMode)
                    {
                        using (StringFormat format = new StringFormat())
                        {
                            GlobalUtils.TextFormatFlagsToStringFormat(flags, format);
                            RectangleF rectF = rectContent;
                            grph.DrawString(formattedData, font, new SolidBrush(clrText), rectF, format);
                        }
                    }
                    else
                    {
                        TextRenderer.DrawText(grph, formattedData, font, rectContent, clrText, flags);
                    }
                }
            }

            return bounds.Size;
        }

        public Rectangle CalcDropDownRect(Rectangle bounds)
        {
            // Example: bounds X = 0, Width = 100 and a button width of 17. Inflate trims one pixel
            // from the top and bottom, X = 100 - 3 - 17 = 80, and Width = 19, so the button spans
            // 80 to 98 and stops one pixel short of the right edge.
            Rectangle rect = bounds;
            rect.Inflate(0, -1);
            rect.X = rect.Right + (-3 - m_dropDownSize.Width);
            rect.Width = m_dropDownSize.Width + 2;
            return rect;
        }

        public virtual Rectangle CalcDropDownRect()
        {
            // Uses CalcContentRect, so the hit test in OnBeginEdit matches the button position
            // inside the combo-height area.
            Rectangle bounds = CalcContentRect();
            return CalcDropDownRect(bounds);
        }

        public override Rectangle CalcContentRect()
        {
            Rectangle rect = base.CalcContentRect();

            int nHeight;
            // A temporary ComboBox is created on each call only to read PreferredHeight. Two
            // pixels are added, and the result is capped at the cell height.
            using (ComboBox cb = new ComboBox())
            {
                nHeight = Math.Min(rect.Height, cb.PreferredHeight + 2);
            }

            rect.Width = rect.Width - 1;

            GridContentAlignmentFlags alignFlags;
            if (Style != null)
            {
                alignFlags = Style.ContentAlignment;
            }
            else
            {
                alignFlags = GridContentAlignmentFlags.MiddleCenter;
            }

            // Vertical centre is checked first, then bottom; otherwise the top edge stays.
            // Example: rect height 30 and nHeight 23 give dy = 3.
            if ((alignFlags & GridContentAlignmentFlags.VerticalCenter) != 0)
            {
                int dy = (rect.Height - nHeight) / 2;
                rect.Y = rect.Top + dy;
            }
            else if ((alignFlags & GridContentAlignmentFlags.Bottom) != 0)
            {
                rect.Y = rect.Bottom - nHeight;
            }

            rect.Height = nHeight;
            return rect;
        }

        public override string FormatData(object obj)
        {
            // obj is only tested for null. The text comes from the current DataItem's option list,
            // not from obj.
            if (obj == null)
            {
                return "";
            }

            GridDataItemOptionList item = DataItem.ItemData as GridDataItemOptionList;
            Debug.Assert (item != null);
            if (item == null)
            {
                return "";
            }

            return base.FormatData (item.ToString ());
        }

        public override object GetEditData()
        {
            // Without an edit control, the stored ItemData is returned unchanged.
            if (m_editControl == null)
            {
                if (DataItem == null)
                {
                    return null;
                }

                return DataItem.ItemData;
            }

            GridDataItemOptionList item = DataItem.ItemData as GridDataItemOptionList;
            Debug.Assert(item != null);
            if (item == null)
            {
                return null;
            }

            ComboBox combo = m_editControl as ComboBox;
            Debug.Assert (combo != null);

            if (combo != null)
            {
                // Updated is set only when the combo's index differs from the stored one; the
                // index is copied either way.
                if (item.SelectionIndex != combo.SelectedIndex)
                {
                    DataItem.Updated = true;
                }
                item.SelectionIndex = combo.SelectedIndex;
            }

            // In DropDown style, typed text is handed to AddString. A result of -1 leaves the
            // selection as set above. Empty text is ignored.
            if (combo.DropDownStyle == ComboBoxStyle.DropDown)
            {
                string text = combo.Text;
                if (text.Length > 0)
                {
                    int nItemIndex = item.AddString(text);
                    if (nItemIndex != -1)
                    {
                        item.SelectionIndex = nItemIndex;
                        DataItem.Updated = true;
                    }
                }
            }

            // Returns the same option-list instance, now changed in place.
            return item;
        }

        public override void SetupEditProperties()
        {
            ComboBox combo = m_editControl as ComboBox;
            Size size = new Size (0, 0);
            // A zero MinimumSize lets the combo shrink to the small content rectangle.
            combo.MinimumSize = size;
        }

        protected virtual void SetComboStyle(ComboBox cb, GridDataItemOptionList item)
        {
            // Virtual hook: derived cells can pick a different style than the option list's
            // ComboStyle.
            cb.DropDownStyle = item.ComboStyle;
        }

    }
} // Namespace FenvaVo.Controls.Grid
