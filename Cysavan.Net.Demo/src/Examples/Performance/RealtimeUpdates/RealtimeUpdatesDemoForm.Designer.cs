using System;
using Cysavan.Net.Ui;
using Cysavan.Net.Utils;

namespace Cysavan.Net.Demo.Examples.Performance.RealtimeUpdates
{
	[Internal.Example("Real-time updates", "Performance", "//content/RealtimeUpdates")]
	public partial class RealtimeUpdatesDemoForm : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel pnlControls;
		private TestGrid grid;
		private System.Windows.Forms.TextBox tbUpdatePerSec;
		private System.Windows.Forms.TextBox tbRowCount;
		private System.Windows.Forms.RadioButton rbNonGuiThread;
		private System.Windows.Forms.RadioButton rbGuiThread;
		private System.Windows.Forms.Label lbGridSize;
		private System.Windows.Forms.Label lbVisibleUpdates;
		private System.Windows.Forms.Label lbAvgCount, lbAvgTime;
		private System.Windows.Forms.GroupBox gbOnPaint;
		private System.Windows.Forms.Timer guiTimer;
		private System.Windows.Forms.Timer guiAvgTimer;
		private System.Threading.Timer nonGuiTimer;

		protected override void Dispose(bool disposing)
		{
			if (nonGuiTimer != null)
			{
				nonGuiTimer.Dispose(); nonGuiTimer = null;
			}
			if (guiAvgTimer != null)
			{
				guiAvgTimer.Dispose(); guiAvgTimer = null;
			}
			if (guiTimer != null)
			{
				guiTimer.Dispose(); guiTimer = null;
			}
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		} // Dispose

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.GroupBox gbUpdatesSource;
			System.Windows.Forms.Label label1;
			System.Windows.Forms.Label lbRowCount;
			System.Windows.Forms.GroupBox groupBox1;
			System.Windows.Forms.GroupBox gbInfo;
			System.Windows.Forms.Label lbVisibleUpdates2;
			System.Windows.Forms.Label lbGridSize2;
			System.Windows.Forms.Label lbAvgCallsT;
			System.Windows.Forms.Label lbAvgOnPaintT;
			System.Windows.Forms.Label lbMsec;
			System.Windows.Forms.Label lbPerSec;
			this.rbNonGuiThread = new System.Windows.Forms.RadioButton();
			this.rbGuiThread = new System.Windows.Forms.RadioButton();
			this.tbRowCount = new System.Windows.Forms.TextBox();
			this.tbUpdatePerSec = new System.Windows.Forms.TextBox();
			this.lbVisibleUpdates = new System.Windows.Forms.Label();
			this.lbGridSize = new System.Windows.Forms.Label();
			this.lbAvgCount = new System.Windows.Forms.Label();
			this.lbAvgTime = new System.Windows.Forms.Label();
			this.pnlControls = new System.Windows.Forms.Panel();
			this.gbOnPaint = new System.Windows.Forms.GroupBox();
			this.grid = new Cysavan.Net.Demo.Examples.Performance.RealtimeUpdates.TestGrid();
			gbUpdatesSource = new System.Windows.Forms.GroupBox();
			label1 = new System.Windows.Forms.Label();
			lbRowCount = new System.Windows.Forms.Label();
			groupBox1 = new System.Windows.Forms.GroupBox();
			gbInfo = new System.Windows.Forms.GroupBox();
			lbVisibleUpdates2 = new System.Windows.Forms.Label();
			lbGridSize2 = new System.Windows.Forms.Label();
			lbAvgCallsT = new System.Windows.Forms.Label();
			lbAvgOnPaintT = new System.Windows.Forms.Label();
			lbMsec = new System.Windows.Forms.Label();
			lbPerSec = new System.Windows.Forms.Label();
			gbUpdatesSource.SuspendLayout();
			groupBox1.SuspendLayout();
			gbInfo.SuspendLayout();
			this.pnlControls.SuspendLayout();
			this.gbOnPaint.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbUpdatesSource
			// 
			gbUpdatesSource.Controls.Add(this.rbNonGuiThread);
			gbUpdatesSource.Controls.Add(this.rbGuiThread);
			gbUpdatesSource.Location = new System.Drawing.Point(193, 2);
			gbUpdatesSource.Name = "gbUpdatesSource";
			gbUpdatesSource.Size = new System.Drawing.Size(115, 67);
			gbUpdatesSource.TabIndex = 25;
			gbUpdatesSource.TabStop = false;
			gbUpdatesSource.Text = "Updates source";
			// 
			// rbNonGuiThread
			// 
			this.rbNonGuiThread.AutoSize = true;
			this.rbNonGuiThread.Location = new System.Drawing.Point(13, 39);
			this.rbNonGuiThread.Name = "rbNonGuiThread";
			this.rbNonGuiThread.Size = new System.Drawing.Size(100, 17);
			this.rbNonGuiThread.TabIndex = 24;
			this.rbNonGuiThread.TabStop = true;
			this.rbNonGuiThread.Text = "Non-GUI thread";
			this.rbNonGuiThread.UseVisualStyleBackColor = true;
			// 
			// rbGuiThread
			// 
			this.rbGuiThread.AutoSize = true;
			this.rbGuiThread.Location = new System.Drawing.Point(13, 19);
			this.rbGuiThread.Name = "rbGuiThread";
			this.rbGuiThread.Size = new System.Drawing.Size(77, 17);
			this.rbGuiThread.TabIndex = 23;
			this.rbGuiThread.TabStop = true;
			this.rbGuiThread.Text = "GUI thread";
			this.rbGuiThread.UseVisualStyleBackColor = true;
			this.rbGuiThread.CheckedChanged += new System.EventHandler(this.OnSourceCheckedChanged);
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(11, 43);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(72, 13);
			label1.TabIndex = 21;
			label1.Text = "Updates/sec:";
			// 
			// lbRowCount
			// 
			lbRowCount.AutoSize = true;
			lbRowCount.Location = new System.Drawing.Point(11, 19);
			lbRowCount.Name = "lbRowCount";
			lbRowCount.Size = new System.Drawing.Size(62, 13);
			lbRowCount.TabIndex = 19;
			lbRowCount.Text = "Row count:";
			// 
			// groupBox1
			// 
			groupBox1.Controls.Add(this.tbRowCount);
			groupBox1.Controls.Add(lbRowCount);
			groupBox1.Controls.Add(this.tbUpdatePerSec);
			groupBox1.Controls.Add(label1);
			groupBox1.Location = new System.Drawing.Point(4, 2);
			groupBox1.Name = "gbSettings";
			groupBox1.Size = new System.Drawing.Size(185, 67);
			groupBox1.TabIndex = 26;
			groupBox1.TabStop = false;
			groupBox1.Text = "Settings";
			// 
			// tbRowCount
			// 
			this.tbRowCount.Location = new System.Drawing.Point(90, 15);
			this.tbRowCount.Name = "tbRowCount";
			this.tbRowCount.Size = new System.Drawing.Size(86, 20);
			this.tbRowCount.TabIndex = 20;
			this.tbRowCount.TextChanged += new System.EventHandler(this.OnRowCountChanged);
			// 
			// tbUpdatePerSec
			// 
			this.tbUpdatePerSec.Location = new System.Drawing.Point(90, 40);
			this.tbUpdatePerSec.Name = "tbUpdatePerSec";
			this.tbUpdatePerSec.Size = new System.Drawing.Size(86, 20);
			this.tbUpdatePerSec.TabIndex = 22;
			this.tbUpdatePerSec.TextChanged += new System.EventHandler(this.OnUpdatesCountChanged);
			// 
			// gbInfo
			// 
			gbInfo.Controls.Add(this.lbVisibleUpdates);
			gbInfo.Controls.Add(lbVisibleUpdates2);
			gbInfo.Controls.Add(this.lbGridSize);
			gbInfo.Controls.Add(lbGridSize2);
			gbInfo.Location = new System.Drawing.Point(460, 2);
			gbInfo.Name = "gbInfo";
			gbInfo.Size = new System.Drawing.Size(208, 67);
			gbInfo.TabIndex = 27;
			gbInfo.TabStop = false;
			gbInfo.Text = "Info";
			// 
			// lbVisibleUpdates
			// 
			this.lbVisibleUpdates.AutoSize = true;
			this.lbVisibleUpdates.Location = new System.Drawing.Point(137, 40);
			this.lbVisibleUpdates.Name = "lbVisibleUpdates";
			this.lbVisibleUpdates.Size = new System.Drawing.Size(53, 13);
			this.lbVisibleUpdates.TabIndex = 23;
			this.lbVisibleUpdates.Text = "_VisUpd_";
			// 
			// lbVisibleUpdates2
			// 
			lbVisibleUpdates2.AutoSize = true;
			lbVisibleUpdates2.Location = new System.Drawing.Point(7, 40);
			lbVisibleUpdates2.Name = "lbVisibleUpdates2";
			lbVisibleUpdates2.Size = new System.Drawing.Size(131, 13);
			lbVisibleUpdates2.TabIndex = 22;
			lbVisibleUpdates2.Text = "Updates in visible bounds:";
			// 
			// lbGridSize
			// 
			this.lbGridSize.AutoSize = true;
			this.lbGridSize.Location = new System.Drawing.Point(137, 21);
			this.lbGridSize.Name = "lbGridSize";
			this.lbGridSize.Size = new System.Drawing.Size(58, 13);
			this.lbGridSize.TabIndex = 21;
			this.lbGridSize.Text = "_GridSize_";
			// 
			// lbGridSize2
			// 
			lbGridSize2.AutoSize = true;
			lbGridSize2.Location = new System.Drawing.Point(7, 21);
			lbGridSize2.Name = "lbGridSize2";
			lbGridSize2.Size = new System.Drawing.Size(82, 13);
			lbGridSize2.TabIndex = 20;
			lbGridSize2.Text = "Grid visible size:";
			// 
			// lbAvgCallsT
			// 
			lbAvgCallsT.AutoSize = true;
			lbAvgCallsT.Location = new System.Drawing.Point(12, 40);
			lbAvgCallsT.Name = "lbAvgCalls";
			lbAvgCallsT.Size = new System.Drawing.Size(53, 13);
			lbAvgCallsT.TabIndex = 27;
			lbAvgCallsT.Text = "Avg calls:";
			// 
			// lbAvgOnPaintT
			// 
			lbAvgOnPaintT.AutoSize = true;
			lbAvgOnPaintT.Location = new System.Drawing.Point(12, 21);
			lbAvgOnPaintT.Name = "lbAvgOnPaint";
			lbAvgOnPaintT.Size = new System.Drawing.Size(54, 13);
			lbAvgOnPaintT.TabIndex = 24;
			lbAvgOnPaintT.Text = "Avg. time:";
			// 
			// lbMsec
			// 
			lbMsec.AutoSize = true;
			lbMsec.Location = new System.Drawing.Point(97, 21);
			lbMsec.Name = "lbMsec";
			lbMsec.Size = new System.Drawing.Size(32, 13);
			lbMsec.TabIndex = 26;
			lbMsec.Text = "msec";
			// 
			// lbPerSec
			// 
			lbPerSec.AutoSize = true;
			lbPerSec.Location = new System.Drawing.Point(97, 40);
			lbPerSec.Name = "lbPerSec";
			lbPerSec.Size = new System.Drawing.Size(42, 13);
			lbPerSec.TabIndex = 29;
			lbPerSec.Text = "per sec";
			// 
			// lbAvgCount
			// 
			this.lbAvgCount.AutoSize = true;
			this.lbAvgCount.Location = new System.Drawing.Point(68, 40);
			this.lbAvgCount.Name = "lbAvgCount";
			this.lbAvgCount.Size = new System.Drawing.Size(25, 13);
			this.lbAvgCount.TabIndex = 28;
			this.lbAvgCount.Text = "_ac";
			// 
			// lbAvgTime
			// 
			this.lbAvgTime.AutoSize = true;
			this.lbAvgTime.Location = new System.Drawing.Point(68, 21);
			this.lbAvgTime.Name = "lbAvgTime";
			this.lbAvgTime.Size = new System.Drawing.Size(22, 13);
			this.lbAvgTime.TabIndex = 25;
			this.lbAvgTime.Text = "_at";
			// 
			// pnlControls
			// 
			this.pnlControls.Controls.Add(this.gbOnPaint);
			this.pnlControls.Controls.Add(gbInfo);
			this.pnlControls.Controls.Add(groupBox1);
			this.pnlControls.Controls.Add(gbUpdatesSource);
			this.pnlControls.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlControls.Location = new System.Drawing.Point(0, 0);
			this.pnlControls.Name = "pnlControls";
			this.pnlControls.Size = new System.Drawing.Size(672, 73);
			this.pnlControls.TabIndex = 1;
			// 
			// gbOnPaint
			// 
			this.gbOnPaint.Controls.Add(lbPerSec);
			this.gbOnPaint.Controls.Add(this.lbAvgCount);
			this.gbOnPaint.Controls.Add(lbAvgCallsT);
			this.gbOnPaint.Controls.Add(lbAvgOnPaintT);
			this.gbOnPaint.Controls.Add(this.lbAvgTime);
			this.gbOnPaint.Controls.Add(lbMsec);
			this.gbOnPaint.Location = new System.Drawing.Point(313, 2);
			this.gbOnPaint.Name = "gbOnPaint";
			this.gbOnPaint.Size = new System.Drawing.Size(142, 67);
			this.gbOnPaint.TabIndex = 28;
			this.gbOnPaint.TabStop = false;
			this.gbOnPaint.Text = "OnPaint statistics";
			// 
			// grid
			// 
			this.grid.BackColor = System.Drawing.SystemColors.Window;
			this.grid.DataSource = null;
			this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
			Header gridHeader4 = new Header();
			Column h4_c0 = new Column();
			h4_c0.Id = "Id0";
			h4_c0.Name = "Column 0";
			h4_c0.Width = 80;
			Column h4_c1 = new Column();
			h4_c1.Id = "Id1";
			h4_c1.Name = "Column 1";
			h4_c1.Width = 80;
			Column h4_c2 = new Column();
			h4_c2.Id = "Id2";
			h4_c2.Name = "Column 2";
			h4_c2.Width = 80;
			Column h4_c3 = new Column();
			h4_c3.Id = "Id3";
			h4_c3.Name = "Column 3";
			h4_c3.Width = 82;
			Column h4_c4 = new Column();
			h4_c4.Id = "Id4";
			h4_c4.Name = "Column 4";
			h4_c4.Width = 80;
			Column h4_c5 = new Column();
			h4_c5.Id = "Id5";
			h4_c5.Name = "Column 5";
			h4_c5.Width = 80;
			Column h4_c6 = new Column();
			h4_c6.Id = "Id6";
			h4_c6.Name = "Column 6";
			h4_c6.Width = 80;
			Column h4_c7 = new Column();
			h4_c7.Id = "Id7";
			h4_c7.Name = "Column 7";
			h4_c7.Width = 80;
			Column h4_c8 = new Column();
			h4_c8.Id = "Id8";
			h4_c8.Name = "Column 8";
			h4_c8.Width = 80;
			Column h4_c9 = new Column();
			h4_c9.Id = "Id9";
			h4_c9.Name = "Column 9";
			h4_c9.Width = 80;
			gridHeader4.Columns.Add(h4_c0);
			gridHeader4.Columns.Add(h4_c1);
			gridHeader4.Columns.Add(h4_c2);
			gridHeader4.Columns.Add(h4_c3);
			gridHeader4.Columns.Add(h4_c4);
			gridHeader4.Columns.Add(h4_c5);
			gridHeader4.Columns.Add(h4_c6);
			gridHeader4.Columns.Add(h4_c7);
			gridHeader4.Columns.Add(h4_c8);
			gridHeader4.Columns.Add(h4_c9);
			this.grid.Headers.Add(gridHeader4);
			this.grid.Hierarchy.ButtonBehaviour = Cysavan.Net.Ui.ExpansionButtonBehaviour.HideAlways;
			this.grid.Highlighting.Fading = false;
			this.grid.Highlighting.Interval = System.TimeSpan.Parse("00:00:01");
			this.grid.Location = new System.Drawing.Point(0, 73);
			this.grid.Name = "grid";
			this.grid.Size = new System.Drawing.Size(672, 395);
			this.grid.Sort.Enabled = false;
			this.grid.TabIndex = 2;
			// 
			// RealtimeUpdatesDemoForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.grid);
			this.Controls.Add(this.pnlControls);
			this.Name = "RealtimeUpdatesDemoForm";
			this.Size = new System.Drawing.Size(672, 468);
			gbUpdatesSource.ResumeLayout(false);
			gbUpdatesSource.PerformLayout();
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			gbInfo.ResumeLayout(false);
			gbInfo.PerformLayout();
			this.pnlControls.ResumeLayout(false);
			this.gbOnPaint.ResumeLayout(false);
			this.gbOnPaint.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	} // class RealtimeUpdatesDemoForm
}
