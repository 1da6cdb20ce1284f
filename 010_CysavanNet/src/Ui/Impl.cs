/*
 * Paints the grid's client area in layers. The top header comes first, then each row in the
 * visible part of the scrolling area, with a sub-header drawn above any child row that needs one.
 * After the rows come the hierarchy lines, the vertical grid lines in the empty space under the
 * last row, and the lasso selection on top. Header painting returns the clip rectangle cut down to
 * the area below the header, so later steps don't paint over it. A header's event args call back
 * into PaintGroupPanel and PaintColumnPanel, and the column panel calls back into
 * PaintColumnCaptions, which also draws merged-column bands. Every part is raised through the
 * grid's paint hooks, and each horizontal calculation has a mirrored right-to-left branch.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Cysavan.Net.Internal;
using Cysavan.Net.Theming;

namespace Cysavan.Net.Ui
{
    public partial class Grid
    {
        #region Impl

        internal sealed partial class Impl : IDisposable
        {
            #region Event methods

            /// <summary>
            /// Entry point for painting one clip rectangle. The order matters: the header first
            /// shrinks the clip, then rows, lines and empty space are painted, and the lasso goes
            /// last so it draws over everything, using the full uncut rectangle.
            /// </summary>
            internal void PaintBounds(Rectangle clipBounds, Graphics graphics)
            {
                // The untouched rectangle is kept because clipBounds is overwritten below, and the
                // lasso must still cover the header area.
                Rectangle fullDisplayRectangle = clipBounds;
                clipBounds = PaintTopHeader(clipBounds, graphics);
                // x is the part of the scrolling area still left to paint; its top edge moves down
                // one row per pass of the loop.
                Rectangle x = Rectangle.Intersect(GridLayout.ScrollableLayout.Bounds, clipBounds);
                if (x.Height > 0 && x.Width > 0)
                {
                    Node node;
                    Row row;
                    // The loop runs until the layout finds no node at the current top edge or
                    // until x runs out of height.
                    while ((node = GridLayout.ScrollableLayout.HitTest(x.Y)) != null)
                    {
                        row = node.Row;

                        Rectangle rowBounds = row.Bounds;
                        // When the row starts below x's top edge, the gap above it belongs to a
                        // sub-header, which is only drawn for child rows.
                        if (x.Y < rowBounds.Y && row.Parent != null)
                        {
                            PaintChildHeader(graphics, rowBounds, clipBounds, row);
                        }

                        // The row's painted band covers the full scrollable width from X = 0, not
                        // just the row's own bounds. It is then clipped to both the clip rectangle
                        // and the remaining area.
                        Rectangle bounds = rowBounds;
                        Rectangle scrollableBounds = _grid._impl.ScrollableContext.Bounds;
                        bounds.Width = scrollableBounds.Width;
                        bounds.X = 0;
                        bounds.Intersect(clipBounds);
                        bounds.Intersect(x);
                        if (bounds.Width > 0 && bounds.Height > 0)
                        {
                            // Group rows and data rows have separate painters; each gets the full
                            // row bounds plus the clipped part to paint.
                            if (node.IsGroup)
                            {
                                PaintGroupRow(row, rowBounds, bounds, graphics);
                            }
                            else
                            {
                                PaintRow(row, rowBounds, bounds, graphics);
                            }
                        }
                                                
                        // Moves x down to the row's bottom edge. Example: x at Y 100 with height
                        // 200 and a row ending at 130 leaves Y 130 with height 170.
                        x.Height -= rowBounds.Bottom - x.Top;
                        x.Y = rowBounds.Bottom;
                        if (x.Height <= 0)
                        {
                            break;
                        }
                    }
                    
                    // Lines for ancestors of the first visible row are drawn first, walking up the
                    // parent chain. Those ancestors sit above the visible area, yet their lines
                    // still pass through it.
                    Row row2 = _grid.Rows[ScrollManager.VerticalPosition];
                    row2 = row2 != null ? row2.Parent : null;
                    while (row2 != null)
                    {
                        PaintHierarchicalLines(row2, clipBounds, graphics);
                        row2 = row2.Parent;
                    }
                    
                    int num3;
                    // Then each row from the vertical scroll position through the bottom visible
                    // index gets its own hierarchy lines; the loop also stops at the row count.
                    for (num3 = ScrollManager.VerticalPosition; num3 < _grid.Rows.Count && num3 <= GridLayout.ScrollableLayout.BottomVisibleIndex; num3++)
                    {
                        PaintHierarchicalLines(_grid.Rows[num3], clipBounds, graphics);
                    }
                    
                    // The empty background is the part of the scrolling area below the last
                    // visible row. If no row is found at that index, the whole scrolling area
                    // counts as empty.
                    Row row3 = _grid.Rows[GridLayout.ScrollableLayout.BottomVisibleIndex];
                    Rectangle emptyBackgroundBounds = GridLayout.ScrollableLayout.Bounds;
                    if (row3 != null)
                    {
                        emptyBackgroundBounds.Height = Math.Max(0, emptyBackgroundBounds.Bottom - row3.Bounds.Bottom);
                        emptyBackgroundBounds.Y = row3.Bounds.Bottom;
                    }

                    Rectangle rectangle4 = Rectangle.Intersect(emptyBackgroundBounds, clipBounds);
                    // Vertical lines in the empty area are drawn only when both the vertical-lines
                    // and full-size-lines settings are on and part of that area falls inside the
                    // clip.
                    if (rectangle4.Width > 0 && rectangle4.Height > 0 && gridAppearance.VerticalLines && gridAppearance.VerticalFullSizeLines)
                    {
                        Header firstHeader = _headerCollection.Count > 0 ? _headerCollection[0] : null;
                        if (firstHeader != null)
                        {
                            // The line positions use the first header's columns, shifted by the
                            // level-0 hierarchy indent so they line up with the column borders
                            // painted in the rows above.
                            int num4 = PaintHelper.HierarchicalIndent(_grid, 0);
                            // Drawing starts at the column under the empty area's left edge and
                            // moves right through the visible columns.
                            Column column = firstHeader._impl.HitTest(rectangle4.X);
                            if (column != null)
                            {
                                while (column != null)
                                {
                                    Header.Impl.XVector xVector = firstHeader._impl.GetVirtualXVector(column);
                                    // The line sits on the last pixel of the column: indent plus
                                    // the column's full X plus its width, minus one.
                                    int num5 = num4 + xVector.X + xVector.Width - 1;
                                    using (Pen pen = new Pen(_grid.Appearance.VerticalLinesColor, 1f))
                                    {
                                        graphics.DrawLine(pen, new Point(num5, rectangle4.Top), new Point(num5, rectangle4.Bottom - 1));
                                    }

                                    // The loop ends when the next visible index yields null, or
                                    // after drawing a line past the right edge of the empty area.
                                    column = firstHeader.VisibleColumns[column.VisibleIndex + 1];
                                    if (num5 > rectangle4.Right)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                PaintLassoSelection(fullDisplayRectangle, graphics);
            }

            /// <summary>
            /// Paints the first header across the top of the client area. When there is no header
            /// it returns the clip unchanged; otherwise it returns the clip cut down to start below
            /// the header.
            /// </summary>
            internal Rectangle PaintTopHeader(Rectangle clipBounds, Graphics graphics)
            {
                Header header = _grid.Headers[0];
                int num = header != null ? Helper.GetHeaderHeight(header) : 0;
                Rectangle bounds = _grid.ClientRectangle;
                bounds.Height = num;
                // The indent for level -1 is taken off the header's leading side. In right-to-left
                // mode the X shift is undone, so only the width shrinks and the indent comes off
                // the right side.
                int num2 = PaintHelper.HierarchicalIndent(_grid, -1);
                bounds.X += num2;
                bounds.Width -= num2;
                if (IsRightToLeft)
                {
                    bounds.X -= num2;
                }
                if (header == null)
                {
                    return clipBounds;
                }
                return PaintHeaderWithRowSelector(header, null, bounds, clipBounds, graphics);
            }

            /// <summary>
            /// Draws the header of a child row's band directly above that row. It only runs when
            /// the row has a parent whose node allows sub-headers and the row has a header of its
            /// own.
            /// </summary>
            internal void PaintChildHeader(Graphics graphics, Rectangle rowBounds, Rectangle clipBounds, Row row)
            {
                Row parent = row.Parent;
                if (parent != null)
                {
                    Header header = row.Header;
                    if (header != null && parent.node.CanShowSubHeader)
                    {
                        foreach (Column column in header.VisibleColumns)
                        {
                            // A column auto-size left pending is done here, before the header is
                            // measured and painted. The first argument is true only for the
                            // CellsAndCaptions kind. The pending mark is then cleared so the work
                            // runs only once.
                            if (!Equals(Column.Impl.AdjustType.None, column.impl._adjustType))
                            {
                                column.Adjust(Equals(Column.Impl.AdjustType.CellsAndCaptions, column.impl._adjustType), true);
                                column.impl._adjustType = Column.Impl.AdjustType.None;
                            }
                        }
                        int num = Helper.GetHeaderHeight(header);
                        Rectangle bounds = _grid.ClientRectangle;
                        // The header ends exactly at the row's top edge: its Y is the row's Y
                        // minus the header height.
                        bounds.Y = rowBounds.Y - num;
                        bounds.Height = num;
                        // The indent uses the level above the row. In left-to-right mode it moves
                        // X right; in right-to-left mode only the width shrinks.
                        int num2 = PaintHelper.HierarchicalIndent(_grid, row.node.RealLevel - 1);
                        if (!IsRightToLeft)
                        {
                            bounds.X += num2;
                        }
                        bounds.Width -= num2;
                        PaintHeaderWithRowSelector(header, parent, bounds, clipBounds, graphics);
                    }
                }
            }

            /// <summary>
            /// Builds the header paint args and gives a handler attached to the grid the first
            /// chance to paint. Default painting through PaintAll runs only if no handler set
            /// Handled.
            /// </summary>
            internal void PaintHeader(Rectangle bounds, Rectangle clipBounds, Header header, Row parentRow, Graphics graphics)
            {
                PaintPart paintPart = PaintPart.All;
                // The filter part is left out when the header has no filter or its filter is being
                // edited. The XOR-then-AND clears just that flag and keeps the others.
                if (header._impl.Filter == null || header._impl.FilterEditing)
                {
                    paintPart &= paintPart ^ PaintPart.Filter;
                }
                // PaintGroupPanel and PaintColumnPanel are handed over as callbacks, so PaintAll
                // paints the header's panels through the methods below.
                PaintHeaderEventArgs e2 = new PaintHeaderEventArgs(_grid, header, parentRow, bounds, clipBounds, _grid.ClientRectangle, graphics, _grid._impl.Render, paintPart, PaintGroupPanel, PaintColumnPanel);
                if (_grid.paintHeaderHandler != null)
                {
                    _grid.paintHeaderHandler(_grid, e2);
                }
                if (!e2.Handled)
                {
                    e2.PaintAll();
                }
            }

            /// <summary>
            /// Paints the group panel, a strip at the top of the header bounds with the header's
            /// group-panel height. It runs only when grouping is enabled, the height is above zero,
            /// and the strip meets the clip.
            /// </summary>
            internal void PaintGroupPanel(PaintHeaderEventArgs e)
            {
                if (e.Header.GroupingEnabled && e.Header.GroupPanelHeight > 0)
                {
                    Rectangle groupPanelBounds = e.Bounds;
                    groupPanelBounds.Height = e.Header.GroupPanelHeight;
                    Rectangle bounds2 = Rectangle.Intersect(groupPanelBounds, e.ClipBounds);
                    if (bounds2.Width > 0 && bounds2.Height > 0)
                    {
                        PaintPart paintPart = PaintPart.All;
                        // The two panel modes exclude each other. With grouped columns present the
                        // Text part is dropped and their captions are painted; with none, the
                        // ColumnCaptions part is dropped instead.
                        if (e.Header.GroupedColumns.Count > 0)
                        {
                            paintPart &= paintPart ^ PaintPart.Text;
                        }
                        else
                        {
                            paintPart &= paintPart ^ PaintPart.ColumnCaptions;
                        }
                        Appearance finalGroupPanelAppearance = e.Header._impl.GetFinalGroupPanelAppearance();
                        PaintGroupPanelEventArgs e2 = new PaintGroupPanelEventArgs(_grid, e.Header, e.ParentRow, 
                            new ProxyAppearance(finalGroupPanelAppearance, null), 
                            new TextSettings(Preferences.Grid.GroupPanelTextSettings), e.Header.Appearance.GroupPanelTextAlignment, 
                            Preferences.Grid.GroupPanelText, e.Header.Appearance.GroupPanelFont, Preferences.Grid.ColumnOnGroupPanelDefaultHeight, 
                            groupPanelBounds, bounds2, 
                            _grid.ClientRectangle, e.Graphics, paintPart, _grid._impl.Render);
                        // Everything the group panel needs, such as its appearance, text, font and
                        // alignment, travels in the args, and the grid's hook does the painting.
                        _grid.OnPaintGroupPanel(e2);
                    }
                }
            }

            /// <summary>
            /// Paints the column-caption panel of a header. It splits the panel into a leading
            /// indent strip, the caption area, and the empty area after the last visible column,
            /// then passes all three to the grid's column-panel hook.
            /// </summary>
            internal void PaintColumnPanel(PaintHeaderEventArgs e)
            {
                Rectangle columnPanelBounds = e.Bounds;
                Rectangle clipBounds = e.ClipBounds;
                // When a group panel is shown, the column panel starts below it and takes the
                // remaining height. The clip is also narrowed to that area.
                if (e.Header.GroupingEnabled && e.Header.GroupPanelHeight > 0)
                {
                    Rectangle rectangle = e.Bounds;
                    rectangle.Height = e.Header.GroupPanelHeight; 
                    columnPanelBounds.Height -= rectangle.Height; 
                    columnPanelBounds.Y = rectangle.Bottom; 
                    clipBounds = Rectangle.Intersect(clipBounds, columnPanelBounds);
                }
                if (clipBounds.Width > 0 && clipBounds.Height > 0)
                {
                    // The indent starts at one hierarchy button width. For sub-headers it loses
                    // one button width for each group row in the parent chain, counting the parent
                    // row itself. Example: width 16 and one group ancestor gives 0.
                    int indent = _grid.Hierarchy.ButtonWidth;
                    if (e.Header != null && e.Header.Level >= 1)
                    {
                        int count = 0;
                        for (Row row = e.ParentRow; row != null; row = row.Parent)
                        {
                            count += (row.IsGroup ? 1 : 0);
                        }
                        indent -= count * _grid.Hierarchy.ButtonWidth;
                    }
                    // rectangle2 is the caption area: the panel minus the indent on its leading
                    // side. In right-to-left mode X stays put and only the width shrinks.
                    Rectangle rectangle2 = columnPanelBounds;
                    rectangle2.X += indent;
                    rectangle2.Width -= indent;
                    if (IsRightToLeft)
                    {
                        rectangle2.X -= indent;
                    }
                    // rectangle3 is the indent strip itself: on the left in left-to-right mode,
                    // moved to the panel's right edge in right-to-left mode.
                    Rectangle rectangle3 = columnPanelBounds;
                    rectangle3.Width = indent;
                    if (IsRightToLeft)
                    {
                        rectangle3.X = columnPanelBounds.Right - rectangle3.Width;
                    }
                    if (_grid.RowSelector.Visible)
                    {
                        // In left-to-right mode, a strip that starts inside the visible row
                        // selector is trimmed to start at the selector's right edge. Example:
                        // selector width 20 and a strip at X 10 with width 16 gives X 20 and width
                        // 6.
                        if (!IsRightToLeft && rectangle3.X < _grid.RowSelector.Width)
                        {
                            int num3 = _grid.RowSelector.Width - rectangle3.X;
                            rectangle3.Width -= num3;
                            rectangle3.X += num3;
                        }
                        else if(IsRightToLeft)
                        {
                            // In right-to-left mode the selector is on the right. If the gap
                            // between the strip's right edge and the client's right edge is
                            // smaller than the selector width, the overlap is taken off the
                            // strip's width.
                            Rectangle rectangle4 = _grid.ClientRectangle;
                            if (rectangle4.Right - rectangle3.Right < _grid.RowSelector.Width)
                            {
                                int num4 = _grid.RowSelector.Width - (_grid.ClientRectangle.Right - rectangle3.Right);
                                rectangle3.Width -= num4;
                            }
                        }
                    }
                    // The empty area is found from the last visible column. Its visible X vector
                    // marks where the captions end.
                    Column column = e.Header.VisibleColumns[e.Header.VisibleColumns.Count - 1];
                    Header.Impl.XVector xVector = column != null ? e.Header._impl.GetVisibleXVector(column) : null;
                    Rectangle bounds = rectangle2;
                    if (xVector != null)
                    {
                        if (!IsRightToLeft)
                        {
                            // In left-to-right mode the empty area begins after the last column,
                            // capped at the caption area's right edge; its width is never
                            // negative. In right-to-left mode it runs from the caption area's X up
                            // to the column's start.
                            bounds.X += Math.Min(rectangle2.Right, xVector.X + xVector.Width);
                            bounds.Width = Math.Max(0, rectangle2.Right - bounds.X);
                        }
                        else
                        {
                            bounds.Width = Math.Max(0, xVector.X - bounds.X);
                        }
                    }

                    var appearance = e.Header.Appearance.ColumnPanel;

                    // The theme's normal-column appearance is used only when a theme is set and
                    // the header's own column-panel appearance would not be serialized. An
                    // explicitly set appearance wins over the theme.
                    if(_theme != null && !e.Header.Appearance.ShouldSerializeColumnPanel())
                        appearance = _theme.Renderers.GridRenderer.Appearance.ColumnNormal;

                    PaintColumnPanelEventArgs e2 = new PaintColumnPanelEventArgs(_grid, e.Header, e.ParentRow, 
                        new ProxyAppearance(appearance, null), 
                        rectangle3, rectangle2, 
                        bounds, clipBounds, e.Graphics, _grid._impl.Render, PaintPart.All, PaintColumnCaptions);
                    _grid.OnPaintColumnPanel(e2);
                }
            }

            /// <summary>
            /// Paints a header with its top and bottom spacing and returns the clip rectangle moved
            /// to start below the header's bottom spacing. The caller then paints rows only beneath
            /// it.
            /// </summary>
            internal Rectangle PaintHeaderWithRowSelector(Header header, Row parentRow, Rectangle bounds, Rectangle clipBounds, Graphics graphics)
            {
                // The test band is widened to start at X 0 so the row-selector area counts. If
                // even that band misses the clip, the header is skipped and the clip comes back
                // unchanged.
                Rectangle bounds2 = bounds;
                bounds2.Width += bounds2.X;
                bounds2.X = 0;
                if (!bounds2.IntersectsWith(clipBounds))
                {
                    return clipBounds;
                }
                Rectangle bounds3 = bounds;
                // bounds3 is the header content: the given bounds minus the top and bottom
                // spacing.
                bounds3.Height -= header.Spacing.Top + header.Spacing.Bottom;
                var rowSelector = _grid.RowSelector;
                // Spacing strips start after the row selector when it is visible. They are painted
                // as empty space across the rest of the client width.
                int num = rowSelector.Visible ? rowSelector.Width : 0;
                if (header.Spacing.Top > 0)
                {
                    Rectangle rectangle = new Rectangle(Math.Max(num, bounds.X), bounds.Y, bounds.Width, header.Spacing.Top);
                    Rectangle bounds4 = Rectangle.Intersect(rectangle, clipBounds);
                    if (bounds4.Height > 0 && bounds4.Width > 0)
                    {
                        PaintEmptySpace(new Rectangle(num, bounds.Y, _grid.ClientRectangle.Width - num, header.Spacing.Top), bounds4, graphics);
                    }
                    bounds3.Y += header.Spacing.Top;
                }
                Rectangle bounds5 = bounds3;
                bounds5.X = 0;
                // The clip passed to PaintHeader is the content band widened to the whole client
                // width, then intersected with the incoming clip.
                bounds5.Width = _grid.ClientRectangle.Width;
                bounds5.Intersect(clipBounds);
                if (bounds5.Width > 0 && bounds5.Height > 0)
                {
                    PaintHeader(bounds3, bounds5, header, parentRow, graphics);
                }
                if (header.Spacing.Bottom > 0)
                {
                    Rectangle rectangle2 = new Rectangle(Math.Max(num, bounds.X), bounds3.Bottom, bounds.Width, header.Spacing.Bottom);
                    Rectangle bounds6 = Rectangle.Intersect(rectangle2, clipBounds);
                    if (bounds6.Height > 0 && bounds6.Width > 0)
                    {
                        PaintEmptySpace(new Rectangle(num, bounds3.Bottom, _grid.ClientRectangle.Width - num, header.Spacing.Bottom), rectangle2, graphics);
                    }
                    // bounds3 is moved onto the bottom spacing strip so that its Bottom gives the
                    // header's true lower edge for the clip update below.
                    bounds3.Y = rectangle2.Y;
                    bounds3.Height = rectangle2.Height;
                }
                // Cuts the clip to start at the header's lower edge. Example: a clip at Y 0 with
                // height 300 and a header ending at 40 becomes Y 40 with height 260.
                clipBounds.Height -= bounds3.Bottom - clipBounds.Y;
                clipBounds.Y = bounds3.Bottom;
                return clipBounds;
            }

            /// <summary>
            /// Walks the header's visible columns in order and paints each caption that meets the
            /// clip. Along the way it collects runs of adjacent columns that share a merged column
            /// and paints one band over each run once the run ends.
            /// </summary>
            internal void PaintColumnCaptions(PaintColumnPanelEventArgs args)
            {
                // The loop shares state across columns. flag records whether any member of the
                // current run is visible, num holds the width of the run's members after the
                // visible ones, and num2 holds the width of members before the first visible one.
                // mergedColumn is the run being built and mergedColumn2 is the last run painted.
                bool flag = false;
                int num = 0;
                int num2 = 0;
                Column column;
                // The walk starts at the column at the leading edge: X 0 in left-to-right mode, or
                // the scrolling area's right edge in right-to-left mode.
                if (IsRightToLeft)
                {
                    Header.Impl impl = args.Header._impl;
                    Rectangle scrollableBounds = _grid._impl.ScrollableContext.Bounds;
                    column = impl.HitTest(scrollableBounds.Right);
                }
                else
                {
                    column = args.Header._impl.HitTest(0);
                }
                Column column2 = column;
                MergedColumn mergedColumn = null;
                MergedColumn mergedColumn2 = null;
                Rectangle rectangle = Rectangle.Empty;
                Rectangle bounds2 = Rectangle.Empty;
                Rectangle bounds4 = Rectangle.Empty;
                Rectangle bounds3 = Rectangle.Empty;
                while (column2 != null)
                {
                    // Each column has two extents. The virtual X vector is its full position; the
                    // visible one is the part not hidden by scrolling. Both are moved by the
                    // panel's X.
                    Header.Impl.XVector visibleXVector = args.Header._impl.GetVisibleXVector(column2);
                    if (visibleXVector != null && visibleXVector.Width > 0)
                    {
                        bounds4 = args.Bounds;
                        Header.Impl.XVector virtualXVector = args.Header._impl.GetVirtualXVector(column2);
                        bounds4.X = virtualXVector.X;
                        bounds4.Width = virtualXVector.Width;
                        bounds3 = bounds4;
                        bounds3.X = visibleXVector.X;
                        bounds3.Width = visibleXVector.Width;
                        bounds3.X += args.Bounds.X;
                        bounds4.X += args.Bounds.X;
                        Rectangle rectangle2 = Rectangle.Intersect(bounds3, args.ClipBounds);
                        if (rectangle2.Width > 0 && rectangle2.Height > 0)
                        {
                            PaintPart paintPart = PaintPart.All;
                            paintPart &= paintPart ^ PaintPart.Borders;
                            // bounds5 is the overlap of the visible and full extents, and it is
                            // the part actually painted. Borders are left out of the caption paint
                            // part.
                            Rectangle bounds5 = Rectangle.Intersect(bounds3, bounds4);
                            Appearance appearance = column2.Appearance.GetFinalCaptionAppearance();
                            // A caption-color proxy whose setter has been called overrides the
                            // column's final caption appearance.
                            ProxyAppearance proxyAppearance = column2.Appearance.CaptionColor as ProxyAppearance;
                            if (proxyAppearance != null && proxyAppearance.SetterCalled)
                            {
                                appearance = proxyAppearance;
                            }
                            // For a column inside a merged column, the caption keeps only the
                            // height left below the merged band. Example: height 40 and band
                            // height 20 leaves the caption in the lower 20 pixels.
                            if(column2.impl.MergedColumn != null)
                            {
                                int h = bounds4.Height;
                                h -= column2.impl.MergedColumn.Height;
                                h = Math.Max(0, h);
                                bounds4.Y += bounds4.Height - h;
                                bounds4.Height = h;
                                bounds3.Y += bounds3.Height - h;
                                bounds3.Height = h;
                                bounds5.Intersect(bounds3);
                            }
                            PaintColumnCaptionEventArgs e2 = new PaintColumnCaptionEventArgs(_grid, args.Header, column2, 
                                new ProxyAppearance(appearance, null), 
                                new ProxyTextSettings(column2.Appearance.CaptionTextSettings, null), column2.Appearance.CaptionTextAlignment, 
                                new ProxyImageSettings(column2.Appearance.CaptionImageSettings, null), column2.Name, column2.CaptionImage, column2.Appearance.CaptionFont,
                                bounds4, bounds3, bounds5, args.Graphics, paintPart, args.Render);
                            if (bounds5.Width > 0 && bounds5.Height > 0)
                            {
                                // A caption cut at its leading side, where the full extent starts
                                // before the visible one, is painted with the graphics clip set to
                                // bounds5. This keeps its hidden part from showing. The previous
                                // clip is put back afterwards.
                                if ((!IsRightToLeft && bounds4.X < bounds3.X) || (IsRightToLeft && bounds4.X + bounds4.Width > bounds3.X + bounds3.Width))
                                {
                                    using (Region region = new Region(bounds5))
                                    {
                                        Region clip = args.Graphics.Clip;
                                        args.Graphics.Clip = region;
                                        _grid.OnPaintColumnCaption(e2);
                                        args.Graphics.Clip = clip;
                                    }
                                }
                                else
                                {
                                    _grid.OnPaintColumnCaption(e2);
                                }
                            }
                        }
                    }
                    else
                    {
                        // A column with no visible width ends the walk once it lies wholly past
                        // the clip: beyond the clip's right edge in left-to-right mode, or before
                        // its left edge in right-to-left mode.
                        if (!IsRightToLeft && visibleXVector != null)
                        {
                            Rectangle rectangle3 = args.ClipBounds;
                            if (rectangle3.Right < visibleXVector.X)
                            {
                                break;
                            }
                        }
                        if (IsRightToLeft && visibleXVector != null)
                        {
                            Rectangle rectangle4 = args.ClipBounds;
                            if (rectangle4.Left > visibleXVector.X + visibleXVector.Width)
                            {
                                break;
                            }
                        }
                    }
                    Column column3 = args.Header.VisibleColumns[column2.VisibleIndex + 1];
                    // A new run starts when no run is open and the column's merged column differs
                    // from the last run painted. Checking mergedColumn2 stops a run that was
                    // painted early from being started again by its later members.
                    if (mergedColumn == null && mergedColumn2 != column2.MergedColumn)
                    {
                        mergedColumn = column2.MergedColumn;
                        if (mergedColumn != null)
                        {
                            num = 0;
                            num2 = 0;
                            // The run's first full extent and first visible extent are kept as its
                            // start edges. The hidden-width counters are reset.
                            rectangle = bounds4;
                            bounds2 = bounds3;
                        }
                    }
                    if (mergedColumn != null && column2.MergedColumn != null)
                    {
                        bool isInVisibleBounds = IsInVisibleBounds(args.Bounds, column2);
                        if (!flag)
                        {
                            if (isInVisibleBounds)
                            {
                                // At the first visible member of a run, the widths of the earlier
                                // members of the same run are added into num2. This stretches the
                                // band back over members scrolled out of view.
                                for (int i = column2.VisibleIndex - 1; i >= 0; i--)
                                {
                                    Column column4 = args.Header.VisibleColumns[i];
                                    if (column4.MergedColumn != mergedColumn)
                                    {
                                        break;
                                    }
                                    num2 += column4.Width;
                                }
                            }
                        }
                        flag |= isInVisibleBounds;
                    }
                    // After the first visible member, if the next column is out of view, the
                    // widths of the following members of the same run are summed into num. The
                    // inner loop stops at the end of the columns or at a column from another run.
                    if (column3 != null && mergedColumn != null && num == 0 && flag)
                    {
                        Column column5 = column3;
                        if (!IsInVisibleBounds(args.Bounds, column5))
                        {
                            while (column5 != null && mergedColumn == column5.MergedColumn)
                            {
                                num += column5.Width;
                                column5 = args.Header.VisibleColumns[column5.VisibleIndex + 1];
                                if (column5 != null && mergedColumn != column5.MergedColumn)
                                {
                                    column5 = null;
                                }
                            }
                        }
                    }
                    // A run is painted when its last member is reached, when the next column
                    // belongs to another run, or as soon as trailing hidden width is known.
                    if (mergedColumn != null && (column3 == null || mergedColumn != column3.MergedColumn || num > 0))
                    {
                        Rectangle mergedColumnBounds;
                        Rectangle mergedColumnVirtualBounds;
                        if (!IsRightToLeft)
                        {
                            // In left-to-right mode the full band runs from the first member's X
                            // minus num2 to the current column's right edge plus num. Example: a
                            // start at 100 and an end at 250 with no hidden width gives width 150.
                            // The visible band runs from the first visible X to the current
                            // visible right edge. Both have the merged column's height.
                            mergedColumnBounds = new Rectangle(rectangle.X - num2, args.Bounds.Y, (bounds4.Right - rectangle.X) + num + num2, mergedColumn.Height);
                            mergedColumnVirtualBounds = new Rectangle(bounds2.X, args.Bounds.Y, bounds3.Right - bounds2.X, mergedColumn.Height);
                        }
                        else
                        {
                            int? left1 = null;
                            int? left2 = null;
                            int w1 = 0;
                            int w2 = 0;
                            // In right-to-left mode the band is rebuilt from all visible members
                            // sorted from highest visible index down. The first X found gives the
                            // left edge, and the widths are summed. Any member with visible width
                            // marks the run as shown.
                            List<Column> list = new List<Column>(mergedColumn);
                            list.Sort((Column x, Column y) => y.VisibleIndex - x.VisibleIndex);
                            foreach (Column col in list)
                            {
                                if (col.Visible)
                                {
                                    var ix1 = args.Header._impl.GetVirtualXVector(col);
                                    var ix2 = args.Header._impl.GetVisibleXVector(col);
                                    if (ix1 != null)
                                    {
                                        if (!left2.HasValue)
                                            left2 = ix1.X;
                                        w2 += ix1.Width;
                                    }
                                    if (ix2 != null && ix2.Width > 0)
                                    {
                                        if (!left1.HasValue)
                                            left1 = ix2.X;
                                        w1 += ix2.Width;
                                        flag = true;
                                    }
                                }
                            }
                            int xx = left1 ?? 0;
                            mergedColumnVirtualBounds = new Rectangle(xx, args.Bounds.Y, w1, mergedColumn.Height);
                            int xx2 = left2 ?? 0;
                            mergedColumnBounds = new Rectangle(xx2, args.Bounds.Y, w2, mergedColumn.Height);
                        }
                        Rectangle clip = args.ClipBounds;
                        // The band is painted only if it is shown and its visible extent meets the
                        // clip. The same leading-side clipping rule used for captions applies
                        // here.
                        clip.Intersect(mergedColumnVirtualBounds);
                        PaintPart paint_part = PaintPart.All;
                        paint_part &= paint_part ^ PaintPart.Borders;
                        if (clip.Width > 0 && clip.Height > 0)
                        {
                            if (flag)
                            {
                                PaintMergedColumnEventArgs e3 = new PaintMergedColumnEventArgs(_grid, mergedColumn.Header, mergedColumn, 
                                    new ProxyAppearance(mergedColumn.Appearance, null), 
                                    new ProxyTextSettings(mergedColumn.TextSettings, null), mergedColumn.TextAlignment, 
                                    new ProxyImageSettings(mergedColumn.ImageSettings, null), mergedColumn.Text, mergedColumn.Image, mergedColumn.Font,
                                    mergedColumnBounds, mergedColumnVirtualBounds, clip, args.Graphics, paint_part, args.Render);
                                if ((!IsRightToLeft && mergedColumnBounds.X < mergedColumnVirtualBounds.X) || (IsRightToLeft && mergedColumnBounds.X + mergedColumnBounds.Width > mergedColumnVirtualBounds.X + mergedColumnVirtualBounds.Width))
                                {
                                    using (Region region2 = new Region(clip))
                                    {
                                        Region clip2 = args.Graphics.Clip;
                                        args.Graphics.Clip = region2;
                                        _grid.OnPaintMergedColumn(e3);
                                        args.Graphics.Clip = clip2;
                                    }
                                }
                                else
                                {
                                    _grid.OnPaintMergedColumn(e3);
                                }
                            }
                        }
                        // The run is closed here: it is remembered as the last painted run, and
                        // the open-run state is cleared for the next one.
                        mergedColumn2 = mergedColumn;
                        flag = false;
                        mergedColumn = null;
                        rectangle = Rectangle.Empty;
                        bounds2 = Rectangle.Empty;
                    }
                    column2 = column3;
                }
            }

            /// <summary>
            /// Tells whether a column's visible X vector, moved by the header's X, lies inside the
            /// header bounds. Left-to-right mode needs only an overlap; right-to-left mode needs
            /// the column fully inside. A null column, header or vector gives false.
            /// </summary>
            private bool IsInVisibleBounds(Rectangle headerBounds, Column column)
            {
                if (column != null && column.Header != null)
                {
                    var ix = column.Header._impl.GetVisibleXVector(column);
                    if (ix == null)
                    {
                        return false;
                    }
                    ix = new Header.Impl.XVector(ix.X + headerBounds.X, ix.Width);
                    if (!IsRightToLeft && ix.X < headerBounds.Right && ix.X + ix.Width >= headerBounds.Left)
                    {
                        return true;
                    }
                    if (IsRightToLeft && ix.X > headerBounds.Left && ix.X + ix.Width <= headerBounds.Right)
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Paints the caption of each grouped column on the group panel. The positions come
            /// from a helper, and each caption is cut to the panel bounds. Full and visible bounds
            /// are the same, and all parts are painted.
            /// </summary>
            internal void PaintCaptionsOnGroupPanel(PaintGroupPanelEventArgs args)
            {
                foreach (Column column in args.Header.GroupedColumns)
                {
                    Rectangle bounds = Helper.GetGroupedColumnBounds(_grid, column, args.ParentRow, args.ClientBounds);
                    Rectangle rectangle = Rectangle.Intersect(bounds, args.Bounds);
                    if (rectangle.Height > 0 && rectangle.Width > 0)
                    {
                        // As in the header, a caption under a merged column keeps only the height
                        // below the merged band.
                        if (column.impl.MergedColumn != null)
                        {
                            int h = bounds.Height;
                            h -= column.impl.MergedColumn.Height;
                            h = Math.Max(0, h);
                            bounds.Y += bounds.Height - h;
                            bounds.Height = h;
                            rectangle.Intersect(bounds);
                        }
                        PaintColumnCaptionEventArgs e2 = new PaintColumnCaptionEventArgs(_grid, args.Header, column, 
                            new ProxyAppearance(column.Appearance.GetFinalCaptionAppearance(), null), 
                            new ProxyTextSettings(column.Appearance.CaptionTextSettings, null), column.Appearance.CaptionTextAlignment, 
                            new ProxyImageSettings(column.Appearance.CaptionImageSettings, null), column.Name, column.CaptionImage, column.Appearance.CaptionFont,
                            bounds, bounds, rectangle, 
                            args.Graphics, PaintPart.All, args.Render);
                        _grid.OnPaintColumnCaption(e2);
                    }
                }
            }

            /// <summary>
            /// Paints each cell of a row from the first column under the clip's leading edge
            /// onward. It then paints the cell that has no column.
            /// </summary>
            internal void PaintCells(PaintRowEventArgs args)
            {
                Header header = args.Row.Header;
                if (header != null)
                {
                    Column column;
                    if (IsRightToLeft)
                    {
                        Header.Impl impl = header._impl;
                        // The start column is hit-tested in header coordinates. Left-to-right mode
                        // uses the later of the clip's left and the row's left, minus the row's X;
                        // right-to-left mode uses the earlier of the two right edges.
                        column = impl.HitTest(Math.Min(args.ClipBounds.Right, args.Bounds.Right));
                    }
                    else
                    {
                        Header.Impl impl2 = header._impl;
                        column = impl2.HitTest(Math.Max(args.ClipBounds.X, args.Bounds.X) - args.Bounds.X);
                    }
                    Column column2 = column;
                    while (column2 != null)
                    {
                        Cell cell = new Cell(args.Row, column2);
                        Rectangle visibleBounds = cell.VisibleBounds;
                        Rectangle bounds = Rectangle.Empty;
                        // The walk stops at the first cell whose visible bounds are non-empty and
                        // begin past the clip's right edge.
                        if (!bounds.Equals(visibleBounds) && visibleBounds.X > args.ClipBounds.Right)
                        {
                            break;
                        }
                        Rectangle bounds2 = Rectangle.Intersect(visibleBounds, args.ClipBounds);
                        if (bounds2.Width > 0 && bounds2.Height > 0)
                        {
                            PaintPart paintPart = PaintPart.All;
                            if (!_grid.FocusSettings.PaintFocus)
                            {
                                paintPart &= paintPart ^ PaintPart.Focus;
                            }
                            Rectangle visibleBounds2 = cell.VisibleBounds;
                            Rectangle virtualBounds = cell.VirtualBounds;
                            bool isRightToLeft = _grid._impl.IsRightToLeft;
                            GraphicsState state = null;
                            // When a cell's full extent starts left of its visible part, that
                            // hidden slice is excluded from the graphics clip. The left end is
                            // clamped at 0. The graphics state is saved first and restored after
                            // painting.
                            if (!isRightToLeft)
                            {
                                int left = Math.Max(0, virtualBounds.X);
                                if (left < visibleBounds2.X)
                                {
                                    Rectangle rect = new Rectangle(left, visibleBounds2.Y, visibleBounds2.X - left, visibleBounds2.Height);
                                    state = args.Graphics.Save();
                                    args.Graphics.ExcludeClip(rect);
                                }
                            }
                            else
                            {
                                // The right-to-left version excludes the hidden slice on the
                                // cell's right, clamped at the client's right edge.
                                Rectangle clientRectangle = _grid.ClientRectangle;
                                int right = Math.Min(clientRectangle.Right, virtualBounds.Right);
                                if (right > visibleBounds2.Right)
                                {
                                    int w = right - visibleBounds2.Right;
                                    Rectangle rect = new Rectangle(visibleBounds2.Right, visibleBounds2.Y, w, visibleBounds2.Height);
                                    state = args.Graphics.Save();
                                    args.Graphics.ExcludeClip(rect);
                                }
                            }
                            Cell hotCell = MouseManager.GetHotCell();
                            // The editor part is painted for the cell being edited, for the hot
                            // cell, or for every cell when drop buttons always show. When no cell
                            // is being edited, an editable cell also gets it while the mouse
                            // cursor is inside its full bounds.
                            bool flag2 = _grid._impl._editingCell != null && Equals(_grid._impl._editingCell, cell) || hotCell != null && Equals(hotCell, cell) || _grid.EditInPlace.AlwaysShowDropButtons;
                            if (!flag2 && cell.Editable && _grid._impl._editingCell == null)
                            {
                                Rectangle virtualBounds2 = cell.VirtualBounds;
                                flag2 = virtualBounds2.Contains(_grid.PointToClient(Cursor.Position));
                            }
                            if (flag2)
                            {
                                paintPart |= PaintPart.Editor;
                            }
                            if (_grid._impl.gridAppearance.VerticalLines)
                            {
                                paintPart |= PaintPart.VerticalLines;
                            }
                            if (_grid._impl.gridAppearance.HorizontalLines)
                            {
                                paintPart |= PaintPart.HorizontalLines;
                            }
                            // The cell's own appearance is used only if one is stored under the
                            // key built from the row's node and the column's key. Otherwise the
                            // row's appearance passed in the args is used.
                            bool flag3 = _grid._impl.CellAppearance.IsSet(KeyBuilder.GetCellKey(cell._row.node, column2.impl._key));
                            ProxyAppearance cellAppearance = new ProxyAppearance(flag3 ? cell.Appearance : args.Appearance, null);
                            PaintCellEventArgs e2 = new PaintCellEventArgs(_grid, cell, cell.Text, 
                                column2.Appearance.CellFont ?? args.Font, new ProxyTextSettings(column2.Appearance.CellTextSettings, null), 
                                PaintHelper.AutoAlignment(column2.Appearance.CellTextAlignment, cell.DataField), cell.Image, new ProxyImageSettings(column2.Appearance.CellImageSettings, null),
                                cellAppearance, 
                                paintPart, bounds2, args.Render, args.Graphics, false,
                                cell.HighlightColor, cell.HighlightForeColor);
                            _grid.OnPaintCell(e2);
                            // The highlight visible container is updated after each painted cell,
                            // and before the saved clip state is restored.
                            _grid._impl.UpdateHighlightVisibleContainer(cell);
                            if (state != null)
                            {
                                args.Graphics.Restore(state);
                            }
                        }
                        column2 = header.VisibleColumns[column2.VisibleIndex + 1];
                    }
                }
                // A cell built with a null column is painted over its own visible bounds. It uses
                // the row's appearance, centered alignment and no font or text settings.
                // Horizontal lines are added only when both the horizontal and full-size
                // horizontal line settings are on.
                Cell cell2 = new Cell(args.Row, null);
                Rectangle visibleBounds3 = cell2.VisibleBounds;
                visibleBounds3.Intersect(args.ClipBounds);
                if (visibleBounds3.Width > 0 && visibleBounds3.Height > 0)
                {
                    ProxyAppearance cellAppearance2 = new ProxyAppearance(args.Appearance, null);
                    PaintPart paintPart2 = PaintPart.All;
                    if (!_grid.FocusSettings.PaintFocus)
                    {
                        paintPart2 &= paintPart2 ^ PaintPart.Focus;
                    }
                    if (_grid._impl.gridAppearance.HorizontalLines && gridAppearance.HorizontalFullSizeLines)
                    {
                        paintPart2 |= PaintPart.HorizontalLines;
                    }
                    PaintCellEventArgs e3 = new PaintCellEventArgs(_grid, cell2, cell2.Text, 
                        null, null, ContentAlignment.MiddleCenter, cell2.Image, null,
                        cellAppearance2, 
                        paintPart2, visibleBounds3, args.Render, args.Graphics, false,
                        cell2.HighlightColor, cell2.HighlightForeColor);
                    _grid.OnPaintCell(e3);
                }
            }

            #endregion Event methods
        }

        #endregion Impl
    }
}
