using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Shared;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// The customize dialog of a CommandBarManager (opened by CommandBarManager.Customize and the
	/// toolbars' "Customize..." item). While it is open the bars are in customize mode.
	/// Toolbars page: show or hide the toolbars, make a new toolbar, delete one (CRemoveForm),
	/// reset one. Commands page: the commands by category; a command is added to a toolbar, and
	/// a toolbar's buttons are moved, removed, given another image (ImageEditor) or other
	/// shortcuts (DORVANEXShortcutsEditorForm).
	/// </summary>
	[ToolboxItem(false)]
	public class CustomizeForm : Form
	{
		/// <summary>
		/// The category listing every command.
		/// </summary>
		public const string AllCommandsCategory = "All Commands";

		private readonly CommandBarManager m_manager;
		private bool m_wasCustomizeMode;
		private bool m_updatingList;

		private readonly TabControl m_tabs = new TabControl();
		private readonly CheckedListBox m_toolbarList = new CheckedListBox();
		private readonly Button m_newToolbar = new Button();
		private readonly Button m_deleteToolbar = new Button();
		private readonly Button m_resetToolbar = new Button();

		private readonly ListBox m_categories = new ListBox();
		private readonly ListBox m_commands = new ListBox();
		private readonly ComboBox m_targetToolbar = new ComboBox();
		private readonly Button m_addCommand = new Button();
		private readonly ListBox m_toolbarButtons = new ListBox();
		private readonly Button m_moveUp = new Button();
		private readonly Button m_moveDown = new Button();
		private readonly Button m_removeButton = new Button();
		private readonly Button m_editImage = new Button();
		private readonly Button m_editShortcuts = new Button();
		private readonly Button m_resetKeyboard = new Button();
		private readonly Button m_close = new Button();

		public CustomizeForm(CommandBarManager manager)
		{
			// ArgumentNullException is thrown on a null manager, so no later member needs to check
			// m_manager.
			if (manager == null)
			{
				throw new ArgumentNullException("manager");
			}
			m_manager = manager;
			InitializeComponent();
			FillToolbars();
			FillCategories();
		}

		/// <summary>
		/// Gets the manager whose bars are customized.
		/// </summary>
		public CommandBarManager Manager
		{
			get { return m_manager; }
		}

		private void InitializeComponent()
		{
			Text = "Customize";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(480, 380);

			m_tabs.Location = new Point(8, 8);
			m_tabs.Size = new Size(464, 330);

			TabPage toolbarsPage = new TabPage("Toolbars");
			m_toolbarList.Location = new Point(8, 8);
			m_toolbarList.Size = new Size(300, 280);
			m_toolbarList.CheckOnClick = true;
			m_toolbarList.ItemCheck += new ItemCheckEventHandler(OnToolbarItemCheck);
			SetButton(m_newToolbar, "&New...", new Point(320, 8), new EventHandler(OnNewToolbar));
			SetButton(m_deleteToolbar, "&Delete...", new Point(320, 40), new EventHandler(OnDeleteToolbar));
			SetButton(m_resetToolbar, "&Reset", new Point(320, 72), new EventHandler(OnResetToolbar));
			toolbarsPage.Controls.AddRange(new Control[] { m_toolbarList, m_newToolbar, m_deleteToolbar, m_resetToolbar });

			TabPage commandsPage = new TabPage("Commands");
			m_categories.Location = new Point(8, 8);
			m_categories.Size = new Size(140, 140);
			m_categories.SelectedIndexChanged += new EventHandler(OnCategoryChanged);
			m_commands.Location = new Point(156, 8);
			m_commands.Size = new Size(180, 140);
			m_commands.DoubleClick += new EventHandler(OnAddCommand);
			m_targetToolbar.Location = new Point(8, 156);
			m_targetToolbar.Size = new Size(140, 21);
			m_targetToolbar.DropDownStyle = ComboBoxStyle.DropDownList;
			m_targetToolbar.SelectedIndexChanged += new EventHandler(OnTargetToolbarChanged);
			SetButton(m_addCommand, "&Add >", new Point(344, 8), new EventHandler(OnAddCommand));
			m_toolbarButtons.Location = new Point(8, 184);
			m_toolbarButtons.Size = new Size(328, 104);
			SetButton(m_moveUp, "Move &Up", new Point(344, 184), new EventHandler(OnMoveUp));
			SetButton(m_moveDown, "Move D&own", new Point(344, 212), new EventHandler(OnMoveDown));
			SetButton(m_removeButton, "Re&move", new Point(344, 240), new EventHandler(OnRemoveButton));
			SetButton(m_editImage, "Edit &Image...", new Point(344, 40), new EventHandler(OnEditImage));
			SetButton(m_editShortcuts, "&Shortcuts...", new Point(344, 72), new EventHandler(OnEditShortcuts));
			SetButton(m_resetKeyboard, "Reset &Keys", new Point(344, 104), new EventHandler(OnResetKeyboard));
			commandsPage.Controls.AddRange(new Control[]
			{
				m_categories, m_commands, m_targetToolbar, m_addCommand, m_toolbarButtons,
				m_moveUp, m_moveDown, m_removeButton, m_editImage, m_editShortcuts, m_resetKeyboard
			});

			m_tabs.TabPages.Add(toolbarsPage);
			m_tabs.TabPages.Add(commandsPage);

			m_close.Text = "Close";
			m_close.Location = new Point(392, 346);
			m_close.Size = new Size(80, 24);
			m_close.DialogResult = DialogResult.OK;
			AcceptButton = m_close;
			CancelButton = m_close;

			Controls.Add(m_tabs);
			Controls.Add(m_close);
		}

		private static void SetButton(Button button, string text, Point location, EventHandler click)
		{
			button.Text = text;
			button.Location = location;
			button.Size = new Size(96, 24);
			button.Click += click;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// The mode in force before opening is saved and restored on close. Customize mode that
			// was already on stays on after the dialog closes.
			m_wasCustomizeMode = CommandBarManager.CustomizeManager.IsCustomizeMode;
			CommandBarManager.CustomizeManager.IsCustomizeMode = true;
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			CommandBarManager.CustomizeManager.IsCustomizeMode = m_wasCustomizeMode;
			base.OnFormClosed(e);
		}

		#region Toolbars

		/// <summary>
		/// Gets the toolbars of the manager (menus and popup menus left out).
		/// </summary>
		public ArrayList GetToolbars()
		{
			ArrayList list = new ArrayList();
			for (int i = 0; i < m_manager.CommandBars.Count; i++)
			{
				Toolbar bar = m_manager.CommandBars[i] as Toolbar;
				if (bar != null && !(bar is PopupMenuBar))
				{
					list.Add(bar);
				}
			}
			return list;
		}

		/// <summary>
		/// The fallback order is Text, then Name, then the type name and ID, for example "Toolbar
		/// 3".
		/// </summary>
		private static string BarName(CommandBar bar)
		{
			if (!string.IsNullOrEmpty(bar.Text))
			{
				return bar.Text;
			}
			return string.IsNullOrEmpty(bar.Name) ? bar.GetType().Name + " " + bar.ID : bar.Name;
		}

		private void FillToolbars()
		{
			// This flag keeps the ItemCheck and SelectedIndexChanged handlers from acting while
			// both lists are rebuilt. The button list is filled once, after the flag is cleared.
			m_updatingList = true;
			try
			{
				// The selection is taken before Clear and found again by bar, since each BarItem
				// is new. If that bar is gone it falls back to the first item, or to -1 when the
				// list is empty.
				object target = m_targetToolbar.SelectedItem;
				m_toolbarList.Items.Clear();
				m_targetToolbar.Items.Clear();
				ArrayList bars = GetToolbars();
				for (int i = 0; i < bars.Count; i++)
				{
					Toolbar bar = (Toolbar)bars[i];
					m_toolbarList.Items.Add(new BarItem(bar), bar.IsUserVisible);
					// Menu bars can be shown or hidden, but commands cannot be added to them.
					if (!(bar is MenuBar))
					{
						m_targetToolbar.Items.Add(new BarItem(bar));
					}
				}
				int index = -1;
				for (int i = 0; target != null && i < m_targetToolbar.Items.Count; i++)
				{
					if (((BarItem)m_targetToolbar.Items[i]).Bar == ((BarItem)target).Bar)
					{
						index = i;
					}
				}
				if (index < 0 && m_targetToolbar.Items.Count > 0)
				{
					index = 0;
				}
				m_targetToolbar.SelectedIndex = index;
			}
			finally
			{
				m_updatingList = false;
			}
			FillToolbarButtons();
		}

		/// <summary>
		/// Shows or hides a toolbar.
		/// </summary>
		public void SetToolbarVisible(Toolbar bar, bool visible)
		{
			if (bar == null)
			{
				return;
			}
			bar.Visible = visible;
			LayoutController.GetInstance().AdjustLayout(m_manager);
		}

		/// <summary>
		/// Makes a new empty toolbar docked at the top.
		/// </summary>
		public Toolbar NewToolbar(string name)
		{
			Toolbar bar = new Toolbar();
			// N is counted before the new bar is added and includes menu bars. Two existing
			// toolbars give "Custom 3". Names are not checked for duplicates.
			bar.Text = string.IsNullOrEmpty(name) ? "Custom " + (GetToolbars().Count + 1) : name;
			bar.Name = bar.Text;
			m_manager.CommandBars.Add(bar);
			m_manager.DockCommandBar(bar, DockEdge.Top, false);
			FillToolbars();
			return bar;
		}

		/// <summary>
		/// Asks (with CRemoveForm) which toolbar to delete and deletes it.
		/// </summary>
		public Toolbar RemoveToolbar()
		{
			using (CRemoveForm form = new CRemoveForm(m_manager))
			{
				form.ShowDialog(this);
				Toolbar bar = form.dorvanexRemoveToolbar;
				// A null choice leaves every toolbar as it is.
				if (bar != null)
				{
					RemoveToolbar(bar);
				}
				return bar;
			}
		}

		/// <summary>
		/// Deletes a toolbar: it leaves its dock row or frame and the manager.
		/// </summary>
		public void RemoveToolbar(Toolbar bar)
		{
			if (bar == null)
			{
				return;
			}
			// The bar leaves its dock row first. The frame is read before Dispose and is disposed
			// only once it holds no other bar.
			if (bar.CurrentDockBar != null)
			{
				bar.CurrentDockBar.RemoveCommandBar(bar);
			}
			CommandBarFrame frame = bar.Parent as CommandBarFrame;
			m_manager.CommandBars.Remove(bar);
			bar.Dispose();
			if (frame != null && frame.Controls.Count == 0)
			{
				frame.Dispose();
			}
			LayoutController.GetInstance().AdjustLayout(m_manager);
			FillToolbars();
		}

		private Toolbar SelectedListToolbar
		{
			get
			{
				BarItem item = m_toolbarList.SelectedItem as BarItem;
				return item == null ? null : item.Bar;
			}
		}

		private void OnToolbarItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (m_updatingList)
			{
				return;
			}
			// NewValue is the state about to be applied, because ItemCheck fires before the check
			// changes.
			BarItem item = m_toolbarList.Items[e.Index] as BarItem;
			if (item != null)
			{
				SetToolbarVisible(item.Bar, e.NewValue == CheckState.Checked);
			}
		}

		private void OnNewToolbar(object sender, EventArgs e)
		{
			NewToolbar(null);
		}

		private void OnDeleteToolbar(object sender, EventArgs e)
		{
			RemoveToolbar();
		}

		private void OnResetToolbar(object sender, EventArgs e)
		{
			Toolbar bar = SelectedListToolbar;
			if (bar != null)
			{
				bar.Reset();
				FillToolbarButtons();
			}
		}

		#endregion

		#region Commands

		/// <summary>
		/// Gets the command categories (the groups of the commands) with "All Commands" first.
		/// </summary>
		public ArrayList GetCategories()
		{
			ArrayList groups = new ArrayList();
			foreach (CommandEntry entry in AllEntries())
			{
				// Commands with no group are listed only under All Commands.
				string group = string.IsNullOrEmpty(entry.Group) ? "" : entry.Group;
				if (group.Length > 0 && !groups.Contains(group))
				{
					groups.Add(group);
				}
			}
			groups.Sort();
			// All Commands is inserted after sorting, so it always stays first.
			groups.Insert(0, AllCommandsCategory);
			return groups;
		}

		/// <summary>
		/// Gets the commands of a category, by text.
		/// </summary>
		public ArrayList GetCommands(string category)
		{
			ArrayList list = new ArrayList();
			foreach (CommandEntry entry in AllEntries())
			{
				// A null category gives every command.
				if (category == null || category == AllCommandsCategory || entry.Group == category)
				{
					list.Add(entry);
				}
			}
			list.Sort(new EntryComparer());
			return list;
		}

		private ArrayList AllEntries()
		{
			ArrayList list = new ArrayList();
			foreach (DictionaryEntry item in m_manager.CmdManager.AllCommands)
			{
				CommandEntry entry = item.Value as CommandEntry;
				// Only entries with a positive CommandID are listed anywhere in the dialog.
				if (entry != null && entry.CommandID > 0)
				{
					list.Add(entry);
				}
			}
			return list;
		}

		/// <summary>
		/// Puts a button of a command in a toolbar at index (-1: at the end): a copy of a button
		/// the command already has, or a new button of the command's type.
		/// </summary>
		public ToolbarButton AddCommandToToolbar(CommandEntry entry, Toolbar bar, int index)
		{
			if (entry == null || bar == null)
			{
				return null;
			}
			ToolbarButton button = null;
			ArrayList objects = m_manager.CmdManager.ObjectsFromCommand(entry.CommandID);
			// The first ToolbarButton among the command's objects is cloned, so the new button
			// keeps its settings.
			for (int i = 0; objects != null && i < objects.Count && button == null; i++)
			{
				ToolbarButton source = objects[i] as ToolbarButton;
				if (source != null)
				{
					button = source.Clone() as ToolbarButton;
				}
			}
			if (button == null)
			{
				// CommandType is used only when it derives from ToolbarButton. It needs a
				// parameterless constructor, or Activator.CreateInstance throws.
				Type type = entry.CommandType != null && typeof(ToolbarButton).IsAssignableFrom(entry.CommandType)
					? entry.CommandType : typeof(ToolbarButton);
				button = (ToolbarButton)Activator.CreateInstance(type);
				button.ID = entry.CommandID;
				button.Text = entry.CommandText;
			}
			button.CmdBarManager = m_manager;
			button.Visible = true;
			bar.InsertButton(index, button);
			bar.UpdateToolbarSize();
			FillToolbarButtons();
			return button;
		}

		/// <summary>
		/// Takes a button out of its toolbar.
		/// </summary>
		public void RemoveButton(ToolbarButton button)
		{
			Toolbar bar = button == null ? null : button.ParentCommandBar as Toolbar;
			if (bar == null)
			{
				return;
			}
			bar.RemoveButton(button);
			bar.UpdateToolbarSize();
			FillToolbarButtons();
		}

		/// <summary>
		/// Moves a button to another place in its toolbar.
		/// </summary>
		public void MoveButton(ToolbarButton button, int newIndex)
		{
			Toolbar bar = button == null ? null : button.ParentCommandBar as Toolbar;
			if (bar == null)
			{
				return;
			}
			int count = bar.ItemCollection.Count;
			// The index is checked against the count before removal. Move Up on the first item
			// gives -1 and Move Down on the last gives count, and both do nothing.
			if (newIndex < 0 || newIndex >= count)
			{
				return;
			}
			bar.RemoveButton(button);
			bar.InsertButton(newIndex, button);
			bar.UpdateToolbarSize();
			FillToolbarButtons();
			// The list was rebuilt with new items, so the moved button is selected again by
			// lookup.
			m_toolbarButtons.SelectedItem = FindButtonItem(button);
		}

		/// <summary>
		/// Edits the image of a button in the ImageEditor; OK gives the button the edited image.
		/// </summary>
		public DialogResult EditButtonImage(ToolbarButton button)
		{
			if (button == null)
			{
				return DialogResult.Cancel;
			}
			// The custom image comes first, then the displayed one. With neither, the editor
			// starts empty.
			Image image = button.CustomImage ?? button.GetDisplayImage(false);
			using (ImageEditor editor = image != null ? new ImageEditor(image) : new ImageEditor())
			{
				DialogResult result = editor.ShowDialog(this);
				if (result == DialogResult.OK && editor.EditedImage != null)
				{
					// A copy is stored, independent of the editor that is disposed right after.
					button.SetCustomImage(new Bitmap(editor.EditedImage), true);
					Toolbar bar = button.ParentCommandBar as Toolbar;
					if (bar != null)
					{
						bar.UpdateToolbarSize();
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Edits the shortcuts of a button's command with DORVANEXShortcutsEditorForm.
		/// </summary>
		public void EditShortcuts(ToolbarButton button)
		{
			if (button == null)
			{
				return;
			}
			using (DORVANEXShortcutsEditorForm form = new DORVANEXShortcutsEditorForm(button))
			{
				form.ShowDialog(this);
			}
		}

		private ToolbarButton SelectedToolbarButton
		{
			get
			{
				ButtonItem item = m_toolbarButtons.SelectedItem as ButtonItem;
				return item == null ? null : item.Button;
			}
		}

		private Toolbar TargetToolbar
		{
			get
			{
				BarItem item = m_targetToolbar.SelectedItem as BarItem;
				return item == null ? null : item.Bar;
			}
		}

		private void FillCategories()
		{
			m_categories.Items.Clear();
			ArrayList categories = GetCategories();
			for (int i = 0; i < categories.Count; i++)
			{
				m_categories.Items.Add(categories[i]);
			}
			if (m_categories.Items.Count > 0)
			{
				m_categories.SelectedIndex = 0;
			}
		}

		private void OnCategoryChanged(object sender, EventArgs e)
		{
			m_commands.Items.Clear();
			ArrayList commands = GetCommands(m_categories.SelectedItem as string);
			for (int i = 0; i < commands.Count; i++)
			{
				m_commands.Items.Add(new EntryItem((CommandEntry)commands[i]));
			}
		}

		private void FillToolbarButtons()
		{
			m_toolbarButtons.Items.Clear();
			Toolbar bar = TargetToolbar;
			if (bar == null)
			{
				return;
			}
			for (int i = 0; i < bar.ItemCollection.Count; i++)
			{
				ToolbarButton button = bar.ItemCollection[i] as ToolbarButton;
				// The bar's CustomizeButton is not offered for editing.
				if (button != null && !(button is CustomizeButton))
				{
					m_toolbarButtons.Items.Add(new ButtonItem(button));
				}
			}
		}

		private ButtonItem FindButtonItem(ToolbarButton button)
		{
			for (int i = 0; i < m_toolbarButtons.Items.Count; i++)
			{
				ButtonItem item = (ButtonItem)m_toolbarButtons.Items[i];
				if (item.Button == button)
				{
					return item;
				}
			}
			return null;
		}

		private void OnTargetToolbarChanged(object sender, EventArgs e)
		{
			if (!m_updatingList)
			{
				FillToolbarButtons();
			}
		}

		private void OnAddCommand(object sender, EventArgs e)
		{
			EntryItem item = m_commands.SelectedItem as EntryItem;
			if (item != null)
			{
				AddCommandToToolbar(item.Entry, TargetToolbar, -1);
			}
		}

		private void OnMoveUp(object sender, EventArgs e)
		{
			ToolbarButton button = SelectedToolbarButton;
			if (button != null && button.ParentCommandBar != null)
			{
				MoveButton(button, button.ParentCommandBar.ItemCollection.IndexOf(button) - 1);
			}
		}

		private void OnMoveDown(object sender, EventArgs e)
		{
			ToolbarButton button = SelectedToolbarButton;
			if (button != null && button.ParentCommandBar != null)
			{
				MoveButton(button, button.ParentCommandBar.ItemCollection.IndexOf(button) + 1);
			}
		}

		private void OnRemoveButton(object sender, EventArgs e)
		{
			RemoveButton(SelectedToolbarButton);
		}

		private void OnEditImage(object sender, EventArgs e)
		{
			EditButtonImage(SelectedToolbarButton);
		}

		private void OnEditShortcuts(object sender, EventArgs e)
		{
			ToolbarButton button = SelectedToolbarButton;
			// With no toolbar button selected, the shortcuts of the selected command are edited
			// instead.
			if (button == null)
			{
				EntryItem item = m_commands.SelectedItem as EntryItem;
				if (item != null)
				{
					using (DORVANEXShortcutsEditorForm form = new DORVANEXShortcutsEditorForm(item.Entry))
					{
						form.ShowDialog(this);
					}
				}
				return;
			}
			EditShortcuts(button);
		}

		private void OnResetKeyboard(object sender, EventArgs e)
		{
			m_manager.CmdManager.ResetKeyboardSettings();
		}

		#endregion

		private class BarItem
		{
			public readonly Toolbar Bar;

			public BarItem(Toolbar bar)
			{
				Bar = bar;
			}

			public override string ToString()
			{
				return BarName(Bar);
			}
		}

		private class ButtonItem
		{
			public readonly ToolbarButton Button;

			public ButtonItem(ToolbarButton button)
			{
				Button = button;
			}

			public override string ToString()
			{
				if (Button.IsSeparator)
				{
					return "----";
				}
				// Mnemonic ampersands are dropped, so "&Open" shows as "Open".
				return string.IsNullOrEmpty(Button.Text) ? Button.GetType().Name + " " + Button.ID : Button.Text.Replace("&", "");
			}
		}

		private class EntryItem
		{
			public readonly CommandEntry Entry;

			public EntryItem(CommandEntry entry)
			{
				Entry = entry;
			}

			public override string ToString()
			{
				string text = string.IsNullOrEmpty(Entry.CommandText) ? Entry.CommandName : Entry.CommandText;
				return string.IsNullOrEmpty(text) ? "Command " + Entry.CommandID : text.Replace("&", "");
			}
		}

		private class EntryComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				// Commands are ordered by their shown text, case-insensitive in the current
				// culture.
				return string.Compare(new EntryItem((CommandEntry)x).ToString(), new EntryItem((CommandEntry)y).ToString(), StringComparison.CurrentCultureIgnoreCase);
			}
		}
	}
}
