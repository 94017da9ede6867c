namespace FenvaVo.Controls.Grid;
using System;
using System.Drawing;
using System.ComponentModel;
using System.Media;
using System.Runtime.CompilerServices;

using System.Drawing.Design;
using System.Data;
using FenvaVo.Controls.Grid.Design;

using System.Collections.Generic;

/// <summary>
/// Represents one column in the Grid.
/// </summary>
[DesignTimeVisible(false)]
[ToolboxItem(false)]
public class GridColumn : Component, INotifyPropertyChanged
{
	// MAIN COLUMN PROPERTIES ////////////////////////////////////////////////

	/// <summary>
	/// A number of pixels that separates column image and text.
	/// </summary>
	public static int TextImageSpacing = 4;
	
	public static int DefaultColumnWidth = 64;
	public static int DefaultMinWidth = 20;

	readonly ColumnInfo m_info;

	// minimum size for user resizing
	int m_minWidth;
	int m_prevWidth		= 0;
	Bitmap m_image 		= null;
	bool m_highlighted	= false;
	bool m_highlightedFilterBox = false;
	bool m_selected		= false;

	FilterAndSortStatus m_filterAndSortStatus = FilterAndSortStatus.None;

	bool m_enableFilter = false;
	bool m_isFrozen = false;
	bool m_canBeginPreview = true;
	DataColumn m_dataColumn = null;
	object m_defaultValue = null;
	int m_visualStyleIndex = -1;
	string m_tooltipText = null;
	
	/// <summary>
	/// Constructs specified column with DataColumn
	/// </summary>
	/// <param name="dataColumn"></param>
	public GridColumn(DataColumn dataColumn)
	{
		m_info = new ColumnInfo();

		// If CommonInit throws, the component is disposed before the exception leaves the
		// constructor.
		bool bCompleted = false;
		try
		{
			m_dataColumn = dataColumn;
			CommonInit();
			bCompleted = true;
		}
		finally
		{
			if (!bCompleted)
				base.Dispose(true);
		}
	}

	/// <summary>
	/// The default constructor. Constructs an object of the GridColumn class.
	/// </summary>
	public GridColumn()
	{
		m_info = new ColumnInfo();

		bool bCompleted = false;
		try
		{
			CommonInit();
			bCompleted = true;
		}
		finally
		{
			if (!bCompleted)
				base.Dispose(true);
		}
	}

	/// <summary>
	/// Runs from both constructors; the order matters because MinWidth's setter reads Width, which
	/// needs m_info.Width already set.
	/// </summary>
	public void CommonInit()
	{
		m_info.Width = DefaultColumnWidth;
		// Properties set here are public and raise no notification unless their setters do.
		DefaultWidth = DefaultColumnWidth;
		IsFixedSize = false;
		m_isFrozen = false;
		m_info.Visible = true;
		// MinWidth's setter can raise Width as a side effect, but with width 64 and minimum 20 it
		// leaves the width alone.
		MinWidth = DefaultMinWidth;
		m_info.ShowText = true;
		m_info.ShowImage = true;
		m_info.DataColumnIndex = -1;
		m_info.DataType = GridDataType.NotSet;
		AutoSizeMode = GridAutoSizeColumnMode.NotSet;
		m_info.Weight = 0.0f;
		CanGroupBy = true;
		IsSortable = true;
		m_canBeginPreview = true;
		m_visualStyleIndex = -1;
		ShowInFieldChooser = true;
	}

	void PrivDispose()
	{
	}


	#region	Column properties

	/// <summary>
	/// Gets or sets data index.
	/// </summary>
	/// <value>Data index.</value>
	[Description("Gets or sets data index.")]
	public int DataIndex
	{
		get
		{
			// A bound DataColumn wins: its Ordinal is returned and the stored DataColumnIndex is
			// ignored.
			DataColumn	dataColumn = m_dataColumn;
			if (dataColumn != null)
			{
				int idx = dataColumn.Ordinal;
				GC.KeepAlive(this);
				return idx;
			}
			GC.KeepAlive(this);

			return m_info.DataColumnIndex;
		}
		// Only the stored index changes; when a DataColumn is bound, the getter still reports the
		// DataColumn's Ordinal.
		set
		{

			ColumnInfo colinfo = m_info;
			if (value != colinfo.DataColumnIndex)
			{
				colinfo.DataColumnIndex = value;

				PropertyChangedEventArgs	ev = new PropertyChangedEventArgs("DataIndex");
				OnPropertyChanged (ev);
			}
		}
	}

