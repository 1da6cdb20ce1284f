/*
 * Keyboard and mouse-wheel navigation for the grid. Each public method reads the focused visible
 * index from the rows' private context and picks a target row or column from the focus mode and
 * the option flags. It then moves there through Focus, which sets that index and scrolls the row
 * into view. The hierarchy helpers find siblings and last children with visible-index arithmetic,
 * which relies on a row's visible descendants following it directly. No state is kept here beyond
 * the options; the focus lives in the grid's rows.
 */
using System;
using Cysavan.Wpf.Internal;

namespace Cysavan.Wpf.Controls
{
    public partial class GridControl
    {
        internal sealed partial class Impl
        {
            /// <summary>
            /// Moves the focus with the keyboard. In row focus mode the left and right keys
            /// collapse, expand and walk the hierarchy; in cell focus mode they move between
            /// columns and wrap to the neighbouring rows.
            /// </summary>
            internal sealed class Navigator
            {
                /// <summary>
                /// Owning grid; every row, header and focus lookup goes through it.
                /// </summary>
                private readonly GridControl _grid;

                public Navigator(GridControl grid)
                {
                    _grid = grid;
                }

                /// <summary>
                /// Row makes Left, Right and Enter act on the hierarchy; Cell makes Left and Right
                /// move between columns.
                /// </summary>
                public FocusMode FocusMode { get; set; }

                /// <summary>
                /// Lets Right expand a collapsed row before moving on.
                /// </summary>
                public bool ExpandOnKeyRight { get; set; }

                /// <summary>
                /// Lets Left collapse an expanded row; in cell mode it also collapses the parent
                /// when Left wraps back onto it.
                /// </summary>
                public bool CollapseOnKeyLeft { get; set; }

                /// <summary>
                /// Makes Up and Down skip to the previous or next row with the same parent,
                /// stepping over expanded descendants.
                /// </summary>
                public bool KeepLevelOnKeyUpDown { get; set; }

                /// <summary>
                /// In row mode, Left from a child goes to its first visible sibling, or to the
                /// parent when it is already the first.
                /// </summary>
                public bool JumpToFirstChildOnKeyLeft { get; set; }

                /// <summary>
                /// In row mode, Right from a child with no shown children jumps to the last visible
                /// sibling.
                /// </summary>
                public bool JumpToLastChildOnKeyRight { get; set; }

                public MouseWheelBehavior MouseWheelBehavior { get; set; }

                public bool RemoveSelectionOnDelete { get; set; }

                /// <summary>
                /// Read on each use rather than cached, so it follows whatever context the rows
                /// hold now.
                /// </summary>
                private PrivateContext Context
                {
                    get { return _grid.Rows.PrivateContext; }
                }

                public void Up()
                {
                    var focused = Context.FocusedRow;
                    // A negative or out-of-range index means no usable focus, and navigation
                    // starts from the rows on screen instead.
                    if (focused >= 0 && focused < _grid.Rows.Count)
                    {
                        if (KeepLevelOnKeyUpDown)
                        {
                            var prev = PrevSibling(_grid.Rows[focused]);
                            // With no previous sibling the focus stays where it is.
                            if (prev != null)
                            {
                                Focus(prev.VisibleIndex);
                            }
                        }
                        else if (focused > 0)
                        {
                            Focus(focused - 1);
                        }
                    }
                    else if (_grid.Rows.TopVisibleRow != null)
                    {
                        // Set directly without EnsureVisible, since this row is already on screen.
                        Context.FocusedRow = _grid.Rows.TopVisibleRow.VisibleIndex;
                    }
                }

                /// <summary>
                /// Reaching the add-new row starts a new row.
                /// </summary>
                public void Down()
                {
                    var focused = Context.FocusedRow;
                    if (focused >= 0 && focused < _grid.Rows.Count)
                    {
                        if (KeepLevelOnKeyUpDown)
                        {
                            var next = NextSibling(_grid.Rows[focused]);
                            if (next != null)
                            {
                                Focus(next.VisibleIndex);
                            }
                        }
                        else if (focused + 1 < _grid.Rows.Count)
                        {
                            Focus(focused + 1);
                        }
                    }
                    else if (_grid.Rows.BottomFullyVisibleRow != null)
                    {
                        // The bottom row must be fully visible, so the newly focused row is not
                        // clipped.
                        Context.FocusedRow = _grid.Rows.BottomFullyVisibleRow.VisibleIndex;
                    }

                    // Runs whether or not the focus moved, so Down on the add-new row also calls
                    // BeginAddRow.
                    var row = _grid.FocusedRow;
                    var indicator = row != null ? row.DataAccessor as BindingListAddHandler.DataIndicatorAccessor : null;
                    if (indicator != null)
                    {
                        indicator.BeginAddRow();
                    }
                }

