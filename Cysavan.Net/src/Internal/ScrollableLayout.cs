/*
 * Lays out the rows of a vertically scrolled grid and tells listeners which screen areas to
 * repaint. RebuildCache pushes the scroll range to the scroll manager, then stacks row rectangles
 * downward from the top visible row until the viewport height is reached. It stores each rectangle
 * by node for GetBounds and in top-to-bottom order for HitTest. Row show, hide, height, swap,
 * bounds and scroll changes rebuild that cache and raise Invalidated with the affected area.
 * Scroll range updates for rows outside the view, and ensure-visible requests, are deferred
 * through the dispatcher, with flags that keep at most one such task of each kind queued.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

using Cysavan.Net.Threading;
using Cysavan.Net.Ui;
using System.Collections;

namespace Cysavan.Net.Internal {
	internal class ScrollableLayout:IContextLayout {
		private readonly PrivateContext _context;
		private readonly IDispatcher _dispatcher;
		private readonly ScrollManager _scrollManager;
		/// <summary>
		/// Holds only the rows laid out by the last RebuildCache: from the top visible row through
		/// the first row that reaches the viewport bottom. Off-screen nodes are absent.
		/// </summary>
		private readonly Dictionary<Node, Rectangle> _nodeCache = new Dictionary<Node, Rectangle>();
		/// <summary>
		/// Holds the same rectangles in increasing Y order; HitTest binary-searches it and depends
		/// on that order.
		/// </summary>
		private readonly List<Pair> _yCache = new List<Pair>();
		private Rectangle _bounds;
		private int _bottomFullyVisibleIndex = -1;
		private int _bottomPartialVisibleIndex = -1;
		/// <summary>
		/// Holds the total height laid out, including sub-headers; if it is below the viewport
		/// height, OnShowRow knows the view is not yet full.
		/// </summary>
		private int _cumulativeHeight;
		/// <summary>
		/// Set while a deferred scroll-range task from OnShowRow or OnHideNodes is queued, so
		/// repeated calls queue only one.
		/// </summary>
		private bool _dispatching;
		private int _lastScrollPosition;
		/// <summary>
		/// Rises on every RebuildCache call, even when the grid is disposed and nothing is rebuilt.
		/// </summary>
		private int _version;
		private Boolean ensuringVisible;
		private Node lastEnsureVisibleNode;

		public ScrollableLayout(PrivateContext context, ScrollManager scrollManager, IDispatcher dispatcher) {
			this._context = context;
			this._scrollManager = scrollManager;
			this._dispatcher = dispatcher;
			context.BoundsChanged += delegate(object sender, ContextBoundsChangedEventArgs e) { SetBounds(e.Bounds); };
			scrollManager.VerticalScrollChanged += delegate {
				// Rebuilding and repainting happen only when the position really moved since the
				// last event.
				if(_lastScrollPosition != scrollManager.VerticalPosition) {
					this._lastScrollPosition = scrollManager.VerticalPosition;
					RebuildCache();
					if(Invalidated != null) {
						Invalidated(this, new InvalidateEventArgs(_bounds));
					}
				}
			};
		}

		public int FirstVisibleIndex { get { return _scrollManager == null ? -1 : _scrollManager.VerticalPosition; } }
		public int BottomVisibleIndex { get { return _bottomPartialVisibleIndex; } }
		public int BottomFullyVisibleIndex { get { return _bottomFullyVisibleIndex; } }

		/// <summary>
		/// Returns the last row that fits entirely when the page starts at topIndex, using each
		/// row's height plus its own children header. Example: rows of 20 and height 50 give 20,
		/// 40, then 60 &gt; 50, so topIndex + 1 is returned. If even topIndex does not fit,
		/// topIndex itself is returned.
		/// </summary>
		public int ComputeLastPageIndex(int topIndex) {
			int height = 0;
			int result = topIndex;
			for(int i = topIndex; i < _context.Rows.Count; i++) {
				height += ComputeHeight(i);
				if(height > _bounds.Height) {
					break;
				}
				result = i;
			}
			return Math.Min(result, _context.Rows.Count - 1);
		}

		/// <summary>
		/// Mirrors ComputeLastPageIndex upward and returns the highest row from which bottomIndex
		/// still fits, or bottomIndex itself when even that row overflows.
		/// </summary>
		public int ComputeFirstPageIndex(int bottomIndex) {
			int height = 0;
			int result = bottomIndex;
			for(int i = bottomIndex; i >= 0; i--) {
				height += ComputeHeight(i);
				if(height > _bounds.Height) {
					break;
				}
				result = i;
			}
			return result;
		}

		public Rectangle Bounds { get { return _bounds; } }

		/// <summary>
		/// Returns Rectangle.Empty for null or for rows outside the last laid-out range.
		/// </summary>
		public Rectangle GetBounds(Node node) {
			Rectangle result;
            if(node != null && _nodeCache.TryGetValue(node, out result)) {
                return result;
            }
			return Rectangle.Empty;
		}

		/// <summary>
		/// Repaints at once if the row falls inside the visible range or the view still has room. A
		/// row further down only changes the scroll range, so that update is deferred. It is
		/// skipped while the scroll manager is locked.
		/// </summary>
		public void OnShowRow(Node node, int index) {
			if(index <= _bottomPartialVisibleIndex || _cumulativeHeight < _bounds.Height) {
				DoShowRow(node);
			}
			else if(!_dispatching && !_scrollManager.IsLocked) {
				_dispatching = true;
                _dispatcher.Dispatch(new DelegateTask(delegate() {
				    Grid grid = _context.Grid;
					if(grid != null && !grid.IsDisposed) {
						_dispatching = false;
						DoShowRow(node);
						SetVerticalScroll(_scrollManager.VerticalPosition);
					}
				}));
			}
		}

		private void DoShowRow(Node node) {
			RebuildCache();
			Rectangle bounds;
			// The row is visible after the rebuild exactly when it appears in the node cache.
			bool reset = _nodeCache.TryGetValue(node, out bounds);
			RowItem rowItemLeftBefore = node.RowIndex > 0 ? _context.Rows.Find(node.RowIndex - 1) : null;
			Rectangle boundsBefore;
			Grid grid = _context.Grid; 
			// Repaints the strip between the row selector and the previous row's indented left
			// edge. Example: selector width 20 and previous X 50 give X 20, width 30. Rows with no
			// indent give width 0 and are skipped.
			if(rowItemLeftBefore != null && rowItemLeftBefore.Node != null && grid != null && _nodeCache.TryGetValue(rowItemLeftBefore.Node, out boundsBefore)) {
				int rowSelectorWidth = grid.RowSelector.Visible ? grid.RowSelector.Width : 0;
				int boundsWidth = boundsBefore.X - rowSelectorWidth;
				boundsBefore.X = rowSelectorWidth;
				boundsBefore.Width = boundsWidth;
				boundsBefore.Intersect(_bounds);
				if(boundsBefore.Width > 0 && boundsBefore.Height > 0) {
					if(Invalidated != null) {
						Invalidated(this, new InvalidateEventArgs(boundsBefore));
					}
				}
			}
			// A row that is not laid out but sits above the first laid-out row is repainted from
			// the top of that first row.
			if(!reset && node._sortCache != null && _yCache.Count > 0 && node.RowIndex < _yCache[0].node.RowIndex) {
				bounds.Y = _yCache[0].rect.Y;
				bounds.Width = _bounds.Width;
				reset = true;
			}
			if(!reset && node._sortCache == null && _yCache.Count > 0 && node.RowIndex < _yCache[0].node.RowIndex) {
				bounds.Y = _yCache[0].rect.Y;
				bounds.Width = _bounds.Width;
				reset = true;
			}
			// Repaints from the row down to the viewport bottom at full width.
			if(reset) {
				bounds.Height = _bounds.Height;
				Node leftBeforeNode = rowItemLeftBefore != null ? rowItemLeftBefore.Node : null;
				Rectangle boundsLeft = Rectangle.Empty;
				if(leftBeforeNode == null || !_nodeCache.TryGetValue(leftBeforeNode, out boundsLeft)) {
					Rectangle rect = Bounds;
					boundsLeft.Y = rect.Y;
				}
				// Extends the area up to cover any gap below the previous row. Example: previous
				// bottom 40 and row Y 60 give Y 40 and a height 20 larger. With no cached previous
				// row, boundsLeft has height 0 at the layout top.
				if(boundsLeft.Bottom < bounds.Y) {
					bounds.Height += bounds.Y - boundsLeft.Bottom;
					bounds.Y = boundsLeft.Bottom;
				}
				bounds.X = 0;
				bounds.Width = Bounds.Width;
				bounds.Intersect(_bounds);
				if(Invalidated != null) {
					Invalidated(this, new InvalidateEventArgs(bounds));
				}
			}
		}

		/// <summary>
		/// When the hidden range starts inside the view, repaints from the spot after the previous
		/// row down to the viewport bottom. If the previous row is not cached, the whole bounds are
		/// repainted. The scroll range update is always deferred.
		/// </summary>
		public void OnHideNodes(int index, int count) {
			Grid grid = _context.Grid;
			if(index <= _bottomPartialVisibleIndex) {
				RebuildCache();
				Rectangle bounds = _bounds;
				Rectangle boundsBefore;
				RowItem rowItemLeftBefore = _context.Rows.Find(index - 1);
				if(rowItemLeftBefore != null && _nodeCache.TryGetValue(rowItemLeftBefore.Node, out boundsBefore)) {
					bounds = boundsBefore;
					bounds.X = 0;
					Rectangle rectangle = Bounds;
					bounds.Width = rectangle.Width;
					// Moves the start down by the previous row's height, so that row itself is not
					// repainted.
					bounds.Y += rowItemLeftBefore.Node.Row.Height;
					bounds.Height = _bounds.Height;
				}
				RowItem rowItemLeftBefore2 = index > 0 ? _context.Rows.Find(index - 1) : null;
				Rectangle boundsBefore2;
				if(rowItemLeftBefore2 != null && rowItemLeftBefore2.Node != null && grid != null && _nodeCache.TryGetValue(rowItemLeftBefore2.Node, out boundsBefore2)) {
					int rowSelectorWidth2 = grid.RowSelector.Visible ? grid.RowSelector.Width : 0;
					int boundsWidth2 = boundsBefore2.X - rowSelectorWidth2;
					boundsBefore2.X = rowSelectorWidth2;
					boundsBefore2.Width = boundsWidth2;
					boundsBefore2.Intersect(_bounds);
					if(boundsBefore2.Width > 0 && boundsBefore2.Height > 0) {
						if(Invalidated != null) {
							Invalidated(this, new InvalidateEventArgs(boundsBefore2));
						}
					}
				}
				bounds.Intersect(_bounds);
				if(Invalidated != null) {
					Invalidated(this, new InvalidateEventArgs(bounds));
				}
			}
			if(!_dispatching) {
				_dispatching = true;
                _dispatcher.Dispatch(new DelegateTask(delegate{
				    if(grid != null && !grid.IsDisposed) {
						_dispatching = false;
						SetVerticalScroll(_scrollManager.VerticalPosition);
					}
				}));
			}
		}

		/// <summary>
		/// Reacts only to rows that are laid out and whose cached height differs. It repaints from
		/// the row's top to the viewport bottom.
		/// </summary>
		public void OnRowHeightChanged(Node node, int height, int newHeight) {
			Rectangle bounds;
			if(node != null && _nodeCache.TryGetValue(node, out bounds)) {
				if(bounds.Height != newHeight) {
					RebuildCache();
					if(Invalidated != null) {
						bounds.Height = _bounds.Height;
						bounds.Intersect(_bounds);
						bounds.X = 0;
						bounds.Width = _bounds.Width;
						Invalidated(this, new InvalidateEventArgs(bounds));
					}
				}
			}
		}

		/// <summary>
		/// Repaints the swapped rows that fall in the visible range. pixelUp and pixelDown widen
		/// the range test by one row and grow the area by one pixel above or below.
		/// </summary>
		public void OnUpdateSwapedRows(int index, int count, Boolean pixelUp, Boolean pixelDown) {
			if(index <= _bottomPartialVisibleIndex + (pixelDown ? 1 : 0)) {
				if(index + count >= _scrollManager.VerticalPosition - (pixelUp ? 1 : 0)) {
					RebuildCache();
					// Starts at the top visible row and shrinks count to match. Example: index 3,
					// count 5 and position 5 give from 5 and count 3.
					int from = Math.Max(index, _scrollManager.VerticalPosition);
					count -= from - index;
					Node sourceNode = _context.Rows.Find(from).Node;
					Rectangle bounds;
					_nodeCache.TryGetValue(sourceNode, out bounds);
					bounds.Height = 0;
					for(int i = from; i < from + count && i <= _bottomPartialVisibleIndex; i++) {
						bounds.Height += ComputeHeight(i);
					}
					// Extends the area left to 0 so the indent area is repainted too.
					if(bounds.X > 0) {
						bounds.Width += bounds.X;
						bounds.X = 0;
					}
					bounds.Intersect(_bounds);
					if(pixelUp) {
						bounds.Y -= 1;
						bounds.Height += 1;
					}
					if(pixelDown) {
						bounds.Height += 1;
					}
					if(Invalidated != null && bounds.Height > 0 && bounds.Width > 0) {
						Invalidated(this, new InvalidateEventArgs(bounds));
					}
				}
			}
		}

		public int Version { get { return _version; } }

		public bool CanEnsureVisible() {
			return true;
		}

		/// <summary>
		/// With a dispatcher, calls made before the queued task runs only replace the target node,
		/// so the task scrolls to the node given last.
		/// </summary>
		public void EnsureVisible(Node node) {
			if(_dispatcher != null){
				lastEnsureVisibleNode = node;
				if(!ensuringVisible){
					ensuringVisible = true;
					_dispatcher.Dispatch(new DelegateTask(delegate {
						ensuringVisible = false;
						DoEnsureVisible();
						lastEnsureVisibleNode = null;
					}));
				}
			}
			else {
				DoEnsureVisible();
			}
		}
		
		public void SetBounds(Rectangle newBounds) {
			if(!_bounds.Equals(newBounds)) {
				// Both strips are computed from the old bounds, before they are replaced. Example:
				// old 0,0,100,50 and new 0,0,120,80 give a right strip 100,0,20,80 and a bottom
				// strip 0,50,120,30. A strip with no width or height is not raised.
				Rectangle bounds1 = new Rectangle(
				        Math.Min(_bounds.Right, newBounds.Right), 
						Math.Min(_bounds.Top, newBounds.Top), 
						Math.Max(0, newBounds.Width - _bounds.Width), 
						Math.Max(_bounds.Height, newBounds.Height));
				Rectangle bounds2 = new Rectangle(
						Math.Min(_bounds.Left, newBounds.Left), 
						Math.Min(_bounds.Bottom, newBounds.Bottom),
				        Math.Max(_bounds.Width, newBounds.Width),
						Math.Abs(_bounds.Height - newBounds.Height));
				_bounds = newBounds;
				RebuildCache();
				if(Invalidated != null) {
					if(bounds1.Width > 0 && bounds1.Height > 0) {
						Invalidated(this, new InvalidateEventArgs(bounds1));
					}
					if(bounds2.Width > 0 && bounds2.Height > 0) {
						Invalidated(this, new InvalidateEventArgs(bounds2));
					}
				}
			}
		}

		/// <summary>
		/// point is a Y coordinate. A point in a gap above a row, such as a sub-header area or
		/// above the first row, returns that row. A point below the last laid-out row returns null.
		/// </summary>
		public Node HitTest(int point) {
			int result = _yCache.BinarySearch(new Pair(Rectangle.Empty, null), new Comparer(point));
			if(result < 0) {
				result = ~result;
			}
			if(result >= 0 && result < _yCache.Count) {
				Pair pair = _yCache[result];
				if(point >= pair.rect.Bottom) {
					return null;
				}
				return pair.node;
			}
			return null;
		}

		private class Comparer:IComparer<Pair> {
			private readonly int point;

			public Comparer(int point) {
				this.point = point;
			}

			/// <summary>
			/// List.BinarySearch passes the list element as x; y is ignored. It returns 0 when x
			/// contains point, -1 when x lies above point and 1 when below.
			/// </summary>
			public int Compare(Pair x, Pair y) {
				if(x.rect.Top <= point && x.rect.Bottom > point) {
					return 0;
				}
				if(point >= x.rect.Top) {
					return -1;
				}
				return 1;
			}
		}

		private class Pair {
			public readonly Node node;
			public readonly Rectangle rect;

			public Pair(Rectangle rect, Node node) {
				this.rect = rect;
				this.node = node;
			}

			public override string ToString() {
				return String.Format("node:{0} height:{1}", this.rect.Y, this.rect.Height);
			}
		}

		public event EventHandler<InvalidateEventArgs> Invalidated;

		internal void RebuildCache() {
			_version++;
			Grid grid = _context.Grid;
			// A disposed grid keeps the previous cache and indices.
			if(grid.IsDisposed) {
				return;
			}
			// Updates the scroll range first, because that may change VerticalPosition, which is
			// read next.
			SetVerticalScroll(_scrollManager.VerticalPosition);
			int index = _scrollManager.VerticalPosition;
			_bottomPartialVisibleIndex = -1;
			_bottomFullyVisibleIndex = -1;

			_cumulativeHeight = 0;
			_nodeCache.Clear();
			_yCache.Clear();
			for(int i = index; i < _context.Rows.Count; i++) {
				Node node = _context.Rows.Find(i).Node;
				int nodeIndent = PaintHelper.HierarchicalIndent(grid, node.RealLevel);
				Row row = node.Row;
				int subHeaderHeight = 0;
				// Only the first laid-out row reserves space above itself for its non-root
				// parent's children header.
				if(i == index && !node.IsRoot && !node.Parent.IsRoot && node.Parent.CanShowSubHeader) {
					subHeaderHeight += Helper.GetHeaderHeight(node.Parent.ChildrenHeader);
				}
				Rectangle rect = new Rectangle(_bounds.X + nodeIndent, _bounds.Y + subHeaderHeight + _cumulativeHeight, _bounds.Width - nodeIndent, row.Height);
				// In right-to-left layout the row keeps the left edge and loses width on the
				// right.
				if(grid._impl.IsRightToLeft) {
					rect.X -= nodeIndent;
				}
				_nodeCache.Add(node, rect);
				_yCache.Add(new Pair(rect, node));
				_bottomPartialVisibleIndex = i;
				_bottomFullyVisibleIndex = i;
				// Stops at the first row that reaches or crosses the bottom; that row counts as
				// only partly visible. Example: height 100 and rows of 30 give cumulative 90 after
				// row 2, and row 3 reaches 120, so partial is 3 and full is 2. The test uses the
				// row height, but the running total adds the row's own children header.
				if(_cumulativeHeight + node.Row.Height + subHeaderHeight >= _bounds.Height) {
					_bottomFullyVisibleIndex = Math.Max(index, _bottomPartialVisibleIndex - 1);
					_cumulativeHeight += ComputeHeight(i) + subHeaderHeight;
					break;
				}
				_cumulativeHeight += ComputeHeight(i) + subHeaderHeight;
			}
		}

		private void SetVerticalScroll(int position) {
			RowContainer rows = _context.Rows;
			int pageSize = GetPageSize();
			int max = rows.Count - GetPageSize();
			// Caps the position so the last page fills the view. Example: 50 rows with 10 fitting
			// at the end give at most 40.
			position = Math.Min(max, position);
			_scrollManager.SetVerticalScroll(position, _context.Rows.Count - 1, pageSize, true);
		}

		private int GetSubHeaderHeight(int index) {
			RowContainer rows = _context.Rows;
			int subHeaderHeight = 0;
			Node node = index >= 0 && index < rows.Count ? rows.Find(index).Node : null;
			// Adds the children header height of each non-group ancestor below the root, for rows
			// with Level above 0.
			for(Node parent = node != null ? node.Parent : null; parent != null && (parent.IsRoot == false && node.Level > 0); parent = parent.Parent) {
				if(parent.IsGroup == false) {
					subHeaderHeight += Helper.GetHeaderHeight(parent.ChildrenHeader);
				}
			}
			return subHeaderHeight;
		}

		private int GetPageSize() {
			RowContainer rows = _context.Rows;
			int sum = 0;
			if(rows.Count > 0) {
				int last = rows.Count - 1;
				int cumulativeHeight = 0;
				// Counts rows from the end that fit entirely, adding each row's ancestor
				// sub-header heights to the running total. It returns 0 with no rows.
				for(int i = last; i >= 0; i--) {
					cumulativeHeight += ComputeHeight(i);
					int subHeaderHeight = GetSubHeaderHeight(i);
					if(cumulativeHeight + subHeaderHeight > _bounds.Height) {
						break;
					}
					sum++;
				}
			}
			return sum;
		}

		private int ComputeHeight(int index) {
			Node node = _context.Rows.Find(index).Node;
			int h = node.Row.Height;
			// A row shows its own children header below itself when CanShowSubHeader allows, so
			// that height belongs to the row.
			if(node.CanShowSubHeader) {
				h += Helper.GetHeaderHeight(node.ChildrenHeader);
			}
			return h;
		}

		private void DoEnsureVisible() {
			Node ensured = lastEnsureVisibleNode;
			if(ensured != null && ensured.PrivateContext != null && ensured.Visible && _scrollManager != null && ensured.PrivateContext.Grid != null && !ensured.PrivateContext.Grid.IsDisposed) {
				int rowIndex = ensured.RowIndex;
				if(rowIndex >= 0) {
					// A row above the view becomes the top row. A fully visible row leaves the
					// scroll position alone.
					if(rowIndex < _scrollManager.VerticalPosition) {
						_scrollManager.VerticalPosition = rowIndex;
					}
					else {
						if(rowIndex > _bottomFullyVisibleIndex) {
							int cumulativeHeight = 0;
							int minIndex = rowIndex;
							// Walks upward to find the highest top row that still lets the target
							// fit. Example: rows of 20 and height 70 with target 10 give 20, 40,
							// 60, then 80 > 70, so the top becomes 8.
							for(int i = rowIndex; i >= 0; i--) {
								cumulativeHeight += ComputeHeight(i);
								int subHeaderHeight = GetSubHeaderHeight(i);
								if(cumulativeHeight + subHeaderHeight > _bounds.Height) {
									break;
								}
								minIndex = i;
							}
							_scrollManager.VerticalPosition = minIndex;
							RebuildCache();
						}
					}
				}
			}
		}
		
	}
}
