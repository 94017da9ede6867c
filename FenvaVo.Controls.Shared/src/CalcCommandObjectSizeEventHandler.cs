/*
 * Handler signature taking a sender and CalcCommandObjectSizeEventArgs.
 */
using System.Windows.Forms;

namespace FenvaVo.Controls.Shared
{
public delegate void CalcCommandObjectSizeEventHandler(object sender, CalcCommandObjectSizeEventArgs e);

}
