/*
 * Holds the colors, font, padding and cell visual styles that describe how a grid area is drawn,
 * and carries them through designer editing, binary serialization and copying. The parameterless
 * constructor fills in default colors and builds the expand box and filter button styles. The
 * serialization constructor rebuilds the same fields from the SerializationInfo that GetObjectData
 * writes, falling back to defaults for keys the stored data may lack. Clone builds a default
 * instance and then calls CopyFrom, which deep-copies the seven GridCellVisualStyle members but
 * shares the other reference-type members with the source. GetObjectData, the serialization
 * constructor and CopyFrom each list the fields by hand, so a new field must be added to all three
 * to survive a round trip or a copy.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Collections.Specialized;
using System.Xml.Schema;
using System.Runtime.Serialization;

namespace FenvaVo.Controls.Grid
{
	/// <summary>
	/// Defines visual styles of grid area.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GridVisualStyleDefConverter))]
	public class GridVisualStyleDef : ISerializable, ICloneable
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the GridVisualStyleDef class.
		/// </summary>
		public GridVisualStyleDef()
		{
			// The list starts empty here. CopyFrom only fills it when it is non-null, and
			// VisualStylesCollection has no setter, so this list object stays the one callers see.
			m_cellVisualStyles = new ArrayList();
			// Default padding of 6 for items in the Group Area. The serialization constructor
			// takes the stored value instead and has no fallback for it.
			m_groupAreaPadding = 6;
			m_leftGapColor = Color.FromArgb(253, 238, 201);
			m_regularSelectionColor = Color.FromArgb(179, 200, 232);
			m_inactiveSelectionColor = Color.FromArgb(230, 230, 223);
			// The four-argument FromArgb puts 90 in the alpha channel, so this selection color is
			// partly transparent rather than opaque.
			m_alphaSelectionColor = Color.FromArgb(90, 194, 202, 228);
			m_borderColor = Color.FromArgb(178, 208, 246);
			m_selectionBorderColor = Color.FromArgb(255, 189, 105);
			// ExpandBoxVisualStyle's constructor creates InteriorColor, so its StartColor can be
			// set right away. The serialization constructor repeats this pair of steps when no
			// expand box style is stored.
			m_expandBoxStyle = new ExpandBoxVisualStyle();
			m_expandBoxStyle.InteriorColor.StartColor = Color.FromArgb(176, 200, 240);
			// Both text colors take the system highlight color, the same fallback the
			// serialization constructor uses when their keys are absent.
			m_groupBoxTextColor = SystemColors.Highlight;
			m_hyperlinkColor = SystemColors.Highlight;
			// GridAreaBkColor, GridLineColor, GroupByBoxConnectionLineColor and
			// SortedColumnBackColor are not set here, so they start as Color.Empty. StyleName and
			// GroupBoxFont start as null.
			m_groupBoxBackColor = Color.Empty;
			// The filter button field has no initializer, so without this call FilterButtonStyle
			// would be null.
			InitFilterButtonStyle();
		}
		#endregion

		///<summary>
		///Initializes an instance of the <see cref="GridVisualStyleDef"/> class using serialization.
		///</summary>
		protected GridVisualStyleDef(SerializationInfo info, StreamingContext context)
		{
			// Key names are gathered first because SerializationInfo.GetValue throws when a name
			// is absent. The optional keys further down are read only when they appear in this
			// list.
			StringCollection names = new StringCollection();
			SerializationInfoEnumerator enumerator = info.GetEnumerator();
			// Each stored key is recorded once. With an empty SerializationInfo the list stays
			// empty, and the first required read below then throws.
			if( enumerator.MoveNext() )
			{
				do
				{
					names.Add(enumerator.Name);
				}while(enumerator.MoveNext());
			}
			// The keys from StyleName through PreviewPaneVisualStyle are read unconditionally.
			// Data missing any of them fails with a SerializationException instead of falling back
			// to a default.
			m_styleName = info.GetString("StyleName");
			m_gridAreaBkColor = (Color)info.GetValue("GridAreaBkColor", typeof(Color));
			m_gridLineColor = (Color)info.GetValue("GridLineColor", typeof(Color));
			m_groupByBoxConnectionLineColor = (Color)info.GetValue("GroupByBoxConnectionLineColor", typeof(Color));
			m_leftGapColor = (Color)info.GetValue("LeftGapColor", typeof(Color));
			m_regularSelectionColor = (Color)info.GetValue("RegularSelectionColor", typeof(Color));
			m_inactiveSelectionColor = (Color)info.GetValue("InactiveSelectionColor", typeof(Color));
			m_alphaSelectionColor = (Color)info.GetValue("AlphaSelectionColor", typeof(Color));
			m_groupBoxFont = (Font)info.GetValue("GroupBoxFont", typeof(Font));
			// There is no default of 6 on this path; the stored padding is used as is, including
			// zero or negative values.
			m_groupAreaPadding = info.GetInt32("GroupAreaPadding");
			m_headerVisualStyle = (GridCellVisualStyle)info.GetValue("HeaderVisualStyle", typeof(GridCellVisualStyle));
			m_marginVisualStyle = (GridCellVisualStyle)info.GetValue("MarginVisualStyle", typeof(GridCellVisualStyle));
			m_rowVisualStyle = (GridCellVisualStyle)info.GetValue("RowVisualStyle", typeof(GridCellVisualStyle));
			m_alternateRowVisualStyle = (GridCellVisualStyle)info.GetValue("AlternateRowVisualStyle", typeof(GridCellVisualStyle));
			m_newRowVisualStyle = (GridCellVisualStyle)info.GetValue("NewRowVisualStyle", typeof(GridCellVisualStyle));
			m_groupNodeVisualStyle = (GridCellVisualStyle)info.GetValue("GroupNodeVisualStyle", typeof(GridCellVisualStyle));
			// The select-all style is cast to its own type, matching the type GetObjectData
			// records for this key.
			m_selectAllVisualStyle = (SelectAllCellVisualStyle)info.GetValue("SelectAllVisualStyle", typeof(SelectAllCellVisualStyle));
			m_previewPaneVisualStyle = (GridCellVisualStyle)info.GetValue("PreviewPaneVisualStyle", typeof(GridCellVisualStyle));

			// This constructor does not run the parameterless one. When BorderColor or
			// SelectionBorderColor is absent, that field stays Color.Empty rather than taking the
			// color the other constructor assigns. SortedColumnBackColor is Color.Empty either
			// way.
			if( names.Contains("BorderColor") )
				m_borderColor = (Color)info.GetValue("BorderColor", typeof(Color));

			if( names.Contains("SortedColumnBackColor") )
				m_sortedColumnBackColor = (Color)info.GetValue("SortedColumnBackColor", typeof(Color));

			if( names.Contains("SelectionBorderColor") )
				m_selectionBorderColor = (Color)info.GetValue("SelectionBorderColor", typeof(Color));
			// A stored expand box style is used as deserialized. Otherwise one is built with the
			// same interior start color as the parameterless constructor.
			if( names.Contains("ExpandBoxStyle") )
				m_expandBoxStyle = (ExpandBoxVisualStyle)info.GetValue("ExpandBoxStyle", typeof(ExpandBoxVisualStyle));
			else
			{
				m_expandBoxStyle = new ExpandBoxVisualStyle();
				m_expandBoxStyle.InteriorColor.StartColor = Color.FromArgb(176, 200, 240);
			}

			// When the key is missing, the default gradients from InitFilterButtonStyle are used,
			// so the field is not left null.
			if( names.Contains("FilterButtonStyle") )
				m_filterButtonStyle = (FilterButtonVisualStyle)info.GetValue("FilterButtonStyle", typeof(FilterButtonVisualStyle));
			else
			{
				InitFilterButtonStyle();
			}

			// The deserialized list replaces the field outright; no list is created here first.
			if( names.Contains("VisualStylesCollection") )
				m_cellVisualStyles = (ArrayList)info.GetValue("VisualStylesCollection", typeof(ArrayList));
			else
				m_cellVisualStyles = new ArrayList();
			
			// HyperlinkColor, GroupBoxTextColor and GroupBoxBackColor fall back to the same values
			// the parameterless constructor assigns.
			if( names.Contains("HyperlinkColor") )
				m_hyperlinkColor = (Color)info.GetValue("HyperlinkColor", typeof(Color));
			else
				m_hyperlinkColor = SystemColors.Highlight;

			if( names.Contains("GroupBoxTextColor") )
				m_groupBoxTextColor = (Color)info.GetValue("GroupBoxTextColor", typeof(Color));
			else
				m_groupBoxTextColor = SystemColors.Highlight;

			if( names.Contains("GroupBoxBackColor") )
				m_groupBoxBackColor = (Color)info.GetValue("GroupBoxBackColor", typeof(Color));
			else
				m_groupBoxBackColor = Color.Empty;
		}

		#region Methods
		/// <summary>
		/// Initializes the FilterButtonStyle property. 
		/// </summary>
		public void InitFilterButtonStyle()
		{
			// Replaces the current style with a new instance rather than resetting it in place.
			// Any other definition that shares the old instance through CopyFrom keeps the old
			// colors.
			m_filterButtonStyle = new FilterButtonVisualStyle();

			// FilterButtonVisualStyle's constructor creates both GridElementColor objects. Each
			// gets a two-color gradient, with Angle 90 for the plain highlight and 45 for a marked
			// column.
			m_filterButtonStyle.HighlightedColor.StartColor = Color.FromArgb(221, 224, 227);
			m_filterButtonStyle.HighlightedColor.EndColor = Color.FromArgb(189, 198, 210);
			m_filterButtonStyle.HighlightedColor.Angle = 90f;

			m_filterButtonStyle.HighlightedColorForMarkedColumn.StartColor = Color.FromArgb(254, 210, 137);
			m_filterButtonStyle.HighlightedColorForMarkedColumn.EndColor = Color.FromArgb(243, 146, 58);
			m_filterButtonStyle.HighlightedColorForMarkedColumn.Angle = 45f;
		} 
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the name of the Visual Style.
		/// </summary>
		[Category("Common")]
		public string StyleName
		{
			// StyleName is null unless it is set or restored from serialized data, and CopyFrom
			// carries it over unchanged.
			get
			{
				return m_styleName;
			}
			set
			{
				m_styleName = value;
			}
		}
		#region Colors
		/// <summary>
		/// Specifies background color of grid area.
		/// </summary>
		[Category("Grid Colors"),
		Description("Specifies background color of grid area.")]
		public Color GridAreaBkColor
		{
			get
			{
				return m_gridAreaBkColor;
			}
			// Like the other setters in this class, this stores the value with no validation and
			// raises no event.
			set
			{
				m_gridAreaBkColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the color of Grid vertical and horizontal lines. 
		/// </summary>
		[Category("Grid Colors"),
		Description("Gets or sets the color of Grid vertical and horizontal lines.")]
		public Color GridLineColor
		{
			get
			{
				return m_gridLineColor;
			}
			set
			{
				m_gridLineColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the color of lines used to display connectors between group items in the Group area. 
		/// </summary>
		[Category("Grid Colors"),
		Description("Gets or sets the color of lines used to display connectors between group items in the Group area.")]
		public Color GroupByBoxConnectionLineColor
		{
			get
			{
				return m_groupByBoxConnectionLineColor;
			}
			set
			{
				m_groupByBoxConnectionLineColor = value;
			}
		}

		/// <summary>
		/// Specifies color to fill the space between cells that shifted right in the group mode and the left margin. 
		/// </summary>
		[Category("Grid Colors"),
		Description("Specifies color to fill the space between cells that shifted right in the group mode and the left margin.")]
		public Color LeftGapColor
		{
			get
			{
				return m_leftGapColor;
			}
			set
			{
				m_leftGapColor = value;
			}
		}

		/// <summary>
		/// Gets or sets a color of regular selection.
		/// </summary>
		[Category("Grid Colors"),
		Description("Gets or sets a color of regular selection.")]
		public Color RegularSelectionColor
		{
			get
			{
				return m_regularSelectionColor;
			}
			set
			{
				m_regularSelectionColor = value;
			}
		}

		/// <summary>
		/// Specifies color of selection when Grid control is not active (not focused). 
		/// </summary>
		[Category("Grid Colors"),
		Description("Specifies color of selection when Grid control is not active (not focused).")]
		public Color InactiveSelectionColor
		{
			get
			{
				return m_inactiveSelectionColor;
			}
			set
			{
				m_inactiveSelectionColor = value;
			}
		}

		/// <summary>
		/// Specifies the color to display selection if SelectionFillStyle is GridSelectionFillStyle.AlphaBlended.
		/// </summary>
		[Category("Grid Colors"),
		Description("Specifies the color to display selection if SelectionFillStyle is GridSelectionFillStyle.AlphaBlended."),
		Editor(typeof(GridColorEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Color AlphaSelectionColor
		{
			get
			{
				return m_alphaSelectionColor;
			}
			// The alpha channel of the assigned color is kept as given; the default uses 90.
			set
			{
				m_alphaSelectionColor = value;
			}
		}

		/// <summary>
		/// Gets or sets a color of selection border.
		/// </summary>
		[Category("Grid Colors"),
		Description("Gets or sets a color of selection border.")]
		public Color SelectionBorderColor
		{
			get
			{
				return m_selectionBorderColor;
			}
			set
			{
				m_selectionBorderColor = value;
			}
		}

		/// <summary>
		/// Specifies color of hyperlink text.
		/// </summary>
		[Category("Grid Colors"),
		Description("Specifies color of hyperlink text.")]
		public Color HyperlinkColor
		{
			get
			{
				return m_hyperlinkColor;
			}
			set
			{
				m_hyperlinkColor = value;
			}
		}

		/// <summary>
		/// Specifies color of text in the Group By box.
		/// </summary>
		[Category("Grid Colors"),
		Description("Specifies color of text in the Group By box.")]
		public Color GroupBoxTextColor
		{
			get
			{
				return m_groupBoxTextColor;
			}
			set
			{
				m_groupBoxTextColor = value;
			}
		}

		/// <summary>
		/// Specifies back color of the Group By box.
		/// </summary>
		[Category("Grid Colors"),
		Description("Specifies back color of the Group By box.")]
		public Color GroupBoxBackColor
		{
			get
			{
				return m_groupBoxBackColor;
			}
			set
			{
				m_groupBoxBackColor = value;
			}
		}
		#endregion
		#region Other layout properties
		/// <summary>
		/// Specifies the font to draw default text in the Group By box.
		/// </summary>
		[Category("Common"),
		Description("Specifies the font to draw default text in the Group By box.")]
		public Font GroupBoxFont
		{
			get
			{
				return m_groupBoxFont;
			}
			// The Font is stored by reference and CopyFrom shares it too, so disposing it affects
			// every definition copied from this one.
			set
			{
				m_groupBoxFont = value;
			}
		}

		/// <summary>
		/// Gets or sets padding of items dropped on the Group Area.
		/// </summary>
		[Category("Common"),
		Description("Gets or sets padding of items dropped on the Group Area.")]
		public int GroupAreaPadding
		{
			get
			{
				return m_groupAreaPadding;
			}
			set
			{
				// Any int is accepted here, including zero or negative values.
				m_groupAreaPadding = value;
			}
		}

		/// <summary>
		/// Specifies the Grid border color.
		/// </summary>
		[Category("Common"),
		Description("Specifies the Grid border color.")]
		public Color BorderColor
		{
			get
			{
				return m_borderColor;
			}
			set
			{
				m_borderColor = value;
			}
		}

		/// <summary>
		/// Gets or sets a color that is used to fill background of cells in sorted column.
		/// </summary>
		[Category("Common"),
		Description("Gets or sets a color that is used to fill background of cells in sorted column.")]
		public Color SortedColumnBackColor
		{
			get
			{
				return m_sortedColumnBackColor;
			}
			set
			{
				m_sortedColumnBackColor = value;
			}
		}

		#endregion
		#region Visual styles

		#region HeaderVisualStyle
		/// <summary>
		/// Defines Visual Style of header items.
		/// </summary>
		[Category("Visual Style"),
		Description("Defines Visual Style of header items.")]
		[Editor(typeof(FenvaVo.Controls.Grid.Design.GridCellVisualStyleEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public GridCellVisualStyle HeaderVisualStyle
		{
			get
			{
				return m_headerVisualStyle;
			}
			// Null is accepted here. However, CopyFrom calls Clone on each of the seven cell
			// styles of its source, so a null one makes copying or cloning this definition throw.
			set
			{
				m_headerVisualStyle = value;
			}
		}
		#endregion

		#region MarginVisualStyle
		/// <summary>
		/// Gets or sets Visual Style of left margin (row headers).
		/// </summary>
		[Category("Visual Style"),
		Description("Gets or sets Visual Style of left margin (row headers).")]
		[Editor(typeof(FenvaVo.Controls.Grid.Design.GridCellVisualStyleEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public GridCellVisualStyle MarginVisualStyle
		{
			get
			{
				return m_marginVisualStyle;
			}
			set
			{
				m_marginVisualStyle = value;
			}
		}
		#endregion

		#region RowVisualStyle
		/// <summary>
		/// Gets or sets Visual Style for rows.
		/// </summary>
		[Category("Visual Style"),
		Description("Gets or sets Visual Style for rows.")]
		[Editor(typeof(FenvaVo.Controls.Grid.Design.GridCellVisualStyleEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public GridCellVisualStyle RowVisualStyle
		{
			get
			{
				return m_rowVisualStyle;
			}
			set
			{
				m_rowVisualStyle = value;
			}
		}
		#endregion

		#region AlternateRowVisualStyle
		/// <summary>
		/// Specifies visual style for alternate rows (non-even rows).
		/// </summary>
		[Category("Visual Style"),
		Description("Specifies visual style for alternate rows (non-even rows).")]
		[Editor(typeof(FenvaVo.Controls.Grid.Design.GridCellVisualStyleEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public GridCellVisualStyle AlternateRowVisualStyle
		{
			get
			{
				return m_alternateRowVisualStyle;
			}
			set
			{
				m_alternateRowVisualStyle = value;
			}
		}
		#endregion

		#region NewRowVisualStyle
		/// <summary>
		/// Like the other GridCellVisualStyle properties, this one is deep-copied by CopyFrom and
		/// is a required key in serialized data.
		/// </summary>
		[Category("Visual Style"),
		Description("")]
		[Editor(typeof(FenvaVo.Controls.Grid.Design.GridCellVisualStyleEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public GridCellVisualStyle NewRowVisualStyle
		{
			get
			{
				return m_newRowVisualStyle;
			}
			set
			{
				m_newRowVisualStyle = value;
			}
		}
		#endregion
        
		#region GroupNodeVisualStyle
		/// <summary>
		/// Gets or sets definition of visual style for "group" rows.
		/// </summary>
		[Category("Visual Style"),
		Description("Gets or sets definition of visual style for \"group\" rows.")]
		[Editor(typeof(FenvaVo.Controls.Grid.Design.GridCellVisualStyleEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public GridCellVisualStyle GroupNodeVisualStyle
		{
			get
			{
				return m_groupNodeVisualStyle;
			}
			set
			{
				m_groupNodeVisualStyle = value;
			}
		}
		#endregion

		#region PreviewPaneVisualStyle
		/// <summary>
		/// Gets or sets Visual Style of preview pane.
		/// </summary>
		[Category("Visual Style"),
		Description("Gets or sets Visual Style of preview pane.")]
		[Editor(typeof(FenvaVo.Controls.Grid.Design.GridCellVisualStyleEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public GridCellVisualStyle PreviewPaneVisualStyle
		{
			get
			{
				return m_previewPaneVisualStyle;
			}
			set
			{
				m_previewPaneVisualStyle = value;
			}
		}
		#endregion

		#region SelectAllVisualStyle
		/// <summary>
		/// Gets or sets Visual Style of "Select All" area. 
		/// </summary>
		[Category("Visual Style"),
		Description("Gets or sets Visual Style of \"Select All\" area. ")]
		public SelectAllCellVisualStyle SelectAllVisualStyle
		{
			get
			{
				return m_selectAllVisualStyle;
			}
			// Assigning a new instance here stops this definition from sharing the select-all
			// style it may have received through CopyFrom.
			set
			{
				m_selectAllVisualStyle = value;
			}
		}
		#endregion
		
		#region ExpandBoxStyle
		[Category("Visual Style"),
		Description("")]
		public ExpandBoxVisualStyle ExpandBoxStyle
		{
			get
			{
				return m_expandBoxStyle;
			}
			set
			{
				m_expandBoxStyle = value;
			}
		}
		#endregion

		#region FilterButtonStyle
		/// <summary>
		/// Specifies visual style of filter button.
		/// </summary>
		[Category("Visual Style"),
		Description("Specifies visual style of filter button.")]
		public FilterButtonVisualStyle FilterButtonStyle
		{
			get
			{
				return m_filterButtonStyle;
			}
			set
			{
				m_filterButtonStyle = value;
			}
		}
		#endregion

		#region VisualStylesCollection
		/// <summary>
		/// The list is read-only and hidden from designer code serialization, so it is edited in
		/// place through the collection editor. Binary serialization still writes it under the
		/// VisualStylesCollection key.
		/// </summary>
		[Category("Custom Cell Visual Styles"),
		Description(""),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Editor(typeof(FenvaVo.Controls.Grid.Design.VisualStylesCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public ArrayList VisualStylesCollection
		{
			get
			{
				return m_cellVisualStyles;
			}
		}
		#endregion
		#endregion Visual Styles
		#endregion


		#region Methods
		#region GetObjectData
		/// <summary>
		/// Implements the serialization process.
		/// </summary>
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Each key is written unconditionally, and its name must match the string the
			// serialization constructor reads. Renaming one on either side breaks reading of data
			// written by the other.
			info.AddValue("StyleName", m_styleName);
			info.AddValue("GridAreaBkColor", m_gridAreaBkColor, typeof(Color));
			info.AddValue("GridLineColor", m_gridLineColor, typeof(Color));
			info.AddValue("GroupByBoxConnectionLineColor", m_groupByBoxConnectionLineColor, typeof(Color));
			info.AddValue("LeftGapColor", m_leftGapColor, typeof(Color));
			info.AddValue("RegularSelectionColor", m_regularSelectionColor, typeof(Color));
			info.AddValue("InactiveSelectionColor", m_inactiveSelectionColor, typeof(Color));
			info.AddValue("AlphaSelectionColor", m_alphaSelectionColor, typeof(Color));
			info.AddValue("GroupBoxFont", m_groupBoxFont, typeof(Font));
			info.AddValue("GroupAreaPadding", m_groupAreaPadding);
			info.AddValue("HeaderVisualStyle", m_headerVisualStyle, typeof(GridCellVisualStyle));
			info.AddValue("MarginVisualStyle", m_marginVisualStyle, typeof(GridCellVisualStyle));
			info.AddValue("RowVisualStyle", m_rowVisualStyle, typeof(GridCellVisualStyle));
			info.AddValue("AlternateRowVisualStyle", m_alternateRowVisualStyle, typeof(GridCellVisualStyle));
			info.AddValue("NewRowVisualStyle", m_newRowVisualStyle, typeof(GridCellVisualStyle));
			info.AddValue("GroupNodeVisualStyle", m_groupNodeVisualStyle, typeof(GridCellVisualStyle));
			info.AddValue("PreviewPaneVisualStyle", m_previewPaneVisualStyle, typeof(GridCellVisualStyle));
			info.AddValue("SelectAllVisualStyle", m_selectAllVisualStyle, typeof(SelectAllCellVisualStyle));
			// From here on, the keys are the ones the serialization constructor treats as
			// optional, so data lacking them still loads with fallback values.
			info.AddValue("BorderColor", m_borderColor, typeof(Color));
			info.AddValue("SelectionBorderColor", m_selectionBorderColor, typeof(Color));
			info.AddValue("SortedColumnBackColor", m_sortedColumnBackColor, typeof(Color));

			info.AddValue("ExpandBoxStyle", m_expandBoxStyle, typeof(ExpandBoxVisualStyle));
			info.AddValue("FilterButtonStyle", m_filterButtonStyle, typeof(FilterButtonVisualStyle));

			// The list is written as a whole, so each item in it must itself be serializable for
			// serialization to succeed.
			info.AddValue("VisualStylesCollection", m_cellVisualStyles, typeof(ArrayList));
			info.AddValue("HyperlinkColor", m_hyperlinkColor, typeof(Color));
			info.AddValue("GroupBoxTextColor", m_groupBoxTextColor, typeof(Color));
			info.AddValue("GroupBoxBackColor", m_groupBoxBackColor, typeof(Color));
		} 
		#endregion

		/// <summary>
		/// Creates a copy of itself.
		/// </summary>
		public virtual object Clone()
		{
			// Starts from a default instance, so any field CopyFrom does not touch keeps its
			// constructor default in the clone.
			GridVisualStyleDef clonedGridVisualStyle = new GridVisualStyleDef();
			// CopyFrom then overwrites every field it assigns, and it clears and refills the new
			// instance's own list.
			clonedGridVisualStyle.CopyFrom(this);
			return clonedGridVisualStyle;
		}

		/// <summary>
		/// Copies properties from another grid visual style definition.
		/// </summary>
		public void CopyFrom(GridVisualStyleDef src)
		{
			// src must be non-null. Fields are read directly, so only the fields declared in this
			// class are copied, even when src is a derived type.
			m_styleName = src.m_styleName;

			// Color is a struct, so these assignments give independent copies.
			m_gridAreaBkColor = src.m_gridAreaBkColor;
			m_gridLineColor = src.m_gridLineColor;
			m_groupByBoxConnectionLineColor = src.m_groupByBoxConnectionLineColor;
			m_leftGapColor = src.m_leftGapColor;
			m_regularSelectionColor = src.m_regularSelectionColor;
			m_inactiveSelectionColor = src.m_inactiveSelectionColor;
			m_alphaSelectionColor = src.m_alphaSelectionColor;
			m_selectionBorderColor = src.m_selectionBorderColor;

			// The font is shared by reference, not duplicated.
			m_groupBoxFont = src.m_groupBoxFont;
			m_groupAreaPadding = src.m_groupAreaPadding;
			m_borderColor = src.m_borderColor;
			m_sortedColumnBackColor = src.m_sortedColumnBackColor;
			m_hyperlinkColor = src.m_hyperlinkColor;
			m_groupBoxTextColor = src.m_groupBoxTextColor;
			m_groupBoxBackColor = src.m_groupBoxBackColor;

			// Each of the seven cell styles is cloned, so edits to the copy's header, row or other
			// cell styles do not reach src.
			m_headerVisualStyle = (GridCellVisualStyle)src.m_headerVisualStyle.Clone();
			m_marginVisualStyle = (GridCellVisualStyle)src.m_marginVisualStyle.Clone();
			m_rowVisualStyle = (GridCellVisualStyle)src.m_rowVisualStyle.Clone();
			m_alternateRowVisualStyle = (GridCellVisualStyle)src.m_alternateRowVisualStyle.Clone();
			m_newRowVisualStyle = (GridCellVisualStyle)src.m_newRowVisualStyle.Clone();
			m_groupNodeVisualStyle = (GridCellVisualStyle)src.m_groupNodeVisualStyle.Clone();
			m_previewPaneVisualStyle = (GridCellVisualStyle)src.m_previewPaneVisualStyle.Clone();
			// The select-all, expand box and filter button styles are shared by reference, so
			// editing them through either definition changes both.
			m_selectAllVisualStyle = src.m_selectAllVisualStyle;
			m_expandBoxStyle = src.m_expandBoxStyle;
			m_filterButtonStyle = src.m_filterButtonStyle;

			// The existing list is cleared and refilled rather than replaced, so anyone holding
			// the VisualStylesCollection reference sees the new contents. If either list is null,
			// this list is left as it was.
			if( m_cellVisualStyles != null && src.m_cellVisualStyles != null )
			{
				m_cellVisualStyles.Clear();
				// Items are added by reference, so both definitions share the same objects. For
				// example, a source list of three items leaves this list holding exactly those
				// three objects, whatever it held before.
				for( int i=0; i < src.m_cellVisualStyles.Count; i++ )
				{					
					m_cellVisualStyles.Add( src.m_cellVisualStyles[i] );
				}
			}
		}

		#endregion
		#region Data members
		/// <summary>
		/// Created by the parameterless constructor or taken from the stream by the serialization
		/// constructor. Later it is only cleared and refilled, by CopyFrom.
		/// </summary>
		private ArrayList m_cellVisualStyles;
		private string	m_styleName;
		private Color	m_gridAreaBkColor;
		private Color	m_gridLineColor;
		private Color	m_groupByBoxConnectionLineColor;
		private Color	m_leftGapColor;
		private Color	m_regularSelectionColor;
		private Color	m_inactiveSelectionColor;
		private Color	m_alphaSelectionColor;
		private Color	m_selectionBorderColor;
		private Font	m_groupBoxFont;
		private int		m_groupAreaPadding;
		private Color	m_borderColor;
		private Color	m_sortedColumnBackColor;
		/// <summary>
		/// These initializers run before either constructor body, so the cell and select-all styles
		/// always start as fresh instances. The serialization constructor and CopyFrom may then
		/// replace them.
		/// </summary>
		private GridCellVisualStyle	m_headerVisualStyle    = new GridCellVisualStyle();
		private GridCellVisualStyle	m_marginVisualStyle    = new GridCellVisualStyle();
		private GridCellVisualStyle	m_rowVisualStyle       = new GridCellVisualStyle();
		private GridCellVisualStyle	m_alternateRowVisualStyle = new GridCellVisualStyle();
		private GridCellVisualStyle	m_newRowVisualStyle    = new GridCellVisualStyle();
		private GridCellVisualStyle m_groupNodeVisualStyle = new GridCellVisualStyle();
		private GridCellVisualStyle m_previewPaneVisualStyle = new GridCellVisualStyle();
		private SelectAllCellVisualStyle m_selectAllVisualStyle = new SelectAllCellVisualStyle();
		/// <summary>
		/// These two have no initializer and are assigned in both constructors.
		/// </summary>
		private ExpandBoxVisualStyle m_expandBoxStyle;
		private FilterButtonVisualStyle m_filterButtonStyle;
		private Color m_hyperlinkColor;
		private Color m_groupBoxTextColor;
		private Color m_groupBoxBackColor;
		#endregion Data members		
	}
}
