/*
 * Maps a point in client coordinates to the grid's cell, row, header, column or column separator,
 * or to the bounds of a header or column, and keeps the mouse state for drag, resize, lasso and
 * edit operations. Most tests first find the header that owns the point. For a nested header
 * (Level above zero), they ask the scrollable layout which row node lies under pt.Y, then take
 * that row's top as the bottom of the header band and the node's level as the horizontal indent.
 * Grouped columns are checked against their own rectangles before the header's HitTest is called
 * with X shifted by the indent. GridMouseManager holds a single State value: Begin records a new
 * state and start point only when nothing is captured, and Cancel runs the column-drag,
 * column-resize and lasso cancel routines and returns the state to None.
 */
namespace Cysavan.Net.Ui
{
    using Net.Configuration;
    using Net.Editors;
    using Net.Internal;
    using Net.Internal.Licensing;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    /// <summary>
    /// A powerful hierarchical event-driven .Net control with ultimate performance.
    /// </summary>
    public partial class Grid : Control, ISupportInitialize
    {
        #region classesAndIntarfaces
        /// <summary>
        /// A collection of methods that allows gets for <see cref="Cell">cell</see>, <see cref="Row">row</see>, <see cref="Header">header</see> or <see cref="Column">column</see> located at specified point.
        /// </summary>
        public sealed partial class GridHitTests
        {
            /// <summary>
            /// Returns grid <see cref="Cell"/> located at specified point or <strong>null</strong> if noone located at that point.
            /// Position in the point is given in client coordinates.
            /// </summary>
            public Cell CellTest(Point pt)
            {
                // CellTest starts from the row under the point; a missing row, or a row without a
                // node, leads straight to null.
                Row row = RowTest(pt);
                if (row != null && row.node != null)
                {
                    // Read once because the trailing-area test at the end branches on text
                    // direction.
                    var rightToLeft = _grid._impl.IsRightToLeft;
                    Header header = row.Header;
                    if (header != null && header._impl != null)
                    {
                        // headerIndent is the indent at the row's own nesting level.
                        // VisibleColumnsIndent starts at the header's level indent but is replaced
                        // by the row's indent for nested headers, so for those the two are equal
                        // and the cell scan below is skipped.
                        int headerIndent = PaintHelper.HierarchicalIndent(_grid, row.node.RealLevel);
                        int VisibleColumnsIndent = PaintHelper.HierarchicalIndent(_grid, header.Level);
                        if (header.Level > 0)
                            VisibleColumnsIndent = headerIndent;

                        int relativePos;
                        // Returns the column whose header slot spans pt.X; relativePos is not used
                        // by this method.
                        Column column = ColumnTest(header, pt, out relativePos);

                        // When the row is indented more than its header, the column matched by
                        // header X may not be the cell drawn under the point. The visible columns
                        // are then scanned rightward from that column, and the first cell whose
                        // VisibleBounds contains pt wins.
                        if (column != null && VisibleColumnsIndent < headerIndent)
                        {
                            // column and i advance together; column becomes null after the last
                            // visible column, which ends the loop.
                            for (int i = column.VisibleIndex; column != null && i < header.VisibleColumns.Count; column = (i + 1 < header.VisibleColumns.Count) ? header.VisibleColumns[i + 1] : null, i++)
                            {
                                Cell cell = row[column];
                                if (cell != null)
                                {
                                    Rectangle bounds = cell.VisibleBounds;
                                    if (bounds.Contains(pt))
                                        return cell;
                                }
                            }

                            // After an unsuccessful scan, column is cleared so that the
                            // header-matched cell is not returned and the trailing-area test runs
                            // instead.
                            column = null;
                        }

                        // With no indent mismatch, the column matched from the header is the
                        // answer.
                        if (column != null)
                            return row[column];

                        // Nothing matched, so the area past the last visible column is checked; a
                        // hit there yields a Cell with a null column for that row.
                        column = header.VisibleColumns[header.VisibleColumns.Count - 1];
                        if (column != null)
                        {
                            // The X vector holds the column's X and Width relative to the start of
                            // the header.
                            Header.Impl.XVector vx = header._impl.GetVisibleXVector(column);
                            // In right-to-left mode, any point left of the last column's X counts
                            // as the trailing area, and no indent is added.
                            if (vx != null)
                                if (!rightToLeft)
                                {
                                    // Example: VisibleColumnsIndent 20 and a last column with X
                                    // 300 and Width 80 put the right edge at 400, so a point with
                                    // X from 400 up to row.Bounds.Right returns the row's tail
                                    // cell.
                                    VisibleColumnsIndent += vx.X + vx.Width;
                                    if (pt.X >= VisibleColumnsIndent && (pt.X < row.Bounds.Right))
                                        return new Cell(row, null);
                                }
                                else if (pt.X < vx.X)
                                    return new Cell(row, null);
                        }
                    }
                }

                // Null covers no row, no header implementation, and a point that falls outside
                // every cell and outside the trailing area.
                return null;
            }

