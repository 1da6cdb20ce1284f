using System.Collections.Generic;
using System.Threading;

namespace Cysavan.Wpf.Internal
{
	/// <summary>
	/// The visible rows in display order. Each item remembers its last position; positions after
	/// a change are recomputed lazily, up to the item looked for.
	/// </summary>
	internal sealed class RowContainer
	{
		private readonly List<RowItem> _container = new List<RowItem>();
		private int _version;
		private int _lastValidIndex = -1;

		public int Count
		{
			get { return _container.Count; }
		}

		/// <summary>
		/// Changes on every insertion or removal, so enumerators can detect a modified container.
		/// </summary>
		public int Version
		{
			get { return Interlocked.CompareExchange(ref _version, 0, 0); }
		}

		public void Insert(int where, RowItem item)
		{
			Interlocked.Increment(ref _version);
			_container.Insert(where, item);
			if (_lastValidIndex >= where)
			{
				_lastValidIndex = where - 1;
			}
			item.Index = where;
		}

		public void Remove(int where, int count)
		{
			Interlocked.Increment(ref _version);
			if (_lastValidIndex >= where)
			{
				_lastValidIndex = where - 1;
			}
			_container.RemoveRange(where, count);
		}

		public void Clear()
		{
			Interlocked.Increment(ref _version);
			_container.Clear();
			_lastValidIndex = -1;
		}

		/// <summary>
		/// The item at a position, or null outside the container.
		/// </summary>
		public RowItem Find(int index)
		{
			return index >= 0 && index < _container.Count ? _container[index] : null;
		}

		/// <summary>
		/// The position of an item, or -1 when it is not in the container.
		/// </summary>
		public int Find(RowItem item)
		{
			if (item.Index >= 0 && item.Index < _container.Count && ReferenceEquals(_container[item.Index], item))
			{
				return item.Index;
			}

			for (var i = _lastValidIndex + 1; i < _container.Count; i++)
			{
				_lastValidIndex = i;
				_container[i].Index = i;
				if (ReferenceEquals(item, _container[i]))
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Where a node that becomes visible goes: right after the rows of its nearest visible
		/// previous sibling, or right after its parent when no previous sibling is visible.
		/// </summary>
		public int FindInsertionPosition(Node node)
		{
			var parent = node.Parent;
			var siblings = parent.NodeContainer;
			for (var i = siblings.Find(node) - 1; i >= 0; i--)
			{
				var sibling = siblings[i];
				if (sibling.RowItem != null)
				{
					return sibling.RowIndex + sibling.TotalVisibleChildren + 1;
				}
			}
			return parent.RowIndex + 1;
		}

		/// <summary>
		/// Refills the container from the visible nodes of the tree, in tree order.
		/// </summary>
		public void RebuildRows(Node root)
		{
			Interlocked.Increment(ref _version);
			_container.Clear();
			RebuildRowsRecursively(root);
			for (var i = 0; i < _container.Count; i++)
			{
				_container[i].Index = i;
			}
			_lastValidIndex = _container.Count - 1;
		}

		private void RebuildRowsRecursively(Node node)
		{
			if (node.NodeContainer != null)
			{
				foreach (Node child in node.NodeContainer)
				{
					if (child.RowItem != null)
					{
						_container.Add(child.RowItem);
						RebuildRowsRecursively(child);
					}
				}
			}
		}
	}
}
