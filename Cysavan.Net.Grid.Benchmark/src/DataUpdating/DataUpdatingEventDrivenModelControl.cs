/*
 * Benchmarks how many cell updates per second the grid can handle when its rows are bound to data
 * objects that publish change events. Pressing Start queues a list of row counts. StartTest takes
 * one, fills the grid with that many new objects and starts the grid's load-balancing process.
 * Each ProcessUpdate event then writes a random value into a random field of a random object,
 * either inline or on a thread-pool thread, and counts it. Once the grid reports its limit, a
 * five-second window is timed, logged, and StartTest moves on until the queue is empty.
 */
#region using
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using Cysavan.Net.Diagnostics;
using Cysavan.Net.Ui;

#endregion

namespace Cysavan.Net.Grid.Benchmark.DataUpdating
{
	public class DataUpdatingEventDrivenModelControl : UserControl
	{
		#region fields

		/// <summary>
		/// True while a five-second window runs; StartTest clears it so OnUpdateCell waits for
		/// grid.IsLimitFound before restarting the counters.
		/// </summary>
		private bool measuring;
		private DateTime measureStart;
		private int updatesCount;
		/// <summary>
		/// Value of updatesCount at the last statistics refresh, so the difference gives the
		/// updates made in that interval.
		/// </summary>
		private int lastStatCount;

		private readonly Random random = new Random();
		/// <summary>
		/// Row counts still to run, consumed from the front by StartTest.
		/// </summary>
		private readonly List<int> updateScenarios = new List<int>();

		private System.Windows.Forms.Timer timer;
		private PerformanceCounter cpuCounter = new PerformanceCounter();
		private DateTime lastStat = DateTime.UtcNow;
		/// <summary>
		/// Objects bound as the current scenario's rows; OnUpdateCell picks update targets from
		/// this list, not from the grid.
		/// </summary>
		private readonly List<EventPublisherDataObject> dataObjects = new List<EventPublisherDataObject>();

		#endregion

		public DataUpdatingEventDrivenModelControl()
		{
			InitializeComponent();
			this.cpuCounter.CategoryName = "Processor";
			this.cpuCounter.CounterName = "% Processor Time";
			this.cpuCounter.InstanceName = "_Total";

			this.grid.Highlighting.Fading = false;
			// The column count of this header is also the modulus OnUpdateCell uses to pick a
			// field.
			this.grid.Headers.Add(Header.FromDataType(typeof(EventPublisherDataObject)));

			foreach (Column column in this.grid.Headers[0])
			{
				column.Width = 80;
			}

			this.grid.PaintRow += delegate(object sender, PaintRowEventArgs e)
			{
				// x & (x ^ f) equals x & ~f, so this clears the RowSelectorImages flag whether or
				// not it was set and leaves the other parts.
				e.Parts &= e.Parts ^ PaintPart.RowSelectorImages;
				e.PaintAll();

				// The default painting has already run, so marking it handled lets the row's
				// visible index be drawn right-aligned over the row selector.
				e.Handled = true;

				using (StringFormat sf = new StringFormat())
				{
					sf.Alignment = StringAlignment.Far;

					e.Graphics.DrawString(
						e.Row.VisibleIndex.ToString(),
						SystemFonts.CaptionFont,
						SystemBrushes.InfoText,
						e.RowSelectorBounds, sf);
				}
			};

			this.grid.ProcessUpdate += new EventHandler(this.OnUpdateCell);

			this.grid.PaintRectangle += delegate(object sender, PaintRectangleEventArgs e)
			{
				// Only an empty grid gets custom painting: the logo in the bottom-right corner and
				// the explanatory text beside it.
				if (this.grid.Nodes.Count == 0)
				{
					e.PaintAll();
					e.Handled = true;

					Point location = new Point(
						e.Grid.Width - Properties.Resources.logo.Width,
						e.Grid.Height - Properties.Resources.logo.Height);

					e.Graphics.DrawImage(
						Properties.Resources.logo,
						new Rectangle(location, Properties.Resources.logo.Size));

					Rectangle bounds = this.grid.ClientRectangle;
					// The text area stops short of the logo's width and is shifted 10 px right and
					// 30 px down.
					bounds.Width -= Properties.Resources.logo.Width;
					bounds.Offset(10, 30);

					using (Font font = new Font(
						"verdana", 13.0F, GraphicsUnit.Pixel))
					using (Brush brush = new SolidBrush(Color.FromArgb(85, 102, 85)))
					using (StringFormat sf = new StringFormat())
					{
						sf.Alignment = StringAlignment.Near;
						sf.LineAlignment = StringAlignment.Near;
						// Same bit trick as the row painter: it clears NoWrap so the text wraps
						// within bounds.
						sf.FormatFlags &= StringFormatFlags.NoWrap ^ sf.FormatFlags;

						e.Graphics.DrawString(
							"Event-driven model assumes that data implements INotifyPropertyChanged interface.\r\n\r\n" +
							"All operations in a grid are performed only in GUI thread. If data changes in another thread, the grid performs the required synchronization, usually synchronous data transfer to GUI thread. Event-driven model may feature asynchronous transfer of notifications when the calling thread is not blocked.\r\n\r\n" +
							"In general, grid characteristics in this mode are similar to non-event mode. The main distinction is the ability to synchronize data with asynchronous call that doesn’t block the called thread. This synchronization method consumes more resources, however it is more thread-safe and helps to prevent thread deadlocks.",
							font,
							brush,
							bounds, sf);
					}
				}
			};
		}

