using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Controls.Toolbox;

namespace FenvaVo.Example
{
    /// <summary>The toolbox (FenvaVo.Controls.Toolbox): groups of items; a group caption click opens the group,
    /// the scroll buttons scroll items that don't fit, an item click raises ExecuteCommand, and an item dragged
    /// onto another moves there. The toolbox is licensed: the licence check refuses it here.</summary>
    public partial class MainForm
    {
        void AddToolbox(Control parent)
        {
            GroupBox box = AddGroup(parent, "FenvaVo.Controls.Toolbox", new Rectangle(8, 8, 220, 420));

            Label status = new Label();
            status.Bounds = new Rectangle(8, 352, 204, 60);
            box.Controls.Add(status);

            // Built only when the form is first shown. A licence refusal or any other throw lands
            // in the catch below.
            Shown += delegate
            {
                try
                {
                    ToolboxControl toolbox = new ToolboxControl();
                    toolbox.Bounds = new Rectangle(8, 20, 204, 328);
                    toolbox.Mode = ToolboxMode.VSDotNet2003Mode;
                    string[][] groups =
                    {
                        new[] { "Common Controls", "Button", "CheckBox", "ComboBox", "Label", "ListBox", "ListView", "PictureBox",
                                "ProgressBar", "RadioButton", "TextBox", "TreeView", "TrackBar", "NumericUpDown", "DateTimePicker" },
                        new[] { "Containers", "Panel", "GroupBox", "SplitContainer", "TabControl" },
                        new[] { "Data", "DataSet", "DataGridView", "BindingSource" },
                    };
                    // The first string of each array is the group caption. The rest are that
                    // group's items.
                    for (int g = 0; g < groups.Length; g++)
                    {
                        ToolboxGroup group = new ToolboxGroup();
                        group.Text = groups[g][0];
                        toolbox.ItemCollection.Add(group);
                        for (int i = 1; i < groups[g].Length; i++)
                        {
                            ToolboxItem item = new ToolboxItem();
                            // The group index times 100 plus the position: Button is 1, Panel 101
                            // and BindingSource 203. IDs stay distinct while no group holds 100
                            // items.
                            item.ID = g * 100 + i;
                            item.Text = groups[g][i];
                            // Shows, for example, "Clicked Panel (101)".
                            item.ExecuteCommand += delegate(object sender, ToolboxItemClickEventArgs e) { status.Text = "Clicked " + e.Text + " (" + e.ID + ")"; };
                            group.ItemCollection.Add(item);
                        }
                    }
                    box.Controls.Add(toolbox);
                    // Laid out once, after every group and item is in and the toolbox has its
                    // parent.
                    toolbox.AdjustLayout();
                }
                catch (Exception ex)
                {
                    status.Text = "ToolboxControl: " + ex.Message;
                }
            };
        }
    }
}