            /// <summary>
            /// Returns grid header located at specified point or <strong>null</strong> if noone located at that point.
            /// Position in the point is given in client coordinates.
            /// <para/>
            /// The grid returns main header if <paramref name="pt">pt</paramref> is belong to the column panel area.
            /// If <paramref name="pt">pt</paramref> is belong to the empty area between rows the grid returns last group header or main header if no group header exist.
            /// </summary>
            public Header HeaderTest(Point pt)
            {
                // The first header is the main header, and its band runs from client Y 0 to its
                // Height, so a visible main header claims any point in that band regardless of X.
                Header header = _grid.Headers.Count > 0 ? _grid.Headers[0] : null;
                if (header != null && header.Visible && pt.Y >= 0 && pt.Y < header.Height)
                    return header;

                // Otherwise only points inside the scrollable row area are considered; a missing
                // layout gives Rectangle.Empty, which contains no point.
                IContextLayout layout = _grid._impl.GridLayout.ScrollableLayout;
                Rectangle bounds = layout != null ? layout.Bounds : Rectangle.Empty;
                if (bounds.Contains(pt))
                {
                    // The layout maps a Y coordinate to the node whose band covers it.
                    Node node = _grid.Rows.PrivateContext.Layout.HitTest(pt.Y);
                    Row row = node != null ? node.Row : null;
                    if (row != null)
                    {
                        // A point that the layout assigns to this node but that lies above the
                        // row's own bounds is in the space above the row, and is credited to the
                        // row's header.
                        if (pt.Y < row.Bounds.Top)
                            return row.Header;
                    }

                }

                // Null is returned outside the scrollable area, when the layout finds no node, or
                // when the point is inside the row itself.
                return null;
            }

