using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal {
	internal sealed class RowContainer {
		private readonly ArrayList container = new ArrayList();
		private int version;
		private int lastValidIndex = -1;

		public RowContainer() {}

		public int Count { get { return container.Count; } }
		public int Version { get { return Interlocked.Exchange(ref version, version); } }

		public void Insert(int where, RowItem item, bool sort) {
			Interlocked.Increment(ref version);
			container.Insert(where, item);
			if(!sort && where - lastValidIndex <= 1) {
				lastValidIndex = where;
			}
			else if(lastValidIndex >= where) {
				lastValidIndex = where - 1;
			}
			item.Index = where;
			if(RowsAdded != null) {
				RowsAdded(this, new AddRowEventArgs(item));
			}
		}

		public void Remove(int where) {
			Interlocked.Increment(ref version);
			// Realtime index safety.
			if(lastValidIndex >= where) {
				lastValidIndex = where - 1;
			}
			RowItem removed = (RowItem)container[where];
			container.RemoveAt(where);
			if(container.Count * 4 < container.Capacity) {
				container.Capacity = container.Count * 2;
			}
			if(removed.Node != null && removed.Node.Selected) {
				removed.Node.UpdateSelection();
			}
			if(RowsRemoved != null) {
				RowsRemoved(this, new RemoveRowEventArgs(where, 1, removed.Node, null));
			}
		}

		public void Remove(int where, int count) {
			Interlocked.Increment(ref version);
			// Realtime index safety.
			if(lastValidIndex >= where) {
				lastValidIndex = where - 1;
			}
			IList<Node> removedRange = new List<Node>();
			for(int i = 0; i < count; i++) {
				removedRange.Add(((RowItem)container[where + i]).Node);
			}
			container.RemoveRange(where, count);
			if(container.Count * 4 < container.Capacity) {
				container.Capacity = container.Count * 2;
			}
			foreach(Node removed in removedRange) {
				if(removed.Selected) {
					removed.UpdateSelection();
				}
			}
			if(RowsRemoved != null) {
				RowsRemoved(this, new RemoveRowEventArgs(where, count, null, removedRange));
			}
		}

		public void SwapItems(int where, int range1, int range2, bool forward) {
			Interlocked.Increment(ref version);
			// Realtime index safety.
			if(Helper.SwapRows(container, where, range1, range2, forward)) {
				if(forward) {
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
			// Keep references for rows cleanup.
			IList<Node> removedRange = new List<Node>();
			foreach(RowItem item in container) {
				removedRange.Add(item.Node);
			}
			container.Clear();
			container.Capacity = 4;
			// Realtime index safety.
			lastValidIndex = -1;
			if(RowsRemoved != null) {
				RowsRemoved(this, new RemoveRowEventArgs(0, count, null, removedRange));
			}
		}

		public int MoveRowToUpdatedPosition(int oldRow, Node node, PrivateContext headerCollection, int direction, out int topIndex, out int count) {
			Interlocked.Increment(ref version);
			int nodeCount = node.TotalVisibleChildren + 1;
			int newIndex = 0;
			if(direction > 0) {
				// Find top after moved export.
				newIndex = container.BinarySearch(0, oldRow, null, new DisplacedRowComparer(node, headerCollection, direction));
				if(newIndex >= 0) {
					throw new ArithmeticException();
				}
				newIndex = ~newIndex;
				// Move down items.
				int range = oldRow - newIndex;
				Helper.SwapRows(container, oldRow, nodeCount, range, false);
			}
			else if(direction < 0) {
				// Find index after moved export.
				newIndex = container.BinarySearch(oldRow + nodeCount, container.Count - (oldRow + nodeCount), null, new DisplacedRowComparer(node, headerCollection, direction));
				if(newIndex >= 0) {
					throw new ArithmeticException();
				}
				newIndex = ~newIndex;
				newIndex--;      // We setup top export index - we need to correct it.
				// Move up items. 
				int range = newIndex - (oldRow + nodeCount - 1);
				Helper.SwapRows(container, oldRow, nodeCount, range, true);
			}
			// Realtime index safety.
			int validIndex = oldRow < newIndex ? oldRow : newIndex;
			validIndex -= 1;
			lastValidIndex = lastValidIndex < validIndex ? lastValidIndex : validIndex;
			if(newIndex < oldRow) {
				topIndex = newIndex;
				count = oldRow - newIndex + nodeCount;
			}
			else {
				topIndex = oldRow;
				count = newIndex - oldRow + 1;
			}
			return newIndex;
		}

		private class DisplacedRowComparer:IComparer {
			private readonly IComparer _comparer;
			private readonly int _direction;
			private readonly PrivateContext _headerCollection;
			private readonly Node _node;
			private readonly ICustomSort _customSort;

			public DisplacedRowComparer(Node node, PrivateContext context, int direction) {
				IList<SortInfo> sortInfo = context.GetSort(node);
				_customSort = context.CustomSort;
				_comparer = new NodeContainer.NodeRowComparer(sortInfo, _customSort);
				_direction = direction;
				_node = node;
				_headerCollection = context;
			}

			public int Compare(Object x, Object y) {
				RowItem rowNode = (RowItem)x;
				Node node1 = rowNode.Node;
				Node node2 = _node;
				if (node1.Equals(node2))
					// Compare identical nodes 
					return _direction;
				int result = Helper.SelectNode(ref node1, ref node2);
				if (result == 0) {
					if (node1.Equals(node2))
						return _direction;
					if (node1.Parent != null) {
						IComparer comparer = _comparer;
						if (!ReferenceEquals(node2, _node)) {
							IList<SortInfo> sortInfo = _headerCollection.GetSort(node2);
							if (sortInfo == null) {
								return node1.RowIndex < node2.RowIndex ? -1 : +1;
							}
							comparer = new NodeContainer.NodeRowComparer(sortInfo, _customSort);
						}
						result = node1.Parent.NodeContainer.Compare(node1, node2, comparer);
					}
					else {
						throw new ArithmeticException();
					}
				}
				return result;
			}
		}

		public int Find(RowItem item, PrivateContext context) {
			if(container.Count > item.Index && item.Index >= 0 && ReferenceEquals(container[item.Index], item)) {
				return item.Index;
			}
			if(container.Count > item.Node._index && item.Node._index >= 0 && ReferenceEquals(container[item.Node._index], item)) {
				item.Index = item.Node._index;
				return item.Index;
			}
			if(container.Count > item.Node._cachedChildIndex && item.Node._cachedChildIndex >= 0 && ReferenceEquals(container[item.Node._cachedChildIndex], item)) {
				item.Index = item.Node._cachedChildIndex;
				return item.Index;
			}
			if(context == null || !context.HasSort) {
				// Default search - very bad in some scenarios.
				// Typical grid feed (allways sort) will never get there.
				if(ReindexTo(item)) {
					return item.Index;
				}
				return -1;
			}
			// Search in parent range.
			if(item.Node.Parent != null) {
				int start = item.Node.Parent.RowIndex + 1;
				int count = item.Node.Parent.TotalVisibleChildren;
				int key = container.BinarySearch(start, count, item.Node, new RowComparer(this));
				if(key >= 0) {
					item.Index = key;
					return key;
				}
			}
			return -1;
		}

		public int Find(RowItem item, bool sorted) {
			if(container.Count > item.Index && item.Index >= 0 && ReferenceEquals(container[item.Index], item)) {
				return item.Index;
			}
			if(!sorted) {
				if(ReindexTo(item)) {
					return item.Index;
				}
				return -1;
			}
			int index = container.BinarySearch(item.Node, new RowComparer(this));
			item.Index = index;
			return index;
		}

		public RowItem Find(int index) {
			RowItem result = index >= 0 && index < container.Count ? (RowItem)container[index] : null;
			if(result != null) {
				NodeContainer collection = (result.Node != null && result.Node.Parent != null) ? result.Node.Parent.NodeContainer : null;
				if(collection != null && index >= 0 && index < collection.Count && ReferenceEquals(collection[index], result.Node)) {
					result.Node._cachedChildIndex = index;
					result.Node._index = index;
				}
			}
			return result;
		}

		public Node FindLastVisibleChild(Node parent) {
			int insertIndex = parent.RowIndex + 1;
			int offset = container.BinarySearch(insertIndex, container.Count - insertIndex, parent, new LastVisibleChildComparer(parent));
			offset = ~offset;
			offset--;
			RowItem item = Find(offset);
			if(item == null) {
				return null;
			}
			return GetClosestChild(parent, item.Node);
		}

		private static Node GetClosestChild(Node parent, Node child) {
			if(child == null) {
				return null;
			}
			if(!ReferenceEquals(child.Parent, parent)) {
				return GetClosestChild(parent, child.Parent);
			}
			return child;
		}

		private sealed class LastVisibleChildComparer:IComparer {
			private readonly Node parent;

			public LastVisibleChildComparer(Node parent) {
				this.parent = parent;
			}

			public int Compare(Object x, Object y) {
				RowItem item = (RowItem)x;
				if(!HasRoot(item.Node)) {
					return 1;
				}
				return -1;
			}

			private bool HasRoot(Node child) {
				if(child == null) {
					return false;
				}
				if(ReferenceEquals(child, parent) || ReferenceEquals(child.Parent, parent)) {
					return true;
				}
				return HasRoot(child.Parent);
			}
		}

		internal void ReindexAll() {
			lastValidIndex = -1;
			for(int i = 0; i < container.Count; i++) {
				lastValidIndex = i;
				((RowItem)container[i]).Index = i;
			}
		}

		private bool ReindexTo(RowItem item) {
			for(int i = lastValidIndex + 1; i < container.Count; i++) {
				lastValidIndex = i;
				((RowItem)container[i]).Index = i;
				if(ReferenceEquals(item, container[i])) {
					return true;
				}
			}
			return false;
		}

		private class RowComparer:IComparer {
			private readonly RowContainer owner;

			public RowComparer(RowContainer owner) {
				this.owner = owner;
			}

			public int Compare(Object x, Object y) {
				Node rowItemNode = ((RowItem)x).Node;
				Node yNode = (Node)y;
				int result = Helper.SelectNode(ref rowItemNode, ref yNode);
				if(result == 0) {
					int xIndex = rowItemNode.RowItem.Index, yIndex = yNode.RowItem != null ? yNode.RowItem.Index : -1;
					if(xIndex >= 0 && yIndex >= 0 &&
					   xIndex < owner.container.Count && yIndex < owner.container.Count &&
					   ReferenceEquals(owner.container[xIndex], rowItemNode.RowItem) &&
					   ReferenceEquals(owner.container[yIndex], yNode.RowItem)) {
						result = xIndex - yIndex;
					}
					else {
						result = rowItemNode.Parent.FastCompare(rowItemNode, yNode);
					}
				}
				return result;
			}
		}

		public int FindInsertionPosition(PrivateContext privateContext, Node node) {
			Node parent = node.Parent;
			int start = parent.RowIndex + 1;
			int count = parent.TotalVisibleChildren;
			if(count == 0) {
				return start;
			}
			int result = container.BinarySearch(start, count, node, new RowComparer(this));
			if(result < 0) {
				result = ~result;
			}
			return result;
		}

		public void RebuildRows(Node root) {
			container.Clear();
			RebuildRowsRecursively(root);
			Interlocked.Increment(ref version);
			lastValidIndex = -1;
		}

		public void RebuildRowsRecursively(Node node) {
			if(node.NodeContainer != null)
				foreach(Node child in node.NodeContainer){
					if(child.Visible) {
						container.Add(child.RowItem);
						RebuildRowsRecursively(child);
					}
				}
		}

		internal event EventHandler<AddRowEventArgs> RowsAdded;
		internal event EventHandler<RemoveRowEventArgs> RowsRemoved;
	}
}
