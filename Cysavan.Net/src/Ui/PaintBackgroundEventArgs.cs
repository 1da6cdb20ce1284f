/*
 * Passes a grid's background paint context to handlers: the clip bounds, the Graphics object and
 * the renderer. A handler can set Handled, and can call PaintAll to run the grid's own background
 * painting with the original paint event arguments.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Cysavan.Net.Ui
{
    public sealed class PaintBackgroundEventArgs : EventArgs
    {
        private readonly Rectangle clipBounds;
        private readonly Graphics graphics;
        private readonly Grid grid;
        private readonly IRender render;
        /// <summary>
        /// Starts false, and a handler sets it to report that it painted the background itself.
        /// </summary>
        private bool handled;
        private readonly PaintEventArgs originalEvents;

        internal PaintBackgroundEventArgs(Rectangle clipBounds, Grid grid, Graphics graphics, IRender render, PaintEventArgs originalEvents)
        {
            this.clipBounds = clipBounds;
            this.grid = grid;
            this.graphics = graphics;
            this.render = render;
            this.originalEvents = originalEvents;
        }

        public Rectangle ClipBounds
        {
            get { return clipBounds; }
        }

        public Grid Grid
        {
            get { return grid; }
        }

        public Graphics Graphics
        {
            get { return graphics; }
        }

        public IRender Render
        {
            get { return render; }
        }

        public Boolean Handled
        {
            get { return handled; }
            set { handled = value; }
        }

        /// <summary>
        /// The original PaintEventArgs are passed through to the grid, not this object, so the grid
        /// paints exactly as it would without a handler.
        /// </summary>
        public void PaintAll()
        {
            grid.DoPaintBackground(originalEvents);
        }
    }
}
