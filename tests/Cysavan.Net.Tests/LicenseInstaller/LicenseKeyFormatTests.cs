namespace Cysavan.Net.Tests.LicenseInstaller
{
	using System;
	using System.Reflection;
	using Cysavan.LicenseInstaller;
	using Xunit;

	/// <summary>
	/// The installer's rules for reading a typed activation key.
	/// </summary>
	public class LicenseKeyFormatTests
	{
		[Theory]
		[InlineData(LicenseInstallerFormTests.WellFormedKey)]
		[InlineData("{0123456789abcdef 0123456789abcdef 0123456789abcdef 0123456789abcdef 0123456789abcdef}")]
		[InlineData("  0123456789ABCDEF0123456789ABCDEF0123456789ABCDEF0123456789ABCDEF0123456789ABCDEF  ")]
		public void SeparatorsAreIgnoredAndHexPairsGiveFortyBytes(string key)
		{
			var bytes = StringToBytes(key);

			Assert.Equal(40, bytes.Length);
			Assert.Equal(new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF }, new ArraySegment<byte>(bytes, 0, 8));
			Assert.Equal(0xEF, bytes[39]);
		}

		[Theory]
		[InlineData("0123456789ABCDEF-0123456789ABCDEF-0123456789ABCDEF-0123456789ABCDEF-0123456789ABCDEF0")]
		[InlineData("0123456789ABCDEF-0123456789ABCDEF-0123456789ABCDEF-0123456789ABCDEF-0123456789ABCDEG")]
		public void WrongLengthOrNonHexGivesEmpty(string key)
		{
			Assert.Empty(StringToBytes(key));
		}

		[Theory]
		[InlineData(null, LicenseInstallerFormTests.WellFormedKey)]
		[InlineData("Test User license", "")]
		public void MissingLicenseOrKeyIsRefused(string license, string key)
		{
			Assert.False(Verify(license, key));
		}

		private static byte[] StringToBytes(string key)
		{
			return (byte[])typeof(LicenseInstallerForm).GetMethod("StringToBytes", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { key });
		}

		private static bool Verify(string license, string key)
		{
			return (bool)typeof(LicenseInstallerForm).GetMethod("VerifySignature", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { license, key });
		}
	}
}
