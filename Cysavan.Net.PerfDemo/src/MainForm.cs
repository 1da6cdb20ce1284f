/*
 * Drives a grid stress test. A 10 ms timer picks random TestClass items from the list bound to the
 * grid and changes one value in each. Once a second, three labels report the grid size, the update
 * count and an estimate of how many updates landed in visible rows. The grid reports each change
 * through RowUpdated, which tints the cell by parity, and a checkbox swaps a value filter in and
 * out.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using System.Drawing;

namespace Cysavan.Net.PerfDemo
{
    public partial class MainForm : Form
    {
        readonly Random _random = new Random();
        /// <summary>
        /// Grid data source. Items are added only by btnPopulate_Click.
        /// </summary>
        readonly Data.ThreadSafeBindingList<TestClass> _bindingList = new Data.ThreadSafeBindingList<TestClass>();
        readonly Timer _timer = new Timer();
        /// <summary>
        /// MinValue makes the first tick refresh the labels at once.
        /// </summary>
        DateTime _lastTick = DateTime.MinValue;

        public MainForm()
        {
            InitializeComponent();
            _bindingList.AllowNew = false;
            grid.DataSource = _bindingList;

            // performance optimization
            grid.Highlighting.Enabled = false;
            grid.Highlighting.Fading = false;
            grid.Highlighting.Enabled = false;

            _timer.Tick += OnTimerTick;
            _timer.Interval = 10;
            _timer.Start();
            // Fills the first 1000 rows. The Windows Forms timer ticks on the UI thread, so no
            // tick can run before this call returns.
            btnPopulate_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// Counts the updates made since the last label refresh. Each refresh reports it and then
        /// resets it to zero.
        /// </summary>
        long _processedUpdates;

        void OnTimerTick(object sender, EventArgs e)
        {
            // update bunch of properties
            if (_bindingList.Count > 0)
            {
                // The track bar value (0 to 1000) is the number of updates per tick, not per
                // second. At a 10 ms interval, a value of 100 asks for up to about 10000 updates a
                // second.
                int updatesPerSecond = trackBar.Value;
                for(int i = 0; i < updatesPerSecond; ++i)
                {
                    ++_processedUpdates;
                    var item = _bindingList[_random.Next(_bindingList.Count)];
                    item.UpdateRandomValue();
                }
            }

            if (DateTime.UtcNow - _lastTick > TimeSpan.FromSeconds(1))
            {
                lbVisibleSize.Text = string.Format("Grid visible size: {0}x{1}", 
                    grid.ClientRectangle.Width, grid.ClientRectangle.Height);
                lbTotalUpdates.Text = string.Format("Total updates/sec: {0}", _processedUpdates);
                var toprow = grid.Rows.TopVisibleRow;
                var bottomrow = grid.Rows.BottomVisibleRow;
                long visibleUpdates = 0;
                if(toprow != null && bottomrow != null && grid.Rows.Count > 0)
                {
                    // Scales the total by the share of rows between the top and bottom visible
                    // rows. For example, 5000 updates with visible indexes 10 and 30 in 1000 rows
                    // give 5000 * 20 / 1000 = 100. Multiplying first keeps the integer result from
                    // rounding to zero, and the checks above avoid a null dereference and division
                    // by zero.
                    visibleUpdates = _processedUpdates * (bottomrow.VisibleIndex - toprow.VisibleIndex) / grid.Rows.Count;
                }
                lbVisibleUpdates.Text = string.Format("Visible updates/sec: {0}", visibleUpdates);
                _lastTick = DateTime.UtcNow;
                _processedUpdates = 0;
            }
        }

        void btnPopulate_Click(object sender, EventArgs e)
        {
            for(int i = 0; i < 1000; ++i)
            {
                _bindingList.Add(new TestClass());
            }
        }

        private void grid_RowUpdated(object sender, Ui.GridRowUpdateEventArgs e)
        {
            // Reads the changed value by column id. An id outside Value1 to Value10 leaves value
            // at 0.
            var obj = (TestClass)e.Row.DataObject;
            int value = 0;
// ReSharper disable once PossibleNullReferenceException
            var name = e.DataField.Id;
            switch(name)
            {
                case "Value1":
                    value = obj.Value1;
                    break;
                case "Value2":
                    value = obj.Value2;
                    break;
                case "Value3":
                    value = obj.Value3;
                    break;
                case "Value4":
                    value = obj.Value4;
                    break;
                case "Value5":
                    value = obj.Value5;
                    break;
                case "Value6":
                    value = obj.Value6;
                    break;
                case "Value7":
                    value = obj.Value7;
                    break;
                case "Value8":
                    value = obj.Value8;
                    break;
                case "Value9":
                    value = obj.Value9;
                    break;
                case "Value10":
                    value = obj.Value10;
                    break;
            }

            // Even values get green and odd values get red. Alpha 100 makes the colour translucent
            // before the cell is highlighted for two seconds.
            var color = value % 2 == 0 ? Color.Green : Color.Red;
            color = Color.FromArgb(100, color);

            // highlight value
            (e.Row[e.DataField.Id]).Highlight(TimeSpan.FromSeconds(2), color);
        }

        private void cbFilterRows_CheckedChanged(object sender, EventArgs e)
        {
            if(cbFilterRows.Checked)
            {
                // Returning true hides a row, so rows with at least one value above 800000 are
                // hidden. New rows are all zeros, so they stay visible until an update pushes a
                // value past the limit.
                grid.Filter = new Ui.Filter(row =>
                    {
                        var obj = (TestClass) row.DataObject;
                        bool filtered = 
                            obj.Value1 > 800000 ||
                            obj.Value2 > 800000 ||
                            obj.Value3 > 800000 ||
                            obj.Value4 > 800000 || 
                            obj.Value5 > 800000 || 
                            obj.Value6 > 800000 ||
                            obj.Value7 > 800000 ||
                            obj.Value8 > 800000 ||
                            obj.Value9 > 800000 ||
                            obj.Value10 > 800000;
                        return filtered;
                    });
            }
            else {
                grid.Filter = null;
            }
        }
    }
}
