/*
 * Sets up a benchmark window holding one grid, with row selectors and no expansion buttons, whose
 * single header has two editable 60-pixel columns, all built in InitializeComponent.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Cysavan.Net.Grid.Benchmark
{
    public class Form1 : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Cysavan.Net.Ui.Grid grid1;

        public Form1()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            Cysavan.Net.Ui.Header header1 = new Cysavan.Net.Ui.Header();
            Cysavan.Net.Ui.Column column1 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column2 = new Cysavan.Net.Ui.Column();
            this.grid1 = new Cysavan.Net.Ui.Grid();
            ((System.ComponentModel.ISupportInitialize)(this.grid1)).BeginInit();
            this.SuspendLayout();
            // 
            // grid1
            // 
            this.grid1.BackColor = System.Drawing.SystemColors.Window;
            column1.Editable = true;
            column1.Id = "Column 0";
            column1.Name = "Column 0";
            column1.Width = 60;
            column2.Editable = true;
            column2.Id = "Column 1";
            column2.Name = "Column 1";
            column2.Width = 60;
            header1.Columns.Add(column1);
            header1.Columns.Add(column2);
            this.grid1.Headers.Add(header1);
            this.grid1.Hierarchy.ButtonBehaviour = Cysavan.Net.Ui.ExpansionButtonBehaviour.HideAlways;
            this.grid1.Location = new System.Drawing.Point(70, 49);
            this.grid1.Name = "grid1";
            this.grid1.RowSelector.Visible = true;
            this.grid1.Size = new System.Drawing.Size(200, 155);
            this.grid1.TabIndex = 0;
            this.grid1.Text = "grid1";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Controls.Add(this.grid1);
            this.Name = "Form1";
            this.Text = "Form1";
            ((System.ComponentModel.ISupportInitialize)(this.grid1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
