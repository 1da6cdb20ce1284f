namespace Cysavan.Net.Demo.Examples.GridBasics.FirstLook {
    using System.ComponentModel;
    using System.Drawing;
    using Ui;

    partial class GridBasicsForm {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null))
                this.components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.Windows.Forms.GroupBox gbHierarchy;
            System.Windows.Forms.Label lbRootEvenColor;
            System.Windows.Forms.Label lbRootOddColor;
            System.Windows.Forms.Label lbChildOddColor;
            System.Windows.Forms.Label lbChildEvenColor;
            System.Windows.Forms.GroupBox gbRowsColors;
            System.Windows.Forms.Label lbRootHeader;
            System.Windows.Forms.Label lbChildHeader;
            System.Windows.Forms.GroupBox gbHeaderColors;
            Header header1 = new Header();
            Column column1 = new Column();
            Column column2 = new Column();
            Column column3 = new Column();
            Column column4 = new Column();
            Header header2 = new Header();
            Column column5 = new Column();
            Column column6 = new Column();
            Column column7 = new Column();
            this.cbExpansionButton = new System.Windows.Forms.CheckBox();
            this.cbHierarchicalLines = new System.Windows.Forms.CheckBox();
            this.btnRootEvenColor = new ColorButton();
            this.btnRootOddColor = new ColorButton();
            this.btnChildEvenColor = new ColorButton();
            this.btnChildOddColor = new ColorButton();
            this.btnRootHeaderEndColor = new ColorButton();
            this.btnRootHeaderStartColor = new ColorButton();
            this.btnChildHeaderEndColor = new ColorButton();
            this.btnChildHeaderStartColor = new ColorButton();
            this.panelControls = new System.Windows.Forms.Panel();
            this.gbHeaders = new System.Windows.Forms.GroupBox();
            this.cbGroupPanel = new System.Windows.Forms.CheckBox();
            this.cbTopHeader = new System.Windows.Forms.CheckBox();
            this.cbChildHeader = new System.Windows.Forms.CheckBox();
            this.cbRowSelector = new System.Windows.Forms.CheckBox();
            this.grid = new Grid();
            this.pnlTop = new global::Cysavan.Net.Demo.Internal.ExampleDescription();
            gbHierarchy = new System.Windows.Forms.GroupBox();
            lbRootEvenColor = new System.Windows.Forms.Label();
            lbRootOddColor = new System.Windows.Forms.Label();
            lbChildOddColor = new System.Windows.Forms.Label();
            lbChildEvenColor = new System.Windows.Forms.Label();
            gbRowsColors = new System.Windows.Forms.GroupBox();
            lbRootHeader = new System.Windows.Forms.Label();
            lbChildHeader = new System.Windows.Forms.Label();
            gbHeaderColors = new System.Windows.Forms.GroupBox();
            gbHierarchy.SuspendLayout();
            gbRowsColors.SuspendLayout();
            gbHeaderColors.SuspendLayout();
            this.panelControls.SuspendLayout();
            this.gbHeaders.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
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
            this.cbExpansionButton.CheckedChanged += new System.EventHandler(this.OnExpansionButtonCheckedChanged);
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
            this.cbHierarchicalLines.CheckedChanged += new System.EventHandler(this.OnHierarchicalLinesCheckedChanged);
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
            this.btnRootEvenColor.ColorChanged += new System.EventHandler<System.EventArgs>(this.OnRootEvenColorColorChanged);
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
            this.btnRootOddColor.ColorChanged += new System.EventHandler<System.EventArgs>(this.OnRootOddColorColorChanged);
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
            this.btnChildEvenColor.ColorChanged += new System.EventHandler<System.EventArgs>(this.OnChildEvenColorColorChanged);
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
            this.btnChildOddColor.ColorChanged += new System.EventHandler<System.EventArgs>(this.OnChildOddColorColorChanged);
            // 
            // lbRootHeader
            // 
            lbRootHeader.AutoSize = true;
            lbRootHeader.Location = new System.Drawing.Point(6, 20);
            lbRootHeader.Name = "label1";
            lbRootHeader.Size = new System.Drawing.Size(66, 13);
            lbRootHeader.TabIndex = 19;
            lbRootHeader.Text = "Root header";
            // 
            // lbChildHeader
            // 
            lbChildHeader.AutoSize = true;
            lbChildHeader.Location = new System.Drawing.Point(6, 54);
            lbChildHeader.Name = "label2";
            lbChildHeader.Size = new System.Drawing.Size(66, 13);
            lbChildHeader.TabIndex = 22;
            lbChildHeader.Text = "Child header";
            // 
            // gbHeaderColors
            // 
            gbHeaderColors.Controls.Add(this.btnRootHeaderEndColor);
            gbHeaderColors.Controls.Add(lbRootHeader);
            gbHeaderColors.Controls.Add(this.btnRootHeaderStartColor);
            gbHeaderColors.Controls.Add(this.btnChildHeaderEndColor);
            gbHeaderColors.Controls.Add(lbChildHeader);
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
            this.btnRootHeaderEndColor.ColorChanged += new System.EventHandler<System.EventArgs>(this.OnRootHeaderEndColorColorChanged);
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
            this.btnRootHeaderStartColor.ColorChanged += new System.EventHandler<System.EventArgs>(this.OnRootHeaderStartColorColorChanged);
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
            this.btnChildHeaderEndColor.ColorChanged += new System.EventHandler<System.EventArgs>(this.OnChildHeaderEndColorColorChanged);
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
            this.btnChildHeaderStartColor.ColorChanged += new System.EventHandler<System.EventArgs>(this.OnChildHeaderStartColorColorChanged);
            // 
            // panelControls
            // 
            this.panelControls.Controls.Add(gbHeaderColors);
            this.panelControls.Controls.Add(gbRowsColors);
            this.panelControls.Controls.Add(this.gbHeaders);
            this.panelControls.Controls.Add(gbHierarchy);
            this.panelControls.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControls.Location = new System.Drawing.Point(0, 53);
            this.panelControls.Name = "panelControls";
            this.panelControls.Size = new System.Drawing.Size(680, 94);
            this.panelControls.TabIndex = 2;
            // 
            // gbHeaders
            // 
            this.gbHeaders.Controls.Add(this.cbGroupPanel);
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
            // cbGroupPanel
            // 
            this.cbGroupPanel.AutoSize = true;
            this.cbGroupPanel.Checked = true;
            this.cbGroupPanel.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbGroupPanel.Location = new System.Drawing.Point(6, 67);
            this.cbGroupPanel.Name = "cbGroupPanel";
            this.cbGroupPanel.Size = new System.Drawing.Size(84, 17);
            this.cbGroupPanel.TabIndex = 10;
            this.cbGroupPanel.Text = "Group panel";
            this.cbGroupPanel.UseVisualStyleBackColor = true;
            this.cbGroupPanel.CheckedChanged += new System.EventHandler(this.OnGroupPanelCheckedChanged);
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
            this.cbTopHeader.CheckedChanged += new System.EventHandler(this.OnTopHeaderCheckedChanged);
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
            this.cbChildHeader.CheckedChanged += new System.EventHandler(this.OnChildHeaderCheckedChanged);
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
            this.cbRowSelector.CheckedChanged += new System.EventHandler(this.OnRowSelectorCheckedChanged);
            // 
            // grid
            // 
            this.grid.BackColor = System.Drawing.Color.White;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.FocusSettings.Color = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            header1.Appearance.ColumnPanel = new Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(233)))), ((int)(((byte)(254))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(170)))), ((int)(((byte)(211)))), ((int)(((byte)(253))))), GradientDirection.Vertical);
            header1.Appearance.EvenRows = new Appearance(System.Drawing.Color.Black, System.Drawing.Color.AliceBlue);
            header1.Appearance.GroupPanel = new Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(233)))), ((int)(((byte)(254))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(170)))), ((int)(((byte)(211)))), ((int)(((byte)(253))))), GradientDirection.Vertical);
            header1.Appearance.OddRows = new Appearance(System.Drawing.Color.Black, System.Drawing.Color.AliceBlue);
            column1.Id = "Name";
            column1.Name = "Name";
            column1.Width = 106;
            column2.Id = "Count";
            column2.Name = "Count";
            column2.Width = 114;
            column3.Id = "Price";
            column3.Name = "Price";
            column3.Width = 101;
            column4.Id = "OrderType";
            column4.Name = "Order type";
            column4.Width = 108;
            header1.Columns.Add(column1);
            header1.Columns.Add(column2);
            header1.Columns.Add(column3);
            header1.Columns.Add(column4);
            header1.GroupingEnabled = true;
            header2.Appearance.ColumnPanel = new Appearance(System.Drawing.SystemColors.ControlText, System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(203)))), ((int)(((byte)(120))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(186)))), ((int)(((byte)(75))))), GradientDirection.Vertical);
            header2.Appearance.EvenRows = new Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(241)))), ((int)(((byte)(219))))));
            header2.Appearance.GroupPanel = new Appearance(System.Drawing.SystemColors.ControlText, System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(203)))), ((int)(((byte)(120))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(186)))), ((int)(((byte)(75))))), GradientDirection.Vertical);
            header2.Appearance.OddRows = new Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(227)))), ((int)(((byte)(183))))));
            column5.Id = "Date";
            column5.Name = "Date";
            column5.Width = 78;
            column6.Id = "Index";
            column6.Name = "Index";
            column6.Width = 111;
            column7.Id = "Period";
            column7.Name = "Period";
            column7.Width = 105;
            header2.Columns.Add(column5);
            header2.Columns.Add(column6);
            header2.Columns.Add(column7);
            this.grid.Headers.Add(header1);
            this.grid.Headers.Add(header2);
            this.grid.Hierarchy.EnableHierarchicalLines = false;
            this.grid.Location = new System.Drawing.Point(0, 147);
            this.grid.Name = "grid";
            this.grid.RowSelector.Appearance = new Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(233)))), ((int)(((byte)(254))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(170)))), ((int)(((byte)(211)))), ((int)(((byte)(253))))), GradientDirection.Vertical);
            this.grid.RowSelector.Visible = true;
            this.grid.RowSelector.Width = 40;
            this.grid.Selection.Color = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            this.grid.Size = new System.Drawing.Size(680, 226);
            this.grid.TabIndex = 1;
            this.grid.Theme = Theming.Theme.BluesAndYellows;
            // 
            // pnlTop
            // 
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.HelpFile = "GridBasics/FirstLook/index.html";
            this.pnlTop.HelpTitle = "First look";
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(680, 53);
            this.pnlTop.TabIndex = 10;
            this.pnlTop.Text = "This example shows how <b>Grid</b> can be configured to show data in different wa" +
                "ys: defining what headers must be visible, and changing colors.";
            // 
            // GridBasicsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Controls.Add(this.panelControls);
            this.Controls.Add(this.pnlTop);
            this.Name = "GridBasicsForm";
            this.Size = new System.Drawing.Size(680, 373);
            gbHierarchy.ResumeLayout(false);
            gbHierarchy.PerformLayout();
            gbRowsColors.ResumeLayout(false);
            gbRowsColors.PerformLayout();
            gbHeaderColors.ResumeLayout(false);
            gbHeaderColors.PerformLayout();
            this.panelControls.ResumeLayout(false);
            this.gbHeaders.ResumeLayout(false);
            this.gbHeaders.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
        }

        private Grid grid;
        private System.Windows.Forms.Panel panelControls;
        private System.Windows.Forms.CheckBox cbTopHeader;
        private System.Windows.Forms.CheckBox cbChildHeader;
        private System.Windows.Forms.CheckBox cbRowSelector;
        private System.Windows.Forms.CheckBox cbExpansionButton;
        private System.Windows.Forms.CheckBox cbHierarchicalLines;
        private ColorButton btnRootEvenColor;
        private ColorButton btnRootOddColor;
        private ColorButton btnChildOddColor;
        private ColorButton btnChildEvenColor;
        private ColorButton btnChildHeaderEndColor;
        private ColorButton btnChildHeaderStartColor;
        private ColorButton btnRootHeaderEndColor;
        private ColorButton btnRootHeaderStartColor;
        private System.Windows.Forms.GroupBox gbHeaders;
        private System.Windows.Forms.CheckBox cbGroupPanel;
        private global::Cysavan.Net.Demo.Internal.ExampleDescription pnlTop;

        #endregion
    }
}
