/*
 * Looks for the same per-user licence key in use on another machine by exchanging encrypted
 * messages through a Windows mailslot. The static constructor starts a timer that retries creating
 * the mailslot until it succeeds. Once it exists, a background thread polls it for messages.
 * Register stores the current licence and announces it, at most once a minute per key. The reader
 * decrypts each message, ignores ones carrying its own machine name, and answers announcements
 * with a reply. It passes the sender's details to CheckRemoteUsage, which on a matching key stops
 * the reader and hands a copy of the licence on. _lastAnnouncements also serves as the lock
 * object.
 */
namespace Cysavan.Wpf.Internal.a_a
{
    using Cysavan.Wpf.Internal.Licenseing;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;
    using System.Timers;

    internal class LicenseUsageMonitor
    {
        /// <summary>
        /// The value GetMailslotInfo reports as the next message size when no message is waiting.
        /// </summary>
        private const uint MailslotNoMessage = 4294967295u;

        private const uint MailslotWaitForever = 4294967295u;

        /// <summary>
        /// GENERIC_WRITE access, so the mailslot can be opened for writing only.
        /// </summary>
        private const uint GenericWrite = 1073741824u;

        private const uint FileShareRead = 1u;

        /// <summary>
        /// OPEN_EXISTING: CreateFile fails instead of creating a file when no mailslot with that
        /// name exists.
        /// </summary>
        private const uint OpenExisting = 3u;

        private const uint FileAttributeNormal = 128u;

        private static readonly System.Timers.Timer _timer;

        private static System.Threading.Thread _readerThread;

        /// <summary>
        /// Set by Register and read by the reader thread to answer announcements and compare keys.
        /// </summary>
        private static Cysavan.Wpf.Internal.Licenseing.ComponentLicense _license;

        /// <summary>
        /// Stays Zero until EnsureMailslot succeeds. Once set, later calls reuse it.
        /// </summary>
        private static IntPtr _mailslot;

        /// <summary>
        /// Ends the reader loop. It is set by the work item queued in CheckRemoteUsage and cleared
        /// when a mailslot is created.
        /// </summary>
        private static bool _stopped;

        private static readonly Dictionary<string, System.DateTime> _lastAnnouncements;

        private static System.Timers.ElapsedEventHandler _elapsedHandler;

