using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FenvaVo.ControlBars;
using FenvaVo.ControlBars.Ribbon;
using FenvaVo.Controls.BackstageView;
using FenvaVo.Shared;
using FenvaVo.Visualization;
using Xunit;

namespace FenvaVo.Tests
{
	public class RibbonTests
	{
		// A shown form with a ribbon, built as a user builds it: Home (Clipboard, Font, Paragraph)
		// and Insert categories, a hidden contextual category Format and Cut on the quick access
		// toolbar. Disposing it closes open menus and disposes the form.
		sealed class RibbonForm : IDisposable
		{
			public readonly Form Form;
			public readonly CommandBarManager Manager;
			public readonly RibbonControl Ribbon;
			public readonly MainRibbonButton Main = new MainRibbonButton();
			public readonly CategoryPanel Home, Insert, Format;
			public readonly RibbonContextCategoryGroup Tools = new RibbonContextCategoryGroup { Text = "Picture Tools", Color = RibbonContextCategoryColor.Orange };
			public readonly List<int> Executed = new List<int>();
			public CategoryItem Clipboard, Font, Paragraph;

			public RibbonForm(params int[] moreQat)
			{
				// The bars' tooltips are licensed: the grant comes before any bar is made.
				TestLicense.Grant();
				Ribbon = new RibbonControl();
				Home = new CategoryPanel { Text = "Home" };
				Insert = new CategoryPanel { Text = "Insert" };
				Format = new CategoryPanel { Text = "Format" };
				Form = new Form { ClientSize = new Size(900, 500), StartPosition = FormStartPosition.Manual, Location = new Point(0, 0) };
				Manager = new CommandBarManager(Form);
				Ribbon.ParentCommandBarManager = Manager;
				Main.Text = "File";
				Ribbon.MainButton = Main;
				Main.PopupMenuButtons.Add(new ToolbarMenuButton("New", 501));
				Main.RecentDocuments.Add(new RecentDocumentDef("report.txt", "/tmp/report.txt"));
				Ribbon.CategoryCollection.Add(Home);
				Ribbon.CategoryCollection.Add(Insert);
				Home.KeyTip = "H";
				Insert.KeyTip = "N";
				Clipboard = Item("Clipboard", 100, Button("Paste", 101, true), Button("Cut", 102), Button("Copy", 103));
				Font = Item("Font", 110, Button("Bold", 111), Button("Italic", 112), Button("Underline", 113), Button("Strike", 114));
				Paragraph = Item("Paragraph", 120, Button("Left", 121, true), Button("Center", 122, true), Button("Right", 123, true));
				Home.CategoryItems.Add(Clipboard);
				Home.CategoryItems.Add(Font);
				Home.CategoryItems.Add(Paragraph);
				Insert.CategoryItems.Add(Item("Tables", 200, Button("Table", 201, true)));
				Ribbon.ContextCategoryGroupCollection.Add(Tools);
				Tools.ContextCategories.Add(Format);
				Format.CategoryItems.Add(Item("Picture", 300, Button("Crop", 301, true)));
				Tools.Visible = false;
				Ribbon.QATInitialStateCollection.Add(new ToolbarButtonState(102, true));
				foreach (int id in moreQat)
					Ribbon.QATInitialStateCollection.Add(new ToolbarButtonState(id, true));
				Form.Controls.Add(Ribbon);
				Manager.ExecuteCommand += (s, e) => Executed.Add(e.CommandID);
				Form.Show();
				Ribbon.OnInitComplete();
				Pump();
			}

			ToolbarButton Button(string text, int id, bool large = false)
			{
				ToolbarButton button = new ToolbarButton();
				button.CmdBarManager = Manager;
				button.Text = text;
				button.ID = id;
				if (!large)
				{
					button.MaxAllowedCollapseState = ToolbarButtonCollapseState.Intermediate;
				}
				return button;
			}

			static CategoryItem Item(string text, int id, params ToolbarButton[] buttons)
			{
				CategoryItem item = new CategoryItem();
				item.Text = text;
				item.ID = id;
				CategoryItemGroup group = new CategoryItemGroup(item);
				item.ItemGroups.Add(group);
				foreach (ToolbarButton button in buttons)
				{
					group.Items.Add(button);
				}
				return item;
			}

			public ToolbarButton Find(int id)
			{
				return Home.CategoryItems.Cast<CategoryItem>().SelectMany(i => i.ItemCollection.Cast<ToolbarButton>()).First(b => b.ID == id);
			}

			public void Dispose()
			{
				PopupMenuBar open = Toolbar.CurrentPopupMenu;
				if (open != null && !open.IsDisposed)
					open.CloseChain(null, false);
				Pump();
				Form.Dispose();
				Manager.Dispose();
				Pump();
			}
		}

		static void Pump()
		{
			for (int i = 0; i < 10; i++)
				Application.DoEvents();
		}

		static void Mouse(Control control, string name, Point pt, MouseButtons button)
		{
			typeof(Control).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
				.Invoke(control, new object[] { new MouseEventArgs(button, 1, pt.X, pt.Y, 0) });
		}

		static void Click(Control control, Point pt, MouseButtons button = MouseButtons.Left)
		{
			Mouse(control, "OnMouseMove", pt, MouseButtons.None);
			Mouse(control, "OnMouseDown", pt, button);
			Mouse(control, "OnMouseUp", pt, button);
			Pump();
		}

