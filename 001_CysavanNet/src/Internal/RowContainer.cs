/*
 * Keeps the tree's visible nodes as a flat list of RowItem rows, each node followed by its visible
 * descendants, and keeps each row's cached Index in step with its position. Every method that
 * moves rows bumps a version counter except RebuildRowsRecursively, whose caller RebuildRows bumps
 * it. Those methods also shrink lastValidIndex, and most raise RowsAdded or RowsRemoved. Lookups
 * trust a cached Index while its slot still holds that item. Otherwise they either restamp indices
 * lazily with a forward scan or binary-search with comparers that walk the node tree through
 * Helper.SelectNode.
 */
namespace Cysavan.Net.Internal {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Threading;
 
    internal sealed class RowContainer {
        /// <summary>
        /// Orders a list row (x, a RowItem) against the searched node (y, a Node) for
        /// ArrayList.BinarySearch, breaking ties left by Helper.SelectNode.
        /// </summary>
        private class RowComparer : IComparer {
            private readonly RowContainer owner;
 
            public RowComparer(RowContainer owner) {
                this.owner = owner;
            }
 
            public int Compare(object x, object y)  {
                Node node1 = ((RowItem)x).Node;
                var node2 = (Node)y;
 
                int returnValue = Helper.SelectNode(ref node1, ref node2);
 
                if (returnValue == 0) {
                    int node1Index = node1.RowItem.Index;
                    int node2Index = node2.RowItem != null ? node2.RowItem.Index : -1;
 
                    // Cached indices decide only when both are in range and each slot still holds
                    // that RowItem; a node without a RowItem gets -1 and so always falls through
                    // to FastCompare.
                    if (node1Index >= 0 && node2Index >= 0 && node1Index < owner.container.Count && node2Index < owner.container.Count && owner.container[node1Index] == node1.RowItem && owner.container[node2Index] == node2.RowItem) {
                        returnValue = node1Index - node2Index;
                    }
                    else {
                        returnValue = node1.Parent.FastCompare(node1, node2);
                    }
                }
                return returnValue;
            }
        }
 
        /// <summary>
        /// Never returns 0, so a binary search always misses and its complement is the first row
        /// outside parent's subtree: parent and its descendants compare as -1, every other row as
        /// 1. This relies on the subtree's rows being contiguous.
        /// </summary>
        private sealed class LastVisibleChildComparer : IComparer {
            private readonly Node parent;
 
            public LastVisibleChildComparer(Node parent) {
                this.parent = parent;
            }
 
            public int Compare(object x, object y)  {
                Node node = ((RowItem) x).Node;
 
                if (HasRoot(node))  {
                    return -1;
                }
                return 1;
            }
 
            private bool HasRoot(Node child) {
                if (child == null) {
                    return false;
                }
                if (child == parent || child.Parent == parent) {
                    return true;
                }
                return HasRoot(child.Parent);
            }
        }
 
        /// <summary>
        /// Places a moved node among the other rows. The searched value is ignored (callers pass
        /// null); each row is compared against the node captured here, using the sort context
        /// returns for it.
        /// </summary>
        private class DisplacedRowComparer: IComparer {
            private readonly IComparer comparer;
            private readonly int direction;
            private readonly PrivateContext headerCollection;
            private readonly Node node;
 
            public DisplacedRowComparer(Node node, PrivateContext context, int direction) {
                IList<SortInfo> localSort = context.GetSort(node);
 
                this.comparer = new NodeContainer.OrderComparer(localSort);
                this.direction = direction;
                this.node = node;
                this.headerCollection = context;
            }
 