            /// <summary>
            /// Returns grid column located at specified point or <strong>null</strong> if noone located at that point.
            /// Position in the point is given in client coordinates.
            /// </summary>
            public Column ColumnTest(Point pt)
            {
                // Direction decides how the indent limits the X range and whether the indent is
                // subtracted before the header's HitTest.
                var rightToLeft = _grid._impl.IsRightToLeft;

                // HeaderTest gives the first guess; the grid-wide HitTest below can replace it.
                Header header = HeaderTest(pt);

                HitTestInfo ht = _grid.HitTest(pt);
                // Cell and separator hits take the header of the cell's row, the empty bottom area
                // falls back to the main header, and a group row uses its own header. Any other
                // result keeps HeaderTest's answer.
                switch (ht)
                {
                    case HitTestInfo.Cell:
                    case HitTestInfo.CellVerticalSeparator:
                    case HitTestInfo.CellHorizontalSeparator:
                        Cell cell = _grid.HitTests.CellTest(pt);
                        // If CellTest finds no cell here, header becomes null and the method
                        // returns null even if HeaderTest had found a header.
                        header = (cell != null) ? cell.Row.Header : null;
                        break;
                    case HitTestInfo.EmptyBottom:
                        header = _grid.Headers.Count > 0 ? _grid.Headers[0] : null;
                        break;
                    case HitTestInfo.GroupRow:
                        Row row = _grid.HitTests.RowTest(pt);
                        header = (row != null) ? row.Header : null;
                        break;
                }

                if (header != null)
                {
                    // The defaults, the level-0 indent and a band ending at header.Height, fit the
                    // main header at the top of the client area.
                    int indent = PaintHelper.HierarchicalIndent(_grid, 0);
                    int headerHeight = header.Height;
                    Row groupRow = null;
                    // For a nested header, the band lies above the row under the point. The indent
                    // uses the node's real level, the band's bottom becomes the row's top, and the
                    // row's parent is passed as the group row for the grouped-column rectangles.
                    if (header.Level > 0)
                    {
                        IContextLayout layout = _grid._impl.GridLayout.ScrollableLayout;
                        if (layout != null)
                        {
                            Rectangle bounds = layout.Bounds;
                            if (bounds.Contains(pt))
                            {
                                Node node = _grid.Rows.PrivateContext.Layout.HitTest(pt.Y);
                                if (node != null)
                                {
                                    Row row = node.Row;
                                    indent = PaintHelper.HierarchicalIndent(_grid, node.RealLevel);
                                    headerHeight = row.Bounds.Top;
                                    groupRow = row.Parent;
                                }
                            }
                        }
                    }

                    // Grouped columns are tested by their own rectangles first, so a hit there
                    // wins over the normal column-panel hit.
                    foreach (Column column in header.GroupedColumns)
                    {
                        Rectangle groupedBounds = Helper.GetGroupedColumnBounds(_grid, column, groupRow, _grid.ClientRectangle);
                        if (groupedBounds.Contains(pt))
                            return column;
                    }

                    // The accepted X range leaves out the indent: in left-to-right mode it runs
                    // from indent to the client width, and in right-to-left mode from 0 to the
                    // width minus indent.
                    if ((!rightToLeft && pt.X >= indent && pt.X < _grid.ClientRectangle.Width) || (rightToLeft && pt.X >= 0 && pt.X < (_grid.ClientRectangle.Width - indent)))
                    {
                        // The header's HitTest works in header-relative X, so the indent is
                        // subtracted only in left-to-right mode.
                        Column column = header._impl.HitTest(pt.X - (rightToLeft ? 0 : indent));
                        // Only the lowest ColumnPanelHeight pixels of the band count; for example,
                        // headerHeight 120 and ColumnPanelHeight 24 accept Y from 96 up.
                        if (column != null && pt.Y >= headerHeight - header.ColumnPanelHeight)
                            return column;
                    }
                }

                return null;
            }

            /// <summary>
            /// Returns <see cref="Row">row</see> located at specified point or <strong>null</strong> if noone located at that point and its separator 4x4 pixel section.
            /// Position in the point is given in client coordinates.
            /// </summary>
            public Row RowSeparatorTest(Point pt)
            {
                // The separator zone is the bottom 4 pixels of the row under the point; for a row
                // whose Bounds.Bottom is 100, Y from 96 to 99 matches.
                Row row = RowTest(pt);
                if (row != null)
                {
                    Rectangle bounds = row.Bounds;
                    if (pt.Y >= bounds.Bottom - 4 && pt.Y < bounds.Bottom)
                        return row;
                }

                return null;
            }

