/*
 * Hosts an in-place editor control over a given rectangle of a parent control. It turns user
 * actions into stop requests on the editor service. Escape, the form's cancel button and
 * mouse-downs on the parent each set a StopEditReason and then call StopModal, and so does the
 * form's accept button. The constructor attaches all event hooks, and Dispose detaches them and
 * takes the holder out of the parent.
 */
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Editors;

namespace Cysavan.Net.Internal.EditInPlace
{
	[System.ComponentModel.ToolboxItem(false)]
	internal class CellHolder : Control
	{
		private readonly Control _parent;
		private readonly Control _control;
		private readonly WindowsFormsEditorService _service;
		private readonly Rectangle _bounds;
		private readonly Control _acceptButton;
		private readonly Control _cancelButton;

		public CellHolder(Control parent, Control control, WindowsFormsEditorService service, Rectangle bounds, StartEditReason reason)
		{
			this._parent = parent;
			this._control = control;
			this._service = service;
			this._bounds = bounds;

			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

			Size = bounds.Size;
			Location = bounds.Location;

			// The editor is docked to fill the holder before the holder joins the parent, so it
			// covers the whole cell when shown. Focus is set only after the holder is visible in
			// the parent.
			Controls.Add(control);
			control.Dock = DockStyle.Fill;
			this._parent.Controls.Add(this);
			Visible = true;
			this._control.Focus();
			this._parent.MouseDown += OnParentClick;
			_control.PreviewKeyDown += OnControlKeyDown;

			Form form = parent != null ? parent.FindForm() : null;
			_acceptButton = form != null ? form.AcceptButton as Control : null;
			_cancelButton = form != null ? form.CancelButton as Control : null;

			if (_acceptButton != null)
			{
				_acceptButton.Click += OnAcceptButtonClick;
			}

			if (_cancelButton != null)
			{
				_cancelButton.Click += OnCancelButtonClick;
			}
			// When editing began with a left click that is still held, a WM_LBUTTONDOWN with
			// MK_LBUTTON is posted to the editor at the cursor position. The editor then receives
			// that click itself. The lParam packs X into the low word and Y into the high word:
			// for a point at (5, 3), that gives 5 + 3 * 65536 = 196613.
			if (Equals(StartEditReason.LButtonClick, reason) && (MouseButtons & MouseButtons.Left) != 0)
			{
				Point posClient = PointToClient(Cursor.Position);
				int lparam = posClient.X + posClient.Y * 0x10000;
				SafeNativeMethods.PostMessage(control.Handle, (uint)0x201, new System.IntPtr(1), new System.IntPtr(lparam));
			}
		}

		private void OnCancelButtonClick(object sender, System.EventArgs e)
		{
			this._service.StopEditReason = StopEditReason.Escape;
			this._service.StopModal();
		}

		private void OnAcceptButtonClick(object sender, System.EventArgs e)
		{
			this._service.StopEditReason = StopEditReason.Enter;
			this._service.StopModal();
		}

		private void OnControlKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Escape:
					this._service.StopEditReason = StopEditReason.Escape;
					this._service.StopModal();
					break;
				case Keys.Tab:
					break;
			}
		}

		/// <summary>
		/// Any mouse-down on the parent ends the edit. If the button is none of left, right or
		/// middle, the previous StopEditReason is left unchanged, but StopModal is still called.
		/// </summary>
		private void OnParentClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if ((e.Button & MouseButtons.Left) != 0)
				this._service.StopEditReason = StopEditReason.LButtonOutsideClick;
			else if ((e.Button & MouseButtons.Right) != 0)
				this._service.StopEditReason = StopEditReason.RButtonOutsideClick;
			else if ((e.Button & MouseButtons.Middle) != 0)
				this._service.StopEditReason = StopEditReason.MButtonOutsideClick;

			this._service.StopModal();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_acceptButton != null)
				{
					_acceptButton.Click -= OnAcceptButtonClick;
				}

				if (_cancelButton != null)
				{
					_cancelButton.Click -= OnCancelButtonClick;
				}

				_control.PreviewKeyDown -= OnControlKeyDown;
				// The editor is taken out of the holder's Controls before base.Dispose, so it is
				// not disposed along with the holder's children.
				Controls.Remove(this._control);
				this._parent.MouseDown -= OnParentClick;
				this._parent.Controls.Remove(this);
			}

			base.Dispose(disposing);
		}

		protected override Size DefaultSize
		{
			get
			{
				return _bounds.Size;
			}
		}

		/// <summary>
		/// The minimum size always matches the cell bounds, and assigned values are ignored.
		/// </summary>
		public override Size MinimumSize
		{
			get
			{
				return _bounds.Size;
			}
			set
			{

			}
		}

		protected override Size DefaultMinimumSize
		{
			get
			{
				return _bounds.Size;
			}
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams createParams = base.CreateParams;
				// Clears the border style and all extended styles, so the editor sits flush inside
				// the cell rectangle.
				createParams.Style &= ~0x00800000; //WS_BORDER
				createParams.ExStyle = 0;
				return createParams;
			}
		}

		/// <summary>
		/// Focus given to the holder is passed on to the hosted editor.
		/// </summary>
		protected override void OnGotFocus(System.EventArgs e)
		{
			this._control.Focus();
		}
	}
}
