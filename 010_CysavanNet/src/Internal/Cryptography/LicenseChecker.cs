/*
 * Chooses, once per process, the license object that License exposes, using registry records of
 * when a trial began. Each record is a 16-byte block: bytes 4 to 15 must match EncodeKey of a
 * decoded product key, and bytes 0 to 3 hold the high 32 bits of a FILETIME. Blocks are stored as
 * brace-wrapped hex strings written by ToGuidString and parsed by FromGuidString or by the same
 * walk inside ReadTrialKeys. A summary value is checked first. Failing that, all records are
 * gathered, a TrialLicense or GracePeriodLicense is picked, and new records are written back where
 * the registry allows it.
 */
using Cysavan.Net.Internal.Licensing;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace Cysavan.Net.Internal.Cryptography
{
    static class LicenseChecker
    {
        /// <summary>
        /// Runs before License is first read. Each path that completes sets license, either by
        /// returning early from one of the two summary lookups or after the full scan below.
        /// </summary>
        static LicenseChecker()
        {
            // key is the decoded product string, pubArray1 is its encrypted 16-byte signature, and
            // hashKey1 is the 38-character hex form of that signature, used as the name of the
            // summary subkey.
            string key = BabelEncrypt.DecryptString("", 60193);
            byte[] pubArray1 = EncodeKey(key);
            string hashKey1 = ToGuidString(pubArray1);

            // First summary lookup, in a read-only subkey of HKEY_CLASSES_ROOT.
            using (RegistryKey r2 = Registry.ClassesRoot.OpenSubKey(BabelEncrypt.DecryptString("", 57349)))
            {
                // Seek own key in subkeys (vendors unique)
                if (r2 != null && !string.IsNullOrEmpty(hashKey1))
                {
                    using (RegistryKey r4x = r2.OpenSubKey(hashKey1))
                    {
                        if (r4x != null)
                        {
                            // The default value holds a block that was encrypted twice by the
                            // summary write at the end of this constructor, so it is decrypted
                            // twice here. A missing or malformed value becomes 16 zero bytes in
                            // FromGuidString.
                            string s = r4x.GetValue("") as string;
                            byte[] b4 = FromGuidString(s);
                            DecryptKey(b4);
                            DecryptKey(b4);
                            s = ToGuidString(b4);
                            b4 = FromGuidString(s);
                            bool flag = true;
                            // Only bytes 4 to 15 identify the product. Bytes 0 to 3 carry the
                            // timestamp, so they are left out of the match.
                            for (int i = 4; i < 16; i++)
                            {
                                if (b4[i] != pubArray1[i])
                                {
                                    flag = false;
                                    break;
                                }
                            }
                            // found it!
                            if (flag)
                            {
                                // Bytes 0 to 3, low byte first, are the high half of a FILETIME.
                                // Multiplying by 2^32 rebuilds the tick count with the low half
                                // zeroed, so the start is only accurate to steps of 2^32 × 100 ns,
                                // about 429.5 seconds. For example, bytes 01 00 00 00 give
                                // 4294967296 ticks. FromFileTime then converts the result to local
                                // time.
                                long num = b4[0] + 256 * b4[1] + 65536 * b4[2] + 16777216 * b4[3];
                                num = num * 4294967296L;
                                DateTime TrialStart = DateTime.FromFileTime(num);
                                license = new TrialLicense(TrialStart);
                                return;
                            }
                        }
                    }
                }
            }

            // Second summary lookup, under HKEY_CURRENT_USER. The fourth level is opened beneath
            // the third key if that key exists, and beneath the second key otherwise. The
            // null-conditional calls let any missing level end the chain with null.
            using (RegistryKey rhklm = Registry.CurrentUser.OpenSubKey(BabelEncrypt.DecryptString("", 59710)))
            {
                using (RegistryKey rsoft = rhklm?.OpenSubKey(BabelEncrypt.DecryptString("", 58687)))
                {
                    using (RegistryKey rinfragistics = rsoft?.OpenSubKey(BabelEncrypt.DecryptString("", 59168)))
                    {
                        using (RegistryKey rsoftware = rinfragistics != null ? rinfragistics.OpenSubKey(BabelEncrypt.DecryptString("", 57349)) : rsoft?.OpenSubKey(BabelEncrypt.DecryptString("", 57349)))
                        {
                            if (rsoftware != null && !string.IsNullOrEmpty(hashKey1))
                            {
                                using (RegistryKey r4x = rsoftware.OpenSubKey(hashKey1))
                                {
                                    if (r4x != null)
                                    {
                                        // Same double decryption, signature check and time rebuild
                                        // as the first lookup.
                                        string s = r4x.GetValue("") as string;
                                        byte[] b4 = FromGuidString(s);
                                        DecryptKey(b4);
                                        DecryptKey(b4);
                                        s = ToGuidString(b4);
                                        b4 = FromGuidString(s);
                                        bool flag = true;
                                        for (int i = 4; i < 16; i++)
                                        {
                                            if (b4[i] != pubArray1[i])
                                            {
                                                flag = false;
                                                break;
                                            }
                                        }
                                        // found it!
                                        if (flag)
                                        {
                                            long num = b4[0] + 256 * b4[1] + 65536 * b4[2] + 16777216 * b4[3];
                                            num = num * 4294967296L;
                                            DateTime TrialStart = DateTime.FromFileTime(num);
                                            license = new TrialLicense(TrialStart);
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // no valid subkey found. let's create one.

            // open HKEY_CLASSES_ROOT subkey ReadOnly.
            IDictionary<string, DateTime> iD;
            // Neither summary matched, so every stamped subkey is collected, starting with
            // HKEY_CLASSES_ROOT.
            using (RegistryKey r2 = Registry.ClassesRoot.OpenSubKey(BabelEncrypt.DecryptString("", 57349)))
                iD = ReadTrialKeys(r2, key);

            if (iD == null)
                iD = new Dictionary<string, DateTime>();
            // Get times also from HKEY_CURRENT_USER
            using (RegistryKey rhklm = Registry.CurrentUser.OpenSubKey(BabelEncrypt.DecryptString("", 59710)))
            {
                using (RegistryKey rsoft = rhklm?.OpenSubKey(BabelEncrypt.DecryptString("", 58687)))
                {
                    using (RegistryKey rinfragistics = rsoft?.OpenSubKey(BabelEncrypt.DecryptString("", 59168)))
                    {
                        using (RegistryKey rsoftware = rinfragistics != null ? rinfragistics.OpenSubKey(BabelEncrypt.DecryptString("", 57349)) : rsoft?.OpenSubKey(BabelEncrypt.DecryptString("", 57349)))
                        {
                            if (rsoftware != null)
                            {
                                var userKeys = ReadTrialKeys(rsoftware, key);
                                if (userKeys != null)
                                {
                                    foreach (var keyValuePair in userKeys)
                                    {
                                        // When the same subkey name also appears under
                                        // HKEY_CURRENT_USER, the time read from HKEY_CLASSES_ROOT
                                        // is kept.
                                        if (!iD.ContainsKey(keyValuePair.Key))
                                            iD.Add(keyValuePair);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Sort time pairs by start time.
            var list = new List<KeyValuePair<string, DateTime>>(iD);
            // The comparison delegate is created on first use and cached in a static field.
            if (comparison == null)
                comparison = CompareByTime;
            // After sorting, list[0] is the earliest record and the last entry is the latest.
            // Equal times are ordered by subkey name.
            list.Sort(comparison);

            // validKey decides whether a fresh stamped subkey is written. It stays true when no
            // records exist.
            bool validKey = true;

            // With no records at all, the grace-period license is used and validKey stays true, so
            // a first record gets written.
            if (list.Count > 0)
            {
                // The trial starts at the earliest record whatever validKey becomes. Writing is
                // blocked when the newest record is under 10 days old or not yet past. For
                // example, records 20 and 3 days old give end 3 days ago, so validKey becomes
                // false.
                var first = list[0];
                var start = first.Value;
                var last = list[list.Count - 1];
                var end = last.Value;
                var now = DateTime.Now;
                // check trial validality
                if (now <= end || now - end < TimeSpan.FromDays(10.0))
                    validKey = false;
                // A span of more than 35 days between the earliest and latest record also blocks
                // writing.
                if (end > start && end - start > TimeSpan.FromDays(35.0))
                    validKey = false;
                license = new TrialLicense(start);
            }
            else
                license = new GracePeriodLicense();

            if (validKey)
            {
                // Any registry failure while writing is swallowed, so the license chosen above
                // stands even when nothing can be saved.
                try
                {
                    // open HKEY_CURRENT_USER writable.
                    using (var r2 = Registry.CurrentUser.OpenSubKey(BabelEncrypt.DecryptString("", 59710)))
                    {
                        using (var r3 = r2?.OpenSubKey(BabelEncrypt.DecryptString("", 58687)))
                        {
                            using (var r4 = r3?.OpenSubKey(BabelEncrypt.DecryptString("", 59168)))
                            {
                                // The last level is opened writable, following the same fallback
                                // path as the second lookup.
                                using (var r5x = r4 != null ? r4.OpenSubKey(BabelEncrypt.DecryptString("", 57349), true) : r3?.OpenSubKey(BabelEncrypt.DecryptString("", 57349), true))
                                {
                                    if (r5x != null)
                                    {
                                        // Create unique vendor key.

                                        var c1 = new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };
                                        // The cipher from c1 builds the product signature exactly
                                        // as EncodeKey does. The cipher from cm uses the same key
                                        // as DecryptKey, so ReadTrialKeys undoes this record with
                                        // one decryption.
                                        var cm = new byte[] { 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18 };
                                        var cipher1 = new BlockCipher(c1, BlockCipher.ColorType.Color4);
                                        var cipherM = new BlockCipher(cm, BlockCipher.ColorType.Color4);
                                        var bhkey = Encoding.ASCII.GetBytes(key);
                                        var bempty = new byte[16];
                                        // The key's ASCII bytes are copied into a zero-filled
                                        // 16-byte block, truncated after 16 characters, as in
                                        // EncodeKey.
                                        for (var n = 0; n < bempty.Length && n < bhkey.Length; n++)
                                            bempty[n] = bhkey[n];

                                        cipher1.EncryptBytes(bempty, bempty.Length, BlockCipher.ColorType.Color4);
                                        var utcNow = DateTime.UtcNow;
                                        var n64 = utcNow.ToFileTime();
                                        // Only the high 32 bits of the UTC FILETIME are kept. They
                                        // overwrite bytes 0 to 3, low byte first, and
                                        // ReadTrialKeys rebuilds the time from those four bytes.
                                        n64 = n64 >> 32;

                                        bempty[0] = (byte)(n64 & 0xff);
                                        bempty[1] = (byte)((n64 >> 8) & 0xff);
                                        bempty[2] = (byte)((n64 >> 16) & 0xff);
                                        bempty[3] = (byte)((n64 >> 24) & 0xff);
                                        cipherM.EncryptBytes(bempty, bempty.Length, BlockCipher.ColorType.Color4);

                                        // The record is stored in the subkey name itself, as a
                                        // 38-character hex string. CreateSubKey opens the subkey
                                        // if it already exists.
                                        var s1 = ToGuidString(bempty);

                                        using (r5x.CreateSubKey(s1, RegistryKeyPermissionCheck.ReadWriteSubTree))
                                        {
                                            // The new record joins list only when list was empty,
                                            // which makes it list[0]. Otherwise the earliest
                                            // existing record stays first.
                                            if (list.Count == 0) // no local autorun subkeys were found
                                                list.Add(new KeyValuePair<string, DateTime>(s1, utcNow));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // no writing to registry is permitted, resume and try to continue.
                }
            }

            // Writes the summary: the name of the earliest record, encrypted once more, becomes
            // the default value of the hashKey1 subkey. The two lookups at the top decrypt it
            // twice and return early on later runs. This runs whether or not validKey allowed a
            // new record, provided list is not empty.
            try
            {
                // open HKEY_CURRENT_USER, writable
                using (var r2 = Registry.CurrentUser.OpenSubKey(BabelEncrypt.DecryptString("", 59710)))
                {
                    using (var r3 = r2?.OpenSubKey(BabelEncrypt.DecryptString("", 58687)))
                    {
                        using (var r4 = r3?.OpenSubKey(BabelEncrypt.DecryptString("", 59168)))
                        {
                            using (var r5x = r4 != null ? r4.OpenSubKey(BabelEncrypt.DecryptString("", 57349), true) : r3?.OpenSubKey(BabelEncrypt.DecryptString("", 57349), true))
                            {
                                if (r5x != null && !string.IsNullOrEmpty(hashKey1) && list.Count > 0)
                                {
                                    using (var r6 = r5x.CreateSubKey(hashKey1, RegistryKeyPermissionCheck.ReadWriteSubTree))
                                    {
                                        var s1 = list.Count > 0 ? list[0].Key : string.Empty;
                                        if (r6 != null && !string.IsNullOrEmpty(s1))
                                        {
                                            // list[0].Key already holds a once-encrypted block.
                                            // This second encryption matches the two DecryptKey
                                            // calls in the lookups.
                                            var b1 = FromGuidString(s1);
                                            var c1 = new byte[] { 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18 };
                                            var cipher = new BlockCipher(c1, BlockCipher.ColorType.Color4);
                                            cipher.EncryptBytes(b1, 16, BlockCipher.ColorType.Color4);

                                            s1 = ToGuidString(b1);


                                            r6.SetValue("", s1);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // no writing to registry is permitted, resume and try to continue.
            }
        }

        /// <summary>
        /// Maps each subkey name of r that decodes, after one DecryptKey, to a block matching
        /// EncodeKey(key) in bytes 4 to 15, to the time held in bytes 0 to 3. Returns an empty
        /// dictionary, never null, when r is null or nothing matches.
        /// </summary>
        [SuppressMessage("Microsoft.Security", "CA2128:SecurityTransparentCodeShouldNotAssert",
            Justification = "License mechanizm don't do any transparent checks and not doing sensitive operations with data inside a try-sandbox")]
        private static IDictionary<string, DateTime> ReadTrialKeys(RegistryKey r, string key)
        {
            Dictionary<string, DateTime> dictionary = new Dictionary<string, DateTime>();
            byte[] expected = (r != null) ? EncodeKey(key) : null;
            if (expected != null)
            {
                // Seek own key in subkeys (vendors unique)
                string[] skey = r.GetSubKeyNames();
                foreach (string r3 in skey)
                {
                    // Only 38-character names that start with a brace are considered, which is the
                    // shape ToGuidString produces.
                    if (r3.Length != 0x26 || r3[0] != '{')
                        continue;
                    byte value = 0;
                    bool flag = false;
                    byte[] decoded = new byte[16];
                    int pos = 0;
                    // Walks leftward from the last hex digit and skips dashes, accepting digits in
                    // either case. The first digit of each pair is the low nibble and the second
                    // is the high nibble, and decoded fills from index 0. For example, a name
                    // ending in 0C} gives decoded[0] = 0x0C. Any other character stops the walk
                    // and leaves the remaining bytes zero.
                    for (int i = 0x24; i > 0; i--)
                    {
                        var c0 = (byte)r3[i];
                        if ((c0 >= 0x30) && (c0 <= 0x39))
                        {
                            c0 -= 0x30;
                        }
                        else if ((c0 >= 0x41) && (c0 <= 70))
                        {
                            c0 -= 0x37;
                        }
                        else if ((c0 >= 0x61) && (c0 <= 102))
                        {
                            c0 = (byte)(c0 - 0x57);
                        }
                        else
                        {
                            if (c0 == 0x2d)
                            {
                                continue;
                            }
                            break;
                        }
                        if (!flag)
                        {
                            value = c0;
                            flag = true;
                        }
                        else
                        {
                            c0 = (byte)(c0 << 4);
                            value = (byte)(value + c0);
                            decoded[pos++] = value;
                            flag = false;
                            value = 0;
                        }
                    }
                    DecryptKey(decoded);
                    bool flag2 = true;
                    for (int i = 4; i < 0x10; i++)
                    {
                        if (decoded[i] != expected[i])
                        {
                            flag2 = false;
                            break;
                        }
                    }
                    if (flag2)
                    {
                        // Same time rebuild as in the constructor: the high FILETIME half shifted
                        // up 32 bits.
                        long num = decoded[0] + 256 * decoded[1] + 65536 * decoded[2] + 16777216 * decoded[3];
                        num = num * 4294967296L;
                        DateTime time = DateTime.FromFileTime(num);
                        dictionary.Add(r3, time);
                    }
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Builds the product signature: the ASCII bytes of key in a zero-padded 16-byte block,
        /// truncated at 16, encrypted with the cipher from c1. Callers compare only bytes 4 to 15
        /// of the result.
        /// </summary>
        private static byte[] EncodeKey(string key)
        {
            byte[] c1 = new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };
            BlockCipher cipher = new BlockCipher(c1, BlockCipher.ColorType.Color4);
            byte[] bkey = Encoding.ASCII.GetBytes(key);
            byte[] bempty = new byte[16];
            for (int n = 0; n < bempty.Length && n < bkey.Length; n++)
                bempty[n] = bkey[n];
            cipher.EncryptBytes(bempty, bempty.Length, BlockCipher.ColorType.Color4);
            return bempty;
        }

        /// <summary>
        /// Decrypts the first 16 bytes in place, and each call undoes one encryption made with the
        /// cm key in the constructor.
        /// </summary>
        private static void DecryptKey(byte[] key)
        {
            byte[] pubArray = new byte[] { 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18 };
            BlockCipher cipher = new BlockCipher(pubArray, BlockCipher.ColorType.Color4);
            cipher.DecryptBytes(key, 0x10, BlockCipher.ColorType.Color4);
        }

        /// <summary>
        /// Renders 16 bytes as a 38-character string in braced 8-4-4-4-12 layout with uppercase
        /// hex, from byte 15 down to byte 0, high nibble first. For example, nums[15] = 0xAB and
        /// nums[0] = 0x0C give a string starting with {AB and ending with 0C}.
        /// </summary>
        private static string ToGuidString(byte[] nums)
        {
            byte[] bytes = new byte[0x26];
            // set default
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = 0;

            int i2 = 0;
            int pos = 15;
            // create base key
            while (i2 < 0x26)
            {
                // Positions 0, 9, 14, 19, 24 and 37 hold the braces and dashes. Each byte fills
                // two hex positions, because i2 advances once inside the branch and once after it.
                if (i2 == 0)
                    bytes[i2] = 0x7b;
                else if ((i2 == 9) || (i2 == 14) || ((i2 == 0x13) || (i2 == 0x18)))
                    bytes[i2] = 0x2d;
                else if (i2 == 0x25)
                    bytes[i2] = 0x7d;
                else if (pos >= 0)
                {
                    char c1 = (char)(nums[pos] & '\x000f');
                    char c2 = (char)((nums[pos--] >> 4) & '\x000f');
                    // Adding 0x30 maps 0 to 9 onto the characters 0 to 9, and adding 0x37 maps 10
                    // to 15 onto A to F.
                    int num1 = (c1 <= '\x0009') ? 0x30 : 0x37;
                    int num2 = (c2 <= '\x0009') ? 0x30 : 0x37;
                    c1 = (char)(c1 + num1);
                    c2 = (char)(c2 + num2);
                    bytes[i2++] = (byte)c2;
                    bytes[i2] = (byte)c1;
                }
                i2++;
            }
            return Encoding.ASCII.GetString(bytes).Trim();

        }

        /// <summary>
        /// Reverses ToGuidString using the same walk as ReadTrialKeys. Input that is null, not 38
        /// characters long or not starting with a brace gives 16 zero bytes, as does any byte the
        /// walk never reaches.
        /// </summary>
        private static byte[] FromGuidString(string key)
        {
            byte[] bytes = new byte[16];
            if ((key != null) && (key.Length == 0x26) && (key[0] == '{'))
            {
                byte num = 0;
                bool flag = false;
                int pos = 0;
                for (int i = 0x24; i > 0; i--)
                {
                    var c = (byte)key[i];
                    if ((c >= 0x30) && (c <= 0x39))
                        c -= 0x30;
                    else if ((c >= 0x41) && (c <= 70))
                        c -= 0x37;
                    else if ((c >= 0x61) && (c <= 102))
                        c = (byte)(c - 0x57);
                    else
                    {
                        if (c == 0x2d)
                            continue;
                        break;
                    }
                    if (!flag)
                    {
                        num = c;
                        flag = true;
                    }
                    else
                    {
                        c = (byte)(c << 4);
                        num = (byte)(num + c);
                        bytes[pos++] = num;
                        flag = false;
                        num = 0;
                    }
                }
            }
            return bytes;
        }

        /// <summary>
        /// Returns the object chosen by the static constructor, which runs before the first read.
        /// </summary>
        public static IDtComponentLicense License
        {
            get { return license; }
        }

        /// <summary>
        /// Orders records by time ascending and breaks ties by subkey name under the invariant
        /// culture, so list[0] is the earliest record.
        /// </summary>
        private static int CompareByTime(KeyValuePair<string, DateTime> x, KeyValuePair<string, DateTime> y)
        {
            int ret = x.Value > y.Value ? 1 : ((x.Value == y.Value) ? 0 : -1);
            if (ret == 0)
                ret = string.Compare(x.Key, y.Key, StringComparison.InvariantCulture);
            return ret;
        }

        /// <summary>
        /// Assigned only in the static constructor.
        /// </summary>
        private static readonly IDtComponentLicense license;
        private static Comparison<KeyValuePair<string, DateTime>> comparison;
    }
}
