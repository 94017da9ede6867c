/*
 * Event data holding two heights, the old and the new, set once in the constructor and read back
 * through read-only properties.
 */
using System;

namespace FenvaVo.ControlBars
{
    public class DockBarRowHeightChangedEventArgs : System.EventArgs
    {
        private int m_oldHeight = 0;
        private int m_newHeight = 0;
        public DockBarRowHeightChangedEventArgs(int oldHeight, int newHeight)
        {
            m_oldHeight = oldHeight;
            m_newHeight = newHeight;
        }
        public int OldHeight { get { return this.m_oldHeight; } }
        public int NewHeight { get { return this.m_newHeight; } }
    }
}
