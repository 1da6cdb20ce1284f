namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Specifies how the columns of a header are scrolled horizontally.
    /// </summary>
    public enum ColumnScrollType
    {
        /// <summary>
        /// The header is not scrolled beyond the point where its last column becomes visible.
        /// </summary>
        Optimized,
        /// <summary>
        /// The header follows the horizontal scroll position of the grid.
        /// </summary>
        Normal
    }
}
