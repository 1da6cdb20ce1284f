/*
 * Shows a two-level grid of root rows, each with ten DataObject children, whose child values
 * change at random at a rate the user types in. The row-count box grows or shrinks the set of root
 * rows, and the updates-per-second box sets the rate and restarts a WinForms timer through
 * InitializeTimers. On each tick, OnGuiTimerTick works out how many updates are due from the time
 * since the previous tick. It applies them to randomly picked rows, sending a root row on to its
 * first visible child. On root rows, a button column toggles expansion and shows an image that
 * depends on whether the row is expanded.
 */
using Cysavan.Net.Demo.Internal;
using Cysavan.Net.Ui;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Cysavan.Net.Demo.Properties;

namespace Cysavan.Net.Demo.Examples.Performance.HierarchicalUpdates
{
    /// <summary>
    /// Represents an example of using updates and hierarchy
    /// </summary>
    [Example("Hierarchical grid updating", "Performance", "//content/HierarchicalUpdates")]
    public class HierarchicalUpdatesDemoForm : UserControl
    {
        /// <summary>
        /// Delegate for callbacks processing. CallBack allows you to run any function 
        /// in the control host thread
        /// </summary>
        public delegate void CallBack();

        /// <summary>
        /// A Windows Forms timer, so ticks and the grid changes they make run on the UI thread.
        /// </summary>
        private Timer guiTimer;

        // Updates counts per second
        private int updatesPerSecond;

        // Simple generator of random time. Update schedule is based on a random schedule
        private Random random = new Random();
        
        // Processing time 
        private DateTime lastTimeStamp = DateTime.MinValue;
        #region Constructors

        public HierarchicalUpdatesDemoForm()
        {
            InitializeComponent();

            lbGridSize.Text = string.Empty;

            guiTimer = new Timer();
            // The timer is only configured here; it starts later, when InitializeTimers runs.
            guiTimer.Interval = 10;
            guiTimer.Tick += OnGuiTimerTick;

            grid.SizeChanged += OnGridSizeChanged;
            
            // Setting Text raises TextChanged, which is already wired up in InitializeComponent.
            // So this line builds 2000 root rows and the next one sets the rate and starts the
            // timer, before the expansion loop below runs.
            tbRowCount.Text = "2000";
            tbUpdatePerSec.Text = "5000";

            // Expanding root nodes
            for (int r = 0; r < grid.Nodes.Count; r++)
            {
                // Expands roots at indices 3, 10, 17 and every seventh after that.
                if ((r + 4) % 7 == 0)
                {
                    grid.Nodes[r].Expanded = true;
                }
            }

            lbVisibleRows.Text = grid.Rows.Count.ToString();
        }
        #endregion

        #region Simple random row updating
        /// <summary>
        /// Picks one of the ten values uniformly and gives it a new number in 0..Int32.MaxValue-1.
        /// </summary>
        private void UpdateDataObject(DataObject dataObject)
        {
            switch (GetRandom(10))
            {
                case 0:
                    dataObject.Value0 = GetRandom(Int32.MaxValue);
                    break;
                case 1:
                    dataObject.Value1 = GetRandom(Int32.MaxValue);
                    break;
                case 2:
                    dataObject.Value2 = GetRandom(Int32.MaxValue);
                    break;
                case 3:
                    dataObject.Value3 = GetRandom(Int32.MaxValue);
                    break;
                case 4:
                    dataObject.Value4 = GetRandom(Int32.MaxValue);
                    break;
                case 5:
                    dataObject.Value5 = GetRandom(Int32.MaxValue);
                    break;
                case 6:
                    dataObject.Value6 = GetRandom(Int32.MaxValue);
                    break;
                case 7:
                    dataObject.Value7 = GetRandom(Int32.MaxValue);
                    break;
                case 8:
                    dataObject.Value8 = GetRandom(Int32.MaxValue);
                    break;
                case 9:
                    dataObject.Value9 = GetRandom(Int32.MaxValue);
                    break;
            }
        }
        #endregion

