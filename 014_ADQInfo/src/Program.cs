/*
 * Starts the Windows Forms application with visual styles on and runs FormMain on a
 * single-threaded apartment thread until that form closes.
 */
using System;
using System.Windows.Forms;

namespace ADQInfo
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormMain());
        }
    }
}
