/*
 * Starts the demo's main form after copying every embedded resource under the namespace's
 * Documentation prefix into a folder under the temp path. Dotted resource names are turned into
 * subfolders. Any failure during the copy is swallowed, so the form is still run.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Cysavan.Net.Demo.Internal;
using System.Globalization;

namespace Cysavan.Net.Demo
{
	static class Program
	{
		public static readonly string DocumentationPath =
			Path.Combine(Path.Combine(Path.GetTempPath(), "Cysavan"), "Grid.Demo");

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			EnsureDocumentation();
			Application.Run(new MainForm());
		}

		private static void EnsureDocumentation()
		{
			try
			{
				if (!Directory.Exists(DocumentationPath))
				{
					Directory.CreateDirectory(DocumentationPath);
				}

				string prefix = typeof(Program).Namespace + ".Documentation";
				string[] names = typeof(Program).Assembly.GetManifestResourceNames();
				foreach (string name in names)
				{
					if (name.StartsWith(prefix, true, CultureInfo.InvariantCulture))
					{
						string[] arr = name.Split('.');
						// For "...Documentation.Performance.HierarchicalUpdates.index.html", the
						// last two segments give "index.html" and the rest gives
						// Performance/HierarchicalUpdates. This means file names must contain
						// exactly one dot.
						string nameNoExt = arr.Length > 1 ? arr[arr.Length - 2] + "." + arr[arr.Length - 1] : String.Empty;
						string path = name.Substring(prefix.Length + 1);
						path = path.Length > nameNoExt.Length ? path.Substring(0,  path.Length - nameNoExt.Length - 1) : String.Empty;
						path = path.Replace('.', Path.DirectorySeparatorChar);

						if (!String.IsNullOrEmpty(nameNoExt))
						{
							path = Path.Combine(DocumentationPath, path);
							if (!Directory.Exists(path))
							{
								Directory.CreateDirectory(path);
							}

							// FileMode.Create overwrites any copy left by an earlier run.
							using (FileStream fs = new FileStream(Path.Combine(path, nameNoExt), FileMode.Create))
							{
								using (BinaryWriter bw = new BinaryWriter(fs))
								{
									using (Stream stream = typeof(Program).Assembly.GetManifestResourceStream(name))
									{
										if (stream != null)
										{
											// Reads the whole resource into one buffer of its full
											// length before writing it out.
											byte[] buffer = new byte[stream.Length];
											stream.Read(buffer, 0, buffer.Length);
											bw.Write(buffer);
											bw.Flush();
										}
									}
								}
							}
						}
					}
				}
			}
			catch
			{

				// ignore
			}
		}
	}
}
