using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace Cysavan.Wpf.Grid.Benchmark
{
	public partial class App : Application
	{
		public App()
		{
			AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
		}

		/// <summary>
		/// Loads Cysavan.Wpf assemblies from embedded resources. "Cysavan.Wpf, Version=..." becomes
		/// "Cysavan.Wpf.dll", matched against the end of each resource name.
		/// </summary>
		private static Assembly ResolveAssembly(object sender, ResolveEventArgs args)
		{
			// The prefix check ignores case; other assemblies get null and resolve as usual.
			if (!args.Name.ToLower().StartsWith("cysavan.wpf"))
			{
				return null;
			}
			Assembly thisAssembly = Assembly.GetExecutingAssembly();
			//Get the Name of the AssemblyFile
			var assemblyName = args.Name.Substring(0, args.Name.IndexOf(',')) + ".dll";
			//Load form Embedded Resources - This function is not called if the Assembly is already
			//in the same folder as the app.
			IEnumerable<string> resources = thisAssembly.GetManifestResourceNames().Where(s => s.EndsWith(assemblyName));
			if (resources.Count() > 0)
			{
				string s = resources.First();
				using (var stream = thisAssembly.GetManifestResourceStream(s))
				{
					if (stream == null)
					{
						return null;
					}
					var block = new byte[stream.Length];
					//Safe to ignore the return value on a MemoryStream
					//which will read in one block.
					stream.Read(block, 0, block.Length);
					return Assembly.Load(block);
				}
			}
			else
			{
				return null;
			}
		}
	}
}
