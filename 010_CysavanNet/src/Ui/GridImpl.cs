/*
 * Holds the drag-and-drop logic, drop-position indicator, paint helpers, scroll-event translation
 * and teardown for the grid's internal Impl object. During a drag, GetEffect picks an effect from
 * the modifier keys. GetDropPosition and CanPreDrop read the hit-test area under the mouse, and
 * PostDropEffect rejects dropping a row inside one of its own descendants.
 * UpdateDropPositionIndicatior then moves a floating image to where the drop would land. Most
 * paint methods build event-args objects and pass them to the Grid's OnPaint* methods rather than
 * drawing themselves. Filter, sort and hot-row setters go through the dispatcher when the caller
 * is on another thread, and Dispose detaches handlers and releases timers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Text;
using Cysavan.Net.Internal;
using Cysavan.Net.Internal.Licensing;
using Cysavan.Net.Theming;
using Cysavan.Net.Threading;
using System.Drawing.Drawing2D;
using EventHandler = System.EventHandler;

namespace Cysavan.Net.Ui
{
    partial class Grid
    {
        internal sealed partial class Impl: IDisposable
        {
            #region DragAndDrop
            /// <summary>
            /// Created lazily on first read, so each Impl keeps one GridDragAndDrop instance for
            /// its lifetime.
            /// </summary>
            public GridDragAndDrop DragAndDrop
            {
                get
                {
                    return _dragAndDrop ?? (_dragAndDrop = new GridDragAndDrop());
                }
            }

            /// <summary>
            /// Starts a drag of the current selection by raising the grid's drag-begin event with
            /// the selected rows in display order.
            /// </summary>
            public void DoDragDrop()
            {
                // Copies the selection into a new list, so sorting it below does not reorder the
                // selection itself.
                List<Row> content = new List<Row>(_grid.Selection);
                // When the selection is not already kept sorted, rows are ordered by ascending
                // VisibleIndex. For example, rows selected at visible indexes 5, 2 and 9 are
                // handed over as 2, 5, 9.
                if (!_grid.Selection.Sorted)
                    content.Sort((r1, r2) =>
                    {
                        int i1 = r1.VisibleIndex;
                        int i2 = r2.VisibleIndex;
                        if (i1 != i2)
                        {
                            if (i1 < i2)
                                return -1;
                            if (i1 > i2)
                                return 1;
                        }
                        return 0;
                    });

                DragContentBeginEventArgs args = new DragContentBeginEventArgs(_grid, content);
                _grid.OnDragBegin(args);
            }

            /// <summary>
            /// returns DragDropEffect base on given input
            /// </summary>
            /// <returns></returns>
            public DragDropEffects GetEffect(DragDropEffects allowedEffects, int keyState)
            {
                // Move is the default when no modifier key is held. Ctrl takes priority over Alt,
                // so Ctrl+Alt yields Copy.
                DragDropEffects retVal = DragDropEffects.Move;
                if ((keyState & (int)VirtualKeys.MK_CONTRL) != 0)
                    retVal = DragDropEffects.Copy;
                else
                    if ((keyState & (int)VirtualKeys.MK_ALT) != 0)
                        retVal = DragDropEffects.Link;
                // Both masks must allow the effect, or it becomes None. For example, Ctrl with
                // allowedEffects = Move|Copy gives Copy, but if the grid's AllowedDropEffects is
                // only Move, Copy & Move leaves None.
                retVal &= allowedEffects;
                retVal &= _grid.DragAndDrop.AllowedDropEffects;
                // Without drag content there is nothing to drop, so the modifier keys are ignored.
                if (DragContent == null)
                    retVal = DragDropEffects.None;
                return retVal;
            }
            /// <summary>
            /// returns DragDropEffect base on given input
            /// </summary>
            /// <param name="hitInfo"></param>
            /// <param name="keyState"></param>
            /// <returns></returns>
            public DropRowPosition GetDropPosition(HitTestInfo hitInfo, int keyState)
            {
                // End is returned for any hit area not listed below, such as EmptyBottom, so
                // dropping below the last row appends at the end.
                DropRowPosition retVal = DropRowPosition.End;
                switch (hitInfo)
                {
                    case HitTestInfo.Cell:
                    case HitTestInfo.RowEmptyRight:
                    case HitTestInfo.CellVerticalSeparator:
                    case HitTestInfo.CellHorizontalSeparator:
                        // Over a cell, Shift switches FlatAndAsChild mode from inserting before
                        // the row to inserting as its last child.
                        switch (_grid.DragAndDrop.DropMode)
                        {
                            case GridDropMode.Flat:
                                retVal = DropRowPosition.BeforeTargetRow;
                                break;
                            case GridDropMode.FlatAndAsChild:
                                retVal = DropRowPosition.BeforeTargetRow;
                                if ((keyState & (int)VirtualKeys.MK_SHIFT) != 0)
                                    retVal = DropRowPosition.AsChildToEnd;
                                break;
                            case GridDropMode.AsChild:
                                retVal = DropRowPosition.AsChildToEnd;
                                break;
                        }
                        break;
                    case HitTestInfo.RowHierarchicalIndent:
                    case HitTestInfo.ExpansionButton:
                        // Over the indent or expansion button, FlatAndAsChild mode always drops as
                        // a child, without Shift.
                        switch (_grid.DragAndDrop.DropMode)
                        {
                            case GridDropMode.Flat:
                                retVal = DropRowPosition.BeforeTargetRow;
                                break;
                            case GridDropMode.FlatAndAsChild:
                                retVal = DropRowPosition.AsChildToEnd;
                                break;
                            case GridDropMode.AsChild:
                                retVal = DropRowPosition.AsChildToEnd;
                                break;
                        }
                        break;
                    case HitTestInfo.RowSelector:
                    case HitTestInfo.RowSeparator:
                        // Over the row selector or separator, both flat modes insert before the
                        // row, and only AsChild mode nests.
                        switch (_grid.DragAndDrop.DropMode)
                        {
                            case GridDropMode.Flat:
                            case GridDropMode.FlatAndAsChild:
                                retVal = DropRowPosition.BeforeTargetRow;
                                break;
                            case GridDropMode.AsChild:
                                retVal = DropRowPosition.AsChildToEnd;
                                break;
                        }
                        break;
                }
                return retVal;
            }

            /// <summary>
            /// Determines if pre drop operation is allowed when the mouse is over the target row. 
            /// If pre drop is not allowed then even windows mouse will not change.
            /// </summary>
            /// <param name="hitInfo"></param>
            /// <returns></returns>
            public bool CanPreDrop(HitTestInfo hitInfo)
            {
                // Only row areas and the empty space below the rows accept a pre-drop; headers and
                // every other hit area return false.
                bool retVal = false;
                switch (hitInfo)
                {
                    case HitTestInfo.Cell:
                    case HitTestInfo.RowSelector:
                    case HitTestInfo.RowSeparator:
                    case HitTestInfo.RowHierarchicalIndent:
                    case HitTestInfo.RowEmptyRight:
                    case HitTestInfo.ExpansionButton:
                    case HitTestInfo.EmptyBottom:
                    case HitTestInfo.CellVerticalSeparator:
                    case HitTestInfo.CellHorizontalSeparator:
                        retVal = true;
                        break;
                }
                return retVal;
            }

            /// <summary>
            /// Works out final effect (if the drop are really allowed on it).
            /// </summary>
            public DragDropEffects PostDropEffect(Row target, DropRowPosition position, System.Collections.IEnumerable content, DragDropEffects effect)
            {
                // Starts from the effect already chosen and only ever narrows it to None.
                DragDropEffects retVal = effect;
                if ((effect & DragDropEffects.Move | DragDropEffects.Copy) != 0 && content != null && target != null)
                {
                    // Dropping a row under one of its own descendants would create a cycle in the
                    // tree, so one such row in the content cancels the whole drop. Items that are
                    // not Row objects are skipped.
                    foreach (object item in content)
                    {
                        Row r = item as Row;
                        if (r != null)
                        {
                            // If source is parental to target.
                            if (target.node.HasIndirectParent(r.node))
                            {
                                retVal = DragDropEffects.None;
                                break;
                            }
                        }
                    }
                }

                return retVal;
            }
            #endregion

            #region DragRows

            /// <summary>
            /// Shows, moves or hides the floating drop marker for the current drag position. It is
            /// hidden when the hit area refuses a pre-drop or the effect is None.
            /// </summary>
            public void UpdateDropPositionIndicatior(Point pt, DragDropEffects effect, HitTestInfo hitInfo, Row targetRow, DropRowPosition position)
            {
                if (CanPreDrop(hitInfo) && effect != DragDropEffects.None)
                {
                    // The indicator window is created on first use and then reused for every later
                    // drag move.
                    if (FlatIndicator == null)
                        FlatIndicator = new ImageIndicator(_grid);
                    switch (position)
                    {
                        case DropRowPosition.Begin:
                            {
                                // Begin places the line at the top edge of the scrollable area.
                                // Subtracting half the indicator height centres the 2-pixel line
                                // on that edge.
                                Point offs = _grid._impl.ScrollableContext.Bounds.Location;
                                FlatIndicator.SetNewImage(CreateFlatIndicatorImage(_grid, _grid.BackColor));
                                FlatIndicator.Location = _grid.PointToScreen(new Point(0, offs.Y - FlatIndicator.Height / 2));
                                FlatIndicator.Visible = true;
                            }
                            break;
                        case DropRowPosition.End:
                            {
                                // End places the line under the bottom visible row. With no rows,
                                // it falls back to the top of the scrollable area.
                                Point offs = _grid._impl.ScrollableContext.Bounds.Location;
                                Row r = _grid.Rows.BottomVisibleRow;
                                if (r != null)
                                    offs = new Point(0, r.Bounds.Bottom);
                                FlatIndicator.SetNewImage(CreateFlatIndicatorImage(_grid, _grid.BackColor));
                                FlatIndicator.Location = _grid.PointToScreen(new Point(0, offs.Y - FlatIndicator.Height / 2));
                                FlatIndicator.Visible = true;
                            }
                            break;
                        case DropRowPosition.BeforeTargetRow:
                        case DropRowPosition.AfterTargetRow:
                            if (targetRow != null)
                            {
                                // The line sits on the target row's top edge for Before and its
                                // bottom edge for After. It fades toward the row's own back colour
                                // so it blends into that row.
                                Point offs = new Point(0, position == DropRowPosition.BeforeTargetRow ? targetRow.Bounds.Top : targetRow.Bounds.Bottom);
                                FlatIndicator.SetNewImage(CreateFlatIndicatorImage(_grid, targetRow.Appearance.BackColor));
                                FlatIndicator.Location = _grid.PointToScreen(new Point(0, offs.Y - FlatIndicator.Height / 2));
                                FlatIndicator.Visible = true;
                            }
                            else
                                FlatIndicator.Visible = false;
                            break;
                        case DropRowPosition.AsChildToBegin:
                        case DropRowPosition.AsChildToEnd:
                            // A child drop needs a target row; without one the marker is hidden
                            // rather than left at a stale position.
                            if (targetRow != null)
                            {
                                FlatIndicator.SetNewImage(CreateChildIndicatorImage(_grid, targetRow));
                                Point offs = targetRow.Bounds.Location;
                                // Shifts the marker one expansion-button width left of the row,
                                // clamped at 0 so it never starts off the client area.
                                offs.X = Math.Max(0, targetRow.Bounds.X - _grid.Hierarchy.ButtonWidth);
                                FlatIndicator.Location = _grid.PointToScreen(offs);
                                FlatIndicator.Visible = true;
                            }
                            else
                                FlatIndicator.Visible = false;
                            break;
                    }
                }
                else
                {
                    if (FlatIndicator != null)
                        FlatIndicator.Visible = false;
                }
            }

            /// <summary>
            /// Builds a 2-pixel-high bitmap as wide as the client area, filled with a horizontal
            /// gradient from red to endColor.
            /// </summary>
            Bitmap CreateFlatIndicatorImage(Grid grid, Color endColor)
            {
                System.Boolean isRightToLeft = grid._impl.IsRightToLeft;
                Rectangle rect = new Rectangle(0, 0, _grid.ClientRectangle.Width, 2);
                // The gradient rectangle is taller than the bitmap, but an angle of 0 makes it
                // vary only along X, so the extra height does not change the 2-pixel strip.
                Rectangle rectg = new Rectangle(0, 0, _grid.ClientRectangle.Width, 40);
                Bitmap b = new Bitmap(rect.Width, rect.Height);
                // FromArgb(255, ...) forces both ends fully opaque, even if endColor has alpha.
                Color startColor = Color.FromArgb(255, Color.Red);
                Color col2 = Color.FromArgb(255, endColor);
                // In right-to-left layout the colours are swapped, so the red end sits on the
                // right side where rows start.
                if (isRightToLeft)
                {
                    Color cset = startColor;
                    startColor = col2;
                    col2 = cset;
                }
                using (Graphics g = Graphics.FromImage(b))
                using (LinearGradientBrush gr = new LinearGradientBrush(rectg, startColor, col2, 0.0F))
                {
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    g.FillRectangle(gr, rect);
                }

                return b;
            }
            #endregion

            public bool HandleDestroyed
            {
                get { return _handleDestroyed; }
                set { _handleDestroyed = value; }
            }

            /// <summary>
            /// Header strip rectangle in client coordinates. For example, with client width 500, a
            /// visible 20-pixel row selector and a first header 24 high, it is (20, 0, 480, 24).
            /// Only the first header's height is used.
            /// </summary>
            public Rectangle HeaderBounds
            {
                get
                {
                    if (HeaderCollection.Count > 0)
                    {
                        int headerHeight = HeaderCollection[0].Height;
                        int rowSelectorWidth = _grid.RowSelector.Visible ? _grid.RowSelector.Width : 0;
                        return new Rectangle(rowSelectorWidth, 0, _grid.ClientRectangle.Width - rowSelectorWidth, headerHeight);
                    }
                    // With no headers the result is Rectangle.Empty, so callers can treat the
                    // header strip as absent.
                    return Rectangle.Empty;
                }
            }

            internal GridMouseManager MouseManager
            {
                get
                {
                    return _gridMouseManager;
                }
            }

            public PrivateContext FixedContext
            {
                get
                {
                    return _fixedContext;
                }
            }

            public GridLayout GridLayout
            {
                get
                {
                    return _gridLayout;
                }
            }

            public PrivateContext ScrollableContext
            {
                get
                {
                    return _scrollableContext;
                }
            }

            [
            Browsable(false),
            ]
            public IRender Render
            {
                get
                {
                    return _render;
                }
                set
                {
                    _render = value;
                }
            }

            public HeaderCollection HeaderCollection
            {
                get
                {
                    return _headerCollection;
                }
            }

            public ScrollManager ScrollManager
            {
                get
                {
                    return _scrollManager;
                }
            }

            /// <summary>
            /// Both the Impl field and the scrollable context must hold the same filter. When
            /// another thread sets it, both assignments run together through SyncDispatch on the
            /// dispatcher's thread.
            /// </summary>
            public IFilter Filter
            {
                get { return _filter; }
                set
                {
                    if (_dispatcher.SynchronizationRequired)
                        _dispatcher.SyncDispatch(new DelegateTask(() =>
                            {
                             _filter = value;
                             _scrollableContext.Filter = value;
                            }));
                    else
                    {
                        _filter = value;
                        _scrollableContext.Filter = value;
                    }
                }
            }

            /// <summary>
            /// Uses the same dispatch pattern as Filter, keeping _customSort and the scrollable
            /// context's sort in step.
            /// </summary>
            public ICustomSort   CustomSort
            {
                get { return _customSort; }
                set
                {
                    if (_dispatcher.SynchronizationRequired)
                        _dispatcher.SyncDispatch(new DelegateTask(() =>
                           {
                               _customSort = value;
                               _scrollableContext.CustomSort = value;
                           }));
                    else
                    {
                        _customSort = value;
                        _scrollableContext.CustomSort = value;
                    }
                }
            }

            public PropertyRows Rows
            {
                get
                {
                    return _rows;
                }
            }

            public PropertyCells Cells
            {
                get
                {
                    return _cells;
                }
            }

            public PropertyAppearance CellAppearance
            {
                get
                {
                    return _cellAppearance;
                }
            }

            public PropertyAppearance CellAppearanceInRows
            {
                get { return _cellAppearanceInRows; }
            }

            internal NavigationMode Navigation
            {
                get
                {
                    return _navigationMode;
                }
                set
                {
                    _navigationMode = value;
                }
            }

            public MouseWheelBehaviour MouseWheelBehaviour
            {
                get
                {
                    return _mouseWheelBehaviour;
                }
                set
                {
                    _mouseWheelBehaviour = value;
                }
            }

            internal FocusMode FocusMode
            {
                get
                {
                    return focusMode;
                }
                set
                {
                    focusMode = value;
                }
            }

            public bool PaintFocus
            {
                get
                {
                    return paintFocus;
                }
                set
                {
                    paintFocus = value;
                }
            }

            /// <summary>
            /// Repaints only when the control's handle exists and it is not disposed.
            /// Invalidate(false) leaves child controls alone.
            /// </summary>
            internal Color FocusColor
            {
                get
                {
                    return _focusColor;
                }
                set
                {
                    _focusColor = value;
                    if (_grid.Created && !_grid.IsDisposed)
                        _grid.Invalidate(false);
                }
            }

            /// <summary>
            /// Repaints under the same conditions as FocusColor, so changes made before the control
            /// is created take effect on its first paint.
            /// </summary>
            public Color SelectionColor
            {
                get
                {
                    return _selectionColor;
                }
                set
                {
                    _selectionColor = value;
                    if (_grid.Created && !_grid.IsDisposed)
                        _grid.Invalidate(false);
                }
            }

            public PropertyContainer<object> RowTags
            {
                get
                {
                    return _rowTags;
                }
            }

            public Node HotInspectedNode
            {
                get
                {
                    return _hotInspectedNode;
                }
            }

            public System.Nullable<Color> BackColor
            {
                get
                {
                    return _backColor;
                }
                set
                {
                    _backColor = value;
                }
            }

            /// <summary>
            /// Win32 scroll-bar request codes as carried in the low word of a scroll message's
            /// wParam.
            /// </summary>
            const int SB_LINEUP = 0;
            const int SB_LINEDOWN = 1;
            const int SB_PAGEUP = 2;
            const int SB_PAGEDOWN = 3;
            const int SB_THUMBPOSITION = 4;
            const int SB_THUMBTRACK = 5;
            const int SB_TOP = 6;
            const int SB_BOTTOM = 7;
            const int SB_ENDSCROLL = 8;

            /// <summary>
            /// Turns a native scroll code into a ScrollEventArgs and raises the grid's ScrollEvent.
            /// Nothing happens when no handler is attached.
            /// </summary>
            public void FireScrollEvent(ScrollOrientation orientation, int sbCode, int oldPos, int newPos)
            {
                if(_grid.ScrollEvent !=null)
                {
                    ScrollEventType type = ScrollEventType.EndScroll;
                    // Masks to the low 16 bits because the high word of sbCode can hold a thumb
                    // position. Any code not listed is reported as EndScroll.
                    switch (sbCode & 0xFFFF)
                    {
                        case SB_THUMBPOSITION:
                            type = ScrollEventType.ThumbPosition;
                            break;
                        case SB_THUMBTRACK:
                            type = ScrollEventType.ThumbTrack;
                            break;
                        case SB_LINEUP:
                            type = ScrollEventType.SmallDecrement;
                            break;
                        case SB_LINEDOWN:
                            type = ScrollEventType.SmallIncrement;
                            break;
                        case SB_PAGEUP:
                            type = ScrollEventType.LargeDecrement;
                            break;
                        case SB_PAGEDOWN:
                            type = ScrollEventType.LargeIncrement;
                            break;
                        case SB_TOP:
                            type = ScrollEventType.First;
                            break;
                        case SB_BOTTOM:
                            type = ScrollEventType.Last;
                            break;
                        case SB_ENDSCROLL:
                            type = ScrollEventType.EndScroll;
                            break;
                    }

                    _grid.ScrollEvent(_grid,new ScrollEventArgs(type, oldPos, newPos, orientation));
                }
            }

            internal void NotifyColumnAppearanceChanged()
            {
            }

            internal void NotifyGroupPanelAppearanceChanged()
            {
            }

            /// <summary>
            /// Raises the internal focused-row event, passing both the previous and the new row in
            /// the args.
            /// </summary>
            internal void FireFocusedRowChanged(Row prevRow, Row newRow)
            {
                if (_grid._impl.internalFocusedRowChanged != null)
                    _grid._impl.internalFocusedRowChanged(_grid, new FocusedRowEventArgs(_grid, prevRow, newRow));
            }

            internal void FireColumnFilterChanged(Header header)
            {
                if (header == null)
                    _grid.FilterRefresh();
                else
                {
                    _grid.FilterRefresh();
                }
            }

            /// <summary>
            /// Changes the hot-inspected node and repaints the affected rows. Nothing happens when
            /// node is the same non-null node already held.
            /// </summary>
            internal void SafeSetHotInspectedNode(Node node)
            {
                if (_hotInspectedNode == null || !ReferenceEquals(node, _hotInspectedNode))
                {
                    // The old row is repainted only if its node is still visible; a hidden node
                    // has no on-screen row to refresh.
                    if (_hotInspectedNode != null && _hotInspectedNode.Visible)
                        _hotInspectedNode.Row.Invalidate();
                    _hotInspectedNode = null;
                    if (node != null)
                    {
                        _hotInspectedNode = node;
                        node.Row.Invalidate();
                    }
                }
            }

            /// <summary>
            /// A row that is null or has no grid clears the hot node. The grid is read before
            /// dispatching, so the lambda uses the value seen by the calling thread.
            /// </summary>
            internal void SetHotInspectedRow(Row row)
            {
                Grid rowGrid = row != null ? row.Grid : null;
                if (_dispatcher.SynchronizationRequired)
                    _dispatcher.SyncDispatch(new DelegateTask(() => { SafeSetHotInspectedNode(row != null && rowGrid != null ? row.node : null); }));
                else
                    SafeSetHotInspectedNode(row != null && rowGrid != null ? row.node : null);
            }

            /// <summary>
            /// Moves the VisibleChanged subscription from the old form to the new one. Passing null
            /// only detaches, which Dispose relies on so the form no longer references this grid.
            /// </summary>
            internal void SetParentForm(Form form)
            {
                if (!ReferenceEquals(_parentForm, form))
                {
                    if (_parentForm != null)
                        _parentForm.VisibleChanged -= OnParentFormVisibleChanged;
                    _parentForm = form;
                    if (_parentForm != null)
                        _parentForm.VisibleChanged += OnParentFormVisibleChanged;
                }
            }

            /// <summary>
            /// Any edit in progress is stopped whenever the parent form is shown or hidden, so an
            /// editor never stays open across that change.
            /// </summary>
            void OnParentFormVisibleChanged(object sender, EventArgs e)
            {
                StopEdit();
            }

            #region Paint Methods
            /// <summary>
            /// Computes the vertical strip for a row's hierarchy lines and expansion button, then
            /// raises OnPaintHierarchy with the parts to draw.
            /// </summary>
            internal void PaintHierarchicalLines(Row row, Rectangle clipBounds, Graphics graphics)
            {
                Row next = row.NextVisible;
                bool hasNext = row.HasNonFilteredChildren;
                if (!hasNext)
                    hasNext = (next != null && next.VisibleIndex > row.VisibleIndex + 1);

                Rectangle bounds = Rectangle.Empty;
                GridHierarchy hierarchy = _grid.Hierarchy;
                // The strip starts at the indent for the parent level and is one expansion button
                // wide.
                bounds.X = PaintHelper.HierarchicalIndent(_grid, row.node.RealLevel - 1);
                bounds.Width = hierarchy.ButtonWidth;
                // Mirrors the strip in right-to-left layout. For example, with an area right edge
                // of 400, X 16 and width 16, X becomes 400 - 32 = 368.
                if (IsRightToLeft)
                {
                    Rectangle area = _scrollableContext.Bounds;
                    bounds.X = area.Right - (bounds.X + bounds.Width);
                }
                if (!Object.Equals(ExpansionButtonBehaviour.HideAlways, hierarchy.ButtonBehaviour))
                {
                    Rectangle r = row.Bounds;
                    bounds.Y = r.Y;
                    Header header = _grid.Headers[0];
                    // Clamps the top to the header height, so lines never paint over the column
                    // header.
                    if (header != null)
                        bounds.Y = Math.Max(header.Height, bounds.Y);
                    // The strip runs down to the row's last visible descendant, found by adding
                    // the number of visible children to the row's visible index.
                    int index = row.VisibleIndex + row.node.TotalVisibleChildren;
                    Row prev = _grid.Rows[index];
                    // If that descendant has no bounds because it is scrolled out of view, the
                    // strip extends to the bottom of the scrollable layout.
                    if (prev.Bounds != Rectangle.Empty)
                    {
                        Rectangle r1 = prev.Bounds;
                        bounds.Height = r1.Bottom - bounds.Top;
                    }
                    else
                    {
                        Rectangle rl = _grid._impl.GridLayout.ScrollableLayout.Bounds;
                        bounds.Height = rl.Bottom - bounds.Top;
                    }

                    // r2 is the part of the strip beside this row only: the same top and X, but
                    // the row's own height.
                    Rectangle r2 = bounds;
                    Rectangle r3 = row.Bounds;
                    r2.Height = r3.Height;
                    Rectangle closer = bounds;
                    // Painting is skipped when the strip does not overlap the clip area, which
                    // avoids raising the event for off-screen rows.
                    closer.Intersect(clipBounds);
                    if (closer.Width > 0 && closer.Height > 0)
                    {
                        PaintPart parts = PaintPart.Background;
                        parts |= (hierarchy.EnableHierarchicalLines ? PaintPart.HierarchicalLines : 0);
                        // ShowAlways always adds the button. HideWhenNoChildren adds it only when
                        // the row has children that survive filtering.
                        if (!Object.Equals(ExpansionButtonBehaviour.HideAlways, hierarchy.ButtonBehaviour))
                        {
                            if (Object.Equals(ExpansionButtonBehaviour.ShowAlways, hierarchy.ButtonBehaviour))
                                parts |= PaintPart.ExpansionButton;
                            else
                                if (Object.Equals(ExpansionButtonBehaviour.HideWhenNoChildren, hierarchy.ButtonBehaviour))
                            {
                                if (row.HasNonFilteredChildren)
                                    parts |= PaintPart.ExpansionButton;
                            }
                        }
                        PaintHierarchyEventArgs e = new PaintHierarchyEventArgs(_grid, row, r2, bounds, closer, parts, graphics, _grid._impl.Render);
                        _grid.OnPaintHierarchy(e);
                    }
                }
            }

            internal void PaintEmptySpace(Rectangle bounds, Rectangle clipBounds, Graphics graphics)
            {

            }

            /// <summary>
            /// Builds the row paint args and raises OnPaintRow. PaintCells is passed as the
            /// callback that paints the row's cells.
            /// </summary>
            internal void PaintRow(Row row, Rectangle rowBounds, Rectangle clipBounds, Graphics graphics)
            {
                PaintPart part = PaintPart.All;
                // part & (part ^ Focus) clears only the Focus bit and keeps every other part.
                if (!_grid.FocusSettings.PaintFocus)
                    part = part & (part ^ PaintPart.Focus);
                if (_grid.Appearance.HorizontalLines)
                    part = part | PaintPart.HorizontalLines;
                Appearance rowSelectorAppearance = Helper.GetRowSelectorAppearance(_grid, row.RowSelectorBounds);
                PaintRowEventArgs args = new PaintRowEventArgs(_grid, row, _grid._impl.Render.DefaultFont, new ProxyAppearance(row.Appearance, null), new ProxyAppearance(rowSelectorAppearance, null), rowBounds, Rectangle.Empty, clipBounds, _grid.ClientRectangle, graphics, _grid._impl.Render, part, PaintCells);
                _grid.OnPaintRow(args);
            }

            internal void PaintGroupRow(Row row, Rectangle rowBounds, Rectangle clipBounds, Graphics graphics)
            {
                PaintPart part = PaintPart.All;
                if (!_grid.FocusSettings.PaintFocus)
                    part = part & (part ^ PaintPart.Focus);
                if (_grid.Appearance.HorizontalLines)
                    part = part | PaintPart.HorizontalLines;
                Header header = row.Header;
                GroupDataAccessor accessor = row.IsGroup ? row.DataAccessor as GroupDataAccessor : null;

                // Group caption text takes the form "Column: value", for example "City: Oslo". A
                // null cell text gives "City: ". The caption stays empty when the row has no
                // header, is not a group, or its group column is not found.
                StringBuilder groupByBarText = new StringBuilder();
                Column groupIdColumn = null;
                string text;
                if (header != null && accessor != null)
                {
                    groupIdColumn = header[accessor.GroupId];
                    if (groupIdColumn != null)
                    {
                        text = row[groupIdColumn].Text;
                        groupByBarText.AppendFormat("{0}: {1}", groupIdColumn.Name, (text != null ? text : string.Empty));
                    }
                }
                Appearance rowSelectorAppearance = Helper.GetRowSelectorAppearance(_grid, row.RowSelectorBounds);
                PaintGroupRowEventArgs args = new PaintGroupRowEventArgs(_grid, row, _grid._impl.Render.DefaultFont, new ProxyAppearance(row.Appearance, null), new ProxyAppearance(rowSelectorAppearance, null), rowBounds, clipBounds, _grid.ClientRectangle, graphics, _grid._impl.Render, part, _grid.Appearance.GroupRowsImageSettings, _grid.Appearance.GroupRowsTextSettings, _grid.Appearance.GroupRowsTextAlignment, null, groupByBarText.ToString(), false, groupIdColumn, accessor != null ? accessor.GroupValue : null);
                _grid.OnPaintGroupRow(args);
            }

            /// <summary>
            /// Draws the lasso rectangle directly rather than raising an event. A theme's lasso
            /// colour replaces the selection setting.
            /// </summary>
            internal void PaintLassoSelection(Rectangle clipBounds, Graphics graphics)
            {
                if (_grid.Selection.LassoSelectionEnabled)
                {
                    Rectangle lassoRectangle = _grid._impl.MouseManager.LassoBounds;
                    if (lassoRectangle.Width > 0 && lassoRectangle.Height > 0)
                    {
                        Color lassoColor = _grid.Selection.LassoSelectionColor;
                        if (this.Theme != null)
                            lassoColor = this.Theme.Renderers.GridRenderer.Appearance.LassoSelectionColor;
                        // The fill is clipped to the clip area and uses the colour as given, while
                        // the outline uses the same colour made fully opaque around the whole
                        // lasso.
                        using (Brush b = new SolidBrush(lassoColor))
                        {
                            Rectangle rect = lassoRectangle;
                            rect.Intersect(clipBounds);
                            graphics.FillRectangle(b, rect);
                        }
                        using (Pen p = new Pen(Color.FromArgb(255, lassoColor)))
                        {
                            graphics.DrawRectangle(p, lassoRectangle);
                        }
                    }
                }
            }

            /// <summary>
            /// Measuring reuses the paint path: the cell paint event is raised with args the caller
            /// prepared for measurement.
            /// </summary>
            internal void MeasureCellAsPaintCall(PaintCellEventArgs args)
            {
                _grid.OnPaintCell(args);
            }
            #endregion

            internal void FireAppearanceRowSelectorChanged()
            {
                _grid.Invalidate();
            }

            /// <summary>
            /// Passes every message unchanged to the default Windows procedure.
            /// </summary>
            static IntPtr CustomWndProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
            {
                return NativeUnsafeMethods.DefWindowProc(hWnd, msg, wParam, lParam);
            }

            /// <summary>
            /// Tears down the Impl: clears rows and content, removes the drop indicator and add
            /// handler, and cancels any mouse operation.
            /// </summary>
            public void Dispose()
            {
                ScrollableContext.RowCollection.Clear();
                RebuildContent(null, null);
                DisposePositionIndicator();
                if (_currentAddHandler != null)
                    _currentAddHandler.Dispose();
                MouseManager.Cancel();
                // DefaultThemeChanged is a static event, so the handler is removed here to stop
                // the static event from keeping this grid alive.
                if (_theme is Theme.DefaultTheme)
                    Cysavan.Net.Theming.Theme.DefaultThemeChanged -= OnDefaultThemeChanged;
                SetParentForm(null);
                if (_poweredByCysavanFont != null)
                    _poweredByCysavanFont.Dispose();
                if (_poweredByCysavanTimer != null)
                {
                    _poweredByCysavanTimer.Dispose();
                    _poweredByCysavanTimer = null;
                }
                // Tick handlers are removed before each timer is disposed, so a pending tick
                // cannot call back into a disposed grid.
                invalidateTimer.Tick -= OnInvalidateTimerTick;
                invalidateTimer.Dispose();
                invalidateCleanTimer.Tick -= OnInvalidateCleanTimerTick;
                invalidateCleanTimer.Dispose();
                _cellPartialTextTimer.Dispose();
            }

            #region Non important methods
            /// <summary>
            /// Keeps the horizontal scroll bar in step with the header collection's scroll, maximum
            /// width and page width, then repaints.
            /// </summary>
            void OnHeaderWidthChanged(object sender, EventArgs e)
            {
                _scrollManager.SetHorizontalScroll(_headerCollection.impl.HorzontalScroll, _headerCollection.impl.MaxScrollWidth, _headerCollection.impl.PageWidth);
                _grid.Invalidate();
            }

            /// <summary>
            /// Returns the rectangles of the control's pending update region, or null when there is
            /// no handle, the region cannot be created or the update region is empty.
            /// </summary>
            internal Rectangle[] GetClipRectangles()
            {
                Rectangle[] rects = null;

                if ((int)_grid.Handle != 0)
                {
                    // An empty region object is created only to receive the update region and is
                    // deleted after use in every branch.
                    IntPtr rgn = SafeNativeMethods.CreateRectRgn(0, 0, 0, 0);

                    if ((int)rgn != 0)
                    {
                        int regionType = SafeNativeMethods.GetUpdateRgn(_grid.Handle, rgn, SafeNativeMethods.FALSE);
                        if (regionType == SafeNativeMethods.SIMPLEREGION || regionType == SafeNativeMethods.COMPLEXREGION)
                        {
                            // The first GetRegionData call, with a zero size, returns the number
                            // of bytes needed. The region data is copied only when it fits the
                            // fixed-size _rgnData buffer.
                            int regionSize = SafeNativeMethods.GetRegionData(rgn, 0, 0);
                            if (regionSize <= SafeNativeMethods.RegionData.GetSize())
                            {
                                SafeNativeMethods.GetRegionData(rgn, regionSize, ref _rgnData);
                                int count = _rgnData.rdh.nCount;
                                rects = new Rectangle[count];
                                for (int i = 0; i < count; i++)
                                {
                                    // Each rectangle is four ints: left, top, right, bottom. For
                                    // example, 10, 20, 50, 60 becomes Rectangle(10, 20, 40, 40).
                                    rects[i] = new Rectangle(_rgnData.Buffer[4 * i], _rgnData.Buffer[4 * i + 1], _rgnData.Buffer[4 * i + 2] - _rgnData.Buffer[4 * i], _rgnData.Buffer[4 * i + 3] - _rgnData.Buffer[4 * i + 1]);
                                }
                            }
                            else
                            {
                                // When the region data is too large for the buffer, the single
                                // bounding update rectangle is used instead, which may cover more
                                // area than the region.
                                SafeNativeMethods.ClipRect rtRect = new SafeNativeMethods.ClipRect();
                                if (SafeNativeMethods.GetUpdateRect(_grid.Handle, ref rtRect, SafeNativeMethods.FALSE) != SafeNativeMethods.FALSE)
                                {
                                    rects = new Rectangle[1];
                                    rects[0] = new Rectangle(rtRect.left, rtRect.top, rtRect.right - rtRect.left, rtRect.bottom - rtRect.top);
                                }
                            }
                        }
                        SafeNativeMethods.DeleteObject(rgn);
                    }
                }
                return rects;
            }
            #endregion
        }
    }
}
