using System;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.ControlBars;
using FenvaVo.ControlBars.Ribbon;
using FenvaVo.Shared;

namespace FenvaVo.Example
{
    /// <summary>The ribbon (FenvaVo.ControlBars.Ribbon) on the form itself: the main button with its menu and
    /// recent documents, the Home and View categories of buttons in groups, a contextual category that the View tab
    /// shows and hides, the quick access toolbar with Paste, and a ribbon status bar showing the last command.</summary>
    public partial class MainForm
    {
        void AddRibbon(Form form)
        {
            // Reuses the command bar manager already known for this form, or makes a new one. "as"
            // yields null for another type, which also leads to a new one.
            CommandBarManager manager = LayoutController.GetInstance().GetCommandBarMananger(form) as CommandBarManager ?? new CommandBarManager(form);
            RibbonControl ribbon;
            // If construction fails, nothing else is built.
            try
            {
                ribbon = new RibbonControl();
            }
            catch (Exception ex)
            {
                // The licence check refuses the ribbon (its command bar's tooltip is licensed): say so on a page.
                Page("Ribbon").Controls.Add(new Label { Text = "RibbonControl: " + ex.Message, AutoSize = true, Location = new Point(8, 8) });
                return;
            }
            ribbon.ParentCommandBarManager = manager;

            MainRibbonButton main = new MainRibbonButton();
            main.Text = "File";
            Bitmap logo = new Bitmap(26, 26);
            using (Graphics g = Graphics.FromImage(logo))
            {
                g.FillEllipse(Brushes.SteelBlue, 1, 1, 24, 24);
            }
            main.Image = logo;
            ribbon.MainButton = main;
            // IDs must be unique, because the command handler tells the Picture Tools toggle apart
            // by ID. Groups use 1100, 1110, 1120, 1200 and 1300, and their buttons follow from the
            // group ID plus 1.
            main.PopupMenuButtons.Add(new ToolbarMenuButton("&New", 1001));
            main.PopupMenuButtons.Add(new ToolbarMenuButton("&Open", 1002));
            main.PopupMenuButtons.Add(new ToolbarMenuButton("&Save", 1003));
            main.RecentDocuments.Add(new RecentDocumentDef("Report.txt", "C:\\Documents\\Report.txt"));
            main.RecentDocuments.Add(new RecentDocumentDef("Budget.xls", "C:\\Documents\\Budget.xls"));
            RibbonOptionButton options = new RibbonOptionButton();
            options.Text = "Options";
            options.ID = 1010;
            main.OptionButtonsCollection.Add(options);

            CategoryPanel home = new CategoryPanel();
            home.Text = "Home";
            home.KeyTip = "H";
            ribbon.CategoryCollection.Add(home);
            home.CategoryItems.Add(RibbonGroup("Clipboard", 1100, RibbonButton(manager, "Paste", 1101, true, "V"),
                RibbonButton(manager, "Cut", 1102, false, "X"), RibbonButton(manager, "Copy", 1103, false, "C")));
            home.CategoryItems.Add(RibbonGroup("Font", 1110, RibbonButton(manager, "Bold", 1111, false, "1"),
                RibbonButton(manager, "Italic", 1112, false, "2"), RibbonButton(manager, "Underline", 1113, false, "3")));
            home.CategoryItems.Add(RibbonGroup("Editing", 1120, RibbonButton(manager, "Find", 1121, true, "FD"),
                RibbonButton(manager, "Replace", 1122, true, "R")));

            CategoryPanel view = new CategoryPanel();
            view.Text = "View";
            view.KeyTip = "W";
            ribbon.CategoryCollection.Add(view);
            // Its commands show and hide the Picture Tools context category below.
            ToolbarCheckBoxButton pictureTools = new ToolbarCheckBoxButton();
            pictureTools.CmdBarManager = manager;
            pictureTools.Text = "Picture Tools";
            pictureTools.ID = 1201;
            view.CategoryItems.Add(RibbonGroup("Show", 1200, pictureTools, RibbonButton(manager, "Zoom", 1202, true, "Z")));

            RibbonContextCategoryGroup picture = new RibbonContextCategoryGroup();
            picture.Text = "Picture Tools";
            picture.Color = RibbonContextCategoryColor.Orange;
            ribbon.ContextCategoryGroupCollection.Add(picture);
            CategoryPanel format = new CategoryPanel();
            format.Text = "Format";
            picture.ContextCategories.Add(format);
            format.CategoryItems.Add(RibbonGroup("Size", 1300, RibbonButton(manager, "Crop", 1301, true, "C")));
            // Starts hidden, and only the Picture Tools button toggles it.
            picture.Visible = false;

            // The quick access toolbar starts with Paste (ID 1101).
            ribbon.QATInitialStateCollection.Add(new ToolbarButtonState(1101, true));

            RibbonStatusBar status = new RibbonStatusBar();
            RibbonStatusBarPane lastCommand = new RibbonStatusBarPane();
            lastCommand.Text = "Ready";
            status.ItemCollection.Add(lastCommand);
            form.Controls.Add(status);
            form.Controls.Add(ribbon);
            // Called once the categories, the context group, the quick access state and the status
            // bar are all in place.
            ribbon.OnInitComplete();

            manager.ExecuteCommand += (sender, e) =>
            {
                // The command object may not be a ToolbarButton, so the ID is used instead. The
                // "&" is dropped, so "&New" shows as "New".
                ToolbarButton button = e.CommandObject as ToolbarButton;
                lastCommand.Text = button != null ? button.Text.Replace("&", "") : e.CommandID.ToString();
                // Laid out again after the pane text changes.
                status.AdjustLayout();
                if (e.CommandID == pictureTools.ID)
                {
                    picture.Visible = !picture.Visible;
                }
            };
        }

        static ToolbarButton RibbonButton(CommandBarManager manager, string text, int id, bool large, string keyTip)
        {
            // The command (and its key tip) is kept by the manager.
            ToolbarButton button = new ToolbarButton();
            button.CmdBarManager = manager;
            button.Text = text;
            button.ID = id;
            // The colour comes from the ID: red is 40 + 60 × (id % 4) and blue is 240 − 60 × (id /
            // 10 % 4). ID 1101 gives (100, 120, 120). Red stays within 40 to 220 and blue within
            // 60 to 240.
            button.CustomImage = Square(Color.FromArgb(40 + 60 * (id % 4), 120, 240 - 60 * (id / 10 % 4)), 16);
            if (!large)
            {
                // Small buttons are limited to the Intermediate collapse state. Large ones keep
                // the default.
                button.MaxAllowedCollapseState = ToolbarButtonCollapseState.Intermediate;
            }
            button.KeyTip = keyTip;
            return button;
        }

        /// <summary>
        /// Wraps the buttons in a single item group under one category item.
        /// </summary>
        static CategoryItem RibbonGroup(string text, int id, params ToolbarButton[] buttons)
        {
            CategoryItem item = new CategoryItem();
            item.Text = text;
            item.ID = id;
            CategoryItemGroup group = new CategoryItemGroup(item);
            item.ItemGroups.Add(group);
            foreach (ToolbarButton button in buttons)
            {
                group.Items.Add(button);
            }
            return item;
        }
    }
}
