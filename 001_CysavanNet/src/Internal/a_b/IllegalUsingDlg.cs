/*
 * Shows an error dialog with a message about a server host plus a license and a key that callers
 * supply through properties, and lets the user close it or open InstallLicenseDlg. Setting Host
 * rewrites lbMessage at once, so the message follows the last Host assigned. License and Key have
 * no backing fields and read or write the read-only text boxes directly, so their values are
 * whatever the boxes hold.
 */
using System;
using System.Windows.Forms;

namespace Cysavan.Net.Internal.a_b
{
	// <summary>
	// Dialog is displayed when library is not used correctly.
	// </summary>
	internal partial class IllegalUsingDlg : Form
	{
		private string host;
		
		// <summary>
		// Consructor.
		// </summary>
		public IllegalUsingDlg()
		{			
			InitializeComponent();			
		}
		
		// <summary>
		// Server host name.
		// </summary>
		public string Host
		{
			get
			{
				return host;
			}
			set
			{
				host = value;
				
				// The text from StringDecoder.Decode serves as the format string, and host ??
				// string.Empty supplies an empty argument when Host is set to null.
				lbMessage.Text = string.Format(Cysavan.Net.Internal.Common.StringDecoder.Decode(new byte[] {200,202,237,248,92,5,76,109,0,121,144,202,213,146,229,31,254,201,167,216,165,123,251,255,254,24,72,128,161,53,104,154,114,65,251,238,85,190,209,206,90,95,24,19,193,115,207,23,47,114,38,37,247,72,6,123,32,147,228,154,57,244,157,32,214,176,232,154,149,104,218,138,60,160,16,180,207,242,101,94,156,240,145,153,146,0,214,101,220,174,42,13,63,116,124,144,137,76,218,165,202,72,161,105,156,16,235,102,17,239,120,15,118,84,24,141,217,109,0,150,114,78,51,50,114,234,135,137,255,116,181,226,200,62,223,139,89,148,162,164,239,219,243,78,17,164,244,127,207,17,211,210,94,100,179,241,38,13,134,192,208,40,61,72,48,78,78,121,45}), host ?? string.Empty);
			}
		}
		
		// <summary>
		// License key.
		// </summary>
		public string License
		{
			get
			{
				return tbLicense.Text;
			}
			set
			{
				tbLicense.Text = value;
			}
		}
		
		// <summary>
		// User key.
		// </summary>
		public string Key
		{
			get
			{
				return tbKey.Text;
			}
			set
			{
				tbKey.Text = value;
			}
		}

        /// <summary>
        /// Only closes this dialog; the license and key shown are left as they are.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
        	Close();
        }

        private void btnInstall_Click(object sender, EventArgs e)
        {
        	InstallLicenseDlg dlg = new InstallLicenseDlg();
			
			// ShowDialog blocks until the install dialog closes, with this dialog as its owner.
			dlg.ShowDialog(this);        	
        }		
	}
}