		#region methods

		/// <summary>
		/// Empties the queue, resets the counters, hides the statistics and re-enables the options;
		/// measuring is left true with a fresh start time.
		/// </summary>
		public void StopTest()
		{
			this.grid.StopLoadBalancingProcess();
			this.updateScenarios.Clear();

			this.updatesCount = 0;
			this.measuring = true;
			this.measureStart = DateTime.UtcNow;
			this.lastStatCount = 0;
			this.lastStat = DateTime.UtcNow;

			this.gbStatistics.Visible = false;
			this.grid.Rows.Clear();

			this.btnStart.Enabled = true;
			this.cbEnableSort.Enabled = true;
			this.cbFading.Enabled = true;
			this.cbNonGuiThread.Enabled = true;
			this.cbAsynchronous.Enabled = true;
		}

		/// <summary>
		/// Runs one scenario per call; with an empty queue it ends the run and unlocks the options.
		/// </summary>
		private void StartTest()
		{
			if (this.updateScenarios.Count > 0)
			{
				Application.DoEvents();

				grid.Highlighting.Fading = this.cbFading.Checked;

				int rowCount = this.updateScenarios[0];
				this.updateScenarios.RemoveAt(0);

				// Sorting is cleared before the rows are added and reapplied afterwards, so the
				// new rows go in unsorted.
				this.grid.StopLoadBalancingProcess();
				this.grid.Headers[0].SortedColumns.Clear();

				this.dataObjects.Clear();

				for (int i = 0; i < rowCount; i++)
				{
					this.dataObjects.Add(new EventPublisherDataObject());
				}

				this.grid.Rows.Clear();

				foreach (EventPublisherDataObject o in this.dataObjects)
				{
					this.grid.Rows.Add(o);
				}

				if (this.cbEnableSort.Checked)
				{
					this.grid.Headers[0][1].SortDirection = SortDirection.Ascending;
					this.grid.Headers[0][3].SortDirection = SortDirection.Descending;
				}

				// Cleared so the next IsLimitFound in OnUpdateCell opens a new five-second window.
				this.measuring = false;

				this.btnStart.Enabled = false;
				this.cbEnableSort.Enabled = false;
				this.cbFading.Enabled = false;
				this.cbNonGuiThread.Enabled = false;
				this.cbAsynchronous.Enabled = false;

				this.grid.StartLoadBalancingProcess();
			}
			else
			{
				this.measuring = false;

				this.btnStart.Enabled = true;
				this.cbEnableSort.Enabled = true;
				this.cbFading.Enabled = true;
				this.cbNonGuiThread.Enabled = true;
				this.cbAsynchronous.Enabled = true;

				this.grid.StopLoadBalancingProcess();

				Logger.Info(String.Format("Measurement completed"));
			}
		}