		static Point Center(Rectangle r) => new Point(r.X + r.Width / 2, r.Y + r.Height / 2);

		static void Key(KeyTipManager keys, Control target, int message, Keys key)
		{
			Message m = Message.Create(target.Handle, message, (IntPtr)(int)key, IntPtr.Zero);
			keys.PreFilterMessage(ref m);
			Pump();
		}

		// A tab click selects its category; a click on a ribbon button raises its command.
		[Fact]
		public void TabClickSelectsCategoryAndButtonClickRunsCommand()
		{
			using (RibbonForm f = new RibbonForm())
			{
				Assert.Same(f.Home, f.Ribbon.ActiveCategory);
				Click(f.Ribbon, Center(f.Insert.RelatedTabCommandObject.Bounds));
				Assert.Same(f.Insert, f.Ribbon.ActiveCategory);
				Assert.True(f.Home.Hidden);
				Click(f.Ribbon, Center(f.Home.RelatedTabCommandObject.Bounds));
				Assert.Same(f.Home, f.Ribbon.ActiveCategory);

				Click(f.Ribbon, Center(f.Find(101).Bounds));
				Assert.Equal(new[] { 101 }, f.Executed);
			}
		}

		// A narrow window collapses groups into buttons that open them in a popup; a wide
		// one restores them, and takes back a scroll made while it was narrower.
		[Fact]
		public void NarrowWindowCollapsesGroupsAndWideWindowRestoresThem()
		{
			using (RibbonForm f = new RibbonForm())
			{
				f.Form.ClientSize = new Size(200, 500);
				Pump();
				Assert.True(f.Font.Collapsed);
				Click(f.Ribbon, Center(f.Font.DefaultButton.Bounds));
				RibbonPopupBar popup = Toolbar.CurrentPopupMenu as RibbonPopupBar;
				Assert.NotNull(popup);
				CategoryItem copy = Assert.IsType<CategoryItem>(popup.GetInternalControl());
				Assert.Equal("Font", copy.Text);
				Assert.False(copy.Collapsed);
				popup.CloseChain(null, false);

				f.Form.ClientSize = new Size(900, 500);
				Pump();
				Assert.False(f.Clipboard.Collapsed || f.Font.Collapsed || f.Paragraph.Collapsed);

				// Scrolled in a narrower window, the groups come back to the left once it is wide.
				int left = f.Clipboard.Bounds.Left;
				f.Form.ClientSize = new Size(100, 500);
				Pump();
				Click(f.Ribbon, Center(f.Home.RightScroll.Bounds));
				while (f.Home.ScrollTimer.Enabled)
					Pump();
				Assert.True(f.Home.ScrollOffset > 0);
				f.Form.ClientSize = new Size(900, 500);
				Pump();
				Assert.Equal(0, f.Home.ScrollOffset);
				Assert.Equal(left, f.Clipboard.Bounds.Left);
			}
		}

		// Rule: the widest group collapses first, and expanding brings back the last collapsed
		// one first.
		[Fact]
		public void WidestGroupCollapsesFirstAndLastCollapsedExpandsFirst()
		{
			using (RibbonForm f = new RibbonForm())
			{
				int widest = f.Font.Width;
				Assert.True(widest > f.Clipboard.Width && widest > f.Paragraph.Width);
				int available = f.Clipboard.Width + f.Font.Width + f.Paragraph.Width - 1;
				Assert.True(f.Home.StretchItems(available + 1, available));
				Assert.True(f.Font.Width < widest);
				Assert.False(f.Clipboard.Collapsed || f.Paragraph.Collapsed);

				int total = f.Clipboard.Width + f.Font.Width + f.Paragraph.Width;
				f.Home.ExpandItems(total, total + widest);
				Assert.Equal(widest, f.Font.Width);
			}
		}

		// A contextual category's tab shows and hides with its group, under the group's
		// coloured caption.
		[Fact]
		public void ContextualCategoryShowsAndHidesWithItsGroup()
		{
			using (RibbonForm f = new RibbonForm())
			{
				TabCommandObject tab = f.Format.RelatedTabCommandObject;
				Assert.True(tab.Hidden);
				Assert.True(f.Ribbon.GetContextGroupRect(f.Tools).IsEmpty);

				f.Tools.Visible = true;
				Pump();
				Assert.False(tab.Hidden);
				Rectangle caption = f.Ribbon.GetContextGroupRect(f.Tools);
				Assert.Equal(tab.Bounds.Left, caption.Left);
				Assert.True(f.Format.IsContextCategory);
				Click(f.Ribbon, Center(tab.Bounds));
				Assert.Same(f.Format, f.Ribbon.ActiveCategory);

				f.Tools.Visible = false;
				Pump();
				Assert.True(tab.Hidden);
				Assert.Same(f.Home, f.Ribbon.ActiveCategory);
			}
		}

