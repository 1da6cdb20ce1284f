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
	/// A System.EventArgs implementation passed to the group panel paint event handler.
	/// </summary>
	public sealed class PaintGroupPanelEventArgs : EventArgs
	{
		readonly Grid			_grid;
		readonly Header			_header;
		readonly Row			_parentRow;

		readonly Appearance		_appearance;
		readonly TextSettings	_textSettings;

		ContentAlignment		_textAlignment;

		int						_defaultColumnCaptionHeight;
		string					_text;
		Font					_font;
		readonly Rectangle		_bounds;
		readonly Rectangle		_clipBounds;
		readonly Rectangle		_clientBounds;
		readonly Graphics		_graphics;

		PaintPart				_parts;

		IRender					_render;

		bool					_handled;

		internal PaintGroupPanelEventArgs(
			Grid grid,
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
			Rectangle clientBounds,
			Graphics graphics,
			PaintPart parts,
			IRender render)
		{
			_grid = grid;
			_header = header;
			_parentRow = parentRow;
			_appearance = appearance;
			_textSettings = textSettings;
			_textAlignment = textAlignment;
			_text = text;
			_font = font;
			_bounds = bounds;
			_clipBounds = clipBounds;
			_clientBounds = clientBounds;
			_graphics = graphics;
			_parts = parts;
			_render = render;
			_defaultColumnCaptionHeight = defaultColumnCaptionHeight;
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
		/// Reference to parent row
		/// </summary>
		public Row ParentRow
		{
			get { return _parentRow; }
		}

		/// <summary>
		/// Appearance settings, both event initial and final
		/// </summary>
		public Appearance Appearance
		{
			get { return _appearance; }
		}

		/// <summary>
		/// Text settings, both event initial and final
		/// </summary>
		public TextSettings TextSettings
		{
			get { return _textSettings; }
		}

		/// <summary>
		/// Text alignment, bot event initial and final
		/// </summary>
		public ContentAlignment TextAlignment
		{
			get { return _textAlignment; }
			set { _textAlignment = value; }
		}

		/// <summary>
		/// Text to be printed, both event initial and final
		/// </summary>
		public string Text
		{
			get { return _text; }
			set { _text = value; }
		}

		/// <summary>
		/// Font to be applied on printing, both event initial and final
		/// </summary>
		public Font Font
		{
			get { return _font; }
			set { _font = value; }
		}

		/// <summary>
		/// Default caption height of level when applied
		/// </summary>
		public int DefaultColumnCaptionHeight
		{
			get { return _defaultColumnCaptionHeight; }
			set { _defaultColumnCaptionHeight = value; }
		}

		/// <summary>
		/// Caption position and dimension in grid
		/// </summary>
		public Rectangle Bounds
		{
			get { return _bounds; }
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
		/// Surface to be used to paint the caption
		/// </summary>
		public Graphics Graphics
		{
			get { return _graphics; }
		}

		/// <summary>
		/// Already handled, use to quit default paint
		/// </summary>
		public bool Handled
		{
			get { return _handled; }
			set { _handled = value; }
		}

		internal Rectangle ClientBounds
		{
			get { return _clientBounds; }
		}

		/// <summary>
		/// Rendering interface to be used to draw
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
		/// Items of caption to be printed, background, foreground and/or colunmcaptions
		/// </summary>
		public PaintPart Parts
		{
			get { return _parts; }
			set { _parts = value; }
		}

		#endregion

		#region Operation Methods

		/// <summary>
		/// Paint the group caption
		/// </summary>
		public void PaintAll()
		{
			if (0 != (_parts & PaintPart.Background))
			{
				PaintBackground();
			}

			if (0 != (_parts & PaintPart.Text))
			{
				PaintText();
			}

			PaintLinesBetweenCaptions();

			if (0 != (_parts & PaintPart.ColumnCaptions))
			{
				PaintColumnCaptions();
			}
		}

		/// <summary>
		/// Paint lines between multiple column captions
		/// </summary>
		public void PaintLinesBetweenCaptions()
		{
			if (_header.GroupedColumns.Count > 1)
			{
				using (Pen pen = new Pen(Color.Black, 2.0f))
				{
					for (int i = 0; i < _header.GroupedColumns.Count - 1; i++)
					{
						Rectangle columnBounds = Helper.GetGroupedColumnBounds(_grid, _header.GroupedColumns[i], _parentRow, _grid.ClientRectangle);

						if (columnBounds.Width > 0 && columnBounds.Height > 0)
						{
							Point point1 = new Point(columnBounds.Right, columnBounds.Top + columnBounds.Height / 2 - 3);
							Point point2 = new Point(columnBounds.Right + Helper.spaceBetweenGroupedColumns - 1, columnBounds.Top + columnBounds.Height / 2 + 4);

							int xDirect = 4;

							if (_grid._impl.IsRightToLeft)
							{
								int xOffset = point2.X - point1.X;
								point1.X = columnBounds.Left;
								point2.X = point1.X - xOffset;
								xDirect = -xDirect;
							}

							_graphics.DrawLines(pen, new Point[] { new Point(point1.X, point1.Y), new Point(point1.X + xDirect, point1.Y), new Point(point1.X + xDirect, point2.Y), new Point(point2.X, point2.Y) });
						}
					}
				}
			}
		}

		/// <summary>
		/// Paint caption background
		/// </summary>
		public void PaintBackground()
		{
			IThemeRenderer ttr = (null != _grid.Theme)
				? _grid.Theme.Renderers
				: null;

			if (null != ttr && null != ttr.GridRenderer)
			{
				ttr.GridRenderer.DrawColumnBackground(_grid, _appearance, ElementState.Normal, _bounds,
					_bounds, _graphics);
			}
			else
			{
				Render.DrawCaption(_appearance, ElementState.Normal, _bounds, BorderSide.Left | BorderSide.Top, _graphics);
			}
		}

		/// <summary>
		/// Paint text of the group caption
		/// </summary>
		public void PaintText()
		{
			using (Brush foreBrush = new SolidBrush(_appearance.ForeColor))
			{
				using (StringFormat stringFormat = new StringFormat())
				{
					stringFormat.Alignment = PaintHelper.ContentToStringAlignment(_textAlignment, _grid._impl.IsRightToLeft);
					stringFormat.LineAlignment = PaintHelper.ContentToStringLineAlignment(_textAlignment);
					stringFormat.FormatFlags =
						((_textSettings.RightToLeft ? StringFormatFlags.DirectionRightToLeft : 0) |
						(_textSettings.VerticalOrientation ? StringFormatFlags.DirectionVertical : 0) |
						(_textSettings.Wrapping ? 0 : StringFormatFlags.NoWrap));
					stringFormat.Trimming = _textSettings.Trimming;

					Rectangle textBounds = Bounds;
					textBounds.X = textBounds.X + _textSettings.Padding.Left;
					textBounds.Y = textBounds.Y + _textSettings.Padding.Top;
					textBounds.Height = textBounds.Height - _textSettings.Padding.Vertical;

					stringFormat.FormatFlags |= StringFormatFlags.NoClip;
					
					Render.DrawText(_text, _font ?? SystemFonts.MenuFont, foreBrush, textBounds, stringFormat, _graphics);
				}
			}
		}

		/// <summary>
		/// Paint column captions of this group
		/// </summary>
		public void PaintColumnCaptions()
		{
			_grid._impl.PaintCaptionsOnGroupPanel(this);
		}

		#endregion
	}
}
