namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Compares two rows by the value of one sorted column.
    /// </summary>
    public interface ICustomSort
    {
        /// <summary>
        /// Compares two rows.
        /// </summary>
        /// <param name="row1">The first row.</param>
        /// <param name="row2">The second row.</param>
        /// <param name="fieldId">The identifier of the sorted field.</param>
        /// <param name="value1">The value of the field in the first row.</param>
        /// <param name="value2">The value of the field in the second row.</param>
        /// <param name="defaultResult">The grid's own comparison, which the implementation may return unchanged.</param>
        /// <returns>A negative number, zero or a positive number as the first row goes before, with or after the second.</returns>
        int Compare(Row row1, Row row2, string fieldId, object value1, object value2, int defaultResult);
    }
}
