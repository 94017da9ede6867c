/*
 * Each instance is one grid cell: it holds layout rectangles, state flags, a style and a data
 * item, and it derives its read-only, selection, tooltip, font and color answers from the data
 * item, column, row, style and owning grid. Text is formatted through the style and measured on
 * first request, with the size cached in m_textSize. Mouse events go to the grid first, which may
 * report whether the pointer is over content; otherwise the content rectangle is hit-tested.
 * OverfloatData lets a cell's text spill into empty neighbors in the grid's cell list and changes
 * their border flags. Highlight and pressed changes redraw only when the cell, column, row or data
 * item asks for it.
 */
namespace FenvaVo.Controls.Grid {
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Collections;
    using FenvaVo.Visualization;

    public class Cell : IDisposable
    {
	// Fields
	protected GridControl m_grid;
	/// <summary>
	/// Kept in step with the Highlighted bit of State by the Highlighted setter.
	/// </summary>
	protected bool m_highlighted = false;
	protected bool m_pressed = false;
	/// <summary>
	/// The cell's own opt-in for redraws; RedrawContentOnStateChange also accepts an opt-in from
	/// the column, row or data item.
	/// </summary>
	protected bool m_redrawContentOnStateChange = false;
	protected bool m_editableText = false;
	/// <summary>
	/// A width of -1 means not yet measured; TextSize measures and stores the size on first read.
	/// </summary>
	protected Size m_textSize;
	protected GridDataItem m_dataItem = null;
	protected Control m_editControl = null;
	/// <summary>
	/// When true, ShowTooltips shows a tip even if neither always-show flag is set.
	/// </summary>
	protected bool m_truncated = false;
	private Rectangle m_bounds;
	/// <summary>
	/// CalcContentRect and the adjacency checks in OverfloatData use this, while Bounds feeds width
	/// sums, redraws and MeasureCell.
	/// </summary>
	private Rectangle m_fullBounds;
	/// <summary>
	/// Removed from the bottom of the content rectangle after padding in CalcContentRect.
	/// </summary>
	private int m_extraHeight;
	private GridColumn m_column;
	private GridDataRow m_row;
	private CellState m_state;
	private GridCellVisualStyle m_style;
	private int m_cellRow;
	private int m_cellColumn;
	/// <summary>
	/// OverfloatData stops spilling text when it reaches a merged neighbor.
	/// </summary>
	private bool m_merged;
	private bool m_isLeftMostColumn;
	private bool m_overfloat;
	private Object m_tag;
	private bool m_showToolTipsAlways;
	private bool m_dontDrawLeftBorder;
	private bool m_dontDrawRightBorder;
	// Properties
	public Rectangle Bounds
	{ set { m_bounds = value; } get { return m_bounds; } }
	public Rectangle FullBounds
	{ set { m_fullBounds = value; } get { return m_fullBounds; } }
	public int ExtraHeight
	{ set { m_extraHeight = value; } get { return m_extraHeight; } }
	public GridColumn Column
	{ set { m_column = value; } get { return m_column; } }
	public GridDataRow Row
	{ set { m_row = value; } get { return m_row; } }
	public CellState State
	{ set { m_state = value; } get { return m_state; } }
	public GridCellVisualStyle Style
	{ set { m_style = value; } get { return m_style; } }
	public int RowIndex
        { set { m_cellRow = value; } get { return m_cellRow; } }
	public int ColumnIndex
        { set { m_cellColumn = value; } get { return m_cellColumn; } }
	public bool Merged
        { set { m_merged = value; } get { return m_merged; } }
	public bool IsLeftMostColumn
	{ set { m_isLeftMostColumn = value; } get { return m_isLeftMostColumn; } }
	public bool CanOverfloat
        { set { m_overfloat = value; } get { return m_overfloat; } }
	public Object Tag
	{ set { m_tag = value; } get{return m_tag;} }

	// Methods
	public Cell( GridControl grid, int column, int row ) 
	{
	    m_grid = grid;
	    m_cellRow    = row;
	    m_cellColumn = column;
	    m_redrawContentOnStateChange = false;
	    // New cells may overfloat into neighbors unless this is turned off later.
	    m_overfloat  = true;
	    // The -1 width marks the text size as unmeasured for TextSize.
	    m_textSize   = new Size(-1, -1);
	    m_tag        = null;
	}

	private void InitCellVisualStyle() 
	{
	}

    	public virtual GridDataItem DataItem {
	    get {
		return m_dataItem;
	    }
	    set {
		m_dataItem = value;
	    }
	}  

