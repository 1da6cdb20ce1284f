/*
 * Shared static routines for the grid's row tree, sorted row lists, header and group-panel
 * geometry, and choosing a cell's editor. The list routines work on an ArrayList kept in comparer
 * order. SingleNodeSort finds where one out-of-place row belongs and moves it there with
 * DisplaceRow, while FindIndexInSortedArray and SwapRows locate items and reorder blocks without a
 * full sort. CheckContext confirms that the node tree and the flat row list agree on row indexes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using Cysavan.Net.Ui;
using Cysavan.Net.Formats;
using System.Drawing.Design;
using Cysavan.Net.Internal.EditInPlace;
using Cysavan.Net.Data;
using Cysavan.Net.Exceptions;

namespace Cysavan.Net.Internal
{
    internal static class Helper
    {
        /// <summary>
        /// Horizontal gap added after each grouped column's width when laying out column buttons on
        /// the group panel.
        /// </summary>
        internal const int spaceBetweenGroupedColumns = 9;

        /// <summary>
        /// Walks the two nodes up to a common level and reports how they relate: -1 if n1 is an
        /// ancestor of n2, +1 if n2 is an ancestor of n1, and 0 once both are children of the same
        /// parent. The ref arguments are left on the ancestors reached, so on 0 they are the
        /// sibling pair the caller can compare. Throws if the walk passes the top without the nodes
        /// meeting.
        /// </summary>
        public static int SelectNode(ref Node n1, ref Node n2)
        {
            int l1 = n1.RealLevel;
            int l2 = n2.RealLevel;
            while (l1 >= -1 && l2 >= -1 && n1 != null && n2 != null)
            {
                if (l2 > l1)
                {
                    n2 = n2.Parent;
                    l2--;
                    if (ReferenceEquals(n1, n2))
                        return -1;
                }
                else if (l1 > l2)
                {
                    n1 = n1.Parent;
                    l1--;
                    if (ReferenceEquals(n1, n2))
                        return +1;
                }
                // Runs in the same pass right after the deeper node was lifted, so nodes that have
                // just reached equal levels are tested for a shared parent straight away.
                if (l1 == l2)
                {
                    if (ReferenceEquals(n1.Parent, n2.Parent))
                        return 0;
                    n1 = n1.Parent;
                    n2 = n2.Parent;
                    l1--;
                    l2--;
                }
            }
            throw new CysavanException("Nodes n1 and n2 do not have the common parent");
        }

        /// <summary>
        /// Requires the list to be sorted by comparer. BinarySearch lands on some item that
        /// compares equal, not necessarily value itself, so the run of equal-comparing items is
        /// scanned backward, then forward, for the one that Equals value. Throws
        /// ArgumentOutOfRangeException if none does.
        /// </summary>
        public static int FindIndexInSortedArray(ArrayList list, object value, IComparer comparer)
        {
            int i = list.BinarySearch(0, list.Count, value, comparer);
            if (i >= 0)
            {
                if (value.Equals(list[i]))
                    return i;
                for (int k = i - 1; k >= 0; k--)
                {
                    if (comparer.Compare(list[k], value) != 0)
                        break;
                    if (value.Equals(list[k]))
                        return k;
                }
                for (int k = i + 1; k < list.Count; k++)
                {
                    if (comparer.Compare(list[k], value) != 0)
                        break;
                    if (value.Equals(list[k]))
                        return k;
                }
            }
            throw new ArgumentOutOfRangeException("value");
        }

        /// <summary>
        /// Repositions the single item at index in a list that is otherwise sorted, and returns its
        /// new index. The part before index is searched first, and an item placed there goes after
        /// any equal items. Otherwise the part after index is searched, and the item goes before
        /// equal items. Example: [1,4,2,3,5] with index 1 finds no place in [1], searches [2,3,5],
        /// gets insertion point 4, lowers it to 3 and moves 4 there, giving [1,2,3,4,5].
        /// </summary>
        public static int SingleNodeSort(ArrayList list, int index, IComparer comparer)
        {
            int i = list.BinarySearch(0, index, list[index], comparer);
            if (i < 0)
            {
                i = ~i;
            }
            else
            {
                while (i < index)
                {
                    if (comparer.Compare(list[index], list[i + 1]) == 0)
                        ++i;
                    else
                        break;
                }
                // Steps past the last equal item; if that reaches index, the item is already in
                // place.
                ++i;
                if (i >= index)
                    return index;
            }

            if (i >= index)
            {
                i = list.BinarySearch(index + 1, list.Count - index - 1, list[index], comparer);
                if (i < 0)
                {
                    i = ~i;
                }
                else
                {
                    while (i > index)
                    {
                        if (comparer.Compare(list[index], list[i - 1]) == 0)
                            --i;
                        else
                            break;
                    }
                }
                // The insertion point counts the item still sitting at index, which leaves its
                // slot when moved, so the target is one less.
                if (i > index)
                    --i;
                else
                    return index;
            }
            DisplaceRow(list, index, i);
            return i;
        }

        /// <summary>
        /// Moves one element from 'from' to 'to' and shifts the elements between them one place
        /// toward the gap. For example, from 1 to 3 in [a,b,c,d] gives [a,c,d,b], and from 3 to 1
        /// gives [a,d,b,c].
        /// </summary>
        public static void DisplaceRow(ArrayList list, int from, int to)
        {
            if (from == to)
                return;

            if (from < to)
            {
                object save = list[from];
                list.SetRange(from, list.GetRange(from + 1, to - from));
                list[to] = save;
                return;
            }
            object save1 = list[from];
            list.SetRange(to + 1, list.GetRange(to, from - to));
            list[to] = save1;
        }

        /// <summary>
        /// Exchanges two adjacent blocks. Forward swaps the count1 items at from with the count2
        /// items after them; backward swaps them with the count2 items before from. Returns false
        /// without changes when a block would run past either end. Example: forward on [a,b,c,d,e]
        /// with from 0 and counts 2 and 3 gives [c,d,e,a,b].
        /// </summary>
        public static bool SwapRows(ArrayList list, int from, int count1, int count2, bool forward)
        {
            if (forward)
            {
                if (from + count1 + count2 > list.Count)
                    return false;

                if (count1 < count2)
                {
                    // The smaller block is copied into a new ArrayList first, because its slots
                    // are overwritten by the next SetRange.
                    ArrayList save = new ArrayList(list.GetRange(from, count1));
                    list.SetRange(from, list.GetRange(from + count1, count2));
                    list.SetRange(from + count2, save);
                    return true;
                }
                ArrayList save2 = new ArrayList(list.GetRange(from + count1, count2));
                list.SetRange(from + count2, list.GetRange(from, count1));
                list.SetRange(from, save2);
                return true;
            }
            if (from - count2 < 0)
                return false;
            if (from + count1 > list.Count)
                return false;

            if (count1 < count2)
            {
                ArrayList save = new ArrayList(list.GetRange(from, count1));
                // Going backward, the count1 block ends up starting at from-count2, and the
                // earlier block follows it at from+count1-count2.
                list.SetRange(from + count1 - count2, list.GetRange(from - count2, count2));
                list.SetRange(from - count2, save);
                return true;
            }
            ArrayList save1 = new ArrayList(list.GetRange(from - count2, count2));
            list.SetRange(from - count2, list.GetRange(from, count1));
            list.SetRange(from + count1 - count2, save1);
            return true;

        }

        /// <summary>
        /// True only if a depth-first walk from Root meets the row-bearing nodes with RowIndex 0,
        /// 1, 2 and so on in order, and their count equals Rows.Count.
        /// </summary>
        public static bool CheckContext(PrivateContext context)
        {
            int i = 0;
            if (!CheckContextRecurcively(ref i, context.Root))
                return false;
            return context.Rows.Count == i;
        }

        static bool CheckContextRecurcively(ref int currentIndex, Node node)
        {
            if (node.NodeContainer != null)
            {
                foreach (Node n in node.NodeContainer)
                {
                    // A node without a RowItem is skipped together with its children, so rows
                    // below it are not counted.
                    if (n.RowItem != null)
                    {
                        if (currentIndex != n.RowIndex)
                            return false;
                        ++currentIndex;
                        if (!CheckContextRecurcively(ref currentIndex, n))
                            return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Spacing counts only for a visible header. For example, Height 20 with spacing 2 and 3
        /// gives 25 when visible and 20 when hidden; a null header gives 0.
        /// </summary>
        public static int GetHeaderHeight(Header header)
        {
            int height = 0;
            if (header != null)
            {
                height = header.Height;
                if (header.Visible)
                    height += header.Spacing.Top + header.Spacing.Bottom;
            }
            return height;
        }

        /// <summary>
        /// Returns where a grouped column's button sits on its header's group panel. The result is
        /// Rectangle.Empty when grouping is off, the panel is hidden or has no height, the column
        /// is not in GroupedColumns, or the parent row cannot show a sub-header.
        /// </summary>
        public static Rectangle GetGroupedColumnBounds(Grid grid, Column column, Row parentRow)
        {
            Rectangle rc = Rectangle.Empty;
            if (column != null && column.Grouped && column.Header != null && column.Header.Visible && column.Header.GroupPanelHeight > 0 && column.Header.GroupingEnabled)
            {
                Rectangle before = Rectangle.Empty;
                before.Y = 0;
                before.Height = column.Header.GroupPanelHeight;
                before.X = PaintHelper.HierarchicalIndent(grid, column.Header.Level);
                before.Width = grid.ClientRectangle.Width;
                if (parentRow != null)
                {
                    if (parentRow.node.CanShowSubHeader)
                    {
                        Node firstVisibleChild = parentRow.node.FirstVisibleChild;
                        if (firstVisibleChild != null)
                        {
                            Rectangle r = firstVisibleChild.Row.Bounds;
                            // A zero-height bounds means the child row has no laid-out position,
                            // so the top of the first visible row is used instead.
                            if (r.Height == 0)
                            {
                                Row firstVisibleRow = grid.Rows.PrivateContext.Layout.FirstVisibleIndex >= 0 && grid.Rows.PrivateContext.Layout.FirstVisibleIndex < grid.Rows.Count ? grid.Rows[grid.Rows.PrivateContext.Layout.FirstVisibleIndex] : null;
                                r.Y = firstVisibleRow != null ? firstVisibleRow.Bounds.Top : r.Y;
                            }
                            // For a child header, the panel is placed one header height above the
                            // first visible child row.
                            before.Y = r.Top - column.Header.Height;
                        }
                    }
                    else
                        return Rectangle.Empty;
                }
                // Buttons start 4 pixels right of the indent, and each earlier grouped column adds
                // its width plus the gap. With indent 0 and a first column 80 wide, the second
                // button starts at 4 + 80 + 9 = 93.
                int after = before.X + 4;
                for (int i = 0; i < column.Header.GroupedColumns.Count; i++)
                {
                    if (ReferenceEquals(column.Header.GroupedColumns[i], column))
                    {
                        rc.X = after;
                        rc.Width = column.Width;
                        rc.Height = Preferences.Grid.ColumnOnGroupPanelDefaultHeight;
                        rc.Y = before.Y;
                        // The button is centred vertically when the panel is tall enough: a panel
                        // of 30 and a button of 20 move Y down by 5.
                        if (column.Header.GroupPanelHeight >= rc.Height)
                            rc.Y += (column.Header.GroupPanelHeight - rc.Height)/2;
                        break;
                    }
                    after = after + column.Header.GroupedColumns[i].Width + spaceBetweenGroupedColumns;
                }
            }
            return rc;
        }

        /// <summary>
        /// Looks for an editor in this order: the column's, the data field's, the default string
        /// editor for string or StringBuilder fields, then one made from the current value.
        /// editable requires an editable column and a writable data field. For a value-made editor,
        /// the column's format, or failing that the field's, must also parse the cell text. The
        /// grid's FireCellEditor may change both results. Without a grid or column, the result is
        /// null and not editable.
        /// </summary>
        public static UITypeEditor GetEditor(Cell cell, out bool editable)
        {
            UITypeEditor ed = null;
            editable = false;
            bool edResolved = false;
            Grid grid = cell != null && cell.Row != null ? cell.Row.Grid : null;
            if (grid != null && cell.Column != null)
            {
                ed = cell.Column.Editor;
                IDataField dataField = cell.DataField;
                if (ed == null && dataField != null)
                {
                    ed = dataField.Editor;
                    if (ed == null)
                    {
                        if (ReferenceEquals(typeof (string), dataField.FieldType) ||
                            ReferenceEquals(typeof (StringBuilder), dataField.FieldType))
                            ed = Grid.Impl.defaultStringEditor;
                        else if (dataField.Value != null)
                        {
                            ed = UITypeEditorFactory.GetEditor(dataField.Value);
                            edResolved = true;
                        }
                    }
                }
                editable = cell.Column.Editable && dataField != null && !dataField.Readonly;
                if (editable)
                {
                    if (edResolved)
                    {
                        IFormat f = cell._column != null ? cell._column.Format : null;
                        f = f ?? dataField.Format;
                        if (f != null)
                            editable = f.CanParse(cell.Text, dataField);
                    }
                }
                ed = grid.impl.FireCellEditor(cell, ed, ref editable);
            }
            return ed;
        }

        public static bool CanShowColumnFilter(Column column)
        {
            UITypeEditor edit = column != null ? column.Filter : null;
            if (edit != null)
            {
                switch (edit.GetEditStyle())
                {
                    case UITypeEditorEditStyle.DropDown:
                    case UITypeEditorEditStyle.Modal:
                        return true;
                    case UITypeEditorEditStyle.None:
                        // An editor with no edit style counts only when it is a UITypeEditorEx,
                        // which provides EditCell. With no filter editor, the answer is false.
                        return edit is Editors.UITypeEditorEx;
                }
            }
            return false;
        }
    }
}
