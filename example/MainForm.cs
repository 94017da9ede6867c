using System.Drawing;
using System.Windows.Forms;

namespace FenvaVo.Example
{
    /// <summary>The example's one window: it holds the library's controls, created as a user of the library would.</summary>
    public class MainForm : Form
    {
        public MainForm()
        {
            Text = "FenvaVo controls";
            ClientSize = new Size(1000, 700);
        }
    }
}
