namespace Cysavan.Net.Demo.Examples.Features.EditorsInDockedRows
{
    partial class DockedRowsForm
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DockedRowsForm));
            this.grid = new Cysavan.Net.Ui.Grid();
            this.pnlTop = new Cysavan.Net.Demo.Internal.ExampleDescription();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.BackColor = System.Drawing.Color.White;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.EditInPlace.AlwaysShowDropButtons = true;
            this.grid.FocusSettings.Color = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            Ui.Header header49 = new Ui.Header();
            Ui.Column column153 = new Ui.Column();
            Ui.Column column154 = new Ui.Column();
            Ui.Column column155 = new Ui.Column();
            Ui.Column column156 = new Ui.Column();
            Ui.Column column157 = new Ui.Column();
            header49.Appearance.ColumnPanel = new Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(233)))), ((int)(((byte)(254))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(170)))), ((int)(((byte)(211)))), ((int)(((byte)(253))))), Ui.GradientDirection.Vertical);
            header49.Appearance.EvenRows = new Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.AliceBlue, true, System.Drawing.Color.FromArgb(((int)(((byte)(214)))), ((int)(((byte)(234)))), ((int)(((byte)(254))))), Ui.GradientDirection.Vertical);
            header49.Appearance.OddRows = new Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.AliceBlue, true, System.Drawing.Color.FromArgb(((int)(((byte)(214)))), ((int)(((byte)(234)))), ((int)(((byte)(254))))), Ui.GradientDirection.Vertical);
            column153.Id = "Column 0";
            column153.Name = "Column 0";
            column153.Width = 80;
            column154.Id = "Column 1";
            column154.Name = "Column 1";
            column154.Width = 80;
            column155.Id = "Column 2";
            column155.Name = "Column 2";
            column155.Width = 80;
            column156.Id = "Column 3";
            column156.Name = "Column 3";
            column156.Width = 80;
            column157.Id = "Column 4";
            column157.Name = "Column 4";
            column157.Width = 80;
            header49.Columns.Add(column153);
            header49.Columns.Add(column154);
            header49.Columns.Add(column155);
            header49.Columns.Add(column156);
            header49.Columns.Add(column157);
            Ui.Header header50 = new Ui.Header();
            Ui.Column column158 = new Ui.Column();
            Ui.Column column159 = new Ui.Column();
            Ui.Column column160 = new Ui.Column();
            Ui.Column column161 = new Ui.Column();
            header50.Appearance.ColumnPanel = new Ui.Appearance(System.Drawing.SystemColors.ControlText, System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(203)))), ((int)(((byte)(120))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(186)))), ((int)(((byte)(75))))), Ui.GradientDirection.Vertical);
            header50.Appearance.EvenRows = new Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(241)))), ((int)(((byte)(219))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(231)))), ((int)(((byte)(200))))), Ui.GradientDirection.Vertical);
            header50.Appearance.OddRows = new Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(241)))), ((int)(((byte)(219))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(231)))), ((int)(((byte)(200))))), Ui.GradientDirection.Vertical);
            column158.Id = "Column 0";
            column158.Name = "Column 0";
            column158.Width = 90;
            column159.Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            column159.Id = "Column 1";
            column159.Name = "Column 1";
            column159.Width = 90;
            column160.Id = "Column 2";
            column160.Name = "Column 2";
            column160.Width = 90;
            column161.Id = "Column 3";
            column161.Name = "Column 3";
            column161.Width = 115;
            header50.Columns.Add(column158);
            header50.Columns.Add(column159);
            header50.Columns.Add(column160);
            header50.Columns.Add(column161);
            this.grid.Headers.Add(header49);
            this.grid.Headers.Add(header50);
            this.grid.Location = new System.Drawing.Point(0, 53);
            this.grid.Name = "grid";
            this.grid.RowSelector.Appearance = new Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(233)))), ((int)(((byte)(254))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(170)))), ((int)(((byte)(211)))), ((int)(((byte)(253))))), Ui.GradientDirection.Vertical);
            this.grid.RowSelector.Visible = true;
            this.grid.Selection.Color = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            this.grid.Size = new System.Drawing.Size(617, 349);
            this.grid.TabIndex = 0;
            this.grid.Text = "grid1";
            this.grid.Theme = Theming.Theme.BluesAndYellows;
            this.grid.PaintRow += new System.EventHandler<Ui.PaintRowEventArgs>(this.OnPaintRow);
            this.grid.PaintCell += new System.EventHandler<Ui.PaintCellEventArgs>(this.OnCustomPaint);
            this.grid.CellEditor += new System.EventHandler<Ui.GridCellEditableEventArgs>(this.OnCellEditor);
            this.grid.CellEndEdit += new System.EventHandler<Ui.GridCellEndEditEventArgs>(this.OnCellEndEdit);
            // 
            // pnlTop
            // 
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.HelpFile = "Features/EditorsInDockedRows/index.html";
            this.pnlTop.HelpTitle = "Docked rows";
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(617, 53);
            this.pnlTop.TabIndex = 6;
            this.pnlTop.Text = resources.GetString("pnlTop.Text");
            // 
            // DockedRowsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Controls.Add(this.pnlTop);
            this.Name = "DockedRowsForm";
            this.Size = new System.Drawing.Size(617, 402);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Cysavan.Net.Ui.Grid grid;
        private Demo.Internal.ExampleDescription pnlTop;
    }
}