            /// <summary>
            /// Returns <see cref="Column">column</see> with its separator located at specified point or <strong>null</strong> if noone located at that point.
            /// Position in the point is given in client coordinates.
            /// </summary>
            public Column ColumnSeparatorTest(Point pt)
            {
                // Direction picks which edge of the column is treated as its separator.
                var rightToLeft = _grid._impl.IsRightToLeft;
                
                // When the point is not in a header band, the header of the column under the cell
                // is used, so separators can also be found over the row area.
                Header header = HeaderTest(pt);
                if (header == null)
                {
                    Cell cell = CellTest(pt);
                    if (cell != null && cell.Column != null)
                        header = cell.Column.Header;
                }

                if (header != null)
                {
                    // The defaults fit the main header: level-0 indent and a band bottom at
                    // header.Height.
                    int indent = PaintHelper.HierarchicalIndent(_grid, 0);
                    int headerHeight = header.Height;
                    Row groupRow = null;
                    if (header.Level > 0)
                    {
                        IContextLayout layout = _grid._impl.GridLayout.ScrollableLayout;
                        if (layout != null)
                        {
                            Rectangle bounds = layout.Bounds;
                            if (bounds.Contains(pt))
                            {
                                Node node = _grid.Rows.PrivateContext.Layout.HitTest(pt.Y);
                                if (node != null)
                                {
                                    Row row = node.Row;
                                    indent = PaintHelper.HierarchicalIndent(_grid, node.RealLevel);
                                    // groupedLevel counts the group rows from this row up through
                                    // its parents, the row itself included.
                                    int groupedLevel = 0;
                                    for (Row parent = row; parent != null; parent = parent.Parent)
                                        groupedLevel += parent.IsGroup ? 1 : 0;

                                    // Each counted group row takes one hierarchy button width off
                                    // the indent; for example, indent 60 with two group rows and
                                    // ButtonWidth 16 becomes 28.
                                    indent -= groupedLevel * _grid.Hierarchy.ButtonWidth;

                                    Rectangle bounds1 = row.Bounds;
                                    headerHeight = bounds1.Top;
                                    groupRow = row.Parent;
                                }
                            }
                        }
                    }

                    // A hit anywhere in a grouped column's rectangle returns that column, not only
                    // near its edge.
                    foreach (Column column in header.GroupedColumns)
                    {
                        Rectangle groupedBounds = Helper.GetGroupedColumnBounds(_grid, column, groupRow, _grid.ClientRectangle);
                        if (groupedBounds.Contains(pt))
                            return column;
                    }

                    // Same X range rule as ColumnTest: the indent is excluded on the left in
                    // left-to-right mode and on the right in right-to-left mode.
                    if ((!rightToLeft && pt.X >= indent && pt.X < _grid.ClientRectangle.Width) || (rightToLeft && pt.X >= 0 && pt.X < (_grid.ClientRectangle.Width - indent)))
                    {
                        Column column = header._impl.HitTest(pt.X - (rightToLeft ? 0 : indent));
                        if (column != null && pt.Y >= headerHeight - header.ColumnPanelHeight)
                        {
							// The edge is measured from the column's virtual X vector rather than
							// its visible one.
							Header.Impl.XVector vx = header._impl.GetVirtualXVector(column);
                            // In right-to-left mode, the 4 pixels starting at vx.X match, with no
                            // indent added.
                            if (!rightToLeft)
                            {
                                // In left-to-right mode, the right edge is vx.X plus indent plus
                                // vx.Width, and the 4 pixels before it match; X 100, indent 20 and
                                // Width 50 give an edge at 170, accepting X from 166 to 169.
                                int left = vx.X + indent + vx.Width;
                                if (pt.X >= left - 4 && pt.X < left)
                                    return column;
                            }
                            else
                                if (pt.X >= vx.X && pt.X < (vx.X + 4))
                                    return column;
                        }
                    }
                }

                // Null also covers a column hit that is not within 4 pixels of the column's edge.
                return null;
            }

            /// <summary>
            /// Returns <see cref="Column"/> visible bounds if specified point is belong to the header otherwise an empty rectangle.
            /// Position in the point is given in client coordinates.
            /// </summary>
            public Rectangle HeaderVisibleBoundsTest(Point pt)
            {
                var rightToLeft = _grid._impl.IsRightToLeft;
                Header header = HeaderTest(pt);
                if (header != null)
                {
                    // Same header-band setup as ColumnSeparatorTest, including the group-row
                    // reduction of the indent, but without tracking a group row.
                    int indent = PaintHelper.HierarchicalIndent(_grid, 0);
                    int headerHeight = header.Height;
                    if (header.Level > 0)
                    {
                        IContextLayout layout = _grid._impl.GridLayout.ScrollableLayout;
                        if (layout != null)
                        {
                            Rectangle bounds = layout.Bounds;
                            if (bounds.Contains(pt))
                            {
                                Node node = _grid.Rows.PrivateContext.Layout.HitTest(pt.Y);
                                if (node != null)
                                {
                                    Row row = node.Row;
                                    indent = PaintHelper.HierarchicalIndent(_grid, node.RealLevel);
                                    int groupedLevel = 0;
                                    for (Row parent = row; parent != null; parent = parent.Parent)
										groupedLevel += parent.IsGroup ? 1 : 0;

                                    indent -= groupedLevel * _grid.Hierarchy.ButtonWidth;
                                    Rectangle bounds1 = row.Bounds;
                                    headerHeight = bounds1.Top;
                                }
                            }
                        }
                    }

                    // The X range excludes the indent in the same way as the column tests.
                    if ((!rightToLeft && pt.X >= indent && pt.X < _grid.ClientRectangle.Width) || (rightToLeft && pt.X >= 0 && pt.X < (_grid.ClientRectangle.Width - indent)))
                    {
                        // The band runs from headerHeight minus header.Height up to headerHeight.
                        // The rectangle spans the client width minus the indent and starts at
                        // indent in left-to-right mode or at 0 in right-to-left mode; for example,
                        // a row top of 200, Height 40, indent 30 and width 500 give (30, 160, 470,
                        // 40).
                        if (pt.Y >= headerHeight - header.Height)
                             return new Rectangle(rightToLeft ? 0 : indent, headerHeight - header.Height, _grid.ClientRectangle.Width - indent, header.Height);
                    }
                }

                // Points outside every header band, or inside the indent, give Rectangle.Empty.
                return Rectangle.Empty;
            }