	public virtual bool ReadOnly 
	{
	    get 
	    {
		// Any one of the data item, grid, column or row being read-only makes the cell read-only;
		// a null data item, column or row counts as not read-only, but m_grid must not be null.
		if (DataItem != null && DataItem.ReadOnly || m_grid.ReadOnly || Column != null && Column.ReadOnly || Row != null && Row.ReadOnly)
		{
		    return true;
		}
		return false;
	    }
	}

	/// <summary>
	/// Selection is stored on the data item, so without one reads give false and writes are
	/// dropped.
	/// </summary>
	public bool Selected 
	{
	    get 
	    {
		if (DataItem != null) 
		{
		    return DataItem.Selected;
		}
		return false;
	    }
	    set 
	    {
		if (DataItem != null) 
		{
		    DataItem.Selected = value;
		}
	    }
	}

	public bool IsMarginCell 
	{
	    get 
	    {
		// An index of -1 marks a header position: a margin cell has a row but column -1, for
		// example RowIndex 3 with ColumnIndex -1.
		return (RowIndex != -1 && ColumnIndex == -1);
	    }
	}

	public bool IsColumnCell 
	{
	    get 
	    {
		// The reverse of a margin cell: column header cells have RowIndex -1 and a real column.
		return (RowIndex == -1 && ColumnIndex != -1);
	    }
	}

	public virtual bool Highlighted 
	{
	    get 
	    {
		return m_highlighted;
	    }
	    set 
	    {
                // Only a real change updates State and calls OnHighlightChanged, so setting the
                // same value twice causes no redraw.
                if (value != m_highlighted) 
		{
		    m_highlighted = value;
		    if (value) 
		    {
			State |= CellState.Highlighted;
		    } 
		    else 
		    {
			State &= ~CellState.Highlighted;
		    }
		    OnHighlightChanged();
		}
	    }
	}

	public virtual bool RedrawContentOnStateChange 
	{
	    get 
	    {
		// Redraw is off only when none of the cell, column, row or data item enables it; a null
		// column, row or data item counts as not enabling it.
		if (!m_redrawContentOnStateChange && (Column == null || !Column.EnableRedrawCellContentOnStateChange) && (Row == null || !Row.EnableRedrawCellContentOnStateChange) && (DataItem == null || !DataItem.EnableRedrawCellContentOnStateChange)) 
		{
		    return false;
		}
		return true;
	    }
	}

	public bool Pressed 
	{
	    get 
	    {
		return m_pressed;
	    }
	    set 
	    {
		// As with Highlighted, only an actual change triggers OnPressedChanged and its redraw.
		if (value != m_pressed) 
		{
		    m_pressed = value;
		    OnPressedChanged();
		}
	    }
	}

	public virtual Rectangle ContentRect 
	{
	    get 
	    {
		return CalcContentRect();
	    }
	}

	/// <summary>
	/// Editing uses the same padded area as the content unless a subclass overrides this.
	/// </summary>
	public virtual Rectangle EditRect 
	{
	    get 
	    {
		return CalcContentRect();
	    }
	}

	public bool IsEditableText { get { return m_editableText; } }

	public Size TextSize 
	{
	    get 
	    {
		// Without data the result is Size.Empty and the cache stays unmeasured.
		if (DataItem != null && DataItem.ItemData != null) 
		{
		    // Measured once; later reads return the stored size.
		    if (m_textSize.Width == -1) 
		    {
			if (m_style.WrapMode == GridTextWrapMode.Wrap) 
			{
			    Size size = CalcTextLayoutSize();
			    // Wrapped text is measured within the content rectangle's size so word breaks
			    // follow the layout width.
			    m_textSize = TextRenderer.MeasureText(FormatData(), GetFont(), size, TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak | TextFormatFlags.NoPadding);
			} 
			else 
			{
			    m_textSize = TextRenderer.MeasureText(FormatData(), GetFont());
			}
		    }
		    return m_textSize;
		}
		return Size.Empty;
	    }
	}

	public virtual Control EditControl { get { return m_editControl; } }

	public bool ShowTooltips 
	{
	    get 
	    {
		// No data item, or HideTooltips on it, suppresses tips; otherwise a tip shows if the cell
		// or item asks for it always or the text was truncated.
		if (DataItem != null && !DataItem.HideTooltips) 
		{
		    if (!ShowTooltipsAlways && !DataItem.ShowTooltipsAlways && !m_truncated) 
		    {
			return false;
		    } 
		    else 
		    {
			return true;
		    }
		}
		return false;
	    }
	}

