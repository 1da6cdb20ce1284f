/*
 * Builds a two-level grid of 100 root rows, each holding 10 random child rows, and filters it by
 * an integer typed into the text box. OnFilterUpdated parses the text into _matchValue and asks
 * the filter to re-evaluate. The filter calls IsFiltered on each row, which checks child cells
 * through IsChildFiltered and IsMatched. OnPaintCell uses the same IsMatched test to tint matching
 * child cells. The info labels show the total row count once, then the count left after each
 * re-filter.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Cysavan.Net.Demo.Internal;
using Cysavan.Net.Theming;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Demo.Examples.Features.CustomFilter
{
	[Example("Custom filters", "Features")]
	public class FilterDemoForm : System.Windows.Forms.UserControl
	{
        private readonly Random _random = new Random();
        private readonly Ui.Filter _filter;
        /// <summary>
        /// Holds the parsed filter value, or null when the box is empty or not an integer. While it
        /// is null, IsMatched accepts every cell.
        /// </summary>
        private int? _matchValue;
        private Panel pnlControls;
        private Grid grid;
        private Button btnCollapse;
        private Button btnExpand;
        private TextBox tbFilter;
        private CheckBox cbEnableHeaders;
        private CheckBox cbEnableEmptyRootRows;
        private Label lbVisibleRows;
        private Label lbTotalRows;
        private ExampleDescription pnlTop;
        private System.ComponentModel.IContainer components = null;

		public FilterDemoForm()
		{
            InitializeComponent();
            // Adds 100 root rows; each root gets 10 children drawn from the shared Random.
            for (int i = 0; i < 100; ++i)
            {
                RootDataObject rootData = new RootDataObject(
                    string.Format("Node {0}: To expand the node double click on the row.", 
                    grid.Nodes.Count));
                Row row = grid.Rows.Add(rootData);
                for (int j = 0; j < 10; ++j)
                {
                    row.Add(new DataObject(_random));
                }
            }
            grid.Rows.ExpandAll();
            // This count is read before the filter is installed.
            lbTotalRows.Text = grid.Rows.Count.ToString();

            // _filter must be assigned before the text is set below. Setting the text raises
            // TextChanged, and OnFilterUpdated calls _filter.NotifyUpdate.
            _filter = new Ui.Filter(IsFiltered);
            grid.Filter = _filter;

            tbFilter.Text = "3";
		}

        private void OnPaintCell(object sender, PaintCellEventArgs e)
        {
            // The _matchValue check is needed because IsMatched returns true when there is no
            // value. Without it, every child cell would be tinted.
            if (e.Cell.Row != null && e.Cell.Column != null && 
                e.Cell.Row.Level == 1 && _matchValue != null &&
                IsMatched(e.Cell))
            {
                // Blends navy at alpha 100 into both gradient ends, so the row's own colours still
                // show through.
                e.Appearance.BackColor = PaintHelper.AlphaBlend(e.Appearance.BackColor, Color.FromArgb(100, Color.Navy));
                e.Appearance.GradientEndBackColor = PaintHelper.AlphaBlend(e.Appearance.GradientEndBackColor, Color.FromArgb(100, Color.Navy));
            }
        }

        private void OnExpandAllRows(object sender, EventArgs e)
        {
            grid.Rows.ExpandAll();
        }

        private void OnCollapseAllRows(object sender, EventArgs e)
        {
            grid.Rows.CollapseAll();
        }

        /// <summary>
        /// Returns true to hide a row. A root row is kept when "empty root rows" is checked.
        /// Otherwise it stays only if at least one child passes, so a root with no children is
        /// hidden.
        /// </summary>
        private bool IsFiltered(Row row)
        {
            bool filtered;
            if (row.Level == 0)
            {
                if (cbEnableEmptyRootRows.Checked == false)
                {
                    filtered = true;
                    foreach (Row child in row.Children)
                    {
                        filtered = this.IsChildFiltered(child);
                        if (!filtered)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    filtered = false;
                }
            }
            else
            {
                filtered = this.IsChildFiltered(row);
            }
            return filtered;
        }

        /// <summary>
        /// Returns false as soon as any visible column's cell matches, and true only if none do.
        /// With no visible columns it returns false. Rows below level 1 use a null cell, which
        /// always matches.
        /// </summary>
        private bool IsChildFiltered(Row row)
        {
            bool filtered = false;
            foreach (Column column in grid.Headers[1].VisibleColumns)
            {
                Cell cell = row.Level == 1 ? row[column.Id] : null;
                filtered = !IsMatched(cell);
                if (!filtered)
                {
                    break;
                }
            }
            return filtered;
        }

        private bool IsMatched(Cell cell)
        {
            bool matched = true;
            if (cell != null && _matchValue != null)
            {
                // Equals boxes the int, so only an Int32 cell value can match. For example, a long
                // 3 or the string "3" does not match 3.
                matched = Equals(_matchValue.Value, cell.Value);
            }
            return matched;
        }

        private void OnFilterUpdated(object sender, EventArgs e)
        {
            // The value is reset first, so empty or unparsable text clears the filter instead of
            // keeping the old value.
            _matchValue = null;
            int matchValue;
            if (!string.IsNullOrEmpty(tbFilter.Text) &&
                int.TryParse(tbFilter.Text.Trim(), NumberStyles.Number, CultureInfo.CurrentCulture, out matchValue))
            {
                _matchValue = matchValue;
            }
            _filter.NotifyUpdate();

            lbVisibleRows.Text = grid.Rows.Count.ToString();
        }

        private void OnEnableHeadersChanged(object sender, EventArgs e)
        {
            grid.Headers[1].Visible = cbEnableHeaders.Checked;
        }

        private void OnFilterRootRows(object sender, EventArgs e)
        {
            // IsFiltered reads the checkbox when it runs, so the rows only need to be re-evaluated
            // here.
            _filter.NotifyUpdate();

            lbVisibleRows.Text = grid.Rows.Count.ToString();
        }

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Windows.Forms.Label lbFilter;
            System.Windows.Forms.GroupBox gbInfo;
            System.Windows.Forms.Label lbVisibleRows2;
            System.Windows.Forms.Label lbTotalRows2;
            System.Windows.Forms.GroupBox gbFilter;
            Cysavan.Net.Ui.Header headerRoot = new Cysavan.Net.Ui.Header();
            Cysavan.Net.Ui.Column columnName = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Header headerChild = new Cysavan.Net.Ui.Header();
            Cysavan.Net.Ui.Column column0 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column1 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column2 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column3 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column4 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column5 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column6 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column7 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column8 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column9 = new Cysavan.Net.Ui.Column();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterDemoForm));
            this.lbVisibleRows = new System.Windows.Forms.Label();
            this.lbTotalRows = new System.Windows.Forms.Label();
            this.btnExpand = new System.Windows.Forms.Button();
            this.btnCollapse = new System.Windows.Forms.Button();
            this.cbEnableEmptyRootRows = new System.Windows.Forms.CheckBox();
            this.cbEnableHeaders = new System.Windows.Forms.CheckBox();
            this.tbFilter = new System.Windows.Forms.TextBox();
            this.pnlControls = new System.Windows.Forms.Panel();
            this.grid = new Cysavan.Net.Ui.Grid();
            this.pnlTop = new Cysavan.Net.Demo.Internal.ExampleDescription();
            lbFilter = new System.Windows.Forms.Label();
            gbInfo = new System.Windows.Forms.GroupBox();
            lbVisibleRows2 = new System.Windows.Forms.Label();
            lbTotalRows2 = new System.Windows.Forms.Label();
            gbFilter = new System.Windows.Forms.GroupBox();
            gbInfo.SuspendLayout();
            gbFilter.SuspendLayout();
            this.pnlControls.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // lbFilter
            // 
            lbFilter.AutoSize = true;
            lbFilter.Location = new System.Drawing.Point(16, 56);
            lbFilter.Name = "lbFilter";
            lbFilter.Size = new System.Drawing.Size(32, 13);
            lbFilter.TabIndex = 24;
            lbFilter.Text = "Filter:";
            // 
            // gbInfo
            // 
            gbInfo.Controls.Add(this.lbVisibleRows);
            gbInfo.Controls.Add(lbVisibleRows2);
            gbInfo.Controls.Add(this.lbTotalRows);
            gbInfo.Controls.Add(lbTotalRows2);
            gbInfo.Location = new System.Drawing.Point(318, 3);
            gbInfo.Name = "gbInfo";
            gbInfo.Size = new System.Drawing.Size(177, 77);
            gbInfo.TabIndex = 28;
            gbInfo.TabStop = false;
            gbInfo.Text = "Info";
            // 
            // lbVisibleRows
            // 
            this.lbVisibleRows.AutoSize = true;
            this.lbVisibleRows.Location = new System.Drawing.Point(90, 37);
            this.lbVisibleRows.Name = "lbVisibleRows";
            this.lbVisibleRows.Size = new System.Drawing.Size(76, 13);
            this.lbVisibleRows.TabIndex = 25;
            this.lbVisibleRows.Text = "_VisibleRows_";
            // 
            // lbVisibleRows2
            // 
            lbVisibleRows2.AutoSize = true;
            lbVisibleRows2.Location = new System.Drawing.Point(11, 36);
            lbVisibleRows2.Name = "lbVisibleRows2";
            lbVisibleRows2.Size = new System.Drawing.Size(70, 13);
            lbVisibleRows2.TabIndex = 24;
            lbVisibleRows2.Text = "Visible Rows:";
            // 
            // lbTotalRows
            // 
            this.lbTotalRows.AutoSize = true;
            this.lbTotalRows.Location = new System.Drawing.Point(90, 18);
            this.lbTotalRows.Name = "lbTotalRows";
            this.lbTotalRows.Size = new System.Drawing.Size(70, 13);
            this.lbTotalRows.TabIndex = 21;
            this.lbTotalRows.Text = "_TotalRows_";
            // 
            // lbTotalRows2
            // 
            lbTotalRows2.AutoSize = true;
            lbTotalRows2.Location = new System.Drawing.Point(11, 18);
            lbTotalRows2.Name = "lbTotalRows2";
            lbTotalRows2.Size = new System.Drawing.Size(59, 13);
            lbTotalRows2.TabIndex = 20;
            lbTotalRows2.Text = "Total rows:";
            // 
            // gbFilter
            // 
            gbFilter.Controls.Add(this.btnExpand);
            gbFilter.Controls.Add(this.btnCollapse);
            gbFilter.Controls.Add(this.cbEnableEmptyRootRows);
            gbFilter.Controls.Add(this.cbEnableHeaders);
            gbFilter.Controls.Add(this.tbFilter);
            gbFilter.Controls.Add(lbFilter);
            gbFilter.Location = new System.Drawing.Point(3, 3);
            gbFilter.Name = "gbFilter";
            gbFilter.Size = new System.Drawing.Size(309, 77);
            gbFilter.TabIndex = 29;
            gbFilter.TabStop = false;
            gbFilter.Text = "Filter";
            // 
            // btnExpand
            // 
            this.btnExpand.Location = new System.Drawing.Point(199, 51);
            this.btnExpand.Name = "btnExpand";
            this.btnExpand.Size = new System.Drawing.Size(104, 21);
            this.btnExpand.TabIndex = 0;
            this.btnExpand.Text = "Expand all rows";
            this.btnExpand.UseVisualStyleBackColor = true;
            this.btnExpand.Click += new System.EventHandler(this.OnExpandAllRows);
            // 
            // btnCollapse
            // 
            this.btnCollapse.Location = new System.Drawing.Point(199, 28);
            this.btnCollapse.Name = "btnCollapse";
            this.btnCollapse.Size = new System.Drawing.Size(104, 21);
            this.btnCollapse.TabIndex = 1;
            this.btnCollapse.Text = "Collapse all rows";
            this.btnCollapse.UseVisualStyleBackColor = true;
            this.btnCollapse.Click += new System.EventHandler(this.OnCollapseAllRows);
            // 
            // cbEnableEmptyRootRows
            // 
            this.cbEnableEmptyRootRows.AutoSize = true;
            this.cbEnableEmptyRootRows.Checked = true;
            this.cbEnableEmptyRootRows.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbEnableEmptyRootRows.Location = new System.Drawing.Point(18, 33);
            this.cbEnableEmptyRootRows.Name = "cbEnableEmptyRootRows";
            this.cbEnableEmptyRootRows.Size = new System.Drawing.Size(136, 17);
            this.cbEnableEmptyRootRows.TabIndex = 26;
            this.cbEnableEmptyRootRows.Text = "Enable empty root rows";
            this.cbEnableEmptyRootRows.UseVisualStyleBackColor = true;
            this.cbEnableEmptyRootRows.CheckedChanged += new System.EventHandler(this.OnFilterRootRows);
            // 
            // cbEnableHeaders
            // 
            this.cbEnableHeaders.AutoSize = true;
            this.cbEnableHeaders.Location = new System.Drawing.Point(18, 16);
            this.cbEnableHeaders.Name = "cbEnableHeaders";
            this.cbEnableHeaders.Size = new System.Drawing.Size(100, 17);
            this.cbEnableHeaders.TabIndex = 25;
            this.cbEnableHeaders.Text = "Enable headers";
            this.cbEnableHeaders.UseVisualStyleBackColor = true;
            this.cbEnableHeaders.CheckedChanged += new System.EventHandler(this.OnEnableHeadersChanged);
            // 
            // tbFilter
            // 
            this.tbFilter.Location = new System.Drawing.Point(50, 53);
            this.tbFilter.Name = "tbFilter";
            this.tbFilter.Size = new System.Drawing.Size(124, 20);
            this.tbFilter.TabIndex = 23;
            this.tbFilter.TextChanged += new System.EventHandler(this.OnFilterUpdated);
            // 
            // pnlControls
            // 
            this.pnlControls.Controls.Add(gbFilter);
            this.pnlControls.Controls.Add(gbInfo);
            this.pnlControls.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlControls.Location = new System.Drawing.Point(0, 53);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(715, 83);
            this.pnlControls.TabIndex = 1;
            // 
            // grid
            // 
            this.grid.BackColor = System.Drawing.Color.White;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.FocusSettings.Color = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            headerRoot.Appearance.ColumnPanel = new Cysavan.Net.Ui.Appearance(System.Drawing.SystemColors.ControlText, System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(203)))), ((int)(((byte)(120))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(186)))), ((int)(((byte)(75))))), Cysavan.Net.Ui.GradientDirection.Vertical);
            headerRoot.Appearance.EvenRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(241)))), ((int)(((byte)(219))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(240)))), ((int)(((byte)(209))))), Cysavan.Net.Ui.GradientDirection.Vertical);
            headerRoot.Appearance.OddRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(241)))), ((int)(((byte)(219))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(240)))), ((int)(((byte)(209))))), Cysavan.Net.Ui.GradientDirection.Vertical);
            headerRoot.Appearance.RowFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            columnName.Id = "Name";
            columnName.Name = "Column 0";
            columnName.Width = 500;
            headerRoot.Columns.Add(columnName);
            headerRoot.Visible = false;
            headerChild.Appearance.ColumnPanel = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(233)))), ((int)(((byte)(254))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(170)))), ((int)(((byte)(211)))), ((int)(((byte)(253))))), Cysavan.Net.Ui.GradientDirection.Vertical);
            headerChild.Appearance.EvenRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.AliceBlue, true, System.Drawing.Color.FromArgb(((int)(((byte)(214)))), ((int)(((byte)(234)))), ((int)(((byte)(254))))), Cysavan.Net.Ui.GradientDirection.Vertical);
            headerChild.Appearance.OddRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.AliceBlue, true, System.Drawing.Color.FromArgb(((int)(((byte)(214)))), ((int)(((byte)(234)))), ((int)(((byte)(254))))), Cysavan.Net.Ui.GradientDirection.Vertical);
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
            headerChild.Visible = false;
            this.grid.Headers.Add(headerRoot);
            this.grid.Headers.Add(headerChild);
            this.grid.Highlighting.Color = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(10)))), ((int)(((byte)(36)))), ((int)(((byte)(106)))));
            this.grid.Highlighting.Fading = false;
            this.grid.Highlighting.Interval = System.TimeSpan.Parse("00:00:01");
            this.grid.Location = new System.Drawing.Point(0, 136);
            this.grid.Name = "grid";
            this.grid.Selection.Color = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            this.grid.Size = new System.Drawing.Size(715, 332);
            this.grid.Sort.Enabled = false;
            this.grid.TabIndex = 2;
            this.grid.Theme = Cysavan.Net.Theming.Theme.BluesAndYellows;
            this.grid.PaintCell += new System.EventHandler<Cysavan.Net.Ui.PaintCellEventArgs>(this.OnPaintCell);
            // 
            // pnlTop
            // 
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.HelpFile = "Features/CustomFilter/index.html";
            this.pnlTop.HelpTitle = "Custom filters";
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(715, 53);
            this.pnlTop.TabIndex = 5;
            this.pnlTop.Text = resources.GetString("pnlTop.Text");
            // 
            // FilterDemoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Controls.Add(this.pnlControls);
            this.Controls.Add(this.pnlTop);
            this.Name = "FilterDemoForm";
            this.Size = new System.Drawing.Size(715, 468);
            gbInfo.ResumeLayout(false);
            gbInfo.PerformLayout();
            gbFilter.ResumeLayout(false);
            gbFilter.PerformLayout();
            this.pnlControls.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
