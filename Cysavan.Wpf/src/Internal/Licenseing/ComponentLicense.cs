namespace Cysavan.Wpf.Internal.Licenseing {
	using System;
	using System.Text;

	using System.Security.Cryptography;
	using System.Globalization;

	/// <summary>
	/// Represents component license
	/// </summary>
	internal sealed class ComponentLicense {
		private static readonly byte[] PublicKey = new byte[] {
		};

		readonly string _packageType;
		readonly string _license;
		readonly string _key;

		/// <summary>
		/// Initializes new instance of the <see cref="ComponentLicense"/> class.
		/// </summary>
		/// <param name="singleLineLicense">Component license.</param>
		[Obsolete]
		public ComponentLicense(string packageType, string singleLineLicense) {
			_packageType = packageType;
		}

		/// <summary>
		/// Initializes new instance of the <see cref="ComponentLicense"/> class.
		/// </summary>
		/// <param name="license">Component license.</param>
		/// <param name="key">License key.</param>
		public ComponentLicense(string packageType, string license, string key) {
			// new format
			_packageType = packageType;

			_license = license;
			_key = key;
		}

		// license format
		// <PackageType> LIC; [license details]; "[Year]-[Month]-[Day]"; "[Year]-[Month]-[Day]"

		/// <summary>
		/// The type of the package.
		/// </summary>
		public string PackageType { get { return _packageType; } }

		/// <summary>
		/// Data used to generate hash.
		/// License details.
		/// </summary>
		public string License { get { return _license; } }

		/// <summary>
		/// key used to verify License is valid
		/// </summary>
		public string Key { get { return _key; } }

		/// <summary>
		/// Gets the licensee.
		/// </summary>
		public string Licensee {
			get {
				if (string.IsNullOrEmpty(_license)) {
					return string.Empty;
				} else {
					string[] split = _license.Split(';');
					if (split.Length > 1) {
						string value = split[1].Trim();
						if (value.StartsWith(ao.ke(61826))) {
							value = value.Substring(ao.ke(61826).Length);
							if (value.Length > 0) {
								value = value.Substring(0, value.Length - 1);
								return value;
							}
						}
					}
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// Gets the date of expiration of license.
		/// </summary>
		public DateTime? ExpirationDate {
			get {
				if (string.IsNullOrEmpty(_license)) {
					return null;
				}

				DateTime? result = null;

				try {
					// PackageType LIC; [License details]; valid 2008-01-03 till 2008-02-15; subscription 2008-01-03 till 2008-03-03
					// Hash
					string[] splittedLicense = _license.Split(';');

					// check if splittedLicense contains all parts of license --> it should contain 4 parts
					// valid parts follows
					// 1 - LICENSE TYPE
					// 2 - [LICENSEE]
					// 3 - valid YEAR1-MONTH1-DAY1 till YEAR2-MONTH2-DAY2                  -> 3rd element is what we need
					// 4 - subscription YEAR3-MONTH3-DAY3 till YEAR4-MONTH4-DAY4

					// if none of them or all of them are part of valid license, we can just return null
					// we will not create anything from it as it is unreadable
					if (splittedLicense.Length >= 3) {
						string expirationDatePart = splittedLicense[2];

						if (!expirationDatePart.Contains(ao.ke(61936)) && !expirationDatePart.Contains(ao.ke(60787))) {
							int index = expirationDatePart.IndexOf(ao.ke(62852), StringComparison.Ordinal);

							if (index >= 0) {
								expirationDatePart = expirationDatePart.Substring(index + ao.ke(62852).Length);
							}

							expirationDatePart = expirationDatePart.Trim();

							// so now there should be 3 numbers delimited by '-' but spaces are not allowed
							string[] yearMonthDay = expirationDatePart.Split('-');

							if (yearMonthDay.Length == 3) {
								int year, month, day;

								if (Int32.TryParse(yearMonthDay[0], NumberStyles.Number, CultureInfo.InvariantCulture, out year) &&
									Int32.TryParse(yearMonthDay[1], NumberStyles.Number, CultureInfo.InvariantCulture, out month) &&
									Int32.TryParse(yearMonthDay[2], NumberStyles.Number, CultureInfo.InvariantCulture, out day)) {
									// all ok, so return expiration date
									// last minute of day needs to be added to the expiration date because the
									// provided date marks when license is valid to
									result = new DateTime(year, month, day, 23, 59, 59);
								}
							}
						}
					}
				} catch {	// in case of a format exception don`t throw anything
					result = null;
				}

				return result;
			}
		}

		/// <summary>
		/// Gets the date of expiration of update period subscription.
		/// </summary>
		public DateTime? EndUpdatesDate {
			get {
				DateTime? result = null;
				if (!string.IsNullOrEmpty(_license)) {
					try {
						// PackageType LIC; [License details]; valid 2006-01-03 till 2007-03-03; subscription 2006-01-03 till 2007-03-03
						// Hash
						string[] splittedLicense = _license.Split(';');

						// check if splittedLicense contains all parts of license --> it should contain 4 parts
						// valid parts follows
						// 1 - LICENSE TYPE
						// 2 - [LICENSEE]
						// 3 - valid YEAR1-MONTH1-DAY1 till YEAR2-MONTH2-DAY2
						// 4 - subscription YEAR3-MONTH3-DAY3 till YEAR4-MONTH4-DAY4     -> 4th element is what we need

						// if none of them or all of them are part of valid license, we can just return null
						// we will not create anything from it as it is unreadable
						if (splittedLicense.Length >= 4) {
							string updatePeriodPart = splittedLicense[3];

							if (!updatePeriodPart.Contains(ao.ke(61936)) && !updatePeriodPart.Contains(ao.ke(60787))) {
								int index = updatePeriodPart.IndexOf(ao.ke(61315), StringComparison.Ordinal);

								if (index >= 0) {
									updatePeriodPart = updatePeriodPart.Substring(index + ao.ke(61315).Length);
								}

								updatePeriodPart = updatePeriodPart.Trim();

								// so now there should be 3 numbers delimited by '-' but spaces are not allowed
								string[] yearMonthDay = updatePeriodPart.Split('-');

								if (yearMonthDay.Length == 3) {
									int year, month, day;

									if (Int32.TryParse(yearMonthDay[0], NumberStyles.Number, CultureInfo.InvariantCulture, out year) &&
										Int32.TryParse(yearMonthDay[1], NumberStyles.Number, CultureInfo.InvariantCulture, out month) &&
										Int32.TryParse(yearMonthDay[2], NumberStyles.Number, CultureInfo.InvariantCulture, out day)) {
										// all ok, so return expiration date
										// last minute of day needs to be added to the expiration date because the
										// provided date marks when license is valid to
										result = new DateTime(year, month, day, 23, 59, 59);
									}
								}
							}
						}
					} catch {	// in case of a format exception don`t throw anything
						result = null;
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Gets the build date of the package.
		/// </summary>
		private DateTime PackageBuildDate {
			get {
				if (!string.IsNullOrEmpty(ao.ke(58449))) {
					try {
						DateTime result = DateTime.Parse(ao.ke(58449), CultureInfo.InvariantCulture);
						if (result > DateTime.MinValue && result < DateTime.MaxValue) {
							return new DateTime(result.Year, result.Month, result.Day, 0, 0, 0);
						}
					} catch {
					}
				}

				// should not be used, but in case of error exit
				return DateTime.MinValue;
			}
		}

		/// <summary>
		/// Gets a value that is true if license is valid.
		/// </summary>
		public bool IsValid {
			get { return IsHashValid && !IsExpired && !IsUpdatePeriodExpired; }
		}

		/// <summary>
		/// Gets a value that is true if the hash is valid.
		/// </summary>
		public bool IsHashValid {
			get {
				bool valid = false;

				if (!string.IsNullOrEmpty(_license) && !string.IsNullOrEmpty(_key)) {

					byte[] key = StringToBytes(_key);

					if ((key != null) && (key.Length == 40)) {
						ASCIIEncoding enc = new ASCIIEncoding();
						byte[] data = enc.GetBytes(_license);
						DSACryptoServiceProvider dsa = new DSACryptoServiceProvider();
						dsa.ImportCspBlob(PublicKey);

						valid = dsa.VerifyData(data, key);
					}
				}

				return valid;
			}
		}

		/// <summary>
		/// Gets a value that is true if license is valid in current time.
		/// </summary>
		public bool IsExpired {
			get {
				DateTime? expireDate = this.ExpirationDate;

				if (expireDate.HasValue) {
					// to date
					DateTime now = DateTime.UtcNow;
					now = new DateTime(now.Year, now.Month, now.Day, 1, 0, 0);	// UTC
																				// the day itself is still counted, consumer can use the product whole day
					return now.Date > expireDate.Value;
				}

				return false;
			}
		}

		public bool IsUpdatePeriodExpired {
			get {
				bool updateExpired = false;

				DateTime? endUpdatesDate = this.EndUpdatesDate;

				if (endUpdatesDate.HasValue) {
					updateExpired |= endUpdatesDate.Value < PackageBuildDate;
				}

				return updateExpired;
			}
		}

		public ComponentLicenseType LicenseType {
			get {
				if (string.IsNullOrEmpty(_license)) {
					return ComponentLicenseType.Trial;
				}

				string[] splittedLicense = _license.Split(';');

				if (splittedLicense.Length > 0) {
					string typePart = splittedLicense[0].Trim();

					// LICENSE TYPE
					string[] typePartSplitted = typePart.Split(' ');

					if (typePartSplitted.Length > 1) {
						string type = typePartSplitted[1].Trim();

						foreach (ComponentLicenseType value in Enum.GetValues(typeof(ComponentLicenseType))) {
							if (type.StartsWith(value.ToString())) {
								return value;
							}
						}
					}
				}

				return ComponentLicenseType.Trial;
			}
		}

		private static byte[] StringToBytes(string key) {
			bool parsed = true;
			byte[] buffer = new byte[40];

			key = key.Replace(ao.ke(61335), "");
			key = key.Replace(ao.ke(63149), "");
			key = key.Replace(ao.ke(58602), "");
			key = key.Replace(ao.ke(59975), "");
			key = key.Trim();

			if (key.Length == 80) {
				for (int i = 0; i < 40; ++i) {
					char c1 = key[2 * i];
					char c2 = key[2 * i + 1];

					string byteString = c1.ToString() + c2;

					byte bufferValue;
					if (!byte.TryParse(byteString, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out bufferValue)) {
						parsed = false;
						break;
					}

					buffer[i] = bufferValue;
				}
			} else {
				parsed = false;
			}

			if (!parsed) {
				return new byte[0];
			}

			return buffer;
		}
	}
}
