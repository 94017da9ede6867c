using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FenvaVo.Controls.Toolbox;
using Xunit;

namespace FenvaVo.Tests
{
	public class ToolboxTests
	{
		// The toolbox reads the pointer itself (Control.MousePosition) on move and press: the pointer is put
		// over the point first, then the mouse handlers run as the window system would call them.
		class Box : ToolboxControl
		{
			/// <summary>
			/// The move comes before the press, as it does with a real pointer.
			/// </summary>
			public void Click(Point p)
			{
				Cursor.Position = PointToScreen(p);
				OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
				OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
				OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
			}

			// A drag with the left button held: the window system's drag loop runs inside OnMouseMove. In it the
			// source moves the pointer to the target, and once the target has seen it there, answers
			// QueryContinueDrag with Drop, as the button's release does.
			Point dropAt, dragOverAt;
			bool dropped;

			/// <summary>
			/// The drop target is stored in screen coordinates because DragEventArgs.X and Y are
			/// screen coordinates.
			/// </summary>
			public void Drag(Point from, Point to, Point firstMove)
			{
				Cursor.Position = PointToScreen(from);
				OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
				dropAt = PointToScreen(to);
				Cursor.Position = PointToScreen(firstMove);
				OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, firstMove.X, firstMove.Y, 0));
			}

			protected override void OnDragOver(DragEventArgs e)
			{
				base.OnDragOver(e);
				dragOverAt = new Point(e.X, e.Y);
			}

			protected override void OnQueryContinueDrag(QueryContinueDragEventArgs e)
			{
				base.OnQueryContinueDrag(e);
				// Drop is answered only once, and only after OnDragOver has reported the pointer
				// at dropAt. Until then each query moves the cursor there again.
				if (dragOverAt == dropAt && !dropped)
				{
					e.Action = DragAction.Drop;
					dropped = true;
				}
				else
					Cursor.Position = dropAt;
			}

