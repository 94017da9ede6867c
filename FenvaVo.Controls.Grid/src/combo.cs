/*
 * Defines the value objects that grid cells hold for their editors: combo option lists,
 * image-and-text pairs, masked text, date/time picker settings, spin box settings, image list
 * selections and cell border styles. Most override ToString to give the text a cell shows. The
 * date, spin box and image list types implement CompareTo to order by their own value, and they
 * fall back to comparing display strings against other types. GridCellBorderStyle serializes
 * itself, writing only values that differ from their defaults and restoring the defaults for
 * absent entries.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Runtime.CompilerServices;

using System.Collections.Specialized;
using System.Data;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Soap;
using System.Drawing.Design;

using FenvaVo.Visualization;

using FenvaVo.Controls.Shared;

namespace FenvaVo.Controls.Grid
{
		[Serializable()] public class GridOptionItem 
		{
			/// <summary>
			/// OptionalField lets streams written without these fields still deserialize, leaving
			/// them null.
			/// </summary>
			[OptionalField]
			public string ItemText;
			[OptionalField]
			public object ItemData;
			public GridOptionItem() 
			{
			}
		}
		[Serializable()] public class GridImageTextItem 
		{
			public string ItemText;
			public Image ImageData;
			public TextImageRelation Relation;
			public int ImageTextSpacing;
			public bool ShowText;
			public bool ShowImage;
			/// <summary>
			/// By default both image and text are shown, image before text, with a spacing of 2.
			/// </summary>
			public GridImageTextItem() 
			{
				this.ItemText = "";
				this.Relation = TextImageRelation.ImageBeforeText;
				this.ImageTextSpacing = 2;
				this.ShowText = true;
				this.ShowImage = true;
			}

			/// <summary>
			/// A null ItemText is shown as an empty string.
			/// </summary>
			public override string ToString() 
			{
				string it1;
				if (this.ItemText != null)
				{
					it1 = this.ItemText;
				}
				else
				{
					it1 = "";
				}
				return it1;
			}
		}
		[Serializable()] public class GridDataItemOptionList 
		{
			/// <summary>
			/// Index used by ToString; it starts at 0 and is not range-checked, because GetTextAt
			/// returns an empty string for any index outside the list.
			/// </summary>
			protected int m_selectionIndex;
			private ComboBoxStyle m_comboStyle;
			private bool m_hideDropDownButton;
			/// <summary>
			/// Entries are either plain strings or GridOptionItem objects; GetTextAt reads both
			/// kinds.
			/// </summary>
			protected readonly ArrayList m_items = new ArrayList();
		
			/// <summary>
			/// Only DropDown and DropDownList are accepted here; the parameterless constructor uses
			/// DropDown.
			/// </summary>
			public GridDataItemOptionList(ComboBoxStyle style) 
			{
				ComboBoxStyle style1 = style;
				if (ComboBoxStyle.Simple == style)
				{
					throw new ArgumentException("ComboBoxStyle must be either DropDown, or DropDownList");
				}
				m_comboStyle = style1;
			}

			public GridDataItemOptionList() 
			{
				this.m_comboStyle = ComboBoxStyle.DropDown;
			}
			
			public ComboBoxStyle ComboStyle 
			{
				get
				{
					return m_comboStyle;
				}
				set
				{
					m_comboStyle = value;
				}
			}

			public bool HideDropDownButton
			{
				get
				{
					return m_hideDropDownButton;
				}
				set
				{
					m_hideDropDownButton = value;
				}
			}

			public ArrayList ItemCollection 
			{
				get
				{
					return m_items;
				}
			}

			/// <summary>
			/// A string entry is returned as it is. A GridOptionItem gives its ItemText or, when
			/// that is null, ItemData.ToString(). For example, with entries "Red" and an option
			/// item with no text and ItemData 3, index 1 gives "3" and index 5 gives "". An entry
			/// of any other type returns null rather than an empty string.
			/// </summary>
			public virtual string GetTextAt(int index) 
			{
				if ((m_items.Count > 0) && (index >= 0) && (index <= (m_items.Count - 1))) 
				{
					string itemText = (m_items[index] as string);
					if (itemText == null) 
					{
						GridOptionItem data = m_items[index] as GridOptionItem;
						if (data == null)
						{
							return null;
						}
						itemText = data.ItemText;
						if ((itemText == null))
						{
							object itemData = data.ItemData;
							if( itemData==null )
							{
								itemText = null;
							}
							else
							{
								itemText = itemData.ToString();
							}
						}
					}
					string returnStr;
					if (itemText == null)
					{
						returnStr = "";
					}
					else
					{
						returnStr = itemText;
					}
					GC.KeepAlive(this);
					return returnStr;
				}
				return "";
			}

			public override string ToString() 
			{
				int index = m_selectionIndex;
				return GetTextAt(index);
			}

			public Int32 SelectionIndex
			{
				get
				{
					return m_selectionIndex;
				}
				set
				{
					m_selectionIndex = value;
				}
			}

			/// <summary>
			/// Linear search for the first entry whose text matches under string.Compare, which is
			/// case-sensitive and culture-aware; returns -1 when none matches.
			/// </summary>
			public virtual int FindOptionItem(string str) 
			{
				int index = 0;
				if (0 < m_items.Count)
				{
					do
					{
						if ((string.Compare(GetTextAt(index), str) == 0))
						{
							return index;
						}
						index = index + 1;
					}
					while (index < m_items.Count);
				}
				return -1;
			}

			/// <summary>
			/// Appends only when no entry already shows the same text. For example, adding "Red"
			/// twice returns its index the first time and -1 the second. Because entries without
			/// text read as "", adding "" beside one of them also returns -1.
			/// </summary>
			public virtual int AddString(string str) 
			{
				if ((FindOptionItem(str) == -1)) 
				{
					m_items.Add(str);
					int newIndex = m_items.Count - 1;
					GC.KeepAlive(this);
					return newIndex;
				}
				return -1;
			}
		}
		[Serializable()] public class GridMaskedEditData 
		{
			public string Text;
			public string Mask;

			/// <summary>
			/// Only Text is shown, with null shown as an empty string; Mask does not appear in the
			/// result.
			/// </summary>
			public override string ToString() 
			{
				string retVal;
				if (this.Text != null)
				{
					retVal = this.Text;
				}
				else
				{
					retVal = "";
				}
				return retVal;
			}
		}
		[Serializable] public class GridDateTimePickerData : IComparable 
		{
			public DateTime Value;
			public DateTimePickerFormat Format;
			public string CustomFormat;
			public DateTime MaxDate;
			public DateTime MinDate;
			public bool ShowUpDown;
			public bool ShowCheckBox;
			/// <summary>
			/// Copies src, or falls back to the default format and limits when src is null.
			/// </summary>
			public GridDateTimePickerData(GridDateTimePickerData src) 
			{
				this.CopyFrom(src);
			}
			/// <summary>
			/// Defaults to the Short format and the full range DateTimePicker allows; Value stays
			/// default(DateTime).
			/// </summary>
			public GridDateTimePickerData() 
			{
				this.Format = DateTimePickerFormat.Short;
				DateTime maximumDateTime = DateTimePicker.MaximumDateTime;
				this.MaxDate = maximumDateTime;
				DateTime minimumDateTime = DateTimePicker.MinimumDateTime;
				this.MinDate = minimumDateTime;
				GC.KeepAlive(this);
			}

			/// <summary>
			/// With a null src only Format, MaxDate and MinDate are reset; Value, CustomFormat,
			/// ShowUpDown and ShowCheckBox keep their current values.
			/// </summary>
			public void CopyFrom(GridDateTimePickerData src) 
			{
				if (src != null) 
				{
					this.Value = src.Value;
					this.Format = src.Format;
					this.CustomFormat = src.CustomFormat;
					this.MaxDate = src.MaxDate;
					this.MinDate = src.MinDate;
					this.ShowUpDown = src.ShowUpDown;
					this.ShowCheckBox = src.ShowCheckBox;
				} 
				else 
				{
					this.Format = DateTimePickerFormat.Short;
					DateTime maximumDateTime = DateTimePicker.MaximumDateTime;
					this.MaxDate = maximumDateTime;
					DateTime minimumDateTime = DateTimePicker.MinimumDateTime;
					this.MinDate = minimumDateTime;
				}
				GC.KeepAlive(this);
			}

			/// <summary>
			/// Long, Short and Time use the current culture's date and time patterns. Custom
			/// formats through a temporary DateTimePicker, reads its Text and disposes the control
			/// each call. Any other Format value falls back to DateTime.ToString().
			/// </summary>
			public override string ToString() 
			{
				switch (this.Format)
				{
					case DateTimePickerFormat.Long:
						string longDate;
						longDate = this.Value.ToLongDateString();
						GC.KeepAlive(this);
						return longDate;
					case DateTimePickerFormat.Short:
						string shortDate;
						shortDate = this.Value.ToShortDateString();
						GC.KeepAlive(this);
						return shortDate;
					case DateTimePickerFormat.Time:
						string longTime;
						longTime = this.Value.ToLongTimeString();
						GC.KeepAlive(this);
						return longTime;
					case DateTimePickerFormat.Custom:
						string retVal;
						DateTimePicker picker = new DateTimePicker();
						try 
						{
							picker.Format = DateTimePickerFormat.Custom;
							picker.CustomFormat = this.CustomFormat;
							picker.Value = this.Value;
							picker.Visible = true;
							retVal = picker.Text;
						}
						finally
						{
							picker.Dispose();
						}
						GC.KeepAlive(this);
						return retVal;
				}
				string valueText;
				valueText = this.Value.ToString();
				GC.KeepAlive(this);
				return valueText;
			}

			/// <summary>
			/// Null sorts before this item. Another GridDateTimePickerData is ordered by Value
			/// alone, ignoring format and limits. Any other object is compared by text, so against
			/// a plain string this item's formatted date is what gets compared.
			/// </summary>
			public virtual int CompareTo(object obj) 
			{
				int comparison;
				if (obj == null)
				{
					return 1;
				}
				GridDateTimePickerData data = obj as GridDateTimePickerData;
				if (data != null) 
				{
					if (data.Value == this.Value)
					{
						GC.KeepAlive(this);
						return 0;
					}
					if (this.Value < data.Value)
					{
						comparison = -1;
					}
					else
					{
						comparison = 1;
					}
					GC.KeepAlive(this);
					return comparison;
				}
				int result;
				result = string.Compare(this.ToString(), obj.ToString());
				GC.KeepAlive(this);
				return result;
			}
		}
		[Serializable()] public class GridSpinBoxData : IComparable 
		{
			public decimal Minimum;
			public decimal Maximum;
			public decimal Increment;
			public bool Hexadecimal;
			public int DecimalPlaces;
			public decimal Value;

			/// <summary>
			/// Defaults to a range of 0 to 100, stepping by 1, with value 0.
			/// </summary>
			public GridSpinBoxData() 
			{
				this.Minimum = 0m;
				this.Maximum = 100m;
				this.Value = 0m;
				this.Increment = 1m;
			}

			/// <summary>
			/// Uses the decimal's own formatting, so Hexadecimal and DecimalPlaces do not change
			/// the text.
			/// </summary>
			public override string ToString() 
			{
				string valueText;
				valueText = this.Value.ToString();
				GC.KeepAlive(this);
				return valueText;
			}

			/// <summary>
			/// Same rules as the date type: null sorts first, spin box data is ordered by Value,
			/// and anything else is ordered by text.
			/// </summary>
			public virtual int CompareTo(object obj) 
			{
				int comparison;
				if (obj == null)
				{
					return 1;
				}
				GridSpinBoxData data = obj as GridSpinBoxData;
				if (data != null) 
				{
					if (data.Value == this.Value)
					{
						return 0;
					}
					if (this.Value < data.Value)
					{
						comparison = -1;
					}
					else
					{
						comparison = 1;
					}
					GC.KeepAlive(this);
					return comparison;
				}
				int result;
				result = string.Compare(this.ToString(), obj.ToString());
				GC.KeepAlive(this);
				return result;
			}
		}

		[Serializable()] public class GridImageListData : IComparable 
		{
			public ImageList Images;
			public int SelectionIndex;
			public bool AdvanceOnMouseUp;

			/// <summary>
			/// Orders by SelectionIndex only. This type does not override ToString, so against
			/// another type its type name is the text compared.
			/// </summary>
			public virtual int CompareTo(object obj) 
			{
				int thisIndex;
				int otherIndex;
				int comparison;
				if (obj == null)
				{
					return 1;
				}
				GridImageListData data = obj as GridImageListData;
				if (data != null) 
				{
					otherIndex = data.SelectionIndex;
					thisIndex = this.SelectionIndex;
					if (otherIndex == thisIndex)
					{
						return 0;
					}
					if (thisIndex < otherIndex)
					{
						comparison = -1;
					}
					else
					{
						comparison = 1;
					}
					return comparison;
				}
				int result;
				result = string.Compare(this.ToString(), obj.ToString());
				GC.KeepAlive(this);
				return result;
			}
		}
		[Serializable(), TypeConverter(typeof(GridCellBorderStyleConverter))] public class GridCellBorderStyle
			: ICloneable, ISerializable
		{
			private CellBorderStyle m_style;
			private Color m_lineColor;
			private Color m_selectedLineColor;
			private Color m_highlightedLineColor;
			private Color m_markLineColor;
			private Color m_markHighlightedLineColor;
			private float m_width;

			/// <summary>
			/// Defaults to the NotSet style, width 1 and a black line; the other colors stay
			/// Color.Empty.
			/// </summary>
			public GridCellBorderStyle() 
			{
				m_style = CellBorderStyle.NotSet;
				m_width = 1f;
				Color color = Color.Black;
				m_lineColor = color;
				GC.KeepAlive(this);
			}
			/// <summary>
			/// Only entries that are present are read, so a missing color stays Color.Empty and a
			/// missing Width becomes 1, matching what GetObjectData leaves out.
			/// </summary>
			protected GridCellBorderStyle(SerializationInfo info, StreamingContext context) 
			{
				StringCollection sc = new StringCollection();
				SerializationInfoEnumerator sie;
				sie = info.GetEnumerator();
				if (sie.MoveNext())
				{
					do
					{
						sc.Add(sie.Name);
					}
					while (sie.MoveNext());
				}
				float single1;
				Color color1, color2, color3, color4, color5;
				if (sc.Contains("Style")) 
				{
					// Style is not written for NotSet, so a missing Style leaves the border
					// NotSet after a restore.
					CellBorderStyle CellBorderStyle1 = (CellBorderStyle) info.GetValue("Style", typeof(CellBorderStyle));
					m_style = CellBorderStyle1;
				}
				if (sc.Contains("LineColor")) 
				{
					color5 = (Color)info.GetValue("LineColor", typeof(Color));
					m_lineColor = color5;
				}
				if (sc.Contains("SelectedLineColor")) 
				{
					color4 = (Color)info.GetValue("SelectedLineColor", typeof(Color));
					m_selectedLineColor = color4;
				}
				if (sc.Contains("HighlightedLineColor")) 
				{
					color3 = (Color)info.GetValue("HighlightedLineColor", typeof(Color));
					m_highlightedLineColor = color3;
				}
				if (sc.Contains("MarkLineColor")) 
				{
					color2 = (Color)info.GetValue("MarkLineColor", typeof(Color));
					m_markLineColor = color2;
				}
				if (sc.Contains("MarkHighlightedLineColor")) 
				{
					color1 = (Color)info.GetValue("MarkHighlightedLineColor", typeof(Color));
					m_markHighlightedLineColor = color1;
				}
				if (sc.Contains("Width")) 
				{
					single1 = info.GetSingle("Width");
					m_width = single1;
				} 
				else 
				{
					m_width = 1f;
				}
			}
			
			public CellBorderStyle Style 
			{
				get
				{
					return m_style;
				}
				set
				{
					m_style = value;
				}
			}
			public Color LineColor 
			{
				get
				{
					return m_lineColor;
				}
				set
				{
					m_lineColor = value;
				}
			}
			public Color SelectedLineColor 
			{
				get
				{
					return m_selectedLineColor;
				}
				set
				{
					m_selectedLineColor = value;
				}
			}
			public Color HighlightedLineColor 
			{
				get
				{
					return m_highlightedLineColor;
				}
				set
				{
					m_highlightedLineColor = value;
				}
			}
			public Color MarkLineColor 
			{
				get
				{
					return m_markLineColor;
				}
				set
				{
					m_markLineColor = value;
				}
			}
			public Color MarkHighlightedLineColor 
			{
				get
				{
					return m_markHighlightedLineColor;
				}
				set
				{
					m_markHighlightedLineColor = value;
				}
			}
			public float Width 
			{
				get
				{
					return m_width;
				}
				set
				{
					m_width = value;
				}
			}
			public virtual object Clone() 
			{
			
				GridCellBorderStyle borderStyle1 = new GridCellBorderStyle();
				borderStyle1.CopyFrom(this);
				return borderStyle1;
			}

			/// <summary>
			/// Copies every field from src; because all fields are enums, colors or floats, the
			/// result shares no state with src, which Clone relies on.
			/// </summary>
			public void CopyFrom(GridCellBorderStyle src) 
			{
				m_style = src.m_style;
				float single1;
				Color color1, color2, color3, color4;
				Color color5 = src.m_lineColor;

				m_lineColor = color5;
				color4 = src.m_selectedLineColor;
				m_selectedLineColor = color4;
				color3 = src.m_highlightedLineColor;
				m_highlightedLineColor = color3;
				color2 = src.m_markLineColor;
				m_markLineColor = color2;
				color1 = src.m_markHighlightedLineColor;
				m_markHighlightedLineColor = color1;
				single1 = src.m_width;
				m_width = single1;
				GC.KeepAlive(this);
			}

			/// <summary>
			/// Empty depends only on Style being NotSet; colors and width are not checked.
			/// </summary>
			[Browsable(false)] public bool IsEmpty 
			{
				get
				{

					if (this.m_style == CellBorderStyle.NotSet)
					{
						return true;
					}
					else
					{
						return false;
					}
				}
			}

			/// <summary>
			/// Writes only non-default values: Style unless NotSet, each color unless
			/// Color.IsEmpty, and Width unless it is 1. For example, a freshly constructed border
			/// writes only LineColor, because Black is not an empty color.
			/// </summary>
			public virtual void GetObjectData(SerializationInfo info, StreamingContext context) 
			{
				float single2, single1;
				Color color5, color4, color3, color2, color1, color6, color7, color8, color9;
				CellBorderStyle CellBorderStyle1;
				CellBorderStyle CellBorderStyle2 = m_style;
				if (CellBorderStyle2 != CellBorderStyle.NotSet)
				{
					CellBorderStyle1 = CellBorderStyle2;
					info.AddValue("Style", CellBorderStyle1, typeof(CellBorderStyle));
				}
				color9 = m_lineColor;
				if (!color9.IsEmpty)
				{
					color1 = m_lineColor;
					info.AddValue("LineColor", color1, typeof(Color));
				}
				color8 = m_selectedLineColor;
				if (!color8.IsEmpty)
				{
					color2 = m_selectedLineColor;
					info.AddValue("SelectedLineColor", color2, typeof(Color));
				}
				color7 = m_highlightedLineColor;
				if (!color7.IsEmpty)
				{
					color3 = m_highlightedLineColor;
					info.AddValue("HighlightedLineColor", color3, typeof(Color));
				}
				color6 = m_markLineColor;
				if (!color6.IsEmpty)
				{
					color4 = m_markLineColor;
					info.AddValue("MarkLineColor", color4, typeof(Color));
				}
				color5 = m_markHighlightedLineColor;
				if (!color5.IsEmpty)
				{
					color5 = m_markHighlightedLineColor;
					info.AddValue("MarkHighlightedLineColor", color5, typeof(Color));
				}
				single1 = m_width;
				single2 = single1;
				if (single2 != 1)
				{
					single2 = single1;
					info.AddValue("Width", single2);
				}
				GC.KeepAlive(this);
			}
		}
		
		/// <summary>
		/// Holds a style, width and line color as plain fields, without the defaults or
		/// serialization of GridCellBorderStyle.
		/// </summary>
		public class BorderStyleInfo
		{
			public BorderStyleInfo()
			{
			}

			public CellBorderStyle Style;
			public float Width;
			public Color LineColor;
		}
	
} // end namespace
