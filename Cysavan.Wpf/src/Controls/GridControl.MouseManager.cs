using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Cysavan.Wpf.Controls.Primitives;
using Cysavan.Wpf.Internal;

namespace Cysavan.Wpf.Controls
{
    partial class GridControl
    {
        internal partial class GridMouseManager
        {
            /// <summary>
            /// The gesture the mouse manager is in.
            /// </summary>
            internal enum State
            {
                None,
                ColumnResize,
                RowResize,
                ColumnDrag,
                ColumnButtonDown,
                Lasso,
                DragAndDrop
            }

            /// <summary>
            /// Any gesture other than None holds the mouse.
            /// </summary>
            public bool IsCaptured
            {
                get { return _state != State.None; }
            }

            public bool IsCursorOverriden
            {
                get { return _isCursorOverriden; }
            }

            /// <summary>
            /// Shows the cursor over the grid, and while the grid holds the mouse, everywhere;
            /// null restores the normal cursor.
            /// </summary>
            public void OverrideCursor(Cursor cursor)
            {
                _grid.Cursor = cursor;
                _isCursorOverriden = cursor != null;
            }

            /// <summary>
            /// Starts a resize from the pointer's position and holds the mouse for it. A gesture
            /// already in progress is not replaced.
            /// </summary>
            private void BeginResize(State state)
            {
                if (!IsCaptured)
                {
                    _state = state;
                    _startResizePoint = Mouse.GetPosition(_grid);
                    _grid._impl.IsMouseCaptured = true;
                    _grid.CaptureMouse();
                }
            }

            /// <summary>
            /// Ends the gesture in progress and releases the mouse. A selection change held back
            /// for a possible drag of selected rows is applied now.
            /// </summary>
            public void Cancel()
            {
                if (_dragPreventSelectionChanging && _dragRowStartPoint.HasValue)
                {
                    _dragPreventSelectionChanging = false;
                    UpdateFocusAndSelection(_grid.HitTests.CellTest(_dragRowStartPoint.Value), true);
                }

                _startResizePoint = new Point();
                _resizingRow = null;
                _resizingRowInitialHeight = 0;
                _resizingColumn = null;
                _resizingColumnInitialWidth = 0;
                _initialWidths.Clear();
                _dragPreventSelectionChanging = false;
                _dragStartSelected = false;
                CancelColumnDragging();
                CancelLassoSelection();
                _state = State.None;

                if (_grid._impl.IsMouseCaptured)
                {
                    _grid._impl.IsMouseCaptured = false;
                    _grid.ReleaseMouseCapture();
                }
            }

            public void CloseFilter()
            {
                if (_columnFilter != null && _columnFilter.IsOpen)
                {
                    _columnFilter.IsOpen = false;
                }
            }

            /// <summary>
            /// A cell's edges resize its column or row only while nothing is being edited and the
            /// cell itself cannot be edited.
            /// </summary>
            private bool CanResizeCell(Cell cell)
            {
                return cell != null && cell._row != null && cell._column != null && cell._column.Header != null
                       && _grid._impl.EditingCell == null && !(_grid.DataSettingsAllowEdit && cell.Editable);
            }

            /// <summary>
            /// The width follows the distance from the press point, not the last move.
            /// </summary>
            private void ResizeColumn()
            {
                if (_resizingColumn != null)
                {
                    var point = Mouse.GetPosition(_grid);
                    _resizingColumn.Width = Math.Max(0, _resizingColumnInitialWidth + point.X - _startResizePoint.X);
                }
            }

            private void ResizeRow()
            {
                if (_resizingRow != null)
                {
                    var point = Mouse.GetPosition(_grid);
                    _resizingRow.Height = Math.Max(0, _resizingRowInitialHeight + point.Y - _startResizePoint.Y);
                }
            }

