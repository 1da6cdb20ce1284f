/*
 * Benchmarks a filtered, load-balanced grid. Pressing start queues twelve row counts, and
 * StartTest fills the grid with that many random rows and starts the grid's timer. On each
 * ProcessUpdate, a random value goes into a random cell, either directly or from a thread-pool
 * thread. Once the grid reports its limit, a five-second window is counted and its rate is logged,
 * and then StartTest moves on to the next row count until none remain. Changing MinValue or
 * MaxValue makes the grid refresh its filter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Cysavan.Wpf.Grid.Benchmark.Utils;
using Cysavan.Wpf.Utils;

namespace Cysavan.Wpf.Grid.Benchmark
{
    public partial class RealtimeFilterControl : IActivable
    {
        /// <summary>
        /// MinValue has no default in its metadata, so it starts at 0. With MaxValue's default of
        /// 1000, generated values fall in 0..1099, because Random.Next excludes its upper bound of
        /// (int)(1.1*1000).
        /// </summary>
        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register("MinValue", typeof(int), typeof(RealtimeFilterControl), new PropertyMetadata(OnMinValueChanged));

        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register("MaxValue", typeof(int), typeof(RealtimeFilterControl), new PropertyMetadata(1000, OnMaxValueChanged));

        private readonly Random _random = new Random();
        private readonly List<int> _updateScenarios = new List<int>();
        /// <summary>
        /// Reads total processor time. The constructor sets its category, counter and instance
        /// before DisplayStatistics first calls NextValue.
        /// </summary>
        private readonly PerformanceCounter _cpuCounter = new PerformanceCounter();

        private DateTime _lastStat = DateTime.UtcNow;
        /// <summary>
        /// While false, the grid is still searching for its limit. Once true, _measureStart marks
        /// the start of the five-second window, and _updatesCount counts updates from that point.
        /// </summary>
        private bool _measuring;
        private DateTime _measureStart;
        private int _updatesCount;
        /// <summary>
        /// Together with _lastStat, this holds the count at the previous statistics refresh, so
        /// each refresh measures only the interval since then.
        /// </summary>
        private int _lastStatCount;

        public RealtimeFilterControl()
        {
            InitializeComponent();
            _cpuCounter.CategoryName = "Processor";
            _cpuCounter.CounterName = "% Processor Time";
            _cpuCounter.InstanceName = "_Total";

            grid.ProcessUpdate += OnUpdateCell;
            grid.Filter = new Filter(new Filter.FilterMethodDelegate(OnFilterRow));
            
        }

        /// <summary>
        /// Returns true as soon as any Int32 cell lies outside MinValue..MaxValue. Missing cells
        /// and other types are skipped, so a row with no Int32 cell gives false. Example: with
        /// bounds 0..1000, a row holding 500 and 1050 returns true at the second cell.
        /// </summary>
        private bool OnFilterRow(Controls.Row row)
        {
            bool result = false;
            foreach (Controls.Column c in grid.Headers[0].Columns)
            {
                Controls.Cell cell = row[c.Id];
                if (cell != null)
                {
                    object val = cell.Value;
                    if (val is Int32)
                    {
                        int i = (Int32)val;
                        result = i < MinValue || i > MaxValue;
                        if (result)
                            break;
                    }
                }
            }
            return result;

        }

        /// <summary>
        /// The grid raises this many times per timer tick, once for each step of its multiplier.
        /// </summary>
        private void OnUpdateCell(object sender, EventArgs e)
        {
            // The first update after the limit is found opens the window and zeroes the counters,
            // so updates made while the grid was still ramping up are left out of the logged rate.
            if (grid.IsLimitFound && !_measuring)
            {
                _updatesCount = 0;
                _measuring = true;
                _measureStart = DateTime.UtcNow;
                _lastStatCount = 0;
                _lastStat = DateTime.UtcNow;
            }

            // Random.Next() is never negative, so the modulo is always a valid index. An empty
            // grid gives no row and no cell, but the update is still counted.
            var row = grid.Nodes.Count > 0 ? grid.Nodes[_random.Next()%grid.Nodes.Count] : null;
            var cell = (row != null) ? row[_random.Next()%grid.Headers[0].Count] : null;

            if (cell != null)
            {
                WaitCallback callback = null;
                // The range is widened 10% beyond both bounds, so written values land both inside
                // and outside the filter range. Random.Next throws if 0.9*MinValue exceeds
                // 1.1*MaxValue.
                int value = _random.Next((int)(0.9 * MinValue), (int)(1.1 * MaxValue));
                // The delegate captures cell and value and runs on the thread pool with no wait,
                // so the write can happen after this method returns.
                if( cbNonGuiThread.IsChecked == true )
                {
                    if (callback == null)
                    {
                        callback = delegate(object o)
                        {
                            cell.Value = value;
                        };
                    }
                    ThreadPool.QueueUserWorkItem(callback);
                }
                else
                {
                    cell.Value = value;
                }                
            }
            ++_updatesCount;
            // After five seconds the timer is stopped before logging, and StartTest then rebuilds
            // the grid for the next row count.
            if (_measuring && DateTime.UtcNow - _measureStart > TimeSpan.FromSeconds(5))
            {
                grid.StopLoadBalancingProcess();
                int visibleCount = (grid.Rows.BottomVisibleRow != null && grid.Rows.TopVisibleRow != null)
                                       ? grid.Rows.BottomVisibleRow.VisibleIndex - grid.Rows.TopVisibleRow.VisibleIndex
                                       : 0;
                // Example: 10 columns and 20 visible rows give 200 visible cells out of 10,000 for
                // 1,000 rows, a ratio of 0.02, so 5,000 updates/sec count as 100 in visible
                // bounds.
                long visibleSize = grid.Headers[0].Count*visibleCount;

                long totalSize = grid.Headers[0].Count*grid.Nodes.Count;
                double ratio = totalSize != 0 ? Convert.ToDouble(visibleSize)/totalSize : 0;

                // The logged rate uses integer division of the window's count by five; for
                // example, 12,503 updates give 2,500 updates/sec.
                Logger.Log(string.Format("Grid of {0} rows, size = {2:0}x{3:0}. Maximum filtering rate: {1} updates/sec, in visible bounds: {4:0} updates/sec",
                    grid.Nodes.Count, _updatesCount / 5,grid.ActualWidth,grid.ActualHeight,ratio*_updatesCount/5));

                StartTest();
            }

            DisplayStatistics();
        }

        /// <summary>
        /// Runs at most once per 500 ms, and also during ramp-up. The rate covers only updates
        /// since the last refresh: for example, 600 updates over 600 ms give 1,000 updates/sec.
        /// </summary>
        private void DisplayStatistics()
        {
            if (DateTime.UtcNow - _lastStat > TimeSpan.FromMilliseconds(500))
            {
                lbCPULoadRate.Text = string.Format("CPU load rate: {0:0} %", _cpuCounter.NextValue());
                lbGridSize.Text = string.Format("Grid size: {0:0}x{1:0}", grid.ActualWidth, grid.ActualHeight);
                double rate = 1000 * (_updatesCount - _lastStatCount) / (DateTime.UtcNow - _lastStat).TotalMilliseconds;
                lbUpdateRate.Text = string.Format("Update rate: {0:0} updates/sec", rate);

                int visibleCount = (grid.Rows.BottomVisibleRow != null && grid.Rows.TopVisibleRow != null)
                                       ? grid.Rows.BottomVisibleRow.VisibleIndex - grid.Rows.TopVisibleRow.VisibleIndex
                                       : 0;
                long visibleSize = grid.Headers[0].Count*visibleCount;

                long totalSize = grid.Headers[0].Count*grid.Nodes.Count;
                double ratio = totalSize != 0 ? Convert.ToDouble(visibleSize) / totalSize : 0;
                lbVisibleBoundsUpdateRate.Text = string.Format("Update rate in visible bounds: {0:0} updates/sec", ratio*rate);

                gbStatistics.Visibility = Visibility.Visible;
                _lastStatCount = _updatesCount;
                _lastStat = DateTime.UtcNow;
            }
        }

        public int MinValue
        {
            get
            {
                return (int)GetValue(MinValueProperty);
            }
            set
            {
                SetValue(MinValueProperty, value);
            }
        }

        /// <summary>
        /// Both bound callbacks call FilterRefresh, so OnFilterRow runs against the new range.
        /// </summary>
        private static void OnMinValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealtimeFilterControl control = (RealtimeFilterControl)d;
            control.grid.FilterRefresh();
        }

        public int MaxValue
        {
            get
            {
                return (int)GetValue(MaxValueProperty);
            }
            set
            {
                SetValue(MaxValueProperty, value);
            }
        }

        private static void OnMaxValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealtimeFilterControl control = (RealtimeFilterControl)d;
            control.grid.FilterRefresh();
        }

        /// <summary>
        /// Appends twelve row counts, from 10 up to 100,000, after whatever the list still holds.
        /// </summary>
        private void OnStartClick(object sender, RoutedEventArgs e)
        {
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

            Logger.Log(string.Format("Application measures performance of Wpf GridControl. " +
                "It may take a little time..."));

            StartTest();
        }

        /// <summary>
        /// Takes the first remaining row count, stops the timer, clears sorting and rows, adds that
        /// many rows and restarts the timer with the panel disabled. Clearing _measuring makes
        /// OnUpdateCell wait for the grid to find its limit again. With no row counts left, it
        /// stops the timer, re-enables the panel and logs completion.
        /// </summary>
        private void StartTest()
        {
            if (_updateScenarios.Count > 0)
            {
                int rowCount = _updateScenarios[0];
                _updateScenarios.RemoveAt(0);
                grid.StopLoadBalancingProcess();
                grid.Headers[0].SortedColumns.Clear();
                grid.Rows.Clear();
                // Each of the ten values is drawn from the same widened range used for updates,
                // and the object initializer overwrites what the constructor set.
                for (int k = 0; k < rowCount; ++k)
                {
                    TestDataObject obj = new TestDataObject
                                             {
                                                 Value0 = _random.Next((int)(0.9 * MinValue), (int)(1.1 * MaxValue)),
                                                 Value1 = _random.Next((int)(0.9 * MinValue), (int)(1.1 * MaxValue)),
                                                 Value2 = _random.Next((int)(0.9 * MinValue), (int)(1.1 * MaxValue)),
                                                 Value3 = _random.Next((int)(0.9 * MinValue), (int)(1.1 * MaxValue)),
                                                 Value4 = _random.Next((int)(0.9 * MinValue), (int)(1.1 * MaxValue)),
                                                 Value5 = _random.Next((int)(0.9 * MinValue), (int)(1.1 * MaxValue)),
                                                 Value6 = _random.Next((int)(0.9 * MinValue), (int)(1.1 * MaxValue)),
                                                 Value7 = _random.Next((int)(0.9 * MinValue), (int)(1.1 * MaxValue)),
                                                 Value8 = _random.Next((int)(0.9 * MinValue), (int)(1.1 * MaxValue)),
                                                 Value9 = _random.Next((int)(0.9 * MinValue), (int)(1.1 * MaxValue))
                                             };
                    grid.Rows.Add(obj);
                }

                _measuring = false;
                panel.IsEnabled = false;
                grid.StartLoadBalancingProcess();                
            }
            else
            {
                _measuring = false;
                panel.IsEnabled = true;
                grid.StopLoadBalancingProcess();
                Logger.Log(string.Format("Test completed"));
            }            
        }

        #region IActivable

        /// <summary>
        /// Only re-enables the panel; the grid stays empty until a test is started.
        /// </summary>
        public void Activate()
        {
            panel.IsEnabled = true;
        }

        /// <summary>
        /// Stops the timer, zeroes the counters, hides the statistics and clears the rows.
        /// _measuring is left true here, but StartTest clears it before the next run.
        /// </summary>
        public void Deactivate()
        {
            grid.StopLoadBalancingProcess();
            _updatesCount = 0;
            _measuring = true;
            _measureStart = DateTime.UtcNow;
            _lastStatCount = 0;
            _lastStat = DateTime.UtcNow;
            gbStatistics.Visibility = Visibility.Hidden;
            grid.Rows.Clear();
            panel.IsEnabled = false;
        }
        #endregion
    }
}
