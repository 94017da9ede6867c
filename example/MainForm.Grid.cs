using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Controls.Grid;
using FenvaVo.Visualization;

namespace FenvaVo.Example
{
    /// <summary>The grid (FenvaVo.Controls.Grid): a grid with a column of each cell type, a grid to sort (header
    /// click), group (drag a header to the group box), filter (the Age filter button), resize and reorder, with
    /// its field chooser, styles editor, a visual style and print preview; and a DBGrid bound to a DataTable.</summary>
    public partial class MainForm
    {
        /// <summary>
        /// Shared by all three grids and the four buttons. Each handler overwrites it, so it shows
        /// only the latest event.
        /// </summary>
        private Label m_gridStatus;

        void AddGrid(Control parent)
        {
            GroupBox box = AddGroup(parent, "FenvaVo.Controls.Grid", new Rectangle(8, 8, 984, 256));

            TabControl tabs = new TabControl();
            tabs.Bounds = new Rectangle(8, 18, 820, 210);
            box.Controls.Add(tabs);
            m_gridStatus = new Label();
            m_gridStatus.Bounds = new Rectangle(8, 230, 968, 20);
            box.Controls.Add(m_gridStatus);

            TabPage cellsPage = new TabPage("Cell types");
            cellsPage.Controls.Add(NewCellTypesGrid());
            tabs.TabPages.Add(cellsPage);

            // Kept in a local because the field chooser, styles editor, style and print preview
            // buttons all act on this grid.
            GridControl people = NewPeopleGrid();
            TabPage peoplePage = new TabPage("Sort, group, filter");
            peoplePage.Controls.Add(people);
            tabs.TabPages.Add(peoplePage);

            TabPage dbPage = new TabPage("DBGrid");
            dbPage.Controls.Add(NewDBGrid());
            tabs.TabPages.Add(dbPage);

            // Captions and actions are paired by index and the loop runs over captions.Length, so
            // both arrays must keep the same length and order.
            string[] captions = { "Field chooser", "Styles editor", "Office 2003 style", "Print preview" };
            EventHandler[] actions =
            {
                delegate { new FieldChooser(people).Show(this); },
                delegate { new GridStylesEditorForm(people, null).Show(this); },
                delegate { people.SetVisualStyle(VisualStyle.Office2003); m_gridStatus.Text = "Style: " + people.GridVisualStyle.StyleName; },
                delegate
                {
                    // An InvalidPrinterException is shown in the status label instead of leaving
                    // the click handler.
                    try
                    {
                        // A dialog shown with ShowDialog is not disposed on close, so the using
                        // block disposes it.
                        using (PrintPreviewDialog preview = new PrintPreviewDialog())
                        {
                            preview.Document = people.PrintDocument;
                            preview.ShowDialog(this);
                        }
                    }
                    catch (System.Drawing.Printing.InvalidPrinterException ex)
                    {
                        m_gridStatus.Text = ex.Message;
                    }
                },
            };
            // Buttons stack 32 pixels apart. The fourth (i = 3) sits at y = 136, and its height of
            // 26 leaves a 6 pixel gap.
            for (int i = 0; i < captions.Length; i++)
            {
                Button button = new Button();
                button.Text = captions[i];
                button.Bounds = new Rectangle(836, 40 + i * 32, 140, 26);
                button.Click += actions[i];
                box.Controls.Add(button);
            }
        }

        /// <summary>
        /// DataIndex is the column count before the Add, so columns get 0, 1, 2… in the order they
        /// are added. AddRow relies on that order.
        /// </summary>
        static GridColumn AddColumn(GridControl grid, string name, GridDataType type, int width)
        {
            GridColumn column = new GridColumn();
            column.ColumnName = name;
            column.DataType = type;
            column.Width = width;
            column.DataIndex = grid.ColumnCollection.Count;
            grid.ColumnCollection.Add(column);
            return column;
        }

