using System;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Provides data for the events associated with the row expanded state.
    /// </summary>
    public sealed class GridRowExpansionEventArgs : EventArgs
    {
        private readonly Grid _grid;
        private readonly Row _row;
        /// <summary>
        /// Starts false. Setting it to true asks the grid to keep the current expansion state.
        /// </summary>
        private bool _cancel;
        /// <summary>
        /// True means expanding and false means collapsing. It cannot be changed by handlers.
        /// </summary>
        private readonly bool _newValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="GridRowExpansionEventArgs"/>.
        /// </summary>
        /// <param name="grid">The <see cref="Grid"/> that a row belongs to.</param>
        /// <param name="row">The <see cref="Row"/> object that associated with an event.</param>
        /// <param name="newValue">A value indicating whether a row has been collapsed or expanded.</param>
        public GridRowExpansionEventArgs(Grid grid, Row row, bool newValue)
        {
            _grid = grid;
            _row = row;
            _newValue = newValue;
        }

        /// <summary>
        /// Gets a value indicating whether a row has been collapsed or expanded.
        /// </summary>
        public bool NewValue => _newValue;

        /// <summary>
        /// Gets or sets a value indicating whether to cancel an event.
        /// </summary>
        public bool Cancel
        {
            get { return _cancel; }
            set { _cancel = value; }
        }

        /// <summary>
        /// Gets the grid.
        /// </summary>
        public Grid Grid => _grid;

        /// <summary>
        /// Gets a <see cref="Row"/> object that associated with an event.
        /// </summary>
        public Row Row => _row;
    }
}
