using System;
using System.Drawing;
using System.Windows.Forms;

namespace Cysavan.Net.Internal.a_b
{
	partial class IllegalUsingDlg
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label lbLicense;
		private System.Windows.Forms.Label lbKey;
		private System.Windows.Forms.RichTextBox tbLicense;
		private System.Windows.Forms.RichTextBox tbKey;
		private System.Windows.Forms.Label lbMessage;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IllegalUsingDlg));
			this.lbLicense = new System.Windows.Forms.Label();
			this.lbKey = new System.Windows.Forms.Label();
			this.tbLicense = new System.Windows.Forms.RichTextBox();
			this.tbKey = new System.Windows.Forms.RichTextBox();
			this.lbMessage = new System.Windows.Forms.Label();
			System.Windows.Forms.Button btnClose = new System.Windows.Forms.Button();
			System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
			System.Windows.Forms.Button btnInstall = new System.Windows.Forms.Button();
			this.SuspendLayout();
			
			btnClose.Location = new System.Drawing.Point(716, 167);
			btnClose.Name = "btnClose";
			btnClose.Size = new System.Drawing.Size(75, 23);
			btnClose.TabIndex = 0;
			btnClose.Text = "Close";
			btnClose.UseVisualStyleBackColor = true;
			btnClose.Click += new EventHandler(btnClose_Click);
			
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(2, 99);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(633, 13);
			label1.TabIndex = 6;
			label1.Text = "You must use correct license key to install library on your machine. Please pleas" +
				"e contact us support@contoso.example";
			
			label2.AutoSize = true;
			label2.Location = new System.Drawing.Point(2, 114);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(260, 13);
			label2.TabIndex = 7;
			label2.Text = "or install it.";
			
			label3.AutoSize = true;
			label3.Location = new System.Drawing.Point(2, 138);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(713, 13);
			label3.TabIndex = 8;
			label3.Text = "If computer is offline or has no connection to internet, then contact with Contoso" +
				" Customer Care Desk";
			
			btnInstall.Location = new System.Drawing.Point(616, 167);
			btnInstall.Name = "btnInstall";
			btnInstall.Size = new System.Drawing.Size(89, 23);
			btnInstall.TabIndex = 10;
			btnInstall.Text = "Install license";
			btnInstall.UseVisualStyleBackColor = true;
			btnInstall.Click += new EventHandler(btnInstall_Click);
			
			this.lbLicense.AutoSize = true;
			this.lbLicense.Location = new System.Drawing.Point(2, 35);
			this.lbLicense.Name = "label1";
			this.lbLicense.Size = new System.Drawing.Size(50, 13);
			this.lbLicense.TabIndex = 2;
			this.lbLicense.Text = "License";
			
			this.lbKey.AutoSize = true;
			this.lbKey.Location = new System.Drawing.Point(2, 58);
			this.lbKey.Name = "label2";
			this.lbKey.Size = new System.Drawing.Size(31, 13);
			this.lbKey.TabIndex = 3;
			this.lbKey.Text = "Key";
			
			this.tbLicense.Location = new System.Drawing.Point(58, 32);
			this.tbLicense.Name = "license";
			this.tbLicense.ReadOnly = true;
			this.tbLicense.Size = new System.Drawing.Size(739, 23);
			this.tbLicense.TabIndex = 4;
			this.tbLicense.Text = "";
			
			this.tbKey.Location = new System.Drawing.Point(58, 55);
			this.tbKey.Name = "tbKey";
			this.tbKey.ReadOnly = true;
			this.tbKey.Size = new System.Drawing.Size(739, 23);
			this.tbKey.TabIndex = 5;
			this.tbKey.Text = "";
			
			this.lbMessage.AutoSize = true;
			this.lbMessage.Location = new System.Drawing.Point(2, 5);
			this.lbMessage.Name = "lbMessage";
			this.lbMessage.Size = new System.Drawing.Size(53, 13);
			this.lbMessage.TabIndex = 9;
			this.lbMessage.Text = "lbMessage";
			
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(799, 196);
			this.Controls.Add(btnInstall);
			this.Controls.Add(this.lbMessage);
			this.Controls.Add(label3);
			this.Controls.Add(label2);
			this.Controls.Add(label1);
			this.Controls.Add(this.tbKey);
			this.Controls.Add(this.tbLicense);
			this.Controls.Add(this.lbKey);
			this.Controls.Add(this.lbLicense);
			this.Controls.Add(btnClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "IllegalUsingDlg";
			this.ShowInTaskbar = false;
			this.Text = "Error";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
