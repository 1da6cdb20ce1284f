namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Specifies where a row is docked.
    /// </summary>
    public enum RowDockStyle
    {
        /// <summary>
        /// The row is not docked.
        /// </summary>
        None,
        /// <summary>
        /// The row is docked to the top of the grid.
        /// </summary>
        Top,
        /// <summary>
        /// The row is docked to the bottom of the grid.
        /// </summary>
        Bottom
    }
}
