/*
 * Prints and paints the grid's body for the nested Impl class. For printing, PrintRow raises the
 * row paint event with PrintCells as the callback that draws cells, then paints the row's
 * hierarchy button strip. For screen painting, PaintBounds paints the top header, then walks the
 * visible rows from top to bottom. It paints child headers, group rows and data rows as it goes,
 * then hierarchy lines, vertical lines below the last row and the lasso. Each header goes through
 * PaintHeaderWithRowSelector, which returns the clip area left below it. PaintHeader hands
 * PaintGroupPanel and PaintColumnPanel to the header event args as callbacks.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using System.Drawing.Printing;
using Cysavan.Net.Theming;
using Cysavan.Net.Internal;
using Cysavan.Net.Data;
using Cysavan.Net.Internal.Licensing;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Represents a control that powers the next level of data grid experience to your application.
    /// </summary>
    public partial class Grid
    {
        internal sealed partial class Impl : IDisposable
        {
            /// <summary>
            /// Prints one row onto a page. It raises the grid's row paint event with PrintCells as
            /// the callback for the cells. It then raises the hierarchy paint event for the
            /// expansion-button strip at the row's indent. The strip takes its vertical extent from
            /// rowBounds.
            /// </summary>
            internal void PrintRow(Row row, Rectangle rowBounds, Rectangle clipBounds, Rectangle pageBounds, Graphics graphics,
                                   IList<Column> columnsToPrint, bool printRowSelector)
            {
                bool rtl = _grid._impl.IsRightToLeft;

                // Each "&= paintPart ^ X" clears flag X and keeps every other flag. If X is set,
                // the XOR removes it. If X is already clear, the AND with the old value keeps it
                // clear.
                PaintPart paintPart = PaintPart.All;
                paintPart &= paintPart ^ PaintPart.Focus;
                paintPart &= paintPart ^ PaintPart.RowSelectorImages;
                if (!_grid.PrintSettings.PrintSelection)
                    paintPart &= paintPart ^ PaintPart.Selection;
                if (_grid.Appearance.HorizontalLines)
                    paintPart |= PaintPart.HorizontalLines;
                if (!printRowSelector)
                    paintPart &= paintPart ^ PaintPart.RowSelector;

                Appearance appearance = Helper.GetRowSelectorAppearance(_grid, row.RowSelectorBounds);
                // The lambda is how the row event reaches PrintCells, passing along the column
                // list and row-selector choice from this call.
                PaintRowEventArgs args = new PaintRowEventArgs(
                    _grid, row,
                    _grid._impl.Render.DefaultFont,
                    new ProxyAppearance(row.Appearance, null),
                    new ProxyAppearance(appearance, null),
                    rowBounds, Rectangle.Empty, clipBounds, pageBounds,
                    graphics, _grid._impl.Render, paintPart,
                    e2 =>
                    {
                        PrintCells(e2, columnsToPrint, printRowSelector);
                    });
                _grid.OnPaintRow(args);

                Rectangle hierBounds = Rectangle.Empty;

                Grid.GridHierarchy hierarchy = _grid.Hierarchy;

                // The button sits at the indent of the level above the row. When the row selector
                // is not printed, its width is subtracted from that indent.
                hierBounds.X = HierarchicalIndent(row.node.RealLevel - 1, printRowSelector);
                hierBounds.Width = hierarchy.ButtonWidth;

                // Mirrors the strip in right-to-left layout. For example, page right 800, X 40 and
                // width 16 give 800 - 40 - 16 = 744.
                if (rtl)
                    hierBounds.X = pageBounds.Right - hierBounds.X - hierBounds.Width;

                // The vertical extent comes from rowBounds and not from row.Bounds. The button
                // therefore follows the row's printed position.
                hierBounds.Y = rowBounds.Y;
                hierBounds.Height = rowBounds.Height;

                // A zero ButtonWidth or an empty row height means no hierarchy event is raised at
                // all.
                if (hierBounds.Width > 0 && hierBounds.Height > 0)
                {
                    // The background is always painted. The button is added for ShowAlways, or for
                    // HideWhenNoChildren only when the row has children left after filtering.
                    // HideAlways and any other value leave just the background.
                    PaintPart expansionButtonPaintPart = PaintPart.Background;

                    if (!ExpansionButtonBehaviour.HideAlways.Equals(hierarchy.ButtonBehaviour))
                    {
                        if (ExpansionButtonBehaviour.ShowAlways.Equals(hierarchy.ButtonBehaviour))
                            expansionButtonPaintPart |= PaintPart.ExpansionButton;
                        else if (ExpansionButtonBehaviour.HideWhenNoChildren.Equals(hierarchy.ButtonBehaviour) &&
                            row.HasNonFilteredChildren)
                            expansionButtonPaintPart |= PaintPart.ExpansionButton;
                    }

                    PaintHierarchyEventArgs hierargs = new PaintHierarchyEventArgs(
                       _grid, row, hierBounds, hierBounds, hierBounds,
                       expansionButtonPaintPart, graphics, _grid._impl.Render);
                    _grid.OnPaintHierarchy(hierargs);
                }
            }

            /// <summary>
            /// Prints the row's cells one column at a time, placing each at the X and width stored
            /// for its column in _printingBounds. It then paints a column-less filler cell over the
            /// row width left after the last printed cell.
            /// </summary>
            internal void PrintCells(PaintRowEventArgs args, IList<Column> columnsToPrint, bool printRowSelector)
            {
                bool rtl = IsRightToLeft;
                Header parentHeader = args.Row.Header;
                Column firstColumn = columnsToPrint.Count > 0 ? columnsToPrint[0] : null;

                // Starts as a zero-width rectangle on the row's leading edge. If no column has
                // stored print bounds, the filler cell after the loop covers the whole row.
                Rectangle bounds = new Rectangle(!rtl ? args.Bounds.Left : args.Bounds.Right, args.Bounds.Top,
                                                 0, args.Bounds.Height);
                // firstColumn is the loop's current column, advanced to columnsToPrint[i + 1], or
                // null past the end, together with i.
                for (int i = 0; firstColumn != null && i < columnsToPrint.Count; firstColumn = i + 1 < columnsToPrint.Count ? columnsToPrint[i + 1] : null, i++)
                {
                    Cell cell = new Cell(args.Row, firstColumn);
                    Header.Impl.XVector xvector;
                    // Columns with no entry in _printingBounds are skipped entirely and do not
                    // move the bounds used by the filler.
                    _printingBounds.TryGetValue(firstColumn, out xvector);
                    if (xvector != null)
                    {
                        bounds = new Rectangle(xvector.X, args.Bounds.Top, xvector.Width, args.Bounds.Height);
                        if (i == 0)
                        {
                            // Only the first printed column is indented for nesting depth relative
                            // to the header's level. For example, RealLevel 3, header Level 1 and
                            // ButtonWidth 16 give 32. That is clamped to the cell width, so the
                            // width never goes negative from this step.
                            int leftIndent = (cell.Row.node.RealLevel - cell.Row.Header.Level) * _grid.Hierarchy.ButtonWidth;
                            leftIndent = Math.Min(leftIndent, bounds.Width);
                            if (!rtl)
                                bounds.X += leftIndent;
                            bounds.Width -= leftIndent;
                        }

                        cell.SetPrintBounds(bounds);
                        PaintPart paintPart = PaintPart.All;
                        paintPart &= paintPart ^ PaintPart.Focus;
                        paintPart &= paintPart ^ PaintPart.RowSelectorImages;
                        if (!_grid.PrintSettings.PrintSelection)
                            paintPart &= paintPart ^ PaintPart.Selection;

                        // The drop button is shown for the cell being edited, or for every cell
                        // when AlwaysShowDropButtons is set.
                        bool showDropButton = (_grid._impl._editingCell != null && _grid._impl._editingCell.Equals(cell) ||
                            _grid.EditInPlace.AlwaysShowDropButtons);

                        // With no cell in edit mode, an editable cell also gets the drop button
                        // when the mouse cursor's current client position lies inside its
                        // VirtualBounds.
                        if (!showDropButton && cell.Editable && _grid._impl._editingCell == null)
                            showDropButton = cell.VirtualBounds.Contains(_grid.PointToClient(Cursor.Position));

                        if (showDropButton)
                            paintPart |= PaintPart.Editor;

                        if (_grid._impl.gridAppearance.VerticalLines)
                            paintPart |= PaintPart.VerticalLines;
                        if (_grid._impl.gridAppearance.HorizontalLines)
                            paintPart |= PaintPart.HorizontalLines;

                        // The cell's own appearance is used only when one is set under the key
                        // built from the row node and column key. Otherwise the row's appearance
                        // from the args is used.
                        bool hasCellAppearance = _grid._impl.CellAppearance.IsSet(KeyBuilder.GetCellKey(cell._row.node, firstColumn.impl._key));
                        ProxyAppearance appearance = new ProxyAppearance(hasCellAppearance ? cell.Appearance : args.Appearance, null);

                        // In right-to-left layout, cells whose print X is negative are not
                        // painted. The highlight update below still runs for them.
                        if (!rtl || rtl && bounds.X >= 0)
                        {
                            PaintCellEventArgs e = new PaintCellEventArgs(_grid, cell, cell.Text, firstColumn.Appearance.CellFont ?? args.Font,
                                new ProxyTextSettings(firstColumn.Appearance.CellTextSettings, null),
                                PaintHelper.AutoAlignment(firstColumn.Appearance.CellTextAlignment, cell.DataField),
                                cell.Image, new ProxyImageSettings(firstColumn.Appearance.CellImageSettings, null), appearance, paintPart, bounds,
                                args.Render, args.Graphics, false, cell.HighlightColor, cell.HighlightForeColor);
                            _grid.OnPaintCell(e);
                        }

                        _grid._impl.UpdateHighlightVisibleContainer(cell);
                    }
                }

                // The filler cell has no column and spans the gap between the last cell edge and
                // the row's trailing edge. Its width can be zero or negative, in which case
                // nothing is painted.
                Cell cell2 = new Cell(args.Row, null);
                Rectangle newBounds;
                if (!rtl)
                    newBounds = new Rectangle(bounds.Right, bounds.Top, args.Bounds.Right - bounds.Right, bounds.Height);
                else
                    newBounds = new Rectangle(args.Bounds.Left, bounds.Top, bounds.Left - args.Bounds.Left, bounds.Height);

                cell2.SetPrintBounds(newBounds);

                if (newBounds.Width > 0 && newBounds.Height > 0)
                {
                    Appearance appearance = args.Appearance;

                    PaintPart paintPart = PaintPart.All;
                    paintPart &= paintPart ^ PaintPart.Focus;
                    paintPart &= paintPart ^ PaintPart.RowSelectorImages;

                    if (!_grid.PrintSettings.PrintSelection)
                        paintPart &= paintPart ^ PaintPart.Selection;

                    // Horizontal lines continue through the filler only when full-size horizontal
                    // lines are enabled as well as horizontal lines.
                    if (_grid._impl.gridAppearance.HorizontalLines && gridAppearance.HorizontalFullSizeLines)
                        paintPart |= PaintPart.HorizontalLines;

                    PaintCellEventArgs e2 = new PaintCellEventArgs(
                        _grid, cell2, cell2.Text, null, null, ContentAlignment.MiddleCenter,
                        cell2.Image, null, new ProxyAppearance(appearance, null), paintPart,
                        newBounds, args.Render, args.Graphics, false, cell2.HighlightColor, cell2.HighlightForeColor);
                    _grid.OnPaintCell(e2);
                }
            }

            /// <summary>
            /// Returns the shared hierarchical indent for a level. When the row selector is
            /// excluded and visible, its width is subtracted, so that indent is measured from the
            /// selector's right edge.
            /// </summary>
            internal int HierarchicalIndent(int level, bool withRowSelector)
            {
                int value = PaintHelper.HierarchicalIndent(_grid, level);

                if (!withRowSelector)
                    value -= _grid.RowSelector.Visible ? _grid.RowSelector.Width : 0;

                return value;
            }

            /// <summary>
            /// Paints everything inside clipBounds. The top header comes first, and its returned
            /// clip excludes the header. The scrollable rows are then painted from top to bottom,
            /// followed by hierarchy lines and full-size vertical lines below the last row. The
            /// lasso is painted last.
            /// </summary>
            internal void PaintBounds(Rectangle clipBounds, Graphics graphics)
            {
                Rectangle srcClipBounds = clipBounds;
                // clipBounds now starts at the top header's bottom edge and keeps its original
                // bottom. Rows are only painted below the header.
                clipBounds = PaintTopHeader(clipBounds, graphics);

                Rectangle _bounds = Rectangle.Intersect(GridLayout.ScrollableLayout.Bounds, clipBounds);

                if (_bounds.Height > 0 && _bounds.Width > 0)
                {
                    Node node;
                    // Each pass hit-tests the current top of the remaining area, paints that row
                    // and moves the top to the row's bottom. The loop stops when the hit test
                    // finds no row or the area is used up.
                    while ((node = GridLayout.ScrollableLayout.HitTest(_bounds.Y)) != null)
                    {
                        Row row = node.Row;

                        Rectangle rowBounds = row.Bounds;

                        // A gap between the area's top and a nested row's top is where that row's
                        // child header sits, so the header is painted into it.
                        if (_bounds.Y < rowBounds.Y && row.Parent != null)
                            PaintChildHeader(graphics, rowBounds, clipBounds, row);

                        // The row clip spans the full scrollable width from X 0, so the row
                        // selector area is included. It is then limited to both the paint clip and
                        // the remaining scrollable area.
                        Rectangle rowClipBounds = rowBounds;
                        rowClipBounds.Width = _grid._impl.ScrollableContext.Bounds.Width;
                        rowClipBounds.X = 0;

                        rowClipBounds.Intersect(clipBounds);
                        rowClipBounds.Intersect(_bounds);

                        if (rowClipBounds.Width > 0 && rowClipBounds.Height > 0)
                            if (node.IsGroup)
                                PaintGroupRow(row, rowBounds, rowClipBounds, graphics);
                            else
                                PaintRow(row, rowBounds, rowClipBounds, graphics);

                        // For example, area top 100 and height 200 with a row ending at 130 leave
                        // height 170 starting at 130.
                        _bounds.Height -= rowBounds.Bottom - _bounds.Top;
                        _bounds.Y = rowBounds.Bottom;

                        if (_bounds.Height <= 0)
                            break;
                    }

                    // Hierarchy lines are painted for every ancestor of the first visible row.
                    // Parents scrolled above the view still draw the lines that run down into it.
                    Row parent = _grid.Rows[ScrollManager.VerticalPosition];
                    parent = parent != null ? parent.Parent : null;

                    for (; parent != null; parent = parent.Parent)
                        PaintHierarchicalLines(parent, clipBounds, graphics);

                    // The loop then covers each row from the scroll position through the bottom
                    // visible index.
                    for (int i = ScrollManager.VerticalPosition; i < _grid.Rows.Count && i <= GridLayout.ScrollableLayout.BottomVisibleIndex; i++)
                        PaintHierarchicalLines(_grid.Rows[i], clipBounds, graphics);

                    Row bottomRow = _grid.Rows[GridLayout.ScrollableLayout.BottomVisibleIndex];
                    Rectangle bottomRowRect = GridLayout.ScrollableLayout.Bounds;

                    if (bottomRow != null)
                    {
                        // The height is computed from the layout's bottom before Y is moved. The
                        // rectangle therefore runs from the last visible row's bottom to the
                        // layout's bottom, with a minimum height of 0.
                        bottomRowRect.Height = Math.Max(0, bottomRowRect.Bottom - bottomRow.Bounds.Bottom);
                        bottomRowRect.Y = bottomRow.Bounds.Bottom;
                    }

                    Rectangle hierBounds = Rectangle.Intersect(bottomRowRect, clipBounds);
                    if (hierBounds.Width > 0 && hierBounds.Height > 0 && gridAppearance.VerticalLines && gridAppearance.VerticalFullSizeLines)
                    {
                        Header header = _headerCollection.Count > 0 ? _headerCollection[0] : null;
                        if (header != null)
                        {
                            int hierIndent = PaintHelper.HierarchicalIndent(_grid, 0);
                            Column last = header._impl.HitTest(hierBounds.X);
                            if (last != null)
                            {
                                while (last != null)
                                {
                                    Header.Impl.XVector xvector = header._impl.GetVirtualXVector(last);

                                    // Each line is drawn on the last pixel column of a column. For
                                    // example, indent 20, column X 0 and width 100 give X 119.
                                    int point = hierIndent + xvector.X + xvector.Width - 1;
                                    using (var pen = new Pen(_grid.Appearance.VerticalLinesColor, 1))
                                        graphics.DrawLine(pen, new Point(point, hierBounds.Top), new Point(point, hierBounds.Bottom - 1));

                                    // Moves to the next visible column. The loop ends when that
                                    // lookup gives null, or once a line has been drawn beyond the
                                    // right edge of the area.
                                    last = header.VisibleColumns[last.VisibleIndex + 1];

                                    if (point > hierBounds.Right)
                                        break;
                                }
                            }
                        }
                    }
                }

                // The lasso uses the clip from before the header was removed, so it can also be
                // drawn over the header area.
                PaintLassoSelection(srcClipBounds, graphics);
            }

            /// <summary>
            /// Paints the first header across the client width, minus the level -1 hierarchical
            /// indent, at the top of the control. It returns the clip area below it, or clipBounds
            /// unchanged when there is no header.
            /// </summary>
            internal Rectangle PaintTopHeader(Rectangle clipBounds, Graphics graphics)
            {
                Header topHeader = _grid.Headers[0];
                int headerHeight = topHeader != null ? Helper.GetHeaderHeight(topHeader) : 0;
                Rectangle bounds = _grid.ClientRectangle;
                bounds.Height = headerHeight;
                int indent = PaintHelper.HierarchicalIndent(_grid, -1);
                bounds.X += indent;
                bounds.Width -= indent;

                // In right-to-left layout, X is moved back so the indent only narrows the width
                // and is taken from the right side.
                if (IsRightToLeft)
                    bounds.X -= indent;

                if (topHeader == null)
                    return clipBounds;

                return PaintHeaderWithRowSelector(topHeader, null, bounds, clipBounds, graphics);
            }

            /// <summary>
            /// Paints a nested row's header directly above the row. This happens only when the row
            /// has a parent and a header, and the parent's node allows a sub-header.
            /// </summary>
            internal void PaintChildHeader(Graphics graphics, Rectangle rowBounds, Rectangle clipBounds, Row row)
            {
                Row parentRow = row.Parent;

                if (parentRow != null)
                {
                    Header layout = row.Header;
                    if (layout != null)
                    {
                        if (parentRow.node.CanShowSubHeader)
                        {
                            foreach (Column col in layout.VisibleColumns)
                            {
                                // Pending column auto-sizes are applied here, with captions
                                // included only for CellsAndCaptions. Each is then reset to None
                                // so it runs once and not on every paint.
                                if (Column.Impl.AdjustType.None != col.impl._adjustType)
                                {
                                    col.Adjust(col.impl._adjustType == Column.Impl.AdjustType.CellsAndCaptions, true);
                                    col.impl._adjustType = Column.Impl.AdjustType.None;
                                }
                            }

                            int headerHeight = Helper.GetHeaderHeight(layout);
                            Rectangle bounds = _grid.ClientRectangle;
                            // The header's bottom edge is the row's top, so the header occupies
                            // the gap found by PaintBounds.
                            bounds.Y = rowBounds.Y - headerHeight;
                            bounds.Height = headerHeight;

                            int hierIndent = PaintHelper.HierarchicalIndent(_grid, row.node.RealLevel - 1);
                            if (!IsRightToLeft)
                                bounds.X += hierIndent;
                            bounds.Width -= hierIndent;

                            PaintHeaderWithRowSelector(layout, parentRow, bounds, clipBounds, graphics);
                        }
                    }
                }
            }

            /// <summary>
            /// Builds the header paint args and raises the header paint delegate directly. If no
            /// handler marks the args handled, PaintAll is called. PaintGroupPanel and
            /// PaintColumnPanel are passed in as the args' callbacks.
            /// </summary>
            internal void PaintHeader(Rectangle bounds, Rectangle clipBounds, Header header, Row parentRow, Graphics graphics)
            {
                PaintPart paintPart = PaintPart.All;

                // The filter part is dropped when the header has no filter or its filter is being
                // edited.
                if (header._impl.Filter == null || header._impl.FilterEditing)
                    paintPart &= paintPart ^ PaintPart.Filter;

                PaintHeaderEventArgs args = new PaintHeaderEventArgs(_grid, header, parentRow,
                    bounds, clipBounds, _grid.ClientRectangle, graphics, _grid._impl.Render,
                    paintPart, PaintGroupPanel, PaintColumnPanel);

                // A null _paintHeader just means no handler runs. Painting then always falls
                // through to PaintAll, because Handled stays false.
                if (_grid._paintHeader != null)
                    _grid._paintHeader(_grid, args);

                if (!args.Handled)
                    args.PaintAll();
            }

            /// <summary>
            /// Paints the grouping strip, which is GroupPanelHeight tall at the top of the header
            /// bounds. Nothing is painted when grouping is off, the height is not positive or the
            /// strip lies outside the clip.
            /// </summary>
            internal void PaintGroupPanel(PaintHeaderEventArgs e)
            {
                if (e.Header.GroupingEnabled && e.Header.GroupPanelHeight > 0)
                {
                    Rectangle b = e.Bounds;
                    b.Height = e.Header.GroupPanelHeight;
                    Rectangle bounds = Rectangle.Intersect(b, e.ClipBounds);

                    if (bounds.Width > 0 && bounds.Height > 0)
                    {
                        PaintPart paintPart = PaintPart.All;

                        // With grouped columns, their captions are painted and the prompt text is
                        // dropped. With none, the prompt text is painted and the captions are
                        // dropped.
                        if (e.Header.GroupedColumns.Count > 0)
                            paintPart &= paintPart ^ PaintPart.Text;
                        else
                            paintPart &= paintPart ^ PaintPart.ColumnCaptions;

                        Appearance appearance = e.Header._impl.GetFinalGroupPanelAppearance();

                        PaintGroupPanelEventArgs args = new PaintGroupPanelEventArgs(_grid, e.Header, e.ParentRow,
                            new ProxyAppearance(appearance, null),
                            new TextSettings(Preferences.Grid.GroupPanelTextSettings), e.Header.Appearance.GroupPanelTextAlignment,
                            Preferences.Grid.GroupPanelText, e.Header.Appearance.GroupPanelFont,
                            Preferences.Grid.ColumnOnGroupPanelDefaultHeight, b, bounds, _grid.ClientRectangle,
                            e.Graphics, paintPart, _grid._impl.Render);
                        _grid.OnPaintGroupPanel(args);
                    }
                }
            }

            /// <summary>
            /// Paints the column caption panel of a header and computes three areas for the event.
            /// These are the hierarchy-button strip ("remove"), the caption area and the empty
            /// space after the last visible column.
            /// </summary>
            internal void PaintColumnPanel(PaintHeaderEventArgs e)
            {
                Rectangle b = e.Bounds;
                Rectangle clipBounds = e.ClipBounds;

                // When a group panel exists, the column panel starts below it and the clip is
                // limited to what remains.
                if (e.Header.GroupingEnabled && e.Header.GroupPanelHeight > 0)
                {
                    Rectangle groupPanelRect = e.Bounds;
                    groupPanelRect.Height = e.Header.GroupPanelHeight;
                    b.Height -= groupPanelRect.Height;
                    b.Y = groupPanelRect.Bottom;
                    clipBounds = Rectangle.Intersect(clipBounds, b);
                }

                if (clipBounds.Width > 0 && clipBounds.Height > 0)
                {
                    int buttonWidth = _grid.Hierarchy.ButtonWidth;
                    // For nested headers, the reserved button width shrinks by one ButtonWidth per
                    // group row among the parent row and its ancestors. For example, ButtonWidth
                    // 16 with one group ancestor leaves 0.
                    if (e.Header != null && e.Header.Level >= 1)
                    {
                        int off = 0;
                        for (Row row = e.ParentRow; row != null; row = row.Parent)
                            off += row.IsGroup ? 1 : 0;
                        buttonWidth -= off * _grid.Hierarchy.ButtonWidth;
                    }

                    Rectangle colHeaders = b;
                    colHeaders.X += buttonWidth;
                    colHeaders.Width -= buttonWidth;

                    if (IsRightToLeft)
                        colHeaders.X -= buttonWidth;

                    // The button strip is on the left in left-to-right layout and on the right in
                    // right-to-left layout, buttonWidth wide.
                    Rectangle remove = b;
                    remove.Width = buttonWidth;

                    if (IsRightToLeft)
                        remove.X = b.Right - remove.Width;

                    if (_grid.RowSelector.Visible)
                    {
                        // Trims the strip where it overlaps the row selector. For example,
                        // selector width 20 with the strip at X 10 and width 16 gives value 10,
                        // width 6 and X 20.
                        if (!IsRightToLeft && remove.X < _grid.RowSelector.Width)
                        {
                            int value = _grid.RowSelector.Width - remove.X;
                            remove.Width -= value;
                            remove.X += value;
                        }
                        else if (IsRightToLeft)
                        {
                            // In right-to-left layout, the selector is on the right. The strip
                            // loses only the part of its width closer than the selector width to
                            // the client's right edge.
                            Rectangle clientRect = _grid.ClientRectangle;
                            if (clientRect.Right - remove.Right < _grid.RowSelector.Width)
                            {
                                int value = _grid.RowSelector.Width - (_grid.ClientRectangle.Right - remove.Right);
                                remove.Width -= value;
                            }
                        }
                    }

                    // A null last column, or no stored vector for it, leaves spaceBounds equal to
                    // the whole caption area.
                    Column lastCol = e.Header.VisibleColumns[e.Header.VisibleColumns.Count - 1];
                    Header.Impl.XVector lastVector = lastCol != null ? e.Header._impl.GetVisibleXVector(lastCol) : null;

                    Rectangle spaceBounds = colHeaders;
                    if (lastVector != null)
                    {
                        if (!IsRightToLeft)
                        {
                            // X is offset from the caption area's start. For example, caption area
                            // X 16 and width 400 (right 416) with the last column ending at 300
                            // give X 316 and width 100. The width never goes below 0.
                            spaceBounds.X += Math.Min(colHeaders.Right, lastVector.X + lastVector.Width);
                            spaceBounds.Width = Math.Max(0, colHeaders.Right - spaceBounds.X);
                        }
                        else
                        {
                            spaceBounds.Width = Math.Max(0, lastVector.X - spaceBounds.X);
                        }
                    }

                    Appearance appearance = e.Header.Appearance.ColumnPanel;
                    // With a theme, the theme's normal column appearance replaces a column-panel
                    // appearance that is not serialized.
                    if (_theme != null && !e.Header.Appearance.ShouldSerializeColumnPanel())
                        appearance = _theme.Renderers.GridRenderer.Appearance.ColumnNormal;

                    PaintColumnPanelEventArgs args = new PaintColumnPanelEventArgs(_grid, e.Header, e.ParentRow, new ProxyAppearance(appearance, null),
                        remove, colHeaders, spaceBounds, clipBounds, e.Graphics, _grid._impl.Render, PaintPart.All, PaintColumnCaptions);
                    _grid.OnPaintColumnPanel(args);
                }
            }

            /// <summary>
            /// Paints a header together with its top and bottom spacing across the row-selector
            /// column. It returns the clip area that remains below the header. The returned
            /// rectangle keeps the clip's bottom edge and starts at the header's bottom, spacing
            /// included.
            /// </summary>
            internal Rectangle PaintHeaderWithRowSelector(Header header, Row parentRow, Rectangle bounds, Rectangle clipBounds, Graphics graphics)
            {
                // The intersection test widens the header bounds to start at X 0, so an update
                // limited to the row-selector column still paints the header.
                Rectangle bounds2 = bounds;
                bounds2.Width += bounds2.X;
                bounds2.X = 0;
                if (!bounds2.IntersectsWith(clipBounds))
                    return clipBounds;

                Rectangle headerBounds = bounds;
                headerBounds.Height -= header.Spacing.Top + header.Spacing.Bottom;

                GridRowSelector rowSelector = _grid.RowSelector;
                int rowSelectorDim = rowSelector.Visible ? rowSelector.Width : 0;

                // Top spacing is painted as empty space from the row selector's right edge to the
                // client's right edge. It is clipped to where the spacing strip meets the clip,
                // and then pushes the header down.
                if (header.Spacing.Top > 0)
                {
                    Rectangle spaceBounds = new Rectangle(Math.Max(rowSelectorDim, bounds.X), bounds.Y, bounds.Width, header.Spacing.Top);

                    Rectangle paintClipBounds = Rectangle.Intersect(spaceBounds, clipBounds);
                    if (paintClipBounds.Height > 0 && paintClipBounds.Width > 0)
                        PaintEmptySpace(new Rectangle(rowSelectorDim, bounds.Y, _grid.ClientRectangle.Width - rowSelectorDim, header.Spacing.Top),
                            paintClipBounds, graphics);

                    headerBounds.Y += header.Spacing.Top;
                }

                // The header's clip spans the full client width at the header's height, so the
                // header can paint over the row-selector column too.
                Rectangle c = headerBounds;
                c.X = 0;
                c.Width = _grid.ClientRectangle.Width;
                c.Intersect(clipBounds);

                if (c.Width > 0 && c.Height > 0)
                    PaintHeader(headerBounds, c, header, parentRow, graphics);

                if (header.Spacing.Bottom > 0)
                {
                    Rectangle spaceBounds = new Rectangle(Math.Max(rowSelectorDim, bounds.X), headerBounds.Bottom, bounds.Width, header.Spacing.Bottom);

                    Rectangle paintClipBounds = Rectangle.Intersect(spaceBounds, clipBounds);
                    if (paintClipBounds.Height > 0 && paintClipBounds.Width > 0)
                        PaintEmptySpace(new Rectangle(rowSelectorDim, headerBounds.Bottom, _grid.ClientRectangle.Width - rowSelectorDim, header.Spacing.Bottom),
                            spaceBounds, graphics);

                    // headerBounds is moved onto the bottom spacing strip so that its Bottom
                    // includes the spacing for the clip calculation below.
                    headerBounds.Y = spaceBounds.Y;
                    headerBounds.Height = spaceBounds.Height;
                }

                // For example, clip Y 0 and height 500 with the header ending at 40 give Y 40 and
                // height 460. The bottom edge stays at 500 in every case.
                clipBounds.Height -= headerBounds.Bottom - clipBounds.Y;
                clipBounds.Y = headerBounds.Bottom;
                return clipBounds;
            }
        }
    }
}