	/// <summary>
	/// Gets or sets a DataColumn.
	/// </summary>
	/// <value>DataColumn.</value>
	[Browsable(false)]
	public DataColumn DataColumnInfo
	{
		get
		{
			return m_dataColumn;
		}
		set
		{
			m_dataColumn = value;
		}
	}

	public bool ShouldSerializeDataColumnInfo()
	{
		return false;
	}


	GridAutoSizeColumnMode autoSizeColumnMode= GridAutoSizeColumnMode.NotSet;

	/// <summary>
	/// Gets or sets the value that indicates how column size is adjusted in the Grid control.
	/// </summary>
	/// <value>The GridAutoSizeColumnMode enumeration value. The default is NotSet.</value>
	[Description("Gets or sets the value that indicates how column size is adjusted in the Grid control.")]
	public GridAutoSizeColumnMode AutoSizeMode
	{
		get
		{
			return autoSizeColumnMode;
		}
		set
		{
			autoSizeColumnMode= value;
		}
	}

	/// <summary>
	/// Gets or sets a value that indicates column weight.
	/// </summary>
	/// <value>Weight coefficient.</value>
	[Description("Gets or sets a value that indicates column weight.")]
	public float Weight
	{
		get
		{
			return m_info.Weight;
		}
		set
		{
			ColumnInfo colInfo = m_info;
			// Exact float comparison; any different bit pattern counts as a change.
			if (value != colInfo.Weight)
			{
				colInfo.Weight = value;
				colInfo.Changed = true;
				PropertyChangedEventArgs ev = new PropertyChangedEventArgs("Weight");
				OnPropertyChanged(ev);
			}
		}
	}

	GridControl parentGrid = null;
	/// <summary>
	/// Back reference to Grid control.
	/// </summary>
	[Description("Back reference to Grid control.")]
	public GridControl ParentGrid
	{
		get
		{
			return parentGrid;
		}

		set
		{
			parentGrid = value;
		}
	}

	bool isFixedSize = false;
	/// <summary>
	/// Gets or sets a value that indicates whether a column can be resized.
	/// </summary>
	/// <value>True, if a column can be resized, False if not.</value>
	[ Description("Gets or sets a value that indicates whether a column can be resized.")]
	[DefaultValue(false)]
	public bool IsFixedSize
	{
		get
		{
			return isFixedSize;
		}
		set
		{
			isFixedSize = value;
		}
	}

	[Browsable(false)]
	public DataColumn DBColumn
	{
		get
		{
			return m_dataColumn;
		}
	}

	bool isSortable = true;
	/// <summary>
	/// Gets or sets a value that indicates whether a column can be sortable.
	/// </summary>
	/// <value>True, if a column can be sorted, False if not.</value>
	[Description("Gets or sets a value that indicates whether a column can be sortable.")]
	[DefaultValue(true)]
	public bool IsSortable
	{
		get
		{
			return isSortable;
		}
		set
		{
			isSortable = value;
		}
	}

	bool m_canGroupBy = true;
	/// <summary>
	/// Gets or sets a value that indicates whether the Grid data can be grouped by this column.
	/// </summary>
	/// <value>True, if the data can be grouped by this column, False if not.</value>
	[Description("Gets or sets a value that indicates whether the Grid data can be grouped by this column.")]
	[DefaultValue(true)]
	public bool CanGroupBy
	{
		get
		{
			return m_canGroupBy;
		}
		set
		{
			m_canGroupBy = value;
		}
	}

