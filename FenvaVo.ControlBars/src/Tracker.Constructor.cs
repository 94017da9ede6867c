using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenvaVo.ControlBars
{
	public partial class Tracker
	{
		/// <summary>
		/// Starts tracking a dragged control (a floating MiniFrame, or a docked pane with the
		/// outline style); hotPoint is where the mouse grabbed it, in its client coordinates.
		/// </summary>
		public Tracker(DockManager dockManager, Control trackedControl, Point hotPoint)
		{
			if (dockManager == null)
			{
				throw new ArgumentNullException("dockManager");
			}
			if (trackedControl == null)
			{
				throw new ArgumentNullException("trackedControl");
			}
			m_dockManager = dockManager;
			m_trackedControl = trackedControl;
			m_ptHotPoint = hotPoint;
			m_rectDrag = Rectangle.Empty;
			m_dockInfo = new DockInfo();
			m_mdiTabsEnabled = dockManager.MdiTabsEnabled;
			m_placeMarker = CreatePlaceMarker();
			m_placeMarkerTab = CreatePlaceMarker();
		}

		private static SDPlaceMarkerForm CreatePlaceMarker()
		{
			SDPlaceMarkerForm marker = new SDPlaceMarkerForm();
			marker.FormBorderStyle = FormBorderStyle.None;
			marker.ShowInTaskbar = false;
			marker.StartPosition = FormStartPosition.Manual;
			marker.TopMost = true;
			return marker;
		}
	}
}
