/*
 * Lets the user enter a license and a key, checks the pair with Encoder.Check on every edit, and
 * on Install sends both through a ServiceChannel and then reads the registry to confirm that they
 * were stored. The constructor fills both boxes from two values under a LocalMachine subkey when
 * both are non-empty. Those assignments fire TextChanged, so CheckLicense already runs during
 * construction. btnInstall is enabled only while CheckLicense finds both fields non-empty and
 * accepted by Encoder.Check, and lbMessage holds the single status line.
 */
using System;
using System.Security;
using System.Windows.Forms;
using Cysavan.Net.Internal.Common;

namespace Cysavan.Net.Internal.a_b
{
	// <summary>
	// Dialog for install license.
	// </summary>
    internal partial class InstallLicenseDlg : Form
    {
		// <summary>
		// Constructor.
		// </summary>
		public InstallLicenseDlg()
		{
			InitializeComponent();
			
			// by default
			lbMessage.Text 
				= string.Empty;
			
			btnInstall.Enabled 
				= false;
			
			// Any exception while reading the registry, such as a SecurityException from
			// OpenSubKey, lands in the catch, which resets the form to empty boxes and a disabled
			// Install button.
			try
			{
				using (Microsoft.Win32.RegistryKey
				       	hKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Cysavan.Net.Internal.Common.StringDecoder.Decode(new byte[] {98,208,68,233,19,75,85,14,56,69,128,166,33,108,34,215})))
				{
					// The null-conditional calls let a missing outer or inner subkey yield null
					// values instead of throwing, so filling the boxes is simply skipped.
					using (Microsoft.Win32.RegistryKey
						key = hKey?.OpenSubKey(Cysavan.Net.Internal.Common.StringDecoder.Decode(new byte[] {82,126,72,172,185,80,154,249})))
					{
						string license = key?.GetValue(Cysavan.Net.Internal.Common.StringDecoder.Decode(new byte[] {172,183,36,36,20,223,223,184,158,37,141,215,13,172,164,197})) as string;
						string user = key?.GetValue(Cysavan.Net.Internal.Common.StringDecoder.Decode(new byte[] {54,193,41,164,40,143,18,33,233,208,80,242,183,145,123,63})) as string;
					
						// The boxes are filled only when both values are present; a stored license
						// without a key, or the reverse, is ignored.
						if (!string.IsNullOrEmpty(license) && !string.IsNullOrEmpty(user))
						{
							tbLicense.Text 
								= license;
							
							tbKey.Text
								= user;
						
							// Setting tbLicense first runs CheckLicense while the key box is still
							// empty, which takes the else branch. Setting tbKey then checks the
							// full pair, and this call checks it once more.
							CheckLicense();
							
							// The message is cleared even when the stored pair fails
							// Encoder.Check, so an invalid stored pair shows no error while
							// Install stays disabled.
							lbMessage.Text 
								= string.Empty;				
						}
					}
				}			
			}
			catch
			{
				tbLicense.Text 
					= string.Empty;
				
				tbKey.Text
					= string.Empty;
						
				btnInstall.Enabled
					= false;
			
				lbMessage.Text 
					= string.Empty;			
			}
		}
		
        void btnOk_Click(object sender, EventArgs e)
        {
        	Close();
        }		

		// <summary>
		// Check 
		// </summary>
		private void CheckLicense()
		{
			// Encoder.Check is called only when both fields are non-empty, so partial input never
			// shows the error text.
			if (!string.IsNullOrEmpty(tbLicense.Text) &&
				!string.IsNullOrEmpty(tbKey.Text))
			{
				if (Encoder.Check(tbLicense.Text, tbKey.Text))
				{
					btnInstall.Enabled = true;
					lbMessage.Text = string.Empty;		
				}
				else
				{
					btnInstall.Enabled = false;
					// A rejected pair disables Install and shows the text returned by
					// StringDecoder.Decode.
					lbMessage.Text = Cysavan.Net.Internal.Common.StringDecoder.Decode(new byte[] {51,1,215,25,60,253,173,106,101,80,213,216,251,73,162,216,178,177,139,203,121,79,179,202,238,175,229,100,115,70,146,2,26,181,144,186,243,27,53,105,13,134,112,90,214,72,1,115,40,240,18,71,154,255,210,66,8,215,52,90,239,29,156,70,37,45,185,142,63,185,185});
				}
			}
			else
			{
				btnInstall.Enabled
					= false;
		
				lbMessage.Text 
					= string.Empty;
			}
		}
		