		private void OnUpdateCell(object sender, EventArgs e)
		{
			// Counting restarts when the grid reports its limit, so updates made before then are
			// excluded from the result.
			if (this.grid.IsLimitFound && !this.measuring)
			{
				this.updatesCount = 0;

				this.measuring = true;
				this.measureStart = DateTime.UtcNow;
				this.lastStatCount = 0;
				this.lastStat = DateTime.UtcNow;
			}

			// Random.Next() is never negative, so the modulo gives a valid index; an empty list
			// yields null and the update is skipped but still counted.
			EventPublisherDataObject dataObject = this.dataObjects.Count > 0 ?
				this.dataObjects[this.random.Next() % this.dataObjects.Count] : null;
			int field = this.random.Next() % this.grid.Headers[0].Count;

			if (dataObject != null)
			{
				// The value is drawn here so the shared Random is used only on the calling thread,
				// never inside the pool callback.
				int value = this.random.Next();

				if (this.cbNonGuiThread.Checked)
				{
					// The property setter, and any change notification it raises, then runs on a
					// pool thread instead of the GUI thread.
					ThreadPool.QueueUserWorkItem(delegate(object state)
					{
						UpdateDataobject(dataObject, field, value);
					});
				}
				else
				{
					UpdateDataobject(dataObject, field, value);
				}
			}

			this.updatesCount++;

			// Example: 50,000 updates in the window log 10,000 updates/sec (integer division by
			// 5).
			if (this.measuring && (DateTime.UtcNow - this.measureStart > TimeSpan.FromSeconds(5)))
			{
				this.grid.StopLoadBalancingProcess();

				// Row span between the top and bottom visible rows, or 0 if either is null.
				int visibleRows = this.grid.Rows.BottomVisibleRow != null && this.grid.Rows.TopVisibleRow != null ?
					this.grid.Rows.BottomVisibleRow.VisibleIndex - this.grid.Rows.TopVisibleRow.VisibleIndex : 0;
				long gridCells = this.grid.Headers[0].Count * visibleRows;
				long allGridCells = this.grid.Headers[0].Count * this.grid.Rows.Count;

				// Example: 10 columns, 20 visible of 1,000 rows gives 200/10,000 = 0.02, so 10,000
				// updates/sec becomes 200 in visible bounds.
				double percent = allGridCells != 0 ? gridCells / (double)allGridCells : 0.0;

				Logger.Info(String.Format(
					"Grid of {0} rows, size = {2}x{3}. Maximum refresh rate: {1} updates/sec, in visible bounds: {4:0} updates/sec",
					this.grid.Rows.Count,
					this.updatesCount / 5,
					this.grid.ClientSize.Width,
					this.grid.ClientSize.Height,
					percent * this.updatesCount / 5.0));

				// Moves on to the next row count, or ends the run if none remain.
				this.StartTest();
			}

			this.DisplayStatistics();
		}

		/// <summary>
		/// Field indices above 9 fall through to default and change nothing.
		/// </summary>
		private static void UpdateDataobject(EventPublisherDataObject dataObject, int field, int value)
		{
			if (dataObject != null)
			{
				switch (field)
				{
					case 0:
						dataObject.Value0 = value;
						break;
					case 1:
						dataObject.Value1 = value;
						break;
					case 2:
						dataObject.Value2 = value;
						break;
					case 3:
						dataObject.Value3 = value;
						break;
					case 4:
						dataObject.Value4 = value;
						break;
					case 5:
						dataObject.Value5 = value;
						break;
					case 6:
						dataObject.Value6 = value;
						break;
					case 7:
						dataObject.Value7 = value;
						break;
					case 8:
						dataObject.Value8 = value;
						break;
					case 9:
						dataObject.Value9 = value;
						break;
					default:
						break;
				}
			}
		}

