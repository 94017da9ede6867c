using System;
using System.Drawing;

namespace FenvaVo.Controls.Grid
{
	/// <summary>
	/// The part of a cell, column header or margin cell that a point falls on.
	/// </summary>
	public enum CellPart
	{
		None,
		Content,
		Interior,
		LeftBorder,
		RightBorder,
		TopBorder,
		BottomBorder,
		FilterBox
	}

	/// <summary>
	/// Slots of GridCellVisualStyle's border array; slot 0 is the fallback border.
	/// </summary>
	public enum CellBorderPosition
	{
		All = 0,
		Left = 1,
		Top = 2,
		Right = 3,
		Bottom = 4,
		Inner = 5
	}

	/// <summary>
	/// How cell text that does not fit is laid out.
	/// </summary>
	public enum GridTextWrapMode
	{
		NotSet = 0,
		None,
		Wrap,
		Overfloat,
		Trim
	}

	/// <summary>
	/// The role of a data item in a block of merged cells.
	/// </summary>
	public enum GridCellMergeType
	{
		None = 0,
		Parent,
		Child
	}

	/// <summary>
	/// What a click on a column header does.
	/// </summary>
	public enum GridColumnHeaderClickAction
	{
		None = 0,
		SortOrDrag
	}

	/// <summary>
	/// Whether operations on a range address rows by raw index (Normal) or by displayed position.
	/// </summary>
	public enum ContentOperationMode
	{
		Normal = 0,
		RepositionData
	}

	/// <summary>
	/// Identical: every row takes the row style's height; Variable: each row keeps its own.
	/// </summary>
	public enum RowHeightType
	{
		Identical = 0,
		Variable
	}

	/// <summary>
	/// Regular fills selected cells before their content, AlphaBlended blends over it.
	/// </summary>
	public enum GridSelectionFillStyle
	{
		Regular = 0,
		AlphaBlended
	}

	/// <summary>
	/// State of a column header press.
	/// </summary>
	public enum HeaderTrackState
	{
		None = 0,
		Pressed = 1
	}

	/// <summary>
	/// How ResizeColumnsFill spreads the header width over the columns.
	/// </summary>
	public enum ResizeColumnsFillMode
	{
		InitialPlacement = 0
	}

	/// <summary>
	/// Merge data of a grid data item: the block's corners as (column, row) and its pixel size.
	/// </summary>
	[Serializable]
	public class MergeInfo
	{
		public GridCellMergeType MergeType;
		public Point LeftTop;
		public Point RightBottom;
		public Size CellSize;

		public void CopyFrom(MergeInfo src)
		{
			MergeType = src.MergeType;
			LeftTop = src.LeftTop;
			RightBottom = src.RightBottom;
			CellSize = src.CellSize;
		}

		/// <summary>
		/// The block as a rectangle of cell indexes; the corners are inclusive.
		/// </summary>
		public Rectangle ToRectangle()
		{
			return new Rectangle(LeftTop.X, LeftTop.Y, RightBottom.X - LeftTop.X + 1, RightBottom.Y - LeftTop.Y + 1);
		}
	}
}
