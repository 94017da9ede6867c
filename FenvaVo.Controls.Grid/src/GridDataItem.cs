/*
 * Holds the value and state of one grid cell: its data, an image decoded from that data when it is
 * image bytes or an image, flags for selection and editing, a visual style and merge info. Setting
 * ItemData runs CopyDataToImage and raises PropertyChanged. A change to ReadOnly also raises
 * PropertyChanged, while the other flags change silently. Custom serialization writes the data
 * with its runtime type plus the disabled, type and read-only flags, and writes style and merge
 * info only when set. The serialization constructor reads these back and accepts streams where the
 * optional entries are absent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Runtime.CompilerServices;

using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Soap;
using System.Drawing.Design;

using FenvaVo.Visualization;

using FenvaVo.Controls.Shared;

namespace FenvaVo.Controls.Grid
{
		[Serializable()] public class GridDataItem : INotifyPropertyChanged, ISerializable, ICloneable , IDisposable 
		{
			private object m_data;

			private Image m_image;
			/// <summary>
			/// True when m_image was decoded here from byte data, so this item disposes it; false
			/// when the data itself is the Image, which its caller keeps owning.
			/// </summary>
			private bool m_ownsImage;
			private bool m_selected;
			private bool m_focused;
			private bool m_disabled;
			private GridDataType m_type;

			private GridCellVisualStyle m_visualStyle;
			private MergeInfo m_mergeInfo;
			private bool m_readOnly;
			private bool m_filtered;
			//Cache the EnableRedrawcell
			bool m_redrawOnStateChange;
			/// <summary>
			/// These tooltip flags and the redraw flag are only stored; GetObjectData does not
			/// write them and Clone does not copy them.
			/// </summary>
			bool m_hideTooltips;
			bool m_showTooltipsAlways;

			/// <summary>
			/// GetObjectData never writes the owning row, so a deserialized item has no row until
			/// one is assigned.
			/// </summary>
			[NonSerialized]
			private GridDataRow m_row;
			/// <summary>
			/// When true, the next ItemData assignment runs even for the same reference,
			/// re-decoding the image and raising PropertyChanged; the setter clears it after every
			/// assignment.
			/// </summary>
			private bool m_updated;
			private object m_tag;
			private PropertyChangedEventHandler m_propertyChanged;
			public GridDataItem() 
			{
				m_type = GridDataType.NotSet;
				m_mergeInfo = new MergeInfo();
				this.m_tag = null;
			}

			/// <summary>
			/// Entry names are gathered first so optional entries can be tested with Contains,
			/// because SerializationInfo.GetValue throws for a name that is absent.
			/// </summary>
			protected GridDataItem(SerializationInfo info, StreamingContext context) 
			{
				StringCollection fieldNames = new StringCollection();
				SerializationInfoEnumerator enumerator;
				enumerator = info.GetEnumerator();

				if (enumerator.MoveNext())
				{
					do
					{
						fieldNames.Add(enumerator.Name);
					}
					while (enumerator.MoveNext());
				}
				// Any exception while reading Data leaves ItemData null, and the remaining fields
				// are still restored.
				try 
				{
					if (fieldNames.Contains("DataType")) 
					{
						Type dataType = (Type) info.GetValue("DataType", typeof(Type));
						if (dataType != null) 
						{
							m_data = info.GetValue("Data", dataType);					
							this.CopyDataToImage();
						}
					}
				}
				catch (Exception)
				{
				}
				// GetObjectData always writes Disabled, GridDataType and ReadOnly, so they are
				// read without a presence check.
				m_disabled = info.GetBoolean("Disabled");
				m_type = (GridDataType)info.GetValue("GridDataType", typeof(GridDataType));
				if (fieldNames.Contains("VisualStyle")) 
				{
					m_visualStyle = (GridCellVisualStyle)info.GetValue("VisualStyle", typeof(GridCellVisualStyle));
				}
				if (fieldNames.Contains("MergeInfo")) 
				{
					m_mergeInfo = (MergeInfo)info.GetValue("MergeInfo", typeof(MergeInfo));
				} 
				else 
				{
					// MergeInfo is written only when a merge is set, so its absence means no
					// merge; a fresh MergeInfo keeps IsEmpty and CellMergeInfo non-null.
					m_mergeInfo = new MergeInfo();
				}
				m_readOnly = info.GetBoolean("ReadOnly");

				GC.KeepAlive(this);
			}

			private void ReleaseResources()
			{

			}
			public bool IsEmpty 
			{
				get
				{
					bool result;
					// An item counts as empty only with no data, no visual style and no merge;
					// flags such as Selected or ReadOnly play no part.
					if (m_data == null && m_visualStyle == null && m_mergeInfo.MergeType == GridCellMergeType.None) 
					{
						result = true;
					} 
					else 
					{
						result = false;
					}
					return result;
				}
			}
			public virtual object ItemData 
			{
				get
				{
					return m_data;
				}
				set
				{
					// This is a reference comparison: assigning a second, separately boxed 5 over
					// a boxed 5 still counts as a change and raises PropertyChanged.
					if ((m_data != value) || m_updated) 
					{
						m_data = value;
						if( m_data != null )
						{
							CopyDataToImage();
						}
						else
						{
							// A null value disposes a cached image decoded here, so any caller still
							// holding DataImage is left with a disposed image.
							Image dataImage = m_image;
							if( dataImage != null && m_ownsImage )
							{
								dataImage.Dispose();
							}
							m_image = null;
						}
						PropertyChangedEventArgs e = new PropertyChangedEventArgs("ItemData");
						OnPropertyChanged(e);
					}
					m_updated = false;
				}

			}
			[DefaultValue(false)] public virtual bool ReadOnly 
			{
				get
				{
					return m_readOnly;
				}
				set
				{
					if (value != m_readOnly) 
					{
						m_readOnly = value;
						PropertyChangedEventArgs e = new PropertyChangedEventArgs("ReadOnly");
						OnPropertyChanged(e);
					}
				}
			}

			public Image DataImage 
			{
				get
				{
					return m_image;
				}
			}
			/// <summary>
			/// The Selected, Disabled, Focused and DataType setters only change the field and raise
			/// no PropertyChanged, unlike ItemData and ReadOnly.
			/// </summary>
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
					}
				}
			}

			public bool Disabled 
			{
				get
				{
					return m_disabled;
				}
				set
				{
					if (value != m_disabled) 
					{
						m_disabled = value;
					}
				}
			}
			
			public bool Focused 
			{
				get
				{
					return m_focused;
				}
				set
				{
					if (value != m_focused) 
					{
						m_focused = value;
					}
				}
			}

			public bool EnableRedrawCellContentOnStateChange
			{
				get
				{
					return m_redrawOnStateChange;
				}
				set
				{

					m_redrawOnStateChange = value;
				}
			}

			public GridDataType DataType 
			{
				get
				{
					return m_type;
				}
				set
				{
					if (value != m_type) 
					{
						m_type = value;
					}
				}
			}

			public bool Filtered
			{
				get
				{
					return m_filtered;
				}
				set
				{
					m_filtered = value;
				}
			}

			public bool HideTooltips
			{
				get
				{
					return m_hideTooltips;
				}
				set
				{
					m_hideTooltips = value;
				}
			}

			public bool ShowTooltipsAlways
			{
				get
				{
					return m_showTooltipsAlways;
				}
				set
				{
					m_showTooltipsAlways = value;
				}
			}

			public void SetSelected(bool value) 
			{
				m_selected = value;
			}
			
			[Browsable(false)] public GridDataRow Row 
			{
				get
				{
					return m_row;
				}
				set
				{
					m_row = value;
				}
			}

			/// <summary>
			/// Position of this item in its row's item collection, or -1 when there is no row or
			/// the row has no collection.
			/// </summary>
			[Browsable(false)] public int ColumnDataIndex 
			{
				get
				{
					GridDataRow row1 = m_row;
					if (row1!=null && row1.ItemCollection!=null)
					{
						return m_row.ItemCollection.IndexOf(this);
					}
					GC.KeepAlive(this);
					return -1;
				}
			}
			
			public GridCellVisualStyle VisualStyle 
			{
				get
				{
					return m_visualStyle;
				}
				set
				{
					if ((object) value != (object) m_visualStyle) 
					{
						m_visualStyle = value;
					}
				}
			}
			public MergeInfo CellMergeInfo 
			{
				get
				{
					return m_mergeInfo;
				}
			}
			
			public bool IsDBNull 
			{
				get
				{
					if (ItemData==null || typeof(DBNull).IsInstanceOfType(ItemData))
					{
						GC.KeepAlive(this);
						return true;
					}
					return false;
				}
			}

			public bool Updated
			{
				get
				{
					return m_updated;
				}
				set
				{
					m_updated = value;
				}
			}

			public object Tag
			{
				get
				{
					return m_tag;
				}
				set
				{
					m_tag = value;
				}
			}

			/// <summary>
			/// Parses text into the cell value. Only cells typed Standard or NotSet accept it, and
			/// the cell then becomes Standard. The target type comes from the column's DBColumn
			/// when there is one, else from the current value's type, and with neither the text
			/// itself is stored. For example, a DBColumn of Int32 turns "42" into the int 42, and
			/// with no DBColumn and a current int value, "7" becomes the int 7.
			/// </summary>
			public virtual bool SetDataFromString(string value, GridColumn column)
			{
				if ((m_type != GridDataType.Standard) && (m_type != GridDataType.NotSet))
				{
					return false;
				}

				bool allowDBNull;
				Type dataType;
				DataColumn dataColumn1 = column.DBColumn;
				if (dataColumn1!=null)
				{
					dataType = dataColumn1.DataType;
				}
				else
				{
					dataType = null;
				}
				// A column that disallows DBNull rejects a null string before any state is
				// changed.
				if (dataColumn1!=null)
				{
					allowDBNull = dataColumn1.AllowDBNull;
					if (!allowDBNull)
					{
						if (value == null)
						{
							throw new Exception("Nulls are not allowed");
						}
					}
				}

				m_type = GridDataType.Standard;

				if (this.ItemData == null && dataType == null)
				{
					this.ItemData = value;
					return true;
				}

				if (this.ItemData != null && dataType == null)
				{
					Type aType = m_data.GetType();
					this.ItemData = Convert.ChangeType(value, aType);
				}

				if (dataType != null)
				{
					this.ItemData = Convert.ChangeType(value, dataType);
				}
				GC.KeepAlive(this);
				return true;
			}
			protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) 
			{
				this.raise_PropertyChanged(this, e);
			}

			/// <summary>
			/// Decodes m_image only when the runtime type name is exactly Byte[], Image or Bitmap.
			/// An Image value is used directly, while a byte array is decoded starting 78 bytes in.
			/// A failed decode is swallowed and keeps the previous image.
			/// </summary>
			protected void CopyDataToImage() 
			{
				if (!IsDBNull) 
				{
					Type  dataType = m_data.GetType();
					if (dataType.Name.Equals("Byte[]") || dataType.Name.Equals("Image") || dataType.Name.Equals("Bitmap")) 
					{
						Image img = null;
						try 
						{
							img = m_data as Image;
						} 
						catch (Exception) 
						{							
						}
						try 
						{
							if (img == null)
							{
								byte[] imageData = (byte[]) m_data;
								MemoryStream ms = new MemoryStream(imageData, 78, imageData.Length - 78);
								try
								{
									// The decoded image is cloned so the copy stays usable after
									// the stream is disposed in the finally block.
									img = (Image)( Image.FromStream(ms).Clone() );
								}
								finally
								{
									ms.Dispose();
								}
							}
						} 
						catch (Exception) 
						{
						}
						if (img != null) 
						{
							Image itemImage = m_image;
							// The old image is disposed only when it was decoded here, because
							// the caller still owns an image given as the value.
							if( itemImage != null && m_ownsImage )
							{
								itemImage.Dispose();
							}
							m_image = img;
							m_ownsImage = img != m_data;
						}
					}
				}
			}
			/// <summary>
			/// Add and remove are synchronized on this instance so concurrent subscriptions cannot
			/// lose a handler during Combine or Remove.
			/// </summary>
			public virtual event PropertyChangedEventHandler PropertyChanged 
			{
				[MethodImpl(MethodImplOptions.Synchronized)] add 
				{
					this.m_propertyChanged = (PropertyChangedEventHandler) Delegate.Combine((Delegate) this.m_propertyChanged, (Delegate) value);
					GC.KeepAlive(this);
				}
				[MethodImpl(MethodImplOptions.Synchronized)] remove 
				{
					this.m_propertyChanged = (PropertyChangedEventHandler) Delegate.Remove((Delegate) this.m_propertyChanged, (Delegate) value);
					GC.KeepAlive(this);
				}
			}
			[SpecialName] protected virtual void raise_PropertyChanged(object value0, PropertyChangedEventArgs value1) 
			{
				// Reading the delegate into a local first means a handler removed on another
				// thread after the null check cannot cause a null invocation.
				PropertyChangedEventHandler handler1 = this.m_propertyChanged;
				if (handler1 != null) 
				{
					handler1(value0, value1);
				}
			}

			/// <summary>
			/// Data is written with its runtime type under DataType so the serialization
			/// constructor can read it back as that type; a null value writes a null type, which
			/// the constructor skips.
			/// </summary>
			public virtual void GetObjectData(SerializationInfo info, StreamingContext context) 
			{
				if (m_data != null) 
				{
					info.AddValue("DataType", m_data.GetType(), typeof(Type));
					info.AddValue("Data", m_data, m_data.GetType());
				} 
				else 
				{
					info.AddValue("DataType", null, typeof(Type));
					info.AddValue("Data", null);
				}
				info.AddValue("Disabled", m_disabled);
				info.AddValue("GridDataType", m_type, typeof(GridDataType));
				if (m_visualStyle != null) 
				{
					info.AddValue("VisualStyle", m_visualStyle, typeof(GridCellVisualStyle));
				}
				if ((m_mergeInfo != null) && (m_mergeInfo.MergeType != GridCellMergeType.None))
				{
					info.AddValue("MergeInfo", m_mergeInfo, typeof(MergeInfo));
				}
				info.AddValue("ReadOnly", m_readOnly);
				GC.KeepAlive(this);
			}
			/// <summary>
			/// The copy shares the data object, row and tag with this item, while the merge info is
			/// copied and the visual style cloned. Assigning ItemData on the copy decodes byte data
			/// into its own image. An Image value, though, is then shared and owned by neither
			/// item. Filtered, Updated and the tooltip and redraw flags keep their defaults.
			/// </summary>
			public virtual object Clone() 
			{
				GridDataItem item1 = new GridDataItem();
				item1.m_mergeInfo.CopyFrom(m_mergeInfo);
				GridCellVisualStyle cellVisualStyle1;
				bool disableState;
				GridDataType gridDataType1 = m_type;
				if (gridDataType1!=item1.m_type)
				{
					item1.m_type = gridDataType1;
				}
				disableState = m_disabled;
				if (disableState!=item1.m_disabled)
				{
					item1.m_disabled = disableState;
				}
				bool flag1 = m_focused;
				if (flag1!=item1.m_focused)
				{
					item1.m_focused = flag1;
				}
				item1.ItemData = ItemData;
				item1.ReadOnly = ReadOnly;
				item1.m_row = m_row;
				bool flag2 = m_selected;
				if (flag2!=item1.m_selected)
				{
					item1.m_selected = flag2;
				}
				cellVisualStyle1 = (m_visualStyle != null) ? (GridCellVisualStyle) m_visualStyle.Clone() : null;
				if ((object) cellVisualStyle1 != (object) item1.m_visualStyle)
				{
					item1.m_visualStyle = cellVisualStyle1;
				}
				item1.m_tag = m_tag;
				GC.KeepAlive(this);
				return item1;
			}
			protected virtual void Dispose(bool disposing)
			{
				if (disposing)
				{
					this.ReleaseResources();
				}
			}
			public void Dispose()
			{
				this.Dispose(true);
				GC.SuppressFinalize(this);
				GC.KeepAlive(this);
			}
		}
} // end namespace
