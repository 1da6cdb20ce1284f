/*
 * Measures the memory used by grid rows. Buttons add a parsed number of random DataObject rows or
 * remove that many from the end. Each action brackets the work with full garbage collections and
 * reports the managed heap change in total and per row. A DispatcherTimer refreshes the private
 * bytes display every second from construction until Dispose, which also clears the rows and
 * bindings.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using Cysavan.Wpf.Grid.Demo.ExamplesHelper;
using Cysavan.Wpf.Grid.Demo.Internal;
using Cysavan.Wpf.Grid.Demo.Utils;
 
namespace Cysavan.Wpf.Grid.Demo.Examples.Performance.MemoryConsumption
{
    /// <summary>
    /// Interaction logic for MemoryConsumptionDemo.xaml
    /// </summary>
    public partial class MemoryConsumptionDemo : IDisposable
    {
        #region Constructors
 
        /// <summary>
        /// Constructor
        /// </summary>
        public MemoryConsumptionDemo()
        {
            InitializeComponent();
            // Shows the figure at once instead of after the first tick, divided by 1024*1024 and
            // printed with two decimals.
            tbPrivateBytes.Text = string.Format("{0:n2} Mb", MemoryHelper.PrivateBytes/(1024.0*1024));
            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromSeconds(1);
            _timer.Tick += (d, e) => tbPrivateBytes.Text = string.Format("{0:n2} Mb", MemoryHelper.PrivateBytes/(1024.0*1024));
            _timer.Start();
        }
        #endregion
 
        #region Private methods
        private readonly DispatcherTimer _timer;
 
        /// <summary>
        /// Add rows
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBtnAddRowsClick(object sender, RoutedEventArgs e)
        {
            // The invariant culture with NumberStyles.Number accepts "1,000" as 1000, and zero,
            // negative or unparsable input does nothing.
            int count;
            if (string.IsNullOrEmpty(tbAddRows.Text) == false
                && int.TryParse(tbAddRows.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out count)
                && count > 0)
            {
                var r = new Random();
                // Collecting first and then letting GetTotalMemory wait for collection gives a
                // settled baseline, so earlier garbage is not charged to the new rows.
                GC.Collect();
                var m1 = GC.GetTotalMemory(true);
                for (int i = 0; i < count; i++)
                {
                    var dataObject = new DataObject(r);
                    grid.Rows.Add(dataObject);
                }
                GC.Collect();
                var m2 = GC.GetTotalMemory(true);
                // Integer bytes per row, so 1000 rows that grow the heap by 2,000,000 bytes report
                // 2000 bytes/row and 1.91 Mb.
                var delta = (int) ((m2 - m1)/count);
                tbStat.Text = string.Format("Added {0} rows. Consumption: {1:n2} Mb, {2} bytes/row", count, (m2 - m1)/(1024.0*1024), delta);
                tbRowCount.Text = string.Format("{0}", grid.Rows.Count);
            }
        }
 
        /// <summary>
        /// Remove rows
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBtnRemoveRowsClick(object sender, RoutedEventArgs e)
        {
            int count;
            if (string.IsNullOrEmpty(tbRemoveRows.Text) == false
                && int.TryParse(tbRemoveRows.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out count)
                && count >= 0)
            {
                // Clamps to the rows present, so asking for 50 with 20 rows removes 20. A result
                // of 0 skips both the measurement and the division by count.
                count = Math.Min(count, grid.Rows.Count);
                if (count > 0)
                {
                    GC.Collect();
                    var m1 = GC.GetTotalMemory(true);
                    for (int i = 0; i < count; i++)
                    {
                        // Always removes the current last row, so the loop never shifts earlier
                        // rows.
                        grid.Rows.RemoveAt(grid.Rows.Count - 1);
                    }
                    GC.Collect();
                    var m2 = GC.GetTotalMemory(true);
                    var delta = (int) ((m1 - m2)/count);
                    tbStat.Text = string.Format("Removed {0} rows. Collected: {1:n2} Mb, {2} bytes/row", count, (m1 - m2)/(1024.0 * 1024), delta);
                    tbRowCount.Text = string.Format("{0}", grid.Rows.Count);
                }
            }
        }
        #endregion
 
        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Empties the rows and stops the per-second updates before clearing every binding on
            // the control.
            grid.Rows.Clear();
            _timer.Stop();
            BindingOperations.ClearAllBindings(this);
        }
    }
}
