using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.Example
{
    /// <summary>FenvaVo.Shared's visual managers: one control, a command panel with its buttons, painted
    /// under two visual styles side by side.</summary>
    public partial class MainForm
    {
        void AddSharedStyles(Control parent)
        {
            GroupBox box = AddGroup(parent, "FenvaVo.Shared visual styles", new Rectangle(8, 8, 240, 256));

            VisualStyle[] styles = { VisualStyle.Office2007_Luna, VisualStyle.VisualStudio2013_Dark };
            string[] names = { "Office 2007 Luna", "Visual Studio 2013 Dark" };
            for (int s = 0; s < styles.Length; s++)
            {
                Label name = new Label();
                name.Text = names[s];
                name.Bounds = new Rectangle(8, 20 + s * 110, 224, 18);
                box.Controls.Add(name);

                CommandPanel panel = new CommandPanel();
                panel.VisualStyle = styles[s];
                panel.Bounds = new Rectangle(8, 40 + s * 110, 224, 80);
                panel.ObjectAreaPadding = new Padding(6);
                AddArrowButtons(panel);
                box.Controls.Add(panel);
                panel.AdjustLayout();
            }
        }

        /// <summary>Adds command buttons with IDs 1 to 3 showing the left and right arrows and the close cross.</summary>
        static void AddArrowButtons(CommandPanel panel)
        {
            IMAGES_IDS[] images = { IMAGES_IDS.IdArrowLeft, IMAGES_IDS.IdArrowRight, IMAGES_IDS.ImageMdiClose };
            for (int i = 0; i < images.Length; i++)
            {
                CommandButton button = new CommandButton();
                button.ID = i + 1;
                button.InternalImageID = images[i];
                panel.ItemCollection.Add(button);
            }
        }
    }
}
