/*
 * Holds the state behind one GridControl and passes work between the grid, its row context and its
 * scroll control. Initialize must run before the helpers, filtering or binding are used, because
 * it creates the header collection, the PrivateContext that holds the row root, and the other
 * helpers. Redraw requests go to ScrollControl; they are dropped while it is null, and row redraws
 * are batched while BeginInvalidateRows is open. Selection lives in two collections that
 * UpdateSelection keeps current, and one cell edits at a time. Blinks sit in a keyed dictionary
 * pruned by a timer, and SetDataSource ties a list, an add-new row and a view's current item to
 * the rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Cysavan.Wpf.Controls.Primitives;
using Cysavan.Wpf.Data;
using Cysavan.Wpf.Internal;
using Cysavan.Wpf.Threading;

namespace Cysavan.Wpf.Controls
{
    public partial class GridControl
    {
        /// <summary>
        /// The implementation behind the grid: its rows, headers, selection, editing, blinking,
        /// data binding and the events it raises for them.
        /// </summary>
        internal sealed partial class Impl
        {
            private readonly GridControl _grid;
            private readonly ObservableTemplates _templates = new ObservableTemplates();
            private readonly SelectorAppearances _appearances = new SelectorAppearances();
            /// <summary>
            /// Selected nodes that are also visible, in the order they became so; SelectionCount
            /// and SelectedNodes read this list.
            /// </summary>
            private readonly List<Node> _visibleSelection = new List<Node>();
            /// <summary>
            /// Every selected node, visible or not, so SelectionClear also deselects rows that are
            /// not visible.
            /// </summary>
            private readonly HashSet<Node> _fullSelection = new HashSet<Node>();
            /// <summary>
            /// End time and brush per cell, keyed by KeyBuilder.GetCellKey of the node and the
            /// column key; one entry per cell, so a new blink replaces the old one.
            /// </summary>
            private readonly Dictionary<long, BlinkInfo> _blinks = new Dictionary<long, BlinkInfo>();
            /// <summary>
            /// Ticks once a second on the dispatcher of the thread that created this Impl, and only
            /// while blinks are stored.
            /// </summary>
            private readonly DispatcherTimer _blinkCleanTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            private HeaderCollection _headerCollection;
            private PrivateContext _context;
            private GridMouseManager _mouseManager;
            private Navigator _navigator;
            private GridControlNavigation _navigation;
            private GridSelection _selection;
            private GridDataObjects _dataObjects;
            private GridControlSortingSettings _sortingSettings;
            private bool _isMouseCaptured;
            private Cell _editingCell;
            /// <summary>
            /// Nesting depth of BeginInvalidateRows; while above 0, InvalidateRows only sets
            /// _invalidateRowsPending.
            /// </summary>
            private int _invalidateRowsLock;
            private bool _invalidateRowsPending;
            private string _dataMember;
            private Node.BindingListHandler _listHandler;
            private ICollectionView _currentView;
            /// <summary>
            /// Set while the grid and the collection view update each other, so ChangeCurrent and
            /// OnCurrentChanged do not echo each other's change.
            /// </summary>
            private bool _currentChanging;
            /// <summary>
            /// Exists only while bound to an IBindingList whose AllowNew is true and the grid's
            /// DataSettingsAllowNew is set.
            /// </summary>
            private BindingListAddHandler _addHandler;

            public Impl(GridControl grid)
            {
                _grid = grid;
                _blinkCleanTimer.Tick += OnBlinkCleanTimerTick;
            }

            /// <summary>
            /// True inside a designer such as Visual Studio or Blend.
            /// </summary>
            public static bool IsInDesignMode
            {
                // Designers override the default value of IsInDesignModeProperty, so reading its
                // metadata default tells designer from runtime without an element instance.
                get { return (bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue; }
            }

            /// <summary>
            /// Creates the grid's headers, rows and helpers; the grid's dispatcher runs the row
            /// work of other threads.
            /// </summary>
            public void Initialize()
            {
                _headerCollection = new HeaderCollection(_grid);
                // The header collection is made first because the context takes it; the
                // GuiDispatcher wraps the grid's own dispatcher.
                _context = new PrivateContext(_grid, _headerCollection, new GuiDispatcher(_grid.Dispatcher));
                _mouseManager = new GridMouseManager(_grid);
                _navigator = new Navigator(_grid);
                _navigation = new GridControlNavigation();
                _selection = new GridSelection(this);
                _dataObjects = new GridDataObjects();
                _sortingSettings = new GridControlSortingSettings();
            }

            public HeaderCollection HeaderCollection
            {
                get { return _headerCollection; }
            }

            public PrivateContext ScrollableContext
            {
                get { return _context; }
            }

            public ObservableTemplates Templates
            {
                get { return _templates; }
            }

            public SelectorAppearances Appearances
            {
                get { return _appearances; }
            }

            public GridMouseManager MouseManager
            {
                get { return _mouseManager; }
            }

            public Navigator InternalNavigation
            {
                get { return _navigator; }
            }

            public GridControlNavigation Navigation
            {
                get { return _navigation; }
            }

            public GridSelection Selection
            {
                get { return _selection; }
            }

            public GridDataObjects DataObjects
            {
                get { return _dataObjects; }
            }

            public GridControlSortingSettings ControlSortingSettings
            {
                get { return _sortingSettings; }
            }

            /// <summary>
            /// Whether the grid holds the mouse capture for a gesture of its own.
            /// </summary>
            public bool IsMouseCaptured
            {
                get { return _isMouseCaptured; }
                set { _isMouseCaptured = value; }
            }

            /// <summary>
            /// The control that lays out the header and the rows; null while the grid is built.
            /// </summary>
            public GridScrollControl ScrollControl
            {
                get { return _grid._gridScrollControl; }
            }

            public IFilter Filter
            {
                // The filter is held by the context, so this needs Initialize to have run.
                get { return _context.Filter; }
                set { _context.Filter = value; }
            }

            /// <summary>
            /// Applies the grid's filter and the column filters to all rows again.
            /// </summary>
            public void FilterRefresh()
            {
                _context.UpdateFilter();
            }

            public ICustomSort CustomSort
            {
                get { return _context.CustomSort; }
                set { _context.CustomSort = value; }
            }

            #region Invalidation

            public void InvalidateRows()
            {
                // Inside a BeginInvalidateRows block the request is only remembered; otherwise it
                // goes to the scroll control, or is dropped while there is none.
                if (_invalidateRowsLock > 0)
                {
                    _invalidateRowsPending = true;
                }
                else if (ScrollControl != null)
                {
                    ScrollControl.InvalidateRows();
                }
            }

            /// <summary>
            /// Row redraws requested until the matching EndInvalidateRows are done once, at its
            /// end. Calls nest.
            /// </summary>
            public void BeginInvalidateRows()
            {
                _invalidateRowsLock++;
            }

            public void EndInvalidateRows()
            {
                // Example: Begin, Begin, three InvalidateRows, End, End. The counter goes 1, 2,
                // back to 1 with nothing drawn, then 0, where the pending flag causes one redraw.
                // The flag is cleared first and the counter is already 0, so that call reaches the
                // scroll control.
                if (--_invalidateRowsLock == 0 && _invalidateRowsPending)
                {
                    _invalidateRowsPending = false;
                    InvalidateRows();
                }
            }

            /// <summary>
            /// This and the forwarders below do nothing while ScrollControl is null, and
            /// BeginInvalidateRows does not batch them.
            /// </summary>
            public void InvalidateHeaders()
            {
                if (ScrollControl != null)
                {
                    ScrollControl.InvalidateHeaders();
                }
            }

            public void InvalidateRow(Node node)
            {
                if (ScrollControl != null)
                {
                    ScrollControl.InvalidateRow(node);
                }
            }

            public void InvalidateCell(Node node, Column column)
            {
                if (ScrollControl != null)
                {
                    ScrollControl.InvalidateCell(node, column);
                }
            }

            public void InvalidateCells(Column column)
            {
                if (ScrollControl != null)
                {
                    ScrollControl.InvalidateCells(column);
                }
            }

            public void InvalidateColumn(Column column)
            {
                if (ScrollControl != null)
                {
                    ScrollControl.InvalidateColumn(column);
                }
            }

            public void EnsureVisible(Node node)
            {
                if (ScrollControl != null)
                {
                    ScrollControl.EnsureVisible(node);
                }
            }

            /// <summary>
            /// The headers changed: every level is grouped, sorted and filtered by the headers now
            /// present.
            /// </summary>
            public void OnHeadersChanged()
            {
                // Groups are rebuilt before sorting so the sort works on the new grouping; the
                // header redraw comes last.
                _context.UpdateGroups();
                _context.SortChanged();
                InvalidateHeaders();
            }

            #endregion

            #region Focus and selection

            public void SetFocusMode(FocusMode mode)
            {
                _navigator.FocusMode = mode;
            }

            /// <summary>
            /// The focus mark is drawn only while focus is enabled.
            /// </summary>
            public void SetFocusEnabled(bool enabled)
            {
                InvalidateRows();
            }

            /// <summary>
            /// The selected visible rows, in display order when the selection settings ask for a
            /// sorted selection.
            /// </summary>
            public IList<Node> SelectedNodes
            {
                get
                {
                    // Unsorted, the internal list itself is returned, not a copy, in selection
                    // order. Sorted, a new list is ordered by RowIndex, so rows selected as 5, 2,
                    // 9 come back as 2, 5, 9.
                    if (!_grid.SettingsSelection.Sorted)
                    {
                        return _visibleSelection;
                    }

                    var sorted = new List<Node>(_visibleSelection);
                    sorted.Sort((x, y) => x.RowIndex.CompareTo(y.RowIndex));
                    return sorted;
                }
            }

            public int SelectionCount
            {
                get { return _visibleSelection.Count; }
            }

            /// <summary>
            /// Keeps the selection lists in step with the node's selected and visible state.
            /// </summary>
            public void UpdateSelection(Node node)
            {
                // IndexOf keeps the list free of duplicates; it is a linear search over the
                // selected visible rows.
                var visibleIndex = _visibleSelection.IndexOf(node);
                // Example: a selected row that is filtered out leaves _visibleSelection but stays
                // in _fullSelection; when it shows again it is appended at the end of
                // _visibleSelection.
                if (node.Selected && node.Visible)
                {
                    if (visibleIndex < 0)
                    {
                        _visibleSelection.Add(node);
                    }
                }
                else if (visibleIndex >= 0)
                {
                    _visibleSelection.RemoveAt(visibleIndex);
                }

                // HashSet.Add ignores a node that is already present, so repeated calls are
                // harmless.
                if (node.Selected)
                {
                    _fullSelection.Add(node);
                }
                else
                {
                    _fullSelection.Remove(node);
                }
            }

            /// <summary>
            /// Drops the node from both collections without touching its Selected state, unlike
            /// SelectionClear.
            /// </summary>
            public void RemoveSelection(Node node)
            {
                _fullSelection.Remove(node);
                _visibleSelection.Remove(node);
            }

            /// <summary>
            /// Deselects every selected row, hidden ones included. A row whose selection-changing
            /// handler keeps it selected stays in the selection.
            /// </summary>
            public void SelectionClear()
            {
                // The copy is taken before both collections are emptied, and the loop works from
                // it. Only rows still selected after their setter returns are put back through
                // UpdateSelection.
                var nodes = new List<Node>(_fullSelection);
                _visibleSelection.Clear();
                _fullSelection.Clear();
                foreach (var node in nodes)
                {
                    node.Selected = false;
                    if (node.Selected)
                    {
                        UpdateSelection(node);
                    }
                }
            }

            /// <summary>
            /// Selection after keyboard navigation: without shift only the new focused row is
            /// selected; with shift the rows between the old and the new focused row are added.
            /// </summary>
            public void UpdateSelection(Row startFocus, Row newFocus, bool shift)
            {
                if (!_grid.SettingsSelection.Enabled)
                {
                    return;
                }

                if (!shift)
                {
                    // The selection is kept only when the focus stays on the same visible index;
                    // any other move, or a missing row, clears it.
                    if (startFocus == null || newFocus == null || startFocus.VisibleIndex != newFocus.VisibleIndex)
                    {
                        SelectionClear();
                    }

                    if (newFocus != null && newFocus.Visible)
                    {
                        // In single-selection mode the clear is repeated. This also covers the
                        // case where the first clear was skipped because the focus did not move.
                        if (!_grid.SettingsSelection.MultipleEnabled)
                        {
                            SelectionClear();
                        }
                        newFocus.Selected = true;
                    }
                }
                else if (startFocus != null && startFocus.Visible && newFocus != null && newFocus.Visible)
                {
                    // Example: the focus moves from visible index 7 to 3 with shift, and rows 3 to
                    // 7 are selected on top of any earlier selection, which is not cleared here.
                    // Rows are looked up in _grid.Rows by visible index.
                    var first = Math.Min(startFocus.VisibleIndex, newFocus.VisibleIndex);
                    var last = Math.Max(startFocus.VisibleIndex, newFocus.VisibleIndex);
                    for (var i = first; i <= last; i++)
                    {
                        _grid.Rows[i].Selected = true;
                    }
                }
            }

            /// <summary>
            /// Focuses a row and makes it the only selected row.
            /// </summary>
            public void UpdateFocusAndSelection(Row row)
            {
                if (row != null && row.Visible)
                {
                    // Clearing first makes the row the only selected one, even in
                    // multiple-selection mode.
                    SelectionClear();
                    row.Selected = true;
                    row.Focused = true;
                }
            }

            #endregion

            #region Editing

            public Cell EditingCell
            {
                get { return _editingCell; }
            }

            /// <summary>
            /// Starts editing the focused cell: the focused column of the focused row. Editing
            /// needs an editable cell and a grid that allows editing.
            /// </summary>
            public bool BeginEdit()
            {
                var row = _grid.FocusedRow;
                // Each step is null-guarded: no focused row, no header or no focused column leaves
                // cell null, and the method returns false.
                var column = row != null && row.Header != null ? row.Header.FocusedColumn : null;
                var cell = column != null ? row[column] : null;
                // Only one cell edits at a time; a call while editing returns false and changes
                // nothing.
                if (_editingCell != null || cell == null || !cell.Editable || !_grid.DataSettingsAllowEdit)
                {
                    return false;
                }

                cell.EnsureVisible();
                // Layout runs now so the cell that EnsureVisible brought into view is laid out
                // before GetCellControl looks for its control; if none is found, nothing starts.
                _grid.UpdateLayout();
                var control = ScrollControl.GetCellControl(cell);
                if (control == null)
                {
                    return false;
                }

                // _editingCell is set only after a control was found, so a failed start leaves no
                // editing cell.
                _editingCell = cell;
                control.BeginEdit();
                return true;
            }

            /// <summary>
            /// Leaves the editor; moving the focus back to the cell lets the editor write its value.
            /// </summary>
            public void CommitEdit()
            {
                var control = TakeEditingControl();
                if (control != null)
                {
                    control.EndEdit();
                }
            }

            public void CancelEdit()
            {
                var control = TakeEditingControl();
                if (control != null)
                {
                    control.CancelEdit();
                }
            }

            private CellControl TakeEditingControl()
            {
                // The editing cell is cleared before the control is asked to end. A second
                // CommitEdit or CancelEdit then does nothing and BeginEdit can start anew; with no
                // editing cell or no scroll control, nothing is ended.
                var cell = _editingCell;
                _editingCell = null;
                return cell != null && ScrollControl != null ? ScrollControl.GetCellControl(cell) : null;
            }

            /// <summary>
            /// Starts a new row through the add-new row of the bound list, when there is one.
            /// </summary>
            public void BegiAddNew()
            {
                // These three do nothing while _addHandler is null. SetDataSource leaves it null
                // when the list is not an IBindingList, its AllowNew is false, or
                // DataSettingsAllowNew is false.
                if (_addHandler != null)
                {
                    _addHandler.BeginAddRow();
                }
            }

            public void EndAddNew()
            {
                if (_addHandler != null)
                {
                    _addHandler.EndAddRow();
                }
            }

            public void CancelAddNew()
            {
                if (_addHandler != null)
                {
                    _addHandler.CancelAddRow();
                }
            }

            #endregion

            #region Blinking

            /// <summary>
            /// Paints the cell's background with the brush for the given time.
            /// </summary>
            public void BeginBlink(Node node, Column column, TimeSpan duration, Brush brush)
            {
                // A blink without a column is ignored, since its key needs the column's key.
                if (column == null)
                {
                    return;
                }

                // Example: a call with 500 ms at time t stores t + 0.5 s, and a second call for
                // the same cell before then replaces the end time and brush. UtcNow keeps end
                // times free of local clock shifts.
                _blinks[KeyBuilder.GetCellKey(node, column.Internal._key)] = new BlinkInfo(DateTime.UtcNow + duration, brush);
                // The cleanup timer runs while blinks exist, and the cell redraw lets the brush
                // show.
                _blinkCleanTimer.Start();
                InvalidateCell(node, column);
            }

            /// <summary>
            /// How long the cell still blinks; an ended blink is forgotten.
            /// </summary>
            public TimeSpan RemainingBlinkTime(Node node, Column column)
            {
                BlinkInfo info;
                if (node == null || column == null || !_blinks.TryGetValue(KeyBuilder.GetCellKey(node, column.Internal._key), out info))
                {
                    return TimeSpan.Zero;
                }

                // Example: with the end stored 500 ms after the start, a query 200 ms in returns
                // 300 ms; a query 600 ms in removes the entry and returns zero.
                var remaining = info.EndTime - DateTime.UtcNow;
                if (remaining > TimeSpan.Zero)
                {
                    return remaining;
                }

                _blinks.Remove(KeyBuilder.GetCellKey(node, column.Internal._key));
                return TimeSpan.Zero;
            }

            public Brush GetBlinkColor(Node node, Column column)
            {
                BlinkInfo info;
                // No end time is checked, so a stored blink gives its brush until
                // RemainingBlinkTime or the cleanup tick removes it; a cell with no blink gives
                // null.
                return node != null && column != null && _blinks.TryGetValue(KeyBuilder.GetCellKey(node, column.Internal._key), out info) ? info.Brush : null;
            }

            /// <summary>
            /// Forgets ended blinks of cells that are not shown; runs while blinks are stored.
            /// </summary>
            private void OnBlinkCleanTimerTick(object sender, EventArgs e)
            {
                var now = DateTime.UtcNow;
                // Keys are gathered first because a Dictionary cannot be changed while it is
                // enumerated.
                var ended = new List<long>();
                foreach (var pair in _blinks)
                {
                    if (pair.Value.EndTime <= now)
                    {
                        ended.Add(pair.Key);
                    }
                }

                foreach (var key in ended)
                {
                    _blinks.Remove(key);
                }

                // The timer stops once nothing is left, and the next BeginBlink starts it again.
                if (_blinks.Count == 0)
                {
                    _blinkCleanTimer.Stop();
                }
            }

            /// <summary>
            /// The end time is absolute UTC, so the remaining time is worked out anew on each
            /// query.
            /// </summary>
            private struct BlinkInfo
            {
                public readonly DateTime EndTime;
                public readonly Brush Brush;

                public BlinkInfo(DateTime endTime, Brush brush)
                {
                    EndTime = endTime;
                    Brush = brush;
                }
            }

            #endregion

            #region Data binding

            public string DataMember
            {
                get { return _dataMember; }
            }

            /// <summary>
            /// Whether the grid follows the current item of a collection view.
            /// </summary>
            public bool SupportCurrent
            {
                // True only after SetDataSource got an ICollectionView whose source collection is
                // an IList.
                get { return _currentView != null; }
            }

            /// <summary>
            /// Binds the grid to a list: its items become the top-level rows and follow its
            /// changes. A collection view binds its source collection and shares its current item
            /// with the grid's focused row. In the designer the sample rows are kept instead.
            /// </summary>
            public void SetDataSource(object dataSource, string dataMember, bool designMode)
            {
                // In the designer the existing binding and handlers are left in place as well.
                if (designMode)
                {
                    return;
                }

                // Teardown order matters. The add handler goes first because disposing it cancels
                // an open add through the list handler's BoundList; then the view's event is
                // detached, then the list handler is disposed.
                if (_addHandler != null)
                {
                    _addHandler.Dispose();
                    _addHandler = null;
                }

                if (_currentView != null)
                {
                    _currentView.CurrentChanged -= OnCurrentChanged;
                    _currentView = null;
                }

                if (_listHandler != null)
                {
                    _listHandler.Dispose();
                    _listHandler = null;
                }

                _dataMember = dataMember;
                var view = dataSource as ICollectionView;
                var list = (view != null ? view.SourceCollection : dataSource) as IList;
                // A null source, or one that is not an IList, leaves the grid unbound, with every
                // old handler already released.
                if (list == null)
                {
                    return;
                }

                // Sorting is off while the list handler is built on the root for the list's items;
                // one SortChanged then sorts them.
                _context.SortDisabled = true;
                _listHandler = new Node.BindingListHandler(_context.Root, list);
                _context.SortDisabled = false;
                _context.SortChanged();

                var bindingList = list as IBindingList;
                // The add handler is built after the list handler because it reads the list
                // handler's BoundList and LastAddedNode.
                if (_grid.DataSettingsAllowNew && bindingList != null && bindingList.AllowNew)
                {
                    _addHandler = new BindingListAddHandler(_grid, _context.Root, _listHandler, bindingList);
                }

                if (view != null)
                {
                    _currentView = view;
                    _currentView.CurrentChanged += OnCurrentChanged;
                    // The grid takes the view's current item at once, so the focus starts in step
                    // with it.
                    UpdateCurrent();
                }
            }

            /// <summary>
            /// Moves the focus to the row of the collection view's current item.
            /// </summary>
            public void UpdateCurrent()
            {
                if (_currentView != null)
                {
                    OnCurrentChanged(_currentView, EventArgs.Empty);
                }
            }

            /// <summary>
            /// Makes the focused row's data object the current item of the collection view.
            /// </summary>
            public void ChangeCurrent(Node node)
            {
                if (_currentView != null && !_currentChanging)
                {
                    // The guard spans the move because MoveCurrentTo raises CurrentChanged.
                    // Without it, OnCurrentChanged would refocus and reselect rows inside this
                    // call.
                    _currentChanging = true;
                    if (node != null)
                        _currentView.MoveCurrentTo(node.DataAccessor.DataObject);
                    else
                        _currentView.MoveCurrentToPosition(-1);
                    _currentChanging = false;
                }
            }

            private void OnCurrentChanged(object sender, EventArgs e)
            {
                // Ignored while this grid is itself moving the view's current item, or while
                // unbound.
                if (_currentChanging || _listHandler == null)
                {
                    return;
                }

                // The current item is found by its index in the bound list, then the node at that
                // index. A node that is missing or not visible leaves focus and selection as they
                // are.
                var node = _listHandler.GetNode(_listHandler.BoundList.IndexOf(_currentView.CurrentItem));
                if (node != null && node.Visible)
                {
                    // If setting the focus leads to ChangeCurrent, the guard makes that call do
                    // nothing. The row then becomes the only selected one.
                    _currentChanging = true;
                    node.Row.Focused = true;
                    SelectionClear();
                    node.Row.Selected = true;
                    _currentChanging = false;
                }
            }

            #endregion

            #region Hit test

            /// <summary>
            /// Tells which part of the grid lies under a point in the grid's coordinates. The
            /// separators are the last 4 units of a column or cell, and the bottom 4 units of a row
            /// selector or cell.
            /// </summary>
            public HitTestInfo HitTest(Point pt)
            {
                const double separator = 4;

                // The walk starts at the element under the point and climbs visual parents up to
                // the grid, so the first recognised element on the way up decides. Each element is
                // tested with the point in its own coordinates.
                for (var element = _grid.InputHitTest(pt) as DependencyObject; element != null && element != _grid; element = VisualTreeHelper.GetParent(element))
                {
                    var local = element is UIElement ? _grid.TranslatePoint(pt, (UIElement)element) : pt;
                    // Ancestors that are not UIElements keep the untranslated point and get an
                    // empty size.
                    var size = element is UIElement ? ((UIElement)element).RenderSize : Size.Empty;

                    if (element is ColumnFilterControl)
                    {
                        return HitTestInfo.ColumnFilterIcon;
                    }

                    var columnControl = element as ColumnControl;
                    if (columnControl != null)
                    {
                        // A column control inside a GroupPanel stands for a grouped column and
                        // never reports a separator.
                        if (VisualTreeHelper<GroupPanel>.GetParent(columnControl) != null)
                        {
                            return HitTestInfo.GroupedColumn;
                        }
                        // Example: a resizable column 100 wide, hit at X 97, gives
                        // ColumnSeparator; at X 95 it gives Column.
                        return columnControl.Column != null && columnControl.Column.Resizable && local.X >= size.Width - separator
                            ? HitTestInfo.ColumnSeparator
                            : HitTestInfo.Column;
                    }

                    var cellControl = element as CellControl;
                    if (cellControl != null)
                    {
                        // The vertical separator is tested first, so the bottom-right corner of a
                        // resizable cell counts as vertical. The horizontal one depends on
                        // RowSelectorResizable, not on the column.
                        if (cellControl.Column != null && cellControl.Column.Resizable && local.X >= size.Width - separator)
                        {
                            return HitTestInfo.CellVerticalSeparator;
                        }
                        return _grid.RowSelectorResizable && local.Y >= size.Height - separator
                            ? HitTestInfo.CellHorizontalSeparator
                            : HitTestInfo.Cell;
                    }

                    if (element is RowSelectorControl)
                    {
                        return _grid.RowSelectorResizable && local.Y >= size.Height - separator
                            ? HitTestInfo.RowSeparator
                            : HitTestInfo.RowSelector;
                    }

                    if (element is RowExpanderControl)
                    {
                        return HitTestInfo.ExpansionButton;
                    }

                    if (element is GroupRowControl)
                    {
                        return HitTestInfo.GroupRow;
                    }

                    var rowControl = element as RowControl;
                    if (rowControl != null)
                    {
                        // Example: with a visible row selector 20 wide and a HierarchicalIndent of
                        // 16, the indent is 36, so X 30 gives RowHierarchicalIndent and X 40
                        // RowEmptyFar. A negative selector width counts as 0.
                        var indent = (_grid.RowSelectorVisible ? Math.Max(0, _grid.RowSelectorWidth) : 0)
                                     + (rowControl.Node != null ? Helper.HierarchicalIndent(_grid, rowControl.Node.Level) : 0);
                        return local.X < indent ? HitTestInfo.RowHierarchicalIndent : HitTestInfo.RowEmptyFar;
                    }

                    if (element is HeaderSelectorControl)
                    {
                        return HitTestInfo.HeaderSelector;
                    }

                    if (element is GroupPanel)
                    {
                        return HitTestInfo.HeaderGroupPanel;
                    }

                    var headerControl = element as HeaderControl;
                    if (headerControl != null)
                    {
                        // Headers use their level minus one, or -1 when the control has no header.
                        var indent = (_grid.RowSelectorVisible ? Math.Max(0, _grid.RowSelectorWidth) : 0)
                                     + Helper.HierarchicalIndent(_grid, headerControl.Header == null ? -1 : headerControl.Header.Level - 1);
                        return local.X < indent ? HitTestInfo.HeaderHierarchicalIndent : HitTestInfo.HeaderEmptyFar;
                    }

                    if (element is ScrollableContentControl)
                    {
                        return HitTestInfo.EmptyBottom;
                    }
                }

                // Reached when nothing is hit, the grid itself is hit, or no recognised element
                // lies between them.
                return HitTestInfo.OutsideGrid;
            }

            #endregion

            #region Events

            public void FireRowAdded(Row row)
            {
                // The handler is copied first, so an unsubscribe between the check and the call
                // cannot leave it null.
                var handler = _grid.RowAdded;
                if (handler != null)
                    handler(_grid, new GridControlRowEventArgs(_grid, row));
            }

            public void FireRowUpdated(Row row, IDataField field)
            {
                var handler = _grid.RowUpdated;
                if (handler != null)
                    handler(_grid, new GridControlRowUpdateEventArgs(_grid, row, field));
            }

            public void FireRowRemoving(Row row)
            {
                var handler = _grid.RowRemoving;
                if (handler != null)
                    handler(_grid, new GridControlRowEventArgs(_grid, row));
            }

            public void FireRowRemoved(Row row)
            {
                var handler = _grid.RowRemoved;
                if (handler != null)
                    handler(_grid, new GridControlRowEventArgs(_grid, row));
            }

            /// <summary>
            /// True when a handler cancels the change.
            /// </summary>
            public bool FireRowExpansionChanging(Row row, bool newValue)
            {
                return _grid.OnRowExpansionChanging(row, newValue);
            }

            public void FireRowExpansionChanged(Row row)
            {
                _grid.OnRowExpansionChanged(row);
            }

            /// <summary>
            /// The selection state the handlers leave.
            /// </summary>
            public bool FireSelectionChanging(Row row, bool newState)
            {
                return _grid.OnSelectionChanging(row, newState);
            }

            public void FireSelectionChanged(Row row)
            {
                _grid.OnSelectionChanged(row);
            }

            public void FireRowHeightChanged(Row row)
            {
                _grid.OnRowHeightChanged(row);
            }

            public void FireRowVisibilityChanged(Row row)
            {
                _grid.OnRowVisibilityChanged(row);
            }

            public Brush FireRowBackground(Row row, bool isAlternating, bool isGroup, Brush brush)
            {
                return _grid.OnRowBackground(row, isAlternating, isGroup, brush);
            }

            /// <summary>
            /// Once a handler is attached, the brush it leaves is used.
            /// </summary>
            public Brush FireRowForeground(Row row, bool isAlternating, bool isGroup, Brush brush)
            {
                // Reading the private field means no args object is built while no handler is
                // attached. Otherwise the brush left in the args wins, which is the one passed in
                // if the handler changes nothing.
                var handler = _grid._rowForegroundHandler;
                if (handler == null)
                {
                    return brush;
                }

                var args = new GridControlRowBrushEventArgs(_grid, row, isAlternating, isGroup, brush);
                handler(_grid, args);
                return args.Brush;
            }

            public void FireHeaderAdded(Header header)
            {
                var handler = _grid.HeaderAdded;
                if (handler != null)
                    handler(_grid, new GridControlHeaderEventArgs(_grid, header));
            }

            public void FireHeaderRemoved(Header header)
            {
                var handler = _grid.HeaderRemoved;
                if (handler != null)
                    handler(_grid, new GridControlHeaderEventArgs(_grid, header));
            }

            public void FireHeaderVisibilityChanged(Header header)
            {
                _grid.OnHeaderVisibilityChanged(header);
            }

            public void FireHeaderHeightChanged(Header header)
            {
                _grid.OnHeaderHeightChanged(header);
            }

            /// <summary>
            /// The rows are grouped anew before the handlers run.
            /// </summary>
            public void FireGroupingChanged(Header header)
            {
                _context.UpdateGroups();
                _grid.OnGroupingChanged(header);
            }

            public void FireSortChanged()
            {
                _grid.OnSortChanged();
            }

            public void FireColumnMoving(Column column)
            {
                _grid.OnColumnMoving(column);
            }

            public void FireColumnMoved(Column column)
            {
                _grid.OnColumnMoved(column);
            }

            public void FireColumnVisibilityChanged(Column column)
            {
                _grid.OnColumnVisibilityChanged(column);
            }

            public void FireCellClicking(Cell cell)
            {
                var handler = _grid.CellClicking;
                if (handler != null)
                    handler(_grid, new GridControlCellEventArgs(_grid, cell));
            }

            public void FireCellClicked(Cell cell)
            {
                var handler = _grid.CellClicked;
                if (handler != null)
                    handler(_grid, new GridControlCellEventArgs(_grid, cell));
            }

            public Cell FirePrevEditableCell(Cell editingCell, Cell newEditableCell)
            {
                return _grid.OnPrevEditableCell(editingCell, newEditableCell);
            }

            public Cell FireNextEditableCell(Cell editingCell, Cell newEditableCell)
            {
                return _grid.OnNextEditableCell(editingCell, newEditableCell);
            }

            #endregion

            /// <summary>
            /// Tells the row and header selectors that the grid's selector appearance changed, so
            /// they are drawn again with it.
            /// </summary>
            internal sealed class SelectorAppearances
            {
                /// <summary>
                /// Row selector changes redraw all rows and header selector changes redraw the
                /// headers, both through the grid's Impl, so an open BeginInvalidateRows batches
                /// the row ones.
                /// </summary>
                public void RaiseRowSelectorForegroundChanged(GridControl grid)
                {
                    grid.Internal.InvalidateRows();
                }

                public void RaiseRowSelectorBackgroundChanged(GridControl grid)
                {
                    grid.Internal.InvalidateRows();
                }

                public void RaiseRowSelectorBorderChanged(GridControl grid)
                {
                    grid.Internal.InvalidateRows();
                }

                public void RaiseRowSelectorBorderThicknessChanged(GridControl grid)
                {
                    grid.Internal.InvalidateRows();
                }

                public void RaiseHeaderSelectorForegroundChanged(GridControl grid)
                {
                    grid.Internal.InvalidateHeaders();
                }

                public void RaiseHeaderSelectorBackgroundChanged(GridControl grid)
                {
                    grid.Internal.InvalidateHeaders();
                }

                public void RaiseHeaderSelectorBorderChanged(GridControl grid)
                {
                    grid.Internal.InvalidateHeaders();
                }

                public void RaiseHeaderSelectorBorderThicknessChanged(GridControl grid)
                {
                    grid.Internal.InvalidateHeaders();
                }
            }
        }
    }
}
