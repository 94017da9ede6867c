using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// Owns the command bars of a form: the four dock bars at the form's edges that the bars
	/// are docked into in rows, the floating bars, the command table (CmdManager) and the
	/// keyboard shortcuts. Every clicked button is reported through ExecuteCommand.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(true)]
	[Description("Provides FenvaVo CommandBarManager component")]
	[Designer(typeof(FenvaVo.ControlBars.Design.DORVANEXCommandbarManagerDesigner))]
	public class CommandBarManager : Component, ISupportInitialize, IMessageFilter, ICommBarMgrUI
	{
		private static CustomizeManager s_customizeManager = new CustomizeManager();

		/// <summary>
		/// 0 while the bars of a form are being created (between BeginInit and EndInit) and while a
		/// saved state is read; 1 otherwise.
		/// </summary>
		public static int SerializationComplete = 1;

		private Form m_parentForm;
		private readonly CommandBarCollection m_commandBars = new CommandBarCollection();
		private readonly ArrayList m_standAloneBars = new ArrayList();
		private readonly ArrayList m_standAloneButtons = new ArrayList();
		private readonly DockBarCollection m_dockBars = new DockBarCollection();
		private readonly CommandManager m_cmdManager = new CommandManager();
		private int m_nextButtonID = 1;
		private int m_nextToolBarID = 1;
		private bool m_showToolTips = true;
		private bool m_forceShowTooltips;
		private bool m_showShortCutsInToolTips = true;
		private bool m_displayHDPIImages;
		private bool m_allowCustomize = true;
		private VisualStyle m_visualStyle = VisualManager.CurrentVisualStyle;
		private int m_initCount;

		public event ExecuteCommandEventHandler ExecuteCommand;
		public event ShowPopupMenuHandler BeforeShowPopupMenu;
		public event ShowPopupMenuHandler AfterShowPopupMenu;

		public CommandBarManager()
		{
			m_commandBars.CollectionChanged += new CollectionChangedHandler(OnCommandBarsChanged);
		}

		public CommandBarManager(IContainer container) : this()
		{
			if (container != null)
			{
				container.Add(this);
			}
		}

		/// <summary>
		/// Creates a manager for the form.
		/// </summary>
		public CommandBarManager(Form parentForm) : this()
		{
			ParentForm = parentForm;
		}

		#region Static members

		/// <summary>
		/// Gets the manager of the customize mode shared by all command bars.
		/// </summary>
		[Browsable(false)]
		public static CustomizeManager CustomizeManager
		{
			get { return s_customizeManager; }
		}

		public static bool IsCustomizeMode()
		{
			return s_customizeManager != null && s_customizeManager.IsCustomizeMode;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the form the command bars are docked on. Setting it creates the dock bars
		/// at the four edges of the form.
		/// </summary>
		[Category("FenvaVo")]
		public Form ParentForm
		{
			get { return m_parentForm; }
			set
			{
				if (m_parentForm == value)
				{
					return;
				}
				if (m_parentForm != null)
				{
					DestroyDockBars();
				}
				m_parentForm = value;
				LayoutController.GetInstance().RegisterComponent(value, this);
				if (m_parentForm != null)
				{
					CreateDockBars();
					if (!GlobalSettings.DesignMode)
					{
						MessageFilter.GetInstance().RegisterObject(this);
					}
					LayoutController.GetInstance().AdjustLayout(m_parentForm);
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CommandBarCollection CommandBars
		{
			get { return m_commandBars; }
		}

		/// <summary>
		/// Gets the bars in stand alone mode (placed on a control and not docked).
		/// </summary>
		[Browsable(false)]
		public ArrayList StandAloneBars
		{
			get { return m_standAloneBars; }
		}

		[Browsable(false)]
		public ArrayList StandAloneButtons
		{
			get { return m_standAloneButtons; }
		}

		[Browsable(false)]
		public DockBarCollection DockBars
		{
			get { return m_dockBars; }
		}

		/// <summary>
		/// Gets the table of commands of the manager's buttons.
		/// </summary>
		[Browsable(false)]
		public CommandManager CmdManager
		{
			get { return m_cmdManager; }
		}

		[Browsable(false)]
		public int NextButtonID
		{
			get { return m_nextButtonID; }
			set { m_nextButtonID = value; }
		}

		[Browsable(false)]
		public int NextToolBarID
		{
			get { return m_nextToolBarID; }
			set { m_nextToolBarID = value; }
		}

		[Category("FenvaVo")]
		[DefaultValue(true)]
		public bool ShowToolTips
		{
			get { return m_showToolTips; }
			set { m_showToolTips = value; }
		}

		/// <summary>
		/// Gets or sets whether tooltips are shown even on bars whose ShowToolTips is off.
		/// </summary>
		[Category("FenvaVo")]
		[DefaultValue(false)]
		public bool ForceShowTooltips
		{
			get { return m_forceShowTooltips; }
			set { m_forceShowTooltips = value; }
		}

		[Category("FenvaVo")]
		[DefaultValue(true)]
		public bool ShowShortCutsInToolTips
		{
			get { return m_showShortCutsInToolTips; }
			set { m_showShortCutsInToolTips = value; }
		}

		[Category("FenvaVo")]
		[DefaultValue(false)]
		public bool DisplayHDPIImages
		{
			get { return m_displayHDPIImages; }
			set
			{
				m_displayHDPIImages = value;
				RefreshBars();
			}
		}

		/// <summary>
		/// Gets or sets whether the bars' context menu offers the customize dialog.
		/// </summary>
		[Category("FenvaVo")]
		[DefaultValue(true)]
		public bool AllowCustomize
		{
			get { return m_allowCustomize; }
			set { m_allowCustomize = value; }
		}

		[Category("FenvaVo")]
		public VisualStyle VisualStyle
		{
			get { return m_visualStyle; }
			set
			{
				m_visualStyle = value;
				for (int i = 0; i < m_commandBars.Count; i++)
				{
					m_commandBars[i].VisualStyle = value;
				}
			}
		}

		#endregion

		#region Initialization

		public void BeginInit()
		{
			m_initCount++;
			SerializationComplete = 0;
		}

		public void EndInit()
		{
			if (m_initCount > 0)
			{
				m_initCount--;
			}
			if (m_initCount == 0)
			{
				SerializationComplete = 1;
				for (int i = 0; i < m_commandBars.Count; i++)
				{
					CommandBar bar = m_commandBars[i];
					bar.OnInitComplete();
					if (!bar.IsFloating && bar.CurrentDockRow != null)
					{
						bar.Stretch(-1, true, false);
						bar.CurrentDockRow.AdjustLayout();
					}
				}
				LayoutController.GetInstance().AdjustLayout(m_parentForm);
			}
		}

		/// <summary>
		/// Gets whether the manager is between BeginInit and EndInit.
		/// </summary>
		public bool IsInitProcess()
		{
			return m_initCount > 0;
		}

		private void CreateDockBars()
		{
			DockEdge[] edges = new DockEdge[] { DockEdge.Top, DockEdge.Bottom, DockEdge.Left, DockEdge.Right };
			for (int i = 0; i < edges.Length; i++)
			{
				DockBar dockBar = new DockBar(this);
				dockBar.DockEdge = edges[i];
				dockBar.Name = "DockBar" + edges[i].ToString();
				dockBar.Dock = GlobalUtils.DockStyleFromDockEdge(edges[i]);
				if (dockBar.IsHorizontal)
				{
					dockBar.Height = 0;
				}
				else
				{
					dockBar.Width = 0;
				}
				m_dockBars.Add(dockBar);
				m_parentForm.Controls.Add(dockBar);
			}
		}

		private void DestroyDockBars()
		{
			for (int i = 0; i < m_dockBars.Count; i++)
			{
				DockBar dockBar = m_dockBars[i];
				if (dockBar.Parent != null)
				{
					dockBar.Parent.Controls.Remove(dockBar);
				}
				dockBar.Dispose();
			}
			m_dockBars.Clear();
			MessageFilter.GetInstance().UnRegisterObject(this);
		}

		/// <summary>
		/// Gets the dock bar at an edge of the form, or null.
		/// </summary>
		public DockBar GetDockBar(DockEdge edge)
		{
			for (int i = 0; i < m_dockBars.Count; i++)
			{
				if (m_dockBars[i].DockEdge == edge)
				{
					return m_dockBars[i];
				}
			}
			return null;
		}

		#endregion

		#region Docking and floating

		/// <summary>
		/// Docks the bar at the edge into the row with the given index (a new last row for an
		/// index out of range). An edge of None stands for the top.
		/// </summary>
		public bool DockCommandBar(CommandBar bar, DockEdge edge, int rowIndex)
		{
			return DockCommandBar(bar, edge, null, rowIndex, 0);
		}

		/// <summary>
		/// Docks the bar into a new row at the edge: the outermost row or the innermost one.
		/// </summary>
		public bool DockCommandBar(CommandBar bar, DockEdge edge, bool outerRow)
		{
			DockBar dockBar = GetDockBar(edge == DockEdge.None ? DockEdge.Top : edge);
			if (dockBar == null || bar == null)
			{
				return false;
			}
			PrepareDocking(bar);
			// A bar moved into a new row leaves its old one.
			if (bar.CurrentDockBar != null)
			{
				bar.CurrentDockBar.RemoveCommandBar(bar);
			}
			dockBar.DockCommandBar(bar, outerRow);
			FinishDocking(bar);
			return true;
		}

		/// <summary>
		/// Moves a docked bar to another row of its dock bar.
		/// </summary>
		public bool DockCommandBar(CommandBar bar, int rowIndex)
		{
			DockEdge edge = bar.CurrentDockEdge;
			return DockCommandBar(bar, edge == DockEdge.None ? DockEdge.Top : edge, null, rowIndex, bar.IsHorizontal ? bar.Left : bar.Top);
		}

		/// <summary>
		/// Docks the bar at the edge into the row (when it still belongs to that edge's dock bar)
		/// or into the row with the given index, at the given offset along the row.
		/// </summary>
		public bool DockCommandBar(CommandBar bar, DockEdge edge, DockBarRow row, int rowIndex, int dockOffset)
		{
			if (bar == null)
			{
				return false;
			}
			DockBar dockBar = GetDockBar(edge == DockEdge.None ? DockEdge.Top : edge);
			if (dockBar == null)
			{
				if (!m_commandBars.Contains(bar) && bar.CanAddToManager)
				{
					m_commandBars.Add(bar);
				}
				return false;
			}
			PrepareDocking(bar);
			bool result;
			if (row != null && row.ParentDockBar == dockBar && dockBar.DORVANEXDockRows.Contains(row))
			{
				result = dockBar.DockCommandBar(bar, row, Math.Max(0, dockOffset));
			}
			else
			{
				result = dockBar.DockCommandBar(bar, rowIndex, Math.Max(0, dockOffset));
			}
			FinishDocking(bar);
			return result;
		}

		private void PrepareDocking(CommandBar bar)
		{
			// The bar is put into CommandBars first, so the ParentCommandBarManager setter does not
			// dock it a second time.
			if (!m_commandBars.Contains(bar))
			{
				m_commandBars.Add(bar);
			}
			if (bar.ParentCommandBarManager != this)
			{
				bar.ParentCommandBarManager = this;
			}
			bar.Dock = DockStyle.None;
			CommandBarFrame frame = bar.Parent as CommandBarFrame;
			if (frame != null)
			{
				frame.DisableOnCommandBarSizeChangedHandler = true;
			}
		}

		private void FinishDocking(CommandBar bar)
		{
			bar.SetFloatMode(false);
			bar.Stretch(-1, true, false);
			if (bar.CurrentDockRow != null)
			{
				bar.CurrentDockRow.AdjustLayout();
			}
			bar.Visible = true;
			LayoutController.GetInstance().AdjustLayout(m_parentForm);
		}

		/// <summary>
		/// Floats the bar in a CommandBarFrame at a point in the client coordinates of the parent
		/// form.
		/// </summary>
		public bool FloatCommandBar(CommandBar bar, Point location, bool show)
		{
			if (bar == null || m_parentForm == null || !bar.CanFloat)
			{
				return false;
			}
			PrepareDocking(bar);
			DockBar dockBar = bar.CurrentDockBar;
			if (dockBar != null)
			{
				dockBar.RemoveCommandBar(bar);
			}
			bar.SetRefToCurrentDockRow(null);

			CommandBarFrame frame = bar.Parent as CommandBarFrame;
			if (frame == null)
			{
				frame = new CommandBarFrame();
				frame.Parent = m_parentForm;
				// The frame's window is made before the bar's window moves into it.
				GC.KeepAlive(frame.Handle);
				bar.Parent = frame;
			}
			bar.SetFloatMode(true);
			bar.Location = Point.Empty;
			frame.DisableOnCommandBarSizeChangedHandler = false;
			frame.Size = bar.Size;
			frame.Location = FrameLocation(location);
			// The bar reads as hidden while its frame is; its own setting decides.
			frame.Visible = show && bar.IsUserVisible;
			if (show)
			{
				frame.BringToFront();
			}
			LayoutController.GetInstance().AdjustLayout(m_parentForm);
			return true;
		}

		/// <summary>
		/// Converts a point of the parent form's client area to the location of a floating frame:
		/// frames are popup windows placed in screen coordinates.
		/// </summary>
		internal Point FrameLocation(Point clientPoint)
		{
			return m_parentForm.PointToScreen(clientPoint);
		}

		/// <summary>
		/// Moves a floating bar that is dragged by the mouse; over a dock bar (or the form edge of
		/// an empty one) the bar is docked there and the drag goes on in the dock bar.
		/// </summary>
		public void TrackCommandBar(CommandBar bar, int x, int y)
		{
			if (bar == null || !bar.IsFloating || m_parentForm == null)
			{
				return;
			}
			Control frame = bar.Parent;
			if (frame == null)
			{
				return;
			}
			Point mouse = Control.MousePosition;
			Point hot = bar.TrackingHotPoint;
			frame.Location = new Point(mouse.X - hot.X - bar.Left, mouse.Y - hot.Y - bar.Top);

			if (!bar.CanBeDocked)
			{
				return;
			}
			DockBar target = DockBarFromPoint(mouse);
			if (target != null)
			{
				DockBarRow row = target.RowFromPoint(mouse);
				bool outer = false;
				if (row == null)
				{
					Rectangle rect = target.RectangleToScreen(target.ClientRectangle);
					switch (target.DockEdge)
					{
						case DockEdge.Top: outer = mouse.Y < rect.Top + rect.Height / 2; break;
						case DockEdge.Bottom: outer = mouse.Y > rect.Top + rect.Height / 2; break;
						case DockEdge.Left: outer = mouse.X < rect.Left + rect.Width / 2; break;
						case DockEdge.Right: outer = mouse.X > rect.Left + rect.Width / 2; break;
					}
				}
				bar.SetRefToCurrentDockRow(null);
				target.DockTrackedCommandBar(bar, row, outer);
				LayoutController.GetInstance().AdjustLayout(m_parentForm);
			}
		}

		/// <summary>
		/// Gets the dock bar a floating bar dragged to the screen point docks into: the one
		/// under the point, or the one whose form edge is within the dock bar's float offset.
		/// </summary>
		public DockBar DockBarFromPoint(Point screen)
		{
			Rectangle inner = m_parentForm.RectangleToScreen(m_parentForm.ClientRectangle);
			for (int i = 0; i < m_dockBars.Count; i++)
			{
				DockBar dockBar = m_dockBars[i];
				Rectangle rect = dockBar.RectangleToScreen(dockBar.ClientRectangle);
				int offset = dockBar.FloatOffset / 2;
				switch (dockBar.DockEdge)
				{
					case DockEdge.Top:
						rect = new Rectangle(inner.Left, rect.Top - offset, inner.Width, rect.Height + 2 * offset);
						break;
					case DockEdge.Bottom:
						rect = new Rectangle(inner.Left, rect.Bottom - rect.Height - offset, inner.Width, rect.Height + 2 * offset);
						break;
					case DockEdge.Left:
						rect = new Rectangle(rect.Left - offset, inner.Top, rect.Width + 2 * offset, inner.Height);
						break;
					case DockEdge.Right:
						rect = new Rectangle(rect.Right - rect.Width - offset, inner.Top, rect.Width + 2 * offset, inner.Height);
						break;
				}
				if (rect.Contains(screen))
				{
					return dockBar;
				}
			}
			return null;
		}

		/// <summary>
		/// Shows the bars that belong to the active MDI child (AssociatedForms) and hides those
		/// that belong to other children; bars without associated forms are left as they are.
		/// </summary>
		public void SetRelatedToolbars(Form activeChild)
		{
			for (int i = 0; i < m_commandBars.Count; i++)
			{
				CommandBar bar = m_commandBars[i];
				ArrayList forms = bar.AssociatedForms;
				if (forms == null || forms.Count == 0)
				{
					continue;
				}
				bool visible = activeChild != null && (forms.Contains(activeChild) || forms.Contains(activeChild.GetType()));
				bar.Visible = visible;
			}
			LayoutController.GetInstance().AdjustLayout(m_parentForm);
		}

		#endregion

		#region Commands

		/// <summary>
		/// Raises ExecuteCommand for a button of the manager's bars.
		/// </summary>
		public void Fire_ExecuteCommand(ExecuteCommandEventArgs e)
		{
			OnExecuteCommand(e);
		}

		protected virtual void OnExecuteCommand(ExecuteCommandEventArgs e)
		{
			ExecuteCommandEventHandler handler = ExecuteCommand;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		public void OnBeforeShowPopupMenu(ShowPopupMenuEventArgs e)
		{
			ShowPopupMenuHandler handler = BeforeShowPopupMenu;
			if (handler != null)
			{
				handler(this, e);
			}
			for (int i = 0; i < m_commandBars.Count; i++)
			{
				m_commandBars[i].OnBeforeShowPopupMenu(e);
			}
		}

		public void OnAfterShowPopupMenu(ShowPopupMenuEventArgs e)
		{
			ShowPopupMenuHandler handler = AfterShowPopupMenu;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Removes the highlight and the pressed state from the buttons of all bars.
		/// </summary>
		public void ClearSelectionState()
		{
			for (int i = 0; i < m_commandBars.Count; i++)
			{
				m_commandBars[i].ClearCaptureState();
			}
		}

		/// <summary>
		/// Gets the bar with the given ID, or null.
		/// </summary>
		public CommandBar FindCommandBar(int id)
		{
			for (int i = 0; i < m_commandBars.Count; i++)
			{
				if (m_commandBars[i].ID == id)
				{
					return m_commandBars[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Gets the bar with the given name, or null.
		/// </summary>
		public CommandBar FindCommandBar(string name)
		{
			for (int i = 0; i < m_commandBars.Count; i++)
			{
				if (string.Compare(m_commandBars[i].Name, name) == 0)
				{
					return m_commandBars[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Adds to the list every button of the manager's bars, and of their menus, that has the
		/// command ID; an unassigned ID (below 0) stands for no command, and so for no buttons.
		/// </summary>
		public void FindButtonsInCommandTable(int id, ArrayList buttons)
		{
			if (id < 0)
			{
				return;
			}
			ArrayList objects = m_cmdManager.ObjectsFromCommand(id);
			if (objects != null)
			{
				for (int i = 0; i < objects.Count; i++)
				{
					if (objects[i] is ToolbarButton && !buttons.Contains(objects[i]))
					{
						buttons.Add(objects[i]);
					}
				}
			}
			for (int i = 0; i < m_commandBars.Count; i++)
			{
				CollectButtons(m_commandBars[i].ItemCollection, id, buttons);
			}
		}

		private static void CollectButtons(CollectionWithEvents items, int id, ArrayList buttons)
		{
			if (items == null)
			{
				return;
			}
			for (int i = 0; i < items.Count; i++)
			{
				ToolbarButton button = items[i] as ToolbarButton;
				if (button == null)
				{
					continue;
				}
				if (button.ID == id && !buttons.Contains(button))
				{
					buttons.Add(button);
				}
				ToolbarMenuButton menuButton = button as ToolbarMenuButton;
				if (menuButton != null)
				{
					CollectButtons(menuButton.PopupMenuButtons, id, buttons);
				}
			}
		}

		/// <summary>
		/// Gives every other object of the source's command the source's checked, enabled and
		/// text state and lets it copy whatever else it keeps (edit text, spin value...).
		/// </summary>
		public void SyncCommandObjects(ISupportCmdUI source)
		{
			if (source == null)
			{
				return;
			}
			ArrayList objects = m_cmdManager.ObjectsFromCommand(source.ObjCommandID());
			if (objects == null)
			{
				return;
			}
			object[] copy = objects.ToArray();
			for (int i = 0; i < copy.Length; i++)
			{
				ISupportCmdUI target = copy[i] as ISupportCmdUI;
				if (target == null || target == source)
				{
					continue;
				}
				target.UpdateEnabled(source.ObjEnabled());
				target.UpdateChecked(source.ObjChecked());
				target.SyncronizeWith(source);
			}
		}

		/// <summary>
		/// Fills a popup menu with one item per toolbar of the manager, checked while the
		/// toolbar is shown; clicking an item shows or hides the toolbar. The menu ends with the
		/// customize command when customizing is allowed.
		/// </summary>
		public void BuildCommandBarMenu(PopupMenuBar menu)
		{
			for (int i = 0; i < m_commandBars.Count; i++)
			{
				CommandBar bar = m_commandBars[i];
				if (!(bar is Toolbar) || bar is PopupMenuBar || bar.IsStandAloneMode || bar is MenuBar)
				{
					continue;
				}
				ToolbarMenuButton item = new ToolbarMenuButton();
				item.HashedCommand = false;
				item.ExplicitDispose = true;
				item.Text = bar.Text.Length > 0 ? bar.Text : bar.Name;
				item.Checked = bar.Visible;
				item.UserData = bar;
				item.ExecuteCommand += new ExecuteCommandEventHandler(OnToolbarMenuItemExecute);
				menu.InsertButton(-1, item);
			}
			if (m_allowCustomize)
			{
				if (menu.ItemCollection.Count > 0)
				{
					ToolbarMenuButton separator = new ToolbarMenuButton();
					separator.HashedCommand = false;
					separator.IsSeparator = true;
					separator.ExplicitDispose = true;
					menu.InsertButton(-1, separator);
				}
				ToolbarMenuButton customize = new ToolbarMenuButton();
				customize.HashedCommand = false;
				customize.ExplicitDispose = true;
				customize.Text = FenvaVo.Shared.Localization.LocalizeManager.GetResourceString("ID_CTRLBARS_CUSTOMIZE_MENU", System.Threading.Thread.CurrentThread.CurrentCulture);
				if (customize.Text == null || customize.Text.Length == 0)
				{
					customize.Text = "Customize...";
				}
				customize.ExecuteCommand += new ExecuteCommandEventHandler(OnCustomizeMenuItemExecute);
				menu.InsertButton(-1, customize);
			}
		}

		private void OnToolbarMenuItemExecute(object sender, ExecuteCommandEventArgs e)
		{
			ToolbarButton item = e.CommandObject as ToolbarButton;
			CommandBar bar = item == null ? null : item.UserData as CommandBar;
			if (bar == null)
			{
				return;
			}
			bar.Visible = !bar.Visible;
			if (bar.CurrentDockRow != null)
			{
				bar.CurrentDockRow.AdjustLayout();
			}
			LayoutController.GetInstance().AdjustLayout(m_parentForm);
		}

		private void OnCustomizeMenuItemExecute(object sender, ExecuteCommandEventArgs e)
		{
			Customize();
		}

		/// <summary>
		/// Shows the customize dialog of the manager's bars.
		/// </summary>
		public DialogResult Customize()
		{
			using (CustomizeForm form = new CustomizeForm(this))
			{
				return form.ShowDialog(m_parentForm);
			}
		}

		#endregion

		#region Keyboard shortcuts

		/// <summary>
		/// Executes the command whose shortcut (user or application defined) was pressed in the
		/// parent form.
		/// </summary>
		public virtual bool PreFilterMessage(ref Message m)
		{
			const int WM_KEYDOWN = 0x0100;
			const int WM_SYSKEYDOWN = 0x0104;
			if ((m.Msg != WM_KEYDOWN && m.Msg != WM_SYSKEYDOWN) || m_parentForm == null || IsCustomizeMode())
			{
				return false;
			}
			Form active = Form.ActiveForm;
			if (active == null || (active != m_parentForm && active.MdiParent != m_parentForm))
			{
				return false;
			}
			Keys keyData = (Keys)(int)(long)m.WParam | Control.ModifierKeys;
			return ProcessShortcut(keyData);
		}

		/// <summary>
		/// Executes the enabled button whose command has the shortcut; returns whether one did.
		/// </summary>
		public bool ProcessShortcut(Keys keyData)
		{
			if ((keyData & Keys.KeyCode) == Keys.ControlKey || (keyData & Keys.KeyCode) == Keys.ShiftKey ||
				(keyData & Keys.KeyCode) == Keys.Menu || keyData == Keys.None)
			{
				return false;
			}
			CommandEntry entry = m_cmdManager.FindEntryByShortcut((Shortcut)keyData, true);
			if (entry == null)
			{
				entry = m_cmdManager.FindEntryByShortcut(keyData, true);
			}
			if (entry == null)
			{
				int command = m_cmdManager.FindShortcutCommand((int)keyData);
				if (command != -1)
				{
					entry = m_cmdManager.FindEntryByID(command);
				}
			}
			if (entry == null)
			{
				// The application's own shortcuts (ShortcutsCollection) when no user shortcut matches.
				entry = m_cmdManager.FindEntryByShortcut((Shortcut)keyData, false) ?? m_cmdManager.FindEntryByShortcut(keyData, false);
			}
			if (entry == null)
			{
				return false;
			}
			ArrayList buttons = new ArrayList();
			FindButtonsInCommandTable(entry.CommandID, buttons);
			for (int i = 0; i < buttons.Count; i++)
			{
				ToolbarButton button = (ToolbarButton)buttons[i];
				if (!button.Enabled || button.IsSeparator)
				{
					continue;
				}
				CommandBar bar = button.ParentCommandBar;
				if (bar != null && !(bar is PopupMenuBar))
				{
					bar.ExecuteButtonCommand(button);
				}
				else
				{
					ExecuteButton(button);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Executes a button that is on no visible bar (for example an item of a closed menu).
		/// </summary>
		public void ExecuteButton(ToolbarButton button)
		{
			ExecuteCommandEventArgs args = new ExecuteCommandEventArgs(null, button, button.ID);
			Fire_ExecuteCommand(args);
			ToolbarCheckBoxButton checkBox = button as ToolbarCheckBoxButton;
			if (checkBox != null)
			{
				checkBox.Checked = !checkBox.Checked;
				SyncCommandObjects(checkBox);
			}
			button.Fire_ExecuteCommand(args);
		}

		#endregion

		#region Saving and restoring the layout

		/// <summary>
		/// Writes where every bar is docked or floating (dock bars with their rows, floating
		/// bars with their frames) and the user shortcuts.
		/// </summary>
		public void SaveState(Stream stream)
		{
			StreamingContext context = new StreamingContext(StreamingContextStates.All, this);
			BinaryFormatter formatter = new BinaryFormatter(null, context);
			CommandBarManagerState state = new CommandBarManagerState();
			for (int i = 0; i < m_dockBars.Count; i++)
			{
				m_dockBars[i].UpdateCommonState();
				state.DockBars.Add(m_dockBars[i]);
			}
			for (int i = 0; i < m_commandBars.Count; i++)
			{
				CommandBar bar = m_commandBars[i];
				if (bar.IsFloating)
				{
					bar.UpdateCommonState();
					bar.StoreRecentPos();
					state.FloatingBars.Add(bar);
				}
			}
			state.Manager = this;
			formatter.Serialize(stream, state);
		}

		public void SaveState(string fileName)
		{
			using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
			{
				SaveState(stream);
			}
		}

		/// <summary>
		/// Puts the bars back where SaveState found them; bars are matched by ID.
		/// </summary>
		public void LoadState(Stream stream)
		{
			StreamingContext context = new StreamingContext(StreamingContextStates.All, this);
			BinaryFormatter formatter = new BinaryFormatter(null, context);
			LayoutController layout = LayoutController.GetInstance();
			bool loading = layout.LoadingState;
			CommandBarManagerState state;
			layout.LoadingState = true;
			SerializationComplete = 0;
			try
			{
				state = (CommandBarManagerState)formatter.Deserialize(stream);
			}
			finally
			{
				SerializationComplete = 1;
				layout.LoadingState = loading;
			}

			if (m_parentForm != null)
			{
				m_parentForm.SuspendLayout();
			}
			try
			{
				for (int i = 0; i < state.DockBars.Count; i++)
				{
					DockBar saved = (DockBar)state.DockBars[i];
					DockBar target = GetDockBar(saved.DockEdge);
					saved.SetCommandBarManager(this);
					saved.UpdateRows();
					if (target == null)
					{
						continue;
					}
					ArrayList rows = saved.DORVANEXDockRows;
					for (int r = 0; r < rows.Count; r++)
					{
						DockBarRow savedRow = (DockBarRow)rows[r];
						// The row read back lets its bars go: they are docked anew below.
						savedRow.RemoveEvents();
						ArrayList bars = new ArrayList(savedRow.CommandBars);
						bool newRow = true;
						for (int b = 0; b < bars.Count; b++)
						{
							CommandBar bar = (CommandBar)bars[b];
							Point location = savedRow.GetSavedLocation(b);
							int offset = target.IsHorizontal ? location.X : location.Y;
							savedRow.CommandBars.Remove(bar);
							if (bar.CurrentDockRow == savedRow)
							{
								bar.SetRefToCurrentDockRow(null);
							}
							// The bar leaves the dock bar it is in now: its row points at the saved one.
							for (int d = 0; d < m_dockBars.Count; d++)
							{
								m_dockBars[d].RemoveCommandBar(bar);
							}
							CommandBarFrame frame = bar.Parent as CommandBarFrame;
							bar.SetFloatMode(false);
							PrepareDocking(bar);
							if (newRow)
							{
								target.DockCommandBar(bar, target.DORVANEXDockRows.Count, offset);
								newRow = false;
							}
							else
							{
								target.DockCommandBar(bar, bar.CurrentDockRow == null ? target.DORVANEXDockRows.Count - 1 : bar.CurrentDockRowIndex, offset);
							}
							bar.Visible = savedRow.GetSavedVisible(b);
							if (frame != null && frame.Controls.Count == 0)
							{
								frame.Dispose();
							}
						}
					}
				}
				RemoveEmptyRows();
				for (int i = 0; i < state.FloatingBars.Count; i++)
				{
					CommandBar saved = (CommandBar)state.FloatingBars[i];
					CommandBar bar = FindCommandBar(saved.ID);
					if (bar == null)
					{
						continue;
					}
					// The bar leaves its dock row first: reading the saved state back forgets the row.
					if (bar.CurrentDockBar != null)
					{
						bar.CurrentDockBar.RemoveCommandBar(bar);
					}
					bar.Recreate(saved);
					Rectangle rect = bar.GetRecentFloatingSize();
					FloatCommandBar(bar, m_parentForm.PointToClient(rect.Location), true);
					saved.Dispose();
				}
				for (int i = 0; i < m_dockBars.Count; i++)
				{
					DockBar dockBar = m_dockBars[i];
					for (int r = 0; r < dockBar.DORVANEXDockRows.Count; r++)
					{
						((DockBarRow)dockBar.DORVANEXDockRows[r]).AdjustLayout();
					}
				}
			}
			finally
			{
				if (m_parentForm != null)
				{
					m_parentForm.ResumeLayout(true);
				}
			}
			LayoutController.GetInstance().AdjustLayout(m_parentForm);
		}

		public void LoadState(string fileName)
		{
			using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
			{
				LoadState(stream);
			}
		}

		private void RemoveEmptyRows()
		{
			for (int i = 0; i < m_dockBars.Count; i++)
			{
				DockBar dockBar = m_dockBars[i];
				ArrayList rows = new ArrayList(dockBar.DORVANEXDockRows);
				for (int r = 0; r < rows.Count; r++)
				{
					DockBarRow row = (DockBarRow)rows[r];
					if (row.CommandBarCount == 0)
					{
						dockBar.RemoveRow(row);
					}
				}
			}
		}

		#endregion

		private void OnCommandBarsChanged(object sender, CollectionChangeEventArgs e)
		{
			CommandBar bar = e.Element as CommandBar;
			if (bar == null)
			{
				return;
			}
			if (e.Action == CollectionChangeAction.Add)
			{
				if (bar.ID <= 0)
				{
					bar.ID = m_nextToolBarID++;
				}
				else if (bar.ID >= m_nextToolBarID)
				{
					m_nextToolBarID = bar.ID + 1;
				}
				if (bar.ParentCommandBarManager != this)
				{
					bar.ParentCommandBarManager = this;
				}
			}
		}

		/// <summary>
		/// Gets a service of the manager's site (the designer's services at design time).
		/// </summary>
		public new object GetService(Type service)
		{
			return base.GetService(service);
		}

		private void RefreshBars()
		{
			for (int i = 0; i < m_commandBars.Count; i++)
			{
				m_commandBars[i].AdjustLayout();
				m_commandBars[i].Invalidate();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				MessageFilter.GetInstance().UnRegisterObject(this);
				LayoutController.GetInstance().UnregisterComponent(this);
				CommandBar[] bars = new CommandBar[m_commandBars.Count];
				for (int i = 0; i < bars.Length; i++)
				{
					bars[i] = m_commandBars[i];
				}
				for (int i = 0; i < bars.Length; i++)
				{
					if (bars[i].DisposeOnCommandBarManagerCleanUp && !bars[i].IsDisposed)
					{
						Control frame = bars[i].IsFloating ? bars[i].Parent : null;
						bars[i].Dispose();
						if (frame != null && !frame.IsDisposed)
						{
							frame.Dispose();
						}
					}
				}
				m_commandBars.DisposeElementsOnClear = false;
				m_commandBars.Clear();
				if (m_parentForm != null && !m_parentForm.IsDisposed)
				{
					DestroyDockBars();
				}
				m_cmdManager.Dispose();
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// What CommandBarManager.SaveState writes: the dock bars (with their rows and bars) and
	/// the floating bars.
	/// </summary>
	[Serializable]
	internal class CommandBarManagerState : ISerializable
	{
		public ArrayList DockBars = new ArrayList();
		public ArrayList FloatingBars = new ArrayList();
		[NonSerialized]
		public CommandBarManager Manager;

		public CommandBarManagerState()
		{
		}

		protected CommandBarManagerState(SerializationInfo info, StreamingContext context)
		{
			DockBars = (ArrayList)info.GetValue("DockBars", typeof(ArrayList));
			FloatingBars = (ArrayList)info.GetValue("FloatingBars", typeof(ArrayList));
			CommandBarManager manager = context.Context as CommandBarManager;
			if (manager != null && info.GetBoolean("HasShortcuts"))
			{
				manager.CmdManager.SerializeKeyboardSettings(info, context, false);
			}
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("DockBars", DockBars);
			info.AddValue("FloatingBars", FloatingBars);
			info.AddValue("HasShortcuts", Manager != null);
			if (Manager != null)
			{
				Manager.CmdManager.SerializeKeyboardSettings(info, context, true);
			}
		}
	}
}
