using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FenvaVo.Controls.Shared;

namespace FenvaVo.Controls.Grid
{
	/// <summary>
	/// State, construction, properties and events of GridControl.
	/// </summary>
	public partial class GridControl
	{
		#region Constants

		/// <summary>Indent of each group level in pixels.</summary>
		public static int LevelOffset = 20;
		/// <summary>
		/// These are static fields, not constants, so assigning one changes the layout of every
		/// GridControl in the process.
		/// </summary>
		public static int DefaultGroupBoxConnectLineHorzOffset = 10;
		public static int DefaultGroupBoxHorzConnectLineWidth = 10;
		public static int DefaultGroupBoxVertConnectLineHeight = 4;
		/// <summary>Width of the row header column on the left.</summary>
		public static int MarginWidth = 20;

		#endregion

		#region Fields

		private readonly GridColumnCollection m_columns;
		private readonly ArrayList m_groupColumns = new ArrayList();
		private readonly ArrayList m_visibleColumns = new ArrayList();
		private readonly ArrayList m_cells = new ArrayList();
		private readonly ArrayList m_marginCells = new ArrayList();
		private readonly ArrayList m_printCells = new ArrayList();
		private readonly ArrayList m_mergedCells = new ArrayList();
		private readonly ArrayList m_selectionRanges = new ArrayList();
		private GridData m_gridData;
		private GridVisualStyleDef m_visualStyleDef;
		private GridSelectionRange m_currentSelection;
		/// <summary>
		/// (-1, -1) means no cell has focus; the point holds (column index, row index).
		/// </summary>
		private Point m_focusedItemLocation = new Point(-1, -1);

		private readonly VScrollBar m_vertScroll;
		private readonly HScrollBar m_horzScroll;
		private readonly InsertionArrow m_upArrow;
		private readonly InsertionArrow m_downArrow;
		private readonly Timer m_beginEditTimer;
		private readonly Timer m_scrollTimer;
		private ToolTipEx m_toolTip;
		private readonly PrintDocument m_printDocument;
		private readonly Cursor m_downArrowCursor = Cursors.PanSouth;
		private readonly Cursor m_rightArrowCursor = Cursors.PanEast;
		private readonly Cursor m_selectCursor = Cursors.Cross;

		private Rectangle m_rectGridArea;
		private Rectangle m_rectGroupArea;
		private Rectangle m_rectHeader;
		private Rectangle m_rectLeftMargin;
		private Rectangle m_rectSelectAllArea;
		private int m_rightGridAreaBound;
		private int m_bottomGridAreaBound;
		private int m_rowIndex;
		private int m_columnIndex;

		/// <summary>
		/// -1 marks a cached size as not yet computed. ResetVisualStyles and the GridVisualStyle
		/// setter put the three heights back to -1 whenever fonts or padding may have changed.
		/// </summary>
		private int m_headerHeight = -1;
		private int m_groupItemHeight = -1;
		private int m_previewHeight = -1;
		private int m_totalRowHeight = -1;
		private int m_totalColumWidth = -1;
		private int m_totalVisibleRows = -1;
		private int m_totalVisibleColumns = -1;
		private int m_rowPageCount = -1;
		private int m_columnPageCount = -1;
		private int m_nonFillColumnWidth;
		private int m_autoResizingColumns;

		/// <summary>
		/// False between BeginInit and EndInit and during construction; property setters check it
		/// to decide whether to call AdjustLayout.
		/// </summary>
		private bool m_initialized;
		private bool m_dataCreated;
		private bool m_detectHyperlinks = true;
		private bool m_enableSelectionChangedEvent = true;
		private bool m_userCursorSet = false;

		private Cell m_editedCell;
		private Cell m_pressedCell;
		private Cell m_highlightedCell;
		private Cell m_highlightedMarginCell;
		private Cell m_toolTipCell;
		private Cell m_cellToEditWithDelay;
		private Cell m_trackedMarginCell;
		private GridColumn m_sortedColumn;
		private GridColumn m_selectedColumn;
		private GridColumn m_highlightedColumn;
		private DragHeaderWnd m_dragHeaderWnd;
		private HeaderDragMode m_dragHeaderMode = HeaderDragMode.None;
		private HeaderTrackState m_trackColumnHeader = HeaderTrackState.None;
		private bool m_trackColumnSize;
		private bool m_trackRowSize;
		private int m_trackedColumnIndex = -1;
		private Point m_hotPoint;
		private Point m_dragHeaderHotPoint;
		private Point m_editHotPoint;
		private Rectangle m_leftColumnLimit;
		private Rectangle m_rightColumnLimit;
		private Rectangle m_topRowLimit;
		private Rectangle m_bottomRowLimit;
		private int m_maxColumnTrackedWidth;
		private int m_maxRowTrackedHeight;

		private GridSelectionRange m_currentPrintRange = new GridSelectionRange();
		private int m_leftMostPrintColumn;

