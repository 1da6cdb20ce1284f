/*
 * Performance demo that measures how much managed memory the grid uses per row. A one-second timer
 * shows the process's private bytes and the current row count. Add and Remove parse their text
 * boxes, force full collections before and after the change, and show the heap difference in total
 * and divided by the number of rows. Remove never goes past the current row count and always takes
 * rows from the end.
 */
using System;
using Cysavan.Net.Data;
using Cysavan.Net.Ui;
using System.Windows.Forms;
using Cysavan.Net.Demo.Internal;
using System.Globalization;

namespace Cysavan.Net.Demo.Examples.Performance.MemoryConsumption
{
    [Example("Memory consumption", "Performance")]
    public partial class MemoryConsumptionDemoForm : UserControl
    {
        /// <summary>
        /// This is a Windows Forms timer, so Tick runs on the UI thread and can update labels
        /// directly; Dispose in the designer part disposes it.
        /// </summary>
        readonly Timer _timer = new Timer();

        public MemoryConsumptionDemoForm()
        {
            InitializeComponent();

            lbMemoryEvolution.Text = string.Empty;
            tbAddRows.Text = "100000";
            tbRemoveRows.Text = "100000";
            lbTotalMemory.Text = string.Empty;
            lbRowsCount.Text = string.Empty;
            lbRowsCount.Text = string.Empty;

            _timer.Interval = 1000;
            _timer.Tick += OnTimerTick;
            _timer.Start();
        }

        void OnTimerTick(object sender, EventArgs e)
        {
            // Bytes are divided by 1024 twice: 52,428,800 bytes shows as "50.00 Mb".
            lbTotalMemory.Text = string.Format("{0:n2} Mb", MemoryHelper.PrivateBytes/1024.0/1024.0);
            lbRowsCount.Text = grid.Rows.Count.ToString();
        }

        void OnAddRows(object sender, EventArgs e)
        {
            int added;
            // NumberStyles.Number with the invariant culture accepts thousands separators, such as
            // "100,000". Empty text, text that fails to parse, zero or a negative count does
            // nothing.
            if (!string.IsNullOrEmpty(tbAddRows.Text)
                && int.TryParse(tbAddRows.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out added) && added > 0)
            {
                var rnd = new Random();
                // Collecting first keeps existing garbage out of the baseline, so the difference
                // covers only the new rows.
                GC.Collect();
                long before = GC.GetTotalMemory(true);
                for (int i = 0; i < added; i++)
                {
                    var dataObject = new DataObject(rnd);
                    grid.Rows.Add(dataObject);
                }
                GC.Collect();
                long after = GC.GetTotalMemory(true);
                // The division is an integer division: 40,000,000 bytes over 100,000 rows gives
                // 400 bytes per row.
                int perRow = (int)((after - before) / added);
                lbMemoryEvolution.Text = string.Format("Added {0} rows. Consumption: {1:n2} Mb, {2} bytes/row", added, (after - before) / (double)(1024 * 1024), perRow);
            }
        }

        void OnRemoveRows(object sender, EventArgs e)
        {
            int removed;
            if (!string.IsNullOrEmpty(tbRemoveRows.Text)
                && int.TryParse(tbRemoveRows.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out removed) && removed >= 0)
            {
                // A request larger than the grid is cut down: asking for 100,000 rows with 30,000
                // present removes 30,000.
                removed = Math.Min(removed, grid.Rows.Count);
                if (removed > 0)
                {
                    GC.Collect();
                    long before = GC.GetTotalMemory(true);
                    for (int i = 0; i < removed; i++)
                    {
                        grid.Rows.RemoveAt(grid.Rows.Count - 1);
                    }
                    GC.Collect();
                    long after = GC.GetTotalMemory(true);
                    // The order is reversed from adding, since memory goes down when rows are
                    // removed.
                    int perRow = (int)((before - after) / removed);
                    lbMemoryEvolution.Text = string.Format("Removed {0} rows. Collected: {1:n2} Mb, {2} bytes/row", removed, (before - after) / (double)(1024 * 1024), perRow);
                }
            }
        }
    }
}
