/*
 * Reports a change of the focused row in a grid, holding the grid, the previously focused row and
 * the newly focused one, all read-only and set through an internal constructor.
 */
namespace Cysavan.Net.Ui {
    using System;

    using Cysavan.Net.Internal;

    public sealed class FocusedRowEventArgs : EventArgs {
        private readonly Grid grid;
        private readonly Row newFocusedRow;
        private readonly Row prevFocusedRow;

        internal FocusedRowEventArgs( Grid grid, Row prevFocusedRow, Row newFocusedRow ) {
            this.grid = grid;
            this.prevFocusedRow = prevFocusedRow;
            this.newFocusedRow = newFocusedRow;
        }

        public Grid Grid {
            get { return grid; }
        }

        public Row PrevFocusedRow {
            get { return prevFocusedRow; }
        }

        public Row NewFocusedRow {
            get { return newFocusedRow; }
        }
    }
}
