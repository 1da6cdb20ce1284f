namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Specifies how a child object or collection is inserted into the hierarchy, or skipped.
    /// </summary>
    public enum InsertionType
    {
        /// <summary>
        /// The object is inserted as a child row.
        /// </summary>
        AsChild,
        /// <summary>
        /// The collection is inserted as child rows.
        /// </summary>
        AsCollection,
        /// <summary>
        /// The object is inserted as a child row and its collection as its children.
        /// </summary>
        AsChildAndCollection,
        /// <summary>
        /// The rows of a data relation are inserted as children.
        /// </summary>
        AsDataRelation,
        /// <summary>
        /// The object is not inserted.
        /// </summary>
        Skip
    }
}
