/*
 * Starts the Windows Forms message loop with a FileArrangeSpt form as the main window.
 */
using System;
using System.Windows.Forms;

namespace FileArrangeSpt
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new FileArrangeSpt());
        }
    }
}