            /// <summary>
            /// A press on a cell: on the add-new row it starts a new row, on an editable cell it
            /// starts editing, elsewhere it focuses and selects and may start a drag or a lasso.
            /// </summary>
            private void DoCellLButtonDown(MouseEventArgs e, Cell cell, Point position)
            {
                if (cell == null)
                {
                    _dragRowStartPoint = position;
                    return;
                }

                var indicator = cell.Row != null ? cell.Row.DataAccessor as Impl.BindingListAddHandler.DataIndicatorAccessor : null;
                if (indicator != null)
                {
                    indicator.BeginAddRow();
                }
                else if (_grid.DataSettingsAllowEdit && cell.Editable)
                {
                    UpdateFocusAndSelection(cell, true);
                    _grid.BeginEdit();
                }
                else
                {
                    _dragRowStartPoint = position;
                    UpdateFocusAndSelection(cell, false);
                    _dragStartSelected = true;
                }
            }

            /// <summary>
            /// Click selection of a row by the keyboard state: Shift selects the range from the
            /// focused row, Ctrl toggles, a plain click selects only this row. The row is focused
            /// in the end.
            /// </summary>
            private void UpdateFocusAndSelection(Row row)
            {
                if (row == null)
                {
                    return;
                }

                var ctrl = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
                if (!_grid.SettingsSelection.MultipleEnabled)
                {
                    var selected = row.Selected;
                    _grid.Selection.Clear();
                    row.Selected = !ctrl || !selected;
                }
                else if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)
                {
                    var previous = _grid.FocusedRow;
                    if (previous != null)
                    {
                        var selected = row.Selected;
                        var first = Math.Min(previous.VisibleIndex, row.VisibleIndex);
                        var last = Math.Max(previous.VisibleIndex, row.VisibleIndex);
                        for (var i = first; i <= last; i++)
                        {
                            _grid.Rows[i].Selected = !selected;
                        }
                    }
                    row.Selected = true;
                }
                else if (ctrl)
                {
                    row.Selected = !row.Selected;
                }
                else
                {
                    _grid.Selection.Clear();
                    row.Selected = true;
                }

                if (row.Visible)
                {
                    row.Focused = true;
                }
            }

            /// <summary>
            /// With drag and drop enabled, a press on a selected row holds the selection change
            /// back, so the selected rows can be dragged; Cancel applies it later with force. The
            /// cell's column takes the focus.
            /// </summary>
            private void UpdateFocusAndSelection(Cell cell, bool force)
            {
                if (!force && _dragRowStartPoint.HasValue && _grid.DragAndDropEnabled)
                {
                    var pressed = _grid.HitTests.RowTest(_dragRowStartPoint.Value);
                    if (pressed != null && pressed.Selected)
                    {
                        _dragPreventSelectionChanging = true;
                    }
                }

                if (!_dragPreventSelectionChanging && cell != null && cell.Row != null)
                {
                    UpdateFocusAndSelection(cell.Row);
                    if (cell.Column != null)
                    {
                        cell.Column.Focused = true;
                    }
                    else if (cell.Row.Header != null && cell.Row.Header.FocusedColumn != null)
                    {
                        cell.Row.Header.FocusedColumn.Focused = false;
                    }
                }
            }

