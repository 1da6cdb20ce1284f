using System;
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Theming;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Provides data for the <see cref="RoundButton.Paint"/> event.
    /// </summary>
    public sealed class RoundButtonPaintEventArgs : EventArgs
    {
        private readonly Appearance _appearance;
        private readonly Rectangle _clipRectangle;
        private readonly RoundButton _control;
        private readonly Graphics _graphics;
        private Font _font;
        private TextFormatFlags _formatFlags;
        private bool _handled;
        private Image _image;
        private bool _initialized;
        private Rectangle _rcImage;
        private Rectangle _rcText;
        private RoundButtonRenderer _renderer;
        private string _text;
        /// <summary>
        /// Every part is painted by default; a handler can clear flags to skip parts.
        /// </summary>
        private RoundButton.PaintPart _parts = RoundButton.PaintPart.All;

        /// <summary>
        /// Initializes a new instance of the <see cref="RoundButtonPaintEventArgs"/> class.
        /// </summary>
        /// <param name="roundButton">The button control which paints.</param>
        /// <param name="appearance">The appearance of the button control.</param>
        /// <param name="text">The text of the button control.</param>
        /// <param name="font">The font of the button control.</param>
        /// <param name="image">The image of the button control.</param>
        /// <param name="graphics">The graphics with which to paint.</param>
        /// <param name="clipRectangle">The clipping rectangle.</param>
        internal RoundButtonPaintEventArgs(
            RoundButton roundButton,
            Appearance appearance,
            RoundButtonRenderer renderer,
            string text,
            Font font,
            Image image,
            Graphics graphics,
            Rectangle clipRectangle)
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

        /// <summary>
        /// Gets or sets what parts of the button control will be painted.
        /// </summary>
        public RoundButton.PaintPart Parts
        {
            get { return _parts; }
            set { _parts = value; }
        }

        /// <summary>
        /// Gets or sets the text which the button control will paint.
        /// </summary>
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        /// <summary>
        /// Gets or sets the image which the button control will paint.
        /// </summary>
        public Image Image
        {
            get { return _image; }
            set { _image = value; }
        }

        /// <summary>
        /// Gets or sets the renderer which the button control will use for painting.
        /// </summary>
        public RoundButtonRenderer Renderer
        {
            get { return _renderer; }
            // The renderer is called in every paint method, so null is rejected here rather than
            // failing later during painting.
            set { _renderer = value ?? throw new ArgumentNullException(nameof(value)); }
        }

        /// <summary>
        /// Gets or sets the font which the button control will use.
        /// </summary>
        public Font Font
        {
            get { return _font; }
            // The font is used to measure text during layout, so null is rejected.
            set { _font = value ?? throw new ArgumentNullException(nameof(value)); }
        }

        /// <summary>
        /// Gets or sets whether the paint event is handled.
        /// </summary>
        public bool Handled
        {
            get { return _handled; }
            set { _handled = value; }
        }

        /// <summary>
        /// Gets information about how <see cref="RoundButton"/> control is currently painted.
        /// </summary>
        public Appearance Appearance
        {
            get { return _appearance; }
        }

        /// <summary>
        /// Gets a <see cref="Rectangle"/> which represents the area to paint.
        /// </summary>
        public Rectangle ClipRectangle
        {
            get { return _clipRectangle; }
        }

        /// <summary>
        /// Gets a button control which paints.
        /// </summary>
        public RoundButton Control
        {
            get { return _control; }
        }

        /// <summary>
        /// Gets graphics used for drawing.
        /// </summary>
        public Graphics Graphics
        {
            get { return _graphics; }
        }

        /// <summary>
        /// Paints the background, text and image of the button control.
        /// </summary>
        public void PaintAll()
        {
            // The parts are painted in a fixed order of background, image, then text, so the text
            // is drawn over the image and both are drawn over the background.
            if ((_parts & RoundButton.PaintPart.Background) != 0)
                PaintBackground();
            if ((_parts & RoundButton.PaintPart.Image) != 0)
                PaintImage();
            if ((_parts & RoundButton.PaintPart.Text) != 0)
                PaintText();
        }

        /// <summary>
        /// Paints the text of the button control.
        /// </summary>
        public void PaintText()
        {
            ComputeBounds();
            _renderer.DrawText(_control, _appearance, Text, _formatFlags, _graphics, _rcText);
        }

        /// <summary>
        /// Paints the image of the button control.
        /// </summary>
        public void PaintImage()
        {
            ComputeBounds();
            _renderer.DrawImage(_control, _appearance, Image, _graphics, _rcImage);
        }

        /// <summary>
        /// Paints the background of the button control.
        /// </summary>
        public void PaintBackground()
        {
            // The background is painted into the clip rectangle and does not depend on the text
            // and image layout.
            _renderer.DrawBackground(_control, _appearance, _graphics, _clipRectangle);
        }

        /// <summary>
        /// Computes the text and image rectangles and the text format flags once per instance, on
        /// the first PaintText or PaintImage call. Later changes to Text, Image or Font by a
        /// handler are not laid out again once this has run, so they must be made before the first
        /// paint call.
        /// </summary>
        private void ComputeBounds()
        {
            // The layout is cached because PaintAll calls both PaintImage and PaintText, and each
            // asks for the bounds.
            if (!_initialized)
            {
                var textAlign = _control.TextAlign;
                var imgAlign = _control.ImageAlign;
                var textImgRelation = _control.TextImageRelation;
                // A missing image is laid out with an empty size, so the text gets the whole
                // client area.
                var imgSize = Image != null ? Image.Size : Size.Empty;
                var rightToLeft = PaintHelper.IsRightToLeft(_control);
                // The flags are kept in a field because PaintText passes the same flags to the
                // renderer that the layout measured with.
                _formatFlags = _control.CreateTextFormatFlags(rightToLeft, _control.AutoEllipsis, _control.UseMnemonic);

                // In right-to-left mode the alignments and the text-image relation are mirrored
                // before layout, so that, for example, a left-aligned image is placed on the
                // right.
                if (rightToLeft)
                {
                    textAlign = PaintHelper.RtlTranslateContent(textAlign);
                    imgAlign = PaintHelper.RtlTranslateContent(imgAlign);
                    textImgRelation = PaintHelper.RtlTranslateRelation(textImgRelation);
                }

                // The border width is taken off every side of the client rectangle: 1 pixel for
                // FixedSingle and 2 for Fixed3D, so a 100x30 client area with Fixed3D is laid out
                // in 96x26. Other styles leave no border.
                var borderSize = 0;
                switch (_control.BorderStyle)
                {
                    case BorderStyle.FixedSingle:
                        borderSize = 1;
                        break;
                    case BorderStyle.Fixed3D:
                        borderSize = 2;
                        break;
                }

                var clientRectangle = Rectangle.Inflate(_control.ClientRectangle, -borderSize, -borderSize);
                PaintHelper.LayoutTextAndImage(
                    clientRectangle,
                    Text,
                    textAlign,
                    _formatFlags,
                    Font,
                    imgAlign,
                    imgSize,
                    textImgRelation,
                    false,
                    false,
                    out _rcText,
                    out _rcImage);
                _initialized = true;
            }
        }
    }
}
