/*
 * Carries settings over once when flagged, then runs the main window's message loop on an STA
 * thread until the window closes.
 */
using System;
using System.Windows.Forms;

namespace app.platform
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // A new version starts with the settings of the one before it.
            if (Properties.Settings.Default.UpgradeRequired)
            {
                Properties.Settings.Default.Upgrade();
                // Cleared and saved so later starts skip the copy.
                Properties.Settings.Default.UpgradeRequired = false;
                Properties.Settings.Default.Save();
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new mainForm());
        }
    }
}