	/// <summary>
	/// Gets or sets a value that indicates current filter or sort status.
	/// </summary>
	[Description("Gets or sets a value that indicates current filter or sort status.")]
	public FilterAndSortStatus FilterSortStatus
	{
		get
		{
			return m_filterAndSortStatus;
		}
		set
		{
			if (value != m_filterAndSortStatus)
			{
				m_filterAndSortStatus = value;
				PropertyChangedEventArgs ev = new PropertyChangedEventArgs("FilterSortStatus");
				OnPropertyChanged(ev);
			}
		}
	}

	bool m_indicateSortStatusByCellBkColor = false;
	[Browsable(false)]
	public bool IndicateSortStatusByCellBkColor
	{
		get
		{
			return m_indicateSortStatusByCellBkColor;
		}
		set
		{
			m_indicateSortStatusByCellBkColor = value;
		}
	}

	/// <summary>
	/// Gets a value that indicates whether a column is sorted A -> Z.
	/// </summary>
	[Browsable(false)]
	[DefaultValue(true)]
	public bool SortedAZ
	{
		get
		{
			// SortedAZ and Sorted are flag tests, so either can be true alongside filter flags in
			// the same status.
			return ((m_filterAndSortStatus & FilterAndSortStatus.SortedAZ) != 0);
		}
	}

	/// <summary>
	/// Gets a value that indicates whether a column is sorted
	/// </summary>
	[Browsable(false)]
	[DefaultValue(false)]
	public bool Sorted
	{
		get
		{
			return ((m_filterAndSortStatus & FilterAndSortStatus.Sorted) != 0);
		}
	}

	/// <summary>
	/// The sort glyph of the header: IdSmallArrowUp while sorted (its direction follows
	/// SortedAZ), Undefined otherwise.
	/// </summary>
	[Browsable(false)]
	public FenvaVo.Shared.IMAGES_IDS SortImage
	{
		get
		{
			return Sorted ? FenvaVo.Shared.IMAGES_IDS.IdSmallArrowUp : FenvaVo.Shared.IMAGES_IDS.Undefined;
		}
	}

	bool m_enableRedrawCellContentOnStateChange;
	[DefaultValue(false)]
	[Description("Gets or sets a value that indicates that a cell located in this column should be redrawn when the state of a cell is changed (pressed, highlighted).")]
	public bool EnableRedrawCellContentOnStateChange
	{
		get
		{
			return m_enableRedrawCellContentOnStateChange;
		}
		set
		{
			m_enableRedrawCellContentOnStateChange = value;
		}
	}

	/// <summary>
	/// Gets or sets a value that indicates whether header is in hot state.
	/// </summary>
	[Browsable(false)]
	public bool Highlighted
	{
		get
		{
			return m_highlighted;
		}
		set
		{
			if (value != m_highlighted)
			{
				m_highlighted = value;
				PropertyChangedEventArgs ev = new PropertyChangedEventArgs("Highlighted");
				OnPropertyChanged(ev);
			}
		}
	}


	/// <summary>
	/// Gets or sets a value that indicates whether filter box is in hot state.
	/// </summary>
	[Browsable(false)]
	public bool HighlightedFilterBox
	{
		get
		{
			return m_highlightedFilterBox;
		}
		set
		{
			if (value != m_highlightedFilterBox)
			{
				m_highlightedFilterBox = value;
				PropertyChangedEventArgs ev = new PropertyChangedEventArgs("HighlightedFilterBox");
				OnPropertyChanged(ev);
			}
		}
	}

	/// <summary>
	/// Gets or sets a value that indicates whether the column is selected.
	/// </summary>
	[Description("Gets or sets a value that indicates whether the column is selected.")]
	public bool Selected
	{
		get
		{
			return m_selected;
		}
		set
		{
			if (value != m_selected)
			{
				m_selected = value;
				PropertyChangedEventArgs ev = new PropertyChangedEventArgs("Selected");
				OnPropertyChanged(ev);
			}
		}
	}

