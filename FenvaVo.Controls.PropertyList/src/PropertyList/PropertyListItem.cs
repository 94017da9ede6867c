using System;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Visualization;
using FenvaVo.Shared;
using System.Collections;
using System.ComponentModel;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using FenvaVo.Shared.Win32;
using FenvaVo.Controls.Design;
using System.Drawing.Design;
using FenvaVo.Controls.Shared;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;

namespace FenvaVo.Controls.PropertyList
{
/// <summary>
/// An element of <b>FenvaVo::PropertyListControl</b> class.
/// </summary>
	[DesignTimeVisible(false)]
	[Designer(typeof(PropertyListItemDesigner))]
	[ToolboxItemAttribute(false)]
	[DesignerSerializer(typeof(PropertyListItemSerializer), typeof(CodeDomSerializer))]
	public class PropertyListItem : Component, INotifyPropertyChanged, IScreenRectProvider
	{
        private const int EM_GETMARGINS = 0xD4;

        private string m_name = null;
		private PropertyListControl m_parentPropList = null;
        private bool m_isValueList = false;
		private object m_originalValue = null;
		private	object m_value = null;
		private object m_data = null;
		private string m_description = null;
		private bool m_enabled = false;
		private bool m_editable = false;
		private bool m_group = false;
		private	Rectangle m_Rect;
		private	bool m_processFirstClick = true;
		private	Rectangle m_rectButton;
		private	bool m_buttonHighlighted = false;
		private readonly PropertyListItemCollection m_lstSubItems = new PropertyListItemCollection();		//List of sub-items
		private readonly System.Collections.ArrayList m_lstOptions = new System.Collections.ArrayList();		//List of options
		private string m_compName;
		protected string m_editMask;
		protected string m_editTemplate;
		protected string m_validChars;

		public Control m_controlInPlace = null;					//in place item editing
		public ComboBox m_comboInPlace = null;					//in place combobox editing
		public PopupBase m_popupInPlace = null;					//in place custom popup editor
		public bool m_inPlaceEdit = false;						//item is in edit state

		protected bool m_buttonIsDown = false;
		protected bool m_expanded = false;

		protected PropertyFlags m_flags = PropertyFlags.PropNoFlags;
		protected PropertyListItem m_parentProperty = null;

		protected bool m_isNameTruncated = false;
		protected bool m_isValueTruncated = false;

		private bool m_bDisableEndEditOnPropertyChange = false;
		private bool m_bAlwaysModified = false;

		[DllImport("user32.dll")]
		private static extern bool HideCaret(IntPtr hWnd);

	// M
		void DestroyList()
		{
			// The sub-items are disposed together with this item, because DisposeElementsOnClear
			// is set before Clear.
			m_lstSubItems.CollectionChanged -= new CollectionChangedHandler(this.OnCollectionSubItemsChanged);
			m_lstSubItems.DisposeElementsOnClear = true;
			m_lstSubItems.Clear();
			GC.KeepAlive(this);
		}

