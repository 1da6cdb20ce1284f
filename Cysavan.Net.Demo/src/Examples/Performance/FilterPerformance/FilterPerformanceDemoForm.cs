/*
 * Times how long the grid takes to filter rows of random data objects under three modes chosen by
 * radio buttons: integer equality, substring search, or a start-anchored regular expression with *
 * and ? wildcards. OnFilterUpdated turns the filter text into shared criteria fields, runs the
 * filter and shows the elapsed milliseconds. OnRowCountChanged grows or shrinks the row set.
 * IsMatched serves both the filter predicate and the painter that tints matching cells red.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using Cysavan.Net.Ui;
using Cysavan.Net.Demo.Internal;

namespace Cysavan.Net.Demo.Examples.Performance.FilterPerformance
{
    [Example("Filter performance", "Performance", "//content/FilterPerformance")]
    public class FilterPerformanceDemoForm : System.Windows.Forms.UserControl
    {
        private readonly Filter filter;
        private int? matchValue;
        private string matchString;
        private string regExpression;
        private readonly Random random = new Random();

        private System.ComponentModel.IContainer components;
        private Panel pnlControls;
        private Grid grid;
        private TextBox tbFilter;
        private Label lbVisibleRows;
        private Label lbJob;
        private RadioButton rbRegularExpresisons;
        private RadioButton rbStringsComparing;
        private RadioButton rbValuesComaping;
        private TextBox tbRowCount;


        public FilterPerformanceDemoForm()
        {
            InitializeComponent();
            // The filter must exist before the text boxes are set below. Those assignments raise
            // TextChanged and CheckedChanged, and OnFilterUpdated calls filter.NotifyUpdate.
            filter = new Filter(IsFiltered);
            grid.Filter = filter;
            //------------initial values----------
            this.tbFilter.Text = "12";
            this.tbRowCount.Text = "1000";
            rbValuesComaping.Checked = true;
        }

        private void grid_PaintCell(object sender, PaintCellEventArgs e)
        {
            if (e.Cell.Row != null && e.Cell.Column != null && IsMatched(e.Cell))
            {
                // IsMatched returns true when the active mode has no criterion, so this test keeps
                // every cell from being tinted when the box is empty or, in value mode, not a
                // number.
                if ((rbValuesComaping.Checked && matchValue != null) || (rbStringsComparing.Checked && !string.IsNullOrEmpty(matchString)) || (rbRegularExpresisons.Checked && !string.IsNullOrEmpty(regExpression)))
                {
                    e.Appearance.BackColor = PaintHelper.AlphaBlend(e.Appearance.BackColor, Color.FromArgb(100, Color.Red));
                    e.Appearance.GradientEndBackColor = PaintHelper.AlphaBlend(e.Appearance.GradientEndBackColor, Color.FromArgb(100, Color.Red));
                }
            }

        }

        /// <summary>
        /// Returns true only when no visible column of the first header matches. The loop stops at
        /// the first matching cell with result false, and with no visible columns the result stays
        /// false.
        /// </summary>
        private bool IsFiltered(Row row)
        {
            bool result = false;
            foreach (Column column in grid.Headers[0].VisibleColumns)
            {
                result = !IsMatched(row[column.Id]);
                if (!result) break;
            }
            return result;
        }
        /// <summary>
        /// A null cell, or a mode without a usable criterion, counts as a match. Value mode matches
        /// only int cell values equal to the number; string mode is a case-sensitive Contains on
        /// the cell text.
        /// </summary>
        private bool IsMatched(Cell cell)
        {
            bool match = true;
            if (cell != null)
            {
                if (this.rbValuesComaping.Checked && matchValue != null)
                {
                    match = object.Equals(matchValue.Value, cell.Value);
                }
                else if (this.rbStringsComparing.Checked && !string.IsNullOrEmpty(matchString))
                {
                    match = cell.Text.Contains(matchString);
                }
                else if (this.rbRegularExpresisons.Checked && regExpression != null)
                {
                    try
                    {
                        // The "^" anchor makes "pro" match "Product 3" but not "A product". A
                        // pattern that Regex rejects throws, and the cell then counts as a match.
                        match = System.Text.RegularExpressions.Regex.IsMatch(cell.Text, "^" + regExpression, System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
                    }
                    catch
                    {
                        match = true;
                    }
                }
            }
            return match;
        }

        private void OnFilterUpdated(object sender, EventArgs e)
        {
            matchValue = null;
            int val = 0;
            if (string.IsNullOrEmpty(tbFilter.Text) == false && int.TryParse(tbFilter.Text.Trim(), NumberStyles.Number, System.Threading.Thread.CurrentThread.CurrentCulture, out val))
            {
                matchValue = val;
            }
            //--------------string-based------
            matchString = tbFilter.Text;
            //--------------regular expresions----
            regExpression = this.matchString;
            // Turns wildcards into regex, so "Pro*3" becomes "Pro.*3"; other regex characters pass
            // through unchanged.
            regExpression = regExpression.Replace("*", ".*");
            regExpression = regExpression.Replace("?", ".");
            // Only the NotifyUpdate call is timed.
            DateTime before = DateTime.Now;
            filter.NotifyUpdate();
            TimeSpan timeSpan = DateTime.Now - before;
            lbVisibleRows.Text = grid.Rows.Count.ToString();
            lbJob.Text = timeSpan.TotalMilliseconds.ToString();
            grid.Invalidate(false);

        }

        private void OnRowCountChanged(object sender, EventArgs e)
        {
            int val = 0;
            // Parsed with the invariant culture. Negative or unparsable text leaves the rows
            // unchanged, and only empty text clears them.
            if (string.IsNullOrEmpty(tbRowCount.Text) == false && int.TryParse(tbRowCount.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out val) && val >= 0)
            {
                if (grid.Nodes.Count < val)
                {
                    long diff = val - this.grid.Nodes.Count;
                    for (int i = 0; i < diff; i++)
                    {
                        DataObject obj = new DataObject(this.random);
                        grid.Rows.Add((object)obj);
                    }
                }
                else if (val < grid.Nodes.Count)
                {
                    int diff = grid.Nodes.Count - val;
                    // The rows to drop are gathered first, so removing them cannot shift the
                    // indexes still being read. For example, 1000 nodes and a target of 990
                    // collect Nodes[999] down to Nodes[990].
                    List<Row> forDelete = new List<Row>();
                    for (int i = 0; i < diff; i++)
                    {
                        forDelete.Add(grid.Nodes[grid.Nodes.Count - (1 + i)]);
                    }
                    foreach (Row node in forDelete)
                    {
                        grid.Rows.Remove(node);
                    }

                }
            }
            else if (string.IsNullOrEmpty(tbRowCount.Text))
            {
                grid.Rows.Clear();
            }
            lbVisibleRows.Text = grid.Rows.Count.ToString();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// The grid columns get the Ids "Id0" to "Id9", which IsFiltered uses to fetch cells. The
        /// radio buttons and the filter box all share OnFilterUpdated, wired here.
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
            this.lbJob = new System.Windows.Forms.Label();
            this.lbVisibleRows = new System.Windows.Forms.Label();
            this.rbRegularExpresisons = new System.Windows.Forms.RadioButton();
            this.rbStringsComparing = new System.Windows.Forms.RadioButton();
            this.rbValuesComaping = new System.Windows.Forms.RadioButton();
            this.tbRowCount = new System.Windows.Forms.TextBox();
            this.tbFilter = new System.Windows.Forms.TextBox();
            this.pnlControls = new System.Windows.Forms.Panel();
            this.grid = new Cysavan.Net.Ui.Grid();
            System.Windows.Forms.Label lbFilter;
            System.Windows.Forms.GroupBox gbInfo;
            System.Windows.Forms.Label lbJob3;
            System.Windows.Forms.Label lbJob2;
            System.Windows.Forms.Label lbVisibleRows2;
            System.Windows.Forms.GroupBox gbSettings;
            System.Windows.Forms.Label lbRowCount;
            lbFilter = new System.Windows.Forms.Label();
            gbInfo = new System.Windows.Forms.GroupBox();
            lbJob3 = new System.Windows.Forms.Label();
            lbJob2 = new System.Windows.Forms.Label();
            lbVisibleRows2 = new System.Windows.Forms.Label();
            gbSettings = new System.Windows.Forms.GroupBox();
            lbRowCount = new System.Windows.Forms.Label();
            gbInfo.SuspendLayout();
            gbSettings.SuspendLayout();
            this.pnlControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbFilter
            // 
            lbFilter.AutoSize = true;
            lbFilter.Location = new System.Drawing.Point(14, 43);
            lbFilter.Name = "lbFilter";
            lbFilter.Size = new System.Drawing.Size(32, 13);
            lbFilter.TabIndex = 24;
            lbFilter.Text = "Filter:";
            // 
            // gbInfo
            // 
            gbInfo.Controls.Add(lbJob3);
            gbInfo.Controls.Add(this.lbJob);
            gbInfo.Controls.Add(lbJob2);
            gbInfo.Controls.Add(this.lbVisibleRows);
            gbInfo.Controls.Add(lbVisibleRows2);
            gbInfo.Location = new System.Drawing.Point(363, 3);
            gbInfo.Name = "gbInfo";
            gbInfo.Size = new System.Drawing.Size(190, 77);
            gbInfo.TabIndex = 28;
            gbInfo.TabStop = false;
            gbInfo.Text = "Info";
            // 
            // lbJob3
            // 
            lbJob3.AutoSize = true;
            lbJob3.Location = new System.Drawing.Point(138, 34);
            lbJob3.Name = "lbJob3";
            lbJob3.Size = new System.Drawing.Size(32, 13);
            lbJob3.TabIndex = 28;
            lbJob3.Text = "msec";
            // 
            // lbJob
            // 
            this.lbJob.AutoSize = true;
            this.lbJob.Location = new System.Drawing.Point(101, 34);
            this.lbJob.Name = "lbJob";
            this.lbJob.Size = new System.Drawing.Size(31, 13);
            this.lbJob.TabIndex = 27;
            this.lbJob.Text = "____";
            // 
            // lbJob2
            // 
            lbJob2.AutoSize = true;
            lbJob2.Location = new System.Drawing.Point(15, 34);
            lbJob2.Name = "lbJob2";
            lbJob2.Size = new System.Drawing.Size(84, 13);
            lbJob2.TabIndex = 26;
            lbJob2.Text = "Filter job done in";
            // 
            // lbVisibleRows
            // 
            this.lbVisibleRows.AutoSize = true;
            this.lbVisibleRows.Location = new System.Drawing.Point(101, 18);
            this.lbVisibleRows.Name = "lbVisibleRows";
            this.lbVisibleRows.Size = new System.Drawing.Size(76, 13);
            this.lbVisibleRows.TabIndex = 25;
            this.lbVisibleRows.Text = "_VisibleRows_";
            // 
            // lbVisibleRows2
            // 
            lbVisibleRows2.AutoSize = true;
            lbVisibleRows2.Location = new System.Drawing.Point(16, 17);
            lbVisibleRows2.Name = "lbVisibleRows2";
            lbVisibleRows2.Size = new System.Drawing.Size(70, 13);
            lbVisibleRows2.TabIndex = 24;
            lbVisibleRows2.Text = "Visible Rows:";
            // 
            // gbSettings
            // 
            gbSettings.Controls.Add(this.rbRegularExpresisons);
            gbSettings.Controls.Add(this.rbStringsComparing);
            gbSettings.Controls.Add(this.rbValuesComaping);
            gbSettings.Controls.Add(this.tbRowCount);
            gbSettings.Controls.Add(lbRowCount);
            gbSettings.Controls.Add(this.tbFilter);
            gbSettings.Controls.Add(lbFilter);
            gbSettings.Location = new System.Drawing.Point(3, 3);
            gbSettings.Name = "gbSettings";
            gbSettings.Size = new System.Drawing.Size(354, 77);
            gbSettings.TabIndex = 29;
            gbSettings.TabStop = false;
            gbSettings.Text = "Settings";
            // 
            // rbRegularExpresisons
            // 
            this.rbRegularExpresisons.AutoSize = true;
            this.rbRegularExpresisons.Location = new System.Drawing.Point(228, 47);
            this.rbRegularExpresisons.Name = "rbRegularExpresisons";
            this.rbRegularExpresisons.Size = new System.Drawing.Size(115, 17);
            this.rbRegularExpresisons.TabIndex = 29;
            this.rbRegularExpresisons.TabStop = true;
            this.rbRegularExpresisons.Text = "Regular expression";
            this.rbRegularExpresisons.UseVisualStyleBackColor = true;
            this.rbRegularExpresisons.CheckedChanged += new System.EventHandler(this.OnFilterUpdated);
            // 
            // rbStringsComparing
            // 
            this.rbStringsComparing.AutoSize = true;
            this.rbStringsComparing.Location = new System.Drawing.Point(228, 30);
            this.rbStringsComparing.Name = "rbStringsComparing";
            this.rbStringsComparing.Size = new System.Drawing.Size(104, 17);
            this.rbStringsComparing.TabIndex = 28;
            this.rbStringsComparing.TabStop = true;
            this.rbStringsComparing.Text = "String comparing";
            this.rbStringsComparing.UseVisualStyleBackColor = true;
            this.rbStringsComparing.CheckedChanged += new System.EventHandler(this.OnFilterUpdated);
            // 
            // rbValuesComaping
            // 
            this.rbValuesComaping.AutoSize = true;
            this.rbValuesComaping.Location = new System.Drawing.Point(228, 12);
            this.rbValuesComaping.Name = "rbValuesComaping";
            this.rbValuesComaping.Size = new System.Drawing.Size(104, 17);
            this.rbValuesComaping.TabIndex = 27;
            this.rbValuesComaping.TabStop = true;
            this.rbValuesComaping.Text = "Value comparing";
            this.rbValuesComaping.UseVisualStyleBackColor = true;
            this.rbValuesComaping.CheckedChanged += new System.EventHandler(this.OnFilterUpdated);
            // 
            // tbRowCount
            // 
            this.tbRowCount.Location = new System.Drawing.Point(93, 14);
            this.tbRowCount.Name = "tbRowCount";
            this.tbRowCount.Size = new System.Drawing.Size(100, 20);
            this.tbRowCount.TabIndex = 26;
            this.tbRowCount.TextChanged += new System.EventHandler(this.OnRowCountChanged);
            // 
            // lbRowCount
            // 
            lbRowCount.AutoSize = true;
            lbRowCount.Location = new System.Drawing.Point(14, 18);
            lbRowCount.Name = "lbRowCount";
            lbRowCount.Size = new System.Drawing.Size(62, 13);
            lbRowCount.TabIndex = 25;
            lbRowCount.Text = "Row count:";
            // 
            // tbFilter
            // 
            this.tbFilter.Location = new System.Drawing.Point(93, 40);
            this.tbFilter.Name = "tbFilter";
            this.tbFilter.Size = new System.Drawing.Size(100, 20);
            this.tbFilter.TabIndex = 23;
            this.tbFilter.TextChanged += new System.EventHandler(this.OnFilterUpdated);
            // 
            // pnlControls
            // 
            this.pnlControls.Controls.Add(gbSettings);
            this.pnlControls.Controls.Add(gbInfo);
            this.pnlControls.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlControls.Location = new System.Drawing.Point(0, 0);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(715, 86);
            this.pnlControls.TabIndex = 1;
            // 
            // grid
            // 
            this.grid.BackColor = System.Drawing.SystemColors.Window;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // Column 1
            // 
            column1.Id = "Id0";
            column1.Name = "Column 0";
            column1.Width = 80;
            // 
            // Column 2
            // 
            column2.Id = "Id1";
            column2.Name = "Column 1";
            column2.Width = 80;
            // 
            // Column 3
            // 
            column3.Id = "Id2";
            column3.Name = "Column 2";
            column3.Width = 80;
            // 
            // Column 4
            // 
            column4.Id = "Id3";
            column4.Name = "Column 3";
            column4.Width = 80;
            // 
            // Column 5
            // 
            column5.Id = "Id4";
            column5.Name = "Column 4";
            column5.Width = 80;
            // 
            // Column 6
            // 
            column6.Id = "Id5";
            column6.Name = "Column 5";
            column6.Width = 80;
            // 
            // Column 7
            // 
            column7.Id = "Id6";
            column7.Name = "Column 6";
            column7.Width = 80;
            // 
            // Column 8
            // 
            column8.Id = "Id7";
            column8.Name = "Column 7";
            column8.Width = 80;
            // 
            // Column 9
            // 
            column9.Id = "Id8";
            column9.Name = "Column 8";
            column9.Width = 80;
            // 
            // Column 10
            // 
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
            this.grid.Location = new System.Drawing.Point(0, 86);
            this.grid.Name = "grid";
            this.grid.Size = new System.Drawing.Size(715, 382);
            this.grid.Sort.Enabled = false;
            this.grid.TabIndex = 2;
            this.grid.PaintCell += new System.EventHandler<PaintCellEventArgs>(this.grid_PaintCell);
            // 
            // FilterPerformanceDemoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Controls.Add(this.pnlControls);
            this.Name = "FilterPerformanceDemoForm";
            this.Size = new System.Drawing.Size(715, 468);
            gbInfo.ResumeLayout(false);
            gbInfo.PerformLayout();
            gbSettings.ResumeLayout(false);
            gbSettings.PerformLayout();
            this.pnlControls.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
