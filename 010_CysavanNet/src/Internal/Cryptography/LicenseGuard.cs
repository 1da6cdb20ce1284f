/*
 * Detects the same user license key in use on another machine by exchanging DES-encrypted Base64
 * text over Windows mailslots. SetLicense stores the license, opens the local mailslot and
 * broadcasts a query; the background listener polls incoming messages, answers queries at most
 * once a minute and passes foreign reports to HandleReport. A matching key for a valid user
 * license makes a thread-pool notifier stop the listener, record license and host in
 * LicenseContext and trigger the splash dialog. A timer started by the static constructor retries
 * opening the mailslot, and lastReports also serves as the lock for shared state.
 */
namespace Cysavan.Net.Internal.Cryptography
{
  internal class LicenseGuard
  {
    /// <summary>
    /// Win32 mailslot value meaning both an unlimited read timeout and, from GetMailslotInfo, that
    /// no message is waiting; the code below passes the literal directly.
    /// </summary>
    private const uint MailslotWaitForever = 4294967295;
    private const uint MailslotNoMessage = 4294967295;
    /// <summary>
    /// CreateFile arguments for the broadcast write: GENERIC_WRITE, FILE_SHARE_READ, OPEN_EXISTING
    /// and FILE_ATTRIBUTE_NORMAL.
    /// </summary>
    private const uint GenericWrite = 1073741824;
    private const uint FileShareRead = 1;
    private const uint OpenExisting = 3;
    private const uint FileAttributeNormal = 128;
    /// <summary>
    /// Retries opening the mailslot, first after 100 ms and then every 60 seconds, until it
    /// succeeds or throws.
    /// </summary>
    private static readonly System.Timers.Timer retryTimer;
    private static System.Threading.Thread listenerThread;
    private static Cysavan.Net.Internal.Licensing.ComponentLicense currentLicense;
    /// <summary>
    /// Handle of this process's receiving mailslot; zero means not yet opened, which
    /// TryOpenMailslot checks under the lastReports lock.
    /// </summary>
    private static System.IntPtr mailslotHandle;
    /// <summary>
    /// Set by LicenseNotifier.Notify to end the Listen loop, which then closes the mailslot handle.
    /// </summary>
    private static bool stopListening;
    /// <summary>
    /// Time of the last broadcast per license key, limiting SetLicense to one query per key per
    /// minute; the dictionary is also the lock object for mailslot and license access.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<string, System.DateTime> lastReports = new System.Collections.Generic.Dictionary<string, System.DateTime>();
    private static System.Timers.ElapsedEventHandler elapsedHandler;
    
    [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="CreateFile", CharSet=System.Runtime.InteropServices.CharSet.Auto, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
    private static extern System.IntPtr CreateFile(string fileName, uint desiredAccess, uint shareMode, System.IntPtr securityAttributes, uint creationDisposition, uint flagsAndAttributes, System.IntPtr templateFile);
    
    [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="CreateMailslot")]
    private static extern System.IntPtr CreateMailslot(string name, uint maxMessageSize, uint readTimeout, System.IntPtr securityAttributes);
    
    [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="GetMailslotInfo")]
    private static extern bool GetMailslotInfo(System.IntPtr mailslot, System.IntPtr maxMessageSize, out uint nextSize, System.IntPtr messageCount, System.IntPtr readTimeout);
    
