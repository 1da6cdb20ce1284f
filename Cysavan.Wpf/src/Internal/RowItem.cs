namespace Cysavan.Wpf.Internal
{
	/// <summary>
	/// The entry of a visible node in the row container; Index caches its last known position.
	/// </summary>
	internal sealed class RowItem
	{
		internal readonly Node Node;
		internal int Index = -1;

		public RowItem(Node node)
		{
			Node = node;
		}
	}
}
