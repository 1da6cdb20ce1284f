/*
 * Represents one grid cell addressed by a row and a column. Reads and writes of its value and text
 * go through small task objects: each has a static Execute that is called directly when there is
 * no dispatcher or no synchronization is required, and otherwise the task is handed to the
 * dispatcher's SyncDispatch. Focus, editability and the search for neighbouring editable cells are
 * worked out from the row's and column's own state. Redraw, blinking and refresh are forwarded to
 * the grid and to the row's node.
 */
using System;
using Cysavan.Wpf.Data;
using Cysavan.Wpf.Threading;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Cysavan.Wpf.Converters;
using Cysavan.Wpf.Internal;

namespace Cysavan.Wpf.Controls
{
    public sealed class Cell
    {
        /// <summary>
        /// Shared last-resort converter for SetCellText, used when neither the column nor the field
        /// provides a converter.
        /// </summary>
        private static readonly GenericValueConverter GenericConverter = new GenericValueConverter();

        internal readonly Column _column;
        /// <summary>
        /// Null for cells built with the column-only constructor; most members check for this and
        /// fall back to null, false or zero.
        /// </summary>
        internal readonly Row _row;

        internal Cell(Column column)
        {
            _column = column;
        }

        internal Cell(Row row, Column column)
        {
            _row = row;
            _column = column;
        }

        public object Value
        {
            get
            {
                if (DispatcherProvider.Dispatcher == null || !DispatcherProvider.Dispatcher.SynchronizationRequired)
                    return GetCellValue.Execute(this);

                // The result is read from the task after SyncDispatch returns, so this path relies
                // on the dispatch having run the task by then.
                var task = new GetCellValue(this);
                DispatcherProvider.Dispatcher.SyncDispatch(task);
                return task.Value;
            }
            set
            {
                if (DispatcherProvider.Dispatcher == null || !DispatcherProvider.Dispatcher.SynchronizationRequired)
                {
                    SetCellValue.Execute(this, value);
                    return;
                }

                var action = new SetCellValue(this, value);
                DispatcherProvider.Dispatcher.SyncDispatch(action);
            }
        }

        public string Text
        {
            // Reads directly through DataHelper from the row's node and the column, without the
            // dispatcher check the setter uses.
            get { return DataHelper.GetText(_row._node, _column); }
            set
            {
                if (DispatcherProvider.Dispatcher == null || !DispatcherProvider.Dispatcher.SynchronizationRequired)
                {
                    SetCellText.Execute(this, value);
                    return;
                }

                var task = new SetCellText(this, value);
                DispatcherProvider.Dispatcher.SyncDispatch(task);
            }
        }

        public Row Row
        {
            get { return _row; }
        }

        public Column Column
        {
            get { return _column; }
        }

        public bool Focused
        {
            get
            {
                if (_row == null || !_row.Visible || _column == null || !_column.Visible)
                    return false;

                // A row whose node has no private context counts as not being in a grid, so it
                // cannot be focused.
                var grid = _row._node.PrivateContext != null
                    ? _row._node.PrivateContext.Grid
                    : null;
                return grid != null && _row.Focused && _column.Focused;
            }
            set
            {
                if (value)
                {
                    var grid = _row != null && _row._node.PrivateContext != null
                        ? _row._node.PrivateContext.Grid
                        : null;
                    if (_row != null && _row.Visible && _column != null && _column.Visible && grid != null)
                    {
                        _row.Focused = true;
                        _column.Focused = true;
                    }
                }
                else if (Focused)
                {
                    _row.Focused = false;
                    _column.Focused = false;
                }
            }
        }

        public IDataField DataField
        {
            get
            {
                var accessor = _row != null ? _row._node.DataAccessor : null;

                IDataField field = null;
                if (accessor != null && _column != null)
                {
                    // Accessors that support identifiers are indexed by the column's Id; all
                    // others by the column's Index.
                    field = accessor.SupportsIdentifiers
                        ? accessor[_column.Id]
                        : accessor[_column.Index];
                }

                return field;
            }
        }

