using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using FenvaVo.ControlBars;
using FenvaVo.ControlBars.TabbedControlBars;
using FenvaVo.Controls.TabStrip;
using FenvaVo.Shared;
using Xunit;

namespace FenvaVo.Tests
{
	public class DockingTests
	{
		static void Pump()
		{
			for (int i = 0; i < 20; i++)
				Application.DoEvents();
		}

		// Waits (pumping the timers) until the condition holds or the time is up.
		static bool WaitFor(Func<bool> condition, int milliseconds = 5000)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			while (!condition() && DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			return condition();
		}

		// The control's mouse handlers, run as the window system would call them.
		static void Mouse(Control control, string handler, MouseButtons button, Point client, int clicks = 1)
		{
			MethodInfo method = typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null);
			method.Invoke(control, new object[] { new MouseEventArgs(button, clicks, client.X, client.Y, 0) });
		}

		static Point Center(Rectangle r) => new Point(r.X + r.Width / 2, r.Y + r.Height / 2);

		// A point of the pane's caption that hits the given part (a caption button or the caption).
		static Point CaptionPoint(DockingPane pane, FenvaVo.Shared.Win32.HitTest part)
		{
			Rectangle caption = pane.CaptionRectangle;
			int y = caption.Top + caption.Height / 2;
			for (int x = caption.Right - 1; x >= caption.Left; x--)
				if (pane.HitTest(pane.PointToScreen(new Point(x, y))) == part)
					return new Point(x, y);
			throw new InvalidOperationException("no " + part + " on the caption");
		}

		static void Click(Control control, Point client, MouseButtons button = MouseButtons.Left)
		{
			Mouse(control, "OnMouseDown", button, client);
			Mouse(control, "OnMouseUp", button, client);
			Pump();
		}

		// Drags a pane by its caption along screen points, the cursor following, and drops it at the last.
		static void DragCaption(DockingPane pane, params Point[] path)
		{
			Point grab = CaptionPoint(pane, FenvaVo.Shared.Win32.HitTest.Caption);
			Cursor.Position = pane.PointToScreen(grab);
			Mouse(pane, "OnMouseDown", MouseButtons.Left, grab);
			foreach (Point screen in path)
			{
				Cursor.Position = screen;
				Mouse(pane, "OnMouseMove", MouseButtons.Left, pane.PointToClient(screen));
				Pump();
			}
			Mouse(pane, "OnMouseUp", MouseButtons.Left, pane.PointToClient(path[path.Length - 1]));
			Pump();
		}

		static void DragSplitter(SplitterControl splitter, int by)
		{
			Point from = new Point(1, 1);
			Point to = splitter.IsHorizontal ? new Point(1, 1 + by) : new Point(1 + by, 1);
			Mouse(splitter, "OnMouseDown", MouseButtons.Left, from);
			Mouse(splitter, "OnMouseMove", MouseButtons.Left, to);
			Mouse(splitter, "OnMouseUp", MouseButtons.Left, to);
			Pump();
		}

		// The splitter between the panes of a site (the last one among its controls).
		static SplitterControl SplitterBetween(DockingSite site)
		{
			SplitterControl between = null;
			foreach (Control control in site.Controls)
				if (control is SplitterControl)
					between = (SplitterControl)control;
			return between;
		}

		// The smart docking markers are shared windows; a test that showed them closes them.
		static void DisposeMarkers()
		{
			ArrayList markers = SDManager.GetInstance().Markers;
			foreach (SDMarker marker in markers)
				marker.Dispose();
			markers.Clear();
		}

		// A form with a DockManager, as a library user sets it up.
		sealed class Docked : IDisposable
		{
			public readonly Form Form = new Form();
			public readonly DockManager Manager;

			public Docked()
			{
				TestLicense.Grant();
				Form.StartPosition = FormStartPosition.Manual;
				Form.Location = new Point(10, 10);
				Form.ClientSize = new Size(800, 600);
				Manager = new DockManager(Form);
				Form.Show();
				Pump();
			}

			public DockingPane Dock(string name, DockEdge edge)
			{
				DockingPane pane = Manager.DockControl(new TextBox { Name = name, Multiline = true }, edge, name);
				Pump();
				return pane;
			}