		// The quick access toolbar takes a command from the ribbon's context menu and
		// gives it back; its customize menu moves it below the ribbon.
		[Fact]
		public void QuickAccessToolbarAddsRemovesAndMovesBelow()
		{
			using (RibbonForm f = new RibbonForm())
			{
				QuickAccessToolbar qat = f.Ribbon.QAT;
				Assert.Equal(new[] { 102 }, qat.ItemCollection.Cast<ToolbarButton>().Select(b => b.ID));

				Click(f.Ribbon, Center(f.Find(101).Bounds), MouseButtons.Right);
				ContextPopupMenuBar context = Assert.IsType<ContextPopupMenuBar>(Toolbar.CurrentPopupMenu);
				ToolbarButton add = context.ItemCollection.Cast<ToolbarButton>().First(b => b.ID == RibbonControl.AddToQATCommandID);
				Click(context, Center(add.Bounds));
				Assert.Equal(new[] { 102, 101 }, qat.ItemCollection.Cast<ToolbarButton>().Select(b => b.ID));

				Click(f.Ribbon, Center(qat.ItemCollection.Cast<ToolbarButton>().Last().Bounds), MouseButtons.Right);
				context = Assert.IsType<ContextPopupMenuBar>(Toolbar.CurrentPopupMenu);
				Click(context, Center(context.ItemCollection.Cast<ToolbarButton>().First(b => b.ID == RibbonControl.RemoveFromQATCommandID).Bounds));
				Assert.Equal(new[] { 102 }, qat.ItemCollection.Cast<ToolbarButton>().Select(b => b.ID));

				Click(f.Ribbon, Center(qat.CustomizeButton.Bounds));
				CustomizePopupMenuBar customize = Assert.IsType<CustomizePopupMenuBar>(Toolbar.CurrentPopupMenu);
				Click(customize, Center(customize.ItemCollection.Cast<ToolbarButton>().First(b => b.ID == RibbonControl.QATPositionCommandID).Bounds));
				Assert.False(f.Ribbon.IsQATAboveRibbon);
				Assert.True(qat.Bounds.Top >= f.Home.Bounds.Bottom);
			}
		}

		// Cut, which has no image, shows the blank default image on the quick access toolbar:
		// the drawn ribbon holds no magenta placeholder.
		[Fact]
		public void QuickAccessToolbarButtonWithoutImageShowsNoPlaceholder()
		{
			using (RibbonForm f = new RibbonForm())
			using (Bitmap bitmap = new Bitmap(f.Ribbon.Width, f.Ribbon.Height))
			{
				using (Graphics graphics = Graphics.FromImage(bitmap))
					f.Ribbon.OnDraw(graphics, new Rectangle(Point.Empty, bitmap.Size));
				Rectangle cut = f.Ribbon.QAT.ItemCollection.Cast<ToolbarButton>().Single().Bounds;
				cut.Offset(f.Ribbon.QAT.Location);
				Assert.DoesNotContain(Color.Magenta.ToArgb(), Enumerable.Range(cut.Left, cut.Width).SelectMany(x => Enumerable.Range(cut.Top, cut.Height).Select(y => bitmap.GetPixel(x, y).ToArgb())));
			}
		}

		// The Office 2016 dark look draws quick access icons simplified: each paint gets the same
		// simplified copy, not a new bitmap.
		[Fact]
		public void QuickAccessToolbarIconIsSimplifiedOnce()
		{
			using (RibbonForm f = new RibbonForm())
			using (new Look(VisualStyle.Office2016_DarkGray))
			{
				ToolbarButton cut = f.Ribbon.QAT.ItemCollection.Cast<ToolbarButton>().Single();
				Assert.NotNull(cut.DisplayImage);
				Assert.Same(cut.DisplayImage, cut.DisplayImage);
			}
		}

		// The quick access toolbar's customize button shows its down arrow in the default, 2007 and
		// 2013 looks.
		[Fact]
		public void QuickAccessToolbarCustomizeButtonShowsItsArrow()
		{
			using (RibbonForm f = new RibbonForm())
			{
				foreach (VisualStyle style in new[] { VisualStyle.Default, VisualStyle.Office2007_Luna, VisualStyle.Office2013_White })
				{
					using (new Look(style))
					{
						f.Ribbon.AdjustLayout();
						Rectangle button = f.Ribbon.QAT.CustomizeButton.Bounds;
						button.Offset(f.Ribbon.QAT.Location);
						Assert.True(Contrast(f.Ribbon, button) >= 3, style.ToString());
					}
				}
			}
		}

		// On the dark looks' ribbons the title, a tab name, a button text (and a hovered one's) and a
		// group caption read on the face drawn under them, and a hovered status bar pane on the status
		// bar: their lightest and darkest pixels differ by a contrast of 3.
		[Theory]
		[InlineData(VisualStyle.Carbon)]
		[InlineData(VisualStyle.Office2007_Obsidian)]
		[InlineData(VisualStyle.Office2010_Black)]
		public void DarkLooksRibbonTextsReadOnTheirFaces(VisualStyle style)
		{
			using (RibbonForm f = new RibbonForm())
			{
				f.Form.Text = "Title";
				using (new Look(style))
				{
					f.Ribbon.AdjustLayout();
					f.Find(103).Highlighted = true;
					RibbonStatusBar status = new RibbonStatusBar();
					RibbonStatusBarPane ready = new RibbonStatusBarPane { Text = "Ready", Highlighted = true };
					status.ItemCollection.Add(ready);
					f.Form.Controls.Add(status);
					Pump();
					using (Bitmap bitmap = new Bitmap(status.Width, status.Height))
					{
						status.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
						Assert.True(Contrast(bitmap, ready.Bounds) >= 3);
					}
					Rectangle tab = f.Insert.RelatedTabCommandObject.Bounds, clipboard = f.Clipboard.Bounds;
					int caption = VisualManager.GetInstance().VisualData.FontRegular.Height + 4;
					foreach (Rectangle rect in new[] { new Rectangle(f.Ribbon.Width / 3, 0, f.Ribbon.Width * 2 / 3, tab.Top), tab, f.Find(102).Bounds, f.Find(103).Bounds,
						new Rectangle(clipboard.Left, clipboard.Bottom - caption, clipboard.Width, caption) })
						Assert.True(Contrast(f.Ribbon, rect) >= 3, rect.ToString());
				}
			}
		}

