/*
 * Paints the grid's inner parts by working out rectangles for the column panel, header spacing,
 * captions, grouped captions, cells, hierarchy strips and rows, then handing each one to the
 * grid's OnPaint... methods in event-argument objects. Each painter turns the area it gets into
 * smaller areas and skips any part whose overlap with the clip rectangle has no width or height.
 * The same implementation class also binds to a data source through the form's BindingContext and
 * keeps data rows, grid nodes and the binding manager's position in step. The DataSource,
 * DataMember and Filter setters are sent through the dispatcher when the caller is on the wrong
 * thread. The class also reads the window's update region and releases its timers when disposed.
 */
#region Imports

using System;
using Cysavan.Net.Internal;
using System.Drawing;

#endregion

#pragma warning disable 1591

namespace Cysavan.Net.Ui
{
    public partial class Grid
    {
        internal sealed partial class Impl : IDisposable
        {
            /// <summary>
            /// Splits the header's column-panel area into a strip for the expansion button, a
            /// captions area to its right, and an empty area after the last visible column, then
            /// raises the grid's column-panel paint with all three.
            /// </summary>
            internal void PaintColumnPanel(PaintHeaderEventArgs e)
            {
                Rectangle bounds = e.Bounds;
                Rectangle clip = e.ClipBounds;

                // When grouping is on, the group panel sits at the top of the header bounds. The
                // column panel starts below it and the clip is cut down to match, so a clip that
                // only covers the group panel ends up empty and nothing is painted.
                if (e.Header.GroupingEnabled && e.Header.GroupPanelHeight > 0)
                {
                    var groupBounds = e.Bounds;
                    groupBounds.Height = e.Header.GroupPanelHeight;
                    bounds.Height -= groupBounds.Height;
                    bounds.Y = groupBounds.Bottom;

                    clip = Rectangle.Intersect(clip, bounds);
                }

                if (clip.Width > 0 && clip.Height > 0)
                {
                    // The captions area starts one expansion-button width to the right of the
                    // panel. For example, with bounds X 0 and a button width of 16, captions start
                    // at X 16 and are 16 pixels narrower.
                    var buttonWidth = grid.Hierarchy.ButtonWidth;
                    var capt = bounds;
                    capt.X += buttonWidth;
                    capt.Width -= buttonWidth;

                    Rectangle hierarchyBounds = bounds;
                    hierarchyBounds.Width = buttonWidth;

                    // If the button strip begins inside a visible row selector, it is moved right
                    // to the selector's edge and made narrower by the same amount. For example,
                    // with the strip at X 10, width 16, and a selector 20 wide, the difference is
                    // 10, so the strip becomes X 20, width 6.
                    if (grid.RowSelector.Visible && hierarchyBounds.X < grid.RowSelector.Width)
                    {
                        var diff = grid.RowSelector.Width - hierarchyBounds.X;
                        hierarchyBounds.Width -= diff;
                        hierarchyBounds.X += diff;
                    }

                    var key = e.Header.VisibleColumns[e.Header.VisibleColumns.Count - 1];
                    var vector = key != null ? (e.Header.impl).GetVisibleXVector(key) : null;
                    var emptyPart = capt;

                    // The empty area begins at the captions left plus the right end of the last
                    // visible column, capped at the captions right, and its width is never
                    // negative. For example, with captions from 16 to 400 and a last column at X
                    // 100, width 50, the empty area runs from X 166 with width 234.
                    if (vector != null)
                    {
                        emptyPart.X += Math.Min(capt.Right, vector.X + vector.Width);
                        emptyPart.Width = Math.Max(0, capt.Right - emptyPart.X);
                    }

                    // Flags are PaintPart.All, and the appearance wraps the header's ColumnPanel
                    // appearance, so any subscriber to OnPaintColumnPanel decides what is actually
                    // drawn.
                    PaintColumnPanelEventArgs aaa = new PaintColumnPanelEventArgs(
                        source: grid,
                        header: e.Header,
                        parentRow: e.ParentRow,
                        appearance: new Internal.ProxyAppearance(e.Header.Appearance.ColumnPanel, null),
                        expansionButtonArea: hierarchyBounds,
                        captionsArea: capt,
                        emptyArea: emptyPart,
                        clipBounds: clip,
                        graphics: e.Graphics,
                        render: grid.impl.Render,
                        paintFlags: PaintPart.All
                    );

                    grid.OnPaintColumnPanel(aaa);
                }
            }

