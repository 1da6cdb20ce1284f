/*
 * Swatch control that fills its whole client area with a checkerboard and then paints the chosen
 * Color over it, so any transparency in the color lets the checkerboard show through.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Cysavan.Net.Design.Ui;

#pragma warning disable 1591

namespace Cysavan.Net.Design.Ui {
    [System.ComponentModel.ToolboxItem(false)]
    internal partial class ColorExample : UserControl {
        private Color _color;
        public ColorExample() {
            InitializeComponent();
            SetStyle(
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer,
                true
            );
        }

        public Color Color {
            get { return _color; }
            set {
                // Setting the color repaints the whole control; no event is raised.
                _color = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e) {
            Rectangle rectangle = ClientRectangle;
            using (var backgroundBrush = new HatchBrush(HatchStyle.LargeCheckerBoard, Color.White, Color.LightGray))
            using (var brush = new SolidBrush(_color)) {
                // The checkerboard must be filled first for a translucent color to blend over it.
                e.Graphics.FillRectangle(backgroundBrush, rectangle);
                e.Graphics.FillRectangle(brush, rectangle);
            }
        }
    }
}
