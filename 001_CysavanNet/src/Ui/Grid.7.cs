/*
 * Defines the event-argument types the grid passes to handlers of its cell, header, column and row
 * events, plus pieces of the grid's inner implementation and its data-connection settings.
 * GridCellBeginEditEventArgs.DoBeginEdit runs an in-place edit. It resolves an editor, runs it
 * through a WindowsFormsEditorService, writes the result back to the cell and then raises the
 * end-edit event through the grid's implementation. GridCellEndEditEventArgs.DoEndEdit then moves
 * editing on to the next or previous editable cell after Enter, Tab or Shift+Tab. The nested
 * DataField wraps each field of a data row so that editing goes through an editor found for that
 * field. GridDataConnection forwards edit permissions and row lookup to the grid's implementation,
 * dispatching the call when the dispatcher reports that synchronization is required.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections;
using Cysavan.Net.Data;
using Cysavan.Net.Editors;
using Cysavan.Net.Internal.EditInPlace;
using Cysavan.Net.Threading;

namespace Cysavan.Net.Ui
{
    #region EventArgs

    /// <summary>
    /// Signals release of event indicating action on grid cell.
    /// </summary>
    /// <seealso cref="Grid.CellBeginEdit"/>
    /// <seealso cref="Grid.CellClick"/>
    /// <seealso cref="Grid.CellDblClick"/>
    /// <seealso cref="Grid.CellFormatting"/>
    /// <seealso cref="Grid.CellHover"/>
    /// <seealso cref="Grid.CellMouseDown"/>
    /// <seealso cref="Grid.CellMouseLeave"/>
    /// <seealso cref="Grid.CellMouseMove"/>
    /// <seealso cref="Grid.CellMouseUp"/>
    /// <seealso cref="Grid.CellMouseWheel"/>
    /// <seealso cref="Grid.CellToolTipTextNeeded"/>
    /// <seealso cref="Grid.CellValuePushed"/>
    /// <seealso cref="Grid.CellParsing"/>
    public sealed class GridCellEventArgs : EventArgs
    {
        /// <summary>
        /// Both references are fixed at construction; handlers only read them through the
        /// properties below.
        /// </summary>
        private readonly Cell cell;
        private readonly Grid grid;

        /// <summary>
        /// Initializes new instance of GridCellEventArgs class.
        /// </summary>
        public GridCellEventArgs(Grid grid, Cell cell)
        {
            // Stored as passed; the constructor does not check either argument for null.
            this.grid = grid;
            this.cell = cell;
        }

        /// <summary>
        /// Returns source grid.
        /// </summary>
        public Grid Grid { get { return grid; } }

        /// <summary>
        /// Returns cell.
        /// </summary>
        public Cell Cell { get { return cell; } }
    }

    /// <summary>
    /// Provides ability to manage inplace editing of inidividual cell.
    /// </summary>
    /// <seealso cref="Grid.CellBeginEdit"/>
    public sealed class GridCellBeginEditEventArgs : EventArgs
    {
        private readonly Cell cell;
        private readonly Grid grid;
        /// <summary>
        /// Reason, editor and location stay writable, so a handler can change how DoBeginEdit will
        /// edit the cell before calling it.
        /// </summary>
        private StartEditReason reason;
        private UITypeEditor editor;

        private bool handled;
        private Point location;

        /// <summary>
        /// Intializes new instance of GridCellBeginEditEventArgs class.
        /// </summary>
        public GridCellBeginEditEventArgs(Grid grid, Cell cell, StartEditReason reason, UITypeEditor editor, Point location)
        {
            // The editor may be null here; DoBeginEdit can then pick a text editor for
            // string-typed fields.
            this.cell = cell;
            this.grid = grid;
            this.reason = reason;
            this.editor = editor;
            this.location = location;
        }

        /// <summary>
        /// Returns source grid.
        /// </summary>
        public Grid Grid { get { return grid; } }

        /// <summary>
        /// Returns cell.
        /// </summary>
        public Cell Cell { get { return cell; } }

        /// <summary>
        /// Returns reason of begin edit action.
        /// </summary>
        public StartEditReason Reason { get { return reason; } set { reason = value; } }

        /// <summary>
        /// Provides editor for cell content.
        /// </summary>
        public UITypeEditor Editor
        {
            get { return editor; }
            set { editor = value; }
        }

        /// <summary>
        /// Returns mouse location of event.
        /// </summary>
        public Point Location
        {
            get { return location; }
            set { location = value; }
        }

        /// <summary>
        /// Indicates whether handling of begin edit event is done.
        /// </summary>
        public bool Handled { get { return handled; } set { handled = value; } }

        /// <summary>
        /// Runs the whole in-place edit synchronously and returns only when the editor is done. It
        /// opens an editor service over the cell's virtual bounds, records the active service and
        /// cell on the grid implementation, and runs either the extended editor or the standard
        /// UITypeEditor path. It then restores hover state and finally raises the end-edit event
        /// with the stop reason the service reports.
        /// </summary>
        public void DoBeginEdit()
        {
            // Stays null unless the using block reaches its last statement, so an exception that
            // is caught below never leads to a CellEndEdit event.
            StopEditReason? endEditReason = null;
            Form toBeDeactivated = null;
            // While a drop-down or modal editor is open, reactivation of the owning form stops the
            // edit. The disposal check keeps a closed grid from being touched.
            EventHandler activatedHandler = (a, e) =>
            {
                if (!grid.IsDisposed)
                    grid.impl.StopEdit();
            };

            try
            {
                using (WindowsFormsEditorService editorService = new WindowsFormsEditorService(grid,
                    editor, cell.VirtualBounds, false, cell, grid.EditInPlace.NavigationEnabled))
                {
                    // Walks up the parent chain and stops at the first Form found; a grid with no
                    // Form ancestor gets no activation handler.
                    for (Control parent = grid.Parent; parent != null; parent = parent.Parent)
                    {
                        if ((toBeDeactivated = parent as Form) != null)
                            break;
                    }

                    if (toBeDeactivated != null)
                    {
                        toBeDeactivated.Activated += activatedHandler;
                    }

                    // Publishes the active service and cell on the implementation for the duration
                    // of the edit; both are cleared again below and in the finally block.
                    grid.impl.editorService = editorService;
                    grid.impl.editingCell = cell;

                    // A null editor on a field whose type is string or StringBuilder gets a
                    // ConvertibleValueEditor. The assignment replaces the editor field, so the
                    // end-edit event also receives this editor.
                    if (editor == null)
                    {
                        IDataField dataField = cell.DataField;
                        if (dataField != null)
                        {
                            if (Equals(typeof(string), dataField.FieldType) ||
                                Equals(typeof (StringBuilder), dataField.FieldType))
                            {
                                editor = new ConvertibleValueEditor();
                            }
                        }
                    }

                    // An extended editor takes over the whole cell edit; only plain UITypeEditors
                    // go through the edit-style logic below.
                    UITypeEditorEx uiTypeEditorEx = editor as UITypeEditorEx;

                    if (uiTypeEditorEx != null)
                    {
                        uiTypeEditorEx.EditCell(editorService, cell, reason);
                    }
                    else
                    {
                        UITypeEditorEditStyle editStyle = editor == null ? 
                            UITypeEditorEditStyle.None :
                        editor.GetEditStyle(editorService);

                        // With DropDownTextEditor on, a drop-down or modal editor opens only when
                        // the click lands in a button strip at the right edge of the cell; any
                        // other click falls back to style None.
                        if (grid.EditInPlace.DropDownTextEditor)
                        {
                            if (Equals(UITypeEditorEditStyle.DropDown, editStyle) ||
                                Equals(UITypeEditorEditStyle.Modal, editStyle))
                            {
                                // The strip is as wide as a vertical scroll bar but never wider
                                // than the cell. Example: bounds X=100, Width=80 and a scroll bar
                                // width of 17 give a strip from X=163 to 179, so a click at X=120
                                // turns the style into None.
                                int width = SystemInformation.VerticalScrollBarWidth;

                                width = Math.Min(width, cell.VirtualBounds.Width);

                                Rectangle buttonRectangle = cell.VirtualBounds;

                                buttonRectangle.X = buttonRectangle.Right - width;
                                buttonRectangle.Width = width;

                                if (!buttonRectangle.Contains(location))
                                {
                                    editStyle = UITypeEditorEditStyle.None;
                                }
                            }
                        }

                        // All three UITypeEditorEditStyle values take the same path; the style
                        // only matters through the demotion above and through the editor's own
                        // behaviour.
                        switch (editStyle)
                        {
                            case UITypeEditorEditStyle.None:
                            case UITypeEditorEditStyle.Modal:
                            case UITypeEditorEditStyle.DropDown:
                                if (editor != null)
                                {
                                    var cellValue = cell.Value;

                                    // The cell is repainted before the editor opens and again
                                    // afterwards, provided the grid still exists.
                                    cell.Invalidate();

                                    // EditValue blocks until the editor closes and returns either
                                    // the old value or a new one.
                                    var editedValue = editor.EditValue(editorService, cellValue);

                                    if (!grid.IsDisposed)
                                    {
                                        cell.Invalidate();

                                        // This compares references, so a boxed value type that
                                        // comes back as a new box counts as changed and is written
                                        // back.
                                        if (editedValue != cellValue)
                                        {
                                            bool needUpdateTrigger = true;

                                            // A null result for a cell whose old value was a
                                            // non-null value type is not written, so such a cell
                                            // keeps its value rather than receiving null.
                                            if (cellValue != null && cellValue is ValueType && editedValue == null)
                                            {
                                                needUpdateTrigger = false;
                                            }

                                            if (needUpdateTrigger)
                                            {
                                                cell.Value = editedValue;

                                                // Only widens: the column grows to the cell's
                                                // optimal width when it is narrower, and is never
                                                // shrunk.
                                                if (grid.EditInPlace.AdjustAfterEdit &&
                                                    cell.Column != null && cell.Column.Width < cell.OptimalWidth)
                                                {
                                                    cell.Column.Width = cell.OptimalWidth;
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                    }

                    // The editing cell is cleared before the repaint, so the cell draws in its
                    // normal state.
                    grid.impl.editingCell = null;

                    cell.Invalidate();

                    if (!grid.IsDisposed)
                    {
                        // Recomputes the hot cell from the current cursor position, converted to
                        // client coordinates, because the mouse may have moved while the editor
                        // was open.
                        grid.impl.MouseManager.SetHotCell(grid.HitTests.CellTest(grid.PointToClient(Cursor.Position)));
                    }

                    endEditReason = editorService.StopEditReason;
                }
            }
            catch (Exception error)
            {
                // With cell message images enabled, the exception text is stored as the cell's
                // tooltip message and the exception is swallowed; otherwise it is rethrown
                // unchanged.
                if (grid != null && grid.Tooltips.CellMessageImageEnabled)
                {
                    cell.TooltipMessage = error.ToString();
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                // Runs on success and on failure, so the activation handler is detached and the
                // implementation never keeps a stale service or editing cell.
                if (toBeDeactivated != null)
                {
                    toBeDeactivated.Activated -= activatedHandler;
                }

                grid.impl.editorService = null;
                grid.impl.editingCell = null;
            }

            // Raised only after the editor service has been disposed and the state above cleared.
            if (endEditReason != null)
                grid.impl.FireCellEndEdit(cell, endEditReason.Value, editor);
        }
    }

    /// <summary>
    /// Signals end release of event occured at the end of cell editing.
    /// </summary>
    public sealed class GridCellEndEditEventArgs : EventArgs
    {
        private readonly Grid grid;
        private readonly Cell cell;
        private StopEditReason reason;
        private readonly UITypeEditor editor;
        /// <summary>
        /// Settable by handlers; DoEndEdit does not read it.
        /// </summary>
        private bool handled;

        /// <summary>
        /// Initializes new instance of GridCellEndEditEventArgs class.
        /// </summary>
        public GridCellEndEditEventArgs(Grid grid, Cell cell, StopEditReason reason, UITypeEditor editor)
        {
            this.grid = grid;
            this.cell = cell;
            this.reason = reason;
            this.editor = editor;
        }

        /// <summary>
        /// Returns source grid.
        /// </summary>
        public Grid Grid { get { return grid; } }

        /// <summary>
        /// Returns source cell.
        /// </summary>
        public Cell Cell { get { return cell; } }

        /// <summary>
        /// Returns editor object, which finishes edit.
        /// </summary>
        public UITypeEditor Editor { get { return editor; } }

        /// <summary>
        /// Returns reason cell editing ends.
        /// </summary>
        public StopEditReason Reason { get { return reason; } set { reason = value; } }

        /// <summary>
        /// Indicates whether handling of end cell edit event is done.
        /// </summary>
        public bool Handled { get { return handled; } set { handled = value; } }

        /// <summary>
        /// Continues navigation after an edit. It needs the cell's row to belong to a grid with
        /// navigation enabled and no data source set on its implementation. Enter and Tab move to
        /// the next editable cell and Shift+Tab to the previous one; every other reason, or having
        /// no such cell, ends without further action.
        /// </summary>
        public void DoEndEdit()
        {
            if (cell != null && cell.Row != null && cell.Row.Grid != null &&
                cell.Row.Grid.EditInPlace.NavigationEnabled)
            {
                // Navigation is skipped entirely when the grid is bound to a data source.
                if (cell.Row.Grid.impl.DataSource == null)
                {
                    Cell nextEditableCell = null;
                    switch (reason)
                    {
                        case StopEditReason.Enter:
                        case StopEditReason.Tab:
                            nextEditableCell = cell.NextEditableCell;
                            break;
                        case StopEditReason.ShiftTab:
                            nextEditableCell = cell.PrevEditableCell;
                            break;
                    }

                    if (nextEditableCell != null)
                    {
                        // The target cell is scrolled into view first, then edited with reason
                        // Navigation at the current cursor position in client coordinates. This
                        // starts a fresh DoBeginEdit cycle.
                        nextEditableCell.EnsureVisible();
                        nextEditableCell.Edit(StartEditReason.Navigation, grid.PointToClient(Cursor.Position));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Provides access to various header-level events in the grid.
    /// </summary>
    public sealed class GridHeaderEventArgs : EventArgs
    {
        /// <summary>
        /// Neither reference is checked, so a handler may get null if the grid passed null.
        /// </summary>
        private readonly Grid grid;
        private readonly Header header;

        /// <summary>
        /// Intializes new instance GridHeaderEventArgs class.
        /// </summary>
        public GridHeaderEventArgs(Grid grid, Header header)
        {
            this.grid = grid;
            this.header = header;
        }

        /// <summary>
        /// Returns source grid.
        /// </summary>
        public Grid Grid { get { return grid; } }

        /// <summary>
        /// Returns source header.
        /// </summary>
        public Header Header { get { return header; } }
    }

    /// <summary>
    /// Signals release of event indicating action on grid column.
    /// </summary>
    /// <seealso cref="Grid.ColumnClick"/>
    /// <seealso cref="Grid.ColumnDblClick"/>
    /// <seealso cref="Grid.ColumnMouseDown"/>
    /// <seealso cref="Grid.ColumnMouseMove"/>
    /// <seealso cref="Grid.ColumnMouseUp"/>
    public sealed class GridColumnEventArgs : EventArgs
    {
        /// <summary>
        /// Set once in the constructor and exposed read-only.
        /// </summary>
        private readonly Column column;
        private readonly Grid grid;

        /// <summary>
        /// Initializes new instance of GridColumnEventArgs class.
        /// </summary>
        public GridColumnEventArgs(Grid grid, Column column)
        {
            this.grid = grid;
            this.column = column;
        }

        /// <summary>
        /// Returns source grid.
        /// </summary>
        public Grid Grid { get { return grid; } }

        /// <summary>
        /// Returns column being edited.
        /// </summary>
        public Column Column { get { return column; } }
    }

    /// <summary>
    /// Signals release of event indicating action on grid row.
    /// </summary>
    /// <seealso cref="Grid.RowClick"/>
    /// <seealso cref="Grid.RowDblClick"/>
    /// <seealso cref="Grid.RowHover"/>
    /// <seealso cref="Grid.RowMouseDown"/>
    /// <seealso cref="Grid.RowMouseLeave"/>
    /// <seealso cref="Grid.RowMouseMove"/>
    /// <seealso cref="Grid.RowMouseUp"/>
    /// <seealso cref="Grid.RowMouseWheel"/>
    public sealed class GridRowEventArgs : EventArgs
    {
        /// <summary>
        /// Set once in the constructor and exposed read-only.
        /// </summary>
        private readonly Grid grid;
        private readonly Row row;

        /// <summary>
        /// Initializes new instance of GridRowEventArgs class
        /// </summary>
        public GridRowEventArgs(Grid grid, Row row)
        {
            this.grid = grid;
            this.row = row;
        }

        /// <summary>
        /// Returns source grid.
        /// </summary>
        public Grid Grid { get { return grid; } }

        /// <summary>
        /// Returns source row.
        /// </summary>
        public Row Row { get { return row; } }
    }

    /// <summary>
    /// Carries the grid, the cell and an editor that handlers may replace. Only the grid
    /// implementation's assembly can create instances, because the constructor is internal.
    /// </summary>
    public sealed class GridCellEditableEventArgs : EventArgs
    {
        private readonly Grid grid;
        private readonly Cell cell;
        private UITypeEditor editor;

        internal GridCellEditableEventArgs(Grid grid, Cell cell, UITypeEditor editor)
        {
            this.grid = grid;
            this.cell = cell;
            this.editor = editor;
        }

        public Grid Grid { get { return grid; } }
        public Cell Cell { get { return cell; } }
        public UITypeEditor Editor { get { return editor; } set { editor = value; } }
    }

    /// <summary>
    /// Provides state of grid on row updating.
    /// </summary>
    public sealed class GridRowUpdateEventArgs : EventArgs
    {
        /// <summary>
        /// The data field is stored with the row, so a handler can tell which field caused the
        /// update.
        /// </summary>
        private readonly IDataField dataField;

        private readonly Grid grid;
        private readonly Row row;

        /// <summary>
        /// Initializes new instance of GridRowUpdateEventArgs class.
        /// </summary>
        public GridRowUpdateEventArgs(Grid grid, Row row, IDataField dataField)
        {
            this.grid = grid;
            this.row = row;
            this.dataField = dataField;
        }

        /// <summary>
        /// Returns source grid.
        /// </summary>
        public Grid Grid { get { return grid; } }
        /// <summary>
        /// Returns source row.
        /// </summary>
        public Row Row { get { return row; } }
        /// <summary>
        /// Returns source datafield.
        /// </summary>
        public IDataField DataField { get { return dataField; } }
    }

    #endregion

    /// <summary>
    /// Provides ability to create and manage structured columns and rows, with table-like or tree-like orientation of data. It has native support for binding to popular ADO.NET objects.
    /// </summary>
    public partial class Grid : Control, ISupportInitialize
    {
        internal sealed partial class Impl : IDisposable
        {
            /// <summary>
            /// Bit flags that can be combined with bitwise OR; Default is ExpandOnKeyRight |
            /// CollapseOnKeyLeft, which is 0x03.
            /// </summary>
            [Flags]
            internal enum NavigationMode
            {
                ExpandOnKeyRight = 0x01,
                CollapseOnKeyLeft = 0x02,
                KeepLevelOnKeyUpDown = 0x04,
                JumpToFirstChildOnKeyLeft = 0x08,
                JumpToLastChildOnKeyRight = 0x10,
                Default = ExpandOnKeyRight | CollapseOnKeyLeft
            }

            private sealed partial class DataTableRowAccessor : IEnumerable<IDataField>, IDataAccessor
            {
                private partial class DataField : UITypeEditorEx, IDataField
                {
                    /// <summary>
                    /// Does nothing and returns Undefined unless the grid implementation has a
                    /// binding manager. Otherwise it makes the cell's row the only selected row and
                    /// focuses it, then delegates to the field's editor. An extended editor returns
                    /// the stop reason, after which the row's node is updated and the cell is
                    /// scrolled into view. Any other editor goes through the base EditCell, and
                    /// this method then still returns Undefined.
                    /// </summary>
                    public override StopEditReason EditCell(IGridEditorService service, Cell cell, StartEditReason reason)
                    {
                        StopEditReason stopRaeson = StopEditReason.Undefined;
                        if (_accessor._grid.impl._bindingManager != null)
                        {
                            if (cell.Row != null && cell.Row.Grid != null)
                            {
                                // Clearing the selection first leaves the edited row as the only
                                // selected one.
                                cell.Row.Grid.Selection.Clear();
                                cell.Row.Selected = true;
                                cell.Row.Focused = true;
                            }

                            UITypeEditorEx uiEditor = FindEditor() as UITypeEditorEx;
                            if (uiEditor != null)
                            {
                                stopRaeson = uiEditor.EditCell(service, cell, reason);

                                cell.row.node.SafeUpdate();
                                cell.EnsureVisible();
                            }
                            else
                            {
                                base.EditCell(service, cell, reason);
                            }
                        }
                        return stopRaeson;
                    }

                    /// <summary>
                    /// Passes the value through the resolved editor, or returns it unchanged when
                    /// no editor is found.
                    /// </summary>
                    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
                    {
                        UITypeEditor editor = FindEditor();
                        if (editor != null)
                        {
                            value = editor.EditValue(context, provider, value);
                        }
                        return value;
                    }

                    /// <summary>
                    /// Reports None when no editor is found; otherwise it asks the editor for its
                    /// style without passing on the context.
                    /// </summary>
                    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
                    {
                        UITypeEditor editor = FindEditor();
                        if (editor == null)
                        {
                            return UITypeEditorEditStyle.None;
                        }
                        return editor.GetEditStyle();
                    }

                    /// <summary>
                    /// An editor set on the wrapped base field takes precedence; only when that is
                    /// null does the factory choose an editor based on the current Value.
                    /// </summary>
                    private UITypeEditor FindEditor()
                    {
                        return _baseField.Editor
                               ?? UITypeEditorFactory.GetEditor(Value);
                    }
                }

                /// <summary>
                /// Forwards MoveNext, Reset and Dispose to the base accessor's enumerator and wraps
                /// each field it yields.
                /// </summary>
                private class Enumarator : IEnumerator<IDataField>
                {
                    private readonly DataTableRowAccessor _accessor;
                    private readonly IEnumerator<IDataField> _baseEnumerator;

                    public Enumarator(DataTableRowAccessor accessor)
                    {
                        _accessor = accessor;
                        // The base enumerator is created once, when this enumerator is
                        // constructed.
                        _baseEnumerator = accessor._baseAccessor.GetEnumerator();
                    }

                    public void Dispose()
                    {
                        _baseEnumerator.Dispose();
                    }

                    public bool MoveNext()
                    {
                        return _baseEnumerator.MoveNext();
                    }

                    public void Reset()
                    {
                        _baseEnumerator.Reset();
                    }

                    object IEnumerator.Current
                    {
                        get { return Current; }
                    }

                    public IDataField Current
                    {
                        get
                        {
                            // Each read of Current creates a new DataField wrapper, so two reads
                            // of the same position give different objects; a null base field stays
                            // null.
                            IDataField baseField = _baseEnumerator.Current;
                            return baseField == null ? null : new DataField(_accessor, baseField);
                        }
                    }
                }
            }


            /// <summary>
            /// Immutable value holding an end time, an interval and a color; all three are set only
            /// through the constructor.
            /// </summary>
            private struct HighlightInfo
            {
                public HighlightInfo(DateTime endTime, TimeSpan interval, Color color)
                {
                    this.endTime = endTime;
                    this.interval = interval;
                    this.color = color;
                }

                private readonly DateTime endTime;
                private readonly TimeSpan interval;
                private readonly Color color;

                public DateTime EndTime
                {
                    get { return endTime; }
                }

                public TimeSpan Interval
                {
                    get { return interval; }
                }

                public Color Color
                {
                    get
                    {
                        return color;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Provides access to object describing data connection settings.
    /// </summary>
    [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.1.0.22409,Culture=neutral,PublicKeyToken=dab4ac5e28bf033b")]
    public sealed class GridDataConnection
    {
        /// <summary>
        /// Every property and method here reads or writes state on this grid's implementation.
        /// </summary>
        private readonly Grid _grid;

        internal GridDataConnection(Grid grid)
        {
            _grid = grid;
        }

        /// <summary>
        /// Indicates whether you can update items in the datasource
        /// </summary>
        [DefaultValue(true)]
        [Description("Indicates whether you can update items in the datasource")]
        public bool AllowEdit
        {
            // Reads the implementation field directly, without dispatching.
            get
            {
                return _grid.impl._allowEdit;
            }
            // When the dispatcher reports that synchronization is required, the write runs inside
            // a task handed to SyncDispatch; otherwise it is assigned on the calling thread.
            set
            {
                if (DispatcherProvider.Dispatcher.SynchronizationRequired)
                {
                    DispatcherProvider.Dispatcher.SyncDispatch(new DelegateTask(() =>
                                                {
                                                    _grid.impl._allowEdit = value;
                                                }));
                }
                else
                {
                    _grid.impl._allowEdit = value;
                }
            }
        }

        /// <summary>
        /// Indicates whether you can add items to the datasource
        /// </summary>
        [DefaultValue(true)]
        [Description("Indicates whether you can add items to the datasource")]
        public bool AllowNew
        {
            get
            {
                return _grid.impl._allowNew;
            }
            set
            {
                // Unlike the other two permissions, this one is set through the implementation's
                // AllowNew property instead of its field, so any logic in that property runs in
                // both branches.
                if (DispatcherProvider.Dispatcher.SynchronizationRequired)
                {
                    DispatcherProvider.Dispatcher.SyncDispatch(new DelegateTask(() =>
                                                {
                                                    _grid.impl.AllowNew = value;
                                                }));
                }
                else
                {
                    _grid.impl.AllowNew = value;
                }
            }
        }

        /// <summary>
        /// Indicates whether you can remove items from the datasource
        /// </summary>
        [DefaultValue(true)]
        [Description("Indicates whether you can remove items from the datasource")]
        public bool AllowRemove
        {
            get
            {
                return _grid.impl._allowRemove;
            }
            set
            {
                // Same dispatch rule as AllowEdit: the write goes through SyncDispatch when
                // synchronization is required, and happens directly otherwise.
                if (DispatcherProvider.Dispatcher.SynchronizationRequired)
                {
                    DispatcherProvider.Dispatcher.SyncDispatch(new DelegateTask(() =>
                                                {
                                                    _grid.impl._allowRemove = value;
                                                }));
                }
                else
                {
                    _grid.impl._allowRemove = value;
                }
            }
        }

        /// <summary>
        /// Find row by index in datasource.
        /// </summary>
        public Row FindRow(int indexInDataSource)
        {
            // The dispatched task writes the result into this captured local, which is read after
            // SyncDispatch returns; if no row is found the method returns whatever the
            // implementation's FindRow gives, possibly null.
            Row row = null;
            if (DispatcherProvider.Dispatcher.SynchronizationRequired)
            {
                DispatcherProvider.Dispatcher.SyncDispatch(new DelegateTask(() =>
                                            {
                                                row = _grid.impl.FindRow(indexInDataSource);
                                            }));
            }
            else
            {
                row = _grid.impl.FindRow(indexInDataSource);
            }
            return row;
        }
    }
}
