using System;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.Grid
{
	/// <summary>
	/// Summary description for MaskEditCell.
	/// </summary>
	public class MaskEditCell : TextCell
	{
		/// <summary>
		/// Initializes a new instance of the MaskEditCell class.
		/// </summary>
		/// <param name="grid">Grid</param>
		/// <param name="column">Column</param>
		/// <param name="row">Row</param>
		public MaskEditCell(GridControl grid, int column, int row)
			: base(grid, column, row)
		{
		}

		/// <summary>
		/// Creates edit control.
		/// </summary>
		/// <returns>The control</returns>
		public override Control CreateEditControl()
		{
			MaskedTextBox edit = new MaskedTextBox();
			return edit;
		}

		/// <summary>
		/// Processes Cell BeginEdit event.
		/// </summary>
		/// <returns>True if edit mode is allowed, false otherwise.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool OnBeginEdit()
		{
			// The base sets up the editor first; the mask is applied afterwards, so the text is
			// then reset from the masked data.
			base.OnBeginEdit();

			if (m_dataItem != null)
			{
				// Editing is refused when the cell's data is not masked edit data, although the
				// editor has already been created by the base call.
				if (!(m_dataItem.ItemData is GridMaskedEditData dataItem))
				{
					GC.KeepAlive(this);
					return false;
				}

				// fill the mask and text
				if (m_editControl is MaskedTextBox edit)
				{
					edit.Mask = dataItem.Mask;
					edit.Text = dataItem.Text;
				}
			}

			GC.KeepAlive(this);
			return true;
		}

		/// <summary>
		/// Converts data to its string representation.
		/// </summary>
		/// <param name="obj">Data source</param>
		/// <returns>String representation</returns>
		public override string FormatData(object obj)
		{
			if (obj == null)
				return "";

			GridMaskedEditData data = m_dataItem?.ItemData as GridMaskedEditData;
			if (data == null)
				return base.FormatData(obj);

			// A throwaway masked box applies the mask to the stored text so the displayed string
			// matches what the editor would show.
			using (MaskedTextBox edit = new MaskedTextBox())
			{
				edit.Mask = data.Mask;
				edit.Text = data.Text;

				string szText = edit.Text;
				GC.KeepAlive(this);
				return szText;
			}
		}

		/// <summary>
		/// Returns data from editing object.
		/// </summary>
		/// <returns>String</returns>
		public override object GetEditData()
		{
			if (m_editControl == null)
			{
				object obj1 = m_dataItem.ItemData;

				GC.KeepAlive(this);
				return obj1;
			}

			GridMaskedEditData data;

			if (m_dataItem != null && m_dataItem.ItemData != null)
				data = m_dataItem.ItemData as GridMaskedEditData;
			else
				data = new GridMaskedEditData();

			// Only the text is written back; the mask stays as stored, and a fresh data object is
			// made when the cell has none.
			data.Text = m_editControl.Text;

			if (m_dataItem != null)
				m_dataItem.Updated = true;

			GC.KeepAlive(this);
			return data;
		}
	}
}
