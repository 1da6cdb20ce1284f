using System;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// Proposes the cell editing moves to next; handlers may replace NewEditableCell, and the
    /// grid reads it back after the event.
    /// </summary>
    public sealed class GridControlEditableCellEventArgs : EventArgs
    {
        private readonly GridControl _grid;
        private readonly Cell _editingCell;
        private Cell _newEditableCell;

        public GridControlEditableCellEventArgs(GridControl grid, Cell editingCell, Cell newEditableCell)
        {
            _grid = grid;
            _editingCell = editingCell;
            _newEditableCell = newEditableCell;
        }

        public GridControl Grid
        {
            get { return _grid; }
        }

        public Cell EditingCell
        {
            get { return _editingCell; }
        }

        public Cell NewEditableCell
        {
            get { return _newEditableCell; }
            set { _newEditableCell = value; }
        }
    }
}
