namespace Cysavan.Net.Demo.Examples.Features.SharedData
{
    partial class SharedDataDemoForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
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
            var header2 = new Cysavan.Net.Ui.Header();
            var column7 = new Cysavan.Net.Ui.Column();
            var header3 = new Cysavan.Net.Ui.Header();
            var column8 = new Cysavan.Net.Ui.Column();
            var column9 = new Cysavan.Net.Ui.Column();
            var column10 = new Cysavan.Net.Ui.Column();
            var column11 = new Cysavan.Net.Ui.Column();
            var column12 = new Cysavan.Net.Ui.Column();
            var column13 = new Cysavan.Net.Ui.Column();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.grid1 = new Cysavan.Net.Ui.Grid();
            this.grid2 = new Cysavan.Net.Ui.Grid();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.grid1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.grid2);
            this.splitContainer1.Size = new System.Drawing.Size(715, 386);
            this.splitContainer1.SplitterDistance = 159;
            this.splitContainer1.TabIndex = 3;
            // 
            // grid1
            // 
            this.grid1.BackColor = System.Drawing.SystemColors.Window;
            this.grid1.Dock = System.Windows.Forms.DockStyle.Fill;
            header1.Appearance.ColumnPanel = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(211, 233, 254), true, System.Drawing.Color.FromArgb(170, 211, 253), Cysavan.Net.Ui.GradientDirection.Vertical);
            header1.Appearance.EvenRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.AliceBlue, true, System.Drawing.Color.FromArgb(214, 234, 254), Cysavan.Net.Ui.GradientDirection.Vertical);
            header1.Appearance.OddRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.AliceBlue, true, System.Drawing.Color.FromArgb(214, 234, 254), Cysavan.Net.Ui.GradientDirection.Vertical);
            column1.Id = "Id";
            column1.Name = "Id";
            column1.Width = 60;
            column2.Editable = true;
            column2.Id = "BoolValue";
            column2.Name = "Bool";
            column2.Width = 89;
            column3.Appearance.CaptionTextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            column3.Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            column3.Editable = true;
            column3.Id = "IntValue1";
            column3.Name = "TrackBar";
            column3.Width = 60;
            column4.Appearance.CaptionTextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            column4.Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            column4.Editable = true;
            column4.Id = "IntValue2";
            column4.Name = "Integer";
            column4.Width = 80;
            column5.Editable = true;
            column5.Id = "IntValue3";
            column5.Name = "Bullets";
            column5.Width = 89;
            column6.Appearance.CaptionTextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            column6.Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            column6.Editable = true;
            column6.Id = "IntValue4";
            column6.Name = "UpDown";
            column6.Width = 89;
            header1.Columns.Add(column1);
            header1.Columns.Add(column2);
            header1.Columns.Add(column3);
            header1.Columns.Add(column4);
            header1.Columns.Add(column5);
            header1.Columns.Add(column6);
            this.grid1.Headers.Add(header1);
            this.grid1.Hierarchy.ButtonBehaviour = Cysavan.Net.Ui.ExpansionButtonBehaviour.HideAlways;
            this.grid1.Highlighting.Interval = System.TimeSpan.Parse("00:00:01");
            this.grid1.Location = new System.Drawing.Point(0, 0);
            this.grid1.Name = "grid1";
            this.grid1.Size = new System.Drawing.Size(715, 159);
            this.grid1.TabIndex = 3;
            // 
            // grid2
            // 
            this.grid2.BackColor = System.Drawing.SystemColors.Window;
            this.grid2.Dock = System.Windows.Forms.DockStyle.Fill;
            header2.Appearance.OddRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.White);
            header2.Appearance.RowFont = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            column7.Id = "Name";
            column7.Name = "Name";
            column7.Width = 360;
            header2.Columns.Add(column7);
            header2.Visible = false;
            header3.Appearance.ColumnPanel = new Cysavan.Net.Ui.Appearance(System.Drawing.SystemColors.ControlText, System.Drawing.Color.FromArgb(248, 203, 120), true, System.Drawing.Color.FromArgb(245, 186, 75), Cysavan.Net.Ui.GradientDirection.Vertical);
            header3.Appearance.EvenRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(253, 241, 219), true, System.Drawing.Color.FromArgb(250, 240, 209), Cysavan.Net.Ui.GradientDirection.Vertical);
            header3.Appearance.OddRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(251, 227, 183), true, System.Drawing.Color.FromArgb(249, 210, 138), Cysavan.Net.Ui.GradientDirection.Vertical);
            column8.Id = "Id";
            column8.Name = "Id";
            column8.Width = 60;
            column9.Editable = true;
            column9.Id = "BoolValue";
            column9.Name = "Bool";
            column9.Width = 93;
            column10.Editable = true;
            column10.Id = "IntValue1";
            column10.Name = "TrackBar";
            column10.Width = 120;
            column11.Editable = true;
            column11.Id = "IntValue2";
            column11.Name = "Integer";
            column11.Width = 89;
            column12.Editable = true;
            column12.Id = "IntValue3";
            column12.Name = "Bullets";
            column12.Width = 93;
            column13.Appearance.CaptionTextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            column13.Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            column13.Editable = true;
            column13.Id = "IntValue4";
            column13.Name = "UpDown";
            column13.Width = 93;
            header3.Columns.Add(column8);
            header3.Columns.Add(column9);
            header3.Columns.Add(column10);
            header3.Columns.Add(column11);
            header3.Columns.Add(column12);
            header3.Columns.Add(column13);
            this.grid2.Headers.Add(header2);
            this.grid2.Headers.Add(header3);
            this.grid2.Highlighting.Interval = System.TimeSpan.Parse("00:00:01");
            this.grid2.Location = new System.Drawing.Point(0, 0);
            this.grid2.Name = "grid2";
            this.grid2.RowSelector.Appearance = new Cysavan.Net.Ui.Appearance(System.Drawing.SystemColors.ControlText, System.Drawing.Color.FromArgb(248, 203, 120), true, System.Drawing.Color.FromArgb(245, 186, 75), Cysavan.Net.Ui.GradientDirection.Vertical);
            this.grid2.RowSelector.Visible = true;
            this.grid2.Size = new System.Drawing.Size(715, 223);
            this.grid2.TabIndex = 0;
            // 
            // SharedDataDemoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "SharedDataDemoForm";
            this.Size = new System.Drawing.Size(715, 386);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.SplitContainer splitContainer1;
        private Ui.Grid grid1;
        private Ui.Grid grid2;
    }
}
