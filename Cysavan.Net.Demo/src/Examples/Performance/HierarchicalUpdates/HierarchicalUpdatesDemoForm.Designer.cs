using System;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Demo.Examples.Performance.HierarchicalUpdates
{
	partial class HierarchicalUpdatesDemoForm
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnCollapse = new System.Windows.Forms.Button();
			this.btnExpand = new System.Windows.Forms.Button();
			this.tbRowCount = new System.Windows.Forms.TextBox();
			this.tbUpdatePerSec = new System.Windows.Forms.TextBox();
			this.lbVisibleRows = new System.Windows.Forms.Label();
			this.lbGridSize = new System.Windows.Forms.Label();
			this.pnlControls = new System.Windows.Forms.Panel();
			this.grid = new Cysavan.Net.Ui.Grid();
			this.pnlTop = new Cysavan.Net.Demo.Internal.ExampleDescription();
			var gbUpdatesSource = new System.Windows.Forms.GroupBox();
			var lbUpdatesPerSec = new System.Windows.Forms.Label();
			var lbRowCount = new System.Windows.Forms.Label();
			var gbSettings = new System.Windows.Forms.GroupBox();
			var gbInfo = new System.Windows.Forms.GroupBox();
			var lbVisibleUpdates2 = new System.Windows.Forms.Label();
			var lbGridSize2 = new System.Windows.Forms.Label();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(HierarchicalUpdatesDemoForm));
			gbUpdatesSource.SuspendLayout();
			gbSettings.SuspendLayout();
			gbInfo.SuspendLayout();
			this.pnlControls.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
			this.SuspendLayout();
			// 
			// gbUpdatesSource
			// 
			
			gbUpdatesSource.Controls.Add(this.btnCollapse);
			gbUpdatesSource.Controls.Add(this.btnExpand);
			gbUpdatesSource.Location = new System.Drawing.Point(210, 1);
			gbUpdatesSource.Name = "gbUpdatesSource";
			gbUpdatesSource.Size = new System.Drawing.Size(159, 67);
			gbUpdatesSource.TabIndex = 25;
			gbUpdatesSource.TabStop = false;
			gbUpdatesSource.Text = "Updates source";
			// 
			// btnCollapse
			// 
			
			this.btnCollapse.Location = new System.Drawing.Point(33, 42);
			this.btnCollapse.Name = "btnCollapse";
			this.btnCollapse.Size = new System.Drawing.Size(104, 21);
			this.btnCollapse.TabIndex = 1;
			this.btnCollapse.Text = "Collapse all rows";
			this.btnCollapse.UseVisualStyleBackColor = true;
			this.btnCollapse.Click += new System.EventHandler(this.OnCollapseAllRows);
			// 
			// btnExpand
			// 
			
			this.btnExpand.Location = new System.Drawing.Point(33, 16);
			this.btnExpand.Name = "btnExpand";
			this.btnExpand.Size = new System.Drawing.Size(104, 21);
			this.btnExpand.TabIndex = 0;
			this.btnExpand.Text = "Expand all rows";
			this.btnExpand.UseVisualStyleBackColor = true;
			this.btnExpand.Click += new System.EventHandler(this.OnExpandAllRows);
			// 
			// lbUpdatesPerSec
			// 
			lbUpdatesPerSec.AutoSize = true;
			lbUpdatesPerSec.Location = new System.Drawing.Point(15, 43);
			lbUpdatesPerSec.Name = "label1";
			lbUpdatesPerSec.Size = new System.Drawing.Size(72, 13);
			lbUpdatesPerSec.TabIndex = 21;
			lbUpdatesPerSec.Text = "Updates/sec:";
			// 
			// lbRowCount
			// 
			lbRowCount.AutoSize = true;
			lbRowCount.Location = new System.Drawing.Point(15, 19);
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
			gbSettings.Controls.Add(lbUpdatesPerSec);
			gbSettings.Location = new System.Drawing.Point(4, 1);
			gbSettings.Name = "gbSettings";
			gbSettings.Size = new System.Drawing.Size(200, 67);
			gbSettings.TabIndex = 26;
			gbSettings.TabStop = false;
			gbSettings.Text = "Settings";
			// 
			// tbRowCount
			// 
			
			this.tbRowCount.Location = new System.Drawing.Point(94, 15);
			this.tbRowCount.Name = "tbRowCount";
			this.tbRowCount.Size = new System.Drawing.Size(100, 20);
			this.tbRowCount.TabIndex = 20;
			this.tbRowCount.TextChanged += new System.EventHandler(this.OnRowCountChanged);
			// 
			// tbUpdatePerSec
			// 
			
			this.tbUpdatePerSec.Location = new System.Drawing.Point(94, 40);
			this.tbUpdatePerSec.Name = "tbUpdatePerSec";
			this.tbUpdatePerSec.Size = new System.Drawing.Size(100, 20);
			this.tbUpdatePerSec.TabIndex = 22;
			this.tbUpdatePerSec.TextChanged += new System.EventHandler(this.OnUpdatesCountChanged);
			// 
			// gbInfo
			// 
			
			gbInfo.Controls.Add(this.lbVisibleRows);
			gbInfo.Controls.Add(lbVisibleUpdates2);
			gbInfo.Controls.Add(this.lbGridSize);
			gbInfo.Controls.Add(lbGridSize2);
			gbInfo.Location = new System.Drawing.Point(378, 1);
			gbInfo.Name = "gbInfo";
			gbInfo.Size = new System.Drawing.Size(202, 67);
			gbInfo.TabIndex = 27;
			gbInfo.TabStop = false;
			gbInfo.Text = "Info";
			// 
			// lbVisibleRows
			// 
			this.lbVisibleRows.AutoSize = true;
			this.lbVisibleRows.Location = new System.Drawing.Point(100, 43);
			this.lbVisibleRows.Name = "lbVisibleRows";
			this.lbVisibleRows.Size = new System.Drawing.Size(76, 13);
			this.lbVisibleRows.TabIndex = 23;
			this.lbVisibleRows.Text = "_VisibleRows_";
			// 
			// lbVisibleUpdates2
			// 
			lbVisibleUpdates2.AutoSize = true;
			lbVisibleUpdates2.Location = new System.Drawing.Point(11, 43);
			lbVisibleUpdates2.Name = "lbVisibleUpdates2";
			lbVisibleUpdates2.Size = new System.Drawing.Size(65, 13);
			lbVisibleUpdates2.TabIndex = 22;
			lbVisibleUpdates2.Text = "Visible rows:";
			// 
			// lbGridSize
			// 
			this.lbGridSize.AutoSize = true;
			this.lbGridSize.Location = new System.Drawing.Point(100, 21);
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
			this.pnlControls.Controls.Add(gbUpdatesSource);
			this.pnlControls.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlControls.Location = new System.Drawing.Point(0, 53);
			this.pnlControls.Name = "pnlControls";
			this.pnlControls.Size = new System.Drawing.Size(715, 75);
			this.pnlControls.TabIndex = 1;
			// 
			// grid
			// 
			this.grid.BackColor = System.Drawing.Color.White;
			this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grid.FocusSettings.Color = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
			// 
			// header 1
			// 
			var header119910519 = new Cysavan.Net.Ui.Header();
			var column39676434 = new Cysavan.Net.Ui.Column();
			var column87082087 = new Cysavan.Net.Ui.Column();
			// 
			// header 1 / rows
			// 
			header119910519.Appearance.EvenRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(239)))), ((int)(((byte)(254))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(221)))), ((int)(((byte)(253))))), Cysavan.Net.Ui.GradientDirection.Vertical);
			header119910519.Appearance.OddRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(239)))), ((int)(((byte)(254))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(221)))), ((int)(((byte)(253))))), Cysavan.Net.Ui.GradientDirection.Vertical);
			header119910519.Appearance.RowFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			// 
			// column 39676434
			// 
			column39676434.Id = "Name";
			column39676434.Name = "Column 0";
			column39676434.Width = 80;
			// 
			// column 87082087
			// 
			column87082087.Id = "_id0";
			column87082087.Name = "Column 1";
			column87082087.Width = 80;
			header119910519.Columns.Add(column39676434);
			header119910519.Columns.Add(column87082087);
			header119910519.Visible = false;
			// 
			// header165942232
			// 
			var header165942232 = new Cysavan.Net.Ui.Header();
			var column239456430 = new Cysavan.Net.Ui.Column();
			var column24676434 = new Cysavan.Net.Ui.Column();
			var column38371408 = new Cysavan.Net.Ui.Column();
			var column82608743 = new Cysavan.Net.Ui.Column();
			var column13546 = new Cysavan.Net.Ui.Column();
			var column7271894 = new Cysavan.Net.Ui.Column();
			var column24427845 = new Cysavan.Net.Ui.Column();
			var column5068044 = new Cysavan.Net.Ui.Column();
			var column2159834 = new Cysavan.Net.Ui.Column();
			var column37279543 = new Cysavan.Net.Ui.Column();
			// 
			// header 165942232 / rows
			// 
			header165942232.Appearance.ColumnPanel = new Cysavan.Net.Ui.Appearance(System.Drawing.SystemColors.ControlText, System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(203)))), ((int)(((byte)(120))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(186)))), ((int)(((byte)(75))))), Cysavan.Net.Ui.GradientDirection.Vertical);
			header165942232.Appearance.EvenRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(241)))), ((int)(((byte)(219))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(240)))), ((int)(((byte)(209))))), Cysavan.Net.Ui.GradientDirection.Vertical);
			header165942232.Appearance.OddRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(227)))), ((int)(((byte)(183))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(210)))), ((int)(((byte)(138))))), Cysavan.Net.Ui.GradientDirection.Vertical);
			// 
			// column 239456430
			// 
			column239456430.Id = "Id0";
			column239456430.Name = "Column 0";
			column239456430.Width = 80;
			// 
			// column 24676434
			// 
			column24676434.Id = "Id1";
			column24676434.Name = "Column 1";
			column24676434.Width = 80;
			// 
			// column 38371408
			// 
			column38371408.Id = "Id2";
			column38371408.Name = "Column 2";
			column38371408.Width = 80;
			// 
			// column 82608743
			// 
			column82608743.Id = "Id3";
			column82608743.Name = "Column 3";
			column82608743.Width = 80;
			// 
			// column 13546
			// 
			column13546.Id = "Id4";
			column13546.Name = "Column 4";
			column13546.Width = 80;
			// 
			// column 7271894
			// 
			column7271894.Id = "Id5";
			column7271894.Name = "Column 5";
			column7271894.Width = 80;
			// 
			// column 24427845
			// 
			column24427845.Id = "Id6";
			column24427845.Name = "Column 6";
			column24427845.Width = 80;
			// 
			// column 5068044
			// 
			column5068044.Id = "Id7";
			column5068044.Name = "Column 7";
			column5068044.Width = 80;
			// 
			// column 2159834
			// 
			column2159834.Id = "Id8";
			column2159834.Name = "Column 8";
			column2159834.Width = 80;
			// 
			// column 37279543
			// 
			column37279543.Id = "Id9";
			column37279543.Name = "Column 9";
			column37279543.Width = 80;
			header165942232.Columns.Add(column239456430);
			header165942232.Columns.Add(column24676434);
			header165942232.Columns.Add(column38371408);
			header165942232.Columns.Add(column82608743);
			header165942232.Columns.Add(column13546);
			header165942232.Columns.Add(column7271894);
			header165942232.Columns.Add(column24427845);
			header165942232.Columns.Add(column5068044);
			header165942232.Columns.Add(column2159834);
			header165942232.Columns.Add(column37279543);
			this.grid.Headers.Add(header119910519);
			this.grid.Headers.Add(header165942232);
			this.grid.Hierarchy.ButtonBehaviour = ExpansionButtonBehaviour.HideAlways;
			this.grid.Highlighting.Fading = false;
			this.grid.Highlighting.Interval = System.TimeSpan.FromTicks(10000000L);
			this.grid.Location = new System.Drawing.Point(0, 128);
			this.grid.Name = "grid";
			this.grid.Selection.Color = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
			this.grid.Size = new System.Drawing.Size(715, 340);
			this.grid.Sort.Enabled = false;
			this.grid.TabIndex = 2;
			this.grid.Theme = Cysavan.Net.Theming.Theme.BluesAndYellows;
			this.grid.PaintCell += this.OnGridPaintCell;
			this.grid.SizeChanged += this.OnGridSizeChanged;
			this.grid.CellClicked += this.OnGridCellClicked;
			// 
			// pnlTop
			// 
			this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlTop.HelpFile = "Performance/HierarchicalUpdates/index.html";
			this.pnlTop.HelpTitle = "Hierarchical updates";
			this.pnlTop.Location = new System.Drawing.Point(0, 0);
			this.pnlTop.Name = "pnlTop";
			this.pnlTop.Size = new System.Drawing.Size(715, 53);
			this.pnlTop.TabIndex = 16;
			this.pnlTop.Text = resources.GetString("pnlTop.Text");
			// 
			// HierarchicalUpdatesDemoForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.grid);
			this.Controls.Add(this.pnlControls);
			this.Controls.Add(this.pnlTop);
			this.Name = "HierarchicalUpdatesDemoForm";
			this.Size = new System.Drawing.Size(715, 468);
			gbUpdatesSource.ResumeLayout(false);
			gbSettings.ResumeLayout(false);
			gbSettings.PerformLayout();
			gbInfo.ResumeLayout(false);
			gbInfo.PerformLayout();
			pnlControls.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(grid)).EndInit();
			ResumeLayout(false);

		}

		#endregion

		private Cysavan.Net.Ui.Grid grid;
		private System.Windows.Forms.TextBox tbUpdatePerSec;
		private System.Windows.Forms.TextBox tbRowCount;
		private System.Windows.Forms.Label lbGridSize;
		private System.Windows.Forms.Label lbVisibleRows;
		private System.Windows.Forms.Button btnCollapse;
		private System.Windows.Forms.Button btnExpand;
		private Internal.ExampleDescription pnlTop;
		private System.Windows.Forms.Panel pnlControls;
	}
}