	public virtual bool ShowTooltipsAlways 
	{
	    get 
	    {
		return m_showToolTipsAlways;
	    }
	    set 
	    {
		m_showToolTipsAlways = value;
	    }
	}

	public bool DontDrawLeftBorder 
	{
	    get 
	    {
		return m_dontDrawLeftBorder;
	    }
	    set 
	    {
		m_dontDrawLeftBorder = value;
	    }
	}

	public bool DontDrawRightBorder 
	{
	    get 
	    {
		return m_dontDrawRightBorder;
	    }
	    set 
	    {
		m_dontDrawRightBorder = value;
	    }
	}

	/// <summary>
	/// The base cell draws nothing and reports the whole bounds as used.
	/// </summary>
	public virtual Size DrawContent( Graphics /* cref="System.Drawing.Graphics" */ grph, Rectangle bounds, string strData ) {
	    return bounds.Size;
	}

	public virtual Size DrawContent( Graphics /* cref="System.Drawing.Graphics" */ grph, Rectangle bounds ) {
	    return DrawContent(grph, bounds,  null );
	}

	/// <summary>
	/// Shrinks FullBounds by the style padding on each side, then takes ExtraHeight off the height;
	/// for example FullBounds (10,20,100,30), padding 2 all round and ExtraHeight 4 give
	/// (12,22,96,22).
	/// </summary>
	public virtual Rectangle CalcContentRect() {
	    Rectangle result = m_fullBounds;
	    if (m_style != null) 
	    {
		Padding cellPadding = m_style.Padding;
		result.X += cellPadding.Left;
		result.Width -= (cellPadding.Left);
		result.Width -= (cellPadding.Right);
		result.Y += (cellPadding.Top);
		result.Height =(result.Height - cellPadding.Top);
		result.Height =(result.Height - cellPadding.Bottom);
	    }
	    result.Height = result.Height - m_extraHeight;
	    return result;
	}

	public virtual Size CalcTextLayoutSize() {
	    return CalcContentRect().Size;
	}

	/// <summary>
	/// Each mouse handler forwards to CheckMouseOverContentState with its event type; the result
	/// says whether the pointer counts as over content.
	/// </summary>
	public virtual bool OnMouseDown( MouseEventArgs e ,  ref bool handled ) 
	{
	    return CheckMouseOverContentState(e, MouseEventType.MouseDown, ref handled);
	}

	public virtual bool OnMouseMove( MouseEventArgs e , ref bool handled ) 
	{
	    return CheckMouseOverContentState(e, MouseEventType.MouseMove, ref handled);
	}

	public virtual bool OnMouseUp( MouseEventArgs e ,  ref bool handled) 
	{
	    return CheckMouseOverContentState(e, MouseEventType.MouseUp, ref handled);
	}

	public virtual bool OnMouseDoubleClick( MouseEventArgs e ,  ref bool handled ) 
	{
	    return CheckMouseOverContentState(e, MouseEventType.MouseDoubleClick, ref handled);
	}

	/// <summary>
	/// A null value formats as an empty string; a style's formatter takes priority over ToString.
	/// </summary>
	public virtual string FormatData(Object obj) 
	{
	    if (obj == null) 
	    {
		return "";
	    }
	    if (m_style != null) 
	    {
		return m_style.FormatData(obj);
	    }
	    return obj.ToString();
	}

	public virtual string FormatData() 
	{
	    if (DataItem == null) 
	    {
		return "";
	    }
	    else 
	    {
		return FormatData(DataItem.ItemData);
	    }
	}

	/// <summary>
	/// Unlike FormatData, this bypasses the style and returns the raw ToString of the item data.
	/// </summary>
	public virtual string DataToString() 
	{
	    if (DataItem != null && DataItem.ItemData != null) 
	    {
		return DataItem.ItemData.ToString();
	    }
	    return "";
	}

	/// <summary>
	/// The base cell refuses to start editing.
	/// </summary>
	public virtual bool OnBeginEdit() 
	{
	    return false;
	}

	public virtual void OnEndEdit() {}

	public virtual Object GetEditData() 
	{
	    if (DataItem != null && DataItem.ItemData != null) 
	    {
		return DataItem.ItemData;
	    }
	    return null;
	}