		// <summary>
		// Text change handler for license trextbox.
		// </summary>
		private void tbLicense_TextChanged(object sender, EventArgs e)
		{
			CheckLicense();
		}
		
		// <summary>
		// Text change handler for key textbox.
		// </summary>
		private void tbKey_TextChanged(object sender, EventArgs e)
		{
			CheckLicense();
		}
		
		// <summary>
		// Install license.
		// </summary>
		private void btnInstall_Click(object sender, EventArgs e)
		{
			// Because the message is cleared first, an open channel whose registry readback does
			// not match ends with an empty message.
			lbMessage.Text
				= string.Empty;
			
			using (ServiceChannel
				channel = new ServiceChannel(Cysavan.Net.Internal.Common.StringDecoder.Decode(new byte[] {158,60,23,131,140,114,157,190,161,174,175,246,205,70,34,139,245,56,207,110,81,80,238,165})))
			{
				if (channel.IsOpen)
				{
					// The request is the license and the key, surrounded by three fixed strings
					// from StringDecoder.Decode placed before, between and after them.
					System.Text.StringBuilder builder = new System.Text.StringBuilder();
					
					builder.Append(Cysavan.Net.Internal.Common.StringDecoder.Decode(new byte[] {60,47,149,224,173,6,238,29,5,216,129,126,161,89,57,136}));
					builder.Append(tbLicense.Text);
					builder.Append(Cysavan.Net.Internal.Common.StringDecoder.Decode(new byte[] {44,31,147,88,162,139,61,202}));
					builder.Append(tbKey.Text);
					builder.Append(Cysavan.Net.Internal.Common.StringDecoder.Decode(new byte[] {102,233,72,141,85,50,146,203}));
				
					channel.Write(builder.ToString());
					
					// The fixed 200 ms pause sits between the write and the registry readback.
					// Nothing waits for a reply, so the check succeeds only if the values are
					// stored within that time.
					System.Threading.Thread.Sleep(200);
					
					using (Microsoft.Win32.RegistryKey
					       	hKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Cysavan.Net.Internal.Common.StringDecoder.Decode(new byte[] {98,208,68,233,19,75,85,14,56,69,128,166,33,108,34,215})))
					{
						using (Microsoft.Win32.RegistryKey
						       	key = hKey?.OpenSubKey(Cysavan.Net.Internal.Common.StringDecoder.Decode(new byte[] {82,126,72,172,185,80,154,249})))
						{
							string license = key?.GetValue(Cysavan.Net.Internal.Common.StringDecoder.Decode(new byte[] {172,183,36,36,20,223,223,184,158,37,141,215,13,172,164,197})) as string;
							string user = key?.GetValue(Cysavan.Net.Internal.Common.StringDecoder.Decode(new byte[] {54,193,41,164,40,143,18,33,233,208,80,242,183,145,123,63})) as string;
					
							// object.Equals accepts the null that a missing subkey or value
							// produces, so an absent value counts as a mismatch and leaves
							// lbMessage empty.
							if (object.Equals(license, tbLicense.Text) && 
							    object.Equals(user, tbKey.Text))
							{
								lbMessage.Text
									= Cysavan.Net.Internal.Common.StringDecoder.Decode(new byte[] {140,41,177,172,3,10,190,216,31,76,41,70,10,252,176,255,33,246,213,152,125,108,203,187,171,55,1,247,86,145,39,255,102,179,235,222,17,151,11,128,208,45,44,143,151,168,244,105,12,187,218,202,106,129,22,245,179,154,244,208,1,216,156,231,194,112,72,72,157,198,138,28,158,3,211,68,177,82,202,63,80,228,147,252,33,246,213,152,125,108,203,187,171,55,1,247,86,145,39,255,102,179,235,222,17,151,11,128,208,45,44,143,151,168,244,105,12,187,218,202,106,129,22,245,179,154,244,208,1,216,156,231,194,112,72,72,157,198,138});
							}
						}
					}
				}
				else
				{
					// No request is sent when the channel is not open; only this message is shown.
					lbMessage.Text
						= Cysavan.Net.Internal.Common.StringDecoder.Decode(new byte[] {185,88,125,93,217,120,237,153,13,47,80,86,25,68,199,140,178,177,139,203,121,79,179,202,238,175,229,100,115,70,146,2,26,181,144,186,243,27,53,105,13,134,112,90,214,72,1,115,40,240,18,71,154,255,210,66,8,215,52,90,239,29,156,70,37,45,185,142,63,185,185});
				}
			}
		}
    }
}
