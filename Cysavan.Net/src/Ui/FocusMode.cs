namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Specifies whether a row or a cell is focused.
    /// </summary>
    public enum FocusMode
    {
        /// <summary>
        /// The focus is on the whole row.
        /// </summary>
        Row,
        /// <summary>
        /// The focus is on a single cell.
        /// </summary>
        Cell
    }
}