            /// <summary>
            /// Returns <see cref="Column"/> visible bounds if specified point is belong to the header otherwise an empty rectangle.
            /// Position in the point is given in client coordinates.
            /// </summary>
            public Rectangle ColumnVisibleBoundsTest(Point pt)
            {
                var rightToLeft = _grid._impl.IsRightToLeft;
                Header header = HeaderTest(pt);
                if (header != null)
                {
                    // Setup matches ColumnSeparatorTest: the indent is reduced per group row, the
                    // band ends at the row top, and the row's parent is kept for the
                    // grouped-column rectangles.
                    int indent = PaintHelper.HierarchicalIndent(_grid, 0);
                    int headerHeight = header.Height;
                    Row groupRow = null;
                    if (header.Level > 0)
                    {
                        IContextLayout layout = _grid._impl.GridLayout.ScrollableLayout;
                        if (layout != null)
                        {
                            Rectangle bounds = layout.Bounds;
                            if (bounds.Contains(pt))
                            {
                                Node node = _grid.Rows.PrivateContext.Layout.HitTest(pt.Y);
                                if (node != null)
                                {
                                    Row row = node.Row;
                                    indent = PaintHelper.HierarchicalIndent(_grid, node.RealLevel);
                                    int groupedLevel = 0;
                                    for (Row parent = row; parent != null; parent = parent.Parent)
                                        groupedLevel += parent.IsGroup ? 1 : 0;

                                    indent -= groupedLevel * _grid.Hierarchy.ButtonWidth;
                                    Rectangle bounds1 = row.Bounds;
                                    headerHeight = bounds1.Top;
                                    groupRow = row.Parent;
                                }
                            }
                        }
                    }

                    // For a grouped column, its drawn rectangle is itself the returned bounds.
                    foreach (Column column in header.GroupedColumns)
                    {
                        Rectangle groupedBounds = Helper.GetGroupedColumnBounds(_grid, column, groupRow, _grid.ClientRectangle);
                        if (groupedBounds.Contains(pt))
                            return groupedBounds;
                    }

                    if ((!rightToLeft && pt.X >= indent && pt.X < _grid.ClientRectangle.Width) || (rightToLeft && pt.X >= 0 && pt.X < (_grid.ClientRectangle.Width - indent)))
                    {
                        Column column = header._impl.HitTest(pt.X - (rightToLeft ? 0 : indent));
                        if (column != null && pt.Y >= headerHeight - header.ColumnPanelHeight)
                        {
                            // The visible X vector gives the on-screen slot, which is shifted by
                            // the indent into client coordinates and placed in the column-panel
                            // strip.
                            Header.Impl.XVector vx = header._impl.GetVisibleXVector(column);
							Rectangle columnBounds = new Rectangle(vx.X + (rightToLeft ? 0 : indent), headerHeight - header.ColumnPanelHeight, vx.Width, header.ColumnPanelHeight);
                            // An ungrouped column that sits under a merged column loses the top
                            // part the merged column occupies, and Math.Min keeps the height from
                            // going negative. Panel height 48 and merged height 24 give Y plus 24
                            // and height 24; a merged height of 60 gives height 0.
                            if (!column.Grouped && column.MergedColumn != null)
                            {
                                columnBounds.Y += column.MergedColumn.Height;
                                columnBounds.Height -= Math.Min(columnBounds.Height, column.MergedColumn.Height);
                            }

                            return columnBounds;
                        }
                    }
                }

                return Rectangle.Empty;
            }

