/*
 * Carries what the grid needs to paint one cell and holds the routines that draw it. The grid
 * builds an instance through the internal constructor with the cell, its text, font, image,
 * settings, renderer, Graphics and a PaintPart mask. A handler can change the text, font, image,
 * alignment, parts, renderer or highlight color before drawing happens, and can set Handled.
 * PaintAll walks the mask in a fixed order, background first and frames last, and each Paint
 * method reads the same shared fields. On a measure-only instance most paint methods draw nothing,
 * and PaintImage instead records the image size in the internal measured fields.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Cysavan.Net.Internal;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Provides data for the <see cref="Grid.PaintCell"/> event.
    /// </summary>
    public sealed class PaintCellEventArgs : EventArgs
    {
        /// <summary>
        /// The cell being painted; every paint method reads its bounds, row, column or editor.
        /// </summary>
        private readonly Cell _cell;

        /// <summary>
        /// The clip rectangle of the grid's paint pass; only PaintBackground passes it on, to the
        /// renderer's Fill.
        /// </summary>
        private readonly Rectangle _clipBounds;

        private readonly Graphics _graphics;

        private readonly Grid _grid;

        /// <summary>
        /// Image settings of the cell; PaintImage and PaintText pass them on to compute where the
        /// image sits and how much room is left for text.
        /// </summary>
        private readonly ImageSettings _imageSettings;

        /// <summary>
        /// May be null; PaintText then draws nothing.
        /// </summary>
        private readonly TextSettings _textSettings;

        /// <summary>
        /// The cell's base appearance; FinalAppearance blends state colors on top of it without
        /// changing it.
        /// </summary>
        private readonly Appearance _appearance;

        /// <summary>
        /// When true, the background, image, text, editor, editor value, selection and focus
        /// routines draw nothing; PaintImage records the image size instead.
        /// </summary>
        private readonly bool _measureOnly;

        /// <summary>
        /// Replaced with the renderer's default font by PaintText when it is null, so the Font
        /// getter returns that font after a text paint.
        /// </summary>
        private Font _font;

        private bool _handled;

        private Image _image;

        /// <summary>
        /// Flags that choose which parts PaintAll draws and which state colors FinalAppearance
        /// blends in; for example, without Focus a focused row keeps its plain background.
        /// </summary>
        private PaintPart _parts;

        /// <summary>
        /// Does the actual filling, framing and drawing of text and images; the setter rejects
        /// null, so every paint method can call it without a check.
        /// </summary>
        private IRender _render;

        private string _text;

        private ContentAlignment _textAlignment;

        /// <summary>
        /// Filled by PaintImage in a measure-only pass with the width of the current image; it
        /// keeps its previous value when the image is null.
        /// </summary>
        internal int _imageMeasuredWidth;

        /// <summary>
        /// Filled by PaintImage in a measure-only pass with the height of the current image; it
        /// keeps its previous value when the image is null.
        /// </summary>
        internal int _imageMeasuredHeight;

        /// <summary>
        /// Blended into the background by FinalAppearance while the cell still has highlight time
        /// left.
        /// </summary>
        private Color _highlightColor;

        /// <summary>
        /// Internal, so only library code creates instances. Values are stored as given: a null
        /// font is allowed here and replaced later by PaintText.
        /// </summary>
        internal PaintCellEventArgs(Grid grid, Cell cell, string text, Font font, TextSettings textSettings, ContentAlignment textAlignment, Image image, ImageSettings imageSettings, Appearance appearance, PaintPart parts, Rectangle clipBounds, IRender render, Graphics graphics, bool measureOnly, Color highlightColor)
        {
            this._grid = grid;
            this._cell = cell;
            _text = text;
            _font = font;
            _textSettings = textSettings;
            _textAlignment = textAlignment;
            _image = image;
            _imageSettings = imageSettings;
            _appearance = appearance;

            _parts = parts;
            _clipBounds = clipBounds;
            _render = render;
            _graphics = graphics;
            _measureOnly = measureOnly;

            _highlightColor = highlightColor;
        }

        /// <summary>
        /// Gets the <see cref="Grid"/> object where the event occurs.
        /// </summary>
        public Grid Grid
        {
            get
            {
                return _grid;
            }
        }

        /// <summary>
        /// Gets the <see cref="Cell"/> object for which the event occurred.
        /// </summary>
        public Cell Cell
        {
            get
            {
                return _cell;
            }
        }

        /// <summary>
        /// Gets or sets the text to paint in a cell.
        /// </summary>
        public string Text
        {
            get
            {
                return this._text;
            }

            set
            {
                this._text = value;
            }
        }

        /// <summary>
        /// Gets or sets the font of the text displayed by the cell.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Set value is null.</exception>
        public Font Font
        {
            get
            {
                return _font;
            }

            // The setter rejects null; only a font passed to the constructor can be null.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                _font = value;
            }
        }

        /// <summary>
        /// Gets text settings of the column.
        /// </summary>
        public TextSettings TextSettings
        {
            get
            {
                return _textSettings;
            }
        }

        /// <summary>
        /// Gets or sets text alignment of the cell.
        /// </summary>
        public ContentAlignment TextAlignment
        {
            get
            {
                return _textAlignment;
            }

            set
            {
                _textAlignment = value;
            }
        }

        /// <summary>
        /// Gets or sets image to paint in the cell.
        /// </summary>
        public Image Image
        {
            get
            {
                return _image;
            }

            set
            {
                _image = value;
            }
        }

        /// <summary>
        /// Gets image settings of the cell.
        /// </summary>
        public ImageSettings ImageSettings
        {
            get
            {
                return _imageSettings;
            }
        }

        /// <summary>
        /// Gets appearance settings of the cell.
        /// </summary>
        public Appearance Appearance
        {
            get
            {
                return this._appearance;
            }
        }

        /// <summary>
        /// Gets or sets parts of grid to paint.
        /// </summary>
        public PaintPart Parts
        {
            get
            {
                return _parts;
            }

            // Changing the parts in a handler changes both what PaintAll draws and which state
            // colors FinalAppearance blends in.
            set
            {
                _parts = value;
            }
        }

        /// <summary>
        /// Gets cliping rectangle of grid to paint.
        /// </summary>
        public Rectangle ClipBounds
        {
            get
            {
                return _clipBounds;
            }
        }

        /// <summary>
        /// Gets graphics to paint on.
        /// </summary>
        public Graphics Graphics
        {
            get
            {
                return _graphics;
            }
        }

        /// <summary>
        /// Gets or sets renderer of the grid.
        /// </summary>
        public IRender Render
        {
            get
            {
                return _render;
            }

            // Null is rejected because the paint methods call the renderer without checking it.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                _render = value;
            }
        }

        /// <summary>
        /// Gets or sets value indicating whether <see cref="Grid"/> will paint <see cref="Cell"/> or you will do this yourself.
        /// </summary>
        public bool Handled
        {
            get
            {
                return this._handled;
            }

            set
            {
                this._handled = value;
            }
        }

        /// <summary>
        /// Paints the cell's fore color background, top and left lines, image and text.
        /// </summary>
        public void PaintAll()
        {
            // Background comes first so the lines, image, text and frames below are drawn on top
            // of it; selection, focus and tooltip frames come last so nothing covers them.
            if ((_parts & PaintPart.Background) != 0)
            {
                PaintBackground();
            }

            if ((_parts & PaintPart.VerticalLines) != 0)
            {
                PaintVerticalLine();
            }

            if ((_parts & PaintPart.HorizontalLines) != 0)
            {
                PaintHorizontalLine();
            }

            if ((_parts & PaintPart.Image) != 0)
            {
                PaintImage();
            }

            // The editor's value preview is drawn before the text; PaintText shifts its own
            // rectangle right by the preview width to avoid overlap.
            if ((_parts & PaintPart.EditorValue) != 0)
            {
                PaintEditorValue();
            }

            if ((_parts & PaintPart.Text) != 0)
            {
                PaintText();
            }

            if ((_parts & PaintPart.Editor) != 0)
            {
                PaintEditor();
            }

            if ((_parts & PaintPart.Selection) != 0)
            {
                PaintSelection();
            }

            if ((_parts & PaintPart.Focus) != 0)
            {
                PaintCellFocus();
            }

            if ((_parts & PaintPart.TooltipCellFrame) != 0)
            {
                PaintTooltipCellFrame();
            }

            if ((_parts & PaintPart.TooltipMessage) != 0)
            {
                PaintErrorMessageImage();
            }
        }

        /// <summary>
        /// Paints the right vertical line.
        /// </summary>
        public void PaintVerticalLine()
        {
            // Rectangle.Right is exclusive, so the last pixel column of the cell is Right - 1.
            var rect = _cell.VirtualBounds;
            // The line is drawn only when the visible right edge matches the virtual one, meaning
            // the cell's right side is not cut off by scrolling or clipping.
            if (_cell.VisibleBounds.Right == rect.Right)
            {
                using (var pen = new Pen(_grid.Appearance.VerticalLinesColor))
                {
                    _graphics.DrawLine(pen, new Point(rect.Right - 1, rect.Top), new Point(rect.Right - 1, rect.Bottom - 1));
                }
            }
        }

        /// <summary>
        /// Paints the bottom horizontal line.
        /// </summary>
        private void PaintHorizontalLine()
        {
            // Cells with no row get no bottom line.
            if (_cell.Row != null)
            {
                var rect = _cell.VirtualBounds;
                using (var pen = new Pen(_grid.Appearance.HorizontalLinesColor))
                {
                    // The line runs along the last pixel row (Bottom - 1) from the left edge to
                    // the last pixel column.
                    _graphics.DrawLine(pen, new Point(rect.Left, rect.Bottom - 1), new Point(rect.Right - 1, rect.Bottom - 1));
                }
            }
        }

        /// <summary>
        /// Paints the cell's fore color background.
        /// </summary>
        public void PaintBackground()
        {
            if (!_measureOnly)
            {
                // Fills with FinalAppearance, not the base appearance, so focus, selection,
                // highlight and other state colors show in the background.
                _render.Fill(FinalAppearance, _cell.VirtualBounds, _clipBounds, _graphics);
            }
        }

        /// <summary>
        /// Gets appearance of the cell counting the background color with visual effects.
        /// </summary>
        public Appearance FinalAppearance
        {
            get
            {
                // Each matching state below is alpha-blended over the result so far, in the order
                // focus, selection, highlight, hot-inspected row, then add-data row, so several
                // states can show at once.
                Color backgroundColor = _appearance.BackColor;
                if (_cell.Row != null && (_parts & PaintPart.Focus) != 0)
                {
                    if (_cell.Row.Focused)
                    {
                        // In row focus mode every cell of the focused row gets the focus tint; in
                        // any other mode only the cell in the focused column does.
                        if (Equals(FocusMode.Row, _grid.FocusSettings.Mode))
                        {
                            backgroundColor = PaintHelper.AlphaBlend(backgroundColor, FocusColor);
                        }
                        else
                        {
                            if (_cell._column != null && _cell._column.Focused)
                            {
                                backgroundColor = PaintHelper.AlphaBlend(backgroundColor, FocusColor);
                            }
                        }
                    }
                }

                if (_cell.Row != null && (_parts & PaintPart.Selection) != 0)
                {
                    if (_cell.Row.Selected)
                    {
                        backgroundColor = PaintHelper.AlphaBlend(backgroundColor, SelectionColor);
                    }
                }

                if (((_parts & PaintPart.Highlighting) != 0))
                {
                    // A cell is tinted only while its remaining highlight time is positive; once
                    // that time runs out, the next paint shows the plain color.
                    var delta = _cell.RemainingHighlightTime;
                    if (delta.TotalMilliseconds > 0 && _cell._row != null && _cell._column != null)
                    {
                        backgroundColor = PaintHelper.AlphaBlend(backgroundColor, _highlightColor);
                    }
                }

                // Tints the row whose node is the grid's current hot-inspected node, compared by
                // reference.
                if (_grid.impl.HotInspectedNode != null && _cell._row != null && ReferenceEquals(_grid.impl.HotInspectedNode, _cell._row.node))
                {
                    backgroundColor = PaintHelper.AlphaBlend(backgroundColor, Preferences.Grid.HotInspectedObjectColor);
                }

                // Tints a row whose node is marked as adding a data row indirectly, but only once
                // that row has a data object.
                if (_cell._row != null && _cell._row.node.IsAddDataRowIndirectly && _cell._row.DataObject != null)
                {
                    backgroundColor = PaintHelper.AlphaBlend(backgroundColor, Preferences.Grid.AddingDataRowColor);
                }

                // Without a gradient, or when the gradient end equals the start color, the end
                // color is the blended background, so the fill comes out flat.
                Color gradientEndBackColor = backgroundColor;
                if (_appearance.GradientEnabled && !Equals(_appearance.BackColor, _appearance.GradientEndBackColor))
                {
                    // The gradient end color gets the same sequence of blends as the start color,
                    // so both ends of the gradient show the same state tints.
                    gradientEndBackColor = _appearance.GradientEndBackColor;
                    if (_cell.Row != null && (_parts & PaintPart.Focus) != 0)
                    {
                        if (_cell.Row.Focused)
                        {
                            if (Equals(FocusMode.Row, _grid.FocusSettings.Mode))
                            {
                                gradientEndBackColor = PaintHelper.AlphaBlend(gradientEndBackColor, FocusColor);
                            }
                            else
                            {
                                if (_cell._column != null && _cell._column.Focused)
                                {
                                    gradientEndBackColor = PaintHelper.AlphaBlend(gradientEndBackColor, FocusColor);
                                }
                            }
                        }
                    }

                    if (_cell.Row != null && (_parts & PaintPart.Selection) != 0)
                    {
                        if (_cell.Row.Selected)
                        {
                            gradientEndBackColor = PaintHelper.AlphaBlend(gradientEndBackColor, SelectionColor);
                        }
                    }

                    if ((_parts & PaintPart.Highlighting) != 0)
                    {
                        if (_cell.RemainingHighlightTime.TotalMilliseconds > 0)
                        {
                            gradientEndBackColor = PaintHelper.AlphaBlend(gradientEndBackColor, _highlightColor);
                        }
                    }

                    if (_grid.impl.HotInspectedNode != null && _cell._row != null && ReferenceEquals(_grid.impl.HotInspectedNode, _cell._row.node))
                    {
                        gradientEndBackColor = PaintHelper.AlphaBlend(gradientEndBackColor, Preferences.Grid.HotInspectedObjectColor);
                    }

                    if (_cell._row != null && _cell._row.node.IsAddDataRowIndirectly && _cell._row.DataObject != null)
                    {
                        gradientEndBackColor = PaintHelper.AlphaBlend(gradientEndBackColor, Preferences.Grid.AddingDataRowColor);
                    }
                }

                // Returns a new Appearance; the one passed to the constructor stays as it was, so
                // repeated reads give the same result as long as the state is the same.
                return new Appearance(_appearance.ForeColor, backgroundColor, _appearance.GradientEnabled, gradientEndBackColor, _appearance.GradientDirection);
            }
        }

        /// <summary>
        /// Paints the selection frame of the cell.
        /// </summary>
        public void PaintSelection()
        {
            // Cells with no row get no selection frame.
            if (_measureOnly || _cell.Row == null)
            {
                return;
            }

            if (_cell.Row.Selected)
            {
                // The neighbouring rows decide which edges are framed: a block of adjacent
                // selected rows gets one outer frame, with a top edge only on its first row and a
                // bottom edge only on its last. The code treats a null neighbour as unselected.
                var upperRow = _grid.Rows[_cell.Row.VisibleIndex - 1];
                bool top = upperRow == null || !upperRow.Selected;
                var lowerRow = _grid.Rows[_cell.Row.VisibleIndex + 1];
                bool bottom = lowerRow == null || !lowerRow.Selected;
                // The selection color is drawn with full alpha (255) so the frame stays solid even
                // when the selection color is a translucent tint.
                _render.DrawFrame(Color.FromArgb(255, SelectionColor), _cell.VisibleBounds, ButtonBorderStyle.Solid, (top ? BorderSide.Top : BorderSide.None) | (bottom ? BorderSide.Bottom : BorderSide.None), this._graphics);
            }
        }

        /// <summary>
        /// Paints the focus frame of the cell when FocusMode is set to FocusMode.Cell.
        /// </summary>
        public void PaintCellFocus()
        {
            if (_measureOnly || _cell == null)
            {
                return;
            }

            // A focus frame is drawn only in cell focus mode; in row mode the focus shows only as
            // the background tint from FinalAppearance.
            if (Equals(FocusMode.Cell, _grid.FocusSettings.Mode))
            {
                if (_cell._row != null && _cell._row.Focused)
                {
                    if (_cell._column != null && _cell._column.Focused)
                    {
                        // The frame is dotted when selection is enabled, which keeps it distinct
                        // from the solid selection frame drawn over it.
                        _render.DrawFrame(Color.FromArgb(255, FocusColor), _cell.VirtualBounds, _grid.Selection.Enabled ? ButtonBorderStyle.Dotted : ButtonBorderStyle.Solid, this._graphics);
                    }
                }
            }
        }

        /// <summary>
        /// Paints the tooltip frame of the cell.
        /// </summary>
        public void PaintTooltipCellFrame()
        {
            // The grid's internal tooltip field is checked before the Tooltips property is read.
            if (_grid.impl._tooltips != null && _grid.Tooltips.CellFrameEnabled)
            {
                if (_grid.Tooltips.CurrentCell != null)
                {
                    // Only the cell the tooltip currently belongs to gets the frame, and only
                    // while the tooltip is showing.
                    if (Equals(_cell, _grid.Tooltips.CurrentCell))
                    {
                        if (_grid.Tooltips.IsTooltipVisible())
                        {
                            _render.DrawFrame(_grid.Tooltips.CellFrameColor, _cell.VirtualBounds, ButtonBorderStyle.Solid, this._graphics);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Paints the tooltip message image in the cell.
        /// </summary>
        public void PaintErrorMessageImage()
        {
            // Without a tooltip message, with the image turned off, or with no image or one of
            // zero size, nothing is drawn.
            if (string.IsNullOrEmpty(_cell.TooltipMessage))
            {
                return;
            }

            if (!_grid.Tooltips.CellMessageImageEnabled)
            {
                return;
            }

            var image = _grid.Tooltips.CellMessageImage;
            if (image == null)
            {
                return;
            }

            if (image.Width <= 0 || image.Height <= 0)
            {
                return;
            }

            // The rectangle starts at the cell's top-left corner, so TopLeft and any alignment not
            // listed below keep the image there.
            var rect = _cell.VirtualBounds;
            switch (_grid.Tooltips.CellMessageImageAlignment)
            {
                case ContentAlignment.TopCenter:
                    {
                        rect.X += (rect.Width - image.Width) / 2;
                        break;
                    }

                case ContentAlignment.TopRight:
                    {
                        rect.X = rect.Right - image.Width;
                        break;
                    }

                case ContentAlignment.MiddleLeft:
                    {
                        rect.Y += (rect.Height - image.Height) / 2;
                        break;
                    }

                case ContentAlignment.MiddleCenter:
                    {
                        rect.Y += (rect.Height - image.Height) / 2;
                        rect.X += (rect.Width - image.Width) / 2;
                        break;
                    }

                // Example: a cell at X=10, Y=20, 100 by 30 with a 16 by 16 image gives Y = 20 +
                // (30 - 16) / 2 = 27 and X = 110 - 16 = 94.
                case ContentAlignment.MiddleRight:
                    {
                        rect.Y += (rect.Height - image.Height) / 2;
                        rect.X = rect.Right - image.Width;
                        break;
                    }

                case ContentAlignment.BottomLeft:
                    {
                        rect.Y = rect.Bottom - image.Height;
                        break;
                    }

                case ContentAlignment.BottomCenter:
                    {
                        rect.Y = rect.Bottom - image.Height;
                        rect.X += (rect.Width - image.Width) / 2;
                        break;
                    }

                case ContentAlignment.BottomRight:
                    {
                        rect.Y = rect.Bottom - image.Height;
                        rect.X = rect.Right - image.Width;
                        break;
                    }
            }

            // The rectangle is cut to the image's own size, so the image keeps its size instead of
            // filling the cell.
            rect.Height = image.Height;
            rect.Width = image.Width;

            // Zero padding, centered and NotSet stretch make the renderer draw the image right in
            // the rectangle computed above.
            var settings = new ImageSettings();
            settings.Padding = new Padding(0, 0, 0, 0);
            settings.Alignment = ContentAlignment.MiddleCenter;
            settings.Stretch = ImageStretch.NotSet;
            this._render.DrawImage(image, settings, rect, this._graphics);
        }

        /// <summary>
        /// Paints the cell's image.
        /// </summary>
        public void PaintImage()
        {
            if (!_measureOnly)
            {
                if (_image != null && _image.Width > 0 && _image.Height > 0)
                {
                    // The image bounds come from the cell's virtual bounds and the image settings,
                    // the same settings PaintText uses when it reserves room for the image.
                    var bounds = PaintHelper.MeasureHeaderCaptionIconBounds(_image, _cell.VirtualBounds, ImageSettings);
                    if (bounds.Width > 0 && bounds.Height > 0)
                    {
                        _render.DrawImage(_image, ImageSettings, bounds, _graphics);
                    }
                }
            }
            else
            {
                // In a measure-only pass the image's pixel size is recorded instead of drawn; with
                // no image the earlier measured values stay.
                _imageMeasuredWidth = _image != null ? _image.Width : _imageMeasuredWidth;
                _imageMeasuredHeight = _image != null ? _image.Height : _imageMeasuredHeight;
            }
        }

        /// <summary>
        /// Paints the cell's text.
        /// </summary>
        public void PaintText()
        {
            if (!_measureOnly)
            {
                var bounds = _cell.VirtualBounds;
                // The text rectangle is what is left of the cell after the image's area, computed
                // from the image and its settings.
                bounds = PaintHelper.MeasureHeaderCaptionTextBounds(_imageSettings, _image, bounds);
                PaintText(_text, bounds);
            }
        }

        /// <summary>
        /// Paints the cell's text in specified rectangle.
        /// </summary>
        /// <param name="textToPaint">Text to paint.</param>
        /// <param name="rect">Bounds to fit the text in.</param>
        public void PaintText(string textToPaint, Rectangle rect)
        {
            // Draws nothing when the text settings are null or the text is empty. The rectangle is
            // passed by value, so the cuts below do not change the caller's rectangle.
            if (_textSettings != null && !string.IsNullOrEmpty(textToPaint))
            {
                using (Brush brush = new SolidBrush(_appearance.ForeColor))
                {
                    using (var format = new StringFormat())
                    {
                        format.Alignment = PaintHelper.ContentToStringAlignment(_textAlignment);
                        format.LineAlignment = PaintHelper.ContentToStringLineAlignment(_textAlignment);
                        // Builds the format flags from the text settings; with wrapping turned off
                        // NoWrap is set, so the text stays on one line and is cut by the Trimming
                        // mode.
                        format.FormatFlags = (_textSettings.RightToLeft ? StringFormatFlags.DirectionRightToLeft : 0)
                            | (_textSettings.VerticalOrientation ? StringFormatFlags.DirectionVertical : 0)
                            | (_textSettings.Wrapping ? 0 : StringFormatFlags.NoWrap);
                        format.Trimming = _textSettings.Trimming;

                        // Example: a 100 by 30 rectangle with left padding 2, right 3, top 1 and
                        // bottom 1 becomes 95 by 28, shifted right by 2 and down by 1.
                        rect.X += _textSettings.Padding.Left;
                        rect.Y += _textSettings.Padding.Top;
                        rect.Width -= _textSettings.Padding.Horizontal;
                        rect.Height -= _textSettings.Padding.Vertical;

                        if (_font == null)
                        {
                            // Stores the fallback in the field, so later calls and the Font getter
                            // use the renderer's default font.
                            _font = _render.DefaultFont;
                        }

                        var editor = _cell.Editor;
                        if (editor != null && editor.GetPaintValueSupported())
                        {
                            // Leaves room on the left for the value preview that PaintEditorValue
                            // draws when the editor supports painting values.
                            rect.X += Preferences.Grid.EditorPaintValueSize.Width;
                            rect.Width -= Preferences.Grid.EditorPaintValueSize.Width;
                        }

                        // With the editor part requested, drop-down and modal editors lose one
                        // scroll-bar width on the right, the width of the button PaintEditor draws
                        // there.
                        if ((_parts & PaintPart.Editor) != 0 && editor != null)
                        {
                            switch (editor.GetEditStyle())
                            {
                                case UITypeEditorEditStyle.DropDown:
                                case UITypeEditorEditStyle.Modal:
                                    rect.Width -= SystemInformation.VerticalScrollBarWidth;
                                    break;
                            }
                        }

                        // Padding and reserved areas can push the width or height to zero or
                        // below; then nothing is drawn.
                        if (rect.Width > 0 && rect.Height > 0)
                        {
                            _render.DrawText(textToPaint, _font, brush, rect, format, _graphics);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Paints editor button of the cell. 
        /// This helps to show editability of the cell.
        /// </summary>
        public void PaintEditor()
        {
            // Draws nothing in a measure-only pass, while in-place editing is off, for a cell that
            // is not editable, or while a column is being dragged.
            if (_measureOnly || !_grid.EditInPlace.Enabled)
            {
                return;
            }

            var cell = _cell;
            if (!cell.Editable || _grid.impl.MouseManager.IsColumnDragging)
            {
                return;
            }

            var rect = _cell.VirtualBounds;
            // The button is one vertical scroll-bar width wide but no wider than the cell.
            // Example: a cell at X=10 that is 100 wide, with a 17 pixel scroll bar, gets a button
            // at X=93, 17 wide.
            int buttonWidth = SystemInformation.VerticalScrollBarWidth;
            buttonWidth = Math.Min(buttonWidth, rect.Width);
            rect.X = rect.Right - buttonWidth;
            rect.Width = buttonWidth;
            rect.Height = Math.Min(Preferences.Grid.EditorPaintValueSize.Height + 2, rect.Height); // +2 = 1 pixel top and bottom margin
            // Middle alignments center the button vertically and bottom alignments put it at the
            // bottom; top alignments and any others leave it at the cell's top.
            switch (_textAlignment)
            {
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    {
                        var virtualBounds = _cell.VirtualBounds;
                        rect.Y = virtualBounds.Y + ((_cell.VirtualBounds.Height - rect.Height) / 2);
                        break;
                    }

                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    {
                        var bottomBounds = _cell.VirtualBounds;
                        rect.Y = bottomBounds.Bottom - rect.Height;
                        break;
                    }
            }

            // Drop-down editors get a combo arrow and modal editors a push button with an
            // ellipsis; other edit styles get no button.
            var editor = cell.Editor;
            if (editor != null)
            {
                switch (editor.GetEditStyle())
                {
                    case UITypeEditorEditStyle.DropDown:
                        ControlPaint.DrawComboButton(_graphics, rect, ButtonState.Normal);
                        break;

                    case UITypeEditorEditStyle.Modal:
                        ControlPaint.DrawButton(_graphics, rect, ButtonState.Normal);
                        using (var format = new StringFormat())
                        {
                            format.Alignment = StringAlignment.Center;
                            format.LineAlignment = StringAlignment.Center;
                            _graphics.DrawString("...", _render.DefaultFont, SystemBrushes.InfoText, rect, format);
                        }

                        break;
                }
            }

            // The hot frame is drawn on the cell under the mouse only while no cell is being
            // edited, the mouse is not captured and the cursor is really inside the cell's visible
            // bounds; otherwise it is drawn on the cell being edited.
            if (_grid.EditInPlace.HotFrameEnabled)
            {
                if (_grid.impl.editingCell == null && _grid.impl.MouseManager.GetHotCell() != null && !_grid.impl.MouseManager.IsCaptured
                    && _cell.VisibleBounds.Contains(_grid.PointToClient(Cursor.Position)) && Equals(cell, _grid.impl.MouseManager.GetHotCell()))
                {
                    _render.DrawFrame(_grid.EditInPlace.HotFrameColor, _cell.VisibleBounds, ButtonBorderStyle.Solid, _graphics);
                }
                else if (Equals(cell, _grid.impl.editingCell))
                {
                    _render.DrawFrame(_grid.EditInPlace.HotFrameColor, _cell.VisibleBounds, ButtonBorderStyle.Solid, _graphics);
                }
            }
        }

        /// <summary>
        /// Paints the cell's value using UITypeEditor.PaintValue method.
        /// </summary>
        public void PaintEditorValue()
        {
            if (_measureOnly)
            {
                return;
            }

            var editor = _cell.Editor;
            if (editor != null && editor.GetPaintValueSupported())
            {
                // The preview box sits 1 pixel in from the top-left corner and has the
                // preference's fixed size, the same width PaintText leaves free.
                var rect = _cell.VirtualBounds;
                rect = new Rectangle(rect.X + 1, rect.Y + 1, Preferences.Grid.EditorPaintValueSize.Width, Preferences.Grid.EditorPaintValueSize.Height);
                switch (_textAlignment)
                {
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.MiddleRight:
                        var virtualRect = _cell.VirtualBounds;
                        // Centers the box inside the cell less its 1 pixel margins. Example: a
                        // cell at Y=20, 30 high with a 16 pixel box gives Y = 20 + 1 + (30 - 2 -
                        // 16) / 2 = 27.
                        rect.Y = virtualRect.Y + 1 + ((_cell.VirtualBounds.Height - 2 - Preferences.Grid.EditorPaintValueSize.Height) / 2);
                        break;
                    case ContentAlignment.BottomLeft:
                    case ContentAlignment.BottomCenter:
                    case ContentAlignment.BottomRight:
                        // Bottom alignments keep a 1 pixel margin below the box.
                        rect.Y = _cell.VirtualBounds.Bottom - 1 - Preferences.Grid.EditorPaintValueSize.Height;
                        break;
                }

                // Any exception from the editor is swallowed, so a bad value only loses its
                // preview and the rest of the cell still paints.
                try
                {
                    editor.PaintValue(_cell.Value, _graphics, rect);
                }
                catch
                {
                    /* 
                     * e.g. The Image.FromStream method throws an OutOfMemoryException if the specified data stream doesn't contain a valid image, such as a Bitmap.
                     */
                }

                // DrawRectangle covers width + 1 by height + 1 pixels, so shrinking by one keeps
                // the border inside the preview box.
                rect.Width -= 1;
                rect.Height -= 1;
                _graphics.DrawRectangle(SystemPens.WindowText, rect);
            }
        }

        /// <summary>Gets or sets the highlight color of the cell.</summary>
        public Color HighlightColor
        {
            get
            {
                return this._highlightColor;
            }

            set
            {
                this._highlightColor = value;
            }
        }

        private Color SelectionColor
        {
            get
            {
                // A theme replaces the selection color only while the grid still uses the default
                // selection color; any custom color wins over the theme.
                Color color = _grid.Selection.Color;
                if (_grid.Theme != null && Equals(color, Preferences.Grid.SelectionColor))
                {
                    color = _grid.Theme.Renderer.GridRenderer.Appearance.Selection;
                }

                return color;
            }
        }

        private Color FocusColor
        {
            get
            {
                // A theme replaces the focus color only while the grid still uses the default
                // focus color; any custom color wins over the theme.
                Color color = _grid.FocusSettings.Color;
                if (_grid.Theme != null && Equals(color, Preferences.Grid.FocusColor))
                {
                    color = _grid.Theme.Renderer.GridRenderer.Appearance.Focus;
                }

                return color;
            }
        }
    }
}
