#pragma warning disable 1591

namespace Cysavan.Net.Design
{
	partial class FeatureControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.Panel _panel;
		private System.Windows.Forms.Label _label;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this._panel = new System.Windows.Forms.Panel();
			this._label = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// _panel
			// 
			this._panel.BackgroundImage = global::Cysavan.Net.Design.Resource.settings;
			this._panel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this._panel.Cursor = System.Windows.Forms.Cursors.Hand;
			this._panel.Dock = System.Windows.Forms.DockStyle.Top;
			this._panel.Location = new System.Drawing.Point(0, 0);
			this._panel.Name = "_panel";
			this._panel.Size = new System.Drawing.Size(99, 38);
			this._panel.TabIndex = 0;
			// 
			// _label
			// 
			this._label.Cursor = System.Windows.Forms.Cursors.Hand;
			this._label.Dock = System.Windows.Forms.DockStyle.Fill;
			this._label.Location = new System.Drawing.Point(0, 38);
			this._label.Name = "_label";
			this._label.Size = new System.Drawing.Size(99, 43);
			this._label.TabIndex = 1;
			this._label.Text = "_label";
			this._label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// FeatureControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._label);
			this.Controls.Add(this._panel);
			this.Name = "FeatureControl";
			this.Size = new System.Drawing.Size(99, 81);
			this.ResumeLayout(false);

		}
	}
}
#pragma warning restore 1591
