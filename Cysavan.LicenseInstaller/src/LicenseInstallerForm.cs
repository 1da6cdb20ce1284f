namespace Cysavan.LicenseInstaller
{
	using System;
	using System.ComponentModel;
	using System.Globalization;
	using System.Security.Cryptography;
	using System.Text;
	using System.Windows.Forms;
	using Microsoft.Win32;

	/// <summary>
	/// License registration form.
	/// </summary>
	/// <seealso cref="System.Windows.Forms.Form" />
	public class LicenseInstallerForm : Form
	{
		/// <summary>
		/// The public key.
		/// </summary>
		private static readonly byte[] publicKey = new byte[]
        {
            /* DSA public key blob */
        };

		/// <summary>
		/// The rejected activation key.
		/// </summary>
		private const string rejectedKey = "XXXXXXXXXXXXXXXX-XXXXXXXXXXXXXXXX-XXXXXXXXXXXXXXXX-XXXXXXXXXXXXXXXX-XXXXXXXXXXXXXXXX";

		/// <summary>
		/// The net grid key.
		/// </summary>
		private const string netGridKey = "NetGridKey";

		/// <summary>
		/// The net grid license.
		/// </summary>
		private const string netGridLicense = "NetGridLicense";

		/// <summary>
		/// The net suite key.
		/// </summary>
		private const string netSuiteKey = "NetSuiteKey";

		/// <summary>
		/// The net suite license.
		/// </summary>
		private const string netSuiteLicense = "NetSuiteLicense";

		/// <summary>
		/// The required components.
		/// </summary>
		private IContainer components;

		/// <summary>
		/// The message label.
		/// </summary>
		private Label lbMessage;

		/// <summary>
		/// The install button.
		/// </summary>
		private Button btnInstall;

		/// <summary>
		/// The ok button.
		/// </summary>
		private Button btnOk;

		/// <summary>
		/// The key text box.
		/// </summary>
		private RichTextBox tbKey;

		/// <summary>
		/// The license text box.
		/// </summary>
		private RichTextBox tbLicense;

		/// <summary>
		/// The describe label.
		/// </summary>
		private Label label7;

		/// <summary>
		/// The license information.
		/// </summary>
		private GroupBox gbLicenseInfo;

		/// <summary>
		/// The basic license radio button.
		/// </summary>
		private RadioButton rbBasicLicense;

		/// <summary>
		/// The suite license radio button.
		/// </summary>
		private RadioButton rbSuiteLicense;

		/// <summary>
		/// Initializes a new instance of the <see cref="LicenseInstallerForm"/> class.
		/// </summary>
		public LicenseInstallerForm()
		{
			this.InitializeComponent();
			this.lbMessage.Text = string.Empty;
			this.btnInstall.Enabled = false;
			// Loads any stored license for the checked type and sets the Install button; with no
			// type checked the license group stays disabled.
			this.OnLicenseTypeChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Checks the license.
		/// </summary>
		private void CheckLicense()
		{
			var license = this.tbLicense.Text;
			var key = this.tbKey.Text;
			if (!string.IsNullOrEmpty(license) && !string.IsNullOrEmpty(key))
			{
				if (VerifySignature(license, key))
				{
					// A grid license passes the same signature check, so it is refused here when
					// the suite type is selected.
					if (this.rbSuiteLicense.Checked && license.Contains("NetGrid User license"))
					{
						this.btnInstall.Enabled = false;
						this.lbMessage.Text = ".NetGrid license must not simply be copied. You should specify a .NetSuite license.";
					}
					else
					{
						this.btnInstall.Enabled = true;
						this.lbMessage.Text = string.Empty;
					}
				}
				else
				{
					this.btnInstall.Enabled = false;
					this.lbMessage.Text = "The license is not valid";
				}
			}
			else
			{
				this.btnInstall.Enabled = false;
				this.lbMessage.Text = string.Empty;
			}
		}

		/// <summary>
		/// Verifies the signature of the license.
		/// </summary>
		/// <param name="license">License</param>
		/// <param name="key">Key</param>
		/// <returns>True if success</returns>
		internal static bool VerifySignature(string license, string key)
		{
			bool result = false;
			if (!string.IsNullOrEmpty(license) && !string.IsNullOrEmpty(key))
			{
				// A key matching this placeholder is refused before parsing, whatever its
				// signature check would give.
				if (string.Compare(key.Trim().ToUpper(), rejectedKey) == 0)
				{
					return false;
				}

				byte[] keybin = StringToBytes(key);
				// A signature from this provider is 40 bytes; a key that fails to parse comes back
				// empty and stops here.
				if (keybin != null && keybin.Length == 40)
				{
					ASCIIEncoding encoding = new ASCIIEncoding();
					// The signature covers these ASCII bytes, so characters outside ASCII are
					// hashed as '?' and must have been signed the same way.
					byte[] trialbin = encoding.GetBytes(license);
					DSACryptoServiceProvider dsa = new DSACryptoServiceProvider();
					dsa.ImportCspBlob(publicKey);
					// VerifyData hashes the license with SHA-1 and checks the result against the
					// imported public key.
					result = dsa.VerifyData(trialbin, keybin);
				}
			}

			return result;
		}

		/// <summary>
		/// Convert string to bytes array.
		/// </summary>
		/// <param name="key">Key</param>
		/// <returns>Array of bytes</returns>
		internal static byte[] StringToBytes(string key)
		{
			bool error = true;
			byte[] result = new byte[40];

			// Dashes, braces and spaces are only separators; five groups of 16 hex digits give the
			// required 80 digits.
			key = key.Replace("-", string.Empty);
			key = key.Replace("{", string.Empty);
			key = key.Replace("}", string.Empty);
			key = key.Replace(" ", string.Empty);
			key = key.Trim();

			// Each byte takes two hex digits, so 80 digits map to 40 bytes, e.g. "0A1F" gives
			// 0x0A, 0x1F.
			if (key.Length == 40 * 2)
			{
				for (int i = 0; i < 40; i++)
				{
					char c0 = key[i * 2];
					char c1 = key[(i * 2) + 1];
					string str = c0.ToString() + c1;
					byte b;
					if (!byte.TryParse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out b))
					{
						error = false;
						break;
					}

					result[i] = b;
				}
			}
			else
			{
				error = false;
			}

			// A wrong length or a non-hex pair yields an empty array, never null.
			if (!error)
			{
				return new byte[0];
			}

			return result;
		}

		/// <summary>
		/// Called when the license text is changed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void tbLicense_TextChanged(object sender, EventArgs e)
		{
			this.CheckLicense();
		}

		/// <summary>
		/// Called when the key text is changed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void tbKey_TextChanged(object sender, EventArgs e)
		{
			this.CheckLicense();
		}

		/// <summary>
		/// Called when the ok button is clicked.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void btnOk_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Called when the install button is clicked.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void btnInstall_Click(object sender, EventArgs e)
		{
			try
			{
				var saved = true;
				// Opening HKLM for writing needs elevated rights; a denial throws and is handled
				// by the catch below.
				using (var software = Registry.LocalMachine.OpenSubKey("Software", true))
				{
					// &= does not short-circuit, so the 32-bit view is still written after a
					// failure here; both must succeed to report success.
					saved &= this.InstallLicense(software);

					// Only a 64-bit process writes the 32-bit view, through WOW6432Node.
					if (IntPtr.Size == 8)
					{
						using (var wow = software?.OpenSubKey("WOW6432Node", true))
						{
							saved &= this.InstallLicense(wow);
						}
					}
				}

				if (saved)
				{
					this.lbMessage.Text = string.Empty;
					MessageBox.Show("The license has been successfully installed", "Cysavan .Net Grid license", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				else
				{
					this.lbMessage.Text = "Failed to install the license. Try to install it manually.";
				}
			}
			catch
			{
				this.btnInstall.Enabled = false;
				this.lbMessage.Text = string.Empty;
				MessageBox.Show("Failed to install the license. Try to install it manually.", "Cysavan .Net Grid license", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Installs the license to the registry.
		/// </summary>
		/// <param name="key">The registry key.</param>
		/// <returns><c>true</c> if success, <c>false</c> in otherwise.</returns>
		private bool InstallLicense(RegistryKey key)
		{
			var saved = false;
			// Both names are null when no type is checked; the license group is disabled then, so
			// Install cannot be clicked.
			var npLic = this.rbBasicLicense.Checked ? netGridLicense : (this.rbSuiteLicense.Checked ? netSuiteLicense : null);
			var npKey = this.rbBasicLicense.Checked ? netGridKey : (this.rbSuiteLicense.Checked ? netSuiteKey : null);
			using (var cysavan = key?.OpenSubKey("Cysavan", true))
			{
				// A missing Cysavan subkey is created; a null parent key leaves saved false.
				if (key != null && cysavan == null)
				{
					using (var newCysavan = key.CreateSubKey("Cysavan"))
					{
						if (newCysavan != null)
						{
							// saved is set only after both values are written; an exception here
							// reaches the caller's catch.
							newCysavan.SetValue(npLic, this.tbLicense.Text.Trim());
							newCysavan.SetValue(npKey, this.tbKey.Text.Trim());
							saved = true;
						}
					}
				}
				else if (cysavan != null)
				{
					cysavan.SetValue(npLic, this.tbLicense.Text.Trim());
					cysavan.SetValue(npKey, this.tbKey.Text.Trim());
					saved = true;
				}

				this.lbMessage.Text = string.Empty;
			}

			return saved;
		}

		/// <summary>
		/// Called when any key is pressed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			var key = e.KeyCode;
			// This handler is wired to the form and to each input control and button, so Escape
			// closes the window wherever focus is.
			if (key == Keys.Escape)
			{
				this.Close();
			}
		}

		/// <summary>
		/// Called when the licence type changed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnLicenseTypeChanged(object sender, EventArgs e)
		{
			if (this.rbBasicLicense.Checked)
			{
				this.gbLicenseInfo.Text = this.rbBasicLicense.Text;
				this.gbLicenseInfo.Enabled = true;
				this.ReadLicense(netGridLicense, netGridKey);
			}
			else if (this.rbSuiteLicense.Checked)
			{
				this.gbLicenseInfo.Text = this.rbSuiteLicense.Text;
				this.gbLicenseInfo.Enabled = true;
				this.ReadLicense(netSuiteLicense, netSuiteKey);
			}
			else
			{
				this.gbLicenseInfo.Enabled = false;
			}

			// Re-validates the current text so the Install button and message follow the newly
			// selected type.
			this.CheckLicense();
		}

		/// <summary>
		/// Reads the license from the registry.
		/// </summary>
		/// <param name="nameLicense">The license name.</param>
		/// <param name="nameKey">The key name.</param>
		private void ReadLicense(string nameLicense, string nameKey)
		{
			try
			{
				// Opened read-only, so stored values load without the rights that installing
				// needs.
				using (var software = Registry.LocalMachine.OpenSubKey("Software"))
				{
					using (var cysavan = software?.OpenSubKey("Cysavan"))
					{
						var license = cysavan?.GetValue(nameLicense) as string;
						var key = cysavan?.GetValue(nameKey) as string;
						// Each assignment raises TextChanged and a check on a half-loaded pair;
						// the explicit check below sees both values.
						this.tbLicense.Text = license ?? string.Empty;
						this.tbKey.Text = key ?? string.Empty;
						this.CheckLicense();
						// A stored pair that fails the check leaves Install disabled without
						// showing an error.
						this.lbMessage.Text = string.Empty;
					}
				}
			}
			catch
			{
				// Any registry read error leaves empty fields rather than a message.
				this.tbLicense.Text = string.Empty;
				this.tbKey.Text = string.Empty;
				this.btnInstall.Enabled = false;
				this.lbMessage.Text = string.Empty;
			}
		}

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

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseInstallerForm));
			this.lbMessage = new System.Windows.Forms.Label();
			this.btnInstall = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.tbKey = new System.Windows.Forms.RichTextBox();
			this.tbLicense = new System.Windows.Forms.RichTextBox();
			System.Windows.Forms.Label lbKey;
			System.Windows.Forms.Label lbLicense;
			this.label7 = new System.Windows.Forms.Label();
			this.gbLicenseInfo = new System.Windows.Forms.GroupBox();
			this.rbBasicLicense = new System.Windows.Forms.RadioButton();
			this.rbSuiteLicense = new System.Windows.Forms.RadioButton();
			System.Windows.Forms.Label label1;
			System.Windows.Forms.Label label2;
			System.Windows.Forms.Label label3;
			System.Windows.Forms.Label label4;
			System.Windows.Forms.Label label5;
			System.Windows.Forms.Label label6;
			this.gbLicenseInfo.SuspendLayout();
			this.SuspendLayout();
			//
			// lbKey
			//
			lbKey = new System.Windows.Forms.Label();
			lbKey.AutoSize = true;
			lbKey.Location = new System.Drawing.Point(6, 56);
			lbKey.Name = "lbKey";
			lbKey.Size = new System.Drawing.Size(28, 13);
			lbKey.TabIndex = 12;
			lbKey.Text = "Key:";
			//
			// lbLicense
			//
			lbLicense = new System.Windows.Forms.Label();
			lbLicense.AutoSize = true;
			lbLicense.Location = new System.Drawing.Point(6, 28);
			lbLicense.Name = "lbLicense";
			lbLicense.Size = new System.Drawing.Size(47, 13);
			lbLicense.TabIndex = 11;
			lbLicense.Text = "License:";
			//
			// label1
			//
			label1 = new System.Windows.Forms.Label();
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(7, 25);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(487, 13);
			label1.TabIndex = 18;
			label1.Text = "applications, using the Cysavan’s components can not work under the debugger or in the design mode. ";
			//
			// label2
			//
			label2 = new System.Windows.Forms.Label();
			label2.AutoSize = true;
			label2.Location = new System.Drawing.Point(7, 9);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(714, 13);
			label2.TabIndex = 19;
			label2.Text = "Cysavan’s components can be used without a license key for a 30-day trial period. After this period, these components can raise license exceptions and ";
			//
			// label3
			//
			label3 = new System.Windows.Forms.Label();
			label3.AutoSize = true;
			label3.Location = new System.Drawing.Point(7, 48);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(286, 13);
			label3.TabIndex = 20;
			label3.Text = "The license for Cysavan’s components consists of two parts: ";
			//
			// label4
			//
			label4 = new System.Windows.Forms.Label();
			label4.AutoSize = true;
			label4.Location = new System.Drawing.Point(23, 63);
			label4.Name = "label4";
			label4.Size = new System.Drawing.Size(50, 13);
			label4.TabIndex = 21;
			label4.Text = "- License";
			//
			// label5
			//
			label5 = new System.Windows.Forms.Label();
			label5.AutoSize = true;
			label5.Location = new System.Drawing.Point(23, 78);
			label5.Name = "label5";
			label5.Size = new System.Drawing.Size(80, 13);
			label5.TabIndex = 22;
			label5.Text = "- Activation key";
			//
			// label6
			//
			label6 = new System.Windows.Forms.Label();
			label6.AutoSize = true;
			label6.Location = new System.Drawing.Point(7, 102);
			label6.Name = "label6";
			label6.Size = new System.Drawing.Size(657, 13);
			label6.TabIndex = 23;
			label6.Text = "Both, license and key are stored in the system registry HKEY_LOCAL_MACHINE\\SOFTWARE\\Cysavan under NetGridLicense/NetGridKey ";
			//
			// lbMessage
			//
			this.lbMessage.AutoSize = true;
			this.lbMessage.Location = new System.Drawing.Point(9, 86);
			this.lbMessage.Name = "lbMessage";
			this.lbMessage.Size = new System.Drawing.Size(49, 13);
			this.lbMessage.TabIndex = 17;
			this.lbMessage.Text = "message";
			//
			// btnInstall
			//
			this.btnInstall.Location = new System.Drawing.Point(551, 115);
			this.btnInstall.Name = "btnInstall";
			this.btnInstall.Size = new System.Drawing.Size(75, 23);
			this.btnInstall.TabIndex = 16;
			this.btnInstall.Text = "Install...";
			this.btnInstall.UseVisualStyleBackColor = true;
			this.btnInstall.Click += new System.EventHandler(this.btnInstall_Click);
			this.btnInstall.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
			//
			// btnOk
			//
			this.btnOk.Location = new System.Drawing.Point(650, 115);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.TabIndex = 15;
			this.btnOk.Text = "Ok";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			this.btnOk.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
			//
			// tbKey
			//
			this.tbKey.Location = new System.Drawing.Point(67, 51);
			this.tbKey.Multiline = false;
			this.tbKey.Name = "tbKey";
			this.tbKey.Size = new System.Drawing.Size(658, 24);
			this.tbKey.TabIndex = 14;
			this.tbKey.Text = string.Empty;
			this.tbKey.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
			this.tbKey.TextChanged += new System.EventHandler(this.tbKey_TextChanged);
			//
			// tbLicense
			//
			this.tbLicense.Location = new System.Drawing.Point(67, 24);
			this.tbLicense.Multiline = false;
			this.tbLicense.Name = "tbLicense";
			this.tbLicense.Size = new System.Drawing.Size(658, 24);
			this.tbLicense.TabIndex = 13;
			this.tbLicense.Text = string.Empty;
			this.tbLicense.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
			this.tbLicense.TextChanged += new System.EventHandler(this.tbLicense_TextChanged);
			//
			// label7
			//
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(7, 117);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(527, 13);
			this.label7.TabIndex = 24;
			this.label7.Text = "or NetSuiteLicense/NetSuiteKey string keys. The installer will add the license information to the system registry.";
			//
			// gbLicenseInfo
			//
			this.gbLicenseInfo.Controls.Add(lbLicense);
			this.gbLicenseInfo.Controls.Add(lbKey);
			this.gbLicenseInfo.Controls.Add(this.tbLicense);
			this.gbLicenseInfo.Controls.Add(this.tbKey);
			this.gbLicenseInfo.Controls.Add(this.btnOk);
			this.gbLicenseInfo.Controls.Add(this.btnInstall);
			this.gbLicenseInfo.Controls.Add(this.lbMessage);
			this.gbLicenseInfo.Location = new System.Drawing.Point(5, 198);
			this.gbLicenseInfo.Name = "gbLicenseInfo";
			this.gbLicenseInfo.Size = new System.Drawing.Size(731, 145);
			this.gbLicenseInfo.TabIndex = 25;
			this.gbLicenseInfo.TabStop = false;
			this.gbLicenseInfo.Text = "License information";
			//
			// rbBasicLicense
			//
			this.rbBasicLicense.AutoSize = true;
			this.rbBasicLicense.Location = new System.Drawing.Point(26, 145);
			this.rbBasicLicense.Name = "rbBasicLicense";
			this.rbBasicLicense.Size = new System.Drawing.Size(107, 17);
			this.rbBasicLicense.TabIndex = 26;
			this.rbBasicLicense.TabStop = true;
			this.rbBasicLicense.Text = ".Net Grid License";
			this.rbBasicLicense.UseVisualStyleBackColor = true;
			this.rbBasicLicense.CheckedChanged += new System.EventHandler(this.OnLicenseTypeChanged);
			//
			// rbSuiteLicense
			//
			this.rbSuiteLicense.AutoSize = true;
			this.rbSuiteLicense.Location = new System.Drawing.Point(26, 163);
			this.rbSuiteLicense.Name = "rbSuiteLicense";
			this.rbSuiteLicense.Size = new System.Drawing.Size(334, 17);
			this.rbSuiteLicense.TabIndex = 27;
			this.rbSuiteLicense.TabStop = true;
			this.rbSuiteLicense.Text = ".Net Suite License (.Net Grid + Inspector + Logger + Tooltips + ...)";
			this.rbSuiteLicense.UseVisualStyleBackColor = true;
			this.rbSuiteLicense.CheckedChanged += new System.EventHandler(this.OnLicenseTypeChanged);
			//
			// LicenseInstallerForm
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(748, 350);
			this.Controls.Add(this.rbSuiteLicense);
			this.Controls.Add(this.rbBasicLicense);
			this.Controls.Add(this.gbLicenseInfo);
			this.Controls.Add(this.label7);
			this.Controls.Add(label6);
			this.Controls.Add(label5);
			this.Controls.Add(label4);
			this.Controls.Add(label3);
			this.Controls.Add(label2);
			this.Controls.Add(label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LicenseInstallerForm";
			this.Text = "Cysavan license installer";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
			this.gbLicenseInfo.ResumeLayout(false);
			this.gbLicenseInfo.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
