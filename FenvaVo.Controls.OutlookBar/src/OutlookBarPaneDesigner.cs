/*
 * Supplies design-time behaviour for an OutlookBarPane hosted in a Windows Forms designer.
 * Initialize gathers the host, selection and component-change services, hooks their events and
 * builds two context menus, and Dispose unhooks the same events. WndProc intercepts mouse messages
 * on the pane. A click on an OutlookBarItem selects that item instead of the pane, a right-click
 * shows the item or pane menu, and a double-click on an item binds and opens its ExecuteCommand
 * handler. The menu entries and the Add Item verb lead to handlers that create items through the
 * host, invoke the standard Delete and Properties commands, or open the code view.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using FenvaVo.Shared;
using FenvaVo.Controls.Shared;

namespace FenvaVo.Controls.OutlookBar
{
    /// <summary>
    /// Handlers read m_OutlookBarPane and the cached services without null checks, so they assume
    /// Initialize has already run.
    /// </summary>
    public class OutlookBarPaneDesigner : ControlDesigner
    {
        /// <summary>
        /// WndProc and OnSelectionChanged call this without checking for null, so the host must
        /// provide a selection service.
        /// </summary>
        private ISelectionService m_SelectionService;
        private IMenuCommandService m_MenuService;
        /// <summary>
        /// Used to create and destroy OutlookBarItem components so that they are sited on the
        /// design surface.
        /// </summary>
        private IDesignerHost m_DesignerHost;
        private DesignerVerbCollection m_Verbs;
        private OutlookBarPane m_OutlookBarPane;
        /// <summary>
        /// Shown on a right-click over empty pane area.
        /// </summary>
        private ContextMenuStrip contextOutlookPaneMenuStrip2;
        private ToolStripMenuItem viewCodeOutlookPaneMenuItem;
        private ToolStripSeparator separatorOutlookPaneItem1;
        private ToolStripMenuItem addItemOutlookPaneItem;
        private ToolStripMenuItem deleteOutlookPaneItem;
        private ToolStripSeparator separatorOutlookPaneItem2;
        private ToolStripMenuItem propertiesOutlookPaneItem;
        /// <summary>
        /// Shown on a right-click over an item; unlike the pane menu it has no Add Item entry.
        /// </summary>
        private ContextMenuStrip contextOutlookItemMenuStrip2;
        private ToolStripMenuItem viewCodeOutlookItemMenuItem;
        private ToolStripSeparator separatorOutlookItemMenuItem1;
        private ToolStripMenuItem deleteOutlookItemMenuItem;
        private ToolStripSeparator separatorOutlookItemMenuItem2;
        private ToolStripMenuItem propertiesOutlookItemMenuItem;

        /// <summary>
        /// base.Initialize must run first because it binds Control and Component and lets
        /// GetService answer from the component's site, which every later line relies on.
        /// </summary>
        public override void Initialize(IComponent iComponent)
        {
            base.Initialize(iComponent);

            // Sets a shared, process-wide flag rather than one tied to this pane.
            GlobalSettings.DesignMode = true;

            m_OutlookBarPane = Control as OutlookBarPane;

            m_DesignerHost = GetService(typeof(IDesignerHost)) as IDesignerHost;
            m_SelectionService = GetService(typeof(ISelectionService)) as ISelectionService;
            // Dispose removes this same handler.
            m_SelectionService.SelectionChanged += OnSelectionChanged;

            // Register to ComponentRemoving event
            IComponentChangeService changeService = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            // Raised for every component the host removes, not only this pane, so
            // OnComonentRemoving filters by type.
            changeService.ComponentRemoving += OnComonentRemoving;

            // Add ImageList Extender
            Shared.Design.DesignUtils.AddImageListExtender(m_DesignerHost);
            EnableDragDrop(true);

            // Both menus must exist before WndProc can show them on a right-click.
            CreateOutlookBarPaneContextMenu();
            CreateOutlookBarItemContextMenu();
        }
        /// <summary>
        /// Each handler is removed only if its service can still be found, so a missing service is
        /// skipped instead of throwing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_SelectionService != null)
                    m_SelectionService.SelectionChanged -= OnSelectionChanged;
                IComponentChangeService changeService = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                if (changeService != null)
                    changeService.ComponentRemoving -= OnComonentRemoving;
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Mouse messages carry client coordinates in LParam, with x in the low 16 bits and y in
        /// the high 16 bits. The short casts keep negative values: LParam 0x0014000A gives (10,
        /// 20), and a low word of 0xFFFE gives x = -2. Handled cases call DefWndProc or return
        /// early so that base.WndProc does not also act on them.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            try
            {
                OutlookBarPane pane = Control as OutlookBarPane;
                if (pane != null)
                {
                    Point ptScreen;
                    if (m.Msg == (int)User32Api.WindowMessage.WM_LBUTTONDOWN || m.Msg == (int)User32Api.WindowMessage.WM_LBUTTONUP)
                    {
                        short x = (short)m.LParam.ToInt32();
                        short y = (short)(m.LParam.ToInt32() >> 16);
                        Point ptLocal = new Point(x, y);

                        // A left press or release on an item selects that item alone and repaints
                        // the pane. A hit on blank area falls through to base.WndProc for the
                        // designer's normal handling.
                        OutlookBarItem item = pane.ObjectFromPoint(ptLocal) as OutlookBarItem;
                        if (item != null)
                        {
                            ArrayList selection = new ArrayList();
                            selection.Add(item);
                            m_SelectionService.SetSelectedComponents(selection);
                            pane.Invalidate();
                            // DefWndProc sends the message to the default window procedure instead
                            // of base.WndProc, so the designer's own mouse handling does not run
                            // for item hits.
                            DefWndProc(ref m);
                            return;
                        }
                    }
                    else if (m.Msg == (int)User32Api.WindowMessage.WM_MOUSEMOVE)
                    {
                        // Mouse moves are dropped entirely, and neither the designer nor the
                        // default window procedure sees them.
                        return;
                    }
                    else if (m.Msg == (int)User32Api.WindowMessage.WM_RBUTTONDOWN || m.Msg == (int)User32Api.WindowMessage.WM_RBUTTONUP)
                    {
                        // Both press and release select the item under the pointer, or the pane
                        // when no item is hit, and then show the matching menu at the screen
                        // cursor position. The message is never passed on.
                        short x = (short)m.LParam.ToInt32();
                        short y = (short)(m.LParam.ToInt32() >> 16);
                        Point ptLocal = new Point(x, y);

                        OutlookBarItem item = pane.ObjectFromPoint(ptLocal) as OutlookBarItem;
                        if (item != null)
                        {
                            ArrayList selection = new ArrayList();
                            selection.Add(item);
                            m_SelectionService.SetSelectedComponents(selection);
                            pane.Invalidate();
                            ptScreen = Control.MousePosition;
                            contextOutlookItemMenuStrip2.Show(ptScreen);
                        }
                        else
                        {
                            ArrayList selection = new ArrayList();
                            selection.Add(pane);
                            m_SelectionService.SetSelectedComponents(selection);
                            ptScreen = Control.MousePosition;
                            contextOutlookPaneMenuStrip2.Show(ptScreen);
                        }
                        return;
                    }
                    else if (m.Msg == (int)User32Api.WindowMessage.WM_LBUTTONDBLCLK)
                    {
                        // A double-click on an item binds its ExecuteCommand event and opens the
                        // code editor at the handler. On blank area the message falls through to
                        // base.WndProc.
                        short x = (short)m.LParam.ToInt32();
                        short y = (short)(m.LParam.ToInt32() >> 16);
                        Point ptLocal = new Point(x, y);

                        OutlookBarItem item = pane.ObjectFromPoint(ptLocal) as OutlookBarItem;
                        if (item != null)
                        {
                            IEventBindingService eventService = GetService(typeof(IEventBindingService)) as IEventBindingService;
                            AddOnExecuteCmdHandler(eventService, item);
                            DefWndProc(ref m);
                            return;
                        }
                    }

                    // Process message
                    base.WndProc(ref m);
                }
            }
            catch (Exception)
            {
            }
         }
        public OutlookBarPaneDesigner()
        {
        }
        #region Create menu item.

        /// <summary>
        /// Builds the pane menu in this order: View Code, a separator, Add Item, Delete, a
        /// separator and Properties. Delete and Properties act on the current selection, which
        /// WndProc sets to the pane just before showing this menu.
        /// </summary>
        public void CreateOutlookBarPaneContextMenu()
        {
            this.contextOutlookPaneMenuStrip2 = new System.Windows.Forms.ContextMenuStrip();
            this.viewCodeOutlookPaneMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separatorOutlookPaneItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.addItemOutlookPaneItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteOutlookPaneItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separatorOutlookPaneItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.propertiesOutlookPaneItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextOutlookPaneMenuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewCodeOutlookPaneMenuItem,
            this.separatorOutlookPaneItem1,
            this.addItemOutlookPaneItem,
            this.deleteOutlookPaneItem,
            this.separatorOutlookPaneItem2,
            this.propertiesOutlookPaneItem});
            this.contextOutlookPaneMenuStrip2.Name = "contextOutlookPaneMenuStrip2";
            this.contextOutlookPaneMenuStrip2.Size = new System.Drawing.Size(169, 246);
            this.viewCodeOutlookPaneMenuItem.Name = "viewCodeOutlookPaneMenuItem";
            this.viewCodeOutlookPaneMenuItem.Size = new System.Drawing.Size(168, 22);
            this.viewCodeOutlookPaneMenuItem.Text = "View Code";
            this.viewCodeOutlookPaneMenuItem.Click += new System.EventHandler(this.ViewCode_Click);
            this.separatorOutlookPaneItem1.Name = "separatorOutlookPaneItem1";
            this.addItemOutlookPaneItem.Name = "addItemOutlookPaneItem";
            this.addItemOutlookPaneItem.Size = new System.Drawing.Size(168, 22);
            this.addItemOutlookPaneItem.Text = "Add Item";
            this.addItemOutlookPaneItem.Click += new System.EventHandler(this.AddItemHandler);
            this.deleteOutlookPaneItem.Name = "deleteOutlookPaneItem";
            this.deleteOutlookPaneItem.Size = new System.Drawing.Size(168, 22);
            this.deleteOutlookPaneItem.Text = "Delete";
            this.deleteOutlookPaneItem.Click += new System.EventHandler(this.DeleteSelected);
            this.separatorOutlookPaneItem2.Name = "separatorOutlookPaneItem2";
            this.propertiesOutlookPaneItem.Name = "propertiesOutlookPaneItem";
            this.propertiesOutlookPaneItem.Size = new System.Drawing.Size(168, 22);
            this.propertiesOutlookPaneItem.Text = "Properties";
            this.propertiesOutlookPaneItem.Click += new System.EventHandler(this.Properties_Click);
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Builds the item menu with the same handlers as the pane menu but without Add Item.
        /// WndProc selects the clicked item first, so Delete and Properties apply to that item.
        /// </summary>
        public void CreateOutlookBarItemContextMenu()
        {
            this.contextOutlookItemMenuStrip2 = new System.Windows.Forms.ContextMenuStrip();
            this.viewCodeOutlookItemMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separatorOutlookItemMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.deleteOutlookItemMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separatorOutlookItemMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.propertiesOutlookItemMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextOutlookItemMenuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewCodeOutlookItemMenuItem,
            this.separatorOutlookItemMenuItem1,
            this.deleteOutlookItemMenuItem,
            this.separatorOutlookItemMenuItem2,
            this.propertiesOutlookItemMenuItem});
            this.contextOutlookItemMenuStrip2.Name = "contextOutlookItemMenuStrip2";
            this.contextOutlookItemMenuStrip2.Size = new System.Drawing.Size(169, 246);
            this.viewCodeOutlookItemMenuItem.Name = "viewCodeOutlookItemMenuItem";
            this.viewCodeOutlookItemMenuItem.Size = new System.Drawing.Size(168, 22);
            this.viewCodeOutlookItemMenuItem.Text = "View Code";
            this.viewCodeOutlookItemMenuItem.Click += new System.EventHandler(this.ViewCode_Click);
            this.separatorOutlookItemMenuItem1.Name = "separatorOutlookItemMenuItem1";
            this.deleteOutlookItemMenuItem.Name = "deleteOutlookItemMenuItem";
            this.deleteOutlookItemMenuItem.Size = new System.Drawing.Size(168, 22);
            this.deleteOutlookItemMenuItem.Text = "Delete";
            this.deleteOutlookItemMenuItem.Click += new System.EventHandler(this.DeleteSelected);
            this.separatorOutlookItemMenuItem2.Name = "separatorOutlookItemMenuItem2";
            this.propertiesOutlookItemMenuItem.Name = "propertiesOutlookItemMenuItem";
            this.propertiesOutlookItemMenuItem.Size = new System.Drawing.Size(168, 22);
            this.propertiesOutlookItemMenuItem.Text = "Properties";
            this.propertiesOutlookItemMenuItem.Click += new System.EventHandler(this.Properties_Click);
            GC.KeepAlive(this);
        }
        #endregion////Create menu item.

        /// <summary>
        /// Each read creates a fresh collection holding one Add Item verb, wired to the same
        /// AddItemHandler as the menu entry.
        /// </summary>
        public override DesignerVerbCollection Verbs
        {
            get
            {
                m_Verbs = new DesignerVerbCollection();
                m_Verbs.Add(new DesignerVerb("Add Item", new EventHandler(this.AddItemHandler)));

                GC.KeepAlive(this);
                return m_Verbs;
            }
        }
        // Disable resizing for internal pane
        public override SelectionRules SelectionRules
        {
            get
            {
                // Inside an OutlookBarControl the pane gets no grab handles and cannot be moved
                // either. Anywhere else it can be moved and sized on all four edges.
                if (m_OutlookBarPane.Parent is OutlookBarControl)
                {
                    GC.KeepAlive(this);
                    return SelectionRules.None;
                }
                else
                    return SelectionRules.Visible | SelectionRules.Moveable |
                           SelectionRules.TopSizeable | SelectionRules.BottomSizeable |
                           SelectionRules.LeftSizeable | SelectionRules.RightSizeable;
            }
        }
        /// <summary>
        /// Runs after the base filtering and drops the listed entries from the dictionary the
        /// property grid shows, so they cannot be edited for this pane. ClearProperty skips names
        /// that are not in the dictionary.
        /// </summary>
        protected override void PostFilterProperties(IDictionary properties)
        {
            base.PostFilterProperties(properties);

            ClearProperty(properties, "AllowDrop");
            ClearProperty(properties, "Enabled");
            ClearProperty(properties, "ImeMode");
            ClearProperty(properties, "BackColor");
            ClearProperty(properties, "BackgroundImage");
            ClearProperty(properties, "BackgroundImageLayout");
            ClearProperty(properties, "Cursor");
            ClearProperty(properties, "Font");
            ClearProperty(properties, "ForeColor");
            ClearProperty(properties, "RightToLeft");
            ClearProperty(properties, "UseWaitCursor");
            ClearProperty(properties, "CausesValidation");
            ClearProperty(properties, "IsDialogControl");
            ClearProperty(properties, "BorderStyle");
            ClearProperty(properties, "SizeToObjectArea");
            ClearProperty(properties, "ScrollChange");
            ClearProperty(properties, "AlwaysSelectOnMouseUp");

        }
        #region Helper functions
        protected void ClearProperty(IDictionary properties, string propName)
        {
            if (properties.Contains(propName))
            {
                properties.Remove(propName);
            }

            GC.KeepAlive(this);
        }
        #endregion////Helper functions

        #region Handlers
        /// <summary>
        /// Keeps the pane out of multi-selections: if it is selected along with anything else, the
        /// selection is replaced by the pane alone. That replacement raises SelectionChanged again,
        /// but the count is then 1 and nothing happens, so it does not loop.
        /// </summary>
        protected void OnSelectionChanged(object sender, EventArgs e)
        {
            OutlookBarPane pane = this.Component as OutlookBarPane;
            if (pane != null && m_SelectionService.GetComponentSelected(pane) && m_SelectionService.SelectionCount > 1)
            {
                ArrayList selection = new ArrayList();
                selection.Add(pane);
                m_SelectionService.SetSelectedComponents(selection);
            }

            GC.KeepAlive(this);
        }
        /// <summary>
        /// CreateComponent lets the host site and name the new item. AdjustLayout runs before
        /// Refresh so the synchronous repaint sees the new item's layout.
        /// </summary>
        protected void AddItemHandler(object sender, EventArgs e)
        {
            OutlookBarItem item = m_DesignerHost.CreateComponent(typeof(OutlookBarItem)) as OutlookBarItem;
            if (item != null)
            {
                m_OutlookBarPane.ItemCollection.Add(item);
                m_OutlookBarPane.AdjustLayout();
                m_OutlookBarPane.Refresh();
            }

            GC.KeepAlive(this);
        }
        /// <summary>
        /// Handles removal of any component in the host. When a pane is removed, its items are
        /// destroyed from the last index down. Each DestroyComponent raises this handler again for
        /// the item, and the second block takes it out of this designer's pane, so counting
        /// downward keeps the remaining indices valid. An item removed on its own is taken out only
        /// if this designer's pane holds it, and then the layout is recomputed.
        /// </summary>
        protected void OnComonentRemoving(object sender, ComponentEventArgs e)
        {
            OutlookBarPane pane = e.Component as OutlookBarPane;
            if (pane != null)
            {
                for (int i = pane.ItemCollection.Count - 1; i >= 0; i--)
                {
                    OutlookBarItem item = pane.ItemCollection[i] as OutlookBarItem;
                    if (item != null)
                    {
                        m_DesignerHost.DestroyComponent(item);
                    }
                }
            }

            OutlookBarItem barItem = e.Component as OutlookBarItem;
            if (barItem != null && m_OutlookBarPane.ItemCollection.Contains(barItem))
            {
                m_OutlookBarPane.ItemCollection.Remove(barItem);
                m_OutlookBarPane.AdjustLayout();
            }

            GC.KeepAlive(this);
        }
        /// <summary>
        /// Looks for the event named exactly ExecuteCommand and does nothing if it is missing or
        /// the binding service has no property for it. The handler name comes from the site name,
        /// so a site outlookBarItem1 gives outlookBarItem1_OnExecuteCommand. It is set only when no
        /// handler is bound, which keeps an existing one. The component must be a sited
        /// OutlookBarItem.
        /// </summary>
        protected void AddOnExecuteCmdHandler(IEventBindingService enentService, IComponent component)
        {
            if (enentService != null)
            {
                EventDescriptorCollection events = TypeDescriptor.GetEvents(component);
                if (events != null && events.Count > 0)
                {
                    EventDescriptor avEvent = null;
                    for (int i = 0; i < events.Count; i++)
                    {
                        EventDescriptor ev = events[i];
                        if (string.Compare(ev.Name, "ExecuteCommand") == 0)
                        {
                            avEvent = ev;
                            break;
                        }
                    }
                    
                    if (avEvent == null)
                    {
                        GC.KeepAlive(this);
                        return;
                    }

                    PropertyDescriptor propDesc = enentService.GetEventProperty(avEvent);
                    if (propDesc == null)
                    {
                        GC.KeepAlive(this);
                        return;
                    }

                    string strEventHandlerName = (component as OutlookBarItem).Site.Name + "_OnExecuteCommand";
                    if (propDesc.GetValue(component) == null)
                        propDesc.SetValue(component, strEventHandlerName);

                    enentService.ShowCode(component, avEvent);
                }
                else
                {
                    GC.KeepAlive(this);
                    return;
                }
            }

            GC.KeepAlive(this);
        }
        /// <summary>
        /// Opens the designed document's code view without pointing at a particular event, and does
        /// nothing when the service is absent.
        /// </summary>
        protected void ViewCode_Click(object sender, EventArgs e)
        {
            IEventBindingService es = GetService(typeof(IEventBindingService)) as IEventBindingService;
            if (es == null)
            {
                GC.KeepAlive(this);
            }
            else
            {
                es.ShowCode();

                GC.KeepAlive(this);
            }
        }
        /// <summary>
        /// Invokes the host's standard Delete command, which acts on the current selection rather
        /// than on a specific component.
        /// </summary>
        protected void DeleteSelected(object sender, EventArgs e)
        {
            IMenuCommandService menuService = GetService(typeof(IMenuCommandService)) as IMenuCommandService;
            if (menuService == null)
            {
                GC.KeepAlive(this);
            }
            else
            {
                menuService.GlobalInvoke(StandardCommands.Delete);

                GC.KeepAlive(this);
            }
        }
        /// <summary>
        /// Opens the properties window through the host's standard command, showing whatever
        /// WndProc selected before the menu appeared.
        /// </summary>
        protected void Properties_Click(object sender, EventArgs e)
        {
            IMenuCommandService menuService = GetService(typeof(IMenuCommandService)) as IMenuCommandService;
            if (menuService == null)
            {
                GC.KeepAlive(this);
            }
            else
            {
                menuService.GlobalInvoke(StandardCommands.PropertiesWindow);

                GC.KeepAlive(this);
            }
        }
        #endregion////Handlers
    }
}
