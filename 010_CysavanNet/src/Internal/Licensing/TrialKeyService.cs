/*
 * Tells whether a key matches a listed trial key whose expiration date has passed. Each list entry
 * is decrypted and must split on '|' into a key and a date written as three '-'-separated integers
 * for year, month and day. The reference time is parsed from a decrypted string, not read from the
 * system clock. The first entry whose key matches decides the answer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Cysavan.Net.Internal.Licensing
{
	/// <summary>
	/// Information about expired trial keys
	/// </summary>
	internal static class TrialKeyService
	{
		// expired trial keys, date of expiration
		private static IEnumerable<string> TrialKeys
		{
			get
			{
				// The array is rebuilt and every entry decrypted again on each access.
				string[] result = 
				{
BabelEncrypt.DecryptString("es_ES|3183n3IuPcBsD9$QCZd9I2S$2S8Y$VpaQZ%27L2019-01-31", 63085),
BabelEncrypt.DecryptString("it_IT|WCQXROaFEDpRjjxTc5tQIFJ_5r6Vg_PzYvOcPLeoSJqfl_1oK#v3_Q1MD0krfWYuS7bdfRonajYwdYVliwpI6EX4THM6QKX_b7EumXiGS%27L2017-12-31", 57793),
BabelEncrypt.DecryptString("eu_IT|uLm2TK1LB8OuN+3D5pM%27L2019-01-31", 59922),
BabelEncrypt.DecryptString("en_GB|SLANmOcN@tcS%27L2019-01-31", 62422),
BabelEncrypt.DecryptString("th_TH|DpGJew$xj_7C%27L2019-01-31", 60152),
BabelEncrypt.DecryptString("fi_FI|BZVkCCm1JwJk9nQ5RKg%27L2019-01-31", 62739),
BabelEncrypt.DecryptString("it_IT|RsQmHHAA3ylPdWp7J1Z4Bwkjs9IJt_4A%27L2019-01-31", 60205),
BabelEncrypt.DecryptString("tr_TR|AcFAKCJTXiYkD)4PNmjHnUkGb5663M@k%27L2019-01-31", 62448),
BabelEncrypt.DecryptString("bg_BG|GLr@MZxTWHrr@L6UkyG%27L2019-01-31", 60970),
BabelEncrypt.DecryptString("it_IT|KrnHO1s2I)NZqkg%27L2019-01-31", 58535),
BabelEncrypt.DecryptString("th_TH|h@HDZY09KF0A%27L2019-01-31", 60268),
BabelEncrypt.DecryptString("ru_RU|t2cHGHJgILZ9%27L2019-01-31", 62639),
BabelEncrypt.DecryptString("sv_SE|V6QrCwTsxIDax4pw$ta36gbg19O1$cEn%27L2019-01-31", 59315)
				};

				return result;
			}
		}

		/// <summary>
		/// Returns flag showing that the specified trial key is expired
		/// </summary>
		/// <param name="key">Serialized silent key</param>
		/// <returns>True if the key is a known expired trial key</returns>
		// ReSharper disable EmptyGeneralCatchClause
		public static bool IsExpired(string key)
		{
			bool result = false;
			// A null or empty key is never reported as expired.
			if (!string.IsNullOrEmpty(key))
			{
				// If the reference parse fails, this stays MinValue. Every listed date is then
				// later, so the result is false.
				var nowTime = DateTime.MinValue;
				try
				{
					nowTime = DateTime.Parse(BabelEncrypt.DecryptString("mLIqlXZY4tITj1lv3ps1Bro84KAVLYl&%27L2017-12-02", 58449), CultureInfo.InvariantCulture);
				}
				catch { }
				foreach (var s in TrialKeys)
				{
					var segments = s.Trim().Split('|');
					// The comparison ignores case and surrounding whitespace on both sides.
					// Entries that don't split into exactly two parts are skipped.
					if (segments.Length == 2 && 
						string.Compare(segments[0].Trim().ToUpper(), key.Trim().ToUpper(), StringComparison.OrdinalIgnoreCase) == 0)
					{
						var items = segments[1].Split('-');
						int n, m, k;
						// A malformed date ends the search with false. Because of the break, later
						// entries with the same key are not consulted.
						if (items.Length != 3 ||
							!int.TryParse(items[0], NumberStyles.Number, CultureInfo.InvariantCulture, out n) ||
							!int.TryParse(items[1], NumberStyles.Number, CultureInfo.InvariantCulture, out m) ||
							!int.TryParse(items[2], NumberStyles.Number, CultureInfo.InvariantCulture, out k))
						{
							break;
						}
						// The listed day counts up to 23:59:59. The key is expired only when that
						// moment is strictly before the reference time.
						var date = new DateTime(n, m, k, 23, 59, 59);
						if (date >= nowTime)
							break;
						result = true;
						break;
					}
				}
			}
			return result;
		}
		// ReSharper restore EmptyGeneralCatchClause
	}
}
