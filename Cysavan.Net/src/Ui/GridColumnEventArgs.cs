using System;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Provides data for the events associated with the <see cref="Column"/>.
    /// </summary>
    public sealed class GridColumnEventArgs : EventArgs
    {
        private readonly Column _column;
        private readonly Grid _grid;

        /// <summary>
        /// Initializes a new instance of the <see cref="GridColumnEventArgs"/>.
        /// </summary>
        /// <param name="grid">The <see cref="Grid"/> that a column belongs to.</param>
        /// <param name="column">The <see cref="Column"/> object that associated with an event.</param>
        public GridColumnEventArgs(Grid grid, Column column)
        {
            // The grid and column are stored as passed. The column may be read by handlers after
            // the event.
            _grid = grid;
            _column = column;
        }

        /// <summary>
        /// Gets the grid.
        /// </summary>
        public Grid Grid => _grid;

        /// <summary>
        /// Gets a <see cref="Column"/> object that associated with an event.
        /// </summary>
        public Column Column => _column;
    }
}
