/*
 * Draws a flat button with a thick diagonal cross over the normal button face, gray when disabled
 * and an orange gradient when enabled.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Design;

namespace Cysavan.Net.Design.Ui
{
    [ToolboxItem(false)]
    internal class ButtonRemove : Button
    {
        private IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }

        public ButtonRemove()
        {
            InitializeComponent();
            FlatStyle = FlatStyle.Flat;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Rectangle rc = ClientRectangle;
            // Inflating by -7 and then trimming a pixel insets the cross. A 30x30 client area
            // gives a 15x15 rectangle at (7,7), so the strokes run from (7,7) to (22,22) and from
            // (22,7) to (7,22).
            rc.Inflate(-7, -7);
            rc.Width -= 1;
            rc.Height -= 1;

            // The gradient spans the whole client area, not the inset rectangle, so the strokes
            // show only the middle of the color run.
            using (Brush brush = (false == Enabled ? new SolidBrush(Color.Gray) :
                (Brush)new LinearGradientBrush(ClientRectangle,
                Color.FromArgb(252, 225, 75),
                Color.FromArgb(233, 117, 1),
                LinearGradientMode.ForwardDiagonal)))
            {
                using (Pen pen = new Pen(brush, 4.0F))
                {
                    // Round caps at both ends keep the four-pixel strokes from ending in square
                    // corners at the rectangle's edges.
                    pen.EndCap = LineCap.Round;
                    pen.StartCap = LineCap.Round;

                    SmoothingMode smooth = e.Graphics.SmoothingMode;
                    e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    e.Graphics.DrawLine(pen, rc.Left, rc.Top, rc.Right, rc.Bottom);
                    e.Graphics.DrawLine(pen, rc.Right, rc.Top, rc.Left, rc.Bottom);
                    // Restoring the saved mode keeps antialiasing from leaking into later painting
                    // on the same Graphics.
                    e.Graphics.SmoothingMode = smooth;
                }
            }
        }
    }
}
