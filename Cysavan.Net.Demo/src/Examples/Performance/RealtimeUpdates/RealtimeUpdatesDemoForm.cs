/*
 * Drives a grid with random cell changes at a rate the user chooses. The text boxes set the row
 * count and the updates per second. The radio buttons choose whether a WinForms timer on the UI
 * thread or a System.Threading.Timer on a pool thread calls UpdateItems. Each tick, UpdateItems
 * works out how many updates are due from the time since the last pass and writes random values
 * into random rows. The fields lastTimeStamp, updatesPerSecond and random are shared by the UI
 * handlers and those timer callbacks.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Demo.Examples.Performance.RealtimeUpdates
{
    public partial class RealtimeUpdatesDemoForm
    {
        public RealtimeUpdatesDemoForm()
        {
            // Must run first, because the controls used below are created there.
            InitializeComponent();

            lbGridSize.Text = string.Empty;
            lbAvgTime.Text = string.Empty;
            lbAvgCount.Text = string.Empty;

            // The 10 ms interval is provisional; InitializeTimers sets the real interval before
            // this timer is started.
            guiTimer = new Timer();
            guiTimer.Interval = 10;
            guiTimer.Tick += OnGuiTimerTick;

            guiAvgTimer = new Timer();
            guiAvgTimer.Interval = 1000;
            guiAvgTimer.Tick += OnGuiAvgTimerTick;
            // This timer starts at once and shows the grid's paint statistics each second,
            // whichever update source is chosen.
            guiAvgTimer.Start();

            grid.SizeChanged += OnGridSizeChanged;

            // Each assignment fires its handler. 2000 rows are added, the rate is set to 5000, and
            // checking the GUI option starts guiTimer through InitializeTimers.
            tbRowCount.Text = "2000";
            tbUpdatePerSec.Text = "5000";
            rbGuiThread.Checked = true;
        }

        #region Fields
		/// <summary>
		/// Locked around adding, removing and clearing rows in OnRowCountChanged.
		/// </summary>
		private readonly object synchro = new object();
    	/// <summary>
    	/// InitializeTimers resets this to the current time before starting a timer. The first
    	/// delta is then one interval, not the span since MinValue.
    	/// </summary>
    	private DateTime lastTimeStamp = DateTime.MinValue;
    	/// <summary>
    	/// Written by UI handlers and read from the thread-timer callback.
    	/// </summary>
    	private volatile int updatesPerSecond;
    	private Random random = new Random();
		#endregion Fields

        public delegate void CallBack();

		#region Event Handlers
		private void OnGuiAvgTimerTick(object sender, EventArgs e)
		{
			lbAvgTime.Text = String.Format("{0:0.00}", grid.AverageTime);
			lbAvgCount.Text = String.Format("{0}", grid.AverageCallsPerSecond);
		}

		private void UpdateItems()
        {
            // New timestamp and delta timestamp
            DateTime currentTimeStamp = DateTime.UtcNow;
            TimeSpan deltaTimeStamp = currentTimeStamp - lastTimeStamp;

            if (updatesPerSecond > 0 && grid.Rows.Count > 0)
            {
                // The number of updates due scales with elapsed time. For example, 10 ms at 5000
                // per second gives 10 * 5000 / 1000 = 50.
                int count = (int)(deltaTimeStamp.TotalMilliseconds * updatesPerSecond / 1000);
                // A short gap or a low rate would give 0, so each tick makes at least one update.
                count = Math.Max(1, count);

                for (int i = 0; i < count; i++)
                {
                    Row row = grid.Rows[GetRandom(grid.Rows.Count)];
                    if (row != null)
                    {
                        UpdateDataObject((DataObject)row.DataObject);
                    }
                }
            }
            // Taken after the loop, so time spent on these updates does not count toward the next
            // pass.
            lastTimeStamp = DateTime.UtcNow;
        }

        /// <summary>
        /// GetRandom(10) picks one of the ten values evenly. That value gets a random number from 0
        /// to Int32.MaxValue - 1.
        /// </summary>
        private void UpdateDataObject(DataObject dataObject)
        {
            switch (GetRandom(10))
            {
                case 0: dataObject.Value0 = GetRandom(Int32.MaxValue); break;
                case 1: dataObject.Value1 = GetRandom(Int32.MaxValue); break;
                case 2: dataObject.Value2 = GetRandom(Int32.MaxValue); break;
                case 3: dataObject.Value3 = GetRandom(Int32.MaxValue); break;
                case 4: dataObject.Value4 = GetRandom(Int32.MaxValue); break;
                case 5: dataObject.Value5 = GetRandom(Int32.MaxValue); break;
                case 6: dataObject.Value6 = GetRandom(Int32.MaxValue); break;
                case 7: dataObject.Value7 = GetRandom(Int32.MaxValue); break;
                case 8: dataObject.Value8 = GetRandom(Int32.MaxValue); break;
                case 9: dataObject.Value9 = GetRandom(Int32.MaxValue); break;
            }
        }

        /// <summary>
        /// Moves the grid toward the typed count. New random DataObjects are appended or rows are
        /// removed from the end. Non-empty text that is not a valid count leaves the rows as they
        /// are.
        /// </summary>
        private void OnRowCountChanged(object sender, EventArgs e)
        {
            int rowCount;

            // NumberStyles.Number with InvariantCulture also accepts group separators, such as
            // "2,000". Negative counts are rejected.
            if (!string.IsNullOrEmpty(tbRowCount.Text) &&
                int.TryParse(tbRowCount.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out rowCount) &&
                rowCount >= 0)
            {
            	lock (synchro)
            	{
	                if (grid.Nodes.Count < rowCount)
	                {
	                    // Need to increase
	                    long cnt = rowCount - grid.Nodes.Count;
	                    for (int i = 0; i < cnt; i++)
	                    {
	                        DataObject vm = new DataObject(random);
	                        grid.Rows.Add(vm);
	                    }
	                }
	                else if (rowCount < grid.Nodes.Count)
	                {
	                    // Need to decrease
	                    int cnt = grid.Nodes.Count - rowCount;
	                    for (int i = 0; i < cnt; i++)
	                    {
	                        // Removing the last row each time keeps the earlier rows in place.
	                        // Going from 2000 to 1500 drops rows 1500 to 1999.
	                        grid.Rows.RemoveAt(grid.Rows.Count - 1);
	                    }
	                }
            	}
            }
            else if (string.IsNullOrEmpty(tbRowCount.Text))
            {
            	lock (synchro)
            	{
            		grid.Rows.Clear();
            	}
            }
        	// Runs in every case, so the visible-update estimate follows the new row count.
        	SetUpdatesCountInVisibleBounds();
        }

        private void OnSourceCheckedChanged(object sender, EventArgs e)
        {
            InitializeTimers();
        }

        private void OnNonGuiTimerTick(object state)
        {
            UpdateItems();
        }

        private void OnGuiTimerTick(object sender, EventArgs e)
        {
            UpdateItems();
        }

        private void OnUpdatesCountChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(tbUpdatePerSec.Text))
            {
                int updatesCount;

                // Parsed with the current culture. Invalid text keeps the previous rate.
                if (int.TryParse(tbUpdatePerSec.Text, out updatesCount))
                {
                    updatesPerSecond = updatesCount;
                }
            }
            else
            {
                updatesPerSecond = 0;
            }

            // Re-creates the timer so its interval follows the new rate.
            InitializeTimers();
            SetUpdatesCountInVisibleBounds();
        }
		#endregion Event Handlers

        #region Helper Functions

        /// <summary>
        /// The interval is 1000 / rate, clamped to 10–1000 ms. At 5000/s this gives 0, then 10 ms;
        /// at 50/s it gives 20 ms. The rate itself is kept by the count in UpdateItems, not by the
        /// interval.
        /// </summary>
        private void InitializeTimers()
        {
			// Setting the text fires OnUpdatesCountChanged. That handler sets the rate to 5000 and
			// runs this method again before the lines below run.
			if (updatesPerSecond > 5000 && rbNonGuiThread.Checked)
			{
				// Will result in overflow
				tbUpdatePerSec.Text = "5000";
			}
			
        	int interval = (updatesPerSecond > 0) ? 1000 / updatesPerSecond : 10;
			interval = Math.Min(1000, interval);
			interval = Math.Max(10, interval);
			lastTimeStamp = DateTime.UtcNow;

            if (rbGuiThread.Checked)
            {
                // Disposing the thread timer stops further pool callbacks, so only one source
                // updates rows.
                if (nonGuiTimer != null)
                {
                    nonGuiTimer.Dispose();
                    nonGuiTimer = null;
                }

                guiTimer.Interval = interval;
                guiTimer.Start();
            }
            else if (rbNonGuiThread.Checked)
            {
                guiTimer.Stop();

                if (nonGuiTimer != null)
                {
                    nonGuiTimer.Dispose();
                }

                // A due time of 0 makes the first callback run at once. Later callbacks come every
                // interval on pool threads.
                nonGuiTimer = new System.Threading.Timer(OnNonGuiTimerTick, null, 0, interval);
            }
        }

        private void OnGridSizeChanged(object sender, EventArgs e)
        {
            lbGridSize.Text = string.Format("{0} x {1}",
                grid.Size.Width, grid.Size.Height);

            SetUpdatesCountInVisibleBounds();
        }

        /// <summary>
        /// Scales the rate by the share of rows that are visible. For example, rows 10–34 visible
        /// gives 25. With 2000 rows at 5000/s, 5000 * 25 / 2000 truncates to 62 upd/sec.
        /// </summary>
        private void SetUpdatesCountInVisibleBounds()
        {
            int visibleCount = (grid.Rows.TopVisibleRow != null && grid.Rows.BottomVisibleRow != null) ?
				grid.Rows.BottomVisibleRow.VisibleIndex - grid.Rows.TopVisibleRow.VisibleIndex + 1 :
				0;
            int updatesPerSec = (grid.Rows.Count > 0) ? updatesPerSecond * visibleCount / grid.Rows.Count : 0;
        	lbVisibleUpdates.Text = string.Format("{0} upd/sec", updatesPerSec);
        }

    	private int GetRandom(int max)
    	{
    		int val = random.Next();
    		// When Next returns 0, the generator is replaced by a new one, though this call still
    		// uses the 0.
    		if (val == 0)
    			random = new Random();

    		// The result is in the range 0 to max - 1. A max of zero or below gives 0.
    		return (max > 0) ? (val % max) : 0;
    	}
		#endregion Helper Functions
    } // class RealtimeUpdatesDemoForm
}
