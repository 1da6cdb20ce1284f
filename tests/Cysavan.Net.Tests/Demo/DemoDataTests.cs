namespace Cysavan.Net.Tests.Demo
{
	using Cysavan.Net.Demo.Examples.DataBinding.ConditionalDataBinding;
	using Cysavan.Net.Demo.Examples.Features.RealTimeGrouping;
	using Xunit;

	/// <summary>
	/// Rules of the demo's own data objects.
	/// </summary>
	public class DemoDataTests
	{
		/// <summary>
		/// A basket reads Active while any of its orders is active; its editor's "Start all" /
		/// "Stop all" caption follows this.
		/// </summary>
		[Fact]
		public void BasketIsActiveWhileAnyOrderIsActive()
		{
			var basket = new Basket("Basket #1");
			var first = new Order("Order #1", Way.Buy, 100, 10, "Product #1", basket);
			var second = new Order("Order #2", Way.Sell, 100, 10, "Product #2", basket);
			basket.AddOrder(first);
			basket.AddOrder(second);
			Assert.Equal(Status.Inactive, basket.Status);

			second.Status = Status.Active;
			Assert.Equal(Status.Active, basket.Status);
			Assert.Equal(2, basket.Orders.Count);
		}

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
