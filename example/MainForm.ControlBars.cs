using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FenvaVo.ControlBars;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared;

namespace FenvaVo.Example
{
    /// <summary>Command bars (FenvaVo.ControlBars) on the form itself: the form's CommandBarManager with a menu bar, a
    /// standard toolbar (shortcuts Ctrl+N, Ctrl+O, Ctrl+S, a drop-down menu), a format toolbar of value buttons
    /// (check box, edit box, spin, label, track bar, combo box, colour gallery, button group), a tools toolbar too
    /// long for its row (the rest under its chevron) and a floating palette; a status bar with panes and a context
    /// menu on the Command bars page. The page's buttons open the customize dialog, save and restore the layout and
    /// float or dock the format toolbar. The menu bar, status bar and context menu manager are licensed: the
    /// licence check refuses them here.</summary>
    public partial class MainForm
    {
        void AddCommandBars(Form form)
        {
            // One manager per form: the one the form has already, or a new one.
            CommandBarManager manager = LayoutController.GetInstance().GetCommandBarMananger(form) as CommandBarManager ?? new CommandBarManager(form);

            Control page = Page("Command bars");
            Label status = new Label { Bounds = new Rectangle(8, 8, 700, 20) };
            status.Text = "Click a button or a menu item, press Ctrl+N, Ctrl+O or Ctrl+S, or right-click this page.";
            Label licence = new Label { Bounds = new Rectangle(8, 100, 700, 60) };
            page.Controls.Add(status);
            page.Controls.Add(licence);
            // Mnemonic markers are stripped for display: "&New" shows as "Command 101: New". A
            // command from something other than a ToolbarButton shows only its ID.
            manager.ExecuteCommand += delegate(object sender, ExecuteCommandEventArgs e)
            {
                ToolbarButton button = e.CommandObject as ToolbarButton;
                status.Text = "Command " + e.CommandID + (button != null ? ": " + button.Text.Replace("&", "") : "");
            };

            // Assigned in the Shown handler; the Float and Dock delegates capture the variable, so
            // they act on the toolbar made there.
            Toolbar format = null;
            // Holds only the last saved layout: saving truncates it first.
            MemoryStream layout = new MemoryStream();
            string[] captions = { "Customize...", "Save layout", "Restore layout", "Float Format", "Dock Format left" };
            EventHandler[] actions =
            {
                delegate { manager.Customize(); },
                delegate { layout.SetLength(0); manager.SaveState(layout); status.Text = "Layout saved"; },
                delegate
                {
                    // Before the first save the stream is empty and Restore does nothing.
                    if (layout.Length > 0)
                    {
                        // SaveState leaves the position at the end, so it is rewound before
                        // loading.
                        layout.Position = 0;
                        manager.LoadState(layout);
                        status.Text = "Layout restored";
                    }
                },
                delegate { manager.FloatCommandBar(format, new Point(300, 300), true); },
                delegate { manager.DockCommandBar(format, DockEdge.Left, false); },
            };
            // Captions and actions pair by index and must have the same length. Buttons are 116 px
            // wide every 124 px: the fifth starts at 8 + 4 * 124 = 504.
            for (int i = 0; i < captions.Length; i++)
            {
                Button button = new Button { Text = captions[i], Bounds = new Rectangle(8 + i * 124, 40, 116, 26) };
                button.Click += actions[i];
                page.Controls.Add(button);
            }

            // The bars are licensed (a command bar shows tooltips with the licensed ToolTipEx), as are the status
            // bar and the context menu manager: each is made once the form shows, and a refusal is shown on the page.
            Shown += delegate
            {
                try
                {
                    Toolbar standard = NewToolbar(manager, "Standard", DockEdge.Top,
                        BarButton("&New", 101, Color.SteelBlue), BarButton("&Open", 102, Color.Goldenrod), BarButton("&Save", 103, Color.SeaGreen),
                        BarButton("&Insert", 104, Color.MediumPurple, new ToolbarMenuButton { Popup = true }));
                    // The cast and the shortcut indexes follow the argument order above: 0 New, 1
                    // Open, 2 Save, 3 Insert.
                    ToolbarMenuButton insert = (ToolbarMenuButton)standard.ItemCollection[3];
                    insert.PopupMenuButtons.Add(new ToolbarMenuButton("&Picture", 105));
                    insert.PopupMenuButtons.Add(new ToolbarMenuButton("&Table", 106));
                    ((ToolbarButton)standard.ItemCollection[0]).AddShortcut(Shortcut.CtrlN);
                    ((ToolbarButton)standard.ItemCollection[1]).AddShortcut(Shortcut.CtrlO);
                    ((ToolbarButton)standard.ItemCollection[2]).AddShortcut(Shortcut.CtrlS);

                    ToolbarCheckBoxButton bold = new ToolbarCheckBoxButton { Text = "Bold", ID = 201 };
                    ToolbarEditBoxButton find = new ToolbarEditBoxButton { Text = "Find", ID = 202 };
                    // Value must lie within Minimum and Maximum, so both are set before it.
                    ToolbarSpinButton size = new ToolbarSpinButton { ID = 203, Minimum = 8, Maximum = 72, Value = 10 };
                    ToolbarLabelButton zoomLabel = new ToolbarLabelButton { Text = "Zoom:", VisualState = CommandButtonVisualState.FlatText };
                    ToolbarTrackBarButton zoom = new ToolbarTrackBarButton { ID = 204 };
                    ToolbarComboBoxButton font = new ToolbarComboBoxButton { ID = 205 };
                    font.Items.AddRange(new[] { "Arial", "Courier New", "Times New Roman" });
                    font.SelectedIndex = 0;
                    ColorGalleryButton color = new ColorGalleryButton { Text = "Color", ID = 206 };
                    ToolbarButtonGroup align = new ToolbarButtonGroup { ID = 207 };
                    align.Items.Add(BarButton("Left", 208, Color.DimGray));
                    align.Items.Add(BarButton("Center", 209, Color.Gray));
                    align.Items.Add(BarButton("Right", 210, Color.DarkGray));
                    format = NewToolbar(manager, "Format", DockEdge.Top, bold, find, size, zoomLabel, zoom, font, color, align);
                    bold.ExecuteCommand += delegate { status.Text = "Bold: " + bold.Checked; };
                    find.ControlTextChanged += delegate { status.Text = "Find: " + find.ControlText; };
                    size.ValueChanged += delegate { status.Text = "Size: " + size.Value; };
                    zoom.ExecuteCommand += delegate { status.Text = "Zoom: " + zoom.Value; };
                    font.SelectedIndexChanged += delegate { status.Text = "Font: " + font.ControlText; };
                    color.CurrentColorChanged += delegate(object sender, CurrentColorChangedEventArgs e) { status.Text = "Color: " + e.NewColor.Name; };

                    // Too long to share the standard toolbar's row: what does not fit goes under the chevron.
                    ToolbarButton[] tools = new ToolbarButton[40];
                    for (int i = 0; i < tools.Length; i++)
                    {
                        // IDs run 301 to 340; red rises 40 to 235 and blue falls 240 to 45, both
                        // within 0 to 255.
                        tools[i] = BarButton("Tool " + (i + 1), 301 + i, Color.FromArgb(40 + 5 * i, 120, 240 - 5 * i));
                    }
                    Toolbar toolsBar = NewToolbar(manager, "Tools", DockEdge.Top, tools);
                    // NewToolbar has already docked it at the top; this call docks it again with
                    // standard.Right.
                    manager.DockCommandBar(toolsBar, DockEdge.Top, null, 0, standard.Right);

                    Toolbar palette = NewToolbar(manager, "Palette", DockEdge.Left,
                        BarButton("Red", 401, Color.IndianRed), BarButton("Green", 402, Color.SeaGreen), BarButton("Blue", 403, Color.SteelBlue));
                    // Docked left by NewToolbar, then floated 160 px in from the client's lower
                    // right corner: an 800 x 600 client puts it at (640, 440).
                    manager.FloatCommandBar(palette, new Point(ClientSize.Width - 160, ClientSize.Height - 160), true);
                }
                catch (Exception ex)
                {
                    // Each licensed part has its own try, so one refusal does not stop the others;
                    // each message takes its own line.
                    licence.Text += "Toolbar: " + ex.Message + "\n";
                }
                try
                {
                    MenuBar menu = new MenuBar();
                    // IDs 101 to 103 match the standard toolbar buttons and 111 to 113 the context
                    // menu, so both routes report the same command.
                    menu.ItemCollection.Add(MenuOf("&File", 100, new ToolbarMenuButton("&New", 101), new ToolbarMenuButton("&Open", 102),
                        new ToolbarMenuButton("&Save", 103)));
                    menu.ItemCollection.Add(MenuOf("&Edit", 110, new ToolbarMenuButton("Cu&t", 111), new ToolbarMenuButton("&Copy", 112),
                        new ToolbarMenuButton("&Paste", 113)));
                    // Added to the manager before docking, the same order NewToolbar uses.
                    manager.CommandBars.Add(menu);
                    manager.DockCommandBar(menu, DockEdge.Top, true);
                }
                catch (Exception ex)
                {
                    licence.Text += "MenuBar: " + ex.Message + "\n";
                }
                try
                {
                    StatusBarControl statusBar = new StatusBarControl();
                    StatusBarPaneInfo message = new StatusBarPaneInfo("Ready") { Stretch = true, DefaultMessagePanel = true };
                    statusBar.Panels.Add(message);
                    statusBar.Panels.Add(new StatusBarPaneInfo("CAPS") { MinPaneWidth = 50 });
                    statusBar.Panels.Add(new StatusBarPaneInfo("Ln 1"));
                    statusBar.StatusBarPaneDoubleClick += delegate(object sender, StatusBarPaneEventArgs e) { status.Text = "Pane: " + e.Pane.Text; };
                    // A second handler on the manager: both this and the page status handler run
                    // for each command.
                    manager.ExecuteCommand += delegate(object sender, ExecuteCommandEventArgs e) { statusBar.SetMessageString("Command " + e.CommandID); };
                    form.Controls.Add(statusBar);
                }
                catch (Exception ex)
                {
                    licence.Text += "StatusBarControl: " + ex.Message + "\n";
                }
                try
                {
                    ContextMenuManager contextMenus = new ContextMenuManager();
                    ContextMenuButton contextMenu = new ContextMenuButton { CommandBarManager = manager };
                    contextMenu.PopupMenuButtons.Add(new ToolbarMenuButton("Cu&t", 111));
                    contextMenu.PopupMenuButtons.Add(new ToolbarMenuButton("&Copy", 112));
                    contextMenu.PopupMenuButtons.Add(new ToolbarMenuButton("&Paste", 113));
                    contextMenus.PopupMenuItems.Add(contextMenu);
                    page.MouseUp += delegate(object sender, MouseEventArgs e)
                    {
                        // Only the right button opens the menu; the point is turned from page to
                        // screen coordinates.
                        if (e.Button == MouseButtons.Right)
                        {
                            contextMenu.ShowPopupMenu(page.PointToScreen(e.Location));
                        }
                    };
                }
                catch (Exception ex)
                {
                    licence.Text += "ContextMenuManager: " + ex.Message + "\n";
                }
            };
        }

        static Toolbar NewToolbar(CommandBarManager manager, string text, DockEdge edge, params ToolbarButton[] buttons)
        {
            Toolbar bar = new Toolbar();
            bar.Text = text;
            // Name and Text both take the caption.
            bar.Name = text;
            foreach (ToolbarButton button in buttons)
            {
                bar.ItemCollection.Add(button);
            }
            manager.CommandBars.Add(bar);
            manager.DockCommandBar(bar, edge, false);
            return bar;
        }

        static ToolbarButton BarButton(string text, int id, Color color, ToolbarButton button = null)
        {
            // A caller may pass a subclass such as ToolbarMenuButton; it comes back typed as
            // ToolbarButton and is cast back by index.
            button = button ?? new ToolbarButton();
            button.Text = text;
            button.ID = id;
            button.CustomImage = Square(color, 16);
            return button;
        }

        static ToolbarMenuButton MenuOf(string text, int id, params ToolbarButton[] items)
        {
            ToolbarMenuButton menu = new ToolbarMenuButton(text, id);
            foreach (ToolbarButton item in items)
            {
                menu.PopupMenuButtons.Add(item);
            }
            return menu;
        }
    }
}
