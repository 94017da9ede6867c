namespace FenvaVo.Controls.Grid
{
	using FenvaVo.Controls.Shared;
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Drawing.Design;

	/// <summary>
	/// Provides data for cell related events in the <see cref="GridControl"></see>.
	/// </summary>
	public class CellEventArgs : HandledEventArgs, IDisposable
	{
		private Cell m_cell;

		/// <summary>
		/// Initializes a new instance of the CellEventArgs class.
		/// </summary>
		/// <param name="cell">The container cell of the mouse event.</param>
		public CellEventArgs (Cell cell)
		{
			m_cell = cell;
			// Events start unhandled so a handler must opt in to stop the default processing.
			Handled = false;
		}

		/// <summary>
		/// Gets the container cell of the mouse event.
		/// </summary>
		public Cell GridCell
		{
			get
			{
				return m_cell;
			}
		}

		/// <summary>
		/// Releases the resources used by the event data.
		/// </summary>
		/// <param name="disposing">True if called from <see cref="Dispose()"></see>.</param>
		protected virtual void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// Releases the resources used by the event data.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// The finalizer is suppressed so a subclass that overrides Dispose(bool) is not
			// cleaned up a second time.
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>
	/// Provides data for calculating expandbox Rectangle event in the <see cref="TreeGridControl"></see>.
	/// </summary>
	public class GridCalcExpandBoxRectEventArgs : CellEventArgs
	{
		private Rectangle m_expandBoxRect;

		/// <summary>
		/// Initializes a new instance of the GridCalcExpandBoxRectEventArgs class.
		/// </summary>
		/// <param name="cell">The container cell of the mouse event.</param>
		/// <param name="expandBox">The expanbox rectangle.</param>
		public GridCalcExpandBoxRectEventArgs(Cell cell, Rectangle expandBox) : base(cell)
		{
			// Assigned through the setter so the initial value follows the same path a handler's
			// later change would.
			ExpandBoxRect = expandBox;
		}

		/// <summary>
		/// Gets or sets the expand box Rectangle of a cell
		/// </summary>
		public Rectangle ExpandBoxRect
		{
			get
			{
				return m_expandBoxRect;
			}
			set
			{
				m_expandBoxRect = value;
			}
		}
	}

	/// <summary>
	/// Provides data for grid tooltip event in the <see cref="GridControl"></see>.
	/// </summary>
	public class GridTooltipEventArgs : HandledEventArgs
	{
		private Cell m_cell;
		private Cell m_marginCell;
		private GridColumn m_column;
		private bool m_forceHideTooltip;
		private string m_text;
		private string m_description;
		private Bitmap m_image;

		/// <summary>
		/// Initializes a new instance of the GridTooltipEventArgs class.
		/// </summary>
		/// <param name="cell">The container cell of the mouse event.</param>
		/// <param name="marginCell">The owner cell of the mouse event.</param>
		/// <param name="column">The related GridColumn object</param>
		public GridTooltipEventArgs(Cell cell, Cell marginCell, GridColumn column)
		{
			// The tooltip is shown by default; a handler sets this to suppress it.
			ForceHideTooltip = false;
			m_column = column;
			m_cell = cell;
			// Cell and margin cell are kept separately because the event can come from either one.
			m_marginCell = marginCell;
		}

		/// <summary>
		/// Gets the cell trigger the grid tooltip event.
		/// </summary>
		public Cell GridCell
		{
			get
			{
				return m_cell;
			}
		}

		/// <summary>
		/// Gets the margin cell trigger the grid tooltip event.
		/// </summary>
		public Cell MarginCell
		{
			get
			{
				return m_marginCell;
			}
		}

		/// <summary>
		/// Gets the related GridColumn object.
		/// </summary>
		public GridColumn Column
		{
			get
			{
				return m_column;
			}
		}

		/// <summary>
		/// Gets or sets whether forces the grid to hide the tooltip directly.
		/// </summary>
		public bool ForceHideTooltip
		{
			get
			{
				return m_forceHideTooltip;
			}
			set
			{
				m_forceHideTooltip = value;
			}
		}

		/// <summary>
		/// Gets or sets the text which is the first line and the title of the default tooltip.
		/// To display additional information (the second line), populate the Description property of this class.
		/// </summary>
		public string Text
		{
			get
			{
				return m_text;
			}
			set
			{
				m_text = value;
			}
		}

		/// <summary>
		/// Gets or sets the text which is the second line of the default tooltip(the Glass tooltip from the Vista operating system), Keeping the length below 100 characters is recommended for optimum display.
		/// </summary>
		public string Description
		{
			get
			{
				return m_description;
			}
			set
			{
				m_description = value;
			}
		}
		/// <summary>
		/// Gets or sets the image which is displayed next the text and the description.
		/// The custom-drawn graphics that you display in a tooltip, if any, should adapt automatically to the font GDI Clear Type smoothing setting of the user's computer system.
		/// </summary>
		public Bitmap Image
		{
			get
			{
				return m_image;
			}
			set
			{
				m_image = value;
			}
		}
	}

	/// <summary>
	/// Provides data for cell event 'EditCell' in the <see cref="GridControl"></see>.
	/// </summary>
	public class GridEditCellEventArgs : CellEventArgs
	{
		private bool m_cancelEdit;

		/// <summary>
		/// Initializes a new instance of the GridEditCellEventArgs class.
		/// </summary>
		/// <param name="cell">The container cell of the mouse event.</param>
		public GridEditCellEventArgs(Cell cell) : base (cell)
		{
			// Neither handled nor cancelled at the start, so editing goes ahead unless a handler
			// intervenes.
			Handled = false;
			CancelEdit = false;
		}

		/// <summary>
		/// Gets or sets a value whether the cell is cancelled to be edited.
		/// </summary>
		public bool CancelEdit
		{
			get
			{
				return m_cancelEdit;
			}
			set
			{
				m_cancelEdit = value;
			}
		}
	}

	/// <summary>
	/// Provides data for grid cell related mouse events in the <see cref="GridControl"></see>.
	/// </summary>
	public class GridCellMouseEventArgs : HandledMouseEventArgs
	{
		private Cell m_cell;
		private MouseOverContentFlag m_mouseOverContentFlag;

		/// <summary>
		/// Initializes a new instance of the GridCellMouseEventArgs class.
		/// </summary>
		/// <param name="cell">The container cell of the mouse event.</param>
		/// <param name="button">One of the MouseButtons values indicating which mouse button was pressed.</param>
		/// <param name="clicks">The number of times a mouse button was pressed.</param>
		/// <param name="x">The x-coordinate of a mouse click, in pixels.</param>
		/// <param name="y">The y-coordinate of a mouse click, in pixels. </param>
		/// <param name="delta">A signed count of the number of detents the mouse wheel has rotated.</param>
		public GridCellMouseEventArgs
			(Cell cell, MouseButtons button, int clicks, int x, int y, int delta) : base (button, clicks, x, y, delta)
		{
			Handled = false;
			// NotSet marks that the content hit test has not yet been run for this event.
			MouseOverContent = MouseOverContentFlag.NotSet;
			m_cell = cell;
		}

		/// <summary>
		/// Gets the container cell of the mouse event.
		/// </summary>
		public Cell GridCell
		{
			get
			{
				return m_cell;
			}
		}

		/// <summary>
		/// Gets or sets where the moust is over the content of the cell.
		/// </summary>
		public MouseOverContentFlag MouseOverContent
		{
			get
			{
				return m_mouseOverContentFlag;
			}

			set
			{
				m_mouseOverContentFlag = value;
			}
		}
	}
	
	/// <summary>
	/// Provides data for grid column related mouse events in the <see cref="GridControl"></see>.
	/// </summary>
	public class GridColumnDividerDoubleClickEventArgs : HandledMouseEventArgs
	{
		private GridColumn m_column;

		/// <summary>
		/// Initializes a new instance of the GridColumnDividerDoubleClickEventArgs class.
		/// </summary>
		/// <param name="column">The mouse over column of the mouse event.</param>
		/// <param name="button">One of the MouseButtons values indicating which mouse button was pressed.</param>
		/// <param name="clicks">The number of times a mouse button was pressed.</param>
		/// <param name="x">The x-coordinate of a mouse click, in pixels.</param>
		/// <param name="y">The y-coordinate of a mouse click, in pixels. </param>
		/// <param name="delta">A signed count of the number of detents the mouse wheel has rotated.</param>
		public GridColumnDividerDoubleClickEventArgs
			(GridColumn column, MouseButtons button, int clicks, int x, int y, int delta) : base (button, clicks, x, y, delta)
		{
			m_column = column;
		}

		/// <summary>
		/// Gets the container column of the mouse event.
		/// </summary>
		public GridColumn Column
		{
			get
			{
				return m_column;
			}
		}
	}

	/// <summary>
	/// Provides data for context menu strip needed event in the <see cref="GridControl"></see>.
	/// </summary>
	public class GridContextMenuNeededEventArgs : HandledMouseEventArgs
	{
		private ContextMenuStrip m_contextMenuStrip;
		private Cell m_cell;
		private GridColumn m_column;
		private CellPart m_part;

		/// <summary>
		/// Initializes a new instance of the GridContextMenuNeededEventArgs class.
		/// </summary>
		/// <param name="cell">The container cell of the mouse event.</param>
		/// <param name="part">The container cell part of the mouse event.</param>
		/// <param name="column">The mouse over column of the mouse event.</param>
		/// <param name="button">One of the MouseButtons values indicating which mouse button was pressed.</param>
		/// <param name="clicks">The number of times a mouse button was pressed.</param>
		/// <param name="x">The x-coordinate of a mouse click, in pixels.</param>
		/// <param name="y">The y-coordinate of a mouse click, in pixels. </param>
		/// <param name="delta">A signed count of the number of detents the mouse wheel has rotated.</param>
		public GridContextMenuNeededEventArgs
			(Cell cell,
			 CellPart part,
			 GridColumn column,
			 MouseButtons button, int clicks, int x, int y, int delta) : base (button, clicks, x, y, delta)
		{
			m_cell = cell;
			m_column = column;
			m_part = part;
		}

		/// <summary>
		/// Gets or sets the context menu should be shown while right button up.
		/// </summary>
		public ContextMenuStrip ContextMenuStrip
		{
			// Null means no menu was supplied by a handler.
			get
			{
				return m_contextMenuStrip;
			}
			set
			{
				m_contextMenuStrip = value;
			}
		}

		/// <summary>
		/// Gets the container cell of the mouse event.
		/// </summary>
		public Cell Cell
		{
			get
			{
				return m_cell;
			}
		}

		/// <summary>
		/// Gets the mouse over cell part of the mouse event.
		/// </summary>
		public CellPart CellPart
		{
			get
			{
				return m_part;
			}
		}

		/// <summary>
		/// Gets the container column of the mouse event.
		/// </summary>
		public GridColumn Column
		{
			get
			{
				return m_column;
			}
		}
	}

	/// <summary>
	/// Provides data for cell event 'CreateCustomCell' in the <see cref="GridControl"></see>.
	/// </summary>
	public class GridCreateCustomCellEventArgs : HandledEventArgs
	{
		private GridColumn m_column;
		private GridDataRow m_row;
		private GridDataItem m_dataItem;
		private int m_rowIndex;
		private int m_columnIndex;
		/// <summary>
		/// Stays null until a handler supplies a cell; a null here means no custom cell was
		/// created.
		/// </summary>
		private Cell m_Cell;

		/// <summary>
		/// Initializes a new instance of the GridCreateCustomCellEventArgs class.
		/// </summary>
		/// <param name="column">The mouse over column of the mouse event.</param>
		/// <param name="row">The mouse over row of the mouse event.</param>
		/// <param name="item">The mouse over data item of the mouse event.</param>
		/// <param name="columnIndex">The mouse over column index of the mouse event.</param>
		/// <param name="rowIndex">The mouse over row index of the mouse event.</param>
		public GridCreateCustomCellEventArgs(GridColumn column, GridDataRow row, GridDataItem item, int columnIndex, int rowIndex)
		{
			m_column = column;
			m_row = row;
			m_dataItem = item;
			// The indexes are absolute positions, stored apart from the row and column objects.
			m_rowIndex = rowIndex;
			m_columnIndex = columnIndex;
		}
		/// <summary>
		/// Gets the related GridColumn.
		/// </summary>
		public GridColumn Column
		{
			get
			{
				return m_column;
			}
		}
		/// <summary>
		/// Gets the related GridDataRow.
		/// </summary>
		public GridDataRow Row
		{
			get
			{
				return m_row;
			}
		}

		/// <summary>
		/// Gets the related GridDataItem.
		/// </summary>
		public GridDataItem Item
		{
			get
			{
				return m_dataItem;
			}
		}

		/// <summary>
		/// Gets the related absolute column index.
		/// </summary>
		public int ColumnIndex
		{
			get
			{
				return m_columnIndex;
			}
		}

		/// <summary>
		/// Gets the related absolute row index.
		/// </summary>
		public int RowIndex
		{
			get
			{
				return m_rowIndex;
			}
		}

		/// <summary>
		/// Gets or sets the created custom cell.
		/// </summary>
		public Cell Cell
		{
			get
			{
				return m_Cell;
			}
			set
			{
				m_Cell = value;
			}
		}
	}
}