            /// <summary>
            /// Returns <see cref="Column"/> virtual bounds if specified point is belong to the header otherwise an empty rectangle.
            /// Position in the point is given in client coordinates.
            /// </summary>
            public Rectangle ColumnVirtualBoundsTest(Point pt)
            {
                var rightToLeft = _grid._impl.IsRightToLeft;
                Header header = HeaderTest(pt);
                if (header != null)
                {
                    // Same header-band setup as ColumnVisibleBoundsTest.
                    int indent = PaintHelper.HierarchicalIndent(_grid, 0);
                    int headerHeight = header.Height;
                    Row groupRow = null;
                    if (header.Level > 0)
                    {
                        IContextLayout layout = _grid._impl.GridLayout.ScrollableLayout;
                        if (layout != null)
                        {
                            Rectangle bounds = layout.Bounds;
                            if (bounds.Contains(pt))
                            {
                                Node node = _grid.Rows.PrivateContext.Layout.HitTest(pt.Y);
                                if (node != null)
                                {
                                    Row row = node.Row;
                                    indent = PaintHelper.HierarchicalIndent(_grid, node.RealLevel);
                                    int groupedLevel = 0;
                                    for (Row parent = row; parent != null; parent = parent.Parent)
                                        groupedLevel += parent.IsGroup ? 1 : 0;

                                    indent -= groupedLevel * _grid.Hierarchy.ButtonWidth;
                                    Rectangle bounds1 = row.Bounds;
                                    headerHeight = bounds1.Top;
                                    groupRow = row.Parent;
                                }
                            }
                        }
                    }

                    foreach (Column column in header.GroupedColumns)
                    {
                        Rectangle groupedBounds = Helper.GetGroupedColumnBounds(_grid, column, groupRow, _grid.ClientRectangle);
                        if (groupedBounds.Contains(pt))
                        {
							// The grouped rectangle's width is replaced by the column's full
							// Width.
							groupedBounds.Width = column.Width;
                            return groupedBounds;
                        }
                    }

                    {
                        // The column is taken from the header's HitTest at the indent-shifted X.
                        Column column = header._impl.HitTest(pt.X - (rightToLeft ? 0 : indent));
                        if (column != null && pt.Y >= headerHeight - header.ColumnPanelHeight)
                        {
                            // The virtual X vector gives the column's full position and width
                            // rather than the visible slot, so the result can reach beyond what is
                            // drawn.
                            Header.Impl.XVector vx = header._impl.GetVirtualXVector(column);
                            Rectangle columnBounds = new Rectangle(vx.X + (rightToLeft ? 0 : indent), headerHeight - header.ColumnPanelHeight, vx.Width, header.ColumnPanelHeight);
                            if (!column.Grouped && column.MergedColumn != null)
                            {
                                columnBounds.Y += column.MergedColumn.Height;
                                columnBounds.Height -= Math.Min(columnBounds.Height, column.MergedColumn.Height);
                            }

                            return columnBounds;
                        }
                    }
                }

                return Rectangle.Empty;
            }

