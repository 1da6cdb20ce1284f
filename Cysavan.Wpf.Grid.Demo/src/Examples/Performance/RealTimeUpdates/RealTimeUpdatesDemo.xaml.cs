/*
 * Drives constant random row updates and measures their rate. A 1 ms DispatcherTimer applies a
 * batch of updates, sized from the slider, on each tick and counts them. Once more than a second
 * has passed, the count is shown as updates per second and then reset. Dispose stops the timer and
 * clears the shared collection.
 */
namespace Cysavan.Wpf.Grid.Demo.Examples.Performance.RealTimeUpdates
{
	using System;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Threading;
	using Cysavan.Wpf.Grid.Demo.Internal;

	[Example("Performance", "Realtime updates", "Description_RealTimeUpdatesDemo")]
	public partial class RealTimeUpdatesDemo : UserControl, IDisposable
	{
		private readonly DataObjectCollection _collection;
		private readonly Random _random = new Random();
		private readonly DispatcherTimer _timer = new DispatcherTimer();
		private long _updatesCount = 0;
		private DateTime _lastStatStamp = DateTime.UtcNow;

		/// <summary>
		/// Realtime updates.
		/// </summary>
		public RealTimeUpdatesDemo()
		{
			this.InitializeComponent();

			_collection = (DataObjectCollection)FindResource("collection");

			// Realtime updates
			_timer.Interval = TimeSpan.FromMilliseconds(1);
			_timer.Tick += new EventHandler(OnTick);
			_timer.Start();
		}

		public void Dispose()
		{
			_timer.Stop();
			if (_collection != null)
			{
				_collection.Clear();
			}
		}

		/// <summary>
		/// Timer used for decorative row updates.
		/// </summary>
		private void OnTick(object sender, EventArgs e)
		{
			// Update rows
			if (_collection != null && _collection.Count > 0)
			{
				// This is the number of updates for the current tick. The slider value is
				// truncated, so 2.7 gives 3*2+1 = 7, and a slider at 0 still gives 1.
				var updatesPerSecond = 3 * (int)this.slider.Value + 1;

				for (var i = 0; i < updatesPerSecond; i++)
				{
					var index = _random.Next(_collection.Count);
					_collection[index].RandomUpdate();
					_updatesCount++;
				}
			}

			// Update stats text
			var time = DateTime.UtcNow - _lastStatStamp;
			// The count covers a little more than one second, so the figure shown is an
			// approximate per-second rate.
			if (time > TimeSpan.FromSeconds(1))
			{
				this.labelUpdates.Text = string.Format("Updates: {0}/sec", _updatesCount);
				_updatesCount = 0;
				_lastStatStamp = DateTime.UtcNow;
			}
		}
	}
}