                /// <summary>
                /// The focus goes to the top row shown; from there a page up.
                /// </summary>
                public void PageUp()
                {
                    var focused = Context.FocusedRow;
                    var top = _grid.Rows.TopVisibleRow;
                    var bottom = _grid.Rows.BottomVisibleRow;
                    if (focused >= 0 && top != null && bottom != null)
                    {
                        // A focused row outside the shown range is only scrolled into view; the
                        // focus does not change.
                        if (focused > bottom.VisibleIndex || focused < top.VisibleIndex)
                        {
                            _grid.Rows[focused].EnsureVisible();
                        }
                        else if (focused > top.VisibleIndex)
                        {
                            // First press: the focus jumps to the top shown row.
                            Context.FocusedRow = top.VisibleIndex;
                        }
                        else if (focused > 0)
                        {
                            Focus(_grid.Internal.ScrollControl.ComputePrevPageIndex(focused - 1));
                        }
                    }
                    else if (top != null)
                    {
                        Focus(top.VisibleIndex);
                    }
                }

                /// <summary>
                /// The focus goes to the bottom row shown in full; from there a page down.
                /// </summary>
                public void PageDown()
                {
                    var focused = Context.FocusedRow;
                    var top = _grid.Rows.TopVisibleRow;
                    // Uses the bottom fully visible row, so a partly shown last row is never the
                    // page-down target.
                    var bottom = _grid.Rows.BottomFullyVisibleRow;
                    if (focused >= 0 && top != null && bottom != null)
                    {
                        // Only a row above the view is scrolled to; a focused row below the bottom
                        // falls through to the next-page step.
                        if (focused < top.VisibleIndex)
                        {
                            _grid.Rows[focused].EnsureVisible();
                        }
                        else if (focused < bottom.VisibleIndex)
                        {
                            Context.FocusedRow = bottom.VisibleIndex;
                        }
                        else if (focused + 1 < _grid.Rows.Count)
                        {
                            Focus(_grid.Internal.ScrollControl.ComputeNextPageIndex(focused + 1));
                        }
                    }
                    else if (bottom != null)
                    {
                        Focus(bottom.VisibleIndex);
                    }
                }

                public void Home()
                {
                    // The count check keeps Home and End from calling Focus on an empty grid.
                    if (_grid.Rows.Count > 0)
                    {
                        Focus(0);
                    }
                }

                public void End()
                {
                    if (_grid.Rows.Count > 0)
                    {
                        Focus(_grid.Rows.Count - 1);
                    }
                }

                /// <summary>
                /// Scroll leaves the wheel to the scroll viewer and None swallows it. The focus
                /// behaviours move the focus by the wheel's lines, from the focused row or else
                /// from the top or bottom row shown, and MoveFocusAndSelection selects the row as
                /// the Up and Down keys do. Returns whether the wheel is used up here.
                /// </summary>
                public bool Wheel(int delta)
                {
                    // Integer division drops partial notches: with 3 wheel lines, delta 120 gives
                    // 3, delta 60 gives 0 and moves nothing, and delta -240 gives -6.
                    var lines = delta / 120 * System.Windows.SystemParameters.WheelScrollLines;
                    // With no focus, a wheel-up starts from the top shown row and a wheel-down
                    // from the bottom fully shown row.
                    var row = _grid.FocusedRow ?? (lines > 0 ? _grid.Rows.TopVisibleRow : _grid.Rows.BottomFullyVisibleRow);
                    if ((MouseWheelBehavior == MouseWheelBehavior.MoveFocus || MouseWheelBehavior == MouseWheelBehavior.MoveFocusAndSelection) && lines != 0 && row != null)
                    {
                        // The old focus is taken before moving, so UpdateSelection gets both ends
                        // of the move.
                        var last = _grid.FocusedRow;
                        // A positive delta moves toward index 0; the clamp keeps the target in
                        // range, e.g. row 2 with 3 lines goes to 0.
                        Focus(Math.Max(0, Math.Min(row.VisibleIndex - lines, _grid.Rows.Count - 1)));
                        if (MouseWheelBehavior == MouseWheelBehavior.MoveFocusAndSelection)
                        {
                            _grid.Internal.UpdateSelection(last, _grid.FocusedRow, false);
                        }
                    }
                    // None and both focus behaviours report the wheel as handled even when nothing
                    // moved.
                    return MouseWheelBehavior != MouseWheelBehavior.Scroll;
                }

