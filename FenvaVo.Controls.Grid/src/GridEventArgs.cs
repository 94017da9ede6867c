using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace FenvaVo.Controls.Grid
{
	public delegate void DataItemChangeEventHandler(object sender, DataItemChangeEventArgs e);
	public delegate void GridCompareElementsEventHandler(object sender, GridCompareElementsEventArgs e);
	public delegate void GridLayoutChangedEventHandler(object sender, GridLayoutChangedEventArgs e);

	/// <summary>
	/// A data item is about to take (or took) a new value. Cancel keeps the old value,
	/// ContinueEdit keeps the editor open, PassExceptionUp rethrows a failed conversion.
	/// </summary>
	public class DataItemChangeEventArgs : CancelEventArgs
	{
		public DataItemChangeEventArgs(GridDataItem item, object newData, GridColumn column, GridDataRow row)
		{
			DataItem = item;
			NewData = newData;
			Column = column;
			Row = row;
		}

		public GridDataItem DataItem { get; private set; }
		public object NewData { get; private set; }
		public GridColumn Column { get; private set; }
		public GridDataRow Row { get; private set; }
		public bool ContinueEdit { get; set; }
		public bool PassExceptionUp { get; set; }
	}

	/// <summary>
	/// A data item's value was changed through the grid.
	/// </summary>
	public class DataItemUpdatedEventArgs : EventArgs
	{
		public DataItemUpdatedEventArgs(GridDataItem item, GridColumn column, GridDataRow row)
		{
			DataItem = item;
			Column = column;
			Row = row;
		}

		public GridDataItem DataItem { get; private set; }
		public GridColumn Column { get; private set; }
		public GridDataRow Row { get; private set; }
	}

	/// <summary>
	/// Custom sort comparison: a handler sets Result (negative, 0, positive) and Handled.
	/// </summary>
	public class GridCompareElementsEventArgs : HandledEventArgs
	{
		public GridCompareElementsEventArgs(object element1, object element2)
		{
			Element1 = element1;
			Element2 = element2;
		}

		public object Element1 { get; private set; }
		public object Element2 { get; private set; }
		public int Result { get; set; }
	}

	/// <summary>
	/// Rows were collapsed, hidden or resized. Grid is null when every grid showing the data is concerned.
	/// </summary>
	public class GridLayoutChangedEventArgs : EventArgs
	{
		public GridLayoutChangedEventArgs(GridControl grid, bool refreshOnly, bool resetRowCachedData)
		{
			Grid = grid;
			RefreshOnly = refreshOnly;
			ResetRowCachedData = resetRowCachedData;
		}

		public GridControl Grid { get; private set; }
		public bool RefreshOnly { get; private set; }
		public bool ResetRowCachedData { get; private set; }
	}

	/// <summary>
	/// Custom drawing of a cell part; a handler that draws sets Handled (and ContentSize for data).
	/// </summary>
	public class DrawGridCellEventArgs : HandledEventArgs
	{
		public DrawGridCellEventArgs(GridControl grid, Graphics graphics, Cell cell)
		{
			Grid = grid;
			Graphics = graphics;
			Cell = cell;
			ContentSize = cell != null ? cell.Bounds.Size : Size.Empty;
		}

		public GridControl Grid { get; private set; }
		public Graphics Graphics { get; private set; }
		public Cell Cell { get; private set; }
		public Size ContentSize { get; set; }
	}

	public class DrawGridCellGapEventArgs : DrawGridCellEventArgs
	{
		public DrawGridCellGapEventArgs(GridControl grid, Graphics graphics, Cell cell, Rectangle gapBounds)
			: base(grid, graphics, cell)
		{
			GapBounds = gapBounds;
		}

		public Rectangle GapBounds { get; set; }
	}

	public class DrawPreviewPaneEventArgs : HandledEventArgs
	{
		public DrawPreviewPaneEventArgs(Graphics graphics, Rectangle textBounds, Rectangle backBounds, GridDataRow row, GridCellVisualStyle style)
		{
			Graphics = graphics;
			TextBounds = textBounds;
			BackBounds = backBounds;
			Row = row;
			Style = style;
		}

		public Graphics Graphics { get; private set; }
		public Rectangle TextBounds { get; private set; }
		public Rectangle BackBounds { get; private set; }
		public GridDataRow Row { get; private set; }
		public GridCellVisualStyle Style { get; private set; }
	}

	public class DrawGridSelectionBorderEventArgs : HandledEventArgs
	{
		public DrawGridSelectionBorderEventArgs(Graphics graphics, Rectangle bounds)
		{
			Graphics = graphics;
			Bounds = bounds;
		}

		public Graphics Graphics { get; private set; }
		public Rectangle Bounds { get; private set; }
	}

	public class DrawGridExpandBoxEventArgs : HandledEventArgs
	{
		public DrawGridExpandBoxEventArgs(Graphics graphics, Cell cell, Rectangle bounds, bool expanded)
		{
			Graphics = graphics;
			Cell = cell;
			Bounds = bounds;
			Expanded = expanded;
		}

		public Graphics Graphics { get; private set; }
		public Cell Cell { get; private set; }
		public Rectangle Bounds { get; private set; }
		public bool Expanded { get; private set; }
	}

	public class DrawGridColumnHeaderEventArgs : HandledEventArgs
	{
		public DrawGridColumnHeaderEventArgs(Graphics graphics, GridColumn column, Rectangle bounds)
		{
			Graphics = graphics;
			Column = column;
			Bounds = bounds;
		}

		public Graphics Graphics { get; private set; }
		public GridColumn Column { get; private set; }
		public Rectangle Bounds { get; private set; }
	}

	public class DrawFilterButtonEventArgs : DrawGridColumnHeaderEventArgs
	{
		public DrawFilterButtonEventArgs(Graphics graphics, GridColumn column, Rectangle bounds)
			: base(graphics, column, bounds)
		{
		}
	}

	/// <summary>
	/// Virtual mode: CellValueNeeded asks for Value at Location (data index, row); CellValuePushed hands it back.
	/// </summary>
	public class GridCellValueEventArgs : EventArgs
	{
		public GridCellValueEventArgs(Point location, object value)
		{
			Location = location;
			Value = value;
		}

		public Point Location { get; private set; }
		public object Value { get; set; }
	}

	public class GridRowEventArgs : CancelEventArgs
	{
		public GridRowEventArgs(GridDataRow row)
		{
			Row = row;
		}

		public GridDataRow Row { get; private set; }
	}

	/// <summary>
	/// A print page: Range holds the cells still to print, Bounds the page area the grid uses.
	/// </summary>
	public class GridPrintPageEventArgs : HandledEventArgs
	{
		public GridPrintPageEventArgs(PrintPageEventArgs printArgs, GridSelectionRange range, Rectangle bounds)
		{
			PrintArgs = printArgs;
			Range = range;
			Bounds = bounds;
		}

		public PrintPageEventArgs PrintArgs { get; private set; }
		public GridSelectionRange Range { get; private set; }
		public Rectangle Bounds { get; set; }
	}

	/// <summary>
	/// Asks whether the item of row RowIndex at DataIndex is filtered out; a handler sets Filtered.
	/// </summary>
	public class GridFilterEventArgs : EventArgs
	{
		public GridFilterEventArgs(int dataIndex, int rowIndex, GridDataItem item, bool filtered)
		{
			DataIndex = dataIndex;
			RowIndex = rowIndex;
			DataItem = item;
			Filtered = filtered;
		}

		public int DataIndex { get; private set; }
		public int RowIndex { get; private set; }
		public GridDataItem DataItem { get; private set; }
		public bool Filtered { get; set; }
	}

	/// <summary>
	/// The filter button of Column was pressed; a handler supplies the menu to show.
	/// </summary>
	public class GridFilterMenuNeededEventArgs : EventArgs
	{
		public GridFilterMenuNeededEventArgs(GridColumn column)
		{
			Column = column;
		}

		public GridColumn Column { get; private set; }
		public ContextMenuStrip FilterMenu { get; set; }
	}

	/// <summary>
	/// A dragged column header is dropped at Point; Cancel stops the default action.
	/// </summary>
	public class DragDropColumnEventArgs : CancelEventArgs
	{
		public DragDropColumnEventArgs(GridColumn column, Point point)
		{
			Column = column;
			Point = point;
		}

		public GridColumn Column { get; private set; }
		public Point Point { get; private set; }
	}
}
