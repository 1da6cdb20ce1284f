using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Cysavan.Net.Data;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal.EditInPlace
{
	/// <summary>
	/// Window that shows an editor's drop-down control below the edited bounds of its parent, or
	/// above them when the screen has no room below. It closes on Escape, when another window is
	/// activated, or on a mouse press on the parent; that press is held back and can be forwarded
	/// to the parent once the edit is over.
	/// </summary>
	[ToolboxItem(false)]
	internal sealed class DropDownHolder : Form
	{
		private const int WH_MOUSE = 7;
		private const int HC_ACTION = 0;
		private const int WM_ACTIVATE = 0x0006;
		private const int WA_INACTIVE = 0;
		private const int WM_NCLBUTTONDOWN = 0x00A1;
		private const int WM_NCRBUTTONDOWN = 0x00A4;
		private const int WM_NCMBUTTONDOWN = 0x00A7;
		private const int WM_LBUTTONDOWN = 0x0201;
		private const int WM_LBUTTONUP = 0x0202;
		private const int WM_RBUTTONDOWN = 0x0204;
		private const int WM_MBUTTONDOWN = 0x0207;
		private const int MK_LBUTTON = 0x0001;

		private readonly Control _parent;
		private readonly Control _control;
		private readonly InstanceCreationEditor _instanceCreationEditor;
		private readonly WindowsFormsEditorService _service;
		private readonly SafeNativeMethods.HookProc _hookProc;
		private IntPtr _mouseHookHandle;
		private bool _forwardMessageToParent;
		private bool _closeDropDownOnOutsideControlClick;

		/// <summary>
		/// Raised with the value made by the instance creation editor's link.
		/// </summary>
		public event EventHandler<ControlHolderEventArgs> CommitValue;

		public DropDownHolder(Control parent, Control control, InstanceCreationEditor instanceCreationEditor, WindowsFormsEditorService service, bool resizable, Rectangle? parentBounds, bool centerHorizontally)
		{
			_parent = parent;
			_control = control;
			_instanceCreationEditor = instanceCreationEditor;
			_service = service;

			SuspendLayout();
			Text = string.Empty;
			ControlBox = false;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			AutoScaleMode = AutoScaleMode.None;
			FormBorderStyle = resizable ? FormBorderStyle.SizableToolWindow : FormBorderStyle.FixedSingle;

			Size controlSize = control.Size;
			control.Dock = DockStyle.Fill;
			Controls.Add(control);
			int linkHeight = 0;
			if (instanceCreationEditor != null)
			{
				var link = new LinkLabel();
				link.Text = instanceCreationEditor.Text;
				link.TextAlign = ContentAlignment.MiddleCenter;
				link.Dock = DockStyle.Bottom;
				link.LinkClicked += OnNewLinkClicked;
				Controls.Add(link);
				linkHeight = link.Height;
			}
			ClientSize = new Size(controlSize.Width, controlSize.Height + linkHeight);
			ResumeLayout(true);

			Rectangle bounds = parent.RectangleToScreen(parentBounds ?? parent.ClientRectangle);
			Rectangle screen = Screen.FromRectangle(bounds).WorkingArea;
			int x;
			if (centerHorizontally)
			{
				x = bounds.Left + (bounds.Width - Width) / 2;
			}
			else
			{
				x = service.IsRtl ? bounds.Right - Width : bounds.Left;
			}
			x = Math.Max(screen.Left, Math.Min(x, screen.Right - Width));
			int y = bounds.Bottom;
			if (y + Height > screen.Bottom && bounds.Top - Height >= screen.Top)
			{
				y = bounds.Top - Height;
			}
			Location = new Point(x, y);

			Owner = parent.FindForm();
			Show();
			control.Focus();

			_hookProc = new SafeNativeMethods.HookProc(ParentHookWinproc);
			_mouseHookHandle = SafeNativeMethods.SetWindowsHookEx(WH_MOUSE, _hookProc, IntPtr.Zero, SafeNativeMethods.GetCurrentThreadId());
		}

		/// <summary>
		/// When true, a mouse press on any window outside this one closes it, also one that does
		/// not take the activation away; a press on the parent always closes it.
		/// </summary>
		public bool CloseDropDownOnOutsideControlClick
		{
			get { return _closeDropDownOnOutsideControlClick; }
			set { _closeDropDownOnOutsideControlClick = value; }
		}

		/// <summary>
		/// Sends the left click held back when it closed the drop-down on to the parent, so the
		/// click still acts there.
		/// </summary>
		public void ForwardMessagesToParentIfNeed()
		{
			if (_forwardMessageToParent && _parent != null && !_parent.IsDisposed)
			{
				_forwardMessageToParent = false;
				Point cli = _parent.PointToClient(MousePosition);
				int lparam = cli.X + cli.Y * 0x10000;
				SafeNativeMethods.PostMessage(_parent.Handle, (uint)WM_LBUTTONDOWN, new IntPtr(MK_LBUTTON), new IntPtr(lparam));
				SafeNativeMethods.PostMessage(_parent.Handle, (uint)WM_LBUTTONUP, new IntPtr(MK_LBUTTON), new IntPtr(lparam));
			}
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (keyData == Keys.Escape)
			{
				CloseLater();
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			if (m.Msg == WM_ACTIVATE && Visible && ((int)m.WParam.ToInt64() & 0xFFFF) == WA_INACTIVE)
			{
				CloseLater();
			}
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			Unhook();
			base.OnHandleDestroyed(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Unhook();
				Controls.Remove(_control);
			}
			base.Dispose(disposing);
		}

		private void OnNewLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Cell cell = _service.EditingCell;
			IDataField field = cell != null ? cell.DataField : null;
			object value = _instanceCreationEditor.CreateInstance(_service, field != null ? field.FieldType : null);
			if (value != null && CommitValue != null)
			{
				CommitValue(this, new ControlHolderEventArgs(this, value));
			}
			Close();
		}

		/// <summary>
		/// Closes once the current message is done, so the window is not destroyed inside its own
		/// activation message or the mouse hook.
		/// </summary>
		private void CloseLater()
		{
			BeginInvoke(new MethodInvoker(Close));
		}

		private void Unhook()
		{
			if (_mouseHookHandle != IntPtr.Zero)
			{
				SafeNativeMethods.UnhookWindowsHookEx(new HandleRef(this, _mouseHookHandle));
				_mouseHookHandle = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Sees the mouse presses of this thread before they reach their window. A press on the
		/// parent is swallowed and closes the drop-down; a press elsewhere outside closes it when
		/// <see cref="CloseDropDownOnOutsideControlClick"/> is set.
		/// </summary>
		private IntPtr ParentHookWinproc(int nCode, IntPtr wParam, IntPtr lParam)
		{
			if (nCode == HC_ACTION && Visible)
			{
				var hook = (SafeNativeMethods.MOUSEHOOKSTRUCT)Marshal.PtrToStructure(lParam, typeof(SafeNativeMethods.MOUSEHOOKSTRUCT));
				if (hook != null)
				{
					switch ((int)wParam.ToInt64())
					{
						case WM_LBUTTONDOWN:
						case WM_RBUTTONDOWN:
						case WM_MBUTTONDOWN:
						case WM_NCLBUTTONDOWN:
						case WM_NCRBUTTONDOWN:
						case WM_NCMBUTTONDOWN:
							Control target = Control.FromChildHandle(hook.hWnd);
							if (target == this || Contains(target))
							{
								break;
							}
							if (_parent != null && hook.hWnd == _parent.Handle)
							{
								_forwardMessageToParent = (int)wParam.ToInt64() == WM_LBUTTONDOWN;
								CloseLater();
								return new IntPtr(1);
							}
							if (_closeDropDownOnOutsideControlClick)
							{
								CloseLater();
							}
							break;
					}
				}
			}
			return SafeNativeMethods.CallNextHookEx(new HandleRef(this, _mouseHookHandle), nCode, wParam, lParam);
		}
	}
}
