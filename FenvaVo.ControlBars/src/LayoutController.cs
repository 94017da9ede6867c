using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Shared;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// Keeps, per form, the layout components of the form (CommandBarManager, DockManager,
	/// MdiTabsOptions) and arranges the form's edge controls: status bars outermost, then the
	/// dock bars of the command bars, then the auto hide panels, then everything else. After a
	/// layout m_rectInner holds the part of the client area inside the dock bars.
	/// </summary>
	public class LayoutController
	{
		private static LayoutController s_instance;

		/// <summary>
		/// The client area of the last laid out form inside its dock bars.
		/// </summary>
		public Rectangle m_rectInner = Rectangle.Empty;

		private readonly Hashtable m_components = new Hashtable();
		private readonly Hashtable m_disabled = new Hashtable();
		private bool m_loadingState;
		private bool m_inLayout;

		private LayoutController()
		{
		}

		public static LayoutController GetInstance()
		{
			if (s_instance == null)
			{
				s_instance = new LayoutController();
			}
			return s_instance;
		}

		/// <summary>
		/// Gets or sets whether a saved layout is being restored; controls skip their own
		/// relayout meanwhile.
		/// </summary>
		public bool LoadingState
		{
			get { return m_loadingState; }
			set { m_loadingState = value; }
		}

		/// <summary>
		/// Gets whether a form is being laid out now.
		/// </summary>
		public bool IsInLayout
		{
			get { return m_inLayout; }
		}

		/// <summary>
		/// Registers a layout component (CommandBarManager, DockManager or MdiTabsOptions) for a
		/// form; a component registered again moves to the new form. A null form only unregisters.
		/// </summary>
		public void RegisterComponent(Form form, object component)
		{
			if (component == null)
			{
				return;
			}
			UnregisterComponent(component);
			if (form == null)
			{
				return;
			}
			ArrayList list = m_components[form] as ArrayList;
			if (list == null)
			{
				list = new ArrayList();
				m_components[form] = list;
				form.Disposed += new EventHandler(OnFormDisposed);
			}
			list.Add(component);

			MdiTabsOptions options = component as MdiTabsOptions;
			if (options != null)
			{
				AttachMdiClientArea(form);
			}
			AdjustLayout(form);
		}

		/// <summary>
		/// Removes a layout component from the form it was registered for.
		/// </summary>
		public void UnregisterComponent(object component)
		{
			foreach (DictionaryEntry entry in new ArrayList(m_components))
			{
				ArrayList list = (ArrayList)entry.Value;
				if (list.Contains(component))
				{
					list.Remove(component);
				}
			}
		}

		private object GetComponent(Form form, Type type)
		{
			if (form == null)
			{
				return null;
			}
			ArrayList list = m_components[form] as ArrayList;
			if (list == null)
			{
				return null;
			}
			for (int i = 0; i < list.Count; i++)
			{
				if (type.IsInstanceOfType(list[i]))
				{
					return list[i];
				}
			}
			return null;
		}

		public object GetCommandBarMananger(Form form)
		{
			return GetComponent(form, typeof(CommandBarManager));
		}

		public object GetDockManager(Form form)
		{
			return GetComponent(form, typeof(DockManager));
		}

		public object GetMdiTabsOptions(Form form)
		{
			return GetComponent(form, typeof(MdiTabsOptions));
		}

		/// <summary>
		/// Turns the layout of the form off (nested calls count) and back on; turning it on lays
		/// the form out again.
		/// </summary>
		public void EnableLayout(Form form, bool enable)
		{
			if (form == null)
			{
				return;
			}
			int count = m_disabled[form] == null ? 0 : (int)m_disabled[form];
			if (!enable)
			{
				m_disabled[form] = count + 1;
				form.SuspendLayout();
				return;
			}
			if (count > 0)
			{
				count--;
				if (count == 0)
				{
					m_disabled.Remove(form);
				}
				else
				{
					m_disabled[form] = count;
				}
				form.ResumeLayout(false);
				if (count == 0)
				{
					AdjustLayout(form);
				}
			}
		}

		public void AdjustLayout(CommandBarManager manager)
		{
			if (manager != null)
			{
				AdjustLayout(manager.ParentForm);
			}
		}

		/// <summary>
		/// Puts the edge controls of the form in their docking order and lays the form out.
		/// </summary>
		public void AdjustLayout(Form form)
		{
			if (form == null || form.IsDisposed || m_inLayout || m_loadingState || m_disabled[form] != null)
			{
				return;
			}
			m_inLayout = true;
			try
			{
				ArrayList autoHidePanels = new ArrayList();
				ArrayList dockBars = new ArrayList();
				ArrayList statusBars = new ArrayList();
				foreach (Control control in form.Controls)
				{
					ISupportCustomLayout layout = control as ISupportCustomLayout;
					if (control is StatusBarControl)
					{
						statusBars.Add(control);
					}
					else if (layout != null && !layout.ExplicitExclude())
					{
						if (layout.GetLayoutType() == LayoutType.DEC_TYPE_DOCKBAR)
						{
							dockBars.Add(control);
						}
						else if (layout.GetLayoutType() == LayoutType.AutoHidePanel)
						{
							autoHidePanels.Add(control);
						}
					}
				}

				// The control sent to the back last is docked first, so it ends up outermost: the
				// docked panes' sites lie inside the auto hide panels, which lie inside the bars.
				DockManager dockManager = GetDockManager(form) as DockManager;
				ArrayList order = dockManager != null ? dockManager.GetLayoutControls() : new ArrayList();
				order.AddRange(autoHidePanels);
				order.AddRange(dockBars);
				order.AddRange(statusBars);
				if (SendToBackInOrder(form, order))
				{
					form.PerformLayout();
				}

				Rectangle inner = form.ClientRectangle;
				Rectangle bottomRight = form.ClientRectangle;
				foreach (DockBar dockBar in dockBars)
				{
					if (!dockBar.Visible)
					{
						continue;
					}
					switch (dockBar.DockEdge)
					{
						case DockEdge.Top:
							inner.Y = Math.Max(inner.Y, dockBar.Bottom);
							break;
						case DockEdge.Left:
							inner.X = Math.Max(inner.X, dockBar.Right);
							break;
						case DockEdge.Bottom:
							bottomRight.Height = Math.Min(bottomRight.Height, dockBar.Top);
							break;
						case DockEdge.Right:
							bottomRight.Width = Math.Min(bottomRight.Width, dockBar.Left);
							break;
					}
				}
				inner.Width = Math.Max(0, bottomRight.Right - inner.X);
				inner.Height = Math.Max(0, bottomRight.Bottom - inner.Y);
				m_rectInner = inner;
			}
			finally
			{
				m_inLayout = false;
			}
		}

		/// <summary>
		/// Sends the controls to the back, the first one first, unless they are already the
		/// back-most controls in that order. Returns whether the order changed.
		/// </summary>
		private static bool SendToBackInOrder(Form form, ArrayList controls)
		{
			int count = form.Controls.Count;
			bool inOrder = true;
			for (int i = 0; i < controls.Count; i++)
			{
				// After sending a, b, c to the back in that order, c is last, b before it, a before b.
				int expected = count - controls.Count + i;
				if (form.Controls.GetChildIndex((Control)controls[i]) != expected)
				{
					inOrder = false;
					break;
				}
			}
			if (inOrder)
			{
				return false;
			}
			for (int i = 0; i < controls.Count; i++)
			{
				((Control)controls[i]).SendToBack();
			}
			return true;
		}

		/// <summary>
		/// Shows the MDI children of an MDI container form as tabs: the form's MdiClient is
		/// replaced by an MDIClientArea with one MDIContainer.
		/// </summary>
		private void AttachMdiClientArea(Form form)
		{
			if (!form.IsMdiContainer || GlobalSettings.DesignMode)
			{
				return;
			}
			foreach (Control control in form.Controls)
			{
				if (control is MDIClientArea)
				{
					return;
				}
			}
			foreach (Control control in form.Controls)
			{
				MdiClient client = control as MdiClient;
				if (client != null)
				{
					MDIClientArea area = new MDIClientArea();
					area.ReplaceStandardMDIClient(client, true);
					area.AddMDIContainer();
					return;
				}
			}
		}

		private void OnFormDisposed(object sender, EventArgs e)
		{
			m_components.Remove(sender);
			m_disabled.Remove(sender);
		}
	}
}
