using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FenvaVo.ControlBars.Ribbon;
using FenvaVo.Controls.BackstageView;
using FenvaVo.Controls.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.Example
{
    /// <summary>The backstage view (FenvaVo.Controls.BackstageView): Save and Close commands, an Info page of mini panels
    /// (a button beside text items) in a smart panel, a Recent page listing documents and places with pins, and an
    /// Options page holding a tab control of pages. The view is a command bar, and so licensed: the licence check
    /// refuses it here, and its pages are then shown in a backstage tab control. The view draws its tabs in the
    /// Office 2010 and later visual styles; a check box joins it to the ribbon's application button.</summary>
    public partial class MainForm
    {
        void AddBackstage(Control parent)
        {
            Label status = new Label { Dock = DockStyle.Bottom, Height = 40 };
            status.Text = "Click a tab, a button or a recent document; the pin moves a document to the top.";
            parent.Controls.Add(status);
            BackstageTabPanel info = new BackstageTabPanel();
            BackstageTabPanel options = new BackstageTabPanel();

            // The view is made once the form shows, so that a refusal of its licence can be shown on the page.
            Shown += delegate
            {
                try
                {
                    BackstageViewControl view = new BackstageViewControl();
                    parent.Controls.Add(view);
                    view.BringToFront();
                    BackstageTabItem save = new BackstageTabItem { Text = "Save", ID = 2101 };
                    BackstageTabItem close = new BackstageTabItem { Text = "Close", ID = 2102 };
                    foreach (BackstageTabItem command in new[] { save, close })
                    {
                        command.ExecuteCommand += delegate(object sender, ExecuteCommandEventArgs e) { status.Text = "Command: " + ((BackstageTabItem)e.CommandObject).Text; };
                        view.AddCommand(command);
                    }
                    BackstageTabItem infoTab = new BackstageTabItem { Text = "Info", SubPanel = info };
                    view.AddPage(infoTab);
                    view.AddPage(new BackstageTabItem { Text = "Options", SubPanel = options });
                    view.RecentDocsPanelIndex = 3;
                    view.UseRecentDocumentPanel = true;
                    view.AddRecentDocument(new BackstageRecentDocumentDef("Report.docx", @"C:\Documents", @"C:\Documents\Report.docx", false));
                    view.AddRecentDocument(new BackstageRecentDocumentDef("Budget.xlsx", @"C:\Documents", @"C:\Documents\Budget.xlsx", false));
                    view.AddRecentPlace(new BackstageRecentDocumentDef("Documents", @"C:\", @"C:\Documents", false));
                    view.ExecuteRecentDocument += delegate(object sender, BackstageRecentDocEventArgs e) { status.Text = "Recent document: " + e.Item.Path; };
                    view.ExecuteRecentPlace += delegate(object sender, BackstageRecentDocEventArgs e) { status.Text = "Recent place: " + e.Item.Path; };
                    view.SetSelectedTab(infoTab);
                    // Placed over the page as the ribbon places it over the form, and laid out again once it has a window.
                    view.HandleCreated += delegate { view.AdjustLayout(); };
                    parent.Layout += delegate
                    {
                        if (view.Parent == parent)
                        {
                            view.Bounds = new Rectangle(0, 0, parent.ClientSize.Width, parent.ClientSize.Height - status.Height);
                            view.AdjustLayout();
                        }
                    };
                    // Checked, the ribbon's application button opens the view over the form (in the Office 2010 look,
                    // where the ribbon has a backstage); unchecked, it opens its menu with the recent documents.
                    RibbonControl ribbon = Controls.OfType<RibbonControl>().FirstOrDefault();
                    if (ribbon != null)
                    {
                        CheckBox fromRibbon = new CheckBox { Text = "Open this view from the ribbon's application button (Office 2010 look)", AutoSize = true, Location = new Point(0, 18) };
                        status.Controls.Add(fromRibbon);
                        fromRibbon.CheckedChanged += delegate
                        {
                            VisualManager.SetDefaultManager(fromRibbon.Checked ? VisualStyle.Office2010_Blue : VisualStyle.Default);
                            // The ribbon takes the view onto the form, hidden; given back, it stands on the page again.
                            view.Parent = fromRibbon.Checked ? null : parent;
                            ribbon.BackStageView = fromRibbon.Checked ? view : null;
                            view.Visible = !fromRibbon.Checked;
                            parent.PerformLayout();
                            ribbon.AdjustLayout();
                            Refresh();
                        };
                    }
                }
                catch (Exception ex)
                {
                    status.Text = "BackstageViewControl: " + ex.Message;
                    BackstageTabControl pages = new BackstageTabControl { Dock = DockStyle.Fill };
                    parent.Controls.Add(pages);
                    pages.BringToFront();
                    pages.AddTab(new BackstageTabButton { Text = "Info", SubPanel = info });
                    pages.AddTab(new BackstageTabButton { Text = "Options", SubPanel = options });
                    pages.SelectedElement = (BackstageTabButton)pages.ItemCollection[0];
                    LayOutTabs(pages);
                }
                // The pages are filled once they stand in the view (or the tab control).
                FillBackstagePages(info, options, status);
            };
        }

        static void FillBackstagePages(BackstageTabPanel info, BackstageTabPanel options, Label status)
        {
            BackstageSmartPanel smart = new BackstageSmartPanel();
            info.AddLeftTopPane(smart);
            BackstageMiniPanel protect = new BackstageMiniPanel { Title = "Permissions", ShowTitle = true };
            BackstageButton protectButton = new BackstageButton { Text = "Protect Document", ID = 2001 };
            protectButton.ExecuteCommand += delegate(object sender, BackstageItemClickEventArgs e) { status.Text = "Button: " + e.Text; };
            protect.AddButton(protectButton);
            protect.AddTextItem(new BackstageTextItem("Control what types of changes people can make to this document.") { IsBullet = false });
            BackstageMiniPanel prepare = new BackstageMiniPanel { Title = "Prepare for Sharing", ShowTitle = true };
            prepare.AddTextItem(new BackstageTextItem("Document properties and author's name"));
            prepare.AddTextItem(new BackstageTextItem("Content that people with disabilities find difficult to read"));
            smart.AddMiniPanel(protect);
            smart.AddMiniPanel(prepare);

            BackstageTabControl optionTabs = new BackstageTabControl();
            options.AddLeftTopPane(optionTabs);
            foreach (string text in new[] { "General", "Display", "Proofing" })
            {
                BackstageTabPanel page = new BackstageTabPanel();
                optionTabs.AddTab(new BackstageTabButton { Text = text, SubPanel = page });
                BackstageControlPanel pane = new BackstageControlPanel();
                page.AddLeftTopPane(pane);
                pane.Controls.Add(new Label { Text = text + " options", AutoSize = true, Location = new Point(10, 10) });
            }
            optionTabs.SelectedElement = (BackstageTabButton)optionTabs.ItemCollection[0];
            LayOutTabs(optionTabs);
        }

        // A tab control lays out its pages when asked: now, once it has a window, and whenever it is resized.
        static void LayOutTabs(BackstageTabControl tabs)
        {
            tabs.HandleCreated += delegate { tabs.AdjustLayout(); };
            tabs.SizeChanged += delegate { tabs.AdjustLayout(); };
            tabs.AdjustLayout();
        }
    }
}
