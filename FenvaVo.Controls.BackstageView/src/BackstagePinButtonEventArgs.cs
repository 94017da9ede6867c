using System;
using System.Windows.Forms;

namespace FenvaVo.Controls.BackstageView
{
    /// <summary>
    /// Represents a BackstagePinButton event.
    /// </summary>
    public class BackstagePinButtonEventArgs : EventArgs
    {
        // fields
        private BackstagePinButton m_Item;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="item">
        /// The BackstagePinButton item associated with this event.
        /// </param>
        public BackstagePinButtonEventArgs(BackstagePinButton item)
        {
            m_Item = item;
        }
        /// <summary>
        /// Gets the BackstagePinButton item associated with this event.
        /// </summary>
        public BackstagePinButton Item
        {
            get
            {
                return m_Item;
            }
        }
        /// <summary>
        /// Gets the ID of this BackstagePinButton item.
        /// </summary>
        public int ID
        {
            get
            {
                // Reads through to the button, so the value reflects the button's current ID and
                // not its ID when the event was raised.
                int id = m_Item.ID;
				System.GC.KeepAlive(this);
				return id;
			}
        }
        /// <summary>
        /// Gets the text displayed by this BackstagePinButton item.
        /// </summary>
        public string Text
        {
            get
            {
                string text = m_Item.Text;
				System.GC.KeepAlive(this);
				return text;
			}
        }
        /// <summary>
        /// Gets the recent document of this BackstagePinButton item.
        /// </summary>
        public BackstageRecentDocumentDef RecentDocument
        {
            get
            {
                // Returns the button's current recent document, which may be null.
                BackstageRecentDocumentDef recentDoc = m_Item.RecentDocument;
				System.GC.KeepAlive(this);
				return recentDoc;
			}
        }
    }
}
