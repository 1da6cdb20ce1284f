using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Provides data for the <see cref="Grid.PaintHierarchy"/> event
    /// </summary>
    public sealed class PaintHierarchyEventArgs : EventArgs
    {
        private readonly Grid grid;
        private readonly Row row;
        private readonly Rectangle expandIconBounds;
        private readonly Rectangle visibleHierarchicalBounds;
        private readonly Rectangle clipBounds;
        private readonly Graphics graphics;
        private PaintPart parts;
        private IRender render;

        private bool handled;

        internal PaintHierarchyEventArgs(Grid grid, Row row, Rectangle expandIconBounds, Rectangle visibleHierarchicalBounds,
            Rectangle clipBounds, PaintPart parts, Graphics graphics, IRender render)
        {
            this.grid = grid;
            this.row = row;
            this.expandIconBounds = expandIconBounds;
            this.visibleHierarchicalBounds = visibleHierarchicalBounds;
            this.clipBounds = clipBounds;
            this.parts = parts;
            this.graphics = graphics;
            this.render = render;
        }

        /// <summary>
        /// Gets the grid which contains the hierarchy.
        /// </summary>
        public Grid Grid
        {
            get { return grid; }
        }

        /// <summary>
        /// Gets the row that paths hierarchy.
        /// </summary>
        public Row Row
        {
            get { return row; }
        }

        /// <summary>
        /// Gets the bounds of the expansion icon.
        /// </summary>
        public Rectangle ExpandIconBounds
        {
            get { return expandIconBounds; }
        }

        /// <summary>
        /// Gets hierarchical bounds visible at current scrolling position.
        /// </summary>
        public Rectangle VisibleHierarchicalBounds
        {
            get { return visibleHierarchicalBounds; }
        }

        /// <summary>
        /// Gets clip area of <see cref="Grid"/> drawing at the moment.
        /// </summary>
        public Rectangle ClipBounds
        {
            get { return clipBounds; }
        }

        /// <summary>
        /// Gets the System.Drawing.Graphics used to paint the item.
        /// </summary>
        public Graphics Graphics
        {
            get { return graphics; }
        }

        /// <summary>
        /// Gets which parts of the row needs to paint.
        /// </summary>
        public PaintPart Parts
        {
            get { return parts; }
            set { parts = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="IRender"/> associated with current operation.
        /// </summary>
        public IRender Render
        {
            get { return render; }
            set { render = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to prevent drawing the hierarchy by the System.Windows.Forms.Control and raise the drawing event.
        /// </summary>
        public bool Handled
        {
            get { return handled; }
            set { handled = value; }
        }

        /// <summary>
        /// Paints hierarchical lines and expand/collapse icon.
        /// </summary>
        public void PaintAll()
        {
            // Each part is painted only when its flag is set in Parts, so a handler can clear a
            // flag to skip that part and still call PaintAll for the rest.
            if (0 != (parts & PaintPart.HierarchicalLines))
                PaintHierarchicalLines();

            if (0 != (parts & PaintPart.ExpansionButton))
                PaintExpansionButton();
        }

        /// <summary>
        /// Paints hierarchical lines.
        /// </summary>
        public void PaintHierarchicalLines()
        {
            // A null row gives nothing to connect, so no lines are drawn.
            if (null == row) return;

            // Draw hierarchical lines.
            var next = row.NextVisible;
            var prev = row.PrevVisible;

            using (var pen = new Pen(grid.Hierarchy.HierarchicalLinesColor))
            {
                pen.DashStyle = DashStyle.Dot;

                // With no previous visible row the line starts at the top of the visible hierarchy
                // area, or at the row's vertical middle for the first visible row so it does not
                // reach above the first item; otherwise it starts at the previous row's bottom.
                int top = null == prev ? visibleHierarchicalBounds.Top + (row.VisibleIndex == 0 ? row.Bounds.Height / 2 : 0) : prev.Bounds.Bottom;
                // Keeps the start inside the visible area when the previous row is scrolled above
                // it.
                top = Math.Max(top, visibleHierarchicalBounds.Top);

                //Make it even
                top += top % 2;

                //Варианты когда нельзя строить линию соединиетельную:
                // 1) нет следующей строки, в этом построение расчитывается по текущей возможно очень высокой строке
                // 2) следующая строка скрыта (Height == 0)
                var bottom = null == next ? expandIconBounds.Top + expandIconBounds.Height / 2 : (next.Bounds.IsEmpty ? visibleHierarchicalBounds.Bottom : next.Bounds.Top);

                // The vertical line runs through the horizontal centre of the expansion icon, e.g.
                // X 20 and width 9 give 24.
                var center = expandIconBounds.X + expandIconBounds.Width / 2;

                graphics.DrawLine(pen, new Point(center, top), new Point(center, bottom));

                // Draw horizontal lines.
                if (expandIconBounds.Width > 0 && expandIconBounds.Height > 0)
                {
                    // Rounded up to an even value like the vertical start, so the dotted pattern
                    // lines up with it, e.g. 37 becomes 38.
                    int centerY = expandIconBounds.Y + expandIconBounds.Height / 2;
                    //Make it even
                    centerY += centerY % 2;
                    var x = expandIconBounds.X + expandIconBounds.Width / 2;
                    var isRtl = grid._impl.IsRightToLeft;
                    // The branch runs from the icon centre toward the content: to the icon's left
                    // edge in right-to-left layout, else to its right edge.
                    graphics.DrawLine(pen, new Point(x, centerY), new Point(isRtl ? expandIconBounds.Left : expandIconBounds.Right, centerY));
                }
            }
        }

        /// <summary>
        /// Paints expansion button.
        /// </summary>
        public void PaintExpansionButton()
        {
            // Without a row there is no expanded state to show.
            if (null == row) return;

            // The first argument is true when the row is collapsed, which selects the icon that
            // offers expansion.
            render.DrawExpansionButton(!row.Expanded, expandIconBounds, graphics);
        }
    }
}
