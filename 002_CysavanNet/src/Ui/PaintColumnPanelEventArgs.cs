/*
 * Carries what a handler needs to paint a column header panel. That covers the grid, header,
 * parent row, appearance, clip rectangle and Graphics, plus three areas: the space before the
 * first column, the column area, and the space after the last. A handler may swap Render, narrow
 * Parts, and set Handled. It can also paint through PaintAll or the single Paint methods, which
 * draw with the current renderer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Internal;

namespace Cysavan.Net.Ui {
    public sealed class PaintColumnPanelEventArgs : EventArgs {
        private readonly Grid grid;
        private readonly Header header;
        private readonly Row parentRow;
        private readonly Appearance appearance;
        private readonly Rectangle bounds;
        private readonly Rectangle spaceBeforeFirstColumn;
        private readonly Rectangle spaceAfterLastColumn;
        private readonly Rectangle clipBounds;
        private readonly Graphics graphics;
        /// <summary>
        /// Not readonly, because the Render setter can replace the renderer.
        /// </summary>
        private IRender render;
        private PaintPart parts;
        private bool handled;

        internal PaintColumnPanelEventArgs(Grid grid, Header header, Row parentRow, Appearance appearance, Rectangle spaceBeforeFirstColumn, Rectangle bounds, Rectangle spaceAfterLastColumn, Rectangle clipBounds, Graphics graphics, IRender render, PaintPart parts) {
            this.grid = grid;
            this.header = header;
            this.parentRow = parentRow;
            this.appearance = appearance;
            this.spaceBeforeFirstColumn = spaceBeforeFirstColumn;
            this.bounds = bounds;
            this.spaceAfterLastColumn = spaceAfterLastColumn;
            this.clipBounds = clipBounds;
            this.graphics = graphics;
            this.render = render;
            this.parts = parts;
        }

        public Grid Grid { get { return grid; } }
        public Header Header { get { return header; } }
        public Row ParentRow { get { return parentRow; } }
        public Appearance Appearance { get { return appearance; } }
        public Rectangle Bounds { get { return bounds; } }
        public Rectangle SpaceAfterLastColumn { get { return spaceAfterLastColumn; } }
        public Rectangle ClipBounds { get { return clipBounds; } }
        public Graphics Graphics { get { return graphics; } }

        /// <summary>
        /// Setting null throws ArgumentNullException; every paint method calls through this
        /// renderer.
        /// </summary>
        public IRender Render {
            get { return render; }
            set {
                if (value == null) throw new ArgumentNullException("value");
                render = value;
            }
        }
        // Use this property to select which part(s) you want to paint.
        public PaintPart Parts { get { return parts; } set { parts = value; } }

        public bool Handled { get { return handled; } set { handled = value; } }

        /// <summary>
        /// Paints left to right, drawing the space before the first column, then the captions, then
        /// the space after the last column. Each part is drawn only when its flag is set in Parts.
        /// </summary>
        public void PaintAll() {
            if ((parts & PaintPart.SpaceBeforeFirstColumn) != 0) {
                PaintBeforeFirstColumn();
            }
            if ((parts & PaintPart.ColumnCaptions) != 0) {
                PaintColumnCaptions();
            }
            if ((parts & PaintPart.SpaceAfterLastColumn) != 0) {
                PaintSpaceAfterLastColumn();
            }
        }

        public void PaintBeforeFirstColumn() {
            // The leading space is drawn as a caption in the normal state with borders on all
            // sides.
            render.DrawCaption(appearance, ElementState.Normal, spaceBeforeFirstColumn, BorderSide.All, graphics);
        }

        public void PaintColumnCaptions() {
            // Caption drawing is handed to the grid's impl, which receives these event args.
            grid.impl.PaintColumnCaptions(this);
        }

        private void PaintSpaceAfterLastColumn() {
            // The trailing space gets no right border, unlike the leading space.
            render.DrawCaption(appearance, ElementState.Normal, spaceAfterLastColumn, BorderSide.Left | BorderSide.Top | BorderSide.Bottom, graphics);
        }
    }

}
