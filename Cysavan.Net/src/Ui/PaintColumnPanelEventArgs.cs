namespace Cysavan.Net.Ui
{

	#region Using Directives

	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using Cysavan.Net.Theming;

	#endregion

	/// <summary>
	/// A System.EventArgs implementation passed to the column panel paint event handler.
	/// </summary>
	public sealed class PaintColumnPanelEventArgs : EventArgs
	{
		readonly Grid _grid;
		readonly Header _header;
		readonly Row _parentRow;
		readonly Appearance _appearance;

		readonly Rectangle _bounds;
		readonly Rectangle _spaceBeforeFirstColumn;
		readonly Rectangle _spaceAfterLastColumn;
		readonly Rectangle _clipBounds;
		readonly Graphics _graphics;

		private IRender _render;

		private PaintPart _parts;

		private bool _handled;

		private readonly Grid.Impl.PaintColumnCaptionsHandler _columnCaptionsHandler;

		internal PaintColumnPanelEventArgs(
			Grid grid,
			Header header,
			Row parentRow,
			Appearance appearance,
			Rectangle spaceBeforeFirstColumn,
			Rectangle bounds,
			Rectangle spaceAfterLastColumn,
			Rectangle clipBounds,
			Graphics graphics,
			IRender render,
			PaintPart parts,
			Grid.Impl.PaintColumnCaptionsHandler columnCaptionsHandler)
		{
			_grid = grid;
			_header = header;
			_parentRow = parentRow;
			_appearance = appearance;
			_spaceBeforeFirstColumn = spaceBeforeFirstColumn;
			_bounds = bounds;
			_spaceAfterLastColumn = spaceAfterLastColumn;
			_clipBounds = clipBounds;
			_graphics = graphics;
			_render = render;
			_parts = parts;
			_columnCaptionsHandler = columnCaptionsHandler;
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
		/// Column panel appearance
		/// </summary>
		public Appearance Appearance
		{
			get { return _appearance; }
		}

		/// <summary>
		/// Bounds of the column panel
		/// </summary>
		public Rectangle Bounds
		{
			get { return _bounds; }
		}

		/// <summary>
		/// Rectangle occupied by the space after the last visible column
		/// </summary>
		public Rectangle SpaceAfterLastColumn
		{
			get { return _spaceAfterLastColumn; }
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
		/// Drawing surface to be used.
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
		/// Items of caption to be printed, background, foreground and/or colunmcaptions
		/// </summary>
		public PaintPart Parts
		{
			get { return _parts; }
			set { _parts = value; }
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
		/// Paint caption fully, according to caption state in grid.
		/// </summary>
		public void PaintAll()
		{
			if (0 != (_parts & PaintPart.SpaceBeforeFirstColumn))
			{
				PaintBeforeFirstColumn();
			}

			if (0 != (_parts & PaintPart.ColumnCaptions))
			{
				PaintColumnCaptions();
			}

			if (0 != (_parts & PaintPart.SpaceAfterLastColumn))
			{
				PaintSpaceAfterLastColumn();
			}
		}

		/// <summary>
		/// Paint the space before the first column
		/// </summary>
		public void PaintBeforeFirstColumn()
		{
			IThemeRenderer ttr = (null != _grid.Theme)
				? _grid.Theme.Renderers
				: null;

			if (null != ttr && null != ttr.GridRenderer)
			{
				ttr.GridRenderer.DrawColumnBackground(_grid, _appearance, ElementState.Normal,
					_spaceBeforeFirstColumn, _spaceBeforeFirstColumn, _graphics);
			}
			else
			{
				Render.DrawCaption(_appearance, ElementState.Normal,
					_spaceBeforeFirstColumn, BorderSide.All, _graphics);
			}
		}

		/// <summary>
		/// Paint column captions area
		/// </summary>
		public void PaintColumnCaptions()
		{
			_columnCaptionsHandler(this);
		}

		private void PaintSpaceAfterLastColumn()
		{
			IThemeRenderer ttr = (null != _grid.Theme)
				? _grid.Theme.Renderers
				: null;

			if (null != ttr && null != ttr.GridRenderer)
			{
				ttr.GridRenderer.DrawColumnBackground(_grid, _appearance, ElementState.Normal,
					_spaceAfterLastColumn, _spaceAfterLastColumn, _graphics);
			}
			else
			{
				Render.DrawCaption(_appearance, ElementState.Normal, _spaceAfterLastColumn,
					BorderSide.Left | BorderSide.Top | BorderSide.Bottom, _graphics);
			}
		}
		#endregion
	}
}