            /// <summary>
            /// Paints a header block in order: its top spacing, the header itself, then its bottom
            /// spacing. Returns the clip rectangle with everything above the block's bottom
            /// removed, so the caller can go on painting below it.
            /// </summary>
            internal Rectangle PaintHeaderWithRowSelector(Header header, Row parentRow, Rectangle bounds, Rectangle clipBounds
                , System.Drawing.Graphics graphics
            )
            {
                // The visibility test stretches the bounds left to X 0 so the row-selector column
                // counts too. If even that misses the clip, the clip comes back unchanged.
                Rectangle rectangle = bounds;
                rectangle.Width += rectangle.X;
                rectangle.X = 0;

                if (!rectangle.IntersectsWith(clipBounds))
                {
                    return clipBounds;
                }

                Rectangle headerbounds = bounds;
                // The header's own height leaves out the top and bottom spacing. It is moved down
                // by the top spacing only when that spacing is positive.
                headerbounds.Height -= (header.Spacing.Top + header.Spacing.Bottom);

                var rowSelector = grid.RowSelector;
                var rowSelectorWidth = rowSelector.Visible ? rowSelector.Width : 0;

                if (header.Spacing.Top > 0)
                {
                    // The spacing strip checked against the clip begins at the row selector's
                    // width or bounds.X, whichever is larger. The area passed to PaintEmptySpace
                    // covers the full client width to the right of the selector.
                    Rectangle headerTopSpacing = new Rectangle(Math.Max(rowSelectorWidth, bounds.X), bounds.Y, bounds.Width, header.Spacing.Top);

                    var tClip = Rectangle.Intersect(headerTopSpacing, clipBounds);

                    if (tClip.Height > 0 && tClip.Width > 0)
                    {
                        PaintEmptySpace(new Rectangle(rowSelectorWidth, bounds.Y, grid.ClientRectangle.Width - rowSelectorWidth, header.Spacing.Top), tClip, graphics);
                    }

                    headerbounds.Y += header.Spacing.Top;
                }

                // The header clip is also stretched to X 0 before it is cut down to the clip,
                // matching the visibility test above.
                Rectangle rClip = headerbounds;
                rClip.Width += rClip.X;
                rClip.X = 0;

                rClip.Intersect(clipBounds);

                if (rClip.Width > 0 && rClip.Height > 0)
                {
                    PaintHeader(headerbounds, rClip, header, parentRow, graphics);
                }

                if (header.Spacing.Bottom > 0)
                {
                    Rectangle headerBottomSpacing = new Rectangle(Math.Max(rowSelectorWidth, bounds.X), headerbounds.Bottom, bounds.Width, header.Spacing.Bottom);

                    var bClip = Rectangle.Intersect(headerBottomSpacing, clipBounds);

                    if (bClip.Height > 0 && bClip.Width > 0)
                    {
                        PaintEmptySpace(new Rectangle(rowSelectorWidth, headerbounds.Bottom, grid.ClientRectangle.Width - rowSelectorWidth, header.Spacing.Bottom),
                            headerBottomSpacing, graphics);
                    }

                    // After the bottom spacing, headerbounds is moved onto the spacing strip, so
                    // its Bottom is the bottom of the whole block, spacing included.
                    headerbounds.Y = headerBottomSpacing.Y;
                    headerbounds.Height = headerBottomSpacing.Height;
                }

                // Moves the clip's top down to the block's bottom. For example, with a clip at Y
                // 0, height 300, and a block bottom of 40, the returned clip is Y 40, height 260.
                clipBounds.Height -= headerbounds.Bottom - clipBounds.Y;
                clipBounds.Y = headerbounds.Bottom;

                return clipBounds;
            }

            /// <summary>
            /// Passes a caption paint straight to the grid's OnPaintColumnCaption.
            /// </summary>
            internal void PaintColumnCaption(PaintColumnCaptionEventArgs args)
            {
                grid.OnPaintColumnCaption(args);
            }

            /// <summary>
            /// Paints the captions of the visible columns from left to right. It starts at the
            /// column that the header hit-test finds at the clip's left edge, given as an offset
            /// from the header's X.
            /// </summary>
            internal void PaintColumnCaptions(PaintColumnPanelEventArgs args)
            {
                Header.Impl headerInternal = args.Header.impl;
                var clipBounds = args.ClipBounds;
                var clipLeft = clipBounds.X;
                var bounds = args.Bounds;
                // Uses the clip's left or the bounds' left, whichever is greater, so hit-testing
                // never starts left of the header.
                var padding = Math.Max(clipLeft, bounds.X);
                var bounds2 = args.Bounds;
                var firstDrawColumn = headerInternal.HitTest(padding - bounds2.X);
                var col = firstDrawColumn;

                while (col != null)
                {
                    // Each column has a visible X range and a virtual X range from the header.
                    // Both are shifted by args.Bounds.X into grid coordinates. formerBounds holds
                    // the virtual range, and capFormerFullBounds holds the visible range.
                    Header.Impl.XVector capFormerVector = args.Header.impl.GetVisibleXVector(col);

                    if (capFormerVector != null && capFormerVector.Width > 0)
                    {
                        var formerBounds = args.Bounds;
                        Header.Impl.XVector capVirtualVector = args.Header.impl.GetVirtualXVector(col);

                        formerBounds.X = capVirtualVector.X;
                        formerBounds.Width = capVirtualVector.Width;

                        var capFormerFullBounds = formerBounds;
                        capFormerFullBounds.X = capFormerVector.X;
                        capFormerFullBounds.Width = capFormerVector.Width;

                        capFormerFullBounds.X = capFormerFullBounds.X + args.Bounds.X;
                        formerBounds.X = formerBounds.X + args.Bounds.X;
                        {
                            var capFormerClip = Rectangle.Intersect(capFormerFullBounds, args.ClipBounds);

                            if (capFormerClip.Width > 0 && capFormerClip.Height > 0)
                            {
                                PaintPart paintFlags = PaintPart.All;
                                // Borders are taken out of the flags for each caption painted
                                // here.
                                paintFlags = paintFlags & ~PaintPart.Borders;

                                // The part of the visible range that overlaps the virtual range is
                                // passed on as the caption's visible bounds.
                                var capFormerVisibleBounds = Rectangle.Intersect(capFormerFullBounds, formerBounds);

                                PaintColumnCaptionEventArgs pcaea = new PaintColumnCaptionEventArgs(grid: grid, header: args.Header, column: col,
                                    appearance: new Internal.ProxyAppearance(col.Appearance.CaptionColor, null),
                                    textSettings: new Internal.ProxyTextSettings(col.Appearance.CaptionTextSettings, null),
                                    captionTextAlignment: col.Appearance.CaptionTextAlignment,
                                    imageSettings: new Internal.ProxyImageSettings(col.Appearance.CaptionImageSettings, null),
                                    columnName: col.Name, captionImage: col.CaptionImage, captionFont: col.Appearance.CaptionFont,
                                    captionBounds: formerBounds, captionVirtualBounds: capFormerFullBounds,
                                    captionVisibleBounds: capFormerVisibleBounds,
                                    graphics: args.Graphics, paintFlags: paintFlags, render: args.Render);

                                // When the virtual range starts left of the visible range,
                                // Graphics.Clip is set to the visible bounds while the caption is
                                // painted, then the earlier clip is put back. This keeps drawing
                                // for the scrolled-off part out of the area to its left.
                                if (formerBounds.X < capFormerFullBounds.X)
                                {
                                    using (Region rgn = new Region(capFormerVisibleBounds))
                                    {
                                        Region r = args.Graphics.Clip;
                                        args.Graphics.Clip = rgn;
                                        grid.OnPaintColumnCaption(pcaea);
                                        args.Graphics.Clip = r;
                                    }
                                }
                                else
                                {
                                    grid.OnPaintColumnCaption(pcaea);
                                }
                            }
                        }
                    }
                    else if (capFormerVector != null)
                    {
                        if (args.ClipBounds.Right < capFormerVector.X)
                        {
                            return;
                        }
                    }
                    // Moves to the next visible column by index. The loop ends when that lookup
                    // gives null.
                    col = args.Header.VisibleColumns[col.VisibleIndex + 1];
                }
            }

