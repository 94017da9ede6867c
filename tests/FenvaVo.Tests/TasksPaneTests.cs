using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using FenvaVo.Controls.TasksPane;
using Xunit;

namespace FenvaVo.Tests
{
	public class TasksPaneTests
	{
		// A pane with three pages ("Home", "Search", "Help"); each page holds one group of two tasks,
		// built as the designer's code builds it, on a shown form.
		static TasksPaneControl Build(out Form form)
		{
			TestLicense.Grant();
			form = new Form { ClientSize = new Size(260, 400), StartPosition = FormStartPosition.Manual, Location = new Point(0, 0) };
			TasksPaneControl pane = new TasksPaneControl();
			((ISupportInitialize)pane).BeginInit();
			pane.Dock = DockStyle.Fill;
			foreach (string name in new[] { "Home", "Search", "Help" })
			{
				TasksPanePage page = new TasksPanePage();
				page.Text = name;
				TasksGroup group = new TasksGroup();
				group.Text = name + " tasks";
				foreach (string task in new[] { "Open", "Save" })
				{
					TaskItem item = new TaskItem();
					item.Text = task;
					group.ItemCollection.Add(item);
				}
				page.ItemCollection.Add(group);
				pane.ItemsCollection.Add(page);
			}
			form.Controls.Add(pane);
			pane.TasksActivePage = pane.ItemsCollection[0];
			((ISupportInitialize)pane).EndInit();
			form.Show();
			Application.DoEvents();
			return pane;
		}

		static TasksGroup Group(TasksPanePage page) => (TasksGroup)page.ItemCollection[0];

