using Cysavan.Net;
using Cysavan.Net.Demo.Internal;
namespace Cysavan.Net.Demo.Examples.Features.FixedColumns
{
    
    
    /// <summary>
    /// Fixed columns
    /// </summary>
    public partial class FixedColumnsDemoForm
    {
        
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.grid = new Cysavan.Net.Ui.Grid();
            this.pnlTop = new Cysavan.Net.Demo.Internal.ExampleDescription();
            System.Windows.Forms.GroupBox gbChildHeader;
            System.Windows.Forms.Label lbChildFixedColumns;
            System.Windows.Forms.GroupBox gbTopHeader;
            System.Windows.Forms.Label lbTopFixedColumns;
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
            Cysavan.Net.Ui.Header header2 = new Cysavan.Net.Ui.Header();
            Cysavan.Net.Ui.Column column11 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column12 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column13 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column14 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column15 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column16 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column17 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column18 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column19 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column20 = new Cysavan.Net.Ui.Column();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FixedColumnsDemoForm));
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            gbChildHeader = new System.Windows.Forms.GroupBox();
            lbChildFixedColumns = new System.Windows.Forms.Label();
            gbTopHeader = new System.Windows.Forms.GroupBox();
            lbTopFixedColumns = new System.Windows.Forms.Label();
            this.udChildFixedColumns = new System.Windows.Forms.NumericUpDown();
            this.cbChildHeaderVisible = new System.Windows.Forms.CheckBox();
            this.udTopFixedColumns = new System.Windows.Forms.NumericUpDown();
            this.cbTopHeaderVisible = new System.Windows.Forms.CheckBox();
            this.pnlControls = new System.Windows.Forms.Panel();
            this.gbScrolling = new System.Windows.Forms.GroupBox();
            this.rbNormal = new System.Windows.Forms.RadioButton();
            this.rbOptimized = new System.Windows.Forms.RadioButton();
            gbChildHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udChildFixedColumns)).BeginInit();
            gbTopHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udTopFixedColumns)).BeginInit();
            this.pnlControls.SuspendLayout();
            this.gbScrolling.SuspendLayout();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.BackColor = System.Drawing.Color.White;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.FocusSettings.Color = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            header1.Appearance.ColumnPanel = new Cysavan.Net.Ui.Appearance(System.Drawing.SystemColors.ControlText, System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(203)))), ((int)(((byte)(120))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(186)))), ((int)(((byte)(75))))), Cysavan.Net.Ui.GradientDirection.Vertical);
            header1.Appearance.EvenRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(241)))), ((int)(((byte)(219))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(240)))), ((int)(((byte)(209))))), Cysavan.Net.Ui.GradientDirection.Vertical);
            header1.Appearance.GroupPanel = new Cysavan.Net.Ui.Appearance(System.Drawing.SystemColors.ControlText, System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(203)))), ((int)(((byte)(120))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(186)))), ((int)(((byte)(75))))), Cysavan.Net.Ui.GradientDirection.Vertical);
            header1.Appearance.OddRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(241)))), ((int)(((byte)(219))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(240)))), ((int)(((byte)(209))))), Cysavan.Net.Ui.GradientDirection.Vertical);
            header1.Appearance.RowFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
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
            header1.GroupingEnabled = true;
            header2.Appearance.ColumnPanel = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(233)))), ((int)(((byte)(254))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(170)))), ((int)(((byte)(211)))), ((int)(((byte)(253))))), Cysavan.Net.Ui.GradientDirection.Vertical);
            header2.Appearance.EvenRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.AliceBlue, true, System.Drawing.Color.FromArgb(((int)(((byte)(214)))), ((int)(((byte)(234)))), ((int)(((byte)(254))))), Cysavan.Net.Ui.GradientDirection.Vertical);
            header2.Appearance.OddRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.AliceBlue, true, System.Drawing.Color.FromArgb(((int)(((byte)(214)))), ((int)(((byte)(234)))), ((int)(((byte)(254))))), Cysavan.Net.Ui.GradientDirection.Vertical);
            column11.Id = "Id0";
            column11.Name = "Column 0";
            column11.Width = 90;
            column12.Id = "Id1";
            column12.Name = "Column 1";
            column12.Width = 90;
            column13.Id = "Id2";
            column13.Name = "Column 2";
            column13.Width = 90;
            column14.Id = "Id3";
            column14.Name = "Column 3";
            column14.Width = 90;
            column15.Id = "Id4";
            column15.Name = "Column 4";
            column15.Width = 90;
            column16.Id = "Id5";
            column16.Name = "Column 5";
            column16.Width = 90;
            column17.Id = "Id6";
            column17.Name = "Column 6";
            column17.Width = 90;
            column18.Id = "Id7";
            column18.Name = "Column 7";
            column18.Width = 90;
            column19.Id = "Id8";
            column19.Name = "Column 8";
            column19.Width = 90;
            column20.Id = "Id9";
            column20.Name = "Column 9";
            column20.Width = 90;
            header2.Columns.Add(column11);
            header2.Columns.Add(column12);
            header2.Columns.Add(column13);
            header2.Columns.Add(column14);
            header2.Columns.Add(column15);
            header2.Columns.Add(column16);
            header2.Columns.Add(column17);
            header2.Columns.Add(column18);
            header2.Columns.Add(column19);
            header2.Columns.Add(column20);
            this.grid.Headers.Add(header1);
            this.grid.Headers.Add(header2);
            this.grid.Highlighting.Fading = false;
            this.grid.Highlighting.Interval = System.TimeSpan.Parse("00:00:01");
            this.grid.Location = new System.Drawing.Point(0, 127);
            this.grid.Name = "grid";
            this.grid.Selection.Color = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            this.grid.Size = new System.Drawing.Size(715, 341);
            this.grid.TabIndex = 2;
            this.grid.Theme = Cysavan.Net.Theming.Theme.BluesAndYellows;
            this.grid.PaintCell += this.OnPaintCell;
            // 
            // gbChildHeader
            // 
            gbChildHeader.Controls.Add(this.udChildFixedColumns);
            gbChildHeader.Controls.Add(this.cbChildHeaderVisible);
            gbChildHeader.Controls.Add(lbChildFixedColumns);
            gbChildHeader.Location = new System.Drawing.Point(180, 3);
            gbChildHeader.Name = "gbChildHeader";
            gbChildHeader.Size = new System.Drawing.Size(171, 67);
            gbChildHeader.TabIndex = 31;
            gbChildHeader.TabStop = false;
            gbChildHeader.Text = "Child header";
            // 
            // udChildFixedColumns
            // 
            this.udChildFixedColumns.Location = new System.Drawing.Point(93, 39);
            this.udChildFixedColumns.Maximum = new decimal(new int[] {
                        10,
                        0,
                        0,
                        0});
            this.udChildFixedColumns.Name = "udChildFixedColumns";
            this.udChildFixedColumns.Size = new System.Drawing.Size(49, 20);
            this.udChildFixedColumns.TabIndex = 29;
            this.udChildFixedColumns.ValueChanged += this.OnChildHeaderFixedColumnsChanged;
            // 
            // cbChildHeaderVisible
            // 
            this.cbChildHeaderVisible.AutoSize = true;
            this.cbChildHeaderVisible.Checked = true;
            this.cbChildHeaderVisible.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbChildHeaderVisible.Location = new System.Drawing.Point(16, 22);
            this.cbChildHeaderVisible.Name = "cbChildHeaderVisible";
            this.cbChildHeaderVisible.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.cbChildHeaderVisible.Size = new System.Drawing.Size(56, 17);
            this.cbChildHeaderVisible.TabIndex = 27;
            this.cbChildHeaderVisible.Text = "Visible";
            this.cbChildHeaderVisible.UseVisualStyleBackColor = true;
            this.cbChildHeaderVisible.CheckedChanged += this.OnChildHeaderVisibleChanged;
            // 
            // lbChildFixedColumns
            // 
            lbChildFixedColumns.AutoSize = true;
            lbChildFixedColumns.Location = new System.Drawing.Point(13, 43);
            lbChildFixedColumns.Name = "lbChildFixedColumns";
            lbChildFixedColumns.Size = new System.Drawing.Size(74, 13);
            lbChildFixedColumns.TabIndex = 2;
            lbChildFixedColumns.Text = "Fixed columns";
            // 
            // gbTopHeader
            // 
            gbTopHeader.Controls.Add(this.udTopFixedColumns);
            gbTopHeader.Controls.Add(this.cbTopHeaderVisible);
            gbTopHeader.Controls.Add(lbTopFixedColumns);
            gbTopHeader.Location = new System.Drawing.Point(4, 3);
            gbTopHeader.Name = "gbTopHeader";
            gbTopHeader.Size = new System.Drawing.Size(171, 67);
            gbTopHeader.TabIndex = 30;
            gbTopHeader.TabStop = false;
            gbTopHeader.Text = "Top header";
            // 
            // udTopFixedColumns
            // 
            this.udTopFixedColumns.Location = new System.Drawing.Point(94, 39);
            this.udTopFixedColumns.Maximum = new decimal(new int[] {
                        10,
                        0,
                        0,
                        0});
            this.udTopFixedColumns.Name = "udTopFixedColumns";
            this.udTopFixedColumns.Size = new System.Drawing.Size(49, 20);
            this.udTopFixedColumns.TabIndex = 28;
            this.udTopFixedColumns.ValueChanged += this.OnTopHeaderFixedColumnsChanged;
            // 
            // cbTopHeaderVisible
            // 
            this.cbTopHeaderVisible.AutoSize = true;
            this.cbTopHeaderVisible.Checked = true;
            this.cbTopHeaderVisible.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbTopHeaderVisible.Location = new System.Drawing.Point(16, 22);
            this.cbTopHeaderVisible.Name = "cbTopHeaderVisible";
            this.cbTopHeaderVisible.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.cbTopHeaderVisible.Size = new System.Drawing.Size(56, 17);
            this.cbTopHeaderVisible.TabIndex = 27;
            this.cbTopHeaderVisible.Text = "Visible";
            this.cbTopHeaderVisible.UseVisualStyleBackColor = true;
            this.cbTopHeaderVisible.CheckedChanged += this.OnTopHeaderVisibleChanged;
            // 
            // lbTopFixedColumns
            // 
            lbTopFixedColumns.AutoSize = true;
            lbTopFixedColumns.Location = new System.Drawing.Point(13, 43);
            lbTopFixedColumns.Name = "lbTopFixedColumns";
            lbTopFixedColumns.Size = new System.Drawing.Size(74, 13);
            lbTopFixedColumns.TabIndex = 2;
            lbTopFixedColumns.Text = "Fixed columns";
            // 
            // pnlControls
            // 
            this.pnlControls.Controls.Add(this.gbScrolling);
            this.pnlControls.Controls.Add(gbChildHeader);
            this.pnlControls.Controls.Add(gbTopHeader);
            this.pnlControls.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlControls.Location = new System.Drawing.Point(0, 53);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(715, 74);
            this.pnlControls.TabIndex = 1;
            // 
            // gbScrolling
            // 
            this.gbScrolling.Controls.Add(this.rbNormal);
            this.gbScrolling.Controls.Add(this.rbOptimized);
            this.gbScrolling.Location = new System.Drawing.Point(357, 3);
            this.gbScrolling.Name = "gbScrolling";
            this.gbScrolling.Size = new System.Drawing.Size(120, 67);
            this.gbScrolling.TabIndex = 33;
            this.gbScrolling.TabStop = false;
            this.gbScrolling.Text = "Scrolling";
            // 
            // rbNormal
            // 
            this.rbNormal.AutoSize = true;
            this.rbNormal.Location = new System.Drawing.Point(20, 37);
            this.rbNormal.Name = "rbNormal";
            this.rbNormal.Size = new System.Drawing.Size(58, 17);
            this.rbNormal.TabIndex = 1;
            this.rbNormal.Text = "Normal";
            this.rbNormal.UseVisualStyleBackColor = true;
            this.rbNormal.CheckedChanged += this.OnScrollTypeChanged;
            // 
            // rbOptimized
            // 
            this.rbOptimized.AutoSize = true;
            this.rbOptimized.Checked = true;
            this.rbOptimized.Location = new System.Drawing.Point(20, 18);
            this.rbOptimized.Name = "rbOptimized";
            this.rbOptimized.Size = new System.Drawing.Size(71, 17);
            this.rbOptimized.TabIndex = 0;
            this.rbOptimized.TabStop = true;
            this.rbOptimized.Text = "Optimized";
            this.rbOptimized.UseVisualStyleBackColor = true;
            this.rbOptimized.CheckedChanged += this.OnScrollTypeChanged;
            // 
            // pnlTop
            // 
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.HelpFile = "Features/FixedColumns/index.html";
            this.pnlTop.HelpTitle = "Fixed columns";
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(715, 53);
            this.pnlTop.TabIndex = 7;
            this.pnlTop.Text = resources.GetString("pnlTop.Text");
            // 
            // FixedColumnsDemoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Controls.Add(this.pnlControls);
            this.Controls.Add(this.pnlTop);
            this.Name = "FixedColumnsDemoForm";
            this.Size = new System.Drawing.Size(715, 468);
            gbChildHeader.ResumeLayout(false);
            gbChildHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udChildFixedColumns)).EndInit();
            gbTopHeader.ResumeLayout(false);
            gbTopHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udTopFixedColumns)).EndInit();
            this.pnlControls.ResumeLayout(false);
            this.gbScrolling.ResumeLayout(false);
            this.gbScrolling.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
