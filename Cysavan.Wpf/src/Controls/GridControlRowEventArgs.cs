using System;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// Names the grid and the row an event is about.
    /// </summary>
    public sealed class GridControlRowEventArgs : EventArgs
    {
        private readonly GridControl _grid;
        private readonly Row _row;

        public GridControlRowEventArgs(GridControl grid, Row row)
        {
            _grid = grid;
            _row = row;
        }

        public GridControl Grid
        {
            get { return _grid; }
        }

        public Row Row
        {
            get { return _row; }
        }
    }
}