			public DockingPane Pane(string name) => new DockingPane(new TextBox { Name = name, Multiline = true }, name);

			public Rectangle Screen(Control control) => control.Parent.RectangleToScreen(control.Bounds);

			public void Dispose()
			{
				if (Manager.TrackingMode)
					Manager.EndTracking(true);
				ArrayList panes = Manager.DockingPanes;
				Manager.Dispose();
				Form.Dispose();
				foreach (DockingPane pane in panes)
					pane.Dispose();
				Pump();
			}
		}

		[Fact]
		public void PanesDockAtTheEdgesSplitAndTabTogether()
		{
			using (Docked d = new Docked())
			{
				DockingPane left = d.Dock("left", DockEdge.Left);
				DockingPane top = d.Dock("top", DockEdge.Top);
				DockingPane right = d.Dock("right", DockEdge.Right);
				DockingPane bottom = d.Dock("bottom", DockEdge.Bottom);
				Rectangle client = d.Form.RectangleToScreen(d.Form.ClientRectangle);
				Assert.Equal(client.Left, d.Screen(left).Left);
				Assert.Equal(client.Right, d.Screen(right).Right);
				Assert.Equal(client.Top, d.Screen(top).Top);
				Assert.Equal(client.Bottom, d.Screen(bottom).Bottom);
				// Each later pane docks inside the earlier ones.
				Assert.True(d.Screen(top).Left >= d.Screen(left).Right);
				Assert.True(d.Screen(bottom).Right <= d.Screen(right).Left);
				Assert.Equal(4, d.Manager.DockingSites.Count);
				Assert.All(new[] { left, top, right, bottom }, p => Assert.Equal(DockingPaneState.Docked, p.State));

				// A pane docked below another splits its place.
				DockingPane below = d.Pane("below");
				Assert.True(d.Manager.DockPane(below, left, DockStyle.Bottom));
				Pump();
				Assert.Same(left.Parent, below.Parent);
				Assert.Equal(left.Left, below.Left);
				Assert.Equal(left.Bottom + SplitterControl.SplitterSize, below.Top);

				// A pane docked into another becomes its tab.
				DockingPane tab = d.Pane("tab");
				Assert.True(d.Manager.DockPane(tab, below, DockStyle.Fill));
				Pump();
				TabbedGroup group = below.ParentGroup;
				Assert.NotNull(group);
				Assert.Same(group, tab.ParentGroup);
				Assert.Equal(new[] { "below", "tab" }, new[] { group.TabCollection[0].Label, group.TabCollection[1].Label });
				Assert.Same(tab, group.SelectedPane);
				Assert.Equal(DockingPaneState.Tabbed, tab.State);
				Assert.Equal(DockingPaneState.Docked, below.LayoutPane.State);
			}
		}

