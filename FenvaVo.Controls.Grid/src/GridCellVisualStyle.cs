/*
 * Holds the look of a grid cell: background colour objects and text colours for the normal,
 * selected, highlighted, marked and marked-highlighted states, six border slots, font, alignment,
 * padding, wrap mode, format and height. Each attribute has an unset value (null, Color.Empty,
 * NotSet, Default, Padding.Empty, -1, or a cleared indent flag). Styles are layered: Merge lets a
 * source override whatever it sets, Update fills only what a destination leaves unset, and Clear
 * resets whatever a source sets. At paint time GetStateColors and GetBorderStyleInfo pick the
 * colours and border for the cell's state. GetObjectData writes only set attributes, the
 * serialization constructor reads back only the keys present, and Dispose releases colour and
 * border objects only once Allocate or AutoDestroy has marked them as owned.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using FenvaVo.Controls.Grid.Design;
using FenvaVo.Shared;

namespace FenvaVo.Controls.Grid
{
	/// <summary>
	/// Serializable together with ISerializable means serialization goes through GetObjectData and
	/// the protected constructor rather than copying fields one by one.
	/// </summary>
	[Serializable, TypeConverter(typeof(GridCellVisualStyleConverter))
	,Editor(typeof(GridCellVisualStyleEditor),typeof(System.Drawing.Design.UITypeEditor))]
	public class GridCellVisualStyle: ICloneable, System.Runtime.Serialization.ISerializable
	,System.IDisposable
	{
		#region Fields
		
		/// <summary>
		/// When true, Dispose calls Destroy, which disposes the colour and border objects this
		/// style references. Allocate sets it; both constructors leave it false.
		/// </summary>
		private bool             AutoDestroyF         = false;
		
		/// <summary>
		/// Per-instance id taken from the static counter at construction; the VisualStyleID setter
		/// can later replace it with any value.
		/// </summary>
		private int VisualStyleIDF;
		
		private GridElementColor m_backColor          = null;
		private GridElementColor m_selBackColor       = null;
		private GridElementColor m_highBackColor      = null;
		private GridElementColor m_markBackColor      = null;
		private GridElementColor m_markHighBackColor  = null;
		/// <summary>
		/// Six slots indexed by a CellBorderPosition cast to int; a null or BorderStyle.None slot
		/// counts as unset. The array itself is null after deserialization without borders or after
		/// ClearBorderCellStyle.
		/// </summary>
		private GridCellBorderStyle[] m_borderStyles  = null;
		/// <summary>
		/// True while m_borderStyles is the array this instance made in CreateBorderStyles, rather
		/// than one assigned through CellBorderStyles.
		/// </summary>
		private bool             m_borderStyleCreated = false;
		private int              m_indent             = 0;
		/// <summary>
		/// Distinguishes an explicit indent of 0 from no indent; only a set indent is merged,
		/// cleared and serialized.
		/// </summary>
		private bool             m_isIndentSet        = false;
		private Font             m_font               = null;
		/// <summary>
		/// Static counter shared by every instance: each constructor takes its current value and
		/// then increments it, so the first style created gets id 0.
		/// </summary>
		private static int       m_visualStyleID      = 0;
		
		private GridContentAlignmentFlags m_horzAlign;
		private TextFormatFlags  m_additionalFormatFlags;
		private Color            m_foreColor;
		private Color            m_selForeColor;
		private Color            m_markForeColor;
		private Color            m_highForeColor;
		private Color            m_markHighForeColor;
		private bool             m_substituteBorderStyle;
		private Padding          m_padding;
		private GridTextWrapMode m_wrapMode;
		private IFormatProvider  m_formatProvider;
		private string           m_format;
		/// <summary>
		/// -1 means the height is unset; Merge, Update, Clear, Destroy and serialization all test
		/// for or restore that value.
		/// </summary>
		private int              m_height;
		
		/// <summary>
		/// Backing delegate for VisualStylePropertyChanged; within this class only the Font setter
		/// invokes it.
		/// </summary>
		private PropertyChangedHandler PropertyChangedF = null;
		#endregion Fields

		/// <summary>
		/// The add and remove accessors are marked Synchronized, so subscribing and unsubscribing
		/// lock on this instance and cannot interleave.
		/// </summary>
		public event PropertyChangedHandler VisualStylePropertyChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { PropertyChangedF += value; GC.KeepAlive(this);}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove {  PropertyChangedF -= value;  GC.KeepAlive(this);}
		}

		#region Constructors
		
		public GridCellVisualStyle()
		{
			// Unlike the deserialization constructor, this one always starts with an empty
			// six-slot border array.
			CreateBorderStyles();
			AutoDestroyF = false;
			m_isIndentSet = false;
			// Height starts at -1 rather than 0, so Update and Merge treat it as not specified.
			m_height = -1;
			VisualStyleIDF = m_visualStyleID ++;
		}
		
		protected GridCellVisualStyle(System.Runtime.Serialization.SerializationInfo info, 
		System.Runtime.Serialization.StreamingContext context)
		{
			// Every entry name is collected first because SerializationInfo.GetValue throws for a
			// name that was never written. Each attribute below is read only if its key is
			// present, so an absent key keeps the field's default.
			System.Collections.Specialized.StringCollection propertyNames = new System.Collections.Specialized.StringCollection();
			System.Runtime.Serialization.SerializationInfoEnumerator infoEnum = info.GetEnumerator();
			if (infoEnum.MoveNext())
				do {
				propertyNames.Add(infoEnum.Name);
				}
				while (infoEnum.MoveNext());
			if (propertyNames.Contains("BackColor"))
			{
				GridElementColor col = info.GetValue("BackColor",typeof(GridElementColor)) as GridElementColor;
				if (col != m_backColor)
					m_backColor = col;
			}
			// Goes through the CellBorderStyles setter. If the key is absent the border array
			// stays null, since this constructor never calls CreateBorderStyles.
			if (propertyNames.Contains("CellBorderStyles"))
				CellBorderStyles = info.GetValue("CellBorderStyles",typeof(GridCellBorderStyle[])) as GridCellBorderStyle[];
			if (propertyNames.Contains("ContentAlignment"))
			{
				GridContentAlignmentFlags align = (GridContentAlignmentFlags)info.GetValue("ContentAlignment",
					typeof(GridContentAlignmentFlags));
				m_horzAlign = align;
			}
			if (propertyNames.Contains("AdditionalTextFormatFlags"))
			{
				TextFormatFlags flags = (TextFormatFlags)info.GetValue("AdditionalTextFormatFlags",
					typeof(TextFormatFlags));
				m_additionalFormatFlags = flags;
			}

			if (propertyNames.Contains("Font"))
			{
				Font f = info.GetValue("Font",typeof(Font)) as Font;
				// The stored font is whatever GlobalUtils.CreateClearTypeFont returns for the
				// deserialized font, and that deserialized instance is disposed if not null.
				// Assigning through the property raises VisualStylePropertyChanged, but no handler
				// can be attached yet.
				Font = GlobalUtils.CreateClearTypeFont(f);
				if (f != null)
					f.Dispose();
			}
			if (propertyNames.Contains("ForeColor"))
			{
				Color col = (Color)info.GetValue("ForeColor",typeof(Color));
				m_foreColor = col;
			}
			if (propertyNames.Contains("Format"))
				m_format = info.GetString("Format");
			// A missing Height key yields -1, matching GetObjectData, which writes Height only
			// when it is not -1.
			if (propertyNames.Contains("Height"))
				m_height = info.GetInt32("Height");
			else
				m_height = -1;
			if (propertyNames.Contains("HighlightedBackColor"))
			{
				GridElementColor col = info.GetValue("HighlightedBackColor",typeof(GridElementColor)) as GridElementColor;
				if (col != null)
					m_highBackColor = col;
			}
			if (propertyNames.Contains("HighlightedForeColor"))
			{
				Color col = (Color)info.GetValue("HighlightedForeColor",typeof(Color));
				m_highForeColor = col;
			}
			// The presence of the key, not its value, marks the indent as set, so a stored 0 still
			// counts as explicit.
			if (propertyNames.Contains("Indent"))
			{
				m_indent = info.GetInt32("Indent");
				m_isIndentSet = true;
			}
			if (propertyNames.Contains("MarkBackColor"))
			{
				GridElementColor col = info.GetValue("MarkBackColor",typeof(GridElementColor)) as GridElementColor;
				if (col != m_markBackColor)
					m_markBackColor = col;
			}
			if (propertyNames.Contains("MarkForeColor"))
			{
				Color col = (Color)info.GetValue("MarkForeColor",typeof(Color));
				m_markForeColor = col;
			}
			if (propertyNames.Contains("MarkHighlightedBackColor"))
			{
				GridElementColor col = info.GetValue("MarkHighlightedBackColor",typeof(GridElementColor)) as GridElementColor;
				if (col != null)
					m_markHighBackColor = col;
			}
			if (propertyNames.Contains("MarkHighlightedForeColor"))
			{
				Color col = (Color)info.GetValue("MarkHighlightedForeColor",typeof(Color));
				m_markHighForeColor = col;
			}
			if (propertyNames.Contains("Padding"))
			{
				Padding pad = (Padding)info.GetValue("Padding",typeof(Padding));
				m_padding = pad;
			}
			if (propertyNames.Contains("SelectionBackColor"))
			{
				GridElementColor col = info.GetValue("SelectionBackColor",typeof(GridElementColor)) as GridElementColor;
				if (col != m_selBackColor)
					m_selBackColor = col;
			}
			if (propertyNames.Contains("SelectionForeColor"))
			{
				Color col = (Color)info.GetValue("SelectionForeColor",typeof(Color));
				m_selForeColor = col;
			}
			if (propertyNames.Contains("WrapMode"))
			{
				GridTextWrapMode wmod = (GridTextWrapMode)info.GetValue("WrapMode",typeof(GridTextWrapMode));
				m_wrapMode = wmod;
			}
			if (propertyNames.Contains("SubstituteEmptyBorderStyle"))
				m_substituteBorderStyle = info.GetBoolean("SubstituteEmptyBorderStyle");
			
			// A deserialized style draws a fresh id from the counter; the id is not part of the
			// serialized data.
			VisualStyleIDF = m_visualStyleID ++;
		}
		#endregion Constructors

		#region Properties
		
		public int VisualStyleID
		{
			get { return VisualStyleIDF; }
			set { VisualStyleIDF = value; }
		}

		#endregion Properties

		#region Methods
		
		/// <summary>
		/// Fills every colour field and all six border slots with new objects, and marks this style
		/// to destroy them on Dispose. The border array is created first if it does not exist, as
		/// after deserialization without borders or after ClearBorderCellStyle.
		/// </summary>
		public void Allocate()
		{
			AutoDestroyF = true;
			m_backColor = new GridElementColor();
			m_selBackColor = new GridElementColor();
			m_highBackColor = new GridElementColor();
			m_markBackColor = new GridElementColor();
			m_markHighBackColor = new GridElementColor();
			if (m_borderStyles == null)
				CreateBorderStyles();
			int xx = 0;
			do {
				m_borderStyles[xx] = new GridCellBorderStyle();
				xx++;} while (xx<6);
		}

		public void Destroy()
		{
			int i;
			// Each background is disposed only if its runtime type implements IDisposable; the
			// as-cast yields null for other types and for null fields.
			IDisposable disp = m_backColor as IDisposable;
			if (disp != null)
				disp.Dispose();
			disp = m_selBackColor as IDisposable;
			if (disp != null)
				disp.Dispose();
			disp = m_highBackColor as IDisposable;
			if (disp != null)
				disp.Dispose();
			disp = m_markBackColor as IDisposable;
			if (disp != null)
				disp.Dispose();
			disp = m_markHighBackColor as IDisposable;
			if (disp != null)
				disp.Dispose();
			if (m_borderStyles != null)
			{
				// Border slots are disposed and cleared in place, but the array is kept, so the
				// style still holds six empty slots afterwards.
				i = 0;
				do {
					disp = m_borderStyles[i] as IDisposable;
					if (disp != null)
						disp.Dispose();
					m_borderStyles[i] = null;
					i++;} while (i<6);
			}
			// After this every attribute returns to its unset value, so merges and serialization
			// skip it. m_indent, m_padding and m_substituteBorderStyle keep their values, though
			// the indent stops counting because its flag is cleared.
			m_backColor = null;
			m_selBackColor = null;
			m_highBackColor = null;
			m_markBackColor = null;
			m_markHighBackColor = null;
			m_isIndentSet = false;
			// Assigned through the property, so a non-null font raises VisualStylePropertyChanged;
			// the font object itself is not disposed here.
			Font = null;
			m_wrapMode = GridTextWrapMode.NotSet;
			m_formatProvider = null;
			m_format = null;
			m_horzAlign = GridContentAlignmentFlags.NotSet;
			m_additionalFormatFlags = TextFormatFlags.Default;
			m_foreColor = Color.Empty;
			m_selForeColor = Color.Empty;
			m_markForeColor = Color.Empty;
			m_highForeColor = Color.Empty;
			m_markHighForeColor = Color.Empty;
			m_height = -1;
		}
		
		/// <summary>
		/// Creates six empty slots, one per position index 0 to 5, and records that this instance
		/// made the array.
		/// </summary>
		private void CreateBorderStyles()
		{
			m_borderStyles = new GridCellBorderStyle[6];
			m_borderStyleCreated = true;
		}

		/// <summary>
		/// Owned colour and border objects are destroyed only when AutoDestroy is true. Otherwise
		/// the references are left alone and only an array this instance created is dropped.
		/// </summary>
		private void Dispose2()
		{
			if (AutoDestroyF)
				Destroy();
			if (m_borderStyleCreated)
				m_borderStyles = null;
		}
			
		
		[Browsable(false)]
		public bool AutoDestroy
		{
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
			get { return AutoDestroyF; }
			[param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
			set { AutoDestroyF = value; }
		}

		[Browsable(false)]
		public bool IsBorderStyleEmpty
		{
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
			get 
			{
				// A missing array counts as empty, and so does a slot that is null or holds
				// BorderStyle.None.
				if (m_borderStyles == null)
					return true;
				int i = 0; int istyle = (int)BorderStyle.None;
				// Walks the slots until one holds a real border. For example, with slots 0 to 3
				// null and slot 4 set to a non-None style, i stops at 4 and the getter returns
				// false; it returns true only when i reaches 6.
				while (m_borderStyles[i] == null || (int)m_borderStyles[i].Style == istyle)
				{
					if ((++i) >= 6)
					{
						GC.KeepAlive(this);
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Setting any value, including 0, marks the indent as explicit; only Clear, Destroy or a
		/// new instance clear that flag again.
		/// </summary>
		public int Indent
		{
			get { return m_indent; }
			set
			{
				m_indent = value;
				m_isIndentSet = true;
			}
		}
		
		[Browsable(false)]
		public bool IsIndentSet
		{
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
			get { return m_isIndentSet; }
		}

		[Description("Gets or set background color of element."),
		Category("Element Colors")]
		public GridElementColor BackColor
		{
			get { return m_backColor; }
			set
			{
				// Assigning the current reference is a no-op; null is accepted and leaves the
				// background unset.
				if (value != m_backColor)
					m_backColor = value;
			}
		}

		[Description("Gets or sets background color of element in selected state."),
		Category("Element Colors")]
		public GridElementColor SelectionBackColor
		{
			get { return m_selBackColor; }
			set
			{
				if (value != m_selBackColor)
					m_selBackColor = value;
			}
		}

		[Description("Gets or sets background color of an element in \"marked\" state."),
		Category("Element Colors")]
		public GridElementColor MarkBackColor
		{
			get { return m_markBackColor; }
			set
			{
				if (value != m_markBackColor)
					m_markBackColor = value;
			}
		}

		[Description("Gets or sets background color of highlighted element."),
		Category("Element Colors")]
		public GridElementColor HighlightedBackColor
		{
			get { return m_highBackColor; }
			set
			{
				// Null is ignored, so once set, the highlighted background cannot be unset through
				// this property; among this class's methods only Destroy sets it back to null.
				if (value != null)
					m_highBackColor = value;
			}
		}

		[Description("Gets or sets background color of an element in \"marked\" highlighted state."),
		Category("Element Colors")]
		public GridElementColor MarkHighlightedBackColor
		{
			get { return m_markHighBackColor; }
			set
			{
				// Same rule as HighlightedBackColor: null assignments are dropped.
				if (value != null)
					m_markHighBackColor = value;
			}
		}

		[Description("Gets or sets an array of border styles."),
		Editor(typeof(System.Drawing.Design.UITypeEditor),typeof(System.Drawing.Design.UITypeEditor))]
		public GridCellBorderStyle[] CellBorderStyles
		{
			get { return m_borderStyles; }
			set
			{
				// Null and the current array are ignored. A self-created array is dropped and its
				// flag cleared, so Dispose2 will not null the assigned array, though Destroy still
				// disposes its slots when AutoDestroy is set.
				if (value != null && (value != m_borderStyles))
				{
					if (m_borderStyleCreated)
					{
						m_borderStyles = null;
						m_borderStyleCreated = false;
					}
					m_borderStyles = value;
				}
			}
		}

		[Description("Gets or sets alignment of element content.")]
		public GridContentAlignmentFlags ContentAlignment
		{
			get {return m_horzAlign;}
			set {m_horzAlign = value;}
		}
		
		[Browsable(false)]
		public TextFormatFlags AdditionalTextFormatFlags
		{
			get { return m_additionalFormatFlags; }
			set { m_additionalFormatFlags = value; }
		}

		[Description("Gets or sets text foreground color."),
		Category("Colors")]
		public System.Drawing.Color ForeColor
		{
			get { return m_foreColor; }
			set { m_foreColor = value; }
		}

		[Description("Gets or sets background color of element in selected state."),
		Category("Colors")]
		public System.Drawing.Color SelectionForeColor
		{
			get { return m_selForeColor; }
			set { m_selForeColor = value; }
		}

		[Description("Gets or sets text color of an element in \"marked\" state."),
		Category("Colors")]
		public System.Drawing.Color MarkForeColor
		{
			get { return m_markForeColor; }
			set { m_markForeColor = value; }
		}

		[Description("Gets or sets text color of highlighted element."),
		Category("Colors")]
		public System.Drawing.Color HighlightedForeColor
		{
			get { return m_highForeColor; }
			set { m_highForeColor = value; }
		}

		[Description("Gets or sets text color of an element in \"marked\" highlighted state."),
		Category("Colors")]
		public System.Drawing.Color MarkHighlightedForeColor
		{
			get { return m_markHighForeColor; }
			set { m_markHighForeColor = value; }
		}

		[Description("If border style for one of edges is not set, it's taken from the left border.")]
		public bool SubstituteEmptyBorderStyle
		{
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
			get { return m_substituteBorderStyle; }
			[param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
			set { m_substituteBorderStyle = value; }
		}

		[Description("Gets or sets font used to display text.")]
		public Font Font
		{
			get
			{ 
				return m_font;
			}
			set
			{
				// The event fires only when the assigned reference differs from the stored one.
				if (value != m_font)
				{
					m_font = value;
					// The delegate is copied to a local first, so an unsubscribe between the null
					// check and the call cannot leave it null.
					PropertyChangedHandler handler = PropertyChangedF;
					if (handler != null)
						handler(this, new System.ComponentModel.PropertyChangedEventArgs("Font"));
				}
			}
		}
		
		[Description("Gets or sets element padding.")]
		public Padding Padding
		{
			get {return m_padding;}
			set {m_padding = value;}
		}

		[Description("Gets or sets a value that indicates how the text is wrapped within elements.")]
		public GridTextWrapMode WrapMode
		{
			get { return m_wrapMode; }
			set { m_wrapMode = value; }
		}

		[Description("Gets or sets a format provider used to format data.")]
		public IFormatProvider FormatProvider
		{
			get { return m_formatProvider; }
			set { m_formatProvider = value; }
		}

		[Description("Gets or sets a format string used to format data.")]
		public string Format
		{
			get { return m_format; }
			set { m_format = value; }
		}
		
		[Description("Gets or sets a heigth of element.")]
		public int Height
		{
			get { return m_height; }
			set { m_height = value; }
		}

		/// <summary>
		/// m_format is a composite format string with obj as argument 0. With "{0:N2}" and 3.14159
		/// under the invariant culture the result is "3.14", while a bare "N2" comes back unchanged
		/// as "N2".
		/// </summary>
		public string FormatData(object obj)
		{
			// Null data renders as an empty string whatever format is set.
			if (obj == null)
				return "";
			try
			{
				// The provider is used only together with a format; a provider with no format
				// falls through to ToString.
				if (m_formatProvider != null && m_format != null)
				{
					string fmt = m_format;
					string formatted = string.Format(m_formatProvider,fmt,obj);
					GC.KeepAlive(this);
					return formatted;
				}
				if (m_format != null)
				{
					string formatted = string.Format(m_format,obj);
					GC.KeepAlive(this);
					return formatted;
				}
			}
			catch (System.Exception)
			{
				// If string.Format rejects the format, for example one that refers to {1}, the
				// exception does not escape and the cell shows obj.ToString() instead.
				string fallback = obj.ToString();
				GC.KeepAlive(this);
				return fallback;
			}
			string text = obj.ToString();
			GC.KeepAlive(this);
			return text;
		}
		#endregion Methods

	
		/// <summary>
		/// Builds a deep copy: colour objects, font and border styles are cloned, while the format
		/// provider is shared. The copy gets a new id and AutoDestroy false. Its indent flag is
		/// always set, so a source whose indent is unset yields a copy whose indent value counts as
		/// explicit.
		/// </summary>
		public virtual System.Object Clone() 
		{
			GridCellVisualStyle newElem = new GridCellVisualStyle();
			newElem.m_horzAlign = m_horzAlign;
			newElem.m_additionalFormatFlags = m_additionalFormatFlags;
			newElem.m_indent = m_indent;
			newElem.m_isIndentSet = true;
			if (m_backColor != null)
			{
				GridElementColor col = (GridElementColor)m_backColor.Clone();
				if (col != newElem.m_backColor)
					newElem.m_backColor = col;
			}
			newElem.m_foreColor = m_foreColor;
			if (m_selBackColor != null)
			{
				GridElementColor col = (GridElementColor)m_selBackColor.Clone();
				if (col != newElem.m_selBackColor)
					newElem.m_selBackColor = col;
			}
			newElem.m_selForeColor = m_selForeColor;
			if (m_highBackColor != null)
			{
				GridElementColor col = (GridElementColor)m_highBackColor.Clone();
				if (col != null)
					newElem.m_highBackColor = col;
			}
			newElem.m_highForeColor = m_highForeColor;
			if (m_markBackColor != null)
			{
				GridElementColor col = (GridElementColor)m_markBackColor.Clone();
				if (col != newElem.m_markBackColor)
					newElem.m_markBackColor = col;
			}
			newElem.m_markForeColor = m_markForeColor;
			if (m_markHighBackColor != null)
			{
				GridElementColor col = (GridElementColor)m_markHighBackColor.Clone();
				if (col != null)
					newElem.m_markHighBackColor = col;
			}
			newElem.m_markHighForeColor = m_markHighForeColor;
			Font font;
			if (m_font != null)
				font = (Font)m_font.Clone();
			else
				font = null;
			// Set through the Font property, which raises VisualStylePropertyChanged on the copy,
			// but the new object has no handlers yet.
			newElem.Font = font;
			newElem.m_padding = m_padding;
			newElem.m_wrapMode = m_wrapMode;
			newElem.m_formatProvider = m_formatProvider;
			newElem.m_format = m_format;
			newElem.m_substituteBorderStyle = m_substituteBorderStyle;
			if (m_borderStyles != null)
			{
				// The copied array keeps the source's length and null slots. Assigning it through
				// CellBorderStyles replaces the empty array the constructor made.
				GridCellBorderStyle[] bs = new GridCellBorderStyle[m_borderStyles.Length];
				for (int i=0; i<m_borderStyles.Length; i++)
				{
					GridCellBorderStyle border = m_borderStyles[i];
					if (border != null)
						bs[i] = (GridCellBorderStyle)border.Clone();
				}
				newElem.CellBorderStyles = bs;
			}
			newElem.m_height = m_height;
			GC.KeepAlive(this);
			return newElem;
		}
		
		/// <summary>
		/// Resets each attribute of this style that src sets and leaves the rest. For example, if
		/// src has a ForeColor and a Format but NotSet alignment, this style loses its fore colour
		/// and format but keeps its alignment. src is only read, never modified.
		/// </summary>
		public void Clear(GridCellVisualStyle src)
		{
			if (src.m_horzAlign != GridContentAlignmentFlags.NotSet)
				m_horzAlign = GridContentAlignmentFlags.NotSet;
			if (src.m_additionalFormatFlags != TextFormatFlags.Default)
				m_additionalFormatFlags = TextFormatFlags.Default;
			if (src.m_isIndentSet)
				m_isIndentSet = false;
			// For a background the object is kept and only its StartColor is emptied, and only
			// when both styles have one.
			if (src.m_backColor != null && !src.m_backColor.IsEmpty 
			&& m_backColor != null)
				m_backColor.StartColor = System.Drawing.Color.Empty;
			if (src.m_font != null)
				Font = null;
			if (!src.m_foreColor.IsEmpty)
				m_foreColor = System.Drawing.Color.Empty;
			if (src.m_format != null && src.m_format.Length > 0)
				m_format = null;
			if (src.m_formatProvider != null)
				m_formatProvider = null;
			if (src.m_highBackColor != null && !src.m_highBackColor.IsEmpty 
			&& m_highBackColor != null)
				m_highBackColor.StartColor = System.Drawing.Color.Empty;
			if (!src.m_highForeColor.IsEmpty)
				m_highForeColor = System.Drawing.Color.Empty;
			if (src.m_markBackColor != null && !src.m_markBackColor.IsEmpty 
			&& m_markBackColor != null)
				m_markBackColor.StartColor = System.Drawing.Color.Empty;
			if (!src.m_markForeColor.IsEmpty)
				m_markForeColor = System.Drawing.Color.Empty;
			if (src.m_padding != Padding.Empty)
				m_padding = Padding.Empty;
			if (src.m_wrapMode != GridTextWrapMode.NotSet)
				m_wrapMode = GridTextWrapMode.NotSet;
			if (src.m_height != -1)
				m_height = -1;
		}

		/// <summary>
		/// Overlays src onto this style: every attribute src sets replaces this style's value, and
		/// attributes src leaves unset change nothing here.
		/// </summary>
		public void Merge(GridCellVisualStyle src)
		{
			// Alignment merges per axis. If src sets any horizontal bit, this style's horizontal
			// bits are cleared first, and likewise for vertical; then src's bits are ORed in. So a
			// target with both a horizontal and a vertical choice, merged with a source that sets
			// only a horizontal one, keeps its vertical choice and takes the source's horizontal
			// one.
			if (src.m_horzAlign != GridContentAlignmentFlags.NotSet)
			{
				if ((src.m_horzAlign & GridContentAlignmentFlags.HorzAlignFlags) != 0)
					m_horzAlign &= ~GridContentAlignmentFlags.HorzAlignFlags;
				if ((src.m_horzAlign & GridContentAlignmentFlags.VertAlignFlags) != 0)
					m_horzAlign &= ~GridContentAlignmentFlags.VertAlignFlags;
				m_horzAlign |= src.m_horzAlign;
			}
			// Format flags are ORed, so merging can add flags but never remove any.
			m_additionalFormatFlags |= src.m_additionalFormatFlags; 
			if (src.m_isIndentSet)
			{
				m_indent = src.m_indent;
				m_isIndentSet = true;
			}
			// The background is cloned, whereas the highlighted, marked, marked-highlighted and
			// selection backgrounds below are taken by reference and so stay shared with src.
			if (src.m_backColor != null && !src.m_backColor.IsEmpty)
			{
				GridElementColor col =(GridElementColor)src.m_backColor.Clone();
				if (col != m_backColor)
					m_backColor = col;
			}
			// With no font here, src's font is taken by reference. With fonts on both sides, the
			// result uses src's family and size with the union of both style sets: a bold target
			// merged with an italic source gives src's font in bold italic.
			if (src.m_font != null)
			{
				if (m_font == null)
					Font = src.m_font;
				else
				{
					System.Drawing.FontStyle fstyle = FontStyle.Regular;
					if (m_font.Bold || src.m_font.Bold)
						fstyle =  FontStyle.Bold;
					if (m_font.Italic || src.m_font.Italic)
						fstyle |= FontStyle.Italic;
					if (m_font.Underline || src.m_font.Underline)
						fstyle |=  FontStyle.Underline;
					if (m_font.Strikeout || src.m_font.Strikeout)
						fstyle |= FontStyle.Strikeout;
					Font = new Font(src.m_font,fstyle);
				}
			}
			if (!src.m_foreColor.IsEmpty)
			{
				Color clr = src.m_foreColor;
				m_foreColor = clr;
			}
			if (src.m_format != null && src.m_format.Length > 0)
				m_format = src.m_format;
			if (src.m_formatProvider != null)
				m_formatProvider = src.m_formatProvider;
			if (src.m_highBackColor != null && !src.m_highBackColor.IsEmpty)
			{
				GridElementColor col = src.m_highBackColor;
				if (col != null)
					m_highBackColor = col;
			}
			if (!src.m_highForeColor.IsEmpty)
			{
				Color clr = src.m_highForeColor;
				m_highForeColor = clr;
			}
			if (src.m_markBackColor != null && !src.m_markBackColor.IsEmpty)
			{
				GridElementColor col = src.m_markBackColor;
				if (col != m_markBackColor)
					m_markBackColor = col;
			}
			if (!src.m_markForeColor.IsEmpty)
			{
				Color clr = src.m_markForeColor;
				m_markForeColor = clr;
			}
			if (src.m_markHighBackColor != null && !src.m_markHighBackColor.IsEmpty)
			{
				GridElementColor col = src.m_markHighBackColor;
				if (col != null)
				    m_markHighBackColor = col;
			}
			if (!src.m_markHighForeColor.IsEmpty)
			{
				Color clr = src.m_markHighForeColor;
				m_markHighForeColor = clr;
			}
			if (src.m_padding != Padding.Empty)
			{
				Padding pad = src.m_padding;
				m_padding = pad;
			}
			if (src.m_selBackColor != null && !src.m_selBackColor.IsEmpty)
			{
				GridElementColor col = src.m_selBackColor;
				if (col != m_selBackColor)
					m_selBackColor = col;
			}
			if (!src.m_selForeColor.IsEmpty)
			{
				Color clr = src.m_selForeColor;
				m_selForeColor = clr;
			}
			if (src.m_wrapMode != GridTextWrapMode.NotSet)
				m_wrapMode = src.m_wrapMode;
			int hh = src.m_height;
			if (hh != -1)
				m_height = hh;
			// Borders are offered slot by slot through UpdateBorderCellStyle, so a src border
			// lands only where this style's slot is null or None. Existing borders win, unlike the
			// other attributes.
			if (src.m_borderStyles !=null)
			{
				int i;
				for (i=0; i<6; i++)
				{
					GridCellBorderStyle style = src.m_borderStyles[i];
					if (style != null)
						UpdateBorderCellStyle((CellBorderPosition)i,style);
				}
			}
		}

		/// <summary>
		/// Works the other way round from Merge: this style acts as the defaults for dest, and each
		/// dest attribute still unset takes this style's value while set ones stay. Values are
		/// shared by reference, not cloned.
		/// </summary>
		public void Update(GridCellVisualStyle dest)
		{
			if (dest.m_horzAlign == GridContentAlignmentFlags.NotSet)
				dest.m_horzAlign = m_horzAlign;
			if (dest.m_additionalFormatFlags == TextFormatFlags.Default)
				dest.m_additionalFormatFlags = m_additionalFormatFlags;
			// An unset indent on dest becomes set even when this style's own indent is unset, so
			// afterwards dest always reports IsIndentSet.
			if (!dest.m_isIndentSet)
			{
				dest.m_indent = m_indent;
				dest.m_isIndentSet = true;
			}
			if ((dest.m_backColor == null || dest.m_backColor.IsEmpty) && m_backColor != (dest.m_backColor))
				dest.m_backColor = m_backColor;
			// With no font on dest, dest takes this font by reference, which may be null. With
			// fonts on both sides, dest keeps its family and size and gains any style bits this
			// font adds.
			if (dest.m_font == null)
				dest.Font = m_font;
			else
			{
				if (m_font != null)
				{
					System.Drawing.FontStyle fstyle = FontStyle.Regular;
					if (m_font.Bold || dest.m_font.Bold)
						fstyle =  FontStyle.Bold;
					if (m_font.Italic || dest.m_font.Italic)
						fstyle |= FontStyle.Italic;
					if (m_font.Underline || dest.m_font.Underline)
						fstyle |=  FontStyle.Underline;
					if (m_font.Strikeout || dest.m_font.Strikeout)
						fstyle |= FontStyle.Strikeout;
					dest.Font = new Font(dest.m_font,fstyle);
				}
			}
			if (dest.m_foreColor.IsEmpty)
				dest.m_foreColor = m_foreColor;
			if (dest.m_format == null || dest.m_format.Length == 0)
				dest.m_format = m_format;
			if (dest.m_formatProvider == null)
				dest.m_formatProvider = m_formatProvider;
			if (dest.m_highBackColor == null || dest.m_highBackColor.IsEmpty)
			{
				GridElementColor col = m_highBackColor;
				if (col != null)
					dest.m_highBackColor = col;
			}
			if (dest.m_highForeColor.IsEmpty)
				dest.m_highForeColor = m_highForeColor;
			if ((dest.m_markBackColor == null || dest.m_markBackColor.IsEmpty) && m_markBackColor != (dest.m_markBackColor))
				dest.m_markBackColor = m_markBackColor;
			if (dest.m_markForeColor.IsEmpty)
				dest.m_markForeColor = m_markForeColor;
			if ((dest.m_markHighBackColor == null || dest.m_markHighBackColor.IsEmpty) && m_markHighBackColor != null)
				dest.m_markHighBackColor = m_markHighBackColor;
			if (dest.m_markHighForeColor.IsEmpty)
				dest.m_markHighForeColor = m_markHighForeColor;
			if (dest.m_padding == Padding.Empty)
				dest.m_padding = m_padding; 
			if ((dest.m_selBackColor == null || dest.m_selBackColor.IsEmpty) && m_selBackColor != (dest.m_selBackColor))
				dest.m_selBackColor = m_selBackColor;
			if (dest.m_selForeColor.IsEmpty)
				dest.m_selForeColor = m_selForeColor;
			if (dest.m_wrapMode == GridTextWrapMode.NotSet)
				dest.m_wrapMode = m_wrapMode;
			if (dest.m_height == -1)
				dest.m_height = m_height;
			// Border slots are filled the same way as in Merge: only dest slots that are null or
			// None take this style's border, by reference.
			if (m_borderStyles != null)
			{
				int i;
				for (i = 0; i < 6; i++)
				{
					GridCellBorderStyle cs = m_borderStyles[i];
					if (cs != null)
						dest.UpdateBorderCellStyle((CellBorderPosition)i, cs);
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Fills a slot only if it is empty or None, storing the given object itself rather than a
		/// copy. A null style does nothing, and a missing array is created first.
		/// </summary>
		public void UpdateBorderCellStyle(CellBorderPosition position, GridCellBorderStyle style)
		{
			if (style == null)
				return;
			if (m_borderStyles == null)
				CreateBorderStyles();
			GridCellBorderStyle curStyle = m_borderStyles[(int)position];
			if (curStyle == null || (int)curStyle.Style == (int)BorderStyle.None)
				m_borderStyles[(int)position] = style;
		}

		/// <summary>
		/// Disposes and drops every slot and then the array itself. IsBorderStyleEmpty then reports
		/// true and GetBorderStyleInfo returns false until a border is added again.
		/// </summary>
		public void ClearBorderCellStyle()
		{
			if (m_borderStyles != null)
			{
				int i;
				for (i=0; i<6; i++)
				{
					IDisposable disp = m_borderStyles[i] as IDisposable;
					if (disp != null)
						disp.Dispose();
					m_borderStyles[i] = null;
				}
				m_borderStyles = null;
			}
			m_borderStyleCreated = false;
		}

		public void ClearBorderCellStyle(CellBorderPosition position)
		{
			if (m_borderStyles != null)
			{
				IDisposable disp = m_borderStyles[(int)position] as IDisposable;
				if (disp != null)
					disp.Dispose();
				m_borderStyles[(int)position] = null;
			}
			// When the last real border goes, the whole array is discarded, which also stops
			// GetObjectData from writing CellBorderStyles.
			if (IsBorderStyleEmpty)
			{
				m_borderStyles = null;
				m_borderStyleCreated = false;
			}
		}

		/// <summary>
		/// Unlike UpdateBorderCellStyle, this always overwrites the slot, and it stores a clone of
		/// the given style.
		/// </summary>
		public void CopyBorderCellStyle(CellBorderPosition position, GridCellBorderStyle style)
		{
			if (style != null)
			{
				if (m_borderStyles == null)
					CreateBorderStyles();
				m_borderStyles[(int)position] = (GridCellBorderStyle)style.Clone();
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Copies the border for position into style and returns true, or returns false and leaves
		/// style untouched when there is nothing to draw. With substitute set, an empty or None
		/// slot falls back to slot 0, and if slot 0 is also empty or None the result is false.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
		public bool GetBorderStyleInfo(BorderStyleInfo style, CellBorderPosition position, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool substitute, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool markSelection, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool showSelectedState, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool highlighted)
		{
			GridCellBorderStyle cellStyle;
			if (m_borderStyles == null)
			{
				return false;
			}
			int istyle = (int)BorderStyle.None;
			cellStyle = m_borderStyles[(int)position];
			if (cellStyle == null || (int)cellStyle.Style == istyle)
				{
				if (substitute)
					cellStyle = m_borderStyles[0];
				}
			if (cellStyle != null)
			{
				if ((int)cellStyle.Style != istyle)
				{
					style.Style = cellStyle.Style;
					style.Width = cellStyle.Width;
					// Line colour precedence: the selected state beats marking, and marking beats
					// highlighting; highlighted picks between the two marked colours only when
					// marking applies. For example, showSelectedState false with markSelection and
					// highlighted both true gives MarkHighlightedLineColor.
					if (showSelectedState)
					{
						Color clr = cellStyle.SelectedLineColor;
						style.LineColor = clr;
					}
					else if (markSelection)
					{
						if (highlighted)
						{
							Color clr = cellStyle.MarkHighlightedLineColor;
							style.LineColor = clr;
						}
						else
						{
							Color clr = cellStyle.MarkLineColor;
							style.LineColor = clr;
						}
					}
					else if (highlighted)
					{
						Color clr = cellStyle.HighlightedLineColor;
						style.LineColor = clr;
					}
					else
					{
						Color clr = cellStyle.LineColor;
						style.LineColor = clr;
					}
					GC.KeepAlive(this);
					return true;
				}
			}
			GC.KeepAlive(this);
			return false;
		}

		/// <summary>
		/// Picks the background object and text colour for a cell state, checking selected first,
		/// then marked, then highlighted, then normal. A selected cell that is also highlighted
		/// gets the highlighted colours, not the selection ones. elementColor comes back null when
		/// that state's background is unset.
		/// </summary>
		public void GetStateColors(ref GridElementColor elementColor, ref Color foreColor, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool markSelection, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool showSelectedState, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool highlighted)
		{
			if (showSelectedState)
			{
				if (highlighted)
				{
					elementColor = m_highBackColor;
					Color clr = m_highForeColor;
					foreColor = clr;
				}
				else
				{
					elementColor = m_selBackColor;
					Color clr = m_selForeColor;
					foreColor = clr;
				}
			}
			else if (markSelection)
			{
				if (highlighted)
				{
					elementColor = m_markHighBackColor;
					Color clr = m_markHighForeColor;
					foreColor = clr;
				}
				else
				{
					elementColor = m_markBackColor;
					Color clr = m_markForeColor;
					foreColor = clr;
				}
			}
			else if (highlighted)
			{
				elementColor = m_highBackColor;
				Color clr = m_highForeColor;
				foreColor = clr;
			}
			else
			{
				elementColor = m_backColor;
				Color clr = m_foreColor;
				foreColor = clr;
			}
			// An unset state text colour falls back to ForeColor and then to black, so foreColor
			// is never Empty on return. For example, a marked cell with neither MarkForeColor nor
			// ForeColor is drawn in black.
			if (foreColor.IsEmpty)
			{
				Color clr = m_foreColor;
				foreColor = clr;
				if (foreColor.IsEmpty)
				{
					Color clr2 = Color.Black;
					foreColor = clr2;
				}
			}
			GC.KeepAlive(this);
		}
		
		/// <summary>
		/// Writes only attributes that are set, under the same keys the serialization constructor
		/// looks for, so a round trip restores unset ones as defaults. FormatProvider, AutoDestroy
		/// and VisualStyleID are not written.
		/// </summary>
		public virtual void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
		{
			if (m_backColor != null && !m_backColor.IsEmpty)
				info.AddValue("BackColor", m_backColor, typeof(GridElementColor));
			// The whole array, null slots included, is written only when at least one slot holds a
			// non-None border.
			if (!IsBorderStyleEmpty)
				info.AddValue("CellBorderStyles", m_borderStyles, typeof(GridCellBorderStyle[]));
			if (m_horzAlign != GridContentAlignmentFlags.NotSet)
				info.AddValue("ContentAlignment", m_horzAlign, typeof(GridContentAlignmentFlags));
			if (m_additionalFormatFlags != TextFormatFlags.Default)
				info.AddValue("AdditionalTextFormatFlags", m_additionalFormatFlags, typeof(TextFormatFlags));
			if (m_font != null)
				info.AddValue("Font", m_font, typeof(Font));
			if (!m_foreColor.IsEmpty)
				info.AddValue("ForeColor", m_foreColor);
			if (m_format != null && m_format.Length > 0)
				info.AddValue("Format", (object)m_format);
			if (m_height != -1)
				info.AddValue("Height", m_height);
			if (m_highBackColor != null && !m_highBackColor.IsEmpty)
				info.AddValue("HighlightedBackColor", m_highBackColor, typeof(GridElementColor));
			if (!m_highForeColor.IsEmpty)
				info.AddValue("HighlightedForeColor", m_highForeColor);
			if (m_isIndentSet)
				info.AddValue("Indent", m_indent);
			if (m_markBackColor != null && !m_markBackColor.IsEmpty)
				info.AddValue("MarkBackColor", m_markBackColor, typeof(GridElementColor));
			if (!m_markForeColor.IsEmpty)
				info.AddValue("MarkForeColor", m_markForeColor);
			if (m_markHighBackColor != null && !m_markHighBackColor.IsEmpty)
				info.AddValue("MarkHighlightedBackColor", m_markHighBackColor, typeof(GridElementColor));
			if (!m_markHighForeColor.IsEmpty)
				info.AddValue("MarkHighlightedForeColor", m_markHighForeColor);
			if (m_padding != Padding.Empty)
				info.AddValue("Padding", m_padding);
			if (m_selBackColor != null && !m_selBackColor.IsEmpty)
				info.AddValue("SelectionBackColor", m_selBackColor, typeof(GridElementColor));
			if (!m_selForeColor.IsEmpty)
				info.AddValue("SelectionForeColor", m_selForeColor);
			if (m_wrapMode != GridTextWrapMode.NotSet)
				info.AddValue("WrapMode", m_wrapMode, typeof(GridTextWrapMode));
			if (m_substituteBorderStyle)
				info.AddValue("SubstituteEmptyBorderStyle", m_substituteBorderStyle);
			GC.KeepAlive(this);
		}

		protected virtual void Dispose([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
		// With disposing false nothing is released.
		if (disposing)
		{
			this.Dispose2();
		}
		}
		
		public void Dispose()
		{
		// Goes through the virtual Dispose(bool). A second call finds AutoDestroy still set and
		// runs Destroy again, but over fields that are already null and border slots that are
		// already empty.
		Dispose(true);
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
		}

	} // End of Class GridCellVisualStyle: ICloneable, System.Runtime.Serialization.ISerializable, System.IDisposable
} /* End of namespace FenvaVo.Controls.Grid */
