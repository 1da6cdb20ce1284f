namespace Cysavan.Net.Demo.Examples.Features.Tooltips
{
    partial class TooltipDemoForm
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
            System.Windows.Forms.Label label1;
            Cysavan.Net.Ui.Header header1 = new Cysavan.Net.Ui.Header();
            Cysavan.Net.Ui.Column column1 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column2 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column3 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column4 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column5 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column6 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column7 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column8 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column9 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column10 = new Cysavan.Net.Ui.Column();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cbEnableTooltip = new System.Windows.Forms.CheckBox();
            this.cbEnableCellFrame = new System.Windows.Forms.CheckBox();
            this.btnCellFrameColor = new Cysavan.Net.Ui.ColorButton();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.btnTooltipColor = new Cysavan.Net.Ui.ColorButton();
            this.cbErrors = new System.Windows.Forms.CheckBox();
            this.cbBalloon = new System.Windows.Forms.CheckBox();
            this.tbMessage = new System.Windows.Forms.TextBox();
            this.grid = new Cysavan.Net.Ui.Grid();
            this.pnlTop = new Cysavan.Net.Demo.Internal.ExampleDescription();
            label1 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(168, 50);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(121, 13);
            label1.TabIndex = 0;
            label1.Text = "Custom tooltip message:";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cbEnableTooltip);
            this.panel1.Controls.Add(this.cbEnableCellFrame);
            this.panel1.Controls.Add(this.btnCellFrameColor);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.btnTooltipColor);
            this.panel1.Controls.Add(this.cbErrors);
            this.panel1.Controls.Add(this.cbBalloon);
            this.panel1.Controls.Add(this.tbMessage);
            this.panel1.Controls.Add(label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 53);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(608, 87);
            this.panel1.TabIndex = 1;
            // 
            // cbEnableTooltip
            // 
            this.cbEnableTooltip.AutoSize = true;
            this.cbEnableTooltip.Checked = true;
            this.cbEnableTooltip.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbEnableTooltip.Location = new System.Drawing.Point(12, 5);
            this.cbEnableTooltip.Name = "cbEnableTooltip";
            this.cbEnableTooltip.Size = new System.Drawing.Size(59, 17);
            this.cbEnableTooltip.TabIndex = 9;
            this.cbEnableTooltip.Text = "Enable";
            this.cbEnableTooltip.UseVisualStyleBackColor = true;
            this.cbEnableTooltip.CheckedChanged += new System.EventHandler(this.OnCbEnableTooltipCheckedChanged);
            // 
            // cbEnableCellFrame
            // 
            this.cbEnableCellFrame.AutoSize = true;
            this.cbEnableCellFrame.Checked = true;
            this.cbEnableCellFrame.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbEnableCellFrame.Location = new System.Drawing.Point(12, 65);
            this.cbEnableCellFrame.Name = "cbEnableCellFrame";
            this.cbEnableCellFrame.Size = new System.Drawing.Size(112, 17);
            this.cbEnableCellFrame.TabIndex = 8;
            this.cbEnableCellFrame.Text = "Enable cell frames";
            this.cbEnableCellFrame.UseVisualStyleBackColor = true;
            this.cbEnableCellFrame.CheckedChanged += new System.EventHandler(this.OnCbEnableCellFrameCheckedChanged);
            // 
            // btnCellFrameColor
            // 
            this.btnCellFrameColor.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedInner;
            this.btnCellFrameColor.Color = global::System.Drawing.Color.Empty;
            this.btnCellFrameColor.Location = new System.Drawing.Point(288, 27);
            this.btnCellFrameColor.Name = "btnCellFrameColor";
            this.btnCellFrameColor.Size = new System.Drawing.Size(75, 18);
            this.btnCellFrameColor.TabIndex = 7;
            this.btnCellFrameColor.Text = "button1";
            this.btnCellFrameColor.UseVisualStyleBackColor = true;
            this.btnCellFrameColor.ColorChanged += new System.EventHandler<System.EventArgs>(this.OnBtnCellFrameColorColorChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(168, 27);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(82, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "Cell frame color:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(168, 6);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(68, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Tooltip color:";
            // 
            // btnTooltipColor
            // 
            this.btnTooltipColor.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedInner;
            this.btnTooltipColor.Color = global::System.Drawing.Color.Empty;
            this.btnTooltipColor.Location = new System.Drawing.Point(288, 6);
            this.btnTooltipColor.Name = "btnTooltipColor";
            this.btnTooltipColor.Size = new System.Drawing.Size(75, 18);
            this.btnTooltipColor.TabIndex = 4;
            this.btnTooltipColor.Text = "button1";
            this.btnTooltipColor.UseVisualStyleBackColor = true;
            this.btnTooltipColor.ColorChanged += new System.EventHandler<System.EventArgs>(this.OnBtnTooltipColorColorChanged);
            // 
            // cbErrors
            // 
            this.cbErrors.AutoSize = true;
            this.cbErrors.Checked = true;
            this.cbErrors.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbErrors.Location = new System.Drawing.Point(12, 45);
            this.cbErrors.Name = "cbErrors";
            this.cbErrors.Size = new System.Drawing.Size(108, 17);
            this.cbErrors.TabIndex = 3;
            this.cbErrors.Text = "Tooltip messages";
            this.cbErrors.UseVisualStyleBackColor = true;
            this.cbErrors.CheckedChanged += new System.EventHandler(this.OnCbErrorsCheckedChanged);
            // 
            // cbBalloon
            // 
            this.cbBalloon.AutoSize = true;
            this.cbBalloon.Checked = true;
            this.cbBalloon.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbBalloon.Location = new System.Drawing.Point(12, 25);
            this.cbBalloon.Name = "cbBalloon";
            this.cbBalloon.Size = new System.Drawing.Size(61, 17);
            this.cbBalloon.TabIndex = 2;
            this.cbBalloon.Text = "Balloon";
            this.cbBalloon.UseVisualStyleBackColor = true;
            this.cbBalloon.CheckedChanged += new System.EventHandler(this.OnCbBalloonCheckedChanged);
            // 
            // tbMessage
            // 
            this.tbMessage.Location = new System.Drawing.Point(288, 50);
            this.tbMessage.Multiline = true;
            this.tbMessage.Name = "tbMessage";
            this.tbMessage.Size = new System.Drawing.Size(198, 32);
            this.tbMessage.TabIndex = 1;
            // 
            // grid
            // 
            this.grid.BackColor = System.Drawing.Color.White;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.FocusSettings.Color = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            column1.Appearance.CellTextAlignment = new System.Nullable<global::System.Drawing.ContentAlignment>(global::System.Drawing.ContentAlignment.MiddleCenter);
            column1.Id = "Column 1";
            column1.Name = "Column 1";
            column1.Width = 60;
            column2.Appearance.CellTextAlignment = new System.Nullable<global::System.Drawing.ContentAlignment>(global::System.Drawing.ContentAlignment.MiddleCenter);
            column2.Id = "Column 2";
            column2.Name = "Column 2";
            column2.Width = 60;
            column3.Appearance.CellTextAlignment = new System.Nullable<global::System.Drawing.ContentAlignment>(global::System.Drawing.ContentAlignment.MiddleCenter);
            column3.Id = "Column 3";
            column3.Name = "Column 3";
            column3.Width = 60;
            column4.Appearance.CellTextAlignment = new System.Nullable<global::System.Drawing.ContentAlignment>(global::System.Drawing.ContentAlignment.MiddleCenter);
            column4.Id = "Column 4";
            column4.Name = "Column 4";
            column4.Width = 60;
            column5.Appearance.CellTextAlignment = new System.Nullable<global::System.Drawing.ContentAlignment>(global::System.Drawing.ContentAlignment.MiddleCenter);
            column5.Id = "Column 5";
            column5.Name = "Column 5";
            column5.Width = 60;
            column6.Appearance.CellTextAlignment = new System.Nullable<global::System.Drawing.ContentAlignment>(global::System.Drawing.ContentAlignment.MiddleCenter);
            column6.Id = "Column 6";
            column6.Name = "Column 6";
            column6.Width = 60;
            column7.Appearance.CellTextAlignment = new System.Nullable<global::System.Drawing.ContentAlignment>(global::System.Drawing.ContentAlignment.MiddleCenter);
            column7.Id = "Column 7";
            column7.Name = "Column 7";
            column7.Width = 60;
            column8.Appearance.CellTextAlignment = new System.Nullable<global::System.Drawing.ContentAlignment>(global::System.Drawing.ContentAlignment.MiddleCenter);
            column8.Id = "Column 8";
            column8.Name = "Column 8";
            column8.Width = 60;
            column9.Appearance.CellTextAlignment = new System.Nullable<global::System.Drawing.ContentAlignment>(global::System.Drawing.ContentAlignment.MiddleCenter);
            column9.Id = "Column 9";
            column9.Name = "Column 9";
            column9.Width = 60;
            column10.Appearance.CellTextAlignment = new System.Nullable<global::System.Drawing.ContentAlignment>(global::System.Drawing.ContentAlignment.MiddleCenter);
            column10.Id = "Column 10";
            column10.Name = "Column 10";
            column10.Width = 60;
            header1.Columns.Add(column1);
            header1.Columns.Add(column2);
            header1.Columns.Add(column3);
            header1.Columns.Add(column4);
            header1.Columns.Add(column5);
            header1.Columns.Add(column6);
            header1.Columns.Add(column7);
            header1.Columns.Add(column8);
            header1.Columns.Add(column9);
            header1.Columns.Add(column10);
            this.grid.Headers.Add(header1);
            this.grid.Hierarchy.ButtonBehaviour = Cysavan.Net.Ui.ExpansionButtonBehaviour.HideWhenNoChildren;
            this.grid.Location = new System.Drawing.Point(0, 140);
            this.grid.Name = "grid";
            this.grid.Selection.Color = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            this.grid.Size = new System.Drawing.Size(608, 331);
            this.grid.TabIndex = 0;
            this.grid.Text = "grid1";
            this.grid.Theme = global::Cysavan.Net.Theming.Theme.Thundercloud;
            this.grid.CellEnter += new System.EventHandler<Cysavan.Net.Ui.GridCellEventArgs>(this.OnGridCellEnter);
            // 
            // pnlTop
            // 
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.HelpFile = "Features/Tooltips/index.html";
            this.pnlTop.HelpTitle = "Tooltips";
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(608, 53);
            this.pnlTop.TabIndex = 11;
            this.pnlTop.Text = "An example of tooltips in grid cells. Tooltips can be used for validation purpose" +
    "s upon data entry (including incorrect data) or to display additional informati" +
    "on contained in grid cells.";
            // 
            // TooltipDemoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pnlTop);
            this.Name = "TooltipDemoForm";
            this.Size = new System.Drawing.Size(608, 471);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Ui.Grid grid;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox tbMessage;
        private System.Windows.Forms.CheckBox cbBalloon;
        private System.Windows.Forms.CheckBox cbErrors;
        private Ui.ColorButton btnTooltipColor;
        private Ui.ColorButton btnCellFrameColor;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox cbEnableCellFrame;
        private System.Windows.Forms.CheckBox cbEnableTooltip;
        private Internal.ExampleDescription pnlTop;
    }
}
