/*
 * A grid demo that hides rows not matching the typed filter and reports how long each filter pass
 * takes. The constructor puts a Filter built around IsFiltered on the grid, and IsFiltered asks
 * IsMatched about each visible column of a row. OnFilterUpdated reparses the filter text into
 * three shared fields (integer, substring, wildcard pattern), calls FilterRefresh, then shows row
 * count and elapsed milliseconds. OnRowCountChanged adds or trims rows to the typed count, and
 * OnGridPaintCell tints cells that match an active pattern.
 */
namespace Cysavan.Net.Demo.Examples.Performance.FilterPerformance
{
    using System;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    using Ui;

    /// <summary>
    /// Demo form class for <c>Cysavan.Net.Ui.Grid</c> Filter Performance
    /// </summary>
    [Demo.Internal.Example("Filter performance", "Performance")]
    public class FilterPerformanceDemoForm : UserControl
    {
        private readonly Cysavan.Net.Ui.Filter _filter;
        private readonly Random _random = new Random();

        /// <summary>
        /// Null when the filter text is not an integer, and then value mode matches every cell.
        /// </summary>
        private int? _matchValue;
        private string _matchString;
        /// <summary>
        /// Wildcard form of the filter text: "a*b?" becomes "a.*b."; other regex characters pass
        /// through unescaped.
        /// </summary>
        private string _regExpression;

        private Panel pnlControls;
        private Grid grid;
        private TextBox tbFilter;
        private Label lbVisibleRows;
        private Label lbJob;
        private RadioButton rbRegularExpresisons;
        private RadioButton rbStringsComparing;
        private RadioButton rbValuesComaping;
        private TextBox tbRowCount;
        private Demo.Internal.ExampleDescription pnlTop;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Create new instance of demo <c>Grid</c> Form
        /// </summary>
        public FilterPerformanceDemoForm()
        {
            InitializeComponent();

            _filter = new Ui.Filter(IsFiltered);
            grid.Filter = _filter;

            // The handlers are attached inside InitializeComponent, so these assignments fire
            // them: the filter fields are parsed and 1000 rows are added.
            tbFilter.Text = "12";
            tbRowCount.Text = "1000";
            rbValuesComaping.Checked = true;
        }

        private bool IsFiltered(Row row)
        {
            var isHidden = false;
            // A row is hidden only when no visible column matches; the loop stops at the first
            // match, and a row with no visible columns stays shown.
            foreach (var column in grid.Headers[0].VisibleColumns)
            {
                isHidden = !IsMatched(row[column.Id]);
                if (!isHidden) break;
            }

            return isHidden;
        }

