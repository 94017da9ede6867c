using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FenvaVo.ControlBars;
using FenvaVo.Controls.Shared;
using FenvaVo.Design.Shared;
using FenvaVo.Shared;
using FenvaVo.Shared.Localization;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.BackstageView
{
  /// <summary>Represents the metro like menu that replaces the old file menu and gives users quick access to recently opened files and common tasks.</summary>
  [ToolboxItem(true)]
  [Designer(typeof(BackstageViewControlDesigner))]
  [ToolboxBitmap(typeof(BackstageViewControl))]
  [Description("Provides FenvaVo BackstageView control and other user interface elements.")]
  public class BackstageViewControl : CommandBar, IMessageFilter, ISupportInitialize
  {
    #region Private member variables

    private BackstageTabItemCollection m_tabs;
    private ToolTipEx ToolTipControl;
    private CommandBar m_ribbonControl;
    private BackstageTabItem m_highlightedButton;
    private BackstageTabItem m_selectedElement;
    private BackstageTabItem m_hotElement;

    private bool m_isQuickAccessRecentDocs;
    private int m_recentDocsQuickAccessNumber;
    private bool m_isRecentDocsPanel;
    private ArrayList m_recentDocumentsCollection;
    private ArrayList m_recentPlacesCollection;
    private ArrayList m_quickAccessRecentDocs;
    private bool m_canAddButtonsToCustomizeList;
    private BackstageRecentDocumentsPanel m_recentDocsPanel;
    private BackstageTabItem m_recentDocsTabItem;
    private int m_recentDocsPanelIndex;
    private Bitmap m_quickAccessIcon;
    private Image m_watermarkImage;
    private ImageAlignment m_watermarkAlign;
    private BackstageRecentDocHandler m_executeRecentDocumentHandler;
    private BackstageRecentDocHandler m_executeRecentPlaceHandler;

    #endregion

    #region Constants definitions

    /// <summary>Specifies Backstage Standard Command height for drawing.</summary>
    public static int CommandHeight = 28;

    /// <summary>Specifies Backstage Separator Command height for drawing.</summary>
    public static int SeparatorHeight = 6;

    /// <summary>Specifies Backstage Page size for drawing.</summary>
    public static int PageHeight = 36;

    /// <summary>Specifies Backstage Page left width for drawing.</summary>
    public static int TabsWidthNormal = 175;

    /// <summary>Specifies Backstage Page left width for drawing with quick access panel.</summary>
    public static int TabWidthQuickAccessMode = 175;

    #endregion

    #region Constructor

    /// <summary>Initializes a new instance of the BackstageViewControl class.</summary>
    public BackstageViewControl()
    {
      bool success = false;
      try
      {
        this.m_tabs = new BackstageTabItemCollection();
        this.m_tabs.CollectionChanged += new CollectionChangedHandler(this.OnCollectionChanged);
        // Registered with the shared message filter so PreFilterMessage sees keyboard input;
        // ReleaseResources unregisters it.
        MessageFilter.GetInstance().RegisterObject(this);

        this.IsStandAloneMode = false;
        base.CanFloat = false;
        base.CanTrack = false;
        this.m_ribbonControl = null;
        this.m_highlightedButton = null;
        this.m_selectedElement = null;
        this.m_hotElement = null;
        this.CanAddButtonsToCustomizeList = true;

        this.m_isQuickAccessRecentDocs = false;
        this.m_recentDocsQuickAccessNumber = 5;
        this.m_isRecentDocsPanel = true;
        m_recentDocumentsCollection = new ArrayList();
        m_recentPlacesCollection = new ArrayList();
        m_quickAccessRecentDocs = new ArrayList();
        m_recentDocsPanel = new BackstageRecentDocumentsPanel(this);
        m_recentDocsTabItem = new BackstageTabItem();
        m_recentDocsTabItem.SubPanel = this.m_recentDocsPanel;
        // By default the recent tab goes at position 6; a shorter list appends it.
        m_recentDocsPanelIndex = 6;
        Assembly assembly = Assembly.GetExecutingAssembly();
        // Without an assembly the quick-access icon stays null and the watermark fields keep their
        // defaults.
        if (assembly == null)
        {
          GC.KeepAlive(this);
          success = true;
          return;
        }
        ResourceManager attributesManager = new ResourceManager("FenvaVo.Controls.BackstageView.Images", assembly);
        m_quickAccessIcon = attributesManager.GetObject("Document") as Bitmap;
        m_watermarkImage = null;
        m_watermarkAlign = ImageAlignment.BottomRight;
        success = true;
      }
      finally
      {
        if (!success)
          base.Dispose(true); 
      }
    }

    #endregion

    #region Initialization & Destruction

    private void ReleaseResources()
    {
      MessageFilter.GetInstance().UnRegisterObject(this);
      // Collection events are turned off before clearing so OnCollectionChanged does not run on
      // each removed item.
      this.m_tabs.DisableEvents = true;
      this.m_tabs.DisposeElementsOnClear = true;

      // Items are cleared and disposed only at run time; the designer owns them in design mode.
      if (GlobalSettings.DesignMode == false)
      {
        for (int index = 0; index < this.m_tabs.Count; index++)
        {
          this.m_tabs[index].ParentCommandBar = null;
        }
        this.m_tabs.Clear();
      }
      GC.KeepAlive(this);
    }
    #endregion

    #region Event handler

    /// <summary>Represents the method to call when the ExecuteRecentDocument event is raised, which is when a command is sent to the BackstageViewControl.</summary>
    public event BackstageRecentDocHandler ExecuteRecentDocument
    {   
      // Synchronized accessors lock on this instance, so add and remove are serialised per
      // control.
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        this.m_executeRecentDocumentHandler = (BackstageRecentDocHandler) Delegate.Combine((System.Delegate) this.m_executeRecentDocumentHandler, (System.Delegate) value);
        GC.KeepAlive(this);
      }

      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        this.m_executeRecentDocumentHandler = (BackstageRecentDocHandler) Delegate.Remove((System.Delegate) this.m_executeRecentDocumentHandler, (System.Delegate) value);
        GC.KeepAlive(this);
      }
    }

    /// <summary>Specifies a handler method to which calls can be sent by the trigger; this allows the event to be treated as a specific invocation list element.</summary>
    [SpecialName]
    protected void raise_ExecuteRecentDocument(object value0, BackstageRecentDocEventArgs value1)
    {
      // The handler is copied to a local first so a concurrent remove cannot null it between check
      // and call.
      BackstageRecentDocHandler handler = this.m_executeRecentDocumentHandler;
      if (handler != null)
        handler.Invoke(value0, value1);
    }


    /// <summary>Represents the method to call when the ExecuteRecentPlace event is raised, which is when a command is sent to the BackstageViewControl.</summary>
    public event BackstageRecentDocHandler ExecuteRecentPlace
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        this.m_executeRecentPlaceHandler = (BackstageRecentDocHandler) Delegate.Combine((System.Delegate) this.m_executeRecentPlaceHandler, (System.Delegate) value);
        GC.KeepAlive(this);
      }

      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        this.m_executeRecentPlaceHandler = (BackstageRecentDocHandler) Delegate.Remove((System.Delegate) this.m_executeRecentPlaceHandler, (System.Delegate) value);
        GC.KeepAlive(this);
      }
    }

    /// <summary>Specifies a handler method to which calls can be sent by the trigger; this allows the event to be treated as a specific invocation list element.</summary>
    [SpecialName]
    protected void raise_ExecuteRecentPlace(object value0, BackstageRecentDocEventArgs value1)
    {
      BackstageRecentDocHandler handler = this.m_executeRecentPlaceHandler;
      if (handler != null)
        handler.Invoke(value0, value1);
    }

    /// <summary>Occurs when a BackstageButton control is clicked.</summary>
    /// <param name="sender">Origination of event instance</param>
    /// <param name="e">Describes event arguments</param>
    public virtual void OnExecuteRecentDocument(object sender, BackstageRecentDocEventArgs e)
    {
      this.raise_ExecuteRecentDocument(this, e);
    }

    /// <summary>Occurs when a BackstageButton control is clicked.</summary>
    /// <param name="sender">Origination of event instance</param>
    /// <param name="e">Describes event arguments</param>
    public virtual void OnExecuteRecentPlace(object sender, BackstageRecentDocEventArgs e)
    {
      this.raise_ExecuteRecentPlace(this, e);
    }

    #endregion

    #region Properity

    /// <summary>Specifies that use this method to modify, add, or remove ToolbarButton objects from the command bar.</summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Browsable(true)]
    [Editor(typeof(BackstageTabItemsCollectionEditor), typeof(UITypeEditor))]
    public override CollectionWithEvents ItemCollection
    {
      get 
      {
        if(this.m_tabs == null)
          this.m_tabs = new BackstageTabItemCollection();
        return this.m_tabs; 
      }
    }

    /// <summary>Gets or sets the ribbon control that the menu appears under.</summary>
    [Browsable(false)]
    public CommandBar ParentRibbon
    {
      get
      {
        return this.m_ribbonControl;
      }

      set
      {
        // The ribbon is also stored in a static on BackstageButton, so the last ribbon set applies
        // to all backstage buttons.
        this.m_ribbonControl = value;
        if (value != null)
        {
          ParentCommandBarManager = value.ParentCommandBarManager;
        }

        BackstageButton.RibbonControl = value;
        GC.KeepAlive(this);
      }
    }

    /// <summary>Sets or gets a value that indicates whether Backstage buttons can be added to QAT customize list.</summary>
    [Category("FenvaVo")]
    [DefaultValue(true)]
    [Description("Backstage buttons can be added to QAT customize list in Ribbon application.")]
    public bool CanAddButtonsToCustomizeList
    {
      get
      {
        return this.m_canAddButtonsToCustomizeList;
      }
      set
      {
        this.m_canAddButtonsToCustomizeList = value;
      }
    }

    /// <summary>Gets or sets selected tab page item.</summary>
    [Browsable(false)]
    public BackstageTabItem SelectedTab
    {
      get
      {
        return this.m_selectedElement;
      }

      set
      {
        this.m_selectedElement = value;
        // The setter only lays out again and does not change IsSelected; SetSelectedTab updates
        // both.
        this.AdjustLayout();
      }
    }

    ///<summary>
    /// Gets or sets a bool value indicating should QuickAccessRecentDocs shows recent docs in first settings.
    /// </summary>
    /// <returns>true if EnableQuickAccessForRecentDocs; otherwise, false. The default value is false.</returns>
    [Category("FenvaVo - Recent Docs")]
    [Description("Recent Documents can be accessed via separate commands within the left side of the  BackstageView")]
    [DefaultValue(false)]
    public bool EnableQuickAccessForRecentDocs
    {   
      get
      {
        return this.m_isQuickAccessRecentDocs;
      }

      set
      {
        this.m_isQuickAccessRecentDocs = value;
      }
    }

    ///<summary>
    /// Gets or sets poperity int recentDocsNumberQuickAccessRecentDocs, the default value is 5.
    /// </summary>
    /// <returns>how many fited recentDocs shows in the leftPanel, the default number is 5.</returns>
    [Category("FenvaVo - Recent Docs")]
    [Description("Number of recent document to show within the BackstageView")]
    [DefaultValue(5)]
    public int RecentDocsNumberForQuickAccess
    {  
      get
      {
        return this.m_recentDocsQuickAccessNumber;
      }

      set
      {
        this.m_recentDocsQuickAccessNumber = value;
      }
    }

    ///<summary>
    /// Gets or sets a bool value indicating should UseRecentDocumentPanel shows recent docs in pinned RecentDocumentPanel.
    /// </summary>
    /// <returns>true if UseRecentDocumentPanel True; otherwise, false. The default value is true.</returns>
    [Category("FenvaVo - Recent Docs")]
    [Description("Recent Documents can be accessed via separate commands within the left side of the  BackstageView")]
    [DefaultValue(true)]
    public bool UseRecentDocumentPanel
    {   
      get
      {
        return this.m_isRecentDocsPanel;
      }

      set
      {
        this.m_isRecentDocsPanel = value;
        // In design mode only the flag is stored, so the designer never sees the runtime recent
        // tab.
        if (GlobalSettings.DesignMode)
        {
          GC.KeepAlive(this);
          return;
        }

        // The recent tab is inserted only once; setting false later leaves an existing tab in
        // place.
        if (value == true && !ItemCollection.Contains(m_recentDocsTabItem))
        {
          // InsertPage also makes the recent tab the selected page.
          InsertPage(RecentDocsPanelIndex, m_recentDocsTabItem);
          m_recentDocsTabItem.ParentBackstageControl = this;
          m_recentDocsTabItem.CmdBarManager = this.ParentCommandBarManager;
          // The recent tab gets a fixed ID so that FindTabItemByID and QAT copies can find it
          // again.
          m_recentDocsTabItem.ID = 10001;
          CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
          m_recentDocsTabItem.Text = LocalizeManager.GetResourceString("ID_BACKSTAGE_RECENT_TAB", currentCulture);
          m_recentDocsTabItem.KeyTip = "R";
          m_recentDocsTabItem.CanAddToCustomizeList = false;
          m_recentDocsTabItem.SubPanel.Parent = this;
          m_recentDocsPanel.Init();
        }
        
        this.AdjustLayout();
        this.Refresh();
      }
    }

    /// <summary>Gets Backstage Recent Project Panel.</summary>
    [Browsable(false)]
    public BackstageRecentDocumentsPanel RecentDocumentsPanel
    {
      get
      {
        return this.m_recentDocsPanel;
      }
    }

    ///<summary>
    /// Gets poperity RecentDocsTabItem conclude RecentDocsPanel in a BackstageTabItem.
    /// </summary>
    [Browsable(false)]
    public BackstageTabItem RecentDocsTabItem
    {  
      get
      {
        return this.m_recentDocsTabItem;
      }
    }

    ///<summary>
    /// Gets or sets storage for document data - BackstageRecentDocumentDef items.
    /// </summary>
    [Description("Storage for document data - BackstageRecentDocumentDef items")]
    [Browsable(false)]
    public ArrayList RecentDocuments
    {
      get
      {
        return this.m_recentDocumentsCollection;
      }
      set
      {
        if (this.m_recentDocumentsCollection != value)
        {
          this.m_recentDocumentsCollection = value;
        }
      }
    }

    ///<summary>
    /// Gets or sets storage for places - BackstageRecentDocumentDef items.
    /// </summary>
    [Description("Storage for document data - BackstageRecentDocumentDef items")]
    [Browsable(false)]
    public ArrayList RecentPlaces
    {
      get
      {
        return this.m_recentPlacesCollection;
      }
      set
      {
        if (this.m_recentPlacesCollection != value)
        {
          this.m_recentPlacesCollection = value;
        }
      }
    }

    ///<summary>
    /// Sets or gets the indexposition where the RecentDocumentsPanel will be inset inside the BackstageViewControl - default value is 6.
    /// </summary>
    [Description("The index where RecentDocumentsPanel will be inserted")]
    [Category("FenvaVo - Recent Docs")]
    [DefaultValue(6)]
    public int RecentDocsPanelIndex
    {
      get
      {
        return this.m_recentDocsPanelIndex;
      }
      set
      {
        if (this.m_recentDocsPanelIndex != value)
        {
          this.m_recentDocsPanelIndex = value;
        }
      }
    }

    /// <summary>Sets or gets a backstage visual watermark image.</summary>
    /// <value>The backstage visual watermark image.</value>
    public Image WatermarkImage
    {
      get
      {
        return this.m_watermarkImage;
      }

      set
      {
        // Only the selected page repaints, since only it shows the watermark.
        if (this.m_watermarkImage != value)
        {
          this.m_watermarkImage = value;

          BackstageTabItem backstageTabItem = this.m_selectedElement;
          if (backstageTabItem != null && backstageTabItem.SubPanel != null)
          {
            this.m_selectedElement.SubPanel.Refresh();
          }
        }

        GC.KeepAlive(this);
      }
    }

    /// <summary>Sets or gets a backstage visual watermark image alignment.</summary>
    /// <value>The backstage visual watermark image alignment.</value>
    public ImageAlignment WatermarkImageAlign
    {
      get
      {
        return this.m_watermarkAlign;
      }

      set
      {
        if (this.m_watermarkAlign != value)
        {
          this.m_watermarkAlign = value;

          BackstageTabItem backstageTabItem = this.m_selectedElement;
          if (backstageTabItem != null && backstageTabItem.SubPanel != null)
          {
            this.m_selectedElement.SubPanel.Refresh();
          }
        }

        GC.KeepAlive(this);
      }
    }
    /// <summary>Gets a value that indicates whether the bar is a floating bar.</summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override bool CanBeDocked
    {
      [return: MarshalAs(UnmanagedType.I1)]
      get
      {
        return false;
      }
    }

    /// <summary>Gets or sets a value indicating whether bar can float.</summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool CanFloat
    {
      [return: MarshalAs(UnmanagedType.I1)]
      get
      {
        return false;
      }
    }

    /// <summary>Gets a value that determines whether the bar can track.</summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public bool CanTrack
    {
      [return: MarshalAs(UnmanagedType.I1)]
      get
      {
        return false;
      }
    }

    #endregion

    #region Protected methods

    /// <summary>Overridable function, raises the OnMouseDown event.</summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      // Right clicks skip taking focus, so context menus do not steal keyboard focus from the
      // list.
      if (e.Button == MouseButtons.Right)
      {
        base.OnMouseDown(e);
        return;
      }

      base.Focus();
      base.OnMouseDown(e);
    }

    /// <summary>Overridable function, raises the OnMouseMove event.</summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
    }

    /// <summary>Overridable function, raises the OnMouseUp event.</summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
      // The whole mouse-up path, including the base call, runs through the overridable
      // ProcessMouseUpEvent.
      this.ProcessMouseUpEvent(e);
    }

    /// <summary>Overridable function, raises the collectionchanged event.</summary>
    protected void OnCollectionChanged(object sender, CollectionChangeEventArgs e)
    {
      if (e.Element != null)
      {
        ToolbarButton tool = e.Element as ToolbarButton;
        if (tool != null)
        {
          if (e.Action == CollectionChangeAction.Add)
          {
            // Items added to the collection are parented to this bar, and removed ones are
            // detached.
            tool.ParentCommandBar = this;
          }
          else if (e.Action == CollectionChangeAction.Remove)
          {
            tool.ParentCommandBar = null;
          }
          else if (e.Action == CollectionChangeAction.Refresh)
          {
            // Refresh re-parents every tab, but only when the event carries a ToolbarButton
            // element.
            for (int i = 0; i < this.m_tabs.Count; i++)
            {
              this.m_tabs[i].ParentCommandBar = this;
            }
          }
        }
      }
    }

    /// <summary>Raises the OnSizeChanged event and lays the tabs and the selected page out for the new size.</summary>
    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      this.AdjustLayout();
    }

    /// <summary>Overridable function, paints the control.</summary>
    /// <param name="e">The PaintEventArgs that contains the event data.</param>
    protected override void OnPaint(PaintEventArgs e)
    {
      Rectangle bounds = base.ClientRectangle;
      e.Graphics.FillRectangle(Brushes.White, bounds);

      Rectangle rcArea = base.ClientRectangle;
      rcArea.Width = this.GetMinTabsWidth();

      VisualizationDefBase commandsAreaParam = new VisualizationDefBase(
        e.Graphics, 
        rcArea,
        this);
      VisualManager.GetInstance().OnFillBackstageViewCommandsArea(commandsAreaParam);

      for (int i = 0; i < this.ItemCollection.Count; i++)
      {
        BackstageTabItem tabItem = (BackstageTabItem) this.ItemCollection[i];
        Rectangle itemBounds = tabItem.Bounds;
        tabItem.OnDraw(e.Graphics, itemBounds);
      }
      GC.KeepAlive(this);
    }

    /// <summary>Gets button items list</summary>
    public override void GetItems(ArrayList list)
    {
      // When customizing is off no items are handed out, so none can be added to the QAT list.
      if (this.CanAddButtonsToCustomizeList)
      {
        base.GetItems(list);
      }
    }

    /// <summary>Overridable function, proceeds the mouse up event.</summary>
    public virtual void ProcessMouseUpEvent(MouseEventArgs e)
    {
      base.OnMouseUp(e);

      if (e.Button == MouseButtons.Left)
      {
        Point point = new Point(e.X, e.Y);
        BackstageTabItem tabItem = this.ObjectFromPoint(point) as BackstageTabItem;
        
        // Separators ignore clicks; commands run and pages become selected.
        if (tabItem != null && tabItem.IsSeparator == false)
        {
          if (tabItem.IsCommand)
          {
            this.OnExecuteCommand(tabItem.CmdBarManager, tabItem);
          }
          else
          {
            this.SetSelectedTab(tabItem);
          }

          return;
        }
      }
    }

    /// <summary>The PreFilterMessage method returns true when it has completely processed the message and the message should not be dispatched. It returns false when the filter didn't handle the message or when the message should be passed on to other filters.</summary>
    /// <param name="m">A Message will be used to send Windows messages.</param>
    /// <returns>Returns true if the message was processed or otherwise should not be dispatched. Returns false if the message was not handled and should follow the normal dispatch path.</returns>
    [return: MarshalAs(UnmanagedType.I1)]
    public virtual bool PreFilterMessage(ref Message m)
    {
      // The filter sees messages for the whole application, so it does nothing while the backstage
      // is hidden.
      if (this.Visible == false)
      {
        return false;
      }

      int msg = m.Msg;
      // 256 and 260 are the Win32 WM_KEYDOWN and WM_SYSKEYDOWN messages; WParam holds the
      // virtual-key code.
      if (msg == 256 || msg == 260)
      {
        #region Key Down

        // Escape (27) leaves backstage mode even when the control has no focus, when the view has a
        // ribbon; a view standing alone lets it pass.
        if (m.WParam.ToInt32() == 27 && this.m_ribbonControl != null)
        {
          this.m_ribbonControl.ExitBackstageMode();
          return true;
        }

        // The arrow and Enter keys below act only while the command list has focus, so keys typed
        // into page controls reach those controls.
        if (!this.Focused)
        {
          return false;
        }

        // Right arrow (39) moves focus into the selected page's left panel; with no selected page
        // the key falls through to the checks below.
        if (m.WParam.ToInt32() == 39)
        {
          BackstageTabItem tabItem = this.m_selectedElement;
          if (tabItem != null)
          {
            BackstageTabPanel backstageTabPanel = tabItem.SubPanel;
            if (backstageTabPanel.LeftToptPanel != null && backstageTabPanel.LeftToptPanel.Controls.Count > 0)
            {
              backstageTabPanel.LeftToptPanel.Controls[0].Focus();
            }

            return true;
          }
        }

        // Up (38) and Down (40) mark the highlight as keyboard-driven, so ChangeHighlightedItem
        // also highlights disabled items.
        if (m.WParam.ToInt32() == 38)
        {
          base.InitiatedByKeyboard = true;
          this.HighlightNextButton(false);
          return true;
        }

        if (m.WParam.ToInt32() == 40)
        {
          base.InitiatedByKeyboard = true;
          this.HighlightNextButton(true);
          return true;
        }

        // Enter (13) runs only highlighted commands; on a page it is not consumed, and the page is
        // already selected through highlighting.
        if (m.WParam.ToInt32() == 13)
        {
          BackstageTabItem tabItem = this.m_highlightedButton;
          if (tabItem != null && tabItem.IsCommand)
          {
            BackstageTabItem tabItemb = this.m_highlightedButton;
            this.OnExecuteCommand(tabItemb.CmdBarManager, tabItemb);
            return true;
          }
        }

        #endregion
      }

      return false;
    }

    /// <summary>Begins the initialization of a BackstageView control that is used on a form or by another component.</summary>
    public virtual void BeginInit()
    {
    }

    /// <summary>Ends the initialization of a BackstageView control that is used on a form or by another component.</summary>
    public virtual void EndInit()
    {
      // Reapplies the flag after the designer has set every property, so the recent tab is built
      // with the final RecentDocsPanelIndex.
      this.UseRecentDocumentPanel = this.m_isRecentDocsPanel;
    }

    /// <summary>Adjusts child objects layout.</summary>
    public override void AdjustLayout()
    {
      int minTabsWidth = this.GetMinTabsWidth();

      Rectangle rccommand = base.ClientRectangle;
      rccommand.Width = minTabsWidth;

      Point location = new Point(0, 0);
      Point point = location;

      for (int i = 0; i < this.ItemCollection.Count; i++ )
      {
        BackstageTabItem tabItem = (BackstageTabItem) this.ItemCollection[i];
        // Row height is 28 for commands, or 36 when the visual style asks for high commands; pages
        // always get 36 and separators 6, the later checks winning.
        int commandHeight = BackstageViewControl.CommandHeight;
        if (VisualManager.GetInstance().IsRibbonBackstageHighCommands())
        {
          commandHeight = BackstageViewControl.PageHeight;
        }

        if (tabItem.SubPanel != null)
        {
          commandHeight = BackstageViewControl.PageHeight;

          // Pages other than the selected one are hidden and shrunk to zero size so that they
          // cannot cover the selected page.
          if (tabItem.Equals(this.m_selectedElement) == false)
          {
            tabItem.SubPanel.Visible = false;
            tabItem.IsSelected = false;
            Size defaultSize = new Size(0, 0);
            tabItem.SubPanel.Size = defaultSize;
          }
        }

        if (tabItem.IsSeparator)
        {
          commandHeight = BackstageViewControl.SeparatorHeight;
        }

        Size tabItemSize = new Size(
          minTabsWidth, 
          commandHeight);

        Rectangle itemRc = new Rectangle(point, tabItemSize);
        tabItem.Bounds = itemRc;
        // Rows stack from the top with no gap; for example page, command and separator give Y
        // positions 0, 36 and 64.
        point.Y += commandHeight;
      }

      // The selected page fills everything to the right of the command column, e.g. 800 - 175 =
      // 625 pixels wide for a client width of 800.
      if (this.m_selectedElement != null && base.IsHandleCreated)
      {
        Rectangle bounds = base.ClientRectangle;
        Point location2 = new Point(minTabsWidth, 0);
        bounds.Location = location2;
        bounds.Width = base.ClientRectangle.Width - minTabsWidth;

        // Assumes that the selected element is a page; a command here has no sub-panel.
        this.m_selectedElement.SubPanel.Visible = true;
        this.m_selectedElement.SubPanel.Bounds = bounds;
      }
      GC.KeepAlive(this);
    }

    ///<summary>
    /// Gets the shortcut string rect of a CommandObject
    /// </summary>
    /// <param name="object">HitTest object's reference</param>
    /// <param name="keyTipPanelSize">Size of the KeyTip</param>
    /// <param name="ignoreLargeMode">IgnoreLargeMode</param>
    /// <returns>Rectangle of the KeyTip string.</returns>
    public override Rectangle GetKeyTipRect(CommandObject @object, Size keyTipPanelSize, [MarshalAs(UnmanagedType.I1)] bool ignoreLargeMode)
    {
      // Only BackstageTabItem objects are expected; anything else gives null and fails on the next
      // line.
      BackstageTabItem tabItem = @object as BackstageTabItem;
      Rectangle Rc = tabItem.Bounds;

      // The key tip is placed left of the text start, and pushed right past the image for commands
      // that show one; the result is in screen coordinates.
      int marigin = BackstageTabItem.ImageMargin +  Rc.X;
      Rc.X = BackstageTabItem.LeftMargin + marigin;
      Rc.X = Rc.X - keyTipPanelSize.Width;
      if (tabItem.IsCommand == true && tabItem.DisplayImage != null)
      {
        Rc.X = tabItem.DisplayImage.Width + Rc.X;
        Rc.X = Rc.X + BackstageTabItem.ImageMargin;
      }

      Rc.Size = keyTipPanelSize;
      GC.KeepAlive(this);

      return RectangleToScreen(Rc);
    }

    /// <summary>Executes a command based on command manager and button ID.</summary>
    /// <param name="manager">he CommandBarManager object that created the event.</param>
    /// <param name="button">The ToolbarButton object with the Command ID to which the handler is bound.</param> 
    [return: MarshalAs(UnmanagedType.I1)]
    protected override bool OnExecuteCommand(CommandBarManager manager, ToolbarButton button)
    {
      // change the backstagetap item selections.
      if (button.ParentCommandBar.IsQAT())
      {
        // Buttons fired from the quick access toolbar are copies; the matching backstage item is
        // found by ID so that a page opens as the selected tab rather than running as a command.
        BackstageTabItem tabItem = this.FindTabItemByID(button.ID);
        if (tabItem != null &&  tabItem.IsCommand == false)
        {
          this.SetSelectedTab(tabItem);
          return true;
        }
      }

      if (button.Enabled == true && GlobalSettings.DesignMode == false)
      {
        // Quick-access document entries close the backstage first and then raise
        // ExecuteRecentDocument instead of the normal command path.
        QuickAccessTabItem quickTabItem = button as QuickAccessTabItem;
        if (quickTabItem != null)
        {
          CommandBar parentRibbon = this.m_ribbonControl;
          if (parentRibbon != null)
          {
            parentRibbon.ExitBackstageMode();
          }

          BackstageRecentDocEventArgs e = new BackstageRecentDocEventArgs(quickTabItem.RecentDocument);
          this.OnExecuteRecentDocument(this, e);
          return true;
        }

        if (button.IsCommand == false)
        {
          // A button that is not a command is taken to be a BackstageTabItem page; any other type
          // throws here.
          BackstageTabItem tabItem = (BackstageTabItem) button;
          this.SetSelectedTab(tabItem);
          return true;
        }

        try
        {
          // The backstage closes before the command handlers run, and only when the button asks
          // for it.
          if (this.m_ribbonControl != null && button.CloseBackstageOnClick == true)
          {
            this.m_ribbonControl.ExitBackstageMode();
          }

          // Without a manager the command goes through this control's own OnExecuteCommand
          // overload; the button's own event fires in both cases.
          manager?.ClearSelectionState();
          ExecuteCommandEventArgs args =
            new ExecuteCommandEventArgs(this, button, button.ID);
          if (manager != null)
          {
            manager.Fire_ExecuteCommand(args);
          }
          else
          {
            this.OnExecuteCommand(args);
          }

          button?.Fire_ExecuteCommand(args);
        }
        catch (Exception e)
        {
          // Rethrowing the caught object this way resets its stack trace to this method.
          throw e;
        }
        GC.KeepAlive(this);
        return true;
      }
      GC.KeepAlive(this);
      // Disabled buttons and design mode still report the command as handled.
      return true;
    }

    /// <summary>Gets backstage view tab width value.</summary>
    /// <returns>Tab Width</returns>
    public virtual int GetMinTabsWidth()
    {
      // Both widths are 175 now, so the quick-access mode does not change layout unless a value is
      // changed.
      return (!this.EnableQuickAccessForRecentDocs) ? BackstageViewControl.TabsWidthNormal : BackstageViewControl.TabWidthQuickAccessMode;
    }

    /// <summary>Finds backstage tab item by ID</summary>
    /// <param name = "Id">The int value of the control's ID</param>
    /// <returns>Returns tab item searched by Id.</returns>
    public BackstageTabItem FindTabItemByID(int Id)
    {
      for (int i = 0; i < this.ItemCollection.Count; i++)
      {
        BackstageTabItem tabItem = (BackstageTabItem) this.ItemCollection[i];
        if (tabItem != null && tabItem.ID == Id)
        {
          return tabItem;
        }
      }
      GC.KeepAlive(this);
      return null;
    }

    /// <summary>Sets the selected tab.</summary>
    public void SetSelectedTab(BackstageTabItem tabItem)
    {
      if (tabItem != null && tabItem.IsCommand == false)
      {
        BackstageTabItem selectedItem = this.m_selectedElement;
        if (selectedItem != null)
        {
          selectedItem.IsSelected = false;
        }

        tabItem.IsSelected = true;
        this.m_selectedElement = tabItem;
        this.AdjustLayout();
        this.Refresh();
        return;
      }

      GC.KeepAlive(this);
      return;
    }

    /// <summary>Changes the highlight BackstageTabItem button.</summary>
    public void ChangeHighlightedItem(BackstageTabItem button)
    {
      BackstageTabItem higlightedButton = this.m_highlightedButton;

      if (button != higlightedButton)
      {
        if (higlightedButton != null)
        {
          ((CommandObject) higlightedButton).Highlighted = false;
        }

        if (button != null)
        {
          if (button.Enabled || base.InitiatedByKeyboard == true)
          {
            ((CommandObject) button).Highlighted = true; 
          }
        }

        this.m_highlightedButton = button;

        // A highlighted page, whether by mouse or keyboard, becomes selected at once, so arrow
        // keys switch the visible page.
        if (button != null && button.IsCommand == false)
        {
          BackstageTabItem tabItem = this.m_highlightedButton;
          this.m_selectedElement = tabItem;
          this.SetSelectedTab(tabItem);
        }
      }

      // A null argument clears the highlight on every item, even when nothing was tracked as
      // highlighted.
      if (button == null)
      {
        for (int i = 0; i < this.ItemCollection.Count; i++)
        {
          ToolbarButton tooIs = ((ToolbarButton)this.ItemCollection[i]);
          ((CommandObject)tooIs).Highlighted = false;
        }

        this.m_highlightedButton = null;
      }
    }

    /// <summary>Highlights the next BackstageTabItem button forward or backwards.</summary>
    public void HighlightNextButton([MarshalAs(UnmanagedType.I1)] bool forward)
    {
      int highlightedButtonId;
      BackstageTabItem tabItem = this.m_highlightedButton;

      if (tabItem == null)
      {
        // With nothing highlighted the search starts one past either end, so the first step lands
        // on index 0 going forward or on the last item going backward.
        highlightedButtonId = forward == false ? this.ItemCollection.Count : -1;
      }
      else
      {
        highlightedButtonId = this.ItemCollection.IndexOf(tabItem);
      }

      int menuIdToHightLight = forward == false ? highlightedButtonId - 1 : highlightedButtonId + 1;
      BackstageTabItem tabItemToHightLight = null;
      int i;
      // The loop runs at most Count steps, wrapping at both ends, so every item is tried once; if
      // none is visible, shown, not a separator and focusable, the highlight stays unchanged.
      for (i = 0; i < this.ItemCollection.Count; i++)
      {
        if (menuIdToHightLight < 0)
        {
          menuIdToHightLight = this.ItemCollection.Count - 1;
        }

        if (menuIdToHightLight > this.ItemCollection.Count - 1)
        {
          menuIdToHightLight = 0;
        }

        tabItemToHightLight = (BackstageTabItem) this.ItemCollection[menuIdToHightLight];
        if (!((CommandObject) tabItemToHightLight).Hidden && ((CommandObject) tabItemToHightLight).Visible &&
          !tabItemToHightLight.IsSeparator && tabItemToHightLight.CanGetFocus())
        {
          break;
        }

        menuIdToHightLight = forward == false ? menuIdToHightLight - 1 : menuIdToHightLight + 1;
      }

      // The loop index only reaches Count when no item qualified, so this check tells a real match
      // apart from the last item that was merely tried.
      if (tabItemToHightLight != null && i <= this.ItemCollection.Count - 1)
      {
        this.ChangeHighlightedItem(tabItemToHightLight);
      }
      else
      {
        GC.KeepAlive(this);
      }
    }

    /// <summary>Updates the bcckstage quick access commands.</summary>
    public void UpdateQuickAccessCommands()
    {
      // Old quick entries are always removed first, so turning the feature off and calling this
      // again clears them.
      this.RemoveQuickAccessComands();
      if (this.EnableQuickAccessForRecentDocs)
      {
        int quickAccessCommandsIndex = this.GetQuickAccessCommandsIndex();
        // The separator goes above the first page only when a page exists below index 0; with no
        // page the index is -1 and InsertCommand appends at the end.
        if (quickAccessCommandsIndex > 0)
        {
          QuickAccessTabItem buttonSeperator = new QuickAccessTabItem();
          buttonSeperator.IsSeparator = true;
          buttonSeperator.Text = "separator";
          this.InsertCommand(quickAccessCommandsIndex, buttonSeperator);
          this.m_quickAccessRecentDocs.Add(buttonSeperator);
          quickAccessCommandsIndex++;
        }

        // Clamps to the stored document count; with 3 documents and the default limit of 5, only 3
        // quick entries are built.
        int count = Math.Min(this.m_recentDocumentsCollection.Count, this.RecentDocsNumberForQuickAccess);
        if (this.UseRecentDocumentPanel)
        {
          BackstagePinPanel pinPanel = this.m_recentDocsPanel.RecentDocsPinPanel;

          for (int i = 0; i < count; i++)
          {
            // Documents are read from the pin panel's items, not from RecentDocuments, so the
            // panel's order drives the quick entries; this assumes the panel holds at least as
            // many pin buttons as count.
            BackstageRecentDocumentDef doc = ((BackstagePinButton) pinPanel.ItemCollection[i]).RecentDocument;
            QuickAccessTabItem tabItemQuickAccess2 = new QuickAccessTabItem(doc);
            tabItemQuickAccess2.ParentBackstageControl = this;
            // The view's own command manager, which ParentRibbon sets to the ribbon's.
            tabItemQuickAccess2.CmdBarManager = this.ParentCommandBarManager;
            tabItemQuickAccess2.HashedCommand = false;
            tabItemQuickAccess2.CanAddToCustomizeList = false;
            tabItemQuickAccess2.Text = doc.Name;
            tabItemQuickAccess2.KeyTip = (i + 1).ToString();
            tabItemQuickAccess2.HiColorImage = this.m_quickAccessIcon;
            this.InsertCommand(quickAccessCommandsIndex, tabItemQuickAccess2);
            // The position advances after each entry, so the entries keep the panel's order;
            // at -1 (no page) InsertCommand appends. The tracking list only serves removal.
            this.m_quickAccessRecentDocs.Insert(0, tabItemQuickAccess2);

            if (quickAccessCommandsIndex >= 0)
            {
              quickAccessCommandsIndex++;
            }
          }
        }
        else
        {
          for (int j = 0; j < count; j++)
          {
            BackstageRecentDocumentDef document = this.m_recentDocumentsCollection[j] as BackstageRecentDocumentDef;
            QuickAccessTabItem tabItemQuickAccess = new QuickAccessTabItem(document);
            tabItemQuickAccess.ParentBackstageControl = this;
            tabItemQuickAccess.CmdBarManager = this.ParentCommandBarManager;
            tabItemQuickAccess.HashedCommand = false;
            tabItemQuickAccess.CanAddToCustomizeList = false;
            tabItemQuickAccess.Text = document.Name;
            tabItemQuickAccess.KeyTip = (j + 1).ToString();
            tabItemQuickAccess.HiColorImage = this.m_quickAccessIcon;
            this.InsertCommand(quickAccessCommandsIndex, tabItemQuickAccess);
            this.m_quickAccessRecentDocs.Add(tabItemQuickAccess);

            if (quickAccessCommandsIndex >= 0)
            {
              quickAccessCommandsIndex++;
            }
          }
        }
      }

      this.AdjustLayout();
      this.Refresh();
    }

    /// <summary>Gets quick access commands index.</summary>
    public int GetQuickAccessCommandsIndex()
    {
      int index = -1;
      if (this.ItemCollection.Count == 0)
      {
        index = 0;
      }

      for (int i = 0; i < this.ItemCollection.Count; i++)
      {
        BackstageTabItem tabItem = this.ItemCollection[i] as BackstageTabItem;
        // Every item must be a BackstageTabItem; any other type gives null here and this line
        // throws.
        if (tabItem.SubPanel != null)
        {
          // The first item with a sub-panel marks where the quick entries go, so they sit above
          // the first page; -1 is returned when there is none, and 0 when the collection is empty.
          index = this.ItemCollection.IndexOf(tabItem);
          break;
        }
      }
      GC.KeepAlive(this);
      return index;
    }

    /// <summary>Remove quick access commands.</summary>
    public void RemoveQuickAccessComands()
    {
      // Only entries this control created and tracked are removed; commands added through other
      // calls are never touched.
      for (int i = 0; i < this.m_quickAccessRecentDocs.Count; i++)
      {
        QuickAccessTabItem tabItem = this.m_quickAccessRecentDocs[i] as QuickAccessTabItem;
        if (this.ItemCollection.Contains(tabItem))
        {
          this.ItemCollection.Remove(tabItem);
        }
      }

      this.m_quickAccessRecentDocs.Clear();
      GC.KeepAlive(this);
    }

    /// <summary>Clears recent document recycler.</summary>
    public void ClearRecentDocuments()
    {
      this.m_recentDocumentsCollection.Clear();
      // Quick entries built from the cleared list are removed as well, but there is no layout pass
      // or repaint here.
      this.RemoveQuickAccessComands();
      if (this.UseRecentDocumentPanel)
      {
        this.m_recentDocsPanel.ClearRecentDocuments();
      }
      GC.KeepAlive(this);
    }

    /// <summary>Clears recent places recycler.</summary>
    public void ClerRecentPlaces()
    {
      this.m_recentPlacesCollection.Clear();
      if (this.UseRecentDocumentPanel)
      {
        this.m_recentDocsPanel.ClearRecentPlaces();
      }
      GC.KeepAlive(this);
    }

    /// <summary>Adds a backstage tab item.</summary>
    public void AddCommand(BackstageTabItem tabItem)
    {
      if (tabItem != null)
      {
        this.ItemCollection.Add(tabItem);
        tabItem.ParentBackstageControl = this;
      }
    }

    /// <summary>Adds a backstage tab page.</summary>
    public void AddPage(BackstageTabItem tabItem)
    {
      if (tabItem != null)
      {
        this.ItemCollection.Add(tabItem);
        if (tabItem.SubPanel == null)
        {
          BackstageTabPanel tabPanel = new BackstageTabPanel();
          tabItem.SubPanel = tabPanel;
        }

        tabItem.SubPanel.Parent = this;
        // Unlike InsertPage this only stores the selection, with no IsSelected change and no
        // layout pass.
        this.m_selectedElement = tabItem;
      }
    }

    /// <summary>Inserts a command tab at a specific index.</summary>
    public void InsertCommand(int index, BackstageTabItem tabItem)
    {
      if (tabItem != null)
      {
        // An index out of range, including Count itself, appends instead of throwing.
        if (index >= 0 && index <= this.ItemCollection.Count - 1)
        {
          this.ItemCollection.Insert(index, tabItem);
        }
        else
        {
          this.ItemCollection.Add(tabItem);
        }

        tabItem.ParentBackstageControl = this;
      }
    }

    /// <summary>Inserts a tab page at a specific index.</summary>
    public void InsertPage(int index, BackstageTabItem tabItem)
    {
      if (tabItem != null)
      {
        // An index out of range appends instead of throwing; the new page always becomes the
        // selected tab.
        if (index >= 0 && index <= this.ItemCollection.Count - 1)
        {
          this.ItemCollection.Insert(index, tabItem);
        }
        else
        {
          this.ItemCollection.Add(tabItem);
        }

        if (tabItem.SubPanel == null)
        {
          BackstageTabPanel tabPanel = new BackstageTabPanel();
          tabItem.SubPanel = tabPanel;
        }

        tabItem.SubPanel.Parent = this;
        BackstageTabItem selectedItem = this.m_selectedElement;
        if (selectedItem != null)
        {
          selectedItem.IsSelected = false;
        }

        tabItem.IsSelected = true;
        this.SelectedTab = tabItem;
      }
    }

    ///<summary>
    /// Adds a BackstageRecentDocumentDef.
    /// </summary>
    /// <param name="document">BackstageRecentDocumentDef instance</param>
    public void AddRecentDocument(BackstageRecentDocumentDef document)
    {
      // Duplicates are ignored by ArrayList.Contains, which uses Equals.
      if (!this.m_recentDocumentsCollection.Contains(document))
      {
        this.m_recentDocumentsCollection.Add(document);

        if (this.UseRecentDocumentPanel)
        {
          this.m_recentDocsPanel.AddRecentDocument(document);
        }
        // Quick entries are rebuilt on every new document so their count and key tips stay
        // current.
        this.UpdateQuickAccessCommands();
      }
    }

    ///<summary>
    /// Adds a BackstageRecentDocumentDef as a place.
    /// </summary>
    /// <param name="place">BackstageRecentDocumentDef instance</param>
    public void AddRecentPlace(BackstageRecentDocumentDef place)
    {
      if (!this.m_recentPlacesCollection.Contains(place))
      {
        this.m_recentPlacesCollection.Add(place);

        if (this.UseRecentDocumentPanel)
        {
          this.m_recentDocsPanel.AddRecentPlace(place);
        }
      }
      GC.KeepAlive(this);
    }

    /// <summary>Updates the BackstageRecentDocumentsPanel.</summary>
    public void UpdateRecentDocsPanel()
    {
      if (this.UseRecentDocumentPanel)
      {
        // Every stored document and place is added to the panel again; whether repeats show twice
        // depends on the panel.
        for (int i = 0; i < this.m_recentDocumentsCollection.Count; i++)
        {
          BackstageRecentDocumentDef document = this.m_recentDocumentsCollection[i] as BackstageRecentDocumentDef;
          this.m_recentDocsPanel.AddRecentDocument(document);
        }

        for (int j = 0; j < this.m_recentPlacesCollection.Count; j++)
        {
          BackstageRecentDocumentDef place = this.m_recentPlacesCollection[j] as BackstageRecentDocumentDef;
          this.m_recentDocsPanel.AddRecentPlace(place);
        }

        this.m_recentDocsPanel.UpdateControls();
        this.UpdateQuickAccessCommands();
      }
    }
    /// <summary>Determines whether the WatermarkImage should be serialized.</summary>
    /// <returns>Returns true if a watermark image is set; otherwise, returns false.</returns>
    [return: MarshalAs(UnmanagedType.I1)]
    public bool ShouldSerializeWatermarkImage()
    {
      bool result;
      if (this.m_watermarkImage == null)
      {
        result = false;
        return result;
      }
      result = true;
      
      return result;
    }

    /// <summary>Determines whether the WatermarkImageAlign should be serialized.</summary>
    /// <returns>Returns true if the alignment has been modified from its default value; otherwise, returns false.</returns>
    [return: MarshalAs(UnmanagedType.I1)]
    public bool ShouldSerializeWatermarkImageAlign()
    {
      bool result;
      // BottomRight matches the value set in the constructor, so only other alignments are
      // serialized.
      if (this.WatermarkImageAlign == ImageAlignment.BottomRight)
      {
        result = false;
        return result;
      }

      result = true;
      return result;
    }

    /// <summary>Releases the unmanaged resources used by the Component and optionally releases the managed resources.</summary>
    /// <param name="A_0">Indicating whether or not it is necessary to release the managed resources; true - release, false - don't</param>
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.I1)] bool A_0)
    {
      // Managed cleanup runs only on explicit disposal, and the base dispose runs even if the
      // release throws.
      if (A_0)
      {
        try
        {
          this.ReleaseResources();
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

    #endregion
  }
}
