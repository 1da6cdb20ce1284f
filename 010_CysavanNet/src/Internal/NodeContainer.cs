using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

using JetBrains.Annotations;
using NotNull = JetBrains.Annotations.NotNullAttribute;

namespace Cysavan.Net.Internal
{
    /// <summary>
    /// Represent specific structure containter for nodes that defines order between nodes.
    /// </summary>
    internal sealed class NodeContainer : IEnumerable
    {
        /// <summary>
        /// Returns <see cref="IList"/> that is bound to given node or null if node is not bound to
        /// list.
        /// </summary>
        /// <param name="node">
        /// Node to verify on binding.
        /// </param>
        /// <returns>
        /// Bound <see cref="IList"/> or null.
        /// </returns>
        public IList GetDataSource([CanBeNull] Node node)
        {
            Node.BindingListHandler handler;
            return _handlers == null || node == null || !_handlers.TryGetValue(node, out handler) ||
                handler == null
                    ? null
                    : handler.BoundList;
        }

        /// <summary>
        /// Remove binding.
        /// </summary>
        /// <param name="fakeNode">
        /// Fake node containing binding.
        /// </param>
        public void RemoveBindingList([NotNull] Node fakeNode)
        {
            if (_handlers != null && _handlers.ContainsKey(fakeNode))
            {
                _handlers[fakeNode].Dispose();
                _handlers.Remove(fakeNode);

                if (_handlers.Count == 0)
                    _handlers = null;
            }
        }

        /// <summary>
        /// Add binding.
        /// </summary>
        /// <param name="parent">
        /// Node to which binding is created.
        /// </param>
        /// <param name="fakeNode">
        /// Fake node containing binding.
        /// </param>
        /// <param name="collection">
        /// <see cref="IList"/> to bind.
        /// </param>
        public void AddBindingList(Node parent, Node fakeNode, [CanBeNull] IList collection)
        {
            if (collection != null)
            {
                if (_handlers == null)
                    _handlers = new Dictionary<Node, Node.BindingListHandler>();

                if (_handlers.ContainsKey(fakeNode))
                {
                    _handlers[fakeNode].Dispose();
                    _handlers[fakeNode] = new Node.BindingListHandler(parent, collection);
                }
                else
                {
                    HierarchicalNode hierarchicalParent = parent as HierarchicalNode;

                    if (hierarchicalParent == null || !hierarchicalParent.Contains(collection))
                        _handlers.Add(fakeNode, new Node.BindingListHandler(parent, collection));
                }
            }
        }

        /// <summary>
        /// Clears all binding handlers.
        /// </summary>
        public void ClearBindingHandlers()
        {
            if (_handlers != null)
            {
                //
                // Remove event handlers.
                //
                List<Node.BindingListHandler> handlers =
                    new List<Node.BindingListHandler>(_handlers.Values);

                foreach (Node.BindingListHandler handler in handlers)
                    handler.Dispose();
            }

            _handlers = null;
        }

        /// <summary>
        /// Returns count of nodes bound by binding lists.
        /// </summary>
        public int BindingListCount => _handlers == null ? 0 : _handlers.Count;

        /// <summary>
        /// Returns version of container, version changes when container structure is changed.
        /// </summary>
        public int Version => Interlocked.CompareExchange(ref _version, 0, 0);

        /// <summary>
        /// Returns count of elements in container.
        /// </summary>
        public int Count => _container.Count;

        /// <summary>
        /// Returns node at specified index or null if index is beyond upper bound of container.
        /// </summary>
        /// <param name="index">
        /// Index of node.
        /// </param>
        /// <returns>
        /// Node with specified index.
        /// </returns>
        [CanBeNull]
        public Node this[int index] => index >= _container.Count ? null : (Node)_container[index];

        /// <summary>
        /// Represents enumerator.
        /// </summary>
        /// <returns>
        /// Enumerator instance.
        /// </returns>
        public IEnumerator GetEnumerator()
        {
            return _container.GetEnumerator();
        }

