using System;
using System.Drawing;

namespace Cysavan.Net.Ui {
	/// <summary>
	/// Arguments for the PaintColumnPanel event.
	/// </summary>
	public sealed class PaintColumnPanelEventArgs : EventArgs {
		#region Fields

		readonly Grid grid;
		readonly Header header;
		readonly Row parentRow;
		readonly Appearance appearance;
		readonly Rectangle bounds;
		readonly Rectangle spaceBeforeFirstColumn;
		readonly Rectangle spaceAfterLastColumn;
		readonly Rectangle clipBounds;
		readonly Graphics graphics;
		IRender render;
		PaintPart parts;
		bool handled;

		#endregion

		#region Constructors

		internal PaintColumnPanelEventArgs(Grid grid,
			Header header,
			Row parentRow,
			Appearance appearance,
			Rectangle spaceBeforeFirstColumn,
			Rectangle bounds,
			Rectangle spaceAfterLastColumn,
			Rectangle clipBounds,
			Graphics graphics,
			IRender render,
			PaintPart parts) {
			this.grid = grid;
			this.header = header;
			this.parentRow = parentRow;
			this.appearance = appearance;
			this.spaceBeforeFirstColumn = spaceBeforeFirstColumn;
			this.bounds = bounds;
			this.spaceAfterLastColumn = spaceAfterLastColumn;
			this.clipBounds = clipBounds;
			this.graphics = graphics;
			this.render = render;
			this.parts = parts;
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
		/// Gets the bounds.
		/// </summary>
		public Rectangle Bounds {
			get {
				return bounds;
			}
		}

		/// <summary>
		/// Gets the space after last column.
		/// </summary>
		public Rectangle SpaceAfterLastColumn {
			get {
				return spaceAfterLastColumn;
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
		/// Gets or sets the parts that will be drawn.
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
		/// Gets or sets whether the control should not continue the drawing of the column panel.
		/// </summary>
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
		/// Paints all the parts of the column panel.
		/// </summary>
		public void PaintAll() {
			if((parts & PaintPart.SpaceBeforeFirstColumn) != 0) PaintBeforeFirstColumn();
			if((parts & PaintPart.ColumnCaptions) != 0) PaintColumnCaptions();
			if((parts & PaintPart.SpaceAfterLastColumn) != 0) PaintSpaceAfterLastColumn();
		}

		/// <summary>
		/// Paints the space before the first column.
		/// </summary>
		public void PaintBeforeFirstColumn() {
			render.DrawCaption(appearance, ElementState.Normal, spaceBeforeFirstColumn, BorderSide.All, graphics);
		}

		/// <summary>
		/// Paints the captions that are visible.
		/// </summary>
		public void PaintColumnCaptions() {
			grid.impl.PaintColumnCaptions(this);
		}

		/// <summary>
		/// Paints the space after last column.
		/// </summary>
		void PaintSpaceAfterLastColumn() {
			render.DrawCaption(appearance, ElementState.Normal, spaceAfterLastColumn, BorderSide.Left | BorderSide.Top | BorderSide.Bottom, graphics);
		}

		#endregion
	}
}
