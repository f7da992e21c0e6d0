using System;
using System.Windows.Forms;

namespace CrystalDelivery
{
    static class Program
    {
        /// <summary>
        /// The desktop app's entry point: the main window runs the message loop.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmMain());
        }
    }
}
