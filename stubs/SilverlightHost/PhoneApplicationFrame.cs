// Stand-in for Windows Phone's Microsoft.Phone.Controls.PhoneApplicationFrame (the phone host's root frame,
// whose Content is the current page). Only the members the code calls.
using System.Windows.Controls;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationFrame : ContentControl
    {
    }
}
