/*
 * Measures how quickly rows can be added to the grid in one of three modes: appended to the end,
 * inserted at the beginning, or added to a grid sorted on two columns. A start click clears any
 * sorting and existing rows, then takes a row count and logging interval from the checked radio
 * button. It then adds rows in a loop and logs the time and rows-per-second rate for each
 * completed interval.
 */
using System.Windows;
using System.Windows.Controls;
using Cysavan.Wpf.Grid.Benchmark.Utils;

namespace Cysavan.Wpf.Grid.Benchmark
{
    public partial class AddRowControl : IActivable
    {
        private static readonly HighPerformanceTimer HiPerfTimer = new HighPerformanceTimer();
        /// <summary>
        /// Set by Deactivate and cleared at each start; the loop checks it before every row so a
        /// run can end early.
        /// </summary>
        private bool _stopping = false;

        public AddRowControl()
        {
            InitializeComponent();
        }

        public void Activate()
        {
            controlPanel.IsEnabled = true;
        }

        public void Deactivate()
        {
            _stopping = true;
            controlPanel.IsEnabled = false;
        }

        private void OnStartButtonClick(object sender, RoutedEventArgs e)
        {
            controlPanel.IsEnabled = false;
            _stopping = false;
            Helper.DoEvents();
            // Sorting left over from an earlier sorted-grid run would otherwise also apply to the
            // end and beginning modes.
            grid.Headers[0].SortedColumns.Clear();
            if (grid.Rows.Count > 0)
            {
                Logger.Log("Prepare Wpf Grid and remove all existing rows");
                grid.Rows.Clear();
            }
            
            // These defaults match the end mode and apply if no radio button is checked.
            int rowCount = 500000,  measurementInterval = 10000;
            if(rbToEnd.IsChecked == true)
            {
                Logger.Log($"Performance measurement when rows are inserted to the end of grid");
                rowCount = 500000; measurementInterval = 10000;
            }
            else if(rbToBeginning.IsChecked == true )
            {
                Logger.Log($"Performance measurement when rows are inserted to the beginning of grid");
                rowCount = 2000; measurementInterval = 50;
            }
            else if(rbToSortedGrid.IsChecked == true)
            {
                Logger.Log($"Performance measurement when rows are inserted to sorted grid");
                rowCount = 100000; measurementInterval = 10000;
                grid.Headers[0][1].SortDirection = Cysavan.Wpf.Controls.SortDirection.Ascending;
                grid.Headers[0][3].SortDirection = Cysavan.Wpf.Controls.SortDirection.Descending;
            }

            HiPerfTimer.Start();
            for (int i = 0; i < rowCount && !_stopping; i++)
            {
                var row = grid.Rows.Add(new TestDataObject());
                if (rbToBeginning.IsChecked == true)
                {
                    // Moving each new row to index 0 turns the append into an insert at the front,
                    // which is why this mode uses far smaller counts.
                    row.ChildIndex = 0;
                }

                // With an interval of 10000, i = 9999 logs rows 0 - 9999.
                if ((i + 1) % measurementInterval == 0 && i > 0)
                {
                    HiPerfTimer.Stop();
                    var duration = HiPerfTimer.Duration;
                    // Duration is in msec, so 10000 rows in 250 msec gives 40000 rows/sec; a zero
                    // duration reports 0 rather than dividing by zero.
                    var rate = duration > 0 ? (int)(1000 * measurementInterval / duration) : 0;
                    Logger.Log($"Rows {i + 1 - measurementInterval} - {i} added in {duration:0} msec. Rate: {rate} rows/sec");
                    Helper.DoEvents();
                    // The timer restarts only after logging, so logging time is left out of the
                    // next interval.
                    HiPerfTimer.Start();
                }
            }

            // Rows after the last full interval are timed but never logged.
            HiPerfTimer.Stop();
            controlPanel.IsEnabled = true;
            Logger.Log($"Adding completed");
        }
    }
}
