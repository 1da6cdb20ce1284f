/*
 * A user control that works as a font-picker button. It paints the chosen font's name in that
 * font. On click it opens the type editor registered for Font, passing it a minimal editor
 * service, then stores the result, raises CurrentFontChanged and repaints. Setting CurrentFont
 * from code repaints but does not raise the event.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Cysavan.Net.Design.Ui
{
    [DefaultEvent("CurrentFontChanged")]
    internal class ButtonFont : UserControl
    {
        private Font _currentFont;
        private IContainer components;

        public event EventHandler<EventArgs> CurrentFontChanged;

        public ButtonFont()
        {
            InitializeComponent();
        }

        public Font CurrentFont
        {
            get { return _currentFont; }
            set
            {
                _currentFont = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            using (var aStrFormat = new StringFormat())
            {
                aStrFormat.Alignment = StringAlignment.Center;
                aStrFormat.LineAlignment = StringAlignment.Center;

                var aText = "Font";
                var aFont = Font;
                if (_currentFont != null)
                {
                    aText = _currentFont.Name;
                    aFont = _currentFont;
                }
                // Only the brush created here is disposed below. The system gray brush is shared
                // and is left alone.
                var aBrush = Enabled ? new SolidBrush(ForeColor) : SystemBrushes.GrayText as Brush;
                e.Graphics.DrawString(aText, aFont, aBrush, ClientRectangle, aStrFormat);
                if (Enabled)
                    aBrush.Dispose();
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            var aEditor = TypeDescriptor.GetEditor(typeof(Font), typeof(UITypeEditor)) as UITypeEditor;
            if (aEditor != null)
            {
                var aUIService = new CustomProvider();
                // EditValue receives the current font and returns the edited value. The cast gives
                // null for any non-Font result, so painting then falls back to the text "Font" in
                // the control's own font.
                _currentFont = aEditor.EditValue(aUIService, _currentFont) as Font;

                if (CurrentFontChanged != null)
                    CurrentFontChanged(this, EventArgs.Empty);
                Invalidate();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }

        #region Class <CustomProvider> Members

        private class CustomProvider : IServiceProvider, IWindowsFormsEditorService
        {
            /// <summary>
            /// Answers every service request with itself, so the editor finds
            /// IWindowsFormsEditorService here.
            /// </summary>
            public object GetService(Type serviceType)
            {
                return this;
            }

            public void CloseDropDown()
            {
            }


            public void DropDownControl(Control control)
            {
            }


            /// <summary>
            /// Dialogs run modally with no owner window passed.
            /// </summary>
            public DialogResult ShowDialog(Form dialog)
            {
                return dialog.ShowDialog();
            }
        }

        #endregion
    }
}