		// In the Office 2016 looks a ribbon whose parent is not the form (here a panel) draws its face.
		[Fact]
		public void Office2016RibbonInsideAPanelDrawsItsFace()
		{
			TestLicense.Grant();
			using (Form form = new Form())
			using (Panel panel = new Panel { Dock = DockStyle.Fill })
			{
				RibbonControl ribbon = new RibbonControl();
				form.Controls.Add(panel);
				panel.Controls.Add(ribbon);
				form.Show();
				using (new Look(VisualStyle.Office2016_Colorful))
				using (Bitmap bitmap = new Bitmap(ribbon.Width, ribbon.Height))
				using (Graphics graphics = Graphics.FromImage(bitmap))
					ribbon.OnDraw(graphics, new Rectangle(Point.Empty, bitmap.Size));
			}
		}

		// The contrast of the lightest to the darkest pixel of a rectangle in a drawn bar or image.
		internal static double Contrast(Toolbar bar, Rectangle rect)
		{
			using (Bitmap bitmap = new Bitmap(bar.Width, bar.Height))
			{
				using (Graphics graphics = Graphics.FromImage(bitmap))
					bar.OnDraw(graphics, new Rectangle(Point.Empty, bitmap.Size));
				return Contrast(bitmap, rect);
			}
		}

		internal static double Contrast(Bitmap bitmap, Rectangle rect)
		{
			Func<int, double> channel = v => v <= 10 ? v / 255.0 / 12.92 : Math.Pow((v / 255.0 + 0.055) / 1.055, 2.4);
			double[] luminance = Enumerable.Range(rect.Left, rect.Width).SelectMany(x => Enumerable.Range(rect.Top, rect.Height).Select(y => bitmap.GetPixel(x, y)))
				.Select(c => 0.2126 * channel(c.R) + 0.7152 * channel(c.G) + 0.0722 * channel(c.B)).ToArray();
			return (luminance.Max() + 0.05) / (luminance.Min() + 0.05);
		}

		// The ribbon's context menu and the mini toolbar open in front of the form's controls,
		// their host window (a child of the form under Mono) brought to the front.
		[Fact]
		public void ContextMenuAndMiniToolbarOpenInFrontOfTheForm()
		{
			using (RibbonForm f = new RibbonForm())
			{
				f.Form.Controls.Add(new Panel { Dock = DockStyle.Fill });
				Click(f.Ribbon, Center(f.Find(101).Bounds), MouseButtons.Right);
				PopupMenuBar context = Assert.IsType<ContextPopupMenuBar>(Toolbar.CurrentPopupMenu);
				Assert.Equal(0, f.Form.Controls.GetChildIndex(context.Parent));
				context.CloseChain(null, false);

				RibbonMiniToolbar mini = new RibbonMiniToolbar { Ribbon = f.Ribbon };
				mini.Items.Add(new MiniToolbarButtonState(111, false, -1));
				PopupMenuBar bar = mini.ShowPopupMenu(f.Form.PointToScreen(new Point(200, 250)));
				Assert.Equal(0, f.Form.Controls.GetChildIndex(bar.Parent));
				bar.Close(false);
			}
		}

		// Rule: unchecking a command in the customize menu hides it on the toolbar, and the key
		// tips of the toolbar's buttons are numbered, hidden ones skipped.
		[Fact]
		public void CustomizeMenuHidesCommandAndKeyTipsSkipIt()
		{
			using (RibbonForm f = new RibbonForm())
			{
				QuickAccessToolbar qat = f.Ribbon.QAT;
				f.Ribbon.AddButtonToQAT(f.Find(103));
				f.Ribbon.AddButtonToQAT(f.Find(103));
				Assert.Equal(2, qat.ItemCollection.Count);

				Click(f.Ribbon, Center(qat.CustomizeButton.Bounds));
				CustomizePopupMenuBar customize = Assert.IsType<CustomizePopupMenuBar>(Toolbar.CurrentPopupMenu);
				ToolbarButton cut = customize.ItemCollection.Cast<ToolbarButton>().First(b => b.Text == "Cut");
				Assert.True(cut.Checked);
				Click(customize, Center(cut.Bounds));
				Assert.False(((ToolbarButton)qat.ItemCollection[0]).Visible);

				KeyTipManager keys = f.Ribbon.KeyTipManager;
				f.Form.Activate();
				Pump();
				Key(keys, f.Form, 0x0105, Keys.Menu);
				Assert.True(keys.KeyTipMode);
				f.Executed.Clear();
				Key(keys, f.Form, 0x0100, Keys.D1);
				Assert.Equal(new[] { 103 }, f.Executed);
			}
		}

