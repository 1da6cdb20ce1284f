namespace Cysavan.Net.Demo.Examples.Performance.RealtimeUpdates
{
  partial class RealtimeUpdatesDemoForm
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
      System.Windows.Forms.GroupBox gbUpdatesSource;
      System.Windows.Forms.Label label1;
      System.Windows.Forms.Label lbRowCount;
      System.Windows.Forms.GroupBox gbSettings;
      System.Windows.Forms.GroupBox gbInfo;
      System.Windows.Forms.Label lbVisibleUpdates2;
      System.Windows.Forms.Label lbGridSize2;
      System.Windows.Forms.Label lbAvgCalls;
      System.Windows.Forms.Label lbMsec;
      System.Windows.Forms.Label label2;
      System.Windows.Forms.Label lbPerSec;
      Ui.Header uiHeader1 = new Cysavan.Net.Ui.Header();
      Ui.Column uiColumn1 = new Cysavan.Net.Ui.Column();
      Ui.Column uiColumn2 = new Cysavan.Net.Ui.Column();
      Ui.Column uiColumn3 = new Cysavan.Net.Ui.Column();
      Ui.Column uiColumn4 = new Cysavan.Net.Ui.Column();
      Ui.Column uiColumn5 = new Cysavan.Net.Ui.Column();
      Ui.Column uiColumn6 = new Cysavan.Net.Ui.Column();
      Ui.Column uiColumn7 = new Cysavan.Net.Ui.Column();
      Ui.Column uiColumn8 = new Cysavan.Net.Ui.Column();
      Ui.Column uiColumn9 = new Cysavan.Net.Ui.Column();
      Ui.Column uiColumn10 = new Cysavan.Net.Ui.Column();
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
      this.pnlTop = new Cysavan.Net.Demo.Internal.ExampleDescription();
      gbUpdatesSource = new System.Windows.Forms.GroupBox();
      label1 = new System.Windows.Forms.Label();
      lbRowCount = new System.Windows.Forms.Label();
      gbSettings = new System.Windows.Forms.GroupBox();
      gbInfo = new System.Windows.Forms.GroupBox();
      lbVisibleUpdates2 = new System.Windows.Forms.Label();
      lbGridSize2 = new System.Windows.Forms.Label();
      lbAvgCalls = new System.Windows.Forms.Label();
      lbMsec = new System.Windows.Forms.Label();
      label2 = new System.Windows.Forms.Label();
      lbPerSec = new System.Windows.Forms.Label();
      gbUpdatesSource.SuspendLayout();
      gbSettings.SuspendLayout();
      gbInfo.SuspendLayout();
      this.pnlControls.SuspendLayout();
      this.gbOnPaint.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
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
      // gbSettings
      // 
      gbSettings.Controls.Add(this.tbRowCount);
      gbSettings.Controls.Add(lbRowCount);
      gbSettings.Controls.Add(this.tbUpdatePerSec);
      gbSettings.Controls.Add(label1);
      gbSettings.Location = new System.Drawing.Point(4, 2);
      gbSettings.Name = "gbSettings";
      gbSettings.Size = new System.Drawing.Size(185, 67);
      gbSettings.TabIndex = 26;
      gbSettings.TabStop = false;
      gbSettings.Text = "Settings";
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
      // lbAvgCalls
      // 
      lbAvgCalls.AutoSize = true;
      lbAvgCalls.Location = new System.Drawing.Point(12, 40);
      lbAvgCalls.Name = "lbAvgCalls";
      lbAvgCalls.Size = new System.Drawing.Size(53, 13);
      lbAvgCalls.TabIndex = 27;
      lbAvgCalls.Text = "Avg calls:";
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
      // label2
      // 
      label2.AutoSize = true;
      label2.Location = new System.Drawing.Point(12, 21);
      label2.Name = "lbAvgOnPaint";
      label2.Size = new System.Drawing.Size(54, 13);
      label2.TabIndex = 24;
      label2.Text = "Avg. time:";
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
      this.pnlControls.Controls.Add(gbSettings);
      this.pnlControls.Controls.Add(gbUpdatesSource);
      this.pnlControls.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnlControls.Location = new System.Drawing.Point(0, 53);
      this.pnlControls.Name = "pnlControls";
      this.pnlControls.Size = new System.Drawing.Size(672, 73);
      this.pnlControls.TabIndex = 1;
      // 
      // gbOnPaint
      // 
      this.gbOnPaint.Controls.Add(lbPerSec);
      this.gbOnPaint.Controls.Add(this.lbAvgCount);
      this.gbOnPaint.Controls.Add(lbAvgCalls);
      this.gbOnPaint.Controls.Add(label2);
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
      this.grid.BackColor = System.Drawing.Color.White;
      this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
      this.grid.FocusSettings.Color = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
      uiColumn1.Id = "Id0";
      uiColumn1.Name = "Column 0";
      uiColumn1.Width = 80;
      uiColumn2.Id = "Id1";
      uiColumn2.Name = "Column 1";
      uiColumn2.Width = 80;
      uiColumn3.Id = "Id2";
      uiColumn3.Name = "Column 2";
      uiColumn3.Width = 80;
      uiColumn4.Id = "Id3";
      uiColumn4.Name = "Column 3";
      uiColumn4.Width = 82;
      uiColumn5.Id = "Id4";
      uiColumn5.Name = "Column 4";
      uiColumn5.Width = 80;
      uiColumn6.Id = "Id5";
      uiColumn6.Name = "Column 5";
      uiColumn6.Width = 80;
      uiColumn7.Id = "Id6";
      uiColumn7.Name = "Column 6";
      uiColumn7.Width = 80;
      uiColumn8.Id = "Id7";
      uiColumn8.Name = "Column 7";
      uiColumn8.Width = 80;
      uiColumn9.Id = "Id8";
      uiColumn9.Name = "Column 8";
      uiColumn9.Width = 80;
      uiColumn10.Id = "Id9";
      uiColumn10.Name = "Column 9";
      uiColumn10.Width = 80;
      uiHeader1.Columns.Add(uiColumn1);
      uiHeader1.Columns.Add(uiColumn2);
      uiHeader1.Columns.Add(uiColumn3);
      uiHeader1.Columns.Add(uiColumn4);
      uiHeader1.Columns.Add(uiColumn5);
      uiHeader1.Columns.Add(uiColumn6);
      uiHeader1.Columns.Add(uiColumn7);
      uiHeader1.Columns.Add(uiColumn8);
      uiHeader1.Columns.Add(uiColumn9);
      uiHeader1.Columns.Add(uiColumn10);
      this.grid.Headers.Add(uiHeader1);
      this.grid.Hierarchy.ButtonBehaviour = Cysavan.Net.Ui.ExpansionButtonBehaviour.HideWhenNoChildren;
      this.grid.Highlighting.Fading = false;
      this.grid.Highlighting.Interval = System.TimeSpan.Parse("00:00:01");
      this.grid.Location = new System.Drawing.Point(0, 126);
      this.grid.Name = "grid";
      this.grid.Selection.Color = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
      this.grid.Size = new System.Drawing.Size(672, 342);
      this.grid.Sort.Enabled = false;
      this.grid.TabIndex = 2;
      this.grid.Theme = Cysavan.Net.Theming.Theme.Chrome;
      this.grid.SizeChanged += new System.EventHandler(this.OnGridSizeChanged);
      // 
      // pnlTop
      // 
      this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnlTop.HelpFile = "Performance/RealtimeUpdates/index.html";
      this.pnlTop.HelpTitle = "Real-time data updating";
      this.pnlTop.Location = new System.Drawing.Point(0, 0);
      this.pnlTop.Name = "pnlTop";
      this.pnlTop.Size = new System.Drawing.Size(672, 53);
      this.pnlTop.TabIndex = 19;
      this.pnlTop.Text = "Even with such labor-intensive task like 50,000(!) updates with highlighting per second, .Net Grid is beyond comparison – CPU stands almost idle.";
      // 
      // RealtimeUpdatesDemoForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.grid);
      this.Controls.Add(this.pnlControls);
      this.Controls.Add(this.pnlTop);
      this.Name = "RealtimeUpdatesDemoForm";
      this.Size = new System.Drawing.Size(672, 468);
      gbUpdatesSource.ResumeLayout(false);
      gbUpdatesSource.PerformLayout();
      gbSettings.ResumeLayout(false);
      gbSettings.PerformLayout();
      gbInfo.ResumeLayout(false);
      gbInfo.PerformLayout();
      this.pnlControls.ResumeLayout(false);
      this.gbOnPaint.ResumeLayout(false);
      this.gbOnPaint.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.Panel pnlControls;
    private TestGrid grid;
    private System.Windows.Forms.TextBox tbUpdatePerSec;
    private System.Windows.Forms.TextBox tbRowCount;
    private System.Windows.Forms.RadioButton rbNonGuiThread;
    private System.Windows.Forms.RadioButton rbGuiThread;
    private System.Windows.Forms.Label lbGridSize;
    private System.Windows.Forms.Label lbVisibleUpdates;
    private System.Windows.Forms.Label lbAvgCount;
    private System.Windows.Forms.Label lbAvgTime;
    private System.Windows.Forms.GroupBox gbOnPaint;
    private Internal.ExampleDescription pnlTop;
  }
}
