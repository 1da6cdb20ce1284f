using System;
using System.Drawing;
using System.Windows.Forms;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Provides data for the <see cref="Grid.PaintBackground"/> event.
    /// </summary>
    public sealed class PaintBackgroundEventArgs : EventArgs
    {
        private readonly Rectangle clipBounds;
        private readonly Graphics graphics;
        private readonly Grid grid;
        private readonly IRender render;
        /// <summary>
        /// The default is false, so default drawing runs unless a handler sets Handled.
        /// </summary>
        private bool handled;
        private readonly PaintEventArgs originalEvents;

        /// <summary>
        /// Constructs new instance of the event data.
        /// </summary>
        internal PaintBackgroundEventArgs(Rectangle clipBounds, Grid grid, Graphics graphics, IRender render, PaintEventArgs originalEvents)
        {
            this.clipBounds = clipBounds;
            this.grid = grid;
            this.graphics = graphics;
            this.render = render;
            this.originalEvents = originalEvents;
        }

        /// <summary>
        /// Gets the rectangle in which to paint.
        /// </summary>
        public Rectangle ClipBounds
        {
            get { return clipBounds; }
        }

        /// <summary>
        /// Gets origin of the event.
        /// </summary>
        public Grid Grid
        {
            get { return grid; }
        }

        /// <summary>
        /// Gets graphics context in which to paint.
        /// </summary>
        public Graphics Graphics
        {
            get { return graphics; }
        }

        /// <summary>
        /// Gets render that will produce the content to paint.
        /// </summary>
        public IRender Render
        {
            get { return render; }
        }

        /// <summary>
        /// Gets or sets either event was handled or not.
        /// </summary>
        /// <remarks>
        /// Set this property to true to stop any default drawing.
        /// </remarks>
        public bool Handled
        {
            get { return handled; }
            set { handled = value; }
        }

        /// <summary>
        /// Allow to paint all the elements without of clip restrictions.
        /// </summary>
        public void PaintAll()
        {
            // The original paint event is passed on, not ClipBounds, which is why drawing here is
            // not limited to the clip rectangle.
            grid.DoPaintBackground(originalEvents);
        }
    }
}