                /// <summary>
                /// In row focus mode the focused row is expanded or collapsed, when it has rows to
                /// show.
                /// </summary>
                public void Enter()
                {
                    var row = _grid.FocusedRow;
                    if (FocusMode == FocusMode.Row && row != null)
                    {
                        if (row.Expanded)
                        {
                            // An expanded row whose children are all hidden is left as it is.
                            if (row._node.VisibleChildren > 0)
                            {
                                row.Expanded = false;
                            }
                        }
                        else if (HasNonFilteredChildren(row._node))
                        {
                            row.Expanded = true;
                        }
                    }
                }

                public void Right()
                {
                    var row = FocusedOrTopRow();
                    if (row == null)
                    {
                        return;
                    }

                    if (FocusMode == FocusMode.Cell)
                    {
                        var header = row.Header;
                        if (header == null)
                        {
                            return;
                        }

                        var focusedColumn = header.FocusedColumn;
                        // On the last column, Right either expands the row or wraps to the first
                        // column of the next row.
                        if (focusedColumn != null && focusedColumn.VisibleIndex == header.VisibleColumns.Count - 1)
                        {
                            if (ExpandOnKeyRight && !row.Expanded && HasNonFilteredChildren(row._node))
                            {
                                row.Expanded = true;
                            }
                            else if (row.VisibleIndex + 1 < _grid.Rows.Count)
                            {
                                Focus(row.VisibleIndex + 1);
                                // Uses the newly focused row, whose header may differ from the old
                                // one.
                                FocusColumn(_grid.FocusedRow, 0);
                            }
                        }
                        else
                        {
                            // Without a focused column the first column is taken; past the last
                            // index FocusColumn ignores the request.
                            FocusColumn(row, focusedColumn != null ? focusedColumn.VisibleIndex + 1 : 0);
                        }
                        return;
                    }

                    var next = true;
                    if (ExpandOnKeyRight && !row.Expanded)
                    {
                        row.Expanded = true;
                        // If expanding showed children, the key is used up and the focus stays; if
                        // it showed none, the move goes on.
                        next = row._node.VisibleChildren == 0;
                    }

                    if (next)
                    {
                        // The jump applies only to a child that is not already last and shows no
                        // children of its own; otherwise Right moves down one row.
                        if (row.Parent != null && JumpToLastChildOnKeyRight && !IsLastVisibleChild(row) && row._node.VisibleChildren == 0)
                        {
                            var last = LastVisibleChild(row._node.Parent);
                            if (last != null)
                            {
                                Focus(last.RowIndex);
                            }
                        }
                        else if (row.VisibleIndex + 1 < _grid.Rows.Count)
                        {
                            Focus(row.VisibleIndex + 1);
                        }
                    }
                }

                public void Left()
                {
                    var row = FocusedOrTopRow();
                    if (row == null)
                    {
                        return;
                    }

                    if (FocusMode == FocusMode.Cell)
                    {
                        var header = row.Header;
                        if (header == null)
                        {
                            return;
                        }

                        var focusedColumn = header.FocusedColumn;
                        // On the first column, Left wraps to the last column of the previous row.
                        if (focusedColumn != null && focusedColumn.VisibleIndex == 0)
                        {
                            if (row.VisibleIndex > 0)
                            {
                                Focus(row.VisibleIndex - 1);
                                // The parent is right above only when this row is its first
                                // visible child; that parent, now focused, is then collapsed.
                                if (CollapseOnKeyLeft && row.Parent != null && row.Parent.VisibleIndex == row.VisibleIndex - 1)
                                {
                                    row.Parent.Expanded = false;
                                }

                                // Reads the focus again, since Focus changed it and the row may
                                // have a different header.
                                var focusedRow = _grid.FocusedRow;
                                if (focusedRow != null && focusedRow.Header != null)
                                {
                                    FocusColumn(focusedRow, focusedRow.Header.VisibleColumns.Count - 1);
                                }
                            }
                        }
                        else
                        {
                            // Max keeps the index at 0 or above; with no focused column the first
                            // column is taken.
                            FocusColumn(row, focusedColumn != null ? Math.Max(0, focusedColumn.VisibleIndex - 1) : 0);
                        }
                        return;
                    }

                    // Collapsing takes precedence over moving when the row shows children.
                    if (row._node.VisibleChildren > 0 && CollapseOnKeyLeft)
                    {
                        row.Expanded = false;
                    }
                    else if (JumpToFirstChildOnKeyLeft && row.Parent != null)
                    {
                        // The first sibling sits right after the parent. Example: parent at 4, row
                        // at 7, so the focus goes to 5.
                        var target = row._node.IsFirstVisibleChild ? row.Parent : _grid.Rows[row.Parent.VisibleIndex + 1];
                        Focus(target.VisibleIndex);
                    }
                    else if (row.VisibleIndex > 0)
                    {
                        // Otherwise Left moves to the previous row, as Up does.
                        Focus(row.VisibleIndex - 1);
                    }
                }