		private void DisplayStatistics()
		{
			// Throttles label refreshes to at most one every 500 ms.
			if (DateTime.UtcNow - this.lastStat > TimeSpan.FromMilliseconds(500))
			{
				this.lbCPULoadRate.Text = String.Format(
					"CPU load rate: {0:0} %",
					this.cpuCounter.NextValue());
				
				this.lbGridSize.Text = String.Format(
					"Grid size: {0}x{1}",
					this.grid.ClientSize.Width,
					this.grid.ClientSize.Height);

				// Example: 3,000 updates over 600 ms gives 1000 * 3000 / 600 = 5,000 updates/sec.
				double updateRate = 1000 * ( this.updatesCount - this.lastStatCount) / (DateTime.UtcNow - this.lastStat).TotalMilliseconds;

				this.lbUpdateRate.Text = String.Format(
					"Update rate: {0:0} updates/sec", updateRate);

				int visibleRows = this.grid.Rows.BottomVisibleRow != null && this.grid.Rows.TopVisibleRow != null ?
					this.grid.Rows.BottomVisibleRow.VisibleIndex - this.grid.Rows.TopVisibleRow.VisibleIndex : 0;
				long gridCells = this.grid.Headers[0].Count * visibleRows;
				long allGridCells = this.grid.Headers[0].Count * this.grid.Rows.Count;

				double percent = allGridCells != 0 ? gridCells / (double)allGridCells : 0.0;

				this.lbVisibleBoundsUpdateRate.Text = String.Format(
					"Update rate in visible bounds: {0:0} updates/sec",
					percent * updateRate);

				this.gbStatistics.Visible = true;

				// Becomes the baseline for the next interval's rate.
				this.lastStatCount = this.updatesCount;
				this.lastStat = DateTime.UtcNow;
			}
		}
		
		#endregion

		#region event handlers

		/// <summary>
		/// Appends twelve scenarios, from 10 to 100,000 rows, after any still queued, then starts
		/// the first.
		/// </summary>
		private void btnStart_Click(object sender, EventArgs e)
		{
			this.updateScenarios.Add(10);
			this.updateScenarios.Add(20);
			this.updateScenarios.Add(50);
			this.updateScenarios.Add(100);
			this.updateScenarios.Add(200);
			this.updateScenarios.Add(500);
			this.updateScenarios.Add(1000);
			this.updateScenarios.Add(5000);
			this.updateScenarios.Add(10000);
			this.updateScenarios.Add(20000);
			this.updateScenarios.Add(50000);
			this.updateScenarios.Add(100000);

			Logger.Info(String.Format("Application measures performance of .Net Grid. It may take a little time..."));

			this.StartTest();
		}

		private void cbAsynchronous_CheckedChanged(object sender, EventArgs e)
		{
			// Passes the option to the grid's Threadsafety.AsynchronousUpdates setting.
			this.grid.Threadsafety.AsynchronousUpdates = this.cbAsynchronous.Checked;
		}

		private void cbNonGuiThread_CheckedChanged(object sender, EventArgs e)
		{

		}

		#endregion

		/// <summary>
		/// Releases the performance counter and the designer components and nulls the fields, so a
		/// second call skips them.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.timer != null))
			{
				this.timer.Dispose();
				this.timer = null;
			}

			if (disposing && (this.cpuCounter != null))
			{
				this.cpuCounter.Dispose();
				this.cpuCounter = null;
			}

			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private IContainer components;

		private LoadBalancingGrid grid;
		private Button btnStart;
		private Label lbGridSize;
		private Label lbCPULoadRate;
		private Label lbUpdateRate;
		private Label lbVisibleBoundsUpdateRate;
		private CheckBox cbEnableSort;
		private CheckBox cbNonGuiThread;
		private GroupBox gbStatistics;
		private CheckBox cbFading;
		private GroupBox gbThreading;
		private CheckBox cbAsynchronous;
		private GroupBox gbFeatures;

