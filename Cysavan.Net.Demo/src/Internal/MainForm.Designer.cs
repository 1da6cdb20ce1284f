using System.Drawing;
using System.Windows.Forms;
using System;
namespace Cysavan.Net.Demo.Internal
{
	partial class MainForm
	{
		private System.Windows.Forms.SplitContainer splitContainer1;
		private ExamplesList examplesList;
		private ExampleHolder exampleHolder;
		private System.Windows.Forms.StatusStrip statusStrip1;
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
			if (disposing)
			{
				// Clean all content of Cysavan directory
				try
				{
					string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Cysavan");
					if (System.IO.Directory.Exists(dir))
					{
						System.IO.Directory.Delete(dir, true);
					}
				}
				catch (Exception)
				{ }
			}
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.examplesList = new ExamplesList();
			this.exampleHolder = new ExampleHolder();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.examplesList);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.exampleHolder);
			this.splitContainer1.Panel2.Controls.Add(this.statusStrip1);
			this.splitContainer1.Size = new System.Drawing.Size(1123, 676);
			this.splitContainer1.SplitterDistance = 223;
			this.splitContainer1.SplitterWidth = 2;
			this.splitContainer1.TabIndex = 2;
			// 
			// examplesList
			// 
			this.examplesList.BackColor = System.Drawing.SystemColors.ControlDark;
			this.examplesList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.examplesList.Holder = null;
			this.examplesList.Location = new System.Drawing.Point(0, 0);
			this.examplesList.Name = "examplesList";
			this.examplesList.Size = new System.Drawing.Size(219, 672);
			this.examplesList.TabIndex = 0;
			// 
			// exampleHolder
			// 
			this.exampleHolder.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.exampleHolder.Dock = System.Windows.Forms.DockStyle.Fill;
			this.exampleHolder.Location = new System.Drawing.Point(0, 0);
			this.exampleHolder.Name = "exampleHolder";
			this.exampleHolder.Size = new System.Drawing.Size(894, 650);
			this.exampleHolder.TabIndex = 0;
			// 
			// statusStrip1
			// 
			this.statusStrip1.Location = new System.Drawing.Point(0, 650);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(894, 22);
			this.statusStrip1.TabIndex = 1;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1123, 676);
			this.Controls.Add(this.splitContainer1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "MainForm";
			this.Text = "Cysavan .Net Grid samples";
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.Panel2.PerformLayout();
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
