/*
 * Groups the grid's settings into nested classes that each keep a reference to the owning Grid and
 * either store their own values or forward them to grid.impl. Setters that change column layout
 * call HeaderCollection.impl.UpdateHorizontalScroll and then GridLayout.Update, while setters that
 * only change how things look call Invalidate(false), and most setters do nothing when the value
 * is unchanged. Several classes offer an internal CopySettingsFrom that copies another instance's
 * values through the public setters, so the same side effects fire, and ignores a null source.
 * GridSelection lists impl.Selection as Row objects and fails fast when SelectionVersion changes
 * during enumeration. GridSort.UpdateSort reads the live Shift and Ctrl key state to decide how
 * one column's sort direction changes, and wraps the change in the header's BeginSort/EndSort
 * pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Cysavan.Net.Design;
using Cysavan.Net.Exceptions;
using Cysavan.Net.Internal;
using Cysavan.Net.Threading;
using Application=System.Windows.Forms.Application;
using Timer=System.Windows.Forms.Timer;

namespace Cysavan.Net.Ui
{
    public partial class Grid : Control, ISupportInitialize
    {
        public sealed partial class GridDataConnection
        {
            /// <summary>
            /// Specifies whether you can add items to the datasource
            /// </summary>
            [DefaultValue(true)]
            [Description("Specifies whether you can add items to the datasource")]
            public bool AllowNew
            {
                get { return _allowNew; }
                set
                {
                    // Only a real change re-runs UpdateBindingListAddHandler with the grid's
                    // current DataSource and DataMember, so the binding-list handler follows the
                    // new flag; setting the same value again does nothing.
                    if (_allowNew != value)
                    {
                        _allowNew = value;
                        _grid.impl.UpdateBindingListAddHandler(_grid.DataSource, _grid.DataMember);
                    }
                }
            }

            /// <summary>
            /// Specifies whether you can remove items from the datasource
            /// </summary>
            [DefaultValue(false)]
            [Description("Specifies whether you can remove items from the datasource")]
            public bool AllowRemove
            {
                get { return _allowRemove; }
                // Unlike AllowNew, this flag is only stored and triggers no handler refresh.
                set { _allowRemove = value; }
            }

            /// <summary>
            /// Deprecated. Use Grid.DataSourceRows instead.
            /// </summary>
            [Obsolete("Use Grid.DataSourceRows instead")]
            public Row FindRow(int indexInDataSource)
            {
                // The result is held in a captured local so the same variable can be filled either
                // inside the dispatched delegate or directly, and it is returned after the
                // dispatch call.
                Row row = null;
                // When the dispatcher reports that synchronization is needed, the lookup runs as a
                // task through SyncDispatch instead of on the calling thread.
                if(DispatcherProvider.Dispatcher.SynchronizationRequired)
                    DispatcherProvider.Dispatcher.SyncDispatch(new DelegateTask(delegate
                    {
                        IList<Row> rows = _grid.DataSourceRows;
                        // The bounds check returns null instead of throwing: with 3 rows, index 2
                        // gives rows[2], while index 3 or -1 gives null.
                        row = indexInDataSource >= 0 && indexInDataSource < rows.Count ? rows[indexInDataSource] : null;
                    }));
                else
                {
                    // Same lookup as the dispatched branch, run on the current thread.
                    IList<Row> rows = _grid.DataSourceRows;
                    row = indexInDataSource >= 0 && indexInDataSource < rows.Count ? rows[indexInDataSource] : null;
                }

                return row;
            }
            
        }
        /// <summary>
        /// Read-only view of the grid's selection. Count, the indexer and enumeration all read
        /// impl.Selection live, so results change as the selection changes. Colour, enabling and
        /// sorting are forwarded to impl, while the two lasso settings are stored on this object.
        /// </summary>
        [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=9.0.8.0,Culture=neutral,PublicKeyToken=4427dced42249680")]
        public class GridSelection : IEnumerable<Row>
        {
            private readonly Grid _grid;
            internal GridSelection(Grid grid)
            {
                _grid = grid;
            }

            [Browsable(false)]
            public int Count
            {
                // Read live from impl on every call, so the value can differ between two reads in
                // one loop.
                get { return _grid.impl.Selection.Count; }
            }

            public Row this[int index]
            {
                get
                {
                    // Returns null instead of throwing for an index outside 0..Count-1, and also
                    // when the stored node at that index is null.
                    Internal.Node node = index >= 0 && index < _grid.impl.Selection.Count ? _grid.impl.Selection[index] : null;
                    return node != null ? node.Row : null;
                }
            }

            /// <summary>
            /// Specifies the color of selected rows. Support for alpha-channel: 255-selection is opaque, 0 - transparent
            /// </summary>
            [DefaultValue(typeof(Color), "80,10,36,106")]
            [Description("Specifies the color of selected rows. Support for alpha-channel: 255-selection is opaque, 0 - transparent")]
            public Color Color
            {
                // Stored on impl. The default in the attribute has alpha 80 out of 255, so
                // selected rows are painted semi-transparent over their content.
                get { return _grid.impl.SelectionColor; }
                set { _grid.impl.SelectionColor = value; }
            }

            /// <summary>
            /// Indicates whether the selection is enabled
            /// </summary>
            [DefaultValue(true)]
            [Description("Indicates whether the selection is enabled")]
            public bool Enabled
            {
                get { return _grid.impl.selectionEnabled; }
                set
                {
                    // Disabling also clears the current selection, so no rows stay selected while
                    // selection is off; enabling again does not restore the old selection.
                    _grid.impl.selectionEnabled = value;
                    if (!value)
                        Clear();
                }
            }


            /// <summary>
            /// Indicates whether the multiple selection is enabled
            /// </summary>
            [DefaultValue(true)]
            [Description("Indicates whether the multiple selection is enabled")]
            public bool MultipleEnabled
            {
                get { return _grid.impl.multiSelectionEnabled; }
                set
                {
                    _grid.impl.multiSelectionEnabled = value;
                    // Turning multi-select off clears the whole selection when more than one row
                    // is selected. With 3 selected rows all are cleared, not reduced to one, while
                    // a single selected row is kept.
                    if (!value && Count > 1)
                        Clear();
                }
            }


            /// <summary>
            /// Indicates whether the grid should sort selected rows
            /// </summary>
            [DefaultValue(true)]
            [Description("Indicates whether the grid should sort selected rows")]
            public bool Sorted
            {
                get { return _grid.impl.SortSelection; }
                set { _grid.impl.SortSelection = value; }
            }

            /// <summary>
            /// Lasso settings live on this object, not in impl, so impl does not see them through
            /// this class.
            /// </summary>
            private bool _lassoSelectionEnabled = true;

            /// <summary>
            /// Indicates whether the lasso selection is enabled
            /// </summary>
            [DefaultValue(true)]
            [Description("Indicates whether the lasso selection is enabled")]
            public bool LassoSelectionEnabled
            {
                get { return _lassoSelectionEnabled; }
                set { _lassoSelectionEnabled = value; }
            }

            /// <summary>
            /// Red at alpha 60. The DefaultValue string "60,255,0,0" matches this value, so the
            /// designer does not serialize the colour while it is unchanged.
            /// </summary>
            private Color _lassoSelectionColor = Color.FromArgb(60, Color.Red);
            /// <summary>
            /// Color of the lasso selection
            /// </summary>
            [DefaultValue(typeof(Color), "60,255,0,0")]
            [Description("Color of the lasso selection")]
            public Color LassoSelectionColor
            {
                get { return _lassoSelectionColor; }
                set { _lassoSelectionColor = value; }
            }

            public void Clear()
            {
                // Delegates to impl, which owns the node list used by Count and the indexer.
                _grid.impl.SelectionClear();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public IEnumerator<Row> GetEnumerator()
            {
                // Each call creates a fresh enumerator that records the selection version at that
                // moment.
                return new Enumerator(_grid);
            }

            /// <summary>
            /// Wraps the enumerator of impl.Selection and turns each node into a Row. It is
            /// fail-fast: MoveNext and Reset throw when SelectionVersion has moved on since the
            /// enumerator was created.
            /// </summary>
            private sealed class Enumerator : IEnumerator<Row>
            {
                private readonly IEnumerator<Internal.Node> enumerator;
                private readonly Grid grid;
                private readonly int version;

                public Enumerator(Grid grid)
                {
                    this.grid = grid;
                    // The version is captured once here and compared on every MoveNext and Reset.
                    version = grid.impl.SelectionVersion;
                    var nodes = grid.impl.Selection;
                    // A null selection leaves enumerator null, and MoveNext then returns false, so
                    // enumeration yields an empty sequence instead of failing.
                    enumerator = nodes != null ? nodes.GetEnumerator() : null;
                }

                #region IEnumerator<>
                public void Dispose()
                {
                    if (enumerator != null)
                        enumerator.Dispose();
                }

                object IEnumerator.Current
                {
                    get { return Current; }
                }

                public bool MoveNext()
                {
                    // If SelectionVersion differs from the captured value, for example because the
                    // selection changed inside a foreach over it, ExceptionManager throws a
                    // CollectionChanged error before the enumerator advances.
                    if (version != grid.impl.SelectionVersion)
                        ExceptionManager.Throw(InvalidOperationType.CollectionChanged);

                    // Returns false at the end of the list or when no underlying enumerator
                    // exists.
                    return enumerator != null && enumerator.MoveNext();
                }

                public void Reset()
                {
                    // Reset applies the same version check, so a changed selection cannot be
                    // rewound and read again.
                    if (version != grid.impl.SelectionVersion)
                        ExceptionManager.Throw(InvalidOperationType.CollectionChanged);

                    if (enumerator != null)
                        enumerator.Reset();
                }

                public Row Current
                {
                    get
                    {
                        // Each read of Current builds a new Row from the node and its
                        // PrivateContext.Layout, so two reads give distinct Row objects for the
                        // same node. The result is null when the node or its PrivateContext is
                        // null.
                        var node = enumerator != null ? enumerator.Current : null;
                        var context = node != null ? node.PrivateContext : null;
                        return context != null ? new Row(node, context.Layout) : null;
                    }
                }
                #endregion
            }

            /// <summary>
            /// Copies through the public setters. Color is copied first, then Enabled, so copying
            /// Enabled = false clears this grid's selection, and MultipleEnabled = false can clear
            /// it as well. A null source is ignored.
            /// </summary>
            internal void CopySettingsFrom(GridSelection s)
            {
                if (s != null)
                {
                    Color = s.Color;
                    Enabled = s.Enabled;
                    MultipleEnabled = s.MultipleEnabled;
                    Sorted = s.Sorted;
                    LassoSelectionEnabled = s.LassoSelectionEnabled;
                    LassoSelectionColor = s.LassoSelectionColor;
                } 
            }
        }
        /// <summary>
        /// Wraps one flag stored on grid.impl, so the value lives with the grid and not with this
        /// object.
        /// </summary>
        [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=9.0.8.0,Culture=neutral,PublicKeyToken=4427dced42249680")]
        public sealed class GridThreadsafety
        {
            private readonly Grid _grid;
            internal GridThreadsafety(Grid grid)
            {
                _grid = grid;
            }

            /// <summary>
            /// Specifies whether notifications from INotifyPropertyChanged interface coming from a non-GUI thread are processed asynchronously
            /// </summary>
            [DefaultValue(false)]
            [Description("Specifies whether notifications from INotifyPropertyChanged interface coming from a non-GUI thread are processed asynchronously")]
            public bool AsynchronousUpdates
            {
                get { return _grid.impl.asynchronousUpdates; }
                // Read and written directly on impl without change detection or any follow-up
                // call.
                set { _grid.impl.asynchronousUpdates = value; }
            }

            internal void CopySettingsFrom(GridThreadsafety o)
            {
                if(o != null)
                {
                    // Null source is ignored.
                    AsynchronousUpdates = o.AsynchronousUpdates;
                }
            }
        }
        /// <summary>
        /// Row selector settings. Visibility, width and resizing are stored here. Appearance is a
        /// ProxyAppearance seeded from Preferences.Grid.RowSelector that reports changes through
        /// the grid impl's FireAppearanceRowSelectorChanged.
        /// </summary>
        [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=9.0.8.0,Culture=neutral,PublicKeyToken=4427dced42249680")]
        public sealed class GridRowSelector
        {
            private readonly ProxyAppearance _appearance;
            private readonly Grid _owner;
            private bool _rowSelectorVisible;
            private bool _resizable;
            /// <summary>
            /// Starts at 20 to match DefaultValue(20), so the designer treats 20 as unchanged.
            /// </summary>
            private int _rowSelectorWidth = 20;

            internal GridRowSelector(Grid grid, Impl gridImpl)
            {
                _owner = grid;
                // The proxy is built once with the preference default and the change callback; the
                // readonly field keeps this same instance for the object's lifetime.
                _appearance = new ProxyAppearance(Preferences.Grid.RowSelector, gridImpl.FireAppearanceRowSelectorChanged);
            }

            /// <summary>
            /// Specifies whether the row selector is visible
            /// </summary>
            [DefaultValue(false)]
            [Description("Specifies whether the row selector is visible")]
            public bool Visible
            {
                get { return _rowSelectorVisible; }
                set
                {
                    // Only a real change triggers work: the horizontal scroll range is recomputed
                    // first, then the grid layout is updated.
                    if (_rowSelectorVisible != value)
                    {
                        _rowSelectorVisible = value;
                        _owner.impl.HeaderCollection.impl.UpdateHorizontalScroll();
                        _owner.impl.GridLayout.Update();
                    }
                }
            }

            /// <summary>
            /// Specifies width of the row selector
            /// </summary>
            [DefaultValue(20)]
            [Description("Specifies width of the row selector")]
            public int Width
            {
                get { return _rowSelectorWidth; }
                set
                {
                    if (_rowSelectorWidth != value)
                    {
                        // No range check is made, so any int, including 0 or a negative value, is
                        // stored and passed on to the layout update.
                        _rowSelectorWidth = value;
                        _owner.impl.HeaderCollection.impl.UpdateHorizontalScroll();
                        _owner.impl.GridLayout.Update();
                    }
                }
            }

            /// <summary>
            /// Specifies appearance of the row selector
            /// </summary>
            [Description("Specifies appearance of the row selector")]
            public Appearance Appearance
            {
                get { return _appearance; }
                // Assigning copies the values into the existing proxy through Update instead of
                // replacing it, so the property keeps returning the same ProxyAppearance with its
                // callback.
                set { _appearance.Update(value); }
            }

            /// <summary>
            /// Specifies whether end-users can resize rows in grid
            /// </summary>
            [DefaultValue(false)]
            [Description("Specifies whether end-users can resize rows in grid")]
            public bool Resizable
            {
                get { return _resizable; }
                // Stored only; no layout or repaint is triggered.
                set { _resizable = value; }
            }

            internal bool ShouldSerializeAppearance()
            {
                // Designer serialization hook: the appearance is written out only when it differs
                // from the preference default, as judged by Equals.
                return !Equals(Preferences.Grid.RowSelector, Appearance);
            }

            internal void CopySettingsFrom(GridRowSelector o)
            {
                if (o != null)
                {
                    // Appearance is copied through Update on the proxy. The Visible and Width
                    // setters each update the layout when their value changes, so a copy can cause
                    // up to two layout passes.
                    _appearance.Update(o._appearance);
                    Resizable = o.Resizable;
                    Visible = o.Visible;
                    Width = o.Width;
                }
            }

            public override bool Equals(object obj)
            {
                var selector = obj as GridRowSelector;
                // Equality covers appearance, visibility, width and resizing; the owning grid is
                // not compared, so selectors on different grids with the same settings are equal.
                return selector != null && Equals(selector.Appearance, Appearance) && selector._rowSelectorVisible.Equals(_rowSelectorVisible) && 
                    selector._rowSelectorWidth == _rowSelectorWidth && selector._resizable.Equals(_resizable);
            }

            public override int GetHashCode()
            {

                // Combines the same four values that Equals compares by multiplying by 397 and
                // XOR-ing in the next value, so equal selectors give equal hashes. All four are
                // mutable, so the hash changes after any setter runs.
                int hash = _appearance != null ? _appearance.GetHashCode() : 0;
                hash = hash*397 ^ _rowSelectorVisible.GetHashCode();
                hash = hash*397 ^ _rowSelectorWidth;
                hash = hash*397 ^ _resizable.GetHashCode();
                return hash;
            }
        }
        /// <summary>
        /// Sort options. Enabled and MultipleEnabled are stored here and applied by walking every
        /// header's SortedColumns. The static UpdateSort changes one column's direction from the
        /// current modifier keys.
        /// </summary>
        [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=9.0.8.0,Culture=neutral,PublicKeyToken=4427dced42249680")]
        public class GridSort
        {
            private readonly Grid owner;

            internal GridSort(Grid owner)
            {
                this.owner = owner;
            }

            private bool sortEnabled = true;

            /// <summary>
            /// Specifies whether sorting is enabled
            /// </summary>
            [DefaultValue(true)]
            [Description("Specifies whether sorting is enabled")]
            public bool Enabled
            {
                get { return sortEnabled; }
                set
                {
                    // Turning sorting off clears the sorted columns of every header; turning it
                    // back on restores nothing.
                    sortEnabled = value;
                    if (!value)
                        Clear();

                }
            }

            private bool sortMultipleEnabled = true;

            /// <summary>
            /// Specifies whether sorting by multiple columns is enabled
            /// </summary>
            [DefaultValue(true)]
            [Description("Specifies whether sorting by multiple columns is enabled")]
            public bool MultipleEnabled
            {
                get { return sortMultipleEnabled; }
                set
                {
                    sortMultipleEnabled = value;
                    // When multi-column sort is turned off, each header that sorts by more than
                    // one column keeps only its first sorted column.
                    if (!value)
                    {
                        foreach (Header header in owner.Headers)
                        {
                            if (header.SortedColumns.Count > 1)
                            {
                                // BeginSort and EndSort enclose the clear and the re-apply as one
                                // change for this header.
                                header.impl.BeginSort();
                                Column col = header.SortedColumns[0];
                                // The direction is read before Clear and set again afterwards, so
                                // the first column ends up as the only sorted one with its
                                // original direction. For example, [A asc, B desc] becomes [A
                                // asc].
                                SortDirection direction = col.SortDirection;
                                header.SortedColumns.Clear();
                                col.SortDirection = direction;
                                header.impl.EndSort();
                            }
                        }
                    }
                }
            }
            [Browsable(false)]
            public int AvailableLevels
            {
                // Read from global preferences on each access, not stored per grid.
                get { return Preferences.Grid.SortLevels; }
            }

            public void Clear()
            {
                // Clears the list in each header; the Enabled and MultipleEnabled flags stay as
                // they are.
                foreach (Header header in owner.Headers)
                {
                    header.SortedColumns.Clear();
                }
            }

            /// <summary>
            /// Applies one click on a column's sort. A null column, or a column without a header,
            /// changes nothing. Every other path goes through BeginSort at the start and
            /// invalidation plus EndSort at the end.
            /// </summary>
            internal static void UpdateSort(Column column)
            {
                Header header = column != null ? column.Header : null;
                if (header != null)
                {
                    header.impl.BeginSort();
                    // The column's direction before any change; the branches below decide from it.
                    SortDirection direction = column.SortDirection;
                    // GetKeyState sets its high bit, 0x8000 (32768), while the key is down, so
                    // this tests whether Shift is held right now.
                    bool isShift = (SafeNativeMethods.GetKeyState((int)Keys.ShiftKey) & 32768) != 0;
                    if (isShift)
                    {
                        // With Shift held, the clicked column and every column after it in
                        // SortedColumns are collected first and then set to Undefined in a second
                        // loop, so SortedColumns is not iterated while directions change. With [A,
                        // B, C] and a click on B, B and C become unsorted and A stays. A column
                        // not in the list leaves the list empty, and nothing changes.
                        List<Column> list = new List<Column>();
                        foreach (Column item in header.SortedColumns)
                        {
                            if (list.Count > 0)
                                list.Add(item);
                            else if (item == column)
                                list.Add(item);
                        }

                        foreach (Column item in list)
                        {
                            item.SortDirection = SortDirection.Undefined;
                        }
                    }
                    else
                    {
                        bool isCtrl = (SafeNativeMethods.GetKeyState((int)Keys.ControlKey) & 32768) != 0;
                        if (!isCtrl)
                        {
                            // A plain click on an unsorted column makes it the only sorted column.
                            // It takes the last sorted column's direction, or Ascending if none
                            // are sorted: with [A desc], a click on B gives [B desc].
                            if (direction == SortDirection.Undefined)
                            {
                                SortDirection value = header.SortedColumns.Count == 0
                                            ? SortDirection.Ascending
                                            : header.SortedColumns[header.SortedColumns.Count - 1].SortDirection;

                                header.SortedColumns.Clear();
                                column.SortDirection = value;
                            }
                            else
                            {
                                SortDirection value = column.SortDirection;
                                // A plain click on an already sorted column cycles it only when it
                                // is the sole sorted column: Ascending becomes Descending, and
                                // Descending becomes Undefined. With more sorted columns it keeps
                                // its direction and the others are removed: with [A asc, B desc],
                                // a click on B gives [B desc].
                                if (header.SortedColumns.Count <= 1)
                                {
                                    value = Equals(SortDirection.Ascending, direction) ? SortDirection.Descending : SortDirection.Undefined;
                                }
                                header.SortedColumns.Clear();
                                column.SortDirection = value;
                            }
                        }
                        else
                        {
                            // With Ctrl held, the other sorted columns are kept. Each is
                            // invalidated so it repaints, and the clicked column is added or
                            // toggled.
                            foreach (Column item in header.SortedColumns)
                            {
                                item.Invalidate();
                            }
                            // An unsorted column added with Ctrl takes the last sorted column's
                            // direction, or Descending if none are sorted, unlike the Ascending
                            // default of a plain click. A sorted column flips: Descending becomes
                            // Ascending, and anything else becomes Descending.
                            if (direction == SortDirection.Undefined)
                                column.SortDirection = header.SortedColumns.Count == 0
                                            ? SortDirection.Descending
                                            : header.SortedColumns[header.SortedColumns.Count - 1].SortDirection;
                            else
                                column.SortDirection = Equals(SortDirection.Descending, direction)
                                                           ? SortDirection.Ascending
                                                           : SortDirection.Descending;
                        }
                    }
                    // Every branch ends here: the clicked column repaints, then EndSort closes the
                    // BeginSort opened above.
                    column.Invalidate();
                    header.impl.EndSort();
                }
            }


            internal void CopySettingsFrom(GridSort o)
            {
                if (o != null)
                {
                    // Enabled is copied first, so a false value clears all sorts before
                    // MultipleEnabled is applied. A false MultipleEnabled then trims each header
                    // to one column.
                    Enabled = o.Enabled;
                    MultipleEnabled = o.MultipleEnabled;
                }
            }
        }
        /// <summary>
        /// Highlighting options, all stored on this object. Colour, enabling, fading and duration
        /// repaint the whole grid when they change, while RefreshInterval is pushed into the
        /// interval of impl.invalidateTimer.
        /// </summary>
        [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=9.0.8.0,Culture=neutral,PublicKeyToken=4427dced42249680")]
        public sealed class GridHighlighting
        {
            private readonly Grid _grid;
            #region Fields
            /// <summary>
            /// The default is the system highlight colour at alpha 200. It depends on system
            /// colours and has no DefaultValue attribute, so ShouldSerializeColor decides
            /// serialization instead.
            /// </summary>
            private Color _highlightColor = Color.FromArgb(200, SystemColors.Highlight);
            private bool _highlightingEnabled = true;
            private bool _highlightFading = true;
            /// <summary>
            /// Total highlight duration of 2 seconds, matching DefaultValue "00:00:02".
            /// </summary>
            private TimeSpan _highlightInterval = new TimeSpan(0, 0, 2);
            /// <summary>
            /// A 30 ms repaint interval, matching DefaultValue "00:00:00.03".
            /// </summary>
            private TimeSpan _highlightRefreshInterval = new TimeSpan(0, 0, 0, 0, 30);
            #endregion

            internal GridHighlighting(Grid grid)
            {
                _grid = grid;
            }
            #region Properties
            /// <summary>
            /// Specifies whether highlighting is enabled
            /// </summary>
            [DefaultValue(true)]
            [Description("Specifies whether highlighting is enabled")]
            public bool Enabled
            {
                get { return _highlightingEnabled; }
                set
                {
                    // Invalidate(false) repaints the grid without forcing child controls to
                    // repaint, and runs only on a real change.
                    if (_highlightingEnabled != value)
                    {
                        _highlightingEnabled = value;
                        _grid.Invalidate(false);
                    }
                }
            }

            /// <summary>
            /// Specifies cell highlighting interval (Total duration of highlighting)
            /// </summary>
            [DefaultValue(typeof(TimeSpan), "00:00:02")]
            [Description("Specifies cell highlighting interval (Total duration of highlighting)")]
            public TimeSpan Interval
            {
                get { return _highlightInterval; }
                set
                {
                    // The TimeSpan values are compared by value through object.Equals, so
                    // assigning an equal duration causes no repaint.
                    if (!Equals(_highlightInterval, value))
                    {
                        _highlightInterval = value;
                        _grid.Invalidate(false);
                    }
                }
            }

            /// <summary>
            /// Specifies invalidating interval after which the cell should be repainted
            /// </summary>
            [DefaultValue(typeof(TimeSpan), "00:00:00.03")]
            [Description("Specifies invalidating interval after which the cell should be repainted")]
            public TimeSpan RefreshInterval
            {
                get { return _highlightRefreshInterval; }
                set
                {
                    if (!Equals(_highlightRefreshInterval, value))
                    {
                        _highlightRefreshInterval = value;
                        // The timer receives the whole milliseconds, raised to at least 15. For
                        // example, 30.7 ms becomes 30, and 5 ms or a negative span becomes 15. The
                        // property itself still returns the value as set, such as 5 ms. No repaint
                        // is requested here.
                        int newValue = (int)value.TotalMilliseconds;
                        newValue = Math.Max(15, newValue);
                        _grid.impl.invalidateTimer.Interval = newValue;
                    }
                }
            }

            /// <summary>
            /// Specifies cell highlighting color. Supports the alpha channel.
            /// </summary>
            [Description("Specifies cell highlighting color. Supports the alpha channel.")]
            public Color Color
            {
                get { return _highlightColor; }
                set
                {
                    if (_highlightColor != value)
                    {
                        _highlightColor = value;
                        _grid.Invalidate(false);
                    }
                }
            }

            /// <summary>
            /// Specifies whether fading effect is enabled
            /// </summary>
            [DefaultValue(true)]
            [Description("Specifies whether fading effect is enabled")]
            public bool Fading
            {
                get { return _highlightFading; }
                set
                {
                    if (_highlightFading != value)
                    {
                        _highlightFading = value;
                        _grid.Invalidate(false);
                    }
                }
            }

            #endregion
            /// <summary>
            /// Designer hook found by naming convention. It compares with a newly built default, so
            /// a colour equal to the current system highlight at alpha 200 is not serialized.
            /// </summary>
            private bool ShouldSerializeColor()
            {
                return !Equals(_highlightColor, Color.FromArgb(200, SystemColors.Highlight));
            }

            internal void CopySettingsFrom(GridHighlighting o)
            {
                if (o != null)
                {
                    // RefreshInterval is copied last, and only a different value reaches the
                    // timer.
                    Color = o.Color;
                    Enabled = o.Enabled;
                    Fading = o.Fading;
                    Interval = o.Interval;
                    RefreshInterval = o.RefreshInterval;
                }
            }

            public override bool Equals(object obj)
            {
                var highlight = obj as GridHighlighting;
                // Equality covers all five stored settings; the owning grid is not compared.
                return highlight != null && highlight._highlightColor.Equals(_highlightColor) &&
                       highlight._highlightingEnabled.Equals(_highlightingEnabled) &&
                       highlight._highlightFading.Equals(_highlightFading) &&
                       highlight._highlightInterval.Equals(_highlightInterval) &&
                       highlight._highlightRefreshInterval.Equals(_highlightRefreshInterval);
            }

            public override int GetHashCode()
            {
                // Same 397-multiply-and-XOR combination over the five fields compared in Equals,
                // so the hash changes whenever a setting changes.
                int result = _highlightColor.GetHashCode();
                result = result*397 ^ _highlightingEnabled.GetHashCode();
                result = result*397 ^ _highlightFading.GetHashCode();
                result = result*397 ^ _highlightInterval.GetHashCode();
                result = result*397 ^ _highlightRefreshInterval.GetHashCode();
                return result;
            }
        }
        /// <summary>
        /// Focus options. Colour, mode and painting are stored on grid.impl. A mode change repaints
        /// the focused row and raises impl's internalFocusModeChanged so that internal listeners
        /// can react.
        /// </summary>
        [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=9.0.8.0,Culture=neutral,PublicKeyToken=4427dced42249680")]
        public sealed class GridFocus
        {
            private readonly Grid grid;
            internal GridFocus(Grid grid)
            {
                this.grid = grid;
            }
            #region Properties

            /// <summary>
            /// Specifies focused row or cell color. Supports the alpha-channel: 255-focus is opaque, 0 - transparent
            /// </summary>
            [DefaultValue(typeof(Color), "10,10,36,106")]
            [Description("Specifies focused row or cell color. Supports the alpha-channel: 255-focus is opaque, 0 - transparent")]
            public Color Color
            {
                get { return grid.impl.FocusColor; }
                // Stored on impl without change detection or a repaint call in this setter.
                set { grid.impl.FocusColor = value; }
            }

            /// <summary>
            /// Specifies focus mode
            /// </summary>
            [DefaultValue(FocusMode.Row)]
            [Description("Specifies focus mode")]
            public FocusMode Mode
            {
                get { return grid.impl.FocusMode; }
                set
                {
                    // Compared with the current Mode, so setting the same mode does nothing.
                    if (!Equals(value, Mode))
                    {
                        grid.impl.FocusMode = value;
                        // Only the focused row is invalidated, which is enough to redraw the focus
                        // in its new row or cell form; there may be no focused row.
                        if (grid.FocusedRow != null)
                            grid.FocusedRow.Invalidate();
                        // The delegate field is checked for null before the call, and this
                        // GridFocus is passed as the sender.
                        if (grid.impl.internalFocusModeChanged != null)
                            grid.impl.internalFocusModeChanged(this, EventArgs.Empty);
                    }
                }
            }


            /// <summary>
            /// Specifies whether the grid should paint focused row or cell
            /// </summary>
            [DefaultValue(true)]
            [Description("Specifies whether the grid should paint focused row or cell")]
            public bool PaintFocus
            {
                get { return grid.impl.PaintFocus; }
                set { grid.impl.PaintFocus = value; }
            }
            #endregion

            public void Clear()
            {
                // Removes focus by assigning null to the grid's FocusedRow.
                grid.FocusedRow = null;
            }

            internal void CopySettingsFrom(GridFocus o)
            {
                if (o != null)
                {
                    // Mode is copied through its setter, so a different mode repaints the focused
                    // row and raises the internal event.
                    Color = o.Color;
                    Mode = o.Mode;
                    PaintFocus = o.PaintFocus;
                }
            }
        }
        /// <summary>
        /// Plain settings bag for drag and drop. It holds no grid reference, and no setter has side
        /// effects, so values take effect only where other code reads them.
        /// </summary>
        [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=9.0.8.0,Culture=neutral,PublicKeyToken=4427dced42249680")]
        public class GridDragAndDrop
        {
            #region Fields

            private bool _enabled;
            private bool _expandTargetRowAfterDropping = true;
            private bool _linkWithHierarchy = true;
            private bool _ensureVisibleDroppingRow = true;
            /// <summary>
            /// Both effect masks default to the combination of the Copy, Link and Move flags,
            /// matching their DefaultValue attributes.
            /// </summary>
            private DragDropEffects _allowedDropEffects = DragDropEffects.Copy | DragDropEffects.Link | DragDropEffects.Move;
            private DragDropEffects _allowedDragEffects = DragDropEffects.Copy | DragDropEffects.Link | DragDropEffects.Move;
            /// <summary>
            /// The default drop mode matches DefaultValue(GridDropMode.FlatAndAsChild).
            /// </summary>
            private GridDropMode _dropMode = GridDropMode.FlatAndAsChild;
            #endregion

            internal GridDragAndDrop() { }


            /// <summary>
            /// Indicates whether the user can drag the content from the grid
            /// </summary>
            [DefaultValue(false)]
            [Description("Indicates whether the user can drag the content from the grid")]
            public bool Enabled
            {
                get { return _enabled; }
                set { _enabled = value; }
            }

            /// <summary>
            /// Indicates whether the target row should be expanded when the content is added as child to this row
            /// </summary>
            [DefaultValue(true)]
            [Description("Indicates whether the target row should be expanded when the content is added as child to this row")]
            public bool ExpandTargetRowAfterDropping
            {
                get { return _expandTargetRowAfterDropping; }
                set { _expandTargetRowAfterDropping = value; }
            }

            /// <summary>
            /// Indicates whether the content should be linked with the whole hierarchy
            /// </summary>
            [DefaultValue(true)]
            [Description("Indicates whether the content should be linked with the whole hierarchy")]
            public bool LinkWithHierarchy
            {
                get { return _linkWithHierarchy; }
                set { _linkWithHierarchy = value; }
            }

            /// <summary>
            /// Indicates that after the drag &amp; drop operation the target row should remain in the visible area of the grid
            /// </summary>
            [DefaultValue(true)]
            [Description("Indicates that after the drag & drop operation the target row should remain in the visible area of the grid")]
            public bool EnsureVisibleDroppingRow
            {
                get { return _ensureVisibleDroppingRow; }
                set { _ensureVisibleDroppingRow = value; }
            }

            /// <summary>
            /// DragDrop effects permitted by the source grid
            /// </summary>
            [DefaultValue(DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link)]
            [Description("DragDrop effects permitted by the source grid")]
            public DragDropEffects AllowedDragEffects
            {
                get { return _allowedDragEffects; }
                set { _allowedDragEffects = value; }
            }

            /// <summary>
            /// DragDrop effects permitted by the target grid
            /// </summary>
            [DefaultValue(DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link)]
            [Description("DragDrop effects permitted by the target grid")]
            public DragDropEffects AllowedDropEffects
            {
                get { return _allowedDropEffects; }
                set { _allowedDropEffects = value; }
            }

            /// <summary>
            /// Indicates how the content should be added to the grid during drag and drop operation
            /// </summary>
            [DefaultValue(GridDropMode.FlatAndAsChild)]
            [Description("Indicates how the content should be added to the grid during drag and drop operation")]
            public GridDropMode DropMode
            {
                get { return _dropMode; }
                set { _dropMode = value; }
            }

            internal void CopySettingsFrom(GridDragAndDrop o)
            {
                if (o != null)
                {
                    // Straight field copy through setters that have no side effects; a null source
                    // is ignored.
                    Enabled = o.Enabled;
                    ExpandTargetRowAfterDropping = o.ExpandTargetRowAfterDropping;
                    LinkWithHierarchy = o.LinkWithHierarchy;
                    EnsureVisibleDroppingRow = o.EnsureVisibleDroppingRow;
                    AllowedDragEffects = o.AllowedDragEffects;
                    AllowedDropEffects = o.AllowedDropEffects;
                    DropMode = o.DropMode;
                }
            }

            public override bool Equals(object obj)
            {
                var d = obj as GridDragAndDrop;
                // Equality compares all seven settings, using object.Equals for the enum values.
                return d != null && d._enabled.Equals(_enabled) && d._expandTargetRowAfterDropping.Equals(_expandTargetRowAfterDropping) &&
                    d._linkWithHierarchy.Equals(_linkWithHierarchy) && d._ensureVisibleDroppingRow.Equals(_ensureVisibleDroppingRow) &&
                    Equals(d._allowedDropEffects, _allowedDropEffects) && Equals(d._allowedDragEffects, _allowedDragEffects) && Equals(d._dropMode, _dropMode);

            }

            public override int GetHashCode()
            {
                // Combines the seven fields compared in Equals by multiplying by 397 and XOR-ing
                // in the next value.
                int hash = _enabled.GetHashCode();
                hash = hash*397 ^ _expandTargetRowAfterDropping.GetHashCode();
                hash = hash*397 ^ _linkWithHierarchy.GetHashCode();
                hash = hash*397 ^ _ensureVisibleDroppingRow.GetHashCode();
                hash = hash*397 ^ _allowedDropEffects.GetHashCode();
                hash = hash*397 ^ _allowedDragEffects.GetHashCode();
                hash = hash*397 ^ _dropMode.GetHashCode();
                return hash;
            }

        }
        /// <summary>
        /// Tree options. ButtonBehaviour affects layout and updates the scroll range and layout,
        /// while the width, line visibility and line colour only repaint. ExpandAll and CollapseAll
        /// act on the root of impl.ScrollableContext.
        /// </summary>
        [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=9.0.8.0,Culture=neutral,PublicKeyToken=4427dced42249680")]
        public sealed class GridHierarchy
        {
            private readonly Grid _owner;
            private ExpansionButtonBehaviour _expansionButtonBehaviour;
            private bool _enableHierarchicalLines = true;
            private bool _enableHierarchicalFields = true;

            /// <summary>
            /// Default width of 11 pixels, matching DefaultValue(11).
            /// </summary>
            private int _expansionButtonWidth = 11;

            private Color _hierarchicalLinesColor = Color.Black;

            internal GridHierarchy(Grid owner)
            {
                _owner = owner;
            }

            /// <summary>
            /// Expansion button behavior
            /// </summary>
            [DefaultValue(ExpansionButtonBehaviour.HideWhenNoChildren)]
            [Description("Expansion button behavior")]
            public ExpansionButtonBehaviour ButtonBehaviour
            {
                get { return _expansionButtonBehaviour; }
                set
                {
                    // A behaviour change can alter the space rows need, so the horizontal scroll
                    // range is recomputed before the layout update.
                    if (_expansionButtonBehaviour != value)
                    {
                        _expansionButtonBehaviour = value;
                        _owner.impl.HeaderCollection.impl.UpdateHorizontalScroll();
                        _owner.impl.GridLayout.Update();
                    }
                }
            }

            /// <summary>
            /// Width of the expansion button
            /// </summary>
            [DefaultValue(11)]
            [Description("Width of the expansion button")]
            public int ButtonWidth
            {
                get { return _expansionButtonWidth; }
                set
                {
                    // Unlike ButtonBehaviour, a width change only repaints and makes no layout
                    // update.
                    if (_expansionButtonWidth != value)
                    {
                        _expansionButtonWidth = value;
                        _owner.Invalidate(false);
                    }
                }
            }

            /// <summary>
            /// Specifies whether the hierarchical lines between expansion buttons are visible
            /// </summary>
            [DefaultValue(true)]
            [Description("Specifies whether the hierarchical lines between expansion buttons are visible")]
            public bool EnableHierarchicalLines
            {
                get { return _enableHierarchicalLines; }
                set
                {
                    if (_enableHierarchicalLines != value)
                    {
                        _enableHierarchicalLines = value;
                        _owner.Invalidate(false);
                    }
                }
            }
            /// <summary>
            /// Color of the hierarchical lines
            /// </summary>
            [DefaultValue(typeof(Color), "Black")]
            [Description("Color of the hierarchical lines")]
            public Color HierarchicalLinesColor
            {
                get { return _hierarchicalLinesColor; }
                set
                {
                    if (!Equals(_hierarchicalLinesColor, value))
                    {
                        _hierarchicalLinesColor = value;
                        // When hierarchical lines are hidden, a colour change is stored without
                        // repainting, since nothing on screen uses it.
                        if (EnableHierarchicalLines)
                            _owner.Invalidate(false);
                    }
                }
            }

            /// <summary>
            /// Specifies whether the grid should build a hierarchy if the business object has properties with the HierarchicalField attribute
            /// </summary>
            [DefaultValue(true)]
            [Description("Specifies whether the grid should build a hierarchy if the business object has properties with the HierarchicalField attribute")]
            public bool EnableHierarchicalFields
            {
                get { return _enableHierarchicalFields; }
                // Stored only; this setter makes no change to a hierarchy that is already built.
                set { _enableHierarchicalFields = value; }
            }

            public void ExpandAll()
            {
                // Expands the whole tree, starting from the root of the scrollable context.
                _owner.impl.ScrollableContext.Root.ExpandAll();
            }

            public void CollapseAll()
            {
                // Collapses the whole tree, starting from the same root.
                _owner.impl.ScrollableContext.Root.CollapseAll();
            }

            internal void CopySettingsFrom(GridHierarchy o)
            {
                if(o != null)
                {
                    // EnableHierarchicalLines is copied before HierarchicalLinesColor, so the
                    // colour setter's repaint check uses the copied visibility flag.
                    ButtonBehaviour = o.ButtonBehaviour;
                    ButtonWidth = o.ButtonWidth;
                    EnableHierarchicalFields = o.EnableHierarchicalFields;
                    EnableHierarchicalLines = o.EnableHierarchicalLines;
                    HierarchicalLinesColor = o.HierarchicalLinesColor;
                }
            }
        }
        [Description("Specifies appearance of the grid. This appearance can be redefined for headers, columns, rows or in cells")]
        [TypeConverter(typeof(ExpandableObjectConverter))]

        public sealed partial class GridAppearance
        {
            /// <summary>
            /// The group-row appearance, image and text settings are separate proxy objects; being
            /// readonly, these references are not reassigned after construction.
            /// </summary>
            private readonly ProxyAppearance _groupRowAppearance;
            private readonly ProxyImageSettings _groupRowImageSettings;
            private readonly ProxyTextSettings _groupRowTextSettings;

            private readonly ProxyAppearance _evenAppearance;
            private readonly ProxyAppearance _oddAppearance;
            private readonly ProxyAppearance _groupPanelAppearance;
            private readonly ProxyAppearance _columnPanelAppearance;

            private bool _verticalLines;
            private bool _horizontalLines;
            private bool _verticalFullSizeLines;

            private readonly Impl _gridImpl;
        }
    }
}