	public virtual string GetCurrentEditData() 
	{
	    // While an edit control exists its current text wins over the stored data.
	    if (m_editControl != null)
	    {
		return m_editControl.Text;
	    }
	    if (DataItem != null && DataItem.ItemData != null) 
	    {
		return DataItem.ItemData.ToString();
	    }
	    return "";
	}

	public virtual Size MeasureCell( Graphics /* cref="System.Drawing.Graphics" */ grph ) 
	{
	    return m_bounds.Size;
	}

	public virtual Font GetFont() 
	{
	    // The style font is used when set; otherwise the grid font is the fallback.
	    if (m_style == null) 
	    {
		return m_grid.Font;
	    }
	    if (m_style.Font != null) 
	    {
		return m_style.Font;
	    }
	    return m_grid.Font;
	}

	public virtual Color GetForeColor() 
	{
	    // An empty style ForeColor falls back to white on a dark theme and black otherwise.
	    if (m_style.ForeColor.IsEmpty) 
	    {
		if (VisualManager.GetInstance().IsDarkTheme()) 
		{
		    return Color.White;
		}
		return Color.Black;
	    }
	    return m_style.ForeColor;
	}

	public virtual void OnCellMouseEnter( CellEventArgs e ) 
	{
	}

	public virtual void OnCellMouseLeave( CellEventArgs e ) 
	{
	}

	public virtual string GetTipText() 
	{
	    string text1 = FormatData();
	    // The null check covers overrides of FormatData that return null.
	    if (text1 == null) 
	    {
		return "";
	    }
	    return text1;
	}

	public virtual string GetTipDescription() 
	{
	    return null;
	}

	public virtual Bitmap GetTipImage() 
	{
	    return null;
	}

	/// <summary>
	/// Walks the grid's cell list, or PrintCells when printing, from startCell forward or backward,
	/// adding up the Bounds widths of empty neighbors in the same row so the start cell's text can
	/// spill over them. The returned width does not include the start cell. The walk ends at the
	/// end of the list, when overfloatWidth is reached, or at a neighbor that has another top, is
	/// merged, is not adjacent, or has formatted text.
	/// </summary>
	protected int OverfloatData(Graphics /* cref="System.Drawing.Graphics" */ grph, int overfloatWidth, int startCell, int currentTop, bool forward) {
            ArrayList cells;
            Cell lastCell = null;
            int newWidth = 0;
            int newPosX = 0;
            int nextCell = startCell;
            bool bBkColored = false;

            if (m_grid.IsPrintMode) 
            {
                cells = m_grid.PrintCells;
            } 
            else 
            {
              cells = m_grid.Cells;
            }

            while (true) 
            {
                if (forward) 
                {
                    if (nextCell >= cells.Count) 
                    {
                        break;
                    }
                }
                else if (nextCell < 0) 
                {
                    break;
                }
                // The width check runs before fetching, so the last neighbor added may push the
                // total past overfloatWidth.
                if (newWidth >= overfloatWidth) 
                {
                    break;
                }
                lastCell = (Cell) cells[nextCell];
	
                // The start cell skips every check and adds no width; only neighbors are tested
                // and absorbed.
                if (nextCell != startCell)
                {
                   if(lastCell.Bounds.Top != currentTop )
                   {
                        break;
                   }

                   // quit if we hit a merged cell
                   if (lastCell.m_merged)
                   {
                        break;
                   }

                   if(forward)
                   {
                        // Neighbors overlap by one pixel: newPosX is the previous cell's
                        // FullBounds.Right, so with a previous Right of 150 the next cell must
                        // have Left 149.
                        if(lastCell.FullBounds.Left + 1 != newPosX) 
                        {
                            break;
                        }
                   } 
                   else 
                   {
                        // Backward, newPosX is the previous cell's Left, so with a previous Left
                        // of 100 the next cell must have Right 101.
                        if(lastCell.FullBounds.Right - 1 != newPosX) 
                        {
                            break;
                        }
                   }

                   // quit if the cell has content
                   if(lastCell.DataItem != null && lastCell.DataItem.ItemData != null && lastCell.FormatData().Length > 0)
                   {
                        break;
                   }
                   // An absorbed neighbor adds its width and loses both borders so the spilled
                   // text reads as one block.
                   newWidth = lastCell.Bounds.Width + newWidth;
                   lastCell.DontDrawLeftBorder = true;
                   lastCell.DontDrawRightBorder = true;
                }
                // Walking backward, the start cell also loses both borders.
                if(!forward)
                {
                    lastCell.DontDrawLeftBorder = true;
                    lastCell.DontDrawRightBorder = true;
                }

                // A neighbor with a real background fill only moves newPosX; bBkColored makes the
                // next plain cell take the following branch instead of painting.
                if(lastCell.Style.BackColor != null && !lastCell.Style.BackColor.IsEmpty &&
                    lastCell.Style.BackColor.FillMode != default(GridElementFillMode) && lastCell.Style.BackColor.FillMode != GridElementFillMode.NoFill)
                {
                    bBkColored = true;
                    if(forward)
                    {
                        newPosX = lastCell.FullBounds.Right;
                    }
                    else 
                    {
                        newPosX = lastCell.FullBounds.Left;
                    }
                } 
                else if(bBkColored) 
                {
                    bBkColored = false;                    
                    if (forward) 
                    {
                        newPosX = lastCell.FullBounds.Right;
                    } 
                    else 
                    {
                        newPosX = lastCell.FullBounds.Left;
                    }
                } 
                else if(nextCell == startCell) 
                {
                    // the first cell is a plain cell, we can just overfloat on top of it without
                    // drawing any backgrounds.
                    if(forward) 
                    {
                        newPosX = lastCell.FullBounds.Right;
                    } 
                    else 
                    {
                        newPosX = lastCell.FullBounds.Left;
                    }
                } 
                else
                {
                    // the first cell is not a plain cell. we need to draw a white bk until we reach
                    // the next cell that has a bk
                    using ( Pen pen = new Pen(m_grid.GridAreaBkColor , 1.0f)) 
                    {
                        if (forward) 
                        {
                           grph.DrawLine(pen, lastCell.Bounds.Left - 1, lastCell.Bounds.Top + 1, lastCell.Bounds.Left - 1, lastCell.Bounds.Bottom - 1);
                           newPosX = lastCell.FullBounds.Right;
                        } 
                        else 
                        {
                           grph.DrawLine(pen, lastCell.Bounds.Right - 1, lastCell.Bounds.Top + 1 , lastCell.Bounds.Right - 1, lastCell.Bounds.Bottom - 1 );
                           newPosX = lastCell.FullBounds.Left;
                        }
                    }
                }

                if (forward) 
                {
                    // overfloat forwards from here
                    nextCell ++;
                } 
                else 
                {
                    // overfloat backwards from here
                    nextCell --;
                }
            }  // end while

            // lastCell is the last cell fetched, which may be the neighbor that ended the walk;
            // its right border is restored to close the spilled area.
            if (lastCell != null && forward) 
            {
                lastCell.DontDrawRightBorder = false;
            }
            return newWidth;
	}

