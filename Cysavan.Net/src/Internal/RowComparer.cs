/*
 * Compares two nodes element by element through their precomputed _sortCache arrays, and the first
 * non-zero result decides. That result is negated for a descending SortInfo, and a custom sort can
 * replace each result.
 */
using System.Collections.Generic;
using System;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal {
internal sealed class RowComparer : ISortComparer {
  private ICustomSort _customSort;

  public RowComparer(ICustomSort customSort) {
    _customSort = customSort;
  }
  #region ISortComparer Members

  public Int32 Compare(IList<SortInfo> sort, Node x, Node y) {
    var cx = x._sortCache;
    var cy = y._sortCache;
    // If either cache is missing, or no element differs within the shorter one, the nodes tie.
    if (cx != null && cy != null) {
      for (Int32 i = 0; i < cx.Length && i < cy.Length; i++) {
        var diff = cx[i].CompareTo(cy[i]);
        if (_customSort != null && i < sort.Count) {
          diff = _customSort.Compare(x.Row, y.Row, sort[i].Id, cx[i].value, cy[i].value, diff);
        }
        if (diff != 0) {
          if (i < sort.Count) {
            if (SortDirection.Ascending.Equals(sort[i].SortDirection)) {
              return +diff;
            } else {
              return -diff;
            }
          } else {
            // A difference past the last SortInfo still counts as a tie.
            return 0;
          }
        }
      }
    }
    return 0;
  }

  #endregion
}
}
