/*
 * Turns mouse input on the grid into grid actions. GridHitTests.ColumnTest maps a point to a
 * header column, allowing for hierarchical indent, nested headers and right-to-left layout.
 * GridMouseManager runs a small state machine in _state across DoMouseDown, DoMouseMove and
 * DoMouseUp. A press picks the action from the hit-test result: column press, row or column
 * resize, in-place edit, filter edit, expansion toggle, selection or header menu. Later moves
 * either update the cursor, hot items and tooltips while idle, or advance the active capture
 * (resize, column drag, lasso, drag-and-drop). Cancel is the shared reset: it applies any deferred
 * selection, disposes drag images and timers, and returns the state to None.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Resources;
using System.Security.Permissions;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Threading;

using Cysavan.Net.Editors;
using Cysavan.Net.Internal;
using Cysavan.Net.Internal.EditInPlace;
using Cysavan.Net.Internal.Licensing;


namespace Cysavan.Net.Ui
{
	/// <summary>
	/// A powerful hierarchical event-driven .Net control with ultimate performance.
	/// </summary>
    public partial class Grid : Control, ISupportInitialize
    {
        public sealed partial class GridHitTests
        {
            /// <summary>
            /// Returns the header column under pt and sets relativePos to pt's x offset inside that
            /// column. It returns null with relativePos 0 when header is null, the point falls in
            /// the indent area, or the point lies above the column panel. For nested headers (Level
            /// above 0), the indent and top edge come from the row under the point instead of level
            /// 0 and the header height.
            /// </summary>
            internal Column ColumnTest(Header header, Point pt, out int relativePos)
            {
                // The out parameter is set first so every return path leaves it defined; it stays
                // 0 whenever null is returned.
                relativePos = 0;
                if (header != null)
                {
                    // Default horizontal offset for a top-level header; nested headers below may
                    // replace it with the indent of the row under the point.
                    var indent = PaintHelper.HierarchicalIndent(_grid, 0);
                    // Top edge used in the vertical check below. For a top-level header it is the
                    // header height; for a nested header it becomes the top of the hit row.
                    int columnTop = header.Height;

                    // A nested header is drawn inside the rows area, so its indent and top depend
                    // on which row the point is over. The row is found only when the point lies in
                    // the scrollable layout.
                    if (header.Level > 0)
                    {
                        var scrollable = _grid._impl.GridLayout.ScrollableLayout;
                        if (scrollable != null
                            && scrollable.Bounds.Contains(pt))
                        {
                            // The rows layout is hit-tested by Y alone; a null result keeps the
                            // level-0 defaults.
                            var hit = _grid.Rows.PrivateContext.Layout.HitTest(pt.Y);
                            if (hit != null)
                            {
                                var row = hit.Row;
                                int level = hit.RealLevel;

                                // For a data row, each group ancestor is subtracted from the real
                                // level, so the indent counts only non-group nesting. For example,
                                // RealLevel 3 with two group ancestors gives level 1. Group rows
                                // keep their real level.
                                if (!row.IsGroup)
                                {
                                    var parentRow = row.Parent;
                                    while (parentRow != null)
                                    {
                                        if (parentRow.IsGroup)
                                            level--;

                                        parentRow = parentRow.Parent;
                                    }
                                }

                                indent = PaintHelper.HierarchicalIndent(_grid, level);
                                // The hit row's top edge becomes the reference for the column
                                // panel check.
                                var rect = row.Bounds;
                                columnTop = rect.Top;
                            }
                        }
                    }

                    // In right-to-left layout the indent sits on the right. The accepted X range
                    // is then [0, width - indent), and X is passed to the header unchanged. In
                    // left-to-right layout the range is [indent, width), and the indent is
                    // subtracted first. Example with width 500 and indent 40: LTR accepts 40..499
                    // and the header sees pt.X - 40; RTL accepts 0..459 with pt.X as is.
                    var rtl = _grid._impl.IsRightToLeft;

                    if ((!rtl && pt.X >= indent && pt.X < _grid.ClientRectangle.Width)
                        || (rtl && pt.X >= 0 && pt.X < _grid.ClientRectangle.Width - indent))
                    {
                        // The header hit test works in header coordinates, so the same shift
                        // applied to the range check is applied here.
                        var column = header._impl.HitTest(pt.X - (rtl ? 0 : indent));
                        // The point must be at or below the top of the column panel. For example,
                        // with columnTop 60 and ColumnPanelHeight 20, any Y of 40 or more passes.
                        if (column != null
                            && pt.Y >= columnTop - header.ColumnPanelHeight)
                        {
                            // relativePos is the shifted X minus the column's visible left edge.
                            // For example, indent 40, pt.X 150 and a column starting at 100 give
                            // 150 - 40 - 100 = 10.
                            var xVector = header._impl.GetVisibleXVector(column);
                            relativePos = pt.X - (rtl ? 0 : indent) - xVector.X;
                            return column;
                        }
                    }
                }

                return null;
            }
        }

        internal partial class GridMouseManager
        {
            /// <summary>
            /// Pixel threshold a pressed mouse must move before a press turns into a drag. Row
            /// drags need more than 5 px on an axis, column drags need 5 px or more.
            /// </summary>
            private const int dragDistance = 5;
            private const int initialTimerInterval = 700;
            private const int removeDistance = 50;
            private const int resizeInterval = 15;
            private const int resizeStep = 5;
            private const int timerInterval = 500;
            private readonly Grid grid;
            /// <summary>
            /// Client point of the last left press on a row, cell, empty row area or empty bottom
            /// area. Mouse moves measure drag distance from it, and a deferred selection is applied
            /// to the cell found at this point.
            /// </summary>
            private Nullable<Point> _dragRowStartPoint;
            /// <summary>
            /// Set when a press lands on an already selected row while drag-and-drop is enabled.
            /// While it is true, the selection is left unchanged so a multi-row selection can be
            /// dragged. Cancel or a move without the left button later applies the click's
            /// selection with force.
            /// </summary>
            private bool _dragPreventSelectionChanging;
            /// <summary>
            /// True when the press selected a cell or row (including a group row). A later drag
            /// then starts drag-and-drop rather than lasso selection.
            /// </summary>
            private bool _dragStartSelected;
            /// <summary>
            /// Timer created by BeginLassoSelection; it feeds the current cursor position to
            /// DoLassoSelection every 10 ms while the lasso is active.
            /// </summary>
            private System.Windows.Forms.Timer _dragRowTimer;
            private Nullable<Point> _lastLassoPoint;
            /// <summary>
            /// Current capture mode; None means idle, and every other value makes IsCaptured true.
            /// </summary>
            private State _state;
            private TransparentImageHolder arrowDown;
            private TransparentImageHolder arrowLeft;
            private TransparentImageHolder arrowRight;
            private TransparentImageHolder arrowUp;
            private Cell currentCell;
            private System.Windows.Forms.Timer dragColumnTimer;
            private Bitmap draggingBitmap;
            private Column draggingColumn;
            private TransparentImageHolder draggingImage;
            private Rectangle draggingHeaderRectangle = Rectangle.Empty;
            private Point draggingImageLocation = Point.Empty;
            private Cell hotCell;
            private TransparentImageHolder iconDelete;
            private System.Windows.Forms.Timer resizeColumnTimer;
            private Column resizingColumn;
            /// <summary>
            /// Widths of all visible columns of the header, captured when a column resize starts.
            /// Dictionary.Add throws on a duplicate key, so DoMouseDown and CancelColumnResizing
            /// clear it before a new resize fills it.
            /// </summary>
            private Dictionary<Column, int> _initialWidths = new Dictionary<Column, int>();
            private int _resizingColumnInitialWidth;
            private Row resizingRow;
            private int resizingRowInitialHeight;
            /// <summary>
            /// Client point where the current capture began. ColumnButtonDown uses it to measure
            /// drag distance and to find the pressed column. It is Point.Empty when reset, and
            /// DoMouseUp skips sorting in that case.
            /// </summary>
            private Point startPoint = Point.Empty;
            private int _lassoXScroll;
            private int _lassoYScroll;
            private System.Windows.Forms.Timer _scrollTimer;
            private Column _lastHotColumn;
            private Rectangle _lastHotColumnBounds = Rectangle.Empty;
            private Rectangle _lastHotRow = Rectangle.Empty;

            /// <summary>
            /// Stores the owning grid; all hit tests, selection and editing go through it.
            /// </summary>
            public GridMouseManager(Grid grid)
            {
                this.grid = grid;
            }

            /// <summary>
            /// True in every state except None, including the brief CellEdit and ColumnFilterEdit
            /// states set around modal editing.
            /// </summary>
            public bool IsCaptured
            {
                get
                {
                    return !Object.Equals(_state, State.None);
                }
            }

            internal bool IsColumnDragging
            {
                get
                {
                    // True only while a column header is being dragged to a new position.
                    return Object.Equals(_state, State.ColumnDrag);
                }
            }

            public State ManagerState
            {
                get
                {
                    return _state;
                }
            }

            /// <summary>
            /// Enters newState only when idle, so an active capture is never overwritten. The start
            /// point is taken from the current cursor position converted to client coordinates, not
            /// from an event location.
            /// </summary>
            private void Begin(State newState)
            {
                if (!this.IsCaptured)
                {
                    _state = newState;
                    var mousePos = Cursor.Position;
                    this.startPoint = this.grid.PointToClient(mousePos);
                }
            }

            /// <summary>
            /// Ends any gesture and returns to None. If a selection change was deferred for a press
            /// on a selected row, the flag is first set to IsCaptured. A forced selection then runs
            /// only when no capture is active, because UpdateFocusAndSelection does nothing while
            /// the flag is true. For example, clicking and releasing on one row of a
            /// multi-selection reaches here from DoMouseUp in state None, and that row alone
            /// becomes selected.
            /// </summary>
            public void Cancel()
            {
                if (_dragPreventSelectionChanging && _dragRowStartPoint.HasValue)
                {
                    _dragPreventSelectionChanging = this.IsCaptured;
                    this.UpdateFocusAndSelection(this.grid.HitTests.CellTest(_dragRowStartPoint.Value), true);
                }

                this.startPoint = Point.Empty;
                Cursor.Current = System.Windows.Forms.Cursors.Default;
                this.resizingRow = null;
                this.resizingRowInitialHeight = 0;
                this._dragPreventSelectionChanging = false;
                this._dragStartSelected = false;
                // Column drag, column resize and lasso data are torn down by their own helpers,
                // and _state is cleared last.
                this.CancelColumnDragging();
                this.CancelColumnResizing();
                this.CancelLassoSelection();
                this._state = State.None;
            }

            /// <summary>
            /// Drops the resizing column, its starting width and the width snapshot, and disposes
            /// the resize timer if one exists.
            /// </summary>
            private void CancelColumnResizing()
            {
                this.resizingColumn = null;
                this._resizingColumnInitialWidth = 0;
                this._initialWidths.Clear();
                if (this.resizeColumnTimer != null)
                {
                    this.resizeColumnTimer.Dispose();
                    this.resizeColumnTimer = null;
                }
            }

            /// <summary>
            /// Disposes every image holder, the dragging bitmap and the drag timer, and nulls them
            /// so the next drag creates fresh ones. Each is null-checked, so it can run when no
            /// drag took place, as DoMouseDown does on every press.
            /// </summary>
            private void CancelColumnDragging()
            {
                if (this.draggingImage != null)
                {
                    this.draggingImage.Dispose();
                    this.draggingImage = null;
                }

                if (this.arrowDown != null)
                {
                    this.arrowDown.Dispose();
                    this.arrowDown = null;
                }

                if (this.arrowUp != null)
                {
                    this.arrowUp.Dispose();
                    this.arrowUp = null;
                }

                if (this.arrowLeft != null)
                {
                    this.arrowLeft.Dispose();
                    this.arrowLeft = null;
                }

                if (this.arrowRight != null)
                {
                    this.arrowRight.Dispose();
                    this.arrowRight = null;
                }

                if (this.iconDelete != null)
                {
                    this.iconDelete.Dispose();
                    this.iconDelete = null;
                }

                this.draggingImage = null;
                this.draggingColumn = null;
                this.draggingHeaderRectangle = Rectangle.Empty;

                if (this.draggingBitmap != null)
                {
                    this.draggingBitmap.Dispose();
                    this.draggingBitmap = null;
                }

                this.draggingImageLocation = Point.Empty;

                if (this.dragColumnTimer != null)
                {
                    this.dragColumnTimer.Dispose();
                    this.dragColumnTimer = null;
                }
            }

            /// <summary>
            /// Computed on each read from the current cursor position rather than stored.
            /// BeginLassoSelection reads it to report the starting bounds.
            /// </summary>
            public Rectangle LassoBounds
            {
                get
                {
                    return this.GetLassoBounds(this.grid.PointToClient(Cursor.Position));
                }
            }

            /// <summary>
            /// Sets CellEdit so IsCaptured is true while the cell's editor runs, then Cancel
            /// returns to None. With a null cell only the state reset happens.
            /// </summary>
            public void DoEditCell(Cell cell, Point location)
            {
                this._state = State.CellEdit;
                if (cell != null)
                {
                    cell.Edit(StartEditReason.LButtonClick, location);
                }
                this.Cancel();
            }

            /// <summary>
            /// Handles a press. It first refreshes hot column and row, then clears leftover
            /// column-resize, drag flags, column-drag and lasso data, but not _state. It then
            /// dispatches by button and hit-test result and finally invalidates the cell under the
            /// pointer. While captured, a left press only focuses the grid, and a right press
            /// cancels the capture.
            /// </summary>
            public void DoMouseDown(MouseEventArgs e)
            {
                this.UpdateHotColumn(e.Location);
                this.UpdateHotRow(e.Location);
                this.resizingColumn = null;
                this._resizingColumnInitialWidth = 0;
                this._initialWidths.Clear();

                this._dragPreventSelectionChanging = false;
                this._dragStartSelected = false;
                this.CancelColumnDragging();
                this.CancelLassoSelection();
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        {
                            // The grid takes focus on every left press, even when a capture is
                            // active.
                            grid.Focus();
                            if (!this.IsCaptured)
                            {
                                var hit = this.grid.HitTest(e.Location);
                                switch (hit)
                                {
                                    // A press on the header selector removes the filter of the
                                    // header under the point.
                                    case HitTestInfo.HeaderSelector:
                                        var rootHeader = this.grid.HitTests.HeaderTest(e.Location);
                                        if (rootHeader != null)
                                        {
                                            rootHeader._impl.FilterRemove();
                                        }
                                        break;

                                    case HitTestInfo.GroupedColumn:
                                    case HitTestInfo.Column:
                                        // A column press is not yet a drag. A move of dragDistance
                                        // or more turns it into ColumnDrag when the column is
                                        // movable, and a release on the same column sorts it.
                                        this.startPoint = e.Location;
                                        this._state = State.ColumnButtonDown;
                                        var column = this.grid.HitTests.ColumnTest(e.Location);
                                        if (column != null)
                                        {
                                            column.Invalidate();
                                        }

                                        break;
                                    case HitTestInfo.ExpansionButton:
                                        var row = this.grid.HitTests.RowTest(e.Location);
                                        if (row != null)
                                        {
                                            row.Expanded = !row.Expanded;
                                        }
                                        break;
                                    // An editable cell starts in-place editing when no other cell
                                    // is being edited; this takes priority over row resizing.
                                    // Otherwise the row is resized when the row selector allows it
                                    // and CanResizeCell agrees.
                                    case HitTestInfo.CellHorizontalSeparator:
                                        var separatorCell = this.grid.HitTests.CellTest(e.Location);
                                        if ((separatorCell != null) && 
                                            this.grid.EditInPlace.Enabled &&
                                            separatorCell.Editable &&
                                            this.grid._impl._editingCell == null)
                                        {
                                            this._state = State.CellEdit;
                                            separatorCell.Edit(StartEditReason.LButtonClick, e.Location);
                                            this.Cancel();
                                        }
                                        else if (this.grid.RowSelector.Resizable
                                            && separatorCell != null
                                            && this.CanResizeCell(separatorCell))
                                        {
                                            Cursor.Current = System.Windows.Forms.Cursors.HSplit;
                                            Begin(State.RowResize);
                                            this.resizingRow = separatorCell._row;
                                            // The row and its height at press time are recorded
                                            // after Begin has switched the state to RowResize.
                                            this.resizingRowInitialHeight = separatorCell._row.Height;
                                        }
                                        break;
                                    // Dragging a row separator resizes the row above it, as
                                    // returned by RowSeparatorTest, when the row selector is
                                    // resizable.
                                    case HitTestInfo.RowSeparator:
                                        var separatorRow = this.grid.HitTests.RowSeparatorTest(e.Location);
                                        if (separatorRow != null
                                            && this.grid.RowSelector.Resizable)
                                        {
                                            Cursor.Current = System.Windows.Forms.Cursors.HSplit;
                                            Begin(State.RowResize);
                                            this.resizingRow = separatorRow;
                                            this.resizingRowInitialHeight = separatorRow.Height;
                                        }
                                        break;

                                    // The condition is true only for a non-null row whose data
                                    // accessor is not the add-row indicator; indicator rows ignore
                                    // this press. The row is selected through a row-only cell,
                                    // which clears the header's focused column. Only a group row
                                    // press marks the press as selected for a later drag-and-drop.
                                    case HitTestInfo.GroupRow:
                                    case HitTestInfo.RowSelector:
                                        var hitRow = this.grid.HitTests.RowTest(e.Location);
                                        if ((hitRow == null || hitRow.DataAccessor is global::Cysavan.Net.Ui.Grid.Impl.BindingListAddHandler.DataIndicatorAccessor) == false)
                                        {
                                            if (hitRow != null)
                                            {
                                                this._dragRowStartPoint = e.Location;
                                                this.UpdateFocusAndSelection(new Cell(hitRow,null), false);
                                                if (Object.Equals(hit, HitTestInfo.GroupRow))
                                                {
                                                    this._dragStartSelected = true;
                                                }
                                            }
                                        }
                                        break;
                                    // If the column header is visible, the press counts as an
                                    // ordinary cell press. Otherwise an editable cell starts
                                    // editing, and if it is not editable, the column is resized
                                    // from inside the cells. In that case the widths of the
                                    // header's visible columns are captured.
                                    case HitTestInfo.CellVerticalSeparator:
                                        var cell = this.grid.HitTests.CellTest(e.Location);
                                        if (cell != null
                                            && cell.Column != null
                                            && cell.Column.Header != null && cell.Column.Header.Visible)
                                        {
                                            DoCellLButtonDown(e, cell);
                                        }
                                        else if (cell != null
                                             && this.grid.EditInPlace.Enabled
                                             && cell.Editable
                                             && this.grid._impl._editingCell == null)
                                        {
                                            this._state = State.CellEdit;
                                            cell.Edit(StartEditReason.LButtonClick, e.Location);
                                            this.Cancel();
                                        }
                                        else if (cell != null
                                            && this.CanResizeCell(cell)
                                            && cell.Column.Resizable
                                            && cell.Column.Header.CanResizeColumns
                                            && !cell.Column.Header.Visible)
                                        {
                                            Cursor.Current = System.Windows.Forms.Cursors.VSplit;
                                            Begin(State.ColumnResize);
                                            this.resizingColumn = cell.Column;
                                            this._resizingColumnInitialWidth = cell.Column.Width;

                                            foreach (Column itemc in cell.Column.Header.VisibleColumns)
                                            {
                                                this._initialWidths.Add(itemc, itemc.Width);
                                            }
                                        }

                                        break;
                                    // A header separator starts a column resize when the header
                                    // allows resizing and the column is resizable. The starting
                                    // widths of all visible columns are captured.
                                    case HitTestInfo.ColumnSeparator:
                                        var separatorColumn = this.grid.HitTests.ColumnSeparatorTest(e.Location);
                                        if (separatorColumn != null
                                            && (separatorColumn.Header != null)
                                            && separatorColumn.Header.CanResizeColumns
                                            && separatorColumn.Resizable)
                                        {
                                            Cursor.Current = (System.Windows.Forms.Cursors.VSplit);
                                            Begin(State.ColumnResize);
                                            this.resizingColumn = separatorColumn;
                                            this._resizingColumnInitialWidth = separatorColumn.Width;
                                            foreach (Column item in separatorColumn.Header.VisibleColumns)
                                            {
                                                this._initialWidths.Add(item, item.Width);
                                            }
                                        }
                                        break;
                                    // DoCellLButtonDown also handles a null cell by recording only
                                    // the press point.
                                    case HitTestInfo.Cell:
                                        var cell1 = this.grid.HitTests.CellTest(e.Location);

                                        DoCellLButtonDown(e, cell1);
                                        break;
                                    // The column filter editor opens only when
                                    // Helper.CanShowColumnFilter allows it. The state is
                                    // ColumnFilterEdit while the editor is open, and Cancel
                                    // afterwards returns to None.
                                    case HitTestInfo.ColumnFilterIcon:
                                        if (!this.IsCaptured)
                                        {
                                            Column filterColumn = this.grid.HitTests.ColumnTest(e.Location);

                                            if (Internal.Helper.CanShowColumnFilter(filterColumn))
                                            {
                                                this._state = State.ColumnFilterEdit;
                                                this.EditColumnFilter(filterColumn, e.Location);
                                                this.Cancel();
                                            }
                                        }
                                        break;
                                    // A press right of the last cell on the add-row indicator row
                                    // begins adding a row. On any other row it selects like a cell
                                    // press and arms drag-and-drop.
                                    case HitTestInfo.RowEmptyRight:
                                        var clickedRow = this.grid.HitTests.RowTest(e.Location);
                                        if (clickedRow != null && clickedRow.DataAccessor is Impl.BindingListAddHandler.DataIndicatorAccessor)
                                        {
                                            var accessor = (Impl.BindingListAddHandler.DataIndicatorAccessor)clickedRow.DataAccessor;
                                            accessor.BeginAddRow();    
                                        }
                                        else
                                        {
                                            _dragRowStartPoint = e.Location;
                                            var cell2 = this.grid.HitTests.CellTest(e.Location);
                                            this.UpdateFocusAndSelection(cell2, false);
                                            this._dragStartSelected = true;
                                        }
                                        break;
                                    // A press below the last row clears the selection. It
                                    // unfocuses the focused row only when the grid does not
                                    // support a current row. The press point is recorded so a drag
                                    // from here can start a lasso; no drag-and-drop, since nothing
                                    // was selected.
                                    case HitTestInfo.EmptyBottom:
                                        this.grid.Selection.Clear();
                                        if (this.grid.FocusedRow != null && !this.grid._impl.SupportCurrent)
                                        {
                                            this.grid.FocusedRow.Focused = false;
                                        }
                                        this._dragRowStartPoint = e.Location;
                                        break;
                                }
                            }
                        }
                        break;
                    // A right press ends any capture. When idle over a configurable header, it
                    // opens the header context menu. The menu is placed just below the header's
                    // visible bounds when those are known, while Configure receives the raw click
                    // point.
                    case MouseButtons.Right:
                        {
                            if (this.IsCaptured)
                            {
                                this.Cancel();
                            }
                            else
                            {
                                var hit = this.grid.HitTest(e.Location);
                                switch (hit)
                                {
                                    case HitTestInfo.HeaderEmptyRight:
                                    case HitTestInfo.Column:
                                    case HitTestInfo.ColumnSeparator:
                                        var header = this.grid.HitTests.HeaderTest(e.Location);
                                        if (header != null && header.Configurable)
                                        {
                                            var menuLocation = e.Location;
                                            var headerVisibleBounds = this.grid.HitTests.HeaderVisibleBoundsTest(menuLocation);
                                            if (!headerVisibleBounds.IsEmpty)
                                            {
                                                menuLocation.Y = headerVisibleBounds.Bottom;
                                            }

                                            this.grid._headerContextMenu.Configure(header, e.Location);
                                            this.grid._headerContextMenu.Show(this.grid, menuLocation);
                                        }
                                        break;
                                }
                            }
                        }
                        break;
                }

                // The cell under the pointer is repainted after every press, whatever the button
                // or outcome.
                var cellNative = this.grid.HitTests.CellTest(e.Location);
                if (cellNative != null)
                {
                    cellNative.Invalidate();
                }
            }

            /// <summary>
            /// Decides what a left press on a cell does. On the add-row indicator row it begins a
            /// new row. On an editable cell with edit-in-place enabled it starts editing without
            /// changing the selection. Otherwise it records the press point, selects the cell and
            /// arms drag-and-drop. A null cell only records the press point, so a later drag can
            /// become a lasso.
            /// </summary>
            private void DoCellLButtonDown(MouseEventArgs e, Cell cell)
            {
                if (cell != null)
                {
                    if (cell.Row != null && cell.Row.DataAccessor is global::Cysavan.Net.Ui.Grid.Impl.BindingListAddHandler.DataIndicatorAccessor)
                    {
                        var accessor = (Impl.BindingListAddHandler.DataIndicatorAccessor)cell.Row.DataAccessor;
                        accessor.BeginAddRow();
                    }
                    else if (this.grid.EditInPlace.Enabled && cell.Editable)
                    {
                        this.DoEditCell(cell, e.Location);
                    }
                    else
                    {
                        this._dragRowStartPoint = e.Location;
                        this.UpdateFocusAndSelection(cell, false);
                        this._dragStartSelected = true;
                    }
                }
                else
                {
                    this._dragRowStartPoint = e.Location;
                }
            }

            /// <summary>
            /// Runs the column's filter editor in a drop-down service placed at the column's
            /// visible bounds, using the theme's editor appearance when a theme is set.
            /// FilterEditing is true only while EditValue runs. The column is passed as the current
            /// value. If the same column comes back, the filter is kept; any other result is cast
            /// with as, so a non-IFilter result sets the filter to null. The column is repainted
            /// either way.
            /// </summary>
            private void EditColumnFilter(Column column, Point location)
            {
                var editor = column != null ? column.Filter : null;

                if (editor != null)
                {
                    var bounds = this.grid.HitTests.ColumnVisibleBoundsTest(location);
                    var editorAppearance = this.grid.Theme != null
                        ? this.grid.Theme.Renderers.GridRenderer.Appearance.Editor
                        : null;

                    using (var service = new WindowsFormsEditorService(this.grid, editor, bounds, false, null, false, this.grid._impl.IsRightToLeft, editorAppearance))
                    {
                        column.impl.FilterEditing = true;
                        var newValue = editor.EditValue(service, column);
                        column.impl.FilterEditing = false;

                        if ((object)column != newValue)
                        {
                            var newFilter = newValue as IFilter;
                            column.impl.Filter = newFilter;
                        }

                        column.Invalidate();
                    }
                }
            }

            /// <summary>
            /// Applies click selection rules to a row, then focuses it. Key states come from
            /// GetKeyState (17 Control, 16 Shift), and the high bit set means the key is down.
            /// Without multiple selection, the selection is cleared and the row is selected, or
            /// toggled from its prior state when Ctrl is held. With multiple selection, Shift
            /// selects a range, Ctrl toggles one row, and a plain click selects only this row.
            /// </summary>
            private void UpdateFocusAndSelection(Row row)
            {
                if (row != null)
                {
                    bool ctrlPressed = (SafeNativeMethods.GetKeyState(17) & 0x8000) != 0;   // VK_CONTROL
                    if (!this.grid.Selection.MultipleEnabled)
                    {
                        // The prior state is read before Clear, because clearing would make every
                        // row look unselected.
                        bool isSelected = row.Selected;
                        this.grid.Selection.Clear();
                        row.Selected = ctrlPressed ? !isSelected : true;
                    }
                    else
                    {
                        bool shiftPressed = (SafeNativeMethods.GetKeyState(16) & 0x8000) != 0; // VK_SHIFT
                        if (shiftPressed)
                        {
                            // The focused row is the range anchor, which is why row.Focused is set
                            // only at the end.
                            var previousRow = this.grid.FocusedRow;
                            if (previousRow != null)
                            {
                                // Rows from the lower to the higher visible index each get the
                                // inverse of the clicked row's prior state, then the clicked row
                                // is selected. For example, focused row at index 2 and Shift-click
                                // on unselected row 5 selects rows 2 to 5. If row 5 was selected,
                                // rows 2 to 4 end up deselected.
                                bool selection = row.Selected;
                                int min = Math.Min(previousRow.VisibleIndex, row.VisibleIndex);
                                int max = Math.Max(previousRow.VisibleIndex, row.VisibleIndex);
                                for (int i = min; i <= max; i++)
                                {
                                    this.grid.Rows[i].Selected = !selection;
                                }
                                row.Selected = true;
                            }
                            else
                            {
                                row.Selected = true;
                            }
                        }
                        else if (ctrlPressed)
                        {
                            row.Selected = !row.Selected;
                        }
                        else
                        {
                            this.grid.Selection.Clear();
                            row.Selected = true;
                        }
                    }
                    row.Focused = true;
                }
            }

            /// <summary>
            /// Selects and focuses the cell's row, then focuses the cell's column. A row-only cell,
            /// with a null column, clears the header's focused column instead. When not forced,
            /// drag-and-drop is enabled and the row at the press point is already selected, the
            /// flag is set and nothing changes now. Forced calls, from Cancel and mouse moves, skip
            /// that check and apply the selection unless the flag is still set.
            /// </summary>
            private void UpdateFocusAndSelection(Cell cell, bool force)
            {
                if (
                    !force &&
                    _dragRowStartPoint.HasValue &&
                    grid._impl.DragAndDrop.Enabled)
                {                
                    var rDown = this.grid.HitTests.RowTest(_dragRowStartPoint.Value);
                    if (rDown != null && rDown.Selected)
                    {
                        // prevent deselect on drag & drop
                        _dragPreventSelectionChanging = true;
                    }
                }


                if (!_dragPreventSelectionChanging && cell != null)
                {
                    this.UpdateFocusAndSelection(cell.Row);
                    if (cell.Row != null)
                    {
                        if (cell.Column != null)
                        {
                            cell.Column.Focused = true;
                        }
                        else
                        {
                            if ((cell.Row.Header != null) && (cell.Row.Header.FocusedColumn != null))
                            {
                                cell.Row.Header.FocusedColumn.Focused = false;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Ends a gesture by state. Resizes apply their final size, and a column drag is
            /// dropped at the release point; Cancel follows in each case. A left release over a
            /// column after a column press sorts the column, but only if it is the same sortable
            /// column that was pressed. Lasso and None simply cancel; None is how a deferred click
            /// selection gets applied. Other states are not reset here.
            /// </summary>
            public void DoMouseUp(MouseEventArgs e)
            {
                this.UpdateHotColumn(e.Location);
                this.UpdateHotRow(e.Location);
                switch (this._state)
                {
                    case State.ColumnResize:
                        this.ResizeColumn();
                        this.Cancel();
                        break;
                    case State.RowResize:
                        this.ResizeRow();
                        this.Cancel();
                        break;
                    case State.ColumnDrag:
                        this.EndDragColumn(e.Location);
                        this.Cancel();
                        break;

                    case State.ColumnButtonDown:
                        switch (e.Button)
                        {
                            case MouseButtons.Left:
                                {
                                    var hit = this.grid.HitTest(e.Location);
                                    if (hit == HitTestInfo.Column || hit == HitTestInfo.GroupedColumn)
                                    {
                                        if (!this.startPoint.IsEmpty)
                                        {
                                            var pressedColumn = this.grid.HitTests.ColumnTest(this.startPoint);
                                            var releasedColumn = this.grid.HitTests.ColumnTest(e.Location);
                                            if ((releasedColumn != null) && (releasedColumn == pressedColumn) && releasedColumn.Sortable)
                                            {
                                                GridSort.UpdateSort(releasedColumn);
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                        this.Cancel();
                        break;

                    case State.Lasso:
                        this.Cancel();
                        break;

                    case State.None:
                        this.Cancel();
                        break;
                }

                var cell = this.grid.HitTests.CellTest(e.Location);
                if (cell != null)
                {
                    cell.Invalidate();
                }
            }

            /// <summary>
            /// Runs on every mouse move. The hot cell is set only when edit-in-place is enabled and
            /// no cell is being edited. The partial-text timer is restarted with Stop then Start
            /// for each move over a hot cell and stopped otherwise. Idle moves set the cursor and
            /// may start drag-and-drop or a lasso; captured moves advance or end the active
            /// gesture. Tooltips are updated last, only while idle.
            /// </summary>
            public void DoMouseMove(Point location, Nullable<MouseButtons> buttons)
            {
                this.UpdateHotColumn(location);
                this.UpdateHotRow(location);
                var cell = this.grid.HitTests.CellTest(location);
                var newHotCell = this.grid._impl._editingCell == null && this.grid.EditInPlace.Enabled
                    ? cell 
                    : null;
                SetHotCell(newHotCell);
                if (newHotCell != null)
                {
                    grid._impl._cellPartialTextTimer.Stop();
                    this.grid._impl._cellPartialTextTimer.Start();
                }
                else
                {
                    this.grid._impl._cellPartialTextTimer.Stop();
                }

                SetCurrentCell(cell);
                if (!this.IsCaptured)
                {
                    // Cursor shapes mirror the DoMouseDown rules, so the cursor shows what a press
                    // at this point would do.
                    switch (this.grid.HitTest(location))
                    {
                        case HitTestInfo.ColumnSeparator:
                            {
                                var separatorColumn = this.grid.HitTests.ColumnSeparatorTest(location);
                                if ((separatorColumn != null) && (separatorColumn.Header != null) && (separatorColumn.Header.CanResizeColumns && separatorColumn.Resizable))
                                {
                                    Cursor.Current = System.Windows.Forms.Cursors.VSplit;
                                }
                                break;
                            }
                        case HitTestInfo.RowSeparator:
                            if (this.grid.RowSelector.Resizable)
                            {
                                Cursor.Current = System.Windows.Forms.Cursors.HSplit;
                            }
                            break;
                        case HitTestInfo.CellVerticalSeparator:
                            if ((cell != null)
                                && this.grid.EditInPlace.Enabled
                                && cell.Editable)
                            {
                                Cursor.Current = System.Windows.Forms.Cursors.Arrow;
                            }
                            else if ((cell != null) 
                                    && this.CanResizeCell(cell)
                                    && cell.Column.Resizable 
                                    && cell.Column.Header.CanResizeColumns 
                                    && !cell.Column.Header.Visible)
                            {
                                Cursor.Current = System.Windows.Forms.Cursors.VSplit;
                            }
                            break;
                        case HitTestInfo.CellHorizontalSeparator:
                            if (cell != null && this.grid.EditInPlace.Enabled && cell.Editable)
                            {
                                Cursor.Current = System.Windows.Forms.Cursors.Arrow;
                            }
                            else if (this.grid.RowSelector.Resizable && this.CanResizeCell(cell))
                            {
                                    Cursor.Current = System.Windows.Forms.Cursors.HSplit;
                            }
                            break;
                        default:
                            Cursor.Current = System.Windows.Forms.Cursors.Arrow;
                            // With the left button held and a press recorded, the pointer must
                            // move more than dragDistance on one axis. For example, from
                            // (100,100), a move to (104,103) does nothing, while (106,100)
                            // proceeds. Then drag-and-drop starts if the press selected something
                            // and it is enabled. Otherwise a lasso starts when lasso, selection
                            // and multiple selection are all enabled; otherwise any deferred
                            // selection is applied.
                            if (this._dragRowStartPoint.HasValue && buttons.HasValue && (buttons.Value & MouseButtons.Left) != 0)
                            {
                                var startDrag = _dragRowStartPoint.Value;
                                if (!(Math.Abs(startDrag.X - location.X) > dragDistance || Math.Abs(_dragRowStartPoint.Value.Y - location.Y) > dragDistance))
                                {
                                    break;
                                }
                                if (_dragStartSelected && this.grid._impl.DragAndDrop.Enabled)
                                {
                                    DoDragAndDrop();
                                    break;
                                }
                                else
                                {
                                    if (this.grid.Selection.LassoSelectionEnabled
                                        && this.grid.Selection.Enabled
                                        && this.grid.Selection.MultipleEnabled)
                                    {
                                        BeginLassoSelection(location);
                                        break;
                                    }
                                    else
                                    {
                                        if (!_dragPreventSelectionChanging) break;
                                        this.UpdateFocusAndSelection(this.grid.HitTests.CellTest(_dragRowStartPoint.Value), true);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // Moving without the left button held applies a selection deferred
                                // by the press, so the click behaves as an ordinary click.
                                if (_dragPreventSelectionChanging && _dragRowStartPoint.HasValue)
                                {
                                    this.UpdateFocusAndSelection(this.grid.HitTests.CellTest(_dragRowStartPoint.Value), true);
                                }
                            }
                            break;
                    }
                }
                else
                {
                    // While captured, a move whose buttons are known and lack the left button ends
                    // any press-driven gesture. After Cancel the state is None, so the switch
                    // below does nothing.
                    if (buttons.HasValue 
                        && (buttons.Value & MouseButtons.Left) == 0 
                        && (this._state == State.ColumnResize 
                            || this._state == State.ColumnButtonDown 
                            || this._state == State.ColumnDrag 
                            || this._state == State.RowResize 
                            || this._state == State.Lasso 
                            || this._state == State.DragAndDrop))
                    {
                        this.Cancel();
                    }

                    switch (this._state)
                    {
                        case State.ColumnResize:
                            this.ResizeColumn();
                            break;

                        case State.RowResize:
                            this.ResizeRow();
                            break;

                        // A column press becomes a drag at dragDistance or more on either axis,
                        // and only if the column at the start point is movable. Otherwise it stays
                        // a press, so a release on the same column can still sort it.
                        case State.ColumnButtonDown:
                            if ((Math.Abs(location.X - this.startPoint.X) >= dragDistance) || (Math.Abs(location.Y - this.startPoint.Y) >= dragDistance))
                            {
                                var startColumn = this.grid.HitTests.ColumnTest(this.startPoint);
                                if (startColumn != null && startColumn.Movable)
                                {
                                    this._state = State.ColumnDrag;
                                    this.BeginColumnDrag();
                                }
                            }
                            break;
                        case State.ColumnDrag:
                            this.DoDragColumn(location);
                            break;
                        // Unknown buttons count as the left button being held, so the lasso keeps
                        // growing; a known release ends it.
                        case State.Lasso:
                            if (!buttons.HasValue || (buttons.Value & MouseButtons.Left) != 0)
                            {
                                this.DoLassoSelection(location);
                            }
                            else
                            {
                                Cancel();
                            }
                            break;

                        // Drag-and-drop ends once the left button is reported released.
                        case State.DragAndDrop:
                            if (buttons.HasValue && (buttons.Value & MouseButtons.Left) == 0)
                            {
                                this.Cancel();
                            }
                            break;
                    }
                }

                // Tooltips update only when idle and a tooltip object exists. Entering a different
                // cell shows its message for the configured duration. If the new cell has no
                // message, the previous cell's tooltip is hidden when it had one. Leaving all
                // cells hides the tooltip.
                if (!this.IsCaptured && this.grid._impl._tooltips != null && this.grid.Tooltips.TooltipEnabled)
                {
                    if (cell != null && !Object.Equals(cell, this.grid.Tooltips.CurrentCell))
                    {
                        var s = cell.TooltipMessage;
                        if (!string.IsNullOrEmpty(s))
                        {
                            this.grid.Tooltips.ShowTooltip(cell, s, this.grid.Tooltips.TooltipDuration);
                        }
                        else if (this.grid.Tooltips.CurrentCell != null &&
                                 !string.IsNullOrEmpty(this.grid.Tooltips.CurrentCell.TooltipMessage))
                        {
                            this.grid.Tooltips.HideTooltip();
                        }
                    }
                    if (cell == null)
                    {
                        this.grid.Tooltips.HideTooltip();
                    }
                }
            }

            /// <summary>
            /// Outside design mode, it sets DragAndDrop before starting the grid's drag, so
            /// IsCaptured is true during it. The deferred-selection flag is cleared in all cases,
            /// so the pressed multi-selection is kept.
            /// </summary>
            private void DoDragAndDrop()
            {
                if (!this.grid.DesignMode)
                {
                    this._state = State.DragAndDrop;
                    this.grid._impl.DoDragDrop();
                }
                this._dragPreventSelectionChanging = false;
            }

            /// <summary>
            /// Outside design mode, it fires the lasso-begin event with the current bounds, and a
            /// handler can cancel it. If not cancelled, any previous timer is replaced by a 10 ms
            /// timer that feeds the cursor position to DoLassoSelection, so the lasso keeps
            /// updating even when no mouse moves arrive. The state becomes Lasso before the first
            /// update at the given location.
            /// </summary>
            private void BeginLassoSelection(Point location)
            {
                if (!this.grid.DesignMode)
                {
                    var cancel = this.grid._impl.FireLassoSelectionBegin(this.LassoBounds);

                    if (!cancel)
                    {
                        if (this._dragRowTimer != null)
                        {
                            this._dragRowTimer.Dispose();
                            this._dragRowTimer = null;
                        }
                        this._dragRowTimer = new System.Windows.Forms.Timer();
                        this._dragRowTimer.Interval = 10;
                        this._dragRowTimer.Tick += delegate
                        {
                            this.DoLassoSelection(this.grid.PointToClient(Cursor.Position));
                        };
                        this._dragRowTimer.Start();

                        this._state = State.Lasso;
                        this.DoLassoSelection(location);
                    }
                }
            }
        }
    }
}
