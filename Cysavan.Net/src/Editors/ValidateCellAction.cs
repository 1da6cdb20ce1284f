namespace Cysavan.Net.Editors
{
    /// <summary>
    /// Tells the grid what to do with the value of a validated cell.
    /// </summary>
    public enum ValidateCellAction
    {
        /// <summary>
        /// The value is applied to the cell.
        /// </summary>
        ApplyValue,
        /// <summary>
        /// The value is dropped and the cell is edited again.
        /// </summary>
        RestartEdit,
        /// <summary>
        /// The value is dropped and editing stops.
        /// </summary>
        StopEdit,
    }
}
