/*
 * Paints a grid's column captions, merged-column headers, grouped-column captions, cells, rows,
 * group rows, hierarchy buttons and the lasso rectangle, and holds the grid's theme and
 * data-source state. Each Paint method works out bounds, clip rectangles and the PaintPart flags,
 * wraps them in an event-args object, and hands it to the matching _grid.On… method, which does
 * the drawing. PaintRow passes PaintCells as a callback, so cell painting runs inside the row
 * paint event. Data-source reads and writes go through the scrollable context's dispatcher when it
 * reports that synchronization is needed. BeginInit and EndInit hold back and then force a content
 * rebuild.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Cysavan.Net.Internal;
using Cysavan.Net.Threading;
using Cysavan.Net.Theming;
using System.ComponentModel.Design;

namespace Cysavan.Net.Ui
{
    public partial class Grid
    {
        internal sealed partial class Impl : IDisposable
        {
            /// <summary>
            /// Walks the header's visible columns from the first one hit at the leading edge (x 0,
            /// or the scrollable right edge in right-to-left). It paints each caption that meets
            /// the clip. Along the way it gathers runs of adjacent columns that share a
            /// MergedColumn and paints one merged header for each run. The run is painted once its
            /// last column is reached, or early once the run's remaining columns leave the visible
            /// area.
            /// </summary>
            internal void PaintColumnCaptions(PaintColumnPanelEventArgs args)
            {
                // True once any column of the current merged run is visible; a merged header is
                // painted only when this is set.
                bool paintAny = false;
                // Widths of same-group columns before (right offset) and after (left offset) the
                // visible part of the run; they stretch the merged header's bounds past the
                // visible columns.
                int mergedColumnLeftOffset = 0, mergedColumnRightOffset = 0;

                Column column = IsRightToLeft ? args.Header._impl.HitTest(_grid._impl.ScrollableContext.Bounds.Right) : args.Header._impl.HitTest(0);
                MergedColumn mergedColumn = null, mergedColumnPrevious = null;

                Rectangle columnBounds = Rectangle.Empty, columnClipBounds = Rectangle.Empty;
                Rectangle mergedColumnBounds = Rectangle.Empty, mergedColumnClipBounds = Rectangle.Empty;

                while (column != null)
                {
                    // The visible vector is the on-screen part of the column; a null vector or
                    // zero width means nothing of it shows.
                    Header.Impl.XVector xw = args.Header._impl.GetVisibleXVector(column);
                    if (xw != null && xw.Width > 0)
                    {
                        columnClipBounds = args.Bounds;
                        // The virtual vector is the column's full extent, so columnClipBounds
                        // holds the whole column and columnBounds only its shown part. Both are
                        // shifted by the header's X so they are in panel coordinates.
                        Header.Impl.XVector xw1 = args.Header._impl.GetVirtualXVector(column);
                        columnClipBounds.X = xw1.X;
                        columnClipBounds.Width = xw1.Width;

                        columnBounds = columnClipBounds;
                        columnBounds.X = xw.X;
                        columnBounds.Width = xw.Width;
                        columnBounds.X += args.Bounds.X;
                        columnClipBounds.X += args.Bounds.X;

                        Rectangle clip = Rectangle.Intersect(columnBounds, args.ClipBounds);
                        if (clip.Width > 0 && clip.Height > 0)
                        {
                            // Captions are painted with every part except borders.
                            PaintPart paintPart = PaintPart.All;
                            paintPart &= ~(paintPart & PaintPart.Borders);

                            Rectangle boundsToPaint = Rectangle.Intersect(columnBounds, columnClipBounds);
                            Appearance appearance = column.Appearance.GetFinalCaptionAppearance();
                            // A caption colour proxy whose setter was called overrides the
                            // computed final caption appearance.
                            ProxyAppearance a1 = column.Appearance.CaptionColor as ProxyAppearance;
                            if (a1 != null && a1.SetterCalled) appearance = a1;

                            // Under a merged header the caption keeps only the band below it. With
                            // height 40 and merged height 20, height2 is 20, Y moves down 20 and
                            // height becomes 20; a merged header at least as tall as the column
                            // leaves height 0.
                            if (column.impl.MergedColumn != null)
                            {
                                int height2 = columnClipBounds.Height;
                                height2 -= column.impl.MergedColumn.Height;
                                height2 = Math.Max(0, height2);

                                columnClipBounds.Y += columnClipBounds.Height - height2;
                                columnClipBounds.Height = height2;
                                columnBounds.Y += columnBounds.Height - height2;
                                columnBounds.Height = height2;
                                boundsToPaint.Intersect(columnBounds);
                            }

                            PaintColumnCaptionEventArgs e2 = new PaintColumnCaptionEventArgs(_grid, args.Header, column, new ProxyAppearance(appearance),
                                                                                             new ProxyTextSettings(column.Appearance.CaptionTextSettings),
                                                                                             column.Appearance.CaptionTextAlignment,
                                                                                             new ProxyImageSettings(column.Appearance.CaptionImageSettings),
                                                                                             column.Name, column.CaptionImage,
                                                                                             column.Appearance.CaptionFont, columnClipBounds,
                                                                                             columnBounds, boundsToPaint, args.Graphics,
                                                                                             paintPart, args.Render);
                            // Painting is skipped when nothing is left after the merged-header
                            // trim.
                            if ((boundsToPaint.Width > 0) && (boundsToPaint.Height > 0))
                            {
                                // When the column is partly scrolled past the leading edge, its
                                // full rectangle starts outside the visible one. The graphics clip
                                // is then limited to boundsToPaint while the handler runs, and the
                                // previous clip is put back afterwards.
                                if (!IsRightToLeft && columnClipBounds.X < columnBounds.X ||
                                    IsRightToLeft && columnClipBounds.X + columnClipBounds.Width > columnBounds.X + columnBounds.Width)
                                {
                                    using (Region region = new Region(boundsToPaint))
                                    {
                                        var oldClip = args.Graphics.Clip;
                                        args.Graphics.Clip = region;
                                        _grid.OnPaintColumnCaption(e2);
                                        args.Graphics.Clip = oldClip;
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
                        // A hidden column lying wholly past the far side of the clip ends the
                        // walk, since no later column can fall inside it.
                        if (!IsRightToLeft && xw != null && args.ClipBounds.Right < xw.X) return;
                        if (IsRightToLeft && xw != null && args.ClipBounds.Left > xw.X + xw.Width) return;
                    }

                    // The header's VisibleColumns indexer is used one past the current index; a
                    // null result ends the loop below.
                    var nextColumn = args.Header.VisibleColumns[column.VisibleIndex + 1];

                    // A new run opens only when none is open and this column's group differs from
                    // the run just closed. This keeps the trailing columns of a run closed early
                    // (left offset > 0) from opening the same group again.
                    if (mergedColumn == null && mergedColumnPrevious != column.MergedColumn)
                    {
                        mergedColumn = column.MergedColumn;
                        if (mergedColumn != null)
                        {
                            mergedColumnLeftOffset = 0;
                            mergedColumnRightOffset = 0;
                            // The run's full extent starts from this column's full rectangle, and
                            // its shown extent from this column's visible rectangle.
                            mergedColumnBounds = columnClipBounds;
                            mergedColumnClipBounds = columnBounds;
                        }
                    }

                    if (mergedColumn != null && column.MergedColumn != null)
                    {
                        bool centerColumn = IsInVisibleBounds(args.Bounds, column);

                        // On the first visible column of the run, the widths of earlier columns in
                        // the same group are summed. With hidden predecessors of widths 50 and 60,
                        // mergedColumnRightOffset becomes 110.
                        if (!paintAny)
                        {
                            if (centerColumn)
                            {
                                for (int i = column.VisibleIndex - 1; i >= 0; i--)
                                {
                                    var c = args.Header.VisibleColumns[i];
                                    if (c.MergedColumn != mergedColumn) break;
                                    mergedColumnRightOffset += c.Width;
                                }
                            }
                        }

                        paintAny |= centerColumn;
                    }

                    // Once the run has visible columns and the next column is off-screen, the
                    // widths of the rest of the group are added up. Widths 60 and 70 give a left
                    // offset of 130, which also makes the run close on this column.
                    if (nextColumn != null && mergedColumn != null)
                    {
                        if (mergedColumnLeftOffset == 0)
                        {
                            if (paintAny)
                            {
                                if (!IsInVisibleBounds(args.Bounds, nextColumn))
                                {
                                    var c = nextColumn;
                                    // Stops at the end of the visible columns or at the first
                                    // column outside the group.
                                    while (c != null && mergedColumn == c.MergedColumn)
                                    {
                                        mergedColumnLeftOffset += c.Width;
                                        c = args.Header.VisibleColumns[c.VisibleIndex + 1];
                                        if (c != null && mergedColumn != c.MergedColumn)
                                        {
                                            c = null;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (mergedColumn != null)
                    {
                        // The run closes on its last column, on a change of group, or early when
                        // its remaining columns are off-screen.
                        if (nextColumn == null || mergedColumn != nextColumn.MergedColumn || mergedColumnLeftOffset > 0)
                        {
                            Rectangle groupBounds, groupClipBounds;
                            if (!IsRightToLeft)
                            {
                                // Left-to-right: the header spans from the run's start, less the
                                // hidden width before it, to this column's right edge, plus the
                                // hidden width after it. A start at 100, a current right edge of
                                // 210 and no offsets give X 100 and width 110. The clip rectangle
                                // covers only the visible rectangles.
                                groupBounds = new Rectangle(mergedColumnBounds.X - mergedColumnRightOffset,
                                                            args.Bounds.Y,
                                                            columnClipBounds.Right - mergedColumnBounds.X + mergedColumnLeftOffset + mergedColumnRightOffset,
                                                            mergedColumn.Height);
                                groupClipBounds = new Rectangle(mergedColumnClipBounds.X,
                                                                args.Bounds.Y,
                                                                columnBounds.Right - mergedColumnClipBounds.X,
                                                                mergedColumn.Height);
                            }
                            else
                            {
                                int? left2 = null;
                                int? left1 = null;
                                int width2 = 0;
                                int width1 = 0;
                                // Right-to-left: the group's columns are sorted by descending
                                // visible index. The left edge comes from the first visible column
                                // in that order, and the widths of all visible members are summed,
                                // once with full vectors and once with visible ones. Any visible
                                // member marks the run as paintable.
                                var columnList = new List<Column>(mergedColumn);
                                columnList.Sort((x, y) => y.VisibleIndex - x.VisibleIndex);

                                foreach (var c in columnList)
                                {
                                    if (c.Visible)
                                    {
                                        var vx = args.Header._impl.GetVirtualXVector(c);
                                        var visibleXw = args.Header._impl.GetVisibleXVector(c);
                                        if (vx != null)
                                        {
                                            if (left1 == null)
                                                left1 = vx.X;
                                            width1 += vx.Width;
                                        }

                                        if (visibleXw != null && visibleXw.Width > 0)
                                        {
                                            if (left2 == null)
                                                left2 = visibleXw.X;
                                            width2 += visibleXw.Width;
                                            paintAny = true;
                                        }
                                    }
                                }

                                int left = left2 ?? 0;

                                groupClipBounds = new Rectangle(left, args.Bounds.Y, width2, mergedColumn.Height);

                                int left0 = left1 ?? 0;
                                groupBounds = new Rectangle(left0, args.Bounds.Y, width1, mergedColumn.Height);
                            }
                            // The merged header is painted only where its visible rectangle meets
                            // the panel's clip.
                            Rectangle b = args.ClipBounds;
                            b.Intersect(groupClipBounds);
                            PaintPart paintPart = PaintPart.All;
                            paintPart &= ~(paintPart & PaintPart.Borders);
                            if (b.Width > 0 && b.Height > 0)
                            {
                                if (paintAny)
                                {
                                    PaintMergedColumnEventArgs e3 = new PaintMergedColumnEventArgs(_grid, mergedColumn.Header, mergedColumn,
                                                                                                   new ProxyAppearance(mergedColumn.Appearance),
                                                                                                   new ProxyTextSettings(mergedColumn.TextSettings),
                                                                                                   mergedColumn.TextAlignment,
                                                                                                   new ProxyImageSettings(mergedColumn.ImageSettings),
                                                                                                   mergedColumn.Text, mergedColumn.Image,
                                                                                                   mergedColumn.Font, groupBounds,
                                                                                                   groupClipBounds,
                                                                                                   b, args.Graphics,
                                                                                                   paintPart, args.Render);
                                    // As with captions, a header that reaches past the visible
                                    // part on the leading side is drawn under a clip region of b,
                                    // and the old clip is restored afterwards.
                                    if (!IsRightToLeft && groupBounds.X < groupClipBounds.X || IsRightToLeft && groupBounds.X + groupBounds.Width > groupClipBounds.X + groupClipBounds.Width)
                                    {
                                        using (Region region = new Region(b))
                                        {
                                            Region oldClip = args.Graphics.Clip;
                                            args.Graphics.Clip = region;
                                            _grid.OnPaintMergedColumn(e3);
                                            args.Graphics.Clip = oldClip;
                                        }
                                    }
                                    else _grid.OnPaintMergedColumn(e3);
                                }
                            }
                            // Remembering the closed group and clearing the run state lets the
                            // next column start a fresh run.
                            mergedColumnPrevious = mergedColumn;
                            paintAny = false;
                            mergedColumn = null;
                            mergedColumnBounds = Rectangle.Empty;
                            mergedColumnClipBounds = Rectangle.Empty;
                        }
                    }

                    column = nextColumn;
                }
            }

            /// <summary>
            /// Returns whether the column's visible vector, offset by the header's X, lies inside
            /// the header bounds. Left-to-right needs only an overlap: a start before the right
            /// edge and an end at or after the left. Right-to-left needs the column to start after
            /// the left edge and end within the right. A null column, header or vector gives false.
            /// </summary>
            private bool IsInVisibleBounds(Rectangle headerBounds, Column column)
            {
                if (column != null && column.Header != null)
                {
                    var xw = column.Header._impl.GetVisibleXVector(column);
                    if (xw == null)
                        return false;
                    xw = new Header.Impl.XVector(xw.X + headerBounds.X, xw.Width);

                    if (!IsRightToLeft && xw.X < headerBounds.Right && xw.X + xw.Width >= headerBounds.Left)
                        return true;

                    if (IsRightToLeft && xw.X > headerBounds.Left && xw.X + xw.Width <= headerBounds.Right)
                        return true;
                }

                return false;
            }

            /// <summary>
            /// Paints a caption for each grouped column on the group panel that meets the panel
            /// bounds. It trims off the merged-header band the same way as the column header.
            /// Unlike header captions, these use all paint parts, borders included, and the same
            /// rectangle serves as both full and visible bounds.
            /// </summary>
            internal void PaintCaptionsOnGroupPanel(PaintGroupPanelEventArgs args)
            {
                foreach (Column column in args.Header.GroupedColumns)
                {
                    Rectangle columnBounds = Helper.GetGroupedColumnBounds(this._grid, column, args.ParentRow, args.ClientBounds);
                    Rectangle clip = Rectangle.Intersect(columnBounds, args.Bounds);
                    if (clip.Height > 0 && clip.Width > 0)
                    {
                        if (column.impl.MergedColumn != null)
                        {
                            int height2 = columnBounds.Height;
                            height2 -= column.impl.MergedColumn.Height;
                            height2 = Math.Max(0, height2);

                            columnBounds.Y += columnBounds.Height - height2;
                            columnBounds.Height = height2;
                            clip.Intersect(columnBounds);
                        }

                        var e2 = new PaintColumnCaptionEventArgs(_grid, args.Header, column,
                                                                 new ProxyAppearance(column.Appearance.GetFinalCaptionAppearance()),
                                                                 new ProxyTextSettings(column.Appearance.CaptionTextSettings),
                                                                 column.Appearance.CaptionTextAlignment,
                                                                 new ProxyImageSettings(column.Appearance.CaptionImageSettings),
                                                                 column.Name, column.CaptionImage,
                                                                 column.Appearance.CaptionFont, columnBounds,
                                                                 columnBounds, clip, args.Graphics, PaintPart.All, args.Render);
                        _grid.OnPaintColumnCaption(e2);
                    }
                }
            }

            /// <summary>
            /// Paints the row's cells from the first column hit at the clip's leading edge, moving
            /// through visible columns until the indexer yields null. It then paints the cell built
            /// with no column, even when the row has no header.
            /// </summary>
            internal void PaintCells(PaintRowEventArgs args)
            {
                Header header = args.Row.Header;
                if (header != null)
                {
                    Column c = IsRightToLeft ?
                                   header._impl.HitTest(Math.Min(args.ClipBounds.Right, args.Bounds.Right)) :
                                   header._impl.HitTest(Math.Max(args.ClipBounds.X, args.Bounds.X) - args.Bounds.X);

                    while (c != null)
                    {
                        Cell cell = new Cell(args.Row, c);
                        Rectangle cellBounds = cell.VisibleBounds;
                        if (!cellBounds.Equals(Rectangle.Empty))
                        {
                            // Left to right, a cell starting past the clip's right edge means the
                            // rest of the row is outside the clip.
                            if (cellBounds.X > args.ClipBounds.Right)
                                break;
                        }

                        Rectangle cellClipBounds = Rectangle.Intersect(cellBounds, args.ClipBounds);
                        if (cellClipBounds.Width > 0 && cellClipBounds.Height > 0)
                        {
                            PaintPart partsToPaint = PaintPart.All;
                            if (!this._grid.FocusSettings.PaintFocus)
                                partsToPaint &= ~(partsToPaint & PaintPart.Focus);
                            Rectangle boundsTemp = cell.VisibleBounds;
                            Rectangle trueBounds = cell.VirtualBounds;
                            bool rtol = _grid._impl.IsRightToLeft;

                            System.Drawing.Drawing2D.GraphicsState state = null;

                            // When a cell's full rectangle starts before its visible one, the
                            // strip in between is taken out of the clip so the cell text is not
                            // drawn there. A full X of -30 clamps to 0; with a visible X of 40,
                            // the strip from 0 to 40 is excluded. The graphics state is saved
                            // first and restored after the cell is painted.
                            if (!rtol)
                            {
                                int intersect = Math.Max(0, trueBounds.X);
                                if (intersect < boundsTemp.X)
                                {
                                    Rectangle excludeRect = new Rectangle(intersect, boundsTemp.Y, boundsTemp.X - intersect, boundsTemp.Height);
                                    state = args.Graphics.Save();
                                    args.Graphics.ExcludeClip(excludeRect);
                                }
                            }
                            else
                            {
                                // Right-to-left mirror: the hidden strip runs from the visible
                                // right edge to the full right edge, capped at the client area's
                                // right.
                                Rectangle clientRect = _grid.ClientRectangle;
                                int intersect = Math.Min(clientRect.Right, trueBounds.Right);
                                if (intersect > boundsTemp.Right)
                                {
                                    int width = intersect - boundsTemp.Right;
                                    Rectangle excludeRect = new Rectangle(boundsTemp.Right, boundsTemp.Y, width, boundsTemp.Height);
                                    state = args.Graphics.Save();
                                    args.Graphics.ExcludeClip(excludeRect);
                                }
                            }

                            // The editor part is painted for the cell being edited, the hot cell,
                            // or every cell when drop buttons are always shown.
                            Cell hotCell = MouseManager.GetHotCell();
                            bool e = (_grid._impl._editingCell != null && object.Equals(_grid._impl._editingCell, cell)) ||
                                      hotCell != null && object.Equals(hotCell, cell) || _grid.EditInPlace.AlwaysShowDropButtons;
                            if (!e)
                            {
                                // With no edit in progress, an editable cell also gets the editor
                                // part while the mouse cursor is inside its full rectangle.
                                if (cell.Editable && _grid._impl._editingCell == null)
                                {
                                    var rect = cell.VirtualBounds;
                                    e = rect.Contains(_grid.PointToClient(Cursor.Position));
                                }
                            }
                            if (e)
                                partsToPaint |= PaintPart.Editor;

                            if (_grid._impl.gridAppearance.VerticalLines) partsToPaint |= PaintPart.VerticalLines;
                            if (_grid._impl.gridAppearance.HorizontalLines) partsToPaint |= PaintPart.HorizontalLines;

                            // A cell appearance stored under the key built from the row's node and
                            // the column key takes priority; otherwise the row's appearance passed
                            // in the args is used.
                            var hasCellAppearance = this._grid._impl.CellAppearance.IsSet(KeyBuilder.GetCellKey(cell._row.node, c.impl._key));

                            ProxyAppearance appCell = new ProxyAppearance(hasCellAppearance
                                ? cell.Appearance
                                : args.Appearance);
                            // The column's cell font falls back to the row font. Alignment is
                            // resolved from the column setting and the cell's data field.
                            PaintCellEventArgs e2 = new PaintCellEventArgs(_grid, cell, cell.Text, c.Appearance.CellFont ?? args.Font,
                                                                           new ProxyTextSettings(c.Appearance.CellTextSettings),
                                                                           PaintHelper.AutoAlignment(c.Appearance.CellTextAlignment, cell.DataField),
                                                                           cell.Image,
                                                                           new ProxyImageSettings(c.Appearance.CellImageSettings), appCell,
                                                                           partsToPaint, cellClipBounds, args.Render, args.Graphics, false, cell.HighlightColor, cell.HighlightForeColor);
                            _grid.OnPaintCell(e2);
                            _grid._impl.UpdateHighlightVisibleContainer(cell);

                            if (state != null)
                                args.Graphics.Restore(state);
                        }

                        c = header.VisibleColumns[c.VisibleIndex + 1];
                    }
                }

                // A cell with no column covers whatever its VisibleBounds give for the row. It is
                // painted with centered alignment and no font, text or image settings.
                Cell dCell = new Cell(args.Row, (Column)null);
                Rectangle cellBounds2 = dCell.VisibleBounds;

                cellBounds2.Intersect(args.ClipBounds);
                if (cellBounds2.Width > 0 && cellBounds2.Height > 0)
                {
                    Appearance appearance = args.Appearance;

                    PaintPart partsToPaint = PaintPart.All;
                    if (!this._grid.FocusSettings.PaintFocus)
                        partsToPaint &= ~(partsToPaint & PaintPart.Focus);
                    // On this cell, horizontal lines are drawn only when both horizontal lines and
                    // full-size horizontal lines are enabled.
                    if (this._grid._impl.gridAppearance.HorizontalLines && gridAppearance.HorizontalFullSizeLines) partsToPaint |= PaintPart.HorizontalLines;

                    PaintCellEventArgs e2 = new PaintCellEventArgs(_grid, dCell, dCell.Text, null, null,
                                                                   ContentAlignment.MiddleCenter, dCell.Image, null, new ProxyAppearance(appearance),
                                                                   partsToPaint, cellBounds2, args.Render, args.Graphics, false, dCell.HighlightColor, dCell.HighlightForeColor);
                    _grid.OnPaintCell(e2);
                }
            }

            /// <summary>
            /// Paints the hierarchy strip for a row: the expansion-button column at the row's
            /// indent level, reaching down over its visible children, drawn only where it meets the
            /// clip.
            /// </summary>
            internal void PaintHierarchicalLines(Row row, Rectangle clipBounds, Graphics graphics)
            {
                Row nextRow = row.NextVisible;
                bool rowHasChildren = row.HasNonFilteredChildren;

                if (!rowHasChildren)
                {
                    rowHasChildren = nextRow != null && nextRow.VisibleIndex > row.VisibleIndex + 1;
                }

                Rectangle buttonBounds = Rectangle.Empty;
                GridHierarchy gridHierarchy = _grid.Hierarchy;
                // The strip's X is the indent of the level above the row, and its width is the
                // button width. In right-to-left it is mirrored against the scrollable right: a
                // right edge of 500, X 20 and width 16 give 464.
                buttonBounds.X = PaintHelper.HierarchicalIndent(_grid, row.node.RealLevel - 1);
                buttonBounds.Width = gridHierarchy.ButtonWidth;

                if (this.IsRightToLeft)
                {
                    buttonBounds.X = this._scrollableContext.Bounds.Right - (buttonBounds.X + buttonBounds.Width);
                }

                if (gridHierarchy.ButtonBehaviour != ExpansionButtonBehaviour.HideAlways)
                {
                    buttonBounds.Y = row.Bounds.Y;
                    Header header = _grid.Headers[0];
                    if (header != null)
                    {
                        // The strip never starts above the first header's height, so it does not
                        // overlap the header area.
                        buttonBounds.Y = Math.Max(header.Height, buttonBounds.Y);
                    }

                    // The strip reaches down to the bottom of the row VisibleIndex +
                    // TotalVisibleChildren positions down (index 3 with 2 children gives row 5).
                    // When that row has empty bounds, it reaches the bottom of the scrollable
                    // layout.
                    int nextLevelOffset = row.VisibleIndex + row.node.TotalVisibleChildren;
                    Row nextLevelRow = _grid.Rows[nextLevelOffset];
                    if (nextLevelRow.Bounds != Rectangle.Empty)
                    {
                        buttonBounds.Height = nextLevelRow.Bounds.Bottom - buttonBounds.Top;
                    }
                    else
                    {
                        buttonBounds.Height = _grid._impl.GridLayout.ScrollableLayout.Bounds.Bottom - buttonBounds.Top;
                    }

                    // rowButtonBounds is the part of the strip level with the row itself;
                    // buttonBounds is the full strip and buttonBounds2 the clipped strip.
                    Rectangle rowButtonBounds = buttonBounds;
                    rowButtonBounds.Height = row.Bounds.Height;

                    Rectangle buttonBounds2 = buttonBounds;
                    buttonBounds2.Intersect(clipBounds);
                    if (buttonBounds2.Width > 0 && buttonBounds2.Height > 0)
                    {
                        PaintPart partsToPaint = PaintPart.Background;
                        partsToPaint |= gridHierarchy.EnableHierarchicalLines ? PaintPart.HierarchicalLines : 0;

                        if (gridHierarchy.ButtonBehaviour != ExpansionButtonBehaviour.HideAlways)
                        {
                            // ShowAlways always adds the button. HideWhenNoChildren adds it only
                            // when the row has children that are not filtered out.
                            if (gridHierarchy.ButtonBehaviour == ExpansionButtonBehaviour.ShowAlways)
                            {
                                partsToPaint |= PaintPart.ExpansionButton;
                            }
                            else if (gridHierarchy.ButtonBehaviour == ExpansionButtonBehaviour.HideWhenNoChildren)
                            {
                                if (row.HasNonFilteredChildren)
                                {
                                    partsToPaint |= PaintPart.ExpansionButton;
                                }
                            }
                        }

                        PaintHierarchyEventArgs e = new PaintHierarchyEventArgs(_grid, row, rowButtonBounds, buttonBounds, buttonBounds2,
                                                                                partsToPaint, graphics, _grid._impl.Render);
                        _grid.OnPaintHierarchy(e);
                    }
                }
            }

            internal void PaintEmptySpace(Rectangle bounds, Rectangle clipBounds, Graphics graphics)
            {
            }

            /// <summary>
            /// Builds the row paint args with the render's default font, the row's appearance and
            /// the row-selector appearance for its bounds. PaintCells is passed as the callback
            /// that draws the cells within the row paint event.
            /// </summary>
            internal void PaintRow(Row row, Rectangle rowBounds, Rectangle clipBounds, Graphics graphics)
            {
                PaintPart partsToPaint = PaintPart.All;
                if (!this._grid.FocusSettings.PaintFocus)
                    partsToPaint &= ~(partsToPaint & PaintPart.Focus);
                if (_grid.Appearance.HorizontalLines)
                    partsToPaint |= PaintPart.HorizontalLines;

                Appearance rowSelectorAppearance = Helper.GetRowSelectorAppearance(this._grid, row.RowSelectorBounds);
                PaintRowEventArgs e = new PaintRowEventArgs(_grid, row, _grid._impl.Render.DefaultFont,
                                                            new ProxyAppearance(row.Appearance), new ProxyAppearance(rowSelectorAppearance), rowBounds,
                                                            Rectangle.Empty, clipBounds, this._grid.ClientRectangle, graphics, this._grid._impl.Render, partsToPaint, PaintCells);
                _grid.OnPaintRow(e);
            }

            /// <summary>
            /// Paints a group row. When the row is a group with a matching column in its header,
            /// the caption reads the column name and the row's text for that column. Otherwise the
            /// caption is an empty string and the column is null.
            /// </summary>
            internal void PaintGroupRow(Row row, Rectangle rowBounds, Rectangle clipBounds, Graphics graphics)
            {
                PaintPart partsToPaint = PaintPart.All;
                if (!this._grid.FocusSettings.PaintFocus)
                    partsToPaint &= ~(partsToPaint & PaintPart.Focus);
                if (_grid.Appearance.HorizontalLines)
                    partsToPaint |= PaintPart.HorizontalLines;

                Header header = row.Header;
                // A non-group row, or one whose accessor is not a GroupDataAccessor, gets no
                // group, no column and a null group value.
                GroupDataAccessor group = row.IsGroup ? row.DataAccessor as GroupDataAccessor : null;

                StringBuilder sb = new StringBuilder();
                string value;

                Column column = null;
                if (header != null && group != null)
                {
                    column = header[group.GroupId];
                    if (column != null)
                    {
                        value = row[column].Text;
                        sb.AppendFormat("Group by column: '{0}' Value: '{1}'", column.Name, value ?? string.Empty);
                    }
                }

                Appearance rowSelector = Helper.GetRowSelectorAppearance(this._grid, row.RowSelectorBounds);

                PaintGroupRowEventArgs e = new PaintGroupRowEventArgs(_grid, row, _grid._impl.Render.DefaultFont,
                                                                      new ProxyAppearance(row.Appearance), new ProxyAppearance(rowSelector), rowBounds,
                                                                      clipBounds, this._grid.ClientRectangle, graphics, this._grid._impl.Render, partsToPaint,
                                                                      _grid.Appearance.GroupRowsImageSettings,
                                                                      _grid.Appearance.GroupRowsTextSettings,
                                                                      _grid.Appearance.GroupRowsTextAlignment,
                                                                      null, sb.ToString(), false,
                                                                      column, group != null ? group.GroupValue : null);
                _grid.OnPaintGroupRow(e);
            }

            /// <summary>
            /// Draws the lasso only when lasso selection is on and the mouse manager reports a
            /// non-empty lasso. The fill is clipped to the paint clip, while the frame is drawn
            /// around the full lasso.
            /// </summary>
            internal void PaintLassoSelection(Rectangle clipBounds, Graphics graphics)
            {
                if (_grid.Selection.LassoSelectionEnabled)
                {
                    var lassoBounds = MouseManager.LassoBounds;
                    if (lassoBounds.Width > 0 && lassoBounds.Height > 0)
                    {
                        var lassoColor = _grid.Selection.LassoSelectionColor;

                        // A theme, when set, replaces the selection's own lasso colour.
                        if (Theme != null)
                        {
                            lassoColor = Theme.Renderers.GridRenderer.Appearance.LassoSelectionColor;
                        }

                        using (Brush lasso = new SolidBrush(lassoColor))
                        {
                            var clip = lassoBounds;
                            clip.Intersect(clipBounds);

                            graphics.FillRectangle(lasso, clip);
                        }

                        // The frame uses the same colour with alpha forced to 255, so it is opaque
                        // while the fill keeps the colour's alpha.
                        using (Pen lassoFrame = new Pen(Color.FromArgb(255, lassoColor)))
                        {
                            graphics.DrawRectangle(lassoFrame, lassoBounds);
                        }
                    }
                }
            }

            /// <summary>
            /// Measuring goes through the same OnPaintCell path as painting, so the paint handler
            /// also answers measurement requests carrying these args.
            /// </summary>
            internal void MeasureCellAsPaintCall(PaintCellEventArgs args)
            {
                _grid.OnPaintCell(args);
            }

            public Theme Theme
            {
                get
                {
                    return _theme;
                }
                set
                {
                    // Only a change of reference does anything. The handler for default-theme
                    // changes is moved from the old theme to the new one only when either is the
                    // default theme, so the grid repaints when the default changes. A redraw is
                    // requested only while the control has a live handle.
                    if (!ReferenceEquals(_theme, value))
                    {
                        if (_theme is Theme.DefaultTheme) Theme.DefaultThemeChanged -= OnDefaultThemeChanged;
                        _theme = value;
                        if (_theme is Theme.DefaultTheme) Theme.DefaultThemeChanged += OnDefaultThemeChanged;

                        if (_grid.IsHandleCreated && !_grid.IsDisposed)
                        {
                            _grid.Invalidate();
                        }
                    }
                }
            }

            /// <summary>
            /// Repaints when the default theme changes, skipping a disposed grid or one with no
            /// handle yet.
            /// </summary>
            private void OnDefaultThemeChanged(object sender, EventArgs e)
            {
                if (!_grid.IsDisposed && _grid.IsHandleCreated)
                {
                    _grid.Invalidate();
                }
            }

            public bool CanCurrentChange
            {
                get { return _canCurrentChange; }
                set { _canCurrentChange = value; }
            }

            internal BindingListAddHandler CurrentAddHandler
            {
                get { return _currentAddHandler; }
            }

            internal IList<Row> BoundRows
            {
                // Rows come from the list handler only when exactly one non-null handler exists;
                // any other case returns the shared empty collection.
                get { return ((_listHandlers == null) || (_listHandlers.Length != 1) || (_listHandlers[0] == null)) ? _emptyCollection : _listHandlers[0].BoundRows; }
            }

            public object DataSource
            {
                get
                {
                    object dataSource = null;
                    // When the dispatcher needs synchronization, the field is read inside a
                    // synchronous dispatched task; a null dispatcher reads it directly.
                    var dispatcher = _grid._impl.ScrollableContext.Dispatcher;

                    if (dispatcher?.SynchronizationRequired == true)
                    {
                        dispatcher.SyncDispatch(
                            new DelegateTask(() =>
                            {
                                dataSource = _dataSource;
                            })
                        );
                    }
                    else
                    {
                        dataSource = _dataSource;
                    }

                    return dataSource;
                }
            }

            public string DataMember
            {
                get
                {
                    string dataMember = null;
                    // Same dispatcher rule as DataSource.
                    var dispatcher = _grid._impl.ScrollableContext.Dispatcher;

                    if (dispatcher?.SynchronizationRequired == true)
                    {
                        dispatcher.SyncDispatch(
                            new DelegateTask(() =>
                            {
                                dataMember = _dataMember;
                            })
                        );
                    }
                    else
                    {
                        dataMember = _dataMember;
                    }

                    return dataMember;
                }
            }

            public GridDataConnection DataConnection
            {
                // Created on first access and reused after that.
                get { return _dataConnection ?? (_dataConnection = new GridDataConnection(_grid)); }
            }

            /// <summary>
            /// Asks each non-null list handler in turn for the node's index and stops at the first
            /// one that is 0 or more. Returns -1 for a null node, no handlers, or no handler that
            /// knows the node.
            /// </summary>
            public int GetDataRowIndex(Node node)
            {
                int result = -1;
                if (_listHandlers != null)
                {
                    foreach (Node.BindingListHandler handler in _listHandlers)
                    {
                        if (handler != null)
                        {
                            result = node != null ? handler.GetNodeIndex(node) : -1;
                            if (result >= 0) break;
                        }
                    }
                }

                return result;
            }

            public void BeginInit()
            {
                // While this flag is set, SafeSetDataSource stores the source without rebuilding
                // columns or content.
                _initializing = true;
            }

            public void EndInit()
            {
                // Content is rebuilt from the stored source every time, whether or not anything
                // changed during initialization.
                _initializing = false;
                RebuildContent(_dataSource, _dataMember);
            }

            /// <summary>
            /// Runs the data-source change synchronously through the dispatcher when
            /// synchronization is needed, and on the calling thread otherwise.
            /// </summary>
            public void SetDataSource(object dataSource, string dataMember, bool design)
            {
                var dispatcher = _grid._impl.ScrollableContext.Dispatcher;
                if (dispatcher?.SynchronizationRequired == true)
                {
                    dispatcher.SyncDispatch(new DelegateTask(() => SafeSetDataSource(dataSource, dataMember, design)));
                }
                else SafeSetDataSource(dataSource, dataMember, design);
            }

            /// <summary>
            /// Applies a data-source change between BeginUpdate and EndUpdate. Design mode rebuilds
            /// columns and stores the source without rebuilding content. At run time outside
            /// initialization, it may auto-generate columns and rebuilds content on any change or a
            /// pending force. During initialization it only stores the source and notes whether a
            /// rebuild is due.
            /// </summary>
            private void SafeSetDataSource(object dataSource, string dataMember, bool design)
            {
                _grid.BeginUpdate();
                if (design)
                {
                    if (!_initializing)
                    {
                        ReBuildColumns(dataSource, dataMember);
                    }

                    _dataSource = dataSource;
                    _dataMember = dataMember;
                }
                else if (!_initializing)
                {
                    // Columns are generated from the source only when the grid has no headers and
                    // auto-generation is on.
                    if (_grid.Headers.Count == 0 && _grid.Headers.AutoGenerate)
                    {
                        ReBuildColumns(dataSource, dataMember);
                    }

                    // Going from no source to no source only records the member, without a
                    // rebuild.
                    if (_dataSource == null && dataSource == null)
                    {
                        _dataMember = dataMember;
                    }
                    else
                    {
                        // A rebuild happens when the source or member changed, or when a change
                        // made during initialization left the force flag set. The flag is cleared
                        // either way.
                        if (_dataSource != dataSource || _dataMember != dataMember || _forceRebuildContent)
                        {
                            _dataSource = dataSource;
                            _dataMember = dataMember;
                            RebuildContent(dataSource, dataMember);
                        }
                        _forceRebuildContent = false;
                    }
                }
                else
                {
                    // A change during initialization sets the force flag, so the next runtime call
                    // rebuilds even if it passes the same source and member.
                    if (_dataSource != dataSource || _dataMember != dataMember)
                    {
                        _forceRebuildContent = true;
                    }

                    _dataSource = dataSource;
                    _dataMember = dataMember;
                }
                _grid.EndUpdate();
            }
        }
    }
}
