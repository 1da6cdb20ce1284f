namespace Cysavan.Net.Demo.Examples.Features.StandardEditors {
	using System.ComponentModel;
using Cysavan.Net.Editors;
using Cysavan.Net.Ui;

public partial class StandardEditorsDemoForm {

	private IContainer components;private Grid grid;
	private System.Windows.Forms.CheckBox cbHotFrame;
	private ColorButton btnHotFrameColor;
	private System.Windows.Forms.CheckBox cbEnabled;
	private System.Windows.Forms.CheckBox cbShowDropButtons;
	private System.Windows.Forms.CheckBox cbTextEditor;
	private System.Windows.Forms.CheckBox cbAdjust;
	protected override void Dispose(bool disposing) {
		if (disposing && components != null) {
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
		Header header1 = new Header();
		Column column1 = new Column();
		Column column2 = new Column();
		Column column3 = new Column();
		Column column4 = new Column();
		Column column5 = new Column();
		Column column6 = new Column();
		Column column7 = new Column();
		this.cbTextEditor = new System.Windows.Forms.CheckBox();
		this.cbAdjust = new System.Windows.Forms.CheckBox();
		this.cbShowDropButtons = new System.Windows.Forms.CheckBox();
		this.cbEnabled = new System.Windows.Forms.CheckBox();
		this.btnHotFrameColor = new Cysavan.Net.Ui.ColorButton();
		this.cbHotFrame = new System.Windows.Forms.CheckBox();
		this.grid = new Cysavan.Net.Ui.Grid();
		System.Windows.Forms.Panel panel1 = new System.Windows.Forms.Panel();
		panel1.SuspendLayout();
		this.SuspendLayout();
		// 
		// panel1
		// 
		panel1.Controls.Add(this.cbTextEditor);
		panel1.Controls.Add(this.cbAdjust);
		panel1.Controls.Add(this.cbShowDropButtons);
		panel1.Controls.Add(this.cbEnabled);
		panel1.Controls.Add(this.btnHotFrameColor);
		panel1.Controls.Add(this.cbHotFrame);
		panel1.Dock = System.Windows.Forms.DockStyle.Top;
		panel1.Location = new System.Drawing.Point(0, 0);
		panel1.Name = "panel1";
		panel1.Size = new System.Drawing.Size(599, 53);
		panel1.TabIndex = 0;
		// 
		// cbTextEditor
		// 
		this.cbTextEditor.AutoSize = true;
		this.cbTextEditor.Location = new System.Drawing.Point(350, 7);
		this.cbTextEditor.Name = "cbTextEditor";
		this.cbTextEditor.Size = new System.Drawing.Size(158, 17);
		this.cbTextEditor.TabIndex = 16;
		this.cbTextEditor.Text = "Text editor when drop down";
		this.cbTextEditor.UseVisualStyleBackColor = true;
		this.cbTextEditor.CheckedChanged += new System.EventHandler(this.OnTextEditorChanged);
		// 
		// cbAdjust
		// 
		this.cbAdjust.AutoSize = true;
		this.cbAdjust.Location = new System.Drawing.Point(196, 27);
		this.cbAdjust.Name = "cbAdjust";
		this.cbAdjust.Size = new System.Drawing.Size(99, 17);
		this.cbAdjust.TabIndex = 15;
		this.cbAdjust.Text = "Adjust after edit";
		this.cbAdjust.UseVisualStyleBackColor = true;
		this.cbAdjust.CheckedChanged += new System.EventHandler(this.OnAdjustChanged);
		// 
		// cbShowDropButtons
		// 
		this.cbShowDropButtons.AutoSize = true;
		this.cbShowDropButtons.Location = new System.Drawing.Point(196, 7);
		this.cbShowDropButtons.Name = "cbShowDropButtons";
		this.cbShowDropButtons.Size = new System.Drawing.Size(115, 17);
		this.cbShowDropButtons.TabIndex = 14;
		this.cbShowDropButtons.Text = "Show drop buttons";
		this.cbShowDropButtons.UseVisualStyleBackColor = true;
		this.cbShowDropButtons.CheckedChanged += new System.EventHandler(this.OnShowDropButtonsChanged);
		// 
		// cbEnabled
		// 
		this.cbEnabled.AutoSize = true;
		this.cbEnabled.Location = new System.Drawing.Point(12, 7);
		this.cbEnabled.Name = "cbEnabled";
		this.cbEnabled.Size = new System.Drawing.Size(119, 17);
		this.cbEnabled.TabIndex = 13;
		this.cbEnabled.Text = "Enable edit in place";
		this.cbEnabled.UseVisualStyleBackColor = true;
		this.cbEnabled.CheckedChanged += new System.EventHandler(this.OnEnabledChanged);
		// 
		// btnHotFrameColor
		// 
		this.btnHotFrameColor.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedInner;
        this.btnHotFrameColor.Color = System.Drawing.Color.Empty;
		this.btnHotFrameColor.FlatAppearance.BorderSize = 0;
		this.btnHotFrameColor.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
		this.btnHotFrameColor.Location = new System.Drawing.Point(90, 27);
		this.btnHotFrameColor.Name = "btnHotFrameColor";
		this.btnHotFrameColor.Size = new System.Drawing.Size(72, 18);
		this.btnHotFrameColor.TabIndex = 12;
		this.btnHotFrameColor.UseVisualStyleBackColor = false;
		this.btnHotFrameColor.ColorChanged += new System.EventHandler<System.EventArgs>(this.OnHotFrameColorChanged);
		// 
		// cbHotFrame
		// 
		this.cbHotFrame.AutoSize = true;
		this.cbHotFrame.Location = new System.Drawing.Point(12, 27);
		this.cbHotFrame.Name = "cbHotFrame";
		this.cbHotFrame.Size = new System.Drawing.Size(72, 17);
		this.cbHotFrame.TabIndex = 0;
		this.cbHotFrame.Text = "Hot frame";
		this.cbHotFrame.UseVisualStyleBackColor = true;
		this.cbHotFrame.CheckedChanged += new System.EventHandler(this.OnHotFrameEnabled);
		// 
		// grid
		// 
		this.grid.BackColor = System.Drawing.SystemColors.Window;
		this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
		column1.Editable = true;
		column1.Id = "Id1";
		column1.Name = "Check boxes";
		column1.Width = 70;
		column2.Editable = true;
		column2.Id = "Id2";
		column2.Name = "Boolean";
		column2.Width = 55;
		column3.Editable = true;
		column3.Id = "Id3";
		column3.Name = "Alignment";
		column3.Width = 75;
		column4.Editable = true;
		column4.Id = "Id4";
		column4.Name = "Integer";
		column4.Width = 65;
		column5.Editable = true;
		column5.Id = "Id5";
		column5.Name = "Color";
		column5.Width = 100;
		column6.Editable = true;
		column6.Id = "Id6";
		column6.Name = "Font";
		column6.Width = 150;
		column7.Editable = true;
		column7.Id = "Id7";
		column7.Name = "Date";
		column7.Width = 70;
		header1.Columns.Add(column1);
		header1.Columns.Add(column2);
		header1.Columns.Add(column3);
		header1.Columns.Add(column4);
		header1.Columns.Add(column5);
		header1.Columns.Add(column6);
		header1.Columns.Add(column7);
		this.grid.Headers.Add(header1);
		this.grid.Hierarchy.ButtonBehaviour = ExpansionButtonBehaviour.HideAlways;
		this.grid.Location = new System.Drawing.Point(0, 53);
		this.grid.Name = "grid";
		this.grid.RowSelector.Visible = true;
		this.grid.Size = new System.Drawing.Size(599, 281);
		this.grid.TabIndex = 3;
		// 
		// StandardEditorsDemoForm
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.grid);
		this.Controls.Add(panel1);
		this.Name = "StandardEditorsDemoForm";
		this.Size = new System.Drawing.Size(599, 334);
		panel1.ResumeLayout(false);
		panel1.PerformLayout();
		this.ResumeLayout(false);
	}
	#endregion
}
}
