/*
 * Tracks what the mouse is over in the grid and repaints the affected areas. While a column header
 * is dragged, the cursor is tested against the dragged header's rectangle. Inside it, down to
 * removeDistance below, insertion arrows may appear for a column position or for a group slot
 * found by HitGroupIndexTest; further below, the column is marked to be hidden. SetCurrentCell
 * raises leave and enter events, while SetHotCell, UpdateHotColumn and UpdateHotRow remember the
 * last hot item and invalidate both the old and the new area.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Internal;

namespace Cysavan.Net.Ui
{
    public partial class Grid
    {
        internal partial class GridMouseManager
        {
            public enum State { None, ColumnResize, ColumnButtonDown, ColumnDrag, RowResize, CellEdit, ColumnFilterEdit, HeaderConfigure, Lasso, DragAndDrop }

            /// <summary>
            /// Needs a dragged column and a non-empty start point. The cursor, in client
            /// coordinates, must lie within the dragged header rectangle horizontally and between
            /// its top and removeDistance below its bottom. Below the group panel band, whose
            /// height counts only when grouping is enabled, a column must be found at the cursor's
            /// X. Inside the band, a merged column is refused and the group slot must differ from
            /// the column's own group index.
            /// </summary>
            private bool CanShowInsertionArrows()
            {
                if (draggingColumn != null && !startPoint.IsEmpty)
                {
                    var clientLocation = grid.PointToClient(Cursor.Position);
                    if (draggingHeaderRectangle.Height > 0 && draggingHeaderRectangle.Width > 0 && clientLocation.Y >= draggingHeaderRectangle.Y && clientLocation.Y <= draggingHeaderRectangle.Bottom + removeDistance && clientLocation.X >= draggingHeaderRectangle.X && clientLocation.X <= draggingHeaderRectangle.Right)
                    {
                        var columnVirtualBoundsTest = grid.HitTests.ColumnVirtualBoundsTest(clientLocation);
                        if (clientLocation.Y >= draggingHeaderRectangle.Y + (draggingColumn.Header.GroupingEnabled ? draggingColumn.Header.GroupPanelHeight : 0))
                        {
                            if (columnVirtualBoundsTest.Width > 0 && columnVirtualBoundsTest.Height > 0)
                            {
                                // The test uses the column area's Y rather than the cursor's, so a
                                // cursor below the header row still finds the column under its X.
                                var tempColumn = grid.HitTests.ColumnTest(new Point(clientLocation.X, columnVirtualBoundsTest.Y));
                                return (tempColumn != null);
                            }
                        }
                        else
                        {
                            if (draggingColumn.MergedColumn != null) return false;
                            bool after;
                            var groupIndex = HitGroupIndexTest(clientLocation, out after);
                            if (groupIndex >= 0 && groupIndex != draggingColumn.GroupIndex) return true;   
                        }
                    }
                }
                return false;
            }

            /// <summary>
            /// Finds which grouped column's slot the cursor is in; the row from the layout hit test
            /// on Y supplies the parent used to place the grouped column bounds. In left-to-right
            /// layout, the left half plus 9 pixels to its left means before, and the right half
            /// plus 9 pixels to its right means after. For X = 100 and width 60, 91 to 130 is
            /// before and 131 to 168 is after. Right-to-left mirrors this from the right edge.
            /// </summary>
            private int HitGroupIndexTest(Point location, out bool after)
            {
                after = false;
                var resultGroupIndex = -1;
                var node = grid.Rows.PrivateContext.Layout.HitTest(location.Y);
                for (var i = 0; i < draggingColumn.Header.GroupedColumns.Count; i++)
                {
                    var column = draggingColumn.Header.GroupedColumns[i];
                    var bounds = Helper.GetGroupedColumnBounds(grid, column, (node != null ? node.Row.Parent : null), grid.ClientRectangle);
                    if (bounds.Height > 0 && bounds.Width > 0)
                    {
                        var isRightToLeft = grid._impl.IsRightToLeft;
                        if (!isRightToLeft && location.X >= bounds.X - 9 && location.X <= bounds.X + bounds.Width / 2 || isRightToLeft && location.X < bounds.Right + 9 && location.X >= bounds.Right - bounds.Width / 2)
                        {
                            var prevColumn = (i > 0) ? draggingColumn.Header.GroupedColumns[i - 1] : null;
                            // A slot next to the dragged column itself would not change its
                            // position, so the result stays -1, though the loop still stops and
                            // after is still set.
                            if (prevColumn != draggingColumn && column != draggingColumn) resultGroupIndex = column.GroupIndex;
                            after = false;
                            break;
                        }
                        if (!isRightToLeft && location.X > bounds.X + bounds.Width / 2 && location.X < bounds.Right + 9 || isRightToLeft && location.X < bounds.Right - bounds.Width / 2 && location.X > bounds.Left - 9)
                        {
                            var nextColumn = (i < draggingColumn.Header.GroupedColumns.Count - 1) ? draggingColumn.Header.GroupedColumns[i + 1] : null;
                            if (nextColumn != draggingColumn && column != draggingColumn) resultGroupIndex = column.GroupIndex;
                            after = true;
                            break;
                        }
                    }
                }
                return resultGroupIndex;
            }

            /// <summary>
            /// True once the cursor is more than removeDistance below the dragged header's bottom.
            /// With Bottom 40 and removeDistance 20, Y 61 hides the column, while Y 60 is still in
            /// the range that CanShowInsertionArrows accepts.
            /// </summary>
            private bool MakeColumnInvisible()
            {
                if (draggingColumn != null && draggingHeaderRectangle.Width > 0 && draggingHeaderRectangle.Height > 0)
                {
                    var clientLocation = grid.PointToClient(Cursor.Position);
                    return (clientLocation.Y - draggingHeaderRectangle.Bottom > removeDistance);
                }
                return false;
            }

            internal Cell GetHotCell() {
                return hotCell;
            }

            /// <summary>
            /// Acts only when the cell changes. Leave fires for the old cell before the field is
            /// replaced, then enter fires for the new one, and a null cell on either side skips its
            /// event.
            /// </summary>
            internal void SetCurrentCell(Cell newCell)
            {
                if (!Equals(currentCell, newCell))
                {
                    if (currentCell != null)
                    { 
                        grid._impl.FireCellLeave(currentCell);
                    }
                    currentCell = newCell;
                    if (currentCell != null)
                    {
                        grid._impl.FireCellEnter(currentCell);
                    }
                }
            }

            /// <summary>
            /// Only editable cells attached to a row and a column are repainted, and this applies
            /// to both the old and the new hot cell, so each is redrawn in its new state.
            /// </summary>
            internal void SetHotCell(Cell newCell)
            {
                if (!Equals(hotCell, newCell))
                { 
                    if (hotCell != null && hotCell.Row != null && hotCell.Column != null && hotCell.Editable) {
                        hotCell.Invalidate();
                    }
                    hotCell = newCell;
                    if (hotCell != null && hotCell.Row != null && hotCell.Column != null && hotCell.Editable) {
                        hotCell.Invalidate();
                    }
                }
            }

            /// <summary>
            /// A cell can be resized only when it has a row, a column and a header and no cell is
            /// being edited. It also cannot be resized when edit-in-place is on and the cell is
            /// editable. When tooltips exist and are enabled, a cell with a tooltip message is
            /// refused too; the _tooltips null check runs first.
            /// </summary>
            private bool CanResizeCell(Cell cell)
            {
                if (cell != null && cell._row != null && cell._column != null && cell._column.Header != null && grid._impl._editingCell == null)
                {
                    if (!(grid.EditInPlace.Enabled && cell.Editable))
                    {
                        return (grid._impl._tooltips == null || !grid.Tooltips.TooltipEnabled) || String.IsNullOrEmpty(cell.TooltipMessage);
                    }
                }
                return false;
            }

            /// <summary>
            /// Over a column, changed bounds invalidate the old area, the old column and the new
            /// column, and then the new bounds; unchanged bounds repaint nothing. Off any column,
            /// the remembered bounds and column are invalidated once and then cleared.
            /// </summary>
            private void UpdateHotColumn(Point pt)
            {
                var newHotColumn = grid.HitTests.ColumnTest(pt);
                var boundingRect = grid.HitTests.ColumnVisibleBoundsTest(pt);
                if (!boundingRect.IsEmpty)
                {
                    if (!Equals(boundingRect, _lastHotColumnBounds))
                    {
                        if (!_lastHotColumnBounds.IsEmpty) grid.Invalidate(_lastHotColumnBounds);
                        if (_lastHotColumn != null) _lastHotColumn.Invalidate();

                        if (newHotColumn != null) newHotColumn.Invalidate();

                        _lastHotColumnBounds = boundingRect;
                        _lastHotColumn = newHotColumn;

                        grid.Invalidate(_lastHotColumnBounds);
                    }
                }
                else
                {
                    if (!_lastHotColumnBounds.IsEmpty)
                    {
                        grid.Invalidate(_lastHotColumnBounds);
                        _lastHotColumnBounds = Rectangle.Empty;
                    }
                    if (_lastHotColumn != null)
                    {
                        _lastHotColumn.Invalidate();
                        _lastHotColumn = null;
                    }
                }
            }

            /// <summary>
            /// Only the row selector area counts: the row's selector bounds are dropped unless they
            /// contain the point, so hovering over a row's cells clears the hot row. The last
            /// rectangle is invalidated before it is replaced or cleared.
            /// </summary>
            private void UpdateHotRow(Point pt)
            {
                var newHotRow = grid.HitTests.RowTest(pt);
                var boundingRect = newHotRow != null ? newHotRow.RowSelectorBounds : Rectangle.Empty;
                boundingRect = boundingRect.Contains(pt) ? boundingRect : Rectangle.Empty;
                if (!boundingRect.IsEmpty)
                {
                    if (!Equals(boundingRect, _lastHotRow))
                    {
                        if (!_lastHotRow.IsEmpty) grid.Invalidate(_lastHotRow);
                        _lastHotRow = boundingRect;
                        grid.Invalidate(_lastHotRow);
                    }
                }
                else if (!_lastHotRow.IsEmpty)
                {
                    grid.Invalidate(_lastHotRow);
                    _lastHotRow = Rectangle.Empty;
                }
            }
        }
    }
}
