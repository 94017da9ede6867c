using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Controls.TabStrip;
using FenvaVo.Forms;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// How a dragged docking pane shows where it would dock: a drawn outline (Standard), the
	/// floating window itself moving with a place marker (Immediate), or the floating window with
	/// docking markers (Smart).
	/// </summary>
	public enum DockingStyle
	{
		Standard,
		Immediate,
		Smart
	}

	/// <summary>
	/// Whether the auto hide buttons of a group overlap (only the active one shows its text):
	/// as the visual manager says, always or never.
	/// </summary>
	public enum OverlapAutoHideButtonsType
	{
		Visual,
		Overlapped,
		NonOverlapped
	}

	/// <summary>
	/// The kinds of docking markers: at the four edges of the form, and the cross around the
	/// pane under the mouse with its centre (dock as a tab).
	/// </summary>
	public enum SDMarkerType
	{
		OuterLeft,
		OuterTop,
		OuterRight,
		OuterBottom,
		CentralLeft,
		CentralTop,
		CentralRight,
		CentralBottom,
		CentralTab
	}

	public enum SDMarkerState
	{
		Normal,
		Highlighted
	}

	/// <summary>
	/// Where a docking pane is: docked at an edge (or inside another pane), a tab of a tabbed
	/// pane, floating in its own window, hidden behind an auto hide button, a tabbed document of
	/// the MDI area, or closed.
	/// </summary>
	public enum DockingPaneState
	{
		Docked,
		Tabbed,
		Floating,
		AutoHide,
		Document,
		Closed
	}

	/// <summary>
	/// A control a SplitterControl resizes: it gives the range the splitter may be dragged in,
	/// as screen coordinates across the splitter (X the minimum, Y the maximum).
	/// </summary>
	public interface IResizeTarget
	{
		Point GetDragBounds(object receiver);
	}

	/// <summary>
	/// A control that remembers the size it had when it was last floating.
	/// </summary>
	public interface IRecentRectProvider
	{
		Rectangle GetRecentRectangle();
	}

	/// <summary>
	/// Data of SplitterControl.SplitterMoved: how far the splitter was dragged (positive to the
	/// right or down).
	/// </summary>
	public class SplitterControlMovedEventArgs : EventArgs
	{
		private readonly int m_value;

		public SplitterControlMovedEventArgs(int value)
		{
			m_value = value;
		}

		public int Value
		{
			get { return m_value; }
		}
	}

	public delegate void SplitterControlMovedEventHandler(object sender, SplitterControlMovedEventArgs e);

	/// <summary>
	/// Data of the MdiTabClosing (cancellable) and MdiTabClosed events of an MDIContainer.
	/// </summary>
	public class MdiTabCloseEventArgs : CancelEventArgs
	{
		private readonly TabItem m_item;

		public MdiTabCloseEventArgs(TabItem item)
		{
			m_item = item;
		}

		public TabItem TabItem
		{
			get { return m_item; }
		}

		/// <summary>
		/// Gets the document of the tab.
		/// </summary>
		public Control Control
		{
			get { return m_item == null ? null : m_item.RelatedControl; }
		}
	}

	/// <summary>
	/// Data of MdiTabsOptions.MdiTabContextMenu: where the menu of a document tab opens and for
	/// which document; setting Handled replaces the built-in menu.
	/// </summary>
	public class MdiTabsContextMenuEventArgs : HandledEventArgs
	{
		private readonly Point m_location;
		private readonly MdiChildForm m_form;
		private readonly DockingPane m_pane;
		private readonly MDIContainer m_container;

		public MdiTabsContextMenuEventArgs(Point location, MdiChildForm form, DockingPane pane, MDIContainer container)
		{
			m_location = location;
			m_form = form;
			m_pane = pane;
			m_container = container;
		}

		public Point Location
		{
			get { return m_location; }
		}

		public MdiChildForm Form
		{
			get { return m_form; }
		}

		public DockingPane Pane
		{
			get { return m_pane; }
		}

		public MDIContainer Container
		{
			get { return m_container; }
		}
	}

	public delegate void MdiTabsContextMenuHandler(object sender, MdiTabsContextMenuEventArgs e);

	/// <summary>
	/// Data of events raised before a font is added to a font list.
	/// </summary>
	public class BeforeAddFontEventArgs : CancelEventArgs
	{
		private readonly FontFamily m_family;

		public BeforeAddFontEventArgs(FontFamily family)
		{
			m_family = family;
		}

		public FontFamily Family
		{
			get { return m_family; }
		}
	}
}
