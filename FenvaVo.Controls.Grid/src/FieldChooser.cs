using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace FenvaVo.Controls.Grid
{
	/// <summary> 
	/// Floating window listing the hidden columns of a grid.
	/// </summary>
	public class FieldChooser : System.Windows.Forms.Form
	{
		public FieldChooser()
		{
		}

		/// <summary>
		/// A field chooser listing the hidden columns of grid; dragging one onto the grid shows it.
		/// </summary>
		public FieldChooser(GridControl grid) : this()
		{
			m_grid = grid;
			m_listFields = new ListBox();
			grid.ColumnCollection.CollectionChanged += new FenvaVo.Shared.CollectionChangedHandler(ColumnCollectionChanged);
			grid.ColumnCollection.ItemPropertyChanged += new FenvaVo.Shared.PropertyChangedHandler(ColumnPropertyChanged);
		}

		public static int FieldChooserItemVertPadding = 3;

		private void ReleaseManagedResources()
		{
			if (m_grid != null)
			{
				m_grid.ColumnCollection.CollectionChanged -= new FenvaVo.Shared.CollectionChangedHandler(ColumnCollectionChanged);
				m_grid.ColumnCollection.ItemPropertyChanged -= new FenvaVo.Shared.PropertyChangedHandler(ColumnPropertyChanged);
			}
		}

		/// <summary>
		/// Rebuilds the list in column-collection order. Only hidden columns with
		/// ShowInFieldChooser set are listed, so an empty collection gives an empty list.
		/// </summary>
		public void UpdateList()
		{
			this.m_listFields.Items.Clear ();
			for (int i = 0; i < this.m_grid.ColumnCollection.Count; i++)
			{
				GridColumn column = (GridColumn) this.m_grid.ColumnCollection [i];
				if (column.ShowInFieldChooser && !column.Visible)
				{
					this.m_listFields.Items.Add (this.m_grid.ColumnCollection [i]);
				}
			}
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams parameters1 = base.CreateParams;
				// These bits are applied every time the window handle is created, not just the
				// first time.
				parameters1.Style = parameters1.Style & ~0x40000;
				parameters1.ExStyle = parameters1.ExStyle | 0x80;
				return parameters1;
			}
		}

		/// <summary>
		/// Overriden from ContainerControl, called when we create the handle.
		/// Initialize the list fields list listbox
		/// </summary>
		protected override void OnCreateControl()
		{
			this.m_listFields.MeasureItem += new MeasureItemEventHandler(this.ListFieldsMeasureItem);
			this.m_listFields.DrawItem += new DrawItemEventHandler(this.ListFieldsDrawItem);
			this.m_listFields.MouseDown += new MouseEventHandler(this.ListFieldsMouseDown);
			
			// Can't maximize. Don't show this in the menu.
			this.MaximizeBox = false;
			this.m_listFields.Parent = this;
			this.m_listFields.Dock = DockStyle.Fill;
			this.m_listFields.Visible = true;
			this.m_listFields.ScrollAlwaysVisible = true;
			// Item heights come from ListFieldsMeasureItem and items are painted by
			// ListFieldsDrawItem.
			this.m_listFields.DrawMode = DrawMode.OwnerDrawVariable;
			base.Text = "Field Chooser";
			
			// The window is owned by the grid's top-level form. If that is not a Form, Owner
			// becomes null.
			this.Owner = this.m_grid.TopLevelControl as System.Windows.Forms.Form;
			this.UpdateList ();
		}

		/// <summary>
		/// Overrode to hide the form instead of closing it.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// The base runs first so Closing handlers still fire, but the close is always
			// cancelled. The window keeps its handle and list, and only Dispose releases it.
			base.OnClosing (e);
			e.Cancel = true;
			this.Visible = false;
		}

		/// <summary>
		/// If dragging a sort, do so.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove (e);

			// A drag starts on the first move after a press on an item, with no distance
			// threshold.
			if (!this.m_hotPoint.IsEmpty && this.m_dragHeaderWnd == null)
			{
				// We are beginning a drag
				if (this.Capture)
				{
					GridColumn column = (GridColumn) this.m_listFields.Items [this.m_listFields.SelectedIndex];

					Rectangle bounds = this.m_listFields.GetItemRectangle(this.m_listFields.SelectedIndex);
					this.m_dragHeaderWnd = new DragHeaderWnd (this.m_grid, 
						column.ColumnName, 
						null, 
						bounds, 
						column.SortImage, 
						true,
						column
						);
					this.m_dragHeaderWnd.Show ();
				}
			}

			if (this.m_dragHeaderWnd != null)
			{
				this.m_dragHeaderWnd.Move ();
			}
		}

		/// <summary>
		/// Overridden from Control.
		/// Stop capturing the mouse on any mouse up.
		/// </summary>
		protected override void OnMouseUp (MouseEventArgs e)
		{
			base.OnMouseUp (e);
			this.Capture = false;

			if (this.m_dragHeaderWnd != null)
			{
				// The drag window is closed before the column is handed to the grid.
				this.m_dragHeaderWnd.Visible = false;
				this.m_dragHeaderWnd.Dispose ();
				this.m_dragHeaderWnd = null;

				GridColumn column = (GridColumn) this.m_listFields.Items [this.m_listFields.SelectedIndex];

				// Convert the point and send it to the grid.
				Point clientPoint = e.Location;
				Point screenPoint = this.PointToScreen (clientPoint);
				// The point goes from form client coordinates to screen coordinates, then to grid
				// client coordinates.
				Point gridPoint = m_grid.PointToClient(screenPoint);
			
				this.m_grid.EndDragColumn (column, gridPoint);
			}
		}

		protected void AddRemoveColumn(GridColumn column, bool remove)
		{
			if (remove)
			{
				// The Contains checks keep each column listed at most once.
				if (this.m_listFields.Items.Contains (column))
				{
					this.m_listFields.Items.Remove(column);
				}
			}
			else
			{
				if (!this.m_listFields.Items.Contains(column))
				{
					this.m_listFields.Items.Add(column);
				}
			}
		}

		private void ColumnCollectionChanged(Object sender, System.ComponentModel.CollectionChangeEventArgs e)
		{
			UpdateList ();
		}

		/// <summary>
		/// Notification source changes
		/// </summary>
		void ColumnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Visible")
			{
				GridColumn column = sender as GridColumn;
				if (column != null)
				{
					// A column that becomes visible is removed. One that becomes hidden is added
					// at the end, so the order can differ from UpdateList until the next rebuild.
					AddRemoveColumn(column, column.Visible);
				}
			}
		}

		/// <summary>
		/// Measure the items of the list box.
		/// Used for owner drawn lists.
		/// </summary>
		void ListFieldsMeasureItem(object sender, System.Windows.Forms.MeasureItemEventArgs e)
		{
			Font font;

			// Choose Header Font
			GridCellVisualStyle style = this.m_grid.HeaderVisualStyle;
			if (style.Font != null)
			{
				font = style.Font;
			}
			else
			{
				font = this.m_grid.Font;
			}

			// Find normalized header height
			Size size = TextRenderer.MeasureText("WWW", font);
			// Every item gets the same height. For example, with padding 3 and a text height of
			// 16, the height is 3*2+16 = 22.
			e.ItemHeight = FenvaVo.Controls.Grid.FieldChooser.FieldChooserItemVertPadding * 2 + size.Height;
		}

		/// <summary>
		/// Draw the items of the list box.
		/// Used for owner drawn lists.
		/// </summary>
		void ListFieldsDrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			// DrawItem can be raised with index -1, for example when the list is empty.
			if (e.Index < 0 || e.Index >= this.m_listFields.Items.Count)
			{
				return;
			}

			GridColumn column = this.m_listFields.Items[e.Index] as GridColumn;
			if (column == null)
			{
				return;
			}

			int selected = 0;
			if ((e.State & DrawItemState.Selected) != 0)
			{
				selected = 1;
			}
			
			Rectangle headerPaintBox = e.Bounds;
			this.m_grid.DrawColumnHeaderOnFieldChooser (
				e.Graphics,
				headerPaintBox,
				column.ColumnName,
				(selected != 0),
				false
				);
		}

		/// <summary>
		/// Start the drag, when appropriate
		/// </summary>
		void ListFieldsMouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				int index = this.m_listFields.IndexFromPoint(e.Location);
				// IndexFromPoint returns -1 when the press is not over an item, so no drag starts
				// then.
				if (index >= 0 && index < this.m_listFields.Items.Count)
				{
					this.m_hotPoint = Control.MousePosition;
					this.Capture = true;
				}
			}
		}

		/// <summary>
		/// Overridden from Dispose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.ReleaseManagedResources();
				}
				finally
				{
					try
					{
						base.Dispose(true);
					}
					finally
					{
						// Nested finally blocks make sure the list box is disposed even if
						// base.Dispose throws.
						this.m_listFields.Dispose();
					}
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
		private GridControl m_grid;
		private readonly ListBox m_listFields;
		private Point m_hotPoint;
		private DragHeaderWnd m_dragHeaderWnd;
	}
}