        public bool Editable
        {
            get
            {
                var field = DataField;
                var grid = _row != null ? _row.Grid : null;
                if (field == null || _column == null || grid == null)
                    return false;

                // Both conditions must hold: the field must not be read-only and the column must
                // allow editing.
                return !field.Readonly && _column.Editable;
            }
        }

        internal Cell PrevEditableCell
        {
            get
            {
                var result = default(Cell);

                if (_row != null && _column != null && _row.Visible)
                {
                    var columnIndex = _column.VisibleIndex;
                    // Walks rows upward from this row; in this row only the columns left of the
                    // current one are checked.
                    for (var rowIndex = _row.VisibleIndex; rowIndex >= 0 && result == null; rowIndex--)
                    {
                        var row = _row.Grid.Rows[rowIndex];
                        // The search stops at the first row whose IsAddDataRowIndirectly differs
                        // from this row's, so it never crosses into rows of the other kind.
                        if (_row._node.IsAddDataRowIndirectly != row._node.IsAddDataRowIndirectly)
                            break;

                        var columns = _column.Header.VisibleColumns;
                        for (var i = columnIndex - 1; i >= 0 && result == null; i--)
                        {
                            // The range check turns an out-of-range index into a null column.
                            var column = i >= 0 && i < columns.Count ? columns[i] : null;
                            var cell = row[column];
                            if (cell.Editable)
                                result = cell;
                        }
                        // The next row is scanned from its last visible column. Its first index is
                        // Count, which the range check at the lookup turns into a null column.
                        // With 3 visible columns and the current column at index 1, this row
                        // checks index 0 and earlier rows check 3, 2, 1, 0.
                        columnIndex = columns.Count + 1;
                    }
                }

                var grid = _row != null ? _row.Grid : null;
                return grid == null
                    ? result
                    : grid.Internal.FirePrevEditableCell(this, result);
            }
        }

        internal Cell NextEditableCell
        {
            get
            {
                var result = default(Cell);

                if (_row != null && _column != null && _row.Visible)
                {
                    var columnIndex = _column.VisibleIndex;
                    for (var rowIndex = _row.VisibleIndex; rowIndex < _row.Grid.Rows.Count && result == null; rowIndex++)
                    {
                        var row = _row.Grid.Rows[rowIndex];
                        if (_row._node.IsAddDataRowIndirectly != row._node.IsAddDataRowIndirectly)
                            break;

                        // Only columns right of the current one are checked in this row.
                        for (var i = columnIndex + 1; i < _column.Header.VisibleColumns.Count && result == null; i++)
                        {
                            var column = _column.Header.VisibleColumns[i];
                            var cell = row[column];
                            if (cell.Editable)
                                result = cell;
                        }
                        // Setting -1 makes every following row start at column 0. With 4 visible
                        // columns and the current column at 2, this row checks index 3, and later
                        // rows check 0 to 3.
                        columnIndex = -1;
                    }
                }

                var grid = _row != null ? _row.Grid : null;
                return grid == null
                    ? result
                    : grid.Internal.FireNextEditableCell(this, result);
            }
        }

        public override bool Equals(object obj)
        {
            var cell = obj as Cell;
            if (cell == null)
                return false;
            // Equality uses the row node's key and the column's internal key. When one part is
            // null in both cells, only the other part is compared. Cells whose parts differ in
            // nullness are never equal.
            if (_row != null && cell._row != null && _column != null && cell._column != null)
                return Equals(_row._node._key, cell._row._node._key) && Equals(_column.Internal._key, (cell)._column.Internal._key);
            if (_row != null && cell._row != null && _column == null && cell._column == null)
                return Equals(_row._node._key, cell._row._node._key);
            if (_row == null && cell._row == null && _column != null && cell._column != null)
                return Equals(_column.Internal._key, (cell)._column.Internal._key);
            return _row == null && cell._row == null && _column == null && cell._column == null;
        }

