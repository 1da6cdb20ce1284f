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
            private void DoLassoSelection(Point pt)
            {
                if (this._state == GridMouseManager.State.Lasso && this._dragRowStartPoint.HasValue)
                {
                    // With no previous point, or no movement, only the current lasso area is
                    // repainted, and no selection or scrolling happens.
                    if (!this._lastLassoPoint.HasValue || object.Equals(this._lastLassoPoint.Value, pt))
                    {
                        this.grid.Invalidate(this.LassoBounds);
                    }
                    else
                    {
                        Rectangle lassoBounds = this.GetLassoBounds(pt);
                        Rectangle lassoBounds1 = this.GetLassoBounds(this._lastLassoPoint.Value);
                        // The old and new lasso rectangles are united and inflated by 1 so the
                        // repaint also covers the 1 pixel border of the shrinking lasso.
                        Rectangle rectangle = Rectangle.Union(lassoBounds, lassoBounds1);
                        rectangle.Inflate(1, 1);
                        this.grid.Invalidate(rectangle);
                        // When a handler of the lasso event reports the selection as handled, row
                        // selection and auto-scroll are skipped.
                        if (!this.grid._impl.FireLassoSelection(this.GetLassoBounds(pt)))
                        {
                            Node node = null;
                            // Every pixel row in the union of the old and new lasso is hit-tested,
                            // so rows the lasso just left are deselected as well as new rows
                            // selected. Consecutive pixels on the same node are skipped.
                            for (int i = rectangle.Top; i <= rectangle.Bottom; i++)
                            {
                                Node node1 = this.grid._impl.ScrollableContext.Layout.HitTest(i);
                                if (node != node1)
                                {
                                    Row row = (node1 != null ? node1.Row : null);
                                    if (row != null)
                                    {
                                        row.Selected = row.Bounds.IntersectsWith(lassoBounds);
                                    }
                                }
                                node = node1;
                            }
                            // Auto-scroll runs only while the cursor is outside the client area.
                            // Coming back inside disposes the timer.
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
                                // The first tick comes after 2000 ms, which gives a delay before
                                // scrolling starts. The next mouse move outside drops the interval
                                // to 100 ms.
                                this._lassoXScroll = 0;
                                this._lassoYScroll = 0;
                                this._scrollTimer = new Timer()
                                {
                                    Interval = 2000
                                };
                                Timer timer = this._scrollTimer;
                                timer.Tick += (object e, EventArgs g) => {
                                    this.DoLassoScroll();
                                };
                                this._scrollTimer.Start();
                            }
                            else
                            {
                                this._scrollTimer.Interval = 100;
                            }
                        }
                    }
                    // Stored on every call, so the next move can invalidate the previous lasso
                    // rectangle.
                    this._lastLassoPoint = new Point?(pt);
                }
            }

            private void DoLassoScroll()
            {
                Point point = this.grid.PointToClient(Cursor.Position);
                int y = point.Y;
                Rectangle clientRectangle = this.grid.ClientRectangle;
                if (y < clientRectangle.Top)
                {
                    // Scroll speed builds up by one step per tick while the cursor stays outside.
                    // It is capped at 200 vertically, in steps of 1, and at 60 horizontally, in
                    // steps of 5. Speeds are never reset here while the timer runs.
                    this._lassoYScroll = Math.Max(-200, this._lassoYScroll - 1);
                }
                int x = point.X;
                Rectangle rectangle = this.grid.ClientRectangle;
                if (x < rectangle.Left)
                {
                    this._lassoXScroll = Math.Max(-60, this._lassoXScroll - 5);
                }
                int num = point.Y;
                Rectangle rectangle1 = this.grid.ClientRectangle;
                if (num > rectangle1.Bottom)
                {
                    this._lassoYScroll = Math.Min(200, this._lassoYScroll + 1);
                }
                int x1 = point.X;
                Rectangle rectangle2 = this.grid.ClientRectangle;
                if (x1 > rectangle2.Right)
                {
                    this._lassoXScroll = Math.Min(60, this._lassoXScroll + 5);
                }
                // Visible indices are sampled before and after scrolling. Rows that scrolled into
                // view are selected directly, since the lasso hit-test only covers the client
                // area.
                int firstVisibleIndex = this.grid._impl.ScrollableContext.Layout.FirstVisibleIndex;
                int bottomVisibleIndex = this.grid._impl.ScrollableContext.Layout.BottomVisibleIndex;
                this.grid.ScrollManager.VerticalPosition = this.grid.ScrollManager.VerticalPosition + this._lassoYScroll;
                this.grid.ScrollManager.HorizontalPosition = this.grid.ScrollManager.HorizontalPosition + this._lassoXScroll;
                int firstVisibleIndex1 = this.grid._impl.ScrollableContext.Layout.FirstVisibleIndex;
                int bottomVisibleIndex1 = this.grid._impl.ScrollableContext.Layout.BottomVisibleIndex;
                if (firstVisibleIndex1 < firstVisibleIndex)
                {
                    for (int i = firstVisibleIndex1; i < firstVisibleIndex; i++)
                    {
                        Row item = this.grid.Rows[i];
                        if (item != null)
                        {
                            item.Selected = true;
                        }
                    }
                    // Only one direction is processed per tick. Upward scrolling wins when both
                    // ranges changed.
                    return;
                }
                if (bottomVisibleIndex < bottomVisibleIndex1)
                {
                    // The bound is inclusive, so the old bottom row and the new bottom row are
                    // both selected.
                    for (int j = bottomVisibleIndex; j <= bottomVisibleIndex1; j++)
                    {
                        Row row = this.grid.Rows[j];
                        if (row != null)
                        {
                            row.Selected = true;
                        }
                    }
                }
            }

            private void CancelLassoSelection()
            {
                if (this._state == GridMouseManager.State.Lasso)
                {
                    // The end event is raised before the state is cleared, while LassoBounds still
                    // has a value.
                    this.grid._impl.FireLassoSelectionEnd(this.LassoBounds);
                }
                // A full repaint removes the lasso drawing. It is needed only when a drag had
                // started and some state was active.
                if ((this._dragRowStartPoint.HasValue || this._lastLassoPoint.HasValue) && this._state != GridMouseManager.State.None)
                {
                    this.grid.Invalidate();
                }
                if (this._state == GridMouseManager.State.Lasso)
                {
                    this._state = GridMouseManager.State.None;
                }
                this._dragRowStartPoint = null;
                this._lastLassoPoint = null;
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
            /// The lasso is clamped to the scrollable area, minus the row selector when it is shown
            /// and a 1 pixel margin. An empty rectangle means no lasso is active.
            /// </summary>
            private Rectangle GetLassoBounds(Point pt)
            {
                if (this._state != GridMouseManager.State.Lasso || !this._dragRowStartPoint.HasValue)
                {
                    return Rectangle.Empty;
                }
                Rectangle bounds = this.grid._impl.ScrollableContext.Bounds;
                int width = (this.grid.RowSelector.Visible ? this.grid.RowSelector.Width : 0);
                bounds.X = bounds.X + width;
                bounds.Width = bounds.Width - width;
                bounds.Inflate(-1, -1);
                pt.X = Math.Max(pt.X, bounds.Left);
                pt.X = Math.Min(pt.X, bounds.Right);
                pt.Y = Math.Max(pt.Y, bounds.Top);
                pt.Y = Math.Min(pt.Y, bounds.Bottom);
                // The rectangle is normalised from two corners. Example: start (50,80) and point
                // (20,100) give X 20, Y 80, width 30, height 20.
                bounds = new Rectangle(Math.Min(pt.X, this._dragRowStartPoint.Value.X), Math.Min(pt.Y, this._dragRowStartPoint.Value.Y), Math.Abs(pt.X - this._dragRowStartPoint.Value.X), Math.Abs(pt.Y - this._dragRowStartPoint.Value.Y));
                return bounds;
            }

            public void DoMouseDoubleClick(MouseEventArgs e)
            {
                this.UpdateHotColumn(e.Location);
                this.UpdateHotRow(e.Location);
                if (e.Button != MouseButtons.Left)
                {
                    return;
                }
                // Double-clicks are ignored during a capture, unless the capture is a column or
                // row resize.
                if (!this.IsCaptured || object.Equals(this._state, GridMouseManager.State.ColumnResize) || object.Equals(this._state, GridMouseManager.State.RowResize))
                {
                    switch (this.grid.HitTest(e.Location))
                    {
                        case HitTestInfo.OutsideGrid:
                        case HitTestInfo.RowSelector:
                        case HitTestInfo.RowHierarchicalIndent:
                        {
                            return;
                        }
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
                        case HitTestInfo.CellVerticalSeparator:
                        {
                            Cell cell = this.grid.HitTests.CellTest(e.Location);
                            // Auto-fit from a cell separator is allowed only when the column
                            // header is hidden, because otherwise the header separator handles it.
                            if (cell != null && this.CanResizeCell(cell) && cell.Column.Resizable && cell.Column.Header.CanResizeColumns && !cell.Column.Header.Visible)
                            {
                                cell._column.Adjust(true, true);
                            }
                            break;
                        }
                        case HitTestInfo.ColumnSeparator:
                        {
                            Column column = this.grid.HitTests.ColumnSeparatorTest(e.Location);
                            // Auto-fit is blocked while a cell is being edited.
                            if (column == null || !column.Resizable || this.grid._impl._editingCell != null)
                            {
                                break;
                            }
                            column.Adjust(true, true);
                            break;
                        }
                        case HitTestInfo.CellHorizontalSeparator:
                        {
                            Cell cell1 = this.grid.HitTests.CellTest(e.Location);
                            if (!this.grid.RowSelector.Resizable || !this.CanResizeCell(cell1) || cell1._row == null)
                            {
                                break;
                            }
                            cell1._row.Adjust();
                            break;
                        }
                        case HitTestInfo.RowSeparator:
                        {
                            if (this.grid.RowSelector.Resizable && this.grid._impl._editingCell == null)
                            {
                                Row row1 = this.grid.HitTests.RowSeparatorTest(e.Location);
                                if (row1 != null)
                                {
                                    row1.Adjust();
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

            private void BeginColumnDrag()
            {
                // Any earlier column drag is cancelled first so its images and timer are released.
                this.CancelColumnDragging();
                this.draggingColumn = this.grid.HitTests.ColumnTest(this.startPoint);
                Rectangle rectangle = this.grid.HitTests.ColumnVisibleBoundsTest(this.startPoint);
                if (this.draggingColumn != null && this.draggingColumn.Header != null && rectangle.Width > 0 && rectangle.Height > 0)
                {
                    this.draggingHeaderRectangle = this.grid.HitTests.HeaderVisibleBoundsTest(this.startPoint);
                    int num = PaintHelper.HierarchicalIndent(this.grid, this.draggingColumn.Header.Level);
                    // The arrow and delete holders are created once and reused for later drags.
                    if (this.arrowUp1 == null)
                    {
                        this.arrowUp1 = new TransparentImageHolder()
                        {
                            BackgroundImage = Resources.arrow_up
                        };
                    }
                    if (this.arrowDown1 == null)
                    {
                        this.arrowDown1 = new TransparentImageHolder()
                        {
                            BackgroundImage = Resources.arrow_down
                        };
                    }
                    if (this.arrowLeft1 == null)
                    {
                        this.arrowLeft1 = new TransparentImageHolder()
                        {
                            BackgroundImage = Resources.arrow_left
                        };
                    }
                    if (this.arrowRight1 == null)
                    {
                        this.arrowRight1 = new TransparentImageHolder()
                        {
                            BackgroundImage = Resources.arrow_right
                        };
                    }
                    if (this.iconDelete1 == null)
                    {
                        this.iconDelete1 = new TransparentImageHolder()
                        {
                            BackgroundImage = Resources.icon_delete
                        };
                    }
                    int bottom = this.draggingHeaderRectangle.Bottom - this.draggingColumn.Header.ColumnPanelHeight;
                    this.arrowLeft1.Location = this.grid.PointToScreen(new Point(num, bottom + (this.draggingColumn.Header.ColumnPanelHeight - this.arrowLeft1.Height) / 2));
                    this.arrowRight1.Location = this.grid.PointToScreen(new Point(this.grid.ClientRectangle.Right - this.arrowRight1.Width, bottom + (this.draggingColumn.Header.ColumnPanelHeight - this.arrowRight1.Height) / 2));
                    this.draggingBitmap = new Bitmap(rectangle.Size.Width, rectangle.Size.Height);
                    using (Graphics graphic = Graphics.FromImage(this.draggingBitmap))
                    {
                        Rectangle bounds = new Rectangle(0, 0, rectangle.Size.Width, rectangle.Size.Height);
                        Rectangle size = bounds;
                        // For a column that is partly scrolled out of view, the caption is drawn
                        // at its full virtual width, offset to the left, so the clipped bitmap
                        // matches what is on screen.
                        if (this.draggingColumn.Visible)
                        {
                            Header.Impl.XVector xVector = this.draggingColumn.Header._impl.GetVisibleXVector(this.draggingColumn);
                            Header.Impl.XVector xVector1 = this.draggingColumn.Header._impl.GetVirtualXVector(this.draggingColumn);
                            size.X = size.X + (xVector1.X - xVector.X);
                            size.Width = xVector1.Width;
                        }
                        PaintColumnCaptionEventArgs paintColumnCaptionEventArg = new PaintColumnCaptionEventArgs(this.grid, this.draggingColumn.Header, this.draggingColumn, new ProxyAppearance(this.draggingColumn.Appearance.GetFinalCaptionAppearance(), null), new ProxyTextSettings(this.draggingColumn.Appearance.CaptionTextSettings, null), this.draggingColumn.Appearance.CaptionTextAlignment, new ImageSettings(this.draggingColumn.Appearance.CaptionImageSettings), this.draggingColumn.Name, this.draggingColumn.CaptionImage, this.draggingColumn.Appearance.CaptionFont, size, bounds, bounds, graphic, PaintPart.All, this.grid._impl.Render);
                        this.grid.OnPaintColumnCaption(paintColumnCaptionEventArg);
                    }
                    this.draggingImage1 = new TransparentImageHolder();
                    this.draggingImage1.Location = this.grid.PointToScreen(rectangle.Location);
                    this.draggingImageLocaion = rectangle.Location;
                    this.draggingImage1.BackgroundImage = this.draggingBitmap;
                    this.draggingImage1.ShowNonActive();
                    this.dragColumnTimer = new Timer();
                    // The timer keeps running while the mouse is still. Each tick auto-scrolls the
                    // header when the cursor is left of the indent or right of the client, then
                    // sets the interval back to timerInterval.
                    this.dragColumnTimer.Start();
                    this.dragColumnTimer.Tick += (object e, EventArgs g) => {
                        Point point = this.grid.PointToClient(Cursor.Position);
                        UpdateHotColumn(point);
                        UpdateHotRow(point);
                        this.dragColumnTimer.Interval = GridMouseManager.timerInterval;
                        Point cursorPoint = this.grid.PointToClient(Cursor.Position);
                        // Auto-scroll happens only when the cursor is below the group panel, that
                        // is, over the column panel.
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
                            else if (point.X < num)
                            {
                                Column column1 = this.LeftDraggingColumnToEnsureVisible();
                                if (column1 != null)
                                {
                                    column1.EnsureVisible();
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

            private void DoDragColumn(Point newLocation)
            {
                if (this.draggingImage1 != null && this.draggingColumn != null)
                {
                    this.draggingImage1.Location = this.grid.PointToScreen(new Point(this.draggingImageLocaion.X + (newLocation.X - this.startPoint.X), this.draggingImageLocaion.Y + (newLocation.Y - this.startPoint.Y)));
                    this.iconDelete1.Location = new Point(this.draggingImage1.Left + (this.draggingImage1.Width - this.iconDelete1.Width) / 2, this.draggingImage1.Top + (this.draggingImage1.Height - this.iconDelete1.Height) / 2);
                    if (this.MakeColumnInvisible())
                    {
                        this.iconDelete1.ShowNonActive();
                    }
                    else
                    {
                        this.iconDelete1.Visible = false;
                    }
                    // Disabling and re-enabling the timer restarts its countdown, so auto-scroll
                    // waits initialTimerInterval after every mouse move.
                    this.dragColumnTimer.Enabled = false;
                    this.dragColumnTimer.Enabled = true;
                    this.dragColumnTimer.Interval = GridMouseManager.initialTimerInterval;
                    this.UpdateHeaderDragArrows();
                }
            }

            private void EndDragColumn(Point newLocation)
            {
                if (this.draggingColumn != null && this.draggingColumn.Header != null)
                {
                    // Hiding is applied first. A drop back on the column panel below then makes
                    // the column visible again.
                    if (this.MakeColumnInvisible())
                    {
                        this.draggingColumn.Visible = false;
                        this.draggingColumn.Grouped = false;
                    }
                    bool isRightToLeft = this.grid._impl.IsRightToLeft;
                    bool flag = true;
                    Rectangle rectangle = this.draggingHeaderRectangle;
                    // A drop on the column panel reorders the column. The left or right half of
                    // the target column picks after or before, mirrored in right-to-left layout.
                    if (rectangle.Contains(newLocation) && newLocation.Y >= this.draggingHeaderRectangle.Bottom - this.draggingColumn.Header.ColumnPanelHeight)
                    {
                        if (this.draggingColumn.Header.VisibleColumns.Count == 0 || this.CanShowInsertionArrows())
                        {
                            Rectangle rectangle1 = this.grid.HitTests.ColumnVisibleBoundsTest(new Point(newLocation.X, newLocation.Y));
                            Column column = this.grid.HitTests.ColumnTest(new Point(newLocation.X, newLocation.Y));
                            if (column != null && rectangle1.Width > 0 && rectangle1.Height > 0)
                            {
                                int visibleIndex;
                                if (!isRightToLeft && newLocation.X >= rectangle1.X + rectangle1.Width / 2 || isRightToLeft && newLocation.X <= rectangle1.X + rectangle1.Width / 2)
                                {
                                    flag = this.CanInsertAfter(column);
                                    // When the target is left of the dragged column, the dragged
                                    // column's own slot is not in front of it, so inserting after
                                    // needs +1. On the right the removal cancels the shift.
                                    visibleIndex = column.VisibleIndex + (column.VisibleIndex >= this.draggingColumn.VisibleIndex ? 0 : 1);
                                }
                                else
                                {
                                    flag = this.CanInsertBefore(column);
                                    visibleIndex = column.VisibleIndex - (column.VisibleIndex > this.draggingColumn.VisibleIndex ? 1 : 0);
                                }
                                // A hidden column is not counted in the visible indices yet, so
                                // one more position is added before it is shown.
                                visibleIndex = visibleIndex + (this.draggingColumn.Visible ? 0 : 1);
                                this.draggingColumn.Visible = this.draggingColumn.Visible || flag;
                                if (visibleIndex != this.draggingColumn.VisibleIndex && flag)
                                {
                                    this.draggingColumn.VisibleIndex = visibleIndex;
                                }
                            }
                            // When the insert is not allowed, the column stays hidden, or keeps
                            // its state.
                            if (flag)
                            {
                                this.draggingColumn.Visible = true;
                                this.draggingColumn.Grouped = false;
                            }
                            return;
                        }
                    }
                    rectangle = this.draggingHeaderRectangle;
                    if (rectangle.Contains(newLocation))
                    {
                        // A drop above the column panel, on the group panel, groups the column.
                        // Merged columns are never grouped.
                        if (newLocation.Y < this.draggingHeaderRectangle.Bottom - this.draggingColumn.Header.ColumnPanelHeight && this.draggingColumn.MergedColumn == null)
                        {
                            bool flag1 = false;
                            int num = this.HitGroupIndexTest(newLocation, out flag1);
                            if (num >= 0)
                            {
                                if (this.draggingColumn.Grouped)
                                {
                                    // When the column is moved within the grouping, its removal
                                    // from the old index shifts the targets, so the index is
                                    // corrected by one.
                                    if (!flag1 && this.draggingColumn.GroupIndex < num)
                                    {
                                        num--;
                                    }
                                    else if (flag1 && this.draggingColumn.GroupIndex > num)
                                    {
                                        num++;
                                    }
                                }
                                // Inserting after a group that the column is not yet part of means
                                // the next index.
                                num = num + (this.draggingColumn.Grouped || !flag1 ? 0 : 1);
                                num = Math.Max(0, num);
                            }
                            if (this.draggingColumn.Groupable)
                            {
                                // Grouped columns are hidden from the column panel.
                                this.draggingColumn.Grouped = true;
                                if (num >= 0)
                                {
                                    this.draggingColumn.GroupIndex = num;
                                }
                                this.draggingColumn.Visible = false;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Reordering may not split a merged group. A free column may not land between two
            /// members of the same merge. A merged column must stay beside a column of its own
            /// merge.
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

            private void UpdateHeaderDragArrows()
            {
                Point position = this.grid.PointToClient(Cursor.Position);
                // The indent marks the left edge of the column area. The left scroll arrow shows
                // when the cursor is left of it.
                int num = PaintHelper.HierarchicalIndent(this.grid, this.draggingColumn.Header.Level);
                if (this.draggingColumn != null && this.draggingColumn.Header != null && this.draggingHeaderRectangle.Width > 0 && this.draggingHeaderRectangle.Height > 0 && position.Y >= this.draggingHeaderRectangle.Y + (this.draggingColumn.Header.GroupingEnabled ? this.draggingColumn.Header.GroupPanelHeight : 0) && position.X < num && this.LeftDraggingColumnToEnsureVisible() != null)
                {
                    this.arrowLeft1.ShowNonActive();
                }
                else
                {
                    this.arrowLeft1.Visible = false;
                }
                if (this.draggingColumn != null && this.draggingColumn.Header != null && this.draggingHeaderRectangle.Width > 0 && this.draggingHeaderRectangle.Height > 0 && position.Y >= this.draggingHeaderRectangle.Y + (this.draggingColumn.Header.GroupingEnabled ? this.draggingColumn.Header.GroupPanelHeight : 0) && position.X > this.grid.ClientRectangle.Width && this.RightDraggingColumnToEnsureVisible() != null)
                {
                    this.arrowRight1.ShowNonActive();
                }
                else
                {
                    this.arrowRight1.Visible = false;
                }
                if (this.CanShowInsertionArrows())
                {
                    bool isRightToLeft = this.grid._impl.IsRightToLeft;
                    Rectangle rectangle = this.grid.HitTests.ColumnVisibleBoundsTest(new Point(position.X, position.Y));
                    Column column = this.grid.HitTests.ColumnTest(new Point(position.X, position.Y));
                    if (column != null && rectangle.Width > 0 && rectangle.Height > 0)
                    {
                        bool flag = false;
                        if (this.draggingColumn != null && this.draggingColumn.Header != null && this.draggingHeaderRectangle.Width > 0 && this.draggingHeaderRectangle.Height > 0 && position.Y >= this.draggingHeaderRectangle.Y + (this.draggingColumn.Header.GroupingEnabled ? this.draggingColumn.Header.GroupPanelHeight : 0) && position.X >= rectangle.X + rectangle.Width / 2)
                        {
                            flag = (isRightToLeft ? this.CanInsertBefore(column) : this.CanInsertAfter(column));
                            this.arrowDown1.Location = this.grid.PointToScreen(new Point(rectangle.Right - this.arrowDown1.Width / 2, rectangle.Top - this.arrowDown1.Height));
                            this.arrowUp1.Location = this.grid.PointToScreen(new Point(rectangle.Right - this.arrowUp1.Width / 2, rectangle.Bottom));
                        }
                        else if (this.draggingColumn != null && this.draggingColumn.Header != null && this.draggingHeaderRectangle.Width > 0 && this.draggingHeaderRectangle.Height > 0 && position.Y >= this.draggingHeaderRectangle.Y + (this.draggingColumn.Header.GroupingEnabled ? this.draggingColumn.Header.GroupPanelHeight : 0) && position.X < rectangle.X + rectangle.Width / 2)
                        {
                            flag = (isRightToLeft ? this.CanInsertAfter(column) : this.CanInsertBefore(column));
                            this.arrowDown1.Location = this.grid.PointToScreen(new Point(rectangle.Left - this.arrowDown1.Width / 2, rectangle.Top - this.arrowDown1.Height));
                            this.arrowUp1.Location = this.grid.PointToScreen(new Point(rectangle.Left - this.arrowUp1.Width / 2, rectangle.Bottom));
                        }
                        else if (this.draggingColumn != null && this.draggingColumn.Header != null && this.draggingColumn.MergedColumn == null)
                        {
                            flag = true;
                            bool flag1 = false;
                            int num1 = this.HitGroupIndexTest(position, out flag1);
                            if (num1 >= 0 && num1 < this.draggingColumn.Header.GroupedColumns.Count && num1 != this.draggingColumn.GroupIndex)
                            {
                                Column item = this.draggingColumn.Header.GroupedColumns[num1];
                                if (item != null && this.draggingHeaderRectangle.Width > 0 && this.draggingHeaderRectangle.Height > 0)
                                {
                                    int width = 0;
                                    if (!isRightToLeft)
                                    {
                                        // Group-panel arrows sit 4 pixels beyond the hovered
                                        // column's edge, plus 1 more on the left-hand side,
                                        // centred on the arrow width.
                                        width = (flag1 ? rectangle.Right + 4 : rectangle.Left - 4 - 1) - this.arrowDown1.Width / 2;
                                    }
                                    else
                                    {
                                        width = (flag1 ? rectangle.Left - 4 : rectangle.Right + 4 + 1) - this.arrowDown1.Width / 2;
                                    }
                                    this.arrowDown1.Location = this.grid.PointToScreen(new Point(width, this.draggingHeaderRectangle.Top - this.arrowDown1.Height));
                                    this.arrowUp1.Location = this.grid.PointToScreen(new Point(width, this.draggingHeaderRectangle.Bottom - this.draggingColumn.Header.ColumnPanelHeight));
                                }
                            }
                        }
                        if (flag)
                        {
                            this.arrowDown1.ShowNonActive();
                            this.arrowUp1.ShowNonActive();
                        }
                        else
                        {
                            this.arrowUp1.Visible = false;
                            this.arrowDown1.Visible = false;
                        }
                    }
                }
                else
                {
                    this.arrowUp1.Visible = false;
                    this.arrowDown1.Visible = false;
                }
            }

            private void ResizeRow()
            {
                // Point.Empty (0,0) in startPoint is treated as "no drag started", so a drag that
                // really starts at the top-left client pixel does nothing.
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
                    // Row height is resizingRowInitialHeight plus the vertical distance from
                    // startPoint, floored at 0 when dragging upward. Example: start height 20 and
                    // a drag up of 30 gives 0.
                    int resizingRowInitialHeight = Math.Max(0, this.resizingRowInitialHeight - (this.startPoint.Y - point.Y));
                    this.resizingRow.Height = resizingRowInitialHeight;
                }
            }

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
                    if (!isRightToLeft && point.X > this.startPoint.X || isRightToLeft && point.X < this.startPoint.X)
                    {
                        // Width follows the distance from startPoint, not the last move, so
                        // repeated calls do not add up errors. In right-to-left layout, moving
                        // left grows the column.
                        this.resizingColumn.Width = this._resizingColumnInitialWidth + Math.Abs(point.X - this.startPoint.X);
                        return;
                    }
                    if (!isRightToLeft && point.X < this.startPoint.X || isRightToLeft && point.X > this.startPoint.X)
                    {
                        // Shrinking is floored at 0. The scroll values are read before Width is
                        // set because the new width changes them.
                        int num = Math.Max(0, this._resizingColumnInitialWidth - Math.Abs(this.startPoint.X - point.X));
                        if (num != this.resizingColumn.Width)
                        {
                            int horizontalMaxRange = this.grid._impl.ScrollManager.HorizontalMaxRange;
                            int horizontalPosition = this.grid._impl.ScrollManager.HorizontalPosition;
                            int horizontalPageSize = this.grid._impl.ScrollManager.HorizontalPageSize;
                            this.resizingColumn.Width = num;
                            // Shrinking a column while scrolled fully to the right, with the
                            // scroll position above 0, starts a repeating timer. While the full
                            // column width plus indent is wider than the client, each tick lowers
                            // the initial width by 5, but never below ColumnMinimalWidth, and
                            // reapplies the resize. The timer stops once the columns fit.
                            if (this.resizeColumnTimer == null && horizontalPosition > 0 && horizontalPageSize + horizontalPosition - 1 == horizontalMaxRange)
                            {
                                this.resizeColumnTimer = new Timer()
                                {
                                    Interval = GridMouseManager.resizeInterval
                                };
                                Timer timer = this.resizeColumnTimer;
                                timer.Tick += (object e, EventArgs g) => {
                                    this.grid.PointToClient(Cursor.Position);
                                    if (this.resizingColumn != null)
                                    {
                                        int fullColumnWidth = this.resizingColumn.Header._impl.FullColumnWidth + PaintHelper.HierarchicalIndent(this.grid, this.resizingColumn.Header.Level);
                                        if (fullColumnWidth > this.grid.ClientRectangle.Width)
                                        {
                                            this._resizingColumnInitialWidth = this._resizingColumnInitialWidth - 5;
                                            this._resizingColumnInitialWidth = Math.Max(Preferences.Grid.ColumnMinimalWidth, this._resizingColumnInitialWidth);
                                            ResizeColumn();
                                        }
                                        else
                                        {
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
                    bool flag = this.grid._impl.IsRightToLeft;
                    int x = point.X;
                    int num1 = PaintHelper.HierarchicalIndent(this.grid, header.Level);
                    // The cursor x is kept between the hierarchical indent and the client's right
                    // edge, or between 0 and bounds.Right minus the indent in right-to-left
                    // layout. Dragging past the edge therefore stops growing the column.
                    if (!flag)
                    {
                        x = Math.Max(x, num1);
                        int num2 = x;
                        Rectangle clientRectangle = this.grid.ClientRectangle;
                        x = Math.Min(num2, clientRectangle.Right);
                    }
                    else
                    {
                        int num3 = x;
                        Rectangle bounds = this.grid._impl.ScrollableContext.Bounds;
                        x = Math.Min(num3, bounds.Right - num1);
                        x = Math.Max(0, x);
                    }
                    int visibleWidth = 0;
                    double num4 = 1;
                    foreach (Column visibleColumn in header.VisibleColumns)
                    {
                        visibleWidth = visibleWidth + visibleColumn.Width;
                    }
                    if (header._impl.VisibleWidth > 0)
                    {
                        // The ratio stays 1 when the header reports no visible width, which avoids
                        // a division by zero.
                        num4 = (double)visibleWidth / header._impl.VisibleWidth;
                    }
                    if (!flag && x > this.startPoint.X || flag && x < this.startPoint.X)
                    {
                        // In All stretch mode the mouse delta is scaled by the ratio of summed
                        // column widths to the header's visible width, because column widths and
                        // on-screen pixels can differ. Example: widths summing 1200 shown in 600
                        // pixels give a ratio of 2.0, so a 10 pixel drag adds 20.
                        visibleWidth = this._resizingColumnInitialWidth + (int)(num4 * Math.Abs(x - this.startPoint.X));
                    }
                    else
                    {
                        visibleWidth = Math.Max(0, this._resizingColumnInitialWidth - (int)(num4 * Math.Abs(this.startPoint.X - x)));
                    }
                    int num5 = Math.Max(0, Preferences.Grid.ColumnMinimalWidth * (header.VisibleColumns.Count - (this.resizingColumn.VisibleIndex + 1)));
                    if (this.resizingColumn.Visible)
                    {
                        int num6 = 0;
                        for (int i = this.resizingColumn.VisibleIndex; i < header.VisibleColumns.Count; i++)
                        {
                            if (this._initialWidths.TryGetValue(header.VisibleColumns[i], out int item))
                            {
                                num6 = num6 + item;
                            }
                        }
                        // Clamp the new width so the columns from this one to the last, at their
                        // initial widths, still leave ColumnMinimalWidth for every column to its
                        // right. Example: initial widths 100, 80, 80 from this column on, two
                        // columns after it and a minimum of 20 give num6 260, num5 40, cap 220.
                        visibleWidth = Math.Min(num6 - num5, visibleWidth);
                    }
                    this.resizingColumn.Width = visibleWidth;
                    if (this.resizingColumn.Visible)
                    {
                        visibleWidth = this.resizingColumn.Width;
                        if (this.resizingColumn.VisibleIndex + 1 < header.VisibleColumns.Count)
                        {
                            // Whatever this column gained or lost is shared out evenly among the
                            // columns to its right, starting from their initial widths. The last
                            // column takes the remainder so integer truncation does not change the
                            // total. Example: shrink by 100 across three columns gives 33, 33,
                            // then 100 - 66 = 34.
                            int width = this._resizingColumnInitialWidth - visibleWidth;
                            double visibleColumns = (double)1 / (header.VisibleColumns.Count - (this.resizingColumn.VisibleIndex + 1));
                            int num7 = 0;
                            for (int j = this.resizingColumn.VisibleIndex + 1; j < header.VisibleColumns.Count; j++)
                            {
                                Column column = header.VisibleColumns[j];
                                if (this._initialWidths.TryGetValue(column, out int initialWidth))
                                {
                                    if (column.VisibleIndex + 1 == header.VisibleColumns.Count)
                                    {
                                        column.Width = initialWidth + width - num7;
                                    }
                                    else
                                    {
                                        int num;
                                        num = (int)(visibleColumns * width);
                                        num7 = num7 + num;
                                        column.Width = num + initialWidth;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Returns the leftmost partly hidden column, or else the one before it, as the column
            /// to scroll into view next. Null means nothing is left to scroll to.
            /// </summary>
            private Column LeftDraggingColumnToEnsureVisible()
            {
                Column visibleIndex = null;
                if (this.draggingColumn != null)
                {
                    int num = PaintHelper.HierarchicalIndent(this.grid, this.draggingColumn.Header.Level);
                    Column visibleColumns = this.grid.HitTests.ColumnTest(new Point(num, this.draggingHeaderRectangle.Bottom - this.draggingColumn.Header.ColumnPanelHeight));
                    if (visibleColumns != null)
                    {
                        Header.Impl.XVector visibleXVector = visibleColumns.Header._impl.GetVisibleXVector(visibleColumns);
                        Header.Impl.XVector xVector = visibleColumns.Header._impl.GetVirtualXVector(visibleColumns);
                        if (visibleXVector != null && xVector != null && visibleXVector.X != xVector.X)
                        {
                            visibleIndex = visibleColumns;
                        }
                        else if (visibleColumns.VisibleIndex > 0)
                        {
                            visibleIndex = visibleColumns.Header.VisibleColumns[visibleColumns.VisibleIndex - 1];
                        }
                    }
                }
                return visibleIndex;
            }

            /// <summary>
            /// This works like the left variant, but samples the last client pixel column at the
            /// column panel's top edge.
            /// </summary>
            private Column RightDraggingColumnToEnsureVisible()
            {
                Column visibleIndex = null;
                Point empty = this.startPoint;
                if (!empty.IsEmpty)
                {
                    int bottom = this.draggingHeaderRectangle.Bottom - this.draggingColumn.Header.ColumnPanelHeight;
                    Rectangle rectangle = this.grid.HitTests.ColumnVirtualBoundsTest(new Point(this.grid.ClientRectangle.Width - 1, bottom));
                    Column column = this.grid.HitTests.ColumnTest(new Point(this.grid.ClientRectangle.Width - 1, bottom));
                    if (column != null)
                    {
                        if (rectangle.Right > this.grid.ClientRectangle.Right)
                        {
                            visibleIndex = column;
                        }
                        else if (column.VisibleIndex + 1 < column.Header.VisibleColumns.Count)
                        {
                            visibleIndex = column.Header.VisibleColumns[column.VisibleIndex + 1];
                        }
                    }
                }
                return visibleIndex;
            }
        }
    }
}
