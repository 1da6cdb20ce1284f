using System.ComponentModel;

namespace Cysavan.Net.Demo.Internal {
		using Cysavan.Net.Ui;

public partial class ExamplesList {

	private IContainer components;private Grid grid;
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
		this.grid = new Cysavan.Net.Ui.Grid();
		this.SuspendLayout();
		// 
		// grid
		// 
		this.grid.BackColor = System.Drawing.SystemColors.Window;
		this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
		this.grid.Location = new System.Drawing.Point(0, 0);
		this.grid.Name = "grid";
		this.grid.Size = new System.Drawing.Size(287, 261);
		this.grid.TabIndex = 2;
		this.grid.Text = "grid1";
		// 
		// ExamplesList
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.BackColor = System.Drawing.SystemColors.ControlDark;
		this.Controls.Add(this.grid);
		this.Name = "ExamplesList";
		this.Size = new System.Drawing.Size(287, 261);
		this.ResumeLayout(false);
	}
	#endregion
}
}
