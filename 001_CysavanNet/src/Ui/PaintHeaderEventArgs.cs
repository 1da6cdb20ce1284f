using System;
using System.Drawing;
using System.Windows.Forms;

namespace Cysavan.Net.Ui {
	/// <summary>
	/// The arguments for the PaintHeader. 
	/// </summary>
	public sealed class PaintHeaderEventArgs : EventArgs {
		#region Fields

		readonly Grid grid;
		readonly Header header;
		readonly Row parentRow;
		readonly Rectangle bounds;
		readonly Rectangle clipBounds;
		readonly Graphics graphics;
		IRender render;
		PaintPart parts;
		bool handled;

		#endregion

		#region Constructors

		internal PaintHeaderEventArgs(Grid grid, Header header, Row parentRow, Rectangle bounds, Rectangle clipBounds, Graphics graphics, IRender render, PaintPart parts) {
			this.grid = grid;
			this.header = header;
			this.parentRow = parentRow;
			this.bounds = bounds;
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
		/// Gets the header.
		/// </summary>
		public Header Header {
			get {
				return header;
			}
		}

		/// <summary>
		/// Gets the Row that is parent to the header if any. The Row must be in Hierarchical mode.
		/// </summary>
		public Row ParentRow {
			get {
				return parentRow;
			}
		}

		/// <summary>
		/// Gets the row selector bounds.
		/// </summary>
		public Rectangle Bounds {
			get {
				return bounds;
			}
		}
		
		/// <summary>
		/// Gets the row selector bounds.
		/// </summary>
		public Rectangle RowSelectorBounds {
			get {
				// get the bounds, notice that the bounds should only be around the
				// column panel
				Rectangle r = bounds;
				int selectorWidth = grid.RowSelector.Visible ? grid.RowSelector.Width : 0;
				r.X = 0;
				r.Width = selectorWidth;
				// make room for the spacing
				r.Y -= header.Spacing.Top;
				r.Height += header.Spacing.Top + header.Spacing.Bottom;
				return r;
			}
		}
		
		/// <summary>
		/// Gets the bounds of the hierarchical indentation area.
		/// </summary>
		public Rectangle HierarchyBounds {
			get {
				// get the bounds, notice that the bounds should only be around the
				// column panel
				int selectorWidth = grid.RowSelector.Visible ? grid.RowSelector.Width : 0;
				Rectangle r = bounds;
				r.Width = Math.Max(0, r.X - selectorWidth);
				r.X = selectorWidth;
				return r;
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
		/// Gets or sets a custom painter to use.
		/// </summary>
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

		/// <summary>
		/// Gets or sets whether the control should not paint the header after this event is over.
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
		/// Gets the final hierarchical background color.
		/// </summary>
		public Color FinalHierarchyBackgroundColor {
			get {
				Color backColor = grid.BackColor;
				// we must check our back colors here. First the background color
				if(parentRow != null && parentRow.Selected && parentRow.VisibleChildren.Count >= 1) {
					Row nextRow = grid.Rows[parentRow.VisibleIndex + 1];
					if(nextRow.Selected) {
						backColor = PaintHelper.AlphaBlend(backColor, grid.Selection.Color);
					}
				}
				
				return backColor;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Paints all the parts.
		/// </summary>
		public void PaintAll() {
			PaintGroupPanel();
			PaintColumnPanel();
			if((parts & PaintPart.RowSelector) != 0) PaintRowSelector();
			if((parts & PaintPart.HierarchicalLinesBackground) != 0) PaintHierarchyBackground();
			if((parts & PaintPart.Selection) != 0) PaintSelection();
		}

		/// <summary>
		/// Paints the background of the hierarchical lines area.
		/// </summary>
		public void PaintHierarchyBackground() {
			Rectangle hBounds = HierarchyBounds;
			hBounds.Intersect(clipBounds);
			if((hBounds.Width > 0) && (hBounds.Height > 0)) {
				render.Fill(FinalHierarchyBackgroundColor, hBounds, graphics);
			}
		}

		/// <summary>
		/// Paints the row selector.
		/// </summary>
		public void PaintRowSelector() {
			Rectangle rowSelectorBounds = RowSelectorBounds;
			Rectangle canPaint = rowSelectorBounds;
			canPaint.IntersectsWith(clipBounds);
			if(canPaint.Width > 0 && canPaint.Height > 0) {
				Appearance ap = grid.RowSelector.Appearance;
				render.DrawCaption(ap,
					ElementState.Normal,
					rowSelectorBounds,
					BorderSide.All,
					graphics);
			}
		}

		void PaintSelection() {
			if(parentRow != null && parentRow.Selected && parentRow.VisibleChildren.Count >= 1) {
				Row nextRow = grid.Rows[parentRow.VisibleIndex + 1];
				if(nextRow.Selected) {
					int selectorWidth = grid.RowSelector.Visible ? grid.RowSelector.Width : 0;
					Rectangle r = bounds;
					r.Width += Math.Max(0, bounds.X - selectorWidth);
					r.X = selectorWidth;
					render.DrawFrame(Color.FromArgb(255, grid.Selection.Color),
						r,
						ButtonBorderStyle.Solid,
						BorderSide.Left | BorderSide.Right,
						graphics);
				}
			}
		}

		/// <summary>
		/// Paints the group panel.
		/// </summary>
		public void PaintGroupPanel() {
			grid.impl.PaintGroupPanel(this);
		}

		/// <summary>
		/// Paints the column panel.
		/// </summary>
		public void PaintColumnPanel() {
			grid.impl.PaintColumnPanel(this);
		}

		#endregion
	}
}
