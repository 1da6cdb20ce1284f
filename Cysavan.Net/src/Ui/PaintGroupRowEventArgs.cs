/*
 * Holds everything needed to paint one group row and offers paint routines that a PaintGroupRow
 * handler can call one at a time or all together through PaintAll. The constructor captures the
 * grid, row, geometry, device context, renderer and settings. Font, Image, Text, TextAlignment,
 * Render and Parts stay writable, so a handler can change them before calling the paint methods,
 * which read the fields directly. When measureOnly is set, background, image and text painting are
 * skipped, and PaintImage records the image height in _imageMeasuredHeight instead. Selection,
 * focus and back colors come from grid settings, but a theme's renderer colors replace them when a
 * theme is set and the grid value is still the default.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Internal;
using Cysavan.Net.Theming;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Provides data for the <see cref="Grid.PaintGroupRow"/> event.
    /// </summary>
    public sealed class PaintGroupRowEventArgs: EventArgs
    {
        #region - - - - - - Constructors - - - - - -

        /// <summary>
        /// Stores the arguments as given, without validation; the readonly ones stay fixed for the
        /// lifetime of the event.
        /// </summary>
        internal PaintGroupRowEventArgs(Grid grid, Row row, Font font, ProxyAppearance appearance, ProxyAppearance rowSelectorAppearance, Rectangle bounds, Rectangle clipBounds, Rectangle clientBounds, Graphics graphics, IRender render, PaintPart parts, ImageSettings imageSettings, TextSettings textSettings, ContentAlignment textAlignment, Image image, string text, bool measureOnly, Column column, object value)
        {
            _grid = grid;
            _row = row;
            _font = font;
            _appearance = appearance;
            _rowSelectorAppearance = rowSelectorAppearance;
            _bounds = bounds;
            _clipBounds = clipBounds;
            _clientBounds = clientBounds;
            _graphics = graphics;
            _render = render;
            _parts = parts;
            _imageSettings = imageSettings;
            _textSettings = textSettings;
            _textAlignment = textAlignment;
            _image = image;
            _text = text;
            _measureOnly = measureOnly;
            _column = column;
            _value = value;
        }

        #endregion - - - - - Constructors End - - - - -

        #region - - - - - - - Methods - - - - - - - -

        /// <summary>
        /// Paints: Background, RowSelector, RowSelectorImages, HierarchicalLinesBackground, HorizontalLines, Image, Text, Selection, Focus
        /// </summary>
        public void PaintAll()
        {
            // PaintAll tests each part by a single flag bit, so a Parts value with no bits set
            // paints nothing; the order puts the background first so that lines, image, text,
            // selection and focus draw over it.
            if ((_parts & PaintPart.Background) != 0)
                PaintBackground();

            if ((_parts & PaintPart.RowSelector) != 0)
            {
                PaintRowSelectorBackground();
                // Selector images are drawn only when the RowSelector bit is also set;
                // RowSelectorImages alone has no effect here.
                if ((_parts & PaintPart.RowSelectorImages) != 0)
                    PaintRowSelectorImages();
            }
            if ((_parts & PaintPart.HierarchicalLinesBackground) != 0)
                PaintHierarchyBackground();

            if ((_parts & PaintPart.HorizontalLines) != 0)
                PaintHorizontalLine();

            if ((_parts & PaintPart.Image) != 0)
                PaintImage();

            if ((_parts & PaintPart.Text) != 0)
                PaintText();

            if ((_parts & PaintPart.Selection) != 0)
                PaintSelection();

            if ((_parts & PaintPart.Focus) != 0)
                PaintFocus();
        }

        /// <summary>
        /// Paints text.
        /// </summary>
        public void PaintText()
        {
            if (!_measureOnly)
            {
                var rect = Bounds;
                // Narrows the row bounds to the space left beside the image, based on the image
                // settings and the right-to-left flag, so that text does not overlap the icon
                // drawn by PaintImage.
                rect = PaintHelper.MeasureHeaderCaptionTextBounds(_imageSettings, _image, rect, _grid._impl.IsRightToLeft);
                PaintText(_text, rect);
            }
        }

        /// <summary>
        /// Paints the specified text at the specified location.
        /// </summary>
        /// <param name="textToPaint">Text to paint.</param>
        /// <param name="rect">Target bounds.</param>
        public void PaintText(string textToPaint, Rectangle rect)
        {
            // This overload does not check _measureOnly, so a handler calling it directly draws
            // even in measure mode; it draws nothing when there are no text settings or the text
            // is null or empty.
            if (_textSettings != null && !string.IsNullOrEmpty(textToPaint))
            {
                using (Brush brush = new SolidBrush(_appearance.ForeColor))
                {
                    using (var stringFormat = new StringFormat())
                    {
                        stringFormat.Alignment = PaintHelper.ContentToStringAlignment(_textAlignment, _grid._impl.IsRightToLeft);
                        stringFormat.LineAlignment = PaintHelper.ContentToStringLineAlignment(_textAlignment);

                        // Builds the flags from the text settings; when Wrapping is false, NoWrap
                        // is added, so long text is cut according to Trimming instead of flowing
                        // onto more lines.
                        stringFormat.FormatFlags = (_textSettings.RightToLeft ? StringFormatFlags.DirectionRightToLeft : 0) |
                                                   (_textSettings.VerticalOrientation ? StringFormatFlags.DirectionVertical : 0) |
                                                   (_textSettings.Wrapping ? 0 : StringFormatFlags.NoWrap);
                        stringFormat.Trimming = _textSettings.Trimming;

                        // Padding shrinks the target rectangle; for example, a 100x20 rect with
                        // padding 4 on every side becomes a 92x12 rect moved 4 right and 4 down.
                        rect.X += _textSettings.Padding.Left;
                        rect.Y += _textSettings.Padding.Top;
                        rect.Width -= _textSettings.Padding.Horizontal;
                        rect.Height -= _textSettings.Padding.Vertical;

                        // The fallback is stored back into _font, so after this call the Font
                        // property returns the renderer's default font.
                        if (_font == null)
                            _font = _render.DefaultFont;

                        // Padding that is larger than the rectangle leaves a zero or negative
                        // size, and drawing is then skipped.
                        if (rect.Width > 0 && rect.Height > 0)
                            _render.DrawText(textToPaint, _font, brush, rect, stringFormat, _graphics);
                    }
                }
            }
        }

        /// <summary>
        /// Paints image.
        /// </summary>
        public void PaintImage()
        {
            // In measure mode nothing is drawn; only the image height is recorded, and a null
            // image keeps the previously recorded height.
            if (!_measureOnly)
            {
                if (_image != null && _image.Width > 0 && _image.Height > 0)
                {
                    // The icon bounds are computed inside the row bounds using the image settings,
                    // with alignment mirrored for right-to-left grids; an icon area that ends up
                    // empty is not drawn.
                    Rectangle bounds = PaintHelper.MeasureHeaderCaptionIconBounds(_image, Bounds, PaintHelper.RtlTranslateSettings(ImageSettings, _grid));
                    if (bounds.Width > 0 && bounds.Height > 0)
                    {
                        _render.DrawImage(_image, PaintHelper.RtlTranslateSettings(ImageSettings, _grid), bounds, _graphics);
                    }
                }
            }
            else
                _imageMeasuredHeight = ((_image == null) ? _imageMeasuredHeight : _image.Height);
        }

        /// <summary>
        /// Paints background for the row.
        /// </summary>
        public void PaintBackground()
        {
            if (!_measureOnly)
            {
                // Fills with FinalAppearance, so the row background already includes the blended
                // focus, selection and hot-inspected colors.
                _render.Fill(FinalAppearance, Bounds, _clipBounds, _graphics);
            }
        }

        /// <summary>
        /// Draws a one-pixel line on the row's bottom pixel row, from the right edge of the row
        /// selector to just left of the row bounds, limited to the clip's horizontal range; for
        /// example, selector width 20, bounds.Left 50 and clip 0..300 give a line from x 20 to x
        /// 49.
        /// </summary>
        private void PaintHorizontalLine()
        {
            var r = RowSelectorBounds;
            var l = Math.Max(r.Right, _clipBounds.Left);
            var rr = Math.Min(_bounds.Left, _clipBounds.Right);
            if (l < rr)
            {
                using (var pen = new Pen(_grid.Appearance.HorizontalLinesColor))
                    _graphics.DrawLine(pen, new Point(l, _bounds.Bottom - 1), new Point(rr - 1, _bounds.Bottom - 1));
            }
        }

        /// <summary>
        /// Paints background for the row selector of the row.
        /// </summary>
        public void PaintRowSelectorBackground()
        {
            var rect = RowSelectorBounds;
            var newRect = rect;
            newRect.IntersectsWith(_clipBounds);
            // Drawing is skipped when the selector has no area, for example when it is hidden
            // (width 0) or when the row bounds are empty.
            if (newRect.Width > 0 && newRect.Height > 0)
            {
                IThemeRenderer renderers = (_grid.Theme != null) ? _grid.Theme.Renderers : null;
                if (renderers != null && renderers.GridRenderer != null)
                {
                    // The cursor position is converted to grid client coordinates; hover is shown
                    // only when the cursor is over the selector and also inside the client area.
                    var p = _grid.PointToClient(Cursor.Position);
                    renderers.GridRenderer.DrawRowSelectorBackground(_grid, _rowSelectorAppearance, 
                        (rect.Contains(p) && _clientBounds.Contains(p)) ? ElementState.Hover : ElementState.Normal, 
                        rect, _graphics);
                }
                else
                {
                    // Without a theme renderer, the selector is drawn as a caption in the Normal
                    // state, so no hover appears.
                    _render.DrawCaption(_rowSelectorAppearance, ElementState.Normal, rect, BorderSide.All, _graphics);
                }
            }
        }

        /// <summary>
        /// Paints images in the row selector of the row.
        /// </summary>
        public void PaintRowSelectorImages()
        {
            var rect = RowSelectorBounds;
            var newRect = rect;
            newRect.IntersectsWith(_clipBounds);
            if (newRect.Width > 0 && newRect.Height > 0)
            {
                bool rightToLeft = _grid._impl.IsRightToLeft;
                Image image = null;
                var renderers = (_grid.Theme != null) ? _grid.Theme.Renderers : null;
                // The focused-row image takes precedence over the add-row image; any other row
                // gets no image. Only the default current-row image has a right-to-left variant.
                if (_row.Focused)
                {
                    image = (renderers != null) ?
                        renderers.GridRenderer.Appearance.CurrentRowImage :
                        rightToLeft ? Grid.ThemeAppearance.DefaultCurrentRowImageRtl : Grid.ThemeAppearance.DefaultCurrentRowImage;
                }
                else if (_row.node.IsAddDataRow)
                {
                    image = (renderers != null) ?
                        renderers.GridRenderer.Appearance.AddRowImage :
                        Grid.ThemeAppearance.DefaultAddRowImage;
                }

                if (image != null)
                {
                    // The image is centered in the selector without stretching, and its alignment
                    // is mirrored for right-to-left.
                    var imageSettings = new ImageSettings() { Stretch = ImageStretch.NotSet, Alignment = ContentAlignment.MiddleCenter };
                    _render.DrawImage(image, PaintHelper.RtlTranslateSettings(imageSettings, _grid), rect, _graphics);
                }
            }
        }

        /// <summary>
        /// Paints background for the hierarchy of the row.
        /// </summary>
        public void PaintHierarchyBackground()
        {
            // The hierarchy area is the row's indent rectangle, clipped so that only the
            // invalidated part is filled.
            var rect = HierarchyBounds;
            rect.Intersect(_clipBounds);
            if (rect.Height > 0 && rect.Width > 0)
            {
                _render.Fill(FinalHierarchyBackgroundColor, rect, _graphics);
            }
        }

        /// <summary>
        /// Paints focus frame for the row.
        /// </summary>
        public void PaintFocus()
        {
            // The focus frame is drawn only in row focus mode, and only for the focused row.
            if (_row != null && (FocusMode.Row == _grid.FocusSettings.Mode) && _row.Focused)
            {
                var bounds = _bounds;
                if (bounds.Width > 0 && bounds.Height > 0)
                {
                    bool rightToLeft = _grid._impl.IsRightToLeft;
                    var rowBackSize = _grid.RowSelector.Visible ? _grid.RowSelector.Width : 0;
                    // The frame spans the client width minus the selector and sits on the side
                    // opposite the selector; for example, client width 500 and selector width 20
                    // give X 20 and width 480, or X 0 and width 480 in right-to-left.
                    var rect = new Rectangle(rightToLeft ? 0 : rowBackSize, _bounds.Top,
                        _clientBounds.Width - rowBackSize, _bounds.Height);

                    // Alpha is forced to 255 so a translucent focus color still draws an opaque
                    // frame; the frame is dotted when selection is enabled and solid otherwise.
                    if (rect.Width > 0 && rect.Height > 0)
                        ControlPaint.DrawBorder(_graphics, rect, Color.FromArgb(255, FocusColor), 
                            _grid.Selection.Enabled ? ButtonBorderStyle.Dotted : ButtonBorderStyle.Solid);
                }
            }
        }

        /// <summary>
        /// Paints selection for the row.
        /// </summary>
        public void PaintSelection()
        {
            // Draws the selection frame in two pieces: left and right edges across the row, then
            // the indent strip, which gets top and bottom edges only where the neighbouring rows
            // are not selected. Runs of selected rows therefore read as one frame.
            bool rightToLeft = _grid._impl.IsRightToLeft;
            if (_row != null && _row.Selected)
            {
                if (_row.Selected)
                {
                    int rowBackSize = _grid.RowSelector.Visible ? _grid.RowSelector.Width : 0;
                    var rect = _bounds;
                    if (!rightToLeft)
                    {
                        // In left-to-right layout the rect is widened to start at the selector
                        // edge; for example, bounds X 50 and width 400 with a 20-pixel selector
                        // become X 20 and width 430.
                        rect.Width += Math.Max(0, _bounds.X - rowBackSize);
                        rect.X = rowBackSize;
                    }
                    else
                    {
                        rect.X = 0;
                        // In right-to-left layout the selector is on the right, so the rect starts
                        // at 0 and stops at the selector; a negative width is clamped to 0.
                        rect.Width = Math.Max(0, _clientBounds.Width - rowBackSize);
                    }

                    _render.DrawFrame(Color.FromArgb(255, SelectionColor), rect, ButtonBorderStyle.Solid, BorderSide.Left | BorderSide.Right, _graphics);
                }

                // Neighbours are looked up by visible index; a null neighbour counts as unselected
                // and so produces an edge.
                var topRow = _grid.Rows[_row.VisibleIndex - 1];
                bool top = (topRow != null) ? !topRow.Selected : true;
                var bottomRow = _grid.Rows[_row.VisibleIndex + 1];
                bool bottom = (bottomRow != null) ? !bottomRow.Selected : true;
                // For example, a selected row whose upper neighbour is selected and whose lower
                // neighbour is not gets only a Bottom edge; with both neighbours selected, no side
                // is set.
                BorderSide borders = (top ? BorderSide.Top : default(BorderSide)) | (bottom ? BorderSide.Bottom : default(BorderSide));
                var rect2 = _bounds;
                if (!rightToLeft)
                {
                    // In left-to-right layout the strip runs from the selector's right edge to the
                    // start of the row bounds, which covers the hierarchy indent.
                    rect2.X = _grid.RowSelector.Visible ? _grid.RowSelector.Width : 0;
                    rect2.Width = _bounds.X - rect2.X;
                }
                else
                {
                    rect2.X = _bounds.Right;
                    // In right-to-left layout the strip runs from the row's right edge to the
                    // scrollable area's width, less the selector.
                    rect2.Width = (_grid._impl.ScrollableContext.Bounds.Width - rect2.X) - (_grid.RowSelector.Visible ? _grid.RowSelector.Width : 0);
                }

                _render.DrawFrame(Color.FromArgb(255, SelectionColor), rect2, ButtonBorderStyle.Solid, borders, _graphics);
            }
        }

        #endregion - - - - - - Methods End - - - - - -

        #region - - - - - - - Properties - - - - - -

        /// <summary>
        /// Reference to the parent <see cref="Grid"/>.
        /// </summary>
        public Grid Grid
        {
            get { return _grid; }
        }

        /// <summary>
        /// Reference to the associated row.
        /// </summary>
        public Row Row
        {
            get { return _row; }
        }

        /// <summary>
        /// Represents the rectangle bounds for the row selector of the row.
        /// </summary>
        public Rectangle RowSelectorBounds
        {
            get
            {
                // Keeps the row's vertical extent but replaces the horizontal span with the
                // selector column; returns Empty when the row bounds are empty.
                var bounds = _row.Bounds;
                if (!bounds.IsEmpty)
                {
                    var rowSelectorWidth = _grid.RowSelector.Visible ? _grid.RowSelector.Width : 0;
                    bounds.X = 0;
                    bounds.Width = rowSelectorWidth;
                    if (_grid._impl.IsRightToLeft)
                        bounds.X = _clientBounds.Right - bounds.Width;
                    return bounds;
                }
                return Rectangle.Empty;
            }
        }

        /// <summary>
        /// Represents the rectangle bounds for the hierarchy of the row.
        /// </summary>
        public Rectangle HierarchyBounds
        {
            get { return _row.HierarchicalIndent; }
        }

        /// <summary>
        /// Represents row appearance. See remarks for details.
        /// </summary>
        public Appearance Appearance
        {
            get { return _appearance; }
        }

        /// <summary>
        /// Represents row selector appearance. See remarks for details.
        /// </summary>
        public Appearance RowSelectorAppearance
        {
            get { return _rowSelectorAppearance; }
        }

        /// <summary>
        /// Represents settings for the cell text.
        /// </summary>
        public TextSettings TextSettings
        {
            get { return _textSettings; }
        }

        /// <summary>
        /// Represents settings for the cell image.
        /// </summary>
        public ImageSettings ImageSettings
        {
            get { return _imageSettings; }
        }

        /// <summary>
        /// Gets the paint region.
        /// </summary>
        public Rectangle Bounds
        {
            get { return _bounds; }
        }

        /// <summary>
        /// Gets the paint region without padding.
        /// </summary>
        public Rectangle ClipBounds
        {
            get { return _clipBounds; }
        }

        /// <summary>
        /// Gets device context.
        /// </summary>
        public Graphics Graphics
        {
            get { return _graphics; }
        }

        /// <summary>
        /// Gets or sets font used for text rendering. Note that it will be used across all painting.
        /// </summary>
        public Font Font
        {
            get { return _font; }
            // A new font is picked up by any later PaintText call, because that method reads _font
            // directly.
            set { _font = value; }
        }

        /// <summary>
        /// Gets or sets text aligment for painting.
        /// </summary>
        public ContentAlignment TextAlignment
        {
            get { return _textAlignment; }
            set { _textAlignment = value; }
        }

        /// <summary>
        /// Gets or sets current image used for rendering. Note that it will be used across all painting.
        /// </summary>
        public Image Image
        {
            get { return _image; }
            // Both PaintImage and the PaintText image offset read _image, so a replacement affects
            // both.
            set { _image = value; }
        }

        /// <summary>
        /// Gets or sets current text used for rendering. Note that it will be used across all painting.
        /// </summary>
        public string Text
        {
            get { return _text; }
            // PaintAll and PaintText() paint this value; the overload that takes a string ignores
            // it.
            set { _text = value; }
        }

        /// <summary>
        /// Gets or sets current <see cref="IRender"/> object.
        /// </summary>
        public IRender Render
        {
            get { return _render; }
            // Unlike the header event, this setter accepts null.
            set { _render = value; }
        }

        /// <summary>
        /// Gets or sets flags that used to indicate which parts of the column header will be painted. See <see cref="PaintPart"/> for details.
        /// </summary>
        public PaintPart Parts
        {
            get { return _parts; }
            // Besides PaintAll, the Focus and Selection bits decide whether FinalAppearance and
            // FinalHierarchyBackgroundColor blend those colors in.
            set { _parts = value; }
        }

        /// <summary>
        /// Gets or sets value indicating whether the cell requires default rendering.
        /// </summary>
        public bool Handled
        {
            get { return _handled; }
            // Only stored here; the grid reads it after the event to decide on default painting.
            set { _handled = value; }
        }

        /// <summary>
        /// Gets the value in the cell.
        /// </summary>
        public object Value
        {
            get { return _value; }
        }

        /// <summary>
        /// Gets the column associated with this cell.
        /// </summary>
        public Column Column
        {
            get { return _column; }
        }

        internal Rectangle ClientBounds
        {
            get { return _clientBounds; }
        }

        /// <summary>
        /// Starts from the effective grid back color, then blends in the focus color and after it
        /// the selection color, each only when its Parts bit is set and the row is in that state; a
        /// focused, selected row gets both layers.
        /// </summary>
        public Color FinalHierarchyBackgroundColor
        {
            get
            {
                var color = BackColor;
                if (_row != null && (_parts & PaintPart.Focus) != 0 && _row.Focused && (FocusMode.Row == _grid.FocusSettings.Mode))
                {
                    color = PaintHelper.AlphaBlend(color, FocusColor);
                }
                if (_row != null && (_parts & PaintPart.Selection) != 0 && _row.Selected)
                {
                    color = PaintHelper.AlphaBlend(color, SelectionColor);
                }
                return color;
            }
        }

        /// <summary>
        /// Builds a new Appearance and leaves _appearance unchanged. The row back color is blended
        /// with the focus, selection and hot-inspected colors in that order, each under the same
        /// conditions used elsewhere.
        /// </summary>
        public Appearance FinalAppearance
        {
            get
            {
                var backColor = _appearance.BackColor;
                if (_row != null && (_parts & PaintPart.Focus) != 0 && _row.Focused && (FocusMode.Row == _grid.FocusSettings.Mode))
                {
                    backColor = PaintHelper.AlphaBlend(backColor, FocusColor);
                }
                if (_row != null && (_parts & PaintPart.Selection) != 0 && _row.Selected)
                {
                    backColor = PaintHelper.AlphaBlend(backColor, SelectionColor);
                }

                if (_grid._impl.HotInspectedNode != null && _row != null && _grid._impl.HotInspectedNode == _row.node)
                {
                    backColor = PaintHelper.AlphaBlend(backColor, Preferences.Grid.HotInspectedObjectColor);
                }

                var gradientEndBackColor = backColor;

                // The gradient end gets the same blends only when a real gradient exists;
                // otherwise it equals the blended back color, which gives a flat fill.
                if (_appearance.GradientEnabled && _appearance.BackColor != _appearance.GradientEndBackColor)
                {
                    gradientEndBackColor = _appearance.GradientEndBackColor;

                    if (_row != null && (_parts & PaintPart.Focus) != 0 && _row.Focused && (FocusMode.Row == _grid.FocusSettings.Mode))
                    {
                        gradientEndBackColor = PaintHelper.AlphaBlend(gradientEndBackColor, FocusColor);
                    }
                    if (_row != null && (_parts & PaintPart.Selection) != 0 && _row.Selected)
                    {
                        gradientEndBackColor = PaintHelper.AlphaBlend(gradientEndBackColor, SelectionColor);
                    }

                    if (_grid._impl.HotInspectedNode != null && _row != null && _grid._impl.HotInspectedNode == _row.node)
                    {
                        gradientEndBackColor = PaintHelper.AlphaBlend(gradientEndBackColor, Preferences.Grid.HotInspectedObjectColor);
                    }
                }
                return new Appearance(_appearance.ForeColor, backColor, _appearance.GradientEnabled, gradientEndBackColor, _appearance.GradientDirection);
            }
        }


        /// <summary>
        /// A selection color left equal to the preference default is replaced by the theme's
        /// selection color, while a custom color always wins.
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
        /// Same rule as SelectionColor, applied to the focus color and the theme's focused-row
        /// color.
        /// </summary>
        private Color FocusColor
        {
            get
            {
                var color = _grid.FocusSettings.Color;
                if (_grid.Theme != null)
                {
                    if (object.Equals(color, Preferences.Grid.FocusColor))
                        color = _grid.Theme.Renderers.GridRenderer.Appearance.FocusedRowColor;
                }
                return color;
            }
        }

        /// <summary>
        /// A grid back color that would not be serialized, and so was not set explicitly, gives way
        /// to the theme's back color.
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

        #region - - - - - - Private Fields - - - - - -

        private readonly Row _row;
        private readonly Rectangle _bounds;
        private readonly Rectangle _clipBounds;
        private readonly Rectangle _clientBounds;
        private readonly Graphics _graphics;
        private readonly Grid _grid;

        private readonly ProxyAppearance _rowSelectorAppearance;
        /// <summary>
        /// Internal, unlike its neighbours, so that grid code can read the row appearance directly.
        /// </summary>
        internal readonly ProxyAppearance _appearance;
        private readonly ImageSettings _imageSettings;
        private readonly TextSettings _textSettings;

        /// <summary>
        /// The writable fields below back the settable properties, so a handler's changes apply to
        /// all later paint calls.
        /// </summary>
        private ContentAlignment _textAlignment;
        private Font _font;
        private Image _image;
        private string _text;
        private bool _handled;

        private PaintPart _parts;
        private IRender _render;

        /// <summary>
        /// Written by PaintImage in measure mode; it starts at 0 and keeps its last value when
        /// there is no image.
        /// </summary>
        internal int _imageMeasuredHeight;

        private readonly bool _measureOnly;
        private readonly Column _column;
        private readonly object _value;

        #endregion - - - - - Private Fields End - - - - -

    }
}
