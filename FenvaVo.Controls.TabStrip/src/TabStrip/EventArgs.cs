using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

using FenvaVo.Shared;
using FenvaVo.Controls.Shared;

namespace FenvaVo.Controls.TabStrip
{
	/// <devdoc>
	/// Tab item event arguments.
	/// </devdoc>
	public class TrackTabItemEventArgs : EventArgs
	{	
		#region Fields
		/// <summary>
		/// All three values are fixed at construction and exposed read-only.
		/// </summary>
		private Point m_mousePosition; // Mouse position
		private TrackTabItemState m_state; // Track item state
		private TabItem m_item; // Tracked tab item
		#endregion

		#region Construction
		/// <devdoc>
		/// Initializes new instance of TrackTabItemEventArgs class.
		/// </devdoc>
		/// <param name="mousePos">Mouse position.</param>
		/// <param name="item">Track tab item.</param>
		/// <param name="state">Item state.</param>
		public TrackTabItemEventArgs(Point mousePos, TabItem item, TrackTabItemState state)
		{
			// No null check, so TrackedTabItem can be null if the caller passes null.
			m_mousePosition = mousePos;
			m_state = state;
			m_item = item;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets mouse position.
		/// </summary>
		public Point MousePosition
		{
			get { return m_mousePosition; }
		}

		/// <summary>
		/// Gets tab item related to the event.
		/// </summary>
		public TabItem TrackedTabItem
		{
			get { return m_item; }
		}

		/// <summary>
		/// Gets track item state.
		/// </summary>
		public TrackTabItemState TrackState
		{
			get { return m_state; }
		}
		#endregion
	}

	/// <devdoc>
	/// Before item changed event arguments.
	/// </devdoc>
	public class BeforeTabItemChangedEventArgs : CancelEventArgs
	{
		#region Fields
		/// <devdoc>
		/// Index of old selected item.
		/// </devdoc>
		private int m_oldTabIndex;

		/// <devdoc>
		/// Index of new selected item.
		/// </devdoc>
		private int m_newTabIndex;
		#endregion

		#region Construction
		/// <devdoc>
		/// Initializes new instance of BeforeTabItemChangedEventArgs class.
		/// </devdoc>
		/// <param name="oldIndex">Old index of selected item.</param>
		/// <param name="newIndex">New index of selected item.</param>
		public BeforeTabItemChangedEventArgs(int oldIndex, int newIndex)
		{
			// Handlers set Cancel to true to veto the selection change; the indices cannot be
			// altered.
			Cancel = false;
			// Indices are stored as given, with no range check, so either may be out of range for
			// the strip's items.
			m_oldTabIndex = oldIndex;
			m_newTabIndex = newIndex;
		}
		#endregion

		#region Properties
		/// <devdoc>
		/// Gets old index of selected item.
		/// </devdoc>
		public int OldIndex
		{
			get { return m_oldTabIndex; }
		}

		/// <devdoc>
		/// Gets new index of selected item.
		/// </devdoc>
		public int NewIndex
		{
			get { return m_newTabIndex; }
		}
		#endregion
	}
	
	/// <devdoc>
	/// Before tab closed event arguments.
	/// </devdoc>
	public class BeforeCloseTabEventArgs : CancelEventArgs
	{
		#region Fields
		/// <devdoc>
		/// Closed item.
		/// </devdoc>
		private TabItem m_item;
		#endregion

		#region Construction
		/// <devdoc>
		/// Initializes new instance of BeforeCloseTabEventArgs.
		/// </devdoc>
		/// <param name="item">Closed item.</param>
		public BeforeCloseTabEventArgs(TabItem item)
		{
			// Handlers may set Cancel to keep this tab open; the item itself cannot be replaced.
			m_item = item;
		}
		#endregion

		#region Properties
		/// <devdoc>
		/// Gets closed item.
		/// </devdoc>
		public TabItem ClosedTabItem
		{
			get { return m_item; }
		}
		#endregion
	}

	/// <devdoc>
	/// New tab clicked event arguments.
	/// </devdoc>
	public class NewTabClickedEventArgs : CancelEventArgs
	{
		#region Fields
		/// <devdoc>
		/// New tab item.
		/// </devdoc>
		private TabItem m_item;

		/// <devdoc>
		/// New tab index.
		/// </devdoc>
		private int m_tabIndex;

		/// <devdoc>
		/// Does tab strip need to be scrolled to new item.
		/// </devdoc>
		private bool m_scroll;

		/// <devdoc>
		/// Does tab need to be selected.
		/// </devdoc>
		private bool m_selected;
		#endregion

		#region Construction
		/// <devdoc>
		/// Initializes new instance of NewTabClickedEventArgs.
		/// </devdoc>
		/// <param name="item">New tab item.</param>
		public NewTabClickedEventArgs(TabItem item)
		{
			// Defaults a handler may override: index -1, no scroll to the new tab, and the new tab
			// selected.
			m_item = item;
			// -1 means the handler chose no position, and the caller decides where the tab goes.
			m_tabIndex = -1;
			m_scroll = false;
			m_selected = true;
		}
		#endregion

		#region Properties
		/// <devdoc>
		/// Gets new tab item.
		/// </devdoc>
		public TabItem NewTabItem
		{
			get { return m_item; }
		}

		/// <devdoc>
		/// Gets or sets tab index of new tab item.
		/// </devdoc>
		public int TabIndex
		{
			get { return m_tabIndex; }
			// Stored without validation; the consumer of this event must handle out-of-range
			// values.
			set { m_tabIndex = value; }
		}

		/// <devdoc>
		/// Gets or sets does tab strip need to be scrolled to new tab item.
		/// </devdoc>
		public bool ScrollToNewTab
		{
			get { return m_scroll; }
			set { m_scroll = value; }
		}

		/// <devdoc>
		/// Gets or sets does tab need to be selected.
		/// </devdoc>
		public bool Selected
		{
			get { return m_selected; }
			set { m_selected = value; }
		}
		#endregion
	}
}
