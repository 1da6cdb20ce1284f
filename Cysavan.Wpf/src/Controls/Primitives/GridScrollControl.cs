/*
 * Hosts a grid's header, scrollable row area and footer as its own visual children, and implements
 * IScrollInfo so a ScrollViewer can drive it. Vertical scrolling counts rows: the offset is a row
 * index and the extent is the row count, while horizontal scrolling counts pixels against the
 * width the headers require. MeasureOverride stacks header, content and footer top to bottom and
 * stores the result in _availableSize; ArrangeOverride overwrites it with the final bounds.
 * ViewportWidth, ViewportHeight and SetVerticalOffset all read that stored size. Row invalidation
 * is deferred through the dispatcher until an arrange pass has run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Automation.Peers;
using Cysavan.Wpf.Internal;

namespace Cysavan.Wpf.Controls.Primitives
{
    [DesignTimeVisible(false)]
	public class GridScrollControl : Control, IScrollInfo
	{
		/// <summary>
		/// Horizontal step in pixels for LineLeft and LineRight.
		/// </summary>
		private const double LineSize = 16;
		/// <summary>
		/// Horizontal wheel step: three line steps, 48 pixels.
		/// </summary>
		private const double WheelHorizontalSize = 16 * 3;
		/// <summary>
		/// Vertical wheel step in rows, because vertical offsets are row indexes.
		/// </summary>
		private const double WheelVerticalSize = 3;
		/// <summary>
		/// Size from the latest measure or arrange pass; the viewport and offset calculations read
		/// it.
		/// </summary>
		private System.Windows.Size _availableSize;
		private readonly GridControl _grid;
		private readonly System.Windows.Media.VisualCollection _visualChildren;
		/// <summary>
		/// X holds the horizontal offset in pixels; Y holds the index of the top row.
		/// </summary>
		private System.Windows.Vector _scrollOffset;
		private readonly HeaderControl _headerControl;
		private readonly ScrollableContentControl _scrollableContentControl;
		private readonly FooterControl _footerControl;
		private Cysavan.Wpf.Controls.InternalControls.GridControlDesignCover _designCover;
		/// <summary>
		/// Set by ArrangeOverride and cleared by InvalidateRows; only while it is set does
		/// InvalidateRows do its work at once.
		/// </summary>
		private bool _arranged = false;
		/// <summary>
		/// True while a deferred InvalidateRows is queued, so further calls don't queue another.
		/// </summary>
		private bool _invalidatingRows = false;
		private bool _canVerticalScroll = true;

		/// <summary>
		/// The parts are created here but join the visual tree only in OnVisualParentChanged. The
		/// header control shows the grid's first header, or null when the grid has none.
		/// </summary>
		public GridScrollControl(GridControl grid)
		{
			_visualChildren = new System.Windows.Media.VisualCollection(this);
			this._grid = grid;
            this._headerControl = new HeaderControl(); ;
            this._scrollableContentControl = new ScrollableContentControl();
            this._scrollableContentControl.ClipToBounds = true; 
            this._footerControl = new FooterControl();

            this._headerControl.HeaderInternal = this._grid.Headers.Count > 0 ? this._grid.Headers[0] : null;
			this.Focusable = false;
		}

		/// <summary>
		/// The child list is cleared on every parent change and refilled only when there was no
		/// previous parent. Header, content and footer are added in that order, which fixes their
		/// GetVisualChild indexes; the design cover comes last so it draws on top.
		/// </summary>
		protected override void OnVisualParentChanged(DependencyObject oldParent)
		{
			base.OnVisualParentChanged(oldParent);

			this._visualChildren.Clear();
			if (oldParent == null)
			{
				this._visualChildren.Add(_headerControl);
				this._visualChildren.Add(_scrollableContentControl);
				this._visualChildren.Add(_footerControl);

				if (DesignerProperties.GetIsInDesignMode(this))
				{
					this._designCover = new InternalControls.GridControlDesignCover();
					this._visualChildren.Add(this._designCover);
				}
			}
		}

		protected override System.Windows.Media.HitTestResult HitTestCore(System.Windows.Media.PointHitTestParameters hitTestParameters)
		{
			// Any point inside the bounds counts as a hit on this control, including space no
			// child covers, so mouse input there still reaches it.
			return new System.Windows.Media.PointHitTestResult(this, hitTestParameters.HitPoint);
		}

		internal void InvalidateColumn(Column column)
		{
			this._headerControl.InvalidateColumn(column);
		}

		internal void InvalidateHeader(Header header)
		{
			// The grid's first header may have changed, so it is re-read before the given header
			// is redrawn. The rows are then relaid out through InvalidateRows.
			this._headerControl.HeaderInternal = this._grid.Headers.Count > 0 ? this._grid.Headers[0] : null;
			this._headerControl.InvalidateHeader(header);
			InvalidateRows();
		}

		internal IList<BaseRowControl> VisibleRowControls
		{
			get
			{
				return _scrollableContentControl.VisibleRows;
			}
		}

		public void InvalidateHeaders()
		{
			// Rebinds the first header, or null when none exists, redraws it, then relays out the
			// rows.
			this._headerControl.HeaderInternal = this._grid.Headers.Count > 0 ? this._grid.Headers[0] : null; 
			if (this._grid.Headers.Count > 0)
			{
				this._headerControl.InvalidateHeader(this._grid.Headers[0]);
			}
			else
			{
				this._headerControl.InvalidateHeader(null);
			}
			InvalidateRows();
		}

		internal System.Windows.Rect ContentBounds
		{
			get
			{
				// Top-left of the row area mapped into the grid's coordinates, together with its
				// actual rendered size.
				return new System.Windows.Rect(
					this._scrollableContentControl.TranslatePoint(new System.Windows.Point(), this._grid),
					new System.Windows.Size(
						this._scrollableContentControl.ActualWidth,
						this._scrollableContentControl.ActualHeight
				));
			}
		}

		internal void InvalidateRow(Cysavan.Wpf.Internal.Node node)
		{
			this._scrollableContentControl.InvalidateRow(node);
		}

		internal void InvalidateSelection()
		{
			this._scrollableContentControl.InvalidateSelection();
		}

		internal void InvalidateCell(Cysavan.Wpf.Internal.Node node, Column column)
		{
			this._scrollableContentControl.InvalidateCell(node, column);
		}

		internal void InvalidateCells(Column column)
		{
			this._scrollableContentControl.InvalidateCells(column);
		}

		/// <summary>
		/// Each direct run clears _arranged, so later calls are deferred again until the next
		/// arrange. Trace: a call made before any arrange queues one callback; a second call before
		/// it runs stops at the guard; the callback then sets _arranged and re-enters to take the
		/// direct path.
		/// </summary>
		internal void InvalidateRows()
		{
			if (this._invalidatingRows)
			{
				return;
			}

			if (this._arranged)
			{
				this._arranged = false;
				// Row controls, this control's measure and the owner's scroll data are all
				// refreshed, since the row layout can change the extent and the viewport.
				this._scrollableContentControl.InvalidateRows();
				this.InvalidateMeasure();

				if (this.ScrollOwner != null)
				{
					this.ScrollOwner.InvalidateScrollInfo();
				}
			}
			else
			{
				this._invalidatingRows = true;
				// Runs later, after the current layout work, at the dispatcher's default priority.
				this.Dispatcher.BeginInvoke(
					new Action(() =>
					{
						_invalidatingRows = false;
						_arranged = true;
						InvalidateRows();
					}));
			}
		}

		internal void InvalidateRows(int first, int count)
		{
			this._scrollableContentControl.InvalidateRow(first, count);
		}

		/// <summary>
		/// Only visible nodes are handled. A node above the top row becomes the new top row. A node
		/// below the last fully visible row becomes the bottom row: the loop walks back to find the
		/// highest row that still fits above it.
		/// </summary>
		internal void EnsureVisible(Cysavan.Wpf.Internal.Node node)
		{
			if (node != null && node.Visible)
			{
				int vo = (int)this.VerticalOffset;
				// The vertical offset is used as an index into the visible nodes, so the range
				// check stops an offset past the last row.
				Cysavan.Wpf.Internal.Node firstNode = vo < this._grid.Rows.Count ? this._grid.Internal.ScrollableContext.GetVisibleNodeAt(vo) : null;
                Cysavan.Wpf.Internal.Node lastNode = this.BottomFullyVisibleNode;

				if (firstNode != null && node.RowIndex < firstNode.RowIndex)
				{
					this.SetVerticalOffset(node.RowIndex);
				} 
				else if (lastNode != null && node.RowIndex > lastNode.RowIndex)
				{
					// Same walk as ComputePrevPageIndex. Example: the row area is 100 high, rows
					// are 20 high with no headers and the node is row 10. Totals run 20, 40, 60,
					// 80 for rows 10 to 7; row 6 brings it to 100 and stops the loop, so the
					// offset becomes 7.
					double ch = 0;
					Cysavan.Wpf.Internal.Node setN = node;
					for (int i = node.RowIndex; i >= 0; i--)
					{
						Cysavan.Wpf.Internal.Node visibleNode = this._grid.Internal.ScrollableContext.GetVisibleNodeAt(i);
						ch += visibleNode.Height;
						// Only nested rows (Level above 0) with a visible nested header add header
						// height.
						var header = visibleNode.Level > 0 ? visibleNode.Header : null;

						double headerHeight = 0;
						if (header != null && header.Level > 0 && header.Visible)
						{
							headerHeight = header.Height;
						}

						// The header of a group's first visible child is drawn once above that
						// child, so its height stays in the total.
						if (visibleNode.IsFirstVisibleChild)
						{
							ch += headerHeight;
							headerHeight = 0;
						}

						// For other nested rows, the header height is added for the fit test only.
						// This matches ViewportHeight, which counts a header above a nested top
						// row.
						if (visibleNode.Level > 0)
						{
							ch += headerHeight;
						}

						if (ch >= this._scrollableContentControl.ActualHeight)
						{
							break;
						}

						// The header is not repeated below the top row, so its height is taken
						// back out.
						if (visibleNode.Level > 0)
						{
							ch -= headerHeight;
						}
						setN = visibleNode;
					}

					// If the node alone is taller than the area, setN is still the node itself, so
					// the node becomes the top row.
					this.SetVerticalOffset(setN.RowIndex); 
				}
			}
		}

		internal CellControl GetCellControl(Cell cell)
		{
			return this._scrollableContentControl.GetCellControl(cell);
		}

		internal RowControl GetRowControl(Row row)
		{
			return this._scrollableContentControl.GetRowControl(row);
		}

		System.Windows.Rect IScrollInfo.MakeVisible(System.Windows.Media.Visual visual, System.Windows.Rect rectangle)
		{
			// Returns the rectangle unchanged and never scrolls; scrolling to a row is done
			// through EnsureVisible.
			return rectangle;
		}

		protected override System.Windows.Media.Visual GetVisualChild(int index)
		{
			return this._visualChildren[index];
		}

        internal Cysavan.Wpf.Internal.Node BottomVisibleNode
        {
            get
            {
                return this._scrollableContentControl.BottomVisibleNode;
            }
        }

        internal Cysavan.Wpf.Internal.Node BottomFullyVisibleNode
        {
            get
            {
                return this._scrollableContentControl.BottomFullyVisibleNode;
            }
        }

		protected override int VisualChildrenCount
		{
			get { return this._visualChildren.Count; }
		}

		public void LineUp()
		{
			// Moves one row, since vertical offsets count rows.
			SetVerticalOffset(this.VerticalOffset - 1);
		}

		public void LineDown()
		{
			SetVerticalOffset(this.VerticalOffset + 1);
		}

		public void LineLeft()
		{
			this.SetHorizontalOffset(this.HorizontalOffset - GridScrollControl.LineSize);
		}

		public void LineRight()
		{
			this.SetHorizontalOffset(this.HorizontalOffset + GridScrollControl.LineSize);
		}

		public void PageUp()
		{
			// Moves by the rows that fit in the viewport, at least one.
			this.SetVerticalOffset(this.VerticalOffset - System.Math.Max(1, this.ViewportHeight));
		}

		public void PageDown()
		{
			this.SetVerticalOffset(this.VerticalOffset + System.Math.Max(1, this.ViewportHeight));
		}

		public void PageLeft()
		{
			// Moves by the viewport width in pixels.
			this.SetHorizontalOffset(this.HorizontalOffset - this.ViewportWidth);
		}

		public void PageRight()
		{
			this.SetHorizontalOffset(this.HorizontalOffset + this.ViewportWidth);
		}

		public void MouseWheelUp()
		{
			this.SetVerticalOffset(this.VerticalOffset - GridScrollControl.WheelVerticalSize);
		}

		public void MouseWheelDown()
		{
			this.SetVerticalOffset(this.VerticalOffset + GridScrollControl.WheelVerticalSize);
		}

		public void MouseWheelLeft()
		{
			this.SetHorizontalOffset(this.HorizontalOffset - GridScrollControl.WheelHorizontalSize);
		}

		public void MouseWheelRight()
		{
			this.SetHorizontalOffset(this.HorizontalOffset + GridScrollControl.WheelHorizontalSize);
		}

		public void SetHorizontalOffset(double offset)
		{
			// The upper bound is applied first and the floor of 0 last, so content narrower than
			// the viewport always gives 0. Example: extent 500 and viewport 300 turn a request of
			// 250 into 200.
			offset = Math.Max(0, Math.Min(offset, this.ExtentWidth - this.ViewportWidth));
			// Changes smaller than a millionth of a pixel are ignored and trigger no redraw.
			if (Math.Abs(offset - this._scrollOffset.X) > 0.000001)
			{
				this._scrollOffset.X = offset;
				// The header, the row area and the footer all redraw at the new offset.
				this._headerControl.Invalidate();
                this._scrollableContentControl.Invalidate();
				this._scrollableContentControl.InvalidateRows();

                this._footerControl.InvalidateMeasure();

				if (this.ScrollOwner != null)
				{
					this.ScrollOwner.InvalidateScrollInfo();
				}
			}
		}

		public void SetVerticalOffset(double offset)
		{
			// Walks back from the last row, counting how many trailing rows fit fully in the
			// height left after the header and footer. Header heights are not included, and a row
			// that ends exactly at the edge still counts.
			double rowsHeight = 0;
			int count = 0;
			for (int i = this._grid.Rows.Count - 1; i >= 0; i--)
			{
				var arrowHeight = this._availableSize.Height - (this._headerControl.ActualHeight + this._footerControl.ActualHeight);
				arrowHeight = Math.Max(arrowHeight, 0);
				rowsHeight += this._grid.Rows[i].Height;
				if (rowsHeight > arrowHeight)
				{
					break;
				}
				count++;
			}

			// Example: 10 rows of 20 in 70 pixels. Totals 20, 40 and 60 fit; 80 does not, so count
			// is 3 and maxOffset is 6.
			double maxOffset = Math.Max(0, this._grid.Rows.Count - count - 1);
			bool dirty = maxOffset != this._scrollOffset.Y;
			// Y is set before the clamp because ExtentHeight minus ViewportHeight is read next,
			// and ViewportHeight counts rows from Y. The clamp therefore uses the rows that fit
			// when row maxOffset is at the top.
			this._scrollOffset.Y = maxOffset;
			offset = Math.Max(0, Math.Min(offset, this.ExtentHeight - this.ViewportHeight));
			// Y always ends at the clamped offset. The redraw is skipped only when both the old Y
			// and the clamped offset equal maxOffset.
			if (dirty || offset != this._scrollOffset.Y)
			{
				this._scrollOffset.Y = offset;
				this._scrollableContentControl.Invalidate();

				if (this.ScrollOwner != null)
				{
					this.ScrollOwner.InvalidateScrollInfo();
				}
			}
		}

		/// <summary>
		/// Returns the index of the highest row that still fits when the page ends at the given
		/// row. If that row alone overflows, or the index is below 0, the index itself is returned.
		/// </summary>
		public int ComputePrevPageIndex(int index)
		{
			double ch = 0;
			Cysavan.Wpf.Internal.Node setN = null;

			for (int i = index; i >= 0; i--)
			{
				Cysavan.Wpf.Internal.Node visibleNode = this._grid.Internal.ScrollableContext.GetVisibleNodeAt(i);
				ch += visibleNode.Height;
				var header = visibleNode.Level > 0 ? visibleNode.Header : null;

                double headerHeight = 0;
                if (header != null && header.Level > 0 && header.Visible)
                {
                    headerHeight = header.Height;
                }

                if (visibleNode.IsFirstVisibleChild)
                {
                    ch += headerHeight;
                    headerHeight = 0;
                }

                if (visibleNode.Level > 0)
                {
                    ch += headerHeight;
                }

                if (ch >= this._scrollableContentControl.ActualHeight)
				{
					break;
				}

                if (visibleNode.Level > 0)
                {
                    ch -= headerHeight;
                }
				// Header height counting follows EnsureVisible; the result is the node's own
				// RowIndex.
				setN = visibleNode;
			}

			if (setN != null)
			{ 
				return setN.RowIndex;
			}
			else
			{
				return index;
			}
		}

		/// <summary>
		/// Walks down from the given row and returns the last row that fits fully on a page
		/// starting there. If the first row alone overflows, or the index is past the last row, the
		/// index is returned.
		/// </summary>
		public int ComputeNextPageIndex(int index)
		{
			double ch = 0;
			Cysavan.Wpf.Internal.Node setN = null;

			for (int i = index; i < this._grid.Rows.Count; i++)
			{
				Cysavan.Wpf.Internal.Node visibleNode = this._grid.Internal.ScrollableContext.GetVisibleNodeAt(i);
				ch += visibleNode.Height;
				var header = visibleNode.Level > 0 ? visibleNode.Header : null;

                double headerHeight = 0;
                if (header != null && header.Level > 0 && header.Visible)
                {
                    headerHeight = header.Height;
                }

                if (visibleNode.IsFirstVisibleChild)
                {
                    ch += headerHeight;
                    headerHeight = 0;
                }

                if (visibleNode.Level > 0)
                {
                    ch += headerHeight;
                }

                if (ch >= this._scrollableContentControl.ActualHeight)
				{
					break;
				}

                if (visibleNode.Level > 0)
                {
                    ch -= headerHeight;
                }
                setN = visibleNode;
			}
			if (setN != null)
			{
				return setN.RowIndex;
			}
			else
			{
				return index;
			}
		}


		#region IScrollInfo
		public bool CanVerticallyScroll
		{
			get { return this._canVerticalScroll; }
			// Stored as the ScrollViewer sets it.
			set { this._canVerticalScroll = value; }
		}

		public bool CanHorizontallyScroll
		{
			// Always true; whatever the setter receives is discarded.
			get { return true; }
			set { }
		}

		public double ExtentWidth
		{
			get
            {
                // Pixel width the headers require, never below 0.
                return Math.Max(0, this._grid.Headers.Internal.RequiredWidth);
			}
	    }

		public double ExtentHeight
		{
			// Measured in rows, matching the vertical offset.
			get { return this._grid.Rows.Count; }
	    }

		public double ViewportWidth
		{
			get {
                // Width from the latest measure or arrange, never below 0.
                return Math.Max(0, this._availableSize.Width);
			}
		}

		public double ViewportHeight
		{
			get
			{
                // Counts the rows that fit fully, starting at the top row, in the height left
                // after the header and footer. A nested top row whose visible header is at the
                // same level adds that header's height first.
                int vprows = 0;
                var vpheight = 0D;
                for (int i = (int)this.VerticalOffset; i < this._grid.Rows.Count; i++)
                {
                    var availableHeight = System.Math.Max(0, this._availableSize.Height - (this._headerControl.ActualHeight + this._footerControl.ActualHeight));
					availableHeight = Math.Max(availableHeight, 0);
                    var r = this._grid.Rows[i];
                    if (i == (int)this.VerticalOffset)
                    {
                        if (r.Level > 0)
                        {
                            Header h = r.Header;
                            if (h != null && h.Visible)
                            {
                                if (h.Level == r.Level )
                                {
                                    vpheight += h.Height;
                                    if (vpheight > availableHeight) break;
                                }
                            }
                        }
                    }

                    vpheight += r.Height;
                    if (vpheight > availableHeight) break;

                    // A row with visible children also counts the header that would appear above
                    // its first child. If that header overflows, this row is left out of the
                    // count.
                    if (r.VisibleChildren.Count > 0)
                    {
                        Header h = r.VisibleChildren[0].Header;
                        if (h != null && h.Visible)
                        {
                            if (h.Level == (r.Level + 1) )
                            {
                                vpheight += h.Height;
                                if (vpheight > availableHeight) break;
                            }
                        }
                    }

                    vprows ++;
                }

                // Never below 1, so paging always moves. Example: 100 pixels with 30-pixel rows
                // and no headers gives totals of 30, 60 and 90, then 120 overflows, so the result
                // is 3.
                return Math.Max(1, vprows);
			}
		}

		public double HorizontalOffset
		{
			get { return this._scrollOffset.X; }
	    }

		public double VerticalOffset
		{
			get { return this._scrollOffset.Y; }
	    }

		public System.Windows.Controls.ScrollViewer ScrollOwner { get; set; }

		#endregion 

		/// <summary>
		/// Children are measured only when the checker reports no arrange in progress. Otherwise
		/// only the design cover is measured, and the stored sizes from earlier passes are used.
		/// </summary>
		protected override System.Windows.Size MeasureOverride(System.Windows.Size constraint)
		{
			System.Windows.Size desiredSize = new System.Windows.Size();
			// The header, the footer and the scrollable content are measured here; the content
			// gets the height left after the header and footer.
			using (var m = new MeasureLayoutChecher.MeasureOverride())
			{
				double ch = 0;
				int count = this._grid.Headers.Count;
                Header h = count > 0 ? this._grid.Headers[0] : null;
                // The header gets the first header's height only when that header exists, is
                // visible and has a positive height; otherwise it gets 0.
                ch = h != null && h.Height > 0 && h.Visible ? h.Height : 0;

                if (!m.IsArranging)
                {
                    this._headerControl.Measure(new System.Windows.Size(System.Math.Max(0, constraint.Width), ch));
                    // From here on, ch is the height the header control actually asked for.
                    ch = h != null && h.Height > 0 && h.Visible ? this._headerControl.DesiredSize.Height : 0;
                    desiredSize.Width = this._headerControl.DesiredSize.Width;
                }

                if (!m.IsArranging)
                {
                    this._footerControl.Measure(new System.Windows.Size(System.Math.Max(0, constraint.Width), System.Math.Max(0, constraint.Height - ch)));
                    // The footer gets the height below the header; the row area gets the header's
                    // width and the height left after both.
                    this._scrollableContentControl.Measure(new System.Windows.Size(desiredSize.Width, System.Math.Max(0, constraint.Height - ch - this._footerControl.DesiredSize.Height)));
                }

                if (this._designCover != null)
                {
                    this._designCover.Measure(constraint);
                    this._designCover.InvalidateVisual();
                }

                this.InvalidateVisual();
				// The total of the three heights is capped at each finite constraint; an infinite
				// constraint leaves it uncapped.
				desiredSize.Height = ch + this._scrollableContentControl.DesiredSize.Height + this._footerControl.DesiredSize.Height;

                if (!double.IsInfinity(constraint.Height))
                {
					desiredSize.Height = Math.Min(desiredSize.Height, constraint.Height);
                }

				if (!double.IsInfinity(constraint.Width))
				{	
					desiredSize.Width = Math.Min(desiredSize.Width, constraint.Width);
				}

                // Stored so viewport calculations have a size before the first arrange.
                this._availableSize = desiredSize;
            }
			return desiredSize;
		}

		protected override System.Windows.Size ArrangeOverride(System.Windows.Size arrangeBounds)
		{
			using (var m = new MeasureLayoutChecher.ArrangeOverride())
			{
                // Set first so that SetVerticalOffset clamps the current offset against the new
                // size; a resize that shows more rows can move the offset back.
                this._availableSize = arrangeBounds;
                double vo = this.VerticalOffset;

                SetVerticalOffset(vo);

				double ch = 0;
                Header h = _grid.Headers.Count > 0 ? this._grid.Headers[0] : null;
                //下面是行选择器宽度
                double rowSelectWidth = this._grid.RowSelectorVisible ? System.Math.Max(0, this._grid.RowSelectorWidth) : 0;
                rowSelectWidth = 0;
				ch = h != null && h.Height > 0 && h.Visible ? h.Height : 0;
                this._headerControl.Arrange(new System.Windows.Rect(rowSelectWidth, 0, System.Math.Max(0, arrangeBounds.Width - rowSelectWidth), ch));
                double fh = this._footerControl.DesiredSize.Height;
                // Example: bounds 400 high, header 25 and footer 30 place the row area at y 25
                // with height 345 and the footer at y 370.
                double contentHeight = System.Math.Max(0, arrangeBounds.Height - ch - fh);
                this._scrollableContentControl.ArrangeInternal(new System.Windows.Rect(0, ch, arrangeBounds.Width, contentHeight)); 
                this._footerControl.Arrange(new System.Windows.Rect(0, ch + contentHeight, arrangeBounds.Width, fh));

				
                // Lets InvalidateRows act at once instead of deferring.
                this._arranged = true;
                if (this._designCover != null)
                {
                    this._designCover.Arrange(new System.Windows.Rect(0, 0, arrangeBounds.Width, arrangeBounds.Height));
                    // The design cover spans the whole control and is hidden once the grid has any
                    // header.
                    this._designCover.Visibility = this._grid.Headers.Count > 0 ? System.Windows.Visibility.Hidden : System.Windows.Visibility.Visible;
                }

				if (this.ScrollOwner != null)
				{
					// The extent and viewport may have changed with the new size, so the owner
					// re-reads them.
					this.ScrollOwner.InvalidateScrollInfo();
				}
			}

			// Return the final size that was used.
			return arrangeBounds;
        }
    }
}
