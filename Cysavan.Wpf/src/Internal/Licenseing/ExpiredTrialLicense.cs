using System.ComponentModel;

namespace Cysavan.Wpf.Internal.Licenseing
{
	/// <summary>
	/// A trial licence whose period is over, or that could not be obtained; the key is the message
	/// telling why.
	/// </summary>
	internal class ExpiredTrialLicense : License
	{
		private readonly string _message;

		public ExpiredTrialLicense(string message)
		{
			_message = message;
		}

		public override string LicenseKey
		{
			get { return _message; }
		}

		public override void Dispose()
		{
		}
	}
}
