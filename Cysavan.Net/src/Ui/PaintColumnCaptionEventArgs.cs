namespace Cysavan.Net.Ui
{

	#region Using Directives

	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using Cysavan.Net.Internal;
	using Cysavan.Net.Theming;

	#endregion

	/// <summary>
	/// A System.EventArgs implementation passed to the column caption paint event handler.
	/// </summary>
	public sealed class PaintColumnCaptionEventArgs : EventArgs
	{
		readonly Rectangle _virtualBounds;
		readonly Rectangle _visibleBounds;
		readonly Rectangle _clipBounds;
		readonly Graphics _graphics;

		readonly Grid _grid;
		readonly Header _header;
		readonly Column _column;

		Image _image;
		readonly ImageSettings _imageSettings;

		readonly TextSettings _textSettings;

		ContentAlignment _textAlignment;

		readonly Appearance _appearance;
		Font _font;

		bool _handled;

		PaintPart _parts;
		IRender _render;
		string _text;

		internal PaintColumnCaptionEventArgs(
			Grid grid,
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
			IRender render)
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

		#region Properties

		/// <summary>
		/// Reference to source grid control
		/// </summary>
		public Grid Grid
		{
			get { return _grid; }
		}

		/// <summary>
		/// Reference to header
		/// </summary>
		public Header Header
		{
			get { return _header; }
		}

		/// <summary>
		/// Reference to column being painted
		/// </summary>
		public Column Column
		{
			get { return _column; }
		}

		/// <summary>
		/// Column caption text settings, both event initial and final
		/// </summary>
		public TextSettings TextSettings
		{
			get { return _textSettings; }
		}

		/// <summary>
		/// Text content alignment, both event initial and final
		/// </summary>
		public ContentAlignment TextAlignment
		{
			get { return _textAlignment; }
			set { _textAlignment = value; }
		}

		/// <summary>
		/// Column caption appearance retrieved from column
		/// </summary>
		public Appearance Appearance
		{
			get { return _appearance; }
		}

		/// <summary>
		/// Column caption image settings, both event initial and final
		/// </summary>
		public ImageSettings ImageSettings
		{
			get { return _imageSettings; }
		}

		/// <summary>
		/// Virtual bounds of the column
		/// </summary>
		/// <remarks>
		/// When grid panned for variable length columns this value differ from VisibleBounds.
		/// </remarks>
		public Rectangle VirtualBounds
		{
			get { return _virtualBounds; }
		}

		/// <summary>
		/// Visible bounds of the column
		/// </summary>
		public Rectangle VisibleBounds
		{
			get { return _visibleBounds; }
		}

		/// <summary>
		/// Visible client bounds of the grid
		/// </summary>
		/// <remarks>
		/// The clip bounds does not touch any splitter, scroll bar and headers.
		/// </remarks>
		public Rectangle ClipBounds
		{
			get { return _clipBounds; }
		}

		/// <summary>
		/// Text to be printed on the column caption, both event initial and the final
		/// </summary>
		public string Text
		{
			get { return _text; }
			set { _text = value; }
		}

		/// <summary>
		/// Image to be printed on the column caption, both event initial and the final
		/// </summary>
		public Image Image
		{
			get { return _image; }
			set { _image = value; }
		}

		/// <summary>
		/// Font to be used to print the caption, both event initial and the final
		/// </summary>
		public Font Font
		{
			get { return _font; }
			set
			{
				if (null == value)
				{
					throw new ArgumentNullException(@"value");
				}

				_font = value;
			}
		}

		/// <summary>
		/// Items of caption to be printed, visuals, image, sort or nothing
		/// </summary>
		public PaintPart Parts
		{
			get { return _parts; }
			set { _parts = value; }
		}

		/// <summary>
		/// Drawing surface to be used
		/// </summary>
		public Graphics Graphics
		{
			get { return _graphics; }
		}

		/// <summary>
		/// Interface implementing painting logic
		/// </summary>
		public IRender Render
		{
			get { return _render; }
			set
			{
				if (null == value)
				{
					throw new ArgumentNullException(@"value");
				}

				_render = value;
			}
		}

		/// <summary>
		/// Already handled by event handler
		/// </summary>
		public bool Handled
		{
			get { return _handled; }
			set { _handled = value; }
		}

		#endregion

		#region Operation Methods

		/// <summary>
		/// Paint caption fully, according to caption state in grid
		/// </summary>
		public void PaintAll()
		{
			if (0 != (_parts & PaintPart.Background))
			{
				PaintBackground();
			}

			if (0 != (_parts & PaintPart.Filter))
			{
				PaintFilter();
			}

			if (0 != (_parts & PaintPart.SortIcon))
			{
				PaintSortIcon();
			}

			if (0 != (_parts & PaintPart.Image))
			{
				PaintImage();
			}

			if (0 != (_parts & PaintPart.Text))
			{
				PaintText();
			}
		}

		/// <summary>
		/// Paint filter over caption
		/// </summary>
		public void PaintFilter()
		{
			if (Helper.CanShowColumnFilter(_column))
			{
				ImageSettings imageSettings = new ImageSettings();
				imageSettings.Stretch = ImageStretch.NotSet;
				imageSettings.Alignment = ContentAlignment.MiddleCenter;

				Image image = (null != _column.impl.Filter) ? Resources.icon_filter2 : Resources.icon_filter;

				Rectangle bounds = _virtualBounds;
				bounds.X = _grid._impl.IsRightToLeft
					? _virtualBounds.Left + 1
					: _virtualBounds.Right - (image.Width + 1);
				bounds.Width = image.Width;
				bounds.Y = _virtualBounds.Y + (_virtualBounds.Height - image.Height) / 2;
				bounds.Height = image.Height;

				Render.DrawImage(image,
					PaintHelper.RtlTranslateSettings(imageSettings, _grid), bounds, _graphics);
			}
		}

		/// <summary>
		/// Paint structural background of the caption
		/// </summary>
		public void PaintBackground()
		{
			IThemeRenderer ttr = (null != _grid.Theme)
				? _grid.Theme.Renderers
				: null;

			if (null != ttr && null != ttr.GridRenderer)
			{
				ttr.GridRenderer.DrawColumnBackground(_grid, _appearance, GetState(_grid, _visibleBounds),
					_visibleBounds, _virtualBounds, _graphics);

				return;
			}

			Render.DrawCaption(_appearance, ElementState.Normal, _virtualBounds,
				BorderSide.All, _graphics);
		}

		/// <summary>
		/// Paint sort arrow over caption
		/// </summary>
		public void PaintSortIcon()
		{
			if (0 <= _column.SortLevel)
			{
				int sortIconWidth = (0 <= _column.SortLevel)
					? Render.SortIconMetrics().Width
					: 0;

				Rectangle sortIconBounds = _virtualBounds;
				bool fRightToLeft = _grid._impl.IsRightToLeft;
				if (!fRightToLeft)
				{
					int iconLeft = Math.Max(sortIconBounds.Left, sortIconBounds.Right - (sortIconWidth + 2));
					sortIconBounds.Width = Math.Min(sortIconBounds.Right - iconLeft, sortIconWidth);
					sortIconBounds.X = iconLeft;
					if (Helper.CanShowColumnFilter(_column))
					{
						sortIconBounds.X -= Resources.icon_filter.Width;
					}
				}
				else
				{
					int iconLeft = Math.Min(sortIconBounds.Right - sortIconWidth, sortIconBounds.Left + 2);
					sortIconBounds.Width = Math.Min(sortIconBounds.Right - iconLeft, sortIconWidth);
					if (Helper.CanShowColumnFilter(_column))
					{
						sortIconBounds.X += Resources.icon_filter.Width;
					}
				}

				if (1 == _header.SortedColumns.Count)
				{
					Render.DrawSortIcon(_column.SortDirection, sortIconBounds, _graphics);
				}
				else
				{
					Render.DrawSortIcon(_column.SortDirection, _column.SortLevel, sortIconBounds, _graphics);
				}
			}
		}

		/// <summary>
		/// Paint binded image on the column caption
		/// </summary>
		public void PaintImage()
		{
			Rectangle imageBoundsExt = VirtualBounds;
			bool fRightToLeft = _grid._impl.IsRightToLeft;
			int filterWidth = Helper.CanShowColumnFilter(_column)
				? Resources.icon_filter.Width
				: 0;
			imageBoundsExt.Width -= filterWidth;
			if (fRightToLeft)
			{
				imageBoundsExt.X += filterWidth;
			}

			Point unused;
			Size imageSize = PaintHelper.ImageMetrics(_imageSettings, _image, imageBoundsExt, fRightToLeft, out unused);
			Render.DrawImage(_image,
				PaintHelper.RtlTranslateSettings(_imageSettings, _grid),
				new Rectangle(unused, imageSize), _graphics);
		}

		/// <summary>
		/// Paint caption title over caption
		/// </summary>
		public void PaintText()
		{
			using (Brush foreBrush = new SolidBrush(_appearance.ForeColor))
			{
				using (StringFormat stringFormat = new StringFormat())
				{
					bool fRightToLeft = _grid._impl.IsRightToLeft;

					stringFormat.LineAlignment = PaintHelper.ContentToStringLineAlignment(_textAlignment);
					stringFormat.FormatFlags =
						((_textSettings.RightToLeft ? StringFormatFlags.DirectionRightToLeft : 0) |
						(_textSettings.VerticalOrientation ? StringFormatFlags.DirectionVertical : 0) |
						(_textSettings.Wrapping ? 0 : StringFormatFlags.NoWrap));
					stringFormat.Trimming = _textSettings.Trimming;

					Rectangle textBoundsExt = VirtualBounds;
					int filterWidth = Helper.CanShowColumnFilter(_column)
						? Resources.icon_filter.Width
						: 0;
					textBoundsExt.Width -= filterWidth;
					if (fRightToLeft)
					{
						textBoundsExt.X += filterWidth;
					}

					Point unused;
					Size imageSize = PaintHelper.ImageMetrics(_imageSettings, _image, textBoundsExt, fRightToLeft, out unused);
					int imageWidthWithPadding = imageSize.Width + ((imageSize.Width > 0) ? _imageSettings.Padding.Horizontal : 0);
					textBoundsExt.Width -= imageWidthWithPadding;
					if (!fRightToLeft)
					{
						textBoundsExt.X += imageWidthWithPadding;
					}

					Font font = Font ?? Render.DefaultFont;
					Size textSize = Render.TextMetrics(_text, font, _graphics);
					int textWidth = textSize.Width;

					int sortIconWidth = (0 <= _column.SortLevel)
						? Render.SortIconMetrics().Width
						: 0;

					int roomWidth = textBoundsExt.Width - sortIconWidth;

					stringFormat.Alignment = StringAlignment.Near;
					Rectangle caption = textBoundsExt;
					StringAlignment captionAlignment = PaintHelper.ContentToStringAlignment(_textAlignment,
						(null == _header || null == _header.Grid) ? false : _header.Grid._impl.IsRightToLeft);
					switch (captionAlignment)
					{
						case StringAlignment.Center:
							int offset = (textBoundsExt.Width - textWidth) / 2;
							offset = Math.Min(offset, roomWidth - textWidth);
							caption.X += offset;
							caption.X = Math.Max(caption.X, textBoundsExt.X);
							break;

						case StringAlignment.Far:
							caption.X = textBoundsExt.Right - (textWidth + sortIconWidth);
							caption.X = Math.Max(caption.X, textBoundsExt.X);
							break;
					}

					roomWidth -= Math.Max(0, caption.X - textBoundsExt.X);
					roomWidth = Math.Max(0, roomWidth);
					caption.Width = Math.Min(textWidth, roomWidth);

					Graphics.DrawString(Text, font, foreBrush, caption, stringFormat);
				}
			}
		}

		internal static ElementState GetState(Grid grid, Rectangle visibleBounds)
		{
			ElementState state = ElementState.Normal;

			if (!grid.Enabled)
			{
				state = ElementState.Disabled;
			}
			else
			{
				switch (grid._impl.MouseManager.ManagerState)
				{
					case Grid.GridMouseManager.State.None:
					case Grid.GridMouseManager.State.ColumnResize:
					case Grid.GridMouseManager.State.ColumnButtonDown:
						if (visibleBounds.Contains(grid.PointToClient(Cursor.Position)))
						{
							state = (MouseButtons.Left == (Control.MouseButtons & MouseButtons.Left))
								? ElementState.Active
								: ElementState.Hover;

						}

						break;
				}
			}

			return state;
		}

		#endregion
	}
}
