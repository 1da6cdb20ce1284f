/*
 * Runs a grid refresh benchmark in which rows are bound to data objects and each update changes a
 * property of one object. StartTest loads one row count at a time and starts the grid's load
 * balancing. The grid then raises ProcessUpdate repeatedly, and each call runs OnUpdateCell. Once
 * the grid reports its limit, a 5 second window counts updates, logs the rates and moves on to the
 * next row count. DisplayStatistics refreshes the on-screen figures at most every 500 ms from the
 * same counters.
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
	public partial class DataUpdatingEventDrivenModelControl : IActivable
	{
		/// <summary>
		/// Set up in the constructor to read total processor time; DisplayStatistics shows
		/// NextValue as the CPU load.
		/// </summary>
		private readonly PerformanceCounter _cpuCounter = new PerformanceCounter();
		private readonly Random _random = new Random();
		/// <summary>
		/// Row counts still to test, taken from the front by StartTest until the list is empty.
		/// </summary>
		private readonly List<int> _updateScenarios = new List<int>();
		private DateTime _lastStat = DateTime.UtcNow;
		private int _lastStatCount = 0;
		private DateTime _measureStart;
		/// <summary>
		/// False during warm-up until the grid reports its limit, then true for the 5 second window
		/// that starts at _measureStart.
		/// </summary>
		private bool _measuring = false;
		private int _updatesCount = 0;
		/// <summary>
		/// The objects currently bound as rows; OnUpdateCell writes to a random one of them.
		/// </summary>
		private readonly List<TestPublisherDataObject> _dataObjects = new List<TestPublisherDataObject>();

		public DataUpdatingEventDrivenModelControl()
		{
			InitializeComponent();
			_cpuCounter.CategoryName = "Processor";
			_cpuCounter.CounterName = "% Processor Time";
			_cpuCounter.InstanceName = "_Total";
			// Every grid tick goes through OnUpdateCell, which is what makes the grid run the
			// benchmark.
			grid.ProcessUpdate += OnUpdateCell;
			// The grid's own blinking is off, and the RowUpdated handler below blinks only the
			// changed field's cell, in green or red at random, for one second.
			grid.SettingsBlinking.Enabled = false;
			grid.RowUpdated += (sender, e) =>
			                   	{
			                   		Brush color = _random.Next() % 2 == 0 ? Utils.Brushes.Green : Utils.Brushes.Red;
			                   		e.Row[e.DataField.Id].Blink(TimeSpan.FromMilliseconds(1000), color);
			                   	};
		}

		#region IActivable Members

		public void Activate()
		{
			panel.IsEnabled = true;
		}

		public void Deactivate()
		{
			// Stops the updates and clears the rows, and resets the counters so an old window does
			// not carry over.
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

		private void OnUpdateCell(object sender, EventArgs e)
		{
			// The first tick after the limit is found starts a fresh window with zeroed counters,
			// so warm-up ticks are not counted.
			if (grid.IsLimitFound && !_measuring)
			{
				_updatesCount = 0;
				_measuring = true;
				_measureStart = DateTime.UtcNow;
				_lastStatCount = 0;
				_lastStat = DateTime.UtcNow;
			}
			// A random bound object, or null when no rows are loaded.
			TestPublisherDataObject dataObject = _dataObjects.Count > 0 ? _dataObjects[_random.Next() % _dataObjects.Count] : null;
			// The field index wraps to the header's column count; with 10 columns it picks Value0
			// to Value9.
			int field = _random.Next() % grid.Headers[0].Count;
			if (dataObject != null)
			{
				int value = _random.Next();
				if (cbNonGuiThread.IsChecked.GetValueOrDefault() && cbNonGuiThread.IsChecked != null)
				{
					// When the box is checked, the property is written on a thread-pool thread
					// instead of the UI thread.
					ThreadPool.QueueUserWorkItem(d => UpdateDataobject(dataObject, field, value));
				}
				else
				{
					UpdateDataobject(dataObject, field, value);
				}
			}
			// Counted on every tick, including ticks where no object was changed.
			_updatesCount++;
			if (_measuring && DateTime.UtcNow - _measureStart > TimeSpan.FromSeconds(5))
			{
				grid.StopLoadBalancingProcess();
				int rows = grid.Rows.BottomVisibleRow != null && grid.Rows.TopVisibleRow != null
				           	?
				           grid.Rows.BottomVisibleRow.VisibleIndex - grid.Rows.TopVisibleRow.VisibleIndex
				           	: 0;
				// Example: with 10 columns, 20 visible rows and 1000 rows, 200 of 10000 cells are
				// shown, so 0.02 of the updates land in view.
				long cellsDisplayed = grid.Headers[0].Count * rows;
				long cellsTotal = grid.Headers[0].Count * grid.Rows.Count;
				double visibleCellsPart = cellsTotal != 0 ? (double)cellsDisplayed / cellsTotal : 0;
				// With 40000 updates in the window, this logs 40000/5 = 8000 updates/sec and, at
				// 0.02 visible, 160 in visible bounds.
				Logger.Log(
					string.Format(
						"Grid of {0} rows, size = {2:0}x{3:0}. Maximum refresh rate: {1} updates/sec, in visible bounds: {4:0} updates/sec",
						grid.Rows.Count,
						_updatesCount / 5,
						grid.ActualWidth,
						grid.ActualHeight,
						visibleCellsPart * _updatesCount / 5D));
				// Loads the next row count, or ends the run when none are left.
				StartTest();
			}
			DisplayStatistics();
		}

		private static void UpdateDataobject(TestPublisherDataObject dataObject, int field, int value)
		{
			if (dataObject != null)
			{
				// There is no default case, so a field of 10 or more leaves the object unchanged.
				switch (field)
				{
					case 0:
						dataObject.Value0 = value;
						break;
					case 1:
						dataObject.Value1 = value;
						break;
					case 2:
						dataObject.Value2 = value;
						break;
					case 3:
						dataObject.Value3 = value;
						break;
					case 4:
						dataObject.Value4 = value;
						break;
					case 5:
						dataObject.Value5 = value;
						break;
					case 6:
						dataObject.Value6 = value;
						break;
					case 7:
						dataObject.Value7 = value;
						break;
					case 8:
						dataObject.Value8 = value;
						break;
					case 9:
						dataObject.Value9 = value;
						break;
				}
			}
		}

		private void DisplayStatistics()
		{
			// Refreshes the labels only once more than 500 ms have passed since the last refresh.
			if (DateTime.UtcNow - _lastStat > TimeSpan.FromMilliseconds(500))
			{
				lbCPULoadRate.Text = string.Format("CPU load rate: {0:0} %", _cpuCounter.NextValue());
				lbGridSize.Text = string.Format("Grid size: {0:0}x{1:0}", grid.ActualWidth, grid.ActualHeight);
				// Rate over the last interval: 3000 new updates in 600 ms gives 1000*3000/600 =
				// 5000 updates/sec.
				double updateRate = ((1000 * (_updatesCount - _lastStatCount)) / (DateTime.UtcNow - _lastStat).TotalMilliseconds);
				lbUpdateRate.Text = string.Format("Update rate: {0:0} updates/sec", updateRate);
				int rows = grid.Rows.BottomVisibleRow != null && grid.Rows.TopVisibleRow != null
				           	?
				           grid.Rows.BottomVisibleRow.VisibleIndex - grid.Rows.TopVisibleRow.VisibleIndex
				           	: 0;
				long cellsDisplayed = grid.Headers[0].Count * rows;
				long cellsTotal = grid.Headers[0].Count * grid.Rows.Count;
				double visibleCellsPart = cellsTotal != 0 ? (double)cellsDisplayed / cellsTotal : 0;
				lbVisibleBoundsUpdateRate.Text = string.Format("Update rate in visible bounds: {0:0} updates/sec", visibleCellsPart * updateRate);
				gbStatistics.Visibility = Visibility.Visible;
				// Makes the next interval measure only the updates that happen after this point.
				_lastStatCount = _updatesCount;
				_lastStat = DateTime.UtcNow;
			}
		}
		private void OnStartButtonClick(object sender, RoutedEventArgs e)
		{
			// Twelve grid sizes, from 10 to 100000 rows, run in this order.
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
				// Sorting is cleared before reloading so rows are added without it, and is applied
				// again below only when the box is checked.
				grid.Headers[0].SortedColumns.Clear();
				_dataObjects.Clear();
				for (int i = 0; i < count; i++)
				{
					_dataObjects.Add(new TestPublisherDataObject());
				}
				grid.Rows.Clear();
				foreach (TestPublisherDataObject dataObject in _dataObjects)
				{
					// One row for each new object, so updates to those objects are what the grid
					// shows.
					grid.Rows.Add(dataObject);
				}
				if (cbEnableSort.IsChecked.GetValueOrDefault() && cbEnableSort.IsChecked != null)
				{
					// Sorts by column 1 ascending, then by column 3 descending.
					grid.Headers[0][1].SortDirection = SortDirection.Ascending;
					grid.Headers[0][3].SortDirection = SortDirection.Descending;
				}
				// Each scenario starts in warm-up; OnUpdateCell opens the window once the limit is
				// found.
				_measuring = false;
				grid.StartLoadBalancingProcess();
			}
			else
			{
				// The list is empty, so updates stop and the controls are enabled again.
				_measuring = false;
				panel.IsEnabled = true;
				grid.StopLoadBalancingProcess();
				panel.IsEnabled = true;
				Logger.Log("Test completed");
			}
		}
	}
}
