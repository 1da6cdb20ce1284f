/*
 * Compares two nodes under a list of sort entries and returns an int result.
 */
using System.Collections.Generic;
using Cysavan.Wpf.Controls;

namespace Cysavan.Wpf.Internal
{
    interface ISortComparer
    {
        int Compare(IList<SortInfo> sort, Node x, Node y);
    }
}