            /// <summary>
            /// Used by CellTest; returns the column under the point and, through relativePos, the
            /// point's offset inside that column.
            /// </summary>
            internal Column ColumnTest(Header header, Point pt, out int relativePos)
            {
                // relativePos stays 0 whenever null is returned.
                relativePos = 0;
                if (header != null)
                {
                    int indent = PaintHelper.HierarchicalIndent(_grid, 0);
                    int headerHeight = header.Height;
                    if (header.Level > 0)
                    {
                        IContextLayout layout = _grid._impl.GridLayout.ScrollableLayout;
                        if (layout != null)
                        {
                            Rectangle bounds = layout.Bounds;
                            if (bounds.Contains(pt))
                            {
                                Node node = _grid.Rows.PrivateContext.Layout.HitTest(pt.Y);
                                if (node != null)
                                {
                                    Row row = node.Row;
                                    int realLevel = node.RealLevel;
                                    // For a non-group row, each group ancestor lowers the level
                                    // used for the indent by one; for example, RealLevel 3 under
                                    // two group rows uses the indent of level 1.
                                    if (!row.IsGroup)
                                    {
                                        for (Row parent = row.Parent; parent != null; parent = parent.Parent)
                                            if (parent.IsGroup)
                                                realLevel--;
                                    }

                                    indent = PaintHelper.HierarchicalIndent(_grid, realLevel);
                                    Rectangle bounds1 = row.Bounds;
                                    headerHeight = bounds1.Top;
                                }
                            }
                        }
                    }

					// Direction controls both the X range and whether the indent is subtracted.
					var rightToLeft = _grid._impl.IsRightToLeft;
                    if ((!rightToLeft && pt.X >= indent && pt.X < _grid.ClientRectangle.Width) || (rightToLeft && pt.X >= 0 && pt.X < (_grid.ClientRectangle.Width - indent)))
                    {
                        Column column = header._impl.HitTest(pt.X - (rightToLeft ? 0 : indent));
                        if (column != null && pt.Y >= headerHeight - header.ColumnPanelHeight)
                        {
							Header.Impl.XVector vx = header._impl.GetVisibleXVector(column);
                            // Offset from the column's visible left edge; indent 20, vx.X 100 and
                            // pt.X 135 give 15 in left-to-right mode.
                            relativePos = pt.X - (rightToLeft ? 0 : indent) - vx.X;
                            return column;
                        }
                    }
                }

                return null;
            }
        }

        internal partial class GridMouseManager
        {
            private const int dragDistance = 5;
            private const int initialTimerInterval = 700;
            private const int removeDistance = 50;
            private const int resizeInterval = 15;
            private const int resizeStep = 5;
            private const int timerInterval = 500;

            /// <summary>
            /// The owning grid, used for coordinate conversion and for hit tests at the drag start
            /// point.
            /// </summary>
            private readonly Grid grid;
            /// <summary>
            /// When set together with _dragPreventSelectionChanging, Cancel applies the deferred
            /// selection at the cell under this point.
            /// </summary>
            private Point? _dragRowStartPoint;
            private bool _dragPreventSelectionChanging;
            private bool _dragStartSelected;
            private Timer _dragRowTimer;
            private Point? _lastLassoPoint;
            private State _state;
            private TransparentImageHolder arrowDown1;
            private TransparentImageHolder arrowLeft1;
            private TransparentImageHolder arrowRight1;
            private TransparentImageHolder arrowUp1;
            private Cell currentCell;
            private Timer dragColumnTimer;
            private Bitmap draggingBitmap;
            private Column draggingColumn;
            private TransparentImageHolder draggingImage1;
            private Rectangle draggingHeaderRectangle = Rectangle.Empty;
            private Point draggingImageLocaion = Point.Empty;
            private Cell hotCell;
            private TransparentImageHolder iconDelete1;
            private Timer resizeColumnTimer;
            private Column resizingColumn;
            private int _resizingColumnInitialWidth;
            /// <summary>
            /// Cleared by CancelColumnResizing along with the resizing column and its initial
            /// width.
            /// </summary>
            private Dictionary<Column, int> _initialWidths = new Dictionary<Column, int>();
            private Row resizingRow;
            private int resizingRowInitialHeight;
            private int _lassoXScroll;
            private int _lassoYScroll;
            private Timer _scrollTimer;
            private Point startPoint = Point.Empty;
            private Rectangle _lastHotColumnBounds = Rectangle.Empty;
            private Rectangle _lastHotRow = Rectangle.Empty;
            private Column _lastHotColumn = null;

            public GridMouseManager(Grid grid)
            {
                this.grid = grid;
            }

