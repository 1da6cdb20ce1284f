using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Cysavan.Wpf.Internal.Licenseing
{
	/// <summary>
	/// Runtime user licensing. Reads back the key saved at design time by DtUserLicense:
	/// "type|Base64(licenseType&amp;licensee&amp;Base64(license)&amp;key&amp;package&amp;expiration)".
	/// </summary>
	internal class RtUserLicense : IRtComponentLicense
	{
		private readonly Type _componentType;
		private readonly string _license;
		private readonly DateTime? _expirationDate;
		private readonly DateTime _compileTime;
		private readonly SerializedLicenseType _licenseType = SerializedLicenseType.Invalid;
		private readonly string _package = string.Empty;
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
			if (!string.IsNullOrEmpty(message))
			{
				try
				{
					var segments = message.Split('|');
					if (segments.Length == 2)
					{
						message = Encoding.ASCII.GetString(Convert.FromBase64String(segments[1]));
						segments = message.Split('&');
						if (segments.Length >= 6)
						{
							_license = string.IsNullOrEmpty(segments[2]) ? string.Empty : Encoding.ASCII.GetString(Convert.FromBase64String(segments[2]));
							_package = segments[4];
							if (!string.IsNullOrEmpty(segments[5]))
							{
								try
								{
									var value = DateTime.Parse(segments[5], CultureInfo.InvariantCulture);
									_expirationDate = new DateTime(value.Year, value.Month, value.Day, 23, 59, 59);
								}
								catch { }
							}
							_licenseType = licenseType;
						}
					}
				}
				catch { }
			}
		}

		/// <summary>
		/// Positive validation flag
		/// </summary>
		public bool IsValid
		{
			get { return object.Equals(SerializedLicenseType.VL, _licenseType) && !IsExpired; }
		}

		/// <summary>
		/// Silent licensing flag
		/// </summary>
		public bool IsSilent
		{
			get { return object.Equals(SerializedLicenseType.SL, _licenseType); }
		}

		/// <summary>
		/// Component source package
		/// </summary>
		public string Package
		{
			get { return _package; }
		}

		/// <summary>
		/// The licence text in one line, as shown to the user when it is refused.
		/// </summary>
		public string SingleLineLicense
		{
			get { return _license ?? string.Empty; }
		}

		/// <summary>
		/// Expired flag
		/// </summary>
		public bool IsExpired
		{
			get
			{
				if (_expirationDate != null)
					return _compileTime > _expirationDate || _nowTime > _expirationDate;
				return object.Equals(SerializedLicenseType.EX, _licenseType);
			}
		}

		/// <summary>
		/// Warning message about license being used
		/// </summary>
		public string LicenseMessage
		{
			get
			{
				if (object.Equals(SerializedLicenseType.SL, _licenseType))
				{
					var licenseTypesTitles = new List<string>();
					if (_componentType != null)
					{
						foreach (var attribute in _componentType.GetCustomAttributes(false))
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
					if (licenseTypesTitles.Count == 0)
					{
						messageBuilder.AppendFormat(ao.ke(63353), _package);
					}
					else if (licenseTypesTitles.Count == 1)
					{
						messageBuilder.AppendFormat(ao.ke(59020), licenseTypesTitles[0]);
					}
					else
					{
						var temp = new StringBuilder();
						for (var n = 0; n < licenseTypesTitles.Count; n++)
						{
							temp.Append(licenseTypesTitles[n]);
							if (n >= 0 && n < licenseTypesTitles.Count - 2)
								temp.Append(ao.ke(60162));
							if (n == licenseTypesTitles.Count - 2)
								temp.Append(ao.ke(61836));
						}
						messageBuilder.AppendFormat(ao.ke(57493), temp);
					}
					return messageBuilder.ToString();
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Error message thrown in a exception
		/// </summary>
		public string ErrorMessage
		{
			get
			{
				return IsValid ? string.Empty :
					IsExpired ? ao.ke(57618) :
					IsSilent ? LicenseMessage :
					ao.ke(59349);
			}
		}
	}
}
