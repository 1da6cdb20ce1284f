/*
 * Shows five groups of random rows, each with two docked summary rows that display totals for its
 * columns. The constructor builds the data. The row paint handler colours both docked rows and
 * writes all three totals across the top one. The cell paint handler writes each column's total
 * into the cells of the bottom one. GetSummary adds only undocked children, so the summary rows
 * never count themselves or each other.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Cysavan.Net.Editors;
using Cysavan.Net.Ui;
using Cysavan.Net.Formats;
using System.Drawing;
using Cysavan.Net.Data;
using Cysavan.Net.Demo.Examples.DataBinding.ConditionalDataBinding;
using Cysavan.Net.Demo.Internal;
using Cysavan.Net.Theming;

namespace Cysavan.Net.Demo.Examples.Features.Summaries
{
    [Example("Summary rows", "Features")]
    public class SummariesForm : UserControl
    {
        public SummariesForm()
        {
            InitializeComponent();

            Random random = new Random();
            for (int i = 0; i < 5; i++)
            {
                Row mainRow = grid.Rows.Add(new string[] { "Object " + i });
                // The bound random.Next(10, 30) is drawn again on every pass, so the number of
                // data rows differs from group to group.
                for (int rows = 0; rows < random.Next(10, 30); rows++)
                {
                    mainRow.Add(new int[] { random.Next(1000), random.Next(1000), random.Next(1000) });
                }

                // A plain object carries no field values, so this row shows only what the paint
                // handlers draw on it.
                Row sumRow = mainRow.Add(new object());
                sumRow.Dock = RowDockStyle.Bottom;

                Row avgRow = mainRow.Add(new object());
                avgRow.Dock = RowDockStyle.Top;

                mainRow.Expanded = true;
            }
            grid.Headers[0][0].SortDirection = SortDirection.Ascending;
            grid.Headers[1][0].SortDirection = SortDirection.Ascending;
            grid.Headers[1][2].SortDirection = SortDirection.Descending;

        }

        private void grid_PaintRow(object sender, PaintRowEventArgs e)
        {
            if (e.Row.Dock.Equals(RowDockStyle.Top))
            {
                e.Appearance.BackColor = Color.FromArgb(226, 237, 252);
                e.Appearance.GradientEndBackColor = Color.FromArgb(198, 218, 249);
                e.Appearance.GradientEnabled = true;
                e.Appearance.GradientDirection = GradientDirection.ToRight;

                // The row is painted first and the event marked handled, then the summary line is
                // drawn over the full row bounds.
                e.PaintAll();
                e.Handled = true;
                string text = string.Format(
                    "Sum1 = {0}, Sum2 = {1}, Sum3 = {2}",
                    GetSummary(e.Row.Parent, grid.Headers[1]["Id1"]),
                    GetSummary(e.Row.Parent, grid.Headers[1]["Id2"]),
                    GetSummary(e.Row.Parent, grid.Headers[1]["Id3"]));

                e.Graphics.DrawString(text, _summaryFont, Brushes.Black, e.Bounds);
            }
            else if (e.Row.Dock.Equals(RowDockStyle.Bottom))
            {
                e.Appearance.BackColor = Color.FromArgb(254, 243, 224);
                e.Appearance.GradientEndBackColor = Color.FromArgb(252, 227, 182);
                e.Appearance.GradientEnabled = true;
                e.Appearance.GradientDirection = GradientDirection.ToRight;
            }
        }

        private void grid_PaintCell(object sender, PaintCellEventArgs e)
        {
            // Only bottom-docked rows get text, each cell showing the total for its own column;
            // cells without a column are left alone.
            if (e.Cell.Column != null && e.Cell.Row.Dock.Equals(RowDockStyle.Bottom))
            {
                e.Text = string.Format("{0}",GetSummary(e.Cell.Row.Parent, e.Cell.Column));
                e.Font = _summaryFont;
            }
        }

        /// <summary>
        /// Adds this column's value from every undocked child. Each such value must be a boxed int
        /// or the cast throws, and a parent with no undocked children gives 0.
        /// </summary>
        private static int GetSummary(Row parentRow, Column column)
        {
            int value = 0;
            foreach (Row row in parentRow.Children)
            {
                if (row.Dock.Equals(RowDockStyle.None))
                {
                    value += (int)row[column.Id].Value;
                }    
            }
            return value;
        }


        private readonly Font _summaryFont = new Font("Arial", 8, FontStyle.Bold | FontStyle.Italic);

        /// <summary>
        /// The summary font belongs to this control, so it is disposed here along with the designer
        /// components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _summaryFont.Dispose();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            Cysavan.Net.Ui.Header header1 = new Cysavan.Net.Ui.Header();
            Cysavan.Net.Ui.Column column1 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Header header2 = new Cysavan.Net.Ui.Header();
            Cysavan.Net.Ui.Column column2 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column3 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column4 = new Cysavan.Net.Ui.Column();
            this.grid = new Cysavan.Net.Ui.Grid();
            this.pnlTop = new Cysavan.Net.Demo.Internal.ExampleDescription();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.DataConnection.AllowNew = false;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.FocusSettings.Color = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            column1.Id = "Id1";
            column1.Name = "Column 1";
            column1.Width = 200;
            header1.Columns.Add(column1);
            column2.Id = "Id1";
            column2.Name = "Column 1";
            column2.Width = 100;
            column3.Id = "Id2";
            column3.Name = "Column 2";
            column3.Width = 100;
            column4.Id = "Id3";
            column4.Name = "Column 3";
            column4.Width = 100;
            header2.Columns.Add(column2);
            header2.Columns.Add(column3);
            header2.Columns.Add(column4);
            this.grid.Headers.Add(header1);
            this.grid.Headers.Add(header2);
            this.grid.Highlighting.Color = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.grid.Highlighting.Fading = false;
            this.grid.Location = new System.Drawing.Point(0, 53);
            this.grid.Name = "grid";
            this.grid.RowSelector.Visible = true;
            this.grid.Selection.Color = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            this.grid.Size = new System.Drawing.Size(584, 247);
            this.grid.TabIndex = 16;
            this.grid.Text = "grid1";
            this.grid.Theme = Net.Theming.Theme.XPStyle;
            this.grid.PaintRow += new System.EventHandler<Cysavan.Net.Ui.PaintRowEventArgs>(this.grid_PaintRow);
            this.grid.PaintCell += new System.EventHandler<Cysavan.Net.Ui.PaintCellEventArgs>(this.grid_PaintCell);
            // 
            // pnlTop
            // 
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.HelpFile = "Features/Summaries/index.html";
            this.pnlTop.HelpTitle = "Summary rows";
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(584, 53);
            this.pnlTop.TabIndex = 14;
            this.pnlTop.Text = "This example demonstrates displaying summaries, average values and all other infor" +
                "mation in unsorted rows. This information can be displayed in each cell or in th" +
                "e entire row.";
            // 
            // SummariesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Controls.Add(this.pnlTop);
            this.Name = "SummariesForm";
            this.Size = new System.Drawing.Size(584, 300);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private Cysavan.Net.Demo.Internal.ExampleDescription pnlTop;
        private Grid grid;
    }
}
