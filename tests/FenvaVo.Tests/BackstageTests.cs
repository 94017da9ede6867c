using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Reflection;
using System.Linq;
using System.Windows.Forms;
using FenvaVo.ControlBars;
using FenvaVo.ControlBars.Ribbon;
using FenvaVo.Controls.BackstageView;
using FenvaVo.Controls.Shared;
using FenvaVo.Visualization;
using Xunit;

namespace FenvaVo.Tests
{
	public class BackstageTests
	{
		// Stands where the ribbon stands: the bar the backstage view closes through.
		sealed class Ribbon : CommandBar
		{
			public int Exits;
			public override void ExitBackstageMode() { Exits++; }
		}

		// A shown form with a backstage view over it, with its ribbon; disposing it
		// disposes the form (and so the view) and the ribbon.
		sealed class View : IDisposable
		{
			public readonly Form Form = new Form { ClientSize = new Size(800, 500), StartPosition = FormStartPosition.Manual, Location = new Point(0, 0) };
			public readonly BackstageViewControl Backstage;
			public readonly Ribbon Ribbon;

			public View()
			{
				// Command bars hold a licensed tool tip.
				TestLicense.Grant();
				Backstage = new BackstageViewControl();
				Ribbon = new Ribbon();
				Backstage.ParentRibbon = Ribbon;
				Form.Controls.Add(Backstage);
				Form.Show();
				// The ribbon places the view over the form when it opens it.
				Backstage.Bounds = Form.ClientRectangle;
				Pump();
			}

			public void Dispose()
			{
				BackstageButton.RibbonControl = null;
				Form.Dispose();
				Ribbon.Dispose();
				Pump();
			}
		}

		static void Pump()
		{
			for (int i = 0; i < 10; i++)
				Application.DoEvents();
		}