        /// <summary>
        /// The row joins the row collection first, and then its items are filled by position. Value
        /// i goes to item i, the column whose DataIndex is i, so values must follow column order.
        /// </summary>
        static GridDataRow AddRow(GridControl grid, params object[] values)
        {
            GridDataRow row = new GridDataRow();
            grid.GridControlData.RowCollection.Add(row);
            for (int i = 0; i < values.Length; i++)
                row.ItemCollection[i].ItemData = values[i];
            return row;
        }

        GridControl NewCellTypesGrid()
        {
            GridControl grid = new GridControl();
            grid.Dock = DockStyle.Fill;
            grid.BeginEditType = BeginEditType.FirstClickOnActive;
            // Name and type pairs in display order. The 17 values passed to AddRow below must
            // follow this same order.
            object[][] columns =
            {
                new object[] { "Text", GridDataType.Standard }, new object[] { "Check", GridDataType.CheckBox },
                new object[] { "Combo", GridDataType.ComboBox }, new object[] { "Date", GridDataType.Date },
                new object[] { "Colour", GridDataType.Color }, new object[] { "Font", GridDataType.Font },
                new object[] { "Image", GridDataType.Image }, new object[] { "Image list", GridDataType.ImageList },
                new object[] { "Image text", GridDataType.ImageAndText }, new object[] { "Link", GridDataType.Hyperlink },
                new object[] { "Mask", GridDataType.MaskEdit }, new object[] { "Password", GridDataType.PasswordEdit },
                new object[] { "Spin", GridDataType.SpinButton }, new object[] { "Push", GridDataType.PushButton },
                new object[] { "Command", GridDataType.CommandButton }, new object[] { "File", GridDataType.FilePath },
                new object[] { "Folder", GridDataType.FolderPath },
            };
            foreach (object[] column in columns)
                AddColumn(grid, (string)column[0], (GridDataType)column[1], 80);

            // One bitmap serves the Image column, the image list and the image text item of every
            // row.
            Bitmap picture = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(picture))
                g.FillEllipse(Brushes.SteelBlue, 1, 1, 14, 14);
            ImageList images = new ImageList();
            images.Images.Add(picture);
            images.Images.Add(SystemIcons.Information.ToBitmap());

            // r drives every value, so the three rows differ. For example, the font is 9, 10 or 11
            // points and the colour's red part is 0, 60 or 120.
            for (int r = 0; r < 3; r++)
            {
                // A new option list per row, since each holds its own SelectionIndex (r picks Red,
                // Green or Blue).
                GridDataItemOptionList options = new GridDataItemOptionList(ComboBoxStyle.DropDownList);
                options.AddString("Red");
                options.AddString("Green");
                options.AddString("Blue");
                options.SelectionIndex = r;
                GridDateTimePickerData date = new GridDateTimePickerData();
                date.Value = new DateTime(2024, 1, 1).AddDays(r * 31);
                GridImageListData imageList = new GridImageListData();
                imageList.Images = images;
                // The list holds two images, so r % 2 alternates 0, 1, 0.
                imageList.SelectionIndex = r % 2;
                GridImageTextItem imageText = new GridImageTextItem();
                imageText.ItemText = "Item " + r;
                imageText.ImageData = picture;
                GridMaskedEditData mask = new GridMaskedEditData();
                mask.Mask = "000-0000";
                // r = 2 gives "555-0122": seven digits, as the mask asks.
                mask.Text = "555-01" + r + r;
                GridSpinBoxData spin = new GridSpinBoxData();
                spin.Value = r * 10;
                AddRow(grid, "Row " + (r + 1), r % 2 == 0, options, date, Color.FromArgb(60 * r, 120, 200), new Font("Arial", 9 + r),
                    picture, imageList, imageText, "http://example.org/" + r, mask, "secret" + r, spin, "Push", "Run",
                    "/tmp/file" + r + ".txt", "/tmp");
            }
            grid.CellExecuteCommand += delegate(object sender, CellEventArgs e)
            {
                // RowIndex counts from 0 and is shown counting from 1.
                m_gridStatus.Text = "Command: " + e.GridCell.Column.ColumnName + ", row " + (e.GridCell.RowIndex + 1);
            };
            return grid;
        }