        /// <summary>
        /// Insert specified node.
        /// </summary>
        /// <param name="where">
        /// Index to insert at.
        /// </param>
        /// <param name="item">
        /// Node to insert.
        /// </param>
        /// <param name="sort">
        /// When set to true return positions of nodes in container will not be assumed as valid.
        /// </param>
        public void Insert(int where, [NotNull] Node item, bool sort)
        {
            Interlocked.Increment(ref _version);

            _container.Insert(where, item);

            if (!sort)
            {
                //
                // If node item is added at the end of container all nodes before are valid.
                //
                if (where - _lastValidIndex <= 1)
                    _lastValidIndex = where;
            }
            else if (_lastValidIndex >= where)
                _lastValidIndex = where - 1;

            item._index = where;
        }

        /// <summary>
        /// Remove node at specified position.
        /// </summary>
        /// <param name="where">
        /// Index of node to remove.
        /// </param>
        public void Remove(int where)
        {
            Interlocked.Increment(ref _version);

            if (_lastValidIndex >= where)
                _lastValidIndex = where - 1;

            _container.RemoveAt(where);

            //
            // Shrink container by half when capacity is 4 times greater than size.
            //
            if (_container.Count * 4 < _container.Capacity)
                _container.Capacity = _container.Count * 2;
        }

        /// <summary>
        /// Swap nodes in container.
        /// </summary>
        /// <param name="where">
        /// Index where swap begins.
        /// </param>
        /// <param name="range1">
        /// Range of first block to swap.
        /// </param>
        /// <param name="range2">
        /// Range of second block to swap.
        /// </param>
        /// <param name="forward">
        /// When set to true swap is made forward.
        /// </param>
        public void SwapRows(int where, int range1, int range2, bool forward)
        {
            Interlocked.Increment(ref _version);

            if (Helper.SwapRows(_container, where, range1, range2, forward))
            {
                if (forward)
                    _lastValidIndex = _lastValidIndex < where ? _lastValidIndex : where - 1;
                else
                    _lastValidIndex = _lastValidIndex < (where - range2)
                        ? _lastValidIndex
                        : (where - range2) - 1;
            }
        }

        /// <summary>
        /// Remove all nodes from container.
        /// </summary>
        public void Clear()
        {
            Interlocked.Increment(ref _version);
            _container.Clear();
            _container.Capacity = 4;
            _lastValidIndex = -1;
        }

        /// <summary>
        /// Sort items in array using specific parameters, see <see cref="SortInfo"/> for
        /// details.
        /// </summary>
        /// <param name="sort">
        /// Sort parameters.
        /// </param>
        /// <param name="customSort">
        /// User defined sort function.
        /// </param>
        public void Sort(IList<SortInfo> sort, Ui.ICustomSort customSort)
        {
            _container.Sort(new RowOrderComparer(sort, customSort, true));
            _lastValidIndex = -1;
            ++_version;
        }

        /// <summary>
        /// Returns index of node in container.
        /// </summary>
        /// <param name="item">
        /// Node to discover.
        /// </param>
        /// <returns>
        /// Index of node or -1 if container doesn't contains node <paramref name="item"/>.
        /// </returns>
        public int Find(Node item)
        {
            if (_container.Count > item._index && _container[item._index] == item)
                return item._index;

            //
            // Try to remap _index to valid value.
            //
            return ReindexTo(item) ? item._index : -1;
        }

        /// <summary>
        /// Returns dfference between two nodes in container.
        /// </summary>
        /// <param name="x">
        /// First node.
        /// </param>
        /// <param name="y">
        /// Second node.
        /// </param>
        /// <returns>
        /// -1 if <paramref name="x"/> is before <paramref name="y"/> in container, +1 if
        /// <paramref name="x"/> is after <paramref name="y"/> and 0 if <paramref name="x"/> and
        /// <paramref name="y"/> are equal.
        /// When comparasion is impossible or container doesn't contains one of nodes then -2 is
        /// returned.
        /// </returns>
        public int FastCompare(Node x, Node y)
        {
            int xIdx = Find(x);
            int yIdx = y._index;

            if (_container.Count > yIdx && _container[yIdx] == y)
            {
                int diff = xIdx - yIdx;

                if (diff == 0)
                    return 0;

                return diff < 0 ? -1 : +1;
            }

            //
            // Try to remap y._index to valid value.
            //
            if (ReindexTo(y))
            {
                //
                // y._index has changed, try to verify difference again.
                //
                if (yIdx != y._index)
                {
                    int diff = xIdx - y._index;
                    if (diff == 0)
                        return 0;
                    return diff < 0 ? -1 : +1;
                }

                //
                // _index was not remapped so fail.
                //
                return -2;
            }

            return -2;
        }

