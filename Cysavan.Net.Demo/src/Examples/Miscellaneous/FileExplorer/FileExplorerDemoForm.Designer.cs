using Cysavan.Net;
using Cysavan.Net.Demo.Internal;
namespace Cysavan.Net.Demo.Examples.Miscellaneous.FileExplorer
{
    
    
    /// <summary>
    /// File explorer
    /// </summary>
    public partial class FileExplorerDemoForm
    {
        
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Cysavan.Net.Ui.Header header1 = new Cysavan.Net.Ui.Header();
            Cysavan.Net.Ui.Column column1 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column2 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column3 = new Cysavan.Net.Ui.Column();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileExplorerDemoForm));
            this.grid = new Cysavan.Net.Ui.Grid();
            this.pnlTop = new Cysavan.Net.Demo.Internal.ExampleDescription();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.BackColor = System.Drawing.Color.White;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.FocusSettings.Color = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            column1.Appearance.CaptionTextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            column1.Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            column1.Id = "Name";
            column1.Name = "Name";
            column1.Width = 265;
            column2.Appearance.CaptionTextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            column2.Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            column2.Id = "Date";
            column2.Name = "Creation date";
            column2.Width = 90;
            column3.Appearance.CaptionTextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            column3.Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            column3.Id = "Size";
            column3.Name = "Size";
            column3.Width = 81;
            header1.Columns.Add(column1);
            header1.Columns.Add(column2);
            header1.Columns.Add(column3);
            this.grid.Headers.Add(header1);
            this.grid.Hierarchy.ButtonBehaviour = Cysavan.Net.Ui.ExpansionButtonBehaviour.ShowAlways;
            this.grid.Highlighting.Interval = System.TimeSpan.Parse("00:00:01");
            this.grid.Location = new System.Drawing.Point(0, 53);
            this.grid.Name = "grid";
            this.grid.Selection.Color = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            this.grid.Size = new System.Drawing.Size(715, 415);
            this.grid.TabIndex = 2;
            this.grid.Theme = Cysavan.Net.Theming.Theme.Default;
            this.grid.PaintCell += this.OnPaintCell;
            this.grid.PaintHierarchy += this.OnPaintHierarchy;
            this.grid.RowExpansionChanged += this.OnRowExpansionChanged;
            // 
            // pnlTop
            // 
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.HelpFile = "Miscellaneous/FileExplorer/index.html";
            this.pnlTop.HelpTitle = "File explorer";
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(715, 53);
            this.pnlTop.TabIndex = 13;
            this.pnlTop.Text = resources.GetString("pnlTop.Text");
            // 
            // FileExplorerDemoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Controls.Add(this.pnlTop);
            this.Name = "FileExplorerDemoForm";
            this.Size = new System.Drawing.Size(715, 468);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
        }
        
        #region Fields (2) 

        /// <summary>
        /// The column with Id "Name" is the one OnPaintCell matches to draw shell icons.
        /// </summary>
        private Ui.Grid grid;
        private ExampleDescription pnlTop;

        #endregion Fields 
    }
}
