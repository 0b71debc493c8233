/*
 * Starts the Windows Forms message loop with an NetAdptInfoCtrlForm1 as the main window.
 */
using System;
using System.Windows.Forms;

namespace NetAdptInfo
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new NetAdptInfoCtrlForm1());
		}
	}
}
