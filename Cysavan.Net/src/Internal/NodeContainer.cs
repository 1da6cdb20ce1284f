using System;
using System.Collections;
using System.Collections.Generic;
using Cysavan.Net.Ui;
using System.Threading;

namespace Cysavan.Net.Internal
{
    internal sealed class NodeContainer : IEnumerable<Node>
    {
        private readonly ArrayList _container = new ArrayList();
        private int _version;
        private IDictionary<Node, Node.BindingListHandler> _handlers;
        private int _lastValidIndex = -1;

        public NodeContainer()
        {
        }

        public int Version
        {
            get
            {
                return Interlocked.CompareExchange(ref _version, 0, 0);
            }
        }

        public int Count
        {
            get {
                return _container.Count;
            }
        }

        public Node this[int index]
        {
            get
            {
                if (index >= _container.Count)
                    return null;

                return (Node) _container[index];
            }
        }

        public IEnumerator<Node> GetEnumerator()
        {
            foreach (Node node in _container)
                yield return node;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Insert(int @where, Node item, bool sort)
        {
            Interlocked.Increment(ref _version);

            _container.Insert(@where, item);

            if (!sort && @where - _lastValidIndex <= 1)
                _lastValidIndex = where;
            else if (_lastValidIndex >= where)
                _lastValidIndex = where - 1;

            item._index = where;
        }

        public void Remove(int @where)
        {
            Interlocked.Increment(ref _version);

            if (_lastValidIndex >= where)
                _lastValidIndex = where - 1;

            _container.RemoveAt(where);

            if (_container.Count*4 < _container.Capacity)
                _container.Capacity = _container.Count*2;
        }

        public void SwapRows(int @where, int range1, int range2, bool forward)
        {
            Interlocked.Increment(ref _version);

            if (Helper.SwapRows(_container, where, range1, range2, forward))
            {
                if (forward)
                    _lastValidIndex = _lastValidIndex < where ? _lastValidIndex : where - 1;
                else
                    _lastValidIndex = _lastValidIndex < where - range2 ? _lastValidIndex : where - range2 - 1;
            }
        }

        public void Clear()
        {
            Interlocked.Increment(ref _version);

            _container.Clear();
            _container.Capacity = 4;
            _lastValidIndex = -1;
        }

        public void Sort(IList<SortInfo> sort, ICustomSort customSort)
        {
            _container.Sort(new NodeRowComparer(sort, customSort, true));
            _lastValidIndex = -1;
            _version++;
        }

        public int Find(Node item)
        {
             if (_container.Count > item._index && _container[item._index] == item)
                return item._index;

            if (ReindexTo(item))
                return item._index;
                
            return -1;
        }
        
        public int FastCompare(Node x, Node y)
        {
            int xIndex = Find(x);
            var yIndex = y._index;
            if (_container.Count > yIndex && _container[yIndex] == y)
            {
                int d = xIndex - yIndex;
                if (d != 0)
                    return d >= 0 ? 1 : -1;

                return 0;
            }

            if (ReindexTo(y))
            {
                if (yIndex != y._index)
                {
                    int d = xIndex - y._index;
                    if (d != 0)
                        return d >= 0 ? 1 : -1;
                    return 0;
                }
                
                return -2;
            }

            return -2;
        }

        public bool ReindexTo(Node item)
        {
            if (_container.Count > item._index && _container[item._index] == item && item._index <= _lastValidIndex)
                return true;
            for (var i = _lastValidIndex + 1; i < _container.Count; i++)
            {
                if (item._sortCache == null)
                    _lastValidIndex = i;
                ((Node) _container[i])._index = i;
                if (item == _container[i])
                    return true;
            }
            return false;
        }
        
        public sealed class NodeRowComparer : IComparer
        {
            private readonly ISortComparer _comparer;
            private readonly IList<SortInfo> _sort;
            private readonly bool _fast;

            public NodeRowComparer(IList<SortInfo> sort, ICustomSort customSort) 
                : this(sort, customSort, false)
            {
            }

            public NodeRowComparer(IList<SortInfo> sort, ICustomSort customSort, bool fast)
            {
                _comparer = new RowComparer(customSort);
                _fast = fast;
                if (sort == null)
                    throw new ArgumentNullException("sort");
                if (sort.Count == 0)
                    throw new ArgumentException("sort");
                
                _sort = sort;
            }

            public int Compare(object x, object y)
            {
                if (x == y)
                    return 0;

                Node a = (Node) x;
                Node b = (Node) y;
                if (a.IsAddDataRow && !b.IsAddDataRow)
                    return +1; // a goes at bottom
                if (b.IsAddDataRow && !a.IsAddDataRow)
                    return -1; // b goes at bottom

                Node.DockingState aDock = a.DockState;
                Node.DockingState bDock = b.DockState;

                aDock = aDock == Node.DockingState.UndockingUp
                      ? Node.DockingState.DockedUp
                      : aDock;
                aDock = aDock == Node.DockingState.UndockingDown
                      ? Node.DockingState.DockedDown
                      : aDock;
                bDock = bDock == Node.DockingState.UndockingUp
                      ? Node.DockingState.DockedUp
                      : bDock;
                bDock = bDock == Node.DockingState.UndockingDown
                      ? Node.DockingState.DockedDown
                      : bDock;

                bool isAUndocking = aDock == Node.DockingState.DockedUp || aDock == Node.DockingState.DockedDown;
                bool isBUndocking = bDock == Node.DockingState.DockedUp || bDock == Node.DockingState.DockedDown;

                if (!isAUndocking && !isBUndocking)
                {
                    for (var i = 0; i < _sort.Count; i++)
                    {
                        int result = _comparer.Compare(_sort, a, b);
                        if (result == 1 && a.Parent == b.Parent)
                        {
                            var nodeContainer = a.Parent.NodeContainer;
                            int newPos1 = a._cachedChildIndex >= 0 &&
                                          a._cachedChildIndex < nodeContainer.Count &&
                                          nodeContainer[a._cachedChildIndex] == a
                                              ? a._cachedChildIndex
                                              : -1;
                            newPos1 = newPos1 >= 0
                                          ? newPos1
                                          : a._index >= 0 &&
                                            a._index < nodeContainer.Count &&
                                            nodeContainer[a._index] == a
                                                ? a._index
                                                : -1;

                            int newPos2 = b._cachedChildIndex >= 0 &&
                                          b._cachedChildIndex < nodeContainer.Count &&
                                          nodeContainer[b._cachedChildIndex] == b
                                              ? b._cachedChildIndex
                                              : -1;
                            newPos2 = newPos2 >= 0
                                          ? newPos2
                                          : b._index >= 0 &&
                                            b._index < nodeContainer.Count &&
                                            nodeContainer[b._index] == b
                                                ? b._index
                                                : -1;
                            a._cachedChildIndex = newPos2;
                            b._cachedChildIndex = newPos1;
                        }
                        if (result != 0)
                            return result;
                    }
                }
                else
                {
                    if (aDock == Node.DockingState.DockedDown && bDock != Node.DockingState.DockedDown) 
                        return 1;
                    if (aDock != Node.DockingState.DockedDown && bDock == Node.DockingState.DockedDown) 
                        return -1;
                    if (aDock == Node.DockingState.DockedUp && bDock != Node.DockingState.DockedUp) 
                        return -1;
                    if (aDock != Node.DockingState.DockedUp && bDock == Node.DockingState.DockedUp) 
                        return 1;
                }

                if (a.Parent == b.Parent)
                {
                    var nodeContainer = a.Parent.NodeContainer;
                    int newPos1 = a._cachedChildIndex >= 0 &&
                                  a._cachedChildIndex < nodeContainer.Count &&
                                  nodeContainer[a._cachedChildIndex] == a
                                      ? a._cachedChildIndex
                                      : -1;
                    newPos1 = newPos1 >= 0
                                  ? newPos1
                                  : a._index >= 0 &&
                                    a._index < nodeContainer.Count &&
                                    nodeContainer[a._index] == a
                                        ? a._index
                                        : -1;

                    int newPos2 = b._cachedChildIndex >= 0 &&
                                  b._cachedChildIndex < nodeContainer.Count &&
                                  nodeContainer[b._cachedChildIndex] == b
                                      ? b._cachedChildIndex
                                      : -1;
                    newPos2 = newPos2 >= 0
                                  ? newPos2
                                  : b._index >= 0 &&
                                    b._index < nodeContainer.Count 
                                    && nodeContainer[b._index] == b ? b._index : -1;

                    if (newPos1 >= 0 && newPos2 >= 0)
                        return newPos1 - newPos2;

                    if (!_fast || RowDockStyle.None != a.Dock || RowDockStyle.None != b.Dock)
                    {
                        for (var i = 0; i < nodeContainer.Count; i++)
                        {
                            var cur = nodeContainer[i];
                            cur._cachedChildIndex = i;
                            if (cur == a)
                                return -1;
                            if (cur == b)
                                return 1;
                        }
                    }
                }
                return 0;
            }
        }

        public int FindIndexInSortedContainer(IList<SortInfo> sort, ICustomSort customSort, Node node)
        {
            if (node._index >= 0 && node._index < Count && this[node._index] == node)
                return node._index;
            if (node._cachedChildIndex >= 0 && node._cachedChildIndex < Count && this[node._cachedChildIndex] == node)
                return node._cachedChildIndex;

            int pos = _container.BinarySearch(node, new NodeRowComparer(sort, customSort));
            if (pos >= 0)
                return pos;

            return -1;
        }

        public int FindInsertionPosition(IList<SortInfo> sort, ICustomSort customSort, Node node)
        {
            int pos = _container.BinarySearch(node, new InsertionRowComparer(sort, customSort));
            if (pos < 0)
                pos = ~pos;
            return pos;
        }

        public void MoveNodeToNewPosition(Node node, int oldPosition, int newPosition)
        {
            Interlocked.Increment(ref _version);

            // update the last valid index
            if (oldPosition != newPosition)
            {
                int from = oldPosition < newPosition ? oldPosition : newPosition;
                from--;
                _lastValidIndex = _lastValidIndex < from ? _lastValidIndex : from;
            }

            Helper.DisplaceRow(_container, oldPosition, newPosition);
        }

        public int MoveNodeToUpdatedPosition(IList<SortInfo> sort, ICustomSort customSort, Node node, int oldPosition)
        {
            Interlocked.Increment(ref _version);

            NodeRowComparer comparer = new NodeRowComparer(sort, customSort);

            int newPosition = Helper.SingleNodeSort(_container, oldPosition, comparer);

            // update the last valid index
            if (oldPosition != newPosition)
            {
                int from = oldPosition < newPosition ? oldPosition : newPosition;
                from--;
                _lastValidIndex = _lastValidIndex < from ? _lastValidIndex : from;
            }

            return newPosition;
        }

        public int Compare(Node x, Node y, System.Collections.IComparer comparer)
        {
            int pos1 = Helper.FindIndexInSortedArray(_container, x, comparer);
            int pos2 = Helper.FindIndexInSortedArray(_container, y, comparer);

            return pos1 - pos2;
        }

        public sealed class InsertionRowComparer : IComparer
        {
            private readonly NodeRowComparer comparer;
            private readonly IList<SortInfo> sort;

            public InsertionRowComparer(IList<SortInfo> sort, ICustomSort customSort)
            {
                comparer = new NodeRowComparer(sort, customSort);
                this.sort = sort;
            }

            public int Compare(object x, object y)
            {
                int result = comparer.Compare(x, y);
                if (result == 0)
                {
                    if (sort.Count <= 0 || SortDirection.Descending.Equals(sort[0].SortDirection))
                        return -1;

                    return 1;
                }
                return result;
            }
        }

        public static bool Validate(NodeContainer container)
        {
            for (int i = 0; i < container.Count && i < container._lastValidIndex; i++)
            {
                if (container[i]._index != i)
                    return false;
            }
            return true;
        }
        
        public IList GetDataSource(Node node)
        {
            Node.BindingListHandler bindingListHandler;
            if (_handlers == null || node == null || !_handlers.TryGetValue(node, out bindingListHandler) || bindingListHandler == null)
                return null;
            return bindingListHandler.BoundList;
        }

        public void RemoveBindingList(Node fakeNode)
        {
            if (_handlers != null && _handlers.ContainsKey(fakeNode))
            {
                _handlers[fakeNode].Dispose();
                _handlers.Remove(fakeNode);
                if (_handlers.Count == 0)
                    _handlers = null;
            }
        }

        public void AddBindingList(Node parent, Node fakeNode, IList collection)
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
                    var tree = parent as HierarchicalNode;
                    if (tree == null || !tree.Contains(collection))
                        _handlers.Add(fakeNode, new Node.BindingListHandler(parent, collection));
                }
            }
        }

        public void ClearBindingHandlers()
        {
            if (_handlers != null)
            {
                var bindingListHandlers = new List<Node.BindingListHandler>(_handlers.Values);
                foreach (var handler in bindingListHandlers)
                    handler.Dispose();
            }
            _handlers = null;
        }

        public int BindingListCount
        {
            get
            {
                if (_handlers == null)
                    return 0;
                return _handlers.Count;
            }
        }
    }
}
