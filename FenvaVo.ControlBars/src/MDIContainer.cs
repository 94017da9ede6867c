namespace FenvaVo.ControlBars
{
    using FenvaVo.Controls.Shared;
    using FenvaVo.Controls.TabStrip;
    using FenvaVo.Forms;
    using FenvaVo.Shared;
    using FenvaVo.Shared.Localization;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Forms;

    // Class that maintains tabbed documents
    [ToolboxItem(false)]
    public partial class MDIContainer : System.Windows.Forms.Control, System.ComponentModel.INotifyPropertyChanged
    {
        private readonly TabStrip m_tabStrip;
        // Reference to child tabbed MDI document window
        private readonly MDIContainerDocArea m_pageArea;
        private System.Windows.Forms.Control m_mdiClient;
        // Reference to owner form
        private System.Windows.Forms.Form m_parentForm;
        private MdiTabsOptions m_tabOptions;
        // Flag object have own or global MDI tabs options object
        private bool m_localOptions;
        // true if this is active pane
        private bool m_active;

        public static int MdiTabCloseID = 0;
        public static int MdiTabCloseAllButThisID = 1;

        // Event raised when tab will be closing
        public event MdiTabCloseEventHandler MdiTabClosing;

        protected void raise_MdiTabClosing(object value0, MdiTabCloseEventArgs value1)
        {
            MdiTabClosing?.Invoke(value0, value1);
        }
        // Event raised when tab will be closed
        public event MdiTabCloseEventHandler MdiTabClosed;

        protected void raise_MdiTabClosed(object value0, MdiTabCloseEventArgs value1)
        {
            MdiTabClosed?.Invoke(value0, value1);
        }
        // This function is called when control is disposed
        private void ReleaseResources()
        {
            // Only locally owned options are disposed; shared options returned by the layout
            // controller belong to someone else.
            if (m_localOptions)
            {
                if (m_tabOptions != null)
                {
                    m_tabOptions.Dispose();
                }
            }
            // Handlers are removed so the tab strip and the global notifier keep no reference to a
            // disposed container.
            m_tabStrip.CommandPanel.ExecuteCommand -= new ExecuteCommandEventHandler(OnCommandPanelExecuteCommand);
            m_tabStrip.TabCollection.CollectionChanged -= new CollectionChangedHandler(OnTabCollectionChanged);
            m_tabStrip.MouseUp -= new MouseEventHandler(OnTabStripMouseUp);
            GlobalNotifier.GetInstance().VisualManagerChanged -= new EventHandler(OnVisualManagerChanged);
            // Called once after unsubscribing so visuals are refreshed one last time through the
            // parameterless overload.
            OnVisualManagerChanged();
        }

        // Properties
        // Return tab collection
        public TabItemCollection TabbedDocuments
        {
            get
            {
                return m_tabStrip.TabCollection;
            }
        }
        // Return tab panel object
        public TabStrip TabStripControl
        {
            get
            {
                return m_tabStrip;
            }
        }
        // Set/Get if this tabs group is active
        public bool Active
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_active;
            }
            set
            {
                // Setting the same value again raises no PropertyChanged event.
                if (m_active != value)
                {
                    // The active group is shown by a bold selected tab title.
                    m_tabStrip.ActiveTabBold = value;
                    m_active = value;
                    PropertyChangedEventArgs args = new PropertyChangedEventArgs("Active");
                    OnPropertyChanged(args);
                }
            }
        }
        // Return this group active docking pane
        public DockingPane ActiveDockingPane
        {
            get
            {
                MdiChildForm form;
                TabItem item;

                item = m_tabStrip.SelectedTabItem;
                if (item != null)
                {
                    // Tabs hosting something other than an MdiChildForm yield no docking pane.
                    form = item.RelatedControl as MdiChildForm;
                    if (form != null)
                    {
                        return form.GetEmbeddedDockingPane();
                    }
                }
                return null;
            }
            set
            {
            }
        }
        // Return this group active MDI form
        public MdiChildForm ActiveMdiForm
        {
            get
            {
                TabItem item;

                item = m_tabStrip.SelectedTabItem;
                if (item != null)
                {
                    return item.RelatedControl as MdiChildForm;
                }
                return null;
            }
            set
            {
            }
        }
        // Return this group MDI tabs options
        public MdiTabsOptions MdiTabsSettings
        {
            get
            {
                // Local options win; otherwise the options registered for the owner form are used,
                // and the cast yields null if they are of another type.
                if (m_localOptions)
                {
                    return m_tabOptions;
                }
                return LayoutController.GetInstance().GetMdiTabsOptions(m_parentForm) as MdiTabsOptions;
            }
        }
        // This function will be called when new control will be loaded
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // Combined with UserPaint and double buffering, painting happens only in WM_PAINT from
            // an off-screen buffer, which reduces flicker.
            SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true);
            SetStyle(System.Windows.Forms.ControlStyles.DoubleBuffer, true);
        }
        // This function is called when control size will be changed
        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);
            AdjustLayout();
            // A size that comes late (under Mono) after the MDI area laid this group out: the area
            // lays it out again.
            if (Parent is MDIClientArea && Parent.ClientSize != Size)
            {
                ((MDIClientArea)Parent).AdjustLayout();
            }
        }
        // This function is called when the page this group is on is shown or hidden
        protected override void OnParentVisibleChanged(System.EventArgs e)
        {
            TabItem item;

            base.OnParentVisibleChanged(e);
            // Documents opened while the page was hidden left no tab selected: the active (or
            // last) document's tab is selected, so its document shows.
            if (Visible && m_tabStrip.SelectedTabItem == null && m_tabStrip.TabCollection.Count > 0)
            {
                item = m_parentForm == null || m_parentForm.ActiveMdiChild == null ? null : m_tabStrip.TabCollection[m_parentForm.ActiveMdiChild];
                if (item == null)
                {
                    item = m_tabStrip.TabCollection[m_tabStrip.TabCollection.Count - 1];
                }
                item.Selected = true;
            }
        }
        // This function is called when visual manager will be changed
        private void OnVisualManagerChanged(object sender, System.EventArgs e)
        {
            OnVisualManagerChanged();
        }
        // Function is called before MDI tab will be closed
        protected virtual void OnMdiTabClosing(MdiTabCloseEventArgs e)
        {
            raise_MdiTabClosing(this, e);
        }
        // Function is called when MDI window is closed and tab removed
        protected virtual void OnMdiTabClosed(MdiTabCloseEventArgs e)
        {
            raise_MdiTabClosed(this, e);
        }
        // Adjust bounds of the tab strip
        public virtual void AdjustLayout()
        {
            Rectangle bounds;

            // The strip computes its own size first, since the document area is derived from its
            // height or width.
            m_tabStrip.AdjustLayout();
            bounds = ClientRectangle;
            // The document area takes the client rectangle minus the strip on its docked side. For
            // example, a 400 high client with a 24 high top strip gives an area at Y 24, height
            // 376. Other dock styles leave the full rectangle.
            switch (m_tabStrip.Dock)
            {
                case DockStyle.Top:
                    bounds.Y = m_tabStrip.Height + bounds.Y;
                    bounds.Height = bounds.Height - m_tabStrip.Height;
                    break;
                case DockStyle.Bottom:
                    bounds.Height = bounds.Height - m_tabStrip.Height;
                    break;
                case DockStyle.Left:
                    bounds.X = m_tabStrip.Width + bounds.X;
                    bounds.Width = bounds.Width - m_tabStrip.Width;
                    break;
                case DockStyle.Right:
                    bounds.Width = bounds.Width - m_tabStrip.Width;
                    break;
            }
            m_pageArea.Bounds = bounds;
            if (m_mdiClient != null)
            {
                // The MdiClient that keeps the documents (under Mono) lies over the page area.
                for (System.Windows.Forms.Control control = this; control != null && control != m_mdiClient.Parent; control = control.Parent)
                {
                    bounds.Offset(control.Location);
                }
                m_mdiClient.Bounds = bounds;
                // Mono's form sends its MdiClient to the back whenever a control (a new docking site)
                // is added to it: the MdiClient goes back over the MDI area.
                int areaIndex = m_mdiClient.Parent.Controls.GetChildIndex(Parent);
                if (m_mdiClient.Parent.Controls.GetChildIndex(m_mdiClient) > areaIndex)
                {
                    m_mdiClient.Parent.Controls.SetChildIndex(m_mdiClient, areaIndex);
                }
            }
            m_tabStrip.Refresh();
        }
        // Return tab item by title name
        public TabItem FindTabItemByName(string value)
        {
            // The lookup uses the collection's string indexer, so matching rules are those of
            // TabItemCollection.
            return m_tabStrip.TabCollection[value];
        }
        // Close MDI tab and form related to it
        public void CloseTab(MdiChildForm form)
        {
            TabItem item;

            // The form indexer finds the tab whose document is this form; if none is found,
            // CloseTab receives null and does nothing.
            item = m_tabStrip.TabCollection[form];
            CloseTab(item);
        }
        // Close MDI tab and form related to it
        public void CloseTab(TabItem item)
        {
            MdiTabCloseEventArgs closingArgs;
            MdiTabCloseEventArgs closedArgs;
            MdiChildForm form;
            DockingPane pane;

            // A null item, such as no selected tab or no tab found for a form, makes the call do
            // nothing.
            if (item != null)
            {
                closingArgs = new MdiTabCloseEventArgs(item);
                // Listeners can set Cancel here to veto the close; nothing is closed or disposed
                // before this point.
                OnMdiTabClosing(closingArgs);
                if (closingArgs.Cancel)
                {
                    return;
                }
                form = item.RelatedControl as MdiChildForm;
                if (form != null)
                {
                    pane = form.GetEmbeddedDockingPane();
                    if (pane != null)
                    {
                        // A pane that refuses closing stops the whole close quietly, after
                        // MdiTabClosing has already been raised and not cancelled.
                        if (pane.CanClose == false)
                        {
                            return;
                        }
                        pane.Close();
                        // Returns before MdiTabClosed is raised, so a tab hosting a docking pane
                        // never gets the closed notification from this method.
                        return;
                    }
                    else
                    {
                        form.Close();
                    }
                }
                // A fresh args object is used for the closed notification, so a Cancel set during
                // closing does not carry over.
                closedArgs = new MdiTabCloseEventArgs(item);
                OnMdiTabClosed(closedArgs);
            }
        }
        // Close all MDI windows besides given one
        public void CloseAllBut(TabItem exclude)
        {
            int index;
            TabItem item;
            ArrayList items;

            // Targets are copied first because closing a tab can remove it from the collection,
            // which would shift the indexes of a live loop and skip tabs.
            items = new ArrayList();
            for (index = 0; index < m_tabStrip.TabCollection.Count; index++)
            {
                item = m_tabStrip.TabCollection[index];
                // Items are compared by reference; with a null exclude, every tab is closed.
                if (item != exclude)
                {
                    items.Add(item);
                }
            }
            // Each CloseTab raises its own closing event, so a listener can cancel some tabs while
            // the rest still close.
            for (index = 0; index < items.Count; index++)
            {
                item = items[index] as TabItem;
                CloseTab(item);
            }
        }
        // Raise PropertyChanged event
        public virtual event PropertyChangedEventHandler PropertyChanged;

        protected virtual void raise_PropertyChanged(object value0, PropertyChangedEventArgs value1)
        {
            PropertyChanged?.Invoke(value0, value1);
        }
        public virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            raise_PropertyChanged(this, e);
        }
        // This method is called when tab collection was changed
        private void OnTabCollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
        {
            byte visible;
            TabItem item;
            // Control on visible items property
            int visibleCount;

            if (e.Action == System.ComponentModel.CollectionChangeAction.Add)
            {
                System.Windows.Forms.Form form;

                item = e.Element as TabItem;
                if (((item != null) && (item.RelatedControl != null)))
                {
                    // The document is moved into the page area and filled, so it always occupies
                    // the space AdjustLayout leaves beside the tab strip.
                    // A document form that is still a top-level window (an MDI child under Mono,
                    // which cannot leave its MdiClient) stays where it is; its MdiClient, which the
                    // MDI area hides, is shown over the page area instead (AdjustLayout places it),
                    // with the documents maximized in it, so that a document is visible once shown
                    // and its tab, which follows that, is selected.
                    form = item.RelatedControl as System.Windows.Forms.Form;
                    if (form == null || !form.TopLevel)
                    {
                        item.RelatedControl.Parent = m_pageArea;
                        item.RelatedControl.Dock = System.Windows.Forms.DockStyle.Fill;
                    }
                    else if (form.IsMdiChild)
                    {
                        m_mdiClient = form.Parent;
                        m_mdiClient.Dock = System.Windows.Forms.DockStyle.None;
                        m_mdiClient.BringToFront();
                        m_mdiClient.Visible = true;
                        form.WindowState = System.Windows.Forms.FormWindowState.Maximized;
                    }
                    item.RelatedControl.GotFocus += new System.EventHandler(OnTabbedDocumentGotFocus);
                    item.RelatedControl.Disposed += new System.EventHandler(OnTabbedDocumentDisposed);
                    item.RelatedControl.VisibleChanged += new System.EventHandler(OnTabbedDocumentVisibleChanged);
                    // Set activation event
                    form = item.RelatedControl as System.Windows.Forms.Form;
                    if (form != null)
                    {
                        // Forms also report activation, which can happen without the control
                        // receiving focus; both routes lead to the same window list handler.
                        form.Activated += new System.EventHandler(OnTabbedDocumentGotFocus);
                    }
                    AdjustLayout();
                }
            }
            // Runs for every kind of change, not just additions, so the control hides itself
            // whenever no visible tab remains and shows itself again when one appears.
            visibleCount = m_tabStrip.TabCollection.GetNumberOfVisibleItems();
            if (visibleCount > 0)
            {
                visible = 1;
            }
            else
            {
                visible = 0;
            }
            Visible = visible != 0;
        }
        // Called when tabbed document gets focus
        private void OnTabbedDocumentGotFocus(object sender, System.EventArgs e)
        {
            MdiChildForm form;

            form = sender as MdiChildForm;
            if (form != null)
            {
                form.InsertToWindowList();
            }
        }
        // Called when tabbed document gets destroyed
        private void OnTabbedDocumentDisposed(object sender, System.EventArgs e)
        {
        }
        // Called when tab item visible state change
        private void OnTabbedDocumentVisibleChanged(object sender, System.EventArgs e)
        {
        }
        // Mouse events handler
        private void OnTabStripMouseUp(object sender, MouseEventArgs e)
        {
            // Tab clicks are ignored while toolbars are being customized, so neither close nor the
            // context menu fires then.
            if (CommandBar.IsCustomizeMode())
            {
                return;
            }
            if (e.Button == MouseButtons.Left)
            {
                // Get mouse position
                Point clickPoint = new Point(e.X, e.Y);
                // Get tab item and check if it was clicked close icon
                if (m_tabStrip.IsPointInCloseButton(clickPoint))
                {
                    Point itemPoint = new Point(e.X, e.Y);
                    TabItem clickedItem = m_tabStrip.TabItemFromPoint(itemPoint);
                    // Close given tab
                    CloseTab(clickedItem);
                    return;
                }
            }
            if (e.Button == MouseButtons.Right)
            {
                // Get MDI tabs options
                MdiTabsOptions options = MdiTabsSettings;
                // Mouse position
                Point screenPoint = new Point(e.X, e.Y);
                screenPoint = m_tabStrip.PointToScreen(screenPoint);
                // Get mouse position
                Point itemPoint = new Point(e.X, e.Y);
                TabItem clickedItem = m_tabStrip.TabItemFromPoint(itemPoint);
                // The placeholder new tab has no document, so it gets no context menu.
                if (clickedItem != null && clickedItem.IsNewTab)
                {
                    return;
                }
                // Get MDI form related to TabItem and its docking pane
                MdiChildForm form = null;
                DockingPane pane = null;
                // The menu acts on the selected tab, not on the tab under the pointer; the pointer
                // only decides the screen position and the new tab check.
                TabItem selectedItem = m_tabStrip.SelectedTabItem;
                if (selectedItem != null)
                {
                    form = selectedItem.RelatedControl as MdiChildForm;
                    if (form != null)
                    {
                        pane = form.GetEmbeddedDockingPane();
                    }
                }
                MdiTabsContextMenuEventArgs menuArgs = new MdiTabsContextMenuEventArgs(screenPoint, form, pane, this);
                // Handlers may set Handled to suppress the built-in menu, unless the options ask
                // to show it anyway.
                options?.Fire_MdiTabsContextMenu(menuArgs);
                if (!menuArgs.Handled || options == null || options.ShowDefaultContextMenu)
                {
                    // Get thread current culture
                    CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                    // Create popup menu
                    PopupMenuBar popupMenu = new PopupMenuBar();
                    // Context menu items
                    ToolbarMenuButton closeButton;
                    ToolbarMenuButton menuButton;

                    // Add close button
                    closeButton = new ToolbarMenuButton();
                    // Initialize item
                    closeButton.ID = 0;
                    // Localize string
                    closeButton.Text = LocalizeManager.GetResourceString("ID_CTRLBARS_MDI_CLOSE_BTN", culture);
                    // Set explicit disposing flag
                    closeButton.ExplicitDispose = true;
                    // Set handler
                    closeButton.ExecuteCommand += new ExecuteCommandEventHandler(OnContextMenuExecuteCommand);
                    // Add "Close" to the popup menu
                    popupMenu.InsertButton(-1, closeButton);

                    menuButton = new ToolbarMenuButton();
                    menuButton.ID = 1;
                    menuButton.ExplicitDispose = true;
                    menuButton.Text = LocalizeManager.GetResourceString("ID_CTRLBARS_MDI_CLOSEALL_BTN", culture);
                    menuButton.ExecuteCommand += new ExecuteCommandEventHandler(OnContextMenuExecuteCommand);
                    popupMenu.InsertButton(-1, menuButton);

                    // Get access to DockingPane context menu to fill it with window position items
                    if (pane != null)
                    {
                        // Add delimiter
                        menuButton = new ToolbarMenuButton();
                        menuButton.IsSeparator = true;
                        menuButton.ExplicitDispose = true;
                        popupMenu.InsertButton(-1, menuButton);
                        // Fill popup window position menu
                        pane.OnFillWindowPositionMenu(popupMenu);
                    }
                    // Context menu processing
                    popupMenu.Context = this;
                    // Show popup menu
                    if (!popupMenu.TrackPopupMenu(screenPoint, m_parentForm, LayoutController.GetInstance().GetCommandBarMananger(m_parentForm) as CommandBarManager)
                        && !popupMenu.IsDisposed && !popupMenu.Disposing && popupMenu != null)
                    {
                        // Release memory allocated for popup menu items
                        popupMenu.Dispose();
                    }
                }
            }
        }
        // Method called when one of MDI Tabs commands executed
        private void OnContextMenuExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            // Handle command
            switch (e.CommandID)
            {
                // Both commands act on whichever tab is selected when the command runs.
                case 0:
                    CloseTab(m_tabStrip.SelectedTabItem);
                    break;
                case 1:
                    CloseAllBut(m_tabStrip.SelectedTabItem);
                    break;
            }
        }
        // Method executed when command hosted in control panel executed
        private void OnCommandPanelExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            CommandButton button = e.CommandObject as CommandButton;
            if (button == null)
            {
                return;
            }
            // Only the close image button in the command panel closes a tab; other buttons are
            // ignored.
            if (button.InternalImageID == IMAGES_IDS.Close)
            {
                // Close tab associated with this command panel
                CloseTab(m_tabStrip.SelectedTabItem);
            }
        }
        // This function will be called when dock alignment will be changed
        private void OnTabStripDockAlignmentChanged(object sender, System.EventArgs e)
        {
            AdjustLayout();
        }
        /// <summary>
        /// Lets this method observe corrupted state exceptions, which the runtime does not
        /// otherwise deliver to managed code.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                // The nested finally blocks ensure the base control, page area and tab strip are
                // still disposed if an earlier step throws.
                try
                {
                    ReleaseResources();
                }
                finally
                {
                    try
                    {
                        base.Dispose(true);
                    }
                    finally
                    {
                        try
                        {
                            // Child controls are disposed after the base control, in the order
                            // page area then tab strip.
                            m_pageArea.Dispose();
                        }
                        finally
                        {
                            m_tabStrip.Dispose();
                        }
                    }
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
    /// <summary>
    /// Cancellable arguments for a docking pane close; setting Cancel lets a handler veto it.
    /// </summary>
    public class CloseDockingPaneEventArgs : System.ComponentModel.CancelEventArgs, System.IDisposable
    {
        // Read-only view on docking pane
        private DockingPane m_pane;

        // Class standard constructor
        public CloseDockingPaneEventArgs(DockingPane pane)
        {
            m_pane = pane;
        }

        private void ReleaseResources()
        {
        }
        // View on DockingPane
        public DockingPane Pane
        {
            get
            {
                return m_pane;
            }
        }
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                ReleaseResources();
            }
        }
        /// <summary>
        /// Suppresses finalization even though the class defines no finalizer, following the
        /// standard dispose pattern.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
    /// <summary>
    /// Describes a docking move: the pane moved, the pane it was moved to, and the pane it was
    /// added to as a tab.
    /// </summary>
    public class DockEventArgs : System.EventArgs, System.IDisposable
    {
        private DockingPane m_orgPane;
        private DockingPane m_targetPane;
        private DockingPane m_tabbedPane;

        // Class standard constructor
        public DockEventArgs(DockingPane orgPane, DockingPane targetPane, DockingPane tabbedPane)
        {
            m_orgPane = orgPane;
            m_targetPane = targetPane;
            m_tabbedPane = tabbedPane;
        }

        private void ReleaseResources()
        {
        }
        // Returns original docking pane
        public DockingPane OriginalPane
        {
            get
            {
                return m_orgPane;
            }
        }
        // Returns pane to which original pane was moved
        public DockingPane TargetPane
        {
            get
            {
                return m_targetPane;
            }
        }
        // Return pane to which original pane was added as a tab
        public DockingPane TabbedPane
        {
            get
            {
                return m_tabbedPane;
            }
        }
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                ReleaseResources();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
