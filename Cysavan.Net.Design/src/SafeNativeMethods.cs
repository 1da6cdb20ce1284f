/*
 * Declares user32 imports that read a window's style bits and the focused window handle, plus
 * style constants for testing whether scroll bars are present.
 */
using System;
using System.Runtime.InteropServices;


namespace Cysavan.Net.Design
{
  internal static class SafeNativeMethods
  {
    public const int GWL_STYLE = (-16);
    public const int WS_HSCROLL = 0x00100000;
    public const int WS_VSCROLL = 0x00200000;

    [DllImport("user32.dll", SetLastError = true)]
    public static extern uint GetWindowLong(IntPtr hWnd, int nIndex);

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern IntPtr GetFocus();
  }
}
