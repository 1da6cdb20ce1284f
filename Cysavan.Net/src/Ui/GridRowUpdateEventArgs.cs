using System;
using Cysavan.Net.Data;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Provides methods for the events associated with the row updates.
    /// </summary>
    public sealed class GridRowUpdateEventArgs : EventArgs
    {
        
        private readonly Grid _grid;
        private readonly Row _row;
        /// <summary>
        /// This identifies the single field whose change triggered the row update. It is stored as
        /// passed and may be null if the caller passes null.
        /// </summary>
        private readonly IDataField _dataField;

        /// <summary>
        /// Initializes a new instance of the <see cref="GridRowUpdateEventArgs"/>.
        /// </summary>
        /// <param name="grid">The <see cref="Grid"/> that a row belongs to.</param>
        /// <param name="row">The row.</param>
        /// <param name="dataField">The data field.</param>
        public GridRowUpdateEventArgs(Grid grid, Row row, IDataField dataField)
        {
            _grid = grid;
            _row = row;
            _dataField = dataField;
        }
        /// <summary>
        /// Gets the grid.
        /// </summary>
        public Grid Grid => _grid;
        /// <summary>
        /// Gets a <see cref="Row"/> object that associated with an event.
        /// </summary>
        public Row Row => _row;
        /// <summary>
        /// Gets a <see cref="IDataField"/> object that indicates the data field that has changed.
        /// </summary>
        public IDataField DataField => _dataField;
    }
}
