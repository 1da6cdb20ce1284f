/*
 * Stores a node's child nodes in an ArrayList, and each child caches its own position in the
 * _index field. _lastValidIndex marks the end of the leading run of slots whose cached positions
 * are known to be correct. Mutations move this mark so that everything shifted falls outside it,
 * and ReindexTo later rewrites positions past the mark only on demand. _version changes with
 * mutations so enumerators can detect changes. Ordering comes from NodeComparer: the add-data row
 * goes last, docked rows go to the top or bottom, and the sort rules apply next, with positions in
 * the parent's container breaking ties. The container also maps placeholder nodes to binding-list
 * handlers in a dictionary that exists only while it has entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cysavan.Net.Ui;
using System.Threading;

namespace Cysavan.Net.Internal
{
    /// <summary>
    /// Represents a strong typed collection of <see cref="Node"/>.
    /// </summary>
    internal sealed class NodeContainer : IEnumerable
    {
        #region DataBoundCollection

        /// <summary>
        /// Returns null when there is no handler map, when the node is null, when it has no entry,
        /// or when its handler is null. Otherwise it returns the handler's bound list.
        /// </summary>
        public IList GetDataSource(Node node)
        {
            Node.BindingListHandler handler;
            if (_handlers == null || node == null || !_handlers.TryGetValue(node, out handler) || handler == null)
            {
                return null;
            }
            return handler.BoundList;
        }

        /// <summary>
        /// Disposes the handler before removing its entry. Once the last entry is gone the map is
        /// dropped, so BindingListCount and GetDataSource take their empty paths again.
        /// </summary>
        public void RemoveBindingList(Node fakeNode)
        {
            if (_handlers != null)
            {
                if (_handlers.ContainsKey(fakeNode))
                {
                    _handlers[fakeNode].Dispose();
                    _handlers.Remove(fakeNode);

                    if (_handlers.Count == 0)
                    {
                        _handlers = null;
                    }
                }
            }
        }

        /// <summary>
        /// A null collection is ignored and leaves any existing handler for fakeNode in place. A
        /// new handler always wraps the given parent and collection.
        /// </summary>
        public void AddBindingList(Node parent, Node fakeNode, IList collection)
        {
            if (collection != null)
            {
                if (_handlers == null)
                {
                    _handlers = new Dictionary<Node, Node.BindingListHandler>();
                }

                if (_handlers.ContainsKey(fakeNode))
                {
                    // to dispose it is important
                    _handlers[fakeNode].Dispose();
                    _handlers[fakeNode] = new Node.BindingListHandler(parent, collection);
                }
                else
                {
                    _handlers.Add(fakeNode, new Node.BindingListHandler(parent, collection));
                }
            }
        }

        public void ClearBindingHandlers()
        {
            if (_handlers != null)
            {
                // The loop runs over a snapshot of the handlers, so it does not depend on the
                // dictionary staying unchanged while each handler is disposed.
                var coll = new List<Node.BindingListHandler>(_handlers.Values);

                foreach (var p in coll)
                {
                    p.Dispose();
                }
            }

            // The map is dropped whether or not it existed, leaving BindingListCount at 0.
            _handlers = null;
        }

        /// <summary>
        /// Gets the count of <see cref="Node.BindingListHandler"/>s
        /// </summary>
        public int BindingListCount
        {
            get
            {
                if (_handlers == null) return 0;

                return _handlers.Count;
            }
        }
        // fake collections for grid rows
        IDictionary<Node, Node.BindingListHandler> _handlers;

        #endregion

        public int Version
        {
            get
            {
                // A compare-exchange that never writes yields an atomic read of the current version.
                return Interlocked.CompareExchange(ref _version, 0, 0);
            }
        }
        
        /// <summary>
        /// Gets the quantity of child nodes.
        /// </summary>
        /// <value>The count.</value>
        public int Count
        {
            get
            {
                return _container.Count;
            }
        }

        /// <summary>
        /// Gets the <see cref="Node"/> at specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        public Node this[int index]
        {
            get
            {
                // To handle complex data sources, let's be wary of changing the size of the collection
                if (index >= _container.Count)
                {
                    return null;
                }

                // Only indices at or past Count are mapped to null. A negative index still reaches
                // ArrayList indexing, which throws ArgumentOutOfRangeException.
                return (Node)_container[index];
            }
        }

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return _container.GetEnumerator();
        }
        #endregion

        #region Methods

        /// <summary>
        /// _lastValidIndex marks the end of the prefix whose cached _index values are known
        /// correct; an unsorted insert at most one past it extends that prefix, any other insert
        /// within it cuts the prefix short before the insert position.
        /// </summary>
        public void Insert(int where, Node item, bool sort)
        {
            Interlocked.Increment(ref _version);

            _container.Insert(where, item);

            // Example with _lastValidIndex at 4: an unsorted insert at 2 sets it to 2, since slots
            // 0 and 1 are unchanged and slot 2 is the new item. A sorted insert at 2 sets it to 1.
            // Any insert at 7 leaves it at 4.
            if (!sort && where - _lastValidIndex <= 1) _lastValidIndex = where;
            else if (_lastValidIndex >= where) _lastValidIndex = where - 1;

            // The new item's position is written at once, so Find hits it without a scan.
            item._index = where;
        }

        public void Remove(int where)
        {
            Interlocked.Increment(ref _version);

            // Every node after the removed slot moves down one, so their cached positions stop
            // being correct from that slot on.
            if (_lastValidIndex >= where) _lastValidIndex = where - 1;

            _container.RemoveAt(where);

            // Storage shrinks once less than a quarter is used. For example, a Count of 10 with a
            // Capacity of 64 drops the Capacity to 20.
            if (_container.Count*4 < _container.Capacity)
            {
                _container.Capacity = _container.Count * 2;
            }
        }

        public void SwapRows(int @where, int range1, int range2, bool forward)
        {
            Interlocked.Increment(ref _version);
            // The valid run is shortened only when Helper.SwapRows reports that rows moved. It is
            // cut before where when moving forward, and before where - range2 otherwise.
            if (Helper.SwapRows(_container, @where, range1, range2, forward))
            {
                if (forward)
                {
                    _lastValidIndex = _lastValidIndex < @where ? _lastValidIndex : @where - 1;
                }
                else
                {
                    _lastValidIndex = _lastValidIndex < @where - range2 ? _lastValidIndex : @where - range2 - 1;
                }
            }
        }

        public void Clear()
        {
            Interlocked.Increment(ref _version);
            _container.Clear();
            // Resetting the capacity releases storage after a large list is cleared, and an index
            // of -1 means no cached position is trusted.
            _container.Capacity = 4;
            _lastValidIndex = -1;
        }

        public void Sort(IList<SortInfo> sort, ICustomSort customSort)
        {
            // Sorting uses the fast comparer and can move any node, so every cached position
            // becomes untrusted.
            _container.Sort(new NodeComparer(sort, customSort, true));
            _lastValidIndex = -1;
            ++_version;
        }

        /// <summary>
        /// First trusts the node's cached _index if that slot still holds the node. Otherwise
        /// ReindexTo scans for it, and -1 means the node is not a child of this container.
        /// </summary>
        public int Find(Node item)
        {
            if (_container.Count > item._index && _container[item._index] == item) return item._index;

            if (ReindexTo(item)) return item._index;

            return -1;
        }

        /// <summary>
        /// Returns -1, 0 or 1 for the order of x and y; -2 when x is not in this container or when
        /// y has not been located.
        /// </summary>
        public int FastCompare(Node x, Node y)
        {
            var xpos = Find(x);
            // y's cached position is read before ReindexTo so that it can be compared with the
            // position the scan writes. Example: if x is found at 3 and slot 5 still holds y, the
            // result is 3 - 5 < 0, giving -1.
            var ypos = y._index;

            if (_container.Count > ypos && _container[ypos] == y)
            {
                var res = xpos - ypos;
                return res == 0 ? 0 : res < 0 ? -1 : 1;
            }

            if (ReindexTo(y))
            {
                if (ypos != y._index)
                {
                    var res = xpos - y._index;
                    return res == 0 ? 0 : res < 0 ? -1 : 1;
                }
                return -2;
            }
            
            return -2;
        }

        /// <summary>
        /// The fast path needs the cached slot to match and to lie inside the valid run. Otherwise
        /// the method walks from just past the run and writes each node's _index until it meets the
        /// item. The run grows with the scan only while the searched node's _sortCache is null.
        /// When the item is not found, every later position has been rewritten and the method
        /// returns false.
        /// </summary>
        public bool ReindexTo(Node item)
        {
            if (_container.Count > item._index && _container[item._index] == item && item._index <= _lastValidIndex) return true;

            var size = _container.Count;
            for (var x = _lastValidIndex + 1; x < size; ++x)
            {
                if (item._sortCache == null)
                {
                    _lastValidIndex = x;
                }
                ((Node)_container[x])._index = x;

                if (item == _container[x]) return true;
            }

            return false;
        }

        public int FindIndexInSortedContainer(IList<SortInfo> sort, ICustomSort customSort, Node node)
        {
            // BinarySearch gives a meaningful hit only if the list is already ordered by an
            // equivalent NodeComparer. Any negative result becomes -1.
            var index = _container.BinarySearch(node, new NodeComparer(sort, customSort));
            if (index >= 0)
                return index;
            return -1;
        }

        public int FindInsertionPosition(IList<SortInfo> sort, ICustomSort customSort, Node node)
        {
            // AddNodeComparer never reports a tie, so the search ends on a complement that ~ turns
            // into a slot between existing nodes. Which side of equal nodes that slot falls on
            // follows the first sort entry's direction.
            var index = _container.BinarySearch(node, new AddNodeComparer(sort, customSort));
            if (index < 0) index = ~index;
            return index;
        }

        public void MoveNodeToNewPosition(Node node, int oldPosition, int newPosition)
        {
            Interlocked.Increment(ref _version);

            if (oldPosition != newPosition)
            {
                // there are updated "indexes" for all elements that were shifted
                // this is faster then always resetting the last valid index to '-1'
                var index = (oldPosition < newPosition ? oldPosition : newPosition) - 1;
                _lastValidIndex = _lastValidIndex < index ? _lastValidIndex : index;
            }

            Helper.DisplaceRow(_container, oldPosition, newPosition);
        }

        public int MoveNodeToUpdatedPosition(IList<SortInfo> sort, ICustomSort customSort, Node node, int oldPosition)
        {
            Interlocked.Increment(ref _version);

            var comparer = new NodeComparer(sort, customSort);
            // Helper.SingleNodeSort decides the node's new slot using the same NodeComparer rules
            // as a full sort.
            var newPosition = Helper.SingleNodeSort(_container, oldPosition, comparer);

            if (oldPosition != newPosition)
            {
                // there are updated "indexes" for all elements that were shifted
                // this is faster then always resetting the last valid index to '-1'
                var index = (oldPosition < newPosition ? oldPosition : newPosition) - 1;
                _lastValidIndex = _lastValidIndex < index ? _lastValidIndex : index;
            }

            return newPosition;
        }

        public int Compare(Node x, Node y, IComparer comparer)
        { 
            // The result's sign gives the order of x and y by their positions from
            // Helper.FindIndexInSortedArray under the given comparer; its size is their distance.
            var i = Helper.FindIndexInSortedArray(_container, x, comparer);
            var j = Helper.FindIndexInSortedArray(_container, y, comparer);

            return i - j;
        }

        public static bool Validate(NodeContainer container)
        {
            // Checks only slots 0 to _lastValidIndex - 1, and within Count, against their cached
            // positions.
            for (var index = 0; index < container.Count && index < container._lastValidIndex; ++index)
            {
                if (container[index]._index != index)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Wraps NodeComparer and turns a tie into -1 or 1, so that BinarySearch yields an
        /// insertion point instead of a match.
        /// </summary>
        public sealed class AddNodeComparer : IComparer
        {
            readonly NodeComparer comparer;
            readonly IList<SortInfo> sort;

            public AddNodeComparer(IList<SortInfo> sort, ICustomSort customSort)
            {
                this.comparer = new NodeComparer(sort, customSort);
                this.sort = sort;
            }
            #region IComparer Members

            public int Compare(object x, object y)
            {
                var result = comparer.Compare(x, y);
                if (result == 0)
                {
                    // elements of same priority on adding are usually stacked either to the top (descending sort) or to the bottom (ascending sort)
                    if (sort.Count <= 0)
                    {
                        return -1; // stack the new element to top anyway (if comparer is not defined)
                    }

                    // The first sort entry's direction decides on which side of equal nodes a new
                    // one lands.
                    if (SortDirection.Descending.Equals(sort[0].SortDirection))
                    {
                        return -1;
                    }

                    return 1;
                }

                return result;
            }

            #endregion
        }

        /// <summary>
        /// Defines the comparer for the nodes
        /// </summary>
        public sealed class NodeComparer : IComparer
        {
            public NodeComparer(IList<SortInfo> sort, ICustomSort customSort)
                : this(sort, customSort, false)
            {}

            /// <summary>
            /// The fast flag is set only by Sort. The RowComparer is built before the checks, and
            /// then a null sort list throws ArgumentNullException while an empty one throws
            /// ArgumentException.
            /// </summary>
            public NodeComparer(IList<SortInfo> sort, ICustomSort customSort, bool fast)
            {
                _comparer = new RowComparer(customSort);
                _fast = fast;

                if (sort == null) throw new ArgumentNullException("sort");
                if (sort.Count == 0) throw new ArgumentException("Sort is not defined");
                _sort = sort;
            }

            #region IComparer Members

            public int Compare(object x, object y)
            {
                if (x == y)
                {
                    return 0;
                }

                var xr = (Node)x;
                var yr = (Node)y;

                // The add-data row sorts after every other row, whatever the sort rules say.
                if (xr.IsAddDataRow && !yr.IsAddDataRow) return 1;
                if (yr.IsAddDataRow && !xr.IsAddDataRow) return -1;

                var xs = xr.DockState;
                var ys = yr.DockState;

                // Undocking states count as their docked side, so a row that is being undocked
                // keeps its place in the docked group.
                xs = xs == Node.NodeDockState.UndockingUp ? Node.NodeDockState.DockedUp : xs;
                xs = xs == Node.NodeDockState.UndockingDown ? Node.NodeDockState.DockedDown : xs;
                ys = ys == Node.NodeDockState.UndockingUp ? Node.NodeDockState.DockedUp : ys;
                ys = ys == Node.NodeDockState.UndockingDown ? Node.NodeDockState.DockedDown : ys;

                var xd = xs == Node.NodeDockState.DockedUp || xs == Node.NodeDockState.DockedDown;
                var yd = ys == Node.NodeDockState.DockedUp || ys == Node.NodeDockState.DockedDown;

                // compare rows
                if (!xd && !yd)
                {
                    for (var i = 0; i < _sort.Count; ++i)
                    {
                        var result = _comparer.Compare(_sort, xr, yr);

                        // cache the child indexes
                        if (result == 1 && xr.Parent == yr.Parent)
                        {
                            // When x sorts after a sibling y, their cached child positions are
                            // exchanged. Each is taken from _cachedChildIndex if that slot still
                            // holds the node, else from _index, else -1. Example: x at 2 and y at
                            // 5 end with x._cachedChildIndex set to 5 and y._cachedChildIndex set
                            // to 2.
                            var container = xr.Parent.NodeContainer;

                            // swap "child" indexes (they are actually parent's indexes for the swapped rows)
                            var index = ((xr._cachedChildIndex >= 0 && xr._cachedChildIndex < container.Count &&
                                        container[xr._cachedChildIndex] == xr) ? xr._cachedChildIndex : -1);

                            index = index < 0 ? ((xr._index >= 0 && xr._index < container.Count &&
                                                  container[xr._index] == xr) ? xr._index : -1) : index;

                            var index2 = ((yr._cachedChildIndex >= 0 && yr._cachedChildIndex < container.Count &&
                                        container[yr._cachedChildIndex] == yr) ? yr._cachedChildIndex : -1);

                            index2 = index2 < 0 ? ((yr._index >= 0 && yr._index < container.Count &&
                                                  container[yr._index] == yr) ? yr._index : -1) : index2;

                            xr._cachedChildIndex = index2;
                            yr._cachedChildIndex = index;
                        }

                        if (result != 0)
                        {
                            return result;
                        }
                    }
                }
                else
                {
                    // DockedDown rows go after all others and DockedUp rows before them. Two rows
                    // with the same dock state fall through to the position comparison.
                    if (xs == Node.NodeDockState.DockedDown && ys != Node.NodeDockState.DockedDown)
                    {
                        return 1;
                    }
                    if (xs != Node.NodeDockState.DockedDown && ys == Node.NodeDockState.DockedDown)
                    {
                        return -1;
                    }

                    if (xs == Node.NodeDockState.DockedUp && ys != Node.NodeDockState.DockedUp)
                    {
                        return -1;
                    }
                    if (xs != Node.NodeDockState.DockedUp && ys == Node.NodeDockState.DockedUp)
                    {
                        return 1;
                    }
                }

                // compare indexes
                if (xr.Parent == yr.Parent)
                {
                    // Ties are broken by position in the shared parent's container, using the same
                    // slot checks as above. When both positions are known, their difference is the
                    // result.
                    var container = xr.Parent.NodeContainer;

                    var index = ((xr._cachedChildIndex >= 0 && xr._cachedChildIndex < container.Count &&
                                container[xr._cachedChildIndex] == xr) ? xr._cachedChildIndex : -1);

                    index = index < 0 ? ((xr._index >= 0 && xr._index < container.Count &&
                                          container[xr._index] == xr) ? xr._index : -1) : index;

                    var index2 = ((yr._cachedChildIndex >= 0 && yr._cachedChildIndex < container.Count &&
                                container[yr._cachedChildIndex] == yr) ? yr._cachedChildIndex : -1);

                    index2 = index2 < 0 ? ((yr._index >= 0 && yr._index < container.Count &&
                                          container[yr._index] == yr) ? yr._index : -1) : index2;

                    if (index >= 0 && index2 >= 0)
                    {
                        return index - index2;
                    }
                    
                    // If either position is unknown, a linear scan rewrites each _cachedChildIndex
                    // up to the first of the two nodes it meets, and that node sorts first. The
                    // scan is skipped in fast mode when both rows have a Dock of None.
                    if (!_fast || !RowDockStyle.None.Equals(xr.Dock) || !RowDockStyle.None.Equals(yr.Dock))
                    {
                        for (var index1 = 0; index1 < container.Count; index1++)
                        {
                            var node = container[index1];
                            node._cachedChildIndex = index1;

                            if (node == xr) return -1;
                            if (node == yr) return 1;
                        }    
                    }
                }

                // Nodes with different parents, or nodes not found by the scan, compare as equal.
                return 0;
            }

            #endregion

            readonly ISortComparer _comparer;
            readonly bool _fast;
            readonly IList<SortInfo> _sort;
        }

        /// <summary>
        /// Holds the children as Node objects in display order.
        /// </summary>
        readonly ArrayList _container = new ArrayList();
        /// <summary>
        /// A value of -1 means no cached position is trusted; otherwise slots 0 to this value hold
        /// correct _index values.
        /// </summary>
        int _lastValidIndex = -1;
        /// <summary>
        /// Changed by the mutating methods; read through Version by enumerators to detect changes.
        /// </summary>
        int _version;
        #endregion
    }
}
