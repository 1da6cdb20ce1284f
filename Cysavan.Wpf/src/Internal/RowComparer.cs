/*
 * Orders two nodes by the values cached in their _sortCache arrays, where position i matches sort
 * key i. The first position that compares non-zero decides, and the result is negated for keys not
 * sorted ascending. An ICustomSort, when given, can replace the default result at each position.
 */
using System;
using System.Collections.Generic;
using Cysavan.Wpf.Controls;

namespace Cysavan.Wpf.Internal
{
	internal sealed class RowComparer : ISortComparer
	{
		private readonly ICustomSort _customSort;
		
		public RowComparer(ICustomSort customSort)
		{
			_customSort = customSort;
		}

		public int Compare(IList<SortInfo> sort, Node x, Node y)
		{
			var xValueCaches = x._sortCache;
			var yValueCaches = y._sortCache;

			// If either node has no cache, the nodes compare equal.
			if (xValueCaches != null && yValueCaches != null)
			{
				for (int i = 0; i < xValueCaches.Length && i < yValueCaches.Length; i++)
				{
					int compareResult = xValueCaches[i].CompareTo(yValueCaches[i]);

					// The custom comparer receives both rows, the key id, the raw cached values
					// and the default result, and its return value is used instead.
					if (_customSort != null && i < sort.Count)
					{
						compareResult = _customSort.Compare(
							x.Row, 
							y.Row, 
							sort[i].Id,
							xValueCaches[i]._value,
							yValueCaches[i]._value,
							compareResult);
					}

					if (compareResult != 0)
					{
						// With keys [A ascending, B descending] and caches that tie on A but
						// compare 1 on B, the result is -1. A difference at a position beyond the
						// sort list counts as equal.
						if (i < sort.Count)
						{
							if (SortDirection.Ascending.Equals(sort[i].SortDirection))
								return compareResult;
							return -compareResult;
						}

						return 0;
					}
				}
			}

			return 0;
		}
	}
}
