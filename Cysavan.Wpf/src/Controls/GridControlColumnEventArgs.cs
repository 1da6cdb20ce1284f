using System;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// Names the grid and the column an event is about.
    /// </summary>
    public sealed class GridControlColumnEventArgs : EventArgs
    {
        private readonly GridControl _grid;
        private readonly Column _column;

        public GridControlColumnEventArgs(GridControl grid, Column column)
        {
            _grid = grid;
            _column = column;
        }

        public GridControl Grid
        {
            get { return _grid; }
        }

        public Column Column
        {
            get { return _column; }
        }
    }
}
