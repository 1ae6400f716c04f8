/*
 * Entry point that applies WinForms visual-style and text-rendering defaults, then runs FormMain
 * as the main window until it closes.
 */
using System;
using System.Windows.Forms;

namespace Audio
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            // These defaults must be set before any window is created, so this call precedes
            // constructing FormMain.
            ApplicationSetup.ConfigureApplication();
            Application.Run(new VirtualCameraApplication.FormMain());
        }

    }
    internal static class ApplicationSetup
    {
        static public void ConfigureApplication()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
