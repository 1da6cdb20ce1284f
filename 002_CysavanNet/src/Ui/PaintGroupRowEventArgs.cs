/*
 * Carries everything needed to draw a grouping row: grid, row, target and clip rectangles,
 * graphics, renderer, appearances, and text and image with their settings. Its paint methods can
 * be called one by one or together through PaintAll, which follows the PaintPart flags in a fixed
 * order so that later parts draw over earlier ones. Fill colors start from a base color and are
 * alpha-blended with focus, selection and hot-inspected tints. Theme colors replace the grid's
 * focus, selection and back colors when those still hold their default values. When measureOnly is
 * set, the background, image and text steps draw nothing, and PaintImage only records the image
 * height. A handler may change Font, Text, Image, Render, Parts, TextAlignment and Handled before
 * painting.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;

using Cysavan.Net.Internal;  // для ProxyAppearance
using Cysavan.Net.Data;      // для CustomProperty, IDataField
using Cysavan.Net.Editors; 
namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Аргументы отрисовки группы
    /// </summary>
    public sealed class PaintGroupRowEventArgs:EventArgs
    {
        private readonly Row _row;
        private readonly Rectangle _bounds;
        private readonly Rectangle _clipBounds;
        private readonly Graphics _graphics;
        private readonly Grid _grid;
        private readonly ProxyAppearance _rowSelectorAppearance;

        /// <summary>
        /// Internal and typed as ProxyAppearance so code in the assembly can reach it directly; the
        /// public Appearance property hands it out as Appearance.
        /// </summary>
        internal readonly ProxyAppearance _appearance;
        private readonly ImageSettings _imageSettings;
        private readonly TextSettings _textSettings;
        private ContentAlignment _textAlignment;
        private Font _font;
        private Image _image;
        private string _text;
        private bool _handled;
        private PaintPart _parts;
        private IRender _render;
        /// <summary>
        /// Written only by PaintImage in measure-only mode. It keeps its previous value when there
        /// is no image.
        /// </summary>
        internal int _imageMeasuredHeight;
        /// <summary>
        /// When true, PaintBackground, PaintImage and PaintText skip drawing.
        /// </summary>
        private readonly bool _measureOnly;
        private readonly Column _column;
        private readonly object _value;
        /// <summary>
        /// Конструктор аргументов отрисоки закэшированного поля
        /// </summary>
        internal PaintGroupRowEventArgs(
            Grid grid, 
            Row row,
            Font font,  
            ProxyAppearance appearance, 
            ProxyAppearance rowSelectorAppearance,
            Rectangle bounds,
            Rectangle clipBounds,
            Graphics graphics, 
            IRender render, 
            PaintPart parts,
            ImageSettings imageSettings, 
            TextSettings textSettings,
            ContentAlignment textAlignment, 
            Image image, 
            string text,
            bool measureOnly,
            Column column,
            object value
            )
        {
            this._grid = grid;
            this._row=row;
            this._font = font;
            this._appearance = appearance;
            this._rowSelectorAppearance = rowSelectorAppearance;
            this._bounds = bounds;
            this._clipBounds = clipBounds;
            this._graphics = graphics;
            this._render = render;
            this._parts = parts;
            this._imageSettings = imageSettings;
            this._textSettings = textSettings;
            this._textAlignment = textAlignment;
            this._image = image;
            this._text = text;
            this._measureOnly = measureOnly;
            this._column = column;
            this._value = value;
        }

        /// <summary>
        /// Грид
        /// </summary>
        public Grid Grid
        {
            get { return _grid; }
        }

        /// <summary>
        /// Строка
        /// </summary>
        public Row Row
        {
            get { return _row; }
        }

        /// <summary>
        /// Область для рисования
        /// </summary>
        public Rectangle RowSelectorBounds
        {
            // Read from the row on every access rather than stored.
            get { return _row.RowSelectorBounds; }
        }

        /// <summary>
        /// Получить область группы ячеек
        /// </summary>
        public Rectangle HierarchyBounds
        {
            // The row's hierarchical indent rectangle, filled by PaintHierarchyBackground.
            get { return _row.HierarchicalIndent; }
        }

        /// <summary>
        /// Параметры внешнего вида области группы ячеек
        /// </summary>
        public Appearance Appearance
        {
            get { return this._appearance; }
        }

        /// <summary>
        /// Параметры внешнего вида области выделения записи
        /// </summary>
        public Appearance RowSelectorAppearance
        {
            get { return _rowSelectorAppearance; }
        }

        /// <summary>
        /// Получить настройки текста
        /// </summary>
        public TextSettings TextSettings
        {
            get { return _textSettings; }
        }

        /// <summary>
        /// Получить настройки изображения
        /// </summary>
        public ImageSettings ImageSettings
        {
            get { return _imageSettings; }
        }

        /// <summary>
        /// Прямоугольник, в который рисуется поле
        /// </summary>
        public Rectangle Bounds
        {
            get { return _bounds; }
        }

        /// <summary>
        /// Прямоугольник, в пределах которого может идти отрисовка
        /// </summary>
        public Rectangle ClipBounds
        {
            get { return _clipBounds; }
        }

        /// <summary>
        /// Графика
        /// </summary>
        public Graphics Graphics
        {
            get { return _graphics; }
        }

        /// <summary>
        /// Шрифт
        /// </summary>
        public Font Font
        {
            get { return _font; }
            set { _font = value; }
        }

        /// <summary>
        /// Выравнивание текста
        /// </summary>
        public ContentAlignment TextAlignment
        {
            get { return _textAlignment; }
            set { _textAlignment = value; }
        }

        /// <summary>
        /// Изображение поля
        /// </summary>
        public Image Image
        {
            get { return _image; }
            set { _image = value; }
        }

        /// <summary>
        /// Отображаемый текст поля
        /// </summary>
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        /// <summary>
        /// Исполнитель отрисовки
        /// </summary>
        public IRender Render
        {
            get { return _render; }
            set { _render = value; }
        }

        /// <summary>
        /// Дополнительные указания для отрисовки ячейки
        /// </summary>
        public PaintPart Parts
        {
            get { return _parts; }
            set { _parts = value; }
        }

        /// <summary>
        /// Признак завершения отрисовки
        /// </summary>
        public bool Handled
        {
            get { return _handled; }
            set { _handled = value; }
        }

        /// <summary>
        /// Текущее значение объекта
        /// </summary>
        public object Value
        {
            get { return _value; }
        }

        /// <summary>
        /// Текущая колонка
        /// </summary>
        public Column Column
        {
            get { return _column; }
        }

        /// <summary>
        /// Нарисовать все
        /// </summary>
        public void PaintAll()
        {
            // Order matters: background first, then selector, indent, line, image and text, with
            // the selection and focus frames last so they end up on top.
            if ((this._parts & PaintPart.Background) != 0)
            {
                PaintBackground();
            }

            if ((this._parts & PaintPart.RowSelector) != 0)
            {
                PaintRowSelectorBackground();
                // Selector images are drawn only when the RowSelector flag is also set, so
                // RowSelectorImages on its own draws nothing.
                if ((this._parts & PaintPart.RowSelectorImages) != 0)
                {
                    PaintRowSelectorImages();
                }
            }

            if ((this._parts & PaintPart.HierarchicalLinesBackground) != 0)
            {
                PaintHierarchyBackground();
            }

            if ((this._parts & PaintPart.HorizontalLines) != 0)
            {
                PaintHorizontalLine();
            }

            if ((this._parts & PaintPart.Image) != 0)
            {
                PaintImage();
            }

            if ((this._parts & PaintPart.Text) != 0)
            {
                PaintText();
            }

            if ((this._parts & PaintPart.Selection) != 0)
            {
                PaintSelection();
            }

            if ((this._parts & PaintPart.Focus) != 0)
            {
                PaintFocus();
            }
        }

        /// <summary>
        /// Нарисовать текст
        /// </summary>
        public void PaintText()
        {
            if (!this._measureOnly)
            {
                Rectangle textRect = this.Bounds;
                // The text area is Bounds narrowed by PaintHelper.MeasureHeaderCaptionTextBounds
                // according to the image and its settings. PaintImage places the icon with the
                // matching MeasureHeaderCaptionIconBounds helper.
                textRect = PaintHelper.MeasureHeaderCaptionTextBounds(_imageSettings, _image, textRect);
                PaintText(_text, textRect);
            }
        }

        /// <summary>
        /// Draw text
        /// </summary>
        public void PaintText(string textToPaint, Rectangle rect)
        {
            // Nothing is drawn when there are no text settings or the text is null or empty.
            if (_textSettings != null && !String.IsNullOrEmpty(textToPaint))
            {
                using (Brush brush = new SolidBrush(_appearance.ForeColor))
                {
                    using (StringFormat format = new StringFormat())
                    {
                        format.Alignment = PaintHelper.ContentToStringAlignment(this._textAlignment);
                        format.LineAlignment = PaintHelper.ContentToStringLineAlignment(this._textAlignment);
                        // Flags combine per setting. For example, RightToLeft on,
                        // VerticalOrientation off and Wrapping off give DirectionRightToLeft |
                        // NoWrap.
                        format.FormatFlags = ((_textSettings.RightToLeft ? StringFormatFlags.DirectionRightToLeft : 0)
                            | (_textSettings.VerticalOrientation ? StringFormatFlags.DirectionVertical : 0)
                            | (_textSettings.Wrapping ? 0 : StringFormatFlags.NoWrap));
                        format.Trimming = _textSettings.Trimming;
                        // Padding shrinks the rectangle on every side. For example, a 100x20 rect
                        // with padding 4 left, 4 right, 2 top and 2 bottom moves by (4,2) and
                        // becomes 92x16.
                        rect.X += _textSettings.Padding.Left;
                        rect.Y += _textSettings.Padding.Top;
                        rect.Width -= _textSettings.Padding.Horizontal;
                        rect.Height -= _textSettings.Padding.Vertical;
                        // The fallback is stored in the field, so after this call the Font
                        // property returns the renderer's default font instead of null.
                        if (_font == null)
                        {
                            _font = _render.DefaultFont;
                        }

                        // Padding can leave a zero or negative size; drawing is then skipped.
                        if (rect.Width > 0 && rect.Height > 0)
                        {
                            _render.DrawText(textToPaint, _font, brush, rect, format, _graphics);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Нарисовать изображение
        /// </summary>
        public void PaintImage()
        {
            if (!this._measureOnly)
            {
                // paint icon
                if (_image != null && _image.Width > 0 && _image.Height > 0)
                {
                    // The icon rectangle is derived from Bounds and the image settings, and an
                    // empty result is not drawn.
                    Rectangle iconRect = PaintHelper.MeasureHeaderCaptionIconBounds(_image, Bounds, ImageSettings);
                    if (iconRect.Width > 0 && iconRect.Height > 0)
                    {
                        _render.DrawImage(_image, ImageSettings, iconRect, _graphics);
                    }
                }
            }
            else
            {
                // Measure-only pass: records the image's pixel height for the caller, or keeps the
                // previous value when the image is null.
                _imageMeasuredHeight = _image != null ? _image.Height : _imageMeasuredHeight;
            }
        }

        /// <summary>
        /// Paint the background
        /// </summary>
        public void PaintBackground()
        {
            if (!this._measureOnly)
            {
                // Fills with FinalAppearance, so focus, selection and hot-inspected tints are
                // already blended in, clipped to the clip rectangle.
                _render.Fill(FinalAppearance, Bounds, this._clipBounds, _graphics);
            }
        }

        /// <summary>
        /// Paint horizontal lines
        /// </summary>
        private void PaintHorizontalLine()
        {
            // The line runs from the selector's right edge to the left edge of Bounds, limited by
            // the clip. For example, a selector right edge of 20, Bounds.Left of 60 and clip
            // 0..500 give a line from x=20 to x=59.
            int xStart = Math.Max(RowSelectorBounds.Right, ClipBounds.Left);
            int xEnd = Math.Min(Bounds.Left, ClipBounds.Right);
            if (xStart < xEnd)
            {
                using (Pen pen = new Pen(this._grid.Appearance.HorizontalLinesColor))
                {
                    // Drawn on the last pixel row inside Bounds. The end is xEnd-1 because
                    // DrawLine includes both endpoints.
                    Graphics.DrawLine(pen, new Point(xStart, Bounds.Bottom - 1), new Point(xEnd - 1 , Bounds.Bottom - 1));
                }
            }
        }

        /// <summary>
        /// Отрисовать RowSelector
        /// </summary>
        public void PaintRowSelectorBackground()
        {
            Rectangle selectorRect = RowSelectorBounds;
            Rectangle intersectBounds = selectorRect;
            // The intersection only decides whether anything is visible; the full selector
            // rectangle is what gets drawn.
            intersectBounds.Intersect(ClipBounds);

            if (intersectBounds.Width > 0 && intersectBounds.Height > 0)
            {
                _render.DrawCaption(_rowSelectorAppearance, ElementState.Normal, selectorRect, BorderSide.All, Graphics);
            }
        }

        /// <summary>
        /// Отрисовать RowSelector
        /// </summary>
        public void PaintRowSelectorImages()
        {
            Rectangle selectorRect = RowSelectorBounds;
            Rectangle intersectBounds = selectorRect;
            intersectBounds.Intersect(ClipBounds);

            if (intersectBounds.Width > 0 && intersectBounds.Height > 0)
            {
                Image icon = null;
                // The focus marker takes precedence over the add-row icon, so a focused add row
                // shows the focus marker.
                if (_row.Focused)
                {
                    icon = Resources.bullet_triangle_blue;
                }
                else if (_row.node.IsAddDataRow)
                {
                    icon = Resources.icon_add;
                }

                if (icon != null)
                {
                    // A fresh ImageSettings centers the icon without stretching, independent of
                    // the row's own image settings.
                    ImageSettings settings = new ImageSettings();
                    settings.Stretch = ImageStretch.NotSet;
                    settings.Alignment = ContentAlignment.MiddleCenter;
                    _render.DrawImage(icon, settings, selectorRect, Graphics);
                }
            }
        }

        /// <summary>
        /// Нарисовать фон для групп узлов
        /// </summary>
        public void PaintHierarchyBackground()
        {
            Rectangle hierarchyBounds = HierarchyBounds;
            // Only the visible part of the indent is filled.
            hierarchyBounds.Intersect(ClipBounds);
            if (hierarchyBounds.Height > 0 && hierarchyBounds.Width > 0)
            {
                _render.Fill(FinalHierarchyBackgroundColor, hierarchyBounds, Graphics);
            }
        }

        /// <summary>
        /// Нарисовать маркер для фокусной записи
        /// </summary>
        public void PaintFocus()
        {
            // Drawn only in row focus mode and only for the focused row.
            if (_row != null && _grid.FocusSettings.Mode.Equals(FocusMode.Row) && _row.Focused)
            {
                if (_bounds.Width > 0 && _bounds.Height > 0)
                {
                    int selectorWidth = _grid.RowSelector.Visible ? _grid.RowSelector.Width : 0;
                    // The frame spans from the selector's right edge to the client width. For
                    // example, a visible selector 20 wide and a client width of 500 give x=20 and
                    // width 480.
                    Rectangle focusBounds = new Rectangle(selectorWidth, _bounds.Top, _grid.ClientRectangle.Width - selectorWidth, this._bounds.Height);
                    // Alpha is forced to 255 so the frame is opaque even if the focus color is
                    // translucent. The frame is dotted while selection is enabled and solid
                    // otherwise.
                    ControlPaint.DrawBorder(_graphics, focusBounds, Color.FromArgb(255, FocusColor), this._grid.Selection.Enabled ? ButtonBorderStyle.Dotted : ButtonBorderStyle.Solid);
                }
            }
        }

        /// <summary>
        /// Нарисовать маркер для выделенной позиции
        /// </summary>
        public void PaintSelection()
        {
            if (_row != null && _row.Selected)
            {
                if (_row.Selected)
                {
                    int selectorWidth = _grid.RowSelector.Visible ? _grid.RowSelector.Width : 0;
                    Rectangle temp = this._bounds;
                    // Extends the rectangle left to the selector edge while keeping its right
                    // edge. For example, Bounds X=60 and width 200 with a 20-wide selector give
                    // X=20 and width 240; only the left and right sides are drawn.
                    temp.Width += Math.Max(0, _bounds.X - selectorWidth);
                    temp.X = selectorWidth;
                    _render.DrawFrame(Color.FromArgb(255, SelectionColor), temp, ButtonBorderStyle.Solid, BorderSide.Left | BorderSide.Right, _graphics);
                }

                // Neighbors are fetched by visible index, and a null neighbor counts as
                // unselected. The top edge is drawn only when the row above is unselected and the
                // bottom edge only when the row below is, so a run of selected rows gets one outer
                // frame.
                Row previousRow = _grid.Rows[_row.VisibleIndex - 1];
                bool noPreviousSelection = previousRow == null ? true : !previousRow.Selected;
                Row nextRow = _grid.Rows[_row.VisibleIndex + 1];
                bool noNextSelection = nextRow == null ? true : !nextRow.Selected;
                BorderSide borderSides = (noPreviousSelection ? BorderSide.Top : BorderSide.None) | (noNextSelection ? BorderSide.Bottom : BorderSide.None);
                Rectangle selectionCap = _bounds;
                selectionCap.X = this._grid.RowSelector.Visible ? this._grid.RowSelector.Width : 0;
                // The cap covers only the strip between the selector edge and Bounds.X, and its
                // top and bottom edges come from the neighbor check above.
                selectionCap.Width = _bounds.X - selectionCap.X;
                _render.DrawFrame(Color.FromArgb(255, SelectionColor), selectionCap, ButtonBorderStyle.Solid, borderSides, _graphics);
            }
        }

        /// <summary>
        /// Получить окончательный цвет для заполнения области группы ячеек свойства
        /// </summary>
        public Color FinalHierarchyBackgroundColor
        {
            get
            {
                // Starts from the grid back color, theme-adjusted, then blends in focus and
                // selection. Each blend applies only if that part is requested and the row is in
                // that state.
                Color backColor = BackColor;
                if (_row != null && (_parts & PaintPart.Focus) != 0 && _row.Focused && _grid.FocusSettings.Mode.Equals(FocusMode.Row))
                {
                    backColor = PaintHelper.AlphaBlend(backColor, FocusColor);
                }

                if (_row != null && (_parts & PaintPart.Selection) != 0 && _row.Selected)
                {
                    backColor = PaintHelper.AlphaBlend(backColor, SelectionColor);
                }

                return backColor;
            }
        }

        /// <summary>
        /// Получить окончательные параметры внешнего вида ячейки свойства c учетом его состояния
        /// </summary>
        public Appearance FinalAppearance
        {
            get
            {
                // Starts from this appearance's back color and blends in focus, selection and then
                // hot-inspected tints in that order, each only when its condition holds.
                Color backColor = this._appearance.BackColor;

                if (_row != null && (_parts & PaintPart.Focus) != 0 && _row.Focused && _grid.FocusSettings.Mode.Equals(FocusMode.Row))
                {
                    backColor = PaintHelper.AlphaBlend(backColor, FocusColor);
                }

                if (_row != null && (_parts & PaintPart.Selection) != 0 && _row.Selected)
                {
                    backColor = PaintHelper.AlphaBlend(backColor, SelectionColor);
                }

                if (_grid.impl.HotInspectedNode != null && _row != null && object.ReferenceEquals(_grid.impl.HotInspectedNode, _row.node))
                {
                    backColor = PaintHelper.AlphaBlend(backColor, Preferences.Grid.HotInspectedObjectColor);
                }

                Color gradientEndColor = backColor;
                // The gradient end color gets the same blends only when a gradient is on and its
                // end differs from the start. Otherwise it equals the blended back color, which
                // gives a flat fill.
                if (this._appearance.GradientEnabled && !object.Equals(this._appearance.BackColor, this._appearance.GradientEndBackColor))
                {
                    gradientEndColor = this._appearance.GradientEndBackColor;
                    if (_row != null && (_parts & PaintPart.Focus) != 0 && _row.Focused && _grid.FocusSettings.Mode.Equals(FocusMode.Row))
                    {
                        gradientEndColor = PaintHelper.AlphaBlend(gradientEndColor, FocusColor);
                    }

                    if (_row != null && (_parts & PaintPart.Selection) != 0 && _row.Selected)
                    {
                        gradientEndColor = PaintHelper.AlphaBlend(gradientEndColor, SelectionColor);
                    }

                    if (_grid.impl.HotInspectedNode != null && _row != null && object.ReferenceEquals(_grid.impl.HotInspectedNode, _row.node))
                    {
                        gradientEndColor = PaintHelper.AlphaBlend(gradientEndColor, Preferences.Grid.HotInspectedObjectColor);
                    }
                }

                // A new Appearance is built on each read, so the stored appearance is never
                // modified.
                return new Appearance(_appearance.ForeColor, backColor, this._appearance.GradientEnabled, gradientEndColor, this._appearance.GradientDirection);
            }
        }

        Color SelectionColor
        {
            get
            {
                Color selectionColor = _grid.Selection.Color;
                // The theme's selection color is used only when the grid still has the default
                // selection color, so an explicitly chosen color takes precedence.
                if (_grid.Theme != null && object.Equals(selectionColor, Preferences.Grid.SelectionColor))
                {
                    selectionColor = _grid.Theme.Renderer.GridRenderer.Appearance.Selection;
                }

                return selectionColor;
            }
        }

        Color FocusColor
        {
            get
            {
                Color focusColor = _grid.FocusSettings.Color;
                // Same rule as SelectionColor: the theme's focus color replaces only the default
                // focus color.
                if (_grid.Theme != null && object.Equals(focusColor, Preferences.Grid.FocusColor))
                {
                    focusColor = _grid.Theme.Renderer.GridRenderer.Appearance.Focus;
                }

                return focusColor;
            }
        }

        Color BackColor
        {
            get
            {
                Color backColor = _grid.BackColor;
                // Under the WinForms ShouldSerialize convention, false means the grid's BackColor
                // was not explicitly set, so the theme's back color is used instead.
                if (this._grid.Theme != null && !_grid.ShouldSerializeBackColor())
                {
                    backColor = this._grid.Theme.Renderer.GridRenderer.Appearance.BackColor;
                }

                return backColor;
            }
        }
    }
}
