/*
 * Defines five nested types of Grid: settings objects for in-place editing, focus, hierarchy and
 * highlighting, plus a set of hit tests that map a client point to grid elements. The settings
 * classes either keep their own fields or forward to the grid's _impl. Most setters do nothing
 * when the value is unchanged and otherwise repaint the grid, one cell, or the layout. Each
 * settings class's CopySettingsFrom assigns through the public setters, so copying also triggers
 * those repaints. The hit tests start from RowTest, HeaderTest and the row layout's vertical
 * HitTest, then apply hierarchical indents and header geometry to find cells, columns, separators
 * and bounds.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml.Serialization;
using Cysavan.Net.Internal;
using Cysavan.Net.Internal.Licensing;

namespace Cysavan.Net.Ui
{
    public partial class Grid : Control, ISupportInitialize
    {
        #region Nested Type: GridEditInPlace

        public sealed partial class GridEditInPlace
        {
            // Methods
            internal GridEditInPlace(Grid owner)
            {
                // The owner is kept so setters can repaint the grid or the hovered cell, and so
                // EditingCell can read the grid's editing state.
                this.owner = owner;
            }

            /// <summary>
            /// Copies through the property setters rather than the fields, so a changed Enabled,
            /// hot frame or drop button value repaints this grid as it would on a direct
            /// assignment. A null source is ignored and leaves every setting as it is.
            /// </summary>
            internal void CopySettingsFrom(GridEditInPlace o)
            {
                if (o != null)
                {
                    AdjustAfterEdit = o.AdjustAfterEdit;
                    AlwaysShowDropButtons = o.AlwaysShowDropButtons;
                    DropDownTextEditor = o.DropDownTextEditor;
                    Enabled = o.Enabled;
                    HotFrameColor = o.HotFrameColor;
                    HotFrameEnabled = o.HotFrameEnabled;
                    NavigationEnabled = o.NavigationEnabled;
                }
            }

            // Properties
            [DefaultValue(true), Description("Enables navigation between editors")]
            public bool NavigationEnabled
            {
                get
                {
                    return navigationEnabled;
                }
                set
                {
                    // This setter stores the value without repainting or checking for a change.
                    navigationEnabled = value;
                }
            }

            [Browsable(false)]
            public Cell EditingCell
            {
                get
                {
                    // Read-only and never cached here: it reports whatever cell the grid
                    // implementation is editing at the moment, or that field's current value if no
                    // edit is active.
                    return owner._impl._editingCell;
                }
            }

            [Description("Specifies whether cells can be edited"), DefaultValue(true)]
            public bool Enabled
            {
                get
                {
                    return editInPlaceEnabled;
                }
                set
                {
                    // The comparison avoids invalidating the whole control when the same value is
                    // assigned again. Invalidate(false) repaints the grid itself but not its child
                    // controls.
                    if (editInPlaceEnabled != value)
                    {
                        editInPlaceEnabled = value;
                        owner.Invalidate(false);
                    }
                }
            }

            [Description("Specifies whether a hot frame around the edited cell is enabled"), DefaultValue(true)]
            public bool HotFrameEnabled
            {
                get
                {
                    return editHotFrameEnabled;
                }
                set
                {
                    if (editHotFrameEnabled != value)
                    {
                        editHotFrameEnabled = value;
                        // The hot frame is drawn only around the cell under the mouse, so only
                        // that cell is repainted. The screen cursor position is converted to
                        // client coordinates first, because CellTest works in client space. If the
                        // pointer is not over a cell, nothing is repainted.
                        Cell cell = owner.HitTests.CellTest(owner.PointToClient(Cursor.Position));
                        if (cell != null)
                        {
                            cell.Invalidate();
                        }
                    }
                }
            }

            [Description("Specifies color of the hot frame"), DefaultValue(typeof(Color), "Blue")]
            public Color HotFrameColor
            {
                get
                {
                    return editHotFrameColor;
                }
                set
                {
                    // Color equality compares the name as well as the ARGB value, so assigning
                    // Color.Blue after an equal FromArgb value still counts as a change and
                    // repaints.
                    if (!Equals(editHotFrameColor, value))
                    {
                        editHotFrameColor = value;
                        Cell cell = owner.HitTests.CellTest(owner.PointToClient(Cursor.Position));
                        if (cell != null)
                        {
                            cell.Invalidate();
                        }
                    }
                }
            }

            [Description("Specifies whether the grid should always show drop buttons in editable cells"), DefaultValue(false)]
            public bool AlwaysShowDropButtons
            {
                get
                {
                    return alwaysShowDropButtons;
                }
                set
                {
                    if (!Equals(alwaysShowDropButtons, value))
                    {
                        alwaysShowDropButtons = value;
                        // Drop buttons may appear or disappear in any editable cell, so the whole
                        // grid is repainted rather than one cell.
                        owner.Invalidate(false);
                    }
                }
            }

            [DefaultValue(true), Description("Specifies whether cell size should be auto-adjusted to optimal after editing")]
            public bool AdjustAfterEdit
            {
                get
                {
                    return adjustAfterEdit;
                }
                set
                {
                    // Stored only; assigning here does not resize anything.
                    adjustAfterEdit = value;
                }
            }

            [DefaultValue(true), Description("Specifies whether cells with a dropdown editor can be edited with the textbox editor")]
            public bool DropDownTextEditor
            {
                get
                {
                    return dropDownTextEditor;
                }
                set
                {
                    dropDownTextEditor = value;
                }
            }

            #region Fields

            /// <summary>
            /// These initializers must match the DefaultValue attributes on the properties above.
            /// The designer compares against the attribute to decide whether to serialize a value
            /// and what Reset restores.
            /// </summary>
            private bool adjustAfterEdit = true;
            private Color editHotFrameColor = Color.Blue;
            private bool editHotFrameEnabled = true;
            private bool editInPlaceEnabled = true;
            private bool dropDownTextEditor = true;
            private bool navigationEnabled = true;

            #endregion
        }

        #endregion

        #region Nested Type: GridFocus

        /// <summary>
        /// The converter is named by an assembly-qualified string, so the type is loaded only when
        /// a designer asks for it.
        /// </summary>
        [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.9.5.10152,Culture=neutral,PublicKeyToken=4427dced42249680")]
        public sealed class GridFocus
        {
            // Methods
            internal GridFocus(Grid grid)
            {
                // GridFocus keeps no settings of its own. Every property reads or writes the
                // grid's _impl, so two GridFocus objects for the same grid would share state.
                this.grid = grid;
            }

            public void Clear()
            {
                // Focus is cleared by dropping the focused row; Mode decides whether a row or a
                // cell within it is shown as focused.
                grid.FocusedRow = null;
            }

            internal void CopySettingsFrom(GridFocus o)
            {
                if (o != null)
                {
                    Color = o.Color;
                    Mode = o.Mode;
                    PaintFocus = o.PaintFocus;
                }
            }

            /// <summary>
            /// Follows the designer's ShouldSerialize naming pattern in place of a DefaultValue
            /// attribute, because the default comes from Preferences at run time and cannot be an
            /// attribute constant. Color is serialized only when it differs from that preference.
            /// </summary>
            private bool ShouldSerializeColor()
            {
                return !Equals(Preferences.Grid.FocusColor, Color);
            }

            // Properties
            [Description("Specifies focused row or cell color. Supports the alpha-channel: 255-focus is opaque, 0 - transparent")]
            public Color Color
            {
                get
                {
                    // The value lives in the implementation object, where painting code can read
                    // it.
                    return grid._impl.FocusColor;
                }
                set
                {
                    grid._impl.FocusColor = value;
                }
            }

            [Description("Specifies focus mode"), DefaultValue(FocusMode.Row)]
            public FocusMode Mode
            {
                get
                {
                    return grid._impl.FocusMode;
                }
                set
                {
                    // On a real change the mode is stored first, so the focused row's repaint and
                    // the internal handler both see the new mode. Only the focused row is
                    // invalidated, since it is the only row whose focus painting depends on the
                    // mode.
                    if (!Equals(value, Mode))
                    {
                        grid._impl.FocusMode = value;
                        if (grid.FocusedRow != null)
                        {
                            grid.FocusedRow.Invalidate();
                        }
                        // The null check covers the case with no subscribers; handlers receive
                        // this GridFocus object as sender.
                        if (grid._impl.internalFocusModeChanged != null)
                        {
                            grid._impl.internalFocusModeChanged(this, EventArgs.Empty);
                        }
                    }
                }
            }

            [Description("Specifies whether the grid should paint focused row or cell"), DefaultValue(true)]
            public bool PaintFocus
            {
                get
                {
                    return grid._impl.PaintFocus;
                }
                set
                {
                    // This setter forwards straight to the implementation with no change check and
                    // no repaint of its own.
                    grid._impl.PaintFocus = value;
                }
            }

            #region Fields

            private readonly Grid grid;

            #endregion
        }

        #endregion

        #region Nested Type: GridHierarchy

        [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.9.5.10152,Culture=neutral,PublicKeyToken=4427dced42249680")]
        public sealed class GridHierarchy
        {
            // Methods
            internal GridHierarchy(Grid owner)
            {
                _owner = owner;
            }

            public void ExpandAll()
            {
                // Expansion starts at the root of the scrollable row context and covers the whole
                // tree, not just the visible rows.
                _owner._impl.ScrollableContext.Root.ExpandAll();
            }

            public void CollapseAll()
            {
                _owner._impl.ScrollableContext.Root.CollapseAll();
            }

            internal void CopySettingsFrom(GridHierarchy o)
            {
                if (o != null)
                {
                    // Each assignment goes through a setter, so copying can update scrolling and
                    // layout and repaint the owner.
                    ButtonBehaviour = o.ButtonBehaviour;
                    ButtonWidth = o.ButtonWidth;
                    EnableHierarchicalFields = o.EnableHierarchicalFields;
                    EnableHierarchicalLines = o.EnableHierarchicalLines;
                    HierarchicalLinesColor = o.HierarchicalLinesColor;
                }
            }

            // Properties
            [DefaultValue(ExpansionButtonBehaviour.HideWhenNoChildren), Description("Expansion button behavior")]
            public ExpansionButtonBehaviour ButtonBehaviour
            {
                get
                {
                    return _expansionButtonBehaviour;
                }
                set
                {
                    // A change here updates the horizontal scroll range of the header collection
                    // and then the grid layout. A plain repaint is not used, unlike the width and
                    // line settings below.
                    if (_expansionButtonBehaviour != value)
                    {
                        _expansionButtonBehaviour = value;
                        _owner._impl.HeaderCollection.impl.UpdateHorizontalScroll();
                        _owner._impl.GridLayout.Update();
                    }
                }
            }

            [Description("Width of the expansion button"), DefaultValue(11)]
            public int ButtonWidth
            {
                get
                {
                    return _expansionButtonWidth;
                }
                set
                {
                    // A width change only repaints; this setter does not ask for a layout or
                    // scroll update.
                    if (_expansionButtonWidth != value)
                    {
                        _expansionButtonWidth = value;
                        _owner.Invalidate(false);
                    }
                }
            }

            [Description("Specifies whether the hierarchical lines between expansion buttons are visible"), DefaultValue(true)]
            public bool EnableHierarchicalLines
            {
                get
                {
                    return _enableHierarchicalLines;
                }
                set
                {
                    if (_enableHierarchicalLines != value)
                    {
                        _enableHierarchicalLines = value;
                        _owner.Invalidate(false);
                    }
                }
            }

            [Description("Color of the hierarchical lines"), DefaultValue(typeof(Color), "Black")]
            public Color HierarchicalLinesColor
            {
                get
                {
                    return _hierarchicalLinesColor;
                }
                set
                {
                    if (!Equals(_hierarchicalLinesColor, value))
                    {
                        _hierarchicalLinesColor = value;
                        // The line color is repainted only when lines are drawn. While they are
                        // hidden, the new color is stored and appears once EnableHierarchicalLines
                        // is turned on.
                        if (EnableHierarchicalLines)
                            _owner.Invalidate(false);
                    }
                }
            }

            [Description("Specifies whether the grid should build a hierarchy if the business object has properties with the HierarchicalField attribute"), DefaultValue(true)]
            public bool EnableHierarchicalFields
            {
                get
                {
                    return _enableHierarchicalFields;
                }
                set
                {
                    // Stored only; setting it does not rebuild an existing hierarchy or repaint.
                    _enableHierarchicalFields = value;
                }
            }

            #region Fields
            private bool _enableHierarchicalLines = true;
            private bool _enableHierarchicalFields = true;
            private readonly Grid _owner;
            private int _expansionButtonWidth = 11;
            private Color _hierarchicalLinesColor = Color.Black;
            /// <summary>
            /// There is no initializer, so this starts at the ExpansionButtonBehaviour member whose
            /// value is zero.
            /// </summary>
            private ExpansionButtonBehaviour _expansionButtonBehaviour;
            #endregion
        }

        #endregion

        #region Nested Type: GridHighlighting

        [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.9.5.10152,Culture=neutral,PublicKeyToken=4427dced42249680")]
        public sealed class GridHighlighting
        {
            // Methods
            internal GridHighlighting(Grid grid)
            {
                _grid = grid;
            }

            /// <summary>
            /// The default is 200 alpha over the current system highlight color. It depends on the
            /// user's color scheme, so it cannot be an attribute constant and is checked here at
            /// run time instead.
            /// </summary>
            private bool ShouldSerializeColor()
            {
                return !Equals(_highlightColor, Color.FromArgb(200, SystemColors.Highlight));
            }

            /// <summary>
            /// Each value goes through its setter. Copying RefreshInterval also updates the grid's
            /// invalidate timer, and the other settings repaint the grid if they changed.
            /// </summary>
            internal void CopySettingsFrom(GridHighlighting o)
            {
                if (o != null)
                {
                    Color = o.Color;
                    Enabled = o.Enabled;
                    Fading = o.Fading;
                    Interval = o.Interval;
                    RefreshInterval = o.RefreshInterval;
                }
            }

            /// <summary>
            /// Equality covers only the five settings fields and ignores which grid owns the
            /// object. Two instances with the same color, flags and intervals are equal even if
            /// they belong to different grids.
            /// </summary>
            public override bool Equals(object obj)
            {
                var other = obj as GridHighlighting;
                if (other == null) return false;
                return (other._highlightColor.Equals(_highlightColor) &&
                        other._highlightingEnabled.Equals(_highlightingEnabled) &&
                        other._highlightFading.Equals(_highlightFading) &&
                        other._highlightInterval.Equals(_highlightInterval) &&
                        other._highlightRefreshInterval.Equals(_highlightRefreshInterval));
            }

            /// <summary>
            /// Combines the same five fields that Equals compares, so equal objects hash equally.
            /// Each step multiplies by the odd constant 397 and XORs the next field's hash, relying
            /// on integer wraparound, the C# default outside a checked context. For example, a
            /// color hash h with highlighting enabled (bool true hashes to 1) gives h*397 ^ 1 after
            /// the first step.
            /// </summary>
            public override int GetHashCode()
            {
                var hash = _highlightColor.GetHashCode();
                hash = (hash*397) ^ _highlightingEnabled.GetHashCode();
                hash = (hash*397) ^ _highlightFading.GetHashCode();
                hash = (hash*397) ^ _highlightInterval.GetHashCode();
                hash = (hash*397) ^ _highlightRefreshInterval.GetHashCode();
                return hash;
            }

            #region Properties

            [DefaultValue(true), Description("Specifies whether highlighting is enabled")]
            public bool Enabled
            {
                get
                {
                    return _highlightingEnabled;
                }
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
            /// The attribute string is two seconds, matching the field initializer.
            /// </summary>
            [Description("Specifies cell highlighting interval (Total duration of highlighting)"), DefaultValue(typeof (TimeSpan), "00:00:02")]
            public TimeSpan Interval
            {
                get
                {
                    return _highlightInterval;
                }
                set
                {
                    // TimeSpan compares by ticks, so any change in length repaints the grid, even
                    // a small one.
                    if (!Equals(_highlightInterval, value))
                    {
                        _highlightInterval = value;
                        _grid.Invalidate(false);
                    }
                }
            }

            [DefaultValue(typeof (TimeSpan), "00:00:00.03"), Description("Specifies invalidating interval after which the cell should be repainted")]
            public TimeSpan RefreshInterval
            {
                get
                {
                    return _highlightRefreshInterval;
                }
                set
                {
                    if (!Equals(_highlightRefreshInterval, value))
                    {
                        _highlightRefreshInterval = value;

                        // The timer gets whole milliseconds with a floor of 15: 30 ms stays 30,
                        // 33.9 ms truncates to 33, and 10 ms, zero or a negative span all become
                        // 15. The property itself keeps the unclamped TimeSpan, so reading it back
                        // can show 10 ms while the timer runs at 15.
                        var interval = (int) value.TotalMilliseconds;
                        interval = Math.Max(15, interval);
                        _grid._impl.invalidateTimer.Interval = interval;
                    }
                }
            }

            [Description("Specifies cell highlighting color. Supports the alpha channel.")]
            public Color Color
            {
                get
                {
                    return _highlightColor;
                }
                set
                {
                    // The Color inequality operator also compares names, so a named color and an
                    // equal ARGB value count as different.
                    if (_highlightColor != value)
                    {
                        _highlightColor = value;
                        _grid.Invalidate(false);
                    }
                }
            }

            [Description("Specifies whether fading effect is enabled"), DefaultValue(true)]
            public bool Fading
            {
                get
                {
                    return _highlightFading;
                }
                set
                {
                    if (_highlightFading != value)
                    {
                        _highlightFading = value;
                        _grid.Invalidate(false);
                    }
                }
            }

            #endregion

            #region Fields

            private readonly Grid _grid;
            /// <summary>
            /// Initializing these fields does not touch the invalidate timer; its interval changes
            /// only through the RefreshInterval setter. The 30 ms refresh and two-second interval
            /// match the DefaultValue attributes above.
            /// </summary>
            private Color _highlightColor = Color.FromArgb(200, SystemColors.Highlight);
            private bool _highlightingEnabled = true;
            private bool _highlightFading = true;
            private TimeSpan _highlightInterval = new TimeSpan(0, 0, 2);
            private TimeSpan _highlightRefreshInterval = new TimeSpan(0, 0, 0, 0, 30);

            #endregion
        }

        #endregion

        #region Nested Type: GridHitTests

        public sealed partial class GridHitTests
        {
            /// <summary>
            /// Hit tests hold only the grid and compute every answer from its current layout, so
            /// results change as the grid scrolls or relayouts.
            /// </summary>
            internal GridHitTests(Grid grid)
            {
                _grid = grid;
            }

            /// <summary>
            /// Returns the row whose body contains the point vertically, or null. X is checked only
            /// against the scrollable layout bounds.
            /// </summary>
            public Row RowTest(Point pt)
            {
                var layout = _grid._impl.GridLayout.ScrollableLayout;
                if (layout != null)
                {
                    if (layout.Bounds.Contains(pt))
                    {
                        // The layout node found by Y can cover more than the row body: HeaderTest
                        // treats the part of the node above row.Bounds.Top as that row's header.
                        // The two checks below leave that band, and anything below the row, out of
                        // this result.
                        var node = _grid.Rows.PrivateContext.Layout.HitTest(pt.Y);
                        var row = node != null ? node.Row : null;
                        if (row != null)
                        {
                            if (pt.Y >= row.Bounds.Top)
                            {
                                if (pt.Y < row.Bounds.Bottom)
                                {
                                    return row;
                                }
                            }
                        }
                    }
                }

                return null;
            }

            public Cell CellTest(Point pt)
            {
                // Finds the row first, then the column under the point using the row's header.
                // When no column is hit but the point lies past the last visible column (to the
                // right, or to the left in right-to-left layout), it returns a cell with a null
                // column for that empty area.
                var isRightToLeft = _grid._impl.IsRightToLeft;
                var right = RowTest(pt);
                if (right != null)
                {
                    var hr = right.Header;
                    if (hr != null)
                    {
                        // currentIndent is the indent for the row's real level. The header's
                        // indent is kept only for a top-level header; a nested header uses the
                        // row's own indent.
                        var currentIndent = PaintHelper.HierarchicalIndent(_grid, right.node.RealLevel);
                        var indent = PaintHelper.HierarchicalIndent(_grid, hr.Level);
                        if (hr.Level > 0)
                            indent = currentIndent;

                        int visibleIndex;
                        var column = ColumnTest(hr, pt, out visibleIndex);
                        // A deeper row under a level-0 header is shifted by its extra indent
                        // compared with the header's columns, so the column found by header
                        // geometry may not be the cell under the point. In that case the visible
                        // columns are scanned from the found one onward for a cell whose visible
                        // bounds contain the point, and if none does the column is dropped.
                        if (column != null && indent < currentIndent)
                        {
                            // The loop advances both the index and the column, setting column to
                            // null after the last visible column so the scan stops.
                            for (int index = column.VisibleIndex; column != null && index < hr.VisibleColumns.Count; column = index + 1 < hr.VisibleColumns.Count ? hr.VisibleColumns[index + 1] : null, index++)
                            {
                                var cell = right[column];
                                if (cell.VisibleBounds.Contains(pt))
                                {
                                    return cell;
                                }
                            }
                            column = null;
                        }

                        if (column != null)
                        {
                            return right[column];
                        }

                        // This is the fallback when no column was hit. The right edge of the last
                        // visible column, plus the indent in left-to-right layout, marks where the
                        // empty area begins.
                        column = hr.VisibleColumns[hr.VisibleColumns.Count - 1];
                        if (column != null)
                        {
                            var xVector = hr._impl.GetVisibleXVector(column);
                            if (xVector != null)
                            {
                                if (!isRightToLeft)
                                {
                                    indent += xVector.X + xVector.Width;
                                    if (pt.X >= indent)
                                    {
                                        if (pt.X < right.Bounds.Right)
                                        {
                                            // The empty area ends at the row's right edge. The
                                            // cell built here has a null column, and callers such
                                            // as ColumnSeparatorTest check for that.
                                            return new Cell(right, null);
                                        }
                                    }
                                }
                                else
                                {
                                    // In right-to-left layout the empty area is to the left of the
                                    // last column's X, with no further bound.
                                    if (pt.X < xVector.X)
                                    {
                                        return new Cell(right, null);
                                    }
                                }
                            }
                        }
                    }
                }

                return null;
            }

            public Header HeaderTest(Point pt)
            {
                // The first header is the top header strip. A point in its height band starting at
                // client Y 0 returns it while it is visible.
                var header = _grid.Headers.Count > 0 ? _grid.Headers[0] : null;
                if (header != null && header.Visible && (pt.Y >= 0 && pt.Y < header.Height))
                {
                    return header;
                }

                var layout = _grid._impl.GridLayout.ScrollableLayout;
                if (layout != null && layout.Bounds.Contains(pt))
                {
                    var node = _grid.Rows.PrivateContext.Layout.HitTest(pt.Y);
                    var row = node != null ? node.Row : null;
                    if (row != null)
                    {
                        // A point inside a layout node but above its row's top lies in the header
                        // band drawn before that row. This returns the nested header for that
                        // row's level.
                        if (pt.Y < row.Bounds.Top)
                        {
                            return row.Header;
                        }
                    }
                }

                return null;
            }

            public Column ColumnTest(Point pt)
            {
                var isRightToLeft = _grid._impl.IsRightToLeft;
                var hr = HeaderTest(pt);
                // The grid's own hit classification replaces the header found by position: cell
                // hits and separators use the hit cell's row header, the empty area below the rows
                // uses the top header, and group rows use their row's header. Any other
                // classification keeps HeaderTest's result, and a cell hit with no cell found
                // gives null.
                var hitTest = _grid.HitTest(pt);
                switch (hitTest)
                {
                    case HitTestInfo.CellHorizontalSeparator:
                    case HitTestInfo.CellVerticalSeparator:
                    case HitTestInfo.Cell:
                        var cell = _grid.HitTests.CellTest(pt);
                        hr = cell != null ? cell.Row.Header : null;
                        break;

                    case HitTestInfo.EmptyBottom:
                        hr = _grid.Headers.Count > 0 ? _grid.Headers[0] : null;
                        break;

                    case HitTestInfo.GroupRow:
                        var row = _grid.HitTests.RowTest(pt);
                        hr = row != null ? row.Header : null;
                        break;
                }

                if (hr != null)
                {
                    // For a top-level header, the indent is the level-0 indent and the column
                    // panel ends at the header's height. A nested header instead takes the indent
                    // of the row node under the point, ends at that row's top, and uses the row's
                    // parent when measuring grouped columns.
                    var indent = PaintHelper.HierarchicalIndent(_grid, 0);
                    var top = hr.Height;
                    Row parent = null;
                    if (hr.Level > 0)
                    {
                        var layout = _grid._impl.GridLayout.ScrollableLayout;
                        if (layout != null)
                        {
                            if (layout.Bounds.Contains(pt))
                            {
                                var node = _grid.Rows.PrivateContext.Layout.HitTest(pt.Y);
                                if (node != null)
                                {
                                    var right = node.Row;
                                    indent = PaintHelper.HierarchicalIndent(_grid, node.RealLevel);
                                    top = right.Bounds.Top;
                                    parent = right.Parent;
                                }
                            }
                        }
                    }

                    // Grouped columns are tested first, and a point anywhere inside a grouped
                    // column's bounds returns that column.
                    foreach (Column column in hr.GroupedColumns)
                    {
                        if (Helper.GetGroupedColumnBounds(_grid, column, parent, _grid.ClientRectangle).Contains(pt))
                        {
                            return column;
                        }
                    }

                    // In left-to-right layout the indent is on the left, so X must be at least the
                    // indent and is shifted by it before the header's column HitTest. In
                    // right-to-left layout the indent is taken off the right edge and X is passed
                    // unshifted.
                    if ((!isRightToLeft && pt.X >= indent && pt.X < _grid.ClientRectangle.Width) || (isRightToLeft && pt.X >= 0 && pt.X < _grid.ClientRectangle.Width - indent))
                    {
                        var column = hr._impl.HitTest(pt.X - (isRightToLeft ? 0 : indent));
                        if (column != null)
                        {
                            // Only the column panel band and anything below it count. For example,
                            // a header 50 high with a 20-pixel column panel accepts Y of 30 or
                            // more, so a point in the header's top 30 pixels returns null.
                            if (pt.Y >= top - hr.ColumnPanelHeight)
                            {
                                return column;
                            }
                        }
                    }
                }

                return null;
            }

            public Row RowSeparatorTest(Point pt)
            {
                var row = RowTest(pt);
                if (row != null)
                {
                    // The separator is the bottom four pixels of the row: a row whose bottom is
                    // 100 matches Y from 96 to 99.
                    if (pt.Y >= row.Bounds.Bottom - 4 && pt.Y < row.Bounds.Bottom)
                    {
                        return row;
                    }
                }

                return null;
            }

            public Column ColumnSeparatorTest(Point pt)
            {
                var isRightToLeft = _grid._impl.IsRightToLeft;
                var hr = HeaderTest(pt);
                if (hr == null)
                {
                    // When the point is not in a header, the header of the hit cell's column is
                    // used. A cell with a null column, such as the empty area past the last
                    // column, leaves no header, and the method returns null.
                    var cell = CellTest(pt);
                    if (cell != null && cell.Column != null)
                    {
                        hr = cell.Column.Header;
                    }
                }

                if (hr != null)
                {
                    var indent = PaintHelper.HierarchicalIndent(_grid, 0);
                    var top = hr.Height;
                    Row parent = null;
                    if (hr.Level > 0)
                    {
                        var layout = _grid._impl.GridLayout.ScrollableLayout;
                        if (layout != null)
                        {
                            if (layout.Bounds.Contains(pt))
                            {
                                var node = _grid.Rows.PrivateContext.Layout.HitTest(pt.Y);
                                if (node != null)
                                {
                                    var right = node.Row;
                                    indent = PaintHelper.HierarchicalIndent(_grid, node.RealLevel);
                                    // indents counts the group rows on the chain from this row up
                                    // through its parents, including the row itself. For example,
                                    // an indent of 33 from HierarchicalIndent with two group rows
                                    // on the chain and a button width of 11 becomes 33 - 22 = 11.
                                    var indents = 0;
                                    for (var r = right; r != null; r = r.Parent)
                                    {
                                        indents += r.IsGroup ? 1 : 0;
                                    }

                                    // We need to subtract indents which already painted
                                    indent = indent - indents*_grid.Hierarchy.ButtonWidth;
                                    top = right.Bounds.Top;
                                    parent = right.Parent;
                                }
                            }
                        }
                    }

                    // As in ColumnTest, a point anywhere in a grouped column's bounds returns the
                    // column, not only a point on its edge.
                    foreach (Column column in hr.GroupedColumns)
                    {
                        if (Helper.GetGroupedColumnBounds(_grid, column, parent, _grid.ClientRectangle).Contains(pt))
                        {
                            return column;
                        }
                    }

                    if ((!isRightToLeft && pt.X >= indent && pt.X < _grid.ClientRectangle.Width) || (isRightToLeft && pt.X >= 0 && pt.X < _grid.ClientRectangle.Width - indent))
                    {
                        var column = hr._impl.HitTest(pt.X - (isRightToLeft ? 0 : indent));
                        if (column != null)
                        {
                            if (pt.Y >= top - hr.ColumnPanelHeight)
                            {
                                // The edge comes from the column's virtual X vector, offset by the
                                // indent in left-to-right layout. For X 100, width 80 and indent
                                // 11, the right edge is 191 and X from 187 to 190 matches. In
                                // right-to-left layout the four pixels starting at X match
                                // instead.
                                var vector = hr._impl.GetVirtualXVector(column);
                                if (!isRightToLeft)
                                {
                                    int x2 = vector.X + indent + vector.Width;
                                    if (pt.X >= x2 - 4 && pt.X < x2)
                                    {
                                        return column;
                                    }
                                }
                                else if (pt.X >= vector.X && pt.X < vector.X + 4)
                                {
                                    return column;
                                }
                            }
                        }
                    }
                }

                return null;
            }

            /// <summary>
            /// Returns the full header strip above the point as a rectangle, or Rectangle.Empty
            /// when no header applies. Grouped columns are not considered here.
            /// </summary>
            public Rectangle HeaderVisibleBoundsTest(Point pt)
            {
                var isRightToLeft = _grid._impl.IsRightToLeft;
                var hr = HeaderTest(pt);
                if (hr != null)
                {
                    var indent = PaintHelper.HierarchicalIndent(_grid, 0);
                    var top = hr.Height;
                    if (hr.Level > 0)
                    {
                        var layout = _grid._impl.GridLayout.ScrollableLayout;
                        if (layout != null)
                        {
                            if (layout.Bounds.Contains(pt))
                            {
                                var node = _grid.Rows.PrivateContext.Layout.HitTest(pt.Y);
                                if (node != null)
                                {
                                    var right = node.Row;
                                    indent = PaintHelper.HierarchicalIndent(_grid, node.RealLevel);
                                    var indents = 0;
                                    for (var r = right; r != null; r = r.Parent)
                                    {
                                        indents += r.IsGroup ? 1 : 0;
                                    }
                                    // We need to subtract indents which already painted
                                    indent = indent - indents*_grid.Hierarchy.ButtonWidth;
                                    top = right.Bounds.Top;
                                }
                            }
                        }
                    }

                    if ((!isRightToLeft && pt.X >= indent && pt.X < _grid.ClientRectangle.Width) || (isRightToLeft && pt.X >= 0 && pt.X < _grid.ClientRectangle.Width - indent))
                    {
                        // The whole header height counts here, not only the column panel. For a
                        // top-level header top equals its height, so the rectangle starts at Y 0.
                        // For a nested header it ends at the row's top.
                        if (pt.Y >= top - hr.Height)
                        {
                            // The rectangle starts at the indent, or at 0 in right-to-left layout,
                            // and its width is the client width minus the indent in either
                            // direction.
                            return new Rectangle(isRightToLeft ? 0 : indent, top - hr.Height, _grid.ClientRectangle.Width - indent, hr.Height);
                        }
                    }
                }

                return Rectangle.Empty;
            }

            /// <summary>
            /// Returns the visible on-screen rectangle of the column under the point, or
            /// Rectangle.Empty. A grouped column returns its grouped bounds as computed by Helper.
            /// </summary>
            public Rectangle ColumnVisibleBoundsTest(Point pt)
            {
                var isRightToLeft = _grid._impl.IsRightToLeft;
                var hr = HeaderTest(pt);
                Row parent = null;
                if (hr != null)
                {
                    var indent = PaintHelper.HierarchicalIndent(_grid, 0);
                    var top = hr.Height;
                    if (hr.Level > 0)
                    {
                        var layout = _grid._impl.GridLayout.ScrollableLayout;
                        if (layout != null)
                        {
                            if (layout.Bounds.Contains(pt))
                            {
                                var node = _grid.Rows.PrivateContext.Layout.HitTest(pt.Y);
                                if (node != null)
                                {
                                    var right = node.Row;
                                    indent = PaintHelper.HierarchicalIndent(_grid, node.RealLevel);
                                    var indents = 0;
                                    for (var r = right; r != null; r = r.Parent)
                                    {
                                        indents += r.IsGroup ? 1 : 0;
                                    }

                                    // We need to subtract indents which already painted
                                    indent = indent - indents*_grid.Hierarchy.ButtonWidth;
                                    top = right.Bounds.Top;
                                    parent = right.Parent;
                                }
                            }
                        }
                    }

                    foreach (Column column in hr.GroupedColumns)
                    {
                        var rec = Helper.GetGroupedColumnBounds(_grid, column, parent, _grid.ClientRectangle);
                        if (rec.Contains(pt))
                        {
                            return rec;
                        }
                    }

                    if ((!isRightToLeft && pt.X >= indent && pt.X < _grid.ClientRectangle.Width) || (isRightToLeft && pt.X >= 0 && pt.X < _grid.ClientRectangle.Width - indent))
                    {
                        var column = hr._impl.HitTest(pt.X - (isRightToLeft ? 0 : indent));
                        if (column != null)
                        {
                            if (pt.Y >= top - hr.ColumnPanelHeight)
                            {
                                var xVector = hr._impl.GetVisibleXVector(column);
                                // The rectangle is the column panel band under the column: its
                                // visible X, shifted by the indent in left-to-right layout,
                                // spanning ColumnPanelHeight up to top.
                                var bounds = new Rectangle(xVector.X + (isRightToLeft ? 0 : indent), top - hr.ColumnPanelHeight, xVector.Width, hr.ColumnPanelHeight);
                                if (!column.Grouped)
                                {
                                    // A non-grouped column that has a merged column above it loses
                                    // the merged header's height from the top of its band.
                                    // Math.Min keeps the height from going negative: with a
                                    // 40-pixel panel, a 20-pixel merged column gives Y + 20 and
                                    // height 20, while a 50-pixel merged column gives height 0.
                                    if (column.MergedColumn != null)
                                    {
                                        bounds.Y += column.MergedColumn.Height;
                                        bounds.Height -= Math.Min(bounds.Height, column.MergedColumn.Height);
                                    }
                                }
                                return bounds;
                            }
                        }
                    }
                }

                return Rectangle.Empty;
            }

            /// <summary>
            /// Like ColumnVisibleBoundsTest, but the column rectangle uses the virtual X vector. A
            /// grouped column's rectangle keeps its grouped position but is widened or narrowed to
            /// the column's own Width.
            /// </summary>
            public Rectangle ColumnVirtualBoundsTest(Point pt)
            {
                var isRightToLeft = _grid._impl.IsRightToLeft;
                var hr = HeaderTest(pt);
                Row parent = null;
                if (hr != null)
                {
                    var indent = PaintHelper.HierarchicalIndent(_grid, 0);
                    var top = hr.Height;
                    if (hr.Level > 0)
                    {
                        var layout = _grid._impl.GridLayout.ScrollableLayout;
                        if (layout != null)
                        {
                            if (layout.Bounds.Contains(pt))
                            {
                                var node = _grid.Rows.PrivateContext.Layout.HitTest(pt.Y);
                                if (node != null)
                                {
                                    var right = node.Row;
                                    indent = PaintHelper.HierarchicalIndent(_grid, node.RealLevel);
                                    var indents = 0;
                                    for (var r = right; r != null; r = r.Parent)
                                    {
                                        indents += r.IsGroup ? 1 : 0;
                                    }

                                    // We need to subtract indents which already painted
                                    indent = indent - indents*_grid.Hierarchy.ButtonWidth;
                                    top = right.Bounds.Top;
                                    parent = right.Parent;
                                }
                            }
                        }
                    }

                    foreach (Column column in hr.GroupedColumns)
                    {
                        var rect = Helper.GetGroupedColumnBounds(_grid, column, parent, _grid.ClientRectangle);
                        if (rect.Contains(pt))
                        {
                            rect.Width = column.Width;
                            return rect;
                        }
                    }

                    // There is no horizontal range check before this call, so the header's HitTest
                    // alone decides whether a column lies under the shifted X.
                    var col = hr._impl.HitTest(pt.X - (isRightToLeft ? 0 : indent));
                    if (col != null)
                    {
                        if (pt.Y >= top - hr.ColumnPanelHeight)
                        {
                            var xVector = hr._impl.GetVirtualXVector(col);
                            var bounds = new Rectangle(xVector.X + (isRightToLeft ? 0 : indent), top - hr.ColumnPanelHeight, xVector.Width, hr.ColumnPanelHeight);
                            if (!col.Grouped)
                            {
                                if (col.MergedColumn != null)
                                {
                                    bounds.Y += col.MergedColumn.Height;
                                    bounds.Height -= Math.Min(bounds.Height, col.MergedColumn.Height);
                                }
                            }
                            return bounds;
                        }
                    }
                }

                return Rectangle.Empty;
            }

            #region Fields

            /// <summary>
            /// This is the only state the hit tests hold; everything else is read from the grid on
            /// each call.
            /// </summary>
            private readonly Grid _grid;

            #endregion
        }

        #endregion
    }

}
