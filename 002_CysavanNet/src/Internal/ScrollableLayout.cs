/*
 * Lays out the grid's visible rows as a vertical stack of rectangles, starting at the scroll
 * manager's vertical position, and raises Invalidated for the areas that need repainting.
 * RebuildCache does the core work. It refills nodeCache (node to rectangle) and yCache (the same
 * rectangles in order, for HitTest), and records the bottom visible indexes. OnShowRow,
 * OnHideNodes and OnUpdateSwapedRows use those indexes to decide whether a change is on screen.
 * Context bounds changes and vertical scroll changes both rebuild the cache and invalidate.
 * Rescrolling after rows appear or vanish, and EnsureVisible, are queued on the dispatcher, each
 * behind a flag so repeated calls queue a single task.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Threading;
using Cysavan.Net.Ui;
using Cysavan.Net.Internal;

namespace Cysavan.Net.Internal {
    /// <summary>
    /// Row indexes in this class are positions in context.Rows, and the first row laid out is the
    /// scroll manager's VerticalPosition.
    /// </summary>
    internal class ScrollableLayout : IContextLayout {
        private readonly PrivateContext context;
        private readonly IDispatcher dispatcher;
        private readonly IScrollManager scrollManager;
        private Rectangle bounds;
        /// <summary>
        /// Holds the on-screen rectangle of each row laid out by the last RebuildCache; rows above
        /// or below the view are absent.
        /// </summary>
        private readonly Dictionary<Node, Rectangle> nodeCache = new Dictionary<Node, Rectangle>();
        /// <summary>
        /// Same rectangles as nodeCache, added top to bottom; HitTest's binary search depends on
        /// that order.
        /// </summary>
        private readonly List<Pair> yCache = new List<Pair>();
        /// <summary>
        /// Total height laid out by the last rebuild, sub-headers included; OnShowRow compares it
        /// with the view height to tell whether the view still has empty space.
        /// </summary>
        private int cumulativeHeight;
        /// <summary>
        /// Last row whose bottom fits inside the view; -1 until a rebuild lays out a row.
        /// DoEnsureVisible scrolls when its target lies past it.
        /// </summary>
        private int bottomFullyVisibleIndex = -1;
        /// <summary>
        /// Last row laid out even if the bottom edge cuts it; -1 when nothing is laid out.
        /// </summary>
        private int bottomPartialVisibleIndex = -1;
        /// <summary>
        /// True while a rescroll task from OnShowRow or OnHideNodes is queued, so further
        /// notifications do not queue another.
        /// </summary>
        private bool dispatching;
        /// <summary>
        /// Last position seen by the scroll handler, used to skip events that leave the view where
        /// it is.
        /// </summary>
        private int lastScrollPosition;
        /// <summary>
        /// Bumped by every RebuildCache and exposed through Version.
        /// </summary>
        private int version;

        #region IEnsureVisible fields
        /// <summary>
        /// True while an EnsureVisible task is queued; later calls only replace
        /// lastEnsureVisibleNode, so the task acts on the newest node.
        /// </summary>
        private bool ensuringVisible;
        private Node lastEnsureVisibleNode;
        #endregion

        public ScrollableLayout(PrivateContext context, ScrollManager scrollManager, IDispatcher dispatcher) {
            this.context = context;
            this.scrollManager = scrollManager;
            this.dispatcher = dispatcher;
            // SetBounds compares the rectangle itself, so an event carrying the same bounds causes
            // no rebuild.
            context.BoundsChanged += delegate(object sender, ContextBoundsChangedEventArgs e) {
                SetBounds(e.Bounds);
            };
            scrollManager.VerticalScrollChanged += delegate(object e, ScrollChangeEventArgs g) {
                // The rebuild and full-view repaint run only when the position actually moved.
                if (lastScrollPosition != scrollManager.VerticalPosition) {
                    lastScrollPosition = scrollManager.VerticalPosition;
                    RebuildCache();
                    if (Invalidated != null) {
                        Invalidated(this, new InvalidateEventArgs(bounds));
                    }
                }
            };
        }

        /// <summary>
        /// The vertical position is used directly as a row index; without a scroll manager this
        /// gives -1.
        /// </summary>
        public int FirstVisibleIndex { 
            get {
                if (scrollManager == null) return -1;
                return scrollManager.VerticalPosition;
            }
        }

        public int BottomVisibleIndex {
            get {
                return bottomPartialVisibleIndex;
            }
        }

        public int BottomFullyVisibleIndex {
            get {
                return bottomFullyVisibleIndex;
            }
        }

        /// <summary>
        /// Walks down from topIndex adding each row's height with its sub-header and returns the
        /// last row that fits entirely. Example: view height 100 and rows of 30 from index 5 give
        /// totals 30, 60 and 90, then 120 breaks, so the result is 7. If topIndex alone does not
        /// fit, topIndex is returned; the Min keeps the result below the row count.
        /// </summary>
        public int ComputeLastPageIndex(int topIndex) {
            int height = 0;
            int retVal = topIndex;
            for (int i = topIndex; i < context.Rows.Count; i++) {
                height += ComputeHeight(i);
                if (height > bounds.Height) break;
                retVal = i;
            }
            return Math.Min(retVal, context.Rows.Count - 1);
        }

        /// <summary>
        /// Mirror of ComputeLastPageIndex: walks upward from bottomIndex and returns the highest
        /// row from which rows down to bottomIndex still fit, or bottomIndex if that row alone is
        /// too tall.
        /// </summary>
        public int ComputeFirstPageIndex(int bottomIndex) {
            int height = 0;
            int retVal = bottomIndex;
            for (int i = bottomIndex; i >= 0; i--) {
                height += ComputeHeight(i);
                if (height > bounds.Height) break;
                retVal = i;
            }
            return retVal;
        }

        #region IContextLayout Members
        public Rectangle Bounds { get { return bounds; } }

        /// <summary>
        /// Answers from the last rebuild only; a null node or one not on screen gives
        /// Rectangle.Empty.
        /// </summary>
        public Rectangle GetBounds(Node node) {
            Rectangle r;
            if (node != null && nodeCache.TryGetValue(node, out r)) {
                return r;
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// A row landing at or above the last laid-out row, or into a view that is not yet full, is
        /// painted now. Otherwise the row is below the view, and only the scroll range needs
        /// updating, which is deferred to the dispatcher. The queued task does nothing once the
        /// grid is null or disposed.
        /// </summary>
        public void OnShowRow(Node node, int index) {
            if (index <= bottomPartialVisibleIndex || cumulativeHeight < bounds.Height) {
                DoShowRow(node);
            } else if (!dispatching) {
                dispatching = true;
                dispatcher.Dispatch(new DelegateTask(delegate {
                    Grid grid = context.Grid;
                    if (grid != null && !grid.IsDisposed) {
                        dispatching = false;
                        DoShowRow(node);
                        SetVerticalScroll(scrollManager.VerticalPosition);
                    }
                }));
            }
        }

        /// <summary>
        /// Rebuilds, then invalidates two areas. The first is the preceding row's strip between the
        /// row selector and its indent. The second runs from the new row, or from the preceding
        /// row's bottom, down to the bottom of the view, since every row below has moved.
        /// </summary>
        private void DoShowRow(Node node) {
            RebuildCache();
            Rectangle r;
            bool show = nodeCache.TryGetValue(node, out r);
            RowItem prev = node.RowIndex > 0 ? context.Rows.Find(node.RowIndex - 1) : null;
            Grid grid = context.Grid;
            Rectangle prevR;
            if (prev != null && prev.Node != null && grid != null && nodeCache.TryGetValue(prev.Node, out prevR)) {
                int width = grid.RowSelector.Visible ? grid.RowSelector.Width : 0;
                int delta = prevR.X - width;
                prevR.X = width;
                prevR.Width = delta;
                prevR.Intersect(bounds);
                if (prevR.Width > 0 && prevR.Height > 0 && Invalidated != null) {
                    Invalidated(this, new InvalidateEventArgs(prevR));
                }
            }
            // A node that was not laid out, has a non-null _sortCache and lies before the first
            // laid-out row gets the first row's Y and the full width, so the repaint still starts
            // at the top of the laid-out rows.
            if (!show && node._sortCache != null && yCache.Count > 0 && node.RowIndex < yCache[0].node.RowIndex) {
                Rectangle f = yCache[0].rect;
                r.Y = f.Y;
                r.Width = bounds.Width;
                show = true;
            }
            if (show) {
                // Full view height makes the region reach every row below; the Intersect further
                // down trims it to the view.
                r.Height = bounds.Height;
                Node nextNode = prev != null ? prev.Node : null;
                Rectangle boundsAfter = Rectangle.Empty;
                bool hasNextNode = nextNode != null && nodeCache.TryGetValue(nextNode, out boundsAfter);
                // With no cached previous row, the view top is used instead, so any gap above the
                // row is repainted as well.
                if (!hasNextNode) {
                    boundsAfter.Y = this.Bounds.Y;
                }
                if (boundsAfter.Bottom < r.Y) {
                    r.Height += r.Y - boundsAfter.Bottom;
                    r.Y = boundsAfter.Bottom;
                }
                // Widening to X = 0 takes in the indent area and the row selector to the left of
                // the row.
                if (r.X > 0) {
                    r.Width += r.X;
                    r.X = 0;
                }
                r.Intersect(bounds);
                if (Invalidated != null) {
                    Invalidated(this, new InvalidateEventArgs(r));
                }
            }
        }

        /// <summary>
        /// Repaints only when the hidden range starts on or above the last laid-out row. The scroll
        /// range is refreshed through the dispatcher whether or not the range was on screen.
        /// </summary>
        public void OnHideNodes(int index, int count) {
            Grid grid = context.Grid;
            if (index <= bottomPartialVisibleIndex) {
                RebuildCache();
                Rectangle r = bounds;
                Rectangle prevR;
                RowItem prev = context.Rows.Find(index - 1);
                // Repaints from just under the previous row to the bottom. If there is no previous
                // row on view, the whole view is used.
                if (prev != null && nodeCache.TryGetValue(prev.Node, out prevR)) {
                    r = prevR;
                    if (r.X > 0) {
                        r.Width += r.X;
                        r.X = 0;
                    }
                    // Moves the top to just below the previous row by adding that row's height.
                    r.Y += prev.Node.Row.Height;
                    r.Height = bounds.Height;
                }
                // This row's strip between the row selector and its indent is repainted the same
                // way as in DoShowRow.
                RowItem next = index > 0 ? context.Rows.Find(index - 1) : null;
                Rectangle nextR;
                if (next != null && next.Node != null && grid != null && nodeCache.TryGetValue(next.Node, out nextR)) {
                    int width = grid.RowSelector.Visible ? grid.RowSelector.Width : 0;
                    int delta = nextR.X - width;
                    nextR.X = width;
                    nextR.Width = delta;
                    nextR.Intersect(bounds);
                    if (nextR.Width > 0 && nextR.Height > 0 && Invalidated != null) {
                        Invalidated(this, new InvalidateEventArgs(nextR));
                    }
                }
                r.Intersect(bounds);
                if (Invalidated != null) {
                    Invalidated(this, new InvalidateEventArgs(r));
                }
            }
            // The dispatching flag is shared with OnShowRow, so one pending rescroll serves both.
            if (!dispatching) {
                dispatching = true;
                dispatcher.Dispatch(new DelegateTask(delegate {
                    if (grid != null && !grid.IsDisposed) {
                        dispatching = false;
                        SetVerticalScroll(scrollManager.VerticalPosition);
                    }
                }));
            }
        }

        /// <summary>
        /// r is the cached rectangle from before the rebuild. When its height differs from
        /// newHeight, everything from that row's top down to the view bottom is repainted, since
        /// the rows below move. Rows that are not on screen cause no work.
        /// </summary>
        public void OnRowHeightChanged(Node node, int height, int newHeight) {
            Rectangle r;
            if (node != null && nodeCache.TryGetValue(node, out r)) {
                if (!r.Height.Equals(newHeight)) {
                    RebuildCache();
                    if (Invalidated != null) {
                        if (r.X > 0) {
                            r.Width += r.X;
                            r.X = 0;
                        }
                        r.Height = bounds.Height;
                        r.Intersect(bounds);
                        Invalidated(this, new InvalidateEventArgs(r));
                    }
                }
            }
        }

        /// <summary>
        /// Repaints rows index to index + count - 1 where they overlap the visible rows; pixelUp
        /// and pixelDown widen both the overlap check and the region by one pixel line above or
        /// below. Example: VerticalPosition 10, index 8, count 5 gives firstIndex 10 and count 3.
        /// The heights of rows 10 to 12, stopping at the last laid-out row, are then summed from
        /// row 10's top.
        /// </summary>
        public void OnUpdateSwapedRows(int index, int count, bool pixelUp, bool pixelDown) {
            if (index <= bottomPartialVisibleIndex + (pixelDown ? 1 : 0)) {
                if (index + count >= scrollManager.VerticalPosition - (pixelUp ? 1 : 0)) {
                    RebuildCache();
                    int firstIndex = Math.Max(index, scrollManager.VerticalPosition);
                    count -= firstIndex - index;
                    Node node = context.Rows.Find(firstIndex).Node;
                    Rectangle r;
                    // If the node is not cached, r stays empty with zero width, and the final
                    // check skips it.
                    nodeCache.TryGetValue(node, out r);
                    r.Height = 0;
                    for (int i = firstIndex; i < firstIndex + count && i <= bottomPartialVisibleIndex; i++) {
                        r.Height += ComputeHeight(i);
                    }
                    if (r.X > 0) {
                        r.Width += r.X;
                        r.X = 0;
                    }
                    // The Intersect comes before the pixel adjustments, so the extra line can lie
                    // one pixel outside the bounds.
                    r.Intersect(bounds);
                    if (pixelUp) {
                        r.Y -= 1;
                        r.Height += 1;
                    }
                    if (pixelDown) {
                        r.Height += 1;
                    }
                    if (Invalidated != null && r.Height > 0 && r.Width > 0) {
                        Invalidated(this, new InvalidateEventArgs(r));
                    }
                }
            }
        }

        public int Version { get { return version; } }
        #endregion

        #region IEnsureVisible Members

        /// <summary>
        /// This layout reports EnsureVisible support unconditionally.
        /// </summary>
        public bool CanEnsureVisible() { return true; }
        /// <summary>
        /// With a dispatcher, each call stores the node, and one queued task scrolls to the last
        /// node stored and then clears it. Without a dispatcher, DoEnsureVisible runs at once.
        /// </summary>
        public void EnsureVisible(Node node) {
            if (dispatcher != null) {
                lastEnsureVisibleNode = node;
                if (!ensuringVisible) {
                    ensuringVisible = true;
                    dispatcher.Dispatch(new DelegateTask(delegate {
                        ensuringVisible = false;
                        DoEnsureVisible();
                        lastEnsureVisibleNode = null;
                    }));
                }
            } else {
                DoEnsureVisible();
            }
        }

        #endregion

        /// <summary>
        /// Invalidates only what changed. invRect1 is the strip gained on the right when the width
        /// grows, and invRect2 the band between the old and new bottom edges. Example: going from
        /// 0,0,100x100 to 0,0,120x80 gives invRect1 at X 100, Y 0, 20 wide and 100 high, and
        /// invRect2 at X 0, Y 80, 120 wide and 20 high.
        /// </summary>
        public void SetBounds(Rectangle newBounds) {
            if (!bounds.Equals(newBounds)) {
                Rectangle invRect1 = new Rectangle(
                    Math.Min(bounds.Right, newBounds.Right), 
                    Math.Min(bounds.Top, newBounds.Top),
                    Math.Max(0, newBounds.Width - bounds.Width),
                    Math.Max(bounds.Height, newBounds.Height));
                Rectangle invRect2 = new Rectangle(
                    Math.Min(bounds.Left, newBounds.Left), 
                    Math.Min(bounds.Bottom, newBounds.Bottom),
                    Math.Max(bounds.Width, newBounds.Width),
                    Math.Abs(bounds.Height - newBounds.Height));
                // The new bounds must be stored before RebuildCache, which lays rows out within
                // them.
                bounds = newBounds;
                RebuildCache();
                if (Invalidated != null) {
                    if (invRect1.Width > 0 && invRect1.Height > 0) {
                        Invalidated(this, new InvalidateEventArgs(invRect1));
                    }
                    if (invRect2.Width > 0 && invRect2.Height > 0) {
                        Invalidated(this, new InvalidateEventArgs(invRect2));
                    }
                }
            }
        }

        /// <summary>
        /// Maps a Y coordinate to a laid-out row by binary search over yCache; the comparer tests
        /// each list entry against the point and never reads the probe Pair. A point inside a row
        /// returns that row. A point above the first row or in a gap returns the next row below. A
        /// point past the last laid-out row returns null.
        /// </summary>
        public Node HitTest(int point) {
            int index = yCache.BinarySearch(new Pair(Rectangle.Empty, null), new Comparer(point));
            if (index < 0) {
                index = ~index;
            }
            if (index >= 0 && index < yCache.Count) {
                Pair pair = yCache[index];
                if (point >= pair.rect.Bottom) return null;
                return pair.node;
            }
            return null;
        }

        public event EventHandler<InvalidateEventArgs> Invalidated;

        /// <summary>
        /// Resets both caches and the bottom indexes, then lays rows out downward from
        /// VerticalPosition until one reaches or crosses the view bottom. A row ending exactly on
        /// the bottom edge still counts as not fully visible. Example: view height 100 with rows of
        /// 40 from position 0 places rows at 0, 40 and 80. Row 2 ends at 120, so
        /// bottomPartialVisibleIndex is 2 and bottomFullyVisibleIndex is 1.
        /// </summary>
        internal void RebuildCache() {
            bottomPartialVisibleIndex = -1;
            bottomFullyVisibleIndex = -1;
            version++;
            // Clamps the scroll position to the last full page before it is read as the first row
            // index.
            SetVerticalScroll(scrollManager.VerticalPosition);
            int firstIndex = scrollManager.VerticalPosition;
            Grid grid = context.Grid;
            cumulativeHeight = 0;
            nodeCache.Clear();
            yCache.Clear();
            for (int i = firstIndex; i < context.Rows.Count; i++) {
                Node node = context.Rows.Find(i).Node;
                int indent = PaintHelper.HierarchicalIndent(grid, node.RealLevel);
                Row row = node.Row;
                int childrenHeaderHeight = 0;
                if (i == firstIndex) {
                    // Only the first laid-out row is pushed down by its parent's sub-header, and
                    // only when neither the node nor its parent is the root and the parent shows
                    // one.
                    if (!node.IsRoot && !node.Parent.IsRoot && node.Parent.CanShowSubHeader) {
                        childrenHeaderHeight += Helper.GetHeaderHeight(node.Parent.ChildrenHeader);
                    }
                }
                // X moves right by the node's hierarchical indent, and the width shrinks by the
                // same amount, so nested rows keep the view's right edge.
                Rectangle r = new Rectangle(bounds.X + indent, bounds.Y + childrenHeaderHeight + cumulativeHeight, bounds.Width - indent, row.Height);
                nodeCache.Add(node, r);
                yCache.Add(new Pair(r, node));
                bottomPartialVisibleIndex = i;
                bottomFullyVisibleIndex = i;
                if (cumulativeHeight + node.Row.Height + childrenHeaderHeight >= bounds.Height) {
                    bottomFullyVisibleIndex = Math.Max(firstIndex, bottomPartialVisibleIndex - 1);
                    cumulativeHeight += this.ComputeHeight(i) + childrenHeaderHeight;
                    break;
                } else {
                    cumulativeHeight += this.ComputeHeight(i) + childrenHeaderHeight;
                }
            }
        }

        #region Private methods

        /// <summary>
        /// Caps the position at rows.Count minus the number of rows that fit on the last page, then
        /// passes the scroll manager a maximum of Count - 1 with that page size. Example: 50 rows
        /// with 10 fitting on the last page turn any position above 40 into 40.
        /// </summary>
        private void SetVerticalScroll(int position) {
            RowContainer rows = context.Rows;
            int pageSize = GetPageSize();
            int last = rows.Count - GetPageSize();
            position = Math.Min(last, position);
            scrollManager.SetVerticalScroll(position, context.Rows.Count - 1, pageSize, true);
        }

        /// <summary>
        /// Sums the children header heights of every non-root ancestor of the row at index; an
        /// index outside the rows gives 0.
        /// </summary>
        private int GetSubHeaderHeight(int index) {
            int retval = 0;
            RowContainer rows = context.Rows;
            Node node = (index >= 0 && index < rows.Count) ? rows.Find(index).Node : null;
            for (Node parent = node != null ? node.Parent : null; parent != null && !parent.IsRoot; parent = parent.Parent) {
                retval += Helper.GetHeaderHeight(parent.ChildrenHeader);
            }
            return retval;
        }

        /// <summary>
        /// Counts how many rows, taken upward from the last one, fit in the view height, adding at
        /// each step the sub-header height for the row being tested; no rows give 0.
        /// </summary>
        private int GetPageSize() {
            RowContainer rows = context.Rows;
            int retVal = 0;
            if (rows.Count > 0) {
                int start = rows.Count - 1;
                int sum = 0;
                for (int i = start; i >= 0; i--) {
                    sum += ComputeHeight(i);
                    int subHeaderHeight = GetSubHeaderHeight(i);
                    if (sum + subHeaderHeight > bounds.Height) break;
                    retVal++;
                }
            }
            return retVal;
        }

        /// <summary>
        /// A row's layout height is its own height plus, when it shows a sub-header, its children
        /// header height.
        /// </summary>
        private int ComputeHeight(int index) {
            Node node = context.Rows.Find(index).Node;
            int retVal = node.Row.Height;
            if (node.CanShowSubHeader) {
                retVal += Helper.GetHeaderHeight(node.ChildrenHeader);
            }
            return retVal;
        }

        /// <summary>
        /// Does nothing for a null or hidden node, one with no PrivateContext, or a negative row
        /// index. A row above the view becomes the top row. A row past the last fully visible row
        /// is made the bottom row: the walk goes upward from it to the highest top row that still
        /// lets it fit. A row already fully visible leaves the scroll as it is.
        /// </summary>
        private void DoEnsureVisible() {
            Node node = lastEnsureVisibleNode;
            if (node != null && node.PrivateContext != null && node.Visible && scrollManager != null) {
                int index = node.RowIndex;
                if (index >= 0) {
                    if (index < scrollManager.VerticalPosition) {
                        scrollManager.VerticalPosition = index;
                    } else if (index > bottomFullyVisibleIndex) {
                        int height = 0;
                        int retVal = index;
                        for (int i = index; i >= 0; i--) {
                            height += ComputeHeight(i);
                            int subHeaderHeight = GetSubHeaderHeight(i);
                            if (height + subHeaderHeight > bounds.Height) break;
                            retVal = i;
                        }
                        scrollManager.VerticalPosition = retVal;
                        RebuildCache();
                    }
                }
            }
        }

        #endregion

        #region Helper classes and methods

        /// <summary>
        /// Pairs a node with its laid-out rectangle for yCache; both fields are readonly.
        /// </summary>
        private class Pair {
            public readonly Node node;
            public readonly Rectangle rect;

            public Pair(Rectangle rect, Node node) {
                this.rect = rect;
                this.node = node;
            }
            public override string ToString() {
                return string.Format("Y = {0}, Height = {1}", rect.Y, rect.Height);
            }
        }

        /// <summary>
        /// Compares a list entry with a fixed Y: 0 when the entry contains it, -1 when the entry
        /// starts at or above it, 1 when the entry lies below it. This order only holds for a list
        /// sorted top to bottom.
        /// </summary>
        private class Comparer : IComparer<Pair> {
            private readonly int point;
            public Comparer(int point) { this.point = point; }
            public int Compare(Pair x, Pair y) {
                if (x.rect.Top <= point && x.rect.Bottom > point) return 0;
                if (point >= x.rect.Top) return -1;
                return 1;
            }
        }

        #endregion
    }
}
