/*
 * Exercises a data grid control, its data-bound DBGrid subtype, its styles editor and its printing
 * through xUnit tests that drive the controls directly, without a shown form. Each test builds a
 * grid through NewGrid, AddColumn and AddRow (or People and Products), calls AdjustLayout so that
 * column bounds and the Cells list exist, then sends mouse presses and keys through the nested
 * Grid class and reads the shown order back through Column or CellAt. Every grid and menu with a
 * window goes into the static made list, and Dispose frees them after each test. Protected members
 * of the framework and the editor are reached by reflection in Field and PrintPages.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using FenvaVo.Controls.Grid;
using FenvaVo.Visualization;
using Xunit;

namespace FenvaVo.Tests
{
	/// <summary>
	/// xUnit builds a new instance of this class for each test and calls Dispose when that test
	/// finishes, so cleanup runs once per test.
	/// </summary>
	public class GridTests : IDisposable
	{
		// The grids and menus a test makes (each with a window) are disposed when it ends, so that
		// no window of theirs is left to take messages during later tests.
		static readonly List<Control> made = new List<Control>();

		/// <summary>
		/// The list is static so the nested Grid and DB constructors can register themselves
		/// without a reference to the test instance. Clearing it afterwards stops the next test
		/// from disposing the same controls again.
		/// </summary>
		public void Dispose()
		{
			foreach (Control control in made)
				control.Dispose();
			made.Clear();
		}

		// The grid's mouse handlers run as the window system calls them: the press captures the mouse first.
		class Grid : GridControl
		{
			/// <summary>
			/// The handle is made at once because the grid is never put on a form, and mouse
			/// capture and the handlers need a window. Registering it in made lets Dispose free
			/// that window.
			/// </summary>
			public Grid() { CreateHandle(); made.Add(this); }

			/// <summary>
			/// Presses and releases report one click and moves report none, all with the left
			/// button. The point is in client coordinates, as the column and cell bounds are.
			/// </summary>
			public void Down(Point p) { Capture = true; OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0)); }
			public void Move(Point p) { OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, p.X, p.Y, 0)); }
			public void Up(Point p) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0)); }
			/// <summary>
			/// Press and release fall on the same point with no move between them, so no column
			/// drag or resize distance builds up.
			/// </summary>
			public void Click(Point p) { Down(p); Up(p); }
			// A key as the form hands it on, past the focused editor.
			public bool DialogKey(Keys key) { return ProcessDialogKey(key); }

			/// <summary>
			/// The paint runs on an off-screen bitmap the size of the control, so a test only
			/// learns that drawing completes without throwing. A zero width or height would make
			/// the Bitmap constructor throw.
			/// </summary>
			public void Draw()
			{
				using (Bitmap bitmap = new Bitmap(Width, Height))
				using (Graphics g = Graphics.FromImage(bitmap))
					OnPaint(new PaintEventArgs(g, ClientRectangle));
			}
		}

		/// <summary>
		/// Every column added here has the NotSet type, and the height is fixed at 300 so the row
		/// area has room for the sample rows.
		/// </summary>
		static Grid NewGrid(int width, params string[] columns)
		{
			Grid grid = new Grid();
			grid.Size = new Size(width, 300);
			foreach (string name in columns)
				AddColumn(grid, name, GridDataType.NotSet);
			return grid;
		}

		/// <summary>
		/// DataIndex is the count before the add, so the nth column added reads item n of every
		/// row. The column is returned so a caller can set its Width in the same statement.
		/// </summary>
		static GridColumn AddColumn(GridControl grid, string name, GridDataType type)
		{
			GridColumn column = new GridColumn();
			column.ColumnName = name;
			column.DataType = type;
			column.DataIndex = grid.ColumnCollection.Count;
			grid.ColumnCollection.Add(column);
			return column;
		}

		/// <summary>
		/// The row is added to the grid before its values are set, and the items indexed after that
		/// are taken to exist by then. Values must not outnumber the columns.
		/// </summary>
		static GridDataRow AddRow(GridControl grid, params object[] values)
		{
			GridDataRow row = new GridDataRow();
			grid.GridControlData.RowCollection.Add(row);
			for (int i = 0; i < values.Length; i++)
				row.ItemCollection[i].ItemData = values[i];
			return row;
		}

		// The values of one column in displayed order (sorted, grouped rows included; group nodes give their key).
		static List<object> Column(GridControl grid, int dataIndex)
		{
			List<object> values = new List<object>();
			// GetRowCount counts every display row, hidden ones too, and GetRow maps a display
			// index through the current sort. Only rows still Visible are kept, so collapsed rows
			// drop out, and so do filtered rows while the grid hides them.
			for (int i = 0; i < grid.GridControlData.GetRowCount(); i++)
			{
				GridDataRow row = grid.GridControlData.GetRow(i, grid.SortedColumn);
				if (row.Visible)
					values.Add(row is GroupNode ? "[" + ((GroupNode)row).DataItem.ItemData + "]" : row.ItemCollection[dataIndex].ItemData);
			}
			return values;
		}

		/// <summary>
		/// Cells holds only the cells of the last layout, so First throws unless AdjustLayout has
		/// run and the cell is in view. Column is X and row is Y, as in FocusedItemLocation.
		/// </summary>
		static Cell CellAt(GridControl grid, int column, int row)
		{
			return grid.Cells.Cast<Cell>().First(c => c.ColumnIndex == column && c.RowIndex == row);
		}

		static Point Center(Rectangle r)
		{
			// Integer division rounds down. For example, a rectangle at left 10 with width 61
			// gives X 40.
			return new Point(r.Left + r.Width / 2, r.Top + r.Height / 2);
		}

		/// <summary>
		/// There are five rows in three cities: two in Oslo, two in Bergen and one in Tromso. The
		/// ages are 27, 31, 34, 45 and 52, all different, so a sort by age has a single right
		/// order.
		/// </summary>
		static Grid People()
		{
			Grid grid = NewGrid(600, "Name", "City", "Age");
			AddRow(grid, "Anna", "Oslo", 34);
			AddRow(grid, "Ben", "Bergen", 27);
			AddRow(grid, "Clara", "Oslo", 45);
			AddRow(grid, "David", "Tromso", 31);
			AddRow(grid, "Eva", "Bergen", 52);
			return grid;
		}

		[Fact]
		public void EachCellTypeIsCreatedAndDrawnAndATextEditReachesItsItem()
		{
			// Each entry holds a data type, the cell class that type must produce, and a sample
			// value of the kind that cell holds.
			object[][] columns =
			{
				new object[] { GridDataType.Standard, typeof(TextCell), "Text" },
				new object[] { GridDataType.CheckBox, typeof(CheckBoxCell), true },
				new object[] { GridDataType.ComboBox, typeof(ComboBoxCell), new GridDataItemOptionList() },
				new object[] { GridDataType.Date, typeof(DateTimeCell), new GridDateTimePickerData() },
				new object[] { GridDataType.Color, typeof(ColorCell), Color.Red },
				new object[] { GridDataType.Font, typeof(FontBrowserCell), SystemFonts.DefaultFont },
				new object[] { GridDataType.Image, typeof(ImageCell), new Bitmap(8, 8) },
				new object[] { GridDataType.ImageList, typeof(ImageListCell), new GridImageListData() },
				new object[] { GridDataType.ImageAndText, typeof(ImageTextCell), new GridImageTextItem() },
				new object[] { GridDataType.Hyperlink, typeof(HyperlinkCell), "http://example.org" },
				new object[] { GridDataType.MaskEdit, typeof(MaskEditCell), new GridMaskedEditData() },
				new object[] { GridDataType.PasswordEdit, typeof(PasswordEditCell), "secret" },
				new object[] { GridDataType.SpinButton, typeof(SpinButtonCell), new GridSpinBoxData() },
				new object[] { GridDataType.PushButton, typeof(PushButtonCell), "Push" },
				new object[] { GridDataType.CommandButton, typeof(CommandButtonCell), "Run" },
				new object[] { GridDataType.FilePath, typeof(FileBrowserCell), "/tmp/a.txt" },
				new object[] { GridDataType.FolderPath, typeof(FolderBrowserCell), "/tmp" },
			};
			// At 70 pixels per column the 17 columns of width 60 all fit in the 1190-pixel width,
			// so each one gets a cell in the layout.
			Grid grid = NewGrid(columns.Length * 70);
			foreach (object[] column in columns)
				AddColumn(grid, column[0].ToString(), (GridDataType)column[0]).Width = 60;
			// The single row takes the third element of every entry, one value per column in the
			// same order.
			AddRow(grid, columns.Select(c => c[2]).ToArray());
			grid.AdjustLayout();

			for (int i = 0; i < columns.Length; i++)
				Assert.IsType((Type)columns[i][1], CellAt(grid, i, 0));
			grid.Draw();

			// Column 0 is the Standard text column, so the editor that F2 opens takes plain text.
			grid.FocusedItemLocation = new Point(0, 0);
			// F2 must report the key as handled, and that starts the edit that CellAt then finds
			// an EditControl for.
			Assert.True(grid.ProcessKey(Keys.F2, false, true));
			Cell cell = CellAt(grid, 0, 0);
			cell.EditControl.Text = "Edited";
			// EndEditCell copies the editor text into the row's item, which the assertion reads
			// straight from the row collection.
			grid.EndEditCell(cell);
			Assert.Equal("Edited", grid.GridControlData.RowCollection[0].ItemCollection[0].ItemData);
		}

		[Fact]
		public void ADateCellEditsAndStoresANewDate()
		{
			Grid grid = NewGrid(300);
			AddColumn(grid, "Date", GridDataType.Date).Width = 120;
			GridDateTimePickerData date = new GridDateTimePickerData();
			date.Value = new DateTime(2024, 1, 1);
			AddRow(grid, date);
			grid.AdjustLayout();
			grid.FocusedItemLocation = new Point(0, 0);
			Assert.True(grid.ProcessKey(Keys.F2, false, true));
			Cell cell = CellAt(grid, 0, 0);
			((DateTimePicker)cell.EditControl).Value = new DateTime(2024, 1, 25);
			grid.EndEditCell(cell);
			// The stored value is read back out of the picker data object held as ItemData, so the
			// cell updates that object rather than replacing it with a bare DateTime.
			Assert.Equal(new DateTime(2024, 1, 25), ((GridDateTimePickerData)cell.DataItem.ItemData).Value);
		}

		[Fact]
		public void HeaderClicksSortAscendingThenDescending()
		{
			Grid grid = People();
			grid.AdjustLayout();
			GridColumn age = grid.ColumnCollection[2];
			// One click on the header's center sorts the column ascending: 27, 31, 34, 45, 52.
			grid.Click(Center(age.Bounds));
			Assert.Equal(new object[] { 27, 31, 34, 45, 52 }, Column(grid, 2));
			Assert.Same(age, grid.SortedColumn);
			grid.Click(Center(age.Bounds));
			Assert.Equal(new object[] { 52, 45, 34, 31, 27 }, Column(grid, 2));
			// Sorted with SortedAZ false marks the second click's descending order.
			Assert.True(age.Sorted && !age.SortedAZ);
		}

		[Fact]
		public void DraggingAHeaderToTheGroupBoxGroupsAndTheExpandBoxCollapses()
		{
			Grid grid = People();
			grid.ShowGroupBox = true;
			grid.AdjustLayout();
			GridColumn city = grid.ColumnCollection[1];
			Point from = Center(city.Bounds);
			grid.Down(from);
			// The 20-pixel move upward turns the press into a column drag. The release near the
			// top-left corner falls inside the group box that ShowGroupBox adds.
			grid.Move(new Point(from.X, from.Y - 20));
			grid.Up(new Point(20, 10));
			// Groups follow key order (Bergen, Oslo, Tromso). GroupedNames sorts the names inside
			// each group, so the order of rows within a group does not matter here.
			Assert.Equal(new object[] { "[Bergen]", "Ben", "Eva", "[Oslo]", "Anna", "Clara", "[Tromso]", "David" }, GroupedNames(grid));

			GroupCell groupCell = grid.Cells.OfType<GroupCell>().First();
			// The expand box lies inside the cell's content rectangle. The first GroupCell is
			// Bergen's, so collapsing it takes its two rows out of the list.
			Rectangle box = groupCell.CalcExpandBoxRect(groupCell.CalcContentRect());
			grid.Click(Center(box));
			Assert.True(((GroupNode)groupCell.Row).Collapsed);
			Assert.Equal(new object[] { "[Bergen]", "[Oslo]", "Anna", "Clara", "[Tromso]", "David" }, GroupedNames(grid));
		}

		// Group keys in brackets followed by the names of their rows, each group's rows in name order.
		static object[] GroupedNames(GridControl grid)
		{
			// Names are buffered until the next group key, then flushed in name order ahead of
			// that key. The flush after the loop covers the last group.
			List<object> result = new List<object>();
			List<string> names = new List<string>();
			foreach (object value in Column(grid, 0))
			{
				string text = (string)value;
				if (text.StartsWith("["))
				{
					result.AddRange(names.OrderBy(n => n));
					names.Clear();
					result.Add(text);
				}
				else
					names.Add(text);
			}
			result.AddRange(names.OrderBy(n => n));
			return result.ToArray();
		}

		[Fact]
		public void TheFilterButtonShowsTheMenuAndFilteredRowsAreHidden()
		{
			Grid grid = People();
			GridColumn age = grid.ColumnCollection[2];
			// EnableFilter puts a filter button at the header's right end, and the click four
			// pixels inside the right edge lands on it.
			age.EnableFilter = true;
			grid.AdjustLayout();
			ContextMenuStrip menu = new ContextMenuStrip();
			// The menu owns a window, so it is freed with the grids when the test ends.
			made.Add(menu);
			grid.FilterMenuNeeded += (s, e) => { Assert.Same(age, e.Column); e.FilterMenu = menu; };
			// Filtered set true hides a row. Ages 27 and 31 fall under 33, which leaves the rows
			// aged 34, 45 and 52.
			grid.Filter += (s, e) => e.Filtered = (int)e.DataItem.ItemData < 33;
			grid.Click(new Point(age.Bounds.Right - 4, age.Bounds.Top + age.Bounds.Height / 2));
			Assert.True(menu.Visible);
			// Closing the menu stops it from staying open during the rest of the test.
			menu.Close();

			grid.SetFilter(age, true);
			Assert.Equal(new object[] { "Anna", "Clara", "Eva" }, Column(grid, 0));
			Assert.True((age.FilterSortStatus & FilterAndSortStatus.Filtered) != 0);
			// ClearFilter takes the column's DataIndex, and lifting the only filter brings back
			// all five rows.
			grid.ClearFilter(age.DataIndex, true);
			Assert.Equal(5, Column(grid, 0).Count);
		}

		[Fact]
		public void HeadersResizeAndReorderAndTheFieldChooserShowsHiddenColumns()
		{
			Grid grid = People();
			grid.AdjustLayout();
			GridColumn name = grid.ColumnCollection[0];
			int width = name.Width;
			// The press lands on the header's last pixel column, which the grid takes as its
			// resize border, so the 30-pixel drag widens the column by 30.
			Point border = new Point(name.Bounds.Right - 1, name.Bounds.Top + 5);
			grid.Down(border);
			grid.Move(new Point(border.X + 30, border.Y));
			grid.Up(new Point(border.X + 30, border.Y));
			Assert.Equal(width + 30, name.Width);

			// Layout runs again so the other headers' bounds follow the wider first column before
			// they are hit-tested.
			grid.AdjustLayout();
			GridColumn age = grid.ColumnCollection[2];
			Point from = Center(age.Bounds);
			grid.Down(from);
			grid.Move(new Point(from.X - 20, from.Y + 10));
			// The move of 20 left and 10 down starts a column drag. Dropping three pixels inside
			// the name header's left edge puts Age before it, giving Age, Name, City.
			grid.Up(new Point(name.Bounds.Left + 3, from.Y));
			Assert.Equal(new[] { "Age", "Name", "City" }, grid.ColumnCollection.Cast<GridColumn>().Select(c => c.ColumnName));

			name.Visible = false;
			FieldChooser chooser = new FieldChooser(grid);
			chooser.Show();
			ListBox list = chooser.Controls.OfType<ListBox>().Single();
			// The field chooser's list holds only hidden columns, here the one just hidden.
			Assert.Equal(new object[] { name }, list.Items.Cast<object>());
			// After the reorder, column 0 is Age. Ending a drag of the hidden column on that
			// header shows it again and takes it off the chooser's list.
			grid.EndDragColumn(name, new Point(grid.ColumnCollection[0].Bounds.Right - 3, grid.ColumnCollection[0].Bounds.Top + 5));
			Assert.True(name.Visible);
			Assert.Empty(list.Items);
			chooser.Dispose();
		}

		[Fact]
		public void ClicksAndKeysSelectAndMoveTheFocus()
		{
			Grid grid = People();
			grid.AdjustLayout();
			int changes = 0;
			grid.SelectionChanged += (s, e) => changes++;
			// The click makes cell (1,1) focused and a single-cell selection, and SelectionChanged
			// must have fired at least once.
			grid.Click(Center(CellAt(grid, 1, 1).Bounds));
			Assert.Equal(new Point(1, 1), grid.FocusedItemLocation);
			Assert.True(grid.CurrentSelection.IsSingleCell);
			Assert.True(changes > 0);

			// The second argument acts as Shift held here. Down then Right stretches the range
			// from (1,1) to (2,2) and keeps its start.
			grid.ProcessKey(Keys.Down, true, true);
			grid.ProcessKey(Keys.Right, true, true);
			Assert.Equal(new Point(1, 1), grid.CurrentSelection.StartN);
			Assert.Equal(new Point(2, 2), grid.CurrentSelection.EndN);
			Assert.True(grid.IsRowInSelectionRange(2));

			// Without Shift, Up moves the focus to (1,0) and shrinks the selection to that one
			// cell again.
			grid.ProcessKey(Keys.Up, false, true);
			Assert.Equal(new Point(1, 0), grid.FocusedItemLocation);
			Assert.True(grid.CurrentSelection.IsSingleCell);

			// The point near the top-left corner selects the whole grid, from (0,0) to (2,4):
			// three columns and five rows.
			grid.Click(new Point(5, 8));
			Assert.Equal(new Point(2, 4), grid.CurrentSelection.EndN);
			Assert.Equal(new Point(0, 0), grid.CurrentSelection.StartN);
		}

		[Fact]
		public void SelectionChangedStaysOnAfterDragsOverAGroupRowOrTheHeadersAndAHeaderPressWithoutSelection()
		{
			Grid grid = People();
			grid.AddGroupByColumn(grid.ColumnCollection[1], true);
			grid.AdjustLayout();
			int changes = 0;
			grid.SelectionChanged += (s, e) => changes++;
			// The drag starts on the first data cell. One drag ends over the last group row and
			// the other over the first header.
			Point cell = Center(grid.Cells.Cast<Cell>().First(c => !(c.Row is GroupNode)).Bounds);
			Point[] overs = { Center(grid.Cells.Cast<Cell>().Last(c => c.Row is GroupNode).Bounds), Center(grid.ColumnCollection[0].Bounds) };
			foreach (Point over in overs)
			{
				grid.Down(cell);
				grid.Move(over);
				grid.Up(over);
				// The counter is reset after each drag so that only SelectAll is counted. Exactly
				// one change shows that the drag did not leave SelectionChanged switched off.
				changes = 0;
				grid.SelectAll();
				Assert.Equal(1, changes);
			}

			// With selection and header click actions both off, a header press does nothing. The
			// check after it shows that even this press leaves the event working.
			grid.SelectionType = GridSelectionType.None;
			grid.HeaderClickAction = GridColumnHeaderClickAction.None;
			grid.Click(overs[1]);
			grid.SelectionType = GridSelectionType.Cell;
			changes = 0;
			grid.SelectAll();
			Assert.Equal(1, changes);
		}

		[Fact]
		public void EnterAfterAnEditInAGroupedGridGoesToTheNextRowShownPastGroupRows()
		{
			Grid grid = People();
			grid.AddGroupByColumn(grid.ColumnCollection[1], true);
			grid.Sort(grid.ColumnCollection[0], true);
			// Grouped by city and sorted by name, display row 1 is the first data row under
			// Bergen, and rows 0, 3 and 6 are group rows.
			Assert.Equal(new object[] { "[Bergen]", "Ben", "Eva", "[Oslo]", "Anna", "Clara", "[Tromso]", "David" }, Column(grid, 0));
			grid.FocusedItemLocation = new Point(0, 1);
			grid.ProcessKey(Keys.F2, false, true);
			CellAt(grid, 0, 1).EditControl.Text = "Bert";
			// DialogKey has to return true for the grid to take Enter. Enter commits the edit and
			// moves the focus down one row, from 1 to 2.
			Assert.True(grid.DialogKey(Keys.Enter));
			Assert.Equal(new Point(0, 2), grid.FocusedItemLocation);
			grid.ProcessKey(Keys.F2, false, true);
			CellAt(grid, 0, 2).EditControl.Text = "Evi";
			Assert.True(grid.DialogKey(Keys.Enter));
			// From row 2, the last Bergen row, Enter passes over the Oslo group row at 3 and lands
			// on row 4. The edited text stays at row 2 because that row's name still sorts there
			// within its group.
			Assert.Equal(new Point(0, 4), grid.FocusedItemLocation);
			Assert.Equal("Evi", Column(grid, 0)[2]);
		}

		[Fact]
		public void DownToTheLastRowOfAGroupedGridScrollsItFullyIntoView()
		{
			// Group rows are taller than data rows, so fewer rows fit than the area's height over a data row's.
			Grid grid = People();
			grid.Height = 150;
			grid.AddGroupByColumn(grid.ColumnCollection[1], true);
			grid.Sort(grid.ColumnCollection[0], true);
			grid.FocusedItemLocation = new Point(0, 1);
			// Six presses take the focus from row 1 to row 7, one display row each, group rows
			// included. Row 7 is the last of the eight.
			for (int i = 0; i < 6; i++)
				grid.ProcessKey(Keys.Down, false, true);
			Assert.Equal(new Point(0, 7), grid.FocusedItemLocation);
			// A row that has cells after the layout is in view, so this checks that the last row
			// was scrolled to.
			Assert.Contains(grid.Cells.Cast<Cell>(), c => c.RowIndex == 7);
		}

		[Fact]
		public void PageKeysInAGroupedGridMoveOnlyAsFarAsTheRowsThatFitByTheirHeights()
		{
			// Group rows are taller than data rows: the row a page key leaves still shows with the row it reaches.
			Grid grid = People();
			grid.Height = 150;
			grid.AddGroupByColumn(grid.ColumnCollection[1], true);
			grid.Sort(grid.ColumnCollection[0], true);
			grid.FocusedItemLocation = new Point(0, 1);
			grid.ProcessKey(Keys.PageDown, false, true);
			// From row 1 a page lands on row 5, and row 1 still has cells, so the page moved only
			// as far as the rows that fit.
			Assert.Equal(new Point(0, 5), grid.FocusedItemLocation);
			Assert.Contains(grid.Cells.Cast<Cell>(), c => c.RowIndex == 1);
			// Shift+Page Up keeps the focused row, and so its row marker, fully in view.
			grid.ProcessKey(Keys.PageUp, true, true);
			Assert.Contains(grid.Cells.Cast<Cell>(), c => c.RowIndex == grid.FocusedItemLocation.Y);
		}

		[Fact]
		public void EditsRaiseTheChangeEventsAndVirtualModeAsksForValues()
		{
			Grid grid = People();
			grid.AdjustLayout();
			List<string> events = new List<string>();
			// The end-edit handler still sees the item's old value. Cancel is set when the new
			// text is the word Keep, so that edit changes nothing.
			grid.DataItemEndEdit += (s, e) => { events.Add("end " + e.DataItem.ItemData); e.Cancel = "Keep".Equals(e.NewData); };
			grid.DataItemUpdated += (s, e) => events.Add("updated " + e.Column.ColumnName + "=" + e.DataItem.ItemData);
			grid.FocusedItemLocation = new Point(1, 0);
			grid.ProcessKey(Keys.F2, false, true);
			Cell cell = CellAt(grid, 1, 0);
			cell.EditControl.Text = "Paris";
			grid.EndEditCell(cell);
			grid.ProcessKey(Keys.F2, false, true);
			cell = CellAt(grid, 1, 0);
			cell.EditControl.Text = "Keep";
			grid.EndEditCell(cell);
			// The first edit gives an end event with the old city, then an update with the new
			// one. The cancelled second edit gives only its end event.
			Assert.Equal(new[] { "end Oslo", "updated City=Paris", "end Paris" }, events);

			Grid virtualGrid = NewGrid(300, "A", "B");
			virtualGrid.GridControlData.VirtualMode = true;
			// In virtual mode no rows are added; RowCount sets the size, and each shown cell asks
			// CellValueNeeded for its value.
			virtualGrid.GridControlData.RowCount = 1000;
			virtualGrid.CellValueNeeded += (s, e) => e.Value = e.Location.X + ":" + e.Location.Y;
			object pushed = null;
			virtualGrid.CellValuePushed += (s, e) => pushed = e.Value;
			virtualGrid.AdjustLayout();
			// The handler builds each value from the location, so column 1, row 2 reads as the
			// text 1:2.
			Assert.Equal("1:2", CellAt(virtualGrid, 1, 2).DataItem.ItemData);
			virtualGrid.FocusedItemLocation = new Point(0, 3);
			virtualGrid.ProcessKey(Keys.F2, false, true);
			cell = CellAt(virtualGrid, 0, 3);
			cell.EditControl.Text = "new";
			virtualGrid.EndEditCell(cell);
			// An edit in virtual mode is handed to CellValuePushed instead of being stored in a
			// row.
			Assert.Equal("new", pushed);
		}

		class DB : DBGrid
		{
			/// <summary>
			/// The handle and registration here match the nested Grid class.
			/// </summary>
			public DB() { CreateHandle(); made.Add(this); }
		}

		static DataTable Products()
		{
			// There are two rows: one priced at 3.5 and one at 4.2, both decimals.
			DataTable table = new DataTable("Products");
			table.Columns.Add("Product", typeof(string));
			table.Columns.Add("Price", typeof(decimal));
			table.Rows.Add("Tea", 3.5m);
			table.Rows.Add("Coffee", 4.2m);
			return table;
		}

		static void EditCell(GridControl grid, int column, int row, string text)
		{
			grid.FocusedItemLocation = new Point(column, row);
			// F2 has to start an edit, or CellAt would find no EditControl to write to.
			Assert.True(grid.ProcessKey(Keys.F2, false, true));
			Cell cell = CellAt(grid, column, row);
			cell.EditControl.Text = text;
			grid.EndEditCell(cell);
		}

		[Fact]
		public void ADBGridShowsTheTableRowsAndWritesEditsBack()
		{
			DataTable table = Products();
			DB grid = new DB();
			grid.Size = new Size(400, 200);
			// AllowUserToAddRows is set before binding, so the bound rows come with the new-row
			// placeholder, which shows a null value.
			grid.AllowUserToAddRows = true;
			grid.DataSource = table;
			Assert.Equal(new[] { "Product", "Price" }, grid.ColumnCollection.Cast<GridColumn>().Select(c => c.ColumnName));
			Assert.Equal(new object[] { "Tea", "Coffee", null }, Column(grid, 0));

			EditCell(grid, 1, 0, "9.75");
			// The text 9.75 is converted to the table column's decimal type on write back.
			Assert.Equal(9.75m, table.Rows[0]["Price"]);
			// Editing the placeholder at display row 2 adds a table row. A new placeholder then
			// follows it, so the grid has three data rows and one new row, four in all.
			EditCell(grid, 0, 2, "Milk");
			Assert.Equal(3, table.Rows.Count);
			Assert.Equal("Milk", table.Rows[2]["Product"]);
			Assert.True(grid.GridControlData.RowCollection.IsNewRowPresent());
			Assert.Equal(4, grid.GridControlData.RowCollection.Count);
		}

		[Fact]
		public void ADialogCellsValueRaisesDataItemUpdatedAndReachesTheDataRow()
		{
			DataTable table = Products();
			DB grid = new DB();
			grid.Size = new Size(400, 200);
			grid.DataSource = table;
			grid.ColumnCollection[0].DataType = GridDataType.FilePath;
			grid.AdjustLayout();
			List<string> updated = new List<string>();
			grid.DataItemUpdated += (s, e) => updated.Add(e.Column.ColumnName + "=" + e.DataItem.ItemData);
			// As FileBrowserCell does after its dialog.
			Cell cell = CellAt(grid, 0, 1);
			Assert.IsType<FileBrowserCell>(cell);
			// Setting ItemData directly must still raise DataItemUpdated and write through to
			// table row 1.
			cell.DataItem.ItemData = "/tmp/beans.txt";
			Assert.Equal(new[] { "Product=/tmp/beans.txt" }, updated);
			Assert.Equal("/tmp/beans.txt", table.Rows[1]["Product"]);
		}

		[Fact]
		public void ADBGridFollowsItsTableAndANewTablesColumns()
		{
			DataTable table = Products();
			// AcceptChanges leaves both rows unchanged, so deleting one of them marks it deleted
			// instead of removing it.
			table.AcceptChanges();
			DB grid = new DB();
			grid.Size = new Size(400, 200);
			grid.DataSource = table;
			// The grid's own write back keeps its rows; changes made to the table in code reload them.
			GridDataRow edited = grid.GridControlData.RowCollection[0];
			EditCell(grid, 1, 0, "5");
			// The row object is unchanged, so the grid's own edit did not reload its rows.
			Assert.Same(edited, grid.GridControlData.RowCollection[0]);
			table.Rows[0]["Product"] = "Green tea";
			table.Rows.Add("Cocoa", 2.9m);
			// Rows[1] is an accepted row, so it stays in the table as deleted and the grid drops
			// it. Cocoa, which was just added, now sits at Rows[2].
			table.Rows[1].Delete();
			Assert.Equal(new object[] { "Green tea", "Cocoa" }, Column(grid, 0));
			// A row the table never accepted is detached by its delete; the rows after it stay.
			table.Rows.Add("Juice", 0.5m);
			// The table is now the first row, the deleted row, Cocoa and Juice, so Rows[2] is
			// Cocoa. Cocoa was never accepted, so its delete detaches it and Juice remains.
			table.Rows[2].Delete();
			Assert.Equal(new object[] { "Green tea", "Juice" }, Column(grid, 0));

			DataTable people = new DataTable("People");
			people.Columns.Add("Name", typeof(string));
			people.Rows.Add("Anna");
			// A new source replaces both the columns and the rows.
			grid.DataSource = people;
			Assert.Equal(new[] { "Name" }, grid.ColumnCollection.Cast<GridColumn>().Select(c => c.ColumnName));
			Assert.Equal(new object[] { "Anna" }, Column(grid, 0));
		}

		[Fact]
		public void ADBGridKeepsItsSortWhenItsTableChanges()
		{
			DataTable table = Products();
			DB grid = new DB();
			grid.Size = new Size(400, 200);
			grid.DataSource = table;
			GridColumn price = grid.ColumnCollection[1];
			// Ascending by price gives 3.5 and 4.2. The added row at 0.5 then sorts in ahead of
			// them.
			grid.Sort(price, true);
			table.Rows.Add("Juice", 0.5m);
			Assert.Equal(new object[] { "Juice", "Tea", "Coffee" }, Column(grid, 0));
			// Rows[1] is the 4.2 row. At 0.2 it moves to the front, and the sort column is kept.
			table.Rows[1]["Price"] = 0.2m;
			Assert.Equal(new object[] { "Coffee", "Juice", "Tea" }, Column(grid, 0));
			Assert.Same(price, grid.SortedColumn);
		}

		[Fact]
		public void ADBGridShowsTheRowsOfItsViewInTheViewsOrder()
		{
			DataTable table = Products();
			table.Rows.Add("Juice", 0.5m);
			// The view keeps rows priced above 1, ordered by price, so the 0.5 row is left out at
			// first.
			DataView view = new DataView(table, "Price > 1", "Price", DataViewRowState.CurrentRows);
			DB grid = new DB();
			grid.Size = new Size(400, 200);
			grid.DataSource = view;
			Assert.Equal(new object[] { "Tea", "Coffee" }, Column(grid, 0));
			// Raising the 3.5 row to 5 reorders the rows, which shows the grid follows the view's
			// sort.
			table.Rows[0]["Price"] = 5m;
			Assert.Equal(new object[] { "Coffee", "Tea" }, Column(grid, 0));
			// With the row filter cleared, the 0.5 row comes back at the front.
			view.RowFilter = "";
			Assert.Equal(new object[] { "Juice", "Coffee", "Tea" }, Column(grid, 0));
		}

		[Fact]
		public void ADBGridInTheDesignerBuildsItsColumnsOnceForASourcePickedAgainAndNoneForAListThatIsNoDataView()
		{
			using (System.ComponentModel.Design.DesignSurface surface = new System.ComponentModel.Design.DesignSurface())
			{
				surface.BeginLoad(typeof(Form));
				System.ComponentModel.Design.IDesignerHost host = (System.ComponentModel.Design.IDesignerHost)surface.GetService(typeof(System.ComponentModel.Design.IDesignerHost));
				// A component made by the designer host is sited on the design surface, which puts
				// it in design mode.
				DBGrid grid = (DBGrid)host.CreateComponent(typeof(DBGrid));
				DataTable table = Products();
				grid.DataSource = table;
				// Choosing the same table again after null must not add its columns a second time.
				// RefreshColumns must keep the count at two.
				grid.DataSource = null;
				grid.DataSource = table;
				Assert.Equal(new[] { "Product", "Price" }, grid.ColumnCollection.Cast<GridColumn>().Select(c => c.ColumnName));
				grid.RefreshColumns();
				Assert.Equal(2, grid.ColumnCollection.Count);

				DBGrid other = (DBGrid)host.CreateComponent(typeof(DBGrid));
				// A list of strings is no DataView, so no columns are built from it.
				other.DataSource = new List<string> { "Tea" };
				Assert.Empty(other.ColumnCollection);
			}
		}

		[Fact]
		public void VisualStylesLoadTheStylesEditorAppliesAndPagesPrint()
		{
			Grid grid = People();
			grid.AdjustLayout();
			GridStylesEditorForm editor = new GridStylesEditorForm(grid, null);
			editor.Show();
			// The editor's preview grids: one shows the edited style, the other a grouped sample report.
			GridControl styleGrid = (GridControl)Field(editor, "gridControl1");
			GridControl reportGrid = (GridControl)Field(editor, "gridControl2");
			Assert.True(reportGrid.GridControlData.IsGroupMode);
			Assert.Equal(12, reportGrid.ColumnCollection.Count);
			AllControls(editor).OfType<Button>().Single(b => b.Text == "Apply Style To Grid").PerformClick();
			// The grid gets a copy of the editor's style, not the style the editor goes on editing.
			Assert.NotSame(styleGrid.GridVisualStyle, grid.GridVisualStyle);
			Assert.Equal(styleGrid.GridVisualStyle.StyleName, grid.GridVisualStyle.StyleName);
			editor.Dispose();
			grid.SetVisualStyle(VisualStyle.Office2003);
			Assert.Equal("Office2003", grid.GridVisualStyle.StyleName);

			// Sixty rows more make 65, enough to need more than one page.
			for (int i = 0; i < 60; i++)
				AddRow(grid, "Person " + i, "City", i);
			List<Rectangle> ranges = new List<Rectangle>();
			grid.BeforePrintPage += (s, e) => Assert.True(grid.IsPrintMode);
			// Each page's range is kept as a rectangle whose Top is its first row and whose Bottom
			// is one past its last row.
			grid.AfterPrintPage += (s, e) => ranges.Add(e.Range.ToRectangle());
			PrintPages(grid.PrintDocument);
			Assert.True(ranges.Count > 1);
			Assert.Equal(0, ranges[0].Top);
			// The first page starts at row 0 and the last ends at the row count, so the pages
			// cover every row. Print mode must be off once printing ends.
			Assert.Equal(grid.GridControlData.GetRowCount(), ranges.Last().Bottom);
			Assert.False(grid.IsPrintMode);
		}

		// The print loop of a print controller (no printer is installed here): the document's begin, page and
		// end steps, each page drawn on a bitmap with 1-inch margins on a letter page.
		static void PrintPages(PrintDocument document)
		{
			// The begin, page and end methods are protected, so they are found by reflection with
			// instance and non-public flags.
			Func<string, System.Reflection.MethodInfo> method = name => typeof(PrintDocument).GetMethod(name,
				System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			method("OnBeginPrint").Invoke(document, new object[] { new PrintEventArgs() });
			PrintPageEventArgs page;
			do
			{
				using (Bitmap bitmap = new Bitmap(850, 1100))
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					// Each page gets a new Graphics, since the previous one is disposed at the end
					// of its using block.
					page = new PrintPageEventArgs(g, new Rectangle(100, 100, 650, 900), new Rectangle(0, 0, 850, 1100), new PageSettings());
					method("OnPrintPage").Invoke(document, new object[] { page });
				}
			}
			while (page.HasMorePages);
			method("OnEndPrint").Invoke(document, new object[] { new PrintEventArgs() });
		}

		static object Field(object owner, string name)
		{
			// GetField returns null for an unknown name, so the call then throws
			// NullReferenceException.
			return owner.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(owner);
		}

		static IEnumerable<Control> AllControls(Control parent)
		{
			// The walk is depth first, and each control comes before its children, so buttons
			// nested in panels are found too.
			foreach (Control child in parent.Controls)
			{
				yield return child;
				foreach (Control inner in AllControls(child))
					yield return inner;
			}
		}

		[Fact]
		public void SortingPutsEmptyValuesFirstKeepsTheNewRowLastAndAppendsLaterRows()
		{
			Grid grid = NewGrid(300, "N");
			// Both null and DBNull.Value count as empty values.
			foreach (object value in new object[] { 3, null, 1, DBNull.Value, 2 })
				AddRow(grid, value);
			grid.AllowUserToAddRows = true;
			grid.Sort(grid.ColumnCollection[0], true);
			List<object> values = Column(grid, 0);
			// Ascending puts the two empty values first and then 1, 2, 3. Display index 5, after
			// the five data rows, is still the new-row placeholder.
			Assert.True(values.Take(2).All(v => v == null || v is DBNull));
			Assert.Equal(new object[] { 1, 2, 3 }, values.Skip(2).Take(3));
			Assert.True(grid.GridControlData.GetRow(5, grid.SortedColumn).IsNewRow);

			grid.Sort(grid.ColumnCollection[0], false);
			// Descending puts 3, 2, 1 first, and the placeholder stays at index 5.
			Assert.Equal(new object[] { 3, 2, 1 }, Column(grid, 0).Take(3));
			Assert.True(grid.GridControlData.GetRow(5, grid.SortedColumn).IsNewRow);

			grid.AllowUserToAddRows = false;
			// A row added after the sort goes to the end and is not sorted in, so 10 shows last.
			AddRow(grid, 10);
			Assert.Equal(new object[] { 3, 2, 1 }, Column(grid, 0).Take(3));
			Assert.Equal(10, Column(grid, 0).Last());
		}

		[Fact]
		public void GroupsNestPerColumnAndCollapsingHidesTheirRows()
		{
			Grid grid = People();
			AddRow(grid, "Frank", "Oslo", 34);
			grid.AddGroupByColumn(grid.ColumnCollection[1], true);
			grid.AddGroupByColumn(grid.ColumnCollection[2], true);
			GridData data = grid.GridControlData;
			// The two group columns give levels 0 and 1.
			Assert.Equal(1, data.MaxGroupLevel);
			Assert.Equal(new[] { "Bergen", "Oslo", "Tromso" }, data.RootNodes.Cast<GroupNode>().Select(n => n.DataItem.ItemData));
			GroupNode oslo = (GroupNode)data.RootNodes[1];
			// The added row shares age 34 with another Oslo row, so Oslo's age groups are 34 and
			// 45, and the 34 group holds two rows.
			Assert.Equal(new object[] { 34, 45 }, oslo.ChildrenList.Cast<GroupNode>().Select(n => n.DataItem.ItemData));
			Assert.Equal(2, ((GroupNode)oslo.ChildrenList[0]).ChildrenList.Count);
			// 3 cities, 5 age groups and 6 rows
			Assert.Equal(14, data.GetRowCount());

			// Collapsing Oslo hides its two age groups and its three rows, so 14 minus 5 leaves 9.
			data.Collapse(oslo, true, false);
			Assert.Equal(9, data.VisibleRowCount);
			// Collapsing everything leaves the 3 city rows. Expanding everything shows all 14
			// again.
			data.CollapseAll(true, true);
			Assert.Equal(3, data.VisibleRowCount);
			data.CollapseAll(false, true);
			Assert.Equal(14, data.VisibleRowCount);

			grid.RemoveGroupByColumn(grid.ColumnCollection[1], true);
			// With the city level removed, the age groups become the roots, in age order.
			Assert.Equal(new object[] { 27, 31, 34, 45, 52 }, data.RootNodes.Cast<GroupNode>().Select(n => n.DataItem.ItemData));
			grid.RemoveGroupByColumn(grid.ColumnCollection[2], true);
			Assert.False(data.IsGroupMode);
			Assert.Equal(6, data.VisibleRowCount);
		}

		[Fact]
		public void AFilterInASortedGroupedGridReachesEveryDataRow()
		{
			Grid grid = People();
			AddRow(grid, "Frank", "Oslo", 23);
			grid.AddGroupByColumn(grid.ColumnCollection[1], true);
			grid.Sort(grid.ColumnCollection[0], true);
			// The filter hides ages under 30: the 27 row in Bergen and the added 23 row in Oslo.
			grid.Filter += (s, e) => e.Filtered = e.DataItem.ItemData is int age && age < 30;
			grid.SetFilter(grid.ColumnCollection[2], true);
			Assert.Equal(new object[] { "[Bergen]", "Eva", "[Oslo]", "Anna", "Clara", "[Tromso]", "David" }, Column(grid, 0));
			grid.ClearFilter(2, true);
			// Clearing brings back all 9 display rows: 3 group rows and 6 data rows.
			Assert.Equal(9, Column(grid, 0).Count);
		}

		[Fact]
		public void AFilterReachesEveryRowWhenTheColumnsOutnumberTheRows()
		{
			Grid grid = NewGrid(600, "Name", "City", "Age");
			AddRow(grid, "Anna", "Oslo", 34);
			AddRow(grid, "Ben", "Bergen", 27);
			grid.Filter += (s, e) => e.Filtered = (int)e.DataItem.ItemData < 30;
			// With three columns and two rows, the filter still reaches row 1, whose age of 27
			// hides it.
			grid.SetFilter(grid.ColumnCollection[2], true);
			Assert.Equal(new object[] { "Anna" }, Column(grid, 0));
		}

		[Fact]
		public void AColumnLeavingTheGroupsLosesItsSortMarkUnlessTheRowsAreSortedByIt()
		{
			Grid grid = People();
			GridColumn city = grid.ColumnCollection[1];
			grid.AddGroupByColumn(city, true);
			grid.RemoveGroupByColumn(city, true);
			// City was sorted only because it was a group column, so removing that group takes off
			// its sort mark.
			Assert.False(city.Sorted);

			grid.AddGroupByColumn(city, true);
			grid.Sort(grid.ColumnCollection[0], true);
			grid.RemoveGroupByColumn(city, true);
			Assert.False(city.Sorted);
			// The rows are sorted by name, so only name keeps its mark.
			Assert.True(grid.ColumnCollection[0].Sorted);

			grid.AddGroupByColumn(city, true);
			grid.Sort(city, false);
			grid.RemoveGroupByColumn(city, true);
			Assert.True(city.Sorted);
			// Sorting by city on its own keeps city marked after the group is removed, and the
			// rows stay in descending city order.
			Assert.Equal(new object[] { "Tromso", "Oslo", "Oslo", "Bergen", "Bergen" }, Column(grid, 1));
		}

		[Fact]
		public void RebuiltGroupsKeepTheirRowsInTheSortedColumnsOrder()
		{
			Grid grid = People();
			GridColumn age = grid.ColumnCollection[2];
			grid.Sort(age, false);
			grid.AddGroupByColumn(grid.ColumnCollection[1], true);
			// The descending age sort set before grouping orders the rows inside each city group.
			Assert.Equal(new object[] { "[Bergen]", 52, 27, "[Oslo]", 45, 34, "[Tromso]", 31 }, Column(grid, 2));

			grid.AddGroupByColumn(age, true);
			grid.RemoveGroupByColumn(age, true);
			Assert.True(age.Sorted);
			// Grouping by the sorted column and then removing that group leaves both the mark and
			// the order as they were.
			Assert.Equal(new object[] { "[Bergen]", 52, 27, "[Oslo]", 45, 34, "[Tromso]", 31 }, Column(grid, 2));
		}

		[Fact]
		public void FilteredRowsKeepZeroHeightWhenShownAndItemFiltersClearPerColumn()
		{
			Grid grid = People();
			GridData data = grid.GridControlData;
			// The handler filters the age column by age over 40 and every other column by text
			// starting with B.
			grid.Filter += (s, e) => e.Filtered = e.DataIndex == 2 ? (int)e.DataItem.ItemData > 40 : ((string)e.DataItem.ItemData).StartsWith("B");
			data.HideFilteredRows = false;
			grid.SetFilter(grid.ColumnCollection[2], true);
			Assert.Equal(5, Column(grid, 0).Count);
			// With filtered rows not hidden, all five stay listed, but the filtered 45 row at
			// index 2 gets height 0.
			Assert.Equal(0, grid.GetRowHeight(2));
			Assert.True(grid.GetRowHeight(0) > 0);

			data.HideFilteredRows = true;
			data.SingleFilterMode = false;
			// Minus one is passed here to clear every filter before the two filters are set again.
			grid.ClearFilter(-1, true);
			grid.SetFilter(grid.ColumnCollection[2], true);
			grid.SetFilter(grid.ColumnCollection[1], true);
			// Age hides the 45 and 52 rows and city hides the two Bergen rows, which leaves the 34
			// and 31 rows.
			Assert.Equal(new object[] { "Anna", "David" }, Column(grid, 0));
			grid.ClearFilter(2, true);
			// Lifting only the age filter brings back the 45 row in Oslo. The 52 row stays hidden
			// by its Bergen city.
			Assert.Equal(new object[] { "Anna", "Clara", "David" }, Column(grid, 0));
		}

		[Fact]
		public void AnItemFilterClearsOnAColumnSomeRowsHaveNoItemIn()
		{
			Grid grid = NewGrid(600, "Name", "Age");
			// Rows made before the data reaches the grid keep the items they were given.
			GridData data = new GridData();
			foreach (object[] values in new[] { new object[] { "Anna", 34 }, new object[] { "Ben" } })
			{
				GridDataRow row = new GridDataRow();
				foreach (object value in values)
					row.ItemCollection.Add(new GridDataItem { ItemData = value });
				data.RowCollection.Add(row);
			}
			grid.GridControlData = data;
			data.SingleFilterMode = false;
			// Every item in column 1 is filtered. The second row has no item there, so it stays
			// shown.
			grid.Filter += (s, e) => e.Filtered = true;
			grid.SetFilter(grid.ColumnCollection[1], true);
			Assert.Equal(new object[] { "Ben" }, Column(grid, 0));
			grid.ClearFilter(1, true);
			Assert.Equal(new object[] { "Anna", "Ben" }, Column(grid, 0));
			// Clearing must leave the row collection's events on.
			Assert.False(data.RowCollection.DisableEvents);
		}

		[Fact]
		public void ClearingTheSelectionSkipsReadOnlyCellsAndRowRangesSpanAllColumns()
		{
			Grid grid = People();
			grid.AdjustLayout();
			grid.ColumnCollection[2].ReadOnly = true;
			grid.GridControlData.RowCollection[1].ItemCollection[0].ReadOnly = true;
			GridSelectionRange range = new GridSelectionRange(grid);
			range.Start = new Point(2, 2);
			range.End = new Point(0, 1);
			// StartN is the smaller corner of Start and End, so (2,2) and (0,1) give (0,1), and
			// the range covers rows 1 and 2 of columns 0 to 2.
			Assert.Equal(new Point(0, 1), range.StartN);
			Assert.True(range.Contains(new Point(1, 2)) && !range.Contains(new Point(1, 3)));
			grid.CurrentSelection = range;
			// Age is read-only as a column and row 1's name as an item. Row 1 keeps both and loses
			// its city, and row 2 loses its name and city but keeps its age.
			grid.ClearSelectedData(true);
			Assert.Equal(new object[] { "Ben", null, 27 }, grid.GridControlData.RowCollection[1].ItemCollection.Cast<GridDataItem>().Select(i => i.ItemData));
			Assert.Equal(new object[] { null, null, 45 }, grid.GridControlData.RowCollection[2].ItemCollection.Cast<GridDataItem>().Select(i => i.ItemData));

			range.IsRowRange = true;
			// A row range ignores columns, so column 7 of row 1 is inside it while row 3 is not.
			Assert.True(range.Contains(new Point(7, 1)) && !range.Contains(new Point(0, 3)));
			Assert.True(grid.IsRowSelected(2));
			// Only rows 1 and 2 are covered, so column 0 as a whole is not selected.
			Assert.False(grid.IsColumnSelected(0));
		}

		[Fact]
		public void DBGridWriteBackConvertsTextAndKeepsTheTableOnBadTextOrCancel()
		{
			DataTable table = Products();
			DB grid = new DB();
			grid.Size = new Size(400, 200);
			grid.DataSource = table;
			EditCell(grid, 1, 1, "12");
			Assert.Equal(12m, table.Rows[1]["Price"]);
			// Text that does not convert to decimal leaves the table at 12.
			EditCell(grid, 1, 1, "cheap");
			Assert.Equal(12m, table.Rows[1]["Price"]);
			// A cancelled end edit writes nothing back and adds no row, so the table keeps two
			// rows.
			grid.DataItemEndEdit += (s, e) => e.Cancel = true;
			EditCell(grid, 0, 0, "Green tea");
			Assert.Equal("Tea", table.Rows[0]["Product"]);
			Assert.Equal(2, table.Rows.Count);
		}

		[Fact]
		public void CellsHoldingDataOfAnotherTypeDrawAndGiveTheirTip()
		{
			Grid grid = NewGrid(400);
			AddColumn(grid, "Combo", GridDataType.ComboBox).Width = 90;
			AddColumn(grid, "Mask", GridDataType.MaskEdit).Width = 90;
			AddColumn(grid, "Link", GridDataType.Hyperlink).Width = 90;
			// Each column gets a value of another type: text for the combo and mask columns, and a
			// number for the link column.
			AddRow(grid, "Red", "12-34", 42);
			grid.AdjustLayout();
			grid.Draw();
			// A link cell holding a number gives an empty tip.
			Assert.Equal("", CellAt(grid, 2, 0).GetTipText());
			GridColumn unnamed = new GridColumn();
			unnamed.ShowText = false;
			// A column set not to show its text also shows no tooltips.
			Assert.False(unnamed.ShowTooltips);
		}

		[Fact]
		public void ImagesGivenAsItemDataStayTheCallersAfterTheValueChanges()
		{
			GridDataItem item = new GridDataItem();
			Bitmap first = new Bitmap(8, 8), second = new Bitmap(8, 8);
			item.ItemData = first;
			item.ItemData = second;
			// Reading Width from a disposed bitmap throws, so these reads show the item left both
			// bitmaps alive after replacing or clearing them.
			Assert.Equal(8, first.Width);
			item.ItemData = null;
			Assert.Equal(8, second.Width);
		}

		[Fact]
		public void TheStylesEditorEditsACopyUntilItsStyleIsApplied()
		{
			Grid grid = People();
			GridStylesEditorForm editor = new GridStylesEditorForm(grid, null);
			editor.Show();
			GridControl styleGrid = (GridControl)Field(editor, "gridControl1");
			styleGrid.GridVisualStyle.GridLineColor = Color.Red;
			// The editor changes its own copy, so the grid's line color stays as it was until the
			// style is applied.
			Assert.NotEqual(Color.Red, grid.GridVisualStyle.GridLineColor);
			AllControls(editor).OfType<Button>().Single(b => b.Text == "Apply Style To Grid").PerformClick();
			Assert.Equal(Color.Red, grid.GridVisualStyle.GridLineColor);
			styleGrid.GridVisualStyle.GridLineColor = Color.Blue;
			// Once applied, later edits in the editor do not reach the grid, since the grid holds
			// a separate copy.
			Assert.Equal(Color.Red, grid.GridVisualStyle.GridLineColor);
			editor.Dispose();
		}

		[Fact]
		public void TheStylesEditorLoadsASavedStyleFileButNoOtherType()
		{
			Grid grid = People();
			grid.SetVisualStyle(VisualStyle.Office2003, false, false);
			GridCellVisualStyle red = new GridCellVisualStyle();
			red.ForeColor = Color.Red;
			grid.GridVisualStyle.VisualStylesCollection.Add(red);
			// The formatter that the editor's Load Style button reads a file with.
			System.Runtime.Serialization.Formatters.Soap.SoapFormatter formatter = new System.Runtime.Serialization.Formatters.Soap.SoapFormatter();
			// Simple assembly format writes assembly names without their versions.
			formatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
			// The binder is the editor's private nested type, made by reflection. It limits the
			// types a style file may bring back.
			formatter.Binder = (System.Runtime.Serialization.SerializationBinder)Activator.CreateInstance(
				typeof(GridStylesEditorForm).GetNestedType("StyleFileBinder", System.Reflection.BindingFlags.NonPublic));
			using (System.IO.MemoryStream saved = new System.IO.MemoryStream())
			{
				grid.SerializeVisualStyles(formatter, saved);
				saved.Position = 0;
				grid.DeserializeVisualStyles(formatter, saved);
			}
			Assert.Equal("Office2003", grid.GridVisualStyle.StyleName);
			// The round trip keeps both the style name and the added cell style's red foreground.
			Assert.Equal(Color.Red.ToArgb(), ((GridCellVisualStyle)grid.GridVisualStyle.VisualStylesCollection[0]).ForeColor.ToArgb());

			using (System.IO.MemoryStream other = new System.IO.MemoryStream())
			{
				formatter.Serialize(other, new Point(3, 4));
				other.Position = 0;
				// A point is not a style type, so the binder makes deserializing it throw.
				Assert.Throws<System.Runtime.Serialization.SerializationException>(() => formatter.Deserialize(other));
			}
		}

		[Fact]
		public void StylesKeepTheirColorsWhenClonedAndTheirBordersWhenSavedOrReallocated()
		{
			GridVisualStyleDef def = new GridVisualStyleDef();
			def.SortedColumnBackColor = Color.Red;
			def.HyperlinkColor = Color.Green;
			def.GroupBoxTextColor = Color.Blue;
			def.GroupBoxBackColor = Color.Yellow;
			GridVisualStyleDef copy = (GridVisualStyleDef)def.Clone();
			Assert.Equal(new[] { Color.Red, Color.Green, Color.Blue, Color.Yellow },
				new[] { copy.SortedColumnBackColor, copy.HyperlinkColor, copy.GroupBoxTextColor, copy.GroupBoxBackColor });
			// Cloning copies the colors but shares the filter button style object.
			Assert.Same(def.FilterButtonStyle, copy.FilterButtonStyle);

			GridCellBorderStyle none = new GridCellBorderStyle();
			none.Style = CellBorderStyle.None;
			using (System.IO.MemoryStream saved = new System.IO.MemoryStream())
			{
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				formatter.Serialize(saved, none);
				saved.Position = 0;
				// The None border style survives a binary save and load.
				Assert.Equal(CellBorderStyle.None, ((GridCellBorderStyle)formatter.Deserialize(saved)).Style);
			}

			GridCellVisualStyle cellStyle = new GridCellVisualStyle();
			cellStyle.ClearBorderCellStyle();
			cellStyle.Allocate();
			// Allocating after the borders were cleared builds all six border styles again.
			Assert.Equal(6, cellStyle.CellBorderStyles.Length);
		}

		[Fact]
		public void GroupedDataCountsTheNewRowRemovesTheRightRowAndSortsNoRows()
		{
			Grid grid = People();
			grid.AllowUserToAddRows = true;
			grid.AddGroupByColumn(grid.ColumnCollection[1], true);
			GridData data = grid.GridControlData;
			// 3 cities, 5 rows and the new row
			Assert.Equal(9, data.VisibleRowCount);

			data.Collapse((GroupNode)data.RootNodes[0], true, false);
			GridDataRow david = data.RowCollection.Cast<GridDataRow>().First(r => "David".Equals(r.ItemCollection[0].ItemData));
			data.RowCollection.Remove(david);
			// The row is removed while the first group is collapsed, and that group is then
			// expanded again. Tromso's group goes away with its only row.
			data.Collapse((GroupNode)data.RootNodes[0], false, false);
			// Tromso goes with its only row.
			List<object> shown = Column(grid, 0);
			Assert.Equal(new object[] { "[Bergen]", "[Oslo]" }, shown.OfType<string>().Where(v => v.StartsWith("[")));
			// OfType leaves out the placeholder's null value, so only the four names remaining are
			// compared.
			Assert.Equal(new[] { "Anna", "Ben", "Clara", "Eva" }, shown.OfType<string>().Where(v => !v.StartsWith("[")).OrderBy(v => v));

			Grid empty = NewGrid(300, "N");
			// Sorting an empty grid with minus one for the last three arguments must not throw.
			// The test has no assertion and passes when the call returns.
			empty.GridControlData.SortData(0, true, -1, -1, -1);
		}

		[Fact]
		public void ADeferredColumnResizeInAFillGridWithNoRoomLeftKeepsItsWeight()
		{
			Grid grid = NewGrid(300, "A", "B");
			grid.AutoSizeColumnMode = GridAutoSizeColumnMode.Fill;
			GridColumn a = grid.ColumnCollection[0], b = grid.ColumnCollection[1];
			b.IsFixedSize = true;
			// The fixed column takes the whole header width, then more.
			foreach (int width in new[] { grid.ClientSize.Width - 2 - GridControl.MarginWidth, 500 })
			{
				b.Width = width;
				grid.AdjustLayout();
				float weight = a.Weight;
				// A press and release on A's right border with no move between them is a resize of
				// zero, so A's weight must not change.
				grid.Click(new Point(a.Bounds.Right - 1, Center(a.Bounds).Y));
				Assert.Equal(weight, a.Weight);
			}
		}

		[Fact]
		public void AFillGridWithNoRoomLetsAColumnBeHidden()
		{
			// A zero width leaves no room for any column in fill mode, and hiding column B must
			// still hold.
			Grid grid = NewGrid(0, "A", "B");
			grid.AutoSizeColumnMode = GridAutoSizeColumnMode.Fill;
			grid.ColumnCollection[1].Visible = false;
			Assert.False(grid.ColumnCollection[1].Visible);
		}
	}
}
