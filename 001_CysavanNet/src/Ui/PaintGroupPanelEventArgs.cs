using System;
using System.Drawing;
using System.Windows.Forms;

namespace Cysavan.Net.Ui {
	/// <summary>
	/// Arguments for the PaintGroupPanel event.
	/// </summary>
	public sealed class PaintGroupPanelEventArgs : EventArgs {
		#region Fields

		readonly Grid grid;
		readonly Header header;
		readonly Row parentRow;
		readonly Appearance appearance;
		readonly TextSettings textSettings;
		ContentAlignment textAlignment;
		int defaultColumnCaptionHeight;
		string text;
		Font font;
		readonly Rectangle bounds;
		readonly Rectangle clipBounds;
		readonly Graphics graphics;
		PaintPart parts;
		IRender render;
		bool handled;

		#endregion

		#region Constructors

		internal PaintGroupPanelEventArgs(Grid grid,
			Header header,
			Row parentRow,
			Appearance appearance,
			TextSettings textSettings,
			ContentAlignment textAlignment,
			string text,
			Font font,
			int defaultColumnCaptionHeight,
			Rectangle bounds,
			Rectangle clipBounds,
			Graphics graphics,
			PaintPart parts,
			IRender render) {
			this.grid = grid;
			this.header = header;
			this.parentRow = parentRow;
			this.appearance = appearance;
			this.textSettings = textSettings;
			this.textAlignment = textAlignment;
			this.text = text;
			this.font = font;
			this.bounds = bounds;
			this.clipBounds = clipBounds;
			this.graphics = graphics;
			this.parts = parts;
			this.render = render;
			this.defaultColumnCaptionHeight = defaultColumnCaptionHeight;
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
		/// Gets the Row that is parent to the header if any. The Row has to be in Hierarchical mode.
		/// </summary>
		public Row ParentRow {
			get {
				return parentRow;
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
		/// Gets or sets the text or set it to null.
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
		/// Gets or sets the font to use and set it to null.
		/// </summary>
		public Font Font {
			get {
				return font;
			}
			set {
				font = value;
			}
		}

		/// <summary>
		/// Gets or sets the preferred height of the captions.
		/// </summary>
		public int DefaultColumnCaptionHeight {
			get {
				return defaultColumnCaptionHeight;
			}
			set {
				defaultColumnCaptionHeight = value;
			}
		}

		/// <summary>
		/// Gets the bounds.
		/// </summary>
		public Rectangle Bounds {
			get {
				return bounds;
			}
		}

		/// <summary>
		/// Gets the clip bounds.
		/// </summary>
		public Rectangle ClipBounds {
			get {
				return clipBounds;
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
		/// Gets or sets whether the control should not continue the drawing.
		/// </summary>
		public bool Handled {
			get {
				return handled;
			}
			set {
				handled = value;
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
		/// Gets or sets the parts to paint.
		/// </summary>
		public PaintPart Parts {
			get {
				return parts;
			}
			set {
				parts = value;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Paints all.
		/// </summary>
		public void PaintAll() {
			if((parts & PaintPart.Background) != 0) PaintBackground();
			if((parts & PaintPart.Text) != 0) PaintText();
			if((parts & PaintPart.ColumnCaptions) != 0) PaintColumnCaptions();
		}

		/// <summary>
		/// Paints the background.
		/// </summary>
		public void PaintBackground() {
			render.DrawCaption(appearance, ElementState.Normal, bounds, BorderSide.Left | BorderSide.Top, graphics);
		}

		/// <summary>
		/// Paints the text.
		/// </summary>
		public void PaintText() {
			// create a brush
			using(Brush brush = new SolidBrush(appearance.ForeColor)) {
				// create a string format
				using(StringFormat format = new StringFormat()) {
					format.Alignment = Cysavan.Net.Ui.PaintHelper.ContentToStringAlignment(textAlignment);
					format.LineAlignment = Cysavan.Net.Ui.PaintHelper.ContentToStringLineAlignment(textAlignment);
					format.FormatFlags =
						(textSettings.RightToLeft ? StringFormatFlags.DirectionRightToLeft : (StringFormatFlags)0) |
						(textSettings.VerticalOrientation ? StringFormatFlags.DirectionVertical : (StringFormatFlags)0) |
						(textSettings.Wrapping ? 0 : StringFormatFlags.NoWrap);
					format.Trimming = textSettings.Trimming;
					Rectangle rcText = Bounds;
					rcText.X += textSettings.Padding.Left;
					rcText.Y += textSettings.Padding.Top;
					rcText.Height -= textSettings.Padding.Vertical;
					format.FormatFlags |= StringFormatFlags.NoClip;
					render.DrawText(text, font ?? SystemFonts.MenuFont, brush, rcText, format, graphics);
				}
			}
		}

		/// <summary>
		/// Painst the column captions.
		/// </summary>
		public void PaintColumnCaptions() {
			grid.impl.PaintCaptionsOnGroupPanel(this);
		}

		#endregion
	}
}
