/*
 * Measures how much managed memory grid rows cost. A one-second timer shows the process's private
 * bytes in megabytes along with the current row count. Add parses a count and appends that many
 * DataObject rows, then reports the change in managed heap size between forced full collections,
 * both in total and per row. Remove takes rows off the end, capped at the number present, and
 * reports the memory freed in the same way.
 */
using System;
using System.Windows.Forms;
using Cysavan.Net.Ui;
using NumberFormat = System.Globalization.NumberFormatInfo;
using Styles=System.Globalization.NumberStyles;
using Culture=System.Globalization.CultureInfo;

namespace Cysavan.Net.Demo.Examples.Performance.MemoryConsumption
{
    [Internal.Example("Memory consumption", "Performance", "//content/MemoryConsumption")]
    public class MemoryConsumptionDemoForm : UserControl
    {
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so the labels can be updated
        /// directly; Dispose releases it.
        /// </summary>
        private readonly Timer timer = new Timer();

        public MemoryConsumptionDemoForm()
        {
            InitializeComponent();

            // These lines clear the designer's placeholder texts; the counts are filled in on the
            // first tick, about one second later.
            lbMemoryEvolution.Text = string.Empty;
            tbAddRows.Text = "100000";
            tbRemoveRows.Text = "100000";
            lbTotalMemory.Text = string.Empty;
            lbRowsCount.Text = string.Empty;
            lbRowsCount.Text = string.Empty;

            timer.Interval = 1000;
            timer.Tick += OnTimerTick;
            timer.Start();
        }

        #region Event handlers.

        private void OnTimerTick(object sender, EventArgs e)
        {
            // 1048576 is 1024 × 1024, so 52428800 private bytes show as "50.00 Mb".
            lbTotalMemory.Text = string.Format(
                "{0:n2} Mb", Internal.MemoryHelper.PrivateBytes / 1048576.0);

            lbRowsCount.Text = grid.Rows.Count.ToString();
        }

        private void OnAddRows(object sender, EventArgs e)
        {
            int numberOfRows;

            // NumberStyles.Number with the invariant culture accepts input such as "100,000" and
            // surrounding spaces. Empty, non-numeric and negative values do nothing.
            if (!string.IsNullOrEmpty(tbAddRows.Text) 
                     && int.TryParse(tbAddRows.Text, Styles.Number,
                                     Culture.InvariantCulture, out numberOfRows)
                     && numberOfRows >= 0)
            {
                // One Random instance is shared by all new rows, so they do not repeat the same
                // time-based seed.
                Random rnd = new Random();

                // Collect.
                GC.Collect();
                // Passing true makes GetTotalMemory wait for a collection, so the baseline leaves
                // out garbage that is already dead.
                long memBefore = GC.GetTotalMemory(true);

                // Add rows with data objects.
                for (int i = 0; i < numberOfRows; ++i)
                {
                    DataObject record = new DataObject(rnd);
                    grid.Rows.Add(record);
                }

                // Collect.
                GC.Collect();
                long memAfter = GC.GetTotalMemory(true);

                // For example, going from 10,000,000 to 30,000,000 bytes over 100000 rows reports
                // 19.07 Mb and 200 bytes/row.
                int bytes = (int)(((double)memAfter - (double)memBefore) / numberOfRows);
                lbMemoryEvolution.Text =
                    string.Format("Added {0} rows. Consumption: {1:n2} Mb, {2} bytes/row",
                                  numberOfRows, ((double)memAfter - (double)memBefore) / 1048576.0, bytes);
            }
        }

