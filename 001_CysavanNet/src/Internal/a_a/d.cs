/*
 * Decides whether the running application may use a product, recording either an error message or
 * licence text that callers read back later. gk(h) checks in this order: a
 * NetGridApplicationLicenseAttribute passing pa() ends the check; otherwise a licence and key read
 * from two HKLM registry values; and, when both are empty, a NetGridLicenseAttribute on a loaded
 * assembly. A failing check shows a LicenseDialog, stores errorMessage and returns. A static
 * session object of type n is shared by every caller; pb and gm count references, and gm disposes
 * the session once the count falls to zero.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Cysavan.Net.Internal.a_b;
using Cysavan.Net.Internal.a_c;

namespace Cysavan.Net.Internal.a_a
{
	/// <summary>
	/// One instance is reached through oo, but the session field is static, so it is shared
	/// whichever instance is used.
	/// </summary>
	internal class d
	{
		private static d instance;

		/// <summary>
		/// Replaced only when null or when its oy is false; a new one whose oy is false is disposed
		/// at once and the field set back to null.
		/// </summary>
		private static n licenseSession;

		/// <summary>
		/// Raised by pb and lowered by gm, with no lower bound; gm disposes the session whenever
		/// the count is zero or below.
		/// </summary>
		private int referenceCount;

		/// <summary>
		/// Assigned only on failure paths in gk(h) and never cleared in this class, so once set,
		/// gk() keeps returning it.
		/// </summary>
		private string errorMessage = string.Empty;

		/// <summary>
		/// Set only when a NetGridLicenseAttribute licence passes every check in gk(h).
		/// </summary>
		private string licenseInfo = string.Empty;

		/// <summary>
		/// Created on first read and reused after that.
		/// </summary>
		public static d oo
		{
			get
			{
				if (d.instance == null)
				{
					d.instance = new d();
				}
				return d.instance;
			}
		}

		/// <summary>
		/// A stored error message takes priority over anything from the session; with no message
		/// and no session the result is empty.
		/// </summary>
		internal string gk()
		{
			if (string.IsNullOrEmpty(errorMessage))
			{
				if (d.licenseSession == null)
				{
					return string.Empty;
				}
				return d.licenseSession.ix();
			}
			else
			{
				return errorMessage;
			}
		}

		internal string gl()
		{
			return licenseInfo;
		}

		/// <summary>
		/// Only CurrencyEditor and Grid are checked; any other product, or pa() returning true,
		/// leaves all fields unchanged.
		/// </summary>
		internal void gk(h product)
		{
			if (!this.pa())
			{
				if (object.Equals(product, h.CurrencyEditor) || object.Equals(product, h.Grid))
				{
					string registryLicense = d.gn();
					string registryKey = d.go();
					
					// gn and go return null for a missing key or value and empty on a registry
					// exception; IsNullOrEmpty treats both the same. If either value is present,
					// the registry branch runs.
					if (string.IsNullOrEmpty(registryLicense) && string.IsNullOrEmpty(registryKey))
					{
						string attributeLicense = this.gp();
						if (string.IsNullOrEmpty(attributeLicense))
						{
							// Reached only with no registry values and no passing attribute
							// licence; the channel is disposed when the block ends on either
							// branch.
							using (p channel = new p(o.iz(new byte[]
							{
								158,
								60,
								23,
								131,
								140,
								114,
								157,
								190,
								161,
								174,
								175,
								246,
								205,
								70,
								34,
								139,
								245,
								56,
								207,
								110,
								81,
								80,
								238,
								165
							})))
							{
								// With oz false the dialog is shown modally and the error message
								// is stored; otherwise the session is ensured and the machine name
								// is passed to jc between a fixed prefix and suffix.
								if (!channel.oz)
								{
									LicenseDialog trialDialog = new LicenseDialog();
									trialDialog.Message1 = o.iz(new byte[0]);
									trialDialog.Message2 = o.iz(new byte[0]);
									trialDialog.ShowDialog();
									errorMessage = o.iz(new byte[0]);
								}
								else
								{
									// The field keeps an existing session whose oy is true; after
									// this block it is either null or holds a session whose oy is
									// true.
									if (d.licenseSession == null || !d.licenseSession.oy)
									{
										d.licenseSession = new n(o.iz(new byte[]
										{
											158,
											60,
											23,
											131,
											140,
											114,
											157,
											190,
											161,
											174,
											175,
											246,
											205,
											70,
											34,
											139,
											212,
											151,
											68,
											210,
											223,
											251,
											237,
											58
										}));
										if (!d.licenseSession.oy)
										{
											d.licenseSession.Dispose();
											d.licenseSession = null;
										}
									}
									StringBuilder trialBuilder = new StringBuilder();
									trialBuilder.Append(o.iz(new byte[]
									{
										205,
										123,
										193,
										46,
										212,
										236,
										48,
										74,
										209,
										130,
										7,
										45,
										115,
										215,
										240,
										243
									}));
									trialBuilder.Append(SystemInformation.ComputerName ?? string.Empty);
									trialBuilder.Append(o.iz(new byte[]
									{
										102,
										233,
										72,
										141,
										85,
										50,
										146,
										203
									}));
									channel.jc(trialBuilder.ToString());
								}
							}
						}
						else
						{
							// The comparison uses local time, so a date equal to or later than now
							// still passes.
							DateTime? expiryDate = i.ha(attributeLicense);
							if (expiryDate.HasValue && DateTime.Now > expiryDate.Value)
							{
								LicenseDialog licenseDialog = new LicenseDialog();
								licenseDialog.Message1 = o.iz(new byte[0]);
								licenseDialog.ShowDialog();
								errorMessage = o.iz(new byte[0]);
								return;
							}
							// The date from i.hb is compared with a release date read as
							// year-month-day at 01:00. A string that does not split into exactly
							// three integers skips this check. For example, if i.hb gives the 30th
							// at midnight and the release is the 1st of the next month at 01:00,
							// the licence fails.
							DateTime? maintenanceEnd = i.hb(attributeLicense);
							if (maintenanceEnd.HasValue)
							{
								string text4 = BabelEncrypt.DecryptString("", 57881).Trim();
								string[] array = text4.Split(new char[]
								{
									'-'
								});
								int num;
								int num2;
								int num3;
								if (array.Length == 3 && int.TryParse(array[0], NumberStyles.Number, CultureInfo.InvariantCulture, out num) && int.TryParse(array[1], NumberStyles.Number, CultureInfo.InvariantCulture, out num2) && int.TryParse(array[2], NumberStyles.Number, CultureInfo.InvariantCulture, out num3))
								{
									DateTime releaseDate = new DateTime(num, num2, num3, 1, 0, 0);
									if (releaseDate > maintenanceEnd.Value)
									{
										LicenseDialog licenseDialog2 = new LicenseDialog();
										licenseDialog2.Message1 = string.Format(o.iz(new byte[0]), BabelEncrypt.DecryptString("", 60151));
										licenseDialog2.Message2 = string.Format(o.iz(new byte[0]), new object[0]);
										licenseDialog2.ShowDialog();
										errorMessage = string.Format(o.iz(new byte[0]), BabelEncrypt.DecryptString("", 60151));
										return;
									}
								}
							}
							// Builds licenseInfo from a base string. When the second ';' field
							// holds a '[', the text from '[' onward, with two substrings removed
							// and trimmed, is formatted and appended. For example, with "a;b [c]"
							// the index of '[' is 2, so the processing starts from "[c]".
							string @string = BabelEncrypt.DecryptString("", 60203);
							string[] array2 = attributeLicense.Split(new char[]
							{
								';'
							});
							// A licence with no ';' gives a single field, so only the base string
							// is stored.
							if (array2.Length >= 2)
							{
								int num4 = array2[1].IndexOf('[');
								if (num4 >= 0)
								{
									string text5 = array2[1].Substring(num4);
									text5 = text5.Replace(BabelEncrypt.DecryptString("", 57841), string.Empty);
									text5 = text5.Replace(BabelEncrypt.DecryptString("", 61666), string.Empty);
									text5 = text5.Trim();
									if (!string.IsNullOrEmpty(text5))
									{
										@string += string.Format(BabelEncrypt.DecryptString("", 60696), text5);
									}
								}
							}
							licenseInfo = @string;
							return;
						}
					}
					else
					{
						// The registry licence and key are checked as a pair; on failure nothing
						// further runs, because the rest is in the else branch.
						if (!i.ha(registryLicense, registryKey))
						{
							LicenseDialog licenseDialog3 = new LicenseDialog();
							licenseDialog3.Message1 = o.iz(new byte[0]);
							licenseDialog3.ShowDialog();
							errorMessage = o.iz(new byte[0]);
						}
						else
						{
							// An expiry that has passed stops the check here. With no expiry, only
							// an f.Full licence sets up the shared session, in the same way as the
							// trial path.
							DateTime? dateTime3 = i.ha(registryLicense);
							if (dateTime3.HasValue)
							{
								DateTime now = DateTime.Now;
								if (now > dateTime3.Value)
								{
									LicenseDialog licenseDialog4 = new LicenseDialog();
									licenseDialog4.Message1 = o.iz(new byte[0]);
									licenseDialog4.ShowDialog();
									errorMessage = o.iz(new byte[0]);
									return;
								}
							}
							else
							{
								f g = i.pd(registryLicense);
								if (object.Equals(g, f.Full) && (d.licenseSession == null || !d.licenseSession.oy))
								{
									d.licenseSession = new n(o.iz(new byte[]
									{
										158,
										60,
										23,
										131,
										140,
										114,
										157,
										190,
										161,
										174,
										175,
										246,
										205,
										70,
										34,
										139,
										212,
										151,
										68,
										210,
										223,
										251,
										237,
										58
									}));
									if (!d.licenseSession.oy)
									{
										d.licenseSession.Dispose();
										d.licenseSession = null;
									}
								}
							}
							// The same release-date check as on the attribute path, applied to the
							// registry licence.
							DateTime? dateTime4 = i.hb(registryLicense);
							if (dateTime4.HasValue)
							{
								string text6 = BabelEncrypt.DecryptString("", 57881).Trim();
								string[] array3 = text6.Split(new char[]
								{
									'-'
								});
								int num5;
								int num6;
								int num7;
								if (array3.Length == 3 && int.TryParse(array3[0], NumberStyles.Number, CultureInfo.InvariantCulture, out num5) && int.TryParse(array3[1], NumberStyles.Number, CultureInfo.InvariantCulture, out num6) && int.TryParse(array3[2], NumberStyles.Number, CultureInfo.InvariantCulture, out num7))
								{
									DateTime dateTime5 = new DateTime(num5, num6, num7, 1, 0, 0);
									if (dateTime5 > dateTime4.Value)
									{
										LicenseDialog licenseDialog5 = new LicenseDialog();
										licenseDialog5.Message1 = string.Format(o.iz(new byte[0]), BabelEncrypt.DecryptString("", 60151));
										licenseDialog5.Message2 = string.Format(o.iz(new byte[0]), new object[0]);
										licenseDialog5.ShowDialog();
										errorMessage = string.Format(o.iz(new byte[0]), BabelEncrypt.DecryptString("", 60151));
										return;
									}
								}
							}
							// For a full licence, the machine name, registry licence and key are
							// joined with one repeated separator and passed to jc. The channel
							// here is built from different bytes than the trial channel.
							f g2 = i.pd(registryLicense);
							if (object.Equals(g2, f.Full))
							{
								using (p channel = new p(o.iz(new byte[]
								{
									53,
									204,
									74,
									153,
									195,
									25,
									110,
									154,
									227,
									206,
									93,
									126,
									182,
									12,
									241,
									25,
									162,
									143,
									231,
									18,
									32,
									171,
									53,
									23
								})))
								{
									StringBuilder stringBuilder = new StringBuilder();
									stringBuilder.Append(o.iz(new byte[]
									{
										229,
										51,
										86,
										84,
										57,
										205,
										133,
										91
									}));
									stringBuilder.Append(SystemInformation.ComputerName ?? string.Empty);
									stringBuilder.Append(o.iz(new byte[]
									{
										44,
										31,
										147,
										88,
										162,
										139,
										61,
										202
									}));
									stringBuilder.Append(registryLicense);
									stringBuilder.Append(o.iz(new byte[]
									{
										44,
										31,
										147,
										88,
										162,
										139,
										61,
										202
									}));
									stringBuilder.Append(registryKey);
									stringBuilder.Append(o.iz(new byte[]
									{
										102,
										233,
										72,
										141,
										85,
										50,
										146,
										203
									}));
									channel.jc(stringBuilder.ToString());
								}
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// Returns true for the first NetGridApplicationLicenseAttribute whose tied string and key
		/// pass i.ha, unless the licence carries a date that is not after now. Any exception gives
		/// false.
		/// </summary>
		internal bool pa()
		{
			bool result = false;
			try
			{
				Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
				for (int index = 0; index < assemblies.Length; index++)
				{
					Assembly assembly = assemblies[index];
					NetGridApplicationLicenseAttribute[] array = (NetGridApplicationLicenseAttribute[])assembly.GetCustomAttributes(typeof(NetGridApplicationLicenseAttribute), false);
					NetGridApplicationLicenseAttribute[] array2 = array;
					for (int j = 0; j < array2.Length; j++)
					{
						NetGridApplicationLicenseAttribute attribute = array2[j];
						string text = string.Empty;
						// Gives the lower-cased file name only, without its directory, for example
						// "App.EXE" becomes "app.exe". With no manifest file it stays empty, and
						// the empty name still goes into the format.
						if (assembly.ManifestModule != null && !string.IsNullOrEmpty(assembly.ManifestModule.FullyQualifiedName))
						{
							FileInfo fileInfo = new FileInfo(assembly.ManifestModule.FullyQualifiedName);
							if (fileInfo.Exists)
							{
								text = fileInfo.Name.Trim().ToLower();
							}
						}
						string license = attribute.License;
						string key = attribute.Key;
						string text2 = string.Format(BabelEncrypt.DecryptString("", 58992), text, license);
						if (i.ha(text2, key))
						{
							// A licence without a parsable date counts as non-expiring and passes.
							DateTime? dateTime = d.gk(license);
							if (dateTime.HasValue)
							{
								DateTime? dateTime2 = dateTime;
								DateTime now = DateTime.Now;
								if (!(dateTime2.HasValue && dateTime2.GetValueOrDefault() > now))
								{
									// This break leaves only the inner loop; result is still
									// false, so later assemblies are still scanned.
									break;
								}
							}
							result = true;
							break;
						}
					}
					if (result)
					{
						break;
					}
				}
			}
			catch
			{
				result = false;
			}
			return result;
		}

		internal void pb()
		{
			int num = referenceCount;
			referenceCount = num + 1;
		}

		/// <summary>
		/// Disposes only when the count is at or below zero and a session exists whose oy is true.
		/// </summary>
		internal void gm()
		{
			int num = referenceCount;
			referenceCount = num - 1;
			if (referenceCount <= 0 && d.licenseSession != null && d.licenseSession.oy)
			{
				d.licenseSession.Dispose();
				d.licenseSession = null;
			}
		}


		/// <summary>
		/// Returns the value as a string, or null when either key or the value is missing or the
		/// value is not a string.
		/// </summary>
		internal static string gn()
		{
			string result;
			try
			{
				using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(o.iz(new byte[]
				{
					98,
					208,
					68,
					233,
					19,
					75,
					85,
					14,
					56,
					69,
					128,
					166,
					33,
					108,
					34,
					215
				})))
				{
					using (RegistryKey registryKey2 = (registryKey != null) ? registryKey.OpenSubKey(o.iz(new byte[]
					{
						82,
						126,
						72,
						172,
						185,
						80,
						154,
						249
					})) : null)
					{
						// Reads the same key path as go but a different value name.
						result = (registryKey2 != null) ? (registryKey2.GetValue(o.iz(new byte[]
						{
							172,
							183,
							36,
							36,
							20,
							223,
							223,
							184,
							158,
							37,
							141,
							215,
							13,
							172,
							164,
							197
						})) as string) : null;
					}
				}
			}
			catch
			{
				// A registry failure, for example one caused by missing access rights, gives an
				// empty string rather than null.
				result = string.Empty;
			}
			return result;
		}

		internal static string go()
		{
			string result;
			try
			{
				using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(o.iz(new byte[]
				{
					98,
					208,
					68,
					233,
					19,
					75,
					85,
					14,
					56,
					69,
					128,
					166,
					33,
					108,
					34,
					215
				})))
				{
					using (RegistryKey registryKey2 = (registryKey != null) ? registryKey.OpenSubKey(o.iz(new byte[]
					{
						82,
						126,
						72,
						172,
						185,
						80,
						154,
						249
					})) : null)
					{
						result = (registryKey2 != null) ? (registryKey2.GetValue(o.iz(new byte[]
						{
							54,
							193,
							41,
							164,
							40,
							143,
							18,
							33,
							233,
							208,
							80,
							242,
							183,
							145,
							123,
							63
						})) as string) : null;
					}
				}
			}
			catch
			{
				result = string.Empty;
			}
			return result;
		}

		/// <summary>
		/// Only the first NetGridLicenseAttribute on each assembly is examined. The first one that
		/// passes i.ha wins; with none passing the result is empty.
		/// </summary>
		internal string gp()
		{
			string result = string.Empty;
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			for (int index = 0; index < assemblies.Length; index++)
			{
				Assembly assembly = assemblies[index];
				NetGridLicenseAttribute[] array = (NetGridLicenseAttribute[])assembly.GetCustomAttributes(typeof(NetGridLicenseAttribute), false);
				if (array.Length > 0)
				{
					string license = array[0].License;
					string key = array[0].Key;
					if (i.ha(license, key))
					{
						result = license;
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Reads both registry values in one open and returns the licence only when i.ha accepts
		/// the pair; otherwise it returns empty.
		/// </summary>
		internal string gq()
		{
			string text;
			string text2;
			try
			{
				using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(o.iz(new byte[]
				{
					98,
					208,
					68,
					233,
					19,
					75,
					85,
					14,
					56,
					69,
					128,
					166,
					33,
					108,
					34,
					215
				})))
				{
					using (RegistryKey registryKey2 = (registryKey != null) ? registryKey.OpenSubKey(o.iz(new byte[]
					{
						82,
						126,
						72,
						172,
						185,
						80,
						154,
						249
					})) : null)
					{
						text = (registryKey2 != null) ? (registryKey2.GetValue(o.iz(new byte[]
						{
							172,
							183,
							36,
							36,
							20,
							223,
							223,
							184,
							158,
							37,
							141,
							215,
							13,
							172,
							164,
							197
						})) as string) : null;
						text2 = (registryKey2 != null) ? (registryKey2.GetValue(o.iz(new byte[]
						{
							54,
							193,
							41,
							164,
							40,
							143,
							18,
							33,
							233,
							208,
							80,
							242,
							183,
							145,
							123,
							63
						})) as string) : null;
					}
				}
			}
			catch
			{
				text = string.Empty;
				text2 = string.Empty;
			}
			if (!i.ha(text, text2))
			{
				return string.Empty;
			}
			return text;
		}

		/// <summary>
		/// Extracts an expiry from a ';'-separated licence: the part must contain one marker and
		/// neither of two others. The text after the first marker is read as year-month-day, set to
		/// 23:59:59 so the whole final day counts.
		/// </summary>
		internal static DateTime? gk(string a)
		{
			DateTime? result = default(DateTime?);
			if (!string.IsNullOrEmpty(a))
			{
				try
				{
					string[] array = a.Split(new char[]
					{
						';'
					});
					// Every matching part is parsed, so a later part's date overwrites an earlier
					// one.
					for (int index = 0; index < array.Length; index++)
					{
						string text = array[index].Trim();
						if (text.Contains(o.iz(new byte[]
						{
							73,
							187,
							166,
							228,
							213,
							38,
							120,
							209
						})))
						{
							if (!text.Contains(o.iz(new byte[]
							{
								133,
								95,
								212,
								153,
								196,
								135,
								216,
								31
							})))
							{
								if (!text.Contains(o.iz(new byte[]
								{
									175,
									254,
									50,
									22,
									63,
									99,
									40,
									144
								})))
								{
									int num = text.IndexOf(o.iz(new byte[]
									{
										73,
										187,
										166,
										228,
										213,
										38,
										120,
										209
									}));
									if (num >= 0)
									{
										// Skips the marker itself by adding its length to its
										// index, so only the date text remains.
										text = text.Substring(num + o.iz(new byte[]
										{
											73,
											187,
											166,
											228,
											213,
											38,
											120,
											209
										}).Length);
									}
									text = text.Trim();
									string[] array2 = text.Split(new char[]
									{
										'-'
									});
									if (array2.Length == 3)
									{
										int num2;
										int num3;
										int num4;
										// NumberStyles.Number lets surrounding whitespace and a
										// sign through. Parts that are not three integers leave
										// result unchanged.
										if (int.TryParse(array2[0], NumberStyles.Number, CultureInfo.InvariantCulture, out num2) && int.TryParse(array2[1], NumberStyles.Number, CultureInfo.InvariantCulture, out num3) && int.TryParse(array2[2], NumberStyles.Number, CultureInfo.InvariantCulture, out num4))
										{
											result = new DateTime?(new DateTime(num2, num3, num4, 23, 59, 59));
										}
									}
								}
							}
						}
					}
				}
				catch
				{
					// Out-of-range parts, such as a month of 13, make the DateTime constructor
					// throw; this resets the result to null, even if an earlier part had produced
					// a date.
					result = default(DateTime?);
				}
			}
			return result;
		}
	}
}
