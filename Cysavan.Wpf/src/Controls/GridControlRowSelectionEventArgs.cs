using System;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// Proposes a new selection state for a row; handlers may change NewSelectionState, and the
    /// grid applies the value left after the event.
    /// </summary>
    public sealed class GridControlRowSelectionEventArgs : EventArgs
    {
        private readonly GridControl _grid;
        private readonly Row _row;
        private bool _newSelectionState;

        public GridControlRowSelectionEventArgs(GridControl grid, Row row, bool newSelectionState)
        {
            _grid = grid;
            _row = row;
            _newSelectionState = newSelectionState;
        }

        public GridControl Grid
        {
            get { return _grid; }
        }

        public Row Row
        {
            get { return _row; }
        }

        public bool NewSelectionState
        {
            get { return _newSelectionState; }
            set { _newSelectionState = value; }
        }
    }
}
