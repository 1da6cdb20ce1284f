namespace Cysavan.Net.PerfDemo
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _timer.Dispose();
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbVisibleUpdates = new System.Windows.Forms.Label();
            this.lbTotalUpdates = new System.Windows.Forms.Label();
            this.lbVisibleSize = new System.Windows.Forms.Label();
            this.trackBar = new System.Windows.Forms.TrackBar();
            this.grid = new Cysavan.Net.Ui.Grid();
            this.cbFilterRows = new System.Windows.Forms.CheckBox();
            System.Windows.Forms.Panel panel1 = new System.Windows.Forms.Panel();
            System.Windows.Forms.Button btnPopulate = new System.Windows.Forms.Button();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            panel1.Controls.Add(this.cbFilterRows);
            panel1.Controls.Add(this.lbVisibleUpdates);
            panel1.Controls.Add(this.lbTotalUpdates);
            panel1.Controls.Add(this.lbVisibleSize);
            panel1.Controls.Add(this.trackBar);
            panel1.Controls.Add(btnPopulate);
            panel1.Dock = System.Windows.Forms.DockStyle.Top;
            panel1.Location = new System.Drawing.Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(606, 67);
            panel1.TabIndex = 0;
            // 
            // lbVisibleUpdates
            // 
            this.lbVisibleUpdates.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbVisibleUpdates.AutoSize = true;
            this.lbVisibleUpdates.Location = new System.Drawing.Point(448, 39);
            this.lbVisibleUpdates.Name = "lbVisibleUpdates";
            this.lbVisibleUpdates.Size = new System.Drawing.Size(89, 13);
            this.lbVisibleUpdates.TabIndex = 4;
            this.lbVisibleUpdates.Text = "_VisibleUpdates_";
            // 
            // lbTotalUpdates
            // 
            this.lbTotalUpdates.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbTotalUpdates.AutoSize = true;
            this.lbTotalUpdates.Location = new System.Drawing.Point(448, 22);
            this.lbTotalUpdates.Name = "lbTotalUpdates";
            this.lbTotalUpdates.Size = new System.Drawing.Size(83, 13);
            this.lbTotalUpdates.TabIndex = 3;
            this.lbTotalUpdates.Text = "_TotalUpdates_";
            // 
            // lbVisibleSize
            // 
            this.lbVisibleSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbVisibleSize.AutoSize = true;
            this.lbVisibleSize.Location = new System.Drawing.Point(448, 4);
            this.lbVisibleSize.Name = "lbVisibleSize";
            this.lbVisibleSize.Size = new System.Drawing.Size(69, 13);
            this.lbVisibleSize.TabIndex = 2;
            this.lbVisibleSize.Text = "_VisibleSize_";
            // 
            // trackBar
            // 
            this.trackBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.trackBar.AutoSize = false;
            this.trackBar.Location = new System.Drawing.Point(134, 8);
            this.trackBar.Maximum = 1000;
            this.trackBar.Name = "trackBar";
            this.trackBar.Size = new System.Drawing.Size(310, 46);
            this.trackBar.TabIndex = 1;
            this.trackBar.TickStyle = System.Windows.Forms.TickStyle.Both;
            this.trackBar.Value = 1;
            // 
            // btnPopulate
            // 
            btnPopulate.Location = new System.Drawing.Point(12, 7);
            btnPopulate.Name = "btnPopulate";
            btnPopulate.Size = new System.Drawing.Size(101, 23);
            btnPopulate.TabIndex = 0;
            btnPopulate.Text = "Add 1000 items";
            btnPopulate.UseVisualStyleBackColor = true;
            btnPopulate.Click += new System.EventHandler(this.btnPopulate_Click);
            // 
            // grid
            // 
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            column1.Id = "Value1";
            column1.Name = "Column 1";
            column1.Width = 60;
            column2.Id = "Value2";
            column2.Name = "Column 2";
            column2.Width = 60;
            column3.Id = "Value3";
            column3.Name = "Column 3";
            column3.Width = 60;
            column4.Id = "Value4";
            column4.Name = "Column 4";
            column4.Width = 60;
            column5.Id = "Value5";
            column5.Name = "Column 5";
            column5.Width = 60;
            column6.Id = "Value6";
            column6.Name = "Column 6";
            column6.Width = 60;
            column7.Id = "Value7";
            column7.Name = "Column 7";
            column7.Width = 60;
            column8.Id = "Value8";
            column8.Name = "Column 8";
            column8.Width = 60;
            column9.Id = "Value9";
            column9.Name = "Column 9";
            column9.Width = 60;
            column10.Id = "Value10";
            column10.Name = "Column 10";
            column10.Width = 60;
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
            header1.StretchMode = Cysavan.Net.Ui.ColumnStretchMode.All;
            this.grid.Headers.Add(header1);
            this.grid.Hierarchy.ButtonBehaviour = Cysavan.Net.Ui.ExpansionButtonBehaviour.HideAlways;
            this.grid.Location = new System.Drawing.Point(0, 67);
            this.grid.Name = "grid";
            this.grid.RowSelector.Visible = true;
            this.grid.Size = new System.Drawing.Size(606, 401);
            this.grid.TabIndex = 1;
            this.grid.Text = "button2";
            this.grid.RowUpdated += new System.EventHandler<Cysavan.Net.Ui.GridRowUpdateEventArgs>(this.grid_RowUpdated);
            // 
            // cbFilterRows
            // 
            this.cbFilterRows.AutoSize = true;
            this.cbFilterRows.Location = new System.Drawing.Point(13, 39);
            this.cbFilterRows.Name = "cbFilterRows";
            this.cbFilterRows.Size = new System.Drawing.Size(81, 17);
            this.cbFilterRows.TabIndex = 5;
            this.cbFilterRows.Text = "Enable filter";
            this.cbFilterRows.UseVisualStyleBackColor = true;
            this.cbFilterRows.CheckedChanged += new System.EventHandler(this.cbFilterRows_CheckedChanged);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(606, 468);
            this.Controls.Add(this.grid);
            this.Controls.Add(panel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.Text = "Cysavan: performance demo";
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Ui.Grid grid;
        private System.Windows.Forms.TrackBar trackBar;
        private System.Windows.Forms.Label lbVisibleSize;
        private System.Windows.Forms.Label lbTotalUpdates;
        private System.Windows.Forms.Label lbVisibleUpdates;
        private System.Windows.Forms.CheckBox cbFilterRows;
    }
}
