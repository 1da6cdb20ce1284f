/*
 * A timer adds a log message of random severity to the grid every 500 ms and highlights its cells;
 * if "To Last" is checked, it also scrolls to the new row. A Filter built on IsFiltered hides rows
 * by the severity checkboxes and a wildcard pattern, and checkbox clicks and filter text edits
 * call NotifyUpdate to apply it again. The sort radio buttons set the Timestamp sort direction.
 * OnPaintCell shows an icon in place of the severity value, and OnRowAdded refreshes the total and
 * visible row counts.
 */
using System.Windows.Forms;
using Cysavan.Net.Ui;
using Cysavan.Net.Demo.Internal;

namespace Cysavan.Net.Demo.Examples.Miscellaneous.Logger
{
	/// <summary>
	///  Demonstrates a simple logger
	/// </summary>
	[Example("Logger", "Miscellaneous", "//content/Logger")]
	public class LoggerDemoForm : System.Windows.Forms.UserControl
	{
		System.Windows.Forms.Panel pnlControls;
		Cysavan.Net.Ui.Grid grid;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox tbTitle;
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
		private readonly System.Random			random	= new System.Random();
		/// <summary>
		/// Not added to components, so Dispose releases it itself. As a Windows Forms timer it
		/// ticks on the UI thread, so no tick can run before the constructor returns.
		/// </summary>
		private readonly System.Windows.Forms.Timer	timer		= new System.Windows.Forms.Timer();
		/// <summary>
		/// Kept so that OnUpdateFilter can call NotifyUpdate on the same object the grid holds.
		/// </summary>
		private readonly Filter				filter;

		public LoggerDemoForm()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			// Configure timer with producer
			timer.Interval	= 500;
			timer.Tick		+= new System.EventHandler(OnTick);
			timer.Start();

			// Format timestamps
			grid.Headers[0]["Timestamp"].Format	= new Cysavan.Net.Formats.StringFormat("HH:mm:ss.fff");

			// Create filter object
			filter = new Filter(new Filter.Callback(IsFiltered));
			grid.Filter = filter;

