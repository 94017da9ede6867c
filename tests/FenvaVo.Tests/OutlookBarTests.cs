using System;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using FenvaVo.Controls.OutlookBar;
using Xunit;

namespace FenvaVo.Tests
{
	public class OutlookBarTests
	{
		static readonly string[] Names = { "Mail", "Calendar", "Contacts", "Tasks" };

		// A bar of four panes ("Mail", "Calendar", "Contacts", "Tasks"), two items each, docked in a
		// shown 200 x 500 form, as a user builds it.
		static OutlookBarControl Build(out Form form)
		{
			TestLicense.Grant();
			form = new Form { ClientSize = new Size(200, 500), StartPosition = FormStartPosition.Manual, Location = new Point(0, 0) };
			OutlookBarControl bar = new OutlookBarControl();
			bar.Dock = DockStyle.Fill;
			form.Controls.Add(bar);
			form.Show();
			foreach (string name in Names)
			{
				OutlookBarPane pane = new OutlookBarPane();
				pane.Text = name;
				foreach (string text in new[] { "Inbox", "Sent" })
				{
					OutlookBarItem item = new OutlookBarItem();
					item.Text = name + " " + text;
					pane.ItemCollection.Add(item);
				}
				bar.OutlookPanes.Add(pane);
			}
			bar.ActivePage = 0;
			Application.DoEvents();
			return bar;
		}

