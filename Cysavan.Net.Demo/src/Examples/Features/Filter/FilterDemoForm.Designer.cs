using Cysavan.Net.Ui;

namespace Cysavan.Net.Demo.Examples.Features.Filter {

    partial class FilterDemoForm {

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent() {
            Cysavan.Net.Ui.Header header1 = new Cysavan.Net.Ui.Header();
            Cysavan.Net.Ui.Column column1 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Header header2 = new Cysavan.Net.Ui.Header();
            Cysavan.Net.Ui.Column column2 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column3 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column4 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column5 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column6 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column7 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column8 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column9 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column10 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column11 = new Cysavan.Net.Ui.Column();
            this.pnlControls = new System.Windows.Forms.Panel();
            this.lbFilter = new System.Windows.Forms.Label();
            this.grid = new Cysavan.Net.Ui.Grid();
            this.gbInfo = new System.Windows.Forms.GroupBox();
            this.lbVisibleRows = new System.Windows.Forms.Label();
            this.lbVisibleRows2 = new System.Windows.Forms.Label();
            this.lbTotalRows = new System.Windows.Forms.Label();
            this.lbTotalRows2 = new System.Windows.Forms.Label();
            this.gbFilter = new System.Windows.Forms.GroupBox();
            this.btnExpand = new System.Windows.Forms.Button();
            this.btnCollapse = new System.Windows.Forms.Button();
            this.cbFilterRootRows = new System.Windows.Forms.CheckBox();
            this.cbEnableHeaders = new System.Windows.Forms.CheckBox();
            this.tbFilter = new System.Windows.Forms.TextBox();
            this.pnlControls.SuspendLayout();
            this.gbInfo.SuspendLayout();
            this.gbFilter.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbFilter
            // 
            this.lbFilter.AutoSize = true;
            this.lbFilter.Location = new System.Drawing.Point(16, 56);
            this.lbFilter.Name = "lbFilter";
            this.lbFilter.Size = new System.Drawing.Size(32, 13);
            this.lbFilter.TabIndex = 24;
            this.lbFilter.Text = "Filter:";
            // 
            // grid
            // 
            this.grid.BackColor = System.Drawing.SystemColors.Window;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            header1.Appearance.ColumnPanel = new Cysavan.Net.Ui.Appearance(System.Drawing.SystemColors.ControlText, System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(203)))), ((int)(((byte)(120))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(186)))), ((int)(((byte)(75))))), Cysavan.Net.Ui.GradientDirection.Vertical);
            header1.Appearance.EvenRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(241)))), ((int)(((byte)(219))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(240)))), ((int)(((byte)(209))))), Cysavan.Net.Ui.GradientDirection.Vertical);
            header1.Appearance.OddRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(241)))), ((int)(((byte)(219))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(240)))), ((int)(((byte)(209))))), Cysavan.Net.Ui.GradientDirection.Vertical);
            header1.Appearance.RowFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            column1.Id = "Name";
            column1.Name = "Column 0";
            column1.Width = 500;
            header1.Columns.Add(column1);
            header1.Visible = false;
            header2.Appearance.ColumnPanel = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(233)))), ((int)(((byte)(254))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(170)))), ((int)(((byte)(211)))), ((int)(((byte)(253))))), Cysavan.Net.Ui.GradientDirection.Vertical);
            header2.Appearance.EvenRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.AliceBlue, true, System.Drawing.Color.FromArgb(((int)(((byte)(214)))), ((int)(((byte)(234)))), ((int)(((byte)(254))))), Cysavan.Net.Ui.GradientDirection.Vertical);
            header2.Appearance.OddRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.AliceBlue, true, System.Drawing.Color.FromArgb(((int)(((byte)(214)))), ((int)(((byte)(234)))), ((int)(((byte)(254))))), Cysavan.Net.Ui.GradientDirection.Vertical);
            column2.Id = "Id0";
            column2.Name = "Column 0";
            column2.Width = 80;
            column3.Id = "Id1";
            column3.Name = "Column 1";
            column3.Width = 80;
            column4.Id = "Id2";
            column4.Name = "Column 2";
            column4.Width = 80;
            column5.Id = "Id3";
            column5.Name = "Column 3";
            column5.Width = 80;
            column6.Id = "Id4";
            column6.Name = "Column 4";
            column6.Width = 80;
            column7.Id = "Id5";
            column7.Name = "Column 5";
            column7.Width = 80;
            column8.Id = "Id6";
            column8.Name = "Column 6";
            column8.Width = 80;
            column9.Id = "Id7";
            column9.Name = "Column 7";
            column9.Width = 80;
            column10.Id = "Id8";
            column10.Name = "Column 8";
            column10.Width = 80;
            column11.Id = "Id9";
            column11.Name = "Column 9";
            column11.Width = 80;
            header2.Columns.Add(column2);
            header2.Columns.Add(column3);
            header2.Columns.Add(column4);
            header2.Columns.Add(column5);
            header2.Columns.Add(column6);
            header2.Columns.Add(column7);
            header2.Columns.Add(column8);
            header2.Columns.Add(column9);
            header2.Columns.Add(column10);
            header2.Columns.Add(column11);
            this.grid.Headers.Add(header1);
            this.grid.Headers.Add(header2);
            this.grid.Highlighting.Fading = false;
            this.grid.Highlighting.Interval = System.TimeSpan.Parse("00:00:01");
            this.grid.Location = new System.Drawing.Point(0, 83);
            this.grid.Name = "grid";
            this.grid.Size = new System.Drawing.Size(715, 385);
            this.grid.Sort.Enabled = false;
            this.grid.TabIndex = 2;
            this.grid.PaintCell += new System.EventHandler<Cysavan.Net.Ui.PaintCellEventArgs>(this.grid_PaintCell);
            // 
            // gbInfo
            // 
            this.gbInfo.Controls.Add(this.lbVisibleRows);
            this.gbInfo.Controls.Add(this.lbVisibleRows2);
            this.gbInfo.Controls.Add(this.lbTotalRows);
            this.gbInfo.Controls.Add(this.lbTotalRows2);
            this.gbInfo.Location = new System.Drawing.Point(318, 3);
            this.gbInfo.Name = "gbInfo";
            this.gbInfo.Size = new System.Drawing.Size(177, 77);
            this.gbInfo.TabIndex = 28;
            this.gbInfo.TabStop = false;
            this.gbInfo.Text = "Info";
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
            this.lbVisibleRows2.AutoSize = true;
            this.lbVisibleRows2.Location = new System.Drawing.Point(11, 36);
            this.lbVisibleRows2.Name = "lbVisibleRows2";
            this.lbVisibleRows2.Size = new System.Drawing.Size(70, 13);
            this.lbVisibleRows2.TabIndex = 24;
            this.lbVisibleRows2.Text = "Visible Rows:";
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
            this.lbTotalRows2.AutoSize = true;
            this.lbTotalRows2.Location = new System.Drawing.Point(11, 18);
            this.lbTotalRows2.Name = "lbTotalRows2";
            this.lbTotalRows2.Size = new System.Drawing.Size(59, 13);
            this.lbTotalRows2.TabIndex = 20;
            this.lbTotalRows2.Text = "Total rows:";
            // 
            // gbFilter
            // 
            this.gbFilter.Controls.Add(this.btnExpand);
            this.gbFilter.Controls.Add(this.btnCollapse);
            this.gbFilter.Controls.Add(this.cbFilterRootRows);
            this.gbFilter.Controls.Add(this.cbEnableHeaders);
            this.gbFilter.Controls.Add(this.tbFilter);
            this.gbFilter.Controls.Add(this.lbFilter);
            this.gbFilter.Location = new System.Drawing.Point(3, 3);
            this.gbFilter.Name = "gbFilter";
            this.gbFilter.Size = new System.Drawing.Size(309, 77);
            this.gbFilter.TabIndex = 29;
            this.gbFilter.TabStop = false;
            this.gbFilter.Text = "Filter";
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
            // cbFilterRootRows
            // 
            this.cbFilterRootRows.AutoSize = true;
            this.cbFilterRootRows.Checked = true;
            this.cbFilterRootRows.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbFilterRootRows.Location = new System.Drawing.Point(18, 33);
            this.cbFilterRootRows.Name = "cbFilterRootRows";
            this.cbFilterRootRows.Size = new System.Drawing.Size(94, 17);
            this.cbFilterRootRows.TabIndex = 26;
            this.cbFilterRootRows.Text = "Filter root rows";
            this.cbFilterRootRows.UseVisualStyleBackColor = true;
            this.cbFilterRootRows.CheckedChanged += new System.EventHandler(this.OnFilterRootRows);
            // 
            // cbEnableHeaders
            // 
            this.cbEnableHeaders.AutoSize = true;
            this.cbEnableHeaders.Checked = true;
            this.cbEnableHeaders.CheckState = System.Windows.Forms.CheckState.Checked;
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
            this.pnlControls.Controls.Add(this.gbFilter);
            this.pnlControls.Controls.Add(this.gbInfo);
            this.pnlControls.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlControls.Location = new System.Drawing.Point(0, 0);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(715, 83);
            this.pnlControls.TabIndex = 1;
            // 
            // FilterDemoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Controls.Add(this.pnlControls);
            this.Name = "FilterDemoForm";
            this.Size = new System.Drawing.Size(715, 468);
            this.pnlControls.ResumeLayout(false);
            this.gbInfo.ResumeLayout(false);
            this.gbInfo.PerformLayout();
            this.gbFilter.ResumeLayout(false);
            this.gbFilter.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel pnlControls;
        private Grid grid;
        private System.Windows.Forms.GroupBox gbInfo;
        private System.Windows.Forms.Label lbVisibleRows;
        private System.Windows.Forms.Label lbVisibleRows2;
        private System.Windows.Forms.Label lbTotalRows;
        private System.Windows.Forms.Label lbTotalRows2;
        private System.Windows.Forms.GroupBox gbFilter;
        private System.Windows.Forms.Label lbFilter;
        private System.Windows.Forms.Button btnExpand;
        private System.Windows.Forms.Button btnCollapse;
        private System.Windows.Forms.TextBox tbFilter;
        private System.Windows.Forms.CheckBox cbEnableHeaders;
        private System.Windows.Forms.CheckBox cbFilterRootRows;
    }
}
