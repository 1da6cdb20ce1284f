using System;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// Names the grid and the cell an event is about.
    /// </summary>
    public sealed class GridControlCellEventArgs : EventArgs
    {
        private readonly GridControl _grid;
        private readonly Cell _cell;

        public GridControlCellEventArgs(GridControl grid, Cell cell)
        {
            _grid = grid;
            _cell = cell;
        }

        public GridControl Grid
        {
            get { return _grid; }
        }

        public Cell Cell
        {
            get { return _cell; }
        }
    }
}
