using System.Collections.Generic;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// The header of the master table: it keeps the columns of the column collections built for
    /// it in one virtual order, the order in which the collections hold them.
    /// </summary>
    public sealed class MasterHeader
    {
        private readonly Impl _impl = new Impl();

        internal Impl Internal
        {
            get { return _impl; }
        }

        internal sealed class Impl
        {
            private readonly List<ColumnsCollection> _collections = new List<ColumnsCollection>();
            private ColumnCache _cache;

            /// <summary>
            /// Rebuilt on first use after a change.
            /// </summary>
            public ColumnCache Cache
            {
                get
                {
                    if (_cache == null)
                    {
                        _cache = new ColumnCache();
                        foreach (var collection in _collections)
                        {
                            _cache.VirtualHead.AddRange(collection);
                        }
                    }
                    return _cache;
                }
            }

            /// <summary>
            /// Drops the cached column order.
            /// </summary>
            public void Arrange()
            {
                _cache = null;
            }

            /// <summary>
            /// Records that a collection added or removed a column, so its columns count in the
            /// virtual order.
            /// </summary>
            public void Log(ColumnsCollection collection, object column)
            {
                if (!_collections.Contains(collection))
                {
                    _collections.Add(collection);
                }
                Arrange();
            }
        }

        internal sealed class ColumnCache
        {
            public readonly List<Column> VirtualHead = new List<Column>();
        }
    }
}
