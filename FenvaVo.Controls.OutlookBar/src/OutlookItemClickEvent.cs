/*
 * Declares the handler signature for item clicks, carrying OutlookItemClickEventArgs.
 */
using FenvaVo.Controls.OutlookBar;

namespace FenvaVo.Controls.OutlookBar
{
    public delegate void OutlookItemClickHandler(object sender, OutlookItemClickEventArgs e);
}
