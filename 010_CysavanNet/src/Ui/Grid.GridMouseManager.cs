/*
 * Turns the grid's raw mouse down, move and up events into grid actions: cell editing, row and
 * column resizing, column sorting and dragging, filter editing, row selection, drag-and-drop,
 * lasso selection and tooltips. DoMouseDown hit-tests the press and either acts at once or records
 * a start point and a `_state` value. DoMouseMove and DoMouseUp read that state to promote a press
 * into a drag, resize or lasso, or to finish it. `_dragRowStartPoint`, `_dragStartSelected` and
 * `_dragPreventSelectionChanging` carry a row press from the down handler to the move handler. Two
 * WinForms timers keep the lasso rectangle and auto-scrolling going while the pointer is held
 * still or outside the grid.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

using Cysavan.Net.Internal;
using Cysavan.Net.Internal.EditInPlace;
using Cysavan.Net.Editors;

namespace Cysavan.Net.Ui
{
    public partial class Grid
    {
        #region internal
        internal partial class GridMouseManager
        {
            #region methods
            #region public
            /// <summary>
            /// Runs on every button press. It first clears all per-press state, then dispatches on
            /// the button and on the hit-test result at the pointer. Some branches act at once
            /// (filter removal, expand/collapse, start of editing, header menu). Others only set
            /// `_state` and start points that DoMouseMove and DoMouseUp finish later.
            /// </summary>
            public void DoMouseDown(MouseEventArgs e)
            {
                // Refreshes the hot column and row at the press position before any branch below
                // reads the hit-test results.
                UpdateHotColumn(e.Location);
                UpdateHotRow(e.Location);

                // Clears any leftover resize snapshot. `_initialWidths` must start empty because
                // the column-resize branches below add one entry per visible column.
                resizingColumn = null;
                _resizingColumnInitialWidth = 0;
                _initialWidths.Clear();

                // Resets the drag flags. Only the row, cell and empty-right branches set
                // `_dragStartSelected` again, so a press elsewhere can never start a row
                // drag-and-drop.
                _dragPreventSelectionChanging = false;
                _dragStartSelected = false;

                // CancelLassoSelection also clears `_dragRowStartPoint` and `_lastLassoPoint` and
                // disposes both timers. Every press therefore begins with no drag origin until a
                // branch below records one.
                CancelColumnDragging();
                CancelLassoSelection();
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        {
                            // Focus is taken before any editing or selection so keyboard input
                            // follows the click.
                            this.grid.Focus();

                            // While the mouse is captured by an operation still in progress, a
                            // left press does nothing beyond the resets above.
                            if (!IsCaptured)
                            {
                                var hitTest = this.grid.HitTest(e.Location);
                                switch (hitTest)
                                {
                                    // A click on the header selector clears the header's filter
                                    // right away; no state is recorded.
                                    case HitTestInfo.HeaderSelector:
                                        {
                                            var header = this.grid.HitTests.HeaderTest(e.Location);
                                            if (header != null)
                                            {
                                                header._impl.FilterRemove();
                                            }
                                            break;
                                        }

                                    // Sorting and column dragging are both decided later.
                                    // DoMouseMove switches to ColumnDrag once the pointer moves 5
                                    // px from `startPoint`. DoMouseUp sorts only if the button is
                                    // released over the same column.
                                    case HitTestInfo.Column:
                                    case HitTestInfo.GroupedColumn:
                                        {
                                            startPoint = e.Location;
                                            _state = State.ColumnButtonDown;

                                            var column = this.grid.HitTests.ColumnTest(e.Location);
                                            if (column != null)
                                            {
                                                column.Invalidate();
                                            }
                                            break;
                                        }

                                    // The expansion button toggles the row on the press itself,
                                    // with no selection change.
                                    case HitTestInfo.ExpansionButton:
                                        {
                                            var row = this.grid.HitTests.RowTest(e.Location);
                                            if (row != null)
                                            {
                                                row.Expanded = !row.Expanded;
                                            }
                                            break;
                                        }



                                    // On a horizontal cell border, in-place editing wins over row
                                    // resizing, but only when no other cell is already being
                                    // edited.
                                    case HitTestInfo.CellHorizontalSeparator:
                                        {
                                            var cell = this.grid.HitTests.CellTest(e.Location);
                                            if ((cell != null) && this.grid.EditInPlace.Enabled && cell.Editable && (this.grid._impl._editingCell == null))
                                            {
                                                _state = State.CellEdit;

                                                // Cancel runs right after starting the edit so this
                                                // press leaves no pending state for mouse move or
                                                // up.
                                                cell.Edit(StartEditReason.LButtonClick, e.Location);
                                                this.Cancel();
                                            }
                                            else if (this.grid.RowSelector.Resizable && cell != null && this.CanResizeCell(cell))
                                            {
                                                // For a row resize the row and its height are
                                                // captured here. ResizeRow on move and up then works
                                                // from `resizingRow` and `resizingRowInitialHeight`.
                                                Cursor.Current = Cursors.HSplit;
                                                Begin(State.RowResize);
                                                resizingRow = cell._row;
                                                resizingRowInitialHeight = cell._row.Height;
                                            }

                                            break;
                                        }

                                    // A row-separator hit resizes the row returned by
                                    // RowSeparatorTest; no cell or edit checks apply here.
                                    case HitTestInfo.RowSeparator:
                                        {
                                            var rowSeparator = this.grid.HitTests.RowSeparatorTest(e.Location);
                                            if ((rowSeparator != null) && this.grid.RowSelector.Resizable)
                                            {
                                                Cursor.Current = Cursors.HSplit;
                                                Begin(State.RowResize);
                                                resizingRow = rowSeparator;
                                                resizingRowInitialHeight = rowSeparator.Height;
                                            }

                                            break;
                                        }

                                    // The add-new indicator row is skipped, so pressing its
                                    // selector neither selects it nor starts a drag.
                                    case HitTestInfo.RowSelector:
                                    case HitTestInfo.GroupRow:
                                        {
                                            var row = this.grid.HitTests.RowTest(e.Location);
                                            // Only rows whose accessor is not the add-new
                                            // indicator can be selected or dragged from here.
                                            if ((row != null) && !(row.DataAccessor is Impl.BindingListAddHandler.DataIndicatorAccessor))
                                            {
                                                // The drag origin must be set before
                                                // UpdateFocusAndSelection, which reads it to decide
                                                // whether the press landed on an already selected
                                                // row.
                                                _dragRowStartPoint = e.Location;

                                                // A cell with a null column selects the whole row
                                                // and clears the header's focused column.
                                                UpdateFocusAndSelection(new Cell(row, null), false);
                                                // Only a group-row press arms drag-and-drop here. A
                                                // row-selector press leaves `_dragStartSelected`
                                                // false, so moving from it can lead to a lasso
                                                // instead.
                                                if (hitTest.Equals(HitTestInfo.GroupRow))
                                                {
                                                    _dragStartSelected = true;
                                                }
                                            }

                                            break;
                                        }

                                    // On a vertical cell border the order of checks matters. With
                                    // a visible header the press is an ordinary cell click, since
                                    // the header has its own column separators. Otherwise editing
                                    // wins over resizing.
                                    case HitTestInfo.CellVerticalSeparator:
                                        {
                                            var cell = this.grid.HitTests.CellTest(e.Location);
                                            // Header visibility decides whether this border acts
                                            // as a cell click or as a column resize handle.
                                            if ((cell != null) && (cell.Column != null) && (cell.Column.Header != null) && (cell.Column.Header.Visible))
                                            {
                                                DoCellLButtonDown(e, cell);
                                            }
                                            else if ((cell != null) && this.grid.EditInPlace.Enabled && cell.Editable && (this.grid._impl._editingCell == null))
                                            {
                                                _state = State.CellEdit;
                                                cell.Edit(StartEditReason.LButtonClick, e.Location);
                                                this.Cancel();
                                            }
                                            else if ((cell != null) && this.CanResizeCell(cell) && cell.Column.Resizable && cell.Column.Header.CanResizeColumns && !cell.Column.Header.Visible)
                                            {
                                                // Column resize from a cell border is only possible
                                                // when the column header is hidden.
                                                Cursor.Current = Cursors.VSplit;
                                                Begin(State.ColumnResize);
                                                resizingColumn = cell.Column;
                                                _resizingColumnInitialWidth = cell.Column.Width;

                                                // Snapshots the width of every visible column in the
                                                // header, so ResizeColumn can work from the widths
                                                // at press time rather than the live ones.
                                                foreach (var col in cell.Column.Header.VisibleColumns)
                                                {
                                                    _initialWidths.Add(col, col.Width);
                                                }
                                            }

                                            break;
                                        }

                                    // The usual column resize, from the header separator, requires
                                    // both the header and the column to allow resizing.
                                    case HitTestInfo.ColumnSeparator:
                                        {
                                            var column = this.grid.HitTests.ColumnSeparatorTest(e.Location);
                                            if ((column != null) && (column.Header != null) && column.Header.CanResizeColumns && column.Resizable)
                                            {
                                                Cursor.Current = Cursors.VSplit;
                                                // Begin switches the state to ColumnResize before
                                                // the resizing column and its starting width are
                                                // stored.
                                                Begin(State.ColumnResize);
                                                resizingColumn = column;
                                                _resizingColumnInitialWidth = column.Width;

                                                foreach (var col in column.Header.VisibleColumns)
                                                {
                                                    _initialWidths.Add(col, col.Width);
                                                }
                                            }

                                            break;
                                        }

                                    // A plain cell press is handled by DoCellLButtonDown, the same
                                    // path used by cell borders under a visible header.
                                    case HitTestInfo.Cell:
                                        {
                                            var cell = this.grid.HitTests.CellTest(e.Location);
                                            DoCellLButtonDown(e, cell);

                                            break;
                                        }

                                    // Clicking a column's filter icon opens its filter editor.
                                    // With Shift held it clears that column's filter instead.
                                    case HitTestInfo.ColumnFilterIcon:
                                        {
                                            if (!IsCaptured)
                                            {
                                                var column = this.grid.HitTests.ColumnTest(e.Location);
                                                if (Helper.CanShowColumnFilter(column))
                                                {
                                                    _state = State.ColumnFilterEdit;

                                                    // GetKeyState sets bit 0x8000 while the key is held,
                                                    // so this reads the Shift state at the moment of the
                                                    // press.
                                                    var shiftPressed = ((SafeNativeMethods.GetKeyState(Constants.VirtualKeys.VK_SHIFT) & 0x8000) != 0);
                                                    if (!shiftPressed)
                                                    {
                                                        EditColumnFilter(column, e.Location);
                                                    }
                                                    else
                                                    {
                                                        // The filter is reset only when it implements
                                                        // IResetable. It is then removed, and the header
                                                        // rebuilds its combined filter.
                                                        var resetable = column.Filter as IResetable;
                                                        if (resetable != null)
                                                        {
                                                            resetable.Reset();
                                                        }
                                                        column.FilterRemove();
                                                        column.Header._impl.RebuildFilter();
                                                    }

                                                    // The filter editor has already run to completion in
                                                    // EditColumnFilter, so the press ends here.
                                                    Cancel();
                                                }
                                            }
                                            break;
                                        }

                                    // A press on the empty space right of a row acts like a cell
                                    // press. On the add-new indicator row it starts adding a row;
                                    // on any other row it selects that row and arms drag-and-drop.
                                    case HitTestInfo.RowEmptyRight:
                                        {
                                            var row = this.grid.HitTests.RowTest(e.Location);
                                            if ((row != null) && (row.DataAccessor is Impl.BindingListAddHandler.DataIndicatorAccessor))
                                            {
                                                var accessor = (Impl.BindingListAddHandler.DataIndicatorAccessor)row.DataAccessor;
                                                accessor.BeginAddRow();
                                            }
                                            else
                                            {
                                                _dragRowStartPoint = e.Location;

                                                UpdateFocusAndSelection(this.grid.HitTests.CellTest(e.Location), false);

                                                _dragStartSelected = true;
                                            }

                                            break;
                                        }

                                    // Pressing below the last row clears the selection. The drag
                                    // origin is still recorded, so a lasso can start from empty
                                    // space.
                                    case HitTestInfo.EmptyBottom:
                                        {
                                            this.grid.Selection.Clear();
                                            // When the grid does not track a current item, the
                                            // focused row also loses focus. Otherwise it keeps
                                            // focus as the current item.
                                            if ((this.grid.FocusedRow != null) && !this.grid._impl.SupportCurrent)
                                            {
                                                this.grid.FocusedRow.Focused = false;
                                            }

                                            _dragRowStartPoint = e.Location;

                                            break;
                                        }
                                }
                            }
                            break;
                        }

                    // A right press while an operation holds the capture cancels that operation
                    // and does nothing else.
                    case MouseButtons.Right:
                        {
                            if (IsCaptured)
                            {
                                Cancel();
                            }
                            else
                            {
                                var hitTest = this.grid.HitTest(e.Location);
                                switch (hitTest)
                                {
                                    // Right-clicking the header, a column or a column separator
                                    // opens the header context menu, but only for a configurable
                                    // header.
                                    case HitTestInfo.HeaderEmptyRight:
                                    case HitTestInfo.Column:
                                    case HitTestInfo.ColumnSeparator:
                                        {
                                            var header = this.grid.HitTests.HeaderTest(e.Location);
                                            if ((header != null) && header.Configurable)
                                            {
                                                var pt = e.Location;

                                                // The menu is placed at the bottom edge of the
                                                // header's visible bounds when those exist. For
                                                // example, a click at (120, 8) on a header whose
                                                // bounds end at Y = 24 shows the menu at (120, 24).
                                                var r = this.grid.HitTests.HeaderVisibleBoundsTest(pt);
                                                if (!r.IsEmpty)
                                                {
                                                    pt.Y = r.Bottom;
                                                }

                                                // Configure receives the unadjusted click point,
                                                // while Show uses the adjusted one.
                                                this.grid._headerContextMenu.Configure(header, e.Location);

                                                var gridCtrl = (Control)grid;

                                                this.grid._headerContextMenu.Show(gridCtrl, pt);
                                            }
                                            break;
                                        }
                                }
                            }
                            break;
                        }
                }

                // Whatever branch ran, the cell under the pointer is repainted so it reflects the
                // new pressed, selected or editing state.
                var cell2 = this.grid.HitTests.CellTest(e.Location);
                if (cell2 != null)
                {
                    cell2.Invalidate();
                }
            }

            /// <summary>
            /// Shared left-press handling for a cell. The add-new indicator row starts adding a
            /// row. An editable cell with in-place editing enabled goes to DoEditCell. Any other
            /// cell is selected and arms drag-and-drop.
            /// </summary>
            void DoCellLButtonDown(MouseEventArgs e, Cell cell)
            {
                if (cell != null)
                {
                    // The add-new indicator row is checked first, so its cells never enter editing
                    // or selection from a click.
                    if (cell.Row != null && (cell.Row.DataAccessor is Impl.BindingListAddHandler.DataIndicatorAccessor))
                    {
                        var accessor = (Impl.BindingListAddHandler.DataIndicatorAccessor)cell.Row.DataAccessor;
                        accessor.BeginAddRow();
                    }
                    else if (this.grid.EditInPlace.Enabled && cell.Editable)
                    {
                        DoEditCell(cell, e.Location);
                    }
                    else
                    {
                        // The origin is recorded before selection because UpdateFocusAndSelection
                        // checks whether the row at this point is already selected.
                        _dragRowStartPoint = e.Location;
                        UpdateFocusAndSelection(cell, false);

                        _dragStartSelected = true;
                    }
                }
                else
                {
                    // A press with no cell still records an origin, so a lasso can begin from
                    // there.
                    _dragRowStartPoint = e.Location;
                }
            }

            /// <summary>
            /// Shows the column's filter editor in a drop-down over the column's visible bounds. It
            /// applies the result unless the editor hands back the column itself.
            /// </summary>
            void EditColumnFilter(Column column, Point location)
            {
                var editor = ((column != null) ? column.Filter : null);
                if (editor != null)
                {
                    var bounds = this.grid.HitTests.ColumnVisibleBoundsTest(location);

                    // With no theme, the editor service gets a null appearance.
                    var appearance = ((this.grid.Theme != null) ? this.grid.Theme.Renderers.GridRenderer.Appearance.Editor : null);
                    using (var srv = new WindowsFormsEditorService(grid, editor, bounds, false, null, false, this.grid._impl.IsRightToLeft, appearance))
                    {
                        // FilterEditing is true only while EditValue runs. The using block
                        // disposes the editor service as soon as editing ends.
                        column.impl.FilterEditing = true;

                        var value = editor.EditValue(srv, column);

                        column.impl.FilterEditing = false;

                        // Getting the column back leaves the filter untouched. Any other result
                        // replaces it; a value that is not an IFilter is stored as null, which
                        // clears the filter.
                        if ((object)column != value)
                        {
                            var filter = (value as IFilter);
                            column.impl.Filter = filter;
                        }
                        column.Invalidate();
                    }
                }
            }

            /// <summary>
            /// Applies click semantics to one row and then focuses it. Ctrl toggles, Shift selects
            /// a range from the focused row, and a plain click selects only this row. A null row is
            /// ignored.
            /// </summary>
            void UpdateFocusAndSelection(Row row)
            {
                if (row != null)
                {
                    var isControlPressed = ((SafeNativeMethods.GetKeyState(Constants.VirtualKeys.VK_CONTROL) & 0x8000) != 0);
                    // In single-selection mode the selection is always cleared first. Ctrl then
                    // toggles the row relative to its state before the clear, so Ctrl-clicking the
                    // only selected row leaves nothing selected.
                    if (!this.grid.Selection.MultipleEnabled)
                    {
                        var selected = row.Selected;

                        this.grid.Selection.Clear();

                        row.Selected = (isControlPressed ? !selected : true);
                    }
                    else
                    {
                        // Shift range selection is anchored on the currently focused row. With no
                        // focused row, Shift-click just selects the clicked row.
                        var isShiftPressed = ((SafeNativeMethods.GetKeyState(Constants.VirtualKeys.VK_SHIFT) & 0x8000) != 0);
                        if (isShiftPressed)
                        {
                            var focusedRow = this.grid.FocusedRow;
                            if (focusedRow != null)
                            {
                                var selected = row.Selected;

                                // Every row between the two visible indexes, both ends included,
                                // gets the inverse of the clicked row's previous state. The
                                // clicked row is then forced selected. Example: focused row 2 and
                                // unselected row 5 select rows 2 to 5. If row 5 was selected, rows
                                // 2 to 4 end up deselected and row 5 stays selected.
                                var from = Math.Min(focusedRow.VisibleIndex, row.VisibleIndex);
                                var to = Math.Max(focusedRow.VisibleIndex, row.VisibleIndex);
                                for (int i = from; i <= to; i++)
                                {
                                    this.grid.Rows[i].Selected = !selected;
                                }

                                row.Selected = true;
                            }
                            else
                            {
                                row.Selected = true;
                            }
                        }
                        else
                        {
                            if (isControlPressed)
                            {
                                row.Selected = !row.Selected;
                            }
                            else
                            {
                                this.grid.Selection.Clear();
                                row.Selected = true;
                            }
                        }
                    }

                    // The clicked row becomes focused, so it becomes the anchor for the next
                    // Shift-click.
                    row.Focused = true;
                }
            }

            /// <summary>
            /// Cell-level wrapper around row selection that also moves column focus. Unless forced,
            /// it can hold back the change so that pressing an already selected row keeps a
            /// multi-row selection available for dragging.
            /// </summary>
            void UpdateFocusAndSelection(Cell cell, bool force)
            {
                // When drag-and-drop is enabled and the press began on a row that is already
                // selected, selection changes are suppressed. The other selected rows then stay
                // selected for a drag. `force` skips only this check.
                if (!force && _dragRowStartPoint.HasValue && this.grid._impl.DragAndDrop.Enabled)
                {
                    var row = this.grid.HitTests.RowTest(_dragRowStartPoint.Value);
                    if (row != null && row.Selected)
                    {
                        _dragPreventSelectionChanging = true;
                    }
                }

                // While suppression is on, neither row selection nor column focus changes.
                if (!_dragPreventSelectionChanging && (cell != null))
                {
                    UpdateFocusAndSelection(cell.Row);

                    if (cell.Row != null)
                    {
                        // A cell with a column focuses that column. A row-only cell, as from a row
                        // selector, removes focus from the header's focused column.
                        if (cell.Column != null)
                        {
                            cell.Column.Focused = true;
                        }
                        else if ((cell.Row.Header != null) && (cell.Row.Header.FocusedColumn != null))
                        {
                            cell.Row.Header.FocusedColumn.Focused = false;
                        }
                    }
                }
            }

            /// <summary>
            /// Finishes whatever DoMouseDown or DoMouseMove started, according to `_state`. Each
            /// handled state ends with Cancel, and the cell under the pointer is repainted last.
            /// </summary>
            public void DoMouseUp(MouseEventArgs e)
            {
                UpdateHotColumn(e.Location);
                UpdateHotRow(e.Location);

                // Resize and column-drag states apply their final position once more on release
                // before Cancel clears the operation.
                switch (_state)
                {
                    case State.ColumnResize:
                        {
                            this.ResizeColumn();
                            this.Cancel();

                            break;
                        }

                    case State.RowResize:
                        {
                            this.ResizeRow();
                            this.Cancel();

                            break;
                        }

                    case State.ColumnDrag:
                        {

                            EndDragColumn(e.Location);

                            this.Cancel();
                            break;
                        }

                    // A press on a column header that never became a drag. It sorts only for a
                    // left release over the same sortable column it started on; any other button
                    // just cancels.
                    case State.ColumnButtonDown:
                        {
                            switch (e.Button)
                            {
                                case MouseButtons.Left:
                                    {
                                        var hitTest = this.grid.HitTest(e.Location);
                                        switch (hitTest)
                                        {
                                            case HitTestInfo.Column:
                                            case HitTestInfo.GroupedColumn:
                                                {
                                                    // Point.Empty (0, 0) counts as no recorded press, so
                                                    // no sort happens without a start point.
                                                    if (!startPoint.IsEmpty)
                                                    {
                                                        var startColumn = this.grid.HitTests.ColumnTest(startPoint);

                                                        var column = this.grid.HitTests.ColumnTest(e.Location);
                                                        // Requiring the start and end column to be the same
                                                        // object lets the user abort a sort by releasing
                                                        // over another column.
                                                        if ((column != null) && (ReferenceEquals(column, startColumn)) && column.Sortable)
                                                        {
                                                            GridSort.UpdateSort(column);
                                                        }
                                                    }
                                                    break;
                                                }
                                        }
                                    }
                                    break;
                            }
                            this.Cancel();

                            break;
                        }

                    // Releasing ends a lasso. Cancel runs for the None state as well, so a plain
                    // click still goes through the same cleanup.
                    case State.Lasso:
                        {
                            this.Cancel();
                            break;
                        }

                    case State.None:
                        {
                            this.Cancel();
                            break;
                        }
                }

                var cell = this.grid.HitTests.CellTest(e.Location);
                if (cell != null)
                {
                    cell.Invalidate();
                }
            }

            /// <summary>
            /// Called on pointer movement. `buttons` may be null, and the code then treats the left
            /// button as unknown. Not captured, it sets the cursor shape and may turn a row press
            /// into drag-and-drop or a lasso. Captured, it drives the active operation. Tooltips
            /// are updated last.
            /// </summary>
            public void DoMouseMove(Point location, MouseButtons? buttons)
            {
                UpdateHotColumn(location);
                UpdateHotRow(location);

                var cell = this.grid.HitTests.CellTest(location);
                // A cell becomes hot only when in-place editing is enabled and no cell is being
                // edited. Otherwise the hot cell is cleared.
                var hotCell = ((cell != null) && (this.grid._impl._editingCell == null) && this.grid.EditInPlace.Enabled) ? cell : null;
                this.SetHotCell(hotCell);
                if (hotCell != null)
                {
                    // Stop then Start restarts the partial-text timer's full interval on every
                    // move over a hot cell, so it fires only after the pointer rests.
                    grid._impl._cellPartialTextTimer.Stop();
                    grid._impl._cellPartialTextTimer.Start();
                }
                else
                {
                    grid._impl._cellPartialTextTimer.Stop();
                }

                // The current cell is tracked even when editing makes the hot cell null.
                this.SetCurrentCell(cell);

                // Without a capture, the cursor shapes mirror the checks in DoMouseDown, so the
                // cursor shows what a press here would do.
                if (!IsCaptured)
                {
                    var hitTest = this.grid.HitTest(location);
                    switch (hitTest)
                    {
                        // Over an editable cell's border the cursor stays an arrow, matching
                        // DoMouseDown, where editing wins over row resizing.
                        case HitTestInfo.CellHorizontalSeparator:
                            {
                                if (cell != null && this.grid.EditInPlace.Enabled && cell.Editable)
                                {
                                    Cursor.Current = Cursors.Arrow;
                                }
                                else if (this.grid.RowSelector.Resizable && CanResizeCell(cell))
                                {
                                    Cursor.Current = Cursors.HSplit;
                                }

                                break;
                            }

                        case HitTestInfo.RowSeparator:
                            {
                                if (this.grid.RowSelector.Resizable)
                                {
                                    Cursor.Current = Cursors.HSplit;
                                }
                                break;
                            }

                        case HitTestInfo.CellVerticalSeparator:
                            {
                                if (cell != null && this.grid.EditInPlace.Enabled && cell.Editable)
                                {
                                    Cursor.Current = Cursors.Arrow;
                                }
                                else if (cell != null && CanResizeCell(cell) && cell.Column.Resizable && cell.Column.Header.CanResizeColumns && (!cell.Column.Header.Visible))
                                {
                                    Cursor.Current = Cursors.VSplit;
                                }

                                break;
                            }

                        case HitTestInfo.ColumnSeparator:
                            {
                                var column = this.grid.HitTests.ColumnSeparatorTest(location);
                                if ((column != null) && (column.Header != null) && column.Header.CanResizeColumns && column.Resizable)
                                {
                                    Cursor.Current = Cursors.VSplit;
                                }
                                break;
                            }

                        default:
                            {
                                Cursor.Current = Cursors.Arrow;

                                // A row press becomes a gesture only after the left button has
                                // moved more than 5 px in X or Y from the origin. For example,
                                // from (40, 100), moving to (44, 105) does nothing, while moving
                                // to (40, 106) does.
                                if (_dragRowStartPoint.HasValue && buttons.HasValue && ((buttons.Value & MouseButtons.Left) != 0))
                                {
                                    var pt = _dragRowStartPoint.Value;
                                    // Once past the threshold, drag-and-drop is tried first (if
                                    // armed by the press and enabled). Next comes a lasso, which
                                    // needs lasso, selection and multiple selection all enabled.
                                    // Last, a held-back selection is passed on with force.
                                    if (Math.Abs(pt.X - location.X) > 5 || Math.Abs(_dragRowStartPoint.Value.Y - location.Y) > 5)
                                    {
                                        if (_dragStartSelected && this.grid._impl.DragAndDrop.Enabled)
                                        {
                                            DoDragAndDrop();
                                        }
                                        else if (grid.Selection.LassoSelectionEnabled && this.grid.Selection.Enabled && this.grid.Selection.MultipleEnabled)
                                        {
                                            BeginLassoSelection(location);
                                        }
                                        else if (_dragPreventSelectionChanging)
                                        {
                                            UpdateFocusAndSelection(((_dragRowStartPoint != null) ? grid.HitTests.CellTest(_dragRowStartPoint.Value) : null), true);
                                        }
                                    }
                                }
                                else if (_dragPreventSelectionChanging && _dragRowStartPoint.HasValue)
                                {
                                    // When there is no drag movement, a selection held back at
                                    // press time is passed on with force.
                                    UpdateFocusAndSelection(grid.HitTests.CellTest(_dragRowStartPoint.Value), true);
                                }

                                break;
                            }
                    }
                }
                else
                {
                    // If the left button is found released during a button-driven operation (for
                    // example, the release happened outside the grid), the operation is cancelled
                    // before `_state` is read below.
                    if ((buttons != null) && ((buttons & MouseButtons.Left) == 0) && ((_state == State.ColumnResize) || (_state == State.ColumnButtonDown) || (_state == State.ColumnDrag) || (_state == State.RowResize) || (_state == State.Lasso) || (_state == State.DragAndDrop)))
                    {
                        Cancel();
                    }

                    switch (_state)
                    {
                        case State.ColumnResize:
                            {
                                // While resizing, every move reapplies the size from the current
                                // pointer position.
                                this.ResizeColumn();

                                break;
                            }

                        case State.RowResize:
                            {
                                this.ResizeRow();
                                break;
                            }

                        case State.ColumnButtonDown:
                            {
                                // The column drag threshold is 5 px or more in X or Y, one pixel
                                // less than the row-gesture threshold. Moving from (100, 10) to
                                // (105, 10) starts a drag; moving to (104, 14) does not. Immovable
                                // columns stay in ColumnButtonDown, so release can still sort.
                                if ((Math.Abs(location.X - startPoint.X) >= 5) || (Math.Abs(location.Y - startPoint.Y) >= 5))
                                {
                                    var column = this.grid.HitTests.ColumnTest(this.startPoint);
                                    if ((column != null) && column.Movable)
                                    {
                                        _state = State.ColumnDrag;
                                        BeginColumnDrag();
                                    }
                                }
                                break;
                            }

                        // Every move during a column drag updates the drag position.
                        case State.ColumnDrag:
                            {
                                this.DoDragColumn(location);
                                break;
                            }

                        case State.Lasso:
                            {
                                // A null `buttons` counts as still pressed and keeps the lasso
                                // going. A known release cancels it.
                                if (((buttons != null) && ((buttons & MouseButtons.Left) != 0)) || (buttons == null))
                                {
                                    this.DoLassoSelection(location);
                                }
                                else
                                {
                                    this.Cancel();
                                }
                                break;
                            }

                        // Drag-and-drop state is cleared here only when the left button is known
                        // to be up.
                        case State.DragAndDrop:
                            {
                                if ((buttons != null) && ((buttons & MouseButtons.Left) == 0))
                                {
                                    this.Cancel();
                                }

                                break;
                            }
                    }
                }

                // Tooltips are only managed when no operation holds the capture and tooltips are
                // enabled.
                if (!IsCaptured && (grid._impl._tooltips != null) && grid.Tooltips.TooltipEnabled)
                {
                    // Entering a different cell shows its tooltip when it has one. If it has none
                    // and the previous cell had one, the old tooltip is hidden. Moving within the
                    // same cell does nothing.
                    if ((cell != null) && !object.Equals(cell, grid.Tooltips.CurrentCell))
                    {
                        var tooltipMessage = cell.TooltipMessage;
                        if (!string.IsNullOrEmpty(tooltipMessage))
                        {
                            grid.Tooltips.ShowTooltip(cell, tooltipMessage, grid.Tooltips.TooltipDuration);
                        }
                        else if ((grid.Tooltips.CurrentCell != null) && !string.IsNullOrEmpty(grid.Tooltips.CurrentCell.TooltipMessage))
                        {
                            grid.Tooltips.HideTooltip();
                        }
                    }

                    // Leaving all cells always hides the tooltip.
                    if (cell == null)
                    {
                        grid.Tooltips.HideTooltip();
                    }
                }
            }
            #region drag-and-drop
            /// <summary>
            /// Starts drag-and-drop of the selected rows, except in the designer.
            /// `_dragPreventSelectionChanging` is cleared either way, so a later move cannot pass
            /// on a stale held-back selection.
            /// </summary>
            void DoDragAndDrop()
            {
                if (!this.grid.DesignMode)
                {
                    _state = State.DragAndDrop;

                    this.grid._impl.DoDragDrop();
                }

                _dragPreventSelectionChanging = false;
            }
            #endregion
            #region lasso selection
            /// <summary>
            /// Starts a lasso at the current pointer position unless in design mode or a
            /// lasso-begin handler cancels. It is reached only from DoMouseMove after the
            /// row-gesture threshold, so `_dragRowStartPoint` is already set.
            /// </summary>
            void BeginLassoSelection(Point location)
            {
                if (!this.grid.DesignMode)
                {
                    // The begin event fires before `_state` becomes Lasso, so handlers see the
                    // grid before the lasso is active.
                    var cancel = this.grid._impl.FireLassoSelectionBegin(LassoBounds);
                    if (!cancel)
                    {
                        if (_dragRowTimer != null)
                        {
                            _dragRowTimer.Dispose();
                            _dragRowTimer = null;
                        }

                        // A 10 ms timer reruns the lasso at the real cursor position. This keeps
                        // selection and auto-scroll updating while the pointer is still or outside
                        // the control and no move events arrive. An older timer is disposed first,
                        // so only one runs.
                        _dragRowTimer = new Timer();
                        _dragRowTimer.Interval = 10;
                        _dragRowTimer.Tick += (object sender, EventArgs args) =>
                        {
                            DoLassoSelection(grid.PointToClient(Cursor.Position));
                        };
                        _dragRowTimer.Start();

                        // The state must be Lasso before DoLassoSelection, which does nothing in
                        // any other state. On this first call `_lastLassoPoint` is empty, so it
                        // only repaints and records the point.
                        _state = State.Lasso;
                        DoLassoSelection(location);
                    }
                }
            }

            /// <summary>
            /// Updates the lasso for pointer position `pt`, clamped into the grid by
            /// GetLassoBounds. It repaints the changed area, lets handlers cancel, reselects the
            /// rows the old or new rectangle touched, and starts or stops auto-scrolling. Nothing
            /// happens unless a lasso is active with an origin.
            /// </summary>
            void DoLassoSelection(Point pt)
            {
                if ((_state == State.Lasso) && _dragRowStartPoint.HasValue)
                {
                    // Work is done only when the point has actually moved. The 10 ms timer calls
                    // this repeatedly with the same cursor position, and those calls only repaint
                    // the current bounds.
                    if (_lastLassoPoint.HasValue && !object.Equals(_lastLassoPoint.Value, pt))
                    {
                        // Repainting the union of the old and new rectangles, grown by 1 px on
                        // every side, erases the previous outline and draws the new one.
                        var bounds = GetLassoBounds(pt);
                        var oldBounds = GetLassoBounds(_lastLassoPoint.Value);
                        var rect = Rectangle.Union(bounds, oldBounds);
                        rect.Inflate(1, 1);
                        grid.Invalidate(rect);

                        // A cancelling handler skips both row reselection and auto-scroll handling
                        // for this step, but the point is still recorded below.
                        var cancel = grid._impl.FireLassoSelection(GetLassoBounds(pt));
                        if (!cancel)
                        {
                            Node lastNode = null;
                            // Walks every pixel row of the repainted area and hit-tests the
                            // layout. Each node is handled once, when the node changes. A row is
                            // selected exactly when its bounds intersect the new lasso, so rows
                            // the lasso has left get deselected.
                            for (var i = rect.Top; i <= rect.Bottom; i++)
                            {
                                var testNode = grid._impl.ScrollableContext.Layout.HitTest(i);
                                if (!ReferenceEquals(lastNode, testNode))
                                {
                                    var row = ((testNode != null) ? testNode.Row : null);
                                    if (row != null)
                                    {
                                        row.Selected = row.Bounds.IntersectsWith(bounds);
                                    }
                                }

                                lastNode = testNode;
                            }

                            //drag to scroll
                            if (grid.ClientRectangle.Contains(pt))
                            {
                                // Back inside the client area, auto-scrolling stops.
                                if (_scrollTimer != null)
                                {
                                    _scrollTimer.Dispose();
                                    _scrollTimer = null;
                                }
                            }
                            else
                            {
                                // Outside the client area, the first scroll comes after a 2 s
                                // delay. Any later lasso update outside shortens the interval to
                                // 100 ms. Scroll speeds restart from zero each time a new scroll
                                // timer is created.
                                if (_scrollTimer != null)
                                {
                                    _scrollTimer.Interval = 100;
                                }
                                else
                                {
                                    _lassoXScroll = 0;
                                    _lassoYScroll = 0;

                                    _scrollTimer = new Timer();
                                    _scrollTimer.Interval = 2000;
                                    _scrollTimer.Tick += (object sender, EventArgs args) =>
                                    {
                                        DoLassoScroll();
                                    };
                                    _scrollTimer.Start();
                                }
                            }
                        }
                    }
                    else
                    {
                        grid.Invalidate(LassoBounds);
                    }
                    _lastLassoPoint = pt;
                }
            }

            /// <summary>
            /// One auto-scroll tick. The speed grows each tick in the pointer's direction: 1 per
            /// tick vertically, up to ±200, and 5 per tick horizontally, up to ±60. For example,
            /// three ticks below the grid give speeds 1, 2 and 3, a total of 6 units of scrolling.
            /// Rows newly scrolled into view are then selected.
            /// </summary>
            void DoLassoScroll()
            {
                var pt = grid.PointToClient(Cursor.Position);
                // Each edge is checked separately, so a pointer past a corner accelerates on both
                // axes. A speed is never reset inside the grid; it only moves back toward zero
                // while the pointer is past the opposite edge.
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

                // The visible range is captured before scrolling so the rows that scrolled in can
                // be found by comparing before and after.
                var firstVisibleIndex = grid._impl.ScrollableContext.Layout.FirstVisibleIndex;
                var bottomVisibleIndex = grid._impl.ScrollableContext.Layout.BottomVisibleIndex;

                grid.ScrollManager.VerticalPosition += _lassoYScroll;
                grid.ScrollManager.HorizontalPosition += _lassoXScroll;

                var newFirstVisibleIndex = grid._impl.ScrollableContext.Layout.FirstVisibleIndex;
                var newBottomVisibleIndex = grid._impl.ScrollableContext.Layout.BottomVisibleIndex;

                // Scrolling up selects from the new first visible index up to, but not including,
                // the old one. For example, first index 10 becoming 7 selects rows 7, 8 and 9.
                if (newFirstVisibleIndex < firstVisibleIndex) //up
                {
                    for (var i = newFirstVisibleIndex; i < firstVisibleIndex; i++)
                    {
                        var row = grid.Rows[i];
                        if (row != null)
                        {
                            row.Selected = true;
                        }
                    }
                }
                else if (bottomVisibleIndex < newBottomVisibleIndex) //down
                {
                    // Scrolling down selects from the old bottom index through the new one, both
                    // included. For example, bottom 20 becoming 23 selects rows 20 to 23.
                    for (var i = bottomVisibleIndex; i <= newBottomVisibleIndex; i++)
                    {
                        var row = grid.Rows[i];
                        if (row != null)
                        {
                            row.Selected = true;
                        }
                    }
                }
            }

            /// <summary>
            /// Ends any lasso and clears all row-drag bookkeeping. DoMouseDown calls it on every
            /// press, so it must be harmless when no lasso is active.
            /// </summary>
            void CancelLassoSelection()
            {
                // The end event is raised while `_state` is still Lasso, before the reset below.
                if (_state == State.Lasso)
                {
                    grid._impl.FireLassoSelectionEnd(LassoBounds);
                }

                // Clears the drawn lasso by repainting the whole grid, but only when a drag origin
                // or lasso point exists and an operation state is active.
                if (_dragRowStartPoint.HasValue || _lastLassoPoint.HasValue)
                {
                    if (_state != State.None)
                    {
                        grid.Invalidate();
                    }
                }

                // Only the Lasso state is reset here. Other states, such as DragAndDrop, are left
                // for their own handlers.
                if (_state == State.Lasso)
                {
                    _state = State.None;
                }

                // The origin, the last lasso point and both timers are always cleared, so no timer
                // tick can reach DoLassoSelection after cancellation.
                _dragRowStartPoint = null;
                _lastLassoPoint = null;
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
            /// Builds the lasso rectangle from the drag origin to `pt`, with `pt` first clamped
            /// into the scrollable area. Outside an active lasso it returns Rectangle.Empty.
            /// </summary>
            Rectangle GetLassoBounds(Point pt)
            {
                if ((_state == State.Lasso) && _dragRowStartPoint.HasValue)
                {
                    // The clamp area excludes a visible row selector and is inset by 1 px, so the
                    // lasso never covers the selector column or the border.
                    var clientRect = grid._impl.ScrollableContext.Bounds;
                    clientRect.X += ((grid.RowSelector.Visible) ? grid.RowSelector.Width : 0);
                    clientRect.Width -= ((grid.RowSelector.Visible) ? grid.RowSelector.Width : 0);
                    clientRect.Inflate(-1, -1);

                    // Clamping only `pt` and not the origin lets a pointer far outside the grid
                    // still give a rectangle that ends at the edge.
                    pt.X = Math.Max(pt.X, clientRect.Left);
                    pt.X = Math.Min(pt.X, clientRect.Right);
                    pt.Y = Math.Max(pt.Y, clientRect.Top);
                    pt.Y = Math.Min(pt.Y, clientRect.Bottom);

                    // Uses the smaller coordinates as the corner and the absolute differences as
                    // the size, so dragging in any direction works. For example, origin (50, 40)
                    // and pointer (30, 100) give X 30, Y 40, width 20, height 60.
                    return new Rectangle(Math.Min(pt.X, _dragRowStartPoint.Value.X),
                                        Math.Min(pt.Y, _dragRowStartPoint.Value.Y),
                                        Math.Abs(pt.X - _dragRowStartPoint.Value.X),
                                        Math.Abs(pt.Y - _dragRowStartPoint.Value.Y));
                }
                // Any caller outside a lasso gets an empty rectangle.
                return Rectangle.Empty;
            }
            #endregion
            #endregion
            #endregion
        }
        #endregion
    }
}
