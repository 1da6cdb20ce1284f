/*
 * Presents a grid header's columns as a generic and non-generic list, while the nested Impl holds
 * the real state. That state is the full column list, a dictionary keyed by column Id, the
 * visible, grouped and sorted lists, the focused column and a SortInfo list built from the sorted
 * columns. Public adds and removals go through Impl.Add and Impl.Remove, which keep Ids unique,
 * keep each column's Index and the derived lists in step, and ask the header to arrange and
 * redraw. Sort changes are batched by a counter: BeginSort and EndSort must pair, and the grid is
 * told once the counter returns to zero with a change pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Cysavan.Wpf.Controls
{
    public sealed class ColumnCollection : IList<Column>, IList
    {
        private readonly Impl _impl;

        /// <summary>
        /// Lets code in this assembly reach the Impl, which holds the state behind every list
        /// member here.
        /// </summary>
        internal Impl Internal
        {
            get { return _impl; }
        }

        internal ColumnCollection(Header header)
        {
            _impl = new Impl(this, header);
        }
        #region IEnumerable

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _impl.AllColumns.GetEnumerator();
        }

        #endregion

        #region IEnumerable<Column>

        public IEnumerator<Column> GetEnumerator()
        {
            return _impl.AllColumns.GetEnumerator();
        }
        #endregion

        #region ICollection<Column>

        /// <summary>
        /// Appending passes -1, which Impl.Add forwards to UpdateVisible, so the column also goes
        /// to the end of the visible list.
        /// </summary>
        public void Add(Column item)
        {
            _impl.Add(item, -1);
        }

        public void Clear()
        {
            _impl.Clear();
        }

        public bool Contains(Column item)
        {
            return _impl.AllColumns.Contains(item);
        }

        public void CopyTo(Column[] array, int arrayIndex)
        {
            _impl.AllColumns.CopyTo(array, arrayIndex);
        }

        public bool Remove(Column item)
        {
            return _impl.Remove(item);
        }

        public int Count
        {
            get { return _impl.AllColumns.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        #endregion

        #region IList<Column>

        public int IndexOf(Column item)
        {
            return _impl.AllColumns.IndexOf(item);
        }

        /// <summary>
        /// The index is forwarded as a position in the visible list, while Impl.Add always appends
        /// the column to the end of AllColumns. An index outside 0 to the visible count also
        /// appends.
        /// </summary>
        public void Insert(int index, Column item)
        {
            _impl.Add(item, index);
        }

        /// <summary>
        /// Looks the column up first because Impl.Remove works by column Id, not position. An
        /// out-of-range index throws from the list indexer.
        /// </summary>
        public void RemoveAt(int index)
        {
            var column = _impl.AllColumns[index];
            _impl.Remove(column);
        }

        public Column this[int index]
        {
            get { return _impl.AllColumns[index]; }

            set
            {
                // The replaced column is removed and the new one added, then moved to the same
                // position, so the id dictionary and the visible, grouped and sorted lists follow.
                var oldValue = _impl.AllColumns[index];

                if (oldValue != value)
                {
                    // Example with three columns, replacing index 1: Remove leaves two, and Add
                    // puts the new column at position 2. It is then taken off the end and inserted
                    // at 1, and the Index values are renumbered 0, 1, 2. The new column lands at
                    // the end of the visible list because Add receives -1.
                    _impl.Remove(oldValue);
                    _impl.Add(value, -1);
                    _impl.AllColumns.RemoveAt(_impl.AllColumns.Count - 1);
                    _impl.AllColumns.Insert(index, value);
                    for (var i = 0; i < _impl.AllColumns.Count; i++)
                    {
                        _impl.AllColumns[i].Internal.Index = i;
                    }
                    // SortInfo entries hold column indexes, so they are rebuilt after the
                    // renumbering.
                    _impl.RebuildSort();
                }
            }
        }

        #endregion

        #region ICollection

        public void CopyTo(Array array, int index)
        {
            ((ICollection)_impl.AllColumns).CopyTo(array, index);
        }

        public object SyncRoot
        {
            get { return ((ICollection)_impl.AllColumns).SyncRoot; }
        }
        public bool IsSynchronized
        {
            get { return ((ICollection)_impl.AllColumns).IsSynchronized; }
        }
        #endregion

        #region IList

        /// <summary>
        /// A value that is not a Column becomes null, and Impl.Add then fails reading its Id. The
        /// result is the number of columns after the add.
        /// </summary>
        public int Add(object value)
        {
            return _impl.Add(value as Column, -1);
        }

        public bool Contains(object value)
        {
            return ((IList) _impl.AllColumns).Contains(value);
        }

        public int IndexOf(object value)
        {
            return ((IList) _impl.AllColumns).IndexOf(value);
        }

        public void Insert(int index, object value)
        {
            _impl.Add(value as Column, index);
        }

        public void Remove(object value)
        {
            // A non-Column value becomes null, and Impl.Remove then fails reading its Id.
            Remove(value as Column);
        }

        object IList.this[int index]
        {
            get { return ((IList)_impl.AllColumns)[index]; }

            set
            {
                // Throws InvalidCastException for a value that is not a Column.
                this[index] = (Column) value;
            }
        }

        public bool IsFixedSize
        {
            get { return false; }
        }
        #endregion

        #region Implementation
        internal sealed class Impl
        {
            private readonly ColumnCollection _owner;
            /// <summary>
            /// Raised by each mutation and by RebuildSort, so callers can compare values to see
            /// whether the columns changed since they last looked.
            /// </summary>
            private int _version;
            private readonly Header _header;
            private readonly List<Column> _allColumns = new List<Column>();
            private readonly IList<Column> _visibleColumns = new List<Column>();
            private readonly IList<Column> _groupedColumns = new List<Column>();
            private readonly IList<Column> _sortedColumns = new List<Column>();
            /// <summary>
            /// Keyed by column Id. Add and ChangeColumnId refuse an Id already present, so each Id
            /// maps to one column.
            /// </summary>
            internal readonly IDictionary<string, Column> _dicoColumns = new Dictionary<string, Column>();
            private Column _focusedColumn;
            /// <summary>
            /// Together with _sortRequest, which counts open BeginSort calls, this records that
            /// InvalidateSort ran while a batch was open, so EndSort notifies only once.
            /// </summary>
            private bool _sortChanged;
            private int _sortRequest;
            private int _fixedColumnCount;

            /// <summary>
            /// Null until RebuildSort first runs, which Add triggers through UpdateSortedColumns.
            /// </summary>
            private IList<SortInfo> _sort;

            public Impl(ColumnCollection owner, Header header)
            {
                _header = header;
                _owner = owner;
            }

            public List<Column> AllColumns
            {
                get { return _allColumns; }
            }

            public IDictionary<string, Column> DicoColumns
            {
                get { return _dicoColumns; }
            }

            public IList<Column> VisibleColumns
            {
                get { return _visibleColumns; }
            }

            public Header Header
            {
                get { return _header; }
            }
            public int FixedColumnCount
            {
                get { return _fixedColumnCount; }
                
                set
                {
                    // Only a real change invalidates the header, so setting the same count again
                    // does no redraw work.
                    if (_fixedColumnCount != value)
                    {
                        _fixedColumnCount = value;
                        _header.Invalidate();
                    }
                }
            }
            public int Version
            {
                get { return _version; }
            }
            #region Column

            public int Add(Column column, int index)
            {
                // The Id must be non-empty and unique. Both checks throw before anything is
                // changed.
                if (string.IsNullOrEmpty(column.Id))
                    throw new Exception(string.Format(CultureInfo.InvariantCulture, "Missing column Id"));
                if (_dicoColumns.ContainsKey(column.Id))
                    throw new Exception(string.Format(CultureInfo.InvariantCulture, "This column '{0}' is already link to a parent", column.Id));

                // Index is the column's position in AllColumns, which is always the last slot
                // here. The index argument only places the column in the visible list. Grouping
                // and sorting reuse the column's own group flag, sort direction and sort level, so
                // a column built with those settings joins the right lists.
                _version++;
                _dicoColumns.Add(column.Id, column);
                _allColumns.Add(column);
                column.Internal.Header = Header;
                column.Internal.Index = _allColumns.Count - 1;
                UpdateVisible(column, column.Internal.Visible, index);

                if (column.Internal.Grouped)
                {
                    UpdateGrouping(column, column.Internal.Grouped, -1);
                }

                UpdateSortedColumns(column, column.Internal.SortDirection, column.Internal.SortLevel);
                _header.Internal.Arrange();
                _header.OnColumnCollectionChanged();
                if (column.Filter != null)
                    _header.Internal.RebuildFilter();

                // Returns the new total count, so adding the first column returns 1.
                return _allColumns.Count;
            }

            /// <summary>
            /// Grouped and sorted lists and the focused column are reset as well, but _version is
            /// not bumped.
            /// </summary>
            public void Clear()
            {
                // The copy lets each column be detached from the header after all lists have been
                // emptied.
                var tempColumns = new List<Column>(_allColumns);
                _allColumns.Clear();
                _dicoColumns.Clear();
                _visibleColumns.Clear();
                _groupedColumns.Clear();
                _sortedColumns.Clear();
                SetFocusedColumn(null);
                // With no sorted columns left, this leaves Sort as an empty list.
                RebuildSort();

                foreach (var column in tempColumns)
                {
                    column.Internal.Header = null;
                }
                _header.OnColumnCollectionChanged();
                _header.Internal.RebuildFilter();
            }

            public bool Remove(Column column)
            {
                // Lookup is by Id, and the found instance replaces the argument, so a different
                // Column object with the same Id removes the stored one. An unknown Id returns
                // false with nothing changed.
                if (!_dicoColumns.TryGetValue(column.Id, out column))
                    return false;

                _version++;
                // Read before the column is detached, so the grid is told about a sort change only
                // when the removed column was sorting.
                var sortChanged = !SortDirection.Undefined.Equals(column.Internal.SortDirection);

                column.Internal.Header = null;
                _dicoColumns.Remove(column.Id);
                _allColumns.Remove(column);

                // Closes the gap in Index values: removing index 1 from columns 0 to 3 turns 2 and
                // 3 into 1 and 2. The removed column keeps its old Index until after this loop,
                // because the loop compares against it.
                foreach (var col in _allColumns)
                {
                    if (col.Internal.Index > column.Internal.Index)
                    {
                        col.Internal.Index--;
                    }
                }
                column.Internal.Index = -1;

                _visibleColumns.Remove(column);

                if (Equals(column, _focusedColumn))
                {
                    SetFocusedColumn(null);
                }

                // Visible positions, group positions and sort levels are renumbered from zero so
                // no gap is left. Sort directions are kept.
                for (var index = 0; index < _visibleColumns.Count; index++)
                {
                    _visibleColumns[index].Internal.UpdateVisibleIndex(index);
                }

                _groupedColumns.Remove(column);

                for (var index = 0; index < _groupedColumns.Count; index++)
                {
                    _groupedColumns[index].Internal.UpdateGroupIndex(index);
                }

                _sortedColumns.Remove(column);

                for (var index = 0; index < _sortedColumns.Count; index++)
                {
                    _sortedColumns[index].Internal.UpdateSortLevel(index, _sortedColumns[index].Internal.SortDirection);
                }

                // Rebuilt because the SortInfo entries hold the Index values that just shifted.
                RebuildSort();

                if (sortChanged)
                {
                    InvalidateSort();
                }

                _header.Internal.Arrange();
                _header.OnColumnCollectionChanged();
                if (column.Filter != null)
                    _header.Internal.RebuildFilter();

                return true;
            }

            public void ChangeColumnId(Column column, string newId)
            {
                if (string.IsNullOrEmpty(newId))
                    throw new Exception(string.Format(CultureInfo.InvariantCulture, "Missing column Id"));

                // Because the check uses the dictionary, renaming a column to its current Id also
                // throws.
                if (_dicoColumns.ContainsKey(newId))
                    throw new Exception(string.Format(CultureInfo.InvariantCulture, "This column Id '{0}' already exist", newId));

                // The old key is removed while column.Id still holds it, before SetNewId changes
                // it.
                _dicoColumns.Remove(column.Id);
                _dicoColumns.Add(newId, column);
                column.Internal.SetNewId(newId);
                if (column.Filter != null)
                    _header.Internal.RebuildFilter();

            }
            #endregion

            #region VisibleColumns

            /// <summary>
            /// Removes the column from the visible list if present, then reinserts it when visible
            /// is true. The index counts after that removal: moving C to index 0 in [A, B, C] gives
            /// [A, B], then [C, A, B]. An index below 0 or above the count appends. A hidden column
            /// gets visible index -1.
            /// </summary>
            public void UpdateVisible(Column column, bool visible, int index)
            {
                _version++;
                // The focused column's Index is captured so a focus move can be reported after the
                // list changes.
                var oldFocusedColumn = _focusedColumn;
                int oldFocusedColumnIndex = -1;

                if (oldFocusedColumn != null)
                {
                    oldFocusedColumnIndex = _focusedColumn.Internal.Index;
                }

                for (var i = 0; i < _visibleColumns.Count; i++)
                {
                    if (_visibleColumns[i].Equals(column))
                    {
                        _visibleColumns.RemoveAt(i);
                        break;
                    }
                }

                if (visible)
                {
                    if (index >= 0 && index <= _visibleColumns.Count)
                    {
                        _visibleColumns.Insert(index, column);
                    }
                    else
                    {
                        _visibleColumns.Add(column);
                    }

                    for (var i = 0; i < _visibleColumns.Count; i++)
                    {
                        _visibleColumns[i].Internal.UpdateVisibleIndex(i);
                    }
                }
                else
                {
                    column.Internal.UpdateVisibleIndex(-1);
                }

                for (var i = 0; i < _visibleColumns.Count; i++)
                {
                    _visibleColumns[i].Internal.UpdateVisibleIndex(i);
                }

                // Uses the column's own Visible flag, not the argument, to decide whether focus
                // must be dropped.
                if (!column.Internal.Visible && Equals(column, _focusedColumn))
                {
                    SetFocusedColumn(null);
                }

                // Raised only if a focus existed before and still exists, and its Index differs
                // from the captured one. A cleared focus has already raised the event through
                // SetFocusedColumn.
                if (oldFocusedColumnIndex >= 0)
                {
                    if (_focusedColumn != null)
                    {
                        if (_focusedColumn.Internal.Index != oldFocusedColumnIndex)
                        {
                            OnFocusedColumnChanged();
                        }
                    }
                }

                _header.Internal.Arrange();
            }

            /// <summary>
            /// Every column is hidden, so focus is cleared, as no visible column is left to hold
            /// it.
            /// </summary>
            public void ClearVisibleColumns()
            {
                _version++;
                _visibleColumns.Clear();

                foreach (var column in _allColumns)
                {
                    column.Internal.UpdateVisibleIndex(-1);
                }

                SetFocusedColumn(null);
                _header.Internal.Arrange();
            }

            internal Column FocusedColumn
            {
                get { return _focusedColumn; }
                set
                {
                    var oldValue = _focusedColumn;

                    if (oldValue != value)
                    {
                        // Only a visible column may take focus. Any other value, including null,
                        // clears the focus.
                        if (value != null && value.Visible)
                        {
                            SetFocusedColumn(value);
                        }
                        else
                        {
                            SetFocusedColumn(null);
                        }
                    }
                }
            }

            /// <summary>
            /// Raises OnFocusedColumnChanged only when the column actually differs from the current
            /// one.
            /// </summary>
            private void SetFocusedColumn(Column column)
            {
                var oldValue = _focusedColumn;

                if (oldValue != column)
                {
                    _focusedColumn = column;
                    OnFocusedColumnChanged();
                }
            }
            #endregion

            #region Grouping
            public IList<Column> GroupedColumns
            {
                get { return _groupedColumns; }
            }

            /// <summary>
            /// Works like UpdateVisible on the grouped list, with the index as a group position.
            /// Row invalidation is opened first and closed last, so rows are refreshed once for the
            /// whole change. OnGroupingChanged runs even when the grouping ends up as it was.
            /// </summary>
            public void UpdateGrouping(Column column, bool grouped, int index)
            {
                _header.BeginInvalidateRows();
                _version++;

                for (int i = 0; i < _groupedColumns.Count; i++)
                {
                    if (_groupedColumns[i].Equals(column))
                    {
                        _groupedColumns.RemoveAt(i);
                        break;
                    }
                }

                if (grouped)
                {
                    if (index >= 0 && index <= _groupedColumns.Count)
                    {
                        _groupedColumns.Insert(index, column);
                    }
                    else
                    {
                        _groupedColumns.Add(column);
                    }
                }
                else
                {
                    column.Internal.UpdateGroupIndex(-1);
                }

                for (var i = 0; i < _groupedColumns.Count; i++)
                {
                    _groupedColumns[i].Internal.UpdateGroupIndex(i);
                }
                OnGroupingChanged();

                _header.Internal.Arrange();
                _header.EndInvalidateRows();
            }

            public void ClearGroups()
            {
                _header.BeginInvalidateRows();
                _version++;

                // The grid is told only if there were groups to clear.
                var changed = _groupedColumns.Count > 0;
                _groupedColumns.Clear();

                foreach (var column in _allColumns)
                {
                    column.Internal.UpdateGroupIndex(-1);
                }

                if (changed)
                    OnGroupingChanged();

                _header.Internal.Arrange();
                _header.EndInvalidateRows();
            }
            #endregion
            #region Sorting
            public IList<Column> SortedColumns
            {
                get { return _sortedColumns; }
            }
            public IList<SortInfo> Sort
            {
                get { return _sort; }
            }

            /// <summary>
            /// The level is a position in the sorted list and follows the same insert-or-append
            /// rule as UpdateVisible. The new direction goes to this column only; the others keep
            /// theirs and are just renumbered. Undefined removes the column and sets its level to
            /// -1. This method never sets _sortChanged, so on its own it does not make EndSort
            /// notify the grid.
            /// </summary>
            internal void UpdateSortedColumns(Column column, SortDirection direction, int level)
            {
                _version++;
                BeginSort();

                for (int i = 0; i < _sortedColumns.Count; i++)
                {
                    if (_sortedColumns[i].Equals(column))
                    {
                        _sortedColumns.RemoveAt(i);
                        break;
                    }
                }

                if (!SortDirection.Undefined.Equals(direction))
                {
                    if (level >= 0 && level <= _sortedColumns.Count)
                    {
                        _sortedColumns.Insert(level, column);
                    }
                    else
                    {
                        _sortedColumns.Add(column);
                    }

                    for (int i = 0; i < _sortedColumns.Count; i++)
                    {

                        if (Equals(_sortedColumns[i], column))
                        {
                            _sortedColumns[i].Internal.UpdateSortLevel(i, direction);
                        }
                        else
                        {
                            _sortedColumns[i].Internal.UpdateSortLevel(i, _sortedColumns[i].Internal.SortDirection);
                        }

                    }
                }
                else
                {
                    column.Internal.UpdateSortLevel(-1, SortDirection.Undefined);
                }

                RebuildSort();
                EndSort();
            }

            public void BeginSort()
            {
                _sortRequest++;
            }

            /// <summary>
            /// Each EndSort must match a BeginSort. Example: BeginSort raises the counter to 1.
            /// InvalidateSort takes it to 2, flags the change, and drops back to 1 without
            /// notifying. The final EndSort reaches 0 and notifies once.
            /// </summary>
            public void EndSort()
            {
                _sortRequest--;

                if (_sortChanged && _sortRequest == 0)
                {
                    // The flag is cleared before notifying, so each change is reported once. The
                    // grid may be null when the header is not attached to one.
                    _sortChanged = false;
                    var grid = _header != null ? _header.Grid : null;

                    if (grid != null)
                    {
                        grid.Internal.ScrollableContext.SortChanged();
                    }

                    if (_header != null)
                    {
                        _header.Invalidate();
                    }
                }
            }

            /// <summary>
            /// With no batch open, the counter goes from 0 to 1 and back, so the grid is notified
            /// at once.
            /// </summary>
            public void InvalidateSort()
            {
                BeginSort();
                _sortChanged = true;
                EndSort();
            }

            public void ClearSort()
            {
                _version++;
                BeginSort();
                _sortedColumns.Clear();

                foreach (var column in _allColumns)
                {
                    // Each column resets its own sort state, since clearing the sorted list does
                    // not touch the columns themselves.
                    column.Internal.ClearSort();
                }

                RebuildSort();
                EndSort();
            }

            public void RebuildSort()
            {
                _version++;
                // A new list is built and assigned, so a list obtained earlier from Sort keeps its
                // old entries.
                IList<SortInfo> sort = new List<SortInfo>();

                // Order follows the sorted list, so the first entry is the primary sort key. Any
                // direction other than Ascending is recorded as Descending.
                foreach (var column in _sortedColumns)
                {
                    if (SortDirection.Undefined.Equals(column.Internal.SortDirection))
                        continue;

                    var si = new SortInfo(column.Id, column.Internal.Index, (SortDirection.Ascending.Equals(column.Internal.SortDirection) ? SortDirection.Ascending : SortDirection.Descending));
                    sort.Add(si);
                }

                _sort = sort;
            }
            #endregion
            private void OnFocusedColumnChanged()
            {
            }

            private void OnGroupingChanged()
            {
                // The header may not be attached to a grid, in which case no grouping event is
                // fired.
                GridControl grid = _header.Grid;

                if (grid != null)
                {
                    grid.Internal.FireGroupingChanged(_header);
                }
            }
        }
        #endregion
    }

}
