/*
 * Simulates a trading blotter. A DispatcherTimer picks a random share from the "cac40" resource on
 * each tick and changes its bid side or ask side, and sometimes its state. The grid_RowUpdated
 * handler blinks the changed cell: red or green for bid and ask depending on the price direction,
 * and a neutral brush for the last price. Dispose stops the timer so that ticks stop changing the
 * shared data.
 */
namespace Cysavan.Wpf.Grid.Demo.Examples.Miscellaneous.Trading
{
	using System;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;
	using System.Windows.Threading;
	using Cysavan.Wpf.Controls;
	using Cysavan.Wpf.Grid.Demo.Internal;

	[Example("Miscellaneous", "Trading blotter", "Description_TradingDemo")]
	public partial class TradingDemo : UserControl, IDisposable
	{
		private readonly ShareCollection _shares;
		private readonly DispatcherTimer _timer = new DispatcherTimer();
		private readonly Random _random = new Random();
		private readonly Brush _greenBrush;
		private readonly Brush _redBrush;
		private readonly Brush _updateBrush;

		public TradingDemo()
		{
			this.InitializeComponent();

			// Get data source
			_shares = (ShareCollection)FindResource("cac40");

			// A 1 ms interval asks for ticks as often as the dispatcher can deliver them.
			_timer.Interval = TimeSpan.FromMilliseconds(1);
			_timer.Tick += new EventHandler(OnTick);
			_timer.Start();

			// Get brush for update animation
			_greenBrush = (Brush)FindResource("greenBrush");
			_redBrush = (Brush)FindResource("redBrush");
			_updateBrush = (Brush)FindResource("updateBrush");

			// Selected rows
			grid.Rows[5].Focused = true;
			grid.Rows[5].Selected = true;
			grid.Rows[6].Selected = true;
			grid.Rows[7].Selected = true;
			grid.Rows[8].Selected = true;
			grid.Rows[11].Selected = true;
			grid.Rows[12].Selected = true;
		}

		private void OnTick(object sender, EventArgs e)
		{
			// Update Bid\Bid qty or Ask\Ask qty
			var share = _shares[_random.Next(_shares.Count)];

			if (_random.Next() % 2 == 0)
			{
				// Bid is set below Last by 1/500 to 1/999 of Last (the upper bound of Next is
				// exclusive); for example, Last 100 with a draw of 800 gives 99.875.
				share.Bid = share.Last - share.Last * (1.0f / _random.Next(500, 1000));
				share.BidQty = _random.Next(1, 50);

				var dif = share.Last * (1.0f / _random.Next(500, 1000));
				dif = _random.Next() % 2 == 0 ? dif : -dif;
				// Last moves up or down by a step of the same size, but it is floored at half of
				// Open; with Open 40, Last never drops below 20 here.
				share.Last = Math.Max(share.Last + dif, share.Open / 2);

				share.LastQty = _random.Next(1, 50);
			}
			else
			{
				// Ask mirrors the bid case and lands above Last by the same kind of fraction.
				share.Ask = share.Last + share.Last * (1.0f / _random.Next(500, 1000));
				share.AskQty = _random.Next(1, 50);
			}

			// Update index state
			if (_random.Next() % 10 == 0)
			{
				// On about one tick in ten, a second random draw picks a share, which may be the
				// same one, and changes its state.
				share = _shares[_random.Next(_shares.Count)];

				var value = _random.Next(100);
				// Next(100) gives 0 to 99: values 6 to 99 give Ok, 3 to 5 give Active, and 0 to 2
				// give Closing.
				if (value > 5)
				{
					share.State = State.Ok;
				}
				else
				{
					share.State = (value > 2) ? State.Active : State.Closing;
				}
			}
		}

		/// <summary>
		/// Dispose resources.
		/// </summary>
		public void Dispose()
		{
			_timer.Stop();
		}

		private void grid_RowUpdated(object sender, GridControlRowUpdateEventArgs e)
		{
			// The null check covers a row whose DataObject is null; a non-Share object would
			// already throw at this cast.
			var share = (Share)e.Row.DataObject;
			if (e.DataField != null && share != null)
			{
				switch (e.DataField.Id)
				{
					case "Bid":
						// A bid above PrevBid blinks red; an equal or lower bid blinks green for 2
						// seconds.
						var bidColor = share.Bid > share.PrevBid ? _redBrush : _greenBrush;
						e.Row[e.DataField.Id].Blink(TimeSpan.FromMilliseconds(2000), bidColor);
						break;

					case "Ask":
						var askColor = share.Ask > share.PrevAsk ? _redBrush : _greenBrush;
						e.Row[e.DataField.Id].Blink(TimeSpan.FromMilliseconds(2000), askColor);
						break;

					case "Last":
						// Last blinks for 500 ms whatever its direction; updates to any other
						// field cause no blink.
						e.Row[e.DataField.Id].Blink(TimeSpan.FromMilliseconds(500), _updateBrush);
						break;
				}
			}
		}
	}
}
