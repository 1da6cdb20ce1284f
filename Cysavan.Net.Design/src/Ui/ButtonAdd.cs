/*
 * A flat-style button that paints a plus sign over its normal look. It draws two round-capped
 * 4-pixel strokes, a horizontal and a vertical one, through the centre of an inset area. The
 * strokes use a diagonal yellow-to-orange gradient, or solid gray when the button is disabled.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Cysavan.Net.Design.Ui
{
    [ToolboxItem(false)]
    class ButtonAdd : Button
    {
        private IContainer components;

        public ButtonAdd()
        {
            InitializeComponent();
            FlatStyle = FlatStyle.Flat;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The area is inset 6 px on each side, then shrunk by 1 so Right and Bottom fall on
            // the last pixel inside. For a 30x30 client this gives 6,6 sized 17x17: the strokes
            // run from 6 to 23 and cross at 14.
            var rect = ClientRectangle; rect.Inflate(-6, -6); rect.Width -= 1; rect.Height -= 1;
            // The gradient spans the whole ClientRectangle rather than the inset area, so the
            // strokes show only its middle part.
            using(Brush br = !Enabled ?
                (Brush)new SolidBrush(Color.Gray) :
                (Brush)new LinearGradientBrush(ClientRectangle, Color.FromArgb(252,225,75), Color.FromArgb(233,117,1), LinearGradientMode.ForwardDiagonal))
            using (Pen p = new Pen(br, 4))
            {
                p.EndCap = LineCap.Round;
                p.StartCap = LineCap.Round;

                // The caller's smoothing mode is saved and put back below, so later painting on
                // this Graphics is not left antialiased.
                var sm = e.Graphics.SmoothingMode;
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

                e.Graphics.DrawLine(p, rect.Left, rect.Top + rect.Height / 2, rect.Right, rect.Top + rect.Height / 2);
                e.Graphics.DrawLine(p, rect.Left + rect.Width / 2, rect.Top, rect.Left + rect.Width / 2, rect.Bottom);
                e.Graphics.SmoothingMode = sm;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
