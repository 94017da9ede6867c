using FenvaVo.Controls.Shared;
using System.Drawing;
using System.Windows.Forms;

namespace FenvaVo.Controls.Grid
{
	/// <summary>
	/// Provides a special push button used for font browsing on a cell.
	/// When the button is clicked, a font dialog is displayed on which
	/// the user can select the target font.
	/// </summary>
	/// <remarks>
	/// <para>
	/// You can click the special button in the cell to show a font dialog. After
	/// the font is selected, the name of font is shown in the cell.
	/// </para>
	/// <para>
	/// The button on the cell will be disabled until <see cref="Cell.OnCellClicked"></see>
	/// is invoked. To enable the button automatically, such as by invoking <see cref="Cell.OnCellClicked"></see>,
	/// set the grid's <see cref="GridControl.ClickEditModeButton"></see> property
	/// to <see cref="EditActivationButton.Automatic"></see>.
	/// </para>
	/// </remarks>
	public class FontBrowserCell : CommandButtonCell
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FontBrowserCell"></see> class.
		/// </summary>
		/// <param name="grid">The parent grid.</param>
		/// <param name="column">The column index.</param>
		/// <param name="row">The row index.</param>
		public FontBrowserCell(GridControl grid, int column, int row) : base (grid, column, row)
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
				using (FontDialog dlg = new FontDialog())
				{
					// With no stored font the dialog keeps its own default font; stored data must
					// be a Font object or the cast throws.
					if (DataItem.ItemData != null)
					{
						dlg.Font = (Font) DataItem.ItemData;
					}
					// Cancelling the dialog leaves the stored font unchanged.
					if (dlg.ShowDialog() == DialogResult.OK)
					{
						// The Font object itself is stored, not its name; FormatData turns it into
						// display text.
						DataItem.ItemData = dlg.Font;
						m_grid.Refresh();
					}
				}
				// Returning false after the dialog keeps the cell out of the end-edit path whether
				// or not a font was chosen.
				return false;
			}
			else
			{
				return ret;
			}
		}

		/// <summary>
		/// Generates and returns the displayed font name.
		/// </summary>
		/// <returns>The displayed font name.</returns>
		public override string FormatData()
		{
			// With no stored font the cell shows an empty string, never a null.
			Font font = null;
			if (DataItem.ItemData != null)
			{
				font = (Font) DataItem.ItemData;
			}
			return font == null ? "" : font.Name;
		}
	}
}