			// Set initial sorting
			rbAscendingSort.Checked = true;
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				timer.Dispose();
			}
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}		

		/// <summary>
		/// Handler that stimulates messages
		/// </summary>
		void OnTick(object sender, System.EventArgs e)
		{
			// Generate one message each interval
			Severity	severity	= (Severity)(random.Next() % 5);
			// random.Next() is never negative, so the modulo gives 0 to 4. The id is
			// grid.Nodes.Count before the add, so the first message reads id 0.
			string		message	= string.Format("Message id = {0}, Severity = {1}", grid.Nodes.Count, severity);

			// Add message to the log, when added
			// if needed then scroll grid to the last message
			Cysavan.Net.Ui.Row row	= grid.Rows.Add(new LogMessage(severity, message));
			if (cbToLastInserted.Checked)
				row.EnsureVisible();

			// Highlight cells for better visibility
			for (int i = 0; i < row.DataAccessor.Count; i++)
			{
				// Each cell of the new row gets a 2-second highlight in red with alpha 180 of 255.
				row[i].Highlight(new System.TimeSpan(0, 0, 0, 2), System.Drawing.Color.FromArgb(180, System.Drawing.Color.Red));
			}
		}

		/// <summary>
		/// Handler that prepares the grid cell for display
		/// </summary>
		void OnPaintCell(object sender, PaintCellEventArgs e)
		{
			// Only cells of the Severity column that have both a row and a column are changed; all
			// others keep their default painting.
			if (e.Cell.Row == null || 
				e.Cell.Column == null || 
				e.Cell.Column.Id != "Severity")return;

			// Set image depending on severity level
			Severity severity = (Severity)e.Cell.Value;
			switch (severity)
			{
				case Severity.Debug:	e.Image = Cysavan.Net.Demo.Properties.Resources.debug;	break;
				case Severity.Info:		e.Image = Cysavan.Net.Demo.Properties.Resources.info;	break;
				case Severity.Fatal:	e.Image = Cysavan.Net.Demo.Properties.Resources.fatal;	break;
				case Severity.Error:	e.Image = Cysavan.Net.Demo.Properties.Resources.error;	break;
				case Severity.Warn:		e.Image = Cysavan.Net.Demo.Properties.Resources.warning;	break;
			}

			// Clear text and align image in the center
			e.Text							= string.Empty;
			// The text is emptied so the cell shows only the centred icon.
			e.ImageSettings.Alignment		= System.Drawing.ContentAlignment.MiddleCenter;
		}

		/// <summary>
		///  Determines if the row is filtered
		/// </summary>
		/// <remarks>Implements filter callback</remarks>
		bool IsFiltered(Cysavan.Net.Ui.Row row)
		{
			// A row stays shown unless a check below marks it, and a severity outside the five
			// cases also keeps it visible.
			bool filtered = false;

			// Filter by severity
			Severity severity	= (Severity)row["Severity"].Value;
			switch (severity)
			{
				case Severity.Debug:	filtered = !cbDebug.Checked; break;
				case Severity.Info:		filtered = !cbInfo.Checked; break;
				case Severity.Warn:		filtered = !cbWarn.Checked; break;
				case Severity.Error:	filtered = !cbError.Checked; break;
				case Severity.Fatal:	filtered = !cbFatal.Checked; break;
			}

			// Filter by wildcards
			if (!filtered && !string.IsNullOrEmpty(tbFilter.Text))
			{
				try 
				{
					string message	= (string)row["Message"].Value;

					string pattern	= tbFilter.Text;
					// Turns wildcards into regex: the default "Message*id*" becomes
					// "Message.*id.*", and with the leading ^ the text must match from the start
					// of the message.
					pattern			= pattern.Replace("*", ".*");
					pattern			= pattern.Replace("?", ".");

					// Other regex characters pass through unescaped, so input such as "a[" throws,
					// and the catch below then leaves the row visible.
					filtered		= !System.Text.RegularExpressions.Regex.IsMatch(message, 
													"^" + pattern, 
													System.Text.RegularExpressions.RegexOptions.IgnoreCase | 
													System.Text.RegularExpressions.RegexOptions.Singleline);
				} 
				catch 
				{
					// Malformatted regex may raise an exception
					filtered = false;
				}
			}

			// Finally return verdict
			return filtered;
		}

		void OnUpdateFilter(object sender, System.EventArgs e)
		{
			filter.NotifyUpdate();
		}

		/// <summary>
		/// Hooked to CheckedChanged of both radio buttons, so it runs when the constructor checks
		/// rbAscendingSort. It runs twice per switch, once for the button that unchecks, and each
		/// run applies whichever button is now checked.
		/// </summary>
		void OnSortChanged(object sender, System.EventArgs e)
		{
			// Sort by timestamp
			if (rbAscendingSort.Checked)
			{
				grid.Sort.Clear();
				grid.Headers[0]["Timestamp"].SortDirection = SortDirection.Ascending;
			}
			else if (rbDescendingSort.Checked)
			{
				grid.Sort.Clear();
				grid.Headers[0]["Timestamp"].SortDirection = SortDirection.Descending;
			}
		}

		void OnRowAdded(object sender, GridRowEventArgs e)
		{
			// Only this handler updates the labels, so filtering or Clear leaves the shown counts
			// as they are until the next row is added.
			lbTotalRows.Text = e.Grid.Nodes.Count.ToString();
			lbVisibleRows.Text = e.Grid.Rows.Count.ToString();
		}

		void btnClear_Click(object sender, System.EventArgs e)
		{
			grid.Rows.Clear();
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			Cysavan.Net.Ui.Header header2 = new Cysavan.Net.Ui.Header();
			Cysavan.Net.Ui.Column column = new Cysavan.Net.Ui.Column();
			Cysavan.Net.Ui.Column column2 = new Cysavan.Net.Ui.Column();
			Cysavan.Net.Ui.Column column3 = new Cysavan.Net.Ui.Column();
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
			this.tbTitle = new System.Windows.Forms.TextBox();
			this.grid = new Cysavan.Net.Ui.Grid();
			System.Windows.Forms.GroupBox gbSettings = new System.Windows.Forms.GroupBox();
			System.Windows.Forms.Label lbFilter = new System.Windows.Forms.Label();
			System.Windows.Forms.GroupBox gbInfo = new System.Windows.Forms.GroupBox();
			System.Windows.Forms.Label lbVisibleRows2 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label lbTotalRows2 = new System.Windows.Forms.Label();
			gbSettings.SuspendLayout();
			gbInfo.SuspendLayout();
			this.pnlControls.SuspendLayout();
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
			gbSettings.Location = new System.Drawing.Point(4, 35);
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
			gbInfo.Location = new System.Drawing.Point(433, 35);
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
			this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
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
			this.pnlControls.Controls.Add(this.tbTitle);
			this.pnlControls.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlControls.Location = new System.Drawing.Point(0, 0);
			this.pnlControls.Name = "pnlControls";
			this.pnlControls.Size = new System.Drawing.Size(715, 121);
			this.pnlControls.TabIndex = 1;
			// 
			// tbTitle
			// 
			this.tbTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.tbTitle.Location = new System.Drawing.Point(0, 0);
			this.tbTitle.Multiline = true;
			this.tbTitle.Name = "tbTitle";
			this.tbTitle.ReadOnly = true;
			this.tbTitle.Size = new System.Drawing.Size(715, 33);
			this.tbTitle.TabIndex = 18;
			this.tbTitle.Text = "Demonstrates a logger that displays log messages. The logger can sort, filter thos" +
				"e messages and ensure that the last inserted message will always be visible.";
			// 
			// grid
			// 
			this.grid.BackColor = System.Drawing.SystemColors.Window;
			this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
			column.Appearance.CaptionTextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			column.Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			column.Id = "Timestamp";
			column.Name = "Time Stamp";
			column.Width = 66;
			column2.Id = "Severity";
			column2.Name = "Severity";
			column2.Width = 48;
			column3.Appearance.CaptionTextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			column3.Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			column3.Id = "Message";
			column3.Name = "Message";
			column3.Width = 320;
			header2.Columns.Add(column);
			header2.Columns.Add(column2);
			header2.Columns.Add(column3);
			this.grid.Headers.Add(header2);
			this.grid.Hierarchy.ButtonBehaviour = Cysavan.Net.Ui.ExpansionButtonBehaviour.HideAlways;
			this.grid.Highlighting.Interval = System.TimeSpan.Parse("00:00:01");
			this.grid.Location = new System.Drawing.Point(0, 121);
			this.grid.Name = "grid";
			this.grid.Size = new System.Drawing.Size(715, 347);
			this.grid.TabIndex = 2;
			this.grid.PaintCell += new System.EventHandler<Cysavan.Net.Ui.PaintCellEventArgs>(this.OnPaintCell);
			this.grid.RowAdded += new System.EventHandler<Cysavan.Net.Ui.GridRowEventArgs>(this.OnRowAdded);
			// 
			// LoggerDemoForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.grid);
			this.Controls.Add(this.pnlControls);
			this.Name = "LoggerDemoForm";
			this.Size = new System.Drawing.Size(715, 468);
			gbSettings.ResumeLayout(false);
			gbSettings.PerformLayout();
			gbInfo.ResumeLayout(false);
			gbInfo.PerformLayout();
			this.pnlControls.ResumeLayout(false);
			this.pnlControls.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