		[Fact]
		public void FloatedPaneIsDraggedBackOntoADockingMarker()
		{
			using (Docked d = new Docked())
			{
				try
				{
					d.Dock("left", DockEdge.Left);
					DockingPane pane = d.Dock("moving", DockEdge.Right);
					// A double click on the caption floats the pane.
					Mouse(pane, "OnMouseDoubleClick", MouseButtons.Left, CaptionPoint(pane, FenvaVo.Shared.Win32.HitTest.Caption), 2);
					Pump();
					Assert.Equal(DockingPaneState.Floating, pane.State);
					MiniFrame frame = Assert.IsType<MiniFrame>(pane.FindForm());
					Assert.Single(d.Manager.DockingSites);

					// Dragged over the form, the markers show; dropped on the bottom one, it docks there.
					SDMarker marker = SDManager.GetInstance().GetMarker(SDMarkerType.OuterBottom);
					Point overForm = d.Form.PointToScreen(new Point(500, 300));
					Point markerPoint = Point.Empty;
					Point grab = CaptionPoint(pane, FenvaVo.Shared.Win32.HitTest.Caption);
					Cursor.Position = pane.PointToScreen(grab);
					// With no drop pending, the frame follows the mouse.
					Point frameAt = frame.Location + (Size)overForm - (Size)pane.PointToScreen(grab);
					Mouse(pane, "OnMouseDown", MouseButtons.Left, grab);
					Cursor.Position = overForm;
					Mouse(pane, "OnMouseMove", MouseButtons.Left, pane.PointToClient(overForm));
					Pump();
					Assert.True(d.Manager.TrackingMode);
					Assert.True(marker.Visible);
					Assert.Equal(frameAt, frame.Location);
					markerPoint = Center(marker.Bounds);
					Cursor.Position = markerPoint;
					Mouse(pane, "OnMouseMove", MouseButtons.Left, pane.PointToClient(markerPoint));
					Pump();
					Assert.Equal(SDMarkerState.Highlighted, marker.MarkerState);
					// The place marker previews where the pane docks.
					Rectangle place = Rectangle.Empty;
					foreach (Form form in Application.OpenForms)
						if (form is SDPlaceMarkerForm && form.Visible)
							place = form.Bounds;
					Mouse(pane, "OnMouseUp", MouseButtons.Left, pane.PointToClient(markerPoint));
					Pump();

					Assert.False(d.Manager.TrackingMode);
					Assert.Equal(DockingPaneState.Docked, pane.State);
					Assert.Equal(DockEdge.Bottom, pane.DockEdge);
					Assert.True(frame.IsDisposed);
					Assert.Empty(d.Manager.FloatingFrames);
					Assert.False(marker.Visible);
					// The outer bottom marker docks outside the panes already docked: along the whole bottom.
					Assert.Equal(d.Form.ClientSize.Width, pane.Width);
					Assert.Equal(d.Screen(pane).Left, place.Left);
					Assert.Equal(d.Screen(pane).Right, place.Right);
					Assert.Equal(d.Screen(pane).Bottom, place.Bottom);
				}
				finally
				{
					DisposeMarkers();
				}
			}
		}

		[Fact]
		public void DockedPaneDraggedByItsCaptionFloatsUnderThePointer()
		{
			using (Docked d = new Docked())
			{
				try
				{
					DockingPane pane = d.Dock("moving", DockEdge.Right);
					Point grab = CaptionPoint(pane, FenvaVo.Shared.Win32.HitTest.Caption);
					Point docked = pane.PointToScreen(Point.Empty);
					Point[] path = { pane.PointToScreen(grab + new Size(6, 0)), d.Form.PointToScreen(new Point(300, 450)), d.Form.PointToScreen(new Point(200, 500)) };
					Point[] frameAt = new Point[path.Length];
					Cursor.Position = pane.PointToScreen(grab);
					Mouse(pane, "OnMouseDown", MouseButtons.Left, grab);
					// Under X the pane moved into its floating frame is told the mouse at the wrong place (here: relative to its
					// docked place); the frame follows the pointer.
					// No pumping until the drop: the capture the pane loses in its frame, told later, would cancel the drag
					// with no button really down.
					for (int i = 0; i < path.Length; i++)
					{
						Cursor.Position = path[i];
						Mouse(pane, "OnMouseMove", MouseButtons.Left, path[i] - (Size)docked);
						frameAt[i] = pane.FindForm().Location;
					}
					Assert.Equal(frameAt[1] + (Size)path[2] - (Size)path[1], frameAt[2]);
					Mouse(pane, "OnMouseUp", MouseButtons.Left, path[2] - (Size)docked);
					Pump();

					Assert.Equal(DockingPaneState.Floating, pane.State);
					Form frame = pane.FindForm();
					Assert.Equal(frameAt[2], frame.Location);
					Assert.True(frame.Bounds.Contains(path[2]));
				}
				finally
				{
					DisposeMarkers();
				}
			}
		}

		[Fact]
		public void SplitterDragsResizeTheDockedPanes()
		{
			using (Docked d = new Docked())
			{
				DockingPane left = d.Dock("left", DockEdge.Left);
				DockingPane below = d.Pane("below");
				d.Manager.DockPane(below, left, DockStyle.Bottom);
				Pump();
				DockingSite site = (DockingSite)left.Parent;
				int width = site.Width;
				DragSplitter(site.Splitter, 50);
				Assert.Equal(width + 50, site.Width);
				Assert.Equal(width + 50, left.Width);
				Assert.Equal(site.Right, site.Splitter.Left);

				SplitterControl between = SplitterBetween(site);
				Assert.NotNull(between);
				int leftHeight = left.Height, belowHeight = below.Height;
				DragSplitter(between, 40);
				Assert.Equal(leftHeight + 40, left.Height);
				Assert.Equal(belowHeight - 40, below.Height);
				Assert.Equal(left.Bottom, between.Top);
			}
		}

