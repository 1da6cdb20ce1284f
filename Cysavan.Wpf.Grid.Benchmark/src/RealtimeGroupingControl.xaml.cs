/*
 * Benchmarks a grid's row grouping in two ways: a one-shot test that times turning on grouping
 * over growing row counts, and a real-time test that keeps changing random cells of a grouped grid
 * and reports update rates. In the real-time path, OnStartRealTimeClick queues row counts and
 * StartTest loads the next one and restarts the grid's load-balancing process. OnUpdateCell, run
 * on each ProcessUpdate event, changes one cell and counts it. After five measured seconds it logs
 * the rates and calls StartTest again. DisplayStatistics refreshes the labels, and the shared
 * _stopping flag lets Deactivate end either test.
 */
using System;
using System.Windows.Controls;
using System.Threading;
using System.Collections.Generic;
using Cysavan.Wpf.Grid.Benchmark.Utils;

namespace Cysavan.Wpf.Grid.Benchmark {
  /// <summary>
  /// Interaction logic for RealtimeGroupingControl.xaml
  /// </summary>
  public partial class RealtimeGroupingControl : UserControl, IActivable {
    /// <summary>
    /// Upper bound for Value0, so random or generated group keys fall in 0..19.
    /// </summary>
    private const int GroupCount = 20;
    private readonly Random _random = new Random();
    /// <summary>
    /// Row counts for the real-time scenarios, taken from the front by StartTest.
    /// </summary>
    private readonly List<int> _updateScenarios = new List<int>();
    private readonly System.Diagnostics.PerformanceCounter _cpuCounter = new System.Diagnostics.PerformanceCounter();
    /// <summary>
    /// False while warming up; set once the grid reports IsLimitFound, which starts the five-second
    /// counting window.
    /// </summary>
    private bool _measuring;
    private DateTime _measureStart;
    private int _updatesCount;
    private int _rowsCount;
    private DateTime _lastStat = DateTime.UtcNow;
    private int _lastStatCount;
    /// <summary>
    /// Checked by the loading loops and by StartTest so a deactivated control stops between steps.
    /// </summary>
    private bool _stopping;

    public RealtimeGroupingControl() {
      InitializeComponent();
      _cpuCounter.CategoryName = "Processor";
      _cpuCounter.CounterName = "% Processor Time";
      _cpuCounter.InstanceName = "_Total";
      // Groups by the first column and hides it, so the grid starts in grouped form.
      grid.Headers[0].VisibleGroupPanel = true;
      grid.Headers[0][0].Grouped = true;
      grid.Headers[0][0].Visible = false;
      grid.ProcessUpdate += OnUpdateCell;
    }

    private void OnUpdateCell(object sender, EventArgs e) {
      // Counters are reset when measuring begins, so updates made before IsLimitFound don't count
      // toward the logged rate.
      if (grid.IsLimitFound && !_measuring) {
        _updatesCount = 0;
        _measuring = true;
        _measureStart = DateTime.UtcNow;
        _lastStatCount = 0;
        _lastStat = DateTime.UtcNow;
      }

      // With no rows, row and cell stay null and nothing changes, but the update is still counted
      // below.
      var row = grid.Rows.Count > 0 ? grid.Rows[_random.Next() % grid.Rows.Count] : null;
      var cell = row != null ? row[_random.Next() % grid.Headers[0].Count] : null;
      System.Windows.Media.Brush color = (_random.Next() % 2 == 0) ? Brushes.Green : Brushes.Red;
      if (cell != null) {
        WaitCallback callback = null;
        var value = _random.Next();
        // The grouping column gets a key in 0..19, so a change moves the row to another group
        // rather than adding a new one.
        if (cell.Column.Id == "Value0")
          value = _random.Next() % GroupCount;
        // When checked, the assignment and blink run on a thread-pool thread, using the cell,
        // value and colour captured here.
        if (cbNonGuiThread.IsChecked == true) {
          if (callback == null)
            callback = delegate { cell.Value = value; cell.Blink(TimeSpan.FromMilliseconds(1000), color); };
          ThreadPool.QueueUserWorkItem(callback);
        } else {
          cell.Value = value;
          cell.Blink(TimeSpan.FromMilliseconds(1000), color);
        }
      }
      ++_updatesCount;

      // The rate is integer updates over 5 seconds: 12345 updates gives 2469 updates/sec. With 10
      // columns, 30 visible rows and 1000 rows, the ratio is 300/10000 = 0.03, so about 74 of
      // those land in view.
      if (_measuring && DateTime.UtcNow - _measureStart > TimeSpan.FromSeconds(5)) {
        grid.StopLoadBalancingProcess();
        var visibleRowsCount = grid.Rows.BottomVisibleRow != null &&
          grid.Rows.TopVisibleRow != null ? grid.Rows.BottomVisibleRow.VisibleIndex - grid.Rows.TopVisibleRow.VisibleIndex : 0;
        var visibleCellsCount = grid.Headers[0].Count * visibleRowsCount;
        var totalCellsCount = grid.Headers[0].Count * _rowsCount;
        var ratio = totalCellsCount != 0 ? (double)visibleCellsCount / totalCellsCount : 0;
        Logger.Log(string.Format("Grid of {0} rows, size = {2:0}x{3:0}. Maximum regrouping rate: {1} updates/sec, in visible bounds: {4:0} updates/sec",
          _rowsCount, _updatesCount / 5, grid.ActualWidth, grid.ActualHeight, ratio * _updatesCount / 5));

        // Loads the next scenario, or ends the test when none remain.
        StartTest();
      }
      DisplayStatistics();
    }

