namespace Cysavan.Wpf
{
    /// <summary>
    /// Facts about this assembly.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The version of the Cysavan.Wpf assembly.
        /// </summary>
        internal static string AssemblyVersion
        {
            get { return typeof(Program).Assembly.GetName().Version.ToString(); }
        }
    }
}
