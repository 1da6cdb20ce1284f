namespace Cysavan.Net.Diagnostics
{
    /// <summary>
    /// Severity of a <see cref="LogMessage"/>
    /// </summary>
    public enum Severity
    {
        /// <summary>
        /// Debugging message
        /// </summary>
        Debug,

        /// <summary>
        /// Information message
        /// </summary>
        Info,

        /// <summary>
        /// Warning message
        /// </summary>
        Warning,

        /// <summary>
        /// Error message
        /// </summary>
        Error,

        /// <summary>
        /// Fatal error message
        /// </summary>
        Fatal
    }
}
