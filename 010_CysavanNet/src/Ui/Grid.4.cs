/*
 * Nested settings and lookup classes of Grid, each holding a back-reference to the owning grid
 * where it needs one. The appearance state writes its non-default values as XML attributes. The
 * data-connection, edit, focus, hierarchy and highlighting classes mostly store a value, or pass
 * it to the grid's _impl, and repaint or re-lay-out only when the value really changes. The
 * data-object and row lookups run on the grid's dispatcher through SyncDispatch when
 * SynchronizationRequired is set, and otherwise run inline. The CopySettingsFrom methods copy
 * through the public setters, so the same change side effects run as for a user assignment.
 * RowTest maps a point to a row through the scrollable layout.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Xml;
using System.Xml.Serialization;
using Cysavan.Net;
using Cysavan.Net.Internal;
using Cysavan.Net.Data;
using Cysavan.Net.Drawing;
using Cysavan.Net.Threading;
using Cysavan.Net.Exceptions;
using Cysavan.Net.Exceptions.XmlSerialization;
using Cysavan.Net.Internal.CollectionSerialization;
using Cysavan.Net.Ui.Implementation;
using Cysavan.Net.Ui.Implementation.Layout;
using Cysavan.Net.Ui.Implementation.Layout.PreRenderedUpdater;
using Cysavan.Net.Ui.Implementation.Serialization;
using Cysavan.Net.Ui.Implementation.Styles;
using Cysavan.Net.Ui.Rendering;

namespace Cysavan.Net.Ui
{
    #region io

    public partial class Grid
    {
        public partial class GridAppearanceSerializationState : ISerializable, IXmlSerializable
        {
            /// <summary>
            /// Writes the appearance state as attributes on the element the writer is already
            /// positioned on, so it opens and closes no element of its own. Each attribute is
            /// optional, which keeps the output limited to values that were actually set.
            /// </summary>
            public void WriteXml(XmlWriter writer)
            {
                // A null or empty appearance name or colour string produces no attribute at all,
                // rather than an empty one.
                if (!string.IsNullOrEmpty(_evenRowAppearance))
                    writer.WriteAttributeString(XmlSerialization.EvenRowAppearance, _evenRowAppearance);
                if (!string.IsNullOrEmpty(_oddRowAppearance))
                    writer.WriteAttributeString(XmlSerialization.OddRowAppearance, _oddRowAppearance);
                if (!string.IsNullOrEmpty(_groupRowAppearance))
                    writer.WriteAttributeString(XmlSerialization.GroupRowBarAppearance, _groupRowAppearance);
                if (!string.IsNullOrEmpty(_groupPanelAppearance))
                    writer.WriteAttributeString(XmlSerialization.GroupPanelAppearance, _groupPanelAppearance);
                if (!string.IsNullOrEmpty(_columnPanelAppearance))
                    writer.WriteAttributeString(XmlSerialization.ColumnPanelAppearance, _columnPanelAppearance);
                if (!string.IsNullOrEmpty(_verticalLinesColor))
                    writer.WriteAttributeString(XmlSerialization.VerticalLinesColor, _verticalLinesColor);
                if (!string.IsNullOrEmpty(_horizontalLinesColor))
                    writer.WriteAttributeString(XmlSerialization.HorizontalLinesColor, _horizontalLinesColor);
                // The vertical and horizontal line flags are written only when true, so a false
                // value leaves no attribute. The invariant culture keeps the text as "True"
                // regardless of the thread's culture.
                if (_verticalLines)
                    writer.WriteAttributeString(XmlSerialization.VerticalLines,
                        _verticalLines.ToString(CultureInfo.InvariantCulture));
                if (_horizontalLines)
                    writer.WriteAttributeString(XmlSerialization.HorizontalLines,
                        _horizontalLines.ToString(CultureInfo.InvariantCulture));
                if (_verticalFullSizeLines)
                    writer.WriteAttributeString(XmlSerialization.VerticalFullSizeLine,
                        _verticalFullSizeLines.ToString(CultureInfo.InvariantCulture));
                if (!_horizontalFullSizeLines)
                    writer.WriteAttributeString(XmlSerialization.HorizontalFullSizeLine,
                        _horizontalFullSizeLines.ToString(CultureInfo.InvariantCulture));
            }
        }
    }

    #endregion

    #region Data Related Classes

    public partial class Grid
    {
        /// <summary>
        /// The type converter is referenced by an assembly-qualified string rather than a typeof,
        /// so this assembly needs no compile-time reference to the design assembly. The property
        /// grid can still show these data-binding options as an expandable node.
        /// </summary>
        [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.10.2.23453,Culture=neutral,PublicKeyToken=4427dced42249680")]
        public sealed class GridDataConnection
        {
            /// <summary>
            /// Owning grid. It is used to reach _impl for binding updates and to reach
            /// DataSourceRows for index lookups.
            /// </summary>
            private readonly Grid _grid;

            internal GridDataConnection(Grid grid)
            {
                _grid = grid;
            }

            /// <summary>
            /// The getter always reports false and the setter discards its value. Hidden designer
            /// serialization means designer code never writes an assignment to it.
            /// </summary>
            [Browsable(false), Obsolete, Description("Specifies whether the grid should handle BindingManagerBase.CurrentChanged event that causes selection changing and ensures the current row visible"), DefaultValue(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public bool HandleCurrentChangedEvent
            {
                get { return false; }
                set { }
            }

            /// <summary>
            /// Starts false and matches the DefaultValue(false) on AllowRemove. _allowEdit below
            /// starts true to match AllowEdit's DefaultValue(true).
            /// </summary>
            internal bool _allowRemove;
            internal bool _allowEdit = true;

            [DefaultValue(true), Description("Specifies whether you can update items in the datasource")]
            public bool AllowEdit
            {
                get { return _allowEdit; }
                set { _allowEdit = value; }
            }

            /// <summary>
            /// The getter always returns true and assignments are ignored, so setting it has no
            /// effect on where new rows are placed.
            /// </summary>
            [Browsable(false), Obsolete, Description("Specifies whether a new row should always be added to the end of the grid regardless of value in the ListChangedEventArgs"), DefaultValue(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public bool AddNewRowToEnd
            {
                get { return true; }
                set { }
            }

            /// <summary>
            /// Unlike AllowEdit and AllowRemove, which only store the flag, this setter has a side
            /// effect.
            /// </summary>
            [DefaultValue(true), Description("Specifies whether you can add items to the datasource")]
            public bool AllowNew
            {
                get { return _allowNew; }
                set
                {
                    // Only a real change re-registers the binding list's add handler, using the
                    // grid's current DataSource and DataMember, so the add-new wiring follows the
                    // flag. Assigning the same value twice does no work.
                    if (_allowNew != value)
                    {
                        _allowNew = value;
                        _grid._impl.UpdateBindingListAddHandler(_grid.DataSource, _grid.DataMember);
                    }
                }
            }

            /// <summary>
            /// Starts true to match the DefaultValue(true) on AllowNew. It is declared after the
            /// property, which C# allows.
            /// </summary>
            internal bool _allowNew = true;

            [DefaultValue(false), Description("Specifies whether you can remove items from the datasource")]
            public bool AllowRemove
            {
                get { return _allowRemove; }
                set { _allowRemove = value; }
            }

            /// <summary>
            /// Returns the row at a position in DataSourceRows, or null when the index is out of
            /// range. For example, with three rows an index of 3 or -1 gives null, and 2 gives the
            /// last row.
            /// </summary>
            [Obsolete("Use Grid.DataSourceRows instead")]
            public Row FindRow(int indexInDataSource)
            {
                Row row = null;
                // When the caller is not on the dispatcher's thread, the lookup runs as a
                // DelegateTask and writes the captured local row. The value is then read after
                // SyncDispatch returns, which relies on that call running the task before
                // returning.
                if (_grid._impl._dispatcher.SynchronizationRequired)
                    _grid._impl._dispatcher.SyncDispatch(new DelegateTask(delegate
                    {
                        IList<Row> rows = _grid.DataSourceRows;
                        row = (indexInDataSource >= 0 && indexInDataSource < rows.Count) ? rows[indexInDataSource] : null;
                    }));
                else
                {
                    IList<Row> rows = _grid.DataSourceRows;
                    row = (indexInDataSource >= 0 && indexInDataSource < rows.Count) ? rows[indexInDataSource] : null;
                }
                return row;
            }
        }

        /// <summary>
        /// Finds grid rows by the business object they display, marshalling to the dispatcher the
        /// same way FindRow does.
        /// </summary>
        public sealed class GridDataObjects
        {
            private readonly Grid grid;

            internal GridDataObjects(Grid grid)
            {
                this.grid = grid;
            }

            /// <summary>
            /// Returns the first row bound to dataObject, as found by the scrollable context.
            /// </summary>
            public Row FindFirstRow(object dataObject)
            {
                // Any boxed value type, such as an int or a struct, is rejected through
                // ExceptionManager before any lookup runs. A null argument is not a ValueType, so
                // it passes on to the context.
                if (dataObject is System.ValueType)
                    ExceptionManager.Throw(ArgumentExceptionType.CanNotBeOfValueType);
                Row row = null;
                if (grid._impl._dispatcher.SynchronizationRequired)
                    grid._impl._dispatcher.SyncDispatch(new DelegateTask(delegate { row = grid._impl.ScrollableContext.FindFirstRow(dataObject); }));
                else
                    row = grid._impl.ScrollableContext.FindFirstRow(dataObject);
                return row;
            }

            /// <summary>
            /// Returns every row the scrollable context reports for dataObject. Unlike
            /// FindFirstRow, it returns a list rather than a single row, so one object can map to
            /// several rows.
            /// </summary>
            public IList<Row> Find(object dataObject)
            {
                if (dataObject is System.ValueType)
                    ExceptionManager.Throw(ArgumentExceptionType.CanNotBeOfValueType);
                IList<Row> rows = null;
                if (grid._impl._dispatcher.SynchronizationRequired)
                    grid._impl._dispatcher.SyncDispatch(new DelegateTask(delegate { rows = grid._impl.ScrollableContext.Find(dataObject); }));
                else
                    rows = grid._impl.ScrollableContext.Find(dataObject);
                return rows;
            }
        }
    }

    #endregion

    #region Drag and Drop Related Classes

    public partial class Grid
    {
        /// <summary>
        /// Plain container of drag-and-drop options. It has no reference to a grid, so its setters
        /// only store values and trigger no repaint.
        /// </summary>
        [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.10.2.23453,Culture=neutral,PublicKeyToken=4427dced42249680")]
        public class GridDragAndDrop
        {
            private bool _enabled;
            private bool _expandTargetRowAfterDropping = true;
            private bool _linkWithHierarchy = true;
            private bool _ensureVisibleDroppingRow = true;

            /// <summary>
            /// By default the grid accepts dropped content as copy, move or link. The
            /// DragDropEffects flags are combined bitwise.
            /// </summary>
            private DragDropEffects _allowedDropEffects = DragDropEffects.Copy | DragDropEffects.Move |
                                                          DragDropEffects.Link;

            /// <summary>
            /// The source side allows the same three effects by default, matching the DefaultValue
            /// on AllowedDragEffects.
            /// </summary>
            private DragDropEffects _allowedDragEffects = DragDropEffects.Copy | DragDropEffects.Move |
                                                          DragDropEffects.Link;

            /// <summary>
            /// Default drop placement, matching the DefaultValue on DropMode.
            /// </summary>
            private GridDropMode _dropMode = GridDropMode.FlatAndAsChild;

            internal GridDragAndDrop()
            {
            }

            [DefaultValue(false),
             Description("Indicates whether the user can drag the content from the grid")]
            public bool Enabled
            {
                get { return _enabled; }
                set { _enabled = value; }
            }

            [DefaultValue(true),
             Description("Indicates whether the target row should be expanded when the content is added as child to this row")]
            public bool ExpandTargetRowAfterDropping
            {
                get { return _expandTargetRowAfterDropping; }
                set { _expandTargetRowAfterDropping = value; }
            }

            [DefaultValue(true),
             Description("Indicates whether the content should be linked with the whole hierarchy")]
            public bool LinkWithHierarchy
            {
                get { return _linkWithHierarchy; }
                set { _linkWithHierarchy = value; }
            }

            [DefaultValue(true),
             Description("Indicates that after the drag & drop operation the target row should remain in the visible area of the grid")]
            public bool EnsureVisibleDroppingRow
            {
                get { return _ensureVisibleDroppingRow; }
                set { _ensureVisibleDroppingRow = value; }
            }

            [Description("DragDrop effects permitted by the source grid"),
             DefaultValue(DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link)]
            public DragDropEffects AllowedDragEffects
            {
                get { return _allowedDragEffects; }
                set { _allowedDragEffects = value; }
            }

            [DefaultValue(DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link),
             Description("DragDrop effects permitted by the target grid")]
            public DragDropEffects AllowedDropEffects
            {
                get { return _allowedDropEffects; }
                set { _allowedDropEffects = value; }
            }

            [DefaultValue(GridDropMode.FlatAndAsChild),
             Description("Indicates how the content should be added to the grid during drag and drop operation")]
            public GridDropMode DropMode
            {
                get { return _dropMode; }
                set { _dropMode = value; }
            }

            /// <summary>
            /// Copies all seven settings from another instance. A null source leaves this instance
            /// unchanged.
            /// </summary>
            internal void CopySettingsFrom(GridDragAndDrop o)
            {
                if (o == null) return;
                Enabled = o.Enabled;
                ExpandTargetRowAfterDropping = o.ExpandTargetRowAfterDropping;
                LinkWithHierarchy = o.LinkWithHierarchy;
                EnsureVisibleDroppingRow = o.EnsureVisibleDroppingRow;
                AllowedDragEffects = o.AllowedDragEffects;
                AllowedDropEffects = o.AllowedDropEffects;
                DropMode = o.DropMode;
            }

            /// <summary>
            /// Value equality over the same seven fields that GetHashCode mixes, so equal instances
            /// always hash alike. The static Equals on the enum fields compares their boxed values.
            /// </summary>
            public override bool Equals(object obj)
            {
                var right = obj as GridDragAndDrop;
                if (right == null) return false;
                return right._enabled.Equals(_enabled)
                       && right._expandTargetRowAfterDropping.Equals(_expandTargetRowAfterDropping)
                       && right._linkWithHierarchy.Equals(_linkWithHierarchy)
                       && right._ensureVisibleDroppingRow.Equals(_ensureVisibleDroppingRow)
                       && Equals(right._allowedDropEffects, _allowedDropEffects)
                       && Equals(right._allowedDragEffects, _allowedDragEffects)
                       && Equals(right._dropMode, _dropMode);
            }

            /// <summary>
            /// Combines the fields by multiply-by-397 and XOR, one step per field. In the default
            /// unchecked context the multiplication wraps on overflow instead of throwing.
            /// </summary>
            public override int GetHashCode()
            {
                int hashCode = _enabled.GetHashCode();
                hashCode = (hashCode * 397) ^ _expandTargetRowAfterDropping.GetHashCode();
                hashCode = (hashCode * 397) ^ _linkWithHierarchy.GetHashCode();
                hashCode = (hashCode * 397) ^ _ensureVisibleDroppingRow.GetHashCode();
                hashCode = (hashCode * 397) ^ _allowedDropEffects.GetHashCode();
                hashCode = (hashCode * 397) ^ _allowedDragEffects.GetHashCode();
                hashCode = (hashCode * 397) ^ _dropMode.GetHashCode();
                return hashCode;
            }
        }
    }

    #endregion

    #region Edit In Place Related Classes

    public partial class Grid
    {
        /// <summary>
        /// Edit-in-place options. Settings that change what is drawn repaint the owner or the hot
        /// cell when their value changes.
        /// </summary>
        [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.10.2.23453,Culture=neutral,PublicKeyToken=4427dced42249680")]
        public sealed class GridEditInPlace
        {
            /// <summary>
            /// Owning grid, used for repainting, for hit-testing the cursor and for reading the
            /// current editing cell from _impl.
            /// </summary>
            private readonly Grid owner;
            private bool alwaysShowDropButtons;
            private bool adjustAfterEdit = true;
            private Color editHotFrameColor = Color.Blue;
            private bool editHotFrameEnabled = true;
            private bool editInPlaceEnabled = true;
            private bool dropDownTextEditor = true;
            private bool navigationEnabled = true;

            internal GridEditInPlace(Grid owner)
            {
                this.owner = owner;
            }

            [DefaultValue(true), Description("Enables navigation between editors")]
            public bool NavigationEnabled
            {
                get { return navigationEnabled; }
                set { navigationEnabled = value; }
            }

            /// <summary>
            /// Read-only view of _impl's current editing cell. It is not browsable, so the designer
            /// does not show it.
            /// </summary>
            [Browsable(false)]
            public Cell EditingCell
            {
                get { return owner._impl._editingCell; }
            }

            /// <summary>
            /// Repaints the whole grid on a real change. Invalidate(false) marks only the grid
            /// itself and not its child controls.
            /// </summary>
            [DefaultValue(true), Description("Specifies whether cells can be edited")]
            public bool Enabled
            {
                get { return editInPlaceEnabled; }
                set
                {
                    if (editInPlaceEnabled != value)
                    {
                        editInPlaceEnabled = value;
                        owner.Invalidate(false);
                    }
                }
            }

            /// <summary>
            /// On a change, only the cell under the mouse needs repainting, because the hot frame
            /// is drawn around that cell.
            /// </summary>
            [DefaultValue(true), Description("Specifies whether a hot frame around the edited cell is enabled")]
            public bool HotFrameEnabled
            {
                get { return editHotFrameEnabled; }
                set
                {
                    if (editHotFrameEnabled != value)
                    {
                        editHotFrameEnabled = value;
                        // Cursor.Position is in screen coordinates, so it is converted to client
                        // coordinates before the cell hit test. The result is null when the cursor
                        // is over no cell, in which case nothing is repainted.
                        Cell hotFrame = owner.HitTests.CellTest(owner.PointToClient(Cursor.Position));
                        if (hotFrame != null) hotFrame.Invalidate();
                    }
                }
            }

            /// <summary>
            /// Same hot-cell repaint as HotFrameEnabled. Color.Equals also compares how the colour
            /// was created, so a named colour and an ARGB colour with the same components count as
            /// a change.
            /// </summary>
            [DefaultValue(typeof(Color), "Blue"), Description("Specifies color of the hot frame")]
            public Color HotFrameColor
            {
                get { return editHotFrameColor; }
                set
                {
                    if (!editHotFrameColor.Equals(value))
                    {
                        editHotFrameColor = value;
                        Cell hotFrame = owner.HitTests.CellTest(owner.PointToClient(Cursor.Position));
                        if (hotFrame != null) hotFrame.Invalidate();
                    }
                }
            }

            /// <summary>
            /// A change repaints the whole grid, since drop buttons can appear in any editable
            /// cell.
            /// </summary>
            [DefaultValue(false), Description("Specifies whether the grid should always show drop buttons in editable cells")]
            public bool AlwaysShowDropButtons
            {
                get { return alwaysShowDropButtons; }
                set
                {
                    if (!alwaysShowDropButtons.Equals(value))
                    {
                        alwaysShowDropButtons = value;
                        owner.Invalidate(false);
                    }
                }
            }

            /// <summary>
            /// Stored only; changing it triggers no repaint or layout.
            /// </summary>
            [DefaultValue(true), Description("Specifies whether cell size should be auto-adjusted to optimal after editing")]
            public bool AdjustAfterEdit
            {
                get { return adjustAfterEdit; }
                set { adjustAfterEdit = value; }
            }

            [DefaultValue(true), Description("Specifies whether cells with a dropdown editor can be edited with the textbox editor")]
            public bool DropDownTextEditor
            {
                get { return dropDownTextEditor; }
                set { dropDownTextEditor = value; }
            }

            /// <summary>
            /// Goes through the setters, so Enabled and AlwaysShowDropButtons may repaint the grid.
            /// HotFrameColor and HotFrameEnabled may hit-test the current cursor position.
            /// </summary>
            internal void CopySettingsFrom(GridEditInPlace o)
            {
                if (o == null) return;
                AdjustAfterEdit = o.AdjustAfterEdit;
                AlwaysShowDropButtons = o.AlwaysShowDropButtons;
                DropDownTextEditor = o.DropDownTextEditor;
                Enabled = o.Enabled;
                HotFrameColor = o.HotFrameColor;
                HotFrameEnabled = o.HotFrameEnabled;
                NavigationEnabled = o.NavigationEnabled;
            }
        }
    }

    #endregion

    #region Focus Related Classes

    public partial class Grid
    {
        /// <summary>
        /// Focus options. It keeps no state of its own: every property reads and writes the grid's
        /// _impl.
        /// </summary>
        [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.10.2.23453,Culture=neutral,PublicKeyToken=4427dced42249680")]
        public sealed class GridFocus
        {
            private readonly Grid grid;

            internal GridFocus(Grid grid)
            {
                this.grid = grid;
            }

            /// <summary>
            /// This property carries no DefaultValue attribute. ShouldSerializeColor below decides
            /// instead whether the designer writes it.
            /// </summary>
            [Description("Specifies focused row or cell color. Supports the alpha-channel: 255-focus is opaque, 0 - transparent")]
            public Color Color
            {
                get { return grid._impl.FocusColor; }
                set { grid._impl.FocusColor = value; }
            }
            /// <summary>
            /// Assigning the current mode returns at once, so no repaint or event happens.
            /// </summary>
            [DefaultValue(FocusMode.Row), Description("Specifies focus mode")]
            public FocusMode Mode
            {
                get { return grid._impl.FocusMode; }
                set
                {
                    if (value.Equals(Mode))
                        return;
                    // The focused row is repainted so it is redrawn under the new mode. Then
                    // internalFocusModeChanged is raised with this GridFocus as the sender.
                    grid._impl.FocusMode = value;
                    if (grid.FocusedRow != null)
                        grid.FocusedRow.Invalidate();
                    if (grid._impl.internalFocusModeChanged != null)
                        grid._impl.internalFocusModeChanged(this, EventArgs.Empty);
                }
            }
            [DefaultValue(true), Description("Specifies whether the grid should paint focused row or cell")]
            public bool PaintFocus
            {
                get { return grid._impl.PaintFocus; }
                set { grid._impl.PaintFocus = value; }
            }

            /// <summary>
            /// Removes focus by clearing the grid's FocusedRow.
            /// </summary>
            public void Clear()
            {
                grid.FocusedRow = null;
            }

            /// <summary>
            /// Found by the designer through the ShouldSerialize naming convention. The colour is
            /// persisted only when it differs from the Preferences.Grid.FocusColor value.
            /// </summary>
            private bool ShouldSerializeColor()
            {
                return !Preferences.Grid.FocusColor.Equals(Color);
            }

            /// <summary>
            /// Copying Mode goes through its setter, so a different mode repaints the focused row
            /// and raises internalFocusModeChanged.
            /// </summary>
            internal void CopySettingsFrom(GridFocus o)
            {
                if (o == null) return;
                Color = o.Color;
                Mode = o.Mode;
                PaintFocus = o.PaintFocus;
            }
        }
    }

    #endregion

    #region Hierarchy Related Classes

    public partial class Grid
    {
        /// <summary>
        /// Hierarchy display options, plus ExpandAll and CollapseAll, which act on the root node of
        /// the scrollable context.
        /// </summary>
        [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.10.2.23453,Culture=neutral,PublicKeyToken=4427dced42249680")]
        public sealed class GridHierarchy
        {
            private readonly Grid _owner;
            private ExpansionButtonBehaviour _expansionButtonBehaviour;
            private bool _enableHierarchicalLines = true;
            private bool _enableHierarchicalFields = true;
            /// <summary>
            /// The expansion button width is in pixels, matching DefaultValue(11) on ButtonWidth.
            /// </summary>
            private int _expansionButtonWidth = 11;
            private Color _hierarchicalLinesColor = Color.Black;

            internal GridHierarchy(Grid owner)
            {
                _owner = owner;
            }

            /// <summary>
            /// A change recomputes the header collection's horizontal scroll first and then updates
            /// the grid layout.
            /// </summary>
            [DefaultValue(ExpansionButtonBehaviour.HideWhenNoChildren), Description("Expansion button behavior")]
            public ExpansionButtonBehaviour ButtonBehaviour
            {
                get { return _expansionButtonBehaviour; }
                set
                {
                    if (_expansionButtonBehaviour != value)
                    {
                        _expansionButtonBehaviour = value;
                        _owner._impl.HeaderCollection.impl.UpdateHorizontalScroll();
                        _owner._impl.GridLayout.Update();
                    }
                }
            }

            /// <summary>
            /// A change only repaints the grid; it does not call GridLayout.Update the way
            /// ButtonBehaviour does.
            /// </summary>
            [DefaultValue(11), Description("Width of the expansion button")]
            public int ButtonWidth
            {
                get { return _expansionButtonWidth; }
                set
                {
                    if (_expansionButtonWidth != value)
                    {
                        _expansionButtonWidth = value;
                        _owner.Invalidate(false);
                    }
                }
            }

            [DefaultValue(true), Description("Specifies whether the hierarchical lines between expansion buttons are visible")]
            public bool EnableHierarchicalLines
            {
                get { return _enableHierarchicalLines; }
                set
                {
                    if (_enableHierarchicalLines != value)
                    {
                        _enableHierarchicalLines = value;
                        _owner.Invalidate(false);
                    }
                }
            }

            /// <summary>
            /// Repaints only while hierarchical lines are enabled, since the colour is not drawn
            /// otherwise.
            /// </summary>
            [DefaultValue(typeof (Color), "Black"), Description("Color of the hierarchical lines")]
            public Color HierarchicalLinesColor
            {
                get { return _hierarchicalLinesColor; }
                set
                {
                    if (!_hierarchicalLinesColor.Equals(value))
                    {
                        _hierarchicalLinesColor = value;
                        if (EnableHierarchicalLines)
                            _owner.Invalidate(false);
                    }
                }
            }

            /// <summary>
            /// Stored only; nothing here rebuilds an existing hierarchy when the flag changes.
            /// </summary>
            [DefaultValue(true), Description("Specifies whether the grid should build a hierarchy if the business object has properties with the HierarchicalField attribute")]
            public bool EnableHierarchicalFields
            {
                get { return _enableHierarchicalFields; }
                set { _enableHierarchicalFields = value; }
            }

            /// <summary>
            /// Calls the root node directly, with no dispatcher marshalling, unlike the lookups in
            /// GridDataObjects.
            /// </summary>
            public void ExpandAll()
            {
                _owner._impl.ScrollableContext.Root.ExpandAll();
            }

            public void CollapseAll()
            {
                _owner._impl.ScrollableContext.Root.CollapseAll();
            }

            /// <summary>
            /// EnableHierarchicalLines is copied before HierarchicalLinesColor. As a result, the
            /// colour setter's repaint check already sees the copied flag.
            /// </summary>
            internal void CopySettingsFrom(GridHierarchy o)
            {
                if (o == null) return;
                ButtonBehaviour = o.ButtonBehaviour;
                ButtonWidth = o.ButtonWidth;
                EnableHierarchicalFields = o.EnableHierarchicalFields;
                EnableHierarchicalLines = o.EnableHierarchicalLines;
                HierarchicalLinesColor = o.HierarchicalLinesColor;
            }
        }
    }

    #endregion

    #region Highlighting Related Classes

    public partial class Grid
    {
        /// <summary>
        /// Highlighting options: colour, total duration, repaint period and fading. RefreshInterval
        /// also drives the grid's invalidate timer.
        /// </summary>
        [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.10.2.23453,Culture=neutral,PublicKeyToken=4427dced42249680")]
        public sealed class GridHighlighting
        {
            private readonly Grid _grid;
            /// <summary>
            /// The default colour is the system highlight colour at alpha 200 of 255.
            /// ShouldSerializeColor compares against this same expression, so the two must stay
            /// identical.
            /// </summary>
            private Color _highlightColor = Color.FromArgb(200, SystemColors.Highlight);
            private bool _highlightingEnabled = true;
            private bool _highlightFading = true;
            /// <summary>
            /// Two seconds of total highlighting, matching the "00:00:02" DefaultValue.
            /// </summary>
            private TimeSpan _highlightInterval = new TimeSpan(0, 0, 2);
            /// <summary>
            /// Thirty milliseconds between repaints, matching the "00:00:00.03" DefaultValue.
            /// </summary>
            private TimeSpan _highlightRefreshInterval = new TimeSpan(0, 0, 0, 0, 30);


            internal GridHighlighting(Grid grid)
            {
                _grid = grid;
            }

            [DefaultValue(true), Description("Specifies whether highlighting is enabled")]
            public bool Enabled
            {
                get { return _highlightingEnabled; }
                set
                {
                    if (_highlightingEnabled != value)
                    {
                        _highlightingEnabled = value;
                        _grid.Invalidate(false);
                    }
                }
            }

            /// <summary>
            /// A change repaints the grid but does not touch the invalidate timer.
            /// </summary>
            [DefaultValue(typeof (TimeSpan), "00:00:02"),
             Description("Specifies cell highlighting interval (Total duration of highlighting)")]
            public TimeSpan Interval
            {
                get { return _highlightInterval; }
                set
                {
                    if (!_highlightInterval.Equals(value))
                    {
                        _highlightInterval = value;
                        _grid.Invalidate(false);
                    }
                }
            }

            /// <summary>
            /// The stored TimeSpan keeps the exact assigned value, while the timer receives a
            /// truncated and clamped copy.
            /// </summary>
            [DefaultValue(typeof (TimeSpan), "00:00:00.03"),
             Description("Specifies invalidating interval after which the cell should be repainted")]
            public TimeSpan RefreshInterval
            {
                get { return _highlightRefreshInterval; }
                set
                {
                    if (!_highlightRefreshInterval.Equals(value))
                    {
                        _highlightRefreshInterval = value;
                        // Truncates to whole milliseconds and then applies a 15 ms floor. For
                        // example, 30.7 ms becomes 30, and 10 ms becomes 15.
                        int updatedMilliseconds = (int) value.TotalMilliseconds;
                        updatedMilliseconds = Math.Max(15, updatedMilliseconds);
                        _grid._impl.invalidateTimer.Interval = updatedMilliseconds;
                    }
                }
            }

            /// <summary>
            /// Like the focus colour, this has no DefaultValue; ShouldSerializeColor decides
            /// whether the designer writes it.
            /// </summary>
            [Description("Specifies cell highlighting color. Supports the alpha channel.")]
            public Color Color
            {
                get { return _highlightColor; }
                set
                {
                    if (_highlightColor != value)
                    {
                        _highlightColor = value;
                        _grid.Invalidate(false);
                    }
                }
            }

            [DefaultValue(true), Description("Specifies whether fading effect is enabled")]
            public bool Fading
            {
                get { return _highlightFading; }
                set
                {
                    if (_highlightFading != value)
                    {
                        _highlightFading = value;
                        _grid.Invalidate(false);
                    }
                }
            }

            /// <summary>
            /// True when the colour differs from the alpha-200 system highlight default, so only a
            /// changed colour is written by the designer.
            /// </summary>
            private bool ShouldSerializeColor()
            {
                return !_highlightColor.Equals(Color.FromArgb(200, SystemColors.Highlight));
            }

            /// <summary>
            /// The setters repaint on change, and the RefreshInterval setter also updates the
            /// invalidate timer.
            /// </summary>
            internal void CopySettingsFrom(GridHighlighting o)
            {
                if (o == null) return;
                Color = o.Color;
                Enabled = o.Enabled;
                Fading = o.Fading;
                Interval = o.Interval;
                RefreshInterval = o.RefreshInterval;
            }

            /// <summary>
            /// Value equality over the same five fields that GetHashCode combines.
            /// </summary>
            public override bool Equals(object obj)
            {
                var right = obj as GridHighlighting;
                if (right == null) return false;
                return right._highlightColor.Equals(_highlightColor) &&
                       right._highlightingEnabled.Equals(_highlightingEnabled) &&
                       right._highlightFading.Equals(_highlightFading) &&
                       right._highlightInterval.Equals(_highlightInterval) &&
                       right._highlightRefreshInterval.Equals(_highlightRefreshInterval);
            }

            /// <summary>
            /// Same multiply-by-397 and XOR scheme as GridDragAndDrop.GetHashCode, over the five
            /// highlighting fields.
            /// </summary>
            public override int GetHashCode()
            {
                int hashCode = _highlightColor.GetHashCode();
                hashCode = (hashCode*397) ^ _highlightingEnabled.GetHashCode();
                hashCode = (hashCode*397) ^ _highlightFading.GetHashCode();
                hashCode = (hashCode*397) ^ _highlightInterval.GetHashCode();
                hashCode = (hashCode*397) ^ _highlightRefreshInterval.GetHashCode();
                return hashCode;
            }
        }
    }

    #endregion

    #region HitTests Related Classes

    public partial class Grid
    {
        public sealed partial class GridHitTests
        {
            /// <summary>
            /// Owning grid, read for its layout and its rows' context layout.
            /// </summary>
            private readonly Grid _grid;

            internal GridHitTests(Grid grid)
            {
                _grid = grid;
            }

            /// <summary>
            /// Expects pt in the grid's client coordinates. It returns null when there is no
            /// scrollable layout, when the point lies outside the layout bounds, when the vertical
            /// hit test finds no node, or when the point falls outside that row.
            /// </summary>
            public Row RowTest(Point pt)
            {
                IContextLayout contextLayout = _grid._impl.GridLayout.ScrollableLayout;
                if (contextLayout != null)
                {
                    Rectangle layoutBounds = contextLayout.Bounds;
                    if (layoutBounds.Contains(pt))
                    {
                        // Only the Y coordinate is passed to the node hit test; the X coordinate
                        // was checked only against the layout bounds above.
                        Node node = _grid.Rows.PrivateContext.Layout.HitTest(pt.Y);
                        Row row = node != null ? node.Row : null;
                        // Row bounds are half-open. For a row with Top 40 and Bottom 60, Y values
                        // from 40 to 59 return it, and Y 60 does not.
                        if (row != null)
                            if (pt.Y >= row.Bounds.Top && pt.Y < row.Bounds.Bottom)
                                return row;
                    }
                }
                return null;
            }
        }
    }

    #endregion
}
