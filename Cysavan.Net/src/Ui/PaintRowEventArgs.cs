/*
 * Carries the state for painting one grid row and paints its parts on request. PaintAll first
 * hands cell painting to a delegate supplied by the grid, then draws the row selector background
 * and images, the hierarchy background, the horizontal line, the selection frame and the focus
 * border, in that order and each only when its PaintPart flag is set in Parts. Event handlers may
 * replace Font, Render and Parts, or set Handled. Colors come from the grid's own settings, but a
 * theme color is used when a setting still equals the Preferences default. In right-to-left layout
 * the row selector moves to the right edge of the client bounds.
 */
using System;
using System.Drawing;
using Cysavan.Net.Internal;
using System.Windows.Forms;
using Cysavan.Net.Theming;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Provides data for the <see cref="Grid.PaintRow"/> event
    /// </summary>
    public sealed class PaintRowEventArgs : EventArgs
    {
        private Font _font;
        /// <summary>
        /// Exposed publicly through Appearance as its base type; the field itself is internal so
        /// other grid code can reach the proxy directly.
        /// </summary>
        internal readonly ProxyAppearance _appearance;
        private readonly ProxyAppearance _rowSelectorAppearance;
        private readonly Rectangle _bounds;
        private readonly Rectangle _clipBounds;
        private readonly Rectangle _clientBounds;
        private readonly Graphics _graphics;
        private readonly Grid _grid;
        private readonly Row _row;
        private readonly Rectangle _spaceAfterLastColumn;

        private bool _handled;

        private PaintPart _parts;
        private IRender _render;
        /// <summary>
        /// Delegate supplied by the grid implementation; PaintCells only invokes it with this
        /// instance, so the cells are painted outside this class.
        /// </summary>
        private readonly Grid.Impl.PaintCellsHandler _paintHanler;

        internal PaintRowEventArgs(Grid grid, Row row, Font font, ProxyAppearance appearance, ProxyAppearance rowSelectorAppearance,
            Rectangle bounds, Rectangle spaceAfterLastColumn, Rectangle clipBounds, Rectangle clientBounds, Graphics graphics, IRender render,
            PaintPart parts, Grid.Impl.PaintCellsHandler paintHanler)
        {
            this._grid = grid;
            this._row = row;
            this._font = font;
            this._appearance = appearance;
            this._rowSelectorAppearance = rowSelectorAppearance;
            this._bounds = bounds;
            this._spaceAfterLastColumn = spaceAfterLastColumn;
            this._clipBounds = clipBounds;
            this._clientBounds = clientBounds;
            this._graphics = graphics;
            this._render = render;
            this._parts = parts;
            this._paintHanler = paintHanler;
        }

        /// <summary>
        /// Gets the grid containing the row.
        /// </summary>
        public Grid Grid
        {
            get { return this._grid; }
        }

        /// <summary>
        /// Gets the row to draw
        /// </summary>
        public Row Row
        {
            get { return this._row; }
        }

        /// <summary>
        /// Gets the row selector bounds of the row to draw
        /// </summary>
        public Rectangle RowSelectorBounds
        {
            // Takes the row's vertical extent from Bounds and places it at X = 0 with the row
            // selector width, or zero width when the selector is hidden. In right-to-left layout
            // it is moved to the right edge of the client bounds: with client right 500 and width
            // 20, X becomes 480. Returns Rectangle.Empty when there is no grid or Bounds is empty.
            get
            {
                var grid = _grid;
                if (null != grid)
                {
                    var result = Bounds;
                    if (!result.IsEmpty)
                    {
                        int w = grid.RowSelector.Visible ? grid.RowSelector.Width : 0;
                        result.X = 0;
                        result.Width = w;

                        if (_grid._impl.IsRightToLeft)
                            result.X = _clientBounds.Right - result.Width;

                        return result;
                    }
                }
                return Rectangle.Empty;
            }
        }

        /// <summary>
        /// Gets the bounds of the hierarchy directly associated with current row
        /// </summary>
        public Rectangle HierarchyBounds
        {
            get
            {
                return _row.HierarchicalIndent;
            }
        }

        /// <summary>
        /// Gets the appearance of the row to draw
        /// </summary>
        public Appearance Appearance
        {
            get { return this._appearance; }
        }

        /// <summary>
        /// Gets the row selector appearance of the row to draw
        /// </summary>
        public Appearance RowSelectorAppearance
        {
            get { return this._rowSelectorAppearance; }
        }

        /// <summary>
        /// Gets the virtual bounds of the row to draw
        /// </summary>
        public Rectangle Bounds
        {
            get { return this._bounds; }
        }

        /// <summary>
        /// Used for right-to-left placement, for the focus border width and for the hover test of
        /// the row selector.
        /// </summary>
        internal Rectangle ClientBounds
        {
            get { return _clientBounds; }
        }

        /// <summary>
        /// Gets the space that stays if cells are not occupy entire width of the row
        /// </summary>
        public Rectangle SpaceAfterLastColumn
        {
            get { return this._spaceAfterLastColumn; }
        }

        /// <summary>
        /// Gets the area of the row to paint
        /// </summary>
        public Rectangle ClipBounds
        {
            get { return this._clipBounds; }
        }

        /// <summary>
        /// Gets the System.Drawing.Graphics used to paint.
        /// </summary>
        public Graphics Graphics
        {
            get { return this._graphics; }
        }

        /// <summary>
        /// Gets or sets actual font of the drawing row
        /// </summary>
        public Font Font
        {
            get { return _font; }
            set { _font = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="IRender"/> associated with current operation.
        /// </summary>
        public IRender Render
        {
            get { return _render; }
            set { _render = value; }
        }

        /// <summary>
        /// Gets which parts of the row needs to paint
        /// </summary>
        public PaintPart Parts
        {
            get { return _parts; }
            set { _parts = value; }
        }

        /// <summary>
        /// Gets a value that determines if prevent to paint of the row by System.Windows.Forms.Control
        /// </summary>
        public bool Handled
        {
            get { return _handled; }
            set { _handled = value; }
        }

        /// <summary>
        /// Paints entire row
        /// </summary>
        public void PaintAll()
        {
            // Cells are painted first so that the later steps, such as the selection and focus
            // frames, are drawn over them. Row selector images are painted only when the
            // RowSelector flag is also set.
            PaintCells();

            if (0 != (this._parts & PaintPart.RowSelector))
            {
                PaintRowSelectorBackground();

                if (0 != (this._parts & PaintPart.RowSelectorImages))
                    PaintRowSelectorImages();
            }

            // Paint the background of the hierarchy.
            if (0 != (this._parts & PaintPart.HierarchicalLinesBackground))
                PaintHierarchyBackground();

            if (0 != (this._parts & PaintPart.HorizontalLines))
                PaintHorizontalLine();

            if (0 != (this._parts & PaintPart.Selection))
                PaintSelection();

            if (0 != (this._parts & PaintPart.Focus))
                PaintFocus();
        }

        /// <summary>
        /// Paints horizontal lines. Never call it explicitly.
        /// </summary>
        private void PaintHorizontalLine()
        {
            // The line covers only the strip between the row selector and the left edge of the row
            // bounds, limited to the clip area. Example: with selector width 20, Bounds.Left 60
            // and clip from 0 to 500, it runs from x 20 to x 59 on the row's last pixel line.
            // Nothing is drawn when the strip is empty.
            var left = Math.Max(RowSelectorBounds.Right, ClipBounds.Left);
            var right = Math.Min(Bounds.Left, ClipBounds.Right);
            if (left < right)
            {
                using (var pen = new Pen(_grid.Appearance.HorizontalLinesColor, 1))
                {
                    Graphics.DrawLine(pen, new Point(left, Bounds.Bottom - 1), new Point(right - 1, Bounds.Bottom - 1));
                }
            }
        }

        /// <summary>
        /// Paints cells of the row
        /// </summary>
        public void PaintCells()
        {
            _paintHanler(this);
        }


        /// <summary>
        /// Paints row selector
        /// </summary>
        public void PaintRowSelectorBackground()
        {
            Rectangle bounds = RowSelectorBounds;
            var isClipped = bounds;
            isClipped.IntersectsWith(_clipBounds);
            // Painting happens only when the row selector rectangle has a positive width and
            // height, so nothing is drawn while the selector is hidden.
            if (isClipped.Width > 0 && isClipped.Height > 0)
            {
                var theme = _grid.Theme;
                var renderers = theme != null ? theme.Renderers : null;
                if (renderers != null && renderers.GridRenderer != null)
                {
                    // The cursor position is converted to grid client coordinates; the hover state
                    // is used only when the pointer is inside both the selector and the client
                    // bounds.
                    var mouseLocation = _grid.PointToClient(Cursor.Position);
                    renderers.GridRenderer.DrawRowSelectorBackground(_grid, _rowSelectorAppearance,
                        bounds.Contains(mouseLocation) && _clientBounds.Contains(mouseLocation) ? ElementState.Hover : ElementState.Normal, bounds, _graphics);
                }
                else
                {
                    // Without a theme renderer, the render draws a plain caption in the normal
                    // state with borders on all sides.
                    _render.DrawCaption(_rowSelectorAppearance, ElementState.Normal, bounds, BorderSide.All, _graphics);
                }
            }
        }

        /// <summary>
        /// Paints images in the row selector
        /// </summary>
        public void PaintRowSelectorImages()
        {
            Rectangle bounds = RowSelectorBounds;
            var isClipped = bounds;
            isClipped.IntersectsWith(_clipBounds);
            var isRightToLeft = _grid._impl.IsRightToLeft;

            if (isClipped.Width > 0 && isClipped.Height > 0)
            {
                Image image = null;
                var theme = _grid.Theme;
                var renderers = theme != null ? theme.Renderers : null;
                // A focused row takes precedence and gets the current-row image, with a mirrored
                // default in right-to-left layout when there is no theme. Otherwise an add-data
                // row gets the add-row image, and any other row gets no image.
                if (_row.Focused)
                {
                    image = renderers != null ? renderers.GridRenderer.Appearance.CurrentRowImage :
						(isRightToLeft ? Grid.ThemeAppearance.DefaultCurrentRowImageRtl : Grid.ThemeAppearance.DefaultCurrentRowImage);
                }
                else if (_row.node.IsAddDataRow)
                {
                    image = renderers != null ? renderers.GridRenderer.Appearance.AddRowImage :
						Grid.ThemeAppearance.DefaultAddRowImage;
                }

                if (image != null)
                {
                    // New settings centre the image without stretching, and are mirrored for
                    // right-to-left layout before drawing.
                    var rowImageSettings = new ImageSettings();
                    rowImageSettings.Stretch = ImageStretch.NotSet;
                    rowImageSettings.Alignment = ContentAlignment.MiddleCenter;
                    _render.DrawImage(image, PaintHelper.RtlTranslateSettings(rowImageSettings, _grid), bounds, _graphics);
                }
            }
        }

        /// <summary>
        /// Paints hierarchy
        /// </summary>
        public void PaintHierarchyBackground()
        {
            // Only the part of the hierarchy indent inside the clip area is filled, using the
            // blended color from FinalHierarchyBackgroundColor.
            var hierarchicalBounds = HierarchyBounds;
            hierarchicalBounds.Intersect(this._clipBounds);
            if (hierarchicalBounds.Height > 0 && hierarchicalBounds.Width > 0)
                _render.Fill(FinalHierarchyBackgroundColor, hierarchicalBounds, _graphics);
        }

        /// <summary>
        /// Paints focus for the row
        /// </summary>
        public void PaintFocus()
        {
            // The border is drawn only in row focus mode and only for the focused row.
            if (null != _row && FocusMode.Row.Equals(_grid.FocusSettings.Mode) && _row.Focused)
            {
                var rowBounds = _bounds;
                if (rowBounds.Width > 0 && rowBounds.Height > 0)
                {
                    var isRightToLeft = _grid._impl.IsRightToLeft;
                    var w = _grid.RowSelector.Visible ? _grid.RowSelector.Width : 0;
                    // Starts after the row selector in left-to-right layout, or at 0 in
                    // right-to-left layout, and spans the client width minus the selector width.
                    // Example: client width 500 and selector width 20 in left-to-right layout give
                    // X 20 and width 480.
                    var rowFocusBounds = new Rectangle(isRightToLeft ? 0 : w, _bounds.Top, this._clientBounds.Width - w, _bounds.Height);
                    if (rowFocusBounds.Width > 0 && rowFocusBounds.Height > 0)
                    {
                        // The color is made fully opaque. The border is dotted when selection is
                        // enabled and solid otherwise.
                        ControlPaint.DrawBorder(_graphics, rowFocusBounds, Color.FromArgb(255, FocusColor), _grid.Selection.Enabled ? ButtonBorderStyle.Dotted : ButtonBorderStyle.Solid);
                    }
                }
            }
        }

        /// <summary>
        /// Paints selection rectangle.
        /// </summary>
        public void PaintSelection()
        {
            var isRightToLeft = _grid._impl.IsRightToLeft;

            if (null != _row && _row.Selected)
            {
                // Paint selected row.
                if (this._row.Selected)
                {
                    var w = _grid.RowSelector.Visible ? _grid.RowSelector.Width : 0;
                    var rowBounds = _bounds;

                    // In left-to-right layout the frame is widened leftward to the selector edge.
                    // Example: Bounds.X 60, width 300, selector width 20 gives width 340 starting
                    // at X 20. In right-to-left layout it starts at 0 and spans the client width
                    // minus the selector width.
                    if (!isRightToLeft)
                    {
                        rowBounds.Width += Math.Max(0, rowBounds.X - w);
                        rowBounds.X = w;
                    }
                    else
                    {
                        rowBounds.X = 0;
                        rowBounds.Width = Math.Max(0, _clientBounds.Width - w);
                    }

                    // Draws only the vertical sides, so stacked selected rows join into one
                    // continuous frame.
                    _render.DrawFrame(Color.FromArgb(255, SelectionColor), rowBounds, ButtonBorderStyle.Solid, BorderSide.Vertical, _graphics);
                }

                // The neighbours are looked up by visible index, and a null neighbour counts as
                // unselected. Despite their names, prevSelected and nextSelected are true when the
                // neighbour is not selected. As a result, top and bottom edges appear only at the
                // ends of a run of selected rows.
                var prevRow = this._grid.Rows[_row.VisibleIndex - 1];
                var prevSelected = prevRow != null ? !prevRow.Selected : true;
                var nextRow = this._grid.Rows[_row.VisibleIndex + 1];
                var nextSelected = nextRow != null ? !nextRow.Selected : true;
                var border = (prevSelected ? BorderSide.Top : 0) | (nextSelected ? BorderSide.Bottom : 0);

                var actualSelectionBounds = _bounds;

                // Covers the indent area before the row bounds. In left-to-right layout it runs
                // from the selector edge to Bounds.X: with selector width 20 and Bounds.X 60 this
                // gives X 20 and width 40. In right-to-left layout it runs from Bounds.Right to
                // the scrollable width minus the selector width.
                if (!isRightToLeft)
                {
                    actualSelectionBounds.X = _grid.RowSelector.Visible ? _grid.RowSelector.Width : 0;
                    actualSelectionBounds.Width = _bounds.X - actualSelectionBounds.X;
                }
                else
                {
                    actualSelectionBounds.X = _bounds.Right;
                    var rowSelectorWidth = _grid.RowSelector.Visible ? _grid.RowSelector.Width : 0;
                    actualSelectionBounds.Width = _grid._impl.ScrollableContext.Bounds.Width - actualSelectionBounds.X - rowSelectorWidth;
                }

                // Paint selection rectangle, if exists.
                _render.DrawFrame(Color.FromArgb(255, SelectionColor), actualSelectionBounds, ButtonBorderStyle.Solid, border, _graphics);
            }
        }


        /// <summary>
        /// Gets the actual color of hierarchical background
        /// </summary>
        public Color FinalHierarchyBackgroundColor
        {
            get
            {
                // Layers are blended in a fixed order over the background: focus color, then
                // selection color, then the add-row color. Each later color is blended over the
                // result of the earlier ones. Focus and selection apply only when their PaintPart
                // flags are requested.
                var result = this.BackColor;

                if (null != _row && 0 != (_parts & PaintPart.Focus) && _row.Focused && FocusMode.Row.Equals(_grid.FocusSettings.Mode))
                {
                    result = PaintHelper.AlphaBlend(result, this.FocusColor);
                }

                if (null != _row && 0 != (_parts & PaintPart.Selection) && _row.Selected)
                {
                    result = PaintHelper.AlphaBlend(result, this.SelectionColor);
                }

                // Applies to rows that are indirectly under the add-data row and have a data
                // object. The theme's add-row color is used when the grid has a theme; otherwise
                // the Preferences default is used.
                if (null != _row && _row.node.IsAddDataRowIndirectly && null != _row.DataObject)
                {
                    var grid = _row.Grid;
                    var theme = grid != null ? grid.Theme : null;
                    var renderers = theme != null ? theme.Renderers : null;
                    result = PaintHelper.AlphaBlend(result, grid != null && theme != null ? renderers.GridRenderer.Appearance.AddRowColor : Preferences.Grid.AddingDataRowColor);
                }

                return result;
            }
        }

        private Color SelectionColor
        {
            get
            {
                // An explicitly chosen selection color wins. The theme color replaces it only when
                // a theme is set and the grid value equals the Preferences default.
                var color = _grid.Selection.Color;

                if (_grid.Theme != null && Preferences.Grid.SelectionColor.Equals(color))
                    color = _grid.Theme.Renderers.GridRenderer.Appearance.SelectionColor;

                return color;
            }
        }

        private Color FocusColor
        {
            get
            {
                // Resolved the same way as SelectionColor: the theme's focused-row color is used
                // only when a theme is set and the grid color equals the Preferences default.
                var result = _grid.FocusSettings.Color;
                if (_grid.Theme != null && Preferences.Grid.FocusColor.Equals(result))
                    result = _grid.Theme.Renderers.GridRenderer.Appearance.FocusedRowColor;
                return result;
            }
        }

        private Color BackColor
        {
            get
            {
                var result = _grid.BackColor;
                // The theme background is used when a theme is set and the grid reports that
                // BackColor should not be serialized.
                if (_grid.Theme != null && !_grid.ShouldSerializeBackColor())
                    result = _grid.Theme.Renderers.GridRenderer.Appearance.BackColor;
                return result;
            }
        }
    }
}