    [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="ReadFile")]
    private static extern bool ReadFile(System.IntPtr file, byte[] buffer, uint bytesToRead, out uint bytesRead, System.IntPtr overlapped);
    
    [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="WriteFile")]
    private static extern bool WriteFile(System.IntPtr file, byte[] buffer, int bytesToWrite, out int bytesWritten, [System.Runtime.InteropServices.InAttribute()] ref System.Threading.NativeOverlapped overlapped);
    
    [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="CloseHandle", SetLastError=true)]
    private static extern bool CloseHandle(System.IntPtr handle);
    
    /// <summary>
    /// Starts the retry timer at 100 ms so the listening mailslot is opened shortly after the type
    /// is first touched.
    /// </summary>
    static LicenseGuard()
    {
      retryTimer = new System.Timers.Timer();
      retryTimer.Interval = System.TimeSpan.FromMilliseconds(100).TotalMilliseconds;
      System.Timers.Timer timer = retryTimer;
      if ((elapsedHandler == null))
      {
        elapsedHandler = new System.Timers.ElapsedEventHandler(OnRetryTimerElapsed);
      }
      timer.Elapsed += elapsedHandler;
      retryTimer.Start();
    }
    
    public LicenseGuard()
    {
    }
    
    /// <summary>
    /// Returns true when the mailslot is already open or was just created, and in the latter case
    /// resets stopListening and starts the Listen thread; the lock keeps the timer and SetLicense
    /// from creating two mailslots and two listeners.
    /// </summary>
    private static bool TryOpenMailslot()
    {
      lock (lastReports)
      {
        if (!object.Equals(mailslotHandle, System.IntPtr.Zero))
        {
          return true;
        }
        string name = LicenseContext.MailslotName;
        // Maximum message size 0 allows any size; the read timeout is MAILSLOT_WAIT_FOREVER.
        System.IntPtr handle = CreateMailslot(name, 0, 4294967295, System.IntPtr.Zero);
        // CreateMailslot signals failure with INVALID_HANDLE_VALUE (-1); zero is rejected as well.
        if (((handle.ToInt32() != 0) && (handle.ToInt64() != -1)))
        {
          mailslotHandle = handle;
          stopListening = false;
          listenerThread = new System.Threading.Thread(new System.Threading.ThreadStart(Listen));
          // Background thread, so the polling loop does not keep the process alive at exit.
          listenerThread.IsBackground = true;
          listenerThread.Start();
          return true;
        }
        else
        {
          return false;
        }
      }
    }
    
    /// <summary>
    /// Polls the mailslot every 10 ms until stopListening is set, decoding each message and
    /// dispatching it by command; read and decode errors are swallowed, so a malformed message is
    /// simply skipped.
    /// </summary>
    private static void Listen()
    {
      // Cached once to drop messages whose sender field names this machine.
      string computerName = System.Windows.Forms.SystemInformation.ComputerName.Trim();
      // Starts at MinValue so the first query received can be answered at once.
      System.DateTime lastReply = System.DateTime.MinValue;
      while (!stopListening)
      {
        string message = string.Empty;
        try
        {
          uint size;
          // A size of 0 or MAILSLOT_NO_MESSAGE means nothing is waiting; checking first keeps
          // ReadFile from blocking under the wait-forever timeout.
          if ((GetMailslotInfo(mailslotHandle, System.IntPtr.Zero, out size, System.IntPtr.Zero, System.IntPtr.Zero) && (size != 0)) 
              && (size != 4294967295))
          {
            byte[] buffer = new byte[size];
            uint bytesRead;
            ReadFile(mailslotHandle, buffer, size, out bytesRead, System.IntPtr.Zero);
            System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
            message = encoding.GetString(buffer);
          }
        }
        catch (System.Exception )
        {
        }
        if (!(string.IsNullOrEmpty(message)))
        {
          string text = string.Empty;
          try
          {
            // Same DES key and IV as SendLicenseReport; the two must stay identical or messages
            // from other hosts cannot be decrypted.
            byte[] key = new byte[] {
                    1,
                    2,
                    3,
                    4,
                    5,
                    6,
                    7,
                    8};
            byte[] iv = new byte[] {
                    8,
                    7,
                    6,
                    5,
                    4,
                    3,
                    2,
                    1};
            System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();
            System.Security.Cryptography.ICryptoTransform decryptor = des.CreateDecryptor(key, iv);
            byte[] encrypted = System.Convert.FromBase64String(message);
            byte[] decrypted = decryptor.TransformFinalBlock(encrypted, 0, encrypted.Length);
            text = System.Text.Encoding.UTF8.GetString(decrypted);
            if (!(string.IsNullOrEmpty(text)))
            {
              text = text.Replace(LicenseContext.FirstIgnoredText, "");
              text = text.Replace(LicenseContext.SecondIgnoredText, "");
              // Fields follow the argument order used by SendLicenseReport: command, sender
              // computer name, license text, key.
              string[] parts = text.Split(new char[] {
                    '|'});
              // Fewer than four fields, or a sender equal to this machine, is dropped.
              if ((parts.Length >= 4) 
                          && (string.Compare(parts[1].Trim(), computerName, System.StringComparison.InvariantCultureIgnoreCase) != 0))
              {
                switch (parts[0])
                {
                  // A query is answered with this host's own license at most once per minute, and
                  // is also checked like a reply, since the asking host sends its key too.
                  case LicenseContext.QueryCommand:
                      if ((currentLicense != null)
                                                      && (System.DateTime.Now - lastReply > System.TimeSpan.FromMinutes(1)))
                      {
                        SendLicenseReport(LicenseContext.ReplyCommand, currentLicense);
                        lastReply = System.DateTime.Now;
                      }
                      HandleReport(parts[1], parts[2], parts[3]);
                      break;
                  case LicenseContext.ReplyCommand:
                      HandleReport(parts[1], parts[2], parts[3]);
                      break;
                }
              }
            }
          }
          catch (System.Exception )
          {
          }
        }
        System.Threading.Thread.Sleep(10);
      }
      if (((System.IntPtr)mailslotHandle).ToInt32() != 0)
      {
        CloseHandle(mailslotHandle);
      }
    }
    
    /// <summary>
    /// Formats the command, this computer name, license text and key, encrypts the text with DES,
    /// Base64-encodes it and writes it as ASCII to the broadcast mailslot path. A null license
    /// sends nothing, and every failure, including an unopenable mailslot, is swallowed.
    /// </summary>
    public static void SendLicenseReport(string command, Cysavan.Net.Internal.Licensing.ComponentLicense license)
    {
      try
      {
        if ((license != null))
        {
          string message = string.Format(System.Globalization.CultureInfo.InvariantCulture, LicenseContext.ReportFormat, command, System.Windows.Forms.SystemInformation.ComputerName.Trim(), license.License, license.Key);
          byte[] key = new byte[] {
                    1,
                    2,
                    3,
                    4,
                    5,
                    6,
                    7,
                    8};
          byte[] iv = new byte[] {
                    8,
                    7,
                    6,
                    5,
                    4,
                    3,
                    2,
                    1};
          System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();
          System.Security.Cryptography.ICryptoTransform encryptor = des.CreateEncryptor(key, iv);
          byte[] plain = System.Text.Encoding.UTF8.GetBytes(message);
          message = System.Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
          System.IntPtr file = CreateFile(LicenseContext.BroadcastMailslotPath, 1073741824, 1, System.IntPtr.Zero, 3, 128, System.IntPtr.Zero);
          if ((!(string.IsNullOrEmpty(message)) && (file.ToInt32() != 0)))
          {
            System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
            byte[] bytes = encoding.GetBytes(message);
            System.Threading.NativeOverlapped overlapped = new System.Threading.NativeOverlapped();
            int bytesWritten;
            WriteFile(file, bytes, bytes.Length, out bytesWritten, ref overlapped);
          }
          if ((file.ToInt32() != 0))
          {
            CloseHandle(file);
          }
        }
      }
      catch (System.Exception )
      {
      }
    }
    
    /// <summary>
    /// Raises a notification only when this process holds a valid User license, the report comes
    /// from another host and its key equals the current key ignoring case; the notifier runs on the
    /// thread pool so the listener keeps polling.
    /// </summary>
    private static void HandleReport(string hostName, string license, string key)
    {
      RemoteHostInfo host = new RemoteHostInfo();
      host.HostName = hostName;
      Cysavan.Net.Internal.Licensing.ComponentLicense current;
      // Reads the shared license once under the lock so all checks below see the same instance.
      lock (lastReports)
      {
        current = currentLicense;
      }
      if (((current != null) 
                  && (current.IsValid 
                  && (object.Equals(current.LicenseType, Cysavan.Net.Internal.Licensing.ComponentLicenseType.User) 
                  && (string.Compare(host.HostName, System.Windows.Forms.SystemInformation.ComputerName.Trim(), System.StringComparison.InvariantCultureIgnoreCase) != 0)))) 
                  && (string.Compare(current.Key, key, System.StringComparison.InvariantCultureIgnoreCase) == 0))
      {
        LicenseNotifier notifier = new LicenseNotifier();
        notifier.Client = host;
        // Built from the current package type but the reported license text and key.
        notifier.License = new Cysavan.Net.Internal.Licensing.ComponentLicense(current.PackageType, license, key);
        System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(notifier.Notify));
      }
    }
    
    /// <summary>
    /// Stores the license, then broadcasts a query unless one went out for the same key within the
    /// last minute. Example: calls at t=0 s and t=30 s with key K send one query; a call at t=65 s
    /// sends again and resets the time. A null license only clears the stored one.
    /// </summary>
    public static void SetLicense(Cysavan.Net.Internal.Licensing.ComponentLicense license)
    {
      currentLicense = license;
      if ((license != null))
      {
        bool send = true;
        lock (lastReports)
        {
          System.DateTime lastReport;
          if (lastReports.TryGetValue(license.Key, out lastReport))
          {
            if ((System.DateTime.Now - lastReport < System.TimeSpan.FromMinutes(1)))
            {
              send = false;
            }
            else
            {
              lastReports[license.Key] = System.DateTime.Now;
            }
          }
          else
          {
            lastReports.Add(license.Key, System.DateTime.Now);
          }
        }
        if (send)
        {
          TryOpenMailslot();
          SendLicenseReport(LicenseContext.QueryCommand, license);
        }
      }
    }
    
    /// <summary>
    /// Stops the timer once the mailslot opens or opening throws; otherwise retries in 60 seconds.
    /// </summary>
    private static void OnRetryTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
      bool opened;
      try
      {
        opened = TryOpenMailslot();
      }
      catch (System.Exception )
      {
        retryTimer.Stop();
        return;
      }
      if (opened)
      {
        retryTimer.Stop();
      }
      else
      {
        retryTimer.Interval = System.TimeSpan.FromSeconds(60).TotalMilliseconds;
        retryTimer.Start();
      }
    }
    
    private sealed class RemoteHostInfo
    {
      public string HostName;
    }
    
    private sealed class LicenseNotifier
    {
      public RemoteHostInfo Client;
      public Cysavan.Net.Internal.Licensing.ComponentLicense License;
      
      /// <summary>
      /// Ends the listener and publishes license and host through LicenseContext before calling
      /// Refresh, because the dialog its static constructor shows reads both values; the dialog
      /// then runs modally on this thread-pool thread.
      /// </summary>
      public void Notify(object state)
      {
        stopListening = true;
        LicenseContext.CurrentLicense = License;
        LicenseContext.HostName = Client.HostName;
        LicenseDialogLauncher.Refresh();
      }
    }
  }
}
