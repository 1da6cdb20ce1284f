/*
 * Declares the Win32 calls for the shell lookup: SHGetFileInfo fills an SHFILEINFO whose hIcon
 * handle must later be released with DestroyIcon.
 */
using System;
using System.Runtime.InteropServices;

namespace Cysavan.Net.Demo.Examples.Miscellaneous.FileExplorer
{
    /// <summary>
    /// Shell calls that give the icon of a file or directory.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Sequential layout with CharSet.Auto matches the native structure, and strings marshal as
        /// platform characters.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            /// <summary>
            /// Fixed inline character buffers, sized as the native structure declares them.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        /// <summary>
        /// cbFileInfo must be the marshalled size of SHFILEINFO.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, int cbFileInfo, uint uFlags);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DestroyIcon(IntPtr hIcon);
    }
}
