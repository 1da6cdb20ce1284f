using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Appearance = Cysavan.Net.Ui.Appearance;

namespace Cysavan.Net.Design.Ui
{
    /// <summary>
    /// Shows an appearance as a sample of the control's text and, on click, edits it with the
    /// appearance's own type editor in a drop-down. Null shows the text on no background.
    /// </summary>
    [DefaultEvent("AppearanceChanged")]
    internal class AppearanceControlButton : UserControl
    {
        private Appearance _appearance;

        public event EventHandler<EventArgs> AppearanceChanged;

        public AppearanceControlButton()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>
        /// Every set repaints; setting from code raises no AppearanceChanged.
        /// </summary>
        public Appearance Appearance { get { return _appearance; } set { _appearance = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var rectangle = ClientRectangle;
            rectangle.Inflate(-2, -2);
            var foreColor = ForeColor;
            if (_appearance != null && rectangle.Width > 0 && rectangle.Height > 0)
            {
                // The appearance editor's own swatch.
                new Cysavan.Net.Editors.AppearanceEditor().PaintValue(new PaintValueEventArgs(null, _appearance, e.Graphics, rectangle));
                foreColor = _appearance.ForeColor;
            }
            using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            using (var brush = new SolidBrush(Enabled ? foreColor : SystemColors.GrayText))
            {
                e.Graphics.DrawString(Text, Font, brush, ClientRectangle, sf);
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            var editor = TypeDescriptor.GetEditor(typeof(Appearance), typeof(UITypeEditor)) as UITypeEditor;
            if (editor != null)
            {
                var appearance = editor.EditValue(new DropDownProvider(this), _appearance) as Appearance;
                // The editor hands back a copy; only a different appearance is taken.
                if (!Equals(appearance, _appearance))
                {
                    Appearance = appearance;
                    if (AppearanceChanged != null)
                        AppearanceChanged(this, EventArgs.Empty);
                }
            }
        }

        #region Class <DropDownProvider> Members

        /// <summary>
        /// Shows the editor's drop-down control in a borderless window below the owner until the
        /// control closes it or the window loses focus.
        /// </summary>
        private class DropDownProvider : IServiceProvider, IWindowsFormsEditorService
        {
            private readonly Control _owner;
            private Form _dropDown;

            public DropDownProvider(Control owner)
            {
                _owner = owner;
            }

            public object GetService(Type serviceType)
            {
                return serviceType == typeof(IWindowsFormsEditorService) ? this : null;
            }

            public void CloseDropDown()
            {
                if (_dropDown != null)
                    _dropDown.Close();
            }

            public void DropDownControl(Control control)
            {
                using (_dropDown = new Form
                {
                    FormBorderStyle = FormBorderStyle.None,
                    ShowInTaskbar = false,
                    StartPosition = FormStartPosition.Manual,
                    ClientSize = control.Size,
                    Location = _owner.PointToScreen(new Point(0, _owner.Height))
                })
                {
                    control.Dock = DockStyle.Fill;
                    _dropDown.Controls.Add(control);
                    _dropDown.Deactivate += (s, e) => CloseDropDown();
                    _dropDown.ShowDialog(_owner);
                    // The control belongs to the editor, which disposes it.
                    _dropDown.Controls.Remove(control);
                }
                _dropDown = null;
            }

            public DialogResult ShowDialog(Form dialog)
            {
                return dialog.ShowDialog(_owner);
            }
        }

        #endregion
    }
}
