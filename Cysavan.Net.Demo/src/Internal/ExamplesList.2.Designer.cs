using Cysavan.Net.Theming;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Demo.Internal
{
    partial class ExamplesList
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.grid = new Grid();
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

        private Grid grid;
        private ExampleHolder _holder;
    }
}
