using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Cysavan.Wpf.Controls;

namespace Cysavan.Wpf.Internal
{
	/// <summary>
	/// The children of a node, in display order. With a sort applied the order follows the sort;
	/// otherwise it is the order of insertion.
	/// </summary>
	internal sealed class NodeContainer : IEnumerable
	{
		private readonly List<Node> _container = new List<Node>();
		private int _version;
		private int _lastValidIndex = -1;

		public int Version
		{
			get { return Interlocked.CompareExchange(ref _version, 0, 0); }
		}

		public int Count
		{
			get { return _container.Count; }
		}

		/// <summary>
		/// Null past the end, so enumerators stop there.
		/// </summary>
		public Node this[int index]
		{
			get { return index >= 0 && index < _container.Count ? _container[index] : null; }
		}

		public IEnumerator GetEnumerator()
		{
			return _container.GetEnumerator();
		}

		public void Insert(int where, Node item)
		{
			Interlocked.Increment(ref _version);
			_container.Insert(where, item);
			if (_lastValidIndex >= where)
			{
				_lastValidIndex = where - 1;
			}
			item._index = where;
		}

		public void Remove(int where)
		{
			Interlocked.Increment(ref _version);
			if (_lastValidIndex >= where)
			{
				_lastValidIndex = where - 1;
			}
			_container.RemoveAt(where);
		}

		public void Clear()
		{
			Interlocked.Increment(ref _version);
			_container.Clear();
			_lastValidIndex = -1;
		}

		/// <summary>
		/// The position of a child, or -1 when it is not in this container.
		/// </summary>
		public int Find(Node item)
		{
			if (item._index >= 0 && item._index < _container.Count && _container[item._index] == item)
			{
				return item._index;
			}

			for (var i = _lastValidIndex + 1; i < _container.Count; i++)
			{
				_lastValidIndex = i;
				_container[i]._index = i;
				if (item == _container[i])
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Sorts the children; children that compare equal keep their order.
		/// </summary>
		public void Sort(IList<SortInfo> sort, ICustomSort customSort)
		{
			Interlocked.Increment(ref _version);
			for (var i = 0; i < _container.Count; i++)
			{
				_container[i]._index = i;
			}

			var comparer = new NodeComparer(sort, customSort);
			_container.Sort((x, y) =>
			{
				var result = comparer.Compare(x, y);
				return result != 0 ? result : x._index - y._index;
			});

			for (var i = 0; i < _container.Count; i++)
			{
				_container[i]._index = i;
			}
			_lastValidIndex = _container.Count - 1;
		}

		/// <summary>
		/// Where a node goes in the sorted children: after the children equal to it, or before
		/// them when the first sort level is descending.
		/// </summary>
		public int FindInsertionPosition(IList<SortInfo> sort, ICustomSort customSort, Node node)
		{
			var comparer = new NodeComparer(sort, customSort);
			var equal = sort.Count > 0 && SortDirection.Descending.Equals(sort[0].SortDirection) ? -1 : 1;
			int low = 0, high = _container.Count;
			while (low < high)
			{
				var middle = (low + high) / 2;
				var result = comparer.Compare(_container[middle], node);
				if (result == 0)
				{
					result = -equal;
				}
				if (result < 0)
				{
					low = middle + 1;
				}
				else
				{
					high = middle;
				}
			}
			return low;
		}

		/// <summary>
		/// Takes a child out and puts it back at its sorted position; returns the new position.
		/// </summary>
		public int MoveNodeToUpdatedPosition(IList<SortInfo> sort, ICustomSort customSort, Node node, int oldPosition)
		{
			Remove(oldPosition);
			var newPosition = FindInsertionPosition(sort, customSort, node);
			Insert(newPosition, node);
			return newPosition;
		}

		/// <summary>
		/// Compares children by their sort values; the add-new row always goes last.
		/// </summary>
		private sealed class NodeComparer : IComparer<Node>
		{
			private readonly ISortComparer _comparer;
			private readonly IList<SortInfo> _sort;

			public NodeComparer(IList<SortInfo> sort, ICustomSort customSort)
			{
				_comparer = new RowComparer(customSort);
				_sort = sort;
			}

			public int Compare(Node a, Node b)
			{
				if (a == b)
					return 0;
				if (a.IsAddDataRow != b.IsAddDataRow)
					return a.IsAddDataRow ? 1 : -1;
				return _comparer.Compare(_sort, a, b);
			}
		}
	}
}
