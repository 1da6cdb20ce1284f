using System.Globalization;

namespace Cysavan.Wpf.Internal.Licenseing
{
	/// <summary>
	/// Design-time trial licence. The trial period would be granted by the registration service;
	/// no outside party is asked here, so the request always refuses and the trial found is an
	/// expired one. Its serialized form "TE||" carries no period, so run time rejects it as well.
	/// </summary>
	internal sealed class DtTrialLicense : IDtComponentLicense
	{
		private DtTrialLicense()
		{
		}

		/// <summary>
		/// The trial licence of this machine.
		/// </summary>
		public static IDtComponentLicense Current
		{
			get { return new DtTrialLicense(); }
		}

		public string SerializedMessage
		{
			get { return string.Format(CultureInfo.InvariantCulture, "{0}|{1}|{2}", SerializedLicenseType.TE, string.Empty, string.Empty); }
		}

		public bool IsValid
		{
			get { return false; }
		}

		public string Message
		{
			get { return "The trial period could not be obtained."; }
		}
	}
}
