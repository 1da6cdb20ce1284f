namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Specifies how the columns of a header are stretched to the width of the grid.
    /// </summary>
    public enum ColumnStretchMode
    {
        /// <summary>
        /// The columns are not stretched.
        /// </summary>
        None,
        /// <summary>
        /// All columns are stretched to the width of the grid.
        /// </summary>
        All
    }
}