		static void Mouse(Control control, string name, Point pt)
		{
			typeof(Control).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
				.Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0) });
		}

		// A left click as Windows delivers it: press, release, then Click.
		static void Click(Control control, Point pt)
		{
			Mouse(control, "OnMouseDown", pt);
			Mouse(control, "OnMouseUp", pt);
			typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
		}

		static Point Center(Rectangle r) => new Point(r.X + r.Width / 2, r.Y + r.Height / 2);

		static OutlookToolBar ToolBar(OutlookBarControl bar) =>
			(OutlookToolBar)typeof(OutlookBarControl).GetField("m_toolbar", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(bar);

		static Bitmap Caption(OutlookBarControl bar)
		{
			Bitmap whole = new Bitmap(bar.Width, bar.Height);
			bar.DrawToBitmap(whole, new Rectangle(Point.Empty, bar.Size));
			return whole.Clone(new Rectangle(0, 0, bar.Width, 28), whole.PixelFormat);
		}

		static bool Same(Bitmap a, Bitmap b)
		{
			for (int x = 0; x < a.Width; x++)
				for (int y = 0; y < a.Height; y++)
					if (a.GetPixel(x, y) != b.GetPixel(x, y))
						return false;
			return true;
		}

		static Rectangle Splitter(OutlookBarControl bar) =>
			(Rectangle)typeof(OutlookBarControl).GetField("m_rectSplitterArea", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(bar);

		static OutlookToolbarButton ToolButton(OutlookBarControl bar, int pane) =>
			ToolBar(bar).ItemCollection.Cast<OutlookToolbarButton>().Single(b => !(b is OutlookCustomizeButton) && b.ID == pane);

		[Fact]
		public void PageButtonSelectsPaneAndItemClickIsReported()
		{
			OutlookBarControl bar = Build(out Form form);
			using (form)
			{
				Bitmap mailCaption = Caption(bar);
				OutlookPageButtonClickEventArgs pageClick = null;
				OutlookItemClickEventArgs itemClick = null;
				bar.OutlookPageButtonClick += (s, e) => pageClick = e;
				bar.OutlookItemClick += (s, e) => itemClick = e;

				OutlookBarPane calendar = bar.OutlookPanes[1];
				Click(calendar.ParentButton, new Point(20, 5));
				Application.DoEvents();

				Assert.Same(calendar.ParentButton, pageClick.PageButton);
				Assert.Equal(1, bar.ActivePage);
				Assert.True(calendar.Height > 100);
				Assert.Equal(0, bar.OutlookPanes[0].Height);
				// The caption now draws "Calendar"; with the pane renamed "Mail" it matches the first.
				Assert.False(Same(mailCaption, Caption(bar)));
				calendar.Text = "Mail";
				Assert.True(Same(mailCaption, Caption(bar)));

				OutlookBarItem sent = (OutlookBarItem)calendar.ItemCollection[1];
				Point pt = Center(sent.TextBounds);
				Mouse(calendar, "OnMouseDown", pt);
				Mouse(calendar, "OnMouseUp", pt);
				Assert.Same(sent, itemClick.Item);
			}
		}

		[Fact]
		public void SplitterAndCustomizeMenuMoveButtonsToTheToolbarAndBack()
		{
			OutlookBarControl bar = Build(out Form form);
			using (form)
			{
				Assert.Equal(4, bar.VisiblePageButtons);
				OutlookBarPane tasks = bar.OutlookPanes[3];
				Assert.False(ToolButton(bar, 3).Visible);

				// Dragging the splitter down by more than one button hides the last big button; the
				// pane moves to the toolbar row.
				Rectangle splitter = Splitter(bar);
				Mouse(bar, "OnMouseDown", new Point(50, splitter.Y + 2));
				Mouse(bar, "OnMouseMove", new Point(50, splitter.Y + 2 + tasks.ParentButton.ButtonHeight + 8));
				Mouse(bar, "OnMouseUp", new Point(50, splitter.Y + 2 + tasks.ParentButton.ButtonHeight + 8));
				Assert.Equal(3, bar.VisiblePageButtons);
				Assert.Equal(0, tasks.ParentButton.Height);
				OutlookToolbarButton tasksButton = ToolButton(bar, 3);
				Assert.True(tasksButton.Visible && !tasksButton.Bounds.IsEmpty);

				// The toolbar button selects its pane.
				OutlookToolBar toolbar = ToolBar(bar);
				Mouse(toolbar, "OnMouseDown", Center(tasksButton.Bounds));
				Mouse(toolbar, "OnMouseUp", Center(tasksButton.Bounds));
				Assert.Equal(3, bar.ActivePage);
				Assert.True(tasks.Height > 100);

				// The customize button opens the menu; "Show More Buttons" brings the big button back.
				OutlookCustomizeButton customize = toolbar.ItemCollection.OfType<OutlookCustomizeButton>().Single();
				Mouse(toolbar, "OnMouseDown", Center(customize.Bounds));
				Mouse(toolbar, "OnMouseUp", Center(customize.Bounds));
				Assert.True(bar.m_customizeMenu.Visible);
				Assert.Equal("Show More Buttons", bar.menuItem1.Text);
				Assert.True(bar.menuItem1.Enabled);
				bar.menuItem1.PerformClick();
				bar.m_customizeMenu.Close();
				Assert.Equal(4, bar.VisiblePageButtons);
				Assert.True(tasks.ParentButton.Height > 0);
				Assert.False(ToolButton(bar, 3).Visible);
			}
		}

		// Opens the customize button's own popup (OutlookPopupMenu holding an OutlookMenuBar) and
		// clicks the menu item with the given ID.
		static void ClickMenuItem(OutlookBarControl bar, int id)
		{
			OutlookCustomizeButton customize = ToolBar(bar).ItemCollection.OfType<OutlookCustomizeButton>().Single();
			customize.ShowPopupMenu();
			Assert.True(customize.HasPopup);
			OutlookPopupMenu popup = Application.OpenForms.OfType<OutlookPopupMenu>().Last();
			OutlookMenuBar menu = popup.Controls.OfType<OutlookMenuBar>().Single();
			OutlookMenuItem item = menu.ItemCollection.Cast<OutlookMenuItem>().Single(i => i.ID == id);
			Mouse(menu, "OnMouseDown", Center(item.Bounds));
			Mouse(menu, "OnMouseUp", Center(item.Bounds));
			Assert.False(customize.HasPopup);
			popup.Dispose();
		}

		// Runs the given steps on the navigation pane dialog once it is shown modally.
		static void OnNavigationPane(Action<OutlookNavigationPane> steps)
		{
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += delegate
			{
				OutlookNavigationPane dialog = Application.OpenForms.OfType<OutlookNavigationPane>().FirstOrDefault();
				if (dialog != null && dialog.Visible)
				{
					timer.Dispose();
					steps(dialog);
				}
			};
			timer.Start();
		}

		static Button DialogButton(Form dialog, string text) => dialog.Controls.OfType<Button>().Single(b => b.Text == text);

		[Fact]
		public void MenuBarShowsFewerButtonsAndNavigationPaneHidesAndRestoresPanes()
		{
			OutlookBarControl bar = Build(out Form form);
			using (form)
			{
				ClickMenuItem(bar, OutlookBarControl.ShowFewerButtonID);
				Assert.Equal(3, bar.VisiblePageButtons);
				Assert.Equal(0, bar.OutlookPanes[3].ParentButton.Height);

				// "Navigation Pane Options...": unchecking Calendar and moving Tasks up hides
				// Calendar's button and puts Tasks before Contacts.
				OnNavigationPane(dialog =>
				{
					Assert.Equal("Navigation Pane Settings", dialog.Text);
					CheckedListBox list = dialog.Controls.OfType<CheckedListBox>().Single();
					list.SetItemChecked(1, false);
					list.SelectedIndex = 3;
					DialogButton(dialog, "Move Up").PerformClick();
					DialogButton(dialog, "OK").PerformClick();
				});
				ClickMenuItem(bar, OutlookBarControl.ShowNavigationPaneButtonID);
				Assert.Equal(new[] { "Mail", "Calendar", "Tasks", "Contacts" }, bar.OutlookPanes.Cast<OutlookBarPane>().Select(p => p.Text));
				OutlookBarPane calendar = bar.OutlookPanes[1];
				Assert.True(calendar.Hidden);
				Assert.Equal(Size.Empty, calendar.ParentButton.Size);
				Assert.Equal(3, bar.GetActualPaneCount());

				// Reset checks every pane again.
				OnNavigationPane(dialog =>
				{
					DialogButton(dialog, "Reset").PerformClick();
					DialogButton(dialog, "OK").PerformClick();
				});
				ClickMenuItem(bar, OutlookBarControl.ShowNavigationPaneButtonID);
				Assert.False(calendar.Hidden);
				Assert.True(calendar.ParentButton.Height > 0);
			}
		}

		[Fact]
		public void LayoutIsSavedAndRestored()
		{
			OutlookBarControl bar = Build(out Form form);
			MemoryStream saved = new MemoryStream();
			using (form)
			{
				bar.OutlookPanes[2].Text = "People";
				((OutlookBarItem)bar.OutlookPanes[2].ItemCollection[0]).Text = "Friends";
				bar.OutlookPanes[1].Hidden = true;
				bar.ActivePage = 2;
				new BinaryFormatter().Serialize(saved, bar);
			}

			OutlookBarControl restored = Build(out form);
			using (form)
			{
				saved.Position = 0;
				restored.Recreate((OutlookBarControl)new BinaryFormatter().Deserialize(saved));
				Assert.Equal(new[] { "Mail", "Calendar", "People", "Tasks" }, restored.OutlookPanes.Cast<OutlookBarPane>().Select(p => p.Text));
				Assert.Equal("Friends", ((OutlookBarItem)restored.OutlookPanes[2].ItemCollection[0]).Text);
				Assert.True(restored.OutlookPanes[1].Hidden);
				Assert.Equal(2, restored.ActivePage);
				Assert.True(restored.OutlookPanes[2].Height > 100);
			}
		}

		// A saved bar, read back and shown on its own, has its page buttons and shows its panes.
		[Fact]
		public void RestoredBarShownOnItsOwnHasItsPageButtons()
		{
			OutlookBarControl bar = Build(out Form form);
			MemoryStream saved = new MemoryStream();
			using (form)
			{
				bar.OutlookPanes[1].Hidden = true;
				new BinaryFormatter().Serialize(saved, bar);
			}

			saved.Position = 0;
			OutlookBarControl restored = (OutlookBarControl)new BinaryFormatter().Deserialize(saved);
			using (form = new Form { ClientSize = new Size(200, 500) })
			{
				restored.Dock = DockStyle.Fill;
				form.Controls.Add(restored);
				form.Show();
				restored.ActivePage = 0;
				Application.DoEvents();
				Assert.Equal(4, restored.VisiblePageButtons);
				Assert.All(restored.OutlookPanes.Cast<OutlookBarPane>(), p => Assert.Same(restored, p.ParentButton.Parent));
				Assert.True(restored.OutlookPanes[0].Height > 100);
			}
		}

		// A bar too short for all its page buttons hides as many as needed to fit them below the
		// caption and above the toolbar.
		[Fact]
		public void ShortBarHidesPageButtonsUntilTheyFit()
		{
			OutlookBarControl bar = Build(out Form form);
			using (form)
			{
				bar.Dock = DockStyle.None;
				bar.Size = new Size(200, 100);
				// All four buttons asked back, then one layout pass.
				bar.VisiblePageButtons = 4;
				bar.RecalcLayout();
				// The active page sits below the caption; the first button follows it.
				OutlookBarPane mail = bar.OutlookPanes[0];
				Assert.True(mail.ParentButton.Top >= mail.Top, mail.ParentButton.Bounds + " " + mail.Bounds);
				OutlookBarPane last = bar.OutlookPanes[bar.VisiblePageButtons - 1];
				Assert.True(last.ParentButton.Bottom <= ToolBar(bar).Top);
			}
		}

		// The toolbar's screen rectangle is where it shows on screen; a toolbar button without a pane
		// paints without its image.
		[Fact]
		public void ToolBarReportsItsScreenRectAndPaintsAButtonWithoutAPane()
		{
			OutlookBarControl bar = Build(out Form form);
			using (form)
			{
				OutlookToolBar toolbar = ToolBar(bar);
				OutlookToolbarButton plain = new OutlookToolbarButton { ID = 9, Text = "Notes" };
				toolbar.ItemCollection.Add(plain);
				using (Bitmap bitmap = new Bitmap(40, 40))
				using (Graphics g = Graphics.FromImage(bitmap))
					plain.OnDraw(g, new Rectangle(0, 0, 30, 30));

				Assert.Equal(bar.RectangleToScreen(toolbar.Bounds), toolbar.GetScreenRect());
			}
		}

		// The designer's serialization manager, reduced to what the serializers ask of it: the
		// serializer of the control's base type, which records the statements it is given.
		sealed class Manager : IDesignerSerializationManager
		{
			public readonly Recorder Base = new Recorder();
			public object GetSerializer(Type objectType, Type serializerType) => Base;
			public ContextStack Context => null;
			public PropertyDescriptorCollection Properties => null;
			public event ResolveNameEventHandler ResolveName { add { } remove { } }
			public event EventHandler SerializationComplete { add { } remove { } }
			public void AddSerializationProvider(IDesignerSerializationProvider provider) { }
			public object CreateInstance(Type type, System.Collections.ICollection arguments, string name, bool addToContainer) => null;
			public object GetInstance(string name) => null;
			public string GetName(object value) => null;
			public Type GetType(string typeName) => null;
			public void RemoveSerializationProvider(IDesignerSerializationProvider provider) { }
			public void ReportError(object errorInformation) { }
			public void SetName(object instance, string name) { }
			public object GetService(Type serviceType) => null;
		}

		sealed class Recorder : CodeDomSerializer
		{
			public CodeStatementCollection Statements;
			public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
			{
				Statements = (CodeStatementCollection)codeObject;
				return null;
			}
		}

		static CodeAssignStatement Assign(string property) =>
			new CodeAssignStatement(new CodePropertyReferenceExpression(new CodeVariableReferenceExpression("pane"), property), new CodePrimitiveExpression(1));

		[Fact]
		public void PaneSerializerDropsTheHiddenPropertiesWhenLoading()
		{
			CodeStatementCollection code = new CodeStatementCollection();
			foreach (string property in new[] { "Text", "BackColor", "ItemsOffset", "BorderStyle", "Font", "AlwaysSelectOnMouseUp" })
				code.Add(Assign(property));
			Manager manager = new Manager();
			new OutlookBarPaneSerializer().Deserialize(manager, code);
			Assert.Equal(new[] { "Text", "ItemsOffset" },
				manager.Base.Statements.Cast<CodeAssignStatement>().Select(a => ((CodePropertyReferenceExpression)a.Left).PropertyName));
		}

		[Fact]
		public void ClassicStyleStacksButtonsAroundTheActivePaneWithoutToolbar()
		{
			OutlookBarControl bar = Build(out Form form);
			using (form)
			{
				bar.VisualStyle = FenvaVo.Visualization.VisualStyle.OfficeXP;
				bar.ActivePage = 1;
				Assert.False(bar.IsOffice2003CompatibleStyle());
				Assert.Equal(Rectangle.Empty, ToolBar(bar).Bounds);
				int h = bar.OutlookPanes[0].ParentButton.Height;
				Assert.Equal(new[] { 0, h, bar.Height - 2 * h, bar.Height - h },
					bar.OutlookPanes.Cast<OutlookBarPane>().Select(p => p.ParentButton.Top));
				Assert.Equal(new Rectangle(0, 2 * h, bar.Width, bar.Height - 4 * h), bar.OutlookPanes[1].Bounds);

				bar.VisualStyle = FenvaVo.Visualization.VisualStyle.VisualStudio2005;
				Assert.True(bar.IsOffice2003CompatibleStyle());
				Assert.True(ToolBar(bar).Visible && ToolBar(bar).Bottom == bar.Height);
			}
		}

		[Fact]
		public void CustomizeMenuListsPanesTheToolbarCannotShow()
		{
			OutlookBarControl bar = Build(out Form form);
			using (form)
			{
				bar.Dock = DockStyle.Left;
				bar.Width = 60;
				while (bar.CanShowFewerPageButtons())
					bar.ProcessMenuCommand(OutlookBarControl.ShowFewerButtonID, null);
				// 60 pixels hold the customize button and one pane button; the other three panes
				// are offered by the menu.
				Assert.Equal(new[] { true, false, false, false }, Enumerable.Range(0, 4).Select(i => !ToolButton(bar, i).Bounds.IsEmpty));
				bar.ShowCustomizePopupMenu(bar.PointToScreen(Point.Empty), true);
				ToolStripItem[] panes = bar.m_customizeMenu.Items.Cast<ToolStripItem>().Where(i => i.Tag != null).ToArray();
				Assert.Equal(new[] { "Tasks", "Contacts", "Calendar" }, panes.Select(i => i.Text));
				Assert.False(bar.menuItem2.Enabled);
				// The menu reports the chosen item as a click on the strip.
				typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.Instance | BindingFlags.NonPublic)
					.Invoke(bar.m_customizeMenu, new object[] { new ToolStripItemClickedEventArgs(panes[1]) });
				bar.m_customizeMenu.Close();
				Assert.Equal(2, bar.ActivePage);
			}
		}

		// The customize menu's items are as wide as their texts need, so none is cut.
		[Fact]
		public void CustomizeMenuItemsAreAsWideAsTheirTexts()
		{
			OutlookBarControl bar = Build(out Form form);
			using (form)
			{
				bar.ShowCustomizePopupMenu(bar.PointToScreen(Point.Empty), true);
				// A plain menu sizes an item of the same text to what the text needs.
				using (ContextMenuStrip plain = new ContextMenuStrip())
					foreach (ToolStripMenuItem item in bar.m_customizeMenu.Items.OfType<ToolStripMenuItem>())
						Assert.True(item.Width >= plain.Items.Add(item.Text).Width, item.Text);
				bar.m_customizeMenu.Close();
			}
		}

		// A bar built on a tab page not yet shown, as the example builds it: the active pane lays out
		// its items once the page is shown.
		[Fact]
		public void ActivePaneBuiltOnAHiddenPageShowsItsItemsWhenThePageIsShown()
		{
			TestLicense.Grant();
			using (Form form = new Form { ClientSize = new Size(200, 500) })
			{
				TabControl tabs = new TabControl { Dock = DockStyle.Fill };
				TabPage page = new TabPage("Outlook bar");
				tabs.TabPages.Add(new TabPage("First"));
				tabs.TabPages.Add(page);
				form.Controls.Add(tabs);
				form.Show();
				OutlookBarControl bar = new OutlookBarControl { Dock = DockStyle.Fill };
				page.Controls.Add(bar);
				OutlookBarPane mail = new OutlookBarPane { Text = "Mail" };
				mail.ItemCollection.Add(new OutlookBarItem { Text = "Inbox" });
				bar.OutlookPanes.Add(mail);
				bar.ActivePage = 0;
				tabs.SelectedTab = page;
				Application.DoEvents();
				Assert.False(((OutlookBarItem)mail.ItemCollection[0]).Bounds.IsEmpty);
			}
		}

		// The Office 2003 caption's white text reads on its gradient, which is dark at mid-height.
		[Fact]
		public void CaptionGradientIsDarkEnoughForItsWhiteText()
		{
			OutlookBarControl bar = Build(out Form form);
			using (form)
			{
				Color back = Caption(bar).GetPixel(bar.Width - 3, 14);
				Assert.True(back.R + back.G + back.B < 3 * 180, back.ToString());
			}
		}

		[Fact]
		public void SetPanesOrderRefusesAnOrderOfAnotherLength()
		{
			OutlookBarControl bar = Build(out Form form);
			using (form)
			{
				Assert.False(bar.SetPanesOrder(new System.Collections.ArrayList { 1, 0 }));
				Assert.Equal(Names, bar.OutlookPanes.Cast<OutlookBarPane>().Select(p => p.Text));
				Assert.True(bar.SetPanesOrder(new System.Collections.ArrayList { 3, 2, 1, 0 }));
				Assert.Equal(Enumerable.Reverse(Names), bar.OutlookPanes.Cast<OutlookBarPane>().Select(p => p.Text));
				Assert.Equal(Enumerable.Reverse(Names), bar.OutlookButtons.Cast<OutlookPageButton>().Select(b => b.Text));
			}
		}

		// Deleting a pane in the designer deletes every one of its items with it.
		[Fact]
		public void DeletingAPaneInTheDesignerDeletesAllItsItems()
		{
			TestLicense.Grant();
			bool design = FenvaVo.Shared.GlobalSettings.DesignMode;
			try
			{
				using (DesignSurface surface = new DesignSurface(typeof(UserControl)))
				{
					IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
					OutlookBarPane pane = (OutlookBarPane)host.CreateComponent(typeof(OutlookBarPane));
					OutlookBarItem[] items = Enumerable.Range(0, 4).Select(i => (OutlookBarItem)host.CreateComponent(typeof(OutlookBarItem))).ToArray();
					foreach (OutlookBarItem item in items)
						pane.ItemCollection.Add(item);
					host.DestroyComponent(pane);
					Assert.All(items, item => Assert.Null(item.Site));
				}
			}
			finally
			{
				FenvaVo.Shared.GlobalSettings.DesignMode = design;
			}
		}

		// A pane read back from a saved stream lays out like a new one: shown lower than its items,
		// it offers its scroll-down button.
		[Fact]
		public void PaneReadBackFromAStreamShowsItsScrollButton()
		{
			OutlookBarControl bar = Build(out Form form);
			using (form)
			{
				MemoryStream saved = new MemoryStream();
				new BinaryFormatter().Serialize(saved, bar.OutlookPanes[0]);
				saved.Position = 0;
				OutlookBarPane pane = (OutlookBarPane)new BinaryFormatter().Deserialize(saved);
				form.Controls.Add(pane);
				pane.BringToFront();
				pane.Size = new Size(200, 61);
				Assert.Single(pane.Controls.OfType<OutlookScrollButton>(), b => b.Visible);
			}
		}

		// A pane copied from another stays on the global notifier once, and leaves it when disposed.
		[Fact]
		public void RecreatedPaneFollowsTheLocaleOnceUntilDisposed()
		{
			TestLicense.Grant();
			OutlookBarPane source = new OutlookBarPane(), pane = new OutlookBarPane();
			pane.Recreate(source);
			FieldInfo field = typeof(FenvaVo.Shared.GlobalNotifier).GetField("LocaleChanged", BindingFlags.Instance | BindingFlags.NonPublic);
			Func<int> count = () => ((Delegate)field.GetValue(FenvaVo.Shared.GlobalNotifier.GetInstance()))?.GetInvocationList().Count(h => h.Target == pane) ?? 0;
			Assert.Equal(1, count());
			pane.Dispose();
			source.Dispose();
			Assert.Equal(0, count());
		}

		// The menu bar stacks its visible items from the top and is as tall as they are.
		[Fact]
		public void MenuBarStacksItsVisibleItemsFromTheTop()
		{
			using (OutlookMenuBar menu = new OutlookMenuBar())
			{
				OutlookMenuItem[] items = Enumerable.Range(0, 3).Select(i => new OutlookMenuItem { Text = "Item " + i }).ToArray();
				foreach (OutlookMenuItem item in items)
					menu.ItemCollection.Add(item);
				items[0].Visible = false;
				menu.AdjustLayout();
				Assert.Equal(2, items[1].Bounds.Top);
				Assert.Equal(items[1].Bounds.Bottom, items[2].Bounds.Top);
				Assert.Equal(items[2].Bounds.Bottom + 2, menu.Height);
			}
		}

		// An Alt-dragged item is its own drag data: the drag lists its formats with GetFormats(true),
		// and a pane takes it under "OutlookBarItem".
		[Fact]
		public void DraggedItemListsTheFormatPanesAccept()
		{
			IDataObject item = new OutlookBarItem();
			Assert.Equal(new[] { "OutlookBarItem" }, item.GetFormats(true));
		}
	}
}
