/*
 * Keeps the ordered list of grid headers, where each header's index is its hierarchical level, and
 * keeps every header's visible width and the shared horizontal scroll values up to date.
 * HeaderCollection is the public ICollection face: it checks arguments and forwards changes to its
 * nested Impl, which owns the list and all state. Impl.Add and Impl.Remove bump a version counter,
 * attach or detach the header, raise the grid's header, grouping and sort notifications, then
 * renumber levels and recompute horizontal scrolling. A new ScreenWidth also recomputes visible
 * widths and scrolling, and raises WidthChanged when the stored scroll values change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Cysavan.Net.Collections.Generic;
using Cysavan.Net.Exceptions;
using System.Runtime.CompilerServices;

namespace Cysavan.Net.Ui
{
   /// <summary>
   /// Thin wrapper: the public members only validate input or guard indexes, and every stored value
   /// lives in the nested Impl instance.
   /// </summary>
   [DebuggerDisplay("Count = {Count}")]
   public class HeaderCollection : ICollection
   {
      [DebuggerNonUserCode]
      internal HeaderCollection(Grid grid, IScrollManager scrollManager)
      {
         // Only the scroll manager is required; a null grid is accepted, and Impl skips grid
         // notifications, layout and indentation whenever grid is null.
         if (scrollManager == null) throw new ArgumentNullException("scrollManager");

         this.impl = new Impl(this, grid, scrollManager);
      }

      /// <summary>
      /// Holds the list, widths and scroll state; it is internal so other grid types can reach the
      /// Impl members that have no public counterpart.
      /// </summary>
      internal readonly Impl impl;

      /// <summary>
      /// Gets the grid.
      /// </summary>
      /// <value>The grid.</value>
      [System.ComponentModel.Browsable(false)]
      [DebuggerNonUserCode]
      public Grid Grid
      {
         get
         {
            return this.impl.Grid;
         }
      }

      /// <summary>
      /// Gets the header at the specified level.
      /// </summary>
      public Header this[int level]
      {
         get
         {
            // An out-of-range level, negative or at least Count, yields null rather than an
            // exception, so callers must null-check.
            Header header = (level >= 0 && level < this.impl.Headers.Count) ? this.impl.Headers[level] : null;

            return header;
         }
      }

      /// <summary>
      /// Gets the headers count.
      /// </summary>
      /// <value>The headers count.</value>
      [System.ComponentModel.Browsable(false)]
      [DebuggerNonUserCode]
      public int Count
      {
         get
         {
            return this.impl.Headers.Count;
         }
      }

      /// <summary>
      /// Gets or sets the auto generate.
      /// </summary>
      /// <value>The auto generate.</value>
      public bool AutoGenerate
      {
         get
         {
            return impl.AutoGenerate;
         }
         set
         {
            impl.AutoGenerate = value;
         }
      }

      /// <summary>
      /// Returns an enumerator that iterates through the collection.
      /// </summary>
      /// <returns></returns>
      [DebuggerNonUserCode]
      public IEnumerator<Header> GetEnumerator()
      {
         // Enumerates the live list, so adding or removing headers during a foreach goes through
         // List semantics and fails on the next step.
         return this.impl.Headers.GetEnumerator();
      }

      [DebuggerNonUserCode]
      IEnumerator IEnumerable.GetEnumerator()
      {
         return this.GetEnumerator();
      }

      /// <summary>
      /// Clears this instance.
      /// </summary>
      public void Clear()
      {
         this.impl.Clear();
      }

      /// <summary>
      /// Adds the specified header.
      /// </summary>
      /// <param name="header">The header.</param>
      public void Add(Header header)
      {
         // Null is rejected here as well as in Impl.Add; a duplicate reference is reported by
         // Impl.Add through ExceptionManager.
         if (header == null) throw new ArgumentNullException("header");

         this.impl.Add(header);
      }

      /// <summary>
      /// Removes the specified header.
      /// </summary>
      /// <param name="header">The header.</param>
      /// <returns></returns>
      public bool Remove(Header header)
      {
         return this.impl.Remove(header);
      }

      /// <summary>
      /// Removes the header at the specified level.
      /// </summary>
      /// <param name="level">The level.</param>
      /// <returns></returns>
      public bool RemoveAt(int level)
      {
         // Short-circuits, so an invalid level returns false without calling the indexer, and a
         // valid one removes the header at that level.
         return level >= 0 && level < this.Count && Remove(this[level]);

      }

      /// <summary>
      /// Copies to.
      /// </summary>
      /// <param name="array">The array.</param>
      /// <param name="index">The index.</param>
      public void CopyTo(Array array, int index)
      {
         // Copies headers in level order starting at array[index]; SetValue throws if the array is
         // too short or of an incompatible element type.
         for (int i = 0; i < this.Count; i++)
         {
            array.SetValue(this.impl.Headers[i], i + index);
         }
      }

      /// <summary>
      /// Gets the sync root.
      /// </summary>
      /// <value>The sync root.</value>
      [System.ComponentModel.Browsable(false)]
      [DebuggerNonUserCode]
      public object SyncRoot
      {
         get
         {
            // The collection itself is the lock object; IsSynchronized is false because nothing in
            // this class takes a lock.
            return this;
         }
      }

      /// <summary>
      /// Gets a value indicating whether this instance is synchronized.
      /// </summary>
      /// <value>
      /// 	<c>true</c> if this instance is synchronized; otherwise, <c>false</c>.
      /// </value>
      [System.ComponentModel.Browsable(false)]
      [DebuggerNonUserCode]
      public bool IsSynchronized
      {
         get
         {
            return false;
         }
      }

      /// <summary>
      /// Owns the header list and the scroll state; it also sets each header's own collection,
      /// scroll manager, grid, visible width and level.
      /// </summary>
      [DebuggerNonUserCode]
      internal sealed class Impl
      {
         [DebuggerNonUserCode]
         public Impl(HeaderCollection collection, Grid grid, IScrollManager scrollManager)
         {
            this.collection = collection;
            this.grid = grid;
            this.scrollManager = scrollManager;
         }

         private readonly HeaderCollection collection;
         private readonly Grid grid;
         /// <summary>
         /// The list order defines the hierarchy: position 0 is level 0, and
         /// UpdateHierarchicalLevels rewrites every header's level from its position.
         /// </summary>
         private readonly IList<Header> headers = new List<Header>();
         private readonly IScrollManager scrollManager;
         private bool autoGeneration;
         private int screenWidth;
         /// <summary>
         /// Incremented by Add and Remove before the list changes; Version exposes it so other code
         /// can notice changes.
         /// </summary>
         private int version;
         private int maxScrollWidth;
         private int pageWidth;
         private int horzontalScroll;
         private bool autoGenerate;
         /// <summary>
         /// Raised with the outer HeaderCollection as sender, only from UpdateHorizontalScroll and
         /// only when one of the three stored scroll values changed.
         /// </summary>
         public event EventHandler<EventArgs> WidthChanged;

         [DebuggerNonUserCode]
         public Grid Grid
         {
            get { return this.grid; }
         }

         [DebuggerNonUserCode]
         public IList<Header> Headers
         {
            get { return this.headers; }
         }

         [DebuggerNonUserCode]
         public int ScreenWidth
         {
            get
            {
               return this.screenWidth;
            }

            set
            {
               // An unchanged width returns early, so repeated layout passes with the same width
               // do no recalculation.
               if (this.screenWidth != value)
               {
                  this.screenWidth = value;

                  // Visible widths must be refreshed first, because UpdateHorizontalScroll reads
                  // each header's VisibleWidth.
                  UpdateScrollableWidthForHeader();
                  UpdateHorizontalScroll();
               }
            }
         }

         [DebuggerNonUserCode]
         public bool AutoGenerate
         {
            get { return autoGenerate; }
            set { autoGenerate = value; }
         }

         [DebuggerNonUserCode]
         public IScrollManager ScrollManager
         {
            get { return scrollManager; }
         }

         [DebuggerNonUserCode]
         public int Version
         {
            get { return this.version; }
         }

         [DebuggerNonUserCode]
         public int MaxScrollWidth
         {
            get { return maxScrollWidth; }
         }

         [DebuggerNonUserCode]
         public int PageWidth
         {
            get { return pageWidth; }
         }

         [DebuggerNonUserCode]
         public int HorzontalScroll
         {
            get { return horzontalScroll; }
         }

         [DebuggerNonUserCode]
         public bool AutoGeneration
         {
            get
            {
               return this.autoGeneration;
            }
            set
            {
               if (this.autoGeneration != value)
               {
                  this.autoGeneration = value;
               }
            }
         }

         public void Add(Header header)
         {
            if (header == null) throw new ArgumentNullException("header");
            // Duplicates are found by reference, not by Equals, so two distinct but equal headers
            // can both be added.
            foreach (Header addedheader in headers)
            {
               if (ReferenceEquals(addedheader, header))
               {
                  ExceptionManager.Throw(ArgumentExceptionType.HeaderHasAlreadyBeenAdded);
               }
            }

            this.version++;

            headers.Add(header);
            // The header is wired to this collection, scroll manager and grid before the grid is
            // told it was added, so handlers see a fully attached header.
            header.impl.HeaderCollection = this.collection;
            header.impl.ScrollManager = scrollManager;
            header.impl.Grid = grid;
            header.impl.VisibleWidth = screenWidth;
            // A new header always goes last, so its level is Count minus one; a header with 3
            // already present gets level 3.
            header.impl.UpdateLevel(headers.Count - 1);

            // Grouping and sort notifications fire only if the new header already has grouped or
            // sorted columns.
            if (grid != null)
            {
               this.grid.impl.FireHeaderAdded(header);

               if (header.GroupedColumns.Count > 0)
               {
                  this.grid.impl.FireGroupingChanged(header);
               }

               if (header.SortedColumns.Count > 0)
               {
                  this.grid.impl.FireSortChanged();
               }
            }

            // Layout is rebuilt, levels renumbered and scrolling recomputed after notifications,
            // so these steps see the grid's reaction to the new header.
            FireRebuildLayout();
            UpdateHierarchicalLevels();
            UpdateHorizontalScroll();
         }


         [DebuggerNonUserCode]
         public void MoveHeader(Header header, int level)
         {
            // A level outside 0..Count-1 or a header not in the list leaves everything unchanged;
            // otherwise the header is reinserted and all levels renumbered.
            if (level >= 0 && level < headers.Count)
            {
               if (headers.Remove(header))
               {
                  headers.Insert(level, header);
                  UpdateHierarchicalLevels();
               }
            }
         }

         [DebuggerNonUserCode]
         private void UpdateHierarchicalLevels()
         {
            for (int i = 0; i < headers.Count; i++)
            {
               headers[i].impl.UpdateLevel(i);
            }
         }

         public void Clear()
         {
            // Removes from a copy, last to first, because Remove edits the live list and triggers
            // renumbering each time.
            List<Header> copyheaders = new List<Header>(headers);
            for (int i = copyheaders.Count - 1; i >= 0; i--)
            {
               Remove(copyheaders[i]);
            }
         }

         public bool Remove(Header header)
         {
            if (header != null)
            {
               if (headers.Contains(header))
               {
                  this.version++;

                  // The removing notification is raised while the header is still listed and
                  // attached.
                  if (grid != null)
                     this.grid.impl.FireHeaderRemoving(header);

                  headers.Remove(header);

                  // Grouping and sort state are read before the header is detached, and the
                  // matching notifications are raised afterwards only when that state was present.
                  bool fireGrouping = header.GroupedColumns.Count > 0;
                  bool fireSort = header.SortedColumns.Count > 0;

                  // Detaching clears the header's links so it no longer refers to this grid,
                  // collection or scroll manager.
                  header.impl.HeaderCollection = null;
                  header.impl.ScrollManager = null;
                  header.impl.Grid = null;

                  if (grid != null)
                  {
                     if (fireGrouping)
                     {
                        this.grid.impl.FireGroupingChanged(header);
                     }

                     if (fireSort)
                     {
                        this.grid.impl.FireSortChanged();
                     }
                  }

                  // The removed notification comes after the header is detached and after any
                  // grouping or sort notifications.
                  if (grid != null)
                     this.grid.impl.FireHeaderRemoved(header);

                  UpdateHorizontalScroll();
                  UpdateHierarchicalLevels();
                  return true;
               }
            }
            return false;
         }

         [DebuggerNonUserCode]
         internal void FireRebuildLayout()
         {
            // Bounds are updated only for a live grid; a disposed grid is skipped.
            if (this.grid != null && !this.grid.IsDisposed)
            {
               this.grid.impl.GridLayout.UpdateBounds();
            }
         }

         [DebuggerNonUserCode]
         internal void UpdateHorizontalScroll()
         {
            // Without a scroll manager nothing is recalculated and the stored values and
            // WidthChanged stay untouched.
            if (this.scrollManager != null)
            {
               UpdateScrollableWidthForHeader();

               int maxVisibleWidth = 0;
               int maxWidth = 0;
               // This local shadows the field of the same name; the field is later set from
               // maxWidth, while this local becomes the stored horizontal scroll.
               int maxScrollWidth = 0;
               int realPageWidth = 0;
               int realMaxScrollWidth = 0;

               foreach (Header menagedheader in headers)
               {
                  // Values are taken only from a header wider than every earlier one, so a
                  // narrower header later in the list never changes the result.
                  if (maxVisibleWidth < menagedheader.impl.FullColumnWidth)
                  {
                     maxVisibleWidth = menagedheader.impl.FullColumnWidth;

                     realPageWidth = Math.Max(realPageWidth, menagedheader.impl.FullColumnWidth - menagedheader.impl.FixedColumnWidth - menagedheader.impl.VisibleWidth);
                     maxWidth = Math.Max(maxWidth, menagedheader.impl.FullColumnWidth - menagedheader.impl.FixedColumnWidth);
                     // Example: FullColumnWidth 500, FixedColumnWidth 100, VisibleWidth 300 give
                     // realPageWidth 100, maxWidth 400 and realMaxScrollWidth 400-100-100+1 = 201.
                     realMaxScrollWidth = maxWidth - realPageWidth - menagedheader.impl.FixedColumnWidth + 1;
                     // The current position is clamped to maxWidth minus one; with maxWidth 400
                     // and HorizontalPosition 50 this gives 50, and stored values become 400, 201
                     // and 50.
                     int currentMaxScrollWidth = Math.Min(maxWidth - 1, this.scrollManager.HorizontalPosition);
                     maxScrollWidth = Math.Max(maxScrollWidth, currentMaxScrollWidth);
                  }
               }

               if (maxWidth != this.maxScrollWidth || realMaxScrollWidth != this.pageWidth || maxScrollWidth != this.horzontalScroll)
               {
                  this.maxScrollWidth = maxWidth;
                  this.pageWidth = realMaxScrollWidth;
                  this.horzontalScroll = maxScrollWidth;

                  if (WidthChanged != null)
                  {
                     WidthChanged(this.collection, EventArgs.Empty);
                  }
               }
            }
         }

         [DebuggerNonUserCode]
         private void UpdateScrollableWidthForHeader()
         {
            foreach (Header menagedheader in headers)
            {
               // Visible widths change only when a grid exists, because the indent for a level
               // comes from the grid.
               if (grid != null)
               {
                  int indent = PaintHelper.HierarchicalIndent(this.grid, menagedheader.Level);
                  // Each header loses the indent of its level; with a screen width of 800 and an
                  // indent of 20, that header's VisibleWidth becomes 780.
                  menagedheader.impl.VisibleWidth = this.screenWidth - indent;
               }
            }
         }
      }
   }
}