        private void OnRemoveRows(object sender, EventArgs e)
        {
            int numberOfRows;

            if (!string.IsNullOrEmpty(tbRemoveRows.Text) &&
                int.TryParse(tbRemoveRows.Text, Styles.Number,
                             Culture.InvariantCulture, out numberOfRows)
                && numberOfRows >= 0)
            {
                // The count is capped at the rows present: asking for 100000 with 40000 rows
                // removes 40000, and with no rows nothing is measured or reported.
                numberOfRows = Math.Min(numberOfRows, grid.Rows.Count);

                if (numberOfRows > 0)
                {
                    // Collect.
                    GC.Collect();
                    long memBefore = GC.GetTotalMemory(true);

                    // Remove rows.
                    for (int i = 0; i < numberOfRows; ++i)
                    {
                        // Rows are always removed from the end.
                        grid.Rows.RemoveAt(grid.Rows.Count - 1);
                    }

                    // Collect.
                    GC.Collect();
                    long memAfter = GC.GetTotalMemory(true);

                    // The before-minus-after order makes freed memory a positive number.
                    int bytes = (int) ((memBefore - memAfter) / (double) numberOfRows);
                    lbMemoryEvolution.Text =
                        string.Format("Removed {0} rows. Collected: {1:n2} Mb, {2} bytes/row",
                                      numberOfRows, (double) (memBefore - memAfter) / 1048576.0, bytes);
                }
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // The timer is disposed here because it was created in code rather than added to
            // components.
            if (disposing)
                timer.Dispose();

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Cysavan.Net.Ui.Header header1 = new Cysavan.Net.Ui.Header();
            Cysavan.Net.Ui.Column column1 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column2 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column3 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column4 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column5 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column6 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column7 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column8 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column9 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column10 = new Cysavan.Net.Ui.Column();
            this.tbAddRows = new System.Windows.Forms.TextBox();
            this.tbRemoveRows = new System.Windows.Forms.TextBox();
            this.lbRowsCount = new System.Windows.Forms.Label();
            this.lbMemoryEvolution = new System.Windows.Forms.Label();
            this.lbTotalMemory = new System.Windows.Forms.Label();
            this.pnlControls = new System.Windows.Forms.Panel();
            this.grid = new Cysavan.Net.Ui.Grid();
            System.Windows.Forms.Label lbRemoveRows = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbAddRows = new System.Windows.Forms.Label();
            System.Windows.Forms.GroupBox gbSettings = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.Button btnRemove = new System.Windows.Forms.Button();
            System.Windows.Forms.Button btnAdd = new System.Windows.Forms.Button();
            System.Windows.Forms.GroupBox gbInfo = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.Label lbRowsCount2 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbGridSize2 = new System.Windows.Forms.Label();
            gbSettings.SuspendLayout();
            gbInfo.SuspendLayout();
            this.pnlControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbRemoveRows
            // 
            lbRemoveRows.AutoSize = true;
            lbRemoveRows.Location = new System.Drawing.Point(15, 43);
            lbRemoveRows.Name = "lbRemoveRows";
            lbRemoveRows.Size = new System.Drawing.Size(75, 13);
            lbRemoveRows.TabIndex = 21;
            lbRemoveRows.Text = "Remove rows:";
            // 
            // lbAddRows
            // 
            lbAddRows.AutoSize = true;
            lbAddRows.Location = new System.Drawing.Point(15, 19);
            lbAddRows.Name = "lbAddRows";
            lbAddRows.Size = new System.Drawing.Size(54, 13);
            lbAddRows.TabIndex = 19;
            lbAddRows.Text = "Add rows:";
            // 
            // gbSettings
            // 
            gbSettings.Controls.Add(btnRemove);
            gbSettings.Controls.Add(btnAdd);
            gbSettings.Controls.Add(this.tbAddRows);
            gbSettings.Controls.Add(lbAddRows);
            gbSettings.Controls.Add(this.tbRemoveRows);
            gbSettings.Controls.Add(lbRemoveRows);
            gbSettings.Location = new System.Drawing.Point(4, 3);
            gbSettings.Name = "gbSettings";
            gbSettings.Size = new System.Drawing.Size(283, 76);
            gbSettings.TabIndex = 26;
            gbSettings.TabStop = false;
            gbSettings.Text = "Settings";
            // 
            // btnRemove
            // 
            btnRemove.Location = new System.Drawing.Point(200, 38);
            btnRemove.Name = "btnRemove";
            btnRemove.Size = new System.Drawing.Size(75, 23);
            btnRemove.TabIndex = 24;
            btnRemove.Text = "Remove";
            btnRemove.UseVisualStyleBackColor = true;
            btnRemove.Click += new System.EventHandler(this.OnRemoveRows);
            // 
            // btnAdd
            // 
            btnAdd.Location = new System.Drawing.Point(200, 13);
            btnAdd.Name = "btnAdd";
            btnAdd.Size = new System.Drawing.Size(75, 23);
            btnAdd.TabIndex = 23;
            btnAdd.Text = "Add";
            btnAdd.UseVisualStyleBackColor = true;
            btnAdd.Click += new System.EventHandler(this.OnAddRows);
            // 
            // tbAddRows
            // 
            this.tbAddRows.Location = new System.Drawing.Point(94, 15);
            this.tbAddRows.Name = "tbAddRows";
            this.tbAddRows.Size = new System.Drawing.Size(100, 20);
            this.tbAddRows.TabIndex = 20;
            // 
            // tbRemoveRows
            // 
            this.tbRemoveRows.Location = new System.Drawing.Point(94, 40);
            this.tbRemoveRows.Name = "tbRemoveRows";
            this.tbRemoveRows.Size = new System.Drawing.Size(100, 20);
            this.tbRemoveRows.TabIndex = 22;
            // 
            // gbInfo
            // 
            gbInfo.Controls.Add(this.lbRowsCount);
            gbInfo.Controls.Add(lbRowsCount2);
            gbInfo.Controls.Add(this.lbMemoryEvolution);
            gbInfo.Controls.Add(this.lbTotalMemory);
            gbInfo.Controls.Add(lbGridSize2);
            gbInfo.Location = new System.Drawing.Point(293, 3);
            gbInfo.Name = "gbInfo";
            gbInfo.Size = new System.Drawing.Size(351, 76);
            gbInfo.TabIndex = 27;
            gbInfo.TabStop = false;
            gbInfo.Text = "Info";
            // 
            // lbRowsCount
            // 
            this.lbRowsCount.AutoSize = true;
            this.lbRowsCount.Location = new System.Drawing.Point(122, 40);
            this.lbRowsCount.Name = "lbRowsCount";
            this.lbRowsCount.Size = new System.Drawing.Size(74, 13);
            this.lbRowsCount.TabIndex = 25;
            this.lbRowsCount.Text = "_RowsCount_";
            // 
            // lbRowsCount2
            // 
            lbRowsCount2.AutoSize = true;
            lbRowsCount2.Location = new System.Drawing.Point(11, 38);
            lbRowsCount2.Name = "lbRowsCount2";
            lbRowsCount2.Size = new System.Drawing.Size(67, 13);
            lbRowsCount2.TabIndex = 24;
            lbRowsCount2.Text = "Rows count:";
            // 
            // lbMemoryEvolution
            // 
            this.lbMemoryEvolution.AutoSize = true;
            this.lbMemoryEvolution.Location = new System.Drawing.Point(11, 55);
            this.lbMemoryEvolution.Name = "lbMemoryEvolution";
            this.lbMemoryEvolution.Size = new System.Drawing.Size(100, 13);
            this.lbMemoryEvolution.TabIndex = 23;
            this.lbMemoryEvolution.Text = "_MemoryEvolution_";
            // 
            // lbTotalMemory
            // 
            this.lbTotalMemory.AutoSize = true;
            this.lbTotalMemory.Location = new System.Drawing.Point(122, 21);
            this.lbTotalMemory.Name = "lbTotalMemory";
            this.lbTotalMemory.Size = new System.Drawing.Size(80, 13);
            this.lbTotalMemory.TabIndex = 21;
            this.lbTotalMemory.Text = "_TotalMemory_";
            // 
            // lbGridSize2
            // 
            lbGridSize2.AutoSize = true;
            lbGridSize2.Location = new System.Drawing.Point(11, 21);
            lbGridSize2.Name = "lbGridSize2";
            lbGridSize2.Size = new System.Drawing.Size(71, 13);
            lbGridSize2.TabIndex = 20;
            lbGridSize2.Text = "Private bytes:";
            // 
            // pnlControls
            // 
            this.pnlControls.Controls.Add(gbInfo);
            this.pnlControls.Controls.Add(gbSettings);
            this.pnlControls.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlControls.Location = new System.Drawing.Point(0, 0);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(715, 85);
            this.pnlControls.TabIndex = 1;
            // 
            // grid
            // 
            this.grid.BackColor = System.Drawing.SystemColors.Window;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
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
            this.grid.Hierarchy.ButtonBehaviour = Cysavan.Net.Ui.ExpansionButtonBehaviour.HideAlways;
            this.grid.Highlighting.Fading = false;
            this.grid.Highlighting.Interval = System.TimeSpan.Parse("00:00:01");
            this.grid.Location = new System.Drawing.Point(0, 85);
            this.grid.Name = "grid";
            this.grid.Size = new System.Drawing.Size(715, 383);
            this.grid.Sort.Enabled = false;
            this.grid.TabIndex = 2;
            // 
            // MemoryConsumptionDemoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Controls.Add(this.pnlControls);
            this.Name = "MemoryConsumptionDemoForm";
            this.Size = new System.Drawing.Size(715, 468);
            gbSettings.ResumeLayout(false);
            gbSettings.PerformLayout();
            gbInfo.ResumeLayout(false);
            gbInfo.PerformLayout();
            this.pnlControls.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnlControls;
        private Grid grid;
        private System.Windows.Forms.TextBox tbRemoveRows;
        private System.Windows.Forms.TextBox tbAddRows;
        private System.Windows.Forms.Label lbTotalMemory;
        private System.Windows.Forms.Label lbMemoryEvolution;
        private System.Windows.Forms.Label lbRowsCount;
    }
}
