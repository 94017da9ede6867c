/*
 * An owner-drawn list box of KnownColor values, filtered to system colors only or to non-system
 * colors only. Each item is drawn as a framed swatch followed by the color name. The list refills
 * itself whenever its control is created and then highlights SelectedColor if that color is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.PropertyList
{
    [ToolboxItem(false)]
	public class ColorSet : ListBox
	{
		/// <summary>
		/// The layout margins are static pixel values, so changing one affects every ColorSet.
		/// </summary>
		public static int TextMargin = 4;
	
		public static int ColorBoxLeftMargin = 2;
	
		public static int TopMargin = 2;

		private bool m_displaySystemColors;
		private Color m_selectColor;


		/// <summary>
		/// Passing true lists the system colors, sorted by each item's text; false keeps enum
		/// order. The row height comes from the height of the text "AA" in the current font. If any
		/// step throws, the half-built control is disposed.
		/// </summary>
		public ColorSet(bool system)
		{
			bool flag = false; 
			try
			{
				Visible = false;
				m_displaySystemColors = system;
				DrawMode = DrawMode.OwnerDrawVariable;
				Sorted = system;
				IntegralHeight = false;
				Dock = DockStyle.Fill;

				Size stringSize = TextRenderer.MeasureText("AA", this.Font);
				ItemHeight = stringSize.Height;

				GC.KeepAlive(this);
				flag = true;
			}
			finally
			{
				if(!flag)
				{
					Dispose(true);
				}
			}
		}

		public Color SelectedColor
		{
			get { return m_selectColor; }
			set { m_selectColor = value; }
		}

		/// <summary>
		/// Clears and refills the list each time the control is created, so a recreated handle does
		/// not duplicate the items.
		/// </summary>
		protected override void OnCreateControl()
		{
			Items.Clear();
			FillColorSet();
		}

		public virtual void FillColorSet()
		{
			int num = 0;
			Array knownColors = Enum.GetValues(typeof(KnownColor));
			for (num = 0; num < knownColors.Length; num++)
			{
				Color color = Color.FromKnownColor((KnownColor) knownColors.GetValue(num));
				// Keeps a color exactly when its IsSystemColor matches the mode chosen in the
				// constructor.
				if ((!color.IsSystemColor && !m_displaySystemColors) || (color.IsSystemColor && m_displaySystemColors))
				{
					Items.Add(color);
				}
			}

			// выделяем выбранный цвет
            if (!SelectedColor.IsEmpty)
            {
                Color color = SelectedColor;
                // Math.Max turns a not-found -1 into 0, so a color that is not in the list
                // highlights the first item.
                int index = Math.Max(0, Items.IndexOf(color));
                if (index != -1)
                {
                    SetSelected(index, true);
                }
            }
		}

		/// <summary>
		/// Uses the same "AA" height as the constructor, so every row is equally tall.
		/// </summary>
		protected override void OnMeasureItem(MeasureItemEventArgs e)
		{
			Size stringSize = TextRenderer.MeasureText("AA", this.Font);
			e.ItemHeight = stringSize.Height;

			base.OnMeasureItem(e);
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			base.OnDrawItem(e);

			Color color = (Color) Items[e.Index];
			Rectangle bounds = e.Bounds;
			bounds.Height++;
			// Each GDI object here is disposed in its finally block only when a failure occurs,
			// and right after the try otherwise, so it is released exactly once either way.
			SolidBrush brush = new SolidBrush(e.BackColor);
			bool flag = false;
			try
			{
				e.Graphics.FillRectangle(brush, bounds);
				Rectangle rect = e.Bounds;
				rect.X = ColorBoxLeftMargin;
				// The swatch is twice as wide as the row is tall. For a 17-px row it starts at
				// x=2, is 34 wide and, after Inflate(0, -2), is 13 high; the text then starts at
				// 2+34+4=40.
				rect.Width = rect.Height << 1;
				rect.Inflate(0, -TopMargin);
				SolidBrush brush2 = new SolidBrush(color);
				bool flag2 = false;
				try
				{
					Pen pen = new Pen(VisualManager.GetInstance().VisualData.ClrBarText);
					bool flag3 = false;
					try
					{
						e.Graphics.FillRectangle(brush2, rect);
						e.Graphics.DrawRectangle(pen, rect);
						Rectangle layoutRectangle = e.Bounds;
						layoutRectangle.X = rect.Right + TextMargin;
						layoutRectangle.Width = e.Bounds.Right - layoutRectangle.X;
						StringFormat format = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.FitBlackBox);
						bool flag4 = false;
						try
						{
							format.LineAlignment = StringAlignment.Center;
							format.Alignment = StringAlignment.Near;
							SolidBrush brush3 = new SolidBrush(e.ForeColor);
							bool flag5 = false;
							try
							{
								e.Graphics.DrawString(color.Name, e.Font, brush3, layoutRectangle);
								flag5 = true;
							}
							finally
							{
								if(!flag5)
								{
									brush3.Dispose();
								}
							}
							brush3.Dispose();
							flag4 = true;
						}
						finally
						{
							if(!flag4)
							{
								format.Dispose();
							}
						}
						format.Dispose();
						flag3 = true;
					}
					finally
					{
						if(!flag3)
						{
							pen.Dispose();
						}
					}
					pen.Dispose();
					flag2 = true;
				}
				finally
				{
					if(!flag2)
					{
						brush2.Dispose();
					}
				}
				brush2.Dispose();
				flag = true;
			}
			finally
			{
				if(!flag)
				{
					brush.Dispose();
				}
			}
			brush.Dispose();
			GC.KeepAlive(this);
		}
	}
}
