/*
 * Lays out, hit-tests and draws a ribbon category: a command bar holding a row of category items
 * side by side, linked to a tab command object whose text and key tip it keeps in step with its
 * own. AdjustLayout sums the item widths plus padding. Outside design mode it then collapses the
 * widest collapsible items through StretchItems, or re-expands earlier collapsed ones through
 * ExpandItems, before placing each item left to right and setting the scroll range. Collapsed
 * items go on a stack, so they re-expand in the reverse order of collapsing. Elements added to the
 * item collection are wired to this panel by the collection-changed handler, and a Toolbar added
 * there is replaced by a new item holding clones of its buttons.
 */
namespace FenvaVo.ControlBars.Ribbon
{
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.ComponentModel.Design.Serialization;
   using System.Drawing;
   using System.Drawing.Design;
   using System.Runtime.ExceptionServices;
   using System.Windows.Forms;
   using FenvaVo.ControlBars;
   using FenvaVo.Shared;
   using FenvaVo.Controls.Shared;
   using FenvaVo.Visualization;
   using FenvaVo.ControlBars.Ribbon;
   using System.Diagnostics;
   
   [DesignerSerializer( typeof(CategoryPanelSerializer), typeof(CodeDomSerializer) )]
   [Designer(typeof(CategoryPanelDesigner))]
   public class CategoryPanel : CommandBar
   {
       /// <summary>
       /// Set to 3 on every side by the static constructor.
       /// </summary>
       public static Padding DefaultPadding;
       /// <summary>
       /// Set to (3, 3, 2, 4) in left, top, right, bottom order by the static constructor.
       /// AdjustLayout insets the row by Left and Right, uses Right as the gap between neighbouring
       /// items, and insets each item vertically by Top and Bottom.
       /// </summary>
       public static Padding ItemPadding;
       private TabCommandObject m_relatedTab;
       private CollectionWithEvents m_categoryItems;
       /// <summary>
       /// Re-entrancy guard: while a layout runs, a nested AdjustLayout call returns at once.
       /// </summary>
       private bool m_insideAdjustLayout;
       /// <summary>
       /// Items collapsed by StretchItems, most recent on top. ExpandItems only ever expands the
       /// top entry, so items come back in reverse collapse order. OnUserPreferenceChanged clears
       /// the stack.
       /// </summary>
       private readonly Stack m_collapsedItemsStack;
       private int m_prevAvailableWidth;
       /// <summary>
       /// Backing value for IsVisible, true from construction.
       /// </summary>
       private bool m_visible;
       private string m_keyTip;
       /// <summary>
       /// A non-null group marks this panel as a context category (see IsContextCategory), and its
       /// colour tints the panel in OnDraw.
       /// </summary>
       private RibbonContextCategoryGroup m_contextGategoryGroup;
      
      /// <summary>
      /// Sets the panel up as a hidden, container-mode, scrollable bar with no borders and an empty
      /// key tip. If any setter throws, the finally block disposes the partly built base before the
      /// exception leaves.
      /// </summary>
      public CategoryPanel()
      {
         m_collapsedItemsStack = new Stack();
         bool constructed = false;
         try {
            this.AlwaysContainerMode = true;
            this.HasCustomizeButton = false;
            m_categoryItems = new CollectionWithEvents();
            // The handler is attached before any item exists, so every later Add from outside goes
            // through OnCategoryItemsCollectionChanged.
            m_categoryItems.CollectionChanged += this.OnCategoryItemsCollectionChanged;
            this.SmartMode = true;
            this.Hidden = true;
            this.EnableScrolling = true;
            this.ScrollMaxOffset = 0;
            this.ScrollOffset = 0;
            this.LeftBorder = 0;
            this.RightBorder = 0;
            this.TopBorder = 0;
            this.BottomBorder = 0;
            m_keyTip = "";
            m_visible = true;
            constructed = true;
         }
         finally {
            if (!constructed) base.Dispose(true);
         }
      }
      
