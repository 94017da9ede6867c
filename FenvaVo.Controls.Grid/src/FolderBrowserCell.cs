using FenvaVo.Controls.Shared;
using System.Windows.Forms;

namespace FenvaVo.Controls.Grid
{
	/// <summary>
	/// Provides a special push button used for folder browsing on a cell.
	/// When the button is clicked, a folder browser is displayed in which
	/// the user can select the target directory.
	/// </summary>
	/// <remarks>
	/// <para>
	/// You can click the special button in the cell to show a folder browser.
	/// Users can select the target directory in the folder browser. After the target 
	/// directory is selected (for example, you click the OK button), the path is saved
	/// in the cell. For example, if you select the C:\Temp path, the path is saved.
	/// </para>
	/// <para>
	/// The button in the cell will be disabled until <see cref="Cell.OnCellClicked"></see>
	/// is invoked . To enable the button automatically, such as by invoking <see cref="Cell.OnCellClicked"></see>,
	/// set the grid's <see cref="GridControl.ClickEditModeButton"></see> 
	/// property to <see cref="EditActivationButton.Automatic"></see>.
	/// </para>
	/// </remarks>
	public class FolderBrowserCell : CommandButtonCell
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FolderBrowserCell"></see> class. 
		/// </summary>
		/// <param name="grid">The parent grid.</param>
		/// <param name="column">The column index.</param>
		/// <param name="row">The row index.</param>
		public FolderBrowserCell(GridControl grid, int column, int row) : base(grid, column, row) 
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
				// The dialog opens only when the release lands on the same cell that took the
				// press, so dragging off the cell and releasing elsewhere does nothing.
				using (FolderBrowserDialog dlg = new FolderBrowserDialog())
				{
					// A cell with no stored path opens the browser with an empty selection instead
					// of failing on a null cast.
					if (DataItem.ItemData == null)
					{
						dlg.SelectedPath = "";
					}
					else
					{
						// The stored data must be a string here; any other object type throws an
						// invalid cast.
						dlg.SelectedPath = (string) DataItem.ItemData;
					}
					// Cancelling the dialog leaves the stored path unchanged.
					if (dlg.ShowDialog() == DialogResult.OK)
					{
						DataItem.ItemData = dlg.SelectedPath;
						m_grid.Refresh();
					}
				}
				// Returning false after the dialog keeps the cell out of the end-edit path whether
				// or not a folder was chosen.
				return false;
			}
			else
			{
				return ret;
			}
		}
	}
}
