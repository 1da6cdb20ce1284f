/*
 * Computes the rectangles of the grid's header band and its two row areas, the fixed and
 * scrollable contexts, inside the bounds given by SetBounds. The header takes the top of the
 * bounds, with the height reported by the grid, and the two contexts are stacked beneath it in the
 * order set by ContextPlacement. UpdateBounds recomputes everything and runs when the bounds, the
 * placement or a context's visible row height change. Update and SortChanged also rebuild the
 * scrollable layout's cache and repaint.
 */
using System;
using System.Drawing;

using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal {

        internal class GridLayout {
                
                private Rectangle headerBounds = new Rectangle();
                public Rectangle HeaderBounds {
                        get {
                                return headerBounds;
                        }
                }
                
                private readonly PrivateContext fixedContext;
                private readonly HeaderCollection headerCollection;
                private readonly PrivateContext scrollableContext;

                private ContextPlacement contextPlacement;

                private readonly ScrollableLayout scrollableLayout;
                public ScrollableLayout ScrollableLayout {
                        get {
                                return scrollableLayout;
                        }
                }
                
                private Rectangle bounds;
                public Rectangle Bounds {
                        get {
                                return bounds;
                        }
                }
                
                public ContextPlacement ContextPlacement {
                        get {
                                return contextPlacement;
                        }
                        set {
                                // Setting the same placement again does not trigger a relayout.
                                if (!contextPlacement.Equals(value)) {
                                        contextPlacement = value;
                                        UpdateBounds();
                                }
                        }
                }
                
                private readonly Grid grid;
                
                public GridLayout(HeaderCollection headerCollection, PrivateContext fixedContext, PrivateContext scrollableContext, ScrollableLayout scrollableLayout, Grid grid) {
                        
                        this.headerCollection = headerCollection;
                        this.fixedContext = fixedContext;
                        this.scrollableContext = scrollableContext;
                        
                        this.scrollableLayout = scrollableLayout;
                        
                        this.grid = grid;
                        
                        // The fixed area's height shifts the scrollable area in both placements,
                        // so any change to it triggers a relayout. The scrollable area's own
                        // height matters only when it comes first, because FixedFirst gives it all
                        // remaining space whatever its content.
                        this.fixedContext.VisibleRowsHeightChanged += delegate { UpdateBounds(); };
                        this.scrollableContext.VisibleRowsHeightChanged += delegate {
                                if (ContextPlacement.ScrollableFirst.Equals(contextPlacement)) {
                                        UpdateBounds();
                                }
                        };
                }
                
                internal void SortChanged() {
                    
                        scrollableLayout.RebuildCache();
                        grid.Invalidate(scrollableLayout.Bounds);
                }
                
                public void SetBounds(Rectangle newBounds) {

                        // Equal bounds are ignored, so repeated layout passes don't trigger
                        // invalidation.
                        if (!bounds.Equals(newBounds)) {
                                
                                if (grid != null && !grid.IsDisposed) {
                                        // Repaints a one-pixel column at the narrower of the two
                                        // widths, over the old vertical extent: growing from width
                                        // 300 to 400 or shrinking from 400 to 300 both invalidate
                                        // x = 299.
                                        int x = Math.Min(newBounds.Width, bounds.Width);
                                        var rect = new Rectangle(x - 1, bounds.Y, 1, bounds.Height);
                                        grid.Invalidate(rect);
                                }

                                bounds = newBounds;
                                
                                UpdateBounds();
                        }
                }
                
                internal void Update() {
                        
                        UpdateBounds();
                        scrollableLayout.RebuildCache();
                        grid.Invalidate();
                }
                
                internal void UpdateBounds() {
                        
                        // The header collection gets the current width before the context
                        // rectangles are worked out.
                        headerCollection.impl.ScreenWidth = bounds.Width;
                        var hb = grid._impl.HeaderBounds;
                        var h = hb.Height;
                        headerBounds = bounds;
                        headerBounds.Height = h;
                        var fR = new Rectangle(bounds.X, 0, bounds.Width, fixedContext.Height);
                        var sR = new Rectangle(bounds.X, 0, bounds.Width, bounds.Height - (h + fixedContext.Height));
                        // FixedFirst example: bounds (0,0,500,400), header height 30 and fixed
                        // height 60 give a fixed area of (0,30,500,60) and a scrollable area from
                        // y=90 with height 400-(30+60)=310, ending at the bottom. Both are clipped
                        // to the bounds.
                        if (ContextPlacement.FixedFirst.Equals(contextPlacement)) {
                                fR.Y = bounds.Y + h;
                                sR.Y = fR.Y + fR.Height;
                                fR.Intersect(bounds);
                                sR.Intersect(bounds);
                                
                        } else {
                                sR.Y = bounds.Y + h;
                                // ScrollableFirst shrinks the scrollable area to its content. With
                                // the numbers above and a scrollable height of 100, it covers y 30
                                // to 130 and the fixed area starts at 130, leaving the space below
                                // unused.
                                sR.Height = Math.Min(scrollableContext.Height, sR.Height);
                                fR.Y = sR.Y + sR.Height;
                                fR.Intersect(bounds);
                               
                        }
                        fixedContext.SafeSetBounds(fR);
                        scrollableContext.SafeSetBounds(sR);
                }
        }
}
