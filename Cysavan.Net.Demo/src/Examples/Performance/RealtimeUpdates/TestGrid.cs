/*
 * Measures its own painting: each OnPaint is counted and timed, a one-second timer turns the
 * running count into a per-second figure, and the durations of the last ten paints are averaged on
 * request.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Cysavan.Net.Demo.Internal;

namespace Cysavan.Net.Demo.Examples.Performance.RealtimeUpdates
{
	// --
	public class TestGrid : Ui.Grid
	{
		// --
		public TestGrid()
		{
			highPerfTimer = new HighPerformanceTimer();
			InitializeComponent();


			// A Windows Forms timer ticks on the UI thread, so OnTick and OnPaint never touch the
			// shared counters at the same time.
			timer = new Timer();
			timer.Interval = 1000;
			timer.Tick += new System.EventHandler(OnTick);
			timer.Start();
		}

		// --
		private void OnTick(object sender, System.EventArgs e)
		{
			// AverageCallsPerSecond reports the last completed one-second window, not the window
			// still counting.
			lastCount = currentCount;
			currentCount = 0;
		}

		// --
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			++currentCount;

			highPerfTimer.Start();
			base.OnPaint(e);
			highPerfTimer.Stop();

			timeMetrics.Enqueue(highPerfTimer.Duration);

			// The queue keeps at most 10 durations: the 11th paint is enqueued, then the oldest
			// one is dropped.
			if (timeMetrics.Count > 10)
				timeMetrics.Dequeue();
		}

		// --
		public double AverageTime
		{
			get
			{
				double time = 0;
				foreach (double t in timeMetrics)
					time += t;

				// Before any paint the queue is empty, and the result is 0 rather than a division
				// by zero.
				return timeMetrics.Count > 0 ? time / timeMetrics.Count : 0;
			}
		}

		// --
		public double AverageCallsPerSecond
		{
			get { return lastCount; }
		}

		// --
		protected override void Dispose(bool disposing)
		{
			if (disposing && timer != null)
			{
				timer.Dispose();
				// Setting the timer to null makes a second Dispose skip it.
				timer = null;
			}

			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		#region Private fields

		// --
		private Timer timer;
		private int currentCount;
		private int lastCount;

		// --
		private readonly Queue<double> timeMetrics = new Queue<double>();
		private readonly HighPerformanceTimer highPerfTimer;

		// --
		private System.ComponentModel.IContainer components;

		#endregion

		#region Generated code

		// --
		private void InitializeComponent()
		{
			this.components = new Container();
		}

		#endregion
	}
}
