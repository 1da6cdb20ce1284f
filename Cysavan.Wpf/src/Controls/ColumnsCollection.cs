using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Cysavan.Wpf.Controls;
using Cysavan.Wpf.Internal;
using NotifyCollectionChangedAction = System.Collections.Specialized.NotifyCollectionChangedAction;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// Provides an array of columns used in the master table.
    /// <para><seealso cref="Cysavan.Wpf.Controls.Column"/></para>
    /// </summary>
    public class ColumnsCollection : ObservableCollection<Column>
    {
        private readonly ColumnsCollectionInternal _internal;
        private readonly MasterHeader _masterHeader;
        /// <summary>
        /// Provides access to the collection's internal members.
        /// </summary>
        internal ColumnsCollectionInternal Internal
        {
            get { return _internal; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnsCollection"/> class.
        /// </summary>
        /// <param name="masterHeader"></param>
        public ColumnsCollection(MasterHeader masterHeader)
        {
            _masterHeader = masterHeader;
            _internal = new ColumnsCollectionInternal(masterHeader, this);
        }

        /// <summary>
        /// Retrieves a column at specific row index.
        /// </summary>
        /// <param name="virtualIndex">Zero-based unvisible column index.</param>
        /// <returns>Column object.</returns>
        public Column GetColumnByVirtualIndex(int virtualIndex)
        {
            return _masterHeader.Internal.Cache.VirtualHead[virtualIndex];
        }

        /// <summary>
        /// Retrieves a column by its unique identifier.
        /// </summary>
        /// <param name="id">Unique identifier of a column.</param>
        /// <returns>Column object.</returns>
        public Column GetColumnById(string id)
        {
            var key = KeyBuilder.GetOrCreateColumnKeyById(id);

            // Returns null rather than throwing when no column carries this id.
            return Internal.ColumnsIdKeys.ContainsKey(key) ? Internal.ColumnsIdKeys[key] : null;
        }

        /// <remarks/>
        protected override void ClearItems()
        {
            _masterHeader.Internal.Arrange();

            // Internal state is emptied before the base raises its Reset notification, so
            // listeners never see lookups for columns that are gone.
            _internal.Reset();

            base.ClearItems();
        }

        /// <remarks/>
        protected override void InsertItem(int index, Column item)
        {
            // The column is registered in the internal lookups before the base insert raises Add,
            // so CollectionChanged handlers can already find it by id.
            _internal.Add(item);

            base.InsertItem(index, item);
        }

        /// <remarks/>
        protected override void RemoveItem(int index)
        {
            // Captured before removal, because after base.RemoveItem this index no longer refers
            // to the same column.
            var column = this[index];

            _internal.Remove(column);
            base.RemoveItem(index);
        }

        /// <remarks/>
        protected override void SetItem(int index, Column item)
        {
            var column = this[index];

            // ChangeItem receives both the outgoing and the incoming column while the old one
            // still occupies the slot.
            _internal.ChangeItem(column, item);

            base.SetItem(index, item);
        }

        /// <remarks/>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are logged, and only their first item; Replace, Move and Reset
            // pass through without a log entry.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    _masterHeader.Internal.Log(this, e.NewItems[0]);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    _masterHeader.Internal.Log(this, e.OldItems[0]);
                    break;
            }

            base.OnCollectionChanged(e);
        }

        /// <summary>
        /// Retrieves a column at specific visible row index.
        /// </summary>
        /// <param name="visibleIndex">Zero-based visible column index.</param>
        /// <returns>Column object.</returns>
        public Column GetColumnByVisibleIndex(int visibleIndex)
        {
            // The index counts visible columns only, so it can differ from the column's position
            // in this collection.
            return _internal.VisibleColumns[visibleIndex];
        }
    }
}
