using System;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Provides data for the methods <see cref="ICellEditableProvider{T}"/>.
    /// </summary>
    public sealed class GridEditableCellEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the grid that editing cell belongs.
        /// </summary>
        public Grid Grid => _grid;

        /// <summary>
        /// Gets a <see cref="Cell"/> object that represents the editing cell.
        /// </summary>
        public Cell EditingCell => _editingCell;

        /// <summary>
        /// Gets or sets a value <see cref="Cell"/> object that represents the new editable <see cref="Cell"/> object.
        /// </summary>
        public Cell NewEditableCell
        {
            // Handlers may replace the proposed cell to redirect where editing moves next, or set
            // it to null.
            get { return _newEditableCell; }
            set { _newEditableCell = value; }
        }

        private readonly Cell _editingCell;
        private Cell _newEditableCell;
        private readonly Grid _grid;

        /// <summary>
        /// Created only by the grid. The proposed target starts as the cell the grid would have
        /// chosen.
        /// </summary>
        internal GridEditableCellEventArgs(Grid grid, Cell editingCell, Cell newEditableCell)
        {
            _grid = grid;
            _editingCell = editingCell;
            _newEditableCell = newEditableCell;
        }
    }
}
