/*
 * Abstract horizontal slider that maps a double Value within MinValue..MaxValue to an x position
 * on a bar area and draws a black triangular pointer below it. OnPaint lets the derived class draw
 * the bar through OnPaintTrackbar first, then draws the pointer on top. Left-button presses and
 * drags turn the mouse x back into a value through SetNewValue and the Value setter, which clamps
 * it and raises ValueChanged.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Cysavan.Net.Design.Ui;

#pragma warning disable 1591

namespace Cysavan.Net.Design.Ui {
    [System.ComponentModel.ToolboxItem(false)]
    internal abstract partial class BaseTrackBar : Control {

        /// <summary>
        /// Half the pointer width is reserved on each side of the bar, and its full height is
        /// reserved below it.
        /// </summary>
        private readonly Size _pointerSize = new Size(8, 8);
        private double _value;
        private double _maxValue = 1;
        private double _minValue;

        /// <summary>
        /// Non-null from a left-button press until release; mouse moves change the value only while
        /// it is set.
        /// </summary>
        private Point? _trackPosition;

        protected BaseTrackBar() {
            InitializeComponent();
            SetStyle(
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer,
                true
            );
        }

        public double Value {
            get { return _value; }
            set {
                double newValue = value;
                newValue = Math.Max(_minValue, newValue);
                newValue = Math.Min(_maxValue, newValue);
                // Changes of 0.0001 or less after clamping are ignored, with no repaint or event.
                // Otherwise the old and new pointer areas are both invalidated so each gets
                // redrawn.
                if (Math.Abs(_value - newValue) > 0.0001) {
                    Invalidate(PointerRectangle);
                    _value = newValue;
                    Invalidate(PointerRectangle);
                    OnValueChanged();
                }
            }
        }

        public double MinValue {
            get { return _minValue; }
            set {
                // Keeps MinValue no larger than MaxValue and lifts the current value into range,
                // without raising ValueChanged.
                Invalidate(PointerRectangle);
                _minValue = value;
                _minValue = Math.Min(_minValue, _maxValue);
                _value = Math.Max(_minValue, _value);
                Invalidate(PointerRectangle);
            }
        }

        public double MaxValue {
            get { return _maxValue; }
            set {
                // Keeps MaxValue no smaller than MinValue and lowers the current value into range,
                // without raising ValueChanged.
                Invalidate(PointerRectangle);
                _maxValue = value;
                _maxValue = Math.Max(_minValue, _maxValue);
                _value = Math.Min(_maxValue, _value);
                Invalidate(PointerRectangle);
            }
        }

        /// <summary>
        /// Example: a 100x20 client area gives a bar at x 4, width 92, height 12, leaving 8 pixels
        /// below it for the pointer.
        /// </summary>
        protected Rectangle BarRectangle {
            get {
                Rectangle rectangle = ClientRectangle;
                rectangle.Inflate(-_pointerSize.Width / 2, 0);
                rectangle.Height = rectangle.Height - _pointerSize.Height;
                rectangle.Height = Math.Max(0, rectangle.Height);
                return rectangle;
            }
        }

        private Rectangle PointerRectangle {
            get {
                Rectangle bar = BarRectangle;
                double range = _maxValue - _minValue;
                // A zero range keeps the pointer at the bar's left end. Example: bar x 4, width
                // 92, value 0.5 in 0..1 gives offset 46 and a pointer spanning x 46 to 54, centred
                // on 50.
                var pointerOffset = range > 0 ? (int) ((_value - _minValue)/range*bar.Width) : 0;
                var pointer = new Rectangle(
                    bar.X - _pointerSize.Width/2 + pointerOffset,
                    bar.Bottom,
                    _pointerSize.Width,
                    ClientRectangle.Height - bar.Height
                );
                return pointer;
            }
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);

            OnPaintTrackbar(e);

            OnDrawPointer(e.Graphics);
        }

        protected virtual void OnDrawPointer(Graphics graphics) {
            Rectangle pointer = PointerRectangle;
            var points = new[]{
                new Point(pointer.X + pointer.Width/2,pointer.Y),
                new Point(pointer.Right,pointer.Bottom),
                new Point(pointer.Left,pointer.Bottom)
            };
            // The previous smoothing mode is restored so later drawing on the same Graphics is
            // unaffected.
            SmoothingMode oldSmoothingMode = graphics.SmoothingMode;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            graphics.FillPolygon(Brushes.Black, points);
            graphics.SmoothingMode = oldSmoothingMode;
        }

        protected abstract void OnPaintTrackbar(PaintEventArgs e);

        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);
            Focus();
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left) {
                _trackPosition = e.Location;
                SetNewValue(e.Location);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e) {
            base.OnMouseUp(e);
            _trackPosition = null;
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);
            if (_trackPosition!=null && (e.Button & MouseButtons.Left)==MouseButtons.Left) {
                SetNewValue(e.Location);
            }
        }

        private void SetNewValue(Point location) {
            Rectangle bar = BarRectangle;
            // Only the right edge is clamped here; points left of the bar give a negative fraction
            // that Math.Max lifts to MinValue. Example: a click at x 50 on a bar at x 4, width 92
            // gives 0.5, so a range of 0..10 yields 5.
            int locationX = Math.Min(bar.Right,location.X);
            double k = (locationX - bar.Left)/(double) bar.Width;
            k = k*(_maxValue - _minValue) + _minValue;
            k = Math.Max(_minValue, k);
            k = Math.Min(_maxValue, k);
            Value = k ;
        }

        public event EventHandler<EventArgs> ValueChanged;

        protected virtual void OnValueChanged() {
            if (ValueChanged!=null) ValueChanged(this, EventArgs.Empty);
        }
    }
}
