namespace Cysavan.Net.Demo.Examples.Miscellaneous.ContentSearch
{
    partial class ContentSearchDemoForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            var header1 = new Cysavan.Net.Ui.Header();
            var column1 = new Cysavan.Net.Ui.Column();
            var column2 = new Cysavan.Net.Ui.Column();
            var column3 = new Cysavan.Net.Ui.Column();
            var column4 = new Cysavan.Net.Ui.Column();
            var column5 = new Cysavan.Net.Ui.Column();
            var column6 = new Cysavan.Net.Ui.Column();
            var column7 = new Cysavan.Net.Ui.Column();
            var column8 = new Cysavan.Net.Ui.Column();
            var column9 = new Cysavan.Net.Ui.Column();
            var column10 = new Cysavan.Net.Ui.Column();
            this.label1 = new System.Windows.Forms.Label();
            this.tbFilter = new System.Windows.Forms.TextBox();
            this.pnlControls = new System.Windows.Forms.Panel();
            this.grid = new Cysavan.Net.Ui.Grid();
            System.Windows.Forms.GroupBox groupBox1 = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.Button button3 = new System.Windows.Forms.Button();
            System.Windows.Forms.Button button2 = new System.Windows.Forms.Button();
            System.Windows.Forms.Button button1 = new System.Windows.Forms.Button();
            System.Windows.Forms.Button btnToFirst = new System.Windows.Forms.Button();
            groupBox1.SuspendLayout();
            this.pnlControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(this.label1);
            groupBox1.Controls.Add(button3);
            groupBox1.Controls.Add(button2);
            groupBox1.Controls.Add(button1);
            groupBox1.Controls.Add(btnToFirst);
            groupBox1.Controls.Add(this.tbFilter);
            groupBox1.Location = new System.Drawing.Point(3, 2);
            groupBox1.Name = "gbSettings";
            groupBox1.Size = new System.Drawing.Size(374, 44);
            groupBox1.TabIndex = 29;
            groupBox1.TabStop = false;
            groupBox1.Text = "Settings";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(17, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 13);
            this.label1.TabIndex = 28;
            this.label1.Text = "Regular expression:";
            // 
            // button3
            // 
            button3.Image = global::Cysavan.Net.Demo.Properties.Resources.media_end;
            button3.Location = new System.Drawing.Point(332, 13);
            button3.Name = "button3";
            button3.Size = new System.Drawing.Size(29, 23);
            button3.TabIndex = 27;
            button3.UseVisualStyleBackColor = true;
            button3.Click += new System.EventHandler(this.OnFindLast);
            // 
            // button2
            // 
            button2.Image = global::Cysavan.Net.Demo.Properties.Resources.media_play;
            button2.Location = new System.Drawing.Point(297, 13);
            button2.Name = "button2";
            button2.Size = new System.Drawing.Size(29, 23);
            button2.TabIndex = 26;
            button2.UseVisualStyleBackColor = true;
            button2.Click += new System.EventHandler(this.OnFindNext);
            // 
            // button1
            // 
            button1.Image = global::Cysavan.Net.Demo.Properties.Resources.media_backplay;
            button1.Location = new System.Drawing.Point(262, 13);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(29, 23);
            button1.TabIndex = 25;
            button1.UseVisualStyleBackColor = true;
            button1.Click += new System.EventHandler(this.OnFindPrev);
            // 
            // btnToFirst
            // 
            btnToFirst.Image = global::Cysavan.Net.Demo.Properties.Resources.media_beginning;
            btnToFirst.Location = new System.Drawing.Point(227, 13);
            btnToFirst.Name = "btnToFirst";
            btnToFirst.Size = new System.Drawing.Size(29, 23);
            btnToFirst.TabIndex = 24;
            btnToFirst.UseVisualStyleBackColor = true;
            btnToFirst.Click += new System.EventHandler(this.OnFindFirst);
            // 
            // tbFilter
            // 
            this.tbFilter.Location = new System.Drawing.Point(122, 14);
            this.tbFilter.Name = "tbFilter";
            this.tbFilter.Size = new System.Drawing.Size(99, 20);
            this.tbFilter.TabIndex = 23;
            this.tbFilter.TextChanged += new System.EventHandler(this.OnFilterUpdated);
            // 
            // pnlControls
            // 
            this.pnlControls.Controls.Add(groupBox1);
            this.pnlControls.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlControls.Location = new System.Drawing.Point(0, 0);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(715, 53);
            this.pnlControls.TabIndex = 1;
            // 
            // grid
            // 
            this.grid.BackColor = System.Drawing.SystemColors.Window;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.FocusSettings.Mode = Cysavan.Net.Ui.FocusMode.Cell;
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
            this.grid.Location = new System.Drawing.Point(0, 53);
            this.grid.Name = "grid";
            this.grid.Selection.Enabled = false;
            this.grid.Size = new System.Drawing.Size(715, 415);
            this.grid.TabIndex = 2;
            this.grid.PaintCell += new System.EventHandler<Cysavan.Net.Ui.PaintCellEventArgs>(this.grid_PaintCell);
            // 
            // ContentSearchDemoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Controls.Add(this.pnlControls);
            this.Name = "ContentSearchDemoForm";
            this.Size = new System.Drawing.Size(715, 468);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            this.pnlControls.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbFilter;
        private System.Windows.Forms.Panel pnlControls;
        private Ui.Grid grid;
    }
}