    private void DisplayStatistics() {
      if (DateTime.UtcNow - _lastStat > TimeSpan.FromMilliseconds(500)) {
        lbCPULoadRate.Text = string.Format("CPU load rate: {0:0} %", _cpuCounter.NextValue());
        lbGridSize.Text = string.Format("Grid size: {0:0}x{1:0}", grid.ActualWidth, grid.ActualHeight);
        // Rate over the interval since the last refresh: 600 updates in 500 ms gives 1200
        // updates/sec.
        var rate = 1000 * (_updatesCount - _lastStatCount) / (DateTime.UtcNow - _lastStat).TotalMilliseconds;
        lbUpdateRate.Text = string.Format("Update rate: {0:0} updates/sec", rate);
        var visibleRowsCount = grid.Rows.BottomVisibleRow != null &&
          grid.Rows.TopVisibleRow != null ? grid.Rows.BottomVisibleRow.VisibleIndex - grid.Rows.TopVisibleRow.VisibleIndex : 0;
        var visibleCellsCount = grid.Headers[0].Count * visibleRowsCount;
        // Uses the current row count, where the log in OnUpdateCell uses the scenario's
        // _rowsCount.
        var totalCellsCount = grid.Headers[0].Count * grid.Rows.Count;
        double ratio = totalCellsCount != 0 ? (double)visibleCellsCount / totalCellsCount : 0;
        lbVisibleBoundsUpdateRate.Text = string.Format("Update rate in visible bounds: {0:0} updates/sec", ratio * rate);
        gbStatistics.Visibility = System.Windows.Visibility.Visible;
        // Makes this point the baseline for the next interval's rate.
        _lastStatCount = _updatesCount;
        _lastStat = DateTime.UtcNow;
      }
    }

    private static readonly HighPerformanceTimer HiPerfTimer = new HighPerformanceTimer();

    private void OnStartClick(object sender, System.Windows.RoutedEventArgs e) {
      panel.IsEnabled = false;
      _stopping = false;
      Logger.Log(string.Format("Performance measurement when Wpf Grid groups rows."));
      Helper.DoEvents();
      // Ten rounds of 10000, 20000, ... up to 100000 rows.
      for (var testNumber = 0; testNumber < 10 && !_stopping; ++testNumber) {
        grid.Headers[0].SortedColumns.Clear();
        grid.Rows.Clear();
        // Grouping is cleared so each round times grouping from an ungrouped grid.
        grid.Headers[0].GroupedColumns.Clear();
        for (var i = 0; i < (testNumber + 1) * 10000 && !_stopping; ++i) {
          var s = new TestDataObject();
          s.Value0 = _random.Next() % GroupCount;
          grid.Rows.Add(s);
        }

        // Measure the time required for grouping the rows
        HiPerfTimer.Start();
        grid.Headers[0]["Value0"].Grouped = true;
        grid.Headers[0]["Value0"].Visible = false;
        HiPerfTimer.Stop();
        // Duration is logged as milliseconds: 20000 rows grouped in 40 ms gives 500000 rows/sec. A
        // zero duration yields 0 instead of dividing by zero.
        var updatesPerSecond = HiPerfTimer.Duration > 0 ?
          (int)(1000 * (testNumber + 1) * 10000 / HiPerfTimer.Duration) : 0;
        Logger.Log(string.Format("Grid grouped {0} rows in {1:0} msec. Rate: {2} rows/sec", (testNumber + 1) * 10000, HiPerfTimer.Duration, updatesPerSecond));
        Helper.DoEvents();
      }
      panel.IsEnabled = true;
      Logger.Log(string.Format("Test completed"));
    }

    private void OnStartRealTimeClick(object sender, System.Windows.RoutedEventArgs e) {
      // Appends the twelve row counts to whatever is still queued.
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
      Logger.Log(string.Format("Application measures performance of Wpf Grid while real-time regrouping. It may take a little time..."));
      _stopping = false;
      StartTest();
    }

    private void StartTest() {
      if (_updateScenarios.Count > 0 && !_stopping) {
        _rowsCount = _updateScenarios[0];
        _updateScenarios.RemoveAt(0);
        grid.StopLoadBalancingProcess();
        grid.Headers[0].SortedColumns.Clear();
        grid.Rows.Clear();
        for (var i = 0; i < _rowsCount && !_stopping; ++i) {
          var s = new TestDataObject();
          // Keys are spread evenly: 100 rows gives 100/20 = 5 rows per key (keys 0..19), and 10
          // rows gives 10 groups of one row.
          var groups = Math.Min(_rowsCount, GroupCount);
          s.Value0 = i / (_rowsCount / groups);
          grid.Rows.Add(s);
        }
        // Measuring waits again for IsLimitFound with the new row count.
        _measuring = false;
        panel.IsEnabled = false;
        // OnUpdateCell runs from the grid's ProcessUpdate event, which is attached in the
        // constructor.
        grid.StartLoadBalancingProcess();
      } else {
        _measuring = false;
        panel.IsEnabled = true;
        grid.StopLoadBalancingProcess();
        Logger.Log(string.Format("Test completed"));
      }
    }

    #region IActivable Members

    public void Activate() {
      panel.IsEnabled = true;
    }

    /// <summary>
    /// Stops load balancing and clears the rows and statistics display, then sets _stopping so
    /// running loops and StartTest end.
    /// </summary>
    public void Deactivate() {
      grid.StopLoadBalancingProcess();
      _updatesCount = 0;
      _measuring = true;
      _measureStart = DateTime.UtcNow;
      _lastStatCount = 0;
      _lastStat = DateTime.UtcNow;
      gbStatistics.Visibility = System.Windows.Visibility.Hidden;

      grid.Rows.Clear();
      panel.IsEnabled = false;
      _stopping = true;
    }

    #endregion
  }
}
