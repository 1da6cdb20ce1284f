using System;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Provides data for the events associated with the <see cref="Row"/>.
    /// </summary>
    public sealed class GridRowEventArgs : EventArgs
    {
        private readonly Grid _grid;
        private readonly Row _row;

        /// <summary>
        /// Initializes a new instance of the <see cref="GridRowEventArgs"/>.
        /// </summary>
        /// <param name="grid">Reference on the grid.</param>
        /// <param name="row">An instance of <see cref="Row"/> associated with the event.</param>
        public GridRowEventArgs(Grid grid, Row row)
        {
            // The values are stored unchecked. The row may be null if the caller passes null.
            _grid = grid;
            _row = row;
        }
        /// <summary>
        /// Gets the grid that raised the event.
        /// </summary>
        public Grid Grid => _grid;
        /// <summary>
        /// Gets the row that associated with an event.
        /// </summary>
        public Row Row => _row;
    }
}
