using System;
using System.Reflection;
using System.Linq;
using System.Windows;
using System.Collections.Generic;

namespace Cysavan.Wpf.Grid.PerfDemo
{
    public partial class App
    {
        public App()
        {
            // Registered in the constructor so it is in place before the window loads any
            // Cysavan.Wpf assembly.
            AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
        }

        private static Assembly ResolveAssembly(object sender, ResolveEventArgs args) {
            // Only Cysavan.Wpf assemblies come from embedded resources. Returning null leaves
            // others to normal probing.
            if (!args.Name.ToLower().StartsWith("cysavan.wpf"))
                return null;
            Assembly parent = Assembly.GetExecutingAssembly();
            // For example, "Cysavan.Wpf, Version=..." becomes "Cysavan.Wpf.dll". The name must
            // contain a comma.
            string Name = args.Name.Substring(0, args.Name.IndexOf(',')) + ".dll";
            IEnumerable<string> resourceProvider = parent.GetManifestResourceNames().Where(s => s.EndsWith(Name));
            if (resourceProvider.Count() > 0) {
                string resourceLocation = resourceProvider.First();
                using (var stream = parent.GetManifestResourceStream(resourceLocation)) {
                    if (stream == null)
                        return null;
                    var block = new byte[stream.Length];

                    stream.Read(block, 0, block.Length);

                    return Assembly.Load(block);
                }
            }else {
                return null;
            }
        }
    }
}
