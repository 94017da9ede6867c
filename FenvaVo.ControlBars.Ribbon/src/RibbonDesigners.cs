using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FenvaVo.ControlBars;

namespace FenvaVo.ControlBars.Ribbon
{
	/// <summary>
	/// Designer of a group of a ribbon category item: its Add... verbs create a command of the kind
	/// and put it at the end of the group.
	/// </summary>
	public class CategoryItemGroupDesigner : ComponentDesigner
	{
		/// <summary>
		/// Each group gets its own pair of bitmaps.
		/// </summary>
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			CategoryItemGroup group = component as CategoryItemGroup;
			if (group != null)
			{
				// The two hot spots under a group in the designer: move the group, open its menu.
				group.DesignHotSpot = CreateHotSpot(false);
				group.DesignHotSpotMenu = CreateHotSpot(true);
			}
		}

		/// <summary>
		/// 15x15 pixels; DrawRectangle covers width + 1 pixels, so 0..14 draws the border on the
		/// outermost pixels. The menu spot shows a down-pointing triangle, the other a plus sign.
		/// </summary>
		private static Bitmap CreateHotSpot(bool menu)
		{
			Bitmap bitmap = new Bitmap(15, 15);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(SystemColors.Window);
				g.DrawRectangle(SystemPens.ControlDark, 0, 0, 14, 14);
				if (menu)
				{
					g.FillPolygon(SystemBrushes.ControlText, new Point[] { new Point(4, 6), new Point(11, 6), new Point(7, 10) });
				}
				else
				{
					g.DrawLine(SystemPens.ControlText, 7, 3, 7, 11);
					g.DrawLine(SystemPens.ControlText, 3, 7, 11, 7);
				}
			}
			return bitmap;
		}

		private CategoryItemGroup Group
		{
			get { return Component as CategoryItemGroup; }
		}

		/// <summary>Creates a component of the type through the designer host and adds it to the group.</summary>
		protected ToolbarButton AddItem(Type type)
		{
			// Creating through the host sites the component, so it gets a name and is serialized
			// with the form.
			IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
			ToolbarButton button = host.CreateComponent(type) as ToolbarButton;
			// A type that is not a ToolbarButton adds nothing and returns null.
			if (button != null)
			{
				AddExistingComponent(button);
			}
			return button;
		}

		public void AddExistingComponent(IComponent component)
		{
			CategoryItemGroup group = Group;
			ToolbarButton button = component as ToolbarButton;
			// Anything but a ToolbarButton, or a designer without a group, is ignored.
			if (group == null || button == null)
			{
				return;
			}
			if (group.CategoryItemParent != null)
			{
				button.ParentCommandBar = group.CategoryItemParent;
			}
			group.Items.Add(button);
			if (group.CategoryItemParent != null)
			{
				// The category item is re-stretched before its panel is laid out, so the panel
				// works with the item's new size.
				group.CategoryItemParent.Stretch(-1, true, true);
				CategoryPanel panel = group.CategoryItemParent.Parent as CategoryPanel;
				if (panel != null)
				{
					panel.AdjustLayout();
					panel.Refresh();
				}
			}
			ISelectionService selection = GetService(typeof(ISelectionService)) as ISelectionService;
			if (selection != null)
			{
				// Selecting the new component shows it in the property grid.
				selection.SetSelectedComponents(new object[] { component });
			}
		}

		public void AddButton(object sender, EventArgs e) { AddItem(typeof(ToolbarButton)); }
		public void AddGalleryButton(object sender, EventArgs e) { AddItem(typeof(ToolbarGalleryButton)); }
		public void AddButtonGroup(object sender, EventArgs e) { AddItem(typeof(ToolbarButtonGroup)); }
		public void AddCheckBox(object sender, EventArgs e) { AddItem(typeof(ToolbarCheckBoxButton)); }
		public void AddComboBoxButton(object sender, EventArgs e) { AddItem(typeof(ToolbarComboBoxButton)); }
		public void AddFontComboBoxButton(object sender, EventArgs e) { AddItem(typeof(SmartFontComboBoxButton)); }
		public void AddEditBoxButton(object sender, EventArgs e) { AddItem(typeof(ToolbarEditBoxButton)); }
		public void AddColorButton2007(object sender, EventArgs e) { AddItem(typeof(ColorButton)); }
		public void AddMenuButton(object sender, EventArgs e) { AddItem(typeof(ToolbarMenuButton)); }
		public void AddLabelButton(object sender, EventArgs e) { AddItem(typeof(ToolbarLabelButton)); }
		public void AddLinkButton(object sender, EventArgs e) { AddItem(typeof(ToolbarLinkLabel)); }
		public void AddSmartSpinButton(object sender, EventArgs e) { AddItem(typeof(ToolbarSpinButton)); }
		public void AddDateTimeButton(object sender, EventArgs e) { AddItem(typeof(ToolbarDateTimeControl)); }
		public void AddUndoButton(object sender, EventArgs e) { AddItem(typeof(SmartUndoButton)); }
		public void AddTrackBarButton(object sender, EventArgs e) { AddItem(typeof(SmartTrackBarButton)); }
		public void AddProgressBarButton(object sender, EventArgs e) { AddItem(typeof(SmartProgressBarButton)); }

		/// <summary>A menu button that also runs its own command (its arrow opens the menu).</summary>
		public void AddSplitButton(object sender, EventArgs e)
		{
			ToolbarButton button = AddItem(typeof(ToolbarMenuButton));
			if (button != null)
			{
				// Set after AddItem, so the button is already in the group and selected when it
				// becomes a split button.
				button.CanExecuteDefaultCommand = true;
			}
		}

		public void AddSeparator(object sender, EventArgs e)
		{
			ToolbarButton button = AddItem(typeof(ToolbarButton));
			if (button != null)
			{
				// A separator is a plain ToolbarButton with IsSeparator set.
				button.IsSeparator = true;
			}
		}
	}

	/// <summary>Designer of a ribbon category item: adds groups of commands and the launch button.</summary>
	public class CategoryItemDesigner : ControlDesigner
	{
		private CategoryItem Item
		{
			get { return Control as CategoryItem; }
		}

		/// <summary>Adds a group whose commands stand in columns.</summary>
		public void AddVertGroup(object sender, EventArgs e)
		{
			AddGroup(ItemAlignment.ByColumn);
		}

		/// <summary>Adds a group whose commands stand in rows.</summary>
		public void AddHorzGroup(object sender, EventArgs e)
		{
			AddGroup(ItemAlignment.ByRow);
		}

		private void AddGroup(ItemAlignment alignment)
		{
			IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
			CategoryItemGroup group = host.CreateComponent(typeof(CategoryItemGroup)) as CategoryItemGroup;
			// The parent and alignment are set before the group joins ItemGroups.
			group.CategoryItemParent = Item;
			group.Alignment = alignment;
			Item.ItemGroups.Add(group);
			Relayout();
		}

		public void AddLaunchButton(object sender, EventArgs e)
		{
			// There is at most one launch button; a second call does nothing.
			if (Item.LaunchButton == null)
			{
				IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
				Item.LaunchButton = host.CreateComponent(typeof(ToolbarLaunchButton)) as ToolbarLaunchButton;
				Relayout();
			}
		}

		public void RemoveLaunchButton(object sender, EventArgs e)
		{
			ToolbarLaunchButton button = Item.LaunchButton;
			if (button != null)
			{
				// Detached from the item before being destroyed, so the item never holds a
				// destroyed component.
				Item.LaunchButton = null;
				IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
				host.DestroyComponent(button);
				Relayout();
			}
		}

		private void Relayout()
		{
			Item.Stretch(-1, true, true);
			CategoryPanel panel = Item.Parent as CategoryPanel;
			if (panel != null)
			{
				panel.AdjustLayout();
				panel.Refresh();
			}
		}
	}

	/// <summary>Designer of a ribbon category: adds category items.</summary>
	public class CategoryPanelDesigner : ControlDesigner
	{
		public void AddCategoryItem(object sender, EventArgs e)
		{
			CategoryPanel panel = Control as CategoryPanel;
			IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
			CategoryItem item = host.CreateComponent(typeof(CategoryItem)) as CategoryItem;
			// The text defaults to the site name, or empty when the item is not sited.
			item.Text = item.Site != null ? item.Site.Name : "";
			item.SmartMode = true;
			if (panel.ParentCommandBarManager != null)
			{
				// Takes the manager's next ID and advances it, e.g. NextButtonID 100 gives the
				// item and its default button 100 and leaves 101. Without a manager the IDs stay
				// as created.
				item.ID = panel.ParentCommandBarManager.NextButtonID;
				panel.ParentCommandBarManager.NextButtonID = item.ID + 1;
				item.DefaultButton.ID = item.ID;
			}
			panel.CategoryItems.Add(item);
			// Every new category item starts with one group.
			CategoryItemGroup group = host.CreateComponent(typeof(CategoryItemGroup)) as CategoryItemGroup;
			group.CategoryItemParent = item;
			item.ItemGroups.Add(group);
			item.Stretch(-1, true, true);
			panel.AdjustLayout();
			panel.Refresh();
		}
	}

	/// <summary>Edits the category items of a category.</summary>
	public class CategoryItemCollectionEditor : CollectionEditor
	{
		/// <summary>
		/// With no type given, the collection is taken as CollectionWithEvents; the items created
		/// are always CategoryItem.
		/// </summary>
		public CategoryItemCollectionEditor() : base(typeof(FenvaVo.Shared.CollectionWithEvents))
		{
		}

		public CategoryItemCollectionEditor(Type type) : base(type)
		{
		}

		protected override Type CreateCollectionItemType()
		{
			return typeof(CategoryItem);
		}
	}

	/// <summary>Edits the commands (MiniToolbarButtonState) of a mini toolbar.</summary>
	public class MiniToolbarItemsCollectionEditor : CollectionEditor
	{
		public MiniToolbarItemsCollectionEditor() : base(typeof(FenvaVo.Shared.CollectionWithEvents))
		{
		}

		public MiniToolbarItemsCollectionEditor(Type type) : base(type)
		{
		}

		protected override Type CreateCollectionItemType()
		{
			return typeof(MiniToolbarButtonState);
		}
	}
}
