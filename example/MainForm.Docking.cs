using System;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.ControlBars;
using FenvaVo.Shared;

namespace FenvaVo.Example
{
    /// <summary>Docking (FenvaVo.ControlBars): a DockManager on a form docks panes at its edges, splits them, hides
    /// one behind an auto hide button and (licensed) tabs two together; the MDI children are shown as tabs by the
    /// licensed MdiTabsOptions. Both licensed parts are refused here.</summary>
    public partial class MainForm
    {
        void AddDocking(Control parent)
        {
            // The DockManager docks on a Form: a child form fills the page.
            Form host = new Form();
            // A Form can be added to a Controls collection only when it is not top-level.
            host.TopLevel = false;
            host.FormBorderStyle = FormBorderStyle.None;
            host.Dock = DockStyle.Fill;
            // Needed for the MDI children made in the Shown handler.
            host.IsMdiContainer = true;
            parent.Controls.Add(host);
            // A non-top-level form stays hidden until shown.
            host.Show();

            Label status = new Label();
            status.Dock = DockStyle.Bottom;
            status.Height = 36;
            status.Text = "Drag a caption to dock a pane elsewhere; double-click it to float; the pin hides it.";
            // Added after the host: WinForms docks the last-added control first, so the status
            // label takes the bottom and the host fills the rest.
            parent.Controls.Add(status);

            DockManager docking = new DockManager(host);
            TreeView tree = new TreeView();
            tree.Name = "solutionTree";
            tree.Nodes.Add("Solution").Nodes.Add("Project");
            tree.ExpandAll();
            DockingPane solution = docking.DockControl(tree, DockEdge.Left, "Solution");

            ListBox classesList = new ListBox();
            classesList.Name = "classesList";
            classesList.Items.AddRange(new object[] { "MainForm", "Program" });
            DockingPane classes = new DockingPane(classesList, "Classes");
            docking.DockPane(classes, solution, DockStyle.Bottom);

            TextBox outputText = new TextBox();
            outputText.Name = "outputText";
            outputText.Multiline = true;
            outputText.Text = "Build succeeded.";
            DockingPane output = docking.DockControl(outputText, DockEdge.Bottom, "Output");

            PropertyGrid propertyGrid = new PropertyGrid();
            propertyGrid.Name = "propertyGrid";
            propertyGrid.SelectedObject = tree;
            docking.DockControl(propertyGrid, DockEdge.Right, "Properties");

            ListBox toolboxList = new ListBox();
            toolboxList.Name = "toolboxList";
            toolboxList.Items.AddRange(new object[] { "Pointer", "Button", "Label" });
            DockingPane toolbox = docking.DockControl(toolboxList, DockEdge.Left, "Toolbox");
            // The pane stays docked at the left but is hidden behind an auto hide button.
            docking.SetAutoHide(toolbox, true);

            docking.DockingPaneClosed += delegate(object sender, DockingPaneClosedEventArgs e)
            {
                status.Text = e.Pane.Text + " closed";
            };

            // The licensed parts: tabbing panes together (TabControlEx) and the MDI tabs.
            Shown += delegate
            {
                ListBox findList = new ListBox();
                findList.Name = "findList";
                findList.Items.Add("MainForm.cs(12): Form");
                DockingPane find = new DockingPane(findList, "Find Results");
                try
                {
                    // Fill onto an existing pane tabs the two together, which is the licensed
                    // part.
                    docking.DockPane(find, output, DockStyle.Fill);
                }
                catch (Exception ex)
                {
                    status.Text = "Tabbed panes: " + ex.Message;
                    // On refusal the pane is docked beside Output instead, so Find Results is
                    // still shown.
                    docking.DockPane(find, output, DockStyle.Right);
                }
                try
                {
                    MdiTabsOptions mdiTabs = new MdiTabsOptions();
                    mdiTabs.ParentForm = host;
                }
                catch (Exception ex)
                {
                    status.Text += "  MDI tabs: " + ex.Message;
                }
                // The children are made after the MDI tabs are attempted, whether or not that
                // succeeded.
                for (int i = 1; i <= 2; i++)
                {
                    FenvaVo.Forms.MdiChildForm document = new FenvaVo.Forms.MdiChildForm();
                    document.Text = "Document " + i;
                    document.MdiParent = host;
                    document.Controls.Add(new TextBox { Multiline = true, Dock = DockStyle.Fill, Text = document.Text });
                    document.Show();
                }
            };
        }
    }
}
