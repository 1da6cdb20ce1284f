/*
 * Holds everything needed to paint one grid cell and paints it. A caller builds it with the cell,
 * text, font, image, settings, colors, renderer and Graphics, and may change the mutable
 * properties before painting. PaintAll then runs each step whose PaintPart flag is set, in a fixed
 * back-to-front order: background, grid lines, image, editor value box, text, editor button, then
 * the selection, focus and tooltip overlays. In measure-only mode most steps draw nothing, and
 * PaintImage records the image size in the internal measured fields instead. FinalAppearance
 * blends focus, column, selection, highlight, inspection and add-row colors into the background
 * used by PaintBackground.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Only the grid's own code can create it, because the constructor is internal. Text, Font,
    /// TextAlignment, Image, Parts, Render and the highlight colors can be reassigned between
    /// construction and painting, and every paint method reads the current values.
    /// </summary>
    public sealed class PaintCellEventArgs : EventArgs
    {
        private readonly Cell _cell;
        private readonly Rectangle _clipBounds;
        private readonly Graphics _graphics;
        private readonly Grid _grid;
        private readonly ImageSettings _imageSettings;
        private readonly TextSettings _textSettings;
        private readonly Appearance _appearance;
        /// <summary>
        /// When true, most paint methods return without drawing, and PaintImage records the image
        /// size instead. PaintVerticalLine, PaintHorizontalLine, the two tooltip methods and
        /// PaintText(string, Rectangle) do not check it and draw regardless.
        /// </summary>
        private readonly bool _measureOnly;

        /// <summary>
        /// May be null after construction. PaintText then stores the renderer's default font here,
        /// so later reads of Font return that font.
        /// </summary>
        private Font _font;
        private bool _handled;
        private Image _image;
        /// <summary>
        /// Bit flags tested by PaintAll, FinalAppearance (Focus, Selection, Highlighting) and
        /// PaintText (Editor), so changing them affects both which steps run and how the background
        /// and text area are computed.
        /// </summary>
        private PaintPart _parts;
        private IRender _render;
        private string _text;
        private ContentAlignment _textAlignment;

        /// <summary>
        /// Written only by PaintImage in measure-only mode. When there is no image the previous
        /// value is kept, which starts at zero.
        /// </summary>
        internal int _imageMeasuredWidth;
        internal int _imageMeasuredHeight;

        /// <summary>
        /// An alpha of zero in _highlightForeColor means the text color is left unblended.
        /// _highlightColor is blended into the background only while the cell still has highlight
        /// time left.
        /// </summary>
        private Color _highlightColor;
        private Color _highlightForeColor;

        /// <summary>
        /// No argument is checked here, so the null checks in the Font and Render setters apply
        /// only to later assignments.
        /// </summary>
        internal PaintCellEventArgs(Grid grid, Cell cell, string text, Font font, TextSettings textSettings, ContentAlignment textAlignment, Image image, ImageSettings imageSettings, Appearance appearance, PaintPart parts, Rectangle clipBounds, IRender render, Graphics graphics, bool measureOnly, Color highlightColor, Color highlightForeColor)
        {
            _grid = grid;
            _cell = cell;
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
            _highlightForeColor = highlightForeColor;
        }

        #region Data + Properties

        public Grid Grid
        {
            get { return _grid; }
        }

        public Cell Cell
        {
            get { return _cell; }
        }

        /// <summary>
        /// PaintText() draws this value, and a null or empty string makes it draw nothing.
        /// </summary>
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        /// <summary>
        /// Null is rejected, but PaintText can still see a null font if one was passed to the
        /// constructor, and falls back to the renderer's default then.
        /// </summary>
        public Font Font
        {
            get { return _font; }
            set
            {
                if (value == null) throw new ArgumentNullException(BabelEncrypt.DecryptString("0kYcERM5cs9QTpd0fp/8i6xYNkmw7ST2PCv/rNjO0T4=", 57696));
                _font = value;
            }
        }

        public TextSettings TextSettings
        {
            get { return _textSettings; }
        }

        /// <summary>
        /// Sets the string alignment for the text and also the vertical placement of the editor
        /// button and of the paint-value box. Top alignments leave those at the cell top.
        /// </summary>
        public ContentAlignment TextAlignment
        {
            get { return _textAlignment; }
            set { _textAlignment = value; }
        }

        /// <summary>
        /// A null image or one with zero size makes PaintImage skip drawing. The image is also
        /// passed to the text-bounds measurement, so the image influences where the text goes.
        /// </summary>
        public Image Image
        {
            get { return _image; }
            set { _image = value; }
        }

        public ImageSettings ImageSettings
        {
            get { return _imageSettings; }
        }

        public Appearance Appearance
        {
            get { return _appearance; }
        }

        /// <summary>
        /// Clearing a flag before PaintAll skips that step. It also changes the FinalAppearance
        /// blending and whether PaintText reserves room for an editor button.
        /// </summary>
        public PaintPart Parts
        {
            get { return _parts; }
            set { _parts = value; }
        }

        public Rectangle ClipBounds
        {
            get { return _clipBounds; }
        }

        public Graphics Graphics
        {
            get { return _graphics; }
        }

        /// <summary>
        /// All fills, frames, images and text except the grid lines, the editor buttons and the
        /// paint-value outline go through this renderer.
        /// </summary>
        public IRender Render
        {
            get { return _render; }
            set
            {
                if (value == null) throw new ArgumentNullException(BabelEncrypt.DecryptString("0kYcERM5cs9QTpd0fp/8i6xYNkmw7ST2PCv/rNjO0T4=", 57696));
                _render = value;
            }
        }

        /// <summary>
        /// A flag for the caller to set or read. No method in this class reads it.
        /// </summary>
        public bool Handled
        {
            get { return _handled; }
            set { _handled = value; }
        }

        #endregion Data + Properties

        #region Methods

        /// <summary>
        /// Parts are painted in a fixed order so later layers cover earlier ones. The background
        /// comes first, then lines and content, and the selection, focus and tooltip overlays come
        /// last. Each flag is tested on its own; for example, Parts = Background | Text fills the
        /// cell and draws the text only.
        /// </summary>
        public void PaintAll()
        {
            if ((_parts & PaintPart.Background) != 0) PaintBackground();
            if ((_parts & PaintPart.VerticalLines) != 0) PaintVerticalLine();
            if ((_parts & PaintPart.HorizontalLines) != 0) PaintHorizontalLine();

            if ((_parts & PaintPart.Image) != 0) PaintImage();
            if ((_parts & PaintPart.EditorValue) != 0) PaintEditorValue();
            if ((_parts & PaintPart.Text) != 0) PaintText();
            if ((_parts & PaintPart.Editor) != 0) PaintEditor();

            if ((_parts & PaintPart.Selection) != 0) PaintSelection();
            if ((_parts & PaintPart.Focus) != 0) PaintCellFocus();
            if ((_parts & PaintPart.TooltipCellFrame) != 0) PaintTooltipCellFrame();
            if ((_parts & PaintPart.TooltipMessage) != 0) PaintErrorMessageImage();
        }

        /// <summary>
        /// The line is drawn only when the visible right edge equals the virtual right edge, so a
        /// cell cut off on the right gets no border there. Right is exclusive, so for X = 10 and
        /// Width = 50 the line runs at x = 59 from Top to Bottom - 1.
        /// </summary>
        public void PaintVerticalLine()
        {
            Rectangle rect = _cell.VirtualBounds;
            var visibleRect = _cell.VisibleBounds;
            if (visibleRect.Right == rect.Right)
            {
                using (var pen = new Pen(_grid.Appearance.VerticalLinesColor, 1))
                {
                    _graphics.DrawLine(pen, new Point(rect.Right - 1, rect.Top), new Point(rect.Right - 1, rect.Bottom - 1));
                }
            }
        }

        /// <summary>
        /// Cells without a row get no bottom line. The line sits on the last pixel row, Bottom - 1,
        /// inside the cell.
        /// </summary>
        private void PaintHorizontalLine()
        {
            if (_cell.Row != null)
            {
                Rectangle rect = _cell.VirtualBounds;
                using (var pen = new Pen(_grid.Appearance.HorizontalLinesColor, 1))
                {
                    _graphics.DrawLine(pen, new Point(rect.Left, rect.Bottom - 1), new Point(rect.Right - 1, rect.Bottom - 1));
                }
            }
        }

        /// <summary>
        /// FinalAppearance is recomputed on each call, so any change made earlier to Parts or the
        /// highlight colors takes effect here.
        /// </summary>
        public void PaintBackground()
        {
            if (_measureOnly) return;
            _render.Fill(FinalAppearance, _cell.VirtualBounds, _clipBounds, _graphics);
        }

        /// <summary>
        /// Draws an opaque frame around a selected row, with a top edge only where the row above is
        /// not selected and a bottom edge only where the row below is not. For example, if rows 3,
        /// 4 and 5 are selected, row 3 gets Top, row 5 gets Bottom and row 4 gets neither, so the
        /// block looks like one framed band.
        /// </summary>
        public void PaintSelection()
        {
            if (_measureOnly) return;
            if (_cell.Row == null) return;
            if (_cell.Row.Selected == false) return;

            Row rowAbove = _grid.Rows[_cell.Row.VisibleIndex - 1];
            // A null neighbouring row is treated as unselected, so the first and last rows still
            // get their outer edge.
            var hasNoSelectionAbove = rowAbove != null ? rowAbove.Selected == false : true;
            Row rowBelow = _grid.Rows[_cell.Row.VisibleIndex + 1];
            var hasNoSelectionBelow = rowBelow != null ? rowBelow.Selected == false : true;

            // The two optional flags are ORed as integers and then cast back, giving Top, Bottom,
            // both or none.
            BorderSide side = (BorderSide)(byte)((hasNoSelectionAbove ? (int)BorderSide.Top : 0) | (hasNoSelectionBelow ? (int)BorderSide.Bottom : 0));

            // The alpha is forced to 255 so the frame is solid even when the selection color is
            // translucent for background blending.
            _render.DrawFrame(Color.FromArgb(255, SelectionColor), _cell.VisibleBounds, ButtonBorderStyle.Solid, side, _graphics);
        }

        /// <summary>
        /// Draws only in cell focus mode, and only on the cell whose row and column are both
        /// focused. The frame is dotted when selection is enabled, so it stands apart from the
        /// solid selection frame.
        /// </summary>
        public void PaintCellFocus()
        {
            if (_measureOnly) return;
            if (_cell == null) return;
            if (!object.Equals(FocusMode.Cell, _grid.FocusSettings.Mode)) return;
            if (_cell._row == null || _cell._row.Focused == false) return;
            if (_cell._column == null || _cell._column.Focused == false) return;

            _render.DrawFrame(Color.FromArgb(255, FocusColor), _cell.VirtualBounds, _grid.Selection.Enabled ? ButtonBorderStyle.Dotted : ButtonBorderStyle.Solid, _graphics);
        }

        public void PaintTooltipCellFrame()
        {
            // The internal tooltip object is checked first, so the Tooltips property is consulted
            // only once it exists.
            if (_grid._impl._tooltips == null) return;
            if (_grid.Tooltips.CellFrameEnabled == false) return;
            if (_grid.Tooltips.CurrentCell == null) return;
            if (object.Equals(_cell, _grid.Tooltips.CurrentCell) == false) return;
            if (_grid.Tooltips.IsTooltipVisible() == false) return;

            _render.DrawFrame(_grid.Tooltips.CellFrameColor, _cell.VirtualBounds, ButtonBorderStyle.Solid, _graphics);
        }

        /// <summary>
        /// Places the grid's message image inside the cell according to the configured alignment,
        /// mirrored in right-to-left layouts. With a cell X = 0, Width = 100 and an image 16 wide,
        /// TopCenter gives X = 42 and TopRight gives X = 84. TopLeft keeps the cell's top-left
        /// corner.
        /// </summary>
        public void PaintErrorMessageImage()
        {
            if (string.IsNullOrEmpty(_cell.TooltipMessage)) return;
            if (_grid.Tooltips.CellMessageImageEnabled == false) return;

            Image image = _grid.Tooltips.CellMessageImage;
            if (image == null) return;
            if (image.Width <= 0 || image.Height <= 0) return;

            Rectangle rect = _cell.VirtualBounds;
            var imageAlignment = _grid.Tooltips.CellMessageImageAlignment;
            bool rightToLeft = _grid._impl.IsRightToLeft;
            if (rightToLeft) imageAlignment = PaintHelper.RtlTranslateContent(imageAlignment);
            switch (imageAlignment)
            {
                case ContentAlignment.TopLeft:
                    break;

                case ContentAlignment.TopCenter:
                    rect.X += (rect.Width - image.Width) / 2;
                    break;

                case ContentAlignment.TopRight:
                    rect.X = rect.Right - image.Width;
                    break;

                case ContentAlignment.MiddleLeft:
                    rect.Y += (rect.Height - image.Height) / 2;
                    break;

                case ContentAlignment.MiddleCenter:
                    rect.Y += (rect.Height - image.Height) / 2;
                    rect.X += (rect.Width - image.Width) / 2;
                    break;

                case ContentAlignment.MiddleRight:
                    rect.Y += (rect.Height - image.Height) / 2;
                    rect.X = rect.Right - image.Width;
                    break;

                case ContentAlignment.BottomLeft:
                    rect.Y = rect.Bottom - image.Height;
                    break;

                case ContentAlignment.BottomCenter:
                    rect.Y = rect.Bottom - image.Height;
                    rect.X += (rect.Width - image.Width) / 2;
                    break;

                case ContentAlignment.BottomRight:
                    rect.Y = rect.Bottom - image.Height;
                    rect.X = rect.Right - image.Width;
                    break;
            }
            // The size is set only after positioning, because the offsets above need the cell's
            // own width and height.
            rect.Height = image.Height;
            rect.Width = image.Width;

            // Zero padding, centered alignment and no stretch make the renderer draw the image at
            // its natural size inside the exact rectangle computed above.
            var settings = new ImageSettings();
            settings.Padding = new Padding(0);
            settings.Alignment = ContentAlignment.MiddleCenter;
            settings.Stretch = ImageStretch.NotSet;
            _render.DrawImage(image, PaintHelper.RtlTranslateSettings(settings, _grid), rect, _graphics);
        }

        /// <summary>
        /// In paint mode, the image is drawn into bounds computed from the right-to-left translated
        /// image settings, and nothing is drawn when those bounds come out empty. In measure mode,
        /// nothing is drawn and only the image size is stored.
        /// </summary>
        public void PaintImage()
        {
            if (_measureOnly == false)
            {
                if (_image != null)
                    if (_image.Width > 0 && _image.Height > 0)
                    {
                        Rectangle imageRect = PaintHelper.MeasureHeaderCaptionIconBounds(_image, _cell.VirtualBounds, PaintHelper.RtlTranslateSettings(this.ImageSettings, _grid));
                        if (imageRect.Width > 0 && imageRect.Height > 0)
                        {
                            _render.DrawImage(_image, PaintHelper.RtlTranslateSettings(this.ImageSettings, _grid), imageRect, _graphics);
                        }
                    }
            }
            else
            {
                _imageMeasuredWidth = _image != null ? _image.Width : _imageMeasuredWidth;
                _imageMeasuredHeight = _image != null ? _image.Height : _imageMeasuredHeight;
            }
        }

        /// <summary>
        /// The text area is the cell bounds minus the space the image layout takes, so the text
        /// does not overlap the image.
        /// </summary>
        public void PaintText()
        {
            if (_measureOnly) return;

            Rectangle rect = _cell.VirtualBounds;
            rect = PaintHelper.MeasureHeaderCaptionTextBounds(_imageSettings, _image, rect, _grid._impl.IsRightToLeft);

            PaintText(_text, rect);
        }

        /// <summary>
        /// The text color is the appearance fore color, blended first with the highlight fore color
        /// and then with the column's cell fore color. Each blend is skipped when that color has
        /// alpha zero. Nothing is drawn without text settings or text.
        /// </summary>
        public void PaintText(string textToPaint, Rectangle rect)
        {
            if (_textSettings == null) return;
            if (string.IsNullOrEmpty(textToPaint)) return;

            var foreColor = _appearance.ForeColor;
            if (_highlightForeColor.A > 0) foreColor = PaintHelper.AlphaBlend(foreColor, _highlightForeColor);

            if (_cell._column != null)
            {
                if (_cell._column.Appearance.CellForeColor.A > 0) foreColor = PaintHelper.AlphaBlend(foreColor, _cell._column.Appearance.CellForeColor);
            }

            using (Brush foreBrush = new SolidBrush(foreColor))
            {
                using (var format = new StringFormat())
                {
                    bool isRightToLeft = _grid._impl.IsRightToLeft;

                    // Horizontal alignment is mirrored for right-to-left grids, while vertical
                    // line alignment follows TextAlignment alone.
                    format.Alignment = PaintHelper.ContentToStringAlignment(_textAlignment, _grid._impl.IsRightToLeft);
                    format.LineAlignment = PaintHelper.ContentToStringLineAlignment(this.TextAlignment);
                    // Each setting contributes a flag or zero. NoWrap is added when wrapping is
                    // off, and the direction flags when the setting is on.
                    format.FormatFlags = (_textSettings.RightToLeft ? StringFormatFlags.DirectionRightToLeft : 0) |
                        (_textSettings.VerticalOrientation ? StringFormatFlags.DirectionVertical : 0) |
                        (_textSettings.Wrapping ? 0 : StringFormatFlags.NoWrap);
                    format.Trimming = _textSettings.Trimming;

                    // Padding shrinks the rectangle from all sides; a rectangle 0,0,100,20 with
                    // padding 2 on every side becomes 2,2,96,16.
                    rect.X += _textSettings.Padding.Left;
                    rect.Y += _textSettings.Padding.Top;
                    rect.Width -= _textSettings.Padding.Horizontal;
                    rect.Height -= _textSettings.Padding.Vertical;

                    if (_font == null) _font = _render.DefaultFont;

                    // When PaintValue is enabled
                    System.Drawing.Design.UITypeEditor editor = _cell.Editor;
                    // Makes room for the paint-value box drawn by PaintEditorValue. In
                    // left-to-right layouts the text moves right past it. In right-to-left layouts
                    // only the width shrinks, because the box sits at the right edge.
                    if (editor != null && editor.GetPaintValueSupported())
                    {
                        if (!isRightToLeft) rect.X += Preferences.Grid.EditorPaintValueSize.Width;
                        rect.Width -= Preferences.Grid.EditorPaintValueSize.Width;
                    }

                    // When Editor is shown
                    if ((_parts & PaintPart.Editor) != 0 && editor != null)
                    {
                        Cell hotInfo = _grid._impl.MouseManager.GetHotCell();
                        // Hovering counts only while no cell is being edited, matching the test
                        // PaintEditor uses.
                        bool isMouseOverCell = (_grid._impl._editingCell == null && hotInfo != null && object.Equals(hotInfo, _cell));
                        bool isEditorActive = (_grid._impl._editingCell != null && object.Equals(_grid._impl._editingCell, _cell));

                        if (isEditorActive || isMouseOverCell)
                        {
                            if (_cell._column != null && _cell._column.Editable)
                            {
                                var attributes = editor.GetEditStyle();
                                switch (attributes)
                                {
                                    case System.Drawing.Design.UITypeEditorEditStyle.Modal:
                                    case System.Drawing.Design.UITypeEditorEditStyle.DropDown:
                                        rect.Width -= SystemInformation.VerticalScrollBarWidth;
                                        // In right-to-left layouts the button is at the left edge,
                                        // so the text also moves right by the button width.
                                        if (isRightToLeft) rect.X += SystemInformation.VerticalScrollBarWidth;
                                        break;

                                    default:
                                        break;
                                }
                            }
                        }
                    }

                    // Padding and reservations can use up the whole cell, and then nothing is
                    // drawn.
                    if (rect.Width > 0 && rect.Height > 0)
                    {
                        _render.DrawText(textToPaint, _font, foreBrush, rect, format, _graphics);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the editor button, and optionally a hot frame, only when in-place editing is
        /// enabled, the cell is editable, no column is being dragged, and the cell is being edited
        /// or hovered.
        /// </summary>
        public void PaintEditor()
        {
            if (_measureOnly) return;
            if (_grid.EditInPlace.Enabled == false) return;
            if (_cell.Editable == false) return;
            if (_grid._impl.MouseManager.IsColumnDragging) return;

            bool isRightToLeft = _grid._impl.IsRightToLeft;

            Cell hotInfo = _grid._impl.MouseManager.GetHotCell();
            bool isMouseOverCell = (_grid._impl._editingCell == null && hotInfo != null && object.Equals(hotInfo, _cell));
            bool isEditorActive = (_grid._impl._editingCell != null && object.Equals(_grid._impl._editingCell, _cell));

            if (isEditorActive || isMouseOverCell)
            {
                // The button is one scrollbar width wide, capped by the cell width, and sits at
                // the right edge, or at the left edge in right-to-left layouts.
                int visibleWidth = Math.Min(SystemInformation.VerticalScrollBarWidth, _cell.VirtualBounds.Width);
                Rectangle buttonRect = _cell.VirtualBounds;
                buttonRect.X = buttonRect.Right - visibleWidth;
                buttonRect.Width = visibleWidth;
                if (isRightToLeft) buttonRect.X = _cell.VirtualBounds.Left;
                // The height is the paint-value height plus 2, capped by the cell height. For a
                // cell 30 high and a button 18 high, middle alignment gives Y = Top + 6.
                buttonRect.Height = Math.Min(Preferences.Grid.EditorPaintValueSize.Height + 2, buttonRect.Height);
                switch (_textAlignment)
                {
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.MiddleRight:
                        buttonRect.Y = _cell.VirtualBounds.Top + (_cell.VirtualBounds.Height - buttonRect.Height) / 2;
                        break;

                    case ContentAlignment.BottomLeft:
                    case ContentAlignment.BottomCenter:
                    case ContentAlignment.BottomRight:
                        buttonRect.Y = _cell.VirtualBounds.Bottom - buttonRect.Height;
                        break;
                }

                var editor = _cell.Editor;
                if (editor != null)
                {
                    var editorStyle = editor.GetEditStyle();
                    switch (editorStyle)
                    {
                        case System.Drawing.Design.UITypeEditorEditStyle.DropDown:

                            // Drop-down editors get a combo arrow button, and modal editors get a
                            // push button with a centered caption.
                            if (buttonRect.Width > 0 && buttonRect.Height > 0) ControlPaint.DrawComboButton(_graphics, buttonRect, ButtonState.Normal);
                            break;

                        case System.Drawing.Design.UITypeEditorEditStyle.Modal:

                            if (buttonRect.Width > 0 && buttonRect.Height > 0) ControlPaint.DrawButton(_graphics, buttonRect, ButtonState.Normal);

                            using (var buttonTextStringFormat = new StringFormat())
                            {
                                buttonTextStringFormat.Alignment = StringAlignment.Center;
                                buttonTextStringFormat.LineAlignment = StringAlignment.Center;
                                _graphics.DrawString(BabelEncrypt.DecryptString("", 58501), _render.DefaultFont, SystemBrushes.InfoText, buttonRect, buttonTextStringFormat);
                            }
                            break;
                    }
                }

                if (_grid.EditInPlace.HotFrameEnabled) // Editing hot frame
                {
                    if (_grid._impl._editingCell == null && _grid._impl.MouseManager.GetHotCell() != null && _grid._impl.MouseManager.IsCaptured == false &&
                        _cell.VisibleBounds.Contains(_grid.PointToClient(Cursor.Position)) &&
                        object.Equals(_cell, _grid._impl.MouseManager.GetHotCell()) || object.Equals(_cell, _grid._impl._editingCell))
                    {
                        // When a theme is set, its editor hot frame color is used instead of the
                        // grid's own setting.
                        var editorHotFrameColor = _grid.Theme != null ? _grid.Theme.Renderers.GridRenderer.Appearance.EditorHotFrameColor : _grid.EditInPlace.HotFrameColor;
                        _render.DrawFrame(editorHotFrameColor, _cell.VisibleBounds, ButtonBorderStyle.Solid, _graphics);
                    }
                }
            }
        }

        /// <summary>
        /// Lets the editor draw a small preview of the cell value, inset 1 pixel from the cell's
        /// left edge, or from the right edge in right-to-left layouts, and aligned vertically like
        /// the text. For a cell top 0 and height 24 with a box 16 high, middle alignment gives Y =
        /// 1 + (24 - 2 - 16) / 2 = 4.
        /// </summary>
        public void PaintEditorValue()
        {
            if (_measureOnly) return;

            System.Drawing.Design.UITypeEditor editor = _cell.Editor;
            if (editor != null && editor.GetPaintValueSupported())
            {
                bool isRightToLeft = _grid._impl.IsRightToLeft;

                Rectangle paintValueRect = _cell.VirtualBounds;
                paintValueRect = new Rectangle(paintValueRect.X + 1, paintValueRect.Y + 1, Preferences.Grid.EditorPaintValueSize.Width, Preferences.Grid.EditorPaintValueSize.Height);
                if (isRightToLeft) paintValueRect.X = _cell.VirtualBounds.Right - paintValueRect.Width - 1;
                switch (_textAlignment)
                {
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.MiddleRight:
                        paintValueRect.Y = _cell.VirtualBounds.Top + 1 + (_cell.VirtualBounds.Height - 2 - Preferences.Grid.EditorPaintValueSize.Height) / 2;
                        break;

                    case ContentAlignment.BottomLeft:
                    case ContentAlignment.BottomCenter:
                    case ContentAlignment.BottomRight:
                        paintValueRect.Y = _cell.VirtualBounds.Bottom - 1 - Preferences.Grid.EditorPaintValueSize.Height;
                        break;
                }

                // Any exception from the editor's PaintValue is discarded, so the outline and the
                // other paint steps still run.
                try { editor.PaintValue(_cell.Value, _graphics, paintValueRect); }
                catch { }

                // DrawRectangle covers Width + 1 by Height + 1 pixels, so shrinking by one keeps
                // the outline the same size as the preview box.
                paintValueRect.Width -= 1;
                paintValueRect.Height -= 1;
                _graphics.DrawRectangle(SystemPens.WindowText, paintValueRect);
            }
        }

        #endregion Methods

        #region Implementation

        /// <summary>
        /// Blended into the background by FinalAppearance while the cell's remaining highlight time
        /// is positive.
        /// </summary>
        public Color HighlightColor
        {
            get { return _highlightColor; }
            set { _highlightColor = value; }
        }

        /// <summary>
        /// Blended into the text color by PaintText when its alpha is above zero.
        /// </summary>
        public Color HighlightForeColor
        {
            get { return _highlightForeColor; }
            set { _highlightForeColor = value; }
        }

        /// <summary>
        /// Builds a new Appearance on each read. The back color is blended in this order: focus,
        /// column cell color, selection, highlight, hot-inspected row and add-row tint. Later
        /// layers sit on top of earlier ones. Focus tints the whole row in row mode, and only the
        /// focused column's cell otherwise.
        /// </summary>
        public Appearance FinalAppearance
        {
            get
            {
                var backColor = _appearance.BackColor;
                if (_cell.Row != null)
                {
                    if ((_parts & PaintPart.Focus) != 0)
                        if (_cell.Row.Focused)
                        {
                            var mode = _grid.FocusSettings.Mode;
                            if (object.Equals(FocusMode.Row, mode)) backColor = PaintHelper.AlphaBlend(backColor, this.FocusColor);
                            else if (_cell._column != null)
                                if (_cell._column.Focused) backColor = PaintHelper.AlphaBlend(backColor, this.FocusColor);
                        }
                }

                Color finalBackColor;
                if (_cell._column != null)
                {
                    finalBackColor = _cell._column.Appearance.CellBackColor;
                    if (finalBackColor.A > 0) backColor = PaintHelper.AlphaBlend(backColor, _cell._column.Appearance.CellBackColor);
                }

                if (_cell.Row != null && (_parts & PaintPart.Selection) != 0)
                    if (_cell.Row.Selected)
                    {
                        backColor = PaintHelper.AlphaBlend(backColor, this.SelectionColor);
                    }

                if ((_parts & PaintPart.Highlighting) != 0)
                {
                    var time = _cell.RemainingHighlightTime;
                    if (time.TotalMilliseconds > 0 && _cell._row != null && _cell._column != null)
                    {
                        backColor = PaintHelper.AlphaBlend(backColor, _highlightColor);
                    }
                }

                if (_grid._impl.HotInspectedNode != null && _cell._row != null && _grid._impl.HotInspectedNode == _cell._row.node) backColor = PaintHelper.AlphaBlend(backColor, Preferences.Grid.HotInspectedObjectColor);

                if (_cell._row != null && _cell._row.node.IsAddDataRowIndirectly && _cell._row.DataObject != null)
                        backColor = PaintHelper.AlphaBlend(backColor, _grid.Theme != null ? _grid.Theme.Renderers.GridRenderer.Appearance.AddRowColor : Preferences.Grid.AddingDataRowColor);

                // Without a gradient, or when the start and end colors are equal, the end color is
                // the blended start color, so the fill looks uniform.
                var finalBackColor2 = backColor;

                // With a real gradient, the end color goes through the same blending chain, so
                // focus and selection tint both ends alike.
                if (_appearance.GradientEnabled && !object.Equals(_appearance.BackColor, _appearance.GradientEndBackColor))
                {
                    finalBackColor2 = _appearance.GradientEndBackColor;
                    if (_cell.Row != null)
                    {
                        if ((_parts & PaintPart.Focus) != 0)
                            if (_cell.Row.Focused)
                            {
                                var mode = _grid.FocusSettings.Mode;
                                if (object.Equals(FocusMode.Row, mode)) finalBackColor2 = PaintHelper.AlphaBlend(finalBackColor2, this.FocusColor);
                                else if (_cell._column != null)
                                    if (_cell._column.Focused) finalBackColor2 = PaintHelper.AlphaBlend(finalBackColor2, this.FocusColor);
                            }
                    }

                    if (_cell._column != null)
                    {
                        if (_cell._column.Appearance.CellBackColor.A > 0)
                            finalBackColor2 = PaintHelper.AlphaBlend(finalBackColor2, _cell._column.Appearance.CellBackColor);
                    }

                    if (_cell.Row != null && (_parts & PaintPart.Selection) != 0)
                        if (_cell.Row.Selected)
                        {
                            finalBackColor2 = PaintHelper.AlphaBlend(finalBackColor2, this.SelectionColor);
                        }

                    if ((_parts & PaintPart.Highlighting) != 0)
                    {
                        if (_cell.RemainingHighlightTime.TotalMilliseconds > 0)
                        {
                            finalBackColor2 = PaintHelper.AlphaBlend(finalBackColor2, _highlightColor);
                        }
                    }

                    if (_grid._impl.HotInspectedNode != null && _cell._row != null && _grid._impl.HotInspectedNode == _cell._row.node) finalBackColor2 = PaintHelper.AlphaBlend(finalBackColor2, Preferences.Grid.HotInspectedObjectColor);

                    if (_cell._row != null && _cell._row.node.IsAddDataRowIndirectly && _cell._row.DataObject != null)
                            finalBackColor2 = PaintHelper.AlphaBlend(finalBackColor2, _grid.Theme != null ? _grid.Theme.Renderers.GridRenderer.Appearance.AddRowColor : Preferences.Grid.AddingDataRowColor);
                }

                return new Appearance(_appearance.ForeColor, backColor, _appearance.GradientEnabled, finalBackColor2, _appearance.GradientDirection);
            }
        }

        /// <summary>
        /// A theme replaces the selection color only while the grid still uses the default
        /// preference value, so an explicitly set color wins over the theme.
        /// </summary>
        private Color SelectionColor
        {
            get
            {
                var mode = _grid.Selection.Color;
                if (_grid.Theme != null)
                    if (mode == Preferences.Grid.SelectionColor) mode = _grid.Theme.Renderers.GridRenderer.Appearance.SelectionColor;

                return mode;
            }
        }

        /// <summary>
        /// As with SelectionColor, the theme's focused-row color is used only when the grid's focus
        /// color equals the default preference.
        /// </summary>
        private Color FocusColor
        {
            get
            {
                var mode = _grid.FocusSettings.Color;
                if (_grid.Theme != null)
                {
                    if (mode == Preferences.Grid.FocusColor) mode = _grid.Theme.Renderers.GridRenderer.Appearance.FocusedRowColor;
                }
                return mode;
            }
        }

        #endregion Implementation
    }
}