		static void Mouse(Control control, string handler, Point point)
		{
			MethodInfo method = typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic);
			method.Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0) });
		}

		// A left click as the window delivers it: down, then up, at the point.
		static void Click(Control control, Point point)
		{
			Mouse(control, "OnMouseDown", point);
			Mouse(control, "OnMouseUp", point);
		}

		static Point Center(Rectangle rect)
		{
			return new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
		}

		static BackstageTabItem Page(string text)
		{
			return new BackstageTabItem { Text = text, SubPanel = new BackstageTabPanel() };
		}

		// A tab click shows its page; a command click raises the command and closes the
		// backstage through the ribbon.
		[Fact]
		public void Tab_click_shows_its_page_and_command_click_runs_and_closes()
		{
			using (View view = new View())
			{
				BackstageTabItem info = Page("Info");
				BackstageTabItem print = Page("Print");
				BackstageTabItem save = new BackstageTabItem { Text = "Save", ID = 7 };
				view.Backstage.AddCommand(save);
				view.Backstage.AddPage(info);
				view.Backstage.AddPage(print);
				view.Backstage.SetSelectedTab(info);
				Pump();
				Assert.True(info.SubPanel.Visible);

				Click(view.Backstage, Center(print.Bounds));
				Assert.Same(print, view.Backstage.SelectedTab);
				Assert.True(print.IsSelected);
				Assert.False(info.IsSelected);
				Assert.True(print.SubPanel.Visible);
				Assert.False(info.SubPanel.Visible);
				Assert.Equal(new Rectangle(BackstageViewControl.TabsWidthNormal, 0, 800 - BackstageViewControl.TabsWidthNormal, 500), print.SubPanel.Bounds);

				int executed = 0;
				save.ExecuteCommand += delegate(object sender, ExecuteCommandEventArgs e) { executed = e.CommandID; };
				Click(view.Backstage, Center(save.Bounds));
				Assert.Equal(7, executed);
				Assert.Equal(1, view.Ribbon.Exits);
				Assert.Same(print, view.Backstage.SelectedTab);
			}
		}

		// Every tab's text shows, the selected page's too, in the default look and in the Office 2010
		// look (whose selected tab has white text on its view frame).
		[Fact]
		public void Tab_texts_show_in_the_default_and_2010_looks()
		{
			using (View view = new View())
			{
				BackstageTabItem info = Page("Info");
				view.Backstage.AddCommand(new BackstageTabItem { Text = "Save" });
				view.Backstage.AddPage(info);
				view.Backstage.AddPage(Page("Options"));
				view.Backstage.SetSelectedTab(info);
				Pump();
				try
				{
					foreach (VisualStyle style in new[] { VisualStyle.Default, VisualStyle.Office2010_Blue })
					{
						VisualManager.SetDefaultManager(style);
						for (int i = 0; i < view.Backstage.ItemCollection.Count; i++)
						{
							BackstageTabItem tab = (BackstageTabItem)view.Backstage.ItemCollection[i];
							Assert.True(TextShows(tab), style + ": " + tab.Text);
						}
					}
				}
				finally
				{
					VisualManager.SetDefaultManager(VisualStyle.Default);
				}
			}
		}

		// Draws the tab on white: some pixel across the middle of its text differs from the tab's
		// background left of the text.
		static bool TextShows(BackstageTabItem tab)
		{
			Rectangle bounds = tab.Bounds;
			using (Bitmap bitmap = new Bitmap(bounds.Right, bounds.Bottom))
			{
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					g.Clear(Color.White);
					tab.OnDraw(g, bounds);
				}
				int middle = bounds.Y + bounds.Height / 2;
				int back = bitmap.GetPixel(bounds.X + 10, middle).ToArgb();
				for (int y = middle - 3; y <= middle + 3; y++)
					for (int x = bounds.X + BackstageTabItem.LeftMargin; x < bounds.Right; x++)
						if (bitmap.GetPixel(x, y).ToArgb() != back)
							return true;
				return false;
			}
		}

		// A tab control's page buttons show their pages.
		[Fact]
		public void Tab_control_button_click_shows_its_page()
		{
			using (Form form = new Form { ClientSize = new Size(900, 400) })
			{
				BackstageTabControl tabs = new BackstageTabControl { Bounds = new Rectangle(0, 0, 900, 400) };
				form.Controls.Add(tabs);
				BackstageTabButton general = new BackstageTabButton { Text = "General", SubPanel = new BackstageTabPanel() };
				BackstageTabButton advanced = new BackstageTabButton { Text = "Advanced", SubPanel = new BackstageTabPanel() };
				tabs.AddTab(general);
				tabs.AddTab(advanced);
				tabs.SelectedElement = general;
				form.Show();
				tabs.AdjustLayout();
				Pump();
				Assert.True(general.SubPanel.Visible);

				Mouse(tabs, "OnMouseDown", Center(advanced.Bounds));
				Assert.Same(advanced, tabs.SelectedElement);
				Assert.True(advanced.Checked);
				Assert.False(general.Checked);
				Assert.True(advanced.SubPanel.Visible);
				Assert.False(general.SubPanel.Visible);
				Assert.Equal(new Rectangle(300, 0, 600, 400), advanced.SubPanel.Bounds);
			}
		}

		// A backstage button raises its click and leaves the backstage; Escape leaves it too.
		[Fact]
		public void Backstage_button_click_raises_it_and_escape_closes()
		{
			using (View view = new View())
			{
				BackstageTabItem info = Page("Info");
				view.Backstage.AddPage(info);
				BackstageButton protect = new BackstageButton { Text = "Protect", ID = 12, Bounds = new Rectangle(10, 10, 86, 81) };
				info.SubPanel.Controls.Add(protect);
				BackstageButton.RibbonControl = view.Ribbon;
				int clicked = 0;
				protect.ExecuteCommand += delegate(object sender, BackstageItemClickEventArgs e) { clicked = e.ID; };

				Click(protect, new Point(20, 20));
				Assert.Equal(12, clicked);
				Assert.Equal(1, view.Ribbon.Exits);

				Message escape = Message.Create(view.Backstage.Handle, 0x0100, (IntPtr)27, IntPtr.Zero);
				Assert.True(view.Backstage.PreFilterMessage(ref escape));
				Assert.Equal(2, view.Ribbon.Exits);
			}
		}

		// A view joined to a ribbon's application button, then given back to stand alone, lets
		// Escape pass to the rest of the program.
		[Fact]
		public void Escape_passes_a_view_unjoined_from_the_ribbon()
		{
			using (View view = new View())
			using (RibbonControl ribbon = new RibbonControl())
			{
				ribbon.BackStageView = view.Backstage;
				ribbon.BackStageView = null;
				view.Backstage.Visible = true;

				Message escape = Message.Create(view.Backstage.Handle, 0x0100, (IntPtr)27, IntPtr.Zero);
				Assert.False(view.Backstage.PreFilterMessage(ref escape));
			}
		}

		// The recent documents panel lists documents and places; a pin click pins one to the
		// top, a click on one raises ExecuteRecentDocument (or ExecuteRecentPlace) with it.
		[Fact]
		public void Recent_documents_pin_to_top_and_click_raises_the_document()
		{
			using (View view = new View())
			{
				view.Backstage.AddPage(Page("Info"));
				view.Backstage.UseRecentDocumentPanel = true;
				BackstageTabItem recent = view.Backstage.RecentDocsTabItem;
				Assert.Equal("Recent", recent.Text);
				Assert.Same(recent, view.Backstage.SelectedTab);
				BackstageRecentDocumentDef report = new BackstageRecentDocumentDef("Report.docx", @"C:\Docs", @"C:\Docs\Report.docx", false);
				BackstageRecentDocumentDef budget = new BackstageRecentDocumentDef("Budget.xlsx", @"C:\Docs", @"C:\Docs\Budget.xlsx", false);
				BackstageRecentDocumentDef letters = new BackstageRecentDocumentDef("Letters", @"C:\", @"C:\Letters", false);
				view.Backstage.AddRecentDocument(report);
				view.Backstage.AddRecentDocument(budget);
				view.Backstage.AddRecentPlace(letters);
				Pump();

				BackstagePinPanel documents = view.Backstage.RecentDocumentsPanel.RecentDocsPinPanel;
				Assert.True(documents.Visible);
				Assert.Equal(2, documents.ItemCollection.Count);
				BackstagePinButton budgetButton = (BackstagePinButton)documents.ItemCollection[1];
				Assert.Same(budget, budgetButton.RecentDocument);

				Click(documents, Center(budgetButton.PinRect));
				Assert.True(budgetButton.PinOn);
				Assert.True(budget.Enabled);
				Assert.Same(budgetButton, documents.ItemCollection[0]);
				Assert.Equal(new Point(0, 0), budgetButton.Bounds.Location);

				BackstageRecentDocumentDef opened = null, place = null;
				view.Backstage.ExecuteRecentDocument += delegate(object sender, BackstageRecentDocEventArgs e) { opened = e.Item; };
				view.Backstage.ExecuteRecentPlace += delegate(object sender, BackstageRecentDocEventArgs e) { place = e.Item; };
				Click(documents, Center(budgetButton.ButtonRect));
				Assert.Same(budget, opened);

				BackstagePinPanel places = view.Backstage.RecentDocumentsPanel.RecentPlacesPinPanel;
				Click(places, Center(((BackstagePinButton)places.ItemCollection[0]).ButtonRect));
				Assert.Same(letters, place);
			}
		}

		// Quick access puts the recent documents among the commands; a click on one
		// leaves the backstage and raises ExecuteRecentDocument.
		[Fact]
		public void Quick_access_commands_open_recent_documents()
		{
			using (View view = new View())
			{
				BackstageTabItem info = Page("Info");
				view.Backstage.AddCommand(new BackstageTabItem { Text = "Save" });
				view.Backstage.AddPage(info);
				view.Backstage.UseRecentDocumentPanel = true;
				view.Backstage.EnableQuickAccessForRecentDocs = true;
				BackstageRecentDocumentDef report = new BackstageRecentDocumentDef("Report.docx");
				view.Backstage.AddRecentDocument(report);
				Pump();

				QuickAccessTabItem quick = (QuickAccessTabItem)view.Backstage.ItemCollection[2];
				Assert.True(((BackstageTabItem)view.Backstage.ItemCollection[1]).IsSeparator);
				Assert.Same(report, quick.RecentDocument);
				Assert.Equal("1", quick.KeyTip);

				BackstageRecentDocumentDef opened = null;
				view.Backstage.ExecuteRecentDocument += delegate(object sender, BackstageRecentDocEventArgs e) { opened = e.Item; };
				Click(view.Backstage, Center(quick.Bounds));
				Assert.Same(report, opened);
				Assert.Equal(1, view.Ribbon.Exits);
			}
		}

		// A smart panel stacks its mini panels at full width; a mini panel puts its button at
		// the left and its text items beside it, bullet items after their bullet; one removed
		// from its items leaves it.
		[Fact]
		public void Smart_panel_stacks_mini_panels_and_lays_out_their_contents()
		{
			using (Form form = new Form { ClientSize = new Size(600, 700) })
			{
				BackstageSmartPanel smart = new BackstageSmartPanel { Bounds = new Rectangle(0, 0, 500, 700) };
				form.Controls.Add(smart);
				form.Show();
				BackstageMiniPanel first = new BackstageMiniPanel();
				BackstageButton button = new BackstageButton { Text = "Check for Issues" };
				first.AddButton(button);
				BackstageTextItem plain = new BackstageTextItem("Before sharing this file, be aware that it contains:") { IsBullet = false };
				BackstageTextItem bullet = new BackstageTextItem("Document properties and author's name");
				first.AddTextItem(plain);
				first.AddTextItem(bullet);
				BackstageMiniPanel second = new BackstageMiniPanel { Mode = PanelMode.Custom, Height = 120 };
				smart.AddMiniPanel(first);
				smart.AddMiniPanel(second);
				first.AdjustLayout();
				smart.AdjustLayout();
				Pump();

				Assert.Equal(new Rectangle(15, 15, 86, 81), button.Bounds);
				int textLeft = 15 * 2 + 86;
				Assert.Equal(new Point(textLeft, 15), plain.Bounds.Location);
				Assert.Equal(500 - 30 - 86, plain.Bounds.Width);
				Assert.Equal(textLeft + BackstageTextItem.BulletSize.Width + 2 * BackstageTextItem.nBulletMargin, bullet.Bounds.X);
				Assert.Equal(plain.Bounds.Bottom + first.TextItemsVertOffset, bullet.Bounds.Y);

				Assert.Equal(new Rectangle(0, 0, 500, first.CalcFixedHeight()), first.Bounds);
				Assert.True(first.Height >= 81 + 30);
				Assert.Equal(new Rectangle(0, first.Bottom, 500, 120), second.Bounds);

				// A mini panel taken out of Items leaves the smart panel; the next moves up.
				smart.Items.Remove(first);
				Assert.Null(first.Parent);
				Assert.Equal(new Point(0, 0), second.Location);
			}
		}

		// Disposed with their form, a smart panel, its mini panel and a control panel no longer
		// hang on the global notifier.
		[Fact]
		public void Disposed_panels_leave_the_global_notifier()
		{
			BackstageSmartPanel smart = new BackstageSmartPanel();
			BackstageMiniPanel mini = new BackstageMiniPanel();
			BackstageControlPanel pane = new BackstageControlPanel();
			using (Form form = new Form())
			{
				smart.AddMiniPanel(mini);
				form.Controls.Add(smart);
				form.Controls.Add(pane);
			}

			FieldInfo field = typeof(FenvaVo.Shared.GlobalNotifier).GetField("VisualManagerChanged", BindingFlags.Instance | BindingFlags.NonPublic);
			Delegate handlers = (Delegate)field.GetValue(FenvaVo.Shared.GlobalNotifier.GetInstance());
			Assert.DoesNotContain(handlers == null ? new Delegate[0] : handlers.GetInvocationList(), h => h.Target == smart || h.Target == mini || h.Target == pane);
		}

		// A tab panel lays out its four panes in two columns, the bottom panes at their fixed
		// height; control panels take the theme's colours.
		[Fact]
		public void Tab_panel_lays_out_two_columns_of_panes()
		{
			using (Form form = new Form { ClientSize = new Size(700, 500) })
			{
				BackstageTabPanel page = new BackstageTabPanel { Bounds = new Rectangle(0, 0, 610, 400) };
				form.Controls.Add(page);
				form.Show();
				BackstageControlPanel leftTop = new BackstageControlPanel();
				Panel leftBottom = new Panel(), rightTop = new Panel(), rightBottom = new Panel();
				page.AddLeftTopPane(leftTop);
				page.AddRightTopPane(rightTop);
				page.AddLeftBottomPane(leftBottom);
				page.AddRightBottomPane(rightBottom);
				Pump();

				Assert.Equal(new Rectangle(0, 0, 300, 400 - 10 - 38), leftTop.Bounds);
				Assert.Equal(new Rectangle(0, 362, 300, 38), leftBottom.Bounds);
				Assert.Equal(new Rectangle(310, 0, 300, 352), rightTop.Bounds);
				Assert.Equal(new Rectangle(310, 362, 300, 38), rightBottom.Bounds);
				Assert.Equal(FenvaVo.Visualization.VisualManager.GetInstance().GetBackstageControlPanelBackColor(), leftTop.BackColor);

				page.WidthRatio = 40;
				Assert.Equal(240, leftTop.Width);
				Assert.Equal(new Rectangle(250, 0, 360, 352), rightTop.Bounds);
			}
		}

		// The designers work in a design surface: the smart panel's verb adds a mini panel
		// with a menu button whose menu holds the backstage "type here" entry.
		[Fact]
		public void Designer_verb_adds_a_mini_panel_with_a_menu_button()
		{
			try
			{
				using (DesignSurface surface = new DesignSurface(typeof(UserControl)))
				{
					IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
					BackstageSmartPanel smart = (BackstageSmartPanel)host.CreateComponent(typeof(BackstageSmartPanel));
					IDesigner designer = host.GetDesigner(smart);
					Assert.IsType<BackstageSmartPanelDesigner>(designer);
					DesignerVerb verb = null;
					foreach (DesignerVerb v in designer.Verbs)
						if (v.Text == "Add MiniPanel with MenuButton")
							verb = v;
					verb.Invoke();

					BackstageMiniPanel mini = (BackstageMiniPanel)smart.Items[0];
					Assert.Equal("Mini Panel Title", mini.Title);
					BackstageMenuButton menuButton = Assert.IsType<BackstageMenuButton>(mini.CommandButton);
					Assert.Equal("MenuButton", menuButton.Text);
					Assert.True(menuButton.IsMenuButton);
					Assert.NotNull(menuButton.Menu.Site);
					Assert.IsType<FenvaVo.ControlBars.Design.DesignMenuButton>(menuButton.Menu.PopupMenuButtons[0]);

					host.DestroyComponent(menuButton);
					Assert.Null(menuButton.Menu.Site);
				}
			}
			finally
			{
				FenvaVo.Shared.GlobalSettings.DesignMode = false;
			}
		}

		// The arrow keys step the highlight over separators and hidden items, wrapping at both
		// ends; a highlighted page is shown at once.
		[Fact]
		public void Highlight_steps_over_separators_wraps_and_selects_pages()
		{
			using (View view = new View())
			{
				BackstageTabItem save = new BackstageTabItem { Text = "Save" };
				BackstageTabItem separator = new BackstageTabItem { Text = "-", IsSeparator = true };
				BackstageTabItem hidden = new BackstageTabItem { Text = "Hidden", Visible = false };
				BackstageTabItem info = Page("Info"), print = Page("Print");
				view.Backstage.AddCommand(save);
				view.Backstage.AddCommand(separator);
				view.Backstage.AddCommand(hidden);
				view.Backstage.AddPage(info);
				view.Backstage.AddPage(print);
				view.Backstage.SetSelectedTab(print);

				view.Backstage.HighlightNextButton(true);
				Assert.True(save.Highlighted);
				view.Backstage.HighlightNextButton(true);
				Assert.False(save.Highlighted);
				Assert.True(info.Highlighted);
				Assert.Same(info, view.Backstage.SelectedTab);
				Assert.True(info.SubPanel.Visible);
				Assert.False(print.SubPanel.Visible);

				view.Backstage.HighlightNextButton(false);
				Assert.True(save.Highlighted);
				view.Backstage.HighlightNextButton(false);
				Assert.True(print.Highlighted);
				Assert.Same(print, view.Backstage.SelectedTab);
				view.Backstage.HighlightNextButton(true);
				Assert.True(save.Highlighted);
			}
		}

		// Pinned documents stand above a separator band, unpinned ones below it; unpinning puts a
		// document at the bottom.
		[Fact]
		public void Pin_panel_puts_pinned_documents_above_the_separator()
		{
			using (Form form = new Form { ClientSize = new Size(500, 600) })
			{
				BackstagePinPanel panel = new BackstagePinPanel { Bounds = new Rectangle(0, 0, 400, 600) };
				form.Controls.Add(panel);
				form.Show();
				BackstagePinButton[] buttons = new BackstagePinButton[4];
				for (int i = 0; i < buttons.Length; i++)
				{
					buttons[i] = new BackstagePinButton(new BackstageRecentDocumentDef("Doc" + i, null, null, false));
					panel.AddPinButton(buttons[i]);
				}
				buttons[2].PinOn = true;
				buttons[3].PinOn = true;

				Assert.Equal(new object[] { buttons[3], buttons[2], buttons[0], buttons[1] }, ToArray(panel.ItemCollection));
				Assert.Equal(4 * 46 + 10, panel.CalcFixedHeight());
				Assert.Equal(new Rectangle(0, 46, 400, 45), buttons[2].Bounds);
				Assert.Equal(new Rectangle(0, 2 * 46 + 10, 400, 45), buttons[0].Bounds);
				Assert.Equal(new Rectangle(379, 46, 21, 45), buttons[2].PinRect);

				buttons[3].PinOn = false;
				Assert.Equal(new object[] { buttons[2], buttons[0], buttons[1], buttons[3] }, ToArray(panel.ItemCollection));
				Assert.False(buttons[3].RecentDocument.Enabled);
			}
		}

		// The separator band counts in the scroll range: rows that overflow the panel by less
		// than the band still get a scroll bar reaching the last row.
		[Fact]
		public void Pin_panel_scroll_range_counts_the_separator_band()
		{
			using (Form form = new Form { ClientSize = new Size(500, 600) })
			{
				BackstagePinPanel panel = new BackstagePinPanel { Bounds = new Rectangle(0, 0, 400, 100) };
				form.Controls.Add(panel);
				form.Show();
				BackstagePinButton pinned = new BackstagePinButton(new BackstageRecentDocumentDef("Pinned", null, null, false));
				BackstagePinButton other = new BackstagePinButton(new BackstageRecentDocumentDef("Other", null, null, false));
				panel.AddPinButton(other);
				panel.AddPinButton(pinned);
				pinned.PinOn = true;

				Assert.True(panel.ScrollBar.Enabled);
				Assert.Equal(2 * 46 + 10, panel.ScrollBar.Maximum);
			}
		}

		// A tab panel hidden while its panes are added lays them out when it is shown.
		[Fact]
		public void Tab_panel_lays_out_its_panes_when_shown()
		{
			using (Form form = new Form { ClientSize = new Size(700, 500) })
			{
				BackstageTabPanel page = new BackstageTabPanel { Bounds = new Rectangle(0, 0, 610, 400), Visible = false };
				form.Controls.Add(page);
				form.Show();
				Panel leftTop = new Panel();
				page.AddLeftTopPane(leftTop);
				page.Visible = true;
				Pump();

				Assert.Equal(new Rectangle(0, 0, 610, 400), leftTop.Bounds);
			}
		}

		// A menu button added by the designer to a mini panel in list mode stands on the panel.
		[Fact]
		public void Mini_panel_designer_puts_a_menu_button_on_a_list_panel()
		{
			try
			{
				using (DesignSurface surface = new DesignSurface(typeof(UserControl)))
				{
					IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
					BackstageMiniPanel mini = (BackstageMiniPanel)host.CreateComponent(typeof(BackstageMiniPanel));
					mini.Mode = PanelMode.List;
					BackstageMiniPanelDesigner designer = Assert.IsType<BackstageMiniPanelDesigner>(host.GetDesigner(mini));
					designer.AddMenuButtonVerb(null, EventArgs.Empty);

					BackstageMenuButton button = Assert.Single(mini.Controls.OfType<BackstageMenuButton>());
					Assert.Equal(ButtonMode.LongButton, button.Mode);
				}
			}
			finally
			{
				FenvaVo.Shared.GlobalSettings.DesignMode = false;
			}
		}

		static string[] Texts(BackstageViewControl view)
		{
			string[] texts = new string[view.ItemCollection.Count];
			for (int i = 0; i < texts.Length; i++)
				texts[i] = ((BackstageTabItem)view.ItemCollection[i]).Text;
			return texts;
		}

		static object[] ToArray(ICollection items)
		{
			object[] array = new object[items.Count];
			items.CopyTo(array, 0);
			return array;
		}

		// Quick access shows at most RecentDocsNumberForQuickAccess documents, rebuilds its entries
		// instead of adding more, and clearing the documents takes them away.
		[Fact]
		public void Quick_access_entries_are_limited_rebuilt_and_cleared()
		{
			using (View view = new View())
			{
				view.Backstage.AddPage(Page("Info"));
				view.Backstage.UseRecentDocumentPanel = true;
				view.Backstage.EnableQuickAccessForRecentDocs = true;
				view.Backstage.RecentDocsNumberForQuickAccess = 2;
				for (int i = 0; i < 3; i++)
					view.Backstage.AddRecentDocument(new BackstageRecentDocumentDef("Doc" + i));
				view.Backstage.UpdateQuickAccessCommands();

				// The entries go above the first page, Info, in the documents' order.
				Assert.Equal(new[] { "Doc0", "Doc1", "Info", "Recent" }, Texts(view.Backstage));
				Assert.Equal(3, view.Backstage.RecentDocumentsPanel.RecentDocsPinPanel.ItemCollection.Count);

				view.Backstage.ClearRecentDocuments();
				Assert.Equal(new[] { "Info", "Recent" }, Texts(view.Backstage));
				Assert.Equal(0, view.Backstage.RecentDocumentsPanel.RecentDocsPinPanel.ItemCollection.Count);
				Assert.Equal(0, view.Backstage.RecentDocuments.Count);
			}
		}

		// Without the recent documents panel the quick entries also stand in the documents' order,
		// numbered from 1, between the commands' separator and the first page.
		[Fact]
		public void Quick_access_entries_without_the_panel_keep_the_documents_order()
		{
			using (View view = new View())
			{
				view.Backstage.AddCommand(new BackstageTabItem { Text = "Save" });
				view.Backstage.AddPage(Page("Info"));
				view.Backstage.UseRecentDocumentPanel = false;
				view.Backstage.EnableQuickAccessForRecentDocs = true;
				for (int i = 0; i < 3; i++)
					view.Backstage.AddRecentDocument(new BackstageRecentDocumentDef("Doc" + i));

				Assert.Equal(new[] { "Save", "separator", "Doc0", "Doc1", "Doc2", "Info" }, Texts(view.Backstage));
				Assert.Equal(new[] { "1", "2", "3" }, view.Backstage.ItemCollection.OfType<QuickAccessTabItem>().Where(q => !q.IsSeparator).Select(q => q.KeyTip));
			}
		}

		// A view with no ribbon yet, with or without the recent documents panel, still builds the
		// quick entry of a document added to it.
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void Quick_access_entry_is_built_before_the_ribbon_is_set(bool usePanel)
		{
			using (View view = new View())
			{
				view.Backstage.ParentRibbon = null;
				view.Backstage.AddPage(Page("Info"));
				view.Backstage.UseRecentDocumentPanel = usePanel;
				view.Backstage.EnableQuickAccessForRecentDocs = true;
				view.Backstage.AddRecentDocument(new BackstageRecentDocumentDef("Report.docx"));
				Assert.Equal("Report.docx", Texts(view.Backstage)[0]);
			}
		}

		// The view's designer starts a dropped view with a command; its Add Page verb adds a page
		// with a left pane and shows it.
		[Fact]
		public void View_designer_adds_a_command_and_a_page()
		{
			TestLicense.Grant();
			try
			{
				using (DesignSurface surface = new DesignSurface(typeof(UserControl)))
				{
					IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
					BackstageViewControl view = (BackstageViewControl)host.CreateComponent(typeof(BackstageViewControl));
					IDesigner designer = host.GetDesigner(view);
					Assert.IsType<BackstageViewControlDesigner>(designer);
					BackstageTabItem command = (BackstageTabItem)view.ItemCollection[0];
					Assert.True(command.IsCommand);
					Assert.StartsWith("Command", command.Text);

					((BackstageViewControlDesigner)designer).AddPageVerb(null, EventArgs.Empty);
					BackstageTabItem page = (BackstageTabItem)view.ItemCollection[1];
					Assert.False(page.IsCommand);
					Assert.Same(page, view.SelectedTab);
					Assert.NotNull(page.SubPanel.Site);
					Assert.NotNull(page.SubPanel.LeftToptPanel);
				}
			}
			finally
			{
				FenvaVo.Shared.GlobalSettings.DesignMode = false;
			}
		}
	}
}