            public int Compare(object x, object y)  {
                RowItem rowItem = (RowItem) x;
                Node node1 = rowItem.Node;
                Node node2 = this.node;
 
                // Meeting the moved node itself yields direction instead of 0, so the search never
                // reports a match on it.
                if (node1.Equals(node2)) {
                    return direction;
                }
 
                int index = Helper.SelectNode(ref node1, ref node2);
 
                if (index == 0) {
                    if (node1.Equals(node2)) {
                        return direction;
                    }
 
                    if (node1.Parent != null)  {
                        IComparer localComparer = comparer;
 
                        // When SelectNode has swapped node2 for another node, that node's own sort
                        // is used; if it has none, the rows keep their current order.
                        if (node2 != node) {
                            IList<SortInfo> localSort = headerCollection.GetSort(node2);
 
                            if (localSort == null) {
                                index = node1.RowIndex < node2.RowIndex? -1: 1;
                                return index;
                            }
                            localComparer = new NodeContainer.OrderComparer(localSort);
                        }
                        index = node1.Parent.NodeContainer.Compare(node1, node2, localComparer);
                        return index;
                    }
                    throw new ArithmeticException();
                }
                return index;
            }
        }
        private int version;
 
        private readonly ArrayList container = new ArrayList();
        /// <summary>
        /// Rows at or before this index are known to hold Index equal to their position; later rows
        /// may be stale until ReindexTo stamps them. -1 means none is known.
        /// </summary>
        private int lastValidIndex = -1;
 
        public int Count {
            get {
                return container.Count;
            }
        }
 
        public int Version {
            get {
                return Interlocked.Exchange(ref version, version);
            }
        }
 
        public void Insert(int where, RowItem item, bool sort) {
            Interlocked.Increment(ref version);
            container.Insert(where, item);
            // An unsorted insert at or before the first unchecked slot makes the valid prefix end
            // exactly at where, since the item is stamped below: lastValidIndex 5 with where 6
            // extends it to 6, with where 2 cuts it to 2. A sorted insert leaves it unchanged.
            if (!sort && where - lastValidIndex <= 1) {
                lastValidIndex = where;
            }
            item.Index = where;
            if (rowsAdded != null) {
                rowsAdded(this, new AddRowEventArgs(item));
            }
        }
 
        public void Remove(int where) {
            Interlocked.Increment(ref version);
            if (lastValidIndex >= where) {
                lastValidIndex = where - 1;
            }
 
            var item = (RowItem)container[where];
 
            container.RemoveAt(where);
            // Shrinks storage once under a quarter of it is used: capacity 64 with 15 rows left
            // becomes 30.
            if (container.Count * 4 < container.Capacity) {
                container.Capacity = container.Count * 2;
            }
            if (item.Node != null && item.Node.Selected) {
                item.Node.UpdateSelection();
            }
            if (rowsRemoved != null) {
                rowsRemoved(this, new RemoveRowEventArgs(where, 1, item.Node, null));
            }
        }
 
        public void Remove(int where, int count) {
            Interlocked.Increment(ref version);
            if (lastValidIndex >= where) {
                lastValidIndex = where - 1;
            }
 
            // Nodes are read before RemoveRange, which removes the rows they would be read from;
            // the event then carries this list.
            IList<Node> nodes = new List<Node>();
            for (int i = 0; i < count; i++) {
                nodes.Add(((RowItem) container[where + i]).Node);
            }
            container.RemoveRange(where, count);
 
            if (container.Count * 4 < container.Capacity) {
                container.Capacity = container.Count * 2;
            }
 
            foreach (Node node in nodes) {
                if (node.Selected) {
                    node.UpdateSelection();
                }
            }
            if (rowsRemoved != null) {
                rowsRemoved(this, new RemoveRowEventArgs(where, count, null, nodes));
            }
        }
 
        public void SwapItems(int where, int range1, int range2, bool forward) {
            Interlocked.Increment(ref version);
            // Only when SwapRows reports a change is the valid prefix clamped to end before where
            // (forward) or before where - range2 (backward).
            if (Helper.SwapRows(container, where, range1, range2, forward)) {
                if (forward) {
                    lastValidIndex = lastValidIndex < where ? lastValidIndex : where - 1;
                }
                else {
                    lastValidIndex = lastValidIndex < where - range2 ? lastValidIndex : where - range2 - 1;
                }
            }
        }
 
