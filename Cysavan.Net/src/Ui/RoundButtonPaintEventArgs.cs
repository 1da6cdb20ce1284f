/*
 * Holds what is needed to paint one RoundButton. The control, appearance, drawing surface and clip
 * rectangle are fixed at construction, while text, image, font, renderer and the set of parts to
 * draw can be replaced before painting. PaintAll draws the background, then the image, then the
 * text, each only when its flag is set in Parts. Image and text painting share one layout that
 * ComputeBounds builds on first use and then keeps, so later changes to Text, Image or Font do not
 * move the computed rectangles. Handled is only stored here.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Theming;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Представляет параметры события <see cref="System.Windows.Forms.Control.Paint"/> элемента <see cref="RoundButton
    /// "/>.
    /// </summary>
    public sealed class RoundButtonPaintEventArgs: EventArgs
    {
        private readonly Appearance _appearance;
        private readonly Rectangle  _clipRectangle;
        private readonly RoundButton  _control;
        private readonly Graphics  _graphics;

        private Font              _font;
        private TextFormatFlags   _formatFlags;
        private bool              _handled;
        private Image             _image;
        /// <summary>
        /// Becomes true after the first ComputeBounds and never goes back, so the layout and format
        /// flags are computed once per instance.
        /// </summary>
        private bool              _initialized;
        /// <summary>
        /// Defaults to all parts, so PaintAll draws everything unless a handler clears some flags.
        /// </summary>
        private RoundButton.PaintPart      _parts = RoundButton.PaintPart.All;
        /// <summary>
        /// Both layout rectangles stay empty until PaintText or PaintImage runs ComputeBounds,
        /// which fills them through out parameters.
        /// </summary>
        private Rectangle         _rcImage;
        private Rectangle         _rcText;
        private IRoundButtonRenderer       _renderer;
        private string            _text;

        internal RoundButtonPaintEventArgs(RoundButton roundButton, Appearance appearance, IRoundButtonRenderer renderer,
            string text, Font font, Image image, Graphics graphics, Rectangle clipRectangle)
        {
            _control = roundButton;
            _appearance = appearance;
            _renderer = renderer;
            _text = text;
            _font = font;
            _image = image;
            _graphics = graphics;
            _clipRectangle = clipRectangle;
        }

        /// <summary>Указывает какие разделы кнопки будут нарисованны.</summary>
        /// <returns>Флаг перечисления <see cref="RoundButton.PaintPart"/> определяющий какие разделы рисовать.</returns>
        public RoundButton.PaintPart Parts
        {
            get { return _parts; }
            set { _parts = value; }
        }

        /// <summary>Текст кнопки.</summary>
        /// <returns>Текст кнопки.</returns>
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        /// <summary>Изображение кнопки.</summary>
        /// <returns>Изображение кнопки.</returns>
        public Image Image
        {
            get { return _image; }
            set { _image = value; }
        }

        /// <summary>Отвечает за графическое представление кнопки.</summary>
        /// <returns>Объект <see cref="Cysavan.Net.Theming.IRoundButtonRenderer"/> отвечающий за отображение кнопки.</returns>
        public IRoundButtonRenderer Renderer
        {
            get { return _renderer; }
            set
            {
                // Null is rejected because every paint method calls the renderer without a check.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                _renderer = value;
            }
        }

        /// <summary>Шрифт используемый кнопкой.</summary>
        /// <returns>Шрифт используемый кнопкой.</returns>
        public Font Font
        {
            get { return _font; }
            set
            {
                // Null is rejected because ComputeBounds passes the font to the text and image
                // layout.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                _font = value;
            }
        }

        /// <summary>Указывает было ли обработано событие рендеринга.</summary>
        /// <returns>Значение <see langword="true "/>если обработанно; в противном случае значение <see langword=
        /// "false"/>.</returns>
        /// <remarks>
        /// Данное свойство указывает стоит ли вызывать обработчик рендеринга
        /// <see cref="Renderer"/>.
        /// </remarks>
        public bool Handled
        {
            get { return _handled; }
            set { _handled = value; }
        }

        /// <summary><see cref="Appearance"/> of control.</summary>
        public Appearance Appearance
        {
            get { return _appearance; }
        }

        /// <summary>Прямоугольник ограничивший область для перерисовки.</summary>
        /// <returns>Прямоугольник ограничивший область для перерисовки.</returns>
        public Rectangle ClipRectangle
        {
            get { return _clipRectangle; }
        }

        /// <summary>Элемент управления перерисовка которого вызвала событие.</summary>
        /// <returns>Элемент управления перерисовка которого вызвала событие.</returns>
        public RoundButton Control
        {
            get { return _control; }
        }

        /// <summary>Поверхность рисования для визуализации элемента управления.</summary>
        /// <returns>Поверхность рисования для визуализации элемента управления.</returns>
        public Graphics Graphics
        {
            get { return _graphics; }
        }

        /// <summary>Отрисовавывает все части кнопки.</summary>
        public void PaintAll()
        {
            // The fixed order puts the image over the background and the text over both.
            if ((_parts & RoundButton.PaintPart.Background) != 0)
            {
                PaintBackground();
            }
            if ((_parts & RoundButton.PaintPart.Image) != 0)
            {
                PaintImage();
            }
            if ((_parts & RoundButton.PaintPart.Text) != 0)
            {
                PaintText();
            }
        }

        /// <summary>Отрисовывает текст на кнопке.</summary>
        public void PaintText()
        {
            // ComputeBounds must run first because it sets both _formatFlags and _rcText, and
            // DrawText uses them.
            ComputeBounds();
            _renderer.DrawText(_control, _appearance, Text, _formatFlags, _graphics, _rcText);
        }

        /// <summary>Отрисовывает изображение на кнопке.</summary>
        public void PaintImage()
        {
            ComputeBounds();
            _renderer.DrawImage(_control, _appearance, Image, _graphics, _rcImage);
        }

        /// <summary>Отрисовывает задний фон кнопки.</summary>
        public void PaintBackground()
        {
            // The background is drawn into the clip rectangle and needs no text or image layout,
            // so ComputeBounds is not called.
            _renderer.DrawBackground(_control, _appearance, _graphics, _clipRectangle);
        }

        private void ComputeBounds()
        {
            if (!_initialized)
            {
                ContentAlignment textAlign = _control.TextAlign;
                ContentAlignment imageAlign = _control.ImageAlign;
                TextImageRelation textImageRelation = _control.TextImageRelation;
                // Without an image the layout gets a zero size, so it reserves no space for one.
                Size imageSize = Image != null ? Image.Size : Size.Empty;
                bool isRightToLeft = PaintHelper.IsRightToLeft(_control);
                _formatFlags = _control.CreateTextFormatFlags(
                    isRightToLeft, _control.AutoEllipsis, _control.UseMnemonic);
                // In right-to-left mode, both alignments and the text-image relation are
                // translated before layout so that the rectangles match the mirrored direction.
                if (isRightToLeft)
                {
                    textAlign = PaintHelper.RtlTranslateContent(textAlign);
                    imageAlign = PaintHelper.RtlTranslateContent(imageAlign);
                    textImageRelation = PaintHelper.RtlTranslateRelation(textImageRelation);
                }

                // The border width depends on BorderStyle: 1 for FixedSingle, 2 for Fixed3D and 0
                // for any other style.
                int borderWidth = 0;
                switch (_control.BorderStyle)
                {
                    case System.Windows.Forms.BorderStyle.FixedSingle:
                        borderWidth = 1;
                        break;
                    case System.Windows.Forms.BorderStyle.Fixed3D:
                        borderWidth = 2;
                        break;
                }

                // A negative inflate shrinks every side by the border width. For example, a 100x30
                // client area with Fixed3D gives a rectangle at (2,2) of size 96x26.
                Rectangle bounds = Rectangle.Inflate(_control.ClientRectangle, -borderWidth, -borderWidth);
                // Text and Font are read at the moment of the first call, and the result is cached
                // through _initialized.
                PaintHelper.LayoutTextAndImage(bounds, Text, textAlign, _formatFlags, Font, imageAlign, imageSize,
                    textImageRelation, false, false, out _rcText, out _rcImage);

                _initialized = true;
            }
        }
    }
}
