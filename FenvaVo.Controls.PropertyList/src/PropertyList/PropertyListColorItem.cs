/*
 * A property-list item that edits a Color. It draws a swatch to the left of the value text and
 * shows a known color by name, or any other color as "R, G, B". It parses typed text back into a
 * color and offers a ColorPopup through the "..." button. The per-page colors and the page index
 * survive between popups: OnCreateCustomPopup copies them into a new popup, and
 * OnCustomPopupCommandSent copies them back and sets Value.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Controls.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.PropertyList
{
	public class PropertyListColorItem : PropertyListItem
	{
		/// <summary>
		/// Page of the popup that was active at the last commit; it is also passed to
		/// SelectNextColor on double-click.
		/// </summary>
		private int		m_selectTabIndex;

		private Color	m_selectSysColor;
		private Color	m_selectWebColor;
		private Color	m_selectCustomColor;

		/// <summary>
		/// If setup throws, base.Dispose(true) releases the partly built item.
		/// </summary>
		public PropertyListColorItem(string name, Color color, string description)
		{
			bool flag = false;
			try
			{
				ItemName    = name;
				Value       = color;
				CreateSimpleProperty();
				Description = description;

				flag = true;
			}
			finally
			{
				if(!flag)
				{
					base.Dispose(true);
				}
			}
		}

		private void subDispose()
		{
		}


        /// <summary>
        /// true - present "..." button
        /// </summary>
        public override bool HasCustomPopup
        {
            get { return true; }
        }

		public int SelectedTabIndex
		{
			get { return m_selectTabIndex; }
			set { m_selectTabIndex = value; }
		}

		public Color SelectedSysColor
		{
			get { return m_selectSysColor; }
			set { m_selectSysColor = value; }
		}

		public Color SelectedWebColor
		{
			get { return m_selectWebColor; }
			set { m_selectWebColor = value; }
		}

		public Color SelectedCustomColor
		{
			get { return m_selectCustomColor; }
			set { m_selectCustomColor = value; }
		}

		/// <summary>
		/// Shifts the editor right by 1.5 times the row height so the swatch stays visible. For a
		/// height of 16, size is 8 and num2 is 24, so the editor starts 24 px further right and is
		/// 24 px narrower. This must match the offset in OnDrawValue.
		/// </summary>
		public override Control CreateInPlaceEdit(Rectangle rectEdit, ref bool defaultFormat)
		{
			int size = rectEdit.Height / 2;
			int num2 = rectEdit.Height + size;

			rectEdit.X     += num2;
			rectEdit.Width -= num2;

			GC.KeepAlive(this);
			return base.CreateInPlaceEdit(rectEdit, ref defaultFormat);
		}

		/// <summary>
		/// Value must hold a Color, because it is cast directly. The text is shifted by the same
		/// 1.5×height as the editor. The swatch fills that gap, inset by the following steps: for
		/// height 16 it becomes 24 wide, then after Inflate and the ±1 adjustments it is 21×13 at
		/// x+2, y+2.
		/// </summary>
		public override void OnDrawValue(Graphics graphics, Rectangle rect, Font font, Color textColor)
		{
			Rectangle colorRect = rect;
			int size = rect.Height / 2;
			int num2 = rect.Height + size;

			rect.X     += num2;
			rect.Width -= num2;

			base.OnDrawValue(graphics, rect, font, textColor);

			colorRect.Width = num2;
			colorRect.Inflate(-1, -1);
			++colorRect.Y;
			++colorRect.X;
			colorRect.Width--;
			colorRect.Height--;

			SolidBrush brush = new SolidBrush((Color)Value);
			bool flag = false;

			try
			{
				graphics.FillRectangle(brush, colorRect);
				Pen pen = new Pen(VisualManager.GetInstance().VisualData.ClrBtnText);
				bool flag2 = false;

				try
				{
					graphics.DrawRectangle(pen, colorRect);
					flag2 = true;
				}
				finally
				{
					if(!flag2)
					{
						pen.Dispose();
					}
				}
				pen.Dispose();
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

		/// <summary>
		/// Known colors return their name, such as "Red". Others return "R, G, B", such as "255,
		/// 128, 0", with alpha dropped. OnUpdateValue accepts both forms.
		/// </summary>
		public override string ToString()
		{
			Color color = (Color)Value;

			if (color.IsKnownColor)
			{
				string text = color.Name;
				GC.KeepAlive(this);
				return text;
			}

			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			builder.AppendFormat("{0}, {1}, {2}", color.R, color.G, color.B);
			string text2 = builder.ToString();
			GC.KeepAlive(this);
			return text2;
        }
        
		/// <summary>
		/// Returns false when no editor exists. Text with exactly three comma parts is read as R,
		/// G, B; Convert.ToInt32 accepts surrounding spaces, so "255, 128, 0" works. A component
		/// outside 0–255 makes FromArgb throw, which ends up in the catch. Any other text must name
		/// a known color. On every failure Value stays unchanged and false is returned.
		/// </summary>
		public override bool OnUpdateValue()
		{
			Control control = m_controlInPlace;
            if (control == null)
            {
				return false;
            }

			string txt = control.Text;
			try
			{
				char[] chArray1 = new char[] { ',' };
				string[] pValues = txt.Split(chArray1);
				Color color = new Color();

				if (pValues.Length == 3)
				{
					color = Color.FromArgb(Convert.ToInt32(pValues[0]), Convert.ToInt32(pValues[1]), Convert.ToInt32(pValues[2]));
				}
				else
				{
					color = Color.FromName(txt);
					if (!color.IsKnownColor)
					{
						GC.KeepAlive(this);
						return false;
					}
				}

                if (color.IsEmpty)
                {
                    GC.KeepAlive(this);
                    return false;
                }

                Value = color;
			}
			catch (Exception)
			{
				GC.KeepAlive(this);
				return false;
			}

			return true;
		}


		/// <summary>
		/// With no popup open, it runs OnClickButton at (-1, -1). Otherwise it asks the popup for
		/// the next color, and uses the base double-click only when the popup returns false.
		/// </summary>
		public override bool OnDblClick(Point point)
		{
			ColorPopup ps = (ColorPopup)m_popupInPlace;
			if (ps == null)
			{
				Point pt= new Point(-1, -1);
				this.OnClickButton(pt);
				GC.KeepAlive(this);
				return true;
			}

			if (!ps.SelectNextColor(m_selectTabIndex, (Color)Value))
			{
				GC.KeepAlive(this);
				return base.OnDblClick(point);
			}

			return true;
		}

		/// <summary>
		/// Copies the per-page state first and sets Value last, from the popup's overall color.
		/// </summary>
		protected override void OnCustomPopupCommandSent(EventArgs e)
		{
			ColorPopup p = (ColorPopup)m_popupInPlace;
			SelectedSysColor    = p.SelectedSysColor;
			SelectedWebColor    = p.SelectedWebColor;
			SelectedCustomColor = p.SelectedCustomColor;
			SelectedTabIndex    = p.SelectedPageIndex;

			Value = p.SelectedColor;
			GC.KeepAlive(this);
        }

		protected override PopupBase OnCreateCustomPopup()
		{
			ColorPopup p = new ColorPopup(this);

			p.SelectedSysColor    = SelectedSysColor;
			p.SelectedWebColor    = SelectedWebColor;
			p.SelectedCustomColor = SelectedCustomColor;
			p.SelectedPageIndex = SelectedTabIndex;

			GC.KeepAlive(this);
			return p;
		}


		#region IDisposable Members

		/// <summary>
		/// As in the popup, the return inside try still runs base.Dispose(true) in the finally and
		/// skips base.Dispose(false), which only the finalizer path reaches.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					subDispose();
					return;
				}
				finally
				{
					// Dispose of managed resources, if the Dispose method was invoked explicitly.
					//If Disposing equals true, dispose all managed and unmanaged resources.
					base.Dispose( true );
				}
            }

			//If disposing equals false, then called by finalizer, and dispose only unmanaged resources
			base.Dispose(false);
		}

		#endregion
	}
}