            /// <summary>
            /// Paints the grouped columns' captions on the group panel in a staircase. Each caption
            /// starts 6 pixels right of the previous one's right edge and 4 pixels lower, beginning
            /// at the panel's top-left plus the text padding.
            /// </summary>
            internal void PaintCaptionsOnGroupPanel(PaintGroupPanelEventArgs args)
            {
                Rectangle bounds = args.Bounds;
                var refX = bounds.Left;
                var padding = args.TextSettings.Padding;
                int refLeft = refX + padding.Left;

                var bounds2 = args.Bounds;
                int refY = bounds2.Top;
                var padding2 = args.TextSettings.Padding;
                int topRef = refY + padding2.Top;

                var clipBounds = args.ClipBounds;

                if (clipBounds.Width > 0)
                {
                    if (args.ClipBounds.Height > 0 && args.Header.GroupedColumns.Count > 0)
                    {
                        for (int i = 0; i < args.Header.GroupedColumns.Count; i++)
                        {
                            var groupedColumn = args.Header.GroupedColumns[i];

                            // Each caption is as wide as its column and as tall as
                            // DefaultColumnCaptionHeight. For example, with left padding 3, the
                            // first caption is at X 3; if it is 80 wide, the next starts at X 89.
                            var capRect = new Rectangle(refLeft, topRef, groupedColumn.Width, args.DefaultColumnCaptionHeight);
                            var clip = Rectangle.Intersect(capRect, args.ClipBounds);

                            // The same rectangle is passed as both the caption bounds and the
                            // virtual bounds. Its overlap with the clip is the visible bounds, and
                            // the full PaintPart.All set is used.
                            var paintEvent = new PaintColumnCaptionEventArgs(grid, args.Header, groupedColumn, new Internal.ProxyAppearance(groupedColumn.Appearance.CaptionColor, null),
                                new Internal.ProxyTextSettings(groupedColumn.Appearance.CaptionTextSettings, null), groupedColumn.Appearance.CaptionTextAlignment,
                                new Internal.ProxyImageSettings(groupedColumn.Appearance.CaptionImageSettings, null), groupedColumn.Name, groupedColumn.CaptionImage,
                                groupedColumn.Appearance.CaptionFont, capRect, capRect, clip, args.Graphics, PaintPart.All, args.Render
                                );

                            grid.OnPaintColumnCaption(paintEvent);
                            refLeft = capRect.Right + 6;
                            topRef += 4;
                        }
                    }
                }
            }

