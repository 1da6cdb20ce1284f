/*
 * Hosts a grid of seven editable columns filled with 20 random rows, to show the grid's in-place
 * editors. After the layout is built, the constructor adjusts the Color column, enables grouping
 * and puts a CheckBoxEditor on the first column. It then copies the grid's current EditInPlace
 * settings into the option controls. Each option control's handler writes its one state straight
 * back to the matching EditInPlace property.
 */
using System;
using System.Windows.Forms;
using Cysavan.Net.Demo.Internal;
using Cysavan.Net.Theming;
using Cysavan.Net.Ui;
using Cysavan.Net.Editors;

namespace Cysavan.Net.Demo.Examples.Features.StandardEditors
{
	[Example("Standard editors", "Features")]
	public class StandardEditorsDemoForm : System.Windows.Forms.UserControl
	{
		private Grid grid;
        private CheckBox cbHotFrame;
        private ColorButton btnHotFrameColor;
        private CheckBox cbEnabled;
        private CheckBox cbShowDropButtons;
        private CheckBox cbTextEditor;
        private CheckBox cbAdjust;
        private ExampleDescription pnlTop;
		private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Shared by every DataObject created in PopulateGrid.
        /// </summary>
        private readonly Random _random = new Random();

		public StandardEditorsDemoForm()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// "Id5" is the Color column; its text is left-aligned with 4 pixels of left padding.
			grid.Headers[0]["Id5"].Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			grid.Headers[0]["Id5"].Appearance.CellTextSettings.Padding = new Padding(4, 0, 2, 0);
			grid.Headers[0].GroupingEnabled = true;
			// Index 0 is the first column added, "Check boxes".
			grid.Headers[0][0].Editor = new CheckBoxEditor();

			PopulateGrid();

            // Setting these values raises each control's change handler. The handler writes the
            // same value back, so the grid's settings stay as they were.
            cbHotFrame.Checked = grid.EditInPlace.HotFrameEnabled;
            btnHotFrameColor.Color = grid.EditInPlace.HotFrameColor;
            cbEnabled.Checked = grid.EditInPlace.Enabled;
            cbShowDropButtons.Checked = grid.EditInPlace.AlwaysShowDropButtons;
            cbAdjust.Checked = grid.EditInPlace.AdjustAfterEdit;
            cbTextEditor.Checked = grid.EditInPlace.DropDownTextEditor;
		}

		private void PopulateGrid()
		{
			for(int i = 0; i < 20; i++)
			{
				grid.Rows.Add(new DataObject(_random));
			}
		}

		#region Event handlers

        /// <summary>
        /// Each handler below sets a single EditInPlace property from its control's current state.
        /// </summary>
        private void OnHotFrameEnabled(object sender, EventArgs e)
        {
            grid.EditInPlace.HotFrameEnabled = cbHotFrame.Checked;
        }

        private void OnHotFrameColorChanged(object sender, EventArgs e)
        {
            grid.EditInPlace.HotFrameColor = btnHotFrameColor.Color;
        }

        private void OnEnabledChanged(object sender, EventArgs e)
        {
            grid.EditInPlace.Enabled = cbEnabled.Checked;
        }

        private void OnShowDropButtonsChanged(object sender, EventArgs e)
        {
            grid.EditInPlace.AlwaysShowDropButtons = cbShowDropButtons.Checked;
        }

        private void OnAdjustChanged(object sender, EventArgs e)
        {
            grid.EditInPlace.AdjustAfterEdit = cbAdjust.Checked;
        }

        private void OnTextEditorChanged(object sender, EventArgs e)
        {
            grid.EditInPlace.DropDownTextEditor = cbTextEditor.Checked;
        }
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Windows.Forms.Panel panel1;
            Cysavan.Net.Ui.Header headerBlue = new Cysavan.Net.Ui.Header();
            Cysavan.Net.Ui.Column column1 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column2 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column3 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column4 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column5 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column6 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column7 = new Cysavan.Net.Ui.Column();
            this.cbTextEditor = new System.Windows.Forms.CheckBox();
            this.cbAdjust = new System.Windows.Forms.CheckBox();
            this.cbShowDropButtons = new System.Windows.Forms.CheckBox();
            this.cbEnabled = new System.Windows.Forms.CheckBox();
            this.btnHotFrameColor = new Cysavan.Net.Ui.ColorButton();
            this.cbHotFrame = new System.Windows.Forms.CheckBox();
            this.grid = new Cysavan.Net.Ui.Grid();
            this.pnlTop = new Cysavan.Net.Demo.Internal.ExampleDescription();
            panel1 = new System.Windows.Forms.Panel();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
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
            panel1.Location = new System.Drawing.Point(0, 53);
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
            this.grid.BackColor = System.Drawing.Color.White;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.FocusSettings.Color = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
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
            headerBlue.Columns.Add(column1);
            headerBlue.Columns.Add(column2);
            headerBlue.Columns.Add(column3);
            headerBlue.Columns.Add(column4);
            headerBlue.Columns.Add(column5);
            headerBlue.Columns.Add(column6);
            headerBlue.Columns.Add(column7);
            this.grid.Headers.Add(headerBlue);
            this.grid.Hierarchy.ButtonBehaviour = Cysavan.Net.Ui.ExpansionButtonBehaviour.HideWhenNoChildren;
            this.grid.Location = new System.Drawing.Point(0, 106);
            this.grid.Name = "grid";
            this.grid.RowSelector.Visible = true;
            this.grid.Selection.Color = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            this.grid.Size = new System.Drawing.Size(599, 228);
            this.grid.TabIndex = 3;
            this.grid.Theme = Cysavan.Net.Theming.Theme.Silver;
            // 
            // pnlTop
            // 
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.HelpFile = "Features/StandardEditors/index.html";
            this.pnlTop.HelpTitle = "Standard editors";
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(599, 53);
            this.pnlTop.TabIndex = 10;
            this.pnlTop.Text = "Demonstration of standard editors of .Net Framework. The grid supports not only s" +
    "tandard editors but also previously created editors based on UITypeEditor and ed" +
    "itors of other vendors.";
            // 
            // StandardEditorsDemoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Controls.Add(panel1);
            this.Controls.Add(this.pnlTop);
            this.Name = "StandardEditorsDemoForm";
            this.Size = new System.Drawing.Size(599, 334);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion
	}
}
