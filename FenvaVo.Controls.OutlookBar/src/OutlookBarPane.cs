/*
 * Holds a vertical list of OutlookBarItem entries inside a CommandPanel, or instead hosts one
 * embedded control that fills the pane. AdjustLayout stacks item bounds downward from the current
 * scroll position (m_FirstVisibleItem) and shows or hides the two scroll buttons; ScrollUp and
 * ScrollDown move that position and lay out again. Mouse handlers hit-test items through
 * ObjectFromPoint to fire item commands and click events. With Alt held, the handlers start a drag
 * that reorders items between panes, sharing static drag state across every pane. GetObjectData
 * and FromSerializationInfo save and rebuild properties and items, with Init resetting all fields
 * first; a process-wide locale notifier triggers XML-driven renaming of the pane and its items.
 */
using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Drawing;
using System.Security.Permissions;
using System.ComponentModel;
using System.Xml;
using System.IO;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Drawing.Imaging;
using FenvaVo.Controls.Shared;
using FenvaVo.Visualization;
using FenvaVo.Shared;

namespace FenvaVo.Controls.OutlookBar
{
	/// <summary>
	/// The pane has two modes. With m_control null it lays out, hit-tests and paints its items.
	/// With an embedded control set, AdjustLayout, HitTest and the base painting are skipped, and
	/// the control fills the client area.
	/// </summary>
	[Serializable(), ToolboxItem(true), ToolboxBitmapAttribute(typeof(OutlookBarPane)),
	Description("Provides FenvaVo OutlookBarPane and other user interface elements"),
	LicenseProvider(typeof(DORVANEXLicenseProvider)),
	DesignerSerializerAttribute(typeof(OutlookBarPaneSerializer), typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer)),
	Designer(typeof(OutlookBarPaneDesigner))]
	public class OutlookBarPane : CommandPanel, ISerializable
	{
		#region License Members
		/// <summary>
		/// Set by Init from LicenseManager.Validate, which throws when no valid license is granted;
		/// the constructors' finally blocks then dispose the half-built pane.
		/// </summary>
		private License m_license = null;
		#endregion License Members

		#region Private variables	
		/// <summary>
		/// Owned by this pane and replaced by a new instance on every Init call, so a reference to
		/// the old collection held elsewhere stops reflecting the pane.
		/// </summary>
		private OutlookItemsCollection m_Items;
		private OutlookPageButton m_pageButton;
		private Control m_control;
		/// <summary>
		/// Pixels per scroll step. AdjustLayout also uses it as a fixed per-item height estimate
		/// when deciding whether the scroll-down button is needed.
		/// </summary>
		private int m_Offset = 62;
		private bool m_LargeIcons = true;
		private int m_Margin = 8;
		/// <summary>
		/// Stays -1 until an owner assigns it; the pane itself only stores it and round-trips it
		/// through serialization.
		/// </summary>
		private int m_nPageIndex = -1;
		private int m_ItemsOffset = 4;
		private VisualStyle m_visualStyle = VisualStyle.Default;
		private bool m_useGlobalVisualManager = false;
		private OutlookScrollButton m_ButtonScrollUp;
		private OutlookScrollButton m_ButtonScrollDown;		
		/// <summary>
		/// Kept equal to m_Offset times m_FirstVisibleItem by ScrollUp and ScrollDown, e.g. 2 steps
		/// give 124. AdjustLayout positions items from m_FirstVisibleItem, not from this value.
		/// </summary>
		private int m_ScrollOffset;
        private int m_FirstVisibleItem;
        /// <summary>
        /// Computed by AdjustLayout and read by ScrollDown, so scrolling down is only possible
        /// after a layout pass has found overflow.
        /// </summary>
        private bool m_bScrollDown;
        private int m_ScrollButtonMargin = 6;    
        private bool m_IsAactive;
		private int m_nImageIndex = -1;
		private bool m_bShowText = false;
		private bool m_bHidden = false;
		private static int nItemTextMargin = 2;

        private System.Windows.Forms.ToolTip m_toolTip;
		private bool m_showToolTips = true;
        
		/// <summary>
		/// Last insertion marker drawn during a drag, or Rectangle.Empty when none is on screen;
		/// ClearDragMarker repaints this area to erase it.
		/// </summary>
		private Rectangle m_rectDragMarker = Rectangle.Empty;
		/// <summary>
		/// Set when a drag starts from this pane. GetDropIndex uses it to recognise a drop of the
		/// dragged item onto itself.
		/// </summary>
		private bool m_dragSource = false;
        public static Size ImageSize = new Size(32, 32);
        /// <summary>
        /// Static, so a pane receiving a drop can compare its target with the item dragged out of
        /// any pane; OnDragDrop sets it back to null.
        /// </summary>
        public static OutlookBarItem m_dragItem = null;
		public static int m_dragMarkerWidth = 6;
		/// <summary>
		/// Set on a left press outside design mode, and cleared on a left release and when Escape
		/// cancels a drag. OnMouseMove starts a drag only while it is true.
		/// </summary>
		public static bool m_dragDropInitiated = false;
		/// <summary>
		/// Records whether Alt was held at the last mouse press; item dragging requires it.
		/// </summary>
		public static bool m_altCustomization = false;
		/// <summary>
		/// Static and shared by all panes; true only while FromSerializationInfo is restoring
		/// state.
		/// </summary>
		public static bool IsInsideSerialization = false;
		
        /// <summary>
        /// The four image fields hold clones made by their setters. The pane disposes each clone
        /// when it is replaced.
        /// </summary>
        private Bitmap m_hiColorImageButton;
        private Bitmap m_lowColorImageButton;
        private Color m_transparentColorButton = Color.Fuchsia;

        private Bitmap m_hiColorImageToolbar;
        private Bitmap m_lowColorImageToolbar;
        /// <summary>
        /// Key colour that MakeTransparentImage turns transparent in all four images.
        /// </summary>
        private Color m_transparentColor = Color.Fuchsia;

		protected static int nTextMargin = 2;
		/// <summary>
		/// Scroll buttons are shown only when the client area is wider than nMaxScrollWidth and
		/// taller than nMaxScrollHeight, e.g. more than 100 by 60 pixels.
		/// </summary>
		protected static int nMaxScrollWidth = 100;
		protected static int nMaxScrollHeight = 60;
        #endregion Private variables
        #region Public Events
        /// <summary>
        /// Raised on an item click only when the pane is not hosted in an OutlookBarControl; inside
        /// a bar, the bar's own click event is fired instead.
        /// </summary>
        public event OutlookItemClickHandler OutlookPaneItemClick;
        #endregion Public Events
        #region Public methods
        #region Constructor Destructor
        /// <summary>
        /// This constructor creates the scroll buttons as the default constructor does, since
        /// AdjustLayout and the drag handlers use them.
        /// </summary>
        public OutlookBarPane( SerializationInfo info, StreamingContext context)
        {
            // If building the buttons or restoring state throws, the finally block disposes the
            // partial control, which also unsubscribes the locale handler, and the exception still
            // propagates.
            bool success = false;
            try
            {
                m_ButtonScrollUp = new OutlookScrollButton();
                m_ButtonScrollUp.Size = new Size(15,15);
                m_ButtonScrollUp.Visible = false;
                m_ButtonScrollUp.Click += new EventHandler(OnScrollUp);
                Controls.Add(m_ButtonScrollUp);
                m_ButtonScrollDown = new OutlookScrollButton();
                m_ButtonScrollDown.Size = new Size(15,15);
                m_ButtonScrollDown.Visible = false;
                m_ButtonScrollDown.UpButton = false;
                m_ButtonScrollDown.Click += new EventHandler(OnScrollDown);
                Controls.Add(m_ButtonScrollDown);
                // FromSerializationInfo runs Init, which creates m_Items, so this constructor
                // needs no collection of its own before restoring.
                FromSerializationInfo( info, context);
                success = true;
            }
            finally
            {
                if ( !success)
                    Dispose( true);
            }
        }
        public OutlookBarPane()
        {
            // Same dispose-on-failure pattern as the deserializing constructor, so a failed
            // license check in Init leaves no live control behind.
            bool success = false;
            try
            {
                // Init replaces this collection with a new one, so the instance created here is
                // only briefly used.
                m_Items = new OutlookItemsCollection( this);
                // Scroll up button
                m_ButtonScrollUp = new OutlookScrollButton();
                m_ButtonScrollUp.Size = new Size(15,15);
                m_ButtonScrollUp.Visible = false;
                m_ButtonScrollUp.Click += new EventHandler(OnScrollUp);
                Controls.Add(m_ButtonScrollUp);
                // Scroll down button
                m_ButtonScrollDown = new OutlookScrollButton();
                m_ButtonScrollDown.Size = new Size(15,15);
                m_ButtonScrollDown.Visible = false;            
                m_ButtonScrollDown.UpButton = false;
                m_ButtonScrollDown.Click += new EventHandler(OnScrollDown);
                Controls.Add(m_ButtonScrollDown);
                // Init must run after the scroll buttons exist, since later layout and drag code
                // use both buttons.
                Init();
                success = true;
            }
            finally
            {
                if ( !success)
                    Dispose( true);
            }
        }
        /// <summary>
        /// Resets every layout, scroll, drag and style field to its default and validates the
        /// license. Both the default constructor and FromSerializationInfo call it, the latter
        /// before restoring saved values.
        /// </summary>
        public void Init()
        {
            m_license = System.ComponentModel.LicenseManager.Validate( typeof(OutlookBarPane), this);
            m_Items = new OutlookItemsCollection( this);
            m_ItemsOffset    = 4;
            m_LargeIcons = true;
            m_Offset = 62;
            m_Margin = 8;
            Text = "OutlookPane";
            m_ScrollOffset = 0;
            m_FirstVisibleItem = 0;
            m_bScrollDown = false;
            m_ScrollButtonMargin = 6;
            m_control = null;
            m_toolTip = new System.Windows.Forms.ToolTip();
            m_showToolTips = true;
            m_nPageIndex = -1;
            m_bHidden = false;
            // This static flag is shared, so resetting it here affects a drag pending in any other
            // pane.
            OutlookBarPane.m_dragDropInitiated = false;
            AllowDrop = true;
            this.m_dragSource = false;
            m_transparentColor = Color.Fuchsia;
            HighlightMode = CommandPanelHighlightMode.PressedRect;
            m_useGlobalVisualManager = false;
            m_visualStyle = VisualStyle.Default;
            // The pane subscribes to a process-wide notifier until Dispose unsubscribes it; Init runs
            // again on each deserialization and Recreate, so the handler is first taken off to be
            // added only once.
            GlobalNotifier.GetInstance().LocaleChanged -= new FenvaVo.Shared.LocaleChangedEventHandler(this.OnLocaleChanged);
            GlobalNotifier.GetInstance().LocaleChanged += new FenvaVo.Shared.LocaleChangedEventHandler(this.OnLocaleChanged);
        }
        #endregion Constructor Destructor
        #region Public properties
        /// <summary>
        /// Content visibility makes the designer write the items themselves rather than the
        /// collection reference.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Content)]
        public override CollectionWithEvents ItemCollection
        {
            get { return m_Items; }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable( false) ]
        public OutlookPageButton ParentButton
        {
            get {return m_pageButton;}
            set {m_pageButton = value;}
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable( false) ]
        public bool IsActive
        {
            get { return m_IsAactive;}
            set { m_IsAactive = value;}
        }
        [	Category( "FenvaVo"),
        DefaultValue(4)]
        public int ItemsOffset
        {
            get {return m_ItemsOffset;}
            // Changes the height of every item, so the setter lays out and repaints immediately.
            // AdjustLayout does nothing while the handle does not exist yet.
            set
            {
                m_ItemsOffset = value;
                AdjustLayout();
                Refresh();
            }
        }
       [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable( false) ]
        public int PageIndex
        {
            get { return m_nPageIndex; }
            set { m_nPageIndex = value; }
        }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable( false) ]
        public bool Hidden
        {
            get { return m_bHidden; }
            set { m_bHidden = value; }
        }

        [ Category( "FenvaVo - Images")]
        public virtual Bitmap HiColorButtonImage
        {
            get
            {
                return m_hiColorImageButton;
            }
            // Stores a clone, so the caller keeps its own bitmap, and applies transparency to the
            // clone only. Assigning null disposes the current clone and leaves the image empty,
            // without asking the bar to recalculate.
            set
            {
                if(m_hiColorImageButton != value)
                {
                    if( m_hiColorImageButton != null)
                    {
                        m_hiColorImageButton.Dispose();
                        m_hiColorImageButton = null;
                    }
                    if ( value != null)
                    {
                        m_hiColorImageButton = value.Clone() as Bitmap;
                        MakeTransparentImage( m_hiColorImageButton);
                        // A hosting bar recalculates its layout because the page button image has
                        // changed.
                        OutlookBarControl bar = Parent as OutlookBarControl;
                        if ( bar != null)
                            bar.RecalcLayout();
                    }
                }
            }
        }

        [ Category( "FenvaVo - Images")]
        public virtual Bitmap LowColorButtonImage
        {
            get
            {
                return m_lowColorImageButton;
            }
            // Same clone-and-dispose rules as HiColorButtonImage, but the bar layout is not
            // recalculated.
            set
            {
                if(m_lowColorImageButton != value)
                {
                    if( m_lowColorImageButton != null)
                    {
                        m_lowColorImageButton.Dispose();
                        m_lowColorImageButton = null;
                    }
                    if ( value != null)
                    {
                        m_lowColorImageButton = value.Clone() as Bitmap;
                        MakeTransparentImage( m_lowColorImageButton);
                    }
                }
            }
        }

        [ Category( "FenvaVo - Images")]
        public virtual Bitmap HiColorToolbarImage
        {
            get
            {
                return m_hiColorImageToolbar;
            }
            // The toolbar image can change the bar's toolbar height, so the hosting bar recomputes
            // that height before the general layout.
            set
            {
                if(m_hiColorImageToolbar != value)
                {
                    if( m_hiColorImageToolbar != null)
                    {
                        m_hiColorImageToolbar.Dispose();
                        m_hiColorImageToolbar = null;
                    }
                    if ( value != null)
                    {
                        m_hiColorImageToolbar = value.Clone() as Bitmap;
                        MakeTransparentImage( m_hiColorImageToolbar);
                        OutlookBarControl bar = Parent as OutlookBarControl;
                        if ( bar != null)
                        {
                            bar.RecalcToolBarHeigt();
                            bar.RecalcLayout();
                        }
                    }
                }
            }
        }

        [ Category( "FenvaVo - Images")]
        public virtual Bitmap LowColorToolbarImage
        {
            get
            {
                return m_lowColorImageToolbar;
            }
            // Same clone-and-dispose rules as the other image setters, with no bar recalculation.
            set
            {
                if(m_lowColorImageToolbar != value)
                {
                    if( m_lowColorImageToolbar != null)
                    {
                        m_lowColorImageToolbar.Dispose();
                        m_lowColorImageToolbar = null;
                    }
                    if ( value != null)
                    {
                        m_lowColorImageToolbar = value.Clone() as Bitmap;
                        MakeTransparentImage( m_lowColorImageToolbar);
                    }
                }
            }
        }

        [Category( "FenvaVo - Images")]
        public virtual Color TransparentColor
        {
            get
            {
                return m_transparentColor;
            }
            // Reapplies transparency to all four clones in place. Pixels already cleared by an
            // earlier key colour stay transparent, because the clones were modified when that
            // colour was applied.
            set
            {
                if ( m_transparentColor != value)
                {
                    m_transparentColor = value;
                    MakeTransparentImage( m_hiColorImageButton);
                    MakeTransparentImage( m_lowColorImageButton);
                    MakeTransparentImage( m_hiColorImageToolbar);
                    MakeTransparentImage( m_lowColorImageToolbar);
                }
            }
        }
        [Browsable( false) ]
        public virtual Image DisplayImageButton
        {
            // Prefers the low-colour image when the global low-colour setting is on and such an
            // image exists, then the high-colour image, then null. For example, with the setting
            // on but only a high-colour image set, the high-colour image is returned.
            get
            {
                if ( FenvaVo.Shared.GlobalSettings.UseLowColorImages && LowColorButtonImage != null)
                {
                    return LowColorButtonImage;
                }
                else if ( HiColorButtonImage != null)
                {
                    return HiColorButtonImage;
                }
                return null;
            }
        }

        [Browsable( false)]
        public virtual Image DisplayImageToolbar
        {
            // Chooses between the toolbar images in the same order as DisplayImageButton.
            get
            {
                if ( FenvaVo.Shared.GlobalSettings.UseLowColorImages && LowColorToolbarImage != null)
                {
                    return LowColorToolbarImage;
                }
                else if ( HiColorToolbarImage != null)
                {
                    return HiColorToolbarImage;
                }
                return null;
            }
        }
		/// <summary>
		/// Get, set embedded control
		/// </summary>
        [Category( "FenvaVo")]
        public Control EmbeddedControl
        {
            get
            {
                return m_control;
            }
            // The previous control is first reparented to the top-level control and then unhooked.
            // A new value is added through AddControl and docked to fill the pane.
            set
            {
                if (m_control != null)
                {
                    m_control.Parent = TopLevelControl;
                    RemoveControl( m_control);
                }
                m_control = value;
                if (value != null)
                {
                    AddControl( value);
                    m_control.Dock = DockStyle.Fill;
                }
            }
        }
		/// <summary>
		/// The paint styles are set once the handle exists, and the first real layout runs here
		/// because AdjustLayout returns early before a handle exists.
		/// </summary>
		protected override void OnCreateControl()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true );  	//Turn on DoubleBuffer
			SetStyle(ControlStyles.Selectable,           false);	
			SetStyle(ControlStyles.StandardClick,        false); 	
			SetStyle(ControlStyles.UserMouse,            false ); 	
			SetStyle(ControlStyles.StandardDoubleClick,  false); 	
			base.OnCreateControl();
			AdjustLayout();
		}
		public override string Text
		{
			get 
			{
				return base.Text;
			}
			// Copies the caption to the owning page button and repaints it, so the button shows
			// the same text as the pane.
			set 
            {
                if ( this.ParentButton != null)
                {
                    ParentButton.Text = value;
                    ParentButton.Refresh();
                }
				base.Text = value;
			}
		}
        /// <summary>
        /// ToolTip control
        /// </summary>
        [Browsable( false)]
        public System.Windows.Forms.ToolTip ToolTipControl
        {
            get { return m_toolTip;}
        }
        /// <summary>
        /// Set, Get if tooltips to be used
        /// </summary>
        [Browsable( false), Category( "FenvaVo")]
        public bool ShowToolTips
        {
            get { return m_showToolTips; }
            // Turns the shared ToolTip component on or off rather than changing individual tips.
            set 
            {
                this.m_showToolTips = value;
                m_toolTip.Active = value;
            }
        }
        #endregion Public properties
		
		/// <summary>
		/// Modifies the bitmap in place. It does nothing for a null image or when the key colour is
		/// Color.Empty, and it leaves icon-format images unchanged.
		/// </summary>
		public void MakeTransparentImage(Bitmap image)
        {
            if (image != null && m_transparentColor != Color.Empty)
            {
                if (image.RawFormat.Equals( ImageFormat.Icon))
                    return;
                image.MakeTransparent( m_transparentColor);
            }
        }
        
		public override VisualStyle VisualStyle
		{
			// Resolution order: a hosting OutlookBarControl decides first, then the global visual
			// manager if enabled, and only then the pane's own field.
			get
			{
				OutlookBarControl bar = Parent as OutlookBarControl;
				if (bar != null)
				{
					return bar.VisualStyle;
				}

				if ( UseGlobalVisualManager)
					return VisualManager.CurrentVisualStyle;
					
				return m_visualStyle;
			}

			// Assignments are ignored while the pane is hosted in a bar or follows the global
			// manager, since the getter would not return the stored value in those cases.
			set
			{
				if(!UseGlobalVisualManager && !( Parent is OutlookBarControl))
				{
                    
					if(value != m_visualStyle)
					{
						m_visualStyle = value;
						AdjustLayout();
						Invalidate();
					}
				}
			}
		}
		

        /// <summary>
        /// Checks, if the current visual manager should be used
        /// </summary>
        [ Category( "FenvaVo") ]
        public bool UseGlobalVisualManager
        {
            // A hosting bar's setting overrides the pane's own flag, and the setter does nothing
            // while the pane is hosted.
            get 
            {
                OutlookBarControl bar = Parent as OutlookBarControl;
                if ( bar != null)
                {
                    return bar.UseGlobalVisualManager;
                }
                return m_useGlobalVisualManager;
            }

            set
            {
                //If we are inside the bar, use the owner's global visual manager
                if(!(Parent is OutlookBarControl))
                {
                    if(m_useGlobalVisualManager != value)
                    {
                        m_useGlobalVisualManager = value;
                        AdjustLayout();
                        Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Add embedded control
        /// </summary>
        public void AddControl(Control control)
        {
            m_control = control;
            base.Controls.Add( control);
            m_control.Dock = DockStyle.Fill;
            m_control.SizeChanged += new System.EventHandler( OnControlSizeChanged);
            m_control.LocationChanged += new System.EventHandler(this.OnControlLocationChanged);
        }

        /// <summary>
        /// Remove embedded control
        /// </summary>
        public void RemoveControl(Control control)
        {
            base.Controls.Remove( control);
            if (control != null)
            {
                m_control.SizeChanged -= new System.EventHandler( OnControlSizeChanged);
                m_control.LocationChanged -= new System.EventHandler(this.OnControlLocationChanged);
            }
            m_control = null;
        }


        public void OnControlSizeChanged(object sender, System.EventArgs e)
        {
        }
        public void OnControlLocationChanged(object sender, System.EventArgs e)
        {
        }
        
        
        #region Mouse and Keyboard event Handlers
        /// <summary>
        /// Right and middle clicks only reach the base handler. A left release ends any pending
        /// drag gesture and then resolves the click target.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                base.OnMouseUp (e);
                return;
            }
            if( e.Button == MouseButtons.Left)
			{
				OutlookBarPane.m_dragDropInitiated = false;
			}

			base.OnMouseUp (e);

            OutlookItemClickEventArgs args = null;
            OutlookBarItem item = null;
            OutlookBarControl bar = null;
            // In design mode nothing fires. A hit on a command object that is not an
            // OutlookBarItem also fires nothing.
            ICommandObject co = this.ObjectFromPoint(new Point( e.X, e.Y));
            if( co != null)
            {
                item = co as OutlookBarItem;
                if( !FenvaVo.Shared.GlobalSettings.DesignMode)
                {
                    args = new OutlookItemClickEventArgs( item);
			
		            if ( item != null)
		            {
			            // The item's own command fires first, then exactly one click event: the
			            // bar's when hosted, otherwise this pane's OutlookPaneItemClick.
			            item.Fire_ExecuteCommand(args);
                        bar = this.Parent as OutlookBarControl;
                        if ( bar != null)
                        {
                            bar.Fire_OutlookItemClick( args);
                        }
                        else
                        {
                            OutlookItemClickHandler handler = OutlookPaneItemClick;
                            if ( handler != null)
                                handler( this, args);
                        }
		            }			
                }
            }
        }

        /// <summary>
        /// A drag starts only when the left button is down, Alt was held at the press, the press
        /// armed m_dragDropInitiated, and the cursor is over an item.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove (e);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            OutlookBarItem item = ObjectFromPoint( new Point( e.X, e.Y)) as OutlookBarItem;
            if (e.Button == MouseButtons.Left)
			{
				if( OutlookBarPane.m_altCustomization && OutlookBarPane.m_dragDropInitiated && null != item)
				{
					m_dragSource = true;
                    OutlookBarPane.m_dragItem = item;
                    item.Pressed = false;
                    item.Highlighted = false;
            
                    // DoDragDrop blocks until the drop ends. The target inserts a clone, so on a
                    // Move result the original is removed here. For example, dragging item 0 below
                    // item 2 in the same pane inserts the clone at 3, and removing the original
                    // leaves it at index 2.
                    if( DragDropEffects.Move == DoDragDrop( item, DragDropEffects.Move|DragDropEffects.Copy))
                    {
                        this.ItemCollection.Remove( item);
                        AdjustLayout();
                    }
				}
			}
        }

		/// <summary>
		/// The Alt state is sampled at the press, so OnMouseMove decides on dragging from what was
		/// held when the button went down.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown (e);
            if( e.Button == MouseButtons.Left && !DesignMode)
			{
				OutlookBarPane.m_dragDropInitiated = true;
			}
			if((Control.ModifierKeys & Keys.Alt) != 0)
			{
				OutlookBarPane.m_altCustomization = true;
			}
			else
			{
				OutlookBarPane.m_altCustomization = false;
			}
        }

        #endregion Mouse and Keyboard event Handlers
        /// <summary>
        /// Tests each item's image column, stretched to the full item height, and then its text
        /// bounds; the first item in collection order that matches wins. A point beside the image
        /// that is outside TextBounds matches no item.
        /// </summary>
        public override ICommandObject ObjectFromPoint(Point point)
        {
            OutlookBarItem item = null;
            
            for(int nIndex = 0; nIndex < this.ItemCollection.Count; nIndex ++)
            {
                item = this.ItemCollection[nIndex] as OutlookBarItem;
                Rectangle rect =  item.ImageBounds;
                rect.Height = item.Bounds.Height;

                if( rect.Contains( point))
                {
                    return item;
                }
                rect = item.TextBounds;
                if( rect.Contains( point))
                {
                    return item;
                }
            }
            return null;
        }
        /// <summary>
        /// The new item is appended and then given its ID and text, followed by a layout pass.
        /// </summary>
        public void AddButton(string text, int ImageIndex, int ID, int iInsertAt)
        {
            OutlookBarItem item = new OutlookBarItem();
            m_Items.Add(item);
            item.ID = ID;
            item.Text = text;
            AdjustLayout();
        }
        public void AddButton(OutlookBarItem pOutlookItem)
        {
            m_Items.Add(pOutlookItem);
            AdjustLayout();
        }
        
        #region Mouse and Drag Hit Testing
        /// <summary>
        /// Returns the index of the first item whose full Bounds contain the point, or -1. It
        /// always returns -1 while a control is embedded.
        /// </summary>
        public int HitTest(Point pt)
        {
            //Do not redirect the mouse for the embeded Control
            if(m_control != null)
            {
                return -1;
            }
            
            for(int nIndex = 0; nIndex < m_Items.Count; nIndex ++)
            {
                Rectangle rect =  (m_Items[nIndex]).Bounds;
                if( rect.Contains(pt))   
                {
                    return nIndex;
                }
            }
            return -1;
        }
        #endregion

        #region Layout
        /// <summary>
        /// Every item gets a full-width rectangle stacked from 10 pixels below offsetTop. Items
        /// before m_FirstVisibleItem therefore get negative tops and lie above the client area.
        /// </summary>
        public override void AdjustLayout()
        {
            // Layout needs the client size and positions child buttons, so it does nothing until a
            // handle exists; OnCreateControl calls it then.
            if ( !IsHandleCreated)
                return;

            Rectangle pane = ClientRectangle;
            
            if ( m_control == null)
            {
                // Scrolling shifts the whole stack up by m_Offset per hidden item, e.g.
                // m_FirstVisibleItem 2 gives offsetTop -124 and a first item top of -114.
                int offsetTop = pane.Top - (m_Offset * this.m_FirstVisibleItem);

                // Scroll up
                if(m_FirstVisibleItem > 0)
                {
                    // Both scroll buttons sit 21 pixels from the right edge (15 wide plus the
                    // 6-pixel margin); the up button is 10 pixels from the top.
                    m_ButtonScrollUp.Location = new Point( this.Size.Width + (-15 - m_ScrollButtonMargin), 
                        10);

                    if ( ClientRectangle.Height > nMaxScrollHeight && ClientRectangle.Width > nMaxScrollWidth)
                        m_ButtonScrollUp.Visible = true;
                    else
                        m_ButtonScrollUp.Visible = false;
                }
                else
                {
                    m_ButtonScrollUp.Visible = false;
                }
                            
                // Set item position
                int top = offsetTop + 10;
                for(int nIndex = 0; nIndex <  m_Items.Count; nIndex ++)
                {
                    OutlookBarItem item =  m_Items[nIndex];
                    
                    // Item height is text margin plus ItemsOffset plus image height plus the text
                    // height from the shared VisualManager. For example, a 32-pixel image and
                    // 13-pixel text give 2 + 4 + 32 + 13 = 51.
                    int imageHeight = item.ImageSize.Height +  VisualManager.GetInstance().VisualData.GetTextHeight( true);
                    int imageWidth = m_ItemsOffset + imageHeight;
                    int itemHeight = nTextMargin + imageWidth;
                    
                    Rectangle itemRect = new Rectangle();
                    itemRect.Location = new Point( 0, top);
                    
                    top += itemHeight;
                    itemRect.Size = new Size( pane.Width, itemHeight);
                    
                    item.Bounds = itemRect;
                    
                    // The overflow test adds the fixed m_Offset for each item after the first, not
                    // the measured heights. For example, 6 items at top 0 give offsetTop 310,
                    // which exceeds a 300-pixel pane and shows the scroll-down button.
                    if(nIndex > 0)
                    {
                        offsetTop += m_Offset;
                    }
                }
                if ( offsetTop > pane.Bottom)
                {
                    m_bScrollDown=true;
                }
                else
                {
                    m_bScrollDown=false;
                }

                // Scroll down
                if( m_bScrollDown)
                {
                    if ( ClientRectangle.Height > nMaxScrollHeight && ClientRectangle.Width > nMaxScrollWidth)
                        m_ButtonScrollDown.Visible = true;
                    else
                        m_ButtonScrollDown.Visible = false;
                    Size size = this.Size;
                    // The scroll-down button is placed 25 pixels above the bottom edge.
                    m_ButtonScrollDown.Location = new Point( this.Size.Width + (-15 - m_ScrollButtonMargin),
                        size.Height -25);
                }
                else
                {
                    m_ButtonScrollDown.Visible = false;
                }
            }
        }
        

        /// <summary>
        /// Steps back one item only when both the offset and the first index are positive;
        /// otherwise both are reset to zero. For example, first 2 and offset 124 become 1 and 62.
        /// </summary>
        public void ScrollUp()
        {
            int nIndex = this.m_FirstVisibleItem;
            if( m_ScrollOffset > 0 && nIndex > 0)                
            {
                OutlookBarItem item =  this.m_Items[nIndex];
                if( item == null)
                    return;

                this.m_FirstVisibleItem --;
                this.m_ScrollOffset = this.m_ScrollOffset - this.m_Offset;
                // The offset is forced to zero at the top item so accumulated drift cannot leave
                // it non-zero.
                if( this.m_FirstVisibleItem == 0)
                {
                    this.m_ScrollOffset = 0;
                }
                AdjustLayout();
                Invalidate();
            }
            else
            {
                this.m_ScrollOffset = 0;
                this.m_FirstVisibleItem = 0;
            }
        }

        /// <summary>
        /// Moves only when the last layout reported overflow, and never past the last item. For
        /// example, with 5 items and first index 4, nothing changes.
        /// </summary>
        public void ScrollDown()
        {
            if( m_bScrollDown)
            {
                int nTop = this.m_FirstVisibleItem;
                if ( nTop + 1 < m_Items.Count)
                {
                    this.m_FirstVisibleItem = this.m_FirstVisibleItem + 1;
                    this.m_ScrollOffset = this.m_Offset + this.m_ScrollOffset;
                    AdjustLayout();
                    Invalidate();
                }
            }
        }
        
        /// <summary>
        /// Returns the pane to its first item. OnSizeChanged calls it, so every resize scrolls back
        /// to the top.
        /// </summary>
        public void UpdateScroling(){
            m_ScrollOffset = 0;
            m_FirstVisibleItem = 0;
        }
        #endregion Layout

        #region Drawing Members
        /// <summary>
        /// Uses the shared manager when the global manager is enabled and exists. Otherwise it
        /// reuses the shared manager only if its current style matches this pane's VisualStyle, and
        /// creates a temporary manager for a different style or a missing instance.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            VisualManager manager = VisualManager.GetInstance();
            
            if(!UseGlobalVisualManager || manager == null)
            {
                if(VisualManager.CurrentVisualStyle != VisualStyle || manager == null)
                {
                    manager =  VisualManager.CreateTemporary(VisualStyle);
                }
            }            
            ControlVisualDef def = new ControlVisualDef(e.Graphics, ClientRectangle, this);
            manager.OnFillOutlookPaneBackground(def);    
        }

        /// <summary>
        /// Items are painted by the base panel only without an embedded control; the embedded
        /// control paints itself.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if(m_control == null)
            {
                base.OnPaint (e);
            }
        }
        #endregion Drawing Members
		/// <summary>
        /// Raises the PaneItemClick event.
        /// </summary> 
        protected virtual void OnPaneItemClick( OutlookItemClickEventArgs e)
        {
            OutlookItemClickHandler handler = OutlookPaneItemClick;
            if ( handler != null)
                handler(this,e);
        }

		/// <summary>
		/// Repaints only the changed item's bounds, grown by the padding amounts, instead of the
		/// whole pane. Recreate is the only shown place that hooks this to the collection.
		/// </summary>
		protected virtual void OnItemPropertyChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			ICommandObject co = sender as ICommandObject;
			if ( co == null)
				return;
			Rectangle rect = co.Bounds;
			rect.Inflate( Padding.Top, Padding.Left);
			this.Invalidate( rect);
		}
        #region Size
        /// <summary>
        /// Layout and scroll reset are skipped while a control is embedded, since the docked
        /// control sizes itself.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            if( this.EmbeddedControl == null)
            {
                UpdateScroling();
                AdjustLayout();
            }
            base.OnSizeChanged (e);
        }
        #endregion Size

        #region Scroll	
        /// <summary>
        /// The scroll buttons' click handlers scroll and then give focus to the parent control.
        /// </summary>
        protected void OnScrollUp(object sender, EventArgs e)
        {
            ScrollUp();
            this.Parent.Focus();
        }
        protected void OnScrollDown(object sender, EventArgs e)
        {
            ScrollDown();
            this.Parent.Focus();
        }		
        #endregion Scroll

        #region Serialization
        
        /// <summary>
        /// The ShouldSerialize methods follow the designer convention: each property is written to
        /// generated code only while it is non-null.
        /// </summary>
        protected bool ShouldSerializeEmbeddedControl()
        {
            if (m_control != null)
                return true;
            else
                return false;
        }
        protected bool ShouldSerializeHiColorButtonImage()
        {
            if (this.HiColorButtonImage != null)
                return true;
            return false;
        }
		protected bool ShouldSerializeHiColorToolbarImage()
        {
            if (this.HiColorToolbarImage != null)
                return true;
            return false;
        }
        protected bool ShouldSerializeLowColorButtonImage()
        {
            if (this.LowColorButtonImage != null)
                return true;
            return false;
        }
		protected bool ShouldSerializeLowColorToolbarImage()
        {
            if (this.LowColorToolbarImage != null)
                return true;
            return false;
        }
        
		#endregion //Serialization
		
		#region Drag and Drop with insert mark
		
		#region Private methods

		/// <summary>
		/// Draws directly through CreateGraphics outside OnPaint, so the marker stays until that
		/// area is repainted. Each pass draws a horizontal centre line and two end bars, and the
		/// end bars shrink by a pixel on each side in the second pass.
		/// </summary>
		protected void DrawDragMarker(Rectangle rectMarker, bool horz)
		{
			Pen pen = null;
			if (rectMarker.IsEmpty == true) 
            {
                return;
            }    
			
			Graphics graphics = CreateGraphics();
			using(pen = new System.Drawing.Pen(Color.Black,1)) 
            {
                for(int i = 0; i < 2 ; i++ )
                {
                    // For a 32 by 6 marker, the centre line covers rows Top+2 and Top+3, and the
                    // end bars sit at columns Left, Left+1, Right-2 and Right-1.
                    Point p1 = new Point(rectMarker.Left , rectMarker.Top + i + rectMarker.Height/2 - 1);
                    Point p2 = new Point(rectMarker.Right - 1 , rectMarker.Top + i + rectMarker.Height/2 -1);
                    Point p3 = new Point(rectMarker.Left + i, rectMarker.Top + i );
                    Point p4 = new Point(rectMarker.Left + i, rectMarker.Bottom - i - 1 );
                    
                    Point p5 = new Point(rectMarker.Right - i - 1, rectMarker.Top + i);
                    Point p6 = new Point(rectMarker.Right - i - 1, rectMarker.Bottom - i -1);
                    
                    graphics.DrawLine(pen, p1, p2);
                    graphics.DrawLine(pen, p3, p4);
                    graphics.DrawLine(pen, p5, p6);
                }				
                graphics.Dispose();
            }
		}
		/// <summary>
		/// Invalidate followed by Update repaints the old marker area at once, so the marker is
		/// gone before a new one is drawn.
		/// </summary>
		protected void ClearDragMarker()
		{
			if(m_rectDragMarker.IsEmpty == false)
			{
				Invalidate(m_rectDragMarker);
				Update();
				m_rectDragMarker = Rectangle.Empty;
			}
		}
		#endregion

		#region Protected virtual methods

		/// <summary>
		/// Accepts only data in the OutlookBarItem format, then resolves a target item, a drop
		/// effect and an insertion marker for the cursor position.
		/// </summary>
		protected override void OnDragOver(System.Windows.Forms.DragEventArgs e)
		{
            DropState dropState = DropState.Target;
			base.OnDragOver (e);
			if(!AllowDrop)
			{
				e.Effect = DragDropEffects.None;
				return;
			}
			if(e.Data.GetDataPresent("OutlookBarItem") == false)
			{	
				e.Effect = DragDropEffects.None;
				return;
			}
			OutlookBarItem targetBand = null;
			int targetIndex = GetDropIndex(e, ref dropState);
			if(targetIndex >=0 && this.ItemCollection.Count > 0)
			{
				// An index at or past the end falls back to the last item as the marker reference.
				if(targetIndex < ItemCollection.Count)
					targetBand =  (OutlookBarItem)ItemCollection[targetIndex];
				else
					targetBand = (OutlookBarItem)ItemCollection[ItemCollection.Count - 1];
			}
			if(targetBand == m_dragItem)
			{
				dropState = DropState.SourceSelf;
			}
			Point pointClient = PointToClient(new System.Drawing.Point(e.X, e.Y));
			// Hovering over a scroll button during a drag scrolls one step per DragOver event and
			// refuses the drop at that point.
			if(m_ButtonScrollDown.Bounds.Contains(pointClient))
			{
				this.ScrollDown();
				e.Effect = DragDropEffects.None;
				return;
			}
			if(m_ButtonScrollUp.Bounds.Contains(pointClient))
			{
				this.ScrollUp();
				e.Effect = DragDropEffects.None;
				return;
			}
			// Bit 8 of KeyState is the Ctrl key, so holding Ctrl turns the move into a copy.
			if((e.KeyState & 8) != 0)
			{
				e.Effect = DragDropEffects.Copy;
			}
			else
			{
				e.Effect = DragDropEffects.Move;
			}
			Rectangle rectMarker = new Rectangle();
			if(dropState != DropState.Nowhere && (targetBand != null || dropState == DropState.SourceSelf))
			{
				switch(dropState)
				{
					// The marker is a strip of m_dragMarkerWidth pixels across the image width,
					// placed at the image's top for Target or just below the item's bottom for
					// TargetAfter.
					case DropState.Target:
					case DropState.TargetAfter:
						rectMarker.Height = m_dragMarkerWidth;
						rectMarker.Width = targetBand.ImageBounds.Width;
						if(dropState == DropState.Target)
							rectMarker.Location = targetBand.ImageBounds.Location;
						if(dropState == DropState.TargetAfter)
						{
							rectMarker.X = targetBand.ImageBounds.Left;
							rectMarker.Y = targetBand.Bounds.Bottom;
						}
						break;
					default:
						rectMarker = Rectangle.Empty;
						break;
				}
			}
			else
			{
				// With no item under the cursor, the marker goes to the top-left of the client
				// area, ImageSize.Width wide, matching the drop at index 0.
				rectMarker = ClientRectangle;
				rectMarker.Width = ImageSize.Width;
				rectMarker.Height = OutlookBarPane.m_dragMarkerWidth;
			}
			// The marker is redrawn only when its rectangle changes. It is not drawn when the
			// target is the dragged item itself.
			if(m_rectDragMarker != rectMarker)
			{
				ClearDragMarker();
				if(m_dragItem != targetBand)
				{
					DrawDragMarker(rectMarker, false);
				}
				m_rectDragMarker = rectMarker;
			}
		}

		/// <summary>
		/// Inserts a clone of the dragged item rather than the item itself; the source pane removes
		/// the original after a Move result.
		/// </summary>
		protected override void OnDragDrop(System.Windows.Forms.DragEventArgs e)
		{
			base.OnDragDrop (e);
			e.Effect = DragDropEffects.Move;
			if(e.Data.GetDataPresent("OutlookBarItem"))
			{	
				OutlookBarItem draggedBand = e.Data.GetData("OutlookBarItem") as OutlookBarItem;
				if(null != draggedBand)
				{
					DropState dropState = DropState.Target;
					int targetIndex = GetDropIndex(e, ref dropState);
					// A drop of the item onto itself reports no effect, so the source keeps the
					// original and nothing is inserted.
					if(DropState.SourceSelf == dropState)
					{
						e.Effect = DragDropEffects.None;
					}
					else
					{
						// A drop on the lower half inserts after the target, e.g. index 2 becomes
						// 3. A drop over empty space gets index 0 and inserts at the start.
						if(dropState == DropState.TargetAfter)
						{
							++targetIndex;
						}
						this.OnDrop(targetIndex, draggedBand.Clone() as OutlookBarItem);
						AdjustLayout();
						if((e.KeyState & 8) != 0)
						{
							e.Effect = DragDropEffects.Copy;
						}
						else
						{
							e.Effect = DragDropEffects.Move;
						}
					}
				}
			}

            // Cleared whether or not anything was inserted, so the next drag starts without a
            // stale source item.
            OutlookBarPane.m_dragItem = null;
		}

		protected override void OnDragEnter(System.Windows.Forms.DragEventArgs e)
		{
			base.OnDragEnter (e);
		}
		protected override void OnDragLeave(System.EventArgs e)
		{
			base.OnDragLeave (e);
			ClearDragMarker();
		}
		/// <summary>
		/// Scans item Bounds in order. With no hit it returns 0 and sets Nowhere. It returns -2
		/// with SourceSelf when this pane started the drag, the effect is Move or Copy, and the
		/// cursor is on the dragged item. Otherwise it returns the item's index with Target or
		/// TargetAfter.
		/// </summary>
		protected virtual int GetDropIndex(System.Windows.Forms.DragEventArgs e, ref DropState dropState)
		{
			OutlookBarItem target = null;
			int i = 0;
			System.Drawing.Point posClient = PointToClient(new System.Drawing.Point(e.X, e.Y));
			if(0 < ItemCollection.Count)
			{
				do
				{
					OutlookBarItem tmp = ItemCollection[i] as OutlookBarItem;
					if(null != tmp)
					{
						if((tmp.Bounds).Contains(posClient))
						{
							target = tmp;
							break;
						}
					}
					i++;
				}while(i < ItemCollection.Count);
			}

			// compute drop state
			dropState = DropState.Target;
			if(target == null)
			{
				i = 0;
				dropState = DropState.Nowhere;
			}
			else
			{
				if(m_dragSource)
				{
                    if( e.Effect == DragDropEffects.Move
                        || e.Effect == DragDropEffects.Copy)
                    {
                        if( target == m_dragItem)
                        {
                            dropState = DropState.SourceSelf;
                            return -2;
                        }
                    }
				}
				// The item's vertical centre decides the side. For example, bounds starting at 10
				// with height 51 give a centre of 35, so a cursor at y 40 yields TargetAfter.
				i = ((OutlookItemsCollection)ItemCollection).IndexOf(target);
				Rectangle targetRect = target.Bounds;
				int center = targetRect.Top + targetRect.Height / 2;
				if(posClient.Y > center)
				{
					dropState = DropState.TargetAfter;
				}
			}

			return i;
		}

		/// <summary>
		/// Standard drag cursors are used, and the base handler is not called.
		/// </summary>
		protected override void OnGiveFeedback(GiveFeedbackEventArgs e)
		{
			e.UseDefaultCursors = true;
		}

		protected override void OnQueryContinueDrag(QueryContinueDragEventArgs e)
		{
			base.OnQueryContinueDrag (e);
			// Escape cancels the drag and disarms the press flag, so moving the mouse afterwards
			// does not start another drag.
			if(e.EscapePressed)
			{
				e.Action = DragAction.Cancel;
				OutlookBarPane.m_dragDropInitiated = false;
			}
		}
		/// <summary>
		/// Marker cleanup runs even when the button is null and nothing is inserted.
		/// </summary>
		protected virtual void OnDrop(int idxTarget, OutlookBarItem button)
		{
			if(null != button)
			{
				this.ItemCollection.Insert(idxTarget,button);
			}
			ClearDragMarker();
		}
		#endregion

		#endregion Drag and Drop with insert mark

        /// <summary>
        /// The process-wide notifier's event holds a reference to this pane, so it must be
        /// unsubscribed here or locale changes would keep reaching a disposed control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                GlobalNotifier.GetInstance().LocaleChanged -= new FenvaVo.Shared.LocaleChangedEventHandler(this.OnLocaleChanged);
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Handles the locale change.
        /// </summary>
        protected virtual void OnLocaleChanged( object sender, FenvaVo.Shared.LocaleChangedEventArgs e)
        {
            // The locale XML is parsed once for the pane and once more for each item.
            this.LocalizePane( e.LocaleXML);
            //Localize buttons
            for ( int i = 0; i < m_Items.Count; i++)
            {
                OutlookBarItem item = ( OutlookBarItem)m_Items[i];
                this.LocalizeItem( e.LocaleXML, item);
            }
        }
        /// <summary>
        /// The document must have a root element named root. The reader scans forward for an
        /// OutlookBarItem element whose ComponentName matches the item; its next node must be a
        /// Text element, whose content becomes the item's text. Without such a match the text is
        /// unchanged.
        /// </summary>
        protected virtual void LocalizeItem( string LocaleXML, OutlookBarItem item)
        {
                XmlTextReader r = new XmlTextReader( new StringReader( LocaleXML));
                // Clearing XmlResolver stops the reader from fetching external resources
                // referenced by the document.
                r.XmlResolver = null;
                r.WhitespaceHandling = WhitespaceHandling.None;
                r.MoveToContent();
                string elemName = r.Name;
                if ( String.Compare( elemName, "root") != 0)
                    return;
                if ( r.Read())
                {
                    while ( true)
                    {
                        if ( String.Compare( r.Name, "OutlookBarItem") == 0) 
                        {
                            string componentName = r.GetAttribute( "ComponentName");
                            if ( String.Compare( item.ComponentName, componentName) == 0)
                            {
                                r.Read();
                                if ( String.Compare( r.Name, "Text") == 0)
                                    break;
                            }
                        }
                        if ( !r.Read())
                            return; 
                    }
                    item.Text = r.ReadElementString();
                }
        }
        /// <summary>
        /// Same scan as LocalizeItem, but it matches OutlookBarPane elements by their Name
        /// attribute against the control's Name. Setting Text also updates the owning page button.
        /// </summary>
        protected virtual void LocalizePane( string LocaleXML)
        {
            XmlTextReader r = new XmlTextReader( new StringReader( LocaleXML));
            r.XmlResolver = null;
            r.WhitespaceHandling = WhitespaceHandling.None;
            r.MoveToContent();
            string elemName = r.Name;
            if ( String.Compare( elemName, "root") != 0)
                return;
            if ( r.Read())
            {
                while ( true)
                {
                    if ( String.Compare( r.Name, "OutlookBarPane") == 0) 
                    {
                        string componentName = r.GetAttribute( "Name");
                        if ( String.Compare( this.Name, componentName) == 0)
                        {
                            r.Read();
                            if ( String.Compare( r.Name, "Text") == 0)
                                break;
                        }
                    }
                    if ( !r.Read())
                        return; 
                }
                this.Text = r.ReadElementString();
            }
        }

        #region Serialization

        /// <summary>
        /// Only these six properties and the items are written; a field added to the pane needs a
        /// matching entry here and in FromSerializationInfo.
        /// </summary>
        public virtual void GetObjectData( SerializationInfo info, StreamingContext context)
        {
            info.AddValue( "IsActive", this.IsActive);
            info.AddValue( "ItemsOffset", this.ItemsOffset);
            info.AddValue( "PageIndex", this.PageIndex);
            info.AddValue( "Hidden", this.Hidden);
            info.AddValue( "Text", this.Text);
            info.AddValue( "ShowToolTips", this.ShowToolTips);
            int itemsCount = this.ItemCollection.Count;
            info.AddValue( "OutlookItemsCount", itemsCount);
            if ( itemsCount > 0)
            {
                for ( int i = 0; i < itemsCount; i++)
                {
                    OutlookBarItem item = m_Items[i];
                    // The item key repeats the index twice, e.g. index 3 gives "Item33" and index
                    // 12 gives "Item1212"; RecreateItems must build the same keys.
                    string strItem = "Item" + i.ToString() + i.ToString();
                    // Each item is stored with its runtime type, so derived item types are
                    // preserved.
                    info.AddValue( strItem, item, item.GetType());
                }
            }
        }
        public void CloneFromSerializationInfo(
            SerializationInfo info, StreamingContext context)
        {
            FromSerializationInfo( info, context);
        }

        /// <summary>
        /// Init first resets every field and creates a new collection, then saved values overwrite
        /// the defaults. A missing key throws from SerializationInfo, so data written by a
        /// different layout cannot be read.
        /// </summary>
        public void FromSerializationInfo( 
            SerializationInfo info, StreamingContext context)
        {
            OutlookBarPane.IsInsideSerialization = true;
            Init();

            this.IsActive = info.GetBoolean( "IsActive");
            // The ItemsOffset setter lays out and refreshes as a side effect, so the restored
            // offset takes effect once a handle exists.
            this.ItemsOffset = info.GetInt32( "ItemsOffset");
            this.PageIndex = info.GetInt32( "PageIndex");
            this.Hidden = info.GetBoolean( "Hidden");
            this.Text = info.GetString( "Text");
            this.ShowToolTips = info.GetBoolean( "ShowToolTips");
            int itemsCount = info.GetInt32( "OutlookItemsCount");
            this.RecreateItems( info, itemsCount);
            OutlookBarPane.IsInsideSerialization = false;
        }

        /// <summary>
        /// Copies another pane in memory by writing its state into a fresh SerializationInfo and
        /// restoring from it. The handler is attached after restoring because Init creates a new
        /// collection, so repeated calls do not stack handlers on one collection.
        /// </summary>
        public void Recreate( OutlookBarPane srcPane)
        {
            SerializationInfo info = new SerializationInfo( typeof( OutlookBarPane), new FormatterConverter());
            StreamingContext context = new StreamingContext( StreamingContextStates.All);
            srcPane.GetObjectData( info, context);
            this.CloneFromSerializationInfo( info, context);
            this.ItemCollection.ItemPropertyChanged += new FenvaVo.Shared.PropertyChangedHandler( OnItemPropertyChanged);   
        }

        /// <summary>
        /// Collection events are suppressed during the rebuild, and the old items are disposed when
        /// cleared. itemCount must not exceed the number of stored item keys.
        /// </summary>
        public void RecreateItems( SerializationInfo info, int itemCount)
        {
            m_Items.DisableEvents = true;
            m_Items.DisposeElementsOnClear = true;
            m_Items.Clear();
            for ( int i = 0; i < itemCount; i++)
            {
                string strItem = "Item" + i.ToString() + i.ToString();
                OutlookBarItem item = info.GetValue( strItem, typeof(OutlookBarItem)) as OutlookBarItem;
                // Each stored item is cloned before adding, so the pane never shares an item
                // instance with the SerializationInfo.
                m_Items.Add( item.Clone());
            }
            m_Items.DisableEvents = false;
        }

        #endregion Serialization

        #endregion Public methods
	}
}
