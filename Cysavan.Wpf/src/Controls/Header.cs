using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cysavan.Wpf.Data;
using Cysavan.Wpf.Internal;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// A header of the grid: the columns of one hierarchy level, with an optional group panel
    /// above them. The first header serves the top-level rows, the next one their children.
    /// </summary>
    public sealed class Header
    {
        /// <summary>
        /// A live, read-only view of the grouped or sorted columns that can be cleared.
        /// </summary>
        public sealed class ColumnSubset : ReadOnlyCollection<Column>
        {
            private readonly Action _clear;

            internal ColumnSubset(IList<Column> columns, Action clear)
                : base(columns)
            {
                _clear = clear;
            }

            /// <summary>
            /// Ungroups, or unsorts, all columns.
            /// </summary>
            public void Clear()
            {
                _clear();
            }
        }

        private readonly Impl _impl;
        private readonly ColumnCollection _columns;
        private bool _visible = true;
        private bool _visibleGroupPanel;
        private bool _canResizeColumns = true;
        private ColumnScrollType _scrollType = ColumnScrollType.Optimized;

        public Header()
        {
            _impl = new Impl(this);
            _columns = new ColumnCollection(this);
        }

        internal Impl Internal
        {
            get { return _impl; }
        }

        public ColumnCollection Columns
        {
            get { return _columns; }
        }

        public int Count
        {
            get { return _columns.Count; }
        }

        /// <summary>
        /// The column with the given id, or null.
        /// </summary>
        public Column this[string id]
        {
            get
            {
                Column column;
                return _columns.Internal.DicoColumns.TryGetValue(id, out column) ? column : null;
            }
        }

        /// <summary>
        /// The column at a position of Columns, or null.
        /// </summary>
        public Column this[int index]
        {
            get { return index >= 0 && index < _columns.Count ? _columns[index] : null; }
        }

        /// <summary>
        /// The visible columns that stay in place while the grid scrolls horizontally.
        /// </summary>
        public IList<Column> FixedColumns
        {
            get
            {
                var visible = _columns.Internal.VisibleColumns;
                var count = Math.Min(_columns.Internal.FixedColumnCount, visible.Count);
                var result = new List<Column>(count);
                for (var i = 0; i < count; i++)
                {
                    result.Add(visible[i]);
                }
                return result;
            }
        }

        public IList<Column> VisibleColumns
        {
            get { return new ReadOnlyCollection<Column>(_columns.Internal.VisibleColumns); }
        }

        public ColumnSubset GroupedColumns
        {
            get { return new ColumnSubset(_columns.Internal.GroupedColumns, _columns.Internal.ClearGroups); }
        }

        public ColumnSubset SortedColumns
        {
            get { return new ColumnSubset(_columns.Internal.SortedColumns, _columns.Internal.ClearSort); }
        }

        public Column FocusedColumn
        {
            get { return _columns.Internal.FocusedColumn; }
            set { _columns.Internal.FocusedColumn = value; }
        }

        /// <summary>
        /// The grid the header is added to; null before that.
        /// </summary>
        public GridControl Grid
        {
            get { return _impl.Grid; }
        }

        /// <summary>
        /// The hierarchy level the header serves: its position in the grid's headers.
        /// </summary>
        public int Level
        {
            get { return _impl.Level; }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    Invalidate();
                    if (Grid != null)
                    {
                        Grid.Internal.FireHeaderVisibilityChanged(this);
                    }
                }
            }
        }

        /// <summary>
        /// Whether the panel that holds the grouped columns is shown above the columns.
        /// </summary>
        public bool VisibleGroupPanel
        {
            get { return _visibleGroupPanel; }
            set
            {
                if (_visibleGroupPanel != value)
                {
                    _visibleGroupPanel = value;
                    Invalidate();
                    if (Grid != null)
                    {
                        Grid.Internal.FireHeaderHeightChanged(this);
                    }
                }
            }
        }

        public double ColumnPanelHeight
        {
            get { return 20; }
        }

        public double GroupPanelHeight
        {
            get { return 24; }
        }

        /// <summary>
        /// 0 while the header is hidden.
        /// </summary>
        public double Height
        {
            get { return Visible ? ColumnPanelHeight + (VisibleGroupPanel ? GroupPanelHeight : 0) : 0; }
        }

        /// <summary>
        /// Whether the user can drag the column edges to resize the columns.
        /// </summary>
        public bool CanResizeColumns
        {
            get { return _canResizeColumns; }
            set { _canResizeColumns = value; }
        }

        /// <summary>
        /// How the columns scroll horizontally: all of them (Standard), no further than the last
        /// column (Optimized), or not at all, fitted to the width (Stretch).
        /// </summary>
        public ColumnScrollType ScrollType
        {
            get { return _scrollType; }
            set
            {
                if (_scrollType != value)
                {
                    _scrollType = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Redraws the header, and the rows with it.
        /// </summary>
        public void Invalidate()
        {
            if (Grid != null)
            {
                Grid.Internal.InvalidateHeaders();
            }
        }

        public void InvalidateRows()
        {
            if (Grid != null)
            {
                Grid.Internal.InvalidateRows();
            }
        }

        /// <summary>
        /// Holds the row redraws requested until the matching EndInvalidateRows.
        /// </summary>
        public void BeginInvalidateRows()
        {
            if (Grid != null)
            {
                Grid.Internal.BeginInvalidateRows();
            }
        }

        public void EndInvalidateRows()
        {
            if (Grid != null)
            {
                Grid.Internal.EndInvalidateRows();
            }
        }

        internal void OnColumnCollectionChanged()
        {
            Invalidate();
        }

        /// <summary>
        /// A header with a column for each field of the accessor, named by the field's id and
        /// display name; fields without an id give PROP0, PROP1, ...
        /// </summary>
        internal static Header FromDataAccessor(IDataAccessor dataAccessor)
        {
            var header = new Header();
            foreach (var field in dataAccessor)
            {
                var column = field.Id != null
                    ? new Column(field.Id, field.DisplayName ?? field.Id)
                    : new Column("PROP" + header.Count, field.DisplayName ?? "Prop" + header.Count);
                column.Description = field.Description;
                header.Columns.Add(column);
            }
            return header;
        }

        internal sealed class Impl
        {
            private readonly Header _header;
            private readonly ColumnFilter _filter = new ColumnFilter();
            private GridControl _grid;
            private int _level;

            public Impl(Header header)
            {
                _header = header;
            }

            public GridControl Grid
            {
                get { return _grid; }
                set { _grid = value; }
            }

            public int Level
            {
                get { return _level; }
                set { _level = value; }
            }

            public ColumnCollection Columns
            {
                get { return _header._columns; }
            }

            /// <summary>
            /// Hides the rows of this header's level that any column filter rejects; null while no
            /// column has a filter.
            /// </summary>
            public IFilter Filter
            {
                get { return _filter.ColumnFilters.Count > 0 ? _filter : null; }
            }

            /// <summary>
            /// The columns changed their layout: the header and the rows are redrawn.
            /// </summary>
            public void Arrange()
            {
                _header.Invalidate();
            }

            /// <summary>
            /// Collects the filters of the columns and filters the grid's rows again.
            /// </summary>
            public void RebuildFilter()
            {
                _filter.ColumnFilters.Clear();
                foreach (var column in _header._columns)
                {
                    if (column.Filter != null)
                    {
                        _filter.ColumnFilters.Add(column.Filter);
                    }
                }

                if (_grid != null)
                {
                    _grid.Internal.FilterRefresh();
                }
            }

            /// <summary>
            /// Scrolls horizontally so that the column is in view.
            /// </summary>
            public void EnsureColumnVisible(Column column)
            {
                if (_grid == null || !column.Visible)
                {
                    return;
                }

                var visibleColumns = Columns.Internal.VisibleColumns;
                var fixedCount = Math.Min(Columns.Internal.FixedColumnCount, visibleColumns.Count);
                if (column.VisibleIndex < fixedCount)
                {
                    return;
                }

                double fixedWidth = 0, left = 0;
                for (var i = 0; i < column.VisibleIndex; i++)
                {
                    if (i < fixedCount)
                        fixedWidth += visibleColumns[i].Width;
                    else
                        left += visibleColumns[i].Width;
                }

                var scroll = _grid.Internal.ScrollControl;
                var indent = Helper.HierarchicalIndent(_grid, _level - 1) + (_grid.RowSelectorVisible ? Math.Max(0, _grid.RowSelectorWidth) : 0);
                var viewport = scroll.ViewportWidth - indent - fixedWidth;
                if (left < scroll.HorizontalOffset)
                {
                    scroll.SetHorizontalOffset(left);
                }
                else if (left + column.Width > scroll.HorizontalOffset + viewport)
                {
                    scroll.SetHorizontalOffset(left + column.Width - viewport);
                }
            }

            private sealed class ColumnFilter : IFilter
            {
                public readonly List<IFilter> ColumnFilters = new List<IFilter>();

                public bool IsFiltered(Row row)
                {
                    foreach (var filter in ColumnFilters)
                    {
                        if (filter.IsFiltered(row))
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
        }
    }
}
