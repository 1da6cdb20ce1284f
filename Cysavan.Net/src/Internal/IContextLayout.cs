using System.Drawing;

namespace Cysavan.Net.Internal
{
	/// <summary>
	/// Places the visible rows of a context: which row indexes are on screen, where each node is
	/// drawn and which node lies at a given height. The context tells it about rows shown, hidden,
	/// resized and swapped.
	/// </summary>
	internal interface IContextLayout
	{
		/// <summary>
		/// Index of the top visible row.
		/// </summary>
		int FirstVisibleIndex { get; }

		/// <summary>
		/// Index of the last row that is at least partly visible, -1 when none.
		/// </summary>
		int BottomVisibleIndex { get; }

		/// <summary>
		/// Index of the last row that is fully visible, -1 when none.
		/// </summary>
		int BottomFullyVisibleIndex { get; }

		/// <summary>
		/// Bounds of the layout area.
		/// </summary>
		Rectangle Bounds { get; }

		/// <summary>
		/// Grows on every rebuild, so cached row and cell bounds can tell they are stale.
		/// </summary>
		int Version { get; }

		/// <summary>
		/// Index of the last row of the page that starts at the given row.
		/// </summary>
		int ComputeLastPageIndex(int topIndex);

		/// <summary>
		/// Index of the first row of the page that ends at the given row.
		/// </summary>
		int ComputeFirstPageIndex(int bottomIndex);

		/// <summary>
		/// Bounds of the node, empty when it is not on screen.
		/// </summary>
		Rectangle GetBounds(Node node);

		void OnShowRow(Node node, int index);

		void OnHideNodes(int index, int count);

		void OnRowHeightChanged(Node node, int height, int newHeight);

		void OnUpdateSwapedRows(int index, int count, bool pixelUp, bool pixelDown);

		bool CanEnsureVisible();

		void EnsureVisible(Node node);

		/// <summary>
		/// Node drawn at the given vertical position, null when none.
		/// </summary>
		Node HitTest(int point);
	}
}
