/*
 * Turns mouse move and mouse-up events on the grid into column resizing, row resizing, column
 * dragging, header-click sorting, lasso row selection and cell-click notifications. A single
 * `_state` field drives all of it. DoMouseMove either advances a mouse-captured operation or, when
 * nothing is captured, sets resize cursors and decides whether a left-button drag from
 * `_dragRowStartPoint` starts drag-and-drop or a lasso. DoMouseUp finishes the current operation
 * and calls Cancel. Lasso selection runs on two DispatcherTimers, one polling the pointer and one
 * auto-scrolling, while a finished column drag moves, groups or hides the column depending on
 * where it is dropped.
 */
#region using

using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Cysavan.Wpf.Controls.Primitives;
using Cysavan.Wpf.Internal;

#endregion

namespace Cysavan.Wpf.Controls
{
    partial class GridControl
    {
        #region GridMouseManager Class

        internal partial class GridMouseManager
        {
            #region DoMouseMove

            /// <summary>
            /// Compares the position with `_startResizePoint` and `_dragRowStartPoint` directly, so
            /// those points must also be in grid coordinates.
            /// </summary>
            public void DoMouseMove(MouseEventArgs e)
            {
                var location = e.GetPosition(_grid);

                if (IsCaptured)
                {
                    // A move that arrives with the left button already up means the release was
                    // not handled as a mouse-up here, so Cancel is called for each state that
                    // needs the button held. The switch below then runs on whatever `_state`
                    // Cancel leaves.
                    if (e.LeftButton == MouseButtonState.Released)
                    {
                        if (_state == State.ColumnResize ||
                            _state == State.RowResize ||
                            _state == State.ColumnDrag ||
                            _state == State.ColumnButtonDown ||
                            _state == State.Lasso ||
                            _state == State.DragAndDrop)
                            Cancel();
                    }

                    // There is no Lasso case here; while a lasso is active it is updated only by
                    // the 10 ms timer started in BeginLassoSelection.
                    switch (_state)
                    {
                        case State.ColumnResize:
                            ResizeColumn();
                            break;
                        case State.RowResize:
                            ResizeRow();
                            break;
                        case State.ColumnDrag:
                            DoDragColumn(location);
                            break;
                        case State.ColumnButtonDown:
                            // A header press becomes a drag once the pointer has moved at least
                            // DragDistance on either axis. A move of exactly DragDistance along X
                            // alone is enough, even if Y has not changed.
                            if (Math.Abs(location.X - _startResizePoint.X) >= DragDistance || Math.Abs(location.Y - _startResizePoint.Y) >= DragDistance)
                            {
                                // The column is looked up at the original press point, not the
                                // current one, so the column that gets dragged is the one that was
                                // pressed.
                                var column = _grid.HitTests.ColumnTest(_startResizePoint);
                                if(column == null)
                                    break;
                                // If there is no column or it is not movable, the state stays
                                // ColumnButtonDown, so a later mouse-up can still treat the
                                // gesture as a sort click.
                                if(!column.Movable)
                                    break;
                                // The state changes before BeginColumnDrag, so every later move
                                // goes to DoDragColumn.
                                _state = State.ColumnDrag;
                                BeginColumnDrag();
                            }
                            break;
                    }
                }
                else
                {
                    // With nothing captured, the hit test is used only to choose a cursor and to
                    // detect the start of a row drag.
                    switch (_grid.HitTest(location))
                    {
                        case HitTestInfo.ColumnSeparator:
                            var column = _grid.HitTests.ColumnTest(location);
                            // The resize cursor appears only when all four checks pass: the column
                            // exists, it has a header, the header allows column resizing, and the
                            // column itself is resizable.
                            if (column != null && column.Header != null && column.Header.CanResizeColumns && column.Resizable)
                                OverrideCursor(Cursors.SizeWE);
                            break;
                        case HitTestInfo.RowSeparator:
                            if (_grid.RowSelectorResizable)
                                OverrideCursor(Cursors.SizeNS);
                            break;
                        case HitTestInfo.CellVerticalSeparator:
                            {
                                    var cell = _grid.HitTests.CellTest(location);
                                    // An editable cell takes precedence: the cursor is reset
                                    // instead of offering a column resize.
                                    if(cell!=null&&cell.Editable)
                                        OverrideCursor(null);
                                    else if (cell != null && CanResizeCell(cell) && cell.Column.Resizable&&cell.Column.Header.CanResizeColumns)
                                    OverrideCursor(Cursors.SizeWE);
                            }
                            break;
                        case HitTestInfo.CellHorizontalSeparator:
                        {
                                // Same rule for the horizontal separator: an editable cell resets
                                // the cursor, and otherwise the row-resize cursor depends on
                                // RowSelectorResizable and CanResizeCell.
                                var cell = _grid.HitTests.CellTest(location);
                                if (cell!=null&&cell.Editable)
                                    OverrideCursor(null);
                                else if (_grid.RowSelectorResizable && CanResizeCell(cell))
                            OverrideCursor(Cursors.SizeNS);
                            break;
                    }
                            default:
                            // Unlike the header threshold above, this one is strict. A move of
                            // exactly DragDistance does not start a drag, but one slightly larger
                            // on either axis does, and only with the left button alone pressed.
                            OverrideCursor(null);

                            if (_dragRowStartPoint != null && e.LeftButton == MouseButtonState.Pressed &&
                                e.MiddleButton == MouseButtonState.Released &&
                                e.RightButton == MouseButtonState.Released &&
                                (Math.Abs(_dragRowStartPoint.Value.X - location.X) > DragDistance ||
                                 Math.Abs(_dragRowStartPoint.Value.Y - location.Y) > DragDistance))
                            {
                                // Priority order: drag-and-drop when the drag started on a
                                // selected row and the grid allows it. Otherwise a lasso when
                                // selection, multiple selection and lasso are all enabled.
                                // Otherwise, if `_dragPreventSelectionChanging` is set, focus and
                                // selection are applied to the cell under the start point.
                                if (_dragStartSelected && _grid.DragAndDropEnabled)
                                    DoDragAndDrop();
                                else if (_grid.SettingsSelection.LassoEnabled && _grid.SettingsSelection.Enabled &&
                                         _grid.SettingsSelection.MultipleEnabled)
                                    BeginLassoSelection(location);
                                else if (_dragPreventSelectionChanging)
                                    UpdateFocusAndSelection(_grid.HitTests.CellTest(_dragRowStartPoint.Value), true);
                            }
                            break;
                }
            }
            }

