/*
 * These tests drive a PropertyListControl the way a user would and check what the list does in
 * response. A subclass exposes the control's protected mouse and key handlers. Helpers build
 * simple and group items, add them to a list on a shown form, and commit text through the in-place
 * editor with Enter. Each test makes its own form in a using block, so windows are disposed
 * between tests. The areas checked are layout and hit testing, folding and alphabetic order,
 * in-place editing and conversion, validation and selection events, colour and font items,
 * designer verbs and the options editor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FenvaVo.Controls.Design;
using FenvaVo.Controls.PropertyList;
using FenvaVo.Visualization;
using Xunit;

namespace FenvaVo.Tests
{
	public class PropertyListTests
	{
		// A property list the tests click, move the mouse over and type into, as a user would.
		class UserList : PropertyListControl
		{
			/// <summary>
			/// Calls the handlers directly instead of going through WndProc, so the window system
			/// never moves the focus; a down followed by an up at the same point makes one click.
			/// </summary>
			public void Click(Point pt)
			{
				OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0));
				OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0));
			}

			// A press as the window system brings it, through WndProc, which moves the focus to the list
			// before OnMouseDown runs.
			public void Press(Point pt)
			{
				// Packs Y into the high word and X into the low 16 bits, as the mouse messages
				// expect: (10, 20) gives 0x0014000A. X is masked so it cannot spill into the Y
				// half.
				IntPtr lParam = (IntPtr)((pt.Y << 16) | (pt.X & 0xFFFF));
				// These are the Win32 left-button-down and left-button-up messages; wParam 1 marks
				// the left button as held during the press. Reading Handle creates the window if
				// it has none yet.
				Message down = Message.Create(Handle, 0x0201, (IntPtr)1, lParam), up = Message.Create(Handle, 0x0202, IntPtr.Zero, lParam);
				WndProc(ref down);
				WndProc(ref up);
			}

			public void Move(Point pt)
			{
				OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, pt.X, pt.Y, 0));
			}

			/// <summary>
			/// The message is empty, so only keyData carries the key into the list's handler.
			/// </summary>
			public void Key(Keys key)
			{
				Message msg = new Message();
				ProcessCmdKey(ref msg, key);
			}
		}

		/// <summary>
		/// The runtime type of value drives later text conversion: 100 stays an int, so typed text
		/// must convert to int.
		/// </summary>
		static PropertyListItem Item(string name, object value)
		{
			PropertyListItem item = new PropertyListItem();
			item.ItemName = name;
			item.Value = value;
			item.CreateSimpleProperty();
			return item;
		}

		/// <summary>
		/// Sub-items join the group before the group is added to a list, which Show does
		/// afterwards.
		/// </summary>
		static PropertyListItem Group(string name, params PropertyListItem[] items)
		{
			PropertyListItem group = new PropertyListItem();
			group.ItemName = name;
			group.CreateGroupProperty();
			foreach (PropertyListItem item in items)
				group.SubItemsCollection.Add(item);
			return group;
		}

		// The list, 300x400, on a shown form.
		static UserList Show(Form form, params PropertyListItem[] items)
		{
			// The form is shown before any items are added. Tests read PropertyRect as soon as
			// this returns, without pumping messages.
			UserList list = new UserList();
			list.Bounds = new Rectangle(0, 0, 300, 400);
			form.Controls.Add(list);
			form.Show();
			foreach (PropertyListItem item in items)
				list.PropertiesCollection.Add(item);
			return list;
		}

		static Point ValuePoint(PropertyListItem item)
		{
			// Aims 30 px left of the row's right edge, at half its height: a row (0, 20, 300, 20)
			// gives (270, 30), inside the value column.
			return new Point(item.PropertyRect.Right - 30, item.PropertyRect.Top + item.PropertyRect.Height / 2);
		}

		static Point NamePoint(PropertyListItem item)
		{
			// Skips a square the row's height wide at the left, then 4 px more: a row (0, 20, 300,
			// 20) gives (24, 30), on the name.
			return new Point(item.PropertyRect.Left + item.PropertyRect.Height + 4, item.PropertyRect.Top + item.PropertyRect.Height / 2);
		}

		/// <summary>
		/// Precondition: the item is laid out and visible. The click must open an editor, which the
		/// assert checks. The text is set straight on the editor control and Enter commits it.
		/// </summary>
		static void Type(UserList list, PropertyListItem item, string text)
		{
			list.Click(ValuePoint(item));
			Assert.True(item.IsInPlaceEditing());
			item.m_controlInPlace.Text = text;
			list.Key(Keys.Enter);
		}

		[Fact]
		public void ShowsItemsUnderTheirGroupsAndSortedByNameInAlphabeticMode()
		{
			using (Form form = new Form())
			{
				PropertyListItem width = Item("Width", 100), height = Item("Height", 28), text = Item("Text", "a");
				PropertyListItem layout = Group("Layout", width, height), appearance = Group("Appearance", text);
				UserList list = Show(form, layout, appearance);

				int row = list.RowHeight;
				// The row index is the offset from ListRect.Top divided by RowHeight. In grouped
				// mode items keep their insertion order, so Height follows Width.
				Assert.Equal(new[] { 0, 1, 2, 3, 4 }, new[] { layout, width, height, appearance, text }.Select(i => (i.PropertyRect.Top - list.ListRect.Top) / row));
				// Seeded with ClickName, so the next assert proves HitTest overwrites the ref
				// argument.
				ItemClickArea area = ItemClickArea.ClickName;
				Assert.Same(width, list.HitTest(ValuePoint(width), ref area));
				Assert.Equal(ItemClickArea.ClickValue, area);

				// A click on its +/- box folds the group: its items go, the next group moves up.
				list.Click(new Point(layout.PropertyRect.Left + 2, layout.PropertyRect.Top + 2));
				Assert.False(layout.Expanded);
				Assert.True(width.PropertyRect.IsEmpty);
				// With Layout folded, Appearance moves up to row 1.
				Assert.Equal(list.ListRect.Top + row, appearance.PropertyRect.Top);

				// In alphabetic mode only terminal items are shown, sorted by name; groups get
				// empty rectangles, and Height takes row 0.
				list.AlphabeticMode = true;
				Assert.Equal(new[] { "Height", "Text", "Width" }, list.TerminalPropertiesCollection.Cast<PropertyListItem>().Select(i => i.ItemName));
				Assert.True(layout.PropertyRect.IsEmpty);
				Assert.Equal(list.ListRect.Top, height.PropertyRect.Top);
			}
		}

		// In the dark look a group's name and its +/- box read on the group row.
		[Fact]
		public void DarkLookGroupNameAndExpandBoxRead()
		{
			using (new Look(VisualStyle.VisualStudio2013_Dark))
			using (Form form = new Form())
			{
				PropertyListItem layout = Group("Layout", Item("Width", 100));
				UserList list = Show(form, layout);
				Rectangle row = layout.PropertyRect;
				// For a row 20 px high, (20 - 9) / 2 + 1 = 6, so the 7x7 square sampled starts 6
				// px into the row.
				int box = (row.Height - 9) / 2 + 1;
				using (Bitmap bitmap = new Bitmap(list.Width, list.Height))
				{
					list.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
					// Samples the name strip, which starts one row height in, is 40 px wide and
					// drops 2 px at the top and bottom. RibbonTests.Contrast returns the ratio of
					// the lightest to the darkest luminance in the strip.
					Assert.True(RibbonTests.Contrast(bitmap, new Rectangle(row.Left + row.Height, row.Top + 2, 40, row.Height - 4)) >= 4.5);
					Assert.True(RibbonTests.Contrast(bitmap, new Rectangle(row.Left + box, row.Top + box, 7, 7)) >= 4.5);
				}
			}
		}

		[Fact]
		public void EditsTextInPlaceEnterTakesItEscapeUndoes()
		{
			using (Form form = new Form())
			{
				PropertyListItem text = Item("Text", "Sample");
				UserList list = Show(form, Group("Appearance", text));

				// A click on the value both selects the item and opens its editor, loaded with the
				// current value's text.
				list.Click(ValuePoint(text));
				Assert.Same(text, list.Selection);
				Assert.Equal("Sample", text.m_controlInPlace.Text);
				text.m_controlInPlace.Text = "Changed";
				list.Key(Keys.Enter);
				Assert.Equal("Changed", text.Value);
				Assert.False(text.IsInPlaceEditing());
				Assert.True(text.IsModified());

				list.Click(ValuePoint(text));
				text.m_controlInPlace.Text = "Dropped";
				// Escape throws the typed text away and closes the editor; the value keeps the
				// last committed text.
				list.Key(Keys.Escape);
				Assert.Equal("Changed", text.Value);
				Assert.False(text.IsInPlaceEditing());
			}
		}

		// A value list shows its sub-items joined by ", "; its text taken back unchanged
		// leaves every sub-item's value as it was, a leading space of its own included. No public
		// call makes an item a value list, so its flag is set directly.
		[Fact]
		public void ValueListTextTakenBackKeepsTheSubItemValues()
		{
			using (Form form = new Form())
			{
				PropertyListItem a = Item("A", "x"), b = Item("B", " y");
				PropertyListItem pair = Group("Pair", a, b);
				// Reflection is tied to this private field name; renaming the field breaks the
				// test.
				typeof(PropertyListItem).GetField("m_isValueList", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(pair, true);
				UserList list = Show(form, Group("Misc", pair));
				// ToString joins the sub-values with ", ", so " y" yields "x,  y" with two spaces.
				pair.Value = pair.ToString();

				// A second round shows that the first commit kept the leading space of " y".
				for (int i = 0; i < 2; i++)
				{
					list.Click(ValuePoint(pair));
					Assert.Equal("x,  y", pair.m_controlInPlace.Text);
					list.Key(Keys.Enter);
				}
				Assert.Equal(new object[] { "x", " y" }, new[] { a.Value, b.Value });
			}
		}

		[Fact]
		public void TextThatDoesNotConvertKeepsTheValueAndBooleansStepThroughTheirOptions()
		{
			using (Form form = new Form())
			{
				PropertyListItem width = Item("Width", 100), enabled = Item("Enabled", true);
				UserList list = Show(form, Group("Misc", width, enabled));

				Type(list, width, "wide");
				// "wide" does not convert to int, so the old value stays.
				Assert.Equal(100, width.Value);

				list.Click(ValuePoint(enabled));
				// A boolean gets a combo holding its two options; a double-click steps to the next
				// one.
				Assert.Equal(new object[] { "True", "False" }, enabled.m_comboInPlace.Items.Cast<object>());
				Assert.True(enabled.OnDblClick(ValuePoint(enabled)));
				Assert.Equal(false, enabled.Value);
				list.Key(Keys.Enter);
				// The True/False choices live only in the combo: OptionsCollection stays empty
				// after the commit.
				Assert.Empty(enabled.OptionsCollection);
			}
		}

		[Fact]
		public void ValidatePropertyRejectedValueKeepsTheLastAcceptedOne()
		{
			using (Form form = new Form())
			{
				PropertyListItem width = Item("Width", 100);
				UserList list = Show(form, Group("Layout", width));
				List<object> proposed = new List<object>();
				// The handler receives the converted int and rejects anything above 300. A
				// rejected value leaves the last accepted one in place.
				list.ValidateProperty += delegate(object sender, ValidatePropertyEventArgs e)
				{
					Assert.Same(width, e.Element);
					proposed.Add(e.NewValue);
					e.Valid = (int)e.NewValue <= 300;
				};

				Type(list, width, "500");
				Assert.Equal(100, width.Value);
				Type(list, width, "200");
				Assert.Equal(200, width.Value);
				Type(list, width, "400");
				Assert.Equal(200, width.Value);
				// Every committed text reaches the handler, rejected ones included, already
				// converted to int.
				Assert.Equal(new object[] { 500, 200, 400 }, proposed);
			}
		}

		[Fact]
		public void RaisesSelectionChangeAndTipTextEvents()
		{
			using (Form form = new Form())
			{
				PropertyListItem width = Item("Width", 100), height = Item("Height", 28);
				UserList list = Show(form, Group("Layout", width, height));
				List<PropertyListItem> selected = new List<PropertyListItem>();
				List<string> tips = new List<string>();
				// Width is selected by a click and Height by Down. The third click hits the
				// already selected Height and raises nothing.
				list.SelectionChanged += delegate(object sender, SelectionChangeEventArgs e) { selected.Add(e.Element); };
				list.NeedTipText += delegate(object sender, NeedTipTextEventArgs e)
				{
					tips.Add(e.Prop.ItemName + " " + e.ClickArea);
					e.TipText = "tip";
					e.Handled = true;
				};

				list.Click(NamePoint(width));
				list.Key(Keys.Down);
				list.Click(NamePoint(height));		// already selected: no event
				Assert.Equal(new[] { width, height }, selected);

				// A tip is asked for once per item and click area. A 1 px move within the name
				// raises no new request; moving onto the value raises one.
				list.Move(NamePoint(width));
				list.Move(new Point(NamePoint(width).X + 1, NamePoint(width).Y));
				list.Move(ValuePoint(width));
				Assert.Equal(new[] { "Width ClickName", "Width ClickValue" }, tips);
			}
		}

		[Fact]
		public void ColorItemTakesTheColourPickedOnTheWebTabOrTyped()
		{
			using (Form form = new Form())
			{
				PropertyListColorItem color = new PropertyListColorItem("ForeColor", Color.Black, "Text colour");
				Assert.Equal("Text colour", color.Description);
				UserList list = Show(form, Group("Appearance", color));

				list.Click(ValuePoint(color));
				// The button only exists after the value click has opened the item's editor.
				list.Click(new Point(color.ButtonRect.Left + 2, color.ButtonRect.Top + 2));
				ColorPopup popup = (ColorPopup)color.m_popupInPlace;
				Assert.True(popup.Visible);
				TabControl tabs = popup.Controls.OfType<TabControl>().Single();
				Assert.Equal(new[] { "Custom", "Web", "System" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
				tabs.SelectedIndex = 1;
				ColorSet web = tabs.TabPages[1].Controls.OfType<ColorSet>().Single();
				web.SelectedIndex = web.Items.IndexOf(Color.Crimson);
				// Invoking OnMouseUp through reflection is what commits the web colour picked just
				// above.
				typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(web, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });

				Assert.Equal(Color.Crimson, color.Value);
				Assert.Equal(Color.Crimson, color.SelectedWebColor);
				Assert.Equal(1, color.SelectedTabIndex);

				// Typed text in R, G, B form is parsed, and ToString gives the same text back; an
				// unknown name keeps the previous colour.
				Type(list, color, "10, 20, 30");
				Assert.Equal(Color.FromArgb(10, 20, 30), color.Value);
				Assert.Equal("10, 20, 30", color.ToString());
				Type(list, color, "NoSuchColour");
				Assert.Equal(Color.FromArgb(10, 20, 30), color.Value);
			}
		}

		[Fact]
		public void FontItemTakesTheFontOfTheDialogOnlyOnOk()
		{
			using (Form form = new Form())
			using (Font small = new Font(FontFamily.GenericSansSerif, 8), large = new Font(FontFamily.GenericSerif, 12))
			{
				PropertyListFontItem font = new PropertyListFontItem();
				font.ItemName = "Font";
				font.Value = small;
				font.CreateSimpleProperty();
				UserList list = Show(form, Group("Appearance", font));
				// The font text is its name followed by its point size in parentheses.
				Assert.Equal(small.Name + "(8)", font.ToString());

				DialogResult answer = DialogResult.Cancel;
				// The modal dialog runs its own message loop, so the timer ticks inside it. Each
				// tick finds the modal form, sets the dialog's font and closes it with the current
				// answer.
				Timer closer = new Timer { Interval = 100 };
				closer.Tick += delegate
				{
					foreach (Form open in Application.OpenForms)
						if (open != form && open.Modal)
						{
							font.InternalFontDialog.Font = large;
							open.DialogResult = answer;
							break;
						}
				};
				closer.Start();
				try
				{
					list.Click(ValuePoint(font));
					// Press goes through WndProc, so the list gains focus as it would from a real
					// click before the button opens the dialog.
					list.Press(new Point(font.ButtonRect.Left + 2, font.ButtonRect.Top + 2));
					Assert.Same(small, font.Value);

					// answer is captured by the tick handler, so the second dialog closes with OK.
					answer = DialogResult.OK;
					list.Click(ValuePoint(font));
					list.Press(new Point(font.ButtonRect.Left + 2, font.ButtonRect.Top + 2));
					Assert.Equal(large, font.Value);
				}
				finally
				{
					// Disposing stops the timer so it cannot act on later dialogs.
					closer.Dispose();
				}

				// Typed text is never parsed.
				Type(list, font, "Nothing(3)");
				Assert.Equal(large, font.Value);
			}
		}

		[Fact]
		public void DesignerVerbsAddGroupsAndItemsAndRemoveAll()
		{
			using (DesignSurface surface = new DesignSurface(typeof(UserControl)))
			{
				IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
				PropertyListControl list = (PropertyListControl)host.CreateComponent(typeof(PropertyListControl));
				PropertyListControlDesigner designer = (PropertyListControlDesigner)host.GetDesigner(list);

				designer.AddGroupPropHandler(null, EventArgs.Empty);
				PropertyListItem group = list.PropertiesCollection[0];
				Assert.True(group.IsGroup);
				// A group added by the verb takes its site's name as its ComponentName.
				Assert.Equal(group.Site.Name, group.ComponentName);
				((PropertyListItemDesigner)host.GetDesigner(group)).AddChildPropHandler(null, EventArgs.Empty);
				Assert.Same(group, group.SubItemsCollection[0].ParentProp);
				Assert.Same(list, group.SubItemsCollection[0].ParentPropList);

				designer.RemoveAllHandler(null, EventArgs.Empty);
				Assert.Equal(0, list.PropertiesCollection.Count);
				// Removing all items also takes each one off the design surface, leaving its Site
				// null.
				Assert.Null(group.Site);
			}
		}

		// The property grid's context and its dialog service; the dialog is closed at once.
		class GridContext : ITypeDescriptorContext, IServiceProvider, System.Windows.Forms.Design.IWindowsFormsEditorService
		{
			public object Instance { get; set; }
			public IContainer Container => null;
			public PropertyDescriptor PropertyDescriptor => null;
			public void OnComponentChanged() { }
			public bool OnComponentChanging() => true;
			/// <summary>
			/// Hands out only the editor service, itself; any other service is null.
			/// </summary>
			public object GetService(Type serviceType) => serviceType == typeof(System.Windows.Forms.Design.IWindowsFormsEditorService) ? this : null;
			public void CloseDropDown() { }
			public void DropDownControl(Control control) { }
			/// <summary>
			/// Closes any dialog at once as cancelled, so EditValue returns without a user.
			/// </summary>
			public DialogResult ShowDialog(Form dialog) { dialog.Dispose(); return DialogResult.Cancel; }
		}

		// Editing an item's options in the property grid hands the grid back the item's list.
		[Fact]
		public void OptionsEditorGivesTheGridBackTheOptionsList()
		{
			PropertyListItem item = Item("Size", 3);
			item.OptionsCollection.Add(3);
			item.OptionsCollection.Add(5);
			GridContext grid = new GridContext { Instance = item };
			// Even after a cancelled dialog, the editor returns the very collection it was given.
			object edited = new PropertyOptionsCollectionEditor().EditValue(grid, grid, item.OptionsCollection);
			Assert.Same(item.OptionsCollection, edited);
		}
	}
}
