/*
 * Wraps a raw window handle as an IWin32Window, for WinForms APIs that take an owner window.
 */
namespace Cysavan.Net.Internal.Cryptography
{
  public class WindowHandleWrapper : System.Windows.Forms.IWin32Window
  {
    private System.IntPtr handle;
    
    public WindowHandleWrapper(System.IntPtr handle)
    {
      this.handle = handle;
    }

    public System.IntPtr Handle
    {
      get
      {
        return handle;
      }
    }
  }
}