                #endregion

                #region DoMouseUp

                /// <summary>
                /// Each branch ends the current operation with Cancel. The resize branches apply
                /// the final size once more before cancelling, so the last pointer position is
                /// used.
                /// </summary>
                public void DoMouseUp(MouseEventArgs e)
                    {
                        switch (_state)
                        {
                            case State.ColumnResize:
                                ResizeColumn();
                                Cancel();
                                break;
                            case State.RowResize:
                                ResizeRow();
                                Cancel();
                                break;
                            case State.Lasso:
                                Cancel();
                                break;
                            case State.ColumnDrag:
                                {
                                    // The drop is bracketed by BeginInvalidateRows and
                                    // EndInvalidateRows, with the headers invalidated in between,
                                    // because the drop can change column visibility, order and
                                    // grouping.
                                    _grid.Internal.BeginInvalidateRows();
                                    EndDragColumn(e.GetPosition(_grid));
                                    Cancel();
                                    _grid.Internal.InvalidateHeaders();
                                    _grid.Internal.EndInvalidateRows();
                                }
                                break;
                            case State.ColumnButtonDown:
                                {
                                    // Sorting happens only for a plain click; if the middle or
                                    // right button is also held, the press is just cancelled.
                                    if (e.MiddleButton == MouseButtonState.Released &&
                                        e.RightButton == MouseButtonState.Released)
                                    {
                                        var location = e.GetPosition(_grid);
                                        var hti = _grid.HitTest(location);
                                        if (hti == HitTestInfo.Column || hti == HitTestInfo.GroupedColumn)
                                        {
                                            // A start point with X or Y equal to 0, including the
                                            // default Point, skips sorting.
                                            if (_startResizePoint.X != 0 && _startResizePoint.Y != 0)
                                            {
                                                var startColumn = _grid.HitTests.ColumnTest(_startResizePoint);
                                                var endColumn = _grid.HitTests.ColumnTest(location);
                                                // Sorting requires releasing over the same sortable
                                                // column that was pressed. Pressing one header and
                                                // releasing on another does nothing.
                                                if (endColumn != null && endColumn == startColumn && endColumn.Sortable)
                                                {
                                                    // The modifier keys are read at release time and
                                                    // passed to UpdateSort as shift first, then ctrl.
                                                    var ctrl = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
                                                    var shift = (Keyboard.Modifiers & ModifierKeys.Shift) != 0;
                                                    GridControlSortingSettings.UpdateSort(endColumn, shift, ctrl);
                                                }
                                            }
                                        }
                                    }
                                    Cancel();
                                }
                                break;
                            // With no operation active, CellClicked fires only if the release
                            // lands on a cell whose row and column both equal those of
                            // `_clickingCell`.
                            case State.None:
                            {
                                Cancel();

                                if (_clickingCell != null)
                                {
                                    var cell = _grid.HitTests.CellTest(e.GetPosition(_grid));
                                    if (cell != null)
                                    {
                                        if (Equals(cell.Row, _clickingCell.Row))
                                        {
                                            if (Equals(cell.Column, _clickingCell.Column))
                                            {
                                                _grid.Internal.FireCellClicked(cell);
                                            }
                                        }
                                    }
                                }
                            }break;
                        }
                        // Cleared after every mouse-up, whatever the state, so a click never spans
                        // two presses.
                        _clickingCell = null;
                    }

