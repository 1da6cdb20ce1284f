/*
 * Saturation/value picker whose area shows a horizontal gradient from white to HsvColor.ToRgb of
 * hue H at 1, 1, overlaid by a vertical gradient from transparent to black, with a ring cursor at
 * (S × width, V × height). Pressing or dragging with the left button maps the mouse point to S and
 * V, clamped to 0..1, then raises ColorChanged once per update. Setting H repaints everything and
 * also raises ColorChanged.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Cysavan.Net.Design.Ui;

#pragma warning disable 1591

namespace Cysavan.Net.Design.Ui {
    [System.ComponentModel.ToolboxItem(false)]
    internal partial class Palette : UserControl {

        private static readonly Size CursorSize = new Size(9, 9);

        private double _h;
        private double _s;
        /// <summary>
        /// Non-null only between a left-button press and its release; drags update S and V only
        /// while it is set.
        /// </summary>
        private Point? _trackPosition;
        private double _v;

        public Palette() {
            InitializeComponent();
            SetStyle(
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer,
                true
            );
        }

        protected Point CursorPosition {
            get {
                return new Point(
                    (int) (_s*ClientRectangle.Width),
                    (int) (_v*ClientRectangle.Height)
                );
            }
        }

        /// <summary>
        /// Example: S 0.5 on a 288-pixel width puts the cursor centre at x 144, giving a 9-pixel
        /// box from x 139 to 147.
        /// </summary>
        protected Rectangle CursorRectangle {
            get {
                Point cursorPosition = CursorPosition;
                return new Rectangle(
                    cursorPosition.X - CursorSize.Width/2 - 1,
                    cursorPosition.Y - CursorSize.Height/2 - 1,
                    CursorSize.Width,
                    CursorSize.Height
                );
            }
        }

        public double H {
            get { return _h; }
            set {
                _h = value;
                Invalidate();
                OnColorChanged();
            }
        }

        public double S {
            get { return _s; }
            set {
                // The old and new cursor boxes, grown by 2 pixels to cover the 2-pixel pen, are
                // invalidated so only the cursor area repaints; this setter raises no event.
                Rectangle rectangle = CursorRectangle;
                rectangle.Inflate(2, 2);
                Invalidate(rectangle);

                _s = value;
                _s = Math.Max(0, _s);
                _s = Math.Min(1, _s);

                rectangle = CursorRectangle;
                rectangle.Inflate(2, 2);
                Invalidate(rectangle);
            }
        }

        public double V {
            get { return _v; }
            set {
                // Same partial repaint as S; V grows downward, toward the black end of the
                // vertical gradient.
                Rectangle rectangle = CursorRectangle;
                rectangle.Inflate(2, 2);
                Invalidate(rectangle);

                _v = value;
                _v = Math.Max(0, _v);
                _v = Math.Min(1, _v);

                rectangle = CursorRectangle;
                rectangle.Inflate(2, 2);
                Invalidate(rectangle);
            }
        }

        protected override void OnPaint(PaintEventArgs e) {
            Rectangle rectangle = ClientRectangle;
            Color baseColor = HsvColor.ToRgb(_h, 1, 1);
            using (var brushH = new LinearGradientBrush(rectangle, Color.White, baseColor, LinearGradientMode.Horizontal))
            using (var brushV = new LinearGradientBrush(rectangle, Color.Transparent, Color.Black, LinearGradientMode.Vertical)) {
                e.Graphics.FillRectangle(brushH, rectangle);
                e.Graphics.FillRectangle(brushV, rectangle);
            }
            OnPaintCursor(e);
        }

        protected virtual void OnPaintCursor(PaintEventArgs e) {
            // The cursor uses the hue 180 degrees away from H; for example, H 250 gives 430,
            // wrapped to 70.
            double targetHue = _h + 180;
            if (targetHue > 360) targetHue -= 360;

            using (var cursorPen = new Pen(HsvColor.ToRgb(targetHue, 0.7, 0.7), 2)) {
                SmoothingMode oldSmoothingMode = e.Graphics.SmoothingMode;
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                e.Graphics.DrawEllipse(cursorPen, CursorRectangle);
                e.Graphics.SmoothingMode = oldSmoothingMode;
            }
        }
        public event EventHandler<EventArgs> ColorChanged;

        protected override void OnMouseUp(MouseEventArgs e) {
            base.OnMouseUp(e);
            _trackPosition = null;
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);
            if (_trackPosition!=null && (e.Button & MouseButtons.Left)==MouseButtons.Left) {
                SetNewValue(e.Location);
            }
            // The cross cursor is set on every move, whether or not a button is pressed.
            Cursor = Cursors.Cross;
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);
            Focus();
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left) {
                _trackPosition = e.Location;
                SetNewValue(e.Location);
            }
        }

        private void SetNewValue(Point location) {
            // Points dragged outside the control give values below 0 or above 1, which the S and V
            // setters clamp. ColorChanged is raised once, after both are set.
            S = location.X/(double) ClientRectangle.Width;
            V = location.Y/(double) ClientRectangle.Height;
            OnColorChanged();
        }

        protected virtual void OnColorChanged() {
            if (ColorChanged!=null) ColorChanged(this,EventArgs.Empty);
        }
    }
}
