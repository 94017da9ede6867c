using System;

namespace FenvaVo.Controls.BackstageView
{
    /// <summary>
    /// Represents a BackstageRecentDocEventArgs event.
    /// </summary>
    public class BackstageRecentDocEventArgs : EventArgs
    {
        // fields
        private BackstageRecentDocumentDef m_recentItem;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="document">
        /// The Backstage Recent Document associated with this event.
        /// </param>
        public BackstageRecentDocEventArgs(BackstageRecentDocumentDef document)
        {
            m_recentItem = document;
        }
        /// <summary>
        /// Gets the BackstageRecentDocEventArgs item associated with this event.
        /// </summary>
        public BackstageRecentDocumentDef Item
        {
            get
            {
                return m_recentItem;
            }
        }
        /// <summary>
        /// Gets the text displayed byt his BackstageRecentDocEventArgs item.
        /// </summary>
        public string Text
        {
            get
            {
                // Text is the document's Name; it throws if the document was null.
                return m_recentItem.Name;
            }
        }
    }
}
