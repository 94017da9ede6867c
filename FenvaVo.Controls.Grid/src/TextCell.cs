using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FenvaVo.Shared;
using FenvaVo.Shared.Win32;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.Grid
{
	/// <summary>
	/// Summary description for TextCell.
	/// </summary>
	public class TextCell : Cell
	{
		/// <summary>
		/// Initializes a new instance of the TextCell class.
		/// </summary>
		/// <param name="grid">Grid</param>
		/// <param name="column">Column</param>
		/// <param name="row">Row</param>
		public TextCell(GridControl grid, int column, int row)
			: base(grid, column, row)
		{
			// The flag is set only after every step succeeds, so a throw in the constructor body
			// disposes the partly built cell before the exception leaves.
			bool bGoAhead = false;
			try
			{
				m_editableText = true;

				bGoAhead = true;
			}
			finally
			{
				if (!bGoAhead)
					Dispose(true);
			}
		}

		/// <summary>
		/// Gets edit rectangle.
		/// </summary>
		/// <value>Edit rectangle</value>
		public override Rectangle EditRect
		{
			get
			{
				// The editor covers the content area minus the extra height, so a cell with
				// ExtraHeight of 4 and content height 24 gets an editor 20 high.
				Rectangle rect = CalcContentRect();

				if (ExtraHeight != 0)
					rect.Height -= ExtraHeight;

				GC.KeepAlive(this);
				return rect;
			}
		}

		/// <summary>
		/// Draws cell content.
		/// </summary>
		/// <param name="grph">Graphics used to render cell content.</param>
		/// <param name="bounds">Cell bounds.</param>
		/// <param name="strData">The text to show. If it is null, the text 
		/// cell is drawn from property value.</param>
		/// <returns>Size of content.</returns>
		public override Size DrawContent(Graphics grph, Rectangle bounds, string strData)
		{
			// Cells under 2 pixels high draw nothing and report their bounds as the content size.
			if (bounds.Height < 2)
			{
				GC.KeepAlive(this);
				return bounds.Size;
			}

			object dataItem = (DataItem != null) ? DataItem.ItemData : null;

			// A null argument means the text comes from the cell's own data; with no data there is
			// nothing to draw.
			if (strData == null)
			{
				if (dataItem == null)
				{
					GC.KeepAlive(this);
					return bounds.Size;
				}

				strData = FormatData();
			}

			// An empty string draws nothing and returns the bounds size, not a zero size.
			if (strData.Length == 0)
			{
				GC.KeepAlive(this);
				return bounds.Size;
			}

			Padding stylePadding = Style.Padding;

			Font font = GetFont();

			TextFormatFlags flags = TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.NoPadding;

			Rectangle rectWrap = bounds;
			// The wrap rectangle keeps the cell width but has unbounded height, so measurement
			// reports the full wrapped height instead of clipping it to the cell.
			rectWrap.Height = int.MaxValue;

			// Merged cells never overfloat; they fall through to the word-wrapping branch below.
			if (Style.WrapMode == GridTextWrapMode.Overfloat && !Merged)
			{
				if (!Merged)
					flags = TextFormatFlags.NoClipping | TextFormatFlags.PreserveGraphicsClipping |
						TextFormatFlags.NoPadding;

				// Overfloat text stays on one line so its measured width tells how far it must
				// spill into neighbouring cells.
				flags |= TextFormatFlags.SingleLine;
			}
			else if ((Style.WrapMode == GridTextWrapMode.Wrap) || Merged)
			{
				flags = TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak | TextFormatFlags.PreserveGraphicsClipping |
					TextFormatFlags.NoPadding;
			}
			else if (Style.WrapMode == GridTextWrapMode.Trim || Style.WrapMode == GridTextWrapMode.None)
				flags = TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.NoPadding | TextFormatFlags.SingleLine;

			Size textSize = new Size(0, 0);

			// measure the string
			textSize = TextRenderer.MeasureText(strData, font, rectWrap.Size, flags);
			// The measured size is kept for truncation detection in OnDrawText and for TextSize
			// users; OnEndEdit resets it to -1 by -1.
			m_textSize = textSize;

			Rectangle rect = bounds;

			textSize = m_textSize;

			TextFormatFlags dispFlags = m_grid.FormatAlignmentFromGridContentAlignment(Style.ContentAlignment);

			// Spilling is only attempted when the single-line text is wider than the cell, for
			// example 140 pixels of text in a 100 pixel cell.
			if (!Merged && Style.WrapMode == GridTextWrapMode.Overfloat && textSize.Width > bounds.Width)
			{
				int nColIndex = -1;

				// The cell's index is looked up in the print list while printing and in the screen
				// list otherwise, so OverfloatData walks the same set of cells being drawn.
				if (m_grid.IsPrintMode)
					nColIndex = m_grid.PrintCells.IndexOf(this);
				else
					nColIndex = m_grid.Cells.IndexOf(this);

				int nWidth = bounds.Width;

				if (CanOverfloat)
				{
					// Overfloat text
					GridContentAlignmentFlags align = Style.ContentAlignment;

					// An unset alignment is treated as bottom-left, so such text spills to the
					// right.
					if (align == GridContentAlignmentFlags.NotSet)
						align = GridContentAlignmentFlags.BottomLeft;

					if ((align & GridContentAlignmentFlags.Left) != 0)
					{
						// OverfloatData is asked for the missing width, 40 pixels in the
						// 140-in-100 case, and returns how much it could take from neighbours on
						// the given side.
						nWidth += OverfloatData(grph, textSize.Width - nWidth, nColIndex, Bounds.Top, true);
						rect.Width = nWidth;
					}
					else if ((align & GridContentAlignmentFlags.Right) != 0)
					{
						nWidth += OverfloatData(grph, textSize.Width - nWidth, nColIndex, Bounds.Top, false);
						rect.X = rect.Right - nWidth;
					}
					else if ((align & GridContentAlignmentFlags.HorizontalCenter) != 0)
					{
						// Centred text splits the overflow evenly: 140 pixels in a 100 pixel cell
						// asks each side for 20.
						int nWidthChange = (textSize.Width - bounds.Width) / 2;

						// Process left
						nWidth += OverfloatData(grph, nWidthChange, nColIndex, Bounds.Top, true);

						int nRight = OverfloatData(grph, nWidthChange, nColIndex, Bounds.Top, false);

						// Process right
						nWidth += nRight;
						// Width taken on the second side also shifts the rectangle left by that
						// amount, keeping the text centred across both neighbours.
						rect.X -= nRight;
					}
				}

				rect.Width = nWidth;
			}

			// NoClipping is removed before drawing so the text stays inside the widened rectangle.
			OnDrawText(grph, strData, rect, (flags & ~TextFormatFlags.NoClipping) | dispFlags);

			// The returned height adds the style's top and bottom padding to the measured text
			// height; the width is the bare text width.
			int nHeight = stylePadding.Top + textSize.Height;

			textSize.Height = stylePadding.Bottom + nHeight;

			GC.KeepAlive(this);
			return textSize;
		}

		/// <summary>
		/// Performs custom text drawing.
		/// </summary>
		/// <param name="grph">Graphics used to render content.</param>
		/// <param name="strData">Data to render.</param>
		/// <param name="rect">Bounding rectangle of the cell.</param>
		/// <param name="flags">Text format flags.</param>
		public virtual void OnDrawText(Graphics grph, string strData, Rectangle rect, TextFormatFlags flags)
		{
			Color colorText = GetForeColor();
			Font font = GetFont();

			// Screen drawing uses GDI text; printing uses GDI+ DrawString with the same flags
			// converted to a StringFormat.
			if (!m_grid.IsPrintMode)
			{
				TextRenderer.DrawText(grph, strData, font, rect, colorText, flags);

				// detect truncated text
				m_truncated = m_textSize.Width > rect.Width || m_textSize.Height > rect.Height;
			}
			else
			{
				using (StringFormat format = new StringFormat())
				{
					GlobalUtils.TextFormatFlagsToStringFormat(flags, format);

					RectangleF rectf = rect;

					grph.DrawString(strData, font, new SolidBrush(colorText), rectf, format);
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Processes Cell BeginEdit event.
		/// </summary>
		/// <returns>True if edit mode is allowed, false otherwise.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool OnBeginEdit()
		{
			// The editor is stored before any setup runs because SetupBaseEditProperties and
			// SetupEditProperties read it from the field.
			Control edit = CreateEditControl();
			m_editControl = edit;

			edit.AutoSize = false;

			// The control stays hidden while it is parented, sized and styled, and is shown only
			// after its margins are reset.
			edit.Visible = false;
			edit.Parent = m_grid;

			// setup edit control properties
			SetupBaseEditProperties();
			SetupEditProperties();

			Rectangle rc = EditRect;
			edit.Bounds = rc;
			edit.Font = GetFont();

			Color colorBack = Style.BackColor.StartColor;
			edit.BackColor = colorBack;

			Color colorFore = Style.ForeColor;
			edit.ForeColor = colorFore;

			// reset the left and right margins (EM_SETMARGINS)
			Win32API.SendMessage(edit.Handle, 0xD3, 3, 0);

			edit.Visible = true;

			// set the edit text
			edit.Text = DataToString();

			edit.Focus();

			SetupEvents(true);

			edit.TabStop = false;

			GC.KeepAlive(this);
			return true;
		}

		/// <summary>
		/// Processes Cell EndEdit event.
		/// </summary>
		public override void OnEndEdit()
		{
			// Handlers are removed before the control is disposed so no event reaches this cell
			// from a dying editor.
			if (m_editControl != null)
			{
				SetupEvents(false);

				// The empty using block only disposes the editor.
				using (m_editControl)
				{
				}
				m_editControl = null;
			}

			// A size of -1 by -1 marks the cached measurement as stale until the next draw.
			Size sizeNew = new Size(-1, -1);
			m_textSize = sizeNew;

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Returns data from editing object.
		/// </summary>
		/// <returns>String</returns>
		public override object GetEditData()
		{
			Control edit = m_editControl;

			// Without an active editor the edit data is an empty string, never null.
			if (edit == null)
				return "";

			string str = edit.Text;

			GC.KeepAlive(this);
			return str;
		}

		/// <summary>
		/// Creates edit control.
		/// </summary>
		/// <returns>The control</returns>
		public virtual Control CreateEditControl()
		{
			RichTextBox edit = new RichTextBox();

			return edit;
		}

		/// <summary>
		/// Sets edit control properties.
		/// </summary>
		public virtual void SetupEditProperties()
		{
			RichTextBox edit = m_editControl as RichTextBox;

			if (edit != null )
			{
				Rectangle rc = Bounds;

				// The right margin equals the cell width so rich text wraps at the cell edge.
				edit.RightMargin = rc.Width;
				edit.ScrollBars = RichTextBoxScrollBars.None;
				edit.SelectionAlignment = m_grid.HorzAlignmentFromGridContentAlignment(Style.ContentAlignment);
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Sets edit control base properties.
		/// </summary>
		public virtual void SetupBaseEditProperties()
		{
			TextBoxBase edit = m_editControl as TextBoxBase;

			if (edit != null)
			{
				edit.AcceptsTab = true;
				edit.BorderStyle = BorderStyle.None;
				// Only Wrap mode gets a multi-line editor; other modes edit a single line.
				edit.Multiline = (Style.WrapMode == GridTextWrapMode.Wrap);
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Returns cell size.
		/// </summary>
		/// <param name="grph">Graphics used to measure cell content.</param>
		/// <returns>Size of cell.</returns>
		public override Size MeasureCell(Graphics grph)
		{
			// Cells with no data measure as an empty size.
			if (DataItem != null && DataItem.ItemData != null)
			{
				string sText = FormatData();

				Font font = GetFont();
				Size size = TextRenderer.MeasureText(grph, sText, font);
				
				GC.KeepAlive(this);
				return size;
			}

			GC.KeepAlive(this);
			return Size.Empty;
		}

		/// <summary>
		/// Processes edit TextChanged event.
		/// </summary>
		/// <param name="e">Event data</param>
		/// <returns>True, if you processed this event, false otherwise</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		protected virtual bool OnEditTextChanged(EventArgs e)
		{
			return false;
		}

		/// <summary>
		/// Processes edit KeyDown event.
		/// </summary>
		/// <param name="e">Event data</param>
		/// <returns>True, if you processed this event, false otherwise</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		protected virtual bool OnEditKeyDown(KeyEventArgs e)
		{
			return false;
		}

		/// <summary>
		/// Processes edit KeyPress event.
		/// </summary>
		/// <param name="e">Event data</param>
		/// <returns>True, if you processed this event, false otherwise</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		protected virtual bool OnEditKeyPress(KeyPressEventArgs e)
		{
			return false;
		}

		/// <summary>
		/// Processes edit MouseWheel event.
		/// </summary>
		/// <param name="e">Event data</param>
		/// <returns>True, if you processed this event, false otherwise</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		protected virtual bool OnEditMouseWheel(MouseEventArgs e)
		{
			return false;
		}

		/// <summary>
		/// Processes edit MouseUp event.
		/// </summary>
		/// <param name="e">Event data</param>
		/// <returns>True, if you processed this event, false otherwise</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		protected virtual bool OnEditMouseUp(MouseEventArgs e)
		{
			return false;
		}

		/// <summary>
		/// Processes edit MouseDown event.
		/// </summary>
		/// <param name="e">Event data</param>
		/// <returns>True, if you processed this event, false otherwise</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		protected virtual bool OnEditMouseDown(MouseEventArgs e)
		{
			return false;
		}

		/// <summary>
		/// Subscribes to events from an edit box.
		/// </summary>
		/// <param name="subscribe">True, if subscribe, false otherwise</param>
		protected virtual void SetupEvents([MarshalAs(UnmanagedType.U1)] bool subscribe)
		{
			// Calls with no editor do nothing, so unsubscribing twice is harmless once OnEndEdit
			// has cleared the field.
			if (m_editControl != null)
			{
				if (subscribe)
				{
					m_editControl.TextChanged += TextChanged;
					m_editControl.KeyPress += KeyPress;
					m_editControl.KeyDown += KeyDown;
					m_editControl.MouseWheel += MouseWheel;
					m_editControl.MouseDown += MouseDown;
					m_editControl.MouseUp += MouseUp;
				}
				else
				{
					m_editControl.TextChanged -= TextChanged;
					m_editControl.KeyPress -= KeyPress;
					m_editControl.KeyDown -= KeyDown;
					m_editControl.MouseWheel -= MouseWheel;
					m_editControl.MouseDown -= MouseDown;
					m_editControl.MouseUp -= MouseUp;
				}

				GC.KeepAlive(this);
			}
		}

		#region Events Processing

		// {{ Event handle
		private void TextChanged(object sender, EventArgs e)
		{
			if (!OnEditTextChanged(e))
			{
				// Unless a subclass handles the change, the grid resizes the editor to fit the new
				// text.
				m_grid.AdjustTextBoxSize();
			}

			GC.KeepAlive(this);
		}

		private void KeyPress(object sender, KeyPressEventArgs e)
		{
			// Escape, character 0x1B, leaves edit mode and repaints, unless a subclass handled the
			// key first.
			if (!OnEditKeyPress(e) && e.KeyChar == '\x1b')
			{
				// Escape pressed - cancel changes
				m_grid.ExitEditMode();
				m_grid.Refresh();
			}

			GC.KeepAlive(this);
		}

		private void KeyDown(object sender, KeyEventArgs e)
		{
			// Key value 9 is Tab; it commits the edit and is marked handled so the editor does not
			// insert a tab even though AcceptsTab is on.
			bool handled = OnEditKeyDown(e);
			if (!handled && e.KeyValue == 9) // Tab pressed
			{
				m_grid.EndEditCell(this);
				e.Handled = true;
			}
			// A multi-line editor (wrapped rows) keeps Enter for itself, so the grid's dialog key
			// handling never sees it; Enter without Shift is handed to the grid as from a one-line editor.
			else if (!handled && e.KeyData == Keys.Enter)
				e.Handled = m_grid.ProcessEditorEnter();

			GC.KeepAlive(this);
		}

		private void MouseWheel(object sender, MouseEventArgs e)
		{
			if (!OnEditMouseWheel(e))
			{
				// If no grid listener handles the wheel, editing ends and the grid repaints, as
				// the view may scroll away from the editor.
				if (!m_grid.RaiseCellEditControlMouseWheel(this, e))
				{
					m_grid.EndEditCell(this);
					m_grid.Refresh();
				}
			}

			GC.KeepAlive(this);
		}

		private void MouseDown(object sender, MouseEventArgs e)
		{
			if (!OnEditMouseDown(e))
				m_grid.RaiseCellEditControlMouseDown(this, e);
		}

		private void MouseUp(object sender, MouseEventArgs e)
		{
			if (!OnEditMouseUp(e))
				m_grid.RaiseCellEditControlMouseUp(this, e);
		}
		// }} Event handle

		#endregion Events Processing
	}
}