	/// <summary>
	/// Gets a value that indicates whether a tooltip should be displayed
	/// when a column header text is truncated or not shown.
	/// </summary>
	[Description("Gets or sets a value that indicates whether a tooltip should be displayed when a column header text is truncated.")]
	public bool ShowTooltips
	{
		get
		{
			// A tooltip is offered when forced, when the header text is cut off, or when the text
			// is hidden but a non-empty name exists; a null ColumnName counts as empty.
			bool result = ShowTooltipsAlways || TextTruncated || (!ShowText && !string.IsNullOrEmpty(ColumnName));
			GC.KeepAlive(this);
			return result;
		}
	}

	bool showTooltipsAlways = false;
	/// <summary>
	/// Indicates that tooltips should be always shown for the column, even the text is not truncated.
	/// </summary>
	[DefaultValue(false)]
	[Description("Indicates that tooltips should be always shown for the column, even the text is not truncated.")]
	public bool ShowTooltipsAlways
	{
		get
		{
			return showTooltipsAlways;
		}
		set
		{
			showTooltipsAlways = value;
		}
	}

	/// <summary>
	/// Gets or sets tooltip text.
	/// </summary>
	[Description("Gets or sets tooltip text.")]
	public string ToolTipText
	{
		get
		{
			// With no explicit tooltip text, the column name is used, so clearing the text to null
			// falls back to the name.
			if (m_tooltipText == null)
			{
				GC.KeepAlive(this);
				return ColumnName;
			}
			return m_tooltipText;
		}
		set
		{
			m_tooltipText = value;
		}
	}

	string toolTipDescription = null;
	/// <summary>
	/// Gets or sets tooltip description.
	/// </summary>
	[Description("Gets or sets tooltip description.")]
	public string ToolTipDescription
	{
		get
		{
			return toolTipDescription;
		}
		set
		{
            toolTipDescription = value;
		}
	}