		// Menus on a form with a ribbon are in smart mode: the quick access toolbar's customize
		// menu and a context menu of the form draw their items as menu items (image column, check
		// mark, text past the column), not as toolbar buttons.
		[Fact]
		public void SmartModeMenusDrawTheirItemsAsMenuItems()
		{
			using (RibbonForm f = new RibbonForm())
			{
				Action<ToolbarMenuButton> drawsAsMenuItem = item =>
				{
					Func<Action<Graphics, Rectangle>, int[]> draw = paint =>
					{
						using (Bitmap bitmap = new Bitmap(item.Bounds.Width, item.Bounds.Height))
						{
							using (Graphics graphics = Graphics.FromImage(bitmap))
								paint(graphics, new Rectangle(Point.Empty, bitmap.Size));
							return Enumerable.Range(0, bitmap.Width * bitmap.Height).Select(i => bitmap.GetPixel(i % bitmap.Width, i / bitmap.Width).ToArgb()).ToArray();
						}
					};
					Assert.True(item.SmartMode);
					Assert.Equal(draw((g, r) => item.DrawMenuItem(g, r, item.DisplayImage)), draw(item.OnDraw));
				};
				Click(f.Ribbon, Center(f.Ribbon.QAT.CustomizeButton.Bounds));
				drawsAsMenuItem(Toolbar.CurrentPopupMenu.ItemCollection.OfType<ToolbarMenuButton>().First(b => b.Text == "Cut" && b.Checked));
				Toolbar.CurrentPopupMenu.CloseChain(null, false);

				using (ContextMenuButton menu = new ContextMenuButton { CommandBarManager = f.Manager })
				{
					menu.PopupMenuButtons.Add(new ToolbarMenuButton("&Copy", 112));
					drawsAsMenuItem((ToolbarMenuButton)menu.ShowPopupMenu(f.Form.PointToScreen(new Point(200, 250))).ItemCollection[0]);
				}
			}
		}

		// The main button opens its menu with the recent documents; in the 2010 look it
		// opens the backstage view, its tabs laid out, which its close button leaves.
		[Fact]
		public void MainButtonOpensMenuOrBackstageView()
		{
			using (RibbonForm f = new RibbonForm())
			{
				Click(f.Ribbon, Center(f.Main.Bounds));
				MainRibbonPanel panel = f.Main.MainPanel;
				Assert.NotNull(panel);
				Assert.True(panel.Visible);
				RecentlyUsedDocumentButton recent = Assert.IsType<RecentlyUsedDocumentButton>(panel.RecentDocumentButtons[0]);
				Assert.Equal("/tmp/report.txt", recent.RecentDocument.Path);
				panel.CloseChain(null, false);
				Pump();

				BackstageViewControl backstage = new BackstageViewControl();
				BackstageTabItem info = new BackstageTabItem { Text = "Info" };
				backstage.AddPage(info);
				f.Ribbon.BackStageView = backstage;
				using (new Look(VisualStyle.Office2010_Blue))
				{
					f.Ribbon.AdjustLayout();
					Click(f.Ribbon, Center(f.Main.Bounds));
					Assert.True(backstage.Visible);
					// The opened view lays out its tabs and the selected page beside them.
					Assert.Equal(new Rectangle(0, 0, backstage.GetMinTabsWidth(), BackstageViewControl.PageHeight), info.Bounds);
					Assert.Equal(backstage.ClientSize.Width - info.Bounds.Width, info.SubPanel.Width);
					Assert.True(GlobalSettings.IsBackStageMode);
					Assert.False(f.Ribbon.BackstageCloseButton.Hidden);
					Click(f.Ribbon, Center(f.Ribbon.BackstageCloseButton.Bounds));
					Assert.False(backstage.Visible);
					Assert.False(GlobalSettings.IsBackStageMode);
				}
			}
		}

		// The backstage view hides the form's other controls while it is open and shows them
		// again when it closes: a floating toolbar too, but not one the application hid itself.
		[Fact]
		public void BackstageViewRestoresAFloatingToolbarAndKeepsAHiddenOneHidden()
		{
			using (RibbonForm f = new RibbonForm())
			{
				Toolbar shown = new Toolbar { Text = "Shown" };
				Toolbar hidden = new Toolbar { Text = "Hidden" };
				foreach (Toolbar bar in new[] { shown, hidden })
				{
					f.Manager.CommandBars.Add(bar);
					f.Manager.FloatCommandBar(bar, new Point(600, 300), true);
				}
				hidden.Visible = false;
				BackstageViewControl backstage = new BackstageViewControl();
				f.Ribbon.BackStageView = backstage;
				using (new Look(VisualStyle.Office2010_Blue))
				{
					f.Ribbon.AdjustLayout();
					Click(f.Ribbon, Center(f.Main.Bounds));
					Assert.False(shown.Parent.Visible);
					Click(f.Ribbon, Center(f.Ribbon.BackstageCloseButton.Bounds));
					Assert.True(shown.Parent.Visible && shown.Visible);
					Assert.False(hidden.Parent.Visible || hidden.Visible);
				}
			}
		}

