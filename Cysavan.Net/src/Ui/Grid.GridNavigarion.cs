/*
 * Moves keyboard focus through the grid's visible rows and, in cell focus mode, across visible
 * columns, for the up, down, page, home, end, left, right and enter commands. Each command reads
 * the focused visible index from the row collection's private context or from Grid.FocusedRow,
 * picks a target, focuses it and usually calls EnsureVisible so the view scrolls to it. Left and
 * Right go through LeftNoRtl and RightNoRtl, and the two are swapped when the grid is
 * right-to-left. The five behaviour switches are bits in the implementation's Navigation flags and
 * MouseWheelBehaviour also lives on the implementation; only RemoveSelectionOnDelete is stored in
 * this object.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml.Serialization;
using Cysavan.Net.Design;
using Cysavan.Net.Internal;
using System.Xml.Schema;
using Cysavan.Net.Internal.Licensing;

namespace Cysavan.Net.Ui
{
	public partial class Grid
	{
		/// <summary>
		/// Exposed as an expandable property object whose members read and write the owning grid's
		/// state directly, so several references to it all see the same settings.
		/// </summary>
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[Description("Specifies appearance of the grid. This appearance can be redefined for headers, columns, rows or in cells")]
		public sealed class GridNavigarion
		{
            private readonly Ui.Grid _grid;
		    private bool _removeSelectionOnDelete;

            /// <summary>
            /// Internal, so instances come only from the grid; every command dereferences the grid
            /// reference, so it must not be null.
            /// </summary>
            internal GridNavigarion(Ui.Grid grid)
			{
                _grid = grid;
			}

		    /// <summary>
		    /// Moves focus one row up. With KeepLevelOnKeyUpDown the target is the focused row's
		    /// PrevVisible row, focused through its Focused property; otherwise the target is the
		    /// visible index minus one, set on the private context. When no valid row is focused,
		    /// for example an index of -1, focus goes to the top visible row.
		    /// </summary>
		    public void Up()
		    {
                var focusedRowVisibleIndex = _grid.Rows.PrivateContext.FocusedRow;
                if (focusedRowVisibleIndex >= 0 && focusedRowVisibleIndex < _grid.Rows.Count)
                {
                    if (KeepLevelOnKeyUpDown)
                    {
                        // At the first row PrevVisible is null, and the focus then stays where it
                        // is.
                        var prevRow = _grid.Rows[focusedRowVisibleIndex].PrevVisible;
                        if (prevRow != null)
                        {
                            prevRow.Focused = true;
                            prevRow.EnsureVisible();
                        }
                    }
                    else
                    {
                        // From index 0 this gives -1, so the check below leaves focus on the first
                        // row.
                        focusedRowVisibleIndex--;
                        if (focusedRowVisibleIndex >= 0)
                        {
                            _grid.Rows.PrivateContext.FocusedRow = focusedRowVisibleIndex;
                            _grid.Rows[focusedRowVisibleIndex].EnsureVisible();
                        }
                    }
                }
                else
                {
                    var topVisibleRow = _grid.Rows.TopVisibleRow;
                    if (topVisibleRow != null)
                    {
                        _grid.Rows.PrivateContext.FocusedRow = topVisibleRow.VisibleIndex;
                    }
                }    
		    }

            /// <summary>
            /// Moves focus one row down, mirroring Up: NextVisible with KeepLevelOnKeyUpDown,
            /// otherwise the visible index plus one, which stops at Count - 1. Without a valid
            /// focused row it focuses the bottom fully visible row rather than the top one.
            /// </summary>
            public void Down()
            {
                var focusedRowVisibleIndex = _grid.Rows.PrivateContext.FocusedRow;
                if (focusedRowVisibleIndex >= 0 && focusedRowVisibleIndex < _grid.Rows.Count)
                {
                    if (KeepLevelOnKeyUpDown)
                    {
                        var nextRow = _grid.Rows[focusedRowVisibleIndex].NextVisible;
                        if (nextRow != null)
                        {
                            nextRow.Focused = true;
                            nextRow.EnsureVisible();
                        }
                    }
                    else
                    {
                        focusedRowVisibleIndex++;
                        if (focusedRowVisibleIndex < _grid.Rows.Count)
                        {
                            _grid.Rows.PrivateContext.FocusedRow = focusedRowVisibleIndex;
                            _grid.Rows[focusedRowVisibleIndex].EnsureVisible();
                        }
                    }
                }
                else
                {
                    var bottomVisibleRow = _grid.Rows.BottomFullyVisibleRow;
                    if (bottomVisibleRow != null)
                    {
                        _grid.Rows.PrivateContext.FocusedRow = bottomVisibleRow.VisibleIndex;
                    }
                }
                // Landing on the add-data row starts a new row through the binding-list add
                // handler's BeginAddRow. This happens only when no add is in progress
                // (CurrentAddHandler is null), so pressing Down again on that row does not begin a
                // second add. A data accessor of any other type is left alone.
                if (_grid.FocusedRow != null && _grid.FocusedRow.node.IsAddDataRow && _grid._impl.CurrentAddHandler == null) {
                    var addHandler = _grid.FocusedRow.DataAccessor as Impl.BindingListAddHandler.DataIndicatorAccessor;
                    if (addHandler != null) {
                        addHandler.BeginAddRow();
                    }
                }
            }

            /// <summary>
            /// Compares the focused index f with the top index t and the bottom index b of the
            /// page, where b comes from BottomVisibleRow. For t = 10 and b = 19: f = 25 only
            /// scrolls row 25 into view; f = 15 focuses row 10 and scrolls so row 10 is at the top;
            /// f = 5 only scrolls row 5 into view; f = 10 asks the layout for
            /// ComputeFirstPageIndex(9) and focuses that row when the result is not negative. With
            /// no focused row, focus jumps to the top visible row.
            /// </summary>
            public void PageUp()
            {
                var focusedRowVisibleIndex = _grid.Rows.PrivateContext.FocusedRow;
                var topVisibleRow = _grid.Rows.TopVisibleRow;
                var bottomVisibleRow = _grid.Rows.BottomVisibleRow;
                if (focusedRowVisibleIndex >= 0 && topVisibleRow != null && bottomVisibleRow != null)
                {
                    var topVisibleRowIndex = topVisibleRow.VisibleIndex;
                    var bottomVisibleRowIndex = bottomVisibleRow.VisibleIndex;
                    // The bottomVisibleRowIndex >= 0 test keeps a negative bottom index from
                    // counting as focus below the page.
                    if (bottomVisibleRowIndex >= 0 && focusedRowVisibleIndex > bottomVisibleRowIndex)
                    {
                        _grid.Rows[focusedRowVisibleIndex].EnsureVisible();
                    }
                    else
                    {
                        if (focusedRowVisibleIndex > topVisibleRowIndex)
                        {
                            if (focusedRowVisibleIndex <= bottomVisibleRowIndex)
                            {
                                _grid.Rows.PrivateContext.FocusedRow = topVisibleRowIndex;
                            }
                            _grid.ScrollManager.VerticalPosition = topVisibleRowIndex;
                        }
                        else if (focusedRowVisibleIndex < topVisibleRowIndex)
                        {
                            _grid.Rows[focusedRowVisibleIndex].EnsureVisible();
                        }
                        else
                        {
                            // Already on the top row, but with no layout or at index 0 there is no
                            // earlier page, so the row is only scrolled into view.
                            if (_grid.Rows.PrivateContext.Layout != null && focusedRowVisibleIndex > 0)
                            {
                                var newFocusedRowVisibleIndex = _grid.Rows.PrivateContext.Layout.ComputeFirstPageIndex(focusedRowVisibleIndex - 1);
                                if (newFocusedRowVisibleIndex >= 0)
                                {
                                    _grid.Rows.PrivateContext.FocusedRow = newFocusedRowVisibleIndex;
                                    _grid.Rows[newFocusedRowVisibleIndex].EnsureVisible();
                                }
                            }
                            else
                            {
                                _grid.Rows[focusedRowVisibleIndex].EnsureVisible();
                            }
                        }
                    }
                }
                else if (topVisibleRow != null)
                {
                    _grid.Rows.PrivateContext.FocusedRow = topVisibleRow.VisibleIndex;
                    topVisibleRow.EnsureVisible();
                }
            }

            /// <summary>
            /// Page-down uses BottomFullyVisibleRow, so a partly clipped last row does not count as
            /// part of the page. For t = 10 and b = 19: f = 5 makes row 5 the top row without
            /// refocusing; f = 15 focuses row 19; f = 19 or later asks the layout for
            /// ComputeLastPageIndex(20) and focuses that row. With no focused row, focus goes to
            /// the bottom fully visible row.
            /// </summary>
            public void PageDown()
            {
                var focusedRowVisibleIndex = _grid.Rows.PrivateContext.FocusedRow;
                var topVisibleRow = _grid.Rows.TopVisibleRow;
                var bottomVisibleRow = _grid.Rows.BottomFullyVisibleRow;
                if (focusedRowVisibleIndex >= 0 && topVisibleRow != null && bottomVisibleRow != null)
                {
                    var topVisibleRowIndex = topVisibleRow.VisibleIndex;
                    var bottomVisibleRowIndex = bottomVisibleRow.VisibleIndex;
                    if (focusedRowVisibleIndex < topVisibleRowIndex)
                    {
                        _grid.ScrollManager.VerticalPosition = focusedRowVisibleIndex;
                    }
                    else if (focusedRowVisibleIndex < bottomVisibleRowIndex)
                    {
                        _grid.Rows.PrivateContext.FocusedRow = bottomVisibleRowIndex;
                    }
                    else if (focusedRowVisibleIndex >= bottomVisibleRowIndex)
                    {
                        // A result at or past Count is ignored, so on the last page focus stays
                        // where it is.
                        var newFocusedRowVisibleIndex = _grid.Rows.PrivateContext.Layout.ComputeLastPageIndex(bottomVisibleRowIndex + 1);
                        if (newFocusedRowVisibleIndex < _grid.Rows.Count)
                        {
                            _grid.Rows.PrivateContext.FocusedRow = newFocusedRowVisibleIndex;
                            _grid.Rows[newFocusedRowVisibleIndex].EnsureVisible();
                        }
                    }
                    else
                    {
                        _grid.Rows[focusedRowVisibleIndex].EnsureVisible();
                    }
                }
                else if (bottomVisibleRow != null)
                {
                    _grid.Rows.PrivateContext.FocusedRow = bottomVisibleRow.VisibleIndex;
                    bottomVisibleRow.EnsureVisible();
                }
            }

            /// <summary>
            /// Focuses visible index 0 and scrolls to it. An empty grid is left untouched.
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
            /// Focuses the last visible index, Count - 1, so for 50 rows that is row 49. An empty
            /// grid is left untouched.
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
            /// In right-to-left layout the Right key points toward the logical start, so the
            /// left-to-right handlers are swapped. Left below does the mirror image.
            /// </summary>
            public void Right()
            {
                if (!_grid._impl.IsRightToLeft)
                {
                    RightNoRtl();
                    return;
                }
                LeftNoRtl();
            }

            public void Left()
            {
                if (!_grid._impl.IsRightToLeft)
                {
                    LeftNoRtl();
                    return;
                }
                RightNoRtl();
            }

            /// <summary>
            /// Toggles expansion of the focused row, in row focus mode only. An expanded row
            /// collapses only when it has a visible child, and a collapsed row expands only when it
            /// has children that filtering has not removed, so Enter does nothing on a leaf.
            /// </summary>
            public void Enter()
            {
                if (Equals(FocusMode.Row, _grid.FocusSettings.Mode))
                {
                    var focusedRow = _grid.FocusedRow;
                    if (focusedRow != null)
                    {
                        if (focusedRow.Expanded)
                        {
                            if (focusedRow.FirstVisibleChild != null)
                            {
                                focusedRow.Expanded = false;
                            }
                        }
                        else if (focusedRow.HasNonFilteredChildren)
                        {
                            focusedRow.Expanded = true;
                        }
                    }
                }
            }

            /// <summary>
            /// Handles the Right key in left-to-right terms. In cell focus mode it steps to the
            /// next visible column; from the last column it either expands the row, when
            /// ExpandOnKeyRight applies, or wraps to the first visible column of the next visible
            /// row. In row focus mode the first press may expand the row and later presses move
            /// down, and JumpToLastChildOnKeyRight allows a jump to the last sibling.
            /// </summary>
            private void RightNoRtl()
            {
                if (Equals(FocusMode.Cell, _grid.FocusSettings.Mode))
                {
                    // With no focused row the top visible row is focused first, so the key press
                    // still has a starting point.
                    var focusedRow = _grid.FocusedRow;
                    if (focusedRow == null)
                    {
                        focusedRow = _grid.Rows.TopVisibleRow;
                        if (focusedRow != null)
                        {
                            focusedRow.Focused = true;
                        }
                    }
                    var focusedColumnHeader = focusedRow != null ? focusedRow.Header : null;
                    if (focusedRow != null && focusedColumnHeader != null)
                    {
                        // Last-column test: with 5 visible columns, the focused column's visible
                        // index must be 4.
                        if (focusedColumnHeader.FocusedColumn != null && focusedColumnHeader.VisibleColumns.Count - 1 == focusedColumnHeader.FocusedColumn.VisibleIndex)
                        {
                            if (ExpandOnKeyRight && !focusedRow.Expanded && focusedRow.HasNonFilteredChildren)
                            {
                                focusedRow.Expanded = true;
                            }
                            else if (focusedRow.VisibleIndex < _grid.Rows.Count - 1)
                            {
                                // The target is the row just below the focused one. The range
                                // check leaves focus unchanged when no such row exists.
                                var newFocusedRowVisibleIndex = _grid.FocusedRow != null ? _grid.FocusedRow.VisibleIndex + 1 : _grid.Rows.BottomVisibleRow.VisibleIndex;
                                if (newFocusedRowVisibleIndex >= 0 && newFocusedRowVisibleIndex < _grid.Rows.Count)
                                {
                                    _grid.Rows[newFocusedRowVisibleIndex].Focused = true;
                                    _grid.Rows[newFocusedRowVisibleIndex].EnsureVisible();
                                }
                                // FocusedRow is read again because the focus change above replaced
                                // it, and the new row's header decides which column comes first.
                                focusedRow = _grid.FocusedRow;
                                focusedColumnHeader = focusedRow != null ? focusedRow.Header : null;
                                if (focusedColumnHeader != null && focusedColumnHeader.VisibleColumns.Count > 0)
                                {
                                    focusedColumnHeader.VisibleColumns[0].Focused = true;
                                    focusedColumnHeader.VisibleColumns[0].EnsureVisible();
                                }
                            }
                        }
                        else
                        {
                            // Not on the last column, so the target is visible index + 1, or index
                            // 0 when the header has no focused column yet.
                            var tempFocusedColumn = focusedColumnHeader.FocusedColumn;
                            var tempFocusedColumnVisibleIndex = (tempFocusedColumn != null) ? tempFocusedColumn.VisibleIndex + 1 : 0;
                            var newFocusedColumn = focusedColumnHeader.VisibleColumns[tempFocusedColumnVisibleIndex];
                            if (newFocusedColumn != null)
                            {
                                newFocusedColumn.Focused = true;
                                newFocusedColumn.EnsureVisible();
                            }
                        }
                    }
                }
                else
                {
                    var focusedRow = _grid.FocusedRow;
                    if (focusedRow == null)
                    {
                        if (_grid.Rows.TopVisibleRow != null)
                        {
                            _grid.Rows.TopVisibleRow.Focused = true;
                        }
                    }
                    else
                    {
                        // f stays true unless the row was just expanded and now shows a visible
                        // child. In that case this press only expands and focus does not move. For
                        // example, a collapsed parent is expanded by the first press and left for
                        // the next visible row on the second.
                        var f = true;
                        if (ExpandOnKeyRight && !focusedRow.Expanded)
                        {
                            focusedRow.Expanded = true;
                            f = focusedRow.FirstVisibleChild == null;
                        }
                        if (f)
                        { 
                            // For a child row with JumpToLastChildOnKeyRight: the last visible
                            // sibling moves down past the group, a row with visible children moves
                            // to the next row, and any other row jumps to its parent's last
                            // visible child. A top-level row, or the switch turned off, just moves
                            // one row down.
                            if (focusedRow.Parent != null && JumpToLastChildOnKeyRight)
                            {
                                if (focusedRow.IsLastVisibleChild)
                                {
                                    var newFocusedRowVisibleIndex = _grid.FocusedRow != null ? _grid.FocusedRow.VisibleIndex + 1 : _grid.Rows.BottomVisibleRow.VisibleIndex;
                                    if (newFocusedRowVisibleIndex >= 0 && newFocusedRowVisibleIndex < _grid.Rows.Count)
                                    {
                                        _grid.Rows[newFocusedRowVisibleIndex].Focused = true;
                                        _grid.Rows[newFocusedRowVisibleIndex].EnsureVisible();
                                    }
                                }
                                else if (focusedRow.FirstVisibleChild != null)
                                {
                                    var newFocusedRowVisibleIndex = _grid.FocusedRow != null ? _grid.FocusedRow.VisibleIndex + 1 : _grid.Rows.BottomVisibleRow.VisibleIndex;
                                    if (newFocusedRowVisibleIndex >= 0 && newFocusedRowVisibleIndex < _grid.Rows.Count)
                                    {
                                        _grid.Rows[newFocusedRowVisibleIndex].Focused = true;
                                        _grid.Rows[newFocusedRowVisibleIndex].EnsureVisible();
                                    }
                                }
                                else
                                {
                                    var lastFirstVisibleChild = focusedRow.Parent.LastVisibleChild;
                                    if (lastFirstVisibleChild != null)
                                    {
                                        lastFirstVisibleChild.Focused = true;
                                        lastFirstVisibleChild.EnsureVisible();
                                    }
                                }
                            }
                            else if (_grid.Rows.Count > 0)
                            {
                                var newFocusedRowVisibleIndex = _grid.FocusedRow != null ? _grid.FocusedRow.VisibleIndex + 1 : _grid.Rows.BottomVisibleRow.VisibleIndex;
                                if (newFocusedRowVisibleIndex >= 0 && newFocusedRowVisibleIndex < _grid.Rows.Count)
                                {
                                    _grid.Rows[newFocusedRowVisibleIndex].Focused = true;
                                    _grid.Rows[newFocusedRowVisibleIndex].EnsureVisible();
                                }
                            }
                        }
                    }
                }
            }

		    /// <summary>
		    /// Handles the Left key in left-to-right terms, mirroring RightNoRtl. In cell focus
		    /// mode it steps to the previous visible column and, from the first column, wraps to
		    /// the last visible column of the previous row. In row focus mode it collapses a row
		    /// that has visible children or, with JumpToFirstChildOnKeyLeft, climbs toward the
		    /// parent.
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
                        {
                            focusedRow.Focused = true;
                        }
                    }
                    var focusedColumnHeader = focusedRow != null ? focusedRow.Header : null;
                    if (focusedRow != null && focusedColumnHeader != null)
                    {
                        // The wrap applies only when the row is not at visible index 0, so on the
                        // grid's first cell the key does nothing.
                        if (focusedColumnHeader.FocusedColumn != null && focusedColumnHeader.FocusedColumn.VisibleIndex == 0)
                        {
                            if (focusedRow.VisibleIndex > 0)
                            {
                                var newFocusedRowVisibleIndex = _grid.FocusedRow != null ? _grid.FocusedRow.VisibleIndex - 1 : _grid.Rows.TopVisibleRow.VisibleIndex;
                                if (newFocusedRowVisibleIndex >= 0 && newFocusedRowVisibleIndex < _grid.Rows.Count)
                                {
                                    _grid.Rows[newFocusedRowVisibleIndex].Focused = true;
                                    _grid.Rows[newFocusedRowVisibleIndex].EnsureVisible();
                                }
                                // focusedRow still refers to the row that was just left. If it is
                                // a child whose parent sits directly above it, CollapseOnKeyLeft
                                // also collapses that parent, which has just received focus.
                                if (CollapseOnKeyLeft && focusedRow.Level > 0 && focusedRow.Parent.VisibleIndex == focusedRow.VisibleIndex - 1)
                                {
                                    focusedRow.Parent.Expanded = false;
                                }
                                focusedRow = _grid.FocusedRow;
                                focusedColumnHeader = focusedRow != null ? focusedRow.Header : null;
                                if (focusedColumnHeader != null && focusedColumnHeader.VisibleColumns.Count > 0)
                                {
                                    focusedColumnHeader.VisibleColumns[focusedColumnHeader.VisibleColumns.Count - 1].Focused = true;
                                    focusedColumnHeader.VisibleColumns[focusedColumnHeader.VisibleColumns.Count - 1].EnsureVisible();
                                }
                            }
                        }
                        else
                        {
                            // With no focused column, the first visible column is the start and
                            // Math.Max turns its index 0 - 1 into 0, so focus lands on column 0;
                            // from column 3, focus goes to column 2. The range check yields null
                            // when the header has no visible columns.
                            var tempFocusedColumn = focusedColumnHeader.FocusedColumn ?? (focusedColumnHeader.VisibleColumns.Count > 0 ? focusedColumnHeader.VisibleColumns[0] : null);
                            var tempFocusedColumnVisibleIndex = (tempFocusedColumn != null) ? Math.Max(0, tempFocusedColumn.VisibleIndex - 1) : -1;
                            var newFocusedColumn = (tempFocusedColumnVisibleIndex >= 0 && tempFocusedColumnVisibleIndex < focusedColumnHeader.VisibleColumns.Count) ? focusedColumnHeader.VisibleColumns[tempFocusedColumnVisibleIndex] : null;
                            if (newFocusedColumn != null)
                            {
                                newFocusedColumn.Focused = true;
                                newFocusedColumn.EnsureVisible();
                            }
                        }
                    }
                }
                else
                {
                    var focusedRow = _grid.FocusedRow;
                    if (focusedRow == null)
                    {
                        if (_grid.Rows.TopVisibleRow != null)
                        {
                            _grid.Rows.TopVisibleRow.Focused = true;
                        }
                    }
                    else 
                    {
                        // Collapsing a row with visible children takes priority over the jump
                        // rules below.
                        if (focusedRow.node.VisibleChildren > 0 && CollapseOnKeyLeft)
                        {
                            focusedRow.Expanded = false;
                        }
                        else if (JumpToFirstChildOnKeyLeft)
                        {
                            // A first visible child jumps to its parent and any other child jumps
                            // to its first visible sibling, so two presses climb from a middle
                            // child to the parent.
                            if (focusedRow.Parent != null)
                            {
                                Row newFocusedRow;
                                if (focusedRow.IsFirstVisibleChild)
                                {
                                    newFocusedRow = focusedRow.Parent;
                                }
                                else
                                {
                                    newFocusedRow = focusedRow.Parent.FirstVisibleChild;
                                }
                                newFocusedRow.Focused = true;
                                newFocusedRow.EnsureVisible();
                            }
                            else
                            {
                                // A top-level row has no parent to jump to, so it falls back to
                                // moving one visible row up.
                                var newFocusedRowVisibleIndex = _grid.FocusedRow != null ? _grid.FocusedRow.VisibleIndex - 1 : _grid.Rows.TopVisibleRow.VisibleIndex;
                                if (newFocusedRowVisibleIndex >= 0 && newFocusedRowVisibleIndex < _grid.Rows.Count)
                                {
                                    _grid.Rows[newFocusedRowVisibleIndex].Focused = true;
                                    _grid.Rows[newFocusedRowVisibleIndex].EnsureVisible();
                                }
                            }
                        }
                        else if (_grid.Rows.Count > 0)
                        {
                            var newFocusedRowVisibleIndex = _grid.FocusedRow != null ? _grid.FocusedRow.VisibleIndex - 1 : _grid.Rows.TopVisibleRow.VisibleIndex;
                            if (newFocusedRowVisibleIndex >= 0 && newFocusedRowVisibleIndex < _grid.Rows.Count)
                            {
                                _grid.Rows[newFocusedRowVisibleIndex].Focused = true;
                                _grid.Rows[newFocusedRowVisibleIndex].EnsureVisible();
                            }
                        }
                    }
                }
            }

		    /// <summary>
		    /// Reads and writes the ExpandOnKeyRight bit of the Navigation flags;
		    /// RefreshProperties.All makes the property browser re-read every property after a
		    /// change. Clearing uses Navigation &amp; (Navigation ^ flag). With Navigation 0b0101
		    /// and the flag 0b0100, the XOR gives 0b0001 and the AND gives 0b0001, so only that bit
		    /// goes. When the bit is already clear, the XOR sets it and the AND drops it again, so
		    /// nothing changes.
		    /// </summary>
		    [RefreshProperties(RefreshProperties.All)]
		    [Description("Specifies whether the row is expanded when the end user presses the right arrow key.")]
            public bool ExpandOnKeyRight
            {
                get { return (_grid._impl.Navigation & Impl.NavigationMode.ExpandOnKeyRight) != 0; }
                set
                {
                    if (value) _grid._impl.Navigation |= Impl.NavigationMode.ExpandOnKeyRight;
                    else _grid._impl.Navigation &= (_grid._impl.Navigation ^ Impl.NavigationMode.ExpandOnKeyRight);
                }
            }

            /// <summary>
            /// Uses the same set and clear pattern as ExpandOnKeyRight, for the CollapseOnKeyLeft
            /// bit.
            /// </summary>
            [RefreshProperties(RefreshProperties.All)]
            [Description("Specifies whether the row is collapsed when the end user presses the left arrow key.")]
            public bool CollapseOnKeyLeft
            {
                get { return (_grid._impl.Navigation & Impl.NavigationMode.CollapseOnKeyLeft) != 0; }
                set
                {
                    if (value) _grid._impl.Navigation |= Impl.NavigationMode.CollapseOnKeyLeft;
                    else _grid._impl.Navigation &= (_grid._impl.Navigation ^ Impl.NavigationMode.CollapseOnKeyLeft);
                }
            }

            /// <summary>
            /// Uses the same flag pattern, for the KeepLevelOnKeyUpDown bit that Up and Down check.
            /// </summary>
            [RefreshProperties(RefreshProperties.All)]
            [Description("Specifies whether the hierarchical level should be kept when the end user presses the down/up arrow keys.")]
            public bool KeepLevelOnKeyUpDown
            {
                get { return (_grid._impl.Navigation & Impl.NavigationMode.KeepLevelOnKeyUpDown) != 0; }
                set
                {
                    if (value) _grid._impl.Navigation |= Impl.NavigationMode.KeepLevelOnKeyUpDown;
                    else _grid._impl.Navigation &= (_grid._impl.Navigation ^ Impl.NavigationMode.KeepLevelOnKeyUpDown);
                }
            }

            [RefreshProperties(RefreshProperties.All)]
            [Description("Specifies whether the focus can be set to the first visible child row when the end user presses the left arrow keys.")]
            public bool JumpToFirstChildOnKeyLeft
            {
                get { return (_grid._impl.Navigation & Impl.NavigationMode.JumpToFirstChildOnKeyLeft) != 0; }
                set
                {
                    if (value) _grid._impl.Navigation |= Impl.NavigationMode.JumpToFirstChildOnKeyLeft;
                    else _grid._impl.Navigation &= (_grid._impl.Navigation ^ Impl.NavigationMode.JumpToFirstChildOnKeyLeft);
                }
            }

            [RefreshProperties(RefreshProperties.All)]
            [Description("Specifies whether the last visible child row can be focused when the end user presses the right arrow keys.")]
            public bool JumpToLastChildOnKeyRight
            {
                get { return (_grid._impl.Navigation & Impl.NavigationMode.JumpToLastChildOnKeyRight) != 0; }
                set
                {
                    if (value) _grid._impl.Navigation |= Impl.NavigationMode.JumpToLastChildOnKeyRight;
                    else _grid._impl.Navigation &= (_grid._impl.Navigation ^ Impl.NavigationMode.JumpToLastChildOnKeyRight);
                }
            }

            /// <summary>
            /// Designer serialization hooks: each switch is written only when it differs from the
            /// value compared here. That value is true for every switch except
            /// KeepLevelOnKeyUpDown, which is compared with false.
            /// </summary>
            internal bool ShouldSerializeExpandOnKeyRight() { return !Equals(true, ExpandOnKeyRight); }
            internal bool ShouldSerializeCollapseOnKeyLeft() { return !Equals(true, CollapseOnKeyLeft); }
            internal bool ShouldSerializeKeepLevelOnKeyUpDown() { return !Equals(false, KeepLevelOnKeyUpDown); }
            internal bool ShouldSerializeJumpToFirstChildOnKeyLeft() { return !Equals(true, JumpToFirstChildOnKeyLeft); }
            internal bool ShouldSerializeJumpToLastChildOnKeyRight() { return !Equals(true, JumpToLastChildOnKeyRight); }

            /// <summary>
            /// Passes straight through to the implementation's MouseWheelBehaviour. It is
            /// serialized only when it is not Scroll.
            /// </summary>
            [RefreshProperties(RefreshProperties.All)]
            [Description("Specifies the mouse wheel behavior.")]
            public MouseWheelBehaviour MouseWheelBehaviour
            {
                get {
                    return this._grid._impl.MouseWheelBehaviour;
                }
                set
                {
                    this._grid._impl.MouseWheelBehaviour = value;
                }
            }

            internal bool ShouldSerializeMouseWheelBehaviour()
            {
                return !Equals(MouseWheelBehaviour.Scroll, this.MouseWheelBehaviour);
            }

            /// <summary>
            /// Unlike the other switches, this value is kept in this object's own field rather than
            /// in the Navigation flags. It is serialized only when true.
            /// </summary>
            [RefreshProperties(RefreshProperties.All)]
            [Description("Specifies whether the grid removes selected rows when the user presses DEL key.")]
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

            internal bool ShouldSerializeRemoveSelectionOnDelete()
            {
                return !Equals(false, RemoveSelectionOnDelete);
            }

            /// <summary>
            /// Returns empty text so the property grid shows no type name beside the expandable
            /// entry.
            /// </summary>
            public override string ToString() { return "";}
        }
	}
}
