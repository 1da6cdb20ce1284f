/*
 * Reads and checks product licenses. A license and its key are read from a registry subkey under
 * the local machine hive, with a separate suite pair there that can replace the product pair. A
 * key is an 80-digit hex string that becomes a 40-byte DSA signature, checked against the ASCII
 * bytes of the license text. The license text is split on semicolons: the first field gives the
 * license type, the third the expiry date and the fourth the update expiry date. IsExpired
 * compares a per-key cut-off date against the build date.
 */
using System;
using System.Text;
using System.Data;
using Microsoft.Win32;
using System.Globalization;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Collections;

namespace Cysavan.Net.Internal.Licensing
{
    internal static class LicenseHelper
    {
        /// <summary>
        /// Key blob imported into a new DSA provider on every VerifySignature call, before the
        /// signature is checked.
        /// </summary>
        private static readonly byte[] _publicKey = new byte[] {};

        /// <summary>
        /// Trims the license and matches its start against two prefixes, first match winning. Null,
        /// empty or unmatched text yields PackageType.None.
        /// </summary>
        internal static PackageType GetPackageType(string license)
        {
            var value = PackageType.None;
            if (!String.IsNullOrEmpty(license))
            {
                license = license.Trim();
                if (license.StartsWith(BabelEncrypt.DecryptString("", 61415))) value = PackageType.NetSuite;
                else if (license.StartsWith(BabelEncrypt.DecryptString("", 58470))) value = PackageType.NetGrid;
            }
            return value;
        }

        /// <summary>
        /// Never throws. Both outputs come back null when the registry subkey or the values are
        /// absent, and empty when any step throws, including signature checks.
        /// </summary>
        internal static void GetLicense(out string license, out string key)
        {
            try
            {
                // OpenSubKey returns null for a missing key, so each step tests for null instead
                // of relying on an exception. Both handles are disposed when the block ends.
                using (var software = Registry.LocalMachine.OpenSubKey(Decrypt(new byte[] { 98, 208, 68, 233, 19, 75, 85, 14, 56, 69, 128, 166, 33, 108, 34, 215 })))
                using (var sub = software != null ? software.OpenSubKey(Decrypt(new byte[] { 82, 126, 72, 172, 185, 80, 154, 249 })) : null)
                {
                    license = sub != null ? sub.GetValue(Decrypt(new byte[] { 172, 183, 36, 36, 20, 223, 223, 184, 158, 37, 141, 215, 13, 172, 164, 197 })) as string : null;
                    key = sub != null ? sub.GetValue(Decrypt(new byte[] { 54, 193, 41, 164, 40, 143, 18, 33, 233, 208, 80, 242, 183, 145, 123, 63 })) as string : null;
                    var suiteLicense = sub != null ? sub.GetValue(Decrypt(new byte[] { 165, 162, 59, 186, 179, 196, 244, 90, 255, 209, 230, 89, 238, 214, 152, 146 })) as string : null;
                    var suiteKey = sub != null ? sub.GetValue(Decrypt(new byte[] { 165, 162, 59, 186, 179, 196, 244, 90, 18, 200, 148, 148, 85, 215, 7, 48 })) as string : null;
                    // With no product pair at all, a complete suite pair is taken unverified.
                    if (String.IsNullOrEmpty(key) && String.IsNullOrEmpty(license) && !String.IsNullOrEmpty(suiteKey) && !String.IsNullOrEmpty(suiteLicense))
                    {
                        license = suiteLicense;
                        key = suiteKey;
                    }
                    else if (!VerifySignature(license, key) && VerifySignature(suiteLicense, suiteKey))
                    {
                        license = suiteLicense;
                        key = suiteKey;
                    }
                    else if (VerifySignature(license, key) && VerifySignature(suiteLicense, suiteKey))
                    {
                        license = suiteLicense;
                        key = suiteKey;
                    }
                }
            }
            catch
            {
                // Outputs must be assigned on every path, so a failure leaves empty strings rather
                // than nulls.
                license = String.Empty;
                key = String.Empty;
            }
        }

