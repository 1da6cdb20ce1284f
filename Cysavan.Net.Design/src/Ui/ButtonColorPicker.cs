using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Cysavan.Net.Design.Ui
{
    /// <summary>
    /// Shows the current colour as a ColorExample swatch and opens a drop-down ColorPicker on click.
    /// The colour follows the picker while it is open; Escape restores the colour it had before.
    /// Setting Color from code raises no ColorChanged.
    /// </summary>
    [DefaultEvent("ColorChanged")]
    internal class ButtonColorPicker : ColorExample
    {
        private Form _dropDown;

        public event EventHandler<EventArgs> ColorChanged;

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // Only one picker at a time.
            if (_dropDown != null)
                return;

            var original = Color;
            var picker = new ColorPicker { Color = Color };
            var dropDown = new Form
            {
                FormBorderStyle = FormBorderStyle.None,
                ShowInTaskbar = false,
                StartPosition = FormStartPosition.Manual,
                ClientSize = picker.Size,
                Location = PointToScreen(new Point(0, Height))
            };
            dropDown.Controls.Add(picker);
            picker.ColorChanged += (s, ev) => SetColor(picker.Color);
            // Enter keeps the colour, Escape restores it; both close the picker.
            picker.KeyDown += (s, ev) =>
            {
                if (ev.KeyCode == Keys.Escape)
                    picker.Color = original;
                dropDown.Close();
            };
            dropDown.Deactivate += (s, ev) => dropDown.Close();
            // The picker raises no ColorChanged for values typed in its boxes, so the colour it
            // holds is taken when it closes.
            dropDown.Closed += (s, ev) =>
            {
                _dropDown = null;
                if (picker.Color != Color)
                    SetColor(picker.Color);
            };
            _dropDown = dropDown;
            dropDown.Show(this);
        }

        private void SetColor(Color color)
        {
            Color = color;
            if (ColorChanged != null)
                ColorChanged(this, EventArgs.Empty);
        }
    }
}
