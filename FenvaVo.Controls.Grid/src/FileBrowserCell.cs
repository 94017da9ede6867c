using FenvaVo.Controls.Shared;
using System.Windows.Forms;

namespace FenvaVo.Controls.Grid
{
	/// <summary>
	/// Provides a special push button used for file browsing on a cell.
	/// When the button is clicked, an open file dialog is displayed on which
	/// the user can select the target file.
	/// </summary>
	/// <remarks>
	/// <para>
	/// You can click the special button in the cell to show an open file dialog.
	/// Users can select the target file in the open file dialog. After the target 
	/// file is selected (for example, you click the Open button), the file path is saved
	/// in the cell.
	/// </para>
	/// <para>
	/// The button on the cell will be disabled until <see cref="Cell.OnCellClicked"></see>
	/// is invoked. To enable the button automatically, for example, to invoke <see cref="Cell.OnCellClicked"></see>,
	/// set the grid's <see cref="GridControl.ClickEditModeButton"></see> property to
	/// <see cref="EditActivationButton.Automatic"></see>.
	/// </para>
	/// </remarks>
	public class FileBrowserCell : CommandButtonCell
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FileBrowserCell"></see> class.
		/// </summary>
		/// <param name="grid">The parent grid.</param>
		/// <param name="column">The column index.</param>
		/// <param name="row">The row index.</param>
		public FileBrowserCell(GridControl grid, int column, int row) : base (grid, column, row)
		{
		}

		/// <summary>
		/// Called when the mouse cursor is over the cell and the mouse button
		/// is released. You should not call this member directly. It is 
		/// called by GridControl.
		/// </summary>
		/// <param name="e">A MouseEventArgs object that contains information about the mouse event.</param>
		/// <param name="handled">True if the event is handled.</param>
		/// <returns>False if the cell is protect and does not end editing.</returns>
		public override bool OnMouseUp(MouseEventArgs e, ref bool handled)
		{
			// The base check runs first so that a press on a protected cell or outside the content
			// area can mark the event handled and stop the dialog from opening.
			bool ret = CheckMouseOverContentState(e, MouseEventType.MouseUp, ref handled);
			if (!handled && 
				ret &&
				m_grid.PressedCell == this)
			{
				// The dialog opens only when the release lands on the cell that took the press.
				using (OpenFileDialog dlg = new OpenFileDialog())
				{
					// A cell with no stored path opens the dialog with an empty file name rather
					// than failing on a null cast.
					if (DataItem.ItemData == null)
					{
						dlg.FileName = "";
					}
					else
					{
						// The stored data must be a string here; any other object type throws an
						// invalid cast.
						dlg.FileName = (string) DataItem.ItemData;
					}
					// Cancelling the dialog leaves the stored file path unchanged.
					if (dlg.ShowDialog() == DialogResult.OK)
					{
						DataItem.ItemData = dlg.FileName;
						m_grid.Refresh();
					}
				}
				// Returning false after the dialog keeps the cell out of the end-edit path whether
				// or not a file was chosen.
				return false;
			}
			else
			{
				return ret;
			}
		}
	}
}
