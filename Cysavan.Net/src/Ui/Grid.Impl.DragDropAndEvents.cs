/*
 * Keeps timed cell highlights in two dictionaries, both keyed by a cell key built from the row
 * node and the column key: highlightContainer holds every highlight with its end time, and
 * highlightVisibleCells holds the highlighted cells whose row has a non-empty size. Two timers
 * keep them current: invalidateTimer repaints visible highlighted cells and drops them once they
 * expire, and invalidateCleanTimer removes expired entries from highlightContainer. During drag
 * and drop, the effect and drop position come from the pressed keys, the hit area and the grid's
 * drop mode, and an indicator image is shown at the target. A second timer expands rows or scrolls
 * the grid while the cursor stays still. The file also switches the window's right-to-left styles
 * and forwards internal notifications to the Grid's On* methods.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Cysavan.Net.Ui
{
    public partial class Grid : Control, System.ComponentModel.ISupportInitialize
    {
        internal sealed partial class Impl : object, IDisposable
        {
            #region Highlight

            /// <summary>
            /// Starts the clean timer while any highlight is stored and stops it when none is left.
            /// Calling it again in the same state changes nothing, so callers can use it after
            /// every add or remove.
            /// </summary>
            private void UpdateHighlightCleanTimer()
            {
                if (highlightContainer.Count > 0)
                {
                    if (!invalidateCleanTimer.Enabled)
                    {
                        invalidateCleanTimer.Start();
                    }
                }
                else if (invalidateCleanTimer.Enabled)
                {
                    invalidateCleanTimer.Stop();
                }
            }


            /// <summary>
            /// Returns how long the cell's highlight still lasts, or zero when the cell has no row
            /// or column or has no stored highlight. Reading an expired highlight also removes it
            /// from both dictionaries, repaints the cell and may stop the clean timer, so even this
            /// getter changes state.
            /// </summary>
            internal TimeSpan RemainingHighlight(Cell cell)
            {
                TimeSpan result = TimeSpan.Zero;

                if (cell._row != null &&
                    cell._column != null)
                {
                    // The cell key joins the row node with the column key, so a cell keeps its
                    // highlight only while it stays in the same row node and column.
                    long key = Cysavan.Net.Internal.KeyBuilder.GetCellKey(cell._row.node, cell._column.impl._key);
                    if (highlightContainer.TryGetValue(key, out HighlightInfo info))
                    {
                        result = info.EndTime - System.DateTime.UtcNow;
                        // An end time already in the past counts as expired. For example, an end
                        // time 200 ms ago gives -200 ms, which becomes zero and triggers the
                        // cleanup below.
                        if (result <= TimeSpan.Zero)
                        {
                            result = TimeSpan.Zero;

                            highlightContainer.Remove(key);
                            highlightVisibleCells.Remove(key);

                            // Update cell to restore it's original appearance
                            cell.Invalidate();
                            UpdateHighlightCleanTimer();
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// Returns the full length of the cell's highlight, used together with
            /// RemainingHighlight. It falls back to the grid's Highlighting.Interval when the cell
            /// has no row or column, has no stored entry, or the entry's interval is negative.
            /// </summary>
            internal TimeSpan TotalHighlightInterval(Cell cell)
            {
                TimeSpan result = _grid.Highlighting.Interval;

                if (cell._row != null &&
                    cell._column != null)
                {
                    long key = Cysavan.Net.Internal.KeyBuilder.GetCellKey(cell._row.node, cell._column.impl._key);
                    if (highlightContainer.TryGetValue(key, out HighlightInfo info))
                    {
                        // A stored interval of -1 s falls back to the grid default, while a stored
                        // 0 s is kept as zero, because the test is >= zero.
                        result = info.Interval >= TimeSpan.Zero ?
                           info.Interval : result;
                    }
                }
                return result;
            }


            /// <summary>
            /// Adds, refreshes or removes the cell in highlightVisibleCells, then starts or stops
            /// invalidateTimer to match. A cell counts as visible only while its row bounds have a
            /// positive width and height. It is called for single cells and again for each cell on
            /// every invalidate tick.
            /// </summary>
            internal void UpdateHighlightVisibleContainer(Cell cell)
            {
                if (cell._row != null &&
                    cell._column != null)
                {
                    long key = Cysavan.Net.Internal.KeyBuilder.GetCellKey(cell._row.node, cell._column.impl._key);

                    // RemainingHighlight may remove an expired entry here. Once the key is gone
                    // the result is zero and the else branch drops the cell from the visible set.
                    if (RemainingHighlight(cell) != TimeSpan.Zero)
                    {
                        if (highlightVisibleCells.ContainsKey(key))
                        {
                            if (cell._row.Bounds.Height <= 0 ||
                                cell._row.Bounds.Width <= 0)
                            {
                                highlightVisibleCells.Remove(key);
                            }
                            else
                            {
                                // Stores the latest Cell object under the key, so later repaints
                                // target the current instance.
                                highlightVisibleCells[key] = cell;
                            }
                        }
                        else
                        {
                            if (cell._row.Bounds.Height > 0 &&
                                cell._row.Bounds.Width > 0)
                            {
                                highlightVisibleCells.Add(key, cell);
                            }
                        }
                    }
                    else
                    {
                        // Taking this branch also covers keys that OnInvalidateCleanTimerTick
                        // already removed from highlightContainer, because their remaining time
                        // reads as zero. The stored cell is repainted before it is removed so it
                        // goes back to its normal look.
                        if (highlightVisibleCells.ContainsKey(key))
                        {
                            // Update cell to restore it's original appearance
                            highlightVisibleCells[key].Invalidate();
                            highlightVisibleCells.Remove(key);
                        }
                    }
                }

                if (highlightVisibleCells.Count > 0)
                {
                    if (!invalidateTimer.Enabled)
                    {
                        // The interval is read only when the timer starts, so a change to
                        // RefreshInterval takes effect the next time the visible set goes from
                        // empty to non-empty. TotalMilliseconds is cut to an int, for example
                        // 250.7 ms becomes 250.
                        invalidateTimer.Interval = (int)_grid.Highlighting.RefreshInterval.TotalMilliseconds;
                        invalidateTimer.Start();
                    }
                }
                else if (invalidateTimer.Enabled)
                {
                    invalidateTimer.Stop();
                }
            }


            /// <summary>
            /// On each refresh tick, repaints visible highlighted cells when fading is on, so the
            /// fade can advance, and then rechecks each cell's expiry and visibility.
            /// </summary>
            private void OnInvalidateTimerTick(object sender, EventArgs e)
            {
                if (highlightVisibleCells.Count > 0)
                {
                    // Works on a copy of the values because UpdateHighlightVisibleContainer may
                    // remove or replace entries, and changing a Dictionary while enumerating it
                    // throws InvalidOperationException.
                    System.Collections.Generic.IList<Cell> cells = new System.Collections.Generic.List<Cell>(highlightVisibleCells.Values);

                    foreach (Cell cell in cells)
                    {

                        if (_grid.Highlighting.Fading)
                        {
                            cell.Invalidate();
                        }

                        UpdateHighlightVisibleContainer(cell);
                    }
                }
            }

            /// <summary>
            /// Removes every expired entry from highlightContainer. Visible copies are not touched
            /// here; they drop out on the next refresh tick, when their remaining time reads as
            /// zero.
            /// </summary>
            private void OnInvalidateCleanTimerTick(object sender, EventArgs e)
            {
                if (highlightContainer.Count > 0)
                {
                    // Keys are collected first and removed afterwards, since removing from the
                    // dictionary inside the foreach would break the enumeration.
                    System.Collections.Generic.List<long> removeList =
                        new System.Collections.Generic.List<long>();

                    // One timestamp is used for the whole pass, so all entries are judged against
                    // the same moment.
                    DateTime now = DateTime.UtcNow;
                    foreach (System.Collections.Generic.KeyValuePair<long, HighlightInfo> pair in highlightContainer)
                    {
                        HighlightInfo info = pair.Value;

                        TimeSpan remainingTime = info.EndTime - now;
                        if (remainingTime <= TimeSpan.Zero)
                        {
                            removeList.Add(pair.Key);
                        }
                    }

                    foreach (long key in removeList)
                    {
                        highlightContainer.Remove(key);
                    }
                }

                // Runs even when nothing was stored, so the timer stops as soon as the container
                // is empty.
                UpdateHighlightCleanTimer();
            }

            #endregion Highlight

            #region DragAndDrop

            /// <summary>
            /// Settings are created on first access and reused afterwards.
            /// </summary>
            public GridDragAndDrop DragAndDrop =>
                _dragAndDrop ?? (_dragAndDrop = new GridDragAndDrop());


            /// <summary>
            /// Takes a copy of the current selection, puts it in visible order when the selection
            /// is not already sorted, and passes it to OnDragBegin as the dragged content.
            /// </summary>
            public void DoDragDrop()
            {
                System.Collections.Generic.List<Row> content =
                    new System.Collections.Generic.List<Row>(_grid.Selection);

                if (!_grid.Selection.Sorted)
                {
                    // Sorts by VisibleIndex in ascending order. For example, rows with visible
                    // indices 7, 2 and 5 end up in the order 2, 5, 7, and equal indices compare as
                    // 0.
                    content.Sort(delegate (Row r1, Row r2)
                    {
                        int r1Index = r1.VisibleIndex;
                        int r2Index = r2.VisibleIndex;
                        if (r1Index != r2Index)
                        {
                            if (r1Index >= r2Index)
                            {
                                return 1;
                            }
                            return -1;
                        }
                        return 0;
                    });
                }

                DragContentBeginEventArgs e = new DragContentBeginEventArgs(_grid, content);
                _grid.OnDragBegin(e);
            }

            /// <summary>
            /// Chooses the drag effect from the modifier keys in the drag key state, where bit 8 is
            /// CTRL, 32 is ALT and 4 is SHIFT, as in DragEventArgs.KeyState. With no key the effect
            /// is Move, CTRL gives Copy, and ALT gives Link. If both CTRL and ALT are held, CTRL
            /// wins.
            /// </summary>
            public DragDropEffects GetEffect(DragDropEffects allowedEffects, int keyState)
            {
                DragDropEffects effect = DragDropEffects.Move;

                if ((keyState & 8) != 0) // CTRL
                {
                    effect = DragDropEffects.Copy;
                }
                else if ((keyState & 32) != 0) // ALT
                {
                    effect = DragDropEffects.Link;
                }

                // The choice is then limited by both the source's allowed effects and the grid's
                // AllowedDropEffects. For example, CTRL gives Copy, but if the grid allows only
                // Move, Copy & Move gives None.
                effect &= allowedEffects;
                effect &= _grid.DragAndDrop.AllowedDropEffects;

                // With no drag content, no drop is offered whatever the keys.
                if (DragContent == null)
                {
                    effect = DragDropEffects.None;
                }


                return effect;
            }

            /// <summary>
            /// Maps the hit area and the grid's DropMode to where a drop would land. Over a cell,
            /// the empty space right of a row or a cell separator, Flat inserts before the target
            /// row, AsChild appends as a child, and FlatAndAsChild inserts before unless SHIFT (bit
            /// 4) makes it a child. Over the indent or the expansion button, every mode except Flat
            /// makes the row a child. Over the row selector or a row separator, only AsChild makes
            /// it a child.
            /// </summary>
            public DropRowPosition GetDropPosition(HitTestInfo hitInfo, int keyState)
            {
                // Any hit area not listed below, such as EmptyBottom, and any drop mode not
                // matched keep End, which means appending after the last row.
                DropRowPosition result = DropRowPosition.End;
                switch (hitInfo)
                {
                    case HitTestInfo.Cell:
                    case HitTestInfo.RowEmptyRight:
                    case HitTestInfo.CellVerticalSeparator:
                    case HitTestInfo.CellHorizontalSeparator:
                        {
                            switch (_grid.DragAndDrop.DropMode)
                            {
                                case GridDropMode.Flat:
                                    result = DropRowPosition.BeforeTargetRow;
                                    break;
                                case GridDropMode.FlatAndAsChild:
                                    result = DropRowPosition.BeforeTargetRow;

                                    if ((keyState & 4) != 0) // SHIFT
                                    {
                                        result = DropRowPosition.AsChildToEnd;
                                    }
                                    break;
                                case GridDropMode.AsChild:
                                    result = DropRowPosition.AsChildToEnd;
                                    break;
                            }
                            break;
                        }
                    case HitTestInfo.RowHierarchicalIndent:
                    case HitTestInfo.ExpansionButton:
                        {
                            switch (_grid.DragAndDrop.DropMode)
                            {
                                case GridDropMode.Flat:
                                    result = DropRowPosition.BeforeTargetRow;
                                    break;
                                case GridDropMode.FlatAndAsChild:
                                    result = DropRowPosition.AsChildToEnd;
                                    break;
                                case GridDropMode.AsChild:
                                    result = DropRowPosition.AsChildToEnd;
                                    break;
                            }
                            break;
                        }
                    case HitTestInfo.RowSelector:
                    case HitTestInfo.RowSeparator:
                        {
                            switch (_grid.DragAndDrop.DropMode)
                            {
                                case GridDropMode.Flat:
                                case GridDropMode.FlatAndAsChild:
                                    {
                                        result = DropRowPosition.BeforeTargetRow;
                                        break;
                                    }
                                case GridDropMode.AsChild:
                                    {
                                        result = DropRowPosition.AsChildToEnd;
                                        break;
                                    }
                            }
                            break;
                        }
                }
                return result;
            }

            /// <summary>
            /// Lists the hit areas over which a drop indicator may be shown. Every other area
            /// returns false, and UpdateDropPositionIndicatior then hides the indicator.
            /// </summary>
            public bool CanPreDrop(HitTestInfo hitInfo)
            {
                bool result = false;
                switch (hitInfo)
                {
                    case HitTestInfo.Cell:
                    case HitTestInfo.RowSelector:
                    case HitTestInfo.RowSeparator:
                    case HitTestInfo.RowHierarchicalIndent:
                    case HitTestInfo.RowEmptyRight:
                    case HitTestInfo.ExpansionButton:
                    case HitTestInfo.EmptyBottom:
                    case HitTestInfo.CellVerticalSeparator:
                    case HitTestInfo.CellHorizontalSeparator:
                        result = true;
                        break;
                }
                return result;
            }

            /// <summary>
            /// Cancels a drop whose target row lies under a dragged row, checked with
            /// HasIndirectParent on the target's node. Otherwise the effect passes through
            /// unchanged. Items in the content that are not Row objects are skipped, and a null
            /// target or null content leaves the effect as it is.
            /// </summary>
            public DragDropEffects PostDropEffect(Row target, DropRowPosition position, System.Collections.IEnumerable content, DragDropEffects effect)
            {
                DragDropEffects result = effect;

                if ((effect & DragDropEffects.Move | DragDropEffects.Copy) != DragDropEffects.None &&
                     content != null && target != null)
                {
                    foreach (object o in content)
                    {
                        Row row = o as Row;
                        if (row != null)
                        {
                            if (target.node.HasIndirectParent(row.node))
                            {
                                result = DragDropEffects.None;
                                // One dragged row that fails the check is enough to reject the
                                // whole drop, so the loop stops there.
                                break;
                            }
                        }
                    }
                }

                return result;
            }

            #region UI

            /// <summary>
            /// Shows, moves or hides the drop indicator window for the current drag position. The
            /// indicator is created on first use and reused afterwards. Locations are worked out in
            /// grid client coordinates and turned into screen coordinates with PointToScreen,
            /// because the indicator is its own window.
            /// </summary>
            public void UpdateDropPositionIndicatior(Point pt, DragDropEffects effect, HitTestInfo hitInfo, Row targetRow, DropRowPosition position)
            {
                if (CanPreDrop(hitInfo) &&
                    effect != DragDropEffects.None)
                {
                    if (FlatIndicator == null)
                    {
                        FlatIndicator = new ImageIndicator(_grid);
                    }

                    // Flat lines are centered on the target y by subtracting half their height.
                    // The flat image is 2 pixels high, so a row top at y = 100 puts the line at
                    // 99.
                    DropRowPosition type = position;
                    switch (type)
                    {
                        case DropRowPosition.Begin:
                            {
                                Rectangle indicatorVirtualBounds = _grid._impl.ScrollableContext.Bounds;
                                Point indicatorLocation = indicatorVirtualBounds.Location;

                                FlatIndicator.SetNewImage(CreateFlatIndicatorImage(_grid, _grid.BackColor));
                                FlatIndicator.Location = _grid.PointToScreen(new Point(0, indicatorLocation.Y - FlatIndicator.Height / 2));
                                FlatIndicator.Visible = true;
                                break;
                            }
                        case DropRowPosition.End:
                            {
                                Rectangle indicatorVirtualBounds = _grid._impl.ScrollableContext.Bounds;
                                Point indicatorLocation = indicatorVirtualBounds.Location;

                                // With no visible rows, End falls back to the top of the
                                // scrollable area, like Begin.
                                Row lastVisibleRow = _grid.Rows.BottomVisibleRow;
                                if (lastVisibleRow != null)
                                {
                                    indicatorLocation = new Point(0, lastVisibleRow.Bounds.Bottom);
                                }

                                FlatIndicator.SetNewImage(CreateFlatIndicatorImage(_grid, _grid.BackColor));
                                FlatIndicator.Location = _grid.PointToScreen(new Point(0, indicatorLocation.Y - FlatIndicator.Height / 2));
                                FlatIndicator.Visible = true;
                                break;
                            }
                        case DropRowPosition.BeforeTargetRow:
                        case DropRowPosition.AfterTargetRow:
                            {
                                if (targetRow != null)
                                {
                                    // Before uses the target row's top edge and After uses its
                                    // bottom edge. The gradient ends in the row's back color so
                                    // the line fades into that row.
                                    Point indicatorVirtualLocation =
                                        new Point(0, (position == DropRowPosition.BeforeTargetRow) ?
                                        targetRow.Bounds.Top : targetRow.Bounds.Bottom);

                                    FlatIndicator.SetNewImage(CreateFlatIndicatorImage(_grid, targetRow.Appearance.BackColor));
                                    FlatIndicator.Location = _grid.PointToScreen(new Point(0, indicatorVirtualLocation.Y - FlatIndicator.Height / 2));
                                    FlatIndicator.Visible = true;
                                    break;
                                }
                                else
                                {
                                    FlatIndicator.Visible = false;
                                    break;
                                }
                            }
                        case DropRowPosition.AsChildToBegin:
                        case DropRowPosition.AsChildToEnd:
                            {
                                if (targetRow != null)
                                {
                                    FlatIndicator.SetNewImage(CreateChildIndicatorImage(_grid, targetRow));
                                    Point indicatorLocation = targetRow.Bounds.Location;
                                    // The child indicator starts one expansion-button width left
                                    // of the row, clamped at 0. For example, a row X of 30 with
                                    // ButtonWidth 16 gives 14, while a row X of 10 gives 0.
                                    indicatorLocation.X =
                                        Math.Max(0, targetRow.Bounds.X - _grid.Hierarchy.ButtonWidth);

                                    FlatIndicator.Location = _grid.PointToScreen(indicatorLocation);

                                    FlatIndicator.Visible = true;
                                }
                                else
                                {
                                    FlatIndicator.Visible = false;
                                }
                            }
                            break;
                    }
                }
                else
                {
                    // Leaving a droppable area, or having no effect, only hides the indicator. It
                    // is disposed only through DisposePositionIndicator.
                    if (FlatIndicator != null)
                    {
                        FlatIndicator.Visible = false;
                    }
                }
            }

            /// <summary>
            /// Builds a 2-pixel-high bitmap as wide as the grid's client area. It is filled with a
            /// horizontal gradient from opaque red to endColor.
            /// </summary>
            private Bitmap CreateFlatIndicatorImage(Grid grid, Color endColor)
            {
                bool isRightToLeft = grid._impl.IsRightToLeft;

                int indX = 0;
                int indY = 0;
                Rectangle indRect = new Rectangle(indX, indY, _grid.ClientRectangle.Width, 2);


                int gradW = 0;
                int gradY = 0;
                // The brush rectangle starts at x = 0 and spans the same width as the image, so
                // the gradient runs across the whole line. Its 40-pixel height does not matter for
                // a horizontal gradient at angle 0.
                Rectangle gradRect = new Rectangle(gradW, gradY, _grid.ClientRectangle.Width, 40);

                // draw drag indicator image
                Bitmap indicatorImage = new Bitmap(indRect.Width, indRect.Height);

                Color startGradientColor = Color.FromArgb(0xFF, Color.Red);
                Color endGradientColor = Color.FromArgb(0xFF, endColor);

                // In right-to-left mode the two colors swap, so the red end sits at the right
                // edge.
                if (isRightToLeft)
                {
                    // Switch gradient to draw from right to left
                    Color temp = startGradientColor;
                    startGradientColor = endGradientColor;
                    endGradientColor = temp;
                }

                using (System.Drawing.Graphics g = Graphics.FromImage(indicatorImage))
                using (Brush rectBrush = new System.Drawing.Drawing2D.LinearGradientBrush(gradRect,
                    startGradientColor,
                    endGradientColor, 0.0f))
                {
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    g.FillRectangle(rectBrush, indRect);
                }
                return indicatorImage;
            }

            /// <summary>
            /// Draws the drop-as-child indicator, which matches the grid's current layout. It has a
            /// 9×9 expander-style box with a plus, a short vertical line from the box down, and a
            /// gradient line along the row's bottom edge. The image is as wide as the client area,
            /// less the row selector in right-to-left mode, and 1.5 times the row height tall.
            /// </summary>
            private Bitmap CreateChildIndicatorImage(Grid grid, Row targetRow)
            {
                bool isRightToLeft = grid._impl.IsRightToLeft;

                int rectX = 0;
                // Centers the 9-pixel box in the expansion button. A ButtonWidth of 19 gives X =
                // (19 − 9) / 2 = 5, and buttons narrower than 9 give X = 0.
                rectX += Math.Max(0, _grid.Hierarchy.ButtonWidth - 9) / 2;

                // Centers the box vertically in the row. A row height of 20 gives Y = (20 − 9) / 2
                // = 5, so the box runs from 5 to 14.
                int rectY = (targetRow.Height - 9) / 2;
                Rectangle rect = new Rectangle(rectX, rectY, 9, 9);

                Rectangle rectImg =
                    _grid.ClientRectangle;

                // In right-to-left mode with a visible row selector, the selector's width is taken
                // off the image width. Math.Max keeps the width from going below zero.
                int x2 = rectImg.Width - ((isRightToLeft && _grid.RowSelector.Visible) ? _grid.RowSelector.Width : 0);
                x2 = Math.Max(0, x2);

                // line1 is the 2-pixel horizontal line at the row's bottom (y = Height − 1),
                // starting at the box's horizontal center. line2 drops from the box's bottom for
                // the same height as the gap above the box. With a height of 20 it runs from y =
                // 14 for 5 pixels, reaching y = 19 where line1 sits.
                Rectangle line1 = new Rectangle(rect.X + rect.Width / 2, targetRow.Height - 1, x2 - targetRow.Bounds.Left + _grid.Hierarchy.ButtonWidth / 2, 2);
                Rectangle line2 = new Rectangle(rect.X + rect.Width / 2, rect.Bottom, 2, (targetRow.Height - 9) / 2);

                // draw drag indicator image
                Bitmap indicatorImage = new Bitmap(x2, targetRow.Height + targetRow.Height / 2);

                // draw indicator
                using (System.Drawing.Pen borderPen = new System.Drawing.Pen(Color.FromArgb(166, 91, 9)))
                using (System.Drawing.Pen crossPen = new System.Drawing.Pen(Color.FromArgb(0xB4, 0xC4, 0x0F, 0x0F)))

                using (System.Drawing.Brush expandButtonBrush = new System.Drawing.Drawing2D.LinearGradientBrush(rect,
                    Color.White,
                    Color.FromArgb(0xE6, 0xBE, 0x88),
                    System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal))
                using (System.Drawing.Graphics g = Graphics.FromImage(indicatorImage))
                using (System.Drawing.Brush rectLineBrush = new System.Drawing.Drawing2D.LinearGradientBrush(
                    new Rectangle(0, 0, x2, indicatorImage.Height),
                    Color.FromArgb(0xFF, Color.Red),
                    Color.FromArgb(0xFF, targetRow.Appearance.BackColor),
                    0.0f))
                {
                    // Mirrors the drawing horizontally, shifting by x2 and flipping the x scale.
                    // This way the same coordinates below place the box at the right edge in
                    // right-to-left mode.
                    if (isRightToLeft)
                    {
                        g.TranslateTransform(x2, 0);
                        g.ScaleTransform(-1, 1);
                    }

                    // The gradient fills the box shrunk by one pixel on each side, and the border
                    // is drawn on the full box around it.
                    Rectangle rect2 = rect;
                    rect2.Inflate(-1, -1);
                    if (rect.Width > 0 && rect.Height > 0)
                    {
                        g.FillRectangle(expandButtonBrush, rect2);
                        System.Windows.Forms.ControlPaint.DrawBorder(g, rect,
                            Color.FromArgb(0xE6, 0xBE, 0x88), System.Windows.Forms.ButtonBorderStyle.Solid);

                        // Draws the plus inside the box as horizontal and vertical strokes through
                        // its center (x + 4, y + 4).
                        g.DrawLine(borderPen, new Point(rect.X + 2, rect.Y + 4), new Point(rect.X + 6, rect.Y + 4));
                        g.DrawLine(borderPen, new Point(rect.X + 4, rect.Y + 2), new Point(rect.X + 4, rect.Y + 6));
                        g.FillRectangle(rectLineBrush, line1);
                        g.FillRectangle(rectLineBrush, line2);
                        // Draws a second, semi-transparent cross centered at (x + 10, y + 9), just
                        // past the box's lower right corner.
                        g.DrawLine(crossPen, new Point(rect.X + 8, rect.Y + 9), new Point(rect.X + 12, rect.Y + 9));
                        g.DrawLine(crossPen, new Point(rect.X + 10, rect.Y + 7), new Point(rect.X + 10, rect.Y + 11));
                    }

                }
                return indicatorImage;
            }


            /// <summary>
            /// Disposes the indicator window and clears the field, so the next
            /// UpdateDropPositionIndicatior call creates a new one.
            /// </summary>
            public void DisposePositionIndicator()
            {
                if (FlatIndicator != null)
                {
                    FlatIndicator.Dispose();
                    FlatIndicator = null;
                }
            }
            #endregion UI

            /// <summary>
            /// Runs on a timer during a drag and acts only while the cursor stays still between
            /// ticks. The first still tick stores the time. Later still ticks measure the time
            /// since then and, when it is long enough, expand the row under the cursor or scroll
            /// LastTargedGrid, then clear the time. Because of that reset, at most every second
            /// still tick can act.
            /// </summary>
            internal void OnExpandAndScrollTimerTick(object sender, EventArgs e)
            {
                // Check if the mouse is over the grid where the drag is in process.
                // If yes, then check if need to expand or scroll.

                // Get the position at that time
                Point currentPos = System.Windows.Forms.Cursor.Position;

                // Any cursor movement, in the final else, resets the scroll step to 1 and clears
                // the stored time, so hovering must begin again.
                if (currentPos.Equals(_lastExpandAndScrollTimerPosition))
                {
                    if (_lastExpandAndScrollTime.HasValue)
                    {
                        TimeSpan timeSpan = DateTime.UtcNow - _lastExpandAndScrollTime.Value;
                        int timeout = (int)timeSpan.TotalMilliseconds;

                        // Check if position is above or below the grid.
                        // If yes, scroll right away if necessary,
                        // if not (mouse over row) check if scrool is required and expand only after some interval.
                        if (LastTargedGrid != null && !LastTargedGrid.IsDisposed)
                        {
                            // The cursor position comes in screen coordinates and is turned into
                            // the target grid's client coordinates for the bounds and hit tests.
                            Point gridClientPos = LastTargedGrid.PointToClient(currentPos);
                            if (LastTargedGrid.ClientRectangle.Contains(gridClientPos))
                            {
                                // Inside the grid, a still cursor must wait longer than
                                // ExpandMinInterval before the row under it is expanded. Expansion
                                // happens only over a cell, the expansion button or the empty area
                                // right of a row.
                                if (timeout > ExpandMinInterval)
                                {
                                    HitTestInfo hitInfo = LastTargedGrid.HitTest(gridClientPos);
                                    switch (hitInfo)
                                    {
                                        case HitTestInfo.Cell:
                                        case HitTestInfo.ExpansionButton:
                                        case HitTestInfo.RowEmptyRight:
                                            {
                                                Row row = LastTargedGrid.HitTests.RowTest(gridClientPos);
                                                if (row != null)
                                                {
                                                    row.Expanded = true;
                                                }
                                                break;
                                            }
                                    }
                                    // Clearing the time here makes the next expansion need a new
                                    // full wait, even when no row was expanded.
                                    _lastExpandAndScrollTime = null;
                                }
                            }
                            else
                            {
                                // Scrolling applies only while the cursor is within the grid's
                                // horizontal span and has stayed still longer than
                                // ScrollMinInterval.
                                if (gridClientPos.X >= LastTargedGrid.ClientRectangle.Left &&
                                    gridClientPos.X <= LastTargedGrid.ClientRectangle.Right &&
                                    timeout > ScrollMinInterval)
                                {
                                    // Above the grid, within ScrollDistance of its top, the grid
                                    // scrolls up by the current step, clamped at 0.
                                    if ((gridClientPos.Y < LastTargedGrid.ClientRectangle.Top &&
                                        gridClientPos.Y > LastTargedGrid.ClientRectangle.Top - ScrollDistance))
                                    {
                                        int scrollPoint = LastTargedGrid.ScrollManager.VerticalPosition;

                                        scrollPoint -= _scrollCoefficient;
                                        scrollPoint = Math.Max(0, scrollPoint); //minumum value for VerticalScroll.Value

                                        LastTargedGrid.ScrollManager.VerticalPosition = scrollPoint;
                                        // Each scroll step grows the next one by 1, up to 40, so
                                        // holding still speeds up scrolling. For example, with a
                                        // stored position of 50 the steps are 1, 2, 3, which gives
                                        // 49, 47, 44.
                                        _scrollCoefficient = Math.Min(40, _scrollCoefficient + 1);
                                    }
                                    else
                                    {
                                        if ((gridClientPos.Y > LastTargedGrid.ClientRectangle.Bottom &&
                                            gridClientPos.Y < LastTargedGrid.ClientRectangle.Bottom + ScrollDistance))
                                        {

                                            int scrollPoint = LastTargedGrid.ScrollManager.VerticalPosition;

                                            scrollPoint += _scrollCoefficient;

                                            // Scrolling down is capped at VerticalMaxRange, just
                                            // as scrolling up is capped at 0.
                                            scrollPoint = Math.Min(LastTargedGrid.ScrollManager.VerticalMaxRange, scrollPoint); //maximum value for VerticalScroll.Value

                                            LastTargedGrid.ScrollManager.VerticalPosition = scrollPoint;
                                            _scrollCoefficient = Math.Min(40, _scrollCoefficient + 1);
                                        }
                                        else
                                        {
                                            // Once the cursor is ScrollDistance or more above or
                                            // below the grid, the grid stops being the auto-scroll
                                            // target, and later ticks do nothing until
                                            // LastTargedGrid is set again.
                                            if (gridClientPos.Y <= LastTargedGrid.ClientRectangle.Top - ScrollDistance ||
                                                gridClientPos.Y >= LastTargedGrid.ClientRectangle.Bottom + ScrollDistance)
                                            {
                                                LastTargedGrid = null;
                                            }
                                        }
                                    }
                                    _lastExpandAndScrollTime = null;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The first still tick only records the time. The wait is measured from
                        // this moment.
                        _lastExpandAndScrollTime = DateTime.UtcNow;
                    }
                }
                else
                {
                    _scrollCoefficient = 1;
                    _lastExpandAndScrollTime = null;
                }

                _lastExpandAndScrollTimerPosition = currentPos;
            }
            #endregion DragAndDrop


            /// <summary>
            /// Returns the cached direction, which changes only when UpdateRightToLeft is called.
            /// </summary>
            public bool IsRightToLeft =>
                _isRightToLeft;

            /// <summary>
            /// Syncs the cached right-to-left flag with the grid's RightToLeft property. Only
            /// RightToLeft.Yes counts as right-to-left, and Inherit or No count as left-to-right.
            /// When the flag changes, the three window extended-style bits are set or cleared and
            /// the layout is rebuilt.
            /// </summary>
            public void UpdateRightToLeft()
            {
                bool newIsRightToLeft = false;
                if (_grid.RightToLeft.Equals(RightToLeft.Yes))
                {
                    newIsRightToLeft = true;
                }

                if (newIsRightToLeft != _isRightToLeft)
                {
                    _isRightToLeft = newIsRightToLeft;
                    
                    // Reading _grid.Handle makes WinForms create the window handle if it doesn't
                    // exist yet. −20 selects the extended style word.
                    int exStyle = Internal.SafeNativeMethods.GetWindowLong(_grid.Handle, -20 /*GWL_EXSTYLE*/);
                    int newExStyle = exStyle;

                    if (_isRightToLeft) // RTL
                    {
                        newExStyle |= 0x4000 | // WS_EX_LEFTSCROLLBAR
                                      0x2000 | // WS_EX_RTLREADING
                                      0x1000;  // WS_EX_RIGHT
                    }
                    else // LTR
                    {
                        // x & (x ^ bit) clears the bit and keeps the rest. If the bit is set, x ^
                        // bit lacks it; if it is not set, x does. For example, 0x4100 becomes
                        // 0x4100 & 0x0100 = 0x0100.
                        newExStyle &= newExStyle ^ 0x4000; // WS_EX_LEFTSCROLLBAR
                        newExStyle &= newExStyle ^ 0x2000; // WS_EX_RTLREADING
                        newExStyle &= newExStyle ^ 0x1000; // WS_EX_RIGHT
                    }

                    // The native style is written only when it actually changed. The layout update
                    // below runs whenever the flag changed.
                    if (newExStyle != exStyle)
                    {
                        Internal.SafeNativeMethods.SetWindowLong(_grid.Handle, -20 /*GWL_EXSTYLE*/, newExStyle);
                    }
                    _gridLayout.Update();
                }
            }

            internal void FireRowAppearanceChanged(Row row)
            {
                _grid.OnRowAppearanceChanged(row);
            }

            internal void FireRowHeightChanged(Row row)
            {
                _grid.OnRowHeightChanged(row);
            }

            internal void FireRowVisibilityChanged(Row row)
            {
                _grid.OnRowVisibilityChanged(row);
            }

            /// <summary>
            /// Returns what the grid's OnRowExpansionChanging returns, so the caller gets that
            /// result for the pending expand or collapse.
            /// </summary>
            internal bool FireRowExpansionChanging(Row row, bool newValue)
            {
                return _grid.OnRowExpansionChanging(row, newValue);
            }

            internal void FireRowExpansionChanged(Row row)
            {
                _grid.OnRowExpansionChanged(row);
            }

            internal void FireSelectionChanged(Row row)
            {
                _grid.OnSelectionChanged(row);
            }

            /// <summary>
            /// Returns the grid's answer for the pending selection change, so the caller can act on
            /// it.
            /// </summary>
            public bool FireSelectionChanging(Row row, bool selected)
            {
                return _grid.OnSelectionChanging(row, selected);
            }

            internal void FireRowAdded(Row row)
            {
                _grid.OnRowAdded(row);
            }

            /// <summary>
            /// Passes the data object and insertion type by reference, so handlers can replace
            /// either before the row is added.
            /// </summary>
            internal void FireRowAdding(Row parentRow, ref object dataObject, ref InsertionType insertionType)
            {
                _grid.OnRowAdding(parentRow, ref dataObject, ref insertionType);

            }

            internal void FireRowRemoving(Row row)
            {
                _grid.OnRowRemoving(row);
            }

            internal void FireRowRemoved(Row row)
            {
                _grid.OnRowRemoved(row);
            }

            internal void FireRowMoved(Row row)
            {
                _grid.OnRowMoved(row);
            }

            internal void FireInvalidated(Rectangle rectangle)
            {
                _grid.OnInvalidated(new InvalidateEventArgs(rectangle));
            }

            internal void FireRowUpdated(Row row, Data.IDataField field)
            {
                _grid.OnRowUpdated(row, field);
            }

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

            internal void FireCellBeginEdit(Cell cell, Editors.StartEditReason reason, System.Drawing.Design.UITypeEditor editor, System.Drawing.Point location)
            {
                _grid.OnCellBeginEdit(cell, reason, editor, location);
            }

            internal void FireCellEndEdit(Cell cell, Editors.StopEditReason reason, System.Drawing.Design.UITypeEditor editor)
            {
                _grid.OnCellEndEdit(cell, reason, editor);

            }

            /// <summary>
            /// The grid's handler may return a different editor and may change editable by
            /// reference. The caller gets both results.
            /// </summary>
            internal System.Drawing.Design.UITypeEditor FireCellEditor(Cell cell, System.Drawing.Design.UITypeEditor editor, ref bool editable)
            {
                editor = _grid.OnCellEditor(cell, editor, ref editable);
                return editor;
            }

            internal void FireHeaderAdded(Header header)
            {
                _grid.OnHeaderAdded(header);
            }

            internal void FireHeaderRemoving(Header header)
            {
                _grid.OnHeaderRemoving(header);
            }

            internal void FireHeaderRemoved(Header header)
            {
                _grid.OnHeaderRemoved(header);
            }

            internal void FireHeaderVisibilityChanged(Header header)
            {
                _grid.OnHeaderVisibilityChanged(header);
            }

            /// <summary>
            /// The header collection's layout is rebuilt first, so handlers of the height change
            /// already see the new layout.
            /// </summary>
            internal void FireHeaderHeightChanged(Header header)
            {
                _headerCollection.impl.FireRebuildLayout();

                _grid.OnHeaderHeightChanged(header);
            }

            /// <summary>
            /// Rebuilds the scrollable rows after a grouping change, in this order. The groups
            /// collection and group snapshots are refreshed, the focused row is reset to −1, and
            /// the visible row list is cleared. Group nodes are rebuilt while AttachingRow is true,
            /// then rows are shown again. Only then is the event raised.
            /// </summary>
            internal void FireGroupingChanged(Header header)
            {
                _scrollableContext.UpdateGroupsCollection();
                _scrollableContext.Root.UpdateGroupSnapshotsRecurcively();

                _scrollableContext.FocusedRow = -1;
                // AttachingRow stays true only while the group structure is rebuilt, and it is
                // turned off before ShowChildren adds the rows back.
                _scrollableContext.AttachingRow = true;
                _scrollableContext.Rows.Clear();

                // Data structures for groups adding
                System.Collections.Generic.List<Internal.Node> nodesWithAddedGroups =
                    new System.Collections.Generic.List<Internal.Node>();

                System.Collections.Generic.IDictionary<Internal.Node, Internal.Node> snapshotToGroups =
                    new System.Collections.Generic.Dictionary<Internal.Node, Internal.Node>();

                // Fills nodesWithAddedGroups with the nodes that get new groups. These are updated
                // after the grid has been invalidated.
                _scrollableContext.Root.UpdateGroupRecurcively(nodesWithAddedGroups, snapshotToGroups);

                _scrollableContext.AttachingRow = false;
                _scrollableContext.Root.ShowChildren();

                _grid.Invalidate(false);


                foreach (Internal.Node node in nodesWithAddedGroups)
                {
                    node.Update(null, false);
                }

                _grid.OnGroupingChanged(header);
            }


            internal void FireColumnAdded(Column column)
            {
                _grid.OnColumnAdded(column);
            }

            internal void FireColumnRemoving(Column column)
            {
                _grid.OnColumnRemoving(column);
            }

            internal void FireColumnRemoved(Column column)
            {
                _grid.OnColumnRemoved(column);

            }

            internal void FireColumnAppearanceChanged(Column column)
            {
                _grid.OnColumnAppearanceChanged(column);
            }

            internal void FireColumnWidthChanged(Column column)
            {
                _grid.OnColumnWidthChanged(column);
            }

            internal void FireColumnVisibilityChanged(Column column)
            {
                _grid.OnColumnVisibilityChanged(column);
            }

            internal void FireColumnMoving(Column column)
            {
                _grid.OnColumnMoving(column);
            }

            internal void FireColumnMoved(Column column)
            {
                _grid.OnColumnMoved(column);
            }

            internal void FireFocusedColumnChanged(Column prevFocusedColumn, Column newFocusedColumn)
            {
                _grid.OnFocusedColumnChanged(prevFocusedColumn, newFocusedColumn);
            }

            /// <summary>
            /// Every part that depends on sort order is updated before the public event is raised:
            /// the scrollable context, then the fixed context, then the layout.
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
            /// Each lasso method wraps the bounds in new event args and returns the handler's
            /// Handled flag, so the caller can tell whether a handler dealt with the lasso step.
            /// </summary>
            internal bool FireLassoSelectionBegin(Rectangle lassoBounds)
            {
                LassoSelectionEventArgs e = new LassoSelectionEventArgs(lassoBounds);
                _grid.OnLassoSelectionBegin(e);
                return e.Handled;
            }

            internal bool FireLassoSelection(Rectangle lassoBounds)
            {
                LassoSelectionEventArgs e = new LassoSelectionEventArgs(lassoBounds);
                _grid.OnLassoSelection(e);
                return e.Handled;
            }

            internal bool FireLassoSelectionEnd(Rectangle lassoBounds)
            {
                LassoSelectionEventArgs e = new LassoSelectionEventArgs(lassoBounds);
                _grid.OnLassoSelectionEnd(e);
                return e.Handled;
            }

            /// <summary>
            /// Lets handlers replace the cell that editing moves to next. The caller gets the
            /// handler's NewEditableCell, which may differ from the one passed in.
            /// </summary>
            internal Cell FireNextEditableCell(Cell editingCell, Cell newEditableCell)
            {
                GridEditableCellEventArgs e = new GridEditableCellEventArgs(_grid, editingCell, newEditableCell);
                _grid.OnNextEditableCell(e);
                return e.NewEditableCell;
            }

            internal Cell FirePrevEditableCell(Cell editingCell, Cell newEditableCell)
            {
                GridEditableCellEventArgs e = new GridEditableCellEventArgs(_grid, editingCell, newEditableCell);
                _grid.OnPrevEditableCell(e);
                return e.NewEditableCell;
            }
            #region Timers

            #region Hover

            
            /// <summary>
            /// Stops the timer first, so each hover start gives at most one tick. It then checks
            /// whether the cursor is still over a non-group cell that has both a row and a column.
            /// </summary>
            private void OnCellPartialTextTimerTick(object sender, EventArgs e)
            {
                _cellPartialTextTimer.Stop();

                // Check if hover is still over
                Cell cell = _grid.HitTests.CellTest(_grid.PointToClient(System.Windows.Forms.Cursor.Position));
                if (cell != null && cell.Column != null && cell.Row != null && !cell.Row.IsGroup)
                {
                    int optWidth = cell.OptimalWidth;
                    int cellWidth = cell.VirtualBounds.Width;
                }
            }
            #endregion Hover

            /// <summary>
            /// Ends the current modal edit session through the editor service. Nothing happens when
            /// no service is active.
            /// </summary>
            public void StopEdit()
            {
                if (editorService != null)
                    editorService.StopModal();
            }
            #endregion Timers

            public void FireValidateCell(ValidateCellEventArgs e)
            {
                _grid.OnValidateCell(e);
            }

            #region Drawing

            /// <summary>
            /// Repaints without invalidating child controls (false), then raises the appearance
            /// event.
            /// </summary>
            public void FireAppearanceChanged()
            {
                _grid.Invalidate(false);
                _grid.OnAppearanceChanged();
            }

            public void FireAppearanceHeaderChanged()
            {
                _grid.Invalidate(false);
                _grid.OnAppearanceChanged();
            }

            /// <summary>
            /// Uses the grid's own even-row appearance when no theme is set or when that appearance
            /// has been changed from its default, as ShouldSerialize reports. Otherwise the theme's
            /// grid renderer supplies it.
            /// </summary>
            internal Appearance GetFinalEvenAppearance()
            {
                if (_theme == null ||
                    gridAppearance.ShouldSerializeEvenRows())
                {
                    return gridAppearance.EvenRows;
                }

                return _theme.Renderers.GridRenderer.Appearance.EvenRow;
            }

            /// <summary>
            /// Chooses between the grid's and the theme's odd-row appearance by the same rule as
            /// the even rows.
            /// </summary>
            internal Appearance GetFinalOddAppearance()
            {
                if (_theme == null ||
                    gridAppearance.ShouldSerializeOddRows())
                {
                    return gridAppearance.OddRows;
                }

                return _theme.Renderers.GridRenderer.Appearance.OddRow;
            }
            #endregion Drawing

            #region Print
            /// <summary>
            /// Print settings are created on first access and bound to this grid.
            /// </summary>
            public GridPrintSettings PrintSettings =>
                _printSettings ?? (_printSettings = new GridPrintSettings(_grid));

            /// <summary>
            /// Returns the stored print document as it is, without creating one.
            /// </summary>
            public System.Drawing.Printing.PrintDocument PrintDocument =>
                _printDocument;
            #endregion Print
        }
    }
}