            /// <summary>
            /// Paints a row's cells column by column, then paints one more cell built with a null
            /// column, using the row's appearance.
            /// </summary>
            internal void PaintCells(PaintRowEventArgs args)
            {
                Header header = args.Row.Header;

                #region cells
                if (header != null)
                {
                    Header.Impl headerInternal = header.impl;

                    var clipBounds = args.ClipBounds;
                    var clipLeft = clipBounds.X;
                    var bounds = args.Bounds;
                    var padding = Math.Max(clipLeft, bounds.X);
                    var bounds2 = args.Bounds;
                    // The first column comes from hit-testing the clip's left edge, given as an
                    // offset from the row bounds. Columns left of the clip are never visited.
                    var firstDrawColumn = headerInternal.HitTest(padding - bounds2.X);
                    var col = firstDrawColumn;

                    while (col != null)
                    {
                        var cell = new Cell(args.Row, col);
                        var cellbounds = cell.VisibleBounds;

                        // Stops at the first cell that begins right of the clip. A cell with empty
                        // visible bounds does not stop the loop; it just gets an empty clip and is
                        // skipped.
                        if (!Rectangle.Empty.Equals(cellbounds) && cellbounds.X > args.ClipBounds.Right)
                        {
                            break;
                        }

                        var cellClip = Rectangle.Intersect(cellbounds, args.ClipBounds);

                        if (cellClip.Width > 0 && cellClip.Height > 0)
                        {
                            PaintPart paintFlags = PaintPart.All;

                            if (!grid.FocusSettings.PaintFocus)
                            {
                                paintFlags = paintFlags & ~PaintPart.Focus;
                            }

                            var celVisiblebounds = cell.VisibleBounds;
                            var cellVirtualbounds = cell.VirtualBounds;
                            // If the cell's virtual left, clamped at 0, lies left of its visible
                            // left, that gap is excluded from the clip. The graphics state is
                            // saved first and restored after the cell is painted, so the exclusion
                            // does not carry over to later cells.
                            var refLeft = Math.Max(0, cellVirtualbounds.X);
                            System.Drawing.Drawing2D.GraphicsState state = null;

                            if (refLeft < celVisiblebounds.X)
                            {
                                Rectangle exluded = new Rectangle(refLeft, celVisiblebounds.Y, celVisiblebounds.X - refLeft, celVisiblebounds.Height);
                                state = args.Graphics.Save();
                                args.Graphics.ExcludeClip(exluded);
                            }

                            // The editor part is painted when: this cell is the one being edited;
                            // drop buttons are always shown; or nothing is being edited, the cell
                            // is editable and the mouse pointer lies inside the cell's virtual
                            // bounds.
                            bool cellEdit = (grid.impl.editingCell != null && object.Equals(grid.impl.editingCell, cell)) || grid.EditInPlace.AlwaysShowDropButtons;

                            if (!cellEdit && cell.Editable && grid.impl.editingCell == null)
                            {
                                var vb = cell.VirtualBounds;
                                cellEdit = vb.Contains(grid.PointToClient(System.Windows.Forms.Cursor.Position));
                            }

                            if (cellEdit)
                            {
                                paintFlags = paintFlags | PaintPart.Editor;
                            }

                            // A cell appearance stored under this row-node and column key takes
                            // priority. Otherwise the row's appearance from the arguments is used.
                            // The font falls back to the row font when the column has no cell
                            // font.
                            bool customAppearance = grid.impl.CellAppearance.IsSet(Internal.KeyBuilder.GetCellKey(cell.row.node, col.impl.key));

                            Internal.ProxyAppearance cellAppearance = new Internal.ProxyAppearance(customAppearance ? cell.Appearance : args.Appearance, null);
                            PaintCellEventArgs pa = new PaintCellEventArgs(grid, cell: cell,
                                text: cell.Text, font: col.Appearance.CellFont ?? args.Font,
                                textSettings: new Internal.ProxyTextSettings(col.Appearance.CellTextSettings, null),
                                captionTextAlignment: PaintHelper.AutoAlignment(col.Appearance.CellTextAlignment, cell.DataField),
                                image: cell.Image, imageSettings: new Internal.ProxyImageSettings(col.Appearance.CellImageSettings, null),
                                appearance: cellAppearance, paintFlags: paintFlags, bounds: cellClip, render: args.Render,
                                graphics: args.Graphics, contentScaling: false
                            );
                            this.grid.OnPaintCell(pa);
                            // Called after each painted cell so the grid's highlight tracking can
                            // take account of it.
                            grid.impl.UpdateHighlightVisibleContainer(cell);
                            if (state != null)
                            {
                                args.Graphics.Restore(state);
                            }
                        }

                        col = header.VisibleColumns[col.VisibleIndex + 1];
                    }
                }
                #endregion

                #region dummy
                {
                    // The extra cell has no column. It is painted only where its visible bounds
                    // overlap the clip, centered, with no font, text settings or image settings.
                    Cell cell = new Cell(args.Row, null);
                    var visBounds = cell.VisibleBounds;
                    visBounds.Intersect(args.ClipBounds);

                    if (visBounds.Width > 0 && visBounds.Height > 0)
                    {
                        Appearance appearance = args.Appearance;

                        PaintPart paintFlags = PaintPart.All;

                        if (!grid.FocusSettings.PaintFocus)
                        {
                            paintFlags = paintFlags & ~PaintPart.Focus;
                        }

                        PaintCellEventArgs paw = new PaintCellEventArgs(grid, cell,
                            cell.Text, null, null, ContentAlignment.MiddleCenter, cell.Image, null,
                            new Internal.ProxyAppearance(appearance, null),
                            paintFlags, visBounds, args.Render, args.Graphics, false);
                        this.grid.OnPaintCell(paw);
                    }
                }
                #endregion
            }