        GridControl NewPeopleGrid()
        {
            GridControl grid = new GridControl();
            grid.Dock = DockStyle.Fill;
            grid.ShowGroupBox = true;
            AddColumn(grid, "Name", GridDataType.Standard, 120);
            AddColumn(grid, "City", GridDataType.Standard, 100);
            // Kept for the filter: SetFilter takes the column and ClearFilter its DataIndex.
            GridColumn age = AddColumn(grid, "Age", GridDataType.Standard, 70);
            AddColumn(grid, "Member", GridDataType.CheckBox, 60);
            // People rows supply only four values, so this hidden column's items are never set
            // here.
            AddColumn(grid, "Notes", GridDataType.Standard, 160).Visible = false;
            age.EnableFilter = true;

            object[][] people =
            {
                new object[] { "Anna", "Oslo", 34, true }, new object[] { "Ben", "Bergen", 27, false },
                new object[] { "Clara", "Oslo", 45, true }, new object[] { "David", "Tromsø", 31, false },
                new object[] { "Eva", "Bergen", 52, true }, new object[] { "Frank", "Oslo", 23, true },
            };
            foreach (object[] person in people)
                AddRow(grid, person);
            // Index 1 is City, from the order the columns were added above.
            grid.AddGroupByColumn(grid.ColumnCollection[1], true);

            // Captured by the menu items and the Filter handler. Each menu item sets it before
            // calling SetFilter or ClearFilter, so the handler sees the new bound.
            int minimumAge = 0;
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add("Age 30 and over", null, delegate { minimumAge = 30; grid.SetFilter(age, true); });
            menu.Items.Add("Everyone", null, delegate { minimumAge = 0; grid.ClearFilter(age.DataIndex, true); });
            // The same menu instance is returned on every request.
            grid.FilterMenuNeeded += delegate(object sender, GridFilterMenuNeededEventArgs e) { e.FilterMenu = menu; };
            grid.Filter += delegate(object sender, GridFilterEventArgs e)
            {
                // Only int ages below the bound are filtered, so empty or non-int items always
                // stay. At 30, Ben (27) and Frank (23) are filtered. At 0, no one is.
                e.Filtered = e.DataItem != null && e.DataItem.ItemData is int && (int)e.DataItem.ItemData < minimumAge;
            };
            grid.SelectionChanged += delegate
            {
                GridSelectionRange range = grid.CurrentSelection;
                // CurrentSelection may be null. X holds columns and Y holds rows.
                m_gridStatus.Text = range == null ? "No selection" :
                    "Selection: columns " + range.StartN.X + "-" + range.EndN.X + ", rows " + range.StartN.Y + "-" + range.EndN.Y;
            };
            grid.DataItemUpdated += delegate(object sender, DataItemUpdatedEventArgs e)
            {
                m_gridStatus.Text = "Changed " + e.Column.ColumnName + " to " + e.DataItem.ItemData;
            };
            return grid;
        }

        /// <summary>
        /// The DBGrid shows a DataTable. Edits and added rows go into the table and are reported
        /// through its RowChanged event.
        /// </summary>
        DBGrid NewDBGrid()
        {
            DataTable table = new DataTable("Products");
            table.Columns.Add("Product", typeof(string));
            table.Columns.Add("Price", typeof(decimal));
            table.Columns.Add("In stock", typeof(bool));
            table.Rows.Add("Tea", 3.5m, true);
            table.Rows.Add("Coffee", 4.2m, true);
            table.Rows.Add("Cocoa", 2.9m, false);

            DBGrid grid = new DBGrid();
            grid.Dock = DockStyle.Fill;
            grid.AllowUserToAddRows = true;
            grid.DataSource = table;
            // Subscribed after the three initial rows, so only later edits or added rows update
            // the status.
            table.RowChanged += delegate(object sender, DataRowChangeEventArgs e)
            {
                m_gridStatus.Text = "Table row " + table.Rows.IndexOf(e.Row) + ": " + string.Join(", ", e.Row.ItemArray);
            };
            return grid;
        }
    }
}