      private void ReleaseManagedResources(){
      }
      
      [Browsable(false)]
      public TabCommandObject RelatedTabCommandObject
      {
         get
         {
            return m_relatedTab;
         }
         set
         {
            // Null and the current tab are ignored, so assigning null leaves the existing link in
            // place. A newly linked tab takes this panel's current key tip at once.
            if( value != m_relatedTab && value != null )
            {
               m_relatedTab = value;
               ((ToolbarButton)m_relatedTab).KeyTip = KeyTip;
            }
         
            GC.KeepAlive( this );
         }
      }
      
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
      [Editor(typeof(global::FenvaVo.ControlBars.Ribbon.CategoryItemCollectionEditor), typeof(UITypeEditor))]
      [Category("Data")]
      public CollectionWithEvents CategoryItems
      {
         get
         {
            return m_categoryItems;
         }
      }
      
      [Browsable(false)]
      public override Control ParentContainer
      {
         get
         {
            return base.ParentContainer;
         }
         set
         {
            base.ParentContainer = value;
      
            // Whenever a container is set, the panel's own window is hidden.
            if( base.ParentContainer != null )
            {
               base.Visible = false;
            }
         }
      }
      
      [Browsable(false)]
      public override bool NeedUpdateCommonState
      {
         get
         {
            return false;
         }
      }
      
      [Category("Behavior")]
      public bool IsVisible
      {
         get
         {
            // In design mode the getter reports true whatever was set; the stored value is kept
            // unchanged.
            if( GlobalSettings.DesignMode )
            {
               GC.KeepAlive( this );
               return true;
            }
      
            return m_visible;
         }
         set
         {
            if( value != m_visible )
            {
               m_visible = value;
      
               // Only a panel whose Parent is a RibbonControl triggers a relayout and repaint of
               // that ribbon; otherwise the new value is just stored.
               RibbonControl ribbon = Parent as RibbonControl;
               if( ribbon != null )
               {
                  ribbon.AdjustLayout();
                  ribbon.Refresh();
               }
            }
      
            GC.KeepAlive( this );
         }
      }
      
      [Category("Behavior")]
      public RibbonContextCategoryGroup ContextCategoryGroup
      {
         get 
         {
             return m_contextGategoryGroup;
         }
         set 
         {
             if( value != m_contextGategoryGroup ) 
             {
                 m_contextGategoryGroup = value;
             }
         }
      }
      
      [Category("Behavior")]
      public string KeyTip
      {
         get
         {
            return m_keyTip;
         }
         set
         {
            // Accepts strings of zero to two characters, stores them upper-cased and copies them
            // to the related tab, so "fh" becomes "FH". Null or a longer string throws
            // ArgumentOutOfRangeException and the old value stays.
            if( ( value != null ) && ( value.Length <= 2 ) )
            {
               string val = value.ToUpper();
               m_keyTip = val;
      
               if( m_relatedTab != null )
               {
                  ((ToolbarButton)m_relatedTab).KeyTip = val;
               }
      
               GC.KeepAlive( this );
            }
            else 
            {
               throw new ArgumentOutOfRangeException("KeyTip", "KeyTip for category panel can't exceed 2 characters.");
            }
         }
      }
      
      [Browsable(false)]
      public bool IsContextCategory
      {
         get
         {
            return ( m_contextGategoryGroup != null );
         }
      }
      
      /// <summary>
      /// Redeclared to hide it from the property grid; it passes straight through to the base.
      /// </summary>
      [Browsable(false)]
      public new Size Size
      {
         get { return base.Size; }
         set { base.Size = value; }
      }
      
      [Browsable(false)]
      public new Point Location
      {
         get { return base.Location; }
         set { base.Location = value; }
      }
      