        /// <summary>
        /// Rebuilds indices or container up to specific item.
        /// </summary>
        /// <param name="item">
        /// Item to rebuild indices.
        /// </param>
        /// <returns>
        /// true if <paramref name="item"/> is found in container. false if <paramref name="item"/>
        /// is not found or is unreachable.
        /// </returns>
        public bool ReindexTo(Node item)
        {
            if (_container.Count > item._index && _container[item._index] == item &&
                item._index <= _lastValidIndex)
            {
                return true;
            }

            int lastValid = _lastValidIndex + 1;
            int count = _container.Count;
            for (int i = lastValid; i < count; ++i)
            {
                if (item._sortCache == null)
                    _lastValidIndex = i;

                ((Node)_container[i])._index = i;

                if (item == _container[i])
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Using estabilished sort criteria finds node or sortedly inserted node if it is not
        /// found. Is expected that container is sorted using <see cref="Sort" /> to the moment.
        /// </summary>
        public int FindIndexInSortedContainer(
            IList<SortInfo> sort,
            Ui.ICustomSort customSort,
            Node node)
        {
            //
            // Use _cachedChildIndex to speedup search.
            //
            if (node._index >= 0 && node._index < Count && this[node._index] == node)
                return node._index;

            if (node._cachedChildIndex >= 0 &&
                node._cachedChildIndex < Count && this[node._cachedChildIndex] == node)
            {
                return node._cachedChildIndex;
            }

            int idx = _container.BinarySearch(node, new RowOrderComparer(sort, customSort));
            return idx >= 0 ? idx : -1;
        }

        /// <summary>
        /// Using estabilished sort criteria finds position where node should be inserted.
        /// </summary>
        public int FindInsertionPosition(
            IList<SortInfo> sort,
            Ui.ICustomSort customSort,
            Node node)
        {
            int idx = _container.BinarySearch(node, new InsertionPositionComparer(sort, customSort));
            if (idx < 0)
            {
                //
                // Item not found, recalculate position where to insert using result of BinarySearch.
                //
                idx = ~idx;
            }

            return idx;
        }

        /// <summary>
        /// Used after updating node to move it to new sort position. Updates position of node.
        /// </summary>
        public void MoveNodeToNewPosition(Node node, int oldPosition, int newPosition)
        {
            Interlocked.Increment(ref _version);

            if (oldPosition != newPosition)
            {
                int idx = oldPosition < newPosition ? oldPosition : newPosition;
                --idx;
                _lastValidIndex = _lastValidIndex < idx ? _lastValidIndex : idx;
            }

            Helper.DisplaceRow(_container, oldPosition, newPosition);
        }

        /// <summary>
        /// Used after updating node to move it to new sort position. Updates position of node.
        /// Use after user modification. Finds new position independently by running
        /// auto sort function on node and its neightbours.
        /// </summary>
        public int MoveNodeToUpdatedPosition(
            IList<SortInfo> sort,
            Ui.ICustomSort customSort,
            Node node,
            int oldPosition)
        {
            Interlocked.Increment(ref _version);

            RowOrderComparer comparer = new RowOrderComparer(sort, customSort);
            int newPosition = Helper.SingleNodeSort(_container, oldPosition, comparer);

            if (oldPosition != newPosition)
            {
                int idx = oldPosition < newPosition ? oldPosition : newPosition;
                --idx;
                _lastValidIndex = _lastValidIndex < idx ? _lastValidIndex : idx;
            }

            return newPosition;
        }

        /// <summary>
        /// Returns difference between two nodes using sort criteria.
        /// </summary>
        /// <param name="x">
        /// First node.
        /// </param>
        /// <param name="y">
        /// Second node.
        /// </param>
        /// <param name="comparer">
        /// <see cref="IComparer"/> used to find positions of nodes in sorted container.
        /// </param>
        /// <returns>
        /// Difference between positions of <paramref name="x"/> and <paramref name="y"/>.
        /// </returns>
        public int Compare(Node x, Node y, IComparer comparer)
        {
            int xIdx = Helper.FindIndexInSortedArray(_container, x, comparer);
            int yIdx = Helper.FindIndexInSortedArray(_container, y, comparer);

            return xIdx - yIdx;
        }

        /// <summary>
        /// Around ArrayList validation of its content against node indices. Node._index field
        /// must equals to node position in contaier.
        /// </summary>
        /// <returns>
        /// false if validation fails.
        /// </returns>
        public static bool Validate(NodeContainer container)
        {
            int count = container.Count;
            for (int i = 0; i < count && i < container._lastValidIndex; ++i)
            {
                if (container[i]._index != i)
                    return false;
            }

            return true;
        }

        private IDictionary<Node, Node.BindingListHandler> _handlers;
        private int _version;
        private readonly ArrayList _container = new ArrayList();
        private int _lastValidIndex = -1;

        /// <summary>
        /// Comparer that establishes order of nodes. Is used to sort and find nodes in sorted list.
        /// </summary>
        public sealed class RowOrderComparer : IComparer
        {
            /// <summary>
            /// Create instance.
            /// </summary>
            /// <param name="customSort">
            /// Predicate that implements custom sorting logic.
            /// </param>
            /// <param name="sort">
            /// Starting sort descriptors.
            /// </param>
            public RowOrderComparer(IList<SortInfo> sort, Ui.ICustomSort customSort) : this(sort, customSort, false)
            {
            }

            /// <summary>
            /// Create instance.
            /// </summary>
            /// <param name="customSort">
            /// Predicate that implements custom sorting logic.
            /// </param>
            /// <param name="sort">
            /// Starting sort descriptors.
            /// </param>
            /// <param name="fast">
            /// When set to <c>true</c> undocked nodes with unknown positions are not looked up in
            /// container and are treated as equal.
            /// </param>
            public RowOrderComparer(IList<SortInfo> sort, Ui.ICustomSort customSort, bool fast)
            {
                _comparer = new RowComparer(customSort);
                _fast = fast;
                if (sort == null)
                    throw new ArgumentNullException(nameof(sort));

                if (sort.Count == 0)
                    throw new ArgumentException("SortDescriptors array is empty");

                _sort = sort;
            }

            /// <summary>
            /// Estamilish order between objects.
            /// </summary>
            /// <returns>
            /// Returns 0 when <paramref name="x"/> and <paramref name="y"/> are equal. Returns -1
            /// when <paramref name="x"/> is before <paramref name="y"/>, and +1 when <paramref name="x"/>
            /// is after <paramref name="y"/>.
            /// </returns>
            public int Compare(object x, object y)
            {
                if (x == y)
                    return 0;

                Node nx = (Node)x;
                Node ny = (Node)y;

                if (nx.IsAddDataRow && !ny.IsAddDataRow)
                    return +1;
                if (ny.IsAddDataRow && !nx.IsAddDataRow)
                    return -1;

                Node.bp dockX = nx.DockState;
                Node.bp dockY = ny.DockState;

                dockX = dockX == Node.bp.UndockingUp ? Node.bp.DockedUp : dockX;
                dockX = dockX == Node.bp.UndockingDown ? Node.bp.DockedDown : dockX;
                dockY = dockY == Node.bp.UndockingUp ? Node.bp.DockedUp : dockY;
                dockY = dockY == Node.bp.UndockingDown ? Node.bp.DockedDown : dockY;

                bool xIsDocked = dockX == Node.bp.DockedUp || dockX == Node.bp.DockedDown;
                bool yIsDocked = dockY == Node.bp.DockedUp || dockY == Node.bp.DockedDown;

                if (!xIsDocked && !yIsDocked)
                {
                    for (int k = 0; k < _sort.Count; ++k)
                    {
                        int diff = _comparer.Compare(_sort, nx, ny);
                        if (diff == 1 && nx.Parent == ny.Parent)
                        {
                            NodeContainer container = nx.Parent.NodeContainer;
                            int xi =
                                nx._cachedChildIndex >= 0 &&
                                        nx._cachedChildIndex < container.Count &&
                                        container[nx._cachedChildIndex] == nx
                                    ? nx._cachedChildIndex
                                    : (nx._index >= 0 && nx._index < container.Count &&
                                       container[nx._index] == nx
                                          ? nx._index
                                          : -1);
                            xi = xi >= 0
                                    ? xi
                                    : (nx._index >= 0 && nx._index < container.Count &&
                                       container[nx._index] == nx
                                          ? nx._index
                                          : -1);

                            int yi =
                                ny._cachedChildIndex >= 0 &&
                                        ny._cachedChildIndex < container.Count &&
                                        container[ny._cachedChildIndex] == ny
                                    ? ny._cachedChildIndex
                                    : (ny._index >= 0 && ny._index < container.Count &&
                                       container[ny._index] == ny
                                          ? ny._index
                                          : -1);
                            yi = yi >= 0
                                    ? yi
                                    : (ny._index >= 0 && ny._index < container.Count &&
                                       container[ny._index] == ny
                                          ? ny._index
                                          : -1);
                           
                            ny._cachedChildIndex = xi;
                            nx._cachedChildIndex = yi;
                        }

                        if (diff != 0)
                            return diff;
                    }
                }
                else
                {
                    if (dockX == Node.bp.DockedDown && dockY != Node.bp.DockedDown)
                        return +1;
                    if (dockX != Node.bp.DockedDown && dockY == Node.bp.DockedDown)
                        return -1;
                    if (dockX == Node.bp.DockedUp && dockY != Node.bp.DockedUp)
                        return -1;
                    if (dockX != Node.bp.DockedUp && dockY == Node.bp.DockedUp)
                        return +1;
                }

                if (nx.Parent == ny.Parent)
                {
                    NodeContainer container = nx.Parent.NodeContainer;

                    int xi = nx._cachedChildIndex >= 0 &&
                            nx._cachedChildIndex < container.Count &&
                            container[nx._cachedChildIndex] == nx
                        ? nx._cachedChildIndex
                        : (nx._index >= 0 && nx._index < container.Count &&
                           container[nx._index] == nx
                              ? nx._index
                              : -1);
                    xi = xi >= 0
                            ? xi
                            : (nx._index >= 0 && nx._index < container.Count &&
                               container[nx._index] == nx
                                  ? nx._index
                                  : -1);

                    int yi = ny._cachedChildIndex >= 0 &&
                            ny._cachedChildIndex < container.Count &&
                            container[ny._cachedChildIndex] == ny
                        ? ny._cachedChildIndex
                        : (ny._index >= 0 && ny._index < container.Count &&
                           container[ny._index] == ny
                              ? ny._index
                              : -1);
                    yi = yi >= 0
                            ? yi
                            : (ny._index >= 0 && ny._index < container.Count &&
                               container[ny._index] == ny
                                  ? ny._index
                                  : -1);

                    if (xi >= 0 && yi >= 0)
                        return xi - yi;

                    if (_fast && Ui.RowDockStyle.None.Equals(nx.Dock) &&
                        Ui.RowDockStyle.None.Equals(ny.Dock))
                    {
                        return 0;
                    }

                    int count = container.Count;
                    for (int i = 0; i < count; ++i)
                    {
                        Node node = container[i];
                        node._cachedChildIndex = i;
                        if (node == nx)
                            return -1;
                        if (node == ny)
                            return +1;
                    }
                }

                return 0;
            }

            private readonly ISortComparer _comparer;
            private readonly IList<SortInfo> _sort;
            private readonly bool _fast;
        }
        
        /// <summary>
        /// Comparer that never reports equality. Is used to find position where node should be
        /// inserted in sorted list.
        /// </summary>
        public sealed class InsertionPositionComparer : IComparer
        {
            /// <summary>
            /// Create instance.
            /// </summary>
            /// <param name="sort">
            /// Starting sort descriptors.
            /// </param>
            /// <param name="customSort">
            /// Predicate that implements custom sorting logic.
            /// </param>
            public InsertionPositionComparer(IList<SortInfo> sort, Ui.ICustomSort customSort)
            {
                _comparer = new RowOrderComparer(sort, customSort);
                _sort = sort;
            }

            /// <summary>
            /// Estamilish order between objects.
            /// </summary>
            /// <returns>
            /// Returns -1 when <paramref name="x"/> is before <paramref name="y"/>, and +1 when
            /// <paramref name="x"/> is after <paramref name="y"/>. Equal objects are ordered by
            /// direction of the first sort descriptor.
            /// </returns>
            public int Compare(object x, object y)
            {
                int diff = _comparer.Compare(x, y);

                if (diff == 0)
                {
                    if (_sort.Count > 0)
                    {
                        return
                            Ui.SortDirection.Descending.Equals(_sort[0].SortDirection) ? -1 : +1;
                    }
                    
                    return -1;
                }

                return diff;
            }
            
            private readonly RowOrderComparer _comparer;
            private readonly IList<SortInfo> _sort;
        }
    }
}