        /// <summary>
        /// Reads only the suite pair, with no signature check and the same null and empty results
        /// as GetLicense.
        /// </summary>
        internal static void GetSuiteLicense(out string license, out string key)
        {
            try
            {
                using (var software = Registry.LocalMachine.OpenSubKey(Decrypt(new byte[] { 98, 208, 68, 233, 19, 75, 85, 14, 56, 69, 128, 166, 33, 108, 34, 215 })))
                using (var sub = software != null ? software.OpenSubKey(Decrypt(new byte[] { 82, 126, 72, 172, 185, 80, 154, 249 })) : null)
                {
                    license = sub != null ? sub.GetValue(Decrypt(new byte[] { 165, 162, 59, 186, 179, 196, 244, 90, 255, 209, 230, 89, 238, 214, 152, 146 })) as string : null;
                    key = sub != null ? sub.GetValue(Decrypt(new byte[] { 165, 162, 59, 186, 179, 196, 244, 90, 18, 200, 148, 148, 85, 215, 7, 48 })) as string : null;
                }
            }
            catch
            {
                license = String.Empty;
                key = String.Empty;
            }
        }

        /// <summary>
        /// Returns true only for a non-empty license and key whose 40 decoded signature bytes
        /// verify against the ASCII bytes of the license. A failed key import or verification
        /// throws out of this method.
        /// </summary>
        internal static bool VerifySignature(string license, string key)
        { 
            var isRegistered = false;
            if (!String.IsNullOrEmpty(license) && !String.IsNullOrEmpty(key))
            {
                // A key equal to this fixed value, after trimming and upper-casing, is refused
                // before any decoding.
                if (String.Compare(key.Trim().ToUpper(), Decrypt(new byte[] { })) == 0) return false;
                var bytes = StringToBytes(key);
                // StringToBytes returns an empty array on bad input, so the length test covers
                // both failure and wrong size.
                if (bytes != null && bytes.Length == 40)
                {
                    var enc = new System.Text.ASCIIEncoding();
                    var txt = enc.GetBytes(license);
                    var provider = new System.Security.Cryptography.DSACryptoServiceProvider();
                    provider.ImportCspBlob(_publicKey);
                    // VerifyData hashes the license bytes with SHA-1 and checks the 40-byte
                    // signature against that hash.
                    isRegistered = provider.VerifyData(txt, bytes);
                }
            }
            return isRegistered;
        }

        /// <summary>
        /// Reads the type from the first semicolon field. Null, empty or unrecognised text defaults
        /// to Trial.
        /// </summary>
        internal static LicenseType GetLicenseType(string license)
        {
            var result = LicenseType.Trial;

            if (!String.IsNullOrEmpty(license))
            {
                var parts = license.Split(';');
                if (parts.Length > 0)
                {
                    var name = parts[0];
                    // Each name matches only in its exact or all-lowercase spelling, so a field
                    // spelled TRIAL falls through to the default. MultiUser must be tested before
                    // User, because a field containing MultiUser also contains User.
                    if (name.Contains(LicenseType.Trial.ToString()) || name.Contains(LicenseType.Trial.ToString().ToLower())) 
                        result = LicenseType.Trial;
                    else if (name.Contains(LicenseType.MultiUser.ToString()) || name.Contains(LicenseType.MultiUser.ToString().ToLower())) 
                        result = LicenseType.MultiUser;
                    else if (name.Contains(LicenseType.User.ToString()) || name.Contains(LicenseType.User.ToString().ToLower())) 
                        result = LicenseType.User;
                    else if (name.Contains(LicenseType.Site.ToString()) || name.Contains(LicenseType.Site.ToString().ToLower())) 
                        result = LicenseType.Site;
                    else if (name.Contains(LicenseType.Corporate.ToString()) || name.Contains(LicenseType.Corporate.ToString().ToLower()) ) 
                        result = LicenseType.Corporate;
                }
            }
            return result;
        }