		[Fact]
		public void SplitterDragsStopAtTheLimits()
		{
			using (Docked d = new Docked())
			{
				DockingPane left = d.Dock("left", DockEdge.Left);
				DockingPane below = d.Pane("below");
				d.Manager.DockPane(below, left, DockStyle.Bottom);
				Pump();
				DockingSite site = (DockingSite)left.Parent;
				// The site grows until the inner area is left with its smallest width ...
				DragSplitter(site.Splitter, 2000);
				Assert.Equal(DockingSite.MinimumThickness, d.Manager.InnerDockingBounds.Width);
				// ... and shrinks to its own smallest width.
				DragSplitter(site.Splitter, -2000);
				Assert.Equal(DockingSite.MinimumThickness, site.Width);

				SplitterControl between = SplitterBetween(site);
				DragSplitter(between, 2000);
				Assert.Equal(DockingTable.MinimumItemSize, below.Height);
				DragSplitter(between, -2000);
				Assert.Equal(DockingTable.MinimumItemSize, left.Height);
				Assert.Equal(site.ClientSize.Height, left.Height + SplitterControl.SplitterSize + below.Height);
			}
		}

		[Fact]
		public void DockTargetFollowsThePoint()
		{
			using (Docked d = new Docked())
			{
				DockingPane left = d.Dock("left", DockEdge.Left);
				DockingPane bottom = d.Dock("bottom", DockEdge.Bottom);
				DockingPane moving = d.Pane("moving");
				d.Manager.FloatPane(moving, new Rectangle(d.Form.PointToScreen(new Point(300, 40)), new Size(150, 100)));
				Pump();
				Form frame = moving.FindForm();
				Rectangle outer = d.Form.RectangleToScreen(d.Manager.OuterDockingBounds);
				Rectangle dragged = new Rectangle(outer.Left + 300, outer.Top + 50, 500, 100);

				DockInfo At(Point screen)
				{
					Cursor.Position = screen;
					DockInfo info = null;
					d.Manager.CalcExpectedDockedRect(ref info, dragged, frame, frame.PointToClient(screen));
					return info;
				}

				// Near an edge of the docking area: the outer edge, at most half of the area.
				DockInfo info = At(new Point(outer.Left + 5, outer.Top + outer.Height / 2));
				Assert.True(info.m_shouldDock && info.m_outerEdge);
				Assert.Equal(DockStyle.Left, info.m_dockStyle);
				Assert.Equal(new Rectangle(outer.Left, outer.Top, outer.Width / 2, outer.Height), info.m_rectDock);

				// Over a pane's caption: a tab of that pane.
				Rectangle bottomRect = d.Screen(bottom);
				info = At(bottom.PointToScreen(new Point(bottom.Width / 2, bottom.CaptionRectangle.Top + 4)));
				Assert.True(info.m_shouldDock && info.m_dockToTab && !info.m_outerEdge);
				Assert.Same(bottom, info.m_targetControl);
				Assert.Equal(bottomRect, info.m_rectDock);

				// Near a pane's side: beside that pane, at most half of it.
				Rectangle leftRect = d.Screen(left);
				info = At(new Point(leftRect.Right - 10, leftRect.Top + leftRect.Height / 2));
				Assert.True(info.m_shouldDock && !info.m_dockToTab && !info.m_outerEdge);
				Assert.Same(left, info.m_targetControl);
				Assert.Equal(DockStyle.Right, info.m_dockStyle);
				Assert.Equal(new Rectangle(leftRect.Left + leftRect.Width / 2, leftRect.Top, leftRect.Width / 2, leftRect.Height), info.m_rectDock);

				// Near the edge of the area the panes leave: that edge, inside the docked panes.
				Rectangle inner = d.Form.RectangleToScreen(d.Manager.InnerDockingBounds);
				info = At(new Point(inner.Left + 5, inner.Top + 150));
				Assert.True(info.m_shouldDock && !info.m_outerEdge);
				Assert.Null(info.m_targetControl);
				Assert.Equal(DockStyle.Left, info.m_dockStyle);

				// Anywhere else: no docking, the pane floats where it was dragged.
				info = At(new Point(inner.Left + inner.Width / 2, inner.Top + inner.Height / 2));
				Assert.False(info.m_shouldDock);
				Assert.Equal(dragged, info.m_rectDock);
			}
		}

