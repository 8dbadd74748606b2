/*
 * Starts the editor with MainForm as the application's main window.
 */
using System;
using System.Windows.Forms;

namespace Pelriren.Normalizer.Editor
{
	internal static class Program
	{
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainForm());
		}
	}
}
