/*
 * Carries one row's paint data to a handler and supplies default painting for cells, row selector,
 * hierarchy background, selection frame and focus border. A handler may change Font, Render or
 * Parts before calling PaintAll, and sets Handled to report that it painted. PaintAll draws the
 * cells first and then overlays the other parts, each gated by its PaintPart flag, so later parts
 * draw over earlier ones. RowSelectorBounds and HierarchyBounds are read from the row on every
 * access, so they require a non-null row.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Cysavan.Net.Internal;

namespace Cysavan.Net.Ui {
    /// <summary>
    /// Provides data for <see cref="RowPainting"/> event.
    /// </summary>
    public sealed class PaintRowEventArgs : EventArgs {
        private Font font;
        /// <summary>
        /// Kept with its ProxyAppearance type inside the assembly; the public Appearance property
        /// exposes it as Appearance.
        /// </summary>
        internal readonly ProxyAppearance appearance;

        private readonly Rectangle bounds;
        private readonly Rectangle clipBounds;
        private readonly Graphics graphics;
        private readonly Grid grid;
        private readonly Row row;
        private readonly Rectangle spaceAfterLastColumn;
        
        private bool handled;
        private PaintPart parts;
        private IRender render;

        internal PaintRowEventArgs(Grid grid, Row row, Font font, ProxyAppearance appearance, Rectangle bounds, 
            Rectangle spaceAfterLastColumn, Rectangle clipBounds, Graphics graphics,
            IRender render, PaintPart parts) {

            this.grid = grid;
            this.row = row;
            this.font = font;
            this.appearance = appearance;
            this.bounds = bounds;
            this.spaceAfterLastColumn = spaceAfterLastColumn;
            this.clipBounds = clipBounds;
            this.graphics = graphics;
            this.render = render;
            this.parts = parts;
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
        /// Gets the row selector bounds.
        /// </summary>
        public Rectangle RowSelectorBounds {
            // Read live from the row, so this throws for a null row.
            get {
                return row.RowSelectorBounds;
            }
        }

        /// <summary>
        /// Gets the hierarchical indent bounds.
        /// </summary>
        public Rectangle HierarchyBounds {
            get {
                return row.HierarchicalIndent;
            }
        }

        /// <summary>
        /// Gets the appearance.
        /// </summary>
        public Appearance Appearance {
            get {
                return appearance;
            }
        }

        /// <summary>
        /// Gets the bounds.
        /// </summary>
        public Rectangle Bounds {
            get {
                return bounds;
            }
        }

        /// <summary>
        /// Gets the space after last column.
        /// </summary>
        public Rectangle SpaceAfterLastColumn {
            get {
                return spaceAfterLastColumn;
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
        /// Gets or sets the font.
        /// </summary>
        public Font Font {
            get {
                return font;
            }
            set {
                font = value;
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
        /// Paints all parts of grid row.
        /// </summary>
        public void PaintAll() {
            PaintCells();

            if ((parts & PaintPart.RowSelector) != 0) {
                PaintRowSelectorBackground();

                // Selector images are drawn only when the row selector part is enabled as well.
                if ((parts & PaintPart.RowSelectorImages) != 0) {
                    PaintRowSelectorImages();
                }
            }

            if ((parts & PaintPart.HierarchicalLinesBackground) != 0) {
                PaintHierarchyBackground();
            }

            if ((parts & PaintPart.Selection) != 0) {
                PaintSelection();
            }

            if ((parts & PaintPart.Focus) != 0) { // Paints focus just here because cells could overwrite focus color
                PaintFocus();
            }
        }

        /// <summary>
        /// Paints cells.
        /// </summary>
        public void PaintCells() {
            // Delegates to the grid's implementation, passing these arguments as the source of the
            // row's paint data.
            grid.impl.PaintCells(this);
        }

        /// <summary>
        /// Paints row selector background.
        /// </summary>
        public void PaintRowSelectorBackground() {
            var bounds = RowSelectorBounds;
            var rowSelectorBounds = bounds;
            rowSelectorBounds.IntersectsWith(clipBounds);

            // Nothing is drawn for a selector rectangle with zero width or height. Otherwise the
            // caption uses the row selector's appearance in the Normal state with borders on every
            // side.
            if (rowSelectorBounds.Width > 0 && rowSelectorBounds.Height > 0) {
                render.DrawCaption(grid.RowSelector.Appearance, ElementState.Normal, bounds, BorderSide.All, graphics);
            }
        }

        /// <summary>
        /// Paints row selector images.
        /// </summary>
        public void PaintRowSelectorImages() {
            var bounds = RowSelectorBounds;
            var rowSelectorBounds = bounds;
            rowSelectorBounds.IntersectsWith(clipBounds);

            if (rowSelectorBounds.Width > 0 && rowSelectorBounds.Height > 0) {
                Image image = null;
                // The combined test must come first. A focused add-data row gets the red triangle,
                // any other focused row the blue one, an unfocused add-data row the add icon, and
                // all other rows no image.
                if (row.Focused && row.node.IsAddDataRow) {
                    image = Resources.bullet_triangle_red;
                } else if (row.Focused) {
                    image = Resources.bullet_triangle_blue;
                } else if (row.node.IsAddDataRow) {
                    image = Resources.icon_add;
                }

                if (image != null) {
                    // NotSet with MiddleCenter draws the image at its natural size, centered in
                    // the selector.
                    var settings = new ImageSettings {
                        Stretch = ImageStretch.NotSet,
                        Alignment = ContentAlignment.MiddleCenter
                    };

                    render.DrawImage(image, settings, bounds, graphics);
                }
            } 
        }

        /// <summary>
        /// Paints hierarchy background.
        /// </summary>
        public void PaintHierarchyBackground() {
            var hierarchyBounds = HierarchyBounds;
            // The intersection is done in place, so only the part inside the clip bounds is
            // filled.
            hierarchyBounds.Intersect(clipBounds);

            if (hierarchyBounds.Height > 0 && hierarchyBounds.Width > 0) {
                // The fill color already includes the focus and selection tints, through
                // FinalHierarchyBackgroundColor.
                render.Fill(FinalHierarchyBackgroundColor, hierarchyBounds, graphics);
            }
        }

        /// <summary>
        /// Paints focus.
        /// </summary>
        public void PaintFocus() {
            // The border is drawn only in row focus mode, for the focused row, and only when the
            // row bounds have area.
            if (row != null && // Just to be sure
                Equals(FocusMode.Row, grid.FocusSettings.Mode) && row.Focused) {
                if (bounds.Width > 0 && bounds.Height > 0) {
                    // The border starts right of the row selector and runs to the grid's full
                    // client width, covering the hierarchy indent and every cell.
                    var x = grid.RowSelector.Visible ? grid.RowSelector.Width : 0;
                    var rowSelector = new Rectangle(x, bounds.Top, // Begin of row selector
                        grid.ClientRectangle.Width - x, bounds.Height); // Right to the end of grid

                    // Alpha is forced to 255 so the border is opaque, while
                    // FinalHierarchyBackgroundColor blends the same color using its own alpha.
                    ControlPaint.DrawBorder(graphics, rowSelector, 
                        Color.FromArgb(255, grid.FocusSettings.Color), ButtonBorderStyle.Dotted);
                }
            }
        }

        /// <summary>
        /// Paints selection.
        /// </summary>
        public void PaintSelection() {
            if (row != null && row.Selected) {
                if (row.Selected) {
                    // The left and right frame is widened leftward to the selector's edge. For
                    // example, selector width 20 and row bounds X 50, width 300 give X 20, width
                    // 330.
                    var x = grid.RowSelector.Visible ? grid.RowSelector.Width : 0;            
                    var rowSelector = bounds;

                    rowSelector.Width += Math.Max(0, bounds.X - x);
                    rowSelector.X = x;

                    render.DrawFrame(Color.FromArgb(255, grid.Selection.Color), rowSelector,
                        ButtonBorderStyle.Solid, BorderSide.Left | BorderSide.Right, graphics);
                }

                // Top and bottom edges are drawn only where the neighbouring visible row is not
                // selected, so consecutive selected rows form one block. A null neighbour counts
                // as unselected.
                var prev = grid.Rows[row.VisibleIndex - 1];
                var top = prev == null || !prev.Selected;

                var next = grid.Rows[row.VisibleIndex + 1];
                var bottom = next == null || !next.Selected;

                var borders = (BorderSide)
                    ((top ? BorderSide.Top : 0) | (bottom ? BorderSide.Bottom : 0));

                // This strip spans from the selector's edge to where the row bounds begin; with
                // the numbers above, X 20 and width 30.
                var hierarchyBounds = bounds;
                hierarchyBounds.X = grid.RowSelector.Visible ? grid.RowSelector.Width : 0;
                hierarchyBounds.Width = bounds.X - hierarchyBounds.X;

                render.DrawFrame(Color.FromArgb(255, grid.Selection.Color), hierarchyBounds,
                    ButtonBorderStyle.Solid, borders, graphics);
            }
        }

        /// <summary>
        /// Gets the color of the final hierarchy background.
        /// </summary>
        public Color FinalHierarchyBackgroundColor {
            // Starts from the grid's back color. The focus color is blended in for a focused row
            // in row focus mode, then the selection color for a selected row, each only if its
            // part flag is set. For example, a white background under a selection color with R 0
            // and A 64 gives R (0 + 191 * 255) / 255 = 191. When both apply, the selection tint
            // lies over the focus tint.
            get {
                var result = grid.BackColor;

                if (row != null) {
                    if ((parts & PaintPart.Focus) != 0 && row.Focused &&
                        Equals(FocusMode.Row, grid.FocusSettings.Mode)) {
                        result = PaintHelper.AlphaBlend(result, grid.FocusSettings.Color);
                    }

                    if ((parts & PaintPart.Selection) != 0 && row.Selected) {
                        result = PaintHelper.AlphaBlend(result, grid.Selection.Color);
                    }
                }

                return result;
            }
        }
    }
}