      /// <summary>
      /// The border overrides only change designer metadata; their defaults of 0 match what the
      /// constructor sets.
      /// </summary>
      [Browsable(false)]
      [DefaultValue( 0 )]
      public override int LeftBorder { get { return base.LeftBorder; } set { base.LeftBorder = value; } }
      [Browsable(false)]
      [DefaultValue( 0 )]
      public override int RightBorder { get { return base.RightBorder; } set { base.RightBorder = value; } }
      [Browsable(false)]
      [DefaultValue( 0 )]
      public override int TopBorder { get { return base.TopBorder; } set { base.TopBorder = value; } }
      [Browsable(false)]
      [DefaultValue( 0 )]
      public override int BottomBorder { get { return base.BottomBorder; } set { base.BottomBorder = value; } }
      [Browsable(false)]
      [DefaultValue( true )]
      public override bool EnableScrolling { get { return base.EnableScrolling; } set { base.EnableScrolling = value; } }
      
      /// <summary>
      /// Fits the items into the panel width by collapsing or expanding them, places each item,
      /// then sets ScrollMaxOffset from the total item width before letting the base class lay out.
      /// </summary>
      public override void AdjustLayout()
      {
         if( m_categoryItems != null && ! m_insideAdjustLayout )
         {
            m_insideAdjustLayout = true;
      
            Rectangle bounds = Bounds;
         
            // One pixel plus the left and right item padding are taken off the panel width: a
            // 300-pixel panel gives 300 - 1 - 3 - 2 = 294.
            int availableWidth = bounds.Width - 1 - ItemPadding.Left - ItemPadding.Right;
            // The start is shifted left by ScrollOffset, so scrolling moves every item left by the
            // same amount.
            int curOffset = bounds.Left + 1 - ScrollOffset + ItemPadding.Left;
         
            // Item widths plus one Right-padding gap between neighbours and none after the last.
            // Items 100, 80 and 120 wide give 300 + 2 * 2 = 304.
            int totalWidth = 0;
            int i;
            for( i = 0; i < m_categoryItems.Count; ++i )
            {
               totalWidth += ( m_categoryItems[i] as CategoryItem ).Width;
            
               if( i != m_categoryItems.Count - 1)
               {
                  totalWidth += ItemPadding.Right;
               }
            }
         
            if( base.DesignMode )
            {
               ScrollMaxOffset = totalWidth - availableWidth;
            }
            else if( totalWidth > availableWidth )
            {
               StretchItems( totalWidth, availableWidth );
            }
            else
            {
               ExpandItems( totalWidth, availableWidth );
            }
            
            int panelWidth = 0;
            for( i = 0; i < m_categoryItems.Count; ++i )
            {
               CategoryItem item = m_categoryItems[i] as CategoryItem;
         
               // The size is taken again here rather than reused from the sum above, because
               // collapsing or expanding may have changed it.
               Size size = item.OnCalculateSize();
            
               // Each item is inset by Top and Bottom: in a 100-pixel-tall panel it starts 3
               // pixels down and is 100 - 3 - 4 = 93 pixels tall.
               int height = bounds.Height - ItemPadding.Top;
         
               Rectangle rectItem = new Rectangle( curOffset, ItemPadding.Top + bounds.Top, size.Width, height - ItemPadding.Bottom );
            
               item.Bounds = rectItem;
      
               curOffset = ItemPadding.Right + rectItem.Right;
               // Only item widths are counted; the gaps between items are left out of panelWidth.
               panelWidth += rectItem.Width;
         
               item.AdjustLayout();
            }
         
            // Visible scroll buttons take room away from the items before the scroll range is
            // computed.
            if( LeftScroll.Visible )
            {
               Rectangle rectLeftButtons = LeftScroll.Bounds;
               availableWidth -= rectLeftButtons.Width;
            }
         
            if( RightScroll.Visible )
            {
               Rectangle rectRightButtons = RightScroll.Bounds;
               availableWidth -= rectRightButtons.Width;
            }
            
            // Never negative: panelWidth 400 against 294 available gives 106; any width that fits
            // gives 0.
            ScrollMaxOffset = panelWidth > availableWidth ? ( panelWidth - availableWidth ) : 0;
      
            base.AdjustLayout();
      
            m_insideAdjustLayout = false;
         }
      }
        /// <summary>
        /// Hit-tests in priority order: in design mode the two scroll buttons, then the command
        /// objects inside each item, then the bare bounds of each item, and finally the panel
        /// itself. type is set to match whatever is returned.
        /// </summary>
        public virtual object /*CategoryItem or null or one of ribbon*/ RibbonObjectFromPoint( Point point, ref RibbonObjectType type )
        {
            if( base.DesignMode )
            {
                Rectangle rectLeftScroll = LeftScroll.Bounds;
                if( rectLeftScroll.Contains( point ) )
                {
                    type = RibbonObjectType.TabScrollLeft;
                    GC.KeepAlive( this );
                    return LeftScroll;
                }
      
                Rectangle rectRightScroll = RightScroll.Bounds;
                if( rectRightScroll.Contains( point ) )
                {
                    type = RibbonObjectType.TabScrollRight;
                    GC.KeepAlive( this );
                    return RightScroll;
                }
            }
      
            // Set before the loops so that the final return of the panel carries the CategoryPanel
            // type.
            type = RibbonObjectType.CategoryPanel;
      
            int i;
            for( i = 0; i < m_categoryItems.Count; ++i )
            {
                ICommandObject obj = ( m_categoryItems[i] as CategoryItem ).ObjectFromPoint( point );
                if( obj != null )
                {
                    ToolbarButtonGroup btnGroup = obj as ToolbarButtonGroup;
                    if( btnGroup != null )
                    {
                        // For a button group, the hit is refined to the object under the point
                        // inside the group.
                        obj = btnGroup.ButtonGroup.ObjectFromPoint( point );
                
                        // In design mode, a point on the group's selection area returns the group
                        // itself rather than the inner object.
                        if( base.DesignMode )
                        {
                            Rectangle rectBtnGroup = btnGroup.SelectionArea;
                            if( rectBtnGroup.Contains( point ) )
                            {
                                type = RibbonObjectType.CategoryItem;
                                return btnGroup;
                            }
                        }
                    }
      
                    type = RibbonObjectType.CategoryItem;
                    return obj;
                }
            }
         
            // Second pass catches points inside an item's bounds that hit none of its command
            // objects.
            for( i = 0; i < m_categoryItems.Count; ++i )
            {
                CategoryItem item = m_categoryItems[i] as CategoryItem;
                if( item != null )
                {
                    Rectangle rectItem = item.Bounds;
                
                    if( rectItem.Contains( point ) )
                    {
                        type = RibbonObjectType.CategoryItem;
                        GC.KeepAlive( this );
                        return item;
                    }
                }
            }
         
            return this;
        }
      
      
        /// <summary>
        /// Returns the tallest item height plus 4, never less than a minimum derived from the
        /// regular font height. With a minimum of 90 and items 86 and 92 tall the result is max(90,
        /// 90, 96) = 96.
        /// </summary>
        public int GetHeight()
        {
            int res = GlobalVisualSettings.GetRibbonPanelMinDefaultHeight(VisualManager.GetInstance().VisualData.FontRegular.Height);
         
            int i;
            for( i = 0; i < m_categoryItems.Count; ++i )
            {
                CategoryItem item = m_categoryItems[i] as CategoryItem;
                Size size = item.OnCalculateSize();
            
                res = Math.Max( res, size.Height + 4 );
            }
         
            GC.KeepAlive( this );
            return res;
        }
      
