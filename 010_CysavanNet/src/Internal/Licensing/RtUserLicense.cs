/*
 * Holds a user licence taken from a message shaped as "prefix|base64". The base64 part decodes to
 * ASCII text with at least five pipe-separated fields: user, key, package and an optional
 * expiration date at indexes 1 to 4. The caller's licence type is kept only when this decoding
 * gets that far. IsValid, IsSilent and IsExpired are derived from that type and the expiry.
 * LicenseMessage builds text only for silent licences, from LicenseTypesAttribute titles on the
 * component type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Globalization;

namespace Cysavan.Net.Internal.Licensing
{
	/// <summary>
	/// Runtime user licensing
	/// </summary>
	internal class RtUserLicense : IRtComponentLicense
	{
		private readonly Type _componentType;
		private readonly string _user;
		private readonly string _key;
		private readonly DateTime? _expirationDate;
		private readonly DateTime _compileTime;
		/// <summary>
		/// Stays Invalid unless the constructor reaches the assignment from the licenceType
		/// argument, so any undecodable message yields an invalid, non-silent licence.
		/// </summary>
		private readonly SerializedLicenseType _licenseType = SerializedLicenseType.Invalid;
		private readonly string _package = string.Empty;
		/// <summary>
		/// Captured at construction, so expiry is judged against the moment the object was built.
		/// </summary>
		private readonly DateTime _nowTime = DateTime.Now;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="componentType">Component type</param>
		/// <param name="compileTime">Component compile time</param>
		/// <param name="licenseType">License type</param>
		/// <param name="message">Serialized message</param>
		public RtUserLicense(Type componentType, DateTime compileTime, 
			SerializedLicenseType licenseType, string message)
		{
			_componentType = componentType;
			_compileTime = compileTime;
			if(!string.IsNullOrEmpty(message))
			{
				// Any failure here, such as bad base64, is swallowed. Failure can only occur
				// before the fields are assigned, so user and key stay null and the package stays
				// empty.
				try
				{
					var segments = message.Split('|');
					// Exactly two outer segments are required, and the prefix in segment 0 is
					// ignored.
					if (segments.Length == 2)
					{
						message = Encoding.ASCII.GetString(Convert.FromBase64String(segments[1]));
						segments = message.Split('|');
						// Inner segment 0 is ignored, as is anything past index 4.
						if (segments.Length >= 5)
						{
							_user = segments[1];
							_key = segments[2];
							_package = segments[3];
							if (!string.IsNullOrEmpty(segments[4]))
							{
								try
								{
									// The date is read with the invariant culture and moved to
									// 23:59:59 of its day. If parsing fails, the date stays null
									// and expiry falls back to the licence type.
									var value = DateTime.Parse(segments[4], CultureInfo.InvariantCulture);
									_expirationDate = new DateTime(value.Year, value.Month, value.Day, 23, 59, 59);
								}
								// ReSharper disable EmptyGeneralCatchClause
								catch { }
								// ReSharper restore EmptyGeneralCatchClause
							}
							// Reached even when the date could not be parsed.
							_licenseType = licenseType;
						}
					}
				}
				// ReSharper disable EmptyGeneralCatchClause
				catch { }
				// ReSharper restore EmptyGeneralCatchClause
			}
		}

		/// <summary>
		/// Positive validation flag
		/// </summary>
		public bool IsValid => object.Equals(SerializedLicenseType.Valid, _licenseType) && !IsExpired;

		/// <summary>
		/// Silent licensing flag
		/// </summary>
		public bool IsSilent => object.Equals(SerializedLicenseType.Silent, _licenseType);

		/// <summary>
		/// Component user
		/// </summary>
		public string User => _user;

		/// <summary>
		/// Component licensing key
		/// </summary>
		public string Key => _key;

		/// <summary>
		/// Component source package
		/// </summary>
		public string Package => _package;

		/// <summary>
		/// Expired flag
		/// </summary>
		public bool IsExpired
		{
			get
			{
				// An explicit date overrides the type. The licence is expired if it was compiled
				// or is being used after the last second of that day.
				if (_expirationDate != null)
					return _compileTime > _expirationDate || _nowTime > _expirationDate;
				// With no date, a licence is expired only when the caller passed Expired. A Valid
				// type without a date therefore never expires.
				return object.Equals(SerializedLicenseType.Expired, _licenseType);
			}
		}

		/// <summary>
		/// Warning message about license being used
		/// </summary>
		public string LicenseMessage
		{
			get
			{
				// Non-silent licences return an empty string.
				if (object.Equals(SerializedLicenseType.Silent, _licenseType))
				{
					var licenseTypesTitles = new List<string>();
					if (_componentType != null)
					{
						// Inherited attributes are excluded, and only the first
						// LicenseTypesAttribute found supplies titles.
						var attributes = _componentType.GetCustomAttributes(false);
						foreach (var attribute in attributes)
						{
							var licenseTypesAttribute = attribute as LicenseTypesAttribute;
							if (licenseTypesAttribute != null)
							{
								licenseTypesTitles.AddRange(licenseTypesAttribute.LicenseTypes);
								break;
							}
						}
					}
					var messageBuilder = new StringBuilder();
					// With no titles, the template is filled with the package name instead.
					if (licenseTypesTitles.Count == 0)
					{
						messageBuilder.AppendFormat(BabelEncrypt.DecryptString("w&O3P3bpm&&wj56eJKVbcoj9u&rCuA$Q?K&ZajzW&7l2PXkqQ69ai3zqFhQQMLu?J@GTEpacR!?uQ%53?mDuDQiSU+Ixtjq+zhX(1tSq4DR%93Hmh1JE_FGG!1PFc%F60Dkg&fG4$kO?faLYu9DJZthS#rvj)WOfC0C7gOwCRshKz$pe@wA#(cw(CDoONUEi))5FFHOE6g?zjuJtam$24dbyG3zle9VZS80S(&s5T#0r@a!DH&S_pyz14hptl0gXHFiMDLDdo((HoSbA%%27L", 63353), _package);
					}
					else if (licenseTypesTitles.Count == 1)
					{
						messageBuilder.AppendFormat(BabelEncrypt.DecryptString("wXPYc_l?PlIX1#t5M#NY$HBoOTstAfzs%27L", 59020), licenseTypesTitles[0]);
					}
					else
					{
						var temp = new StringBuilder();
						// Each title except the last two is followed by one separator, and the
						// second-to-last by another. For titles A, B and C this gives A, separator
						// one, B, separator two, C. For A and B it gives A, separator two, B.
						for (var n = 0; n < licenseTypesTitles.Count; n++)
						{
							temp.Append(licenseTypesTitles[n]);
							if(n >= 0 && n < licenseTypesTitles.Count - 2)
								temp.Append(BabelEncrypt.DecryptString("Ld3LL?Lmt4)9G4aGiSppxboIswNsfU&s7Jz3NsWbqohf8cmc)@9MnMBSbkY_(x%27L", 60162));
							if (n == licenseTypesTitles.Count - 2)
								temp.Append(BabelEncrypt.DecryptString("r3&K5ieg!#4_&ZSv+q@u@&F4wWllV@bU@06gknA0WfdI6a6M$BzwxkX180gvEX1CVnLLmttMff7ygtyzSMPL?K1LM?Ws61s)6&bdsRUwhy4qqaq7iT0xt4n1HjtLFx!lg1m3v1rKTbjCodzPufcab%27L", 61836));
						}
						messageBuilder.AppendFormat(BabelEncrypt.DecryptString("8AfnPGXqmMf9i)QG!k@dRboQLJSScre%27L", 57493), temp);
					}
					return messageBuilder.ToString();
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Error message thrown in a exception
		/// </summary>
		public string ErrorMessage => 
			IsValid ? string.Empty : 
			IsExpired ? BabelEncrypt.DecryptString("FF%c&hASk%j?N1vbch8SsyfOFndtqB&jwS)bsAO9j@RB1%27L", 57618) : 
			IsSilent ? LicenseMessage : 
			BabelEncrypt.DecryptString("$CvHZcgA6ZOdlnf2mJT&m7?kS_OEPSQCOzx%27L", 59349);
	}
}
