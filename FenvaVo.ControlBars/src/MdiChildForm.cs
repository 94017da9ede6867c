using System;
using System.ComponentModel;
using System.Windows.Forms;
using FenvaVo.ControlBars;
using FenvaVo.Controls.TabStrip;

namespace FenvaVo.Forms
{
	/// <summary>
	/// An MDI child form shown as a tabbed document. A DockManager puts a DockingPane in one to
	/// show the pane as a document; applications can also derive their documents from it.
	/// </summary>
	public class MdiChildForm : Form
	{
		private DockingPane m_pane;

		public MdiChildForm()
		{
		}

		/// <summary>
		/// Creates a document showing a docking pane.
		/// </summary>
		public MdiChildForm(DockingPane pane) : this()
		{
			if (pane == null)
			{
				throw new ArgumentNullException("pane");
			}
			m_pane = pane;
			Text = pane.Text;
			Icon = null;
			ShowIcon = false;
			pane.Parent = this;
			pane.Dock = DockStyle.Fill;
			pane.TextChanged += new EventHandler(OnPaneTextChanged);
		}

		/// <summary>
		/// Gets the docking pane the document shows (null for an ordinary document).
		/// </summary>
		public DockingPane GetEmbeddedDockingPane()
		{
			return m_pane;
		}

		/// <summary>
		/// Takes the docking pane out of the document (before the document is closed and the pane
		/// docked elsewhere).
		/// </summary>
		public DockingPane ReleasePane()
		{
			DockingPane pane = m_pane;
			if (pane != null)
			{
				pane.TextChanged -= new EventHandler(OnPaneTextChanged);
				m_pane = null;
				if (!pane.IsDisposed && pane.Parent == this)
				{
					pane.Dock = DockStyle.None;
					pane.Parent = null;
				}
			}
			return pane;
		}

		/// <summary>
		/// Makes the document the current one: its tab is selected and it moves to the front of
		/// the MDI activation history (the Ctrl+Tab order).
		/// </summary>
		public void InsertToWindowList()
		{
			MDIClientArea area = FindClientArea();
			if (area == null)
			{
				return;
			}
			TabItem item = area.FindTabItemByControl(this);
			if (item != null && !item.Selected)
			{
				item.Selected = true;
			}
			area.UpdateActivationHistory();
		}

		private MDIClientArea FindClientArea()
		{
			for (Control parent = Parent; parent != null; parent = parent.Parent)
			{
				MDIClientArea area = parent as MDIClientArea;
				if (area != null)
				{
					return area;
				}
			}
			return null;
		}

		private void OnPaneTextChanged(object sender, EventArgs e)
		{
			if (m_pane != null)
			{
				Text = m_pane.Text;
			}
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			// Closing the document of a pane (Ctrl+F4, the window's close box) closes the pane
			// through its manager, which raises CloseDockingPane and can cancel.
			if (!e.Cancel && m_pane != null && e.CloseReason == CloseReason.UserClosing && m_pane.DockManager != null)
			{
				e.Cancel = true;
				m_pane.Close();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				ReleasePane();
			}
			base.Dispose(disposing);
		}
	}
}
