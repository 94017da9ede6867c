using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FenvaVo.ControlBars;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using Xunit;

namespace FenvaVo.Tests
{
	public class CommandBarsTests
	{
		// A shown 700 x 400 form with a CommandBarManager, as a user builds it; disposing it
		// closes open menus and disposes the manager and the form.
		sealed class Bars : IDisposable
		{
			public readonly Form Form;
			public readonly CommandBarManager Manager;

			public Bars(int width = 700)
			{
				TestLicense.Grant();
				Form = new Form { ClientSize = new Size(width, 400), StartPosition = FormStartPosition.Manual, Location = new Point(0, 0) };
				Manager = new CommandBarManager(Form);
				Form.Show();
				Pump();
			}

			public Toolbar AddToolbar(string text, DockEdge edge, params ToolbarButton[] buttons)
			{
				Toolbar bar = new Toolbar();
				bar.Text = text;
				foreach (ToolbarButton button in buttons)
					bar.ItemCollection.Add(button);
				Manager.CommandBars.Add(bar);
				Manager.DockCommandBar(bar, edge, false);
				Pump();
				return bar;
			}

			public void Dispose()
			{
				PopupMenuBar open = FenvaVo.ControlBars.Toolbar.m_currentOpenedPopupMenu;
				if (open != null && !open.IsDisposed)
					open.CloseChain(null, false);
				Pump();
				// The bars do not own their buttons: the buttons made here are disposed here.
				ArrayList buttons = new ArrayList();
				foreach (CommandBar bar in Manager.CommandBars)
					buttons.AddRange(bar.ItemCollection);
				Manager.Dispose();
				foreach (IDisposable button in buttons)
					button.Dispose();
				Form.Dispose();
				Pump();
			}
		}

		static void Pump()
		{
			for (int i = 0; i < 10; i++)
				Application.DoEvents();
		}

		static ToolbarButton Button(string text, int id)
		{
			ToolbarButton button = new ToolbarButton();
			button.Text = text;
			button.ID = id;
			return button;
		}

		static ToolbarMenuButton Menu(string text, int id, params ToolbarButton[] items)
		{
			ToolbarMenuButton menu = new ToolbarMenuButton();
			menu.Text = text;
			menu.ID = id;
			foreach (ToolbarButton item in items)
				menu.PopupMenuButtons.Add(item);
			return menu;
		}

		static void Mouse(Control control, string name, Point pt, MouseButtons button = MouseButtons.Left)
		{
			typeof(Control).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
				.Invoke(control, new object[] { new MouseEventArgs(button, 1, pt.X, pt.Y, 0) });
		}

		// A left click as Windows delivers it: press and release over the point.
		static void Click(Control control, Point pt)
		{
			Mouse(control, "OnMouseMove", pt);
			Mouse(control, "OnMouseDown", pt);
			Mouse(control, "OnMouseUp", pt);
			Pump();
		}

		static Point Center(Rectangle r) => new Point(r.X + r.Width / 2, r.Y + r.Height / 2);

		static void Click(ToolbarButton button) => Click(button.ParentCommandBar, Center(button.Bounds));

		// A MenuBar's menu opens as a PopupMenuBar holding the menu's items.
		[Fact]
		public void MenuBarOpensItsMenuAsPopupMenuBar()
		{
			using (Bars bars = new Bars())
			{
				MenuBar menu = new MenuBar();
				ToolbarMenuButton file = Menu("&File", 100, Menu("&New", 101), Menu("&Open", 102));
				menu.ItemCollection.Add(file);
				menu.ItemCollection.Add(Menu("&Edit", 110, Menu("&Copy", 111)));
				bars.Manager.CommandBars.Add(menu);
				bars.Manager.DockCommandBar(menu, DockEdge.Top, false);
				Pump();

				// Clicked twice: the menu opens again after it was closed.
				Click(menu, Center(file.Bounds));
				Assert.NotNull(Toolbar.m_currentOpenedPopupMenu);
				Toolbar.m_currentOpenedPopupMenu.CloseChain(null, false);
				Pump();
				Click(menu, Center(file.Bounds));

				PopupMenuBar popup = Toolbar.m_currentOpenedPopupMenu;
				Assert.NotNull(popup);
				Assert.Same(file.PopupMenuBar, popup);
				Assert.True(popup.Visible);
				Assert.Equal(new[] { "&New", "&Open" }, popup.ItemCollection.Cast<ToolbarButton>().Select(b => b.Text).ToArray());

				// Clicking an item runs its command and closes the menu.
				int ran = 0;
				((ToolbarButton)file.PopupMenuButtons[1]).ExecuteCommand += delegate { ran++; };
				Click(popup, Center(((ToolbarButton)popup.ItemCollection[1]).Bounds));
				Assert.Equal(1, ran);
				Assert.False(popup.Visible);

				// Down and Enter run the first item through the manager too.
				int managerRan = 0;
				bars.Manager.ExecuteCommand += delegate(object sender, ExecuteCommandEventArgs e) { managerRan = e.CommandID; };
				Click(menu, Center(file.Bounds));
				Key(Toolbar.m_currentOpenedPopupMenu, Keys.Down);
				Key(Toolbar.m_currentOpenedPopupMenu, Keys.Enter);
				Assert.Equal(101, managerRan);
			}
		}

		// A click on a toolbar button and its shortcut (the command's CommandEntry) both
		// raise the button's ExecuteCommand and the manager's.
		[Fact]
		public void ButtonClickAndShortcutRaiseExecuteCommand()
		{
			using (Bars bars = new Bars())
			{
				ToolbarButton save = Button("Save", 201);
				bars.AddToolbar("Standard", DockEdge.Top, Button("New", 200), save);
				int clicks = 0, managerClicks = 0;
				save.ExecuteCommand += delegate(object sender, ExecuteCommandEventArgs e) { clicks++; Assert.Equal(201, e.CommandID); };
				bars.Manager.ExecuteCommand += delegate(object sender, ExecuteCommandEventArgs e) { if (e.CommandID == 201) managerClicks++; };

				Click(save);
				Assert.Equal(1, clicks);
				Assert.Equal(1, managerClicks);

				save.ShortcutsCollection.Add(Shortcut.CtrlS);
				Assert.True(bars.Manager.ProcessShortcut(Keys.Control | Keys.S));
				Assert.Equal(2, clicks);
				Assert.False(bars.Manager.ProcessShortcut(Keys.Control | Keys.Q));
				Assert.Equal(2, clicks);
			}
		}

		// Rule: a user's shortcut wins over the application's shortcut of another command, and
		// resetting the keyboard gives the key back to the application's command; a disabled
		// button does not run.
		[Fact]
		public void UserShortcutWinsOverApplicationShortcut()
		{
			using (Bars bars = new Bars())
			{
				ToolbarButton find = Button("Find", 301), replace = Button("Replace", 302);
				bars.AddToolbar("Edit", DockEdge.Top, find, replace);
				string ran = null;
				find.ExecuteCommand += delegate { ran = "Find"; };
				replace.ExecuteCommand += delegate { ran = "Replace"; };
				find.ShortcutsCollection.Add(Shortcut.CtrlH);
				CommandEntry replaceEntry = bars.Manager.CmdManager.FindEntryByID(302);
				replaceEntry.UserShortcutsCollection.Add(Shortcut.CtrlH);
				bars.Manager.CmdManager.FindEntryByID(301).UserShortcutsCollection.Clear();

				Assert.True(bars.Manager.ProcessShortcut(Keys.Control | Keys.H));
				Assert.Equal("Replace", ran);

				bars.Manager.CmdManager.ResetKeyboardSettings();
				ran = null;
				Assert.True(bars.Manager.ProcessShortcut(Keys.Control | Keys.H));
				Assert.Equal("Find", ran);

				find.Enabled = false;
				ran = null;
				Assert.False(bars.Manager.ProcessShortcut(Keys.Control | Keys.H));
				Assert.Null(ran);
			}
		}

