namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Specifies how rows can be dropped into the grid.
    /// </summary>
    public enum GridDropMode
    {
        /// <summary>
        /// Rows are dropped beside the target row.
        /// </summary>
        Flat,
        /// <summary>
        /// Rows are dropped as children of the target row.
        /// </summary>
        AsChild,
        /// <summary>
        /// Rows are dropped beside the target row or as its children.
        /// </summary>
        FlatAndAsChild
    }
}