		[Fact]
		public void CaptionCloseButtonClosesThePaneUnlessTheHandlerCancels()
		{
			using (Docked d = new Docked())
			{
				DockingPane pane = d.Dock("output", DockEdge.Bottom);
				ArrayList events = new ArrayList();
				bool cancel = true;
				d.Manager.CloseDockingPane += delegate(object sender, CloseDockingPaneEventArgs e)
				{
					events.Add("closing " + e.Pane.Text);
					e.Cancel = cancel;
				};
				d.Manager.DockingPaneClosed += delegate(object sender, DockingPaneClosedEventArgs e) { events.Add("closed " + e.Pane.Text); };

				Click(pane, CaptionPoint(pane, DockingPane.CloseButton));
				Assert.Equal(new[] { "closing output" }, events.ToArray());
				Assert.Equal(DockingPaneState.Docked, pane.State);
				Assert.True(pane.Visible);

				cancel = false;
				Click(pane, CaptionPoint(pane, DockingPane.CloseButton));
				Assert.Equal(new[] { "closing output", "closing output", "closed output" }, events.ToArray());
				Assert.Equal(DockingPaneState.Closed, pane.State);
				Assert.Null(pane.Parent);
				Assert.Empty(d.Manager.DockingSites);

				// Shown again, it docks where it was.
				pane.Show();
				Pump();
				Assert.Equal(DockingPaneState.Docked, pane.State);
				Assert.Equal(DockEdge.Bottom, pane.DockEdge);
			}
		}

		[Fact]
		public void PinnedOffPaneSlidesOutOnHoverAndBack()
		{
			using (Docked d = new Docked())
			{
				TextBox document = new TextBox { Multiline = true, Dock = DockStyle.Fill };
				d.Form.Controls.Add(document);
				DockingPane pane = d.Dock("toolbox", DockEdge.Left);
				Click(pane, CaptionPoint(pane, DockingPane.PinButton));
				Assert.Equal(DockingPaneState.AutoHide, pane.State);
				Assert.Empty(d.Manager.DockingSites);
				AutoHidePanel panel = d.Manager.GetAutoHidePanel(DockEdge.Left);
				AutoHideButton button = pane.RelatedAutoHideButton;
				Assert.True(panel.Visible);
				Assert.Same(panel, button.Parent);
				Assert.Same(pane, button.RelatedDockingPane);
				// It slides away behind the panel.
				Assert.True(WaitFor(() => !pane.Visible));

				// The mouse rests on the button: the pane slides out beside the panel.
				Cursor.Position = panel.PointToScreen(Center(button.Bounds));
				Mouse(button, "OnMouseEnter", MouseButtons.None, Point.Empty);
				Assert.True(WaitFor(() => pane.Visible && pane.Left >= panel.Right));
				Assert.Same(pane, d.Manager.CurrentRolledOutBar);

				// The mouse leaves for the document: it slides back behind the panel.
				document.Focus();
				Cursor.Position = d.Form.PointToScreen(new Point(700, 500));
				typeof(Control).GetMethod("OnMouseLeave", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, new object[] { EventArgs.Empty });
				Assert.True(WaitFor(() => !pane.Visible));
				Assert.True(pane.Right <= panel.Left);

				// The pin docks it again.
				d.Manager.SetAutoHide(pane, false);
				Pump();
				Assert.Equal(DockingPaneState.Docked, pane.State);
				Assert.False(panel.Visible);
				Assert.Null(pane.RelatedAutoHideButton);
			}
		}

