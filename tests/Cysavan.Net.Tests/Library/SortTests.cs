/*
 * Tests multi-level sorting on a Ticker and Volume header, reading the resulting row order back
 * from the Ticker cells; directions are set on the columns and applied with SortChanged, and a
 * CustomSort receives the grid's own result to keep or change.
 */
namespace Cysavan.Net.Tests.Library
{
	using System.Linq;
	using Cysavan.Net.Ui;
	using Xunit;

	public class SortTests
	{
		private static string[] Tickers(GridContext grid) => grid.Rows.Select(row => (string)row["Ticker"].Value).ToArray();

		private static GridContext Grid(params (string Name, int Volume)[] stocks)
		{
			var grid = new GridContext(GridContext.NewHeader("Ticker", "Volume"));
			foreach (var (name, volume) in stocks)
				grid.Rows.Add(new Stock { Name = name, Volume = volume });
			return grid;
		}

		[Fact]
		public void LaterSortLevelsBreakTiesAndEmptyValuesGoFirst()
		{
			// Volume descending orders first, so the three volume-2 rows lead and A (volume 1) is
			// last; Ticker ascending then breaks the tie, with the null name ahead of B and C.
			var grid = Grid(("B", 2), ("A", 1), ("C", 2), (null, 2));
			var header = grid.Headers[0];

			header["Volume"].SortDirection = SortDirection.Descending;
			header["Ticker"].SortDirection = SortDirection.Ascending;
			grid.SortChanged();

			Assert.Equal(new[] { null, "B", "C", "A" }, Tickers(grid));
		}

		[Fact]
		public void AddedRowsTakeTheirSortedPlace()
		{
			var grid = Grid(("A", 1), ("C", 3));
			grid.Headers[0]["Volume"].SortDirection = SortDirection.Ascending;
			grid.SortChanged();

			// Rows added after sorting take their place by Volume rather than being appended, so B
			// with volume 2 lands between A and C.
			grid.Rows.Add(new Stock { Name = "D", Volume = 4 });
			grid.Rows.Add(new Stock { Name = "B", Volume = 2 });

			Assert.Equal(new[] { "A", "B", "C", "D" }, Tickers(grid));
		}

		[Fact]
		public void RemovedSortColumnNoLongerOrdersTheRows()
		{
			var grid = Grid(("A", 1), ("B", 2));
			var header = grid.Headers[0];
			header["Volume"].SortDirection = SortDirection.Descending;
			header["Ticker"].SortDirection = SortDirection.Ascending;
			grid.SortChanged();

			// Under Volume descending the order was B, A; with Volume removed, only Ticker
			// ascending remains, giving A, B.
			header.Remove(header["Volume"]);
			grid.SortChanged();

			Assert.Equal(new[] { "A", "B" }, Tickers(grid));
		}

		[Fact]
		public void CustomSortDecidesOverTheGridsComparison()
		{
			var grid = Grid(("A", 1), ("B", 2), ("C", 3));
			grid.Headers[0]["Ticker"].SortDirection = SortDirection.Ascending;

			grid.CustomSort = new Reversed();

			Assert.Equal(new[] { "C", "B", "A" }, Tickers(grid));
		}

		private sealed class Reversed : ICustomSort
		{
			/// <summary>
			/// Negating the grid's default result turns the Ticker ascending order into C, B, A.
			/// </summary>
			public int Compare(Row row1, Row row2, string fieldId, object value1, object value2, int defaultResult) => -defaultResult;
		}
	}
}
