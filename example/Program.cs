using System;
using System.Windows.Forms;

namespace FenvaVo.Example
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // Called before the form is created, so its controls draw with visual styles.
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
