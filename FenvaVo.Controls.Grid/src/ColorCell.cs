/*
 * A grid cell that shows a colour well and lets the user pick a new colour. CalcColorRect fits a
 * square swatch inside the content area. OnMouseUp opens a colour dialog seeded from the cell's
 * data item, writes the chosen colour back to it and refreshes the grid.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenvaVo.Controls.Grid
{
	public class ColorCell : CommandButtonCell
	{
		#region Constructors

		public ColorCell(GridControl grid, int column, int row) : base (grid, column, row)
		{
		}

		#endregion
		#region Public Instance Methods

		/// <summary>
		/// Returns the swatch square. For example, 100x20 content gives a side of min(18, 98) = 18,
		/// capped to 15. With vertical centring it sits (20 - 15) / 2 = 2 pixels down.
		/// </summary>
		public virtual Rectangle CalcColorRect()
		{
		  Rectangle content = base.CalcContentRect();
			//Size the color well as a square
			int sideLength = Math.Min (content.Height - 2, content.Width - 2);
			// The cap also applies when the content area is large.
			sideLength = Math.Min(sideLength, MaxColorBoxSize);

			GridContentAlignmentFlags alignment;
			// Without a style, the swatch is centred vertically.
			if (Style == null)
			{
				alignment = GridContentAlignmentFlags.VerticalCenter;
			}
			else
			{
				alignment = Style.ContentAlignment;
			}

			Rectangle colorRect = new Rectangle();
			// Top is tested first, so it wins if several vertical flags are set. The final else
			// covers Bottom and also the case where no vertical flag is set.
			if ((alignment & GridContentAlignmentFlags.Top) != 0)
			{
				//top alignment flag is set
				Rectangle r = new Rectangle(content.Left, content.Top, sideLength, sideLength);
				colorRect = r;
			} 
			else if ((alignment & GridContentAlignmentFlags.VerticalCenter) != 0)
			{
				//VerticalCenter alignment flag is set
				int diff = (content.Height - sideLength)/2;
        Rectangle r = new Rectangle (content.Left, content.Top + diff, sideLength, sideLength);
				colorRect = r;
			}		
		  else
			{
			  Rectangle r = new Rectangle (content.Left, content.Bottom - sideLength, sideLength, sideLength);
				colorRect = r;
			}

      GC.KeepAlive(this);
		  return colorRect;
		}

		//-----------------------------------------------------
		// CommandButtonCell overrides
		//-----------------------------------------------------
    public override bool OnMouseUp(MouseEventArgs e, ref bool handled)
    { 
      // The dialog only opens when the release is over the content, the event is still unhandled,
      // and this cell is the grid's pressed cell.
      bool overContent = CheckMouseOverContentState(e, MouseEventType.MouseUp, ref handled);
      if (!handled && overContent && (m_grid.PressedCell == this))
      {
				using (ColorDialog dlg = new ColorDialog())
				{
					Color color;
					if ((DataItem != null) && (DataItem.ItemData != null))
					{
						// The direct cast requires ItemData to be a boxed Color. Black is used
						// only when there is no item or no data.
						color = (Color) DataItem.ItemData;
					}
					else
					{
						color = Color.Black;
					}
					dlg.Color = color;
					// On Cancel the data item is left untouched and the grid is not refreshed.
					if (dlg.ShowDialog() == DialogResult.OK)
					{
						color = dlg.Color;
						if (DataItem != null)
							DataItem.ItemData = color;
						m_grid.Refresh();
					}
					GC.KeepAlive(this);
				}
				// After the dialog the method returns false, whatever the user chose.
				return false;
      }

      return overContent;
    }

		#endregion
		#region Public Instance Properties

    /// <summary>
    /// This is static, so it caps the swatch of every ColorCell at once.
    /// </summary>
    public static int MaxColorBoxSize = 15;

		#endregion
	}
}
