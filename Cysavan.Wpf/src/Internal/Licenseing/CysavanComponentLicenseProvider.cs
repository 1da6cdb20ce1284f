/*
 * Decides which License a component gets. At design time it reads a registry license through
 * DtUserLicenseService, falls back to DtTrialLicense.Current, and stores a date-stamped key in the
 * LicenseContext. At runtime it reads that saved key back, splits off the date and the license
 * kind, and checks the rest with RtTrialLicense or RtUserLicense. A bad license shows a dialog
 * window, and throws LicenseException when allowExceptions is set. If no usable key is saved, a
 * check on the entry assembly name decides the outcome.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Security;

#endregion

namespace Cysavan.Wpf.Internal.Licenseing
{
	internal class CysavanComponentLicenseProvider : LicenseProvider
	{
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			bool runtime = object.Equals(context.UsageMode, LicenseUsageMode.Runtime);

			if (!runtime)
			{
				// Usage modes other than Runtime and Designtime get no license at all.
				if (!object.Equals(context.UsageMode, LicenseUsageMode.Designtime))
					return null;

				License designLicense = null;
				IDtComponentLicense dtLicense;

				using (DtUserLicenseService service = new DtUserLicenseService(type))
				{
					dtLicense = service.License;

					if (dtLicense != null && dtLicense.IsValid)
						designLicense = new UserLicense(dtLicense.Message);
					else if (dtLicense != null)
						designLicense = new InvalidUserLicense(dtLicense.Message);
				}

				// The trial is consulted only when no user license exists; an invalid user license
				// still takes priority over any trial.
				if (dtLicense == null)
				{
					dtLicense = DtTrialLicense.Current;

					if (dtLicense != null && dtLicense.IsValid)
						designLicense = new TrialLicense(dtLicense.Message);
					else if (dtLicense != null)
						designLicense = new ExpiredTrialLicense(dtLicense.Message);
				}

				// If neither source yields a license, the result is an expired trial, and no key
				// is saved because dtLicense is null.
				if (designLicense == null)
					designLicense = new ExpiredTrialLicense("No license found.");

				if (dtLicense != null)
				{
					DateTime now = DateTime.Now;
					// The saved key is the current time, then '|', then the serialized message;
					// the runtime parser treats the text before the first '|' as the date.
					string serialized = string.Format("{0}|{1}", now, dtLicense.SerializedMessage);
					context.SetSavedLicenseKey(type, serialized);
					// A copy is also stored under typeof(object), so the runtime lookup can fall
					// back to it when no key exists for the specific type.
					context.SetSavedLicenseKey(typeof(object), serialized);
				}

				return designLicense;
			}

			// skip licensing when hosted by known tools
			try
			{
				// If the host's main module is Reflector.exe or Designer.exe, the checks are
				// skipped. Errors while reading the process are swallowed, and normal validation
				// continues.
				ProcessModule pm = Process.GetCurrentProcess().MainModule;

				if (string.Compare(pm.ModuleName, "Reflector.exe", StringComparison.OrdinalIgnoreCase) == 0)
					return new UserLicense(string.Empty);
				else if(string.Compare(pm.ModuleName, "Designer.exe", StringComparison.OrdinalIgnoreCase) == 0)
					return new UserLicense(string.Empty);
			}
			catch {}

			// A LicenseTypeSelector instance moves the key lookup to its ComponentBaseType and
			// reports its Instance in any LicenseException.
			LicenseTypeSelector typeSelector = (instance as LicenseTypeSelector);

			#region Get Saved License

			// gets the saved license key and decompose it back to its core values
			DateTime serializationDate = DateTime.MinValue;
			SerializedLicenseType serializedType = SerializedLicenseType.Unknown;
			string licenseKey = string.Empty;
			License license = null;

			string savedLicenseKey = context.GetSavedLicenseKey(typeSelector != null ? typeSelector.ComponentBaseType : type, null);
			if(string.IsNullOrEmpty(savedLicenseKey))
				savedLicenseKey = context.GetSavedLicenseKey(typeof(object ), null);

			if (!string.IsNullOrEmpty(savedLicenseKey))
			{
				// Example: "stamp|TL|data" gives date "stamp", licenseKey "TL|data" and kind TL. A
				// failed date parse leaves licenseKey empty. A failed kind parse leaves Unknown,
				// which matches no case below, so license stays null.
				string[] parts = savedLicenseKey.Split('|');

				if (parts.Length > 0)
					try
					{
						serializationDate = DateTime.Parse(parts[0], CultureInfo.InvariantCulture);
						licenseKey = savedLicenseKey.Substring(parts[0].Length + 1);
					}
					catch{}
				if (parts.Length > 1)
					try
					{
						serializedType = (SerializedLicenseType)Enum.Parse(typeof(SerializedLicenseType), parts[1]);
					}
					catch{}
			}

			#endregion

			#region Validate the license

			switch (serializedType)
			{
				#region Trial License

				case SerializedLicenseType.TL:
				case SerializedLicenseType.TE:

					// Check for a trial license...
					RtTrialLicense rtTrialLicense = new RtTrialLicense(serializationDate, licenseKey);

					if (rtTrialLicense.IsValid)
					{
						license = new TrialLicense(rtTrialLicense.LicenseMessage);
					}
					else
					{
						license = new ExpiredTrialLicense(rtTrialLicense.ErrorMessage);

						// license is bad, so show an error message real quick
						TrialPeriodExpiredWindow trialExpiredMessage = new TrialPeriodExpiredWindow();
						trialExpiredMessage.ShowDialog();

						if(allowExceptions)
							throw new LicenseException(type, typeSelector != null ? typeSelector.Instance : instance, rtTrialLicense.ErrorMessage);
					}
					break;

				#endregion

				#region User License

				case SerializedLicenseType.EX:
				case SerializedLicenseType.VL:
				case SerializedLicenseType.IL:
				case SerializedLicenseType.SL:
					RtUserLicense rtUserLicense = new RtUserLicense(type, serializationDate, serializedType, licenseKey);

					// look for attribute
					if(typeSelector != null)
					{
						bool silent = false;
						bool found = false;

						// Only attributes declared directly on type are scanned. The license
						// Package must appear in a LicenseTypesAttribute, compared
						// case-insensitively.
						foreach(Attribute attribute in type.GetCustomAttributes(false))
						{
							LicenseTypesAttribute licTypes = attribute as LicenseTypesAttribute;

							if(licTypes != null)
							{
								foreach(string licType in licTypes.LicenseTypes)
									if(string.Compare(licType, rtUserLicense.Package, StringComparison.InvariantCultureIgnoreCase) == 0)
									{
										found = true;
										break;
									}
							}

							if (attribute is SilentLicenseAttribute)
							{
								silent = true;
							}
						}

						if (!found)
						{
							// When the package is not listed, the license is rebuilt as SL if the
							// type carries SilentLicenseAttribute, otherwise as IL; the branches
							// below then act on that kind.
							rtUserLicense = silent ? new RtUserLicense(type, serializationDate, SerializedLicenseType.SL, licenseKey) :
								new RtUserLicense(type, serializationDate, SerializedLicenseType.IL, licenseKey);
						}
					}

					// The checks run in order: valid, then expired, then silent, and anything else
					// counts as invalid.
					if (rtUserLicense.IsValid)
					{
						license = new UserLicense(rtUserLicense.LicenseMessage);
					}
					else if (rtUserLicense.IsExpired)
					{
						license = new InvalidUserLicense(rtUserLicense.ErrorMessage);

						LicenseExpiredWindow licExpired = new LicenseExpiredWindow();
						licExpired.ShowDialog();

						if(allowExceptions)
							throw new LicenseException(type, typeSelector != null ? typeSelector.Instance : instance, license.LicenseKey);
					}
					else if (rtUserLicense.IsSilent)
					{
						license = new SilentUserLicense(rtUserLicense.LicenseMessage);
					}
					else
					{
						license = new InvalidUserLicense(rtUserLicense.ErrorMessage);

						// license is bad, so show an error message real quick
						InvalidLicenseWindow invLicense = new InvalidLicenseWindow(rtUserLicense.SingleLineLicense);
						invLicense.ShowDialog();

						if(allowExceptions)
							throw new LicenseException(type, typeSelector != null ? typeSelector.Instance : instance, rtUserLicense.ErrorMessage);
					}
					break;

				#endregion
			}

			#endregion

			#region Search For License

			// no license found
			if (license == null)
			{
				string projType = null;
				// Example: the name "App, Version=…, Culture=…, PublicKeyToken=null" splits into
				// four parts, and the fourth gives projType "null", so the dialog path runs. Only
				// a fourth value equal to WPF, ignoring case, returns a license.
				string assemblyName = Assembly.GetEntryAssembly().FullName;

				string[] assemblyInfo = string.IsNullOrEmpty(assemblyName) ? new string[0] : assemblyName.Split(',');

				if (assemblyInfo.Length == 4)
				{
					string[] projectDir = assemblyInfo[3].Split('=');

					if (projectDir.Length == 2)
						projType = projectDir[1];
				}

				if (!string.IsNullOrEmpty(projType) && string.Compare("WPF", projType, StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					return new UserLicense(string.Empty);
				}

				#region Get License Message

				var f = new NoLicenseFoundWindow();
				f.ShowDialog();

				// Without allowExceptions, the dialog is shown and null is returned.
				if (allowExceptions)
					throw new LicenseException(type, typeSelector != null ? typeSelector.Instance : instance, "Must set license for this class inside app.config");

				#endregion
			}
			
			return license;

			#endregion
		}
	}
}