        public void Clear() {
            Interlocked.Increment(ref version);
            int count = container.Count;
            IList<Node> nodes = new List<Node>();
 
            foreach (RowItem item in container) {
                nodes.Add(item.Node);
            }
            container.Clear();
            container.Capacity = 4;
            lastValidIndex = -1;
            if (rowsRemoved != null) {
                rowsRemoved(this, new RemoveRowEventArgs(0, count, null, nodes));
            }
        }
 
        /// <summary>
        /// Moves the row at oldRow together with its visible descendants, shift rows in all.
        /// direction &gt; 0 searches the rows above the block, direction &lt; 0 the rows below it.
        /// topIndex and count give the span of changed rows.
        /// </summary>
        public int MoveRowToUpdatedPosition(int oldRow, Node node, PrivateContext headerCollection, int direction, out int topIndex, out int count) {
            Interlocked.Increment(ref version);
            int shift = node.TotalVisibleChildren + 1;
            int newRow = 0;
 
            if (direction > 0) {
                // oldRow 10 with two visible descendants (shift 3) and a miss complement of 4
                // gives newRow 4 and firstCount 6, with topIndex 4 and count 10 - 4 + 3 = 9.
                newRow = container.BinarySearch(0, oldRow, null, new DisplacedRowComparer(node, headerCollection, direction));
                if (newRow >= 0) {
                    throw new ArithmeticException();
                }
                newRow = ~newRow;
                int firstCount = oldRow - newRow;
 
                Helper.SwapRows(container, oldRow, shift, firstCount, false);
            }
            else if (direction < 0) {
                // oldRow 4, shift 3 and a complement of 12 give newRow 11 and firstCount 11 - 6 =
                // 5 (rows 7..11), with topIndex 4 and count 11 - 4 + 1 = 8.
                newRow = container.BinarySearch(oldRow + shift, container.Count - (oldRow + shift), null,  new DisplacedRowComparer(node, headerCollection, direction));
                if (newRow >= 0) {
                    throw new ArithmeticException();
                }
                newRow = ~newRow;
                newRow--;
 
                int firstCount = newRow - (oldRow + shift - 1);
 
                Helper.SwapRows(container, oldRow, shift, firstCount, true);
            }
 
            // Rows from the smaller of oldRow and newRow on may now carry stale Index values, so
            // the valid prefix ends before it.
            int nextIndex =  oldRow < newRow ? oldRow : newRow;
 
            nextIndex--;
            lastValidIndex = lastValidIndex < nextIndex ? lastValidIndex : nextIndex;
 
            if (newRow < oldRow) {
                topIndex = newRow;
                count = oldRow - newRow + shift;
            }
            else {
                topIndex = oldRow;
                count = newRow - oldRow + 1;
            }
 
            return newRow;
        }
 
        /// <summary>
        /// Returns the item's row or -1. A cached Index is used while its slot still holds the
        /// item. Without a sort, indices are restamped forward until the item appears. With a sort,
        /// only the TotalVisibleChildren rows after the parent's row are binary-searched, and a hit
        /// is written back.
        /// </summary>
        public int Find(RowItem item, PrivateContext context)  {
            if (container.Count > item.Index && item.Index >= 0 && container[item.Index] == item) {
                return item.Index;
            }
 
            if (context == null || !context.HasSort) {
                if (ReindexTo(item)) {
                    return item.Index;
                }
                return -1;
            }
            if (item.Node.Parent != null) {
                int parentIndex = item.Node.Parent.RowIndex + 1;
                int parentTotalVisibleChildren = item.Node.Parent.TotalVisibleChildren;
                int index = container.BinarySearch(parentIndex, parentTotalVisibleChildren, item.Node, new RowComparer(this));
                
                if (index >= 0) {
                    item.Index = index;
                    return index;
                }
            }
            return -1;
        }
        /// <summary>
        /// The sorted case searches the whole list and stores the result in item.Index, a negative
        /// complement on a miss, which the fast path then rejects.
        /// </summary>
        public int Find(RowItem item, bool sorted)  {
            if (container.Count > item.Index && item.Index >= 0 && container[item.Index] == item) {
                return item.Index;
            }
            if (!sorted) {
                if (ReindexTo(item)) {
                    return item.Index;
                }
                return -1;
            }
            int index = container.BinarySearch(item.Node, new RowComparer(this));
            item.Index = index;
            return index;
        }
 
