/*
 * A user control that shows the current ContentAlignment by drawing "Text" at that position, or
 * "Auto" centred when the value is null. Clicking it opens an AlignmentControlEditor popup just
 * below the control, set up with the current alignment and auto-mode flag. When the popup raises
 * AlignmentChanged, the value is copied back, this control's own AlignmentChanged is raised, and
 * the popup is closed. The popup also closes when Return or Escape reaches this control or the
 * containing form moves. _control holds the open popup and is cleared when it closes, so a click
 * opens nothing while one is open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace Cysavan.Net.Design.Ui
{
    [DefaultEvent("AlignmentChanged")]
    class ButtonAlignment : UserControl
    {
        /// <summary>
        /// Handed to the popup as its EnableAutoMode.
        /// </summary>
        private bool _enableAutoMode = true;
        /// <summary>
        /// Null means auto mode.
        /// </summary>
        private ContentAlignment? _alignment;
        /// <summary>
        /// The currently open popup, or null when none is open.
        /// </summary>
        private AlignmentControlEditor _control;
        private Form _parentForm;
        private IContainer components;

        public ButtonAlignment()
        {
            InitializeComponent();
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>
        /// The setter invalidates so the preview text is redrawn at once.
        /// </summary>
        public ContentAlignment? Alignment { get { return _alignment; } set { _alignment = value; Invalidate(); } }
        [DefaultValue(true)]
        public bool EnableAutoMode { get { return _enableAutoMode; } set { _enableAutoMode = value; } }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Walks up the parent chain to the first Form and subscribes to its Move. The popup is
            // placed in screen coordinates, so it is closed instead of being left behind when the
            // form moves.
            if (_parentForm == null)
            {
                for (Control c = Parent; c != null; c = c.Parent)
                {
                    if (c is Form)
                    {
                        _parentForm = c as Form;
                        break;
                    }
                }
            }
            if (_parentForm != null)
            {
                _parentForm.Move += OnParentForm_Move;
            }
        }

        private void OnParentForm_Move(object sender, EventArgs e)
        {
            if (_control != null) _control.Close();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            var sm = e.Graphics.SmoothingMode;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (var sf = new StringFormat())
            {
                var text = "Text";
                if (_alignment.HasValue)
                {
                    // The column of the alignment sets the horizontal placement. For example,
                    // BottomRight gives Far here and Far again in the row switch below, putting
                    // "Text" in the lower-right corner.
                    switch(_alignment.GetValueOrDefault())
                    {
                        case ContentAlignment.TopLeft:
                        case ContentAlignment.MiddleLeft: case ContentAlignment.BottomLeft: sf.Alignment = StringAlignment.Near; break;
                        case ContentAlignment.TopCenter:
                        case ContentAlignment.MiddleCenter: case ContentAlignment.BottomCenter: sf.Alignment = StringAlignment.Center; break;
                        case ContentAlignment.TopRight:
                        case ContentAlignment.MiddleRight: case ContentAlignment.BottomRight: sf.Alignment = StringAlignment.Far; break;
                    }
                    // The row of the alignment sets the vertical placement.
                    switch (_alignment.GetValueOrDefault())
                    {
                        case ContentAlignment.TopLeft: case ContentAlignment.TopCenter: case ContentAlignment.TopRight: sf.LineAlignment = StringAlignment.Near; break;
                        case ContentAlignment.MiddleLeft: case ContentAlignment.MiddleCenter: case ContentAlignment.MiddleRight: sf.LineAlignment = StringAlignment.Center; break;
                        case ContentAlignment.BottomLeft: case ContentAlignment.BottomCenter: case ContentAlignment.BottomRight: sf.LineAlignment = StringAlignment.Far; break;
                    }
                }
                else
                {
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;
                    text = "Auto";
                }
                // The system brush is shared, so only the brush created here is disposed.
                var br = Enabled ? (Brush)new SolidBrush(ForeColor) : SystemBrushes.GrayText;
                e.Graphics.DrawString(text, Font, br, ClientRectangle, sf);
                if (Enabled) br.Dispose();
            }
            e.Graphics.SmoothingMode = sm;
        }

        private void AlignmentControlButton_Click(object sender, EventArgs e)
        {
            if (_control == null)
            {
                // The popup is placed directly under the control in screen coordinates and made at
                // least as wide. It is then shifted left if it runs past the virtual screen width,
                // clamped to the screen's left edge, and moved up if it extends below the working
                // area. For example, with a width of 1920 and Right at 2000, X drops by 80.
                _control = new AlignmentControlEditor(this);
                _control.Location = PointToScreen(new Point(0, this.Height));
                _control.Width = Math.Max(_control.Width, Width);
                if (_control.Right > SystemInformation.VirtualScreen.Width)
                    _control.Location = new Point(_control.Location.X - (_control.Right - SystemInformation.VirtualScreen.Width), _control.Location.Y);
                if (_control.Left < SystemInformation.VirtualScreen.X)
                    _control.Location = new Point(SystemInformation.VirtualScreen.X, _control.Location.Y);
                if (_control.Bottom > SystemInformation.WorkingArea.Bottom)
                    _control.Location = new Point(_control.Location.X, SystemInformation.WorkingArea.Bottom - _control.Height);
                _control.Show(this);
                // Clearing the field on Closed lets the next click create a fresh popup.
                _control.Closed += (c, ev) =>
                {
                    _control = null;
                };
                _control.Alignment = _alignment;
                _control.EnableAutoMode = EnableAutoMode;
                // The chosen value is copied back before the event fires, so handlers read the new
                // Alignment.
                _control.AlignmentChanged += (c, ev) =>
                {
                    Alignment = _control.Alignment;
                    if (AlignmentChanged != null)
                        AlignmentChanged(this, EventArgs.Empty);
                    _control.Close();
                };
                _control.Focus();
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            switch (e.KeyCode)
            {
                case Keys.Return: case Keys.Escape:
                    if (_control != null) _control.Close();
                    break;
            }
        }

        public event EventHandler<EventArgs> AlignmentChanged;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Unsubscribes from the form's Move event so the form no longer holds a reference to
            // this control.
            if (_parentForm != null) _parentForm.Move -= OnParentForm_Move;
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // AlignmentControlButton
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "AlignmentControlButton";
            this.Size = new System.Drawing.Size(250, 77);
            this.Click += new System.EventHandler(this.AlignmentControlButton_Click);
            this.ResumeLayout(false);
        }
    }
}