        [DllImport("kernel32.dll", EntryPoint = "CreateFile", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        private static extern System.IntPtr CreateFile(string fileName, uint desiredAccess, uint shareMode, System.IntPtr securityAttributes, uint creationDisposition, uint flagsAndAttributes, System.IntPtr templateFile);

        [DllImport("kernel32.dll", EntryPoint = "CreateMailslot")]
        private static extern System.IntPtr CreateMailslot(string name, uint maxMessageSize, uint readTimeout, System.IntPtr securityAttributes);

        [DllImport("kernel32.dll", EntryPoint = "GetMailslotInfo")]
        private static extern bool GetMailslotInfo(System.IntPtr mailslot, System.IntPtr maxMessageSize, out uint nextSize, System.IntPtr messageCount, System.IntPtr readTimeout);

        [DllImport("kernel32.dll", EntryPoint = "ReadFile")]
        private static extern bool ReadFile(System.IntPtr file, byte[] buffer, uint bytesToRead, out uint bytesRead, System.IntPtr overlapped);

        [DllImport("kernel32.dll", EntryPoint = "WriteFile")]
        private static extern bool WriteFile(System.IntPtr file, byte[] buffer, int bytesToWrite, out int bytesWritten, [System.Runtime.InteropServices.In] ref System.Threading.NativeOverlapped overlapped);

        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
        private static extern bool CloseHandle(System.IntPtr handle);

        static LicenseUsageMonitor()
        {
            _lastAnnouncements = new Dictionary<string, DateTime>();
            _timer = new System.Timers.Timer();
            // The first creation attempt comes about 100 ms after the type is first used.
            _timer.Interval = TimeSpan.FromMilliseconds(100.0).TotalMilliseconds;
            // The handler is created once and cached in _elapsedHandler.
            _timer.Elapsed += _elapsedHandler ?? (_elapsedHandler = new ElapsedEventHandler(OnTimerElapsed));
            _timer.Start();
        }

        /// <summary>
        /// Returns true if the mailslot already exists or was created now. Holding the lock keeps
        /// the timer and Register from both creating a mailslot and starting two readers.
        /// </summary>
        private static bool EnsureMailslot()
        {
            lock (_lastAnnouncements)
            {
                if (_mailslot != System.IntPtr.Zero)
                {
                    return true;
                }
                // A maximum message size of 0 allows any size, and uint.MaxValue makes reads wait
                // forever. ReadMessages only reads once a message is known to be waiting.
                System.IntPtr handle = CreateMailslot(ao.ke(27990), 0u, uint.MaxValue, System.IntPtr.Zero);
                // A failed CreateMailslot returns the invalid handle value -1, and zero is
                // rejected as well.
                if (handle.ToInt32() != 0 && handle.ToInt64() != -1L)
                {
                    _mailslot = handle;
                    _stopped = false;
                    _readerThread = new System.Threading.Thread(new System.Threading.ThreadStart(ReadMessages));
                    _readerThread.IsBackground = true;
                    _readerThread.Start();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Polls the mailslot every 10 ms until _stopped is set, then closes the handle.
        /// </summary>
        private static void ReadMessages()
        {
            var machineName = System.Environment.MachineName.Trim();
            // Starts at MinValue so the first announcement is answered at once.
            System.DateTime lastReply = System.DateTime.MinValue;

            while (!_stopped)
            {
                uint size;

                string received = string.Empty;

                try
                {
                    bool ok = GetMailslotInfo(_mailslot, System.IntPtr.Zero, out size, System.IntPtr.Zero, System.IntPtr.Zero);
                    // Reads only when a message is waiting. Zero, or the no-message value, means
                    // nothing is queued.
                    if (ok && size > 0u && size < 4294967295u)
                    {
                        byte[] buffer = new byte[size];
                        uint read;
                        ReadFile(_mailslot, buffer, size, out read, System.IntPtr.Zero);
                        System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
                        // The bytes are decoded as ASCII because the sender writes Base64 text.
                        received = encoding.GetString(buffer);
                    }
                }
                catch
                {
                }
                // The message is Base64-decoded, DES-decrypted and read as UTF-8. Any failure,
                // such as bad Base64 or bad padding, drops the message silently.
                if (!string.IsNullOrEmpty(received))
                {
                    string text = string.Empty;
                    try
                    {
                        // The key and IV must match those in Broadcast, or decryption fails and
                        // every message is dropped.
                        byte[] key =
                        {
                            0,
                            0,
                            0,
                            0,
                            0,
                            0,
                            0,
                            0
                        };

                        byte[] iv = { 0, 0, 0, 0, 0, 0, 0, 0 };
                        System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();
                        System.Security.Cryptography.ICryptoTransform decryptor = des.CreateDecryptor(key, iv);
                        byte[] encrypted = System.Convert.FromBase64String(received);
                        byte[] decrypted = decryptor.TransformFinalBlock(encrypted, 0, encrypted.Length);
                        text = System.Text.Encoding.UTF8.GetString(decrypted);
                        if (!string.IsNullOrEmpty(text))
                        {
                            text = text.Replace(ao.ke(28089), "");
                            text = text.Replace(ao.ke(28095), "");
                            string[] parts = text.Split(
                            '|');
                            // Needs at least four fields: command, machine name, licence and key.
                            // Messages naming this machine are skipped, which also filters out its
                            // own broadcasts.
                            if (parts.Length >= 4 && string.Compare(parts[1].Trim(), machineName, System.StringComparison.InvariantCultureIgnoreCase) != 0)
                            {
                                string command = parts[0];
                                // An announcement is answered with this machine's licence under
                                // the reply command, at most once a minute, however many
                                // announcements arrive.
                                if (command == ao.ke(28093))
                                {
                                    if (_license != null && System.DateTime.Now - lastReply > System.TimeSpan.FromMinutes(1.0))
                                    {
                                        Broadcast(ao.ke(28083), _license);
                                        lastReply = System.DateTime.Now;
                                    }
                                    CheckRemoteUsage(parts[1], parts[2], parts[3]);
                                }
                                else if (command == ao.ke(28083))
                                {
                                    // Replies are checked but never answered, so two machines
                                    // cannot keep replying to each other.
                                    CheckRemoteUsage(parts[1], parts[2], parts[3]);
                                }
                            }
                        }

                    }
                    catch
                    {
                    }
                }

                System.Threading.Thread.Sleep(10);
            }

            if (_mailslot.ToInt32() != 0)
            {
                CloseHandle(_mailslot);
            }
        }

        /// <summary>
        /// Formats the command, machine name, licence and key, then encrypts them the same way
        /// ReadMessages decrypts. It writes the Base64 text to the mailslot path opened with
        /// CreateFile. A null licence sends nothing, and every exception is swallowed, so a failed
        /// send goes unreported.
        /// </summary>
        public static void Broadcast(string command, Cysavan.Wpf.Internal.Licenseing.ComponentLicense license)
        {
            try
            {
                if (license == null)
                {
                    return;
                }

                string message = string.Format(System.Globalization.CultureInfo.InvariantCulture, ao.ke(28081), command,
                System.Environment.MachineName.Trim(), license.License, license.Key);

                byte[] key =
                {
                    0,
                    0,
                    0,
                    0,
                    0,
                    0,
                    0,
                    0
                };

                byte[] iv = { 0, 0, 0, 0, 0, 0, 0, 0 };
                System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();
                System.Security.Cryptography.ICryptoTransform encryptor = des.CreateEncryptor(key, iv);
                byte[] plain = System.Text.Encoding.UTF8.GetBytes(message);
                message = System.Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));

                // These values match the named constants above: write access, shared read, open
                // existing, normal attributes.
                System.IntPtr handle = CreateFile(ao.ke(28039), 0x40000000, 0x1, System.IntPtr.Zero, 0x3, 0x80, System.IntPtr.Zero);
                if (!string.IsNullOrEmpty(message) && handle.ToInt32() != 0)
                {
                    System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
                    byte[] bytes = encoding.GetBytes(message);
                    System.Threading.NativeOverlapped overlapped = default(System.Threading.NativeOverlapped);
                    int written;
                    WriteFile(handle, bytes, bytes.Length, out written, ref overlapped);
                }

                // The handle is closed whether or not the write ran.
                if (handle.ToInt32() != 0)
                {
                    CloseHandle(handle);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Acts only when all of these hold: a licence is registered, it is valid, it is of User
        /// type, the sender is another machine, and the keys are equal ignoring case.
        /// </summary>
        private static void CheckRemoteUsage(string machineName, string licenseText, string key)
        {
            Cysavan.Wpf.Internal.Licenseing.ComponentLicense license;
            lock (_lastAnnouncements)
            {
                license = _license;
            }

            if (license != null && license.IsValid && object.Equals(license.LicenseType, Cysavan.Wpf.Internal.Licenseing.ComponentLicenseType.User) && string.Compare(machineName, System.Environment.MachineName.Trim(), System.StringComparison.InvariantCultureIgnoreCase) != 0 && string.Compare(license.Key, key, System.StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                // A new object built from the current values, so later Register calls do not
                // change what is handed on.
                Cysavan.Wpf.Internal.Licenseing.ComponentLicense copy = new Cysavan.Wpf.Internal.Licenseing.ComponentLicense(license.PackageType, license.License, license.Key);
                // Runs on a pool thread so the reader thread keeps going. Setting _stopped ends
                // the reader, so only the first match is acted on.
                System.Threading.ThreadPool.QueueUserWorkItem(delegate
                {
                    _stopped = true;
                    ag.nw = copy;
                    ag.nx = machineName;
                    ah.ix();
                });
            }
        }

        /// <summary>
        /// Runs with the timer stopped and restarts it only when another try is needed. If an
        /// exception is thrown or the mailslot is created, the timer stays off. Otherwise it
        /// retries every 60 seconds.
        /// </summary>
        private static void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            bool created;
            try
            {
                created = EnsureMailslot();
            }
            catch
            {
                _timer.Stop();
                return;
            }

            if (!created)
            {
                _timer.Interval = System.TimeSpan.FromSeconds(60.0).TotalMilliseconds;
            }
            else
            {
                _timer.Stop();
                return;
            }

            _timer.Start();
        }

        /// <summary>
        /// Replaces _license even with null, outside the lock. For example, a second call with the
        /// same key 30 s after the first sends nothing. A call 70 s later sends again and stores
        /// the new time.
        /// </summary>
        public static void Register(Cysavan.Wpf.Internal.Licenseing.ComponentLicense license)
        {
            _license = license;

            if (license != null)
            {
                bool announce = true;
                lock (_lastAnnouncements)
                {
                    System.DateTime lastTime;
                    if (_lastAnnouncements.TryGetValue(license.Key, out lastTime))
                    {
                        if (System.DateTime.Now - lastTime < System.TimeSpan.FromMinutes(1.0))
                        {
                            announce = false;
                        }
                        else
                        {
                            _lastAnnouncements[license.Key] = System.DateTime.Now;
                        }
                    }
                    else
                    {
                        _lastAnnouncements.Add(license.Key, System.DateTime.Now);
                    }
                }

                if (announce)
                {
                    // The mailslot is created first so that replies to this announcement can be
                    // received.
                    EnsureMailslot();
                    Broadcast(ao.ke(28093), license);
                }
            }
        }
    }
}