            /// <summary>
            /// Paints the hierarchy strip for a row. The strip sits at the indent for the row's
            /// parent level, is one button wide, and reaches from the row down to its last visible
            /// descendant. Nothing is painted when expansion buttons are set to HideAlways.
            /// </summary>
            internal void PaintHierarchicalLines(Row row, Rectangle clipBounds, System.Drawing.Graphics graphics)
            {
                Rectangle rect = Rectangle.Empty;

                var Hierarchy = grid.Hierarchy;
                rect.X = PaintHelper.HierarchicalIndent(grid, row.Level - 1);
                rect.Width = Hierarchy.ButtonWidth;

                if (!ExpansionButtonBehaviour.HideAlways.Equals(Hierarchy.ButtonBehaviour))
                {
                    rect.Y = row.Bounds.Y;

                    Header header = grid.Headers[0];

                    if (header != null)
                    {
                        // The strip never starts above the bottom of the first header, so rows
                        // scrolled under the header do not draw lines over it.
                        rect.Y = Math.Max(header.Height, rect.Y);
                    }

                    // The last descendant's visible index is the row's index plus its count of
                    // visible children. For example, row 5 with 3 visible descendants ends at row
                    // 8.
                    var lastChildIndex = row.VisibleIndex + row.node.TotalVisibleChildren;
                    var lastRow = grid.Rows[lastChildIndex];

                    // If that row has no bounds, the strip reaches the bottom of the scrollable
                    // layout instead.
                    if (lastRow.Bounds != Rectangle.Empty)
                    {
                        rect.Height = lastRow.Bounds.Bottom - rect.Top;
                    }
                    else
                    {
                        rect.Height = grid.impl.GridLayout.ScrollableLayout.Bounds.Bottom - rect.Top;
                    }

                    // bounds covers only the row's own height within the strip, while rect is the
                    // whole strip. Both are passed on, so the button can sit beside the row while
                    // lines run down the full strip.
                    var bounds = rect;
                    bounds.Height = row.Bounds.Height;

                    var clip = rect;
                    clip.Intersect(clipBounds);

                    if (clip.Width > 0 && clip.Height > 0)
                    {
                        // The background is always painted, and lines are added when enabled. The
                        // button is added for ShowAlways, or for HideWhenNoChildren when the row
                        // has children that are not filtered out.
                        PaintPart paintFlags = PaintPart.Background;

                        paintFlags |= Hierarchy.EnableHierarchicalLines ? PaintPart.HierarchicalLines : 0;

                        if (!ExpansionButtonBehaviour.HideAlways.Equals(Hierarchy.ButtonBehaviour))
                        {
                            if (ExpansionButtonBehaviour.ShowAlways.Equals(Hierarchy.ButtonBehaviour))
                            {
                                paintFlags |= PaintPart.ExpansionButton;
                            }
                            else if (ExpansionButtonBehaviour.HideWhenNoChildren.Equals(Hierarchy.ButtonBehaviour) && row.HasNonFilteredChildren)
                            {
                                paintFlags |= PaintPart.ExpansionButton;
                            }
                        }

                        PaintHierarchyEventArgs arg = new PaintHierarchyEventArgs(grid, row, bounds, rect, clip, paintFlags, graphics, grid.impl.Render);
                        grid.OnPaintHierarchy(arg);
                    }
                }
            }

            /// <summary>
            /// Has an empty body, so the spacing areas requested by PaintHeaderWithRowSelector get
            /// no drawing from it.
            /// </summary>
            internal void PaintEmptySpace(Rectangle bounds, Rectangle clipBounds, System.Drawing.Graphics graphics)
            {

            }

            /// <summary>
            /// Raises the grid's row paint with the default render font, the row's appearance and
            /// the given bounds, and with Rectangle.Empty as the second rectangle. Focus is taken
            /// out of the flags when focus painting is off.
            /// </summary>
            internal void PaintRow(Row row, Rectangle rowBounds, Rectangle clipBounds, System.Drawing.Graphics graphics)
            {
                PaintPart paintFlags = PaintPart.All;

                if (!grid.FocusSettings.PaintFocus)
                {
                    paintFlags &= ~PaintPart.Focus;
                }

                PaintRowEventArgs e = new PaintRowEventArgs(grid, row, grid.impl.Render.DefaultFont, new Internal.ProxyAppearance(row.Appearance, null), rowBounds, Rectangle.Empty, clipBounds, graphics, grid.impl.Render, paintFlags);
                grid.OnPaintRow(e);
            }

            /// <summary>
            /// Measuring goes through the same OnPaintCell path, so whatever handles painting also
            /// handles measuring.
            /// </summary>
            internal void MeasureCellAsPaintCall(PaintCellEventArgs args)
            {
                grid.OnPaintCell(args);
            }

            #region IImpl Members

            /// <summary>
            /// Repaints the grid without invalidating child controls, then raises the
            /// appearance-changed event. The header variant below does the same.
            /// </summary>
            public void FireAppearanceChanged()
            {
                grid.Invalidate(false);
                grid.OnAppearanceChanged();
            }

            public void FireAppearanceHeaderChanged()
            {
                grid.Invalidate(false);
                grid.OnAppearanceChanged();
            }

            /// <summary>
            /// Ends any modal editor session, when an editor service is present.
            /// </summary>
            public void StopEdit()
            {
                if (this.editorService != null)
                {
                    this.editorService.StopModal();
                }
            }

            /// <summary>
            /// Sends every message to the default window procedure without changing it.
            /// </summary>
            private static IntPtr CustomWndProc(IntPtr hWnd, uint msg, IntPtr wParam
                      , IntPtr lParam
            )
            {
                return Internal.NativeUnsafeMethods.DefWindowProc(hWnd, msg, wParam, lParam);
            }

            #endregion

            #region IDisposable Members

            /// <summary>
            /// Releases the current tracker session and detaches each timer's Tick handler before
            /// disposing it, so a tick already queued does not reach this object.
            /// </summary>
            public void Dispose()
            {
                Internal.ComponentTracker.Session.Current.Release();
                this.invalidateTimer.Tick -= this.OnInvalidateTimerTick;
                this.invalidateTimer.Dispose();
                this.invalidateCleanTimer.Tick -= this.OnInvalidateCleanTimerTick;
                this.invalidateCleanTimer.Dispose();
            }

            #endregion

            #region Public Properties


            /// <summary>
            /// Gives the first header's area: to the right of the row selector when it is visible,
            /// across the rest of the client width, and one header tall from the top. Gives
            /// Rectangle.Empty when there are no headers.
            /// </summary>
            public Rectangle HeaderBounds
            {
                get
                {
                    if (this.HeaderCollection.Count > 0)
                    {
                        var headerHight = this.HeaderCollection[0].Height;
                        var rowSelectorWidth = grid.RowSelector.Visible ? grid.RowSelector.Width : 0;

                        return new Rectangle(rowSelectorWidth, 0, grid.ClientRectangle.Width - rowSelectorWidth, headerHight);
                    }
                    return Rectangle.Empty;
                }
            }

            internal Grid.GridMouseManager MouseManager
            {
                get
                {
                    return this.gridMouseManager;
                }
            }

            #endregion

            #region Context Provider Members