      /// <summary>
      /// Attaches the item to this panel and its manager and adds it only if absent, with
      /// collection events off so the add does not re-enter the changed handler. When called from
      /// that handler the item is already present, so Contains skips the add.
      /// </summary>
      private void AddCategoryItem( CategoryItem item )
      {
         item.ParentContainer = this;
         item.ParentCommandBarManager = ParentCommandBarManager;
         item.SmartMode = true;
      
         m_categoryItems.DisableEvents = true;
         
         if( !m_categoryItems.Contains( item ) )
         {
            m_categoryItems.Add( item );
         }
         
         m_categoryItems.DisableEvents = false;
         GC.KeepAlive( this );
      }
      
      /// <summary>
      /// Creates a new empty item, attaches it through the overload above and returns it.
      /// </summary>
      public CategoryItem AddCategoryItem()
      {
         CategoryItem item = new CategoryItem();
         AddCategoryItem( item );
         
         return item;
      }
      
      /// <summary>
      /// Collapses one item per call and recurses until the total drops below availableWidth or
      /// nothing more can collapse. The first pass accepts collapsible items not flagged
      /// IsNextStepCollapse; only when there are none does the second pass accept every collapsible
      /// item. Returns true once the row fits, false when no candidate is left.
      /// </summary>
      public bool StretchItems( int totalItemWidth, int availableWidth )
      {
         if( m_categoryItems.Count == 0 )
         {
            GC.KeepAlive( this );
            return false;
         }
      
         ArrayList candidates = new ArrayList();
         for( int step = 0; step < 2; step++ )
         {
            candidates.Clear();
            for( int i = 0; i < m_categoryItems.Count; ++i )
            {
               CategoryItem item = m_categoryItems[ i ] as CategoryItem;
            
               if( item.CanCollapse && ( !item.IsNextStepCollapse || step != 0 ) )
               {
                  candidates.Add( item );
               }
            }
            if ( candidates.Count != 0 )
            {
               break;
            }
         }
      
         if( candidates.Count == 0 )
         {
            GC.KeepAlive( this );
            return false;
         }
         
         CategoryItem bestCandidate = null;
         int j;
         // The widest candidate is chosen; on equal widths the earlier one in the collection wins.
         for( j = 0; j < candidates.Count; ++j )
         {
            CategoryItem item = candidates[j] as CategoryItem;
            
            if( bestCandidate == null )
            {
               bestCandidate = item;
            }
            else
            {
               if( item.Size.Width > bestCandidate.Size.Width )
               {
                  bestCandidate = item;
               }
            }
         }
         
         Debug.Assert( bestCandidate != null );
         
         // The width before collapsing is kept so the total can be reduced by the difference: an
         // item going from 120 to 50 turns 304 into 234.
         int deltaWidth = bestCandidate.Width;
         
         // When Collapse reports failure, nothing is pushed and the selection is repeated with the
         // same totals.
         if( ! bestCandidate.Collapse() )
         {
            return StretchItems( totalItemWidth, availableWidth );
         }
     
         m_collapsedItemsStack.Push( bestCandidate );
         totalItemWidth += bestCandidate.Width - deltaWidth;
      
         // A total exactly equal to availableWidth still collapses another item.
         if( totalItemWidth >= availableWidth )
         {
            return StretchItems( totalItemWidth, availableWidth );
         }
      
         GC.KeepAlive( this );
         return true;
      }
      
