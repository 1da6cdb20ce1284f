/*
 * Shows a two-level grid of random root and child objects, with a panel of check boxes and color
 * buttons that edit the headers, row selector and hierarchy. The constructor builds the controls,
 * fills the grid, applies the start settings and then copies those settings back into the
 * controls. That order matters because each step reads controls or headers made by the step before
 * it. After that, each control event writes one value into the grid, with Headers[0] as the root
 * level and Headers[1] as the child level.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Cysavan.Net.Ui;
using Cysavan.Net.Demo.Internal;

namespace Cysavan.Net.Demo.Examples.GridBasics.FirstLook
{
	#region class GridBasicsForm
	[Example("First look", "GridBasics", "//content/FirstLook")]
	public class GridBasicsForm : UserControl
	{
		#region Private
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Every handler below indexes Headers[0] and Headers[1], so the grid must keep at least
		/// two header levels.
		/// </summary>
		private Grid grid;
		private Panel panelControls;
		private ColorButton btnRootEvenColor;
		private ColorButton btnRootOddColor;
		private ColorButton btnChildEvenColor;
		private ColorButton btnChildOddColor;
		private ColorButton btnRootHeaderStartColor;
		private ColorButton btnRootHeaderEndColor;
		private ColorButton btnChildHeaderStartColor;
		private ColorButton btnChildHeaderEndColor;
		private CheckBox cbTopHeader;
		private CheckBox cbChildHeader;
		private CheckBox cbRowSelector;
		private GroupBox gbHeaders;
		private CheckBox cbExpansionButton;
		private CheckBox cbHierarchicalLines;
		#endregion

		public GridBasicsForm()
		{
			InitializeComponent();
			// Rows are added before InitialiseGrid indexes Headers[0] and Headers[1].
			PopulateDataObjects();
			InitialiseGrid();
			// Runs last so the controls show the values InitialiseGrid set. Setting Checked to a
			// new value raises CheckedChanged, and its handler writes that same value back into
			// the grid.
			UpdateControls();
		}

		#region Private methods
		/// <summary>
		/// Populate data objects
		/// </summary>
		private void PopulateDataObjects()
		{
			// Switched on before the first Rows.Add call.
			grid.Headers.AutoGenerate = true;
            Random random = new Random();
			for (int i = 0; i < 20; i++)
			{
                Populating.RootClass obj =
                    new Populating.RootClass(
                        random.NextDouble(),
                        random.Next(),
                        "Item " + i,
                        (random.Next() % 2 == 0) ?
                           Populating.RootClass.EnumExample.X : Populating.RootClass.EnumExample.Y);

				Row row = grid.Rows.Add(obj);
				// Expanded so the ten children of each root show from the start.
				row.Expanded = true;
				for (int k = 0; k < 10; k++)
				{
					// The date offset is 10^12 ticks, which is 100,000 seconds (about 27.8 hours),
					// times a step of 0–999. A step of 3 gives 300,000 seconds, about 83 hours
					// ahead. The duration is random.Next() ticks, so it is at most about 215
					// seconds.
					Populating.ChildClass child =
                        new Populating.ChildClass(
                            DateTime.Now + new TimeSpan(1000L*1000*1000*1000*(random.Next() % 1000)),
                            random.Next(),
                            new TimeSpan(random.Next()));
					row.Add(child);
				}
			}
            // Runs only after all 20 roots and 200 children have been added.
            grid.Headers[0].AdjustColumns(true, false);
            grid.Headers[1].AdjustColumns(true, false);
		}

		private void InitialiseGrid()
		{
			// Visibility starts from the check boxes, which the designer code leaves checked. The
			// colors are fixed here and later read back by UpdateControls.
			Header rootHeader = grid.Headers[0];
			Header childHeader = grid.Headers[1];

			// Headers
			rootHeader.Visible = cbTopHeader.Checked;
			childHeader.Visible = cbChildHeader.Checked;

			// Row selector
			grid.RowSelector.Visible = cbRowSelector.Checked;
			grid.RowSelector.Width = 40;
			grid.RowSelector.Appearance.BackColor = Color.Moccasin;
			grid.RowSelector.Appearance.GradientEndBackColor = Color.Tan;
			grid.RowSelector.Appearance.GradientEnabled = true;

			// Hierarchy
			grid.Hierarchy.EnableHierarchicalLines = false;

			// Appearance
			rootHeader.Appearance.ColumnPanel.BackColor = Color.PowderBlue;
			rootHeader.Appearance.ColumnPanel.GradientEndBackColor = Color.SteelBlue;
			rootHeader.Appearance.EvenRows.BackColor = Color.LightBlue;
			rootHeader.Appearance.OddRows.BackColor = Color.Azure;

			childHeader.Appearance.ColumnPanel.BackColor = Color.Silver;
			childHeader.Appearance.ColumnPanel.GradientEndBackColor = Color.Gray;
			childHeader.Appearance.EvenRows.BackColor = Color.Gainsboro;
			childHeader.Appearance.OddRows.BackColor = Color.WhiteSmoke;
		}

		private void UpdateControls()
		{
			Header rootHeader = grid.Headers[0];
			Header childHeader = grid.Headers[1];

			// The designer starts this box checked, but InitialiseGrid turns the lines off.
			// Unchecking it here raises its handler, which sets false again.
			cbHierarchicalLines.Checked = grid.Hierarchy.EnableHierarchicalLines;
			// Any behaviour other than HideAlways counts as showing the buttons.
			cbExpansionButton.Checked = grid.Hierarchy.ButtonBehaviour != ExpansionButtonBehaviour.HideAlways;

			btnRootEvenColor.Color = rootHeader.Appearance.EvenRows.BackColor;
			btnRootOddColor.Color = rootHeader.Appearance.OddRows.BackColor;

			btnChildEvenColor.Color = childHeader.Appearance.EvenRows.BackColor;
			btnChildOddColor.Color = childHeader.Appearance.OddRows.BackColor;

			btnRootHeaderStartColor.Color = rootHeader.Appearance.ColumnPanel.BackColor;
			btnRootHeaderEndColor.Color = rootHeader.Appearance.ColumnPanel.GradientEndBackColor;

			btnChildHeaderStartColor.Color = childHeader.Appearance.ColumnPanel.BackColor;
			btnChildHeaderEndColor.Color = childHeader.Appearance.ColumnPanel.GradientEndBackColor;
		}
		#endregion

		#region Event handling
		/// <summary>
		/// Each color handler copies one button's color into the same property UpdateControls read
		/// it from, so a button and its property stay paired.
		/// </summary>
		private void OnChildHeaderEndColor_ColorChanged(object sender, EventArgs e)
		{
			grid.Headers[1].Appearance.ColumnPanel.GradientEndBackColor = btnChildHeaderEndColor.Color;
		}

		private void OnChildHeaderStartColor_ColorChanged(object sender, EventArgs e)
		{
			grid.Headers[1].Appearance.ColumnPanel.BackColor = btnChildHeaderStartColor.Color;
		}

		private void OnRootHeaderEndColor_ColorChanged(object sender, EventArgs e)
		{
			grid.Headers[0].Appearance.ColumnPanel.GradientEndBackColor = btnRootHeaderEndColor.Color;
		}

		private void OnRootHeaderStartColor_ColorChanged(object sender, EventArgs e)
		{
			grid.Headers[0].Appearance.ColumnPanel.BackColor = btnRootHeaderStartColor.Color;
		}

		private void OnChildOddColor_ColorChanged(object sender, EventArgs e)
		{
			grid.Headers[1].Appearance.OddRows.BackColor = btnChildOddColor.Color;
		}

		private void OnChildEvenColor_ColorChanged(object sender, EventArgs e)
		{
			grid.Headers[1].Appearance.EvenRows.BackColor = btnChildEvenColor.Color;
		}

		private void OnRootOddColor_ColorChanged(object sender, EventArgs e)
		{
			grid.Headers[0].Appearance.OddRows.BackColor = btnRootOddColor.Color;
		}

		private void OnRootEvenColor_ColorChanged(object sender, EventArgs e)
		{
			grid.Headers[0].Appearance.EvenRows.BackColor = btnRootEvenColor.Color;
		}

		private void OnTopHeader_CheckedChanged(object sender, EventArgs e)
		{
			grid.Headers[0].Visible = cbTopHeader.Checked;
		}

		private void OnChildHeader_CheckedChanged(object sender, EventArgs e)
		{
			grid.Headers[1].Visible = cbChildHeader.Checked;
		}

		private void OnRowSelector_CheckedChanged(object sender, EventArgs e)
		{
			grid.RowSelector.Visible = cbRowSelector.Checked;
		}

		private void OnHierarchicalLines_CheckedChanged(object sender, EventArgs e)
		{
			grid.Hierarchy.EnableHierarchicalLines = cbHierarchicalLines.Checked;
		}

		private void OnExpansionButton_CheckedChanged(object sender, EventArgs e)
		{
			// Checking the box always sets Auto, even if the grid started with some other visible
			// behaviour.
			grid.Hierarchy.ButtonBehaviour =
				cbExpansionButton.Checked ?
					ExpansionButtonBehaviour.Auto :
					ExpansionButtonBehaviour.HideAlways;
		}
		#endregion
		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The container is disposed only on an explicit Dispose and only when it was created.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cbExpansionButton = new System.Windows.Forms.CheckBox();
			this.cbHierarchicalLines = new System.Windows.Forms.CheckBox();
			this.btnRootEvenColor = new Cysavan.Net.Ui.ColorButton();
			this.btnRootOddColor = new Cysavan.Net.Ui.ColorButton();
			this.btnChildEvenColor = new Cysavan.Net.Ui.ColorButton();
			this.btnChildOddColor = new Cysavan.Net.Ui.ColorButton();
			this.btnRootHeaderEndColor = new Cysavan.Net.Ui.ColorButton();
			this.btnRootHeaderStartColor = new Cysavan.Net.Ui.ColorButton();
			this.btnChildHeaderEndColor = new Cysavan.Net.Ui.ColorButton();
			this.btnChildHeaderStartColor = new Cysavan.Net.Ui.ColorButton();
			this.panelControls = new System.Windows.Forms.Panel();
			this.gbHeaders = new System.Windows.Forms.GroupBox();
			this.cbTopHeader = new System.Windows.Forms.CheckBox();
			this.cbChildHeader = new System.Windows.Forms.CheckBox();
			this.cbRowSelector = new System.Windows.Forms.CheckBox();
			this.grid = new Cysavan.Net.Ui.Grid();
			System.Windows.Forms.GroupBox gbHierarchy;
			System.Windows.Forms.Label lbRootEvenColor;
			System.Windows.Forms.Label lbRootOddColor;
			System.Windows.Forms.Label lbChildOddColor;
			System.Windows.Forms.Label lbChildEvenColor;
			System.Windows.Forms.Label label1;
			System.Windows.Forms.Label label2;
			System.Windows.Forms.GroupBox gbRowsColors;
			System.Windows.Forms.GroupBox gbHeaderColors;
			gbHierarchy = new System.Windows.Forms.GroupBox();
			lbRootEvenColor = new System.Windows.Forms.Label();
			lbRootOddColor = new System.Windows.Forms.Label();
			lbChildOddColor = new System.Windows.Forms.Label();
			lbChildEvenColor = new System.Windows.Forms.Label();
			label1 = new System.Windows.Forms.Label();
			label2 = new System.Windows.Forms.Label();
			gbRowsColors = new System.Windows.Forms.GroupBox();
			gbHeaderColors = new System.Windows.Forms.GroupBox();
			gbHierarchy.SuspendLayout();
			gbRowsColors.SuspendLayout();
			gbHeaderColors.SuspendLayout();
			this.panelControls.SuspendLayout();
			this.gbHeaders.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbHierarchy
			// 
			gbHierarchy.Controls.Add(this.cbExpansionButton);
			gbHierarchy.Controls.Add(this.cbHierarchicalLines);
			gbHierarchy.Location = new System.Drawing.Point(146, -1);
			gbHierarchy.Name = "gbHierarchy";
			gbHierarchy.Size = new System.Drawing.Size(126, 89);
			gbHierarchy.TabIndex = 10;
			gbHierarchy.TabStop = false;
			gbHierarchy.Text = "Hierarchy";
			// 
			// cbExpansionButton
			// 
			this.cbExpansionButton.AutoSize = true;
			this.cbExpansionButton.Checked = true;
			this.cbExpansionButton.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbExpansionButton.Location = new System.Drawing.Point(6, 35);
			this.cbExpansionButton.Name = "cbExpansionButton";
			this.cbExpansionButton.Size = new System.Drawing.Size(113, 17);
			this.cbExpansionButton.TabIndex = 10;
			this.cbExpansionButton.Text = "Expansion buttons";
			this.cbExpansionButton.UseVisualStyleBackColor = true;
			this.cbExpansionButton.CheckedChanged += new System.EventHandler(this.OnExpansionButton_CheckedChanged);
			// 
			// cbHierarchicalLines
			// 
			this.cbHierarchicalLines.AutoSize = true;
			this.cbHierarchicalLines.Checked = true;
			this.cbHierarchicalLines.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbHierarchicalLines.Location = new System.Drawing.Point(6, 18);
			this.cbHierarchicalLines.Name = "cbHierarchicalLines";
			this.cbHierarchicalLines.Size = new System.Drawing.Size(106, 17);
			this.cbHierarchicalLines.TabIndex = 9;
			this.cbHierarchicalLines.Text = "Hierarchical lines";
			this.cbHierarchicalLines.UseVisualStyleBackColor = true;
			this.cbHierarchicalLines.CheckedChanged += new System.EventHandler(this.OnHierarchicalLines_CheckedChanged);
			// 
			// lbRootEvenColor
			// 
			lbRootEvenColor.AutoSize = true;
			lbRootEvenColor.Location = new System.Drawing.Point(6, 19);
			lbRootEvenColor.Name = "lbRootEvenColor";
			lbRootEvenColor.Size = new System.Drawing.Size(83, 13);
			lbRootEvenColor.TabIndex = 12;
			lbRootEvenColor.Text = "Root even color";
			// 
			// lbRootOddColor
			// 
			lbRootOddColor.AutoSize = true;
			lbRootOddColor.Location = new System.Drawing.Point(6, 36);
			lbRootOddColor.Name = "lbRootOddColor";
			lbRootOddColor.Size = new System.Drawing.Size(77, 13);
			lbRootOddColor.TabIndex = 14;
			lbRootOddColor.Text = "Root odd color";
			// 
			// lbChildOddColor
			// 
			lbChildOddColor.AutoSize = true;
			lbChildOddColor.Location = new System.Drawing.Point(6, 70);
			lbChildOddColor.Name = "lbChildOddColor";
			lbChildOddColor.Size = new System.Drawing.Size(77, 13);
			lbChildOddColor.TabIndex = 18;
			lbChildOddColor.Text = "Child odd color";
			// 
			// lbChildEvenColor
			// 
			lbChildEvenColor.AutoSize = true;
			lbChildEvenColor.Location = new System.Drawing.Point(6, 53);
			lbChildEvenColor.Name = "lbChildEvenColor";
			lbChildEvenColor.Size = new System.Drawing.Size(83, 13);
			lbChildEvenColor.TabIndex = 16;
			lbChildEvenColor.Text = "Child even color";
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(6, 20);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(66, 13);
			label1.TabIndex = 19;
			label1.Text = "Root header";
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.Location = new System.Drawing.Point(6, 54);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(66, 13);
			label2.TabIndex = 22;
			label2.Text = "Child header";
			// 
			// gbRowsColors
			// 
			gbRowsColors.Controls.Add(this.btnRootEvenColor);
			gbRowsColors.Controls.Add(lbRootEvenColor);
			gbRowsColors.Controls.Add(this.btnRootOddColor);
			gbRowsColors.Controls.Add(lbRootOddColor);
			gbRowsColors.Controls.Add(this.btnChildEvenColor);
			gbRowsColors.Controls.Add(lbChildEvenColor);
			gbRowsColors.Controls.Add(this.btnChildOddColor);
			gbRowsColors.Controls.Add(lbChildOddColor);
			gbRowsColors.Location = new System.Drawing.Point(278, -1);
			gbRowsColors.Name = "gbRowsColors";
			gbRowsColors.Size = new System.Drawing.Size(200, 89);
			gbRowsColors.TabIndex = 26;
			gbRowsColors.TabStop = false;
			gbRowsColors.Text = "Rows colors";
			// 
			// btnRootEvenColor
			// 
			this.btnRootEvenColor.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedInner;
			this.btnRootEvenColor.Color = System.Drawing.Color.Empty;
			this.btnRootEvenColor.FlatAppearance.BorderSize = 0;
			this.btnRootEvenColor.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnRootEvenColor.Location = new System.Drawing.Point(99, 18);
			this.btnRootEvenColor.Name = "btnRootEvenColor";
			this.btnRootEvenColor.Size = new System.Drawing.Size(53, 14);
			this.btnRootEvenColor.TabIndex = 11;
			this.btnRootEvenColor.UseVisualStyleBackColor = false;
			this.btnRootEvenColor.ColorChanged += new System.EventHandler<System.EventArgs>(this.OnRootEvenColor_ColorChanged);
			// 
			// btnRootOddColor
			// 
			this.btnRootOddColor.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedInner;
			this.btnRootOddColor.Color = System.Drawing.Color.Empty;
			this.btnRootOddColor.FlatAppearance.BorderSize = 0;
			this.btnRootOddColor.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnRootOddColor.Location = new System.Drawing.Point(99, 35);
			this.btnRootOddColor.Name = "btnRootOddColor";
			this.btnRootOddColor.Size = new System.Drawing.Size(53, 14);
			this.btnRootOddColor.TabIndex = 13;
			this.btnRootOddColor.UseVisualStyleBackColor = false;
			this.btnRootOddColor.ColorChanged += new System.EventHandler<System.EventArgs>(this.OnRootOddColor_ColorChanged);
			// 
			// btnChildEvenColor
			// 
			this.btnChildEvenColor.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedInner;
			this.btnChildEvenColor.Color = System.Drawing.Color.Empty;
			this.btnChildEvenColor.FlatAppearance.BorderSize = 0;
			this.btnChildEvenColor.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnChildEvenColor.Location = new System.Drawing.Point(99, 52);
			this.btnChildEvenColor.Name = "btnChildEvenColor";
			this.btnChildEvenColor.Size = new System.Drawing.Size(53, 14);
			this.btnChildEvenColor.TabIndex = 15;
			this.btnChildEvenColor.UseVisualStyleBackColor = false;
			this.btnChildEvenColor.ColorChanged += new System.EventHandler<System.EventArgs>(this.OnChildEvenColor_ColorChanged);
			// 
			// btnChildOddColor
			// 
			this.btnChildOddColor.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedInner;
			this.btnChildOddColor.Color = System.Drawing.Color.Empty;
			this.btnChildOddColor.FlatAppearance.BorderSize = 0;
			this.btnChildOddColor.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnChildOddColor.Location = new System.Drawing.Point(99, 69);
			this.btnChildOddColor.Name = "btnChildOddColor";
			this.btnChildOddColor.Size = new System.Drawing.Size(53, 14);
			this.btnChildOddColor.TabIndex = 17;
			this.btnChildOddColor.UseVisualStyleBackColor = false;
			this.btnChildOddColor.ColorChanged += new System.EventHandler<System.EventArgs>(this.OnChildOddColor_ColorChanged);
			// 
			// gbHeaderColors
			// 
			gbHeaderColors.Controls.Add(this.btnRootHeaderEndColor);
			gbHeaderColors.Controls.Add(label1);
			gbHeaderColors.Controls.Add(this.btnRootHeaderStartColor);
			gbHeaderColors.Controls.Add(this.btnChildHeaderEndColor);
			gbHeaderColors.Controls.Add(label2);
			gbHeaderColors.Controls.Add(this.btnChildHeaderStartColor);
			gbHeaderColors.Location = new System.Drawing.Point(485, -1);
			gbHeaderColors.Name = "gbHeaderColors";
			gbHeaderColors.Size = new System.Drawing.Size(150, 89);
			gbHeaderColors.TabIndex = 27;
			gbHeaderColors.TabStop = false;
			gbHeaderColors.Text = "Header colors";
			// 
			// btnRootHeaderEndColor
			// 
			this.btnRootHeaderEndColor.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedInner;
			this.btnRootHeaderEndColor.Color = System.Drawing.Color.Empty;
			this.btnRootHeaderEndColor.FlatAppearance.BorderSize = 0;
			this.btnRootHeaderEndColor.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnRootHeaderEndColor.Location = new System.Drawing.Point(78, 35);
			this.btnRootHeaderEndColor.Name = "btnRootHeaderEndColor";
			this.btnRootHeaderEndColor.Size = new System.Drawing.Size(53, 14);
			this.btnRootHeaderEndColor.TabIndex = 21;
			this.btnRootHeaderEndColor.UseVisualStyleBackColor = false;
			this.btnRootHeaderEndColor.ColorChanged += new System.EventHandler<System.EventArgs>(this.OnRootHeaderEndColor_ColorChanged);
			// 
			// btnRootHeaderStartColor
			// 
			this.btnRootHeaderStartColor.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedInner;
			this.btnRootHeaderStartColor.Color = System.Drawing.Color.Empty;
			this.btnRootHeaderStartColor.FlatAppearance.BorderSize = 0;
			this.btnRootHeaderStartColor.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnRootHeaderStartColor.Location = new System.Drawing.Point(78, 18);
			this.btnRootHeaderStartColor.Name = "btnRootHeaderStartColor";
			this.btnRootHeaderStartColor.Size = new System.Drawing.Size(53, 14);
			this.btnRootHeaderStartColor.TabIndex = 20;
			this.btnRootHeaderStartColor.UseVisualStyleBackColor = false;
			this.btnRootHeaderStartColor.ColorChanged += new System.EventHandler<System.EventArgs>(this.OnRootHeaderStartColor_ColorChanged);
			// 
			// btnChildHeaderEndColor
			// 
			this.btnChildHeaderEndColor.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedInner;
			this.btnChildHeaderEndColor.Color = System.Drawing.Color.Empty;
			this.btnChildHeaderEndColor.FlatAppearance.BorderSize = 0;
			this.btnChildHeaderEndColor.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnChildHeaderEndColor.Location = new System.Drawing.Point(78, 69);
			this.btnChildHeaderEndColor.Name = "btnChildHeaderEndColor";
			this.btnChildHeaderEndColor.Size = new System.Drawing.Size(53, 14);
			this.btnChildHeaderEndColor.TabIndex = 24;
			this.btnChildHeaderEndColor.UseVisualStyleBackColor = false;
			this.btnChildHeaderEndColor.ColorChanged += new System.EventHandler<System.EventArgs>(this.OnChildHeaderEndColor_ColorChanged);
			// 
			// btnChildHeaderStartColor
			// 
			this.btnChildHeaderStartColor.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedInner;
			this.btnChildHeaderStartColor.Color = System.Drawing.Color.Empty;
			this.btnChildHeaderStartColor.FlatAppearance.BorderSize = 0;
			this.btnChildHeaderStartColor.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnChildHeaderStartColor.Location = new System.Drawing.Point(78, 53);
			this.btnChildHeaderStartColor.Name = "btnChildHeaderStartColor";
			this.btnChildHeaderStartColor.Size = new System.Drawing.Size(53, 14);
			this.btnChildHeaderStartColor.TabIndex = 23;
			this.btnChildHeaderStartColor.UseVisualStyleBackColor = false;
			this.btnChildHeaderStartColor.ColorChanged += new System.EventHandler<System.EventArgs>(this.OnChildHeaderStartColor_ColorChanged);
			// 
			// panelControls
			// 
			this.panelControls.Controls.Add(gbHeaderColors);
			this.panelControls.Controls.Add(gbRowsColors);
			this.panelControls.Controls.Add(this.gbHeaders);
			this.panelControls.Controls.Add(gbHierarchy);
			this.panelControls.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelControls.Location = new System.Drawing.Point(0, 0);
			this.panelControls.Name = "panelControls";
			this.panelControls.Size = new System.Drawing.Size(638, 94);
			this.panelControls.TabIndex = 2;
			// 
			// gbHeaders
			// 
			this.gbHeaders.Controls.Add(this.cbTopHeader);
			this.gbHeaders.Controls.Add(this.cbChildHeader);
			this.gbHeaders.Controls.Add(this.cbRowSelector);
			this.gbHeaders.Location = new System.Drawing.Point(3, -1);
			this.gbHeaders.Name = "gbHeaders";
			this.gbHeaders.Size = new System.Drawing.Size(137, 89);
			this.gbHeaders.TabIndex = 25;
			this.gbHeaders.TabStop = false;
			this.gbHeaders.Text = "Headers and selectors";
			// 
			// cbTopHeader
			// 
			this.cbTopHeader.AutoSize = true;
			this.cbTopHeader.Checked = true;
			this.cbTopHeader.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbTopHeader.Location = new System.Drawing.Point(6, 16);
			this.cbTopHeader.Name = "cbTopHeader";
			this.cbTopHeader.Size = new System.Drawing.Size(81, 17);
			this.cbTopHeader.TabIndex = 7;
			this.cbTopHeader.Text = "Top header";
			this.cbTopHeader.UseVisualStyleBackColor = true;
			this.cbTopHeader.CheckedChanged += new System.EventHandler(this.OnTopHeader_CheckedChanged);
			// 
			// cbChildHeader
			// 
			this.cbChildHeader.AutoSize = true;
			this.cbChildHeader.Checked = true;
			this.cbChildHeader.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbChildHeader.Location = new System.Drawing.Point(6, 33);
			this.cbChildHeader.Name = "cbChildHeader";
			this.cbChildHeader.Size = new System.Drawing.Size(85, 17);
			this.cbChildHeader.TabIndex = 8;
			this.cbChildHeader.Text = "Child header";
			this.cbChildHeader.UseVisualStyleBackColor = true;
			this.cbChildHeader.CheckedChanged += new System.EventHandler(this.OnChildHeader_CheckedChanged);
			// 
			// cbRowSelector
			// 
			this.cbRowSelector.AutoSize = true;
			this.cbRowSelector.Checked = true;
			this.cbRowSelector.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbRowSelector.Location = new System.Drawing.Point(6, 50);
			this.cbRowSelector.Name = "cbRowSelector";
			this.cbRowSelector.Size = new System.Drawing.Size(88, 17);
			this.cbRowSelector.TabIndex = 9;
			this.cbRowSelector.Text = "Row selector";
			this.cbRowSelector.UseVisualStyleBackColor = true;
			this.cbRowSelector.CheckedChanged += new System.EventHandler(this.OnRowSelector_CheckedChanged);
			// 
			// grid
			// 
			this.grid.BackColor = System.Drawing.SystemColors.Window;
			this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grid.Location = new System.Drawing.Point(0, 94);
			this.grid.Name = "grid";
			this.grid.Size = new System.Drawing.Size(638, 218);
			this.grid.TabIndex = 1;
			// 
			// GridBasicsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.grid);
			this.Controls.Add(this.panelControls);
			this.Name = "GridBasicsForm";
			this.Size = new System.Drawing.Size(638, 312);
			gbHierarchy.ResumeLayout(false);
			gbHierarchy.PerformLayout();
			gbRowsColors.ResumeLayout(false);
			gbRowsColors.PerformLayout();
			gbHeaderColors.ResumeLayout(false);
			gbHeaderColors.PerformLayout();
			this.panelControls.ResumeLayout(false);
			this.gbHeaders.ResumeLayout(false);
			this.gbHeaders.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
	#endregion
}