	Bitmap imgTooltip = null;
	/// <summary>
	/// Gets or sets tooltip image.
	/// </summary>
	[Description("Gets or sets tooltip image.")]
	[Editor("System.Drawing.Design.BitmapEditor, System.Drawing.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
	public Bitmap ToolTipImage
	{
		get
		{
			return imgTooltip;
		}
		set
		{
			imgTooltip = value;
		}
	}

	bool m_textTruncated = false;
	/// <summary>
	/// Gets or sets a value that indicates whether a column header text is truncated.
	/// </summary>
	[Browsable(false)]
	public bool TextTruncated
	{
		get
		{
			return m_textTruncated;
		}
		set
		{
			m_textTruncated = value;
		}
	}

	Rectangle m_bounds = new Rectangle();
	/// <summary>
	/// Gets or sets a value that indicates the bounds of the column header.
	/// </summary>
	[Browsable(false)]
	public Rectangle Bounds
	{
		get
		{
			return m_bounds;
		}
		set
		{
			m_bounds = value;
		}
	}

	Rectangle m_groupModeBounds = new Rectangle();
	/// <summary>
	/// Gets or sets a value that indicates the bounds of the column image in group by mode.
	/// </summary>
	[Browsable(false)]
	public Rectangle GroupModeBounds
	{
		get
		{
			return m_groupModeBounds;
		}
		set
		{
			m_groupModeBounds = value;
		}
	}

	/// <summary>
	/// Gets or sets a value that indicates whether a column is visible, or not.
	/// </summary>
	/// <value>True, if a column is visible, False if not.</value>
	[Description("Gets or sets a value that indicates whether a column is visible, or not.")]
	[DefaultValue(true)]
	public bool Visible
	{
		get
		{
			return m_info.Visible;
		}
		set
		{
			ColumnInfo colInfo = m_info;
			if (value != colInfo.Visible)
			{
				colInfo.Visible = value;
				m_info.Changed = true;

				PropertyChangedEventArgs ev = new PropertyChangedEventArgs("Visible");
				OnPropertyChanged(ev);
			}
		}
	}

	bool m_showInFieldChooser = true;
	/// <summary>
	/// Gets or sets a value that indicates whether to display a column on FieldChooser.
	/// </summary>
	[Description("Gets or sets a value that indicates whether to display a column on FieldChooser.")]
	[DefaultValue(true)]
	public bool ShowInFieldChooser
	{
		get
		{
			return m_showInFieldChooser;
		}
		set
		{
			m_showInFieldChooser = value;
		}
	}

	/// <summary>
	/// Gets or sets column image.
	/// </summary>
	/// <value>Column image.</value>
	[Description("Gets or sets column Image.")]
	[Editor("System.Drawing.Design.BitmapEditor, System.Drawing.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
	public Bitmap ColumnImage
	{
		get
		{
			return m_image;
		}
		set
		{
			if (value != m_image)
			{
				m_image = value;
				PropertyChangedEventArgs ev = new PropertyChangedEventArgs("Image");
				OnPropertyChanged(ev);
			}
		}
	}

	/// <summary>
	/// Gets or sets a value that indicates whether a column is read only.
	/// </summary>
	/// <value>True, if a column is read only, False if not.</value>
	[Description("Gets or sets a value that indicates whether a column is read only.")]
	[DefaultValue(false)]
	public virtual bool ReadOnly
	{
		get
		{
			return m_info.ReadOnly;
		}
		set
		{
			ColumnInfo colInfo = m_info;
			if (value != colInfo.ReadOnly)
			{
				colInfo.ReadOnly = value;
				m_info.Changed = true;

				PropertyChangedEventArgs ev = new PropertyChangedEventArgs("ReadOnly");
				OnPropertyChanged(ev);
			}
		}
	}

	/// <summary>
	/// Gets or sets a value that indicates whether a column header displays an image specified by the ColumnImage property.
	/// </summary>
	[Description("Gets or sets a value that indicates whether a column header displays an image specified by the ColumnImage property.")]
	[DefaultValue(true)]
	public bool ShowImage
	{
		get
		{
			return m_info.ShowImage;
		}
		set
		{
			ColumnInfo colInfo = m_info;
			if (value != colInfo.ShowImage)
			{
				colInfo.ShowImage = value;
				m_info.Changed = true;

				PropertyChangedEventArgs ev = new PropertyChangedEventArgs("ShowImage");
				OnPropertyChanged(ev);
			}
		}
	}

	/// <summary>
	/// Gets or sets a value that indicates whether a column header displays text (column name).
	/// </summary>
	[Description("Gets or sets a value that indicates whether a column header displays text (column name).")]
	[DefaultValue(true)]
	public bool ShowText
	{
		get
		{
			return m_info.ShowText;
		}
		set
		{
			ColumnInfo colInfo = m_info;
			if (value != colInfo.ShowText)
			{
				colInfo.ShowText = value;
				m_info.Changed = true;

				PropertyChangedEventArgs ev = new PropertyChangedEventArgs("ShowText");
				OnPropertyChanged(ev);
			}
		}
	}

	/// <summary>
	/// Gets or sets column name.
	/// </summary>
	[Description("Gets or sets column name.")]
	public string ColumnName
	{
		get
		{
			// A null stored name falls back to the DataColumn caption; an empty string does not
			// fall back.
			if (m_info.Name == null && m_dataColumn != null)
			{
				String tmp = m_dataColumn.Caption;
				GC.KeepAlive(this);
				return tmp;
			}
			GC.KeepAlive(this);
			return m_info.Name;
		}
		// When bound, the name lives in the DataColumn caption and the stored Name is left
		// untouched.
		set
		{
			if (m_dataColumn != null)
			{
				if (m_dataColumn.Caption != value)
					m_dataColumn.Caption = value;
				else
					return;
			}
			else
			{
				if (value == m_info.Name)
					return;
				else
					m_info.Name = value;
			}

			PropertyChangedEventArgs ev = new PropertyChangedEventArgs("ColumnName");
			OnPropertyChanged(ev);

			// Changed is set after listeners are notified, so handlers still see the previous
			// Changed value.
			m_info.Changed = true;
		}
	}

	int defaultWidth = DefaultColumnWidth;
	/// <summary>
	/// Gets or sets default column width.
	/// </summary>
	[Description("Gets or sets default column width.")]
	[DefaultValue(64)]
	public int DefaultWidth
	{
		get
		{
			return defaultWidth;
		}
		set
		{
			defaultWidth = value;
		}
	}

	[Browsable(false)]
	public int ExtraWidth
	{
		get
		{
			int nAddWidth = 0;
			if (ParentGrid != null)
			{
				if ( ParentGrid.GridControlData != null &&
					ParentGrid.GridControlData.IsGroupMode && ParentGrid.GridControlData.MaxGroupLevel> 0)
				{
					// extra width is added to the first visible column ONLY
					GridColumn c = ParentGrid.GetNextVisibleColumn(null, true);
					if (c == this)
					{
						// in any 'group by' mode, first visible column calculates
						// extra width, because all columns can hide, and if they do,
						// extra width can't be calculated (groupby column can hide,
						// grouped item can hide, level width can be 0, visible column
						// can be ar index 1 but if others are invisible, grid will
						// return first visible as visible(and = index 0)
						int extraOffet = ParentGrid.GridControlData.MaxGroupLevel * GridControl.LevelOffset;
						nAddWidth = ParentGrid.ExtraOffsetInGroupMode + extraOffet;
					}
				}
			}

			GC.KeepAlive(this);
			return nAddWidth;
		}
	}

	/// <summary>
	/// Gets or sets column width.
	/// </summary>
	/// <value>Column width.</value>
	[Description("Gets or sets column width.")]
	[DefaultValue(64)]
	public int Width
	{
		get
		{
			ColumnInfo colinfo=this.m_info;
			// The reported width includes the group-mode indent, while m_info.Width stores it
			// without.
			return ExtraWidth + colinfo.Width;
		}
		set
		{
			// The incoming value includes extra width but is compared with the stored width
			// without it, so in group mode an unchanged value can still pass this check.
			if (value != m_info.Width)
			{
				SetWidth(value);

				PropertyChangedEventArgs ev = new PropertyChangedEventArgs("Width");
				OnPropertyChanged(ev);

				m_info.Changed = true;
			}
		}
	}

	/// <summary>
	/// Gets or sets a value that indicates whether frozen column is set.
	/// </summary>
	[Browsable(false)]
	[DefaultValue(false)]
	public bool IsFrozen
	{
		get
		{
			return m_isFrozen;
		}
		set
		{
			if (m_isFrozen != value)
			{
				m_isFrozen = value;

				PropertyChangedEventArgs ev = new PropertyChangedEventArgs("IsFrozen");
				OnPropertyChanged(ev);
			}
		}
	}

	/// <summary>
	/// Gets or sets minimal column width.
	/// </summary>
	/// <value>Minimal column width.</value>
	[Description("Gets or sets minimal column width.")]
	[DefaultValue(20)]
	public int MinWidth
	{
		get
		{
			// The minimum also includes the extra width, to match the Width getter.
			return ExtraWidth + m_minWidth;
		}
		set
		{
			// Negative minimums are clamped to zero.
			if (value < 0)
			{
				value = 0;
			}

			if (value != m_minWidth)
			{
				m_minWidth = value;

				int	nActualMinWidth = m_minWidth;
				// Compares the full width with the bare minimum; raising Width goes through
				// SetWidth, which clamps to the full MinWidth.
				if (Width < nActualMinWidth)
				{
					Width = nActualMinWidth;
				}
			}
		}
	}

	/// <summary>
	/// Gets or sets value that indicates whether Preview Pane text can begin from this column.
	/// </summary>
	[Description("Gets or sets value that indicates whether Preview Pane text can begin from this column.")]
	[DefaultValue(true)]
	public bool CanBeginPreview
	{
		get
		{
			return m_canBeginPreview;
		}
		set
		{
			if (value != m_canBeginPreview)
			{
				m_canBeginPreview = value;
				PropertyChangedEventArgs ev = new PropertyChangedEventArgs("CanBeginPreview");
				OnPropertyChanged(ev);
			}
		}
	}

	[Browsable(false)]
	public GridCellVisualStyle VisualStyle
	{
		get
		{
			// An index of -1 means no shared style; an index past the end of the collection also
			// falls back to the column's own style.
			if (m_visualStyleIndex != -1)
			{
				int visualStyleIndex = m_visualStyleIndex;
				// ParentGrid must be set whenever the index is not -1, or this throws.
				if (visualStyleIndex < ParentGrid.GridVisualStyle.VisualStylesCollection.Count)
				{
					GridCellVisualStyle styl = (GridCellVisualStyle)ParentGrid.GridVisualStyle.VisualStylesCollection[visualStyleIndex];
					GC.KeepAlive(this);
					return styl;
				}
			}

			return m_info.VisualStyle;
		}
		set
		{
			ColumnInfo colInfo = m_info;
			if (value != colInfo.VisualStyle)
			{
				colInfo.VisualStyle = value;
				m_info.Changed = true;

				PropertyChangedEventArgs ev = new PropertyChangedEventArgs("VisualStyle");
				OnPropertyChanged(ev);
			}
		}
	}

	public bool ShouldSerializeVisualStyle()
	{
		return false;
	}

	[Description("")]
	[Editor(typeof(VisualStyleIndexEditor), typeof(UITypeEditor))]
	[DefaultValue(-1)]
	public int VisualStyleIndex
	{
		get
		{
			return m_visualStyleIndex;
		}
		set
		{
			// Changing the index raises no notification and does not set Changed.
			m_visualStyleIndex = value;
		}
	}

	[DefaultValue(false)]
	[Description("")]
	public bool EnableFilter
	{
		get
		{
			return m_enableFilter;
		}
		set
		{
			if (value != m_enableFilter)
			{
				m_enableFilter = value;
				PropertyChangedEventArgs ev = new PropertyChangedEventArgs("EnableFilter");
				OnPropertyChanged(ev);
			}
		}
	}

	[Description("Gets or sets a value that specifies type of item data in a column.")]
	public GridDataType DataType
	{
		get
		{
			DataColumn dataColumn = m_dataColumn;
			if (dataColumn != null)
			{
				Type dataType = dataColumn.DataType;
				// Bool columns always show as check boxes and byte-array columns as images,
				// whatever DataType was set to; other bound types use the stored value.
				if (dataType.Equals(typeof(bool)))
				{
					GC.KeepAlive(this);
					return GridDataType.CheckBox;
				}
				else if (dataType.Name == "Byte[]")
				{
					GC.KeepAlive(this);
					return GridDataType.Image;
				}
			}
			return m_info.DataType;
		}
		// The stored type changes without setting Changed, so it is not flagged for saving.
		set
		{
			ColumnInfo info = m_info;
			if (info.DataType != value)
			{
				info.DataType = value;
				
				PropertyChangedEventArgs	ev = new PropertyChangedEventArgs("DataType");
				OnPropertyChanged(ev);
			}
		}
	}

	/// <summary>
	/// Gets or sets the value that is set by default in new record.
	/// </summary>
	[Description("Gets or sets the value that is set by default in new record.")]
	public object DefaultValue
	{
		get
		{
			DataColumn dataColumn = m_dataColumn;
			if (dataColumn != null)
			{
				object nalue = dataColumn.DefaultValue;
				GC.KeepAlive(this);
				return nalue;
			}
		
			GC.KeepAlive(this);
			return m_defaultValue;
		}

		set
		{
			// When bound, the default goes to the DataColumn, where ADO.NET may convert or reject
			// the value for the column type.
			DataColumn	dataColumn = m_dataColumn;
			if (dataColumn == null)
			{
				m_defaultValue = value;
			}
			else
			{
				dataColumn.DefaultValue = value;
			}
			GC.KeepAlive(this);
		}
	}

	int m_iOffset = 0;
	[Browsable(false)]
	public int Offset
	{
		get
		{
			return m_iOffset;
		}
		set
		{
			m_iOffset = value;
		}
	}

	int m_visibleIndex = 0;
	[Browsable(false)]
	public int VisibleIndex
	{
		get
		{
			return m_visibleIndex;
		}
		set
		{
			m_visibleIndex = value;
		}
	}

	#endregion	// Column properties



	#region Methods

	public int GetPrevWidth()
	{
		return m_prevWidth;
	}

	public int GetWidthNoExtra()
	{
		ColumnInfo colinfo=this.m_info;
		return colinfo.Width;
	}

	public ColumnInfo GetColumnInfo()
	{
		return m_info;
	}

	/// <summary>
	/// Copies values into the existing info object rather than replacing it, so references from
	/// GetColumnInfo stay valid; the copy always marks it Changed.
	/// </summary>
	public void SetColumnInfo(ColumnInfo info)
	{
		m_info.CopyFrom(info);
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Writes the index directly, raising no notification and not setting Changed.
	/// </summary>
	public void SetDataIndex(int index)
	{
		m_info.DataColumnIndex = index;
	}

	public void SetColumnName(string name)
	{
		m_info.Name = name;
	}

	/// <summary>
	/// Sorts this column A -> Z or Z -> A, according to the sortAZ parameter.
	/// </summary>
	/// <param name="sortAZ">
	/// True, if a column should be sorted A -> Z; False if a column should be sorted Z -> A.
	/// </param>
	public void SetSortStatus(bool sortAZ)
	{
		// Clears every sort flag, then sets exactly one direction and keeps the filter bits.
		FilterSortStatus =
			((sortAZ) ? FilterAndSortStatus.SortedAZ : FilterAndSortStatus.SortedZA)
			| (FilterSortStatus & ~(FilterAndSortStatus.Sorted | FilterAndSortStatus.SortedAZ | FilterAndSortStatus.SortedZA));
	}

	public void ClearSortStatus()
	{
		// Clears all sort bits and keeps the filter bits; the cell-colour indicator is reset too.
		FilterSortStatus = FilterSortStatus & ~(FilterAndSortStatus.Sorted | FilterAndSortStatus.SortedAZ | FilterAndSortStatus.SortedZA);
		IndicateSortStatusByCellBkColor = false;
	}

	public object GetServiceEx(Type serviceType)
	{
		return GetService (serviceType);
	}

	public bool ShouldSerializeHighlighted()
	{
		return false;
	}

	public bool ShouldSerializeHighlightedFilterBox()
	{
		return false;
	}

	/// <summary>
	/// Clamps to the minimum including extra width, then stores the width without extra, so the
	/// stored value is at least m_minWidth. Example: extra 40 and min 20 with input 50 gives a
	/// stored 20.
	/// </summary>
	void SetWidth(int value)
	{
		if (value < MinWidth)
		{
			value = MinWidth;
		}

		// Remembers the old stored width for GetPrevWidth, even when the width does not change.
		m_prevWidth = m_info.Width;

		int extraWidth = ExtraWidth;
		int col_width = value - extraWidth;
		m_info.Width = col_width;
	}

	public bool ShouldSerializeGroupModeBounds()
	{
		return false;
	}

	public bool ShouldSerializeBounds()
	{
		return false;
	}

	#endregion //Methods



	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
	protected virtual void OnPropertyChanged (PropertyChangedEventArgs e)
	{
		raise_PropertyChanged(this, e);
	}

	private PropertyChangedEventHandler PropertyChangedEvent;
	public virtual event PropertyChangedEventHandler PropertyChanged
	{
		// Handlers are added and removed under a lock on this instance.
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			PropertyChangedEvent = (PropertyChangedEventHandler) Delegate.Combine (PropertyChangedEvent, value);
			GC.KeepAlive (this);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			PropertyChangedEvent = (PropertyChangedEventHandler) Delegate.Remove (PropertyChangedEvent, value);
			GC.KeepAlive (this);
		}
	}

	protected virtual void raise_PropertyChanged(object value0, PropertyChangedEventArgs value1)
	{
		// The handler field is read twice, so a handler removed from another thread between the
		// reads can leave a null call.
		if (PropertyChangedEvent != null)
			PropertyChangedEvent(value0, value1);
	}

	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
	[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
	protected override void Dispose(bool A_0)
	{
		// Managed dispose runs PrivDispose, and the base dispose always runs afterward even if it
		// throws.
		if (A_0)
		{
			try
			{
				PrivDispose();
			}
			finally
			{
				base.Dispose (true);
			}
			return;
		}

		base.Dispose (false);
	}
}