		static void Key(Control control, Keys key)
		{
			typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new KeyEventArgs(key) });
			Pump();
		}

		// Check box, edit box, spin, label, track bar and combo buttons keep their values
		// and report changes.
		[Fact]
		public void ValueButtonsKeepAndReportTheirValues()
		{
			using (Bars bars = new Bars(900))
			{
				ToolbarCheckBoxButton bold = new ToolbarCheckBoxButton { Text = "Bold", ID = 401 };
				ToolbarEditBoxButton find = new ToolbarEditBoxButton { Text = "Find", ID = 402 };
				ToolbarSpinButton size = new ToolbarSpinButton { ID = 403 };
				ToolbarLabelButton label = new ToolbarLabelButton { Text = "Zoom:" };
				ToolbarTrackBarButton zoom = new ToolbarTrackBarButton { ID = 404 };
				ToolbarComboBoxButton font = new ToolbarComboBoxButton { ID = 405 };
				font.Items.AddRange(new[] { "Arial", "Courier", "Times" });
				bars.AddToolbar("Format", DockEdge.Top, bold, find, size, label, zoom, font);
				ArrayList ran = new ArrayList();
				bars.Manager.ExecuteCommand += delegate(object sender, ExecuteCommandEventArgs e) { ran.Add(e.CommandID); };

				Click(bold);
				Assert.True(bold.Checked);
				Click(bold);
				Assert.False(bold.Checked);
				Assert.Equal(new object[] { 401, 401 }, ran.ToArray());

				int textChanges = 0;
				find.ControlTextChanged += delegate { textChanges++; };
				Click(find);
				Assert.True(find.IsEditing);
				find.FocusableControl.Text = "needle";
				Key(find.FocusableControl, Keys.Enter);
				Assert.False(find.IsEditing);
				Assert.Equal("needle", find.ControlText);
				Assert.Equal(1, textChanges);
				Assert.Equal(402, ran[ran.Count - 1]);

				int spins = 0;
				size.Minimum = 8;
				size.Maximum = 12;
				size.Value = 11;
				size.ValueChanged += delegate { spins++; };
				Point up = Center((Rectangle)typeof(ToolbarSpinButton).GetProperty("BoundsButtonUp", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(size));
				Mouse(size.ParentCommandBar, "OnMouseDown", up);
				Mouse(size.ParentCommandBar, "OnMouseUp", up);
				Mouse(size.ParentCommandBar, "OnMouseDown", up);
				Mouse(size.ParentCommandBar, "OnMouseUp", up);
				Assert.Equal(12, size.Value);
				Assert.Equal(2, spins);

				Assert.Equal("Zoom:", label.Text);

				zoom.TrackBar.Value = 30;
				Assert.Equal(30, zoom.Value);
				Assert.Equal(404, ran[ran.Count - 1]);

				int picks = 0;
				font.SelectedIndexChanged += delegate { picks++; };
				Click(font);
				ComboBox combo = (ComboBox)font.FocusableControl;
				combo.SelectedIndex = 2;
				Key(combo, Keys.Enter);
				Assert.Equal(2, font.SelectedIndex);
				Assert.Equal("Times", font.ControlText);
				Assert.Equal(1, picks);
				Assert.Equal(405, ran[ran.Count - 1]);
			}
		}

		// A press on a button that hosts a control (the zoom slider) reaches the
		// control through the toolbar: its "+" steps the value, and its thumb follows a drag.
		[Fact]
		public void HostedTrackBarTakesTheToolbarsMouse()
		{
			using (Bars bars = new Bars())
			{
				ToolbarTrackBarButton zoom = new ToolbarTrackBarButton { ID = 404 };
				Toolbar bar = bars.AddToolbar("Format", DockEdge.Top, zoom);
				ArrayList ran = new ArrayList();
				bars.Manager.ExecuteCommand += delegate(object sender, ExecuteCommandEventArgs e) { ran.Add(e.CommandID); };

				Rectangle track = zoom.TrackBar.Bounds;
				Click(bar, new Point(track.Right - 3, track.Top + track.Height / 2));
				Assert.Equal(1, zoom.Value);
				Assert.Equal(new object[] { 404 }, ran.ToArray());

				Point middle = Center(track);
				Point thumb = Enumerable.Range(track.Left, track.Width).Select(x => new Point(x, middle.Y))
					.First(pt => zoom.TrackBar.HitTest(pt) == TrackBarHitTest.Thumb);
				Mouse(bar, "OnMouseDown", thumb);
				Mouse(bar, "OnMouseMove", middle);
				Mouse(bar, "OnMouseUp", middle);
				Assert.InRange(zoom.Value, 45, 55);
			}
		}

		// A track bar button copied from another takes its range and its value within it.
		[Fact]
		public void TrackBarButtonCopiesTheRangeAndTheValue()
		{
			using (ToolbarTrackBarButton zoom = new ToolbarTrackBarButton { ID = 406, Maximum = 200, Value = 150 })
			using (ToolbarTrackBarButton copy = new ToolbarTrackBarButton())
			{
				copy.CopyFrom(zoom);
				Assert.Equal(200, copy.Maximum);
				Assert.Equal(150, copy.Value);
			}
		}

		// Rule: a toolbar narrower than its buttons hides exactly the buttons that do not fit
		// before its chevron; the chevron lists them, runs them, and they come back when the bar
		// is wide enough.
		[Fact]
		public void ChevronHoldsTheButtonsThatDoNotFit()
		{
			using (Bars bars = new Bars(300))
			{
				ToolbarButton[] buttons = Enumerable.Range(0, 12).Select(i => Button("Tool" + i, 500 + i)).ToArray();
				Toolbar bar = bars.AddToolbar("Tools", DockEdge.Top, buttons);
				string ran = null;
				foreach (ToolbarButton button in buttons)
					button.ExecuteCommand += delegate(object sender, ExecuteCommandEventArgs e) { ran = ((ToolbarButton)sender).Text; };

				ToolbarButton[] shown = buttons.Where(b => !b.Hidden).ToArray();
				ToolbarButton[] hidden = buttons.Where(b => b.Hidden).ToArray();
				Assert.NotEmpty(shown);
				Assert.NotEmpty(hidden);
				Assert.Equal(hidden.Length, bar.GetHiddenButtonCount());
				Assert.Equal(buttons.Take(shown.Length), shown);
				CustomizeButton chevron = bar.CustomizeButton;
				Assert.False(chevron.Hidden);
				Assert.Equal(hidden, chevron.HiddenButtons.Cast<ToolbarButton>());
				// What is shown fits before the chevron; the next button (as wide) would not have.
				Assert.True(shown.Last().Bounds.Right <= chevron.Bounds.Left);
				Assert.True(shown.Last().Bounds.Right + shown.Last().Bounds.Width > chevron.Bounds.Left);

				Click(chevron);
				PopupMenuBar popup = chevron.PopupMenuBar;
				Assert.NotNull(popup);
				Assert.True(popup.Visible);
				ToolbarButton[] items = popup.ItemCollection.Cast<ToolbarButton>().Take(hidden.Length).ToArray();
				Assert.Equal(hidden.Select(b => b.Text), items.Select(b => b.Text));
				Click(items[0]);
				Assert.Equal(hidden[0].Text, ran);

				bars.Form.ClientSize = new Size(1000, 400);
				Pump();
				Assert.Equal(0, bar.GetHiddenButtonCount());
				Assert.All(buttons, b => Assert.False(b.Hidden));
				bars.Form.ClientSize = new Size(300, 400);
				Pump();
				Assert.Equal(hidden.Length, bar.GetHiddenButtonCount());
			}
		}

		// Toolbars share or take rows of a dock bar, float in a CommandBarFrame, and a
		// floating toolbar dragged over another edge of the form docks there.
		[Fact]
		public void ToolbarsDockInRowsFloatAndDockAtAnotherEdge()
		{
			using (Bars bars = new Bars())
			{
				Toolbar a = bars.AddToolbar("A", DockEdge.Top, Button("One", 601), Button("Two", 602));
				Toolbar b = bars.AddToolbar("B", DockEdge.Top, Button("Three", 603));
				DockBar top = bars.Manager.GetDockBar(DockEdge.Top);
				Assert.Equal(2, top.DORVANEXDockRows.Count);
				Assert.True(top.Height >= a.Height + b.Height);
				Assert.True(b.Top >= a.Bottom);

				bars.Manager.DockCommandBar(b, DockEdge.Top, 0);
				Pump();
				Assert.Same(a.CurrentDockRow, b.CurrentDockRow);
				Assert.Equal(1, top.DORVANEXDockRows.Count);
				Assert.True(top.Height < a.Height + b.Height);
				Assert.True(b.Left >= a.Right);

				bars.Manager.FloatCommandBar(a, new Point(200, 150), true);
				Pump();
				Assert.True(a.IsFloating);
				CommandBarFrame frame = Assert.IsType<CommandBarFrame>(a.Parent);
				Assert.True(frame.Visible);
				Assert.Equal(bars.Form.PointToScreen(new Point(200, 150)), frame.Location);
				Assert.Null(a.CurrentDockBar);

				Cursor.Position = bars.Form.PointToScreen(new Point(3, 200));
				bars.Manager.TrackCommandBar(a, 0, 0);
				Pump();
				Assert.False(a.IsFloating);
				Assert.Equal(DockEdge.Left, a.CurrentDockEdge);
				DockBar left = bars.Manager.GetDockBar(DockEdge.Left);
				Assert.Same(left, a.Parent);
				Assert.True(a.Height > a.Width);
				Assert.True(left.Width >= a.Width && left.Width < 2 * a.Width);
				Assert.True(frame.IsDisposed);

				// A bar docked in a new outer row pushes the other rows in.
				Toolbar c = bars.AddToolbar("C", DockEdge.Top);
				c.ItemCollection.Add(Button("Four", 604));
				bars.Manager.DockCommandBar(c, DockEdge.Top, true);
				Pump();
				Assert.Equal(2, top.DORVANEXDockRows.Count);
				Assert.Equal(0, c.CurrentDockRowIndex);
				Assert.Equal(0, c.Top);
				Assert.Equal(c.Bottom, b.Top);
				Assert.True(top.Height >= c.Height + b.Height && top.Height < c.Height + 2 * b.Height);
			}
		}

		static string Where(CommandBar bar)
		{
			if (bar.IsFloating)
				return "floating at " + bar.Parent.Location + (bar.IsUserVisible ? "" : " hidden");
			return bar.CurrentDockEdge + " row " + bar.CurrentDockRowIndex + " at " + (bar.IsHorizontal ? bar.Left : bar.Top) + (bar.IsUserVisible ? "" : " hidden");
		}

		// Rule: LoadState puts every bar back where SaveState found it: its edge, row and place
		// in the row, floating bars at their place, hidden bars hidden.
		[Fact]
		public void SavedLayoutIsRestored()
		{
			using (Bars bars = new Bars())
			{
				Toolbar a = bars.AddToolbar("A", DockEdge.Top, Button("One", 701), Button("Two", 702));
				Toolbar b = bars.AddToolbar("B", DockEdge.Top, Button("Three", 703));
				Toolbar c = bars.AddToolbar("C", DockEdge.Left, Button("Four", 704));
				Toolbar d = bars.AddToolbar("D", DockEdge.Bottom, Button("Five", 705), Button("Six", 706));
				bars.Manager.DockCommandBar(b, DockEdge.Top, null, 0, 150);
				bars.Manager.FloatCommandBar(d, new Point(300, 200), true);
				c.Visible = false;
				Pump();
				CommandBar[] all = { a, b, c, d };
				string[] before = all.Select(Where).ToArray();
				Assert.Equal("Top row 0 at 150", before[1]);
				Assert.Equal(bars.Form.PointToScreen(new Point(300, 200)), d.Parent.Location);

				MemoryStream layout = new MemoryStream();
				bars.Manager.SaveState(layout);

				bars.Manager.DockCommandBar(a, DockEdge.Right, false);
				bars.Manager.FloatCommandBar(b, new Point(100, 100), true);
				c.Visible = true;
				bars.Manager.DockCommandBar(c, DockEdge.Bottom, false);
				bars.Manager.DockCommandBar(d, DockEdge.Top, false);
				Pump();
				Assert.NotEqual(before, all.Select(Where).ToArray());
				Func<string> rows = () => string.Join(" | ", bars.Manager.GetDockBar(DockEdge.Top).DORVANEXDockRows.Cast<DockBarRow>().Select(r => string.Join(",", r.CommandBars.Cast<CommandBar>().Select(x => x.Text))));

				layout.Position = 0;
				bars.Manager.LoadState(layout);
				Pump();
				Assert.Equal(before, all.Select(Where).ToArray());
			}
		}

		// A status bar's panes keep their text, take their widths (the stretch pane the
		// rest of the bar), and a double-click on a pane reports that pane.
		[Fact]
		public void StatusBarPanesShowTextTakeWidthsAndReportDoubleClick()
		{
			TestLicense.Grant();
			using (Form form = new Form { ClientSize = new Size(400, 300), StartPosition = FormStartPosition.Manual, Location = new Point(0, 0) })
			{
				StatusBarControl bar = new StatusBarControl();
				StatusBarPaneInfo message = new StatusBarPaneInfo("Ready") { Stretch = true, DefaultMessagePanel = true };
				StatusBarPaneInfo caps = new StatusBarPaneInfo("CAPS") { MinPaneWidth = 60 };
				StatusBarPaneInfo line = new StatusBarPaneInfo("Ln 1");
				bar.Panels.AddRange(new[] { message, caps, line });
				form.Controls.Add(bar);
				form.Show();
				Pump();

				Assert.Equal(form.ClientSize.Width, bar.Width);
				Assert.Equal(form.ClientSize.Height, bar.Bottom);
				Assert.Equal(60, caps.Rect.Width);
				Assert.True(line.Rect.Width > 0 && line.Rect.Right <= bar.ClientSize.Width);
				Assert.Equal(message.Rect.Right + StatusBarControl.DefaultGap, caps.Rect.Left);
				Assert.Equal(caps.Rect.Right + StatusBarControl.DefaultGap, line.Rect.Left);
				Assert.True(message.Rect.Width > bar.Width - 60 - line.Rect.Width - 40);

				bar.SetMessageString("Saved");
				Assert.Equal("Saved", message.Text);
				line.Text = "Ln 2";
				Assert.Equal("Ln 2", line.Text);
				int rest = message.Rect.Width;
				caps.MinPaneWidth = 80;
				Assert.Equal(80, caps.Rect.Width);
				Assert.Equal(rest - 20, message.Rect.Width);

				StatusBarPaneInfo clicked = null;
				bar.StatusBarPaneDoubleClick += delegate(object sender, StatusBarPaneEventArgs e) { clicked = e.Pane; };
				Cursor.Position = bar.PointToScreen(Center(caps.Rect));
				typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(bar, new object[] { EventArgs.Empty });
				Assert.Same(caps, clicked);
				bar.Dispose();
			}
		}

		// A ContextMenuManager holds a control's context menu (a ContextMenuButton); a
		// right click on the control shows it there, and its items run their commands. A
		// BeforeShowPopupMenu handler may cancel it.
		[Fact]
		public void ContextMenuManagerShowsAControlsContextMenu()
		{
			using (Bars bars = new Bars())
			{
				Panel panel = new Panel { Bounds = new Rectangle(100, 100, 300, 200) };
				bars.Form.Controls.Add(panel);
				ContextMenuManager menus = new ContextMenuManager();
				ContextMenuButton menu = new ContextMenuButton { CommandBarManager = bars.Manager };
				menu.PopupMenuButtons.Add(Menu("Cu&t", 801));
				menu.PopupMenuButtons.Add(Menu("&Copy", 802));
				menus.PopupMenuItems.Add(menu);
				PopupMenuBar shown = null;
				panel.MouseUp += delegate(object sender, MouseEventArgs e)
				{
					if (e.Button == MouseButtons.Right)
						shown = ((ContextMenuButton)menus.PopupMenuItems[0]).ShowPopupMenu(panel.PointToScreen(e.Location));
				};
				int copies = 0;
				bars.Manager.ExecuteCommand += delegate(object sender, ExecuteCommandEventArgs e) { if (e.CommandID == 802) copies++; };

				Mouse(panel, "OnMouseUp", new Point(20, 30), MouseButtons.Right);
				Pump();
				Assert.NotNull(shown);
				Assert.True(shown.Visible);
				Assert.Equal(panel.PointToScreen(new Point(20, 30)), shown.Parent.Location);
				Assert.Equal(new[] { "Cu&t", "&Copy" }, shown.ItemCollection.Cast<ToolbarButton>().Select(b => b.Text).ToArray());

				Click(shown, Center(((ToolbarButton)shown.ItemCollection[1]).Bounds));
				Assert.Equal(1, copies);
				Assert.False(shown.Visible);

				bars.Manager.BeforeShowPopupMenu += delegate(object sender, ShowPopupMenuEventArgs e) { e.Cancel = true; };
				shown = null;
				Mouse(panel, "OnMouseUp", new Point(20, 30), MouseButtons.Right);
				Assert.Null(shown);
				menus.Dispose();
			}
		}

		// A right click on a dock bar opens the menu of the bars (TrackPopupMenu at a screen point)
		// at the pointer, though its window is a child of the form; near the form's right edge it
		// opens whole inside the form's client area, which would clip it.
		[Fact]
		public void DockBarMenuOpensAtTheRightClick()
		{
			using (Bars bars = new Bars())
			{
				bars.Form.Location = new Point(40, 30);
				Toolbar a = bars.AddToolbar("A", DockEdge.Top, Button("One", 711));
				DockBar top = bars.Manager.GetDockBar(DockEdge.Top);
				Point pt = new Point(a.Right + 100, a.Top + 5);
				Mouse(top, "OnMouseDown", pt, MouseButtons.Right);
				Pump();
				PopupMenuBar shown = FenvaVo.ControlBars.Toolbar.CurrentPopupMenu;
				Assert.NotNull(shown);
				Assert.Equal(top.PointToScreen(pt), shown.Parent.PointToScreen(Point.Empty));

				Mouse(top, "OnMouseDown", new Point(top.Width - 5, a.Top + 5), MouseButtons.Right);
				Pump();
				shown = FenvaVo.ControlBars.Toolbar.CurrentPopupMenu;
				Assert.True(bars.Form.ClientRectangle.Contains(new Rectangle(shown.Parent.Location, shown.Size)));
			}
		}

		// A floating toolbar is hidden by one click on its item in the dock bar's menu and shown
		// again by one more, the item checked while the toolbar shows.
		[Fact]
		public void DockBarMenuHidesAndShowsAFloatingToolbar()
		{
			using (Bars bars = new Bars())
			{
				Toolbar a = bars.AddToolbar("A", DockEdge.Top, Button("One", 721));
				Toolbar b = bars.AddToolbar("B", DockEdge.Top, Button("Two", 722));
				bars.Manager.FloatCommandBar(b, new Point(200, 150), true);
				Pump();
				Control frame = b.Parent;
				DockBar top = bars.Manager.GetDockBar(DockEdge.Top);
				foreach (bool visible in new[] { true, false, true })
				{
					Mouse(top, "OnMouseDown", new Point(a.Right + 100, a.Top + 5), MouseButtons.Right);
					Pump();
					ToolbarButton item = FenvaVo.ControlBars.Toolbar.CurrentPopupMenu.ItemCollection.Cast<ToolbarButton>().First(i => i.Text == "B");
					Assert.Equal(visible, item.Checked);
					Assert.Equal(visible, frame.Visible);
					Click(item);
					Assert.Equal(!visible, frame.Visible);
				}
			}
		}

		// The dock bar's menu lists only the toolbars, as the Customize dialog does: a backstage
		// view among the manager's bars gets no (blank) item.
		[Fact]
		public void DockBarMenuListsOnlyTheToolbars()
		{
			using (Bars bars = new Bars())
			{
				Toolbar a = bars.AddToolbar("A", DockEdge.Top, Button("One", 731));
				bars.Manager.CommandBars.Add(new FenvaVo.Controls.BackstageView.BackstageViewControl());
				Mouse(bars.Manager.GetDockBar(DockEdge.Top), "OnMouseDown", new Point(a.Right + 100, a.Top + 5), MouseButtons.Right);
				Pump();
				Assert.Equal(new[] { "A", "Customize..." }, FenvaVo.ControlBars.Toolbar.CurrentPopupMenu.ItemCollection.Cast<ToolbarButton>().Where(i => !i.IsSeparator).Select(i => i.Text));
			}
		}

		// The chevron menu's "Add or Remove Buttons" item is wide enough for its submenu arrow to
		// stand clear of its text: drawn with and without the arrow, it differs only right of the text.
		[Fact]
		public void ChevronMenuQuickCustomizeArrowStandsClearOfItsText()
		{
			using (Bars bars = new Bars())
			{
				Toolbar bar = bars.AddToolbar("Tools", DockEdge.Top, Button("One", 741));
				Click(bar.CustomizeButton);
				QuickCustomizeButton quick = bar.CustomizeButton.PopupMenuBar.ItemCollection.OfType<QuickCustomizeButton>().Single();
				Func<Bitmap> draw = () =>
				{
					Bitmap bitmap = new Bitmap(quick.Bounds.Width, quick.Bounds.Height);
					using (Graphics graphics = Graphics.FromImage(bitmap))
					{
						graphics.Clear(Color.White);
						quick.DrawMenuItem(graphics, new Rectangle(Point.Empty, bitmap.Size), null);
					}
					return bitmap;
				};
				using (Bitmap withArrow = draw())
				{
					quick.PopupMenuButtons.Clear();
					using (Bitmap text = draw())
					{
						Func<Func<int, int, bool>, int[]> columns = hit => Enumerable.Range(0, text.Width).Where(x => Enumerable.Range(0, text.Height).Any(y => hit(x, y))).ToArray();
						int textRight = columns((x, y) => text.GetPixel(x, y).ToArgb() != Color.White.ToArgb()).Last();
						int arrowLeft = columns((x, y) => withArrow.GetPixel(x, y) != text.GetPixel(x, y)).First();
						Assert.True(textRight < arrowLeft, textRight + " < " + arrowLeft);
					}
				}
			}
		}

		// The chevron's menu and its quick customize list lay their texts out past the image
		// column their look draws under them (doubled in the list, for the check and the image).
		[Theory]
		[InlineData(FenvaVo.Visualization.VisualStyle.Default)]
		[InlineData(FenvaVo.Visualization.VisualStyle.Carbon)]
		public void QuickCustomizeMenuTextsStandClearOfTheLooksImageColumn(FenvaVo.Visualization.VisualStyle style)
		{
			using (new Look(style))
			{
				using (Bars bars = new Bars())
				{
					Toolbar bar = bars.AddToolbar("Tools", DockEdge.Top, Button("One", 742));
					Click(bar.CustomizeButton);
					QuickCustomizeButton quick = bar.CustomizeButton.PopupMenuBar.ItemCollection.OfType<QuickCustomizeButton>().Single();
					Func<ToolbarMenuButton, int> textLeft = item =>
					{
						using (Bitmap bitmap = new Bitmap(item.Bounds.Width, item.Bounds.Height))
						{
							using (Graphics graphics = Graphics.FromImage(bitmap))
							{
								graphics.Clear(Color.Magenta);
								item.DrawMenuItem(graphics, new Rectangle(Point.Empty, bitmap.Size), null);
							}
							return item.Bounds.Left + Enumerable.Range(0, bitmap.Width).First(x => Enumerable.Range(0, bitmap.Height).Any(y => bitmap.GetPixel(x, y).ToArgb() != Color.Magenta.ToArgb()));
						}
					};
					Func<PopupMenuBar, int> columnRight = popup =>
					{
						using (Bitmap bitmap = new Bitmap(popup.ClientSize.Width, popup.ClientSize.Height))
						{
							using (Graphics graphics = Graphics.FromImage(bitmap))
							{
								FenvaVo.Visualization.ControlVisualDef def = new FenvaVo.Visualization.ControlVisualDef(graphics, popup.ClientRectangle, popup);
								popup.FillControlVisualDef(def);
								FenvaVo.Visualization.VisualManager.GetInstance().OnFillBarBackground(def);
							}
							int y = bitmap.Height / 2, body = bitmap.Width * 3 / 4;
							return Enumerable.Range(0, body).Last(x => bitmap.GetPixel(x, y) != bitmap.GetPixel(body, y));
						}
					};
					int text = textLeft(quick), column = columnRight(quick.ParentCommandBar as PopupMenuBar);
					Assert.True(text > column, text + " > " + column);
					quick.ShowPopupMenu();
					ToolbarMenuButton reset = quick.PopupMenuBar.ItemCollection.OfType<ToolbarMenuButton>().Last();
					Assert.Equal("Reset Toolbar", reset.Text);
					text = textLeft(reset);
					column = columnRight(quick.PopupMenuBar);
					Assert.True(text > column, text + " > " + column);
				}
			}
		}

		// A switch of look repaints the bars at once, not when the pointer next passes over them.
		[Fact]
		public void BarsRepaintWhenTheLookChanges()
		{
			using (Bars bars = new Bars())
			{
				Toolbar bar = bars.AddToolbar("A", DockEdge.Top, Button("One", 751));
				int paints = 0;
				bar.Paint += delegate { paints++; };
				using (new Look(FenvaVo.Visualization.VisualStyle.Office2010_Blue))
				{
					FenvaVo.Visualization.VisualManager.GetInstance();
					Pump();
					Assert.True(paints > 0);
				}
			}
		}

		// The chevron's arrow and the colour button's drop-down arrow take the look's menu arrow
		// state: white on the Carbon and Visual Studio 2013 Dark looks' dark bars; the colour
		// gallery's Automatic entry and its group captions take the look's text colour on its dark
		// faces: their lightest and darkest pixels differ by a contrast of 3.
		[Theory]
		[InlineData(FenvaVo.Visualization.VisualStyle.Carbon)]
		[InlineData(FenvaVo.Visualization.VisualStyle.VisualStudio2013_Dark)]
		public void ChevronArrowAndColorGalleryTextsTakeTheLooksColours(FenvaVo.Visualization.VisualStyle style)
		{
			using (Bars bars = new Bars())
			{
				ColorGalleryButton color = new ColorGalleryButton { Text = "Color", ID = 753 };
				Toolbar bar = bars.AddToolbar("A", DockEdge.Top, Button("One", 752), color);
				using (new Look(style))
				{
					foreach (ToolbarButton button in new ToolbarButton[] { bar.CustomizeButton, color })
					{
						Rectangle rect = button.Bounds;
						using (Bitmap bitmap = new Bitmap(rect.Right, rect.Bottom))
						{
							using (Graphics graphics = Graphics.FromImage(bitmap))
							{
								graphics.Clear(Color.FromArgb(58, 58, 58));
								button.OnDraw(graphics, rect);
							}
							Assert.Contains(Enumerable.Range(rect.Left, rect.Width), x => Enumerable.Range(rect.Top, rect.Height).Any(y => bitmap.GetPixel(x, y).ToArgb() == Color.White.ToArgb()));
						}
					}
					Click(color.ParentCommandBar, new Point(color.Bounds.Right - 4, color.Bounds.Top + color.Bounds.Height / 2));
					ColorGalleryControl gallery = (ColorGalleryControl)color.PopupGallery;
					color.PopupMenuBar.Refresh();
					Pump();
					GalleryCommandObject[] objects = gallery.ItemCollection.OfType<GalleryCommandObject>().ToArray();
					Rectangle automatic = objects.Single(o => o.RelatedGroup == color.m_groupAutomatic && o.DataIndex >= 0).Bounds;
					Rectangle caption = objects.Single(o => o.RelatedGroup == color.m_groupThemeMain && o.DataIndex == -1).Bounds;
					using (Bitmap bitmap = new Bitmap(gallery.Width, gallery.Height))
					{
						using (Graphics graphics = Graphics.FromImage(bitmap))
							graphics.CopyFromScreen(gallery.PointToScreen(Point.Empty), Point.Empty, bitmap.Size);
						Assert.True(RibbonTests.Contrast(bitmap, new Rectangle(automatic.Left + automatic.Height + 3, automatic.Top + 2, 40, automatic.Height - 4)) >= 3);
						Assert.True(RibbonTests.Contrast(bitmap, caption) >= 3);
					}
				}
			}
		}

		// Carbon's opened menu bar button, its hovered menu item and its hovered toolbar button keep a
		// text that reads on the dark face drawn under them, as does a checked item's check mark, and
		// the combo field's text reads on the white field: the lightest and darkest pixels differ by a
		// contrast of 3.
		[Fact]
		public void CarbonOpenedAndHoveredItemsTextsReadOnTheirFaces()
		{
			using (Bars bars = new Bars())
			{
				MenuBar menu = new MenuBar();
				ToolbarMenuButton open = Menu("&Open", 101);
				ToolbarMenuButton saved = Menu("&AutoSave", 102);
				saved.Checked = true;
				ToolbarMenuButton file = Menu("&File", 100, open, saved);
				menu.ItemCollection.Add(file);
				bars.Manager.CommandBars.Add(menu);
				bars.Manager.DockCommandBar(menu, DockEdge.Top, false);
				ToolbarCheckBoxButton bold = new ToolbarCheckBoxButton { Text = "Bold", ID = 201 };
				ToolbarComboBoxButton font = new ToolbarComboBoxButton { ID = 205 };
				font.Items.Add("Arial");
				font.SelectedIndex = 0;
				Toolbar bar = bars.AddToolbar("Format", DockEdge.Top, bold, font);
				using (new Look(FenvaVo.Visualization.VisualStyle.Carbon))
				{
					Func<ToolbarButton, Rectangle> inner = button => Rectangle.Inflate(button.Bounds, -3, -3);
					Click(menu, Center(file.Bounds));
					Assert.True(RibbonTests.Contrast(menu, inner(file)) >= 3);
					Mouse(file.PopupMenuBar, "OnMouseMove", Center(open.Bounds));
					Pump();
					Assert.True(RibbonTests.Contrast(file.PopupMenuBar, inner(open)) >= 3);
					Assert.True(RibbonTests.Contrast(file.PopupMenuBar, new Rectangle(saved.Bounds.X + 3, saved.Bounds.Y + 3, 16, saved.Bounds.Height - 6)) >= 3);
					file.PopupMenuBar.CloseChain(null, false);
					Mouse(bar, "OnMouseMove", Center(bold.Bounds));
					Pump();
					Assert.True(RibbonTests.Contrast(bar, inner(bold)) >= 3);
					Assert.True(RibbonTests.Contrast(bar, new Rectangle(font.Bounds.X + 4, font.Bounds.Y + 4, font.Bounds.Width / 3, font.Bounds.Height - 8)) >= 3);
				}
			}
		}

		// A checked menu item with an image draws its checked frame round the image.
		[Fact]
		public void CheckedMenuItemWithAnImageDrawsItsCheckedFrame()
		{
			using (Bars bars = new Bars())
			{
				MenuBar menu = new MenuBar();
				ToolbarMenuButton item = Menu("&New", 101);
				menu.ItemCollection.Add(Menu("&File", 100, item));
				bars.Manager.CommandBars.Add(menu);
				bars.Manager.DockCommandBar(menu, DockEdge.Top, false);
				Pump();
				Click(menu, Center(((ToolbarButton)menu.ItemCollection[0]).Bounds));
				Func<bool, int[]> draw = check =>
				{
					item.Checked = check;
					using (Bitmap image = new Bitmap(16, 16))
					using (Bitmap bitmap = new Bitmap(item.Bounds.Width, item.Bounds.Height))
					{
						using (Graphics graphics = Graphics.FromImage(bitmap))
							item.DrawMenuItem(graphics, new Rectangle(Point.Empty, bitmap.Size), image);
						return Enumerable.Range(0, bitmap.Height).Select(y => bitmap.GetPixel(4, y).ToArgb()).ToArray();
					}
				};
				Assert.NotEqual(draw(false), draw(true));
			}
		}

		// In the default (Office 2003) look a docked toolbar draws its own background, with a
		// bottom line, not the dock's (which is the same all down a column).
		[Fact]
		public void DockedToolbarDrawsItsOwnBackground()
		{
			using (Bars bars = new Bars())
			{
				Toolbar bar = bars.AddToolbar("Tools", DockEdge.Top, Button("One", 751));
				using (Bitmap bitmap = new Bitmap(bar.Width, bar.Height))
				{
					using (Graphics graphics = Graphics.FromImage(bitmap))
						bar.OnDrawBackground(graphics);
					// In the middle column the last row is the toolbar's bottom line.
					Assert.NotEqual(bitmap.GetPixel(bar.Width / 2, bar.Height - 2), bitmap.GetPixel(bar.Width / 2, bar.Height - 1));
				}
			}
		}

		static Control Find(Control parent, Func<Control, bool> match)
		{
			foreach (Control child in parent.Controls)
			{
				if (match(child))
					return child;
				Control found = Find(child, match);
				if (found != null)
					return found;
			}
			return null;
		}

		static Control Find(Control parent, string name) => Find(parent, c => c.Name == name);

		// Runs the action on the first open form of type T once it is shown (inside the modal
		// loop of ShowDialog).
		static void WhenShown<T>(Action<T> action) where T : Form
		{
			EventHandler drive = null;
			drive = delegate
			{
				T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
				if (form == null)
					return;
				Application.Idle -= drive;
				action(form);
			};
			Application.Idle += drive;
		}

		// The customize dialog lists the commands, puts a command's button on a toolbar,
		// moves it and takes it off; in customize mode a button dragged onto another toolbar
		// moves there and one dropped off the toolbars is removed.
		[Fact]
		public void CustomizeListsCommandsAndAddsMovesAndRemovesButtons()
		{
			using (Bars bars = new Bars())
			{
				ToolbarButton open = Button("Open", 901), save = Button("Save", 902), print = Button("Print", 903);
				Toolbar standard = bars.AddToolbar("Standard", DockEdge.Top, open, save, print);
				Toolbar extra = bars.AddToolbar("Extra", DockEdge.Top, Button("Help", 904));
				using (CustomizeForm customize = new CustomizeForm(bars.Manager))
				{
					customize.Show();
					Pump();
					Assert.True(CommandBarManager.IsCustomizeMode());
					Assert.Equal(new[] { "Standard", "Extra" }, customize.GetToolbars().Cast<Toolbar>().Select(b => b.Text));
					string[] commands = customize.GetCommands(CustomizeForm.AllCommandsCategory).Cast<CommandEntry>().Select(e => e.CommandText).ToArray();
					Assert.Equal(new[] { "Help", "Open", "Print", "Save" }, commands);

					CommandEntry saveEntry = customize.GetCommands(null).Cast<CommandEntry>().Single(e => e.CommandID == 902);
					ToolbarButton copy = customize.AddCommandToToolbar(saveEntry, extra, 0);
					Assert.Equal(902, copy.ID);
					Assert.Same(copy, extra.ItemCollection[0]);
					customize.MoveButton(copy, 1);
					Assert.Same(copy, extra.ItemCollection[1]);
					customize.RemoveButton(copy);
					Assert.DoesNotContain(copy, extra.ItemCollection.Cast<object>());

					// Drag "Print" onto the Extra toolbar, then drag "Open" off the toolbars.
					Mouse(standard, "OnMouseDown", Center(print.Bounds));
					Cursor.Position = extra.PointToScreen(Center(((ToolbarButton)extra.ItemCollection[0]).Bounds));
					Mouse(standard, "OnMouseUp", Center(print.Bounds));
					Pump();
					Assert.Same(extra, print.ParentCommandBar);
					Assert.Equal(0, extra.ItemCollection.IndexOf(print));
					Mouse(standard, "OnMouseDown", Center(open.Bounds));
					Cursor.Position = bars.Form.PointToScreen(new Point(300, 300));
					Mouse(standard, "OnMouseUp", Center(open.Bounds));
					Pump();
					Assert.DoesNotContain(open, standard.ItemCollection.Cast<object>());

					customize.Close();
				}
				Pump();
				Assert.False(CommandBarManager.IsCustomizeMode());
			}
		}

		// CRemoveForm lists the toolbars and names the chosen one; the customize dialog
		// deletes it.
		[Fact]
		public void RemoveFormPicksTheToolbarToDelete()
		{
			using (Bars bars = new Bars())
			{
				Toolbar standard = bars.AddToolbar("Standard", DockEdge.Top, Button("Open", 911));
				Toolbar extra = bars.AddToolbar("Extra", DockEdge.Top, Button("Help", 912));
				standard.Name = "Standard";
				extra.Name = "Extra";
				using (CRemoveForm nothing = new CRemoveForm(bars.Manager))
				using (CRemoveForm remove = new CRemoveForm(bars.Manager))
				using (CustomizeForm customize = new CustomizeForm(bars.Manager))
				{
					nothing.Show();
					((Button)Find(nothing, "button1")).PerformClick();
					Assert.Null(nothing.dorvanexRemoveToolbar);

					remove.Show();
					ListBox list = (ListBox)Find(remove, "listBox1");
					Assert.Equal(new[] { "Standard", "Extra" }, list.Items.Cast<string>());
					list.SelectedIndex = 1;
					((Button)Find(remove, "button1")).PerformClick();
					Assert.Same(extra, remove.dorvanexRemoveToolbar);

					customize.RemoveToolbar(remove.dorvanexRemoveToolbar);
					Assert.False(bars.Manager.CommandBars.Contains(extra));
					Assert.True(extra.IsDisposed);
					Assert.Single(bars.Manager.GetDockBar(DockEdge.Top).DORVANEXDockRows.Cast<object>());
				}
			}
		}

		// The customize dialog gives a button another shortcut with the shortcuts editor
		// (DORVANEXShortcutsEditorForm); the shortcut then runs the button.
		[Fact]
		public void ShortcutsEditorGivesAButtonAShortcut()
		{
			using (Bars bars = new Bars())
			{
				ToolbarButton print = Button("Print", 921);
				bars.AddToolbar("Standard", DockEdge.Top, print);
				int prints = 0;
				print.ExecuteCommand += delegate { prints++; };
				Assert.False(bars.Manager.ProcessShortcut(Keys.Control | Keys.Shift | Keys.P));
				using (CustomizeForm customize = new CustomizeForm(bars.Manager))
				{
					WhenShown<DORVANEXShortcutsEditorForm>(editor =>
					{
						ListBox common = (ListBox)Find(editor, "listCommon");
						common.SelectedItem = Shortcut.CtrlShiftP;
						((Button)Find(editor, "btnTo")).PerformClick();
						Assert.Equal(new object[] { Shortcut.CtrlShiftP }, ((ListBox)Find(editor, "listResult")).Items.Cast<object>());
						((Button)Find(editor, "btnOK")).PerformClick();
					});
					customize.EditShortcuts(print);
				}
				Assert.Equal(new object[] { Shortcut.CtrlShiftP }, print.ShortcutsCollection.ToArray());
				Assert.True(bars.Manager.ProcessShortcut(Keys.Control | Keys.Shift | Keys.P));
				Assert.Equal(1, prints);
			}
		}

		// The customize dialog edits a button's image in the ImageEditor: the Fill
		// tool of its tools panel (ToolsPanel) and a colour of its palette fill the image, and OK
		// gives the button the new image.
		[Fact]
		public void ImageEditorFillsTheButtonImage()
		{
			using (Bars bars = new Bars())
			{
				ToolbarButton save = Button("Save", 931);
				save.CustomImage = new Bitmap(16, 16);
				bars.AddToolbar("Standard", DockEdge.Top, save);
				using (CustomizeForm customize = new CustomizeForm(bars.Manager))
				{
					WhenShown<ImageEditor>(editor =>
					{
						CommandPanel tools = (CommandPanel)Find(editor, c => c.GetType().Name == "ToolsPanel");
						ICommandObject fill = tools.ItemCollection.Cast<ICommandObject>().Single(o => o.ID == (int)ImageEditMode.ModeFill);
						Click(tools, Center(fill.Bounds));
						Assert.Equal(ImageEditMode.ModeFill, editor.CurrentTool);
						Assert.True(((ToolbarButton)fill).Checked);

						ColorPanel palette = (ColorPanel)Find(editor, c => c is ColorPanel);
						ICommandObject red = palette.ItemCollection.Cast<ColorObject>().First(o => o.ColorValue == Color.FromArgb(255, 0, 0));
						Click(palette, Center(red.Bounds));
						Assert.Equal(Color.FromArgb(255, 0, 0), editor.SelectedColor);

						Control area = Find(editor, c => c is ImageEditorArea);
						Click(area, Center(area.ClientRectangle));
						((Button)Find(editor, "buttonOK")).PerformClick();
					});
					Assert.Equal(DialogResult.OK, customize.EditButtonImage(save));
				}
				Bitmap image = (Bitmap)save.CustomImage;
				Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), image.GetPixel(0, 0).ToArgb());
				Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), image.GetPixel(15, 15).ToArgb());
			}
		}

		// A colour button opens its ColorGalleryControl; clicking a standard colour
		// makes it the current colour and raises CurrentColorChanged. The open
		// popup shows the swatch in its colour. Its ten standard colours share one row.
		[Fact]
		public void ColorGalleryButtonPicksAColour()
		{
			using (Bars bars = new Bars())
			{
				ColorGalleryButton color = new ColorGalleryButton { Text = "Font Color", ID = 941 };
				bars.AddToolbar("Format", DockEdge.Top, color);
				ArrayList changes = new ArrayList();
				color.CurrentColorChanged += delegate(object sender, CurrentColorChangedEventArgs e) { changes.Add(e.NewColor); };

				Click(color.ParentCommandBar, new Point(color.Bounds.Right - 4, color.Bounds.Top + color.Bounds.Height / 2));
				PopupMenuBar popup = color.PopupMenuBar;
				Assert.NotNull(popup);
				Assert.True(popup.Visible);
				ColorGalleryControl gallery = Assert.IsType<ColorGalleryControl>(color.PopupGallery);
				Assert.True(gallery.Visible);
				GalleryCommandObject[] standard = gallery.ItemCollection.OfType<GalleryCommandObject>().Where(o => o.RelatedGroup == color.m_groupStandard).ToArray();
				Assert.Equal(10, standard.Count(o => o.DataIndex >= 0));
				Assert.Single(standard.Where(o => o.DataIndex >= 0).Select(o => o.Bounds.Top).Distinct());
				GalleryCommandObject swatch = standard[2];
				Color expected = (Color)color.StandardColors[swatch.DataIndex];

				popup.Refresh();
				Pump();
				using (Bitmap pixel = new Bitmap(1, 1))
				{
					using (Graphics graphics = Graphics.FromImage(pixel))
						graphics.CopyFromScreen(popup.PointToScreen(Center(swatch.Bounds) + (Size)gallery.Location), Point.Empty, new Size(1, 1));
					Assert.Equal(expected.ToArgb(), pixel.GetPixel(0, 0).ToArgb());
				}

				Click(gallery, Center(swatch.Bounds));
				Assert.Equal(expected, color.CurrentColor);
				Assert.Equal(new object[] { expected }, changes.ToArray());
			}
		}

		// A gallery of two groups lists each group's caption and items (items numbered
		// from 1, a caption taking a number too), its down and up scroll buttons scroll by whole
		// rows, and a clicked item is checked and reported.
		[Fact]
		public void GalleryGroupsScrollByRows()
		{
			using (ImageList images = new ImageList { ImageSize = new Size(20, 20) })
			using (Bars bars = new Bars())
			{
				for (int i = 0; i < 12; i++)
					images.Images.Add(new Bitmap(20, 20));
				GalleryControl gallery = new GalleryControl { Mode = GalleryMode.None, Bounds = new Rectangle(10, 10, 150, 60) };
				gallery.GalleryGroupItems.Add(new GalleryGroup { GroupName = "Shapes", GroupImages = images });
				gallery.GalleryGroupItems.Add(new GalleryGroup { GroupName = "Lines", GroupImages = images });
				bars.Form.Controls.Add(gallery);
				gallery.AdjustLayout();
				Pump();

				GalleryCommandObject[] objects = gallery.ItemCollection.Cast<GalleryCommandObject>().ToArray();
				Assert.Equal(26, objects.Length);
				Assert.Equal(new[] { -1, 0, 1 }, objects.Take(3).Select(o => o.DataIndex));
				Assert.Equal(1, objects[1].ID);
				Assert.Equal(14, objects[14].ID);
				Assert.Equal(-1, objects[13].DataIndex);

				int row = gallery.ItemSize.Height;
				int rows = (gallery.InternalClientRect.Height) / row;
				Click(gallery, Center(gallery.GetScrollButtonBounds(IMAGES_IDS.IdArrowDown)));
				for (int i = 0; i < 50 && gallery.ScrollTimer.Enabled; i++)
				{
					System.Threading.Thread.Sleep(20);
					Pump();
				}
				Assert.Equal(rows * row, gallery.ScrollOffset);
				Click(gallery, Center(gallery.GetScrollButtonBounds(IMAGES_IDS.IdArrowUp)));
				for (int i = 0; i < 50 && gallery.ScrollTimer.Enabled; i++)
				{
					System.Threading.Thread.Sleep(20);
					Pump();
				}
				Assert.Equal(0, gallery.ScrollOffset);

				int ran = 0;
				gallery.ExecuteCommand += delegate(object sender, ExecuteCommandEventArgs e) { ran = e.CommandID; };
				Click(gallery, Center(objects[2].Bounds));
				Assert.Equal(2, ran);
				Assert.True(objects[2].Checked);
				Assert.Equal(2, gallery.SelectedCommandID);
			}
		}

		// A button group puts its buttons side by side in a ButtonGroupPanel that fills the
		// group on the toolbar, and marks the first and the last (for the shared border);
		// a click on each of them through the toolbar runs its command.
		[Fact]
		public void ButtonGroupPanelHoldsItsButtons()
		{
			using (Bars bars = new Bars())
			{
				ToolbarButton left = Button("Left", 951), center = Button("Center", 952), right = Button("Right", 953);
				ToolbarButtonGroup align = new ToolbarButtonGroup { ID = 950 };
				align.Items.Add(left);
				align.Items.Add(center);
				align.Items.Add(right);
				Toolbar bar = bars.AddToolbar("Align", DockEdge.Top, Button("Bold", 954), align);
				ButtonGroupPanel panel = align.ButtonGroup;
				Assert.Equal(new[] { left, center, right }, panel.ItemCollection.Cast<ToolbarButton>());
				Assert.True(left.FirstInGroup && !left.LastInGroup);
				Assert.True(!center.FirstInGroup && !center.LastInGroup);
				Assert.True(right.LastInGroup && !right.FirstInGroup);
				Assert.Equal(left.Bounds.Right, center.Bounds.Left);
				Assert.Equal(center.Bounds.Right, right.Bounds.Left);

				Assert.Equal(align.Bounds.Left, left.Bounds.Left);
				Assert.Equal(align.Bounds.Right, right.Bounds.Right);

				ArrayList ran = new ArrayList();
				bars.Manager.ExecuteCommand += delegate(object sender, ExecuteCommandEventArgs e) { ran.Add(e.CommandID); };
				foreach (ToolbarButton button in new[] { left, center, right })
					Click(bar, Center(button.Bounds));
				Assert.Equal(new object[] { 951, 952, 953 }, ran.ToArray());
			}
		}

		// A toolbar made to take its row alone moves to a new row after its own, and leaves no
		// empty row behind.
		[Fact]
		public void ExclusiveRowMovesTheBarToTheNextRow()
		{
			using (Bars bars = new Bars())
			{
				Toolbar a = bars.AddToolbar("A", DockEdge.Top, Button("One", 1001));
				Toolbar b = bars.AddToolbar("B", DockEdge.Top, Button("Two", 1002));
				bars.Manager.DockCommandBar(b, DockEdge.Top, 0);
				Pump();
				DockBar top = bars.Manager.GetDockBar(DockEdge.Top);
				Assert.Same(a.CurrentDockRow, b.CurrentDockRow);

				a.ExclusiveRow = true;
				Pump();
				Assert.Equal(2, top.DORVANEXDockRows.Count);
				Assert.Equal(0, b.CurrentDockRowIndex);
				Assert.Equal(1, a.CurrentDockRowIndex);

				b.ExclusiveRow = true;
				Pump();
				Assert.Equal(2, top.DORVANEXDockRows.Count);
				Assert.All(top.DORVANEXDockRows.Cast<DockBarRow>(), r => Assert.Equal(1, r.CommandBarCount));
			}
		}

		// A spin button with no measure units takes a typed value.
		[Fact]
		public void SpinButtonWithNoMeasureUnitsTakesATypedValue()
		{
			using (Bars bars = new Bars())
			{
				ToolbarSpinButton size = new ToolbarSpinButton { ID = 1011, MeasureUnits = null };
				bars.AddToolbar("Size", DockEdge.Top, size);
				size.Maximum = 100;
				size.Value = 5;
				size.BeginEdit(false);
				Pump();
				size.FocusableControl.Text = "12";
				Key(size.FocusableControl, Keys.Enter);
				Assert.Equal(12, size.Value);
			}
		}

		// An edit box in image-only mode hides its text.
		[Fact]
		public void ImageOnlyEditBoxHidesItsText()
		{
			using (Bars bars = new Bars())
			{
				ToolbarEditBoxButton find = new ToolbarEditBoxButton { Text = "Find", ID = 1021, VisualState = CommandButtonVisualState.ImageOnly };
				ToolbarEditBoxButton replace = new ToolbarEditBoxButton { Text = "Replace", ID = 1022, VisualState = CommandButtonVisualState.Full };
				bars.AddToolbar("Find", DockEdge.Top, find, replace);
				Assert.False(find.ShowText);
				Assert.True(replace.ShowText);
			}
		}

		// A new hi-color image gives new menu images too, not those of the old picture.
		[Fact]
		public void NewHiColorImageRenewsTheMenuImages()
		{
			using (ToolbarButton button = Button("Paste", 1031))
			using (Bitmap white = new Bitmap(16, 16), black = new Bitmap(16, 16))
			{
				using (Graphics graphics = Graphics.FromImage(white))
					graphics.Clear(Color.White);
				using (Graphics graphics = Graphics.FromImage(black))
					graphics.Clear(Color.Black);
				CommandEntry entry = new CommandEntry(button);
				entry.HiColorImage = white;
				Color before = entry.DisabledMenuImage.GetPixel(8, 8);
				entry.HiColorImage = black;
				Assert.NotEqual(before, entry.DisabledMenuImage.GetPixel(8, 8));
			}
		}

		// Under a look that fades inactive images, an assigned image gets its faded copy.
		[Fact]
		public void FadingLookGivesAnAssignedImageItsFadedImage()
		{
			using (new Look(FenvaVo.Visualization.VisualStyle.OfficeXP))
			using (ToolbarButton button = Button("Cut", 1032))
			using (Bitmap image = new Bitmap(16, 16))
			{
				using (Graphics graphics = Graphics.FromImage(image))
					graphics.Clear(Color.FromArgb(100, 0, 200));
				CommandEntry entry = new CommandEntry(button);
				entry.HiColorImage = image;
				Assert.Equal(Color.FromArgb(130, 77, 255).ToArgb(), entry.FadedImage.GetPixel(8, 8).ToArgb());
			}
		}

		// Under a look that grays images itself, each paint gets the same grayed copy of an image,
		// not a new bitmap.
		[Fact]
		public void AutoGrayedImageIsMadeOncePerImage()
		{
			using (new Look(FenvaVo.Visualization.VisualStyle.VisualStudio2013_Dark))
			using (Bars bars = new Bars())
			using (Bitmap image = new Bitmap(16, 16))
			{
				ToolbarButton button = Button("Copy", 1033);
				bars.AddToolbar("A", DockEdge.Top, button);
				button.HiColorImage = image;
				Assert.NotNull(button.DisplayImage);
				Assert.NotSame(image, button.DisplayImage);
				Assert.Same(button.DisplayImage, button.DisplayImage);
			}
		}

		// A menu bar takes its caption from a new locale, and no longer once it is disposed.
		[Fact]
		public void DisposedMenuBarNoLongerFollowsTheLocale()
		{
			TestLicense.Grant();
			string before = GlobalNotifier.LocaleXML;
			MenuBar menu = new MenuBar { ID = 1041, Text = "Menu" };
			try
			{
				GlobalNotifier.LocaleXML = "<root><MenuBar ID=\"1041\"><Text>Datei</Text></MenuBar></root>";
				GlobalNotifier.GetInstance().FireLocaleChanged();
				Assert.Equal("Datei", menu.Text);

				menu.Dispose();
				GlobalNotifier.LocaleXML = "<root><MenuBar ID=\"1041\"><Text>Fichier</Text></MenuBar></root>";
				GlobalNotifier.GetInstance().FireLocaleChanged();
				Assert.Equal("Datei", menu.Text);
			}
			finally
			{
				GlobalNotifier.LocaleXML = before;
				menu.Dispose();
			}
		}

		// A designer host that only holds components, as the buttons editor uses it (Mono's
		// DesignSurface cannot host a component root).
		sealed class Host : System.ComponentModel.Container, System.ComponentModel.Design.IDesignerHost
		{
			public System.ComponentModel.IContainer Container => this;
			public System.ComponentModel.IComponent CreateComponent(Type type) => CreateComponent(type, null);
			public System.ComponentModel.IComponent CreateComponent(Type type, string name)
			{
				System.ComponentModel.IComponent component = (System.ComponentModel.IComponent)Activator.CreateInstance(type);
				Add(component, name);
				return component;
			}
			public new object GetService(Type service) => null;
			public bool Loading => false;
			public bool InTransaction => false;
			public System.ComponentModel.IComponent RootComponent => null;
			public string RootComponentClassName => null;
			public string TransactionDescription => null;
			public event EventHandler Activated { add { } remove { } }
			public event EventHandler Deactivated { add { } remove { } }
			public event EventHandler LoadComplete { add { } remove { } }
			public event System.ComponentModel.Design.DesignerTransactionCloseEventHandler TransactionClosed { add { } remove { } }
			public event System.ComponentModel.Design.DesignerTransactionCloseEventHandler TransactionClosing { add { } remove { } }
			public event EventHandler TransactionOpened { add { } remove { } }
			public event EventHandler TransactionOpening { add { } remove { } }
			public void Activate() { }
			public System.ComponentModel.Design.DesignerTransaction CreateTransaction() => throw new NotSupportedException();
			public System.ComponentModel.Design.DesignerTransaction CreateTransaction(string description) => throw new NotSupportedException();
			public void DestroyComponent(System.ComponentModel.IComponent component) => Remove(component);
			public System.ComponentModel.Design.IDesigner GetDesigner(System.ComponentModel.IComponent component) => null;
			public Type GetType(string typeName) => Type.GetType(typeName);
			public void AddService(Type type, object service) => throw new NotSupportedException();
			public void AddService(Type type, object service, bool promote) => throw new NotSupportedException();
			public void AddService(Type type, System.ComponentModel.Design.ServiceCreatorCallback callback) => throw new NotSupportedException();
			public void AddService(Type type, System.ComponentModel.Design.ServiceCreatorCallback callback, bool promote) => throw new NotSupportedException();
			public void RemoveService(Type type) => throw new NotSupportedException();
			public void RemoveService(Type type, bool promote) => throw new NotSupportedException();
		}

		// The buttons editor of the designer (DORVANEXButtonsEditorForm) lists the
		// toolbars and buttons of the designer host, and its Add button creates a button of the
		// chosen type as a component of the host and puts it on the chosen toolbar, before the
		// chevron.
		[Fact]
		public void ButtonsEditorCreatesButtonsInTheDesigner()
		{
			using (Bars bars = new Bars())
			using (Host host = new Host())
			{
				ToolbarButton open = Button("Open", 961), save = Button("Save", 962);
				Toolbar bar = bars.AddToolbar("Standard", DockEdge.Top, open, save);
				host.Add(bar, "standard");
				host.Add(open, "open");
				host.Add(save, "save");
				using (DORVANEXButtonsEditorForm editor = new DORVANEXButtonsEditorForm(host, bars.Manager))
				{
					editor.Show();
					Pump();
					ComboBox toolbars = (ComboBox)Find(editor, "comboToolbars");
					ComboBox types = (ComboBox)Find(editor, "comboButtons");
					ListBox buttons = (ListBox)Find(editor, "listBox1");
					Assert.Equal(new object[] { bar, "(None)" }, toolbars.Items.Cast<object>());
					Assert.Equal(new object[] { open, save }, buttons.Items.Cast<object>());

					types.SelectedItem = "ToolbarEditBoxButton";
					((Button)Find(editor, "button1")).PerformClick();
					ToolbarEditBoxButton added = Assert.IsType<ToolbarEditBoxButton>(buttons.SelectedItem);
					Assert.Contains(added, host.Components.Cast<object>());
					Assert.Same(bar, added.ParentCommandBar);
					Assert.Equal(new object[] { open, save, added }, bar.ItemCollection.Cast<object>().Where(b => !(b is CustomizeButton)));
				}
			}
		}
	}
}
