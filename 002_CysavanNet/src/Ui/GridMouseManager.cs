/*
 * Handles mouse movement and double-clicks over the grid. It turns pointer positions into cursor
 * shapes, hot-cell and current-cell updates, tooltips, and the start and progress of drag
 * operations. DoMouseMove is the hub: with nothing captured it picks a cursor from the hit-test
 * region and, once a held left button moves far enough from the stored press point, starts
 * drag-and-drop or lasso selection; with capture it dispatches on the shared _state to resizing,
 * column dragging, lasso or drag-and-drop. Lasso selection keeps the press point and last lasso
 * point, and uses two WinForms timers to repaint and auto-scroll; CancelLassoSelection clears
 * them. Column dragging builds a floating caption image and indicator arrows in BeginColumnDrag,
 * moves them in DoDragColumn and applies visibility, order or grouping in EndDragColumn.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Cysavan.Net.Ui
{
    public partial class Grid : Control
    {
        internal partial class GridMouseManager
        {
            /// <summary>
            /// buttons is nullable, and null is handled differently per branch: the capture-cancel
            /// check ignores it, a lasso keeps running with it, and drag-and-drop is not ended by
            /// it.
            /// </summary>
            public void DoMouseMove(Point location, MouseButtons? buttons)
            {
                UpdateHotColumn(location);
                var hitTest = grid.HitTests.CellTest(location);
                // No cell is hot while a cell is being edited or when edit-in-place is off;
                // otherwise the hot cell is the cell under the pointer, which may be null.
                var hotCell = grid.impl.editingCell != null
                    ? null
                    : grid.EditInPlace.Enabled ? hitTest : null;
                SetHotCell(hotCell);
                if (hotCell != null)
                {
                    // Stop followed by Start restarts the timer, so its interval counts from the
                    // latest move over a cell rather than from the first one.
                    grid.impl.cellPartialTextTimer.Stop();
                    grid.impl.cellPartialTextTimer.Start();
                }
                else
                {
                    // Off every cell the timer is stopped so it does not tick for a cell the
                    // pointer has left.
                    grid.impl.cellPartialTextTimer.Stop();
                }
                // The current cell gets the raw hit-test result, even while editing or with
                // edit-in-place off.
                SetCurrentCell(hitTest);

                // Without capture the code only picks a cursor and decides whether a pending press
                // becomes a drag; with capture it drives the operation recorded in _state.
                if (!IsCaptured)
                {
                    var ht = grid.HitTest(location);
                    switch (ht)
                    {
                        case HitTestInfo.CellHorizontalSeparator:
                            // Over an editable cell with edit-in-place on, the arrow wins so the
                            // separator does not look draggable; otherwise a horizontal split is
                            // shown only if rows are resizable from the row selector and
                            // CanResizeCell agrees.
                            if (hitTest != null && grid.EditInPlace.Enabled && hitTest.Editable)
                                Cursor.Current = Cursors.Arrow;
                            else if (grid.RowSelector.Resizable && CanResizeCell(hitTest))
                                Cursor.Current = Cursors.HSplit;
                            break;
                        case HitTestInfo.RowSeparator:
                        // A group row uses the same cursor rule as a row separator.
                        case HitTestInfo.GroupRow:
                            if (grid.RowSelector.Resizable)
                                Cursor.Current = Cursors.HSplit;
                            break;
                        case HitTestInfo.CellVerticalSeparator:
                            if (hitTest != null && grid.EditInPlace.Enabled && hitTest.Editable)
                            {
                                Cursor.Current = Cursors.Arrow;
                                break;
                            }
                            // The vertical split needs the cell, its column and its header to
                            // allow resizing, and the header must be hidden, so a column can be
                            // resized from its cells when the header row is not shown.
                            if (hitTest != null && CanResizeCell(hitTest) && hitTest.Column.Resizable &&
                                hitTest.Column.Header.CanResizeColumns && !hitTest.Column.Header.Visible)
                                Cursor.Current = Cursors.VSplit;
                            break;
                        case HitTestInfo.ColumnSeparator:
                            // On a header separator the column owning that separator is resolved
                            // first; a null result leaves the cursor unchanged.
                            var column = grid.HitTests.ColumnSeparatorTest(location);

                            if (column != null && column.Header != null && column.Header.CanResizeColumns &&
                                column.Resizable)
                                Cursor.Current = Cursors.VSplit;
                            break;
                        default:
                            Cursor.Current = Cursors.Arrow;
                            // A drag can begin only when a press point was stored and the left
                            // button is still reported as held.
                            if (_dragRowStartPoint != null && buttons != null && (buttons.Value & MouseButtons.Left) != 0)
                            {
                                // The threshold is strictly more than 5 pixels on either axis: a
                                // press at (100,40) moved to (105,40) stays a click, while
                                // (106,40) starts a drag.
                                if (Math.Abs(_dragRowStartPoint.Value.X - location.X) > 5 ||
                                    Math.Abs(_dragRowStartPoint.Value.Y - location.Y) > 5)
                                {
                                    // When _dragStartSelected is set and drag-and-drop is enabled,
                                    // drag-and-drop takes priority over lasso selection.
                                    if (_dragStartSelected && grid.impl.DragAndDrop.Enabled)
                                    {
                                        DoDragAndDrop();
                                        break;
                                    }
                                    // Lasso selection needs lasso, selection and multiple
                                    // selection all enabled.
                                    if (grid.Selection.LassoSelectionEnabled && grid.Selection.Enabled &&
                                        grid.Selection.MultipleEnabled)
                                    {
                                        BeginLassoSelection(location);
                                        break;
                                    }
                                    // If neither drag kind starts, and
                                    // _dragPreventSelectionChanging is set, focus and selection
                                    // are updated for the cell under the original press point, not
                                    // the current pointer.
                                    if (_dragPreventSelectionChanging)
                                        UpdateFocusAndSelection(grid.HitTests.CellTest(_dragRowStartPoint.Value), true);
                                }
                            }
                            else if (_dragPreventSelectionChanging && _dragRowStartPoint != null)
                            {
                                // The same update runs when a press point exists but the left
                                // button is no longer held or no button state was passed.
                                UpdateFocusAndSelection(grid.HitTests.CellTest(_dragRowStartPoint.Value), true);
                            }

                            break;
                    }
                }
                else
                {
                    if (buttons != null)
                    {
                        var tmp = buttons.Value & MouseButtons.Left;
                        // A captured operation that depends on the left button is cancelled on the
                        // first move that reports it released; the switch below then sees whatever
                        // state Cancel leaves.
                        if (tmp == 0 &&
                            (_state == State.ColumnResize
                             || _state == State.ColumnButtonDown
                             || _state == State.ColumnDrag
                             || _state == State.RowResize
                             || _state == State.Lasso
                             || _state == State.DragAndDrop
                            ))
                        {
                            Cancel();
                        }
                    }
                    switch (_state)
                    {
                        case State.ColumnResize:
                            ResizeColumn();
                            break;
                        case State.RowResize:
                            // ResizeRow reads the cursor position itself and does not use
                            // location.
                            ResizeRow();
                            break;
                        case State.ColumnButtonDown:
                            // A pressed header becomes a column drag at 5 pixels of movement on
                            // either axis; unlike the row-drag check above, exactly 5 is already
                            // enough here.
                            if (Math.Abs(location.X - startPoint.X) >= 5 ||
                                Math.Abs(location.Y - startPoint.Y) >= 5)
                            {
                                // The column is looked up at the press point, not the current one,
                                // so the header originally pressed is the one dragged; a
                                // non-movable column stays in ColumnButtonDown.
                                var colVis = grid.HitTests.ColumnTest(startPoint);
                                if (colVis != null && colVis.Movable)
                                {
                                    _state = State.ColumnDrag;
                                    BeginColumnDrag();
                                }
                            }
                            break;
                        case State.ColumnDrag:
                            DoDragColumn(location);
                            break;
                        case State.Lasso:
                            // The lasso keeps following the pointer while the left button is held
                            // or no button state is given.
                            if (buttons == null || (buttons.Value & MouseButtons.Left) != 0)
                            {
                                DoLassoSelection(location);
                            }
                            else
                            {
                                Cancel();
                            }
                            break;
                        case State.DragAndDrop:
                            // Drag-and-drop is only ended here by a move reporting the left button
                            // released.
                            if (buttons != null && (buttons.Value & MouseButtons.Left) == 0 )
                            {
                                Cancel();
                            }
                            break;
                    }
                }

                // tool tips
                if (!IsCaptured && grid.impl._tooltips != null && grid.Tooltips.TooltipEnabled)
                {
                    // Tooltips react only when the pointer reaches a different cell than the one
                    // currently tracked, so moves within one cell do not re-show it.
                    if (hitTest != null && !Equals(hitTest, grid.Tooltips.CurrentCell))
                    {
                        var tt = hitTest.TooltipMessage;
                        // A cell with a message shows it for TooltipDuration; a cell without one
                        // hides the tooltip only if the previously tracked cell had a message.
                        if (!string.IsNullOrEmpty(tt))
                            grid.Tooltips.ShowTooltip(hitTest, tt, grid.Tooltips.TooltipDuration);
                        else if (grid.Tooltips.CurrentCell != null &&
                                 !string.IsNullOrEmpty(grid.Tooltips.CurrentCell.TooltipMessage))
                            grid.Tooltips.HideTooltip();
                    }
                    // Leaving every cell always hides the tooltip.
                    if (hitTest == null)
                        grid.Tooltips.HideTooltip();
                }
            }

            /// <summary>
            /// In design mode no drag starts and _state is left as is, but
            /// _dragPreventSelectionChanging is cleared in both cases, so DoMouseMove does not
            /// apply the deferred selection update afterwards.
            /// </summary>
            void DoDragAndDrop()
            {
                if (!grid.DesignMode)
                {
                    _state = State.DragAndDrop;
                    grid.impl.DoDragDrop();
                }
                _dragPreventSelectionChanging = false;
            }

            /// <summary>
            /// Any earlier row timer is disposed first, so one 10 ms timer drives the lasso; its
            /// handler re-reads the cursor each tick, so the lasso and auto-scroll keep updating
            /// when no mouse-move events arrive.
            /// </summary>
            void BeginLassoSelection(Point location)
            {
                if (!grid.DesignMode)
                {
                    if (_dragRowTimer != null)
                    {
                        _dragRowTimer.Dispose();
                        _dragRowTimer = null;
                    }
                    _dragRowTimer = new Timer();
                    _dragRowTimer.Interval = 10;
                    _dragRowTimer.Tick += delegate { DoLassoSelection(grid.PointToClient(Cursor.Position)); };
                    _dragRowTimer.Start();
                    // _state must be Lasso before the first DoLassoSelection call, which does
                    // nothing in any other state.
                    _state = State.Lasso;
                    DoLassoSelection(location);
                }
            }

            /// <summary>
            /// Repaints the union of the old and new lasso rectangles and sets each row's Selected
            /// flag from whether its bounds intersect the new rectangle.
            /// </summary>
            void DoLassoSelection(Point pt)
            {
                if (_state == State.Lasso && _dragRowStartPoint != null)
                {
                    // The first call, with no previous point, and calls with an unchanged point
                    // only invalidate LassoBounds; rows are updated from the first changed point
                    // on.
                    if (_lastLassoPoint != null && !Equals(_lastLassoPoint.Value, pt))
                    {
                        var bounds = GetLassoBounds(pt);
                        var lastControlBounds = GetLassoBounds(_lastLassoPoint.Value);
                        // The union of old and new rectangles plus a one-pixel margin covers both
                        // where the lasso was and where it is now, so a shrinking lasso also
                        // erases its old edges.
                        var displayRect = Rectangle.Union(bounds, lastControlBounds);
                        displayRect.Inflate(1, 1);
                        grid.Invalidate(displayRect);
                        Cysavan.Net.Internal.Node lastNode = null;
                        // Rows are found by scanning each y of the repaint area inclusively;
                        // lastNode skips consecutive pixels that hit the same node, so each row is
                        // tested once per run of pixels instead of once per pixel.
                        for (var y = displayRect.Top; y <= displayRect.Bottom; y++)
                        {
                            var node = grid.impl.ScrollableContext.Layout.HitTest(y);
                            if (!ReferenceEquals(lastNode, node))
                            {
                                var row = node != null ? node.Row : null;
                                if (row != null)
                                {
                                    // Rows inside the repaint area but outside the new lasso are
                                    // deselected, which is how shrinking the lasso unselects rows.
                                    row.Selected = row.Bounds.IntersectsWith(bounds);
                                }
                            }
                            lastNode = node;
                        }

                        // Outside the client area the first call creates a scroll timer with a
                        // 2000 ms first delay; each later call with a new point still outside
                        // shortens it to 100 ms.
                        if (!grid.ClientRectangle.Contains(pt))
                        {
                            if (_scrollTimer == null)
                            {
                                // Scroll steps restart at zero whenever a new scroll timer is
                                // created.
                                _lassoXScroll = _lassoYScroll = 0;
                                _scrollTimer = new Timer();
                                _scrollTimer.Interval = 2000;
                                _scrollTimer.Tick += delegate { DoLassoScroll(); };
                                _scrollTimer.Start();
                            }
                            else
                            {
                                _scrollTimer.Interval = 100;
                            }
                        }
                        else if (_scrollTimer != null)
                        {
                            // Moving back inside the client area stops auto-scrolling by disposing
                            // the timer.
                            _scrollTimer.Dispose();
                            _scrollTimer = null;
                        }
                    }
                    else
                    {
                        grid.Invalidate(LassoBounds);
                    }
                    // The point is saved in both branches, so the next call compares against it.
                    _lastLassoPoint = pt;
                }
            }

            /// <summary>
            /// Scroll steps grow while the pointer stays outside: each tick adds 1 to the vertical
            /// step, capped at 200, and 5 to the horizontal, capped at 60. Steps are not reset
            /// while the timer lives, so moving from below to above first slows the scroll before
            /// reversing it. Example: three ticks below the area give vertical steps 1, 2 and 3,
            /// moving the position by 6 in total.
            /// </summary>
            void DoLassoScroll()
            {
                var pt = grid.PointToClient(Cursor.Position);
                if (pt.Y < grid.ClientRectangle.Top)
                {
                    _lassoYScroll = Math.Max(-200, _lassoYScroll - 1);
                }
                if (pt.X < grid.ClientRectangle.Left)
                {
                    _lassoXScroll = Math.Max(-60, _lassoXScroll - 5);
                }

                if (pt.Y > grid.ClientRectangle.Bottom)
                {
                    _lassoYScroll = Math.Min(200, _lassoYScroll + 1);
                }
                if (pt.X > grid.ClientRectangle.Right)
                {
                    _lassoXScroll = Math.Min(60, _lassoXScroll + 5);
                }

                // The visible index range is read before and after scrolling to find rows that
                // scrolled into view.
                var minVisibleBefore = grid.impl.ScrollableContext.Layout.FirstVisibleIndex;
                var maxVisibleBefore = grid.impl.ScrollableContext.Layout.BottomVisibleIndex;
                grid.ScrollManager.VerticalPosition += _lassoYScroll;
                grid.ScrollManager.HorizontalPosition += _lassoXScroll;

                var minVisibleAfter = grid.impl.ScrollableContext.Layout.FirstVisibleIndex;
                var maxVisibleAfter = grid.impl.ScrollableContext.Layout.BottomVisibleIndex;

                // Scrolling up selects rows from the new first visible index up to, but not
                // including, the old one: first visible 10 before and 7 after selects rows 7, 8
                // and 9.
                if (minVisibleAfter < minVisibleBefore)
                {
                    for (var i = minVisibleAfter; i < minVisibleBefore; i++)
                    {
                        // Rows returned as null by the indexer are skipped.
                        var newVisbleRow = grid.Rows[i];
                        if (newVisbleRow != null)
                            newVisbleRow.Selected = true;
                    }
                }
                else if (maxVisibleBefore < maxVisibleAfter)
                {
                    // Scrolling down selects from the old bottom index through the new one
                    // inclusive, e.g. 20 to 23 selects four rows. Only one direction is handled
                    // per tick, scrolling up taking precedence; these rows are selected without a
                    // bounds test.
                    for (var i = maxVisibleBefore; i <= maxVisibleAfter; i++)
                    {
                        var newVisbleRow = grid.Rows[i];
                        if (newVisbleRow != null)
                            newVisbleRow.Selected = true;
                    }
                }
            }

            /// <summary>
            /// Repaints the whole grid only if a lasso was pending or drawn, and clears both
            /// points. _state returns to None only if it was Lasso, so other operations keep their
            /// state. Both timers are disposed so no further ticks run.
            /// </summary>
            void CancelLassoSelection()
            {
                if (_dragRowStartPoint != null || _lastLassoPoint != null)
                {
                    grid.Invalidate();
                }
                _dragRowStartPoint = null;
                _lastLassoPoint = null;
                if (_state == State.Lasso)
                    _state = State.None;

                if (_dragRowTimer != null)
                {
                    _dragRowTimer.Dispose();
                    _dragRowTimer = null;
                }
                if (_scrollTimer != null)
                {
                    _scrollTimer.Dispose();
                    _scrollTimer = null;
                }
            }

            /// <summary>
            /// Returns the rectangle between the press point and pt, with pt clamped inside the
            /// scrollable area minus the row selector and a one-pixel inset; returns
            /// Rectangle.Empty when no lasso is active.
            /// </summary>
            Rectangle GetLassoBounds(Point pt)
            {
                if (_state == State.Lasso && _dragRowStartPoint != null)
                {
                    var target = grid.impl.ScrollableContext.Bounds;

                    // When pt lies within the footer strip at the bottom of the scrollable area,
                    // the footer height is removed from the clamp area so the lasso stops above
                    // the footer.
                    if (grid.FooterEnabled && grid.Headers.Count > 0 &&
                        (pt.Y <= target.Bottom && pt.Y >= (target.Bottom - grid.FooterHeight)))
                    {
                        target.Height -= grid.FooterHeight;
                    }
                    var rowSelectorWidth = grid.RowSelector.Visible ? grid.RowSelector.Width : 0;
                    target.X += rowSelectorWidth;
                    target.Width -= rowSelectorWidth;
                    target.Inflate(-1, -1);
                    // Example: bounds at x 0 width 500 with a 30-pixel row selector become x 30
                    // width 470, then 31 to 499 after the inset, so a pointer at x 600 clamps to
                    // 499 and one at x 10 to 31.
                    pt.X = Math.Max(pt.X, target.Left);
                    pt.X = Math.Min(pt.X, target.Right);
                    pt.Y = Math.Max(pt.Y, target.Top);
                    pt.Y = Math.Min(pt.Y, target.Bottom);
                    // Only pt is clamped; the press point is used as stored, and the size is the
                    // absolute distance on each axis.
                    target = new Rectangle(Math.Min(pt.X, _dragRowStartPoint.Value.X),
                        Math.Min(pt.Y, _dragRowStartPoint.Value.Y),
                        Math.Abs(pt.X - _dragRowStartPoint.Value.X),
                        Math.Abs(pt.Y - _dragRowStartPoint.Value.Y));

                    return target;
                }
                return Rectangle.Empty;
            }

            /// <summary>
            /// Only left double-clicks count. They act when nothing is captured or when a row or
            /// column resize is in progress, so a double-click on a separator still auto-sizes
            /// while a resize capture is active.
            /// </summary>
            public void DoMouseDoubleClick(MouseEventArgs e)
            {
                UpdateHotColumn(e.Location);
                if (e.Button != MouseButtons.Left)
                    return;

                if (!IsCaptured || _state == State.ColumnResize || _state == State.RowResize)
                {
                    switch (grid.HitTest(e.Location))
                    {
                        // Double-clicking a cell, the empty area right of a row, or a group row
                        // toggles that row's expansion.
                        case HitTestInfo.Cell:
                        case HitTestInfo.RowEmptyRight:
                        case HitTestInfo.GroupRow:
                            var row = grid.HitTests.RowTest(e.Location);
                            if (row != null)
                                row.Expanded = !row.Expanded;
                            break;
                        case HitTestInfo.CellVerticalSeparator:
                            var cell = grid.HitTests.CellTest(e.Location);
                            if (cell != null && CanResizeCell(cell) && cell.Column.Resizable &&
                                cell.Column.Header.CanResizeColumns && !cell.Column.Header.Visible)
                            {
                                // Uses the same column and header checks as the vertical-split
                                // cursor in DoMouseMove, but without its editable-cell check.
                                cell._column.Adjust(true, true);
                            }
                            break;
                        case HitTestInfo.ColumnSeparator:
                            var column = grid.HitTests.ColumnSeparatorTest(e.Location);
                            // A header separator auto-adjusts its column unless a cell is being
                            // edited.
                            if (column != null && column.Resizable && (grid.impl.editingCell == null))
                            {
                                column.Adjust(true, true);
                            }
                            break;
                        case HitTestInfo.CellHorizontalSeparator:
                            var cell2 = grid.HitTests.CellTest(e.Location);
                            // A cell's horizontal separator auto-adjusts that cell's row when rows
                            // are resizable from the row selector and CanResizeCell agrees.
                            if (grid.RowSelector.Resizable && CanResizeCell(cell2) && cell2._row != null)
                                cell2._row.Adjust();

                            break;
                        case HitTestInfo.RowSeparator:
                            // A row separator auto-adjusts its row only while no cell is being
                            // edited.
                            if (grid.RowSelector.Resizable && (grid.impl.editingCell == null))
                            {
                                var row1 = grid.HitTests.RowSeparatorTest(e.Location);
                                if (row1 != null)
                                    row1.Adjust();
                            }

                            break;
                    }
                }
            }

            /// <summary>
            /// Cancels any earlier drag, finds the column at the press point, and creates the five
            /// indicator holders once and reuses them. It then renders the column caption into a
            /// bitmap, shows it as a floating image and starts a timer for auto-scrolling and arrow
            /// updates. Without a column, header or visible bounds, draggingHeaderRectangle is set
            /// empty, which the later size checks treat as no drag area.
            /// </summary>
            void BeginColumnDrag()
            {
                CancelColumnDragging();
                draggingColumn = grid.HitTests.ColumnTest(startPoint);
                var rect = grid.HitTests.ColumnVisibleBoundsTest(startPoint);
                if (draggingColumn != null && draggingColumn.Header != null && rect.Width > 0 &&
                    rect.Height > 0)
                {
                    draggingHeaderRectangle = grid.HitTests.HeaderVisibleBoundsTest(startPoint);
                    // indent is the left edge of the column area for this header's hierarchy
                    // level; the left arrow sits there and left auto-scroll triggers left of it.
                    var indent = PaintHelper.HierarchicalIndent(grid, draggingColumn.Header.Level);
                    if (arrowUp1 == null)
                    {
                        arrowUp1 = new Cysavan.Net.Internal.TransparentImageHolder();
                        arrowUp1.BackgroundImage = Resources.arrow_up;
                    }
                    if (arrowDown1 == null)
                    {
                        arrowDown1 = new Cysavan.Net.Internal.TransparentImageHolder();
                        arrowDown1.BackgroundImage = Resources.arrow_down;
                    }
                    if (arrowLeft1 == null)
                    {
                        arrowLeft1 = new Cysavan.Net.Internal.TransparentImageHolder();
                        arrowLeft1.BackgroundImage = Resources.arrow_left;
                    }
                    if (arrowRight1 == null)
                    {
                        arrowRight1 = new Cysavan.Net.Internal.TransparentImageHolder();
                        arrowRight1.BackgroundImage = Resources.arrow_right;
                    }
                    if (iconDelete1 == null)
                    {
                        iconDelete1 = new Cysavan.Net.Internal.TransparentImageHolder();
                        iconDelete1.BackgroundImage = Resources.icon_delete;
                    }

                    // zVisibleTop is the top of the column caption panel at the bottom of the
                    // header rectangle, and the side arrows are centred on that panel: header
                    // bottom 80 with a 24-pixel panel gives top 56, so a 16-pixel arrow goes at y
                    // 60.
                    var zVisibleTop = draggingHeaderRectangle.Bottom - draggingColumn.Header.ColumnPanelHeight;
                    arrowLeft1.Location = grid.PointToScreen(
                        new Point(indent, zVisibleTop + (draggingColumn.Header.ColumnPanelHeight - arrowLeft1.Height) / 2));
                    arrowRight1.Location = grid.PointToScreen(new Point(grid.ClientRectangle.Right - arrowRight1.Width,
                        zVisibleTop + (draggingColumn.Header.ColumnPanelHeight - arrowRight1.Height) / 2));
                    // The bitmap has the size of the column's visible part only.
                    draggingBitmap = new Bitmap(rect.Size.Width, rect.Size.Height);
                    using (var g = Graphics.FromImage(draggingBitmap))
                    {
                        var clipBounds = new Rectangle(0, 0, rect.Size.Width, rect.Size.Height);
                        var headerBounds = clipBounds;

                        // A visible column may be partly scrolled out, so the header bounds are
                        // shifted by the gap between virtual and visible x and widened to the full
                        // virtual width. The caption is then laid out for the whole column and the
                        // bitmap clips it: visible x 0 width 50 and virtual x -30 width 80 give
                        // headerBounds at x -30 width 80.
                        if (draggingColumn.Visible)
                        {
                            var visX = draggingColumn.Header.impl.GetVisibleXVector(draggingColumn);
                            var vritX = draggingColumn.Header.impl.GetVirtualXVector(draggingColumn);
                            headerBounds.X += vritX.X - visX.X;
                            headerBounds.Width = vritX.Width;
                        }

                        // The caption is painted through grid.OnPaintColumnCaption with the
                        // bitmap's Graphics, using the column's final caption appearance, text
                        // settings and image settings wrapped in proxy objects.
                        var e = new PaintColumnCaptionEventArgs(grid, draggingColumn.Header, draggingColumn,
                            new Cysavan.Net.Internal.ProxyAppearance(draggingColumn.Appearance.GetFinalCaptionAppearance(), (Cysavan.Net.Internal.ProxyAppearance.CallBack)null),
                            new Cysavan.Net.Internal.ProxyTextSettings(draggingColumn.Appearance.CaptionTextSettings, null),
                            draggingColumn.Appearance.CaptionTextAlignment,
                            new ImageSettings(draggingColumn.Appearance.CaptionImageSettings),
                            draggingColumn.Name, draggingColumn.CaptionImage, draggingColumn.Appearance.CaptionFont,
                            headerBounds, clipBounds, clipBounds, g, PaintPart.All, grid.impl.Render);

                        grid.OnPaintColumnCaption(e);
                    }

                    // The floating image is placed in screen coordinates, while
                    // draggingImageLocaion keeps the client location that DoDragColumn offsets
                    // from.
                    draggingImage1 = new Cysavan.Net.Internal.TransparentImageHolder();
                    draggingImage1.Location = grid.PointToScreen(rect.Location);
                    draggingImageLocaion = rect.Location;
                    draggingImage1.BackgroundImage = draggingBitmap;
                    draggingImage1.ShowNonActive();

                    // The timer starts with its default interval; the first tick sets
                    // timerInterval, and DoDragColumn resets it to initialTimerInterval on each
                    // move.
                    dragColumnTimer = new Timer();
                    dragColumnTimer.Start();
                    dragColumnTimer.Tick += delegate
                    {
                        // The handler reads the cursor itself because no mouse events arrive while
                        // the pointer rests outside the grid.
                        var mpt1 = grid.PointToClient(Cursor.Position);
                        UpdateHotColumn(mpt1);
                        dragColumnTimer.Interval = timerInterval;
                        var mpt = grid.PointToClient(Cursor.Position);
                        // Auto-scroll runs only while the pointer is at or below the group panel
                        // when grouping is on: right of the client area it reveals the column from
                        // RightDraggingColumnToEnsureVisible, left of indent the one from
                        // LeftDraggingColumnToEnsureVisible.
                        if (draggingColumn != null && draggingColumn.Header != null &&
                            draggingHeaderRectangle.Width > 0 && draggingHeaderRectangle.Height > 0 &&
                            mpt.Y >= draggingHeaderRectangle.Y + (draggingColumn.Header.GroupingEnabled
                                ? draggingColumn.Header.GroupPanelHeight
                                : 0))
                        {
                            if (draggingColumn != null)
                            {
                                if (mpt1.X > grid.ClientRectangle.Width)
                                {
                                    var r = RightDraggingColumnToEnsureVisible();
                                    if (r != null)
                                        r.EnsureVisible();
                                }
                                else if (mpt1.X < indent)
                                {
                                    var t = LeftDraggingColumnToEnsureVisible();
                                    if (t != null)
                                        t.EnsureVisible();
                                }
                            }
                        }

                        UpdateHeaderDragArrows();
                    };
                }
                else
                {
                    draggingHeaderRectangle = Rectangle.Empty;
                }
            }

            /// <summary>
            /// Moves the floating caption by the pointer's offset from the press point: pressed at
            /// (100,10) with the image at (80,0), a move to (130,25) puts it at client (110,15).
            /// </summary>
            void DoDragColumn(Point newLocation)
            {
                if (draggingImage1 != null && draggingColumn != null)
                {
                    draggingImage1.Location =
                        grid.PointToScreen(new Point(draggingImageLocaion.X + (newLocation.X - startPoint.X),
                            draggingImageLocaion.Y + (newLocation.Y - startPoint.Y)));

                    // The delete icon is centred on the floating image and shown only while
                    // MakeColumnInvisible reports that a drop here would hide the column.
                    iconDelete1.Location =
                        new Point(draggingImage1.Left + (draggingImage1.Width - iconDelete1.Width) / 2,
                            draggingImage1.Top + (draggingImage1.Height - iconDelete1.Height) / 2);
                    if (MakeColumnInvisible())
                        iconDelete1.ShowNonActive();
                    else
                        iconDelete1.Visible = false;

                    // Disabling and re-enabling restarts the countdown, so auto-scroll waits
                    // initialTimerInterval after the latest move.
                    dragColumnTimer.Enabled = false;
                    dragColumnTimer.Enabled = true;
                    dragColumnTimer.Interval = initialTimerInterval;
                    UpdateHeaderDragArrows();
                }
            }

            /// <summary>
            /// The drop point decides the result: inside the column caption panel it shows or
            /// reorders the column, inside the header above that panel it groups the column, and
            /// elsewhere only the MakeColumnInvisible check applies.
            /// </summary>
            void EndDragColumn(Point newLocation)
            {
                if (draggingColumn != null && draggingColumn.Header != null)
                {
                    if (MakeColumnInvisible())
                    {
                        draggingColumn.Visible = false;
                        draggingColumn.Grouped = false;
                    }
                    // Both regions lie inside draggingHeaderRectangle and are split at its bottom
                    // minus ColumnPanelHeight.
                    var changeVisible = draggingHeaderRectangle.Contains(newLocation) &&
                                        newLocation.Y >=
                                        draggingHeaderRectangle.Bottom - draggingColumn.Header.ColumnPanelHeight;
                    var changeGroup = !changeVisible && draggingHeaderRectangle.Contains(newLocation) &&
                                      newLocation.Y < draggingHeaderRectangle.Bottom -
                                      draggingColumn.Header.ColumnPanelHeight;
                    if (changeVisible)
                    {
                        // Reordering happens only if the header has no visible columns or
                        // insertion arrows can be shown.
                        if ((draggingColumn.Header.VisibleColumns.Count == 0) || CanShowInsertionArrows())
                        {
                            var rect = grid.HitTests.ColumnVisibleBoundsTest(
                                new Point(newLocation.X, newLocation.Y));
                            var c = grid.HitTests.ColumnTest(new Point(newLocation.X, newLocation.Y));
                            if (c != null && rect.Width > 0 && rect.Height > 0)
                            {
                                int newIdx;
                                // The right half of the target inserts after it and the left half
                                // before it; the plus or minus one accounts for the dragged
                                // column's own slot. Example: dragging visible index 1 onto the
                                // right half of index 4 keeps 4, onto the right half of index 0
                                // gives 1, and onto the left half of index 4 gives 3.
                                if (newLocation.X >= rect.X + rect.Width / 2)
                                    newIdx = c.VisibleIndex +
                                             (c.VisibleIndex < draggingColumn.VisibleIndex ? 1 : 0);
                                else
                                    newIdx = c.VisibleIndex -
                                             (c.VisibleIndex > draggingColumn.VisibleIndex ? 1 : 0);
                                // A column that was hidden gets one added to its target index.
                                newIdx += draggingColumn.Visible ? 0 : 1;
                                draggingColumn.Visible = true;
                                if (newIdx != draggingColumn.VisibleIndex)
                                    draggingColumn.VisibleIndex = newIdx;
                            }
                            // Even with no column under the drop point, for example in an empty
                            // panel, the column is shown and ungrouped.
                            draggingColumn.Visible = true;
                            draggingColumn.Grouped = false;
                        }
                    }
                    else if (changeGroup)
                    {
                        bool rightHalf;
                        // HitGroupIndexTest gives the group slot under the point and which half
                        // was hit; a negative index means no slot.
                        var newGroupIdx = HitGroupIndexTest(newLocation, out rightHalf);

                        if (newGroupIdx >= 0)
                        {
                            // A grouped column gets the same own-slot correction as visible
                            // indices, and an ungrouped column adds one for a right-half drop.
                            // Example: an ungrouped column on the right half of slot 2 goes to 3;
                            // a grouped column at 0 on the left half of slot 2 goes to 1.
                            if (draggingColumn.Grouped)
                            {
                                if (!rightHalf && draggingColumn.GroupIndex < newGroupIdx)
                                    newGroupIdx--;
                                else if (rightHalf && draggingColumn.GroupIndex > newGroupIdx)
                                    newGroupIdx++;
                            }
                            newGroupIdx += draggingColumn.Grouped || !rightHalf ? 0 : 1;
                            newGroupIdx = Math.Max(0, newGroupIdx);
                        }
                        // Only groupable columns change; grouping hides the column from the column
                        // panel, and without a slot hit the existing GroupIndex is kept.
                        if (draggingColumn.Groupable)
                        {
                            draggingColumn.Grouped = true;
                            if (newGroupIdx >= 0)
                                draggingColumn.GroupIndex = newGroupIdx;
                            draggingColumn.Visible = false;
                        }
                    }
                }
            }

            /// <summary>
            /// Shows the left or right scroll arrow when the pointer is past that edge below the
            /// group panel and a column exists to scroll to. It places the up and down insertion
            /// arrows at an edge of the column under the pointer, or beside a group slot when the
            /// pointer is in the group panel.
            /// </summary>
            void UpdateHeaderDragArrows()
            {
                var mpt = grid.PointToClient(Cursor.Position);
                var indent = PaintHelper.HierarchicalIndent(grid, draggingColumn.Header.Level);
                if (draggingColumn != null && draggingColumn.Header != null &&
                    draggingHeaderRectangle.Width > 0 && draggingHeaderRectangle.Height > 0 &&
                    mpt.Y >= draggingHeaderRectangle.Y + (draggingColumn.Header.GroupingEnabled
                        ? draggingColumn.Header.GroupPanelHeight
                        : 0) && mpt.X < indent && LeftDraggingColumnToEnsureVisible() != null)
                {
                    arrowLeft1.ShowNonActive();
                }
                else
                {
                    arrowLeft1.Visible = false;
                }
                if (draggingColumn != null && draggingColumn.Header != null &&
                    draggingHeaderRectangle.Width > 0 && draggingHeaderRectangle.Height > 0 &&
                    mpt.Y >= draggingHeaderRectangle.Y + (draggingColumn.Header.GroupingEnabled
                        ? draggingColumn.Header.GroupPanelHeight
                        : 0) && mpt.X > grid.ClientRectangle.Width && RightDraggingColumnToEnsureVisible() != null)
                {
                    arrowRight1.ShowNonActive();
                }
                else
                {
                    arrowRight1.Visible = false;
                }
                if (CanShowInsertionArrows())
                {
                    Rectangle? rect = grid.HitTests.ColumnVisibleBoundsTest(new Point(mpt.X, mpt.Y));
                    Column column = grid.HitTests.ColumnTest(new Point(mpt.X, mpt.Y));
                    if (column != null && rect.Value.Width > 0 && rect.Value.Height > 0)
                    {
                        if (draggingColumn != null && draggingColumn.Header != null &&
                            draggingHeaderRectangle.Width > 0 && draggingHeaderRectangle.Height > 0 &&
                            mpt.Y >= draggingHeaderRectangle.Y + (draggingColumn.Header.GroupingEnabled
                                ? draggingColumn.Header.GroupPanelHeight
                                : 0))
                        {
                            // The right half uses the column's right edge and the left half its
                            // left edge; each arrow is centred on that edge, the down arrow above
                            // the column and the up arrow below it.
                            if (mpt.X >= rect.Value.X + rect.Value.Width / 2)
                            {
                                arrowDown1.Location =
                                    grid.PointToScreen(new Point(rect.Value.Right - arrowDown1.Width / 2,
                                        rect.Value.Top - arrowDown1.Height));
                                arrowUp1.Location =
                                    grid.PointToScreen(new Point(rect.Value.Right - arrowUp1.Width / 2, rect.Value.Bottom));
                            }
                            else
                            {
                                arrowDown1.Location =
                                    grid.PointToScreen(new Point(rect.Value.Left - arrowDown1.Width / 2,
                                        rect.Value.Top - arrowDown1.Height));
                                arrowUp1.Location =
                                    grid.PointToScreen(new Point(rect.Value.Left - arrowUp1.Width / 2, rect.Value.Bottom));
                            }
                        }
                        else
                        {
                            bool rightHalf;
                            var newGroupIdx = HitGroupIndexTest(mpt, out rightHalf);
                            // Group slot arrows appear only for a valid slot other than the
                            // dragged column's own group index.
                            if (newGroupIdx >= 0 && newGroupIdx < draggingColumn.Header.GroupedColumns.Count &&
                                newGroupIdx != draggingColumn.GroupIndex)
                            {
                                var col = draggingColumn.Header.GroupedColumns[newGroupIdx];
                                if (col != null && draggingHeaderRectangle.Width > 0 &&
                                    draggingHeaderRectangle.Height > 0)
                                {
                                    // The arrows go 4 pixels past the right edge or 5 before the
                                    // left edge, centred on that x, with the down arrow above the
                                    // header and the up arrow at the top of the column panel.
                                    var x = (rightHalf
                                                ? rect.Value.Right + 4
                                                : rect.Value.Left - 4 - 1) -
                                            arrowDown1.Width / 2;
                                    arrowDown1.Location = grid.PointToScreen(new Point(x,
                                        draggingHeaderRectangle.Top - arrowDown1.Height));
                                    arrowUp1.Location = grid.PointToScreen(new Point(x,
                                        draggingHeaderRectangle.Bottom -
                                        draggingColumn.Header.ColumnPanelHeight));
                                }
                            }
                        }
                        // Both insertion arrows are shown whenever a column lies under the pointer
                        // and insertion arrows are allowed.
                        arrowDown1.ShowNonActive();
                        arrowUp1.ShowNonActive();
                    }
                }
                else
                {
                    arrowUp1.Visible = false;
                    arrowDown1.Visible = false;
                }
            }

            /// <summary>
            /// Height is the height at press time plus the pointer's vertical move from the press
            /// point, clamped at 0 when shrinking: starting at 20 pressed at y 100, y 130 gives 50
            /// and y 70 gives 0. A press point of (0,0) counts as no resize, and an unchanged y
            /// leaves the height alone.
            /// </summary>
            void ResizeRow()
            {
                if (resizingRow != null && startPoint != Point.Empty)
                {
                    var a = Cursor.Position;
                    a = grid.PointToClient(a);
                    if (a.Y > startPoint.Y)
                    {
                        resizingRow.Height = resizingRowInitialHeight + (a.Y - startPoint.Y);
                    }
                    else if (a.Y < startPoint.Y)
                    {
                        var newVal = Math.Max(0, resizingRowInitialHeight - (startPoint.Y - a.Y));
                        resizingRow.Height = newVal;
                    }
                }
            }
        }
    }
}