		private Image m_imageNoSortAndFilter;
		private Image m_imageFilteredNoSort;
		private Image m_imageFilteredSortedAZ;
		private Image m_imageFilteredSortedZA;
		private Image m_imageSortedAZ;
		private Image m_imageSortedZA;

		#endregion

		#region Construction

		public GridControl()
		{
			// UserPaint, AllPaintingInWmPaint and OptimizedDoubleBuffer let the grid paint
			// everything itself into a buffer without a separate background erase. ResizeRedraw
			// repaints the whole control on resize, and Selectable lets it take focus.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
				ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);

			m_columns = new GridColumnCollection(this);
			m_columns.CollectionChanged += new FenvaVo.Shared.CollectionChangedHandler(ColumnCollectionChanged);
			m_columns.ItemPropertyChanged += new FenvaVo.Shared.PropertyChangedHandler(ColumnPropertyChanged);

			// Must precede ResetVisualStyles, which dereferences m_visualStyleDef without a null
			// check.
			GridVisualStyle = new GridVisualStyleDef();
			// The defaults are derived from the control's Font as it is at this point.
			ResetVisualStyles();

			m_vertScroll = new VScrollBar();
			m_vertScroll.Visible = false;
			m_vertScroll.ValueChanged += new EventHandler(VertScrollValueChanged);
			m_horzScroll = new HScrollBar();
			m_horzScroll.Visible = false;
			m_horzScroll.ValueChanged += new EventHandler(HorzScrollValueChanged);
			m_upArrow = new InsertionArrow(false);
			m_downArrow = new InsertionArrow(true);
			Controls.Add(m_vertScroll);
			Controls.Add(m_horzScroll);
			Controls.Add(m_upArrow);
			Controls.Add(m_downArrow);

			m_beginEditTimer = new Timer();
			// The delayed begin-edit waits one system double-click interval.
			m_beginEditTimer.Interval = SystemInformation.DoubleClickTime;
			m_beginEditTimer.Tick += new EventHandler(BeginEditTimerTick);
			m_scrollTimer = new Timer();
			m_scrollTimer.Interval = 100;
			m_scrollTimer.Tick += new EventHandler(ScrollTimerTick);

			m_printDocument = new PrintDocument();
			m_printDocument.BeginPrint += new PrintEventHandler(GridBeginPrint);
			m_printDocument.PrintPage += new PrintPageEventHandler(GridPrintPage);
			m_printDocument.EndPrint += new PrintEventHandler(GridEndPrint);

			// Assigned while m_initialized is still false, so the setter hooks the data events but
			// skips AdjustLayout.
			GridControlData = new GridData();
			LoadDefaultFilterImages(false);
			// Set last, after every field the layout code uses has been created.
			m_initialized = true;
			m_dataCreated = true;
		}

		/// <summary>
		/// Resets every visual style of the grid to the default look.
		/// </summary>
		public virtual void ResetVisualStyles()
		{
			GridVisualStyleDef def = m_visualStyleDef;
			Font font = Font;
			def.GridAreaBkColor = SystemColors.Window;
			def.GridLineColor = Color.FromArgb(208, 215, 229);
			def.GroupByBoxConnectionLineColor = Color.FromArgb(21, 74, 147);
			def.LeftGapColor = Color.FromArgb(253, 238, 201);
			def.GroupBoxFont = font;

			def.HeaderVisualStyle.Font = font;
			def.HeaderVisualStyle.Padding = new Padding(3, 2, 3, 2);
			def.HeaderVisualStyle.ContentAlignment = GridContentAlignmentFlags.MiddleLeft;
			def.HeaderVisualStyle.ForeColor = SystemColors.ControlText;
			def.HeaderVisualStyle.BackColor = NewElementColor(Color.FromArgb(252, 252, 253), Color.FromArgb(221, 228, 238));
			def.HeaderVisualStyle.HighlightedBackColor = NewElementColor(Color.FromArgb(255, 244, 204), Color.FromArgb(255, 214, 154));
			def.HeaderVisualStyle.SelectionBackColor = NewElementColor(Color.FromArgb(255, 214, 154), Color.FromArgb(255, 186, 100));
			def.MarginVisualStyle.BackColor = NewElementColor(Color.FromArgb(252, 252, 253), Color.FromArgb(221, 228, 238));
			def.MarginVisualStyle.HighlightedBackColor = NewElementColor(Color.FromArgb(255, 244, 204), Color.FromArgb(255, 214, 154));

			def.RowVisualStyle.Font = font;
			def.RowVisualStyle.Padding = new Padding(2, 2, 2, 2);
			// Row height follows the font, for example a 13-pixel font gives 20-pixel rows.
			def.RowVisualStyle.Height = font.Height + 7;
			def.RowVisualStyle.ContentAlignment = GridContentAlignmentFlags.MiddleLeft;
			def.RowVisualStyle.WrapMode = GridTextWrapMode.Overfloat;
			def.RowVisualStyle.ForeColor = SystemColors.WindowText;
			def.RowVisualStyle.BackColor = NewElementColor(SystemColors.Window, Color.Empty);
			def.AlternateRowVisualStyle.BackColor = NewElementColor(Color.FromArgb(243, 246, 251), Color.Empty);
			def.NewRowVisualStyle.BackColor = NewElementColor(Color.FromArgb(255, 252, 232), Color.Empty);
			def.GroupNodeVisualStyle.Font = new Font(font, FontStyle.Bold);
			def.GroupNodeVisualStyle.BackColor = NewElementColor(Color.FromArgb(236, 241, 249), Color.Empty);
			def.GroupNodeVisualStyle.Padding = new Padding(2, 2, 2, 2);
			def.GroupNodeVisualStyle.ContentAlignment = GridContentAlignmentFlags.BottomLeft;
			def.PreviewPaneVisualStyle.ForeColor = Color.FromArgb(21, 74, 147);
			def.PreviewPaneVisualStyle.Font = font;
			def.SelectAllVisualStyle.Back = Color.FromArgb(236, 240, 246);
			def.SelectAllVisualStyle.LeftTopLine = Color.White;
			def.SelectAllVisualStyle.RightBottomLine = Color.FromArgb(160, 172, 190);
			def.SelectAllVisualStyle.TriangleStartGradient = Color.FromArgb(190, 200, 215);
			def.SelectAllVisualStyle.TriangleEndGradient = Color.FromArgb(150, 162, 180);
			def.ExpandBoxStyle.LeftTopBorderColor = Color.FromArgb(120, 140, 170);
			def.ExpandBoxStyle.RightBottomBorderColor = Color.FromArgb(80, 100, 130);
			def.ExpandBoxStyle.ExpandSignColor = Color.Black;
			def.ExpandBoxStyle.CollapseSignColor = Color.Black;

			// Fonts and padding were just replaced, so the cached heights are marked stale.
			m_headerHeight = -1;
			m_groupItemHeight = -1;
			m_previewHeight = -1;
		}