		// A click on a recent document runs that document, not the other button of the
		// unassigned ID -1 that a toolbar's menu holds (a colour gallery's More Colors).
		[Fact]
		public void RecentDocumentClickRunsTheDocumentNotAnotherUnassignedButton()
		{
			using (RibbonForm f = new RibbonForm())
			{
				Toolbar bar = new Toolbar();
				ToolbarMenuButton colors = new ToolbarMenuButton("Colors", 400);
				MoreColorsMenuButton more = new MoreColorsMenuButton { Text = "More Colors..." };
				more.ExecuteCommand += (s, e) => { };
				colors.PopupMenuButtons.Add(more);
				bar.ItemCollection.Add(colors);
				f.Manager.CommandBars.Add(bar);
				List<object> run = new List<object>();
				f.Manager.ExecuteCommand += (s, e) => run.Add(e.CommandObject);

				Click(f.Ribbon, Center(f.Main.Bounds));
				MainRibbonPanel panel = f.Main.MainPanel;
				Click(panel, Center(((ToolbarButton)panel.RecentDocumentButtons[0]).Bounds));
				RecentlyUsedDocumentButton recent = Assert.IsType<RecentlyUsedDocumentButton>(Assert.Single(run));
				Assert.Equal("&1 report.txt", recent.Text);
				Assert.Equal("/tmp/report.txt", recent.RecentDocument.Path);
			}
		}

		// In the 2013 and 2016 looks the application menu's frame fills the panel: its items read over
		// it, at rest and hovered, and so does the recent documents' header (on VS2013 Dark's dark face).
		[Theory]
		[InlineData(VisualStyle.VisualStudio2013_Dark)]
		[InlineData(VisualStyle.Office2013_White)]
		[InlineData(VisualStyle.Office2016_Colorful)]
		public void ApplicationMenuItemsAndHeaderReadOverItsFrame(VisualStyle style)
		{
			using (RibbonForm f = new RibbonForm())
			using (new Look(style))
			{
				f.Ribbon.AdjustLayout();
				Click(f.Ribbon, Center(f.Main.Bounds));
				MainRibbonPanel panel = f.Main.MainPanel;
				ToolbarButton item = panel.Buttons[0];
				Rectangle recent = ((ToolbarButton)panel.RecentDocumentButtons[0]).Bounds;
				Assert.True(Contrast(panel, new Rectangle(recent.Left, panel.TopBorder, recent.Width, recent.Top - MainRibbonPanel.Margin - panel.TopBorder)) >= 3);
				Assert.True(Contrast(panel, item.Bounds) >= 3);
				item.Highlighted = true;
				Assert.True(Contrast(panel, item.Bounds) >= 3);
			}
		}

		// Alt starts key tips; a category's key tip selects it and a button's runs it.
		[Fact]
		public void KeyTipsSelectCategoryAndRunCommand()
		{
			using (RibbonForm f = new RibbonForm())
			{
				f.Find(101).KeyTip = "V";
				KeyTipManager keys = f.Ribbon.KeyTipManager;
				f.Form.Activate();
				Pump();
				Key(keys, f.Form, 0x0105, Keys.Menu);
				Assert.True(keys.KeyTipMode);
				Key(keys, f.Form, 0x0100, Keys.N);
				Assert.Same(f.Insert, f.Ribbon.ActiveCategory);
				Key(keys, f.Form, 0x0105, Keys.Menu);
				Key(keys, f.Form, 0x0105, Keys.Menu);
				Key(keys, f.Form, 0x0100, Keys.H);
				Assert.Same(f.Home, f.Ribbon.ActiveCategory);
				Key(keys, f.Form, 0x0100, Keys.V);
				Assert.Equal(new[] { 101 }, f.Executed);
				Assert.False(keys.KeyTipMode);
			}
		}

		// Leaving key tip mode (Alt again) gives the focus back to the control that had it, a
		// text box in a container of the form.
		[Fact]
		public void KeyTipModeGivesFocusBackToTheFocusedControl()
		{
			using (RibbonForm f = new RibbonForm())
			{
				Panel panel = new Panel { Dock = DockStyle.Fill };
				TextBox box = new TextBox();
				panel.Controls.Add(box);
				f.Form.Controls.Add(panel);
				f.Form.Activate();
				box.Focus();
				Pump();
				KeyTipManager keys = f.Ribbon.KeyTipManager;
				Key(keys, f.Form, 0x0105, Keys.Menu);
				Assert.True(keys.KeyTipMode);
				Assert.False(box.Focused);
				Key(keys, f.Form, 0x0105, Keys.Menu);
				Assert.False(keys.KeyTipMode);
				Assert.True(box.Focused);
			}
		}