		/// <summary>
		/// Lays out a top-docked panel holding the option groups, the statistics group and Start,
		/// with the grid filling the space below.
		/// </summary>
		private void InitializeComponent()
		{
			this.gbFeatures = new System.Windows.Forms.GroupBox();
			this.cbEnableSort = new System.Windows.Forms.CheckBox();
			this.cbFading = new System.Windows.Forms.CheckBox();
			this.gbThreading = new System.Windows.Forms.GroupBox();
			this.cbAsynchronous = new System.Windows.Forms.CheckBox();
			this.cbNonGuiThread = new System.Windows.Forms.CheckBox();
			this.gbStatistics = new System.Windows.Forms.GroupBox();
			this.lbGridSize = new System.Windows.Forms.Label();
			this.lbCPULoadRate = new System.Windows.Forms.Label();
			this.lbVisibleBoundsUpdateRate = new System.Windows.Forms.Label();
			this.lbUpdateRate = new System.Windows.Forms.Label();
			this.btnStart = new System.Windows.Forms.Button();
			this.grid = new Cysavan.Net.Grid.Benchmark.LoadBalancingGrid();
			System.Windows.Forms.Panel panel = new Panel();
			panel.SuspendLayout();
			gbFeatures.SuspendLayout();
			gbThreading.SuspendLayout();
			this.gbStatistics.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
			this.SuspendLayout();
			// 
			// panel
			// 
			panel.Controls.Add(this.gbFeatures);
			panel.Controls.Add(this.gbThreading);
			panel.Controls.Add(this.gbStatistics);
			panel.Controls.Add(this.btnStart);
			panel.Dock = System.Windows.Forms.DockStyle.Top;
			panel.Location = new Point(0, 0);
			panel.Name = "panel";
			panel.Size = new System.Drawing.Size(787, 75);
			panel.TabIndex = 0;
			// 
			// gbFeatures
			// 
			this.gbFeatures.Controls.Add(this.cbEnableSort);
			this.gbFeatures.Controls.Add(this.cbFading);
			this.gbFeatures.Location = new System.Drawing.Point(13, 8);
			this.gbFeatures.Name = "gbFeatures";
			this.gbFeatures.Size = new System.Drawing.Size(135, 61);
			this.gbFeatures.TabIndex = 12;
			this.gbFeatures.TabStop = false;
			this.gbFeatures.Text = "Features";
			// 
			// cbEnableSort
			// 
			this.cbEnableSort.AutoSize = true;
			this.cbEnableSort.Location = new System.Drawing.Point(17, 39);
			this.cbEnableSort.Name = "cbEnableSort";
			this.cbEnableSort.Size = new System.Drawing.Size(70, 17);
			this.cbEnableSort.TabIndex = 6;
			this.cbEnableSort.Text = "Sort rows";
			this.cbEnableSort.UseVisualStyleBackColor = true;
			// 
			// cbFading
			// 
			this.cbFading.AutoSize = true;
			this.cbFading.Location = new System.Drawing.Point(17, 17);
			this.cbFading.Name = "cbFading";
			this.cbFading.Size = new System.Drawing.Size(88, 17);
			this.cbFading.TabIndex = 9;
			this.cbFading.Text = "Fading effect";
			this.cbFading.UseVisualStyleBackColor = true;
			// 
			// gbThreading
			// 
			this.gbThreading.Controls.Add(this.cbAsynchronous);
			this.gbThreading.Controls.Add(this.cbNonGuiThread);
			this.gbThreading.Location = new System.Drawing.Point(154, 8);
			this.gbThreading.Name = "gbThreading";
			this.gbThreading.Size = new System.Drawing.Size(159, 61);
			this.gbThreading.TabIndex = 11;
			this.gbThreading.TabStop = false;
			this.gbThreading.Text = "Threading";
			// 
			// cbAsynchronous
			// 
			this.cbAsynchronous.AutoSize = true;
			this.cbAsynchronous.Location = new System.Drawing.Point(23, 37);
			this.cbAsynchronous.Name = "cbAsynchronous";
			this.cbAsynchronous.Size = new System.Drawing.Size(134, 17);
			this.cbAsynchronous.TabIndex = 10;
			this.cbAsynchronous.Text = "Asynchronous updates";
			this.cbAsynchronous.UseVisualStyleBackColor = true;
			this.cbAsynchronous.CheckedChanged += new System.EventHandler(this.cbAsynchronous_CheckedChanged);
			// 
			// cbNonGuiThread
			// 
			this.cbNonGuiThread.AutoSize = true;
			this.cbNonGuiThread.Location = new System.Drawing.Point(23, 14);
			this.cbNonGuiThread.Name = "cbNonGuiThread";
			this.cbNonGuiThread.Size = new System.Drawing.Size(101, 17);
			this.cbNonGuiThread.TabIndex = 7;
			this.cbNonGuiThread.Text = "Non-GUI thread";
			this.cbNonGuiThread.UseVisualStyleBackColor = true;
			this.cbNonGuiThread.CheckedChanged += new System.EventHandler(this.cbNonGuiThread_CheckedChanged);
			// 
			// gbStatistics
			// 
			this.gbStatistics.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
			this.gbStatistics.Controls.Add(this.lbGridSize);
			this.gbStatistics.Controls.Add(this.lbCPULoadRate);
			this.gbStatistics.Controls.Add(this.lbVisibleBoundsUpdateRate);
			this.gbStatistics.Controls.Add(this.lbUpdateRate);
			this.gbStatistics.Location = new System.Drawing.Point(319, 8);
			this.gbStatistics.Name = "gbStatistics";
			this.gbStatistics.Size = new System.Drawing.Size(353, 61);
			this.gbStatistics.TabIndex = 8;
			this.gbStatistics.TabStop = false;
			this.gbStatistics.Text = "Statistics";
			this.gbStatistics.Visible = false;
			// 
			// lbGridSize
			// 
			this.lbGridSize.AutoSize = true;
			this.lbGridSize.Location = new System.Drawing.Point(24, 37);
			this.lbGridSize.Name = "lbGridSize";
			this.lbGridSize.Size = new System.Drawing.Size(50, 13);
			this.lbGridSize.TabIndex = 3;
			this.lbGridSize.Text = "Grid size:";
			// 
			// lbCPULoadRate
			// 
			this.lbCPULoadRate.AutoSize = true;
			this.lbCPULoadRate.Location = new System.Drawing.Point(24, 20);
			this.lbCPULoadRate.Name = "lbCPULoadRate";
			this.lbCPULoadRate.Size = new System.Drawing.Size(76, 13);
			this.lbCPULoadRate.TabIndex = 2;
			this.lbCPULoadRate.Text = "CPU load rate:";
			// 
			// lbVisibleBoundsUpdateRate
			// 
			this.lbVisibleBoundsUpdateRate.AutoSize = true;
			this.lbVisibleBoundsUpdateRate.Location = new System.Drawing.Point(184, 37);
			this.lbVisibleBoundsUpdateRate.Name = "lbVisibleBoundsUpdateRate";
			this.lbVisibleBoundsUpdateRate.Size = new System.Drawing.Size(152, 13);
			this.lbVisibleBoundsUpdateRate.TabIndex = 5;
			this.lbVisibleBoundsUpdateRate.Text = "Update Rate in visible bounds:";
			// 
			// lbUpdateRate
			// 
			this.lbUpdateRate.AutoSize = true;
			this.lbUpdateRate.Location = new System.Drawing.Point(184, 20);
			this.lbUpdateRate.Name = "lbUpdateRate";
			this.lbUpdateRate.Size = new System.Drawing.Size(71, 13);
			this.lbUpdateRate.TabIndex = 4;
			this.lbUpdateRate.Text = "Update Rate:";
			// 
			// btnStart
			// 
			this.btnStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnStart.Image = global::Cysavan.Net.Grid.Benchmark.Properties.Resources.cysavan_logo32;
			this.btnStart.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.btnStart.Location = new System.Drawing.Point(684, 13);
			this.btnStart.Name = "btnStart";
			this.btnStart.Size = new System.Drawing.Size(91, 44);
			this.btnStart.TabIndex = 0;
			this.btnStart.Text = "Start";
			this.btnStart.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnStart.UseVisualStyleBackColor = true;
			this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
			// 
			// grid
			// 
			this.grid.BackColor = System.Drawing.SystemColors.Window;
			this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grid.Hierarchy.ButtonBehaviour = Cysavan.Net.Ui.ExpansionButtonBehaviour.HideAlways;
			this.grid.Location = new System.Drawing.Point(0, 75);
			this.grid.Name = "grid";
			this.grid.RowSelector.Visible = true;
			this.grid.RowSelector.Width = 60;
			this.grid.Size = new System.Drawing.Size(787, 263);
			this.grid.TabIndex = 1;
            this.grid.Text = "grid";
			// 
			// DataUpdatingEventDrivenModelControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.grid);
			this.Controls.Add(panel);
			this.Name = "DataUpdatingEventDrivenModelControl";
			this.Size = new System.Drawing.Size(787, 338);
			panel.ResumeLayout(false);
			gbFeatures.ResumeLayout(false);
			gbFeatures.PerformLayout();
			gbThreading.ResumeLayout(false);
			gbThreading.PerformLayout();
			this.gbStatistics.ResumeLayout(false);
			this.gbStatistics.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
