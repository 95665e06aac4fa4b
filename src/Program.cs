/*
 * Entry point: turns on visual styles and GDI+ text rendering before any control exists, then runs
 * Form1 until it closes.
 */
using System;
using System.Windows.Forms;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("WindowsFormsApplication.Tests")]

namespace WindowsFormsApplication
{
    static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment for common dialogs, the clipboard and
        /// drag and drop.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
