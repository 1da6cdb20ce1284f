namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Specifies the sort direction of a column.
    /// </summary>
    public enum SortDirection
    {
        /// <summary>
        /// The column is not sorted.
        /// </summary>
        Undefined,
        /// <summary>
        /// Ascending order.
        /// </summary>
        Ascending,
        /// <summary>
        /// Descending order.
        /// </summary>
        Descending
    }
}
