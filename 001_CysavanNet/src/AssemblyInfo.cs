using System;
using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("Cysavan .NET Grid")]
[assembly: AssemblyProduct("Cysavan .NET")]
[assembly: AssemblyVersion("2.0.0.0")]
[assembly: AssemblyFileVersion("2.0.0.0")]
[assembly: CLSCompliant(true)]
[assembly: ComVisible(false)]
