using FenvaVo.Controls.Shared;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenvaVo.Controls.Grid
{
	/// <summary>
	/// Provides a special cell used for advancing icon on the cell.
	/// </summary>
	/// <remarks>
	/// <para>
	/// If an advanced icon is shown in the cell, the icon is converted to the next immediately,
	/// after you clicking the target. For example, if a trash can is shown in the cell,
	/// by setting the AdvanceOnMouseUp property to false, the icon advances to a new trash can,
	/// after the mouse button is pressed in the cell. If the AdvanceOnMouseUp property is set
	/// to true, the icon advances to the next when the mouse button is released on the cell. 
	/// </para>
	/// <para>
	/// To advance the icon when the icon is shown in edit mode, set the ClickEditModeButton
	/// property of the grid to false. Or, the second click of the mouse button is sent to
	/// the editor to not advance the icon any more.
	/// </para>
	/// <para>
	/// Usually, an image list is used to hold the icons used in the grid. By entering
	/// the index of the icon on the cell, the icon in the image list is displayed. Users
	/// can see the changed icon, after the index is changed.
	/// </para>
	/// </remarks>
	public class ImageListCell : Cell
	{
		/// <summary>
		/// Cached image bounds. The cache is kept once set, so a change in cell size or image size
		/// is not picked up by this cell.
		/// </summary>
		private Rectangle m_rectImage;

		/// <summary>
		/// Initializes a new instance of the <see cref="ImageListCell"></see> class.
		/// </summary>
		/// <param name="grid">The parent grid.</param>
		/// <param name="column">The column index.</param>
		/// <param name="row">The row index.</param>
		public ImageListCell(GridControl grid, int column, int row) : base (grid, column, row)
		{
			// The cell holds an image index object, not text, so it is not edited as text.
			m_editableText = false;
		}

		/// <summary>
		/// Gets the bounds of the image of the container cell.
		/// </summary>
		/// <returns>The bounds of the icon image.</returns>
		public virtual Rectangle CalcImageRect()
		{
			if (DataItem == null)
			{
				return Rectangle.Empty;
			}

			GridImageListData data = DataItem.ItemData as GridImageListData;

			if (data != null && data.Images != null)
			{
				// Once a non-empty rectangle is cached, later calls return it without recomputing.
				if (!m_rectImage.IsEmpty)
				{
					return m_rectImage;
				}

				Rectangle rectBounds = CalcContentRect();


				Size sizeImage = data.Images.ImageSize;

				// Centers the image in the content area. For example, a 40x20 area and a 16x16
				// image give offsets 12 and 2. The offsets go negative when the image is larger
				// than the area.
				int y = (rectBounds.Height - sizeImage.Height) / 2;
				int x = (rectBounds.Width - sizeImage.Width) / 2;

				m_rectImage = new Rectangle(rectBounds.X + x, rectBounds.Y + y, sizeImage.Width, sizeImage.Height);

				return m_rectImage;
			}

			return Rectangle.Empty;
		}

		/// <summary>
		/// Draws the content of the container cell.
		/// When you override this member, you should return the size of displayed rectangle.
		/// </summary>
		/// <param name="grph">A Graphics object used for drawing.</param>
		/// <param name="bounds">The bounds of the content.</param>
		/// <returns>The drawn size.</returns>
		public override Size DrawContent(Graphics grph, Rectangle bounds)
		{
			// Content under 2 pixels high is skipped, but the full bounds are still reported as
			// drawn.
			if (DataItem != null && 
				DataItem.ItemData != null && bounds.Height >= 2)
			{
				GridImageListData data = DataItem.ItemData as GridImageListData;
				if (data != null)
				{
					ImageList images = data.Images;
					if (images != null)
					{
						// An index past the end of the image list draws nothing, so a shrunken
						// list does not throw here.
						if (data.SelectionIndex >= images.Images.Count)
						{
							return bounds.Size;
						}

						Rectangle rectImage = CalcImageRect();
						// The clip keeps an image that overhangs the cell, because of negative
						// centering offsets, inside the cell bounds.
						Region regionClip = new Region(bounds);
						Image img = data.Images.Images[data.SelectionIndex];	

						grph.Clip = regionClip;
						grph.DrawImageUnscaledAndClipped (img, rectImage);
						// The clip is reset so later drawing on the shared Graphics is not limited
						// to this cell.
						grph.ResetClip();

						return bounds.Size;
					}
				}

				return bounds.Size;
			}
			else
			{	
				return bounds.Size;
			}
		}
		/// <summary>
		/// Called when the mouse cursor is over the cell and the mouse button
		/// is pressed. You should not call this member directly. It is 
		/// called by the grid.
		/// </summary>
		/// <param name="e">A MouseEventArgs object that contains information about the mouse event.</param>
		/// <param name="handled">True if the event is handled.</param>
		/// <returns>False if the cell is protect and does not end editing.</returns>
		public override bool OnMouseDown(MouseEventArgs e, ref bool handled)
		{
			// The content check runs only for its side effect on handled; its result is ignored
			// here.
			CheckMouseOverContentState (e, MouseEventType.MouseDown, ref handled);
			if (DataItem != null && 
				DataItem.ItemData != null)
			{
				GridImageListData data = DataItem.ItemData as GridImageListData;
				if (data == null)
				{
					return false;
				}
				// Left press advances right away only when advancing on release is turned off;
				// ending the edit makes the grid read GetEditData, which moves to the next icon.
				if (e.Button == MouseButtons.Left &&
					!data.AdvanceOnMouseUp)
				{
					// Ending the edit on this cell triggers the advance through GetEditData.
					m_grid.EndEditCell(this);

					Rectangle boundsInvalidate = FullBounds;
					// The whole cell is invalidated so the new icon is repainted.
					m_grid.Invalidate(boundsInvalidate);

					return true;
				}

				return false;
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// Called when the mouse cursor is over the cell and the mouse button
		/// is released. You should not call this member directly. It is 
		/// called by the grid.
		/// </summary>
		/// <param name="e">A MouseEventArgs object that contains information about the mouse event.</param>
		/// <param name="handled">True if the event is handled.</param>
		/// <returns>False if the cell is protect and does not end editing.</returns>
		public override bool OnMouseUp(MouseEventArgs e, ref bool handled)
		{
			CheckMouseOverContentState (e, MouseEventType.MouseUp, ref handled);

			if (DataItem != null && DataItem.ItemData != null)
			{
				GridImageListData data = DataItem.ItemData as GridImageListData;
				if (data == null)
				{
					return false;
				}
				// Mirrors OnMouseDown: only one of the two handlers advances for a given
				// AdvanceOnMouseUp setting, so a click never advances twice.
				if (e.Button == MouseButtons.Left &&
					data.AdvanceOnMouseUp)
				{
					// Ending the edit on this cell triggers the advance through GetEditData.
					m_grid.EndEditCell(this);

					Rectangle boundsInvalidate = FullBounds;
					// The whole cell is invalidated so the new icon is repainted.
					m_grid.Invalidate(boundsInvalidate);

					return true;
				}

				return false;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Gets the edit data of the container cell.
		/// Edit data is the object edited in the edit control. (for example TextBox, NumericUpDown control).
		/// Usually, you don't need override this member.
		/// </summary>
		/// <returns>Edit data.</returns>
		public override object GetEditData()
		{
			if (DataItem != null && DataItem.ItemData != null)
			{
				GridImageListData data = DataItem.ItemData as GridImageListData;
				if (data != null)
				{
					ImageList images = data.Images;
					if (images != null)
					{
						// Each read advances the index and wraps past the end. For example, with 3
						// images the index goes 2, 0, 1. Any other caller of this method also
						// advances the icon.
						data.SelectionIndex = data.SelectionIndex + 1;
						if (data.SelectionIndex >= images.Images.Count)
						{
							data.SelectionIndex = 0;
						}
						// Marks the item changed so the grid treats the advance as an edit.
						DataItem.Updated = true;
						return data;
					}
				}
				return null;
			}
			else
			{
				return null;
			}
		}
	}
}
