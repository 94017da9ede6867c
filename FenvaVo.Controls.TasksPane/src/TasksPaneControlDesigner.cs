/*
 * Gives a TasksPaneControl its design-time behaviour and defines the scroll button used on a task
 * page. Initialize sets the shared GlobalSettings.DesignMode flag, builds a custom context menu,
 * subscribes to component add and remove events and caches the selection service. WndProc
 * intercepts mouse messages: clicks on the toolbar's tasks menu button and double-clicks go
 * straight to the control, while right-clicks on the toolbar or on a pane with no pages select the
 * control and open the custom menu. The add and remove handlers keep the pane's page list, active
 * page and layout consistent, and the menu items forward to standard designer commands. The scroll
 * button scrolls its page on a timer while the mouse is over it.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Design;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Collections;
using System.ComponentModel.Design.Serialization;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.TasksPane
{
	public class TasksPaneControlDesigner : System.Windows.Forms.Design.ParentControlDesigner
	{
    	/// <summary>
    	/// Rebuilt on every read of Verbs.
    	/// </summary>
    	private DesignerVerbCollection   m_Verbs;
    	private TasksPaneControl m_TaskPanePage;
    	// used by messages by which the designer requests sitting components.
    	private ISelectionService m_SelectionService;

        //Context menu
        private System.Windows.Forms.ContextMenuStrip contextTaskPaneMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem viewCodeTaskPaneMenuItem;
        private System.Windows.Forms.ToolStripSeparator separatorTaskPaneItem1;
        private System.Windows.Forms.ToolStripMenuItem addPageTaskPaneMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteTaskPaneMenuItem;
        private System.Windows.Forms.ToolStripSeparator separatorTaskPaneItem2;
        private System.Windows.Forms.ToolStripMenuItem propertiesTaskPaneMenuItem;

        /// <summary>
        /// Builds the right-click menu that WndProc shows; Initialize calls it before any handlers
        /// are wired.
        /// </summary>
        public void CreateTaskPaneContextMenu()
        {
            this.contextTaskPaneMenuStrip = new System.Windows.Forms.ContextMenuStrip();
            this.viewCodeTaskPaneMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separatorTaskPaneItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.addPageTaskPaneMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteTaskPaneMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separatorTaskPaneItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.propertiesTaskPaneMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            // 
            // contextTaskPaneMenuStrip
            // 
            this.contextTaskPaneMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewCodeTaskPaneMenuItem,
            this.separatorTaskPaneItem1,
            this.addPageTaskPaneMenuItem,
            this.deleteTaskPaneMenuItem,
            this.separatorTaskPaneItem2,
            this.propertiesTaskPaneMenuItem});
            this.contextTaskPaneMenuStrip.Name = "contextTaskPaneMenuStrip";
            this.contextTaskPaneMenuStrip.Size = new System.Drawing.Size(169, 246);
            // Icons are looked up by name in the Images resource of this assembly.
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager("FenvaVo.Controls.TasksPane.Images", System.Reflection.Assembly.GetExecutingAssembly());
            Bitmap bitmap3 = resources.GetObject("view_code") as Bitmap;
            Bitmap bitmap2 = resources.GetObject("properties") as Bitmap;
            Bitmap bitmap1 = resources.GetObject("delete") as Bitmap;
            // Magenta pixels of the delete icon become transparent; the other two icons are used
            // as stored.
            bitmap1.MakeTransparent(Color.Magenta);

            // 
            // viewCodeTaskPaneMenuItem
            // 
            this.viewCodeTaskPaneMenuItem.Name = "viewCodeTaskPaneMenuItem";
            this.viewCodeTaskPaneMenuItem.Size = new System.Drawing.Size(168, 22);
            this.viewCodeTaskPaneMenuItem.Text = "View Code";
            this.viewCodeTaskPaneMenuItem.Image = bitmap3;
            this.viewCodeTaskPaneMenuItem.Click += new System.EventHandler(this.ViewCode_Click);
            // 
            // separatorTaskPaneItem1
            // 
            this.separatorTaskPaneItem1.Name = "separatorTaskPaneItem1";
            // 
            // addPageTaskPaneMenuItem
            // 
            this.addPageTaskPaneMenuItem.Name = "addPageTaskPaneMenuItem";
            this.addPageTaskPaneMenuItem.Size = new System.Drawing.Size(168, 22);
            this.addPageTaskPaneMenuItem.Text = "Add TaskPage";
            // Add TaskPage from the menu runs the same handler as the designer verb.
            this.addPageTaskPaneMenuItem.Click+=new EventHandler(this.AddTaskPageHandler);
            // 
            // deleteTaskPaneMenuItem
            // 
            this.deleteTaskPaneMenuItem.Name = "deleteTaskPaneMenuItem";
            this.deleteTaskPaneMenuItem.Size = new System.Drawing.Size(168, 22);
            this.deleteTaskPaneMenuItem.Text = "Delete";
            this.deleteTaskPaneMenuItem.Image = bitmap1;
            // Delete acts on whatever the selection service currently holds, which the right-click
            // path has just set to this control.
            this.deleteTaskPaneMenuItem.Click += new EventHandler(this.DeleteSelected);
            // 
            // separatorTaskPaneItem2
            // 
            this.separatorTaskPaneItem2.Name = "separatorTaskPaneItem2";
            // 
            // propertiesTaskPaneMenuItem
            // 
            this.propertiesTaskPaneMenuItem.Name = "propertiesTaskPaneMenuItem";
            this.propertiesTaskPaneMenuItem.Size = new System.Drawing.Size(168, 22);
            this.propertiesTaskPaneMenuItem.Text = "Properties";
            this.propertiesTaskPaneMenuItem.Image = bitmap2;
            this.propertiesTaskPaneMenuItem.Click += new EventHandler(this.Properties_Click);
        }//CreateTaskPaneContextMenu

    #region ComponentDesigner overrides
    public override void Initialize(IComponent iComponent) {
     // Always call base class initialization first...
     base.Initialize (iComponent);

     // The static flag is read by TasksGroupsItemsCollection to decide whether inserts lay the
     // page out again; it is set here and not reset.
     GlobalSettings.DesignMode = true;

     // The menu must exist before WndProc can show it on a right-click.
     CreateTaskPaneContextMenu();

     // Establish a relationship between a visual component and the host form.
     IComponentChangeService changeService = GetService(typeof(IComponentChangeService
        )) as IComponentChangeService;

     // Add event handlers to respond to adding/removing/editing a component.  
     changeService.ComponentRemoving += new ComponentEventHandler(OnComonentRemoving);
     // Both handlers stay subscribed for this designer's lifetime and see add and remove events
     // for every component on the surface, not only this control's children.
     changeService.ComponentAdded += new ComponentEventHandler(OnComponentAdded);

     // Query getService for the selection service the first time it is requested.
     m_SelectionService = GetService(typeof(ISelectionService)) as ISelectionService;
    }

    //*****************************************************
    protected override void WndProc(ref Message m)
     {
      TasksPaneControl taskPanePage = Control as TasksPaneControl;

      if (taskPanePage != null)
      {
		    // Left button presses and releases over the tasks menu button are passed to the
		    // control itself, so the button works on the design surface instead of starting a
		    // designer selection.
		    if (m.Msg == (int)WM.LBUTTONDOWN || m.Msg == (int)WM.LBUTTONUP)
          {
            // Must mask the 16-bit data in each Word using the LOWORD and HIWORD macros defined in windows.h.
            short x = (short) (m.LParam.ToInt32());
            // LParam packs the client x in the low 16 bits and y in the high 16; casting to short
            // keeps negative coordinates signed, so 0x00280014 gives x 20 and y 40.
            short y = (short)((m.LParam.ToInt32()) >> 16);
            Point pt = new Point(x, y);

           Rectangle rectToolbarButton = taskPanePage.Toolbar.Bounds;

           // The bounds check is a quick reject before asking the toolbar about the exact button.
           if (rectToolbarButton.Contains(pt) &&
              taskPanePage.Toolbar.IsTasksMenuButtonAtPoint(pt) == true)
            {
             DefWndProc(ref m);
             return;
            }
          }

  		  // Right-clicks are not sent to the derived CustomControl instance in the IDE, 
	  	  // but instead sent to its parent.  That's why we need to detect that case
		    // here and pop up the context menu if it hits the control's client area.
          if (m.Msg == (int)WM.RBUTTONDOWN || m.Msg == (int)WM.RBUTTONUP)
           {
            // Must mask the 16-bit data in each Word using the LOWORD and HIWORD macros defined in windows.h.
            short x = (short) (m.LParam.ToInt32());
            short y = (short)((m.LParam.ToInt32()) >> 16);
            Point pt = new Point(x, y);

            Rectangle rectToolbarButton = taskPanePage.Toolbar.Bounds;

            // A right-click anywhere on the toolbar selects the control and opens the custom menu;
            // returning keeps the message away from the base designer.
            if (rectToolbarButton.Contains(pt))
             {
              ArrayList selectedObject = new ArrayList();
              selectedObject.Add(taskPanePage);

              if (null != m_SelectionService)
                 m_SelectionService.SetSelectedComponents(selectedObject);

              TasksPaneToolBar toolBar = taskPanePage.Toolbar;

              // Control.MousePosition is in screen coordinates, which Show expects, unlike pt,
              // which is client-relative.
              Point pointClick = Control.MousePosition;
              contextTaskPaneMenuStrip.Show(pointClick); 
              return;
            }

            // With no pages there is nothing else under the cursor, so a right-click anywhere on
            // the pane gets the same menu.
            if (taskPanePage.ItemsCollection.Count == 0)
                {
              ArrayList selectedObject = new ArrayList();
              selectedObject.Add(taskPanePage);

              if (null != m_SelectionService)
                 m_SelectionService.SetSelectedComponents(selectedObject);

              TasksPaneToolBar toolBar = taskPanePage.Toolbar;

              Point pointClick = Control.MousePosition;
              contextTaskPaneMenuStrip.Show(pointClick); 
              return;
          
            }
           } 
		    // Double-clicks go to the control rather than to the base designer; messages not
		    // handled above, including right-clicks elsewhere on a pane with pages, fall through
		    // to base.WndProc via the else below.
		    if (m.Msg == (int)WM.LBUTTONDBLCLK)
           {
            // Must mask the 16-bit data in each Word using the LOWORD and HIWORD macros defined in windows.h.
            short x = (short)  (m.LParam.ToInt32());
            short y = (short) ((m.LParam.ToInt32()) >> 16);

		         DefWndProc(ref m);
           }
         else base.WndProc(ref m);
      }
    }//WndProc

	#endregion

  public TasksPaneControlDesigner():base()
  {
  }//TasksPaneControlDesigner

    #region Overrides
    //************************************
    public override DesignerVerbCollection Verbs
      {
        get 
         {
          m_Verbs = new DesignerVerbCollection();
          // The verb and the context-menu item share AddTaskPageHandler.
          m_Verbs.Add(new DesignerVerb("Add TaskPage",  new EventHandler(AddTaskPageHandler))); 
          return m_Verbs;
         }
      }
    #endregion

    //************************************
    protected void ClearProperty(IDictionary properties, string propName)
      {
       if (properties.Contains(propName))
        {
         properties.Remove(propName);
        }
      }
    
    //************************************
    protected override void PostFilterProperties(IDictionary properties )
		{
       base.PostFilterProperties(properties);

       // Only Enabled is hidden from the Properties window for the pane.
       ClearProperty(properties, "Enabled");
		}

    //*****************************************************
    protected override void OnContextMenu(int x, int y) 
      {
        // don't call base       
      }  // OnContextMenu

	//*****************************************
	protected override bool GetHitTest(Point point)
	 {
		return base.GetHitTest (point);
	}  // GetHitTest



	// define event handler for the "Add TaskPage" designer verb
	//*****************************************
	protected void AddTaskPageHandler(object sender, EventArgs e) 
	{
    try 
     {
  	  TasksPaneControl taskPanePage = Control as TasksPaneControl;
      // Nothing is added when the designer is attached to another control type.
      if (taskPanePage == null) return;

      // Creating the page through the host gives it a site and a designer-assigned name, which
      // then becomes its initial caption.
      TasksPanePage page = (GetService(typeof(IDesignerHost)) as IDesignerHost).
                            CreateComponent(typeof(TasksPanePage)) as TasksPanePage;
      taskPanePage.AddPage(page); 
	  page.Text = page.Name;
      // The new page becomes the active one, so it is visible right away.
      taskPanePage.TasksActivePage = page;
     } catch (Exception ex)
        {
         MessageBox.Show(ex.Message, "Exception");
        }
	 }

	// define event handler to provide notification of a component being removed
	//************************************
	protected void OnComonentRemoving(object sender, ComponentEventArgs e) 
	 {
      // check if there is  an host container	
      IDesignerHost iDesignerHost = GetService(typeof(IDesignerHost)) as IDesignerHost;
      
      if (iDesignerHost == null) return; 

      TasksPaneControl taskPaneControl = e.Component as TasksPaneControl;
      if (taskPaneControl != null)
       {
        // Any open popup is closed before the pages are destroyed.
        taskPaneControl.ClosePopup();

        int nCountPages = taskPaneControl.ItemsCollection.Count;
        if (0 < nCountPages)
          {
           // Each DestroyComponent raises ComponentRemoving for that page, and the branch below
           // then drops it from this control's ItemsCollection, so slot 0 holds the next page on
           // every pass while the starting count bounds the passes.
           for (int i = nCountPages; 0 < i; i--)
            {
             TasksPanePage page = taskPaneControl.ItemsCollection[0];
             if (page != null)
              {
               (GetService(typeof(IDesignerHost)) as IDesignerHost).DestroyComponent(page);
              }
            }
          }
       }

      TasksPanePage taskPanePage = e.Component as TasksPanePage;
		  TasksPaneControl taskPane = Control as TasksPaneControl;
      // A single page being removed is dropped from the pane's list only when it belongs to this
      // designer's control, and the remaining pages are laid out again.
      if (taskPanePage != null && taskPane!=null && taskPane.ItemsCollection.Contains(taskPanePage) )
		   {
			// remove TaskPage from TaskPages
			taskPane.ItemsCollection.Remove(taskPanePage);

            taskPane.AdjustLayout();
		   }
	 } // void OnComonentRemoving
	
	// define event handler to provide notification of a component being added
	//************************************
	protected void OnComponentAdded(object sender, ComponentEventArgs e) 
	 {
       // check if there is  an host container	
       IDesignerHost iDesignerHost = GetService(typeof(IDesignerHost)) as IDesignerHost;
       // Components recreated while the host loads do not change the active page.
       if (iDesignerHost == null || iDesignerHost.Loading) return; 

       TasksPanePage taskPanePage = e.Component as TasksPanePage;

	   if (taskPanePage != null )
	     {
  	      TasksPaneControl taskPaneControl = Control as TasksPaneControl;
          TasksPaneControl parentTasksControl = taskPanePage.Parent as TasksPaneControl;

          // A new page becomes active only when it was parented to this designer's control, so
          // pages added to other panes are ignored here.
          if (taskPaneControl!=null && parentTasksControl!=null && taskPaneControl.Equals(parentTasksControl))
             taskPaneControl.TasksActivePage = taskPanePage;
         }
	 }
#region ContexMenuHandlers
        //********************************
        protected void ViewCode_Click(object sender, EventArgs e)
        {

            // Get the associated Service
            IEventBindingService eventBindingService =
                GetService(typeof(IEventBindingService)) as IEventBindingService;
            // Without the event-binding service the item does nothing; otherwise the code editor
            // is opened.
            if (eventBindingService == null)
            {
                return;
            }
            eventBindingService.ShowCode();
        }
        //********************************
        protected void DeleteSelected(object sender, EventArgs e)
        {
            // Get the associated Service
            IMenuCommandService menuService =
                GetService(typeof(IMenuCommandService)) as IMenuCommandService;
            if (menuService == null)
            {
                return;
            }

            // GlobalInvoke runs the host's Delete command on the current selection, which in turn
            // raises the removing handlers above.
            menuService.GlobalInvoke(StandardCommands.Delete);
        }

        //********************************
        protected void Properties_Click(object sender, EventArgs e)
        {
            // Get the associated Service
            IMenuCommandService menuService =
                GetService(typeof(IMenuCommandService)) as IMenuCommandService;
            // A missing menu service leaves the click without effect.
            if (menuService == null)
            {
                return;
            }

            // Show the property editor for the master Form.
            menuService.GlobalInvoke(StandardCommands.PropertiesWindow);
        }

#endregion

	}//TasksPaneControlDesigner


//*********************************************************************************
[ToolboxItem(false)]
public class TasksPaneScrollButton: Control
{
  //************************************
  private bool m_bUpButton;
  /// <summary>
  /// Drives repeated scrolling while the mouse is over the button.
  /// </summary>
  private Timer m_tmScroll;
  /// <summary>
  /// The page that is scrolled and that supplies the visual manager for painting; the parameterless
  /// constructor leaves it unset.
  /// </summary>
  private TasksPanePage m_taskPage;
  private int	nTextMargin;

  //************************************
  public TasksPaneScrollButton(TasksPanePage page, bool upButton)
  {
  // Tracks whether construction finished; if anything before it throws, finally disposes the
  // partly built control before the exception leaves.
  bool fSuccess = false;
  try
   {
    m_taskPage = page;
    m_bUpButton = upButton;
    this.m_tmScroll = new Timer();
    // With 80 ms ticks the page scrolls one step about twelve times a second while the timer runs.
    this.m_tmScroll.Interval = 80;
    this.m_tmScroll.Enabled = false;
    m_tmScroll.Tick += new EventHandler(this.OnTimerScrolling);

	nTextMargin = 4;
      fSuccess = true;
   }
  finally
   {
      if (! fSuccess)
         base.Dispose(true);
   }//finally
}//TasksPaneScrollButton

  //************************************
  public TasksPaneScrollButton():base()
  {
  }//TasksPaneScrollButton

  //************************************
  protected override void OnPaint( PaintEventArgs e )
   {
    // The arrow state is taken from the visual manager's menu down-arrow state, so both arrow
    // directions share it.
    IMAGE_STATE eImageState = (IMAGE_STATE)m_taskPage.GetVisualManager().GetMenuDownArrowState(false, false, false);

    Rectangle rect = ClientRectangle;
    Rectangle rectIcon = ClientRectangle;
    // Half the client width places the image point at the horizontal centre, so a 16-pixel-wide
    // button gets x 8, at the top edge.
    int nImageMargin = rectIcon.Width / 2;
    Point ptImage = new Point(rectIcon.X + nImageMargin, rect.Y);

    if (IsUpButton)
      InternalImages.Draw(e.Graphics, IMAGES_IDS.IDB_TOP_ARROW16, ptImage, eImageState, true);
    else
      InternalImages.Draw(e.Graphics, IMAGES_IDS.IDB_BOTTOM_ARROW16, ptImage, eImageState, true);
   }//OnPaint

  //************************************
  protected override void OnPaintBackground( PaintEventArgs e )
   {
   VisualManager pVisManager = m_taskPage.GetVisualManager();

   Rectangle rectClient = ClientRectangle;
   // The whole client area is filled with the bar face brush, so no default background is drawn.
   e.Graphics.FillRectangle(pVisManager.VisualData.BrushBarFace, rectClient);
   }

  //************************************
  protected override void OnMouseLeave(EventArgs e)
 	{
     base.OnMouseLeave (e);
     // Leaving stops the timer and tells the page the scroll has ended; moving back over the
     // button restarts it.
     m_tmScroll.Enabled = false;
     m_taskPage.EndScroll();
    }  // OnMouseLeave

  //************************************
  protected override void OnMouseMove( MouseEventArgs e )
   {
     base.OnMouseMove (e);
     // Any movement over the button switches the timer on; it stays on until the mouse leaves.
     m_tmScroll.Enabled = true;
   }

  //************************************
  protected void OnTimerScrolling(object sender, EventArgs e)
   {
     // Each tick scrolls one step up or down, depending on the button's direction.
     m_taskPage.Scroll(IsUpButton);
   }


  #region Attributes
  //************************************
		
	public int DefaultHeight
    {
       get
        {
         // A fixed height of 10, independent of any state.
         int defaultHeight = 10;
         return defaultHeight;
        }
    }

  //************************************
 	public bool IsUpButton 
	{
		get { return m_bUpButton; }
		set { m_bUpButton = value; }
	}

  #endregion


  //************************************
  public bool IsPointInBounds(Point pt)
   {
    Point ptScreenMouse = Control.MousePosition;
    // The test compares the current cursor position in screen coordinates against the button's
    // bounds mapped to the screen through the parent, so its result depends on where the mouse is
    // now rather than on pt.
    bool bRes = Parent.RectangleToScreen(Bounds).Contains(ptScreenMouse);
    return bRes;
   } //IsPointInBounds
}//TasksPaneScrollButton

}
