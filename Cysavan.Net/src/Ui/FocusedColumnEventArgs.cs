/*
 * Reports a change of the focused column in a grid, carrying the grid, the column focused before
 * and the column focused after. All three are read-only and set only through the internal
 * constructor.
 */
namespace Cysavan.Net.Ui {
    using System;

    using Cysavan.Net.Internal;

    public sealed class FocusedColumnEventArgs : EventArgs {
        private readonly Grid _grid;
        private readonly Column _newFocusedColumn;
        private readonly Column _prevFocusedColumn;

        internal FocusedColumnEventArgs( Grid grid, Column prevFocusedColumn, Column newFocusedColumn ) {
            this._grid = grid;
            this._prevFocusedColumn = prevFocusedColumn;
            this._newFocusedColumn = newFocusedColumn;
        }

        public Grid Grid {
            get { return _grid; }
        }

        public Column PrevFocusedColumn {
            get { return _prevFocusedColumn; }
        }

        public Column NewFocusedColumn {
            get { return _newFocusedColumn; }
        }
    }
}
