/*
 * Contract for ordering two nodes under a list of sort settings, returning an int.
 */
using System.Collections.Generic;

namespace Cysavan.Net.Internal
{
	internal interface ISortComparer
	{
		int Compare(IList<SortInfo> sort, Node x, Node y);
	}
}
