using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Grid.Benchmark
{
    /// <summary>
    /// Raises ProcessUpdate from a 10 ms WinForms timer, several times per tick. It raises that
    /// count until ticks arrive late, which means the GUI thread is saturated.
    /// </summary>
    internal class LoadBalancingGrid : Cysavan.Net.Ui.Grid
    {
        private Timer timer = new Timer();
        private bool isLimitFound;
        private TimeSpan lastPeriodBetweenTicks;
        private int multiplier = 1;
        private DateTime lastTick;
        private long limitCount;
        private long tickCount;
        private EventHandler processUpdate;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadBalancingGrid"/> class.
        /// </summary>
        public LoadBalancingGrid()
        {
            // The thresholds in AdjustRefreshSpeed are multiples of this interval: 30 ms and 20
            // ms.
            timer.Interval = 10;
            lastTick = DateTime.UtcNow;
            timer.Tick += timer_Tick;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is limit found.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is limit found; otherwise, <c>false</c>.
        /// </value>
        public bool IsLimitFound
        {
            get { return isLimitFound; }
        }

        /// <summary>
        /// Disposes resources of the grid and control it consists of.
        /// </summary>
        /// <param name="disposing">
        /// <b>true</b> to release both managed and unmanaged resources; <b>false</b> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && timer != null)
            {
                timer.Dispose();
                timer = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Starts the load balancing process.
        /// </summary>
        public void StartLoadBalancingProcess()
        {
            tickCount = 0;
            limitCount = 0;
            multiplier = 1;
            isLimitFound = false;
            timer.Start();
        }

        /// <summary>
        /// Stops the load balancing process.
        /// </summary>
        public void StopLoadBalancingProcess()
        {
            tickCount = 0;
            limitCount = 0;
            multiplier = 1;
            isLimitFound = false;
            timer.Stop();
        }

        /// <summary>
        /// Occurs when grid want to update cell asynchronously.
        /// </summary>
        public event EventHandler ProcessUpdate
        {
            // Synchronized accessors take a lock on this instance.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                processUpdate += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                processUpdate -= value;
            }
        }

        /// <summary>
        /// Handles the Tick event of the timer control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void timer_Tick(object sender, EventArgs e)
        {
            for (int i = 0;i < multiplier; i++)
            {
                if (processUpdate != null)
                {
                    processUpdate(this, EventArgs.Empty);
                }
            }

            // The tick period includes time spent in handlers, since the timer runs on the GUI
            // thread.
            lastPeriodBetweenTicks = DateTime.UtcNow - lastTick;
            lastTick = DateTime.UtcNow;

            // Post-increment, so adjustment starts on the 12th tick after start.
            if (tickCount++ > 10)
            {
                AdjustRefreshSpeed();
            }
        }

        /// <summary>
        /// Adjusts the refresh speed.
        /// </summary>
        private void AdjustRefreshSpeed()
        {
            // A period over 30 ms counts as overloaded. The 7th such tick, consecutive or not,
            // marks the limit.
            if (lastPeriodBetweenTicks.TotalMilliseconds > 3 * timer.Interval)
            {
                if (limitCount++ > 5)
                {
                    isLimitFound = true;
                }
            }

            // Once saturated, the multiplier steps by 1 to hover near the limit: down above 20 ms,
            // up otherwise, never below 0. Before that it ramps by 3 per tick: 4, 7, 10 and so on.
            if (isLimitFound)
            {
                if (lastPeriodBetweenTicks.TotalMilliseconds > 2 * timer.Interval)
                {
                    multiplier--;
                }
                else
                {
                    multiplier++;
                }

                multiplier = Math.Max(multiplier, 0);
            }
            else
            {
                multiplier += 3;
            }
        }
    }
}