		[Fact]
		public void AutoHiddenTabGroupGetsAButtonPerTabAndComesBackTabbed()
		{
			using (Docked d = new Docked())
			{
				DockingPane first = d.Dock("first", DockEdge.Right);
				DockingPane second = d.Pane("second");
				DockingPane third = d.Pane("third");
				d.Manager.DockPane(second, first, DockStyle.Fill);
				d.Manager.DockPane(third, first, DockStyle.Fill);
				Pump();
				DockingPane holder = first.LayoutPane;

				Assert.True(d.Manager.SetAutoHide(second, true));
				Pump();
				AutoHidePanel panel = d.Manager.GetAutoHidePanel(DockEdge.Right);
				ArrayList buttons = panel.AutoHideButtons;
				Assert.Equal(3, buttons.Count);
				Assert.Equal(new object[] { first, second, third }, new[] { ((AutoHideButton)buttons[0]).RelatedDockingPane, ((AutoHideButton)buttons[1]).RelatedDockingPane, ((AutoHideButton)buttons[2]).RelatedDockingPane });
				Assert.Equal(new[] { true, false, false }, new[] { ((AutoHideButton)buttons[0]).FirstInGroup, ((AutoHideButton)buttons[1]).FirstInGroup, ((AutoHideButton)buttons[2]).FirstInGroup });
				Assert.Equal(new[] { false, false, true }, new[] { ((AutoHideButton)buttons[0]).LastInGroup, ((AutoHideButton)buttons[1]).LastInGroup, ((AutoHideButton)buttons[2]).LastInGroup });
				Assert.All(new[] { first, second, third }, p => Assert.Equal(DockingPaneState.AutoHide, p.State));
				Assert.True(holder.IsDisposed);

				// Docking any of them docks the whole group again, that pane selected.
				Assert.True(d.Manager.SetAutoHide(second, false));
				Pump();
				TabbedGroup group = first.ParentGroup;
				Assert.NotNull(group);
				Assert.Equal(new object[] { first, second, third }, group.Panes.ToArray());
				Assert.Same(second, group.SelectedPane);
				Assert.Empty(panel.AutoHideButtons);
				Assert.False(panel.Visible);
				Assert.Equal(DockEdge.Right, first.LayoutPane.DockEdge);
			}
		}

