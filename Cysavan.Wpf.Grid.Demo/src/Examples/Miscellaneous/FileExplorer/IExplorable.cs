/*
 * Explorer item contract: a full name and whether it can expand.
 */
namespace Cysavan.Wpf.Grid.Demo.Examples.Miscellaneous.FileExplorer
{
	public interface IExplorable
	{
		string FullName { get; }
		bool Expandable { get; }
	}
}
