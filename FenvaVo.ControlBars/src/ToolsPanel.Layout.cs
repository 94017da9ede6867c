using System;
using System.Drawing;
using FenvaVo.Controls.Shared;

namespace FenvaVo.ControlBars
{
	internal partial class ToolsPanel
	{
		private int m_columns;

		/// <summary>
		/// Gets or sets the number of columns the tool buttons are laid out in; 0 lays them out in
		/// one row.
		/// </summary>
		public int Columns
		{
			get { return m_columns; }
			set
			{
				m_columns = Math.Max(0, value);
				AdjustLayout();
			}
		}

		/// <summary>
		/// Gets the tool object with the given ID, or null.
		/// </summary>
		public ICommandObject ObjectFromID(int id)
		{
			for (int i = 0; i < ItemCollection.Count; i++)
			{
				ICommandObject obj = ItemCollection[i] as ICommandObject;
				if (obj != null && !obj.IsSeparator && obj.ID == id)
				{
					return obj;
				}
			}
			return null;
		}

		/// <summary>
		/// Places the tools in Columns columns of PreferredObjectSize cells; a separator starts a
		/// new row and takes a thin row of its own. The panel is then sized to the tools.
		/// </summary>
		public override void AdjustLayout()
		{
			if (m_columns <= 0)
			{
				base.AdjustLayout();
				return;
			}
			Rectangle area = InternalClientRect;
			Size cell = PreferredObjectSize;
			int x = area.Left, y = area.Top, column = 0, right = area.Left;
			for (int i = 0; i < ItemCollection.Count; i++)
			{
				ICommandObject obj = ItemCollection[i] as ICommandObject;
				if (obj == null || !obj.Visible)
				{
					continue;
				}
				if (obj.IsSeparator)
				{
					if (column > 0)
					{
						y += cell.Height;
					}
					obj.Bounds = new Rectangle(area.Left, y + 1, m_columns * cell.Width, 4);
					y += 6;
					x = area.Left;
					column = 0;
					continue;
				}
				obj.Bounds = new Rectangle(x, y, cell.Width, cell.Height);
				right = Math.Max(right, x + cell.Width);
				x += cell.Width;
				if (++column == m_columns)
				{
					column = 0;
					x = area.Left;
					y += cell.Height;
				}
			}
			if (column > 0)
			{
				y += cell.Height;
			}
			Size = new Size(right - area.Left + ObjectAreaPadding.Horizontal, y - area.Top + ObjectAreaPadding.Vertical);
			Invalidate();
		}
	}
}
