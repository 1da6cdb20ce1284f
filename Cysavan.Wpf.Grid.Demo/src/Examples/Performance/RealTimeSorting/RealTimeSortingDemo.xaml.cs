/*
 * Shows sorting and filtering while the data changes all the time. The constructor sets sort
 * directions on three columns, installs IsFiltered as the grid filter and starts a 1 ms timer.
 * Each tick applies a number of random row updates in proportion to the elapsed time and
 * UpdatesCount, then shows the row count. Changing MinValue, MaxValue or either checkbox re-runs
 * the filter through UpdateFilter. Dispose stops the timer and clears the shared collection.
 */
namespace Cysavan.Wpf.Grid.Demo.Examples.Performance.RealTimeSorting
{
	using System;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Threading;
	using Cysavan.Wpf.Controls;
	using Cysavan.Wpf.Grid.Demo.Internal;
	using Cysavan.Wpf.Utils;

	[Example("Performance", "Realtime sorting and filtering", "Description_RealTimeSortingDemo")]
	public partial class RealTimeSortingDemo : UserControl, IDisposable
	{
		private readonly DataObjectCollection _collection;
		private readonly DispatcherTimer _timer = new DispatcherTimer();
		private readonly Random _random = new Random();
		/// <summary>
		/// This starts at construction time, so the first tick sees only the time since the timer
		/// was started.
		/// </summary>
		private DateTime _lastTimeStamp = DateTime.UtcNow;

		/// <summary>
		/// The target number of row updates per second, default 500; a value of zero or less stops
		/// the updates.
		/// </summary>
		internal int UpdatesCount
		{
			get { return (int)GetValue(UpdatesCountProperty); }
			set { SetValue(UpdatesCountProperty, value); }
		}

		internal static readonly DependencyProperty UpdatesCountProperty =
			DependencyProperty.Register("UpdatesCount", typeof (int), typeof (RealTimeSortingDemo),
				new PropertyMetadata(500));

		internal int MinValue
		{
			get { return (int)GetValue(MinValueProperty); }
			set { SetValue(MinValueProperty, value); }
		}

		/// <summary>
		/// Any change calls OnUpdateFilter, so the grid refilters at once; the default is 100.
		/// </summary>
		internal static readonly DependencyProperty MinValueProperty =
			DependencyProperty.Register("MinValue", typeof (int), typeof (RealTimeSortingDemo), new PropertyMetadata(100, OnUpdateFilter));

		internal int MaxValue
		{
			get { return (int)GetValue(MaxValueProperty); }
			set { SetValue(MaxValueProperty, value); }
		}

		/// <summary>
		/// Same refilter behaviour as MinValue, with a default of 1400.
		/// </summary>
		internal static readonly DependencyProperty MaxValueProperty =
			DependencyProperty.Register("MaxValue", typeof (int), typeof (RealTimeSortingDemo), new PropertyMetadata(1400, OnUpdateFilter));

		private static void OnUpdateFilter(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var c = (RealTimeSortingDemo)d;
			c.UpdateFilter();
		}

		/// <summary>
		/// Realtime sorting.
		/// </summary>
		public RealTimeSortingDemo()
		{
			this.InitializeComponent();

			_collection = (DataObjectCollection)FindResource("collection");

			grid.Headers[0]["Id2"].SortDirection = SortDirection.Ascending;
			grid.Headers[0]["Id4"].SortDirection = SortDirection.Descending;
			grid.Headers[0]["Id5"].SortDirection = SortDirection.Descending;

			// IsFiltered returns true for a row when any visible cell falls outside a bound whose
			// checkbox is checked.
			grid.Filter = new Filter(IsFiltered);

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
			var now = DateTime.UtcNow;
			var time = now - _lastTimeStamp;
			
			// Update rows
			if (_collection != null && _collection.Count > 0 && UpdatesCount > 0)
			{
				// Scales the updates to the real elapsed time; for example, 16 ms at 500 per
				// second gives 8. With a 1 ms tick the result rounds to 0, so Max raises it to one
				// update per tick.
				var value = (int)(time.TotalMilliseconds * UpdatesCount / 1000.0);
				value = Math.Max(1, value);

				for (var i = 0; i < value; i++)
				{
					// Rows are picked independently, so the same row can be updated more than once
					// in a single tick.
					var index = _random.Next(_collection.Count);
					_collection[index].RandomUpdate(0, 2000);
				}
			}

			// The time is read again after the loop, so the time spent updating is not counted in
			// the next tick's interval.
			_lastTimeStamp = DateTime.UtcNow;

			// Update rows counter
			this.tbInfo.Text = string.Format("{0}", grid.Rows.Count);
		}

		/// <summary>
		/// Update filter.
		/// </summary>
		private void UpdateFilter()
		{
			// Re-evaluates the filter for every row, then redraws the grid.
			grid.FilterRefresh();
			grid.Invalidate();
		}

		/// <summary>
		/// Delegate to check if rows should be filtered.
		/// </summary>
		private bool IsFiltered(Row row)
		{
			foreach (var c in grid.Headers[0].VisibleColumns)
			{
				// Every visible cell must hold a boxed int; any other value makes this unboxing
				// cast throw.
				var value = (int)row[c.Id].Value;

				// IsChecked.Value throws if a checkbox is in the indeterminate (null) state. With
				// MinValue 100 and the box checked, a cell holding 50 returns true at once.
				if (cbMinValue.IsChecked.Value && value < this.MinValue) return true;
				if (cbMaxValue.IsChecked.Value && value > this.MaxValue) return true;
			}

			// Also reached when neither box is checked or when there are no visible columns.
			return false;
		}

		private void cbMinValue_CheckChanged(object sender, RoutedEventArgs e)
		{
			UpdateFilter();
		}

		private void cbMaxValue_CheckChanged(object sender, RoutedEventArgs e)
		{
			UpdateFilter();
		}
	}
}
