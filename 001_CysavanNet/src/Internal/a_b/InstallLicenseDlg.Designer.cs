using System;
using System.Drawing;
using System.Windows.Forms;

namespace Cysavan.Net.Internal.a_b
{
    partial class InstallLicenseDlg
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.RichTextBox tbLicense;
        private System.Windows.Forms.RichTextBox tbKey;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnInstall;
        private System.Windows.Forms.Label lbMessage;

		// <summary>
		// Dispose.
		// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InstallLicenseDlg));
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
            this.tbLicense = new System.Windows.Forms.RichTextBox();
            this.tbKey = new System.Windows.Forms.RichTextBox();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnInstall = new System.Windows.Forms.Button();
			this.lbMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(7, 13);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(47, 13);
            label1.TabIndex = 0;
            label1.Text = "Licence";
            
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(7, 41);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(28, 13);
            label2.TabIndex = 1;
            label2.Text = "Key";

            this.tbLicense.Location = new System.Drawing.Point(68, 9);
            this.tbLicense.Name = "textBox1";
            this.tbLicense.Size = new System.Drawing.Size(658, 24);
            this.tbLicense.TabIndex = 6;
            this.tbLicense.Text = "";
        	this.tbLicense.TextChanged += new EventHandler(tbLicense_TextChanged);

            this.tbKey.Location = new System.Drawing.Point(68, 36);
            this.tbKey.Name = "richTextBox1";
            this.tbKey.Size = new System.Drawing.Size(658, 24);
            this.tbKey.TabIndex = 7;
            this.tbKey.Text = "";
            this.tbKey.TextChanged += new EventHandler(tbKey_TextChanged);
            
            this.btnOk.Location = new System.Drawing.Point(651, 100);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 8;
            this.btnOk.Text = "Ok";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new EventHandler(btnOk_Click);

            this.btnInstall.Location = new System.Drawing.Point(552, 100);
            this.btnInstall.Name = "btn_Install";
            this.btnInstall.Size = new System.Drawing.Size(75, 23);
            this.btnInstall.TabIndex = 9;
            this.btnInstall.Text = "Install";
            this.btnInstall.UseVisualStyleBackColor = true;
            this.btnInstall.Click += new EventHandler(btnInstall_Click);

           this.lbMessage.AutoSize = true;
            this.lbMessage.Location = new System.Drawing.Point(10, 71);
            this.lbMessage.Name = "label3";
            this.lbMessage.Size = new System.Drawing.Size(49, 13);
            this.lbMessage.TabIndex = 10;
            this.lbMessage.Text = "lbMessage";
            
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(738, 130);
            this.Controls.Add(this.lbMessage);
            this.Controls.Add(this.btnInstall);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.tbKey);
            this.Controls.Add(this.tbLicense);
            this.Controls.Add(label2);
            this.Controls.Add(label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InstallLicenseDialog";
            this.ShowInTaskbar = false;
            this.Text = "Install License";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
