/*
 * Hosts an in-place cell editor in a borderless, non-activating popup laid over the cell's screen
 * position. Editing ends through service.CloseCellControl when the popup loses activation to
 * another window, Escape is pressed on the parent, the parent or its form moves or resizes, or the
 * user clicks outside. A thread-local mouse hook swallows the first button-down on the parent's
 * client area and flags it; the matching button-up then closes the editor.
 * ForwardMessagesToParentIfNeed can later replay a swallowed left click to the parent.
 * Subscriptions made in the constructor are removed in Dispose, except Click and the hook, which
 * are removed in OnHandleDestroyed.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Cysavan.Net.Editors;

namespace Cysavan.Net.Internal.EditInPlace
{
	internal class CellControlHolder : Form
	{
		private const int WH_MOUSE = 7;
		private const int HC_ACTION = 0;
		private const int WM_ACTIVATE = 0x0006;
		private const int WM_CLOSE = 0x0010;
		private const int WA_INACTIVE = 0;
		private const int WM_NCLBUTTONDOWN = 0x00A1;
		private const int WM_NCLBUTTONUP = 0x00A2;
		private const int WM_NCLBUTTONDBLCLK = 0x00A3;
		private const int WM_NCRBUTTONDOWN = 0x00A4;
		private const int WM_NCRBUTTONUP = 0x00A5;
		private const int WM_NCRBUTTONDBLCLK = 0x00A6;
		private const int WM_NCMBUTTONDOWN = 0x00A7;
		private const int WM_NCMBUTTONUP = 0x00A8;
		private const int WM_NCMBUTTONDBLCLK = 0x00A9;
		private const int WM_LBUTTONDOWN = 0x0201;
		private const int WM_LBUTTONUP = 0x0202;
		private const int WM_RBUTTONDOWN = 0x0204;
		private const int WM_RBUTTONUP = 0x0205;
		private const int WM_MBUTTONDOWN = 0x0207;
		private const int WM_MBUTTONUP = 0x0208;
		private const int MK_LBUTTON = 0x0001;
		private const uint SWP_NOSIZE = 0x0001;
		private const uint SWP_NOMOVE = 0x0002;
		private const uint SWP_NOZORDER = 0x0004;
		private const uint SWP_NOACTIVATE = 0x0010;
		private const uint SWP_SHOWWINDOW = 0x0040;
		private const uint WS_POPUP = 0x80000000;
		private const int WS_BORDER = 0x00800000;
		private const int WS_EX_TOPMOST = 0x00000008;
		private const int WS_EX_NOACTIVATE = 0x08000000;

		private readonly Control parent;
		private readonly Control control;
		private readonly WindowsFormsEditorService service;
		/// <summary>
		/// Keeps the hook delegate alive while native code holds a pointer to it; it is freed
		/// together with the unhook.
		/// </summary>
		private GCHandle mouseGCHookHandle;
		private IntPtr mouseHookHandle;
		/// <summary>
		/// Set once the hook swallows a button-down on the parent; after that, later downs pass
		/// through and the next button-up closes the editor.
		/// </summary>
		private bool parentMouseDownClicked;
		/// <summary>
		/// True only when the swallowed press was the left button, the only case
		/// ForwardMessagesToParentIfNeed replays.
		/// </summary>
		private bool forwardMessageToParent;
		readonly Form parentForm;

		/// <summary>
		/// bounds are in the parent's client coordinates; they are turned into screen coordinates
		/// below, because the popup is a top-level window.
		/// </summary>
		internal CellControlHolder(Control parent, Control control, WindowsFormsEditorService service, 
            System.Drawing.Rectangle bounds, StartEditReason reason, bool forwardMouseMessage)
		{
			this.parent = parent;
			this.control = control;
			this.service = service;

			try
			{
				// Layout stays suspended during setup and resumes in finally even if a step
				// throws.
				SuspendLayout();
				SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
				DockPadding.All = 0;
				ShowInTaskbar = false;
				ControlBox = false;
				MinimizeBox = false;
				MaximizeBox = false;
				FormBorderStyle = FormBorderStyle.None;
				AutoScaleMode = AutoScaleMode.None;

				Controls.Add(control);

				Size = bounds.Size;
				System.Drawing.Point screen = parent.PointToScreen(bounds.Location);
				StartPosition = FormStartPosition.Manual;
				Location = screen;
				
				control.Dock = DockStyle.Fill;
				control.Visible = true;
				// The hook is installed before the popup is shown, so clicks on the parent are
				// caught from the start.
				HookMouseToParent();
			}
			finally
			{
				ResumeLayout(true);
			}

			// Shown without activation, so keyboard focus does not jump away from the parent.
			ShowNonActive();

			// Replays the click that started editing into the hosted control. Its X goes in the
			// low word and Y in the high word, so client point (12, 5) becomes 12 + 5*65536 =
			// 327692.
			if (forwardMouseMessage && StartEditReason.LButtonClick.Equals(reason))
			{
				System.Drawing.Point cli = PointToClient(Control.MousePosition);
				int lparam = cli.X + cli.Y * 0x10000;
				SafeNativeMethods.PostMessage(control.Handle, (uint) WM_LBUTTONDOWN, new IntPtr(MK_LBUTTON), new IntPtr(lparam));
			}

			parent.Click += OnParentClick;
			
			// Walks up the Parent chain to the nearest Form; it stays null when there isn't one.
			for (Control c = parent; c != null; c = c.Parent)
			{

				if (c is Form)
				{
					parentForm = (Form) c;
					break;
				}
			}

			if (parentForm != null)
			{
				parentForm.Move += parentForm_Move;
				// who know with what else one can change the size of the form – subsribe the events
				parentForm.SizeChanged += parentForm_SizeChanged;
			}
			// The popup is placed in screen coordinates only once, so any move or resize of the
			// parent or its form ends editing with KillFocus.
			parent.Move += parent_Move;
			parent.SizeChanged += parent_SizeChanged;
			parent.KeyDown += parent_KeyDown;
		}

		

		/// <summary>
		/// Removes the Move, SizeChanged and KeyDown handlers added in the constructor; Click is
		/// removed in OnHandleDestroyed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// remember - unsubscribe
			if (disposing)
			{
				if (parentForm != null)
				{
					parentForm.Move -= parentForm_Move;
					parentForm.SizeChanged -= parentForm_SizeChanged;
				}
				parent.Move -= parent_Move;
				parent.SizeChanged -= parent_SizeChanged;
				parent.KeyDown -= parent_KeyDown;
			}
			base.Dispose(disposing);
		}

		void parent_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				service.CloseCellControl(StopEditReason.Escape);
			}
        }

		void parent_SizeChanged(object sender, System.EventArgs e)
		{
			service.CloseCellControl(StopEditReason.KillFocus);
		}

		void parent_Move(object sender, EventArgs e)
		{
			service.CloseCellControl(StopEditReason.KillFocus);
		}

		void parentForm_SizeChanged(object sender, EventArgs e)
		{
			service.CloseCellControl(StopEditReason.KillFocus);
		}

		void parentForm_Move(object sender, System.EventArgs e)
		{
			service.CloseCellControl(StopEditReason.KillFocus);
        }

		public void ShowNonActive()
		{
			// The SWP flags keep position, size and z-order and show the window without activating
			// it; reading Handle creates the window from CreateParams if it doesn't exist yet.
			SafeNativeMethods.SetWindowPos(Handle, IntPtr.Zero, 0, 0, 0, 0,
				 SWP_NOSIZE | SWP_NOMOVE |
				 SWP_NOACTIVATE | SWP_NOZORDER | SWP_SHOWWINDOW
				);

			base.Show();
		}

		protected override void OnCreateControl()
		{
			Text = string.Empty;
			base.OnCreateControl();
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// Ends editing before the base closing logic runs.
			service.CloseCellControl(StopEditReason.CloseControl);
			base.OnClosing(e);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			// Passes focus on to the hosted editor while it is visible.
			if (control.Visible)
			{
				control.Focus();
			}
			else
			{
				base.OnGotFocus(e);
			}
		}


		protected override void OnHandleDestroyed(EventArgs e)
		{
			// Unhooks and detaches the hosted control and the parent Click handler whenever the
			// window handle goes away.
			UnhookMouseFromParent();
			Controls.Remove(control);
			parent.Click -= OnParentClick;
			base.OnHandleDestroyed(e);
		}


		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				// Extended styles are rebuilt from zero. The net result adds WS_POPUP with
				// WS_BORDER cleared, and the window never activates; it is topmost only when the
				// parent form is.
				cp.ExStyle = 0;
				cp.Style |= unchecked((int) (WS_POPUP | (uint) WS_BORDER));
				cp.Style &= ~WS_BORDER;
				if (parentForm != null && parentForm.TopMost)
				{
					cp.ExStyle |= WS_EX_NOACTIVATE | WS_EX_TOPMOST;
				}
				else
				{
					cp.ExStyle |= WS_EX_NOACTIVATE;
				}
				if (parent != null)
				{
					// For a popup, this handle becomes the owner window, not a container.
					cp.Parent = parent.Handle;
				}
				return cp;
			}
		}

		private void HookMouseToParent()
		{
			var cb = new SafeNativeMethods.HookProc(ParentHookWinproc);
			mouseGCHookHandle = GCHandle.Alloc(cb);
			// Thread-specific mouse hook: no module handle, and only this UI thread's messages are
			// seen.
			mouseHookHandle = SafeNativeMethods.SetWindowsHookEx(WH_MOUSE, cb, IntPtr.Zero, SafeNativeMethods.GetCurrentThreadId());
		}

		private void UnhookMouseFromParent()
		{
			if (mouseHookHandle != IntPtr.Zero)
			{
				SafeNativeMethods.UnhookWindowsHookEx(new HandleRef(this, mouseHookHandle));
				mouseHookHandle = IntPtr.Zero;
				mouseGCHookHandle.Free();
			}
		}

		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
					case WM_ACTIVATE: 
						if (Visible)
						{
							IntPtr wparam = m.WParam;
							// The low word of wParam tells whether the window is being
							// deactivated, and lParam is the window gaining activation. Losing
							// activation to the hosted control itself is ignored; any other window
							// ends editing.
							if ((wparam.ToInt32() & 0xFFFF) == WA_INACTIVE)
							{
								IntPtr handle = control.Handle;
								if (handle.ToInt32() != (int) m.LParam)
								{
									service.CloseCellControl(StopEditReason.KillFocus);
								}
							}
						}
						break;
				case WM_CLOSE: 
					service.CloseCellControl(StopEditReason.CloseControl);
					break;
			}
			base.WndProc(ref m);
		}

		public IntPtr ParentHookWinproc(int nCode, IntPtr wParam, IntPtr lParam)
		{
			// Only HC_ACTION carries a valid MOUSEHOOKSTRUCT; other codes go straight to the next
			// hook.
			if (nCode == HC_ACTION)
			{
				var hm =
					(SafeNativeMethods.MOUSEHOOKSTRUCT)
					Marshal.PtrToStructure(new IntPtr((long)lParam), typeof(SafeNativeMethods.MOUSEHOOKSTRUCT));
				if (hm != null)
				{
					switch ((int) wParam)
					{
						case WM_LBUTTONDOWN:
						case WM_RBUTTONDOWN:
						case WM_MBUTTONDOWN:
							// The first press on the parent's client area is swallowed, because a
							// nonzero return stops delivery; the editor closes on the matching
							// button-up instead.
							if (parent.Handle == hm.hWnd && !parentMouseDownClicked)
							{
								parentMouseDownClicked = true; 
								forwardMessageToParent = (int) wParam == WM_LBUTTONDOWN;
								return (System.IntPtr)1;
							}
							break;
						// Non-client clicks on the parent, such as its border or scroll bars,
						// close the editor at once, with a reason for each button, unless a press
						// is already pending.
						case WM_NCLBUTTONDOWN:
						case WM_NCLBUTTONUP:
						case WM_NCLBUTTONDBLCLK:
							if (parent.Handle == hm.hWnd && !parentMouseDownClicked)
							{
								service.CloseCellControl(StopEditReason.LButtonOutsideClick);
							}
							break;
						case WM_NCRBUTTONDOWN:
						case WM_NCRBUTTONUP:
						case WM_NCRBUTTONDBLCLK:
							if (parent.Handle == hm.hWnd && !parentMouseDownClicked)
							{
								service.CloseCellControl(StopEditReason.RButtonOutsideClick);
							}
							break;
						case WM_NCMBUTTONDOWN:
						case WM_NCMBUTTONUP:
						case WM_NCMBUTTONDBLCLK:
							if (parent.Handle == hm.hWnd && !parentMouseDownClicked)
							{
								service.CloseCellControl(StopEditReason.MButtonOutsideClick);
							}
							break;
						case WM_LBUTTONUP:
							// The button-up after a swallowed press closes the editor wherever the
							// release happens.
							if (parentMouseDownClicked)
							{
								service.CloseCellControl(StopEditReason.LButtonOutsideClick);
							}
							break;
						case WM_RBUTTONUP:
							if (parentMouseDownClicked)
							{
								service.CloseCellControl(StopEditReason.RButtonOutsideClick);
							}
							break;
						case WM_MBUTTONUP:
							if (parentMouseDownClicked)
							{
								service.CloseCellControl(StopEditReason.MButtonOutsideClick);
							}
							break;
					}
				}
			}
			// Every message that isn't swallowed is passed on along the hook chain.
			return SafeNativeMethods.CallNextHookEx(new HandleRef(this, mouseHookHandle), nCode, wParam, lParam);
		}

		private void OnParentClick(object sender, System.EventArgs e)
		{
			// Closes only once a parent press has already been swallowed.
			if (parentMouseDownClicked)
			{
				service.CloseCellControl(StopEditReason.KillFocus);
			}
		}

		public void ForwardMessagesToParentIfNeed()
		{
			// Replays the swallowed left click as a down/up pair at the current cursor position in
			// parent coordinates, packed the same way as in the constructor.
			if (forwardMessageToParent && parent != null && !parent.IsDisposed)
			{
				System.Drawing.Point cli = parent.PointToClient(MousePosition);
				int lparam = cli.X + cli.Y * 0x10000;
				SafeNativeMethods.PostMessage(parent.Handle, (uint) WM_LBUTTONDOWN, new IntPtr(MK_LBUTTON), new IntPtr(lparam));
				SafeNativeMethods.PostMessage(parent.Handle, (uint) WM_LBUTTONUP, new IntPtr(MK_LBUTTON), new IntPtr(lparam));
			}
		}
        //
		// Summary:
		//     Whether the mouse is over this holder, the left mouse button is down,
		//     or the window under the cursor belongs to a drop-down holder.
		//
        private bool IsPointInTooltipControl
        {
            get
            {
                var inTip = false;
                // Not visible always gives false. Otherwise it gives true when the cursor is
                // inside Bounds, when the left button is down (high bit of GetKeyState for button
                // 1), or when the holder can't take focus.
                if (Visible)
                {
                    System.Drawing.Point mousePosition = MousePosition;
                    inTip = Bounds.Contains(mousePosition);
                    if (!inTip)
                        inTip = (SafeNativeMethods.GetKeyState(1) & 32768) !=
                                0;
                    if (!CanFocus)
                        inTip = true;
                    if (!inTip)
                    {
                        // Otherwise it checks whether the window under the cursor is, or sits
                        // inside, a DropDownHolder.
                        IntPtr hwnd = SafeNativeMethods.WindowFromPoint(new SafeNativeMethods.POINT(mousePosition.X, mousePosition.Y));
                        Control tipControl = hwnd.ToInt32() != 0
                                                 ? Control.FromHandle(hwnd)
                                                 : null;
                        inTip = IsDropdownHolder(tipControl);
                    }
                }
                return inTip;
            }
		}

        private static bool IsDropdownHolder(Control control)
        {
            if (control != null)
            {
                // Matches the exact type only, so subclasses of DropDownHolder don't count; it
                // recurses up Parent until null.
                if (control.GetType() == typeof(DropDownHolder))
                {
                    return true;
                }
                return IsDropdownHolder(control.Parent);
            }
            return false;
        }
	}
}
