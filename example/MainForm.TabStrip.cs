using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Controls.TabStrip;
using FenvaVo.Shared;

namespace FenvaVo.Example
{
    /// <summary>The tab strips (FenvaVo.Controls.TabStrip): a strip whose tabs show their pages in a container,
    /// with close and scroll buttons and a choice of the styles and layouts it draws; a control with four strips
    /// where a tab dragged onto another strip moves there; and the licensed TabControlEx, refused here.</summary>
    public partial class MainForm
    {
        void AddTabStrip(Control parent)
        {
            GroupBox box = AddGroup(parent, "FenvaVo.Controls.TabStrip", new Rectangle(8, 8, 268, 420));

            Label status = new Label();
            status.Bounds = new Rectangle(8, 352, 252, 60);
            box.Controls.Add(status);

            // A strip whose tabs show their pages in a container; a click selects a tab.
            TabStrip strip = new TabStrip();
            string[] names = { "Documents", "Pictures", "Music", "Videos", "Downloads", "Desktop" };
            foreach (string name in names)
            {
                TabbedPanel page = new TabbedPanel();
                page.Text = name;
                page.Dock = DockStyle.Fill;
                page.Visible = false;
                Label text = new Label();
                text.Text = "The " + name + " page";
                text.Bounds = new Rectangle(8, 8, 200, 20);
                page.Controls.Add(text);
                strip.TabCollection.Add(new TabItem(page));
            }
            strip.EnableTabCloseButton = true;
            strip.EnableScrollButtons = true;
            strip.EnableCloseButton = true;
            strip.EnableTabSwap = true;
            // Holds the last index chosen while a tab was selected. A null selection leaves it
            // unchanged.
            int lastSelected = 0;
            strip.SelectedTabItemChanged += delegate
            {
                if (strip.SelectedTabItem != null)
                {
                    lastSelected = strip.SelectedIndex;
                    status.Text = "Selected " + strip.SelectedTabItem.Label;
                }
            };
            // The strip is re-laid out and repainted whenever it is resized.
            strip.SizeChanged += delegate { strip.AdjustLayout(); strip.Invalidate(); };

            TabStripContainerControl container = new TabStripContainerControl();
            container.Bounds = new Rectangle(8, 20, 252, 140);
            container.BackColor = SystemColors.Window;
            container.DockRelatedTabStrip = true;
            container.RelatedTabStrip = strip;
            box.Controls.Add(container);
            // A tab follows its page's visibility: hiding the container unselects it, so the tab is
            // selected again whenever the container is shown.
            container.VisibleChanged += delegate
            {
                if (container.Visible && strip.SelectedIndex < 0 && strip.TabCollection.Count > 0)
                    strip.SelectedIndex = Math.Min(lastSelected, strip.TabCollection.Count - 1);
            };

            // The styles and layouts the strip draws.
            ComboBox styles = new ComboBox();
            styles.DropDownStyle = ComboBoxStyle.DropDownList;
            styles.Bounds = new Rectangle(8, 166, 124, 22);
            // Parallel to styleNames below. The combo's index picks from this array, so both must
            // keep the same length and order.
            TabStripStyle[] styleValues = { TabStripStyle.Flat, TabStripStyle.VS2003, TabStripStyle.VS2005, TabStripStyle.VS2005Rounded,
                                            TabStripStyle.OneNote, TabStripStyle.OneNote2007, TabStripStyle.Excel, TabStripStyle.Buttons,
                                            TabStripStyle.WinXP, TabStripStyle.Simple3D };
            string[] styleNames = { "Flat", "VS2003", "VS2005", "VS2005Rounded", "OneNote", "OneNote2007", "Excel", "Buttons", "WinXP", "Simple3D" };
            styles.Items.AddRange(styleNames);
            // Attached before SelectedIndex is set to 0, so the first style is applied through
            // this handler.
            styles.SelectedIndexChanged += delegate { strip.Style = styleValues[styles.SelectedIndex]; };
            box.Controls.Add(styles);
            styles.SelectedIndex = 0;

            ComboBox layouts = new ComboBox();
            layouts.DropDownStyle = ComboBoxStyle.DropDownList;
            layouts.Bounds = new Rectangle(136, 166, 124, 22);
            TabStripLayout[] layoutValues = { TabStripLayout.AutoSize, TabStripLayout.FitSize, TabStripLayout.Fixed, TabStripLayout.Compressed };
            // Item text comes from ToString, so the list cannot drift from layoutValues.
            foreach (TabStripLayout layout in layoutValues)
                layouts.Items.Add(layout.ToString());
            strip.FixedItemSize = 60;
            layouts.SelectedIndexChanged += delegate { strip.Layout = layoutValues[layouts.SelectedIndex]; };
            box.Controls.Add(layouts);
            // Set after the handler is attached, so AutoSize is applied through it.
            layouts.SelectedIndex = 0;

            // Four strips round a content area: a tab dragged onto another strip moves there.
            MultiTabStripControl multi = new MultiTabStripControl();
            multi.Bounds = new Rectangle(8, 196, 252, 150);
            multi.BackColor = SystemColors.Window;
            string[][] sideTabs =
            {
                new[] { "Toolbox", "Server" },
                new[] { "Properties", "Classes" },
                new[] { "Output", "Errors", "Find" },
                new[] { "Start", "Form1.cs", "Program.cs" },
            };
            // The order Left, Right, Bottom, Top matches the rows of sideTabs.
            TabStrip[] strips = { multi.LeftTabStrip, multi.RightTabStrip, multi.BottomTabStrip, multi.TopTabStrip };
            for (int s = 0; s < strips.Length; s++)
            {
                TabStrip side = strips[s];
                side.Style = TabStripStyle.VS2005;
                foreach (string label in sideTabs[s])
                    side.AddTab(label);
                side.SelectedIndex = 0;
                side.TrackTabItem += delegate(object sender, TrackTabItemEventArgs e)
                {
                    // Only the end of a drag moves a tab.
                    if (e.TrackState != TrackTabItemState.End)
                        return;
                    TabStrip source = (TabStrip)sender;
                    // Converts the drop point from the source strip's coordinates, through the
                    // screen, to multi's client coordinates, where the strips' Bounds are
                    // compared.
                    Point drop = multi.PointToClient(source.PointToScreen(e.MousePosition));
                    foreach (TabStrip target in strips)
                    {
                        // Dropping on the source strip or outside every strip moves nothing.
                        if (target == source || !target.Bounds.Contains(drop))
                            continue;
                        // Read before Remove. Only the label moves, and the target builds a new
                        // tab from it.
                        string label = e.TrackedTabItem.Label;
                        source.TabCollection.Remove(e.TrackedTabItem);
                        target.AddTab(label);
                        // AddTab appends, so the new tab is the last one.
                        target.TabCollection[target.TabCollection.Count - 1].Selected = true;
                        status.Text = "Moved " + label;
                        break;
                    }
                };
            }
            box.Controls.Add(multi);

            // The licensed tab control: the licence check refuses it here.
            Shown += delegate
            {
                try
                {
                    TabControlEx tabControl = new TabControlEx();
                    tabControl.Bounds = new Rectangle(8, 352, 252, 60);
                    box.Controls.Add(tabControl);
                }
                catch (Exception ex)
                {
                    status.Text = "TabControlEx: " + ex.Message;
                }
            };
        }
    }
}
