/*
 * Provides design-time behavior for a task pane page, plus a list of toolbar buttons. Once
 * Initialize has run, the designer listens to host-wide component add and remove events and builds
 * three context menus. Its WndProc turns a left click on a group or item into selecting that
 * component, and a right click into selecting it and showing the page, group or item menu. A
 * double click on an item binds its ExecuteCommand handler. Delete, Properties, Add Task and
 * Select Parent Group act on the current selection, so the selection set in WndProc decides what
 * they touch. Removal handling keeps the parent control's active page valid and destroys a removed
 * page's groups, and the collection links each inserted button to its owning toolbar.
 */
namespace FenvaVo.Controls.TasksPane
{
    using FenvaVo.Shared;
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Collections;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Data;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    public class TasksPanePageDesigner : System.Windows.Forms.Design.ParentControlDesigner
    {
        #region Class Local Data Members
        /// <summary>
        /// Holds the verb collection returned by Verbs; it is replaced with a new one on each read.
        /// </summary>
        private DesignerVerbCollection m_Verbs;
        private TasksPanePage m_TaskPanePage;
        /// <summary>
        /// Menu shown when a right click lands on empty page area; it and its items are created in
        /// CreateTaskPageContextMenu.
        /// </summary>
        private ContextMenuStrip contextTaskPageMenuStrip;
        private ToolStripMenuItem viewCodeTaskPageMenuItem;
        private ToolStripSeparator separatorTaskPageItem1;
        private ToolStripMenuItem addGroupTaskPageMenuItem;
        private ToolStripMenuItem deleteTaskPageMenuItem;
        private ToolStripSeparator separatorTaskPageItem2;
        private ToolStripMenuItem propertiesTaskPageMenuItem;

        /// <summary>
        /// Menu shown when a right click lands on a group but not on a task item; it is created in
        /// CreateTaskGroupContextMenu.
        /// </summary>
        private ContextMenuStrip contextTaskGroupMenuStrip;
        private ToolStripMenuItem viewCodeTaskGroupMenuItem;
        private ToolStripSeparator separatorTaskGroupItem1;
        private ToolStripMenuItem addTaskTaskGroupMenuItem;
        private ToolStripMenuItem deleteTaskGroupMenuItem;
        private ToolStripSeparator separatorTaskGroupItem2;
        private ToolStripMenuItem propertiesTaskGroupMenuItem;

        /// <summary>
        /// Menu shown when a right click lands on a task item; it is created in
        /// CreateTaskItemContextMenu.
        /// </summary>
        private ContextMenuStrip contextTaskItemMenuStrip;
        private ToolStripMenuItem viewCodeTaskItemMenuItem;
        private ToolStripSeparator separatorTaskItemItem1;
        private ToolStripMenuItem selectParentTaskItemMenuItem;
        private ToolStripMenuItem deleteTaskItemMenuItem;
        private ToolStripSeparator separatorTaskItemItem2;
        private ToolStripMenuItem propertiesTaskItemMenuItem;
        #endregion

        #region Class Constructor
        /// <summary>
        /// Nothing is set up here; the menus and service hooks are created in Initialize, once the
        /// designer has a component and a site to ask for services.
        /// </summary>
        public TasksPanePageDesigner()
        {
        }
        #endregion

        #region Class Methods
        /// <summary>
        /// Builds the page menu in the order View Code, separator, Add Group, Delete, separator,
        /// Properties. Except for Add Group, its handlers are shared with the other two menus. Add
        /// Group is also the designer's only verb.
        /// </summary>
        public void CreateTaskPageContextMenu()
        {
            //
            // contextMenuStrip
            //
            this.contextTaskPageMenuStrip = new System.Windows.Forms.ContextMenuStrip();
            this.viewCodeTaskPageMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separatorTaskPageItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.addGroupTaskPageMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteTaskPageMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separatorTaskPageItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.propertiesTaskPageMenuItem = new System.Windows.Forms.ToolStripMenuItem();

            // 
            // contextTaskPageMenuStrip
            // 
            this.contextTaskPageMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                                                                                                        this.viewCodeTaskPageMenuItem,
                                                                                                        this.separatorTaskPageItem1,
                                                                                                        this.addGroupTaskPageMenuItem,
                                                                                                        this.deleteTaskPageMenuItem,
                                                                                                        this.separatorTaskPageItem2,
                                                                                                        this.propertiesTaskPageMenuItem});
            this.contextTaskPageMenuStrip.Name = "contextTaskPageMenuStrip";
            this.contextTaskPageMenuStrip.Size = new System.Drawing.Size(169, 246);
            //
            // Load resource images
            //
            System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();

