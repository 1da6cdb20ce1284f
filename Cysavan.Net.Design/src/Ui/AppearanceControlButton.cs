using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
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
                using (var service = new Cysavan.Net.Internal.EditInPlace.WindowsFormsEditorService(this, editor))
                {
                    var appearance = editor.EditValue(service, _appearance) as Appearance;
                    // The editor hands back a copy; only a different appearance is taken.
                    if (!Equals(appearance, _appearance))
                    {
                        Appearance = appearance;
                        if (AppearanceChanged != null)
                            AppearanceChanged(this, EventArgs.Empty);
                    }
                }
            }
        }
    }
}
