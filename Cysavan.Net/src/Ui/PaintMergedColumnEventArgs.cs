using System;
using System.Drawing;
using Cysavan.Net.Theming;

namespace Cysavan.Net.Ui
{
	/// <summary>
	/// Provides data for the <see cref="Grid.PaintMergedColumn"/> event
	/// </summary>
	public class PaintMergedColumnEventArgs : EventArgs
	{
		private readonly Rectangle _virtualBounds;
		private readonly Rectangle _visibleBounds;
		private readonly Rectangle _clipBounds;
		private readonly Graphics _graphics;
		private readonly Grid _grid;
		private readonly Header _header;
		private readonly MergedColumn _column;
		private Image _image;
		private readonly ImageSettings _imageSettings;
		private readonly TextSettings _textSettings;
		private ContentAlignment _textAlignment;
		private readonly Appearance _appearance;

		private Font _font;


		private bool _handled;
		private PaintPart _parts;
		private IRender _render;
		private string _text;

		internal PaintMergedColumnEventArgs(Grid grid, Header header, MergedColumn column, Appearance appearance,
		  TextSettings textSettings, ContentAlignment textAlignment, ImageSettings imageSettings, string text, Image image, Font font,
		  Rectangle virtualBounds, Rectangle visibleBounds, Rectangle clipBounds, Graphics graphics, PaintPart parts, IRender render)
		{
			_grid = grid;
			_header = header;
			_column = column;
			_appearance = appearance;
			_textSettings = textSettings;
			_textAlignment = textAlignment;
			_imageSettings = imageSettings;
			_text = text;
			_image = image;
			_font = font;
			_virtualBounds = virtualBounds;
			_visibleBounds = visibleBounds;
			_clipBounds = clipBounds;
			_graphics = graphics;
			_parts = parts;
			_render = render;
		}

		/// <summary>
		/// Gets the virtual caption bounds
		/// </summary>
		public Rectangle VirtualBounds
		{
			get { return _virtualBounds; }
		}

		/// <summary>
		/// Gets the visible caption bounds
		/// </summary>
		public Rectangle VisibleBounds
		{
			get { return _visibleBounds; }
		}

		/// <summary>
		/// Gets the caption area to paint
		/// </summary>
		public Rectangle ClipBounds
		{
			get { return _clipBounds; }
		}

		/// <summary>
		/// Gets the System.Drawing.Graphics used to paint the caption.
		/// </summary>
		public Graphics Graphics
		{
			get { return _graphics; }
		}

		/// <summary>
		/// Gets the grid containing the caption
		/// </summary>
		public Grid Grid
		{
			get { return _grid; }
		}

		/// <summary>
		/// Gets the header containing the caption
		/// </summary>
		public Header Header
		{
			get { return _header; }
		}

