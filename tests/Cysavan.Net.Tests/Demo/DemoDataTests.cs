namespace Cysavan.Net.Tests.Demo
{
	using Cysavan.Net.Demo.Examples.Features.RealTimeGrouping;
	using Xunit;

	/// <summary>
	/// Rules of the demo's own data objects.
	/// </summary>
	public class DemoDataTests
	{
		/// <summary>
		/// Each last price is kept newest first, at most 40 of them (the sparkline), and Change is
		/// the move from the open in percent.
		/// </summary>
		[Fact]
		public void FeedKeepsFortyNewestPricesAndChangeFromOpen()
		{
			var feed = new InstrumentFeed("ACCOR", "FR0000120404", "AC", "Hotel", 22.96, 546, 20.0);
			for (int i = 1; i <= 45; i++)
			{
				feed.Last = i;
			}

			Assert.Equal(InstrumentFeed.MaxHistoryLength, feed.History.Count);
			Assert.Equal(45.0, feed.History[0]);
			Assert.Equal(6.0, feed.History[39]);
			Assert.Equal(125.0, feed.Change, 6);
		}
	}
}
