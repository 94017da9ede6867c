namespace FenvaVo.Controls.TabStrip
{
	using System;
	using System.Diagnostics;
	using System.IO;
	using System.Xml;
	using System.Security.Permissions;
	using System.Runtime.Serialization;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.ComponentModel.Design;

	using FenvaVo.Controls.Design;
	using FenvaVo.Shared;
	using FenvaVo.Shared.Localization;
	using FenvaVo.Visualization;

	/// <summary>
	/// Manages and displays to the user a related collection of tabs that can contain controls and components.
	/// </summary>
	/// <preliminary/>
	[Serializable()]
	[Description("Manages and displays to the user a related collection of tabs that can contain controls and components.")]
	[ToolboxBitmap(typeof(FenvaVo.Controls.TabStrip.TabControlEx))]
	[Designer(typeof(FenvaVo.Controls.Design.TabControlExDesigner))]
	[LicenseProvider(typeof(DORVANEXLicenseProvider))]
	public class TabControlEx : Panel, ISupportInitialize, ISerializable
	{
		/// <summary>
		/// License object.
		/// </summary>
		private License m_license;

		/// <summary>
		/// Tab strip displaying the tabs.
		/// </summary>
		private TabStrip m_tabStrip;

		/// <summary>
		/// Draw border around control area.
		/// </summary>
		private bool m_drawControlAreaBorder;

		/// <summary>
		/// Color of control area border.
		/// </summary>
		private Color m_controlAreaBorderColor;

		/// <summary>
		/// Size of control area border.
		/// </summary>
		private Padding m_controlAreaBorderSize;

		/// <summary>
		/// True while initialization is in progress.
		/// </summary>
		private bool m_initializing;

		/// <summary>
		/// Create an instance of TabControlEx.
		/// </summary>
		public TabControlEx()
			: base()
		{
			// The flag stays false if any step below throws, and the finally block then disposes
			// the base panel so a half-built control does not stay alive.
			bool constructed = false;

			try
			{
				// Validation runs before anything else is created, so a rejected license throws
				// before any event subscription exists.
				m_license = LicenseManager.Validate(typeof(TabControlEx), this);

				m_tabStrip = new TabStrip();

				// This goes through the property setter rather than the field, so the tab strip's
				// Dock, the alignment hook and AdjustLayout all run for the initial edge.
				TabStripAlignment = DockStyle.Bottom;

				m_tabStrip.VisualStyle = VisualManager.CurrentVisualStyle;

				m_tabStrip.Layout = TabStripLayout.AutoSize;
				m_tabStrip.Style = TabStripStyle.Flat;
				m_tabStrip.TabAreaPadding = new Padding(0, 2, 0, 1);

				m_controlAreaBorderSize = new Padding(1);
				m_controlAreaBorderColor = Color.Empty;

				m_initializing = false;
				
				m_drawControlAreaBorder = false;
				m_tabStrip.UseGlobalVisualManager = true;

				// These subscriptions are removed in ClearMembers. Any handler added here needs a
				// matching removal there, or the strip and the global notifier keep this instance
				// reachable.
				m_tabStrip.TabCollection.CollectionChanged += new CollectionChangedHandler(OnTabItemCollectionChanged);
				m_tabStrip.TabCollection.ItemPropertyChanged += new PropertyChangedHandler(OnTabItemPropertyChanged);
				m_tabStrip.NewTabClicked += new NewTabClickedEventHandler(OnNewTabClicked);
				m_tabStrip.VisibleChanged += new EventHandler(OnTabStripVisibleChanged);

				//Start localization
				GlobalNotifier.GetInstance().LocaleChanged += new LocaleChangedEventHandler(OnLocaleChanged);

				// Keeps this instance reachable until the constructor has finished its work with
				// the tab strip.
				GC.KeepAlive(this);
				constructed = true;
			}
			finally
			{
				// This runs only when an exception escaped the try block above.
				if (!constructed)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// Create an instance of TabControlEx by deserialization.
		/// </summary>
		protected TabControlEx(SerializationInfo info, StreamingContext context)
		{
			bool constructed = false;

			try
			{
				m_tabStrip = new TabStrip();

				m_controlAreaBorderSize = new Padding(1);
				m_controlAreaBorderColor = Color.Empty;

				m_tabStrip.UseGlobalVisualManager = true;

				try
				{
					//HACK: parent should be set before items are deserialized
					//when TabItem fires notification to redraw TabStrip parent is already set.
					m_tabStrip.Parent = this;

					// Items are stored under keys "TabItem0", "TabItem1" and so on, so for a count
					// of 3 the loop reads keys TabItem0 to TabItem2. The count and the key pattern
					// must match what GetObjectData writes.
					int TabItemCount = info.GetInt32("TabItemCount");
					// Collection events stay off while items are re-added, so no handler runs
					// against a half-built control. They are turned back on after the try block,
					// even when reading fails.
					m_tabStrip.TabCollection.DisableEvents = true;
					for (int i = 0; i < TabItemCount; i++)
					{
						string entry = "TabItem" + i.ToString();
						TabItem item = info.GetValue(entry, typeof(TabItem)) as TabItem;
						m_tabStrip.TabCollection.Add(item);
					}

					EnumConverter dockStyleEnumConvertor = new EnumConverter(typeof(DockStyle));
					EnumConverter styleEnumConvertor = new EnumConverter(typeof(TabStripStyle));
					EnumConverter visualStyleEnumConvertor = new EnumConverter(typeof(VisualStyle));
					EnumConverter layoutEnumConvertor = new EnumConverter(typeof(TabStripLayout));
					PaddingConverter paddingConvertor = new PaddingConverter();

					// The selection is restored after all items are in the collection, so the
					// stored index refers to an item that already exists.
					SelectedIndex = info.GetInt32("SelectedIndex");

					TabStripAlignment = (DockStyle)dockStyleEnumConvertor.ConvertFromString(info.GetString("TabStripAlignment"));
					Style = (TabStripStyle)styleEnumConvertor.ConvertFromString(info.GetString("TabStripStyle"));
					VisualStyle =
						(VisualStyle)visualStyleEnumConvertor.ConvertFromString(info.GetString("VisualStyle"));

					Layout =
						(TabStripLayout)layoutEnumConvertor.ConvertFromString(info.GetString("TabStripLayout"));
					ActiveTabBold = info.GetBoolean("ActiveTabBold");
					AlwaysCalcSizeForBoldFont = info.GetBoolean("AlwaysCalcSizeForBoldFont");
					TextMargin = info.GetInt32("TextMargin");
					RightImageMargin = info.GetInt32("RightImageMargin");
					DrawControlAreaBorder = info.GetBoolean("drawControlAreaBorder");
					UseGlobalVisualManager = info.GetBoolean("UseGlobalVisualManager");
				}
				catch (System.Exception ex)
				{
					System.Diagnostics.Debug.WriteLine(ex.Message);
				}

				// This runs outside the inner try, so events are turned back on whether or not
				// deserialization succeeded.
				m_tabStrip.TabCollection.DisableEvents = false;

				// The handlers are attached only after the items have been added. Because of this,
				// the Add branch of OnTabItemCollectionChanged does not run for deserialized
				// items.
				m_tabStrip.TabCollection.CollectionChanged += new CollectionChangedHandler(OnTabItemCollectionChanged);
				m_tabStrip.TabCollection.ItemPropertyChanged += new PropertyChangedHandler(OnTabItemPropertyChanged);
				m_tabStrip.NewTabClicked += new NewTabClickedEventHandler(OnNewTabClicked);
				m_tabStrip.VisibleChanged += new EventHandler(OnTabStripVisibleChanged);

				//Start localization
				GlobalNotifier.GetInstance().LocaleChanged += new LocaleChangedEventHandler(OnLocaleChanged);

				GC.KeepAlive(this);
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// Clear member objects.
		/// </summary>
		private void ClearMembers()
		{
			// Removal works with new delegate instances because delegates compare equal by target
			// and method.
			m_tabStrip.TabCollection.CollectionChanged -= new CollectionChangedHandler(OnTabItemCollectionChanged);
			m_tabStrip.TabCollection.ItemPropertyChanged -= new PropertyChangedHandler(OnTabItemPropertyChanged);

			m_tabStrip.NewTabClicked -= new NewTabClickedEventHandler(OnNewTabClicked);
			m_tabStrip.VisibleChanged -= new EventHandler(OnTabStripVisibleChanged);

			GlobalNotifier.GetInstance().LocaleChanged -= new LocaleChangedEventHandler(OnLocaleChanged);

			// The strip is disposed here because this control created it in both constructors.
			IDisposable disposable = m_tabStrip;
			if (disposable != null)
			{
				disposable.Dispose();
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Get instance of TabStrip.
		/// </summary>
		[Browsable(false)]
		public TabStrip TabStripControl
		{
			get
			{
				return m_tabStrip;
			}
		}

		/// <summary>
		/// Collection of tabs.
		/// </summary>
		[Description("Collection of tabs.")]
		[Editor(typeof(TabItemCollectionCollectionEditor), typeof(UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TabItemCollection TabCollection
		{
			get
			{
				TabItemCollection retval = m_tabStrip.TabCollection;
				GC.KeepAlive(this);
				return retval;
			}
		}

		/// <summary>
		/// Selected tab index.
		/// </summary>
		[Description("Selected tab index.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedIndex
		{
			get
			{
				int retval = m_tabStrip.SelectedIndex;
				GC.KeepAlive(this);
				return retval;
			}
			set
			{
				m_tabStrip.SelectedIndex = value;
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Alignment of tabs
		///</summary>
		[Description("Alignment of tabs")]
		public DockStyle TabStripAlignment
		{
			get
			{
				DockStyle retval = m_tabStrip.DockAlignment;
				GC.KeepAlive(this);
				return retval;
			}
			set
			{
				// None and Fill have no edge to place the strip on, so they are ignored and the
				// previous alignment is kept.
				switch (value)
				{
				case DockStyle.None:
				case DockStyle.Fill:
					//These variants are inappropriate
					break;
				default:
					// DockAlignment is what OnCalcControlAreaRect reads to decide which side of
					// the client area to cut off. Dock is what actually places the strip. Both
					// must be set together.
					m_tabStrip.DockAlignment = value;
					m_tabStrip.Dock = value;
					//Padding is calculated differently depending on dock alignment.
					OnTabStripAlignmentChanged();
					//Location of child controls should be changed
					AdjustLayout();
					break;
				}
			}
		}

		/// <summary>
		/// Style of tabs
		///</summary>
		[Description("Style of tabs")]
		public TabStripStyle Style
		{
			get
			{
				TabStripStyle retval = m_tabStrip.Style;
				GC.KeepAlive(this);
				return retval;
			}
			set
			{
				m_tabStrip.Style = value;
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Visual style of tabs
		///</summary>
		[Description("Visual style of tabs")]
		public VisualStyle VisualStyle
		{
			get
			{
				VisualStyle retval = m_tabStrip.VisualStyle;
				GC.KeepAlive(this);
				return retval;
			}
			set
			{
				m_tabStrip.VisualStyle = value;
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Tab items use visual style specified in the global visual manager.
		/// Set this property to false if you wish the control to use its own style.
		/// </summary>
		[Description("If true, the visual style of tabs will be taken from from the global visual manager (which can be set in CommandBarManager or using VisualManager.GetInstance.VisualStyle). Otherwise the visual style is taken from VisualStyle property.")]
		public bool UseGlobalVisualManager
		{
			get
			{
				bool retval = m_tabStrip.UseGlobalVisualManager;
				GC.KeepAlive(this);
				return retval;
			}
			set
			{
                m_tabStrip.UseGlobalVisualManager = value;
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Tab layout style
		///</summary>
		[Description("Layout of tabs")]
		public TabStripLayout Layout
		{
			get
			{
				TabStripLayout retval = m_tabStrip.Layout;
				GC.KeepAlive(this);
				return retval;
			}
			set
			{
				m_tabStrip.Layout = value;
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// All tab items have the specified size if you set property Layout to TabStripLayout.Fixed.
		/// </summary>
		[Description("All tab items have the specified size if you set property Layout to TabStripLayout.Fixed.")]
		public int FixedItemSize
		{
			get
			{
				int retval = m_tabStrip.FixedItemSize;
				GC.KeepAlive(this);
				return retval;
			}
			set
			{
				m_tabStrip.FixedItemSize = value;
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Spacing between bounds of control and tab area. Should be specified as if tab area is aligned at the bottom.
		/// For other alignments the padding is recalculated automatically.
		/// </summary>
		/// <preliminary/>
		[Description("Spacing between bounds of control and tab area. Should be specified as if tab area is aligned at the bottom. For other alignments the padding is recalculated automatically.")]
		public Padding TabAreaPadding
		{
			get
			{
				Padding retval = m_tabStrip.TabAreaPadding;
				GC.KeepAlive(this);
				return retval;
			}
			set
			{
				m_tabStrip.TabAreaPadding = value;
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Spacing between content (text and images) of tab item and tab area.
		/// </summary>
		/// <remarks>
		/// If this padding is negative tabs will overlap.
		/// </remarks>
		/// <preliminary/>
		[Description("Spacing between content (text and images) of tab item and tab area. Should be specified as if tab area is aligned at the bottom. For other alignments the padding is recalculated automatically.")]
		public Padding TabItemPadding
		{
			get
			{
				Padding retval = m_tabStrip.TabItemPadding;
				GC.KeepAlive(this);
				return retval;
			}
			set
			{
				m_tabStrip.TabItemPadding = value;
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Width of related control border specified for each edge separately.
		/// </summary>
		[Description("Width of related control border specified for each edge separately.")]
		public Padding ControlAreaBorderSize
		{
			get
			{
				return m_controlAreaBorderSize;
			}
			set
			{
				// The layout and repaint run only on a real change, which avoids needless
				// refreshes.
				if (value != m_controlAreaBorderSize)
				{
					m_controlAreaBorderSize = value;

					//Adjust whole layout, because changes in border size affect other controls
					AdjustLayout();
					//Redraw control because border size may have changed
					Refresh();
				}
			}
		}

		/// <summary>
		/// Draw text of active tab using bold font.
		/// </summary>
		[Description("Draw text of active tab using bold font.")]
		public bool ActiveTabBold
		{
			get
			{
				bool retval = m_tabStrip.ActiveTabBold;
				GC.KeepAlive(this);
				return retval;
			}
			set
			{
				m_tabStrip.ActiveTabBold = value;
				GC.KeepAlive(this);
			}
		}

        /// <summary>
        /// Set this property to true if you wish to center text within tab items when an intem is not active, but its size was calculated for bold font
        /// </summary>
        /// <value>Center item content within tab items when bold font is off</value>
        [Description("Set this property to true if you wish to center text within tab items when an intem is not active, but its size was calculated for bold font")]        
        public bool CenterItemContentIfExtraSize
        {
            get
            {
                bool retval = m_tabStrip.CenterItemContentIfExtraSize;
                GC.KeepAlive(this);
                return retval;
            }
            set
            {
                m_tabStrip.CenterItemContentIfExtraSize = value;
                GC.KeepAlive(this);
            }
        }

		/// <summary>
		/// Calculate size of each tab as if the text was displayed using bold font. Prevents tab resizing when tab is activated and ActiveTabBold is true.
		/// </summary>
		[Description("Calculate size of each tab as if the text was displayed using bold font. Prevents tab resizing when tab is activated and ActiveTabBold is true.")]
		public bool AlwaysCalcSizeForBoldFont
		{
			get
			{
				bool retval = m_tabStrip.AlwaysCalcSizeForBoldFont;
				GC.KeepAlive(this);
				return retval;
			}
			set
			{
				m_tabStrip.AlwaysCalcSizeForBoldFont = value;
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Spacing between text and icons.
		/// </summary>
		[Description("Spacing between text and icons.")]
		public int TextMargin
		{
			get
			{
				int retval = m_tabStrip.TextMargin;
				GC.KeepAlive(this);
				return retval;
			}
			set
			{
				m_tabStrip.TextMargin = value;
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Spacing between right image and right edge of tab.
		/// </summary>
		[Description("Spacing between right image and right edge of tab.")]
		public int RightImageMargin
		{
			get
			{
				int retval = m_tabStrip.RightImageMargin;
				GC.KeepAlive(this);
				return retval;
			}
			set
			{
				m_tabStrip.RightImageMargin = value;
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Draw border around area of controls.
		/// </summary>
		[Description("Draw border around area of controls.")]
		public bool DrawControlAreaBorder
		{
			get
			{
				return m_drawControlAreaBorder;
			}
			set
			{
				if (m_drawControlAreaBorder != value)
				{
					m_drawControlAreaBorder = value;
					//Need to adjust layout - control area size depends on this property
					AdjustLayout();
					//Redraw control (border should be redrawn)
					Refresh();
				}
			}
		}

		/// <summary>
		/// Color of border drawn around control area.
		/// </summary>
		[Description("Color of border drawn around control area.")]
		public Color ControlAreaBorderColor
		{
			get
			{
				return m_controlAreaBorderColor;
			}
			set
			{
				// Color.Empty is the initial value, so setting it again does nothing.
				if (m_controlAreaBorderColor != value)
				{
					m_controlAreaBorderColor = value;
					//Need to adjust layout - control area size depends on this property (if it is empty)
					AdjustLayout();
					//Redraw control (border should be redrawn)
					Refresh();
				}
			}
		}

		/// <summary>
		/// Get or set instance which implements drawing functionality for
		/// tabs.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual TabDrawManager TabStripDrawManager
		{
			get
			{
				TabDrawManager retval = m_tabStrip.TabStripDrawManager;
				GC.KeepAlive(this);
				return retval;
			}
			set
			{
				m_tabStrip.TabStripDrawManager = value;
				GC.KeepAlive(this);
			}
		}

        /// <summary>
        /// Get or set control related to selected tab.
        /// </summary>
		[Browsable(false)]
		public System.Windows.Forms.Control ActiveControl
		{
			get
			{
				// -1 means no tab is selected, and in that case null is returned.
				if (SelectedIndex != -1)
				{
					TabItem item = m_tabStrip.TabCollection[SelectedIndex];
					if (item != null)
					{
						System.Windows.Forms.Control retval = item.RelatedControl;
						GC.KeepAlive(this);
						return retval;
					}
				}
				GC.KeepAlive(this);
				return null;
			}
			set
			{
				TabItem item = m_tabStrip.TabCollection[value];
				if (item != null)
				{
					item.Selected = true;
				}
				GC.KeepAlive(this);
			}
		}

        /// <summary>
        /// Get selected tab item.
        /// </summary>
		[Browsable(false)]
		public TabItem ActiveTabItem
		{
			get
			{
				if (SelectedIndex != -1)
				{
					TabItem retval = TabCollection[SelectedIndex];
					GC.KeepAlive(this);
					return retval;
				}
				GC.KeepAlive(this);
				return null;
			}
		}

        /// <summary>
        /// Get index of tab located most to the left.
        /// </summary>
        [Browsable(false)]
        public int FirstVisibleTabIndex
        {
            get
            {
                int retval = TabCollection.FirstVisibleTabIndex;
                GC.KeepAlive(this);
                return retval;
            }
        }

        /// <summary>
        /// Get index of tab located most to the right.
        /// </summary>
        [Browsable(false)]
        public int LastVisibleTabIndex
        {
            get
            {
                int retval = TabCollection.LastVisibleTabIndex;
                GC.KeepAlive(this);
                return retval;
            }
        }

        /// <summary>
        /// Make text of tabs horizontal even if placed on the left or right edge of tab area 
        /// </summary>
        [DefaultValue(false)]
        public bool HorizontalTextAlways
        {
            get
            {
                bool retval = m_tabStrip.HorizontalTextAlways;
                GC.KeepAlive(this);
                return retval;
            }
            set
            {
                m_tabStrip.HorizontalTextAlways = value;
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Button to close tab
        /// </summary>
        [Description("Allow 'Close' button on tabs"), DefaultValue(false)]
        public bool EnableTabCloseButton
        {
            get
            {
                bool retval = m_tabStrip.EnableTabCloseButton;
                GC.KeepAlive(this);
                return retval;
            }
            set
            {
                m_tabStrip.EnableTabCloseButton = value;
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Allows a new tab to be added
        /// </summary>
        [Description("Allow 'New Tab' button on tabs"), DefaultValue(false)]
        public bool EnableNewTab
        {
            get
            {
                bool retval = m_tabStrip.EnableNewTab;
                GC.KeepAlive(this);
                return retval;
            }
            set
            {
                m_tabStrip.EnableNewTab = value;
                if (value)
                {
                    //Add a hover-over name for the tab
                    m_tabStrip.GetNewTabItem().Label = "Add Tab";
                }
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Button to close tab on active tab only
        /// </summary>
        [Description("Allow 'Close' button on active tab only"), DefaultValue(false)]
        public bool ActiveTabCloseButton
        {
            get
            {
                bool retval = m_tabStrip.ActiveTabCloseButton;
                GC.KeepAlive(this);
                return retval;
            }
            set
            {
                m_tabStrip.ActiveTabCloseButton = value;
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Always show 'New tab' content, which is displayed on hovering over new Tab.
        /// </summary>
        [Description("Allow to show 'New Tab' content always, not only when 'New tab is 'highlighted"), DefaultValue(false)]
        public bool AlwaysShowNewTabContent
        {
            get
            {
                bool retval = m_tabStrip.AlwaysShowNewTabContent;
                GC.KeepAlive(this);
                return retval;
            }
            set
            {
                m_tabStrip.AlwaysShowNewTabContent = value;
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Calculate layout of tab strip and control area. If this method is not called when its needed
        /// visual artifacts may appear - user interface may be inconsistent.
        /// </summary>
		public virtual void AdjustLayout()
		{
			//If size of control area is changed the control area should be notified.
			Rectangle controlAreaRect = OnCalcControlAreaRect(DrawControlAreaBorder);
			//Simple: just change bounds of the only related control!
			System.Windows.Forms.Control c = ActiveControl;
			// Only the selected tab's control is positioned. Other related controls are hidden and
			// keep their old bounds until they are selected and AdjustLayout runs again.
			if (c != null) c.Bounds = controlAreaRect;

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Reparent all controls to parent of the instance of TabControlEx.
		/// </summary>
		public void ReparentControls()
		{
			m_tabStrip.ReparentControls(this);
		}

        /// <summary>
        /// Get space of control area.
        /// </summary>
        /// <returns>Rectangle which allows displaying most outer parent of related control.</returns>
        public Rectangle GetControlAreaRect()
        {
            // The rectangle is always inset by the border size, whether or not a border is drawn.
            return OnCalcControlAreaRect(true);
        }

		/// <summary>
		/// Override OnCreateControl of Panel so we can get arguments and properly modify the object
		/// </summary>
		protected override void OnCreateControl()
		{
			base.OnCreateControl();

			// These styles are set on every handle creation, not in the constructor. Painting is
			// all done in WM_PAINT and double-buffered to limit flicker.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);

			// Only the dimension along the docked edge is copied. The strip's own AdjustLayout
			// decides its thickness.
			if (m_tabStrip.IsHorizontal)
				m_tabStrip.Width = Width;
			else
				m_tabStrip.Height = Height;
			// The strip is parented here, after the handle exists. The deserialization constructor
			// sets the parent earlier because its items need it.
			m_tabStrip.Parent = this;
			m_tabStrip.Visible = true;
			m_tabStrip.AdjustLayout();
			m_tabStrip.Invalidate();

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Override OnPaint of Panel so we can draw our own methods
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			if (DrawControlAreaBorder)
			{
				//Visual manager
				//Get instance of visual manager.
				VisualManager visualManager = VisualManager.GetInstance();
				//check if visual style of this object differs from the current one
				if (m_tabStrip.VisualStyle != VisualManager.CurrentVisualStyle)
				{
					//Visual styles differ:
					//create temporary visual manager which returns correct colors
					//for some elements of object drawn.
					visualManager = VisualManager.CreateTemporary(m_tabStrip.VisualStyle);
				}

				Rectangle controlAreaBorderRect = OnCalcControlAreaRect(!DrawControlAreaBorder);
				DrawObjectBorderDef drawObjectBorderDef = new DrawObjectBorderDef(
					e.Graphics, controlAreaBorderRect, this);

				drawObjectBorderDef.BorderColorOuter = ControlAreaBorderColor;
				drawObjectBorderDef.BorderSize = m_controlAreaBorderSize;
				visualManager.OnDrawObjectBorder(drawObjectBorderDef);
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Performs actions when size was changed.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			// Resize can come in during teardown, after the strip has been disposed, so layout is
			// skipped then.
			if (!IsDisposed && !Disposing)
			{
				m_tabStrip.AdjustLayout();
				m_tabStrip.Invalidate();
				//Adjust area of control when size of whole object changes.
				AdjustLayout();
			}
		}

		/// <summary>
		/// Creates a Rectangle object which describes area of related control
		/// </summary>
		/// <param name="withoutBorder">
		/// If true control are calculated as if border is missing.
		/// </param> 
		/// <returns>Rectangle object</returns>
		protected virtual Rectangle OnCalcControlAreaRect(bool withoutBorder)
		{
			// The client rectangle is reduced by the strip's thickness on its docked edge. For
			// example, a 300x200 client with a 24-pixel strip at the top gives Y 24 and height
			// 176.
			Rectangle retval = this.ClientRectangle;

			// A hidden strip takes no space, so the control area fills the whole client area.
			if (m_tabStrip.Visible)
			{
				//Shrink rectangle depending on location of tab strip.
				switch (m_tabStrip.DockAlignment)
				{
				case DockStyle.Top:
					retval.Y += m_tabStrip.Height;
					retval.Height -= m_tabStrip.Height;
					break;
				case DockStyle.Bottom:
					retval.Height -= m_tabStrip.Height;
					break;
				case DockStyle.Left:
					retval.X += m_tabStrip.Width;
					retval.Width -= m_tabStrip.Width;
					break;
				case DockStyle.Right:
					retval.Width -= m_tabStrip.Width;
					break;
				}
			}
			// With the default 1-pixel border on each side, the 300x176 example becomes X 1, Y 25,
			// 298x174.
			if (withoutBorder)
			{
				retval.X += m_controlAreaBorderSize.Left;
				retval.Width -= m_controlAreaBorderSize.Left;
				retval.Width -= m_controlAreaBorderSize.Right;

				retval.Y += m_controlAreaBorderSize.Top;
				retval.Height -= m_controlAreaBorderSize.Top;
				retval.Height -= m_controlAreaBorderSize.Bottom;
			}

			GC.KeepAlive(this);
			return retval;
		}

		/// <summary>
		/// This method is called when TabAlignment changes
		/// </summary>
		protected virtual void OnTabStripAlignmentChanged()
		{
		}

		/// <summary>
		/// This method is invoked in response to the LocaleChanged event.
		/// </summary>
		/// <param name="sender">The object that raised this event.</param>
		/// <param name="e">LocaleChangedEventArgs, contains name and XML string of New Locale.</param>
		protected virtual void OnLocaleChanged(object sender, LocaleChangedEventArgs e)
		{
			// The count is read once. Each tab parses the whole locale XML again, so the cost
			// grows with the number of tabs times the document size.
			int ItemCount = m_tabStrip.TabCollection.Count;
			for (int pos = 0; pos < ItemCount; pos++)
			{
				TabItem item = m_tabStrip.TabCollection[pos];
				LocalizeTabItem(e.LocaleXML, item);
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Load appropriate string resource from XML to tab item label
		/// </summary>
		/// <param name="LocaleXML">XML string</param>
		/// <param name="tabItem">TabItem instance</param>
		protected virtual void LocalizeTabItem(string LocaleXML, TabItem tabItem)
		{
			XmlTextReader xmlreader = new XmlTextReader(new StringReader(LocaleXML));
			// Clearing the resolver stops external entities or DTDs in the locale string from
			// being fetched.
			xmlreader.XmlResolver = null;
			xmlreader.WhitespaceHandling = WhitespaceHandling.None;
			xmlreader.MoveToContent();
			// Only a document whose root element is named "root" is used. Any other XML leaves
			// every label unchanged.
			if (xmlreader.Name != "root")
			{
				GC.KeepAlive(this);
				return;
			}

			if (xmlreader.Read())
			{
				while (true)
				{
					// The reader scans element by element. A TabItem whose ComponentName does not
					// match is skipped, and so is one whose next node is not Label.
					if (xmlreader.Name == "TabItem")
					{
						string ComponentName = xmlreader.GetAttribute("ComponentName");
						if (tabItem.ComponentName == ComponentName)
						{
							// Label must be the node right after the matching TabItem start.
							// Whitespace is already dropped, so indentation does not get in the
							// way.
							xmlreader.Read();
							if (xmlreader.Name == "Label") // element Label was found
							{
								// The first match wins, and the scan stops there.
								tabItem.Label = xmlreader.ReadElementString();
								break;
							}
						}
					}
					if (!xmlreader.Read())
						break;
				}
			}

			GC.KeepAlive(this);
		}

        /// <summary>
        /// Implement this to suppport 'New Tab' button through deriving
        /// </summary>
        /// <param name="sender">Sender of the event (internal)</param>
        /// <param name="e">New Tab click event arguments</param>
        protected virtual void OnNewTabClicked(object sender, NewTabClickedEventArgs e) { }

		/// <summary>
		/// Recalculate the layout of control after visible changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void OnTabStripVisibleChanged(object sender, EventArgs e)
		{
			// This can fire while the strip is being disposed, so layout is skipped on a dying
			// control.
			if (!IsDisposed && !Disposing)
				AdjustLayout();
		}

		/// <summary>
		/// Handle change of collection of tabs.
		/// </summary>
		/// <param name="sender">
		/// Object that fires notification.
		/// </param>
		/// <param name="e"><br/>
		/// CollectionChangeEventArgs, contains refresh type and collection member.
		/// </param>
		private void OnTabItemCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			TabItem item;

			switch (e.Action)
			{
			case CollectionChangeAction.Add:
				item = e.Element as TabItem;
				// The new-tab button item has no content area, so it never takes ownership of a
				// control.
				if (item != null && !item.IsNewTab)
				{
					if (item.RelatedControl != null)
					{
						// The related control becomes a child of this panel and is shown only if
						// its tab is selected. A tab added without a control is deselected, so an
						// empty area is never shown as active.
						item.RelatedControl.Parent = this;
						item.RelatedControl.Visible = item.Selected;
					}
					else
					{
						item.Selected = false;
					}
				}

				break;
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Handle changes to properties of tab items.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnTabItemPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Reassigning a related control reparents it with the same visibility rule as Add. A
			// selection change moves the newly active control into the control area.
			if (e.PropertyName == "RelatedControl")
			{
				TabItem item = sender as TabItem;
				if (item != null && item.RelatedControl != null)
				{
					item.RelatedControl.Parent = this;
					item.RelatedControl.Visible = item.Selected;
				}
			}
			else if (e.PropertyName == "Selected")
			{
				AdjustLayout();
			}
		}

		/// <summary>
		/// Store the state of the control for serialization.
		/// </summary>
		/// <param name="info">Serialization data.</param>
		/// <param name="context">Serialization context.</param>
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			int TabItemCount = m_tabStrip.TabCollection.Count;
			// The key names and the TabItem0..n-1 pattern are read back by the deserialization
			// constructor. Renaming a key here breaks restoring data that was saved earlier.
			info.AddValue("TabItemCount", TabItemCount);
			for (int i = 0; i < TabItemCount; i++)
			{
				TabItem item = m_tabStrip.TabCollection[i];
				string entry = "TabItem" + i.ToString();
				info.AddValue(entry, item, typeof(TabItem));
			}

			EnumConverter dockStyleEnumConvertor = new EnumConverter(typeof(DockStyle));
			EnumConverter styleEnumConvertor = new EnumConverter(typeof(TabStripStyle));
			EnumConverter visualStyleEnumConvertor = new EnumConverter(typeof(VisualStyle));
			EnumConverter layoutEnumConvertor = new EnumConverter(typeof(TabStripLayout));
			PaddingConverter paddingConvertor = new PaddingConverter();

			info.AddValue("SelectedIndex", SelectedIndex);
			// Enums are stored as names, not numbers, so the saved data does not depend on enum
			// values.
			info.AddValue("TabStripAlignment", dockStyleEnumConvertor.ConvertToString(TabStripAlignment));
			info.AddValue("TabStripStyle", styleEnumConvertor.ConvertToString(Style));
			info.AddValue("VisualStyle", visualStyleEnumConvertor.ConvertToString(VisualStyle));
			info.AddValue("TabStripLayout", layoutEnumConvertor.ConvertToString(Layout));
			// The paddings are written here but not read back by the deserialization constructor.
			info.AddValue("TabAreaPadding", paddingConvertor.ConvertToString(TabAreaPadding));
			info.AddValue("TabItemPadding", paddingConvertor.ConvertToString(TabItemPadding));
			info.AddValue("ActiveTabBold", ActiveTabBold);
			info.AddValue("AlwaysCalcSizeForBoldFont", AlwaysCalcSizeForBoldFont);
			info.AddValue("TextMargin", TextMargin);
			info.AddValue("RightImageMargin", RightImageMargin);
			info.AddValue("drawControlAreaBorder", DrawControlAreaBorder);
			info.AddValue("UseGlobalVisualManager", UseGlobalVisualManager);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Signals the start of initialization.
		/// </summary>
		public virtual void BeginInit()
		{
			m_initializing = true;
		}

		/// <summary>
		/// Signals the end of initialization.
		/// </summary>
		public virtual void EndInit()
		{
			// The strip finishes its own deferred initialization before the flag clears, so
			// IsInitProcess stays true for the whole of that work.
			m_tabStrip.EndInit();
			m_initializing = false;
		}

		/// <summary>
		/// Get whether initialization is in progress.
		/// </summary>
		/// <returns>True while initialization is in progress.</returns>
		public bool IsInitProcess()
		{
			return m_initializing;
		}

		/// <summary>
		/// Enable or disable automatic coloring of tabs.
		/// </summary>
		/// <param name="bEnable">True to enable automatic coloring.</param>
		public void EnableAutoColor(bool bEnable)
		{
			m_tabStrip.IsAutoColor = bEnable;
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Release resources used by the control.
		/// </summary>
		/// <param name="disposing">True when called from Dispose.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					// ClearMembers unsubscribes and disposes the strip. The base dispose still
					// runs if that throws.
					ClearMembers();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				// On the finalizer path the managed members are left alone, because the strip and
				// the global notifier may already be gone.
				base.Dispose(false);
			}
		}
	}
}
