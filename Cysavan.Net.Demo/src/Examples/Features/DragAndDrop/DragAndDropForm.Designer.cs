using Cysavan.Net.Ui;
namespace Cysavan.Net.Demo.Examples.Features.DragAndDrop
{
	partial class DragAndDropForm
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			Ui.Header header1 = new Ui.Header();
			Ui.Column grid1Column1 = new Ui.Column();
			Ui.Column grid1Column2 = new Ui.Column();
			Ui.Column grid1Column3 = new Ui.Column();
			Ui.Header header2 = new Ui.Header();
			Ui.Column grid2Column1_ = new Ui.Column();
			Ui.Column grid2Column2_ = new Ui.Column();
			Ui.Column grid2Column3_ = new Ui.Column();
			Ui.Header header4 = new Ui.Header();
			Ui.Column column11 = new Ui.Column();
			Ui.Column column12 = new Ui.Column();
			Ui.Column column13 = new Ui.Column();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DragAndDropForm));
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.grid1 = new Ui.Grid();
			this.pnlLeft = new Demo.Internal.StaticEdgePanel();
			this.rbLeftFlatAndHierarchy = new System.Windows.Forms.RadioButton();
			this.rbLeftHierarchy = new System.Windows.Forms.RadioButton();
			this.rbLeftFlat = new System.Windows.Forms.RadioButton();
			this.cbLeftImport = new System.Windows.Forms.CheckBox();
			this.cbLeftExport = new System.Windows.Forms.CheckBox();
			this.cbLeftDrop = new System.Windows.Forms.CheckBox();
			this.cbLeftDrag = new System.Windows.Forms.CheckBox();
			this.grid2 = new Ui.Grid();
			this.pnlRight = new Demo.Internal.StaticEdgePanel();
			this.rbRightFlatAndHierarchy = new System.Windows.Forms.RadioButton();
			this.rbRightHierarchy = new System.Windows.Forms.RadioButton();
			this.rbRightFlat = new System.Windows.Forms.RadioButton();
			this.cbRightImport = new System.Windows.Forms.CheckBox();
			this.cbRightExport = new System.Windows.Forms.CheckBox();
			this.cbRightDrop = new System.Windows.Forms.CheckBox();
			this.cbRightDrag = new System.Windows.Forms.CheckBox();
			this.pnlTop = new Demo.Internal.ExampleDescription();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.grid1)).BeginInit();
			this.pnlLeft.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.grid2)).BeginInit();
			this.pnlRight.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(0, 53);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.grid1);
			this.splitContainer1.Panel1.Controls.Add(this.pnlLeft);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.grid2);
			this.splitContainer1.Panel2.Controls.Add(this.pnlRight);
			this.splitContainer1.Size = new System.Drawing.Size(620, 389);
			this.splitContainer1.SplitterDistance = 284;
			this.splitContainer1.TabIndex = 1;
			// 
			// grid1
			// 
			this.grid1.AllowDrop = true;
			this.grid1.DataConnection.AllowEdit = false;
			this.grid1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grid1.DragAndDrop.Enabled = true;
			this.grid1.FocusSettings.Color = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
			grid1Column1.Id = "Value1";
			grid1Column1.Name = "Value 1";
			grid1Column1.Width = 60;
			grid1Column2.Appearance.CellTextAlignment = new System.Nullable<System.Drawing.ContentAlignment>(System.Drawing.ContentAlignment.MiddleRight);
			grid1Column2.Id = "Value2";
			grid1Column2.Name = "Value 2";
			grid1Column2.Width = 60;
			grid1Column3.Appearance.CellTextAlignment = new System.Nullable<System.Drawing.ContentAlignment>(System.Drawing.ContentAlignment.MiddleRight);
			grid1Column3.Id = "Value3";
			grid1Column3.Name = "Value 3";
			grid1Column3.Width = 60;
			header1.Columns.Add(grid1Column1);
			header1.Columns.Add(grid1Column2);
			header1.Columns.Add(grid1Column3);
			this.grid1.Headers.Add(header1);
			this.grid1.Location = new System.Drawing.Point(0, 86);
			this.grid1.Name = "grid1";
			this.grid1.RowSelector.Visible = true;
			this.grid1.Selection.Color = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
			this.grid1.Size = new System.Drawing.Size(284, 303);
			this.grid1.TabIndex = 1;
			this.grid1.Text = "grid1";
			this.grid1.Theme = Cysavan.Net.Theming.Theme.Default;
			this.grid1.DragDropContent += new System.EventHandler<Ui.DragDropContentEventArgs>(this.grid_DragDropContent);
			this.grid1.DragOverContent += new System.EventHandler<Ui.DragContentEventArgs>(this.grid_DragOverContent);
			this.grid1.DragBegin += new System.EventHandler<Ui.DragContentBeginEventArgs>(this.grid_DragBegin);
			// 
			// pnlLeft
			// 
			this.pnlLeft.Controls.Add(this.rbLeftFlatAndHierarchy);
			this.pnlLeft.Controls.Add(this.rbLeftHierarchy);
			this.pnlLeft.Controls.Add(this.rbLeftFlat);
			this.pnlLeft.Controls.Add(this.cbLeftImport);
			this.pnlLeft.Controls.Add(this.cbLeftExport);
			this.pnlLeft.Controls.Add(this.cbLeftDrop);
			this.pnlLeft.Controls.Add(this.cbLeftDrag);
			this.pnlLeft.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlLeft.Location = new System.Drawing.Point(0, 0);
			this.pnlLeft.Name = "pnlLeft";
			this.pnlLeft.Size = new System.Drawing.Size(284, 86);
			this.pnlLeft.TabIndex = 0;
			// 
			// rbLeftFlatAndHierarchy
			// 
			this.rbLeftFlatAndHierarchy.AutoSize = true;
			this.rbLeftFlatAndHierarchy.Checked = true;
			this.rbLeftFlatAndHierarchy.Location = new System.Drawing.Point(147, 40);
			this.rbLeftFlatAndHierarchy.Name = "rbLeftFlatAndHierarchy";
			this.rbLeftFlatAndHierarchy.Size = new System.Drawing.Size(120, 17);
			this.rbLeftFlatAndHierarchy.TabIndex = 6;
			this.rbLeftFlatAndHierarchy.TabStop = true;
			this.rbLeftFlatAndHierarchy.Text = "Flat and hierarchical";
			this.rbLeftFlatAndHierarchy.UseVisualStyleBackColor = true;
			this.rbLeftFlatAndHierarchy.CheckedChanged += new System.EventHandler(this.rbLeftGrid_ModeChanged);
			// 
			// rbLeftHierarchy
			// 
			this.rbLeftHierarchy.AutoSize = true;
			this.rbLeftHierarchy.Location = new System.Drawing.Point(147, 23);
			this.rbLeftHierarchy.Name = "rbLeftHierarchy";
			this.rbLeftHierarchy.Size = new System.Drawing.Size(105, 17);
			this.rbLeftHierarchy.TabIndex = 5;
			this.rbLeftHierarchy.Text = "Hierarchical drop";
			this.rbLeftHierarchy.UseVisualStyleBackColor = true;
			this.rbLeftHierarchy.CheckedChanged += new System.EventHandler(this.rbLeftGrid_ModeChanged);
			// 
			// rbLeftFlat
			// 
			this.rbLeftFlat.AutoSize = true;
			this.rbLeftFlat.Location = new System.Drawing.Point(147, 6);
			this.rbLeftFlat.Name = "rbLeftFlat";
			this.rbLeftFlat.Size = new System.Drawing.Size(66, 17);
			this.rbLeftFlat.TabIndex = 4;
			this.rbLeftFlat.Text = "Flat drop";
			this.rbLeftFlat.UseVisualStyleBackColor = true;
			this.rbLeftFlat.CheckedChanged += new System.EventHandler(this.rbLeftGrid_ModeChanged);
			// 
			// cbLeftImport
			// 
			this.cbLeftImport.AutoSize = true;
			this.cbLeftImport.Checked = true;
			this.cbLeftImport.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbLeftImport.Location = new System.Drawing.Point(7, 57);
			this.cbLeftImport.Name = "cbLeftImport";
			this.cbLeftImport.Size = new System.Drawing.Size(107, 17);
			this.cbLeftImport.TabIndex = 3;
			this.cbLeftImport.Text = "Import from Excel";
			this.cbLeftImport.UseVisualStyleBackColor = true;
			// 
			// cbLeftExport
			// 
			this.cbLeftExport.AutoSize = true;
			this.cbLeftExport.Checked = true;
			this.cbLeftExport.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbLeftExport.Location = new System.Drawing.Point(7, 40);
			this.cbLeftExport.Name = "cbLeftExport";
			this.cbLeftExport.Size = new System.Drawing.Size(97, 17);
			this.cbLeftExport.TabIndex = 2;
			this.cbLeftExport.Text = "Export to Excel";
			this.cbLeftExport.UseVisualStyleBackColor = true;
			// 
			// cbLeftDrop
			// 
			this.cbLeftDrop.AutoSize = true;
			this.cbLeftDrop.Checked = true;
			this.cbLeftDrop.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbLeftDrop.Location = new System.Drawing.Point(7, 23);
			this.cbLeftDrop.Name = "cbLeftDrop";
			this.cbLeftDrop.Size = new System.Drawing.Size(85, 17);
			this.cbLeftDrop.TabIndex = 1;
			this.cbLeftDrop.Text = "Enable Drop";
			this.cbLeftDrop.UseVisualStyleBackColor = true;
			this.cbLeftDrop.CheckedChanged += new System.EventHandler(this.cbLeftDrop_CheckedChanged);
			// 
			// cbLeftDrag
			// 
			this.cbLeftDrag.AutoSize = true;
			this.cbLeftDrag.Checked = true;
			this.cbLeftDrag.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbLeftDrag.Location = new System.Drawing.Point(7, 6);
			this.cbLeftDrag.Name = "cbLeftDrag";
			this.cbLeftDrag.Size = new System.Drawing.Size(85, 17);
			this.cbLeftDrag.TabIndex = 0;
			this.cbLeftDrag.Text = "Enable Drag";
			this.cbLeftDrag.UseVisualStyleBackColor = true;
			this.cbLeftDrag.CheckedChanged += new System.EventHandler(this.cbLeftDrag_CheckedChanged);
			// 
			// grid2
			// 
			this.grid2.AllowDrop = true;
			this.grid2.DataConnection.AllowEdit = false;
			this.grid2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grid2.DragAndDrop.Enabled = true;
			this.grid2.FocusSettings.Color = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
			grid2Column1_.Id = "Value1";
			grid2Column1_.Name = "Value 1";
			grid2Column1_.Width = 60;
			grid2Column2_.Appearance.CellTextAlignment = new System.Nullable<System.Drawing.ContentAlignment>(System.Drawing.ContentAlignment.MiddleRight);
			grid2Column2_.Id = "Value2";
			grid2Column2_.Name = "Value 2";
			grid2Column2_.Width = 60;
			grid2Column3_.Appearance.CellTextAlignment = new System.Nullable<System.Drawing.ContentAlignment>(System.Drawing.ContentAlignment.MiddleRight);
			grid2Column3_.Id = "Value3";
			grid2Column3_.Name = "Value 3";
			grid2Column3_.Width = 60;
			header2.Columns.Add(grid2Column1_);
			header2.Columns.Add(grid2Column2_);
			header2.Columns.Add(grid2Column3_);
			column11.Id = "Value1";
			column11.Name = "Value 1";
			column11.Width = 60;
			column12.Appearance.CellTextAlignment = new System.Nullable<System.Drawing.ContentAlignment>(System.Drawing.ContentAlignment.MiddleRight);
			column12.Id = "Value2";
			column12.Name = "Value 2";
			column12.Width = 60;
			column13.Appearance.CellTextAlignment = new System.Nullable<System.Drawing.ContentAlignment>(System.Drawing.ContentAlignment.MiddleRight);
			column13.Id = "Value3";
			column13.Name = "Value 3";
			column13.Width = 60;
			header4.Columns.Add(column11);
			header4.Columns.Add(column12);
			header4.Columns.Add(column13);
			this.grid2.Headers.Add(header2);
			this.grid2.Headers.Add(header4);
			this.grid2.Location = new System.Drawing.Point(0, 86);
			this.grid2.Name = "grid2";
			this.grid2.RowSelector.Visible = true;
			this.grid2.Selection.Color = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
			this.grid2.Size = new System.Drawing.Size(332, 303);
			this.grid2.TabIndex = 1;
			this.grid2.Text = "grid2";
			this.grid2.Theme = Cysavan.Net.Theming.Theme.Default;
			this.grid2.DragDropContent += new System.EventHandler<Ui.DragDropContentEventArgs>(this.grid_DragDropContent);
			this.grid2.DragOverContent += new System.EventHandler<Ui.DragContentEventArgs>(this.grid_DragOverContent);
			this.grid2.DragBegin += new System.EventHandler<Ui.DragContentBeginEventArgs>(this.grid_DragBegin);
			// 
			// pnlRight
			// 
			this.pnlRight.Controls.Add(this.rbRightFlatAndHierarchy);
			this.pnlRight.Controls.Add(this.rbRightHierarchy);
			this.pnlRight.Controls.Add(this.rbRightFlat);
			this.pnlRight.Controls.Add(this.cbRightImport);
			this.pnlRight.Controls.Add(this.cbRightExport);
			this.pnlRight.Controls.Add(this.cbRightDrop);
			this.pnlRight.Controls.Add(this.cbRightDrag);
			this.pnlRight.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlRight.Location = new System.Drawing.Point(0, 0);
			this.pnlRight.Name = "pnlRight";
			this.pnlRight.Size = new System.Drawing.Size(332, 86);
			this.pnlRight.TabIndex = 0;
			// 
			// rbRightFlatAndHierarchy
			// 
			this.rbRightFlatAndHierarchy.AutoSize = true;
			this.rbRightFlatAndHierarchy.Checked = true;
			this.rbRightFlatAndHierarchy.Location = new System.Drawing.Point(147, 40);
			this.rbRightFlatAndHierarchy.Name = "rbRightFlatAndHierarchy";
			this.rbRightFlatAndHierarchy.Size = new System.Drawing.Size(120, 17);
			this.rbRightFlatAndHierarchy.TabIndex = 13;
			this.rbRightFlatAndHierarchy.TabStop = true;
			this.rbRightFlatAndHierarchy.Text = "Flat and hierarchical";
			this.rbRightFlatAndHierarchy.UseVisualStyleBackColor = true;
			this.rbRightFlatAndHierarchy.CheckedChanged += new System.EventHandler(this.rbRightGrid_ModeChanged);
			// 
			// rbRightHierarchy
			// 
			this.rbRightHierarchy.AutoSize = true;
			this.rbRightHierarchy.Location = new System.Drawing.Point(147, 23);
			this.rbRightHierarchy.Name = "rbRightHierarchy";
			this.rbRightHierarchy.Size = new System.Drawing.Size(105, 17);
			this.rbRightHierarchy.TabIndex = 12;
			this.rbRightHierarchy.Text = "Hierarchical drop";
			this.rbRightHierarchy.UseVisualStyleBackColor = true;
			this.rbRightHierarchy.CheckedChanged += new System.EventHandler(this.rbRightGrid_ModeChanged);
			// 
			// rbRightFlat
			// 
			this.rbRightFlat.AutoSize = true;
			this.rbRightFlat.Location = new System.Drawing.Point(147, 6);
			this.rbRightFlat.Name = "rbRightFlat";
			this.rbRightFlat.Size = new System.Drawing.Size(66, 17);
			this.rbRightFlat.TabIndex = 11;
			this.rbRightFlat.Text = "Flat drop";
			this.rbRightFlat.UseVisualStyleBackColor = true;
			this.rbRightFlat.CheckedChanged += new System.EventHandler(this.rbRightGrid_ModeChanged);
			// 
			// cbRightImport
			// 
			this.cbRightImport.AutoSize = true;
			this.cbRightImport.Checked = true;
			this.cbRightImport.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbRightImport.Location = new System.Drawing.Point(7, 57);
			this.cbRightImport.Name = "cbRightImport";
			this.cbRightImport.Size = new System.Drawing.Size(107, 17);
			this.cbRightImport.TabIndex = 10;
			this.cbRightImport.Text = "Import from Excel";
			this.cbRightImport.UseVisualStyleBackColor = true;
			// 
			// cbRightExport
			// 
			this.cbRightExport.AutoSize = true;
			this.cbRightExport.Checked = true;
			this.cbRightExport.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbRightExport.Location = new System.Drawing.Point(7, 40);
			this.cbRightExport.Name = "cbRightExport";
			this.cbRightExport.Size = new System.Drawing.Size(97, 17);
			this.cbRightExport.TabIndex = 9;
			this.cbRightExport.Text = "Export to Excel";
			this.cbRightExport.UseVisualStyleBackColor = true;
			// 
			// cbRightDrop
			// 
			this.cbRightDrop.AutoSize = true;
			this.cbRightDrop.Checked = true;
			this.cbRightDrop.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbRightDrop.Location = new System.Drawing.Point(7, 23);
			this.cbRightDrop.Name = "cbRightDrop";
			this.cbRightDrop.Size = new System.Drawing.Size(85, 17);
			this.cbRightDrop.TabIndex = 8;
			this.cbRightDrop.Text = "Enable Drop";
			this.cbRightDrop.UseVisualStyleBackColor = true;
			this.cbRightDrop.CheckedChanged += new System.EventHandler(this.cbRightDrop_CheckedChanged);
			// 
			// cbRightDrag
			// 
			this.cbRightDrag.AutoSize = true;
			this.cbRightDrag.Checked = true;
			this.cbRightDrag.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbRightDrag.Location = new System.Drawing.Point(7, 6);
			this.cbRightDrag.Name = "cbRightDrag";
			this.cbRightDrag.Size = new System.Drawing.Size(85, 17);
			this.cbRightDrag.TabIndex = 7;
			this.cbRightDrag.Text = "Enable Drag";
			this.cbRightDrag.UseVisualStyleBackColor = true;
			this.cbRightDrag.CheckedChanged += new System.EventHandler(this.cbRightDrag_CheckedChanged);
			// 
			// pnlTop
			// 
			this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlTop.HelpFile = "Features/DragAndDrop/index.html";
			this.pnlTop.HelpTitle = "Drag and drop";
			this.pnlTop.Location = new System.Drawing.Point(0, 0);
			this.pnlTop.Name = "pnlTop";
			this.pnlTop.Size = new System.Drawing.Size(620, 53);
			this.pnlTop.TabIndex = 0;
			this.pnlTop.Text = resources.GetString("pnlTop.Text");
			// 
			// DragAndDropForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.pnlTop);
			this.Name = "DragAndDropForm";
			this.Size = new System.Drawing.Size(620, 442);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.grid1)).EndInit();
			this.pnlLeft.ResumeLayout(false);
			this.pnlLeft.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.grid2)).EndInit();
			this.pnlRight.ResumeLayout(false);
			this.pnlRight.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		private Demo.Internal.ExampleDescription pnlTop;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private Demo.Internal.StaticEdgePanel pnlLeft;
		private Demo.Internal.StaticEdgePanel pnlRight;
		private Ui.Grid grid1;
		private Ui.Grid grid2;
		private System.Windows.Forms.RadioButton rbLeftFlatAndHierarchy;
		private System.Windows.Forms.RadioButton rbLeftHierarchy;
		private System.Windows.Forms.RadioButton rbLeftFlat;
		private System.Windows.Forms.CheckBox cbLeftImport;
		private System.Windows.Forms.CheckBox cbLeftExport;
		private System.Windows.Forms.CheckBox cbLeftDrop;
		private System.Windows.Forms.CheckBox cbLeftDrag;
		private System.Windows.Forms.RadioButton rbRightFlatAndHierarchy;
		private System.Windows.Forms.RadioButton rbRightHierarchy;
		private System.Windows.Forms.RadioButton rbRightFlat;
		private System.Windows.Forms.CheckBox cbRightImport;
		private System.Windows.Forms.CheckBox cbRightExport;
		private System.Windows.Forms.CheckBox cbRightDrop;
		private System.Windows.Forms.CheckBox cbRightDrag;
	}
}
