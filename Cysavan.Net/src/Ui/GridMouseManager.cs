/*
 * Handles the grid's mouse gestures: lasso selection of rows, double-click actions, dragging a
 * column header to reorder, group or hide it, and live row and column resizing. A lasso runs
 * through DoLassoSelection on each move, with DoLassoScroll driven by a timer while the cursor is
 * outside the client area, and CancelLassoSelection ends it. A column drag begins with
 * BeginColumnDrag, continues through DoDragColumn on each move, and finishes in EndDragColumn.
 * These share the manager's state fields: _state, the start points, the dragging column and its
 * overlay images, and the timers. The timers are created during a gesture and disposed or stopped
 * when it ends.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Cysavan.Net.Internal;

namespace Cysavan.Net.Ui
{
    partial class Grid
    {
        internal partial class GridMouseManager
        {
            /// <summary>
            /// Runs on each cursor move during a lasso. It repaints the area covered by the
            /// previous and current rectangles and offers the new rectangle to FireLassoSelection.
            /// When that call returns false, it selects rows itself and starts, speeds up or stops
            /// auto-scrolling, depending on where the cursor is.
            /// </summary>
            private void DoLassoSelection(Point pt)
            {
                // Without an active lasso and a recorded start point, the method does nothing at
                // all, and _lastLassoPoint is not updated either.
                if (this._state == GridMouseManager.State.Lasso && this._dragRowStartPoint.HasValue)
                {
                    // On the first move, or when the cursor has not moved since the last call,
                    // there is nothing to compare, so only the current lasso area is repainted.
                    if (!this._lastLassoPoint.HasValue || object.Equals(this._lastLassoPoint.Value, pt))
                    {
                        this.grid.Invalidate(this.LassoBounds);
                    }
                    else
                    {
                        // Both the new and the previous rectangles are needed: the union covers
                        // pixels that were inside the old lasso and must be erased, as well as the
                        // newly covered ones.
                        Rectangle lassoBounds = this.GetLassoBounds(pt);
                        Rectangle lastLassoBounds = this.GetLassoBounds(this._lastLassoPoint.Value);
                        Rectangle rectangle = Rectangle.Union(lassoBounds, lastLassoBounds);
                        // Growing the union by one pixel on every side also repaints the lasso's
                        // border lines. Example: union (10,10,80,40) becomes (9,9,82,42).
                        rectangle.Inflate(1, 1);
                        this.grid.Invalidate(rectangle);
                        // Row selection below runs only when FireLassoSelection returns false. On
                        // true, the repaint still happens but selection and auto-scroll are left
                        // alone.
                        if (!this.grid._impl.FireLassoSelection(this.GetLassoBounds(pt)))
                        {
                            // previousNode lets each run of consecutive pixels hitting the same
                            // node update that row once, not once per pixel row.
                            Node previousNode = null;
                            // Only rows inside the repainted band are touched. Rows that the old
                            // and new rectangles never covered keep their selection state. Bottom
                            // is included in the scan.
                            for (int i = rectangle.Top; i <= rectangle.Bottom; i++)
                            {
                                // HitTest maps a client y coordinate to the layout node drawn
                                // there, or null where no node lies.
                                Node hitNode = this.grid._impl.ScrollableContext.Layout.HitTest(i);
                                if (previousNode != hitNode)
                                {
                                    Row row = (hitNode != null ? hitNode.Row : null);
                                    if (row != null)
                                    {
                                        // A row in the band is selected when its bounds meet the
                                        // new rectangle and deselected otherwise, so shrinking the
                                        // lasso unselects rows it left.
                                        row.Selected = row.Bounds.IntersectsWith(lassoBounds);
                                    }
                                }
                                previousNode = hitNode;
                            }
                            // Inside the client area, auto-scroll stops and its timer is released,
                            // so the next exit starts over with fresh speeds.
                            if (this.grid.ClientRectangle.Contains(pt))
                            {
                                if (this._scrollTimer != null)
                                {
                                    this._scrollTimer.Dispose();
                                    this._scrollTimer = null;
                                }
                            }
                            else if (this._scrollTimer == null)
                            {
                                this._lassoXScroll = 0;
                                this._lassoYScroll = 0;
                                // Interval is set here in milliseconds; a later move outside
                                // lowers it.
                                this._scrollTimer = new Timer()
                                {
                                    Interval = 2000
                                };
                                // The tick runs on the UI thread through the WinForms timer, so
                                // DoLassoScroll can read and change the grid directly.
                                this._scrollTimer.Tick += (object e, EventArgs g) => {
                                    this.DoLassoScroll();
                                };
                                this._scrollTimer.Start();
                            }
                            else
                            {
                                // While the cursor keeps moving outside, ticks come every 100 ms,
                                // so the waiting period only applies before the first scroll.
                                this._scrollTimer.Interval = 100;
                            }
                        }
                    }
                    // Recorded after every call with an active lasso, so the next call can build
                    // the union with this position.
                    this._lastLassoPoint = new Point?(pt);
                }
            }

            /// <summary>
            /// One auto-scroll tick. For each side the cursor is past, the speed grows by one step
            /// and is capped: vertical by 1 up to ±200, horizontal by 5 up to ±60. Then both scroll
            /// positions move by the current speeds. Example: three ticks with the cursor below the
            /// grid give speeds 1, 2, 3, so the position moves by 6 in total. Rows that scroll into
            /// view are selected.
            /// </summary>
            private void DoLassoScroll()
            {
                Point point = this.grid.PointToClient(Cursor.Position);
                Rectangle clientRectangle = this.grid.ClientRectangle;
                // Several tests can apply on one tick, since a cursor beyond a corner is past two
                // edges at once.
                if (point.Y < clientRectangle.Top)
                {
                    this._lassoYScroll = Math.Max(-200, this._lassoYScroll - 1);
                }
                if (point.X < clientRectangle.Left)
                {
                    this._lassoXScroll = Math.Max(-60, this._lassoXScroll - 5);
                }
                if (point.Y > clientRectangle.Bottom)
                {
                    this._lassoYScroll = Math.Min(200, this._lassoYScroll + 1);
                }
                if (point.X > clientRectangle.Right)
                {
                    this._lassoXScroll = Math.Min(60, this._lassoXScroll + 5);
                }
                // The visible index range is captured before and after scrolling to find the rows
                // newly brought into view.
                int firstVisibleIndex = this.grid._impl.ScrollableContext.Layout.FirstVisibleIndex;
                int bottomVisibleIndex = this.grid._impl.ScrollableContext.Layout.BottomVisibleIndex;
                this.grid.ScrollManager.VerticalPosition = this.grid.ScrollManager.VerticalPosition + this._lassoYScroll;
                this.grid.ScrollManager.HorizontalPosition = this.grid.ScrollManager.HorizontalPosition + this._lassoXScroll;
                int newFirstVisibleIndex = this.grid._impl.ScrollableContext.Layout.FirstVisibleIndex;
                int newBottomVisibleIndex = this.grid._impl.ScrollableContext.Layout.BottomVisibleIndex;
                // Scrolling up selects rows from the new first visible index up to, but not
                // including, the old one. The return skips the downward check, so only one
                // direction is handled per tick.
                if (newFirstVisibleIndex < firstVisibleIndex)
                {
                    for (int i = newFirstVisibleIndex; i < firstVisibleIndex; i++)
                    {
                        Row item = this.grid.Rows[i];
                        if (item != null)
                        {
                            item.Selected = true;
                        }
                    }
                    return;
                }
                // Scrolling down selects rows from the old bottom index through the new one, both
                // included. Example: bottom 20 becoming 23 selects rows 20, 21, 22 and 23. Rows
                // are only added here, never deselected.
                if (bottomVisibleIndex < newBottomVisibleIndex)
                {
                    for (int j = bottomVisibleIndex; j <= newBottomVisibleIndex; j++)
                    {
                        Row row = this.grid.Rows[j];
                        if (row != null)
                        {
                            row.Selected = true;
                        }
                    }
                }
            }

            /// <summary>
            /// Ends or aborts a lasso. It reports the final rectangle, repaints the whole grid to
            /// erase the lasso drawing, clears the lasso points and disposes the timers. A second
            /// call finds the timers null and only repeats the field resets.
            /// </summary>
            private void CancelLassoSelection()
            {
                // The end event is fired while _state is still Lasso, before the state is reset
                // further down.
                if (this._state == GridMouseManager.State.Lasso)
                {
                    this.grid._impl.FireLassoSelectionEnd(this.LassoBounds);
                }
                // Repainting the whole grid removes the lasso rectangle wherever it was drawn;
                // this is skipped when no gesture is in progress.
                if ((this._dragRowStartPoint.HasValue || this._lastLassoPoint.HasValue) && this._state != GridMouseManager.State.None)
                {
                    this.grid.Invalidate();
                }
                // Only the lasso state is cleared here; any other state is left for its own
                // handler.
                if (this._state == GridMouseManager.State.Lasso)
                {
                    this._state = GridMouseManager.State.None;
                }
                this._dragRowStartPoint = null;
                this._lastLassoPoint = null;
                // Both timers are disposed, whichever gesture started them, so no tick can fire
                // after the cancel.
                if (this._dragRowTimer != null)
                {
                    this._dragRowTimer.Dispose();
                    this._dragRowTimer = null;
                }
                if (this._scrollTimer != null)
                {
                    this._scrollTimer.Dispose();
                    this._scrollTimer = null;
                }
            }

            /// <summary>
            /// Builds the lasso rectangle from the start point to pt. It returns Empty unless a
            /// lasso is active. pt is first clamped into the scrollable area, without the row
            /// selector and inset by one pixel; the start point is not clamped. Example: start
            /// (100,50), pt (40,300) and a clamped bottom of 200 give (40,50,60,150).
            /// </summary>
            private Rectangle GetLassoBounds(Point pt)
            {
                if (this._state != GridMouseManager.State.Lasso || !this._dragRowStartPoint.HasValue)
                {
                    return Rectangle.Empty;
                }
                Rectangle bounds = this.grid._impl.ScrollableContext.Bounds;
                // The row selector column is excluded, so the lasso cannot extend over it.
                int width = (this.grid.RowSelector.Visible ? this.grid.RowSelector.Width : 0);
                bounds.X = bounds.X + width;
                bounds.Width = bounds.Width - width;
                bounds.Inflate(-1, -1);
                pt.X = Math.Max(pt.X, bounds.Left);
                pt.X = Math.Min(pt.X, bounds.Right);
                pt.Y = Math.Max(pt.Y, bounds.Top);
                pt.Y = Math.Min(pt.Y, bounds.Bottom);
                // Min and Abs normalize the rectangle, so dragging up or to the left still yields
                // a positive width and height.
                bounds = new Rectangle(Math.Min(pt.X, this._dragRowStartPoint.Value.X), Math.Min(pt.Y, this._dragRowStartPoint.Value.Y), Math.Abs(pt.X - this._dragRowStartPoint.Value.X), Math.Abs(pt.Y - this._dragRowStartPoint.Value.Y));
                return bounds;
            }

            /// <summary>
            /// Handles double-clicks. The hot column and row are refreshed for every button, but
            /// actions run only for the left button. They run only when the mouse is not captured,
            /// or when it is captured by a column or row resize.
            /// </summary>
            public void DoMouseDoubleClick(MouseEventArgs e)
            {
                this.UpdateHotColumn(e.Location);
                this.UpdateHotRow(e.Location);
                if (e.Button != MouseButtons.Left)
                {
                    return;
                }
                // While another gesture, such as a drag or a lasso, holds the capture, a
                // double-click only updates the hot state.
                if (!this.IsCaptured || object.Equals(this._state, GridMouseManager.State.ColumnResize) || object.Equals(this._state, GridMouseManager.State.RowResize))
                {
                    switch (this.grid.HitTest(e.Location))
                    {
                        // Clicks outside the grid, on the row selector or in the hierarchical
                        // indent do nothing.
                        case HitTestInfo.OutsideGrid:
                        case HitTestInfo.RowSelector:
                        case HitTestInfo.RowHierarchicalIndent:
                        {
                            return;
                        }
                        // Double-clicking a cell, the empty area right of a row, or a group row
                        // toggles the Expanded state of the row hit there.
                        case HitTestInfo.Cell:
                        case HitTestInfo.RowEmptyRight:
                        case HitTestInfo.GroupRow:
                        {
                            Row row = this.grid.HitTests.RowTest(e.Location);
                            if (row == null)
                            {
                                break;
                            }
                            row.Expanded = !row.Expanded;
                            break;
                        }
                        // For a cell's vertical separator, the column is auto-sized only when the
                        // cell, the column and the header all allow resizing and the header's
                        // Visible is false.
                        case HitTestInfo.CellVerticalSeparator:
                        {
                            Cell cell = this.grid.HitTests.CellTest(e.Location);
                            if (cell != null && this.CanResizeCell(cell) && cell.Column.Resizable && cell.Column.Header.CanResizeColumns && !cell.Column.Header.Visible)
                            {
                                cell._column.Adjust(true, true);
                            }
                            break;
                        }
                        // A header separator auto-sizes the column to its left, unless a cell is
                        // being edited.
                        case HitTestInfo.ColumnSeparator:
                        {
                            Column column = this.grid.HitTests.ColumnSeparatorTest(e.Location);
                            if (column == null || !column.Resizable || this.grid._impl._editingCell != null)
                            {
                                break;
                            }
                            column.Adjust(true, true);
                            break;
                        }
                        // A horizontal separator between cells auto-sizes that cell's row when the
                        // row selector allows resizing and the cell can be resized.
                        case HitTestInfo.CellHorizontalSeparator:
                        {
                            Cell separatorCell = this.grid.HitTests.CellTest(e.Location);
                            if (!this.grid.RowSelector.Resizable || !this.CanResizeCell(separatorCell) || separatorCell._row == null)
                            {
                                break;
                            }
                            separatorCell._row.Adjust();
                            break;
                        }
                        // A separator in the row selector auto-sizes the row found there, unless a
                        // cell is being edited.
                        case HitTestInfo.RowSeparator:
                        {
                            if (this.grid.RowSelector.Resizable && this.grid._impl._editingCell == null)
                            {
                                Row separatorRow = this.grid.HitTests.RowSeparatorTest(e.Location);
                                if (separatorRow != null)
                                {
                                    separatorRow.Adjust();
                                }
                            }
                            break;
                        }
                        default:
                        {
                            return;
                        }
                    }
                }
            }

            /// <summary>
            /// Starts a header drag from startPoint. Any earlier drag is cancelled first. The
            /// column under the start point must have a header and a non-empty visible area,
            /// otherwise the header rectangle is cleared to Empty, which the later drag code treats
            /// as no drag. The column's caption is painted into a bitmap and shown in an overlay
            /// window, and a timer is started that scrolls columns into view when the cursor rests
            /// near an edge.
            /// </summary>
            private void BeginColumnDrag()
            {
                this.CancelColumnDragging();
                this.draggingColumn = this.grid.HitTests.ColumnTest(this.startPoint);
                Rectangle rectangle = this.grid.HitTests.ColumnVisibleBoundsTest(this.startPoint);
                if (this.draggingColumn != null && this.draggingColumn.Header != null && rectangle.Width > 0 && rectangle.Height > 0)
                {
                    this.draggingHeaderRectangle = this.grid.HitTests.HeaderVisibleBoundsTest(this.startPoint);
                    // The hierarchical indent marks the left edge of the column area, where the
                    // left scroll arrow and scroll zone begin.
                    int indent = PaintHelper.HierarchicalIndent(this.grid, this.draggingColumn.Header.Level);
                    // The arrow and delete overlays are created once and reused by later drags.
                    if (this.arrowUp == null)
                    {
                        this.arrowUp = new TransparentImageHolder()
                        {
                            BackgroundImage = Resources.arrow_up
                        };
                    }
                    if (this.arrowDown == null)
                    {
                        this.arrowDown = new TransparentImageHolder()
                        {
                            BackgroundImage = Resources.arrow_down
                        };
                    }
                    if (this.arrowLeft == null)
                    {
                        this.arrowLeft = new TransparentImageHolder()
                        {
                            BackgroundImage = Resources.arrow_left
                        };
                    }
                    if (this.arrowRight == null)
                    {
                        this.arrowRight = new TransparentImageHolder()
                        {
                            BackgroundImage = Resources.arrow_right
                        };
                    }
                    if (this.iconDelete == null)
                    {
                        this.iconDelete = new TransparentImageHolder()
                        {
                            BackgroundImage = Resources.icon_delete
                        };
                    }
                    // The column panel is the bottom band of the header rectangle; any space above
                    // it is the group panel. Example: header bottom 60 and panel height 24 give a
                    // panel top of 36, and a 16-pixel arrow is placed at y 40, centered in the
                    // band.
                    int bottom = this.draggingHeaderRectangle.Bottom - this.draggingColumn.Header.ColumnPanelHeight;
                    this.arrowLeft.Location = this.grid.PointToScreen(new Point(indent, bottom + (this.draggingColumn.Header.ColumnPanelHeight - this.arrowLeft.Height) / 2));
                    this.arrowRight.Location = this.grid.PointToScreen(new Point(this.grid.ClientRectangle.Right - this.arrowRight.Width, bottom + (this.draggingColumn.Header.ColumnPanelHeight - this.arrowRight.Height) / 2));
                    // The bitmap matches the column's visible size, so a partly scrolled-off
                    // column is drawn only as far as it shows.
                    this.draggingBitmap = new Bitmap(rectangle.Size.Width, rectangle.Size.Height);
                    using (Graphics graphic = Graphics.FromImage(this.draggingBitmap))
                    {
                        Rectangle bounds = new Rectangle(0, 0, rectangle.Size.Width, rectangle.Size.Height);
                        Rectangle virtualBounds = bounds;
                        // For a visible column, virtualBounds is shifted by the hidden part, so
                        // the caption is drawn as if the whole column were shown and then clipped.
                        // Example: virtual X 80, visible X 100 and virtual width 150 give
                        // virtualBounds X −20, width 150.
                        if (this.draggingColumn.Visible)
                        {
                            Header.Impl.XVector visibleXVector = this.draggingColumn.Header._impl.GetVisibleXVector(this.draggingColumn);
                            Header.Impl.XVector virtualXVector = this.draggingColumn.Header._impl.GetVirtualXVector(this.draggingColumn);
                            virtualBounds.X = virtualBounds.X + (virtualXVector.X - visibleXVector.X);
                            virtualBounds.Width = virtualXVector.Width;
                        }
                        PaintColumnCaptionEventArgs paintColumnCaptionEventArg = new PaintColumnCaptionEventArgs(this.grid, this.draggingColumn.Header, this.draggingColumn, new ProxyAppearance(this.draggingColumn.Appearance.GetFinalCaptionAppearance(), null), new ProxyTextSettings(this.draggingColumn.Appearance.CaptionTextSettings, null), this.draggingColumn.Appearance.CaptionTextAlignment, new ImageSettings(this.draggingColumn.Appearance.CaptionImageSettings), this.draggingColumn.Name, this.draggingColumn.CaptionImage, this.draggingColumn.Appearance.CaptionFont, virtualBounds, bounds, bounds, graphic, PaintPart.All, this.grid._impl.Render);
                        // The caption is painted through OnPaintColumnCaption, so the dragged
                        // image goes through the same caption painting as the header.
                        this.grid.OnPaintColumnCaption(paintColumnCaptionEventArg);
                    }
                    this.draggingImage = new TransparentImageHolder();
                    // The overlay starts exactly over the header cell. The client location is kept
                    // so that DoDragColumn can offset it by the cursor movement.
                    this.draggingImage.Location = this.grid.PointToScreen(rectangle.Location);
                    this.draggingImageLocation = rectangle.Location;
                    this.draggingImage.BackgroundImage = this.draggingBitmap;
                    this.draggingImage.ShowNonActive();
                    // The timer starts with the default WinForms interval; each tick then sets
                    // timerInterval, and DoDragColumn resets it to initialTimerInterval on every
                    // move.
                    this.dragColumnTimer = new Timer();
                    this.dragColumnTimer.Start();
                    // Each tick refreshes the hot column and row. When the cursor is at or below
                    // the group panel, past the right edge or left of the indent, it scrolls the
                    // next partly hidden column on that side into view. Then it updates the
                    // arrows.
                    this.dragColumnTimer.Tick += (object e, EventArgs g) => {
                        Point point = this.grid.PointToClient(Cursor.Position);
                        UpdateHotColumn(point);
                        UpdateHotRow(point);
                        this.dragColumnTimer.Interval = GridMouseManager.timerInterval;
                        Point cursorPoint = this.grid.PointToClient(Cursor.Position);
                        if (this.draggingColumn != null && this.draggingColumn.Header != null && this.draggingHeaderRectangle.Width > 0 && this.draggingHeaderRectangle.Height > 0 && cursorPoint.Y >= this.draggingHeaderRectangle.Y + (this.draggingColumn.Header.GroupingEnabled ? this.draggingColumn.Header.GroupPanelHeight : 0) && this.draggingColumn != null)
                        {
                            if (point.X > this.grid.ClientRectangle.Width)
                            {
                                Column column = this.RightDraggingColumnToEnsureVisible();
                                if (column != null)
                                {
                                    column.EnsureVisible();
                                }
                            }
                            else if (point.X < indent)
                            {
                                Column column = this.LeftDraggingColumnToEnsureVisible();
                                if (column != null)
                                {
                                    column.EnsureVisible();
                                }
                            }
                        }
                        this.UpdateHeaderDragArrows();
                    };
                }
                else
                {
                    this.draggingHeaderRectangle = Rectangle.Empty;
                }
            }

            /// <summary>
            /// Moves the overlay with the cursor by the same offset the cursor has moved from
            /// startPoint. Example: image at (120,5), start (150,20) and cursor (190,25) put the
            /// image at (160,10) in client coordinates, then convert that to screen coordinates.
            /// </summary>
            private void DoDragColumn(Point newLocation)
            {
                if (this.draggingImage != null && this.draggingColumn != null)
                {
                    this.draggingImage.Location = this.grid.PointToScreen(new Point(this.draggingImageLocation.X + (newLocation.X - this.startPoint.X), this.draggingImageLocation.Y + (newLocation.Y - this.startPoint.Y)));
                    // The delete icon is centered on the dragged image and shown only while
                    // MakeColumnInvisible returns true, so a drop there hides the column.
                    this.iconDelete.Location = new Point(this.draggingImage.Left + (this.draggingImage.Width - this.iconDelete.Width) / 2, this.draggingImage.Top + (this.draggingImage.Height - this.iconDelete.Height) / 2);
                    if (this.MakeColumnInvisible())
                    {
                        this.iconDelete.ShowNonActive();
                    }
                    else
                    {
                        this.iconDelete.Visible = false;
                    }
                    // Toggling Enabled restarts the countdown, so edge auto-scroll ticks only
                    // after the cursor has rested for initialTimerInterval.
                    this.dragColumnTimer.Enabled = false;
                    this.dragColumnTimer.Enabled = true;
                    this.dragColumnTimer.Interval = GridMouseManager.initialTimerInterval;
                    this.UpdateHeaderDragArrows();
                }
            }

            /// <summary>
            /// Applies the drop. A drop on the delete position hides and ungroups the column. A
            /// drop in the column panel moves it among the visible columns. A drop in the group
            /// panel groups it. Any other position changes nothing beyond the hide.
            /// </summary>
            private void EndDragColumn(Point newLocation)
            {
                if (this.draggingColumn != null && this.draggingColumn.Header != null)
                {
                    if (this.MakeColumnInvisible())
                    {
                        this.draggingColumn.Visible = false;
                        this.draggingColumn.Grouped = false;
                    }
                    bool isRightToLeft = this.grid._impl.IsRightToLeft;
                    bool canInsert = true;
                    // A drop inside the column panel band is handled here. If neither there are no
                    // visible columns nor CanShowInsertionArrows is true, it falls through to the
                    // group branch, whose y test then rejects it.
                    if (this.draggingHeaderRectangle.Contains(newLocation) && newLocation.Y >= this.draggingHeaderRectangle.Bottom - this.draggingColumn.Header.ColumnPanelHeight)
                    {
                        if (this.draggingColumn.Header.VisibleColumns.Count == 0 || this.CanShowInsertionArrows())
                        {
                            Rectangle columnBounds = this.grid.HitTests.ColumnVisibleBoundsTest(newLocation);
                            Column column = this.grid.HitTests.ColumnTest(newLocation);
                            if (column != null && columnBounds.Width > 0 && columnBounds.Height > 0)
                            {
                                int visibleIndex;
                                // The right half of the target, or the left half in right-to-left
                                // layout, means insert after. The index is adjusted by one when
                                // the dragged column sits on the other side of the target.
                                // Example: dragging index 1 onto the right half of index 3 gives
                                // 3, and dragging index 2 onto the right half of index 0 gives 1.
                                if (!isRightToLeft && newLocation.X >= columnBounds.X + columnBounds.Width / 2 || isRightToLeft && newLocation.X <= columnBounds.X + columnBounds.Width / 2)
                                {
                                    canInsert = this.CanInsertAfter(column);
                                    visibleIndex = column.VisibleIndex + (column.VisibleIndex >= this.draggingColumn.VisibleIndex ? 0 : 1);
                                }
                                else
                                {
                                    // Inserting before mirrors this. Example: dragging index 1
                                    // onto the left half of index 3 gives 2, and dragging index 3
                                    // onto the left half of index 1 gives 1.
                                    canInsert = this.CanInsertBefore(column);
                                    visibleIndex = column.VisibleIndex - (column.VisibleIndex > this.draggingColumn.VisibleIndex ? 1 : 0);
                                }
                                // A hidden dragged column adds one to the computed index.
                                visibleIndex = visibleIndex + (this.draggingColumn.Visible ? 0 : 1);
                                // The column becomes visible only if the insertion is allowed. Its
                                // index is written only when it changes and the insertion is
                                // allowed.
                                this.draggingColumn.Visible = this.draggingColumn.Visible || canInsert;
                                if (visibleIndex != this.draggingColumn.VisibleIndex && canInsert)
                                {
                                    this.draggingColumn.VisibleIndex = visibleIndex;
                                }
                            }
                            // Any allowed drop in the column panel ends grouping and returns, so
                            // the group logic below is skipped. This happens even when no column
                            // was hit.
                            if (canInsert)
                            {
                                this.draggingColumn.Visible = true;
                                this.draggingColumn.Grouped = false;
                            }
                            return;
                        }
                    }
                    if (this.draggingHeaderRectangle.Contains(newLocation))
                    {
                        // A group panel drop applies only when the cursor is above the column
                        // panel and the column is not part of a merged column.
                        if (newLocation.Y < this.draggingHeaderRectangle.Bottom - this.draggingColumn.Header.ColumnPanelHeight && this.draggingColumn.MergedColumn == null)
                        {
                            bool insertAfter = false;
                            int groupIndex = this.HitGroupIndexTest(newLocation, out insertAfter);
                            // The hit group slot is corrected for the column's own position. A
                            // grouped column moving down and inserting before loses one; one
                            // moving up and inserting after gains one; an ungrouped column
                            // inserting after gains one. Example: an ungrouped column dropped
                            // after group 1 gets 2; a column grouped at 0 dropped before group 2
                            // gets 1.
                            if (groupIndex >= 0)
                            {
                                if (this.draggingColumn.Grouped)
                                {
                                    if (!insertAfter && this.draggingColumn.GroupIndex < groupIndex)
                                    {
                                        groupIndex--;
                                    }
                                    else if (insertAfter && this.draggingColumn.GroupIndex > groupIndex)
                                    {
                                        groupIndex++;
                                    }
                                }
                                groupIndex = groupIndex + (this.draggingColumn.Grouped || !insertAfter ? 0 : 1);
                                groupIndex = Math.Max(0, groupIndex);
                            }
                            // Only groupable columns are grouped. When no slot was hit, GroupIndex
                            // keeps its value. A grouped column is then hidden from the column
                            // area.
                            if (this.draggingColumn.Groupable)
                            {
                                this.draggingColumn.Grouped = true;
                                if (groupIndex >= 0)
                                {
                                    this.draggingColumn.GroupIndex = groupIndex;
                                }
                                this.draggingColumn.Visible = false;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Decides if the dragged column may go right after column, using column's right-hand
            /// visible neighbour, which is null when column is hidden or last. A column outside any
            /// merged column is refused only when column and its neighbour both belong to merged
            /// columns. A merged column is allowed only next to a column of its own merged column,
            /// either column or the neighbour.
            /// </summary>
            private bool CanInsertAfter(Column column)
            {
                if (column == null || this.draggingColumn == null)
                {
                    return false;
                }
                Column visibleColumns = (column.VisibleIndex < 0 || column.VisibleIndex + 1 >= column.Header.VisibleColumns.Count ? null : column.Header.VisibleColumns[column.VisibleIndex + 1]);
                if (this.draggingColumn.MergedColumn == null)
                {
                    return (visibleColumns == null || column.MergedColumn == null ? true : visibleColumns.MergedColumn == null);
                }
                return (column.MergedColumn == this.draggingColumn.MergedColumn ? true : visibleColumns != null && visibleColumns.MergedColumn == this.draggingColumn.MergedColumn);
            }

            /// <summary>
            /// The same rule as CanInsertAfter, applied to the left-hand neighbour. The neighbour
            /// is null when column is first or its index is out of range.
            /// </summary>
            private bool CanInsertBefore(Column column)
            {
                if (column == null || this.draggingColumn == null)
                {
                    return false;
                }
                Column visibleColumns = (column.VisibleIndex - 1 < 0 || column.VisibleIndex >= column.Header.VisibleColumns.Count ? null : column.Header.VisibleColumns[column.VisibleIndex - 1]);
                if (this.draggingColumn.MergedColumn == null)
                {
                    return (visibleColumns == null || column.MergedColumn == null ? true : visibleColumns.MergedColumn == null);
                }
                return (column.MergedColumn == this.draggingColumn.MergedColumn ? true : visibleColumns != null && visibleColumns.MergedColumn == this.draggingColumn.MergedColumn);
            }

            /// <summary>
            /// Shows or hides the drag overlays for the current cursor. The left or right arrow
            /// appears when the cursor is in the matching edge zone and there is a column to scroll
            /// into view. The up and down arrows mark the insertion point when
            /// CanShowInsertionArrows allows and the move would be accepted.
            /// </summary>
            private void UpdateHeaderDragArrows()
            {
                Point position = this.grid.PointToClient(Cursor.Position);
                int indent = PaintHelper.HierarchicalIndent(this.grid, this.draggingColumn.Header.Level);
                if (this.draggingColumn != null && this.draggingColumn.Header != null && this.draggingHeaderRectangle.Width > 0 && this.draggingHeaderRectangle.Height > 0 && position.Y >= this.draggingHeaderRectangle.Y + (this.draggingColumn.Header.GroupingEnabled ? this.draggingColumn.Header.GroupPanelHeight : 0) && position.X < indent && this.LeftDraggingColumnToEnsureVisible() != null)
                {
                    this.arrowLeft.ShowNonActive();
                }
                else
                {
                    this.arrowLeft.Visible = false;
                }
                if (this.draggingColumn != null && this.draggingColumn.Header != null && this.draggingHeaderRectangle.Width > 0 && this.draggingHeaderRectangle.Height > 0 && position.Y >= this.draggingHeaderRectangle.Y + (this.draggingColumn.Header.GroupingEnabled ? this.draggingColumn.Header.GroupPanelHeight : 0) && position.X > this.grid.ClientRectangle.Width && this.RightDraggingColumnToEnsureVisible() != null)
                {
                    this.arrowRight.ShowNonActive();
                }
                else
                {
                    this.arrowRight.Visible = false;
                }
                // When insertion arrows are not allowed, both are hidden whatever else applies.
                if (this.CanShowInsertionArrows())
                {
                    bool isRightToLeft = this.grid._impl.IsRightToLeft;
                    Rectangle rectangle = this.grid.HitTests.ColumnVisibleBoundsTest(position);
                    Column column = this.grid.HitTests.ColumnTest(position);
                    if (column != null && rectangle.Width > 0 && rectangle.Height > 0)
                    {
                        bool canInsert = false;
                        // Cursor in the right half: the arrows mark the column's right edge, and
                        // the check swaps to CanInsertBefore in right-to-left layout. Example:
                        // Right 200, arrow 10×12, Top 30 puts the down arrow at (195,18) and the
                        // up arrow at (195, Bottom).
                        if (this.draggingColumn != null && this.draggingColumn.Header != null && this.draggingHeaderRectangle.Width > 0 && this.draggingHeaderRectangle.Height > 0 && position.Y >= this.draggingHeaderRectangle.Y + (this.draggingColumn.Header.GroupingEnabled ? this.draggingColumn.Header.GroupPanelHeight : 0) && position.X >= rectangle.X + rectangle.Width / 2)
                        {
                            canInsert = (isRightToLeft ? this.CanInsertBefore(column) : this.CanInsertAfter(column));
                            this.arrowDown.Location = this.grid.PointToScreen(new Point(rectangle.Right - this.arrowDown.Width / 2, rectangle.Top - this.arrowDown.Height));
                            this.arrowUp.Location = this.grid.PointToScreen(new Point(rectangle.Right - this.arrowUp.Width / 2, rectangle.Bottom));
                        }
                        else if (this.draggingColumn != null && this.draggingColumn.Header != null && this.draggingHeaderRectangle.Width > 0 && this.draggingHeaderRectangle.Height > 0 && position.Y >= this.draggingHeaderRectangle.Y + (this.draggingColumn.Header.GroupingEnabled ? this.draggingColumn.Header.GroupPanelHeight : 0) && position.X < rectangle.X + rectangle.Width / 2)
                        {
                            canInsert = (isRightToLeft ? this.CanInsertAfter(column) : this.CanInsertBefore(column));
                            this.arrowDown.Location = this.grid.PointToScreen(new Point(rectangle.Left - this.arrowDown.Width / 2, rectangle.Top - this.arrowDown.Height));
                            this.arrowUp.Location = this.grid.PointToScreen(new Point(rectangle.Left - this.arrowUp.Width / 2, rectangle.Bottom));
                        }
                        else if (this.draggingColumn != null && this.draggingColumn.Header != null && this.draggingColumn.MergedColumn == null)
                        {
                            canInsert = true;
                            bool insertAfter = false;
                            int groupIndex = this.HitGroupIndexTest(position, out insertAfter);
                            if (groupIndex >= 0 && groupIndex < this.draggingColumn.Header.GroupedColumns.Count && groupIndex != this.draggingColumn.GroupIndex)
                            {
                                Column item = this.draggingColumn.Header.GroupedColumns[groupIndex];
                                if (item != null && this.draggingHeaderRectangle.Width > 0 && this.draggingHeaderRectangle.Height > 0)
                                {
                                    int width = 0;
                                    if (!isRightToLeft)
                                    {
                                        // The marker sits four pixels outside the edge on the
                                        // chosen side, centered on the arrow. Example: insert
                                        // after with Right 200 and arrow width 10 gives 199;
                                        // insert before with Left 100 gives 90.
                                        width = (insertAfter ? rectangle.Right + 4 : rectangle.Left - 4 - 1) - this.arrowDown.Width / 2;
                                    }
                                    else
                                    {
                                        width = (insertAfter ? rectangle.Left - 4 : rectangle.Right + 4 + 1) - this.arrowDown.Width / 2;
                                    }
                                    this.arrowDown.Location = this.grid.PointToScreen(new Point(width, this.draggingHeaderRectangle.Top - this.arrowDown.Height));
                                    this.arrowUp.Location = this.grid.PointToScreen(new Point(width, this.draggingHeaderRectangle.Bottom - this.draggingColumn.Header.ColumnPanelHeight));
                                }
                            }
                        }
                        // Both arrows are shown or hidden together.
                        if (canInsert)
                        {
                            this.arrowDown.ShowNonActive();
                            this.arrowUp.ShowNonActive();
                        }
                        else
                        {
                            this.arrowUp.Visible = false;
                            this.arrowDown.Visible = false;
                        }
                    }
                }
                else
                {
                    this.arrowUp.Visible = false;
                    this.arrowDown.Visible = false;
                }
            }

            /// <summary>
            /// Sets the resizing row's height from the vertical cursor distance to startPoint. A
            /// startPoint of (0,0) counts as no resize. Example: initial height 20 and start y 100
            /// give 32 at y 112, and at y 70 the height is clamped to 0. At the start y nothing
            /// changes.
            /// </summary>
            private void ResizeRow()
            {
                if (this.resizingRow == null || this.startPoint == Point.Empty)
                {
                    return;
                }
                Point point = Cursor.Position;
                point = this.grid.PointToClient(point);
                if (point.Y > this.startPoint.Y)
                {
                    this.resizingRow.Height = this.resizingRowInitialHeight + (point.Y - this.startPoint.Y);
                    return;
                }
                if (point.Y < this.startPoint.Y)
                {
                    int resizingRowInitialHeight = Math.Max(0, this.resizingRowInitialHeight - (this.startPoint.Y - point.Y));
                    this.resizingRow.Height = resizingRowInitialHeight;
                }
            }

            /// <summary>
            /// Resizes a column from the cursor distance to startPoint. With StretchMode None, only
            /// that column changes. With StretchMode All, the change is scaled and offset by its
            /// right-hand neighbours so the total stays. Any other mode does nothing here.
            /// </summary>
            private void ResizeColumn()
            {
                if (this.resizingColumn == null || this.startPoint.IsEmpty)
                {
                    return;
                }
                Point point = Cursor.Position;
                point = this.grid.PointToClient(point);
                if (object.Equals(ColumnStretchMode.None, this.resizingColumn.Header.StretchMode))
                {
                    bool isRightToLeft = this.grid._impl.IsRightToLeft;
                    // Moving away from the column's start edge, rightwards or leftwards in
                    // right-to-left layout, grows the width by the distance without an upper
                    // limit.
                    if (!isRightToLeft && point.X > this.startPoint.X || isRightToLeft && point.X < this.startPoint.X)
                    {
                        this.resizingColumn.Width = this._resizingColumnInitialWidth + Math.Abs(point.X - this.startPoint.X);
                        return;
                    }
                    if (!isRightToLeft && point.X < this.startPoint.X || isRightToLeft && point.X > this.startPoint.X)
                    {
                        // Shrinking is clamped at 0, and the width is only written when it
                        // actually changes.
                        int newWidth = Math.Max(0, this._resizingColumnInitialWidth - Math.Abs(this.startPoint.X - point.X));
                        if (newWidth != this.resizingColumn.Width)
                        {
                            int horizontalMaxRange = this.grid._impl.ScrollManager.HorizontalMaxRange;
                            int horizontalPosition = this.grid._impl.ScrollManager.HorizontalPosition;
                            int horizontalPageSize = this.grid._impl.ScrollManager.HorizontalPageSize;
                            this.resizingColumn.Width = newWidth;
                            // When the view is scrolled to its right end, checked before the width
                            // change (example: page 200 + position 300 − 1 = max range 499),
                            // shrinking starts a timer that keeps narrowing the column while the
                            // header is wider than the client area.
                            if (this.resizeColumnTimer == null && horizontalPosition > 0 && horizontalPageSize + horizontalPosition - 1 == horizontalMaxRange)
                            {
                                this.resizeColumnTimer = new Timer()
                                {
                                    Interval = GridMouseManager.resizeInterval
                                };
                                this.resizeColumnTimer.Tick += (object e, EventArgs g) => {
                                    this.grid.PointToClient(Cursor.Position);
                                    // The drag can end while the timer is still running, so the
                                    // tick first checks that a column is still being resized.
                                    if (this.resizingColumn != null)
                                    {
                                        int fullColumnWidth = this.resizingColumn.Header._impl.FullColumnWidth + PaintHelper.HierarchicalIndent(this.grid, this.resizingColumn.Header.Level);
                                        if (fullColumnWidth > this.grid.ClientRectangle.Width)
                                        {
                                            // Lowering the stored initial width by resizeStep,
                                            // floored at ColumnMinimalWidth, and re-running
                                            // ResizeColumn shrinks the column further even if the
                                            // cursor stays still.
                                            this._resizingColumnInitialWidth = this._resizingColumnInitialWidth - GridMouseManager.resizeStep;
                                            this._resizingColumnInitialWidth = Math.Max(Preferences.Grid.ColumnMinimalWidth, this._resizingColumnInitialWidth);
                                            ResizeColumn();
                                        }
                                        else
                                        {
                                            // Once the header fits the client width, the timer is
                                            // stopped.
                                            this.resizeColumnTimer.Stop();
                                        }
                                    }
                                };
                                this.resizeColumnTimer.Start();
                            }
                        }
                    }
                }
                else if (object.Equals(ColumnStretchMode.All, this.resizingColumn.Header.StretchMode))
                {
                    Header header = this.resizingColumn.Header;
                    bool isRightToLeft = this.grid._impl.IsRightToLeft;
                    int x = point.X;
                    int indent = PaintHelper.HierarchicalIndent(this.grid, header.Level);
                    // The cursor x is kept between the hierarchical indent and the client's right
                    // edge, or between 0 and the scrollable area's right edge minus the indent in
                    // right-to-left layout. Dragging past the edge therefore stops growing the
                    // column.
                    if (!isRightToLeft)
                    {
                        x = Math.Max(x, indent);
                        x = Math.Min(x, this.grid.ClientRectangle.Right);
                    }
                    else
                    {
                        x = Math.Min(x, this.grid._impl.ScrollableContext.Bounds.Right - indent);
                        x = Math.Max(0, x);
                    }
                    // widthRatio converts cursor pixels into column width: the sum of visible
                    // column widths divided by the header's VisibleWidth. It stays 1 when
                    // VisibleWidth is 0. Example: sum 600 and VisibleWidth 400 give 1.5, so a
                    // 20-pixel move changes the width by 30.
                    int visibleWidth = 0;
                    double widthRatio = 1;
                    foreach (Column visibleColumn in header.VisibleColumns)
                    {
                        visibleWidth = visibleWidth + visibleColumn.Width;
                    }
                    if (header._impl.VisibleWidth > 0)
                    {
                        widthRatio = (double)visibleWidth / header._impl.VisibleWidth;
                    }
                    if (!isRightToLeft && x > this.startPoint.X || isRightToLeft && x < this.startPoint.X)
                    {
                        visibleWidth = this._resizingColumnInitialWidth + (int)(widthRatio * Math.Abs(x - this.startPoint.X));
                    }
                    else
                    {
                        visibleWidth = Math.Max(0, this._resizingColumnInitialWidth - (int)(widthRatio * Math.Abs(this.startPoint.X - x)));
                    }
                    // The minimal room needed by the columns after this one. Example: two
                    // following columns with a minimum of 20 give 40; the result is never
                    // negative.
                    int minWidthOfFollowing = Math.Max(0, Preferences.Grid.ColumnMinimalWidth * (header.VisibleColumns.Count - (this.resizingColumn.VisibleIndex + 1)));
                    if (this.resizingColumn.Visible)
                    {
                        int initialWidthFromHere = 0;
                        for (int i = this.resizingColumn.VisibleIndex; i < header.VisibleColumns.Count; i++)
                        {
                            if (this._initialWidths.TryGetValue(header.VisibleColumns[i], out int item))
                            {
                                initialWidthFromHere = initialWidthFromHere + item;
                            }
                        }
                        // Clamp the new width so the columns from this one to the last, at their
                        // initial widths, still leave ColumnMinimalWidth for every column to its
                        // right. Example: initial widths 100, 80, 80 from this column on, two
                        // columns after it and a minimum of 20 give initialWidthFromHere 260,
                        // minWidthOfFollowing 40, cap 220.
                        visibleWidth = Math.Min(initialWidthFromHere - minWidthOfFollowing, visibleWidth);
                    }
                    // The value actually stored is read back below, so the redistribution works
                    // with what the Width setter accepted.
                    this.resizingColumn.Width = visibleWidth;
                    if (this.resizingColumn.Visible)
                    {
                        visibleWidth = this.resizingColumn.Width;
                        if (this.resizingColumn.VisibleIndex + 1 < header.VisibleColumns.Count)
                        {
                            // The width this column gave up or took is spread evenly over the
                            // following columns, starting from their initial widths, and the last
                            // one takes the rounding remainder. Example: 100, 80, 80 with this
                            // column at 75 gives a difference of 25, so 92 and 93, and the total
                            // stays 260. Columns without an initial width are skipped.
                            int width = this._resizingColumnInitialWidth - visibleWidth;
                            double shareRatio = 1.0 / (header.VisibleColumns.Count - (this.resizingColumn.VisibleIndex + 1));
                            int distributed = 0;
                            for (int j = this.resizingColumn.VisibleIndex + 1; j < header.VisibleColumns.Count; j++)
                            {
                                Column column = header.VisibleColumns[j];
                                if (this._initialWidths.TryGetValue(column, out int initialWidth))
                                {
                                    if (column.VisibleIndex + 1 == header.VisibleColumns.Count)
                                    {
                                        column.Width = initialWidth + width - distributed;
                                    }
                                    else
                                    {
                                        int share = (int)(shareRatio * width);
                                        distributed = distributed + share;
                                        column.Width = share + initialWidth;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Returns the column to scroll into view when the cursor is left of the column area.
            /// This is the column at the area's left edge if part of it is scrolled off, otherwise
            /// the visible column before it. It is null with no dragging column, no column at that
            /// point, or when the edge column is the first.
            /// </summary>
            private Column LeftDraggingColumnToEnsureVisible()
            {
                Column result = null;
                if (this.draggingColumn != null)
                {
                    int indent = PaintHelper.HierarchicalIndent(this.grid, this.draggingColumn.Header.Level);
                    Column firstColumn = this.grid.HitTests.ColumnTest(new Point(indent, this.draggingHeaderRectangle.Bottom - this.draggingColumn.Header.ColumnPanelHeight));
                    if (firstColumn != null)
                    {
                        Header.Impl.XVector visibleXVector = firstColumn.Header._impl.GetVisibleXVector(firstColumn);
                        Header.Impl.XVector xVector = firstColumn.Header._impl.GetVirtualXVector(firstColumn);
                        // The visible and virtual x positions differ only when the column is
                        // partly scrolled out of view.
                        if (visibleXVector != null && xVector != null && visibleXVector.X != xVector.X)
                        {
                            result = firstColumn;
                        }
                        else if (firstColumn.VisibleIndex > 0)
                        {
                            result = firstColumn.Header.VisibleColumns[firstColumn.VisibleIndex - 1];
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// Mirrors LeftDraggingColumnToEnsureVisible for the right edge, testing the last
            /// client pixel column. It returns the column there if its virtual right goes past the
            /// client area, otherwise the next visible column, or null when that column is last. A
            /// startPoint of (0,0) yields null.
            /// </summary>
            private Column RightDraggingColumnToEnsureVisible()
            {
                Column result = null;
                if (!this.startPoint.IsEmpty)
                {
                    int bottom = this.draggingHeaderRectangle.Bottom - this.draggingColumn.Header.ColumnPanelHeight;
                    Rectangle rectangle = this.grid.HitTests.ColumnVirtualBoundsTest(new Point(this.grid.ClientRectangle.Width - 1, bottom));
                    Column column = this.grid.HitTests.ColumnTest(new Point(this.grid.ClientRectangle.Width - 1, bottom));
                    if (column != null)
                    {
                        if (rectangle.Right > this.grid.ClientRectangle.Right)
                        {
                            result = column;
                        }
                        else if (column.VisibleIndex + 1 < column.Header.VisibleColumns.Count)
                        {
                            result = column.Header.VisibleColumns[column.VisibleIndex + 1];
                        }
                    }
                }
                return result;
            }
        }
    }
}
