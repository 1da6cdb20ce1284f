using System.ComponentModel;

namespace Cysavan.Wpf.Internal.Licenseing
{
	/// <summary>
	/// User license
	/// </summary>
	internal class UserLicense : License
	{
		private readonly string _key;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="key">Serialized user key</param>
		public UserLicense(string key)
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