		// The mini toolbar shows the ribbon's commands over a point and runs them; the
		// options dialog shows the customize page, laid out on it; the status bar keeps extended
		// panes right.
		[Fact]
		public void MiniToolbarOptionsDialogAndStatusBar()
		{
			using (RibbonForm f = new RibbonForm())
			{
				RibbonMiniToolbar mini = new RibbonMiniToolbar();
				mini.Ribbon = f.Ribbon;
				mini.Items.Add(new MiniToolbarButtonState(111, false, -1));
				mini.Items.Add(new MiniToolbarButtonState(999, false, -1));
				PopupMenuBar bar = mini.ShowPopupMenu(f.Form.PointToScreen(new Point(200, 250)));
				Assert.IsType<MiniToolbarPopupBar>(bar);
				Assert.Same(bar, Toolbar.m_currentMiniToolbar);
				Assert.Equal(1, bar.ItemCollection.Count);
				Click(bar, Center(((ToolbarButton)bar.ItemCollection[0]).Bounds));
				Assert.Equal(new[] { 111 }, f.Executed);
				bar.Close(false);
				Assert.Null(Toolbar.m_currentMiniToolbar);

				using (RibbonOptionsDialog dialog = new RibbonOptionsDialog())
				{
					RibbonCustomizeForm page = new RibbonCustomizeForm(f.Ribbon);
					dialog.AddForm(page);
					dialog.Show(f.Form);
					Pump();
					Control customize = dialog.Controls.OfType<Panel>().Single().Controls[0];
					ListBox commands = customize.Controls.OfType<ListBox>().First();
					Assert.Contains("Paste", commands.Items.Cast<object>().Select(o => o.ToString()));
					// Every control of the page stands on it.
					Assert.All(customize.Controls.Cast<Control>(), c => Assert.True(customize.ClientRectangle.Contains(c.Bounds), c.Text + " " + c.Bounds));
					dialog.Close();
					page.Dispose();
				}

				RibbonStatusBar status = new RibbonStatusBar();
				RibbonStatusBarPane page1 = new RibbonStatusBarPane { Text = "Page 1" };
				RibbonStatusBarPane zoom = new RibbonStatusBarPane { Text = "100%", IsExtendedElement = true };
				status.ItemCollection.Add(zoom);
				status.ItemCollection.Add(page1);
				f.Form.Controls.Add(status);
				Pump();
				Assert.Equal(RibbonStatusBar.PaneSpacing, page1.Bounds.Left);
				Assert.Equal(status.ClientSize.Width - RibbonStatusBar.PaneSpacing, zoom.Bounds.Right);
			}
		}

		// The mini toolbar opens with its top-left at the screen point given; with its context
		// menu it stands above the menu, whose frame takes the bar's width, and the menu leaves a
		// press on it to it, so its button runs the command.
		[Fact]
		public void MiniToolbarOpensAtThePointAndAboveItsContextMenu()
		{
			using (RibbonForm f = new RibbonForm())
			{
				RibbonMiniToolbar mini = new RibbonMiniToolbar { Ribbon = f.Ribbon };
				foreach (int id in new[] { 111, 112, 113, 114 })
					mini.Items.Add(new MiniToolbarButtonState(id, false, -1));
				Point point = f.Form.PointToScreen(new Point(200, 250));
				Assert.Equal(point, mini.ShowPopupMenu(point).PointToScreen(Point.Empty));

				mini.ContextMenu = new ContextMenuButton { CommandBarManager = f.Manager };
				mini.ContextMenu.PopupMenuButtons.Add(new ToolbarMenuButton("Paste", 601));
				PopupMenuBar context = mini.ShowWithContextMenu(point);
				PopupMenuBar bar = Toolbar.m_currentMiniToolbar;
				Assert.True(context.Width >= bar.Width);
				Assert.True(context.Parent.Width >= context.Width);
				Rectangle host = bar.Parent.RectangleToScreen(bar.Parent.ClientRectangle);
				Assert.Equal(point.X, host.X);
				Assert.Equal(point.Y - 15, host.Bottom);

				Message down = Message.Create(bar.Handle, 0x0201, IntPtr.Zero, IntPtr.Zero);
				context.PreFilterMessage(ref down);
				Click(bar, Center(((ToolbarButton)bar.ItemCollection[1]).Bounds));
				Assert.Equal(new[] { 112 }, f.Executed);
			}
		}