            if (myAssembly != null)
            {
                // Images come from the assembly's embedded resource set with this base name, and
                // each of the three menu builders loads the same three images by key.
                System.Resources.ResourceManager rm = new System.Resources.ResourceManager("FenvaVo.Controls.TasksPane.Images", myAssembly);

                Bitmap viewCodeTaskPageMenuItemBmp = rm.GetObject("view_code") as Bitmap;
                Bitmap propertiesTaskPageMenuItemBmp = rm.GetObject("properties") as Bitmap;
                Bitmap deleteTaskPageMenuItemBmp = rm.GetObject("delete") as Bitmap;
                // Pixels of exact magenta in the delete image become transparent, so that color
                // serves as the image's background key.
                deleteTaskPageMenuItemBmp.MakeTransparent(Color.Magenta);

                // 
                // viewCodeTaskPageMenuItem
                // 
                this.viewCodeTaskPageMenuItem.Name = "viewCodeTaskPageMenuItem";
                this.viewCodeTaskPageMenuItem.Size = new System.Drawing.Size(168, 22);
                this.viewCodeTaskPageMenuItem.Text = "View Code";
                this.viewCodeTaskPageMenuItem.Image = viewCodeTaskPageMenuItemBmp;
                // ViewCode_Click opens the designer's code view and does not depend on which
                // component is selected.
                this.viewCodeTaskPageMenuItem.Click += new System.EventHandler(this.ViewCode_Click);
                // 
                // separatorTaskPageItem1
                // 
                this.separatorTaskPageItem1.Name = "separatorTaskPageItem1";
                // 
                // addGroupTaskPageMenuItem
                // 
                this.addGroupTaskPageMenuItem.Name = "addGroupTaskPageMenuItem";
                this.addGroupTaskPageMenuItem.Size = new System.Drawing.Size(168, 22);
                this.addGroupTaskPageMenuItem.Text = "Add Group";
                // Adds a new group to this designer's page; the same handler backs the Add Group
                // verb.
                this.addGroupTaskPageMenuItem.Click += new System.EventHandler(this.AddGroupHandler);
                // 
                // deleteTaskPageMenuItem
                // 
                this.deleteTaskPageMenuItem.Name = "deleteTaskPageMenuItem";
                this.deleteTaskPageMenuItem.Size = new System.Drawing.Size(168, 22);
                this.deleteTaskPageMenuItem.Text = "Delete";
                this.deleteTaskPageMenuItem.Image = deleteTaskPageMenuItemBmp;
                // Delete runs the host's standard Delete command on the current selection; the
                // right click in WndProc selects the page before this menu is shown.
                this.deleteTaskPageMenuItem.Click += new System.EventHandler(this.DeleteSelected);
                // 
                // separatorTaskPageItem2
                // 
                this.separatorTaskPageItem2.Name = "separatorTaskPageItem2";
                // 
                // propertiesTaskPageMenuItem
                // 
                this.propertiesTaskPageMenuItem.Name = "propertiesTaskPageMenuItem";
                this.propertiesTaskPageMenuItem.Size = new System.Drawing.Size(168, 22);
                this.propertiesTaskPageMenuItem.Text = "Properties";
                this.propertiesTaskPageMenuItem.Image = propertiesTaskPageMenuItemBmp ;
                // Opens the property window for whatever is currently selected.
                this.propertiesTaskPageMenuItem.Click += new System.EventHandler(this.Properties_Click);
            }
        }

        /// <summary>
        /// Builds the group menu with the same layout as the page menu, except that its add item
        /// adds a task to the selected group instead of a group to the page.
        /// </summary>
        public void CreateTaskGroupContextMenu()
        {
            //
            // contextMenuStrip
            //
            this.contextTaskGroupMenuStrip = new System.Windows.Forms.ContextMenuStrip();
            this.viewCodeTaskGroupMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separatorTaskGroupItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.addTaskTaskGroupMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteTaskGroupMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separatorTaskGroupItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.propertiesTaskGroupMenuItem = new System.Windows.Forms.ToolStripMenuItem();

            // 
            // contextTaskGroupMenuStrip
            // 
            this.contextTaskGroupMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                                                                                                        this.viewCodeTaskGroupMenuItem,
                                                                                                        this.separatorTaskGroupItem1,
                                                                                                        this.addTaskTaskGroupMenuItem,
                                                                                                        this.deleteTaskGroupMenuItem,
                                                                                                        this.separatorTaskGroupItem2,
                                                                                                        this.propertiesTaskGroupMenuItem});
            this.contextTaskGroupMenuStrip.Name = "contextTaskGroupMenuStrip";
            this.contextTaskGroupMenuStrip.Size = new System.Drawing.Size(169, 246);
            //
            // Load resource images
            //
            System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();

            if (myAssembly != null)
            {
                System.Resources.ResourceManager rm = new System.Resources.ResourceManager("FenvaVo.Controls.TasksPane.Images", myAssembly);

                Bitmap viewCodeTaskGroupMenuItemBmp = rm.GetObject("view_code") as Bitmap;
                Bitmap propertiesTaskGroupMenuItemBmp = rm.GetObject("properties") as Bitmap;
                Bitmap deleteTaskGroupMenuItemBmp = rm.GetObject("delete") as Bitmap;
                deleteTaskGroupMenuItemBmp.MakeTransparent(Color.Magenta);

                // 
                // viewCodeTaskGroupMenuItem
                // 
                this.viewCodeTaskGroupMenuItem.Name = "viewCodeTaskGroupMenuItem";
                this.viewCodeTaskGroupMenuItem.Size = new System.Drawing.Size(168, 22);
                this.viewCodeTaskGroupMenuItem.Text = "View Code";
                this.viewCodeTaskGroupMenuItem.Image = viewCodeTaskGroupMenuItemBmp;
                this.viewCodeTaskGroupMenuItem.Click += new System.EventHandler(this.ViewCode_Click);
                // 
                // separatorTaskGroupItem1
                // 
                this.separatorTaskGroupItem1.Name = "separatorTaskGroupItem1";
                // 
                // addTaskTaskGroupMenuItem
                // 
                this.addTaskTaskGroupMenuItem.Name = "addTaskTaskGroupMenuItem";
                this.addTaskTaskGroupMenuItem.Size = new System.Drawing.Size(168, 22);
                this.addTaskTaskGroupMenuItem.Text = "Add Task";
                // AddTask needs the primary selection to be a TasksGroup; WndProc selects the
                // clicked group before showing this menu.
                this.addTaskTaskGroupMenuItem.Click += new System.EventHandler(this.AddTask);
                // 
                // deleteTaskGroupMenuItem
                // 
                this.deleteTaskGroupMenuItem.Name = "deleteTaskGroupMenuItem";
                this.deleteTaskGroupMenuItem.Size = new System.Drawing.Size(168, 22);
                this.deleteTaskGroupMenuItem.Text = "Delete";
                this.deleteTaskGroupMenuItem.Image = deleteTaskGroupMenuItemBmp;
                // For a group, the delete reaches OnComonentRemoving, which takes the group out of
                // the page's ItemCollection and lays out the page again.
                this.deleteTaskGroupMenuItem.Click += new System.EventHandler(this.DeleteSelected);
                // 
                // separatorTaskGroupItem2
                // 
                this.separatorTaskGroupItem2.Name = "separatorTaskGroupItem2";
                // 
                // propertiesTaskGroupMenuItem
                // 
                this.propertiesTaskGroupMenuItem.Name = "propertiesTaskGroupMenuItem";
                this.propertiesTaskGroupMenuItem.Size = new System.Drawing.Size(168, 22);
                this.propertiesTaskGroupMenuItem.Text = "Properties";
                this.propertiesTaskGroupMenuItem.Image = propertiesTaskGroupMenuItemBmp;
                this.propertiesTaskGroupMenuItem.Click += new System.EventHandler(this.Properties_Click);
            }
        }

        /// <summary>
        /// Builds the item menu. In place of an add command it has Select Parent Group, which moves
        /// the selection from the item to the group that holds it.
        /// </summary>
        public void CreateTaskItemContextMenu()
        {
            //
            // contextMenuStrip
            //
            this.contextTaskItemMenuStrip = new System.Windows.Forms.ContextMenuStrip();
            this.viewCodeTaskItemMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separatorTaskItemItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.selectParentTaskItemMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteTaskItemMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separatorTaskItemItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.propertiesTaskItemMenuItem = new System.Windows.Forms.ToolStripMenuItem();

            // 
            // contextTaskItemMenuStrip
            // 
            this.contextTaskItemMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                                                                                                        this.viewCodeTaskItemMenuItem,
                                                                                                        this.separatorTaskItemItem1,
                                                                                                        this.selectParentTaskItemMenuItem,
                                                                                                        this.deleteTaskItemMenuItem,
                                                                                                        this.separatorTaskItemItem2,
                                                                                                        this.propertiesTaskItemMenuItem});
            this.contextTaskItemMenuStrip.Name = "contextTaskItemMenuStrip";
            this.contextTaskItemMenuStrip.Size = new System.Drawing.Size(169, 246);
            //
            // Load resource images
            //
            System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();

            if (myAssembly != null)
            {
                System.Resources.ResourceManager rm = new System.Resources.ResourceManager("FenvaVo.Controls.TasksPane.Images", myAssembly);

                Bitmap viewCodeTaskItemMenuItemBmp = rm.GetObject("view_code") as Bitmap;
                Bitmap propertiesTaskItemMenuItemBmp = rm.GetObject("properties") as Bitmap;
                Bitmap deleteTaskItemMenuItemBmp = rm.GetObject("delete") as Bitmap;
                deleteTaskItemMenuItemBmp.MakeTransparent(Color.Magenta);

                // 
                // viewCodeTaskItemMenuItem
                // 
                this.viewCodeTaskItemMenuItem.Name = "viewCodeTaskItemMenuItem";
                this.viewCodeTaskItemMenuItem.Size = new System.Drawing.Size(168, 22);
                this.viewCodeTaskItemMenuItem.Text = "View Code";
                this.viewCodeTaskItemMenuItem.Image = viewCodeTaskItemMenuItemBmp;
                this.viewCodeTaskItemMenuItem.Click += new System.EventHandler(this.ViewCode_Click);
                // 
                // separatorTaskItemItem1
                // 
                this.separatorTaskItemItem1.Name = "separatorTaskItemItem1";
                // 
                // selectParentTaskItemMenuItem
                // 
                this.selectParentTaskItemMenuItem.Name = "selectParentTaskItemMenuItem";
                this.selectParentTaskItemMenuItem.Size = new System.Drawing.Size(168, 22);
                this.selectParentTaskItemMenuItem.Text = "Select Parent Group";
                // SelectTaskGroup reads the primary selection, which WndProc set to the
                // right-clicked item.
                this.selectParentTaskItemMenuItem.Click += new System.EventHandler(this.SelectTaskGroup);
                // 
                // deleteTaskItemMenuItem
                // 
                this.deleteTaskItemMenuItem.Name = "deleteTaskItemMenuItem";
                this.deleteTaskItemMenuItem.Size = new System.Drawing.Size(168, 22);
                this.deleteTaskItemMenuItem.Text = "Delete";
                this.deleteTaskItemMenuItem.Image = deleteTaskItemMenuItemBmp;
                this.deleteTaskItemMenuItem.Click += new System.EventHandler(this.DeleteSelected);
                // 
                // separatorTaskItemItem2
                // 
                this.separatorTaskItemItem2.Name = "separatorTaskItemItem2";
                // 
                // propertiesTaskItemMenuItem
                // 
                this.propertiesTaskItemMenuItem.Name = "propertiesTaskItemMenuItem";
                this.propertiesTaskItemMenuItem.Size = new System.Drawing.Size(168, 22);
                this.propertiesTaskItemMenuItem.Text = "Properties";
                this.propertiesTaskItemMenuItem.Image = propertiesTaskItemMenuItemBmp;
                this.propertiesTaskItemMenuItem.Click += new System.EventHandler(this.Properties_Click);
            }
        }

        /// <summary>
        /// Runs once, when the designer is attached to the page; it hooks the change service and
        /// builds the menus.
        /// </summary>
        public override void Initialize(System.ComponentModel.IComponent iComponent)
        {
            base.Initialize(iComponent);

            // Sets the shared design-mode flag used by the FenvaVo controls; this designer never
            // clears it.
            GlobalSettings.DesignMode = true;

            // This is the host-wide change service, so the two handlers below hear about adds and
            // removals of every component on the design surface, not only this page's children.
            System.ComponentModel.Design.IComponentChangeService cs = (GetService(typeof(System.ComponentModel.Design.IComponentChangeService))
                as System.ComponentModel.Design.IComponentChangeService);

            cs.ComponentRemoving += new ComponentEventHandler(this.OnComonentRemoving);
            cs.ComponentAdded += new ComponentEventHandler(this.OnComponentAdded);

            // The three menus must exist before WndProc can show them on a right click, so they
            // are built here rather than on demand.
            CreateTaskPageContextMenu();
            CreateTaskGroupContextMenu();
            CreateTaskItemContextMenu();
        }

        /// <summary>
        /// Turns mouse messages on the page into designer actions on the group or item under the
        /// cursor. Left button selects, right button selects and shows a menu, and double click
        /// binds an item's ExecuteCommand handler. Other messages go to the base designer.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
			if(Control is TasksPanePage)
			{ 
				TasksPanePage taskspanePage = Control as TasksPanePage;
				const int WM_LBUTTONDOWN = 0x0201;
				const int WM_LBUTTONUP = 0x0202;
				const int WM_RBUTTONDOWN = 0x0204;
				const int WM_RBUTTONUP = 0x0205;

				const int WM_LBUTTONDBLCLK = 0x0203;

				if(m.Msg == WM_LBUTTONDOWN || m.Msg == WM_LBUTTONUP)
				{

					// The low word of LParam is x and the high word is y, in client coordinates.
					// The short casts keep the sign, so 0x00320064 gives (100, 50) and a low word
					// of 0xFFF6 gives x = -10.
					short xPos = (short)m.LParam.ToInt32();  
					short yPos = (short)(m.LParam.ToInt32() >> 16);

					System.Drawing.Point point = new System.Drawing.Point(xPos, yPos);

					// Both lookups run, and the item is tested first below, so when the point hits
					// both an item and a group the item is the one selected.
					TaskItem taskitem = taskspanePage.TaskItemFromPoint(point);
					TasksGroup taskgroup = taskspanePage.TasksGroupFromPoint(point);

					// Neither was hit, so the click is on empty page area and is left to the base
					// designer's normal handling of the page.
					if(taskitem == null && taskgroup == null)
					{
						base.WndProc(ref m);
						return;
					}

					ISelectionService selectionService = 
						GetService(typeof(ISelectionService)) as ISelectionService;

					if (taskitem != null)
					{
						ArrayList selectedTaskItemComponents = new ArrayList();

						selectedTaskItemComponents.Add(taskitem);

						// The selection is replaced by just this item, so the property grid and
						// the menu commands work on it.
						selectionService.SetSelectedComponents(selectedTaskItemComponents);
						
						// DefWndProc passes the message to the control's own window procedure and
						// skips base.WndProc, so the base designer's mouse handling does not
						// replace the selection just made.
						this.DefWndProc(ref m);

						return;
					}

					if (taskgroup != null)
					{
						ArrayList selectedTaskGroupComponents = new ArrayList();

						selectedTaskGroupComponents.Add(taskgroup);

						selectionService.SetSelectedComponents(selectedTaskGroupComponents);
						
						this.DefWndProc(ref m);

						return;
					}
				}
				else if (m.Msg == WM_RBUTTONDOWN || m.Msg == WM_RBUTTONUP)
				{
					short xPos = (short)m.LParam.ToInt32();  
					short yPos = (short)(m.LParam.ToInt32() >> 16);

					System.Drawing.Point point = new System.Drawing.Point(xPos, yPos);

					TaskItem taskitem = taskspanePage.TaskItemFromPoint(point);
					TasksGroup taskgroup = taskspanePage.TasksGroupFromPoint(point);

					// Empty area: the page itself is selected and the page menu is shown.
					if(taskitem == null && taskgroup == null)
					{
						ISelectionService selectionService = 
							GetService(typeof(ISelectionService)) as ISelectionService;
						
						ArrayList selectedComponents = new ArrayList();

						selectedComponents.Add(Control);

						if (selectionService != null)
						{
							selectionService.SetSelectedComponents(selectedComponents);

							taskspanePage.Refresh();
						}

						// Control.MousePosition is in screen coordinates, which
						// ContextMenuStrip.Show(Point) expects; the client point decoded from
						// LParam would place the menu at the wrong spot.
						System.Drawing.Point cursorPosition = System.Windows.Forms.Control.MousePosition;

						contextTaskPageMenuStrip.Show(cursorPosition);

						return;
					}

					ISelectionService selSrv = 
						GetService(typeof(ISelectionService)) as ISelectionService;
					
					if (taskitem != null)
					{
						ArrayList selectedTaskItemComponents = new ArrayList();

						selectedTaskItemComponents.Add(taskitem);

						selSrv.SetSelectedComponents(selectedTaskItemComponents);

						// Refresh repaints the page synchronously, before the menu opens.
						taskspanePage.Refresh();

						System.Drawing.Point cursorPosition = System.Windows.Forms.Control.MousePosition;

						contextTaskItemMenuStrip.Show(cursorPosition);
						
						return;
					}

					if (taskgroup != null)
					{
						ArrayList selectedTaskGroupComponents = new ArrayList();

						selectedTaskGroupComponents.Add(taskgroup);

						selSrv.SetSelectedComponents(selectedTaskGroupComponents);

						taskspanePage.Refresh();

 						System.Drawing.Point cursorPosition = System.Windows.Forms.Control.MousePosition;

						contextTaskGroupMenuStrip.Show(cursorPosition);

						return;
					}
				}
				else if (m.Msg == WM_LBUTTONDBLCLK)
				{
					// Decoded the same way as for the button messages: low word x, high word y,
					// sign kept.
					short xPos = (short)m.LParam.ToInt32();  
					short yPos = (short)(m.LParam.ToInt32() >> 16);

					System.Drawing.Point point = new System.Drawing.Point(xPos, yPos);

					// Only task items react to a double click; a group or empty area just gets
					// default processing.
					TaskItem taskItem = taskspanePage.TaskItemFromPoint(point);

					if (taskItem != null)
					{
						IEventBindingService eventService = 
							GetService(typeof(IEventBindingService)) as IEventBindingService;

						// Binds or opens the item's ExecuteCommand handler in code; when there is
						// no binding service the call does nothing.
						AddOnExecuteCmdHandler(eventService, taskItem);
					}

					// Default processing runs whether or not an item was hit.
					DefWndProc(ref m);
				}
				else
				{
					// Every other message goes to the base designer unchanged.
					base.WndProc(ref m);
				}
			}
        }
        #endregion

        #region Class Properties
        /// <summary>
        /// Each read returns a new collection holding one verb, Add Group, which calls
        /// AddGroupHandler just as the page menu does.
        /// </summary>
        public override DesignerVerbCollection Verbs
        {
            get
            {
                m_Verbs = new DesignerVerbCollection();
                m_Verbs.Add(new DesignerVerb("Add Group", new EventHandler(this.AddGroupHandler)));
                return m_Verbs;
            }
        }

        /// <summary>
        /// A page inside a TasksPaneControl is shown as selected but gets only the Visible rule, so
        /// it has no move or resize grips; a page outside one keeps the base rules.
        /// </summary>
        public override SelectionRules SelectionRules
        {
            get
            {
                if (((Control as TasksPanePage).Parent as TasksPaneControl) != null)
                    return SelectionRules.Visible;
                else
                    return base.SelectionRules;
            }
        }
        #endregion

        #region Class Helper Methods
        /// <summary>
        /// Removes one entry from the property dictionary and ignores a name that is absent, so the
        /// list below can name properties that a given base does not expose.
        /// </summary>
        protected void ClearProperty(IDictionary properties, string propName)
        {
            if (properties.Contains(propName))
                properties.Remove(propName);
        }

        /// <summary>
        /// Runs after the base designer has filtered the page's properties, then hides these names
        /// from the property grid.
        /// </summary>
        protected override void PostFilterProperties(IDictionary properties)
        {
            base.PostFilterProperties(properties);
            ClearProperty(properties, "AlwaysSelectOnMouseUp");
            ClearProperty(properties, "DefaultObjectPadding");
            ClearProperty(properties, "ObjectArea");
            ClearProperty(properties, "ObjectAreaPadding");
            ClearProperty(properties, "ParentContainer");
            ClearProperty(properties, "PreferredObjectSize");
            ClearProperty(properties, "SizeToObjectArea");
            ClearProperty(properties, "Enabled");
            ClearProperty(properties, "ScrollChange");
        }

        /// <summary>
        /// Adds a task to the selected group by handing off to that group's own designer. It
        /// returns quietly when there is no selection service, when the primary selection is not a
        /// group, or when there is no host.
        /// </summary>
        protected void AddTask(object sender, EventArgs e)
        {
            ISelectionService selectionService = 
                GetService(typeof(ISelectionService)) as ISelectionService;

            if (selectionService == null)
                return;

            TasksGroup tasksGroup = selectionService.PrimarySelection as TasksGroup;

            if (tasksGroup == null)
                return;

            IDesignerHost host = 
                GetService(typeof(IDesignerHost)) 
                as IDesignerHost;

            if (host == null)
                return;

            TasksGroupDesigner tasksGroupDesigner = host.GetDesigner(tasksGroup) as TasksGroupDesigner;

            // The group designer does the actual creation; if the group's designer is of another
            // type, nothing happens.
            tasksGroupDesigner?.AddTaskHandler(this, new EventArgs());
        }

        /// <summary>
        /// Replaces a selected task item with the group that contains it, and ignores items that
        /// have no BaseGroup.
        /// </summary>
        protected void SelectTaskGroup(object sender, EventArgs e)
        {
            ISelectionService selectionService =
                GetService(typeof(ISelectionService)) as ISelectionService;

            if (selectionService == null)
                return;

            TaskItem taskItem = selectionService.PrimarySelection as TaskItem;

            if (taskItem == null)
                return;

            if (taskItem.BaseGroup == null)
                return;

            ArrayList nonTaskItemComponent = new ArrayList();

            nonTaskItemComponent.Add(taskItem.BaseGroup);

            selectionService.SetSelectedComponents(nonTaskItemComponent);

            // The page is invalidated so the highlight moves from the item to the group on the
            // next paint.
            if (taskItem.TasksPage != null)
                taskItem.TasksPage.Invalidate();
        }

        /// <summary>
        /// Creates a group through the designer host, links it to this page both through
        /// BaseTaskPage and through ItemCollection, then lays out the page again.
        /// </summary>
        protected void AddGroupHandler(object sender, EventArgs e)
        {
            try
            {
                TasksPanePage babaePage = Control as TasksPanePage;

                if (babaePage != null)
                {
                    IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;

                    // CreateComponent gives the group a site and a unique name in the host, which
                    // a plain constructor call would not.
                    TasksGroup tasksGroup = host.CreateComponent(typeof(TasksGroup)) as TasksGroup;

					tasksGroup.Text = "New Group!";

                    tasksGroup.BaseTaskPage = babaePage;

                    babaePage.ItemCollection.Add(tasksGroup);

                    // Layout runs after the add so the new group gets a position, and Refresh then
                    // repaints at once.
                    babaePage.AdjustLayout();

                    babaePage.Refresh();
                }
            }
            catch (Exception ex)
            {
                // A failure while creating or adding the group is shown in a message box rather
                // than thrown into the host.
                MessageBox.Show(ex.Message, "Exception");
            }
        }

        /// <summary>
        /// Runs for every component about to be removed from the design surface. In order, it moves
        /// the active page off a page being removed, destroys the groups on a removed page, and
        /// detaches a removed group from this designer's page.
        /// </summary>
        protected void OnComonentRemoving(Object sender, ComponentEventArgs e)
        {
            if (!(GetService(typeof(IDesignerHost)) is IDesignerHost host))
                return;

            //
            // The deleted component is a pane
            //
            if ((e?.Component as TasksPanePage) is TasksPanePage tpp
                && (tpp.Parent is TasksPaneControl tpc
                    && tpc.TasksActivePage is TasksPanePage tpcActive
                    && tpcActive.Equals(tpp)))
            {
                // Makes the first other non-null page active. With pages A, B and C and B active,
                // removing B makes A active; removing A while it is active makes B active. With no
                // other page, the active page is left as it is.
                for (int i = 0; i < tpc.ItemsCollection.Count; i++)
                {
                    TasksPanePage item = tpc.ItemsCollection[i];

                    if (item == null || item.Equals(tpp))
                        continue;

                    tpc.TasksActivePage = item;
                    break;
                }
            }

            //
            // Delete all components inside of the deleted page
            //
            if ((e?.Component as TasksPanePage) is TasksPanePage tppe)
            {
                // The count is read once, and index 0 is taken on every pass because each removal
                // shifts the remaining groups down. With 3 groups, the loop removes the first
                // group 3 times and empties the list.
                int c = tppe.ItemCollection.Count;

                if (c > 0)
                {
                    for (int i = 0; i < c; i++)
                    {
                        TasksGroup tg = tppe.ItemCollection[0] as TasksGroup;

                        if (tg != null)
                        {
                            tppe.ItemCollection.Remove(tg);
                            // DestroyComponent removes the group from the host, which raises
                            // ComponentRemoving again for the group itself.
                            host.DestroyComponent(tg);
                        }
                    }
                }
            }

            //
            // The deleted component is a group
            //
            TasksPanePage tpParent = Control as TasksPanePage;
            // Only the designer whose page holds the group acts here, since every page designer
            // receives this event.
            TasksGroup tpGroup = e.Component as TasksGroup;

            if (tpGroup != null && tpParent != null && tpParent.ItemCollection.Contains(tpGroup))
            {
                tpParent.ItemCollection.Remove(tpGroup);
                tpParent.AdjustLayout();
            }
        }

        /// <summary>
        /// Lays out and repaints this page when a group is added to the design surface after
        /// loading.
        /// </summary>
        protected void OnComponentAdded(Object sender, ComponentEventArgs e)
        {
            IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;

            // Adds that happen while the host is loading are skipped, so no layout runs for each
            // component as the form is read in.
            if (host == null || host.Loading)
                return;

            TasksPanePage bPage = Component as TasksPanePage;

            // A group added anywhere on the surface triggers this page's layout, not only a group
            // added to this page.
            if (e.Component is TasksGroup && bPage != null)
            {
                bPage.AdjustLayout();

                bPage.Invalidate();
            }
        }

        /// <summary>
        /// Opens the code editor through the event binding service; nothing happens without that
        /// service.
        /// </summary>
        protected void ViewCode_Click(object sender, EventArgs e)
        {
            IEventBindingService eventBindingService =
                GetService(typeof(IEventBindingService)) as IEventBindingService;

            if (eventBindingService == null)
                return;

            eventBindingService.ShowCode();
        }

        /// <summary>
        /// Runs the host's standard Delete command on the current selection, the same as pressing
        /// Delete on the design surface.
        /// </summary>
        protected void DeleteSelected(object sender, EventArgs e)
        {
            IMenuCommandService menuCommandService =
                GetService(typeof(IMenuCommandService)) as IMenuCommandService;

            if (menuCommandService == null)
                return;

            menuCommandService.GlobalInvoke(StandardCommands.Delete);
        }


        /// <summary>
        /// Runs the host's standard command that shows the property window for the current
        /// selection.
        /// </summary>
        protected void Properties_Click(object sender, EventArgs e)
        {
            IMenuCommandService menuCommandService =
                GetService(typeof(IMenuCommandService)) as IMenuCommandService;

            if (menuCommandService == null)
                return;

            menuCommandService.GlobalInvoke(StandardCommands.PropertiesWindow);
        }

		/// <summary>
		/// Binds the component's ExecuteCommand event to a handler named after the component and
		/// opens the code at that handler. It returns quietly when there is no binding service,
		/// when the component has no event of that name, or when the service gives no property for
		/// it.
		/// </summary>
		protected void AddOnExecuteCmdHandler(IEventBindingService enentService, IComponent component)
		{
			if(enentService != null)
			{
				EventDescriptorCollection events =	TypeDescriptor.GetEvents(component);
			
				if (events != null)
				{
					int i;
					EventDescriptor onExecuteCmdCollection =  null;

					// A linear scan for the event by exact, case-sensitive name; the first match
					// wins.
					for (i = 0; i < events.Count;  i++)
					{
						EventDescriptor eventItem = events[i];
						if (string.Compare(eventItem.Name, "ExecuteCommand") == 0)
						{
							onExecuteCmdCollection = eventItem;
							break;
						}							
					}

					if (onExecuteCmdCollection == null)
						return;

					// The value of the event property is the name of the bound handler method;
					// setting it to a new name has the binding service create that method.
					PropertyDescriptor onExecuteCmdProperty = enentService.GetEventProperty(onExecuteCmdCollection);
				
					if (onExecuteCmdProperty == null)
						return;

					string functionName;

					IReferenceService refService = GetService(typeof(IReferenceService)) as IReferenceService;
					TaskItem taskItem = component as TaskItem;
					// The name comes from the reference service, so it follows the component's
					// design-time name; an item named taskItem1 gets taskItem1_OnExecuteCommand.
					functionName = refService.GetName(taskItem) + "_OnExecuteCommand";

					// An existing binding is kept, so double-clicking an item that already has a
					// handler just opens that handler.
					if (onExecuteCmdProperty.GetValue(component) == null )
						onExecuteCmdProperty.SetValue(component, functionName);

					enentService.ShowCode(component, onExecuteCmdCollection);
				}
			}
		}
        #endregion
    }

    /// <summary>
    /// A list of toolbar buttons that tells each inserted button which toolbar owns it.
    /// </summary>
    public class TasksPaneToolbarButtonsCollection : CollectionWithEvents
    {
        #region Class Local Data Members
        /// <summary>
        /// The owning toolbar, fixed at construction and given to each button inserted through
        /// OnInsertComplete.
        /// </summary>
        TasksPaneToolBar m_toolBar;
        #endregion

        #region Class Constructor
        public TasksPaneToolbarButtonsCollection(TasksPaneToolBar toolbar)
        {
            m_toolBar = toolbar;
        }
        #endregion

        /// <summary>
        /// A read returns null for an entry that is not a TasksPaneToolbarButton, because of the as
        /// cast.
        /// </summary>
        public virtual TasksPaneToolbarButton this[int index]
        {
            get
            {
                return List[index] as TasksPaneToolbarButton;
            }
            set
            {
                List[index] = value;
            }
		}

        /// <summary>
        /// After the base completes the insert, a button gets this collection's toolbar as its
        /// ParentCommandBar; other object types are stored without this link.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);

            if (value is TasksPaneToolbarButton tptbVal)
                tptbVal.ParentCommandBar = m_toolBar;
        }

        /// <summary>
        /// Adds through the List wrapper, the path that raises OnInsertComplete above, and returns
        /// the index that List.Add reports.
        /// </summary>
        public override int Add(object value)
        {
            return List.Add(value);
        }
    }
}
