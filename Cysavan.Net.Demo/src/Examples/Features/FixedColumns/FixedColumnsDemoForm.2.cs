/*
 * Shows a two-level grid whose leftmost columns can be pinned separately at each level. The
 * constructor adds parent rows of Filter.DataObject, each with child rows, and expands them. The
 * checkboxes, up-downs and radio buttons write straight to grid.Headers[0] for the top level and
 * grid.Headers[1] for the child level; that order is set by the Headers.Add calls in
 * InitializeComponent. PaintCell tints each cell that falls inside its header's current fixed
 * range.
 */
using System;
using System.Windows.Forms;
using Cysavan.Net.Editors;
using Cysavan.Net.Ui;
using Cysavan.Net.Demo.Internal;

namespace Cysavan.Net.Demo.Examples.Features.FixedColumns
{
	// --
	[Example("Fixed columns", "Features", "//content/FixedColumns")]
	public class FixedColumnsDemoForm : UserControl
	{
		// --
		private readonly Random random = new Random();

		// --
		public FixedColumnsDemoForm()
		{
			InitializeComponent();


			// Each of the 20 parents gets 10 children, so the grid holds 220 rows in all.
			for (int i = 0; i < 20; ++i)
			{
				Filter.DataObject dataObject = new Filter.DataObject(random);
				Row row = grid.Rows.Add(dataObject);
				for (int j = 0; j < 10; ++j)
					row.Add(new Filter.DataObject(random));
			}
			grid.Rows.ExpandAll();
		}

		// --
		private void grid_PaintCell(object sender, PaintCellEventArgs e)
		{
			// Cells lacking a row or column are skipped; with FixedColumns.Count 2, only visible
			// indexes 0 and 1 are tinted, and a count of 0 tints nothing.
			if (e.Cell.Row != null && e.Cell.Column != null && e.Cell.Column.VisibleIndex < e.Cell.Column.Header.FixedColumns.Count)
			{
				// Both gradient ends get the same 40-alpha gray blend, so the tint also covers
				// gradient backgrounds.
				e.Appearance.BackColor = PaintHelper.AlphaBlend(e.Appearance.BackColor, System.Drawing.Color.FromArgb(40, System.Drawing.Color.Gray));
				e.Appearance.GradientEndBackColor = PaintHelper.AlphaBlend(e.Appearance.GradientEndBackColor, System.Drawing.Color.FromArgb(40, System.Drawing.Color.Gray));
			}
		}

		// -- Top header
		private void OnTopHeaderVisibleChanged(object sender, EventArgs e)
		{
			grid.Headers[0].Visible = cbTopHeaderVisible.Checked;
		}

		private void OnTopHeaderFixedColumnsChanged(object sender, EventArgs e)
		{
			// The up-down runs from 0 to 10 with no decimals, matching the ten columns per header,
			// so the cast loses nothing.
			grid.Headers[0].FixedColumns.Count = (int)udTopFixedColumns.Value;
		}

		// -- Child header
		private void OnChildHeaderVisibleChanged(object sender, EventArgs e)
		{
			grid.Headers[1].Visible = cbChildHeaderVisible.Checked;
		}

		private void OnChildHeaderFixedColumnsChanged(object sender, EventArgs e)
		{
			grid.Headers[1].FixedColumns.Count = (int)udChildFixedColumns.Value;
		}

		private void OnScrollTypeChanged(object sender, EventArgs e)
		{
			ColumnScrollType scrollType = ColumnScrollType.Optimized;

			if (rbNormal.Checked)
				scrollType = ColumnScrollType.Normal;

			grid.Headers[0].ScrollType = scrollType;
			grid.Headers[1].ScrollType = scrollType;
		}

		// --
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		#region Generated code

		// --
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel pnlControls;
		private Cysavan.Net.Ui.Grid grid;
		private System.Windows.Forms.CheckBox cbTopHeaderVisible;
		private System.Windows.Forms.CheckBox cbChildHeaderVisible;
		private System.Windows.Forms.GroupBox gbScrolling;
		private System.Windows.Forms.RadioButton rbNormal;
		private System.Windows.Forms.RadioButton rbOptimized;
		private System.Windows.Forms.NumericUpDown udTopFixedColumns;
		private System.Windows.Forms.NumericUpDown udChildFixedColumns;

