/*
 * Measures how many single-cell updates per second the grid keeps up with as the row count grows.
 * The Start button queues twelve row counts, and StartTest fills the grid with random rows for the
 * first count and starts the grid's 10 ms timer. Each tick raises ProcessUpdate a variable number
 * of times. OnUpdateCell writes one random cell per call, and once the grid reports its limit
 * found it counts updates for five seconds. It then logs the rate and calls StartTest again for
 * the next count, while DisplayStatistics refreshes the labels from the same counters every half
 * second.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Cysavan.Net.Diagnostics;
using Cysavan.Net.Ui;
using System.Diagnostics;
using Cysavan.Net.Grid.Benchmark.Properties;

namespace Cysavan.Net.Grid.Benchmark.DataUpdating
{
    public class DataUpdatingNonEventModelControl : UserControl
    {
        private readonly Random random = new Random();
        /// <summary>
        /// Row counts still to be measured; StartTest consumes them from the front, and an empty
        /// list means the run is over.
        /// </summary>
        private readonly List<int> updateScenarios = new List<int>();
        
        /// <summary>
        /// Sampled in DisplayStatistics; its category, counter and instance are set in the
        /// constructor.
        /// </summary>
        private PerformanceCounter cpuCounter = new PerformanceCounter();

        /// <summary>
        /// False while the grid is still searching for its update limit; while true, OnUpdateCell
        /// checks whether five seconds have passed since measureStart.
        /// </summary>
        private bool measuring;
        private DateTime measureStart;
        
        /// <summary>
        /// Time and updatesCount value at the last label refresh, used as the baseline for the next
        /// rate.
        /// </summary>
        private DateTime lastStat = DateTime.UtcNow;
        /// <summary>
        /// Counts every ProcessUpdate call, including calls that found no row to change.
        /// </summary>
        private int updatesCount;
        private int lastStatCount;

        private System.Windows.Forms.Timer timer;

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
        private GroupBox groupBox2;
        private GroupBox groupBox1;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataUpdatingNonEventModelControl"/> class.
        /// </summary>
        public DataUpdatingNonEventModelControl()
        {
            InitializeComponent();
            // The "_Total" instance of the Processor category reports the combined load of all
            // processors.
            cpuCounter.CategoryName = "Processor";
            cpuCounter.CounterName = "% Processor Time";
            cpuCounter.InstanceName = "_Total";

            // Fading stays off until StartTest copies the checkbox state at the start of each row
            // count.
            grid.Highlighting.Fading = false;
            // One header with ten columns, matching the ten values each row gets in StartTest and
            // the column index range used in OnUpdateCell.
            grid.Headers.Add(new Header());
            for (int i = 0; i < 10; i++)
            {
                grid.Headers[0].Add(new Column("id" + i, "Value" + i, 80));
            }

          
            grid.PaintRow += (sender, e) =>
                                 {
                                     // Clears only the RowSelectorImages flag: if it is set, the
                                     // XOR removes it and the AND keeps every other part; if it is
                                     // unset, the XOR adds it but the AND with the original drops
                                     // it again.
                                     e.Parts &= e.Parts ^ PaintPart.RowSelectorImages;
                                     e.PaintAll();
                                     e.Handled = true;

                                     using (StringFormat format = new StringFormat())
                                     {
                                         format.Alignment = StringAlignment.Far;
                                       

                                         // Writes the row's visible index right-aligned inside the
                                         // row selector, which InitializeComponent makes 60 pixels
                                         // wide.
                                         e.Graphics.DrawString(
                                             e.Row.VisibleIndex.ToString(),
                                             SystemFonts.CaptionFont,
                                             SystemBrushes.InfoText,
                                             e.RowSelectorBounds,
                                             format);

                                     }
                                 };


            // The grid's timer calls this handler multiplier times per tick, so the update rate
            // rises or falls with the grid's own load balancing.
            grid.ProcessUpdate += OnUpdateCell;

            // Draws the logo and the explanatory text only while the grid has no nodes, as before
            // the first run or after StopTest clears the rows.
            grid.PaintRectangle += (sender, e) =>
                                       {
                                           if (grid.Nodes.Count == 0)
                                           {
                                               e.PaintAll();
                                               e.Handled = true;
                                               // Puts the logo in the bottom-right corner; for
                                               // example, a 789x260 grid and a 100x50 logo give
                                               // (689, 210).
                                               Point logoLocation = new Point(
                                                   e.Grid.Width - Resources.logo.Width,
                                                   e.Grid.Height - Resources.logo.Height);

                                               e.Graphics.DrawImage(Resources.logo, new Rectangle(logoLocation, Resources.logo.Size));

                                               // The text area is the client area narrowed by the
                                               // logo width, then shifted 10 pixels right and 30
                                               // down.
                                               Rectangle messageRectangle = grid.ClientRectangle;
                                               messageRectangle.Width -= Resources.logo.Width;
                                               messageRectangle.Offset(10, 30);

                                               using (Font font = new Font("verdana", 13, GraphicsUnit.Pixel))
                                               {
                                                   using (Brush fore = new SolidBrush(Color.FromArgb(85, 102, 85)))
                                                   {
                                                       using (StringFormat format = new StringFormat())
                                                       {
                                                           format.Alignment = StringAlignment.Near;
                                                           format.LineAlignment = StringAlignment.Near;
                                                           // Clears NoWrap with the same AND/XOR pattern used
                                                           // for the paint parts, so the long message wraps
                                                           // inside the rectangle.
                                                           format.FormatFlags &= StringFormatFlags.NoWrap ^ format.FormatFlags;
                                                           e.Graphics.DrawString(
                                                               "Let’s say some general things about application performance. " +
                                                               "A running application consumes resources to recalculate and repaint data using GDI/GDI+ tools. " +
                                                               "Both operations are not linked with each other. Under recalculation we mean sorting, filtering, " +
                                                               "grouping and all other operations except repainting. " +
                                                               "All these operations in a grid are performed only in GUI thread. If data changes in another thread, " +
                                                               "the grid performs the required synchronization, usually synchronous data transfer to GUI thread. " +
                                                               "Event-driven model may feature asynchronous transfer of notifications when the calling thread is not blocked. " +
                                                               "Both data recalculation and repainting consume CPU resources in different proportions with different number of rows. " +
                                                               "If there are a few rows, repainting is the most resource-intensive task because most rows are contained in the visible part " +
                                                               "of the grid that requires intense repainting. When there are more rows, only few of them are in the visible area, " +
                                                               "therefore, repainting consumes less resources.\r\n\r\n" +
                                                               "It’s worth mentioning that fading effect, when every cell is repainted every 30 ms with color change, has a negative impact " +
                                                               "on performance and should not be used in real-time applications.", font, fore, messageRectangle, format);
                                                       }
                                                   }
                                               }
                                           }
                                       };
        }

        /// <summary>
        /// Stops measuring performance
        /// </summary>
        public void StopTest()
        {
            // Resets the grid's tick count, multiplier and limit flag and stops its timer, then
            // drops any pending row counts so no further count starts.
            grid.StopLoadBalancingProcess();
            updateScenarios.Clear();

            updatesCount = 0;
            measuring = true;
            measureStart = DateTime.UtcNow;

            lastStatCount = 0;
            lastStat = DateTime.UtcNow;

            gbStatistics.Visible = false;
            // With the rows gone, the PaintRectangle handler shows the logo and message again.
            grid.Rows.Clear();

            btnStart.Enabled = true;
            cbEnableSort.Enabled = true;
            cbFading.Enabled = true;
            cbNonGuiThread.Enabled = true;
        }

        /// <summary>
        /// starts measuring performance
        /// </summary>
        private void StartTest()
        {
            // Takes the next queued row count; when none is left, the else branch ends the run.
            if (updateScenarios.Count > 0)
            {
                grid.Highlighting.Fading = cbFading.Checked;
                int count = updateScenarios[0];
                updateScenarios.RemoveAt(0);
                // Stopping here also resets the grid's multiplier to 1 and clears its limit flag
                // before the rows are replaced.
                grid.StopLoadBalancingProcess();
                // Drops the previous sort so it is applied again below only when the checkbox is
                // checked.
                grid.Headers[0].SortedColumns.Clear();
                grid.Rows.Clear();

                for (int i = 0; i < count; i++)
                {
                    // Each row gets ten non-negative random integers, one for each column.
                    grid.Rows.Add(new[]
                                      {
                                          random.Next(),
                                          random.Next(),
                                          random.Next(),
                                          random.Next(),
                                          random.Next(),
                                          random.Next(),
                                          random.Next(),
                                          random.Next(),
                                          random.Next(),
                                          random.Next()
                                      });
                }

                if (cbEnableSort.Checked)
                {
                    // Sorts ascending by the second column, then descending by the fourth.
                    grid.Headers[0][1].SortDirection = SortDirection.Ascending;
                    grid.Headers[0][3].SortDirection = SortDirection.Descending;
                }

                // OnUpdateCell waits again for IsLimitFound before opening a new five-second
                // window, so the ramp-up period is not counted.
                measuring = false;
                // Options are locked while a count runs, so settings stay fixed for the whole
                // queue.
                btnStart.Enabled = false;
                cbEnableSort.Enabled = false;
                cbFading.Enabled = false;
                cbNonGuiThread.Enabled = false;

                // Restarts the timer with the multiplier at 1; the grid raises it by 3 per tick
                // until it finds its limit.
                grid.StartLoadBalancingProcess();
            }
            else
            {
                // No counts left: unlock the options and stop the timer.
                measuring = false;
                btnStart.Enabled = true;
                cbEnableSort.Enabled = true;
                cbFading.Enabled = true;
                cbNonGuiThread.Enabled = true;

                grid.StopLoadBalancingProcess();
                Logger.Info("Measurement completed");
            }
        }

        /// <summary>
        /// Called when need to update cell.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnUpdateCell(object sender, EventArgs e)
        {
            // The grid sets IsLimitFound after more than ten ticks, on the seventh tick whose gap
            // exceeds three intervals (30 ms). The first call after that opens the window and
            // zeroes the counters, so only updates made at the balanced rate are counted.
            if (grid.IsLimitFound && !measuring)
            {
                updatesCount = 0;
                measuring = true;
                measureStart = DateTime.UtcNow;

                lastStatCount = 0;
                lastStat = DateTime.UtcNow;
            }

            // random.Next() is never negative, so the modulo gives an index from 0 to Count - 1;
            // with no rows, nothing is written.
            Row row = grid.Rows.Count > 0 
                ? grid.Rows[random.Next() % grid.Rows.Count]
                : null;
            Cell cell = row != null 
                ? row[random.Next() % grid.Headers[0].Count] 
                : null;

            if (cell != null)
            {
                // The value is drawn here, on the timer's thread, and captured together with the
                // cell for the pool thread.
                int value = random.Next();
                if (cbNonGuiThread.Checked)
                {
                    // The write runs on a pool thread, so this call returns without waiting for
                    // the cell to change.
                    ThreadPool.QueueUserWorkItem(o => { cell.Value = value; });
                }
                else
                {
                    cell.Value = value;
                }
            }

            // Counted even when no cell was written, so an empty grid still advances the counters.
            updatesCount++;

            // Ends the current count five seconds after its window opened.
            if (measuring && DateTime.UtcNow - measureStart > TimeSpan.FromSeconds(5))
            {
                grid.StopLoadBalancingProcess();
                // Rows between the top and bottom visible rows; for example, top 0 and bottom 12
                // give 12, and missing rows give 0.
                int visibleRowsCount = 
                    grid.Rows.BottomVisibleRow != null && 
                    grid.Rows.TopVisibleRow != null
                        ? grid.Rows.BottomVisibleRow.VisibleIndex - grid.Rows.TopVisibleRow.VisibleIndex
                        : 0;


                // For example, 10 columns by 12 visible rows is 120 cells out of 10,000 for 1,000
                // rows, a ratio of 0.012. At 50,000 updates in five seconds that is 10,000 updates
                // per second, of which 120 fall in the visible bounds.
                long visibleCells = grid.Headers[0].Count * visibleRowsCount;
                long totalCells = grid.Headers[0].Count * grid.Rows.Count;
                double ratio = totalCells != 0 ? (double)visibleCells / totalCells : 0;
                // The argument order maps {1} to the integer rate, {2} and {3} to the client size,
                // and {4} to the visible-bounds rate.
                Logger.Info(string.Format("Grid of {0} rows, size = {2}x{3}. Maximum refresh rate: {1} updates/sec, in visible bounds: {4:0} updates/sec",
                                grid.Rows.Count,
                                updatesCount / 5,
                                grid.ClientSize.Width,
                                grid.ClientSize.Height,
                            ratio * updatesCount / 5));

                // Moves on to the next row count, or ends the run if the queue is empty.
                StartTest();
            }

            // Runs on every update, but the labels change only when 500 ms have passed.
            DisplayStatistics();
        }


        /// <summary>
        /// Displays the statistics.
        /// </summary>
        private void DisplayStatistics()
        {
            if (DateTime.UtcNow - lastStat > TimeSpan.FromMilliseconds(500))
            {
                lbCPULoadRate.Text = string.Format("CPU load rate: {0:0} %", cpuCounter.NextValue());

                lbGridSize.Text = string.Format(
                    "Grid size: {0}x{1}",
                    grid.ClientSize.Width,
                    grid.ClientSize.Height);

                // The rate over the last interval; for example, 4,000 updates in 520 ms give about
                // 7,692 updates per second.
                double updateRate =
                    (1000 * (updatesCount - lastStatCount)) / (DateTime.UtcNow - lastStat).TotalMilliseconds;

                lbUpdateRate.Text = string.Format("Update rate: {0:0} updates/sec", updateRate);


                // Same visible-cell ratio as in OnUpdateCell, applied here to the interval rate.
                int visibleRowsCount =
                    grid.Rows.BottomVisibleRow != null &&
                    grid.Rows.TopVisibleRow != null
                        ? grid.Rows.BottomVisibleRow.VisibleIndex - grid.Rows.TopVisibleRow.VisibleIndex
                        : 0;


                long visibleCells = grid.Headers[0].Count * visibleRowsCount;
                long totalCells = grid.Headers[0].Count * grid.Rows.Count;
                double ratio = totalCells != 0 ? (double)visibleCells / totalCells : 0;

                lbVisibleBoundsUpdateRate.Text = string.Format("Update rate in visible bounds: {0:0} updates/sec", ratio * updateRate);
                
                gbStatistics.Visible = true;

                // Becomes the baseline for the next interval's rate.
                lastStatCount = updatesCount;
                lastStat = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Handles the Click event of the btnStart control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnStart_Click(object sender, EventArgs e)
        {
            // Twelve row counts from 10 to 100,000, measured in this order, one per five-second
            // window.
            updateScenarios.Add(10);
            updateScenarios.Add(20);
            updateScenarios.Add(50);
            updateScenarios.Add(100);
            updateScenarios.Add(200);
            updateScenarios.Add(500);
            updateScenarios.Add(1000);
            updateScenarios.Add(5000);
            updateScenarios.Add(10000);
            updateScenarios.Add(20000);
            updateScenarios.Add(50000);
            updateScenarios.Add(100000);

            Logger.Info("Application measures performance of .Net Grid. It may take a little time...");
            StartTest();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && timer != null)
            {
                timer.Dispose();
                timer = null;
            }

            // Set to null after disposal so a second Dispose call skips it.
            if (disposing && cpuCounter != null)
            {
                cpuCounter.Dispose();
                cpuCounter = null;
            }

            if (disposing && components != null)
            {
                components.Dispose();
            }

            // The base call disposes the child controls, including the grid, whose own Dispose
            // releases its timer.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox2 = new GroupBox();
            this.cbNonGuiThread = new CheckBox();
            this.groupBox1 = new GroupBox();
            this.cbEnableSort = new CheckBox();
            this.cbFading = new CheckBox();
            this.gbStatistics = new GroupBox();
            this.lbGridSize = new Label();
            this.lbCPULoadRate = new Label();
            this.lbVisibleBoundsUpdateRate = new Label();
            this.lbUpdateRate = new Label();
            this.btnStart = new Button();
            this.grid = new LoadBalancingGrid();
            Panel panel = new Panel();
            panel.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.gbStatistics.SuspendLayout();
            ((ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // panel
            // 
            panel.Controls.Add(this.groupBox2);
            panel.Controls.Add(this.groupBox1);
            panel.Controls.Add(this.gbStatistics);
            panel.Controls.Add(this.btnStart);
            panel.Dock = DockStyle.Top;
            panel.Location = new Point(0, 0);
            panel.Name = "panel";
            panel.Size = new Size(789, 78);
            panel.TabIndex = 0;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cbNonGuiThread);
            this.groupBox2.Location = new Point(154, 8);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(148, 59);
            this.groupBox2.TabIndex = 11;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Threading";
            // 
            // cbNonGuiThread
            // 
            this.cbNonGuiThread.AutoSize = true;
            this.cbNonGuiThread.Location = new Point(30, 20);
            this.cbNonGuiThread.Name = "cbNonGuiThread";
            this.cbNonGuiThread.Size = new Size(101, 17);
            this.cbNonGuiThread.TabIndex = 7;
            this.cbNonGuiThread.Text = "Non-GUI thread";
            this.cbNonGuiThread.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cbEnableSort);
            this.groupBox1.Controls.Add(this.cbFading);
            this.groupBox1.Location = new Point(14, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(131, 59);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Features";
            // 
            // cbEnableSort
            // 
            this.cbEnableSort.AutoSize = true;
            this.cbEnableSort.Location = new Point(17, 39);
            this.cbEnableSort.Name = "cbEnableSort";
            this.cbEnableSort.Size = new Size(70, 17);
            this.cbEnableSort.TabIndex = 6;
            this.cbEnableSort.Text = "Sort rows";
            this.cbEnableSort.UseVisualStyleBackColor = true;
            // 
            // cbFading
            // 
            this.cbFading.AutoSize = true;
            this.cbFading.Location = new Point(17, 17);
            this.cbFading.Name = "cbFading";
            this.cbFading.Size = new Size(88, 17);
            this.cbFading.TabIndex = 9;
            this.cbFading.Text = "Fading effect";
            this.cbFading.UseVisualStyleBackColor = true;
            // 
            // gbStatistics
            // 
            this.gbStatistics.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.gbStatistics.Controls.Add(this.lbGridSize);
            this.gbStatistics.Controls.Add(this.lbCPULoadRate);
            this.gbStatistics.Controls.Add(this.lbVisibleBoundsUpdateRate);
            this.gbStatistics.Controls.Add(this.lbUpdateRate);
            this.gbStatistics.Location = new Point(310, 8);
            this.gbStatistics.Name = "gbStatistics";
            this.gbStatistics.Size = new Size(366, 59);
            this.gbStatistics.TabIndex = 8;
            this.gbStatistics.TabStop = false;
            this.gbStatistics.Text = "Statistics";
            this.gbStatistics.Visible = false;
            // 
            // lbGridSize
            // 
            this.lbGridSize.AutoSize = true;
            this.lbGridSize.Location = new Point(24, 37);
            this.lbGridSize.Name = "lbGridSize";
            this.lbGridSize.Size = new Size(50, 13);
            this.lbGridSize.TabIndex = 3;
            this.lbGridSize.Text = "Grid size:";
            // 
            // lbCPULoadRate
            // 
            this.lbCPULoadRate.AutoSize = true;
            this.lbCPULoadRate.Location = new Point(24, 20);
            this.lbCPULoadRate.Name = "lbCPULoadRate";
            this.lbCPULoadRate.Size = new Size(76, 13);
            this.lbCPULoadRate.TabIndex = 2;
            this.lbCPULoadRate.Text = "CPU load rate:";
            // 
            // lbVisibleBoundsUpdateRate
            // 
            this.lbVisibleBoundsUpdateRate.AutoSize = true;
            this.lbVisibleBoundsUpdateRate.Location = new Point(184, 37);
            this.lbVisibleBoundsUpdateRate.Name = "lbVisibleBoundsUpdateRate";
            this.lbVisibleBoundsUpdateRate.Size = new Size(152, 13);
            this.lbVisibleBoundsUpdateRate.TabIndex = 5;
            this.lbVisibleBoundsUpdateRate.Text = "Update Rate in visible bounds:";
            // 
            // lbUpdateRate
            // 
            this.lbUpdateRate.AutoSize = true;
            this.lbUpdateRate.Location = new Point(184, 20);
            this.lbUpdateRate.Name = "lbUpdateRate";
            this.lbUpdateRate.Size = new Size(71, 13);
            this.lbUpdateRate.TabIndex = 4;
            this.lbUpdateRate.Text = "Update Rate:";
            // 
            // btnStart
            // 
            this.btnStart.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnStart.Image = Resources.cysavan_logo32;
            this.btnStart.ImageAlign = ContentAlignment.TopLeft;
            this.btnStart.Location = new Point(686, 13);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new Size(91, 44);
            this.btnStart.TabIndex = 0;
            this.btnStart.Text = "Start";
            this.btnStart.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new EventHandler(this.btnStart_Click);
            // 
            // grid
            // 
            this.grid.BackColor = SystemColors.Window;
            this.grid.Dock = DockStyle.Fill;
            this.grid.Hierarchy.ButtonBehaviour = ExpansionButtonBehaviour.HideAlways;
            this.grid.Location = new Point(0, 78);
            this.grid.Name = "grid";
            this.grid.RowSelector.Visible = true;
            this.grid.RowSelector.Width = 60;
            this.grid.Size = new Size(789, 260);
            this.grid.TabIndex = 1;
            this.grid.Text = "grid";
            // 
            // DataUpdatingNonEventModelControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Controls.Add(panel);
            this.Name = "DataUpdatingNonEventModelControl";
            this.Size = new Size(789, 338);
            panel.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.gbStatistics.ResumeLayout(false);
            this.gbStatistics.PerformLayout();
            ((ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
