/*
 * Drives a load test of the grid. The constructor binds a thread-safe list to the grid, adds 5000
 * TestClass items and starts a 10 ms dispatcher timer. Each tick changes random items, as many as
 * trackBar.Value, and the grid's RowUpdated event makes each changed cell blink. Whenever at least
 * a second has passed, the tick writes size and rate figures to the labels and clears the update
 * counter. A checkbox turns a row filter on and off.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Cysavan.Wpf.Controls;
using Cysavan.Wpf.Data;
using Cysavan.Wpf.Utils;

namespace Cysavan.Wpf.Grid.PerfDemo
{
    public partial class MainWindow
    {
        private readonly ThreadSafeBindingList<TestClass> _bindingList = new ThreadSafeBindingList<TestClass>();
        private readonly DispatcherTimer _timer;
        /// <summary>
        /// Counts updates since the last report and is cleared after each one, so the label reads
        /// it as updates per second.
        /// </summary>
        private long _processedUpdates;
        /// <summary>
        /// MinValue makes the first tick report at once, using only that tick's count.
        /// </summary>
        private DateTime _lastTick = DateTime.MinValue;
        private readonly Random _random = new Random();
        private readonly Brush _red;
        private readonly Brush _green;

        public MainWindow()
        {
            InitializeComponent();
            // Both brushes fade from alpha 155 at the centre, through 100 at offset 0.6, to fully
            // transparent at the edge.
            _red = new RadialGradientBrush(new GradientStopCollection { 
                    new GradientStop(Color.FromArgb(0, 255, 0, 0), 1),
                    new GradientStop(Color.FromArgb(100, 255, 0, 0), 0.6),
                    new GradientStop(Color.FromArgb(155, 255, 0, 0), 0),
                    });
            _green = new RadialGradientBrush(new GradientStopCollection { 
                    new GradientStop(Color.FromArgb(0, 0, 255, 0), 1),
                    new GradientStop(Color.FromArgb(100, 0, 255, 0), 0.6),
                    new GradientStop(Color.FromArgb(155, 0, 255, 0), 0),
                    });
            grid.ItemsSource = _bindingList;
            grid.RowUpdated += (sender, args) =>
                           {
                               // Only the changed field's cell blinks, for one second, red or
                               // green at random.
                               Cell cell = args.Row[args.DataField.Id];
                               cell.Blink(TimeSpan.FromMilliseconds(1000), _random.Next() % 2 == 0 ? _red : _green);
                           };
            _timer = new DispatcherTimer();
            _timer.Tick += OnTimerTick;
            _timer.Interval = TimeSpan.FromMilliseconds(10);
            _timer.Start();

            // Seeds the list so the timer has items to update from its first tick.
            OnAdd5000ItemsClick(this, new RoutedEventArgs());
        }

        private void OnTimerTick(object sender, EventArgs e) {
            if (_bindingList.Count > 0) {
                // trackBar.Value is read once per tick, and random picks may hit the same item
                // more than once.
                for (int i = (int)trackBar.Value, j = 0; j < i; j++) {
                    _processedUpdates++;
                    TestClass tc = _bindingList[_random.Next(_bindingList.Count)];
                    tc.UpdateRandomValue();
                }
            }
            if (DateTime.UtcNow - _lastTick > TimeSpan.FromSeconds(1)) {
                lbVisibleSize.Text = string.Format("Grid visible size: {0:0}x{1:0}", grid.ActualWidth, grid.ActualHeight);
                lbTotalUpdates.Text = string.Format("Total updates/sec: {0}", _processedUpdates);
                Row r1 = grid.Rows.TopVisibleRow, r2 = grid.Rows.BottomVisibleRow;
                long visible = 0;
                if (r1 != null && r2 != null && grid.Rows.Count > 0) {
                    // Scales the count by the share of rows on screen, multiplying before dividing
                    // so the long division keeps the result: 1000 updates, visible indices 10 to
                    // 40 and 5000 rows give 1000*30/5000 = 6.
                    visible = _processedUpdates * (r2.VisibleIndex - r1.VisibleIndex) / grid.Rows.Count;
                }
                lbVisibleUpdates.Text = string.Format("Visible updates/sec: {0}", visible);
                _lastTick = DateTime.UtcNow;
                _processedUpdates = 0;
            }

        }

        private void OnAdd5000ItemsClick(object sender, RoutedEventArgs e) {
            for (int i = 0; i < 5000; i++) {
                _bindingList.Add(new TestClass());
            }
        }

        private void OnCbFilterCheckChanged(object sender, RoutedEventArgs e)
        {
            if (cbFilter.IsChecked == true)
                grid.Filter = new Filter(row => {
                        TestClass tc = (TestClass)row.DataObject;
                        // Returning true hides a row, so rows with some value above 800000 are hidden.
                        bool c = tc.Value1 > 800000 || tc.Value2 > 800000 || tc.Value3 > 800000 || tc.Value4 > 800000 || tc.Value5 > 800000 ||
                                 tc.Value6 > 800000 || tc.Value7 > 800000 || tc.Value8 > 800000 || tc.Value9 > 800000 ||
                                 tc.Value10 > 800000;
                    return c;
                });
            else 
                grid.Filter = null;
        }
    }
}
