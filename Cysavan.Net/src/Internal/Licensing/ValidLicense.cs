/*
 * Holds a license string and key. They are parsed from a saved key of two Base64-encoded UTF-8
 * parts, or rendered back into one. Parsing splits on '|', while LicenseKey joins the parts with
 * KeyHelper.Muwuf16.
 */
using System;
using System.Text;
using System.ComponentModel;

namespace Cysavan.Net.Internal.Licensing {

	internal sealed class ValidLicense : License {

		private readonly string _license;
		private readonly string _key;

		#region Constructors

		/// <summary>
		/// Needs exactly two '|'-separated parts. For example, "x" gives one token, and null gives
		/// none; either case, or invalid Base64, leaves both fields null.
		/// </summary>
		internal ValidLicense(string licensekey)
		{
			string[] tokens = licensekey == null ? new string[]{} : licensekey.Trim().Split('|');

			if( 2 == tokens.Length )
				try {

					_license = Encoding.UTF8.GetString( Convert.FromBase64String(tokens[0].Trim()) );
					_key = Encoding.UTF8.GetString( Convert.FromBase64String(tokens[1].Trim() ));

				} catch {

					_license = null;
					_key = null;
				}
		}

		internal ValidLicense(string license, string key)
		{
			_license = license;
			_key = key;
		}

		#endregion
		#region Methods

		public override void Dispose()
		{
		}

		#endregion
		#region Properties

		public string License {

			get {

				return _license;
			}
		}

		public string Key {

			get {

				return _key;
			}
		}

		public override string LicenseKey {

			get {

				// Returns empty unless both parts are present, so a key that failed to parse
				// renders as an empty string.
				if( string.IsNullOrEmpty(_license) || string.IsNullOrEmpty(_key) )
					return string.Empty;

				return 
					Convert.ToBase64String( Encoding.UTF8.GetBytes(_license) ) + KeyHelper.Muwuf16 + 
					Convert.ToBase64String( Encoding.UTF8.GetBytes(_key) );
			}
		}

		#endregion

	}
}
