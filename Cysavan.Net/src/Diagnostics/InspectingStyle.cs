namespace Cysavan.Net.Diagnostics
{
    /// <summary>
    /// Specifies how <see cref="LogViewer"/> displays the extended information of a <see cref="LogMessage"/>
    /// </summary>
    public enum InspectingStyle
    {
        /// <summary>
        /// Extended information is displayed in child rows of the message row
        /// </summary>
        Hierarchical,

        /// <summary>
        /// Extended information is displayed in a tooltip with an <see cref="Inspector"/>
        /// </summary>
        Tooltip
    }
}
