/*
 * A grid cell that edits a date through a DateTimePicker. Settings such as format, range and
 * checkbox come from a GridDateTimePickerData held in the cell's data item. OnBeginEdit copies
 * those settings into the editor, and GetEditData copies the picked value back into the same data
 * object. FormatData renders the object's text for display. CalcContentRect sizes the content area
 * to a picker's preferred height.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenvaVo.Controls.Grid
{
	public class DateTimeCell : TextCell
	{
		#region Constructors

		public DateTimeCell(GridControl grid, int column, int row) : base (grid, column, row)
		{
			// The flag becomes true only after every setup step has run. If any step throws, the
			// finally block disposes the half-built cell.
			bool disposing = false;
			try
			{
				m_editableText = true;
				m_redrawContentOnStateChange = false;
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
			// The picker takes the data's format before TextCell gives it the cell's text, which
			// Mono's picker parses against its own format.
			DateTimePicker dateTimePicker = new DateTimePicker();
			// If ItemData is not a GridDateTimePickerData, the picker falls back to the Short
			// format with no custom format.
			GridDateTimePickerData data = DataItem == null ? null : DataItem.ItemData as GridDateTimePickerData;
			dateTimePicker.Format = data == null ? DateTimePickerFormat.Short : data.Format;
			dateTimePicker.CustomFormat = data == null ? null : data.CustomFormat;
			return dateTimePicker;
		}

		//-----------------------------------------------------
		// TextCell overrides
		//-----------------------------------------------------
    public override bool OnBeginEdit()
    {
      base.OnBeginEdit();
      // Setup the source control
      DateTimePicker dateTimePicker = m_editControl as DateTimePicker;
      GridDateTimePickerData data = DataItem == null ? null : DataItem.ItemData as GridDateTimePickerData;
      
			if (data == null)
      {
        dateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
      }
      else
      {
        dateTimePicker.Format = data.Format;
        
				// MinDate and MaxDate are set before Value, so the new value is checked against
				// the new range.
				dateTimePicker.MinDate = data.MinDate;

				dateTimePicker.MaxDate = data.MaxDate;

				dateTimePicker.Value = data.Value;

				dateTimePicker.CustomFormat = data.CustomFormat;
        dateTimePicker.ShowUpDown = data.ShowUpDown;
        dateTimePicker.ShowCheckBox = data.ShowCheckBox;
      }

			GC.KeepAlive(this);
      // The method reports success on both paths.
      return true;
    }

		public override string FormatData(object obj)
		{
      // A null object, or one that is not a GridDateTimePickerData, displays as an empty string.
      if (obj == null)
      {
        return "";
      }
      else
      {
	      GridDateTimePickerData data = obj as GridDateTimePickerData;
        if (data != null)
        {
          string returnstr = base.FormatData(data.ToString());
	        GC.KeepAlive(this);
          return returnstr;
        }
				GC.KeepAlive(this);
        return "";
      }
		}

		public override object GetEditData()
		{
			Control editControl = m_editControl;
			if (editControl == null)
			{
				// Without an open editor, the stored data is returned unchanged.
				object objGetEditData1 = m_dataItem.ItemData;
				GC.KeepAlive(this);
				return objGetEditData1;
			}
      DateTimePicker dateTimePicker = editControl as DateTimePicker;

      GridDateTimePickerData data = DataItem == null ? null : DataItem.ItemData as GridDateTimePickerData;

      if (data == null)
      {
        data = new GridDateTimePickerData();
      }

      // An existing data object is changed in place, so its other settings keep their values. Only
      // Value is taken from the picker.
      data.Value = dateTimePicker.Value;

      if (m_dataItem != null)
      {
        m_dataItem.Updated = true;
      }

			GC.KeepAlive(this);
      return data;
		}

		public override Rectangle CalcContentRect()
		{
			Rectangle rectContent = base.CalcContentRect();

			// The throwaway picker only supplies PreferredHeight and is disposed at once.
			using (DateTimePicker dateTimePicker = new DateTimePicker())
			{
				// The height is capped at the picker's preferred height plus 2, and never exceeds
				// the content height. For example, with 30 pixels of content and a preferred
				// height of 20, the height is 22 and centring gives Y = Top + 4.
				int height = Math.Min(rectContent.Height, dateTimePicker.PreferredHeight + 2);
				int width = rectContent.Width - 1;

				rectContent.Width = width;

				GridContentAlignmentFlags alignment;
				if (Style != null)
				{
					alignment = Style.ContentAlignment;
				}
				else
				{
					alignment = GridContentAlignmentFlags.MiddleCenter;
				}

				// With Top alignment, Y stays where the base rectangle put it.
				if ((alignment & GridContentAlignmentFlags.VerticalCenter) != 0)
				{
					int diff = (rectContent.Height - height)/2;
					rectContent.Y = rectContent.Top + diff;
				}
				else if ((alignment & GridContentAlignmentFlags.Bottom) != 0)
				{
					rectContent.Y = rectContent.Bottom - height;
				}

				rectContent.Height = height;

				GC.KeepAlive(this);
			}
			return rectContent;
		}

		#endregion
	}
}
