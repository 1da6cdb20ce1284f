using System;

namespace Cysavan.Net.Ui
{

    /// <summary>
    /// Provides data for the <see cref="IGridAddRowProvider{T}.BeforeAddRow"/> method.
    /// </summary>
    public sealed class GridRowAddingEventArgs : EventArgs
    {
        /// <summary>
        /// Handlers may substitute the object that becomes the new row's data before it is added.
        /// </summary>
        private object _dataObject;
        private readonly Row _parentRow;
        /// <summary>
        /// Handlers may change where the new row is inserted, relative to the parent row.
        /// </summary>
        private InsertionType _insertionType;

        /// <summary>
        /// Initializes a new instance of the <see cref="GridRowAddingEventArgs"/>.
        /// </summary>
        /// <param name="parentRow">The parent data row for creation "add data row".</param>
        /// <param name="dataObject">The new data object.</param>
        /// <param name="insertionType">The <see cref="InsertionType"/>.</param>
        public GridRowAddingEventArgs(Row parentRow, object dataObject, InsertionType insertionType)
        {
            _parentRow = parentRow;
            _dataObject = dataObject;
            _insertionType = insertionType;
        }

        /// <summary>
        /// Gets the parent data row.
        /// </summary>
        public Row ParentRow => _parentRow;

        /// <summary>
        /// Gets or sets the new data object.
        /// </summary>
        public object DataObject
        {
            get { return _dataObject; }
            set { _dataObject = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="InsertionType"/>.
        /// </summary>
        public InsertionType InsertionType
        {
            get { return _insertionType; }
            set { _insertionType = value; }
        }
    }
}
