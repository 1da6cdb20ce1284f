/*
 * Hosts a Grid of ten integer columns whose rows are DataObject instances that are changed at
 * random on a timer, while the grid keeps a three-column sort and a min/max filter. Text boxes set
 * the row count, the update rate and the filter bounds through their change events. The
 * constructor sets those texts, so the same handlers build the first rows, start the timer and
 * apply the filter. Each timer tick turns the elapsed time into a number of random cell writes,
 * and the Info labels show the grid size and an estimate of how many updates per second land on
 * visible rows.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using Cysavan.Net.Demo.Internal;
using Cysavan.Net.Demo.Examples.Performance.RealtimeUpdates;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Demo.Examples.Performance.RealtimeSort
{
    [Example("Real-time sorting and filtering", "Performance")]
    public class RealtimeSortDemoForm : UserControl
    {
        private System.Windows.Forms.Panel pnlControls;
        private Grid grid;
        private System.Windows.Forms.TextBox tbUpdatePerSec;
        private System.Windows.Forms.TextBox tbRowCount;
        private System.Windows.Forms.Label lbGridSize;
        private System.Windows.Forms.Label lbVisibleRows;
        private System.Windows.Forms.CheckBox cbMinValue;
        private System.Windows.Forms.TextBox tbMaxValue;
        private System.Windows.Forms.TextBox tbMinValue;
        private System.Windows.Forms.CheckBox cbMaxValue;
        private ExampleDescription pnlTop;
        private System.Windows.Forms.Timer _guiTimer;
        /// <summary>
        /// Requested update rate. At 0, OnGuiTimerTick makes no cell writes, and text that fails to
        /// parse keeps the previous value.
        /// </summary>
        private int _updatesPerSecond;
        /// <summary>
        /// Filter bounds parsed by UpdateFilter. A box whose text fails to parse gives 0.
        /// </summary>
        private int _filterMinVal;
        private int _filterMaxVal;

        protected override void Dispose(bool disposing)
        {
            // The timer is not created in components, so it is disposed here whatever the value of
            // disposing. It is then set to null so a repeated call skips it.
            if (_guiTimer != null)
            {
                _guiTimer.Dispose();
                _guiTimer = null;
            }

            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.Windows.Forms.GroupBox gbFilter;
            System.Windows.Forms.Label lbUpdatesPerSec;
            System.Windows.Forms.Label lbRowCount;
            System.Windows.Forms.GroupBox gbSettings;
            System.Windows.Forms.GroupBox gbInfo;
            System.Windows.Forms.Label lbVisibleRows2;
            System.Windows.Forms.Label lbGridSize2;
            Header header1 = new Header();
            Column column1 = new Column();
            Column column2 = new Column();
            Column column3 = new Column();
            Column column4 = new Column();
            Column column5 = new Column();
            Column column6 = new Column();
            Column column7 = new Column();
            Column column8 = new Column();
            Column column9 = new Column();
            Column column10 = new Column();
            this.cbMaxValue = new System.Windows.Forms.CheckBox();
            this.cbMinValue = new System.Windows.Forms.CheckBox();
            this.tbMaxValue = new System.Windows.Forms.TextBox();
            this.tbMinValue = new System.Windows.Forms.TextBox();
            this.tbRowCount = new System.Windows.Forms.TextBox();
            this.tbUpdatePerSec = new System.Windows.Forms.TextBox();
            this.lbVisibleRows = new System.Windows.Forms.Label();
            this.lbGridSize = new System.Windows.Forms.Label();
            this.pnlControls = new System.Windows.Forms.Panel();
            this.grid = new Grid();
            this.pnlTop = new ExampleDescription();
            gbFilter = new System.Windows.Forms.GroupBox();
            lbUpdatesPerSec = new System.Windows.Forms.Label();
            lbRowCount = new System.Windows.Forms.Label();
            gbSettings = new System.Windows.Forms.GroupBox();
            gbInfo = new System.Windows.Forms.GroupBox();
            lbVisibleRows2 = new System.Windows.Forms.Label();
            lbGridSize2 = new System.Windows.Forms.Label();
            gbFilter.SuspendLayout();
            gbSettings.SuspendLayout();
            gbInfo.SuspendLayout();
            this.pnlControls.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // gbFilter
            // 
            gbFilter.Controls.Add(this.cbMaxValue);
            gbFilter.Controls.Add(this.cbMinValue);
            gbFilter.Controls.Add(this.tbMaxValue);
            gbFilter.Controls.Add(this.tbMinValue);
            gbFilter.Location = new System.Drawing.Point(209, 1);
            gbFilter.Name = "gbFilter";
            gbFilter.Size = new System.Drawing.Size(207, 67);
            gbFilter.TabIndex = 25;
            gbFilter.TabStop = false;
            gbFilter.Text = "Filter";
            // 
            // cbMaxValue
            // 
            this.cbMaxValue.AutoSize = true;
            this.cbMaxValue.Location = new System.Drawing.Point(18, 38);
            this.cbMaxValue.Name = "cbMaxValue";
            this.cbMaxValue.Size = new System.Drawing.Size(78, 17);
            this.cbMaxValue.TabIndex = 26;
            this.cbMaxValue.Text = "Max value:";
            this.cbMaxValue.UseVisualStyleBackColor = true;
            this.cbMaxValue.CheckedChanged += new System.EventHandler(this.OnFilterChanged);
            // 
            // cbMinValue
            // 
            this.cbMinValue.AutoSize = true;
            this.cbMinValue.Location = new System.Drawing.Point(18, 16);
            this.cbMinValue.Name = "cbMinValue";
            this.cbMinValue.Size = new System.Drawing.Size(75, 17);
            this.cbMinValue.TabIndex = 25;
            this.cbMinValue.Text = "Min value:";
            this.cbMinValue.UseVisualStyleBackColor = true;
            this.cbMinValue.CheckedChanged += new System.EventHandler(this.OnFilterChanged);
            // 
            // tbMaxValue
            // 
            this.tbMaxValue.Location = new System.Drawing.Point(99, 36);
            this.tbMaxValue.Name = "tbMaxValue";
            this.tbMaxValue.Size = new System.Drawing.Size(100, 20);
            this.tbMaxValue.TabIndex = 22;
            this.tbMaxValue.TextChanged += new System.EventHandler(this.OnFilterChanged);
            // 
            // tbMinValue
            // 
            this.tbMinValue.Location = new System.Drawing.Point(99, 14);
            this.tbMinValue.Name = "tbMinValue";
            this.tbMinValue.Size = new System.Drawing.Size(100, 20);
            this.tbMinValue.TabIndex = 21;
            this.tbMinValue.TextChanged += new System.EventHandler(this.OnFilterChanged);
            // 
            // lbUpdatesPerSec
            // 
            lbUpdatesPerSec.AutoSize = true;
            lbUpdatesPerSec.Location = new System.Drawing.Point(16, 39);
            lbUpdatesPerSec.Name = "label1";
            lbUpdatesPerSec.Size = new System.Drawing.Size(72, 13);
            lbUpdatesPerSec.TabIndex = 21;
            lbUpdatesPerSec.Text = "Updates/sec:";
            // 
            // lbRowCount
            // 
            lbRowCount.AutoSize = true;
            lbRowCount.Location = new System.Drawing.Point(15, 17);
            lbRowCount.Name = "lbRowCount";
            lbRowCount.Size = new System.Drawing.Size(62, 13);
            lbRowCount.TabIndex = 19;
            lbRowCount.Text = "Row count:";
            // 
            // gbSettings
            // 
            gbSettings.Controls.Add(this.tbRowCount);
            gbSettings.Controls.Add(lbRowCount);
            gbSettings.Controls.Add(this.tbUpdatePerSec);
            gbSettings.Controls.Add(lbUpdatesPerSec);
            gbSettings.Location = new System.Drawing.Point(3, 1);
            gbSettings.Name = "gbSettings";
            gbSettings.Size = new System.Drawing.Size(200, 67);
            gbSettings.TabIndex = 26;
            gbSettings.TabStop = false;
            gbSettings.Text = "Settings";
            // 
            // tbRowCount
            // 
            this.tbRowCount.Location = new System.Drawing.Point(94, 14);
            this.tbRowCount.Name = "tbRowCount";
            this.tbRowCount.Size = new System.Drawing.Size(100, 20);
            this.tbRowCount.TabIndex = 20;
            this.tbRowCount.TextChanged += new System.EventHandler(this.OnRowCountChanged);
            // 
            // tbUpdatePerSec
            // 
            this.tbUpdatePerSec.Location = new System.Drawing.Point(94, 36);
            this.tbUpdatePerSec.Name = "tbUpdatePerSec";
            this.tbUpdatePerSec.Size = new System.Drawing.Size(100, 20);
            this.tbUpdatePerSec.TabIndex = 22;
            this.tbUpdatePerSec.TextChanged += new System.EventHandler(this.OnUpdatesCountChanged);
            // 
            // gbInfo
            // 
            gbInfo.Controls.Add(this.lbVisibleRows);
            gbInfo.Controls.Add(lbVisibleRows2);
            gbInfo.Controls.Add(this.lbGridSize);
            gbInfo.Controls.Add(lbGridSize2);
            gbInfo.Location = new System.Drawing.Point(429, 1);
            gbInfo.Name = "gbInfo";
            gbInfo.Size = new System.Drawing.Size(201, 67);
            gbInfo.TabIndex = 27;
            gbInfo.TabStop = false;
            gbInfo.Text = "Info";
            // 
            // lbVisibleRows
            // 
            this.lbVisibleRows.AutoSize = true;
            this.lbVisibleRows.Location = new System.Drawing.Point(96, 43);
            this.lbVisibleRows.Name = "lbVisibleRows";
            this.lbVisibleRows.Size = new System.Drawing.Size(76, 13);
            this.lbVisibleRows.TabIndex = 23;
            this.lbVisibleRows.Text = "_VisibleRows_";
            // 
            // lbVisibleRows2
            // 
            lbVisibleRows2.AutoSize = true;
            lbVisibleRows2.Location = new System.Drawing.Point(11, 43);
            lbVisibleRows2.Name = "lbVisibleRows2";
            lbVisibleRows2.Size = new System.Drawing.Size(70, 13);
            lbVisibleRows2.TabIndex = 22;
            lbVisibleRows2.Text = "Visible Rows:";
            // 
            // lbGridSize
            // 
            this.lbGridSize.AutoSize = true;
            this.lbGridSize.Location = new System.Drawing.Point(96, 21);
            this.lbGridSize.Name = "lbGridSize";
            this.lbGridSize.Size = new System.Drawing.Size(58, 13);
            this.lbGridSize.TabIndex = 21;
            this.lbGridSize.Text = "_GridSize_";
            // 
            // lbGridSize2
            // 
            lbGridSize2.AutoSize = true;
            lbGridSize2.Location = new System.Drawing.Point(11, 21);
            lbGridSize2.Name = "lbGridSize2";
            lbGridSize2.Size = new System.Drawing.Size(82, 13);
            lbGridSize2.TabIndex = 20;
            lbGridSize2.Text = "Grid visible size:";
            // 
            // pnlControls
            // 
            this.pnlControls.Controls.Add(gbInfo);
            this.pnlControls.Controls.Add(gbSettings);
            this.pnlControls.Controls.Add(gbFilter);
            this.pnlControls.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlControls.Location = new System.Drawing.Point(0, 53);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(715, 75);
            this.pnlControls.TabIndex = 1;
            // 
            // grid
            // 
            this.grid.BackColor = System.Drawing.Color.White;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.FocusSettings.Color = System.Drawing.Color.FromArgb(10, 51, 153, 255);
            column1.Id = "Id0";
            column1.Name = "Column 0";
            column1.Width = 80;
            column2.Id = "Id1";
            column2.Name = "Column 1";
            column2.Width = 80;
            column3.Id = "Id2";
            column3.Name = "Column 2";
            column3.Width = 80;
            column4.Id = "Id3";
            column4.Name = "Column 3";
            column4.Width = 80;
            column5.Id = "Id4";
            column5.Name = "Column 4";
            column5.Width = 80;
            column6.Id = "Id5";
            column6.Name = "Column 5";
            column6.Width = 80;
            column7.Id = "Id6";
            column7.Name = "Column 6";
            column7.Width = 80;
            column8.Id = "Id7";
            column8.Name = "Column 7";
            column8.Width = 80;
            column9.Id = "Id8";
            column9.Name = "Column 8";
            column9.Width = 80;
            column10.Id = "Id9";
            column10.Name = "Column 9";
            column10.Width = 80;
            header1.Columns.Add(column1);
            header1.Columns.Add(column2);
            header1.Columns.Add(column3);
            header1.Columns.Add(column4);
            header1.Columns.Add(column5);
            header1.Columns.Add(column6);
            header1.Columns.Add(column7);
            header1.Columns.Add(column8);
            header1.Columns.Add(column9);
            header1.Columns.Add(column10);
            this.grid.Headers.Add(header1);
            this.grid.Hierarchy.ButtonBehaviour = ExpansionButtonBehaviour.HideWhenNoChildren;
            this.grid.Highlighting.Fading = false;
            this.grid.Highlighting.Interval = System.TimeSpan.Parse("00:00:01");
            this.grid.Location = new System.Drawing.Point(0, 128);
            this.grid.Name = "grid";
            this.grid.Selection.Color = System.Drawing.Color.FromArgb(80, 51, 153, 255);
            this.grid.Size = new System.Drawing.Size(715, 340);
            this.grid.TabIndex = 2;
            this.grid.Theme = Theming.Theme.Chrome;
            this.grid.SizeChanged += new System.EventHandler(this.OnGridSizeChanged);
            // 
            // pnlTop
            // 
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.HelpFile = "Performance/RealtimeSort/index.html";
            this.pnlTop.HelpTitle = "Real-time sorting and filtering";
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(715, 53);
            this.pnlTop.TabIndex = 18;
            this.pnlTop.Text = "Simultaneous sorting and filtering data, changing in realtime. Once again .Net Gri" +
    "d demonstrates extraordinary speed – the processor utilization graph will show " +
    "mere casual surges!";
            // 
            // RealtimeSortDemoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Controls.Add(this.pnlControls);
            this.Controls.Add(this.pnlTop);
            this.Name = "RealtimeSortDemoForm";
            this.Size = new System.Drawing.Size(715, 468);
            gbFilter.ResumeLayout(false);
            gbFilter.PerformLayout();
            gbSettings.ResumeLayout(false);
            gbSettings.PerformLayout();
            gbInfo.ResumeLayout(false);
            gbInfo.PerformLayout();
            this.pnlControls.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);

        }


        private IContainer components = null;
        private readonly System.Random _random = new System.Random();
        /// <summary>
        /// Time of the last tick or timer restart. OnGuiTimerTick sizes each batch of writes from
        /// the time since this stamp.
        /// </summary>
        private DateTime _lastTimeStamp = DateTime.MinValue;

        public RealtimeSortDemoForm()
        {
            InitializeComponent();
            lbGridSize.Text = string.Empty;
            _guiTimer = new Timer();
            _guiTimer.Interval = 10;
            _guiTimer.Tick += OnGuiTimerTick;

            // Assigning these texts raises TextChanged, so OnRowCountChanged adds 2000 rows and
            // OnUpdatesCountChanged starts the timer at 500 updates per second.
            tbRowCount.Text = "2000";
            tbUpdatePerSec.Text = "500";

            grid.Headers[0].VisibleColumns[2].SortDirection = SortDirection.Ascending;
            grid.Headers[0].VisibleColumns[4].SortDirection = SortDirection.Descending;
            grid.Headers[0].VisibleColumns[5].SortDirection = SortDirection.Descending;

            // The filter delegate is set before the filter controls, so the UpdateFilter calls
            // raised by the next four assignments refresh against IsFiltered.
            grid.Filter = new Cysavan.Net.Ui.Filter(IsFiltered);
            cbMinValue.Checked = true;
            cbMaxValue.Checked = true;
            tbMinValue.Text = "100";
            tbMaxValue.Text = "800";
        }

        private void OnFilterChanged(object sender, EventArgs e)
        {
            UpdateFilter();
        }

        private void UpdateDataObject(DataObject dataObject)
        {
            // Takes the minimum of six draws in 0..1999, so small values are far more likely. For
            // draws 1500, 700, 1900, 300, 1200 and 900 the result is 300. One of the ten
            // properties, picked uniformly, receives the value and raises its change event.
            int val = (_random.Next()%2000);
            for (int i = 0; i < 5; ++i)
            {
                val = Math.Min(val, (_random.Next()%2000));
            }
            switch (_random.Next()%10)
            {
                case 0:
                    dataObject.Value0 = val;
                    break;
                case 1:
                    dataObject.Value1 = val;
                    break;
                case 2:
                    dataObject.Value2 = val;
                    break;
                case 3:
                    dataObject.Value3 = val;
                    break;
                case 4:
                    dataObject.Value4 = val;
                    break;
                case 5:
                    dataObject.Value5 = val;
                    break;
                case 6:
                    dataObject.Value6 = val;
                    break;
                case 7:
                    dataObject.Value7 = val;
                    break;
                case 8:
                    dataObject.Value8 = val;
                    break;
                case 9:
                    dataObject.Value9 = val;
                    break;
            }
        }

        private void OnRowCountChanged(object sender, EventArgs e)
        {
            int val;
            // Non-empty text that fails to parse or is negative leaves the rows as they are. Only
            // empty text clears them.
            if (!string.IsNullOrEmpty(tbRowCount.Text) 
                && int.TryParse(tbRowCount.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out val)
                && val >= 0)
            {
                if (grid.Nodes.Count < val)
                {
                    // grid rows count is less than we need
                    var diff = val - grid.Nodes.Count;
                    for (var i = 0; i < diff; ++i)
                    {
                        var dataObject = new DataObject(_random);
                        grid.Rows.Add(dataObject);
                    }
                }
                else if (val < grid.Nodes.Count)
                {
                    // grid rows count is greater than we need
                    var diff = grid.Nodes.Count - val;
                    for (var i = 0; i < diff; ++i)
                    {
                        // Rows are removed from the end. With 2000 rows and a new count of 1500,
                        // the last 500 are removed.
                        grid.Rows.Remove(grid.Nodes[grid.Nodes.Count - 1]);
                    }
                }
            }
            else if (string.IsNullOrEmpty(tbRowCount.Text))
            {
                grid.Rows.Clear();
            }
            SetUpdatesCountInVisibleBounds();
        }

        private void OnGuiTimerTick(object sender, EventArgs e)
        {
            DateTime timestamp = DateTime.UtcNow;
            TimeSpan span = timestamp - _lastTimeStamp;

            if (_updatesPerSecond > 0 && grid.Rows.Count > 0)
            {
                // Number of writes owed for the elapsed time, at least one per tick. At 500 per
                // second, 10 ms gives 5 writes, while 1 ms gives 0, which is raised to 1.
                var updatesCount = (int)(span.TotalMilliseconds*_updatesPerSecond/1000.0);
                updatesCount = Math.Max(1, updatesCount);
                for (var i = 0; i < updatesCount; ++i)
                {
                    // Any node may be picked, visible or not, and the same node can be picked
                    // twice in one batch.
                    var row = grid.Nodes[_random.Next()%grid.Nodes.Count];
                    UpdateDataObject((DataObject) row.DataObject);
                }
            }
            _lastTimeStamp = DateTime.UtcNow;
            lbVisibleRows.Text = grid.Rows.Count.ToString();
        }

        private void OnUpdatesCountChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(tbUpdatePerSec.Text))
            {
                int val;
                // Text that fails to parse keeps the previous rate, but the timer is still
                // restarted below.
                if (int.TryParse(tbUpdatePerSec.Text, out val))
                {
                    _updatesPerSecond = val;
                }
            }
            else
            {
                _updatesPerSecond = 0;
            }
            InitializeTimers();
            SetUpdatesCountInVisibleBounds();
        }

        private void OnGridSizeChanged(object sender, EventArgs e)
        {
            lbGridSize.Text = string.Format("{0} x {1}", grid.Size.Width, grid.Size.Height);
            SetUpdatesCountInVisibleBounds();
        }

        private bool IsFiltered(Cysavan.Net.Ui.Row row)
        {
            // Returns true as soon as one visible column is below an enabled minimum or above an
            // enabled maximum. Each box's Enabled state stands for its checkbox. With a minimum of
            // 100, a row holding 50 in any column gives true. The cell value must be a boxed int
            // for the cast.
            foreach (var column in grid.Headers[0].VisibleColumns)
            {
                var val = (int) row[column.Id].Value;
                if (tbMinValue.Enabled && val < _filterMinVal)
                    return true;
                if (tbMaxValue.Enabled && val > _filterMaxVal)
                    return true;
            }
            return false;
        }

        private void UpdateFilter()
        {
            // IsFiltered reads Enabled, not Checked, so these lines must run before the refresh.
            tbMinValue.Enabled = cbMinValue.Checked;
            tbMaxValue.Enabled = cbMaxValue.Checked;

            int.TryParse(tbMinValue.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out _filterMinVal);
            int.TryParse(tbMaxValue.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out _filterMaxVal);

            grid.FilterRefresh();
        }

        private void InitializeTimers()
        {
            // Aims for one tick per update, clamped to 10..1000 ms. A rate of 500 per second gives
            // 2, raised to 10; 1 per second gives 1000; 0 or a negative rate gives 10.
            int guiTimerInterval = _updatesPerSecond > 0 ? 1000/_updatesPerSecond : 10;
            guiTimerInterval = Math.Min(1000, guiTimerInterval);
            guiTimerInterval = Math.Max(10, guiTimerInterval);
            // Resetting the stamp stops the first tick from measuring from an old time, such as
            // DateTime.MinValue at start-up.
            _lastTimeStamp = DateTime.UtcNow;
            _guiTimer.Interval = guiTimerInterval;
            _guiTimer.Start();
        }

        private void SetUpdatesCountInVisibleBounds()
        {
            // Counts the rows from the top visible row to the bottom visible row, inclusive. The
            // count is 0 when either of them is null.
            int visibleRows = grid.Rows.TopVisibleRow != null && grid.Rows.BottomVisibleRow != null
                ? grid.Rows.BottomVisibleRow.VisibleIndex - grid.Rows.TopVisibleRow.VisibleIndex + 1
                : 0;
            // Share of the rate expected on visible rows, since writes pick rows uniformly. With
            // 500 per second and 20 visible rows out of 2000, this gives 5.
            int updatesCountInVisibleBounds = grid.Rows.Count == 0
              ? 0
              : _updatesPerSecond*visibleRows/grid.Rows.Count;
            lbVisibleRows.Text = string.Format("{0} upd/sec", updatesCountInVisibleBounds);
        }
    }
}