        public override int GetHashCode()
        {
            var hash = _column != null ? _column.Internal._key.GetHashCode() : 0;
            // Uses the same keys as Equals, with 0 for a missing part. A cell with only a column
            // gives columnHash * 397, and one with only a row gives the row key's hash.
            return (hash * 397) ^ (_row != null && _row._node != null ? _row._node._key.GetHashCode() : 0);
        }

        public void Update()
        {
            if (_row == null || _column == null)
                return;

            var field = DataField;
            if (field != null)
                _row._node.Update(field, false);
        }

        public void Invalidate()
        {
            var grid = _row != null ? _row.Grid : null;
            if (grid != null)
                grid.Internal.InvalidateCell(_row._node, _column);
        }

        public void EnsureVisible()
        {
            if (_row != null)
                _row.EnsureVisible();
            if (_column != null)
                _column.EnsureVisible();
        }

        public void Blink(TimeSpan duration, Brush brush)
        {
            var grid = _row != null ? _row.Grid : null;
            if (grid != null)
                grid.Internal.BeginBlink(_row._node, _column, duration, brush);
        }

        public TimeSpan RemainingBlinkingTime
        {
            get
            {
                // Stays zero when the cell is not attached to a grid.
                var result = TimeSpan.Zero;

                var grid = _row != null ? _row.Grid : null;
                if (grid != null)
                    result = grid.Internal.RemainingBlinkTime(_row._node, _column);

                return result;
            }
        }

        private sealed class GetCellValue : ITask
        {
            private readonly Cell _cell;
            private object _value;

            public GetCellValue(Cell cell)
            {
                _cell = cell;
            }

            public object Value
            {
                get { return _value; }
            }

            public void Execute()
            {
                _value = Execute(_cell);
            }

            public static object Execute(Cell cell)
            {
                IDataField field = cell.DataField;
                // Returns null when the cell has no field, for example when it has no row.
                return field == null ? null : field.Value;
            }
        }

        private sealed class SetCellValue : ITask
        {
            private readonly Cell _cell;
            private readonly object _value;

            public SetCellValue(Cell cell, object value)
            {
                _cell = cell;
                _value = value;
            }

            public void Execute()
            {
                Execute(_cell, _value);
            }

            public static void Execute(Cell cell, object value)
            {
                var field = cell.DataField;
                // Writes to a missing or read-only field are silently ignored.
                if (field == null)
                    return;
                if (field.Readonly)
                    return;
                field.Value = value;
                // The cell is redrawn right after the write. The explicit node Update is skipped
                // when the data object implements INotifyPropertyChanged, so only other data
                // objects get it.
                cell.Invalidate();
                if (field.DataAccessor != null)
                    if (field.DataAccessor.DataObject is INotifyPropertyChanged)
                        return;
                cell.Update();
            }
        }

        private sealed class SetCellText : ITask
        {
            private readonly Cell _cell;
            private readonly string _text;

            public SetCellText(Cell cell, string text)
            {
                _cell = cell;
                _text = text;
            }

            public void Execute()
            {
                Execute(_cell, _text);
            }

            public static void Execute(Cell cell, string text)
            {
                var field = cell.DataField;
                if (field == null)
                    return;

                // Converter precedence is column, then field, then the shared generic converter.
                var converter = (cell._column != null ? cell._column.ValueConverter : null) ?? field.ValueConverter ?? GenericConverter;

                try
                {
                    // Converts back to the field's type, with the data object as the converter
                    // parameter and the current culture. A result of Binding.DoNothing leaves the
                    // field unchanged.
                    var value = converter.ConvertBack(text, field.FieldType, field.DataAccessor.DataObject, CultureInfo.CurrentCulture);
                    if (!Equals(Binding.DoNothing, value))
                        field.Value = value;
                }
                catch (Exception)
                {
                    // Conversion or assignment errors are rethrown unchanged to the caller of the
                    // Text setter.
                    throw;
                }
            }
        }
    }
}