        #region Settings tracking
        /// <summary>
        /// Text must parse as a non-negative invariant-culture number. Empty text clears the grid,
        /// and anything else that fails leaves the rows as they are but still refreshes the label.
        /// </summary>
        private void OnRowCountChanged(object sender, EventArgs e)
        {
            int i;

            if (!string.IsNullOrEmpty(tbRowCount.Text) &&
                int.TryParse(tbRowCount.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out i) && i >= 0)
            {                
                // we rebuild a grid

                if (grid.Nodes.Count < i)
                {
                    // add new root dataobjects to the grid

                    long count = i - grid.Nodes.Count;

                    for (int c = 0; c < count; c++)
                    {

                        // The name uses the node count before this row is added, so roots are
                        // numbered 0, 1, 2… in order.
                        RootDataObject ro = new RootDataObject(string.Format("Node {0}: To expand the node double click on the row."
                            , grid.Nodes.Count));

                        Row rr = grid.Rows.Add(ro);

                        for (int r = 0; r < 10; r++)
                        {
                            rr.Add(new DataObject(random));
                        }
                    }

                }
                else if (i < grid.Nodes.Count)
                {
                    // Remove excessive root dataobjects

                    int count = grid.Nodes.Count - i;

                    // Each pass removes the current last root. Collapsing it first means
                    // grid.Rows' last entry is the root itself and not one of its children.
                    for (int c = 0; c < count; c++)
                    {
                        // collapse the last root so that it becomes the last visible row
                        grid.Nodes[grid.Nodes.Count - 1].Expanded = false;
                        grid.Rows.RemoveAt(grid.Rows.Count - 1);
                    }

                }


                // auto adjust row labels width to emphasize hierarchy
                // and make collapse/expand buttons well seen
                grid.Headers[0][0].Adjust(true, false);
            }
            else if (string.IsNullOrEmpty(tbRowCount.Text))
            {
                grid.Rows.Clear();
            }

            // output information
            lbVisibleRows.Text = grid.Rows.Count.ToString();
        }
        #endregion

        #region GUI updates
        /// <summary>
        /// Mandatory update row counters
        /// </summary>
        private void OnGuiTimerTick(object sender, EventArgs e)
        {               
            // Elapsed time runs from the previous tick, or from InitializeTimers before the first
            // tick.
            var currentTimeStamp = DateTime.UtcNow;

            var elapsed = currentTimeStamp - lastTimeStamp;

            if (updatesPerSecond > 0 && grid.Rows.Count > 0)
            {
                // Updates due = elapsed ms × rate / 1000. For example, a rate of 5000 with a 10 ms
                // tick gives 50 updates, and any positive rate gets at least one update per tick.
                var count = (int)(elapsed.TotalMilliseconds * updatesPerSecond / 1000d);
                count = Math.Max(1, count);

                for (int i = 0; i < count; i++)
                {
                    // The index is drawn from grid.Rows, so only rows that list currently holds
                    // can be picked.
                    Row row = grid.Rows[GetRandom(grid.Rows.Count)];

                    DataObject dataObject = row.DataObject as DataObject;

                    // Root rows carry a RootDataObject, so the cast yields null and the row's
                    // first visible child is used instead.
                    if (dataObject == null)
                    {
                        // switch to a first descedant in case of root node
                        row = row.FirstVisibleChild;
                        
                        // When there is no visible child, this iteration makes no update.
                        if (row != null)
                        {
                            dataObject = row.DataObject as DataObject;
                        }
                    }

                    if (dataObject != null)
                    {
                        UpdateDataObject(dataObject);
                    }
                }
            }

            // The stamp is taken after the work, so time spent updating is not counted in the next
            // tick's elapsed time.
            lastTimeStamp = DateTime.UtcNow;
        }

        /// <summary>
        /// Called every time a number of updates per second is changed
        /// </summary>
        private void OnUpdatesCountChanged(object sender, EventArgs e)
        {
            // Text that cannot be parsed keeps the previous rate, while empty text sets it to
            // zero. A negative rate behaves like zero, because both the tick and the interval code
            // test for > 0.
            if (!string.IsNullOrEmpty(tbUpdatePerSec.Text))
            {
                int count;

                if (int.TryParse(tbUpdatePerSec.Text, out count))
                {
                    updatesPerSecond = count;
                }
            }
            else
            {
                updatesPerSecond = 0;
            }

            // Reinitializing the timers
            InitializeTimers();
        }

