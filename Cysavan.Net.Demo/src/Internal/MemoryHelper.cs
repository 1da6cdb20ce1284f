using System.Diagnostics;

namespace Cysavan.Net.Demo.Internal
{
    /// <summary>
    /// Reads the memory use of this process.
    /// </summary>
    internal static class MemoryHelper
    {
        /// <summary>
        /// Gets the private bytes of this process, in bytes.
        /// </summary>
        public static long PrivateBytes
        {
            get
            {
                using (Process process = Process.GetCurrentProcess())
                {
                    return process.PrivateMemorySize64;
                }
            }
        }
    }
}
