/*
 * Orders two nodes by their precomputed sortCache arrays, comparing entries pairwise from the
 * first; the first unequal pair decides, and its result is negated when the matching SortInfo is
 * not Ascending.
 */
using System;
using System.Collections.Generic;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal {
	internal sealed class RowComparer: ISortComparer {
		
		public RowComparer() {
			
		}
		
		public int Compare(IList<SortInfo> sort, Node x, Node y) {
			ValueCache[] xcache = x.sortCache;
			ValueCache[] ycache = y.sortCache;
			// If either node has no cache, or the caches agree over their common length, the nodes
			// compare equal; a difference at a position with no SortInfo also gives 0. Example:
			// caches [a,5] and [a,7] with sort [Ascending, Descending]: at m=1 the result is
			// negative and is negated to positive, so x sorts after y.
			if (xcache != null && ycache != null) {
				for (int m = 0; m < xcache.Length  &&  m < ycache.Length; m++) {
					int rslt = xcache[m].CompareTo(ycache[m]);
					if (rslt != 0) {
						if (m < sort.Count) {
							if (SortDirection.Ascending.Equals(sort[m].SortDirection))
								return rslt;
							else
								return -rslt;
						}
						else
							return 0;
					}
				}
			}
			return 0;
		}
	}
}
