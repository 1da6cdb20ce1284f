/*
 * Immutable event data that pairs a GridControl with a Header; both are stored once by the
 * constructor and exposed read-only, with no null checks.
 */
using System;

namespace Cysavan.Wpf.Controls
{
    public sealed class GridControlHeaderEventArgs : EventArgs
    {
        private readonly GridControl _grid;
        private readonly Header _header;

        public GridControlHeaderEventArgs(GridControl grid, Header header)
        {
            _grid = grid;
            _header = header;
        }

        public GridControl Grid
        {
            get { return _grid; }
        }

        public Header Header
        {
            get { return _header; }
        }
    }
}