		// With the pointer on the mini toolbar the keys stay with its context menu: the first
		// Escape closes the toolbar and the menu keeps the input, the second closes the menu.
		[Fact]
		public void EscapeOverTheMiniToolbarGoesToItsContextMenu()
		{
			using (RibbonForm f = new RibbonForm())
			{
				RibbonMiniToolbar mini = new RibbonMiniToolbar { Ribbon = f.Ribbon };
				mini.Items.Add(new MiniToolbarButtonState(111, false, -1));
				mini.ContextMenu = new ContextMenuButton { CommandBarManager = f.Manager };
				mini.ContextMenu.PopupMenuButtons.Add(new ToolbarMenuButton("Paste", 601));
				PopupMenuBar context = mini.ShowWithContextMenu(f.Form.PointToScreen(new Point(200, 250)));
				PopupMenuBar bar = Toolbar.m_currentMiniToolbar;
				typeof(Control).GetMethod("OnMouseEnter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(bar, new object[] { EventArgs.Empty });
				Message escape = Message.Create(bar.Handle, 0x0100, (IntPtr)(int)Keys.Escape, IntPtr.Zero);
				MessageFilter.GetInstance().PreFilterMessage(ref escape);
				Pump();
				Assert.True(bar.IsDisposed);
				Assert.Same(context, Toolbar.CurrentPopupMenu);
				MessageFilter.GetInstance().PreFilterMessage(ref escape);
				Pump();
				Assert.Null(Toolbar.CurrentPopupMenu);
				Assert.False(context.Visible);
			}
		}

		// Near the form's edges the mini toolbar, a child of the form, stays whole inside its
		// client area: at its bottom-right corner, and with a context menu opened near its top
		// (below the menu, there being no room above it).
		[Fact]
		public void MiniToolbarStaysInsideTheForm()
		{
			using (RibbonForm f = new RibbonForm())
			{
				RibbonMiniToolbar mini = new RibbonMiniToolbar { Ribbon = f.Ribbon };
				foreach (int id in new[] { 111, 112, 113, 114 })
					mini.Items.Add(new MiniToolbarButtonState(id, false, -1));
				PopupMenuBar bar = mini.ShowPopupMenu(f.Form.PointToScreen(new Point(890, 490)));
				Assert.True(f.Form.ClientRectangle.Contains(new Rectangle(bar.Parent.Location, bar.Size)));

				mini.ContextMenu = new ContextMenuButton { CommandBarManager = f.Manager };
				mini.ContextMenu.PopupMenuButtons.Add(new ToolbarMenuButton("Paste", 601));
				PopupMenuBar context = mini.ShowWithContextMenu(f.Form.PointToScreen(new Point(200, 20)));
				bar = Toolbar.m_currentMiniToolbar;
				Assert.True(f.Form.ClientRectangle.Contains(bar.Parent.Bounds));
				Assert.False(bar.Parent.RectangleToScreen(bar.Parent.ClientRectangle).IntersectsWith(context.Parent.Bounds));
			}
		}

		// A key typed while Alt is still held, before the key tips show, does not keep them from
		// showing when Alt is released.
		[Fact]
		public void KeyTipsShowAfterAKeyTypedWhileAltIsHeld()
		{
			using (RibbonForm f = new RibbonForm())
			{
				KeyTipManager keys = f.Ribbon.KeyTipManager;
				f.Form.Activate();
				Pump();
				Key(keys, f.Form, 0x0104, Keys.Menu);
				Key(keys, f.Form, 0x0104, Keys.Q);
				Key(keys, f.Form, 0x0105, Keys.Menu);
				Assert.True(keys.KeyTipMode);
				Assert.Contains(Application.OpenForms.OfType<KeyTipPanel>(), p => p.Visible && p.KeyTipText == "H");
			}
		}

		// A group of a category named in the toolbar's initial state stands on the toolbar.
		[Fact]
		public void QuickAccessToolbarInitialStateShowsACategoryGroup()
		{
			using (RibbonForm f = new RibbonForm(110))
			{
				Assert.Equal(2, f.Ribbon.QAT.ItemCollection.Count);
				Assert.Equal("Font", ((ToolbarButton)f.Ribbon.QAT.ItemCollection[1]).Text);
			}
		}

		// Rule: a category's key tip holds at most two characters and is kept upper case.
		[Fact]
		public void CategoryKeyTipIsUpperCaseAndAtMostTwoCharacters()
		{
			CategoryPanel panel = new CategoryPanel();
			panel.KeyTip = "ab";
			Assert.Equal("AB", panel.KeyTip);
			Assert.Throws<ArgumentOutOfRangeException>(() => panel.KeyTip = "abc");
			Assert.Equal("AB", panel.KeyTip);
		}

		// The property grid's context for the ribbon's BackStageView: its drop-down picks Pick,
		// or closes without a choice when Pick is null.
		class BackstageViewGrid : System.ComponentModel.ITypeDescriptorContext, IServiceProvider, System.Windows.Forms.Design.IWindowsFormsEditorService
		{
			public object Instance { get; set; }
			public System.ComponentModel.Design.IDesignerHost Host;
			public object Pick;
			public System.ComponentModel.IContainer Container => null;
			public System.ComponentModel.PropertyDescriptor PropertyDescriptor => null;
			public void OnComponentChanged() { }
			public bool OnComponentChanging() => true;
			public object GetService(Type serviceType) => serviceType == typeof(System.ComponentModel.Design.IDesignerHost) ? Host : (object)this;
			public void CloseDropDown() { }
			public void DropDownControl(Control control) { if (Pick != null) ((ListBox)control).SelectedItem = Pick; }
			public DialogResult ShowDialog(Form dialog) => DialogResult.Cancel;
		}

		// The BackStageView editor keeps the property's value when its drop-down closes without a
		// choice, on a first edit and after an edit that chose "(none)".
		[Fact]
		public void BackstageViewEditorKeepsTheValueWhenNothingIsChosen()
		{
			TestLicense.Grant();
			try
			{
				using (System.ComponentModel.Design.DesignSurface surface = new System.ComponentModel.Design.DesignSurface(typeof(UserControl)))
				using (RibbonControl ribbon = new RibbonControl())
				using (new Look(VisualStyle.Office2010_Blue))
				{
					System.ComponentModel.Design.IDesignerHost host = (System.ComponentModel.Design.IDesignerHost)surface.GetService(typeof(System.ComponentModel.Design.IDesignerHost));
					BackstageViewControl view = (BackstageViewControl)host.CreateComponent(typeof(BackstageViewControl));
					BackstageViewGrid grid = new BackstageViewGrid { Instance = ribbon, Host = host };
					BackstageViewPropertyEditor editor = new BackstageViewPropertyEditor();
					Assert.Same(view, editor.EditValue(grid, grid, view));
					grid.Pick = "(none)";
					Assert.Null(editor.EditValue(grid, grid, view));
					grid.Pick = null;
					Assert.Same(view, editor.EditValue(grid, grid, view));
				}
			}
			finally
			{
				GlobalSettings.DesignMode = false;
			}
		}
	}
}
