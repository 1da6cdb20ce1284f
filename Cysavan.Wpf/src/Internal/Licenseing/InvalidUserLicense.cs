/*
 * License that only reports the key it was built with; disposing it releases nothing.
 */
using System.ComponentModel;

namespace Cysavan.Wpf.Internal.Licenseing
{
	class InvalidUserLicense : License
	{
		readonly string _key;

		public InvalidUserLicense(string key){
			_key=key;
		}

		public override string LicenseKey {
			get {return _key;}
		}

		public override void Dispose()
		{
		}
	}
}
