/*
 * Read-only, position-indexed view over one node's container of children, giving each child node's
 * Row. A node with no container acts as an empty collection. Enumeration hands the container to a
 * struct enumerator that records the container's version and count when it is created.
 */
namespace Cysavan.Wpf.Controls
{
    using System.Collections;
    using System.Collections.Generic;
    using Cysavan.Wpf.Internal;

    public partial class GridControl
    {
        /// <summary>
        /// The children of a row, or the top-level rows of the grid, in display order; hidden
        /// and filtered rows included.
        /// </summary>
        public sealed partial class NodeCollection
        {
            private readonly Node _owner;

            internal NodeCollection(Node owner)
            {
                _owner = owner;
            }

            public int Count
            {
                // No container means zero children, not an error.
                get { return _owner.NodeContainer == null ? 0 : _owner.NodeContainer.Count; }
            }

            public Row this[int index]
            {
                get
                {
                    // Without a container every index yields null; with one, out-of-range handling
                    // is left to the container's indexer.
                    var node = _owner.NodeContainer != null ? _owner.NodeContainer[index] : null;
                    return node == null ? null : node.Row;
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public IEnumerator<Row> GetEnumerator()
            {
                return new Enumerator(_owner.NodeContainer);
            }

            private partial struct Enumerator
            {
                private readonly NodeContainer _container;
                /// <summary>
                /// Version of the container when enumeration began, or -1 with no container.
                /// </summary>
                private readonly int _version;
                /// <summary>
                /// Count fixed when the enumerator is made; 0 with no container.
                /// </summary>
                private readonly int _count;
                private Row _current;
                private int _index;

                public Enumerator(NodeContainer container)
                {
                    _container = container;
                    _version = container != null ? container.Version : -1;
                    _count = container != null ? container.Count : 0;
                    _current = null;
                    _index = 0;
                }

                public void Dispose()
                {
                }
            }
        }
    }
}