      /// <summary>
      /// Peeks at the most recently collapsed item and expands it only if the total plus its
      /// GetDeltaWidth(true) stays strictly below availableWidth, then recurses with that new
      /// total. It stops at the first item that does not fit, so items lower on the stack stay
      /// collapsed. Example: total 234, delta 70, available 294 gives 304, so the item stays
      /// collapsed.
      /// </summary>
      public bool ExpandItems( int totalItemWidth, int availableWidth )
      {
         if( m_collapsedItemsStack.Count > 0 )
         {
            CategoryItem item = (CategoryItem)m_collapsedItemsStack.Peek();
            int newWidth = item.GetDeltaWidth( true ) + totalItemWidth;
            
            if( newWidth < availableWidth )
            {
               item.Expand();
               m_collapsedItemsStack.Pop();
               
               return ExpandItems( newWidth, availableWidth );
            }
   
         }
         
         GC.KeepAlive( this );      
         return false;
      }
      
      /// <summary>
      /// Linear search returning the first item with a matching ID, or null.
      /// </summary>
      public CategoryItem FindCategoryItemByID( int id )
      {
         int i;
         for( i = 0; i < m_categoryItems.Count; ++i )
         {
            CategoryItem item = m_categoryItems[ i ] as CategoryItem;
            if( item.ID == id )
            {
               return item;
            }
         }
         
         GC.KeepAlive( this );
         return null;
      }
      