            public PrivateContext FixedContext
            {
                get { return this.fixedContext; }
            }

            public GridLayout GridLayout
            {
                get { return gridLayout; }
            }

            public PrivateContext ScrollableContext
            {
                get { return this.scrollableContext; }
            }

            [System.ComponentModel.Browsable(false)]
            public IRender Render
            {
                get { return this.render; }
                set
                {
                    this.render = value;
                }
            }

            public HeaderCollection HeaderCollection
            {
                get { return this.headerCollection; }
            }

            public ScrollManager ScrollManager
            {
                get
                {
                    return this.scrollManager;
                }
            }

            /// <summary>
            /// When the dispatcher reports that synchronization is required, the filter is set
            /// inside a synchronous dispatch. Both the field and the scrollable context get the
            /// same filter.
            /// </summary>
            public IFilter Filter
            {
                get
                {
                    return this.filter;
                }
                set
                {
                    var dispathcer = Cysavan.Net.Threading.DispatcherProvider.Dispatcher;

                    if (dispathcer.SynchronizationRequired)
                    {
                        dispathcer.SyncDispatch(new Cysavan.Net.Threading.DelegateTask(() =>
                                    {
                                        this.filter = value;
                                        this.scrollableContext.Filter = value;
                                    }));
                    }
                    else
                    {
                        this.filter = value;
                        this.scrollableContext.Filter = value;
                    }
                }
            }

            #endregion

            #region Misc Propeties

            public PropertyRows Rows
            {
                get { return this.rows; }
            }

            public PropertyCells Cells
            {
                get { return this.cells; }
            }

            public PropertyAppearance CellAppearance
            {
                get { return cellAppearance; }
            }

            public PropertyAppearance CellAppearanceInRows
            {
                get { return cellAppearanceInRows; }
            }

            internal NavigationMode Navigation
            {
                get { return this.navigationMode; }
                set { this.navigationMode = value; }
            }

            public MouseWheelBehaviour MouseWheelBehaviour
            {
                get { return this.mouseWheelBehaviour; }
                set { this.mouseWheelBehaviour = value; }
            }

            internal FocusMode FocusMode
            {
                get { return this.focusMode; }
                set { this.focusMode = value; }
            }

            public bool PaintFocus
            {
                get { return paintFocus; }
                set { paintFocus = value; }
            }

            internal Color FocusColor
            {
                get { return this.focusColor; }
                set { this.focusColor = value; }
            }

            public Color SelectionColor
            {
                get { return this.selectionColor; }
                set { this.selectionColor = value; }
            }

            public PropertyContainer<Object> RowTags
            {
                get
                {
                    return rowTags;
                }
            }

            #endregion

            #region Notifications

            internal void NotifyColumnAppearanceChanged()
            {
            }

            internal void NotifyGroupPanelAppearanceChanged()
            {
            }

            /// <summary>
            /// Raises the internal focused-row event only when something is subscribed, passing the
            /// previous and new rows.
            /// </summary>
            internal void FireFocusedRowChanged(Row prevRow, Row newRow)
            {
                if (this.grid.impl.internalFocusedRowChanged != null)
                {
                    this.grid.impl.internalFocusedRowChanged(this.grid, new FocusedRowEventArgs(this.grid, prevRow, newRow));
                }
            }

            /// <summary>
            /// Pushes the header collection's horizontal scroll position, maximum scroll width and
            /// page width to the scroll manager, then repaints.
            /// </summary>
            private void OnHeaderWidthChanged(Object sender, System.EventArgs e)
            {
                this.scrollManager.SetHorizontalScroll(this.headerCollection.impl.HorzontalScroll, this.headerCollection.impl.MaxScrollWidth, this.headerCollection.impl.PageWidth);
                grid.Invalidate(false);
            }

            #endregion

            /// <summary>
            /// Reads the window's pending update region as an array of rectangles. Returns null
            /// when the handle is zero, the region cannot be created, the update region is neither
            /// simple nor complex, or the fallback update rectangle is empty.
            /// </summary>
            internal System.Drawing.Rectangle[] GetClipRectangles()
            {
                Rectangle[] clipRectangles = null;

                if (this.grid.Handle.ToInt32() != 0)
                {
                    // An empty 0,0,0,0 region is created to be filled by GetUpdateRgn, and it is
                    // deleted once the read is over.
                    var hRgn = Internal.SafeNativeMethods.CreateRectRgn(0, 0, 0, 0);

                    if (hRgn.ToInt32() != 0)
                    {
                        var regionType = Internal.SafeNativeMethods.GetUpdateRgn(this.grid.Handle, hRgn, 0);

                        // 2 = SIMPLEREGION, 3 = COMPLEXREGION
                        if (regionType == 2 || regionType == 3)
                        {
                            var dataSize = Internal.SafeNativeMethods.GetRegionData(hRgn, 0, 0);

                            // The region data is read into the shared rgnData field only when its
                            // size fits that structure. Larger regions fall back to a single
                            // bounding update rectangle.
                            if (dataSize <= Internal.SafeNativeMethods.RGNDATA.GetSize())
                            {
                                Internal.SafeNativeMethods.GetRegionData(hRgn, dataSize, ref rgnData);
                                int count = rgnData.rdh.nCount;
                                clipRectangles = new Rectangle[count];

                                for (int i = 0; i < count; i++)
                                {
                                    // RGNDATA holds each rectangle as left, top, right and bottom
                                    // in a row, which is turned into X, Y, width and height. For
                                    // example, 10, 20, 50, 60 becomes Rectangle(10, 20, 40, 40).
                                    clipRectangles[i] = new Rectangle(rgnData.Buffer[4 * i], rgnData.Buffer[4 * i + 1]
                                                     , rgnData.Buffer[4 * i + 2] - rgnData.Buffer[4 * i]
                                                     , rgnData.Buffer[4 * i + 3] - rgnData.Buffer[4 * i + 1]
                                                     );
                                }
                            }
                            else
                            {
                                //Data size is too large for allocated buffer.
                                Internal.SafeNativeMethods.RECT rect = new Internal.SafeNativeMethods.RECT();

                                if (Internal.SafeNativeMethods.GetUpdateRect(this.grid.Handle, ref rect, 0) != 0)
                                {
                                    clipRectangles = new Rectangle[1];
                                    clipRectangles[0] = new Rectangle(rect.left, rect.top, rect.right - rect.left, rect.bottom - rect.top);
                                }
                            }
                        }

                        Internal.SafeNativeMethods.DeleteObject(hRgn);
                    }
                }

                return clipRectangles;
            }

