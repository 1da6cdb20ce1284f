namespace Cysavan.Net.Demo.Examples.Miscellaneous.Logger
{
	partial class LoggerDemoForm
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.Panel pnlControls;
		private Ui.Grid grid;
		private System.Windows.Forms.Label lbTotalRows;
		private System.Windows.Forms.Label lbVisibleRows;
		private System.Windows.Forms.CheckBox cbToLastInserted;
		private System.Windows.Forms.RadioButton rbDescendingSort;
		private System.Windows.Forms.RadioButton rbAscendingSort;
		private System.Windows.Forms.CheckBox cbFatal;
		private System.Windows.Forms.CheckBox cbError;
		private System.Windows.Forms.CheckBox cbWarn;
		private System.Windows.Forms.CheckBox cbInfo;
		private System.Windows.Forms.CheckBox cbDebug;
		private System.Windows.Forms.TextBox tbFilter;
		private System.Windows.Forms.Button btnClear;
		private Internal.ExampleDescription pnlTop;
		private int _messageId;
		
		

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.GroupBox gbSettings;
			System.Windows.Forms.Label lbFilter;
			System.Windows.Forms.GroupBox gbInfo;
			System.Windows.Forms.Label lbVisibleRows2;
			System.Windows.Forms.Label lbTotalRows2;
			Ui.Header header1 = new Ui.Header();
			Ui.Column column1 = new Ui.Column();
			Ui.Column column2 = new Ui.Column();
			Ui.Column column3 = new Ui.Column();
			this.tbFilter = new System.Windows.Forms.TextBox();
			this.cbFatal = new System.Windows.Forms.CheckBox();
			this.cbError = new System.Windows.Forms.CheckBox();
			this.cbWarn = new System.Windows.Forms.CheckBox();
			this.cbInfo = new System.Windows.Forms.CheckBox();
			this.cbDebug = new System.Windows.Forms.CheckBox();
			this.rbDescendingSort = new System.Windows.Forms.RadioButton();
			this.rbAscendingSort = new System.Windows.Forms.RadioButton();
			this.cbToLastInserted = new System.Windows.Forms.CheckBox();
			this.btnClear = new System.Windows.Forms.Button();
			this.lbVisibleRows = new System.Windows.Forms.Label();
			this.lbTotalRows = new System.Windows.Forms.Label();
			this.pnlControls = new System.Windows.Forms.Panel();
			this.grid = new Ui.Grid();
			this.pnlTop = new Cysavan.Net.Demo.Internal.ExampleDescription();
			gbSettings = new System.Windows.Forms.GroupBox();
			lbFilter = new System.Windows.Forms.Label();
			gbInfo = new System.Windows.Forms.GroupBox();
			lbVisibleRows2 = new System.Windows.Forms.Label();
			lbTotalRows2 = new System.Windows.Forms.Label();
			gbSettings.SuspendLayout();
			gbInfo.SuspendLayout();
			this.pnlControls.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
			this.SuspendLayout();
			// 
			// gbSettings
			// 
			gbSettings.Controls.Add(lbFilter);
			gbSettings.Controls.Add(this.tbFilter);
			gbSettings.Controls.Add(this.cbFatal);
			gbSettings.Controls.Add(this.cbError);
			gbSettings.Controls.Add(this.cbWarn);
			gbSettings.Controls.Add(this.cbInfo);
			gbSettings.Controls.Add(this.cbDebug);
			gbSettings.Controls.Add(this.rbDescendingSort);
			gbSettings.Controls.Add(this.rbAscendingSort);
			gbSettings.Controls.Add(this.cbToLastInserted);
			gbSettings.Location = new System.Drawing.Point(4, 3);
			gbSettings.Name = "gbSettings";
			gbSettings.Size = new System.Drawing.Size(405, 80);
			gbSettings.TabIndex = 26;
			gbSettings.TabStop = false;
			gbSettings.Text = "Settings";
			// 
			// lbFilter
			// 
			lbFilter.AutoSize = true;
			lbFilter.Location = new System.Drawing.Point(150, 58);
			lbFilter.Name = "lbFilter";
			lbFilter.Size = new System.Drawing.Size(32, 13);
			lbFilter.TabIndex = 25;
			lbFilter.Text = "Filter:";
			// 
			// tbFilter
			// 
			this.tbFilter.Location = new System.Drawing.Point(188, 54);
			this.tbFilter.Name = "tbFilter";
			this.tbFilter.Size = new System.Drawing.Size(211, 20);
			this.tbFilter.TabIndex = 8;
			this.tbFilter.Text = "Message*id*";
			this.tbFilter.TextChanged += new System.EventHandler(this.OnUpdateFilter);
			// 
			// cbFatal
			// 
			this.cbFatal.AutoSize = true;
			this.cbFatal.Checked = true;
			this.cbFatal.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbFatal.Location = new System.Drawing.Point(256, 35);
			this.cbFatal.Name = "cbFatal";
			this.cbFatal.Size = new System.Drawing.Size(49, 17);
			this.cbFatal.TabIndex = 7;
			this.cbFatal.Text = "Fatal";
			this.cbFatal.UseVisualStyleBackColor = true;
			this.cbFatal.Click += new System.EventHandler(this.OnUpdateFilter);
			// 
			// cbError
			// 
			this.cbError.AutoSize = true;
			this.cbError.Checked = true;
			this.cbError.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbError.Location = new System.Drawing.Point(256, 16);
			this.cbError.Name = "cbError";
			this.cbError.Size = new System.Drawing.Size(48, 17);
			this.cbError.TabIndex = 6;
			this.cbError.Text = "Error";
			this.cbError.UseVisualStyleBackColor = true;
			this.cbError.Click += new System.EventHandler(this.OnUpdateFilter);
			// 
			// cbWarn
			// 
			this.cbWarn.AutoSize = true;
			this.cbWarn.Checked = true;
			this.cbWarn.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbWarn.Location = new System.Drawing.Point(333, 16);
			this.cbWarn.Name = "cbWarn";
			this.cbWarn.Size = new System.Drawing.Size(66, 17);
			this.cbWarn.TabIndex = 5;
			this.cbWarn.Text = "Warning";
			this.cbWarn.UseVisualStyleBackColor = true;
			this.cbWarn.Click += new System.EventHandler(this.OnUpdateFilter);
			// 
			// cbInfo
			// 
			this.cbInfo.AutoSize = true;
			this.cbInfo.Checked = true;
			this.cbInfo.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbInfo.Location = new System.Drawing.Point(153, 35);
			this.cbInfo.Name = "cbInfo";
			this.cbInfo.Size = new System.Drawing.Size(44, 17);
			this.cbInfo.TabIndex = 4;
			this.cbInfo.Text = "Info";
			this.cbInfo.UseVisualStyleBackColor = true;
			this.cbInfo.Click += new System.EventHandler(this.OnUpdateFilter);
			// 
			// cbDebug
			// 
			this.cbDebug.AutoSize = true;
			this.cbDebug.Checked = true;
			this.cbDebug.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbDebug.Location = new System.Drawing.Point(153, 16);
			this.cbDebug.Name = "cbDebug";
			this.cbDebug.Size = new System.Drawing.Size(58, 17);
			this.cbDebug.TabIndex = 3;
			this.cbDebug.Text = "Debug";
			this.cbDebug.UseVisualStyleBackColor = true;
			this.cbDebug.Click += new System.EventHandler(this.OnUpdateFilter);
			// 
			// rbDescendingSort
			// 
			this.rbDescendingSort.AutoSize = true;
			this.rbDescendingSort.Location = new System.Drawing.Point(13, 33);
			this.rbDescendingSort.Name = "rbDescendingSort";
			this.rbDescendingSort.Size = new System.Drawing.Size(102, 17);
			this.rbDescendingSort.TabIndex = 2;
			this.rbDescendingSort.TabStop = true;
			this.rbDescendingSort.Text = "Descending sort";
			this.rbDescendingSort.UseVisualStyleBackColor = true;
			this.rbDescendingSort.CheckedChanged += new System.EventHandler(this.OnSortChanged);
			// 
			// rbAscendingSort
			// 
			this.rbAscendingSort.AutoSize = true;
			this.rbAscendingSort.Location = new System.Drawing.Point(13, 17);
			this.rbAscendingSort.Name = "rbAscendingSort";
			this.rbAscendingSort.Size = new System.Drawing.Size(95, 17);
			this.rbAscendingSort.TabIndex = 1;
			this.rbAscendingSort.TabStop = true;
			this.rbAscendingSort.Text = "Ascending sort";
			this.rbAscendingSort.UseVisualStyleBackColor = true;
			this.rbAscendingSort.CheckedChanged += new System.EventHandler(this.OnSortChanged);
			// 
			// cbToLastInserted
			// 
			this.cbToLastInserted.AutoSize = true;
			this.cbToLastInserted.Checked = true;
			this.cbToLastInserted.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbToLastInserted.Location = new System.Drawing.Point(13, 53);
			this.cbToLastInserted.Name = "cbToLastInserted";
			this.cbToLastInserted.Size = new System.Drawing.Size(62, 17);
			this.cbToLastInserted.TabIndex = 0;
			this.cbToLastInserted.Text = "To Last";
			this.cbToLastInserted.UseVisualStyleBackColor = true;
			// 
			// gbInfo
			// 
			gbInfo.Controls.Add(this.btnClear);
			gbInfo.Controls.Add(this.lbVisibleRows);
			gbInfo.Controls.Add(lbVisibleRows2);
			gbInfo.Controls.Add(this.lbTotalRows);
			gbInfo.Controls.Add(lbTotalRows2);
			gbInfo.Location = new System.Drawing.Point(433, 3);
			gbInfo.Name = "gbInfo";
			gbInfo.Size = new System.Drawing.Size(177, 81);
			gbInfo.TabIndex = 27;
			gbInfo.TabStop = false;
			gbInfo.Text = "Info";
			// 
			// btnClear
			// 
			this.btnClear.Location = new System.Drawing.Point(94, 54);
			this.btnClear.Name = "btnClear";
			this.btnClear.Size = new System.Drawing.Size(75, 21);
			this.btnClear.TabIndex = 26;
			this.btnClear.Text = "Clear";
			this.btnClear.UseVisualStyleBackColor = true;
			this.btnClear.Click += new System.EventHandler(this.OnBtnClearClick);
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
			lbVisibleRows2.Location = new System.Drawing.Point(11, 35);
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
			this.lbTotalRows.Size = new System.Drawing.Size(80, 13);
			this.lbTotalRows.TabIndex = 21;
			this.lbTotalRows.Text = "_TotalMemory_";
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
			// pnlControls
			// 
			this.pnlControls.Controls.Add(gbInfo);
			this.pnlControls.Controls.Add(gbSettings);
			this.pnlControls.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlControls.Location = new System.Drawing.Point(0, 53);
			this.pnlControls.Name = "pnlControls";
			this.pnlControls.Size = new System.Drawing.Size(715, 88);
			this.pnlControls.TabIndex = 1;
			// 
			// grid
			// 
			this.grid.BackColor = System.Drawing.Color.White;
			this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grid.FocusSettings.Color = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
			column1.Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			column1.Format = new Formats.StringFormat("HH:mm:ss.fff", "", "", null);
			column1.Groupable = false;
			column1.Id = "Timestamp";
			column1.Name = "Time Stamp";
			column1.Width = 79;
			column2.Id = "Severity";
			column2.Name = "Severity";
			column2.Width = 59;
			column3.Appearance.CaptionTextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			column3.Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			column3.Id = "Message";
			column3.Name = "Message";
			column3.Width = 320;
			header1.Columns.Add(column1);
			header1.Columns.Add(column2);
			header1.Columns.Add(column3);
			header1.GroupingEnabled = true;
			this.grid.Headers.Add(header1);
			this.grid.Hierarchy.ButtonBehaviour = Ui.ExpansionButtonBehaviour.HideWhenNoChildren;
			this.grid.Highlighting.Interval = System.TimeSpan.Parse("00:00:01");
			this.grid.Location = new System.Drawing.Point(0, 141);
			this.grid.Name = "grid";
			this.grid.Selection.Color = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
			this.grid.Size = new System.Drawing.Size(715, 327);
			this.grid.TabIndex = 2;
			this.grid.Theme = Cysavan.Net.Theming.Theme.Chrome;
			this.grid.RowAdded += new System.EventHandler<Ui.GridRowEventArgs>(this.OnRowAdded);
			this.grid.PaintCell += new System.EventHandler<Ui.PaintCellEventArgs>(this.OnPaintCell);
			this.grid.PaintGroupRow += new System.EventHandler<Ui.PaintGroupRowEventArgs>(this.OnPaintGroupRow);
			// 
			// pnlTop
			// 
			this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlTop.HelpFile = "Miscellaneous/Logger/index.html";
			this.pnlTop.HelpTitle = "Logger";
			this.pnlTop.Location = new System.Drawing.Point(0, 0);
			this.pnlTop.Name = "pnlTop";
			this.pnlTop.Size = new System.Drawing.Size(715, 53);
			this.pnlTop.TabIndex = 14;
			this.pnlTop.Text = "Demonstrates a logger that displays log messages. The logger can sort, filter thos" +
    "e messages and ensure that the last inserted message will always be visible.";
			// 
			// LoggerDemoForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.grid);
			this.Controls.Add(this.pnlControls);
			this.Controls.Add(this.pnlTop);
			this.Name = "LoggerDemoForm";
			this.Size = new System.Drawing.Size(715, 468);
			gbSettings.ResumeLayout(false);
			gbSettings.PerformLayout();
			gbInfo.ResumeLayout(false);
			gbInfo.PerformLayout();
			this.pnlControls.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
			this.ResumeLayout(false);

		}
	}
}
