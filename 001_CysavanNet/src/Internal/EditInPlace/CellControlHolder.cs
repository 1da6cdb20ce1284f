/*
 * Shows an editing control in a borderless, top-most popup form laid over a region of a parent
 * control, and ends the edit through CloseCellControl with a StopEditReason. The constructor
 * places the form over the parent's bounds in screen coordinates, installs a thread mouse hook and
 * can replay the starting left click into the editor. ParentHookWinproc swallows the first button
 * press on the parent and closes the editor on the later release. WndProc closes when the form
 * loses activation to another window or gets WM_CLOSE, and OnHandleDestroyed removes what the
 * constructor attached.
 */
namespace Cysavan.Net.Internal.EditInPlace {
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using Cysavan.Net.Editors;
	using Cysavan.Net.Internal;

	internal class CellControlHolder : System.Windows.Forms.Form {
		/// <summary>
		/// Win32 hook code, hook type, button-state flag and message identifiers that WndProc and
		/// ParentHookWinproc match against.
		/// </summary>
		private const int HC_ACTION = 0;
		private const int WH_MOUSE = 7;
		private const int MK_LBUTTON = 0x0001;
		private const int WA_INACTIVE = 0;
		private const int WM_ACTIVATE = 0x0006;
		private const int WM_CLOSE = 0x0010;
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
		private const int WM_LBUTTONDBLCLK = 0x0203;
		private const int WM_RBUTTONDOWN = 0x0204;
		private const int WM_RBUTTONUP = 0x0205;
		private const int WM_RBUTTONDBLCLK = 0x0206;
		private const int WM_MBUTTONDOWN = 0x0207;
		private const int WM_MBUTTONUP = 0x0208;

		readonly private Control parent;
		readonly private Control control;
		readonly private WindowsFormsEditorService service;
		/// <summary>
		/// Keeps the hook delegate reachable so the garbage collector cannot reclaim it while
		/// native code still calls it; it is freed in UnhookMouseFromParent.
		/// </summary>
		private GCHandle mouseGCHookHandle;
		private IntPtr mouseHookHandle = IntPtr.Zero;
		/// <summary>
		/// Set by the first press on the parent that the hook swallows; later button releases and
		/// parent clicks close the editor only once it is set, and this class never clears it.
		/// </summary>
		private bool parentMouseDownClicked;
		private bool forwardMessageToParent;

		internal CellControlHolder(Control parent, Control control, WindowsFormsEditorService service, Rectangle bounds, StartEditReason reason, bool forwardMouseMessage) {
			this.parent = parent;
			this.control = control;
			this.service = service;

			try {
				this.SuspendLayout();
				this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
				this.DockPadding.All = 0;
				this.ShowInTaskbar = false;
				this.ControlBox = false;
				this.MinimizeBox = false;
				this.MaximizeBox = false;
				this.FormBorderStyle = FormBorderStyle.None;
				this.AutoScaleMode = AutoScaleMode.None;

				this.Controls.Add(control);

				this.Size = bounds.Size;

				Point location = parent.PointToScreen(bounds.Location);

				this.StartPosition = FormStartPosition.Manual;
				this.Location = location;

				control.Dock = DockStyle.Fill;
				control.Visible = true;

				this.HookMouseToParent();

			} finally {
				this.ResumeLayout(true);
			}
			this.Visible = true;

			// Replays the click that started the edit into the editor at the cursor, with X in the
			// low word and Y in the high word, e.g. (10, 3) gives 10 + 3 * 65536 = 196618.
			if (forwardMouseMessage && StartEditReason.LButtonClick.Equals(reason)) {
				Point clientLocation = this.PointToClient(Cursor.Position);
				int lParam = clientLocation.X + clientLocation.Y * 65536;
				SafeNativeMethods.PostMessage(control.Handle, WM_LBUTTONDOWN, new IntPtr(MK_LBUTTON), new IntPtr(lParam));
			}
			parent.Click += this.OnParentClick;
		}

		#region Overrides
		protected override void OnCreateControl() {
			this.Text = string.Empty;
			this.TopMost = true;
			base.OnCreateControl();
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
			service.CloseCellControl(StopEditReason.CloseControl);
			base.OnClosing(e);
		}

		protected override void OnGotFocus(EventArgs e) {
			if (control.Visible) {
				control.Focus();
			} else {
				base.OnGotFocus(e);
			}
		}

		/// <summary>
		/// Undoes the hook and the parent Click subscription from the constructor, and detaches the
		/// editor from this form.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e) {
			this.UnhookMouseFromParent();
			this.Controls.Remove(control);
			parent.Click -= this.OnParentClick;
			base.OnHandleDestroyed(e);
		}

		protected override CreateParams CreateParams {
			get {
				CreateParams createParams = base.CreateParams;
				// Clearing the extended styles drops the defaults the base form supplies, and
				// giving the parent handle makes the popup owned by the parent window.
				createParams.ExStyle = 0;
				createParams.Style |= unchecked((int)0x80800000);	// WS_POPUP | WS_BORDER
				createParams.Style &= ~0x800000;	// Remove border style
				if (parent != null) {
					createParams.Parent = parent.Handle;
				}
				return createParams;
			}
		}
		#endregion

		private void HookMouseToParent() {
			// Listens for mouse messages in the parent's application window
			SafeNativeMethods.MouseHookProc proc = new SafeNativeMethods.MouseHookProc(this.ParentHookWinproc);
			this.mouseGCHookHandle = GCHandle.Alloc(proc);
			// The hook covers only the current thread, so it sees mouse messages for this thread's
			// windows, the parent included.
			this.mouseHookHandle = SafeNativeMethods.SetWindowsHookEx(WH_MOUSE, proc, IntPtr.Zero, SafeNativeMethods.GetCurrentThreadId());
		}

