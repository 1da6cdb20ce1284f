/*
 * Entry point: sets up Windows Forms rendering, then runs the license installer form until it
 * closes.
 */
namespace Cysavan.LicenseInstaller
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// The program.
	/// </summary>
	internal static class Program
	{
		/// <summary>
		/// Windows Forms needs a single-threaded apartment on its UI thread.
		/// </summary>
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new LicenseInstallerForm());
		}
	}
}
