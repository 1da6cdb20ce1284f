/*
 * Lays out the rows visible from the current vertical scroll position and caches each row's
 * rectangle twice: by node, and in top-to-bottom order for hit testing. It raises Invalidated with
 * the areas to repaint when rows, heights or bounds change. RebuildCache is the core. It resyncs
 * the scroll bar through SetVerticalScroll, then stacks rows from the scroll position until the
 * viewport height is used, recording the last partly and fully visible rows. Heights come from
 * ComputeHeight, which adds a node's children header to its row. Work that needs the scroll range
 * updated is deferred through the dispatcher, with flags that keep at most one task of each kind
 * pending.
 */
namespace Cysavan.Net.Internal {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
 
    using Cysavan.Net.Threading;
    using Cysavan.Net.Ui;
 
    internal class ScrollableLayout: IContextLayout {
        private class Pair {
            public readonly Node node;
            public readonly Rectangle rect;
            
            public Pair(Rectangle rect, Node node) {
                this.rect = rect;
                this.node = node;
            }
 
            public override string ToString() {
                return String.Format("Y: {0} H: {1}", rect.Y, rect.Height);
            }
        }
 
        /// <summary>
        /// Matches the row whose Top..Bottom span contains point; rows starting at or above point
        /// compare as before it, the rest as after, and the searched Pair is ignored.
        /// </summary>
        private class Comparer: IComparer<Pair> {
            private readonly int point;
 
            public Comparer(int point) {
                this.point = point;
            }
 
            public int Compare(Pair x, Pair y) {
                if (x.rect.Top <= point && x.rect.Bottom > point) {
                    return 0;
                }
 
                if (point >= x.rect.Top) {
                    return -1;
                }
 
                return 1;
            }
        }
 
        private EventHandler<InvalidateEventArgs> invalidated;
 
