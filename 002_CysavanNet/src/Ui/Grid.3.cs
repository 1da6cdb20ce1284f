/*
 * Nested helper types of the grid control. The add-row handler puts a placeholder row at the
 * bottom of a bound list. Its flow runs from BeginAddRow, which calls AddNew on the binding
 * manager and starts editing the new node, to EndAddRow, which commits, or CancelAddRow, which
 * rolls back. The grid's impl._currentAddHandler field is shared by every handler, so only one new
 * row is pending at a time. The header context menu is rebuilt by Configure before each use. Each
 * menu item writes its choice straight back to the column or header. GridDataObjects runs its row
 * lookups on the dispatcher's thread when the dispatcher requires it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Windows.Forms;
using Cysavan.Net.Data;
using Cysavan.Net.Exceptions;
using Cysavan.Net.Formats;
using Cysavan.Net.Internal;
using Cysavan.Net.Internal.EditInPlace;
using Cysavan.Net.Internal.Render;
using Cysavan.Net.Threading;
using Cysavan.Net.Ui.Internal;
using DesignMode = Cysavan.Net.Internal.DesignMode;

namespace Cysavan.Net.Ui
{
    public partial class Grid : Control, ISupportInitialize
    {
        #region Inner types

        internal sealed partial class Impl : IDisposable
        {
            /// <summary>
            /// Ends any running modal editor through the editor service. When no editor service is
            /// set, the call does nothing.
            /// </summary>
            public void StopEdit()
            {
                if (this.editorService != null)
                {
                    this.editorService.StopModal();
                }
            }

            /// <summary>
            /// Lets nested helpers raise the grid's ValidateCell event through the grid's own
            /// OnValidateCell, so subscribers see it as coming from the grid.
            /// </summary>
            public void FireValidateCell(ValidateCellEventArgs e)
            {
                this.grid.OnValidateCell(e);
            }

            /// <summary>
            /// Manages adding a new item to a bound list. It owns a bottom-docked indicator row,
            /// asks the binding manager for a new item, and then either commits or cancels it.
            /// Instances coordinate through the grid's impl._currentAddHandler so that two lists
            /// never have a pending new row at once.
            /// </summary>
            internal sealed class BindingListAddHandler : IDisposable
            {
                #region Private fields

                private readonly BindingManagerBase _bindingManager;
                private readonly Grid _grid;
                /// <summary>
                /// Source of LastAddedNode, which is read after AddNew and after EndCurrentEdit to
                /// find the node that represents the new item.
                /// </summary>
                private readonly Node.BindingListHandler _handler;
                /// <summary>
                /// Placeholder row created in the constructor. It is hidden (Filtered) while an
                /// item is being added and shown again when adding ends. It is null when the parent
                /// refused to add the row.
                /// </summary>
                private readonly Node _indicator;
                private readonly Node _parent;
                /// <summary>
                /// Node of the item currently being added. It is set only while _adding is true and
                /// cleared when the add ends either way.
                /// </summary>
                private Node _addingNode;
                /// <summary>
                /// True between a successful AddNew in BeginAddRow and the matching EndAddRow or
                /// CancelAddRow. Both of those methods do nothing while it is false, so repeated
                /// calls are harmless.
                /// </summary>
                private bool _adding;
                private int _editedFilds;

                #endregion

                #region Constructor

                /// <summary>
                /// Adds the indicator row to the parent at construction time. The row's accessor
                /// holds this handler, so the row can route back to BeginAddRow.
                /// </summary>
                public BindingListAddHandler(Grid grid, Node parent, Node.BindingListHandler handler,
                                             BindingManagerBase bindingManager)
                {
                    _parent = parent;
                    _handler = handler;
                    _bindingManager = bindingManager;
                    _grid = grid;

                    // AddRow may return null. In that case _indicator stays null and no docking or
                    // flagging is done.
                    Row row = _parent.AddRow(new DataIndicatorAccessor(this));
                    _indicator = row != null ? row.node : null;
                    if (_indicator != null)
                    {
                        // Docks the indicator to the bottom and flags it as the add-data row, so
                        // it sits below the data rows.
                        _indicator.Dock = RowDockStyle.Bottom;
                        _indicator.SetAddDataRowFlag();
                    }
                }

                #endregion

                #region Public members

                /// <summary>
                /// Counter that BeginAddRow resets to zero on every call, including calls made
                /// while an add is already in progress. Other code reads and writes it through this
                /// property.
                /// </summary>
                public int EditedFilds
                {
                    get { return this._editedFilds; }
                    set { this._editedFilds = value; }
                }

                /// <summary>
                /// Detaches the indicator from its parent before cancelling any pending add. An
                /// unfinished new item is rolled back through CancelCurrentEdit rather than left in
                /// the list.
                /// </summary>
                public void Dispose()
                {
                    if (_indicator != null)
                    {
                        if (_indicator.Parent != null)
                        {
                            _indicator.Parent.RemoveChild(_indicator);
                        }
                    }

                    CancelAddRow();
                }

                #endregion

                #region Internal members

                /// <summary>
                /// Starts adding a new item. Any other handler's pending add is cancelled first.
                /// This handler registers as the current one, calls AddNew, and takes the created
                /// node from the list handler. If a node with data was produced, the node is shown
                /// at the bottom and editing starts in its first cell. Otherwise the add is
                /// cancelled at once.
                /// </summary>
                public void BeginAddRow()
                {
                    _editedFilds = 0;

                    // A second call while adding only resets the counter above. It does not create
                    // another item.
                    if (!_adding)
                    {
                        // Only one add may be pending across the grid. Another handler's
                        // CancelAddRow sets the shared field to null, and the next line then sets
                        // it to this handler.
                        if (_grid.impl._currentAddHandler != null && !ReferenceEquals(_grid.impl._currentAddHandler, this))
                        {
                            _grid.impl._currentAddHandler.CancelAddRow();
                        }

                        _grid.impl._currentAddHandler = this;

                        // AddNew is expected to make the list handler create a node, which is read
                        // right after from LastAddedNode.
                        _bindingManager.AddNew();

                        // _adding is set before the node check so that CancelAddRow in the else
                        // branch sees an add in progress and rolls it back.
                        _adding = true;
                        _addingNode = _handler.LastAddedNode;

                        if (_addingNode != null && _addingNode.DataAccessor != null && _grid != null)
                        {
                            // Hides the placeholder while the real new row takes its place at the
                            // bottom of the list.
                            _indicator.Filtered = true;
                            _addingNode.Dock = RowDockStyle.Bottom;
                            _addingNode.SetAddDataRowFlag();
                            _addingNode.EnsureVisible();

                            // Expands the new row only when its accessor reports hierarchical
                            // fields, so child rows become visible for editing.
                            if (_addingNode.DataAccessor.HierarchicalFields != null)
                            {
                                _addingNode.Expanded = true;
                            }

                            Cell topLevelCell = _addingNode.Row[0];
                            if (topLevelCell != null)
                            {
                                // Starts editing the first cell as if it had been clicked at the
                                // current mouse position, turned into grid client coordinates.
                                _grid.impl.MouseManager.DoEditCell(topLevelCell,
                                                                   _grid.PointToClient(Cursor.Position));
                                return;
                            }
                        }
                        else
                        {
                            // No node, or a node without a data accessor, was produced. The new
                            // item is discarded through the binding manager and the indicator is
                            // restored.
                            CancelAddRow();
                        }
                    }
                }

                /// <summary>
                /// Rolls back the pending item with CancelCurrentEdit and shows the indicator
                /// again. It also clears the grid's current-handler reference unconditionally. When
                /// this call comes from another handler's BeginAddRow, that handler re-registers
                /// itself immediately afterwards.
                /// </summary>
                public void CancelAddRow()
                {
                    if (_adding)
                    {
                        _adding = false;
                        _bindingManager.CancelCurrentEdit();
                        _addingNode = null;
                        _indicator.Filtered = false;
                        _indicator.EnsureVisible();

                        _grid.impl._currentAddHandler = null;
                    }
                }

                /// <summary>
                /// Commits the pending item with EndCurrentEdit and then settles the node. If the
                /// list handler's last added node is no longer this node, this node is removed from
                /// its parent. Otherwise this node loses its add-row flag and is repainted as an
                /// ordinary row.
                /// </summary>
                public void EndAddRow()
                {
                    if (_adding)
                    {
                        _adding = false;

                        // Takes the node into a local before committing, because the comparison
                        // with LastAddedNode must use the node from before EndCurrentEdit.
                        Node node = _addingNode;
                        _bindingManager.EndCurrentEdit();

                        if (node != null)
                        {
                            if (node.Parent != null && !ReferenceEquals(node, _handler.LastAddedNode))
                            {
                                node.Parent.RemoveChild(node);
                            }
                            else if (node.Parent != null)
                            {
                                node.DropAddDataRowFlag();
                                node.Row.Invalidate();

                                // Child rows are invalidated too, so a hierarchical new row
                                // repaints fully once it becomes ordinary.
                                foreach (Row row in node.Row.Children)
                                {
                                    row.Invalidate();
                                }
                            }

                            _addingNode = null;
                        }

                        _indicator.Filtered = false;
                        _indicator.EnsureVisible();

                        _grid.impl._currentAddHandler = null;
                    }
                }

                #endregion

                #region Nested types

                /// <summary>
                /// Data accessor for the placeholder row. It exposes no fields, no data object and
                /// no notifications. Its only behaviour is forwarding BeginAddRow to the owning
                /// handler.
                /// </summary>
                internal class DataIndicatorAccessor : IDataAccessor
                {
                    private readonly BindingListAddHandler _owner;

                    #region DataField semitype

                    /// <summary>
                    /// Empty field returned by the accessor's indexers. Every metadata value is
                    /// null or false, the type is object, and writes to Value are ignored.
                    /// </summary>
                    private class DataField : IDataField
                    {
                        private readonly string _id;
                        private readonly int _index;
                        private readonly DataIndicatorAccessor _owner;

                        /// <summary>
                        /// With this constructor Index keeps its default of 0.
                        /// </summary>
                        public DataField(DataIndicatorAccessor owner, string id)
                        {
                            _owner = owner;
                            _id = id;
                        }

                        /// <summary>
                        /// With this constructor Id keeps its default of null.
                        /// </summary>
                        public DataField(DataIndicatorAccessor owner, int index)
                        {
                            _owner = owner;
                            _index = index;
                        }

                        #region IDataField Members

                        public string Id
                        {
                            get { return _id; }
                        }

                        public int Index
                        {
                            get { return _index; }
                        }

                        public string DisplayName
                        {
                            get { return null; }
                        }

                        public string Description
                        {
                            get { return null; }
                        }

                        public IFormat Format
                        {
                            get { return null; }
                        }

                        public bool Browsable
                        {
                            get { return false; }
                        }

                        public bool Bindable
                        {
                            get { return false; }
                        }

                        public bool Readonly
                        {
                            get { return false; }
                        }

                        public System.Drawing.Design.UITypeEditor Editor
                        {
                            get { return null; }
                        }

                        public Type FieldType
                        {
                            get { return typeof (object); }
                        }

                        public IDataAccessor DataAccessor
                        {
                            get { return _owner; }
                        }

                        public bool IsComposite
                        {
                            get { return false; }
                        }

                        public bool IsHierarchical
                        {
                            get { return false; }
                        }

                        public object Value
                        {
                            get { return null; }
                            set { }
                        }

                        public void NotifyUpdate()
                        {
                        }

                        #endregion
                    }

                    #endregion

                    #region Enumerator semitype

                    /// <summary>
                    /// Enumerator over no items. MoveNext always returns false, so a foreach over
                    /// the accessor runs zero times, which matches Count being 0.
                    /// </summary>
                    private class Enumerator : IEnumerator<IDataField>
                    {
                        #region IEnumerator<IDataField> Members

                        public IDataField Current
                        {
                            get { return null; }
                        }

                        object System.Collections.IEnumerator.Current
                        {
                            get { return Current; }
                        }

                        public void Dispose()
                        {
                        }

                        public bool MoveNext()
                        {
                            return false;
                        }

                        public void Reset()
                        {
                        }

                        #endregion
                    }

                    #endregion

                    #region Constructor

                    public DataIndicatorAccessor(BindingListAddHandler owner)
                    {
                        _owner = owner;
                    }

                    #endregion

                    #region IDataAccessor Members

                    public IEnumerator<IDataField> GetEnumerator()
                    {
                        return new Enumerator();
                    }

                    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
                    {
                        return this.GetEnumerator();
                    }

                    /// <summary>
                    /// Handlers are neither stored nor called, because this accessor's fields never
                    /// change.
                    /// </summary>
                    public event EventHandler<FieldChangedEventArgs> FieldChanged
                    {
                        add { }
                        remove { }
                    }

                    /// <summary>
                    /// A new DataField is created on every access. Two reads of the same id return
                    /// equal-looking but distinct objects.
                    /// </summary>
                    IDataField IDataAccessor.this[string id]
                    {
                        get { return new DataField(this, id); }
                    }

                    IDataField IDataAccessor.this[int index]
                    {
                        get { return new DataField(this, index); }
                    }

                    public bool SupportsIdentifiers
                    {
                        get { return false; }
                    }

                    public bool SupportsNotifications
                    {
                        get { return false; }
                    }

                    public IList<IDataField> HierarchicalFields
                    {
                        get { return null; }
                    }

                    public int Count
                    {
                        get { return 0; }
                    }

                    public object DataObject
                    {
                        get { return null; }
                    }

                    #endregion

                    /// <summary>
                    /// Lets code that holds the indicator row's accessor start an add on the owning
                    /// handler.
                    /// </summary>
                    public void BeginAddRow()
                    {
                        _owner.BeginAddRow();
                    }
                }

                #endregion
            }

            /// <summary>
            /// Immutable record of an end time, an interval and a colour, all fixed at construction
            /// and exposed as read-only properties.
            /// </summary>
            private struct HighlightInfo
            {
                #region Private fields

                private readonly DateTime endTime;
                private readonly TimeSpan interval;
                private readonly Color color;

                #endregion

                #region Constructor

                public HighlightInfo(DateTime endTime, TimeSpan interval, Color color)
                {
                    this.endTime = endTime;
                    this.interval = interval;
                    this.color = color;
                }

                #endregion

                #region Public members

                public DateTime EndTime
                {
                    get { return this.endTime; }
                }

                public TimeSpan Interval
                {
                    get { return this.interval; }
                }

                public Color Color
                {
                    get { return this.color; }
                }

                #endregion
            }

            /// <summary>
            /// Image holder that accepts drops and forwards every drag event to the owning grid, so
            /// dragging over the indicator acts like dragging over the grid.
            /// </summary>
            private sealed class ImageIndicator : TransparentImageHolder
            {
                #region Private fields

                private readonly Grid _owner;

                #endregion

                #region Constructor

                public ImageIndicator(Grid owner)
                {
                    _owner = owner;
                    // AllowDrop must be true for the drag overrides below to be raised at all.
                    AllowDrop = true;
                }

                #endregion

                #region Public methods

                /// <summary>
                /// Replaces the background image and disposes the old one. The old image is
                /// detached first, so the control never holds a disposed image. The new bitmap is
                /// disposed by a later replacement or by Dispose.
                /// </summary>
                public void SetNewImage(Bitmap newImage)
                {
                    Image image = BackgroundImage;
                    BackgroundImage = null;

                    if (image != null)
                    {
                        image.Dispose();
                    }

                    BackgroundImage = newImage;
                }

                #endregion

                #region Protected methods

                protected override void Dispose(bool disposing)
                {
                    // Passing null disposes the current image and leaves no background image
                    // before the base disposal runs.
                    SetNewImage(null);
                    base.Dispose(disposing);
                }

                protected override void OnDragEnter(DragEventArgs drgevent)
                {
                    _owner.OnDragEnter(drgevent);
                }

                protected override void OnDragOver(DragEventArgs drgevent)
                {
                    _owner.OnDragOver(drgevent);
                }

                protected override void OnDragLeave(EventArgs e)
                {
                    _owner.OnDragLeave(e);
                }

                protected override void OnDragDrop(DragEventArgs drgevent)
                {
                    _owner.OnDragDrop(drgevent);
                }

                #endregion
            }

            /// <summary>
            /// Bit flags that can be combined. Each value is a separate power of two. Default is 1
            /// | 2 | 8 | 16 = 27, which leaves out KeepLevelOnKeyUpDown.
            /// </summary>
            [Flags]
            internal enum NavigationMode
            {
                ExpandOnKeyRight = 1,
                CollapseOnKeyLeft = 2,
                KeepLevelOnKeyUpDown = 4,
                JumpToFirstChildOnKeyLeft = 8,
                JumpToLastChildOnKeyRight = 16,
                Default = ExpandOnKeyRight | CollapseOnKeyLeft | JumpToFirstChildOnKeyLeft | JumpToLastChildOnKeyRight
            }
        }

        /// <summary>
        /// Header right-click menu. Configure fills it for the column under the given point.
        /// Clicking a column-visibility item leaves the menu open, so several columns can be
        /// toggled in one visit.
        /// </summary>
        private sealed class HeaderContextMenuStrip : ContextMenuStrip
        {
            /// <summary>
            /// Set only while the base item-click handler runs, so OnClosing can tell which item
            /// triggered an item-click close.
            /// </summary>
            private ToolStripItem _clickedItem;

            public HeaderContextMenuStrip(System.ComponentModel.IContainer container) : base(container)
            {
            }

            /// <summary>
            /// Rebuilds every item for the column hit at location. The order is: settings and a
            /// separator; then, with grouping enabled, the group panel toggle, an optional
            /// group/ungroup item and a separator; then sort commands with a separator if any were
            /// added; then one visibility item per configurable column. For example, a sortable
            /// configurable column sorted Ascending gets only a Descending item.
            /// </summary>
            public void Configure(Header header, Point location)
            {
                int index;
                // col is null when no column is under the point. In that case the column-specific
                // group and sort items are left out.
                Column col = header.Grid.HitTests.ColumnTest(header, location, out index);

                // Clears the previous contents so that items from an earlier opening do not pile
                // up.
                Items.Clear();
                Items.Add(new ToolStripHeaderConfigurator(header));
                Items.Add(new ToolStripSeparator());

                if (header.GroupingEnabled)
                {
                    Items.Add(new ToolStripGroupBoxPanel(header));

                    if (col != null && col.Groupable && col.Configurable)
                    {
                        string text = !col.Grouped
                                          ? string.Format(Localization.GroupBy, col.Name)
                                          : string.Format(Localization.UnGroupBy, col.Name);

                        // Grouping a column also hides it, and ungrouping shows it again, so its
                        // data is not shown twice.
                        Items.Add(new ToolStripMenuItem(text, null,
                                                        (object e, EventArgs g) =>
                                                            {
                                                                if (!col.Grouped)
                                                                {
                                                                    col.Grouped = true;
                                                                    col.Visible = false;
                                                                }
                                                                else
                                                                {
                                                                    col.Grouped = false;
                                                                    col.Visible = true;
                                                                }
                                                            }));
                    }

                    Items.Add(new ToolStripSeparator());
                }

                bool hasCommands = false;

                if (col != null && col.Sortable && col.Configurable)
                {
                    // Only the directions the column is not already in are offered. An unsorted
                    // column gets both Ascending and Descending.
                    switch (col.SortDirection)
                    {
                        case SortDirection.Undefined:
                            Items.Add(new ToolStripColumnSort(col, SortDirection.Ascending));
                            Items.Add(new ToolStripColumnSort(col, SortDirection.Descending));
                            break;
                        case SortDirection.Ascending:
                            Items.Add(new ToolStripColumnSort(col, SortDirection.Descending));
                            break;
                        case SortDirection.Descending:
                            Items.Add(new ToolStripColumnSort(col, SortDirection.Ascending));
                            break;
                    }

                    hasCommands = true;
                }

                // Remove-sort is offered only if at least one sorted column is configurable. The
                // first configurable match ends the scan.
                if (header.SortedColumns.Count > 0)
                {
                    bool hasConfigurableSortedColumns = false;

                    foreach (Column sortedColumn in header.SortedColumns)
                    {
                        if (sortedColumn.Configurable)
                        {
                            hasConfigurableSortedColumns = true;
                            break;
                        }
                    }

                    if (hasConfigurableSortedColumns)
                    {
                        hasCommands = true;
                        Items.Add(new ToolStripRemoveSort(header));
                    }
                }

                // The separator before the column list appears only when a sort or remove-sort
                // item was added, so the column list never follows two separators in a row.
                if (hasCommands)
                {
                    Items.Add(new ToolStripSeparator());
                }

                foreach (Column column in header.Columns)
                {
                    if (column.Configurable)
                    {
                        Items.Add(new ToolStripColumn(column));
                    }
                }
            }

            /// <summary>
            /// The finally block clears the clicked item even if a handler throws, so a later close
            /// for another reason never sees a stale item.
            /// </summary>
            protected override void OnItemClicked(ToolStripItemClickedEventArgs e)
            {
                try
                {
                    this._clickedItem = e.ClickedItem;
                    base.OnItemClicked(e);
                }
                finally
                {
                    this._clickedItem = null;
                }
            }


            /// <summary>
            /// Cancels only item-click closes caused by a column-visibility item. Every other close
            /// reason, and every other item, closes the menu normally.
            /// </summary>
            protected override void OnClosing(ToolStripDropDownClosingEventArgs e)
            {
                if (Equals(ToolStripDropDownCloseReason.ItemClicked, e.CloseReason))
                {
                    if (_clickedItem is ToolStripColumn)
                    {
                        e.Cancel = true;
                    }
                }
            }

            #region ToolStripItems

            /// <summary>
            /// Menu item that applies one sort direction to a column. The Undefined case gives an
            /// unsort caption without an image.
            /// </summary>
            private sealed class ToolStripColumnSort : ToolStripMenuItem
            {
                private readonly Column _column;
                private readonly SortDirection _direction;

                public ToolStripColumnSort(Column column, SortDirection direction) : base(column.Name)
                {
                    _column = column;
                    _direction = direction;

                    switch (direction)
                    {
                        case SortDirection.Ascending:
                            Text = string.Format(Localization.OrderAsc, column.Name);
                            Image = Resources.sort_ascending;
                            break;
                        case SortDirection.Descending:
                            Text = string.Format(Localization.OrderDesc, column.Name);
                            Image = Resources.sort_descending;
                            break;
                        case SortDirection.Undefined:
                            Text = string.Format(Localization.UnOrder, column.Name);
                            break;
                    }
                }

                protected override void OnClick(EventArgs e)
                {
                    base.OnClick(e);

                    // Ascending or Descending first clears every sorted column, so the clicked
                    // column becomes the only sort key. Undefined only resets this column.
                    if (!Equals(SortDirection.Undefined, _direction))
                    {
                        _column.Header.SortedColumns.Clear();
                    }
                    _column.SortDirection = _direction;
                }
            }

            /// <summary>
            /// Checkable item whose check state mirrors the column's visibility.
            /// </summary>
            private sealed class ToolStripColumn : ToolStripMenuItem
            {
                private readonly Column _column;

                public ToolStripColumn(Column column) : base(column.Name)
                {
                    _column = column;
                    Checked = column.Visible;
                    CheckOnClick = true;
                }

                protected override void OnClick(EventArgs e)
                {
                    // With CheckOnClick set, the base handler flips Checked first, so the next
                    // line writes the new state to the column.
                    base.OnClick(e);
                    _column.Visible = Checked;
                }
            }

            /// <summary>
            /// Toggles the grouping panel by changing its height. A height of zero means hidden.
            /// </summary>
            private sealed class ToolStripGroupBoxPanel : ToolStripMenuItem
            {
                private readonly Header _header;

                public ToolStripGroupBoxPanel(Header header) : base(Localization.GroupPanel)
                {
                    _header = header;
                    // Starts checked only when grouping is enabled and the panel has a positive
                    // height.
                    Checked = header.GroupingEnabled && header.GroupPanelHeight > 0;
                    CheckOnClick = true;
                }

                protected override void OnClick(EventArgs e)
                {
                    base.OnClick(e);

                    // After the base toggle, checking sets the height to the larger of the current
                    // height and the preference. For example, current 0 and preference 30 gives
                    // 30, and current 50 keeps 50. Unchecking sets 0. Nothing changes while
                    // grouping is disabled.
                    if (_header.GroupingEnabled)
                    {
                        _header.GroupPanelHeight = Checked
                                                       ? Math.Max(_header.GroupPanelHeight,
                                                                  Preferences.Grid.GroupPanelHeight)
                                                       : 0;
                    }
                }
            }

            /// <summary>
            /// Opens the column configuration dialog for the header.
            /// </summary>
            private sealed class ToolStripHeaderConfigurator : ToolStripMenuItem
            {
                private readonly Header _header;

                public ToolStripHeaderConfigurator(Header header) : base(Localization.Settings)
                {
                    _header = header;
                    Image = Resources.icon_gears;
                }

                protected override void OnClick(EventArgs e)
                {
                    base.OnClick(e);
                    ColumnConfiguratorForm.ShowConfugurator(_header);
                }
            }

            /// <summary>
            /// Removes every sort at once by clearing the header's sorted-column list.
            /// </summary>
            private sealed class ToolStripRemoveSort : ToolStripMenuItem
            {
                private readonly Header _header;

                public ToolStripRemoveSort(Header header) : base(Localization.OrderCancel)
                {
                    _header = header;
                }

                protected override void OnClick(EventArgs e)
                {
                    base.OnClick(e);
                    _header.SortedColumns.Clear();
                }
            }

            #endregion
        }

        /// <summary>
        /// Finds grid rows by their bound data object. Each lookup runs on the dispatcher's thread
        /// when the dispatcher reports that synchronization is required.
        /// </summary>
        public sealed class GridDataObjects
        {
            private readonly Grid grid;

            internal GridDataObjects(Grid grid)
            {
                this.grid = grid;
            }

            public Row FindFirstRow(object dataObject)
            {
                // Value types are passed to ExceptionManager.Throw with CanNotBeOfValueType before
                // any lookup is attempted.
                if (dataObject is ValueType)
                {
                    ExceptionManager.Throw(ArgumentExceptionType.CanNotBeOfValueType);
                }

                Row row = null;

                // The delegate writes into the captured local, which is read only after
                // SyncDispatch returns. The result therefore depends on that call running the task
                // before it returns.
                if (DispatcherProvider.Dispatcher.SynchronizationRequired)
                {
                    DispatcherProvider.Dispatcher.SyncDispatch(new DelegateTask(delegate
                                                                                    {
                                                                                        row =
                                                                                            this.grid.impl.
                                                                                                ScrollableContext.
                                                                                                FindFirstRow(
                                                                                                    dataObject);
                                                                                    }));
                }
                else
                {
                    row = this.grid.impl.ScrollableContext.FindFirstRow(dataObject);
                }

                return row;
            }

            /// <summary>
            /// Same threading path as FindFirstRow, but returns every matching row.
            /// </summary>
            public IList<Row> Find(object dataObject)
            {
                if (dataObject is ValueType)
                {
                    ExceptionManager.Throw(ArgumentExceptionType.CanNotBeOfValueType);
                }

                IList<Row> rows = null;

                if (DispatcherProvider.Dispatcher.SynchronizationRequired)
                {
                    DispatcherProvider.Dispatcher.SyncDispatch(new DelegateTask(delegate
                                                                                    {
                                                                                        rows =
                                                                                            this.grid.impl.
                                                                                                ScrollableContext.
                                                                                                Find(dataObject);
                                                                                    }));
                }
                else
                {
                    rows = this.grid.impl.ScrollableContext.Find(dataObject);
                }

                return rows;
            }
        }

        [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=9.0.8.0,Culture=neutral,PublicKeyToken=4427dced42249680")]
        public sealed partial class GridDataConnection
        {
            #region Private fields

            private readonly Grid _grid;
            /// <summary>
            /// Internal so other grid code can read the flag directly. It defaults to false, while
            /// edit and new default to true.
            /// </summary>
            internal bool _allowRemove;
            internal bool _allowEdit = true;
            internal bool _allowNew = true;

            #endregion

            #region Constructor

            internal GridDataConnection(Grid grid)
            {
                _grid = grid;
            }

            #endregion

            #region Public members

            /// <summary>
            /// Kept only for compatibility. It always reads false, ignores writes, and is hidden
            /// from both the property browser and designer serialization.
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [Browsable(false)]
            [DefaultValue(false)]
            [Description(
                "Specifies whether the grid should handle BindingManagerBase.CurrentChanged event that causes selection changing and ensures the current row visible"
                )]
            [Obsolete]
            public bool HandleCurrentChangedEvent
            {
                get { return false; }
                set { }
            }

            /// <summary>
            /// Backing field _allowEdit is also read directly by internal code.
            /// </summary>
            [Description("Specifies whether you can update items in the datasource")]
            [DefaultValue(true)]
            public bool AllowEdit
            {
                get { return _allowEdit; }
                set { _allowEdit = value; }
            }

            /// <summary>
            /// Kept only for compatibility. It always reads true and ignores writes, whatever value
            /// is assigned.
            /// </summary>
            [Description(
                "Specifies whether a new row should always be added to the end of the grid regardless of value in the ListChangedEventArgs"
                )]
            [DefaultValue(true)]
            [Browsable(false)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [Obsolete]
            public bool AddNewRowToEnd
            {
                get { return true; }
                set { }
            }

            #endregion
        }
        #endregion
    }
}
