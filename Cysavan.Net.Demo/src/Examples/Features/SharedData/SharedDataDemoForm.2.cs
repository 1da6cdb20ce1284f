/*
 * Shows one list of eight data objects in two grids at once: grid1 binds the list as its data
 * source, while grid2 places the same instances under two root rows. The constructor builds the
 * controls, attaches per-column editors and formats, fills both grids and then expands grid2's
 * roots. grid1 draws images on its group rows through OnPaintGroupRow.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Cysavan.Net.Demo.Internal;
using Cysavan.Net.Demo.Properties;
using Cysavan.Net.Editors;
using Cysavan.Net.Formats;
using Cysavan.Net.Ui;

#endregion

namespace Cysavan.Net.Demo.Examples.Features.SharedData {
//! [SAMPLE-UI]
/// <summary> This demonstration shows how shared data can be used in different grids. </summary>
/// <remarks> 
/// As changes within a shared dataset affects all grids using that memory, it is possible to use different 
/// configurations in each grid to give for example an overview, a separated full detailed list 
/// or a summary grid to the user, all displaying the same information. Additionally a grid can 
/// contain only a selection of the complete available shared item list. 
/// Another usage is to enlarge a fractured grid by a second one with shared data.
/// </remarks>
[Example("Shared data", "Features")]
public class SharedDataDemoForm : UserControl {
	private SplitContainer splitContainer1;
	private Grid grid1;
	private Grid grid2;
	private ExampleDescription pnlTop;
	private IContainer components = null;

	public SharedDataDemoForm() {
		InitializeComponent();

		// Columns are looked up by Id, so these strings must match the Ids set in
		// InitializeComponent.
		grid1.Headers[0]["IntValue3"].Editor = new BulletComboEditor();
		grid1.Headers[0]["IntValue3"].Format = (IFormat) new BulletFormat();
		grid1.Headers[0]["BoolValue"].Editor = new CheckBoxEditor();
		grid1.Headers[0]["IntValue4"].Editor = new UpDownNumericEditor();

		// Index 1 is grid2's second header, which holds the item columns; index 0 is the hidden
		// header with only the Name column used by root rows.
		grid2.Headers[1]["IntValue1"].Editor = new TrackBarEditor(0, 99);
		grid2.Headers[1]["IntValue2"].Format = (IFormat) new HexFormat(true, true);
		grid2.Headers[1]["IntValue3"].Editor = new BulletEditor();
		grid2.Headers[1]["BoolValue"].Editor = new IconBoolEditor();
		grid2.Headers[1]["IntValue4"].Editor = new UpDownNumericEditor();

		PopulateGrids();
		// Must follow PopulateGrids, which creates the root rows.
		grid2.Rows.ExpandAll();
	}

	private void PopulateGrids() {
		var rnd = new Random();
		var items = new List<DataObject>();

		// create shared items
		for (var i = 0; i < 8; i++) {
			items.Add(new DataObject("Id" + i, rnd));
		}

		// add shared items to grid1
		grid1.DataSource = items;

		// create 2 root groups in grid2 and add items
		Row rootitem1 = grid2.Rows.Add(new RootDataObject("Node 0: To expand the node double click on the row."));
		Row rootitem2 = grid2.Rows.Add(new RootDataObject("Node 1: To expand the node double click on the row."));

		// Items 0 to 3 go under the first root, and 4 up to items.Count - 1 (7) under the second,
		// giving four each.
		for (var i = 0; i < 4; i++) {
			rootitem1.Add(items[i]);
		}

		for (var i = 4; i < items.Count; i++) {
			rootitem2.Add(items[i]);
		}
	}

	//! [SAMPLE-PaintGroupRow]
	private void OnPaintGroupRow(object sender, PaintGroupRowEventArgs e) {
		if (e.Column != null) {
			if (e.Column.Id == "IntValue3") {
				// Only values 0 to 4 have an image; any other value leaves e.Image unchanged.
				switch ((int) e.Value) {
				case 0:
					e.Image = Resources.bullet_ball_glass_grey;
					break;
				case 1:
					e.Image = Resources.bullet_ball_glass_green;
					break;
				case 2:
					e.Image = Resources.bullet_ball_glass_blue;
					break;
				case 3:
					e.Image = Resources.bullet_ball_glass_yellow;
					break;
				case 4:
					e.Image = Resources.bullet_ball_glass_red;
					break;
				}
			} else if (e.Column.Id == "BoolValue") {
				// Equals compares the boxed value with true, so false or null gets the fatal
				// image.
				e.Image = Equals(e.Value, true)
					          ? Resources.check
					          : Resources.fatal;
			}
		}
	}
	//! [SAMPLE-PaintGroupRow]

	protected override void Dispose(bool disposing) {
		if (disposing && components != null) {
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent() {
		Cysavan.Net.Ui.Header header1 = new Cysavan.Net.Ui.Header();
		Cysavan.Net.Ui.Column column1 = new Cysavan.Net.Ui.Column();
		Cysavan.Net.Ui.Column column2 = new Cysavan.Net.Ui.Column();
		Cysavan.Net.Ui.Column column3 = new Cysavan.Net.Ui.Column();
		Cysavan.Net.Ui.Column column4 = new Cysavan.Net.Ui.Column();
		Cysavan.Net.Ui.Column column5 = new Cysavan.Net.Ui.Column();
		Cysavan.Net.Ui.Column column6 = new Cysavan.Net.Ui.Column();
		Cysavan.Net.Ui.Header header2 = new Cysavan.Net.Ui.Header();
		Cysavan.Net.Ui.Column column7 = new Cysavan.Net.Ui.Column();
		Cysavan.Net.Ui.Header header3 = new Cysavan.Net.Ui.Header();
		Cysavan.Net.Ui.Column column8 = new Cysavan.Net.Ui.Column();
		Cysavan.Net.Ui.Column column9 = new Cysavan.Net.Ui.Column();
		Cysavan.Net.Ui.Column column10 = new Cysavan.Net.Ui.Column();
		Cysavan.Net.Ui.Column column11 = new Cysavan.Net.Ui.Column();
		Cysavan.Net.Ui.Column column12 = new Cysavan.Net.Ui.Column();
		Cysavan.Net.Ui.Column column13 = new Cysavan.Net.Ui.Column();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SharedDataDemoForm));
		this.splitContainer1 = new System.Windows.Forms.SplitContainer();
		this.grid1 = new Cysavan.Net.Ui.Grid();
		this.grid2 = new Cysavan.Net.Ui.Grid();
		this.pnlTop = new Cysavan.Net.Demo.Internal.ExampleDescription();
		this.splitContainer1.Panel1.SuspendLayout();
		this.splitContainer1.Panel2.SuspendLayout();
		this.splitContainer1.SuspendLayout();
		((System.ComponentModel.ISupportInitialize) (this.grid1)).BeginInit();
		((System.ComponentModel.ISupportInitialize) (this.grid2)).BeginInit();
		this.SuspendLayout();
		// 
		// splitContainer1
		// 
		this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
		this.splitContainer1.Location = new System.Drawing.Point(0, 53);
		this.splitContainer1.Name = "splitContainer1";
		this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
		// 
		// splitContainer1.Panel1
		// 
		this.splitContainer1.Panel1.Controls.Add(this.grid1);
		// 
		// splitContainer1.Panel2
		// 
		this.splitContainer1.Panel2.Controls.Add(this.grid2);
		this.splitContainer1.Size = new System.Drawing.Size(715, 333);
		this.splitContainer1.SplitterDistance = 137;
		this.splitContainer1.TabIndex = 3;
		// 
		// grid1
		// 
		this.grid1.BackColor = System.Drawing.Color.White;
		this.grid1.Dock = System.Windows.Forms.DockStyle.Fill;
		this.grid1.FocusSettings.Color = System.Drawing.Color.FromArgb(10, 51, 153, 255);
		header1.Appearance.ColumnPanel = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(211, 233, 254), true, System.Drawing.Color.FromArgb(170, 211, 253), Cysavan.Net.Ui.GradientDirection.Vertical);
		header1.Appearance.EvenRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.AliceBlue, true, System.Drawing.Color.FromArgb(214, 234, 254), Cysavan.Net.Ui.GradientDirection.Vertical);
		header1.Appearance.GroupPanel = new Cysavan.Net.Ui.Appearance(System.Drawing.SystemColors.ControlText, System.Drawing.Color.FromArgb(211, 233, 254), true, System.Drawing.Color.FromArgb(170, 211, 254), Cysavan.Net.Ui.GradientDirection.Vertical);
		header1.Appearance.OddRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.AliceBlue, true, System.Drawing.Color.FromArgb(214, 234, 254), Cysavan.Net.Ui.GradientDirection.Vertical);
		column1.Id = "Id";
		column1.Name = "Id";
		column1.Width = 60;
		column2.Editable = true;
		column2.Id = "BoolValue";
		column2.Name = "Bool";
		column2.Width = 89;
		column3.Appearance.CaptionTextAlignment = System.Drawing.ContentAlignment.MiddleRight;
		column3.Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleRight;
		column3.Editable = true;
		column3.Id = "IntValue1";
		column3.Name = "TrackBar";
		column3.Width = 60;
		column4.Appearance.CaptionTextAlignment = System.Drawing.ContentAlignment.MiddleRight;
		column4.Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleRight;
		column4.Editable = true;
		column4.Id = "IntValue2";
		column4.Name = "Integer";
		column4.Width = 80;
		column5.Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
		column5.Editable = true;
		column5.Id = "IntValue3";
		column5.Name = "Bullets";
		column5.Width = 89;
		column6.Appearance.CaptionTextAlignment = System.Drawing.ContentAlignment.MiddleRight;
		column6.Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleRight;
		column6.Editable = true;
		column6.Id = "IntValue4";
		column6.Name = "UpDown";
		column6.Width = 89;
		header1.Columns.Add(column1);
		header1.Columns.Add(column2);
		header1.Columns.Add(column3);
		header1.Columns.Add(column4);
		header1.Columns.Add(column5);
		header1.Columns.Add(column6);
		header1.GroupingEnabled = true;
		this.grid1.Headers.Add(header1);
		this.grid1.Hierarchy.ButtonBehaviour = Cysavan.Net.Ui.ExpansionButtonBehaviour.ShowAlways;
		this.grid1.Highlighting.Interval = System.TimeSpan.Parse("00:00:01");
		this.grid1.Location = new System.Drawing.Point(0, 0);
		this.grid1.Name = "grid1";
		this.grid1.Selection.Color = System.Drawing.Color.FromArgb(80, 51, 153, 255);
		this.grid1.Size = new System.Drawing.Size(715, 137);
		this.grid1.TabIndex = 3;
		this.grid1.Theme = Cysavan.Net.Theming.Theme.BluesAndYellows;
		this.grid1.PaintGroupRow += new System.EventHandler<Cysavan.Net.Ui.PaintGroupRowEventArgs>(this.OnPaintGroupRow);
		// 
		// grid2
		// 
		this.grid2.BackColor = System.Drawing.Color.White;
		this.grid2.Dock = System.Windows.Forms.DockStyle.Fill;
		this.grid2.FocusSettings.Color = System.Drawing.Color.FromArgb(10, 51, 153, 255);
		header2.Appearance.OddRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.White);
		header2.Appearance.RowFont = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
		column7.Id = "Name";
		column7.Name = "Name";
		column7.Width = 360;
		header2.Columns.Add(column7);
		header2.Visible = false;
		header3.Appearance.ColumnPanel = new Cysavan.Net.Ui.Appearance(System.Drawing.SystemColors.ControlText, System.Drawing.Color.FromArgb(248, 203, 120), true, System.Drawing.Color.FromArgb(245, 186, 75), Cysavan.Net.Ui.GradientDirection.Vertical);
		header3.Appearance.EvenRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(253, 241, 219), true, System.Drawing.Color.FromArgb(250, 240, 209), Cysavan.Net.Ui.GradientDirection.Vertical);
		header3.Appearance.OddRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(251, 227, 183), true, System.Drawing.Color.FromArgb(249, 210, 138), Cysavan.Net.Ui.GradientDirection.Vertical);
		column8.Id = "Id";
		column8.Name = "Id";
		column8.Width = 60;
		column9.Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
		column9.Editable = true;
		column9.Id = "BoolValue";
		column9.Name = "Bool";
		column9.Width = 93;
		column10.Editable = true;
		column10.Id = "IntValue1";
		column10.Name = "TrackBar";
		column10.Width = 120;
		column11.Editable = true;
		column11.Id = "IntValue2";
		column11.Name = "Integer";
		column11.Width = 89;
		column12.Editable = true;
		column12.Id = "IntValue3";
		column12.Name = "Bullets";
		column12.Width = 93;
		column13.Appearance.CaptionTextAlignment = System.Drawing.ContentAlignment.MiddleRight;
		column13.Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleRight;
		column13.Editable = true;
		column13.Id = "IntValue4";
		column13.Name = "UpDown";
		column13.Width = 93;
		header3.Columns.Add(column8);
		header3.Columns.Add(column9);
		header3.Columns.Add(column10);
		header3.Columns.Add(column11);
		header3.Columns.Add(column12);
		header3.Columns.Add(column13);
		this.grid2.Headers.Add(header2);
		this.grid2.Headers.Add(header3);
		this.grid2.Highlighting.Interval = System.TimeSpan.Parse("00:00:01");
		this.grid2.Location = new System.Drawing.Point(0, 0);
		this.grid2.Name = "grid2";
		this.grid2.RowSelector.Appearance = new Cysavan.Net.Ui.Appearance(System.Drawing.SystemColors.ControlText, System.Drawing.Color.FromArgb(248, 203, 120), true, System.Drawing.Color.FromArgb(245, 186, 75), Cysavan.Net.Ui.GradientDirection.Vertical);
		this.grid2.RowSelector.Visible = true;
		this.grid2.Selection.Color = System.Drawing.Color.FromArgb(80, 51, 153, 255);
		this.grid2.Size = new System.Drawing.Size(715, 192);
		this.grid2.TabIndex = 0;
		this.grid2.Theme = Cysavan.Net.Theming.Theme.BluesAndYellows;
		// 
		// pnlTop
		// 
		this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
		this.pnlTop.HelpFile = "Features/SharedData/index.html";
		this.pnlTop.HelpTitle = "Shared data";
		this.pnlTop.Location = new System.Drawing.Point(0, 0);
		this.pnlTop.Name = "pnlTop";
		this.pnlTop.Size = new System.Drawing.Size(715, 53);
		this.pnlTop.TabIndex = 9;
		this.pnlTop.Text = resources.GetString("pnlTop.Text");
		// 
		// SharedDataDemoForm
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.splitContainer1);
		this.Controls.Add(this.pnlTop);
		this.Name = "SharedDataDemoForm";
		this.Size = new System.Drawing.Size(715, 386);
		this.splitContainer1.Panel1.ResumeLayout(false);
		this.splitContainer1.Panel2.ResumeLayout(false);
		this.splitContainer1.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize) (this.grid1)).EndInit();
		((System.ComponentModel.ISupportInitialize) (this.grid2)).EndInit();
		this.ResumeLayout(false);
	}
}
}
//! [SAMPLE-UI]