                    #endregion

                    #region DoDragAndDrop

                    private void DoDragAndDrop()
                        {
                        }

                    #endregion

                    #region Capture

                    /// <summary>
                    /// Returns false when the mouse is already captured by a Control for which
                    /// GetParent finds an enclosing GridControl. Capture by any other element, or
                    /// no capture at all, returns true.
                    /// </summary>
                    private bool CanCapture()
                    {
                        var element = Mouse.Captured as Control;
                        if (element != null)
                        {
                            var grid = VisualTreeHelper<GridControl>.GetParent(element);
                            if (grid != null)
                                return false;
                        }
                        return true;
                    }

                    #endregion

                    #region Lasso Selection

                    /// <summary>
                    /// Sets IsMouseCaptured on `_impl` and captures the mouse. In design mode it
                    /// stops there: no timer starts and the state stays unchanged.
                    /// </summary>
                    private void BeginLassoSelection(Point location)
                    {
                        var canCapture = CanCapture();
                        if (!canCapture)
                            return;

                        var constructor = _grid._impl;
                        constructor.IsMouseCaptured = true;
                        _grid.CaptureMouse();

                        var condition = !DesignerProperties.GetIsInDesignMode(_grid);

                    if (condition)
                    {
                            // Any earlier polling timer is stopped first, so only one 10 ms timer
                            // polls the pointer at a time.
                            if (_dragRowTimer != null)
                            {
                                _dragRowTimer.Stop();
                                _dragRowTimer = null;
                            }

                            // Polls the live mouse position every 10 ms, so the lasso keeps
                            // updating during auto-scroll even when the mouse does not move.
                            _dragRowTimer = new DispatcherTimer {Interval = TimeSpan.FromMilliseconds(10)};
                            _dragRowTimer.Tick += (o, a) =>
                                {
                                    var pt = Mouse.GetPosition(_grid);
                                    DoLassoSelection(pt);
                                };
                            _dragRowTimer.Start();

                            // The state must be Lasso before this first call, because
                            // DoLassoSelection ignores every other state.
                            _state = State.Lasso;

                            DoLassoSelection(location);
                        }
                    }

