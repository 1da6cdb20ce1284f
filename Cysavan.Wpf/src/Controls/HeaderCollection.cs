using System;
using System.Collections.ObjectModel;
using Cysavan.Wpf.Exceptions;
using Cysavan.Wpf.Internal;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// The headers of a grid, one per hierarchy level in order. Headers can be added from XAML.
    /// </summary>
    public class HeaderCollection : Collection<Header>
    {
        private readonly Impl _impl;

        internal HeaderCollection(GridControl grid)
        {
            _impl = new Impl(this, grid);
        }

        internal Impl Internal
        {
            get { return _impl; }
        }

        /// <summary>
        /// A header belongs to one grid only.
        /// </summary>
        protected override void InsertItem(int index, Header item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (item.Grid != null)
            {
                ExceptionManager.Throw(ArgumentExceptionType.HeaderHasAlreadyBeenAdded);
            }

            base.InsertItem(index, item);
            item.Internal.Grid = _impl.Grid;
            _impl.OnChanged();
            _impl.Grid.Internal.FireHeaderAdded(item);
        }

        protected override void RemoveItem(int index)
        {
            var header = this[index];
            base.RemoveItem(index);
            header.Internal.Grid = null;
            _impl.OnChanged();
            _impl.Grid.Internal.FireHeaderRemoved(header);
        }

        protected override void ClearItems()
        {
            for (var i = Count - 1; i >= 0; i--)
            {
                RemoveItem(i);
            }
        }

        protected override void SetItem(int index, Header item)
        {
            RemoveItem(index);
            InsertItem(index, item);
        }

        internal sealed class Impl
        {
            private readonly HeaderCollection _collection;
            private readonly GridControl _grid;

            public Impl(HeaderCollection collection, GridControl grid)
            {
                _collection = collection;
                _grid = grid;
            }

            public GridControl Grid
            {
                get { return _grid; }
            }

            /// <summary>
            /// The width the widest header needs: its indent, the row selector and its visible
            /// columns. Stretched headers fit any width and need none.
            /// </summary>
            public double RequiredWidth
            {
                get
                {
                    double result = 0;
                    foreach (var header in _collection)
                    {
                        if (header.ScrollType == ColumnScrollType.Stretch)
                        {
                            continue;
                        }

                        var width = Helper.HierarchicalIndent(_grid, header.Level - 1) + (_grid.RowSelectorVisible ? Math.Max(0, _grid.RowSelectorWidth) : 0);
                        foreach (var column in header.VisibleColumns)
                        {
                            width += column.Width;
                        }
                        result = Math.Max(result, width);
                    }
                    return result;
                }
            }

            /// <summary>
            /// Gives every header its level and lets the grid sort, group and filter by the
            /// headers now present.
            /// </summary>
            public void OnChanged()
            {
                for (var i = 0; i < _collection.Count; i++)
                {
                    _collection[i].Internal.Level = i;
                }

                _grid.Internal.OnHeadersChanged();
            }
        }
    }
}
