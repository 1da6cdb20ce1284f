using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace Cysavan.Net.Ui
{
    public partial class Grid
    {
        public sealed partial class GridTooltips : IDisposable
        {
            public void ShowTooltip (Cell cell, string message, TimeSpan duration)
            {
                Rectangle bounds = cell != null ? cell.VisibleBounds : Rectangle.Empty;
                if (_tooltipEnabled && cell != null && bounds.Width > 0 && bounds.Height > 0 && !string.IsNullOrEmpty (message))
                {
                    if (!object.Equals (_cell, cell))
                    {
                        if (_cell != null)
                        {
                            _cell.Invalidate ();
                        }
                        bool rightToLeft = _grid._impl.IsRightToLeft;
                        duration = duration < TimeSpan.FromSeconds (1d) ? TimeSpan.FromSeconds (1d) : duration;
                        _toolTip.AutoPopDelay = (int)duration.TotalMilliseconds;
                        _toolTip[_grid].Enabled = false;
                        _toolTip[_grid].Enabled = true;
                        _toolTip[_grid].Text = message;
                        Point location = new Point (bounds.Right + bounds.Width / 2, bounds.Top + bounds.Height / 2);
                        ContentAlignment orientation = Orientation;
                        if (rightToLeft)
                        {
                            orientation = PaintHelper.RtlTranslateContent (orientation);
                        }
                        switch (orientation)
                        {
                            case ContentAlignment.TopLeft:
                            case ContentAlignment.TopCenter:
                            case ContentAlignment.TopRight:
                                location.Y = bounds.Top;
                                break;
                            case ContentAlignment.MiddleLeft:
                            case ContentAlignment.MiddleCenter:
                            case ContentAlignment.MiddleRight:
                                location.Y = bounds.Top + bounds.Height / 2;
                                break;
                            case ContentAlignment.BottomLeft:
                            case ContentAlignment.BottomCenter:
                            case ContentAlignment.BottomRight:
                                location.Y = bounds.Bottom;
                                break;
                        }
                        switch (orientation)
                        {
                            case ContentAlignment.TopLeft:
                            case ContentAlignment.MiddleLeft:
                            case ContentAlignment.BottomLeft:
                                location.X = bounds.X;
                                break;
                            case ContentAlignment.TopCenter:
                            case ContentAlignment.MiddleCenter:
                            case ContentAlignment.BottomCenter:
                                location.X = bounds.X + bounds.Width / 2;
                                break;
                            case ContentAlignment.TopRight:
                            case ContentAlignment.MiddleRight:
                            case ContentAlignment.BottomRight:
                                location.X = bounds.Right;
                                break;
                        }
                        _toolTip[_grid].Location = location;
                        _cell = cell;
                        _cell.Invalidate ();
                    }
                }
                else if (_cell != null)
                {
                    _cell.Invalidate ();
                    _cell = null;
                    _toolTip[_grid].Enabled = false;
                }
            }

            public void HideTooltip ()
            {
                if (_cell != null)
                {
                    _cell.Invalidate ();
                    _cell = null;
                    _toolTip[_grid].Enabled = false;
                    if (_tooltipTimer != null)
                    {
                        _tooltipTimer.Stop ();
                    }
                }
            }

            internal bool IsTooltipVisible ()
            {
                return _cell != null && _toolTip.IsVisible;
            }

            [Description ("Image that is displayed when a cell contains a tooltip message")]
            public Image CellMessageImage
            {
                get { return _cellMessageImage; }
                set
                {
                    if (_cellMessageImage != value)
                    {
                        _cellMessageImage = value;
                        _grid.Invalidate (false);
                    }
                }
            }

            [DefaultValue (ContentAlignment.MiddleRight)]
            [Description ("Cell image alignment")]
            public ContentAlignment CellMessageImageAlignment
            {
                get { return _cellMessageImageAlignment; }
                set
                {
                    if (_cellMessageImageAlignment != value)
                    {
                        _cellMessageImageAlignment = value;
                        _grid.Invalidate (false);
                    }
                }
            }

            [DefaultValue (true)]
            [Description ("Specifies whether tooltip messages are enabled")]
            public bool CellMessageImageEnabled
            {
                get { return _cellMessageImageEnabled; }
                set
                {
                    if (_cellMessageImageEnabled != value)
                    {
                        _cellMessageImageEnabled = value;
                        _grid.Invalidate (false);
                    }
                }
            }

            public void ClearCellMessages ()
            {
                if (!_cellMessages.IsEmpty)
                {
                    _cellMessages.Clear ();
                    _grid.Invalidate (false);
                }
            }

            public void Dispose ()
            {
                ClearCellMessages ();
                _toolTip.Popup -= OnTooltipPopup;
                _toolTip.Hide -= OnTooltipHide;
                if (_tooltipTimer != null)
                {
                    _tooltipTimer.Dispose ();
                    _tooltipTimer = null;
                }
                HideTooltip ();
            }

            internal bool ShouldSerializeTooltipColor ()
            {
                return !object.Equals (TooltipColor, SystemColors.Info);
            }

            internal bool ShouldSerializeCellMessageImage ()
            {
                return !object.Equals (_cellMessageImage, _defaultCellTooltipImage);
            }

            internal void CopySettingsFrom (GridTooltips tooltips)
            {
                if (tooltips != null)
                {
                    _cellFrameColor = tooltips.CellFrameColor;
                    _cellFrameEnabled = tooltips._cellFrameEnabled;
                    _cellMessageImage = tooltips._cellMessageImage;
                    _cellMessageImageAlignment = tooltips._cellMessageImageAlignment;
                    _cellMessageImageEnabled = tooltips._cellMessageImageEnabled;
                    IsBalloon = tooltips.IsBalloon;
                    Orientation = tooltips.Orientation;
                    TooltipColor = tooltips.TooltipColor;
                    _tooltipDuration = tooltips._tooltipDuration;
                    _tooltipEnabled = tooltips._tooltipEnabled;
                }
            }

            public override bool Equals (object obj)
            {
                GridTooltips other = obj as GridTooltips;
                return other != null &&
                       other._cellFrameColor.Equals (_cellFrameColor) &&
                       other._cellFrameEnabled.Equals (_cellFrameEnabled) &&
                       object.Equals (other._cellMessageImage, _cellMessageImage) &&
                       object.Equals (other._cellMessageImageAlignment, _cellMessageImageAlignment) &&
                       other._cellMessageImageEnabled.Equals (_cellMessageImageEnabled) &&
                       other._tooltipDuration.Equals (_tooltipDuration) &&
                       other._tooltipEnabled.Equals (_tooltipEnabled);
            }

            public override int GetHashCode ()
            {
                int hash = _cellFrameColor.GetHashCode ();
                hash = hash * 397 ^ _cellFrameEnabled.GetHashCode ();
                hash = hash * 397 ^ (_cellMessageImage != null ? _cellMessageImage.GetHashCode () : 0);
                hash = hash * 397 ^ _cellMessageImageAlignment.GetHashCode ();
                hash = hash * 397 ^ _cellMessageImageEnabled.GetHashCode ();
                hash = hash * 397 ^ _tooltipDuration.GetHashCode ();
                hash = hash * 397 ^ _tooltipEnabled.GetHashCode ();
                return hash;
            }
        }

        private sealed class HeaderContextMenuStrip : ContextMenuStrip
        {
            private ToolStripItem _clickedItem;

            public HeaderContextMenuStrip (IContainer container) : base (container)
            {
            }

            public void Configure (Header header, Point location)
            {
                int columnIndex;
                Column column = header.Grid.HitTests.ColumnTest (header, location, out columnIndex);
                Items.Clear ();
                Items.Add (new ToolStripGridHeaderConfigurator (header));
                Items.Add (new ToolStripSeparator ());
                if (header.GroupingEnabled)
                {
                    Items.Add (new ToolStripGridGroupBoxPanel (header));
                    if (column != null && column.Groupable && column.Configurable)
                    {
                        string text = !column.Grouped
                            ? string.Format (BabelEncrypt.DecryptString ("", 60119), column.Name)
                            : string.Format (BabelEncrypt.DecryptString ("", 58502), column.Name);
                        Items.Add (new ToolStripMenuItem (text, null, (sender, e) =>
                        {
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
                    Items.Add (new ToolStripSeparator ());
                }

                bool sortItemsAdded = false;
                if (header.Grid.Sort.Enabled && column != null && column.Sortable && column.Configurable)
                {
                    switch (column.SortDirection)
                    {
                        case SortDirection.Undefined:
                            Items.Add (new ToolStripColumnSort (column, SortDirection.Ascending));
                            Items.Add (new ToolStripColumnSort (column, SortDirection.Descending));
                            break;
                        case SortDirection.Ascending:
                            Items.Add (new ToolStripColumnSort (column, SortDirection.Descending));
                            break;
                        case SortDirection.Descending:
                            Items.Add (new ToolStripColumnSort (column, SortDirection.Ascending));
                            break;
                    }
                    sortItemsAdded = true;
                }
                if (header.Grid.Sort.Enabled && header.SortedColumns.Count > 0)
                {
                    bool canRemoveSort = false;
                    foreach (Column sortedColumn in header.SortedColumns)
                    {
                        if (sortedColumn.Configurable && sortedColumn.Sortable)
                        {
                            canRemoveSort = true;
                            break;
                        }
                    }
                    if (canRemoveSort)
                    {
                        sortItemsAdded = true;
                        Items.Add (new ToolStripGridRemoveSort (header));
                    }
                }
                if (sortItemsAdded)
                {
                    Items.Add (new ToolStripSeparator ());
                }

                List<ToolStripGridColumn> columnItems = new List<ToolStripGridColumn> ();
                foreach (Column headerColumn in header.Columns)
                {
                    if (headerColumn.Configurable)
                    {
                        columnItems.Add (new ToolStripGridColumn (headerColumn));
                    }
                }
                if (columnItems.Count > 0)
                {
                    Items.AddRange (columnItems.ToArray ());
                }
            }

            protected override void OnItemClicked (ToolStripItemClickedEventArgs e)
            {
                try
                {
                    _clickedItem = e.ClickedItem;
                    base.OnItemClicked (e);
                }
                finally
                {
                    _clickedItem = null;
                }
            }

            protected override void OnClosing (ToolStripDropDownClosingEventArgs e)
            {
                ToolStripGridColumn columnItem = _clickedItem as ToolStripGridColumn;
                if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked && columnItem != null)
                {
                    e.Cancel = true;
                    Column column = columnItem.Column;
                    Grid grid = column != null && column.Header != null ? column.Header.Grid : null;
                    if (grid != null)
                    {
                        RightToLeft = grid.RightToLeft;
                    }
                }
            }

            private sealed class ToolStripColumnSort : ToolStripMenuItem
            {
                private readonly Column _column;
                private readonly SortDirection _direction;

                public ToolStripColumnSort (Column column, SortDirection direction) : base (column.Name)
                {
                    _column = column;
                    _direction = direction;
                    switch (direction)
                    {
                        case SortDirection.Ascending:
                            Text = string.Format (BabelEncrypt.DecryptString ("", 59144), column.Name);
                            Image = Resources.sort_ascending;
                            break;
                        case SortDirection.Descending:
                            Text = string.Format (BabelEncrypt.DecryptString ("", 59417), column.Name);
                            Image = Resources.sort_descending;
                            break;
                        case SortDirection.Undefined:
                            Text = string.Format (BabelEncrypt.DecryptString ("", 63374), column.Name);
                            break;
                    }
                }

                protected override void OnClick (EventArgs e)
                {
                    base.OnClick (e);
                    if (_direction != SortDirection.Undefined)
                    {
                        _column.Header.SortedColumns.Clear ();
                    }
                    _column.SortDirection = _direction;
                }
            }
        }

        internal sealed partial class Impl : IDisposable
        {
            internal const int ExpandAndScrollTimerInterval = 50;
            internal const int ExpandMinInterval = 1000;
            internal const int ScrollMinInterval = 100;
            internal const int ScrollDistance = 70;
            internal const int separatorWidth = 4;
            internal const int columnFilterIconWidth = 12;

            private FocusMode focusMode;
            internal GridFocus gridFocus;
            internal EventHandler<FocusedRowEventArgs> internalFocusedRowChanged;
            internal EventHandler<EventArgs> internalFocusModeChanged;
            internal GridHighlighting gridHighlighting;
            private GridDragAndDrop _dragAndDrop;
            internal static Grid DragSource;
            internal static IEnumerable<Row> DragContent;
            internal static DragDropEffects DragAllowedEffects;
            private static ImageIndicator FlatIndicator;
            internal System.Windows.Forms.Timer ExpandAndScrollTimer;
            private DateTime? _lastExpandAndScrollTime;
            internal static Grid LastTargedGrid;
            private bool _isRightToLeft;
            internal GridHierarchy gridHierarchy;
            internal GridHitTests _hitTests;
            internal Cell _editingCell;
            internal GridEditInPlace editInPlace;
            internal Cysavan.Net.Internal.EditInPlace.WindowsFormsEditorService editorService;
            internal GridAppearance gridAppearance;
            private GridPrintSettings _printSettings;
            private readonly System.Drawing.Printing.PrintDocument _printDocument;
            private int _printingRow;
            private int _pagesNumber;
            private int _totalPagesCount;
            internal GridDataObjects _gridDataObjects;
            private Cysavan.Net.Theming.Theme _theme;
            private static readonly IList<Row> _emptyCollection;
            private BindingListAddHandler _bindingListAddHandler;
            private BindingListAddHandler _currentAddHandler;
            private string _dataMember;
            private object _dataSource;
            private bool _forceRebuildContent;
            private bool _initializing;
            private Cysavan.Net.Internal.Node.BindingListHandler[] _listHandlers;
            private GridDataConnection _dataConnection;
            private CurrencyManager _currencyManager;
            private bool _currentChanging;
            internal readonly Font _poweredByCysavanFont;
            internal System.Windows.Forms.Timer _poweredByCysavanTimer;
            internal Cysavan.Net.Threading.IDispatcher _dispatcher;
            internal bool _parentFormChecked;
            internal bool _designModeChecked;
            internal Rectangle[] _internalClipBounds;
            private Cysavan.Net.Internal.SafeNativeMethods.RgnData _rgnData;
            private readonly GridMouseManager _gridMouseManager;
            private readonly Cysavan.Net.Internal.PrivateContext _fixedContext;
            private readonly Cysavan.Net.Internal.GridLayout _gridLayout;
            private readonly Cysavan.Net.Internal.PrivateContext _scrollableContext;
            private readonly Grid _grid;
            private readonly HeaderCollection _headerCollection;
            private readonly Cysavan.Net.Internal.ScrollManager _scrollManager;
            private IFilter _filter;
            private ICustomSort _customSort;
            private Color? _backColor;
            private Cysavan.Net.Internal.Node _hotInspectedNode;
            private Form _parentForm;
            private bool _handleDestroyed;
            internal static readonly Cysavan.Net.Editors.ConvertibleValueEditor DefaultStringEditor;
            internal GridRowSelector gridRowSelector;
            internal GridNavigarion _gridNavigarion;
            internal volatile bool asynchronousUpdates;
            internal GridSelection _gridSelection;
            private int _selectionVersion;
            private List<Cysavan.Net.Internal.Node> _sortedSelection;
            internal GridTooltips _tooltips;
            internal GridSort gridSort;

            private bool paintFocus = true;
            internal System.Windows.Forms.Timer invalidateCleanTimer = new System.Windows.Forms.Timer ();
            internal System.Windows.Forms.Timer invalidateTimer = new System.Windows.Forms.Timer ();
            private readonly Dictionary<long, HighlightInfo> highlightContainer = new Dictionary<long, HighlightInfo> ();
            private readonly Dictionary<long, Cell> highlightVisibleCells = new Dictionary<long, Cell> ();
            private int _scrollCoefficient = 1;
            private Point _lastExpandAndScrollTimerPosition = Point.Empty;
            internal bool internalEditEnabled = true;
            private readonly Dictionary<Column, Header.Impl.XVector> _printingBounds = new Dictionary<Column, Header.Impl.XVector> ();
            private readonly IDictionary<Header, IList<Column>> _printedColumns = new Dictionary<Header, IList<Column>> ();
            private bool _canCurrentChange = true;
            internal DateTime _poweredByCysavanTimeStamp = DateTime.UtcNow + TimeSpan.FromSeconds (9d);
            private IRender _render = GDIPlusRender.Instance;
            private readonly Cysavan.Net.Internal.PropertyAppearance _cellAppearance = new Cysavan.Net.Internal.PropertyAppearance ();
            private readonly Cysavan.Net.Internal.PropertyAppearance _cellAppearanceInRows = new Cysavan.Net.Internal.PropertyAppearance ();
            private Color _focusColor = Preferences.Grid.FocusColor;
            private Color _selectionColor = Preferences.Grid.SelectionColor;
            private readonly Cysavan.Net.Internal.PropertyCells _cells = new Cysavan.Net.Internal.PropertyCells ();
            private readonly Cysavan.Net.Internal.PropertyRows _rows = new Cysavan.Net.Internal.PropertyRows ();
            private NavigationMode _navigationMode = NavigationMode.Default;
            private Cysavan.Net.Ui.MouseWheelBehaviour _mouseWheelBehaviour = Cysavan.Net.Ui.MouseWheelBehaviour.Scroll;
            private readonly Cysavan.Net.Internal.PropertyContainer<object> _rowTags = new Cysavan.Net.Internal.PropertyContainer<object> ();
            internal readonly System.Windows.Forms.Timer _cellPartialTextTimer = new System.Windows.Forms.Timer ();
            private readonly Dictionary<Cysavan.Net.Internal.Node, Cysavan.Net.Internal.Node> _fullSelection = new Dictionary<Cysavan.Net.Internal.Node, Cysavan.Net.Internal.Node> ();
            private readonly Dictionary<Cysavan.Net.Internal.Node, Cysavan.Net.Internal.Node> _visibleSelection = new Dictionary<Cysavan.Net.Internal.Node, Cysavan.Net.Internal.Node> ();
            internal bool _multiSelectionEnabled = true;
            internal bool _selectionEnabled = true;
            private bool _sortSelection = true;
            // Kept for the life of the process: the registered window class calls it.
            private static readonly Cysavan.Net.Internal.NativeUnsafeMethods.WndProcDelegate _customWndProc = CustomWndProc;

            static Impl ()
            {
                _emptyCollection = new ReadOnlyCollection<Row> (new List<Row> ());
                DefaultStringEditor = new Cysavan.Net.Editors.ConvertibleValueEditor ();
                IntPtr instance = Marshal.GetHINSTANCE (typeof (Grid).Module);
                Cysavan.Net.Internal.NativeUnsafeMethods.WndClassEx windowClass = new Cysavan.Net.Internal.NativeUnsafeMethods.WndClassEx ();
                windowClass.cbSize = Marshal.SizeOf (typeof (Cysavan.Net.Internal.NativeUnsafeMethods.WndClassEx));
                if (!Cysavan.Net.Internal.NativeUnsafeMethods.GetClassInfoEx (instance, BabelEncrypt.DecryptString ("", 60216), ref windowClass))
                {
                    windowClass.style = 11;
                    windowClass.lpfnWndProc = _customWndProc;
                    windowClass.cbClsExtra = 0;
                    windowClass.cbWndExtra = 0;
                    windowClass.hInstance = instance;
                    windowClass.hIcon = IntPtr.Zero;
                    windowClass.hCursor = Cursors.Arrow.Handle;
                    windowClass.lpszMenuName = null;
                    windowClass.lpszClassName = BabelEncrypt.DecryptString ("", 60216);
                    Cysavan.Net.Internal.NativeUnsafeMethods.RegisterClassEx (ref windowClass);
                }
            }

            public Impl (Grid grid, Cysavan.Net.Threading.IDispatcher dispatcher)
            {
                _grid = grid;
                ThreadPool.QueueUserWorkItem (state =>
                {
                    object systemEditors = Cysavan.Net.Editors.EditorProvider.SystemEditors;
                });
                gridAppearance = new GridAppearance (this);
                _scrollManager = new Cysavan.Net.Internal.ScrollManager (grid);
                _headerCollection = new HeaderCollection (grid, _scrollManager);
                _headerCollection.impl.WidthChanged += OnHeaderWidthChanged;
                if (dispatcher != null)
                {
                    _dispatcher = dispatcher;
                }
                else
                {
                    _dispatcher = Cysavan.Net.Threading.DispatcherProvider.Dispatcher.SynchronizationRequired
                        ? new Cysavan.Net.Threading.GuiDispatcher ()
                        : Cysavan.Net.Threading.DispatcherProvider.Dispatcher;
                }
                _fixedContext = new Cysavan.Net.Internal.PrivateContext (grid, _headerCollection, _dispatcher);
                _fixedContext.Initialize (null);
                _scrollableContext = new Cysavan.Net.Internal.PrivateContext (grid, _headerCollection, _dispatcher);
                Cysavan.Net.Internal.ScrollableLayout scrollableLayout = new Cysavan.Net.Internal.ScrollableLayout (_scrollableContext, _scrollManager, _dispatcher);
                _scrollableContext.Initialize (scrollableLayout);
                _gridLayout = new Cysavan.Net.Internal.GridLayout (_headerCollection, _fixedContext, _scrollableContext, scrollableLayout, grid);
                _gridMouseManager = new GridMouseManager (grid);
                _scrollManager.HorizontalScrollChanged += (sender, e) => grid.Invalidate (false);
                scrollableLayout.Invalidated += (sender, e) =>
                {
                    if (!grid.IsDisposed)
                    {
                        grid.Invalidate (e.InvalidRect, false);
                    }
                };
                invalidateTimer.Tick += OnInvalidateTimerTick;
                invalidateCleanTimer.Tick += OnInvalidateCleanTimerTick;
                _gridSelection = new GridSelection (grid);
                gridFocus = new GridFocus (grid);
                _cellPartialTextTimer.Tick += OnCellPartialTextTimerTick;
                _cellPartialTextTimer.Interval = 1000;
                _printDocument = new System.Drawing.Printing.PrintDocument ();
                _printDocument.BeginPrint += OnBeginPrint;
                _printDocument.PrintPage += OnPrintPage;
                _printDocument.EndPrint += OnEndPrint;
                if (grid._license is Cysavan.Net.Internal.Licensing.TrialLicense)
                {
                    _poweredByCysavanFont = new Font (BabelEncrypt.DecryptString ("", 61048), 7f);
                    _poweredByCysavanTimer = new System.Windows.Forms.Timer ();
                    _poweredByCysavanTimer.Interval = 10000;
                    _poweredByCysavanTimer.Tick += (sender, e) =>
                    {
                        Rectangle clientRectangle = grid.ClientRectangle;
                        Rectangle bounds = new Rectangle (clientRectangle.Right - 300, grid.ClientRectangle.Bottom - 30, 300, 30);
                        bounds.Intersect (grid.ClientRectangle);
                        if (bounds.Width > 0 && bounds.Height > 0)
                        {
                            grid.Invalidate (bounds, false);
                        }
                        _poweredByCysavanTimer.Dispose ();
                        _poweredByCysavanTimer = null;
                    };
                    _poweredByCysavanTimer.Start ();
                }
            }

            internal Color GetHighlightColor (long key)
            {
                Color color = Color.Empty;
                HighlightInfo info;
                if (highlightContainer.TryGetValue (key, out info))
                {
                    color = info.BackColor;
                }
                return color;
            }

            internal Color GetHighlightForeColor (long key)
            {
                Color color = Color.Empty;
                HighlightInfo info;
                if (highlightContainer.TryGetValue (key, out info))
                {
                    color = info.ForeColor;
                }
                return color;
            }

            internal void UpdateHighlight (Cell cell, TimeSpan interval, Color backColor, Color foreColor)
            {
                if (cell._row != null && cell._column != null)
                {
                    long key = Cysavan.Net.Internal.KeyBuilder.GetCellKey (cell._row.node, cell._column.impl._key);
                    if (interval.TotalMilliseconds > 0d)
                    {
                        DateTime expiration = DateTime.UtcNow + interval;
                        if (highlightContainer.ContainsKey (key))
                        {
                            highlightContainer[key] = new HighlightInfo (expiration, interval, backColor, foreColor);
                        }
                        else
                        {
                            highlightContainer.Add (key, new HighlightInfo (expiration, interval, backColor, foreColor));
                        }
                    }
                    else
                    {
                        highlightContainer.Remove (key);
                    }
                    UpdateHighlightVisibleContainer (cell);
                    cell.Invalidate ();
                    UpdateHighlightCleanTimer ();
                }
            }
        }
    }
}
