/*
 * Resolves a component's license through the System.ComponentModel provider model, with separate
 * runtime and design-time paths. At runtime it reads the key saved in the license context, trying
 * Grid, then the requested type, then object. It then accepts a trial, rejects an expired trial,
 * or falls back to a signed ValidLicense or an InvalidLicense. At design time it validates the
 * license and key text from LicenseHelper.GetLicense and saves the resulting key for the type, or
 * issues a trial when either text is missing.
 */
using System;
using System.ComponentModel;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal.Licensing
{
    internal sealed class ComponentLicenseProvider : BaseLicenseProvider
    {
        public ComponentLicenseProvider()
        { }

        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            License license = null;

            if (context.UsageMode.Equals(LicenseUsageMode.Runtime))
            {
                var licensekey = context.GetSavedLicenseKey(typeof(Grid), null);
                licensekey = string.IsNullOrEmpty(licensekey) ? context.GetSavedLicenseKey(type, null) : licensekey;
                if (string.IsNullOrEmpty(licensekey))
                    licensekey = context.GetSavedLicenseKey(typeof(object), null);

                // A null result from TrialLicense.Deserialize means the key is not a current trial
                // key, so the expired-trial and signature checks follow.
                license = TrialLicense.Deserialize(licensekey);
                if (license == null)
                {
                    string message;
                    if (IsExpiredTrialLicense(licensekey, out message))
                        license = new InvalidLicense();
                    else
                    {
                        license = (License)GetValidLicense(licensekey) ?? new InvalidLicense();
                    }
                }
            }
            else if (context.UsageMode.Equals(LicenseUsageMode.Designtime))
            {
                string licenseFileContent, keyFileContent;
                LicenseHelper.GetLicense(out licenseFileContent, out keyFileContent);
                if (!string.IsNullOrEmpty(licenseFileContent) && !string.IsNullOrEmpty(keyFileContent))
                {
                    if (!ValidateLicense(licenseFileContent, keyFileContent, type, instance, allowExceptions))
                    {
						// When allowExceptions is true, ValidateLicense throws instead of reaching
						// this point; otherwise the null result marks the component as unlicensed.
						return null;
                    }

                    license = new ValidLicense(licenseFileContent, keyFileContent);
                    // Saving the key lets the runtime path find it later through
                    // GetSavedLicenseKey for this type.
                    context.SetSavedLicenseKey(type, ((ValidLicense)license).LicenseKey);
                }
                else
                    license = new TrialLicense(DateTime.UtcNow);
            }

            return license;
        }
    }
}
