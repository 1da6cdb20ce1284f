/*
 * Event data pairing a grid and one of its rows with an expansion button state; the grid and row
 * are fixed at construction, while the state starts at the value passed in and stays writable.
 */
using System;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// Asks how a row's expansion button is shown; handlers may change State.
    /// </summary>
    public sealed class GridControlExpansionButtonStateEventArgs : EventArgs
    {
        private readonly GridControl _grid;
        private readonly Row _row;
        /// <summary>
        /// The only mutable field; it keeps the constructor's value until a handler sets State.
        /// </summary>
        private ExpansionButtonState _state;

        public GridControlExpansionButtonStateEventArgs(GridControl grid, Row row, ExpansionButtonState state)
        {
            _grid = grid;
            _row = row;
            _state = state;
        }

        public GridControl Grid
        {
            get { return _grid; }
        }

        public Row Row
        {
            get { return _row; }
        }

        public ExpansionButtonState State
        {
            get { return _state; }
            // The value is not checked, and each assignment replaces the last, so with several
            // handlers the final writer's value stands.
            set { _state = value; }
        }
    }
}
