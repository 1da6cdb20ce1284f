using Cysavan.Net.Ui;

namespace Cysavan.Net.Demo.Examples.Performance.RealtimeSort {
	partial class RealtimeSortDemoForm {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (guiTimer != null) {
				guiTimer.Dispose();
				guiTimer = null;
			}

			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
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
			System.Windows.Forms.GroupBox gbFilter;
			System.Windows.Forms.GroupBox gbSettings;
			System.Windows.Forms.Label label1;
			System.Windows.Forms.Label lbRowCount;
			System.Windows.Forms.GroupBox gbInfo;
			System.Windows.Forms.Label lbVisibleRows2;
			System.Windows.Forms.Label lbGridSize2;
			this.cbMaxValue = new System.Windows.Forms.CheckBox();
			this.cbMinValue = new System.Windows.Forms.CheckBox();
			this.tbMaxValue = new System.Windows.Forms.TextBox();
			this.tbMinValue = new System.Windows.Forms.TextBox();
			this.tbRowCount = new System.Windows.Forms.TextBox();
			this.tbUpdatePerSec = new System.Windows.Forms.TextBox();
			this.lbVisibleRows = new System.Windows.Forms.Label();
			this.lbGridSize = new System.Windows.Forms.Label();
			this.pnlControls = new System.Windows.Forms.Panel();
			this.grid = new Cysavan.Net.Ui.Grid();
			gbFilter = new System.Windows.Forms.GroupBox();
			label1 = new System.Windows.Forms.Label();
			lbRowCount = new System.Windows.Forms.Label();
			gbSettings = new System.Windows.Forms.GroupBox();
			lbVisibleRows2 = new System.Windows.Forms.Label();
			gbInfo = new System.Windows.Forms.GroupBox();
			lbGridSize2 = new System.Windows.Forms.Label();
			gbFilter.SuspendLayout();
			gbSettings.SuspendLayout();
			gbInfo.SuspendLayout();
			this.pnlControls.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbFilter
			// 
			gbFilter.Controls.Add(this.cbMaxValue);
			gbFilter.Controls.Add(this.cbMinValue);
			gbFilter.Controls.Add(this.tbMaxValue);
			gbFilter.Controls.Add(this.tbMinValue);
			gbFilter.Location = new System.Drawing.Point(209, 1);
			gbFilter.Name = "gbFilter";
			gbFilter.Size = new System.Drawing.Size(207, 67);
			gbFilter.TabIndex = 25;
			gbFilter.TabStop = false;
			gbFilter.Text = "Filter";
			// 
			// cbMaxValue
			// 
			this.cbMaxValue.AutoSize = true;
			this.cbMaxValue.Location = new System.Drawing.Point(18, 38);
			this.cbMaxValue.Name = "cbMaxValue";
			this.cbMaxValue.Size = new System.Drawing.Size(78, 17);
			this.cbMaxValue.TabIndex = 26;
			this.cbMaxValue.Text = "Max value:";
			this.cbMaxValue.UseVisualStyleBackColor = true;
			this.cbMaxValue.CheckedChanged += new System.EventHandler(this.OnFilterChanged);
			// 
			// cbMinValue
			// 
			this.cbMinValue.AutoSize = true;
			this.cbMinValue.Location = new System.Drawing.Point(18, 16);
			this.cbMinValue.Name = "cbMinValue";
			this.cbMinValue.Size = new System.Drawing.Size(75, 17);
			this.cbMinValue.TabIndex = 25;
			this.cbMinValue.Text = "Min value:";
			this.cbMinValue.UseVisualStyleBackColor = true;
			this.cbMinValue.CheckedChanged += new System.EventHandler(this.OnFilterChanged);
			// 
			// tbMaxValue
			// 
			this.tbMaxValue.Location = new System.Drawing.Point(99, 36);
			this.tbMaxValue.Name = "tbMaxValue";
			this.tbMaxValue.Size = new System.Drawing.Size(100, 20);
			this.tbMaxValue.TabIndex = 22;
			this.tbMaxValue.TextChanged += new System.EventHandler(this.OnFilterChanged);
			// 
			// tbMinValue
			// 
			this.tbMinValue.Location = new System.Drawing.Point(99, 14);
			this.tbMinValue.Name = "tbMinValue";
			this.tbMinValue.Size = new System.Drawing.Size(100, 20);
			this.tbMinValue.TabIndex = 21;
			this.tbMinValue.TextChanged += new System.EventHandler(this.OnFilterChanged);
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(16, 39);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(72, 13);
			label1.TabIndex = 21;
			label1.Text = "Updates/sec:";
			// 
			// lbRowCount
			// 
			lbRowCount.AutoSize = true;
			lbRowCount.Location = new System.Drawing.Point(15, 17);
			lbRowCount.Name = "lbRowCount";
			lbRowCount.Size = new System.Drawing.Size(62, 13);
			lbRowCount.TabIndex = 19;
			lbRowCount.Text = "Row count:";
			// 
			// gbSettings
			// 
			gbSettings.Controls.Add(this.tbRowCount);
			gbSettings.Controls.Add(lbRowCount);
			gbSettings.Controls.Add(this.tbUpdatePerSec);
			gbSettings.Controls.Add(label1);
			gbSettings.Location = new System.Drawing.Point(3, 1);
			gbSettings.Name = "gbSettings";
			gbSettings.Size = new System.Drawing.Size(200, 67);
			gbSettings.TabIndex = 26;
			gbSettings.TabStop = false;
			gbSettings.Text = "Settings";
			// 
			// tbRowCount
			// 
			this.tbRowCount.Location = new System.Drawing.Point(94, 14);
			this.tbRowCount.Name = "tbRowCount";
			this.tbRowCount.Size = new System.Drawing.Size(100, 20);
			this.tbRowCount.TabIndex = 20;
			this.tbRowCount.TextChanged += new System.EventHandler(this.OnRowCountChanged);
			// 
			// tbUpdatePerSec
			// 
			this.tbUpdatePerSec.Location = new System.Drawing.Point(94, 36);
			this.tbUpdatePerSec.Name = "tbUpdatePerSec";
			this.tbUpdatePerSec.Size = new System.Drawing.Size(100, 20);
			this.tbUpdatePerSec.TabIndex = 22;
			this.tbUpdatePerSec.TextChanged += new System.EventHandler(this.OnUpdatesCountChanged);
			// 
			// lbVisibleRows2
			// 
			lbVisibleRows2.AutoSize = true;
			lbVisibleRows2.Location = new System.Drawing.Point(11, 43);
			lbVisibleRows2.Name = "lbVisibleRows2";
			lbVisibleRows2.Size = new System.Drawing.Size(70, 13);
			lbVisibleRows2.TabIndex = 22;
			lbVisibleRows2.Text = "Visible Rows:";
			// 
			// gbInfo
			// 
			gbInfo.Controls.Add(this.lbVisibleRows);
			gbInfo.Controls.Add(lbVisibleRows2);
			gbInfo.Controls.Add(this.lbGridSize);
			gbInfo.Controls.Add(lbGridSize2);
			gbInfo.Location = new System.Drawing.Point(429, 1);
			gbInfo.Name = "gbInfo";
			gbInfo.Size = new System.Drawing.Size(201, 67);
			gbInfo.TabIndex = 27;
			gbInfo.TabStop = false;
			gbInfo.Text = "Info";
			// 
			// lbVisibleRows
			// 
			this.lbVisibleRows.AutoSize = true;
			this.lbVisibleRows.Location = new System.Drawing.Point(96, 43);
			this.lbVisibleRows.Name = "lbVisibleRows";
			this.lbVisibleRows.Size = new System.Drawing.Size(76, 13);
			this.lbVisibleRows.TabIndex = 23;
			this.lbVisibleRows.Text = "_VisibleRows_";
			// 
			// lbGridSize
			// 
			this.lbGridSize.AutoSize = true;
			this.lbGridSize.Location = new System.Drawing.Point(96, 21);
			this.lbGridSize.Name = "lbGridSize";
			this.lbGridSize.Size = new System.Drawing.Size(58, 13);
			this.lbGridSize.TabIndex = 21;
			this.lbGridSize.Text = "_GridSize_";
			// 
			// lbGridSize2
			// 
			lbGridSize2.AutoSize = true;
			lbGridSize2.Location = new System.Drawing.Point(11, 21);
			lbGridSize2.Name = "lbGridSize2";
			lbGridSize2.Size = new System.Drawing.Size(82, 13);
			lbGridSize2.TabIndex = 20;
			lbGridSize2.Text = "Grid visible size:";
			// 
			// pnlControls
			// 
			this.pnlControls.Controls.Add(gbInfo);
			this.pnlControls.Controls.Add(gbSettings);
			this.pnlControls.Controls.Add(gbFilter);
			this.pnlControls.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlControls.Location = new System.Drawing.Point(0, 0);
			this.pnlControls.Name = "pnlControls";
			this.pnlControls.Size = new System.Drawing.Size(715, 75);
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
			this.grid.Location = new System.Drawing.Point(0, 75);
			this.grid.Name = "grid";
			this.grid.Size = new System.Drawing.Size(715, 393);
			this.grid.TabIndex = 2;
			// 
			// RealtimeSortDemoForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.grid);
			this.Controls.Add(this.pnlControls);
			this.Name = "RealtimeSortDemoForm";
			this.Size = new System.Drawing.Size(715, 468);
			gbFilter.ResumeLayout(false);
			gbFilter.PerformLayout();
			gbSettings.ResumeLayout(false);
			gbSettings.PerformLayout();
			gbInfo.ResumeLayout(false);
			gbInfo.PerformLayout();
			this.pnlControls.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Panel pnlControls;
		private Grid grid;
		private System.Windows.Forms.TextBox tbUpdatePerSec;
		private System.Windows.Forms.TextBox tbRowCount;
		private System.Windows.Forms.Label lbGridSize;
		private System.Windows.Forms.Label lbVisibleRows;
		private System.Windows.Forms.CheckBox cbMinValue;
		private System.Windows.Forms.TextBox tbMaxValue;
		private System.Windows.Forms.TextBox tbMinValue;
		private System.Windows.Forms.CheckBox cbMaxValue;
	}
}
