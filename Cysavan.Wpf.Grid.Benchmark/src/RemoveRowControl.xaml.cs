/*
 * Runs a timed benchmark that removes every row of the grid, either from the end, from the
 * beginning, or from random positions after the grid is sorted, and logs the removal rate per
 * batch. Deactivate and the click handler share the _stopping flag. The handler fills an empty
 * grid, optionally sorts it, then removes rows one at a time, pausing the static timer around each
 * batch report.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Cysavan.Wpf.Grid.Benchmark.Utils;

namespace Cysavan.Wpf.Grid.Benchmark
{
    /// <summary>
    /// Interaction logic for RemoveRowControl.xaml
    /// </summary>
    public partial class RemoveRowControl : IActivable
    {
        /// <summary>
        /// Static, so every instance of this control shares one timer.
        /// </summary>
        private static readonly HighPerformanceTimer HiPerfTimer = new HighPerformanceTimer();
        /// <summary>
        /// Read only by the population and removal loops, so a Deactivate takes effect only if it
        /// runs while the click handler is still executing, i.e. from inside a Helper.DoEvents
        /// call.
        /// </summary>
        private bool _stopping = false;

        public RemoveRowControl()
        {
            InitializeComponent();
        }

        public void Activate()
        {
            panel.IsEnabled = true;
        }

        public void Deactivate()
        {
            _stopping = true;
            panel.IsEnabled = false;
        }

        private void OnStartButtonClick(object sender, RoutedEventArgs e)
        {
            var rnd = new Random();
            panel.IsEnabled = false;
            // Clears any sort left by an earlier run, so the end and beginning modes work on
            // unsorted rows.
            grid.Headers[0].SortedColumns.Clear();
            // These defaults stay in force when no radio button is checked.
            int count = 500000;
            int rowsToAddOrRemove = 10000;
            int i;

            if (rbFromEnd.IsChecked == true)
            {
                Logger.Log("Performance measurement when rows are removed from the end of grid");
                count = 500000;
                rowsToAddOrRemove = 10000;
            }
            else if (rbFromBeginning.IsChecked == true)
            {
                Logger.Log("Performance measurement when rows are removed from the beginning of grid");
                count = 100000;
                rowsToAddOrRemove = 10000;
            }
            else if (rbFromSortedGrid.IsChecked == true)
            {
                Logger.Log("Performance measurement when rows are removed from sorted grid");
                count = 100000;
                rowsToAddOrRemove = 10000;
            }

            _stopping = false;
            // Rows are added only to an empty grid; a rerun after a stopped run works on the rows
            // that remain.
            if (grid.Rows.Count == 0)
            {
                Logger.Log($"Prepare Wpf Grid and populate it with {count} rows...");
                Helper.DoEvents();
                for (i = 0; i < count && !_stopping; i++)
                {
                    grid.Rows.Add(new TestDataObject());
                }
            }

            if (rbFromSortedGrid.IsChecked == true)
            {
                Logger.Log($"Sort {count} rows...");
                Helper.DoEvents();
                // Sets directions on columns 1 and 3 of the first header. This fills the
                // SortedColumns collection that is cleared at the start of each run.
                grid.Headers[0][1].SortDirection = Cysavan.Wpf.Controls.SortDirection.Ascending;
                grid.Headers[0][3].SortDirection = Cysavan.Wpf.Controls.SortDirection.Descending;
                Logger.Log($"Now remove them from random positions...");
                Helper.DoEvents();
            }

            HiPerfTimer.Start();
            // After each removal Rows.Count equals i. With 100000 rows, i starts at 99999 and the
            // first report fires at i = 90000, after 10000 removals.
            for (i = grid.Rows.Count - 1; i >= 0 && !_stopping; --i)
            {
                if (rbFromEnd.IsChecked == true)
                {
                    grid.Rows[grid.Rows.Count - 1].Remove();
                }
                else if (rbFromBeginning.IsChecked == true)
                {
                    grid.Rows[0].Remove();
                }
                else
                {
                    // Rows.Count is at least i + 1, so it is never zero here. Next() is
                    // non-negative, so the index falls in 0..Count-1.
                    int index = rnd.Next() % grid.Rows.Count;
                    grid.Rows[index].Remove();
                }

                // The timer is stopped before logging and restarted after DoEvents, so only
                // removals are timed.
                if (i % rowsToAddOrRemove == 0)
                {
                    HiPerfTimer.Stop();
                    double duration = HiPerfTimer.Duration;
                    // Duration is in msec. For example, 10000 rows in 250 msec gives 10000000 /
                    // 250 = 40000 rows/sec. A zero duration reports 0 instead of dividing by zero.
                    var rate = duration > 0 ? (int) (1000 * rowsToAddOrRemove / duration) : 0;
                    if (rbFromEnd.IsChecked == true)
                    {
                        Logger.Log(
                            $"{rowsToAddOrRemove} rows ({i} - {i + rowsToAddOrRemove - 1}) removed from the end in {duration:0} msec. Rate: {rate} rows/sec");
                    }
                    else if (rbFromBeginning.IsChecked == true)
                    {
                        Logger.Log(
                            $"Grid of {grid.Rows.Count + rowsToAddOrRemove} rows: first {rowsToAddOrRemove} rows removed from the beginning in {duration:0} msec. Rate: {rate} rows/sec");
                    }
                    else
                    {
                        Logger.Log(
                            $"Grid of {grid.Rows.Count + rowsToAddOrRemove} rows: random {rowsToAddOrRemove} rows removed from the sorted grid in {duration:0} msec. Rate: {rate} rows/sec");
                    }
                    Helper.DoEvents();
                    HiPerfTimer.Start();
                }
            }
            HiPerfTimer.Stop();
            // Re-enables the controls, which were disabled so the run cannot be started again
            // while DoEvents pumps input.
            panel.IsEnabled = true;
            Logger.Log($"Removing finished");
        }
    }
}