	protected virtual void RedrawContent() 
	{
	    // The redraw covers Bounds and happens only when RedrawContentOnStateChange allows it.
	    if (RedrawContentOnStateChange) 
	    {
		m_grid.RedrawCell(this, m_bounds);
	    }
	}

	protected virtual void OnHighlightChanged() 
	{
	    RedrawContent();
	}

	protected virtual void OnPressedChanged() 
	{
	    RedrawContent();
	}
	protected virtual bool CheckMouseOverContentState( MouseEventArgs e , MouseEventType type ,  ref bool handled )
	{
	    MouseOverContentFlag flag1 = MouseOverContentFlag.NotSet;
	    // handled is reset first, so an event type with no matching branch reports not handled.
	    handled = false;
	    if (type == MouseEventType.MouseDown) 
	    {
		handled = m_grid.RaiseMouseDownEvent(this, e, ref flag1);
	    } 
	    else if (type == MouseEventType.MouseUp) 
	    {
		handled = m_grid.RaiseMouseUpEvent(this, e, ref flag1);
	    } 
	    else if (type == MouseEventType.MouseMove) 
	    {
		handled = m_grid.RaiseMouseMoveEvent(this, e, ref flag1);
	    } 
	    else if (type == MouseEventType.MouseDoubleClick) 
	    {
		handled = m_grid.RaiseMouseDoubleClickEvent(this, e, ref flag1);
	    }
	    // If the grid's handler left the flag unset, a hit test of the pointer location against
	    // the content rectangle decides; otherwise the flag alone decides.
	    if (flag1 == MouseOverContentFlag.NotSet) 
	    {
		Point point1 = e.Location;
		return CalcContentRect().Contains(point1);
	    }
	    return flag1 == MouseOverContentFlag.OverContent;
	}


        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            // The base Dispose(bool) does nothing; subclasses override it to release their own
            // resources.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
