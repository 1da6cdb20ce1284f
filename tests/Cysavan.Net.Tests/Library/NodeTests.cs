/*
 * Tests of the row tree under a GridContext, reaching the internal node behind a Row by reflection
 * on its private "node" field so that node methods such as FastCompare and SetAddDataRowFlag can
 * be called directly.
 */
namespace Cysavan.Net.Tests.Library
{
	using System.Linq;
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

			// Passes if Dispose returns without throwing while the root holds a row.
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

			// first is a child of this grid's root but other belongs to a second grid; with no
			// sort set, the comparison cannot place them and returns -2.
			var result = root.GetType().GetMethod("FastCompare").Invoke(root, new[] { Node(first), Node(other) });

			Assert.Equal(-2, result);
		}

		[Fact]
		public void ARowInsertedAfterATopDockedRowGoesAfterAllTheTopDockedRows()
		{
			var grid = new GridContext(GridContext.NewHeader("Ticker"));
			var a = grid.Rows.Add(new Stock { Name = "A" });
			var b = grid.Rows.Add(new Stock { Name = "B" });
			grid.Rows.Add(new Stock { Name = "C" });
			// With A and B docked to the top, index 1 lies inside the docked block.
			a.Dock = RowDockStyle.Top;
			b.Dock = RowDockStyle.Top;

			// D is placed after both docked rows and ahead of C, not at index 1.
			grid.Root.Insert(1, new Stock { Name = "D" });

			Assert.Equal(new[] { "A", "B", "D", "C" }, grid.Root.Children.Select(r => ((Stock)r.DataObject).Name));
		}

		[Fact]
		public void ARowMovedToTheTopStaysBelowTheTopDockedRows()
		{
			var grid = new GridContext(GridContext.NewHeader("Ticker"));
			var a = grid.Rows.Add(new Stock { Name = "A" });
			var b = grid.Rows.Add(new Stock { Name = "B" });
			var c = grid.Rows.Add(new Stock { Name = "C" });
			a.Dock = RowDockStyle.Top;
			b.Dock = RowDockStyle.Top;

			// Index 0 would put C above the docked rows, so it ends directly after them, which
			// here is where it already was.
			c.ChildIndex = 0;

			Assert.Equal(new[] { "A", "B", "C" }, grid.Root.Children.Select(r => ((Stock)r.DataObject).Name));
		}

		[Fact]
		public void AnAddDataRowTakesASecondChildAtTheEnd()
		{
			var grid = new GridContext(GridContext.NewHeader("Ticker"));
			var row = grid.Rows.Add(new Stock { Name = "A" });
			Node(row).GetType().GetMethod("SetAddDataRowFlag").Invoke(Node(row), null);
			row.Add(new Stock { Name = "B" });

			// With the flag set and B already a child, C is still appended after B.
			row.Add(new Stock { Name = "C" });

			Assert.Equal(new[] { "B", "C" }, row.Children.Select(r => ((Stock)r.DataObject).Name));
		}
	}
}
