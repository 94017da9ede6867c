/*
 * Follows a docking control while the mouse drags it and works out where it would dock. Track
 * measures each mouse position against a hot point and ignores movement below a small threshold
 * until dragging has begun. It then hands off by the dock manager's docking style: Standard draws
 * outlines of the target rectangle or tab, Immediate moves the control and shows a place marker,
 * and Smart drives the marker manager and shows place markers. The dock decision is kept in one
 * DockInfo that callers read through the DockInfo property. EndTrack removes the feedback the
 * chosen style left on screen, and Dispose releases the two marker forms.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Shared;
using FenvaVo.Shared.Win32;
using System.Runtime.ExceptionServices;

namespace FenvaVo.ControlBars
{
	public partial class Tracker : IDisposable
	{
		private Control m_trackedControl;
		private DockManager m_dockManager;

		/// <summary>
		/// Track measures each mouse position against this point, so the offset it passes on is
		/// relative to it, not to the previous mouse position.
		/// </summary>
		private Point m_ptHotPoint;
		/// <summary>
		/// Last outline drawn in Standard mode; it is drawn again before a new one so that the old
		/// outline is removed, and EndTrack does the same for the final one.
		/// </summary>
		private Rectangle m_rectDrag;
		private readonly DockInfo m_dockInfo;

		/// <summary>
		/// Whether a tab outline is on screen and for which control, so TrackStandard and EndTrack
		/// can draw over that same control to remove it.
		/// </summary>
		private bool m_tabRectDrawn;
		private Control m_tabTargetControl;

		/// <summary>
		/// Once set, the sensitivity threshold in Track no longer applies, so small moves keep
		/// tracking.
		/// </summary>
		private bool m_trackStarted;

		/// <summary>
		/// Marker for a normal docked rectangle; the Tab one below is cut into a pane-plus-tab
		/// shape in SetPlaceMarkerPos.
		/// </summary>
		private readonly SDPlaceMarkerForm m_placeMarker;
		private readonly SDPlaceMarkerForm m_placeMarkerTab;

		private bool m_mdiTabsEnabled;

		/// <summary>
		/// Shared by all trackers. DrawTabRect and SetPlaceMarkerPos both build the tab shape from
		/// the Drag values.
		/// </summary>
		public static int TrackSencitivity = 2;
		public static int DragTabLeftMargin = 10;
		public static int DragTabWidth = 40;
		public static int DragTabHeight = 20;
		public static int DragRectBorderWidth = 4;

		/// <summary>
		/// Outlines the target pane shortened by the tab height, a tab below it, and a thin strip
		/// across the tab's top edge. Example with a pane at screen (0,0,300,200): pane outline
		/// (0,0,300,180), tab (10,180,40,20), strip (14,176,32,8). Calling it again for the same
		/// control removes the outline, which is how callers use it.
		/// </summary>
		private void DrawTabRect(Control targetControl)
		{
			Rectangle parentRect;
			Rectangle tabRect;
			Rectangle zoomButtonRect;

			if (targetControl != null)
			{
				Rectangle bounds = targetControl.Bounds;
				// Requires a parent, since the bounds are in the parent's coordinates.
				parentRect = targetControl.Parent.RectangleToScreen(bounds);
				tabRect = new Rectangle(parentRect.Left + DragTabLeftMargin,parentRect.Bottom - DragTabHeight,DragTabWidth, DragTabHeight);
				parentRect.Height = parentRect.Height - DragTabHeight;
				zoomButtonRect = new Rectangle(tabRect.Left + DragRectBorderWidth,tabRect.Top - DragRectBorderWidth,tabRect.Width - (DragRectBorderWidth << 1), (DragRectBorderWidth << 1));
				DrawManager.DrawDragRect(parentRect, DragRectBorderWidth);
				DrawManager.DrawDragRect(tabRect, DragRectBorderWidth);
				DrawManager.DrawDragRect(zoomButtonRect, DragRectBorderWidth);
			}
			GC.KeepAlive(this);
		}

		private void ReleaseManagedResources()
		{
		}

		public Rectangle DragRect
		{
			get
			{
				return m_rectDrag;
			}
		}

		public DockInfo DockInfo
		{
			get
			{
				// Builds a new DockInfo from the internal one instead of handing out the field
				// itself.
				return new DockInfo(m_dockInfo);
			}
		}

		public Control TrackedControl
		{
			get
			{
				return m_trackedControl;
			}
		}

		public void Track(Point pointMouse)
		{
			Rectangle newRect;
			Point ptNew = pointMouse;
			// Example: hot point (100,100), mouse (101,101) gives (1,1), below the threshold of 2,
			// so nothing happens until one axis moves by 2 or more.
			Point sizeDif = ptNew - (Size)m_ptHotPoint;
			if (Math.Abs(sizeDif.X) < TrackSencitivity &&
				Math.Abs(sizeDif.Y) < TrackSencitivity &&
				!m_trackStarted)
			{
				return;
			}
			m_trackStarted = true;
			if (m_dockManager.InternalDockingType != DockingStyle.Smart)
			{
				Control targetControl = m_trackedControl;
				IRecentRectProvider recentRectProvider = targetControl as IRecentRectProvider;
				// Starts from the control's current bounds, sized to the provider's recent
				// rectangle when that is not empty, then shifted by the drag offset.
				newRect = targetControl.Bounds;
				Size sizeRecentRect;
				if (recentRectProvider != null)
				{
					Rectangle recentRect = recentRectProvider.GetRecentRectangle();
					if (!recentRect.IsEmpty)
					{
						sizeRecentRect = recentRect.Size;
						newRect.Size = sizeRecentRect;
					}
				}
				newRect.Offset(sizeDif);
				if (m_trackedControl.Parent != null)
				{
					newRect = m_trackedControl.Parent.RectangleToScreen(newRect);
					Point point = m_trackedControl.Parent.PointToScreen(pointMouse);
				}
				else
				{
					Point screenPt = m_trackedControl.PointToScreen(pointMouse);
				}
				Point pt2 = Control.MousePosition;
				// If the shifted rectangle has lost the cursor, it is centred horizontally on it
				// and pulled vertically to it. Example: width 100 and cursor (500,300) give X 450;
				// a rectangle entirely below the cursor gets Y 302, one entirely above gets its
				// bottom at 302.
				if (!newRect.Contains(pt2))
				{
					int width = newRect.Width / 2;
					newRect.X = pt2.X - width;
					if (newRect.Top > pt2.Y)
					{
						newRect.Y = pt2.Y + 2;
					}
					if (newRect.Bottom < pt2.Y)
					{
						int tmpHeight = 2 - newRect.Height;
						newRect.Y = pt2.Y + tmpHeight;
					}
				}
				// Holding Ctrl suppresses docking: the rectangle is kept only as a floating
				// position.
				if ((Control.ModifierKeys & Keys.Control) == 0 && (Control.ModifierKeys & Keys.ControlKey) == 0)
				{
					DockInfo dockInfo = default(DockInfo);
					m_dockManager.CalcExpectedDockedRect(ref dockInfo, newRect, m_trackedControl, pointMouse);
					m_dockInfo.op_Assign(dockInfo);
				}
				else
				{
					m_dockInfo.m_dockToTab = false;
					m_dockInfo.m_shouldDock = false;
					m_dockInfo.m_rectDock = newRect;
				}
				// Other styles do nothing more here; Smart took the other branch.
				switch (m_dockManager.InternalDockingType)
				{
				case DockingStyle.Standard:
					TrackStandard();
					break;
				case DockingStyle.Immediate:
					TrackImmediate(sizeDif);
					break;
				}
			}
			else
			{
				TrackSmart(sizeDif);
			}
		}

		public void Track(MouseEventArgs e)
		{
			Point pt = new Point(e.X, e.Y);
			Track(pt);
			GC.KeepAlive(this);
		}

		public void EndTrack()
		{
			// Standard mode leaves only outlines on screen, so they are removed by drawing the
			// last one again; other modes hide the marker windows and the marker manager's
			// markers, then return focus to the parent form.
			if (m_dockManager.InternalDockingType == DockingStyle.Standard)
			{
				if (m_tabRectDrawn && m_tabTargetControl != null)
				{
					DrawTabRect(m_tabTargetControl);
					m_tabRectDrawn = false;
				}
				else
				{
					DrawManager.DrawDragRect(m_rectDrag, DragRectBorderWidth);
				}
			}
			else
			{
				((Control)m_placeMarker).Visible = false;
				((Control)m_placeMarkerTab).Visible = false;
				SDManager.GetInstance().HideMarkers();
				m_dockManager.ParentForm.Focus();
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Keeps at most one outline on screen: switching between tab and rectangle feedback first
		/// removes the other kind, and an unchanged rectangle is not redrawn.
		/// </summary>
		protected virtual void TrackStandard()
		{
			DockInfo di = m_dockInfo;
			if (di.m_dockToTab)
			{
				DrawManager.DrawDragRect(m_rectDrag, DragRectBorderWidth);
				m_rectDrag = Rectangle.Empty;
				if (!m_tabRectDrawn)
				{
					DrawTabRect(m_dockInfo.m_targetControl);
					m_tabRectDrawn = true;
					m_tabTargetControl = m_dockInfo.m_targetControl;
				}
				// The target pane changed while still docking to a tab: remove the old tab
				// outline, then draw the new one.
				if (m_tabTargetControl != m_dockInfo.m_targetControl)
				{
					DrawTabRect(m_tabTargetControl);
					Control targetControl = m_dockInfo.m_targetControl;
					m_tabTargetControl = targetControl;
					DrawTabRect(targetControl);
				}
			}
			else
			{
				if (m_rectDrag != di.m_rectDock)
				{
					if (m_tabRectDrawn)
					{
						DrawTabRect(m_tabTargetControl);
						m_tabRectDrawn = false;
						m_tabTargetControl = null;
					}
					DrawManager.DrawDragRect(m_rectDrag, DragRectBorderWidth);
					m_rectDrag = m_dockInfo.m_rectDock;
					DrawManager.DrawDragRect(m_rectDrag, DragRectBorderWidth);
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Shows the marker at the expected dock rectangle only while docking is expected, and
		/// moves the control by the offset on every call.
		/// </summary>
		protected virtual void TrackImmediate(Point offset)
		{
			if (!m_dockInfo.m_shouldDock)
			{
				((Control)m_placeMarker).Visible = false;
			}
			else
			{
				IntPtr zero = IntPtr.Zero;
				Win32API.SetWindowPos(((Control)m_placeMarker).Handle, zero,m_dockInfo.m_rectDock.Left, m_dockInfo.m_rectDock.Top, m_dockInfo.m_rectDock.Width, m_dockInfo.m_rectDock.Height, 20);
				// Where SetWindowPos reaches no window (under Mono), the bounds place it; otherwise they are already these.
				((Control)m_placeMarker).Bounds = m_dockInfo.m_rectDock;
				((Control)m_placeMarker).Visible = true;
			}
			Size sizeOffset = (Size)offset;
			Point newLoc = m_trackedControl.Location + sizeOffset;
			m_trackedControl.Location = newLoc;
			GC.KeepAlive(this);
		}

		protected virtual void TrackSmart(Point offset)
		{
			_ = m_dockManager.ParentForm;
			Point mousePt = Control.MousePosition;
			Rectangle outerDock = m_dockManager.OuterDockingBounds;
			Rectangle rectOuterParent = m_dockManager.ParentForm.RectangleToScreen(outerDock);
			Rectangle innerDock = m_dockManager.InnerDockingBounds;
			Rectangle rectInnerParent = m_dockManager.ParentForm.RectangleToScreen(innerDock);
			rectOuterParent.Contains(mousePt);
			bool flag3 = false;
			// Ctrl held disables docking: markers are hidden and the control just moves.
			if ((Control.ModifierKeys & Keys.Control) != 0 || (Control.ModifierKeys & Keys.ControlKey) != 0)
			{
				flag3 = true;
			}
			m_dockInfo.m_shouldDock = false;
			m_dockInfo.m_dockToTab = false;
			m_dockInfo.m_targetControl = null;
			bool moveControl = true;
			if (flag3)
			{
				SDManager.GetInstance().HideMarkers();
				((Control)m_placeMarker).Visible = false;
				((Control)m_placeMarkerTab).Visible = false;
			}
			else
			{
				// The docking control under the cursor, excluding the control being dragged.
				Control targetControl = m_dockManager.DockingControlFromPoint(mousePt, m_trackedControl);
				SDMarker currentMarker = SDManager.GetInstance().MarkerFromPoint(mousePt);
				bool flag = false;
				bool flag2 = false;
				int num;
				// Records whether the cursor is on the central tab marker; later steps use it to
				// choose tab docking.
				if (currentMarker != null && currentMarker.MarkerType == SDMarkerType.CentralTab)
				{
					num = 1;
				}
				else
				{
					num = 0;
				}
				bool flag4 = num != 0;
				if (m_dockInfo.m_dockToTab && !flag4)
				{
					SDManager.GetInstance().HideMarkers();
				}
				if (targetControl != null)
				{
					Rectangle controlRect2;
					if (targetControl.Parent != null)
					{
						Rectangle controlRect = targetControl.Bounds;
						controlRect2 = targetControl.Parent.RectangleToScreen(controlRect);
					}
					else
					{
						controlRect2 = targetControl.Bounds;
					}
					// A floating frame is replaced by the pane it hosts, and the first
					// marker-state flag records this case.
					MiniFrame miniFrame = targetControl as MiniFrame;
					if (miniFrame != null)
					{
						m_dockInfo.m_targetControl = miniFrame.EmbeddedControl;
						flag = true;
					}
					else
					{
						m_dockInfo.m_targetControl = targetControl as DockingPane;
					}
					DockingPane targetControl2 = m_dockInfo.m_targetControl;
					if (targetControl2 != null)
					{
						// Docking to a tab is chosen when the pane reports the cursor over its
						// tabs, or when the cursor lies inside a tabbed group's tab strip,
						// converted to that group's client coordinates.
						if (targetControl2.HitTest(mousePt) == HitTest.CoverTabs)
						{
							m_dockInfo.m_dockToTab = true;
						}
						else if (m_dockInfo.m_targetControl.ContainsTabControl)
						{
							TabbedGroup miniFram2 = m_dockInfo.m_targetControl.EmbeddedControl as TabbedGroup;
							if (miniFram2 != null)
							{
								Rectangle rectTabStrip = ((Control)miniFram2.TabStripControl).Bounds;
								Point ptTarget = ((Control)miniFram2).PointToClient(mousePt);
								if (rectTabStrip.Contains(ptTarget))
								{
									m_dockInfo.m_dockToTab = true;
								}
							}
						}
					}
					else if (!m_mdiTabsEnabled)
					{
						flag2 = true;
					}
					// Side markers are shown around the target only when not docking to a tab.
					if (!m_dockInfo.m_dockToTab && SDManager.GetInstance().ShowMarkers(rectOuterParent, controlRect2))
					{
						SDManager.GetInstance().SetMarkersState(flag, flag2);
					}
				}
				else if (!(m_dockInfo.m_dockToTab && !flag4))
				{
					if (SDManager.GetInstance().ShowMarkers(rectOuterParent, rectInnerParent))
					{
						byte flag5;
						if (!m_mdiTabsEnabled)
						{
							flag5 = 1;
						}
						else
						{
							flag5 = 0;
						}
						SDManager.GetInstance().SetMarkersState(false, flag5 != 0);
					}
					if (flag4 && m_mdiTabsEnabled)
					{
						m_dockInfo.m_dockToTab = true;
					}
				}
				// A previously highlighted marker that is no longer under the cursor goes back to
				// Normal.
				SDMarker activeMarker = m_dockInfo.m_activeMarker;
				if (currentMarker != activeMarker && activeMarker != null)
				{
					activeMarker.MarkerState = SDMarkerState.Normal;
					m_dockInfo.m_activeMarker = null;
				}
				DockInfo dockInfo;
				if (currentMarker != null)
				{
					currentMarker.MarkerState = SDMarkerState.Highlighted;
					m_dockInfo.m_activeMarker = currentMarker;
					// Docked rectangles take half the reference area. Example: an 800x600 outer
					// area gives a 400x300 size, aligned to the side given by the marker type.
					Size size = new Size(rectOuterParent.Width / 2, rectOuterParent.Height / 2);
					DockStyle dockStyle = SDManager.SDMarkerTypeToDockStyle(currentMarker.MarkerType);
					m_dockInfo.m_shouldDock = true;
					m_dockInfo.m_outerEdge = SDManager.IsOuterEdgeMarkerType(currentMarker.MarkerType);
					dockInfo = m_dockInfo;
					if (dockInfo.m_outerEdge)
					{
						Rectangle controlRect3 = m_trackedControl.Bounds;
						Rectangle rect2 = GlobalUtils.AlignRectToRect(rectOuterParent, controlRect3, dockStyle, size);
						m_dockInfo.m_rectDock = rect2;
					}
					else
					{
						DockingPane targetControl3 = dockInfo.m_targetControl;
						if (targetControl3 == null)
						{
							Rectangle controlRect4 = m_trackedControl.Bounds;
							Rectangle rect = GlobalUtils.AlignRectToRect(rectInnerParent, controlRect4, dockStyle, size);
							m_dockInfo.m_rectDock = rect;
						}
						else if (!flag4)
						{
							// For a pane target the half size comes from the pane, and alignment
							// uses the pane's screen rectangle, which requires the pane to have a
							// parent.
							Size ptCenter = new Size(m_dockInfo.m_targetControl.Width / 2, targetControl3.Height / 2);
							size = ptCenter;
							Rectangle controlRectPaneScr = m_dockInfo.m_targetControl.Bounds;
							Rectangle dockibgRect = m_dockInfo.m_targetControl.Parent.RectangleToScreen(controlRectPaneScr);
							Rectangle moveRect = m_trackedControl.Bounds;
							Rectangle rect2 = GlobalUtils.AlignRectToRect(dockibgRect, moveRect, dockStyle, size);
							m_dockInfo.m_rectDock = rect2;
						}
						else if (flag4)
						{
							dockInfo.m_dockToTab = true;
						}
					}
					m_dockInfo.m_dockStyle = dockStyle;
					m_rectDrag = m_dockInfo.m_rectDock;
				}
				else
				{
					SDMarker mmm = m_dockInfo.m_activeMarker;
					if (mmm != null)
					{
						mmm.MarkerState = SDMarkerState.Normal;
						m_dockInfo.m_activeMarker = null;
					}
					// With no marker under the cursor, the dock rectangle falls back to the
					// control's own bounds.
					Rectangle rect2b = m_trackedControl.Bounds;
					m_dockInfo.m_rectDock = rect2b;
					m_rectDrag = m_dockInfo.m_rectDock;
				}
				dockInfo = m_dockInfo;
				if (dockInfo.m_dockToTab)
				{
					dockInfo.m_shouldDock = true;
					if (!flag4)
					{
						if (m_dockInfo.m_targetControl != null)
						{
							SDManager.GetInstance().HideMarkers();
						}
					}
					else if (m_dockInfo.m_targetControl == null)
					{
						((Control)m_placeMarker).Visible = false;
						((Control)m_placeMarkerTab).Visible = false;
					}
				}
				// When docking is expected the marker shows the result and the control stays put;
				// otherwise both markers are hidden and the control follows the mouse.
				if (m_dockInfo.m_shouldDock)
				{
					SetPlaceMarkerPos();
					moveControl = false;
				}
				else
				{
					((Control)m_placeMarker).Visible = false;
					((Control)m_placeMarkerTab).Visible = false;
				}
			}
			if (moveControl)
			{
				Point oldLoc = m_trackedControl.Location;
				Point newLoc = m_trackedControl.Location;
				IntPtr zero = IntPtr.Zero;
				Win32API.SetWindowPos(m_trackedControl.Handle, zero, newLoc.X + offset.X, oldLoc.Y + offset.Y, -1, -1, 21);
				// Where SetWindowPos reaches no window (under Mono), the location moves it; otherwise it is already this.
				m_trackedControl.Location = new Point(newLoc.X + offset.X, oldLoc.Y + offset.Y);
			}
			GC.KeepAlive(this);
		}

		protected virtual void SetPlaceMarkerPos()
		{
			DockInfo di = m_dockInfo;
			// Docking to a tab: the tab marker covers the target pane with the bottom strip cut
			// out except for a tab shape. Example for a 300x200 pane: the region drops
			// (0,180,10,20) and (50,180,250,20), leaving the pane and a 40-wide tab at x 10 to 50.
			if (di.m_dockToTab && di.m_targetControl != null)
			{
				((Control)m_placeMarker).Visible = false;
				Rectangle boundsScr = m_dockInfo.m_targetControl.Bounds;
				if (m_dockInfo.m_targetControl.Parent != null)
				{
					boundsScr = m_dockInfo.m_targetControl.Parent.RectangleToScreen(boundsScr);
				}
				// Region rectangles are relative to the marker window, so they start at (0,0)
				// rather than at the screen position.
				Rectangle parent = new Rectangle(0, 0, boundsScr.Width, boundsScr.Height);
				Rectangle tabRect = new Rectangle(0, boundsScr.Height - DragTabHeight, DragTabLeftMargin, DragTabHeight);
				int num = boundsScr.Width - DragTabLeftMargin;
				Rectangle zoomButtonRect = new Rectangle(DragTabWidth + DragTabLeftMargin, boundsScr.Height - DragTabHeight, num - DragTabWidth, DragTabHeight);
				IntPtr zero = IntPtr.Zero;
				Win32API.SetWindowPos(((Control)m_placeMarkerTab).Handle, zero, boundsScr.Left, boundsScr.Top, boundsScr.Width, boundsScr.Height, 16);
				// Where SetWindowPos reaches no window (under Mono), the bounds place it; otherwise they are already these.
				((Control)m_placeMarkerTab).Bounds = boundsScr;
				Region parentRegion = new Region(parent);
				bool flag = false;
				try
				{
					parentRegion.Exclude(tabRect);
					parentRegion.Exclude(zoomButtonRect);
					((Control)m_placeMarkerTab).Region = parentRegion;
					((Control)m_placeMarkerTab).Visible = true;
					((Control)m_placeMarkerTab).Refresh();
					flag = true;
				}
				finally
				{
					// If setting up the region throws, it is disposed here. On success, the
					// marker window owns it (and disposes it when it gets the next one).
					if (!flag)
					{
						parentRegion.Dispose();
					}
				}
			}
			else
			{
				((Control)m_placeMarkerTab).Visible = false;
				IntPtr zero2 = IntPtr.Zero;
				Win32API.SetWindowPos(((Control)m_placeMarker).Handle, zero2,m_dockInfo.m_rectDock.Left, m_dockInfo.m_rectDock.Top, m_dockInfo.m_rectDock.Width, m_dockInfo.m_rectDock.Height, 16);
				// Where SetWindowPos reaches no window (under Mono), the bounds place it; otherwise they are already these.
				((Control)m_placeMarker).Bounds = m_dockInfo.m_rectDock;
				di = m_dockInfo;
				// The plain marker stays hidden when a tab dock has no target pane.
				if (!(di.m_dockToTab && di.m_targetControl == null))
				{
					((Control)m_placeMarker).Visible = true;
				}
			}
			GC.KeepAlive(this);
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposedManaged)
		{
			if (disposedManaged)
			{
				try
				{
					ReleaseManagedResources();
				}
				finally
				{
					// Nested finally blocks make sure the second marker is disposed even if
					// disposing the first one throws.
					try
					{
						((IDisposable)m_placeMarkerTab).Dispose();
					}
					finally
					{
						((IDisposable)m_placeMarker).Dispose();
					}
				}
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
