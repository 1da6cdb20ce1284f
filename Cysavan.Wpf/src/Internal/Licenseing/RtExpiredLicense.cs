/*
 * License that always reports itself invalid and not silent, with an empty license message and an
 * error message from the string table.
 */
namespace Cysavan.Wpf.Internal.Licenseing
{
	internal class RtExpiredLicense : IRtComponentLicense
	{
		public bool IsValid
		{
			get { return false; }
		}

		public bool IsSilent
		{
			get { return false; }
		}

		public string LicenseMessage
		{
			get { return string.Empty; }
		}

		public string ErrorMessage
		{
			get { return StringTable.Get(29912); }
		}
	}
}
