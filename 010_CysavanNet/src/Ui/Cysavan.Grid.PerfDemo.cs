/*
 * Provides the keyboard navigation, print option, row selector and selection objects that a Grid
 * exposes as expandable designer properties, plus the hot-row tracking and interaction states used
 * by the grid's mouse handling. Each settings object keeps a reference to its owning Grid and
 * reads or writes state kept on the grid's _impl, so several objects share one state store.
 * Navigation methods read the focused visible index from Rows.PrivateContext, pick a target row or
 * column, then set focus and call EnsureVisible. The selection object enumerates _impl.Selection
 * and uses a version number to detect changes made during enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace Cysavan.Net.Ui
{
    public partial class Grid :
        Control,
        ISupportInitialize
    {
        #region Internal classes

        internal partial class GridMouseManager
        {
            /// <summary>
            /// Keeps _lastHotRow equal to the row selector rectangle under the mouse, or empty when
            /// the pointer is outside every row selector, and repaints only what changed. Moving
            /// from one row selector to another invalidates the old rectangle and then the new one,
            /// so both the old and the new highlight are redrawn.
            /// </summary>
            private void UpdateHotRow(Point pt)
            {
                Row row = grid.HitTests.RowTest(pt);
                Rectangle rect = row != null ? row.RowSelectorBounds : Rectangle.Empty;
                // A row hit alone is not enough: the point must lie inside that row's selector
                // area, otherwise the rectangle is treated as empty so the hover highlight only
                // appears over the selector.
                rect = rect.Contains(pt) ? rect : Rectangle.Empty;
                if (!rect.IsEmpty)
                {
                    // Repainting is skipped when the pointer moves within the same selector, which
                    // avoids an invalidate on every mouse move.
                    if (!Equals(rect, _lastHotRow))
                    {
                        // The previous rectangle is invalidated before being overwritten; without
                        // this the old highlight would stay painted.
                        if (!_lastHotRow.IsEmpty)
                        {
                            grid.Invalidate(_lastHotRow);
                        }

                        _lastHotRow = rect;
                        grid.Invalidate(_lastHotRow);
                    }
                }
                else if (!_lastHotRow.IsEmpty)
                {
                    // Leaving all row selectors repaints the last highlight once and clears the
                    // stored rectangle, so later moves outside the selectors do nothing.
                    grid.Invalidate(_lastHotRow);
                    _lastHotRow = Rectangle.Empty;
                }
            }
            /// <summary>
            /// Interaction modes for the mouse manager; None is the first member and therefore the
            /// default value of a State field.
            /// </summary>
            public enum State
            {
                None,
                ColumnResize,
                ColumnButtonDown,
                ColumnDrag,
                RowResize,
                CellEdit,
                ColumnFilterEdit,
                HeaderConfigure,
                Lasso,
                DragAndDrop
            }
        }

        /// <summary>
        /// Holds keyboard navigation behaviour for the grid: arrow, page, Home, End and Enter
        /// handling, with the boolean options stored as flags in _impl.Navigation rather than in
        /// fields here. Only RemoveSelectionOnDelete is stored in this object.
        /// </summary>
        [Description(
            "Specifies appearance of the grid. This appearance can be redefined for headers, columns, rows or in cells"),
         TypeConverter(typeof(ExpandableObjectConverter))]
        public sealed class GridNavigarion
        {
            private readonly Grid _grid;
            /// <summary>
            /// Stored locally, unlike the other options, and defaults to false.
            /// </summary>
            private bool _removeSelectionOnDelete;

            internal GridNavigarion(Grid grid)
            {
                _grid = grid;
            }

            /// <summary>
            /// Moves focus one row up. With a valid focused index and KeepLevelOnKeyUpDown set, it
            /// focuses the row's PrevVisible; otherwise it focuses the previous index, e.g. focused
            /// 5 becomes 4. At index 0 nothing changes.
            /// </summary>
            public void Up()
            {
                int lastFocus = _grid.Rows.PrivateContext.FocusedRow;

                // An index outside 0..Count-1, such as a negative value when nothing is focused,
                // falls through to focusing the top visible row instead.
                if (lastFocus >= 0 && lastFocus < _grid.Rows.Count)
                {
                    if (KeepLevelOnKeyUpDown)
                    {
                        var rowNext = _grid.Rows[lastFocus].PrevVisible;

                        if (rowNext != null)
                        {
                            rowNext.Focused = true;
                            rowNext.EnsureVisible();
                            return;
                        }
                    }
                    else
                    {
                        // Plain index stepping ignores hierarchy levels, so moving up from a first
                        // child lands on its parent when the parent sits directly above it in
                        // visible order.
                        --lastFocus;

                        if (lastFocus >= 0)
                        {
                            _grid.Rows.PrivateContext.FocusedRow = lastFocus;
                            _grid.Rows[lastFocus].EnsureVisible();
                            return;
                        }
                    }
                }
                else
                {
                    // Only focus is set here; no EnsureVisible call is made because the top
                    // visible row is already on screen.
                    var row = _grid.Rows.TopVisibleRow;

                    if (row != null)
                        _grid.Rows.PrivateContext.FocusedRow = row.VisibleIndex;
                }
            }
            /// <summary>
            /// Moves focus one row down, mirroring Up: PrevVisible becomes NextVisible and the
            /// lower bound becomes Count. With nothing focused it starts from the bottom fully
            /// visible row.
            /// </summary>
            public void Down()
            {
                int lastFocus = _grid.Rows.PrivateContext.FocusedRow;

                if (lastFocus >= 0 && lastFocus < _grid.Rows.Count)
                {
                    if (KeepLevelOnKeyUpDown)
                    {
                        var rowNext = _grid.Rows[lastFocus].NextVisible;

                        if (rowNext != null)
                        {
                            rowNext.Focused = true;
                            rowNext.EnsureVisible();
                        }
                    }
                    else
                    {
                        ++lastFocus;

                        if (lastFocus < _grid.Rows.Count)
                        {
                            _grid.Rows.PrivateContext.FocusedRow = lastFocus;
                            _grid.Rows[lastFocus].EnsureVisible();
                        }
                    }
                }
                else
                {
                    // A fully visible row is used so the newly focused row is not cut off at the
                    // bottom edge.
                    var row = _grid.Rows.BottomFullyVisibleRow;

                    if (row != null)
                        _grid.Rows.PrivateContext.FocusedRow = row.VisibleIndex;
                }

                // This check runs after every branch because Down has no early return. When the
                // focused row is the add-data row and no add handler is active, it starts adding a
                // new row through the binding list accessor. This also happens when Down is
                // pressed on that row and focus does not move.
                if (_grid.FocusedRow != null 
                    && _grid.FocusedRow.node.IsAddDataRow 
                    && _grid._impl.CurrentAddHandler == null)
                {
                    if (_grid.FocusedRow.DataAccessor is Impl.BindingListAddHandler.DataIndicatorAccessor isHandler)
                        isHandler.BeginAddRow();
                }
            }
            /// <summary>
            /// Pages focus upward relative to the rows currently on screen. With top 10 and bottom
            /// 30 visible and focus at 20, focus goes to 10. With focus already at 10, the layout
            /// computes where the previous page starts from index 9. Focus outside the page is
            /// first scrolled back into view. With nothing focused, the top visible row is focused.
            /// </summary>
            public void PageUp()
            {
                int lastFocus = _grid.Rows.PrivateContext.FocusedRow;
                var rowTop = _grid.Rows.TopVisibleRow;
                var rowBottom = _grid.Rows.BottomVisibleRow;

                if (lastFocus >= 0 && rowTop != null && rowBottom != null)
                {
                    var visTopIndex = rowTop.VisibleIndex;
                    var visBottomIndex = rowBottom.VisibleIndex;

                    // Focus below the visible page (e.g. after scrolling up with the wheel) is
                    // brought back into view instead of paging, so the first press only shows the
                    // focused row.
                    if (visBottomIndex >= 0 && lastFocus > visBottomIndex)
                    {
                        _grid.Rows[lastFocus].EnsureVisible();
                        return;
                    }

                    // Focus inside the page but not at its top jumps to the top row. The extra
                    // bound check matters only when visBottomIndex is negative, because a positive
                    // bottom index with lastFocus above it already returned.
                    if (lastFocus > visTopIndex)
                    {
                        if (lastFocus <= visBottomIndex)
                        {
                            _grid.Rows.PrivateContext.FocusedRow = visTopIndex;
                        }
                        _grid.ScrollManager.VerticalPosition = visTopIndex;
                        return;
                    }

                    // Focus scrolled off above the page is only made visible again; the next press
                    // then pages from there.
                    if (lastFocus < visTopIndex)
                    {
                        _grid.Rows[lastFocus].EnsureVisible();
                        return;
                    }

                    // Reached only when focus is exactly the top visible row.
                    // Layout.ComputeFirstPageIndex(lastFocus - 1) gives the first index of the
                    // page that ends just above the current one, and a negative result leaves
                    // focus unchanged.
                    if (_grid.Rows.PrivateContext.Layout != null && lastFocus > 0)
                    {
                        var visFirstIndexOfPage = _grid.Rows.PrivateContext.Layout.ComputeFirstPageIndex(lastFocus - 1);

                        if (visFirstIndexOfPage >= 0)
                        {
                            _grid.Rows.PrivateContext.FocusedRow = visFirstIndexOfPage;
                            _grid.Rows[visFirstIndexOfPage].EnsureVisible();
                            return;
                        }
                    }
                    else
                    {
                        // Focus at index 0, or no layout available, only keeps the focused row
                        // visible.
                        _grid.Rows[lastFocus].EnsureVisible();
                        return;
                    }
                }
                else if (rowTop != null)
                {
                    _grid.Rows.PrivateContext.FocusedRow = rowTop.VisibleIndex;
                    rowTop.EnsureVisible();
                }
            }
            /// <summary>
            /// Pages focus downward, using the bottom fully visible row as the page end. With top
            /// 10, bottom 29 and focus at 15, focus goes to 29 without scrolling. With focus at 29,
            /// Layout.ComputeLastPageIndex(30) gives the next page end, which is focused only if it
            /// is below Count.
            /// </summary>
            public void PageDown()
            {
                int lastFocus = _grid.Rows.PrivateContext.FocusedRow;
                var rowTop = _grid.Rows.TopVisibleRow;
                var rowBottom = _grid.Rows.BottomFullyVisibleRow;

                if (lastFocus >= 0 && rowTop != null && rowBottom != null)
                {
                    var visTopIndex = rowTop.VisibleIndex;
                    var visBottomIndex = rowBottom.VisibleIndex;

                    // Focus above the page scrolls so the focused row becomes the top; focus
                    // itself does not move on this press.
                    if (lastFocus < visTopIndex)
                    {
                        _grid.ScrollManager.VerticalPosition = lastFocus;
                        return;
                    }

                    // Focus inside the page moves to its last fully visible row, so a second press
                    // is needed to actually page.
                    if (lastFocus < visBottomIndex)
                    {
                        _grid.Rows.PrivateContext.FocusedRow = visBottomIndex;
                        return;
                    }

                    // Every case left after the two earlier returns satisfies this condition, so
                    // paging always happens from here.
                    if (lastFocus >= visBottomIndex)
                    {
                        // Computes the last index of the page that begins right after the current
                        // bottom row; at the end of the list the result can reach Count, and then
                        // focus stays where it is.
                        var visFirstIndexOfPage = _grid.Rows.PrivateContext.Layout.ComputeLastPageIndex(visBottomIndex + 1);

                        if (visFirstIndexOfPage < _grid.Rows.Count)
                        {
                            _grid.Rows.PrivateContext.FocusedRow = visFirstIndexOfPage;
                            _grid.Rows[visFirstIndexOfPage].EnsureVisible();
                            return;
                        }
                    }
                    else
                    {
                        _grid.Rows[lastFocus].EnsureVisible();
                        return;
                    }
                }
                else if (rowBottom != null)
                {
                    _grid.Rows.PrivateContext.FocusedRow = rowBottom.VisibleIndex;
                    rowBottom.EnsureVisible();
                }
            }
            /// <summary>
            /// Focuses visible index 0 and scrolls to it; with no rows nothing happens.
            /// </summary>
            public void Home()
            {
                if (_grid.Rows.Count > 0)
                {
                    _grid.Rows.PrivateContext.FocusedRow = 0;
                    _grid.Rows[0].EnsureVisible();
                }
            }
            /// <summary>
            /// Focuses the last visible index, Count - 1, and scrolls to it; with no rows nothing
            /// happens.
            /// </summary>
            public void End()
            {
                if (_grid.Rows.Count > 0)
                {
                    _grid.Rows.PrivateContext.FocusedRow = _grid.Rows.Count - 1;
                    _grid.Rows[_grid.Rows.Count - 1].EnsureVisible();
                }
            }
            /// <summary>
            /// In right-to-left layout the visual right arrow means moving backwards, so it calls
            /// the left-movement logic instead.
            /// </summary>
            public void Right()
            {
                // Right-to-Left support
                if (!_grid._impl.IsRightToLeft)
                {
                    RightNoRtl();
                }
                else
                {
                    LeftNoRtl();
                }
            }
            /// <summary>
            /// Mirror of Right: under right-to-left layout the left arrow runs the forward-movement
            /// logic.
            /// </summary>
            public void Left()
            {
                // Right-to-Left support
                if (!_grid._impl.IsRightToLeft)
                {
                    LeftNoRtl();
                }
                else
                {
                    RightNoRtl();
                }
            }
            /// <summary>
            /// Works only in row focus mode and toggles the focused row. An expanded row collapses
            /// only if it has a visible child, and a collapsed row expands only if it has children
            /// that are not filtered out. In cell focus mode Enter does nothing here.
            /// </summary>
            public void Enter()
            {
                if (Equals(FocusMode.Row, _grid.FocusSettings.Mode))
                {
                    var focResult = _grid.FocusedRow;
                    if (focResult != null)
                    {
                        if (focResult.Expanded)
                        {
                            if (focResult.FirstVisibleChild != null)
                                focResult.Expanded = false;
                        }
                        else if (focResult.HasNonFilteredChildren)
                        {
                            focResult.Expanded = true;
                        }
                    }
                }
            }
            /// <summary>
            /// Forward movement for the right arrow. In cell mode it moves to the next visible
            /// column and, past the last column, either expands the row or wraps to the first
            /// column of the next row. In row mode it expands, descends into children or steps to
            /// the next visible row depending on the navigation flags.
            /// </summary>
            private void RightNoRtl()
            {
                if (Equals(FocusMode.Cell, _grid.FocusSettings.Mode))
                {
                    var focusedRow = _grid.FocusedRow;

                    // With nothing focused, the top visible row is focused first so the steps
                    // below have a row to work from.
                    if (focusedRow == null)
                    {
                        focusedRow = _grid.Rows.TopVisibleRow;
                        if (focusedRow != null)
                            focusedRow.Focused = true;
                    }

                    var focusedHeader = focusedRow != null ? focusedRow.Header : null;

                    // A row without a header has no columns to move between, so nothing further
                    // happens for it.
                    if (focusedRow != null && focusedHeader != null)
                    {
                        // Focused column is last visible
                        if (focusedHeader.FocusedColumn != null &&
                            (focusedHeader.VisibleColumns.Count - 1 == focusedHeader.FocusedColumn.VisibleIndex))
                        {
                            // Expand focused row?
                            if (ExpandOnKeyRight 
                                && !focusedRow.Expanded
                                && focusedRow.HasNonFilteredChildren)
                            {
                                focusedRow.Expanded = true;
                                return;
                            }

                            // Focus next row (down)
                            if (focusedRow.VisibleIndex < _grid.Rows.Count - 1)
                            {
                                // The fallback to BottomVisibleRow applies only when FocusedRow is
                                // null; here a row is focused, so this picks the next visible
                                // index.
                                int visRowIndex = _grid.FocusedRow != null
                                                      ? _grid.FocusedRow.VisibleIndex + 1
                                                      : _grid.Rows.BottomVisibleRow.VisibleIndex;
                                if (visRowIndex >= 0 && visRowIndex < _grid.Rows.Count)
                                {
                                    _grid.Rows[visRowIndex].Focused = true;
                                    _grid.Rows[visRowIndex].EnsureVisible();
                                }

                                // Need to update local vars h/r focus is changed
                                focusedRow = _grid.FocusedRow;
                                // Focus has moved to a different row, whose header may have a
                                // different column set, so the local variables are refreshed
                                // before a column is chosen.
                                focusedHeader = focusedRow != null ? focusedRow.Header : null;

                                // Focus first visible column in header
                                if (focusedHeader != null && focusedHeader.VisibleColumns.Count > 0)
                                {
                                    focusedHeader.VisibleColumns[0].Focused = true;
                                    focusedHeader.VisibleColumns[0].EnsureVisible();
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // Not at the last column, so VisibleIndex + 1 stays in range; with no
                            // focused column the first visible column is chosen.
                            var next = focusedHeader.FocusedColumn != null
                                ? focusedHeader.VisibleColumns[focusedHeader.FocusedColumn.VisibleIndex + 1]
                                : focusedHeader.VisibleColumns[0];

                            if (next != null)
                            {
                                next.Focused = true;
                                next.EnsureVisible();
                                return;
                            }
                        }
                    }
                }
                else
                {
                    // Row focus mode: columns are ignored and the key acts on hierarchy and
                    // visible order only.
                    var focusedRow = _grid.FocusedRow;
                    if (focusedRow == null)
                    {
                        if (_grid.Rows.TopVisibleRow != null)
                            _grid.Rows.TopVisibleRow.Focused = true;
                    }
                    else
                    {
                        // expanded ends up true when no expansion was attempted or when expanding
                        // showed no visible child. When expansion reveals children, the press ends
                        // after expanding.
                        var expanded = true;
                        if (ExpandOnKeyRight && !focusedRow.Expanded)
                        {
                            focusedRow.Expanded = true;
                            expanded = focusedRow.FirstVisibleChild == null;
                        }

                        // Reached when the row was already expanded, could not show children, or
                        // ExpandOnKeyRight is off.
                        if (expanded)
                        {
                            // For a child row with JumpToLastChildOnKeyRight set, the target
                            // depends on the row's position among its siblings.
                            if (focusedRow.Parent != null && JumpToLastChildOnKeyRight)
                            {
                                // The last visible child steps to the next visible index, which
                                // leaves the sibling group.
                                if (focusedRow.IsLastVisibleChild)
                                {
                                    int visRowIndex = _grid.FocusedRow != null
                                                      ? _grid.FocusedRow.VisibleIndex + 1
                                                      : _grid.Rows.BottomVisibleRow.VisibleIndex;
                                    if (visRowIndex >= 0 && visRowIndex < _grid.Rows.Count)
                                    {
                                        _grid.Rows[visRowIndex].Focused = true;
                                        _grid.Rows[visRowIndex].EnsureVisible();
                                        return;
                                    }
                                }
                                else if (focusedRow.FirstVisibleChild != null)
                                {
                                    // A row with visible children steps to the next visible index,
                                    // which is its first child.
                                    int visRowIndex = _grid.FocusedRow != null
                                                      ? _grid.FocusedRow.VisibleIndex + 1
                                                      : _grid.Rows.BottomVisibleRow.VisibleIndex;
                                    if (visRowIndex >= 0 && visRowIndex < _grid.Rows.Count)
                                    {
                                        _grid.Rows[visRowIndex].Focused = true;
                                        _grid.Rows[visRowIndex].EnsureVisible();
                                        return;
                                    }
                                }
                                else
                                {
                                    // A childless row that is not last jumps straight to the
                                    // parent's last visible child, skipping the siblings in
                                    // between.
                                    var lastVisibleSibling = focusedRow.Parent.LastVisibleChild;
                                    if (lastVisibleSibling != null)
                                    {
                                        lastVisibleSibling.Focused = true;
                                        lastVisibleSibling.EnsureVisible();
                                        return;
                                    }
                                }
                            }
                            else if (_grid.Rows.Count > 0)
                            {
                                // Top-level rows, or JumpToLastChildOnKeyRight off: step to the
                                // next visible index. At the last row the range check leaves focus
                                // unchanged.
                                int visRowIndex = _grid.FocusedRow != null
                                                      ? _grid.FocusedRow.VisibleIndex + 1
                                                      : _grid.Rows.BottomVisibleRow.VisibleIndex;
                                if (visRowIndex >= 0 && visRowIndex < _grid.Rows.Count)
                                {
                                    _grid.Rows[visRowIndex].Focused = true;
                                    _grid.Rows[visRowIndex].EnsureVisible();
                                }
                            }
                        }
                    }
                }
            }
            /// <summary>
            /// Backward movement for the left arrow. In cell mode it moves to the previous visible
            /// column and, before the first column, wraps to the last column of the previous row.
            /// In row mode it collapses, jumps to the parent or first sibling, or steps to the
            /// previous visible row depending on the navigation flags.
            /// </summary>
            private void LeftNoRtl()
            {
                if (Equals(FocusMode.Cell, _grid.FocusSettings.Mode))
                {
                    var focusedRow = _grid.FocusedRow;

                    if (focusedRow == null)
                    {
                        focusedRow = _grid.Rows.TopVisibleRow;
                        if (focusedRow != null)
                            focusedRow.Focused = true;
                    }

                    var focusedHeader = focusedRow != null ? focusedRow.Header : null;

                    if (focusedRow != null && focusedHeader != null)
                    {
                        // Only an explicitly focused first column wraps to the previous row. With
                        // no focused column the else branch focuses column 0 instead.
                        if (focusedHeader.FocusedColumn != null && focusedHeader.FocusedColumn.VisibleIndex == 0)
                        {
                            if (focusedRow.VisibleIndex > 0)
                            {
                                // Moves to the previous visible index; the row at index 0 never
                                // reaches here because of the VisibleIndex > 0 check.
                                int visRowIndex = _grid.FocusedRow != null
                                                      ? _grid.FocusedRow.VisibleIndex - 1
                                                      : _grid.Rows.TopVisibleRow.VisibleIndex;
                                if (visRowIndex >= 0 && visRowIndex < _grid.Rows.Count)
                                {
                                    _grid.Rows[visRowIndex].Focused = true;
                                    _grid.Rows[visRowIndex].EnsureVisible();
                                }

                                // focusedRow still refers to the row focus is leaving. When that
                                // row is a child whose parent sits directly above it, it was the
                                // parent's first visible child, and with CollapseOnKeyLeft the
                                // parent, now focused, is collapsed.
                                if (CollapseOnKeyLeft && focusedRow.Level > 0 && focusedRow.Parent.VisibleIndex == (focusedRow.VisibleIndex - 1))
                                {
                                    focusedRow.Parent.Expanded = false;
                                }

                                // Focus is now on another row, so the header is read again before
                                // its last visible column is focused.
                                focusedRow = _grid.FocusedRow;
                                focusedHeader = focusedRow != null ? focusedRow.Header : null;

                                // focus last visible column in header
                                if (focusedHeader != null && focusedHeader.VisibleColumns.Count > 0)
                                {
                                    focusedHeader.VisibleColumns[focusedHeader.VisibleColumns.Count - 1].Focused = true;
                                    focusedHeader.VisibleColumns[focusedHeader.VisibleColumns.Count - 1].EnsureVisible();
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // Without a focused column the first visible column is used as the
                            // starting point; an empty header yields null and nothing is focused.
                            var current = focusedHeader.FocusedColumn ?? (focusedHeader.VisibleColumns.Count > 0 ? focusedHeader.VisibleColumns[0] : null);
                            // Math.Max keeps the index at 0 or above, e.g. no focused column gives
                            // current index 0 and prevIndex 0, so column 0 becomes focused.
                            var prevIndex = current != null ? Math.Max(0, current.VisibleIndex - 1) : -1;
                            var prev = prevIndex >= 0 && prevIndex < focusedHeader.VisibleColumns.Count ? focusedHeader.VisibleColumns[prevIndex] : null;

                            if (prev != null)
                            {
                                prev.Focused = true;
                                prev.EnsureVisible();
                                return;
                            }
                        }
                    }
                }
                else
                {
                    // Row focus mode: without a focused row only the top visible row is focused
                    // and nothing else happens.
                    var focusedRow = _grid.FocusedRow;
                    if (focusedRow == null)
                    {
                        if (_grid.Rows.TopVisibleRow != null)
                            _grid.Rows.TopVisibleRow.Focused = true;
                    }
                    else
                    {
                        // A row that shows visible children collapses first when CollapseOnKeyLeft
                        // is set; a later press then moves focus.
                        if (focusedRow.node.VisibleChildren > 0 && CollapseOnKeyLeft)
                        {
                            focusedRow.Expanded = false;
                        }
                        else if (JumpToFirstChildOnKeyLeft)
                        {
                            // For a child row, the first visible child jumps to its parent and any
                            // later sibling jumps to the first visible sibling, so two presses
                            // from a deep sibling reach the parent.
                            if (focusedRow.Parent != null)
                            {
                                var jumpTo = focusedRow.IsFirstVisibleChild ? focusedRow.Parent : focusedRow.Parent.FirstVisibleChild;
                                jumpTo.Focused = true;
                                jumpTo.EnsureVisible();
                            }
                            else
                            {
                                int visRowIndex = _grid.FocusedRow != null
                                                      ? _grid.FocusedRow.VisibleIndex - 1
                                                      : _grid.Rows.TopVisibleRow.VisibleIndex;
                                if (visRowIndex >= 0 && visRowIndex < _grid.Rows.Count)
                                {
                                    _grid.Rows[visRowIndex].Focused = true;
                                    _grid.Rows[visRowIndex].EnsureVisible();
                                }
                            }
                        }
                        else if (_grid.Rows.Count > 0)
                        {
                            // Fallback: step to the previous visible index; at index 0 the value
                            // becomes -1 and the range check leaves focus unchanged.
                            int visRowIndex = _grid.FocusedRow != null
                                                  ? _grid.FocusedRow.VisibleIndex - 1
                                                  : _grid.Rows.TopVisibleRow.VisibleIndex;
                            if (visRowIndex >= 0 && visRowIndex < _grid.Rows.Count)
                            {
                                _grid.Rows[visRowIndex].Focused = true;
                                _grid.Rows[visRowIndex].EnsureVisible();
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Reads and writes a single flag in the shared _impl.Navigation flags, and the other
            /// boolean navigation options follow the same pattern.
            /// </summary>
            [RefreshProperties(RefreshProperties.All),
             Description("Specifies whether the row is expanded when the end user presses the right arrow key.")]
            public bool ExpandOnKeyRight
            {
                get
                {
                    return ((this._grid._impl.Navigation & Impl.NavigationMode.ExpandOnKeyRight) != 0);
                }
                set
                {
                    if (value)
                    {
                        this._grid._impl.Navigation |= Impl.NavigationMode.ExpandOnKeyRight;
                    }
                    else
                    {
                        // Navigation & (Navigation ^ flag) clears only this flag. For example,
                        // with flags 0b1011 and this flag 0b0010, the XOR gives 0b1001, and ANDing
                        // with 0b1011 gives 0b1001, leaving every other bit unchanged.
                        this._grid._impl.Navigation &= this._grid._impl.Navigation ^ Impl.NavigationMode.ExpandOnKeyRight;
                    }
                }
            }


            [RefreshProperties(RefreshProperties.All),
             Description("Specifies whether the row is collapsed when the end user presses the left arrow key.")]
            public bool CollapseOnKeyLeft
            {
                get
                {
                    return (this._grid._impl.Navigation & Impl.NavigationMode.CollapseOnKeyLeft) != 0;
                }
                set
                {
                    if (value)
                    {
                        this._grid._impl.Navigation |= Impl.NavigationMode.CollapseOnKeyLeft;
                    }
                    else
                    {
                        this._grid._impl.Navigation &= this._grid._impl.Navigation ^ Impl.NavigationMode.CollapseOnKeyLeft;
                    }
                }
            }


            [RefreshProperties(RefreshProperties.All),
             Description("Specifies whether the hierarchical level should be kept when the end user presses the down/up arrow keys.")]
            public bool KeepLevelOnKeyUpDown
            {
                get
                {
                    return (this._grid._impl.Navigation & Impl.NavigationMode.KeepLevelOnKeyUpDown) != 0;
                }
                set
                {
                    if (value)
                    {
                        this._grid._impl.Navigation |= Impl.NavigationMode.KeepLevelOnKeyUpDown;
                    }
                    else
                    {
                        this._grid._impl.Navigation &= this._grid._impl.Navigation ^ Impl.NavigationMode.KeepLevelOnKeyUpDown;
                    }
                }
            }


            [RefreshProperties(RefreshProperties.All),
             Description("Specifies whether the focus can be set to the first visible child row when the end user presses the left arrow keys.")]
            public bool JumpToFirstChildOnKeyLeft
            {
                get
                {
                    return (this._grid._impl.Navigation & Impl.NavigationMode.JumpToFirstChildOnKeyLeft) != 0;
                }
                set
                {
                    if (value)
                    {
                        this._grid._impl.Navigation |= Impl.NavigationMode.JumpToFirstChildOnKeyLeft;
                    }
                    else
                    {
                        this._grid._impl.Navigation &= this._grid._impl.Navigation ^ Impl.NavigationMode.JumpToFirstChildOnKeyLeft;
                    }
                }
            }


            [RefreshProperties(RefreshProperties.All),
             Description("Specifies whether the last visible child row can be focused when the end user presses the right arrow keys.")]
            public bool JumpToLastChildOnKeyRight
            {
                get
                {
                    return (this._grid._impl.Navigation & Impl.NavigationMode.JumpToLastChildOnKeyRight) != 0;
                }
                set
                {
                    if (value)
                    {
                        this._grid._impl.Navigation |= Impl.NavigationMode.JumpToLastChildOnKeyRight;
                    }
                    else
                    {
                        this._grid._impl.Navigation &= this._grid._impl.Navigation ^ Impl.NavigationMode.JumpToLastChildOnKeyRight;
                    }
                }
            }

            /// <summary>
            /// Stored on _impl rather than in the navigation flags;
            /// ShouldSerializeMouseWheelBehaviour treats Scroll as the value not worth saving.
            /// </summary>
            [RefreshProperties(RefreshProperties.All),
            Description("Specifies the mouse wheel behavior.")]
            public MouseWheelBehaviour MouseWheelBehaviour
            {
                get
                {
                    return _grid._impl.MouseWheelBehaviour;
                }
                set
                {
                    _grid._impl.MouseWheelBehaviour = value;
                }

            }

            /// <summary>
            /// Only holds the setting; deleting the selected rows is handled by whatever code reads
            /// this value.
            /// </summary>
            [RefreshProperties(RefreshProperties.All),
             Description("Specifies whether the grid removes selected rows when the user presses DEL key.")]
            public bool RemoveSelectionOnDelete
            {
                get
                {
                    return _removeSelectionOnDelete;
                }
                set
                {
                    _removeSelectionOnDelete = value;
                }
            }

            #region Serialization stuff

            #region XH VISUAL DESIGNER SUPPORT

            /// <summary>
            /// The ShouldSerialize methods report whether a value differs from its assumed default,
            /// so only changed options are written by the designer. ExpandOnKeyRight is saved only
            /// when false.
            /// </summary>
            internal bool ShouldSerializeExpandOnKeyRight()
            {
                return !true.Equals(ExpandOnKeyRight);
            }

            internal bool ShouldSerializeCollapseOnKeyLeft()
            {
                return !true.Equals(CollapseOnKeyLeft);
            }

            internal bool ShouldSerializeKeepLevelOnKeyUpDown()
            {
                // KeepLevelOnKeyUpDown is treated as off by default, so it is saved only when
                // true.
                return !false.Equals(KeepLevelOnKeyUpDown);
            }

            internal bool ShouldSerializeJumpToFirstChildOnKeyLeft()
            {
                return !true.Equals(JumpToFirstChildOnKeyLeft);
            }

            internal bool ShouldSerializeJumpToLastChildOnKeyRight()
            {
                return !true.Equals(JumpToLastChildOnKeyRight);
            }

            internal bool ShouldSerializeMouseWheelBehaviour()
            {
                // Saved only when the behaviour is anything other than Scroll.
                return !MouseWheelBehaviour.Scroll.Equals(MouseWheelBehaviour);
            }

            internal bool ShouldSerializeRemoveSelectionOnDelete()
            {
                return !false.Equals(RemoveSelectionOnDelete);
            }
            #endregion

            #endregion

            #region AX RELEASE

            /// <summary>
            /// Returns the text produced by BabelEncrypt.DecryptString for a fixed argument pair;
            /// GridPrintSettings.ToString passes the same arguments, so both objects show the same
            /// text.
            /// </summary>
            public override string ToString()
            {
                return BabelEncrypt.DecryptString("kÈÒÐÖâÏÉÏÈã±ÐÐÒÄÍÐÅñÕÌÅÇÄÔ", 63675);
            }

            #endregion
        }

        /// <summary>
        /// Holds printing options for the grid. All of them except PageSettings are plain stored
        /// flags; PageSettings is read live from the grid's print document.
        /// </summary>
        [Description(
            "Specifies standard printing and print preview features"),
         TypeConverter(typeof(ExpandableObjectConverter))]
        public sealed class GridPrintSettings
        {
            private readonly Grid _grid;
            private bool _printSelection;
            /// <summary>
            /// These initial values match the DefaultValue(true) attributes below, so the designer
            /// treats untouched settings as defaults and does not save them.
            /// </summary>
            private bool _printHeader = true;
            private bool _repeatHeader = true;
            private bool _printChildHeader = true;
            private bool _printRowSelector = true;
            private bool _repeatRowSelector = true;

            internal GridPrintSettings(Grid grid)
            {
                _grid = grid;
            }

            [DefaultValue(true), Description("Specifies whether grid headers should be printed.")]
            public bool PrintHeader
            {
                get
                {
                    return _printHeader;
                }
                set
                {
                    _printHeader = value;
                }
            }

            [DefaultValue(true), Description("Specifies whether the grid should repeat headers on each page.")]
            public bool RepeatHeader
            {
                get
                {
                    return _repeatHeader;
                }
                set
                {
                    _repeatHeader = value;
                }
            }

            [DefaultValue(true), Description("Specifies whether grid child headers should be printed.")]
            public bool PrintChildHeader
            {
                get
                {
                    return _printChildHeader;
                }
                set
                {
                    _printChildHeader = value;
                }
            }

            [DefaultValue(true), Description("Specifies whether row selectors should be printed.")]
            public bool PrintRowSelector
            {
                get
                {
                    return _printRowSelector;
                }
                set
                {
                    _printRowSelector = value;
                }
            }

            [DefaultValue(true), Description("Specifies whether the grid should repeat row selectors on each page.")]
            public bool RepeatRowSelector
            {
                get
                {
                    return _repeatRowSelector;
                }
                set
                {
                    _repeatRowSelector = value;
                }
            }

            [DefaultValue(false), Description("Specifies whether cell or row selection should be printed.")]
            public bool PrintSelection
            {
                get
                {
                    return _printSelection;
                }
                set
                {
                    _printSelection = value;
                }
            }

            /// <summary>
            /// Returns the print document's DefaultPageSettings each time it is read, so changes
            /// made to the returned object act on the grid's print document.
            /// </summary>
            [Browsable(false)]
            public System.Drawing.Printing.PageSettings PageSettings
            {
                get
                {
                    return _grid._impl.PrintDocument.DefaultPageSettings;
                }
            }

            #region Serialization

            #region XH VISUAL DESIGNER SUPPORT
            /// <summary>
            /// Always false, so the designer never writes PageSettings, which is also hidden from
            /// the property grid by Browsable(false).
            /// </summary>
            internal bool ShouldSerializePageSettings()
            {
                return false;
            }
            #endregion

            #endregion

            #region AX RELEASE

            public override string ToString()
            {
                return BabelEncrypt.DecryptString("kÈÒÐÖâÏÉÏÈã±ÐÐÒÄÍÐÅñÕÌÅÇÄÔ", 63675);
            }

            #endregion
        }

        /// <summary>
        /// Holds row selector options: visibility, width, resizing and an appearance that starts
        /// from the Preferences.Grid.RowSelector defaults. Changes to visibility or width
        /// recalculate horizontal scrolling and the grid layout.
        /// </summary>
        [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.10.2.23453,Culture=neutral,PublicKeyToken=4427dced42249680")]
        public sealed class GridRowSelector
        {
            internal readonly Internal.ProxyAppearance _appearance;
            private readonly Grid _owner;
            private bool _rowSelectorVisible;
            private bool _resizable;
            /// <summary>
            /// Initial width in pixels; it matches DefaultValue(20) so an unchanged width is not
            /// saved.
            /// </summary>
            private int _rowSelectorWidth = 20;

            internal GridRowSelector(Grid grid, Grid.Impl gridImpl)
            {
                _owner = grid;
                // The proxy appearance starts from the shared preference appearance and gets
                // gridImpl.FireAppearanceRowSelectorChanged as its change callback, so the grid is
                // told when the selector appearance changes.
                _appearance = new Internal.ProxyAppearance(Preferences.Grid.RowSelector, gridImpl.FireAppearanceRowSelectorChanged);
            }

            [DefaultValue(false), Description("Specifies whether the row selector is visible")]
            public bool Visible
            {
                get
                {
                    return _rowSelectorVisible;
                }
                // Recalculation runs only when the value actually changes, so assigning the
                // current value costs nothing; the selector's visibility changes the space left
                // for columns.
                set
                {
                    if (_rowSelectorVisible != value)
                    {
                        _rowSelectorVisible = value;
                        _owner._impl.HeaderCollection.impl.UpdateHorizontalScroll();
                        _owner._impl.GridLayout.Update();
                    }
                }
            }

            [DefaultValue(20), Description("Specifies width of the row selector")]
            public int Width
            {
                get
                {
                    return _rowSelectorWidth;
                }
                set
                {
                    if (_rowSelectorWidth != value)
                    {
                        _rowSelectorWidth = value;
                        _owner._impl.HeaderCollection.impl.UpdateHorizontalScroll();
                        _owner._impl.GridLayout.Update();
                    }
                }
            }

            [Description("Specifies appearance of the row selector")]
            public Appearance Appearance
            {
                get
                {
                    return _appearance;
                }
                // Assigning an Appearance updates the existing proxy from the given value instead
                // of replacing it, so the change callback set in the constructor stays attached.
                set
                {
                    _appearance.Update(value);
                }
            }

            [DefaultValue(false), Description("Specifies whether end-users can resize rows in grid")]
            public bool Resizable
            {
                get
                {
                    return _resizable;
                }
                set
                {
                    _resizable = value;
                }
            }

            /// <summary>
            /// The appearance is saved only when it differs from the preference default it was
            /// created from.
            /// </summary>
            internal bool ShouldSerializeAppearance()
            {
                return !Equals(Preferences.Grid.RowSelector, Appearance);
            }

            /// <summary>
            /// Copies through the property setters, so layout and scroll updates run for any value
            /// that changes; a null source is ignored.
            /// </summary>
            internal void CopySettingsFrom(GridRowSelector o)
            {
                if (o != null)
                {
                    _appearance.Update(o._appearance);
                    Resizable = o.Resizable;
                    Visible = o.Visible;
                    Width = o.Width;
                }
            }

            /// <summary>
            /// Two row selectors are equal when appearance, visibility, width and resizability all
            /// match; the owning grid is not compared.
            /// </summary>
            public override bool Equals(object obj)
            {
                var o = obj as GridRowSelector;
                return o != null
                    && Equals(o.Appearance, Appearance)
                    && o._rowSelectorVisible.Equals(_rowSelectorVisible)
                    && o._rowSelectorWidth == _rowSelectorWidth
                    && o._resizable.Equals(_resizable);
            }

            /// <summary>
            /// Combines the same fields that Equals compares, multiplying by 397 between steps, so
            /// equal objects produce equal hash codes.
            /// </summary>
            public override int GetHashCode()
            {
                int result = _appearance != null ? _appearance.GetHashCode() : 0;
                result = (result * 397) ^ _rowSelectorVisible.GetHashCode();
                result = (result * 397) ^ _rowSelectorWidth;
                result = (result * 397) ^ _resizable.GetHashCode();
                return result;
            }
        }

        [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.10.2.23453,Culture=neutral,PublicKeyToken=4427dced42249680")]
        public partial class GridSelection :
            IEnumerable<Row>
        {
            #region Enumerator

            private sealed partial class Enumerator :
                IEnumerator<Row>
            {
                /// <summary>
                /// Enumerates the selection's internal nodes; null when the grid had no selection
                /// list at construction, which makes the enumeration empty.
                /// </summary>
                private readonly IEnumerator<Internal.Node> _enumerator;
                private readonly Grid _grid;
                private readonly Int32 _version;
                /// <summary>
                /// Records SelectionVersion at creation; any later change to the selection makes
                /// MoveNext and Reset throw.
                /// </summary>
                public Enumerator(Grid grid)
                {
                    _grid = grid;
                    _version = grid._impl.SelectionVersion;
                    IList<Internal.Node> list = grid._impl.Selection;
                    _enumerator = list != null ? list.GetEnumerator() : null;
                }
                #region IDisposable Members

                public void Dispose()
                {
                    if (_enumerator != null)
                        _enumerator.Dispose();
                }

                #endregion

                #region IEnumerator<Row> Members

                /// <summary>
                /// Checks the version before advancing, so changing the selection while looping
                /// over it raises a collection-changed error instead of returning stale rows.
                /// </summary>
                public Boolean MoveNext()
                {
                    if (_version != _grid._impl.SelectionVersion)
                        Exceptions.ExceptionManager.Throw(Exceptions.InvalidOperationType.CollectionChanged);
                    return (_enumerator != null) && _enumerator.MoveNext();
                }

                /// <summary>
                /// Reset also checks the version, so an enumerator cannot be restarted after the
                /// selection has changed.
                /// </summary>
                public void Reset()
                {
                    if (_version != _grid._impl.SelectionVersion)
                        Exceptions.ExceptionManager.Throw(Exceptions.InvalidOperationType.CollectionChanged);
                    if (_enumerator != null)
                        _enumerator.Reset();
                }

                /// <summary>
                /// The non-generic Current returns the typed Current, so both interfaces yield the
                /// same Row.
                /// </summary>
                Object System.Collections.IEnumerator.Current
                {
                    get
                    {
                        return Current;
                    }
                }

                #endregion
            }

            #endregion Enumerator
            /// <summary>
            /// The lasso settings below are stored here, while color, enabled, multiple and sorted
            /// state are stored on _grid._impl.
            /// </summary>
            private readonly Grid _grid;
            private Boolean _lassoSelectionEnabled = true;
            /// <summary>
            /// Alpha 60 on pure red, i.e. ARGB 60,255,0,0, which matches the DefaultValue attribute
            /// on LassoSelectionColor.
            /// </summary>
            private Color _lassoSelectionColor = Color.FromArgb(60, Color.Red);
            internal GridSelection(Grid grid)
            {
                _grid = grid;
            }

            /// <summary>
            /// Number of selected nodes in _grid._impl.Selection, read directly with no caching.
            /// </summary>
            [Browsable(false)]
            public int Count
            {
                get
                {
                    return _grid._impl.Selection.Count;
                }
            }

            /// <summary>
            /// An index outside 0..Count-1 returns null instead of throwing, and so does a null
            /// node.
            /// </summary>
            public Row this[int index]
            {
                get
                {
                    var item = (index >= 0 && index < _grid._impl.Selection.Count) ? _grid._impl.Selection[index] : null;
                    return item == null ? null : item.Row;
                }
            }

            /// <summary>
            /// The alpha channel controls blending: 255 paints the selection opaque and 0 leaves it
            /// invisible.
            /// </summary>
            [Description("Specifies the color of selected rows. Support for alpha-channel: 255-selection is opaque, 0 - transparent")]
            public Color Color
            {
                get
                {
                    return _grid._impl.SelectionColor;
                }
                set
                {
                    _grid._impl.SelectionColor = value;
                }
            }

            [Description("Indicates whether the selection is enabled"),
             DefaultValue(true)]
            public bool Enabled
            {
                get
                {
                    return _grid._impl._selectionEnabled;
                }
                // Turning selection off also clears any current selection, so no selected rows
                // remain while it is disabled.
                set
                {
                    _grid._impl._selectionEnabled = value;
                    if (!value)
                        Clear();
                }
            }

            [Description("Indicates whether the multiple selection is enabled"),
             DefaultValue(true)]
            public bool MultipleEnabled
            {
                get
                {
                    return _grid._impl._multiSelectionEnabled;
                }
                // Turning multiple selection off clears the whole selection only when more than
                // one row is selected. For example, three selected rows are all cleared, while a
                // single selected row stays selected.
                set
                {
                    _grid._impl._multiSelectionEnabled = value;
                    if (!value && (Count > 1))
                        Clear();
                }
            }

            [Description("Indicates whether the grid should sort selected rows"),
             DefaultValue(true)]
            public bool Sorted
            {
                get
                {
                    return _grid._impl.SortSelection;
                }
                set
                {
                    _grid._impl.SortSelection = value;
                }
            }

            [Description("Indicates whether the lasso selection is enabled"),
             DefaultValue(true)]
            public bool LassoSelectionEnabled
            {
                get
                {
                    return _lassoSelectionEnabled;
                }
                set
                {
                    _lassoSelectionEnabled = value;
                }
            }

            /// <summary>
            /// The DefaultValue string lists alpha, red, green and blue, so only colors other than
            /// ARGB 60,255,0,0 are saved.
            /// </summary>
            [Description("Color of the lasso selection"),
             DefaultValue(typeof(Color), "60,255,0,0")]
            public Color LassoSelectionColor
            {
                get
                {
                    return _lassoSelectionColor;
                }
                set
                {
                    _lassoSelectionColor = value;
                }
            }

            /// <summary>
            /// Clears through _impl.SelectionClear, which changes the selection and so invalidates
            /// any enumerator created earlier.
            /// </summary>
            public void Clear()
            {
                _grid._impl.SelectionClear();
            }

            #region IEnumerable<Row> Members

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            /// <summary>
            /// Each call creates a new enumerator that records the current selection version.
            /// </summary>
            public IEnumerator<Row> GetEnumerator()
            {
                return new Enumerator(_grid);
            }

            #endregion

            #region Serialization

            #region XH VISUAL DESIGNER SUPPORT
            /// <summary>
            /// Copies through the setters, so copying Enabled = false or MultipleEnabled = false
            /// clears this grid's selection as a side effect; a null source is ignored.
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

            /// <summary>
            /// The selection color is saved only when it differs from
            /// Preferences.Grid.SelectionColor.
            /// </summary>
            private bool ShouldSerializeColor()
            {
                return !Equals(Preferences.Grid.SelectionColor, Color);
            }
            #endregion

            #endregion
        }

        #endregion
    }
}