		private static GridElementColor NewElementColor(Color start, Color end)
		{
			GridElementColor color = new GridElementColor();
			color.StartColor = start;
			color.EndColor = end;
			color.Angle = 90f;
			color.FillMode = GridElementFillMode.All;
			return color;
		}

		/// <summary>
		/// Setting GridControlData to null detaches the grid's handlers from the data's events
		/// before the control goes away.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				m_beginEditTimer.Dispose();
				m_scrollTimer.Dispose();
				// The tooltip exists only if ShowTooltips was ever turned on.
				m_toolTip?.Dispose();
				m_printDocument.Dispose();
				GridControlData = null;
			}
			base.Dispose(disposing);
		}

		#endregion

		#region ISupportInitialize, ISerializable, IToolTipInfoProvider

		public void BeginInit()
		{
			// Clearing both flags keeps setters from laying out while the designer assigns
			// properties one by one.
			m_initialized = false;
			m_dataCreated = false;
		}

		/// <summary>
		/// Ends designer initialization: an empty grid gets InitialNumberOfColumns columns and
		/// InitialNumberOfRows rows.
		/// </summary>
		public void EndInit()
		{
			// Placeholder columns are made only when none were loaded. For example, three columns
			// are named Column1 to Column3, with data indexes 0 to 2.
			if (m_columns.Count == 0)
			{
				for (int i = 0; i < InitialNumberOfColumns; i++)
				{
					GridColumn column = new GridColumn();
					column.ColumnName = "Column" + (i + 1);
					column.DataIndex = i;
					m_columns.Add(column);
				}
			}

			// Placeholder rows are added only to existing, empty data.
			if (GridControlData != null && GridControlData.RowCollection.Count == 0)
			{
				for (int i = 0; i < InitialNumberOfRows; i++)
					GridControlData.RowCollection.Add(new GridDataRow());
			}

			// The flags are restored before the layout calls, so later property changes lay out
			// again.
			m_dataCreated = true;
			m_initialized = true;
			ResetTotalVisibleColumnCount();
			AdjustLayout();
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Only the visual style definition is serialized.
			info.AddValue("GridVisualStyle", m_visualStyleDef, typeof(GridVisualStyleDef));
		}

		/// <summary>
		/// The grid registers its tooltip texts on the ToolTipControl, so it supplies no data here.
		/// </summary>
		public bool GetToolTipData(Point mousePos, ToolTipData data)
		{
			return false;
		}

		/// <summary>
		/// With RepositionTooltipsInPlace, the tooltip of a cell covers the cell itself.
		/// </summary>
		public void RepositionTooltip(IntPtr handle, Size tooltipSize)
		{
			// Without in-place mode or a cell under the tooltip, the default placement is kept.
			if (!RepositionTooltipsInPlace || m_toolTipCell == null)
				return;
			// Cell bounds are client coordinates, so they are converted to screen coordinates for
			// SetWindowPos. The flags keep the z-order and do not activate the tooltip, so focus
			// stays with the grid.
			Point location = PointToScreen(m_toolTipCell.Bounds.Location);
			FenvaVo.Shared.Win32.Win32API.SetWindowPos(handle, IntPtr.Zero, location.X, location.Y, tooltipSize.Width, tooltipSize.Height,
				(uint)(FenvaVo.Shared.Win32.SetWindowPosFlags.SWP_NOZORDER | FenvaVo.Shared.Win32.SetWindowPosFlags.SWP_NOACTIVATE));
		}

		#endregion

		#region Data and columns

		[Browsable(false)]
		public GridData GridControlData
		{
			get { return m_gridData; }
			set
			{
				// Reassigning the same data does nothing, so the row position is not reset.
				if (value == m_gridData)
					return;
				// The old data's handlers are removed before the new ones are added, so the old
				// data stops driving this grid. Removing with a new delegate works because
				// delegates compare by target and method.
				if (m_gridData != null)
				{
					m_gridData.RowCollection.CollectionChanged -= new FenvaVo.Shared.CollectionChangedHandler(RowCollectionChanged);
					m_gridData.RowCollection.ItemPropertyChanged -= new FenvaVo.Shared.PropertyChangedHandler(RowPropertyChanged);
					m_gridData.ItemDataChanged -= new DataItemChangeEventHandler(ItemDataChange);
					m_gridData.GroupCollectionChanged -= new EventHandler(GridDataGroupCollectionChanged);
					m_gridData.GridLayoutChanged -= new GridLayoutChangedEventHandler(GridDataLayoutChanged);
				}
				m_gridData = value;
				if (m_gridData != null)
				{
					m_gridData.RowCollection.CollectionChanged += new FenvaVo.Shared.CollectionChangedHandler(RowCollectionChanged);
					m_gridData.RowCollection.ItemPropertyChanged += new FenvaVo.Shared.PropertyChangedHandler(RowPropertyChanged);
					m_gridData.ItemDataChanged += new DataItemChangeEventHandler(ItemDataChange);
					m_gridData.GroupCollectionChanged += new EventHandler(GridDataGroupCollectionChanged);
					m_gridData.GridLayoutChanged += new GridLayoutChangedEventHandler(GridDataLayoutChanged);
				}
				// Row position, merged cells and row caches start over for the new data.
				m_rowIndex = 0;
				m_mergedCells.Clear();
				ResetTotalRowHeight();
				ResetRowPageCount();
				ResetTotalVisibleRowCount();
				// Before initialization ends, layout is left to EndInit.
				if (m_initialized)
					AdjustLayout();
			}
		}

		private void GridDataLayoutChanged(object sender, GridLayoutChangedEventArgs e)
		{
			// A notice aimed at another grid is ignored; a null Grid applies to every grid.
			if (e.Grid != null && e.Grid != this)
				return;
			if (e.ResetRowCachedData)
			{
				ResetTotalRowHeight();
				ResetRowPageCount();
				ResetTotalVisibleRowCount();
			}
			// RefreshOnly skips the layout, but the grid still repaints.
			if (!e.RefreshOnly)
				AdjustLayout();
			Invalidate();
		}

		public GridColumnCollection ColumnCollection
		{
			get { return m_columns; }
		}

		[Browsable(false)]
		public GridColumn SortedColumn
		{
			get { return m_sortedColumn; }
		}

		[Browsable(false)]
		public bool IsVirtualMode
		{
			get { return GridControlData != null && GridControlData.VirtualMode; }
		}

		[Browsable(false)]
		public ArrayList Cells
		{
			// This is the live list, not a copy.
			get { return m_cells; }
		}

		[Browsable(false)]
		public ArrayList PrintCells
		{
			get { return m_printCells; }
		}

		[Browsable(false)]
		public Cell PressedCell
		{
			get { return m_pressedCell; }
		}

		[DefaultValue(0)]
		public int InitialNumberOfColumns { get; set; }

		[DefaultValue(0)]
		public int InitialNumberOfRows { get; set; }

		/// <summary>
		/// Adding or removing a column inserts or removes the matching item of every row.
		/// </summary>
		[DefaultValue(true)]
		public bool AllowInsertDeleteColumns { get; set; } = true;

		private bool m_allowUserToAddRows;

		/// <summary>
		/// Keeps a new-row placeholder at the end of the rows.
		/// </summary>
		[DefaultValue(false)]
		public bool AllowUserToAddRows
		{
			get { return m_allowUserToAddRows; }
			set
			{
				// Assigning the current value raises no event.
				if (value == m_allowUserToAddRows)
					return;
				m_allowUserToAddRows = value;
				// Before initialization only the flag is stored, and no new row is added.
				if (GridControlData != null && m_initialized)
				{
					if (value)
						AddNewRow();
					else if (GridControlData.RowCollection.IsNewRowPresent())
						GridControlData.RowCollection.RemoveAt(GridControlData.RowCollection.Count - 1);
				}
				// Raised on every real change, even before initialization.
				OnAllowUserToAddRowsChanged(EventArgs.Empty);
			}
		}

		#endregion

		#region Behaviour properties

		[DefaultValue(false)]
		public bool ReadOnly { get; set; }

		[DefaultValue(BeginEditType.DoubleClick)]
		public BeginEditType BeginEditType { get; set; } = BeginEditType.DoubleClick;

		[DefaultValue(GridSelectionType.Cell)]
		public GridSelectionType SelectionType { get; set; } = GridSelectionType.Cell;

		[DefaultValue(GridSelectionFillStyle.Regular)]
		public GridSelectionFillStyle SelectionFillStyle { get; set; }

		[DefaultValue(GridSelectionBorderAppearance.SingleLine)]
		public GridSelectionBorderAppearance SelectionBorderAppearance { get; set; } = GridSelectionBorderAppearance.SingleLine;

		[DefaultValue(GridFocusedItemAppearance.Standard)]
		public GridFocusedItemAppearance FocusedItemAppearance { get; set; }

		[DefaultValue(GridColumnHeaderClickAction.SortOrDrag)]
		public GridColumnHeaderClickAction HeaderClickAction { get; set; } = GridColumnHeaderClickAction.SortOrDrag;

		[DefaultValue(GridAutoSizeColumnMode.None)]
		public GridAutoSizeColumnMode AutoSizeColumnMode { get; set; } = GridAutoSizeColumnMode.None;

		[DefaultValue(GridFillExtraSpaceMode.None)]
		public GridFillExtraSpaceMode FillExtraSpaceMode { get; set; }

		[DefaultValue(ContentOperationMode.Normal)]
		public ContentOperationMode OperationMode { get; set; }

		[DefaultValue(RowHeightType.Identical)]
		public RowHeightType RowHeightMode { get; set; }

		[DefaultValue(CustomCursorType.None)]
		public CustomCursorType CustomCursors { get; set; }

		[DefaultValue(DeleteKeyHandlerType.ClearData)]
		public DeleteKeyHandlerType DeleteHandlerType { get; set; } = DeleteKeyHandlerType.ClearData;

		[DefaultValue(EnterKeyHandlerType.MoveSelectionDown)]
		public EnterKeyHandlerType EnterHandlerType { get; set; } = EnterKeyHandlerType.MoveSelectionDown;

		[DefaultValue(true)]
		public bool DetectHyperlinks
		{
			get { return m_detectHyperlinks; }
			set { m_detectHyperlinks = value; }
		}

		[DefaultValue(false)]
		public bool SingleRowSelection { get; set; }

		[DefaultValue(true)]
		public bool EnableSelectAllArea { get; set; } = true;

		[DefaultValue(true)]
		public bool EnableSelectionByDrag { get; set; } = true;

		[DefaultValue(true)]
		public bool EnableSetDefaultColumnWidthOnDoubleClick { get; set; } = true;

		[DefaultValue(true)]
		public bool EnableSetDefaultRowHeightOnDoubleClick { get; set; } = true;

		[DefaultValue(true)]
		public bool EditControlOverfloatsOtherCells { get; set; } = true;

		[DefaultValue(false)]
		public bool ResizeColumnsWithContext { get; set; }

		[DefaultValue(false)]
		public bool ResizeRowsWithContext { get; set; }

		[DefaultValue(false)]
		public bool ShowContextMenuOnMouseDown { get; set; }

		[DefaultValue(true)]
		public bool RaiseDrawCellEventForCustomDataTypeOnly { get; set; } = true;

		[DefaultValue(0)]
		public int MouseWheelSpeed { get; set; }

		[Browsable(false)]
		public bool DisableRecalcScroll { get; set; }

		[DefaultValue(true)]
		public bool DrawHorzLines { get; set; } = true;

		[DefaultValue(true)]
		public bool DrawVertLines { get; set; } = true;

		[DefaultValue(false)]
		public bool DrawFocusedRowRect { get; set; }

		[DefaultValue(false)]
		public bool UseAlternateVisualStyle { get; set; }

		[DefaultValue(false)]
		public bool UseControlBarsColors { get; set; }

		private bool m_showGroupBox;

		[DefaultValue(false)]
		public bool ShowGroupBox
		{
			get { return m_showGroupBox; }
			set
			{
				if (value != m_showGroupBox)
				{
					m_showGroupBox = value;
					if (m_initialized)
						AdjustLayout();
					Invalidate();
				}
			}
		}

		public string DefaultGroupBoxText { get; set; } = "Drag a column header here to group by that column";

		private bool m_enablePreviewPane;

		/// <summary>
		/// Shows each row's PreviewData in a pane under its cells.
		/// </summary>
		[DefaultValue(false)]
		public bool EnablePreviewPane
		{
			get { return m_enablePreviewPane; }
			set
			{
				if (value != m_enablePreviewPane)
				{
					m_enablePreviewPane = value;
					// The preview pane changes each row's height, so both row caches are cleared.
					ResetRowPreviewHeight();
					ResetTotalRowHeight();
					if (m_initialized)
						AdjustLayout();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Width of the preview text; 0 spans the visible columns.
		/// </summary>
		[DefaultValue(0)]
		public int TotalPreviewWidth { get; set; }

		private bool m_showTooltips;

		/// <summary>
		/// Shows tooltips for truncated headers and cells; the ToolTipControl is created when
		/// they are first turned on.
		/// </summary>
		[DefaultValue(false)]
		public bool ShowTooltips
		{
			get { return m_showTooltips; }
			set
			{
				// Turning tooltips off keeps the ToolTipEx instance.
				m_showTooltips = value;
				if (value && m_toolTip == null)
					m_toolTip = new ToolTipEx();
			}
		}

		[DefaultValue(false)]
		public bool RepositionTooltipsInPlace { get; set; }

		[DefaultValue(0)]
		public int TooltipReshowDelay { get; set; }

		/// <summary>
		/// The tooltip component; null until ShowTooltips is first turned on.
		/// </summary>
		[Browsable(false)]
		public ToolTipEx ToolTipControl
		{
			get { return m_toolTip; }
		}

		/// <summary>
		/// Width of the filter button at the right of a header with EnableFilter.
		/// </summary>
		[Browsable(false)]
		public int FilterButtonWidth
		{
			get { return 16; }
		}

		/// <summary>
		/// Indent of data rows below their group node.
		/// </summary>
		[Browsable(false)]
		public int ExtraOffsetInGroupMode
		{
			get { return 16; }
		}

		#endregion

		#region Selection properties

		[Browsable(false)]
		public GridSelectionRange CurrentSelection
		{
			get { return m_currentSelection; }
			set
			{
				// Compared by reference: changing the current range in place raises no
				// SelectionChanged.
				if (value == m_currentSelection)
					return;
				m_currentSelection = value;
				OnSelectionChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// The saved selection ranges followed by the current one.
		/// </summary>
		[Browsable(false)]
		public ArrayList Selection
		{
			get
			{
				// A copy, so callers cannot change the saved ranges through it. The current range
				// is appended only if it is not already saved, so it appears once.
				ArrayList list = new ArrayList(m_selectionRanges);
				if (m_currentSelection != null && !list.Contains(m_currentSelection))
					list.Add(m_currentSelection);
				return list;
			}
		}

		/// <summary>
		/// The focused cell as (column index, row index).
		/// </summary>
		[Browsable(false)]
		public Point FocusedItemLocation
		{
			get { return m_focusedItemLocation; }
			set
			{
				// Point compares by value, so an equal location raises no FocusedItemChanged.
				if (value == m_focusedItemLocation)
					return;
				m_focusedItemLocation = value;
				OnFocusedItemChanged(EventArgs.Empty);
			}
		}

		#endregion

		#region Visual style properties

		[Browsable(false)]
		public GridVisualStyleDef GridVisualStyle
		{
			get { return m_visualStyleDef; }
			set
			{
				// Null is ignored, so once the constructor assigns a style the definition is never
				// null; the style properties below rely on that.
				if (value == null || value == m_visualStyleDef)
					return;
				// The handler is moved from the old header style to the new one, so edits to a
				// replaced definition no longer reach this grid.
				if (m_visualStyleDef != null)
					m_visualStyleDef.HeaderVisualStyle.VisualStylePropertyChanged -= new FenvaVo.Shared.PropertyChangedHandler(HeaderVisualStylePropertyChanged);
				m_visualStyleDef = value;
				m_visualStyleDef.HeaderVisualStyle.VisualStylePropertyChanged += new FenvaVo.Shared.PropertyChangedHandler(HeaderVisualStylePropertyChanged);
				// The new definition may use other fonts, so the cached heights are measured
				// again. No layout is done here, only a repaint.
				m_headerHeight = -1;
				m_groupItemHeight = -1;
				m_previewHeight = -1;
				Invalidate();
			}
		}

		/// <summary>
		/// These return the objects of the current definition; references taken before
		/// GridVisualStyle is replaced still point to the old one.
		/// </summary>
		public GridCellVisualStyle HeaderVisualStyle { get { return m_visualStyleDef.HeaderVisualStyle; } }
		public GridCellVisualStyle MarginVisualStyle { get { return m_visualStyleDef.MarginVisualStyle; } }
		public GridCellVisualStyle RowVisualStyle { get { return m_visualStyleDef.RowVisualStyle; } }
		public GridCellVisualStyle AlternateRowVisualStyle { get { return m_visualStyleDef.AlternateRowVisualStyle; } }
		public GridCellVisualStyle NewRowVisualStyle { get { return m_visualStyleDef.NewRowVisualStyle; } }
		public GridCellVisualStyle GroupNodeVisualStyle { get { return m_visualStyleDef.GroupNodeVisualStyle; } }
		public GridCellVisualStyle PreviewPaneVisualStyle { get { return m_visualStyleDef.PreviewPaneVisualStyle; } }
		public SelectAllCellVisualStyle SelectAllVisualStyle { get { return m_visualStyleDef.SelectAllVisualStyle; } }

		public Color GridAreaBkColor
		{
			get { return m_visualStyleDef.GridAreaBkColor; }
			// Color setters only repaint; they do not touch layout caches.
			set { m_visualStyleDef.GridAreaBkColor = value; Invalidate(); }
		}

		public Color GridLineColor
		{
			get { return m_visualStyleDef.GridLineColor; }
			set { m_visualStyleDef.GridLineColor = value; Invalidate(); }
		}

		public Color GroupByBoxConnectionLineColor
		{
			get { return m_visualStyleDef.GroupByBoxConnectionLineColor; }
			set { m_visualStyleDef.GroupByBoxConnectionLineColor = value; Invalidate(); }
		}

		public Color LeftGapColor
		{
			get { return m_visualStyleDef.LeftGapColor; }
			set { m_visualStyleDef.LeftGapColor = value; Invalidate(); }
		}

		public Color RegularSelectionColor
		{
			get { return m_visualStyleDef.RegularSelectionColor; }
			set { m_visualStyleDef.RegularSelectionColor = value; Invalidate(); }
		}

		public Color InactiveSelectionColor
		{
			get { return m_visualStyleDef.InactiveSelectionColor; }
			set { m_visualStyleDef.InactiveSelectionColor = value; Invalidate(); }
		}

		public Color AlphaSelectionColor
		{
			get { return m_visualStyleDef.AlphaSelectionColor; }
			set { m_visualStyleDef.AlphaSelectionColor = value; Invalidate(); }
		}

		public Color SelectionBorderColor
		{
			get { return m_visualStyleDef.SelectionBorderColor; }
			set { m_visualStyleDef.SelectionBorderColor = value; Invalidate(); }
		}

		public Color BorderColor
		{
			get { return m_visualStyleDef.BorderColor; }
			set { m_visualStyleDef.BorderColor = value; Invalidate(); }
		}

		public Color GroupBoxTextColor
		{
			get { return m_visualStyleDef.GroupBoxTextColor; }
			set { m_visualStyleDef.GroupBoxTextColor = value; Invalidate(); }
		}

		public Color GroupBoxBackColor
		{
			get { return m_visualStyleDef.GroupBoxBackColor; }
			set { m_visualStyleDef.GroupBoxBackColor = value; Invalidate(); }
		}

		public Font GroupBoxFont
		{
			// A null group box font falls back to the control's Font.
			get { return m_visualStyleDef.GroupBoxFont ?? Font; }
			set { m_visualStyleDef.GroupBoxFont = value; Invalidate(); }
		}

		[Browsable(false)]
		public Image NoSortAndFilter { get { return m_imageNoSortAndFilter; } set { m_imageNoSortAndFilter = value; } }
		[Browsable(false)]
		public Image FilteredNoSort { get { return m_imageFilteredNoSort; } set { m_imageFilteredNoSort = value; } }
		[Browsable(false)]
		public Image FilteredSortedAZ { get { return m_imageFilteredSortedAZ; } set { m_imageFilteredSortedAZ = value; } }
		[Browsable(false)]
		public Image FilteredSortedZA { get { return m_imageFilteredSortedZA; } set { m_imageFilteredSortedZA = value; } }
		[Browsable(false)]
		public Image SortedAZ { get { return m_imageSortedAZ; } set { m_imageSortedAZ = value; } }
		[Browsable(false)]
		public Image SortedZA { get { return m_imageSortedZA; } set { m_imageSortedZA = value; } }

		#endregion

		#region Printing properties

		/// <summary>
		/// Prints the grid; PrintRange (or all cells) is laid out on the pages.
		/// </summary>
		[Browsable(false)]
		public PrintDocument PrintDocument
		{
			get { return m_printDocument; }
		}

		[Browsable(false)]
		public GridSelectionRange PrintRange { get; set; }

		[Browsable(false)]
		public bool IsPrintMode { get; set; }

		[Browsable(false)]
		public Pen PrintGridLinesPen { get; set; }

		[Browsable(false)]
		public Pen PrintGridBordersPen { get; set; }

		#endregion

		#region Events

		public event EventHandler<GridPrintPageEventArgs> BeforePrintPage;
		public event EventHandler<GridPrintPageEventArgs> AfterPrintPage;
		public event EventHandler AllowUserToAddRowsChanged;
		public event EventHandler<GridEditCellEventArgs> CellBeginEdit;
		public event EventHandler<GridEditCellEventArgs> CellEndEdit;
		public event EventHandler<GridCellMouseEventArgs> CellEditControlMouseDown;
		public event EventHandler<GridCellMouseEventArgs> CellEditControlMouseUp;
		public event EventHandler<GridCellMouseEventArgs> CellEditControlMouseWheel;
		public event EventHandler<CellEventArgs> CellExecuteCommand;
		public event EventHandler<CellEventArgs> CellMouseEnter;
		public event EventHandler<CellEventArgs> CellMouseLeave;
		public event EventHandler<GridCellMouseEventArgs> CellMouseDown;
		public event EventHandler<GridCellMouseEventArgs> CellMouseMove;
		public event EventHandler<GridCellMouseEventArgs> CellMouseUp;
		public event EventHandler<GridCellMouseEventArgs> CellMouseDoubleClick;
		public event EventHandler<GridCellValueEventArgs> CellValueNeeded;
		public event EventHandler<GridCellValueEventArgs> CellValuePushed;
		public event EventHandler<GridColumnDividerDoubleClickEventArgs> ColumnDividerDoubleClick;
		public event EventHandler<GridCellMouseEventArgs> RowDividerDoubleClick;
		public event EventHandler<GridContextMenuNeededEventArgs> ContextMenuNeeded;
		public event EventHandler<GridCreateCustomCellEventArgs> CreateCustomCell;
		public event DataItemChangeEventHandler DataItemEndEdit;
		public event EventHandler<DataItemUpdatedEventArgs> DataItemUpdated;
		public event EventHandler<DrawFilterButtonEventArgs> DrawColumnHeaderFilterButton;
		public event EventHandler<DrawGridExpandBoxEventArgs> DrawExpandBox;
		public event EventHandler<DrawGridCellEventArgs> DrawGridCellBorders;
		public event EventHandler<DrawGridCellEventArgs> DrawGridCellData;
		public event EventHandler<DrawGridCellGapEventArgs> DrawGridCellGap;
		public event EventHandler<DrawGridCellEventArgs> DrawGridCellSelection;
		public event EventHandler<DrawGridColumnHeaderEventArgs> DrawGridColumnHeader;
		public event EventHandler<DrawPreviewPaneEventArgs> DrawGridPreviewPane;
		public event EventHandler<DrawGridCellEventArgs> DrawGroupRowData;
		public event EventHandler<DrawGridSelectionBorderEventArgs> DrawSelectionBorder;
		public event EventHandler FocusedItemChanged;
		public event EventHandler SelectionChanged;
		public event EventHandler SortedColumnChanged;
		public event EventHandler<GridRowEventArgs> UserAddedRow;
		public event EventHandler<GridRowEventArgs> UserDeletingRow;
		public event EventHandler<GridRowEventArgs> UserDeletedRow;
		public event EventHandler<GridCalcExpandBoxRectEventArgs> CalcExpandBoxRect;
		public event EventHandler DeserializeVisualStyle;
		public event EventHandler<DragDropColumnEventArgs> DropColumnOnGroupArea;
		public event EventHandler<DragDropColumnEventArgs> DropColumnOnHeader;
		public event EventHandler<DragDropColumnEventArgs> DropColumnOutsideGroupAndHeader;
		public event EventHandler<DragDropColumnEventArgs> DropGroupColumnOutsideGroupArea;
		public event EventHandler<GridFilterEventArgs> Filter;
		public event EventHandler<GridFilterMenuNeededEventArgs> FilterMenuNeeded;
		public event EventHandler<GridTooltipEventArgs> TooltipDataNeeded;

		/// <summary>
		/// Each helper does nothing without subscribers and passes the given sender through
		/// unchanged.
		/// </summary>
		protected void raise_CalcExpandBoxRect(object sender, GridCalcExpandBoxRectEventArgs e) { CalcExpandBoxRect?.Invoke(sender, e); }
		protected void raise_DeserializeVisualStyle(object sender, EventArgs e) { DeserializeVisualStyle?.Invoke(sender, e); }
		protected void raise_DropColumnOnGroupArea(object sender, DragDropColumnEventArgs e) { DropColumnOnGroupArea?.Invoke(sender, e); }
		protected void raise_DropColumnOnHeader(object sender, DragDropColumnEventArgs e) { DropColumnOnHeader?.Invoke(sender, e); }
		protected void raise_DropColumnOutsideGroupAndHeader(object sender, DragDropColumnEventArgs e) { DropColumnOutsideGroupAndHeader?.Invoke(sender, e); }
		protected void raise_DropGroupColumnOutsideGroupArea(object sender, DragDropColumnEventArgs e) { DropGroupColumnOutsideGroupArea?.Invoke(sender, e); }
		protected void raise_Filter(object sender, GridFilterEventArgs e) { Filter?.Invoke(sender, e); }
		protected void raise_FilterMenuNeeded(object sender, GridFilterMenuNeededEventArgs e) { FilterMenuNeeded?.Invoke(sender, e); }
		protected void raise_TooltipDataNeeded(object sender, GridTooltipEventArgs e) { TooltipDataNeeded?.Invoke(sender, e); }

		#endregion

		/// <summary>
		/// The triangle that marks where a dragged column header will be dropped.
		/// </summary>
		private class InsertionArrow : Control
		{
			private readonly bool m_pointsDown;

			public InsertionArrow(bool pointsDown)
			{
				m_pointsDown = pointsDown;
				// 9 by 6 pixels, the extent of the points below, x 0 to 8 and y 0 to 5.
				Size = new Size(9, 6);
				Visible = false;
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				// The down arrow has a flat top and its tip at (4, 5); the up arrow has its tip at
				// (4, 0) and a flat bottom.
				Point[] points = m_pointsDown ?
					new Point[] { new Point(0, 0), new Point(8, 0), new Point(4, 5) } :
					new Point[] { new Point(4, 0), new Point(0, 5), new Point(8, 5) };
				e.Graphics.FillPolygon(Brushes.Red, points);
			}
		}
	}
}