		[Fact]
		public void MdiChildrenShowAsTabsWhoseCloseButtonAndMenuRaiseEvents()
		{
			TestLicense.Grant();
			Form form = new Form();
			MdiTabsOptions options = new MdiTabsOptions();
			ArrayList documents = new ArrayList();
			DockManager manager = null;
			try
			{
				form.IsMdiContainer = true;
				form.StartPosition = FormStartPosition.Manual;
				form.Location = new Point(10, 10);
				form.ClientSize = new Size(800, 600);
				options.EnableTabCloseButton = true;
				options.ShowDefaultContextMenu = false;
				options.ParentForm = form;
				for (int i = 0; i < 3; i++)
				{
					// Doc0 opens before the form is shown: under Mono it gets its window on a click.
					if (i == 1)
						form.Show();
					Form document = new Form();
					document.Text = "Doc" + i;
					document.MdiParent = form;
					document.Show();
					documents.Add(document);
				}
				Pump();

				MDIClientArea area = null;
				foreach (Control control in form.Controls)
					if (control is MDIClientArea)
						area = (MDIClientArea)control;
				Assert.NotNull(area);
				MDIContainer container = area.ActiveContainer;
				Assert.Equal(3, container.TabbedDocuments.Count);
				Assert.Equal("Doc1", container.TabbedDocuments[1].Label);
				TabStrip strip = container.TabStripControl;
				Assert.True(strip.Visible);

				// The document opened last has the selected tab; a click on another tab selects that.
				Assert.Same(container.TabbedDocuments[2], strip.SelectedTabItem);
				Click(strip, Center(container.TabbedDocuments[0].TabItemRect));
				Assert.Same(container.TabbedDocuments[0], strip.SelectedTabItem);
				// and shows that document, over the area beside the strip.
				Pump();
				Form shown = (Form)documents[0];
				Assert.Same(shown, form.ActiveMdiChild);
				Assert.True(shown.Visible);
				Assert.Equal(form.RectangleToScreen(shown.Parent.Bounds), container.RectangleToScreen(new Rectangle(0, strip.Height, container.Width, container.Height - strip.Height)));
				// A pane docked beside them, on a site of its own, leaves the document over the area.
				manager = new DockManager(form);
				manager.DockControl(new TextBox(), DockEdge.Right, "pane");
				Pump();
				Assert.True(form.Controls.GetChildIndex(shown.Parent) < form.Controls.GetChildIndex(area));

				// A right click on a tab raises MdiTabContextMenu; handled, no menu of its own.
				MdiTabsContextMenuEventArgs menu = null;
				options.MdiTabContextMenu += delegate(object sender, MdiTabsContextMenuEventArgs e)
				{
					menu = e;
					e.Handled = true;
				};
				Point tab = Center(container.TabbedDocuments[1].TabItemRect);
				Click(strip, tab, MouseButtons.Right);
				Assert.True(menu != null, "no MdiTabContextMenu");
				Assert.Same(container, menu.Container);
				Assert.Equal(strip.PointToScreen(tab), menu.Location);
				Assert.Null(Toolbar.m_currentOpenedPopupMenu);

				// The close button of a tab closes its document. (CloseTab closes MdiChildForm documents;
				// these plain forms stay, and so do their tabs.)
				ArrayList events = new ArrayList();
				container.MdiTabClosing += delegate(object sender, MdiTabCloseEventArgs e) { events.Add("closing " + e.TabItem.Label); };
				container.MdiTabClosed += delegate(object sender, MdiTabCloseEventArgs e) { events.Add("closed " + e.TabItem.Label); };
				Click(strip, Center(container.TabbedDocuments[2].CloseButton.Bounds));
				Assert.Equal(new[] { "closing Doc2", "closed Doc2" }, events.ToArray());
				// The strip's close button closes the selected one (the right click selected Doc1).
				Click(strip, Center(strip.CommandPanel.FindButton(TabStripCommand.Close).Bounds));
				Assert.Equal(new[] { "closing Doc2", "closed Doc2", "closing Doc1", "closed Doc1" }, events.ToArray());

				// The form disposes the documents with their MdiClient; the selected one's tab goes
				// and no other is selected (its document is not shown while being disposed).
				form.Dispose();
				Assert.Empty(container.TabbedDocuments);
			}
			finally
			{
				foreach (Form document in documents)
					document.Dispose();
				if (manager != null)
					manager.Dispose();
				options.Dispose();
				form.Dispose();
				Pump();
			}
		}

		// A tab group added to the MDI area becomes the active one.
		[Fact]
		public void AddedMdiTabGroupBecomesActive()
		{
			TestLicense.Grant();
			Form form = new Form();
			MdiTabsOptions options = new MdiTabsOptions();
			try
			{
				form.IsMdiContainer = true;
				form.ClientSize = new Size(800, 600);
				options.ParentForm = form;
				form.Show();
				Pump();
				MDIClientArea area = form.Controls.OfType<MDIClientArea>().Single();
				MDIContainer first = area.ActiveContainer;
				Assert.NotNull(first);

				MDIContainer added = area.AddMDIContainer();
				Assert.Same(added, area.ActiveContainer);
				Assert.False(first.Active);
			}
			finally
			{
				options.Dispose();
				form.Dispose();
				Pump();
			}
		}

