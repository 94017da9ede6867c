using System.Drawing;
using System.Windows.Forms;

namespace FenvaVo.Example
{
    /// <summary>The example's one window: it holds the library's controls, created as a user of the library would.</summary>
    public partial class MainForm : Form
    {
        readonly TabControl m_parts = new TabControl { Dock = DockStyle.Fill };

        public MainForm()
        {
            Text = "FenvaVo controls";
            ClientSize = new Size(1000, 700);
            Controls.Add(m_parts);
            AddControlsShared(Page("Shared controls"));
            AddSharedStyles(Page("Visual styles"));
            AddTabStrip(Page("Tab strip"));
            AddPropertyList(Page("Property list"));
            AddTasksPane(Page("Tasks pane"));
            AddToolbox(Page("Toolbox"));
            AddOutlookBar(Page("Outlook bar"));
            AddGrid(Page("Grid"));
            AddDocking(Page("Docking"));
            AddBackstage(Page("Backstage"));
            AddRibbon(this);
            AddCommandBars(this);
        }

        /// <summary>A page of the window for one part's controls.</summary>
        Control Page(string text)
        {
            TabPage page = new TabPage(text) { AutoScroll = true };
            m_parts.TabPages.Add(page);
            return page;
        }

        /// <summary>A group box of one part's controls on a page.</summary>
        static GroupBox AddGroup(Control parent, string text, Rectangle bounds)
        {
            GroupBox box = new GroupBox();
            box.Text = text;
            box.Bounds = bounds;
            parent.Controls.Add(box);
            return box;
        }
    }
}
