/*
 * Holds the state for painting a grid header and offers paint routines that a PaintHeader handler
 * can call directly or through PaintAll. Group panel and column panel painting are delegated to
 * two handlers passed to the constructor; PaintAll always calls both first, then paints the row
 * selector, filter icon, hierarchy background and selection as the Parts flags allow. The geometry
 * comes from the header bounds, the header spacing and the row selector width, and it is mirrored
 * for right-to-left grids. Selection painting and the hierarchy color depend on the parent row and
 * the next visible row, which links the parent's selection frame to its children.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Internal;
using Cysavan.Net.Theming;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Provides data for the <see cref="Grid.PaintHeader"/> event.
    /// </summary>
    public sealed class PaintHeaderEventArgs: EventArgs
    {
        #region - - - - - Constructors - - - - - -

        /// <summary>
        /// Both handlers are stored as given; PaintGroupPanel and PaintColumnPanel invoke them
        /// directly, passing this instance.
        /// </summary>
        internal PaintHeaderEventArgs(Grid grid, Header header, Row parentRow, Rectangle bounds, Rectangle clipBounds,
            Rectangle clientBounds, Graphics graphics, IRender render, PaintPart parts,
            Grid.Impl.PaintHeaderHandler groupPanelPaintHandler,
            Grid.Impl.PaintHeaderHandler columnPanelPaintHandler)
        {
            _grid = grid;
            _header = header;
            _parentRow = parentRow;
            _bounds = bounds;
            _clipBounds = clipBounds;
            _clientBounds = clientBounds;
            _graphics = graphics;
            _render = render;
            _parts = parts;
            _groupPanelPaintHandler = groupPanelPaintHandler;
            _columnPanelPaintHandler = columnPanelPaintHandler;
        }

        #endregion - - - - - Constructors End - - - - -

        #region - - - - - - - - Methods - - - - - - - -

        /// <summary>
        /// Paints: GroupPanel, ColumnPanel, RowSelector, Filter, HierarchicalLinesBackground, Selection
        /// </summary>
        public void PaintAll()
        {
            // The group and column panels are painted whatever the Parts flags are; only the later
            // parts are governed by them.
            PaintGroupPanel();
            PaintColumnPanel();
            if ((_parts & PaintPart.RowSelector) != 0)
                PaintRowSelector();
            if ((_parts & PaintPart.Filter) != 0)
                PaintFilterInRowSelector();
            if ((_parts & PaintPart.HierarchicalLinesBackground) != 0)
                PaintHierarchyBackground();
            if ((_parts & PaintPart.Selection) != 0)
                PaintSelection();
        }

        /// <summary>
        /// Paints background for the hierarchy of the header.
        /// </summary>
        public void PaintHierarchyBackground()
        {
            var rect = HierarchyBounds;
            rect.Intersect(_clipBounds);
            if (rect.Width > 0 && rect.Height > 0)
            {
                _render.Fill(FinalHierarchyBackgroundColor, rect, _graphics);
            }
        }

        /// <summary>
        /// Paints background for the row selector of the header.
        /// </summary>
        public void PaintRowSelector()
        {
            var rect = RowSelectorBounds;
            var newRect = rect; newRect.IntersectsWith(_clipBounds);
            if (newRect.Width > 0 && newRect.Height > 0)
            {
                var rowSelectorAppearance = _grid.RowSelector.Appearance;
                // The theme's normal selector appearance replaces the grid's only when a theme is
                // set and the grid appearance is not serialized, that is, not customized.
                if (_grid.Theme != null && !_grid.RowSelector.ShouldSerializeAppearance())
                {
                    rowSelectorAppearance = _grid.Theme.Renderers.GridRenderer.Appearance.RowSelectorNormal;
                }

                IThemeRenderer renderers = (_grid.Theme != null) ? _grid.Theme.Renderers : null;
                if (renderers != null && renderers.GridRenderer != null)
                {
                    // Header selectors are always drawn in the Normal state; unlike group rows,
                    // there is no hover check.
                    renderers.GridRenderer.DrawRowSelectorBackground(_grid, rowSelectorAppearance,
                        ElementState.Normal, rect, _graphics);
                }
                else
                {
                    _render.DrawCaption(rowSelectorAppearance, ElementState.Normal, rect, BorderSide.All, _graphics);
                }
            }
        }

        /// <summary>
        /// Paints filter icon in the row selector of the header.
        /// </summary>
        public void PaintFilterInRowSelector()
        {
            var rect = RowSelectorBounds;
            var newRect = rect; newRect.IntersectsWith(_clipBounds);
            if (newRect.Width > 0 && newRect.Height > 0)
            {
                var imageSettings = new ImageSettings() { Stretch = ImageStretch.NotSet, Alignment = ContentAlignment.MiddleCenter };
                Image image = Resources.icon_filter_delete;
                // The icon is centered in the selector; for example, a 20-pixel-wide selector and
                // a 16-pixel icon give an offset of 2 and a width of 16, and integer division
                // drops half pixels.
                rect.X += (rect.Width - image.Width) / 2; rect.Width = image.Width;
                rect.Y += (rect.Height - image.Height) / 2; rect.Height = image.Height;
                _render.DrawImage(image, PaintHelper.RtlTranslateSettings(imageSettings, _grid), rect, _graphics);
            }
        }

        /// <summary>
        /// Draws left and right selection edges across the header only when its parent row is
        /// selected, has visible children, and the next visible row is also selected. The parent's
        /// frame then continues through the header into its children.
        /// </summary>
        private void PaintSelection()
        {
            if (_parentRow != null && _parentRow.Selected && _parentRow.VisibleChildren.Count >= 1)
            {
                // The row right after the parent in visible order is its first visible child.
                var bottomRow = _grid.Rows[_parentRow.VisibleIndex + 1];

                bool rightToLeft = _grid._impl.IsRightToLeft;
                if (bottomRow.Selected)
                {
                    int rowBackSize = _grid.RowSelector.Visible ? _grid.RowSelector.Width : 0;
                    var rect = _bounds;
                    if (!rightToLeft)
                    {
                        // Same widening as for group rows: the rect is stretched left to the
                        // selector edge.
                        rect.Width += Math.Max(0, _bounds.X - rowBackSize);
                        rect.X = rowBackSize;
                    }
                    else
                    {
                        rect.X = 0;
                        // In right-to-left layout, the width is taken from the scrollable area's
                        // width rather than from the client bounds.
                        rect.Width = _grid._impl.ScrollableContext.Bounds.Width - rowBackSize;
                    }

                    _render.DrawFrame(Color.FromArgb(255, SelectionColor), rect, ButtonBorderStyle.Solid, BorderSide.Left | BorderSide.Right, _graphics);
                }
            }
        }

        /// <summary>
        /// Paints the group panel of the header.
        /// </summary>
        public void PaintGroupPanel()
        {
            _groupPanelPaintHandler(this);
        }

        /// <summary>
        /// Paints the column panel of the header.
        /// </summary>
        public void PaintColumnPanel()
        {
            _columnPanelPaintHandler(this);
        }

        #endregion - - - - - - Methods End - - - - - - 

        #region - - - - - Properties - - - - - -

        /// <summary>
        /// Reference to the <see cref="Grid"/> object.
        /// </summary>
        public Grid Grid
        {
            get { return _grid; }
        }

        /// <summary>
        /// Reference to the <see cref="Header"/> object.
        /// </summary>
        public Header Header
        {
            get { return _header; }
        }

        /// <summary>
        /// Gets the reference to the parent <see cref="Row"/> object.
        /// </summary>
        public Row ParentRow
        {
            get { return _parentRow; }
        }

        /// <summary>
        /// Gets target bounds.
        /// </summary>
        public Rectangle Bounds
        {
            get { return _bounds; }
        }

        internal Rectangle ClientBounds
        {
            get { return _clientBounds; }
        }

        /// <summary>
        /// Gets bounds for the row selector of the header.
        /// </summary>
        public Rectangle RowSelectorBounds
        {
            get
            {
                // Covers the selector column and grows vertically by the header spacing, so the
                // selector fills the gaps around the header; for example, Y 100 and height 24 with
                // spacing 2 above and 3 below give Y 98 and height 29.
                var bounds = _bounds;
                var rowSelectorBackWidth = _grid.RowSelector.Visible ? _grid.RowSelector.Width : 0;
                bounds.X = 0;
                bounds.Width = rowSelectorBackWidth;
                bounds.Y -= _header.Spacing.Top;
                bounds.Height += _header.Spacing.Top + _header.Spacing.Bottom;

                if (_grid._impl.IsRightToLeft)
                    bounds.X = _clientBounds.Right - (bounds.X + bounds.Width);

                return bounds;
            }
        }

        /// <summary>
        /// Gets bounds for the hierarchy of the header.
        /// </summary>
        public Rectangle HierarchyBounds
        {
            get
            {
                // In left-to-right layout the strip lies between the selector and the start of the
                // header bounds; for example, bounds X 50 with a 20-pixel selector gives X 20 and
                // width 30, and X values inside the selector give width 0.
                bool rightToLeft = _grid._impl.IsRightToLeft;
                var rowBackSize = _grid.RowSelector.Visible ? _grid.RowSelector.Width : 0;
                var bounds = _bounds;
                if (!rightToLeft)
                {
                    bounds.Width = Math.Max(0, bounds.X - rowBackSize);
                    bounds.X = rowBackSize;
                }
                else
                {
                    var b = Bounds;
                    bounds.X = b.Right;
                    // In right-to-left layout the strip runs from the header's right edge to the
                    // client width, less the selector.
                    bounds.Width = _clientBounds.Width - bounds.X - rowBackSize;
                }
                return bounds;
            }
        }

        /// <summary>
        /// Gets device context.
        /// </summary>
        public Graphics Graphics
        {
            get { return _graphics; }
        }

        /// <summary>
        /// Gets or sets current <see cref="IRender"/> object.
        /// </summary>
        public IRender Render
        {
            get { return _render; }
            set
            {
                // Null is rejected, so the paint methods can call _render without checking it.
                if (value == null)
                    throw new ArgumentNullException(BabelEncrypt.DecryptString("", 57696));
                _render = value;
            }
        }

        /// <summary>
        /// Gets or sets flags that used to indicate which parts of the column header will be painted. See <see cref="PaintPart"/> for details.
        /// </summary>
        public PaintPart Parts
        {
            get { return _parts; }
            set { _parts = value; }
        }

        /// <summary>
        /// Gets or sets value indicating whether the caption requires default rendering.
        /// </summary>
        public bool Handled
        {
            get { return _handled; }
            // Only stored here; the grid reads it after the event.
            set { _handled = value; }
        }

        /// <summary>
        /// Gets the paint region without padding.
        /// </summary>
        public Rectangle ClipBounds
        {
            get { return _clipBounds; }
        }

        /// <summary>
        /// Starts from the effective grid back color and blends in the selection color under the
        /// same parent and first-child condition as PaintSelection; unlike group rows, it does not
        /// check the Parts flags.
        /// </summary>
        public Color FinalHierarchyBackgroundColor
        {
            get
            {
                var color = BackColor;
                if (_parentRow != null && _parentRow.Selected && _parentRow.VisibleChildren.Count >= 1)
                {
                    var bottomRow = _grid.Rows[_parentRow.VisibleIndex + 1];
                    if (bottomRow.Selected)
                    {
                        color = PaintHelper.AlphaBlend(color, SelectionColor);
                    }
                }
                return color;
            }
        }


        /// <summary>
        /// A selection color left equal to the preference default is replaced by the theme's
        /// selection color, so a custom color always wins.
        /// </summary>
        private Color SelectionColor
        {
            get
            {
                var color = _grid.Selection.Color;
                if (_grid.Theme != null)
                {
                    if (object.Equals(color, Preferences.Grid.SelectionColor))
                        color = _grid.Theme.Renderers.GridRenderer.Appearance.SelectionColor;
                }
                return color;
            }
        }

        /// <summary>
        /// A grid back color that would not be serialized gives way to the theme's back color.
        /// </summary>
        private Color BackColor
        {
            get
            {
                var color = _grid.BackColor;
                if (_grid.Theme != null)
                {
                    if (!_grid.ShouldSerializeBackColor())
                        color = _grid.Theme.Renderers.GridRenderer.Appearance.BackColor;
                }
                return color;
            }
        }
        #endregion - - - - - Properties End - - - - -

        #region - - - - - - Private Fields - - - - -

        private readonly Grid _grid;
        private readonly Header _header;
        private readonly Row _parentRow;
        private readonly Rectangle _bounds;
        private readonly Rectangle _clipBounds;
        private readonly Rectangle _clientBounds;
        private readonly Graphics _graphics;
        private IRender _render;

        private PaintPart _parts;
        private bool _handled;

        /// <summary>
        /// These delegates are supplied by the grid and do the actual group panel and column panel
        /// painting.
        /// </summary>
        private readonly Grid.Impl.PaintHeaderHandler _groupPanelPaintHandler;
        private readonly Grid.Impl.PaintHeaderHandler _columnPanelPaintHandler;

        #endregion - - - - - Private Fields End - - - - -

    }
}
