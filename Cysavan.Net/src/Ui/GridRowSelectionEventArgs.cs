using System;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Provides data for the events associated with the row selection.
    /// </summary>
    public sealed class GridRowSelectionEventArgs : EventArgs
    {
        #region Fields (3)

        private readonly Grid _grid;
        private readonly Row _row;
        /// <summary>
        /// Writable, so a handler can override the selection state the grid is about to apply, not
        /// only observe it.
        /// </summary>
        private bool _newSelectionState;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="GridRowSelectionEventArgs"/>.
        /// </summary>
        /// <param name="grid">The <see cref="Grid"/> that a row belongs to.</param>
        /// <param name="row">The row.</param>
        /// <param name="newSelectionState">The new selected state.</param>
        public GridRowSelectionEventArgs(Grid grid, Row row, bool newSelectionState)
        {
            _grid = grid;
            _row = row;
            // The proposed state is stored as given. The grid reads it back after the handlers
            // have run.
            _newSelectionState = newSelectionState;
        }

        #endregion Constructors

        #region Properties (3)

        /// <summary>
        /// Gets the grid.
        /// </summary>
        public Grid Grid => _grid;
        /// <summary>
        /// Gets a <see cref="Row"/> object that associated with an event.
        /// </summary>
        public Row Row => _row;
        /// <summary>
        /// Gets or sets a value indicating whether the row selected or not.
        /// </summary>
        /// <value><c>true</c> if row selected; otherwise, <c>false</c>.</value>
        public bool NewSelectionState
        {
            get { return _newSelectionState; }
            set { _newSelectionState = value; }
        }

        #endregion Properties
    }
}
