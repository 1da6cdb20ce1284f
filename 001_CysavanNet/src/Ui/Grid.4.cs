/*
 * Adds the nested helper objects of the grid's partial class: keyboard navigation, row-selector
 * settings, a read-only view of the selection, column sort toggling and cell tooltips. The
 * navigation methods read the focused row and its header's focused column, then move focus by
 * setting Focused and calling EnsureVisible on rows and columns. How they move depends on the
 * grid's FocusSettings.Mode and on option flags stored as bits in grid.impl.Navigation. The
 * selection view and its enumerator read grid.impl.Selection and use grid.impl.SelectionVersion to
 * detect changes during enumeration. The tooltip helper shares the current cell, a timer and a
 * measuring flag between ShowTooltip and the ToolTip's Popup handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Internal;

namespace Cysavan.Net.Ui
{
    public partial class Grid
    {
        public sealed partial class GridNavigarion
        {
            #region .Navigarion.
            /// <summary>
            /// Moves focus one step right; in cell mode this crosses columns and wraps to the next
            /// row, in row mode it expands or descends the tree.
            /// </summary>
            public void Right()
            {
                // Cell mode walks columns inside a row; every other mode treats the row as the
                // unit of movement.
                if (object.Equals(FocusMode.Cell, grid.FocusSettings.Mode))
                {
                    // With nothing focused, the first key press only focuses the top visible row,
                    // and the code then continues from that row.
                    Row focusedRow = grid.FocusedRow;
                    if (focusedRow == null)
                    {
                        focusedRow = grid.Rows.TopVisibleRow;
                        if (focusedRow != null)
                            focusedRow.Focused = true;
                    }
                    // Without a row or a header there are no columns to move through, so the key
                    // press does nothing further.
                    Header headers = focusedRow != null ? focusedRow.Header : null;
                    if (focusedRow != null && headers != null)
                    {
                        // Focus is on the last visible column, e.g. 4 visible columns with the
                        // focused one at VisibleIndex 3 = 4 - 1, so the move must leave this row
                        // instead of going to a column.
                        if (headers.FocusedColumn != null && headers.VisibleColumns.Count - 1 == headers.FocusedColumn.VisibleIndex)
                        {
                            // Expanding takes priority over wrapping: a collapsed row with
                            // children that pass the filter opens and keeps its focus.
                            if (ExpandOnKeyRight && !focusedRow.Expanded && focusedRow.HasNonFilteredChildren)
                            {
                                focusedRow.Expanded = true;
                            }
                            else if (focusedRow.VisibleIndex < grid.Rows.Count - 1)
                            {
                                // The row one position further in grid.Rows becomes focused; the
                                // range check stops focus from moving past the end.
                                int index = grid.FocusedRow != null ? grid.FocusedRow.VisibleIndex + 1 : grid.Rows.BottomVisibleRow.VisibleIndex;
                                if (index >= 0 && index < grid.Rows.Count)
                                {
                                    grid.Rows[index].Focused = true;
                                    grid.Rows[index].EnsureVisible();
                                }
                                // The row is re-read after the focus change so the new row's own
                                // header supplies the first column to focus.
                                focusedRow = grid.FocusedRow;
                                headers = focusedRow != null ? focusedRow.Header : null;
                                if (headers != null && headers.VisibleColumns.Count > 0)
                                {
                                    headers.VisibleColumns[0].Focused = true;
                                    headers.VisibleColumns[0].EnsureVisible();
                                }
                            }
                        }
                        else
                        {
                            // Not on the last column, so the next visible column is taken; with no
                            // focused column the first visible column is used instead.
                            Column column = headers.FocusedColumn;
                            Column next = column != null ? headers.VisibleColumns[column.VisibleIndex + 1] : headers.VisibleColumns[0];
                            if (next != null)
                            {
                                next.Focused = true;
                                next.EnsureVisible();
                            }
                        }
                    }
                }
                else
                {
                    // Row mode: right either expands the focused row or moves focus down the tree.
                    Row focusedRow = grid.FocusedRow;
                    if (focusedRow == null)
                    {
                        if (grid.Rows.TopVisibleRow != null)
                            grid.Rows.TopVisibleRow.Focused = true;
                    }
                    else
                    {
                        // jmp decides whether focus moves at all; it stays true unless expanding
                        // revealed a visible child, in which case the key press only expands.
                        bool jmp = true;
                        if (ExpandOnKeyRight && !focusedRow.Expanded)
                        {
                            focusedRow.Expanded = true;
                            jmp = focusedRow.FirstVisibleChild == null;
                        }

                        if (jmp)
                        {
                            // With JumpToLastChildOnKeyRight a child row never passes focus to a
                            // sibling directly; it goes to the next row only when it is the last
                            // child or has its own visible children, otherwise it jumps to the
                            // parent's last visible child.
                            if (focusedRow.Parent != null && JumpToLastChildOnKeyRight)
                            {
                                // The last visible child steps to the next row, which leaves the
                                // parent's group.
                                if (focusedRow.IsLastVisibleChild)
                                {
                                    int next = grid.FocusedRow != null ? grid.FocusedRow.VisibleIndex + 1 : grid.Rows.BottomVisibleRow.VisibleIndex;
                                    if (next >= 0 && next < grid.Rows.Count)
                                    {
                                        grid.Rows[next].Focused = true;
                                        grid.Rows[next].EnsureVisible();
                                    }
                                }
                                else if (focusedRow.FirstVisibleChild != null)
                                {
                                    // The row has visible children, so the next row in order is
                                    // reached.
                                    int next = grid.FocusedRow != null ? grid.FocusedRow.VisibleIndex + 1 : grid.Rows.BottomVisibleRow.VisibleIndex;
                                    if (next >= 0 && next < grid.Rows.Count)
                                    {
                                        grid.Rows[next].Focused = true;
                                        grid.Rows[next].EnsureVisible();
                                    }
                                }
                                else
                                {
                                    // A middle child without visible children jumps straight to
                                    // the last sibling under the same parent.
                                    Row last = focusedRow.Parent.LastVisibleChild;
                                    if (last != null)
                                    {
                                        last.Focused = true;
                                        last.EnsureVisible();
                                    }
                                }
                            }
                            else if (grid.Rows.Count > 0)
                            {
                                // Top-level rows, or when the jump option is off, simply move to
                                // the next row if one exists.
                                int next = grid.FocusedRow != null ? grid.FocusedRow.VisibleIndex + 1 : grid.Rows.BottomVisibleRow.VisibleIndex;
                                if (next >= 0 && next < grid.Rows.Count)
                                {
                                    grid.Rows[next].Focused = true;
                                    grid.Rows[next].EnsureVisible();
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Mirror of Right: moves focus one step left, wrapping to the previous row's last
            /// column in cell mode or collapsing and climbing the tree in row mode.
            /// </summary>
            public void Left()
            {
                if (object.Equals(FocusMode.Cell, grid.FocusSettings.Mode))
                {
                    Row focusedRow = grid.FocusedRow;
                    if (focusedRow == null)
                    {
                        focusedRow = grid.Rows.TopVisibleRow;
                        if (focusedRow != null)
                            focusedRow.Focused = true;
                    }
                    Header headers = focusedRow != null ? focusedRow.Header : null;
                    if (focusedRow != null && headers != null)
                    {
                        // Only a focused first column wraps to the previous row; a row at
                        // VisibleIndex 0 has nowhere to wrap, so nothing happens.
                        if (headers.FocusedColumn != null && headers.FocusedColumn.VisibleIndex == 0)
                        {
                            if (focusedRow.VisibleIndex > 0)
                            {
                                // Focus moves to the row one position back in grid.Rows before any
                                // collapse, so the collapse acts on the row that now holds focus.
                                int previous = grid.FocusedRow != null ? grid.FocusedRow.VisibleIndex - 1 : grid.Rows.TopVisibleRow.VisibleIndex;
                                if (previous >= 0 && previous < grid.Rows.Count)
                                {
                                    grid.Rows[previous].Focused = true;
                                    grid.Rows[previous].EnsureVisible();
                                }
                                // Fires only when the row was the first child, i.e. its parent
                                // sits directly above it; leaving that child with
                                // CollapseOnKeyLeft folds the parent it just moved to.
                                if (CollapseOnKeyLeft && focusedRow.Level > 0 && focusedRow.Parent.VisibleIndex == focusedRow.VisibleIndex - 1)
                                {
                                    focusedRow.Parent.Expanded = false;
                                }
                                // The newly focused row's header supplies the column, and the last
                                // visible column is focused so the move continues leftward from
                                // the row's end.
                                focusedRow = grid.FocusedRow;
                                headers = focusedRow != null ? focusedRow.Header : null;
                                if (headers != null && headers.VisibleColumns.Count > 0)
                                {
                                    headers.VisibleColumns[headers.VisibleColumns.Count - 1].Focused = true;
                                    headers.VisibleColumns[headers.VisibleColumns.Count - 1].EnsureVisible();
                                }
                            }
                        }
                        else
                        {
                            // With no focused column the first visible column is used, so the
                            // computed target is also the first column.
                            Column column = headers.FocusedColumn ?? (headers.VisibleColumns.Count > 0 ? headers.VisibleColumns[0] : null);
                            // Math.Max keeps the index from going negative: focused index 2 gives
                            // 1, index 0 or no focused column gives 0; -1 marks an empty header
                            // and prevents any focus change.
                            int next = column != null ? Math.Max(0, column.VisibleIndex - 1) : -1;

                            Column previous = (next >= 0 && next < headers.VisibleColumns.Count) ? headers.VisibleColumns[next] : null;
                            if (previous != null)
                            {
                                previous.Focused = true;
                                previous.EnsureVisible();
                            }
                        }
                    }
                }
                else
                {
                    // Row mode: left collapses the row, climbs to its parent or first sibling, or
                    // steps back one row.
                    Row focusedRow = grid.FocusedRow;
                    if (focusedRow == null)
                    {
                        if (grid.Rows.TopVisibleRow != null)
                            grid.Rows.TopVisibleRow.Focused = true;
                    }
                    else
                    {
                        // The test is on visible children, not on Expanded, so a row whose
                        // children are shown is collapsed before any move happens.
                        if (focusedRow.node.VisibleChildren > 0 && CollapseOnKeyLeft)
                        {
                            focusedRow.Expanded = false;
                        }
                        else if (JumpToFirstChildOnKeyLeft)
                        {
                            Row next;
                            if (focusedRow.Parent != null)
                            {
                                // The first child climbs to the parent; any other child jumps to
                                // the first sibling, so two presses from a middle child reach the
                                // parent.
                                next = focusedRow.IsFirstVisibleChild ? focusedRow.Parent : focusedRow.Parent.FirstVisibleChild;
                                next.Focused = true;
                                next.EnsureVisible();
                            }
                            else
                            {
                                // A top-level row has no parent, so it steps to the previous row,
                                // if there is one.
                                int previous = grid.FocusedRow != null ? grid.FocusedRow.VisibleIndex - 1 : grid.Rows.TopVisibleRow.VisibleIndex;
                                if (previous >= 0 && previous < grid.Rows.Count)
                                {
                                    grid.Rows[previous].Focused = true;
                                    grid.Rows[previous].EnsureVisible();
                                }
                            }
                        }
                        else if (grid.Rows.Count > 0)
                        {
                            int previous = grid.FocusedRow != null ? grid.FocusedRow.VisibleIndex - 1 : grid.Rows.TopVisibleRow.VisibleIndex;
                            if (previous >= 0 && previous < grid.Rows.Count)
                            {
                                grid.Rows[previous].Focused = true;
                                grid.Rows[previous].EnsureVisible();
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// In row focus mode, toggles the focused row between expanded and collapsed; in other
            /// modes it does nothing.
            /// </summary>
            public void Enter()
            {
                if (object.Equals(FocusMode.Row, grid.FocusSettings.Mode))
                {
                    Row focusedRow = grid.FocusedRow;
                    if (focusedRow != null)
                    {
                        // An expanded row is collapsed only when a visible child exists; an
                        // expanded row with no visible children is left as it is.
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
            /// Each option below is one bit in grid.impl.Navigation, so all of them share a single
            /// field and can be set independently.
            /// </summary>
            public bool ExpandOnKeyRight
            {
                get { return (grid.impl.Navigation & Impl.NavigationMode.ExpandOnKeyRight) != 0; }
                // Clearing uses Navigation & (Navigation ^ flag), which removes the bit whether or
                // not it was set: with Navigation 0101 and flag 0001, 0101 ^ 0001 = 0100 and 0101
                // & 0100 = 0100.
                set { if (value) grid.impl.Navigation |= Impl.NavigationMode.ExpandOnKeyRight; else grid.impl.Navigation &= grid.impl.Navigation ^ Impl.NavigationMode.ExpandOnKeyRight; }
            }

            public bool CollapseOnKeyLeft
            {
                get { return (grid.impl.Navigation & Impl.NavigationMode.CollapseOnKeyLeft) != 0; }
                set { if (value) grid.impl.Navigation |= Impl.NavigationMode.CollapseOnKeyLeft; else grid.impl.Navigation &= grid.impl.Navigation ^ Impl.NavigationMode.CollapseOnKeyLeft; }
            }

            public bool KeepLevelOnKeyUpDown
            {
                get { return (grid.impl.Navigation & Impl.NavigationMode.KeepLevelOnKeyUpDown) != 0; }
                set { if (value) grid.impl.Navigation |= Impl.NavigationMode.KeepLevelOnKeyUpDown; else grid.impl.Navigation &= grid.impl.Navigation ^ Impl.NavigationMode.KeepLevelOnKeyUpDown; }
            }

            public bool JumpToFirstChildOnKeyLeft
            {
                get { return (grid.impl.Navigation & Impl.NavigationMode.JumpToFirstChildOnKeyLeft) != 0; }
                set { if (value) grid.impl.Navigation |= Impl.NavigationMode.JumpToFirstChildOnKeyLeft; else grid.impl.Navigation &= grid.impl.Navigation ^ Impl.NavigationMode.JumpToFirstChildOnKeyLeft; }
            }

            public bool JumpToLastChildOnKeyRight
            {
                get { return (grid.impl.Navigation & Impl.NavigationMode.JumpToLastChildOnKeyRight) != 0; }
                set { if (value) grid.impl.Navigation |= Impl.NavigationMode.JumpToLastChildOnKeyRight; else grid.impl.Navigation &= grid.impl.Navigation ^ Impl.NavigationMode.JumpToLastChildOnKeyRight; }
            }

            /// <summary>
            /// Passes straight through to the grid implementation; nothing is stored here.
            /// </summary>
            public MouseWheelBehaviour MouseWheelBehaviour
            {
                get { return grid.impl.MouseWheelBehaviour; }
                set { grid.impl.MouseWheelBehaviour = value; }
            }
            #endregion
        }

        [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.1.0.22409,Culture=neutral,PublicKeyToken=dab4ac5e28bf033b")]
        public sealed class GridRowSelector
        {
            #region .Row-selector.
            /// <summary>
            /// Proxy over the shared row-selector defaults from Preferences; its changes reach the
            /// grid through the callback given in the constructor.
            /// </summary>
            private readonly ProxyAppearance appearance;
            private readonly Grid owner;

            /// <summary>
            /// The appearance proxy is built with a delegate wrapping
            /// gridImpl.FireAppearanceRowSelectorChanged, so edits to it notify the grid.
            /// </summary>
            internal GridRowSelector(Grid grid, Impl gridImpl)
            {
                owner = grid;
                appearance = new ProxyAppearance(Preferences.Grid.RowSelector,
                  new ProxyAppearance.bf(gridImpl.FireAppearanceRowSelectorChanged));
            }

            /// <summary>
            /// Visible and Width both change how much horizontal space the row selector takes, so
            /// both setters refresh the horizontal scroll and the layout, and only when the value
            /// actually changes.
            /// </summary>
            private bool rowSelectorVisible;
            [DefaultValue(false)]
            [Description("Indicates whether the row selector is visible")]
            public bool Visible
            {
                get { return rowSelectorVisible; }
                set
                {
                    if (rowSelectorVisible != value)
                    {
                        rowSelectorVisible = value;
                        // The scroll range is updated before the layout is recomputed.
                        owner.impl.HeaderCollection.impl.UpdateHorizontalScroll();
                        owner.impl.GridLayout.Update();
                    }
                }
            }

            /// <summary>
            /// Only stored here; setting it triggers no layout or repaint.
            /// </summary>
            private bool resizable;
            [Description("Indicates whether end-user can resize rows in grid")]
            [DefaultValue(false)]
            public bool Rezisable
            {
                get { return resizable; }
                set { resizable = value; }
            }

            /// <summary>
            /// Width in pixels, 20 by default; the setter does not check the range of the value.
            /// </summary>
            private int rowSelectorWidth = 20;
            [Description("Specifies the width of the row selector")]
            [DefaultValue(20)]
            public int Width
            {
                get { return rowSelectorWidth; }
                set
                {
                    if (rowSelectorWidth != value)
                    {
                        rowSelectorWidth = value;
                        owner.impl.HeaderCollection.impl.UpdateHorizontalScroll();
                        owner.impl.GridLayout.Update();
                    }
                }
            }

            /// <summary>
            /// The returned object is the proxy itself, so the grid sees edits to its members.
            /// </summary>
            [Description("Specifies the appearance of the row selector")]
            public Appearance Appearance
            {
                get { return appearance; }
                set
                {
                    // The setter copies values into the existing proxy via Update instead of
                    // replacing it, so null is rejected and the proxy and its change callback stay
                    // in place.
                    if (value == null) throw new ArgumentNullException("Appearance");
                    appearance.Update(value);
                }
            }

            /// <summary>
            /// Component-model serialization hook: the appearance is written out only when it
            /// differs from the Preferences default.
            /// </summary>
            private bool ShouldSerializeAppearance()
            { return !object.Equals(Preferences.Grid.RowSelector, Appearance); }

            #endregion
        }

        [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.1.0.22409,Culture=neutral,PublicKeyToken=dab4ac5e28bf033b")]
        public class GridSelection : IEnumerable<Row>
        {
            private readonly Grid grid;

            internal GridSelection(Grid grid)
            { this.grid = grid; }

            #region .Selection.
            /// <summary>
            /// Count and the indexer read the grid's live selection list, so they reflect changes
            /// made after this object was created.
            /// </summary>
            [Browsable(false)]
            public int Count
            { get { return grid.impl.Selection.Count; } }

            /// <summary>
            /// An index outside 0..Count-1 returns null instead of throwing.
            /// </summary>
            public Row this[int index]
            {
                get
                {
                    Node node = (index >= 0 && index < grid.impl.Selection.Count) ? grid.impl.Selection[index] : null;
                    return node == null ? null : node.Row;
                }
            }

            [DefaultValue(typeof(Color), "80,10,36,106")]
            [Description("Specifies the color of selected rows. Support for alpha-channel: 255-selection is opaque, 0 - transparent")]
            public Color Color
            {
                get { return grid.impl.SelectionColor; }
                set { grid.impl.SelectionColor = value; }
            }

            [DefaultValue(true)]
            [Description("Indicates whether the selection is enabled")]
            public bool Enabled
            {
                // Enabled and MultipleEnabled store their flags on grid.impl, where the selection
                // logic can read them.
                get { return grid.impl.selectionEnabled; }
                set
                {
                    grid.impl.selectionEnabled = value;
                    // Turning selection off also empties the current selection.
                    if (!value) Clear();
                }
            }

            [DefaultValue(true)]
            [Description("Indicates whether the multiple selection is enabled")]
            public bool MultipleEnabled
            {
                get { return grid.impl.multiSelectionEnabled; }
                set
                {
                    grid.impl.multiSelectionEnabled = value;
                    // Turning off multiple selection clears the selection only when more than one
                    // row is selected; a single selected row stays selected.
                    if (!value && this.Count > 1) Clear();
                }
            }

            [DefaultValue(false)]
            [Description("Indicates whether the grid should sort selected rows")]
            public bool Sorted
            {
                get { return grid.impl.SortSelection; }
                set { grid.impl.SortSelection = value; }
            }

            public void Clear()
            { grid.impl.SelectionClear(); }

            /// <summary>
            /// The non-generic enumerator returns the same version-checked Enumerator as the
            /// generic one.
            /// </summary>
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            { return GetEnumerator(); }

            public IEnumerator<Row> GetEnumerator()
            { return new Enumerator(grid); }

            /// <summary>
            /// Walks the selected nodes and turns each one into a Row; it fails if the selection
            /// changes while it is in use.
            /// </summary>
            private sealed class Enumerator : IEnumerator<Row>
            {
                private readonly IEnumerator<Node> enumerator;
                private readonly Grid grid;
                /// <summary>
                /// Snapshot of SelectionVersion taken at creation, compared on each MoveNext and
                /// Reset.
                /// </summary>
                private readonly int version;

                public Enumerator(Grid grid)
                {
                    this.grid = grid;
                    // The version is read before the list is taken, so any change after creation
                    // is detected.
                    this.version = grid.impl.SelectionVersion;
                    IList<Node> list = grid.impl.Selection;
                    // A null selection list gives an enumerator that yields nothing instead of
                    // failing.
                    this.enumerator = ((list != null) ? list.GetEnumerator() : null);
                }

                #region IEnumerator<Row> Members

                void IDisposable.Dispose()
                {
                    if (enumerator != null)
                        enumerator.Dispose();
                }
                #endregion

                #region System.Collections.IEnumerator Members

                bool IEnumerator.MoveNext()
                {
                    // A changed selection raises the CollectionChanged error through
                    // ExceptionManager instead of continuing over a list that no longer matches.
                    if (this.version != grid.impl.SelectionVersion)
                        Exceptions.ExceptionManager.Throw(Exceptions.InvalidOperationType.CollectionChanged);
                    return enumerator != null && enumerator.MoveNext();
                }

                void IEnumerator.Reset()
                {
                    if (this.version != grid.impl.SelectionVersion)
                        Exceptions.ExceptionManager.Throw(Exceptions.InvalidOperationType.CollectionChanged);
                    if (enumerator != null)
                        enumerator.Reset();
                }

                Object IEnumerator.Current
                { get { return this.Current; } }

                #endregion

                /// <summary>
                /// Each read builds a new Row from the node and its context's layout, so two reads
                /// of Current give different Row objects.
                /// </summary>
                public Row Current
                {
                    get
                    {
                        Node node = enumerator != null ? enumerator.Current : null;
                        PrivateContext context = node != null ? node.PrivateContext : null;
                        // A node without a PrivateContext has no layout and yields null.
                        return context == null ? null : new Row(node, context.Layout);
                    }
                }
            }
            #endregion
        }

        [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.1.0.22409,Culture=neutral,PublicKeyToken=dab4ac5e28bf033b")]
        public class GridSort
        {
            /// <summary>
            /// Sort settings are kept here, while the sorted columns themselves live in each
            /// header's SortedColumns.
            /// </summary>
            private readonly Grid owner;

            internal GridSort(Grid owner)
            { this.owner = owner; }

            #region .Sort.
            private bool sortEnabled = true;
            [DefaultValue(true)]
            [Description("Indicates whether the sort is enabled")]
            public bool Enabled
            {
                get { return sortEnabled; }
                set
                {
                    // Disabling sort also removes sorting from every header.
                    sortEnabled = value;
                    if (!value) Clear();
                }
            }

            private bool sortMultipleEnabled = true;
            [DefaultValue(true)]
            [Description("Indicates whether the sort by multiple columns is enabled")]
            public bool MultipleEnabled
            {
                get { return sortMultipleEnabled; }
                set
                {
                    // Turning multi-column sort off trims each header that sorts by more than one
                    // column down to its first sorted column.
                    sortMultipleEnabled = value;
                    if (!value)
                        foreach (Header header in owner.Headers)
                            if (header.SortedColumns.Count > 1)
                            {
                                // The trim runs between BeginSort and EndSort on the header's
                                // impl, so the clear and the reapplied direction happen as one
                                // sort change.
                                header.impl.BeginSort();
                                // The first column and its direction are read before Clear,
                                // because they are needed again after SortedColumns has been
                                // emptied.
                                Column sorted = header.SortedColumns[0];
                                SortDirection direction = sorted.SortDirection;
                                header.SortedColumns.Clear();
                                sorted.SortDirection = direction;
                                header.impl.EndSort();
                            }
                }
            }

            /// <summary>
            /// Read-only; the limit comes from Preferences.Grid.SortLevels, not from this object.
            /// </summary>
            [Browsable(false)]
            public int AvailableLevels
            { get { return Preferences.Grid.SortLevels; } }

            /// <summary>
            /// Empties the sorted columns of every header; the Enabled flag is left as it is.
            /// </summary>
            public void Clear()
            {
                foreach (Header header in owner.Headers)
                    header.SortedColumns.Clear();
            }

            /// <summary>
            /// Applies one click on a column header: without Ctrl it makes the column the only
            /// sorted one, with Ctrl held it adds the column to or flips it within the existing
            /// sort.
            /// </summary>
            internal static void UpdateSort(Column column)
            {
                Header header = column != null ? column.Header : null;
                if (header != null)
                {
                    header.impl.BeginSort();
                    SortDirection direction = column.SortDirection;
                    // GetKeyState sets the high bit, 0x8000, while the key is down, so this tests
                    // whether Ctrl is held during the click.
                    bool multiSort = (SafeNativeMethods.GetKeyState(17/*VK_CONTROL*/) & 0x8000) != 0;

                    if (!multiSort)
                    {
                        // An unsorted column takes the direction of the last column in
                        // SortedColumns, or Descending when none is sorted, so a new single sort
                        // keeps the previous direction.
                        if (SortDirection.Undefined.Equals(direction))
                        {
                            SortDirection reverseSort = header.SortedColumns.Count == 0 ?
                                SortDirection.Descending : header.SortedColumns[header.SortedColumns.Count - 1].SortDirection;
                            header.SortedColumns.Clear();
                            column.SortDirection = reverseSort;
                        }
                        else
                        {
                            // An already sorted column keeps its direction when it was one of
                            // several, e.g. A Ascending and B Descending, clicking B leaves only B
                            // Descending.
                            SortDirection reverseSort = column.SortDirection;
                            // As the only sorted column it cycles Descending to Ascending, then
                            // Ascending to Undefined, which removes its sort.
                            if (header.SortedColumns.Count <= 1)
                                reverseSort = SortDirection.Descending.Equals(direction) ? SortDirection.Ascending : SortDirection.Undefined;

                            header.SortedColumns.Clear();
                            column.SortDirection = reverseSort;
                        }
                    }
                    else
                    {
                        // Every currently sorted column is invalidated before the change so their
                        // headers repaint.
                        foreach (Column col in header.SortedColumns)
                            col.Invalidate();
                        // With Ctrl a new column takes the last sorted column's direction, or
                        // Descending if none; a sorted column flips between Ascending and
                        // Descending and never becomes Undefined through this path.
                        if (SortDirection.Undefined.Equals(direction))
                            column.SortDirection = header.SortedColumns.Count == 0 ? SortDirection.Descending :
                                    header.SortedColumns[header.SortedColumns.Count - 1].SortDirection;
                        else
                            column.SortDirection = (SortDirection.Descending.Equals(direction)) ? SortDirection.Ascending : SortDirection.Descending;
                    }
                    // The clicked column is invalidated in both branches before EndSort.
                    column.Invalidate();
                    header.impl.EndSort();
                }
            }

            #endregion
        }

        [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.1.0.22409,Culture=neutral,PublicKeyToken=dab4ac5e28bf033b")]
        public sealed class GridTooltips : IDisposable
        {
            #region .Tooltips.
            /// <summary>
            /// Shared default image, also used by ShouldSerializeCellMessageImage to tell whether
            /// the image was changed.
            /// </summary>
            static readonly System.Drawing.Image _defaultCellTooltipImage = Resources.icon_warning;
            readonly Grid _grid;
            readonly ToolTip _tooltip;
            /// <summary>
            /// Cell currently showing a tooltip; null when none is shown. CurrentCell and
            /// IsTooltipVisible read it.
            /// </summary>
            Cell _cell;
            /// <summary>
            /// Stopped after one tick; its Enabled state marks the tooltip as still shown in
            /// IsTooltipVisible. Dispose sets it to null, so every use checks for null.
            /// </summary>
            Timer _tooltipTimer;
            /// <summary>
            /// Holds cell message text; ClearCellMessages empties it and repaints the grid.
            /// </summary>
            internal readonly PropertyContainer<string> _cellMessages = new PropertyContainer<string>();
            /// <summary>
            /// True while the re-shown tooltip is allowed through; false makes the next Popup be
            /// cancelled and repositioned.
            /// </summary>
            private bool measuring;

            /// <summary>
            /// Sets up the balloon ToolTip, the timer that ends the cell's highlight, and the Popup
            /// handler that moves the tooltip so it fits on screen.
            /// </summary>
            internal GridTooltips(Grid _grid)
            {
                this._grid = _grid;
                _tooltip = new ToolTip();
                _tooltip.IsBalloon = true;
                _tooltipTimer = new Timer();
                // When the display time is over, the cell is repainted, so any frame drawn around
                // it can go, and the timer stops so IsTooltipVisible turns false.
                _tooltipTimer.Tick += delegate(object a, EventArgs e)
                {
                    if (_cell != null) _cell.Invalidate();
                    _tooltipTimer.Stop();
                };
                // Two-pass display: the first popup is cancelled and only used for its measured
                // size; the tooltip is then shown again at a corrected position, and that second
                // popup is allowed because measuring is now true.
                _tooltip.Popup += delegate(object sender, PopupEventArgs e)
                {
                    if (!measuring)
                    {
                        // Cancelling hides this first popup; the position it would have used does
                        // not account for the tooltip's size.
                        e.Cancel = true;
                        measuring = true;
                        // The message, cell, grid and duration are copied into locals so the
                        // dispatched task uses the values from this popup even if _cell changes
                        // before it runs.
                        string message = _tooltip.GetToolTip(_grid);
                        Cell cell = _cell;
                        Grid grid = _grid;
                        TimeSpan duration = _tooltipDuration;
                        Threading.DispatcherProvider.Dispatcher.Dispatch(new Threading.DelegateTask(delegate
                        {
                            // If the cell has no visible area or there is no message, the task
                            // does nothing, and the tooltip stays cancelled.
                            Rectangle bounds = cell != null ? cell.VisibleBounds : Rectangle.Empty;
                            Control ctrl = e.AssociatedControl;
                            if (bounds.Height > 0 && bounds.Width > 0 && !string.IsNullOrEmpty(message))
                            {
                                // A balloon is anchored at the cell's top-right corner; any other
                                // tooltip is raised by its own height so it sits above the cell.
                                Point point = new Point(bounds.Right, bounds.Top - (!e.IsBalloon ? e.ToolTipSize.Height : 0));
                                point = ctrl.PointToScreen(point);
                                point.X = point.X > 0 ? point.X : 0;
                                point.Y = point.Y > 0 ? point.Y : 0;
                                // The point is clamped into the virtual screen in screen
                                // coordinates, e.g. screen width 1920, tooltip width 200 and X
                                // 1800 give 1800 + 200 > 1920, so X becomes 1720.
                                point.X = point.X + e.ToolTipSize.Width > SystemInformation.VirtualScreen.Size.Width ?
                                    SystemInformation.VirtualScreen.Size.Width - e.ToolTipSize.Width :
                                    point.X;
                                point.Y = point.Y + e.ToolTipSize.Height > SystemInformation.VirtualScreen.Size.Height ?
                                    SystemInformation.VirtualScreen.Size.Height - e.ToolTipSize.Height :
                                    point.Y;
                                point = ctrl.PointToClient(point);
                                // At least one second is used, e.g. 300 ms becomes 1000 ms, which
                                // also keeps the timer interval above zero.
                                duration = duration < TimeSpan.FromSeconds(1d) ? TimeSpan.FromSeconds(1d) : duration;
                                _tooltip.Show(message, (IWin32Window)grid, point, (int)duration.TotalMilliseconds);
                                if (cell != null) cell.Invalidate();
                                // The timer runs for the same time the tooltip shows, so its tick
                                // ends the highlight when the tooltip goes away.
                                if (_tooltipTimer != null)
                                {
                                    _tooltipTimer.Interval = (int)duration.TotalMilliseconds;
                                    _tooltipTimer.Start();
                                }
                            }
                        }));
                    }
                };
            }

            /// <summary>
            /// When false, ShowTooltip takes its hide path and clears any tooltip that is showing.
            /// </summary>
            private bool _tooltipEnabled = true;
            [DefaultValue(true)]
            [Description("Indicates whether the tooltip is enabled")]
            public bool TooltipEnabled
            {
                get { return _tooltipEnabled; }
                set { _tooltipEnabled = value; }
            }

            private bool _cellFrameEnabled = true;
            [DefaultValue(true)]
            [Description("Indicates whether the grid can paint a frame around the cell if the tooltip is currently displayed")]
            public bool CellFrameEnabled
            {
                get { return _cellFrameEnabled; }
                set { _cellFrameEnabled = value; }
            }

            private Color _cellFrameColor = Color.Orange;
            [DefaultValue(typeof(Color), "Orange")]
            [Description("Color to paint a frame around the cell if the tooltip is currently displayed")]
            public Color CellFrameColor
            {
                get { return _cellFrameColor; }
                set { _cellFrameColor = value; }
            }

            [Description("Background color of the tooltip")]
            public Color TooltipColor
            {
                get { return _tooltip.BackColor; }
                set { _tooltip.BackColor = value; }
            }

            /// <summary>
            /// Default display time of 10 seconds; it is read when a popup is repositioned, and
            /// values under one second are raised to one second there.
            /// </summary>
            private TimeSpan _tooltipDuration = TimeSpan.FromMilliseconds(10000);
            [DefaultValue(typeof(TimeSpan), "00:00:10")]
            [Description("Duration to display the tooltip")]
            public TimeSpan TooltipDuration
            {
                get { return _tooltipDuration; }
                set { _tooltipDuration = value; }
            }

            [DefaultValue(true)]
            [Description("Indicates whether the tooltip should use a balloon window")]
            public bool IsBalloon
            {
                get { return _tooltip.IsBalloon; }
                set { _tooltip.IsBalloon = value; }
            }

            [Browsable(false)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public Cell CurrentCell
            {
                get { return _cell; }
            }

            /// <summary>
            /// Shows a tooltip for a cell, or hides the current one when tooltips are disabled, the
            /// cell is null or not visible, or the message is empty.
            /// </summary>
            public void ShowTooltip(Cell cell, string message, TimeSpan duration)
            {
                Rectangle bounds = cell != null ? cell.VisibleBounds : Rectangle.Empty;
                if (_tooltipEnabled && cell != null && bounds.Width > 0 && bounds.Height > 0 && !string.IsNullOrEmpty(message))
                {
                    // Calling again for the cell already shown does nothing, even with a different
                    // message or duration.
                    if (!object.Equals(_cell, cell))
                    {
                        if (_cell != null) _cell.Invalidate();
                        // Resetting measuring makes the Popup handler cancel and reposition this
                        // new tooltip.
                        measuring = false;

                        _cell = cell;
                        // The duration is raised to one second here too, since the ToolTip takes
                        // it in whole milliseconds.
                        duration = duration < TimeSpan.FromSeconds(1d) ? TimeSpan.FromSeconds(1d) : duration;
                        _tooltip.Show(message, _grid, new Point(bounds.Right, bounds.Top), (int)duration.TotalMilliseconds);
                        _cell.Invalidate();
                    }
                }
                else
                {
                    // measuring is reset even when no tooltip is shown, so the next tooltip again
                    // goes through the repositioning step.
                    measuring = false;
                    if (_cell != null)
                    {
                        _cell.Invalidate();
                        _cell = null;
                        _tooltip.Hide(_grid);
                        if (_tooltipTimer != null) _tooltipTimer.Stop();
                    }
                }
            }

            /// <summary>
            /// Does nothing when no cell holds a tooltip; otherwise repaints that cell, hides the
            /// tooltip and stops the timer.
            /// </summary>
            public void HideTooltip()
            {
                if (_cell != null)
                {
                    _cell.Invalidate();
                    _cell = null;
                    _tooltip.Hide(_grid);
                    if (_tooltipTimer != null) _tooltipTimer.Stop();
                }
            }

            /// <summary>
            /// True only while a cell holds the tooltip and its display timer is still running.
            /// </summary>
            internal bool IsTooltipVisible()
            {
                return _cell != null && _tooltipTimer != null && _tooltipTimer.Enabled;
            }

            /// <summary>
            /// Each instance starts with the shared default image.
            /// </summary>
            System.Drawing.Image _cellMessageImage = _defaultCellTooltipImage;
            [Description("Image to be displayed when the cell contains a tooltip message")]
            public System.Drawing.Image CellMessageImage
            {
                get { return _cellMessageImage; }
                set
                {
                    // Setting the same image instance again does not repaint the grid.
                    if (!object.ReferenceEquals(_cellMessageImage, value))
                    {
                        _cellMessageImage = value;
                        _grid.Invalidate(false);
                    }
                }
            }

            ContentAlignment _cellMessageImageAlignment = ContentAlignment.MiddleRight;
            [DefaultValue(ContentAlignment.MiddleRight)]
            [Description("Alignment of the image in the cell")]
            public ContentAlignment CellMessageImageAlignment
            {
                get { return _cellMessageImageAlignment; }
                set
                {
                    if (!object.Equals(_cellMessageImageAlignment, value))
                    {
                        _cellMessageImageAlignment = value;
                        _grid.Invalidate(false);
                    }
                }
            }

            bool _cellMessageImageEnabled = true;
            [DefaultValue(true)]
            [Description("Indicates whether tooltip messages are enabled")]
            public bool CellMessageImageEnabled
            {
                get { return _cellMessageImageEnabled; }
                set
                {
                    if (_cellMessageImageEnabled != value)
                    {
                        _cellMessageImageEnabled = value;
                        _grid.Invalidate(false);
                    }
                }
            }

            /// <summary>
            /// Repaints the grid only when there were messages to remove.
            /// </summary>
            public void ClearCellMessages()
            {
                if (!_cellMessages.IsEmpty)
                {
                    _cellMessages.Clear();
                    _grid.Invalidate(false);
                }
            }

            /// <summary>
            /// The timer is disposed and set to null before HideTooltip runs, and HideTooltip
            /// checks for null, so it still repaints the cell and hides the tooltip.
            /// </summary>
            public void Dispose()
            {
                ClearCellMessages();
                if (_tooltipTimer != null)
                {
                    _tooltipTimer.Dispose();
                    _tooltipTimer = null;
                }
                HideTooltip();
            }

            /// <summary>
            /// Component-model serialization hook: the tooltip color is written out only when it
            /// differs from SystemColors.Info.
            /// </summary>
            private bool ShouldSerializeTooltipColor()
            { return !object.Equals(this.TooltipColor, System.Drawing.SystemColors.Info); }

            private bool ShouldSerializeCellMessageImage()
            { return !object.Equals(this._cellMessageImage, _defaultCellTooltipImage); }
            #endregion
        }
    }
}