      /// <summary>
      /// Each category item appends its own items to the caller's list, in collection order.
      /// </summary>
      public override void GetItems( ArrayList list )
      {
         for( int i = 0; i < m_categoryItems.Count; ++i )
         {
            CategoryItem item = m_categoryItems[ i ] as CategoryItem;
            item.GetItems( list );
         }
         
         GC.KeepAlive( this );
      }
      
      /// <summary>
      /// Forgets the collapse history, resets the cached text sizes of every item and of the
      /// related tab, then lays out again under the new metrics.
      /// </summary>
      public override void OnUserPreferenceChanged()
      {
         m_collapsedItemsStack.Clear();
      
         for( int i = 0; i < m_categoryItems.Count; ++i )
         {
            CategoryItem item = m_categoryItems[i] as CategoryItem;
            item.ResetTextSize();
         }
      
         if( m_relatedTab != null )
         {
            m_relatedTab.ResetCachedText();
         }
      
         AdjustLayout();
      }
      
      /// <summary>
      /// Shares the source's tab and context group but builds a new item for each source item
      /// through CategoryItem.CopyFrom. Assigning the tab pushes this panel's own key tip onto it.
      /// Collection events are off during the adds, so RelatedPanel and ParentContainer are set
      /// here instead of by the changed handler.
      /// </summary>
      public virtual void CopyFrom( CategoryPanel srcPanel )
      {
         RelatedTabCommandObject = srcPanel.RelatedTabCommandObject;
         ContextCategoryGroup = srcPanel.ContextCategoryGroup;
      
         CategoryItems.DisableEvents = true;
      
         for( int i = 0; i < srcPanel.CategoryItems.Count; ++i )
         {
            CategoryItem srcItem = srcPanel.CategoryItems[ i] as CategoryItem;
            CategoryItem newItem = new CategoryItem();
      
            newItem.CopyFrom( srcItem );
            CategoryItems.Add( newItem );
         
            newItem.RelatedPanel = this;
            newItem.ParentContainer = this;
         }
      
         CategoryItems.DisableEvents = false;
         
         GC.KeepAlive( this );
      }
      
      /// <summary>
      /// Draws the category area and its items into the container (the ribbon, or the popup of
      /// a minimized ribbon).
      /// </summary>
      public override void OnDraw( Graphics grph, Rectangle rect )
      {
         if( Hidden )
         {
            return;
         }
         DrawRibbonCategoryDef def = new DrawRibbonCategoryDef( grph, Bounds, this );
         // In a PopupMenuBar host the tab rectangle is left out of the drawing definition.
         if( m_relatedTab != null && !( Parent is PopupMenuBar ) )
         {
            def.RectCategoryTab = m_relatedTab.Bounds;
         }
         if( m_contextGategoryGroup != null )
         {
            def.CategoryColor = m_contextGategoryGroup.Color;
         }
         VisualManager.GetInstance().OnDrawRibbonCategory( def );
         for( int i = 0; i < m_categoryItems.Count; ++i )
         {
            CategoryItem item = m_categoryItems[i] as CategoryItem;
            // Items lying wholly outside the panel bounds, such as those scrolled away, are not
            // drawn.
            if( item.Bounds.IntersectsWith( Bounds ) )
            {
               item.OnDraw( grph, item.Bounds );
            }
         }
         // Scroll buttons are drawn last, over any items beneath them.
         if( LeftScroll.Visible )
         {
            OnDrawCommandPanelScroll( grph, LeftScroll, true, true );
         }
         if( RightScroll.Visible )
         {
            OnDrawCommandPanelScroll( grph, RightScroll, false, true );
         }
      }

