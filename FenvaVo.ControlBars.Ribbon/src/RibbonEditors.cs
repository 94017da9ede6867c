using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.ControlBars;

namespace FenvaVo.ControlBars.Ribbon
{
	/// <summary>
	/// The designer's dialogs for a ribbon share this frame: a checked list of the ribbon's commands
	/// with OK and Cancel; OK hands the checked commands to Apply.
	/// </summary>
	public abstract class RibbonCommandsCheckForm : Form
	{
		protected readonly IDesignerHost m_host;
		protected readonly RibbonControl m_ribbon;
		protected readonly CheckedListBox m_listCommands = new CheckedListBox();
		protected readonly Panel m_top = new Panel();

		/// <summary>
		/// The list holds every command of the ribbon, all unchecked; subclasses call CheckCommands
		/// after this constructor returns.
		/// </summary>
		protected RibbonCommandsCheckForm(IDesignerHost host, RibbonControl ribbon, string title)
		{
			m_host = host;
			m_ribbon = ribbon;
			Text = title;
			ClientSize = new Size(360, 420);
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			StartPosition = FormStartPosition.CenterParent;
			m_top.Dock = DockStyle.Top;
			// Height 0 hides the top panel; a subclass that puts controls on it sets a height.
			m_top.Height = 0;
			m_listCommands.Dock = DockStyle.Fill;
			m_listCommands.CheckOnClick = true;
			Panel buttons = new Panel();
			buttons.Dock = DockStyle.Bottom;
			buttons.Height = 36;
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(192, 6, 75, 24);
			ok.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(276, 6, 75, 24);
			cancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			buttons.Controls.Add(ok);
			buttons.Controls.Add(cancel);
			// Docking is done from the last added control back, so the Fill list, added first,
			// takes only the room left by the top and bottom panels.
			Controls.Add(m_listCommands);
			Controls.Add(m_top);
			Controls.Add(buttons);
			AcceptButton = ok;
			CancelButton = cancel;
			foreach (ToolbarButton button in ribbon.GetCommandButtons(null))
			{
				m_listCommands.Items.Add(new CommandEntryItem(button));
			}
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);
			// Closing with Cancel or the close box applies nothing.
			if (DialogResult == DialogResult.OK)
			{
				ArrayList ids = new ArrayList();
				foreach (CommandEntryItem item in m_listCommands.CheckedItems)
				{
					ids.Add(item.Button.ID);
				}
				Apply(ids);
				IComponentChangeService changes = m_host.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				if (changes != null)
				{
					// Reported as a change of the whole ribbon (no member), so the designer sees
					// the edit as unsaved.
					changes.OnComponentChanged(m_ribbon, null, null, null);
				}
			}
		}

		/// <summary>Checks the commands whose IDs are in the list.</summary>
		protected void CheckCommands(IList ids)
		{
			for (int i = 0; i < m_listCommands.Items.Count; i++)
			{
				// Contains compares with Equals, so boxed int IDs match by value.
				m_listCommands.SetItemChecked(i, ids.Contains(((CommandEntryItem)m_listCommands.Items[i]).Button.ID));
			}
		}

		/// <summary>Takes the IDs of the checked commands.</summary>
		protected abstract void Apply(ArrayList ids);

		protected sealed class CommandEntryItem
		{
			public readonly ToolbarButton Button;

			public CommandEntryItem(ToolbarButton button)
			{
				Button = button;
			}

