namespace Cysavan.Net.Tests.LicenseInstaller
{
	using System;
	using System.Reflection;
	using System.Windows.Forms;
	using Cysavan.LicenseInstaller;
	using Microsoft.Win32;
	using Xunit;

	/// <summary>
	/// The license installer driven through its own main form.
	/// </summary>
	public class LicenseInstallerFormTests
	{
		/// <summary>
		/// A licence with a key that is not 80 hex digits, or that is the XXXX placeholder, is refused
		/// with the form's message and Install stays disabled; a well-formed key reaches the signature
		/// check, whose embedded public key is empty, so it can never pass.
		/// </summary>
		[Fact]
		public void TypedLicenseAndKeyAreRefused()
		{
			using (var form = new LicenseInstallerForm())
			{
				var group = Field<GroupBox>(form, "gbLicenseInfo");
				var install = Field<Button>(form, "btnInstall");
				var message = Field<Label>(form, "lbMessage");
				var license = Field<RichTextBox>(form, "tbLicense");
				var key = Field<RichTextBox>(form, "tbKey");

				// No licence type is checked when the form is made, so the licence group is disabled.
				// (Once shown, the first radio button takes the focus and gets checked.)
				Assert.False(group.Enabled);

				form.Show();
				Application.DoEvents();
				Field<RadioButton>(form, "rbBasicLicense").Checked = true;
				Application.DoEvents();
				Assert.True(group.Enabled);

				license.Text = "Test User license";
				key.Text = "1234-ABCD";
				Application.DoEvents();
				Assert.Equal("The license is not valid", message.Text);
				Assert.False(install.Enabled);

				key.Text = "xxxxxxxxxxxxxxxx-xxxxxxxxxxxxxxxx-xxxxxxxxxxxxxxxx-xxxxxxxxxxxxxxxx-xxxxxxxxxxxxxxxx";
				Application.DoEvents();
				Assert.Equal("The license is not valid", message.Text);
				Assert.False(install.Enabled);

				var error = Record.Exception(() => key.Text = WellFormedKey);
				Assert.NotNull(error);
				Assert.Contains("ImportCspBlob", error.StackTrace);
				Assert.False(install.Enabled);

				form.Close();
			}
		}

		/// <summary>
		/// Choosing a licence type shows the values stored for that type under
		/// HKLM\Software\Cysavan (empty when none are stored) in place of the typed text.
		/// </summary>
		[Fact]
		public void ChoosingTypeShowsStoredValues()
		{
			using (var form = new LicenseInstallerForm())
			{
				var license = Field<RichTextBox>(form, "tbLicense");
				var key = Field<RichTextBox>(form, "tbKey");

				Field<RadioButton>(form, "rbSuiteLicense").Checked = true;
				Assert.Equal(".Net Suite License (.Net Grid + Inspector + Logger + Tooltips + ...)", Field<GroupBox>(form, "gbLicenseInfo").Text);
				Assert.Equal(Stored("NetSuiteLicense"), license.Text);
				Assert.Equal(Stored("NetSuiteKey"), key.Text);

				license.Text = "typed";
				key.Text = "typed";
				Field<RadioButton>(form, "rbBasicLicense").Checked = true;
				Assert.Equal(Stored("NetGridLicense"), license.Text);
				Assert.Equal(Stored("NetGridKey"), key.Text);
				Assert.Equal(string.Empty, Field<Label>(form, "lbMessage").Text);
			}
		}

		/// <summary>
		/// Installing writes the trimmed texts under a Cysavan subkey of the given key, named after
		/// the checked type, creating the subkey when missing and overwriting it otherwise; a missing
		/// parent key (as WOW6432Node is under Mono) gives false.
		/// </summary>
		[Fact]
		public void InstallWritesValuesOfCheckedTypeUnderCysavanSubkey()
		{
			var scratch = @"Software\Cysavan.LicenseInstaller.Tests-" + Guid.NewGuid().ToString("N");
			try
			{
				using (var parent = Registry.CurrentUser.CreateSubKey(scratch))
				using (var form = new LicenseInstallerForm())
				{
					var install = typeof(LicenseInstallerForm).GetMethod("InstallLicense", BindingFlags.Instance | BindingFlags.NonPublic);
					Field<RadioButton>(form, "rbSuiteLicense").Checked = true;
					Field<RichTextBox>(form, "tbLicense").Text = "  Suite user  ";
					Field<RichTextBox>(form, "tbKey").Text = " 12-34 ";

					Assert.True((bool)install.Invoke(form, new object[] { parent }));
					using (var cysavan = parent.OpenSubKey("Cysavan"))
					{
						Assert.Equal("Suite user", cysavan.GetValue("NetSuiteLicense"));
						Assert.Equal("12-34", cysavan.GetValue("NetSuiteKey"));
						Assert.Null(cysavan.GetValue("NetGridLicense"));
					}

					Field<RadioButton>(form, "rbBasicLicense").Checked = true;
					Field<RichTextBox>(form, "tbLicense").Text = "Grid user";
					Field<RichTextBox>(form, "tbKey").Text = "56";
					Assert.True((bool)install.Invoke(form, new object[] { parent }));
					using (var cysavan = parent.OpenSubKey("Cysavan"))
					{
						Assert.Equal("Grid user", cysavan.GetValue("NetGridLicense"));
						Assert.Equal("56", cysavan.GetValue("NetGridKey"));
						Assert.Equal("Suite user", cysavan.GetValue("NetSuiteLicense"));
					}

					Assert.False((bool)install.Invoke(form, new object[] { null }));
				}
			}
			finally
			{
				Registry.CurrentUser.DeleteSubKeyTree(scratch, false);
			}
		}

		/// <summary>
		/// A typed key is read as 80 hex digits, dashes, braces and spaces being separators, into
		/// 40 bytes; a key with a pair that is no hex number gives none.
		/// </summary>
		[Fact]
		public void KeyTextGivesFortyBytesOrNone()
		{
			var read = typeof(LicenseInstallerForm).GetMethod("StringToBytes", BindingFlags.Static | BindingFlags.NonPublic);

			var bytes = (byte[])read.Invoke(null, new object[] { "{0123456789abcdef 0123456789abcdef 0123456789abcdef 0123456789abcdef 0123456789abcdef}" });

			Assert.Equal(40, bytes.Length);
			Assert.Equal(new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF }, new ArraySegment<byte>(bytes, 0, 8));
			Assert.Equal(0xEF, bytes[39]);
			Assert.Empty((byte[])read.Invoke(null, new object[] { WellFormedKey.Replace('F', 'G') }));
		}

		/// <summary>
		/// A well-formed key: five groups of 16 hex digits.
		/// </summary>
		private const string WellFormedKey = "0123456789ABCDEF-0123456789ABCDEF-0123456789ABCDEF-0123456789ABCDEF-0123456789ABCDEF";

		/// <summary>
		/// Gets a private field of the form.
		/// </summary>
		private static T Field<T>(object form, string name)
		{
			return (T)typeof(LicenseInstallerForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
		}

		/// <summary>
		/// Reads a value stored under HKLM\Software\Cysavan, or empty.
		/// </summary>
		private static string Stored(string name)
		{
			using (var cysavan = Registry.LocalMachine.OpenSubKey(@"Software\Cysavan"))
			{
				return cysavan?.GetValue(name) as string ?? string.Empty;
			}
		}
	}
}
