/*
 * Design-time support for the mini panel. Its verb list is rebuilt on every read and offers these
 * actions: add a button, a menu button or a text item through the designer host, delete the
 * button, show or hide the title, and switch the mode. Almost every action ends the same way: it
 * lays out the panel, lays out the parent smart panel if there is one, and then resets the
 * selection to the panel. A handler registered in Initialize keeps the panel's button and item
 * list in step with components the host removes, and destroys a removed panel's items and child
 * controls. WndProc hit-tests text items so a click on one selects it, and property filtering
 * hides the scrolling and context menu properties.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

using FenvaVo.Shared;
using FenvaVo.ControlBars;

namespace FenvaVo.Controls.BackstageView
{
    /// <summary>
    /// Designer for BackstageMiniPanel that offers add, delete, title and mode verbs and removes
    /// the panel's child components when the panel is deleted.
    /// </summary>
    public class BackstageMiniPanelDesigner : ParentControlDesigner
    {
        /// <summary>
        /// Replaced by a new collection on every read of Verbs, so it holds only the most recently
        /// built verb list.
        /// </summary>
        protected System.ComponentModel.Design.DesignerVerbCollection m_Verbs;
        /// <summary>
        /// Fetched once in Initialize and used by every verb handler and by WndProc, so Initialize
        /// must have run before any of them is called.
        /// </summary>
        protected System.ComponentModel.Design.IDesignerHost m_DesignerHost;
        protected System.ComponentModel.Design.ISelectionService m_selService;
        public BackstageMiniPanelDesigner()
            : base()
        {
        }
        /// <summary>
        /// The base call comes first because it attaches the component, and GetService resolves
        /// services through that component's site.
        /// </summary>
        public override void Initialize(IComponent iComponent)
        {
            base.Initialize(iComponent);
            m_DesignerHost = (IDesignerHost)(GetService(typeof(System.ComponentModel.Design.IDesignerHost)));
            m_selService = (ISelectionService)(GetService(typeof(System.ComponentModel.Design.ISelectionService)));
            // 获得一个组件更改服务，用来注册设计器到组件更改事件的通知消息。
            IComponentChangeService iService = (IComponentChangeService)(GetService(typeof(System.ComponentModel.Design.IComponentChangeService)));
            // Each mini panel designer adds its own handler, so one removal reaches the handler of
            // every mini panel on the design surface.
            iService.ComponentRemoving += new ComponentEventHandler(this.OnComonentRemoving);
        }
        /// <summary>
        /// Outside a smart panel the panel keeps the ordinary parent-control sizing rules.
        /// </summary>
        public override SelectionRules SelectionRules
        {
            get
            {
                BackstageMiniPanel miniPanel = this.Control as BackstageMiniPanel;
                if (miniPanel == null)
                    return SelectionRules.None;
                // Inside a smart panel the height comes from the content, so only an empty panel
                // can be resized from the bottom edge.
                if (miniPanel.Parent is BackstageSmartPanel)
                {
                    // Example: a panel with no command button and zero items gets BottomSizeable.
                    // Adding either a button or a text item turns resizing off.
                    if(miniPanel.CommandButton ==null && miniPanel.Items.Count <= 0)
                        return SelectionRules.BottomSizeable;
                   else
                        return SelectionRules.None;
                }
                return base.SelectionRules;
            }
        }
        /// <summary>
        /// Verb visibility, traced: in Default mode with no button the verbs are Add Button, Add
        /// Menu Button, Add Text, Show Title and Custom Mode.
        /// </summary>
        public override System.ComponentModel.Design.DesignerVerbCollection Verbs
        {
            get
            {
                // The verb list is rebuilt on each read, so the verbs follow the panel's current
                // CommandButton, ShowTitle and Mode.
                m_Verbs = new System.ComponentModel.Design.DesignerVerbCollection();
                BackstageMiniPanel mPanel = this.Control as BackstageMiniPanel;
                if (mPanel == null)
                    return m_Verbs;
                // A panel holds at most one command button, so the add verbs and the delete verb
                // exclude each other.
                if (mPanel.CommandButton == null)
                {
                    m_Verbs.Add(new DesignerVerb("Add Button", new EventHandler(this.AddButtonVerb)));
                    m_Verbs.Add(new DesignerVerb("Add Menu Button", new EventHandler(this.AddMenuButtonVerb)));
                }
                else
                    m_Verbs.Add(new DesignerVerb("Delete Button", new EventHandler(this.DeleteButtonVerb)));

                // Add Text is offered in every mode, even though only the Default layout positions
                // text items.
                m_Verbs.Add(new DesignerVerb("Add Text", new EventHandler(this.AddTextVerb)));

                if (mPanel.ShowTitle == true)
                    m_Verbs.Add(new DesignerVerb("Hide Title", new EventHandler(this.HideTitleVerb)));
                else
                    m_Verbs.Add(new DesignerVerb("Show Title", new EventHandler(this.ShowTitleVerb)));

                // In List mode both Default Mode and Custom Mode appear. In Custom mode only
                // Default Mode appears. In Default mode only Custom Mode appears.
                if (mPanel.Mode != PanelMode.Default)
                    m_Verbs.Add(new DesignerVerb("Default Mode", new EventHandler(this.SetDefaultMode)));
                // SetListMode exists, but no verb is offered for it here.
                if (mPanel.Mode != PanelMode.Custom)
                    m_Verbs.Add(new DesignerVerb("Custom Mode", new EventHandler(this.SetCustomMode)));

                return m_Verbs;
            }
        }

        /// <summary>
        /// Creates a BackstageButton through the host and hands it to the panel, which keeps only
        /// its first button. The panel and then its smart-panel parent are laid out, with no
        /// selection reset.
        /// </summary>
        public void AddButton()
        {
            BackstageMiniPanel miniPanel = this.Control as BackstageMiniPanel;
            if (miniPanel != null)
            {
                BackstageButton newButton = m_DesignerHost.CreateComponent
                    (typeof(BackstageButton)) as BackstageButton;
                newButton.Text = "New Button";
                if (newButton != null)
                {
                    miniPanel.AddButton(newButton);
                    miniPanel.AdjustLayout();
                    BackstageSmartPanel smartPanel = miniPanel.Parent as BackstageSmartPanel;
                    if (smartPanel != null)
                        smartPanel.AdjustLayout();
                }
            }
        }
        /// <summary>
        /// Handles the Add Button verb. The component is created through the host so it is sited
        /// and serialized, then placed according to the panel's current mode.
        /// </summary>
        public void AddButtonVerb(System.Object sender, EventArgs e)
        {
            BackstageMiniPanel miniPanel = this.Control as BackstageMiniPanel;
            if (miniPanel != null)
            {
                BackstageButton newButton = m_DesignerHost.CreateComponent
                    (typeof(BackstageButton)) as BackstageButton;
                newButton.Text = "New Button";
                if (newButton != null)
                {

                    if (miniPanel.Mode == PanelMode.Default)
                    {
                        // This goes through the panel's AddButton, which makes the new button the
                        // CommandButton, sizes it 86x81 and places it at (15,15).
                        miniPanel.AddButton(newButton);
                    }
                    else
                    {
                        // Outside Default mode the button is parented directly with fixed sizes:
                        // 100x50 long buttons in List mode, or 86x81 at (10,10) otherwise.
                        newButton.Parent = miniPanel;
                        // In List mode AdjustLayout later stretches the width to the padded panel
                        // width and keeps the height. Example: for a 300 px panel with no padding
                        // the bounds become (0, y, 300, 50).
                        if (miniPanel.Mode == PanelMode.List)
                        {
                            newButton.Mode = ButtonMode.LongButton;
                            newButton.Size = new Size(100, 50);

                        }
                        else
                        {
                            // In Custom mode AdjustLayout returns at once, so the button stays at
                            // (10,10) until the user moves it.
                            newButton.Size = new Size(86, 81);
                            newButton.Location = new Point(10, 10);
                        }
                    }
                    // The panel is laid out before its smart-panel parent, so the parent works
                    // from the panel's updated child positions.
                    miniPanel.AdjustLayout();
                    BackstageSmartPanel smartPanel = miniPanel.Parent as BackstageSmartPanel;
                    if (smartPanel != null)
                    {
                        smartPanel.AdjustLayout();
                        ArrayList components = new ArrayList();
                        // Clearing the selection and then selecting the panel again makes the
                        // property grid and adorners pick up the new layout.
                        m_selService.SetSelectedComponents(components);
                        components.Add(miniPanel);
                        m_selService.SetSelectedComponents(components);
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same flow as AddButtonVerb, but for a BackstageMenuButton. The button's own
        /// designer is initialized straight after creation, before the button is parented.
        /// </summary>
        public void AddMenuButtonVerb(System.Object sender, EventArgs e)
        {
            BackstageMiniPanel miniPanel = this.Control as BackstageMiniPanel;
            if (miniPanel != null)
            {
                BackstageMenuButton newButton = m_DesignerHost.CreateComponent
                    (typeof(BackstageMenuButton)) as BackstageMenuButton;

                //创建一个BackstageMenuButtonWrapper的对象，并赋予menuButton.Menu
                BackstageMenuButtonDesigner menuButtonDesigner = m_DesignerHost.GetDesigner(newButton) as BackstageMenuButtonDesigner;
                // If the host returns no BackstageMenuButtonDesigner for the button, InitControl
                // is skipped and the button is still placed.
                if (menuButtonDesigner != null)
                {
                    menuButtonDesigner.InitControl();
                }
                newButton.Text = "MenuButton";


                if (newButton != null)
                {
                    if (miniPanel.Mode == PanelMode.Default)
                    {
                        miniPanel.AddButton(newButton);
                    }
                    else
                    {
                        // As in AddButtonVerb, the button is parented directly in these modes.
                        newButton.Parent = miniPanel;
                        if (miniPanel.Mode == PanelMode.List)
                        {
                            newButton.Mode = ButtonMode.LongButton;
                            newButton.Size = new Size(100, 50);
                        }
                        else
                        {
                            newButton.Size = new Size(86, 81);
                            newButton.Location = new Point(10, 10);
                        }


                    }
                    miniPanel.AdjustLayout();
                    BackstageSmartPanel smartPanel = miniPanel.Parent as BackstageSmartPanel;
                    if (smartPanel != null)
                    {
                        smartPanel.AdjustLayout();
                        ArrayList components = new ArrayList();
                        m_selService.SetSelectedComponents(components);
                        components.Add(miniPanel);
                        m_selService.SetSelectedComponents(components);
                    }
                }
            }
        }
        /// <summary>
        /// Deletes the panel's command button, and does nothing when the panel has none.
        /// </summary>
        public void DeleteButtonVerb(System.Object sender, EventArgs e)
        {
            BackstageMiniPanel miniPanel = this.Control as BackstageMiniPanel;
            if (miniPanel != null)
            {
                if (miniPanel.CommandButton != null)
                {
                    BackstageButton delButton = miniPanel.CommandButton;
                    // The reference is cleared before DestroyComponent, so the removing handler
                    // below no longer matches this button and does not repeat the cleanup.
                    miniPanel.CommandButton = null;
                    m_DesignerHost.DestroyComponent(delButton);
                    // Because the button reference is now null, the text column moves back to the
                    // left margin. Example: with the 86 px button text starts at x=116, and after
                    // deletion it starts at x=15.
                    miniPanel.AdjustLayout();
                    // The selection is reset only when the panel itself is selected, so another
                    // component's selection is left alone.
                    if (m_selService.GetComponentSelected(miniPanel) == true)
                    {
                        ArrayList components = new ArrayList();
                        m_selService.SetSelectedComponents(components);
                        components.Add(miniPanel);
                        m_selService.SetSelectedComponents(components);
                    }
                }
            }
        }
        /// <summary>
        /// The text item is created as a sited component first, so the editor dialog can work on an
        /// item the host already knows.
        /// </summary>
        public void AddTextVerb(System.Object sender, EventArgs e)
        {
            BackstageMiniPanel miniPanel = this.Control as BackstageMiniPanel;
            if (miniPanel != null)
            {
                BackstageTextItem newItem = m_DesignerHost.CreateComponent
                    (typeof(BackstageTextItem)) as BackstageTextItem;

                TextEditorForm f = new TextEditorForm(newItem, m_DesignerHost);
                // If the dialog is cancelled, the created text component is left in the host
                // without being added to the panel.
                if (f.ShowDialog() == DialogResult.OK)
                {
                    // The dialog's text is written to the item before it is appended to Items. The
                    // explicit AdjustLayout covers the case where the collection-changed relayout
                    // does not run.
                    newItem.Text = f.resultText;
                    miniPanel.AddTextItem(newItem);
                    miniPanel.AdjustLayout();
                    BackstageSmartPanel smartPanel = miniPanel.Parent as BackstageSmartPanel;
                    if (smartPanel != null)
                    {
                        smartPanel.AdjustLayout();
                        // The panel is refreshed only when it sits in a smart panel. Otherwise the
                        // items repaint through later invalidation.
                        miniPanel.Refresh();
                        ArrayList components = new ArrayList();
                        m_selService.SetSelectedComponents(components);
                        components.Add(miniPanel);
                        m_selService.SetSelectedComponents(components);
                    }
                }
            }
        }

        /// <summary>
        /// The branches are checked in order. A matching command button returns early, while a text
        /// item falls through to the panel check, which it cannot match.
        /// </summary>
        public void OnComonentRemoving(object sender, System.ComponentModel.Design.ComponentEventArgs e)
        {
            // Every designer's handler sees every removal; each branch acts only on components
            // that belong to this panel or on a removed panel.
            BackstageMiniPanel myControl = this.Control as BackstageMiniPanel;
            if (myControl != null && myControl.IsDisposed == false)
            {
                BackstageButton iButton = e.Component as BackstageButton;
                // The command button is unparented and unlinked so the panel stops laying it out
                // once the host destroys it.
                if (iButton != null && iButton.Equals(myControl.CommandButton))
                {
                    iButton.Parent = null;
                    myControl.CommandButton = null;
                    myControl.AdjustLayout();
                    return;
                }
                BackstageTextItem iText = e.Component as BackstageTextItem;
                // Contains limits this to items of this panel, so a text item removed from another
                // panel leaves this one untouched.
                if (iText != null && myControl.Items.Contains(iText))
                {
                    myControl.Items.Remove(iText);
                    myControl.AdjustLayout();
                }
                // 删除miniPanel时，删除掉子控件
                BackstageMiniPanel miniPanel = e.Component as BackstageMiniPanel;
                // The cleanup acts on the removed panel, not on myControl, so every mini panel
                // designer runs it. The Count > 0 guards make later passes do nothing once the
                // first pass has emptied the panel.
                if (miniPanel != null)
                {
                    IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;

                    //删除panel中所有的itemsText
                    int i = miniPanel.Items.Count;
                    // Each pass removes index 0, because removing shrinks the list. The count is
                    // taken beforehand, so the loop runs a fixed number of times even if the list
                    // changes.
                    while ((i--) > 0)
                    {
                        if (miniPanel.Items.Count > 0)
                        {
                            // Entries are cast to BackstageTextItem, matching how the panel stores
                            // its items.
                            BackstageTextItem text = miniPanel.Items[0] as BackstageTextItem;
                            miniPanel.Items.Remove(text);
                            host.DestroyComponent(text);
                        }
                    }

                    //删除panel中所有的controls
                    int j = miniPanel.Controls.Count;
                    // Each child is taken out of Controls before it is destroyed, so the panel no
                    // longer holds it while the host disposes it.
                    while ((j--) > 0)
                    {
                        if (miniPanel.Controls.Count > 0)
                        {
                            Control myControlChild = miniPanel.Controls[0];
                            miniPanel.Controls.Remove(myControlChild);
                            // Destroying the child controls through the host also raises
                            // ComponentRemoving for them, so nested designers can run their own
                            // cleanup.
                            host.DestroyComponent(myControlChild);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns the title on and relays out so content starts below the title block.
        /// </summary>
        public void ShowTitleVerb(System.Object sender, EventArgs e)
        {
            BackstageMiniPanel miniPanel = this.Control as BackstageMiniPanel;
            if (miniPanel != null)
            {
                // Setting ShowTitle through its PropertyDescriptor lets the designer record the
                // change for serialization and undo.
                TypeDescriptor.GetProperties(miniPanel)["ShowTitle"].SetValue(miniPanel, true);
                // Example: a title 24 px high with top and bottom padding of 2 moves the content
                // start from y=15 to y=15+28=43.
                miniPanel.AdjustLayout();
                miniPanel.Refresh();
                // 因为title的值改变了，因此应该通知designer.
                IComponentChangeService iService = (IComponentChangeService)(GetService(typeof(System.ComponentModel.Design.IComponentChangeService)));
                // Null member and values still mark the panel as changed, so the designer writes
                // out the new state.
                iService.OnComponentChanged(miniPanel, null, null, null);
                // 设置BackstageSmartPanel中所有的panel大小
                BackstageSmartPanel smartPanel = miniPanel.Parent as BackstageSmartPanel;
                if (smartPanel != null)
                {
                    smartPanel.AdjustLayout();
                    ArrayList components = new ArrayList();
                    m_selService.SetSelectedComponents(components);
                    components.Add(miniPanel);
                    m_selService.SetSelectedComponents(components);
                }
            }
        }
        /// <summary>
        /// Mirrors ShowTitleVerb with false, so content moves back up by the title block height.
        /// </summary>
        public void HideTitleVerb(System.Object sender, EventArgs e)
        {
            BackstageMiniPanel miniPanel = this.Control as BackstageMiniPanel;
            if (miniPanel != null)
            {
                TypeDescriptor.GetProperties(miniPanel)["ShowTitle"].SetValue(miniPanel, false);
                miniPanel.AdjustLayout();
                miniPanel.Refresh();
                // 因为Title的值改变了，因此应该通知designer.
                IComponentChangeService iService = (IComponentChangeService)(GetService(typeof(System.ComponentModel.Design.IComponentChangeService)));
                // As in ShowTitleVerb, the panel is reported as changed so the designer writes out
                // the new state.
                iService.OnComponentChanged(miniPanel, null, null, null);
                // 设置BackstageSmartPanel中所有的panel大小
                BackstageSmartPanel smartPanel = miniPanel.Parent as BackstageSmartPanel;
                if (smartPanel != null)
                {
                    smartPanel.AdjustLayout();
                    ArrayList components = new ArrayList();
                    m_selService.SetSelectedComponents(components);
                    components.Add(miniPanel);
                    m_selService.SetSelectedComponents(components);
                }
            }
        }

        /// <summary>
        /// The Mode setter refuses Default while the panel has any child control, and a command
        /// button is a child. So this switches only an empty panel, although the relayout and
        /// selection steps still run.
        /// </summary>
        public void SetDefaultMode(System.Object sender, EventArgs e)
        {
            BackstageMiniPanel miniPanel = this.Control as BackstageMiniPanel;
            if (miniPanel != null && miniPanel.Mode != PanelMode.Default)
            {
                // The mode is set through its PropertyDescriptor so the designer records the
                // change.
                TypeDescriptor.GetProperties(miniPanel)["Mode"].SetValue(miniPanel, PanelMode.Default);
                miniPanel.AdjustLayout();
                miniPanel.Refresh();
                BackstageSmartPanel smartPanel = miniPanel.Parent as BackstageSmartPanel;
                if (smartPanel != null)
                {
                    smartPanel.AdjustLayout();
                    ArrayList components = new ArrayList();
                    m_selService.SetSelectedComponents(components);
                    components.Add(miniPanel);
                    m_selService.SetSelectedComponents(components);
                }
            }
        }
        /// <summary>
        /// The Mode setter clears CommandButton and sets its height to 50. The button stays a
        /// child, so List layout stacks it with the others.
        /// </summary>
        public void SetListMode(System.Object sender, EventArgs e)
        {
            BackstageMiniPanel miniPanel = this.Control as BackstageMiniPanel;
            if (miniPanel != null && miniPanel.Mode != PanelMode.List)
            {
                TypeDescriptor.GetProperties(miniPanel)["Mode"].SetValue(miniPanel, PanelMode.List);
                miniPanel.AdjustLayout();
                miniPanel.Refresh();
                BackstageSmartPanel smartPanel = miniPanel.Parent as BackstageSmartPanel;
                if (smartPanel != null)
                {
                    smartPanel.AdjustLayout();
                    ArrayList components = new ArrayList();
                    m_selService.SetSelectedComponents(components);
                    components.Add(miniPanel);
                    m_selService.SetSelectedComponents(components);
                }
            }
        }
        /// <summary>
        /// CommandButton is cleared but the button stays where it is. After this, AdjustLayout
        /// moves nothing, so children keep their positions.
        /// </summary>
        public void SetCustomMode(System.Object sender, EventArgs e)
        {
            BackstageMiniPanel miniPanel = this.Control as BackstageMiniPanel;
            if (miniPanel != null && miniPanel.Mode != PanelMode.Custom)
            {
                TypeDescriptor.GetProperties(miniPanel)["Mode"].SetValue(miniPanel, PanelMode.Custom);
                miniPanel.AdjustLayout();
                miniPanel.Refresh();
                BackstageSmartPanel smartPanel = miniPanel.Parent as BackstageSmartPanel;
                if (smartPanel != null)
                {
                    smartPanel.AdjustLayout();
                    ArrayList components = new ArrayList();
                    m_selService.SetSelectedComponents(components);
                    components.Add(miniPanel);
                    m_selService.SetSelectedComponents(components);
                }
            }
        }
        /// <summary>
        /// When the panel is disposed, nothing is passed to base.WndProc, so every message is
        /// dropped.
        /// </summary>
        protected override void WndProc(ref Message m)
        {

            // Messages are handled only while the panel is alive.
            BackstageMiniPanel miniPanel = this.Control as BackstageMiniPanel;
            if (miniPanel != null && miniPanel.IsDisposed == false)
            {
                // A click on a text item selects that item, because text items are not controls
                // and the designer could not hit-test them otherwise.
                if (m.Msg == Win32.WM_LBUTTONDOWN || m.Msg == Win32.WM_LBUTTONUP ||
                    m.Msg == Win32.WM_LBUTTONDBLCLK || m.Msg == Win32.WM_RBUTTONDOWN)
                {

                    // The mouse position is packed into LParam, with x in the low word and y in
                    // the high word. Example: 0x00280064 gives x=100 and y=40.
                    short num = Win32.LOWORD(unchecked((int)m.LParam.ToInt64()));
                    short num2 = Win32.HIWORD(unchecked((int)m.LParam.ToInt64()));
                    for (int i=0; i<miniPanel.Items.Count; i++)
                    {
                        BackstageTextItem textItem = miniPanel.Items[i] as BackstageTextItem;
                        if (textItem != null)
                        {
                            Point point = new Point(num, num2);
                            // Items are tested in collection order, so the first item whose bounds
                            // contain the point is selected.
                            if (textItem.Bounds.Contains(point))
                            {
                                ArrayList components = new ArrayList();
                                components.Add(textItem);
                                m_selService.SetSelectedComponents(components);
                                miniPanel.Refresh();
                                // DefWndProc is used here instead of base.WndProc, so the
                                // designer's own handling of this click does not run and does not
                                // reselect the panel.
                                this.DefWndProc(ref m);
                                return;
                            }
                        }
                    }
                }

                // A click that hits no text item, and any other message, goes through normal
                // designer handling.
                base.WndProc(ref m);
            }

        }
        /// <summary>
        /// Removes one property from the filtered set. A name that is not present is ignored.
        /// </summary>
        protected void ClearProperty(IDictionary properties, string propName)
        {
            if (properties.Contains(propName))
            {
                properties.Remove(propName);
            }
        }
        /// <summary>
        /// Hides the scrolling and context menu properties from the property grid for this panel.
        /// </summary>
        protected override void PostFilterProperties(IDictionary properties)
        {
            // The base filtering runs first, so the properties removed here are already in the
            // dictionary.
            base.PostFilterProperties(properties);
            ClearProperty(properties, "AutoScroll");
            ClearProperty(properties, "AutoScrollMargin");
            ClearProperty(properties, "AutoScrollMinSize");
            ClearProperty(properties, "ContextMenuStrip");
        }
    }
}