		[Fact]
		public void SavedLayoutIsRestored()
		{
			using (Docked d = new Docked())
			{
				DockingPane left = d.Dock("left", DockEdge.Left);
				DockingPane tab = d.Pane("tab");
				d.Manager.DockPane(tab, left, DockStyle.Fill);
				DockingPane bottom = d.Dock("bottom", DockEdge.Bottom);
				DockingPane floating = d.Pane("floating");
				d.Manager.FloatPane(floating, new Rectangle(300, 200, 220, 160));
				DockingPane hidden = d.Dock("hidden", DockEdge.Right);
				d.Manager.SetAutoHide(hidden, true);
				DockingPane closed = d.Dock("closed", DockEdge.Top);
				closed.Close();
				((DockingSite)left.LayoutPane.Parent).Thickness = 260;
				Pump();
				Rectangle frameBounds = floating.FindForm().Bounds;

				MemoryStream state = new MemoryStream();
				d.Manager.SaveState(state);

				// Everything moves elsewhere ...
				d.Manager.DockPane(floating, DockEdge.Top);
				d.Manager.SetAutoHide(hidden, false);
				closed.Show();
				d.Manager.FloatPane(bottom);
				d.Manager.DockPane(tab, DockEdge.Right);
				Pump();

				// ... and comes back.
				state.Position = 0;
				d.Manager.LoadState(state);
				Pump();
				Assert.Equal(DockingPaneState.Docked, left.LayoutPane.State);
				Assert.Same(left.ParentGroup, tab.ParentGroup);
				Assert.NotNull(tab.ParentGroup);
				DockingSite leftSite = (DockingSite)left.LayoutPane.Parent;
				Assert.Equal(DockEdge.Left, leftSite.Edge);
				Assert.Equal(260, leftSite.Width);
				Assert.Equal(DockingPaneState.Docked, bottom.State);
				Assert.Equal(DockEdge.Bottom, ((DockingSite)bottom.Parent).Edge);
				Assert.Equal(DockingPaneState.Floating, floating.State);
				Assert.Equal(frameBounds, floating.FindForm().Bounds);
				Assert.Equal(DockingPaneState.AutoHide, hidden.State);
				Assert.Same(d.Manager.GetAutoHidePanel(DockEdge.Right), hidden.RelatedAutoHideButton.Parent);
				Assert.Equal(DockingPaneState.Closed, closed.State);
				Assert.Null(closed.Parent);
				Assert.Equal(2, d.Manager.DockingSites.Count);
				Assert.Single(d.Manager.FloatingFrames);
			}
		}

		[Fact]
		public void LoadStateRefusesALayoutOfPanesTheFormLacksUnlessSilent()
		{
			MemoryStream state = new MemoryStream();
			using (Docked saved = new Docked())
			{
				saved.Dock("kept", DockEdge.Right);
				saved.Dock("missing", DockEdge.Bottom);
				saved.Manager.SaveState(state);
			}
			using (Docked d = new Docked())
			{
				DockingPane kept = d.Dock("kept", DockEdge.Left);
				state.Position = 0;
				Assert.Throws<SerializationException>(() => d.Manager.LoadState(state));
				Pump();
				// What fits is restored all the same.
				Assert.Equal(DockEdge.Right, ((DockingSite)kept.Parent).Edge);

				bool silent = DockManager.LoadStateSilentMode;
				DockManager.LoadStateSilentMode = true;
				try
				{
					d.Manager.DockPane(kept, DockEdge.Top);
					state.Position = 0;
					d.Manager.LoadState(state);
					Pump();
					Assert.True(DockManager.ThrowWrongStateException);
					Assert.Equal(DockEdge.Right, ((DockingSite)kept.Parent).Edge);
				}
				finally
				{
					DockManager.LoadStateSilentMode = silent;
				}
			}
		}

		[Fact]
		public void ChildPercentIsItsShareOfTheTableLessTheSplitters()
		{
			using (DockingPane a = new DockingPane(), b = new DockingPane(), c = new DockingPane())
			{
				DockingTable table = new DockingTable(null, true);
				DockingCell[] cells = { new DockingCell(null, a), new DockingCell(null, b), new DockingCell(null, c) };
				for (int i = 0; i < cells.Length; i++)
					table.Insert(-1, cells[i]);
				// Three equal shares of 408 less two splitters.
				table.Resize(new Rectangle(0, 0, 100, 408));
				Assert.Equal(new[] { 133, 133, 134 }, new[] { cells[0].Height, cells[1].Height, cells[2].Height });
				Assert.Equal(cells[0].Top + cells[0].Height + SplitterControl.SplitterSize, cells[1].Top);
				cells[0].Height = 100;
				cells[0].CalcPercent();
				Assert.Equal(25, cells[0].Percent, 6);
				table.Dispose();
			}
		}
	}
}
