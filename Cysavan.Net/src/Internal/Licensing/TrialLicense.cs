using System;
using System.ComponentModel;
using System.Globalization;

namespace Cysavan.Net.Internal.Licensing
{
	/// <summary>
	/// Trial license
	/// </summary>
	internal class TrialLicense : License
	{
		private readonly string _key;
		private readonly DateTime _trialStart;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="key">Serialized key</param>
		public TrialLicense(string key)
		{
			_key = key;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="trialStart">Start of the trial period (UTC)</param>
		public TrialLicense(DateTime trialStart)
		{
			_trialStart = trialStart;
			_key = SerializedString();
		}

		/// <summary>
		/// Restores a trial license from its serialized key
		/// </summary>
		/// <param name="key">Serialized key</param>
		/// <returns>The trial license, or null if the key is not a serialized trial license</returns>
		public static TrialLicense Deserialize(string key)
		{
			if (string.IsNullOrEmpty(key))
				return null;

			string[] segments = key.Trim().Split('|');
			if (segments.Length != 3)
				return null;

			DateTime trialStart;
			if (!DateTime.TryParse(segments[1], CultureInfo.InvariantCulture, DateTimeStyles.None, out trialStart))
				return null;

			// Only a key written by SerializedString is accepted.
			TrialLicense license = new TrialLicense(trialStart);
			return license.SerializedString() == key.Trim() ? license : null;
		}

		/// <summary>
		/// True when the 30 days of the trial period are over
		/// </summary>
		public bool IsExpired
		{
			get
			{
				DateTime end = _trialStart + TimeSpan.FromDays(0x1E);
				end = new DateTime(end.Year, end.Month, end.Day, 23, 59, 59);
				return DateTime.UtcNow >= end;
			}
		}

		/// <summary>
		/// Serialized key: license type, start and end of the trial period
		/// </summary>
		public string SerializedString()
		{
			return String.Format(CultureInfo.InvariantCulture, BabelEncrypt.DecryptString("", 62188),
				LicenseType.Trial, _trialStart, _trialStart + TimeSpan.FromDays(0x1E));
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