        private bool IsMatched(Cell cell)
        {
            // A null cell, or a mode without a usable pattern, counts as a match, so it keeps the
            // row visible.
            var isMatched = true;

            if (cell != null)
            {
                if (rbValuesComaping.Checked && _matchValue != null)
                {
                    // Boxed int equality: a cell value of long 12 or the string "12" does not
                    // equal 12.
                    isMatched = _matchValue.Value.Equals(cell.Value);
                }
                else if (rbStringsComparing.Checked && !string.IsNullOrEmpty(_matchString))
                {
                    isMatched = cell.Text.Contains(_matchString);
                }
                else if (rbRegularExpresisons.Checked && _regExpression != null)
                {
                    try
                    {
                        // Only the start is anchored, so "1*5" gives "^1.*5", which matches "1235"
                        // and also "15x".
                        isMatched = Regex.IsMatch(cell.Text, "^" + _regExpression,
                            RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    }
                    catch
                    {
                        // An unfinished pattern such as "(" throws while being typed; the cell
                        // then counts as matching.
                        isMatched = true;
                    }
                }
            }

            return isMatched;
        }

        void OnGridPaintCell(object sender, PaintCellEventArgs e)
        {
            if (e.Cell.Row != null && e.Cell.Column != null)
            {
                // IsMatched returns true when no pattern is active, so this extra check keeps
                // every cell from being tinted.
                if (IsMatched(e.Cell) &&
                    ((rbValuesComaping.Checked && _matchValue != null) ||
                    (rbStringsComparing.Checked && !string.IsNullOrEmpty(_matchString)) ||
                    (rbRegularExpresisons.Checked && !string.IsNullOrEmpty(_regExpression))))
                {
                    e.Appearance.BackColor = PaintHelper.AlphaBlend(e.Appearance.BackColor, System.Drawing.Color.FromArgb(100, System.Drawing.Color.Red));
                    e.Appearance.GradientEndBackColor = PaintHelper.AlphaBlend(e.Appearance.GradientEndBackColor, System.Drawing.Color.FromArgb(100, System.Drawing.Color.Red));
                }
            }
        }

        void OnFilterUpdated(object sender, EventArgs e)
        {
            // Cleared first so non-numeric text drops the previous number.
            _matchValue = null;
            // Parsed with the current culture and NumberStyles.Number, so group separators like
            // "1,000" are accepted in cultures that use them.
            if (!string.IsNullOrEmpty(tbFilter.Text) && int.TryParse(tbFilter.Text.Trim(),
                    System.Globalization.NumberStyles.Number,
                    System.Globalization.CultureInfo.CurrentCulture, out var matchValue))
            {
                _matchValue = matchValue;
            }
            _matchString = tbFilter.Text;

            _regExpression = _matchString ?? string.Empty;
            _regExpression = _regExpression.Replace("*", ".*");
            _regExpression = _regExpression.Replace("?", ".");

            // The timing covers FilterRefresh alone, not the parsing above or the repaint below.
            var now = DateTime.Now;
            grid.FilterRefresh();
            var diff = DateTime.Now - now;

            lbVisibleRows.Text = grid.Rows.Count.ToString();
            lbJob.Text = diff.TotalMilliseconds.ToString();

            // Repaints so the tint follows the new pattern on rows that stay visible.
            grid.Invalidate(false);
        }

        void OnRowCountChanged(object sender, EventArgs e)
        {
            // Negative or non-numeric text leaves the rows as they are; only empty text clears
            // them.
            if (!string.IsNullOrEmpty(tbRowCount.Text) &&
                int.TryParse(tbRowCount.Text,
                    System.Globalization.NumberStyles.Number,
                    System.Globalization.CultureInfo.InvariantCulture,
                    out var rowsCount) && rowsCount >= 0)
            {
                if (grid.Nodes.Count < rowsCount)
                {
                    var rows2Add = rowsCount - grid.Nodes.Count;
                    for (var i = 0; i < rows2Add; i++)
                    {
                        var row = new DataObject(_random);
                        grid.Rows.Add(row);
                    }
                }
                else if (rowsCount < grid.Nodes.Count)
                {
                    var rows2Remove = grid.Nodes.Count - rowsCount;
                    var rows = new System.Collections.Generic.List<Row>();
                    // Rows are collected from the end before any removal: with 10 nodes and a
                    // target of 7, nodes 9, 8 and 7 go.
                    for (var i = 0; i < rows2Remove; i++)
                    {
                        rows.Add(grid.Nodes[grid.Nodes.Count - (1 + i)]);
                    }

                    foreach (var row in rows)
                    {
                        grid.Rows.Remove(row);
                    }
                }
            }
            else if (string.IsNullOrEmpty(tbRowCount.Text))
            {
                grid.Rows.Clear();
            }

            lbVisibleRows.Text = grid.Rows.Count.ToString();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            Label lbFilter;
            GroupBox gbInfo;
            Label lbJob3, lbJob2, lbVisibleRows2;
            GroupBox gbSettings;
            Label lbRowCount;
            var header = new Header();
            var column0 = new Column();
            var column1 = new Column();
            var column2 = new Column();
            var column3 = new Column();
            var column4 = new Column();
            var column5 = new Column();
            var column6 = new Column();
            var column7 = new Column();
            var column8 = new Column();
            var column9 = new Column();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterPerformanceDemoForm));
            lbJob = new Label();
            lbVisibleRows = new Label();
            rbRegularExpresisons = new RadioButton();
            rbStringsComparing = new RadioButton();
            rbValuesComaping = new RadioButton();
            tbRowCount = new TextBox();
            tbFilter = new TextBox();
            pnlControls = new Panel();
            grid = new Grid();
            pnlTop = new Demo.Internal.ExampleDescription();
            lbFilter = new Label();
            gbInfo = new GroupBox();
            lbJob3 = new Label();
            lbJob2 = new Label();
            lbVisibleRows2 = new Label();
            gbSettings = new GroupBox();
            lbRowCount = new Label();
            gbInfo.SuspendLayout();
            gbSettings.SuspendLayout();
            pnlControls.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)grid).BeginInit();
            SuspendLayout();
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
            gbInfo.Controls.Add(lbJob);
            gbInfo.Controls.Add(lbJob2);
            gbInfo.Controls.Add(lbVisibleRows);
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
            lbJob.AutoSize = true;
            lbJob.Location = new System.Drawing.Point(101, 34);
            lbJob.Name = "lbJob";
            lbJob.Size = new System.Drawing.Size(31, 13);
            lbJob.TabIndex = 27;
            lbJob.Text = "____";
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
            lbVisibleRows.AutoSize = true;
            lbVisibleRows.Location = new System.Drawing.Point(101, 18);
            lbVisibleRows.Name = "lbVisibleRows";
            lbVisibleRows.Size = new System.Drawing.Size(76, 13);
            lbVisibleRows.TabIndex = 25;
            lbVisibleRows.Text = "_VisibleRows_";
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
            gbSettings.Controls.Add(rbRegularExpresisons);
            gbSettings.Controls.Add(rbStringsComparing);
            gbSettings.Controls.Add(rbValuesComaping);
            gbSettings.Controls.Add(tbRowCount);
            gbSettings.Controls.Add(lbRowCount);
            gbSettings.Controls.Add(tbFilter);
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
            rbRegularExpresisons.AutoSize = true;
            rbRegularExpresisons.Location = new System.Drawing.Point(228, 47);
            rbRegularExpresisons.Name = "rbRegularExpresisons";
            rbRegularExpresisons.Size = new System.Drawing.Size(115, 17);
            rbRegularExpresisons.TabIndex = 29;
            rbRegularExpresisons.TabStop = true;
            rbRegularExpresisons.Text = "Regular expression";
            rbRegularExpresisons.UseVisualStyleBackColor = true;
            rbRegularExpresisons.CheckedChanged += OnFilterUpdated;
            // 
            // rbStringsComparing
            // 
            rbStringsComparing.AutoSize = true;
            rbStringsComparing.Location = new System.Drawing.Point(228, 30);
            rbStringsComparing.Name = "rbStringsComparing";
            rbStringsComparing.Size = new System.Drawing.Size(104, 17);
            rbStringsComparing.TabIndex = 28;
            rbStringsComparing.TabStop = true;
            rbStringsComparing.Text = "String comparing";
            rbStringsComparing.UseVisualStyleBackColor = true;
            rbStringsComparing.CheckedChanged += OnFilterUpdated;
            // 
            // rbValuesComaping
            // 
            rbValuesComaping.AutoSize = true;
            rbValuesComaping.Location = new System.Drawing.Point(228, 12);
            rbValuesComaping.Name = "rbValuesComaping";
            rbValuesComaping.Size = new System.Drawing.Size(104, 17);
            rbValuesComaping.TabIndex = 27;
            rbValuesComaping.TabStop = true;
            rbValuesComaping.Text = "Value comparing";
            rbValuesComaping.UseVisualStyleBackColor = true;
            rbValuesComaping.CheckedChanged += OnFilterUpdated;
            // 
            // tbRowCount
            // 
            tbRowCount.Location = new System.Drawing.Point(93, 14);
            tbRowCount.Name = "tbRowCount";
            tbRowCount.Size = new System.Drawing.Size(100, 20);
            tbRowCount.TabIndex = 26;
            tbRowCount.TextChanged += OnRowCountChanged;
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
            tbFilter.Location = new System.Drawing.Point(93, 40);
            tbFilter.Name = "tbFilter";
            tbFilter.Size = new System.Drawing.Size(100, 20);
            tbFilter.TabIndex = 23;
            tbFilter.TextChanged += OnFilterUpdated;
            // 
            // pnlControls
            // 
            pnlControls.Controls.Add(gbSettings);
            pnlControls.Controls.Add(gbInfo);
            pnlControls.Dock = DockStyle.Top;
            pnlControls.Location = new System.Drawing.Point(0, 53);
            pnlControls.Name = "pnlControls";
            pnlControls.Size = new System.Drawing.Size(715, 86);
            pnlControls.TabIndex = 1;
            // 
            // grid
            // 
            grid.BackColor = System.Drawing.Color.White;
            grid.Dock = DockStyle.Fill;
            grid.FocusSettings.Color = System.Drawing.Color.FromArgb(10, 51, 153, 255);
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
            header.Columns.Add(column0);
            header.Columns.Add(column1);
            header.Columns.Add(column2);
            header.Columns.Add(column3);
            header.Columns.Add(column4);
            header.Columns.Add(column5);
            header.Columns.Add(column6);
            header.Columns.Add(column7);
            header.Columns.Add(column8);
            header.Columns.Add(column9);
            grid.Headers.Add(header);
            grid.Hierarchy.ButtonBehaviour = ExpansionButtonBehaviour.HideWhenNoChildren;
            grid.Highlighting.Fading = false;
            grid.Highlighting.Interval = TimeSpan.Parse("00:00:01");
            grid.Location = new System.Drawing.Point(0, 139);
            grid.Name = "grid";
            grid.Selection.Color = System.Drawing.Color.FromArgb(80, 51, 153, 255);
            grid.Size = new System.Drawing.Size(715, 329);
            grid.Sort.Enabled = false;
            grid.TabIndex = 2;
            grid.Theme = Cysavan.Net.Theming.Theme.Chrome;
            grid.PaintCell += OnGridPaintCell;
            // 
            // pnlTop
            // 
            pnlTop.Dock = DockStyle.Top;
            pnlTop.HelpFile = "Performance/FilterPerformance/index.html";
            pnlTop.HelpTitle = "Filter performance";
            pnlTop.Location = new System.Drawing.Point(0, 0);
            pnlTop.Name = "pnlTop";
            pnlTop.Size = new System.Drawing.Size(715, 53);
            pnlTop.TabIndex = 15;
            pnlTop.Text = resources.GetString("pnlTop.Text");
            // 
            // FilterPerformanceDemoForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(grid);
            Controls.Add(pnlControls);
            Controls.Add(pnlTop);
            Name = "FilterPerformanceDemoForm";
            Size = new System.Drawing.Size(715, 468);
            gbInfo.ResumeLayout(false);
            gbInfo.PerformLayout();
            gbSettings.ResumeLayout(false);
            gbSettings.PerformLayout();
            pnlControls.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)grid).EndInit();
            ResumeLayout(false);
        }
    }
}