        public RowItem Find(int index) {
            if (index < 0 || index >= container.Count) {
                return null;
            }
            return (RowItem) container[index];
        }
 
        /// <summary>
        /// The search starts after parent's row; since the comparer never matches, the complement
        /// minus one is the last row in parent's subtree, which is then mapped to the direct child
        /// of parent containing it.
        /// </summary>
        public Node FindLastVisibleChild(Node parent)  {
            int parentIndex = parent.RowIndex + 1;
            int index = container.BinarySearch(parentIndex, container.Count - parentIndex, parent, new LastVisibleChildComparer(parent));
 
            index = ~index;
            index--;
 
            RowItem item = Find(index);
 
            if (item == null) {
                return null;
            }
 
            return GetClosestChild(parent, item.Node);
        }
 
        private static Node GetClosestChild(Node parent, Node child) {
            if (child == null) {
                return null;
            }
            if (child.Parent != parent) {
                return GetClosestChild(parent, child.Parent);
            }
            return child;
        }
 
        /// <summary>
        /// Stamps Index forward from the first unchecked row, advancing lastValidIndex with each,
        /// and stops at item; on a miss all rows are stamped and lastValidIndex is Count - 1.
        /// </summary>
        private bool ReindexTo(RowItem item)  {
            for (int i = lastValidIndex + 1; i < container.Count; i++)  {
                lastValidIndex = i;
                ((RowItem) container[i]).Index = i;
                if (item == container[i])  {
                    return true;
                }
            }
            return false;
        }
 
        /// <summary>
        /// With no visible children the new row goes right after the parent's row; otherwise a hit
        /// from the search over the child rows is returned as is, a miss as its complement.
        /// </summary>
        public int FindInsertionPosition(PrivateContext privateContext, Node node) {
            Node parentNode = node.Parent;
            
            int parentIndex = parentNode.RowIndex + 1;
            int parentTotalVisibleChildren = parentNode.TotalVisibleChildren;
            if (parentTotalVisibleChildren == 0) {
                return parentIndex;
            }
            int index = container.BinarySearch(parentIndex, parentTotalVisibleChildren, node, new RowComparer(this));
            if (index < 0) {
                index = ~index;
            }
            return index;
        }
 
        /// <summary>
        /// Refills the list from the tree and marks every Index unchecked, so lookups restamp
        /// lazily; no row event is raised.
        /// </summary>
        public void RebuildRows(Node root) {
            container.Clear();
            RebuildRowsRecursively(root);
            Interlocked.Increment(ref version);
            lastValidIndex = -1;
        }

        public void RebuildRowsRecursively(Node node)  {
            if (node.NodeContainer != null)  {
                foreach (Node child in node.NodeContainer)  {
                    if (child.Visible)  {
                        container.Add(child.RowItem);
                        RebuildRowsRecursively(child);
                    }
                }
            }
        }
 
        private EventHandler<AddRowEventArgs> rowsAdded;
 
        internal event EventHandler<AddRowEventArgs> RowsAdded {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                rowsAdded += value;
            }
 
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                rowsAdded -= value;
            }
        }
 
        private EventHandler<RemoveRowEventArgs> rowsRemoved;
 
        internal event EventHandler<RemoveRowEventArgs> RowsRemoved {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                rowsRemoved += value;
            }
 
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                rowsRemoved -= value;
            }
        }
    }
}
