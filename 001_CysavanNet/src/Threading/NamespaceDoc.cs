/*
 * An empty internal class with no members; nothing in it runs.
 */
using System.Runtime.CompilerServices;

namespace Cysavan.Net.Threading
{
	[CompilerGenerated]
	internal class NamespaceDoc
	{
	}
}
