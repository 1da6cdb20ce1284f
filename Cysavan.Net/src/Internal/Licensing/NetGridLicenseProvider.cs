/*
 * Picks the System.ComponentModel License handed out for a component type. At runtime it reads the
 * key saved in the license context. It accepts an unexpired trial, or a parsed ValidLicense whose
 * dates and key pass the LicenseHelper checks. At design time it validates the installed customer
 * and key and saves the result, or else saves a trial or expired-trial key. Every rejection shows
 * a LicensedComponentForm, then throws a LicenseException when allowExceptions is true or returns
 * null otherwise.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Diagnostics;

using Cysavan.Net.Internal.Validation;

namespace Cysavan.Net.Internal.Licensing {
	internal sealed class NetGridLicenseProvider : BaseLicenseProvider {
		#region Constants

		private const string ExpirationMessage = "Trial period has expired. Please visit the www.gridvendor.example site to purchase a license or uninstall software";

		#endregion
		#region Constructor

		public NetGridLicenseProvider() : base() {
		}

		#endregion
		#region Methods

		#region GetLicense

		/// <summary>
		/// Used only by the design-time branch, so concurrent designer requests read the installed
		/// license and save keys one at a time.
		/// </summary>
		private static readonly object _synchro = new object();
		public override System.ComponentModel.License GetLicense(System.ComponentModel.LicenseContext context, System.Type type, object instance, bool allowExceptions) 
		{
			System.ComponentModel.License license = null;

			if( (LicenseUsageMode.Runtime == context.UsageMode) ) {

				#region Runtime

				// If reading the main module fails, the error is swallowed and the saved-key
				// checks run as usual.
				try {
					ProcessModule mainModule = Process.GetCurrentProcess().MainModule;
					// A main module whose name matches KeyHelper.Muwuf2, ignoring case, gets an
					// empty ValidLicense and skips every other check.
					if( 0 == string.Compare(mainModule.ModuleName, KeyHelper.Muwuf2, true) ) {

						return new ValidLicense(string.Empty);
					}
				} catch {
				}

				// The key saved for this exact type comes first; the key saved under
				// typeof(object), which the design-time path also writes, is the fallback.
				string licenseKey = context.GetSavedLicenseKey(type, null);
				if( string.IsNullOrEmpty(licenseKey) )
					licenseKey = context.GetSavedLicenseKey(typeof(object), null);

				// A key that deserializes as a TrialLicense is judged only on its own expiry; an
				// unexpired trial skips the full-license checks below.
				TrialLicense trialLicense = TrialLicense.Deserialize(licenseKey);
				if( trialLicense != null ) {

					if( trialLicense.IsExpired ) {

						new LicensedComponentForm(KeyHelper.Muwuf3) {
							Text = KeyHelper.Muwuf4
						}.ShowDialog();

						if (allowExceptions)
							throw new LicenseException(type, instance, KeyHelper.Muwuf5);

						return null;
					}
					license = trialLicense;
				}

				// Not a trial, so the key is first checked as an expired-trial key and then parsed
				// as a full license.
				if( null == license ) {

					string message;
					if( IsExpiredTrialLicense(licenseKey, out message) ) {

						new LicensedComponentForm(KeyHelper.Muwuf3) {
							Text = message
						}.ShowDialog();

						if (allowExceptions)
							throw new LicenseException(type, instance, message);

						return null;
					}

					ValidLicense validLicense = GetValidLicense(licenseKey);

					license = validLicense;

					if( null == license ) {

						new LicensedComponentForm(KeyHelper.Muwuf6).ShowDialog();
						if (allowExceptions)
							throw new LicenseException(type, instance, string.Format(KeyHelper.Muwuf7, type.Name, type));
							
						return null;
					}

					// isExpired collects several independent conditions, and any one of them
					// rejects the license.
					bool isExpired = false;
						
					DateTime? expirationDate = LicenseHelper.GetExpirationDate(validLicense.License);
					if( expirationDate != null ) {

						// A build made after the license expired is rejected even if the machine
						// clock is earlier.
						isExpired |= LicenseHelper.BuildDate() > expirationDate.Value;

						DateTime now = DateTime.Now;
						// The expiry is compared with today at 01:00, so an expiration at 00:30
						// today counts as expired while one at 09:00 today does not.
						isExpired |= new DateTime(now.Year, now.Month, now.Day, 1, 0, 0) > expirationDate.Value;
					}

					// The update expiration date is compared only with the build date, never with
					// the current date.
					expirationDate = LicenseHelper.GetUpdateExpirationDate(validLicense.License);
					if( null != expirationDate )
						isExpired |= LicenseHelper.BuildDate() > expirationDate;

					// The key is also checked against TrialKeys.
					isExpired |= LicenseHelper.IsExpired(TrialKeys, validLicense.Key);
					
					if( isExpired ) {

						new LicensedComponentForm(KeyHelper.Muwuf3) {
							Text = KeyHelper.Muwuf5
						}.ShowDialog();

						if (allowExceptions)
							throw new LicenseException(type, instance, KeyHelper.Muwuf5);

						return null;
					}
				} else {

					// An unexpired trial gets an extra RegUtility check with a 300 ms timeout, but
					// only while a debugger is attached; if Accessed is false, the trial is
					// rejected with the utility's error message.
					if( Debugger.IsAttached ) {
						using( RegUtility regUtility = new RegUtility(KeyHelper.Muwuf8, KeyHelper.Muwuf9 ,new TimeSpan(0, 0, 0, 0, 300) )) {
							if( false == regUtility.Accessed ) {
								new LicensedComponentForm(KeyHelper.Muwuf3) {
									Text = regUtility.ErrorMessage
								}.ShowDialog();

								if (allowExceptions)
									throw new LicenseException(type, instance, regUtility.ErrorMessage);

								return null;
							}
						}
					}
				}

				#endregion

			} else if ( (LicenseUsageMode.Designtime == context.UsageMode) ) {

				#region Designtime

				lock( _synchro ) {

					string customer, key;
					LicenseHelper.GetLicense(out customer, out key);
					// Both customer and key must be non-empty to take the full-license path;
					// otherwise a trial or an expired trial is issued.
					if( false == string.IsNullOrEmpty(customer) && false == string.IsNullOrEmpty(key) ) {
						
						if( !ValidateLicense(customer, key, type, instance, allowExceptions) )
							return null;

						// Initialize runs before the AssemblyValidator is constructed.
						AssemblyValidatorSetup.Initialize();

						using( AssemblyValidator validator = new AssemblyValidator(
							KeyHelper.Muwuf10, 
							KeyHelper.Muwuf11, 
							new TimeSpan(0, 0, 0, 0, 300), 
							customer, 
							key) ) {

							// Any validator message rejects the license. The messages are joined
							// with KeyHelper.Muwuf15 after a heading from KeyHelper.Muwuf12, which
							// uses Muwuf13 or Muwuf14 depending on whether there is one message.
							if( validator.Messages != null && validator.Messages.Count > 0) {

								StringBuilder sb = new StringBuilder();
								sb.AppendFormat(KeyHelper.Muwuf12, validator.Messages.Count == 1 ? KeyHelper.Muwuf13 : KeyHelper.Muwuf14);
								for( int i = 0; i < validator.Messages.Count; i++ ) {
									if( i > 0 )
										sb.Append(KeyHelper.Muwuf15);
									sb.Append(validator.Messages[i]);
								}

								if (allowExceptions)
									throw new LicenseException(type, instance, sb.ToString());

								return null;
							}
						}

						license = new ValidLicense(customer, key);

						//disabling trial message 
						context.SetSavedLicenseKey(type, ((ValidLicense)license).LicenseKey);
						// Saving the key under typeof(object) as well lets the runtime fallback
						// lookup find it for other types.
						context.SetSavedLicenseKey(typeof(object), ((ValidLicense)license).LicenseKey);
                    } else {

						using( RegUtility regUtility = new RegUtility(KeyHelper.Muwuf8, KeyHelper.Muwuf9 ,new TimeSpan(0, 0, 0, 0, 300) )) {
							if( false == regUtility.Accessed ) {

								// The expired-trial key is saved as Base64 of its UTF-8 bytes,
								// unlike the trial, which saves its own serialized string.
								license = new ExpiredTrialLicense(regUtility.ErrorMessage);
								context.SetSavedLicenseKey(type, Convert.ToBase64String(Encoding.UTF8.GetBytes(license.LicenseKey)));
							} else {

								// Each design-time request without a full license saves a new
								// trial stamped with the current UTC time.
								TrialLicense tl = new TrialLicense(DateTime.UtcNow);
								license = tl;
								context.SetSavedLicenseKey(type, tl.SerializedString());
							}
						}
					}
				}

				#endregion
			}

			// Holds a trial, a valid license or null, depending on which branch ran.
			return license;
		}
		#endregion
		#endregion
	}
}
