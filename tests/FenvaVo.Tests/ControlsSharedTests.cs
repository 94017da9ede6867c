/*
 * Tests for the library's shared controls. Each test builds a control, drives it and asserts on
 * its state, its events or the pixels it paints. Mouse, key and paint input goes straight into the
 * protected Control handlers through reflection, so most tests need no shown window. Timer-driven
 * behavior, such as alert animation and auto-close, runs by pumping the message loop for a bounded
 * time. Some tests touch process-wide singletons (the message filter, the global notifier, the
 * current visual manager) and restore what they change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Soap;
using System.Windows.Forms;
using FenvaVo.Controls.Shared;
using FenvaVo.Localization;
using FenvaVo.Shared;
using FenvaVo.Visualization;
using Xunit;

namespace FenvaVo.Tests
{
	public class ControlsSharedTests
	{
		// The protected Control handlers (OnMouseDown, OnKeyDown, OnPaint, ...), called as the window
		// system would.
		static void Raise(Control control, string handler, EventArgs e)
		{
			// The overload is looked up by the argument's exact runtime type, so the args object
			// must be of the type the handler declares (MouseEventArgs for OnMouseDown,
			// PaintEventArgs for OnPaint).
			typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null)
				.Invoke(control, new object[] { e });
		}

		static Point Center(ICommandObject obj)
		{
			Rectangle r = obj.Bounds;
			// Integer division rounds down: Rectangle(2, 2, 23, 22) gives (2 + 11, 2 + 11) = (13,
			// 13), which is inside the rectangle.
			return new Point(r.Left + r.Width / 2, r.Top + r.Height / 2);
		}

		static void Move(Control c, Point p) { Raise(c, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0)); }
		static void Down(Control c, Point p) { Raise(c, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0)); }
		static void Up(Control c, Point p) { Raise(c, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0)); }
		/// <summary>
		/// The pointer moves before pressing, as a real mouse would, so hover state is set up
		/// before the press and release.
		/// </summary>
		static void Click(Control c, Point p) { Move(c, p); Down(c, p); Up(c, p); }

		static ICommandObject Item(CommandPanel panel, int index) { return (ICommandObject)panel.ItemCollection[index]; }

		/// <summary>
		/// IDs start at 1, so a button's ID is its index plus one. Bounds are only valid after
		/// AdjustLayout.
		/// </summary>
		static CommandPanel PanelWithButtons(int count, Size size)
		{
			CommandPanel panel = new CommandPanel { Size = size };
			for (int i = 1; i <= count; i++)
				panel.ItemCollection.Add(new CommandButton { ID = i });
			panel.AdjustLayout();
			return panel;
		}

		/// <summary>
		/// The condition is checked before each pump, so a condition that is already true returns
		/// at once, and one that is always false waits the full time. DoEvents lets Windows Forms
		/// timers tick on this thread, and the 10 ms sleep keeps the loop from spinning.
		/// </summary>
		static void Pump(Func<bool> done, int milliseconds)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			while (!done() && DateTime.Now < end)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
		}

		// The command panel lays its buttons out in rows, highlights the one under the mouse and
		// executes the clicked one.
		[Fact]
		public void CommandPanelLaysOutHighlightsAndExecutesTheClickedButton()
		{
			CommandPanel panel = new CommandPanel { Size = new Size(100, 60), ObjectAreaPadding = new Padding(2) };
			for (int i = 1; i <= 5; i++)
				panel.ItemCollection.Add(new CommandButton { ID = i });
			panel.AdjustLayout();
			// 23x22 buttons from x = 2; the fifth would end at 117, past 98, so it starts the next row.
			Assert.Equal(new Rectangle(2, 2, 23, 22), Item(panel, 0).Bounds);
			// The fourth button is at 2 + 3 × 23 = 71 and ends at 94, which is still inside 98.
			Assert.Equal(new Rectangle(71, 2, 23, 22), Item(panel, 3).Bounds);
			// The second row starts at 2 + 22 = 24, right under the first.
			Assert.Equal(new Rectangle(2, 24, 23, 22), Item(panel, 4).Bounds);

			ExecuteCommandEventArgs executed = null;
			panel.ExecuteCommand += (s, e) => executed = e;
			Point second = Center(Item(panel, 1));
			Move(panel, second);
			Assert.True(Item(panel, 1).Highlighted);
			Assert.Same(Item(panel, 1), panel.HighlightedObject);
			Down(panel, second);
			Assert.True(Item(panel, 1).Pressed);
			Up(panel, second);
			Assert.False(Item(panel, 1).Pressed);
			// The button at index 1 has ID 2.
			Assert.Equal(2, executed.CommandID);
			Assert.Same(panel, executed.ParentPanel);
			Assert.Same(Item(panel, 1), executed.CommandObject);

			// (90, 50) lies below the second row, which ends at 46, so no button is under it and
			// the highlight is cleared.
			Move(panel, new Point(90, 50));
			Assert.Null(panel.HighlightedObject);
			Assert.False(Item(panel, 1).Highlighted);
		}

		[Fact]
		public void HighlightModeDecidesWhatHoverAndPressHighlight()
		{
			CommandPanel panel = PanelWithButtons(2, new Size(100, 30));
			// In this mode, hovering leaves the button plain and only pressing highlights it.
			panel.HighlightMode = CommandPanelHighlightMode.NoHighlightOnMouseMove;
			Move(panel, Center(Item(panel, 0)));
			Assert.False(Item(panel, 0).Highlighted);
			Down(panel, Center(Item(panel, 0)));
			Assert.True(Item(panel, 0).Highlighted);

			// Only the pressed button is highlighted, and only while the mouse is over it.
			panel = PanelWithButtons(2, new Size(100, 30));
			panel.HighlightMode = CommandPanelHighlightMode.HighlightOnlyPressedObject;
			Down(panel, Center(Item(panel, 0)));
			Move(panel, Center(Item(panel, 1)));
			Assert.Null(panel.HighlightedObject);
			// Leaving the pressed button clears both its highlight and its Pressed flag. Coming
			// back without releasing restores both, so the press is remembered while the button is
			// held.
			Assert.False(Item(panel, 0).Pressed);
			Move(panel, Center(Item(panel, 0)));
			Assert.True(Item(panel, 0).Highlighted);
			Assert.True(Item(panel, 0).Pressed);
		}

		[Fact]
		public void ReleaseAwayFromThePressedButtonExecutesOnlyWhenAlwaysSelectOnMouseUp()
		{
			CommandPanel panel = PanelWithButtons(2, new Size(100, 30));
			int executed = 0;
			panel.ExecuteCommand += (s, e) => executed = e.CommandID;
			Down(panel, Center(Item(panel, 0)));
			Up(panel, Center(Item(panel, 1)));
			// Pressing one button and releasing over another executes nothing by default.
			Assert.Equal(0, executed);

			panel.AlwaysSelectOnMouseUp = true;
			// This release comes with no new press. With the flag set, the button under the
			// release point is executed, so the command ID is 2.
			Up(panel, Center(Item(panel, 1)));
			Assert.Equal(2, executed);
		}

		[Fact]
		public void DisabledButtonsAndSeparatorsAreNeitherHighlightedNorExecuted()
		{
			CommandPanel panel = PanelWithButtons(2, new Size(100, 30));
			Item(panel, 0).Enabled = false;
			Item(panel, 1).IsSeparator = true;
			int executed = 0;
			panel.ExecuteCommand += (s, e) => executed++;
			Click(panel, Center(Item(panel, 0)));
			Click(panel, Center(Item(panel, 1)));
			Assert.Equal(0, executed);
			Assert.Null(panel.HighlightedObject);
			Assert.False(Item(panel, 0).Pressed);
		}

		[Fact]
		public void KeyboardHighlightMovesByRowAndWrapsOnlyWhenCycling()
		{
			// Columns forces three buttons per row even though 200 pixels would fit more, so the
			// fourth button starts the second row at y = 22.
			CommandPanel panel = new CommandPanel { Size = new Size(200, 60), Columns = 3 };
			for (int i = 1; i <= 6; i++)
				panel.ItemCollection.Add(new CommandButton { ID = i });
			panel.AdjustLayout();
			Assert.Equal(new Point(0, 22), Item(panel, 3).Bounds.Location);

			// From no highlight, the first step lands on ID 1. With the third argument true, a
			// step moves by row: from ID 1 to ID 4, one row down in the same column.
			Assert.True(panel.HighlightNextCommandObject(true, false, false));
			Assert.Equal(1, panel.HighlightedObject.ID);
			Assert.True(panel.HighlightNextCommandObject(true, false, true));
			Assert.Equal(4, panel.HighlightedObject.ID);
			// A row step from the last row with the second argument false finds nothing. It
			// returns false and clears the highlight.
			Assert.False(panel.HighlightNextCommandObject(true, false, true));
			Assert.Null(panel.HighlightedObject);

			panel.HighlightFirstLastCommandObject(false);
			Assert.Equal(6, panel.HighlightedObject.ID);
			// With the second argument true, the step wraps from the last button (ID 6) to the
			// first (ID 1), and the old button loses its highlight.
			Assert.True(panel.HighlightNextCommandObject(true, true, false));
			Assert.Equal(1, panel.HighlightedObject.ID);
			Assert.True(Item(panel, 0).Highlighted);
			Assert.False(Item(panel, 5).Highlighted);
		}

		// In component mode the panel has no window: it works inside its container's client area.
		[Fact]
		public void ComponentPanelTakesTheMouseFromItsContainer()
		{
			Panel host = new Panel { Size = new Size(200, 100) };
			CommandPanel panel = new CommandPanel { Bounds = new Rectangle(50, 10, 100, 30) };
			panel.ParentContainer = host;
			panel.ItemCollection.Add(new CommandButton { ID = 7 });
			panel.AdjustLayout();
			Assert.True(panel.IsComponentMode);
			Assert.Same(host, panel.VisibleContainer);
			// Items are laid out in the container's coordinates, offset by the panel's location
			// (50, 10). The button covers 50..73 × 10..32, so (55, 15) hits it.
			Assert.Equal(new Rectangle(50, 10, 23, 22), Item(panel, 0).Bounds);

			int executed = 0;
			panel.ExecuteCommand += (s, e) => executed = e.CommandID;
			Click(host, new Point(55, 15));
			Assert.Equal(7, executed);
			// (5, 5) is outside the panel's bounds, so hovering there clears the highlight.
			Move(host, new Point(5, 5));
			Assert.Null(panel.HighlightedObject);

			// A command panel container routes the presses to the panels drawn inside it.
			CommandPanel outer = new CommandPanel { Size = new Size(200, 100) };
			// Moving the panel to a command panel container detaches it from the plain host. After
			// that, only the container's Route calls reach it.
			panel.ParentContainer = outer;
			executed = 0;
			outer.RouteMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 55, 15, 0));
			outer.RouteMouseUp(new MouseEventArgs(MouseButtons.Left, 1, 55, 15, 0));
			Assert.Equal(7, executed);
			executed = 0;
			Click(host, new Point(55, 15));
			// A click on the old host no longer executes the button.
			Assert.Equal(0, executed);
		}

		[Fact]
		public void ColorPanelSwatchClickSelectsAndChecksItsColor()
		{
			ColorPanel colors = new ColorPanel { Size = new Size(220, 150) };
			colors.DefaultInit(ColorObjectStyle.Standard, false);
			colors.AdjustLayout();
			Assert.Equal(40, colors.ItemCollection.Count);
			// The standard set has 40 swatches. Item 8 opens the second row, so each row holds 8
			// swatches.
			Assert.Equal(new Point(0, 22), Item(colors, 8).Bounds.Location);

			ColorObject picked = null;
			colors.ExecuteCommand += (s, e) => picked = (ColorObject)e.CommandObject;
			ColorObject swatch = (ColorObject)colors.ItemCollection[10];
			Click(colors, Center(swatch));
			Assert.Same(swatch, picked);
			Assert.Equal(swatch.ColorValue, colors.SelectedColor);
			Assert.True(swatch.Checked);

			// Setting the color checks the matching swatch, item 16, and unchecks the earlier one,
			// so one swatch stays checked.
			colors.SelectedColor = Color.FromArgb(255, 0, 0);
			Assert.True(Item(colors, 16).Checked);
			Assert.False(swatch.Checked);

			// The "Other..." button sits under the swatches; a cancelled dialog executes nothing.
			colors.EnableOtherButton = true;
			colors.AdjustLayout();
			OtherButton other = colors.ItemCollection.OfType<OtherButton>().Single();
			Assert.Equal("Other...", other.Text);
			// Five rows of 22 end at 110, and the button starts at 112. Its width, 184, is 8 × 23,
			// the span of the eight swatch columns.
			Assert.Equal(new Rectangle(0, 112, 184, 22), other.Bounds);
			int asked = 0;
			picked = null;
			// Cancelling here keeps the dialog from opening, so the test does not block and no
			// command is executed.
			colors.BeforeShowColorDialog += (s, e) => { asked++; e.Cancel = true; };
			Click(colors, Center(other));
			Assert.Equal(1, asked);
			Assert.Null(picked);
		}

		// The desktop alert slides in, reports its visibility and closes on its timer.
		[Fact]
		public void DesktopAlertSlidesInReportsItsVisibilityAndClosesOnItsTimer()
		{
			// TestLicense.Grant runs first in each test that builds the alert, PanelEx, the split
			// container or the extended tooltip.
			TestLicense.Grant();
			using (DesktopAlert alert = new DesktopAlert())
			using (alert.DesktopAlertWindow) // the component leaves its window open: closed here
			{
				alert.Caption = "Build";
				alert.Message = "The build has finished";
				alert.AnimationType = ANIMATION_TYPE.SLIDE;
				alert.IsAutoClose = true;
				// The 6000 ms pump below bounds the wait for this auto-close.
				alert.AutoCloseTime = 1;
				int changes = 0;
				alert.DesktopAlertVisibilityChanged += (s, e) => changes++;
				alert.ShowPopupAlert();
				DesktopAlertControl window = alert.DesktopAlertWindow;
				Assert.True(alert.IsAlertControlVisible);
				Assert.Equal("Build", window.Caption);
				Assert.Equal("The build has finished", window.Message);
				// The height is sampled on every pump. A slide shows at a smaller height and
				// grows, so the tallest sample exceeds the first.
				int first = window.Height;
				int tallest = first;
				Pump(() => { tallest = Math.Max(tallest, window.Height); return !alert.IsAlertControlVisible; }, 6000);
				Assert.True(tallest > first, "the window grows while it slides in");
				Assert.False(alert.IsAlertControlVisible);
				// At least two changes are reported: one for showing and one for the timed close.
				Assert.True(changes >= 2);
			}
		}

		// In the Visual Studio 2013 looks the alert window stands on the look's bar face, not on green.
		[Fact]
		public void VisualStudio2013DesktopAlertStandsOnTheBarFace()
		{
			TestLicense.Grant();
			// The look is scoped by the using block, so it ends with the test.
			using (new Look(VisualStyle.VisualStudio2013_Blue))
			using (DesktopAlert alert = new DesktopAlert())
			using (alert.DesktopAlertWindow) // the component leaves its window open: closed here
			{
				alert.AnimationType = ANIMATION_TYPE.NO_ANIMATION;
				alert.ShowPopupAlert();
				DesktopAlertControl window = alert.DesktopAlertWindow;
				// The short pump lets the window finish showing before it is captured.
				Pump(() => false, 300);
				using (Bitmap bitmap = new Bitmap(window.Width, window.Height))
				{
					window.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
					// The pixel two in from the left and three up from the bottom is compared with
					// the bar face color of the visual manager active under this look.
					Assert.Equal(VisualManager.GetInstance().VisualData.ClrBarFace.ToArgb(), bitmap.GetPixel(2, window.Height - 3).ToArgb());
				}
				alert.HidePopupAlert();
			}
		}

		[Fact]
		public void DesktopAlertWithoutAnimationShowsAtFullSizeAndStaysOpen()
		{
			TestLicense.Grant();
			using (DesktopAlert alert = new DesktopAlert())
			using (alert.DesktopAlertWindow) // the component leaves its window open: closed here
			{
				alert.AnimationType = ANIMATION_TYPE.NO_ANIMATION;
				alert.ShowPopupAlert();
				// Without animation, the window has its final height right after ShowPopupAlert,
				// and the height does not change while the loop runs.
				int height = alert.DesktopAlertWindow.Height;
				Pump(() => false, 300);
				Assert.True(alert.IsAlertControlVisible);
				Assert.Equal(height, alert.DesktopAlertWindow.Height);
				alert.HidePopupAlert();
				Assert.False(alert.IsAlertControlVisible);
			}
		}

		// Shown twice, the alert keeps the control it embeds and reports each visibility change once.
		[Fact]
		public void DesktopAlertShownTwiceKeepsItsEmbeddedControlAndReportsEachChangeOnce()
		{
			TestLicense.Grant();
			using (DesktopAlert alert = new DesktopAlert())
			using (alert.DesktopAlertWindow) // the component leaves its window open: closed here
			{
				Label details = new Label { Text = "Details" };
				alert.EmbeddedControl = details;
				int changes = 0;
				alert.DesktopAlertVisibilityChanged += (s, e) => changes++;
				alert.ShowPopupAlert();
				alert.HidePopupAlert();
				alert.ShowPopupAlert();
				Assert.False(details.IsDisposed);
				Assert.Same(details, alert.DesktopAlertWindow.EmbeddedControl);
				// The counter is reset so that only the final hide is counted: exactly one change.
				changes = 0;
				alert.HidePopupAlert();
				Assert.Equal(1, changes);
			}
		}

		// The alert hands its window the caption button setting made before the menu and the look
		// it was given.
		[Fact]
		public void DesktopAlertHandsItsCaptionButtonSettingAndLookToItsWindow()
		{
			TestLicense.Grant();
			using (DesktopAlert alert = new DesktopAlert())
			using (alert.DesktopAlertWindow) // the component leaves its window open: closed here
			using (ContextMenuStrip menu = new ContextMenuStrip())
			{
				alert.HasCaptionButton = false;
				alert.PopupAlertMenu = menu;
				// Assigning the menu afterwards does not switch the caption button back on.
				Assert.False(alert.HasCaptionButton);
				VisualManager look = VisualManager.CreateTemporary(VisualStyle.Carbon);
				alert.CurrentVisualManager = look;
				alert.ShowPopupAlert();
				Assert.False(alert.DesktopAlertWindow.HasCaptionButton);
				// The window receives the very visual manager instance the alert was given.
				Assert.Same(look, alert.DesktopAlertWindow.CurrentVisualManager);
			}
		}

		// An alert window used on its own, with no animation speed set, slides in and stays shown.
		[Fact]
		public void DesktopAlertWindowOnItsOwnSlidesInAndStaysShown()
		{
			TestLicense.Grant();
			using (DesktopAlertControl window = new DesktopAlertControl { AnimationType = ANIMATION_TYPE.SLIDE, Caption = "Build", Message = "Done" })
			{
				// The visual manager is set before Init, which starts the window.
				window.CurrentVisualManager = VisualManager.GetInstance();
				window.Init();
				Pump(() => false, 500);
				Assert.True(window.Visible);
				Assert.True(window.Height > 0);
			}
		}

		// PanelEx paints through the visual manager (without the Paint event) or plainly.
		[Fact]
		public void PanelExPaintsWithTheVisualManagerOrPlainly()
		{
			TestLicense.Grant();
			using (PanelEx panel = new PanelEx { Size = new Size(40, 30) })
			using (Bitmap bitmap = new Bitmap(40, 30))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				int painted = 0;
				panel.Paint += (s, e) => painted++;
				// UseVisualManager is on by default. In that case OnPaint paints through the
				// visual manager and does not raise Paint.
				Assert.True(panel.UseVisualManager);
				Raise(panel, "OnPaint", new PaintEventArgs(g, panel.ClientRectangle));
				Assert.Equal(0, painted);
				panel.UseVisualManager = false;
				Raise(panel, "OnPaint", new PaintEventArgs(g, panel.ClientRectangle));
				Assert.Equal(1, painted);
			}
		}

		[Fact]
		public void SplitContainerSplitterDragResizesItsCellsAndTheStateRoundTrips()
		{
			TestLicense.Grant();
			using (Form form = new Form { ClientSize = new Size(320, 220) })
			{
				SplitContainerEx split = new SplitContainerEx { Bounds = new Rectangle(0, 0, 300, 200) };
				form.Controls.Add(split);
				// Showing the form gives the split container a window before its cells are set up.
				form.Show();
				// Cells added between BeginInit and EndInit are laid out at EndInit.
				split.BeginInit();
				SplitContainerCell left = new SplitContainerCell(split) { InitialLength = 150 };
				SplitContainerCell right = new SplitContainerCell(split) { InitialLength = 146 };
				split.RootCell.CellCollection.Add(left);
				split.RootCell.CellCollection.Add(right);
				split.EndInit();
				Assert.Equal(new Rectangle(0, 0, 150, 200), left.Bounds);
				// 150 + a 4-pixel splitter + 146 = 300, so the right cell starts at 154.
				Assert.Equal(new Rectangle(154, 0, 146, 200), right.Bounds);

				SplitContainerHitTest hit = SplitContainerHitTest.Cell;
				// x = 151 falls in the splitter strip 150..154. The hit is reported with the left
				// cell and marked as a splitter hit.
				Assert.Same(left, split.RootCell.HitTest(new Point(151, 50), ref hit));
				Assert.Equal(SplitContainerHitTest.Splitter, hit);

				Down(split, new Point(151, 50));
				// A press raised through reflection skips the window message handling that
				// captures the mouse, so capture is set by hand before the drag move.
				split.Capture = true;
				Raise(split, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 91, 50, 0));
				Up(split, new Point(91, 50));
				Assert.Equal(new Rectangle(0, 0, 91, 200), left.Bounds);
				// After dragging to x = 91, the left cell is 91 wide. The right cell starts at 91
				// + 4 = 95 and is 300 − 95 = 205 wide.
				Assert.Equal(new Rectangle(95, 0, 205, 200), right.Bounds);

				using (MemoryStream stream = new MemoryStream())
				{
					split.SaveState(new SoapFormatter(), stream);
					// The stream is rewound so that loading reads what was just saved.
					stream.Position = 0;
					SplitContainerEx copy = new SplitContainerEx { Bounds = new Rectangle(0, 0, 300, 200) };
					form.Controls.Add(copy);
					copy.LoadState(new SoapFormatter(), stream);
					Assert.Equal(2, copy.RootCell.CellCollection.Count);
					// The copy gets the dragged layout, not the initial one.
					Assert.Equal(new Rectangle(95, 0, 205, 200), copy.RootCell.CellCollection[1].Bounds);
				}

				// A file named by its full path loads too.
				string file = Path.Combine(Path.GetTempPath(), "FenvaVo.SplitState." + Guid.NewGuid().ToString("N") + ".xml");
				try
				{
					split.SaveState(file);
					SplitContainerEx loaded = new SplitContainerEx { Bounds = new Rectangle(0, 0, 300, 200) };
					form.Controls.Add(loaded);
					loaded.LoadState(file);
					Assert.Equal(2, loaded.RootCell.CellCollection.Count);

					// A state file naming another type is refused (with its message box) before
					// that type is made, and the container keeps its cells.
					using (Stream stream = File.Create(file))
						new SoapFormatter().Serialize(stream, new NotAState());
					// Every 50 ms the timer closes any modal form opened by the load, so LoadState
					// can return. The timer ticks inside the modal loop on this thread.
					using (Timer closer = new Timer { Interval = 50 })
					{
						closer.Tick += delegate
						{
							foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
								if (open.Modal)
									open.DialogResult = DialogResult.OK;
						};
						closer.Start();
						loaded.LoadState(file);
					}
					// Made counts calls to the deserialization constructor. Zero means no
					// NotAState object was ever built.
					Assert.Equal(0, NotAState.Made);
					Assert.Equal(2, loaded.RootCell.CellCollection.Count);
				}
				finally
				{
					File.Delete(file);
				}
			}
		}

		/// <summary>
		/// A serializable type that writes no data and counts each time its deserialization
		/// constructor runs.
		/// </summary>
		[Serializable]
		class NotAState : ISerializable
		{
			public static int Made;
			public NotAState() { }
			protected NotAState(SerializationInfo info, StreamingContext context) { Made++; }
			public void GetObjectData(SerializationInfo info, StreamingContext context) { }
		}

		// The track bar's value moves by keys, buttons and thumb and stays in its range.
		[Fact]
		public void TrackBarValueMovesByKeysButtonsAndThumbWithinItsRange()
		{
			TrackBarEx track = new TrackBarEx { Size = new Size(200, 26), Maximum = 10 };
			int changes = 0;
			track.ValueChanged += (s, e) => changes++;
			Raise(track, "OnKeyDown", new KeyEventArgs(Keys.Right));
			Assert.Equal(1, track.Value);
			// End jumps to the maximum, 10. The next Right is held at 10 and does not change the
			// value.
			Raise(track, "OnKeyDown", new KeyEventArgs(Keys.End));
			Raise(track, "OnKeyDown", new KeyEventArgs(Keys.Right));
			Assert.Equal(10, track.Value);
			Raise(track, "OnKeyDown", new KeyEventArgs(Keys.Home));
			Raise(track, "OnKeyDown", new KeyEventArgs(Keys.Left));
			Assert.Equal(0, track.Value);
			// Only real changes raise ValueChanged: 0→1, 1→10 and 10→0. Right at 10 and Left at 0
			// raise nothing.
			Assert.Equal(3, changes);

			// Item 1 is the increase button. Its hit test reports RightButton, and clicking it
			// moves the value from 0 to 1.
			ICommandObject plus = Item(track, 1);
			Down(track, Center(plus));
			Up(track, Center(plus));
			Assert.Equal(TrackBarHitTest.RightButton, track.HitTest(Center(plus)));
			Assert.Equal(1, track.Value);

			ICommandObject thumb = Item(track, 2);
			Down(track, Center(thumb));
			// Dragging the thumb to the right end (x = 199) sets the maximum, 10.
			Raise(track, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 199, 13, 0));
			Up(track, new Point(199, 13));
			Assert.Equal(10, track.Value);

			track.Maximum = 4;
			// Lowering Maximum below Value clamps Value to 4.
			Assert.Equal(4, track.Value);
			track.Minimum = 6;
			// Raising Minimum above Maximum raises Maximum to 6, and Value follows to 6.
			Assert.Equal(6, track.Maximum);
			Assert.Equal(6, track.Value);
		}

		[Fact]
		public void ProgressBarPaintsTheFractionOfItsRange()
		{
			ProgressBarControl bar = new ProgressBarControl();
			bar.MaxValue = 120;
			bar.MinValue = 20;
			bar.Position = 70;
			// 130 is above MaxValue, so Position keeps 70.
			bar.Position = 130;     // outside the range: ignored
			Assert.Equal(70, bar.Position);
			using (Bitmap bitmap = new Bitmap(100, 22))
			{
				using (Graphics g = Graphics.FromImage(bitmap))
					bar.OnDraw(g, new Rectangle(0, 0, 100, 22));
				// 70 is half of 20..120: the chunk covers the left half.
				Assert.Equal(SystemColors.Highlight.ToArgb(), bitmap.GetPixel(40, 11).ToArgb());
				// (70 − 20) / (120 − 20) = 0.5 of 100 pixels, so the chunk ends near x = 50: x =
				// 40 is filled and x = 60 is not.
				Assert.NotEqual(SystemColors.Highlight.ToArgb(), bitmap.GetPixel(60, 11).ToArgb());
			}
		}

		// The tooltip takes its title and text from a control that provides them.
		class InfoControl : Control, IToolTipInfoProvider
		{
			public string Description;
			public bool Hide;
			public Size Repositioned;

			/// <summary>
			/// Always returns true. The title is fixed, and Description and Hide come from the
			/// fields the test sets.
			/// </summary>
			public bool GetToolTipData(Point mousePos, ToolTipData data)
			{
				data.Text = "Title";
				data.Description = Description;
				data.HideToolTip = Hide;
				return true;
			}

			public void RepositionTooltip(IntPtr handle, Size tooltipSize)
			{
				// Records the size the tooltip passes, so the test can compare it with what
				// ProcessPopupEvent computed.
				Repositioned = tooltipSize;
			}
		}

		[Fact]
		public void ToolTipExTakesTitleAndTextFromTheInfoProvider()
		{
			TestLicense.Grant();
			using (ToolTipEx tip = new ToolTipEx())
			using (InfoControl control = new InfoControl())
			{
				tip.SetToolTip(control, "plain");
				Size titleOnly = Size.Empty;
				// False means the tip is shown. The computed size goes to both the ref argument
				// and the provider's reposition call.
				Assert.False(tip.ProcessPopupEvent(control, ref titleOnly));
				Assert.Equal(titleOnly, control.Repositioned);

				control.Description = "A longer description of the command under the mouse";
				Size withText = Size.Empty;
				Assert.False(tip.ProcessPopupEvent(control, ref withText));
				// With a description, the tip is taller than with the title alone.
				Assert.True(withText.Height > titleOnly.Height);

				control.Hide = true;
				Size hidden = Size.Empty;
				// HideToolTip makes ProcessPopupEvent return true.
				Assert.True(tip.ProcessPopupEvent(control, ref hidden));
			}
		}

		[Fact]
		public void PopupClosesOnAClickOutsideItOnly()
		{
			using (PopupBase popup = new PopupBase(null))
			{
				popup.StartPosition = FormStartPosition.Manual;
				popup.Bounds = new Rectangle(100, 100, 120, 60);
				int closed = 0;
				popup.PopupClose += (s, e) => closed++;
				popup.Show();
				// The message carries no coordinates. The filter decides inside or outside from
				// the cursor position, which is why the test moves the real system cursor.
				Message press = Message.Create(popup.Handle, (int)User32Api.WindowMessage.WM_LBUTTONDOWN, IntPtr.Zero, IntPtr.Zero);

				Cursor.Position = new Point(popup.Left + 10, popup.Top + 10);
				MessageFilter.GetInstance().PreFilterMessage(ref press);
				// A press inside the popup's bounds leaves it open.
				Assert.Equal(0, closed);
				Assert.True(popup.Visible);

				Cursor.Position = new Point(popup.Right + 40, popup.Bottom + 40);
				MessageFilter.GetInstance().PreFilterMessage(ref press);
				// A press 40 pixels beyond the bottom-right corner closes it once and hides it.
				Assert.Equal(1, closed);
				Assert.False(popup.Visible);
			}
		}

		// The renderer paints a standard menu strip through the visual manager it is given.
		class CountingProvider : IVisualizationProvider
		{
			public int Calls;

			/// <summary>
			/// Counts each request, then returns the shared visual manager.
			/// </summary>
			public VisualManager GetVisualManager()
			{
				Calls++;
				return VisualManager.GetInstance();
			}
		}

		[Fact]
		public void MenuStripRendererExPaintsThroughTheVisualManager()
		{
			CountingProvider provider = new CountingProvider();
			using (MenuStrip strip = new MenuStrip { Size = new Size(200, 24) })
			using (Bitmap bitmap = new Bitmap(200, 24))
			{
				strip.Renderer = new MenuStripRendererEx { VisualProvider = provider };
				strip.Items.Add("File");
				strip.DrawToBitmap(bitmap, new Rectangle(0, 0, 200, 24));
			}
			// Drawing the strip asked the provider for a visual manager at least once.
			Assert.True(provider.Calls > 0);
		}

		[Fact]
		public void AboutBoxOpensWithItsBanner()
		{
			using (AboutBox about = new AboutBox())
			{
				about.Show();
				PictureBox banner = about.Controls.OfType<PictureBox>().Single();
				// The banner image is 419 × 53.
				Assert.Equal(new Size(419, 53), banner.Image.Size);
				about.Close();
			}
		}

		[Fact]
		public void LocalizerHandsTheLocaleToTheNotifiedControls()
		{
			string xml = "<root version=\"1.0\"><ToolbarButton name=\"cmdOpen\" text=\"Ouvrir\" /></root>";
			string received = null;
			LocaleChangedEventHandler handler = (s, e) => received = e.LocaleXML;
			GlobalNotifier.GetInstance().LocaleChanged += handler;
			string file = Path.GetTempFileName();
			try
			{
				// ApplyLocale passes the XML to LocaleChanged handlers and also keeps it in the
				// static LocaleXML.
				Localizer.ApplyLocale(xml);
				Assert.Equal(xml, received);
				Assert.Equal(xml, GlobalNotifier.LocaleXML);

				File.WriteAllText(file, "<root version=\"1.0\" />");
				// ApplyLocaleFile loads the file's text and applies it the same way.
				Localizer.ApplyLocaleFile(file);
				Assert.Equal("<root version=\"1.0\" />", received);
			}
			finally
			{
				// The handler is removed and the static locale is emptied, so later tests do not
				// see this locale.
				GlobalNotifier.GetInstance().LocaleChanged -= handler;
				GlobalNotifier.LocaleXML = "";
				File.Delete(file);
			}
		}

		// A calendar draw handler gets the element's bounds and colors and paints with them.
		[Fact]
		public void CalendarDrawHandlerPaintsTheElementWithItsColors()
		{
			using (Bitmap bitmap = new Bitmap(20, 20))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				// The handler is called directly. It paints the background, then a 1-pixel border.
				DrawCalendarDateEventHandler handler = (s, e) =>
				{
					e.DrawBackground();
					e.DrawBounds(1);
				};
				handler(this, new DrawCalendarElementEventArgs(g, new Rectangle(2, 2, 15, 15), SystemFonts.DefaultFont,
					Color.Yellow, Color.Black, Color.Blue, Color.Red, true, "7"));
				// The center of the element at (2, 2, 15, 15) takes the fourth color, red. The
				// left edge at x = 2 takes the border color, blue.
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(9, 9).ToArgb());
				Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(2, 9).ToArgb());
				// A new 32-bit ARGB bitmap starts transparent, so alpha 0 at (0, 0) shows nothing
				// was drawn outside the element.
				Assert.Equal(0, bitmap.GetPixel(0, 0).A);
			}
		}
	}
}
