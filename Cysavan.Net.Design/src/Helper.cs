using System;
using System.Windows.Forms;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;

namespace Cysavan.Net.Design
{
	class Helper
	{
		/// <summary>
		/// Returns current focused control.
		/// </summary>
		/// <returns>The current focused control/</returns>
		internal static Control GetFocusedControl()
		{
			Control focusedControl = null;
			IntPtr focusedHandle = SafeNativeMethods.GetFocus();
			// Zero means no focused window; a handle that no Windows Forms control owns also
			// yields null.
			if (focusedHandle != IntPtr.Zero)
				focusedControl = Control.FromHandle(focusedHandle);
			return focusedControl;
		}
	}
}
