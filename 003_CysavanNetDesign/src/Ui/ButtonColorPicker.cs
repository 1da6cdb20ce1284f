using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Cysavan.Net.Design.Ui
{
    /// <summary>
    /// Shows the current colour as a swatch and opens a drop-down ColorPicker on click. The colour
    /// follows the picker while it is open; Escape restores the colour it had before.
    /// </summary>
    [DefaultEvent("ColorChanged")]
    internal class ButtonColorPicker : UserControl
    {
        private Color _color;
        private Form _dropDown;

        public event EventHandler<EventArgs> ColorChanged;

        public ButtonColorPicker()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>
        /// Every set repaints; setting from code raises no ColorChanged.
        /// </summary>
        public Color Color { get { return _color; } set { _color = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var rectangle = ClientRectangle;
            rectangle.Inflate(-2, -2);
            // The checkerboard shows through a colour with alpha, as in ColorExample.
            using (var backgroundBrush = new HatchBrush(HatchStyle.LargeCheckerBoard, Color.White, Color.LightGray))
            using (var brush = new SolidBrush(_color))
            {
                e.Graphics.FillRectangle(backgroundBrush, rectangle);
                e.Graphics.FillRectangle(brush, rectangle);
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // Only one picker at a time.
            if (_dropDown != null)
                return;

            var original = _color;
            var picker = new ColorPicker { Color = _color };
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
                if (picker.Color != _color)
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
