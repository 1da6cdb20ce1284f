/*
 * Holds the checks shared by the licensing providers: turning a saved runtime key into a
 * signature-verified ValidLicense, spotting a key that encodes an expired trial, and validating
 * design-time license and key text. Subclasses call these helpers from their GetLicense overrides.
 * The helpers keep no state between calls, and TrialKeys builds a new array on every read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Text;

namespace Cysavan.Net.Internal.Licensing
{
    internal abstract class BaseLicenseProvider : LicenseProvider
    {
        protected BaseLicenseProvider()
        { }

        /// <summary>
        /// Returns the license only when ValidLicense's parsing of the key gives a non-empty
        /// License and Key and LicenseHelper.VerifySignature accepts them; in every other case it
        /// returns null, which callers replace with an InvalidLicense.
        /// </summary>
        protected ValidLicense GetValidLicense(string licensekey)
        {
            var license = new ValidLicense(licensekey);

            if (!string.IsNullOrEmpty(license.License) && !string.IsNullOrEmpty(license.Key) && 
                LicenseHelper.VerifySignature(license.License, license.Key))
            {
                return license;
            }

            return null;
        }

        /// <summary>
        /// Returns true when the key, base64-decoded as UTF-8, starts with ExpiredTrialLicense's
        /// LicenseKey, and puts the text after that prefix into message. An empty key, a key
        /// containing the excluded substring, or one that is not valid base64 leaves licenseString
        /// empty and returns false.
        /// </summary>
        protected bool IsExpiredTrialLicense(string licensekey, out string message)
        {
            var licenseString = string.Empty;
            message = null;

            // Convert.FromBase64String throws FormatException on input that is not base64; the
            // empty catch turns that into a false result instead of an error.
            try
            {
                licenseString = (!string.IsNullOrEmpty(licensekey) && !licensekey.Contains(BabelEncrypt.DecryptString("1dd616b49876567_71", 0x0000f83c))) ? Encoding.UTF8.GetString(Convert.FromBase64String(licensekey.Trim())) : licenseString;
            }
            catch (Exception)
            { }

            if (!string.IsNullOrEmpty(licenseString))
            {
                var license = new ExpiredTrialLicense();

                if (licenseString.StartsWith(license.LicenseKey))
                {
                    message = licenseString.Substring(license.LicenseKey.Length);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks run in this order: signature, then expiration date, then update expiration and
        /// membership in TrialKeys. The first failure throws a LicenseException when
        /// allowExceptions is true and otherwise returns false, so later checks never run after a
        /// failure.
        /// </summary>
        protected bool ValidateLicense(string license, string key, Type type, object instance, bool allowExceptions)
        {
            if (!LicenseHelper.VerifySignature(license, key))
            {
                if (allowExceptions)
                {
                    throw new LicenseException(type, instance, BabelEncrypt.DecryptString("c4c9be86ace398e52_109", 0x0000f4f0));
                }

                return false;
            }

            var expirationDate = LicenseHelper.GetExpirationDate(license);

            if (expirationDate.HasValue)
            {
                // The build date is compared too, so a build made after the license expired fails
                // even when the current local time is still before the expiration date.
                if (DateTime.Now > expirationDate.Value || LicenseHelper.BuildDate() > expirationDate.Value)
                {
                    if (allowExceptions)
                    {
                        throw new LicenseException(type, instance, BabelEncrypt.DecryptString("99357e0e8091d68b_164", 0x0000f298));
                    }

                    return false;
                }
            }

            var updateExpirationDate = LicenseHelper.GetUpdateExpirationDate(license);
            var isBuildExpired = false;
            // A license with no update expiration date never marks the build as expired here,
            // leaving only the TrialKeys check.
            if (updateExpirationDate.HasValue)
            {
                isBuildExpired = (LicenseHelper.BuildDate() > updateExpirationDate.Value);
            }
            
            if (isBuildExpired || LicenseHelper.IsExpired(TrialKeys, key))
            {
                if (allowExceptions)
                {
                    throw new LicenseException(type, instance, BabelEncrypt.DecryptString("f3d43519094dc90_192", 0x0000f14c));
                }

                return false;
            }

            return true;
        }

/// <summary>
/// These key strings are passed with the key being validated to LicenseHelper.IsExpired; each get
/// creates a fresh thirteen-element array.
/// </summary>
protected IEnumerable<string> TrialKeys
        {
            get
            {
                var result = new[] 
                { 
					BabelEncrypt.DecryptString("c84b9966059a31760_48b", 0x0000ecbd), 
					BabelEncrypt.DecryptString("8c35af5cdd701d081_48b", 0x0000e85c), 
					BabelEncrypt.DecryptString("675f953f0722cacb1_436", 0x0000f638), 
					BabelEncrypt.DecryptString("393acfc2f985ca7c3_47a", 0x0000f6be), 
					BabelEncrypt.DecryptString("75273c73f9b8c7b84_46b", 0x0000e52a), 
					BabelEncrypt.DecryptString("608022fdaffa89678_45c", 0x0000e971), 
					BabelEncrypt.DecryptString("4a244d3ab01b45a85_111", 0x0000e603), 
					BabelEncrypt.DecryptString("3bdbe76cb9201b4_432", 0x0000e7f4), 
					BabelEncrypt.DecryptString("9765b05004c6ded1_34d", 0x0000f24a), 
					BabelEncrypt.DecryptString("541d4b0de19bd963_40d", 0x0000eb6f), 
					BabelEncrypt.DecryptString("208b7e426b67b3fc4_42f", 0x0000ec65), 
					BabelEncrypt.DecryptString("61f6e6a9d7e0cedc5_43a", 0x0000ea99), 
					BabelEncrypt.DecryptString("2d64f448ecec01d8_42f", 0x0000f56b)
				};
                return result;
            }
        }
    }
}
