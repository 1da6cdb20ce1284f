using System;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// Proposes a data object to be added under a parent row and how it is inserted; handlers may
    /// change both.
    /// </summary>
    public sealed class GridControlRowAddingEventArgs : EventArgs
    {
        private readonly Row _parentRow;
        private object _dataObject;
        private InsertionType _insertionType;

        public GridControlRowAddingEventArgs(Row parentRow, object dataObject, InsertionType insertionType)
        {
            _parentRow = parentRow;
            _dataObject = dataObject;
            _insertionType = insertionType;
        }

        public Row ParentRow
        {
            get { return _parentRow; }
        }

        public object DataObject
        {
            get { return _dataObject; }
            set { _dataObject = value; }
        }

        public InsertionType InsertionType
        {
            get { return _insertionType; }
            set { _insertionType = value; }
        }
    }
}
