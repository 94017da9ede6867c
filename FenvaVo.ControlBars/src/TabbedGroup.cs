using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Controls.TabStrip;
using FenvaVo.Shared;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// The tab control inside a docking pane that holds several panes as tabs (the tabs are at
	/// the bottom). Dragging a tab out of the strip floats its pane; the holding pane's caption
	/// shows the selected pane's text.
	/// </summary>
	[ToolboxItem(false)]
	public class TabbedGroup : TabControlEx
	{
		private readonly DockManager m_dockManager;

		public TabbedGroup(DockManager manager)
		{
			m_dockManager = manager;
			TabStripAlignment = DockStyle.Bottom;
			TabStripControl.TrackTabItem += new TrackTabItemHandler(OnTrackTabItem);
			TabStripControl.SelectedTabItemChanged += new EventHandler(OnSelectedTabItemChanged);
		}

		/// <summary>
		/// Gets the panes of the group in tab order.
		/// </summary>
		public ArrayList Panes
		{
			get
			{
				ArrayList panes = new ArrayList();
				for (int i = 0; i < TabCollection.Count; i++)
				{
					DockingPane pane = TabCollection[i].RelatedControl as DockingPane;
					if (pane != null)
					{
						panes.Add(pane);
					}
				}
				return panes;
			}
		}

		/// <summary>
		/// Gets or sets the pane of the selected tab.
		/// </summary>
		public DockingPane SelectedPane
		{
			get
			{
				DockingPane pane = ActiveControl as DockingPane;
				if (pane == null && m_lastSelected != null && TabCollection[m_lastSelected] != null)
				{
					pane = m_lastSelected;
				}
				return pane;
			}
			set
			{
				if (value != null)
				{
					m_lastSelected = value;
					ActiveControl = value;
				}
			}
		}

		private DockingPane m_lastSelected;

		/// <summary>
		/// Selects a tab again when the selection got lost: hiding the group (while the panes are
		/// moved between windows) also unselects the tab of the hidden pane.
		/// </summary>
		public void EnsureSelection()
		{
			if (SelectedIndex >= 0 || TabCollection.Count == 0 || IsDisposed)
			{
				return;
			}
			TabItem item = m_lastSelected == null ? null : TabCollection[m_lastSelected];
			if (item == null)
			{
				item = TabCollection[0];
			}
			item.Selected = true;
			if (item.RelatedControl != null && !item.RelatedControl.Visible)
			{
				item.RelatedControl.Visible = true;
			}
			AdjustLayout();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (Visible)
			{
				EnsureSelection();
			}
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			if (Visible)
			{
				EnsureSelection();
			}
		}

		/// <summary>
		/// Gets the tab strip in screen coordinates.
		/// </summary>
		public Rectangle TabStripScreenRectangle
		{
			get
			{
				TabStrip strip = TabStripControl;
				if (strip == null || !strip.Visible || strip.Parent == null)
				{
					return Rectangle.Empty;
				}
				return strip.Parent.RectangleToScreen(strip.Bounds);
			}
		}

		/// <summary>
		/// Adds a pane as the last tab.
		/// </summary>
		public void AddPane(DockingPane pane, bool select)
		{
			if (pane == null || TabCollection[pane] != null)
			{
				return;
			}
			pane.Dock = DockStyle.None;
			TabItem item = new TabItem(pane, pane.Text, pane.PaneImage);
			item.Detachable = true;
			TabCollection.Add(item);
			if (select || TabCollection.Count == 1)
			{
				m_lastSelected = pane;
				item.Selected = true;
			}
			pane.UpdatePadding();
			AdjustLayout();
		}

		/// <summary>
		/// Removes the tab of a pane; the pane stays a child of the group until it is moved.
		/// </summary>
		public void RemovePane(DockingPane pane)
		{
			TabItem item = TabCollection[pane];
			if (item == null)
			{
				return;
			}
			bool wasSelected = item.Selected;
			TabCollection.Remove(pane);
			if (wasSelected && TabCollection.Count > 0)
			{
				TabCollection[0].Selected = true;
			}
			AdjustLayout();
			OnSelectedTabItemChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Copies the text and image of a pane to its tab.
		/// </summary>
		public void UpdateTab(DockingPane pane)
		{
			TabItem item = TabCollection[pane];
			if (item != null)
			{
				item.Label = pane.Text;
				item.ImageLeft = pane.PaneImage;
			}
			Control holder = Parent;
			if (holder != null)
			{
				holder.Invalidate();
			}
		}

		private void OnSelectedTabItemChanged(object sender, EventArgs e)
		{
			DockingPane selected = ActiveControl as DockingPane;
			if (selected != null)
			{
				m_lastSelected = selected;
			}
			DockingPane holder = Parent as DockingPane;
			if (holder != null)
			{
				holder.Invalidate();
				holder.OnAppearanceChanged();
			}
		}

		private void OnTrackTabItem(object sender, TrackTabItemEventArgs e)
		{
			if (e.TrackState != TrackTabItemState.Begin || m_dockManager == null || GlobalSettings.DesignMode)
			{
				return;
			}
			DockingPane pane = e.TrackedTabItem == null ? null : e.TrackedTabItem.RelatedControl as DockingPane;
			if (pane == null || !pane.AllowFloat)
			{
				return;
			}
			Point screen = TabStripControl.PointToScreen(e.MousePosition);
			BeginInvoke(new StartTrackingCallback(m_dockManager.StartTracking), new object[] { pane, screen, pane });
		}

		private delegate void StartTrackingCallback(DockingPane pane, Point screen, DockingPane captureOwner);

		protected override void Dispose(bool disposing)
		{
			if (disposing && TabStripControl != null)
			{
				TabStripControl.TrackTabItem -= new TrackTabItemHandler(OnTrackTabItem);
				TabStripControl.SelectedTabItemChanged -= new EventHandler(OnSelectedTabItemChanged);
			}
			base.Dispose(disposing);
		}
	}
}
