using System.ComponentModel;
using System.Security;
using System.Security.Permissions;

namespace Cysavan.Wpf.Internal.Licenseing
{
	/// <summary>
	/// Silent user license
	/// </summary>
	internal class SilentUserLicense : License
	{
		private readonly string _key;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="key">Serialized silent key</param>
		public SilentUserLicense(string key)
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