	// O
		void OnCollectionSubItemsChanged(object sender, CollectionChangeEventArgs e)
		{
			OnCollectionSubItemsChanged(e);
		}
		public void CreateGroupProperty()
		{
			m_group = true;

			Init();
			SetFlags();
		}
		public void CreateSimpleProperty()
		{
			m_group = false;
			m_isValueList = false;
			Init();
			SetFlags();

			// Boolean values are chosen from a list, so typing is turned off for them. The text
			// fields are defaulted to empty strings only when a value already exists.
			if (Value != null)
			{
				if (Value.GetType().Equals(typeof(bool)))
				{
					m_editable = false;
				}
				if (m_description == null)
				{
					m_description = "";
				}
				if (m_editMask == null)
				{
					m_editMask = "";
				}
				if (m_editTemplate == null)
				{
					m_editTemplate = "";
				}
				if (m_validChars == null)
				{
					m_validChars = "";
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the property item.
		/// </summary>
		/// <value>A string value representing the property item name.</value>
		/// <remarks>
		/// This property contains the name of the property item. The PropertyListControl control displays the property item name.
		/// </remarks>
		[ Localizable( true ) ]
		[Category("FenvaVo")]
		[Description("Name of propertry item.")]
		public string ItemName
		{
			get
			{
                return m_name;
			}
			set
			{
                if (string.Compare(m_name, value) != 0)
				{
                    m_name = value;

					// If the property list control is in design mode, invalidate it as the item name has changed.
					if (DesignMode && m_parentPropList != null)
					{
						Rectangle rect = PropertyRect;
						m_parentPropList.Invalidate(rect, true);
					}

					PropertyChangedEventArgs changeName = new PropertyChangedEventArgs("PropName");
					OnPropertyChanged(changeName);
				}
			}
		}

		/// <summary>
		/// Gets the property list control that owns the property item.
		/// </summary>
		/// <value>A <b>PropertyListControl</b> object that represents the property list control that owns the property item.</value>
		[Category("FenvaVo")]
		[Browsable(false)]
		public PropertyListControl ParentPropList
		{
			get
			{
				return m_parentPropList;
			}
			set
			{
				if (m_parentPropList != value)
				{
					m_parentPropList = value;
					m_lstSubItems.ParentPropList = value;

					for (int i = 0; i < m_lstSubItems.Count; ++i)
					{
						m_lstSubItems[i].ParentPropList = m_parentPropList;
					}

					PropertyChangedEventArgs changeName = new PropertyChangedEventArgs("ParentPropList");
					OnPropertyChanged(changeName);
				}
			}
		}

		/// <summary>
		/// Gets or sets value of the property item.
		/// </summary>
		/// <value>An object (<b>Object</b> class) representing the value of the property item.</value>
		/// <remarks>
		/// If this property is changed, the <b>OnPropertyValueChanged</b> method is invoked to refresh the image.
		/// </remarks>
		[Editor(typeof(FenvaVo.Controls.Design.PropertyListItemValueEditor), typeof(UITypeEditor))]
		[Category("FenvaVo")]
		[Description("Value of property item.")]
		public object Value
		{
			get
			{
				return m_value;
			}
			set
			{
				// Null is never stored. Once the item holds a value, its runtime type is fixed,
				// and a value of any other type is dropped without notice.
				if (value == null)
					return;

				if (m_value != null)
				{
					if (!m_value.GetType().Equals(value.GetType()))
					{
						// Mustn't change type of the value!
						GC.KeepAlive(this);
						return;
					}
				}

				// The first non-null value also becomes the baseline that IsModified compares
				// against. The equality check below then finds no change, so no notification is
				// raised for this first assignment.
				if (m_value == null)
				{
					m_value = value;
					m_originalValue = value;		//to check the 'modfied' state
				}

				if (!m_value.Equals(value))
				{
					// If an edit is in progress, the editor is closed before the value changes and
					// reopened afterwards, so the editor shows the new value. When
					// DisableEndEditOnPropertyChange is set, the open editor is left as it is.
					bool bWasInPlaceEditing = m_inPlaceEdit;

					if (bWasInPlaceEditing && !m_bDisableEndEditOnPropertyChange)
					{
						OnEndEdit();
					}

				// Set new value:
					m_value = value;

					if (bWasInPlaceEditing && !m_bDisableEndEditOnPropertyChange)
					{
						Point pt = Point.Empty;
						// This runs only when an edit was in progress, and it assumes the item has
						// a parent list.
						m_parentPropList.EditItem(this, pt);
					}

					PropertyChangedEventArgs changeName = new PropertyChangedEventArgs("Value");
					OnPropertyChanged(changeName);

					OnPropertyValueChanged();
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool DisableEndEditOnPropertyChange
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get { return m_bDisableEndEditOnPropertyChange; }
			[param: MarshalAs( UnmanagedType.U1 )]
			set { m_bDisableEndEditOnPropertyChange = value; }
		}

		/// <summary>
		/// Gets or sets the data associated with the property item. This property is for the user's internal use.
		/// </summary>
		/// <value>An object (<b>Object</b> class) representing application-defined or user-defined data.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public object Data
		{
			get
			{
				return m_data;
			}
			set
			{
				// The first assignment does not raise a change notification. Later assignments
				// raise one only when the value is not equal to the current one.
				if (m_data == null)
				{
					m_data = value;
				}
				else
				{
					if (!m_data.Equals(value))
					{
						m_data = value;

						PropertyChangedEventArgs changeData = new PropertyChangedEventArgs("Data");
						OnPropertyChanged(changeData);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the description of the property item that is displayed in Description area of the property list control.
		/// </summary>
		/// <value>A string value representing description of the property item that is displayed in the description area of the property list control.</value>
		/// <remarks>
		/// This property contains the description of the property item displayed in Description area of the property list control. The description is a helper information about this property item. If the user selects some property item, it is shown in a special area of the property list control.
		/// </remarks>
		[Category("FenvaVo")]
		[Description("Description of propertry item (displayed in Description area of property list).")]
		[DefaultValue("")]
		public string Description
		{
			get
			{
				return m_description;
			}
			set
			{
				// This throws if the description is still null, that is, before Init or
				// CreateSimpleProperty has set it to an empty string.
				if (m_description.CompareTo(value) != 0)
				{
					m_description = value;

					PropertyChangedEventArgs changeDescription = new PropertyChangedEventArgs("Description");
					OnPropertyChanged(changeDescription);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the property item is enabled.
		/// </summary>
		/// <value>True, if the property item is enabled; otherwise false.</value>
		/// <remarks>
		/// This property is set to True by default - the property item is enabled. If this property is set to False, the property item is disabled. When a property item is disabled, the <b>Enabled</b> property value returned is False even if the base environment is enabled.
		/// </remarks>
		[Category("FenvaVo")]
		[DefaultValue(true)]
		public bool Enabled
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get
			{
				return m_enabled;
			}
			[param: MarshalAs( UnmanagedType.U1 )]
			set
			{
				if (m_enabled != value)
				{
					m_enabled = value;

					PropertyChangedEventArgs changeEnabled = new PropertyChangedEventArgs("Enabled");
					OnPropertyChanged(changeEnabled);
				}
			}
		}

		[Category("FenvaVo")]
		[DefaultValue(true)]
		public bool Editable
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get
			{
				return m_editable;
			}
			[param: MarshalAs( UnmanagedType.U1 )]
			set
			{
				if (m_editable != value)
				{
					m_editable = value;

					PropertyChangedEventArgs changeEditable = new PropertyChangedEventArgs("Editable");
					OnPropertyChanged(changeEditable);
				}
			}
		}
		/// <summary>
		/// Gets the collection of sub-items for the property item.
		/// </summary>
		/// <value>A <see cref="FenvaVo::PropertyListItemCollection">PropertyListItemCollection</see> object that represents the collection of sub-items for the property item.</value>
		/// <remarks>
		/// The PropertyListControl control display those sub-items.
		/// </remarks>
		[Category("Data")]
		[Description("Collection of sub-items.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public PropertyListItemCollection SubItemsCollection
		{
			get
			{
				return m_lstSubItems;
			}
		}

		/// <summary>
		/// Gets the collection of Options assigned to item. In property list this collection is represented as combo box.
		/// </summary>
		/// <value>An <b>ArrayList</b> object that represents the collection of options of the property item.</value>
		/// <remarks>
		/// The PropertyListControl's button can display the option items or custom popup. To add your own popup, you can add a PropertyListItem, override its HasCustomPopup property, return true, and override the OnCreateCustomPopup method. You program should return a PopupBase object which implements the custom popup.
		/// </remarks>
		[Editor(typeof(FenvaVo.Controls.Design.PropertyOptionsCollectionEditor), typeof(UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("Data")]
		[Description("Collection of Options assigned to item. In property list this collection is represented as combo box.")]
		public ArrayList OptionsCollection
		{
			get
			{
				return m_lstOptions;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the property item has options.
		/// </summary>
		/// <value>True, if the property item has options; otherwise false.</value>
		/// <remarks>
		/// If a property item has options, it is represented as a combo box. Otherwise, the property list control represents it as a edit box.
		/// </remarks>
		[Browsable(false)]
		public virtual bool HasList
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get
			{
				// Boolean values always count as having a list.
				byte nRet = (byte)(((m_lstOptions.Count > 0) || ((m_flags & PropertyFlags.PropHasList) != 0) || ((Value != null) && Value.GetType().Equals(typeof(bool))))?1:0);
				GC.KeepAlive(this);
				return nRet != 0;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the property item has a button.
		/// </summary>
		/// <value>True, if the property item has a button; otherwise false.</value>
		/// <remarks>
		/// The <b>FenvaVo</b> environment use return value of <b>HasButton</b> property to determine whether the property item has a button or not.
		/// <para><note type="caution">The <b>PropertyListControl</b> control draw only the default ellipsis (three dots) button.</note></para>
		/// </remarks>
		[Browsable(false)]
		public virtual bool HasButton
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get
			{
				return HasList || HasCustomPopup || ((m_flags & PropertyFlags.PropHasButton) != 0);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the property item can display a custom popup.
		/// </summary>
		/// <value>True, if the property item can display a custom popup; otherwise false.</value>
		/// <remarks>
		/// If the property item has a custom popup, the property list control takes override the OnCreateCustomPopup method to get control to be displayed in this popup.
		/// </remarks>
		[Browsable(false)]
		public virtual bool HasCustomPopup
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get
			{
				return (m_flags & PropertyFlags.PropHasCustomPopup) != 0;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the property item is a group.
		/// </summary>
		/// <value>True, if the property item is a group; otherwise false.</value>
		/// <remarks>
		/// The <b>IsGroup</b> property is set to False by default. By default, a property item is a field.
		/// </remarks>
		[Category("FenvaVo")]
		[DefaultValue(false)]
		public bool IsGroup
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get
			{
				return m_group;
			}
			[param: MarshalAs( UnmanagedType.U1 )]
			set
			{
				m_group = value;

				// If the property list control is in design mode, invalidate it as the group state has changed.
				if (DesignMode && m_parentPropList != null)
				{
					Rectangle rect = PropertyRect;
					m_parentPropList.Invalidate(rect, true);
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Gets the bounding rectangle for portion of the property item that displays the property name and value.
		/// </summary>
		/// <value>A <b>Rectangle</b> object (<b>System.Drawing::Rectangle</b> class) that represents the bounding rectangle for portion of the property item that displays the property name and value.</value>
		/// <remarks>
		/// This property retrieves the bounding rectangle for the portion of the property item that includes the text of the property item (displaying the name) and the value of the property item.
		/// </remarks>
		[Browsable(false)]
		public Rectangle PropertyRect
		{
			get
			{
				return m_Rect;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the property item is expanded or collapsed.
		/// </summary>
		/// <value>True, if the property item is expanded; and false, if the property item is collapsed.</value>
		/// <remarks>
		/// When the <b>Expanded</b> property is set to True, it means the property item is expanded; and when the <b>Expanded</b> property is set to False, it means the property item is collapsed.
		/// </remarks>
		[Category("FenvaVo")]
		[DefaultValue(true)]
		[Description("Tells whether the item is expanded or collapsed.")]
		public bool Expanded
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get
			{
				return m_expanded;
			}
			[param: MarshalAs( UnmanagedType.U1 )]
			set
			{
				if (IsGroup)
				{
					// Expanded can change only on a group that has sub-items. On other items the
					// setter is silently ignored.
					if (m_expanded != value && m_lstSubItems.Count > 0)
					{
						m_expanded = value;
						if (m_parentPropList != null)
						{
							m_parentPropList.AdjustLayout();

							// Everything from this row down to the bottom of the list is
							// repainted, because the rows below move.
							Rectangle rect = m_parentPropList.ListRect;
							rect.Y = m_Rect.Top;
							rect.Height = m_parentPropList.ListRect.Bottom - rect.Y;
							m_parentPropList.Invalidate(rect, true);
						}

						PropertyChangedEventArgs changeName = new PropertyChangedEventArgs("Expanded");
						OnPropertyChanged(changeName);
					}
					else
						GC.KeepAlive(this);
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether to process the first click on the property item.
		/// </summary>
		/// <value>True, if process the first click on the property item; otherwise false.</value>
		[Browsable(false)]
		public virtual bool ProcessFirstClick
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get
			{
				return m_processFirstClick;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the property item is of selected.
		/// </summary>
		/// <value>True, if property item is selected; and false, if property item is not selected.</value>
		/// <remarks>
		/// This property returns or sets a bool value indicating whether the property item is of selected, which is decided by the mouse click.
		/// </remarks>
		[Category("FenvaVo")]
		[Description("Tells whether the item is selected.")]
		[DefaultValue(false)]
		public bool Selected
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get
			{
				PropertyListControl parentPropList = m_parentPropList;
				if (parentPropList == null)
					return false;

				return parentPropList.Selection == this;
			}
			[param: MarshalAs( UnmanagedType.U1 )]
			set
			{
				// Setting Selected to false does nothing. Selection moves only when another item
				// is selected.
				if (Selected != value)
				{
					PropertyListControl parentPropList = m_parentPropList;
					if (parentPropList != null)
					{
						parentPropList.Selection = this;
					}
				}
			}
		}

		/// <summary>
		/// Gets the parent of the property item.
		/// </summary>
		/// <value>A <b>PropertyListItem</b> object that is the parent of the property item.</value>
		[Category("FenvaVo")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public PropertyListItem ParentProp
		{
			get
			{
				return m_parentProperty;
			}
			set
			{
				m_parentProperty = value;
			}
		}

		/// <summary>
		/// Gets the bounding rectangle for portion of the property item that the button occupies.
		/// </summary>
		/// <value>A <b>Rectangle</b> object that represents the bounding rectangle for portion of the property item that the button occupies.</value>
		/// <remarks>
		/// This property retrieves the bounding rectangle for the portion of the property item that the button occupies.
		/// </remarks>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Rectangle ButtonRect
		{
			get
			{
				return m_rectButton;
			}
			set
			{
				m_rectButton = value;
			}
		}

		/// <summary>
		/// Sets a value that indicates whether the button on property item is highlighted.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool ButtonHighlighted
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get
			{
				return m_buttonHighlighted;
			}
			[param: MarshalAs( UnmanagedType.U1 )]
			set
			{
				if(value != m_buttonHighlighted)
				{
					m_buttonHighlighted = value;
					// This assumes a parent list is attached.
					m_parentPropList.Invalidate(m_rectButton, true);
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating a property text is always displayed using bold font.
		/// </summary>
		[Category("FenvaVo")]
		[DefaultValue(false)]
		[Description("Property text is always displayed using bold font.")]
		public bool AlwaysModified
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get { return m_bAlwaysModified; }
			[param: MarshalAs( UnmanagedType.U1 )]
			set { m_bAlwaysModified = value; }
		}

		[Category("FenvaVo")]
		public bool IsValueList
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get
			{
				return m_isValueList;
			}
		}

		[Browsable(false)]
		public string ComponentName
		{
			get
            {
                return m_compName;
            }
			set
			{
                m_compName = value;
            }
        }

        /// <summary>
        /// Gets the total number of all subitems which are displayed in the property list control. This method is used to internal purposes.
        /// </summary>
        /// <returns>The count of the expanded sub-items of the subitem.</returns>
        public int GetExpandedSubItems()
        {
            if (!m_expanded)
            {
                return 0;
            }

            int nExpandedCount = 0;
            for (int i = 0; i < m_lstSubItems.Count; i ++)
            {
                // Each sub-item counts as one row, plus its own expanded sub-rows. A collapsed
                // item reports 0 and so hides its entire subtree.
                nExpandedCount += (m_lstSubItems[i].GetExpandedSubItems() + 1);
            }
            GC.KeepAlive(this);
            return nExpandedCount;
        }
        /// <summary>
        /// Determines where property items lie at the specified points. This method is used for internal purposes.
        /// </summary>
        /// <param name="point">A structure that contains the x-coordinate and y-coordinate of point to test. The coordinates are expressed in control space (relative to the upper-left comer of the control)</param>
        /// <param name="pnArea">A ItemClickArea that indicate the area where the subitem lies.</param>
        /// <returns>The property item that lies at the specified points.</returns>
        public PropertyListItem HitTest(Point point, ref ItemClickArea pnArea)
        {
            if (m_Rect.Contains(point))
            {
                if (IsGroup)
                {
                    // The expand box is a square at the left edge with a side equal to the row
                    // height.
                    int nRight = m_Rect.Height + m_Rect.Left;
                    //see if it's on the +/- box:
                    if (point.X < nRight)
                    {
                        pnArea = ItemClickArea.ClickExpandBox;
                    }
                    else
                    {
                        //test whether the point lie in the col
                        int nColWidth = m_parentPropList.ListRect.Left + m_parentPropList.PropertyColumnWidth;

                        if (point.X > nColWidth)
                            pnArea = ItemClickArea.ClickValue;
                        else
                            pnArea = ItemClickArea.ClickName;
                    }
                }
                else
                {
                    int nColWidth = m_parentPropList.ListRect.Left + m_parentPropList.PropertyColumnWidth;

                    if (point.X > nColWidth)
                        pnArea = ItemClickArea.ClickValue;
                    else
                        pnArea = ItemClickArea.ClickName;
                }

                GC.KeepAlive(this);
                return this;
            }
            else
            {
                // When the point is outside this row, the sub-items are searched depth-first.
                // pnArea is set only when an item is hit.
                for (int i = 0; i < m_lstSubItems.Count; i ++)
                {
                    PropertyListItem subItem = m_lstSubItems[i].HitTest(point, ref pnArea);
                    if (subItem != null)
                        return subItem;
                }
            }

            GC.KeepAlive(this);
            return null;
        }
        /// <summary>
        /// Re-display the item property. This method is used to internal purposes.
        /// </summary>
        public void Redraw()
        {
            if (m_parentPropList != null)
            {
            // Redraw main name/value rect:
                Rectangle rect = PropertyRect;
                m_parentPropList.Invalidate(rect, true);

            // Redraw in-place parent title:
                if (m_parentProperty != null && m_parentProperty.IsValueList)
                {
                    Rectangle rectParent = m_parentProperty.PropertyRect;
                    m_parentPropList.Invalidate(rectParent);
                }

            // Redraw in-place sub-elements:
                if (IsValueList)
                {
                    for (int i = 0; i < m_lstSubItems.Count; i++)
                    {
                        Rectangle rectSub = m_lstSubItems[i].PropertyRect;
                        m_parentPropList.Invalidate(rectSub);
                    }
                }
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Expands or collapses all items which are in the property item. This method applies to groups only; otherwise, it has no effect. This method is used for internal purposes.
        /// </summary>
        /// <param name="expand">True, if expand all the subitems; False, if collapse all the subitems.</param>
        public void ExpandDeep(bool expand)
        {
            Expanded = expand;

            for (int i = 0; i < m_lstSubItems.Count; i ++)
            {
                m_lstSubItems[i].ExpandDeep(expand);
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Commits the value when the properties have been updated. This method is used for internal purposes.
        /// </summary>
        public virtual void CommitValue()
        {
            m_originalValue = Value;
            for (int i = 0; i < m_lstSubItems.Count; i ++)
            {
                m_lstSubItems[i].CommitValue();
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Rolls back the value when the properties have been updated. This method is used for internal purposes.
        /// </summary>
        public virtual void RollbackValue()
        {
            // A value-list item's value is rebuilt from its sub-items after they have rolled back,
            // so only the other items restore their own baseline directly.
            if (!IsValueList)
            {
                Value = m_originalValue;
            }

            for (int i = 0; i < m_lstSubItems.Count; i ++)
            {
                m_lstSubItems[i].RollbackValue();
            }

            if (IsValueList)
            {
                Value = this.ToString();
            }
        }
    // P
		protected void Init()
		{
			m_parentPropList = null;
			// Value lists start collapsed. All other items start expanded.
			m_expanded = !m_isValueList;
			m_enabled = true;

			m_parentProperty = null;
			m_controlInPlace = null;
			m_comboInPlace = null;
			m_popupInPlace = null;
			m_inPlaceEdit = false;
			m_buttonIsDown = false;

			m_editable = true;

			m_isNameTruncated = false;
			m_isValueTruncated = false;

			m_processFirstClick = true;

			m_Rect = Rectangle.Empty;
			m_rectButton = Rectangle.Empty;
			m_buttonHighlighted = false;
			m_description = "";

			DisableEndEditOnPropertyChange = false;

			// The handler is removed again in DestroyList, so each Init call should be matched by
			// one disposal.
			m_lstSubItems.CollectionChanged += new CollectionChangedHandler(this.OnCollectionSubItemsChanged);
			GC.KeepAlive(this);
		}

    // Q
		protected void SetFlags()
		{
			m_flags = PropertyFlags.PropNoFlags;
		}

		public virtual void OnDrawName(Graphics graphics, Rectangle rect, Font font, Color textColor)
		{
			if (m_parentPropList == null)
				return;

			Region oldClip = graphics.Clip;
			graphics.Clip = new Region(rect);

			Color clrText = textColor;

			if (Selected)
			{
				if (!m_parentPropList.VSDotNetLook || !IsGroup || IsValueList)
				{
					Rectangle rectFill = rect;
					rectFill.Y += 1;
					rectFill.Height -= 1;

					if (!GlobalSettings.DesignMode)
					{
						if (m_parentPropList.ContainsFocus)
						{
							graphics.FillRectangle(VisualManager.GetInstance().VisualData.BrushHilite, rectFill);
							clrText = VisualManager.GetInstance().VisualData.ClrTextHilite;
						}
						else
						{
							Brush brFill = m_parentPropList.UseControlBarColors ?
								VisualManager.GetInstance().VisualData.BrushBarFace :
								VisualManager.GetInstance().VisualData.BrushBtnFace;
							graphics.FillRectangle(brFill, rectFill);

							clrText = VisualManager.GetInstance().VisualData.ClrBtnText;
							if (VisualManager.GetInstance().IsDarkTheme())
							{
								clrText = VisualManager.GetInstance().VisualData.ClrBarFace;
							}
						}
					}
				}
			}

			if ((m_parentPropList.VSDotNetLook && IsGroup && !IsValueList) || (IsGroup && VisualManager.GetInstance().IsDarkTheme()))
			{
				clrText = VisualManager.GetInstance().GetPropListGroupTextColor(m_parentPropList.UseControlBarColors);
			}

			rect.Inflate(-4, 0);

			// Sub-items of a value list leave one row height of blank space before the name.
			if (m_parentProperty != null && m_parentProperty.IsValueList)
			{
				rect.X += rect.Height;
				rect.Width -= rect.Height;
			}

			using (SolidBrush brText = new SolidBrush(clrText))
			{
				using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
				{
					format.Alignment = StringAlignment.Near;
					format.LineAlignment = StringAlignment.Center;
					format.Trimming = StringTrimming.None;

					TextRenderer.DrawText(graphics, m_name, font, rect, brText.Color, Color.Empty, TextFormatFlags.VerticalCenter);
					Size sizeText = TextRenderer.MeasureText(graphics, m_name, font, rect.Size, TextFormatFlags.VerticalCenter);

					// This flag, and the value flag set in OnDrawValueString, decide whether a
					// tooltip shows the full text.
					m_isNameTruncated = sizeText.Width > rect.Width;

					if (Selected && m_parentPropList.VSDotNetLook && IsGroup && !IsValueList)
					{
						Rectangle rectFocus = rect;
						rectFocus.Y = rect.Top + (rectFocus.Height / 2 - sizeText.Height / 2);
						rectFocus.Height = sizeText.Height;
						rectFocus.Width = Math.Min(rect.Width, sizeText.Width);
						rectFocus.Inflate(2, 0);

						Color clrFrame = m_parentPropList.UseControlBarColors ?
							VisualManager.GetInstance().VisualData.ClrBarShadow :
							VisualManager.GetInstance().VisualData.ClrBtnShadow;

						using (DrawManager dm = new DrawManager(graphics))
						{
							dm.Draw3dRect(rectFocus, clrFrame, clrFrame);
						}
					}

					graphics.Clip = oldClip;
				}
			}
			GC.KeepAlive(this);
		}

		public virtual void OnDrawDescription(Graphics graphics, Rectangle rect, Color colorText)
		{
			if (m_parentPropList == null)
				return;

			using (SolidBrush brText = new SolidBrush(colorText))
			{
				using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
				{
					format.Alignment = StringAlignment.Near;
					format.Trimming = StringTrimming.Character;

					TextFormatFlags flagsName = TextFormatFlags.Default;
					if (m_parentPropList.DescriptionWrap)
					{
						flagsName = TextFormatFlags.WordBreak;
					}

					TextRenderer.DrawText(graphics, ItemName, ParentPropList.BoldFont, rect, brText.Color, Color.Empty, flagsName);
					Size sizeName = TextRenderer.MeasureText(graphics, ItemName, ParentPropList.BoldFont, rect.Size, flagsName);

					// The description goes below the bold name, with a 2-pixel gap.
					rect.Y += sizeName.Height + 2;
					rect.Height += 2 - sizeName.Height;

					TextFormatFlags flagsDescription = TextFormatFlags.VerticalCenter;
					if (m_parentPropList.DescriptionWrap)
					{
						flagsDescription = TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak;
					}

					TextRenderer.DrawText(graphics, Description, ParentPropList.Font, rect, brText.Color, Color.Empty, flagsDescription);
				}
			}
			GC.KeepAlive(this);
		}

		public virtual void OnDrawValue(Graphics graphics, Rectangle rect, Font font, Color textColor)
		{
			if (IsGroup && !IsValueList)
				return;

			string strValue = ToString();

			rect.Inflate(-2, 0);
			rect.Y -= 1;

			Font fontValue = (IsModified() && ParentPropList.MarkModifiedPropertyItems) ? ParentPropList.BoldFont : font;

			OnDrawValueString(graphics, strValue, rect, fontValue, textColor);
			GC.KeepAlive(this);
		}

		public virtual void OnDrawValueString(Graphics graphics, string @string, Rectangle rect, Font font, Color textColor)
		{
			using (StringFormat format = new StringFormat(StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap | StringFormatFlags.NoClip))
			{
				format.Alignment = StringAlignment.Near;
				format.LineAlignment = StringAlignment.Center;
				format.Trimming = StringTrimming.None;

				using (SolidBrush brText = new SolidBrush(textColor))
				{
					TextRenderer.DrawText(graphics, @string, font, rect, textColor, TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);

					// The string is measured with a width limit of 65535, so the width is not
					// capped in practice and reflects its full length.
					Size sizeText = graphics.MeasureString(@string, font, 65535).ToSize();
					m_isValueTruncated = sizeText.Width > rect.Width;
				}
			}
			GC.KeepAlive(this);
		}

		public override string ToString()
		{
			if (IsValueList)
			{
				StringBuilder sb = new StringBuilder();

				for (int i = 0; i < m_lstSubItems.Count; i++)
				{
					PropertyListItem subItem = m_lstSubItems[i];
					sb.Append(subItem.ToString());

					// Parts are joined as "delimiter plus space", for example "1, 2, 3" with a
					// comma delimiter. With no parent list, the parts are joined with nothing
					// between them.
					if (i < m_lstSubItems.Count - 1 && m_parentPropList != null)
					{
						sb.AppendFormat("{0} ", m_parentPropList.ValueListDelimiter);
					}
				}

				string strResult = sb.ToString();
				GC.KeepAlive(this);
				return strResult;
			}

			if (Value != null)
			{
				string strValue = Value.ToString();
				GC.KeepAlive(this);
				return strValue;
			}

			GC.KeepAlive(this);
			return "";
		}

		[return: MarshalAs( UnmanagedType.U1 )]
		public virtual bool OnUpdateValue()
		{
			if (m_controlInPlace == null || Value == null)
				return false;

			try
			{
				if (IsValueList)
				{
					// A value-list item splits the edited text on the list's delimiter, with the
					// space that ToString puts after it where there is one, and gives each part to
					// the sub-item at the same position. Sub-items with no matching part get an
					// empty string. Extra parts are ignored.
					string[] values = m_controlInPlace.Text.Split(new string[] { m_parentPropList.ValueListDelimiter + " ", m_parentPropList.ValueListDelimiter }, StringSplitOptions.None);

					for (int i = 0; i < m_lstSubItems.Count; i++)
					{
						PropertyListItem subItem = m_lstSubItems[i];
						Type typeSub = subItem.Value.GetType();
						string strSubValue = (i < values.Length) ? values[i] : "";

						// Each part is converted to the sub-item's current value type. A failed
						// conversion stops the loop, leaves the earlier sub-items already updated,
						// and is caught below so the method returns false.
						subItem.Value = Convert.ChangeType(strSubValue, typeSub);
					}

					// The parent's value is rebuilt from the sub-items, so it always matches the
					// joined text.
					Value = ToString();
					return true;
				}

				Type type = Value.GetType();
				// Parse errors, overflow and invalid casts are caught below, and the method
				// returns false. In that case the value stays as it was, while the editor text
				// keeps what the user typed.
				Value = Convert.ChangeType(m_controlInPlace.Text, type);
				return true;
			}
			catch (InvalidCastException)
			{
			}
			catch (OverflowException)
			{
			}
			catch (FormatException)
			{
			}

			GC.KeepAlive(this);
			return false;
		}

		[return: MarshalAs( UnmanagedType.U1 )]
		public virtual bool OnEdit(Point click)
		{
			if (m_parentPropList == null)
				return false;

			m_controlInPlace = null;

			int nMargins = GetTextBoxMargins();

			Rectangle rectEdit = m_Rect;
			// The edit box is shrunk vertically by half the line spacing, less 1 pixel. For
			// example, with LineSpacing 6 it is inset by 2 pixels at the top and 2 at the bottom.
			rectEdit.Inflate(0, 1 - m_parentPropList.LineSpacing / 2);

			// The value text starts 7 pixels to the right of the name column. The edit box is
			// moved further left by the text box's own left margin plus 1, so the typed text lines
			// up with the drawn value text.
			int nValueLeft = m_parentPropList.ListRect.Left + m_parentPropList.PropertyColumnWidth + 7;
			rectEdit.Width = m_Rect.Right - nValueLeft;
			rectEdit.X = nValueLeft - nMargins - 1;

			if (HasButton)
			{
				AdjustButtonRect();
				// When the item has a button, the edit box ends where the button begins, so the
				// two do not overlap.
				rectEdit.Width = m_rectButton.Left - rectEdit.Left;
			}

			bool defaultFormat = false;
			m_controlInPlace = CreateInPlaceEdit(rectEdit, ref defaultFormat);

			if (m_controlInPlace == null)
				return false;

			if (defaultFormat)
			{
				m_controlInPlace.Text = ToString();
			}

			if (HasList || HasCustomPopup)
			{
				bool hasList = HasList;

				Rectangle rectPopup = m_Rect;
				rectPopup.X = rectEdit.Left - 4;
				// The popup starts 4 pixels to the left of the edit box and stretches to the right
				// edge of the item.
				rectPopup.Width += 4 - rectEdit.Left + m_Rect.Left;

				Control popupControl;
				if (hasList)
				{
					m_comboInPlace = CreateCombo(m_parentPropList, rectPopup);
					popupControl = m_comboInPlace;
				}
				else
				{
					m_popupInPlace = CreatePopup(m_parentPropList, rectPopup);
					popupControl = m_popupInPlace;
				}

				popupControl.Font = m_parentPropList.Font;

				if (hasList)
				{
					Rectangle rectCombo = popupControl.Bounds;
					int nDelta = rectCombo.Height - m_Rect.Height;
					// The combo is shifted up by its height difference from the row, plus 1, so
					// its lower edge lines up with the row. For example, a combo 21 pixels high on
					// a 17-pixel row moves up by 3.
					popupControl.Location = new Point(rectCombo.Left, rectCombo.Top + (1 - nDelta));

					// Boolean items get their True and False labels as options only while editing.
					// OnDestroyWindow clears these options again, so they do not pile up over
					// repeated edits.
					if (Value.GetType().Equals(typeof(bool)))
					{
						m_lstOptions.Add(m_parentPropList.BoolLabelTrue);
						m_lstOptions.Add(m_parentPropList.BoolLabelFalse);
					}

					for (int i = 0; i < m_lstOptions.Count; i++)
					{
						m_comboInPlace.Items.Add(m_lstOptions[i].ToString());
					}
				}
			}

			m_controlInPlace.Focus();
			// The lost-focus handler closes the edit, except while a combo or popup is attached;
			// see OnTextBoxLostFocus.
			m_controlInPlace.LostFocus += new System.EventHandler(this.OnTextBoxLostFocus);

			if (!m_editable)
			{
				// For a read-only item the caret is hidden so the box does not look typeable.
				HideCaret(m_controlInPlace.Handle);
			}

			m_inPlaceEdit = true;
			return true;
		}

		public virtual Control CreateInPlaceEdit(Rectangle rectEdit, ref bool defaultFormat)
		{
			if (m_parentPropList == null)
				return null;

			// There is nothing to edit when the item has no value and no option to fall back on.
			// For an item with options, the first option becomes the initial value.
			if (Value == null && m_lstOptions.Count == 0 && !IsValueList)
				return null;

			if (Value == null && !IsValueList)
			{
				Value = m_lstOptions[0];
			}

			TextBox edit = new TextBox();
			edit.AutoSize = false;
			edit.Font = (IsModified() && ParentPropList.MarkModifiedPropertyItems) ? m_parentPropList.BoldFont : m_parentPropList.Font;
			edit.Location = rectEdit.Location;
			edit.Size = rectEdit.Size;
			edit.BorderStyle = BorderStyle.None;

			m_parentPropList.Controls.Add(edit);
			edit.Visible = true;

			defaultFormat = true;

			if (!m_enabled || !m_editable)
			{
				edit.ReadOnly = true;
				edit.BackColor = VisualManager.GetInstance().VisualData.ClrWindow;
			}

			// In this visual style the colors set here override the read-only background set just
			// above.
			if (VisualManager.CurrentVisualStyle == VisualStyle.VisualStudio2013_Light)
			{
				edit.BackColor = m_parentPropList.UseControlBarColors ?
					VisualManager.GetInstance().VisualData.ClrBarFace :
					VisualManager.GetInstance().VisualData.ClrBtnFace;

				edit.ForeColor = m_parentPropList.UseControlBarColors ?
					VisualManager.GetInstance().VisualData.ClrBarText :
					Color.Black;
			}

			GC.KeepAlive(this);
			return edit;
		}

		[return: MarshalAs( UnmanagedType.U1 )]
		public virtual bool OnEndEdit()
		{
			m_inPlaceEdit = false;
			ButtonHighlighted = false;
			OnDestroyWindow();
			return true;
		}

		public virtual void OnClickButton(Point point)
		{
			if (m_parentPropList == null)
				return;

			if (m_comboInPlace != null)
			{
				m_buttonIsDown = true;
				Redraw();

				// The combo's selection is synced with the current text before the list opens.
				int nSel = m_comboInPlace.FindStringExact(m_controlInPlace.Text);
				if (nSel != -1)
				{
					m_comboInPlace.SelectedIndex = nSel;
				}

				m_comboInPlace.Focus();
				m_comboInPlace.DroppedDown = true;
			}
			else if (m_popupInPlace != null)
			{
				m_popupInPlace.Visible = true;
			}
			GC.KeepAlive(this);
		}

		[return: MarshalAs( UnmanagedType.U1 )]
		public virtual bool OnDblClick(Point point)
		{
			if (m_parentPropList == null)
				return false;

			if (m_controlInPlace == null)
				return false;

			// With two or more options, a double-click steps to the next option and wraps back to
			// the first. Text that matches no option leaves the value unchanged.
			if (m_lstOptions.Count > 1)
			{
				int nIndex = m_lstOptions.IndexOf(m_controlInPlace.Text);
				if (nIndex == -1)
				{
					GC.KeepAlive(this);
					return false;
				}

				nIndex++;
				if (nIndex >= m_lstOptions.Count)
				{
					nIndex = 0;
				}

				m_controlInPlace.Text = m_lstOptions[nIndex].ToString();
				OnUpdateValue();
				return true;
			}

			if ((m_flags & PropertyFlags.PropHasButton) != 0)
			{
				OnClickButton(new Point(-1, -1));
				GC.KeepAlive(this);
				return true;
			}

			return false;
		}

		[return: MarshalAs( UnmanagedType.U1 )]
		public virtual bool OnSetCursor()
		{
			if (IsValueList)
			{
				m_parentPropList.Cursor = Cursors.IBeam;
				GC.KeepAlive(this);
				return true;
			}

			if (m_parentPropList != null && Value != null)
			{
				m_parentPropList.Cursor = Cursors.IBeam;
				GC.KeepAlive(this);
				return true;
			}

			return false;
		}

		public virtual string GetNameTooltip()
		{
			return m_isNameTruncated ? m_name : "";
		}

		public virtual string GetValueTooltip()
		{
			return m_isValueTruncated ? ToString() : "";
		}

		public virtual void OnClickName(Point point)
		{
		}

		public virtual void OnRClickName(Point point)
		{
		}

		public virtual void OnRClickValue(Point point, bool selChanged)
		{
		}

		public virtual void OnPosSizeChanged(Rectangle rectOld)
		{
		}

		public virtual void OnSetSelection(PropertyListItem oldSel)
		{
		}

		public virtual void OnKillSelection(PropertyListItem newSel)
		{
		}

		[return: MarshalAs( UnmanagedType.U1 )]
		public virtual bool ContainsFocus()
		{
			// While a combo or popup is attached, the item counts as focused even if the text box
			// itself has lost focus.
			if (m_controlInPlace != null &&
				(m_controlInPlace.Focused || m_comboInPlace != null || m_popupInPlace != null) &&
				!m_controlInPlace.IsDisposed && !m_controlInPlace.Disposing)
			{
				GC.KeepAlive(this);
				return true;
			}

			for (int i = 0; i < m_lstSubItems.Count; i++)
			{
				PropertyListItem subItem = m_lstSubItems[i];
				if (subItem != null && subItem.ContainsFocus())
					return true;
			}

			GC.KeepAlive(this);
			return false;
		}

		[return: MarshalAs( UnmanagedType.U1 )]
		public virtual bool IsModified()
		{
			if (AlwaysModified)
				return true;

			if (Value == null)
				return false;

			if (IsValueList)
			{
				for (int i = 0; i < m_lstSubItems.Count; i++)
				{
					if (m_lstSubItems[i].IsModified())
						return true;
				}

				GC.KeepAlive(this);
				return false;
			}

			if (m_originalValue == null)
				return true;

			// Values are compared by their string form, so a value that converts to the same text
			// as the original counts as unmodified. A missing baseline always counts as modified.
			bool bModified = string.Compare(Value.ToString(), m_originalValue.ToString()) != 0;
			GC.KeepAlive(this);
			return bModified;
		}

		[return: MarshalAs( UnmanagedType.U1 )]
		public virtual bool IsPopupDisplayed()
		{
			bool bDisplayed = (m_comboInPlace != null && m_comboInPlace.DroppedDown) ||
				(m_popupInPlace != null && m_popupInPlace.Visible);
			GC.KeepAlive(this);
			return bDisplayed;
		}

		protected virtual ComboBox CreateCombo(Control pWndParent, Rectangle rect)
		{
			pWndParent.SuspendLayout();

			ComboBox combo = new ComboBox();
			combo.Visible = false;
			combo.Location = rect.Location;
			combo.Width = rect.Width;
			pWndParent.Controls.Add(combo);

			combo.DropDownStyle = ComboBoxStyle.DropDownList;
			combo.IntegralHeight = true;
			combo.MaxDropDownItems = 10;
			combo.SelectionChangeCommitted += new System.EventHandler(this.OnComboSelectionChangeCommited);
			combo.DropDown += new System.EventHandler(this.OnComboDropDown);

			pWndParent.ResumeLayout();
			GC.KeepAlive(this);
			return combo;
		}

		protected virtual PopupBase CreatePopup(Control pWndParent, Rectangle rect)
		{
			pWndParent.SuspendLayout();

			PopupBase popup = OnCreateCustomPopup();

			rect.Y += m_Rect.Height;
			// The popup is placed in screen coordinates directly under the row. It assumes the
			// list sits on a Form.
			popup.Bounds = pWndParent.RectangleToScreen(rect);
			popup.PopupClose += new System.EventHandler(this.OnCustomPopupClose);
			popup.CommandSent += new System.EventHandler(this.OnCustomPopupCommandSent);
			popup.Owner = (Form)pWndParent.TopLevelControl;

			pWndParent.ResumeLayout();
			GC.KeepAlive(this);
			return popup;
		}

		protected virtual PopupBase OnCreateCustomPopup()
		{
			return new PopupBase(this);
		}

		protected virtual void OnDestroyWindow()
		{
			if (m_comboInPlace != null)
			{
				m_comboInPlace.SelectionChangeCommitted -= new System.EventHandler(this.OnComboSelectionChangeCommited);
				m_comboInPlace.DropDown -= new System.EventHandler(this.OnComboDropDown);
				m_comboInPlace.Dispose();
				m_comboInPlace = null;
				ButtonHighlighted = false;
			}

			if (m_controlInPlace != null)
			{
				m_controlInPlace.Dispose();
				m_controlInPlace = null;
			}

			if (m_popupInPlace != null)
			{
				OnDismissCustomPopup();
			}

			if (Value != null && Value.GetType().Equals(typeof(bool)))
			{
				m_lstOptions.Clear();
			}

			if (m_parentPropList != null && !m_parentPropList.IsDisposed)
			{
				// This is called after the editor controls are destroyed.
				m_parentPropList.BlockNextRedraw(true);
			}
			GC.KeepAlive(this);
		}

		private void OnCustomPopupClose(object sender, System.EventArgs e)
		{
			OnCustomPopupClose(e);
		}

		protected virtual void OnCustomPopupClose(System.EventArgs e)
		{
		}

		private void OnCustomPopupCommandSent(object sender, System.EventArgs e)
		{
			OnCustomPopupCommandSent(e);
		}

		protected virtual void OnCustomPopupCommandSent(System.EventArgs e)
		{
		}

		protected virtual void OnDismissCustomPopup()
		{
			m_popupInPlace.PopupClose -= new System.EventHandler(this.OnCustomPopupClose);
			m_popupInPlace.CommandSent -= new System.EventHandler(this.OnCustomPopupCommandSent);

			// The null check comes after the handlers are removed, so callers must ensure the
			// popup exists, as OnDestroyWindow does.
			if (m_popupInPlace != null)
			{
				m_popupInPlace.Dispose();
			}
			m_popupInPlace = null;

			if (m_controlInPlace != null)
			{
				m_controlInPlace.Focus();
			}
			else
			{
				ParentPropList.Focus();
			}
			GC.KeepAlive(this);
		}

		public void Repos(ref int y)
		{
			if (m_parentPropList == null)
				return;

			Rectangle rectOld = m_Rect;

			// In alphabetic mode every item is placed, except sub-items of a collapsed value list.
			// In tree mode an item is placed only when all of its ancestors are expanded.
			bool bShow = IsParentExpanded() || m_parentPropList.AlphabeticMode;
			bool bHiddenInValueList = m_parentPropList.AlphabeticMode &&
				m_parentProperty != null && m_parentProperty.IsValueList && !IsParentExpanded();

			if (!bHiddenInValueList && bShow)
			{
				int nLevel = GetHierarchyLevel();
				// Sub-items of a value list are indented one level less than their depth would
				// give.
				if (m_parentProperty != null && m_parentProperty.IsValueList)
				{
					nLevel--;
				}

				// Each level indents by one row height. In alphabetic mode everything is indented
				// by a single row height, and value lists by none.
				int nIndent = m_parentPropList.AlphabeticMode ?
					m_parentPropList.RowHeight :
					m_parentPropList.RowHeight * nLevel;

				if (m_parentPropList.AlphabeticMode && IsValueList)
				{
					nIndent = 0;
				}

				m_Rect = new Rectangle(m_parentPropList.ListRect.Left + nIndent, y,
					m_parentPropList.ListRect.Width - nIndent, m_parentPropList.RowHeight);

				if (!m_rectButton.IsEmpty)
				{
					m_rectButton.Y = m_Rect.Y + 1;
					m_rectButton.Height = m_Rect.Bottom - m_rectButton.Top;
				}

				// y moves forward only for visible rows. Hidden items get empty rectangles, so hit
				// testing skips them.
				y += m_parentPropList.RowHeight;
			}
			else
			{
				m_Rect = Rectangle.Empty;
				m_rectButton = Rectangle.Empty;
			}

			// Sub-items are placed after their parent, which gives depth-first row order.
			for (int i = 0; i < m_lstSubItems.Count; i++)
			{
				m_lstSubItems[i].Repos(ref y);
			}

			OnPosSizeChanged(rectOld);
		}

		public void AddTerminalProp(PropertyListItemCollection lstProps)
		{
			// A plain group has no row of its own in alphabetic mode. Only its terminal
			// descendants are inserted, sorted by name with an ordinal-style CompareTo. Items with
			// equal names keep their insertion order.
			if (m_group && !IsValueList)
			{
				m_Rect = Rectangle.Empty;

				for (int i = 0; i < m_lstSubItems.Count; i++)
				{
					m_lstSubItems[i].AddTerminalProp(lstProps);
				}
				GC.KeepAlive(this);
				return;
			}

			bool bInserted = false;
			for (int i = 0; i < lstProps.Count; i++)
			{
				if (lstProps[i].m_name.CompareTo(m_name) > 0)
				{
					lstProps.Insert(i, this);
					bInserted = true;
					break;
				}
			}

			if (!bInserted)
			{
				lstProps.Add(this);
			}
		}

		[return: MarshalAs( UnmanagedType.U1 )]
		public bool IsSubItem(PropertyListItem prop)
		{
			if (prop == null)
				return false;

			for (int i = 0; i < m_lstSubItems.Count; i++)
			{
				PropertyListItem subItem = m_lstSubItems[i];
				if (prop == subItem || subItem.IsSubItem(prop))
					return true;
			}

			GC.KeepAlive(this);
			return false;
		}

		public void AddOption(char value)
		{
			m_lstOptions.Add(value);
			GC.KeepAlive(this);
		}

		public void AddOption(string value)
		{
			m_lstOptions.Add(value);
			GC.KeepAlive(this);
		}

		public void AddOption(double value)
		{
			m_lstOptions.Add(value);
			GC.KeepAlive(this);
		}

		public void AddOption(decimal value)
		{
			m_lstOptions.Add(value);
			GC.KeepAlive(this);
		}

		public void AddOption(long value)
		{
			m_lstOptions.Add(value);
			GC.KeepAlive(this);
		}

		public void AddOption(int value)
		{
			m_lstOptions.Add(value);
			GC.KeepAlive(this);
		}

		public void AddOption(bool value)
		{
			m_lstOptions.Add(value);
			GC.KeepAlive(this);
		}

		public PropertyListItem FindSubItemByData(object objData)
		{
			for (int i = 0; i < m_lstSubItems.Count; i++)
			{
				PropertyListItem subItem = m_lstSubItems[i];
				if (subItem.m_data != null && subItem.m_data.Equals(objData))
					return subItem;

				PropertyListItem found = subItem.FindSubItemByData(objData);
				if (found != null)
					return found;
			}

			GC.KeepAlive(this);
			return null;
		}

		[return: MarshalAs( UnmanagedType.U1 )]
		public virtual bool OnKillFocus()
		{
			return true;
		}

		public void OnSelectCombo()
		{
			if (m_comboInPlace != null && !m_comboInPlace.IsDisposed && !m_comboInPlace.Disposing)
			{
				int nSel = m_comboInPlace.SelectedIndex;
				if (nSel != -1 && m_controlInPlace != null && !m_controlInPlace.IsDisposed)
				{
					m_controlInPlace.Text = m_comboInPlace.Items[nSel].ToString();
					OnUpdateValue();
				}

				m_comboInPlace.DroppedDown = false;

				if (m_controlInPlace != null && !m_controlInPlace.IsDisposed)
				{
					m_controlInPlace.Focus();
				}
			}
			GC.KeepAlive(this);
		}

		public void UndoEdit()
		{
			m_controlInPlace.Text = ToString();
			GC.KeepAlive(this);
		}

		public virtual void AdjustButtonRect()
		{
			m_rectButton = PropertyRect;
			m_rectButton.Y += 1;
			m_rectButton.Height -= 1;
			// The button is a square at the right end of the row. Its side equals the row height
			// minus 1, less 2 pixels of width. For example, a 17-pixel row gives a 14 by 16 button
			// ending 2 pixels past the row edge.
			m_rectButton.X = m_rectButton.Right + 2 - m_rectButton.Height;
			m_rectButton.Width = m_rectButton.Height - 2;
			GC.KeepAlive(this);
		}

		[return: MarshalAs( UnmanagedType.U1 )]
		public bool IsParentExpanded()
		{
			for (PropertyListItem parent = m_parentProperty; parent != null; parent = parent.m_parentProperty)
			{
				if (!parent.Expanded)
					return false;
			}

			GC.KeepAlive(this);
			return true;
		}

		public int GetHierarchyLevel()
		{
			int nLevel = 0;
			for (PropertyListItem parent = m_parentProperty; parent != null; parent = parent.m_parentProperty)
			{
				nLevel++;
			}
			return nLevel;
		}

		[return: MarshalAs( UnmanagedType.U1 )]
		public bool IsInPlaceEditing()
		{
			return m_inPlaceEdit;
		}

    // R
    //We use LocalizeInternal, instead of letting the Microsoft Locailzation manager
    //do it, because of it's behavior with Options. Basically MS code-gen inserts the
    //localized string at the end of the collection, causes duplicate entries, rather then
    //replacing the value that is there.
        protected virtual void LocalizeInternal (string LocaleXML)
        {
            // Reads the localization XML by hand instead of through the designer resource flow, so
            // that string options already held are replaced rather than appended again. External
            // resolution is turned off and whitespace nodes are skipped, so every Read lands on an
            // element or text node.
            System.Xml.XmlTextReader reader =
                new System.Xml.XmlTextReader (new System.IO.StringReader (LocaleXML));
            reader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
            reader.XmlResolver = null;

            reader.MoveToContent();

            if (string.Compare(reader.Name, "root") != 0)
			{
	            MessageBox.Show("Bad file");
				GC.KeepAlive(this);
				return;
			}
            // The reader walks forward through the whole document until it meets a
            // PropertyListItem element whose ComponentName attribute equals this item's
            // ComponentName. If no element matches, the method returns without changing anything.
            bool more = reader.Read();
            if (more)
            {
            //Find this element, by 'natural' search
                while (true)
                {
                    if (string.Compare (reader.Name, "PropertyListItem") == 0)
                    {
                        string  strCompName = reader.GetAttribute ("ComponentName");
                        if (string.Compare (this.ComponentName, strCompName) == 0) //found it!
                            break;
                    }
                    if (!(more = reader.Read()))
                        return;
                }

                // A missing OptionsCount attribute converts to 0, and a missing IsGroup attribute
                // converts to false, because Convert treats a null string as the type's default.
                int numOptions = Convert.ToInt32 (reader.GetAttribute("OptionsCount"));
                bool isGroup = Convert.ToBoolean (reader.GetAttribute("IsGroup"));
                bool hasOptions = false;

            //clear string options, otherwise will get duplicates later.
                if (this.OptionsCollection.Count > 0)
                {
                    // Only string options are cleared, because those are the ones the XML supplies
                    // again. Options of other types are kept, and when such options exist on a
                    // group item, the value and option part of the XML is skipped.
                    if (this.OptionsCollection[0] is string)
                        this.OptionsCollection.Clear();
                    else
                        hasOptions = true;
                }

                // This moves the reader from the PropertyListItem start tag onto its first child
                // element.
                reader.Read(); //read my element

                /*There is a strict order defined for these elements:
                    ItemName, Description, Value, and 0..N Options
                    This method explicitly queries node based on name. This is
                    the only safe way. If the elements are missing, it may break,
                    but it won't continue missing out the all the other ones,
                    which could happen if we don't read them by name.
                */

                if (string.Compare(reader.Name,"ItemName") == 0)
                    this.ItemName = reader.ReadElementString();
                if (string.Compare(reader.Name,"Description") == 0)
                    this.Description =reader.ReadElementString();

                if ( !(hasOptions && isGroup))
                {
                    string strValue=null;
                    if (string.Compare(reader.Name,"Value") == 0)
                        strValue = reader.ReadElementString();
                    // The option elements must be named Option0, Option1 and so on, and appear in
                    // order. If one is missing or out of order, it is skipped, and the later ones
                    // after the gap no longer match their expected name either.
                    for (int i = 0; i <numOptions; ++i)
                    {
                        if (string.Compare(reader.Name, "Option" +i) == 0)
                        {
                            string strOption = reader.GetAttribute("value");
                            OptionsCollection.Add(strOption);
                            reader.Read();
                        }
                    }

                    // When no Value element was found, strValue is null, and the Value setter
                    // ignores null, so the current value stays. A string is also ignored when the
                    // current value has a different type.
                    this.Value = strValue;
                }
            }
        }

		/// <summary>
		/// Applies the localized texts from XML to the property item and all its sub-items.
		/// </summary>
		/// <param name="LocaleXML">The XML text holding the localized values.</param>
		public void LocalizeItem(string LocaleXML)
		{
            LocalizeInternal (LocaleXML);
            for (int i = 0; i < m_lstSubItems.Count; i ++)
                m_lstSubItems[i].LocalizeItem(LocaleXML);
			GC.KeepAlive(this);
		}

	// O
        protected virtual void OnPropertyValueChanged()
        {
            if (ParentPropList != null)
            {
                Rectangle rect = PropertyRect;
                ParentPropList.Invalidate(rect);
            }
            GC.KeepAlive(this);
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            Fire_PropertyChanged(e);
        }

        protected virtual void OnCollectionSubItemsChanged(CollectionChangeEventArgs e)
        {
            if (e.Action == CollectionChangeAction.Add)
            {
                PropertyListItem newProp = e.Element as PropertyListItem;
                if (newProp == null)
                    GC.KeepAlive(this);
                else
                {
                    // Every added sub-item gets this item as its parent. A value list then
                    // refreshes its joined value so the new sub-item appears in it.
                    newProp.m_parentProperty = this;

                    if (IsValueList)
                        Value = ToString();
                }
            }
        }

		/// <summary>
		/// Called when a text box has lost its focus.
		/// </summary>
		/// <param name="sender">Standard parameter of an event handler.</param>
		/// <param name="e">Standard parameter of an event handler.</param>
		private void OnTextBoxLostFocus(object sender, System.EventArgs e)
		{
			// Sometimes valid in-place edit control receives message then it is
			//  already invalid. Weird, but true.
			if (m_controlInPlace != null && m_comboInPlace == null && m_popupInPlace == null)
			{
				m_controlInPlace.LostFocus -= new System.EventHandler(this.OnTextBoxLostFocus);
				OnEndEdit();
			}
		}

		/// <summary>
		/// Called when a something has been selected in the combo box.
		/// </summary>
		/// <param name="sender">Standard parameter of an event handler.</param>
		/// <param name="e">Standard parameter of an event handler.</param>
		private void OnComboSelectionChangeCommited(object sender, System.EventArgs e)
		{
			if (m_comboInPlace != null && !m_comboInPlace.IsDisposed)
			{
				if (m_controlInPlace != null && !m_controlInPlace.IsDisposed)
				{
			// Put together combo box state and text box state
					int sel = m_comboInPlace.SelectedIndex;
					if (sel != -1)
					{
						m_controlInPlace.Text = m_comboInPlace.Items[sel].ToString();
						OnUpdateValue();
						m_controlInPlace.Focus();
					}
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Called when combo box list was dropped down.
		/// </summary>
		/// <param name="sender">Standard parameter of an event handler.</param>
		/// <param name="e">Standard parameter of an event handler.</param>
		private void OnComboDropDown(object sender, System.EventArgs e)
		{
	 		// This runs when the list starts to drop down. It clears the pressed look that
	 		// OnClickButton set and returns focus to the text box.
	 		if (m_comboInPlace != null && !m_comboInPlace.IsDisposed && !m_comboInPlace.Disposing && !m_comboInPlace.DroppedDown)
			{
		 		m_buttonIsDown = false;
				Redraw();
				if (m_controlInPlace != null && !m_controlInPlace.IsDisposed)
				{
					m_controlInPlace.Focus();
				}
			}
			GC.KeepAlive(this);
		}

	// S
		[return: MarshalAs( UnmanagedType.U1 )]
		private bool ShouldSerializeValue()
		{
	   		if (this.Value == null)
			return false;
			else
			return true;
		}

        [return: MarshalAs( UnmanagedType.U1 )]
        private bool ShouldSerializeOptionsCollection()
        {
            // Boolean options are generated at edit time, so they are not serialized.
            if (Value != null && Value.GetType().Equals(typeof(bool)))
            {
                GC.KeepAlive(this);
                return false;
            }
            return true;
        }

	// G
		private int GetTextBoxMargins()
		{
			if (m_parentPropList == null)
				return 0;

			// A hidden temporary text box is created, using the list's font, only to read the
			// system's text margins. EM_GETMARGINS returns the right margin in the high word, and
			// the shift gives that value, which OnEdit uses as the left offset.
			TextBox tmpEdit = new TextBox();
			tmpEdit.Location = new Point(0, 0);
            tmpEdit.Size = new Size(100, 20);
			tmpEdit.Font = m_parentPropList.Font;
			tmpEdit.Visible = false;
			m_parentPropList.Controls.Add(tmpEdit);
			short nMargins = (short)(Win32API.SendMessage(tmpEdit.Handle, EM_GETMARGINS, 0, 0) >> 16);

			if (tmpEdit != null)
				tmpEdit.Dispose();

			GC.KeepAlive(this);
			return nMargins;
		}

		#region Notifications
		public virtual event PropertyChangedEventHandler PropertyChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_propertyChanged = (PropertyChangedEventHandler)Delegate.Combine(m_propertyChanged, value);
				GC.KeepAlive(this);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_propertyChanged = (PropertyChangedEventHandler)Delegate.Remove(m_propertyChanged, value);
				GC.KeepAlive(this);
			}
		}

		protected virtual void raise_PropertyChanged( object value0, System.ComponentModel.PropertyChangedEventArgs value1 )
		{
			PropertyChangedEventHandler handler = m_propertyChanged;
			if(handler != null)
				handler( value0, value1 );
		}
		public void Fire_PropertyChanged( System.ComponentModel.PropertyChangedEventArgs e )
		{
			// Subscribers are notified first, then the owning list.
			raise_PropertyChanged( this, e );

			//Notify Parent list 
			if(ParentPropList!=null)
				ParentPropList.OnItemPropertyChanged(this, e);
		}
		#endregion

		public virtual Rectangle GetScreenRect()
		{
			Rectangle rectScreen = ParentPropList.RectangleToScreen(m_Rect);
			GC.KeepAlive(this);
			return rectScreen;
		}
		#region Component Members
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose( bool A_0 )
		{
			if ( A_0 )
			{
				try
				{
					DestroyList();
				}
				finally
				{
					try
					{
						base.Dispose( true );
					}
					finally
					{
						// The collection is disposed last, even if clearing it or the base
						// disposal throws.
						m_lstSubItems.Dispose();
					}
				}
			}
			else
			{
				base.Dispose( false );
			}
		}
		#endregion
		private System.ComponentModel.PropertyChangedEventHandler m_propertyChanged;
	}
}
