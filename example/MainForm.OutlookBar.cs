using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using FenvaVo.Controls.OutlookBar;

namespace FenvaVo.Example
{
    /// <summary>The outlook bar (FenvaVo.Controls.OutlookBar): panes of items chosen by their page buttons, the
    /// caption naming the selected pane; the splitter and the customize button move page buttons to the toolbar
    /// row and back, and the customize menu opens the navigation pane options; the layout is saved and restored
    /// through the bar's serialization. The bar is licensed: the licence check refuses it here.</summary>
    public partial class MainForm
    {
        void AddOutlookBar(Control parent)
        {
            Panel panel = new Panel();
            panel.Bounds = new Rectangle(8, 8, 240, 420);
            parent.Controls.Add(panel);

            Label status = new Label();
            status.Bounds = new Rectangle(0, 360, 240, 30);
            panel.Controls.Add(status);

            // Built on Shown inside the try. Any exception from building the bar lands in the
            // status label, and the save and restore buttons are then never added.
            Shown += delegate
            {
                try
                {
                    OutlookBarControl bar = new OutlookBarControl();
                    bar.Bounds = new Rectangle(0, 0, 240, 356);
                    panel.Controls.Add(bar);
                    // The first string of each array is the pane text and the rest are its items,
                    // which is why the item loop starts at 1.
                    string[][] panes =
                    {
                        new[] { "Mail", "Inbox", "Drafts", "Sent Items" },
                        new[] { "Calendar", "Day", "Week", "Month" },
                        new[] { "Contacts", "Phone List", "Cards" },
                        new[] { "Tasks", "To Do", "Completed" },
                    };
                    // Indexed by pane, so this array needs at least as many colours as there are
                    // panes.
                    Color[] colors = { Color.SteelBlue, Color.IndianRed, Color.SeaGreen, Color.Goldenrod };
                    for (int p = 0; p < panes.Length; p++)
                    {
                        string[] texts = panes[p];
                        OutlookBarPane pane = new OutlookBarPane();
                        pane.Text = texts[0];
                        pane.HiColorButtonImage = Square(colors[p], 16);
                        pane.HiColorToolbarImage = Square(colors[p], 16);
                        for (int i = 1; i < texts.Length; i++)
                        {
                            OutlookBarItem item = new OutlookBarItem();
                            item.Text = texts[i];
                            item.HiColorImage = Square(colors[p], 32);
                            pane.ItemCollection.Add(item);
                        }
                        bar.OutlookPanes.Add(pane);
                    }
                    bar.ActivePage = 0;
                    bar.OutlookPageButtonClick += delegate(object sender, OutlookPageButtonClickEventArgs e) { status.Text = "Page: " + e.PageButton.Text; };
                    bar.OutlookItemClick += delegate(object sender, OutlookItemClickEventArgs e) { status.Text = "Item: " + e.Item.Text; };

                    // Shared by both buttons and empty until the first save.
                    MemoryStream layout = new MemoryStream();
                    Button save = new Button { Text = "Save layout", Bounds = new Rectangle(0, 392, 116, 24) };
                    // SetLength(0) truncates the stream and moves its position back to 0, so each
                    // save replaces the last one instead of appending to it.
                    save.Click += delegate { layout.SetLength(0); new BinaryFormatter().Serialize(layout, bar); status.Text = "Layout saved"; };
                    Button restore = new Button { Text = "Restore layout", Bounds = new Rectangle(124, 392, 116, 24) };
                    restore.Click += delegate
                    {
                        // Nothing has been saved yet.
                        if (layout.Length == 0)
                            return;
                        // Serialize leaves the position at the end, so the stream is rewound
                        // before reading.
                        layout.Position = 0;
                        // The copy is passed to Recreate on the existing bar, so the bar in the
                        // panel and its handlers stay the same.
                        bar.Recreate((OutlookBarControl)new BinaryFormatter().Deserialize(layout));
                        status.Text = "Layout restored";
                    };
                    panel.Controls.Add(save);
                    panel.Controls.Add(restore);
                }
                catch (Exception ex)
                {
                    status.Text = "OutlookBarControl: " + ex.Message;
                }
            };
        }

        /// <summary>
        /// Fills an inset square with a 2 pixel transparent margin, so size 16 gives a 12 by 12
        /// square. The caller owns the bitmap.
        /// </summary>
        static Bitmap Square(Color color, int size)
        {
            Bitmap bitmap = new Bitmap(size, size);
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Brush brush = new SolidBrush(color))
                g.FillRectangle(brush, 2, 2, size - 4, size - 4);
            return bitmap;
        }
    }
}
