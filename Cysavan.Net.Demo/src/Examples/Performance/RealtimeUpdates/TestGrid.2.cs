using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Cysavan.Net.Demo.Internal;

namespace Cysavan.Net.Demo.Examples.Performance.RealtimeUpdates
{
    /// <summary>
    /// Test grid.
    /// </summary>
    public class TestGrid : Ui.Grid
    {
        /// <summary>
        /// Timer used to collect metrics each second.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// Number of calls OnPaint has been issued during a second.
        /// </summary>
        private int currentCount;
        /// <summary>
        /// Number of calls OnPaint has been issued during last second.
        /// </summary>
        private int lastCount;

        /// <summary>
        /// Duration of each call of OnPaint.
        /// </summary>
        private readonly HighPerformanceTimer highPerfTimer;

        /// <summary>
        /// Array of metrics.
        /// </summary>
        private readonly Queue<double> timeMetrics = new Queue<double>();

        /// <summary>
        /// Initialize a new instance of the <see cref="TestGrid" /> class.
        /// </summary>
        public TestGrid()
        {
            // The timer object is created before InitializeComponent, so OnPaint always has a
            // timer to use.
            highPerfTimer = new HighPerformanceTimer();

            // initialize a new instance of grid
            InitializeComponent();

            // create timer which replies for run-time visualization
            timer = new Timer {Interval = 1000};

            // add event to visualize metrics
            timer.Tick += OnTick;

            // run timer
            timer.Start();
        }

        /// <summary>
        /// Occurs when visualization timer ticks.
        /// </summary>
        private void OnTick(object sender, EventArgs e)
        {
            // Each tick saves the paint count of the last second and starts a new count, so
            // AverageCallsPerSecond reports the last complete second.
            lastCount = currentCount;
            currentCount = 0;
        }

        /// <summary>
        /// Raises Paint event.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            currentCount++;
            // Only base.OnPaint is timed, so the queue work after it is not counted in the
            // duration.
            highPerfTimer.Start();
            base.OnPaint(e);
            highPerfTimer.Stop();

            timeMetrics.Enqueue(highPerfTimer.Duration);

            // Keeps only the last 10 durations, so AverageTime is a moving average over the 10
            // most recent paints.
            if (timeMetrics.Count > 10)
                timeMetrics.Dequeue();
        }
        /// <summary>
        /// Gets the average time of OnPaint execution.
        /// </summary>
        public double AverageTime
        {
            get
            {
                double result = 0;
                foreach (var item in timeMetrics)
                    result += item;
                // Returns 0 before the first paint, instead of dividing by zero.
                return timeMetrics.Count > 0 ? result / timeMetrics.Count : 0;
            }
        }

        /// <summary>
        /// Gets the average calls of OnPaint per second.
        /// </summary>
        public double AverageCallsPerSecond
        {
            get { return lastCount; }
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // timer is set to null after disposal, so a second Dispose call does not dispose it
            // again.
            if (disposing && timer != null)
            {
                timer.Dispose();
                timer = null;
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region component
        private System.ComponentModel.IContainer components = null;
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }


        #endregion component
    }
}