            #region Data Binding

            /// <summary>
            /// When the dispatcher requires synchronization, the binding work runs inside a
            /// synchronous dispatch; otherwise it runs directly. DataMember below follows the same
            /// pattern.
            /// </summary>
            public object DataSource
            {
                get { return this._dataSource; }
                set
                {
                    var dispathcer = Cysavan.Net.Threading.DispatcherProvider.Dispatcher;

                    if (dispathcer.SynchronizationRequired)
                    {
                        dispathcer.SyncDispatch(new Cysavan.Net.Threading.DelegateTask(() => { this.SetDataSource(value); }));
                    }
                    else
                    {
                        this.SetDataSource(value);
                    }
                }
            }

            public string DataMember
            {
                get { return this._dataMember; }
                set
                {
                    var dispathcer = Cysavan.Net.Threading.DispatcherProvider.Dispatcher;

                    if (dispathcer.SynchronizationRequired)
                    {
                        dispathcer.SyncDispatch(new Cysavan.Net.Threading.DelegateTask(() => { this.SetDataMember(value); }));
                    }
                    else
                    {
                        this.SetDataMember(value);
                    }
                }
            }

            /// <summary>
            /// The getter is true only when the flag is set and the data source is an IBindingList
            /// that allows new items.
            /// </summary>
            internal bool AllowNew
            {
                get
                {
                    System.ComponentModel.IBindingList bindingList = _dataSource as System.ComponentModel.IBindingList;
                    return this._allowNew && bindingList != null && bindingList.AllowNew;
                }

                set
                {
                    this._allowNew = value;

                    // Turning AllowNew on while bound, with no inserter yet, adds a placeholder
                    // data-source row docked at the bottom. Its node is marked as both a
                    // data-source row and an add-data row.
                    if (this._bindingManager != null && this.AllowNew && this._dataInserter == null)
                    {
                        this._dataInserter = new Grid.Impl.DataSourceRowInserterAccessor(this.grid);
                        this._dataInserter.GridRow = this.grid.Rows.Add(this._dataInserter);
                        this._dataInserter.GridRow.node.SetDatasourceFlag();
                        this._dataInserter.GridRow.Dock = RowDockStyle.Bottom;
                        this._dataInserter.GridRow.node.SetAddDataRowFlag();
                    }
                    else if (!this._allowNew && _dataInserter != null)
                    {
                        // Turning AllowNew off removes the placeholder row from the grid. It also
                        // removes the inserter from the node map, the reverse index cache and the
                        // data row list, so none of them still point to it.
                        if (_dataInserter != null && _dataInserter.GridRow != null)
                        {
                            _dataInserter.GridRow.Remove();
                            this._nodeMapper.Remove(_dataInserter);
                            this._dataReverseIndexes.Remove(_dataInserter);
                            this._dataRows.Remove(_dataInserter);
                            _dataInserter.GridRow = null;
                            _dataInserter = null;
                        }
                    }
                }
            }

            /// <summary>
            /// True when the flag is set and the data source is either not an IBindingList or is
            /// one that allows edits.
            /// </summary>
            private bool AllowEdit
            {
                get
                {
                    System.ComponentModel.IBindingList bindingList = _dataSource as System.ComponentModel.IBindingList;
                    return this._allowEdit && (bindingList == null || bindingList.AllowEdit);
                }
            }

            /// <summary>
            /// Maps a data-source index to its grid row through the accessor at that index and the
            /// node map. Gives null for an index out of range, a null accessor or an accessor with
            /// no node.
            /// </summary>
            internal Row FindRow(int datasourceIndex)
            {
                if (datasourceIndex >= 0 && datasourceIndex < this._dataRows.Count)
                {
                    var accessor = this._dataRows[datasourceIndex];
                    Node node;

                    return accessor != null && this._nodeMapper.TryGetValue(accessor, out node) ? node.Row : null;
                }
                else
                {
                    return null;
                }
            }

            internal bool PreventChangeFocus
            {
                get { return this._preventChangeFocus; }
                set { this._preventChangeFocus = value; }
            }

