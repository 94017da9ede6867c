/*
 * A grid cell that edits a number through a NumericUpDown. SetupEditProperties gives the control a
 * 0–100 range by default. If the data item holds a GridSpinBoxData, its range, increment, decimal
 * places, hex mode and value are used instead. GetEditData writes the control's value back into
 * that object. CalcContentRect fits the area to the control's preferred height.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenvaVo.Controls.Grid
{
	public class SpinButtonCell : TextCell
	{
		#region Constructors

		public SpinButtonCell(GridControl grid, int column, int row) : base (grid, column, row)
		{
			// The flag is set only after setup completes. A throw during setup disposes the cell
			// in the finally block.
			bool disposing = false;
			try
			{
				this.m_editableText = true;
				this.CanOverfloat = false;
				disposing = true;
			}
			finally
			{
				if (!disposing)
				{
					Dispose(true);
				}
			}
		}

		#endregion
		#region Public Instance Methods

		public override Control CreateEditControl()
		{
			return new NumericUpDown();
		}

		public override void SetupEditProperties()
		{
			int maxData = 100;
			int minData = 0;

			NumericUpDown numUpDown = m_editControl as NumericUpDown;

			if (numUpDown != null)
			{
				// These defaults stay in effect when ItemData is missing or is not a
				// GridSpinBoxData.
				numUpDown.Maximum = maxData;
				numUpDown.Minimum = minData;
				if ((DataItem != null) && (DataItem.ItemData != null))
				{
					GridSpinBoxData data = DataItem.ItemData as GridSpinBoxData;
					if (data != null)
					{
						numUpDown.Maximum = data.Maximum;
						numUpDown.Minimum = data.Minimum;
						numUpDown.Hexadecimal = data.Hexadecimal;
						numUpDown.Increment = data.Increment;
						numUpDown.DecimalPlaces = data.DecimalPlaces;
						// Value is assigned last, after the range, so it is checked against the
						// data's bounds rather than the defaults.
						numUpDown.Value = data.Value;
					}	
					GC.KeepAlive(this);
				}
				else
				{
					GC.KeepAlive(this);
				}
			}
		}

		public override object GetEditData()
		{
			if (m_editControl == null)
			{
				// Without an editor, the stored data is returned as is.
				object objGetEditData1 = m_dataItem.ItemData;
				GC.KeepAlive(this);
				return objGetEditData1;
			}

			GridSpinBoxData data = (DataItem != null) ? DataItem.ItemData as GridSpinBoxData : null;

			if (data == null)
			{
				data = new GridSpinBoxData();
			}
			// Only Value is copied into the existing object, so its range and format settings are
			// preserved.
			data.Value = (m_editControl as NumericUpDown).Value;
			if (DataItem != null)
			{
				DataItem.Updated = true;
			}

			GC.KeepAlive(this);
			return data;
		}

		#endregion

		public override Rectangle CalcContentRect()
		{
			int height;

			Rectangle rectCase = base.CalcContentRect();

			// The temporary control is used only to measure PreferredHeight.
			using (NumericUpDown numUpDown = new NumericUpDown())
			{
				// For example, 30 pixels of content and a preferred height of 20 give a height of
				// 22. With MiddleCenter alignment the rectangle then starts 4 pixels below the
				// top.
				height = Math.Min(rectCase.Height, numUpDown.PreferredHeight + 2);
			}

			int width = rectCase.Width - 1;

			rectCase.Width = width;

			GridContentAlignmentFlags alignment;
			if (Style != null)
			{
				alignment = Style.ContentAlignment;
			}
			else
			{
				alignment = GridContentAlignmentFlags.MiddleCenter;
			}

			// Top alignment leaves Y unchanged. Only VerticalCenter and Bottom move it.
			if ((alignment & GridContentAlignmentFlags.VerticalCenter) != 0)
			{
				int diff = (rectCase.Height - height)/2;
				rectCase.Y = rectCase.Top + diff;
			}
			else if ((alignment & GridContentAlignmentFlags.Bottom) != 0)
			{
				rectCase.Y = rectCase.Bottom - height;
			}

			rectCase.Height = height;

			GC.KeepAlive(this);
			return rectCase;
		}
	}
}
