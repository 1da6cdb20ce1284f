namespace Cysavan.Net.Internal
{
    /// <summary> Contains main version information.</summary>
    internal class CysavanProductInfo
    {
        /// <summary> The most common version used in previous builds. </summary>
        public const string main_version = "9.0.8";

        /// <summary> The last build package version. </summary>
        public const string build_version = "9.0.8.0";

        /// <summary> The last build date. </summary>
        public const string build_date = "2017-09-20";
    }
}
