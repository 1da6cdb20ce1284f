using System;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Provides data for the events associated with the <see cref="Header"/>.
    /// </summary>
    public sealed class GridHeaderEventArgs : EventArgs
    {
        private readonly Grid _grid;
        private readonly Header _header;

        /// <summary>
        /// Initializes a new instance of the <see cref="GridHeaderEventArgs"/>.
        /// </summary>
        /// <param name="grid">The <see cref="Grid"/> that a header belongs to.</param>
        /// <param name="header">The <see cref="Header"/> object that associated with an event.</param>
        public GridHeaderEventArgs(Grid grid, Header header)
        {
            // The grid and header are kept read-only for the life of the event data.
            _grid = grid;
            _header = header;
        }

        /// <summary>
        /// Gets the grid.
        /// </summary>
        public Grid Grid => _grid;

        /// <summary>
        /// Gets a header that associated with an event.
        /// </summary>
        public Header Header => _header;
    }
}