			/// <summary>
			/// Calls OnDragDrop directly with Copy and Move allowed and Move preselected, and
			/// returns the effect the handler chose. Data that is not already an IDataObject is
			/// wrapped in a DataObject.
			/// </summary>
			public DragDropEffects Drop(object data, Point p, int keyState = 0)
			{
				Point s = PointToScreen(p);
				DragEventArgs e = new DragEventArgs(data as IDataObject ?? new DataObject(data), keyState, s.X, s.Y, DragDropEffects.Copy | DragDropEffects.Move, DragDropEffects.Move);
				OnDragDrop(e);
				return e.Effect;
			}
		}

		/// <summary>
		/// The first entry of each row is the group's caption, and the rest are its items.
		/// </summary>
		static readonly string[][] Groups =
		{
			new[] { "Common", "Button", "CheckBox", "ComboBox", "Label", "ListBox", "ListView", "PictureBox", "ProgressBar",
					"RadioButton", "TextBox", "TreeView", "TrackBar", "Splitter", "StatusBar", "ToolBar", "HScrollBar" },
			new[] { "Containers", "Panel", "GroupBox", "TabControl" },
			new[] { "Data", "DataSet", "DataGrid" },
		};

		static Box NewBox(ToolboxMode mode, out Form form)
		{
			TestLicense.Grant();
			Box box = new Box();
			box.Mode = mode;
			box.Bounds = new Rectangle(0, 0, 200, 240);
			for (int g = 0; g < Groups.Length; g++)
			{
				ToolboxGroup group = new ToolboxGroup();
				group.Text = Groups[g][0];
				box.ItemCollection.Add(group);
				for (int i = 1; i < Groups[g].Length; i++)
				{
					ToolboxItem item = new ToolboxItem();
					// IDs are group * 100 + position. For example, "Label" in group 0 at position
					// 4 gets ID 4.
					item.ID = g * 100 + i;
					item.Text = Groups[g][i];
					group.ItemCollection.Add(item);
				}
			}
			form = new Form();
			form.StartPosition = FormStartPosition.Manual;
			form.Location = new Point(10, 10);
			form.ClientSize = new Size(220, 260);
			form.Controls.Add(box);
			form.Show();
			Application.DoEvents();
			// Layout runs after the form is shown, so item bounds and caption areas are final.
			box.AdjustLayout();
			return box;
		}

		static ToolboxGroup Group(ToolboxControl box, int index) => (ToolboxGroup)box.ItemCollection[index];

		static Point Center(Rectangle r) => new Point(r.X + r.Width / 2, r.Y + r.Height / 2);

		static string[] Texts(ToolboxGroup group)
		{
			List<string> texts = new List<string>();
			for (int i = 0; i < group.ItemCollection.Count; i++)
				texts.Add(group.ItemCollection[i].Text);
			return texts.ToArray();
		}

		[Fact]
		public void GroupCaptionClickCollapsesAndReopensTheGroup()
		{
			// Each test holds TestLicense.Sync for its whole run, so these tests never overlap
			// with others taking the same lock, and the global cursor is moved by one test at a
			// time.
			lock (TestLicense.Sync)
			{
				Box box = NewBox(ToolboxMode.VS2005Mode, out Form form);
				using (form)
				{
					ToolboxGroup containers = Group(box, 1);
					ToolboxItem panel = containers.ItemCollection[0];
					Point onPanel = Center(panel.Bounds);
					Assert.Same(panel, box.ToolboxItemFromPoint(onPanel));

					box.Click(Center(containers.CaptionArea));
					Assert.True(containers.IsCollapsed);
					Assert.Null(box.ToolboxItemFromPoint(onPanel));
					// the group below moves up under the collapsed caption
					Assert.Equal(containers.CaptionArea.Bottom, Group(box, 2).CaptionArea.Top);

					box.Click(Center(containers.CaptionArea));
					Assert.False(containers.IsCollapsed);
					Assert.Same(panel, box.ToolboxItemFromPoint(Center(panel.Bounds)));
				}
			}
		}

		[Fact]
		public void InTabModeACaptionClickOpensThatGroupOnly()
		{
			lock (TestLicense.Sync)
			{
				Box box = NewBox(ToolboxMode.VSDotNet2003Mode, out Form form);
				using (form)
				{
					Assert.Equal(0, box.ActiveGroupIndex);
					ToolboxGroup data = Group(box, 2);
					// In this mode only the active group has an items area, and the others stay
					// empty.
					Assert.True(data.ItemsArea.IsEmpty);

					box.Click(Center(data.CaptionArea));
					Assert.Equal(2, box.ActiveGroupIndex);
					Assert.False(data.ItemsArea.IsEmpty);
					Assert.True(Group(box, 0).ItemsArea.IsEmpty);
					Assert.Same(data.ItemCollection[1], box.ToolboxItemFromPoint(Center(data.ItemCollection[1].Bounds)));
					// groups never collapse in this mode
					data.IsCollapsed = true;
					Assert.False(data.IsCollapsed);
				}
			}
		}

		[Fact]
		public void ScrollButtonsScrollItemsThatDoNotFit()
		{
			lock (TestLicense.Sync)
			{
				Box box = NewBox(ToolboxMode.VSDotNet2003Mode, out Form form);
				using (form)
				{
					ToolboxScrollButton up = null, down = null;
					foreach (Control c in box.Controls)
					{
						ToolboxScrollButton b = c as ToolboxScrollButton;
						if (b != null && b.IsUpButton) up = b;
						else if (b != null) down = b;
					}
					Assert.True(box.CanScrollDown);
					Assert.False(box.CanScrollUp);
					Assert.True(down.Enabled);
					Assert.False(up.Enabled);
					ToolboxGroup common = Group(box, 0);
					Rectangle first = common.ItemCollection[0].Bounds;

					Press(down);
					Assert.True(box.CanScrollUp);
					Assert.True(up.Enabled);
					// One press of the down button scrolls by exactly one RowHeight.
					Assert.Equal(first.Y - box.RowHeight, common.ItemCollection[0].Bounds.Y);

					// at the end the down button goes idle
					while (box.CanScrollDown)
						Press(down);
					Assert.False(down.Enabled);
					Rectangle last = common.ItemCollection[common.ItemCollection.Count - 1].Bounds;
					Assert.True(last.Bottom <= Group(box, 1).CaptionArea.Top, last + " under " + Group(box, 1).CaptionArea);

					while (box.CanScrollUp)
						Press(up);
					Assert.Equal(first, common.ItemCollection[0].Bounds);
				}
			}
		}

		static void Press(ToolboxScrollButton button)
		{
			// The point (2, 2) lies inside the button. The scroll button's handlers are not
			// public, so they are invoked through reflection.
			MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0);
			BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
			typeof(ToolboxScrollButton).GetMethod("OnMouseDown", flags).Invoke(button, new object[] { e });
			typeof(ToolboxScrollButton).GetMethod("OnMouseUp", flags).Invoke(button, new object[] { e });
		}

		// In Carbon a hovered item lies on the light highlight gradient, not on the dark menu face:
		// its text reads there (the lightest and darkest pixels differ by a contrast of 3).
		[Fact]
		public void CarbonHoveredItemTextReadsOnItsHighlight()
		{
			lock (TestLicense.Sync)
			{
				Box box = NewBox(ToolboxMode.VSDotNet2003Mode, out Form form);
				using (form)
				{
					using (new Look(FenvaVo.Visualization.VisualStyle.Carbon))
					{
						ToolboxItem label = Group(box, 0).ItemCollection[3];
						label.Highlighted = true;
						Rectangle text = label.Bounds;
						// Skips the image column and keeps half the width, so the measured area
						// covers the text.
						text.X += box.ImageSize.Width;
						text.Width /= 2;
						using (Bitmap bitmap = new Bitmap(box.Width, box.Height))
						{
							box.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
							Assert.True(RibbonTests.Contrast(bitmap, text) >= 3);
						}
					}
				}
			}
		}

		[Fact]
		public void ItemClickRaisesExecuteCommandWithTheItem()
		{
			lock (TestLicense.Sync)
			{
				Box box = NewBox(ToolboxMode.VS2005Mode, out Form form);
				using (form)
				{
					ToolboxItem label = Group(box, 0).ItemCollection[3];
					List<ToolboxItemClickEventArgs> clicks = new List<ToolboxItemClickEventArgs>();
					label.ExecuteCommand += (s, e) => clicks.Add(e);

					box.Click(Center(label.Bounds));
					Assert.Single(clicks);
					Assert.Same(label, clicks[0].Item);
					Assert.Equal("Label", clicks[0].Text);
					Assert.Equal(4, clicks[0].ID);

					// a click on a caption raises no item command
					box.Click(Center(Group(box, 0).CaptionArea));
					Assert.Single(clicks);
				}
			}
		}

		[Fact]
		public void DroppedItemLandsBeforeOrAfterTheItemUnderIt()
		{
			lock (TestLicense.Sync)
			{
				Box box = NewBox(ToolboxMode.VS2005Mode, out Form form);
				using (form)
				{
					ToolboxGroup containers = Group(box, 1);
					ToolboxItem dataSet = Group(box, 2).ItemCollection[0];
					int clicks = 0;
					dataSet.ExecuteCommand += delegate { clicks++; };

					// lower half of "GroupBox": after it
					Rectangle groupBox = containers.ItemCollection[1].Bounds;
					// No key state is given, so the Move preset stands and the item lands after
					// "GroupBox".
					Assert.Equal(DragDropEffects.Move, box.Drop(dataSet, new Point(groupBox.X + 4, groupBox.Bottom - 2)));
					Assert.Equal(new[] { "Panel", "GroupBox", "DataSet", "TabControl" }, Texts(containers));
					ToolboxItem moved = containers.ItemCollection[2];
					// The group receives a new item, not the dragged instance.
					Assert.NotSame(dataSet, moved);
					Assert.Same(containers, moved.BaseGroup);
					// the moved copy keeps the item's command
					box.Click(Center(moved.Bounds));
					Assert.Equal(1, clicks);

					// upper half of "Panel", with Ctrl: before it, as a copy
					Rectangle panel = containers.ItemCollection[0].Bounds;
					// Key state 8 makes the drop a copy.
					Assert.Equal(DragDropEffects.Copy, box.Drop(dataSet, new Point(panel.X + 4, panel.Top + 2), 8));
					Assert.Equal(new[] { "DataSet", "Panel", "GroupBox", "DataSet", "TabControl" }, Texts(containers));

					// anything else than a toolbox item is not taken
					box.Drop("text", new Point(panel.X + 4, panel.Top + 2));
					Assert.Equal(5, containers.ItemCollection.Count);
				}
			}
		}

		[Fact]
		public void ItemDraggedWithTheMouseMovesToTheDropPlace()
		{
			lock (TestLicense.Sync)
			{
				Box box = NewBox(ToolboxMode.VS2005Mode, out Form form);
				using (form)
				{
					ToolboxGroup common = Group(box, 0);
					Rectangle comboBox = common.ItemCollection[2].Bounds;
					// pressed on "Button", the first (fast) move is already over "CheckBox": the pressed item moves
					box.Drag(Center(common.ItemCollection[0].Bounds), new Point(comboBox.X + 4, comboBox.Bottom - 2), Center(common.ItemCollection[1].Bounds));
					// Only the first four items are compared, because the rest of the group does
					// not move.
					Assert.Equal(new[] { "CheckBox", "ComboBox", "Button", "Label" }, Texts(common).Take(4));
				}
			}
		}

		[Fact]
		public void ItemImageLargerThan16IsRefusedAndTheOldOneKept()
		{
			ToolboxItem item = new ToolboxItem();
			Bitmap small = new Bitmap(16, 16);
			item.HiColorImage = small;
			Image kept = item.HiColorImage;
			// The setter stores a copy of the image. A 17 px wide image throws and leaves that
			// copy in place.
			Assert.NotSame(small, kept);
			Assert.Throws<ArgumentException>(() => item.HiColorImage = new Bitmap(17, 16));
			Assert.Same(kept, item.HiColorImage);
		}

		[Fact]
		public void TurningCollapsingOffReopensCollapsedGroups()
		{
			lock (TestLicense.Sync)
			{
				Box box = NewBox(ToolboxMode.VS2005Mode, out Form form);
				using (form)
				{
					box.Click(Center(Group(box, 0).CaptionArea));
					box.Click(Center(Group(box, 2).CaptionArea));
					Assert.True(Group(box, 0).IsCollapsed && Group(box, 2).IsCollapsed);
					// Turning collapsing off reopens every collapsed group and lays out their
					// items again.
					box.CanCollapse = false;
					Assert.False(Group(box, 0).IsCollapsed || Group(box, 2).IsCollapsed);
					Assert.False(Group(box, 0).ItemCollection[0].Bounds.IsEmpty);
				}
			}
		}
	}
}
