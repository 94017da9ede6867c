using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Controls.TasksPane;

namespace FenvaVo.Example
{
    /// <summary>The tasks pane (FenvaVo.Controls.TasksPane): pages of collapsible task groups, a task
    /// click reported by TaskItemClickEventArgs, and the toolbar's back, forward, home and page menu.
    /// The pane is licensed: the check refuses here, which the status line shows.</summary>
    public partial class MainForm
    {
        void AddTasksPane(Control parent)
        {
            GroupBox box = AddGroup(parent, "FenvaVo.Controls.TasksPane", new Rectangle(8, 8, 240, 420));

            Label status = new Label();
            status.Bounds = new Rectangle(8, 352, 224, 60);
            box.Controls.Add(status);

            // Built only when the form is first shown, not in AddTasksPane. Anything thrown here,
            // the licence refusal included, ends in the catch below.
            Shown += delegate
            {
                try
                {
                    TasksPaneControl pane = new TasksPaneControl();
                    ((ISupportInitialize)pane).BeginInit();
                    pane.Bounds = new Rectangle(8, 20, 224, 328);
                    pane.HistoryMenuButtons = true;
                    string[][] pages =
                    {
                        new[] { "Getting Started", "Open a file", "Create a file" },
                        new[] { "Search", "Find", "Replace" },
                        new[] { "Help", "Contents", "About" },
                    };
                    // The first string of each array names both the page and its one group. The
                    // rest become that group's tasks.
                    foreach (string[] texts in pages)
                    {
                        TasksPanePage page = new TasksPanePage();
                        page.Text = texts[0];
                        TasksGroup group = new TasksGroup();
                        group.Text = texts[0];
                        for (int i = 1; i < texts.Length; i++)
                        {
                            TaskItem item = new TaskItem();
                            item.Text = texts[i];
                            // Every task's handler writes into the one shared status label, so the
                            // last click wins.
                            item.ExecuteCommand += delegate(object sender, TaskItemClickEventArgs e) { status.Text = "Task: " + e.Text; };
                            group.ItemCollection.Add(item);
                        }
                        page.ItemCollection.Add(group);
                        pane.ItemsCollection.Add(page);
                    }
                    box.Controls.Add(pane);
                    // Set once the pages are in. Index 0 is the first page built, Getting Started.
                    pane.TasksActivePage = pane.ItemsCollection[0];
                    ((ISupportInitialize)pane).EndInit();
                }
                catch (Exception ex)
                {
                    // The message takes the pane's place in the label, such as the licence
                    // refusal.
                    status.Text = "TasksPaneControl: " + ex.Message;
                }
            };
        }
    }
}
