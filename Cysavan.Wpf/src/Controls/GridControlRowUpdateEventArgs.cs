using System;
using Cysavan.Wpf.Data;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// Reports that a row's data changed. DataField is the changed field, or null when the whole
    /// data object changed.
    /// </summary>
    public sealed class GridControlRowUpdateEventArgs : EventArgs
    {
        private readonly GridControl _grid;
        private readonly Row _row;
        private readonly IDataField _dataField;

        public GridControlRowUpdateEventArgs(GridControl grid, Row row, IDataField dataField)
        {
            _grid = grid;
            _row = row;
            _dataField = dataField;
        }

        public GridControl Grid
        {
            get { return _grid; }
        }

        public Row Row
        {
            get { return _row; }
        }

        public IDataField DataField
        {
            get { return _dataField; }
        }
    }
}
