/*
 * A Windows Forms control that benchmarks how fast a grid applies a value-range filter while its
 * cells are updated at random. Pressing Start queues a list of row counts, and StartTest takes the
 * first one, fills the grid with random objects and starts the grid's load-balancing process. That
 * process raises ProcessUpdate, and on each event OnUpdateCell writes one random cell. Once the
 * grid reports IsLimitFound, a five-second measurement runs, the result is logged, and the next
 * row count is loaded. The same minValue and maxValue serve as the filter bounds and as the source
 * of the random range.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Cysavan.Net.Diagnostics;
using Cysavan.Net.Grid.Benchmark.Properties;
using Cysavan.Net.Ui;
using PerformanceCounter = System.Diagnostics.PerformanceCounter;

namespace Cysavan.Net.Grid.Benchmark.Filtering 
{
    public class DataFilteringControl : UserControl 
    {
        /// <summary>
        /// True while a five-second measurement window is running; OnUpdateCell starts a window
        /// only when this is false.
        /// </summary>
        private bool measuring;
        private DateTime measureStart;
        private int updatesCount;
        /// <summary>
        /// Update count and time at the last statistics refresh, used to compute the rate over each
        /// refresh interval.
        /// </summary>
        private int lastStatCount;
        /// <summary>
        /// Inclusive filter bounds, read from the text boxes; NextRandomValue also widens them to
        /// build its random range.
        /// </summary>
        private int minValue;
        private int maxValue;

        private System.Windows.Forms.Timer timer;
        private PerformanceCounter cpuCounter = new PerformanceCounter();
        private DateTime lastStat = DateTime.UtcNow;
        private readonly Random random = new Random();
        /// <summary>
        /// FIFO queue of row counts; StartTest removes the head on each pass.
        /// </summary>
        private readonly List<int> updateScenarios = new List<int>();

        public DataFilteringControl() 
        {
            InitializeComponent();
            
            cpuCounter.CategoryName = "Processor";
            cpuCounter.CounterName = "% Processor Time";
            cpuCounter.InstanceName = "_Total";

            // Fading is turned off and every column gets a fixed width of 80 before any rows
            // exist.
            grid.Highlighting.Fading = false;
            grid.Headers.Add(Header.FromDataType(typeof(DataObject)));
            foreach (Column col in grid.Headers[0]) {
                col.Width = 80;
            }

            grid.ProcessUpdate += OnUpdateCell;
            // Called once by hand so minValue and maxValue hold the designer defaults before the
            // filter is attached and before any rows are generated.
            OnFilterChanged(this, EventArgs.Empty);
            grid.Filter = new Filter(OnFilterRow);

            // While the grid has no rows, the default painting is completed and marked handled,
            // then the logo is drawn at the bottom-right and the help text in the remaining width.
            grid.PaintRectangle += (sender, e) => {
                if (grid.Nodes.Count == 0) {
                    e.PaintAll();
                    e.Handled = true;

                    // Draw logo
                    Point p = new Point(e.Grid.Width - Resources.logo.Width,
                                        e.Grid.Height - Resources.logo.Height);
                    e.Graphics.DrawImage(Resources.logo, new Rectangle(p, Resources.logo.Size));

                    // Draw help text
                    Rectangle rc = grid.ClientRectangle;
                    rc.Width -= Resources.logo.Width;
                    rc.Offset(10, 30);

                    using (Font font = new Font("verdana", 13, GraphicsUnit.Pixel))
                    using (Brush brush = new SolidBrush(Color.FromArgb(85, 102, 85)))
                    using (StringFormat format = new StringFormat()) {
                        format.Alignment = StringAlignment.Near;
                        format.LineAlignment = StringAlignment.Near;
                        format.FormatFlags &= ~StringFormatFlags.NoWrap;

                        e.Graphics.DrawString(
                            "Filtering manages row visibility. "+
                            "A developer may set his own filters to manage filtering. " +
                            "Every time when new data is added to a grid or when data is modified, "+
                            "the grid checks whether this data meets filtering conditions.\r\n\r\n" +
                            "Performance heavily depends on the number of rows and on vertical scrollbar position. "+
                            "When the thumb is in the middle, grid has to repaint more rows "+
                            "because when visibility status of a higher-standing row changes, "+
                            "all the following rows change their positions. ", 
                            font, brush, rc, format);
                    }
                }
            };
        }

        public void StopTest() 
        {
            grid.StopLoadBalancingProcess();
            updateScenarios.Clear();
            updatesCount     = 0;
            measuring        = true;
            measureStart     = DateTime.UtcNow;
            lastStatCount    = 0;
            lastStat         = DateTime.UtcNow;
            gbStatistics.Visible = false;
            // Queued scenarios and counters are reset and rows cleared.
            grid.Rows.Clear();
            btnStart.Enabled = true;
        }

        private void StartTest() 
        {
            // Each call handles one scenario. After the queue is empty, the next call stops the
            // process, re-enables Start and logs completion.
            if (updateScenarios.Count > 0) {
                int rowCount = updateScenarios[0];
                updateScenarios.RemoveAt(0);

                grid.StopLoadBalancingProcess();
                // Sorting is cleared before the rows are refilled.
                grid.Headers[0].SortedColumns.Clear();
                grid.Rows.Clear();

                for (int i = 0; i < rowCount; i++) 
                {
                    DataObject obj = new DataObject();
                    // Random.Next's upper bound is exclusive, and the range is widened by 10% on
                    // each side so that some values fall outside the filter. With 1000..9999 this
                    // draws 900..10996, so some rows get hidden. If 0.9*minValue ends up
                    // greater than 1.1*maxValue, the two bounds are swapped.
                    obj.Value0 = NextRandomValue();
                    obj.Value1 = NextRandomValue();
                    obj.Value2 = NextRandomValue();
                    obj.Value3 = NextRandomValue();
                    obj.Value4 = NextRandomValue();
                    obj.Value5 = NextRandomValue();
                    obj.Value6 = NextRandomValue();
                    obj.Value7 = NextRandomValue();
                    obj.Value8 = NextRandomValue();
                    obj.Value9 = NextRandomValue();
                    grid.Rows.Add(obj);
                }
                // Measurement stays off until OnUpdateCell sees IsLimitFound, so updates made
                // while the process ramps up are not counted.
                measuring         = false;
                btnStart.Enabled  = false;
                grid.StartLoadBalancingProcess();
            } else {
                measuring        = false;
                btnStart.Enabled = true;
                grid.StopLoadBalancingProcess();

                Logger.Info(String.Format("Measurement completed"));
            }
        }

        private void OnUpdateCell(object sender, EventArgs e) 
        {
            // Counters are reset when the window opens, so updates made before the limit was found
            // are excluded from the reported rate.
            if (grid.IsLimitFound && !measuring) {
                updatesCount     = 0;
                measuring        = true;
                measureStart     = DateTime.UtcNow;
                lastStatCount    = 0;
                lastStat         = DateTime.UtcNow;
            }

            // Random.Next() is never negative, so the modulo always gives an index within range.
            // An empty grid yields no cell and nothing is written.
            Row row   = grid.Nodes.Count > 0 ? grid.Nodes[random.Next() % grid.Nodes.Count] : null;
            Cell cell = row != null ? row[random.Next() % grid.Headers[0].Count] : null;

            if (cell != null) 
            {
                int value = NextRandomValue();

                if (cbNonGuiThread.Checked) {
                    // The closure captures cell and value, so the assignment runs on a pool
                    // thread, possibly after this handler has returned.
                    ThreadPool.QueueUserWorkItem((p) => cell.Value = value);
                } else {
                    cell.Value = value;
                }
            }

            ++updatesCount;
            // The rate is measured over a fixed five-second window, which is why updatesCount is
            // divided by 5; for example, 12345 updates logs 2469 updates/sec.
            if (measuring && DateTime.UtcNow-measureStart > TimeSpan.FromSeconds(5)) 
            {
                grid.StopLoadBalancingProcess();
                // Rows on screen are taken as the difference between the bottom and top visible
                // indexes, or 0 when either row is null.
                int visRows = grid.Rows.BottomVisibleRow != null && grid.Rows.TopVisibleRow != null 
                    ? grid.Rows.BottomVisibleRow.VisibleIndex - grid.Rows.TopVisibleRow.VisibleIndex
                    : 0;

                long visCells = grid.Headers[0].Count * visRows;
                long allCells = grid.Headers[0].Count * grid.Nodes.Count;
                // Columns cancel out, so this is visible rows divided by node count: 20 visible
                // rows of 1000 gives 0.02. The check for zero avoids division by zero on an empty
                // grid.
                double visibleBoundsRate = allCells != 0 ? ((double)visCells / allCells) : 0.0;

                Logger.Info(String.Format(
                    "Grid of {0} rows, size = {2}x{3}. Maximum filtering rate: {1} updates/sec, in visible bounds: {4:0} updates/sec", 
                    grid.Nodes.Count, updatesCount/5, grid.ClientSize.Width, grid.ClientSize.Height, 
                    visibleBoundsRate*updatesCount/5.0));
                
                // Loads the next queued scenario. After the last one it falls through to the
                // completion branch.
                StartTest();
            }
            DisplayStatistics();
        }

        private void DisplayStatistics() 
        {
            // Labels refresh at most every 500 ms. If 3000 updates arrive in 600 ms, the rate is
            // 3000*1000/600 = 5000 updates/sec.
            if (DateTime.UtcNow-lastStat > TimeSpan.FromMilliseconds(500)) 
            {
                lbCPULoadRate.Text = String.Format("CPU load rate: {0:0} %", cpuCounter.NextValue());
                lbGridSize.Text = String.Format("Grid size: {0}x{1}", grid.ClientSize.Width, grid.ClientSize.Height);
                // The multiplication is done in int, and the division is done in double because
                // TotalMilliseconds is a double.
                double rate = (1000 * (updatesCount - lastStatCount)) / (DateTime.UtcNow-lastStat).TotalMilliseconds;
                lbUpdateRate.Text = String.Format("Update rate: {0:0} updates/sec", rate);

                int visRows = grid.Rows.BottomVisibleRow != null && grid.Rows.TopVisibleRow != null 
                    ? grid.Rows.BottomVisibleRow.VisibleIndex - grid.Rows.TopVisibleRow.VisibleIndex
                    : 0;

                long visCells = grid.Headers[0].Count * visRows;
                long allCells = grid.Headers[0].Count * grid.Nodes.Count;
                double visibleBoundsRate = allCells != 0 ? ((double)visCells / allCells) : 0.0;
                    
                lbVisibleBoundsUpdateRate.Text = String.Format("Update rate in visible bounds: {0:0} updates/sec", visibleBoundsRate * rate);
                gbStatistics.Visible = true;
                lastStatCount = updatesCount;
                lastStat = DateTime.UtcNow;
            }
        }

        private void btnStart_Click(object sender, EventArgs e) 
        {
            // Twelve scenarios are queued and run from smallest to largest; Start stays disabled
            // while they run.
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

            Logger.Info(String.Format("Application measures performance of .Net Grid. It may take a little time..."));
            StartTest();
        }

        private void OnFilterChanged(object sender, EventArgs e) 
        {
            // Empty text keeps the previous bound. Text that fails to parse sets the bound to 0,
            // because TryParse always assigns its out argument. NumberStyles.Number accepts
            // invariant group separators such as "1,000".
            if (!String.IsNullOrEmpty(tbMinValue.Text)) {
                int.TryParse(tbMinValue.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out minValue);
            }
            if (!String.IsNullOrEmpty(tbMaxValue.Text)) {
                int.TryParse(tbMaxValue.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out maxValue);
            }
            // Re-evaluates every row against the new bounds.
            grid.FilterRefresh();
        }

        /// <summary>
        /// Returns true as soon as any cell's value lies outside [minValue, maxValue]. Null cells
        /// are skipped, and a row whose cells are all in range returns false.
        /// </summary>
        private bool OnFilterRow(Row row) 
        {
            bool filteredOut = false;
            foreach (Column col in grid.Headers[0]) {
                Cell cell = row[col.Id];
                if (cell != null) {
                    // The cast unboxes the value, so the cell must hold an int, as NextRandomValue
                    // produces.
                    int sumValue = (int)cell.Value;
                    filteredOut = sumValue < minValue || sumValue > maxValue;
                    if (filteredOut) {
                        break;
                    }
                }
            }
            return filteredOut;
        }

        private int NextRandomValue()
        {
            // The casts truncate toward zero. When low equals high, Random.Next returns that
            // value.
            int low = (int) (0.9*minValue);
            int high = (int) (1.1*maxValue);
            return random.Next(Math.Min(low, high), Math.Max(low, high));
        }

        /// <summary>
        /// The performance counter and the designer components are released before the base control
        /// is disposed; each field is nulled so a repeated call skips it.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && timer != null) {
                timer.Dispose();
                timer = null;
            }
            if (disposing && cpuCounter != null) {
                cpuCounter.Dispose();
                cpuCounter = null;
            }
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.Panel panel = new System.Windows.Forms.Panel();
            this.tbMaxValue = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbMinValue = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.gbStatistics = new System.Windows.Forms.GroupBox();
            this.lbGridSize = new System.Windows.Forms.Label();
            this.lbCPULoadRate = new System.Windows.Forms.Label();
            this.lbVisibleBoundsUpdateRate = new System.Windows.Forms.Label();
            this.lbUpdateRate = new System.Windows.Forms.Label();
            this.cbNonGuiThread = new System.Windows.Forms.CheckBox();
            this.btnStart = new System.Windows.Forms.Button();
            this.grid = new Cysavan.Net.Grid.Benchmark.LoadBalancingGrid();
            panel.SuspendLayout();
            this.gbStatistics.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // panel
            // 
            panel.Controls.Add(this.tbMaxValue);
            panel.Controls.Add(this.label2);
            panel.Controls.Add(this.tbMinValue);
            panel.Controls.Add(this.label1);
            panel.Controls.Add(this.gbStatistics);
            panel.Controls.Add(this.cbNonGuiThread);
            panel.Controls.Add(this.btnStart);
            panel.Dock = System.Windows.Forms.DockStyle.Top;
            panel.Location = new System.Drawing.Point(0, 0);
            panel.Name = "panel";
            panel.Size = new System.Drawing.Size(764, 77);
            panel.TabIndex = 0;
            // 
            // tbMaxValue
            // 
            this.tbMaxValue.Location = new System.Drawing.Point(196, 10);
            this.tbMaxValue.Name = "tbMaxValue";
            this.tbMaxValue.Size = new System.Drawing.Size(73, 20);
            this.tbMaxValue.TabIndex = 12;
            this.tbMaxValue.Text = "9999";
            this.tbMaxValue.TextChanged += new System.EventHandler(this.OnFilterChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(174, 15);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(16, 13);
            this.label2.TabIndex = 11;
            this.label2.Text = "...";
            // 
            // tbMinValue
            // 
            this.tbMinValue.Location = new System.Drawing.Point(95, 10);
            this.tbMinValue.Name = "tbMinValue";
            this.tbMinValue.Size = new System.Drawing.Size(73, 20);
            this.tbMinValue.TabIndex = 10;
            this.tbMinValue.Text = "1000";
            this.tbMinValue.TextChanged += new System.EventHandler(this.OnFilterChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "Values range:";
            // 
            // gbStatistics
            // 
            this.gbStatistics.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbStatistics.Controls.Add(this.lbGridSize);
            this.gbStatistics.Controls.Add(this.lbCPULoadRate);
            this.gbStatistics.Controls.Add(this.lbVisibleBoundsUpdateRate);
            this.gbStatistics.Controls.Add(this.lbUpdateRate);
            this.gbStatistics.Location = new System.Drawing.Point(280, 5);
            this.gbStatistics.Name = "gbStatistics";
            this.gbStatistics.Size = new System.Drawing.Size(378, 66);
            this.gbStatistics.TabIndex = 8;
            this.gbStatistics.TabStop = false;
            this.gbStatistics.Text = "Statistics";
            this.gbStatistics.Visible = false;
            // 
            // lbGridSize
            // 
            this.lbGridSize.AutoSize = true;
            this.lbGridSize.Location = new System.Drawing.Point(24, 39);
            this.lbGridSize.Name = "lbGridSize";
            this.lbGridSize.Size = new System.Drawing.Size(50, 13);
            this.lbGridSize.TabIndex = 3;
            this.lbGridSize.Text = "Grid size:";
            // 
            // lbCPULoadRate
            // 
            this.lbCPULoadRate.AutoSize = true;
            this.lbCPULoadRate.Location = new System.Drawing.Point(24, 22);
            this.lbCPULoadRate.Name = "lbCPULoadRate";
            this.lbCPULoadRate.Size = new System.Drawing.Size(76, 13);
            this.lbCPULoadRate.TabIndex = 2;
            this.lbCPULoadRate.Text = "CPU load rate:";
            // 
            // lbVisibleBoundsUpdateRate
            // 
            this.lbVisibleBoundsUpdateRate.AutoSize = true;
            this.lbVisibleBoundsUpdateRate.Location = new System.Drawing.Point(184, 39);
            this.lbVisibleBoundsUpdateRate.Name = "lbVisibleBoundsUpdateRate";
            this.lbVisibleBoundsUpdateRate.Size = new System.Drawing.Size(152, 13);
            this.lbVisibleBoundsUpdateRate.TabIndex = 5;
            this.lbVisibleBoundsUpdateRate.Text = "Update Rate in visible bounds:";
            // 
            // lbUpdateRate
            // 
            this.lbUpdateRate.AutoSize = true;
            this.lbUpdateRate.Location = new System.Drawing.Point(184, 22);
            this.lbUpdateRate.Name = "lbUpdateRate";
            this.lbUpdateRate.Size = new System.Drawing.Size(71, 13);
            this.lbUpdateRate.TabIndex = 4;
            this.lbUpdateRate.Text = "Update Rate:";
            // 
            // cbNonGuiThread
            // 
            this.cbNonGuiThread.AutoSize = true;
            this.cbNonGuiThread.Location = new System.Drawing.Point(16, 36);
            this.cbNonGuiThread.Name = "cbNonGuiThread";
            this.cbNonGuiThread.Size = new System.Drawing.Size(101, 17);
            this.cbNonGuiThread.TabIndex = 7;
            this.cbNonGuiThread.Text = "Non-GUI thread";
            this.cbNonGuiThread.UseVisualStyleBackColor = true;
            // 
            // btnStart
            // 
            this.btnStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStart.Image = global::Cysavan.Net.Grid.Benchmark.Properties.Resources.cysavan_logo32;
            this.btnStart.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.btnStart.Location = new System.Drawing.Point(661, 13);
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
            this.grid.Location = new System.Drawing.Point(0, 77);
            this.grid.Name = "grid";
            this.grid.RowSelector.Visible = true;
            this.grid.RowSelector.Width = 60;
            this.grid.Size = new System.Drawing.Size(764, 261);
            this.grid.TabIndex = 1;
            this.grid.Text = "grid";
            // 
            // DataFilteringControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Controls.Add(panel);
            this.Name = "DataFilteringControl";
            this.Size = new System.Drawing.Size(764, 338);
            panel.ResumeLayout(false);
            panel.PerformLayout();
            this.gbStatistics.ResumeLayout(false);
            this.gbStatistics.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;

        #endregion

        #region Controls

        private LoadBalancingGrid grid;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Label lbGridSize;
        private System.Windows.Forms.Label lbCPULoadRate;
        private System.Windows.Forms.Label lbUpdateRate;
        private System.Windows.Forms.Label lbVisibleBoundsUpdateRate;
        private System.Windows.Forms.CheckBox cbNonGuiThread;
        private System.Windows.Forms.GroupBox gbStatistics;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbMinValue;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbMaxValue;

        #endregion
    }
}
