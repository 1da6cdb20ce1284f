/*
 * Its static constructor shows the modal license splash once per process; calling the empty
 * Refresh only forces that constructor to run, and any failure is swallowed.
 */
namespace Cysavan.Net.Internal.Cryptography
{
  internal class LicenseDialogLauncher
  {
    static LicenseDialogLauncher()
    {
      try
      {
        LicenseSplashForm form = new LicenseSplashForm(System.Windows.Forms.SystemInformation.ComputerName.Trim(), LicenseContext.HostName);
        form.ShowDialog();
      }
      catch (System.Exception )
      {
      }
    }
    
    public LicenseDialogLauncher()
    {
    }
    
    public static void Refresh()
    {
    }
  }
}
