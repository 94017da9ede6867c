/*
 * Holds one docking choice: a rectangle, target pane, dock style, tab and outer-edge flags, marker
 * to activate and whether to dock. The copy constructor and op_Assign copy every field;
 * ClientRectDock maps the rectangle into the target's parent client coordinates.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace FenvaVo.ControlBars
{
	public class DockInfo
	{

		/// <summary>
		/// Taken as screen coordinates, since ClientRectDock passes it to RectangleToClient.
		/// </summary>
		public System.Drawing.Rectangle m_rectDock;
	
		//target Docking Pane
		public FenvaVo.ControlBars.DockingPane m_targetControl;
		
		public bool m_dockToTab;
		public bool m_outerEdge;

		//dockstyle top, left, bottom, right, fill (tabs)
		public System.Windows.Forms.DockStyle m_dockStyle;

		//marker to activate
		public FenvaVo.ControlBars.SDMarker m_activeMarker;

		public bool m_shouldDock;

		public DockInfo(DockInfo src)
		{
            m_rectDock = src.m_rectDock;
			m_targetControl = src.m_targetControl;
			m_dockToTab = src.m_dockToTab;
			m_outerEdge = src.m_outerEdge;
			m_dockStyle = src.m_dockStyle;
			m_shouldDock = src.m_shouldDock;
			m_activeMarker = src.m_activeMarker;
		}
		
		/// <summary>
		/// Defaults mean no docking: empty rectangle, no target, DockStyle.None.
		/// </summary>
		public DockInfo()
		{
			m_rectDock = System.Drawing.Rectangle.Empty;
			m_targetControl = null;
			m_dockToTab = false;
			m_outerEdge = false;
			m_dockStyle = DockStyle.None;
			m_shouldDock = false;
			m_activeMarker = null;
		}

		/// <summary>
		/// Overwrites every field from src and returns this so calls can chain; src must not be
		/// null.
		/// </summary>
		public DockInfo  op_Assign(DockInfo src)
		{
            m_rectDock = src.m_rectDock;
			m_targetControl = src.m_targetControl;
			m_dockToTab = src.m_dockToTab;
			m_outerEdge = src.m_outerEdge;
			m_dockStyle = src.m_dockStyle;
			m_shouldDock = src.m_shouldDock;
			m_activeMarker = src.m_activeMarker;
			
			return this;
		}
		
		public System.Drawing.Rectangle ClientRectDock 
		{get
		{
			// Without a target or its parent, the stored rectangle is returned unchanged.
			if(m_targetControl != null)
				if(m_targetControl.Parent != null)
				{
					System.Drawing.Rectangle rRect = m_targetControl.Parent.RectangleToClient(m_rectDock);
					GC.KeepAlive(this);
					return rRect;
				}

			GC.KeepAlive(this);
			return m_rectDock;
		}}
		
	}
	

}
