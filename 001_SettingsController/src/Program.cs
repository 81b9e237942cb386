using System;
using System.Windows.Forms;

namespace SettingsController
{
	internal static class Program
	{
		/// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main(string[] args)
    {
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      // The first command-line argument may name the product folder.
      Application.Run(new MainForm(args));
		}
	}
}
