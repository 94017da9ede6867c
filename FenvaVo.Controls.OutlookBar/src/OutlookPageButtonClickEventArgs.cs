/*
 * Event data for a page button click that holds the clicked OutlookPageButton and reads its parent
 * pane and page index from that button each time the matching property is read.
 */
using System;

namespace FenvaVo.Controls.OutlookBar
{
	/// <summary>
	/// Summary description for OutlookPageButtonClickEventArgs.
	/// </summary>
	public class OutlookPageButtonClickEventArgs : EventArgs
	{
		#region private members
		OutlookPageButton m_outlookButton;
		#endregion
		#region contructor and properties

        /// <summary>
        /// Initializes a new instance of OutlookPageButtonClickEventArgs.
        /// </summary>
		public OutlookPageButtonClickEventArgs(OutlookPageButton button)
		{
			m_outlookButton = button;
		}
		public OutlookPageButton PageButton
		{
			get { return m_outlookButton; }
		}
		public OutlookBarPane ParentPane
		{
			get 
			{
				OutlookBarPane pane = m_outlookButton.ParentPane; GC.KeepAlive(this); return pane;
			}
		}

		public int Index
		{
			get
			{
				int index = m_outlookButton.PageIndex; GC.KeepAlive(this); return index;
			}
		}
		#endregion
	}
}
