/*
 * Resolves a license the same way as ComponentLicenseProvider, but grants a full license only when
 * its package type is NetSuite. At runtime the saved key is looked up for Grid and then for
 * object, never for the requested type. An empty key yields a fresh trial, while a key that
 * verifies but belongs to another package becomes an InvalidLicense. At design time, suite license
 * text from LicenseHelper.GetSuiteLicense is blanked unless it is NetSuite, and nothing is saved
 * back to the context.
 */
using System;
using System.ComponentModel;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal.Licensing
{
    internal sealed class DiagnosticsLicenseProvider : BaseLicenseProvider
    {
        public DiagnosticsLicenseProvider()
        { }

        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            License license = null;

            if (context.UsageMode.Equals(LicenseUsageMode.Runtime))
            {
                var licensekey = context.GetSavedLicenseKey(typeof(Grid), null);
                if (string.IsNullOrEmpty(licensekey))
                    licensekey = context.GetSavedLicenseKey(typeof(object), null);

                license = TrialLicense.Deserialize(licensekey);
                if (license == null)
                {
                	string message;
                	if (IsExpiredTrialLicense(licensekey, out message))
                		license = new InvalidLicense();
					else if (string.IsNullOrEmpty(licensekey))
                        license = new TrialLicense(DateTime.UtcNow);
                    else
                    {
						 var rlicense = GetValidLicense(licensekey);
						 if(rlicense != null)
						 {
							var package = LicenseHelper.GetPackageType(rlicense.License);
							if(PackageType.NetSuite.Equals(package))
                            	license = rlicense;
						 }
						 // Reached both when the signature check fails and when a verified license
						 // is for a package other than NetSuite.
						 if(license == null)
						 	license = new InvalidLicense();
					   }
                }
            }
            else if (context.UsageMode.Equals(LicenseUsageMode.Designtime))
            {
                string licenseFileContent, keyFileContent;
                LicenseHelper.GetSuiteLicense(out licenseFileContent, out keyFileContent);

                var package = LicenseHelper.GetPackageType(licenseFileContent);
                // Clearing both texts sends a non-suite license to the trial branch below instead
                // of validating it.
                if (!PackageType.NetSuite.Equals(package)) 
                {
                   licenseFileContent = string.Empty; keyFileContent = string.Empty;
                }
                
                if (!string.IsNullOrEmpty(licenseFileContent) && !string.IsNullOrEmpty(keyFileContent))
                {
                    if (!ValidateLicense(licenseFileContent, keyFileContent, type, instance, allowExceptions))
						return null;

                    license = new ValidLicense(licenseFileContent, keyFileContent);
                }
                else
                    license = new TrialLicense(DateTime.UtcNow); 
            }

            return license;
        }
    }

}
