/*
 * Keeps the grid's header levels in order, where a header's position in the list is its
 * hierarchical level. The public collection passes all work to a nested Impl, which owns the list
 * and the shared scroll state. Adding or removing a header attaches or detaches it from the grid
 * and scroll manager, raises grid events, renumbers the levels and recomputes the horizontal
 * scroll figures. Those figures (scroll width, page width, position) are stored together, and
 * WidthChanged fires only when one of them differs from its stored value. Changing ScreenWidth
 * pushes a per-level visible width into each header before scrolling is recalculated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Cysavan.Net.Exceptions;
using Cysavan.Net.Threading;

namespace Cysavan.Net.Ui
{
	public class HeaderCollection : ICollection
	{
	    internal readonly Impl impl;

		#region HeaderCollection

		/// <summary>
		/// The scroll manager is required, but grid may be null; Impl checks grid before each call
		/// it makes on it.
		/// </summary>
		internal HeaderCollection(Grid grid, IScrollManager scrollManager)
		{
			if (scrollManager == null)
				throw new ArgumentNullException("scrollManager");
			impl = new Impl(this, grid, scrollManager);
		}

		#endregion

		#region public Properties

		[Browsable(false)]
		public Grid Grid
		{
			get { return impl.Grid; }
		}

	    /// <summary>
	    /// Gets the header at the specified level.
	    /// </summary>
	    public Header this[int level]
		{
			get
			{
				// A level outside 0..Count-1 returns null instead of throwing.
				Header h = (level >= 0 && level < impl.Headers.Count) ? impl.Headers[level] : null;
				return h;
			}
		}

		[Browsable(false)]
		public int Count
		{
			get { return impl.Headers.Count; }
		}

		public bool AutoGenerate
		{
			get { return impl.AutoGenerate; }
			set { impl.AutoGenerate = value; }
		}

		#endregion

        public IEnumerator<Header> GetEnumerator()
        {
			// This enumerates the live list, so adding or removing headers during a foreach makes
			// the List enumerator throw.
			return impl.Headers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

		#region public methods

		public void Clear()
		{
			// Impl removes headers one at a time, so each removal raises its own grid events.
			impl.Clear();
		}

		public void Add(Header header)
		{
			if (header == null) throw new ArgumentNullException("header");
			impl.Add(header);
		}

		/// <summary>
		/// Removes the specified header from the collection
		/// </summary>
		/// <param name="header">Header to remove</param>
		public bool Remove(Header header)
		{
			// Returns false for null or for a header that is not in the collection, and raises no
			// events then.
			return impl.Remove(header);
		}

		/// <summary>
		/// Removes the specified header level from the collection
		/// </summary>
		/// <param name="level">Header level to remove</param>
		public bool RemoveAt(int level)
		{
			// A level that is out of range returns false instead of throwing.
			return (level >= 0 && level < Count) ? Remove(this[level]) : false;
		}

		#endregion

		#region ICollection Members

		public void CopyTo(Array array, int index)
		{
			// Writes Count headers into slots index, index+1, and so on; with 3 headers and index
			// 2, it fills slots 2 to 4, and SetValue throws if the array is too short.
			for (int i = 0; i < Count; i++)
				array.SetValue(impl.Headers[i], i + index);
		}

		[Browsable(false)]
		public object SyncRoot
		{
			get { return this; }
		}

		[Browsable(false)]
		public bool IsSynchronized
		{
			get { return false; }
		}
		#endregion

        #region Nested type: Impl

        /// <summary>
        /// Holds the header list, the screen width and the last computed scroll figures shared by
        /// all of the collection's operations.
        /// </summary>
        internal sealed class Impl
        {
            private readonly IList<Header> headers = new List<Header>();
            private readonly HeaderCollection collection;
            private readonly Grid grid;
            private readonly IScrollManager scrollManager;
            private bool autoGeneration;
            private int screenWidth;
            /// <summary>
            /// Incremented on every successful add and remove.
            /// </summary>
            private int version;
            /// <summary>
            /// The last published scroll figures; UpdateHorizontalScroll compares its new results
            /// against these three.
            /// </summary>
            private int maxScrollWidth = 0;
            private int pageWidth = 0;
            private int horzontalScroll = 0;
            private bool autoGenerate;

            /// <summary>
            /// Backing delegate for WidthChanged, updated only through the compare-exchange loops
            /// below.
            /// </summary>
            private EventHandler<EventArgs> ep;

            public Impl(HeaderCollection collection, Grid grid, IScrollManager scrollManager)
            {
                this.collection = collection;
                this.grid = grid;
                this.scrollManager = scrollManager;
            }

            #region Public Properties

            public Grid Grid
            {
                get { return grid; }
            }

            public IList<Header> Headers
            {
                get { return headers; }
            }

            public int ScreenWidth
            {
                get { return screenWidth; }
                set
                {
                    // Work happens only when the value changes: header visible widths first, then
                    // the scroll figures.
                    if (screenWidth != value)
                    {
                        screenWidth = value;
                        UpdateScrollableWidthForHeader();
                        UpdateHorizontalScroll();
                    }
                }
            }

            public bool AutoGenerate
            {
                get { return autoGenerate; }
                set { autoGenerate = value; }
            }

            public IScrollManager ScrollManager
            {
                get { return scrollManager; }
            }

            public int Version
            {
                get { return version; }
            }

            public int MaxScrollWidth
            {
                get { return maxScrollWidth; }
            }

            public int PageWidth
            {
                get { return pageWidth; }
            }

            public int HorzontalScroll
            {
                get { return horzontalScroll; }
            }

            public bool AutoGeneration
            {
                get
                {
                    return autoGeneration;
                }
                set
                {
                    if (this.autoGeneration != value)
                    {
                        this.autoGeneration = value;
                    }
                }
            }
            #endregion

            #region HeaderCollection members

            public void Add(Header header)
            {
                if (header == null)
                    throw new ArgumentNullException("header");
                // Duplicates are detected by reference, and a repeat is reported through
                // ExceptionManager.Throw.
                foreach (Header item in headers)
                    if (object.ReferenceEquals(item, header))
                        ExceptionManager.Throw(ArgumentExceptionType.HeaderHasAlreadyBeenAdded);
                ++version;
                headers.Add(header);

                // The header takes on this collection's grid, scroll manager and current screen
                // width before its level is set.
                header.impl.HeaderCollection = this.collection;
                header.impl.ScrollManager = this.scrollManager;
                header.impl.Grid = this.grid;
                header.impl.VisibleWidth = screenWidth;

                // A new header always goes at the end, so its level is the last index.
                header.impl.UpdateLevel(headers.Count - 1);
                if (grid != null)
                {
                    grid.impl.FireHeaderAdded(header);

                    // Grouping and sort events are raised only when the added header already
                    // carries grouped or sorted columns, so the grid picks up its existing state.
                    if (header.GroupedColumns.Count > 0)
                    {
                        grid.impl.FireGroupingChanged(header);
                    }
                    if (header.SortedColumns.Count > 0)
                    {
                        grid.impl.FireSortChanged();
                    }
                }

                // After the events, the layout bounds are rebuilt, all levels renumbered,
                // scrolling recalculated and filters rebuilt if any header has one.
                FireRebuildLayout();
                UpdateHierarchicalLevels();
                UpdateHorizontalScroll();
                UpdateFilterIfNeeded();
            }
            
            /// <summary>
            /// Resort the headers lists to match the hierarchy
            /// </summary>
            /// <param name="header">Header to move</param>
            /// <param name="level">Final position of the header</param>
            public void MoveHeader(Header header, int level)
            {
            	// The level is checked against the count before removal, so it must be a valid
            	// index in the current list. With 3 headers, moving the first to level 2 removes
            	// it (leaving 2) and inserts it at index 2, the end. If the header is absent,
            	// nothing changes. Layout and scroll are not updated here.
            	if (level >= 0 && level < headers.Count && headers.Remove(header))
            	{
            		headers.Insert(level, header);
            		UpdateHierarchicalLevels();
            		UpdateFilterIfNeeded();
            	}
            }

            private void UpdateHierarchicalLevels()
            {
                // Makes each header's level equal to its list index.
                for (int i = 0; i < headers.Count; i++)
                    headers[i].impl.UpdateLevel(i);
            }

            public void Clear()
            {
                // The loop works on a copy because Remove changes the list, and it removes from
                // last to first.
                List<Header> headersTmp = new List<Header>(headers);
                for (int i = headersTmp.Count - 1; i >= 0; i--)
                    Remove(headersTmp[i]);
                // Repaints only a grid that has been created and is not disposed.
                if (grid != null && grid.Created && !grid.IsDisposed)
                    grid.Invalidate(false);
            }

            /// <summary>
            /// Removes the specified header from the collection
            /// </summary>
            /// <param name="header">Header to remove</param>
            public bool Remove(Header header)
            {
                if (header != null && headers.Contains(header))
                {
                    ++version;
                    // Removing is raised while the header is still in the list and still attached.
                    if (grid != null)
                        grid.impl.FireHeaderRemoving(header);
                    headers.Remove(header);

                    // These flags are read before the header is detached, so the grouping and sort
                    // events can still be decided after the header is gone.
                    Boolean grouping = header.GroupedColumns.Count > 0;
                    Boolean sorting = header.SortedColumns.Count > 0;

                    // Detaches the header so it no longer refers to this collection, scroll
                    // manager or grid.
                    header.impl.HeaderCollection = null;
                    header.impl.ScrollManager = null;
                    header.impl.Grid = null;

                    if (grid != null)
                    {
                        if (grouping)
                        {
                            grid.impl.FireGroupingChanged(header);
                        }

                        if (sorting)
                        {
                            grid.impl.FireSortChanged();
                        }
                    }

                    if (grid != null)
                        grid.impl.FireHeaderRemoved(header);

                    UpdateHorizontalScroll();
                    UpdateHierarchicalLevels();

                    // A filter rebuild is raised, with no specific header, only if the removed
                    // header had a filter.
                    if (header.impl.Filter != null)
                        FireRebuildFilter(null);

                    return true;
                }
                return false;
            }

            #endregion

            #region Events

            /// <summary>
            /// Subscribers are combined into a new delegate, and it is stored with CompareExchange
            /// only if ep has not changed since it was read. If ep did change, the loop retries
            /// with the value CompareExchange returned, so concurrent add and remove calls are not
            /// lost.
            /// </summary>
            public event EventHandler<EventArgs> WidthChanged
            {
                add
                {
                	EventHandler<EventArgs> onEvent = ep;
                	EventHandler<EventArgs> onEventBefore;
                    do 
                    { 
                    	onEventBefore = onEvent;
                    	System.EventHandler<System.EventArgs> onEventAfter = (System.EventHandler<System.EventArgs>)System.Delegate.Combine(onEventBefore, value);
                        onEvent = System.Threading.Interlocked.CompareExchange<System.EventHandler<System.EventArgs>>(ref ep, onEventAfter, onEventBefore); 
                    }
                    while ((object)onEvent != (object)onEventBefore);
                }
                remove
                {
                	EventHandler<EventArgs> onEvent = ep;
                	EventHandler<EventArgs> onEventBefore;
                    do 
                    { 
                    	onEventBefore = onEvent;
                        System.EventHandler<System.EventArgs> onEventAfter = (System.EventHandler<System.EventArgs>)System.Delegate.Remove(onEventBefore, value);
                        onEvent = System.Threading.Interlocked.CompareExchange<System.EventHandler<System.EventArgs>>(ref ep, onEventAfter, onEventBefore);
                        
                    }
                    while ((object)onEvent != (object)onEventBefore);
                }
            }

            internal void FireRebuildLayout()
            {
                // Layout is skipped when there is no grid or it is disposed.
                if (grid != null && !grid.IsDisposed)
                    grid.impl.GridLayout.UpdateBounds();
            }
            

            internal void FireRebuildFilter(Header header)
            {
                if (grid != null && !grid.IsDisposed)
                    grid.impl.FireColumnFilterChanged(header);
            }

            private void UpdateFilterIfNeeded()
            {
                // The loop stops at the first header with a filter, and at most one filter rebuild
                // is raised, with a null header.
                Boolean have = false;
                for (Int32 i = 0; i < headers.Count; i++)
                {
                    have = headers[i].impl.Filter != null;
                    if (have)
                        break;
                }
                if (have)
                {
                    FireRebuildFilter(null);
                }
            }
            
            /// <summary>
            /// Only headers with StretchMode None count, and only when their full width is larger
            /// than that of any earlier counted header. Example: full width 500, visible 300, fixed
            /// 100 and scroll position 450 give a hidden area of 200, a scroll width of 400, a page
            /// width of 400-200+1=201 and a position of min(399,450)=399. A header that fits leaves
            /// all three figures at 0.
            /// </summary>
            internal void UpdateHorizontalScroll()
            {
                if (scrollManager != null)
                {
                    UpdateScrollableWidthForHeader();
                    int maxWith = 0, scrollableWidth = 0, horzontal = 0, currentHideArea = 0, localpageWidth = 0;

                    foreach (Header header in headers)
                    {
                        if (object.Equals(ColumnStretchMode.None, header.StretchMode) && maxWith < header.impl.FullColumnWidth)
                        {
                            maxWith = header.impl.FullColumnWidth;
                            currentHideArea = Math.Max(currentHideArea, header.impl.FullColumnWidth - header.impl.VisibleWidth);

                            if (currentHideArea > 0)
                            {
                                scrollableWidth = Math.Max(scrollableWidth, header.impl.FullColumnWidth - header.impl.FixedColumnWidth);
                                localpageWidth = (scrollableWidth - currentHideArea) + 1;
                                int scrollPos = Math.Min(scrollableWidth - 1, scrollManager.HorizontalPosition);
                                horzontal = Math.Max(horzontal, scrollPos);
                            }
                        }
                    }

                    // The event fires only when at least one figure changed, and the public
                    // collection is passed as sender.
                    if (scrollableWidth != maxScrollWidth ||
                        localpageWidth != pageWidth ||
                        horzontal != horzontalScroll)
                    {
                        maxScrollWidth = scrollableWidth;
                        pageWidth = localpageWidth;
                        horzontalScroll = horzontal;
                        // fire event 
                        if (ep != null)
                            ep(collection, EventArgs.Empty);
                    }
                }
            }

            private void UpdateScrollableWidthForHeader()
            {
                // Each header's visible width is the screen width minus
                // PaintHelper.HierarchicalIndent for its level; with no grid, widths are left
                // unchanged.
                foreach (Header header in headers)
                {
                    if (grid != null)
                    {
                        int offsetTreeView = PaintHelper.HierarchicalIndent(grid, header.Level);
                        header.impl.VisibleWidth = screenWidth - offsetTreeView;
                    }
                }
            }
            #endregion
        }

        #endregion
	}
}