			public override string ToString()
			{
				// For example "&Paste" with ID 12 shows as "Paste (12)", so commands with the same
				// text can be told apart.
				return (Button.Text ?? "").Replace("&", "") + " (" + Button.ID + ")";
			}
		}
	}

	/// <summary>Chooses the commands the quick access toolbar starts with (QATInitialStateCollection).</summary>
	public class QuickAccessToolbarEditor : RibbonCommandsCheckForm
	{
		public QuickAccessToolbarEditor(IDesignerHost host, RibbonControl ribbon) : base(host, ribbon, "Quick Access Toolbar")
		{
			ArrayList ids = new ArrayList();
			for (int i = 0; i < ribbon.QATInitialStateCollection.Count; i++)
			{
				ToolbarButtonState state = ribbon.QATInitialStateCollection[i] as ToolbarButtonState;
				if (state != null)
				{
					ids.Add(state.ID);
				}
			}
			CheckCommands(ids);
		}

		protected override void Apply(ArrayList ids)
		{
			// Each checked ID becomes a new ToolbarButtonState(id, true).
			CollectionWithEventsHelper.Replace(m_ribbon.QATInitialStateCollection, ids, delegate(int id) { return new ToolbarButtonState(id, true); });
		}
	}

	/// <summary>Chooses the commands of the groups offered in the customize dialog (CmdGroupManager).</summary>
	public class RibbonCommandsEditor : RibbonCommandsCheckForm
	{
		private readonly ComboBox m_groups = new ComboBox();
		private RibbonCustomizeGroup m_group;

		public RibbonCommandsEditor(IDesignerHost host, RibbonControl ribbon) : base(host, ribbon, "Command Groups")
		{
			if (ribbon.CmdGroupManager == null)
			{
				// Created through the host so the manager is sited and serialized; this happens
				// when the dialog opens, before OK or Cancel.
				ribbon.CmdGroupManager = host.CreateComponent(typeof(RibbonGroupManager)) as RibbonGroupManager;
			}
			m_top.Height = 32;
			m_groups.SetBounds(4, 5, 200, 21);
			m_groups.DropDownStyle = ComboBoxStyle.DropDownList;
			Button add = new Button();
			add.Text = "Add Group";
			add.SetBounds(210, 4, 90, 24);
			m_top.Controls.Add(m_groups);
			m_top.Controls.Add(add);
			foreach (object group in ribbon.CmdGroupManager.CustomizeGroups)
			{
				m_groups.Items.Add(group);
			}
			m_groups.SelectedIndexChanged += delegate { SelectGroup(m_groups.SelectedItem as RibbonCustomizeGroup); };
			add.Click += delegate
			{
				RibbonCustomizeGroup group = m_host.CreateComponent(typeof(RibbonCustomizeGroup)) as RibbonCustomizeGroup;
				// An unsited group is named from the count, e.g. with two groups listed it becomes
				// "Group3".
				group.GroupName = group.Site != null ? group.Site.Name : "Group" + (m_groups.Items.Count + 1);
				m_ribbon.CmdGroupManager.CustomizeGroups.Add(group);
				m_groups.Items.Add(group);
				m_groups.SelectedItem = group;
			};
			if (m_groups.Items.Count > 0)
			{
				m_groups.SelectedIndex = 0;
			}
		}

		private void SelectGroup(RibbonCustomizeGroup group)
		{
			// The checks of the group being left are written to its CommandsList now, so switching
			// groups keeps them; the write does not wait for OK.
			StoreGroup();
			m_group = group;
			// No group clears every check.
			CheckCommands(group != null ? (IList)group.CommandsList : new ArrayList());
		}

		private void StoreGroup()
		{
			if (m_group == null)
			{
				return;
			}
			ArrayList ids = new ArrayList();
			foreach (CommandEntryItem item in m_listCommands.CheckedItems)
			{
				ids.Add(item.Button.ID);
			}
			CollectionWithEventsHelper.Replace(m_group.CommandsList, ids, delegate(int id) { return id; });
		}

		protected override void Apply(ArrayList ids)
		{
			// The ids argument is not used; the checks of the current group are read again by
			// StoreGroup.
			StoreGroup();
		}
	}

	/// <summary>Chooses the buttons of the command bar manager that stand on no bar (StandAloneButtons).</summary>
	public class StandAloneButtonsEditor : RibbonCommandsCheckForm
	{
		public StandAloneButtonsEditor(IDesignerHost host, RibbonControl ribbon) : base(host, ribbon, "Stand-alone Buttons")
		{
			ArrayList ids = new ArrayList();
			if (ribbon.ParentCommandBarManager != null)
			{
				foreach (object obj in ribbon.ParentCommandBarManager.StandAloneButtons)
				{
					ToolbarButton button = obj as ToolbarButton;
					if (button != null)
					{
						ids.Add(button.ID);
					}
				}
			}
			CheckCommands(ids);
		}

		protected override void Apply(ArrayList ids)
		{
			CommandBarManager manager = m_ribbon.ParentCommandBarManager;
			if (manager == null)
			{
				return;
			}
			// StandAloneButtons holds the button objects, not IDs; it is emptied and refilled in
			// list order.
			manager.StandAloneButtons.Clear();
			foreach (CommandEntryItem item in m_listCommands.CheckedItems)
			{
				manager.StandAloneButtons.Add(item.Button);
			}
		}
	}

	/// <summary>Fills a collection with one new entry per command ID.</summary>
	internal static class CollectionWithEventsHelper
	{
		public delegate object EntryFactory(int id);

		public static void Replace(FenvaVo.Shared.CollectionWithEvents collection, ArrayList ids, EntryFactory create)
		{
			// DisposeElementsOnClear is switched off before Clear and left off afterwards.
			collection.DisposeElementsOnClear = false;
			collection.Clear();
			// Each entry of ids is unboxed to int, so the list must hold only ints.
			foreach (int id in ids)
			{
				collection.Add(create(id));
			}
		}
	}

	/// <summary>
	/// Edits the commands of a mini toolbar: the ribbon's commands are dragged from the tree onto
	/// the preview bar (a DesignPopupBar); the list shows the bar's commands, and a selected one can
	/// be removed or made to start a new row. OK stores the bar in the mini toolbar's Items.
	/// </summary>
	public class MiniToolbarEditor : Form
	{
		private readonly IDesignerHost m_host;
		private readonly RibbonMiniToolbar m_miniToolbar;
		private readonly TreeView m_tree = new TreeView();
		private readonly ListBox m_list = new ListBox();
		private readonly Panel m_preview = new Panel();
		private readonly DesignPopupBar m_bar;

		public MiniToolbarEditor(IDesignerHost host, RibbonMiniToolbar miniToolbar)
		{
			m_host = host;
			m_miniToolbar = miniToolbar;
			Text = "Edit MiniToolbar";
			ClientSize = new Size(560, 400);
			StartPosition = FormStartPosition.CenterParent;
			m_tree.SetBounds(8, 8, 220, 344);
			m_tree.ItemDrag += delegate(object sender, ItemDragEventArgs e) { m_tree.DoDragDrop(e.Item, DragDropEffects.Move); };
			m_preview.SetBounds(236, 8, 316, 60);
			m_preview.BorderStyle = BorderStyle.FixedSingle;
			m_list.SetBounds(236, 76, 316, 240);
			Button remove = new Button();
			remove.Text = "Remove";
			remove.SetBounds(236, 324, 90, 24);
			Button newRow = new Button();
			newRow.Text = "New Row";
			newRow.SetBounds(332, 324, 90, 24);
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(396, 364, 75, 24);
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(477, 364, 75, 24);
			Controls.AddRange(new Control[] { m_tree, m_preview, m_list, remove, newRow, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;

			m_bar = new DesignPopupBar(miniToolbar);
			m_bar.SmartMode = true;
			// UpdateList keeps this list in step with the bar, entry for entry.
			m_bar.SetListBox(m_list);
			m_bar.ParentCommandBarManager = miniToolbar.Ribbon.ParentCommandBarManager;
			m_bar.Parent = m_preview;
			m_bar.Location = Point.Empty;
			m_bar.Visible = true;

			FillTree();
			LoadBar();

			remove.Click += delegate
			{
				ToolbarButton button = SelectedBarButton();
				if (button != null)
				{
					m_bar.ItemCollection.Remove(button);
				}
			};
			newRow.Click += delegate
			{
				// The index is kept because UpdateList refills the list and loses the selection.
				int index = m_list.SelectedIndex;
				ToolbarButton button = SelectedBarButton();
				if (button != null)
				{
					// Wrap on a button makes it start a new row; pressing again undoes it.
					button.Wrap = !button.Wrap;
					m_bar.AdjustLayout();
					m_bar.UpdateList();
					m_list.SelectedIndex = index;
				}
			};
		}

		private ToolbarButton SelectedBarButton()
		{
			int index = m_list.SelectedIndex;
			// SelectedBarButton relies on list positions equaling ItemCollection positions; no
			// selection (-1) gives null.
			return index >= 0 && index < m_bar.ItemCollection.Count ? (ToolbarButton)m_bar.ItemCollection[index] : null;
		}

		private void FillTree()
		{
			RibbonControl ribbon = m_miniToolbar.Ribbon;
			for (int i = 0; i < ribbon.CategoryCollection.Count; i++)
			{
				CategoryPanel panel = (CategoryPanel)ribbon.CategoryCollection[i];
				TreeNode node = m_tree.Nodes.Add(panel.Text);
				foreach (ToolbarButton button in ribbon.GetCommandButtons(panel))
				{
					TreeNode child = node.Nodes.Add((button.Text ?? "").Replace("&", ""));
					child.Tag = button;
				}
			}
			m_tree.ExpandAll();
		}

		/// <summary>Puts copies of the mini toolbar's commands on the preview bar.</summary>
		private void LoadBar()
		{
			CommandBarManager manager = m_miniToolbar.Ribbon.ParentCommandBarManager;
			for (int i = 0; i < m_miniToolbar.Items.Count; i++)
			{
				MiniToolbarButtonState state = m_miniToolbar.Items[i] as MiniToolbarButtonState;
				// States whose ID has no command in the manager, or with no manager at all, are
				// skipped.
				ArrayList objects = state == null || manager == null ? null : manager.CmdManager.ObjectsFromCommand(state.ID);
				if (objects == null || objects.Count == 0)
				{
					continue;
				}
				// The bar gets a clone of the first object found for the ID, not the ribbon's own
				// button.
				ToolbarButton button = ((ToolbarButton)objects[0]).Clone() as ToolbarButton;
				// RowStart of the stored state becomes Wrap on the bar, the form the bar lays out
				// by.
				button.Wrap = state.RowStart;
				m_bar.ItemCollection.Add(button);
			}
			m_bar.AdjustLayout();
			m_bar.UpdateList();
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);
			if (DialogResult == DialogResult.OK)
			{
				// Turned off before UpdateState writes the bar's commands into Items.
				m_miniToolbar.Items.DisposeElementsOnClear = false;
				m_bar.UpdateState();
				IComponentChangeService changes = m_host.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				if (changes != null)
				{
					changes.OnComponentChanged(m_miniToolbar, null, null, null);
				}
			}
		}
	}
}
