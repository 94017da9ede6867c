using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using FenvaVo.Shared;
using FenvaVo.Forms;
using FenvaVo.ControlBars.TabbedControlBars;
using FenvaVo.ControlBars.TabbedFloatingWindows;
using Win32HitTest = FenvaVo.Shared.Win32.HitTest;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// Docks DockingPanes on a form: at its edges (a DockingSite per docked column or row, with
	/// a splitter to size it), beside and into each other (splits and tab groups), floating in
	/// MiniFrames, behind auto hide buttons on the four AutoHidePanels, and as tabbed MDI
	/// documents. Dragging a pane's caption moves it with a Tracker (outline, moving window or
	/// smart docking markers). The whole layout can be saved and restored.
	/// </summary>
	[ToolboxItem(true)]
	[Designer(typeof(DockManagerDesigner))]
	[Description("Docks FenvaVo docking panes on a form")]
	public class DockManager : Component
	{
		/// <summary>
		/// When set, LoadState skips what cannot be restored instead of throwing.
		/// </summary>
		public static bool LoadStateSilentMode = false;

		/// <summary>
		/// Set during LoadState (with LoadStateSilentMode) when part of the saved state did not
		/// fit the panes of the form.
		/// </summary>
		public static bool ThrowWrongStateException = false;

		private static readonly DockEdge[] s_edges = new DockEdge[] { DockEdge.Left, DockEdge.Top, DockEdge.Right, DockEdge.Bottom };

		private Form m_parentForm;
		private readonly AutoHidePanel[] m_autoHidePanels = new AutoHidePanel[4];
		private readonly ArrayList m_panes = new ArrayList();
		private readonly ArrayList m_sites = new ArrayList();
		private readonly ArrayList m_frames = new ArrayList();
		private readonly ArrayList m_pendingPanes = new ArrayList();
		private readonly Hashtable m_replacedPanes = new Hashtable();
		private DockingStyle m_dockingType = DockingStyle.Smart;
		private OverlapAutoHideButtonsType m_overlapAutoHideButtons = OverlapAutoHideButtonsType.Visual;
		private bool m_disableAdjustLayout;
		private DockingPane m_currentRolledOutBar;
		private int m_defaultAutoHidePanelHeight = 24;

		private Tracker m_tracker;
		private DockingPane m_trackedPane;
		private DockingPane m_captureOwner;
		private MiniFrame m_closingFrame;

		/// <summary>
		/// Raised before a pane is closed; setting Cancel keeps it open.
		/// </summary>
		public event CloseDockingPaneEventHandler CloseDockingPane;

		/// <summary>
		/// Raised after a pane was closed.
		/// </summary>
		public event DockingPaneClosedEventHandler DockingPaneClosed;

		/// <summary>
		/// Raised after a pane was docked: at an edge, beside another pane (TargetPane) or into a
		/// tab group (TabbedPane).
		/// </summary>
		public event DockEventHandler PaneDocked;

		public DockManager()
		{
		}

		public DockManager(IContainer container) : this()
		{
			if (container != null)
			{
				container.Add(this);
			}
		}

		public DockManager(Form parentForm) : this()
		{
			ParentForm = parentForm;
		}

		#region Properties

		/// <summary>
		/// Gets or sets the form the panes are docked on.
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
					m_parentForm.ControlAdded -= new ControlEventHandler(OnFormControlAdded);
					m_parentForm.Load -= new EventHandler(OnFormLoad);
					DestroyAutoHidePanels();
				}
				m_parentForm = value;
				LayoutController.GetInstance().RegisterComponent(value, this);
				if (value != null)
				{
					value.ControlAdded += new ControlEventHandler(OnFormControlAdded);
					value.Load += new EventHandler(OnFormLoad);
					if (!GlobalSettings.DesignMode)
					{
						CreateAutoHidePanels();
						foreach (Control control in value.Controls)
						{
							QueuePane(control as DockingPane);
						}
						if (value.IsHandleCreated)
						{
							ProcessPendingPanes();
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets how a dragged pane shows where it would dock.
		/// </summary>
		[Category("FenvaVo")]
		[DefaultValue(DockingStyle.Smart)]
		public DockingStyle DockingType
		{
			get { return m_dockingType; }
			set { m_dockingType = value; }
		}

		/// <summary>
		/// Gets the docking style in use (the outline style in the designer).
		/// </summary>
		[Browsable(false)]
		public DockingStyle InternalDockingType
		{
			get { return GlobalSettings.DesignMode ? DockingStyle.Standard : m_dockingType; }
		}

		[Category("FenvaVo")]
		[DefaultValue(OverlapAutoHideButtonsType.Visual)]
		public OverlapAutoHideButtonsType OverlapAutoHideButtons
		{
			get { return m_overlapAutoHideButtons; }
			set
			{
				m_overlapAutoHideButtons = value;
				for (int i = 0; i < m_autoHidePanels.Length; i++)
				{
					if (m_autoHidePanels[i] != null)
					{
						m_autoHidePanels[i].AdjustLayout();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the smallest thickness of an auto hide panel.
		/// </summary>
		[Category("FenvaVo")]
		[DefaultValue(24)]
		public int DefaultAutoHidePanelHeight
		{
			get { return m_defaultAutoHidePanelHeight; }
			set { m_defaultAutoHidePanelHeight = value; }
		}

		/// <summary>
		/// Gets whether a pane is being dragged.
		/// </summary>
		[Browsable(false)]
		public bool TrackingMode
		{
			get { return m_tracker != null; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool DisableAdjustLayout
		{
			get { return m_disableAdjustLayout; }
			set { m_disableAdjustLayout = value; }
		}

		/// <summary>
		/// Gets or sets the auto hide pane that is slid out.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DockingPane CurrentRolledOutBar
		{
			get { return m_currentRolledOutBar; }
			set { m_currentRolledOutBar = value; }
		}

		/// <summary>
		/// Gets the panes of the manager (closed ones included).
		/// </summary>
		[Browsable(false)]
		public ArrayList DockingPanes
		{
			get { return new ArrayList(m_panes); }
		}

		/// <summary>
		/// Gets the floating windows.
		/// </summary>
		[Browsable(false)]
		public ArrayList FloatingFrames
		{
			get { return new ArrayList(m_frames); }
		}

		/// <summary>
		/// Gets the docked columns and rows, outermost first.
		/// </summary>
		[Browsable(false)]
		public ArrayList DockingSites
		{
			get { return new ArrayList(m_sites); }
		}

		/// <summary>
		/// Gets whether panes can become tabbed MDI documents (the form is an MDI container with
		/// MdiTabsOptions).
		/// </summary>
		[Browsable(false)]
		public bool MdiTabsEnabled
		{
			get
			{
				return m_parentForm != null && m_parentForm.IsMdiContainer
					&& LayoutController.GetInstance().GetMdiTabsOptions(m_parentForm) != null;
			}
		}

		/// <summary>
		/// Gets the area of the form's client area the docking panes can use: inside the command
		/// bars, status bars and auto hide panels (form client coordinates).
		/// </summary>
		[Browsable(false)]
		public Rectangle OuterDockingBounds
		{
			get { return CalcDockingBounds(false); }
		}

		/// <summary>
		/// Gets what is left of the client area inside the docked panes (form client coordinates).
		/// </summary>
		[Browsable(false)]
		public Rectangle InnerDockingBounds
		{
			get { return CalcDockingBounds(true); }
		}

		#endregion

		#region Layout

		private Rectangle CalcDockingBounds(bool inner)
		{
			if (m_parentForm == null)
			{
				return Rectangle.Empty;
			}
			Rectangle rect = m_parentForm.DisplayRectangle;
			bool formShown = m_parentForm.Visible;
			foreach (Control control in m_parentForm.Controls)
			{
				if (formShown && !control.Visible)
				{
					continue;
				}
				if (!inner && IsSiteControl(control))
				{
					continue;
				}
				switch (control.Dock)
				{
					case DockStyle.Top:
						rect = FromLTRB(rect.Left, Math.Max(rect.Top, control.Bottom), rect.Right, rect.Bottom);
						break;
					case DockStyle.Bottom:
						rect = FromLTRB(rect.Left, rect.Top, rect.Right, Math.Min(rect.Bottom, control.Top));
						break;
					case DockStyle.Left:
						rect = FromLTRB(Math.Max(rect.Left, control.Right), rect.Top, rect.Right, rect.Bottom);
						break;
					case DockStyle.Right:
						rect = FromLTRB(rect.Left, rect.Top, Math.Min(rect.Right, control.Left), rect.Bottom);
						break;
				}
			}
			return rect;
		}

		private static Rectangle FromLTRB(int left, int top, int right, int bottom)
		{
			return Rectangle.FromLTRB(left, top, Math.Max(left, right), Math.Max(top, bottom));
		}

		private bool IsSiteControl(Control control)
		{
			for (int i = 0; i < m_sites.Count; i++)
			{
				DockingSite site = (DockingSite)m_sites[i];
				if (control == site || control == site.Splitter)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Gets the controls of the docked sites in the order the LayoutController sends them to
		/// the back: the innermost splitter first, the outermost site last.
		/// </summary>
		public ArrayList GetLayoutControls()
		{
			ArrayList list = new ArrayList();
			for (int i = m_sites.Count - 1; i >= 0; i--)
			{
				DockingSite site = (DockingSite)m_sites[i];
				if (site.IsDisposed || site.Parent != m_parentForm)
				{
					continue;
				}
				if (site.Splitter != null && site.Splitter.Parent == m_parentForm)
				{
					list.Add(site.Splitter);
				}
				list.Add(site);
			}
			return list;
		}

		/// <summary>
		/// Picks up panes added to the form and lays the form out again.
		/// </summary>
		public void AdjustDockingLayout()
		{
			if (m_disableAdjustLayout || m_parentForm == null || GlobalSettings.DesignMode)
			{
				return;
			}
			LayoutController layout = LayoutController.GetInstance();
			if (layout.IsInLayout)
			{
				return;
			}
			ProcessPendingPanes();
			layout.AdjustLayout(m_parentForm);
		}

		/// <summary>
		/// Puts the form's docked controls back in their docking order after a control was
		/// brought to the front (a sliding auto hide pane stays on top).
		/// </summary>
		public void BringToFrontStaticControls()
		{
			LayoutController.GetInstance().AdjustLayout(m_parentForm);
		}

		private void UpdateLayout()
		{
			AdjustDockingLayout();
			for (int i = 0; i < m_sites.Count; i++)
			{
				((DockingSite)m_sites[i]).AdjustLayout();
			}
		}

		private void CreateAutoHidePanels()
		{
			for (int i = 0; i < s_edges.Length; i++)
			{
				if (m_autoHidePanels[i] != null)
				{
					continue;
				}
				AutoHidePanel panel = new AutoHidePanel(this);
				panel.DockEdge = s_edges[i];
				panel.Dock = GlobalUtils.DockStyleFromDockEdge(s_edges[i]);
				if (panel.IsHorizontal)
				{
					panel.Height = m_defaultAutoHidePanelHeight;
				}
				else
				{
					panel.Width = m_defaultAutoHidePanelHeight;
				}
				panel.Visible = false;
				m_autoHidePanels[i] = panel;
				m_parentForm.Controls.Add(panel);
			}
		}

		private void DestroyAutoHidePanels()
		{
			for (int i = 0; i < m_autoHidePanels.Length; i++)
			{
				if (m_autoHidePanels[i] != null)
				{
					m_autoHidePanels[i].CleanState();
					m_autoHidePanels[i].Dispose();
					m_autoHidePanels[i] = null;
				}
			}
		}

		/// <summary>
		/// Gets the auto hide panel of an edge.
		/// </summary>
		public AutoHidePanel GetAutoHidePanel(DockEdge edge)
		{
			int index = Array.IndexOf(s_edges, edge);
			return index < 0 ? null : m_autoHidePanels[index];
		}

		private void OnFormControlAdded(object sender, ControlEventArgs e)
		{
			if (GlobalSettings.DesignMode)
			{
				return;
			}
			if (QueuePane(e.Control as DockingPane) && m_parentForm.IsHandleCreated)
			{
				ProcessPendingPanes();
				UpdateLayout();
			}
		}

		private void OnFormLoad(object sender, EventArgs e)
		{
			ProcessPendingPanes();
			UpdateLayout();
		}

		private bool QueuePane(DockingPane pane)
		{
			if (pane == null || pane.IsTabbedContainer || m_panes.Contains(pane) || m_pendingPanes.Contains(pane))
			{
				return false;
			}
			m_pendingPanes.Add(pane);
			return true;
		}

		/// <summary>
		/// Docks the panes put on the form directly (by the designer) at their DockEdge.
		/// </summary>
		private void ProcessPendingPanes()
		{
			while (m_pendingPanes.Count > 0)
			{
				DockingPane pane = (DockingPane)m_pendingPanes[0];
				m_pendingPanes.RemoveAt(0);
				if (pane.IsDisposed || m_panes.Contains(pane))
				{
					continue;
				}
				RegisterPane(pane);
				if (pane.Visible || !m_parentForm.Visible)
				{
					DockToEdge(pane, pane.DockEdge, false, pane.Size);
				}
				else
				{
					pane.Parent = null;
					pane.SetState(DockingPaneState.Closed);
				}
			}
		}

		#endregion

		#region Panes

		/// <summary>
		/// Makes the manager responsible for a pane.
		/// </summary>
		public void RegisterPane(DockingPane pane)
		{
			if (pane == null || pane.IsTabbedContainer)
			{
				return;
			}
			m_pendingPanes.Remove(pane);
			if (!m_panes.Contains(pane))
			{
				m_panes.Add(pane);
			}
			pane.DockManager = this;
		}

		/// <summary>
		/// Creates a pane showing control and docks it at an edge.
		/// </summary>
		public DockingPane DockControl(Control control, DockEdge edge, string text)
		{
			DockingPane pane = new DockingPane(control, text);
			pane.DockEdge = edge == DockEdge.None ? DockEdge.Left : edge;
			RegisterPane(pane);
			DockPane(pane, pane.DockEdge);
			return pane;
		}

		/// <summary>
		/// Finds a pane by the name of its embedded control or, failing that, by its own name.
		/// </summary>
		public DockingPane FindDockingPane(string embeddedControlName, string name)
		{
			if (!string.IsNullOrEmpty(embeddedControlName))
			{
				for (int i = 0; i < m_panes.Count; i++)
				{
					DockingPane pane = (DockingPane)m_panes[i];
					if (pane.EmbeddedControlName == embeddedControlName)
					{
						return pane;
					}
				}
			}
			if (!string.IsNullOrEmpty(name))
			{
				for (int i = 0; i < m_panes.Count; i++)
				{
					DockingPane pane = (DockingPane)m_panes[i];
					if (pane.Name == name)
					{
						return pane;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Docks a pane at an edge, inside the panes already docked there.
		/// </summary>
		public bool DockPane(DockingPane pane, DockEdge edge)
		{
			return DockToEdge(pane, edge, false, pane == null ? Size.Empty : pane.Size);
		}

		/// <summary>
		/// Docks a pane at an edge; outer puts it outside the panes already docked.
		/// </summary>
		public bool DockPane(DockingPane pane, DockEdge edge, bool outer)
		{
			return DockToEdge(pane, edge, outer, pane == null ? Size.Empty : pane.Size);
		}

		/// <summary>
		/// Docks a pane beside target (Left, Top, Right, Bottom) or as a tab of target (Fill).
		/// </summary>
		public bool DockPane(DockingPane pane, DockingPane target, DockStyle style)
		{
			if (style == DockStyle.Fill)
			{
				return AddToTabGroup(target, pane);
			}
			return DockBeside(target, pane, style);
		}

		private bool DockToEdge(DockingPane pane, DockEdge edge, bool outer, Size size)
		{
			if (pane == null || m_parentForm == null)
			{
				return false;
			}
			if (edge == DockEdge.None)
			{
				edge = DockEdge.Left;
			}
			RegisterPane(pane);
			RemoveFromLayout(pane);

			DockingSite site = new DockingSite(this, edge);
			Rectangle outerBounds = OuterDockingBounds;
			int thickness = site.IsHorizontal ? size.Height : size.Width;
			if (thickness <= 0)
			{
				thickness = 200;
			}
			int room = site.IsHorizontal ? outerBounds.Height : outerBounds.Width;
			if (room > 0 && thickness > room / 2)
			{
				thickness = Math.Max(DockingSite.MinimumThickness, room / 2);
			}
			site.Thickness = Math.Max(DockingSite.MinimumThickness, thickness);
			DockingCell cell = new DockingCell(null, pane);
			cell.Percent = 100;
			site.Root.Insert(0, cell);
			AddSite(site, outer);
			SetPaneState(pane, DockingPaneState.Docked);
			pane.DockEdge = edge;
			site.AdjustLayout();
			UpdateLayout();
			OnPaneDocked(new DockEventArgs(pane, null, null));
			return true;
		}

		private void AddSite(DockingSite site, bool outer)
		{
			if (outer)
			{
				m_sites.Insert(0, site);
			}
			else
			{
				m_sites.Add(site);
			}
			m_parentForm.Controls.Add(site);
			if (site.Splitter != null)
			{
				m_parentForm.Controls.Add(site.Splitter);
				site.Splitter.Visible = true;
			}
		}

		private void RemoveSite(DockingSite site)
		{
			MiniFrame frame = site.Parent as MiniFrame;
			m_sites.Remove(site);
			if (frame != null)
			{
				m_frames.Remove(frame);
				m_closingFrame = frame;
				try
				{
					frame.Close();
					frame.Dispose();
				}
				finally
				{
					m_closingFrame = null;
				}
				return;
			}
			site.Dispose();
			UpdateLayout();
		}

		/// <summary>
		/// Gets whether the manager itself is closing the frame.
		/// </summary>
		public bool IsClosingFrame(MiniFrame frame)
		{
			return frame != null && frame == m_closingFrame;
		}

		private DockingCell FindCell(DockingPane pane, out DockingSite site)
		{
			site = null;
			if (pane == null)
			{
				return null;
			}
			for (int i = 0; i < m_sites.Count; i++)
			{
				DockingSite candidate = (DockingSite)m_sites[i];
				DockingCell cell = candidate.Root == null ? null : candidate.Root.FindCell(pane);
				if (cell != null)
				{
					site = candidate;
					return cell;
				}
			}
			for (int i = 0; i < m_frames.Count; i++)
			{
				DockingSite candidate = ((MiniFrame)m_frames[i]).DockingSite;
				DockingCell cell = candidate.Root == null ? null : candidate.Root.FindCell(pane);
				if (cell != null)
				{
					site = candidate;
					return cell;
				}
			}
			return null;
		}

		/// <summary>
		/// Takes a pane out of wherever it is (a docked or floating place, a tab group, an auto
		/// hide button, an MDI document) without closing it.
		/// </summary>
		public void RemoveFromLayout(DockingPane pane)
		{
			if (pane == null)
			{
				return;
			}
			TabbedGroup group = pane.ParentGroup;
			if (group != null)
			{
				DockingPane holder = group.Parent as DockingPane;
				group.RemovePane(pane);
				pane.Parent = null;
				if (holder != null)
				{
					UnwrapIfNeeded(holder);
				}
				return;
			}

			DockingSite site;
			DockingCell cell = FindCell(pane, out site);
			if (cell != null)
			{
				RemoveCell(cell, site);
				if (pane.Parent != null && !pane.IsDisposed)
				{
					pane.Parent = null;
				}
				return;
			}

			AutoHideButton button = pane.RelatedAutoHideButton;
			if (button != null)
			{
				AutoHidePanel panel = button.Parent as AutoHidePanel;
				ArrayList panes = new ArrayList();
				if (panel != null)
				{
					panel.RemoveDockingPane(button, panes, true);
				}
				else
				{
					button.RemoveDockingPane();
				}
				pane.RelatedAutoHideButton = null;
				if (m_currentRolledOutBar == pane)
				{
					m_currentRolledOutBar = null;
				}
				// The other panes of the button group stay hidden, each behind its own button.
				for (int i = 0; i < panes.Count; i++)
				{
					DockingPane other = (DockingPane)panes[i];
					if (other != pane && other != null && !other.IsDisposed && panel != null)
					{
						other.SetState(DockingPaneState.Docked);
						panel.AddDockingPane(other, false);
					}
				}
				pane.SetState(DockingPaneState.Docked);
				if (!pane.IsDisposed)
				{
					pane.Visible = false;
					pane.Parent = null;
				}
				return;
			}

			MdiChildForm document = pane.Parent as MdiChildForm;
			if (document != null)
			{
				document.ReleasePane();
				document.Close();
				document.Dispose();
			}
		}

		private void RemoveCell(DockingCell cell, DockingSite site)
		{
			DockingPane pane = cell.Pane;
			DockingTable table = cell.Table;
			if (table != null)
			{
				table.Remove(cell);
			}
			cell.Pane = null;
			cell.Dispose();
			// The pane leaves the site (after its cell, or the site's layout would put it back),
			// so that closing an empty site does not dispose it.
			if (pane != null && !pane.IsDisposed && pane.Parent == site)
			{
				pane.Parent = null;
			}
			if (site.Root != null)
			{
				site.Root.Normalize();
			}
			if (site.IsEmpty)
			{
				RemoveSite(site);
			}
			else
			{
				site.AdjustLayout();
			}
		}

		/// <summary>
		/// A tab group holder with one pane left is replaced by that pane; an empty one is removed.
		/// </summary>
		private void UnwrapIfNeeded(DockingPane holder)
		{
			TabbedGroup group = holder.TabbedGroup;
			if (group == null || !holder.IsTabbedContainer)
			{
				return;
			}
			ArrayList panes = group.Panes;
			if (panes.Count >= 2)
			{
				holder.Invalidate();
				return;
			}
			DockingSite site;
			DockingCell cell = FindCell(holder, out site);
			if (panes.Count == 1)
			{
				DockingPane last = (DockingPane)panes[0];
				group.RemovePane(last);
				last.Parent = null;
				m_replacedPanes[holder] = last;
				if (cell != null)
				{
					cell.Pane = last;
					last.Size = holder.Size;
					SetPaneState(last, site.Edge == DockEdge.None ? DockingPaneState.Floating : DockingPaneState.Docked);
					site.AdjustLayout();
				}
				else
				{
					holder.Parent = null;
				}
			}
			else if (cell != null)
			{
				RemoveCell(cell, site);
			}
			holder.Parent = null;
			holder.Dispose();
		}

		private DockingPane ResolveTarget(DockingPane target)
		{
			int guard = 0;
			while (target != null && target.IsDisposed && m_replacedPanes.ContainsKey(target) && guard++ < 16)
			{
				target = (DockingPane)m_replacedPanes[target];
			}
			return target == null || target.IsDisposed ? null : target;
		}

		private DockingPane CreateTabbedContainer()
		{
			DockingPane container = new DockingPane();
			container.SetTabbedContainer(true);
			container.DockManager = this;
			container.EmbeddedControl = new TabbedGroup(this);
			return container;
		}

		private void SetPaneState(DockingPane pane, DockingPaneState state)
		{
			pane.SetState(state);
			TabbedGroup group = pane.TabbedGroup;
			if (group != null && pane.IsTabbedContainer)
			{
				ArrayList panes = group.Panes;
				for (int i = 0; i < panes.Count; i++)
				{
					DockingPane tab = (DockingPane)panes[i];
					tab.SetState(DockingPaneState.Tabbed);
					if (state == DockingPaneState.Docked)
					{
						tab.DockEdge = pane.DockEdge;
					}
				}
			}
		}

		/// <summary>
		/// Puts pane in the place of holder (a docked or floating place).
		/// </summary>
		private bool ReplaceInLayout(DockingPane holder, DockingPane pane)
		{
			DockingSite site;
			DockingCell cell = FindCell(holder, out site);
			if (cell == null)
			{
				return false;
			}
			pane.Size = holder.Size;
			pane.DockEdge = holder.DockEdge;
			cell.Pane = pane;
			holder.Parent = null;
			SetPaneState(pane, site.Edge == DockEdge.None ? DockingPaneState.Floating : DockingPaneState.Docked);
			return true;
		}

		/// <summary>
		/// Makes pane a tab of target's tab group (target becomes a tab group if it is not one).
		/// </summary>
		public bool AddToTabGroup(DockingPane target, DockingPane pane)
		{
			if (target == null || pane == null || target == pane || target.LayoutPane == pane)
			{
				return false;
			}
			RegisterPane(pane);
			RemoveFromLayout(pane);
			target = ResolveTarget(target);
			if (target == null)
			{
				return DockToEdge(pane, pane.DockEdge, false, pane.Size);
			}
			DockingPane holder = target.LayoutPane;
			if (!holder.IsTabbedContainer)
			{
				DockingPane container = CreateTabbedContainer();
				if (!ReplaceInLayout(holder, container))
				{
					container.Dispose();
					return DockToEdge(pane, pane.DockEdge, false, pane.Size);
				}
				container.TabbedGroup.AddPane(holder, true);
				holder.SetState(DockingPaneState.Tabbed);
				holder = container;
			}
			holder.TabbedGroup.AddPane(pane, true);
			pane.SetState(DockingPaneState.Tabbed);
			pane.DockEdge = holder.DockEdge;
			DockingSite site;
			if (FindCell(holder, out site) != null)
			{
				site.AdjustLayout();
			}
			holder.Invalidate();
			OnPaneDocked(new DockEventArgs(pane, null, target));
			return true;
		}

		/// <summary>
		/// Docks pane beside target: to its left, top, right or bottom.
		/// </summary>
		public bool DockBeside(DockingPane target, DockingPane pane, DockStyle style)
		{
			if (target == null || pane == null || target == pane || target.LayoutPane == pane)
			{
				return false;
			}
			if (style == DockStyle.Fill)
			{
				return AddToTabGroup(target, pane);
			}
			RegisterPane(pane);
			RemoveFromLayout(pane);
			target = ResolveTarget(target);
			DockingPane holder = target == null ? null : target.LayoutPane;
			DockingSite site;
			DockingCell cell = FindCell(holder, out site);
			if (cell == null)
			{
				return DockToEdge(pane, pane.DockEdge, false, pane.Size);
			}
			bool vertical = style == DockStyle.Top || style == DockStyle.Bottom;
			bool after = style == DockStyle.Right || style == DockStyle.Bottom;
			DockingTable table = cell.Table;
			DockingCell newCell = new DockingCell(null, pane);
			if (table.IsVertical == vertical)
			{
				double share = cell.Percent / 2;
				cell.Percent = share;
				newCell.Percent = share;
				table.Insert(table.IndexOf(cell) + (after ? 1 : 0), newCell);
			}
			else
			{
				DockingTable sub = new DockingTable(null, vertical);
				table.Replace(cell, sub);
				cell.Percent = 50;
				newCell.Percent = 50;
				sub.Insert(0, after ? cell : newCell);
				sub.Insert(1, after ? newCell : cell);
			}
			if (site.Edge != DockEdge.None)
			{
				pane.DockEdge = site.Edge;
			}
			SetPaneState(pane, site.Edge == DockEdge.None ? DockingPaneState.Floating : DockingPaneState.Docked);
			site.AdjustLayout();
			OnPaneDocked(new DockEventArgs(pane, target, null));
			return true;
		}

		/// <summary>
		/// Floats a pane where it floated last (or over its docked place).
		/// </summary>
		public bool FloatPane(DockingPane pane)
		{
			if (pane == null)
			{
				return false;
			}
			Rectangle rect = pane.GetRecentRectangle();
			if (rect.IsEmpty)
			{
				Rectangle screen = pane.Parent != null && pane.Visible
					? pane.Parent.RectangleToScreen(pane.Bounds)
					: new Rectangle(Control.MousePosition, pane.Size);
				rect = new Rectangle(screen.Left + 20, screen.Top + 20,
					screen.Width + 2 * MiniFrame.FrameBorder, screen.Height + 2 * MiniFrame.FrameBorder);
			}
			return FloatPane(pane, rect);
		}

		/// <summary>
		/// Floats a pane in a MiniFrame with the given screen bounds.
		/// </summary>
		public bool FloatPane(DockingPane pane, Rectangle screenBounds)
		{
			if (pane == null || m_parentForm == null || !pane.AllowFloat)
			{
				return false;
			}
			RegisterPane(pane);
			RemoveFromLayout(pane);
			MiniFrame frame = new MiniFrame(this);
			DockingCell cell = new DockingCell(null, pane);
			cell.Percent = 100;
			frame.DockingSite.Root.Insert(0, cell);
			frame.Bounds = new Rectangle(screenBounds.Location,
				new Size(Math.Max(screenBounds.Width, 80), Math.Max(screenBounds.Height, 60)));
			m_frames.Add(frame);
			SetPaneState(pane, DockingPaneState.Floating);
			frame.Show(m_parentForm);
			frame.DockingSite.AdjustLayout();
			pane.SetRecentRectangle(frame.Bounds);
			return true;
		}

		/// <summary>
		/// Shows a pane as a tabbed MDI document.
		/// </summary>
		public bool DockAsDocument(DockingPane pane)
		{
			if (pane == null || !MdiTabsEnabled)
			{
				return false;
			}
			if (pane.IsTabbedContainer)
			{
				ArrayList tabs = pane.TabbedGroup.Panes;
				for (int i = 0; i < tabs.Count; i++)
				{
					DockAsDocument((DockingPane)tabs[i]);
				}
				return true;
			}
			RegisterPane(pane);
			RemoveFromLayout(pane);
			MdiChildForm document = new MdiChildForm(pane);
			pane.SetState(DockingPaneState.Document);
			pane.UpdatePadding();
			pane.Visible = true;
			MDIContainer container = ActiveMdiContainer;
			if (container != null)
			{
				// The document goes straight into the active tab group as a child window.
				document.TopLevel = false;
				FenvaVo.Controls.TabStrip.TabItem item = new FenvaVo.Controls.TabStrip.TabItem(document);
				container.TabbedDocuments.Add(item);
				document.Show();
				item.Selected = true;
			}
			else
			{
				document.MdiParent = m_parentForm;
				document.Show();
			}
			return true;
		}

		/// <summary>
		/// Gets the active tab group of the form's MDI tabs (null without MDI tabs).
		/// </summary>
		private MDIContainer ActiveMdiContainer
		{
			get
			{
				if (m_parentForm == null)
				{
					return null;
				}
				foreach (Control control in m_parentForm.Controls)
				{
					MDIClientArea area = control as MDIClientArea;
					if (area != null)
					{
						return area.ActiveContainer ?? (area.MDIContainers.Count > 0 ? area.MDIContainers[0] : null);
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Hides a docked pane (with the rest of its tab group) behind auto hide buttons at its
		/// edge, or docks an auto hide pane (with the panes of its button group) again.
		/// </summary>
		public bool SetAutoHide(DockingPane pane, bool autoHide)
		{
			if (pane == null || m_parentForm == null)
			{
				return false;
			}
			if (autoHide)
			{
				DockingPane holder = pane.LayoutPane;
				if (holder.State != DockingPaneState.Docked || !holder.AllowAutoHide)
				{
					return false;
				}
				DockingSite site;
				DockingCell cell = FindCell(holder, out site);
				if (cell == null || site.Edge == DockEdge.None)
				{
					return false;
				}
				AutoHidePanel panel = GetAutoHidePanel(site.Edge);
				if (panel == null)
				{
					return false;
				}
				Rectangle bounds = holder.Bounds;
				RemoveCell(cell, site);
				holder.Parent = null;
				holder.Bounds = bounds;
				holder.DockEdge = site.Edge;
				panel.AddDockingPane(holder, true);
				if (holder.IsTabbedContainer)
				{
					holder.Dispose();
				}
				UpdateLayout();
				return true;
			}

			AutoHideButton button = pane.RelatedAutoHideButton;
			AutoHidePanel owner = button == null ? null : button.Parent as AutoHidePanel;
			if (owner == null)
			{
				return false;
			}
			DockEdge edge = owner.DockEdge;
			ArrayList panes = new ArrayList();
			owner.RemoveDockingPane(button, panes, true);
			for (int i = 0; i < panes.Count; i++)
			{
				DockingPane restored = (DockingPane)panes[i];
				restored.SetAutoHideModeInternal(false, false, false);
				if (m_currentRolledOutBar == restored)
				{
					m_currentRolledOutBar = null;
				}
				restored.Parent = null;
			}
			if (panes.Count == 0)
			{
				return false;
			}
			DockingPane first = (DockingPane)panes[0];
			DockToEdge(first, edge, false, first.Size);
			for (int i = 1; i < panes.Count; i++)
			{
				AddToTabGroup(first, (DockingPane)panes[i]);
			}
			TabbedGroup group = pane.ParentGroup;
			if (group != null)
			{
				group.SelectedPane = pane;
			}
			UpdateLayout();
			return true;
		}

		/// <summary>
		/// Closes a pane: raises CloseDockingPane (a handler may cancel), takes the pane out of
		/// the layout, hides it and raises DockingPaneClosed. Returns whether it was closed.
		/// </summary>
		public bool ClosePane(DockingPane pane)
		{
			if (pane == null)
			{
				return false;
			}
			if (pane.IsTabbedContainer)
			{
				ArrayList tabs = pane.TabbedGroup.Panes;
				bool all = true;
				for (int i = 0; i < tabs.Count; i++)
				{
					all &= ClosePane((DockingPane)tabs[i]);
				}
				return all;
			}
			CloseDockingPaneEventArgs args = new CloseDockingPaneEventArgs(pane);
			OnCloseDockingPane(args);
			if (args.Cancel)
			{
				return false;
			}
			pane.UpdateCommonState();
			RemoveFromLayout(pane);
			if (!pane.IsDisposed)
			{
				pane.Visible = false;
				pane.Parent = null;
			}
			pane.SetState(DockingPaneState.Closed);
			OnDockingPaneClosed(new DockingPaneClosedEventArgs(pane));
			UpdateLayout();
			return true;
		}

		/// <summary>
		/// Shows a closed pane again: floating if it floated when it was closed, else docked at
		/// its edge.
		/// </summary>
		public void ShowPane(DockingPane pane)
		{
			if (pane == null)
			{
				return;
			}
			RegisterPane(pane);
			if (pane.State != DockingPaneState.Closed)
			{
				pane.Visible = true;
				return;
			}
			if (pane.SavedState == DockingPaneState.Floating && !pane.GetRecentRectangle().IsEmpty)
			{
				FloatPane(pane, pane.GetRecentRectangle());
			}
			else
			{
				DockPane(pane, pane.DockEdge);
			}
		}

		/// <summary>
		/// Called by a pane that is being disposed.
		/// </summary>
		internal void OnPaneDisposed(DockingPane pane)
		{
			m_panes.Remove(pane);
			m_pendingPanes.Remove(pane);
			if (m_currentRolledOutBar == pane)
			{
				m_currentRolledOutBar = null;
			}
			if (m_parentForm == null || m_parentForm.IsDisposed || m_parentForm.Disposing)
			{
				return;
			}
			DockingSite site;
			DockingCell cell = FindCell(pane, out site);
			if (cell != null && !site.IsDisposed && !site.Disposing)
			{
				RemoveCell(cell, site);
			}
		}

		#endregion

		#region Tracking

		/// <summary>
		/// Starts dragging a pane: the smart and immediate styles float it first so the window
		/// follows the mouse; captureOwner is the pane that receives the mouse messages.
		/// </summary>
		public void StartTracking(DockingPane pane, Point screenPoint, DockingPane captureOwner)
		{
			if (m_tracker != null || pane == null || pane.IsDisposed || m_parentForm == null)
			{
				return;
			}
			MiniFrame frame = pane.FindForm() as MiniFrame;
			Control tracked;
			if (InternalDockingType == DockingStyle.Standard)
			{
				tracked = frame != null && frame.Panes.Count == 1 && pane.ParentGroup == null ? (Control)frame : pane;
			}
			else
			{
				if (frame == null || frame.Panes.Count > 1 || pane.ParentGroup != null)
				{
					if (!pane.AllowFloat)
					{
						return;
					}
					Rectangle paneScreen = pane.Parent != null ? pane.Parent.RectangleToScreen(pane.Bounds) : new Rectangle(screenPoint, pane.Size);
					Rectangle recent = pane.GetRecentRectangle();
					Size size = recent.IsEmpty
						? new Size(paneScreen.Width + 2 * MiniFrame.FrameBorder, paneScreen.Height + 2 * MiniFrame.FrameBorder)
						: recent.Size;
					int offsetX = Math.Min(screenPoint.X - paneScreen.Left, Math.Max(10, size.Width - 40));
					int offsetY = Math.Min(screenPoint.Y - paneScreen.Top, pane.CaptionHeight / 2);
					offsetY = Math.Max(offsetY, 2);
					Rectangle rect = new Rectangle(screenPoint.X - offsetX - MiniFrame.FrameBorder,
						screenPoint.Y - offsetY - MiniFrame.FrameBorder, size.Width, size.Height);
					if (!FloatPane(pane, rect))
					{
						return;
					}
					frame = pane.FindForm() as MiniFrame;
					if (frame == null)
					{
						return;
					}
				}
				tracked = frame;
			}
			if (captureOwner == null || captureOwner.IsDisposed || captureOwner.FindForm() == null)
			{
				captureOwner = pane;
			}
			m_trackedPane = pane;
			m_captureOwner = captureOwner;
			m_tracker = new Tracker(this, tracked, tracked.PointToClient(screenPoint));
			captureOwner.SetTracking(true);
		}

		/// <summary>
		/// Moves the dragged pane to a screen point.
		/// </summary>
		public void TrackTo(Point screenPoint)
		{
			if (m_tracker == null)
			{
				return;
			}
			Control tracked = m_tracker.TrackedControl;
			if (tracked == null || tracked.IsDisposed)
			{
				EndTracking(true);
				return;
			}
			m_tracker.Track(tracked.PointToClient(screenPoint));
		}

		/// <summary>
		/// Ends a drag: unless cancelled the pane is docked where the tracker shows, or floated
		/// (moved) to the dragged rectangle.
		/// </summary>
		public void EndTracking(bool cancel)
		{
			Tracker tracker = m_tracker;
			if (tracker == null)
			{
				return;
			}
			m_tracker = null;
			DockingPane pane = m_trackedPane;
			m_trackedPane = null;
			DockingPane owner = m_captureOwner;
			m_captureOwner = null;
			if (owner != null && !owner.IsDisposed)
			{
				owner.SetTracking(false);
			}
			DockInfo info;
			Control tracked = tracker.TrackedControl;
			try
			{
				tracker.EndTrack();
				info = tracker.DockInfo;
			}
			finally
			{
				tracker.Dispose();
			}
			if (cancel || pane == null || pane.IsDisposed)
			{
				return;
			}
			if (info.m_shouldDock)
			{
				DockByInfo(pane, info);
			}
			else if (InternalDockingType == DockingStyle.Standard && !info.m_rectDock.IsEmpty)
			{
				if (tracked is MiniFrame)
				{
					tracked.Location = info.m_rectDock.Location;
				}
				else if (pane.AllowFloat)
				{
					FloatPane(pane, new Rectangle(info.m_rectDock.Location,
						new Size(info.m_rectDock.Width + 2 * MiniFrame.FrameBorder, info.m_rectDock.Height + 2 * MiniFrame.FrameBorder)));
				}
			}
			UpdateLayout();
		}

		private void DockByInfo(DockingPane pane, DockInfo info)
		{
			DockingPane target = ResolveTarget(info.m_targetControl);
			if (target != null && (target == pane || target.LayoutPane == pane))
			{
				target = null;
			}
			if (info.m_dockToTab)
			{
				if (target != null)
				{
					AddToTabGroup(target, pane);
				}
				else if (MdiTabsEnabled)
				{
					DockAsDocument(pane);
				}
				return;
			}
			DockEdge edge = GlobalUtils.DockEdgeFromDockStyle(info.m_dockStyle);
			if (edge == DockEdge.None)
			{
				return;
			}
			Size size = info.m_rectDock.Size;
			if (info.m_outerEdge)
			{
				DockToEdge(pane, edge, true, size);
			}
			else if (target != null)
			{
				DockBeside(target, pane, info.m_dockStyle);
			}
			else
			{
				DockToEdge(pane, edge, false, size);
			}
		}

		/// <summary>
		/// Gets the pane (or floating window) under a screen point, leaving out exclude.
		/// </summary>
		public Control DockingControlFromPoint(Point screenPoint, Control exclude)
		{
			for (int i = m_frames.Count - 1; i >= 0; i--)
			{
				MiniFrame frame = (MiniFrame)m_frames[i];
				if (frame == exclude || !frame.Visible || !frame.Bounds.Contains(screenPoint))
				{
					continue;
				}
				return PaneFromPoint(frame.Panes, screenPoint, exclude) ?? (Control)frame;
			}
			for (int i = 0; i < m_sites.Count; i++)
			{
				DockingSite site = (DockingSite)m_sites[i];
				if (!site.Visible || site.IsDisposed)
				{
					continue;
				}
				DockingPane pane = PaneFromPoint(site.Panes, screenPoint, exclude);
				if (pane != null)
				{
					return pane;
				}
			}
			return null;
		}

		/// <summary>
		/// Gets the visible pane of the list under a screen point, leaving out exclude.
		/// </summary>
		private static DockingPane PaneFromPoint(ArrayList panes, Point screenPoint, Control exclude)
		{
			for (int i = 0; i < panes.Count; i++)
			{
				DockingPane pane = (DockingPane)panes[i];
				if (pane != exclude && pane.Visible && pane.Parent != null
					&& pane.Parent.RectangleToScreen(pane.Bounds).Contains(screenPoint))
				{
					return pane;
				}
			}
			return null;
		}

		/// <summary>
		/// Decides where a pane dragged with the outline or immediate style would dock: at an
		/// outer edge when the mouse is near it, as a tab when it is over a pane's caption or
		/// tabs, beside a pane when it is near that pane's side, at the inner area's edge;
		/// otherwise the pane floats at newRect.
		/// </summary>
		public void CalcExpectedDockedRect(ref DockInfo dockInfo, Rectangle newRect, Control trackedControl, Point mousePoint)
		{
			const int sensitivity = 20;
			DockInfo info = new DockInfo();
			info.m_rectDock = newRect;
			dockInfo = info;
			if (m_parentForm == null)
			{
				return;
			}
			Point pt = Control.MousePosition;
			Rectangle outer = m_parentForm.RectangleToScreen(OuterDockingBounds);
			Size half = new Size(outer.Width / 2, outer.Height / 2);
			DockStyle style = NearEdge(outer, pt, sensitivity);
			if (style != DockStyle.None)
			{
				info.m_shouldDock = true;
				info.m_outerEdge = true;
				info.m_dockStyle = style;
				info.m_rectDock = GlobalUtils.AlignRectToRect(outer, newRect, style, half);
				return;
			}

			DockingPane trackedPane = trackedControl as DockingPane;
			MiniFrame trackedFrame = trackedControl as MiniFrame;
			if (trackedFrame != null)
			{
				trackedPane = trackedFrame.EmbeddedControl;
			}
			Control under = DockingControlFromPoint(pt, trackedFrame != null ? (Control)trackedFrame : trackedControl);
			DockingPane target = under as DockingPane;
			if (under is MiniFrame)
			{
				target = ((MiniFrame)under).EmbeddedControl;
			}
			if (target != null && trackedPane != null && (target == trackedPane || target.LayoutPane == trackedPane))
			{
				target = null;
			}
			if (target != null && target.Parent != null)
			{
				Rectangle r = target.Parent.RectangleToScreen(target.Bounds);
				Win32HitTest hit = target.HitTest(pt);
				if (hit == Win32HitTest.Caption || hit == Win32HitTest.CoverTabs)
				{
					info.m_shouldDock = true;
					info.m_dockToTab = true;
					info.m_targetControl = target;
					info.m_dockStyle = DockStyle.Fill;
					info.m_rectDock = r;
					return;
				}
				style = NearEdge(r, pt, Math.Max(sensitivity, Math.Min(r.Width, r.Height) / 4));
				if (style != DockStyle.None)
				{
					info.m_shouldDock = true;
					info.m_targetControl = target;
					info.m_dockStyle = style;
					info.m_rectDock = GlobalUtils.AlignRectToRect(r, newRect, style, new Size(r.Width / 2, r.Height / 2));
					return;
				}
			}
			Rectangle inner = m_parentForm.RectangleToScreen(InnerDockingBounds);
			style = NearEdge(inner, pt, sensitivity);
			if (style != DockStyle.None)
			{
				info.m_shouldDock = true;
				info.m_dockStyle = style;
				info.m_rectDock = GlobalUtils.AlignRectToRect(inner, newRect, style, new Size(inner.Width / 2, inner.Height / 2));
			}
		}

		/// <summary>
		/// Gets the side of rect the point lies within distance of (inside rect), or None.
		/// </summary>
		private static DockStyle NearEdge(Rectangle rect, Point pt, int distance)
		{
			if (!rect.Contains(pt))
			{
				return DockStyle.None;
			}
			int left = pt.X - rect.Left;
			int right = rect.Right - pt.X;
			int top = pt.Y - rect.Top;
			int bottom = rect.Bottom - pt.Y;
			int min = Math.Min(Math.Min(left, right), Math.Min(top, bottom));
			if (min >= distance)
			{
				return DockStyle.None;
			}
			if (min == left)
			{
				return DockStyle.Left;
			}
			if (min == right)
			{
				return DockStyle.Right;
			}
			return min == top ? DockStyle.Top : DockStyle.Bottom;
		}

		#endregion

		#region Events

		protected virtual void OnCloseDockingPane(CloseDockingPaneEventArgs e)
		{
			CloseDockingPaneEventHandler handler = CloseDockingPane;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		protected virtual void OnDockingPaneClosed(DockingPaneClosedEventArgs e)
		{
			DockingPaneClosedEventHandler handler = DockingPaneClosed;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		protected virtual void OnPaneDocked(DockEventArgs e)
		{
			DockEventHandler handler = PaneDocked;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		#endregion

		#region Save and restore

		/// <summary>
		/// Writes the docking layout: the docked columns and rows with their panes, the floating
		/// windows, the auto hide panels, the MDI documents and the closed panes.
		/// </summary>
		public void SaveState(Stream stream)
		{
			DockManagerState state = new DockManagerState();
			for (int i = 0; i < m_sites.Count; i++)
			{
				DockingSite site = (DockingSite)m_sites[i];
				if (!site.IsEmpty)
				{
					state.Sites.Add(new object[] { site.Edge, site.Thickness, site.Root });
				}
			}
			for (int i = 0; i < m_frames.Count; i++)
			{
				MiniFrame frame = (MiniFrame)m_frames[i];
				if (frame.Panes.Count > 0)
				{
					state.Floating.Add(new FloatingWindowState(frame));
				}
			}
			for (int i = 0; i < m_autoHidePanels.Length; i++)
			{
				AutoHidePanel panel = m_autoHidePanels[i];
				if (panel != null && panel.AutoHideButtons.Count > 0)
				{
					state.AutoHidePanels.Add(panel);
				}
			}
			for (int i = 0; i < m_panes.Count; i++)
			{
				DockingPane pane = (DockingPane)m_panes[i];
				if (pane.State == DockingPaneState.Document)
				{
					state.Documents.Add(pane);
				}
				else if (pane.State == DockingPaneState.Closed)
				{
					state.Closed.Add(pane);
				}
			}
			BinaryFormatter formatter = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.All, this));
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
		/// Restores a layout written by SaveState; panes are matched by the name of their embedded
		/// control or their own name. Panes the state does not mention keep their place.
		/// </summary>
		public void LoadState(Stream stream)
		{
			if (m_parentForm == null)
			{
				throw new InvalidOperationException("DockManager.ParentForm is not set.");
			}
			BinaryFormatter formatter = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.All, this));
			LayoutController layout = LayoutController.GetInstance();
			bool loading = layout.LoadingState;
			DockManagerState state;
			layout.LoadingState = true;
			try
			{
				state = (DockManagerState)formatter.Deserialize(stream);
			}
			finally
			{
				layout.LoadingState = loading;
			}
			ThrowWrongStateException = false;
			ProcessPendingPanes();

			layout.EnableLayout(m_parentForm, false);
			ArrayList hiddenButtons = new ArrayList();
			try
			{
				// Every pane the state mentions leaves its current place first.
				ArrayList mentioned = state.MentionedPanes(this);
				for (int i = 0; i < mentioned.Count; i++)
				{
					DockingPane pane = (DockingPane)mentioned[i];
					RemoveFromLayout(pane);
					pane.Visible = false;
					pane.Parent = null;
					pane.SetState(DockingPaneState.Closed);
				}

				for (int i = 0; i < state.Sites.Count; i++)
				{
					object[] saved = (object[])state.Sites[i];
					DockEdge edge = (DockEdge)saved[0];
					DockingTable table = (DockingTable)saved[2];
					if (!FixUpSavedTable(table))
					{
						continue;
					}
					DockingSite site = new DockingSite(this, edge);
					site.Root = table;
					site.Thickness = (int)saved[1];
					AddSite(site, false);
					ArrayList panes = site.Panes;
					for (int j = 0; j < panes.Count; j++)
					{
						DockingPane pane = (DockingPane)panes[j];
						pane.DockEdge = edge;
						SetPaneState(pane, DockingPaneState.Docked);
					}
				}

				for (int i = 0; i < state.Floating.Count; i++)
				{
					FloatingWindowState saved = (FloatingWindowState)state.Floating[i];
					DockingTable table = saved.Layout;
					if (!FixUpSavedTable(table))
					{
						continue;
					}
					MiniFrame frame = new MiniFrame(this);
					frame.DockingSite.Root = table;
					frame.Bounds = saved.Bounds;
					m_frames.Add(frame);
					ArrayList panes = frame.Panes;
					for (int j = 0; j < panes.Count; j++)
					{
						SetPaneState((DockingPane)panes[j], DockingPaneState.Floating);
					}
					frame.Show(m_parentForm);
					frame.DockingSite.AdjustLayout();
				}

				for (int i = 0; i < state.AutoHidePanels.Count; i++)
				{
					AutoHidePanel saved = (AutoHidePanel)state.AutoHidePanels[i];
					int index = Array.IndexOf(s_edges, saved.DockEdge);
					if (index < 0)
					{
						continue;
					}
					AutoHidePanel old = m_autoHidePanels[index];
					if (old != null)
					{
						old.CleanState();
						old.Dispose();
					}
					saved.FixUpDockingInfo(this);
					saved.Dock = GlobalUtils.DockStyleFromDockEdge(saved.DockEdge);
					m_autoHidePanels[index] = saved;
					for (int j = 0; j < saved.AutoHideButtons.Count; j++)
					{
						AutoHideButton button = (AutoHideButton)saved.AutoHideButtons[j];
						DockingPane pane = button.RelatedDockingPane;
						if (pane == null)
						{
							continue;
						}
						RegisterPane(pane);
						pane.Visible = false;
						pane.Parent = m_parentForm;
						pane.DockEdge = saved.DockEdge;
						pane.SetAutoHideModeInternal(true, false, false);
						pane.RelatedAutoHideButton = button;
						button.Visible = true;
						hiddenButtons.Add(button);
					}
					saved.Visible = saved.AutoHideButtons.Count > 0;
				}

				for (int i = 0; i < state.Documents.Count; i++)
				{
					DockingPane pane = RestorePane((DockingPane)state.Documents[i]);
					if (pane != null)
					{
						DockAsDocument(pane);
					}
				}

				for (int i = 0; i < state.Closed.Count; i++)
				{
					DockingPane pane = RestorePane((DockingPane)state.Closed[i]);
					if (pane != null)
					{
						pane.SetState(DockingPaneState.Closed);
					}
				}
			}
			finally
			{
				layout.EnableLayout(m_parentForm, true);
				m_replacedPanes.Clear();
			}
			for (int i = 0; i < m_autoHidePanels.Length; i++)
			{
				if (m_autoHidePanels[i] != null && m_autoHidePanels[i].Visible)
				{
					m_autoHidePanels[i].AdjustLayout();
				}
			}
			for (int i = 0; i < hiddenButtons.Count; i++)
			{
				AutoHideButton button = (AutoHideButton)hiddenButtons[i];
				if (button.IsValid())
				{
					button.SlideBar(false, true);
				}
			}
			UpdateLayout();
			if (ThrowWrongStateException && !LoadStateSilentMode)
			{
				throw new SerializationException("The saved docking state does not match the panes of the form.");
			}
		}

		/// <summary>
		/// Joins a table read by LoadState to the live panes; tells whether it has any to show.
		/// </summary>
		private bool FixUpSavedTable(DockingTable table)
		{
			if (table == null)
			{
				return false;
			}
			table.FixUpDockingInfo(this);
			table.Normalize();
			return table.NumberOfVisibleObjects() > 0;
		}

		public void LoadState(string fileName)
		{
			using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
			{
				LoadState(stream);
			}
		}

		/// <summary>
		/// Gives the live pane for a pane read by LoadState (a tab group is built again from its
		/// tabs), with the saved state copied to it; null if the form has no such pane.
		/// </summary>
		public DockingPane RestorePane(DockingPane saved)
		{
			if (saved == null)
			{
				return null;
			}
			if (saved.IsTabbedContainer)
			{
				ArrayList live = new ArrayList();
				ArrayList tabs = saved.SavedTabs;
				if (tabs != null)
				{
					for (int i = 0; i < tabs.Count; i++)
					{
						DockingPane savedTab = tabs[i] as DockingPane;
						DockingPane pane = RestorePane(savedTab);
						if (pane != null && !live.Contains(pane))
						{
							live.Add(pane);
						}
						if (savedTab != null && savedTab != pane)
						{
							savedTab.Dispose();
						}
					}
				}
				if (live.Count == 0)
				{
					ThrowWrongStateException = true;
					return null;
				}
				if (live.Count == 1)
				{
					return (DockingPane)live[0];
				}
				DockingPane container = CreateTabbedContainer();
				container.Recreate(saved);
				container.ApplyRestoredInfo();
				for (int i = 0; i < live.Count; i++)
				{
					DockingPane pane = (DockingPane)live[i];
					pane.Parent = null;
					container.TabbedGroup.AddPane(pane, false);
					pane.SetState(DockingPaneState.Tabbed);
				}
				int selected = saved.SavedSelectedTab;
				if (selected >= 0 && selected < live.Count)
				{
					container.TabbedGroup.SelectedPane = (DockingPane)live[selected];
				}
				return container;
			}
			DockingPane found = FindDockingPane(saved.EmbeddedControlName, saved.Name);
			if (found == null || found == saved)
			{
				ThrowWrongStateException = true;
				return found;
			}
			if (found.Parent != null && found.State != DockingPaneState.Closed)
			{
				RemoveFromLayout(found);
			}
			found.Recreate(saved);
			found.ApplyRestoredInfo();
			return found;
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_tracker != null)
				{
					m_tracker.Dispose();
					m_tracker = null;
				}
				for (int i = m_frames.Count - 1; i >= 0; i--)
				{
					MiniFrame frame = (MiniFrame)m_frames[i];
					m_closingFrame = frame;
					if (!frame.IsDisposed)
					{
						frame.Dispose();
					}
				}
				m_closingFrame = null;
				m_frames.Clear();
				if (m_parentForm != null)
				{
					m_parentForm.ControlAdded -= new ControlEventHandler(OnFormControlAdded);
					m_parentForm.Load -= new EventHandler(OnFormLoad);
				}
				LayoutController.GetInstance().UnregisterComponent(this);
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// What DockManager.SaveState writes.
	/// </summary>
	[Serializable]
	internal class DockManagerState : ISerializable
	{
		public readonly ArrayList Sites = new ArrayList();
		public readonly ArrayList Floating = new ArrayList();
		public readonly ArrayList AutoHidePanels = new ArrayList();
		public readonly ArrayList Documents = new ArrayList();
		public readonly ArrayList Closed = new ArrayList();

		public DockManagerState()
		{
		}

		protected DockManagerState(SerializationInfo info, StreamingContext context)
		{
			EnumConverter converter = new EnumConverter(typeof(DockEdge));
			int count = info.GetInt32("SiteCount");
			for (int i = 0; i < count; i++)
			{
				string key = i.ToString(System.Globalization.CultureInfo.InvariantCulture);
				DockEdge edge = (DockEdge)converter.ConvertFromString(null, GlobalSettings.SerializationCulture, info.GetString("SiteEdge" + key));
				int thickness = info.GetInt32("SiteThickness" + key);
				DockingTable table = info.GetValue("SiteLayout" + key, typeof(DockingTable)) as DockingTable;
				Sites.Add(new object[] { edge, thickness, table });
			}
			ReadList(info, "Floating", Floating, typeof(FloatingWindowState));
			ReadList(info, "AutoHide", AutoHidePanels, typeof(AutoHidePanel));
			ReadList(info, "Document", Documents, typeof(DockingPane));
			ReadList(info, "Closed", Closed, typeof(DockingPane));
		}

		private static void ReadList(SerializationInfo info, string name, ArrayList list, Type type)
		{
			int count = info.GetInt32(name + "Count");
			for (int i = 0; i < count; i++)
			{
				object value = info.GetValue(name + i.ToString(System.Globalization.CultureInfo.InvariantCulture), type);
				if (value != null)
				{
					list.Add(value);
				}
			}
		}

		private static void WriteList(SerializationInfo info, string name, ArrayList list, Type type)
		{
			info.AddValue(name + "Count", list.Count);
			for (int i = 0; i < list.Count; i++)
			{
				info.AddValue(name + i.ToString(System.Globalization.CultureInfo.InvariantCulture), list[i], type);
			}
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			EnumConverter converter = new EnumConverter(typeof(DockEdge));
			info.AddValue("SiteCount", Sites.Count);
			for (int i = 0; i < Sites.Count; i++)
			{
				object[] site = (object[])Sites[i];
				string key = i.ToString(System.Globalization.CultureInfo.InvariantCulture);
				info.AddValue("SiteEdge" + key, converter.ConvertToString(null, GlobalSettings.SerializationCulture, site[0]));
				info.AddValue("SiteThickness" + key, (int)site[1]);
				info.AddValue("SiteLayout" + key, site[2], typeof(DockingTable));
			}
			WriteList(info, "Floating", Floating, typeof(FloatingWindowState));
			WriteList(info, "AutoHide", AutoHidePanels, typeof(AutoHidePanel));
			WriteList(info, "Document", Documents, typeof(DockingPane));
			WriteList(info, "Closed", Closed, typeof(DockingPane));
		}

		/// <summary>
		/// Gets the live panes of the manager the saved state places somewhere.
		/// </summary>
		public ArrayList MentionedPanes(DockManager manager)
		{
			ArrayList saved = new ArrayList();
			for (int i = 0; i < Sites.Count; i++)
			{
				DockingTable table = ((object[])Sites[i])[2] as DockingTable;
				if (table != null)
				{
					table.GetBarsAndSplitters(saved, null, 0, -1);
				}
			}
			for (int i = 0; i < Floating.Count; i++)
			{
				DockingTable table = ((FloatingWindowState)Floating[i]).Layout;
				if (table != null)
				{
					table.GetBarsAndSplitters(saved, null, 0, -1);
				}
			}
			for (int i = 0; i < AutoHidePanels.Count; i++)
			{
				ArrayList buttons = ((AutoHidePanel)AutoHidePanels[i]).AutoHideButtons;
				for (int j = 0; j < buttons.Count; j++)
				{
					DockingPane pane = ((AutoHideButton)buttons[j]).RelatedDockingPane;
					if (pane != null)
					{
						saved.Add(pane);
					}
				}
			}
			saved.AddRange(Documents);
			saved.AddRange(Closed);
			ArrayList live = new ArrayList();
			for (int i = 0; i < saved.Count; i++)
			{
				AddLive(manager, (DockingPane)saved[i], live);
			}
			return live;
		}

		private static void AddLive(DockManager manager, DockingPane saved, ArrayList live)
		{
			if (saved == null)
			{
				return;
			}
			if (saved.IsTabbedContainer && saved.SavedTabs != null)
			{
				for (int i = 0; i < saved.SavedTabs.Count; i++)
				{
					AddLive(manager, saved.SavedTabs[i] as DockingPane, live);
				}
				return;
			}
			DockingPane pane = manager.FindDockingPane(saved.EmbeddedControlName, saved.Name);
			if (pane != null && !live.Contains(pane))
			{
				live.Add(pane);
			}
		}
	}

	/// <summary>
	/// Designer of DockManager: connects the manager to the designed form.
	/// </summary>
	public class DockManagerDesigner : ComponentDesigner
	{
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			GlobalSettings.DesignMode = true;
			IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
			Form form = host == null ? null : host.RootComponent as Form;
			DockManager manager = component as DockManager;
			if (form != null && manager != null && manager.ParentForm == null)
			{
				manager.ParentForm = form;
			}
		}
	}
}
