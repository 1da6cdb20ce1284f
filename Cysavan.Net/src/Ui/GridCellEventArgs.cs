using System;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Provides data for the events associated with the <see cref="Cell"/>.
    /// </summary>
    public sealed class GridCellEventArgs : EventArgs
    {
        private readonly Cell _cell;
        private readonly Grid _grid;

        /// <summary>
        /// Initializes a new instance of the <see cref="GridCellEventArgs"/>.
        /// </summary>
        /// <param name="grid">The <see cref="Grid"/> that a cell belongs to.</param>
        /// <param name="cell">The <see cref="Cell"/> object that represents the cell.</param>
        public GridCellEventArgs(
            Grid grid,
            Cell cell)
        {
            // Both references are stored as passed. Neither is checked for null.
            _grid = grid;
            _cell = cell;
        }

        /// <summary>
        /// Gets the grid.
        /// </summary>
        public Grid Grid => _grid;

        /// <summary>
        /// Gets a <see cref="Cell"/> object that associated with an event.
        /// </summary>
        public Cell Cell => _cell;
    }
}
