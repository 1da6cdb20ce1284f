/*
 * Holds the private state of the grid control and the menu shown over its headers. A static
 * constructor registers a native window class once per module. The instance constructor then
 * builds the scroll manager, headers, the fixed and scrollable contexts, the layout, the
 * selection, the focus and the print document, in that order. The Fire methods route internal
 * changes to the grid's event raisers. Some of them first bring the contexts and layout up to date
 * so that handlers see a consistent state. The context menu strip rebuilds its items from the
 * header and the column under the mouse each time it is configured.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Cysavan.Net.Data;
using Cysavan.Net.Editors;
using Cysavan.Net.EditInPlace;
using Cysavan.Net.Formula;
using Cysavan.Net.Internal;
using Cysavan.Net.Internal.EditInPlace;
using Cysavan.Net.Internal.Licensing;
using Cysavan.Net.Resources;
using Cysavan.Net.Theming;
using Cysavan.Net.Threading;

namespace Cysavan.Net.Ui
{
    public partial class Grid : Control, ISupportInitialize
    {
        #region Helper nested classes

        internal sealed partial class Impl : IDisposable
        {
            #region Constant fields

            internal const int separatorWidth = 4;
            internal const int columnFilterIconWidth = 12;
            internal const int ExpandAndScrollTimerInterval = 50;
            /// <summary>
            /// The constructor also uses this value as the partial-text timer interval, and a
            /// Windows Forms timer counts its interval in milliseconds, so this is one second.
            /// </summary>
            internal const int ExpandMinInterval = 1000;
            internal const int ScrollMinInterval = 100;
            internal const int ScrollDistance = 70;

            #endregion
            #region Construction & Destruction

            internal GridSelection _gridSelection;
            /// <summary>
            /// Incremented by SortSelection when the cached sorted selection is dropped, and
            /// exposed through SelectionVersion so readers can tell that an earlier snapshot is
            /// stale.
            /// </summary>
            int _selectionVersion;
            /// <summary>
            /// Cached sorted view of the selection. SortSelection sets it to null when sorting of
            /// the selection is switched back on.
            /// </summary>
            List<Node> _sortedSelection;
            internal GridNavigarion _gridNavigarion;
            internal Cell _editingCell;
            internal GridEditInPlace editInPlace;
            internal WindowsFormsEditorService editorService;
            internal GridSort gridSort;
            internal GridDataObjects _gridDataObjects;
            GridPrintSettings _printSettings;
            readonly PrintDocument _printDocument;
            int _printingRow;
            int _pagesNumber;
            int _totalPagesCount;
            /// <summary>
            /// A single read-only empty list built once in the static constructor, so every
            /// instance can hand out the same object instead of allocating a new one.
            /// </summary>
            static readonly IList<Row> _emptyCollection;
            BindingListAddHandler _bindingListAddHandler;
            BindingListAddHandler _currentAddHandler;
            string _dataMember;
            object _dataSource;
            bool _forceRebuildContent;
            bool _initializing;
            Node.BindingListHandler[] _listHandlers;
            GridDataConnection _dataConnection;
            CurrencyManager _currencyManager;
            bool _currentChanging;
            FocusMode focusMode;
            internal GridFocus gridFocus;
            internal EventHandler<FocusedRowEventArgs> internalFocusedRowChanged;
            internal EventHandler<EventArgs> internalFocusModeChanged;
            internal GridRowSelector gridRowSelector;
            internal GridHierarchy gridHierarchy;
            internal readonly Font _poweredByCysavanFont;
            internal System.Windows.Forms.Timer _poweredByCysavanTimer;
            internal IDispatcher _dispatcher;
            internal bool _parentFormChecked;
            internal bool _designModeChecked;
            internal Rectangle[] _internalClipBounds;
            SafeNativeMethods.RegionData _rgnData;
            readonly GridMouseManager _gridMouseManager;
            readonly PrivateContext _fixedContext;
            readonly Cysavan.Net.Internal.GridLayout _gridLayout;
            readonly PrivateContext _scrollableContext;
            readonly Grid _grid;
            readonly HeaderCollection _headerCollection;
            readonly Cysavan.Net.Internal.ScrollManager _scrollManager;
            IFilter _filter;
            ICustomSort _customSort;
            Color? _backColor;
            Node _hotInspectedNode;
            Form _parentForm;
            bool _handleDestroyed;
            internal static readonly ConvertibleValueEditor DefaultStringEditor;
            /// <summary>
            /// Marked volatile so that reads and writes from different threads are not cached or
            /// reordered by the runtime.
            /// </summary>
            internal volatile bool asynchronousUpdates;
            internal GridTooltips _tooltips;
            internal GridHitTests _hitTests;
            GridDragAndDrop _dragAndDrop;
            /// <summary>
            /// These drag fields are static, so one value is shared by every grid in the
            /// application domain. This lets a drop target see which grid started the drag and
            /// which rows it carries.
            /// </summary>
            internal static Grid DragSource;
            internal static IEnumerable<Row> DragContent;
            internal static DragDropEffects DragAllowedEffects;
            static ImageIndicator FlatIndicator;
            internal System.Windows.Forms.Timer ExpandAndScrollTimer;
            DateTime? _lastExpandAndScrollTime;
            /// <summary>
            /// Also static, and so shared across all grid instances.
            /// </summary>
            internal static Grid LastTargedGrid;
            internal GridAppearance gridAppearance;
            internal GridHighlighting gridHighlighting;

            readonly Dictionary<Node, Node> _fullSelection = new Dictionary<Node, Node>();
            readonly Dictionary<Node, Node> _visibleSelection = new Dictionary<Node, Node>();

            internal bool _multiSelectionEnabled = true;
            internal bool _selectionEnabled = true;
            bool _sortSelection = true;
            internal bool internalEditEnabled = true;
            readonly Dictionary<Column, Header.Impl.XVector> _printingBounds = new Dictionary<Column, Header.Impl.XVector>();
            readonly IDictionary<Header, IList<Column>> _printedColumns = new Dictionary<Header, IList<Column>>();
            bool _canCurrentChange = true;
            bool paintFocus = true;
            /// <summary>
            /// Set nine seconds after construction time in UTC.
            /// </summary>
            internal DateTime _poweredByCysavanTimeStamp = DateTime.UtcNow + TimeSpan.FromSeconds(9d);


            /// <summary>
            /// Runs once per application domain before the first instance is created. It registers
            /// the native window class only if the module has not already registered one under the
            /// same name.
            /// </summary>
            static Impl()
            {
                _emptyCollection = new ReadOnlyCollection<Row>(new List<Row>());

                DefaultStringEditor = new ConvertibleValueEditor();

                // GetClassInfoEx must be given cbSize set to the structure's marshalled size
                // before the call, or the query fails.
                IntPtr hInstance = Marshal.GetHINSTANCE(typeof(Grid).Module);
                var wndClass = new NativeUnsafeMethods.WindowClassEx();
                wndClass.cbSize = Marshal.SizeOf(typeof(NativeUnsafeMethods.WindowClassEx));
                // A true result means the class already exists for this module instance, so
                // registering it again is skipped.
                if (!NativeUnsafeMethods.GetClassInfoEx(hInstance, resources.GridClassName, ref wndClass))
                {
                    wndClass.style = 11;
                    // The native window procedure is a managed delegate stored in a static field,
                    // so it lives as long as the application domain.
                    wndClass.lpfnWndProc = CustomWndProc;
                    wndClass.cbClsExtra = 0;
                    wndClass.cbWndExtra = 0;
                    wndClass.hInstance = hInstance;
                    wndClass.hIcon = IntPtr.Zero;
                    wndClass.hCursor = Cursors.Arrow.Handle;
                    wndClass.lpszMenuName = null;
                    wndClass.lpszClassName = resources.GridClassName;

                    NativeUnsafeMethods.RegisterClassEx(ref wndClass);
                }
            }

            /// <summary>
            /// Shared renderer instance rather than a per-grid object.
            /// </summary>
            IRender _render = GDIPlusRender.Instance;
            readonly PropertyAppearance _cellAppearance = new PropertyAppearance();
            readonly PropertyAppearance _cellAppearanceInRows = new PropertyAppearance();
            Color _focusColor = Preferences.Grid.FocusColor;
            Color _selectionColor = Preferences.Grid.SelectionColor;
            readonly PropertyCells _cells = new PropertyCells();
            readonly PropertyRows _rows = new PropertyRows();
            NavigationMode _navigationMode = NavigationMode.Default;
            MouseWheelBehaviour _mouseWheelBehaviour = Cysavan.Net.Ui.MouseWheelBehaviour.Scroll;
            readonly PropertyContainer<object> _rowTags = new PropertyContainer<object>();
            /// <summary>
            /// Its interval is set in the constructor and its Tick handler is attached there. It is
            /// not started here.
            /// </summary>
            internal readonly System.Windows.Forms.Timer _cellPartialTextTimer = new System.Windows.Forms.Timer();
            int _scrollCoefficient = 1;
            Point _lastExpandAndScrollTimerPosition = Point.Empty;
            internal System.Windows.Forms.Timer invalidateCleanTimer = new System.Windows.Forms.Timer();
            internal System.Windows.Forms.Timer invalidateTimer = new System.Windows.Forms.Timer();
            readonly Dictionary<long, HighlightInfo> highlightContainer = new Dictionary<long, HighlightInfo>();
            readonly Dictionary<long, Cell> highlightVisibleCells = new Dictionary<long, Cell>();

            /// <summary>
            /// Construction order matters: the scroll manager must exist before the header
            /// collection, both contexts need the headers and the dispatcher, and the grid layout
            /// needs both contexts plus the scrollable layout.
            /// </summary>
            public Impl(Grid grid, IDispatcher dispatcher)
            {
                _grid = grid;

                // Reads EditorProvider.SystemEditors on a thread-pool thread and discards the
                // value. Only whatever the getter does as a side effect matters, and the
                // constructor does not wait for it to finish.
                ThreadPool.QueueUserWorkItem(delegate
                                                 {
                                                     var systemEditors = EditorProvider.SystemEditors;
                                                 });

                gridAppearance = new GridAppearance(this);
                _scrollManager = new Cysavan.Net.Internal.ScrollManager(grid);
                _headerCollection = new HeaderCollection(grid, _scrollManager);
                _headerCollection.impl.WidthChanged += OnHeaderWidthChanged;

                // A caller-supplied dispatcher wins. Otherwise the global dispatcher is used as
                // is, unless it reports that synchronization is required, in which case a new
                // GuiDispatcher is created instead.
                if (null != dispatcher)
                {
                    _dispatcher = dispatcher;
                }
                else
                {
                    _dispatcher = DispatcherProvider.Dispatcher.SynchronizationRequired ? (IDispatcher)new GuiDispatcher() : DispatcherProvider.Dispatcher;
                }

                _fixedContext = new PrivateContext(grid, _headerCollection, _dispatcher);
                // The fixed context is initialized with no layout. Only the scrollable context
                // gets a ScrollableLayout.
                _fixedContext.Initialize(null);

                _scrollableContext = new PrivateContext(grid, _headerCollection, _dispatcher);
                // The scrollable layout is built on the scrollable context before that context is
                // initialized, because Initialize receives it as an argument.
                ScrollableLayout scrollableLayout = new ScrollableLayout(_scrollableContext, _scrollManager, _dispatcher);
                _scrollableContext.Initialize(scrollableLayout);

                _gridLayout = new Cysavan.Net.Internal.GridLayout(_headerCollection, _fixedContext, _scrollableContext, scrollableLayout, grid);
                _gridMouseManager = new GridMouseManager(grid);

                // A horizontal scroll repaints the whole control without forcing child controls to
                // repaint.
                _scrollManager.HorizontalScrollChanged += delegate
                                                              {
                                                                  grid.Invalidate(false);
                                                              };
                scrollableLayout.Invalidated += delegate(object sender, InvalidateEventArgs e)
                                                    {
                                                        // The layout may raise Invalidated after the control
                                                        // has been disposed, and invalidating a disposed
                                                        // control would fail, so that case is ignored.
                                                        if (!grid.IsDisposed)
                                                        {
                                                            grid.Invalidate(e.InvalidRect, false);
                                                        }
                                                    };

                invalidateTimer.Tick += OnInvalidateTimerTick;
                invalidateCleanTimer.Tick += OnInvalidateCleanTimerTick;

                _gridSelection = new GridSelection(grid);
                gridFocus = new GridFocus(grid);

                _cellPartialTextTimer.Tick += OnCellPartialTextTimerTick;
                // Partial cell text waits ExpandMinInterval, which is 1000 ms, between timer
                // ticks.
                _cellPartialTextTimer.Interval = ExpandMinInterval;

                _printDocument = new PrintDocument();
                _printDocument.BeginPrint += OnBeginPrint;
                _printDocument.PrintPage += OnPrintPage;
                _printDocument.EndPrint += OnEndPrint;

                // The font and timer exist only for a TrialLicense. With any other license, or
                // none, both fields stay null, so their users must test for null.
                if (null != grid._license && grid._license is TrialLicense)
                {
                    _poweredByCysavanFont = new Font("", 8f);
                    _poweredByCysavanTimer = new System.Windows.Forms.Timer();
                }
            }
            #endregion
            #region Properties

            bool _isRightToLeft;
            public bool IsRightToLeft { get { return _isRightToLeft; } }

            /// <summary>
            /// Recomputes the right-to-left flag from the grid's RightToLeft property. It touches
            /// the window style and the layout only when the flag actually changes. Reading
            /// _grid.Handle creates the native window if it does not exist yet.
            /// </summary>
            public void UpdateRightToLeft()
            {
                bool isRightToLeft = false;
                // Only RightToLeft.Yes counts. Both No and Inherit are treated as left-to-right
                // here.
                if (object.Equals(_grid.RightToLeft, RightToLeft.Yes))
                {
                    isRightToLeft = true;
                }

                if (isRightToLeft != _isRightToLeft)
                {

                    _isRightToLeft = isRightToLeft;

                    int windowExStyle = SafeNativeMethods.GetWindowLong(_grid.Handle, SafeNativeMethods.GWL_EXSTYLE);
                    int newWindowExStyle = windowExStyle;
                    if (_isRightToLeft)
                    {
                        newWindowExStyle |= SafeNativeMethods.WS_EX_RTLREADING | SafeNativeMethods.WS_EX_RIGHT | SafeNativeMethods.WS_EX_LEFTSCROLLBAR;
                    }
                    else
                    {
                        // x & (x ^ f) clears the bits of f and keeps the others. For example, with
                        // x = 1010 and f = 0010, x ^ f = 1000 and x & 1000 = 1000. If the bit was
                        // already clear, the result is also unchanged.
                        newWindowExStyle &= newWindowExStyle ^ SafeNativeMethods.WS_EX_RTLREADING;
                        newWindowExStyle &= newWindowExStyle ^ SafeNativeMethods.WS_EX_RIGHT;
                        newWindowExStyle &= newWindowExStyle ^ SafeNativeMethods.WS_EX_LEFTSCROLLBAR;

                    }
                    // SetWindowLong is called only when the style differs, which avoids a native
                    // call when the window already has the wanted bits.
                    if (newWindowExStyle != windowExStyle)
                    {
                        SafeNativeMethods.SetWindowLong(_grid.Handle, SafeNativeMethods.GWL_EXSTYLE, newWindowExStyle);
                    }
                    // The layout is rebuilt whenever the flag flips, even if the window style
                    // needed no change.
                    _gridLayout.Update();
                }
            }
            #endregion
            #region Fire impl

            internal void FireRowAppearanceChanged(Row row) { _grid.OnRowAppearanceChanged(row); }
            internal void FireRowHeightChanged(Row row) { _grid.OnRowHeightChanged(row); }
            internal void FireRowVisibilityChanged(Row row) { _grid.OnRowVisibilityChanged(row); }
            /// <summary>
            /// Returns the grid's answer, so a handler can veto the expand or collapse.
            /// </summary>
            internal bool FireRowExpansionChanging(Row row, bool newValue)
            { return _grid.OnRowExpansionChanging(row, newValue); }
            internal void FireRowExpansionChanged(Row row) { _grid.OnRowExpansionChanged(row); }
            internal void FireSelectionChanged(Row row) { _grid.OnSelectionChanged(row); }
            public bool FireSelectionChanging(Row row, bool selected)
            { return _grid.OnSelectionChanging(row, selected); }
            internal void FireRowAdded(Row row) { _grid.OnRowAdded(row); }
            /// <summary>
            /// The data object and insertion type are passed by reference, so handlers of the
            /// adding event can replace them before the row is created.
            /// </summary>
            internal void FireRowAdding(Row parentRow, ref object dataObject, ref InsertionType insertionType)
            { _grid.OnRowAdding(parentRow, ref dataObject, ref insertionType); }
            internal void FireRowRemoving(Row row) { _grid.OnRowRemoving(row); }
            internal void FireRowRemoved(Row row) { _grid.OnRowRemoved(row); }
            internal void FireRowMoved(Row row) { _grid.OnRowMoved(row); }
            internal void FireInvalidated(Rectangle rectangle)
            {
                _grid.OnInvalidated(new InvalidateEventArgs(rectangle));
            }
            internal void FireRowUpdated(Row row, IDataField field)
            { _grid.OnRowUpdated(row, field); }


            internal void FireCellClicking(Cell cell)
            {
                _grid.OnCellClicking(cell);
            }

            internal void FireCellClicked(Cell cell)
            {
                _grid.OnCellClicked(cell);
            }

            internal void FireCellEnter(Cell cell)
            {
                _grid.OnCellEnter(cell);
            }

            internal void FireCellLeave(Cell cell)
            {
                _grid.OnCellLeave(cell);
            }

            internal void FireCellAppearanceChanged(Cell cell)
            {
                _grid.OnCellAppearanceChanged(cell);
            }

            internal void FireCellImageChanged(Cell cell)
            {
                _grid.OnCellImageChanged(cell);
            }

            internal void FireCellFormatChanged(Cell cell)
            {
                _grid.OnCellFormatChanged(cell);
            }

            internal void FireCellBeginEdit(Cell cell, StartEditReason reason, UITypeEditor editor, Point location)
            {
                _grid.OnCellBeginEdit(cell, reason, editor, location);
            }

            internal void FireCellEndEdit(Cell cell, StopEditReason reason, UITypeEditor editor)
            {
                _grid.OnCellEndEdit(cell, reason, editor);
            }

            /// <summary>
            /// The grid may substitute another editor and may change editable through the
            /// reference, and the caller receives both.
            /// </summary>
            internal UITypeEditor FireCellEditor(Cell cell, UITypeEditor editor, ref bool editable)
            {
                editor = _grid.OnCellEditor(cell, editor, ref editable);

                return editor;
            }


            internal void FireHeaderAdded(Header header) { _grid.OnHeaderAdded(header); }
            internal void FireHeaderRemoving(Header header) { _grid.OnHeaderRemoving(header); }
            internal void FireHeaderRemoved(Header header) { _grid.OnHeaderRemoved(header); }
            internal void FireHeaderVisibilityChanged(Header header) { _grid.OnHeaderVisibilityChanged(header); }
            /// <summary>
            /// The layout rebuild is requested before the public event is raised, so handlers see
            /// geometry that reflects the new height.
            /// </summary>
            internal void FireHeaderHeightChanged(Header header)
            {
                _headerCollection.impl.FireRebuildLayout();
                _grid.OnHeaderHeightChanged(header);
            }


            /// <summary>
            /// Regroups the scrollable rows in a fixed order. It refreshes group data, clears focus
            /// and rows, rebuilds the tree, shows it and repaints. Only after that does it update
            /// the collected snapshot nodes and raise the public event.
            /// </summary>
            internal void FireGroupingChanged(Header header)
            {
                _scrollableContext.UpdateGroupsCollection();
                _scrollableContext.Root.UpdateGroupSnapshotsRecurcively();

                // Focus is reset to -1, meaning no focused row, because the row indices it
                // referred to are about to be discarded.
                _scrollableContext.FocusedRow = -1;
                // AttachingRow stays true only while rows are rebuilt. It is switched off before
                // the children are shown.
                _scrollableContext.AttachingRow = true;
                _scrollableContext.Rows.Clear();

                List<Node> snapshots = new List<Node>();

                IDictionary<Node, Node> relations = new Dictionary<Node, Node>();

                // Fills snapshots with nodes to refresh and relations with node pairs. The
                // relations map is not read again in this method.
                _scrollableContext.Root.UpdateGroupRecurcively(snapshots, relations);
                _scrollableContext.AttachingRow = false;
                _scrollableContext.Root.ShowChildren();
                _grid.Invalidate(false);

                // Snapshots are updated only after the rebuilt tree has been shown, so each update
                // runs against the new grouping.
                foreach (Node snapshot in snapshots)
                {
                    snapshot.Update(null, false);
                }


                _grid.OnGroupingChanged(header);

            }

            internal void FireColumnAdded(Column column) { _grid.OnColumnAdded(column); }
            internal void FireColumnRemoving(Column column) { _grid.OnColumnRemoving(column); }
            internal void FireColumnRemoved(Column column) { _grid.OnColumnRemoved(column); }
            internal void FireColumnAppearanceChanged(Column column) { _grid.OnColumnAppearanceChanged(column); }
            internal void FireColumnWidthChanged(Column column) { _grid.OnColumnWidthChanged(column); }
            internal void FireColumnVisibilityChanged(Column column) { _grid.OnColumnVisibilityChanged(column); }
            internal void FireColumnMoving(Column column) { _grid.OnColumnMoving(column); }
            internal void FireColumnMoved(Column column) { _grid.OnColumnMoved(column); }
            internal void FireFocusedColumnChanged(Column prevFocusedColumn, Column newFocusedColumn)
            { _grid.OnFocusedColumnChanged(prevFocusedColumn, newFocusedColumn); }

            /// <summary>
            /// Both contexts and the layout re-sort before the public event, so SortChanged
            /// handlers already see the rows in their new order.
            /// </summary>
            internal void FireSortChanged()
            {
                _scrollableContext.SortChanged();
                _fixedContext.SortChanged();
                _gridLayout.SortChanged();
                _grid.OnSortChanged();
            }

            internal void FireMeasureCellWidth(MeasureCellWidthEventArgs e)
            {
                _grid.OnMeasureCellWidth(e);
            }
            /// <summary>
            /// Each lasso call builds fresh event arguments and returns Handled. A true result
            /// tells the caller that a handler has taken over this step.
            /// </summary>
            internal bool FireLassoSelectionBegin(Rectangle lassoBounds)
            {
                LassoSelectionEventArgs args = new LassoSelectionEventArgs(lassoBounds);
                _grid.OnLassoSelectionBegin(args);

                return args.Handled;
            }

            internal bool FireLassoSelection(Rectangle lassoBounds)
            {
                LassoSelectionEventArgs args = new LassoSelectionEventArgs(lassoBounds);
                _grid.OnLassoSelection(args);

                return args.Handled;
            }

            internal bool FireLassoSelectionEnd(Rectangle lassoBounds)
            {
                LassoSelectionEventArgs args = new LassoSelectionEventArgs(lassoBounds);
                _grid.OnLassoSelectionEnd(args);

                return args.Handled;
            }

            /// <summary>
            /// Handlers may replace NewEditableCell, and the method returns whatever is left there.
            /// The proposed cell comes back unchanged if no handler touches it.
            /// </summary>
            internal Cell FireNextEditableCell(Cell editingCell, Cell newEditableCell)
            {
                GridEditableCellEventArgs args = new GridEditableCellEventArgs(_grid, editingCell, newEditableCell);

                _grid.OnNextEditableCell(args);

                return args.NewEditableCell;
            }

            internal Cell FirePrevEditableCell(Cell editingCell, Cell newEditableCell)
            {
                GridEditableCellEventArgs args = new GridEditableCellEventArgs(_grid, editingCell, newEditableCell);

                _grid.OnPrevEditableCell(args);

                return args.NewEditableCell;
            }
            internal void FireFilterUpdating()
            {
                _grid.OnFilterUpdating();
            }
            internal void FireFilterUpdated()
            {
                _grid.OnFilterUpdated();
            }

            #endregion
            /// <summary>
            /// Keeps at most one subscription to the static DefaultThemeChanged event. It
            /// unsubscribes when leaving a default theme and subscribes when entering one. The
            /// reference check stops reassigning the same instance from subscribing twice.
            /// </summary>
            public Theme Theme
            {
                get { return _theme; }
                set
                {
                    if (!ReferenceEquals(_theme, value))
                    {
                        if (_theme is Theme.DefaultTheme)
                        {
                            // A static event holds a reference to this handler and so to this
                            // object, so the old subscription must be removed before the field is
                            // overwritten.
                            Theme.DefaultThemeChanged -= OnDefaultThemeChanged;
                        }

                        _theme = value;

                        if (_theme is Theme.DefaultTheme)
                        {
                            Theme.DefaultThemeChanged += OnDefaultThemeChanged;
                        }

                        // Repaints only when a live native window exists. Before the handle is
                        // created, the new theme is simply picked up at the first paint.
                        if (_grid.IsHandleCreated && !_grid.IsDisposed)
                        {
                            _grid.Invalidate();
                        }
                    }
                }
            }

            void OnDefaultThemeChanged(object sender, EventArgs e)
            {
                if (!_grid.IsDisposed && _grid.IsHandleCreated)
                {
                    _grid.Invalidate();
                }
            }

            Theme _theme;

            #region Internal properties
            internal int SelectionVersion { get { return _selectionVersion; } }
            /// <summary>
            /// Turning sorting back on from off drops the cached sorted list and bumps the version.
            /// Turning it off leaves the cache as it is.
            /// </summary>
            internal bool SortSelection
            {
                get { return _sortSelection; }
                set
                {
                    if (_sortSelection != value)
                    {
                        if (!_sortSelection)
                        {
                            _sortedSelection = null; _selectionVersion++;
                        }
                        _sortSelection = value;
                    }
                }
            }
                #endregion
        }
        sealed partial class HeaderContextMenuStrip : ContextMenuStrip
        {
            public HeaderContextMenuStrip(IContainer container)
                : base(container)
            {
            }
            /// <summary>
            /// _clickedItem holds the clicked item only while base.OnItemClicked runs. The finally
            /// block resets it even when a handler throws, so a later close is not mistaken for a
            /// column click.
            /// </summary>
            protected override void OnItemClicked(ToolStripItemClickedEventArgs e)
            {
                try
                {
                    _clickedItem = e.ClickedItem;
                    base.OnItemClicked(e);
                }
                finally { _clickedItem = null; }
            }
            /// <summary>
            /// When the close comes from a click on a column item, the close is cancelled and the
            /// menu stays open. It also takes the grid's RightToLeft value when the column is
            /// attached to a header that belongs to a grid.
            /// </summary>
            protected override void OnClosing(ToolStripDropDownClosingEventArgs e)
            {
                if (ToolStripDropDownCloseReason.ItemClicked.Equals(e.CloseReason) && _clickedItem is ToolStripGridColumn)
                {
                    e.Cancel = true;
                    Column column = ((ToolStripGridColumn)_clickedItem).Column;
                    // Either a column with no header or a header with no grid yields null, and in
                    // that case the direction is left as it was.
                    Grid grid = (null == column || null == column.Header) ? null : column.Header.Grid;
                    if (null != grid)
                    {
                        this.RightToLeft = grid.RightToLeft;
                    }
                }
            }

            /// <summary>
            /// Menu item that applies a fixed sort direction to a single column when clicked. Its
            /// text and image depend on the direction.
            /// </summary>
            sealed class ToolStripColumnSort : ToolStripMenuItem
            {
                public ToolStripColumnSort(Column column, SortDirection direction)
                    : base(column.Name)
                {
                    _column = column;
                    _direction = direction;
                    switch (direction)
                    {
                        case SortDirection.Ascending:
                            this.Text = string.Format("  {0}", column.Name);
                            this.Image = Resources.sort_ascending;
                            break;
                        case SortDirection.Descending:
                            this.Text = string.Format(" {0}", column.Name);
                            this.Image = Resources.sort_descending;
                            break;
                        case SortDirection.Undefined:
                            this.Text = string.Format("   {0}", column.Name);
                            break;
                    }
                }
                readonly Column _column;
                readonly SortDirection _direction;
                /// <summary>
                /// For Ascending or Descending, all sorted columns of the header are cleared first,
                /// so this column becomes the only sort key. For example, sorting by A and then
                /// choosing B Descending leaves only B. Undefined keeps the other sorted columns
                /// and only removes this column's direction.
                /// </summary>
                protected override void OnClick(EventArgs e)
                {
                    base.OnClick(e);
                    if (!SortDirection.Undefined.Equals(_direction))
                    {
                        _column.Header.SortedColumns.Clear();
                    }
                    _column.SortDirection = _direction;
                }

            }
            /// <summary>
            /// Rebuilds the whole menu on every call. It adds a header configurator, grouping
            /// controls if enabled, sort items for the column under the point, a remove-sort item,
            /// and finally one toggle per configurable column.
            /// </summary>
            public void Configure(Header header, Point location)
            {
                
                {
                    int columnTestValue;
                    // The hit test may return null when no column is under the point. Every
                    // column-specific item below checks for that.
                    Column column = header.Grid.HitTests.ColumnTest(header, location, out columnTestValue);
                    this.Items.Clear();

                    this.Items.Add(new ToolStripGridHeaderConfigurator(header));
                    this.Items.Add(new ToolStripSeparator());

                    if (header.GroupingEnabled)
                    {
                        this.Items.Add(new ToolStripGridGroupBoxPanel(header));
                        // The grouping toggle appears only for a column that is both groupable and
                        // configurable. Its text depends on whether the column is currently
                        // grouped.
                        if (null != column && column.Groupable && column.Configurable)
                        {
                            string text =(column.Grouped) ? string.Format("             {0}", column.Name) : string.Format("        {0}", column.Name);
                            this.Items.Add(new ToolStripMenuItem(text, null,  delegate(object sender, EventArgs e)
                                                                                  {
                                                                                      // Grouping and visibility move together: a grouped
                                                                                      // column is hidden from the grid and an ungrouped
                                                                                      // one is shown again.
                                                                                      if (!column.Grouped)
                                                                                      {
                                                                                          column.Grouped = true;
                                                                                          column.Visible = false;
                                                                                      }
                                                                                      else
                                                                                      {
                                                                                          column.Grouped = false;
                                                                                          column.Visible = true;
                                                                                      }
                                                                                  }));
                        }
                        this.Items.Add(new ToolStripSeparator());
                    }
                    bool hasContent = false;
                    if (header.Grid.Sort.Enabled && null != column && column.Sortable && column.Configurable)
                    {
                        // An unsorted column offers both directions, and a sorted one offers only
                        // the opposite direction. A value outside these three adds no item, but
                        // hasContent is still set.
                        switch (column.SortDirection)
                        {
                            case SortDirection.Undefined:
                                this.Items.Add(new ToolStripColumnSort(column, SortDirection.Ascending));
                                this.Items.Add(new ToolStripColumnSort(column, SortDirection.Descending));
                                break;
                            case SortDirection.Ascending:
                                this.Items.Add(new ToolStripColumnSort(column, SortDirection.Descending));
                                break;
                            case SortDirection.Descending:
                                this.Items.Add(new ToolStripColumnSort(column, SortDirection.Ascending));
                                break;
                            default:
                                break;
                        }
                        hasContent = true;
                    }
                    // The remove-sort item is added only if at least one sorted column is both
                    // configurable and sortable. The loop stops at the first such column.
                    if (header.Grid.Sort.Enabled && header.SortedColumns.Count > 0)
                    {
                        bool hasConfigurable = false;
                        foreach (Column item in header.SortedColumns)
                        {
                            if (item.Configurable && item.Sortable)
                            {
                                hasConfigurable = true;
                                break;
                            }
                        }
                        if (hasConfigurable)
                        {
                            hasContent = true;
                            this.Items.Add(new ToolStripGridRemoveSort(header));
                        }
                    }
                    // The trailing separator is added only when some sort item was added, which
                    // avoids two separators in a row before the column list.
                    if (hasContent)
                    {
                        this.Items.Add(new ToolStripSeparator());
                    }
                }
                {
                    List<ToolStripGridColumn> localColumnCollection = new List<ToolStripGridColumn>();
                    // Only configurable columns get a toggle item. They are added in
                    // header.Columns order with a single AddRange, and nothing is added when none
                    // qualify.
                    foreach (Column column in header.Columns)
                    {
                        if (column.Configurable)
                        {
                            localColumnCollection.Add(new ToolStripGridColumn(column));
                        }
                    }
                    if (localColumnCollection.Count > 0)
                    {
                        this.Items.AddRange(localColumnCollection.ToArray());
                    }
                }
            }

        }
        #endregion Helper nested classes
    }
}
