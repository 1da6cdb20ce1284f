namespace Cysavan.Net.Editors
{
    /// <summary>
    /// Tells why editing of a cell starts.
    /// </summary>
    public enum StartEditReason
    {
        /// <summary>
        /// Editing started for no particular reason (e.g. from code).
        /// </summary>
        Undefined,
        /// <summary>
        /// The left mouse button clicked the cell.
        /// </summary>
        LButtonClick,
        /// <summary>
        /// Keyboard navigation moved the edit into the cell.
        /// </summary>
        Navigation,
    }
}