                    /// <summary>
                    /// On the first call `_lastLassoPoint` is null, so only the selection drawing
                    /// is invalidated and the point is recorded. Later calls do work only when the
                    /// point has changed.
                    /// </summary>
                    private void DoLassoSelection(Point pt)
                    {
                        switch (_state)
                        {
                            case State.Lasso:
                                if (_dragRowStartPoint.HasValue)
                                {
                                    if (_lastLassoPoint != null && !Equals(_lastLassoPoint.Value, pt))
                                    {
                                        // Rows are tested against the union of the previous and
                                        // current lasso rectangles, grown by 1 on each side, not
                                        // against the current rectangle alone.
                                        var boundsT = GetLassoBounds(pt);
                                        var boundsE = GetLassoBounds(_lastLassoPoint.Value);
                                        var bounds = Rect.Union(boundsT, boundsE);
                                        bounds.Inflate(1, 1);
                                        InvalidateSelection();

                                        var contentBounds = _grid._gridScrollControl.ContentBounds;

                                        // Rows are selected only while the pointer is inside the
                                        // content area; outside it, DoLassoScroll selects rows as
                                        // they scroll into view.
                                        if (contentBounds.Contains(pt))
                                        {
                                            var rowControls = _grid._gridScrollControl.VisibleRowControls
                                                              ;
                                            if (rowControls != null)
                                            {
                                                // Until the lasso has scrolled, the selection is
                                                // rebuilt from scratch on each update. After
                                                // DoLassoScroll has selected rows, they are kept and
                                                // new rows are only added.
                                                if (!_lassoScrolled)
                                                    _grid.Selection.Clear();
                                                for (var i = 0; i < rowControls.Count; i++)
                                                {
                                                    var bsControl = rowControls[i];

                                                    // A row is selected when its vertical span overlaps
                                                    // the bounds. For a row 20 high, with the bounds'
                                                    // top at 15 and bottom at 40 in row coordinates, 15
                                                    // <= 20 and 40 >= 0, so it is selected.
                                                    var topLeft = _grid.TranslatePoint(bounds.TopLeft, bsControl);
                                                    var bottomLeft = _grid.TranslatePoint(bounds.BottomLeft, bsControl);

                                                    if (topLeft.Y <= bsControl.ActualHeight && bottomLeft.Y >= 0)
                                                        bsControl.Node.Selected = true;
                                                }
                                                _grid.FocusedRow = null;
                                            }
                                        }

                                        var bounds1 = _grid._gridScrollControl.ContentBounds;
                                        // Back inside the content area, the scroll timer is
                                        // stopped and discarded, so the next exit creates a fresh
                                        // one.
                                        if (bounds1.Contains(pt))
                                        {
                                            if (_scrollTimer != null)
                                            {
                                                _scrollTimer.Stop();
                                                _scrollTimer = null;
                                            }
                                        }
                                        else
                                        {
                                            if (_scrollTimer != null)
                                            {
                                                // The timer is created with a 2000 ms interval.
                                                // Later lasso updates with a changed point while the
                                                // pointer is still outside set it to 100 ms.
                                                _scrollTimer.Interval = TimeSpan.FromMilliseconds(100);
                                            }
                                            else
                                            {
                                                // Scroll speeds return to zero only here, when a new
                                                // scroll timer is created.
                                                _lassoXScroll = 0;
                                                _lassoYScroll = 0;

                                                _scrollTimer = new DispatcherTimer
                                                {
                                                    Interval = TimeSpan.FromMilliseconds(2000)
                                                };
                                                _scrollTimer.Tick += (o, a) => DoLassoScroll();

                                                _scrollTimer.Start();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        InvalidateSelection();
                                    }

                                    _lastLassoPoint = pt;
                                }
                                break;
                        }
                    }

                    /// <summary>
                    /// Speeds grow on each tick while the pointer is outside the content area. Y
                    /// changes by 1 up to ±200, X by 5 up to ±60. Three ticks below the content
                    /// give Y speeds of 1, 2 and 3, each added to the vertical offset. Speeds never
                    /// shrink in this method.
                    /// </summary>
                    private void DoLassoScroll()
                    {
                        var pt = Mouse.GetPosition(_grid);

                        var contentBounds = _grid._gridScrollControl.ContentBounds;

                        if (pt.Y < contentBounds.Top)
                            _lassoYScroll = Math.Max(-200.0, _lassoYScroll - 1);
                        if (pt.X < contentBounds.Left)
                            _lassoXScroll = Math.Max(-60.0, _lassoXScroll - 5);
                        if (pt.Y > contentBounds.Bottom)
                            _lassoYScroll = Math.Min(200.0, _lassoYScroll + 1);
                        if (pt.X > contentBounds.Right)
                            _lassoXScroll = Math.Min(60.0, _lassoXScroll + 5);

                        // The visible row indices are recorded before scrolling, so the rows that
                        // become visible afterwards can be selected.
                        var rowTop = _grid.Rows.TopVisibleRow;
                        var rowBottom = _grid.Rows.BottomFullyVisibleRow;

                        if (rowTop != null && rowBottom != null)
                        {
                            var lastTopVisibleRowIndex = rowTop.VisibleIndex;
                            var lastBottomVisibleRowIndex = rowBottom.VisibleIndex;

                            _grid._gridScrollControl.SetVerticalOffset(_grid._gridScrollControl.VerticalOffset + _lassoYScroll);
                            _grid._gridScrollControl.SetHorizontalOffset(_grid._gridScrollControl.HorizontalOffset + _lassoXScroll);

                            rowTop = _grid.Rows.TopVisibleRow;
                            rowBottom = _grid.Rows.BottomFullyVisibleRow;

                            if (rowTop != null && rowBottom != null)
                            {
                                var topVisibleRowIndex = rowTop.VisibleIndex;
                                var bottomVisibleRowIndex = rowBottom.VisibleIndex;

                                // Scrolling up selects the newly revealed top rows. If the top
                                // index goes from 10 to 7, rows 7, 8 and 9 are selected.
                                // Otherwise, scrolling down selects from the old bottom index to
                                // the new one inclusive, so 30 to 33 selects rows 30 through 33.
                                if (topVisibleRowIndex < lastTopVisibleRowIndex)
                                {
                                    for (var vi = topVisibleRowIndex; vi < lastTopVisibleRowIndex; vi++)
                                    {
                                        var row = _grid.Rows[vi];
                                        if (row != null)
                                        {
                                            _grid.FocusedRow = null;
                                            row.Selected = true;
                                            // Marks the lasso as scrolled, so DoLassoSelection
                                            // stops clearing the selection and these rows stay
                                            // selected.
                                            _lassoScrolled = true;
                                        }
                                    }
                                }
                                else if (lastBottomVisibleRowIndex < bottomVisibleRowIndex)
                                {
                                    for (var vi = lastBottomVisibleRowIndex; vi <= bottomVisibleRowIndex; vi++)
                                    {
                                        var row = _grid.Rows[vi];
                                        if (row != null)
                                        {
                                            _grid.FocusedRow = null;
                                            row.Selected = true;
                                            _lassoScrolled = true;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    /// <summary>
                    /// Redraws the selection only if a lasso could have been drawn. Clearing
                    /// `_dragRowStartPoint` also stops DoMouseMove from starting a new row drag
                    /// until a start point is set again.
                    /// </summary>
                    private void CancelLassoSelection()
                    {
                        if (_dragRowStartPoint != null || _lastLassoPoint != null)
                        {
                            InvalidateSelection();
                        }
                        _dragRowStartPoint = null;
                        _lastLassoPoint = null;

                        // Only a Lasso state is reset here, so other operations are unaffected by
                        // this call.
                        if (_state == State.Lasso) _state = State.None;

                        if (_dragRowTimer != null)
                        {
                            _dragRowTimer.Stop();
                            _dragRowTimer = null;
                        }

                        if (_scrollTimer != null)
                        {
                            _scrollTimer.Stop();
                            _scrollTimer = null;
                        }

                        _lassoScrolled = false;
                    }

                    /// <summary>
                    /// Invalidates selection.
                    /// </summary>
                    private void InvalidateSelection()
                    {
                        _grid._gridScrollControl.InvalidateSelection();
                    }

                    /// <summary>
                    /// The lasso rectangle at the live mouse position; outside the Lasso state this
                    /// is Rect.Empty.
                    /// </summary>
                    public Rect LassoBounds
                    {
                        get { return GetLassoBounds(Mouse.GetPosition(_grid)); }
                    }

                    /// <summary>
                    /// Clamps the point to the content area, minus the row selector when it is
                    /// visible and shrunk by 1 on each side. It then builds a rectangle from the
                    /// unclamped start point to the clamped point. Start (100,50) and point
                    /// (40,200) give X=40, Y=50, Width=60, Height=150.
                    /// </summary>
                    private Rect GetLassoBounds(Point pt)
                    {
                        switch (_state)
                        {
                            case State.Lasso:
                                if (_dragRowStartPoint != null)
                                {
                                    var rect = _grid._gridScrollControl.ContentBounds;
                                    rect.X += _grid.RowSelectorVisible ? _grid.RowSelectorWidth : 0;
                                    rect.Width -= _grid.RowSelectorVisible ? _grid.RowSelectorWidth : 0;
                                    rect.Inflate(-1, -1);

                                    pt.X = Math.Max(pt.X, rect.Left);
                                    pt.X = Math.Min(pt.X, rect.Right);
                                    pt.Y = Math.Max(pt.Y, rect.Top);
                                    pt.Y = Math.Min(pt.Y, rect.Bottom);

                                    var rectangle = new
                                        Rect(Math.Min(pt.X, _dragRowStartPoint.Value.X),
                                             Math.Min(pt.Y, _dragRowStartPoint.Value.Y),
                                             Math.Abs(pt.X - _dragRowStartPoint.Value.X),
                                             Math.Abs(pt.Y - _dragRowStartPoint.Value.Y));
                                    return rectangle;
                                }
                                break;

                        }
                        return Rect.Empty;
                    }

                    #endregion

                    #region Column Drag

                    /// <summary>
                    /// Hides both floating visuals, stops `_dragColumnTimer` and clears the drag
                    /// fields. It runs at the start of each column drag, so no state carries over
                    /// from an earlier one.
                    /// </summary>
                    private void CancelColumnDragging()
                    {
                        _draggingImageBounds = default(Rect);
                        _grid._draggingColumn.Visibility = Visibility.Hidden;
                        _grid._draggingImage.Visibility = Visibility.Hidden;
                        _dragColumnTimer.Stop();
                        _draggingColumn = null;
                        _draggingHeaderRectangle = Rect.Empty;
                    }

                    /// <summary>
                    /// Captures the mouse without calling CanCapture, unlike the lasso. The
                    /// floating header is arranged over the column's full virtual bounds, while the
                    /// header's visible bounds are kept for drop tests.
                    /// </summary>
                    private void BeginColumnDrag()
                    {
                        CancelColumnDragging();

                        var constructor = _grid._impl;
                        constructor.IsMouseCaptured = true;
                        _grid.CaptureMouse();

                        _draggingColumn = _grid.HitTests.ColumnTest(_startResizePoint);

                        var bounds = _grid.HitTests.ColumnVirtualBoundsTest(_startResizePoint);
                        if (_draggingColumn != null && _draggingColumn.Header != null && bounds.Width > 0 && bounds.Height > 0)
                        {
                            _draggingHeaderRectangle = _grid.HitTests.HeaderVisibleBoundsTest(_startResizePoint);

                            _grid._draggingColumn.Column = _draggingColumn;
                            _grid._draggingColumn.Arrange(bounds);
                            _draggingImageBounds = bounds;

                            _grid._draggingColumn.Visibility = Visibility.Visible;

                            // Stopping before starting restarts the timer's interval from now.
                            _dragColumnTimer.Stop();
                            _dragColumnTimer.Start();
                        }
                        else
                            _draggingHeaderRectangle = default(Rect);
                    }

                    /// <summary>
                    /// On each tick with the left button held, it scrolls a neighbouring column
                    /// into view when the pointer is past the grid's right edge or left of the
                    /// header's indent. Once the button is released, the timer stops itself.
                    /// </summary>
                    public void OnDragColumnTick(object sender, EventArgs e)
                    {
                        if (Equals(MouseButtonState.Pressed, Mouse.LeftButton))
                        {
                            var pt = Mouse.GetPosition(_grid);

                            // Only a lower Y limit is checked: the top of the column row, which is
                            // the header top plus the group panel height when the panel is
                            // visible. There is no upper Y limit.
                            var headerWidthRectangle = (_draggingColumn != null && _draggingColumn.Header != null && _draggingHeaderRectangle.Width > 0 && _draggingHeaderRectangle.Height > 0)
                                ? (pt.Y >= _draggingHeaderRectangle.Y + (_draggingColumn.Header.VisibleGroupPanel ? _draggingColumn.Header.GroupPanelHeight : 0))
                                : false;

                            if (headerWidthRectangle)
                            {
                                // The left edge is the hierarchical indent for the header's level
                                // minus 1, plus the row selector width with negative widths
                                // treated as 0.
                                var left = Helper.HierarchicalIndent(_grid, _draggingColumn.Header.Level - 1) + (_grid.RowSelectorVisible ? Math.Max(0, _grid.RowSelectorWidth) : 0);
                                var gridColumnWidth = _grid.ActualWidth;
                                if (pt.X > gridColumnWidth)
                                {
                                    var column = RightDraggingColumnToEnsureVisible();
                                    if (column != null)
                                    {
                                        column.EnsureVisible();
                                        return;
                                    }
                                }
                                else if (pt.X < left)
                                {
                                    var column = LeftDraggingColumnToEnsureVisible();
                                    if (column != null)
                                    {
                                        column.EnsureVisible();
                                        return;
                                    }
                                }
                            }
                        }
                        else
                            _dragColumnTimer.Stop();
                    }

                    /// <summary>
                    /// The column is first hidden and ungrouped if the pointer, read live from
                    /// Mouse, not from newLocation, is more than removeDistance below the header.
                    /// Then the drop point decides: the bottom ColumnPanelHeight of the header is
                    /// the column panel, and the part above it is the group area.
                    /// </summary>
                    private void EndDragColumn(Point newLocation)
                    {
                        if (_draggingColumn != null && _draggingColumn.Header != null)
                        {
                            var cancelled = MakeColumnInvisible();
                            if (cancelled)
                            {
                                _draggingColumn.Visible = false;
                                _draggingColumn.Grouped = false;
                            }

                            var headerVisualBounds = _draggingHeaderRectangle.Contains(newLocation)&&newLocation.Y >= _draggingHeaderRectangle.Bottom - _draggingColumn.Header.ColumnPanelHeight;

                            var groupAreaVisualBounds = !headerVisualBounds && _draggingHeaderRectangle.Contains(newLocation) &&
                                                        newLocation.Y < _draggingHeaderRectangle.Bottom - _draggingColumn.Header.ColumnPanelHeight;

                            // A reorder happens only when the header has no visible columns or
                            // CanShowInsertionArrows allows it. Either way, the column ends up
                            // visible and ungrouped.
                            if (headerVisualBounds && (_draggingColumn.Header.VisibleColumns.Count == 0 || CanShowInsertionArrows()))
                            {
                                var colRect = _grid.HitTests.ColumnVisibleBoundsTest(new Point(newLocation.X, newLocation.Y));
                                var col = _grid.HitTests.ColumnTest(new Point(newLocation.X, newLocation.Y));
                                if (col != null && colRect.Width > 0 && colRect.Height > 0)
                                {
                                    int newVisibleIndex;
                                    // On a right-half drop, moving the column from index 5 onto
                                    // column 2 gives 2+1=3, just after it, while moving from 1
                                    // onto 4 gives 4. On a left-half drop, moving from 1 onto 4
                                    // gives 4-1=3, and moving from 5 onto 2 gives 2.
                                    if (newLocation.X >= colRect.X + colRect.Width/2)
                                    {
                                        newVisibleIndex = col.VisibleIndex +
                                                          (col.VisibleIndex < _draggingColumn.VisibleIndex ? 1 : 0);
                                    }
                                    else
                                    {
                                        newVisibleIndex = col.VisibleIndex -
                                                          (col.VisibleIndex > _draggingColumn.VisibleIndex ? 1 : 0);
                                    }
                                    // A column that is currently invisible gets one added to the
                                    // computed index before it is made visible.
                                    newVisibleIndex += _draggingColumn.Visible ? 0 : 1;

                                    _draggingColumn.Visible = true;
                                    if (newVisibleIndex != _draggingColumn.VisibleIndex)
                                        _draggingColumn.VisibleIndex = newVisibleIndex;
                                }
                                _draggingColumn.Visible = true;
                                _draggingColumn.Grouped = false;
                            }
                            else if (groupAreaVisualBounds)
                            {
                                bool after;
                                Column column;
                                Rect bounds;
                                // Within the group area, the drop index is adjusted for a column
                                // that is already grouped. If it sits at group 0 and is dropped on
                                // the left half of chip 2, the index becomes 1. An ungrouped
                                // column dropped on the right half of chip 1 gets index 2.
                                var groupIndex = HitGroupIndexTest(newLocation, out after, out column, out bounds);
                                if (groupIndex >= 0)
                                {
                                    if (_draggingColumn.Grouped)
                                    {
                                        if (!after && _draggingColumn.GroupIndex < groupIndex) groupIndex--;
                                        else if (after && _draggingColumn.GroupIndex > groupIndex) groupIndex++;
                                    }

                                    groupIndex += _draggingColumn.Grouped || !after ? 0 : 1;
                                    groupIndex = Math.Max(0, groupIndex);
                                }

                                // Only groupable columns are grouped, and grouping also hides the
                                // column. If no group index was found (-1), the column is grouped
                                // but its GroupIndex is left unchanged.
                                if (_draggingColumn.Groupable)
                                {
                                    _draggingColumn.Grouped = true;

                                    if (groupIndex >= 0)
                                        _draggingColumn.GroupIndex = groupIndex;

                                    _draggingColumn.Visible = false;
                                }
                            }
                        }
                    }

                    /// <summary>
                    /// Requires the pointer to be inside the header rectangle, extended
                    /// removeDistance below it. In the column row, it is true when a column lies
                    /// under the pointer. In the group panel, it is true when the hit group index
                    /// differs from the column's own. Both cases also require a start point with X
                    /// &gt; 0 and Y &gt; 0.
                    /// </summary>
                    private bool CanShowInsertionArrows()
                    {
                        if (_draggingColumn == null)
                            return false;

                        var horizontal = _startResizePoint.X > 0;
                        var vertical = _startResizePoint.Y > 0;

                        var pt = Mouse.GetPosition(_grid);
                        var headerWidthRectangle = _draggingHeaderRectangle.Height > 0 && _draggingHeaderRectangle.Width > 0 &&
                                                   pt.Y >= _draggingHeaderRectangle.Y &&
                                                   pt.Y <= _draggingHeaderRectangle.Bottom + removeDistance &&
                                                   pt.X >= _draggingHeaderRectangle.X &&
                                                   pt.X <= _draggingHeaderRectangle.Right;
                        if (headerWidthRectangle)
                        {
                            var rect = _grid.HitTests.ColumnVirtualBoundsTest(pt);

                            if (pt.Y >= _draggingHeaderRectangle.Y + (_draggingColumn.Header.VisibleGroupPanel ? _draggingColumn.Header.GroupPanelHeight : 0))
                            {
                                //Column
                                if (rect.Width > 0 && rect.Height > 0)
                                {
                                    // The column is looked up at the pointer's X and the top of
                                    // its virtual bounds, so the result does not depend on the
                                    // pointer's height within the header.
                                    var column = _grid.HitTests.ColumnTest(new Point(pt.X, rect.Y));
                                    if (column != null)
                                        return horizontal && vertical;
                                }
                            }
                            else
                            {
                                bool after;
                                Column c;
                                Rect columnRect;
                                var groupIndex = HitGroupIndexTest(pt, out after, out c, out columnRect);
                                if (groupIndex >= 0)
                                {
                                    if (groupIndex != _draggingColumn.GroupIndex)
                                        return horizontal && vertical;
                                }
                            }
                        }
                        return false;
                    }

                    /// <summary>
                    /// Lays out grouped columns as chips starting 5 past the header's left edge
                    /// (after the row selector), each Width wide with 10 between them. With widths
                    /// 80 and 60, chip 0 spans 5–85 and chip 1 spans 95–155. At x=30 the result is
                    /// index 0, after=false; at x=70, index 0, after=true; at x=90, index 1,
                    /// after=false; at x=200, index 2, after=true. It returns -1 when no header is
                    /// hit or the bounds are empty.
                    /// </summary>
                    private int HitGroupIndexTest(Point location, out bool after, out Column column, out Rect columnRect)
                    {
                        after = false;
                        var groupIndex = -1;

                        column = null;
                        var bounds = _grid.HitTests.HeaderVisibleBoundsTest(location);
                        columnRect = default(Rect);
                        bounds.X += _grid.RowSelectorVisible ? _grid.RowSelectorWidth : 0;
                        // The row selector width subtracted is capped at the current width, so the
                        // width cannot go negative.
                        bounds.Width -= Math.Min(bounds.Width, _grid.RowSelectorVisible ? _grid.RowSelectorWidth : 0);

                        var header = _grid.HitTests.HeaderTest(location);
                        if (header != null && bounds.Width > 0 && bounds.Height > 0)
                        {
                            var x = bounds.X + 5;
                            groupIndex = 0;
                            for (var i = 0; i < header.GroupedColumns.Count; i++)
                            {
                                column = header.GroupedColumns[i];
                                // columnRect gets only X and Width; its Y and Height stay 0, and
                                // column holds the last chip examined.
                                columnRect = new Rect(x, 0, column.Width, 0);

                                if (location.X < x + column.Width/2)
                                {
                                    after = false;
                                    break;
                                }
                                else if (location.X < x + column.Width)
                                {
                                    after = true;
                                    break;
                                }
                                else
                                {
                                    x += column.Width + 10;
                                    after = true;
                                    groupIndex++;
                                }
                            }
                        }
                        return groupIndex;
                    }

                    /// <summary>
                    /// Returns true when the live pointer is more than removeDistance below the
                    /// bottom of a non-empty header rectangle. EndDragColumn then hides and
                    /// ungroups the column.
                    /// </summary>
                    private bool MakeColumnInvisible()
                    {
                        if (_draggingColumn != null)
                        {
                            var horizontal = _draggingHeaderRectangle.Width > 0;
                            if (horizontal && _draggingHeaderRectangle.Height > 0)
                            {
                                var pt = Mouse.GetPosition(_grid);
                                var result = (pt.Y - _draggingHeaderRectangle.Bottom) > removeDistance;
                                return result;
                            }
                        }
                        return false;
                    }

                    #endregion
                }

                #endregion
            }
        }