		static void Mouse(Control control, string name, Point pt)
		{
			typeof(Control).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
				.Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0) });
		}

		// A click as the page sees it: it reads the cursor position on move and press.
		static void Click(Control control, Point pt)
		{
			Cursor.Position = control.PointToScreen(pt);
			Mouse(control, "OnMouseMove", pt);
			Mouse(control, "OnMouseDown", pt);
			Mouse(control, "OnMouseUp", pt);
		}

		static Point Center(Rectangle r) => new Point(r.X + r.Width / 2, r.Y + r.Height / 2);

		[Fact]
		public void CaptionClickCollapsesAndExpandsGroup()
		{
			TasksPaneControl pane = Build(out Form form);
			using (form)
			{
				TasksPanePage page = pane.TasksActivePage;
				TasksGroup group = Group(page);
				TaskItem open = group.ItemCollection[0];
				Point task = Center(open.Bounds);
				Assert.Same(open, page.TaskItemFromPoint(task));

				Click(page, Center(group.CaptionArea));
				Assert.True(group.IsCollapsed);
				Assert.Null(page.TaskItemFromPoint(task));

				Click(page, Center(group.CaptionArea));
				Assert.False(group.IsCollapsed);
				Assert.Same(open, page.TaskItemFromPoint(task));
			}
		}

		[Fact]
		public void TaskClickRaisesTaskItemClick()
		{
			TasksPaneControl pane = Build(out Form form);
			using (form)
			{
				TasksPanePage page = pane.TasksActivePage;
				TaskItem save = Group(page).ItemCollection[1];
				TaskItemClickEventArgs args = null;
				object source = null;
				save.ExecuteCommand += (s, e) => { source = s; args = e; };

				Click(page, Center(save.Bounds));

				Assert.Same(save, source);
				Assert.Same(save, args.Item);
				Assert.Equal("Save", args.Text);
				Assert.False(Group(page).IsCollapsed);
			}
		}

		[Fact]
		public void ToolbarMovesBackForwardAndHome()
		{
			TasksPaneControl pane = Build(out Form form);
			using (form)
			{
				TasksPanePage home = pane.ItemsCollection[0], search = pane.ItemsCollection[1], help = pane.ItemsCollection[2];
				TasksPaneToolBar toolbar = pane.Toolbar;

				// The page menu under the toolbar's title button: choosing pages records them in the history.
				Click(toolbar, Center(pane.buttonMenu.Bounds));
				ContextMenuStrip menu = pane.m_popupMenu;
				Assert.NotNull(menu);
				// It opens right aligned under the button: its right edge 2 pixels in from the button's.
				Rectangle button = toolbar.RectangleToScreen(pane.buttonMenu.Bounds);
				Assert.Equal(new Point(button.Right - 2, button.Bottom - 3), new Point(menu.Bounds.Right, menu.Bounds.Top));
				menu.Items[1].PerformClick();
				menu.Close();
				Assert.Same(search, pane.TasksActivePage);
				Assert.True(search.Visible);
				Assert.False(home.Visible);
				pane.CreatePopupMenu().Items[2].PerformClick();
				Assert.Same(help, pane.TasksActivePage);
				Assert.Equal("Help", pane.buttonMenu.Text);
				// The title button paints that title: dark text pixels inside its bounds.
				using (Bitmap bitmap = new Bitmap(toolbar.Width, toolbar.Height))
				{
					toolbar.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
					Rectangle title = pane.buttonMenu.Bounds;
					int dark = 0;
					for (int x = title.Left; x < title.Right; x++)
						for (int y = title.Top; y < title.Bottom; y++)
							if (bitmap.GetPixel(x, y).GetBrightness() < 0.3f)
								dark++;
					Assert.True(dark > 10, "title text pixels: " + dark);
				}

				Click(toolbar, Center(pane.buttonBack.Bounds));
				Assert.Same(search, pane.TasksActivePage);
				Click(toolbar, Center(pane.buttonBack.Bounds));
				Assert.Same(home, pane.TasksActivePage);
				Assert.False(pane.buttonBack.Enabled);

				Click(toolbar, Center(pane.buttonForward.Bounds));
				Assert.Same(search, pane.TasksActivePage);
				Assert.True(pane.buttonForward.Enabled);

				// Home goes back to the first active page and drops the forward history.
				Click(toolbar, Center(pane.buttonHome.Bounds));
				Assert.Same(home, pane.TasksActivePage);
				Assert.False(pane.buttonForward.Enabled);
				Click(toolbar, Center(pane.buttonBack.Bounds));
				Assert.Same(search, pane.TasksActivePage);
			}
		}

		// One click on a toolbar button is one mouse press.
		[Fact]
		public void ToolbarButtonClickRaisesOneMouseDown()
		{
			TasksPaneControl pane = Build(out Form form);
			using (form)
			{
				int pressed = 0;
				pane.Toolbar.MouseDown += delegate { pressed++; };
				Click(pane.Toolbar, Center(pane.buttonHome.Bounds));
				Assert.Equal(1, pressed);
			}
		}

		// A task not yet in a group takes and replaces its embedded control.
		[Fact]
		public void TaskWithoutPageTakesAnEmbeddedControl()
		{
			TaskItem item = new TaskItem();
			using (Button first = new Button())
			using (Button second = new Button())
			{
				item.EmbeddedControl = first;
				item.EmbeddedControl = second;
				Assert.Same(second, item.EmbeddedControl);
			}
		}

		// A page less than two rows high scrolls to its end without throwing.
		[Fact]
		public void LowPageScrollsToItsEnd()
		{
			TasksPaneControl pane = Build(out Form form);
			using (form)
			{
				TasksPanePage page = pane.TasksActivePage;
				page.UseScrollButtons = false;
				form.ClientSize = new Size(260, form.ClientSize.Height - page.ClientSize.Height + 24);
				Application.DoEvents();
				page.AdjustScroll();
				MethodInfo scroll = typeof(TasksPanePage).GetMethod("OnVScroll", BindingFlags.Instance | BindingFlags.NonPublic);
				for (int i = 0; i < 20; i++)
					scroll.Invoke(page, new object[] { page, new ScrollEventArgs(ScrollEventType.SmallIncrement, 0) });
				Assert.True(page.CanScrollUp);
			}
		}

		// With collapsing turned off on the pane, a collapsed group opens again and its caption no
		// longer collapses it.
		[Fact]
		public void CollapseOffReopensGroupsAndIgnoresCaption()
		{
			TasksPaneControl pane = Build(out Form form);
			using (form)
			{
				TasksPanePage page = pane.TasksActivePage;
				TasksGroup group = Group(page);
				Click(page, Center(group.CaptionArea));
				Assert.True(group.IsCollapsed);

				pane.CanCollapse = false;
				Assert.False(group.IsCollapsed);
				Click(page, Center(group.CaptionArea));
				Assert.False(group.IsCollapsed);
				Assert.NotNull(page.TaskItemFromPoint(Center(group.ItemCollection[0].Bounds)));
			}
		}

		// A label is not a command: clicking it raises nothing.
		[Fact]
		public void LabelClickRaisesNothing()
		{
			TasksPaneControl pane = Build(out Form form);
			using (form)
			{
				TasksPanePage page = pane.TasksActivePage;
				TaskItem label = Group(page).ItemCollection[0];
				label.IsLabel = true;
				bool raised = false;
				label.ExecuteCommand += delegate { raised = true; };

				Click(page, Center(label.Bounds));
				Assert.False(raised);
			}
		}

		// With history menu buttons, the arrow part of Back lists the earlier pages; choosing one
		// jumps there and leaves the later ones for Forward.
		[Fact]
		public void BackHistoryMenuJumpsToEarlierPage()
		{
			TasksPaneControl pane = Build(out Form form);
			using (form)
			{
				TasksPanePage home = pane.ItemsCollection[0], search = pane.ItemsCollection[1], help = pane.ItemsCollection[2];
				pane.HistoryMenuButtons = true;
				pane.CreatePopupMenu().Items[1].PerformClick();
				pane.CreatePopupMenu().Items[2].PerformClick();

				Rectangle arrow = pane.buttonBack.ArrowClickArea;
				Assert.False(arrow.IsEmpty);
				Click(pane.Toolbar, Center(arrow));
				ContextMenuStrip menu = pane.m_popupMenu;
				Assert.Equal(new[] { "Search", "Home" }, new[] { menu.Items[0].Text, menu.Items[1].Text });
				Assert.Same(help, pane.TasksActivePage);

				menu.Items[1].PerformClick();
				menu.Close();
				Assert.Same(home, pane.TasksActivePage);
				Assert.False(pane.buttonBack.Enabled);
				Click(pane.Toolbar, Center(pane.buttonForward.Bounds));
				Assert.Same(search, pane.TasksActivePage);
			}
		}
	}
}
