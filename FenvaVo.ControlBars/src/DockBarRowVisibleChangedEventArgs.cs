/*
 * Event data carrying one flag, the visible state before the change, fixed in the constructor; the
 * new state is not included.
 */
using System;

namespace FenvaVo.ControlBars
{
    public class DockBarRowVisibleChangedEventArgs : System.EventArgs
    {
        private bool m_prevVisibleState = true;
        public DockBarRowVisibleChangedEventArgs(bool prevVisibleState)
        {
            m_prevVisibleState = prevVisibleState;
        }
        public bool PrevVisibleState { get { return this.m_prevVisibleState; } }
    }
}
