using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.Grid
{
	/// <summary>
	/// Summary description for PasswordEditCell.
	/// </summary>
	public class PasswordEditCell : TextCell
	{
		/// <summary>
		/// Initializes a new instance of the PasswordEditCell class.
		/// </summary>
		/// <param name="grid">Grid</param>
		/// <param name="column">Column</param>
		/// <param name="row">Row</param>
		public PasswordEditCell(GridControl grid, int column, int row)
			: base(grid, column, row)
		{
		}

		/// <summary>
		/// Creates edit control.
		/// </summary>
		/// <returns>The control</returns>
		public override Control CreateEditControl()
		{
			TextBox edit = new TextBox();
			// The editor hides typed characters with the shared mask character.
			edit.PasswordChar = PasswordChar;

			GC.KeepAlive(this);
			return edit;
		}

		/// <summary>
		/// Converts data to its string representation.
		/// </summary>
		/// <param name="obj">Data source</param>
		/// <returns>String representation</returns>
		public override string FormatData(object obj)
		{
			if (obj != null)
			{
				GridDataItem dataItem = m_dataItem;

				if (dataItem != null)
				{
					// Display shows one mask character per stored character, so a six-letter value
					// draws as six asterisks and its length is the only thing revealed.
					string strItem = (string)dataItem.ItemData;

					if (strItem != null)
					{
						System.Text.StringBuilder password = new System.Text.StringBuilder();
						password.Append(PasswordChar, strItem.Length);

						string szPassword = password.ToString();
						GC.KeepAlive(this);
						return szPassword;
					}

					GC.KeepAlive(this);
					return "";
				}
			}

			return "";
		}

		/// <summary>
		/// Character used to mask characters of a password.
		/// </summary>
		public static char PasswordChar = '*';
	}
}
