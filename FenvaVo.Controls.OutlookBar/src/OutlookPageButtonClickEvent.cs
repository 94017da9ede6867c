/*
 * Declares the handler signature for page-button clicks, carrying OutlookPageButtonClickEventArgs.
 */
using FenvaVo.Controls.OutlookBar;

namespace FenvaVo.Controls.OutlookBar
{
    public delegate void OutlookPageButtonClickHandler(object sender, OutlookPageButtonClickEventArgs e);
}
