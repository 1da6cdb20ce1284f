/*
 * Declares an empty internal class in the Cysavan.Net.Filters namespace, with warning 1591
 * suppressed around it.
 */
#pragma warning disable 1591

namespace Cysavan.Net.Filters
{
	internal class NamespaceDoc
	{
	}
}

#pragma warning restore 1591