        /// <summary>
        /// Initializes periodic timers
        /// </summary>
        private void InitializeTimers()
        {
            // The interval is 1000 / rate ms, clamped to 10..1000. For example, 5000/s gives 0 and
            // then 10 ms, 3/s gives 333 ms, and zero gives 10 ms.
            var guiUpdateInterval = updatesPerSecond > 0 ? 1000 / updatesPerSecond : 10;
            guiUpdateInterval = Math.Min(1000, guiUpdateInterval);                        // limit to 1 update per second
            guiUpdateInterval = Math.Max(10, guiUpdateInterval);    

            // Resetting the stamp keeps the first tick from counting the time before the timer was
            // (re)started.
            lastTimeStamp = DateTime.UtcNow;
                       
            guiTimer.Interval = guiUpdateInterval;
            guiTimer.Start();
        }

        /// <summary>
        /// Track grid size on changes
        /// </summary>
        private void OnGridSizeChanged(object sender, EventArgs e)
        {
            lbGridSize.Text = string.Format("{0} x {1}", grid.Size.Width, grid.Size.Height);
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Special mechanism for big random numbers generation
        /// </summary>
        private int GetRandom(int max)
        {       
            // random.Next() gives 0..Int32.MaxValue-1, which is reduced modulo max; for example,
            // 123457 with max 10 gives 7. A zero draw swaps in a new generator, and max <= 0
            // returns 0.
            var r = random.Next();
            if (r == 0) random = new Random();

                return max > 0 ? r % max : 0;
        }
        #endregion

        #region Grid's Expand/Collapse button processing
        private void OnGridCellClicked(object sender, GridCellEventArgs e)
        {
            // Only level-0 rows in the "_id0" button column toggle expansion; clicks elsewhere are
            // ignored.
            if (e.Cell.Row != null && e.Cell.Column != null && e.Cell.Row.Level == 0 &&e.Cell.Column.Id == "_id0")
            {
                e.Cell.Row.Expanded = !e.Cell.Row.Expanded;
            }
        }

        private void grid_PaintCell(object sender, PaintCellEventArgs e)
        {
            if (e.Cell.Row != null && e.Cell.Column != null && e.Cell.Row.Level == 0 && e.Cell.Column.Id == "_id0")
            {
                // Swaps the image to match the expanded state, so it flips after each toggle.
                e.Image = e.Cell.Row.Expanded ? Resources.nav_up_red : Resources.nav_redo_green;
                e.ImageSettings.Alignment = ContentAlignment.MiddleCenter;
            }
        }
        #endregion

        #region Expanding and collapsing client's buttons
        private void OnExpandAllRows(object sender, EventArgs e)
        {
            // The label is refreshed because expanding or collapsing changes what grid.Rows holds.
            grid.Rows.ExpandAll();
            lbVisibleRows.Text = grid.Rows.Count.ToString();
        }

        private void OnCollapseAllRows(object sender, EventArgs e)
        {
            grid.Rows.CollapseAll();
            lbVisibleRows.Text = grid.Rows.Count.ToString();
        }

        #endregion

        /// <summary>
        /// Ensure to destroy timer
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The timer is disposed whatever the value of disposing, and nulling the field makes a
            // second call skip it.
            if (guiTimer != null)
            {
                guiTimer.Dispose();
                guiTimer = null;
            }

            if (disposing && components != null)
            {
                components.Dispose();
            }
            
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated components
        private System.Windows.Forms.Panel pnlControls;
        private Grid grid;
        private System.Windows.Forms.TextBox tbUpdatePerSec;
        private System.Windows.Forms.TextBox tbRowCount;
        private System.Windows.Forms.Label lbGridSize;
        private System.Windows.Forms.Label lbVisibleRows;
        private System.Windows.Forms.Button btnCollapse;
        private System.Windows.Forms.Button btnExpand;
        private IContainer components;

        /// <summary>
        /// Builds two headers: a hidden root header with the Name column and the "_id0" button
        /// column, and a child header with columns Id0..Id9. Sorting is turned off, and
        /// highlighting lasts one second without fading. It wires the text-box, button and grid
        /// events that the constructor then relies on.
        /// </summary>
        private void InitializeComponent()
        {
            Header headerRoot = new Header();
            Column columnName = new Column();
            Column columnButton = new Column();
            Header headerChild = new Header();
            Column column0 = new Column();
            Column column1 = new Column();
            Column column2 = new Column();
            Column column3 = new Column();
            Column column4 = new Column();
            Column column5 = new Column();
            Column column6 = new Column();
            Column column7 = new Column();
            Column column8 = new Column();
            Column column9 = new Column();
            this.btnCollapse = new System.Windows.Forms.Button();
            this.btnExpand = new System.Windows.Forms.Button();
            this.tbRowCount = new System.Windows.Forms.TextBox();
            this.tbUpdatePerSec = new System.Windows.Forms.TextBox();
            this.lbVisibleRows = new System.Windows.Forms.Label();
            this.lbGridSize = new System.Windows.Forms.Label();
            this.pnlControls = new System.Windows.Forms.Panel();
            this.grid = new Grid();
            System.Windows.Forms.GroupBox gbUpdatesSource = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.Label lbUpdatesPerSecCaption = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbRowCountCaption = new System.Windows.Forms.Label();
            System.Windows.Forms.GroupBox gbSettings = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.GroupBox gbInfo = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.Label lbVisibleRowsCaption = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbGridSizeCaption = new System.Windows.Forms.Label();
            gbUpdatesSource.SuspendLayout();
            gbSettings.SuspendLayout();
            gbInfo.SuspendLayout();
            this.pnlControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbUpdatesSource
            // 
            gbUpdatesSource.Controls.Add(this.btnCollapse);
            gbUpdatesSource.Controls.Add(this.btnExpand);
            gbUpdatesSource.Location = new System.Drawing.Point(210, 1);
            gbUpdatesSource.Name = "gbUpdatesSource";
            gbUpdatesSource.Size = new System.Drawing.Size(159, 67);
            gbUpdatesSource.TabIndex = 25;
            gbUpdatesSource.TabStop = false;
            gbUpdatesSource.Text = "Updates source";
            // 
            // btnCollapse
            // 
            this.btnCollapse.Location = new System.Drawing.Point(33, 42);
            this.btnCollapse.Name = "btnCollapse";
            this.btnCollapse.Size = new System.Drawing.Size(104, 21);
            this.btnCollapse.TabIndex = 1;
            this.btnCollapse.Text = "Collapse all rows";
            this.btnCollapse.UseVisualStyleBackColor = true;
            this.btnCollapse.Click += new System.EventHandler(this.OnCollapseAllRows);
            // 
            // btnExpand
            // 
            this.btnExpand.Location = new System.Drawing.Point(33, 16);
            this.btnExpand.Name = "btnExpand";
            this.btnExpand.Size = new System.Drawing.Size(104, 21);
            this.btnExpand.TabIndex = 0;
            this.btnExpand.Text = "Expand all rows";
            this.btnExpand.UseVisualStyleBackColor = true;
            this.btnExpand.Click += new System.EventHandler(this.OnExpandAllRows);
            // 
            // label1
            // 
            lbUpdatesPerSecCaption.AutoSize = true;
            lbUpdatesPerSecCaption.Location = new System.Drawing.Point(15, 43);
            lbUpdatesPerSecCaption.Name = "label1";
            lbUpdatesPerSecCaption.Size = new System.Drawing.Size(72, 13);
            lbUpdatesPerSecCaption.TabIndex = 21;
            lbUpdatesPerSecCaption.Text = "Updates/sec:";
            // 
            // lbRowCount
            // 
            lbRowCountCaption.AutoSize = true;
            lbRowCountCaption.Location = new System.Drawing.Point(15, 19);
            lbRowCountCaption.Name = "lbRowCount";
            lbRowCountCaption.Size = new System.Drawing.Size(62, 13);
            lbRowCountCaption.TabIndex = 19;
            lbRowCountCaption.Text = "Row count:";
            // 
            // gbSettings
            // 
            gbSettings.Controls.Add(this.tbRowCount);
            gbSettings.Controls.Add(lbRowCountCaption);
            gbSettings.Controls.Add(this.tbUpdatePerSec);
            gbSettings.Controls.Add(lbUpdatesPerSecCaption);
            gbSettings.Location = new System.Drawing.Point(4, 1);
            gbSettings.Name = "gbSettings";
            gbSettings.Size = new System.Drawing.Size(200, 67);
            gbSettings.TabIndex = 26;
            gbSettings.TabStop = false;
            gbSettings.Text = "Settings";
            // 
            // tbRowCount
            // 
            this.tbRowCount.Location = new System.Drawing.Point(94, 15);
            this.tbRowCount.Name = "tbRowCount";
            this.tbRowCount.Size = new System.Drawing.Size(100, 20);
            this.tbRowCount.TabIndex = 20;
            this.tbRowCount.TextChanged += new System.EventHandler(this.OnRowCountChanged);
            // 
            // tbUpdatePerSec
            // 
            this.tbUpdatePerSec.Location = new System.Drawing.Point(94, 40);
            this.tbUpdatePerSec.Name = "tbUpdatePerSec";
            this.tbUpdatePerSec.Size = new System.Drawing.Size(100, 20);
            this.tbUpdatePerSec.TabIndex = 22;
            this.tbUpdatePerSec.TextChanged += new System.EventHandler(this.OnUpdatesCountChanged);
            // 
            // gbInfo
            // 
            gbInfo.Controls.Add(this.lbVisibleRows);
            gbInfo.Controls.Add(lbVisibleRowsCaption);
            gbInfo.Controls.Add(this.lbGridSize);
            gbInfo.Controls.Add(lbGridSizeCaption);
            gbInfo.Location = new System.Drawing.Point(378, 1);
            gbInfo.Name = "gbInfo";
            gbInfo.Size = new System.Drawing.Size(202, 67);
            gbInfo.TabIndex = 27;
            gbInfo.TabStop = false;
            gbInfo.Text = "Info";
            // 
            // lbVisibleRows
            // 
            this.lbVisibleRows.AutoSize = true;
            this.lbVisibleRows.Location = new System.Drawing.Point(100, 43);
            this.lbVisibleRows.Name = "lbVisibleRows";
            this.lbVisibleRows.Size = new System.Drawing.Size(76, 13);
            this.lbVisibleRows.TabIndex = 23;
            this.lbVisibleRows.Text = "_VisibleRows_";
            // 
            // lbVisibleUpdates2
            // 
            lbVisibleRowsCaption.AutoSize = true;
            lbVisibleRowsCaption.Location = new System.Drawing.Point(11, 43);
            lbVisibleRowsCaption.Name = "lbVisibleUpdates2";
            lbVisibleRowsCaption.Size = new System.Drawing.Size(65, 13);
            lbVisibleRowsCaption.TabIndex = 22;
            lbVisibleRowsCaption.Text = "Visible rows:";
            // 
            // lbGridSize
            // 
            this.lbGridSize.AutoSize = true;
            this.lbGridSize.Location = new System.Drawing.Point(100, 21);
            this.lbGridSize.Name = "lbGridSize";
            this.lbGridSize.Size = new System.Drawing.Size(58, 13);
            this.lbGridSize.TabIndex = 21;
            this.lbGridSize.Text = "_GridSize_";
            // 
            // lbGridSize2
            // 
            lbGridSizeCaption.AutoSize = true;
            lbGridSizeCaption.Location = new System.Drawing.Point(11, 21);
            lbGridSizeCaption.Name = "lbGridSize2";
            lbGridSizeCaption.Size = new System.Drawing.Size(82, 13);
            lbGridSizeCaption.TabIndex = 20;
            lbGridSizeCaption.Text = "Grid visible size:";
            // 
            // pnlControls
            // 
            this.pnlControls.Controls.Add(gbInfo);
            this.pnlControls.Controls.Add(gbSettings);
            this.pnlControls.Controls.Add(gbUpdatesSource);
            this.pnlControls.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlControls.Location = new System.Drawing.Point(0, 0);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(715, 75);
            this.pnlControls.TabIndex = 1;
            // 
            // grid
            // 
            this.grid.BackColor = System.Drawing.SystemColors.Window;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            headerRoot.Appearance.EvenRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(224, 239, 254), true, System.Drawing.Color.FromArgb(189, 221, 253), GradientDirection.Vertical);
            headerRoot.Appearance.OddRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(224, 239, 254), true, System.Drawing.Color.FromArgb(189, 221, 253), GradientDirection.Vertical);
            headerRoot.Appearance.RowFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            columnName.Id = "Name";
            columnName.Name = "Column 0";
            columnName.Width = 80;
            columnButton.Id = "_id0";
            columnButton.Name = "Column 1";
            columnButton.Width = 80;
            headerRoot.Columns.Add(columnName);
            headerRoot.Columns.Add(columnButton);
            headerRoot.Visible = false;
            headerChild.Appearance.ColumnPanel = new Cysavan.Net.Ui.Appearance(System.Drawing.SystemColors.ControlText, System.Drawing.Color.FromArgb(248, 203, 120), true, System.Drawing.Color.FromArgb(245, 186, 75), GradientDirection.Vertical);
            headerChild.Appearance.EvenRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(253, 241, 219), true, System.Drawing.Color.FromArgb(250, 240, 209), GradientDirection.Vertical);
            headerChild.Appearance.OddRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(251, 227, 183), true, System.Drawing.Color.FromArgb(249, 210, 138), GradientDirection.Vertical);
            column0.Id = "Id0";
            column0.Name = "Column 0";
            column0.Width = 80;
            column1.Id = "Id1";
            column1.Name = "Column 1";
            column1.Width = 80;
            column2.Id = "Id2";
            column2.Name = "Column 2";
            column2.Width = 80;
            column3.Id = "Id3";
            column3.Name = "Column 3";
            column3.Width = 80;
            column4.Id = "Id4";
            column4.Name = "Column 4";
            column4.Width = 80;
            column5.Id = "Id5";
            column5.Name = "Column 5";
            column5.Width = 80;
            column6.Id = "Id6";
            column6.Name = "Column 6";
            column6.Width = 80;
            column7.Id = "Id7";
            column7.Name = "Column 7";
            column7.Width = 80;
            column8.Id = "Id8";
            column8.Name = "Column 8";
            column8.Width = 80;
            column9.Id = "Id9";
            column9.Name = "Column 9";
            column9.Width = 80;
            headerChild.Columns.Add(column0);
            headerChild.Columns.Add(column1);
            headerChild.Columns.Add(column2);
            headerChild.Columns.Add(column3);
            headerChild.Columns.Add(column4);
            headerChild.Columns.Add(column5);
            headerChild.Columns.Add(column6);
            headerChild.Columns.Add(column7);
            headerChild.Columns.Add(column8);
            headerChild.Columns.Add(column9);
            this.grid.Headers.Add(headerRoot);
            this.grid.Headers.Add(headerChild);
            this.grid.Hierarchy.ButtonBehaviour = ExpansionButtonBehaviour.ShowAlways;
            this.grid.Highlighting.Fading = false;
            this.grid.Highlighting.Interval = System.TimeSpan.Parse("00:00:01");
            this.grid.Location = new System.Drawing.Point(0, 75);
            this.grid.Name = "grid";
            this.grid.Size = new System.Drawing.Size(715, 393);
            this.grid.Sort.Enabled = false;
            this.grid.TabIndex = 2;
            this.grid.PaintCell += new System.EventHandler<PaintCellEventArgs>(this.grid_PaintCell);
            this.grid.CellClicked += new System.EventHandler<GridCellEventArgs>(this.OnGridCellClicked);
            // 
            // HierarchicalUpdatesDemoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Controls.Add(this.pnlControls);
            this.Name = "HierarchicalUpdatesDemoForm";
            this.Size = new System.Drawing.Size(715, 468);
            gbUpdatesSource.ResumeLayout(false);
            gbSettings.ResumeLayout(false);
            gbSettings.PerformLayout();
            gbInfo.ResumeLayout(false);
            gbInfo.PerformLayout();
            this.pnlControls.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
