using System;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// Names the row that had the focus and the row that has it now; either may be null.
    /// </summary>
    public sealed class GridControlFocusedRowEventArgs : EventArgs
    {
        private readonly GridControl _grid;
        private readonly Row _prevFocusedRow;
        private readonly Row _newFocusedRow;

        public GridControlFocusedRowEventArgs(GridControl grid, Row prevFocusedRow, Row newFocusedRow)
        {
            _grid = grid;
            _prevFocusedRow = prevFocusedRow;
            _newFocusedRow = newFocusedRow;
        }

        public GridControl Grid
        {
            get { return _grid; }
        }

        public Row PrevFocusedRow
        {
            get { return _prevFocusedRow; }
        }

        public Row NewFocusedRow
        {
            get { return _newFocusedRow; }
        }
    }
}