        /// <summary>
        /// Same parsing as GetExpirationDate, but on the fourth semicolon field and with a
        /// different prefix. Fewer than four fields gives null.
        /// </summary>
        internal static DateTime? GetUpdateExpirationDate(string license)
        {
            DateTime? date = null;
            if (!String.IsNullOrEmpty(license))
            {
                try
                {
                    var parts = license.Split(';');
                    if (parts.Length >= 4)
                    {
                        var pass = parts[3];
                        // A field containing either marker has no date and yields null.
                        if (!pass.Contains(Decrypt(new byte[] { 133, 95, 212, 153, 196, 135, 216, 31 })) && !pass.Contains(Decrypt(new byte[] { 175, 254, 50, 22, 63, 99, 40, 144 })))
                        {
                            var index = pass.IndexOf(Decrypt(new byte[] { 237, 223, 155, 147, 74, 154, 55, 35, 87, 35, 167, 7, 86, 66, 6, 137, 205, 18, 29, 42, 197, 240, 209, 218 }));
                            // Drops everything up to and including the prefix, so only the date
                            // text stays. Without the prefix the whole field is parsed.
                            if (index >= 0) pass = pass.Substring(index + Decrypt(new byte[] { 237, 223, 155, 147, 74, 154, 55, 35, 87, 35, 167, 7, 86, 66, 6, 137, 205, 18, 29, 42, 197, 240, 209, 218 }).Length);
                            pass = pass.Trim();
                            var exDateParts = pass.Split('-');
                            int year, month, day;
                            if (exDateParts.Length == 3 &&
                                Int32.TryParse(exDateParts[0], NumberStyles.Number, CultureInfo.InvariantCulture, out year) &&
                                Int32.TryParse(exDateParts[1], NumberStyles.Number, CultureInfo.InvariantCulture, out month) &&
                                Int32.TryParse(exDateParts[2], NumberStyles.Number, CultureInfo.InvariantCulture, out day))
                            {
                                // Set to 23:59:59, so the licence still holds for the whole of its
                                // last day. Out-of-range parts such as month 13 make the
                                // constructor throw, and the catch turns that into null.
                                date = new DateTime(year, month, day, 23, 59, 59);
                            }
                        }
                    }
                }
                catch
                {
                    // Any parse or construction failure means no date rather than an exception.
                    date = null;
                }
            }
            return date;
        }

        /// <summary>
        /// Reads the third semicolon field as year-month-day after the optional prefix. It yields
        /// null when there are fewer than three fields, when the field has a marker, or when the
        /// date has other than three dash-separated integers.
        /// </summary>
        internal static DateTime? GetExpirationDate(string license)
        {
            DateTime? date = null;
            if (!String.IsNullOrEmpty(license))
            {
                try
                {
                    var parts = license.Split(';');
                    if (parts.Length >= 3)
                    {
                        var pass = parts[2];
                        if (!pass.Contains(Decrypt(new byte[] { 133, 95, 212, 153, 196, 135, 216, 31 })) && !pass.Contains(Decrypt(new byte[] { 175, 254, 50, 22, 63, 99, 40, 144 })))
                        {
                            var index = pass.IndexOf(Decrypt(new byte[] { 73, 187, 166, 228, 213, 38, 120, 209 }));
                            if (index >= 0) pass = pass.Substring(index + Decrypt(new byte[] { 73, 187, 166, 228, 213, 38, 120, 209 }).Length);
                            pass = pass.Trim();
                            var exDateParts = pass.Split('-');
                            int year, month, day;
                            if (exDateParts.Length == 3 &&
                                Int32.TryParse(exDateParts[0], NumberStyles.Number, CultureInfo.InvariantCulture, out year) &&
                                Int32.TryParse(exDateParts[1], NumberStyles.Number, CultureInfo.InvariantCulture, out month) &&
                                Int32.TryParse(exDateParts[2], NumberStyles.Number, CultureInfo.InvariantCulture, out day))
                            {
                                date = new DateTime(year, month, day, 23, 59, 59);
                            }
                        }
                    }
                }
                catch
                {
                    date = null;
                }
            }
            return date;
        }

