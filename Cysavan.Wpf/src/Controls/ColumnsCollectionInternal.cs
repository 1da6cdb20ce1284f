using System.Collections.Generic;
using Cysavan.Wpf.Internal;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// The lookups of a master table's column collection: columns by id key and the visible
    /// columns in the order they were added.
    /// </summary>
    internal sealed class ColumnsCollectionInternal
    {
        private readonly MasterHeader _masterHeader;
        private readonly ColumnsCollection _owner;
        private readonly Dictionary<long, Column> _columnsIdKeys = new Dictionary<long, Column>();
        private readonly List<Column> _visibleColumns = new List<Column>();

        public ColumnsCollectionInternal(MasterHeader masterHeader, ColumnsCollection owner)
        {
            _masterHeader = masterHeader;
            _owner = owner;
        }

        public IDictionary<long, Column> ColumnsIdKeys
        {
            get { return _columnsIdKeys; }
        }

        public IList<Column> VisibleColumns
        {
            get { return _visibleColumns; }
        }

        public void Add(Column column)
        {
            _columnsIdKeys.Add(KeyBuilder.GetOrCreateColumnKeyById(column.Id), column);
            if (column.Visible)
            {
                _visibleColumns.Add(column);
            }
        }

        public void Remove(Column column)
        {
            _columnsIdKeys.Remove(KeyBuilder.GetOrCreateColumnKeyById(column.Id));
            _visibleColumns.Remove(column);
        }

        /// <summary>
        /// A replaced column is not reported by the collection's change log, so it is logged here.
        /// </summary>
        public void ChangeItem(Column oldColumn, Column newColumn)
        {
            Remove(oldColumn);
            Add(newColumn);
            _masterHeader.Internal.Log(_owner, newColumn);
        }

        public void Reset()
        {
            _columnsIdKeys.Clear();
            _visibleColumns.Clear();
        }
    }
}
