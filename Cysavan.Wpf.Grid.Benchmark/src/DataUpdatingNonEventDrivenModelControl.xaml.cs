/*
 * Runs the same grid refresh benchmark as the event-driven page, but rows hold plain integer
 * arrays, so each update writes a cell directly. The grid raises ProcessUpdate repeatedly, and
 * each call runs OnUpdateCell, which writes and blinks one random cell. After the grid reports its
 * limit, a 5 second window counts updates and logs the rates. It then moves on to the next row
 * count from the list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using Cysavan.Wpf.Controls;
using Cysavan.Wpf.Grid.Benchmark.Utils;
using Brushes = Cysavan.Wpf.Grid.Benchmark.Utils.Brushes;

namespace Cysavan.Wpf.Grid.Benchmark
{
	public partial class DataUpdatingNonEventDrivenModelControl : IActivable
	{
		/// <summary>
		/// Picks the row, column, value and blink colour for each update.
		/// </summary>
		private readonly Random _random = new Random();
		private readonly List<int> _updateScenarios = new List<int>();
		private readonly PerformanceCounter _cpuCounter = new PerformanceCounter();
		private DateTime _lastStat = DateTime.UtcNow;
		/// <summary>
		/// False during warm-up; true once the limit is found, until the 5 second window ends.
		/// </summary>
		private bool _measuring = false;
		private DateTime _measureStart;
		private int _updatesCount = 0;
		private int _lastStatCount = 0;

		public DataUpdatingNonEventDrivenModelControl()
		{
			InitializeComponent();
			_cpuCounter.CategoryName = "Processor";
			_cpuCounter.CounterName = "% Processor Time";
			_cpuCounter.InstanceName = "_Total";
			// Each grid tick runs OnUpdateCell, and the built-in blinking is turned off because
			// the update blinks the cell itself.
			grid.ProcessUpdate += OnUpdateCell;
			grid.SettingsBlinking.Enabled = false;
		}

		private void OnUpdateCell(object sender, EventArgs e)
		{
			// Restarts the counters on the first tick after the limit is found, so warm-up updates
			// are left out.
			if (grid.IsLimitFound && !_measuring)
			{
				_updatesCount = 0;
				_measuring = true;
				_measureStart = DateTime.UtcNow;
				_lastStatCount = 0;
				_lastStat = DateTime.UtcNow;
			}
			// A random row, or null when the grid is empty, in which case no cell is written.
			Row row = grid.Rows.Count > 0 ? grid.Rows[_random.Next() % grid.Rows.Count] : null;
			Cell cell = row != null ? row[_random.Next()%grid.Headers[0].Count] : null;
			// Green or red at random, about half each.
			Brush color = _random.Next()%2 == 0 ? Brushes.Green : Brushes.Red;
			if (cell != null)
			{
				int value = _random.Next();
				if (cbNonGuiThread.IsChecked.GetValueOrDefault() && cbNonGuiThread.IsChecked != null)
				{
					// When the box is checked, the value and blink are applied from a thread-pool
					// thread.
					ThreadPool.QueueUserWorkItem(d =>
					                             	{
					                             		cell.Value = value;
					                             		cell.Blink(TimeSpan.FromMilliseconds(1000), color);
					                             	});
				}
				else
				{
					cell.Value = value;
					cell.Blink(TimeSpan.FromMilliseconds(1000), color);
				}
			}
			// Every tick counts toward the rate, even when there was no cell to write.
			_updatesCount++;
			if (_measuring && DateTime.UtcNow - _measureStart > TimeSpan.FromSeconds(5))
			{
				grid.StopLoadBalancingProcess();
				int rows = grid.Rows.BottomVisibleRow != null && grid.Rows.TopVisibleRow != null
				           	?
				           grid.Rows.BottomVisibleRow.VisibleIndex - grid.Rows.TopVisibleRow.VisibleIndex
				           	: 0;
				// Only the visible share of cells counts toward the in-bounds rate; zero total
				// cells gives a share of 0.
				long cellsDisplayed = grid.Headers[0].Count * rows;
				long cellsTotal = grid.Headers[0].Count * grid.Rows.Count;
				double visibleCellsPart = cellsTotal != 0 ? (double) cellsDisplayed/cellsTotal : 0;
				// The maximum rate is the window's count divided by 5 seconds in integer
				// arithmetic, so 12345 updates log as 2469.
				Logger.Log(
					string.Format(
						"Grid of {0} rows, size = {2:0}x{3:0}. Maximum refresh rate: {1} updates/sec, in visible bounds: {4:0} updates/sec",
						grid.Rows.Count,
						_updatesCount/5,
						grid.ActualWidth,
						grid.ActualHeight,
						visibleCellsPart*_updatesCount/5D));
				StartTest();
			}
			DisplayStatistics();
		}

		private void DisplayStatistics()
		{
			// Throttles the label refresh to intervals longer than 500 ms.
			if (DateTime.UtcNow - _lastStat > TimeSpan.FromMilliseconds(500))
			{
				lbCPULoadRate.Text = string.Format("CPU load rate: {0:0} %", _cpuCounter.NextValue());
				lbGridSize.Text = string.Format("Grid size: {0:0}x{1:0}", grid.ActualWidth, grid.ActualHeight);
				// Example: 2500 updates over 500.5 ms gives about 4995 updates/sec.
				double updateRate = ((1000 * (_updatesCount - _lastStatCount)) / (DateTime.UtcNow - _lastStat).TotalMilliseconds);
				lbUpdateRate.Text = string.Format("Update rate: {0:0} updates/sec", updateRate);
				int rows = grid.Rows.BottomVisibleRow != null && grid.Rows.TopVisibleRow != null
				           	? grid.Rows.BottomVisibleRow.VisibleIndex - grid.Rows.TopVisibleRow.VisibleIndex
				           	: 0;
				long cellsDisplayed = grid.Headers[0].Count*rows;
				long cellsTotal = grid.Headers[0].Count*grid.Rows.Count;
				double visibleCellsPart = cellsTotal != 0 ? (double) cellsDisplayed/cellsTotal : 0;
				lbVisibleBoundsUpdateRate.Text = string.Format("Update rate in visible bounds: {0:0} updates/sec",
				                                                visibleCellsPart*updateRate);
				gbStatistics.Visibility = Visibility.Visible;
				// Sets the baseline for the next interval's rate.
				_lastStatCount = _updatesCount;
				_lastStat = DateTime.UtcNow;
			}
		}

		#region IActivable Members

		public void Activate()
		{
			panel.IsEnabled = true;
		}

		public void Deactivate()
		{
			// Stops updates, hides the statistics panel and clears rows when the page is left.
			panel.IsEnabled = false;
			grid.StopLoadBalancingProcess();
			_updatesCount = 0;
			_measuring = true;
			_measureStart = DateTime.UtcNow;
			_lastStatCount = 0;
			_lastStat = DateTime.UtcNow;
			gbStatistics.Visibility = Visibility.Hidden;
			grid.Rows.Clear();
		}

		#endregion

		private void OnStartButtonClick(object sender, RoutedEventArgs e)
		{
			// Appends the twelve row counts that StartTest consumes one at a time.
			_updateScenarios.Add(10);
			_updateScenarios.Add(20);
			_updateScenarios.Add(50);
			_updateScenarios.Add(100);
			_updateScenarios.Add(200);
			_updateScenarios.Add(500);
			_updateScenarios.Add(1000);
			_updateScenarios.Add(5000);
			_updateScenarios.Add(10000);
			_updateScenarios.Add(20000);
			_updateScenarios.Add(50000);
			_updateScenarios.Add(100000);
			Logger.Log("Application measures performance of Wpf Grid. It may take a little time...");
			StartTest();
		}

		private void StartTest()
		{
			if (_updateScenarios.Count > 0)
			{
				panel.IsEnabled = false;
				int count = _updateScenarios[0];
				_updateScenarios.RemoveAt(0);
				grid.StopLoadBalancingProcess();
				grid.Headers[0].SortedColumns.Clear();
				// Rows are reloaded with sorting cleared, and sorting is set again only
				// afterwards.
				grid.Rows.Clear();
				for (int i = 0; i < count; i++)
				{
					// Each row is ten random integers, one per column.
					grid.Rows.Add(new int[] {_random.Next(), _random.Next(), _random.Next(), _random.Next(), _random.Next(), _random.Next(), _random.Next(),
					                _random.Next(), _random.Next(), _random.Next()});
				}
				if (cbEnableSort.IsChecked.GetValueOrDefault() && cbEnableSort.IsChecked != null)
				{
					grid.Headers[0][1].SortDirection = SortDirection.Ascending;
					grid.Headers[0][3].SortDirection = SortDirection.Descending;
				}
				// Returns to warm-up for the new size before load balancing resumes.
				_measuring = false;
				grid.StartLoadBalancingProcess();
			}
			else
			{
				// No sizes remain, so updates stop and the controls are enabled again.
				_measuring = false;
				panel.IsEnabled = true;
				grid.StopLoadBalancingProcess();
				panel.IsEnabled = true;
				Logger.Log("Test completed");
			}
		}
	}
}