        public event EventHandler<InvalidateEventArgs> Invalidated {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                invalidated += value;
            }
 
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                invalidated -= value;
            }
        }
 
        private readonly Dictionary<Node, Rectangle> nodeCache = new Dictionary<Node, Rectangle>();
        private readonly List<Pair> yCache = new List<Pair>();
        private readonly PrivateContext context;
        private readonly IDispatcher dispatcher;
        private readonly IScrollManager scrollManager;
 
        /// <summary>
        /// Indices of the last row laid out at all and the last that fits completely; -1 until
        /// RebuildCache runs.
        /// </summary>
        private int bottomFullyVisibleIndex = -1;
        private int bottomPartialVisibleIndex = -1;
 
        /// <summary>
        /// Total height laid out, header space included; may exceed bounds.Height by the partly
        /// shown last row.
        /// </summary>
        private int cumulativeHeight;
 
        /// <summary>
        /// Set while OnShowRow or OnHideNodes has a deferred scroll resync queued, so further calls
        /// queue no second one.
        /// </summary>
        private bool dispatching;
        private int lastScrollPosition;
 
        private int version;
 
        public ScrollableLayout(PrivateContext context, IScrollManager scrollManager, IDispatcher dispatcher) {
            this.context = context;
            this.scrollManager = scrollManager;
            this.dispatcher = dispatcher;
            
            context.BoundsChanged += (sender, e) => {
                                         SetBounds(e.Bounds);
                                     };
 
            scrollManager.VerticalScrollChanged += delegate
                                                       {
                                                           if (lastScrollPosition != scrollManager.VerticalPosition){
                                                               lastScrollPosition = scrollManager.VerticalPosition;
                                                               RebuildCache();
                                                               if (invalidated != null)  {
                                                                   invalidated(this, new InvalidateEventArgs(bounds));
                                                               }
                                                           }
                                                       };
        }
 
        public int FirstVisibleIndex {
            get { 
                if (scrollManager == null) {
                    return -1;
                }
 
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
        /// Sums heights down from topIndex and returns the last row still fitting, never before
        /// topIndex: with 20-pixel rows and a height of 50, rows topIndex and topIndex + 1 fit.
        /// </summary>
        public int ComputeLastPageIndex(int topIndex) {
            int height = 0;
            int result = topIndex;
 
            for (int i = topIndex; i < context.Rows.Count; i++) {
                height += ComputeHeight(i);
 
                if (height > bounds.Height) {
                    break;
                }
 
                result = i;
            }
 
            return Math.Min(result, context.Rows.Count - 1);
        }
 
        public int ComputeFirstPageIndex(int bottomIndex) {
            int height = 0;
            int result = bottomIndex;
 
            for (int i = bottomIndex; i >= 0; i--) {
                height += ComputeHeight(i);
 
                if (height > bounds.Height) {
                    break;
                }
 
                result = i;
            }
 
            return result;
        }
 
        private Rectangle bounds;
 
        public Rectangle Bounds {
            get {
                return bounds;
            }
        }
        
        /// <summary>
        /// Rectangle.Empty for null or for a node the last RebuildCache did not lay out, such as
        /// one above the scroll position.
        /// </summary>
        public Rectangle GetBounds(Node node) {
            Rectangle rect;
            if (node != null && nodeCache.TryGetValue(node, out rect)) {
                return rect;
            }
 
            return Rectangle.Empty;
        }
        
        /// <summary>
        /// Repaints at once when the row is among those laid out or the rows do not yet fill the
        /// viewport; otherwise one deferred task shows the node and resyncs the scroll bar, and
        /// calls arriving while it is pending are dropped.
        /// </summary>
        public void OnShowRow(Node node, int index) {
            if (index <= bottomPartialVisibleIndex || cumulativeHeight < bounds.Height){
                DoShowRow(node);
            }
            else {
                if (!dispatching){
                    dispatching = true;
                    dispatcher.Dispatch(new DelegateTask(delegate{
                                                            dispatching = false;
                                                            DoShowRow(node);
                                                            SetVerticalScroll(scrollManager.VerticalPosition);
                                                         }));
                }
            }
        }
 
        private void DoShowRow(Node node) {
            RebuildCache();
            Rectangle rect;
            bool result = nodeCache.TryGetValue(node, out rect);
 
            // A node with no cached rectangle but with a sortCache, whose row lies above the first
            // laid-out row, is repainted from that first row's top.
            if (!result && node.sortCache != null && yCache.Count > 0 && node.RowIndex < yCache[0].node.RowIndex) {
                rect.Y = yCache[0].rect.Y;
                rect.Width = bounds.Width;
                result = true;
            }
 
            // The area runs from the row's top to the viewport bottom and from the left edge: X
            // 30, width 170 becomes X 0, width 200, before Intersect trims it to bounds.
            if (result) {
                rect.Height = bounds.Height;
                if (rect.X > 0) {
                    rect.Width += rect.X;
                    rect.X = 0;
                }
                rect.Intersect(bounds);
                if (invalidated != null) {
                    invalidated(this, new InvalidateEventArgs(rect));
                }
            }
        }
        
        /// <summary>
        /// Only a hidden range starting among the laid-out rows repaints, from the bottom of the
        /// row above it down, or the whole viewport if that row is not cached; the scroll resync is
        /// deferred in either case.
        /// </summary>
        public void OnHideNodes(int index, int count) {
            if (index <= bottomPartialVisibleIndex) {
                RebuildCache();
                Rectangle rect = bounds;
                Rectangle itemRect;
                RowItem item = context.Rows.Find(index - 1);
 
                if (item != null && nodeCache.TryGetValue(item.Node, out itemRect)) {
                    rect = itemRect;
                    if (rect.X > 0) {
                        rect.Width += rect.X;
                        rect.X = 0;
                    }
 
                    rect.Y += item.Node.Row.Height;
                    rect.Height = bounds.Height;
                }
                rect.Intersect(bounds);
                if (invalidated != null) {
                    invalidated(this, new InvalidateEventArgs(rect));
                }
            }
 
            if (!dispatching){
                dispatching = true;
                dispatcher.Dispatch(new DelegateTask(delegate{
                                                        dispatching = false;
                                                        SetVerticalScroll(scrollManager.VerticalPosition);
                                                     }));
            }
        }
        
        /// <summary>
        /// Repaints from the node's previously cached top downward, only when the node is laid out
        /// and its cached height differs from newHeight.
        /// </summary>
        public void OnRowHeightChanged(Node node, int height, int newHeight) {
            Rectangle rect;
            if (node != null && nodeCache.TryGetValue(node, out rect)) {
                if (!rect.Height.Equals(newHeight)) {
                    RebuildCache();
                    if (invalidated != null) {
                        if (rect.X > 0) {
                            rect.Width += rect.X;
                            rect.X = 0;
                        }
                        rect.Height = bounds.Height;
                        rect.Intersect(bounds);
                        invalidated(this, new InvalidateEventArgs(rect));
                    }
                }
            }
        }
 
        public void OnUpdateSwapedRows(int index, int count, bool pixelUp, bool pixelDown) {
            if (index <= bottomPartialVisibleIndex + (pixelDown? 1: 0)) {
                if (index + count >= scrollManager.VerticalPosition - (pixelUp? 1:0)) {
                    RebuildCache();
                    // Rows above the scroll position are dropped: index 3, count 5 at position 5
                    // leaves rows 5..7, and only rows up to bottomPartialVisibleIndex add height.
                    int startIndex = Math.Max(index, scrollManager.VerticalPosition);
                    count -= startIndex - index;
                    
                    Node current = context.Rows.Find(startIndex).Node;
 
                    Rectangle rect;
                    nodeCache.TryGetValue(current, out rect);
                    rect.Height = 0;
                    for (int i = startIndex; i < startIndex + count; i++) {
                        if (i > bottomPartialVisibleIndex) {
                            break;
                        }
                        rect.Height += ComputeHeight(i);
                    }
 
                    if (rect.X > 0) {
                        rect.Width += rect.X;
                        rect.X = 0;
                    }
                    rect.Intersect(bounds);
                    
                    // pixelUp and pixelDown add one pixel above or below after Intersect, so the
                    // area may reach just past bounds.
                    if (pixelUp) {
                        rect.Y -= 1;
                        rect.Height += 1;
                    }
                    
                    if (pixelDown) {
                        rect.Height += 1;
                    }
                    
                    if (invalidated != null && rect.Height > 0 && rect.Width > 0) {
                        invalidated(this, new InvalidateEventArgs(rect));
                    }
                }
            }
        }
 
        public int Version {
            get {
                return version;
            }
        }
        
        public bool CanEnsureVisible() {
            return true;
        }
 
        private bool ensuringVisible;
        private Node lastEnsureVisibleNode;
 
        /// <summary>
        /// Each call records the node, but only a call made while none is queued dispatches a task,
        /// which then handles the most recently recorded node.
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
            }
            else {
                DoEnsureVisible();
            }
        }
 
        /// <summary>
        /// Invalidates just the exposed strips: going from 0,0,100x50 to 0,0,120x80 gives rect
        /// 100,0,20x80 on the right and rect2 0,50,120x30 at the bottom; a narrowing leaves rect
        /// zero wide, so it is skipped.
        /// </summary>
        public void SetBounds(Rectangle newBounds) {
            if (!bounds.Equals(newBounds)) {
                Rectangle rect = new Rectangle(
                    Math.Min(bounds.Right,newBounds.Right), 
                    Math.Min(bounds.Top, newBounds.Top),
                    Math.Max(0, newBounds.Width - bounds.Width),
                    Math.Max(bounds.Height, newBounds.Height));
                
                Rectangle rect2 = new Rectangle(
                    Math.Min(bounds.Left, newBounds.Left),
                    Math.Min(bounds.Bottom, newBounds.Bottom),
                    Math.Max(bounds.Width, newBounds.Width),
                    Math.Abs(bounds.Height - newBounds.Height));
                
                bounds = newBounds;
                RebuildCache();
                
                if (invalidated != null) {
                    if (rect.Width > 0 && rect.Height > 0) {
                        invalidated(this, new InvalidateEventArgs(rect));
                    }
                    
                    if (rect2.Width > 0 && rect2.Height > 0) {
                        invalidated(this, new InvalidateEventArgs(rect2));
                    }
                }
            }
        }
        
        /// <summary>
        /// SetVerticalScroll passes the clamped position to the scroll manager before the position
        /// is read for layout.
        /// </summary>
        internal void RebuildCache() {
            bottomPartialVisibleIndex = -1;
            bottomFullyVisibleIndex = -1;
            version++;            
            SetVerticalScroll(scrollManager.VerticalPosition);
            
            int position = scrollManager.VerticalPosition;
            Grid grid = context.Grid;
            cumulativeHeight = 0;
            
            nodeCache.Clear();
            yCache.Clear();
            
            for (int i = position; i < context.Rows.Count; i++) {
                Node node = context.Rows.Find(i).Node;
                int indent = PaintHelper.HierarchicalIndent(grid, node.Level);
                Row nodeRow = node.Row;
                int headerHeight = 0;
                // Only the top row reserves space for its parent's children header, when neither
                // the row nor its parent is the root.
                if (i == position && !node.IsRoot && !node.Parent.IsRoot && node.Parent.CanShowSubHeader) {
                    headerHeight += Helper.GetHeaderHeight(node.Parent.ChildrenHeader);
                }
                
                // The rectangle is indented by level and holds the row's own height; header space
                // from ComputeHeight goes into cumulativeHeight.
                Rectangle rect = new Rectangle(bounds.X + indent, bounds.Y  + headerHeight + cumulativeHeight, bounds.Width - indent, nodeRow.Height);
                nodeCache.Add(node, rect);
                yCache.Add(new Pair(rect, node));
                bottomPartialVisibleIndex = i;
                bottomFullyVisibleIndex = i;
                // The first row reaching the bottom edge stops layout as partly visible, the row
                // before it being the last fully visible, never above position: with height 100
                // and 30-pixel rows, position+3 stops the loop.
                if (cumulativeHeight + node.Row.Height + headerHeight >= bounds.Height) {
                    bottomFullyVisibleIndex = Math.Max(position, bottomPartialVisibleIndex - 1);
                    cumulativeHeight += ComputeHeight(i) + headerHeight;
                    break;
                }
                cumulativeHeight += ComputeHeight(i) + headerHeight;
            }
        }
        
        /// <summary>
        /// On a miss the complement is the first row starting below point, returned unless point is
        /// at or past its bottom; past the last row the result is null.
        /// </summary>
        public Node HitTest(int point) {
            int index = yCache.BinarySearch(new Pair(Rectangle.Empty, null), new Comparer(point));
            
            if (index < 0) {
                index = ~index;
            }
 
            if (index >= 0 && index < yCache.Count) {
                Pair pair = yCache[index]; 
                
                if (point >= pair.rect.Bottom) {
                    return null;
                }
                
                return pair.node;
            }
            
            return null;
        }
 
        /// <summary>
        /// Caps position so at least a page of rows follows it: 30 rows with a 10-row page allow at
        /// most 20.
        /// </summary>
        private void SetVerticalScroll(int position) {
            RowContainer container = context.Rows;
            int pageSize = GetPageSize();
            int maximum = container.Count - GetPageSize();
 
            position = Math.Min(maximum, position);
            scrollManager.SetVerticalScroll(position, context.Rows.Count - 1, pageSize, true);
        }
        
        /// <summary>
        /// Sums the children-header heights of every non-root ancestor, the headers stacked above
        /// the row; 0 outside the list.
        /// </summary>
        private int GetSubHeaderHeight(int index)  {
            RowContainer container = context.Rows;
            int totalSubHeaderHeight = 0;
            Node rowNode = index >= 0 && index < container.Count ? container.Find(index).Node : null;
            for (Node current = rowNode != null? rowNode.Parent: null; current != null && !current.IsRoot; current = current.Parent) {
                totalSubHeaderHeight += Helper.GetHeaderHeight(current.ChildrenHeader);
            }
            
            return totalSubHeaderHeight;
        }
        
        /// <summary>
        /// Counts rows that fit when scrolled to the end, walking up from the last row and adding
        /// each row's ancestor headers: 20-pixel rows, no headers and height 50 give 2.
        /// </summary>
        private int GetPageSize() {
            RowContainer container = context.Rows;
            int result = 0;
            if (container.Count > 0) {
                int bottomIndex = container.Count - 1;
                int bottomY = 0;                    
 
                for (int i = bottomIndex; i >= 0; i--)  {
                    bottomY += ComputeHeight(i);
                    int subHeaderHeight = GetSubHeaderHeight(i);
                    if (bottomY + subHeaderHeight > bounds.Height) {
                        break;
                    }
                    result++;
                }
            }
            return result;
        }
 
        private int ComputeHeight(int index) {
            Node node = context.Rows.Find(index).Node;
            int height = node.Row.Height;
            if (node.CanShowSubHeader) {
                height += Helper.GetHeaderHeight(node.ChildrenHeader);
            }
            return height;
        }
        
        /// <summary>
        /// A row above the scroll position becomes the top row; one below the last fully visible
        /// row is brought in by walking up to the highest row that still fits with its headers,
        /// then the cache is rebuilt.
        /// </summary>
        private void DoEnsureVisible() {
            Node node = lastEnsureVisibleNode;
            
            if (node != null && node.PrivateContext != null && node.Visible && scrollManager != null) {
                int index = node.RowIndex;
                
                if (index >= 0) {
                    if (index < scrollManager.VerticalPosition) {
                        scrollManager.VerticalPosition = index;
                    }
                    else if (index > bottomFullyVisibleIndex) {
                        int height = 0;
                        int result = index;
                        
                        for (int i = index; i >= 0; i--) {
                            height += ComputeHeight(i);
                            int subHeaderHeight = GetSubHeaderHeight(i);
                            if (height + subHeaderHeight > bounds.Height) {
                                break;
                            }
                            
                            result = i;
                        }
                        scrollManager.VerticalPosition = result;                        
                        RebuildCache();
                    }
                }
            }
        }
    }
}