      protected override void OnMouseDown( MouseEventArgs e )
      {
         base.OnMouseDown( e );
      }
      
      protected override void OnMouseMove( MouseEventArgs e )
      {
         base.OnMouseMove( e );
      }
      
      protected override void OnMouseUp( MouseEventArgs e )
      {
         base.OnMouseUp( e );
      }
      
      protected override void OnMouseLeave( EventArgs e )
      {
         base.OnMouseLeave( e );
      }
      
      protected override void OnTextChanged( EventArgs e )
      {
         base.OnTextChanged( e );
      
         // The panel's text is mirrored onto its tab.
         if( m_relatedTab != null )
         {
            m_relatedTab.Text = this.Text;
         }
      
         GC.KeepAlive( this );
      }
      
      
      protected override void OnClickScrollButton( bool isLeftButton )
      {
         // Any open popup menu chain is closed before the panel scrolls.
         if( Toolbar.CurrentPopupMenu != null )
         {
            Toolbar.CurrentPopupMenu.CloseChain( this, false );
         }
      
         base.OnClickScrollButton( isLeftButton );
      }
         
      
      /// <summary>
      /// Only Add actions are handled. A CategoryItem is wired through AddCategoryItem. Any other
      /// element is removed again; if it is a Toolbar, its buttons are cloned into a new item that
      /// takes the toolbar's text, the item is stretched and the toolbar is disposed.
      /// </summary>
      private void OnCategoryItemsCollectionChanged( object sender, System.ComponentModel.CollectionChangeEventArgs e )
      {
         if( e.Action == System.ComponentModel.CollectionChangeAction.Add )
         {
            CategoryItem item = e.Element as CategoryItem;
            if( item != null )
            {
               AddCategoryItem( item );
            }
            else
            {
               m_categoryItems.Remove( e.Element );
         
               Toolbar toolbar = e.Element as Toolbar;
               if( toolbar != null )
               {
                  CategoryItem newItem = AddCategoryItem();
                  // Events on the new item's collection stay off during the bulk copy of cloned
                  // buttons.
                  newItem.ItemCollection.DisableEvents = true;
               
                  for( int i = 0; i < toolbar.ItemCollection.Count; ++i )
                  {
                     ToolbarButton btn = ( toolbar.ItemCollection[ i ] as ToolbarButton ).Clone() as ToolbarButton;
                     newItem.ItemCollection.Add( btn );
                  }
               
                  newItem.ItemCollection.DisableEvents = false;
                  newItem.Text = toolbar.Text;
                  newItem.Stretch( -1, true, false );
                  
                  toolbar.Dispose();
               }
            }
         }
      
         GC.KeepAlive( this );
      }
      
      
      /// <summary>
      /// Passes the end of initialization on to every item, in collection order.
      /// </summary>
      public override void OnInitComplete()
      {
         for( int i = 0; i < m_categoryItems.Count; ++i )
         {
            CategoryItem item = m_categoryItems[ i ] as CategoryItem;
            item.OnInitComplete();
         }
         
         GC.KeepAlive( this );
      }
      
      [HandleProcessCorruptedStateExceptions()]
      protected override void Dispose( bool disposing )
      {
         if(disposing)
         {
            try
            {
               ReleaseManagedResources();
            }
            finally
            {
               base.Dispose(true);
            }
         }
         else
         {
            base.Dispose(false);
         }
      }
      
      static CategoryPanel()
      {
         CategoryPanel.DefaultPadding = new Padding(3);
         CategoryPanel.ItemPadding = new Padding(3, 3, 2, 4);
      }
   }
}