            /// <summary>
            /// Moves the dragged column with the pointer and shows where it would land: insertion
            /// arrows, or a delete mark when dropping would hide it.
            /// </summary>
            private void DoDragColumn(Point location)
            {
                if (_draggingColumn == null)
                {
                    return;
                }

                var bounds = _draggingImageBounds;
                bounds.Offset(location.X - _startResizePoint.X, location.Y - _startResizePoint.Y);
                _grid._draggingColumn.Arrange(bounds);

                var image = _grid._draggingImage;
                if (MakeColumnInvisible())
                {
                    image.Image = DraggingImageControl.ImageType.ImageDelete;
                    var size = image.ImageSize;
                    image.Arrange(new Rect(bounds.X + (bounds.Width - size.Width) / 2, bounds.Y + (bounds.Height - size.Height) / 2, size.Width, size.Height));
                    image.Visibility = Visibility.Visible;
                }
                else if (CanShowInsertionArrows())
                {
                    var target = _grid.HitTests.ColumnVisibleBoundsTest(location);
                    if (target.IsEmpty)
                    {
                        bool after;
                        Column column;
                        HitGroupIndexTest(location, out after, out column, out target);
                        var header = _grid.HitTests.HeaderVisibleBoundsTest(location);
                        target.Y = header.Y;
                        target.Height = _draggingColumn.Header.GroupPanelHeight;
                        if (after)
                        {
                            target.X = target.Right;
                        }
                    }
                    else if (location.X >= target.X + target.Width / 2)
                    {
                        target.X = target.Right;
                    }

                    image.Image = DraggingImageControl.ImageType.ArrowUpDown;
                    var size = image.ImageSize;
                    image.Arrange(new Rect(target.X - size.Width / 2, target.Y - size.Height / 2, size.Width, target.Height + size.Height));
                    image.Visibility = Visibility.Visible;
                }
                else
                {
                    image.Visibility = Visibility.Hidden;
                }

                _dragColumnTimer.Stop();
                _dragColumnTimer.Start();
            }

            /// <summary>
            /// The column at the left edge of the column panel when it is partly scrolled out,
            /// else the one before it; null when there is nothing left to scroll to.
            /// </summary>
            private Column LeftDraggingColumnToEnsureVisible()
            {
                var header = _draggingColumn.Header;
                var point = new Point(Helper.HierarchicalIndent(_grid, header.Level - 1) + (_grid.RowSelectorVisible ? Math.Max(0, _grid.RowSelectorWidth) : 0),
                    _draggingHeaderRectangle.Bottom - header.ColumnPanelHeight / 2);
                var column = _grid.HitTests.ColumnTest(point);
                if (column == null)
                {
                    return null;
                }

                if (_grid.HitTests.ColumnVirtualBoundsTest(point).X < _grid.HitTests.ColumnVisibleBoundsTest(point).X)
                {
                    return column;
                }

                return column.VisibleIndex > 0 ? header.VisibleColumns[column.VisibleIndex - 1] : null;
            }

            /// <summary>
            /// The column at the right edge of the grid when it is partly scrolled out, else the
            /// one after it.
            /// </summary>
            private Column RightDraggingColumnToEnsureVisible()
            {
                var header = _draggingColumn.Header;
                var point = new Point(_grid.ActualWidth - 1, _draggingHeaderRectangle.Bottom - header.ColumnPanelHeight / 2);
                var column = _grid.HitTests.ColumnTest(point);
                if (column == null)
                {
                    return null;
                }

                if (_grid.HitTests.ColumnVirtualBoundsTest(point).Right > _grid.HitTests.ColumnVisibleBoundsTest(point).Right)
                {
                    return column;
                }

                return column.VisibleIndex + 1 < header.VisibleColumns.Count ? header.VisibleColumns[column.VisibleIndex + 1] : null;
            }

            /// <summary>
            /// Popups open to the left of their target on systems set up for right-handed pen
            /// input. While this scope lasts, popups open the usual way.
            /// </summary>
            internal sealed class Win8SetPopupAlignmentFix : IDisposable
            {
                private static readonly FieldInfo MenuDropAlignment = typeof(SystemParameters).GetField("_menuDropAlignment", BindingFlags.NonPublic | BindingFlags.Static);
                private readonly bool _changed;

                public Win8SetPopupAlignmentFix()
                {
                    if (SystemParameters.MenuDropAlignment && MenuDropAlignment != null)
                    {
                        MenuDropAlignment.SetValue(null, false);
                        _changed = true;
                    }
                }

                public void Dispose()
                {
                    if (_changed)
                    {
                        MenuDropAlignment.SetValue(null, true);
                    }
                }
            }
        }
    }
}
