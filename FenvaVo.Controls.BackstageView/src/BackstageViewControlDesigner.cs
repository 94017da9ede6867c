/*
 * Provides design-time behaviour for the backstage view control in the forms designer. Initialize
 * hooks the designer host, the selection and component-change services and the control's item
 * collection. The resulting handlers keep items, their sub-panels, the selection and the layout
 * consistent as components are added, removed or loaded. Verbs create command items and pages
 * through the designer host so they are sited and serialized, then relayout the control. WndProc
 * turns mouse clicks on items into designer selection, and the class also acts as its own editor
 * service so the item collection editor can show its dialog.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using FenvaVo.ControlBars;
using FenvaVo.ControlBars.Design;
using FenvaVo.Controls.Shared;

using FenvaVo.Design;
using FenvaVo.Shared;

namespace FenvaVo.Controls.BackstageView
{
  /// <summary>
  /// Most handlers cast the designed control to BackstageViewControl and do nothing when that cast
  /// fails.
  /// </summary>
  public class BackstageViewControlDesigner : ControlDesigner, 
                                              IWindowsFormsEditorService,
                                              IServiceProviderEx
  {
    public    BackstageViewControlDesigner()
    {

    }

    #region Public methods
    /// <summary>
    /// Runs once when the designer is attached. It needs the designer host and the component change
    /// service to be present, while the selection service is optional.
    /// </summary>
    public override void Initialize(IComponent iComponent)
    {
      base.Initialize( iComponent );

      // Sets a static flag in the shared settings so library code can tell it is running inside
      // the designer.
      GlobalSettings.DesignMode = true;

      m_DesignerHost = GetService( typeof( IDesignerHost ) ) as IDesignerHost;
 
      // Subscribe to outer events
      m_DesignerHost.LoadComplete += new EventHandler( OnLoadComplete );

      // Subscribe to Select events
      ISelectionService selService = GetService( typeof( ISelectionService ) ) as ISelectionService;
      m_selService = selService;
      if ( m_selService != null )
      {  
         m_selService.SelectionChanged += 
            new EventHandler( OnSelectionChanged );
      }
      // Subscribe to Component Changed events
      IComponentChangeService iChangeService = GetService(
         typeof( IComponentChangeService ) ) as IComponentChangeService;

      // Removing fires while the component still exists, so items and sub-panels can be cleaned
      // up. Removed then repairs the selection, and Added assigns default images and button IDs.
      iChangeService.ComponentRemoving += new ComponentEventHandler( OnComonentRemoving );
      iChangeService.ComponentRemoved += new ComponentEventHandler( OnComonentRemoved );
      iChangeService.ComponentAdded += new ComponentEventHandler( OnComonentAdded );
 
      System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();

      if ( assembly == null )
      {
         GC.KeepAlive( this );
         return;
      }

      System.Resources.ResourceManager resources;
      // Load default icon(s) for Tabs
      resources = new System.Resources.ResourceManager( "FenvaVo.Controls.BackstageView.Images", assembly);

      // These default images are used by OnComonentAdded: "default_32" goes to new buttons and
      // "default_16" to new command items. A missing resource leaves the field null.
      m_defaultIconLarge = resources.GetObject( "default_32" ) as Bitmap;
      m_defaultIconSmall = resources.GetObject( "default_16" ) as Bitmap;

      BackstageViewControl BSControl = Control as BackstageViewControl;
      if (BSControl != null)
      {
        // While not loading, any change to the collection triggers relayout and repaint through
        // OnItemCollectionChanged.
        BSControl.ItemCollection.CollectionChanged += new CollectionChangedHandler(OnItemCollectionChanged);
      }
      // A control that is freshly dropped, rather than deserialized, starts with one command item.
      // During load, the items come from the serialized code instead.
      if (!m_DesignerHost.Loading)
      {
        AddCommandVerb(this, new EventArgs());
      }
 
    }
    /// <summary>
    /// Builds a new verb list on every access, and each verb maps to one of the public handlers
    /// below.
    /// </summary>
    public override DesignerVerbCollection Verbs
    {
       get
      {
        m_Verbs = new DesignerVerbCollection();
        m_Verbs.Add( new DesignerVerb( "Edit Items...",
                    new EventHandler( EditItemsHandler ) ) );
        m_Verbs.Add( new DesignerVerb( "Add Command",
                    new EventHandler( AddCommandVerb ) ) );
        m_Verbs.Add( new DesignerVerb( "Add Page",
                    new EventHandler( AddPageVerb ) ) );
        m_Verbs.Add( new DesignerVerb( "Add 2-Panel Page",
                    new EventHandler( Add2PAnelPageVerb ) ) );
        m_Verbs.Add( new DesignerVerb( "Add 4-Panel Page",
                    new EventHandler( Add4PAnelPageVerb ) ) );
        m_Verbs.Add( new DesignerVerb( "Add Tabbed Page",
                    new EventHandler( AddTabControlVerb ) ) );    
        GC.KeepAlive( this );
        return m_Verbs;
      }
    }

    public override SelectionRules SelectionRules
    {
        get
        {
            // In backstage mode the control cannot be moved or resized by dragging in the
            // designer.
            if(FenvaVo.Shared.GlobalSettings.IsBackStageMode)
            {
                GC.KeepAlive(this);
                return SelectionRules.None;
            } else
            return base.SelectionRules;
        }
    }
    /// <summary>
    /// Creating the item through the designer host sites it in the container, so it is serialized
    /// with the form and reported through ComponentAdded.
    /// </summary>
    public void AddCommandVerb(object sender, EventArgs e)
    {
        BackstageTabItem panel;
        Control control = Control as BackstageViewControl;
        if(control != null)
        {
            panel =  m_DesignerHost.CreateComponent( typeof( BackstageTabItem ) ) as BackstageTabItem;

            if ( panel != null )
            {
                // The caption is built from the item's ID; for example, an ID of 5 gives
                // "Command5".
                int num = (panel as CommandObject).ID;
                panel.Text = "Command" + num.ToString();
                (control as BackstageViewControl).AddCommand( panel );
                panel.ParentBackstageControl = (control as BackstageViewControl);
                (control as BackstageViewControl).AdjustLayout();
                control.Invalidate();
            }
        }
        GC.KeepAlive( this );
    }
    /// <summary>
    /// Adds a page: a tab item paired with a BackstageTabPanel sub-panel that holds its content,
    /// which then becomes the selected tab. The 2-panel, 4-panel and tabbed variants differ only in
    /// what goes into the sub-panel.
    /// </summary>
    public void AddPageVerb(object sender, EventArgs e)
    {
        BackstageTabItem panel;
        Control control = Control as BackstageViewControl;
        if (control != null)
        {
            panel = m_DesignerHost.CreateComponent(typeof(BackstageTabItem)) as BackstageTabItem;

            if (panel != null)
            {
                BackstageTabPanel dummyPanel = m_DesignerHost.CreateComponent(typeof(BackstageTabPanel)) as BackstageTabPanel;

                int num = (panel as CommandObject).ID;
                panel.Text = "Page" + num.ToString();
                panel.ParentBackstageControl = (control as BackstageViewControl);
                panel.SubPanel = dummyPanel;
                panel.CanAddToCustomizeList = false;

                // The sub-panel's own designer adds the content panel. The cast expects the host
                // to return a BackstageTabPanelDesigner for that panel.
                BackstageTabPanelDesigner designer = m_DesignerHost.GetDesigner(dummyPanel) as BackstageTabPanelDesigner;
                designer.AddLeftTopPanelVerb(this, new EventArgs());

                (control as BackstageViewControl).AddPage(panel);
                // Both the item flag and SelectedTab are set, so the new page is marked as
                // selected and shown.
                panel.IsSelected = true;
                (control as BackstageViewControl).SelectedTab = panel;

                (control as BackstageViewControl).AdjustLayout();
                control.Invalidate();
            }
        }
        GC.KeepAlive(this);
    }
    /// <summary>
    /// Works like AddPageVerb, except that the sub-panel gets two panels, the left-top and
    /// right-top ones.
    /// </summary>
    public void Add2PAnelPageVerb(object sender, EventArgs e)
    {
        BackstageTabItem panel;
        Control control = Control as BackstageViewControl;
        if (control != null)
        {
         panel =  m_DesignerHost.CreateComponent( typeof( BackstageTabItem ) ) as BackstageTabItem;

            if ( panel != null )
            {
            BackstageTabPanel dummyPanel = m_DesignerHost.CreateComponent( typeof( BackstageTabPanel ) ) as BackstageTabPanel;

                int num = (panel as CommandObject).ID;
                panel.Text = "Page" + num.ToString();
                panel.ParentBackstageControl = (control as BackstageViewControl);
                panel.SubPanel = dummyPanel;
                panel.CanAddToCustomizeList = false;

                BackstageTabPanelDesigner designer = m_DesignerHost.GetDesigner(dummyPanel) as BackstageTabPanelDesigner;
                designer.AddLeftTopPanelVerb(this, new EventArgs());
                designer.AddRightTopPanelVerb(this, new EventArgs());

                (control as BackstageViewControl).AddPage(panel);
                panel.IsSelected = true;
                (control as BackstageViewControl).SelectedTab = panel;

                (control as BackstageViewControl).AdjustLayout();
                control.Invalidate();
            }
        }
        GC.KeepAlive( this );
    }
    /// <summary>
    /// Works like AddPageVerb, except that the sub-panel gets all four panels: left and right, top
    /// and bottom.
    /// </summary>
    public void Add4PAnelPageVerb(object sender, EventArgs e)
    {
        BackstageTabItem panel;
        Control control = Control as BackstageViewControl;
        if (control != null)
        {
            panel = m_DesignerHost.CreateComponent(typeof(BackstageTabItem)) as BackstageTabItem;

            if (panel != null)
            {
                BackstageTabPanel dummyPanel = m_DesignerHost.CreateComponent(typeof(BackstageTabPanel)) as BackstageTabPanel;

                int num = (panel as CommandObject).ID;
                panel.Text = "Page" + num.ToString();
                panel.ParentBackstageControl = (control as BackstageViewControl);
                panel.SubPanel = dummyPanel;
                panel.CanAddToCustomizeList = false;

                BackstageTabPanelDesigner designer = m_DesignerHost.GetDesigner(dummyPanel) as BackstageTabPanelDesigner;
                designer.AddLeftTopPanelVerb(this, new EventArgs());
                designer.AddRightTopPanelVerb(this, new EventArgs());
                designer.AddLeftBottomPanelVerb(this, new EventArgs());
                designer.AddRightBottomPanelVerb(this, new EventArgs());

                (control as BackstageViewControl).AddPage(panel);
                panel.IsSelected = true;
                (control as BackstageViewControl).SelectedTab = panel;

                (control as BackstageViewControl).AdjustLayout();
                control.Invalidate();
            }
        }
        GC.KeepAlive( this );
    }
    /// <summary>
    /// Instead of content panels, the sub-panel receives a BackstageTabControl. It is also created
    /// through the host, so it is serialized.
    /// </summary>
    public void AddTabControlVerb(object sender, EventArgs e)
    {
        BackstageTabItem panel;
        Control control = Control as BackstageViewControl;
        if (control != null)
        {
            panel = m_DesignerHost.CreateComponent(typeof(BackstageTabItem)) as BackstageTabItem;

            if (panel != null)
            {
                BackstageTabPanel dummyPanel = m_DesignerHost.CreateComponent(typeof(BackstageTabPanel)) as BackstageTabPanel;
                
                int num = (panel as CommandObject).ID; 
                panel.Text = "Page" + num.ToString();
                panel.ParentBackstageControl = (control as BackstageViewControl);
                panel.SubPanel = dummyPanel;
                panel.CanAddToCustomizeList = false;

                BackstageTabControl dummyTabPanel = m_DesignerHost.CreateComponent(typeof( BackstageTabControl )) as BackstageTabControl;
                // Parenting the tab control to the sub-panel and docking it Fill makes it occupy
                // the whole page area.
                dummyTabPanel.Parent = dummyPanel;
                dummyTabPanel.Dock = DockStyle.Fill;

                (control as BackstageViewControl).AddPage(panel);
                panel.IsSelected = true;
                (control as BackstageViewControl).SelectedTab = panel;

                (control as BackstageViewControl).AdjustLayout();
                control.Invalidate();
            }
        }
        GC.KeepAlive( this );
    }
    /// <summary>
    /// Opens the collection editor for ItemCollection. The service provider wraps this designer,
    /// whose GetServiceEx returns the designer itself as the editor service, so the editor's dialog
    /// goes through ShowDialog below. The value that EditValue returns is discarded.
    /// </summary>
    public void EditItemsHandler(object sender, EventArgs e)
    {
      BackstageViewControl control = Control as BackstageViewControl;
      if (control != null)
      {
        PropertyDescriptor propTabs = 
          TypeDescriptor.GetProperties( control )[ "ItemCollection" ];
        UITypeEditor editor = 
         new BackstageTabItemsCollectionEditor(typeof(BackstageTabItemCollection));
        IServiceProvider sp = new DORVANEXServiceProvider( (ComponentDesigner) this );
        if (sp != null)
        {
          editor.EditValue( new DORVANEXTypeDescriptorContext( (ComponentDesigner) this, 
                                                          propTabs ), 
                            sp, 
                            propTabs.GetValue( Control ) );
        }
        GC.KeepAlive( this );
      }
    }
    /// <summary>
    /// After deserialization finishes, re-applies the saved selected tab so its page is shown once
    /// all items exist.
    /// </summary>
    public void OnLoadComplete(object sender, EventArgs e)
    {
      BackstageViewControl control = Control as BackstageViewControl;
      if (control != null)
      {
        control.SetSelectedTab( control.SelectedTab );
      }
      GC.KeepAlive( this );
    }
    /// <summary>
    /// Repaints the control when a command item becomes the primary selection, so the designer view
    /// reflects the newly selected command.
    /// </summary>
    public void OnSelectionChanged(object sender, EventArgs e)
    {
      BackstageTabItem selItem = m_selService.PrimarySelection as BackstageTabItem;
      if (( selItem != null) && (selItem.IsCommand))
      {
        BackstageViewControl control = Control as BackstageViewControl;
        if (control != null)
        {
            (control as CommandPanel).Refresh();
        }
      }
      GC.KeepAlive( this );
    }
    /// <summary>
    /// Handles two cases before a component disappears. If the component is a backstage view
    /// control, its items are destroyed through the host first. Otherwise, if it is one of this
    /// control's items, the item leaves the collection and its sub-panel is destroyed with it, so
    /// no panel is left behind in the form.
    /// </summary>
    public void OnComonentRemoving(object sender, ComponentEventArgs e)
    {
      BackstageViewControl control = Control as BackstageViewControl;
      if (control != null)
      {
        BackstageViewControl control2 = e.Component as BackstageViewControl;
        if (control2 != null)
        {
          // The count is read once, but each pass takes index 0 and re-checks Count, so the loop
          // stops removing items once the collection is empty. With three items it runs for i = 3,
          // 2 and 1, removing the current first item each time.
          int num2 = control2.ItemCollection.Count;

          if (num2 > 0)
          {
            for(int i = num2; i > 0; --i)
            {
              if ( control2.ItemCollection.Count > 0 )
              {
                                    BackstageTabItem item = control2.ItemCollection[ 0 ] as
                                        BackstageTabItem;
                control2.ItemCollection.Remove( item );
                ( GetService( typeof( 
                    IDesignerHost ) ) as IDesignerHost ).DestroyComponent( item );
                      }
              }
          }
          GC.KeepAlive( this );
          return;
        }
        else
        {
          BackstageTabItem panel = e.Component as BackstageTabItem;
          // Only items owned by this control are handled here; any other component falls through
          // unchanged.
          if( (panel != null ) && (control.ItemCollection.Contains( panel ) ))
          {
            control.ItemCollection.Remove( panel );

            if(panel.SubPanel != null)
                (GetService(typeof(IDesignerHost)) as IDesignerHost).DestroyComponent(panel.SubPanel);


            control.AdjustLayout();
            GC.KeepAlive( this );
            return;
          }
        }
      }
    }
    /// <summary>
    /// After a selected page is removed, moves the selection to the first remaining non-command
    /// item, both on the control and in the designer's selection service. If only commands remain,
    /// nothing is selected. The whole step is skipped while the control is disposed or disposing.
    /// </summary>
    public void OnComonentRemoved(object sender, ComponentEventArgs e)
    {
      BackstageViewControl control = Control as BackstageViewControl;
      if (( control != null ) && (control.IsDisposed != true) && (!control.Disposing) )
      {
        BackstageTabItem panel = e.Component as BackstageTabItem;
        if ((panel != null) && (!panel.IsCommand) && (panel.IsSelected ))
        {
          for(int j=0; j<control.ItemCollection.Count; ++j)
          {
            BackstageTabItem item = control.ItemCollection[j] as BackstageTabItem;
            if (!item.IsCommand)
            {
              item.IsSelected = true;
              control.SelectedTab = item;
              
              ISelectionService select = 
                GetService( typeof( ISelectionService ) ) as ISelectionService;
              System.Collections.ArrayList selected = 
                  new System.Collections.ArrayList();
              selected.Add(item);
              select.SetSelectedComponents(selected);
              break;
            }
          }
        }
        GC.KeepAlive( this );
        return;
      } else
      {
        GC.KeepAlive( this );
      }
    }
    /// <summary>
    /// Gives newly added components their defaults. During loading nothing is changed, so
    /// serialized images and IDs stay as they were saved.
    /// </summary>
    public void OnComonentAdded(object sender, ComponentEventArgs e)
    {
      IDesignerHost host = GetService( typeof( IDesignerHost ) ) as IDesignerHost;

      if (( host != null ) && (!host.Loading))
      {
        BackstageButton button = e.Component as BackstageButton;
        if (button != null) 
        {
	          button.LargeImage = m_defaultIconLarge;
	        
          BackstageViewControl control = Control as BackstageViewControl;
          if ((control != null) && (control.ParentCommandBarManager != null))
          { 
            // Allocates a button ID from the command bar manager's counter: if NextButtonID is 7,
            // the button gets 7 and the counter becomes 8. Without a manager, the button's ID is
            // left as it is.
            int nextBtnID = control.ParentCommandBarManager.NextButtonID;
            button.ID = nextBtnID;
            CommandBarManager manager = control.ParentCommandBarManager;
            int next = manager.NextButtonID;
            next++;
            manager.NextButtonID = next;
          }
        }

        BackstageTabItem panel = e.Component as BackstageTabItem;
        // Command items get the "default_16" image.
        if( ( panel != null ) && ( panel.IsCommand ))
        {
          panel.HiColorImage = m_defaultIconSmall;

          GC.KeepAlive( this );
        }
      } else
      {
        GC.KeepAlive( this );
      }
    }
    /// <summary>
    /// Relayouts and repaints after the item collection changes, except during load or while the
    /// control is disposing.
    /// </summary>
    public void OnItemCollectionChanged(object sender, 
                                         System.ComponentModel.CollectionChangeEventArgs e)
    {
      IDesignerHost host = GetService( typeof( IDesignerHost ) ) as IDesignerHost;

      if (( host != null ) && (!host.Loading))
      {
        BackstageViewControl control = Control as BackstageViewControl;
        if ((control != null) && (!control.Disposing))
        {
          control.AdjustLayout();
          (control as CommandPanel).Refresh();
        }
        GC.KeepAlive( this );
      } else
      {
        GC.KeepAlive( this );
      }
    }

    /// <summary>
    /// Answers requests for IWindowsFormsEditorService with this designer, so type editors show
    /// their dialogs through it. All other services come from the designer's GetService.
    /// </summary>
    public virtual object GetServiceEx( System.Type serviceType )
    {
      if (serviceType == typeof( IWindowsFormsEditorService ) )
      {
        GC.KeepAlive( this );
        return this;
      }
      return GetService( serviceType);
    }
    /// <summary>
    /// Shows the editor dialog modally and returns its result to the editor.
    /// </summary>
    public virtual DialogResult ShowDialog( Form dialog )
    {
      DialogResult res = dialog.ShowDialog();
      GC.KeepAlive( this );
      return res;
    }

    /// <summary>
    /// Drop-down editing does nothing here; only modal dialogs are shown through this service.
    /// </summary>
    public virtual void DropDownControl( Control control )
    {
    }

    public virtual void CloseDropDown()
    {
    }

    /// <summary>
    /// Intercepts mouse messages so items can be clicked in the designer, and in backstage mode
    /// forces an arrow cursor. An InvalidOperationException from any step is reported in a message
    /// box instead of leaving this method.
    /// </summary>
    protected override void WndProc(ref Message m)
    {
        BackstageViewControl control = Control as BackstageViewControl;
        if (GlobalSettings.IsBackStageMode)
        {
            Cursor.Current = System.Windows.Forms.Cursors.Arrow;
        }
        try
        { 
            if( ( m.Msg == ( int )WindowsMessages.WM_LBUTTONDOWN ) ||
                ( m.Msg == ( int )WindowsMessages.WM_LBUTTONUP ) )
            {
                // Client coordinates are packed in lParam, with x in the low 16 bits and y in the
                // high 16 bits. Casting each part to short keeps its sign, so points left of or
                // above the client area come out negative. For lParam 0x0014000A, x is 10 and y is
                // 20.
                short x = 
                    ( short )( unchecked((int)m.LParam.ToInt64()) & 0x0000FFFF );
                short y = 
                    ( short )( ( unchecked((int)m.LParam.ToInt64()) >> 16 ) & 0x0000FFFF );
                Point pt = new Point( x, y );

                BackstageTabItem item = (control as CommandPanel).ObjectFromPoint( pt ) as BackstageTabItem;
                // A left click on an item selects that item in the designer and goes to
                // DefWndProc, skipping the base designer's mouse handling. Clicks on empty space
                // fall through to the base handling.
                if (item != null)
                {
                    ISelectionService select = GetService(typeof(ISelectionService)) as ISelectionService;
                    System.Collections.ArrayList selected = new System.Collections.ArrayList();
                    selected.Add( item);
                    select.SetSelectedComponents(selected);

                    GC.KeepAlive(this);
                    DefWndProc(ref m);
                    return;
                }
            }
            if ((m.Msg == (int)WindowsMessages.WM_RBUTTONDOWN) ||
                (m.Msg == (int)WindowsMessages.WM_RBUTTONUP))
            {
                short x =
                    (short)(unchecked((int)m.LParam.ToInt64()) & 0x0000FFFF);
                short y =
                    (short)((unchecked((int)m.LParam.ToInt64()) >> 16) & 0x0000FFFF);
                Point pt = new Point(x, y);

                BackstageTabItem item = (control as CommandPanel).ObjectFromPoint(pt) as BackstageTabItem;
                if (item != null)
                {
                    ISelectionService select = GetService(typeof(ISelectionService)) as ISelectionService;
                    System.Collections.ArrayList selected = new System.Collections.ArrayList();
                    selected.Add(item);
                    select.SetSelectedComponents(selected);
                    // On right-button down, the control receives a synthetic left mouse-up at the
                    // same point, so the item reacts as if it had been left-clicked. Right-button
                    // up goes to the base designer handling.
                    if (m.Msg == (int)WindowsMessages.WM_RBUTTONDOWN)
                    {
                        control.ProcessMouseUpEvent(new MouseEventArgs
                                                    (System.Windows.Forms.MouseButtons.Left,
                                                    1,
                                                    x, y, 0));
                        GC.KeepAlive(this);
                        return;
                    }
                    else
                    {
                        GC.KeepAlive(this);

                        base.WndProc(ref m);
                        return;
                    }
                }

            }
            // Double-clicking a command item binds an execute handler through the event binding
            // service instead of the base double-click handling. Double-clicks anywhere else reach
            // the base designer.
            if (m.Msg == (int)WindowsMessages.WM_LBUTTONDBLCLK)
            {
                short x =
                    (short)(unchecked((int)m.LParam.ToInt64()) & 0x0000FFFF);
                short y =
                    (short)((unchecked((int)m.LParam.ToInt64()) >> 16) & 0x0000FFFF);
                Point pt = new Point(x, y);

                BackstageTabItem item = (control as CommandPanel).ObjectFromPoint(pt) as BackstageTabItem;
                if ((item != null) && (item.IsCommand))
                {

                        DORVANEXToolBarDesigner.AddOnExecuteCmdHandler( 
                            GetService(typeof(IEventBindingService)) as
                                       IEventBindingService,
                            item);
                        GC.KeepAlive(this);
                        return;
                  }
            }
            GC.KeepAlive(this);
            base.WndProc(ref m);
        }
        catch (System.InvalidOperationException ioe)
        {
            MessageBox.Show(ioe.Message, "InvalidOperationException");
        }
    }
    /// <summary>
    /// A property name that is not present is ignored.
    /// </summary>
    protected void ClearProperty(System.Collections.IDictionary properties, string propName)
    {
        if (properties.Contains(propName))
        {
            properties.Remove(propName);
        }
        GC.KeepAlive(this);
    }
    /// <summary>
    /// Removes inherited properties that do not apply to this control from the Properties window.
    /// Filtering runs after the base pass, so these entries are taken out of the final set.
    /// </summary>
    protected override void PostFilterProperties(System.Collections.IDictionary properties)
    {
        base.PostFilterProperties(properties);

        ClearProperty(properties, "BackColor");
        ClearProperty(properties, "BackgroundImage");
        ClearProperty(properties, "BackgroundImageLayout");
        ClearProperty(properties, "CanBeClosed");
        ClearProperty(properties, "CanFloat");
        ClearProperty(properties, "CanTrack");
        ClearProperty(properties, "CaptionButtonGaps");
        ClearProperty(properties, "ContextMenuStrip");
        ClearProperty(properties, "CurrentDockEdge");
        ClearProperty(properties, "CurrentDockRowIndex");
        ClearProperty(properties, "Cursor");
        ClearProperty(properties, "HasCustomizeButton");
        ClearProperty(properties, "ForeColor");
        ClearProperty(properties, "ExclusiveRow");
        ClearProperty(properties, "Font");
        ClearProperty(properties, "IgnoreLargeIconMode");
        ClearProperty(properties, "IgnoreRowHeight");
        ClearProperty(properties, "IsStandAloneMode");
        ClearProperty(properties, "Cursor");
        ClearProperty(properties, "ShowAllCommands");
        ClearProperty(properties, "SmartMode");
        ClearProperty(properties, "WrapButtonsOffset");
        ClearProperty(properties, "NeedUpdateCommonState");
        ClearProperty(properties, "ObjectAreaPadding");
        ClearProperty(properties, "LayoutInfo");
        ClearProperty(properties, "InternalOffset");
        ClearProperty(properties, "ForceIgnoreRowHeight");
        ClearProperty(properties, "DefaultObjectPadding");
        ClearProperty(properties, "PreferredObjectSize");
        ClearProperty(properties, "IsDialogControl");
        ClearProperty(properties, "IgnoreLargeIconsMode");
        ClearProperty(properties, "BorderStyle");
        ClearProperty(properties, "Padding");
        ClearProperty(properties, "ScrollChange");
    }
    #endregion

    #region Protected members
#region Protected Member Variables
    /// <summary>
    /// Recreated on every access to Verbs.
    /// </summary>
    protected DesignerVerbCollection m_Verbs;
    /// <summary>
    /// Cached in Initialize; the verbs create their components through it.
    /// </summary>
    protected IDesignerHost          m_DesignerHost;
    protected ISelectionService      m_selService;
    /// <summary>
    /// Loaded in Initialize. If the resource is missing the field is null, and new buttons and
    /// command items then get no default image.
    /// </summary>
    protected Bitmap                 m_defaultIconLarge;
    protected Bitmap                 m_defaultIconSmall;
#endregion
    #endregion
    }
}
