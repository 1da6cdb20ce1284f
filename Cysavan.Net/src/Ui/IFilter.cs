using System;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Decides which rows of the grid are filtered.
    /// </summary>
    public interface IFilter
    {
        /// <summary>
        /// Decides for a row whether it is filtered.
        /// </summary>
        /// <param name="row">The row to check.</param>
        /// <returns>true if the row is filtered (hidden); otherwise false.</returns>
        bool IsFiltered(Row row);

        /// <summary>
        /// Occurs when the filter conditions change and the rows must be filtered again.
        /// </summary>
        event EventHandler<EventArgs> FilterUpdated;
    }
}
