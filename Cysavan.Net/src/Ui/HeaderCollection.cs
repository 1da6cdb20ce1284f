/*
 * Keeps an ordered list of grid headers in which each header's index is its hierarchical level,
 * and attaches each added header to the owning grid and scroll manager. The public collection
 * passes every operation to a nested object that holds the list and the shared horizontal-scroll
 * figures. Adding or removing a header bumps a version counter, raises grid notifications,
 * renumbers the levels and recomputes the scroll range; adding also rebuilds the grid layout
 * bounds. Scroll figures come from the widest non-stretched header, and the width-changed event is
 * raised only when they differ from the stored ones.
 */
namespace Cysavan.Net.Ui
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;

    using Cysavan.Net.Data;
    using Cysavan.Net.Exceptions;
    using Cysavan.Net.Internal;
    using ToolTip = System.Windows.Forms.ToolTip;

    // ReSharper disable InconsistentNaming

    public class HeaderCollection :ICollection
    {
        #region Fields

        /// <summary>
        /// Holds all list and scroll state; every public member of the collection forwards to it.
        /// </summary>
        internal readonly Impl impl;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The scroll manager must not be null, but the grid is not checked; with a null grid, the
        /// implementation skips every grid notification and indent calculation.
        /// </summary>
        internal HeaderCollection(Grid grid, IScrollManager scrollManager)
        {
            if (scrollManager == null)
                throw new ArgumentNullException("scrollManager");

            impl = new Impl(this, grid, scrollManager);
        }

        #endregion Constructors

        [Browsable(false)]
        public Grid Grid
        {
            get { return impl.Grid; }
        }

        #region Properties

        /// <summary>
        /// An out-of-range level returns null instead of throwing, so both -1 and Count give null.
        /// </summary>
        public Header this[int level]
        {
            get
            {
                var header = level >= 0 && level < impl.Headers.Count ? impl.Headers[level] : null;
                return header;
            }
        }

        [Browsable(false)]
        public int Count
        {
            get { return impl.Headers.Count; }
        }

        #endregion Properties

        public bool AutoGenerate
        {
            get { return impl.AutoGenerate; }
            set { impl.AutoGenerate = value; }
        }

        #region Iteration

        /// <summary>
        /// Enumerates the live list, so adding or removing headers during enumeration makes the
        /// underlying List enumerator throw on its next step.
        /// </summary>
        public IEnumerator<Header> GetEnumerator()
        {
            return impl.Headers.GetEnumerator();
        }

        #endregion Iteration

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #region Modification

        public void Clear()
        {
            impl.Clear();
        }

        public void Add(Header header)
        {
            if (header == null)
                throw new ArgumentNullException("header");

            impl.Add(header);
        }

        /// <summary>
        /// Returns false, with no notifications, for null or for a header that is not in this
        /// collection.
        /// </summary>
        public bool Remove(Header header)
        {
            return impl.Remove(header);
        }

        /// <summary>
        /// The range check short-circuits before indexing, so RemoveAt(3) on two headers returns
        /// false without touching the list.
        /// </summary>
        public bool RemoveAt(int level)
        {
            return level >= 0 && level < Count && Remove(this[level]);
        }

        #endregion Modification

        /// <summary>
        /// Writes the headers at index, index+1 and onward; a too-small array or a wrong element
        /// type surfaces as an exception from Array.SetValue.
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            for (var i = 0; i < Count; i++)
                array.SetValue(impl.Headers[i], i + index);
        }

        #region Synchronization

        /// <summary>
        /// The lock object is the collection itself and IsSynchronized is false, so callers must do
        /// their own locking.
        /// </summary>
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

        #endregion Synchronization

        #region Impl class

        internal sealed class Impl
        {
            #region Fields

            private readonly HeaderCollection collection;
            private readonly Grid _grid;
            private readonly IScrollManager scrollManager;
            /// <summary>
            /// Order matters: headers[i] is always given level i when levels are renumbered.
            /// </summary>
            private readonly IList<Header> headers = new List<Header>();
            private bool autoGeneration;
            /// <summary>
            /// The width handed to each header before its hierarchical indent is subtracted.
            /// </summary>
            private int _screenWidth;
            /// <summary>
            /// The grid's right-to-left state is cached so that the ScreenWidth setter also reacts
            /// to a direction change at an unchanged width.
            /// </summary>
            private bool _isRightToLeft;
            /// <summary>
            /// Incremented on every successful add and remove, but not on moves.
            /// </summary>
            private int version;
            /// <summary>
            /// These three fields cache the last result of UpdateHorizontalScroll; they are
            /// compared with fresh values to decide whether WidthChanged is raised.
            /// </summary>
            private int maxScrollWidth;
            private int pageWidth;
            private int horzontalScroll;
            private bool autoGenerate;

            #endregion Fields

            #region Constructors

            public Impl(HeaderCollection collection, Grid grid, IScrollManager scrollManager)
            {
                this.collection = collection;
                _grid = grid;
                this.scrollManager = scrollManager;
            }

            #endregion Constructors

            #region Properties

            public Grid Grid
            {
                get
                {
                    return _grid;
                }
            }

            public IList<Header> Headers
            {
                get { return headers; }
            }

            public int ScreenWidth
            {
                get { return _screenWidth; }
                set
                {
                    // A recomputation happens when either the width or the direction changed;
                    // setting 800 twice with the direction flipped in between still recomputes.
                    if (_screenWidth != value || _isRightToLeft != _grid._impl.IsRightToLeft)
                    {
                        _isRightToLeft = _grid._impl.IsRightToLeft;
                        _screenWidth = value;
                        UpdateScrollableWidthForHeader();
                        UpdateHorizontalScroll();
                    }
                }
            }

            public bool AutoGenerate
            {
                get 
                {
                    return autoGenerate;
                }
                set
                {
                    autoGenerate = value;
                }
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
                get { return autoGeneration; }
                set
                {
                    if (autoGeneration != value)
                    {
                        autoGeneration = value;
                    }
                }
            }
            #endregion Properties

            #region Methods

            #region Modification

            public void Add(Header header)
            {
                if (header == null)
                    throw new ArgumentNullException("header");

                // The duplicate check uses reference identity and throws before any state changes,
                // so a rejected header leaves the version and the list untouched.
                foreach (var item in headers)
                    if (ReferenceEquals(item, header))
                        ExceptionManager.Throw(ArgumentExceptionType.HeaderHasAlreadyBeenAdded);
                version++;
                headers.Add(header);

                // Attaches the header. Its visible width starts as the raw screen width and is
                // reduced by its indent when the scroll range is recomputed.
                header._impl.HeaderCollection = collection;
                header._impl.ScrollManager = scrollManager;
                header._impl.Grid = _grid;
                header._impl.VisibleWidth = _screenWidth;
                // An appended header always takes the last index as its level.
                header._impl.UpdateLevel(headers.Count - 1);

                // Grid events fire only when a grid exists. The grouping and sort events fire only
                // if the new header already carries grouped or sorted columns.
                if (_grid != null)
                {
                    _grid._impl.FireHeaderAdded(header);
                    if (header.GroupedColumns.Count > 0)
                        _grid._impl.FireGroupingChanged(header);

                    if (header.SortedColumns.Count > 0)
                        _grid._impl.FireSortChanged();
                }

                // Levels are renumbered before the scroll update, because visible widths subtract
                // an indent computed from each header's level.
                FireRebuildLayout();
                UpdateHierarchicalLevels();
                UpdateHorizontalScroll();
                UpdateFilterIfNeeded();
            }

            /// <summary>
            /// Does nothing if the level is out of range or the header is absent. Count is checked
            /// before removal, so with three headers, moving index 0 to level 2 puts it last. The
            /// version and scroll figures are not updated.
            /// </summary>
            public void MoveHeader(Header header, int level)
            {
                if (level >= 0 && level < headers.Count && headers.Remove(header))
                {
                    headers.Insert(level, header);
                    UpdateHierarchicalLevels();
                    UpdateFilterIfNeeded();

                }
            }

            private void UpdateHierarchicalLevels()
            {
                for (var i = 0; i < headers.Count; i++)
                    headers[i]._impl.UpdateLevel(i);
            }

            public void Clear()
            {
                // Works on a copy, back to front, because Remove changes the list. The grid is
                // repainted only if its handle exists and it is not disposed.
                var tmp = new List<Header>(headers);

                for (var i = tmp.Count - 1; i >= 0; i--)
                    Remove(tmp[i]);

                if (_grid != null && _grid.Created && !_grid.IsDisposed)
                {
                    _grid.Invalidate();
                }
            }

            public bool Remove(Header header)
            {
                if (header != null && headers.Contains(header))
                {
                    version++;

                    // The removing notification fires before the list changes. Grouping and sort
                    // state is read before the header is detached.
                    if (_grid != null)
                        _grid._impl.FireHeaderRemoving(header);

                    headers.Remove(header);
                    var grouping = header.GroupedColumns.Count > 0;
                    var sorting = header.SortedColumns.Count > 0;

                    header._impl.HeaderCollection = null;
                    header._impl.ScrollManager = null;
                    header._impl.Grid = null;

                    if (_grid != null)
                    {
                        if (grouping)
                            _grid._impl.FireGroupingChanged(header);

                        if (sorting)
                            _grid._impl.FireSortChanged();
                    }

                    if (_grid != null)
                        _grid._impl.FireHeaderRemoved(header);

                    UpdateHorizontalScroll();
                    UpdateHierarchicalLevels();

                    // The filters are rebuilt only if the removed header itself carried a filter.
                    if (header._impl.Filter != null)
                        FireRebuildFilter(null);

                    return true;
                }

                return false;
            }

            #endregion Modification

            #region Event notification

            public event EventHandler<EventArgs> WidthChanged;

            internal void FireRebuildLayout()
            {
                // Layout bounds are skipped for a missing or disposed grid.
                if (_grid != null && !_grid.IsDisposed)
                {
                    _grid._impl.GridLayout.UpdateBounds();
                }
            }

            internal void FireRebuildFilter(Header header)
            {
                if (_grid != null && !_grid.IsDisposed)
                    _grid._impl.FireColumnFilterChanged(header);
            }

            private void UpdateFilterIfNeeded()
            {
                var update = false;

                // Stops at the first header with a filter; a single rebuild with a null header
                // covers all of them.
                for (var i = 0; !update && i < headers.Count; i++)
                    update = headers[i]._impl.Filter != null;

                if (update)
                    FireRebuildFilter(null);
            }

            internal void UpdateHorizontalScroll()
            {
                if (scrollManager != null)
                {
                    UpdateScrollableWidthForHeader();

                    var maxColumnWidth = 0;
                    var maxScrollWidth = 0;
                    var horzontalScroll = 0;
                    var totalMaxColumnWidth = 0;
                    var pageWidth = 0;

                    // Only headers with StretchMode None count, and a header contributes only when
                    // its full width exceeds the running maximum. Example: full 1000, visible 600,
                    // fixed 100, position 950 gives overflow 400, max scroll 900, page
                    // 900-400+1=501 and scroll min(899,950)=899.
                    foreach (var header in headers)
                    {
                        if (Equals(ColumnStretchMode.None, header.StretchMode))
                        {
                            if (maxColumnWidth < header._impl.FullColumnWidth)
                            {
                                maxColumnWidth = header._impl.FullColumnWidth;
                                totalMaxColumnWidth = Math.Max(totalMaxColumnWidth,
                                                               header._impl.FullColumnWidth - header._impl.VisibleWidth);

                                // When every counted header fits within its visible width, all
                                // three results stay 0.
                                if (totalMaxColumnWidth > 0)
                                {
                                    maxScrollWidth = Math.Max(maxScrollWidth,
                                                              header._impl.FullColumnWidth - header._impl.FixedColumnWidth);
                                    pageWidth = maxScrollWidth - totalMaxColumnWidth + 1;
                                    var value = Math.Min(maxScrollWidth - 1, scrollManager.HorizontalPosition);
                                    horzontalScroll = Math.Max(horzontalScroll, value);
                                }
                            }
                        }
                    }

                    // WidthChanged is raised, with the public collection as sender, only when at
                    // least one figure differs from the cached value.
                    if (this.maxScrollWidth != maxScrollWidth ||
                        this.pageWidth != pageWidth ||
                        this.horzontalScroll != horzontalScroll)
                    {
                        this.maxScrollWidth = maxScrollWidth;
                        this.pageWidth = pageWidth;
                        this.horzontalScroll = horzontalScroll;

                        if (WidthChanged != null)
                        {
                            WidthChanged(collection, EventArgs.Empty);
                            WidthChanged(collection, EventArgs.Empty);
                        }
                    }
                }
            }

            private void UpdateScrollableWidthForHeader()
            {
                // Each header's visible width is the screen width minus the hierarchical indent
                // for its level. Without a grid, visible widths keep their previous values.
                foreach (var header in headers)
                {
                    //remove size for hierarchical indent
                    if (_grid != null)
                    {
                        var indent = PaintHelper.HierarchicalIndent(_grid, header.Level);
                        header._impl.VisibleWidth = _screenWidth - indent;
                    }
                }
            }

            #endregion Event notification

            #endregion Methods
        }

        #endregion Impl class
    }

    // ReSharper restore InconsistentNaming
}
