/*
 * Draws the header cell of a grouping row. It fills the background, draws an expand/collapse box
 * at a fixed offset, and writes "column name: value" to the right of the box. Its data comes from
 * the GroupNode row rather than the usual cell lookup. A handler of the grid's CalcExpandBoxRect
 * event may replace the box rectangle. ExpandBoxOffset is static, so changing it moves the box in
 * every group cell.
 */
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Shared;

namespace FenvaVo.Controls.Grid
{
    public class GroupCell : TextCell
    {
        private static Point m_expandBoxOffset = new Point (3, 15);
        private static int m_expandBoxToContentSpacing = 7;

        public GroupCell(GridControl grid, int column, int row) : base(grid, column, row)
        {
            m_editableText = false;
            m_redrawContentOnStateChange = false;
        }

        public override Size DrawContent(Graphics grph, Rectangle bounds)
        {
            // Row must be a GroupNode here; otherwise node.Collapsed below throws.
            GroupNode node = Row as GroupNode;
            Rectangle rectText = bounds;
            Rectangle rectContent = bounds;
            // Insets the fill by one pixel at the top and left while keeping the right and bottom
            // edges.
            rectContent.Y++;
            rectContent.Height--;
            rectContent.X++;
            rectContent.Width--;

            // The style fill is used only with a real fill mode. NoFill, NotSet or an empty colour
            // fall back to the grid background.
            if (Style.BackColor != null && !Style.BackColor.IsEmpty &&
                Style.BackColor.FillMode != GridElementFillMode.NoFill && Style.BackColor.FillMode != GridElementFillMode.NotSet)
            {
                m_grid.FillCellBackground(grph, rectContent, CellState.Normal, Style, false);
            }
            else
            {
                m_grid.FillGridBkArea(grph, rectContent);
            }

            Rectangle rectExpandBox = CalcExpandBoxRect(bounds);
            // Handlers replace the box rectangle only by setting Handled.
            GridCalcExpandBoxRectEventArgs e = new GridCalcExpandBoxRectEventArgs(this, rectExpandBox);
            m_grid.RaiseCalcExpandBoxRectEvent(e);
            if (e.Handled)
            {
                rectExpandBox = e.ExpandBoxRect;
            }

            m_grid.DrawExpandingBox(grph, this, rectExpandBox, !node.Collapsed);
            // Example: bounds at 10,20 put the box at 13,35 with Right 24. The text starts at X
            // 31, and its height is 46 + 3 - 20 = 29, ending three pixels below the box.
            rectText.X = rectExpandBox.Right + m_expandBoxToContentSpacing;
            rectText.Width = bounds.Right - rectText.X;
            rectText.Height = rectExpandBox.Bottom + (3 - bounds.Top);

            return base.DrawContent(grph, rectText, FormatData());
        }

        public override GridDataItem DataItem
        {
            get
            {
                GroupNode node = Row as GroupNode;
                if (node != null)
                {
                    return node.DataItem;
                }

                return null;
            }
        }

        public override string FormatData()
        {
            if (Column == null)
            {
                return "";
            }

            // Example output: "Name: value".
            return string.Format("{0}: {1}", Column.ColumnName, base.FormatData());
        }

        public virtual Rectangle CalcExpandBoxRect(Rectangle bounds)
        {
            bounds.X = m_expandBoxOffset.X + bounds.X;
            bounds.Y = m_expandBoxOffset.Y + bounds.Y;
            // The box is always 11x11, whatever the bounds size.
            bounds.Size = new Size(11, 11);
            return bounds;
        }

        public static System.Drawing.Point ExpandBoxOffset
        {
            get
            {
                return m_expandBoxOffset;
            }

            set
            {
                m_expandBoxOffset = value;
            }
        }

        /// <summary>
        /// Always false, regardless of the inherited field.
        /// </summary>
        public override bool RedrawContentOnStateChange
        {
            get
            {
                return false;
            }
        }
    }
} // Namespace FenvaVo.Controls.Grid
