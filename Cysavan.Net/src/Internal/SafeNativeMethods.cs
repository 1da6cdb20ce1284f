using System;
using System.Runtime.InteropServices;

namespace Cysavan.Net.Internal
{
	/// <summary>
	/// Win32 calls of user32, gdi32 and kernel32 used by the grid: messages, key state, mouse
	/// hooks, update regions and scroll bars.
	/// </summary>
	internal static class SafeNativeMethods
	{
		/// <summary>
		/// Region types returned by GetUpdateRgn.
		/// </summary>
		public const int SIMPLEREGION = 2;
		public const int COMPLEXREGION = 3;

		/// <summary>
		/// Mouse hook procedure; returning a non-zero value without calling the next hook
		/// swallows the message.
		/// </summary>
		public delegate IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam);

		[StructLayout(LayoutKind.Sequential)]
		public struct POINT
		{
			public int x;
			public int y;

			public POINT(int x, int y)
			{
				this.x = x;
				this.y = y;
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;

			public RECT(int left, int top, int right, int bottom)
			{
				this.left = left;
				this.top = top;
				this.right = right;
				this.bottom = bottom;
			}
		}

		/// <summary>
		/// Header of the region data (RGNDATAHEADER); nCount is the number of rectangles.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct RGNDATAHEADER
		{
			public int dwSize;
			public int iType;
			public int nCount;
			public int nRgnSize;
			public RECT rcBound;

			/// <summary>
			/// Size in bytes of a whole <see cref="RgnData"/>, this header and its rectangle
			/// buffer: region data up to this size fits in it.
			/// </summary>
			public static int GetSize()
			{
				return Marshal.SizeOf(typeof(RgnData));
			}
		}

		/// <summary>
		/// Region data (RGNDATA) with room for 64 rectangles, four ints each: left, top, right,
		/// bottom.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct RgnData
		{
			public RGNDATAHEADER rdh;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64 * 4)]
			public int[] Buffer;
		}

		[StructLayout(LayoutKind.Sequential)]
		public class MOUSEHOOKSTRUCT
		{
			public POINT pt;
			public IntPtr hWnd;
			public int wHitTestCode;
			public IntPtr dwExtraInfo;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct SCROLLINFO
		{
			public int cbSize;
			public int fMask;
			public int nMin;
			public int nMax;
			public int nPage;
			public int nPos;
			public int nTrackPos;
		}

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int RegisterWindowMessage(string msg);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

		[DllImport("kernel32.dll")]
		public static extern int GetCurrentThreadId();

		[DllImport("user32.dll")]
		public static extern short GetKeyState(int nVirtKey);

		[DllImport("user32.dll")]
		public static extern IntPtr WindowFromPoint(POINT point);

		[DllImport("user32.dll")]
		public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, int dwThreadId);

		[DllImport("user32.dll")]
		public static extern bool UnhookWindowsHookEx(HandleRef hhk);

		[DllImport("user32.dll")]
		public static extern IntPtr CallNextHookEx(HandleRef hhk, int nCode, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		public static extern bool InvalidateRect(IntPtr hWnd, ref RECT rect, bool erase);

		[DllImport("user32.dll")]
		public static extern int GetUpdateRect(IntPtr hWnd, ref RECT rect, int erase);

		[DllImport("user32.dll")]
		public static extern int GetUpdateRgn(IntPtr hWnd, IntPtr hRgn, int erase);

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateRectRgn(int left, int top, int right, int bottom);

		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr hObject);

		[DllImport("gdi32.dll")]
		public static extern int GetRegionData(IntPtr hRgn, int count, IntPtr data);

		[DllImport("gdi32.dll")]
		public static extern int GetRegionData(IntPtr hRgn, int count, ref RgnData data);

		[DllImport("user32.dll")]
		public static extern int SetScrollInfo(IntPtr hWnd, int fnBar, ref SCROLLINFO info, bool redraw);

		[DllImport("user32.dll")]
		public static extern bool GetScrollInfo(IntPtr hWnd, int fnBar, ref SCROLLINFO info);
	}
}
