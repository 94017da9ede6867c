/*
 * Wraps an OutlookBarPane so that anything showing objects through ToString shows the pane's Text,
 * while OutlookPane returns the pane itself.
 */
using System;

internal class PaneDisplayHelper
{
    private FenvaVo.Controls.OutlookBar.OutlookBarPane m_pane;

    public PaneDisplayHelper(FenvaVo.Controls.OutlookBar.OutlookBarPane pane)
    {
        m_pane = pane;
    }

    public FenvaVo.Controls.OutlookBar.OutlookBarPane OutlookPane
    {
        get
        {
            return m_pane;
        }
    }

    public override string ToString()
    {
        string result = m_pane.Text;
        
        System.GC.KeepAlive(this);
        
        return result;
    }
}