        /// <summary>
        /// Parses the embedded build date as year-month-day at 01:00. If it is absent or malformed,
        /// today's date is used instead.
        /// </summary>
        internal static DateTime BuildDate() 
        {
            var date = DateTime.Today;
            try
            { 
                var buildDate = BabelEncrypt.DecryptString("", 63310).Trim();
                var dateParts = buildDate.Split('-');
                int year, month, day;
                if (dateParts.Length == 3 &&
                    Int32.TryParse(dateParts[0], NumberStyles.Number, CultureInfo.InvariantCulture, out year) &&
                    Int32.TryParse(dateParts[1], NumberStyles.Number, CultureInfo.InvariantCulture, out month) &&
                    Int32.TryParse(dateParts[2], NumberStyles.Number, CultureInfo.InvariantCulture, out day))
                {
                    // The 01:00 time makes a build dated on a key's cut-off day later than that
                    // day's midnight. IsExpired therefore treats such a build as already expired.
                    date = new DateTime(year, month, day, 1, 0, 0);
                }
            }
            catch { }
            return date;
        }

        /// <summary>
        /// Each entry is "key|year-month-day". The key is compared trimmed and case-insensitively,
        /// and the first matching entry whose date is before BuildDate returns true. A null key or
        /// list, or no such entry, gives false.
        /// </summary>
        internal static bool IsExpired(IEnumerable<string> keys, string key)
        {
            if (!String.IsNullOrEmpty(key) && keys != null)
            {
                foreach (var s in keys)
                {
                    var trim = s.Trim();
                    var parts = trim.Split('|');
                    if (parts.Length == 2 && String.Compare(parts[0].Trim().ToUpper(), key.Trim().ToUpper(), true) == 0)
                    {
                        var exDateParts = parts[1].Split('-');
                        int year, month, day;
                        // Matching entries with a malformed date are skipped and the loop goes on
                        // to later entries. An entry with numeric but impossible parts throws from
                        // the DateTime constructor.
                        if (exDateParts.Length == 3 &&
                            Int32.TryParse(exDateParts[0], NumberStyles.Number, CultureInfo.InvariantCulture, out year) &&
                            Int32.TryParse(exDateParts[1], NumberStyles.Number, CultureInfo.InvariantCulture, out month) &&
                            Int32.TryParse(exDateParts[2], NumberStyles.Number, CultureInfo.InvariantCulture, out day) &&
                            BuildDate() > new DateTime(year, month, day))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Strips four separator strings and trims, then turns exactly 80 hex digits into 40 bytes,
        /// two digits per byte: "0A" gives 10. The caller must pass a non-null key.
        /// </summary>
        internal static byte[] StringToBytes(string key)
        {
            var isSuccess = true;
            var bytes = new byte[40];
            key = key.Replace(BabelEncrypt.DecryptString("", 60356), "");
            key = key.Replace(BabelEncrypt.DecryptString("", 61466), "");
            key = key.Replace(BabelEncrypt.DecryptString("", 63341), "");
            key = key.Replace(BabelEncrypt.DecryptString("", 60784), "");
            key = key.Trim();
            // Any other length after stripping, such as 79 or 82 characters, fails without
            // parsing.
            if (key.Length == 80)
            {
                for (var i = 0; i < 40; i++)
                {
                    var a = key[i * 2];
                    var b = key[i * 2 + 1];
                    var str = a + "" + b;
                    byte val;
                    // A non-hex pair such as "G1" stops the loop at once, and the partly filled
                    // buffer is discarded.
                    if (!byte.TryParse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out val))
                    {
                        isSuccess = false;
                        break;
                    }
                    bytes[i] = val;
                }
            }
            else isSuccess = false;

            // Failure gives an empty array, never null and never a partial result.
            if (!isSuccess)
                return new byte[0];

            return bytes;
        }

        /// <summary>
        /// Decodes the embedded byte arrays into the registry names, markers and prefixes used
        /// above, using DES and then UTF-8. Each array is a multiple of 8 bytes, the DES block size
        /// that TransformFinalBlock needs.
        /// </summary>
        private static string Decrypt(byte[] bytes)
        {
            try
            {
                var key = new byte[] {0, 0, 0, 0, 0, 0, 0, 0};
                var iv = new byte[] {0, 0, 0, 0, 0, 0, 0, 0};
                using (DES des = new DESCryptoServiceProvider())
                {
                    var desdecrypt = des.CreateDecryptor(key, iv);
                    return Encoding.UTF8.GetString(desdecrypt.TransformFinalBlock(bytes, 0, bytes.Length));
                }
            }
            catch
            {
                // A decryption or padding error yields an empty string, so callers compare against
                // empty text instead of catching.
                return String.Empty;
            }
        }
    }
}
