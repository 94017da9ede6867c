/*
 * Event data asking for the tooltip text of a property-list item, given the clicked area and X/Y
 * coordinates. A handler answers by setting TipText and Handled. Dispose releases nothing, because
 * DisposeMembers is empty.
 */
using System;

namespace FenvaVo.Controls.PropertyList
{
    public class NeedTipTextEventArgs : System.EventArgs, System.IDisposable
    {
        private PropertyListItem m_prop;
        private ItemClickArea m_clickArea;
        int m_X;
        int m_Y;
        bool m_bHandled;
        string m_tipText;

        /// <summary>
        /// Handled starts false and TipText empty, so a handler that does nothing leaves both at
        /// these defaults.
        /// </summary>
        public NeedTipTextEventArgs(PropertyListItem prop, ItemClickArea clickArea, int X, int Y)
        {
            m_prop = prop;
            m_clickArea = clickArea;
            m_X = X;
            m_Y = Y;
            Handled = false;
            TipText = "";
        }

        public PropertyListItem Prop
        {
            get { return m_prop; }
        }

        public ItemClickArea ClickArea
        {
            get { return m_clickArea; }
        }

        public int X
        {
            get { return m_X; }
        }

        public int Y
        {
            get { return m_Y; }
        }

        public bool Handled
        {
            get { return m_bHandled; }
            set { m_bHandled = value; }
        }

        public string TipText
        {
            get { return m_tipText; }
            set { m_tipText = value; }
        }



        #region IDisposable Members

        /// <summary>
        /// Standard dispose pattern; only the disposing path calls DisposeMembers, and that method
        /// has no body.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeMembers();
            }
        }

        private void DisposeMembers()
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }



        #endregion


    }
}