            /// <summary>
            /// Any state other than None counts as captured, including CellEdit while DoEditCell
            /// runs.
            /// </summary>
            public bool IsCaptured
            {
                get
                {
                    // The enum values are compared by value through object.Equals.
                    return !object.Equals(_state, GridMouseManager.State.None);
                }
            }

            internal bool IsColumnDragging
            {
                get
                {
                    return object.Equals(_state, GridMouseManager.State.ColumnDrag);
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
            /// Calls made while already captured are ignored, so the first operation's state and
            /// start point stay until Cancel. The start point comes from the current cursor
            /// position converted to client coordinates, not from an event argument.
            /// </summary>
            private void Begin(State newState)
            {
                if (!IsCaptured)
                {
                    _state = newState;
                    Point location = Cursor.Position;
                    startPoint = grid.PointToClient(location);
                }
            }

            public void Cancel()
            {
                // A row drag that held back a selection change gets that change applied here, at
                // the cell under the drag start point. During the call, the flag holds the current
                // IsCaptured value, and it is cleared afterwards.
                if (_dragPreventSelectionChanging && _dragRowStartPoint.HasValue)
                {
                    _dragPreventSelectionChanging = IsCaptured;
                    UpdateFocusAndSelection(grid.HitTests.CellTest(_dragRowStartPoint.Value), true);
                }

                // The remaining row-resize and drag fields are reset before the column-drag,
                // column-resize and lasso helpers run.
                startPoint = Point.Empty;
                Cursor.Current = Cursors.Default;
                resizingRow = null;
                resizingRowInitialHeight = 0;
                _dragPreventSelectionChanging = false;
                _dragStartSelected = false;
                CancelColumnDragging();
                CancelColumnResizing();
                CancelLassoSelection();
                // Setting None last makes IsCaptured false, so the next Begin takes effect.
                _state = GridMouseManager.State.None;
            }

            /// <summary>
            /// Resets the column-resize fields and disposes the resize timer; nulling the timer
            /// lets a repeated call skip the dispose.
            /// </summary>
            private void CancelColumnResizing()
            {
                resizingColumn = null;
                _resizingColumnInitialWidth = 0;
                _initialWidths.Clear();
                if (resizeColumnTimer != null)
                {
                    resizeColumnTimer.Dispose();
                    resizeColumnTimer = null;
                }
            }

            /// <summary>
            /// Disposes each image holder, the dragging bitmap and the drag timer, then nulls them.
            /// A second call finds null fields and only resets values.
            /// </summary>
            private void CancelColumnDragging()
            {
                if (draggingImage1 != null)
                {
                    draggingImage1.Dispose();
                    draggingImage1 = null;
                }
                arrowDown1?.Dispose();
                arrowDown1 = null;
                arrowUp1?.Dispose();
                arrowUp1 = null;
                arrowLeft1?.Dispose();
                arrowLeft1 = null;
                arrowRight1?.Dispose();
                arrowRight1 = null;
                iconDelete1?.Dispose();
                iconDelete1 = null;
                draggingImage1 = null;
                draggingColumn = null;
                draggingHeaderRectangle = Rectangle.Empty;
                if (draggingBitmap != null)
                {
                    draggingBitmap.Dispose();
                    draggingBitmap = null;
                }

                draggingImageLocaion = Point.Empty;
                if (dragColumnTimer != null)
                {
                    dragColumnTimer.Dispose();
                    dragColumnTimer = null;
                }
            }

            /// <summary>
            /// Computed from the live cursor position in client coordinates, so the value follows
            /// the mouse even between mouse events.
            /// </summary>
            public Rectangle LassoBounds
            {
                get
                {
                    return GetLassoBounds(grid.PointToClient(Cursor.Position));
                }
            }

            /// <summary>
            /// The CellEdit state makes IsCaptured true while Edit runs, and Cancel then returns
            /// the manager to None. A null cell only sets and clears the state.
            /// </summary>
            public void DoEditCell(Cell cell, Point location)
            {
                _state = GridMouseManager.State.CellEdit;
                if (cell != null)
                    cell.Edit(StartEditReason.LButtonClick, location);
                Cancel();
            }
        }
        #endregion
    }
}