                /// <summary>
                /// With no focused row, the top visible row is focused and navigation starts
                /// there; null without rows.
                /// </summary>
                private Row FocusedOrTopRow()
                {
                    // When this sets the focus, the caller still goes on to move from that row, so
                    // one key press can both focus the top row and step away from it.
                    var row = _grid.FocusedRow;
                    if (row == null)
                    {
                        row = _grid.Rows.TopVisibleRow;
                        if (row != null)
                        {
                            row.Focused = true;
                        }
                    }
                    return row;
                }

                private void Focus(int index)
                {
                    // Does no bounds check; each caller keeps index within 0 and Count - 1.
                    Context.FocusedRow = index;
                    _grid.Rows[index].EnsureVisible();
                }

                private static void FocusColumn(Row row, int visibleIndex)
                {
                    var columns = row != null && row.Header != null ? row.Header.VisibleColumns : null;
                    // A missing header or an out-of-range index is ignored, so column moves stop
                    // at the edges.
                    if (columns != null && visibleIndex >= 0 && visibleIndex < columns.Count)
                    {
                        columns[visibleIndex].Focused = true;
                        columns[visibleIndex].EnsureVisible();
                    }
                }

                /// <summary>
                /// The visible row before this one with the same parent.
                /// </summary>
                private Row PrevSibling(Row row)
                {
                    // Walks from the row just above up through its ancestors. Example: sibling A
                    // at 3 with a child at 4, row at 5: 4 has another parent, so A is returned.
                    // For a first child the walk climbs past the parent and finds nothing.
                    for (var scan = _grid.Rows[row.VisibleIndex - 1]; scan != null; scan = scan.Parent)
                    {
                        if (scan._node.Parent == row._node.Parent)
                        {
                            return scan;
                        }
                    }
                    return null;
                }

                /// <summary>
                /// The visible row after this one's rows with the same parent.
                /// </summary>
                private Row NextSibling(Row row)
                {
                    // Skips the row's visible descendants. Example: a row at 3 with 2 visible
                    // descendants checks index 6; a row with another parent means this was the
                    // last sibling.
                    var next = _grid.Rows[row.VisibleIndex + row._node.TotalVisibleChildren + 1];
                    return next != null && next._node.Parent == row._node.Parent ? next : null;
                }

                private static bool IsLastVisibleChild(Row row)
                {
                    var parent = row._node.Parent;
                    // The parent's shown rows end at its RowIndex plus its visible-descendant
                    // count, and the last child's own descendants fill the end of that range.
                    // Example: parent at 10 with 5 shown below, child with 1 shown below, last
                    // only if at 14.
                    return row.VisibleIndex == parent.RowIndex + parent.TotalVisibleChildren - row._node.TotalVisibleChildren;
                }

                private static Node LastVisibleChild(Node parent)
                {
                    // Scans backwards and returns null when every child is hidden.
                    for (var i = parent.ChildrenCount - 1; i >= 0; i--)
                    {
                        if (parent.NodeContainer[i].Visible)
                        {
                            return parent.NodeContainer[i];
                        }
                    }
                    return null;
                }

                /// <summary>
                /// Whether expanding the node would show rows.
                /// </summary>
                private static bool HasNonFilteredChildren(Node node)
                {
                    // Already showing rows counts as yes.
                    if (node.VisibleChildren > 0)
                    {
                        return true;
                    }

                    // A collapsed node is checked for any unfiltered child; an expanded node
                    // showing nothing returns false.
                    if (!node.Expanded && node.NodeContainer != null)
                    {
                        foreach (Node child in node.NodeContainer)
                        {
                            if (!child.Filtered)
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                }
            }
        }
    }
}
