namespace Cysavan.Net.Demo.Examples.Features.DataValidation
{
    partial class DataValidationForm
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
            System.Windows.Forms.Panel pnlToolbar;
            System.Windows.Forms.GroupBox gbErrors;
            Cysavan.Net.Ui.Header header1 = new Cysavan.Net.Ui.Header();
            Cysavan.Net.Ui.Column column1 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column2 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column3 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column4 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column5 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column6 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column7 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column8 = new Cysavan.Net.Ui.Column();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataValidationForm));
            this.rbCustomMessage = new System.Windows.Forms.RadioButton();
            this.cbDisplayErrors = new System.Windows.Forms.CheckBox();
            this.tbMessage = new System.Windows.Forms.RichTextBox();
            this.rbDefaultMessages = new System.Windows.Forms.RadioButton();
            this.gbActions = new System.Windows.Forms.GroupBox();
            this.rbStop = new System.Windows.Forms.RadioButton();
            this.rbCancel = new System.Windows.Forms.RadioButton();
            this.rbRestart = new System.Windows.Forms.RadioButton();
            this.grid = new Cysavan.Net.Ui.Grid();
            this.pnlTop = new Cysavan.Net.Demo.Internal.ExampleDescription();
            pnlToolbar = new System.Windows.Forms.Panel();
            gbErrors = new System.Windows.Forms.GroupBox();
            pnlToolbar.SuspendLayout();
            gbErrors.SuspendLayout();
            this.gbActions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlToolbar
            // 
            pnlToolbar.Controls.Add(gbErrors);
            pnlToolbar.Controls.Add(this.gbActions);
            pnlToolbar.Dock = System.Windows.Forms.DockStyle.Top;
            pnlToolbar.Location = new System.Drawing.Point(0, 53);
            pnlToolbar.Name = "pnlToolbar";
            pnlToolbar.Size = new System.Drawing.Size(737, 94);
            pnlToolbar.TabIndex = 1;
            // 
            // gbErrors
            // 
            gbErrors.Controls.Add(this.rbCustomMessage);
            gbErrors.Controls.Add(this.cbDisplayErrors);
            gbErrors.Controls.Add(this.tbMessage);
            gbErrors.Controls.Add(this.rbDefaultMessages);
            gbErrors.Location = new System.Drawing.Point(6, 5);
            gbErrors.Name = "gbErrors";
            gbErrors.Size = new System.Drawing.Size(289, 83);
            gbErrors.TabIndex = 5;
            gbErrors.TabStop = false;
            gbErrors.Text = "Error messages";
            // 
            // rbCustomMessage
            // 
            this.rbCustomMessage.AutoSize = true;
            this.rbCustomMessage.Location = new System.Drawing.Point(26, 55);
            this.rbCustomMessage.Name = "rbCustomMessage";
            this.rbCustomMessage.Size = new System.Drawing.Size(108, 17);
            this.rbCustomMessage.TabIndex = 2;
            this.rbCustomMessage.Text = "Custom message:";
            this.rbCustomMessage.UseVisualStyleBackColor = true;
            // 
            // cbDisplayErrors
            // 
            this.cbDisplayErrors.AutoSize = true;
            this.cbDisplayErrors.Checked = true;
            this.cbDisplayErrors.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbDisplayErrors.Location = new System.Drawing.Point(14, 18);
            this.cbDisplayErrors.Name = "cbDisplayErrors";
            this.cbDisplayErrors.Size = new System.Drawing.Size(89, 17);
            this.cbDisplayErrors.TabIndex = 0;
            this.cbDisplayErrors.Text = "Display errors";
            this.cbDisplayErrors.UseVisualStyleBackColor = true;
            this.cbDisplayErrors.CheckedChanged += new System.EventHandler(this.OnDisplayErrorsCheckedChanged);
            // 
            // tbMessage
            // 
            this.tbMessage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbMessage.Location = new System.Drawing.Point(136, 55);
            this.tbMessage.Name = "tbMessage";
            this.tbMessage.Size = new System.Drawing.Size(140, 20);
            this.tbMessage.TabIndex = 3;
            this.tbMessage.Text = "";
            // 
            // rbDefaultMessages
            // 
            this.rbDefaultMessages.AutoSize = true;
            this.rbDefaultMessages.Checked = true;
            this.rbDefaultMessages.Location = new System.Drawing.Point(26, 37);
            this.rbDefaultMessages.Name = "rbDefaultMessages";
            this.rbDefaultMessages.Size = new System.Drawing.Size(109, 17);
            this.rbDefaultMessages.TabIndex = 1;
            this.rbDefaultMessages.TabStop = true;
            this.rbDefaultMessages.Text = "Default messages";
            this.rbDefaultMessages.UseVisualStyleBackColor = true;
            // 
            // gbActions
            // 
            this.gbActions.Controls.Add(this.rbStop);
            this.gbActions.Controls.Add(this.rbCancel);
            this.gbActions.Controls.Add(this.rbRestart);
            this.gbActions.Location = new System.Drawing.Point(301, 5);
            this.gbActions.Name = "gbActions";
            this.gbActions.Size = new System.Drawing.Size(231, 83);
            this.gbActions.TabIndex = 4;
            this.gbActions.TabStop = false;
            this.gbActions.Text = "Action if an error or an exception occurred";
            // 
            // rbStop
            // 
            this.rbStop.AutoSize = true;
            this.rbStop.Location = new System.Drawing.Point(18, 54);
            this.rbStop.Name = "rbStop";
            this.rbStop.Size = new System.Drawing.Size(67, 17);
            this.rbStop.TabIndex = 5;
            this.rbStop.Text = "Stop edit";
            this.rbStop.UseVisualStyleBackColor = true;
            // 
            // rbCancel
            // 
            this.rbCancel.AutoSize = true;
            this.rbCancel.Location = new System.Drawing.Point(18, 36);
            this.rbCancel.Name = "rbCancel";
            this.rbCancel.Size = new System.Drawing.Size(87, 17);
            this.rbCancel.TabIndex = 4;
            this.rbCancel.Text = "Cancel value";
            this.rbCancel.UseVisualStyleBackColor = true;
            // 
            // rbRestart
            // 
            this.rbRestart.AutoSize = true;
            this.rbRestart.Checked = true;
            this.rbRestart.Location = new System.Drawing.Point(18, 19);
            this.rbRestart.Name = "rbRestart";
            this.rbRestart.Size = new System.Drawing.Size(163, 17);
            this.rbRestart.TabIndex = 3;
            this.rbRestart.TabStop = true;
            this.rbRestart.Text = "Restart edit in the current cell";
            this.rbRestart.UseVisualStyleBackColor = true;
            // 
            // grid
            // 
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.FocusSettings.Color = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            column1.Editable = true;
            column1.Id = "Value1";
            column1.Name = "Value 1";
            column1.Width = 60;
            column2.Editable = true;
            column2.Id = "Value2";
            column2.Name = "Value 2";
            column2.Width = 60;
            column3.Editable = true;
            column3.Id = "Value3";
            column3.Name = "Value 3";
            column3.Width = 60;
            column4.Editable = true;
            column4.Id = "Value4";
            column4.Name = "Value 4";
            column4.Width = 60;
            column5.Editable = true;
            column5.Id = "Value5";
            column5.Name = "Value 5";
            column5.Width = 60;
            column6.Editable = true;
            column6.Id = "Value6";
            column6.Name = "Value 6";
            column6.Width = 60;
            column7.Editable = true;
            column7.Id = "Value7";
            column7.Name = "Value 7";
            column7.Width = 60;
            column8.Editable = true;
            column8.Id = "Value8";
            column8.Name = "Value 8";
            column8.Width = 60;
            header1.Columns.Add(column1);
            header1.Columns.Add(column2);
            header1.Columns.Add(column3);
            header1.Columns.Add(column4);
            header1.Columns.Add(column5);
            header1.Columns.Add(column6);
            header1.Columns.Add(column7);
            header1.Columns.Add(column8);
            this.grid.Headers.Add(header1);
            this.grid.Hierarchy.ButtonBehaviour = Cysavan.Net.Ui.ExpansionButtonBehaviour.HideWhenNoChildren;
            this.grid.Location = new System.Drawing.Point(0, 147);
            this.grid.Name = "grid";
            this.grid.Selection.Color = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            this.grid.Size = new System.Drawing.Size(737, 258);
            this.grid.TabIndex = 2;
            this.grid.Text = "grid1";
            this.grid.Theme = global::Cysavan.Net.Theming.Theme.Chrome;
            this.grid.Tooltips.CellMessageImageAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.grid.ValidateCell += new System.EventHandler<Cysavan.Net.Ui.ValidateCellEventArgs>(this.OnValidateCell);
            // 
            // pnlTop
            // 
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.HelpFile = "Features/DataValidation/index.html";
            this.pnlTop.HelpTitle = "Data validation";
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(737, 53);
            this.pnlTop.TabIndex = 3;
            this.pnlTop.Text = resources.GetString("pnlTop.Text");
            // 
            // DataValidationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Controls.Add(pnlToolbar);
            this.Controls.Add(this.pnlTop);
            this.Name = "DataValidationForm";
            this.Size = new System.Drawing.Size(737, 405);
            pnlToolbar.ResumeLayout(false);
            gbErrors.ResumeLayout(false);
            gbErrors.PerformLayout();
            this.gbActions.ResumeLayout(false);
            this.gbActions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Ui.Grid grid;
        private System.Windows.Forms.CheckBox cbDisplayErrors;
        private System.Windows.Forms.RichTextBox tbMessage;
        private System.Windows.Forms.RadioButton rbCustomMessage;
        private System.Windows.Forms.RadioButton rbDefaultMessages;
        private System.Windows.Forms.GroupBox gbActions;
        private System.Windows.Forms.RadioButton rbStop;
        private System.Windows.Forms.RadioButton rbCancel;
        private System.Windows.Forms.RadioButton rbRestart;
        private Internal.ExampleDescription pnlTop;
    }
}