		private void UnhookMouseFromParent() {
			// Stops listening to mouse message in the parent's app
			if (this.mouseHookHandle != IntPtr.Zero) {
				SafeNativeMethods.UnhookWindowsHookEx(new HandleRef(this, this.mouseHookHandle));
				this.mouseHookHandle = IntPtr.Zero;
				this.mouseGCHookHandle.Free();
			}
		}

		protected override void WndProc(ref Message m) {
			switch (m.Msg) {
			case WM_ACTIVATE:
				if (this.Visible) {
					IntPtr wParam = m.WParam;
					// The low word of wParam is WA_INACTIVE when this form is being deactivated,
					// and lParam holds the window being activated; unless that window is the
					// editor itself, the edit ends with KillFocus.
					if ((wParam.ToInt32() & 0xFFFF) == WA_INACTIVE) {
						IntPtr handle = control.Handle;
						if (handle.ToInt32() != m.LParam.ToInt32()) {
							this.service.CloseCellControl(StopEditReason.KillFocus);
						}
					}
				}
				break;

			case WM_CLOSE:
				this.service.CloseCellControl(StopEditReason.CloseControl);
				break;
			}

			base.WndProc(ref m);
		}

		/// <summary>
		/// Runs for mouse messages on this thread; a nonzero return stops the message, and any
		/// other message is passed on with CallNextHookEx.
		/// </summary>
		public IntPtr ParentHookWinproc(int nCode, IntPtr wParam, IntPtr lParam) {
			switch (nCode) {
			case HC_ACTION:
				SafeNativeMethods.MouseHookStruct mstruct = (SafeNativeMethods.MouseHookStruct)Marshal.PtrToStructure(lParam, typeof(SafeNativeMethods.MouseHookStruct));
				if (mstruct != null) {
					switch ((int)wParam) {
					case WM_LBUTTONDBLCLK:
					case WM_RBUTTONDBLCLK:
						break;
					// Mouse button down in the parent control
					case WM_LBUTTONDOWN:
					case WM_RBUTTONDOWN:
					case WM_MBUTTONDOWN:
						// The first press on the parent is swallowed so it does not act on the
						// parent while the editor is open; the release that follows then closes
						// the editor with that button's outside-click reason.
						if (this.parent.Handle == mstruct.hWnd && this.parentMouseDownClicked == false) {
							this.parentMouseDownClicked = true;
							this.forwardMessageToParent = ((int)wParam) == WM_LBUTTONDOWN;
							return new IntPtr((int)1);
						}
						break;
					case WM_NCLBUTTONDOWN:
					case WM_NCLBUTTONUP:
					case WM_NCLBUTTONDBLCLK:
						// A non-client press or release on the parent before any swallowed press
						// closes the editor at once with the left-button reason; the right and
						// middle cases below do the same with their own reasons.
						if (this.parent.Handle == mstruct.hWnd && this.parentMouseDownClicked == false)
							this.service.CloseCellControl(StopEditReason.LButtonOutsideClick);
						break;
					case WM_NCRBUTTONDOWN:
					case WM_NCRBUTTONUP:
					case WM_NCRBUTTONDBLCLK:
						if (this.parent.Handle == mstruct.hWnd && this.parentMouseDownClicked == false)
							this.service.CloseCellControl(StopEditReason.RButtonOutsideClick);
						break;
					case WM_NCMBUTTONDOWN:
					case WM_NCMBUTTONUP:
					case WM_NCMBUTTONDBLCLK:
						if (this.parent.Handle == mstruct.hWnd && this.parentMouseDownClicked == false)
							this.service.CloseCellControl(StopEditReason.MButtonOutsideClick);
						break;
					case WM_LBUTTONUP:
						if (this.parentMouseDownClicked)
							this.service.CloseCellControl(StopEditReason.LButtonOutsideClick);
						break;
					case WM_RBUTTONUP:
						if (this.parentMouseDownClicked)
							this.service.CloseCellControl(StopEditReason.RButtonOutsideClick);
						break;
					case WM_MBUTTONUP:
						if (this.parentMouseDownClicked)
							this.service.CloseCellControl(StopEditReason.MButtonOutsideClick);
						break;
					}
				}
				break;
			default:
				break;
			}

			return SafeNativeMethods.CallNextHookEx(new HandleRef(this, this.mouseHookHandle), nCode, wParam, lParam);
		}

		private void OnParentClick(object sender, EventArgs e) {
			if (this.parentMouseDownClicked) {
				service.CloseCellControl(StopEditReason.KillFocus);
			}
		}

		/// <summary>
		/// Replays a swallowed left click to the parent as a down and up pair at the current cursor
		/// position, skipped when the press was another button or the parent is disposed.
		/// </summary>
		public void ForwardMessagesToParentIfNeed() {
			if (this.forwardMessageToParent) {
				if (this.parent != null && !this.parent.IsDisposed) {
					Point clientLocation = this.parent.PointToClient(Cursor.Position);
					int lParam = clientLocation.X + clientLocation.Y * 65536;
					SafeNativeMethods.PostMessage(this.parent.Handle, WM_LBUTTONDOWN, new IntPtr(MK_LBUTTON), new IntPtr(lParam));
					SafeNativeMethods.PostMessage(this.parent.Handle, WM_LBUTTONUP, new IntPtr(MK_LBUTTON), new IntPtr(lParam));
				}
			}
		}

		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CellControlHolder));
			this.SuspendLayout();
			// 
			// CellControlHolder
			// 
			this.ClientSize = new System.Drawing.Size(292, 273);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "CellControlHolder";
			this.ResumeLayout(false);
		}
	}
}
