/*
 * Starts the Windows Forms message loop with a Form1 as the main window.
 */
using System;
using System.Windows.Forms;

namespace WMIGet
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new Form1());
        }
    }
}
