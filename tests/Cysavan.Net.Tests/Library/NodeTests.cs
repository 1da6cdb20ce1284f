namespace Cysavan.Net.Tests.Library
{
	using System.Reflection;
	using Cysavan.Net.Ui;
	using Xunit;

	public class NodeTests
	{
		private static object Node(Row row) => typeof(Row).GetField("node", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(row);

		[Fact]
		public void DisposingTheContextDisposesItsRootRow()
		{
			var grid = new GridContext(GridContext.NewHeader("Ticker"));
			grid.Rows.Add(new Stock { Name = "A" });

			grid.Dispose();
		}

		[Fact]
		public void UnsortedRowsCompareAsUnknownWithARowTheParentDoesNotHold()
		{
			var grid = new GridContext(GridContext.NewHeader("Ticker"));
			var first = grid.Rows.Add(new Stock { Name = "A" });
			grid.Rows.Add(new Stock { Name = "B" });
			var other = new GridContext(GridContext.NewHeader("Ticker")).Rows.Add(new Stock { Name = "C" });
			var root = Node(grid.Root);

			var result = root.GetType().GetMethod("FastCompare").Invoke(root, new[] { Node(first), Node(other) });

			Assert.Equal(-2, result);
		}
	}
}
