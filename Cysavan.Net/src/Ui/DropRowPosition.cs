namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Specifies where dropped rows are placed.
    /// </summary>
    public enum DropRowPosition
    {
        /// <summary>
        /// At the beginning of the rows.
        /// </summary>
        Begin,
        /// <summary>
        /// At the end of the rows.
        /// </summary>
        End,
        /// <summary>
        /// Before the target row.
        /// </summary>
        BeforeTargetRow,
        /// <summary>
        /// After the target row.
        /// </summary>
        AfterTargetRow,
        /// <summary>
        /// As the first child of the target row.
        /// </summary>
        AsChildToBegin,
        /// <summary>
        /// As the last child of the target row.
        /// </summary>
        AsChildToEnd
    }
}
