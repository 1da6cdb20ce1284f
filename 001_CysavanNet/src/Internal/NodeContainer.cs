/*
 * Keeps the child nodes of one parent in an ArrayList and tracks which of them still know their
 * own position. Each node carries an Index. Entries 0 through lastValidIndex are known to hold
 * their true position, and every change to the list cuts that prefix back. Find, FastCompare and
 * ReindexTo then rewrite the stale Index values lazily, scanning forward from the prefix. The
 * nested comparers order nodes in this order: add-data row, docking state, sort columns, then
 * position under a shared parent. BinarySearch uses them to locate a node or its insertion point,
 * and version changes on each mutation so holders of positions can tell they are stale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Cysavan.Net.Threading;
using Cysavan.Net.Ui;
using Cysavan.Net.Exceptions;

namespace Cysavan.Net.Internal
{
	#region -- NodeContainer --

	internal sealed class NodeContainer : IEnumerable
	{
		#region -- Атрибуты --

		// для отслеживания изменений
		private int version;

		// собственно наш контейнер с нодами
		private readonly ArrayList container = new ArrayList();

		// индекс последней правильной ноды
		private int lastValidIndex = -1;

		#endregion

		#region -- Свойства --

		/// <summary>
		/// CompareExchange with 0 and 0 never changes the field but returns its current value
		/// atomically.
		/// </summary>
		public int Version { get { return Interlocked.CompareExchange(ref version, 0, 0); } }

		public int Count { get { return container.Count; } }

		#region -- Индексатор --

		public Node this[int index] {
						get {
							// Indexes past the end yield null instead of an exception.
							if (index >= container.Count)
							{
								return null;
							}
							else
							{
								return (Node)container[index];
							}
						}
					}

		#endregion

		#endregion

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			return container.GetEnumerator();
		}

		#endregion

		#region -- Public Methods --

		#region -- Вставка --

		public void Insert(int where, Node item, bool sort)
		{
			Interlocked.Increment(ref version);
			container.Insert(where, item);
			// An unsorted insert at or just after the valid prefix keeps everything up to the new
			// item valid. For example, with lastValidIndex 4, inserting at 5 makes it 5, and
			// inserting at 2 makes it 2 because the items after 2 have shifted.
			if (!sort && where - lastValidIndex <= 1)
			{
				lastValidIndex = where;
			}
			else if (lastValidIndex >= where)
			{
				lastValidIndex = where - 1;
			}
			item.Index = where;
		}

		#endregion

		public void Remove(int where)
		{
			Interlocked.Increment(ref version);
			// Entries from the removed slot onward shift down by one, so the prefix ends just
			// before it.
			if (lastValidIndex >= where)
			{
				lastValidIndex = where - 1;
			}
			container.RemoveAt(where);
			// Shrinks storage once it is less than a quarter used; for example, Count 3 and
			// Capacity 16 gives Capacity 6.
			if (container.Count * 4 < container.Capacity) container.Capacity = container.Count * 2;
		}

		public void SwapRows(int where, int range1, int range2, bool forward)
		{
			Interlocked.Increment(ref version);
			// The prefix is cut only when Helper.SwapRows reports that it moved rows: before where
			// when moving forward, and before where - range2 otherwise.
			if (Helper.SwapRows(container, where, range1, range2, forward))
			{
				if (forward)
				{
					lastValidIndex = lastValidIndex < where ? lastValidIndex : where - 1;
				}
				else
				{
					int indexOfUnvalidNode = where - range2;
					lastValidIndex = lastValidIndex < indexOfUnvalidNode ? lastValidIndex : indexOfUnvalidNode - 1;
				}
			}
		}

		public void Clear()
		{
			Interlocked.Increment(ref version);
			container.Clear();
			// After Clear the capacity is reset to a small fixed size, and no entry is valid.
			container.Capacity = 4;
			lastValidIndex = -1;
		}

		public void Sort(IList<SortInfo> sort)
		{
			container.Sort(new NodeComparer(sort));
			// Sorting can move any entry, so no Index is trusted afterwards.
			lastValidIndex = -1;
			// важно! обновить версию после того, как отсортировался список
			// иначе после сортировки списка позиция ноды старудет
			version++;
		}

		#endregion

		public int Find(Node item)
		{
			// The fast path applies when the node still sits at its recorded Index; otherwise
			// ReindexTo scans for it, and -1 means the node is not in this container.
			if (container.Count > item.Index && container[item.Index] == item) return item.Index;

			if (ReindexTo(item)) return item.Index;

			return -1;
		}

		/// <summary>
		/// Returns -1, 0 or 1 for the relative order of x and y, or -2 when y cannot be located; x
		/// is resolved with Find, so a missing x counts as position -1.
		/// </summary>
		public int FastCompare(Node x, Node y)
		{
			int xIndex = Find(x);
			int yIndex = y.Index;
			if (container.Count > yIndex && container[yIndex] == y)
			{
				int result = xIndex - yIndex;
				if (result != 0) return result >= 0 ? 1 : -1;
				return 0;
			}

			// The fast check failed, so y's Index is stale; ReindexTo rewrites it if y is found
			// further on.
			if (ReindexTo(y))
			{
				if (yIndex != y.Index)
				{
					int result = xIndex - y.Index;
					if (result != 0) return result >= 0 ? 1 : -1;
					return 0;
				}
				return -2;
			}
			return -2;
		}

		public bool ReindexTo(Node item)
		{
			// The recorded Index is trusted here only if it also lies inside the valid prefix.
			if (container.Count > item.Index && container[item.Index] == item && item.Index <= lastValidIndex) return true;

			// Rewrites Index for every entry after the prefix up to the target. For example, with
			// lastValidIndex 2 and the item at 5, positions 3, 4 and 5 are rewritten. If the item
			// is absent, the whole tail is rewritten and false is returned.
			for (int i = lastValidIndex + 1; i < container.Count; i ++)
			{
				// The prefix grows during the scan only when the searched item has no sortCache.
				if (item.sortCache == null) lastValidIndex = i;

				((Node)container[i]).Index = i;
				if (item == container[i]) return true;
			}
			return false;
		}

		/// <summary>
		/// Wraps NodeComparer but never reports equality. Ties, including a node against itself,
		/// give 1 when the first sort is not descending, and -1 when it is descending or the list
		/// is empty.
		/// </summary>
		public sealed class NodeSortableComparer : IComparer
		{
			private readonly NodeComparer comparer;
			private readonly IList<SortInfo> sort;

			public NodeSortableComparer (IList<SortInfo> sort)
			{
				this.comparer = new NodeComparer(sort);
				this.sort = sort;
			}

			public int Compare(object x, object y)
			{
				int result = comparer.Compare(x, y);
				
				if (result != 0)
				{
					return result;
				}
				else
				{
					if(sort.Count > 0)
					{
						// Because this never returns 0, BinarySearch with this comparer always
						// misses and yields the complement of an insertion point.
						return !SortDirection.Descending.Equals(sort[0].SortDirection) ? 1 : -1;
					}
					
					return -1;
				}
			}
		}
		
		#region -- Внутренний класс NodesSortComparer --

		/// <summary>
		/// Класс сравнения веток в дереве для сортировки
		/// </summary>
		
		public sealed class NodeComparer : IComparer
		{
			#region -- Атрибуты --

			/// <summary>
			/// Основной компаратор - сравнивает только по колонкам
			/// если при сравнении колонок возвращает 0, то дополнительно
			/// сравнивает по местоположению ноды - это нужно для 
			/// избежани неоднозначности при сортировке/сравнении строк
			/// </summary>
			private readonly IList<SortInfo> sort;

			#endregion

			#region -- Конструктор --

			public NodeComparer(IList<SortInfo> sort)
			{
				// The sort list must be non-null and hold at least one entry.
				if (sort == null) throw new ArgumentNullException(BabelEncrypt.DecryptString("FqAacdf", 59397));
				if (sort.Count == 0) throw new ArgumentException(BabelEncrypt.DecryptString("EsjguljsdwhuahahENpdqfqqkdppshdnqc", 60175));

				this.sort = sort;
			}

			#endregion

			/// <summary>
			/// One RowComparer is shared by every NodeComparer instance.
			/// </summary>
			private static readonly ISortComparer comparer = new RowComparer();
			
			#region -- Public Methods --

			public int Compare(object x, object y)
			{
				if (x == y)
				{
					return 0;
				}

				Node nodeX = (Node)x;
				Node nodeY = (Node)y;
				
				//специальное добавляющая строка не в отсортированном положении
				//должна быть последней
				if(nodeX.IsAddDataRow && !nodeY.IsAddDataRow)
				{
					return 1;
				}
				
				if(nodeY.IsAddDataRow && !nodeX.IsAddDataRow)
				{
					return -1;
				}

				Node.DockingState xState = nodeX.DockState;
				Node.DockingState yState = nodeY.DockState;

				// Nodes that are undocking are ordered as if still docked in the same direction.
				xState = xState == Node.DockingState.UndockingUp ? Node.DockingState.DockedUp : xState;
				xState = xState == Node.DockingState.UndockingDown ? Node.DockingState.DockedDown : xState;

				yState = yState == Node.DockingState.UndockingUp ? Node.DockingState.DockedUp : yState;
				yState = yState == Node.DockingState.UndockingDown ? Node.DockingState.DockedDown : yState;


				bool nodeXIsDocked = xState == Node.DockingState.DockedUp || xState == Node.DockingState.DockedDown;
				bool nodeYIsDocked = yState == Node.DockingState.DockedUp || yState == Node.DockingState.DockedDown;

				if(!nodeXIsDocked && !nodeYIsDocked)
				{
					for(int i = 0; i < sort.Count; i++)
					{
						// RowComparer receives the whole sort list, and the first nonzero result
						// decides.
						int dataRes = comparer.Compare(sort, nodeX, nodeY);

						if (dataRes != 0)
						{
							return dataRes;
						}
					}
				}
				else
				{
					// DockedDown checks come first, so DockedDown sorts after everything else,
					// including DockedUp. DockedUp sorts before non-DockedUp nodes, and two nodes
					// in the same docked state fall through to position.
					if (xState == Node.DockingState.DockedDown && yState != Node.DockingState.DockedDown) return (1);
					if (xState != Node.DockingState.DockedDown && yState == Node.DockingState.DockedDown) return (-1);
					if (xState == Node.DockingState.DockedUp && yState != Node.DockingState.DockedUp) return (-1);
					if (xState != Node.DockingState.DockedUp && yState == Node.DockingState.DockedUp) return (1);
				}
								
				//если сортировка не определила порядок, то 
				//сравиниваем по порядку расположения нод в контейнере дочерних нод
				//у их общего родителя
				if(nodeX.Parent == nodeY.Parent)
				{
					NodeContainer container = nodeX.Parent.NodeContainer;
					
					// A position is trusted only if the container really holds the node there;
					// cachedChildIndex is tried first, then Index.
					int indexX = nodeX.cachedChildIndex >= 0 && nodeX.cachedChildIndex < container.Count && container[nodeX.cachedChildIndex] == nodeX
					             ? nodeX.cachedChildIndex
					             : -1;
					indexX = indexX >= 0 ? indexX : nodeX.Index >= 0 && nodeX.Index < container.Count && container[nodeX.Index] == nodeX ? nodeX.Index : -1;

					int indexY = nodeY.cachedChildIndex >= 0 && nodeY.cachedChildIndex < container.Count && container[nodeY.cachedChildIndex] == nodeY
					             ? nodeY.cachedChildIndex
					             : -1;
					indexY = indexY >= 0 ? indexY : nodeY.Index >= 0 && nodeY.Index < container.Count && container[nodeY.Index] == nodeY ? nodeY.Index: -1;

					if(indexX >= 0 && indexY >= 0)
					{
						// This result is the raw difference of positions, not reduced to -1 or 1.
						return indexX - indexY;
					}
					
					// This slow path refreshes cachedChildIndex while scanning, and whichever node
					// appears first is the smaller.
					for(int i = 0; i < container.Count; i ++)
					{
						Node node = container[i];
						node.cachedChildIndex = i;
						if (node == nodeX) return (-1);
						if (node == nodeY) return (1);
					}
				}

				return 0;
			}

			#endregion
		}

		#endregion

		public int FindIndexInSortedContainer(IList<SortInfo> sort, Node node)
		{
			// The container must already be ordered by the same sort; a hit returns the node's
			// position and a miss returns -1.
			int index = container.BinarySearch(node, new NodeComparer(sort));
			if(index >= 0) return index;
			
			return -1;
		}
		
		public int FindInsertionPosition(IList<SortInfo> sort, Node node)
		{
			int index = container.BinarySearch(node, new NodeSortableComparer(sort));
			if (index < 0)
				index = ~index;
			
			return index;
		}

		public void MoveNodeToNewPosition(Node node, int oldPosition, int newPosition)
		{
			Interlocked.Increment(ref version);
			
			if (oldPosition != newPosition) {
				// Everything before the lower of the two positions is untouched. For example,
				// moving from 7 to 3 caps lastValidIndex at 2.
				int validRangeEnd = oldPosition < newPosition ? oldPosition : newPosition;
				validRangeEnd--;
				lastValidIndex = lastValidIndex < validRangeEnd ? lastValidIndex : validRangeEnd;
			}
			
			Helper.DisplaceRow(container, oldPosition, newPosition);
			
			return;
		}

		public int MoveNodeToUpdatedPosition(IList<SortInfo> sort, Node node, int oldPosition)
		{
			Interlocked.Increment(ref version);
			
			NodeComparer comparer = new NodeComparer(sort);
			
			// Helper.SingleNodeSort moves the node at oldPosition to its sorted place and returns
			// that place; the prefix is then cut as in MoveNodeToNewPosition.
			int newPosition = Helper.SingleNodeSort(container, oldPosition, comparer);

			if (oldPosition != newPosition) {
				int validRangeEnd = oldPosition < newPosition ? oldPosition : newPosition;
				validRangeEnd--;
				lastValidIndex = lastValidIndex < validRangeEnd ? lastValidIndex : validRangeEnd;
			}
			
			return newPosition;
		}
		
		/// <summary>
		/// Сравнивает дочерние ветви текущей ноды
		/// </summary>
		/// <param name="x">первая нода</param>
		/// <param name="y">вторая нода</param>
		/// <param name="comparer">сравнение использующееся для сравнения дочерних веток текущей ноды</param>
		/// <returns>integer</returns>
		public int Compare(Node x, Node y, IComparer comparer)
		{
			int xIndex = Helper.FindIndexInSortedArray(container, x, comparer);
			int yIndex = Helper.FindIndexInSortedArray(container, y, comparer);
			// Gives the raw difference of the two positions found by
			// Helper.FindIndexInSortedArray, not a sign.
			return xIndex - yIndex;
		}

		public static bool Validate(NodeContainer container)
		{
			// Checks that the entries below lastValidIndex hold their own position in Index.
			for (int i = 0; i < container.Count && i < container.lastValidIndex; i ++)
			{
				if (container[i].Index != i) return false;
			}
			return true;
		}
	}

	#endregion
}
