/*
 * Starts the Windows Forms application with the main form. Any unhandled exception on the UI
 * thread is shown in an error message box, and the application keeps running.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace dip
{
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // This handler must be attached before Run so that it covers the message loop.
            Application.ThreadException += Application_ThreadException;
            Application.Run(new MainForm());
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            MessageBox.Show(e.Exception.Message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
    }
}
