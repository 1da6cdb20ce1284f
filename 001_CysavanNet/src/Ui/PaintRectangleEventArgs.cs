using System;
using System.Drawing;

namespace Cysavan.Net.Ui {
    /// <summary>
    /// Provides data for <see cref="RectanglePainting"/> event.
    /// </summary>
    public sealed class PaintRectangleEventArgs : EventArgs {
        private readonly Grid grid;
        private readonly Rectangle clipRectangle;
        private readonly Graphics graphics;

        private bool handled;

        /// <summary>
        /// Initializes a new instance of the <see cref="PaintRectangleEventArgs" /> class.
        /// </summary>
        /// <param name="grid">The grid.</param>
        /// <param name="clipRectangle">The clip rectangle.</param>
        /// <param name="graphics">The graphics.</param>
        public PaintRectangleEventArgs(Grid grid, Rectangle clipRectangle, Graphics graphics) {
            this.grid = grid;
            this.clipRectangle = clipRectangle;
            this.graphics = graphics;
        }

        /// <summary>
        /// Gets the grid.
        /// </summary>
        public Grid Grid {
            get {
                return grid;
            }
        }

        /// <summary>
        /// Gets the clip rectangle.
        /// </summary>
        public Rectangle ClipRectangle {
            get {
                return clipRectangle;
            }
        }

        /// <summary>
        /// Gets the graphics.
        /// </summary>
        public Graphics Graphics {
            get {
                return graphics;
            }
        }

        /// <summary>
        /// Gets or sets <c>true</c> if the event is handled; otherwise, <c>false</c>.
        /// </summary>
        public bool Handled {
            get {
                return handled;
            }
            set {
                handled = value;
            }
        }

        /// <summary>
        /// Paints all parts of grid.
        /// </summary>
        public void PaintAll() {
            grid.impl.PaintBounds(clipRectangle, graphics);
        }
    }
}
