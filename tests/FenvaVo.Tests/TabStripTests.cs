using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using FenvaVo.Controls.Design;
using FenvaVo.Controls.Shared;
using FenvaVo.Controls.TabStrip;
using FenvaVo.Shared;
using Xunit;

namespace FenvaVo.Tests
{
	/// <summary>
	/// Test subclass that exposes the strip's protected mouse handlers. Down and Up pass a click
	/// count of 1 and Move passes 0, so Click is one press and release at the same point.
	/// </summary>
	public class TabStripTests
	{
		// The strip's mouse handlers, run as the window system would call them.
		class Strip : TabStrip
		{
			public void Down(Point p) => OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
			public void Move(Point p) => OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, p.X, p.Y, 0));
			public void Up(Point p) => OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
			public void Click(Point p) { Down(p); Up(p); }
			public void Leave() => OnMouseLeave(EventArgs.Empty);
		}

		/// <summary>
		/// Integer division rounds the centre down and toward the top left. For example,
		/// Rectangle(0, 0, 5, 3) gives (2, 1).
		/// </summary>
		static Point Center(Rectangle r) => new Point(r.X + r.Width / 2, r.Y + r.Height / 2);

		/// <summary>
		/// The caller owns the returned form, and disposing it disposes the control with it.
		/// </summary>
		static Form Show(Control control, Size size)
		{
			Form form = new Form();
			// Without Manual the form would ignore Location and place itself.
			form.StartPosition = FormStartPosition.Manual;
			form.Location = new Point(10, 10);
			form.ClientSize = size;
			form.Controls.Add(control);
			form.Show();
			// Lets the queued show and layout messages run, so bounds read by the test are already
			// set.
			Application.DoEvents();
			return form;
		}

		// A strip on top of a container whose pages it shows, as the example builds it.
		static Strip NewStrip(out TabStripContainerControl container, out Form form, int pages = 6)
		{
			// Six pages in a 250 px wide container are more than the tabs can show at once. The
			// scroll test depends on that.
			Strip strip = new Strip();
			for (int i = 0; i < pages; i++)
			{
				TabbedPanel page = new TabbedPanel();
				page.Text = "Page " + i;
				page.Dock = DockStyle.Fill;
				// Pages start hidden, so the test can see which page the selection makes visible.
				page.Visible = false;
				strip.TabCollection.Add(new TabItem(page));
			}
			container = new TabStripContainerControl();
			container.Bounds = new Rectangle(0, 0, 250, 140);
			container.DockRelatedTabStrip = true;
			container.RelatedTabStrip = strip;
			form = Show(container, new Size(260, 150));
			// Selection and layout are done after the form is shown, so every TabItemRect is
			// computed for the final size.
			strip.SelectedIndex = 0;
			strip.AdjustLayout();
			return strip;
		}

		[Fact]
		public void ClickOnTabSelectsItAndShowsItsPage()
		{
			TabStripContainerControl container;
			Form form;
			Strip strip = NewStrip(out container, out form);
			using (form)
			{
				Assert.Same(strip, container.RelatedTabStrip);
				// Docking the strip to the container also parents the tabs' pages to that
				// container.
				Assert.Same(container, strip.TabCollection[2].RelatedControl.Parent);
				Assert.Equal(DockStyle.Top, strip.Dock);
				Assert.True(strip.TabCollection[0].RelatedControl.Visible);

				int changed = 0;
				// The handler is attached after NewStrip selected tab 0, so only the click's
				// change is counted.
				strip.SelectedTabItemChanged += delegate { changed++; };
				strip.Click(Center(strip.TabCollection[1].TabItemRect));

				Assert.Same(strip.TabCollection[1], strip.SelectedTabItem);
				Assert.Equal(1, strip.SelectedIndex);
				Assert.False(strip.TabCollection[0].Selected);
				Assert.True(strip.TabCollection[1].RelatedControl.Visible);
				Assert.False(strip.TabCollection[0].RelatedControl.Visible);
				Assert.Equal(1, changed);
			}
		}

		[Fact]
		public void CancelledTabChangeKeepsTheSelection()
		{
			TabStripContainerControl container;
			Form form;
			Strip strip = NewStrip(out container, out form);
			using (form)
			{
				strip.BeforeActiveTabChanged += delegate(object sender, BeforeTabItemChangedEventArgs e)
				{
					Assert.Equal(0, e.OldIndex);
					Assert.Equal(2, e.NewIndex);
					// Cancelling in the Before event must leave index 0 selected, even though the
					// click landed on tab 2.
					e.Cancel = true;
				};
				strip.Click(Center(strip.TabCollection[2].TabItemRect));
				Assert.Equal(0, strip.SelectedIndex);
			}
		}

		[Fact]
		public void CommandPanelScrollsAndClosesTheActiveTab()
		{
			TabStripContainerControl container;
			Form form;
			Strip strip = NewStrip(out container, out form);
			using (form)
			{
				strip.EnableScrollButtons = true;
				strip.EnableCloseButton = true;
				Assert.True(strip.EnableScrollButtons);
				Assert.True(strip.EnableCloseButton);

				// The panel stands at the strip's right end and the tabs end before it.
				TabStripCommandPanel panel = strip.CommandPanel;
				// The panel's right edge is inset from the client area by CommandPanelMargin.
				Assert.Equal(strip.ClientRectangle.Right - strip.CommandPanelMargin, panel.Bounds.Right);
				Assert.True(strip.CalcTabDisplayArea().Right <= panel.Bounds.Left);

				// The tabs don't fit: forward scrolls, back is enabled only once scrolled.
				CommandButton back = panel.FindButton(TabStripCommand.ScrollBack);
				CommandButton forward = panel.FindButton(TabStripCommand.ScrollForward);
				Assert.False(back.Enabled);
				Assert.True(forward.Enabled);
				int left = strip.TabCollection[0].TabItemRect.Left;
				strip.Click(Center(forward.Bounds));
				// One press of forward scrolls by exactly one ScrollStep and moves every tab left
				// by the same amount.
				Assert.Equal(strip.ScrollStep, strip.ScrollOffset);
				Assert.Equal(left - strip.ScrollStep, strip.TabCollection[0].TabItemRect.Left);
				Assert.True(back.Enabled);
				strip.Click(Center(back.Bounds));
				Assert.Equal(0, strip.ScrollOffset);

				// Close disposes the active tab's page; its tab goes and the next one is selected.
				Control page = strip.TabCollection[0].RelatedControl;
				// Tab 0 is still the active tab here, so Close removes it and the count goes from
				// 6 to 5.
				strip.Click(Center(panel.FindButton(TabStripCommand.Close).Bounds));
				Assert.True(page.IsDisposed);
				Assert.Equal(5, strip.TabCollection.Count);
				Assert.Equal("Page 1", strip.SelectedTabItem.Label);
				Assert.True(strip.SelectedTabItem.RelatedControl.Visible);

				// Turning scrolling off removes only the scroll buttons, and the Close button
				// stays.
				strip.EnableScrollButtons = false;
				Assert.Null(panel.FindButton(TabStripCommand.ScrollBack));
				Assert.NotNull(panel.FindButton(TabStripCommand.Close));
			}
		}

		// Selecting a tab clears the one selected before, also in a collection of its own; clearing
		// the selection leaves no active tab.
		[Fact]
		public void OnlyOneTabIsSelectedAndMinusOneLeavesNone()
		{
			// A collection with no strip still keeps a single selection.
			TabItemCollection tabs = new TabItemCollection();
			tabs.Add(new TabItem());
			tabs.Add(new TabItem());
			tabs.SelectedIndex = 0;
			tabs.SelectedIndex = 1;
			Assert.False(tabs[0].Selected);
			Assert.Equal(1, tabs.SelectedIndex);

			TabStripContainerControl container;
			Form form;
			Strip strip = NewStrip(out container, out form, 3);
			using (form)
			{
				// -1 is accepted as "no selection". It is not treated as an out-of-range index.
				strip.SelectedIndex = -1;
				Assert.Equal(-1, strip.SelectedIndex);
				Assert.Null(strip.SelectedTabItem);
			}
		}

		[Fact]
		public void MouseLeaveReachesItsSubscribers()
		{
			using (Strip strip = new Strip())
			{
				int left = 0;
				strip.MouseLeave += delegate { left++; };
				strip.Leave();
				Assert.Equal(1, left);
			}
		}

		// Turning the buttons on twice adds them once, so turning them off removes them.
		[Fact]
		public void CommandButtonsTurnedOnTwiceGoWhenTurnedOff()
		{
			using (Strip strip = new Strip())
			{
				strip.EnableCloseButton = true;
				// The second assignment of the same value must not add a second button.
				strip.EnableCloseButton = true;
				strip.EnableScrollButtons = true;
				strip.EnableScrollButtons = true;
				strip.EnableCloseButton = false;
				strip.EnableScrollButtons = false;
				Assert.False(strip.EnableCloseButton);
				Assert.False(strip.EnableScrollButtons);
				Assert.Null(strip.CommandPanel.FindButton(TabStripCommand.ScrollForward));
			}
		}

		// Without cloning the tab uses the caller's images: replacing one leaves it usable.
		[Fact]
		public void TabItemKeepsTheCallersImageWhenNotCloning()
		{
			using (Bitmap first = new Bitmap(8, 8))
			using (Bitmap second = new Bitmap(8, 8))
			using (TabItem item = new TabItem())
			{
				// With CloneImages off, the item holds the bitmap that was passed in. Replacing it
				// must not dispose it, which the Width read would reveal.
				item.CloneImages = false;
				item.ImageLeft = first;
				item.ImageLeft = second;
				item.ImageRight = first;
				item.ImageRight = second;
				Assert.Equal(8, first.Width);
			}
		}

		// A tab read back from its serialized form has its close button, as a new one has.
		[Fact]
		public void DeserializedTabItemHasItsCloseButton()
		{
			// BinaryFormatter round trip. The deserialized item must rebuild its close button even
			// though no constructor ran.
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
			{
				formatter.Serialize(stream, new TabItem { Label = "One" });
				stream.Position = 0;
				TabItem copy = (TabItem)formatter.Deserialize(stream);
				Assert.Equal("One", copy.Label);
				Assert.NotNull(copy.CloseButton);
			}
		}

		[Fact]
		public void TabCloseButtonClosesThatTab()
		{
			TabStripContainerControl container;
			Form form;
			Strip strip = NewStrip(out container, out form, 3);
			using (form)
			{
				strip.EnableTabCloseButton = true;
				TabItem second = strip.TabCollection[1];
				Rectangle button = second.CloseButton.Bounds;
				// The per-tab close button lies inside its own tab's rectangle.
				Assert.True(second.TabItemRect.Contains(button));

				bool asked = false;
				strip.BeforeCloseTab += delegate(object sender, BeforeCloseTabEventArgs e) { asked = e.ClosedTabItem == second; };
				strip.Click(Center(button));

				Assert.True(asked);
				Assert.Equal(2, strip.TabCollection.Count);
				Assert.False(strip.TabCollection.Contains(second));
				// Closing a tab that isn't selected keeps the selection at index 0.
				Assert.Equal(0, strip.SelectedIndex);
			}
		}

		[Fact]
		public void LayoutsSizeTheTabs()
		{
			Strip strip = new Strip();
			// Four labels in 200 px: AutoSize lets the last tab run past the display area, and
			// FitSize shrinks them to fit.
			strip.Bounds = new Rectangle(0, 0, 200, 30);
			foreach (string label in new[] { "First tab", "Second tab", "Third tab", "Fourth tab" })
				strip.AddTab(label);
			using (Form form = Show(strip, new Size(200, 40)))
			{
				strip.SelectedIndex = 0;

				strip.Layout = TabStripLayout.AutoSize;
				Assert.True(strip.TabCollection[3].TabItemRect.Right > strip.CalcTabDisplayArea().Right);

				strip.Layout = TabStripLayout.FitSize;
				Assert.True(strip.TabCollection[3].TabItemRect.Right <= strip.CalcTabDisplayArea().Right);

				strip.FixedItemSize = 40;
				strip.Layout = TabStripLayout.Fixed;
				foreach (TabItem item in strip.TabCollection)
					Assert.Equal(40 + strip.TabItemPadding.Horizontal, item.TabItemRect.Width);

				strip.Layout = TabStripLayout.Compressed;
				// In Compressed layout the unselected tab 1 is narrower than the selected tab 0.
				Assert.True(strip.TabCollection[1].TabItemRect.Width < strip.TabCollection[0].TabItemRect.Width);
			}
		}

		// Carbon's flat tabs keep a text that reads on their fixed light face (the lightest and
		// darkest pixels of an unselected tab differ by a contrast of 3).
		[Fact]
		public void CarbonFlatTabTextsReadOnTheirFace()
		{
			using (new Look(FenvaVo.Visualization.VisualStyle.Carbon))
			{
				Strip strip = new Strip { Bounds = new Rectangle(0, 0, 300, 30), Style = TabStripStyle.Flat };
				foreach (string label in new[] { "One", "Two" })
					strip.AddTab(label);
				using (Form form = Show(strip, new Size(300, 40)))
				using (Bitmap bitmap = new Bitmap(strip.Width, strip.Height))
				{
					strip.SelectedIndex = 0;
					strip.DrawToBitmap(bitmap, strip.ClientRectangle);
					// The rectangle is inset by 3 px on each side, so the contrast is measured
					// inside the tab's face.
					Assert.True(RibbonTests.Contrast(bitmap, Rectangle.Inflate(strip.TabCollection[1].TabItemRect, -3, -3)) >= 3);
				}
			}
		}

		[Fact]
		public void EveryStyleDrawsAndRegionStylesHitTestTheirShape()
		{
			Strip strip = new Strip();
			strip.Bounds = new Rectangle(0, 0, 300, 30);
			foreach (string label in new[] { "One", "Two", "Three" })
				strip.AddTab(label);
			using (Form form = Show(strip, new Size(300, 40)))
			{
				strip.SelectedIndex = 1;
				foreach (TabStripStyle style in new[] { TabStripStyle.Flat, TabStripStyle.VS2003, TabStripStyle.VS2005, TabStripStyle.VS2005Rounded,
					TabStripStyle.OneNote, TabStripStyle.OneNote2007, TabStripStyle.Excel, TabStripStyle.Buttons, TabStripStyle.WinXP, TabStripStyle.Simple3D })
				{
					strip.Style = style;
					using (Bitmap bitmap = new Bitmap(strip.Width, strip.Height))
						strip.DrawToBitmap(bitmap, strip.ClientRectangle);
					// Only these four styles hit-test through a region. All the others use the
					// plain rectangle.
					Assert.Equal(style == TabStripStyle.Excel || style == TabStripStyle.VS2005 || style == TabStripStyle.OneNote ||
						style == TabStripStyle.OneNote2007, strip.UseRegion);
				}

				// Excel tabs are trapezoids: the corner above the slant belongs to the neighbour.
				strip.Style = TabStripStyle.Excel;
				Rectangle first = strip.TabCollection[0].TabItemRect;
				Assert.Equal(7, strip.LeftOverlappingOffset);
				Assert.Same(strip.TabCollection[0], strip.TabItemFromPoint(Center(first)));
				// Points 3 px past the tab's rectangle are tested near the top and near the
				// bottom. Only the bottom one is inside, because the shape widens downward.
				Assert.False(strip.TabCollection[0].TabItemRegion.IsVisible(new Point(first.Right + 3, first.Top + 1)));
				Assert.True(strip.TabCollection[0].TabItemRegion.IsVisible(new Point(first.Right + 3, first.Bottom - 1)));
			}
		}

		[Fact]
		public void DockAlignmentTurnsTheStrip()
		{
			using (Strip strip = new Strip())
			{
				strip.AddTab("One");
				strip.AddTab("Two");
				strip.Size = new Size(200, 24);
				strip.DockAlignment = DockStyle.Left;
				// Turning to Left swaps the orientation: the former 200 px width becomes the
				// height, and the tabs stack from top to bottom.
				Assert.Equal(200, strip.Height);
				Assert.True(strip.Width < 30);
				Assert.False(strip.IsHorizontal);
				Assert.True(strip.TabCollection[1].TabItemRect.Top >= strip.TabCollection[0].TabItemRect.Bottom);

				// Fill and None have no edge: they are ignored.
				strip.DockAlignment = DockStyle.Fill;
				Assert.Equal(DockStyle.Left, strip.DockAlignment);
			}
		}

		[Fact]
		public void CollectionTakesOnlyTabItems()
		{
			TabStrip strip = new TabStrip();
			ArgumentException e = Assert.Throws<ArgumentException>(() => strip.TabCollection.Add(new Label()));
			Assert.Equal("Only TabItem objects can be added to the tab collection.", e.Message);
			// Selecting index 0 in an empty collection throws instead of clamping.
			Assert.Throws<ArgumentOutOfRangeException>(() => strip.TabCollection.SelectedIndex = 0);
		}

		[Fact]
		public void TabDraggedOntoAnotherStripOfMultiTabStripControlMovesThere()
		{
			MultiTabStripControl multi = new MultiTabStripControl();
			multi.Bounds = new Rectangle(0, 0, 250, 150);
			foreach (TabStrip side in new[] { multi.LeftTabStrip, multi.RightTabStrip, multi.BottomTabStrip, multi.TopTabStrip })
			{
				side.Style = TabStripStyle.VS2005;
				// Labels come from the DockStyle name, for example "Top 1".
				side.AddTab(side.DockAlignment + " 1");
				side.AddTab(side.DockAlignment + " 2");
				side.SelectedIndex = 0;
				// Painted before the control is shown (Mono paints a strip not yet placed, 1 px long):
				// the tabs' hit regions must outlive that paint.
				side.Refresh();
			}
			using (Form form = Show(multi, new Size(260, 160)))
			{
				Assert.Equal(DockStyle.Left, multi.LeftTabStrip.Dock);
				Assert.Equal(DockStyle.Right, multi.RightTabStrip.Dock);
				Assert.Equal(DockStyle.Bottom, multi.BottomTabStrip.Dock);
				Assert.Equal(DockStyle.Top, multi.TopTabStrip.Dock);
				Assert.Equal(0, multi.TopTabStrip.Top);
				Assert.Equal(multi.ClientSize.Height, multi.BottomTabStrip.Bottom);
				Assert.Same(multi, multi.LeftTabStrip.Parent);

				// Dragging a tab out of its strip reports Begin, then End where it is dropped.
				TabStrip top = multi.TopTabStrip;
				List<TrackTabItemEventArgs> track = new List<TrackTabItemEventArgs>();
				top.TrackTabItem += delegate(object sender, TrackTabItemEventArgs e) { track.Add(e); };
				TabItem dragged = top.TabCollection[1];
				// The drop point is taken from the bottom strip, then converted through screen
				// coordinates into the top strip's client coordinates, which its mouse handlers
				// expect.
				Point drop = top.PointToClient(multi.BottomTabStrip.PointToScreen(new Point(100, 5)));
				// These strips are plain TabStrips, not the Strip subclass, so their protected
				// handlers are reached through reflection.
				Mouse(top, "OnMouseDown", Center(dragged.TabItemRect));
				Mouse(top, "OnMouseMove", drop);
				Mouse(top, "OnMouseUp", drop);

				Assert.Equal(2, track.Count);
				Assert.Equal(TrackTabItemState.Begin, track[0].TrackState);
				Assert.Equal(TrackTabItemState.End, track[1].TrackState);
				Assert.Same(dragged, track[1].TrackedTabItem);
				// MousePosition is reported in the top strip's coordinates, so it is converted
				// before being checked against the bottom strip's bounds.
				Point onMulti = multi.PointToClient(top.PointToScreen(track[1].MousePosition));
				Assert.True(multi.BottomTabStrip.Bounds.Contains(onMulti));

				// Moving it there: the source strip lets the item go and selects its next tab.
				Assert.Same(dragged, top.SelectedTabItem);
				// The track event only reports the drag. The test makes the move itself.
				top.TabCollection.Remove(dragged);
				multi.BottomTabStrip.AddTab(dragged.Label);
				// After the selected second tab is removed, the remaining "Top 1" becomes
				// selected.
				Assert.Equal("Top 1", top.SelectedTabItem.Label);
				Assert.Equal(new[] { "Bottom 1", "Bottom 2", "Top 2" }, Labels(multi.BottomTabStrip));
			}
		}

		static void Mouse(TabStrip strip, string handler, Point p)
		{
			// The parameter types pick the overload that takes MouseEventArgs.
			typeof(TabStrip).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
				.Invoke(strip, new object[] { new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0) });
		}

		static string[] Labels(TabStrip strip)
		{
			List<string> labels = new List<string>();
			foreach (TabItem item in strip.TabCollection)
				labels.Add(item.Label);
			return labels.ToArray();
		}

		[Fact]
		public void TabControlExShowsTheSelectedTabsControl()
		{
			TestLicense.Grant();
			TabControlEx tabs = new TabControlEx();
			tabs.Bounds = new Rectangle(0, 0, 240, 140);
			Panel[] pages = new Panel[3];
			for (int i = 0; i < pages.Length; i++)
			{
				pages[i] = new Panel();
				pages[i].Text = "Tab " + i;
				tabs.TabCollection.Add(new TabItem(pages[i]));
			}
			using (Form form = Show(tabs, new Size(250, 150)))
			{
				tabs.SelectedIndex = 1;
				Assert.Same(tabs, pages[0].Parent);
				Assert.Same(pages[1], tabs.ActiveControl);
				Assert.True(pages[1].Visible);
				Assert.False(pages[0].Visible);
				// Bottom is the default alignment, so the page fills the area above the strip.
				Assert.Equal(DockStyle.Bottom, tabs.TabStripAlignment);
				Assert.Equal(new Rectangle(0, 0, 240, tabs.TabStripControl.Top), pages[1].Bounds);

				tabs.TabStripAlignment = DockStyle.Top;
				Assert.Equal(0, tabs.TabStripControl.Top);
				Assert.Equal(tabs.TabStripControl.Bottom, pages[1].Top);
				Assert.Equal(140, pages[1].Bottom);
			}
		}

		// A designer host's services: the site of the designed strip.
		class DesignSite : ISite, ISelectionService
		{
			/// <summary>
			/// Minimal site: it is in design mode, has no container, and offers only the selection
			/// service, which is this object.
			/// </summary>
			readonly IComponent component;
			ICollection selected = new object[0];
			public DesignSite(IComponent component) { this.component = component; }
			public IComponent Component => component;
			public IContainer Container => null;
			public bool DesignMode => true;
			public string Name { get; set; }
			public object GetService(Type serviceType) => serviceType == typeof(ISelectionService) ? this : null;
			public ICollection GetSelectedComponents() => selected;
			public void SetSelectedComponents(ICollection components) { selected = components; SelectionChanged?.Invoke(this, EventArgs.Empty); }
			public void SetSelectedComponents(ICollection components, SelectionTypes selectionType) => SetSelectedComponents(components);
			/// <summary>
			/// ICollection has no Contains, so the selection is copied into an ArrayList to search
			/// it.
			/// </summary>
			public bool GetComponentSelected(object component) => ((IList)new ArrayList(selected)).Contains(component);
			public object PrimarySelection => null;
			public int SelectionCount => selected.Count;
			public event EventHandler SelectionChanged;
			public event EventHandler SelectionChanging;
		}

		[Fact]
		public void DesignerSelectsTheTabClickedOn()
		{
			// Saved here and restored in finally, so a design-mode setting changed during this
			// test does not carry into other tests.
			bool design = GlobalSettings.DesignMode;
			Strip strip = new Strip();
			strip.Bounds = new Rectangle(0, 0, 200, 30);
			strip.AddTab("One");
			strip.AddTab("Two");
			DesignSite site = new DesignSite(strip);
			strip.Site = site;
			using (Form form = Show(strip, new Size(200, 40)))
			using (TabStripDesigner designer = new TabStripDesigner())
			{
				try
				{
					designer.Initialize(strip);
					Point p = Center(strip.TabCollection[1].TabItemRect);
					// The point is packed with y in the high 16 bits and x in the low 16. For
					// example, (75, 15) gives 15 * 65536 + 75 = 983115.
					Message msg = Message.Create(strip.Handle, 0x0201, IntPtr.Zero, (IntPtr)((p.Y << 16) | p.X));
					object[] args = { msg };
					// The designer's WndProc is not public, so it is invoked through reflection
					// with the message boxed in an array.
					typeof(TabStripDesigner).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(designer, args);
					// The click selects the TabItem component itself, not the strip.
					Assert.Equal(new object[] { strip.TabCollection[1] }, new ArrayList(site.GetSelectedComponents()).ToArray());
				}
				finally
				{
					GlobalSettings.DesignMode = design;
				}
			}
		}
	}
}
