/*
 * Carries what a handler needs to paint one row's hierarchy area: the grid, row, expansion button
 * rectangle, visible hierarchy area, clip bounds, graphics and renderer. It also offers the
 * default painting. Parts and Render are settable, so a handler can narrow what PaintAll draws or
 * swap the renderer, and Handled lets it report that it painted. PaintAll draws the dotted
 * connector lines before the expansion button, each only when its PaintPart flag is set.
 */
using System;
using System.Drawing;

namespace Cysavan.Net.Ui {
    /// <summary>
    /// Provides data for <see cref="HierarchicalElementsPainting"/> event.
    /// </summary>
    public sealed class PaintHierarchyEventArgs : EventArgs {
        private readonly Grid grid;
        private readonly Row row;
        private readonly Rectangle expandIconBounds;
        private readonly Rectangle visibleHierarchicalBounds;
        private readonly Rectangle clipBounds;
        private readonly Graphics graphics;

        private PaintPart parts;
        private IRender render;
        private bool handled;

        internal PaintHierarchyEventArgs(Grid grid, Row row,
            Rectangle expandIconBounds, Rectangle visibleHierarchicalBounds, Rectangle clipBounds,
            PaintPart parts, Graphics graphics, IRender render) {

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
        /// Gets the grid.
        /// </summary>
        public Grid Grid {
            get {
                return grid;
            }
        }

        /// <summary>
        /// Gets the row.
        /// </summary>
        public Row Row {
            get {
                return row;
            }
        }

        /// <summary>
        /// Gets the expand icon bounds.
        /// </summary>
        public Rectangle ExpandIconBounds {
            get {
                return expandIconBounds;
            }
        }

        /// <summary>
        /// Gets the visible hierarchical area.
        /// </summary>
        public Rectangle VisibleHierarchicalBounds {
            get {
                return visibleHierarchicalBounds;
            }
        }

        /// <summary>
        /// Gets the clip bounds.
        /// </summary>
        public Rectangle ClipBounds {
            get {
                return clipBounds;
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
        /// Gets or sets the parts.
        /// </summary>
        public PaintPart Parts {
            get {
                return parts;
            }
            set {
                parts = value;
            }
        }

        /// <summary>
        /// Gets or sets the render.
        /// </summary>
        public IRender Render {
            get {
                return render;
            }
            set {
                render = value;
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
        /// Paints all parts of hierarchy.
        /// </summary>
        public void PaintAll() {
            // Lines come first so the expansion button is drawn over the line ends.
            if ((parts & PaintPart.HierarchicalLines) != 0) {
                PaintHierarchicalLines();
            }

            if ((parts & PaintPart.ExpansionButton) != 0) {
                PaintExpansionButton();
            }
        }

        /// <summary>
        /// Paints hierarchical links.
        /// </summary>
        public void PaintHierarchicalLines() {
            // A null row draws nothing. The pen color is read from grid.Hierarchy, so grid must be
            // non-null.
            if (row != null) {
                var nextRow = row.NextVisible;
                var prevRow = row.PrevVisible;

                using (var hierarchicalPen = new Pen(grid.Hierarchy.HierarchicalLinesColor)) {
                    hierarchicalPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;

                    // The line joins the bottom of the previous visible row. With no previous row,
                    // the very first row (visible index 0) starts at half its height so the line
                    // begins at its middle. A first row further down, with no previous visible
                    // row, starts at the top of the visible area.
                    var top = prevRow == null 
                        ? visibleHierarchicalBounds.Top + (row.VisibleIndex == 0 ? row.Bounds.Height / 2 : 0)
                        : prevRow.Bounds.Bottom;

                    // Clamping keeps a line that would start above the visible hierarchy area from
                    // being drawn there.
                    top = Math.Max(top, visibleHierarchicalBounds.Top);
                    // Odd values are rounded up to even, so 37 becomes 38. The horizontal branch
                    // below does the same.
                    top += top % 2;

                    // The last visible row stops at the button's vertical center, so the line ends
                    // in an L-shaped branch. A next row with empty bounds lets the line run to the
                    // bottom of the visible area. Otherwise the line ends at the next row's top.
                    var bottom = nextRow == null
                        ? expandIconBounds.Top + expandIconBounds.Height / 2
                        : nextRow.Bounds.IsEmpty
                            ? visibleHierarchicalBounds.Bottom
                            : nextRow.Bounds.Top;

                    // The vertical line runs through the horizontal center of the button
                    // rectangle.
                    var middle = expandIconBounds.X + expandIconBounds.Width / 2;

                    graphics.DrawLine(hierarchicalPen, new Point(middle, top), new Point(middle, bottom));

                    // The horizontal branch, from the button's center to its right edge, is drawn
                    // only when the button rectangle has area.
                    if (expandIconBounds.Width > 0 && expandIconBounds.Height > 0) {
                        var hMiddle = expandIconBounds.Y + expandIconBounds.Height / 2;
                        hMiddle += hMiddle % 2;

                        var vMiddle = expandIconBounds.X + expandIconBounds.Width / 2;

                        graphics.DrawLine(hierarchicalPen, new Point(vMiddle, hMiddle),
                            new Point(expandIconBounds.Right, hMiddle));
                    }
                }
            }
        }

        /// <summary>
        /// Paints expansion button.
        /// </summary>
        public void PaintExpansionButton() {
            // Passes true for a collapsed row and false for an expanded one.
            if (row != null) {
                render.DrawExpansionButton(!row.Expanded, expandIconBounds, graphics);
            }
        }
    }
}
