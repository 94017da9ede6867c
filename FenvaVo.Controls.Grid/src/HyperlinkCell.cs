using FenvaVo.Controls.Shared;
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace FenvaVo.Controls.Grid
{
	/// <summary>
	/// Provides a special text cell used for hyperlink.
	/// </summary>
	/// <remarks>
	/// <para>
	/// A hyperlink is displayed on a cell. In edit mode, the caret is always displayed at 
	/// the end of text. By setting the cell's ReadOnly property to true, or holding Control key,
	/// you can click the hyperlink to display the page.
	/// </para>
	/// <para>
	/// To enable the navigation, set the ReadOnly property to true, or hold down Control key,
	/// else, you are able to edit the displayed text, that is, the navigation string.
	/// </para>
	/// <para>
	/// The data format of the link is "DisplayText#NavigationString". For example, if you want to link
	/// to microsoft's web page, the data entered to the cell should be "MSN Search#http://search.msn.com/results.aspx?q={search}",
	/// which you can copy from Microsoft Search result.
	/// </para>
	/// </remarks>
	public class HyperlinkCell : TextCell
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="HyperlinkCell"></see> class. 
		/// </summary>
		/// <param name="grid">The parent grid.</param>
		/// <param name="column">The column index.</param>
		/// <param name="row">The row index.</param>
		public HyperlinkCell(GridControl grid, int column, int row) : base (grid, column, row)
		{
			// The text stays editable, so navigation needs either ReadOnly or a held Control key
			// to tell a click apart from editing.
			m_editableText = true;
			CanOverfloat = false;
			ShowTooltipsAlways = true;
		}

		/// <summary>
		/// Gets the font used by the container cell.
		/// When you override this member, you should return the font.
		/// </summary>
		public override Font GetFont()
		{
			// A font that is already underlined is returned unchanged, so no new Font object is
			// created for it.
			Font font = base.GetFont();
			if (font.Underline)
			{
				return font;
			}
			else
			{
				// A new underlined Font is created on every call when the base font is not
				// underlined.
				return new Font(font, FontStyle.Underline);
			}
		}

        public override Color GetForeColor ()
        {
            return m_grid.GridVisualStyle.HyperlinkColor;
        }

		/// <summary>
		/// Called when the mouse cursor enters the cell.
		/// </summary>
		/// <param name="e">CellEventArgs containing the data.</param>
		public override void OnCellMouseEnter(CellEventArgs e)
		{
			m_grid.Cursor = Cursors.Hand;
			e.Handled = true;
		}

		/// <summary>
		/// Converts the specified data object to its formatted string representation.
		/// </summary>
		/// <param name="obj">The data object to convert. Can be null.</param>
		/// <returns>The formatted string.</returns>
		public override string FormatData(object obj)
		{
			// A null value displays as an empty string.
			if (obj == null)
			{
				return "";
			}
			else if (Style.FormatProvider != null || Style.Format != null)
			{
				return Style.FormatData(obj);
			}
			else
			{
				string str = obj as string;
				// Non-string data with no style format displays as empty instead of as its
				// ToString text.
				if (str == null)
				{
					return "";
				}
				else
				{
					return GetDisplayString(str);
				}
			}
		}

		/// <summary>
		/// Called when the display string is generated to get the target string.
		/// You should override this member if you customize the navigation string representation.
		/// The default navigation string is the second item in the data string with 
		/// "DisplayText#NavigationString" format.
		/// </summary>
		/// <returns>The target navigation string.</returns>
		public virtual string GetNavigationString()
		{
			if (DataItem != null && DataItem.ItemData != null)
			{
				// Non-string data has no navigation string.
				string str = DataItem.ItemData as string;
				if (str == null)
				{
					return "";
				}
				string[] items = str.Split(new char[] {'#'});
				int len = items.Length;
				// Data without '#' serves as both the display text and the target. For example,
				// "a#b#c" gives "b" and ignores "c".
				if (len == 1)
				{
					return items[0];
				}
				else if (len >= 2)
				{
					return items[1];
				}
				else
				{
					return "";
				}
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// Gets the target string to be displayed, which is the string part of the data string before '#'.
		/// You should override this member when you change the string representation.
		/// </summary>
		/// <param name="str">The data string</param>
		/// <returns>The displayed string.</returns>
		public virtual string GetDisplayString(string str)
		{
			string[] items = str.Split(new char[] {'#'});
			return items[0];
		}

		/// <summary>
		/// Gets the tip text to display when the mouse cursor rests on the cell.
		/// </summary>
		/// <returns>The tip text</returns>
		public override string GetTipText()
		{
			return GetNavigationString();
		}

		/// <summary>
		/// Called when the cell enters the edit state.
		/// </summary>
		/// <returns>True if the cell enters the edit state.</returns>
		public override bool OnBeginEdit()
		{
			// Holding Control blocks edit mode so that the same click can navigate in OnMouseUp.
			if ((Control.ModifierKeys & Keys.ControlKey) != 0 || (Control.ModifierKeys & Keys.Control) != 0)
			{
				return false;
			}
			else
			{
				return base.OnBeginEdit();
			}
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
			bool ret = CheckMouseOverContentState(e, MouseEventType.MouseUp, ref handled);
			if (!handled)
			{
                // Navigation happens on a ReadOnly cell or while Control is held; otherwise the
                // click is left to editing.
                if (ReadOnly || (Control.ModifierKeys & Keys.ControlKey) != 0 || (Control.ModifierKeys & Keys.Control) != 0)
				{
					string url = GetNavigationString();
					Uri target;
					// Only absolute http or https targets are opened, so file paths, other schemes
					// and relative strings are ignored.
					if (url.Length != 0 &&
						Uri.TryCreate(url, UriKind.Absolute, out target) &&
						(target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps))
					{
						try
						{
							System.Diagnostics.Process.Start(url);
						}
						catch (Exception)
						{
							// Failures to open the target are ignored.
						}
					}
				}
			}
			// The base check result is returned unchanged whether or not a link was opened.
			return ret;
		}
	}
}
