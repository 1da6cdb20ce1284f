using System;
using System.Drawing;
using System.Windows.Forms;

namespace Cysavan.Net.Ui {
	/// <summary>
	/// Arguments for the PointColumnCaption event.
	/// </summary>
	public sealed class PaintColumnCaptionEventArgs : EventArgs {
		#region Fields

		readonly Rectangle virtualBounds;
		readonly Rectangle visibleBounds;
		readonly Rectangle clipBounds;
		readonly Graphics graphics;
		readonly Grid grid;
		readonly Header header;
		readonly Column column;
		Image image;
		readonly ImageSettings imageSettings;
		readonly TextSettings textSettings;
		ContentAlignment textAlignment;
		readonly Appearance appearance;
		Font font;
		bool handled;
		PaintPart parts;
		IRender render;
		string text;

		#endregion

		#region Constructors

		internal PaintColumnCaptionEventArgs(Grid grid,
			Header header,
			Column column,
			Appearance appearance,
			TextSettings textSettings,
			ContentAlignment textAlignment,
			ImageSettings imageSettings,
			string text,
			Image image,
			Font font,
			Rectangle virtualBounds,
			Rectangle visibleBounds,
			Rectangle clipBounds,
			Graphics graphics,
			PaintPart parts,
			IRender render) {
			this.grid = grid;
			this.header = header;
			this.column = column;
			this.appearance = appearance;
			this.textSettings = textSettings;
			this.textAlignment = textAlignment;
			this.imageSettings = imageSettings;
			this.text = text;
			this.image = image;
			this.font = font;
			this.virtualBounds = virtualBounds;
			this.visibleBounds = visibleBounds;
			this.clipBounds = clipBounds;
			this.graphics = graphics;
			this.parts = parts;
			this.render = render;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the Grid control.
		/// </summary>
		public Grid Grid {
			get {
				return grid;
			}
		}

		/// <summary>
		/// Gets the Header.
		/// </summary>
		public Header Header {
			get {
				return header;
			}
		}

		/// <summary>
		/// Gets the column.
		/// </summary>
		public Column Column {
			get {
				return column;
			}
		}

		/// <summary>
		/// Gets the text settings.
		/// </summary>
		public TextSettings TextSettings {
			get {
				return textSettings;
			}
		}

		/// <summary>
		/// Gets or sets the text alignment.
		/// </summary>
		public ContentAlignment TextAlignment {
			get {
				return textAlignment;
			}
			set {
				textAlignment = value;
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
		/// Gets the image settings.
		/// </summary>
		public ImageSettings ImageSettings {
			get {
				return imageSettings;
			}
		}

		/// <summary>
		/// Gets the virtual bounds of the cell.
		/// </summary>
		/// <value>The virtual bounds.</value>
		public Rectangle VirtualBounds {
			get {
				return virtualBounds;
			}
		}

		/// <summary>
		/// Gets the visible bounds of the cell.
		/// </summary>
		/// <value>The visible bounds.</value>
		public Rectangle VisibleBounds {
			get {
				return visibleBounds;
			}
		}

		/// <summary>
		/// Gets the clip bounds.
		/// </summary>
		/// <value>The clip bounds.</value>
		public Rectangle ClipBounds {
			get {
				return clipBounds;
			}
		}

		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		public string Text {
			get {
				return text;
			}
			set {
				text = value;
			}
		}

		/// <summary>
		/// Gets or sets the image.
		/// </summary>
		public Image Image {
			get {
				return image;
			}
			set {
				image = value;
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
				if(value == null) {
					throw new ArgumentNullException("value");
				}
				font = value;
			}
		}

		/// <summary>
		/// Gets or sets the parts to draw.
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
		/// Gets the graphics.
		/// </summary>
		public Graphics Graphics {
			get {
				return graphics;
			}
		}

		/// <summary>
		/// Gets or sets the render.
		/// </summary>
		/// <value>The render.</value>
		public IRender Render {
			get {
				return render;
			}
			set {
				if(value == null) {
					throw new ArgumentNullException("value");
				}
				render = value;
			}
		}

		/// <summary>
		/// Gets or sets a boolean that indicates whether to continue the drawing.
		/// </summary>
		/// <value><c>true</c> if handled; otherwise, <c>false</c>.</value>
		public bool Handled {
			get {
				return handled;
			}
			set {
				handled = value;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Paints all parts of the control with respect to the Parts property.
		/// </summary>
		public void PaintAll() {
			if((parts & PaintPart.Background) != 0) PaintBackground();
			if((parts & PaintPart.SortIcon) != 0) PaintSortIcon();
			if((parts & PaintPart.Image) != 0) PaintImage();
			if((parts & PaintPart.Text) != 0) PaintText();
		}

		/// <summary>
		/// Paints the background.
		/// </summary>
		public void PaintBackground() {
			render.DrawCaption(appearance, ElementState.Normal, virtualBounds, BorderSide.All, graphics);
		}

		/// <summary>
		/// Paints the sort icon.
		/// </summary>
		public void PaintSortIcon() {
			// draw the sort icon if the column is sorted
			if(column.SortLevel >= 0) {
				int width = column.SortLevel >= 0 ? render.SortIconMetrics().Width : 0;
				// create the rect for the sort icon
				Rectangle iconRect = virtualBounds;
				// calculate the left coordinate on right align. Use the default
				// padding
				int left = Math.Max(iconRect.Left, iconRect.Right - (width + 2));
				// the width is the minimum of the right coordinate - the new left
				// coordinate or the column padding
				iconRect.Width = Math.Min(iconRect.Right - left, width);
				iconRect.X = left;
				// if we are sorted by only 1 column, draw the sort icon. If not only
				// one column is sorted, draw the one with the corresponding number
				if(header.SortedColumns.Count == 1) {
					render.DrawSortIcon(column.SortDirection, iconRect, graphics);
				}
				else {
					render.DrawSortIcon(column.SortDirection, column.SortLevel, iconRect, graphics);
				}
			}
		}

		/// <summary>
		/// Paints the image.
		/// </summary>
		public void PaintImage() {
			Rectangle bounds = VirtualBounds;
			Point pos;
			// get the image size
			Size size = Cysavan.Net.Ui.PaintHelper.ImageMetrics(imageSettings, image, bounds, out pos);
			// draw the image
			render.DrawImage(image, imageSettings, new Rectangle(pos, size), graphics);
		}

		/// <summary>
		/// Paints the text.
		/// </summary>
		public void PaintText() {
			// create a brush
			using(Brush brush = new SolidBrush(appearance.ForeColor)) {
				// create a string format
				using(StringFormat format = new StringFormat()) {
					format.LineAlignment = Cysavan.Net.Ui.PaintHelper.ContentToStringLineAlignment(textAlignment);
					format.FormatFlags =
						(textSettings.RightToLeft ? StringFormatFlags.DirectionRightToLeft : (StringFormatFlags)0) |
						(textSettings.VerticalOrientation ? StringFormatFlags.DirectionVertical : (StringFormatFlags)0) |
						(textSettings.Wrapping ? 0 : StringFormatFlags.NoWrap);
					format.Trimming = textSettings.Trimming;
					Rectangle bounds = VirtualBounds;
					// find the width of the image and the padding
					Point position;
					Size size = PaintHelper.ImageMetrics(imageSettings, image, bounds, out position);
					int imgWidth = size.Width <= 0 ? 0 : imageSettings.Padding.Horizontal;
					int totalWidth = size.Width + imgWidth;
					// remove the image width from the bounds
					bounds.Width -= totalWidth;
					// and move the X to the right
					bounds.X += totalWidth;
					// get the font
					Font font = Font ?? render.DefaultFont;
					// get the width of the text
					Size textSize = render.TextMetrics(text, font, graphics);
					int textWidth = textSize.Width;
					// find the sort icon width
					int siWidth = column.SortLevel >= 0 ? render.SortIconMetrics().Width : 0;
					// find the final bounds
					Rectangle rcFinal = bounds;
					rcFinal.Width -= siWidth;
					// use horizontal alignment. Here the text next to the image is the
					// Near aligned text
					format.Alignment = StringAlignment.Near;
					// this holds the text dimensions, adjust to left though
					Rectangle rcText = bounds;
					// use the same alignment as the line alignment
					switch(PaintHelper.ContentToStringAlignment(textAlignment)) {
						case StringAlignment.Center: // we must draw at the center
							rcText.X += (bounds.Width - textWidth) / 2;
							// make sure it got the min of the bounds
							rcText.X = Math.Max(rcText.X, bounds.X);
							break;
						case StringAlignment.Far:	// we must draw at the right
							rcText.X = bounds.Right - (textWidth + siWidth);
							// make sure it at least got the left
							rcText.X = Math.Max(rcText.X, bounds.X);
							break;
						default: break; // near is left aligned
					}
					// remove any image padding and the white space between the left or
					// center positions and the actual left of the rect, no need to do
					// an adjustment for far because it's the right side
					rcFinal.Width -= Math.Max(0, rcText.X - bounds.X);
					rcFinal.Width = Math.Max(0, rcFinal.Width);
					// set the text dimensions that we will use
					rcText.Width = Math.Min(textWidth, rcFinal.Width);
					// draw the text
					Graphics.DrawString(Text,
						font,
						brush,
						rcText,
						format);
				}
			}
		}

		#endregion
	}
}
