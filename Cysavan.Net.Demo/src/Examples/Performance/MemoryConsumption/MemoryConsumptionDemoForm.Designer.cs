namespace Cysavan.Net.Demo.Examples.Performance.MemoryConsumption
{
    using System;
    using System.ComponentModel;
    using System.Resources;
    using System.Windows.Forms;

    using Cysavan.Net.Data;
    using Cysavan.Net.Demo.Internal;
    using Cysavan.Net.Theming;
    using Cysavan.Net.Ui;

    partial class MemoryConsumptionDemoForm
    {
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing)
        {
            if (disposing)
            {
                _timer.Dispose();
            }
            if( disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Label lbAddRows2 = new Label();
            Label lbRemoveRows2 = new Label();
            this.tbAddRows = new TextBox();
            this.tbRemoveRows = new TextBox();
            this.lbRowsCount = new Label();
            this.lbMemoryEvolution = new Label();
            GroupBox gbSettings = new GroupBox();
            this.lbTotalMemory = new Label();
            Button btnRemove = new Button();
            Button btnAdd = new Button();
            this.pnlControls = new Panel();
            GroupBox gbInfo = new GroupBox();
            Label lbRowsCount2 = new Label();
            Label lbGridSize2 = new Label();
            this.grid = new Grid();
            Header header1 = new Header();
            Column column1 = new Column();
            Column column2 = new Column();
            Column column3 = new Column();
            Column column4 = new Column();
            Column column5 = new Column();
            Column column6 = new Column();
            Column column7 = new Column();
            Column column8 = new Column();
            Column column9 = new Column();
            Column column10 = new Column();
            this.pnlTop = new ExampleDescription();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MemoryConsumptionDemoForm));
            gbSettings.SuspendLayout();
            gbInfo.SuspendLayout();
            this.pnlControls.SuspendLayout();
            ((ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // lbAddRows2
            // 
            lbAddRows2.AutoSize = true;
            lbAddRows2.Location = new System.Drawing.Point(15, 43);
            lbAddRows2.Name = "lbRemoveRows";
            lbAddRows2.Size = new System.Drawing.Size(75, 13);
            lbAddRows2.TabIndex = 21;
            lbAddRows2.Text = "Remove rows:";
            // 
            // lbRemoveRows2
            // 
            lbRemoveRows2.AutoSize = true;
            lbRemoveRows2.Location = new System.Drawing.Point(15, 19);
            lbRemoveRows2.Name = "lbAddRows";
            lbRemoveRows2.Size = new System.Drawing.Size(54, 13);
            lbRemoveRows2.TabIndex = 19;
            lbRemoveRows2.Text = "Add rows:";
            // 
            // gbSettings
            // 
            gbSettings.Controls.Add(btnRemove);
            gbSettings.Controls.Add(btnAdd);
            gbSettings.Controls.Add(this.tbAddRows);
            gbSettings.Controls.Add(lbRemoveRows2);
            gbSettings.Controls.Add(this.tbRemoveRows);
            gbSettings.Controls.Add(lbAddRows2);
            gbSettings.Location = new System.Drawing.Point(4, 3);
            gbSettings.Name = "gbSettings";
            gbSettings.Size = new System.Drawing.Size(283, 76);
            gbSettings.TabIndex = 26;
            gbSettings.TabStop = false;
            gbSettings.Text = "Settings";
            // 
            // btnRemove
            // 
            btnRemove.Location = new System.Drawing.Point(200, 38);
            btnRemove.Name = "btnRemove";
            btnRemove.Size = new System.Drawing.Size(75, 23);
            btnRemove.TabIndex = 24;
            btnRemove.Text = "Remove";
            btnRemove.UseVisualStyleBackColor = true;
            btnRemove.Click += new System.EventHandler(this.OnRemoveRows);
            // 
            // btnAdd
            // 
            btnAdd.Location = new System.Drawing.Point(200, 13);
            btnAdd.Name = "btnAdd";
            btnAdd.Size = new System.Drawing.Size(75, 23);
            btnAdd.TabIndex = 23;
            btnAdd.Text = "Add";
            btnAdd.UseVisualStyleBackColor = true;
            btnAdd.Click += new System.EventHandler(this.OnAddRows);
            // 
            // tbAddRows
            // 
            this.tbAddRows.Location = new System.Drawing.Point(94, 15);
            this.tbAddRows.Name = "tbAddRows";
            this.tbAddRows.Size = new System.Drawing.Size(100, 20);
            this.tbAddRows.TabIndex = 20;
            // 
            // tbRemoveRows
            // 
            this.tbRemoveRows.Location = new System.Drawing.Point(94, 40);
            this.tbRemoveRows.Name = "tbRemoveRows";
            this.tbRemoveRows.Size = new System.Drawing.Size(100, 20);
            this.tbRemoveRows.TabIndex = 22;
            // 
            // gbInfo
            // 
            gbInfo.Controls.Add(this.lbRowsCount);
            gbInfo.Controls.Add(lbRowsCount2);
            gbInfo.Controls.Add(this.lbMemoryEvolution);
            gbInfo.Controls.Add(this.lbTotalMemory);
            gbInfo.Controls.Add(lbGridSize2);
            gbInfo.Location = new System.Drawing.Point(293, 3);
            gbInfo.Name = "gbInfo";
            gbInfo.Size = new System.Drawing.Size(351, 76);
            gbInfo.TabIndex = 27;
            gbInfo.TabStop = false;
            gbInfo.Text = "Info";
            // 
            // lbRowsCount
            // 
            this.lbRowsCount.AutoSize = true;
            this.lbRowsCount.Location = new System.Drawing.Point(122, 40);
            this.lbRowsCount.Name = "lbRowsCount";
            this.lbRowsCount.Size = new System.Drawing.Size(74, 13);
            this.lbRowsCount.TabIndex = 25;
            this.lbRowsCount.Text = "_RowsCount_";
            // 
            // lbRowsCount2
            // 
            lbRowsCount2.AutoSize = true;
            lbRowsCount2.Location = new System.Drawing.Point(11, 38);
            lbRowsCount2.Name = "lbRowsCount2";
            lbRowsCount2.Size = new System.Drawing.Size(67, 13);
            lbRowsCount2.TabIndex = 24;
            lbRowsCount2.Text = "Rows count:";
            // 
            // lbMemoryEvolution
            // 
            this.lbMemoryEvolution.AutoSize = true;
            this.lbMemoryEvolution.Location = new System.Drawing.Point(11, 55);
            this.lbMemoryEvolution.Name = "lbMemoryEvolution";
            this.lbMemoryEvolution.Size = new System.Drawing.Size(100, 13);
            this.lbMemoryEvolution.TabIndex = 23;
            this.lbMemoryEvolution.Text = "_MemoryEvolution_";
            // 
            // lbTotalMemory
            // 
            this.lbTotalMemory.AutoSize = true;
            this.lbTotalMemory.Location = new System.Drawing.Point(122, 21);
            this.lbTotalMemory.Name = "lbTotalMemory";
            this.lbTotalMemory.Size = new System.Drawing.Size(80, 13);
            this.lbTotalMemory.TabIndex = 21;
            this.lbTotalMemory.Text = "_TotalMemory_";
            // 
            // lbGridSize2
            // 
            lbGridSize2.AutoSize = true;
            lbGridSize2.Location = new System.Drawing.Point(11, 21);
            lbGridSize2.Name = "lbGridSize2";
            lbGridSize2.Size = new System.Drawing.Size(71, 13);
            lbGridSize2.TabIndex = 20;
            lbGridSize2.Text = "Private bytes:";
            // 
            // pnlControls
            // 
            this.pnlControls.Controls.Add(gbInfo);
            this.pnlControls.Controls.Add(gbSettings);
            this.pnlControls.Dock = DockStyle.Top;
            this.pnlControls.Location = new System.Drawing.Point(0, 53);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(715, 85);
            this.pnlControls.TabIndex = 1;
            // 
            // grid
            // 
            this.grid.BackColor = System.Drawing.Color.White;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.FocusSettings.Color = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            column1.Id = "Id0";
            column1.Name = "Column 0";
            column1.Width = 80;
            column2.Id = "Id1";
            column2.Name = "Column 1";
            column2.Width = 80;
            column3.Id = "Id2";
            column3.Name = "Column 2";
            column3.Width = 80;
            column4.Id = "Id3";
            column4.Name = "Column 3";
            column4.Width = 80;
            column5.Id = "Id4";
            column5.Name = "Column 4";
            column5.Width = 80;
            column6.Id = "Id5";
            column6.Name = "Column 5";
            column6.Width = 80;
            column7.Id = "Id6";
            column7.Name = "Column 6";
            column7.Width = 80;
            column8.Id = "Id7";
            column8.Name = "Column 7";
            column8.Width = 80;
            column9.Id = "Id8";
            column9.Name = "Column 8";
            column9.Width = 80;
            column10.Id = "Id9";
            column10.Name = "Column 9";
            column10.Width = 80;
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
            this.grid.Highlighting.Fading = false;
            this.grid.Highlighting.Interval = System.TimeSpan.Parse("00:00:01");
            this.grid.Location = new System.Drawing.Point(0, 138);
            this.grid.Name = "grid";
            this.grid.Selection.Color = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            this.grid.Size = new System.Drawing.Size(715, 330);
            this.grid.Sort.Enabled = false;
            this.grid.TabIndex = 2;
            this.grid.Theme = Cysavan.Net.Theming.Theme.Chrome;
            // 
            // pnlTop
            // 
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.HelpFile = "Performance/MemoryConsumption/index.html";
            this.pnlTop.HelpTitle = "Memory consumption";
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(715, 53);
            this.pnlTop.TabIndex = 17;
            this.pnlTop.Text = resources.GetString("pnlTop.Text");
            // 
            // MemoryConsumptionDemoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Controls.Add(this.pnlControls);
            this.Controls.Add(this.pnlTop);
            this.Name = "MemoryConsumptionDemoForm";
            this.Size = new System.Drawing.Size(715, 468);
            gbSettings.ResumeLayout(false);
            gbSettings.PerformLayout();
            gbInfo.ResumeLayout(false);
            gbInfo.PerformLayout();
            this.pnlControls.ResumeLayout(false);
            ((ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private TextBox tbRemoveRows;
        private TextBox tbAddRows;
        private Label lbTotalMemory;
        private Panel pnlControls;
        private Label lbMemoryEvolution;
        private Grid grid;
        private Label lbRowsCount;
        private ExampleDescription pnlTop;
    }
}
