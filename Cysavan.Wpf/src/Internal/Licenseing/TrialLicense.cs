using System.ComponentModel;

namespace Cysavan.Wpf.Internal.Licenseing
{
	/// <summary>
	/// Trial license
	/// </summary>
	internal class TrialLicense : License
	{
		private readonly string _key;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="key">Serialized key</param>
		public TrialLicense(string key)
		{
			_key = key;
		}

		/// <summary>
		/// License key
		/// </summary>
		public override string LicenseKey
		{
			get { return _key; }
		}

		/// <summary>
		/// Dispose method
		/// </summary>
		public override void Dispose()
		{
		}
	}
}
