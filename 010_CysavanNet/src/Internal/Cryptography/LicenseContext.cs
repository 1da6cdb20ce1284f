/*
 * Process-wide static storage for the license and remote host name that the splash dialog reads;
 * LicenseGuard's notifier writes both before triggering it.
 */
namespace Cysavan.Net.Internal.Cryptography
{
  internal static partial class LicenseContext
  {
    private static Cysavan.Net.Internal.Licensing.ComponentLicense currentLicense;
    private static string hostName;

    public static Cysavan.Net.Internal.Licensing.ComponentLicense CurrentLicense
    {
      get
      {
        return currentLicense;
      }
      set
      {
        currentLicense = value;
      }
    }
    
    public static string HostName
    {
      get
      {
        return hostName;
      }
      set
      {
        hostName = value;
      }
    }
  }
}