            /// <summary>
            /// Brings the binding manager in line with the grid's focus. It does nothing while
            /// _preventChangeFocus is set or when nothing is bound. _preventClearSelection stays
            /// set for the whole update.
            /// </summary>
            public void FireCurrentDataIndexChanged()
            {
                if (!this._preventChangeFocus)
                {
                    if (this._bindingManager != null)
                    {
                        this._preventClearSelection = true;
                        // When the placeholder row has focus, a new item is added to the source,
                        // with _newDataAdding set during the call.
                        if (this._dataInserter != null && this._dataInserter.GridRow != null && this._dataInserter.GridRow.Focused)
                        {
                            this._newDataAdding = true;
                            this._bindingManager.AddNew();
                            this._newDataAdding = false;
                        }
                        else if (_dataInserter != null && _dataInserter.Underlying != null)
                        {
                            _dataInserter.Underlying = null;
                            Row prevRow = grid.FocusedRow;
                            this._bindingManager.CancelCurrentEdit();
                            if (prevRow != null && !prevRow.Equals(grid.FocusedRow))
                            {
                                prevRow.Selected = false;
                            }
                        }

                        var row = grid.FocusedRow;
                        // The position is changed only when the focused row's data-source index is
                        // in range and differs from the current position. _preventAdding is set
                        // while the position is changed.
                        var index = row != null ? row.DataSourceIndex : -1;

                        if (index >= 0 && index < this._dataRows.Count)
                        {
                            if (this._bindingManager.Position != index)
                            {
                                this._preventAdding = true;
                                this._bindingManager.Position = index;
                                this._preventAdding = false;
                            }
                        }
                        this._preventClearSelection = false;
                    }
                }
            }

            /// <summary>
            /// Finds a node's data-row index, using the reverse index cache first. On a miss, it
            /// scans the data rows from the start, caching each row it passes, until it finds the
            /// node's accessor. It gives -1 when the node, its accessor or a match is missing.
            /// </summary>
            public int GetDataRowIndex(Node node)
            {
                int index = -1;

                if (node != null && node.DataAccessor != null)
                {
                    int cachedIndex;

                    if (this._dataReverseIndexes.TryGetValue(node.DataAccessor, out cachedIndex))
                    {
                        index = cachedIndex;
                    }
                    else
                    {
                        for (var i = 0; i < this._dataRows.Count; i++)
                        {
                            if (!this._dataReverseIndexes.ContainsKey(this._dataRows[i]))
                            {
                                this._dataReverseIndexes.Add(this._dataRows[i], i);
                            }

                            if (object.Equals(this._dataRows[i], node.DataAccessor))
                            {
                                index = i;
                                break;
                            }
                        }
                    }
                }

                return index;
            }

            /// <summary>
            /// Stores the member, then rebinds the current source so the new member takes effect.
            /// When no source is set, only the member is stored.
            /// </summary>
            private void SetDataMember(string dataMember)
            {
                this._dataMember = dataMember;
                if (this._dataSource != null)
                {
                    this.SetDataSource(this._dataSource);
                }
            }

            /// <summary>
            /// Rebinds the grid. It drops any old source that differs from the new one, along with
            /// its initialization wait, unhooks the old binding manager's ListChanged and
            /// CurrentChanged handlers, and detaches the placeholder row from its pending item.
            /// </summary>
            private void SetDataSource(object newDataSource)
            {
                if (this._dataSource != null && this._dataSource != newDataSource)
                {
                    if (this._dataSourceNotification != null)
                    {
                        this._dataSourceNotification.Initialized -= this.WaitDataSourceInitialized;
                        this._dataSourceNotification = null;
                    }
                    this._dataSource = null;
                }

                System.Windows.Forms.CurrencyManager currencyManager = this._bindingManager as System.Windows.Forms.CurrencyManager;

                if (currencyManager != null)
                {
                    currencyManager.ListChanged -= this.OnBindingListChanged;
                }

                if (this._bindingManager != null)
                {
                    this._bindingManager.CurrentChanged -= this.OnCurrentChanged;
                }

                this._bindingManager = null;

                if (this._dataInserter != null)
                {
                    this._dataInserter.Underlying = null;
                    this._dataInserter.GridRow = null;
                }

                // A null source, DBNull or a missing BindingContext leaves the grid unbound.
                if (newDataSource != null && this.grid.BindingContext != null && newDataSource != System.Convert.DBNull)
                {
                    this._dataSource = newDataSource;
                    this._dataSourceNotification = newDataSource as System.ComponentModel.ISupportInitializeNotification;

                    // A source that supports initialization notification and is not yet
                    // initialized is not bound now. Instead, the Initialized handler is hooked,
                    // and the binding manager stays null until later.
                    if (this._dataSourceNotification != null && !this._dataSourceNotification.IsInitialized)
                    {
                        this._dataSourceNotification.Initialized += this.WaitDataSourceInitialized;
                    }
                    else
                    {
                        // The binding manager comes from the form's BindingContext for this source
                        // and member. List-change events are hooked only when it is a
                        // CurrencyManager.
                        this._bindingManager = this.grid.BindingContext[newDataSource, this._dataMember];
                        System.Windows.Forms.CurrencyManager cm = this._bindingManager as System.Windows.Forms.CurrencyManager;

                        if (cm != null)
                        {
                            cm.ListChanged += this.OnBindingListChanged;
                        }

                        this._bindingManager.CurrentChanged += this.OnCurrentChanged;
                        this._dataSourceNotification = null;

                        if (this.grid.DesignMode)
                        {
                            if (!this._initializing)
                            {
                                this.RefreshColumns();
                            }
                        }
                        else
                        {
                            if (this.grid.Headers.AutoGenerate)
                            {
                                this.RefreshColumns();
                            }

                            this.RefreshRows();
                        }
                    }
                }
            }

            /// <summary>
            /// Cancels the binding manager's current edit only when a new item is pending on the
            /// placeholder, then clears that pending item.
            /// </summary>
            private void CancelDataSourceEdit()
            {
                if (this._bindingManager != null && this._dataInserter != null && _dataInserter.Underlying != null)
                {
                    this._bindingManager.CancelCurrentEdit();
                }

                if (this._dataInserter != null)
                {
                    this._dataInserter.Underlying = null;
                }
            }

            #endregion

        }
    }

}
#pragma warning restore 
