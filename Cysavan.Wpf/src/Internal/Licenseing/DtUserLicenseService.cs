/*
 * Finds a design-time license for a component type in the local machine registry. The constructor
 * collects location names and package names from the type's attributes. It reads candidates under
 * two registry paths with GetAllLicenses, keeps the best one from SelectLicense, and wraps it in
 * DtUserLicense for the License property. If no candidate matches, License stays null, and Dispose
 * has nothing to release.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using Microsoft.Win32;

#endregion

namespace Cysavan.Wpf.Internal.Licenseing
{
	internal sealed class DtUserLicenseService : IDisposable
	{
		// The component license
		private readonly IDtComponentLicense _license;

		#region Class Constructors

		public DtUserLicenseService(Type componentType)
		{
			// A null type leaves License null.
			if (componentType != null)
			{
				var locations = new List<string>();
				var types = new List<string>();

				foreach (Attribute attribute in componentType.GetCustomAttributes(false))
				{
					var attrib = attribute as LicenseLocationsAttribute;

					if (attrib != null)
						locations.AddRange(attrib.Locations);

					var licAttrib = attribute as LicenseTypesAttribute;

					if (licAttrib != null)
						types.AddRange(licAttrib.LicenseTypes);
				}


				var licenses = new List<ComponentLicense>();

				// The null-conditional open stops the chain when either key is missing, so an
				// absent registry tree simply adds no candidates.
				using (RegistryKey regCysavan = Registry.LocalMachine.OpenSubKey( @"Software\Cysavan"))
				using (RegistryKey regOne = regCysavan?.OpenSubKey( @"Software\Cysavan"))
				{
					if (regOne != null)
						foreach (string location in locations)
							licenses.AddRange(GetAllLicenses(regOne, location, types));
				}


				// The second pass goes through a WOW6432Node subkey below Software\Cysavan.
				// Candidates from both passes share one list, so the same license can appear
				// twice.
				using (RegistryKey regCysavan = Registry.LocalMachine.OpenSubKey( @"Software\Cysavan"))
				using (RegistryKey regWow64Key = regCysavan?.OpenSubKey( @"Software\WOW6432Node"))
				using (RegistryKey regTwo = regWow64Key?.OpenSubKey( @"Software\Cysavan"))
				{
					if (regTwo != null)
						foreach (string location in locations)
							licenses.AddRange(GetAllLicenses(regTwo, location, types));
				}

				ComponentLicense license = SelectLicense(licenses);

				if (license != null)
				{
					// User-type licenses go through VsUtils.CheckForDTL before they are wrapped.
					if (license.LicenseType == ComponentLicenseType.User)
						VsUtils.CheckForDTL(license);

					_license = new DtUserLicense(license);
				}
			}
		}

		#endregion

		#region Private Methods

		private ComponentLicense SelectLicense(IList<ComponentLicense> l)
		{
			if(l == null)
				return null;

			// no licenses
			if (l.Count <= 0)
				return null;

			var list = new List<ComponentLicense>(l);
			// The sort ranks candidates by validity first, then by expiration date, with no
			// expiration before any date and a later date before an earlier one. Next comes the
			// higher LicenseType value, then the end-of-updates date, where none or a later date
			// wins. Example: a valid non-expiring license outranks a valid one that expires, so
			// list[0] is the best candidate.
			list.Sort(( x,  y) =>
				{
					// first check validity
					bool valid1 = x.IsValid;
					bool valid2 = y.IsValid;
					if (valid1 != valid2)
					{
						if(valid1)
							return -1;
						else
							return 1;
					}

					DateTime? expDate1 = x.ExpirationDate;
					DateTime? expDate2 = y.ExpirationDate;

					if (!object.Equals(expDate1, expDate2))
					{
						if (expDate1 == null)
							return -1;

						if (expDate2 == null)
							return 1;

						if (expDate1 > expDate2)
							return -1;
						else
							return 1;
					}
	
					if (!object.Equals(x.LicenseType, y.LicenseType))
					{
						if (x.LicenseType > y.LicenseType)
							return -1;
						else
							return 1;
					}
	
					DateTime? endUpdDate1 = x.EndUpdatesDate;
					DateTime? endUpdDate2 = y.EndUpdatesDate;
	
					if (!object.Equals(endUpdDate1, endUpdDate2)) 
					{
						if (endUpdDate1 == null)
							return -1;
		
						if (endUpdDate2 == null)
							return 1;
		
						if (endUpdDate1 > endUpdDate2)
							return -1;
						else
							return 1;
					}
	
					return 0;
				});
			
			return list[0];
		}

		private IEnumerable<ComponentLicense> GetAllLicenses(RegistryKey regCysavan, string location, IList<string> packages)
		{
			var list = new List<ComponentLicense>();

			if(regCysavan != null)
			{
				if (!string.IsNullOrEmpty(location))
				{
					// The license text's first space-separated word must equal a package name, and
					// both values must be non-empty.
					string componentLicense = regCysavan.GetValue(location + "ComponentLicense") as string;
					string componentMessage = regCysavan.GetValue(location + "ComponentMessage") as string;

					if(!string.IsNullOrEmpty(componentLicense) && !string.IsNullOrEmpty(componentMessage))
					{
						string[] tmp = componentLicense.Split(' ');
						if(tmp.Length > 0 && packages != null)
							foreach (string package in packages)
								if (object.Equals(package, tmp[0]))
									list.Add(new ComponentLicense(package, componentLicense, componentMessage));
					}

					// A second form is stored under the location name itself as a ';'-separated
					// key whose first part must equal a package. Each equal entry in packages adds
					// its own candidate.
					string actualKey = regCysavan.GetValue(location) as string;
					if (!string.IsNullOrEmpty(actualKey))
					{
						var keyparts = actualKey.Split(';');

						// the package is the first part of the key
						if (keyparts.Length > 0)
							if (packages != null)
								foreach (string package in packages)
									if (object.Equals(package, keyparts[0]))
										list.Add(new ComponentLicense(package, actualKey));
					}
				}
			}

			return list;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the license that was found for this user, if any
		/// </summary>
		public IDtComponentLicense License
		{
			get{ return _license; }
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
		}

		#endregion
	}
}
