/*
 * Fixed-size, top-most dialog that shows two caller-set message lines, with buttons to open
 * InstallLicenseDlg or to close. The constructor clears the designer's placeholder text, so both
 * labels stay empty until Message1 and Message2 are set.
 */
namespace Cysavan.Net.Internal.a_b {
	using System.ComponentModel;
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using Cysavan.Net.Internal;

	internal class LicenseDialog : System.Windows.Forms.Form {
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lbMessage1;
		private System.Windows.Forms.Label lbMessage2;

		public LicenseDialog() {
			InitializeComponent();
			lbMessage1.Text = string.Empty;
			lbMessage2.Text = string.Empty;
		}

		public string Message1 {
			get {
				return lbMessage1.Text;
			}
			set {
				lbMessage1.Text = value;
			}
		}

		public string Message2 {
			get {
				return lbMessage2.Text;
			}
			set {
				lbMessage2.Text = value;
			}
		}

		private void btnInstall_Click(object sender, System.EventArgs e) {
			InstallLicenseDlg dlg = new InstallLicenseDlg();
			// Opens the install dialog modally, owned by this one, and returns once it closes.
			dlg.ShowDialog(this);
		}

		private void btnClose_Click(object sender, System.EventArgs e) {
			Close();
		}

		protected override void Dispose(bool disposing) {
			// The components container is disposed only on explicit disposal, not from a
			// finalizer.
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseDialog));
			this.lbMessage1 = new System.Windows.Forms.Label();
			this.lbMessage2 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
			System.Windows.Forms.Button btnInstall = new System.Windows.Forms.Button();
			System.Windows.Forms.Button btnClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.Location = new System.Drawing.Point(0, 49);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(713, 13);
			label2.TabIndex = 9;
			label2.Text = "Contact http://www.vendor.example/contactus.aspx for instructions to obtain license." +
				"";
			// 
			// btnInstall
			// 
			btnInstall.Location = new System.Drawing.Point(651, 69);
			btnInstall.Name = "btnInstall";
			btnInstall.Size = new System.Drawing.Size(107, 23);
			btnInstall.TabIndex = 12;
			btnInstall.Text = "Install License";
			btnInstall.UseVisualStyleBackColor = true;
			btnInstall.Click += new System.EventHandler(this.btnInstall_Click);
			// 
			// btnClose
			// 
			btnClose.Location = new System.Drawing.Point(773, 69);
			btnClose.Name = "btnClose";
			btnClose.Size = new System.Drawing.Size(75, 23);
			btnClose.TabIndex = 11;
			btnClose.Text = "Close";
			btnClose.UseVisualStyleBackColor = true;
			btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// lbMessage1
			// 
			this.lbMessage1.AutoSize = true;
			this.lbMessage1.Location = new System.Drawing.Point(0, 6);
			this.lbMessage1.Name = "lbMessage1";
			this.lbMessage1.Size = new System.Drawing.Size(55, 13);
			this.lbMessage1.TabIndex = 13;
			this.lbMessage1.Text = "lbMessage1";
			// 
			// lbMessage2
			// 
			this.lbMessage2.AutoSize = true;
			this.lbMessage2.Location = new System.Drawing.Point(0, 23);
			this.lbMessage2.Name = "lbMessage2";
			this.lbMessage2.Size = new System.Drawing.Size(55, 13);
			this.lbMessage2.TabIndex = 14;
			this.lbMessage2.Text = "lbMessage2";
			// 
			// LicenseDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(860, 99);
			this.Controls.Add(this.lbMessage2);
			this.Controls.Add(this.lbMessage1);
			this.Controls.Add(btnInstall);
			this.Controls.Add(btnClose);
			this.Controls.Add(label2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LicenseDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Cysavan Grid - License Agreement";
			this.TopMost = true;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