		// --
		private void InitializeComponent()
		{
			Cysavan.Net.Ui.Header topHeader = new Cysavan.Net.Ui.Header();
			Cysavan.Net.Ui.Column topColumn0 = new Cysavan.Net.Ui.Column();
			Cysavan.Net.Ui.Column topColumn1 = new Cysavan.Net.Ui.Column();
			Cysavan.Net.Ui.Column topColumn2 = new Cysavan.Net.Ui.Column();
			Cysavan.Net.Ui.Column topColumn3 = new Cysavan.Net.Ui.Column();
			Cysavan.Net.Ui.Column topColumn4 = new Cysavan.Net.Ui.Column();
			Cysavan.Net.Ui.Column topColumn5 = new Cysavan.Net.Ui.Column();
			Cysavan.Net.Ui.Column topColumn6 = new Cysavan.Net.Ui.Column();
			Cysavan.Net.Ui.Column topColumn7 = new Cysavan.Net.Ui.Column();
			Cysavan.Net.Ui.Column topColumn8 = new Cysavan.Net.Ui.Column();
			Cysavan.Net.Ui.Column topColumn9 = new Cysavan.Net.Ui.Column();
			Cysavan.Net.Ui.Header childHeader = new Cysavan.Net.Ui.Header();
			Cysavan.Net.Ui.Column childColumn0 = new Cysavan.Net.Ui.Column();
			Cysavan.Net.Ui.Column childColumn1 = new Cysavan.Net.Ui.Column();
			Cysavan.Net.Ui.Column childColumn2 = new Cysavan.Net.Ui.Column();
			Cysavan.Net.Ui.Column childColumn3 = new Cysavan.Net.Ui.Column();
			Cysavan.Net.Ui.Column childColumn4 = new Cysavan.Net.Ui.Column();
			Cysavan.Net.Ui.Column childColumn5 = new Cysavan.Net.Ui.Column();
			Cysavan.Net.Ui.Column childColumn6 = new Cysavan.Net.Ui.Column();
			Cysavan.Net.Ui.Column childColumn7 = new Cysavan.Net.Ui.Column();
			Cysavan.Net.Ui.Column childColumn8 = new Cysavan.Net.Ui.Column();
			Cysavan.Net.Ui.Column childColumn9 = new Cysavan.Net.Ui.Column();
			this.udChildFixedColumns = new System.Windows.Forms.NumericUpDown();
			this.cbChildHeaderVisible = new System.Windows.Forms.CheckBox();
			this.udTopFixedColumns = new System.Windows.Forms.NumericUpDown();
			this.cbTopHeaderVisible = new System.Windows.Forms.CheckBox();
			this.pnlControls = new System.Windows.Forms.Panel();
			this.gbScrolling = new System.Windows.Forms.GroupBox();
			this.rbNormal = new System.Windows.Forms.RadioButton();
			this.rbOptimized = new System.Windows.Forms.RadioButton();
			this.grid = new Cysavan.Net.Ui.Grid();
			System.Windows.Forms.GroupBox gbChildHeader = new System.Windows.Forms.GroupBox();
			System.Windows.Forms.Label lbChildFixedColumns = new System.Windows.Forms.Label();
			System.Windows.Forms.GroupBox gbTopHeader = new System.Windows.Forms.GroupBox();
			System.Windows.Forms.Label lbTopFixedColumns = new System.Windows.Forms.Label();
			gbChildHeader.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.udChildFixedColumns)).BeginInit();
			gbTopHeader.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.udTopFixedColumns)).BeginInit();
			this.pnlControls.SuspendLayout();
			this.gbScrolling.SuspendLayout();
			this.SuspendLayout();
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
			this.udChildFixedColumns.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
			this.udChildFixedColumns.Name = "udChildFixedColumns";
			this.udChildFixedColumns.Size = new System.Drawing.Size(49, 20);
			this.udChildFixedColumns.TabIndex = 29;
			this.udChildFixedColumns.ValueChanged += new System.EventHandler(this.OnChildHeaderFixedColumnsChanged);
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
			this.cbChildHeaderVisible.CheckedChanged += new System.EventHandler(this.OnChildHeaderVisibleChanged);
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
			this.udTopFixedColumns.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
			this.udTopFixedColumns.Name = "udTopFixedColumns";
			this.udTopFixedColumns.Size = new System.Drawing.Size(49, 20);
			this.udTopFixedColumns.TabIndex = 28;
			this.udTopFixedColumns.ValueChanged += new System.EventHandler(this.OnTopHeaderFixedColumnsChanged);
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
			this.cbTopHeaderVisible.CheckedChanged += new System.EventHandler(this.OnTopHeaderVisibleChanged);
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
			this.pnlControls.Location = new System.Drawing.Point(0, 0);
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
			this.rbNormal.CheckedChanged += new System.EventHandler(this.OnScrollTypeChanged);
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
			this.rbOptimized.CheckedChanged += new System.EventHandler(this.OnScrollTypeChanged);
			// 
			// grid
			// 
			this.grid.BackColor = System.Drawing.SystemColors.Window;
			this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
			topHeader.Appearance.ColumnPanel = new Cysavan.Net.Ui.Appearance(System.Drawing.SystemColors.ControlText, System.Drawing.Color.FromArgb(248, 203, 120), true, System.Drawing.Color.FromArgb(245, 186, 75), Cysavan.Net.Ui.GradientDirection.Vertical);
			topHeader.Appearance.EvenRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(253, 241, 219), true, System.Drawing.Color.FromArgb(250, 240, 209), Cysavan.Net.Ui.GradientDirection.Vertical);
			topHeader.Appearance.OddRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(253, 241, 219), true, System.Drawing.Color.FromArgb(250, 240, 209), Cysavan.Net.Ui.GradientDirection.Vertical);
			topHeader.Appearance.RowFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			topColumn0.Id = "Id0";
			topColumn0.Name = "Column 0";
			topColumn0.Width = 80;
			topColumn1.Id = "Id1";
			topColumn1.Name = "Column 1";
			topColumn1.Width = 80;
			topColumn2.Id = "Id2";
			topColumn2.Name = "Column 2";
			topColumn2.Width = 80;
			topColumn3.Id = "Id3";
			topColumn3.Name = "Column 3";
			topColumn3.Width = 80;
			topColumn4.Id = "Id4";
			topColumn4.Name = "Column 4";
			topColumn4.Width = 80;
			topColumn5.Id = "Id5";
			topColumn5.Name = "Column 5";
			topColumn5.Width = 80;
			topColumn6.Id = "Id6";
			topColumn6.Name = "Column 6";
			topColumn6.Width = 80;
			topColumn7.Id = "Id7";
			topColumn7.Name = "Column 7";
			topColumn7.Width = 80;
			topColumn8.Id = "Id8";
			topColumn8.Name = "Column 8";
			topColumn8.Width = 80;
			topColumn9.Id = "Id9";
			topColumn9.Name = "Column 9";
			topColumn9.Width = 80;
			topHeader.Columns.Add(topColumn0);
			topHeader.Columns.Add(topColumn1);
			topHeader.Columns.Add(topColumn2);
			topHeader.Columns.Add(topColumn3);
			topHeader.Columns.Add(topColumn4);
			topHeader.Columns.Add(topColumn5);
			topHeader.Columns.Add(topColumn6);
			topHeader.Columns.Add(topColumn7);
			topHeader.Columns.Add(topColumn8);
			topHeader.Columns.Add(topColumn9);
			childHeader.Appearance.ColumnPanel = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(211, 233, 254), true, System.Drawing.Color.FromArgb(170, 211, 253), Cysavan.Net.Ui.GradientDirection.Vertical);
			childHeader.Appearance.EvenRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.AliceBlue, true, System.Drawing.Color.FromArgb(214, 234, 254), Cysavan.Net.Ui.GradientDirection.Vertical);
			childHeader.Appearance.OddRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.AliceBlue, true, System.Drawing.Color.FromArgb(214, 234, 254), Cysavan.Net.Ui.GradientDirection.Vertical);
			childColumn0.Id = "Id0";
			childColumn0.Name = "Column 0";
			childColumn0.Width = 90;
			childColumn1.Id = "Id1";
			childColumn1.Name = "Column 1";
			childColumn1.Width = 90;
			childColumn2.Id = "Id2";
			childColumn2.Name = "Column 2";
			childColumn2.Width = 90;
			childColumn3.Id = "Id3";
			childColumn3.Name = "Column 3";
			childColumn3.Width = 90;
			childColumn4.Id = "Id4";
			childColumn4.Name = "Column 4";
			childColumn4.Width = 90;
			childColumn5.Id = "Id5";
			childColumn5.Name = "Column 5";
			childColumn5.Width = 90;
			childColumn6.Id = "Id6";
			childColumn6.Name = "Column 6";
			childColumn6.Width = 90;
			childColumn7.Id = "Id7";
			childColumn7.Name = "Column 7";
			childColumn7.Width = 90;
			childColumn8.Id = "Id8";
			childColumn8.Name = "Column 8";
			childColumn8.Width = 90;
			childColumn9.Id = "Id9";
			childColumn9.Name = "Column 9";
			childColumn9.Width = 90;
			childHeader.Columns.Add(childColumn0);
			childHeader.Columns.Add(childColumn1);
			childHeader.Columns.Add(childColumn2);
			childHeader.Columns.Add(childColumn3);
			childHeader.Columns.Add(childColumn4);
			childHeader.Columns.Add(childColumn5);
			childHeader.Columns.Add(childColumn6);
			childHeader.Columns.Add(childColumn7);
			childHeader.Columns.Add(childColumn8);
			childHeader.Columns.Add(childColumn9);
			this.grid.Headers.Add(topHeader);
			this.grid.Headers.Add(childHeader);
			this.grid.Highlighting.Fading = false;
			this.grid.Highlighting.Interval = System.TimeSpan.Parse("00:00:01");
			this.grid.Location = new System.Drawing.Point(0, 74);
			this.grid.Name = "grid";
			this.grid.Size = new System.Drawing.Size(715, 394);
			this.grid.TabIndex = 2;
			this.grid.PaintCell += new System.EventHandler<Cysavan.Net.Ui.PaintCellEventArgs>(this.grid_PaintCell);
			// 
			// FixedColumnsDemoForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.grid);
			this.Controls.Add(this.pnlControls);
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
			this.ResumeLayout(false);
		}

		#endregion
	}
}