		/// <summary>
		/// Gets the column which caption would be painted
		/// </summary>
		public MergedColumn Column
		{
			get { return _column; }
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
		/// Caption text to draw
		/// </summary>
		public string Text
		{
			get { return _text; }
            set { _text = value; }
		}

		/// <summary>
		/// Gets which parts of the caption needs to paint
		/// </summary>
		public PaintPart Parts
		{
			get { return _parts; }
            set { _parts = value; }
		}

		/// <summary>
		/// Gets a value that determines if prevent to paint of the caption by System.Windows.Forms.Control
		/// </summary>
		public bool Handled
		{
			get { return _handled; }
            set { _handled = value; }
		}

		/// <summary>
		/// Gets image to paint
		/// </summary>
		public Image Image
		{
			get { return _image; }
            set { _image = value; }
		}

		/// <summary>
		/// Gets font to paint
		/// </summary>
		public Font Font
		{
			get { return _font; }
            set { _font = value; }
		}

		/// <summary>
		/// Gets aligment of the <see cref="Text"/> to draw
		/// </summary>
		public ContentAlignment TextAlignment
		{
			get { return _textAlignment; }
            set { _textAlignment = value; }
		}

		/// <summary>
		/// Gets aligment of the <see cref="Image"/> to draw
		/// </summary>
		public ImageSettings ImageSettings
		{
			get { return _imageSettings; }
		}

		/// <summary>
		/// Gets aligment of the <see cref="Text"/> to draw
		/// </summary>
		public TextSettings TextSettings
		{
			get { return _textSettings; }
		}

		/// <summary>
		/// Gets appearance
		/// </summary>
		public Appearance Appearance
		{
			get { return _appearance; }
		}

		/// <summary>
		/// Paints background, image and text
		/// </summary>
		public void PaintAll()
		{
			// Order matters: background first so the image and text are drawn over it.
			if ((_parts & PaintPart.Background) != 0)
				PaintBackground();

			if ((_parts & PaintPart.Image) != 0)
				PaintImage();

			if ((_parts & PaintPart.Text) != 0)
				PaintText();
		}

		private void PaintText()
		{

			using (Brush brush = new SolidBrush(_appearance.ForeColor))
			using (StringFormat format = new StringFormat())
			{
				var isRightToLeft = _grid._impl.IsRightToLeft;
				format.LineAlignment = PaintHelper.ContentToStringLineAlignment(_textAlignment);

				format.FormatFlags =
				  (_textSettings.RightToLeft ? StringFormatFlags.DirectionRightToLeft : 0)
				  | (_textSettings.VerticalOrientation ? StringFormatFlags.DirectionVertical : 0)
				  | (_textSettings.Wrapping ? 0 : StringFormatFlags.NoWrap);
				format.Trimming = _textSettings.Trimming;

				// Text is laid out in the virtual bounds, so it may extend past the visible area
				// and be clipped by the Graphics.
				var textBounds = VirtualBounds;

				Point imageLocation;
				// Only the image size is needed here, to reserve room for the image before the
				// text.
				var imageSize = PaintHelper.ImageMetrics(_imageSettings, _image, textBounds, isRightToLeft, out imageLocation);

				// The image width plus its horizontal padding is taken off the text area, but only
				// when an image takes space, e.g. 16 wide with padding 4 shifts the text 20
				// pixels.
				textBounds.Width -= imageSize.Width + (imageSize.Width > 0 ? _imageSettings.Padding.Horizontal : 0);
				textBounds.X += imageSize.Width + (imageSize.Width > 0 ? _imageSettings.Padding.Horizontal : 0);

				// A null Font falls back to the render's default font.
				var font = _font ?? _render.DefaultFont;

				var fullTextSize = _render.TextMetrics(_text, font, _graphics);
				var textWidth = fullTextSize.Width;
				var cellWidth = textBounds.Width;

				// Horizontal placement is done by moving the bounds below, so the string itself is
				// always drawn near-aligned.
				format.Alignment = StringAlignment.Near;

				var textBoundsAdjusted = textBounds;
				var textHorAlignment = PaintHelper.ContentToStringAlignment(_textAlignment, isRightToLeft);

				if (textHorAlignment == StringAlignment.Center)
				{
					// Centres the measured text, e.g. width 100 and text 60 gives offset 20; the
					// later clamp keeps the start from going left of the text area when the text
					// is wider than the cell.
					var offsetX = (textBounds.Width - textWidth) / 2;
					offsetX = Math.Min(offsetX, cellWidth - textWidth);
					textBoundsAdjusted.X += offsetX;
					textBoundsAdjusted.X = Math.Max(textBoundsAdjusted.X, textBounds.X);
				}
				else if (textHorAlignment == StringAlignment.Far)
				{
					// Right-aligns the text, but never starts it left of the text area, so
					// overlong text is cut at its end rather than its start.
					textBoundsAdjusted.X = textBounds.Right - textWidth;
					textBoundsAdjusted.X = Math.Max(textBoundsAdjusted.X, textBounds.X);
				}

				// Width left after the shift, never below zero, so text is never drawn past the
				// right edge.
				cellWidth -= Math.Max(0, textBoundsAdjusted.X - textBounds.X);
				cellWidth = Math.Max(0, cellWidth);
				textBoundsAdjusted.Width = Math.Min(textWidth, cellWidth);

				Graphics.DrawString(Text, font, brush, textBoundsAdjusted, format);
			}
		}

		private void PaintImage()
		{
			var virtualBounds = VirtualBounds;
			Point imageLocation;
			var imageSize = PaintHelper.ImageMetrics(_imageSettings, _image, virtualBounds, _grid._impl.IsRightToLeft, out imageLocation);

			_render.DrawImage(_image, PaintHelper.RtlTranslateSettings(_imageSettings, _grid), new Rectangle(imageLocation, imageSize), _graphics);
		}

		private void PaintBackground()
		{
			// A theme's grid renderer takes precedence; without one the caption is drawn by the
			// plain render.
			var themeRenderers = _grid.Theme != null ? _grid.Theme.Renderers : null;
			if (themeRenderers != null && themeRenderers.GridRenderer != null)
			{
				themeRenderers.GridRenderer.DrawColumnBackground(_grid, _appearance, ElementState.Normal, _visibleBounds, _virtualBounds, _graphics);
			}
			else
			{
				_render.DrawCaption(_appearance, ElementState.Normal, _virtualBounds, BorderSide.All, _graphics);
			}
		}
	}
}
